/*
 * Plays jobs 25 to 32 end to end, each fact feeding the example game typed commands through Play
 * and asserting on the text it reports back: chat, slot listings, hints, buttons, settings and
 * nearby objects. All but the synced-list fact start by closing the Customizing window, then act.
 * The sound-settings fact builds a new ExampleGame to show that saved levels come back. Where the
 * text alone cannot show a result, the facts read components directly: health, equipment
 * durability, the synchronizer's list and the recorded scene loads.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs 25-32 (JOBS.md), each played by the example's commands.</summary>
public class SystemJobTests : GameTest
{
    /// <summary>
    /// Looked up on each call, so the result is whatever object sits at World/Villager at that
    /// moment.
    /// </summary>
    static GameObject Villager() => GameObject.Find("World/Villager");

    /// <summary>
    /// Uses the invariant culture so decimals keep a dot, like the typed commands; z is dropped, so
    /// (1.5, -2, 0) gives "1.5 -2".
    /// </summary>
    static string At(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "{0} {1}", p.x, p.y);

    [Fact]
    public void Job25_Dig()
    {
        // The shovel lies at (1, 3), the bucket at (2, 3); digging before taking the bucket is refused.
        string noBucket = Play("ui Canvas/Customizing/Close", "click 1 3", "wait 2", "slotmenu 1", "choose Dig", "wait 1.5");
        Assert.Contains("chat: You need an empty bucket collect what you have dug.", noBucket);
        // The refusal must leave the inventory without any dug dirt.
        Assert.DoesNotContain("Bucket of dirt", noBucket);

        // Once the bucket has been taken, using the shovel in slot 1 digs and turns it into a
        // filled bucket in slot 2.
        string dug = Play("click 2 3", "wait 2", "slot 1", "wait 1.5");
        Assert.Contains("slot 2: Bucket of dirt x1", dug);
        // With no plain bucket left, the empty bucket was turned into the filled one, not kept
        // beside it.
        Assert.DoesNotContain("Bucket x1", dug);
    }

    [Fact]
    public void Job26_SoundSettings()
    {
        // Music is first set past its slider's end, to 1.5, and shown; then all three levels are
        // set and shown, and the game is saved at the stone at (4, -5).
        string set = Play("ui Canvas/Customizing/Close", "ui Canvas/Settings button", "ui Canvas/Settings/Music 1.5", "show",
            "ui Canvas/Settings/Music 0.3", "ui Canvas/Settings/Sound 0.5", "ui Canvas/Settings/Ambience 0.7", "show",
            "ui Canvas/Settings/Close", "click 4 -5", "wait 2", "rightclick 4 -5", "choose Save", "wait 1");
        Assert.Contains("settings: Music 1.00 | Sound 1.00", set); // past the end of the slider: kept at 1
        Assert.Contains("settings: Music 0.30 | Sound 0.50 | Ambience 0.70 | Close", set);

        // A fresh ExampleGame is a new run on the same save, so the sliders must open with the
        // saved levels.
        game = new ExampleGame();
        game.Build();
        string restored = Play("ui Canvas/Settings button");
        Assert.Contains("settings: Music 0.30 | Sound 0.50 | Ambience 0.70 | Close", restored);
        // Beyond the slider text, the music source's own volume must be 0.3 to three decimal
        // places.
        Assert.Equal(0.3f, GameObject.Find("MUSIC").GetComponent<AudioSource>().volume, 3);
    }

    [Fact]
    public void Job27_Villagers()
    {
        Play("ui Canvas/Customizing/Close");
        // Finds the villager's equipped stone club anew each call; it is null while none is worn.
        ItemContainer Club() => Villager().GetComponent<PlayerEquipment>().GetAllEquipment()
            .SingleOrDefault(c => ItemManager.GetItemNameByID(c.itemID) == "Stone club");
        // Waits in 5-second steps, at most 30 of them, while the club is missing or still at
        // durability 40.
        for (int i = 0; i < 30 && (Club() == null || Club().durability == 40); i++) Play("wait 5");
        Assert.True(Club()?.durability < 40, "the villager wears its club and cuts trees with it");

        // Hurt to 3 of 10, so a regenerated point still leaves it below half, it eats a mushroom once the player walks off.
        Health health = Villager().GetComponent<Health>();
        // Stands one unit above the villager first, then checks that its right-click menu offers
        // the attack.
        Play("click " + At(Villager().transform.position + new Vector3(0, 1)), "wait 3");
        Assert.Contains("Attack Villager", Play("rightclick " + At(Villager().transform.position)));
        Play("choose Attack");
        // Polls in half-second steps, at most 60, until health is 3 or lower.
        for (int i = 0; i < 60 && health.currentHealth > 3; i++) Play("wait 0.5");
        Play("click " + At(ExampleGame.Player.transform.position - new Vector3(3, 0)));
        // The health at the moment the player leaves is the base for the range checked at the end.
        int hurt = health.currentHealth;
        Assert.True(hurt <= 3, "the player hurt the villager to 3 or less");
        string ate = "";
        // Gathers the output of one-second waits, at most 30, until a +2 heal shows.
        for (int i = 0; i < 30 && !ate.Contains("hit: +2"); i++) ate += Play("wait 1");
        Assert.Contains("hit: +2", ate);
        Assert.InRange(health.currentHealth, hurt + 2, hurt + 3); // the mushroom's 2, maybe 1 regenerated
    }

    [Fact]
    public void Job28_TutorialHints()
    {
        // Talking at (-3, 7) starts the quest; its hint points at the quest button, which starts
        // blinking.
        string quest = Play("ui Canvas/Customizing/Close", "rightclick -3 7", "choose Talk", "wait 3", "ui Canvas/Dialog/Close");
        Assert.Contains("hint: You've embarked on a quest - click on the quest button to track your progress.", quest);
        Assert.Contains("buttons: Quest_btn (blinking)", quest);

        // Opening the quest button ends its blinking; picking up the item at (-6, 3) then sets the
        // inventory button blinking.
        string pickup = Play("ui Canvas/Quest_btn", "click -6 3", "wait 2");
        Assert.Contains("hint: You've picked up an item - click on the inventory to see what you've collected.", pickup);
        // The trailing newline pins the end of the buttons line, so no other button follows.
        Assert.Contains("buttons: Inventory_btn (blinking), Quest_btn\n", pickup);

        // After equipping and working 15 seconds at (2, -3), a skill gains experience and the
        // stats button blinks.
        string exp = Play("ui Canvas/Inventory_btn", "click -5 3", "wait 1", "drag 1 2", "slotmenu 1", "choose Equip", "click 2 -3", "wait 15");
        Assert.Contains("hint: You gained experience in a skill, check your skills to see progress.", exp);
        Assert.Contains("buttons: Inventory_btn, Stats_btn (blinking), Quest_btn\n", exp);
        // The club-wear hint must not come yet, as the club has not been used enough.
        Assert.DoesNotContain("stone club hint", exp);

        // More work at (4, -3) and (2, -3) wears the club enough for its hint; by then every
        // button has been opened, so none blinks.
        string wear = Play("ui Canvas/Stats_btn", "click 4 -3", "wait 15", "click 2 -3", "wait 4");
        Assert.Contains("stone club hint: Your stone club is wearing out", wear);
        Assert.Contains("buttons: Inventory_btn, Stats_btn, Quest_btn\n", wear);
    }

    [Fact]
    public void Job29_Spawning()
    {
        // The taken stone fills slot 1 and empties its spot; ten seconds later the spot has a
        // stone again.
        string taken = Play("ui Canvas/Customizing/Close", "click -6 3", "wait 2");
        Assert.Contains("slot 1: Stone x1", taken);
        Assert.DoesNotContain("Stone (-6.0, 3.0)", taken);
        Assert.Contains("Stone (-6.0, 3.0)", Play("wait 10"));

        // Keeps the rat's GameObject: a destroyed Unity object compares equal to null, which is
        // how the kill is checked.
        GameObject rat = UnityEngine.Object.FindObjectsOfType<Enemy>().Single(e => e.name.StartsWith("Rat")).gameObject;
        Play("click 9 6", "wait 3");
        Play("rightclick " + At(rat.transform.position), "choose Attack", "wait 15");
        Assert.True(rat == null, "the rat was killed");
        Play("wait 10");
        // Ten seconds after the kill there is exactly one rat again.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Enemy>(), e => e.name.StartsWith("Rat"));

        // The rock scatter at (-12, 10) spread five small copper rocks about it, within 1.5 units.
        string near = Play("click -12 9", "wait 12").Split('\n').First(l => l.StartsWith("near:"));
        // Reads the x of each copper rock on the row y = 10 from the near line; the pattern takes
        // a sign and a decimal point.
        var rocks = Regex.Matches(near, @"Copper rock \((-?[\d.]+), 10\.0\)").Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToList();
        Assert.Equal(5, rocks.Count);
        // Within 1.5 of -12 means x between -13.5 and -10.5.
        Assert.All(rocks, x => Assert.InRange(x, -13.5f, -10.5f));
        // More than one distinct x shows the copies did not all land on one spot.
        Assert.True(rocks.Distinct().Count() > 1, "the copies are scattered");
    }

    [Fact]
    public void Job30_SyncedList()
    {
        // Captures standard error only while the keys are pressed; finally restores it even if a
        // command throws.
        StringWriter log = new StringWriter();
        TextWriter console = Console.Error;
        Console.SetError(log);
        try { Play("key E", "key Space", "key Space", "key E"); }
        finally { Console.SetError(console); }
        // The synchronizer's list ends with two entries.
        Assert.Equal(2, GameObject.Find("Syncronizer").GetComponent<Sync>().testList.Count);
        // Counts whole lines equal to the expected entry, allowing a carriage return before each
        // line end; two are expected.
        Assert.Equal(2, Regex.Matches(log.ToString(), "^allah\\r?$", RegexOptions.Multiline).Count);
    }

    [Fact]
    public void Job31_MenuButtons()
    {
        // The Day and Night buttons exist; a button that does not is reported as an error line and
        // does not stop the run.
        string shown = Play("ui Canvas/Customizing/Close", "ui Day Scene", "ui Night Scene", "ui Evening Scene");
        Assert.Contains("error: no UI object or button 'Evening Scene'", shown);
        // The last two scene loads recorded must be Day, then Night.
        Assert.Equal(new[] { "Day", "Night" }, SceneManager.loads.Skip(SceneManager.loads.Count - 2));
        Assert.Contains("scene Night,", shown);
    }

    [Fact]
    public void Job32_NodeGrid()
    {
        // Captures the grass and water counts from the node summary line.
        Match nodes = Regex.Match(Play("ui Canvas/Customizing/Close"), @"nodes: 100 \((\d+) grass, (\d+) water\), from \(0, 0\) to \(18, 18\)");
        // Corners at (0, 0) and (18, 18) with 100 nodes mean ten positions per axis: 0, 2, 4, and
        // so on up to 18.
        Assert.True(nodes.Success, "a ten by ten grid two units apart");
        // Every node is counted as either grass or water.
        Assert.Equal(100, int.Parse(nodes.Groups[1].Value) + int.Parse(nodes.Groups[2].Value));
        Assert.NotEqual("0", nodes.Groups[2].Value);
    }
}
