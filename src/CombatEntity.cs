using System.Collections;
using UnityEngine;

/// <summary>
/// Trades blows. A creature's CombatEntity offers "Attack" on its Interactable; the attacker's
/// CombatEntity then walks into reach and fights round by round until either dies or the attacker
/// walks off. A player wielding a wand fights from range by magic, spending the wand's orbs.
/// </summary>
public class CombatEntity : MonoBehaviour
{
    public int combatLevel = 1;
    public int slashPower; // Maximum hit of a creature without an IAttackable; added to an Enemy's orbs.
    public AudioClip hurtSound;
    public float attackRechargeTime = 2f;
    public float range = 1.5f;     // Melee reach, from the feet.
    public float magicRange = 6f;  // Reach when casting with a wand.

    Transform opponent;
    bool fighting;
    bool resumeWander; // A wandering creature stands its ground while it fights.
    Vector2 walkTarget; // Where the fight last sent the feet; any other target means walking off.
    float normalRechargeTime;
    EarthMovement movement;
    NPC npc;

    void Awake()
    {
        movement = GetComponent<EarthMovement>();
        npc = GetComponent<NPC>();
    }

    void Start()
    {
        normalRechargeTime = attackRechargeTime;

        Interactable interactable = GetComponent<Interactable>();
        if (interactable != null && GetComponent<Player>() == null)
        {
            // Direct, because the fight walks into reach itself: melee or magic range.
            Action attackAction = new Action("Attack", BeAttacked, 30);
            attackAction.SetDirect(true);
            interactable.actions.Add(attackAction);
        }
    }

    void BeAttacked(Actor attacker)
    {
        CombatEntity attackerCombat = attacker.GetComponent<CombatEntity>();
        if (attackerCombat == null)
        {
            return;
        }
        attacker.ResetTargetInteractable();
        attackerCombat.Fight(transform);
    }

    /// <summary>
    /// Fights that target, switching from any other one.
    /// </summary>
    public void Fight(Transform target)
    {
        if (target == null || target == transform)
        {
            return;
        }
        opponent = target;
        if (movement != null)
        {
            walkTarget = movement.target;
        }
        if (!fighting)
        {
            StartCoroutine(FightRounds());
        }
    }

    /// <summary>
    /// Makes that target fight this one back (through its IAttackable; the player does not).
    /// </summary>
    public void TriggerAggression(Transform target)
    {
        IAttackable other = target.GetComponent<IAttackable>();
        if (other != null)
        {
            other.ChooseAttack(transform);
        }
    }

    /// <summary>
    /// A roll between min and max, less a roll between 0 and the target's defense; never below 0.
    /// </summary>
    public int GetDefendedDamage(int min, int max, CombatEntity target)
    {
        int damage = Random.Range(min, System.Math.Max(min, max) + 1);
        IAttackable defender = target != null ? target.GetComponent<IAttackable>() : null;
        if (defender != null)
        {
            damage -= Random.Range(0, defender.GetDefense() + 1);
        }
        return System.Math.Max(0, damage);
    }

    IEnumerator FightRounds()
    {
        fighting = true;
        resumeWander = npc != null && npc.wander;
        if (npc != null)
        {
            npc.wander = false;
        }

        float nextRound = 0;
        while (StillFighting())
        {
            Transform foe = opponent;
            Wand wand = WieldedWand();
            float reach = wand != null ? magicRange : range;

            if (Vector2.Distance(FeetPosition(), foe.position) > reach)
            {
                if (movement == null)
                {
                    break;
                }
                movement.GoTo(foe.position);
                walkTarget = movement.target;
                yield return null;
                continue;
            }

            if (movement != null)
            {
                movement.Stop();
                walkTarget = movement.target;
            }

            if (Time.time < nextRound)
            {
                yield return null;
                continue;
            }

            if (wand != null && !CanCast(wand))
            {
                break;
            }

            // The player's strike sets the delay before the hit and the recharge; a strength
            // effect scales the recharge through attackRechargeTime.
            PlayerStrikes strikes = GetComponent<PlayerStrikes>();
            PlayerStrikes.Strike strike = strikes != null ? strikes.GetDefaultStrike() : null;
            float delay = strike != null ? strike.dealDamageDelay : 0;
            float recharge = strike != null ? strike.rechargeTime * attackRechargeTime / normalRechargeTime : attackRechargeTime;
            nextRound = Time.time + delay + recharge;

            Swing(foe, strike);
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
                if (!StillFighting() || opponent != foe)
                {
                    continue;
                }
            }

            if (wand != null)
            {
                Cast(wand, foe);
            }
            else
            {
                Hit(foe);
            }
            yield return null;
        }

