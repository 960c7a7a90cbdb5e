/*
 * An Item holding a projectile prefab and a magic level requirement.
 */
using UnityEngine;

public class OrbItem : Item {
	public GameObject missile;
	public int magicLevelRequriement;
}
