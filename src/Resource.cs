/*
 * Makes an object harvestable by adding Collect and Peek actions to its Interactable. Each Collect
 * checks skill level, equipped tool and bait, waits the actor's gathering speed, then lands a hit.
 * A hit removes health based on tool bonus and skill level, then either starts another Collect or
 * breaks the resource. Breaking grants experience, drops an item, consumes bait, and either
 * destroys the object through its Spawnable or shows a dead sprite and restores it after
 * regenTime. hasBeenUsed blocks collection from the break until regeneration.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Resource : MonoBehaviour
{
    private Animation deathAnimation;

    [Tooltip("Kind of the same as above")]
    public Equipment.BonusType bonusType;

    [Tooltip("Fish, Mine, Cut down... etc...")]
    public string actionName = "Collect";

    [Tooltip("Whether or not there is a specific required item to have in order to collect")]
    public bool requireItem;

    [Tooltip("What kind of equipment needs to be wielded for this to be collected?")]
    public Equipment.ResourceCollecting resourceType;
    
    [Tooltip("Name of the specific required item")]
    public string requireItemName = string.Empty;
    
    [Tooltip("E.g: You need a [item-name] to [action verb].")]
    public string actionVerb = "collect this resource";
        
    [Tooltip("Is the item directly added to inventory? If false, the item is dropped on the ground.")]
    public bool directlyToInventory;

    [Tooltip("Name of skill required to collect this resource.")]
    public string skillName;

    [Tooltip("Level requirement of the specified skill")]
    public int levelRequirement = 1;

    [Tooltip("How hard is it to collect?")]
    public int health;
    /// <summary>
    /// Captured from health at Start and restored by Regenerate.
    /// </summary>
    private int maxHealth;

    public bool regenerate;
    public float regenTime = 10f;
    public int expReward;
    public AudioClip hurtSound, deathSound;
    public Sprite deadResource;
    public List<Sprite> randomSprites = new List<Sprite>();
    /// <summary>
    /// The sprite in use after the random pick; Regenerate puts it back.
    /// </summary>
    private Sprite defaultSprite;

    private Living livingPlayer;
    private Inventory playerInventory;
    private Stats playerStats;

    private bool hasBeenUsed;
    private Spawnable spawnable;
    private Interactable interactable;

    public GameObject bait;
    public GameObject extraDrop;
    public int collectPriority = 20;

    private void Awake()
    {
        ResourceAwake();
    }

    protected void ResourceAwake() {
        
        deathAnimation = GetComponent<Animation>();
        interactable = GetComponent<Interactable>();
        spawnable = GetComponent<Spawnable>();
        // Needs an Interactable on the same object. Collect is registered under actionName with
        // collectPriority.
        interactable.actions.Add(new Action(actionName, Collect, collectPriority, false));
        
    }

    private void Start() {
        maxHealth = health;
        // if it's not a tree
        if (GetComponent<ResourceTree>() == null) {
            interactable.SetMiniMapIcon(GameObject.Find("GAME_SCRIPTS").GetComponent<MinimapManager>().resourceIcon);
        }

        // Peek has priority 2 and is marked direct.
        Action peekAction = new Action("Peek", Peek, 2);
        peekAction.SetDirect(true);
        interactable.actions.Add(peekAction);

        if (randomSprites.Count > 0)
        {
            // Integer Random.Range excludes its upper bound, so the index runs from 0 to Count-1.
            int rand = Random.Range(0, randomSprites.Count);
            if (rand <= randomSprites.Count)
            {
                GetComponent<SpriteRenderer>().sprite = randomSprites[rand];
            }
        }

        // Read after the random pick, so regeneration restores the chosen variant.
        defaultSprite = GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// Fades the sprite and untags the object. ResetAlpha restores both ten seconds later.
    /// </summary>
    private void Peek(Actor actionTaker) {
        GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 0.5f);
        gameObject.tag = "Untagged";
        StartCoroutine(ResetAlpha());
    }

    private IEnumerator ResetAlpha() {
        yield return new WaitForSeconds(10f);
        GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 1f);
        gameObject.tag = "Interactable";
    }

    /// <summary>
    /// Runs once per hit. willingToCollect gates entry and is cleared at once, with
    /// RechargeCollectMethod handling its return. Skill, tool and bait are checked in that order,
    /// and each failure clears the target and prints an error. CollectAction calls back here while
    /// health remains, which forms the hit loop.
    /// </summary>
    public void Collect(Actor actionTaker)
    {
        PlayerEquipment equipment = actionTaker.GetComponent<PlayerEquipment>();

        if (!actionTaker.willingToCollect)
        {
            return;
        }
        actionTaker.willingToCollect = false;
        actionTaker.RechargeCollectMethod();
        
        playerStats = actionTaker.GetComponent<Stats>();
        playerInventory = actionTaker.GetComponent<Inventory>();
        livingPlayer = actionTaker.GetComponent<Living>();

        actionTaker.GetComponent<LivingAnimation>().RotateTowards(transform.position);

        // A broken, regenerating resource ignores collection until Regenerate clears hasBeenUsed.
        if (hasBeenUsed) {
            return;
        }

        if (playerStats != null) {
            Skill skill = playerStats.GetSkillByName(skillName);

            if (skill.level < levelRequirement) {
                actionTaker.ResetTargetInteractable();
                Chat.StaticNewLocalError("You need a " + skill.GetTitle() + " level of " + levelRequirement + " to " + actionVerb);
                return;
            }
        }

        // The tool check applies only when requireItem is set.
        if (!equipment.IsEquipping(Equipment.EquipmentType.Primary, resourceType) && requireItem) {
            actionTaker.ResetTargetInteractable();
            Chat.StaticNewLocalError("You need to be equipping a " + requireItemName + " to " + actionVerb + ".");
            return;
        }

        if (bait != null && !playerInventory.HasItem(bait.GetComponent<Item>().ID)) {
            actionTaker.ResetTargetInteractable();
            Chat.StaticNewLocalError("You need " + bait.GetComponent<Item>().itemName.ToLower() + " to " + actionVerb + ".");
            return;
        }

        if (health > 0) {
            StartCoroutine(WaitALittle(actionTaker));
            actionTaker.GetComponent<LivingAnimation>().CmdMine();
        }
    }

    private void Break(Actor actor) {

        if (actor.GetComponent<Player>() != null) {
            Skill skill = playerStats.GetSkillByName(skillName);
            // The reward varies by about ten percent below expReward. For example, 50 gives
            // integer Random.Range(45, 55), so 45 to 54. With expReward 5, 5/10 is 0, so the
            // reward is exactly 5.
            int reward = Random.Range(expReward - (expReward / 10), expReward + (expReward / 10));
            skill.IncreaseExperience(reward);
        }
        
        SoundManager.Play3DSound(deathSound, gameObject);
        hasBeenUsed = true;

        // Without regeneration, the spawner is activated and DestroyTimer destroys the object.
        // With it, the dead sprite shows, child sprites hide, and Regenerate is scheduled.
        if (!regenerate) {
            spawnable.ActivateSpawner();
        }
        else {
            GetComponent<SpriteRenderer>().sprite = deadResource;
            foreach (SpriteRenderer spriteRend in GetComponentsInChildren<SpriteRenderer>()) {
                if (spriteRend.gameObject == gameObject)
                    continue;
                spriteRend.gameObject.SetActive(false);
            }
            StartCoroutine(Regenerate());
        }

        // Bait is taken once per break, not per hit.
        if(bait != null) {
            playerInventory.RemoveItemByID(bait.GetComponent<Item>().ID);
        }

        DestroyThis();
    }

    /// <summary>
    /// Undoes what Break and DestroyThis turned off: interaction, child sprites, tag, sprite,
    /// health and hasBeenUsed.
    /// </summary>
    private IEnumerator Regenerate() {
        yield return new WaitForSeconds(regenTime);
        GetComponent<Interactable>().enabled = true;
        foreach (SpriteRenderer spriteRend in GetComponentsInChildren<SpriteRenderer>(true)) {
            spriteRend.gameObject.SetActive(true);
        }
        gameObject.tag = "Interactable";
        GetComponent<SpriteRenderer>().sprite = defaultSprite;
        health = maxHealth;
        hasBeenUsed = false;
    }

    private void DestroyThis() {
        GetComponent<Interactable>().enabled = false;
        gameObject.tag = "Untagged";
        DestroyTimer();
    }

    /// <summary>
    /// extraDrop always goes to the inventory. The random drop is spawned by the player or added to
    /// the inventory, depending on directlyToInventory.
    /// </summary>
    private void DestroyTimer() {
        ResourceDrop resourceDrop = GetComponent<ResourceDrop>();
        GameObject item = resourceDrop.GetRandomItem();

        if (extraDrop != null) {
            playerInventory.AddItemByGameObject(extraDrop);
        }

        if (!directlyToInventory) {
            livingPlayer.SpawnItem(item.GetComponent<Item>().ID);
        }
        else {
            playerInventory.AddItemByGameObject(item);
        }


        if (!regenerate) {
            Destroy(gameObject);
        }
    }

    private void CollectAction(Actor actionTaker) {
        // Ignores the hit if the actor changed target during the wait.
        if (actionTaker.targetInteractable != transform)
        {
            return;
        }

        SoundManager.PlaySound(hurtSound);
        FlashRed();

        if (GetComponent<ResourceTree>() != null) {
            ResourceTree tree = GetComponent<ResourceTree>();
            // The loop ends only when the list is empty, so each SearchForTreeFunction call has to
            // take its bird off the list.
            while (tree.birdsSittingOnTree.Count != 0) {
                tree.birdsSittingOnTree[0].SearchForTreeFunction();
            }
        }

        // Actors without a Player component contribute -5 hits from skill.
        float skillStrength = -5;
        if (actionTaker.GetComponent<Player>() != null) {
            Skill skill = playerStats.GetSkillByName(skillName);
            skillStrength = skill.level;
            // For example, level 30 gives a float between 10 and 30.
            skillStrength = Random.Range(skillStrength / 3, skillStrength);
        }

        PlayerEquipment equipment = actionTaker.GetComponent<PlayerEquipment>();
        ItemContainer itemContainer = equipment.GetEquippingItemContainer(Equipment.EquipmentType.Primary);

        if (itemContainer == null) {
            return;
        }

        float resourceEquippingStrength = equipment.GetTotalBonusOfType(bonusType);
        // For example, a tool bonus of 6 gives 4 to 6. Rounded to 5 and added to a skill roll of
        // 18, that makes 23 hits.
        resourceEquippingStrength = Random.Range(resourceEquippingStrength / 1.5f, resourceEquippingStrength);

        int toolHits = Mathf.RoundToInt(resourceEquippingStrength);
        int skillHits = Mathf.RoundToInt(skillStrength);

        // Each hit removes one health and one point of durability, but only while health is above
        // 0. So durability loss never exceeds the health that was left.
        for (int i = 0, hitCount = toolHits + skillHits; i < hitCount; i++) {
            if (health > 0) {
                health--;
                equipment.DecreaseDurabilityOf(itemContainer, 1);
            }
        }
        

        if (expReward < 1) {
            expReward = 1;
        }

        // Remaining health starts another Collect round, which rechecks skill, tool and bait; zero
        // health breaks the resource.
        if (health > 0) {
            Collect(actionTaker);
        }
        else {
            Break(actionTaker);
        }
    }

    private IEnumerator WaitALittle(Actor actionTaker)
    {
        yield return new WaitForSeconds(actionTaker.GetComponent<Living>().resourceGatheringSpeed);
        CollectAction(actionTaker);
    }

    private void FlashRed()
    {
        // Sets every child renderer red. FadeToNormal then raises green and blue by 0.1 every 0.05
        // s until blue reaches 1, about ten steps.
        SpriteRenderer[] spriteRends = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer spriteRend in spriteRends)
        {
            spriteRend.material.SetColor("_Color", Color.red);
            StartCoroutine(FadeToNormal(spriteRend));
        }
    }

    private IEnumerator FadeToNormal(SpriteRenderer renderer)
    {
        yield return new WaitForSeconds(0.05f);
        Color newColor = new Color(renderer.material.color.r, renderer.material.color.g + 0.1f, renderer.material.color.b + 0.1f, 1f);
        renderer.material.SetColor("_Color", newColor);

        if (renderer.material.color.b < 1f)
        {
            StartCoroutine(FadeToNormal(renderer));
        }
    }
}