        EndFight();
    }

    /// <summary>
    /// Also when deactivated, which stops the fight's coroutine.
    /// </summary>
    void OnDisable()
    {
        EndFight();
    }

    void EndFight()
    {
        fighting = false;
        opponent = null;
        if (resumeWander)
        {
            npc.wander = true;
            resumeWander = false;
        }
    }

    bool StillFighting()
    {
        if (opponent == null || !Alive(transform) || !Alive(opponent))
        {
            return false;
        }
        // Walked off: something else gave the feet a new target.
        if (movement != null && Vector2.Distance(movement.target, walkTarget) > 0.01f)
        {
            return false;
        }
        // A creature with an area does not chase beyond it.
        return npc == null || !npc.OutOfSpawnArea(opponent.position);
    }

    static bool Alive(Transform creature)
    {
        Living living = creature.GetComponent<Living>();
        return living == null || living.alive;
    }

    Vector2 FeetPosition()
    {
        if (movement != null && movement.feet != null)
        {
            return movement.feet.position;
        }
        return transform.position;
    }

    void Swing(Transform foe, PlayerStrikes.Strike strike)
    {
        LivingAnimation livingAnimation = GetComponent<LivingAnimation>();
        if (livingAnimation != null)
        {
            livingAnimation.RotateTowards(foe.position);
            if (strike != null)
            {
                livingAnimation.PlayAnimation(strike.name);
            }
        }
        IAttackable attackable = GetComponent<IAttackable>();
        if (attackable != null)
        {
            attackable.Attack();
        }
    }

    /// <summary>
    /// A melee hit: the damage, the attacker's after-math (the player's experience), the player's
    /// weapon wear, and the foe is provoked.
    /// </summary>
    void Hit(Transform foe)
    {
        CombatEntity foeCombat = foe.GetComponent<CombatEntity>();
        IAttackable attackable = GetComponent<IAttackable>();
        int min = attackable != null ? attackable.GetMinAttackPower() : 0;
        int max = attackable != null ? attackable.GetMaxAttackPower() : slashPower;
        int damage = GetDefendedDamage(min, max, foeCombat);

        foe.GetComponent<Health>().TakeDamage(damage);

        if (attackable != null)
        {
            attackable.DamageAfterMath(foeCombat, damage);
        }

        if (GetComponent<Player>() != null)
        {
            PlayerEquipment equipment = GetComponent<PlayerEquipment>();
            ItemContainer weapon = equipment.GetEquippingItemContainer(Equipment.EquipmentType.Primary);
            if (weapon != null)
            {
                equipment.DecreaseDurabilityOf(weapon, 1);
            }
        }

        if (Alive(foe))
        {
            TriggerAggression(foe);
        }
    }

    /// <summary>
    /// The player's wielded wand, or null.
    /// </summary>
    Wand WieldedWand()
    {
        PlayerEquipment equipment = GetComponent<PlayerEquipment>();
        if (GetComponent<Player>() == null || equipment == null || !equipment.isEquipping(Equipment.EquipmentType.Primary))
        {
            return null;
        }
        return equipment.GetItemByEquipType(Equipment.EquipmentType.Primary).GetComponent<Wand>();
    }

    bool CanCast(Wand wand)
    {
        OrbItem orbItem = wand.missileItem.GetComponent<OrbItem>();
        if (!GetComponent<Inventory>().HasItem(orbItem.ID))
        {
            Chat.StaticNewLocalError("You have no " + orbItem.itemName + " to cast.");
            return false;
        }
        if (GetComponent<Stats>().Magic.GetLevel() < orbItem.magicLevelRequriement)
        {
            Chat.StaticNewLocalError("You need a magic level of " + orbItem.magicLevelRequriement + " to cast " + orbItem.itemName + ".");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sends the orb item's missile at the foe (the Orb deals the damage and gives the experience)
    /// and keeps the orb item by the wand's saveOrbChance percent.
    /// </summary>
    void Cast(Wand wand, Transform foe)
    {
        OrbItem orbItem = wand.missileItem.GetComponent<OrbItem>();
        GameObject missile = Instantiate(orbItem.missile, transform.position, Quaternion.identity);
        Orb orb = missile.GetComponent<Orb>();
        orb.caster = gameObject;
        orb.target = foe;

        if (Random.Range(0, 100) >= wand.saveOrbChance)
        {
            GetComponent<Inventory>().RemoveItemByID(orbItem.ID);
        }
    }
}
