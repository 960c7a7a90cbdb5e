/*
 * Holds one quest's title, ordered task list, button, finished flag and reward; ProgressManager
 * keys saved task flags by title, task text and list position.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Quest : MonoBehaviour
{
    public string title;
    public List<QuestTask> questTasks = new List<QuestTask>();
    public GameObject button;
    public bool finished;
    public QuestReward reward;

    public bool defaultRed = true;

    public void AddQuestTask(QuestTask questTask)
    {
        questTasks.Add(questTask);
    }
}

[System.Serializable]
public class QuestAction
{
    public string id;
}
