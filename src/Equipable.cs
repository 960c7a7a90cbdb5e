/*
 * Contract for anything that reports an integer bonus through GetBonus.
 */
using UnityEngine;

public interface Equipable {
    int GetBonus();
}
