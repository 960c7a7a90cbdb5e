using System.Collections.Generic;
using UnityEngine;

/*
 *  EXTENDES: Item
 *  This script is for healing items, for eating items
 *  If the actor has FULL health, then it returns the food
 *  If not, then it heals the actor with the item's healPower
 *  
 */
public class HealingItem : Item
{
    [SerializeField] private int healPower;
    [SerializeField] private GameObject returnObject;
    [SerializeField] private HealingType healingType;
    [SerializeField] private AudioClip healingSound;

    enum HealingType
    {
        food,
        potion
    }

    private void Start()
    {
        string actionName = "";

        if (healingType==HealingType.food)
        {
            actionName = "Eat";
        }

        if (healingType== HealingType.potion)
        {
            actionName = "Drink";
        }

        AddInventoryAction(actionName, Consume, 25);
    }

    /// <summary>
    /// At full health with positive healPower the item is kept; otherwise it is used and removed.
    /// </summary>
    public void Consume(Actor actor)
    {
        Health health = actor.GetComponent<Health>();
        if (health.HasFullHealth() && healPower > 0)
        {
            Chat.StaticNewLocalText("You have full health.", actor.gameObject);
        }
        else
        {
            Inventory inventory = actor.GetComponent<Inventory>();
            actor.GetComponent<LivingAnimation>().CmdCraft();
            SoundManager.Play3DSound(healingSound, actor.gameObject);
            StartCoroutine(actor.SetBusyFor(1f));
            actor.GetComponent<Health>().Heal(healPower);
            

            // Health is kept at least 1, so a negative healPower never kills.
            if (actor.GetComponent<Health>().currentHealth < 1)
            {
                actor.GetComponent<Health>().currentHealth = 1;
            }

            inventory.Remove(this, actor);
            // Gives back the leftover item, such as an empty container, once the item is used.
            if (returnObject != null)
            {
                inventory.AddItemByGameObject(returnObject);
            }
        }
    }
}
