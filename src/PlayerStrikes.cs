/*
 * Holds a table of named Strike timings and damage multipliers and picks one by what the Living on
 * this object holds in its primary slot. It returns Stab for the Stab attack mode and Mine for
 * Crush, and Punch when nothing is equipped or the mode is any other.
 */
using UnityEngine;

public class PlayerStrikes : MonoBehaviour {

	[System.Serializable]
	public class Strike
	{
		public string name;
		public float	dealDamageDelay;
		public float	rechargeTime;

		public float 	damageMultiplier;
	}
	
	public Strike[] strikes;
	public Strike   defaultStrike;

	// Use this for initialization
	void Start () {

		// strikes must have at least one entry when Start runs.
		defaultStrike = strikes[0];


	}

	public Strike GetDefaultStrike()
	{
		Living thisLiving = GetComponent<Living> ();



		if (!thisLiving.equipment.isEquipping (Equipment.EquipmentType.Primary))
		{
			return GetStrike("Punch");
		}
		else
		{
			if (thisLiving.equipment.GetItemByEquipType(Equipment.EquipmentType.Primary).attackMode == Equipment.AttackMode.Stab)
				return GetStrike("Stab");
			if (thisLiving.equipment.GetItemByEquipType(Equipment.EquipmentType.Primary).attackMode == Equipment.AttackMode.Crush)
				return GetStrike("Mine");
		}

		return GetStrike ("Punch");
	}



	private Strike GetStrike(string name)
	{
		foreach(Strike strike in strikes)
		{
			if(strike.name == name)
				return strike;
		}
		
		// Returns null when no entry has that name, so every name asked for should exist in
		// strikes.
		return null;
	}
}
