/*
 * Builds and maintains the visual slot objects for one Inventory. InitializeSlotPanel must run
 * first: it destroys the panel's existing children, creates one slot per inventory.maxSlots and
 * binds each to the matching ItemContainer in inventory.itemList. The other methods then walk that
 * slots list to refresh visuals, clear selections or remove single items by ID or by slot
 * reference.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SlotPanel : MonoBehaviour
{
    public enum SlotMode
    {
        Normal, Deposit, Withdraw
    };

    public SlotMode slotMode = SlotMode.Normal;
    public Inventory inventory;
    public List<GameObject> slots;
    private GameObject inventorySlot;
    public GameObject player;
    public bool canDragAndCraft = false;
    private void Start()
    {
    }

    public void ClearPanel()
    {
        // Destroy is deferred to the end of the frame, so the objects still exist while the list
        // is cleared afterwards.
        int slotCount = slots.Count;
        for(int j = 0; j < slotCount; j++)
        {
            Debug.Log("Destroying " + slots[j]);
            Destroy(slots[j]);
        }
        slots.Clear();
    }

    public void ReActivateAllSlots()
    {
        foreach (GameObject go in slots)
        {
            ItemSlot slot = go.GetComponent<ItemSlot>();
            if (!slot.itemContainer.IsEmpty()) // Only slots that hold something are re-activated
            {
                slot.UpdateVisualSlot();
                slot.UpdateBackgroundColor();
            }
        }
    }

    public void ResetItemSlotHolding(ItemContainer item)
    {
        foreach (GameObject go in slots)
        {
            ItemSlot slot = go.GetComponent<ItemSlot>();
            if (slot.itemContainer == item)
            {
                slot.UnSelectThis();
            }
        }
    }

    public void InitializeSlotPanel(Inventory inventory, GameObject player)
    {
        this.player = player;
        slots = new List<GameObject>();
        InventoryManager inventoryManager = FindObjectOfType<InventoryManager>();
        inventorySlot = inventoryManager.inventorySlot;
        this.inventory = inventory;

        slots.Clear();

        int childCount = this.transform.childCount;
        for (int j = 0; j < childCount; j++)
        {
            Destroy(this.transform.GetChild(j).gameObject);
        }

        // Assumes itemList has at least maxSlots entries; slot x always shows container x, so slot
        // order follows inventory order.
        for (int x = 0; x < inventory.maxSlots; x++)
        {
            slots.Add(Instantiate(inventorySlot));
            slots[x].GetComponent<ItemSlot>().AssignPanel(this);
            slots[x].GetComponent<ItemSlot>().itemContainer = inventory.itemList[x];
        }
    }
    public void UpdateItemContainers()
    {
        foreach (GameObject go in slots)
        {
            ItemSlot slot = go.GetComponent<ItemSlot>();
            slot.UpdateVisualSlot();
        }
    }
    public ItemSlot GetItemSlotById(int id)
    {
        // Compare via IDs not items, otherwise unstackables won't be checked
        foreach (GameObject go in slots)
        {
            ItemSlot slot = go.GetComponent<ItemSlot>();
            // Returns the first slot whose item ID matches, or null when none does.
            if (slot.GetItemID() == id)
            {
                return slot;
            }
        }

        return null;
    }
    private void RemoveItemFromSlot(ItemSlot itemSlot)
    {
        // A quantity of 1 empties the slot, a larger one drops by one, and zero or below leaves it
        // untouched.
        if (itemSlot.GetQuantity() == 1)
        {
            itemSlot.Empty();
        } else if(itemSlot.GetQuantity() > 1)
        {
            itemSlot.DecreaseQuantity();
        }
    }
    public void RemoveItemSlotByID(int id)
    {
        // Compare via IDs not items, otherwise unstackables won't be checked
        ItemSlot matchingInventorySlot = GetItemSlotById(id);
        if (matchingInventorySlot == null) return;
        RemoveItemFromSlot(matchingInventorySlot);
    }
    public void RemoveItemByItemSlot(ItemSlot matchSlot)
    {
        // Compare matching references
        foreach (GameObject go in slots)
        {
            ItemSlot slot = go.GetComponent<ItemSlot>();
            if (matchSlot == slot)
            {
                RemoveItemFromSlot(slot);
                return;
            }
        }
    }
    /// <summary>
    /// Refreshes every slot's visuals whenever the panel becomes enabled, so changes made while it
    /// was hidden appear.
    /// </summary>
    private void OnEnable()
    {
        UpdateItemContainers();
    }
}
