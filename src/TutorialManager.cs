/*
 * Drives one-time tutorial hints. It listens for right clicks, dialog closes, item pickups and
 * skill experience, and on the first occurrence spawns a hint panel under the Canvas, reveals the
 * matching HUD button from the UIManager on GAME_SCRIPTS and makes it blink. The flags record
 * which hints and buttons are done, so each event hint appears at most once; the Click and Enable
 * methods set them from outside. Timed coroutines add hints when the player has done nothing,
 * postponing while the dialog panel is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
	public GameObject hint;
    public Sprite rightClickImage;
    public Sprite inventoryImage;
    public Sprite statsImage;
	public Sprite questImage;
	/// <summary>
	/// These flags are public and can be preset in the scene; a preset shown flag suppresses the
	/// matching hint and its blinking.
	/// </summary>
	public bool hasTriedToRightClick;
	public bool hasEmbarkedOnQuest;
	public bool hasFinishedQuest;
	public bool hasRecievedStoneClubHint;
	public bool shownStats;
	public bool shownInventory;
	public bool shownQuest;
	public bool hasGainedExp;
	public GameObject inventoryHint;
	public GameObject questHint;
	public GameObject rightClickHint;
	public GameObject oldmanHint;
	bool shownInventoryHint;
	GameObject statsHint;
	public Transform firstQuestTask;
	public GameObject stoneClubHint;
	public Transform veryFirstQuestTask;
    void Start()
    {
		PlayerInput.OnRightClicked += HasTriedToRightClick;
		// Every dialog close rechecks whether the first quest task has become current.
		FindObjectOfType<MyDialogManager>().OnCloseDialog += CheckForEmbarkment;
		Singleplayer.GetPlayer().GetComponent<Inventory>().OnPickup += HasPickedUpItem;
		// The three timers start only here; HintRightClick and OldManHint restart themselves only
		// while a dialog is open.
		StartCoroutine(HintRightClick());
		StartCoroutine(HandleStatEvents());
		StartCoroutine(CheckIfZeroQuest());
	}

	void OnDestroy()
	{
		PlayerInput.OnRightClicked -= HasTriedToRightClick;
	}

	IEnumerator CheckIfZeroQuest()
	{
		// After three seconds, if the very first task is still incomplete, the old man hint is
		// scheduled for 20 seconds later.
		yield return new WaitForSeconds(3f);
		if (!FindObjectOfType<QuestManager>().HasCompletedTask(veryFirstQuestTask))
		{
			Debug.Log("Has not complete 1 task.");
			StartCoroutine(OldManHint());
		}
	}

	public void WarnDurabilityOnStoneClub()
	{
		if (!hasRecievedStoneClubHint)
		{
			stoneClubHint.SetActive(true);
			hasRecievedStoneClubHint = true;
		}
	}

	void CheckForEmbarkment()
	{
		QuestManager questManager = FindObjectOfType<QuestManager>();
		Debug.Log(questManager);
		Debug.Log(firstQuestTask);
		if (questManager.IsCurrentTask(firstQuestTask.GetComponent<QuestTask>()))
		{
			FirstEmbarkment();
		}
	}

	IEnumerator HandleStatEvents()
	{
		// Waits until the end of the frame before reading the player's skill list, so each skill
		// present then gets the handler.
		yield return new WaitForEndOfFrame();
		foreach (Skill skill in Singleplayer.GetPlayer().GetComponent<Stats>().skillList)
		{
			skill.OnGainExp += HasGainedExp;
		}
	}

	public void EnableQuestOnDefault()
	{
		// Marking the quest shown and embarked makes FirstEmbarkment skip and stops the quest
		// button's blink loop.
		shownQuest = true;
		hasEmbarkedOnQuest = true;
		GameObject questObj = GameObject.Find("GAME_SCRIPTS").GetComponent<UIManager>().questButton;
		questObj.SetActive(true);
	}
	public void EnableInventoryOnDefault()
	{
		shownInventory = true;
		GameObject invObj = GameObject.Find("GAME_SCRIPTS").GetComponent<UIManager>().inventoryButton;
		invObj.SetActive(true);
	}
	public void EnableStatsDefault()
	{
		shownStats = true;
		GameObject statObj = GameObject.Find("GAME_SCRIPTS").GetComponent<UIManager>().statsButton;
		statObj.SetActive(true);
	}
	void HasPickedUpItem()
	{
		// Either guard keeps the inventory hint from appearing twice or after the player has
		// opened the inventory.
		if (shownInventory)
		{
			return;
		}
		if (shownInventoryHint)
		{
			return;
		}
		shownInventoryHint = true;
		inventoryHint = ShowHint("You've picked up an item - click on the inventory to see what you've collected.", inventoryImage, false);
		GameObject inventoryObj = GameObject.Find("GAME_SCRIPTS").GetComponent<UIManager>().inventoryButton;
		inventoryObj.SetActive(true);
		Blink(inventoryObj.GetComponent<Image>());
	}

	void HasTriedToRightClick()
	{
		hasTriedToRightClick = true;
		if (rightClickHint != null)
		{
			Destroy(rightClickHint);
		}
	}

	IEnumerator HintRightClick()
	{
		yield return new WaitForSeconds(120f);
		// While a dialog is open, the whole 120 second wait restarts rather than showing the hint
		// over it.
		if (FindObjectOfType<MyDialogManager>().dialogPanel.activeInHierarchy)
		{
			StartCoroutine(HintRightClick());
			yield break;
		}
		if (!hasTriedToRightClick)
		{
			rightClickHint = ShowHint("Hint: Right click with your mouse on something to show more options.", rightClickImage, false);
		}
	}

	IEnumerator OldManHint()
	{
		yield return new WaitForSeconds(20f);
		Debug.Log("20 secons has passed.");
		if (FindObjectOfType<MyDialogManager>().dialogPanel.activeInHierarchy)
		{
			StartCoroutine(OldManHint());
			yield break;
		}
		if (!FindObjectOfType<QuestManager>().HasCompletedTask(veryFirstQuestTask))
		{
			// This hint keeps its OK button, unlike the event hints.
			oldmanHint = ShowHint("Hint: Talk to the old man to get started on your journey.", questImage, true);
		}
	}

	GameObject ShowHint(string text, Sprite image, bool okButton)
	{
		// The hint prefab needs children named Text, Image and Button, and an object named Canvas
		// must exist.
		GameObject hintObj = Instantiate(hint, GameObject.Find("Canvas").transform);
		hintObj.transform.Find("Text").GetComponent<Text>().text = text;
		hintObj.transform.Find("Image").GetComponent<Image>().sprite = image;
		if (!okButton)
		{
			hintObj.transform.Find("Button").gameObject.SetActive(false);
		}
		// Every hint destroys itself after 30 seconds unless a click handler removes it first.
		StartCoroutine(HideHint(hintObj));
		return hintObj;
	}

	GameObject ShowHint(string text, Sprite image)
	{
		return ShowHint(text, image, true);
	}
	IEnumerator HideHint(GameObject hintObj)
	{
		yield return new WaitForSeconds(30);
		HideHintNow(hintObj);
	}

	public void HideHintNow(GameObject hintObj)
	{
		Destroy(hintObj);
	}

	public void FirstEmbarkment()
	{
		// This guard makes the quest hint appear only on the first embarkment.
		if (hasEmbarkedOnQuest)
		{
			return;
		}
		hasEmbarkedOnQuest = true;
		questHint = ShowHint("You've embarked on a quest - click on the quest button to track your progress.", questImage, false);
		GameObject questObj = GameObject.Find("GAME_SCRIPTS").GetComponent<UIManager>().questButton;
		questObj.SetActive(true);
		Blink(questObj.GetComponent<Image>());
	}

	public void ClickInventory()
	{
		shownInventory = true;
	}

	public void ClickQuest()
	{
		shownQuest = true;
		if (questHint != null)
		{
			Destroy(questHint);
		}
	}

	public void FinishQuest()
	{

	}

	IEnumerator ShowHintAfter(float delay, string text, Sprite image)
	{
		yield return new WaitForSeconds(delay);
		ShowHint(text, image);
		GameObject statsButton = GameObject.Find("GAME_SCRIPTS").GetComponent<UIManager>().statsButton;
		statsButton.SetActive(true);
		Blink(statsButton.GetComponent<Image>());
	}

	void HasGainedExp()
	{
		if (shownStats)
		{
			return;
		}
		if (hasGainedExp)
		{
			return;
		}
		hasGainedExp = true;
		statsHint = ShowHint("You gained experience in a skill, check your skills to see progress.", statsImage, false);
		GameObject statsObj = GameObject.Find("GAME_SCRIPTS").GetComponent<UIManager>().statsButton;
		statsObj.SetActive(true);
		Blink(statsObj.GetComponent<Image>());
	}

	public void ClickStats()
	{
		// Setting shownStats also ends the stats button's blink loop at its next cycle.
		shownStats = true;
		if (statsHint != null)
		{
			Destroy(statsHint);
		}
	}

	public void Blink(Image button)
	{
		StartCoroutine(HideButton(button));
	}

	/// <summary>
	/// HideButton and ShowButton call each other every 0.3 seconds, fading the button and its first
	/// child out and back in; an inactive button skips the fade but the loop keeps running.
	/// </summary>
	IEnumerator HideButton(Image button)
	{
		yield return new WaitForSeconds(0.3f);
		if (button.gameObject.activeInHierarchy)
		{
			button.transform.GetChild(0).GetComponent<Image>().CrossFadeAlpha(0, 0.3f, true);
			button.CrossFadeAlpha(0, 0.3f, true);
		}
		StartCoroutine(ShowButton(button));
	}

	IEnumerator ShowButton(Image button)
	{
		yield return new WaitForSeconds(0.3f);
		if (button.gameObject.activeInHierarchy)
		{
			button.transform.GetChild(0).GetComponent<Image>().CrossFadeAlpha(1, 0.3f, true);
			button.CrossFadeAlpha(1, 0.3f, true);
		}

		// Only the three named buttons keep blinking, until their shown flag is set by a click or
		// Enable method; any other button blinks once.
		if (!shownStats && button.gameObject.name == "Stats_btn")
		{
			StartCoroutine(HideButton(button));
		}
		
		if (!shownInventory && button.gameObject.name == "Inventory_btn")
		{
			StartCoroutine(HideButton(button));
		}
		
		if (!shownQuest && button.gameObject.name == "Quest_btn")
		{
			StartCoroutine(HideButton(button));
		}
	}

	public void GetAss()
	{
		Singleplayer.GetPlayer().GetComponent<Inventory>().AddItemByID(ItemManager.GetItemByName("Giggy's ass").ID);
	}
}
