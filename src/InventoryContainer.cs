/*
 * Declares slot, container and action-list fields, but Start, Update and AddInventoryAction all
 * have empty bodies and nothing assigns the fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryContainer : MonoBehaviour
{

    ItemContainer itemContainer;

    ItemSlot itemSlot;

    List<MenuOptionItem> inventoryActions = new List<MenuOptionItem>();


    void Start ()
    {
		
	}


    void Update ()
    {
		
	}

    public void AddInventoryAction(string name, InventoryAction.InventoryMethod action, int priority, bool resetUsing)
    {
    }
}
