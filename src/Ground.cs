/*
 * Describes a floor surface. EarthMovement reads speedMultiplier (e.g. 0.5 halves speed) and
 * alternates the two step sounds. Walkable ground also gets a "Walk here" action, and GetExtract
 * returns a random ResourceDrop item.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
    public bool canWalk = true;
    public float speedMultiplier = 1f;
    public AudioClip stepSound_1;
    public AudioClip stepSound_2;

    private void Awake()
    {
        if (canWalk)
        {
            Action walkAction = new Action("Walk here", Walk, 2);
            walkAction.showInteractingName = false;
            Interactable interactable = GetComponent<Interactable>();
            interactable.actions.Add(walkAction);
        }
    }

    void Start()
    {
    
    }

    void Walk(Actor actionTaker)
    {
    
    }

    public GameObject GetExtract()
    {
        return GetComponent<ResourceDrop>().GetRandomItem();
    }
}
