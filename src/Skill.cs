using UnityEngine;

public class Skill
{
    // A skill has a title, e.g. Attack
    // The verb refers to 'Your X has increased', e.g. 'increased'
    // A skill also has experience!
    // When gaining experience, it is added, after which the level is updated
    public int level = 1;
    public delegate void GainExpAction();
    public event GainExpAction OnGainExp;
    public enum Type
    {
        Attack,
        Mining,
        Smithing,
        Woodcutting,
        Magic,
        Fishing,
        Alchemy,
        Cooking
    };

    public Type type;
    public GameObject owner;
    private string longDescription;
    private string verb;
    private string title;
    private int experience = 0;

    public Skill(string title, string verb, GameObject owner, Type type)
    {
        this.type = type;
        this.owner = owner;
        this.title = title;
        this.verb = verb;

    }
    // The variable amount defines by how much the experience will increase
    // This will happen when the skill gets used, e.g. using forestry to cut a tree or attack
    public void IncreaseExperience(int amount)
    {
        // Zero or negative amounts are ignored completely, and OnGainExp is not raised for them.
        if(amount > 0)
        {
            this.experience += amount;

            // Check if any delegates are available
            if(OnGainExp != null) OnGainExp(); // Will call e.g. xptext script to show you gained exp

            // Only an owner tagged "Player" is checked for advancement, so other owners gain
            // experience without ever levelling here.
            if (owner.tag == "Player")
            {
                // When a level is gained, the "+amount" process line is skipped, because
                // LevelUpEffects posts "LEVEL UP" instead.
                if (!CheckForAdvancement())
                {
                    GameObject.Find("GAME_SCRIPTS").GetComponent<StatsManager>().UpdateProcess(this, "+" + amount);
                }
            }
        }
    }

    // These experience values add up until the skill level is increased over 1 (based on the experience)
    private bool CheckForAdvancement()
    {
        // The recursion handles a gain that crosses several thresholds, and each level plays its
        // own chat, sound and effect.
        if (HasLeveledUp()) // might be enough to gain multiple levels at once
        {
            LevelUp();
            LevelUpEffects();

            CheckForAdvancement(); // Check again

            return true;
        }
        else
        {
            return false;
        }
    }

    private void LevelUp()
    {
        // Increase the level of this skill
        this.level += 1;
        GameObject.Find("GAME_SCRIPTS").GetComponent<StatsManager>().UpdateStatLevel(this, this.level);
    }
    /// <summary>
    /// The owner must have a Living component to show the effect.
    /// </summary>
    private void LevelUpEffects()
    {
        StatsManager manager = GameObject.Find("GAME_SCRIPTS").GetComponent<StatsManager>();

        Chat.StaticNewLocalTextIcon("Congratulations, you have advanced your " + this.title + " level!", Chat.ChatType.Level);
        Chat.StaticNewLocalTextIcon("Your " + this.title + " level is now " + this.level + "!", Chat.ChatType.Level);
        manager.UpdateProcess(this, "LEVEL UP");
        SoundManager.PlaySound(manager.levelUpSound);
        Living ownerLiving = owner.GetComponent<Living>();
        GameObject effect = GameObject.Find("GAME_SCRIPTS").GetComponent<EffectsManager>().levelUp;
        ownerLiving.Effect(effect);

        // Check unlocks
        manager.CheckUnlocks(this);
    }

    public string GetTitle()
    {
        return this.title;
    }
    public int GetExp()
    {
        return this.experience;
    }
    public int GetLevel()
    {
        return this.level;
    }
    public string GetVerb()
    {
        return this.verb;
    }
    public string GetLongDescription()
    {
        return this.longDescription;
    }
    public void AddToDescription(string text)
    {
        this.longDescription += text + "\n";
    }
    // Used for setting experience during load or level overrides
    public void SetExperience(int experience)
    {
        this.experience = experience;

        // If experience is set externally
        // Check if the target experience is bigger than the current level would give more levels
        while (HasLeveledUp())
        {
            LevelUp();
        }

        // After this, we can check the stats once
        // Setting the experience to 500 doesn't have a level-by-level increase, but is a single huge jump
        GameObject.Find("GAME_SCRIPTS").GetComponent<StatsManager>().UpdateSkillInfo(this);
    }

    private bool HasLeveledUp()
    {
        // LevelRequirements[n] is the experience needed to reach level n. For example, at level 1
        // this compares against LevelRequirements[2]. The table must have an entry at level + 1,
        // or the index throws.
        if (this.experience >= StatsManager.LevelRequirements[this.level + 1])
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
