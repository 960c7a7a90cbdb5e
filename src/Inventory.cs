/*
 * Holds a fixed list of item slots, where itemID 0 marks an empty slot, and keeps an optional
 * SlotPanel UI in step with it. Start creates maxSlots empty containers, registers with
 * InventoryManager and finds the panel by slotPath. Adding goes from AddItemByID through AddItem
 * to AddItemToItemList, which places units one at a time, first onto a matching stack below its
 * limit and otherwise into the first empty slot, and spawns whatever does not fit at the given
 * player object. Removal takes one unit per call from the first matching container. Item
 * definitions come from ItemManager's static lookups.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour
{

    public string identifier;
    /// <summary>
    /// Number of containers Start creates.
    /// </summary>
    public int maxSlots = 14;
    private ItemManager itemManager;
    /// <summary>
    /// Raised by AddItem only when a panel exists and is active, or when this object has a Player.
    /// </summary>
    public delegate void PickupAction();
    public event PickupAction OnPickup;


    public GameObject slotPanel;
    public SlotPanel slotPanelScript;
    public bool initializeSlotsOnStart;

    public string slotPath;

    /// <summary>
    /// One container per slot; an itemID of 0 marks the slot as empty.
    /// </summary>
    public List<ItemContainer> itemList = new List<ItemContainer>();

    void Start()
    {
        for (int i = 0; i < maxSlots; i++)
        {
            // New empty slots get durability 0, while EmptyItemContainer sets -1.
            itemList.Add(new ItemContainer(0,0,0));
        }

        FindObjectOfType<InventoryManager>().AddInventory(this);

        ReInitializeSlotPanel();
    }

    public void ReInitializeSlotPanel()
    {
        // Uses the inspector-assigned panel if there is one, else searches by slotPath; with
        // neither, the inventory works without UI and slotPanelScript stays null.
        if (slotPanel == null)
        {
            slotPanel = GameObject.Find(slotPath);
        }

        if (slotPanel == null)
        {
            return;
        }

        slotPanelScript = slotPanel.GetComponent<SlotPanel>();

        if (initializeSlotsOnStart)
        {
            slotPanelScript.InitializeSlotPanel(this, gameObject);
        }
    }


    public void EmptyAllContainers()
    {
        foreach (ItemContainer itemContainer in itemList)
        {
            EmptyItemContainer(itemContainer);
        }
    }

    public void InitializeInventory(GameObject player)
    {
        StartCoroutine(AddItemsAfterSlotsAreInitialized(player));
    }

    IEnumerator AddItemsAfterSlotsAreInitialized(GameObject player)
    {
        // Waits for the end of the frame so the panel's slots exist before it is bound to the
        // player; it is then refreshed once per container.
        yield return new WaitForEndOfFrame();

        slotPanelScript.InitializeSlotPanel(this, player);

        foreach (ItemContainer item in itemList)
        {
            slotPanelScript.UpdateItemContainers();
        }
    }

    public void EmptyItemContainer(ItemContainer item)
    {
        item.itemID = 0;
        item.quantity = 0;
        // -1 marks an item with no durability.
        item.durability = -1;
        TryToUpdateSlotPanel();
    }

    public void TryToUpdateSlotPanel()
    {
        if (slotPanelScript != null)
        {
            slotPanelScript.UpdateItemContainers();

        }
    }

    /// <summary>
    /// Returns the first container with that id, the first empty slot for id 0, or null when
    /// nothing matches.
    /// </summary>
    public ItemContainer GetFirstItemContainerByID(int id)
    {
        foreach (var item in itemList)
        {
            if(item.itemID == id)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// True if any slot is empty, or if a stack of this id is below its limit. The loop only runs
    /// when no slot is empty, so each lookup is for a held item.
    /// </summary>
    public bool HasSpaceFor(int id)
    {
        if (AvailableSlots() >= 1)
        {
            return true;
        }

        foreach (ItemContainer itemContainer in itemList)
        {
            int maxStackQuantity = ItemManager.GetItemByID(itemContainer.itemID).maxStackQuantity;
            if (itemContainer.quantity < maxStackQuantity && itemContainer.itemID == id)
            {
                return true;
            }
        }

        return false;
    }  

    /// <summary>
    /// Counts how many more units of this id fit: a full stack per empty slot plus the room left in
    /// matching stacks. With a limit of 20, two empty slots and one stack of 15, the result is 40 +
    /// 5 = 45.
    /// </summary>
    public int SpacesAvailableFor(int id)
    {
        int freeSpaces = 0;

        Item itemReference = ItemManager.GetItemByID(id);
        int maxStackQuantity = itemReference.maxStackQuantity;

        foreach (ItemContainer itemContainer in itemList)
        {
            if (itemContainer.itemID == 0)
            {
                freeSpaces += maxStackQuantity;
            }
            else if(itemContainer.itemID == id)
            {
                freeSpaces += (maxStackQuantity - itemContainer.quantity);
            }
        }

        return freeSpaces;
    }

    public int AvailableSlots()
    {
        int availableSlots = 0;

        foreach (ItemContainer itemContainer in itemList)
        {
            if (itemContainer.itemID == 0)
            {
                availableSlots++;
            }
        }

        return availableSlots;
    }

    /// <summary>
    /// Sums quantities over all slots, whatever their ids.
    /// </summary>
    public int TotalAmountOfItems()
    {
        int totalItems = 0;

        foreach (ItemContainer itemContainer in itemList)
        {
            totalItems += itemContainer.quantity;
        }

        return totalItems;
    }

    public bool HasAmountOfItem(int id, int amount)
    {
        return (GetAmountOfItem(id) >= amount);
    }

    public int GetAmountOfItem(int id)
    {
        int amount = 0;

        foreach (ItemContainer itemContainer in itemList)
        {
            if (itemContainer.itemID == id)
            {
                amount += itemContainer.quantity;
            }
        }

        return amount;
    }


    public bool HasItem(int id)
    {
        return (HasAmountOfItem(id, 1));
    }

    public bool HasItem(string itemName)
    {
        return (HasAmountOfItem(ItemManager.GetItemByName(itemName).ID, 1));
    }

    public bool HasItem(GameObject itemObject)
    {
        return (HasAmountOfItem(itemObject.GetComponent<Item>().ID, 1));
    }

    /// <summary>
    /// If the player is dragging a slot holding this item, that slot is removed through the panel.
    /// Otherwise the item's own slot is used when the actor is the player, and any other case takes
    /// one unit by id.
    /// </summary>
    public void Remove(Item item, Actor actor)
    {
        if(ItemSlot.itemBeingDragged != null
            && Singleplayer.GetPlayerActor() == actor
            && ItemSlot.itemBeingDragged.GetComponent<ItemSlot>().GetItemID() == item.ID)
        {
            slotPanelScript.RemoveItemByItemSlot(ItemSlot.itemBeingDragged.GetComponent<ItemSlot>());

            return;
        }

        if (item.itemSlotParameter != null && Singleplayer.GetPlayerActor() == actor)
        {
            slotPanelScript.RemoveItemByItemSlot(item.itemSlotParameter);
        }
        else
        {
            RemoveItemByID(item.ID);
        }
    }


    /// <summary>
    /// Removes amount units one at a time, each from the first container that still has the id.
    /// </summary>
    public void RemoveItemByID(int id, int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            RemoveItemByID(id);
        }
    }

    public void RemoveItemByID(int id)
    {
        RemoveFromIdList(id);

        if (slotPanelScript != null)
        {
            slotPanelScript.UpdateItemContainers();
        }
    }

    /// <summary>
    /// Takes one unit from the first matching container: a stack of 3 becomes 2, and a stack of 1
    /// is emptied. The break limits each call to one unit.
    /// </summary>
    private void RemoveFromIdList(int id)
    {
        foreach (ItemContainer item in itemList)
        {
            if (item.itemID == id)
            {
                if(item.quantity == 1)
                {
                    EmptyItemContainer(item);
                }
                else
                {
                    item.quantity -= 1;
                }

                break;
            }
        }

        TryToUpdateSlotPanel();
    }

    public void AddItemByGameObject(GameObject itemObj, GameObject player)
    {
        // Items named "Nothing" are never added.
        if (itemObj.GetComponent<Item>().itemName == "Nothing")
        {
            return;
        }

        // The id is read from a temporary instance, which is destroyed right afterwards.
        GameObject tempObject = Instantiate(itemObj);
        AddItemByID(tempObject.GetComponent<Item>().ID, player);
        Destroy(tempObject);
    }

    public void AddItemByGameObject(GameObject itemObj)
    {
        AddItemByGameObject(itemObj, gameObject);
    }

    public void AddItemsByGameObject(GameObject itemObj, int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            AddItemByGameObject(itemObj, gameObject);
        }
    }

    public void AddItemByID(int itemId)
    {
        AddItemByID(itemId, gameObject);
    }

    public void AddItemByID(int itemId, GameObject player)
    {
        AddItemByID(itemId, player, 1);
    }

    public void AddItemByID(int itemId, GameObject player, int quantity)
    {
        ItemContainer tempItem = new ItemContainer();
        tempItem.itemID = itemId;
        tempItem.quantity = quantity;

        Item item = ItemManager.GetItemByID(itemId);

        if(item is Equipment)
        {
            // Equipment takes its starting durability from its definition; other items keep the
            // container default of -1.
            tempItem.durability = item.GetComponent<Equipment>().durability;
        }

        // Overflow drops at the player argument.
        AddItem(tempItem, player);
    }

    public void AddItem(ItemContainer item)
    {
        AddItem(item, gameObject);
    }

    /// <summary>
    /// The list always changes; the pickup event and panel refresh run only when a panel exists and
    /// is either active or belongs to a Player.
    /// </summary>
    public void AddItem(ItemContainer item, GameObject player)
    {
        AddItemToItemList(item, player);

        if(slotPanel == null)
        {
            return;
        }

        if (!slotPanel.activeInHierarchy && gameObject.GetComponent<Player>() == null)
        {
            return;
        }

        if (OnPickup != null)
        {
            OnPickup();
        }

        slotPanelScript.UpdateItemContainers();
    }

    bool AttemptAddItemToExistingStack(Item referenceItem, ItemContainer newItem)
    {
        // Equipment never stacks, so each unit takes its own slot with its own durability.
        if(referenceItem is Equipment)
        {
            return false;
        }

        foreach (ItemContainer item in itemList)
        {
            if (item.itemID == newItem.itemID) //Find a matching item
            {
                int maxStackQuantity = referenceItem.maxStackQuantity;
                if (item.quantity < maxStackQuantity)
                {
                    AddQuantity(item);
                    return true;
                }
            }
        }

        return false;
    }


    /// <summary>
    /// Puts one unit into the first empty slot, copying durability; if no slot is empty nothing
    /// happens, which is why callers check HasSpaceFor first.
    /// </summary>
    void AddItemToNewStack(Item referenceItem, ItemContainer newItem)
    {
        foreach (ItemContainer item in itemList)
        {
            if (item.IsEmpty()) //If we find an empty slot
            {
                item.itemID = newItem.itemID;
                item.quantity = 1;
                item.durability = newItem.durability;
                break;
            }
        }
    }

    /// <summary>
    /// Places units one by one and counts those not placed. With 5 units, a stack limit of 3 and
    /// only one empty slot, units 1 to 3 fill it, unit 4 fails HasSpaceFor, the loop stops, and a
    /// 2-unit container is spawned through the player's Living after a chat error.
    /// </summary>
    void AddItemToItemList(ItemContainer newItem, GameObject player)
    {
        int nDropped = newItem.quantity;

        Item itemReference = ItemManager.GetItemByID(newItem.itemID);
        for (int i = 0; i < newItem.quantity; i++)
        {
            if (!HasSpaceFor(newItem.itemID))
            {
                break;
            }

            if(!AttemptAddItemToExistingStack(itemReference, newItem))
            {
                AddItemToNewStack(itemReference, newItem);
            }

            nDropped--;
        }

        if (nDropped > 0)
        {
            Chat.StaticNewLocalError("Could not pick up item - not enough inventory space.");
            ItemContainer itemContainer = new ItemContainer(newItem.itemID, nDropped, newItem.durability);

            player.GetComponent<Living>().SpawnItem(itemContainer);
        }
    }


    void AddQuantity(ItemContainer item)
    {
        item.quantity +=1;
    }

    /// <summary>
    /// Takes as many units as fit and lowers the source container in place, so the caller can see
    /// what is left: 10 on the ground with 4 spaces moves 4 and leaves 6.
    /// </summary>
    public void SuckUpItem(ItemContainer item)
    {
        if (HasSpaceFor(item.itemID))
        {
            int amountTaken = item.quantity;

            int spaces = SpacesAvailableFor(item.itemID);

            if(spaces < amountTaken)
            {
                amountTaken = spaces;
            }

            item.quantity -= amountTaken;
            
            ItemContainer tempItem = new ItemContainer(item.itemID, amountTaken, item.durability);

            AddItem(tempItem);
        }
        else
        {
            Chat.StaticNewLocalError("Could not pick up item - not enough inventory");
        }
    }
}
