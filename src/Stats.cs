using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skills of one creature, built in Awake with the same titles, verbs and types as
/// StatsManager.Start and kept in the same order.
/// </summary>
public class Stats : MonoBehaviour
{
    public Skill Attack;
    public Skill Mining;
    public Skill Smithing;
    public Skill Woodcutting;
    public Skill Magic;
    public Skill Fishing;
    public Skill Cooking;
    public Skill Herblore;

    public List<Skill> skillList = new List<Skill>();

    void Awake()
    {
        Mining = new Skill("Mining", "Mine", gameObject, Skill.Type.Mining);
        Attack = new Skill("Attack", "Equip", gameObject, Skill.Type.Attack);
        Smithing = new Skill("Smithing", "Make", gameObject, Skill.Type.Smithing);
        Herblore = new Skill("Alchemy", "Make", gameObject, Skill.Type.Alchemy);
        Fishing = new Skill("Fishing", "Fish", gameObject, Skill.Type.Fishing);
        Woodcutting = new Skill("Woodcutting", "Cut", gameObject, Skill.Type.Woodcutting);
        Cooking = new Skill("Cooking", "Cook", gameObject, Skill.Type.Cooking);
        Magic = new Skill("Magic", "Cast", gameObject, Skill.Type.Magic);

        skillList = new List<Skill>();
        skillList.Add(Mining);
        skillList.Add(Attack);
        skillList.Add(Smithing);
        skillList.Add(Herblore);
        skillList.Add(Fishing);
        skillList.Add(Cooking);
        skillList.Add(Magic);
        skillList.Add(Woodcutting);
    }

    /// <summary>
    /// Finds a skill by its title ("Alchemy" for Herblore); null when none has it.
    /// </summary>
    public Skill GetSkillByName(string title)
    {
        foreach (Skill skill in skillList)
        {
            if (skill.GetTitle() == title)
            {
                return skill;
            }
        }
        return null;
    }
}
