/*
 * Halves attack recharge and doubles gathering speed, then undoes both by inverse factors; e.g.
 * recharge 2 becomes 1, then 2.
 */
using UnityEngine;

public class StrengthEffect : Effect
{
	public override void Activate(Actor actor)
	{
		actor.GetComponent<CombatEntity>().attackRechargeTime *= 1f/2;
		actor.GetComponent<Living>().resourceGatheringSpeed *= 2;
	}

	public override void Deactivate(Actor actor)
	{
		actor.GetComponent<CombatEntity>().attackRechargeTime *= 2;
		actor.GetComponent<Living>().resourceGatheringSpeed *= 1f/2;
	}
}
