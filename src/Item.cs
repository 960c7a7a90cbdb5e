/*
 * Defines an item, extending Craftable with a name, icon, description, stack limit and a list of
 * context-menu options. Awake registers three standard options, for use, drop and inspect, each
 * wrapped in an Action and a MenuOptionItem titled with the action in white and the item name in
 * yellow. itemSlotParameter, set outside this class, tells Use and Drop which inventory slot the
 * item stands for.
 */
using System.Collections.Generic;
using UnityEngine;

public class Item : Craftable
{
    public string itemName;
    public Sprite icon;
    [HideInInspector]
    public ItemSlot itemSlotParameter;
    public string description;
    [Tooltip("0: Use the value of the target reach, otherwise, the ranged of which the item is being used with other stuff")]
    [SerializeField]
    public int useReach;
    public bool hasShadow;
    public float sizeFactor = 0.5f;
    [HideInInspector]
    public bool canPickUp = true;

    public List<MenuOptionItem> inventoryActions = new List<MenuOptionItem>();
    /// <summary>
    /// Units per inventory slot; Inventory reads it for stacking and space checks.
    /// </summary>
    public int maxStackQuantity = 1;
    public string useString = "Use";

    void Awake ()
    {
        AddStandardInventoryActions();
    }

    public string GetTitle()
    {
        return itemName;
    }

    public SpriteRenderer GetItemImage()
    {
        return GetComponent<SpriteRenderer>();
    }

    public Color GetItemColor()
    {
        return GetComponent<SpriteRenderer>().color;
    }

    protected void AddStandardInventoryActions()
    {
        // Use gets priority 4, the item's useReach and resetUsing false; Drop and Inspect go
        // through the overload that uses range 0 and resetUsing true.
        AddInventoryAction(useString, new Action.Method(Use), 4, useReach, false);
        AddInventoryAction("Drop", new Action.Method(Drop), 3);
        AddInventoryAction("Inspect", new Action.Method(Examine), 0);
    }

    public void Examine(Actor actionTaker)
    {
        // An empty description falls back to a generic line.
        if (description == string.Empty)
        {
            Chat.StaticNewLocalTextIcon("This seems interesting.", Chat.ChatType.Inspect);
        }
        else
        {
            Chat.StaticNewLocalTextIcon(description, Chat.ChatType.Inspect);
        }
    }

    public void Use(Actor actor)
    {
        // UseItem runs for any actor; only a Player goes on to select the slot, set it as the
        // using slot and play the select sound.
        actor.UseItem(this);

        if (actor.GetComponent<Player>() == null)
        {
            Debug.LogWarning("An NPC is accesing a player-only sensitive function");
            return;
        }

        if(itemSlotParameter != null)
        {
            itemSlotParameter.SelectThis();
            actor.GetComponent<Player>().SetUsingSlot(itemSlotParameter);
            SoundManager.PlaySound(FindObjectOfType<SoundBank>().itemSelect);
        }
    }

    public virtual void Drop(Actor actionTaker)
    {
        actionTaker.GetComponent<Living>().DropItemSlot(itemSlotParameter);
    }

    public virtual void DropSlot(GameObject player, ItemSlot itemSlot)
    {
        player.GetComponent<Living>().DropItemSlot(itemSlot);
    }

    public void AddInventoryAction(MenuOptionItem menuItem)
    {
        // Every menu option is marked direct before it joins the list.
        menuItem.menuAction.SetDirect(true);
        inventoryActions.Add(menuItem);
    }

    public void AddInventoryAction(string name, Action.Method action, int priority)
    {
        AddInventoryAction(name, action, priority, 0, true);
    }

    public void AddInventoryAction(string name, Action.Method action, int priority, bool resetUsing)
    {
        AddInventoryAction(name, action, priority, 0, resetUsing);
    }


    public void AddInventoryAction(string name, Action.Method action, int priority, int ranged, bool resetUsing)
    {
        Action actionScript = new Action(name, action, priority, ranged, resetUsing);

        MenuOptionItem.MenuOptionText actionTitle = new MenuOptionItem.MenuOptionText(actionScript.GetName(), Color.white);
        MenuOptionItem.MenuOptionText itemTitle = new MenuOptionItem.MenuOptionText(this.itemName, Color.yellow);

        AddInventoryAction(new MenuOptionItem(gameObject, actionScript, actionTitle, itemTitle, priority));
    }

}
