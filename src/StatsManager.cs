/*
 * Builds the player's skill list and its stats panel, keeps the panel's level and experience text
 * current, and reports what a new level unlocks. Start fills the shared LevelRequirements table
 * once, creates the skills, and then GenerateStatsUI clones one display per skill and keeps them
 * in skillUIList. UpdateStatLevel, UpdateSkillInfo and UpdateProcess find those displays by
 * matching the GameObject name to the skill title, so titles must stay unique and unchanged.
 * CheckUnlocks scans recipes, equipment or resource prefabs for entries whose requirement equals
 * the new level and posts one chat line.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatsManager : MonoBehaviour
{

    public enum SkillType
    {
        Mining,
        Attack,
        Smithing,
        Herblore,
        Crafting,
        Fishing,
        Cooking,
        Wooductting,
        Charming,
        Flexibility
    }

    public GameObject statsPanel;

    public GameObject skillDisplayObject;

    /// <summary>
    /// Shared by every StatsManager instance: maps a level to the experience needed to reach it,
    /// with keys 2 through 102.
    /// </summary>
    public static Dictionary<int, int> LevelRequirements = new Dictionary<int, int>();

    public List<Skill> skillList = new List<Skill>();

    private List<GameObject> skillUIList = new List<GameObject>();

    public AudioClip levelUpSound;

    // Use this for initialization
    void Start()
    {
        // Only the first Start to find the table empty fills it, so a second instance does not
        // call Dictionary.Add with keys that already exist.
        if (LevelRequirements.Keys.Count == 0)
        {
            GenerateLevelRequirements();
        }

        Skill miningSkill = new Skill("Mining", "Mine", null, Skill.Type.Mining);
        Skill attackSkill = new Skill("Attack", "Equip", null, Skill.Type.Attack);
        Skill smithingSkill = new Skill("Smithing", "Make", null, Skill.Type.Smithing);
        Skill herbloreSkill = new Skill("Alchemy", "Make", null, Skill.Type.Alchemy);
        Skill fishingSkill = new Skill("Fishing", "Fish", null, Skill.Type.Fishing);
        Skill woodcuttingSkill = new Skill("Woodcutting", "Cut", null, Skill.Type.Woodcutting);
        Skill cookingSkill = new Skill("Cooking", "Cook", null, Skill.Type.Cooking);
        Skill magicSkill = new Skill("Magic", "Cast", null, Skill.Type.Magic);

        // Displays are created in this list's order, not the order above, so Woodcutting is added
        // last.
        skillList.Add(miningSkill);
        skillList.Add(attackSkill);
        skillList.Add(smithingSkill);
        skillList.Add(herbloreSkill);
        skillList.Add(fishingSkill);
        skillList.Add(cookingSkill);
        skillList.Add(magicSkill);
        skillList.Add(woodcuttingSkill);

        GenerateStatsUI();
    }

    /// <summary>
    /// Clones skillDisplayObject once per skill under the panel found by path, then fills in its
    /// level, icon and experience text and attaches a SkillDisplay and a Button. Each clone is
    /// named after the skill title, which the later update methods rely on to find it. The icon
    /// comes from Resources at Sprites/Skills/ plus the title.
    /// </summary>
    private void GenerateStatsUI()
    {
        foreach(Skill skill in skillList)
        {
            // This local statsPanel hides the public field of the same name, and the panel is
            // looked up by path on every pass.
            GameObject statsPanel = GameObject.Find("Canvas/Inventory Panel/StatsPanel/Stats Panel");
            GameObject skillDisplayStats = Instantiate(skillDisplayObject);
            skillDisplayStats.name = skill.GetTitle();
            skillDisplayStats.transform.SetParent(statsPanel.transform);

            skillDisplayStats.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = skill.level.ToString();

            skillDisplayStats.transform.Find("Background").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Sprites/Skills/" + skill.GetTitle());

            // Shows current experience over the threshold for the next level, so level 1 with 50
            // experience reads 50/80. The lookup needs level + 1 to fall within 2 through 102.
            skillDisplayStats.transform.Find("EXPTEXT").GetComponent<UnityEngine.UI.Text>().text = skill.GetExp() + "/" + LevelRequirements[skill.GetLevel()+1];

            skillDisplayStats.AddComponent<SkillDisplay>().skill = skill;
            skillDisplayStats.AddComponent<UnityEngine.UI.Button>();

            skillUIList.Add(skillDisplayStats);
        }

    }

    /// <summary>
    /// Changes only the level text, on every display whose name equals the skill title. The
    /// experience text is handled by UpdateSkillInfo.
    /// </summary>
    public void UpdateStatLevel(Skill skill, int level)
    {
        foreach (GameObject skillUIElement in skillUIList) {
            if (skillUIElement.name == skill.GetTitle())
            {
                skillUIElement.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = level.ToString();
            }
        }
    }

    /// <summary>
    /// The sprite and text are written onto the skillProgress object held by UIManager before it is
    /// cloned under the canvas, so the new popup copies them. The popup starts at the
    /// SkillProgressPosition anchor, and the skill's experience text is refreshed afterwards.
    /// </summary>
    public void UpdateProcess(Skill skill, string popupText)
    {
        GameObject processUI = GameObject.Find("GAME_SCRIPTS").GetComponent<UIManager>().skillProgress;

        Transform processAnchor = GameObject.Find("SkillProgressPosition").transform;
        Transform canvas = GameObject.Find("Canvas").transform;

        processUI.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Sprites/Skills/" + skill.GetTitle());
        processUI.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = popupText;

        processUI.transform.position = processAnchor.position;


        Instantiate(processUI, canvas);

        UpdateSkillInfo(skill);

    }

    /// <summary>
    /// Rewrites only the experience text, in the same current/next-threshold form that
    /// GenerateStatsUI uses.
    /// </summary>
    public void UpdateSkillInfo(Skill skill)
    {
        foreach (GameObject skillUIElement in skillUIList)
        {
            if (skillUIElement.name == skill.GetTitle())
            {
                skillUIElement.transform.Find("EXPTEXT").GetComponent<UnityEngine.UI.Text>().text = skill.GetExp() + "/" + LevelRequirements[skill.GetLevel()+1];
            }
        }

        

    }

    /// <summary>
    /// Each threshold is the previous one times 1.2 plus 80, truncated: level 2 = 80, 3 = 176, 4 =
    /// 291. The highest levels are held at int.MaxValue.
    /// </summary>
    private void GenerateLevelRequirements()
    {
        int requirement = 80;
        // Adds 101 entries, for levels 2 through 102. Level 1 gets no entry.
        for(int i = 2; i <= 102; i++)
        {
            LevelRequirements.Add(i, requirement);

            // The product is computed as a double, so it can go past int.MaxValue before Min
            // clamps it and the cast back to int runs.
            requirement = (int)System.Math.Min(requirement * 1.20 + 80, int.MaxValue);

        }
    }

    /// <summary>
    /// Only the Attack title has an extra effect, which recalculates the player's maximum health.
    /// Other titles match no case and do nothing.
    /// </summary>
    public void OtherBenefits(Skill skill)
    {
        string skillTitle = skill.GetTitle();

        switch (skillTitle)
        {
            case ("Attack"):
                Player player = Singleplayer.GetPlayer().GetComponent<Player>();
                player.UpdateMaxHealth();
                break;
        }
    }

    /// <summary>
    /// Recalculates maximum health for any skill, then collects what the skill's current level
    /// unlocks. Titles with no case here, such as Alchemy or Magic, leave the list empty, so no
    /// message is posted.
    /// </summary>
    public void CheckUnlocks(Skill skill)
    {

        Player player = Singleplayer.GetPlayer().GetComponent<Player>();
        player.UpdateMaxHealth();

        List<string> newUnlocks = new List<string>();

        switch(skill.GetTitle())
        {
            case ("Cooking"):
                newUnlocks = GetUnlockedCookingRecipes(skill.GetLevel());
                break;
            case ("Smithing"):
                newUnlocks = GetUnlockedSmithingRecipes(skill.GetLevel());
                break;
            case ("Mining"):
                newUnlocks = GetUnlockedMiningRecipes(skill.GetLevel());
                break;
            case ("Attack"):
                newUnlocks = GetUnlockedAttackEquipment(skill.GetLevel());
                break;
            case ("Fishing"):
                newUnlocks = GetUnlockedFishingFish(skill.GetLevel());
                break;
            case ("Woodcutting"):
                newUnlocks = GetUnlockedTreesToCut(skill.GetLevel());
                break;

        }

        // One or two unlocks are named and joined with " and ". For example, the verb Cook with
        // Bread and Cake gives "You can now cook Bread and Cake!".
        if (newUnlocks.Count >= 1 && newUnlocks.Count < 3)
        {
            bool firstTime = true;
            string text = "You can now " + skill.GetVerb().ToLower() + " ";
            foreach (string item in newUnlocks)
            {
                if (firstTime)
                {
                    text += item;
                    firstTime = false;
                } else
                {
                    text += " and " + item;
                }
            }
            text += "!";
            Chat.StaticNewLocalText(text);
        }
        
        // Three or more unlocks get one general message instead of a list of names.
        if(newUnlocks.Count >= 3)
        {
            string text = "You can now " + skill.GetVerb().ToLower() + " a lot of new things!";
            Chat.StaticNewLocalText(text);
        }
        
    }

    /// <summary>
    /// For each fireplace recipe whose requirement equals the level, reports the item of its first
    /// ingredient, not the recipe result. Only recipes under the Fireplace_Recipes object are
    /// searched.
    /// </summary>
    private List<string> GetUnlockedCookingRecipes(int level)
    {
        List<string> unlocks = new List<string>();

        CraftingStationRecipe[] fireplaceRecipes = GameObject.Find("Fireplace_Recipes").GetComponentsInChildren<CraftingStationRecipe>();

        foreach(CraftingStationRecipe recipe in fireplaceRecipes)
        {
            if(recipe.requirementLevel == level)
            {
                unlocks.Add(recipe.ingredientList[0].recipe.GetComponent<Item>().itemName);
            }
        }

        return unlocks;
    }

    /// <summary>
    /// Searches both anvil and furnace recipes, and anvil results come first in the list.
    /// </summary>
    private List<string> GetUnlockedSmithingRecipes(int level)
    {
        List<string> unlocks = new List<string>();

        CraftingStationRecipe[] anvilRecipes = GameObject.Find("Anvil_Recipes").GetComponentsInChildren<CraftingStationRecipe>();
        CraftingStationRecipe[] furnaceRecipes = GameObject.Find("Furnace_Recipes").GetComponentsInChildren<CraftingStationRecipe>();

        foreach(CraftingStationRecipe recipe in anvilRecipes)
        {
            if (recipe.requirementLevel == level)
            {
                unlocks.Add(recipe.result.GetComponent<Item>().itemName);
            }
        }

        foreach (CraftingStationRecipe recipe in furnaceRecipes)
        {
            if (recipe.requirementLevel == level)
            {
                unlocks.Add(recipe.result.GetComponent<Item>().itemName);
            }
        }

        return unlocks;
    }

    private List<string> GetUnlockedMiningRecipes(int level)
    {
        return GetUnlockedResource(level, "Ores");
    }

    private List<string> GetUnlockedAttackEquipment(int level)
    {
        List<string> unlocks = new List<string>();

        List<GameObject> allItems = ItemManager.staticItems;

        //Go through every single item in the item manager and if it is equipment and has requirements equal to the level and type then is adds that item to the list

        foreach (GameObject item in allItems)
        {
            // Items without an Equipment component are skipped.
            Equipment equipment = item.GetComponent<Equipment>();
            if (equipment != null)
            {

                // An item with several matching Attack requirements is added once per match.
                foreach (Equipment.EquipmentRequirement requirement in equipment.requirements)
                {
                    if (requirement.type == Skill.Type.Attack && requirement.level == level)
                    {
                        unlocks.Add(equipment.GetTitle());
                    }
                }
            }
        }

        return unlocks;
    }

    private List<string> GetUnlockedFishingFish(int level)
    {
        return GetUnlockedResource(level, "Fishing");
    }

    private List<string> GetUnlockedTreesToCut(int level)
    {
        return GetUnlockedResource(level, "Trees");
    }

    /// <summary>
    /// Loads every prefab under Resources/Prefabs/ plus the folder name and instantiates each one
    /// to read its Resource level requirement. On an exact match with the level, it collects the
    /// Interactable title.
    /// </summary>
    private List<string> GetUnlockedResource(int level, string resourceFolder)
    {
        List<string> unlocks = new List<string>();

        Object[] resourcePrefabs = Resources.LoadAll("Prefabs/" + resourceFolder);
        for (int i = 0; i < resourcePrefabs.Length; i++)
        {
            GameObject resourceObject = Instantiate(resourcePrefabs[i] as GameObject);
            if (resourceObject.GetComponent<Resource>().levelRequirement == level)
            {
                unlocks.Add(resourceObject.GetComponent<Interactable>().title);
            }
            // Each copy is destroyed right after it is checked, and Unity carries out the destroy
            // at the end of the frame.
            Destroy(resourceObject);
        }

        return unlocks;
    }

}
