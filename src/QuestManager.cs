/*
 * Keeps the player's quests, gives each one a button in the quest list, and moves each quest
 * forward one task at a time. Quests come from the inspector list and from the children of
 * questListMono, whose own children become that quest's tasks. AddQuest appends a generated final
 * "check" task to every quest, then registers it. Advancement runs at Start, on every inventory
 * pickup and after TriggerTask. CheckForAdvancement unlocks the first incomplete task once its
 * requirements hold, then checks the same quest again at end of frame, so several satisfied tasks
 * unlock in turn. Reaching the check task finishes the quest, grants its rewards and recolours its
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class QuestManager : MonoBehaviour {

    public Color normalColor, highlightColor;
    public Sprite questComplete, tutorial, dairy, quest, discovery, hero, epic;
    public AudioClip questProgressSound, questCompleteSound;
    public GameObject questUI;
    public Text questUITitle;
    public GameObject questList, questInstance, questTasks, questTaskInstance;
    /// <summary>
    /// Every registered quest; all lookups, triggers and advancement checks walk this list in
    /// order.
    /// </summary>
    public List<Quest> actualQuestList;
    private Inventory playerInventory;
    /// <summary>
    /// Each child carries a Quest component, and each grandchild a QuestTask, added in hierarchy
    /// order.
    /// </summary>
    public Transform questListMono;

    private void Start() {
        playerInventory = Singleplayer.GetPlayer().GetComponent<Inventory>();

        // AddQuest appends to actualQuestList, so the quests already in it are taken out and added
        // back one by one.
        List<Quest> assignedQuests = new List<Quest>(actualQuestList);
        actualQuestList.Clear();
        foreach (Quest quest in assignedQuests) {
            AddQuest(quest);
        }

        // Subscribed after the inspector quests are registered, so every later pickup re-checks
        // all quests.
        playerInventory.OnPickup += CheckForAdvancementAll;

        for (int i = 0; i < questListMono.childCount; i++) {
            Transform child = questListMono.GetChild(i);
            Quest quest = child.gameObject.GetComponent<Quest>();

            for (int j = 0; j < child.childCount; j++) {
                Transform task = child.transform.GetChild(j);
                QuestTask questTask = task.gameObject.GetComponent<QuestTask>();

                quest.AddQuestTask(questTask);
            }

            // Called after the loop above, so the generated finish task ends up after the
            // hierarchy tasks.
            AddQuest(quest);
        }
        // Tasks already satisfied at start unlock now, without waiting for a pickup or trigger.
        CheckForAdvancementAll();
    }

    public void CheckForAdvancementAll() {
        foreach (Quest quest in actualQuestList) {
            CheckForAdvancement(quest);
        }
    }

    /// <summary>
    /// Only the first quest whose current task has a trigger with this id is marked, because of the
    /// break. Every quest is re-checked afterwards.
    /// </summary>
    public void TriggerTask(string id) {
        foreach (Quest quest in actualQuestList) {
            QuestTask currentTask = null;

            foreach (QuestTask questTask in quest.questTasks) {
                if (questTask.complete) {
                    continue;
                }
                currentTask = questTask;
                break;
            }

            // Only the current task is compared, so a matching trigger on a later task has no
            // effect until the tasks before it complete.
            if (currentTask.trigger != null && currentTask.trigger.id == id) {
                currentTask.triggered = true;
                break;
            }
        }

        CheckForAdvancementAll();
    }

    /// <summary>
    /// The order of the checks matters. A triggered task always completes, and a manuallyTriggered
    /// task (the default in QuestTask) completes no other way. A task with empty item and quest
    /// lists completes at once. Otherwise every item amount must be held and every listed quest
    /// finished.
    /// </summary>
    private bool IsTaskComplete(QuestTask questTask) {
        if (questTask.triggered) {
            return true;
        }

        if (questTask.manuallyTriggered) {
            return false;
        }

        if (questTask.requirement.itemsInInventory.Count == 0 && questTask.requirement.questsFinished.Count == 0) {
            return true;
        }
        foreach (ItemRequirement itemRequirement in questTask.requirement.itemsInInventory) {
            int itemNeeded = itemRequirement.item.GetComponent<Item>().ID;
            if (!playerInventory.HasAmountOfItem(itemNeeded, itemRequirement.amount)) {
                return false;
            }
        }

        foreach (Transform questRequirement in questTask.requirement.questsFinished) {
            if (!questRequirement.gameObject.GetComponent<Quest>().finished) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// index is the 1-based position of the task, so 1 means the quest's first task and the chat
    /// announces starting the quest. Later tasks report a journal update. The button gets a "!"
    /// marker and turns yellow.
    /// </summary>
    private void UnlockTask(QuestTask task, Quest quest, int index) {
        SoundManager.PlaySound(questProgressSound);
        task.complete = true;
        quest.button.transform.Find("Updated").GetComponent<Text>().text = "!";
        if (index == 1) {
            Chat.StaticNewLocalTextIcon("You have embarked on the quest ~" + quest.title + "~", Chat.ChatType.Quest);
        }
        else {
            Chat.StaticNewLocalTextIcon("~" + quest.title + "~ journal updated.", Chat.ChatType.Quest);
        }
        quest.button.transform.GetComponent<Image>().color = Color.yellow;
        GameObject.Find("GAME_SCRIPTS").GetComponent<UIManager>().HighlightQuestMenu();
    }

    /// <summary>
    /// Matches by component identity and returns the complete flag of the first match. Returns
    /// false when the task belongs to no registered quest.
    /// </summary>
    public bool HasCompletedTask(Transform task){
        QuestTask questTask = task.GetComponent<QuestTask>();
        foreach (Quest quest in actualQuestList)
        {
            foreach (QuestTask questTaskInList in quest.questTasks)
            {
                if (questTaskInList == questTask)
                    return questTaskInList.complete;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the complete flag of the first task whose unlockId matches, or false when none does.
    /// </summary>
    public bool HasCompletedTask(string unlockId)
    {
        foreach (Quest quest in actualQuestList)
        {
            foreach (QuestTask questTaskInList in quest.questTasks)
            {
                if (unlockId == questTaskInList.unlockId)
                    return questTaskInList.complete;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the given task is the first incomplete task of any registered quest.
    /// </summary>
    public bool IsCurrentTask(QuestTask questTask) {
        foreach (Quest quest in actualQuestList) {
            QuestTask currentTask = null;

            foreach (QuestTask questTaskInList in quest.questTasks) {
                if (questTaskInList.complete) {
                    continue;
                }
                currentTask = questTaskInList;
                break;
            }

            if (currentTask == questTask) {
                return true;
            }
        }
        return false;
    }

    public void UpdateQuestSprites() {
        StartCoroutine(UpdateQuestSpritesTimer());
    }

    /// <summary>
    /// Waits half a second, then refreshes every QuestSprite in the scene.
    /// </summary>
    private IEnumerator UpdateQuestSpritesTimer() {
        yield return new WaitForSeconds(0.5f);
        foreach (QuestSprite questSprite in FindObjectsOfType<QuestSprite>()) {
            questSprite.UpdateSprite();
        }
    }

    /// <summary>
    /// Waiting a frame lets a quest whose next task is already satisfied advance again, without a
    /// nested call inside the same check.
    /// </summary>
    private IEnumerator RecheckNextFrame(Quest quest)
    {
        yield return new WaitForEndOfFrame();
        CheckForAdvancement(quest);
    }


    /// <summary>
    /// index counts the tasks visited up to and including the current one: with tasks [done, done,
    /// pending] it ends at 3. The check task is always last because AddQuest appends it, so when it
    /// becomes current every earlier task is complete.
    /// </summary>
    private void CheckForAdvancement(Quest quest) {
        QuestTask currentTask = null;
        bool allFinished = false;
        int index = 0;

        foreach (QuestTask questTask in quest.questTasks) {
            index++;
            if (questTask.complete) {
                continue;
            }
            currentTask = questTask;
            break;
        }

        if (currentTask.check) {
            allFinished = true;
        }
        else {
            bool completedTask = IsTaskComplete(currentTask);
            if (completedTask) {
                UnlockTask(currentTask, quest, index);
                StartCoroutine(RecheckNextFrame(quest));
            }
            else if (index == 1 && quest.defaultRed) {
                Debug.Log("The quest shalt be red! index: " + index + " defaultred: " + quest.defaultRed);
                quest.button.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 0.5f, 0.5f, 1f);
            }
        }

        if (allFinished && quest.button != null) {
            quest.button.transform.Find("Text").GetComponent<Text>().color = Color.green;
            quest.button.transform.GetComponent<Image>().color = new Color32(88, 108, 84, 255);
        }

        // The finished flag makes the medal, chat message, sound, effect, rewards and tutorial
        // call run once, even though later checks reach the check task again.
        if (allFinished && !quest.finished) {
            GameObject api = GameObject.Find("API");
            // The medal unlock is attempted only when an object named "API" exists in the scene.
            if (api != null) {
                API apiScript = api.GetComponent<API>();
                StartCoroutine(apiScript.UnlockMedal(quest.title));
            }

            quest.button.transform.Find("Updated").GetComponent<Text>().text = string.Empty;
            Chat.StaticNewLocalText("You have completed the " + quest.title + " quest!");
            SoundManager.PlaySound(questCompleteSound);
            quest.finished = true;
            Living living = playerInventory.GetComponent<Living>();
            GameObject effect = GameObject.Find("GAME_SCRIPTS").GetComponent<EffectsManager>().questComplete;
            living.Effect(effect);

            foreach (ItemRequirement itemReward in quest.reward.itemRewards) {
                playerInventory.AddItemByID(itemReward.item.GetComponent<Item>().ID, playerInventory.gameObject, itemReward.amount);
            }
            FindObjectOfType<TutorialManager>().FinishQuest();
        }
    }

    private Quest GetQuestByName(string name) {
        foreach (Quest quest in actualQuestList) {
            if (quest.title == name) {
                return quest;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds one text line per task in order. Completed tasks get "[Done]" at half alpha, and
    /// listing stops after the first incomplete task, so later tasks stay hidden. Also clears the
    /// button's "!" marker.
    /// </summary>
    private void UpdateQuest(Quest quest) {
        quest.button.transform.Find("Updated").GetComponent<Text>().text = string.Empty;

        foreach (QuestTask questTask in quest.questTasks) {
            GameObject go = Instantiate(questTaskInstance, questTasks.transform);
            Text text = go.GetComponent<Text>();

            text.text = questTask.text;
            if (questTask.complete) {
                text.text = "[Done] " + text.text;
                text.color = new Color(text.color.r, text.color.g, text.color.b, 0.5f);
            }
            else {
                // The empty branch leaves the button colour unchanged for a defaultRed quest whose
                // first task is still incomplete.
                if (quest.defaultRed && !quest.questTasks[0].complete) {
                }
                else if (!quest.finished) {
                    quest.button.transform.GetComponent<Image>().color = new Color32(108, 101, 84, 255);
                }
                break;
            }
        }
    }

    public void OpenQuest(Quest quest) {
        // The player Actor stays busy while the window is open; CloseQuestWindow clears the flag.
        Singleplayer.GetPlayer().GetComponent<Actor>().busy = true;

        questUI.SetActive(true);
        questUITitle.text = quest.title;
        // Lines left from the previously opened quest are removed before UpdateQuest adds the new
        // ones.
        for (int i = 0; i < questTasks.transform.childCount; i++) {
            Destroy(questTasks.transform.GetChild(i).gameObject);
        }
        UpdateQuest(quest);
    }


    public void CloseQuestWindow() {
        Singleplayer.GetPlayer().GetComponent<Actor>().busy = false;
        questUI.SetActive(false);
    }

    /// <summary>
    /// The finish text lowercases reward item names and appends them one after another. For
    /// example, rewards "Rope" and "Axe" give "... You've been awarded: ropeaxe". The finish task
    /// is created under the quest, marked check, and appended last, and then the quest's button is
    /// made.
    /// </summary>
    public void AddQuest(Quest quest) {
        string finishText = "You've finished this quest!";
        if (quest.reward.itemRewards.Count >= 1) {
            finishText += " You've been awarded: ";
        }
        foreach (ItemRequirement itemRequirement in quest.reward.itemRewards) {
            finishText += itemRequirement.item.GetComponent<Item>().itemName.ToLower();
        }

        GameObject finishTask = new GameObject();
        finishTask.transform.SetParent(quest.transform, false);
        QuestTask finish = finishTask.AddComponent<QuestTask>();
        finish.check = true;
        finish.text = finishText;
        quest.AddQuestTask(finish);

        GameObject go = Instantiate(questInstance, questList.transform);
        go.GetComponent<QuestButton>().quest = quest;
        quest.button = go;
        go.transform.Find("Text").GetComponent<Text>().text = quest.title;
        actualQuestList.Add(quest);
    }

    /// <summary>
    /// Puts the combining long stroke U+0336 after each character, so "ab" becomes a, U+0336, b,
    /// U+0336 and renders struck through.
    /// </summary>
    public string StrikeThrough(string s) {
        string strike = string.Empty;
        foreach (char c in s) {
            strike = strike + c + '\u0336';
        }
        return strike;
    }

    /// <summary>
    /// Sets the static Fireplace.successAnyway flag.
    /// </summary>
    public void YarryQuest() {
        Fireplace.successAnyway = true;
    }
}
