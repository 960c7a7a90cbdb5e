using UnityEngine;

/// <summary>
/// One thing an actor can do to a target: a name for menus, the method to run and a priority for
/// ordering. A direct action runs where the actor stands; any other one is done once the actor has
/// walked into reach (ranged when above 0, else the target's interactRadius).
/// </summary>
public class Action
{
    public delegate void Method(Actor actionTaker);

    public Method method;
    public int priority;
    public int ranged;
    public bool resetUsing = true;
    public bool showInteractingName = true;

    private string name;
    private bool direct;

    public Action(string name, Method method, int priority)
        : this(name, method, priority, 0, true)
    {
    }

    public Action(string name, Method method, int priority, int ranged)
        : this(name, method, priority, ranged, true)
    {
    }

    public Action(string name, Method method, int priority, bool resetUsing)
        : this(name, method, priority, 0, resetUsing)
    {
    }

    public Action(string name, Method method, int priority, int ranged, bool resetUsing)
    {
        this.name = name;
        this.method = method;
        this.priority = priority;
        this.ranged = ranged;
        this.resetUsing = resetUsing;
    }

    public string GetName()
    {
        return name;
    }

    public void SetDirect(bool direct)
    {
        this.direct = direct;
    }

    public bool IsDirect()
    {
        return direct;
    }

    /// <summary>
    /// How close the actor's feet must come to the target: ranged when set, else the target's
    /// interactRadius, and 1 when that is 0 too.
    /// </summary>
    public float GetReach(Transform target)
    {
        if (ranged > 0)
            return ranged;

        Interactable interactable = target.GetComponent<Interactable>();
        if (interactable != null && interactable.interactRadius > 0)
            return interactable.interactRadius;

        return 1f;
    }
}
