/*
 * Shows one ItemContainer of a SlotPanel's inventory as a UI cell with its icon, stack count,
 * durability bar and highlight, and turns pointer input on it into item actions. When the pointer
 * is over a filled slot, Update runs the top-priority action on a left release or opens a context
 * menu on a right press; both use the list that UpdateInventoryActions builds. A drag moves the
 * icon to a canvas-wide container and records the slot in the static itemBeingDragged. The
 * target's OnDrop then stacks, crafts or moves the item, and the source's OnEndDrag drops it into
 * the world or puts the icon back. AssignPanel must run first, because every player reference
 * comes from the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemSlot : MonoBehaviour, IPointerEnterHandler, IDropHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Shared by every slot: the slot GameObject whose icon is being dragged, or null. It stays set
    /// until the end of the frame in which the drag finishes, so the same left-button release is
    /// not also handled as a click in Update.
    /// </summary>
    public static GameObject itemBeingDragged;

    /// <summary>
    /// The container this slot reads and writes. The drag code treats itemID 0 as no item, while
    /// other code asks IsEmpty.
    /// </summary>
    public ItemContainer itemContainer;

    /// <summary>
    /// Set by OnPointerEnter only when the slot holds an item, and cleared by OnPointerExit. It
    /// gates clicks and hover text in Update.
    /// </summary>
    private bool isOver;
    private GameObject player;
    private Actor playerActor;
    private Player playerScript;

    private Image backgroundImage;
    private Transform itemImage;
    private Transform durabilityImage;
    private Transform durabilityBackground;
    private Text quantityText;
    private SlotPanel slotPanel;
    private Color defaultColor;
    public Graphic graphic;

    /// <summary>
    /// Rebuilt by each UpdateInventoryActions call and sorted so index 0 holds the highest-priority
    /// action.
    /// </summary>
    private List<MenuOptionItem> inventoryActionsToShow = new List<MenuOptionItem>();

    private void Awake()
    {
        // These lookups run in Awake, so UpdateDurability can use the child transforms even if it
        // is called before Start.
        itemImage = transform.Find("Item Image");
        durabilityImage = transform.Find("Item Image/Durability Image");
        durabilityBackground = transform.Find("Item Image/Durability Background");
    }

    public SlotPanel GetSlotPanel()
    {
        return slotPanel;
    }

    // Use this for initialization
    void Start()
    {
        itemImage = transform.Find("Item Image");
        quantityText = transform.Find("Item Image/QuantityDisplay").GetComponent<Text>();
        backgroundImage = GetComponent<Image>();
        defaultColor = backgroundImage.color;
    }

    private void Cancel(GameObject player)
    {
        playerActor.ResetUsingItem();
    }

    private void Update()
    {
        // playerActor is null until AssignPanel runs, so an unassigned slot ignores all input.
        if (playerActor == null) return;

        if (playerActor.busy) return;

        if (!HasItem())
        {
            return;
        }
        // A right press opens the full menu instead of running an action.
        if (Input.GetMouseButtonDown(1) && isOver)
        {
            MenuAction(playerActor, false);
        }
        // A left release runs the top action only when no drag is pending. A release that ends a
        // drag still sees itemBeingDragged set for that frame.
        if (Input.GetMouseButtonUp(0) && isOver && !player.GetComponent<PlayerInput>().ignoreLeftClick)
        {
            if (itemBeingDragged == null)
            {
                MenuAction(playerActor, true);
            }
        }
        if (isOver)
        {
            UpdateHoverTextToThisItemSlot();
        }
    }

    public void AssignPanel(SlotPanel slotPanel)
    {
        // AssignPanel can run before Start, so the quantity label is looked up here if it is
        // missing.
        if (quantityText == null)
        {
            quantityText = transform.Find("Item Image/QuantityDisplay").GetComponent<Text>();
        }
        UpdateQuantityText();
        // Reparents the slot under the panel and caches the player components that every input
        // handler later reads.
        transform.SetParent(slotPanel.transform);
        player = slotPanel.player;
        playerActor = player.GetComponent<Actor>();
        playerScript = player.GetComponent<Player>();
        this.slotPanel = slotPanel;
    }

    public void AddToQuantity()
    {
        itemContainer.quantity++;
        UpdateQuantityText();
    }

    public void UpdateVisualSlot()
    {
        UpdateImage();
        UpdateQuantityText();
        UpdateDurability();
    }

    public void UpdateBackgroundColor()
    {
        PlayerEquipment peScript = player.GetComponent<PlayerEquipment>();
        // Compares container references against each equipped item. A match turns on the green
        // highlight, and nothing here ever turns it off.
        foreach (ItemContainer equippedItem in peScript.GetAllEquipment())
        {
            if (itemContainer == equippedItem)
            {
                EquipHighLightInstantly();
            }
        }
    }

    private void UpdateDurability()
    {
        // Both bar images are hidden first, so empty slots and non-equipment items show no bar.
        durabilityImage.GetComponent<Image>().enabled = false;
        durabilityBackground.GetComponent<Image>().enabled = false;

        if (!HasItem())
        {
            return;
        }

        if (ItemManager.GetItemByID(GetItemID()) is Equipment)
        {
            // The fraction is current durability over the item's maximum, with a float cast to
            // avoid integer division. For example, 30 of 120 gives 0.25, which scales the bar to a
            // quarter width and is yellow because it is not below 0.25; 20 of 120 gives about
            // 0.17, which is red.
            float percentage = GetDurability() / ((float)ItemManager.GetItemByID(GetItemID()).GetComponent<Equipment>().durability);
            durabilityImage.GetComponent<RectTransform>().localScale = new Vector2(
                percentage, 1
            );
            // A full item hides the bar, so only worn equipment shows one.
            if (percentage == 1)
            {
                durabilityImage.GetComponent<Image>().enabled = false;
                durabilityBackground.GetComponent<Image>().enabled = false;
            }
            else
            {
                durabilityImage.GetComponent<Image>().enabled = true;
                durabilityBackground.GetComponent<Image>().enabled = true;
            }

            if (percentage < 0.25f)
            {
                durabilityImage.GetComponent<Image>().color = Color.red;
            }else if (percentage < 0.5f)
            {
                durabilityImage.GetComponent<Image>().color = Color.yellow;
            }
            else
            {
                durabilityImage.GetComponent<Image>().color = Color.green;
            }
        }
    }

    private bool HasItem()
    {
        if (itemContainer.IsEmpty())
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    private void UpdateImage()
    {
        if (!HasItem())
        {
            itemImage.GetComponent<Image>().enabled = false;
            ResetImagePosition();
        }
        else
        {
            // The icon comes as a SpriteRenderer, and its sprite and tint are copied into the UI
            // Image.
            SpriteRenderer sprite = ItemManager.GetIconById(itemContainer.itemID);
            itemImage.GetComponent<Image>().sprite = sprite.sprite;
            itemImage.GetComponent<Image>().color = sprite.color;
            itemImage.GetComponent<Image>().enabled = true;
            // Returns the icon to the slot in case a drag left it elsewhere.
            ResetImagePosition();
        }
    }

    private void UpdateHoverTextToThisItemSlot()
    {
        PlayerInput playerInput = player.GetComponent<PlayerInput>();

        if (!HasItem())
        {
            return;
        }
        // While this slot's own icon is being dragged, the hover text is blanked.
        if(itemBeingDragged == gameObject)
        {
            playerInput.alternativeHoverText = string.Empty;
            playerInput.trueHoverLength = 0;
            return;
        }
        string usingItemName = string.Empty;
        if (playerActor.IsUsingItem())
        {
            usingItemName = ItemManager.GetItemByID(playerActor.GetUsingItem()).itemName + " -> ";
        }

        playerInput.hoveringOverItem = true;
        
        UpdateInventoryActions(playerActor);

        string inventoryAction = string.Empty;
        Color color;
        bool cancel = false;
        // Another slot is the actor's used item. If it is the same item ID, the hover offers to
        // combine stacks, or reports a full stack; otherwise it shows the used item's name
        // followed by an arrow.
        if (playerActor.IsUsingItem() && playerScript.GetUsingSlot() != this)
        {
            if (playerActor.GetUsingItem() == GetItemID())
            {
                cancel = true;
                // For example, with a maximum stack of 10 and a slot holding 10, the hover shows
                // "Stack is full".
                if (GetQuantity() == ItemManager.GetItemByID(GetItemID()).maxStackQuantity)
                {
                    color = Color.white;
                    inventoryAction = "Stack is full";
                }
                else
                {
                    color = Color.yellow;
                    inventoryAction = "Combine stacks";
                }
            }
            else
            {
                inventoryAction = ItemManager.GetItemByID(playerActor.GetUsingItem()).itemName + " -> ";
                color = Color.yellow;
            }
        }
        else
        {
            // Otherwise the hover shows the name of the top action from the list just rebuilt. A
            // top action of "Cancel" means nothing useful applies, so the item name is left off.
            inventoryAction = GetHighestPriorityInventoryAction().GetName();
            if (inventoryAction.Equals("Cancel"))
            {
                cancel = true;
            }
            color = Color.white;
        }
        
        string thisItem = string.Empty;
        if (!cancel)
        {
            thisItem = ItemManager.GetItemByID(itemContainer.itemID).itemName;
        }

        string htmlColor = playerInput.ConvertColorToHtml(color);
        string yellowHtmlColor = playerInput.ConvertColorToHtml(Color.yellow);

        // The action is drawn in its own colour, then the item name in yellow.
        playerInput.alternativeHoverText = htmlColor + inventoryAction + "</color> " + yellowHtmlColor + thisItem + "</color>";

        // To ensure clickthrough
        string everything = inventoryAction + thisItem;
        // Counts only the visible characters and leaves out the colour tags, so the hover length
        // matches what is shown on screen.
        playerInput.trueHoverLength = everything.Length;
    }

    public void DropItem()
    {
        // Raycasts at the mouse in world space. If the actor finds an interactable among the hits,
        // the dragged item is crafted onto it as an Action with priority 15 and the item's use
        // reach; otherwise the item is dropped from this slot.
        Vector2 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D[] allHits = Physics2D.RaycastAll(position, Vector2.zero);

        Transform first = playerActor.FindFirstTargetInteractable(allHits);

        if (first != null)
        {
            Item item = ItemManager.GetItemByID(itemContainer.itemID);
            // Expects the hit target to carry a Craftable component.
            Action action = new Action(string.Empty, new Action.Method(first.GetComponent<Craftable>().Craft), 15, item.useReach);
            playerActor.AttemptInteract(first, action);

            playerActor.GetComponent<PlayerInput>().Splash(Color.red, (Vector2)Input.mousePosition);
            ResetImagePosition();
        }
        else
        {
            ResetImagePosition();
            playerActor.ResetUsingItem();
            // The item definition performs the drop, given the player and this slot.
            ItemManager.GetItemByID(itemContainer.itemID).DropSlot(player, this);
            UnSelectThis();
        }
        // Cleared at once here, unlike the delayed clear in the drop handlers.
        itemBeingDragged = null;
    }

    public void UpdateQuantityText()
    {
        // A count of 1 or less shows no number.
        if (itemContainer.quantity > 1)
        {
            quantityText.text = itemContainer.quantity.ToString();
        }
        else
        {
            quantityText.text = string.Empty;
        }
    }

    public void OnPointerDownHandler(PointerEventData eventData)
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A drag starts only for a filled slot, with the left button, on a panel that allows
        // dragging.
        if (itemContainer.itemID == 0)
        {
            return;
        }
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }
        if (!slotPanel.canDragAndCraft)
        {
            return;
        }
        // Starting a drag makes the dragged item the actor's used item.
        playerActor.ResetUsingItem();
        Item item = ItemManager.GetItemByID(itemContainer.itemID);
        playerActor.UseItem(item);

        // The icon moves under a canvas-wide container so it draws above other slots. Its
        // raycastTarget is turned off so the slot under the pointer receives the drop.
        itemImage.SetParent(GameObject.Find("Canvas/Dragging item container").transform);
        itemImage.GetComponent<Image>().raycastTarget = false;

        if (item is Equipment)
        {
            // Unequip
            PlayerEquipment peScript = player.GetComponent<PlayerEquipment>();
            Equipment eItem = ((Equipment)item);
            // Dragging the equipped container out of its slot unequips it.
            if (peScript.GetEquippingItemContainer(eItem.equipmentType) == itemContainer)
            {
                UnEquipEquipmentInThisSlot(peScript, eItem);
            }
        }

        itemBeingDragged = gameObject;
        // Stops this slot from catching raycasts, including its own drop, until the drag ends or
        // the slot is emptied.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }
        if (!slotPanel.canDragAndCraft)
        {
            return;
        }

        // The icon follows the mouse in screen space.
        itemImage.position = Input.mousePosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }
        if (itemBeingDragged == null)
        {
            return;
        }
        if (!HasItem())
        {
            return;
        }
        // The drag marker is cleared only after this frame ends.
        StartCoroutine(MakeItemBeingDraggedNullAfterOneFrame());
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        // A release outside all UI drops the item into the world. Over UI, the target slot's
        // OnDrop has already done the work, so the icon only returns home and the used item is
        // reset.
        if (!EventSystem.current.IsPointerOverGameObject())
        {
            DropItem();
        }
        else
        {
            playerActor.ResetUsingItem();
            ResetImagePosition();
        }
    }

    // happens FIRST
    public void OnDrop(PointerEventData eventData)
    {
        // No item is being dragged
        if (itemBeingDragged == null)
        {
            return;
        }
        // A drag from a slot whose item ID is 0 is ignored.
        if (itemBeingDragged.GetComponent<ItemSlot>().GetItemID() == 0)
        {
            return;
        }

        Inventory inventory = slotPanel.inventory;
        ItemSlot draggedSlot = itemBeingDragged.GetComponent<ItemSlot>();
        ItemContainer draggedContainer = draggedSlot.itemContainer;
        int draggedItemID = draggedSlot.GetItemID();
        Inventory draggedInventory = draggedSlot.slotPanel.inventory;

        // A filled target either merges stacks of the same item or crafts the dragged item with
        // this one. An empty target takes over the dragged contents.
        if (HasItem())
        {
            if (draggedItemID == GetItemID())
            {
                // Combine item slots
                CombineItemSlots(draggedSlot);
                playerActor.ResetUsingItem();

                StartCoroutine(MakeItemBeingDraggedNullAfterOneFrame());
                return;
            }

            // Craft

            Item itemBeingDraggedItemObject = ItemManager.GetItemByID(itemBeingDragged.GetComponent<ItemSlot>().GetItemID());
            // Crafting goes through the dragged item's Craftable, with this slot's item ID as the
            // second ingredient.
            itemBeingDraggedItemObject.GetComponent<Craftable>().Craft(playerActor, GetItemID());

            StartCoroutine(MakeItemBeingDraggedNullAfterOneFrame());
            return;
        }
        else
        {
            // Across inventories, the values are copied and this slot redraws itself. Within one
            // inventory, the raw values are copied and the panel refreshes every container.
            if (draggedInventory != inventory)
            {
                ApplyContainerValues(draggedContainer);
                draggedSlot.Empty();
                playerActor.ResetUsingItem();
            }
            else
            {
                itemContainer.itemID = draggedContainer.itemID;
                itemContainer.quantity = draggedContainer.quantity;
                itemContainer.durability = draggedContainer.durability;
                
                draggedSlot.Empty();
                slotPanel.UpdateItemContainers();
                playerActor.ResetUsingItem();
                // The emptied source slot takes its icon back from the drag container.
                draggedSlot.ResetImagePosition();
            }

            StartCoroutine(MakeItemBeingDraggedNullAfterOneFrame());
        }
        // Marks this slot as hovered after a move into it. The combine and craft branches return
        // before this line.
        isOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isOver = false;

        // Also tells the player input that no item is hovered.
        player.GetComponent<PlayerInput>().hoveringOverItem = false;
        return;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Empty slots never become hovered, so they get no clicks or hover text.
        if (!HasItem())
        {
            return;
        }

        isOver = true;
    }

    public void UnSelectThis()
    {
        // graphic records the highlight state: Normal is a white fade at normal scale, Using is
        // yellow with the icon at 1.2 times size, and Equipping is green. The fades ignore time
        // scale.
        graphic = Graphic.Normal;
        backgroundImage.CrossFadeColor(Color.white, 0.2f, true, false);
        itemImage.GetComponent<RectTransform>().localScale = Vector2.one;
    }

    public void SelectThis()
    {
        graphic = Graphic.Using;
        itemImage.GetComponent<RectTransform>().localScale = new Vector2(1.2f, 1.2f);
        backgroundImage.CrossFadeColor(Color.yellow, 0.2f, true, true);
    }

    public void EquipHighLight()
    {
        graphic = Graphic.Equipping;
        backgroundImage.CrossFadeColor(Color.green, 0.2f, true, true);
    }

    private void EquipHighLightInstantly()
    {
        graphic = Graphic.Equipping;
        // Same green as EquipHighLight, but a 0.05 second fade instead of 0.2.
        backgroundImage.CrossFadeColor(Color.green, 0.05f, true, true);
    }

    public void Empty()
    {
        // Returns the icon home, restores raycasts, hides the image and lets the inventory clear
        // the container before the label is redrawn.
        itemImage.position = transform.position;
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        itemImage.GetComponent<Image>().sprite = null;
        itemImage.GetComponent<Image>().enabled = false;
        slotPanel.inventory.EmptyItemContainer(itemContainer);
        UpdateQuantityText();
    }

    public int GetDurability()
    {
        return itemContainer.durability;
    }

    public int GetQuantity()
    {
        return itemContainer.quantity;
    }

    public int GetItemID()
    {
        return itemContainer.itemID;
    }

    public void DecreaseQuantity()
    {
        itemContainer.quantity--;
        UpdateQuantityText();
    }

    /// <summary>
    /// Copies id, quantity and durability, then redraws the icon, count and durability bar.
    /// </summary>
    private void ApplyContainerValues(ItemContainer item)
    {
        itemContainer.itemID = item.itemID;
        itemContainer.quantity = item.quantity;
        itemContainer.durability = item.durability;

        UpdateVisualSlot();
    }

    private IEnumerator MakeItemBeingDraggedNullAfterOneFrame()
    {
        // Waiting for the end of the frame keeps the marker set for every Update and event in the
        // current frame.
        yield return new WaitForEndOfFrame();
        itemBeingDragged = null;
    }

    private void CombineItemSlots(ItemSlot otherSlot)
    {
        // Moves as much as fits into this stack. For example, with a maximum of 20, this slot at
        // 15 and the other at 8, 5 can be added, so 5 move, leaving 20 and 3. If the other held 3,
        // all 3 would move and the other slot would be emptied.
        ItemContainer otherContainer = otherSlot.itemContainer;

        int otherQuantity = otherContainer.quantity;
        int thisQuantity = GetQuantity();

        int maxStackSize = ItemManager.GetItemByID(GetItemID()).maxStackQuantity;

        int neededToAddUntilFull = maxStackSize - thisQuantity;

        int amountToTransfer = neededToAddUntilFull;
        if (neededToAddUntilFull > otherQuantity)
        {
            amountToTransfer = otherQuantity;
        }

        // The other container is changed directly, so the other slot is redrawn right after.
        otherContainer.quantity -= amountToTransfer;
        itemContainer.quantity += amountToTransfer;

        otherSlot.UpdateVisualSlot();
        this.UpdateVisualSlot();

        if (otherSlot.GetQuantity() == 0)
        {
            otherSlot.Empty();
        }
        if (GetQuantity() == 0)
        {
            Empty();
        }
    }

    public void ResetImagePosition()
    {
        // Puts the icon back under this slot at its centre and makes it clickable again.
        itemImage.SetParent(transform);
        itemImage.GetComponent<Image>().raycastTarget = true;
        itemImage.localPosition = Vector2.zero;
    }

    // Returns whether no action is gonna be performed
    public bool UpdateInventoryActions(Actor actionTaker)
    {
        // The cases are checked in a fixed order: the death screen, an open chest, an item in use,
        // then equipped equipment. The item's own default actions are added only when none of them
        // applies, and the method returns true only then.
        inventoryActionsToShow.Clear();

        Item item = ItemManager.GetItemByID(itemContainer.itemID);

        bool opened = ChestManager.chestOpen;
        bool deathShow = DeathManager.deathOpen;

        bool showDefaults = true;

        PlayerInput pInput = actionTaker.GetComponent<PlayerInput>();

        if (deathShow)
        {
            showDefaults = false;  // because we are showing "Transfer", we show no other actions

            // Death-screen transfer runs directly and has priority 100.
            Action action = new Action("Transfer", new Action.Method(TransferFromDeath), 100);
            action.SetDirect(true);
            inventoryActionsToShow.Add(pInput.MakeMenuItem(gameObject, action, action.GetName(), item.itemName, Color.white, Color.yellow));
        }
        else if (opened)
        {
            showDefaults = false;  // because we are showing "Transfer", we show no other actions
            
            Action action = new Action("Transfer", new Action.Method(Transfer), 100);
            action.SetDirect(true);
            inventoryActionsToShow.Add(pInput.MakeMenuItem(gameObject, action, action.GetName(), item.itemName, Color.white, Color.yellow));

            // "Transfer all" has priority 99, so it sorts just below the single "Transfer".
            Action actionAll = new Action("Transfer all", new Action.Method(TransferAll), 99);
            actionAll.SetDirect(true);
            inventoryActionsToShow.Add(pInput.MakeMenuItem(gameObject, actionAll, actionAll.GetName(), item.itemName, Color.white, Color.yellow));
        }
        else if(actionTaker.IsUsingItem())
        {
            // Craft is offered when another item is in use, or when this slot is the one in use
            // and holds more than one.
            if (!IsPlayerUsingThis() || GetQuantity() > 1)
            {
                CraftAction(actionTaker);
            }
            showDefaults = false;  // because we only want to show "using -> craft"
        }
        else if (item is Equipment)
        {
            // Unequip
            Equipment eItem = item.GetComponent<Equipment>();
            PlayerEquipment peScript = actionTaker.GetComponent<PlayerEquipment>();
            ItemContainer equippedContainer = peScript.GetEquippingItemContainer(eItem.equipmentType);
            // Unequip is offered only when this exact container is the equipped one for its
            // equipment type.
            if (equippedContainer == this.itemContainer)
            {
                if (equippedContainer != null)
                {
                    Action action = new Action("Unequip", new Action.Method(eItem.Unequip), 100);
                    action.SetDirect(true);
                    inventoryActionsToShow.Add(
                        pInput.MakeMenuItem(
                            gameObject, action, action.GetName(), item.itemName, Color.white, Color.yellow
                        )
                    );
                    showDefaults = false;  // because we only want the Unequip action
                }
            }
        }

        if (showDefaults)
        {
            foreach (MenuOptionItem thisAction in item.inventoryActions)
            {
                inventoryActionsToShow.Add(thisAction);
            }
        }

        // Cancel is always added, so the list is never empty and index 0 exists.
        inventoryActionsToShow.Add(pInput.CreateCancelMenuItem());

        // Sorted by descending priority. List.Sort is unstable, so the order of equal priorities
        // is not fixed.
        inventoryActionsToShow.Sort(InventoryActionComparer);

        return showDefaults;
    }

    public void MenuAction(Actor actionTaker, bool auto)
    {
        if (!HasItem()) return;

        // Rebuilds the action list before either running its top entry or showing it as a menu.
        bool showDefaults = UpdateInventoryActions(actionTaker);

        if (auto)
        {
            DoHighestPriorityInventoryAction(actionTaker);
        }
        else
        {
            ShowMenu(actionTaker, showDefaults);
        }
    }

    private void TransferFromDeath(Actor actionTaker)
    {
        DeathManager deathScript = GameObject.Find("GAME_SCRIPTS").GetComponent<DeathManager>();

        // Moves one unit between the death chest and the player, with the direction taken from
        // whether this slot belongs to the death panel.
        if (slotPanel == deathScript.slotPanel)
        {
            // From death chest to player

            deathScript.RemoveItem();
            Inventory deathInventory = deathScript.slotPanel.inventory;

            // Only one unit is copied, with this container's durability.
            ItemContainer tempContainer = new ItemContainer(
                itemContainer.itemID, 1, itemContainer.durability
            );
            actionTaker.GetComponent<Inventory>().AddItem(tempContainer);

            deathInventory.slotPanelScript.RemoveItemByItemSlot(this);
        }
        else
        {
            // From player to death chest
            
            deathScript.AddItem();
            Inventory deathInventory = deathScript.slotPanel.inventory;

            ItemContainer tempContainer = new ItemContainer(
                itemContainer.itemID, 1, itemContainer.durability
            );
            deathInventory.AddItem(tempContainer);

            slotPanel.RemoveItemByItemSlot(this);
        }
    }

    private bool IsPlayerUsingThis()
    {
        return playerScript.GetUsingSlot() == this;
    }
    
    private void Transfer(Actor actor)
    {
        Transfer(actor, false);
    }

    private void TransferAll(Actor actor)
    {
        Transfer(actor, true);
    }

    private void Transfer(Actor actor, bool all)
    {
        Item item = ItemManager.GetItemByID(GetItemID());
        Inventory inventory = actor.GetComponent<Inventory>();
        // The pickup sound plays before the mode is checked, including in Normal mode, which moves
        // nothing.
        SoundManager.PlaySound(GameObject.Find("GAME_SCRIPTS").GetComponent<SoundBank>().pickupSound);
        switch (slotPanel.slotMode)
        {
            case SlotPanel.SlotMode.Normal:
                {
                    break;
                }
            case SlotPanel.SlotMode.Deposit:
                {
                    Debug.Log(GameObject.Find("GAME_SCRIPTS").GetComponent<ChestManager>().slotPanel.GetComponent<SlotPanel>().inventory.AvailableSlots());
                    // Deposit stops with a chat error when the chest has no room for this item ID.
                    if (!GameObject.Find("GAME_SCRIPTS").GetComponent<ChestManager>().slotPanel.GetComponent<SlotPanel>().inventory.HasSpaceFor(GetItemID()))
                    {
                        Chat.StaticNewLocalError("Not enough space in the chest.");
                        break;
                    }

                    // An equipped item is unequipped before it leaves the player.
                    if (item is Equipment && actor.GetComponent<PlayerEquipment>().GetEquippingItemContainer(((Equipment)item).equipmentType) == itemContainer)
                    {
                        actor.GetComponent<PlayerEquipment>().UnEquip(item.GetComponent<Equipment>());
                    }
                    if (all)
                    {
                        // The chest inventory takes from this container. If none is left
                        // afterwards, the slot is emptied.
                        GameObject.Find("GAME_SCRIPTS").GetComponent<ChestManager>().slotPanel.GetComponent<SlotPanel>().inventory.SuckUpItem(itemContainer);
                        if (itemContainer.quantity == 0)
                        {
                            Empty();
                        }
                    }
                    else
                    {
                        ItemContainer containerToTransfer = new ItemContainer(
                            itemContainer.itemID, 1, itemContainer.durability
                        );
                        // Single deposit: one unit goes to the chest and one is removed from the
                        // player's panel through this slot.
                        GameObject.Find("GAME_SCRIPTS").GetComponent<ChestManager>().AddItem(containerToTransfer, actor.gameObject);
                        
                        inventory.slotPanelScript.RemoveItemByItemSlot(this);
                    }
                    break;
                }
            case SlotPanel.SlotMode.Withdraw:
                {
                    if (all)
                    {
                        // Withdraw all: the actor's inventory takes from this container, and the
                        // slot is emptied if its quantity reaches 0.
                        inventory.SuckUpItem(itemContainer);
                        if (itemContainer.quantity == 0)
                        {
                            Empty();
                        }
                        
                    }
                    else
                    {
                        ItemContainer containerToTransfer = new ItemContainer(
                            itemContainer.itemID, 1, itemContainer.durability
                        );

                        // Single withdraw: one unit is added to the actor, and the chest manager
                        // handles removal from this slot.
                        inventory.AddItem(containerToTransfer, actor.gameObject);
                        GameObject.Find("GAME_SCRIPTS").GetComponent<ChestManager>().Withdraw(this);
                    }
                    break;
                }
        }
    }

    private void DoHighestPriorityInventoryAction(Actor actor)
    {
        // The item definition is told which slot invoked it before the action runs.
        ItemManager.GetItemByID(GetItemID()).itemSlotParameter = this;
        GetHighestPriorityInventoryAction().method.Invoke(actor);
    }

    public Action GetHighestPriorityInventoryAction()
    {
        // Valid only after UpdateInventoryActions has filled and sorted the list.
        return inventoryActionsToShow[0].menuAction;
    }

    private void ShowMenu(Actor actionTaker, bool showDefaults)
    {
        // As in DoHighestPriorityInventoryAction, the item is given this slot before any menu
        // option can run.
        ItemManager.GetItemByID(GetItemID()).itemSlotParameter = this;
        

        PlayerInput pInput = actionTaker.GetComponent<PlayerInput>();

        // Clears the previous menu, anchors the new one at the mouse in UI space, and asks for the
        // panel to be rebuilt.
        pInput.rightClickMenuItems.Clear();
        pInput.rightClickMouseClick = Input.mousePosition;
        pInput.showMouseMenu = true;
        pInput.showMenuOnUISpace = true;
        pInput.buildNewOptionsPanel = true;

        foreach (MenuOptionItem thisAction in inventoryActionsToShow)
        {
            pInput.AddToRightClickMenu(thisAction);
        }
    }

    public void CraftAction(Actor actionTaker)
    {
        Item thisItem = ItemManager.GetItemByID(GetItemID());
        // Craft has priority 25 and runs directly. Its label is the used item's name followed by
        // an arrow.
        Action action = new Action("Craft", new Action.Method(thisItem.Craft), 25);
        action.SetDirect(true);

        string usingItemName = ItemManager.GetItemNameByID(actionTaker.GetUsingItem());
        PlayerInput pInput = actionTaker.GetComponent<PlayerInput>();

        inventoryActionsToShow.Add(
            pInput.MakeMenuItem(
                gameObject, action, usingItemName + " ->", thisItem.itemName, Color.yellow, Color.yellow
            )
        );
    }

    private int InventoryActionComparer(MenuOptionItem x, MenuOptionItem y)
    {
        // The comparison is reversed so that higher priority comes first. For example, 100 against
        // 25 returns -1, so 100 sorts ahead.
        if (x.menuAction.priority < y.menuAction.priority)
        {
            return 1;
        }
        else if (x.menuAction.priority > y.menuAction.priority)
        {
            return -1;
        }

        return 0;
    }

    private void UnEquipEquipmentInThisSlot(PlayerEquipment pe, Equipment e)
    {
        // Unequips the item and drops the slot back to its normal look.
        pe.UnEquip(e);
        UnSelectThis();
    }

    public enum Graphic
    {
        Normal, Using, Equipping
    }
}
