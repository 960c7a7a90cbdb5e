/*
 * Adds one to the actor's movement speed bonus while active, removing it afterwards.
 */
using UnityEngine;

public class SpeedEffect : Effect
{
    public float speedEffect = 1f;
	public override void Activate(Actor actor)
	{
		actor.movement.SpeedBonus(1f);
	}

	public override void Deactivate(Actor actor)
	{
		actor.movement.SpeedBonus(-1f);
	}
}
