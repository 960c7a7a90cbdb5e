using UnityEngine;

/// <summary>
/// Marks a hostile creature and gives its combat numbers to its CombatEntity.
/// </summary>
public class Enemy : MonoBehaviour, IAttackable
{
    public int minAttack = 0;
    public int maxAttack = 1;
    public int defense = 0;

    /// <summary>
    /// The swing animation of one round.
    /// </summary>
    public void Attack()
    {
        LivingAnimation livingAnimation = GetComponent<LivingAnimation>();
        if (livingAnimation != null)
        {
            livingAnimation.PlayAnimation("Attack");
        }
    }

    public int GetMaxAttackPower()
    {
        return maxAttack;
    }

    public int GetMinAttackPower()
    {
        return minAttack;
    }

    public void DamageAfterMath(CombatEntity foe, int damage)
    {
    }

    public int GetDefense()
    {
        return defense;
    }

    /// <summary>
    /// Fights the creature that provoked it.
    /// </summary>
    public void ChooseAttack(Transform other)
    {
        GetComponent<CombatEntity>().Fight(other);
    }
}
