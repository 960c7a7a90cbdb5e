/*
 * Unity component that only stores a recipe's settings and runs no logic itself: the two input
 * objects, their crafting direction, which inputs survive, the result items and quantity, the
 * result handling mode, category, level requirement and experience reward.
 */
using System.Collections.Generic;
using UnityEngine;

public class Recipe : MonoBehaviour {

	public recipeCategory recipeType;

    public int levelRequirement;
    public int expReward;

    public enum craftingDirection
    {
        both_ways,
        item1_item2,
        item2_item1
    };

    public enum craftingResult
    {
        keep_both,
        keep_item1,
        keep_item2,
        destroy_both
    }

    public enum recipeCategory
    {
        crafting,
        herblore,
        none,
        magic
    }

	public craftingDirection recipeDirection;
    public craftingResult recipeResult;
    public GameObject item_1;
    public GameObject item_2;
    public GameObject result_item;
    /// <summary>
    /// These are extra result objects beside result_item, and the list may be left empty.
    /// </summary>
    public List<GameObject> additionalResultItems;

    public Transform questTaskFinished;

    public int result_item_quantity;

	//result type
	public enum resultType
	{
		addToInventory,
		dropItem,
        buildStructure
	}

    public resultType result;
}
