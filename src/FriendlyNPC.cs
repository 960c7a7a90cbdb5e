/*
 * Gives an NPC a "Talk to" action that opens its named dialog and turns the NPC and the speaker to
 * face each other. If the NPC was wandering, it is stopped and wandering is switched back on when
 * the dialog closes.
 */
using UnityEngine;

public class FriendlyNPC : MonoBehaviour
{
    Interactable interactable;
    public string dialogName;
    Transform dialog;
    public Transform talkHead;
    MyDialogManager dialogManager;

    void Start()
    {
        gameObject.AddComponent<Actor>();
        interactable = GetComponent<Interactable>();

        Action talkToAction = new Action("Talk to", Talk, 20);
        interactable.actions.Add(talkToAction);
        // The dialog is looked up once, by name, under the scene object "Dialogs".
        dialog = GameObject.Find("Dialogs").transform.Find(dialogName).transform;
        dialogManager = FindObjectOfType<MyDialogManager>();
    }

    void Update()
    {

    }

    void Talk(Actor actionTaker)
    {
        dialogManager.OpenDialog(dialog);
        GetComponent<LivingAnimation>().RotateTowards(actionTaker.transform.position);
        actionTaker.GetComponent<LivingAnimation>().RotateTowards(this.transform.position);

        if (GetComponent<NPC>().wander)
        {
            GetComponent<NPC>().wander = false;
            GetComponent<EarthMovement>().Stop();

            dialogManager.OnCloseDialog += EnableMovement;
        }
    }

    void EnableMovement()
    {
        if (GetComponent<NPC>() != null)
        {
            GetComponent<NPC>().wander = true;
        }

        // Unsubscribing here keeps the handler a one-shot, so each Talk that stops wandering adds
        // exactly one callback.
        dialogManager.OnCloseDialog -= EnableMovement;
    }
}
