using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules jobs 9 to 16 rest on, through the game's own code on the built example world: levels
/// from experience, gathering checks and wear, station ingredient counts and levels, cooking by
/// level, quest task order and rewards, and potion effects wearing off.
/// </summary>
public class SkillRuleTests : GameTest
{
    static GameObject Player => ExampleGame.Player;
    static Stats PlayerStats => Player.GetComponent<Stats>();
    static Inventory Bag => Player.GetComponent<Inventory>();

    static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    [Fact]
    public void Levels_FollowTheExperienceTable_SeveralAtOnce()
    {
        Assert.Equal(new[] { 80, 176, 291, 429 },
            new[] { StatsManager.LevelRequirements[2], StatsManager.LevelRequirements[3], StatsManager.LevelRequirements[4], StatsManager.LevelRequirements[5] });

        Skill mining = PlayerStats.Mining;
        mining.IncreaseExperience(79);
        Assert.Contains("Mining 1 (79/80 xp)", Play());

        mining.IncreaseExperience(221); // 300: past 80, 176 and 291 in one gain
        string gained = Play();
        Assert.Equal(4, mining.GetLevel());
        Assert.Contains("Mining 4 (300/429 xp)", gained);
        foreach (int level in new[] { 2, 3, 4 })
            Assert.Contains("chat: Your Mining level is now " + level + "!", gained);
        Assert.Equal(3, Count(gained, "Congratulations, you have advanced your Mining level!"));

        // Experience set at once (as a load does) levels silently.
        PlayerStats.Cooking.SetExperience(176);
        string set = Play();
        Assert.Contains("Cooking 3 (176/291 xp)", set);
        Assert.DoesNotContain("Cooking level", set);
    }

    [Fact]
    public void Gathering_NeedsLevelToolAndBait_WearsTheToolByTheNodesHealth()
    {
        // Fishing: the rod is needed, then bait; one bait goes per catch.
        Assert.Contains("chat: You need to be equipping a fishing rod to fish here.", Play("click -9 -2", "wait 5"));
        Play("click -3 3", "wait 4", "slot 1", "click -2 3", "wait 2");
        Bag.AddItemByID(12, Player, 1); // two baits
        string fished = Play("click -9 -2", "wait 6");
        Assert.Contains("Raw fish x1", fished);
        Assert.Contains("Fishing bait x1", fished);
        Assert.Contains("Fishing rod x1, durability 47/50", fished); // the spot's health is 3
        int xp = PlayerStats.Fishing.GetExp();
        Assert.InRange(xp, 18, 21); // 20 +- 10 %, top excluded

        // Mining: Mining 10 opens the iron rock that level 1 was refused.
        Play("slotmenu 1", "choose Unequip", "click -4 3", "wait 4", "slot 4"); // after rod, bait, fish
        Assert.Contains("chat: You need a Mining level of 10 to mine this rock", Play("click -7 -2", "wait 4"));
        PlayerStats.Mining.SetExperience(StatsManager.LevelRequirements[10]);
        GameObject glint = new GameObject("Glint");   // a child sprite, hidden while the rock is spent
        glint.AddComponent<SpriteRenderer>();
        glint.transform.SetParent(GameObject.Find("Iron rock").transform, false);
        string iron = Play("click -7 -2", "wait 6");
        Assert.DoesNotContain("Mining level of 10", iron);
        Assert.Contains("Iron ore (", iron);
        Assert.Contains("Pickaxe x1, durability 42/50", iron); // the rock's health is 8
        Assert.False(glint.activeSelf);
        Play("wait 10");
        Assert.True(glint.activeSelf);
    }

    [Fact]
    public void Station_TakesIngredientsTimesAmount_AndHidesRecipesAboveTheLevel()
    {
        Bag.AddItemByID(15, Player, 3); // Copper ore
        string window = Play("click -6 -5", "wait 4", "ui Canvas/Crafting window/Amount 4");
        Assert.Contains("3/4 | Copper ore", window);
        Assert.Contains("chat: You are missing some ingredients.", Play("ui Canvas/Crafting window/Craft"));
        Assert.Equal(3, Bag.GetAmountOfItem(15));

        // The too-high recipe's button does nothing; the copper recipe stays selected.
        Assert.Contains("3/4 | Copper ore", Play("ui Canvas/Crafting window/Recipes/Content/Requires 10 Smithing"));

        string made = Play("ui Canvas/Crafting window/Amount 3", "ui Canvas/Crafting window/Craft", "wait 2");
        Assert.Contains("Copper bar x3", made);
        Assert.Equal(0, Bag.GetAmountOfItem(15));
        Assert.Contains("Smithing 1 (45/80 xp)", made);

        // At Smithing 10 the iron recipe opens and shows its own ingredient.
        PlayerStats.Smithing.SetExperience(StatsManager.LevelRequirements[10]);
        string iron = Play("click -6 -5", "wait 2", "ui Canvas/Crafting window/Recipes/Content/Iron bar");
        Assert.DoesNotContain("Requires 10 Smithing", iron);
        Assert.Contains("0/1 | Iron ore", iron);
    }

