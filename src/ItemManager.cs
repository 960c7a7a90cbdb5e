/*
 * Loads every prefab under Resources/Prefabs/Items in Awake, instantiates each under itemContainer
 * far off-screen, and keeps them in a static list that serves as the table of item definitions.
 * The lookups scan that list in order and return null when nothing matches. SpawnItem builds a new
 * object with an ItemOnGround component from a container and activates it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : MonoBehaviour
{
    public GameObject itemShadow;
    public Transform itemContainer;
    public static List<GameObject> staticItems = new List<GameObject>();


    void Awake()
    {
        // The static list outlives this instance, so it is cleared before loading to avoid
        // duplicate entries.
        staticItems.Clear();

        Object[] allItems = Resources.LoadAll("Prefabs/Items");

        for (int i = 0; i < allItems.Length; i++)
        {
            GameObject obj = (GameObject)Instantiate(allItems[i], itemContainer);
            staticItems.Add(obj);
            // Definitions sit at (-9000, -9000), out of view.
            obj.transform.position = new Vector3(-9000, -9000);
        }
    }

    public static Item GetItemByID(int id)
    {
        foreach (var item in staticItems)
        {
            if (item.GetComponent<Item>().ID == id)
            {
                return item.GetComponent<Item>();
            }
        }

        return null;
    }
    public static Item GetItemByName(string name)
    {
        foreach (var item in staticItems)
        {
            Item script = item.GetComponent<Item>();

            if (script.itemName == name)
            {
                return script;
            }
        }

        return null;
    }

    public static string GetItemNameByID(int id)
    {
        return GetItemByID(id).GetTitle();
    }

    public static SpriteRenderer GetIconById(int id)
    {
        return GetItemByID(id).GetItemImage();
    }


    public static GameObject SpawnItem(ItemContainer item, Vector2 position)
    {
        GameObject obj = new GameObject();
        // worldPositionStays is false, and the world position is set right after.
        obj.transform.SetParent(World.itemsTransform, false);
        obj.transform.position = position;

        ItemOnGround itemGroundScript = obj.AddComponent<ItemOnGround>();
        itemGroundScript.SetItem(item);
        itemGroundScript.ActivateItem();

        return itemGroundScript.gameObject;
    }   


    public static GameObject SpawnItem(int id, Vector2 position)
    {
        // Spawns one unit; Equipment gets its definition's durability, and anything else keeps -1.
        ItemContainer item = new ItemContainer(id);
        item.quantity = 1;

        if (GetItemByID(id) is Equipment)
        {
            item.durability = GetItemByID(id).GetComponent<Equipment>().durability;
        }

        return SpawnItem(item, position);
    }    
}
