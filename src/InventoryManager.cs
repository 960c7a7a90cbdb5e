/*
 * Registers Inventory components after a frame-end delay, naming each by its GameObject's instance
 * ID, and pre-fills an identifier list with placeholders.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InventoryManager : MonoBehaviour {
	public const int MAX_INVENTORY_AMOUNT = 100;
	public GameObject inventorySlot, inventoryItem;
	public List<Inventory> inventories = new List<Inventory>();
	public List<string> inventoryIndentifiers = new List<string>();

	void Start () {
		// Adds MAX_INVENTORY_AMOUNT + 2, that is 102, "none" entries.
		for (int i = 0; i < MAX_INVENTORY_AMOUNT + 2; i++) {
			inventoryIndentifiers.Add("none");
		}
	}

	public void AddInventory(Inventory inv) {
		StartCoroutine(AddInvCo(inv));
	}

	IEnumerator AddInvCo(Inventory inv) {
		yield return new WaitForEndOfFrame();
		inv.identifier = inv.gameObject.GetInstanceID().ToString();
		inventories.Add(inv);
	}
}
