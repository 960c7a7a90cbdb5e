/*
 * Plays the example game through text commands and checks the output each Play call prints: chat
 * lines, popups, skills, slots and the positions of things. Game state carries over between Play
 * calls within a test, so each job is a chain of steps that build on earlier ones. The helpers
 * read numbers and positions from that output, always taking the last match so they reflect the
 * latest state.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 9 to 16 (eating, potions, gathering, the bush, skills, stations, cooking, quests), each
/// played with the example's commands as a new player would, one harmless mistake included.
/// </summary>
public class SkillJobTests : GameTest
{
    /// <summary>The player's health in the last `show` of the output.</summary>
    static int Health(string output) => int.Parse(Regex.Matches(output, @"health (\d+)/").Last().Groups[1].Value);

    /// <summary>The (x, y) `show` last printed for the thing or creature of that name.</summary>
    static string At(string output, string name)
    {
        // Escaping the name keeps its characters literal, and the pattern allows negative and
        // decimal coordinates. The returned "x y" can be appended straight to a click command.
        // Last() throws if the name was never printed.
        Match m = Regex.Matches(output, Regex.Escape(name) + @" \((-?[\d.]+), (-?[\d.]+)\)").Last();
        return m.Groups[1].Value + " " + m.Groups[2].Value;
    }

    /// <summary>
    /// Keeps only the text from the last scene printout on, so checks on it ignore earlier shows in
    /// the same output. It throws if no such printout exists.
    /// </summary>
    static string LastShow(string output) => output.Substring(output.LastIndexOf("scene House_1"));

    [Fact]
    public void Job09_EatAndDrink()
    {
        // Eating at full health is refused in chat and leaves the mushroom in slot 1.
        string full = Play("click 1 4", "wait 3", "click -5 4", "wait 3", "slot 1");
        Assert.Contains("chat: You have full health.", full);
        Assert.Contains("slot 1: Mushroom x1", full);

        // The rat is clicked where its position was last printed.
        int hurt = Health(Play("click " + At(full, "Rat"), "wait 10")); // the rat bites back
        Assert.True(hurt < 10, "the rat fight should hurt the player");

        string drunk = Play("slotmenu 2", "choose Drink", "wait 1");
        // The potion heals 5 but never past 10: a health of 3 becomes 8, and 7 becomes 10.
        Assert.Equal(System.Math.Min(10, hurt + 5), Health(drunk));
        // Drinking leaves an empty vial in the potion's slot and does not touch the mushroom.
        Assert.Contains("slot 2: Empty vial x1", LastShow(drunk));
        Assert.Contains("slot 1: Mushroom x1", LastShow(drunk));
    }

    [Fact]
    public void Job10_Potions()
    {
        // One second after drinking, the effect shows 29 s left and the slot holds an empty vial.
        string drunk = Play("click -4 4", "wait 14", "click -4 4.05", "wait 1", "slot 1", "wait 1");
        Assert.Contains("speed effect 29 s left", drunk);
        Assert.Contains("slot 1: Empty vial x1", drunk);

        // A second potion taken while the effect runs is refused and kept.
        string second = Play("slot 2");
        Assert.Contains("chat: You already have this effect.", second);
        Assert.Contains("slot 2: Speed potion x1", second);

        string after = Play("wait 30");
        Assert.DoesNotContain("speed effect", after);
    }

    [Fact]
    public void Job11_Gather()
    {
        // Without a pickaxe the rock refuses. With the pickaxe equipped, the iron rock still
        // refuses a level 1 miner.
        Assert.Contains("chat: You need to be equipping a pickaxe to mine this rock.", Play("click -5 -2", "wait 4"));
        Assert.Contains("chat: You need a Mining level of 10 to mine this rock", Play("click -4 3", "wait 4", "slot 1", "click -7 -2", "wait 4"));

        string mined = Play("click -5 -2", "wait 8");
        // One rock gives 18 to 21 xp and wears the pickaxe to between 40 and 49. The rock is
        // replaced by copper ore on the ground.
        Assert.Matches(@"Mining 1 \((1[89]|2[01])/80 xp\)", mined);
        Assert.Matches(@"slot 1: Pickaxe x1, durability (4[0-9])/50, equipped", mined);
        Assert.Contains("Copper ore (", LastShow(mined));
        Assert.DoesNotContain("Copper rock (", LastShow(mined)); // spent

        Assert.Contains("Copper rock (", Play("wait 12")); // grown back after 10 s
    }

    [Fact]
    public void Job12_PickABush()
    {
        // The full-bush sprite is kept so it can be compared after regrowth.
        bush berryBush = Object.FindObjectOfType<bush>();
        Sprite full = berryBush.GetComponent<SpriteRenderer>().sprite;

        Assert.Contains("slot 1: Berries x1", Play("click -3 -2", "wait 3"));
        Assert.Equal("Bush (empty)", berryBush.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Contains("slot 1: Berries x1", Play("click -3 -2", "wait 2")); // empty: nothing more

        Play("wait 16");
        Assert.Equal(full, berryBush.GetComponent<SpriteRenderer>().sprite);
        // After 16 s the original sprite is back, and the next pick stacks onto the berries,
        // making 2.
        Assert.Contains("slot 1: Berries x2", Play("click -3 -2", "wait 2"));
    }

    [Fact]
    public void Job13_Skills()
    {
        Play("click 3 3", "wait 2", "click 3 4", "wait 2", "click 2 4", "wait 2");
        // The first use gives 100 xp, past the 80 needed for level 2, which brings both chat lines
        // and the popup. The second use reaches 200, past 176, announcing level 3 and Raw beef.
        string first = Play("slotmenu 1", "choose Use", "click -2 -5", "wait 5", "ui Canvas/Well/Cooking");
        Assert.Contains("chat: Congratulations, you have advanced your Cooking level!", first);
        Assert.Contains("chat: Your Cooking level is now 2!", first);
        Assert.Contains("Cooking 2 (100/176 xp)", first);
        Assert.Contains("popup: LEVEL UP", first);

        string second = Play("slotmenu 1", "choose Use", "click -2 -5", "wait 1", "ui Canvas/Well/Cooking");
        Assert.Contains("chat: Your Cooking level is now 3!", second);
        Assert.Contains("chat: You can now cook Raw beef!", second);

        string info = Play("ui Canvas/Inventory Panel/StatsPanel/Stats Panel/Cooking");
        // The stats panel shows the same numbers: 200 of the 291 needed for level 4.
        Assert.Contains("skill info: Cooking | Level 3 | 200/291", info);
    }

    [Fact]
    public void Job14_CraftingStations()
    {
        // Crafting with no ore shows 0 of 1 and is refused in chat.
        string window = Play("click -6 -5", "wait 4", "ui Canvas/Crafting window/Craft");
        Assert.Contains("crafting window: Copper bar | Requires 10 Smithing | Copper bar", window);
        Assert.Contains("0/1 | Copper ore", window);
        Assert.Contains("chat: You are missing some ingredients.", window);

        string mined = Play("ui Canvas/Crafting window/Close", "click -4 3", "wait 4", "slot 1", "click -5 -2", "wait 8");
        Play("click " + At(mined, "Copper ore"), "wait 2");

        // Pressing + raises the amount to 2, against the 1 ore held. Pressing - brings it back to
        // 1 so the craft can succeed.
        string two = Play("click -6 -5", "wait 4", "ui Canvas/Crafting window/+");
        Assert.Contains("1/2 | Copper ore", two);
        Assert.Contains("[2]", two);

        string crafted = Play("ui Canvas/Crafting window/-", "ui Canvas/Crafting window/Craft", "wait 2");
        // The bar lands in slot 2 because the pickaxe holds slot 1. The ore is used up, 15
        // Smithing xp is given and the window closes.
        Assert.Contains("slot 2: Copper bar x1", crafted);
        Assert.DoesNotContain("Copper ore x", crafted);
        Assert.Contains("Smithing 1 (15/80 xp)", crafted);
        Assert.DoesNotContain("crafting window", LastShow(crafted));
    }

    [Fact]
    public void Job15_CookingOnAFire()
    {
        Play("click -1 3", "wait 3", "click 0 3", "wait 2", "click -6 4", "wait 4", "click -1 1", "wait 3");
        string built = Play("slotmenu 1", "choose Use", "slot 2", "wait 1");
        Assert.Contains("Fire (-1.0, 1.0)", built);

        // Using slot 1 on the fire is refused.
        Assert.Contains("chat: Can't cook that.", Play("slotmenu 1", "choose Use", "click -1 1", "wait 1"));

        string cooked = Play("slotmenu 3", "choose Use", "click -1 1", "wait 3");
        Assert.DoesNotContain("Raw fish x", LastShow(cooked));
        // Cooking ends one of two ways, a cooked fish with 20 xp or a burnt fish, both in slot 2,
        // so the pattern accepts either.
        Assert.Matches(@"slot 2: (Cooked fish x1[^\n]*\n[\s\S]*Cooking 1 \(20/80 xp\)|Burnt fish x1)", cooked);

        // The logs have spawned again: 50 more fuel keeps the fire 10 s past its 20 s (+2 s).
        Assert.DoesNotContain("Logs x", Play("click 0 3", "wait 2", "slotmenu 3", "choose Use", "click -1 1", "wait 1"));
        // The fire still burns 19 s later and is gone 7 s after that.
        Assert.Contains("Fire (-1.0, 1.0)", Play("wait 19"));
        Assert.DoesNotContain("Fire (", Play("wait 7"));
    }

    [Fact]
    public void Job16_Quests()
    {
        string start = Play("ui Canvas/Quest list/A new beginning");
        Assert.Contains("quest window: A new beginning | Talk to the old man. | Close", start);

        // Talking starts the quest, and the quest list marks it with "!".
        string talked = Play("ui Canvas/Quest window/Close", "click -3 6.6", "wait 4", "ui Canvas/Dialog/Close");
        Assert.Contains("chat: You have embarked on the quest ~A new beginning~", talked);
        Assert.Contains("quests: A new beginning | !", talked);

        Assert.Contains("chat: ~A new beginning~ journal updated.", Play("click -3 -2", "wait 6"));

        // Using slot 2 on slot 3 makes the stone club. That finishes the quest, starts Fisherman
        // and puts 5 coins in slot 3.
        string done = Play("click -6 3", "wait 4", "click -5 3", "wait 2", "slotmenu 2", "choose Use", "slot 3", "wait 2");
        Assert.Contains("chat: You have completed the A new beginning quest!", done);
        Assert.Contains("chat: You have embarked on the quest ~Fisherman~", done);
        Assert.Contains("slot 3: Coins x5", done);

        string window = Play("ui Canvas/Quest list/A new beginning");
        // All three tasks show as done. Fisherman shows its first task done and its cooking task
        // still open.
        Assert.Contains("[Done] Talk to the old man. | [Done] Pick some berries from the bush. | [Done] Make a stone club. | You've finished this quest!", window);
        Assert.Contains("quest window: Fisherman | [Done] Finish A new beginning. | Cook a fish on a fire. | Close",
            Play("ui Canvas/Quest window/Close", "ui Canvas/Quest list/Fisherman"));
    }
}
