/*
 * A serializable record of one slot or stack: item id (0 means empty), quantity, and durability,
 * with -1 for items that have none. DecreaseDurability lowers durability by one and clears the
 * slot when it falls below 1, so durability 1 becomes 0 and empties it.
 */
using UnityEngine;

[System.Serializable]
public class ItemContainer
{
    public int itemID;
    public int quantity = 0;
    public int durability = -1;

    public ItemContainer()
    {

    }

    public ItemContainer(int itemID)
    {
        this.itemID = itemID;
    }

    public ItemContainer(int itemID, int quantity, int durability)
    {
        this.itemID = itemID;
        this.quantity = quantity;
        this.durability = durability;
    }  

    public bool IsEmpty()
    {
        return itemID == 0;
    }

    public void DecreaseDurability()
    {
        durability--;

        if(durability < 1)
        {
            itemID = 0;
            quantity = 0;
        }
    }
}
