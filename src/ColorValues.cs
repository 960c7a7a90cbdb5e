/*
 * Seven color components: the RGBA channels plus hue, saturation and value.
 */
using UnityEngine;

public enum ColorValues {
    R,
    G,
    B,
    A,
    Hue,
    Saturation,
    Value
}
