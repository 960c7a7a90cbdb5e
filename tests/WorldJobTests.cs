/*
 * Plays jobs 17 to 24 end to end through Play, asserting on the reported dialog, chat, slot
 * listings, skill levels, open windows and player position. Wanderers move, so the helpers look a
 * creature up by its Interactable title at the moment of use and turn its current position into
 * command arguments. Count and Wanders read the scene's objects directly. The save-and-load and
 * customize facts build a new ExampleGame to show that state lasts into a new run.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 17-24 (talk, save and load, fight, magic, chests, teleport and portals, the well, customize),
/// each played with the example's typed commands as a new player would, one harmless mistake included.
/// </summary>
public class WorldJobTests : GameTest
{
    /// <summary>Where a creature stands now, as command arguments (wanderers move).</summary>
    static string At(string title)
    {
        // Only objects with a Health component can be found, so only creatures can be targeted
        // this way.
        Vector3 p = Where(title);
        // Two decimals, invariant culture: (3.456, -1.2) becomes "3.46 -1.20".
        return string.Format(CultureInfo.InvariantCulture, "{0:0.00} {1:0.00}", p.x, p.y);
    }

    /// <summary>
    /// The null-conditional skips Health objects without an Interactable; First throws if no
    /// creature has the title.
    /// </summary>
    static Vector3 Where(string title) =>
        Object.FindObjectsOfType<Health>().First(h => h.GetComponent<Interactable>()?.title == title).transform.position;

    /// <summary>
    /// Counts every Interactable with the title, whether or not it has health.
    /// </summary>
    static int Count(string title) => Object.FindObjectsOfType<Interactable>().Count(i => i.title == title);

    /// <summary>
    /// Reads the wander flag of the first NPC with the title; each NPC checked before the match
    /// must have an Interactable.
    /// </summary>
    static bool Wanders(string title) => Object.FindObjectsOfType<NPC>().First(n => n.GetComponent<Interactable>().title == title).wander;

    [Fact]
    public void Job17_Talk()
    {
        // Walks beside the old man at (-3, 7) first; talking shows the dialog and the chat line
        // that the quest has started.
        string talking = Play("ui Canvas/Customizing/Close", "click -3 6", "wait 2", "rightclick -3 7", "choose Talk", "wait 1");
        Assert.Contains("dialog: Old man | Welcome, young one. / Pick some berries", talking);
        Assert.Contains("chat: You have embarked on the quest ~A new beginning~", talking);

        // Talking again while the dialog is open: he is already standing, so one close frees him.
        string standing = Play("rightclick " + At("Old man"), "choose Talk", "wait 10");
        // No error, and ten seconds on he is still at his spot with wandering off.
        Assert.DoesNotContain("error:", standing);
        Assert.Contains("Old man (-3.0, 7.0)", standing);
        Assert.False(Wanders("Old man"));

        // A single close ends the talk: the dialog is gone, wandering is on again, and ten seconds
        // later he has left his spot.
        string closed = Play("ui Canvas/Dialog/Close", "wait 10");
        Assert.DoesNotContain("dialog:", closed);
        Assert.True(Wanders("Old man"));
        Assert.DoesNotContain("Old man (-3.0, 7.0)", closed);
    }

    [Fact]
    public void Job18_SaveAndLoad()
    {
        // Changes the beard, wears a pickaxe, wishes for Mining at the well, sets music to 0.3,
        // walks to (4.5, -4.4) and saves, after a Load with nothing saved yet.
        string saved = Play("ui Canvas/Customizing/Next beard", "ui Canvas/Customizing/Close",
            "click -4 3", "wait 3", "slot 1",                                   // a pickaxe, worn
            "click 3 3", "wait 2", "click -2 -4", "wait 6", "slot 2", "click -2 -5", "wait 1", "ui Canvas/Well/Mining",
            "ui Canvas/Settings button", "ui Canvas/Settings/Music 0.3", "ui Canvas/Settings/Close",
            "click 4.5 -4.4", "wait 4", "rightclick 4 -5", "choose Load", "wait 1", // a Load before any save
            "rightclick 4 -5", "choose Save");
        Assert.Contains("player at (4.50, -4.40)", saved);
        Assert.Contains("slot 1: Pickaxe x1, durability 50/50, equipped", saved);
        Assert.Contains("Mining 2 (100/176 xp)", saved);
        // Remembers where the wandering cow stood at the save, for the check after the new run.
        Vector3 cow = Where("Cow");

        // The new run loads the save without any command, and the customizing window does not
        // show.
        game = new ExampleGame();
        game.Build();
        string loaded = Play("wait 0.1");
        Assert.Contains("player at (4.50, -4.40)", loaded);
        Assert.Contains("slot 1: Pickaxe x1, durability 50/50, equipped", loaded);
        Assert.Contains("Mining 2 (100/176 xp)", loaded);
        Assert.DoesNotContain("customizing:", loaded);
        Assert.Equal(1, Count("Cow"));
        Assert.Equal(1, Count("Bush"));
        // Vector2.Distance uses only x and y here, and the cow must be within 0.1 of its saved
        // place.
        Assert.True(Vector2.Distance(cow, Where("Cow")) < 0.1f, "the cow is back where it was saved");
        // Beard 2 comes from the one Next beard press before saving.
        Assert.Equal("Beard 2", ExampleGame.Player.transform.Find("Beard").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Contains("Music 0.30", Play("ui Canvas/Settings button"));

        // Loading again at the save stone does not populate the area twice.
        Play("ui Canvas/Settings/Close", "rightclick 4 -5", "choose Load", "wait 1");
        Assert.Equal(1, Count("Cow"));
    }

    [Fact]
    public void Job19_Fight()
    {
        // Picks up the stone at (-6, 3) before going to the rat.
        Play("ui Canvas/Customizing/Close", "click -6 3", "wait 3", "click 9 7", "wait 5");
        Assert.Contains("hit: ", Play("rightclick " + At("Rat"), "choose Attack", "wait 1"));   // damage numbers
        string won = Play("wait 7");
        // Attack is no longer level 1 with 0 xp, so the kill gave experience, and coins lie
        // nearby.
        Assert.DoesNotContain("Attack 1 (0/80 xp)", won);
        Assert.Contains("Coins (", won.Split('\n').First(l => l.StartsWith("near:")));

        // A new player takes on the strong wolf: it dies, its stone goes to the death container.
        Play("click -11 -3", "wait 6");
        // Thirty seconds against the wolf end in death: the player is back at the origin, with
        // health 10/10 and an empty inventory.
        string dead = Play("rightclick " + At("Wolf"), "choose Attack", "wait 30");
        Assert.Contains("player at (0.00, 0.00), health 10/10", dead);
        Assert.Contains("death container: Close | slots: 1 Stone x1", dead);
        Assert.DoesNotContain("slot 1:", dead);

        // Transferring the one stone back empties the container, and its window closes.
        string back = Play("panelslotmenu death 1", "choose Transfer");
        Assert.Contains("slot 1: Stone x1", back);
        Assert.DoesNotContain("death container:", back);
    }

    [Fact]
    public void Job20_Magic()
    {
        // Picks up the wand at (-6, 5), equips it and goes to the rat; with no orbs the cast is
        // refused.
        Play("ui Canvas/Customizing/Close", "click -6 5", "wait 4", "slotmenu 1", "choose Equip", "click 6 6", "wait 5");
        string noOrbs = Play("rightclick " + At("Rat"), "choose Attack", "wait 2");
        Assert.Contains("slot 1: Poison wand x1, durability 100/100, equipped", noOrbs);
        Assert.Contains("chat: You have no Poison orb to cast.", noOrbs);

        // Fetches orbs at (-5, 5) and goes back to the rat.
        Play("click -5 5", "wait 6", "click 6 6", "wait 5");
        SpriteRenderer other = new GameObject("Sprite").AddComponent<SpriteRenderer>();   // another object of that name
        Play("rightclick " + At("Rat"), "choose Attack", "wait 0.5");
        // The Sprite is found under the orb's own transform, not by a search of the whole scene.
        SpriteRenderer own = Object.FindObjectOfType<Orb>().transform.Find("Sprite").GetComponent<SpriteRenderer>();
        // Polls in 0.05-second steps, at most 60, until the sprite's alpha drops below 1.
        for (int i = 0; i < 60 && own.color.a == 1; i++) game.Run("wait 0.05");
        Assert.True(own.color.a < 1, "the orb's own sprite fades out as it explodes");
        Assert.Equal(1f, other.color.a);
        string cast = Play("wait 3");
        Assert.DoesNotContain("Magic 1 (0/80 xp)", cast);
        // No rat is left, and Magic has gained experience.
        Assert.Equal(0, Count("Rat"));
    }

    [Fact]
    public void Job21_Chests()
    {
        // Picks up five items between (-6, 3) and (-2, 3), then walks to the chest.
        Play("ui Canvas/Customizing/Close", "click -6 3", "wait 3", "click -5 3", "wait 2", "click -4 3", "wait 2",
            "click -3 3", "wait 2", "click -2 3", "wait 2", "click 2 -4", "wait 6");
        string open = Play("rightclick 2 -5", "choose Open", "slotmenu 1");
        // The chest starts empty: nothing follows "slots:".
        Assert.Contains("chest window: Close | slots: \n", open);
        Assert.Contains("menu: 1 Transfer Stone, 2 Transfer all Stone, 3 Cancel", open);

        // Stone, stick, pickaxe and rod fill the chest's four slots; the bait is refused and stays
        // in slot 5.
        string full = Play("choose Transfer", "slot 2", "slot 3", "slot 4", "slot 5");
        Assert.Contains("chest window: Close | slots: 1 Stone x1, 2 Stick x1, 3 Pickaxe x1, 4 Fishing rod x1", full);
        Assert.Contains("chat: Not enough space in the chest.", full);
        Assert.Contains("slot 5: Fishing bait x1", full);

        // Taking the pickaxe back from chest slot 3 puts it in the freed slot 1, and closing
        // removes the window.
        string taken = Play("panelslotmenu chest 3", "choose Transfer all", "ui Canvas/Chest window/Close");
        Assert.Contains("slot 1: Pickaxe x1", taken);
        Assert.DoesNotContain("chest window:", taken);
    }

    [Fact]
    public void Job22_TeleportAndPortals()
    {
        // Teleporting home from (5, -4) puts the player at the origin.
        string home = Play("ui Canvas/Customizing/Close", "click 5 -4", "wait 3", "ui Canvas/Teleport home", "wait 2");
        Assert.Contains("player at (0.00, 0.00)", home);

        // A second teleport within the ten-minute wait is refused, and the player stays at (6,
        // -6).
        string again = Play("click 6 -6", "wait 3", "ui Canvas/Teleport home", "wait 1");
        Assert.Contains("chat: You need to wait 10 minutes to teleport again.", again);
        Assert.Contains("player at (6.00, -6.00)", again);

        // The portal at (6, -7) leads to the Forest scene; the next one, entered at (6, -5), leads
        // to (12, 0).
        Assert.Contains("scene Forest", Play("rightclick 6 -7", "choose Enter", "wait 2"));
        Assert.Contains("player at (12.00, 0.00)", Play("click 6 -4", "wait 3", "rightclick 6 -5", "choose Enter", "wait 2"));
    }

    [Fact]
    public void Job23_TheWell()
    {
        // Gathers three coins, then walks to the well.
        Play("ui Canvas/Customizing/Close", "click 3 3", "wait 3", "click 3 4", "wait 1", "click 2 4", "wait 1", "click -2 -4", "wait 6");
        // Using the coins at the well opens its wish window.
        string open = Play("slot 1", "click -2 -5", "wait 1");
        Assert.Contains("well: Make a wish", open);
        Assert.Contains("slot 1: Coins x3", open);

        // Attack costs one coin and gives 100 xp; reopening and asking for a random item costs
        // another, so 3 - 1 - 1 = 1 coin is left and a new item sits in slot 2.
        string wished = Play("ui Canvas/Well/Attack", "slot 1", "click -2 -5", "wait 1", "ui Canvas/Well/Random item");
        Assert.Contains("Attack 2 (100/176 xp)", wished);
        Assert.Contains("slot 1: Coins x1", wished);
        Assert.Contains("slot 2: ", wished);
        Assert.DoesNotContain("well:", wished);

        // The last coin dropped while the well is open: a wish just closes it.
        string none = Play("slot 1", "click -2 -5", "wait 1", "dragout 1 -1 -4", "ui Canvas/Well/Magic");
        // With no coin, the Magic wish only closes the window: Magic stays at 0 xp.
        Assert.DoesNotContain("well:", none);
        Assert.Contains("Magic 1 (0/80 xp)", none);
    }

    [Fact]
    public void Job24_Customize()
    {
        // Customizing at (0, -5) opens a window with six buttons.
        string open = Play("ui Canvas/Customizing/Close", "rightclick 0 -5", "choose Customize", "wait 4");
        Assert.Contains("customizing: Next hair | Next beard | Black | Brown | Blond | Close", open);

        // Four times "Next hair" with three hairs wraps round to the second.
        string done = Play("ui Canvas/Customizing/Next hair", "ui Canvas/Customizing/Next hair", "ui Canvas/Customizing/Next hair",
            "ui Canvas/Customizing/Next hair", "ui Canvas/Customizing/Blond", "ui Canvas/Customizing/Close", "wait 30");
        Assert.DoesNotContain("customizing:", done);
        // Blond shows as colour FFE680.
        Assert.Contains("looks: hair Hair 2, beard Beard 1, colour FFE680", done);

        // A new run shows the same looks, though no save was chosen here.
        game = new ExampleGame();
        game.Build();
        Assert.Contains("looks: hair Hair 2, beard Beard 1, colour FFE680", Play());
    }
}
