/*
 * Picks a random drop: it repeatedly chooses an entry uniformly and keeps it when a roll is below
 * that entry's chance. An entry whose item is named "Nothing" means no drop, returned as null.
 */
using UnityEngine;

public class ResourceDrop : MonoBehaviour
{
    public ResourceItem[] items;

    public GameObject GetRandomItem() {
        if (items.Length == 0) {
            return null;
        }

        while (true) {
            int i = Random.Range(0, items.Length);
            ResourceItem item = items[i];
            // The integer Random.Range gives 0 to 99, so chance 100 always passes and chance 25
            // passes 25 times in 100.
            float roll = Random.Range(0, 100);

            if (roll < item.chance) {
                if (item.item.GetComponent<Item>().itemName != "Nothing") {
                    return item.item;
                }
                else {
                    return null;
                }
            }
        }
    }

    /// <summary>
    /// Spawns the drop through this object's own Living component, and does nothing when nothing is
    /// rolled.
    /// </summary>
    public void DropRandomItem() {
        GameObject item = GetRandomItem();
        if (item != null) {
            GetComponent<Living>().SpawnItem(item.GetComponent<Item>().ID, true);
        }
    }

    [System.Serializable]
    public class ResourceItem
    {
        public GameObject item;
        /// <summary>
        /// Percent chance out of 100 that this entry is kept once chosen.
        /// </summary>
        public int chance = 100;
    }
}
