using UnityEngine;

/// <summary>
/// On a fuel item: how much fuel it adds to a fire.
/// </summary>
public class FireplaceFuel : MonoBehaviour
{
    public int fuel;
}
