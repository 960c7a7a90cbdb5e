/*
 * Finds the nearest scene object matching a template GameObject inside the NPC's spawn area, and
 * can make this object's Actor interact with it. Templates with an Item match ground items by item
 * ID; others match any Interactable by ID. Each search scans the whole scene by 2D distance.
 */
using UnityEngine;

public class Searcher : MonoBehaviour
{
	Actor actor;
	NPC npc;
	// Start is called before the first frame update
	void Start()
    {
		actor = GetComponent<Actor>();
		npc = GetComponent<NPC>();
	}

	/// <summary>
	/// Returns whether a match was found; on a match the actor is only asked to interact, using the
	/// target's highest priority action.
	/// </summary>
	public bool AttemptInteractClosestInteractable(GameObject interactable)
	{
		Interactable closestInteractable = SearchForClosestInteractable(interactable);
		if (closestInteractable != null)
		{
			actor.AttemptInteract(closestInteractable.transform, closestInteractable.GetHighestPriorityAction());
		}
		return closestInteractable != null;
	}

    public Interactable SearchForClosestInteractable(GameObject interactable)
	{
        if (interactable.GetComponent<Item>())
		{
			return SearchForItem(interactable.GetComponent<Item>());
		}
        return SearchForMiscInteractable(interactable);
	}

    Interactable SearchForMiscInteractable(GameObject interactable)
	{
		// The template must itself carry an Interactable, since its ID is read here.
		int ID = interactable.GetComponent<Interactable>().ID;
		Interactable closestInteractable = null;
		// Starting at infinity lets the first in-range match always win.
		float closestDistance = Mathf.Infinity;
		foreach (Interactable currentInteractable in FindObjectsOfType<Interactable>())
		{
			float distance = Vector2.Distance(transform.position, currentInteractable.gameObject.transform.position);
			// Strict less-than keeps the first of equally near matches.
			if (distance < closestDistance && !npc.OutOfSpawnArea(currentInteractable.transform.position) && ID == currentInteractable.ID)
			{
				closestDistance = distance;
				closestInteractable = currentInteractable;
			}
		}
		return closestInteractable;
	}

    Interactable SearchForItem(Item item)
    {
		ItemOnGround closestItemOnGround = null;
		float closestDistance = Mathf.Infinity;
		foreach (ItemOnGround itemOnGround in FindObjectsOfType<ItemOnGround>())
		{
			if (itemOnGround.GetItemContainer().itemID == item.ID)
			{
				float distance = Vector2.Distance(transform.position, itemOnGround.gameObject.transform.position);
				if (distance < closestDistance && !npc.OutOfSpawnArea(itemOnGround.transform.position))
				{
					closestDistance = distance;
					closestItemOnGround = itemOnGround;
				}
			}
		}
		if (closestItemOnGround == null)
		{
			return null;
		}
		return closestItemOnGround.GetComponent<Interactable>();
	}
}
