/*
 * Builds the whole example scene in code on each call to Build: it seeds Random, registers the
 * scene list, makes House_1 active, creates an inactive Prefabs holder, makes every item prefab,
 * then builds the scene's root objects and finally activates each root in the order it was made.
 * Go is the one constructor underneath: an object without a parent is recorded as a root and left
 * inactive, so every component gets its fields set before any of them becomes active. Helpers
 * build on each other, Thing for interactable objects, Gatherable and Station for what they do,
 * UI, Label, Btn and Panel for the Canvas. BuildScene runs after MakeItems because it looks items
 * up by name, and it ends by calling BuildManagers with the player prefab and quest tasks it made.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Slot = Equipment.EquipmentType;
using Bonus = Equipment.BonusType;

/// <summary>
/// The example scene "House_1", built in code as the stand-in for the scene Unity would load: item
/// and creature prefabs under an inactive holder (registered in Resources), then the scene's root
/// objects, built inactive with their fields set and activated together. Every thing gets a blank
/// sprite named after it. Call after Engine.Reset().
/// </summary>
public static class ExampleWorld
{
    /// <summary>
    /// Made active in Build; ProgressManager also gets it as its sceneKey.
    /// </summary>
    public const string SceneName = "House_1";
    /// <summary>
    /// Random.InitState(Seed) makes Unity's random sequence start the same way on every build.
    /// </summary>
    public const int Seed = 1;
    /// <summary>Scene names by build index (MenuButtons loads 0 and 1).</summary>
    public static readonly string[] BuildScenes = { "Day", "Night", "House_1", "Forest", "MainMenu" };

    /// <summary>Item prefabs by ID.</summary>
    public static readonly SortedDictionary<int, Item> Items = new SortedDictionary<int, Item>();

    /// <summary>
    /// Parent of every prefab. Being inactive keeps the prefabs inactive in the hierarchy, while
    /// clones made by Place under active parents are active.
    /// </summary>
    static Transform prefabs;
    /// <summary>
    /// Scene roots in creation order; cleared at the start of Build and activated at its end.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    public static void Build()
    {
        // Seeding comes first so anything random during building is repeatable.
        Random.InitState(Seed);
        SceneManager.buildScenes.AddRange(BuildScenes);
        SceneManager.SetActiveScene(SceneName);
        roots.Clear();
        // Both lists are cleared so a second build does not keep the first build's roots or items.
        Items.Clear();
        prefabs = new GameObject("Prefabs").transform;
        // The holder is deactivated before any prefab is put under it.
        prefabs.gameObject.SetActive(false);

        // Items must exist before BuildScene, which looks them up with ItemPrefab.
        MakeItems();
        BuildScene();
        // Roots are activated only now, after every field on every object has been set.
        foreach (GameObject root in roots) root.SetActive(true);
    }

    // ---- helpers ----

    /// <summary>A new object under parent; without a parent a scene root, built inactive.</summary>
    static GameObject Go(string name, Transform parent, float x = 0, float y = 0, string tag = null)
    {
        // A root is deactivated at once and recorded for activation at the end of Build.
        GameObject go = new GameObject(name);
        if (parent == null) { go.SetActive(false); roots.Add(go); }
        else go.transform.SetParent(parent, false);
        // For a root the local position is its world position.
        go.transform.localPosition = new Vector3(x, y, 0);
        if (tag != null) go.tag = tag;
        return go;
    }

    static Transform T(GameObject go) => go.transform;

    /// <summary>
    /// A sprite that carries only a name, which is what Show prints for hair and beard.
    /// </summary>
    static Sprite NewSprite(string name) => new Sprite { name = name };

    static SpriteRenderer Draw(GameObject go, string sprite = null, int order = 0)
    {
        SpriteRenderer r = go.AddComponent<SpriteRenderer>();
        // Without an explicit sprite name the sprite takes the object's name.
        r.sprite = NewSprite(sprite ?? go.name);
        r.sortingOrder = order;
        return r;
    }

    /// <summary>Sets a field by name, private [SerializeField] ones too, as the Inspector would.</summary>
    static void Set(object target, string field, object value)
    {
        // Finds public and private instance fields, the way the Inspector sets serialized ones.
        FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // Enum fields accept an int, converted with Enum.ToObject, so Set(food, "healingType", 1)
        // stores the member whose value is 1. A wrong field name leaves f null and this line
        // throws NullReferenceException.
        f.SetValue(target, f.FieldType.IsEnum ? System.Enum.ToObject(f.FieldType, value) : value);
    }

    static GameObject Place(GameObject prefab, Transform parent, float x, float y)
    {
        // Instantiate names the clone with "(Clone)" added; the next line gives it back the
        // prefab's name so lookups by name and Interactable titles match.
        GameObject go = Object.Instantiate(prefab, parent);
        go.name = prefab.name;
        // The position is set in world space after parenting.
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Made under the inactive holder, so prefabs stay inactive.
    /// </summary>
    static GameObject Prefab(string name) => Go(name, prefabs);

    /// <summary>
    /// Items are searched in ID order because Items is sorted; the first exact name wins, and an
    /// unknown name throws InvalidOperationException.
    /// </summary>
    static GameObject ItemPrefab(string name) => Items.Values.First(i => i.itemName == name).gameObject;

    // ---- items ----

    static T MakeItem<T>(int id, string name, int stack, string description) where T : Item
    {
        // Every item gets its own prefab object with a sprite named after the item.
        GameObject go = Prefab(name);
        Draw(go);
        T item = go.AddComponent<T>();
        item.ID = id;
        item.itemName = name;
        item.maxStackQuantity = stack;
        item.description = description;
        // Registered under "Prefabs/Items/" and the name, for example "Prefabs/Items/Stone", so
        // Resources lookups by that path return this prefab.
        Resources.Register("Prefabs/Items/" + name, go);
        // A repeated ID overwrites the earlier entry.
        Items[id] = item;
        return item;
    }

    static Item Plain(int id, string name, int stack, string description) => MakeItem<Item>(id, name, stack, description);

    /// <summary>
    /// Equipment never stacks; requirement and collecting lists start empty so callers can add to
    /// them, and each (type, amount) pair becomes one EquipmentBonus.
    /// </summary>
    static T Gear<T>(int id, string name, Slot slot, int durability, string description, params (Bonus type, int amount)[] bonuses) where T : Equipment
    {
        T gear = MakeItem<T>(id, name, 1, description);
        gear.equipmentType = slot;
        gear.durability = durability;
        gear.requirements = new List<Equipment.EquipmentRequirement>();
        gear.collectableList = new List<Equipment.ResourceCollecting>();
        gear.bonuses = bonuses.Select(b => new Equipment.EquipmentBonus { type = b.type, amount = b.amount }).ToList();
        return gear;
    }

    /// <summary>
    /// Non-generic form for equipment with no component of its own.
    /// </summary>
    static Equipment Gear(int id, string name, Slot slot, int durability, string description, params (Bonus, int)[] bonuses) =>
        Gear<Equipment>(id, name, slot, durability, description, bonuses);

    /// <summary>
    /// Food stacks to 10.
    /// </summary>
    static HealingItem Food(int id, string name, int heal, string description, Item returned = null)
    {
        HealingItem food = MakeItem<HealingItem>(id, name, 10, description);
        Set(food, "healPower", heal);
        Set(food, "healingType", returned == null ? 0 : 1); // food: Eat, potion: Drink
        // Only items that leave something behind, such as a potion leaving a vial, get a return
        // object.
        if (returned != null) Set(food, "returnObject", returned.gameObject);
        return food;
    }

    static void MakeItems()
    {
        // IDs run from 0 without gaps here; the loop below fills 33 to 40.
        Plain(0, "Nothing", 1, "");
        Plain(1, "Stone", 10, "A small, sharp stone.");
        Plain(2, "Stick", 10, "A dry stick.");
        // Woodcutting 8 and the Woodcutting collecting type are what let the club serve as the
        // tool for trees.
        Equipment club = Gear(3, "Stone club", Slot.Primary, 40, "A stone tied to a stick; it cuts trees, too.", (Bonus.Woodcutting, 8), (Bonus.SlashDamage, 1));
        club.collectableList.Add(Equipment.ResourceCollecting.Woodcutting);
        Plain(4, "Coins", 100, "Shiny coins.");
        Plain(5, "Bucket", 1, "An empty bucket.");
        Plain(6, "Crushed feather", 10, "Feathers, crushed.");
        Gear<Shovel>(7, "Shovel", Slot.Primary, 50, "Digs the ground into a bucket.");
        Plain(8, "Bucket of dirt", 1, "A bucket full of dirt.");
        Plain(9, "Bucket of sand", 1, "A bucket full of sand.");
        // The fuel value matters because the fireplace uses Logs as its fuel object.
        Plain(10, "Logs", 10, "Logs for a fire.").gameObject.AddComponent<FireplaceFuel>().fuel = 50;
        Plain(11, "Tinderbox", 1, "Use it on logs to make a fire.");
        Plain(12, "Fishing bait", 20, "Worms.");
        // The collecting types added here and on the pickaxe tie each tool to its kind of
        // resource.
        Gear(13, "Fishing rod", Slot.Primary, 50, "For fishing.", (Bonus.Fishing, 2)).collectableList.Add(Equipment.ResourceCollecting.Fishing);
        Gear(14, "Pickaxe", Slot.Primary, 50, "For mining.", (Bonus.Mining, 4)).collectableList.Add(Equipment.ResourceCollecting.Mining);
        Plain(15, "Copper ore", 10, "Smelt it in the furnace.");
        Plain(16, "Iron ore", 10, "Smelt it in the furnace.");
        Plain(17, "Copper bar", 10, "Smith it on the anvil.");
        Plain(18, "Iron bar", 10, "Smith it on the anvil.");
        Equipment dagger = Gear(19, "Copper dagger", Slot.Primary, 60, "A sharp dagger.", (Bonus.SlashDamage, 3));
        // A stab weapon that needs attack level 3 to wear.
        dagger.attackMode = Equipment.AttackMode.Stab;
        dagger.requirements.Add(new Equipment.EquipmentRequirement { type = Skill.Type.Attack, level = 3 });
        // The helmet also needs attack level 5.
        Gear(20, "Iron helmet", Slot.Helm, 100, "A sturdy helmet.", (Bonus.Defense, 2))
            .requirements.Add(new Equipment.EquipmentRequirement { type = Skill.Type.Attack, level = 5 });
        Plain(21, "Raw fish", 10, "Cook it on a fire.");
        Food(22, "Cooked fish", 3, "A tasty fish.");
        Plain(23, "Burnt fish", 10, "Oops.");
        Plain(24, "Raw beef", 10, "Cook it on a fire.");
        Food(25, "Cooked beef", 4, "A juicy steak.");
        Plain(26, "Burnt beef", 10, "Oops.");
        Food(27, "Berries", 1, "Sweet berries.");
        Food(28, "Mushroom", 2, "A brown mushroom.");
        // The same vial prefab is returned by the healing, speed and strength potions.
        Item vial = Plain(29, "Empty vial", 10, "An empty vial.");
        Food(30, "Healing potion", 5, "Heals 5.", vial);
        MakePotion(31, "Speed potion", "Makes you faster for a while.", Prefab("Speed effect").AddComponent<SpeedEffect>(), vial);
        MakePotion(32, "Strength potion", "Makes you stronger for a while.", Prefab("Strength effect").AddComponent<StrengthEffect>(), vial);
        string[] kinds = { "Poison", "Ice", "Curse", "Storm" };
        // Kind i gets orb ID 33 + i and wand ID 37 + i: Poison has orb 33 and wand 37, Storm has
        // orb 36 and wand 40.
        for (int i = 0; i < kinds.Length; i++)
        {
            OrbItem orb = MakeItem<OrbItem>(33 + i, kinds[i] + " orb", 50, "Cast it with a " + kinds[i].ToLower() + " wand.");
            orb.missile = MakeMissile(kinds[i]);
            // The Storm orb needs magic level 2, the others level 1.
            orb.magicLevelRequriement = kinds[i] == "Storm" ? 2 : 1;
            Equipment wand = Gear(37 + i, kinds[i] + " wand", Slot.Primary, 100, "Casts " + kinds[i].ToLower() + " orbs.", (Bonus.Magic, 1));
            // Each wand points at its own orb prefab, which in turn carries its missile prefab.
            wand.gameObject.AddComponent<Wand>().missileItem = orb.gameObject;
        }
    }

    /// <summary>
    /// A stack-of-1 Item with a Potion component added; the effect prefab is what the potion
    /// applies and the vial what it leaves behind.
    /// </summary>
    static void MakePotion(int id, string name, string description, Effect effect, Item vial)
    {
        Potion potion = MakeItem<Item>(id, name, 1, description).gameObject.AddComponent<Potion>();
        potion.effect = effect.gameObject;
        potion.returnObject = vial.gameObject;
    }

    static GameObject MakeMissile(string kind)
    {
        // The missile's sprite sits on a child named "Sprite", with the sprite named after the
        // missile.
        GameObject missile = Prefab(kind + " missile");
        Draw(Go("Sprite", T(missile)), kind + " missile");
        Orb orb = missile.AddComponent<Orb>();
        orb.accuarcy = 1;
        orb.maxDamage = 3;
        // Exactly one of these flags is set for each of the four kinds.
        orb.poison = kind == "Poison";
        orb.ice = kind == "Ice";
        orb.curse = kind == "Curse";
        orb.AOE = kind == "Storm";
        return missile;
    }

    // ---- creatures ----

    /// <summary>What every walking creature has: sprite, animator, sorting, movement and a body.</summary>
    static GameObject Creature(string name, Transform parent, float x, float y, float speed, int health, bool interactable = true)
    {
        // Every creature is tagged Interactable whether or not it gets an Interactable component.
        GameObject go = Go(name, parent, x, y, "Interactable");
        Draw(go);
        go.AddComponent<Animator>();
        go.AddComponent<PositionSorting>();
        go.AddComponent<LivingAnimation>();
        go.AddComponent<EarthMovement>().baseSpeed = speed;
        go.AddComponent<Living>();
        go.AddComponent<Health>().maxHealth = health;
        // The player is built with interactable false and so has no Interactable, which also keeps
        // it out of Show's creature list.
        if (interactable) go.AddComponent<Interactable>().title = name;
        return go;
    }

    static NPC Wanders(GameObject go, float range)
    {
        NPC npc = go.AddComponent<NPC>();
        // The wander area is centred on the position at the time of the call, so it must come
        // after the creature is placed.
        npc.walkRangePos = go.transform.position;
        npc.walkRangeX = npc.walkRangeY = range;
        return npc;
    }

    static void Fighter(GameObject go, int level, int min, int max, int defense, string loot)
    {
        // Combat level, attack range from min to max, defense, and one guaranteed drop.
        go.AddComponent<CombatEntity>().combatLevel = level;
        Enemy enemy = go.AddComponent<Enemy>();
        enemy.minAttack = min;
        enemy.maxAttack = max;
        enemy.defense = defense;
        Drops(go, loot);
    }

    /// <summary>
    /// Replaces any earlier drop list with a single entry at chance 100 for the named item.
    /// </summary>
    static void Drops(GameObject go, string item) =>
        go.AddComponent<ResourceDrop>().items = new[] { new ResourceDrop.ResourceItem { item = ItemPrefab(item), chance = 100 } };

    /// <summary>Equipment slots with a sprite child each; the helm hides the hair.</summary>
    static void Equips(GameObject go)
    {
        // Find returns null on a creature without a Hair child, such as the villager, so its helm
        // hides nothing.
        Transform hair = T(go).Find("Hair");
        go.AddComponent<PlayerEquipment>().equipmentData = System.Enum.GetValues(typeof(Slot)).Cast<Slot>().Select(slot =>
        {
            GameObject worn = Go(slot.ToString(), T(go));
            worn.AddComponent<SpriteRenderer>();
            // Only the helm slot hides something, the hair; every other slot hides nothing.
            return new PlayerEquipment.EquipmentData { equipmentType = slot, equipmentTransform = T(worn), hideTransform = slot == Slot.Helm ? hair : null };
        }).ToArray();
    }

    static GameObject MakePlayer(Transform spawn)
    {
        // The player is a prefab under the holder, placed at the spawn point, with speed 4 and 10
        // health.
        GameObject player = Creature("Player", prefabs, spawn.position.x, spawn.position.y, 4, 10, false);
        player.tag = "Player";
        // "Hair 1" and "Beard 1" are the first of the sprites CharacterCustomizing offers.
        Draw(Go("Hair", T(player)), "Hair 1");
        Draw(Go("Beard", T(player)), "Beard 1");
        Equips(player);
        player.AddComponent<Actor>();
        player.AddComponent<Stats>();
        Inventory inventory = player.AddComponent<Inventory>();
        // This must match the Canvas path of the player's slot panel built in BuildManagers.
        inventory.slotPath = "Canvas/Inventory Panel/Inventory Slots";
        inventory.initializeSlotsOnStart = true;
        GameObject splash = Prefab("Splash");
        Draw(splash);
        // Each splash clone removes itself after half a second.
        splash.AddComponent<SelfDestruct>().time = 0.5f;
        PlayerInput input = player.AddComponent<PlayerInput>();
        input.splash = splash;
        input.customSkin = new GUISkin { name = "Menu skin" };
        player.AddComponent<Player>().spawnPoint = spawn;
        player.AddComponent<CombatEntity>();
        // Three strikes by name, with the delay before damage lands and the time before the strike
        // can be used again.
        player.AddComponent<PlayerStrikes>().strikes = new[]
        {
            new PlayerStrikes.Strike { name = "Punch", dealDamageDelay = 0.3f, rechargeTime = 1.5f, damageMultiplier = 1 },
            new PlayerStrikes.Strike { name = "Stab", dealDamageDelay = 0.2f, rechargeTime = 1.2f, damageMultiplier = 1 },
            new PlayerStrikes.Strike { name = "Mine", dealDamageDelay = 0.4f, rechargeTime = 1.8f, damageMultiplier = 1 },
        };
        player.AddComponent<EffectAbilities>();
        return player;
    }

    // ---- things in the world ----

    static GameObject Thing(string name, Transform parent, float x, float y, int id = 0, float reach = 1.2f)
    {
        // Description is "A " plus the lowercased name, so "Copper rock" reads "A copper rock.";
        // ID defaults to 0 and reach to 1.2 units.
        GameObject go = Go(name, parent, x, y, "Interactable");
        Draw(go);
        Interactable interactable = go.AddComponent<Interactable>();
        interactable.title = name;
        interactable.description = "A " + name.ToLowerInvariant() + ".";
        interactable.ID = id;
        interactable.interactRadius = reach;
        return go;
    }

    /// <summary>A regrowing resource of that skill, needing the tool of the same name (Mining, Woodcutting, Fishing).</summary>
    static Resource Gatherable(GameObject go, string skill, string action, string toolName, string verb, int level, int health, int exp, string drop)
    {
        // Resources default to 10 seconds to regrow and a spent sprite named after the object with
        // " (spent)".
        Resource resource = go.AddComponent<Resource>();
        resource.skillName = skill;
        resource.actionName = action;
        // The skill string is parsed into both enums, so it must name a member of each, such as
        // "Mining"; any other string throws.
        resource.resourceType = (Equipment.ResourceCollecting)System.Enum.Parse(typeof(Equipment.ResourceCollecting), skill);
        resource.bonusType = (Bonus)System.Enum.Parse(typeof(Bonus), skill);
        resource.requireItem = true;
        resource.requireItemName = toolName;
        resource.actionVerb = verb;
        resource.levelRequirement = level;
        resource.health = health;
        resource.expReward = exp;
        resource.regenerate = true;
        resource.regenTime = 10;
        resource.deadResource = NewSprite(go.name + " (spent)");
        Drops(go, drop);
        return resource;
    }

    /// <summary>A resource prefab (registered for the level-up unlock messages) and one placed in the world.</summary>
    static GameObject PlaceResource(GameObject prefab, string folder, Transform parent, float x, float y)
    {
        // Registered under "Prefabs/" plus folder and name, for example "Prefabs/Ores/Copper
        // rock", then one copy is placed.
        Resources.Register("Prefabs/" + folder + "/" + prefab.name, prefab);
        return Place(prefab, parent, x, y);
    }

    static GameObject Ground(string name, Transform parent, float x, float y, float w, float h, int order, float speed, string extract)
    {
        // Tagged Walkable and scaled to w by h, so the BoxCollider2D covers the whole area.
        GameObject go = Go(name, parent, x, y, "Walkable");
        go.transform.localScale = new Vector3(w, h, 1);
        Draw(go, name, order);
        go.AddComponent<BoxCollider2D>();
        Interactable interactable = go.AddComponent<Interactable>();
        interactable.title = name;
        // Ground can be targeted but not examined or combined with items.
        interactable.canExamine = false;
        interactable.combineable = false;
        go.AddComponent<Ground>().speedMultiplier = speed;
        // The drop is what the ground yields when dug, such as a bucket of dirt from grass.
        Drops(go, extract);
        return go;
    }

    static SpawnPoint Spawner(GameObject thing, Transform parent, float x, float y, bool random = false, float range = 1)
    {
        // The spawn point is named after what it spawns, and range applies to both x and y.
        SpawnPoint point = Go("Spawn point: " + thing.name, parent, x, y).AddComponent<SpawnPoint>();
        point.item = thing;
        point.randomLocation = random;
        point.xRange = point.yRange = range;
        return point;
    }

    /// <summary>An item lying at (x, y): its spawn point stands one unit above (it spawns one below itself).</summary>
    static void ItemAt(string item, Transform parent, float x, float y) => Spawner(ItemPrefab(item), parent, x, y + 1);

    static Recipe MakeRecipe(Transform parent, string item1, string item2, GameObject result, Recipe.resultType resultType, Recipe.craftingResult keep)
    {
        // Named after its two items, as "Stone + Stick", and usable in either order.
        Recipe recipe = Go(item1 + " + " + item2, parent).AddComponent<Recipe>();
        recipe.item_1 = ItemPrefab(item1);
        recipe.item_2 = ItemPrefab(item2);
        recipe.result_item = result;
        recipe.result = resultType;
        recipe.recipeResult = keep;
        recipe.recipeDirection = Recipe.craftingDirection.both_ways;
        recipe.additionalResultItems = new List<GameObject>();
        return recipe;
    }

    static Transform RecipeList(string name)
    {
        // A scene root whose name stations use as their recipeListName, so the two must match
        // exactly.
        GameObject list = Go(name, null);
        list.AddComponent<CraftingParent>().craftingCategories.Add(new CraftingParent.CraftingCategory { icon = NewSprite(name) });
        return T(list);
    }

    static void StationRecipe(Transform list, string result, int level, int exp, string failed, params (string item, int amount)[] ingredients)
    {
        // Each recipe object is named after its result; the failure item stays null when none is
        // given, as for the furnace and anvil.
        CraftingStationRecipe recipe = Go(result, list).AddComponent<CraftingStationRecipe>();
        recipe.result = ItemPrefab(result);
        recipe.requirementLevel = level;
        recipe.skillExperience = exp;
        recipe.failed = failed == null ? null : ItemPrefab(failed);
        recipe.ingredientList = ingredients.Select(i => new CraftingStationRecipe.Ingredient { recipe = ItemPrefab(i.item), amount = i.amount }).ToList();
    }

    static T Station<T>(GameObject go, string list, string skill, string action) where T : NewCraftingStation
    {
        T station = go.AddComponent<T>();
        station.recipeListName = list;
        station.skillName = skill;
        station.actionName = action;
        return station;
    }

    static Quest MakeQuest(Transform parent, string title, string reward, int amount)
    {
        // Each quest rewards a single item stack.
        Quest quest = Go(title, parent).AddComponent<Quest>();
        quest.title = title;
        quest.reward = new QuestReward { itemRewards = new List<ItemRequirement> { new ItemRequirement { item = ItemPrefab(reward), amount = amount } } };
        return quest;
    }

    /// <summary>A task done by a dialog of that name, a recipe (manual), held items or finished quests.</summary>
    static QuestTask Task(Quest quest, string text, string dialog = null, string item = null, Quest finished = null)
    {
        // Tasks are children of their quest object, in the order they are made.
        QuestTask task = Go(text, T(quest.gameObject)).AddComponent<QuestTask>();
        task.text = text;
        // A task with no dialog gets an empty trigger id.
        task.trigger = new QuestAction { id = dialog ?? "" };
        // Tasks that check neither items nor finished quests, such as the dialog task and the club
        // task, are triggered by other code.
        task.manuallyTriggered = item == null && finished == null;
        // Both requirement lists always exist, even when empty.
        task.requirement = new QuestTaskRequirement { itemsInInventory = new List<ItemRequirement>(), questsFinished = new List<Transform>() };
        if (item != null) task.requirement.itemsInInventory.Add(new ItemRequirement { item = ItemPrefab(item), amount = 1 });
        if (finished != null) task.requirement.questsFinished.Add(T(finished.gameObject));
        return task;
    }

    // ---- UI ----

    static GameObject UI(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        // The RectTransform position replaces the zero position Go gave.
        GameObject go = Go(name, parent);
        go.AddComponent<RectTransform>().localPosition = new Vector3(x, y, 0);
        // Unlike Go, this hides a child too, not only a root.
        if (!active) go.SetActive(false);
        return go;
    }

    static Text Label(Transform parent, string name, string text = "")
    {
        Text label = UI(name, parent).AddComponent<Text>();
        label.text = text;
        // Each label gets its own material.
        label.material = new Material();
        return label;
    }

    /// <summary>
    /// A button with an Image and a "Text" child showing its name, so ClickUI can find it by
    /// either.
    /// </summary>
    static Button Btn(Transform parent, string name, UnityAction onClick)
    {
        GameObject go = UI(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        Label(T(go), "Text", name);
        return button;
    }

    static Image Icon(Transform parent, string name)
    {
        Image image = UI(name, parent).AddComponent<Image>();
        image.sprite = NewSprite(name);
        return image;
    }

    static GameObject Panel(Transform parent, string name, float x, float y)
    {
        // Panels start hidden and are opened by their managers.
        GameObject panel = UI(name, parent, x, y, false);
        panel.AddComponent<Image>();
        return panel;
    }

    static SlotPanel Slots(Transform parent, string name)
    {
        SlotPanel slots = UI(name, parent).AddComponent<SlotPanel>();
        // The list starts empty.
        slots.slots = new List<GameObject>();
        return slots;
    }

    /// <summary>The inventory slot prefab: background, item image, quantity and durability bar.</summary>
    static GameObject SlotPrefab()
    {
        // The slot prefab lives under the inactive holder, so only clones appear on the Canvas.
        GameObject slot = UI("Slot", prefabs);
        slot.AddComponent<Image>();
        slot.AddComponent<CanvasGroup>();
        GameObject image = UI("Item Image", T(slot));
        image.AddComponent<Image>();
        Label(T(image), "QuantityDisplay");
        Icon(T(image), "Durability Background");
        Icon(T(image), "Durability Image");
        // ItemSlot is added after the children it sits over exist.
        slot.AddComponent<ItemSlot>();
        return slot;
    }

    /// <summary>
    /// One empty Label child per name given, such as "Text" and "EXPTEXT".
    /// </summary>
    static GameObject TextPrefab(string name, params string[] children)
    {
        GameObject go = UI(name, prefabs);
        go.AddComponent<Image>();
        foreach (string child in children) Label(T(go), child);
        return go;
    }

    /// <summary>A popup prefab with a Text child that fades or disappears by itself.</summary>
    static GameObject Popup(string name, string text, float life)
    {
        // A positive life removes the popup after that many seconds; a life of 0 makes it rise and
        // fade instead, as the skill progress popup does.
        GameObject go = TextPrefab(name, text);
        if (life > 0) go.AddComponent<SelfDestruct>().time = life;
        else go.AddComponent<FadeUp>();
        return go;
    }

    /// <summary>
    /// Effect clones remove themselves after 1 second.
    /// </summary>
    static GameObject EffectPrefab(string name)
    {
        GameObject go = Prefab(name);
        Draw(go);
        go.AddComponent<SelfDestruct>().time = 1;
        return go;
    }

    // ---- the scene ----

    static void BuildScene()
    {
        // Camera, event system, sound sources and what scripts find by name.
        GameObject cameraObject = Go("Main Camera", null, 0, 0, "MainCamera");
        // The camera sits at z -10 in front of the 2D scene at z 0; orthographic size 8 shows 16
        // units from top to bottom.
        cameraObject.transform.position = new Vector3(0, 0, -10);
        cameraObject.AddComponent<Camera>().orthographicSize = 8;
        cameraObject.AddComponent<Zoom>();
        cameraObject.AddComponent<CameraShake>();
        Go("EventSystem", null).AddComponent<EventSystem>();
        Go("MUSIC", null).AddComponent<AudioSource>();
        Go("AMBIENCE", null).AddComponent<AudioSource>();
        Go("API", null).AddComponent<API>();
        GameObject sync = Go("Syncronizer", null);
        sync.AddComponent<Sync>();
        sync.AddComponent<KeyPressManager>();
        Go("Menu", null).AddComponent<MenuButtons>();
        // The grass and water node prefabs are named so Show can count their clones.
        NodeGenerator grid = Go("Node grid", null).AddComponent<NodeGenerator>();
        grid.grassNode = Prefab("Grass node");
        Draw(grid.grassNode);
        grid.waterNode = Prefab("Water node");
        Draw(grid.waterNode);

        // The world: ground, wall and everything placed in it.
        GameObject worldObject = Go("World", null);
        // The three "Spawned" children are made before World.AssignNewWorld gets the world.
        Transform world = T(worldObject);
        Go("Spawned entities", world);
        Go("Spawned resources", world);
        Go("Spawned items", world);
        World.AssignNewWorld(world);
        // The spawn point sits at the world origin, where the player prefab is placed.
        Transform spawn = T(Go("Spawn point", world));
        Go("HOME", null);

        // Grass is 40 by 30 centred on the origin, covering x from -20 to 20 and y from -15 to 15.
        Ground("Grass", world, 0, 0, 40, 30, 0, 1, "Bucket of dirt");
        // Sand covers x from -10 to -6 and y from -12 to -8, drawn above the grass with sorting
        // order 1 and walked at half speed.
        Ground("Sand", world, -8, -10, 4, 4, 1, 0.5f, "Bucket of sand");
        // 0.5 wide and 6 tall at x 8, the wall spans x 7.75 to 8.25 and y -3 to 3.
        GameObject wall = Go("Wall", world, 8, 0, "NO-PLAYER");
        wall.transform.localScale = new Vector3(0.5f, 6, 1);
        Draw(wall);
        wall.AddComponent<BoxCollider2D>().isTrigger = true;

        string[] row3 = { "Stone", "Stick", "Pickaxe", "Fishing rod", "Fishing bait", "Tinderbox", "Logs", "Shovel", "Bucket", "Coins" };
        string[] row4 = { "Raw fish", "Healing potion", "Speed potion", "Strength potion", "Iron helmet", "Copper dagger", "Empty vial", "Mushroom", "Coins", "Coins" };
        string[] row5 = { "Poison wand", "Poison orb", "Ice wand", "Ice orb", "Curse wand", "Curse orb", "Storm wand", "Storm orb" };
        // Rows start at x -6, one unit apart, at y 3, 4 and 5; coins appear three times across the
        // rows.
        for (int i = 0; i < row3.Length; i++) ItemAt(row3[i], world, -6 + i, 3);
        for (int i = 0; i < row4.Length; i++) ItemAt(row4[i], world, -6 + i, 4);
        for (int i = 0; i < row5.Length; i++) ItemAt(row5[i], world, -6 + i, 5);

        // Gathering.
        GameObject bushPrefab = Thing("Bush", prefabs, 0, 0, 104);
        // The bush uses its own sprite as the full sprite and a separate sprite once picked.
        bush berries = bushPrefab.AddComponent<bush>();
        berries.item = ItemPrefab("Berries");
        berries.contentSprite = bushPrefab.GetComponent<SpriteRenderer>().sprite;
        berries.emptySprite = NewSprite("Bush (empty)");
        // Identifier 2 and the Entities path let the bush be found again when entities are
        // restored.
        bushPrefab.AddComponent<Entity>().identifier = 2;
        Resources.Register("Prefabs/Entities/Bush", bushPrefab);
        Go("Bush spawner", world, -3, -2).AddComponent<EntitySpawner>().entity = bushPrefab; // an entity the save restores

        GameObject copper = Thing("Copper rock", prefabs, 0, 0, 101);
        // Level 1, 6 hits, 20 experience.
        Gatherable(copper, "Mining", "Mine", "pickaxe", "mine this rock", 1, 6, 20, "Copper ore");
        PlaceResource(copper, "Ores", world, -5, -2);
        // The scatter copies the copper rock prefab around (-12, 10).
        SpawnObject rocks = Go("Rock scatter", world, -12, 10).AddComponent<SpawnObject>(); // small copies scattered about it
        rocks.itemType = copper;
        rocks.spawnAmount = 5;
        rocks.randomOffset = 1.5f;
        GameObject iron = Thing("Iron rock", prefabs, 0, 0, 102);
        // Iron needs mining level 10.
        Gatherable(iron, "Mining", "Mine", "pickaxe", "mine this rock", 10, 8, 50, "Iron ore");
        PlaceResource(iron, "Ores", world, -7, -2);
        GameObject fishing = Thing("Fishing spot", prefabs, 0, 0, 103, 1.5f);
        Resource fish = Gatherable(fishing, "Fishing", "Fish", "fishing rod", "fish here", 1, 3, 20, "Raw fish");
        // Fishing uses bait, puts the fish straight into the inventory and regrows in 5 seconds
        // instead of 10.
        fish.bait = ItemPrefab("Fishing bait");
        fish.directlyToInventory = true;
        fish.regenTime = 5;
        PlaceResource(fishing, "Fishing", world, -9, -2);
        GameObject treePrefab = Thing("Tree", prefabs, 0, 0, 100, 1.5f);
        // Trees regrow in 15 seconds.
        Gatherable(treePrefab, "Woodcutting", "Cut", "stone club", "cut this tree", 1, 12, 25, "Logs").regenTime = 15;
        treePrefab.AddComponent<ResourceTree>();
        // Only the first tree is placed through PlaceResource; its ResourceTree is the one the
        // bird is tied to.
        ResourceTree tree = PlaceResource(treePrefab, "Trees", world, 2, -3).GetComponent<ResourceTree>();
        Place(treePrefab, world, 4, -3);
        Place(treePrefab, world, 12, -10);
        GameObject bird = Go("Bird", world, 2, -2.5f);
        Draw(bird);
        bird.AddComponent<Bird>().tree = tree;

        // Crafting: recipes for using items on each other, and the stations.
        Transform recipes = T(Go("Recipes", null));
        // The Fire prefab is what the Tinderbox and Logs recipe builds; the fireplace finds its
        // Flame and Sticks children by name.
        GameObject fire = Thing("Fire", prefabs, 0, 0);
        Draw(Go("Flame", T(fire)));
        Draw(Go("Sticks", T(fire)));
        Fireplace fireplace = Station<Fireplace>(fire, "Fireplace_Recipes", "Cooking", "Cook");
        fireplace.flame = T(fire).Find("Flame");
        fireplace.sticks = T(fire).Find("Sticks");
        fireplace.fuelObject = ItemPrefab("Logs");
        // Both stone and stick are used up; the result goes into the inventory.
        Recipe clubRecipe = MakeRecipe(recipes, "Stone", "Stick", ItemPrefab("Stone club"), Recipe.resultType.addToInventory, Recipe.craftingResult.destroy_both);
        // The tinderbox is kept and the logs become a Fire structure.
        MakeRecipe(recipes, "Tinderbox", "Logs", fire, Recipe.resultType.buildStructure, Recipe.craftingResult.keep_item1);
        Recipe potion = MakeRecipe(recipes, "Mushroom", "Empty vial", ItemPrefab("Healing potion"), Recipe.resultType.addToInventory, Recipe.craftingResult.destroy_both);
        // Mushroom and vial make a healing potion as a herblore recipe at level 1 for 30
        // experience.
        potion.recipeType = Recipe.recipeCategory.herblore;
        potion.levelRequirement = 1;
        potion.expReward = 30;

        // These names match the recipeListName given to the fireplace and the two stations below.
        Transform cooking = RecipeList("Fireplace_Recipes");
        StationRecipe(cooking, "Cooked fish", 1, 20, "Burnt fish", ("Raw fish", 1));
        StationRecipe(cooking, "Cooked beef", 3, 30, "Burnt beef", ("Raw beef", 1));
        Transform furnaceList = RecipeList("Furnace_Recipes");
        StationRecipe(furnaceList, "Copper bar", 1, 15, null, ("Copper ore", 1));
        StationRecipe(furnaceList, "Iron bar", 10, 40, null, ("Iron ore", 1));
        Transform anvilList = RecipeList("Anvil_Recipes");
        StationRecipe(anvilList, "Copper dagger", 1, 25, null, ("Copper bar", 2));
        StationRecipe(anvilList, "Iron helmet", 10, 60, null, ("Iron bar", 2));
        // Furnace and anvil both train Smithing.
        Station<NewCraftingStation>(Thing("Furnace", world, -6, -5, 110), "Furnace_Recipes", "Smithing", "Smelt");
        Station<NewCraftingStation>(Thing("Anvil", world, -4, -5, 111), "Anvil_Recipes", "Smithing", "Smith");

        // Services.
        Thing("Well", world, -2, -5, 112).AddComponent<Well>().coins = ItemPrefab("Coins");
        // Services sit in a row at y -5, two units apart.
        Thing("Wardrobe", world, 0, -5, 113).AddComponent<Wardrobe>();
        GameObject chest = Thing("Chest", world, 2, -5, 114);
        Inventory chestInventory = chest.AddComponent<Inventory>();
        // The chest holds 4 items and has no slot path, so its slots come from the chest window
        // instead.
        chestInventory.maxSlots = 4;
        chestInventory.slotPath = "none";
        chest.AddComponent<Chest>();
        Thing("Save stone", world, 4, -5, 115).AddComponent<GameLoader>();
        Portal portal = Thing("Portal", world, 6, -5, 116).AddComponent<Portal>();
        // The exit at (12, 0) is past the wall at x 8.
        portal.destination = T(Go("Portal exit", world, 12, 0));
        // "Forest" is one of the build scenes.
        Thing("Forest portal", world, 6, -7, 117).AddComponent<Portal>().targetScene = "Forest";

        // People and creatures.
        GameObject oldMan = Creature("Old man", world, -3, 7, 1, 10);
        // dialogName "OldMan" matches the dialog object below and the first quest task's trigger.
        Wanders(oldMan, 1);
        oldMan.AddComponent<FriendlyNPC>().dialogName = "OldMan";
        // The marker floats one unit above the old man.
        GameObject marker = Go("Quest marker", T(oldMan), 0, 1);
        Draw(marker);
        QuestSprite questSprite = oldMan.AddComponent<QuestSprite>();
        questSprite.marker = marker;

        GameObject wolf = Creature("Wolf", world, -13, -4, 2, 30);
        // The wolf has 30 health, wanders 2 units, fights at level 5 with attacks of 2 to 5 and
        // defense 1, and drops raw beef.
        Wanders(wolf, 2);
        Fighter(wolf, 5, 2, 5, 1, "Raw beef");

        GameObject rat = Creature("Rat", prefabs, 0, 0, 1.5f, 4);
        rat.AddComponent<NPC>();
        Fighter(rat, 3, 1, 2, 0, "Coins");
        rat.AddComponent<Spawnable>();
        // Rats come from a spawner at (10, 8) placing them at a random spot within 1 unit.
        Spawner(rat, world, 10, 8, true, 1);

        GameObject cow = Creature("Cow", prefabs, 4, 8, 1, 6); // it wanders around the entity spawner
        Wanders(cow, 2);
        cow.AddComponent<Cow>();
        Fighter(cow, 1, 0, 1, 0, "Raw beef");
        cow.AddComponent<Spawnable>();
        // Identifier 1 and its Entities path let the cow be found again when entities are
        // restored.
        cow.AddComponent<Entity>().identifier = 1;
        Resources.Register("Prefabs/Entities/Cow", cow);
        Go("Entity spawner", world, 4, 8).AddComponent<EntitySpawner>().entity = cow;

        GameObject villager = Creature("Villager", world, 12, -8, 2, 10);
        Wanders(villager, 4);
        // The villager has no Hair child, so its helm slot hides nothing.
        Equips(villager);
        villager.AddComponent<Actor>();
        villager.AddComponent<Stats>();
        villager.AddComponent<CombatEntity>(); // it can be attacked; with no Enemy it does not strike back
        // A 10-slot pack with no slot path.
        Inventory pack = villager.AddComponent<Inventory>();
        pack.maxSlots = 10;
        pack.slotPath = "none";
        villager.AddComponent<Searcher>();
        Villager villagerScript = villager.AddComponent<Villager>();
        villagerScript.tree = treePrefab;
        villagerScript.mushroom = ItemPrefab("Mushroom");
        // Slime and stick both point at the Stick prefab.
        villagerScript.slime = villagerScript.stick = ItemPrefab("Stick");
        villagerScript.rock = ItemPrefab("Stone");
        // The stick, stone and mushroom spawners sit near the villager at (12, -8).
        Spawner(ItemPrefab("Stick"), world, 10, -6);
        Spawner(ItemPrefab("Stone"), world, 12, -5);
        Spawner(ItemPrefab("Mushroom"), world, 14, -6);

        // Dialogs and quests.
        GameObject dialogs = Go("Dialogs", null);
        // The dialog object's name must equal the old man's dialogName.
        GameObject oldManDialog = Go("OldMan", T(dialogs));
        RootDialog root = oldManDialog.AddComponent<RootDialog>();
        root.header = "Old man";
        root.NPC_icon = NewSprite("Old man");
        root.NPC = oldMan;
        // Each line of the dialog is a Label child.
        Label(T(oldManDialog), "Line 1", "Welcome, young one.");
        Label(T(oldManDialog), "Line 2", "Pick some berries from the bush, then use a stone on a stick to make a club.");

        Transform questList = T(Go("Quests", null));
        Quest beginning = MakeQuest(questList, "A new beginning", "Coins", 5);
        QuestTask talk = Task(beginning, "Talk to the old man.", dialog: "OldMan");
        QuestTask pick = Task(beginning, "Pick some berries from the bush.", item: "Berries");
        // Making the club finishes this task through the recipe.
        clubRecipe.questTaskFinished = T(Task(beginning, "Make a stone club.").gameObject);
        Quest fisherman = MakeQuest(questList, "Fisherman", "Healing potion", 1);
        // The Fisherman quest needs the first quest finished and a cooked fish held.
        fisherman.defaultRed = false;
        Task(fisherman, "Finish A new beginning.", finished: beginning);
        Task(fisherman, "Cook a fish on a fire.", item: "Cooked fish");
        // The quest marker follows the talk task.
        questSprite.questTask = talk;

        // The player prefab is placed at the spawn point made above.
        BuildManagers(MakePlayer(spawn), talk, pick, questList);
    }

    /// <summary>GAME_SCRIPTS with every manager, and the Canvas with the panels they show.</summary>
    static void BuildManagers(GameObject playerPrefab, QuestTask talk, QuestTask pick, Transform questListMono)
    {
        // GAME_SCRIPTS and the Canvas are roots, so they stay inactive until Build activates every
        // root.
        GameObject scripts = Go("GAME_SCRIPTS", null);
        Transform canvas = T(UI("Canvas", null));
        canvas.gameObject.AddComponent<Canvas>();
        UI("SkillProgressPosition", canvas, 640, 600);
        UI("Dragging item container", canvas);
        GameObject chatPanel = UI("Chat", canvas, 200, 80);
        Chat chat = chatPanel.AddComponent<Chat>();
        chat.chatText = Label(T(chatPanel), "Text");
        // Holds up to 1000 lines.
        chat.maxLines = 1000;

        // The player prefab from MakePlayer is what Singleplayer spawns.
        scripts.AddComponent<Singleplayer>().playerPrefab = playerPrefab;
        ItemManager itemManager = scripts.AddComponent<ItemManager>();
        itemManager.itemContainer = T(Go("Items", T(scripts)));
        itemManager.itemShadow = EffectPrefab("Item shadow");
        InventoryManager inventories = scripts.AddComponent<InventoryManager>();
        // The slot prefab cloned for inventory slots.
        inventories.inventorySlot = SlotPrefab();
        // World.GetEntityTransform is called after AssignNewWorld in BuildScene, so it returns a
        // transform in this world.
        scripts.AddComponent<EntityManager>().entitiesTransform = World.GetEntityTransform();
        // The same scene name as the active scene.
        scripts.AddComponent<ProgressManager>().sceneKey = SceneName;
        scripts.AddComponent<TeleportManager>();
        scripts.AddComponent<SoundBank>();
        MinimapManager minimap = scripts.AddComponent<MinimapManager>();
        minimap.droppedItemIcon = NewSprite("Dropped item icon");
        minimap.resourceIcon = NewSprite("Resource icon");
        CombatManager combat = scripts.AddComponent<CombatManager>();
        combat.greenHealth = new Texture2D { name = "Green health" };
        combat.redHealth = new Texture2D { name = "Red health" };
        combat.hitSplash = Popup("HitSplash", "DamageIndicator", 1);
        EffectsManager effects = scripts.AddComponent<EffectsManager>();
        effects.levelUp = EffectPrefab("Level up effect");
        effects.questComplete = EffectPrefab("Quest complete effect");

        // Inventory panel: slots, stats tiles, health.
        GameObject inventoryPanel = UI("Inventory Panel", canvas, 1280, 360);
        // The player's slots are at "Canvas/Inventory Panel/Inventory Slots", the path set in
        // MakePlayer; the panel's screen position (1000, 400) is where ClickSlot moves the mouse.
        inventoryPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 720);
        SlotPanel playerSlots = Slots(T(inventoryPanel), "Inventory Slots");
        playerSlots.transform.position = new Vector3(1000, 400, 0);
        playerSlots.canDragAndCraft = true;
        GameObject statsPanel = UI("StatsPanel", T(inventoryPanel));
        // "Canvas/Inventory Panel/StatsPanel/Stats Panel" is the path Show reads skill tiles from.
        UI("Stats Panel", T(statsPanel));
        GameObject health = UI("Health", T(inventoryPanel));
        Label(T(health), "Text");

        UIManager ui = scripts.AddComponent<UIManager>();
        ui.healthInventory = health;
        ui.skillProgress = Popup("SkillProgress", "Text", 0);
        GameObject skillInfo = Panel(canvas, "Skill info", 640, 360);
        foreach (string part in new[] { "Title", "Level", "Experience" }) Label(T(skillInfo), part);
        // The Close button hides the skill info panel.
        Btn(T(skillInfo), "Close", () => skillInfo.SetActive(false));
        ui.skillInfoPanel = skillInfo;

        StatsManager stats = scripts.AddComponent<StatsManager>();
        stats.statsPanel = statsPanel;
        // Each skill tile has Text and EXPTEXT children, which Show reads.
        stats.skillDisplayObject = TextPrefab("Skill", "Text", "EXPTEXT");
        Icon(T(stats.skillDisplayObject), "Background");

        TutorialManager tutorial = scripts.AddComponent<TutorialManager>();
        GameObject hint = TextPrefab("Hint", "Text");
        Icon(T(hint), "Image");
        UI("Button", T(hint)).AddComponent<Button>().onClick.AddPersistentListener(tutorial, nameof(TutorialManager.HideHintNow), hint); // OK: wired as in the scene, so each hint's clone closes itself
        tutorial.hint = hint;
        // These private sprite fields are set through reflection.
        foreach (string image in new[] { "rightClickImage", "inventoryImage", "statsImage", "questImage" }) Set(tutorial, image, NewSprite(image));
        // The pick task is the tutorial's first quest task and the talk task its very first.
        tutorial.firstQuestTask = pick.transform;
        tutorial.veryFirstQuestTask = talk.transform;
        GameObject clubHint = Panel(canvas, "Stone club hint", 640, 500);
        Label(T(clubHint), "Text", "Your stone club is wearing out; it breaks when its durability runs out.");
        Btn(T(clubHint), "Close", () => clubHint.SetActive(false));
        tutorial.stoneClubHint = clubHint;
        // Each HUD button starts hidden and calls the tutorial's click handler for it; the "_btn"
        // names are what Show looks for.
        ui.inventoryButton = HudButton(canvas, "Inventory_btn", tutorial.ClickInventory);
        ui.statsButton = HudButton(canvas, "Stats_btn", tutorial.ClickStats);
        ui.questButton = HudButton(canvas, "Quest_btn", tutorial.ClickQuest);

        // Quests: the list of quest buttons and the quest window.
        QuestManager quests = scripts.AddComponent<QuestManager>();
        quests.actualQuestList = new List<Quest>();
        quests.questListMono = questListMono;
        // "Canvas/Quest list" is the object Show reads quests from.
        quests.questList = UI("Quest list", canvas, 1100, 600);
        GameObject questButton = TextPrefab("Quest", "Text", "Updated");
        questButton.AddComponent<QuestButton>();
        quests.questInstance = questButton;
        // The task label prefab sits under the inactive holder.
        quests.questTaskInstance = Label(prefabs, "Task").gameObject;
        GameObject questWindow = Panel(canvas, "Quest window", 640, 360);
        quests.questUI = questWindow;
        quests.questUITitle = Label(T(questWindow), "Title");
        quests.questTasks = UI("Tasks", T(questWindow));
        Btn(T(questWindow), "Close", quests.CloseQuestWindow);

        // Crafting window.
        CraftingStationManager crafting = scripts.AddComponent<CraftingStationManager>();
        GameObject window = Panel(canvas, "Crafting window", 640, 360);
        crafting.CraftingStationUI = window;
        GameObject scroll = UI("Recipes", T(window));
        crafting.scrollView = T(scroll);
        crafting.content = UI("Content", T(scroll));
        crafting.scrollBar = UI("Scrollbar", T(window));
        crafting.scrollBar.AddComponent<Scrollbar>();
        crafting.resultText = Label(T(window), "Result");
        crafting.resultImage = Icon(T(window), "Result image");
        crafting.resultAmount = Label(T(window), "Result amount");
        crafting.resultDescription = Label(T(window), "Description");
        crafting.ingPanel = T(UI("Ingredients", T(window)));
        crafting.decreaseAmountButton = Btn(T(window), "-", () => { });
        crafting.amountField = UI("Amount", T(window)).AddComponent<InputField>();
        crafting.increaseAmountButton = Btn(T(window), "+", () => { });
        crafting.categoryGrid = T(UI("Categories", T(window)));
        crafting.categoryObject = TextPrefab("Category");
        crafting.categoryObject.AddComponent<Button>();
        Icon(T(crafting.categoryObject), "Image");
        // Craft and smelt share one button object.
        crafting.CraftButton = crafting.smeltButton = Btn(T(window), "Craft", () => { }).gameObject;
        Btn(T(window), "Close", crafting.CloseUI);
        GameObject element = TextPrefab("Recipe");
        element.AddComponent<Button>();
        Icon(T(element), "Image");
        Label(T(UI("Button", T(element))), "Text");
        crafting.CraftElement = element;
        crafting.ingredient = TextPrefab("Ingredient", "Text", "ItemNameText");
        Icon(T(crafting.ingredient), "Image");

        // Chest and death container windows.
        ChestManager chests = scripts.AddComponent<ChestManager>();
        chests.chestPanel = Panel(canvas, "Chest window", 640, 360);
        // The chest's slot panel sits at screen (700, 400).
        chests.slotPanel = Slots(T(chests.chestPanel), "Slots").gameObject;
        chests.slotPanel.transform.position = new Vector3(700, 400, 0);
        Btn(T(chests.chestPanel), "Close", chests.CloseChest);
        DeathManager death = scripts.AddComponent<DeathManager>();
        death.deathPanel = Panel(canvas, "Death container", 640, 360);
        death.slotPanel = Slots(T(death.deathPanel), "Slots");
        death.slotPanel.transform.position = new Vector3(700, 400, 0);
        // The death container has 28 slots on its own object under GAME_SCRIPTS, with no slot
        // path, linked to the death window's slot panel.
        Inventory deathInventory = Go("Death container inventory", T(scripts)).AddComponent<Inventory>();
        deathInventory.maxSlots = 28;
        deathInventory.slotPath = "none";
        death.slotPanel.inventory = deathInventory;
        Btn(T(death.deathPanel), "Close", death.CloseContainer);

        // Dialog, well, customizing, settings, teleport.
        MyDialogManager dialogs = scripts.AddComponent<MyDialogManager>();
        // The dialog panel sits lower on the screen than the other windows.
        dialogs.dialogPanel = Panel(canvas, "Dialog", 640, 150);
        dialogs.dialogHeader = Label(T(dialogs.dialogPanel), "Header");
        dialogs.dialogIcon = Icon(T(dialogs.dialogPanel), "Icon");
        dialogs.dialogText = Label(T(dialogs.dialogPanel), "Text");
        Btn(T(dialogs.dialogPanel), "Close", dialogs.CloseDialog);

        WellManager well = scripts.AddComponent<WellManager>();
        well.panel = Panel(canvas, "Well", 640, 360);
        Label(T(well.panel), "Text", "Make a wish: one coin for 100 experience, or a random item.");
        // One button per skill; each lambda captures its own foreach variable, so every button
        // passes its own skill name.
        foreach (string skill in new[] { "Attack", "Mining", "Smithing", "Magic", "Alchemy", "Fishing", "Cooking" })
            Btn(T(well.panel), skill, () => well.GainExp(skill));
        Btn(T(well.panel), "Random item", well.GetRandomItem);
        // The random wish draws from these four items.
        well.randomItems = new[] { "Berries", "Stone", "Logs", "Healing potion" }.Select(ItemPrefab).ToList();

        CharacterCustomizing looks = scripts.AddComponent<CharacterCustomizing>();
        looks.panel = Panel(canvas, "Customizing", 640, 360);
        // Sprites "Hair 1" to "Hair 3" and "Beard 1" to "Beard 3"; the player starts with the
        // first of each.
        for (int i = 1; i <= 3; i++)
        {
            looks.hairSprites.Add(NewSprite("Hair " + i));
            looks.beardSprites.Add(NewSprite("Beard " + i));
        }
        // Each press asks for the index after the current one.
        Btn(T(looks.panel), "Next hair", () => looks.ChangeHair(looks.hairIndex + 1));
        Btn(T(looks.panel), "Next beard", () => looks.ChangeBeardByIndex(looks.beardIndex + 1));
        // Each colour button captures its own colour from the loop.
        foreach (var (name, color) in new[] { ("Black", Color.black), ("Brown", new Color(0.5f, 0.3f, 0.1f)), ("Blond", new Color(1f, 0.9f, 0.5f)) })
            Btn(T(looks.panel), name, () => looks.ChangeHairColor(color));
        Btn(T(looks.panel), "Close", looks.ClosePanel);

        SoundManager sound = scripts.AddComponent<SoundManager>();
        SettingsScreenManager settings = scripts.AddComponent<SettingsScreenManager>();
        settings.panel = Panel(canvas, "Settings", 640, 360);
        // Each slider starts at 1 and reports changes to its SoundManager control.
        sound.musicSlider = MakeSlider(T(settings.panel), "Music", sound.musicControl);
        sound.soundSlider = MakeSlider(T(settings.panel), "Sound", sound.volumeControl);
        sound.ambienceSlider = MakeSlider(T(settings.panel), "Ambience", sound.ambienceControl);
        Btn(T(settings.panel), "Close", settings.CloseUI);
        // Settings and teleport buttons sit on the Canvas itself; Show skips them because their
        // names do not end in "_btn".
        Btn(canvas, "Settings button", settings.OpenUI);

        // TeleportManager was added earlier, so it is fetched here rather than added twice.
        TeleportManager teleport = scripts.GetComponent<TeleportManager>();
        Btn(canvas, "Teleport home", teleport.TeleportHome);
        SceneSwitcherManager switcher = scripts.AddComponent<SceneSwitcherManager>();
        switcher.teleportBlack = Panel(canvas, "Teleport screen", 640, 360);
        scripts.AddComponent<PerspectiveManager>();
    }

    static Slider MakeSlider(Transform parent, string name, UnityAction<float> onChange)
    {
        Slider slider = UI(name, parent).AddComponent<Slider>();
        // The start value is set before the listener is attached.
        slider.value = 1;
        slider.onValueChanged.AddListener(onChange);
        return slider;
    }

    /// <summary>A hidden HUD button (the tutorial shows it); its first child is the icon that blinks with it.</summary>
    static GameObject HudButton(Transform canvas, string name, UnityAction onClick)
    {
        // Hidden until the tutorial shows it.
        GameObject go = UI(name, canvas, 0, 0, false);
        go.AddComponent<Image>();
        // The icon is the first child, added before anything else under the button.
        Icon(T(go), "Icon");
        go.AddComponent<Button>().onClick.AddListener(onClick);
        return go;
    }
}
