using UnityEngine;

/// <summary>
/// Holds the health bar textures and the damage splash prefab; this class has no behaviour.
/// </summary>
public class CombatManager : MonoBehaviour
{
    public Texture greenHealth;
    public Texture redHealth;
    public GameObject hitSplash;
}
