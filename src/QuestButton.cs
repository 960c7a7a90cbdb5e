using UnityEngine;
using UnityEngine.EventSystems;

public class QuestButton : MonoBehaviour, IPointerDownHandler {

    public Quest quest;

    /// <summary>
    /// Opens this quest's details as soon as the pointer is pressed down, not on release.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        GameObject.Find("GAME_SCRIPTS").GetComponent<QuestManager>().OpenQuest(quest);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
