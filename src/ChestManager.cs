using UnityEngine;

/// <summary>
/// Shows one chest's Inventory at a time in the chest window. While it is open the chest's slots
/// withdraw and the player's slots deposit (ItemSlot.Transfer).
/// </summary>
public class ChestManager : MonoBehaviour
{
    public static bool chestOpen;

    public GameObject chestPanel;
    public GameObject slotPanel;

    public void OpenChest(Inventory chestInventory)
    {
        GameObject player = Singleplayer.GetPlayer();
        SlotPanel chestSlotPanel = slotPanel.GetComponent<SlotPanel>();

        // The chest's inventory refreshes the chest window while it is shown.
        chestInventory.slotPanel = slotPanel;
        chestInventory.slotPanelScript = chestSlotPanel;
        chestSlotPanel.InitializeSlotPanel(chestInventory, player);
        chestSlotPanel.slotMode = SlotPanel.SlotMode.Withdraw;
        player.GetComponent<Inventory>().slotPanelScript.slotMode = SlotPanel.SlotMode.Deposit;

        chestPanel.SetActive(true);
        chestSlotPanel.UpdateItemContainers();
        chestOpen = true;
    }

    public void CloseChest()
    {
        chestOpen = false;
        chestPanel.SetActive(false);
        slotPanel.GetComponent<SlotPanel>().slotMode = SlotPanel.SlotMode.Normal;
        Singleplayer.GetPlayer().GetComponent<Inventory>().slotPanelScript.slotMode = SlotPanel.SlotMode.Normal;
    }

    /// <summary>
    /// Puts the item into the open chest; what does not fit drops at the player's feet.
    /// </summary>
    public void AddItem(ItemContainer item, GameObject player)
    {
        slotPanel.GetComponent<SlotPanel>().inventory.AddItem(item, player);
    }

    /// <summary>
    /// Takes one unit out of that slot of the open chest.
    /// </summary>
    public void Withdraw(ItemSlot itemSlot)
    {
        slotPanel.GetComponent<SlotPanel>().RemoveItemByItemSlot(itemSlot);
    }
}
