/*
 * Runs a villager's chore loop: every few seconds it heals with a mushroom when below half health,
 * else cuts wood or seeks a mushroom. The public fields are templates handed to the Searcher,
 * which finds the nearest match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Villager : MonoBehaviour
{
	Searcher searcher;
	PlayerEquipment playerEquipment;
	Inventory inventory;
	Health health;

	public GameObject tree;
	public GameObject mushroom;
	public GameObject slime;
	public GameObject rock;
	public GameObject stick;

	void Start()
    {
		health = GetComponent<Health>();
		searcher = GetComponent<Searcher>();
		playerEquipment = GetComponent<PlayerEquipment>();
		inventory = GetComponent<Inventory>();
		StartCoroutine(ChooseNextTask());
    }

    void Update()
    {
    }

	IEnumerator ChooseNextTask()
	{
		// The int overload returns 5 to 9 seconds.
		float delaySeconds = Random.Range(5, 10);
		yield return new WaitForSeconds(delaySeconds);
		if (health.currentHealth < health.maxHealth / 2)
		{
			// The next choice is scheduled before the eating attempt runs.
			StartCoroutine(ChooseNextTask());
			IWantToEatMushroom();
			yield break;
		}
		int randomInt = Random.Range(0, 10);
		// Draws 0 to 9, so 3 to 9 (seven in ten) cut wood and 0 to 2 seek a mushroom.
		if (randomInt > 2)
		{
			IWantToCutWood();
		}
		else
		{
			searcher.AttemptInteractClosestInteractable(mushroom);
		}
		StartCoroutine(ChooseNextTask());
	}

	void IWantToEatMushroom()
	{
		if (!inventory.HasItem("Mushroom"))
		{
			searcher.AttemptInteractClosestInteractable(mushroom);
		}
		else
		{
			ItemManager.GetItemByName("Mushroom").GetComponent<HealingItem>().Consume(GetComponent<Actor>());
		}
	}

	void IWantToCutWood()
	{
		// Club if held; otherwise get a stick, then a stone, then craft stone with stick.
		if (inventory.HasItem("Stone club"))
		{
			playerEquipment.Equip("Stone club");
			searcher.AttemptInteractClosestInteractable(tree);
		}
		else
		{
			if (!inventory.HasItem("Stick"))
			{
				IWantStick();
			}
			else
			{
				if (!inventory.HasItem("Stone"))
				{
					searcher.AttemptInteractClosestInteractable(rock);
				}
				else
				{
					ItemManager.GetItemByName("Stone").Craft(GetComponent<Actor>(), ItemManager.GetItemByName("Stick").ID);
				}
			}
		}
	}

	void IWantStick()
	{
		// Stick first; slime only when no stick is in range.
		if (searcher.AttemptInteractClosestInteractable(stick))
		{
			return;
		}
		if (searcher.AttemptInteractClosestInteractable(slime))
		{
			return;
		}
	}
}
