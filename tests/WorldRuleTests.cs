/*
 * Checks the rules under jobs 17 to 24 by calling the game's components directly, with typed
 * commands only to move time on or act as the player. Save goes through ProgressManager, and
 * Reload builds a new ExampleGame on the same file, so several facts set state, save, reload and
 * read it back. The others call combat and inventory methods and check their numbers, plus the
 * text the game prints.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The rules jobs 17-24 rest on, through the game's own code as the example joins it: what the save
/// writes the loader reads back, saved entities come back as they were, damage after defense, and
/// the death container.
/// </summary>
public class WorldRuleTests : GameTest
{
    /// <summary>
    /// The player of the game built now, read anew after each Reload.
    /// </summary>
    static GameObject Player => ExampleGame.Player;

    /// <summary>
    /// Saves through the first ProgressManager found in the scene.
    /// </summary>
    static void Save() => Object.FindObjectOfType<ProgressManager>().Save();

    /// <summary>A new run on the same save file.</summary>
    void Reload()
    {
        game = new ExampleGame();
        game.Build();
    }

    [Fact]
    public void Save_KeysAreReadBackByTheLoader()
    {
        Stats stats = Player.GetComponent<Stats>();
        Skill[] skills = { stats.Attack, stats.Mining, stats.Smithing, stats.Woodcutting, stats.Magic, stats.Fishing, stats.Cooking, stats.Herblore };
        // Skill i gets 10 + i experience, Attack 10 up to Herblore 17, so two swapped values would
        // show.
        for (int i = 0; i < skills.Length; i++) skills[i].IncreaseExperience(10 + i);
        // Triggering OldMan completes only the first task of A new beginning.
        Object.FindObjectOfType<QuestManager>().TriggerTask("OldMan");
        DateTime afternoon = new DateTime(2024, 5, 1, 15, 30, 0);
        Object.FindObjectOfType<TeleportManager>().timeStamp = afternoon;
        Play("wait 0.1");
        // Saves under a culture whose date and time separators are both dots, then restores the
        // culture that was in use.
        CultureInfo culture = CultureInfo.CurrentCulture, dotted = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        dotted.DateTimeFormat.DateSeparator = dotted.DateTimeFormat.TimeSeparator = "."; // a player's own date and time format
        CultureInfo.CurrentCulture = dotted;
        Save();
        CultureInfo.CurrentCulture = culture;

        Reload();
        stats = Player.GetComponent<Stats>();
        skills = new[] { stats.Attack, stats.Mining, stats.Smithing, stats.Woodcutting, stats.Magic, stats.Fishing, stats.Cooking, stats.Herblore };
        // Range(10, 8) is 10 to 17, the values given before the save.
        Assert.Equal(Enumerable.Range(10, 8), skills.Select(s => s.GetExp()));
        Quest beginning = Object.FindObjectOfType<QuestManager>().actualQuestList.First(q => q.title == "A new beginning");
        Assert.Equal(new[] { true, false, false }, beginning.questTasks.Take(3).Select(t => t.complete));
        // The ten-minute teleport wait keeps its afternoon start (not twelve hours earlier), whatever the culture.
        Assert.Equal(afternoon, Object.FindObjectOfType<TeleportManager>().timeStamp);
    }

    [Fact]
    public void SavedEntity_IsNotSpawnedAgainByASpawnPoint()
    {
        Save();
        Reload();
        // A cow spawn point is added after the reload, beside the saved cow.
        SpawnPoint point = new GameObject("Cow spawn point").AddComponent<SpawnPoint>();
        point.item = (GameObject)Resources.Load("Prefabs/Entities/Cow");
        Play("wait 0.1");
        Assert.Single(Object.FindObjectsOfType<Cow>());   // the saved one
    }

    [Fact]
    public void SavedBush_ComesBackFullOrRegrowing()
    {
        Save();                                        // full
        Reload();
        // Picking the bush at (-3, -2) after the reload gives a berry, so it came back full.
        Assert.Contains("slot 1: Berries x1", Play("click -3 -2", "wait 3"));

        Save();                                        // picked, 20 s to regrow
        Reload();
        // Right after the second reload the picked bush gives nothing.
        Assert.DoesNotContain("slot 2", Play("click -3 -1", "wait 1", "click -3 -2", "wait 1"));
        // Twenty seconds later it gives its berry, making two.
        Assert.Contains("slot 1: Berries x2", Play("wait 20", "click -3 -2", "wait 1"));
    }

    [Fact]
    public void DefendedDamage_StaysBetweenZeroAndTheMaximum()
    {
        CombatEntity wolf = Object.FindObjectsOfType<CombatEntity>().First(c => c.GetComponent<Interactable>()?.title == "Wolf");
        CombatEntity rat = Object.FindObjectsOfType<CombatEntity>().First(c => c.GetComponent<Interactable>()?.title == "Rat");
        CombatEntity player = Player.GetComponent<CombatEntity>();
        // Attack is set to 2000 experience, and the given item is worn from slot 1.
        Player.GetComponent<Stats>().Attack.SetExperience(2000);
        Player.GetComponent<Inventory>().AddItemByID(20);
        Play("slot 1", "wait 0.1");
        Assert.Equal(2, Player.GetComponent<Player>().GetDefense());   // the iron helmet worn

        // 300 rolls of 0 to 1 against defense 2 stay within 0 and 1, and at least one is 0.
        var onPlayer = Enumerable.Range(0, 300).Select(_ => wolf.GetDefendedDamage(0, 1, player)).ToList();
        Assert.All(onPlayer, d => Assert.InRange(d, 0, 1));
        Assert.Contains(0, onPlayer);
        // Against the rat, with no defense, 300 rolls stay within 2 and 5 and reach 5 at least
        // once.
        var onRat = Enumerable.Range(0, 300).Select(_ => wolf.GetDefendedDamage(2, 5, rat)).ToList();   // no defense
        Assert.All(onRat, d => Assert.InRange(d, 2, 5));
        Assert.Contains(5, onRat);
    }

    [Fact]
    public void HealthBar_IsDrawnOverAHurtCreatureAcrossTheWholeScreen()
    {
        Health villager = Object.FindObjectsOfType<Health>().First(h => h.GetComponent<Interactable>()?.title == "Villager");
        villager.transform.position = new Vector3(9, 0, 0);   // about 990 of 1280 pixels across
        villager.TakeDamage(1);
        Play("wait 0.02");
        // A Red health label drawn beyond x 900 shows the bar follows the creature far across the
        // screen.
        Assert.Contains(GUI.Drawn, d => d.label == "Red health" && d.rect.x > 900);
    }

    [Fact]
    public void DeathContainer_TakesEverythingAndGivesItBack()
    {
        Inventory inventory = Player.GetComponent<Inventory>();
        inventory.AddItemByID(14);
        inventory.AddItemByID(4, Player, 3);
        Play("ui Canvas/Customizing/Close", "slot 1");
        PlayerEquipment equipment = Player.GetComponent<PlayerEquipment>();
        // Wears the equipped item down by 3; the pickaxe's 50 becomes the 47 checked at the end.
        equipment.DecreaseDurabilityOf(equipment.GetEquippingItemContainer(Equipment.EquipmentType.Primary), 3);

        // 100 damage is more than the player's health, so the player dies.
        Player.GetComponent<Health>().TakeDamage(100);
        string dead = Play("wait 2");
        // Both items move to the death container, and the pickaxe is no longer equipped.
        Assert.Contains("| slots: 1 Pickaxe x1, 2 Coins x3", dead);
        Assert.DoesNotContain("slot 1:", dead);
        Assert.False(equipment.isEquipping(Equipment.EquipmentType.Primary));

        // One unit a time; the window stays open until the last one is back.
        string coins = Play("panelslot death 2", "panelslot death 2", "panelslot death 2");
        // Three clicks on the coin slot return all three coins; only the pickaxe is left in the
        // container.
        Assert.Contains("slot 1: Coins x3", coins);
        Assert.Contains("death container: Close | slots: 1 Pickaxe x1", coins);
        string all = Play("panelslot death 1");
        // The pickaxe comes back to slot 2 unequipped, with durability 47/50 kept, and the window
        // closes.
        Assert.Contains("slot 2: Pickaxe x1, durability 47/50\n", all);
        Assert.DoesNotContain("death container:", all);
    }

    [Fact]
    public void ChestTransferAll_MovesWhatFitsAndKeepsTheRest()
    {
        Inventory inventory = Player.GetComponent<Inventory>();
        inventory.AddItemByID(1, Player, 15);      // Stone x10 and x5
        inventory.AddItemByID(2, Player, 3);
        inventory.AddItemByID(14);
        inventory.AddItemByID(4);
        // Walks beside the chest at (2, -5) and opens it.
        Play("ui Canvas/Customizing/Close", "click 2 -4", "wait 3", "rightclick 2 -5", "choose Open");

        // Stick, pickaxe and the five stones go in whole, one coin fills the last slot.
        Play("slotmenu 3", "choose Transfer all", "slotmenu 4", "choose Transfer all", "slotmenu 2", "choose Transfer all", "slot 5");
        string rest = Play("slotmenu 1", "choose Transfer all");
        // With the chest's four slots taken, Stone x5 stays in the player's slot 1.
        Assert.Contains("| slots: 1 Stick x3, 2 Pickaxe x1, 3 Stone x10, 4 Coins x1", rest);
        Assert.Contains("slot 1: Stone x5\n", rest);
    }
}
