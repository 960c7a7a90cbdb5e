/*
 * Checks the lower-level rules under jobs 25 to 32, driving components directly as well as through
 * typed commands. The synced-list fact writes a Sync with NetworkWriter and reads it into new Sync
 * components, covering a change, an update with nothing dirty, and the full first state. The other
 * facts time spawn refills and hint lifetimes, sample the inventory button's blinking alpha, read
 * each audio source's volume, watch the villager eat a carried mushroom, and check that a creature
 * whose base child sits below its centre stays where it was placed.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules jobs 25-32 rest on: the synced list's wire format, spawn timing, hints and their
/// buttons, the sound levels and the villager's eating.</summary>
public class SystemRuleTests : GameTest
{
    /// <summary>
    /// Invariant culture, so a decimal point in a click argument is never written as a comma.
    /// </summary>
    static string At(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "{0} {1}", p.x, p.y);

    /// <summary>
    /// Counts literal occurrences; escaping keeps the brackets and dots in text like "Stone (-6.0,
    /// 3.0)" from acting as regex syntax.
    /// </summary>
    static int Count(string text, string pattern) => Regex.Matches(text, Regex.Escape(pattern)).Count;

    [Fact]
    public void SyncedList_TravelsThroughSyncsOwnWriterAndReader()
    {
        // Two Space presses put two entries in the synchronizer's list before it is written.
        Play("key Space", "key Space");
        Sync server = GameObject.Find("Syncronizer").GetComponent<Sync>();
        // A second Sync on a new object takes the receiving side.
        Sync client = new GameObject("Client").AddComponent<Sync>();

        // A change: the dirty mask, then the list; the reader takes exactly what was written.
        NetworkWriter change = new NetworkWriter();
        // With initialState false it writes the dirty mask and then the changed list, and returns
        // true because the list is dirty.
        Assert.True(server.OnSerialize(change, false));
        NetworkReader reader = new NetworkReader(change);
        client.OnDeserialize(reader, false);
        Assert.Equal(new[] { "allah", "allah" }, client.testList);
        // Position equal to Length means the reader took every byte that was written, no more and
        // no less.
        Assert.Equal(reader.Length, reader.Position);

        // Nothing changed since: only the clean mask goes out, and the reader keeps its list.
        server.ClearAllDirtyBits();
        NetworkWriter quiet = new NetworkWriter();
        Assert.False(server.OnSerialize(quiet, false));
        reader = new NetworkReader(quiet);
        client.OnDeserialize(reader, false);
        // A mask with nothing marked leaves the client's two entries as they were.
        Assert.Equal(2, client.testList.Count);
        Assert.Equal(reader.Length, reader.Position);

        // A newcomer's first state: the whole list without a mask.
        Sync newcomer = new GameObject("Newcomer").AddComponent<Sync>();
        NetworkWriter full = new NetworkWriter();
        // initialState true writes the whole list with no mask, the state a newly joined client
        // gets.
        Assert.True(server.OnSerialize(full, true));
        newcomer.OnDeserialize(new NetworkReader(full), true);
        Assert.Equal(server.testList, newcomer.testList);
    }

    [Fact]
    public void SpawnPoint_RefillsOneFullDelayAfterEachPickup_OneItemAtATime()
    {
        // Takes the stone and lets its ten-second refill run out.
        Play("ui Canvas/Customizing/Close", "click -6 3", "wait 2", "wait 10");
        // Standing beside it, the second pickup is at once; the refill waits the whole delay again.
        Assert.DoesNotContain("Stone (-6.0, 3.0)", Play("click -6 3", "wait 9.4"));
        // 9.4 seconds is not yet enough but 10.6 in all is, so the delay counts from the second
        // pickup.
        Assert.Contains("Stone (-6.0, 3.0)", Play("wait 1.2"));
        // Thirty seconds on, the spot still shows one stone, not a pile.
        Assert.Equal(1, Count(Play("wait 30"), "Stone (-6.0, 3.0)"));
    }

    [Fact]
    public void Hints_OkClosesItsOwnHint_TheRestLeaveAfter30Seconds()
    {
        // About 25.5 seconds in, the opening hint is still up and the pickup hint joins it.
        string two = Play("ui Canvas/Customizing/Close", "wait 23.5", "click -6 3", "wait 2");
        Assert.Contains("hint: Hint: Talk to the old man to get started on your journey.", two);
        Assert.Contains("hint: You've picked up an item", two);

        // The Ok button of the Hint(Clone) found closes only the opening hint.
        string one = Play("ui Canvas/Hint(Clone)/Button");
        Assert.DoesNotContain("Talk to the old man", one);
        Assert.Contains("hint: You've picked up an item", one);

        // The hint prefab is untouched: a later hint still comes up.
        Transform oldMan = GameObject.Find("World/Old man").transform;
        Play("rightclick " + At(oldMan.position), "choose Talk", "wait 4", "ui Canvas/Dialog/Close");
        // Play with no commands still returns the game's current output.
        Assert.Contains("hint: You've embarked on a quest", Play());
        // After 30 more seconds no hint is left; the rest have timed out.
        Assert.DoesNotContain("hint:", Play("wait 30"));
    }

    [Fact]
    public void HudButton_BlinksUntilOpened_AndStaysShownWhenOpenedFaded()
    {
        Play("ui Canvas/Customizing/Close", "click -6 3", "wait 2");
        Image button = GameObject.Find("Canvas/Inventory_btn").GetComponent<Image>();
        // Samples the displayed alpha twelve times, 0.1 seconds apart, 1.2 seconds in all.
        List<float> Alphas() => Enumerable.Range(0, 12).Select(_ => { game.Run("wait 0.1"); return button.shownColor.a; }).ToList();
        // A blinking button reaches alpha 0 within that span.
        Assert.Contains(0f, Alphas());

        while (button.shownColor.a > 0) game.Run("wait 0.02");
        Play("ui Canvas/Inventory_btn", "wait 0.4");
        // Once opened, every sample is 1: it stays shown even though it was opened while faded.
        Assert.All(Alphas(), a => Assert.Equal(1f, a));
    }

    [Fact]
    public void SoundSliders_SetEachSourcesLevel()
    {
        Play("ui Canvas/Customizing/Close", "ui Canvas/Settings button",
            "ui Canvas/Settings/Music 0.4", "ui Canvas/Settings/Sound 0.6", "ui Canvas/Settings/Ambience 0.8");
        Assert.Equal(0.4f, GameObject.Find("MUSIC").GetComponent<AudioSource>().volume, 3);
        Assert.Equal(0.4f, GameObject.Find("AMBIENCE").GetComponent<AudioSource>().volume, 3); // bird songs at half
        // The sound manager's sources 1-4: general, general, quiet high-pitched (a third), overflow.
        float[] sounds = GameObject.Find("GAME_SCRIPTS").GetComponents<AudioSource>().Take(4).Select(s => s.volume).ToArray();
        // Rounded to three places: 0.6 for sources 1, 2 and 4, and a third of 0.6, 0.2, for the
        // quiet one.
        Assert.Equal(new[] { 0.6f, 0.6f, 0.2f, 0.6f }, sounds.Select(v => (float)System.Math.Round(v, 3)));
    }

    [Fact]
    public void Villager_BelowHalfHealth_EatsTheMushroomItCarries()
    {
        GameObject villager = GameObject.Find("World/Villager");
        Inventory pack = villager.GetComponent<Inventory>();
        pack.AddItemByID(28);
        // Health 2 is below half; with the mushroom's 2 it ends at 4 or more within 9.9 seconds.
        villager.GetComponent<Health>().currentHealth = 2;
        Play("ui Canvas/Customizing/Close", "wait 9.9");
        // The mushroom was eaten, not left in the pack.
        Assert.False(pack.HasItem("Mushroom"));
        Assert.True(villager.GetComponent<Health>().currentHealth >= 4, "the mushroom healed 2");
    }

    [Fact]
    public void Creature_WhoseFeetAreBelowItsMiddle_StaysWhereItIsPut()
    {
        // Changes the loaded prefab itself, adding a base half a unit below its centre and turning
        // off wandering, so the instance copies both.
        GameObject cow = (GameObject)Resources.Load("Prefabs/Entities/Cow");
        Transform feet = new GameObject("Action taking base").transform;
        feet.SetParent(cow.transform, false);
        feet.localPosition = new Vector3(0, -0.5f, 0);
        cow.GetComponent<NPC>().wander = false;
        GameObject placed = Object.Instantiate(cow, new Vector3(-10, 10, 0), Quaternion.identity);
        Play("wait 1");
        // Placed at (-10, 10, 0), it has not moved a second later.
        Assert.Equal(new Vector3(-10, 10, 0), placed.transform.position);
    }
}
