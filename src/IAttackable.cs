/*
 * Contract for combatants: attack, power range, defense, damage follow-up, targeting.
 */
using UnityEngine;

public interface IAttackable {
    void Attack();
    int GetMaxAttackPower();
    int GetMinAttackPower();
    void DamageAfterMath(CombatEntity foe, int damage);
    int GetDefense();
    void ChooseAttack(Transform other);
}
