using UnityEngine;

/// <summary>
/// Holds the shared sound clips; this class has no behaviour.
/// </summary>
public class SoundBank : MonoBehaviour
{
    public AudioClip itemSelect;
    public AudioClip pickupSound;
    public AudioClip impactSound;
    public AudioClip equipArmor;
    public AudioClip equipStandard;
    public AudioClip equipSharp;
    public AudioClip equipMetal;
}
