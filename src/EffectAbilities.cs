using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The effects active on the player; each is deactivated and removed when its time is up.
/// </summary>
public class EffectAbilities : MonoBehaviour
{
    public List<ActiveEffect> activeEffects = new List<ActiveEffect>();

    private Actor actor;

    void Start()
    {
        actor = GetComponent<Actor>();
    }

    void Update()
    {
        // Backwards, so removing an entry does not skip the next one.
        for (int i = activeEffects.Count - 1; i >= 0; i--)
        {
            ActiveEffect activeEffect = activeEffects[i];
            activeEffect.timeLeft -= Time.deltaTime;

            if (activeEffect.timeLeft <= 0)
            {
                activeEffects.RemoveAt(i);
                activeEffect.effect.Deactivate(actor);
            }
        }
    }

    public class ActiveEffect
    {
        public Effect effect;
        public float timeLeft;

        public ActiveEffect(Effect effect)
        {
            this.effect = effect;
            timeLeft = effect.duration;
        }
    }
}