    [Fact]
    public void Fire_CooksOrBurnsByTheCookingLevel()
    {
        GameObject fire = GameObject.Find("Recipes/Tinderbox + Logs").GetComponent<Recipe>().result_item;
        Player.GetComponent<Living>().BuildStructure(fire);
        Bag.AddItemByID(21, Player, 10); // Raw fish

        // Level 1 against a level 1 fish: rolls 2..109 must beat 52, so some burn.
        Play("rightclick 0 0", "choose Cook", "ui Canvas/Crafting window/Amount 10", "ui Canvas/Crafting window/Craft", "wait 2");
        int cooked = Bag.GetAmountOfItem(22), burnt = Bag.GetAmountOfItem(23);
        Assert.Equal(10, cooked + burnt);
        Assert.True(burnt > 0 && cooked > 0, cooked + " cooked, " + burnt + " burnt");
        Assert.Equal(20 * cooked, PlayerStats.Cooking.GetExp());
        Assert.Equal(0, Bag.GetAmountOfItem(21));

        // Cooking 30 rolls 60 or more: nothing burns.
        PlayerStats.Cooking.SetExperience(StatsManager.LevelRequirements[30]);
        Bag.AddItemByID(21, Player, 5);
        Play("rightclick 0 0", "choose Cook", "ui Canvas/Crafting window/Amount 5", "ui Canvas/Crafting window/Craft", "wait 2");
        Assert.Equal(cooked + 5, Bag.GetAmountOfItem(22));
        Assert.Equal(burnt, Bag.GetAmountOfItem(23));
    }

    [Fact]
    public void Quest_TasksCompleteOnlyInOrder_AndRewardOnce()
    {
        QuestManager quests = GameObject.Find("GAME_SCRIPTS").GetComponent<QuestManager>();
        Quest quest = GameObject.Find("Quests/A new beginning").GetComponent<Quest>();

        // Berries and the club come before talking: nothing moves, and a wrong trigger does nothing.
        string early = Play("click -3 -2", "wait 4", "click -6 3", "wait 4", "click -5 3", "wait 2", "slotmenu 2", "choose Use", "slot 3", "wait 2");
        quests.TriggerTask("Wolf");
        Assert.DoesNotContain("A new beginning~", early + Play());
        Assert.False(quest.questTasks[0].complete);

        // Talking unlocks the held berries and the made club too, one task a frame, then the finish.
        Match oldMan = Regex.Match(Play(), @"Old man \((-?[\d.]+), (-?[\d.]+)\)"); // he wanders
        string done = Play("click " + oldMan.Groups[1].Value + " " + oldMan.Groups[2].Value, "wait 4");
        Assert.Contains("chat: You have embarked on the quest ~A new beginning~", done);
        Assert.Equal(2, Count(done, "chat: ~A new beginning~ journal updated."));
        Assert.Contains("chat: You have completed the A new beginning quest!", done);
        Assert.Equal(5, Bag.GetAmountOfItem(4));

        quests.CheckForAdvancementAll();
        Assert.DoesNotContain("completed", Play("wait 1"));
        Assert.Equal(5, Bag.GetAmountOfItem(4));
    }

    [Fact]
    public void Potions_UndoTheirEffectWhenTheTimeIsUp()
    {
        CombatEntity combat = Player.GetComponent<CombatEntity>();
        Living living = Player.GetComponent<Living>();
        EarthMovement movement = Player.GetComponent<EarthMovement>();
        float recharge = combat.attackRechargeTime, gathering = living.resourceGatheringSpeed, speed = movement.baseSpeed;

        Play("click -4 4", "wait 3", "click -3 4", "wait 2", "slot 1", "wait 1", "slot 2", "wait 1");
        Assert.Equal(recharge / 2, combat.attackRechargeTime, 3);
        Assert.Equal(gathering * 2, living.resourceGatheringSpeed, 3);
        Assert.Equal(speed + 1, movement.baseSpeed, 3);

        Assert.DoesNotContain("effect", Play("wait 31"));
        Assert.Equal(recharge, combat.attackRechargeTime, 3);
        Assert.Equal(gathering, living.resourceGatheringSpeed, 3);
        Assert.Equal(speed, movement.baseSpeed, 3);
    }
}
