/*
 * Adds "Save" and "Load" actions to the object's Interactable; each passes the acting object to
 * the ProgressManager found on the scene object GAME_SCRIPTS.
 */
using UnityEngine;

public class GameLoader : MonoBehaviour
{
    Interactable interactable;
    void Awake()
    {
        interactable = GetComponent<Interactable>();
        interactable.actions.Add(new Action("Save", Save, 10));
        interactable.actions.Add(new Action("Load", Load, 8));
    }

    public void Save(Actor actionTaker)
    {
        GameObject.Find("GAME_SCRIPTS").GetComponent<ProgressManager>().Save(actionTaker.gameObject);
    }

    public void Load(Actor actionTaker)
    {
        GameObject.Find("GAME_SCRIPTS").GetComponent<ProgressManager>().Load(actionTaker.gameObject);
    }
}
