/*
 * Saves and restores one game slot through PlayerPrefs: the player's position, health, looks,
 * skill experience, quest task flags, inventory, equipment, tutorial flags, teleport time and the
 * entities of the current scene. Every save or load first calls GatherFromPlayer, which looks up
 * the player components and the shared managers and picks the slot prefix loadKey, so it must run
 * before any key helper is used. Player-wide keys are prefixed with the slot only, while
 * scene-wide keys also carry entityRealm and sceneKey. Start loads once at the end of the first
 * frame and then saves every 30 seconds. Inventory contents and equipment are filled in by
 * coroutines at a later frame end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Globalization;
using System;

public class ProgressManager : MonoBehaviour
{
    //entity/prefab related
        GameObject player;
        Living playerLiving;
        Health playerHealth;
        Inventory playerInventory;
        PlayerEquipment playerEquipment;
        Stats playerStats;
        EarthMovement playerMovement;

        TutorialManager tutManager;

        List<Inventory> inventories;
        List<string> inventoryIdentifiers;

        SoundManager soundManager;
        List<Quest> allQuests;
    //loading
        string loadKey;
        /// <summary>
        /// Set by Load only when the slot has no saved player_health key.
        /// </summary>
        public bool FirstTimePlaying;
        public string sceneKey;
        /// <summary>
        /// Read from the slot by Load and written back unchanged by Save; it is part of every
        /// scene-wide key, so the same scene name in another realm keeps its own entities.
        /// </summary>
        int entityRealm;

        /// <summary>
        /// When false, SaveSceneEntities writes nothing, while the rest of Save still runs.
        /// </summary>
        public bool canSafelySave = true;

    /// <summary>
    /// Load and AutoSave run as separate coroutines; the first autosave comes 30 seconds after
    /// start.
    /// </summary>
    void Start()
    {
        tutManager = FindObjectOfType<TutorialManager>();
        StartCoroutine(Load());
        StartCoroutine(AutoSave());
    }

    IEnumerator Load()
    {
        // Waits for the end of the first frame, so the Start methods of objects already in the
        // scene have run before the player and managers are looked up.
        yield return new WaitForEndOfFrame();
        Load(Singleplayer.GetPlayer());
    }

    void GatherFromPlayer(GameObject player)
    {
        // Each call, including every save, starts the API connect, medal and scoreboard coroutines
        // again whenever an object named API exists.
        if (GameObject.Find("API") != null)
        {
            API ApiSingleton = GameObject.Find("API").GetComponent<API>();
            StartCoroutine(ApiSingleton.Connect());
            StartCoroutine(ApiSingleton.GetMedals());
            StartCoroutine(ApiSingleton.GetScoreboards());
        }
        playerInventory = player.GetComponent<Inventory>();
        playerLiving = player.GetComponent<Living>();
        playerHealth = player.GetComponent<Health>();
        playerMovement = player.GetComponent<EarthMovement>();
        playerStats = player.GetComponent<Stats>();
        // GAME_SCRIPTS must exist: Find returns null otherwise, and the GetComponent call on it
        // throws.
        inventories = GameObject.Find("GAME_SCRIPTS").GetComponent<InventoryManager>().inventories;
        inventoryIdentifiers = GameObject.Find("GAME_SCRIPTS").GetComponent<InventoryManager>().inventoryIndentifiers;
        allQuests = GameObject.Find("GAME_SCRIPTS").GetComponent<QuestManager>().actualQuestList;
        soundManager = GameObject.Find("GAME_SCRIPTS").GetComponent<SoundManager>();
        playerEquipment = player.GetComponent<PlayerEquipment>();
        if (GameObject.Find("PROGRESS") != null)
        {
            loadKey = GameObject.Find("PROGRESS").GetComponent<ProgressTracker>().loadKey;
        }
        else
        {
            // Without a PROGRESS object the slot falls back to 1, so keys read like
            // 1_player_health.
            loadKey = "1";
        }
    }

    /// <summary>
    /// Player-wide key built from the slot prefix and the key, e.g. loadKey 1 and key player_x give
    /// 1_player_x.
    /// </summary>
    void SaveString(string key, string value)
    {
        PlayerPrefs.SetString(loadKey + "_" + key, value);
    }

    void SaveInt(string key, int value)
    {
        PlayerPrefs.SetInt(loadKey + "_" + key, value);
    }

    /// <summary>
    /// Scene-wide key built from slot, realm, sceneKey and key joined by underscores; with loadKey
    /// 1, realm 0 and sceneKey S, entity_count is stored as 1_0_S_entity_count.
    /// </summary>
    void SaveIntToScene(string key, int value)
    {
        PlayerPrefs.SetInt(loadKey + "_" + entityRealm + "_" + sceneKey + "_" + key, value);
    }

    void SaveFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(loadKey + "_" + key, value);
    }

    void SaveFloatToScene(string key, float value)
    {
        PlayerPrefs.SetFloat(loadKey + "_" + entityRealm + "_" + sceneKey + "_" + key, value);
    }
    
    //=========================
    int LoadInt(string key)
    {
        // PlayerPrefs returns 0 for a missing key, which callers read as an empty slot, an
        // unfinished task or no item.
        return PlayerPrefs.GetInt(loadKey + "_" + key);
    }

    int LoadIntFromScene(string key)
    {
        return PlayerPrefs.GetInt(loadKey + "_" + entityRealm + "_" + sceneKey + "_" + key);
    }

    float LoadFloat(string key)
    {
        return PlayerPrefs.GetFloat(loadKey + "_" + key);
    }

    float LoadFloatFromScene(string key)
    {
        return PlayerPrefs.GetFloat(loadKey + "_" + entityRealm + "_" + sceneKey + "_" + key);
    }

    string LoadString(string key)
    {
        return PlayerPrefs.GetString(loadKey + "_" + key);
    }

    public void Save()
    {
        Save(Singleplayer.GetPlayer());
    }

    /// <summary>
    /// Writes id, quantity and durability for every slot, empty ones included, keyed by slot
    /// position; LoadItems reads them back by the same index.
    /// </summary>
    void SavePlayerInventory()
    {
        int slotIndex = 0;
        foreach (ItemContainer container in playerInventory.itemList)
        {
            SaveInt("player_inventory_itemContainer_" + slotIndex + "_id", container.itemID);
            SaveInt("player_inventory_itemContainer_" + slotIndex + "_x", container.quantity);
            SaveInt("player_inventory_itemContainer_" + slotIndex + "_dur", container.durability);

            slotIndex++;
        }
    }

    /// <summary>
    /// Writes each active entity under its position in activeEntities: its position, its type
    /// identifier and, when present, its inventory slots, bush harvest timer and NPC walk area. The
    /// count is written last. Keys with higher indexes left over from an earlier, larger save stay
    /// in PlayerPrefs, but LoadSceneEntities never reads past the count.
    /// </summary>
    public void SaveSceneEntities(GameObject player)
    {
        if (!canSafelySave)
        {
            return;
        }
        EntityManager entityManagerSingleton = FindObjectOfType<EntityManager>();
        List<Entity> entities = entityManagerSingleton.activeEntities;

        // Save inventory + position for the entities in this scene
        int entityIndex = 0;
        foreach (Entity entity in entities)
        {
            float posX = entity.transform.position.x;
            float posY = entity.transform.position.y;

            SaveFloatToScene("entity_" + entityIndex + "_posX", posX);
            SaveFloatToScene("entity_" + entityIndex + "_posY", posY);
            SaveIntToScene("entity_" + entityIndex + "_entityId", entity.identifier);
            Inventory inventory = entity.GetComponent<Inventory>();

            bush bush = entity.GetComponent<bush>();
            NPC npc = entity.GetComponent<NPC>();
            
            if (inventory != null)
            {
                SaveInventory(inventory, entityIndex);
            }
            if (bush != null)
            {
                SaveIntToScene("entity_" + entityIndex + "_secondsLeftForHarvest", bush.secondsLeftToHarvest);
            }
            if (npc != null)
            {
                SaveFloatToScene("entity_" + entityIndex + "_walkRangeSourceX", npc.walkRangePos.x);
                SaveFloatToScene("entity_" + entityIndex + "_walkRangeSourceY", npc.walkRangePos.y);
                SaveFloatToScene("entity_" + entityIndex + "_walkRangeX", npc.walkRangeX);
                SaveFloatToScene("entity_" + entityIndex + "_walkRangeY", npc.walkRangeY);
            }
            
            entityIndex++;
        }
        Debug.Log("saving entity amount:" + entities.Count + "key: " + loadKey + "_" + entityRealm + "_" + sceneKey + "_entity_count");
        SaveIntToScene("entity_count", entities.Count);
    }

    /// <summary>
    /// Saves only the player inventory, after refreshing references and the slot prefix.
    /// </summary>
    public void SavePlayer(GameObject gameObject)
    {
        GatherFromPlayer(gameObject);
        SavePlayerInventory();
    }

    /// <summary>
    /// GatherFromPlayer must run first, because every step after it reads the references and the
    /// loadKey it sets.
    /// </summary>
    public void Save(GameObject player)
    {
        GatherFromPlayer(player);

        //save entities in scene
        SavePlayerInventory();
        // entityRealm is not changed here, so this writes back the value Load read.
        SaveInt("entityRealm", entityRealm);
        SaveSceneEntities(player);

        // Save player
        SaveString("player_currentScene", SceneManager.GetActiveScene().name);
        SaveInt("player_health", playerHealth.currentHealth);
        // Position is stored as localPosition, matching how Load restores it.
        SaveFloat("player_x", player.transform.localPosition.x);
        SaveFloat("player_y", player.transform.localPosition.y);
        CharacterCustomizing characterCustomizing = FindObjectOfType<CharacterCustomizing>();

        SaveInt("player_hairIndex", characterCustomizing.hairIndex);
        SaveInt("player_beardIndex", characterCustomizing.beardIndex);
        // Colour is stored as six hex digits without a leading #, e.g. pure red as FF0000; Load
        // adds the # back before parsing.
        SaveString("player_hairColor", ColorUtility.ToHtmlStringRGB(characterCustomizing.hairColor));

        //exp
        SaveInt("attack_exp", playerStats.Attack.GetExp());
        SaveInt("mining_exp", playerStats.Mining.GetExp());
        SaveInt("smithing_exp", playerStats.Smithing.GetExp());
        SaveInt("woodcutting_exp", playerStats.Woodcutting.GetExp());
        SaveInt("magic_exp", playerStats.Magic.GetExp());
        SaveInt("fishing_exp", playerStats.Fishing.GetExp());
        SaveInt("cooking_exp", playerStats.Cooking.GetExp());
        SaveInt("herblore_exp", playerStats.Herblore.GetExp());

        // QUESTS
        foreach (Quest quest in allQuests)
        {
            foreach (QuestTask task in quest.questTasks)
            {
                // The key joins quest title, task text and the task's position in the list; Load
                // builds the same key, so changing a quest title or task text leaves the old value
                // unread.
                string key = quest.title + "_" + task.text + "_" + quest.questTasks.IndexOf(task);
                SaveInt(key, BoolToInt(task.complete));
            }
        }
        //Sound manager
        PlayerPrefs.SetFloat("music_volume", soundManager.musicVolume);
        PlayerPrefs.SetFloat("sound_volume", soundManager.soundVolume);
        PlayerPrefs.SetFloat("ambience_volume", soundManager.ambienceVolume);

        // Stored with a fixed pattern and invariant culture; Load parses with the same pattern, so
        // both must change together.
        SaveString("teleport_timer_real", GameObject.Find("GAME_SCRIPTS").GetComponent<TeleportManager>().timeStamp.ToString("MM/dd/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture));

        // Equipped
        int index = 0;
        foreach (ItemContainer container in playerEquipment.GetAllEquipment())
        {
            SaveInt("equipping_" + index.ToString(), container.itemID);
            index++;
        }
        // Fills the rest of the ten equipment keys with 0, clearing ids left from a save that had
        // more items equipped; EquipItems reads the same ten keys and skips 0.
        for (int o = index; o < 10; o++)
        {
            SaveInt("equipping_" + o.ToString(), 0);
        }

        SaveInt("tutorial_hasRightClicked", BoolToInt(tutManager.hasTriedToRightClick));
        SaveInt("tutorial_unlockedInventory", BoolToInt(tutManager.shownInventory));
        SaveInt("tutorial_unlockedQuests", BoolToInt(tutManager.shownQuest));
        SaveInt("tutorial_unlockedStats", BoolToInt(tutManager.shownStats));
        SaveInt("tutorial_hasRecievedStoneClubHint", BoolToInt(tutManager.hasRecievedStoneClubHint));

        // Level scores are sent only when an object named API exists, and each post runs as its
        // own coroutine.
        if (GameObject.Find("API") != null)
        {
            API ApiSingleton = GameObject.Find("API").GetComponent<API>();
            StartCoroutine(ApiSingleton.PostScore("Attack level", playerStats.Attack.GetLevel()));
            StartCoroutine(ApiSingleton.PostScore("Mining level", playerStats.Mining.GetLevel()));
            StartCoroutine(ApiSingleton.PostScore("Fishing level", playerStats.Fishing.GetLevel()));
            StartCoroutine(ApiSingleton.PostScore("Smithing level", playerStats.Smithing.GetLevel()));
            StartCoroutine(ApiSingleton.PostScore("Alchemy level", playerStats.Herblore.GetLevel()));
            StartCoroutine(ApiSingleton.PostScore("Cooking level", playerStats.Cooking.GetLevel()));
            StartCoroutine(ApiSingleton.PostScore("Magic level", playerStats.Magic.GetLevel()));
        }
        // When an object of this name exists, each level is also passed to the hosting page
        // through Application.ExternalCall.
        if (GameObject.Find("KONGREGATE") != null)
        {
            Application.ExternalCall("kongregate.stats.submit", "Attack level", playerStats.Attack.GetLevel());
            Application.ExternalCall("kongregate.stats.submit", "Mining level", playerStats.Mining.GetLevel());
            Application.ExternalCall("kongregate.stats.submit", "Fishing level", playerStats.Fishing.GetLevel());
            Application.ExternalCall("kongregate.stats.submit", "Smithing level", playerStats.Smithing.GetLevel());
            Application.ExternalCall("kongregate.stats.submit", "Alchemy level", playerStats.Herblore.GetLevel());
            Application.ExternalCall("kongregate.stats.submit", "Cooking level", playerStats.Cooking.GetLevel());
            Application.ExternalCall("kongregate.stats.submit", "Magic level", playerStats.Magic.GetLevel());
        }
    }

    /// <summary>
    /// Uses the same slot layout as the player inventory, but under scene-wide keys that include
    /// the entity index, e.g. entity 2 slot 5 has its id stored as entity_2_slot_5_id.
    /// </summary>
    void SaveInventory(Inventory entityInventory, int entityIndex)
    {
        int slotIndex = 0;
        foreach (ItemContainer container in entityInventory.itemList)
        {
            SaveIntToScene("entity_" + entityIndex + "_slot_" + slotIndex + "_id", container.itemID);
            SaveIntToScene("entity_" + entityIndex + "_slot_" + slotIndex + "_x", container.quantity);
            SaveIntToScene("entity_" + entityIndex + "_slot_" + slotIndex + "_dur", container.durability);
            slotIndex++;
        }
    }

    /// <summary>
    /// Saves before switching scenes so the menu starts from the latest state.
    /// </summary>
    public void GoToMenu()
    {
        Save();
        SceneManager.LoadScene("MainMenu");
    }

    int BoolToInt(bool isTrue)
    {
        if (isTrue)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Only exactly 1 counts as true; missing keys read as 0 and give false.
    /// </summary>
    bool IntToBool(int value)
    {
        if (value == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Spawns the entities saved for this slot, realm and scene and adds them to the EntityManager
    /// list; it relies on GatherFromPlayer and the entityRealm read in Load having run. It returns
    /// at once when the list already holds entities, so a scene is not populated twice.
    /// </summary>
    public void LoadSceneEntities(GameObject player)
    {
        List<Entity> entities = GameObject.Find("GAME_SCRIPTS").GetComponent<EntityManager>().activeEntities;

        if (entities.Count > 0)
        {
            Debug.LogWarning("Did not load entities --- there already exists entities.");
            return;
        }
        // Get number of saved entities
        int entityCount = LoadIntFromScene("entity_count"); //only works if scene data was initialized first
        Debug.Log("amount of entities: " + entityCount + "      key: " + loadKey + "_" + entityRealm + "_" + sceneKey + "_entity_count");
        // A missing count reads as 0, so a scene never saved for this slot spawns nothing.
        for (int i = 0; i < entityCount; i++)
        {
            int entityID = LoadIntFromScene("entity_" + i + "_entityId");
            // The prefab is chosen by the saved type identifier, not by the list index.
            GameObject entityGameObject = EntityManager.InstantiateEntityGameObjectFromID(entityID);
            float posX = LoadFloatFromScene("entity_" + i + "_posX");
            float posY = LoadFloatFromScene("entity_" + i + "_posY");
            entityGameObject.name = "Spawned entity: " + entityGameObject.name;
            entityGameObject.transform.position = new Vector2(posX, posY);
            entities.Add(entityGameObject.GetComponent<Entity>());

            Inventory entityInventory = entityGameObject.GetComponent<Inventory>();
            if (entityInventory != null)
            {
                // Default contents are cleared now; the saved items are written at the end of the
                // frame by LoadItems, which reads the scene-wide keys.
                entityInventory.EmptyAllContainers();
                string slotKeyPrefix = "entity_" + i + "_slot_";
                StartCoroutine(LoadItems(entityInventory, slotKeyPrefix, true));
            }

            bush bush = entityGameObject.GetComponent<bush>();
            if (bush != null)
            {
                bush.secondsLeftToHarvest = LoadIntFromScene("entity_" + i + "_secondsLeftForHarvest");
                bush.UpdateBush();
            }

            NPC npc = entityGameObject.GetComponent<NPC>();
            if (npc != null)
            {
                npc.walkRangePos = new Vector2(LoadFloatFromScene("entity_" + i + "_walkRangeSourceX"), LoadFloatFromScene("entity_" + i + "_walkRangeSourceY")); ;
                npc.walkRangeX = LoadFloatFromScene("entity_" + i + "_walkRangeX");
                npc.walkRangeY = LoadFloatFromScene("entity_" + i + "_walkRangeY");
            }
        }
   }

    /// <summary>
    /// Restores the slot into the running scene. With no player_health key the slot counts as new:
    /// House_1 loads, initial entities are activated, the customization panel opens, and nothing
    /// else is read. Otherwise it restores the saved scene, entities, player state, quests,
    /// inventory, equipment, volumes, tutorial flags and teleport time in that order. Inventory and
    /// equipment are completed by coroutines at frame end.
    /// </summary>
    public void Load(GameObject player)
    {
        GatherFromPlayer(player);

        // Read before any scene-wide key, since those keys include the realm.
        entityRealm = LoadInt("entityRealm");

        if (!PlayerPrefs.HasKey(loadKey + "_player_health")) //No save file
        {
            SceneManager.LoadScene("House_1");
            FirstTimePlaying = true;
            GameObject.Find("GAME_SCRIPTS").GetComponent<EntityManager>().ActiveInitialEntities();
            FindObjectOfType<CharacterCustomizing>().OpenPanel();
            FindObjectOfType<TeleportManager>().timeStamp = new DateTime(2010, 9, 24);
            Debug.LogWarning("No load file");
            return;
        }

        string sceneName = LoadString("player_currentScene");
        if (SceneManager.GetActiveScene().name != sceneName)
        {
            Debug.Log("Loading ghetto solution");
            SceneManager.LoadScene(sceneName);
        }
        LoadSceneEntities(player);
        playerHealth.SetCurrentHealth(LoadInt("player_health"));
        float posX = LoadFloat("player_x");
        float posY = LoadFloat("player_y");
        player.transform.localPosition = new Vector2(posX, posY);
        // The movement target is set to the restored world position so it matches where the player
        // now stands.
        playerMovement.target = player.transform.position;

        //hair/beard
        CharacterCustomizing characterCustomizing = FindObjectOfType<CharacterCustomizing>();

        characterCustomizing.ChangeHair(LoadInt("player_hairIndex"));
        characterCustomizing.ChangeBeardByIndex(LoadInt("player_beardIndex"));

        Color parsedColor = Color.black;
        // If the stored text does not parse, the hair colour is left unchanged.
        if (ColorUtility.TryParseHtmlString("#" + LoadString("player_hairColor"), out parsedColor))
        {
            characterCustomizing.ChangeHairColor(parsedColor);
        }

        //exp
        playerStats.Attack.SetExperience(LoadInt("attack_exp"));
        playerStats.Mining.SetExperience(LoadInt("mining_exp"));
        playerStats.Smithing.SetExperience(LoadInt("smithing_exp"));
        playerStats.Woodcutting.SetExperience(LoadInt("woodcutting_exp"));
        playerStats.Magic.SetExperience(LoadInt("magic_exp"));
        playerStats.Fishing.SetExperience(LoadInt("fishing_exp"));
        playerStats.Cooking.SetExperience(LoadInt("cooking_exp"));
        playerStats.Herblore.SetExperience(LoadInt("herblore_exp"));
        // Called only after all experience values have been set.
        player.GetComponent<Player>().UpdateMaxHealth();


        // Any completed task also unlocks the quest panel below, even when the tutorial flag is
        // not set.
        bool hadAtLeastOneCompleteTask = false;
        // QUESTS
        foreach (Quest quest in allQuests)
        {
            int amountOfTasks = quest.questTasks.Count - 1;
            int index = 1;
            foreach (QuestTask task in quest.questTasks)
            {
                string key = quest.title + "_" + task.text + "_" + quest.questTasks.IndexOf(task);
                bool value = IntToBool(LoadInt(key));
                task.complete = value;
                if (value == true)
                {
                    hadAtLeastOneCompleteTask = true;
                }
                if (index == amountOfTasks && value == true)
                {
                    quest.finished = true;
                }
                index++;
            }
        }

        // Runs after every task flag has been set from the save.
        FindObjectOfType<QuestManager>().CheckForAdvancementAll();

        // false selects the player-wide keys written by SavePlayerInventory.
        StartCoroutine(LoadItems(playerInventory, "player_inventory_itemContainer_", false));

        StartCoroutine(EquipItems());

        //Sound manager
        soundManager.ambienceControl(PlayerPrefs.GetFloat("ambience_volume"));
        soundManager.volumeControl(PlayerPrefs.GetFloat("sound_volume"));
        soundManager.musicControl(PlayerPrefs.GetFloat("music_volume"));
        soundManager.UpdateSliders();
        tutManager.hasTriedToRightClick = IntToBool(LoadInt("tutorial_hasRightClicked"));
        tutManager.hasRecievedStoneClubHint = IntToBool(LoadInt("tutorial_hasRecievedStoneClubHint"));
        if (IntToBool(LoadInt("tutorial_unlockedInventory")))
        {
            tutManager.EnableInventoryOnDefault();
        }
        if (IntToBool(LoadInt("tutorial_unlockedQuests")) || hadAtLeastOneCompleteTask)
        {
            tutManager.EnableQuestOnDefault();
            Debug.Log("One task complete: " + hadAtLeastOneCompleteTask + " |  or the key: tutorial_unlockedQuests is true");
        }
        if (IntToBool(LoadInt("tutorial_unlockedStats")))
        {
            tutManager.EnableStatsDefault();
        }

        // Teleport timestamp
        string format = "MM/dd/yyyy HH:mm:ss.fff";
        // ParseExact throws a FormatException when the stored text does not match the pattern Save
        // wrote with.
        GameObject.Find("GAME_SCRIPTS").GetComponent<TeleportManager>().timeStamp = DateTime.ParseExact(LoadString("teleport_timer_real"), format, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// After the frame ends, reads the ten equipment keys and, for each nonzero id, equips the
    /// first container in the player inventory that holds that id. It therefore depends on the
    /// inventory already holding those items.
    /// </summary>
    IEnumerator EquipItems()
    {
        yield return new WaitForEndOfFrame();
        // Equip
        for (int i = 0; i < 10; i++)
        {
            string key = "equipping_" + i;
            int itemID = LoadInt(key);
            if (itemID != 0)
            {
                playerEquipment.Equip(playerInventory.GetFirstItemContainerByID(itemID),false);
            }
        }
    }

    /// <summary>
    /// Fills slots 0 to maxSlots-1 in place. key is a prefix such as
    /// player_inventory_itemContainer_, so slot 3's id is read from that prefix plus 3_id.
    /// Player-wide values are read first and are replaced by scene-wide ones when fromScene is
    /// true. Slots whose id is 0 are left untouched, so entity slots stay empty after the earlier
    /// EmptyAllContainers call.
    /// </summary>
    IEnumerator LoadItems(Inventory inventory, string key, bool fromScene)
    {
        yield return new WaitForEndOfFrame();
        // Get exact Inventory
        for (int i = 0; i < inventory.maxSlots; i++)
        {
            int itemID = LoadInt(key + i + "_id");
            int amount = LoadInt(key + i + "_x");
            int durability = LoadInt(key + i + "_dur");
            if (fromScene)
            {
                 itemID = LoadIntFromScene(key + i + "_id");
                 amount = LoadIntFromScene(key + i + "_x");
                 durability = LoadIntFromScene(key + i + "_dur");
            }
            if (itemID != 0)
            {
                inventory.itemList[i].itemID = itemID;
                inventory.itemList[i].quantity = amount;
                inventory.itemList[i].durability = durability;
            }
        }
    }

    /// <summary>
    /// Each run waits 30 seconds, saves, then starts a fresh copy of itself, giving a save every 30
    /// seconds for as long as the coroutine keeps running.
    /// </summary>
    IEnumerator AutoSave()
    {
        yield return new WaitForSeconds(30);

        Save();

        StartCoroutine(AutoSave());
    }
}
