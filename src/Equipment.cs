/*
 * Item subtype for wearable gear: its slot, the skill levels it needs, stacked numeric bonuses,
 * and how it is placed and drawn when wielded. Awake registers an "Equip" inventory action before
 * the standard ones. Equip and Unequip hand the work to the actor's PlayerEquipment component.
 */
using System.Collections.Generic;
using UnityEngine;

public class Equipment : Item
{
    public List<EquipmentRequirement> requirements;
    public List<EquipmentBonus> bonuses;
    public EquipmentType equipmentType;
    public EquipSound equipSound;
    public Vector3 wieldRotation;
    public float equippingSizeFactor = 0.5f;
    [TooltipAttribute("Usefor for hand held items that are lengthy y'know")][SerializeField]
    public bool rotatedOnGround = true;
    public Vector2 positionOffset;
    public bool FlipX;

    public AttackMode attackMode = AttackMode.Crush;

    public int durability = 100;

    public bool hideOtherSpriteIfHead = true;
    public List<ResourceCollecting> collectableList;

    public enum AttackMode
    {
        Stab,
        Crush
    }

    public enum ResourceCollecting
    {
        Mining,
        IronMining,
        KnightMining,
        Woodcutting,
        Fishing,
        IronWoodcutting,
        PineFishing,
        LightFishing,
        GoldFishing
    }

    public enum RequirementSkill
    {
        Mining,
        Woodcutting,
        Cooking,
        Magic,
        Attack,
        Fishing,
        Smithing
    }

    public enum EquipmentType
    {
        Primary,
        Shield,
        Helm,
        Chest,
        Legs,
        Shoe,
        Amulet
    }

    public enum EquipSound
    {
        Standard,
        LeatherArmor,
        Sword,
        Metal
    }

    public enum BonusType
    {
        Mining,
        Woodcutting,
        Cooking,
        Magic,
        Defense,
        SlashDamage,
        Fishing
    }

    [System.Serializable]
    public class EquipmentRequirement
    {
        /// <summary>
        /// One requirement pairs a skill type with the level needed for it.
        /// </summary>
        public Skill.Type type;
        public int level;
    }

    [System.Serializable]
    public class EquipmentBonus
    {
        public BonusType type;
        /// <summary>
        /// Several entries may share a type; GetBonusOf adds them all together.
        /// </summary>
        public int amount;
    }

    private void Awake()
    {
        AddInventoryAction("Equip", Equip, 5);
        AddStandardInventoryActions();
    }

    /// <summary>
    /// Adds up every bonus entry of the given type; for example, Defense entries of 3 and 4 give 7,
    /// and a type with no entries gives 0.
    /// </summary>
    public int GetBonusOf(BonusType bonusType)
    {
        int bonusAmount = 0;
        foreach (EquipmentBonus bonus in bonuses)
        {
            if (bonus.type == bonusType)
            {
                bonusAmount += bonus.amount;
            }
        }

        return bonusAmount;
    }

    public void Equip(Actor actor)
    {
        // A non-player actor only triggers a warning and the call still goes ahead, so the actor
        // must have a PlayerEquipment component.
        if (actor.GetComponent<Player>() == null)
        {
            Debug.LogWarning("An NPC is accessing a player-only sensitive function");
        }

        // Passes the container of the inventory slot this action came from, not this item, whereas
        // Unequip passes the item itself.
        actor.GetComponent<PlayerEquipment>().Equip(itemSlotParameter.itemContainer);
    }

    public void Unequip(Actor actor)
    {
        actor.GetComponent<PlayerEquipment>().UnEquip(this);
    }
}
