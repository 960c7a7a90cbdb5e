using System.Collections;
using UnityEngine;

/// <summary>
/// The death container (on GAME_SCRIPTS). When the player dies its items move into the container's
/// Inventory, which is slotPanel.inventory (set in the scene, on an active object so its slots
/// exist), and the player comes back at Player.spawnPoint. The window offers "Transfer" on the
/// slots and closes once it is empty.
/// </summary>
public class DeathManager : MonoBehaviour
{
    public static bool deathOpen;

    public GameObject deathPanel; // The window that holds slotPanel.
    public SlotPanel slotPanel;
    public float respawnDelay = 1f;

    int itemCount; // Units the container holds.

    void Awake()
    {
        deathOpen = false;
    }

    /// <summary>
    /// Called by Living.Die for the player: equipment off and every item into the container at
    /// once; after respawnDelay the player is back at its spawn point with full health and the
    /// container opens.
    /// </summary>
    public void PlayerDied(GameObject player)
    {
        Inventory deathInventory = slotPanel.inventory;
        Inventory playerInventory = player.GetComponent<Inventory>();

        player.GetComponent<PlayerEquipment>().UnEquipAll();
        player.GetComponent<Actor>().ResetUsingItem();

        // What does not fit in the container drops where the player died.
        foreach (ItemContainer item in playerInventory.itemList)
        {
            if (!item.IsEmpty())
            {
                deathInventory.AddItem(new ItemContainer(item.itemID, item.quantity, item.durability), player);
                playerInventory.EmptyItemContainer(item);
            }
        }
        itemCount = deathInventory.TotalAmountOfItems();

        StartCoroutine(Respawn(player));
    }

    IEnumerator Respawn(GameObject player)
    {
        Actor actor = player.GetComponent<Actor>();
        actor.ResetTargetInteractable();
        actor.busy = true;

        yield return new WaitForSeconds(respawnDelay);

        player.transform.position = player.GetComponent<Player>().spawnPoint.position;
        EarthMovement movement = player.GetComponent<EarthMovement>();
        movement.GoTo(movement.feet.position);
        player.GetComponent<Health>().ResetHealth();
        player.GetComponent<Living>().alive = true;
        player.GetComponent<LivingAnimation>().Cmd_Alive();
        actor.busy = false;

        if (itemCount > 0)
        {
            OpenContainer(player);
        }
    }

    void OpenContainer(GameObject player)
    {
        Inventory deathInventory = slotPanel.inventory;
        deathInventory.slotPanel = slotPanel.gameObject;
        deathInventory.slotPanelScript = slotPanel;
        slotPanel.InitializeSlotPanel(deathInventory, player);

        deathPanel.SetActive(true);
        slotPanel.UpdateItemContainers();
        deathOpen = true;
    }

    /// <summary>
    /// The window's close button; what is left stays in the container.
    /// </summary>
    public void CloseContainer()
    {
        deathOpen = false;
        deathPanel.SetActive(false);
    }

    public void AddItem()
    {
        itemCount++;
    }

    public void RemoveItem()
    {
        itemCount--;
        if (itemCount <= 0)
        {
            CloseContainer();
        }
    }
}
