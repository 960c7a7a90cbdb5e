using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a station's recipe-list object and holds the category buttons its window shows.
/// </summary>
public class CraftingParent : MonoBehaviour
{
    [System.Serializable]
    public class CraftingCategory
    {
        public Sprite icon;
        public bool enabled = true;
    }

    public List<CraftingCategory> craftingCategories = new List<CraftingCategory>();
}
