using UnityEngine;

/// <summary>
/// Marks a bunny; picking a bush heals it.
/// </summary>
public class Bunny : MonoBehaviour
{
}
