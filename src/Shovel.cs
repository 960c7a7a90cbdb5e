/*
 * Equipment that adds a "Dig" inventory action. Dig plays the dig animation, keeps the actor busy
 * for 1, and, if a Bucket is held, swaps it for whatever the ground material under the actor
 * extracts. MakeRoad spends one crushed feather to build the road structure. RemoveRoad destroys
 * ground entities at the actor's rounded position.
 */
using UnityEngine;

public class Shovel : Equipment {

    public GameObject road;

    private void Start() {
        AddInventoryAction("Dig", Dig, 20);
    }

    private void RemoveRoad(Actor actionTaker) {
        
        actionTaker.GetComponent<LivingAnimation>().Dig();

        // Rounding puts the point on whole units. A zero-direction RaycastAll returns the
        // colliders overlapping that point.
        Vector2 roundPos = new Vector2(Mathf.Round(actionTaker.transform.position.x), Mathf.Round(actionTaker.transform.position.y));
        RaycastHit2D[] hits = Physics2D.RaycastAll(roundPos, Vector2.zero);

        foreach (RaycastHit2D hit in hits) {
            if (hit.transform.GetComponent<Ground>() != null && hit.transform.GetComponent<Entity>() != null) {
                // The entity is removed from EntityManager before its object is destroyed.
                GameObject.Find("GAME_SCRIPTS").GetComponent<EntityManager>().RemoveEntity(hit.transform.GetComponent<Entity>());
                Destroy(hit.transform.gameObject);
            }
        }
    }

    private void MakeRoad(Actor actionTaker)
    {
        Inventory playerInventory = actionTaker.GetComponent<Inventory>();
        if (!playerInventory.HasItem(ItemManager.GetItemByName("Crushed feather").ID))
        {
            Chat.StaticNewLocalError("You need crushed feather to create road.");
            return;
        }

        playerInventory.RemoveItemByID(ItemManager.GetItemByName("Crushed feather").ID);
        actionTaker.GetComponent<Living>().BuildStructure(road);
        actionTaker.GetComponent<LivingAnimation>().Dig();
        StartCoroutine(actionTaker.SetBusyFor(1));
    }

    public void Dig(Actor actionTaker)
    {
        Inventory playerInventory = actionTaker.GetComponent<Inventory>();
        actionTaker.GetComponent<LivingAnimation>().Dig();
        StartCoroutine(actionTaker.SetBusyFor(1));

        // The animation and busy time happen even when no bucket is held.
        if (!playerInventory.HasItem(ItemManager.GetItemByName("Bucket").ID)) {
            Chat.StaticNewLocalError("You need an empty bucket collect what you have dug.");
            return;
        }

        GameObject item = actionTaker.movement.GroundMaterial().GetExtract();
        // The bucket is removed before the extract is added.
        playerInventory.RemoveItemByID(ItemManager.GetItemByName("Bucket").ID);
        playerInventory.AddItemByGameObject(item);
    }

}
