using System;
using UnityEngine;

/// <summary>
/// Serializable, so Unity shows and saves instances inside inspector fields of the owning
/// component.
/// </summary>
[Serializable]
public class SlayerRequirement
{
    public GameObject enemy; // Reference to what the enemy is
    public int amount; // The amount of enemies to be beaten
}
