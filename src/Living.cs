using System.Collections;
using UnityEngine;

/// <summary>
/// Shared body of every creature: dropping and spawning items at its feet, tints, teleporting,
/// effects, building structures and dying.
/// </summary>
public class Living : MonoBehaviour
{
    public bool alive = true;
    public bool cursed;
    /// <summary>
    /// Seconds per gathering swing.
    /// </summary>
    public float resourceGatheringSpeed = 1f;
    public Color normalMaterialColor = Color.white;
    public PlayerEquipment equipment;

    public float unFreezeTime = 5f;
    public float teleportDelay = 0.4f;
    public float destroyDelay = 1f;

    private void Awake()
    {
        equipment = GetComponent<PlayerEquipment>();
    }

    /// <summary>
    /// The feet when there is an EarthMovement, otherwise the root.
    /// </summary>
    private Vector2 FeetPosition()
    {
        EarthMovement movement = GetComponent<EarthMovement>();
        if (movement != null && movement.feet != null)
        {
            return movement.feet.position;
        }
        return transform.position;
    }

    public void SpawnItem(ItemContainer item)
    {
        ItemManager.SpawnItem(item, FeetPosition());
    }

    public void SpawnItem(int id)
    {
        SpawnItem(id, false);
    }

    /// <summary>
    /// Scattering moves the item up to half a unit each way, so several drops do not stack.
    /// </summary>
    public void SpawnItem(int id, bool scatter)
    {
        Vector2 position = FeetPosition();
        if (scatter)
        {
            position += new Vector2(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
        }
        ItemManager.SpawnItem(id, position);
    }

    /// <summary>
    /// Puts the whole stack on the ground, unequipping it first when it is worn from this slot.
    /// </summary>
    public void DropItemSlot(ItemSlot itemSlot)
    {
        if (itemSlot == null || itemSlot.itemContainer.IsEmpty())
        {
            return;
        }

        Item item = ItemManager.GetItemByID(itemSlot.GetItemID());
        if (equipment != null && item is Equipment)
        {
            Equipment equipmentItem = (Equipment)item;
            if (equipment.GetEquippingItemContainer(equipmentItem.equipmentType) == itemSlot.itemContainer)
            {
                equipment.UnEquip(equipment.GetItemByEquipType(equipmentItem.equipmentType));
            }
        }

        ItemContainer dropped = new ItemContainer(itemSlot.GetItemID(), itemSlot.GetQuantity(), itemSlot.GetDurability());
        SpawnItem(dropped);
        itemSlot.Empty();
    }

    /// <summary>
    /// Shifts the normal colour by the given amounts (unclamped, so the opposite call undoes it)
    /// and applies it to every sprite's material.
    /// </summary>
    public void ReColorTarget(float r, float g, float b)
    {
        normalMaterialColor = new Color(normalMaterialColor.r + r, normalMaterialColor.g + g, normalMaterialColor.b + b, normalMaterialColor.a);

        foreach (SpriteRenderer renderer in GetComponentsInChildren<SpriteRenderer>())
        {
            renderer.material.SetColor("_Color", normalMaterialColor);
        }
    }

    public void UnFreezeStartTimer()
    {
        StartCoroutine(UnFreeze());
    }

    IEnumerator UnFreeze()
    {
        yield return new WaitForSeconds(unFreezeTime);
        GetComponent<EarthMovement>().ResetToOriginalSpeed();
        // Undoes the ice tint of ReColorTarget(-0.5f, -0.5f, 0.5f).
        ReColorTarget(0.5f, 0.5f, -0.5f);
    }

    public void Teleport(Vector2 position)
    {
        GetComponent<LivingAnimation>().CmdTeleport();
        StartCoroutine(TeleportAfterDelay(position));
    }

    /// <summary>
    /// The feet land on the position and the movement target is set there, so it does not walk back.
    /// </summary>
    IEnumerator TeleportAfterDelay(Vector2 position)
    {
        yield return new WaitForSeconds(teleportDelay);

        Vector2 offset = (Vector2)transform.position - FeetPosition();
        transform.position = new Vector3(position.x + offset.x, position.y + offset.y, transform.position.z);

        EarthMovement movement = GetComponent<EarthMovement>();
        if (movement != null)
        {
            movement.GoTo(position);
        }

        Actor actor = GetComponent<Actor>();
        if (actor != null)
        {
            actor.ResetTargetInteractable();
            actor.busy = false;
        }
    }

    public void Effect(GameObject effect)
    {
        if (effect == null)
        {
            return;
        }
        Instantiate(effect, transform);
    }

    /// <summary>
    /// Builds at the feet rounded to the tile grid, as Shovel reads the tile under the actor.
    /// </summary>
    public void BuildStructure(GameObject structure)
    {
        Vector2 feet = FeetPosition();
        Vector3 position = new Vector3(Mathf.Round(feet.x), Mathf.Round(feet.y), 0);
        GameObject built = Instantiate(structure, position, Quaternion.identity);

        Entity entity = built.GetComponent<Entity>();
        if (entity != null)
        {
            FindObjectOfType<EntityManager>().AddEntity(entity);
        }
    }

    /// <summary>
    /// Runs once. The player goes to the DeathManager; any other creature drops its loot, frees
    /// its spawn point, leaves the EntityManager and is destroyed after destroyDelay seconds.
    /// </summary>
    public void Die()
    {
        if (!alive)
        {
            return;
        }
        alive = false;

        LivingAnimation animation = GetComponent<LivingAnimation>();
        if (animation != null)
        {
            animation.Cmd_Die();
        }

        if (GetComponent<Player>() != null)
        {
            FindObjectOfType<DeathManager>().PlayerDied(gameObject);
            return;
        }

        ResourceDrop drop = GetComponent<ResourceDrop>();
        if (drop != null)
        {
            drop.DropRandomItem();
        }

        Spawnable spawnable = GetComponent<Spawnable>();
        if (spawnable != null)
        {
            spawnable.ActivateSpawner();
        }

        Entity entity = GetComponent<Entity>();
        if (entity != null)
        {
            EntityManager entityManager = FindObjectOfType<EntityManager>();
            if (entityManager != null)
            {
                entityManager.RemoveEntity(entity);
            }
        }

        Destroy(gameObject, destroyDelay);
    }
}
