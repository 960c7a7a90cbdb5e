/*
 * Manages what a character wears. Each entry of equipmentData ties an equipment type to a sprite
 * transform, an optional transform to hide, the current Equipment and its inventory ItemContainer.
 * Equip checks skill requirements and finds the entry by the item's type. It clears the entry's
 * previous occupant, then sets the sprite, its scale, rotation and offset, and the hidden sprite's
 * alpha. UnEquip clears the sprite, restores the alpha and drops the references. Bonus queries sum
 * over filled entries, and DecreaseDurabilityOf unequips an item once it breaks. Equip relies on
 * living, which is set in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerEquipment : MonoBehaviour
{
  /// <summary>
  /// Lookups by type return the first matching entry, so Equip only ever fills the first entry of a
  /// given type.
  /// </summary>
  public EquipmentData[] equipmentData;

  private Living living;
  private Stats stats;

  private TutorialManager tutorialManager;
  /// <summary>
  /// Cached in Start by name and compared in DecreaseDurabilityOf to trigger the tutorial warning.
  /// </summary>
  private int stoneClubID;

  [System.Serializable]
  public class EquipmentData
  {
    public Transform hideTransform;
    public Transform equipmentTransform;
    public Equipment equipment;
    public ItemContainer itemContainerReference;
    public Equipment.EquipmentType equipmentType;
  }

  void Start()
  {
    living = GetComponent<Living>();
    stats = GetComponent<Stats>();
    stoneClubID = ItemManager.GetItemByName("Stone club").ID;
    tutorialManager = FindObjectOfType<TutorialManager>();
  }

  /// <summary>
  /// Get the equipment data based on the ID input
  /// </summary>
  private EquipmentData GetEquipDataFromID(int id)
  {
    foreach (EquipmentData data in equipmentData)
    {
      // Empty entries are skipped, and the first entry whose equipment has the ID wins.
      if (data.equipment != null && data.equipment.GetID() == id)
        return data;

    }
    return null;

  }

  /// <summary>
  ///  RESETS ALL THE COMPONENTS IN THE EQUIPMENT DATA
  /// </summary>
  private void ResetEquipment(EquipmentData equipData)
  {
    if (equipData == null)
      return;

    // Only the slot-panel link and the two references are cleared here; the entry's sprite is left
    // for the caller to clear or overwrite.
    var slotPanel = GetComponent<Inventory>().slotPanel;

    if (slotPanel != null)
      slotPanel.GetComponent<SlotPanel>().ResetItemSlotHolding(equipData.itemContainerReference);

    equipData.itemContainerReference = null;
    equipData.equipment = null;

  }

  public List<ItemContainer> GetAllEquippingArmor()
  {
    List<ItemContainer> result = new List<ItemContainer>();

    foreach (EquipmentData data in equipmentData)
    {
      // Empty entries and Primary entries are skipped; the rest are returned in array order.
      if (data.equipment == null || data.equipmentType == Equipment.EquipmentType.Primary)
        continue;

      result.Add(data.itemContainerReference);

    }

    return result;
  }

  public List<ItemContainer> GetAllEquipment()
  {
    List<ItemContainer> result = new List<ItemContainer>();

    foreach (EquipmentData data in equipmentData)
    {
      if (data.equipment != null)
        result.Add(data.itemContainerReference);
    }
    return result;
  }

  /// <summary>
  /// Get the equipment data based on the Equipment input
  /// </summary>
  private EquipmentData GetEquipDataByItem(Equipment equipment)
  {
    foreach (EquipmentData data in equipmentData)
    {
      // Compares references, so a null argument matches the first empty entry.
      if (data.equipment == equipment)
        return data;
    }
    return null;
  }

  /// <summary>
  /// Get the equipment data based on the EquipmentType input
  /// </summary>
  private EquipmentData GetEquipDataByEquipmentType(Equipment.EquipmentType type)
  {
    foreach (EquipmentData data in equipmentData)
    {
      if (data.equipmentType == type)
        return data;
    }
    return null;
  }

  /// <summary>
  /// Discards all equipment (used on death)
  /// </summary>
  public void UnEquipAll()
  {
    foreach (EquipmentData data in equipmentData)
    {
      // Empty entries pass null, and UnEquip's early returns stop those.
      UnEquip(data.equipment);
    }
  }

  private void ShowHair(EquipmentData data)
  {
    var color = data.hideTransform.GetComponent<SpriteRenderer>().color;
    // Keeps the colour and sets alpha to 1; Equip sets it to 0 to hide the sprite.
    data.hideTransform.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 1);
  }

  /// <summary>
  /// Discards the specified equipment
  /// </summary>
  /// <param name="equipping">The equipment to discard</param>
  public void UnEquip(Equipment equipping)
  {
    EquipmentData data = GetEquipDataByItem(equipping);

    if (data == null) //aka no equipping with this state
      return;

    // Needed because a null argument finds an empty entry rather than returning null.
    if (data.equipment == null) //aka no equipping with this state
      return;

    // The same equip sound plays when an item is removed.
    EquipAudio(data.equipment);

    data.equipmentTransform.gameObject.GetComponent<SpriteRenderer>().sprite = null;

    if (data.hideTransform != null)
    {
      // The hidden sprite is restored only when this item was the one hiding it.
      if (equipping.hideOtherSpriteIfHead)
      {
        ShowHair(data);
      }
    }
    ResetEquipment(data);
  }

  public ItemContainer GetEquippingItemContainer(Equipment.EquipmentType equipmentType)
  {
    foreach (EquipmentData data in equipmentData)
    {
      if (data.equipmentType == equipmentType)
        return data.itemContainerReference;
    }
    return null;

  }
  /// <summary>
  /// Play the matching audio based on the EqupmentType input.
  /// </summary>
  private void EquipAudio(Equipment equipment)
  {
    SoundBank soundbank = GameObject.Find("GAME_SCRIPTS").GetComponent<SoundBank>();

    // Sound types outside these four cases play nothing.
    switch (equipment.equipSound)
    {
      case (Equipment.EquipSound.LeatherArmor):
        {
          SoundManager.Play3DSound(soundbank.equipArmor, gameObject);
          break;
        }
      case (Equipment.EquipSound.Standard):
        {
          SoundManager.Play3DSound(soundbank.equipStandard, gameObject);
          break;
        }
      case (Equipment.EquipSound.Sword):
        {
          SoundManager.Play3DSound(soundbank.equipSharp, gameObject);
          break;
        }
      case (Equipment.EquipSound.Metal):
        {
          SoundManager.Play3DSound(soundbank.equipMetal, gameObject);
          break;
        }
    }
  }

  /// <summary>
  /// Returns true if you meet the equipment level requirements
  /// </summary>
  private bool HasRequiredLevels(Equipment equipment)
  {
    // Characters without a Player component skip requirements. A player fails on the first
    // requirement whose skill of the same type is below the required level; for example, a
    // requirement of 5 against skill level 3 prints the error and blocks equipping.
    if (GetComponent<Player>() == null)
      return true;

    foreach (Equipment.EquipmentRequirement req in equipment.requirements)
    {
      foreach (Skill skill in GetComponent<Stats>().skillList)
      {
        if (req.type == skill.type && skill.level < req.level)
        {
          Chat.StaticNewLocalError("You need a " + skill.GetTitle().ToLower() + " of " + req.level + " to equip this.");
          return false;
        }
      }
    }
    return true;
  }

  public void Equip(string equipmentName)
  {
    var inventory = GetComponent<Inventory>();
    // Uses the first inventory container holding that item ID; if there is none, Equip logs an
    // error and returns.
    int id = ItemManager.GetItemByName(equipmentName).ID;
    Equip(inventory.GetFirstItemContainerByID(id));
  }

  public void Equip(ItemContainer itemContainer)
  {
    // Counts as manual, so the sound plays and the slot is highlighted.
    Equip(itemContainer, true);
  }

  /// <summary>
  /// Equips and adjusts the equipping component.
  /// </summary>
  public void Equip(ItemContainer itemContainer, bool manuallyEquipped)
  {
    // cant change equipping while you are busy
    if (living.GetComponent<Actor>().busy)
      return;

    // The busy check comes first, so a busy actor changes nothing and logs nothing.
    if (itemContainer == null)
    {
      Debug.LogError("NPC tried to equip non-existing item --- try to add to their inventory first");
      return;
    }

    if (itemContainer.IsEmpty())
    {
      Debug.LogWarning("Bad exectuion --- trying to equip a wrong item");
      return;
    }

    Equipment equipment = ItemManager.GetItemByID(itemContainer.itemID).GetComponent<Equipment>();

    if (!HasRequiredLevels(equipment))
      return;

    if (manuallyEquipped)
      EquipAudio(equipment);

    // Precondition: equipmentData must contain an entry for this type, as data is dereferenced
    // without a check.
    EquipmentData data = GetEquipDataByEquipmentType(equipment.equipmentType);

    // Deequip the currently equiping item
    ResetEquipment(data);

    data.equipment = equipment;

    SpriteRenderer sr = data.equipmentTransform.gameObject.GetComponent<SpriteRenderer>();

    if (data.hideTransform != null && equipment.hideOtherSpriteIfHead)
    {
      var color = data.hideTransform.GetComponent<SpriteRenderer>().color;
      data.hideTransform.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 0);
    }

    // Together with the branch above, this sets alpha to 0 or 1 on every equip, so swapping a
    // hiding helmet for a non-hiding one brings the sprite back.
    if (data.hideTransform != null && !equipment.hideOtherSpriteIfHead)
    {
      ShowHair(data);
    }

    data.itemContainerReference = itemContainer;

    sr.sprite = equipment.GetItemImage().sprite;
    sr.color = equipment.GetItemImage().color;

    // ADJUSTMENTS ON EQUIP.

    float size = sr.sprite.bounds.size.x;
    // Dividing by the sprite's width makes it render equippingSizeFactor units wide whatever its
    // source size; for example, factor 1 on a 0.5-wide sprite gives scale 2.
    data.equipmentTransform.localScale = new Vector3(equipment.equippingSizeFactor / size, equipment.equippingSizeFactor / size, 1);
    data.equipmentTransform.localEulerAngles = equipment.wieldRotation;
    data.equipmentTransform.localPosition = equipment.positionOffset;

    // The renderer's flip is the inverse of the item's FlipX flag.
    sr.flipX = !(equipment.FlipX);

    // only a player highlights the equipped slot
    if (GetComponent<Player>() != null && manuallyEquipped)
    {
      ItemManager.GetItemByID(itemContainer.itemID).itemSlotParameter.EquipHighLight();
    }
  }

  /// <summary>
  /// Returns true if equipping an equipment with specified type and resource type
  /// </summary>
  public bool IsEquipping(Equipment.EquipmentType equipmentType, Equipment.ResourceCollecting resourceType)
  {
    // Returns true when the equipment in this type's entry lists the resource among its
    // collectables; an empty slot gives false.
    EquipmentData data = GetEquipDataByEquipmentType(equipmentType);

    if (data.equipment != null)
    {
      foreach (Equipment.ResourceCollecting resource in data.equipment.collectableList)
      {
        if (resource == resourceType)
          return true;
      }
    }
    return false;
  }

  public bool isEquipping(Equipment.EquipmentType equipmentType)
  {
    EquipmentData data = GetEquipDataByEquipmentType(equipmentType);
    return (data.equipment != null);
  }

  public Equipment GetItemByEquipType(Equipment.EquipmentType equipmentType)
  {
    EquipmentData data = GetEquipDataByEquipmentType(equipmentType);
    return data.equipment;
  }

  public int GetTotalBonusOfType(Equipment.BonusType bonusType)
  {
    int bonus = 0;

    // Sums over every filled entry; for example, armor giving 2 and a sword giving 3 return 5.
    foreach (EquipmentData data in equipmentData)
    {
      if (data.equipment == null)
        continue;

      bonus += data.equipment.GetBonusOf(bonusType);
    }

    return bonus;
  }

  public int GetBonusOfTypeOfEquipmentType(Equipment.BonusType bonusType, Equipment.EquipmentType equipmentType)
  {
    Equipment equipment = GetItemByEquipType(equipmentType);
    // An empty slot contributes 0 rather than failing.
    return equipment == null ? 0 : equipment.GetBonusOf(bonusType);
  }

  public void DecreaseDurabilityOf(ItemContainer equippingItem, int amount)
  {
    int equippingID = equippingItem.itemID;
    // An item ID of 0 marks an empty container, so nothing changes and the panel is not refreshed.
    if (equippingID == 0)
      return;

    // Durability drops one point per unit of amount. When it falls below 1, the item is
    // unequipped, the player is told, and the loop stops even if some of amount is left; for
    // example, amount 3 at durability 2 stops after the second step.
    for (int i = 0; i < amount; i++)
    {
      equippingItem.DecreaseDurability();

      if (equippingItem.durability < 1)
      {
        // Looks up the entry by item ID, which is the first filled entry holding that item.
        UnEquip(GetEquipDataFromID(equippingID).equipment);
        if (GetComponent<Player>() != null)
        {
          Chat.StaticNewLocalText("Your " + ItemManager.GetItemNameByID(equippingID) + " broke!");
        }
        break;
      }

      // The warning can fire on every step that stays below 15, so one call may warn several
      // times.
      if (equippingID == stoneClubID && equippingItem.durability < 15)
      {
        tutorialManager.WarnDurabilityOnStoneClub();
      }
    }
    // Runs after the loop, including after a break.
    GetComponent<Inventory>().TryToUpdateSlotPanel();
  }
}
