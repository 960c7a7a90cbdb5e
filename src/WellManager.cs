/*
 * Lets the player pay Coins at a panel for either 100 experience in a chosen skill or one item
 * drawn at random from a list. Each of the two paying methods looks up the Coins item by name and
 * checks the player's inventory. Without Coins it only hides the panel. With Coins it removes them
 * by ID, grants the reward, then hides the panel. OpenUI shows the panel that these calls hide.
 * Start caches the player's Stats, so GainExp relies on Start having run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WellManager : MonoBehaviour {
    public GameObject panel;
    public List<GameObject> randomItems;
    Stats playerStats;
    static Dictionary<string, int> abb;

    // Use this for initialization
    void Start() {
        // Cached once; GainExp writes experience through this reference rather than fetching Stats
        // again.
        playerStats = Singleplayer.GetPlayer().GetComponent<Stats>();
    }

    // Update is called once per frame
    void Update() {

    }

    public void OpenUI() {
        panel.SetActive(true);
    }

    public void GainExp(string skillName) {
        if (!Singleplayer.GetPlayer().GetComponent<Inventory>().HasItem(ItemManager.GetItemByName("Coins").GetID())) {
            panel.SetActive(false);
            return;
        }
        // The coin is taken before the switch, so a skill name that matches no case still costs
        // it.
        Singleplayer.GetPlayer().GetComponent<Inventory>().RemoveItemByID(ItemManager.GetItemByName("Coins").GetID());
        // Only these names grant anything, each a fixed 100 experience; "Alchemy" feeds the
        // Herblore skill.
        switch (skillName) {
            case "Attack":
                playerStats.Attack.IncreaseExperience(100);
                break;

            case "Mining":
                playerStats.Mining.IncreaseExperience(100);
                break;

            case "Smithing":
                playerStats.Smithing.IncreaseExperience(100);
                break;

            case "Magic":
                playerStats.Magic.IncreaseExperience(100);
                break;

            case "Alchemy":
                playerStats.Herblore.IncreaseExperience(100);
                break;

            case "Fishing":
                playerStats.Fishing.IncreaseExperience(100);
                break;

            case "Cooking":
                playerStats.Cooking.IncreaseExperience(100);
                break;
        }
        panel.SetActive(false);
    }

    /// <summary>
    /// Follows the same check, remove and hide order as GainExp, but rewards an item instead of
    /// experience.
    /// </summary>
    public void GetRandomItem() {
        if (!Singleplayer.GetPlayer().GetComponent<Inventory>().HasItem(ItemManager.GetItemByName("Coins").GetID())) {
            panel.SetActive(false);
            return;
        }
        Singleplayer.GetPlayer().GetComponent<Inventory>().RemoveItemByID(ItemManager.GetItemByName("Coins").GetID());

        // The integer overload excludes the upper bound, so three items give 0, 1 or 2;
        // randomItems needs at least one entry.
        int rand = Random.Range(0, randomItems.Count);
        Singleplayer.GetPlayer().GetComponent<Inventory>().AddItemByGameObject(randomItems[rand]);

        panel.SetActive(false);
    }
}
