/*
 * Contract for anything that exposes an integer identifier through GetID.
 */
using UnityEngine;

public interface ICombineable {
    int GetID();
}
