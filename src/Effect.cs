using UnityEngine;

/// <summary>
/// A timed effect kept on an effect prefab (a potion refers to it); the actor's EffectAbilities
/// counts its time down and deactivates it.
/// </summary>
public abstract class Effect : MonoBehaviour
{
    /// <summary>
    /// Seconds the effect lasts.
    /// </summary>
    public float duration = 30f;

    /// <summary>
    /// Records this effect on the actor, then activates it.
    /// </summary>
    public void OnActivated(Actor actor)
    {
        actor.GetComponent<EffectAbilities>().activeEffects.Add(new EffectAbilities.ActiveEffect(this));
        Activate(actor);
    }

    public abstract void Activate(Actor actor);

    public abstract void Deactivate(Actor actor);
}
