/*
 * Pairs a display name with a callback that takes an actor and an item slot object, plus a
 * priority and a resetUsing flag that only the constructor sets.
 */
using UnityEngine;

public class InventoryAction
{

    public InventoryMethod method;
    public string name;
    int priority;

    bool resetUsing;

    public InventoryAction(string name, InventoryMethod method, int priority, bool resetUsing)
    {
        this.name = name;
        this.method = method;
        this.priority = priority;
        this.resetUsing = resetUsing;
    }


    public delegate void InventoryMethod(Actor actor, GameObject itemSlot);
}
