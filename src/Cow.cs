using UnityEngine;

/// <summary>
/// Marks a cow; a poison orb makes it toxic instead of hurting it.
/// </summary>
public class Cow : MonoBehaviour
{
    public bool toxic;
}
