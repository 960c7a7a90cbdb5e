using UnityEngine;

/// <summary>
/// A quest marker in the world; QuestManager.UpdateQuestSprites refreshes every one of them.
/// </summary>
public class QuestSprite : MonoBehaviour
{
    public QuestTask questTask;
    public GameObject marker;

    public void UpdateSprite()
    {
        marker.SetActive(FindObjectOfType<QuestManager>().IsCurrentTask(questTask));
    }
}
