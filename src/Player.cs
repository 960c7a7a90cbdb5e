/*
 * Runs the local player character. Start gathers references from the GAME_SCRIPTS object and its
 * own components. It then defers a rotation fix, a zero-health death check and a max-health update
 * to the end of the first frame. Each frame it refreshes the health label and moves the main
 * camera to follow the player, placed according to PerspectiveManager.newPerspective. Combat
 * helpers build attack and defense values from the Stats attack skill and PlayerEquipment bonuses,
 * and DamageAfterMath turns dealt damage into attack experience.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Player : MonoBehaviour, IAttackable
{
  public Transform spawnPoint;

  [NonSerialized]
  public bool canPickUp;

  public Color color;
  [SerializeField]
  public float stamina;
  public GameObject chat;
  public int lastMessageTime;
  public string lastMessage;

  public float VAR_X = 1f;
  public float VAR_SCALE = 1f;

  private QuestManager questManager;
  private Health health;
  private Text healthText;
  private Living living;
  private EarthMovement movement;
  private Interactable interactable;
  private SpriteRenderer sprite;
  private StatsManager stats;
  private SpriteRenderer head;
  private Text energyText;
  private float xOffset;
  private ItemSlot usingItemSlot;

  public int cursedRatsKilled;
  public Inventory inventory;
  public string nickName;

  public ItemSlot GetUsingSlot()
  {
    return usingItemSlot;
  }

  public void ResetUsingSlot()
  {
    // ResetUsingSlot does nothing when no slot is set, and it unselects the slot before forgetting
    // it.
    if (usingItemSlot == null)
    {
      return;
    }

    usingItemSlot.UnSelectThis();
    usingItemSlot = null;
  }

  public void SetUsingSlot(ItemSlot itemSlot)
  {
    usingItemSlot = itemSlot;
  }

  public void CheckForQuestAdvancement()
  {
    questManager.CheckForAdvancementAll();
  }

  void Start()
  {
    // Start needs a GameObject named GAME_SCRIPTS with QuestManager, UIManager and StatsManager,
    // plus a main camera with a Zoom component.
    questManager = GameObject.Find("GAME_SCRIPTS").GetComponent<QuestManager>();

    healthText = GameObject.Find("GAME_SCRIPTS").GetComponent<UIManager>().healthInventory.transform.Find("Text").GetComponent<Text>();

    health = GetComponent<Health>();
    stats = GameObject.Find("GAME_SCRIPTS").GetComponent<StatsManager>();
    canPickUp = true;
    sprite = GetComponent<SpriteRenderer>();
    inventory = GetComponent<Inventory>();
    nickName = "N00bie";
    Camera.main.GetComponent<Zoom>().player = gameObject;

    // These coroutines yield WaitForEndOfFrame first, so their work runs at the end of the current
    // frame rather than inside Start.
    StartCoroutine(correctRotation());
    StartCoroutine(CheckIfCheating());

    xOffset = VAR_X - 7.8f + Camera.main.orthographicSize * VAR_SCALE;

    StartCoroutine(UpdateMaxHealthTimer());
  }

  IEnumerator CheckIfCheating()
  {
    yield return new WaitForEndOfFrame();
    if (GetComponent<Health>().currentHealth == 0)
    {
      GetComponent<Living>().Die();
    }
  }

  // simplest solution to let you play with good perspective although you are playing the game with old perspective
  IEnumerator correctRotation()
  {
    yield return new WaitForEndOfFrame();
    if (PerspectiveManager.newPerspective)
    {
      transform.Rotate(new Vector3(0, 0, -90));
    }
    else
    {
      GetComponent<LivingAnimation>().animator.transform.rotation = Quaternion.Euler(0, 0, 0);
    }
  }

  IEnumerator UpdateMaxHealthTimer()
  {
    yield return new WaitForEndOfFrame();
    UpdateMaxHealth();
  }

  public void UpdateMaxHealth()
  {
    // why 9? well thats so that you are if you are attack lvl 1 with 2 health, then if you increase attack to lvl 2 then
    // you should be able to have 3 health to survive deer and balance the game :D
    health.maxHealth = 9 + GetComponent<Stats>().Attack.GetLevel();
  }

  void Update()
  {
    // Rewritten every frame as current over maximum, for example 7/10.
    healthText.text = health.currentHealth.ToString() + "/" + health.maxHealth.ToString();
    HandleCamera();
  }

  public void Cmd_ProvideNicknameToServer(string newNick)
  {
    nickName = newNick;
  }

  private void OnNickChange(string newNick)
  {
    nickName = newNick;
  }

  private void OnColorChange(Color newColor)
  {
    color = newColor;
  }

  public void Cmd_ProvideMessageToServer(string message)
  {
    lastMessage = message;
  }

  private void HandleCamera()
  {
    if (PerspectiveManager.newPerspective)
    {
      // Centres the camera horizontally on the player and 4 units below it, keeping the camera's
      // own z.
      Camera.main.transform.position = new Vector3(gameObject.transform.position.x, transform.position.y - 4, Camera.main.transform.position.z);
    }
    else
    {
      // With both VARs at 1 and an orthographic size of 5, the offset is 1 - 7.8 + 5 = -1.8, so
      // the camera sits 1.8 units left of the player.
      Camera.main.transform.position = new Vector3(gameObject.transform.position.x + (VAR_X - 7.8f + Camera.main.orthographicSize * VAR_SCALE), gameObject.transform.position.y, Camera.main.transform.position.z);
    }
  }

  public void AnimationSound(string sound)
  {
    SoundManager.PlayAudio(sound);
  }

  public void Attack()
  {
  }

  public void ChooseAttack(Transform other)
  {
  }

  public int GetMaxAttackPower()
  {
    float attackRoll = GetComponent<Stats>().Attack.level;

    // Float Random.Range includes both ends, so attack level 6 rolls between 4 and 6 and becomes 5
    // to 7 after the +1.
    attackRoll = UnityEngine.Random.Range((attackRoll / 1.5f), attackRoll) + 1;

    float slashBonus = GetComponent<PlayerEquipment>().GetTotalBonusOfType(Equipment.BonusType.SlashDamage);

    // The slash bonus summed over all equipped items is scaled to between two thirds and all of
    // itself, so a bonus of 3 rounds to 2 or 3.
    float randomSlashBonus = UnityEngine.Random.Range(slashBonus / 1.5f, slashBonus);

    int slashInt = Mathf.RoundToInt(randomSlashBonus);

    int attackInt = Mathf.RoundToInt(attackRoll);

    return attackInt + slashInt;
  }

  public int GetDefense()
  {
    return GetComponent<PlayerEquipment>().GetTotalBonusOfType(Equipment.BonusType.Defense);
  }

  public int GetMinAttackPower()
  {
    int minBonus = 0;
    float slashBonus = GetComponent<PlayerEquipment>().GetTotalBonusOfType(Equipment.BonusType.SlashDamage);
    // The 60% slash share applies only while a Primary item is equipped, but it uses the slash
    // total of every equipped item.
    if (GetComponent<PlayerEquipment>().isEquipping(Equipment.EquipmentType.Primary))
    {
      minBonus = Mathf.RoundToInt(slashBonus * 0.6f);
    }

    // Integer division: attack level 5 adds 2, so slash 5 with a Primary equipped gives 3 + 2 = 5.
    return minBonus + (GetComponent<Stats>().Attack.GetLevel() / 2);
  }

  public void DamageAfterMath(CombatEntity foe, int damage)
  {
    float xp = foe.combatLevel * 0.4f * damage;
    // Varies by 10% either way and is truncated: combat level 5 and damage 3 give 6, drawn from
    // 5.4 to 6.6 and added as 5 or 6.
    float randomXP = UnityEngine.Random.Range(xp - xp/10, xp + xp/10);
    GetComponent<Stats>().Attack.IncreaseExperience((int)randomXP);
    if (damage > 0)
    {
      // NoShake turns shaking off after 0.15 seconds and also zeroes the camera rotation.
      Camera.main.GetComponent<CameraShake>().isShaking = true;
      StartCoroutine(NoShake());
    }
  }

  IEnumerator NoShake()
  {
    yield return new WaitForSeconds(0.15f);
    Camera.main.GetComponent<CameraShake>().isShaking = false;
    Camera.main.transform.rotation = Quaternion.Euler(0, 0, 0);
  }
}
