/*
 * Represents an item lying in the world. SetItem copies the given container, and ActivateItem then
 * looks up its definition and adds the components it needs: Interactable with a Take action,
 * Spawnable, SpriteRenderer, a trigger collider, a minimap icon, position sorting and an optional
 * shadow. SetItem must come before ActivateItem, and InitializeInteractable before SetMiniMapIcon,
 * which uses its result. Take moves what fits into the taker's inventory and destroys the object
 * only when nothing is left.
 */
using UnityEngine;

public class ItemOnGround : MonoBehaviour
{
    [SerializeField]
    ItemContainer item;

    Item itemReference;

    Interactable interactable;
    Spawnable spawnable;
    public delegate void TakeAction();
    public event TakeAction OnTaken;

    public void SetItem(ItemContainer itemContainer)
    {
        // Copying means later changes to the caller's container do not touch this one.
        item = new ItemContainer(itemContainer.itemID, itemContainer.quantity, itemContainer.durability);
    }

    void InitializeSpawnable()
    {
        spawnable = gameObject.AddComponent<Spawnable>();
    }

    void SetVisuals()
    {
        SpriteRenderer renderer = gameObject.AddComponent<SpriteRenderer>();

        SpriteRenderer referenceRenderer = itemReference.GetItemImage();

        renderer.sprite = referenceRenderer.sprite;
        renderer.color = referenceRenderer.color;

        renderer.sortingLayerName = "Entities";

        // Scales the sprite so its width equals sizeFactor world units: a sprite 2 units wide with
        // a sizeFactor of 0.5 gets scale 0.25.
        float spriteSize = renderer.sprite.bounds.size.x;
        gameObject.transform.localScale =
            new Vector3(itemReference.sizeFactor / spriteSize, itemReference.sizeFactor / spriteSize, 1);

        // Rotation is reset first; Equipment flagged rotatedOnGround is then turned 90 degrees.
        transform.rotation = Quaternion.Euler(0, 0, 0);

        if (itemReference is Equipment)
        {
            Equipment equipment = itemReference.GetComponent<Equipment>();

            if (equipment.rotatedOnGround)
            {
                transform.rotation = Quaternion.Euler(0, 0, 90);
            }
        }
    }


    public void ActivateItem()
    {
        itemReference = ItemManager.GetItemByID(item.itemID);

        // Names the object with its title, quantity and position.
        gameObject.name = itemReference.GetTitle() + "(x" + item.quantity + ") @" + transform.position;

        InitializeInteractable();
        InitializeSpawnable();
        SetVisuals();
        SetCollider();
        SetMiniMapIcon();

        HandlePositionSorting();

        if (itemReference.hasShadow)
        {
            CreateShadow();
        }
    }

    void InitializeInteractable()
    {
        gameObject.tag = "Interactable";

        interactable = gameObject.AddComponent<Interactable>();
        interactable.title = itemReference.itemName;
        interactable.interactRadius = 1f;
        interactable.actions.Add(new Action("Take", new Action.Method(Take), 10));
    }


    void SetCollider()
    {
        CircleCollider2D collider2D = gameObject.AddComponent<CircleCollider2D>();
        collider2D.isTrigger = true;
        // The trigger radius is 30% larger than the collider's default.
        collider2D.radius = collider2D.radius * 1.3f;
    }

    void HandlePositionSorting()
    {
        PositionSorting positionSorting = gameObject.AddComponent<PositionSorting>();
        positionSorting.offset = -100;
    }

    void SetMiniMapIcon()
    {
        interactable.SetMiniMapIcon(GameObject.Find("GAME_SCRIPTS").GetComponent<MinimapManager>().droppedItemIcon);
    }

    /// <summary>
    /// Resets the local scale to one, then divides the wanted world scale by the resulting
    /// lossyScale. With a parent world scale of 0.25, a target of 0.5 gives a local scale of 2.
    /// </summary>
    public void SetGlobalScale(Transform transform, Vector3 globalScale)
    {
        transform.localScale = Vector3.one;
        transform.localScale = new Vector3(globalScale.x / transform.lossyScale.x,
                                           globalScale.y / transform.lossyScale.y,
                                           globalScale.z / transform.lossyScale.z);
    }

    void CreateShadow()
    {
        GameObject shadowPrefab = FindObjectOfType<ItemManager>().itemShadow;

        GameObject shadow = Instantiate(shadowPrefab, transform);
        shadow.transform.localPosition = new Vector2(0, -0.35f);
        shadow.transform.rotation = Quaternion.Euler(0, 0, 0);

        // Half of the prefab's local scale is used as the shadow's world scale, so it does not
        // depend on the item's size scaling.
        SetGlobalScale(shadow.transform, shadow.transform.localScale / 2);

        // Black at 20% opacity.
        shadow.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0.2f);
    }

    public ItemContainer GetItemContainer()
    {
        return item;
    }

    /// <summary>
    /// SuckUpItem lowers this container by however much fit. Only when it reaches 0 are OnTaken
    /// raised, the pickup animation played and the object destroyed; a partial pickup leaves the
    /// rest on the ground.
    /// </summary>
    public void Take(Actor actionTaker)
    {
        Inventory inventory = actionTaker.GetComponent<Inventory>();
        LivingAnimation anim = actionTaker.GetComponent<LivingAnimation>();

        inventory.SuckUpItem(GetItemContainer());

        if (GetItemContainer().quantity == 0)
        {
            if(OnTaken != null)
            {
                OnTaken();
            }

            anim.CmdPickup();

            Destroy(gameObject);
        }
    }
}
