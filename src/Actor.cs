using System.Collections;
using UnityEngine;

/// <summary>
/// Lets a creature act on things: walks into reach of a target and runs the chosen action there,
/// and remembers the item it has selected for using on something (an item ID, 0 for none).
/// </summary>
public class Actor : MonoBehaviour
{
    public bool busy;
    public bool willingToCollect = true;
    public float collectRechargeTime = 0.5f;
    public EarthMovement movement;

    [HideInInspector]
    public Transform targetInteractable;

    private Action targetAction;
    private Vector2 walkGoal;
    private int usingItem;

    void Awake()
    {
        movement = GetComponent<EarthMovement>();
    }

    /// <summary>
    /// While an action waits, checks every frame whether the target is in reach; a moving target
    /// is followed.
    /// </summary>
    void Update()
    {
        if (targetAction == null || busy)
            return;

        // The target was destroyed (taken, killed) on the way.
        if (targetInteractable == null)
        {
            targetAction = null;
            return;
        }

        if (InReach(targetInteractable, targetAction))
        {
            DoTargetAction();
        }
        else if (movement != null && Vector2.Distance(walkGoal, targetInteractable.position) > 0.1f)
        {
            WalkTo(targetInteractable.position);
        }
    }

    /// <summary>
    /// Nothing happens while busy. A direct action runs at once; any other one is remembered with
    /// its target and runs when the actor has walked into reach.
    /// </summary>
    public void AttemptInteract(Transform target, Action action)
    {
        if (busy || action == null)
            return;

        if (action.IsDirect())
        {
            RunAction(action);
            return;
        }

        if (target == null)
            return;

        targetInteractable = target;
        targetAction = action;

        if (InReach(target, action))
        {
            DoTargetAction();
        }
        else
        {
            WalkTo(target.position);
        }
    }

    /// <summary>
    /// A left click in the world: the first interactable under the point gets the selected item
    /// used on it, or its highest-priority action; with none, the actor walks to the point.
    /// </summary>
    public void DefaultInteractionOnPosition(Vector2 position)
    {
        if (busy)
            return;

        RaycastHit2D[] hits = Physics2D.RaycastAll(position, Vector2.zero);
        Transform first = FindFirstTargetInteractable(hits);

        if (first != null)
        {
            Interactable interactable = first.GetComponent<Interactable>();
            Action action;
            if (IsUsingItem() && interactable.combineable)
            {
                Item usingItemObject = ItemManager.GetItemByID(usingItem);
                action = new Action(string.Empty, first.GetComponent<Craftable>().Craft, 15, usingItemObject.useReach);
            }
            else
            {
                action = interactable.GetHighestPriorityAction();
            }
            AttemptInteract(first, action);
            return;
        }

        ResetTargetInteractable();
        if (movement != null)
            movement.AttemptMove(position);
    }

    public Transform FindFirstTargetInteractable(RaycastHit2D[] hits)
    {
        foreach (RaycastHit2D hit in hits)
        {
            if (hit.transform.tag == "Interactable")
                return hit.transform;
        }
        return null;
    }

    public void ResetTargetInteractable()
    {
        targetInteractable = null;
        targetAction = null;
    }

    public void UseItem(Item item)
    {
        usingItem = item.GetID();
    }

    /// <summary>
    /// Also unselects the player's slot that held the item.
    /// </summary>
    public void ResetUsingItem()
    {
        usingItem = 0;
        Player player = GetComponent<Player>();
        if (player != null)
            player.ResetUsingSlot();
    }

    public bool IsUsingItem()
    {
        return usingItem != 0;
    }

    public int GetUsingItem()
    {
        return usingItem;
    }

    public IEnumerator SetBusyFor(float seconds)
    {
        busy = true;
        yield return new WaitForSeconds(seconds);
        busy = false;
    }

    public void RechargeCollectMethod()
    {
        StartCoroutine(RechargeCollect());
    }

    private IEnumerator RechargeCollect()
    {
        yield return new WaitForSeconds(collectRechargeTime);
        willingToCollect = true;
    }

    private bool InReach(Transform target, Action action)
    {
        Vector2 from = movement != null ? (Vector2)movement.feet.position : (Vector2)transform.position;
        return Vector2.Distance(from, target.position) <= action.GetReach(target);
    }

    private void WalkTo(Vector2 position)
    {
        if (movement == null)
            return;
        walkGoal = position;
        movement.GoTo(position);
    }

    /// <summary>
    /// Stops, faces the target and runs the waiting action; the target stays remembered.
    /// </summary>
    private void DoTargetAction()
    {
        Action action = targetAction;
        targetAction = null;

        if (movement != null)
            movement.Stop();

        LivingAnimation animation = GetComponent<LivingAnimation>();
        if (animation != null)
            animation.RotateTowards(targetInteractable.position);

        RunAction(action);
    }

    private void RunAction(Action action)
    {
        action.method(this);
        if (action.resetUsing)
            ResetUsingItem();
    }
}
