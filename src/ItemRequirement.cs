/*
 * A serializable pairing of an item prefab with an amount.
 */
using UnityEngine;

[System.Serializable]
public class ItemRequirement
{
    public GameObject item;
    public int amount;

}
