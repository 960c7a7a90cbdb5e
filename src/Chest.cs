using UnityEngine;

/// <summary>
/// Needs an Interactable and an Inventory on this object; "Open" shows that Inventory in the chest
/// window.
/// </summary>
public class Chest : MonoBehaviour
{
    void Start()
    {
        GetComponent<Interactable>().actions.Add(new Action("Open", Open, 100));
    }

    void Open(Actor actor)
    {
        FindObjectOfType<ChestManager>().OpenChest(GetComponent<Inventory>());
    }
}
