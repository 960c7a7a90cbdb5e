/*
 * Registers a Drink inventory action on this item that applies the linked Effect, unless the
 * drinker already has that same effect active, in which case a local chat error is shown. Drinking
 * plays the healing sound and starts the crafting animation. It then removes this item's ID from
 * the inventory and adds returnObject.
 */
using UnityEngine;

public class Potion : MonoBehaviour {

	public AudioClip healingSound;
	public GameObject returnObject;
	public GameObject effect;
	Effect effectScript;
	// Use this for initialization
	void Start () {

		GetComponent<Item> ().AddInventoryAction ("Drink", this.AttemptConsume, 25);


		effectScript = effect.GetComponent<Effect> ();
	}
	
	void Consume (Actor actor)
	{
		effectScript.OnActivated(actor);

		SoundManager.PlaySound(healingSound);	
		actor.GetComponent<LivingAnimation>().CmdCraft ();

		Inventory inventory = actor.GetComponent<Inventory> ();
		inventory.RemoveItemByID (this.GetComponent<Item> ().ID);
		inventory.AddItemByGameObject (this.returnObject);
	}


	protected void AttemptConsume(Actor actor)
	{
		EffectAbilities effectAbilities = actor.GetComponent<EffectAbilities>();

		bool alreadyActive = false;
		foreach (EffectAbilities.ActiveEffect activeEffect in effectAbilities.activeEffects)
		{
			// Effects are compared by reference to this potion's Effect component, so a different
			// Effect of the same kind does not count as already active.
			if (activeEffect.effect == effectScript)
			{
				alreadyActive = true;
				break;
			}
		}

		if (alreadyActive)
			ShowAlreadyHaveEffectWarning ();
		else
			this.Consume (actor);
	}


	protected void ShowAlreadyHaveEffectWarning()
	{
		Chat.StaticNewLocalError ("You already have this effect.");
	}
}
