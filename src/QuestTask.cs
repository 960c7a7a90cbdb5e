/*
 * Holds one quest step: its display text, its progress flags, and the item and quest requirements
 * that QuestManager checks before completing it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class QuestTask : MonoBehaviour {

    public string text;
    public bool complete;
    /// <summary>
    /// Marks the generated final task; when it becomes current, the quest is finished.
    /// </summary>
    public bool check;
    /// <summary>
    /// Defaults to true, so such a task completes only once triggered is set.
    /// </summary>
    public bool manuallyTriggered = true;
    public QuestTaskRequirement requirement;
    public QuestAction trigger;
    public bool triggered;
    public string unlockId;

    public QuestTask(string text, QuestTaskRequirement requirement) {
        this.requirement = requirement;
        this.text = text;
    }
}

[System.Serializable]
public class QuestTaskRequirement {

    public List<ItemRequirement> itemsInInventory;
    /// <summary>
    /// Each entry's Quest component must be finished.
    /// </summary>
    public List<Transform> questsFinished;
}
