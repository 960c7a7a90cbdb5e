using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One recipe of a crafting station, placed under the station's recipe-list object. Each
/// ingredient is an item prefab and how many of it one craft takes.
/// </summary>
public class CraftingStationRecipe : MonoBehaviour
{
    [System.Serializable]
    public class Ingredient
    {
        public GameObject recipe;
        public int amount;
    }

    public List<Ingredient> ingredientList = new List<Ingredient>();
    public int requirementLevel;
    public GameObject result;
    public int resultAmount = 1;
    public List<GameObject> giveBacks = new List<GameObject>(); // Items handed back once per craft.
    public int skillExperience;
    public GameObject failed; // What a failed (burnt) craft gives instead.
}
