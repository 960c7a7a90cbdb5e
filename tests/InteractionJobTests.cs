using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 1-8 (start, walk, menus, inspect, take and drop, inventory slots, using items, equipping),
/// each played with the example's typed commands as a new player would, one harmless mistake included.
/// </summary>
public class InteractionJobTests : GameTest
{
    /// <summary>Items lie in rows at y = 3 and y = 4 (the README); the first walk from the spawn takes longer.</summary>
    static string[] Take(params (int x, int y)[] spots) =>
        spots.SelectMany((s, i) => new[] { $"click {s.x} {s.y}", i == 0 ? "wait 2" : "wait 0.5" }).ToArray();

    /// <summary>Takes the Stone and the Stick and uses the stone (slot 1) on the stick (slot 2).</summary>
    static readonly string[] MakeClub = Take((-6, 3), (-5, 3)).Concat(new[] { "key 1", "slot 2" }).ToArray();

    [Fact]
    public void Job01_Start()
    {
        string screen = Play("clik 3 0");

        Assert.Contains("error: unknown command 'clik'", screen);
        Assert.Contains("scene House_1", screen);
        Assert.Contains("player at (0.00, 0.00), health 10/10", screen);
        Assert.True(Object.FindObjectOfType<ProgressManager>().FirstTimePlaying);
        Assert.Contains("customizing: Next hair", screen);
        Assert.Contains("quests: A new beginning, Fisherman", screen);
        Assert.Contains("skills: Mining 1 (0/80 xp), Attack 1 (0/80 xp)", screen);
    }

    [Fact]
    public void Job02_Walk()
    {
        Assert.Contains("player at (0.00, 0.00)", Play("click 25 0", "wait 1"));   // off the ground: no walk
        Assert.Contains("player at (3.00, 0.00)", Play("click 3 0", "wait 1"));
        Assert.Contains("player at (7.55, 0.00)", Play("click 12 0", "wait 3"));   // the wall at x = 8 cuts it short
        Assert.Contains("player at (7.55, -2.00)", Play("hold S 0.5"));           // grass: 4 units a second
        Assert.Contains("player at (7.55, -2.42)", Play("wait 0.5"));             // ...and the half-unit step ahead
        Assert.Contains("player at (7.55, -1.92)", Play("key UpArrow", "wait 0.5")); // one press, one step
        Assert.Contains("player at (-8.00, -11.00)", Play("click -8 -9", "wait 6", "hold S 1")); // sand: half speed
    }

    [Fact]
    public void Job02_Walk_InTheNewPerspective()
    {
        PerspectiveManager.newPerspective = true;
        try
        {
            Assert.Contains("player at (3.00, 0.00)", Play("click 3 0", "wait 1"));
            // Holding the button drag-walks toward the cursor, which stays ahead on the screen as the camera follows.
            Play("hold Mouse0 3");
            Assert.True(ExampleGame.Player.transform.position.x > 7, "the drag-walk kept going right");
        }
        finally { PerspectiveManager.newPerspective = false; }
    }

    [Fact]
    public void Job03_HoverAndRightClickMenu()
    {
        string menu = Play("rightclick -3 -2", "wait 0.2");
        Assert.Contains("hover: Pick Bush", menu);
        Assert.Contains("menu: 1 Pick Bush, 2 Inspect Bush, 3 Walk here, 4 Cancel", menu);

        string picked = Play("choose Pick", "wait 3");
        Assert.DoesNotContain("menu:", picked);
        Assert.Contains("near: Bush (-3.0, -2.0)", picked);
        Assert.Contains("slot 1: Berries x1", picked);

        // The bush is empty now: picking again gives nothing; Cancel just closes the menu.
        string again = Play("rightclick -3 -2", "choose Pick", "wait 1", "rightclick -3 -2", "choose Cancel");
        Assert.Contains("slot 1: Berries x1", again);
        Assert.DoesNotContain("slot 2", again);
        Assert.DoesNotContain("menu:", again);
    }

    [Fact]
    public void Job04_Inspect()
    {
        Assert.Contains("chat: A bush.", Play("rightclick -3 -2", "choose Inspect"));
        Assert.Contains("chat: A small, sharp stone.", Play(Take((-6, 3)).Concat(new[] { "slotmenu 1", "choose Inspect" }).ToArray()));

        // The ground cannot be inspected: its menu has no Inspect entry.
        string ground = Play("rightclick -6 0", "choose Inspect");
        Assert.Contains("error: no menu entry 'Inspect'", ground);
        Assert.Contains("menu: 1 Walk here, 2 Cancel", ground);
    }

    [Fact]
    public void Job05_TakeAndDrop()
    {
        // Row y = 3 (ten items) then y = 4 from the right: two more Coins stack, four new items fill the 14 slots.
        var spots = Enumerable.Range(-6, 10).Select(x => (x, 3)).Concat(Enumerable.Range(-3, 7).Reverse().Select(x => (x, 4)));
        string full = Play(Take(spots.ToArray()));

        Assert.Contains("slot 10: Coins x3", full);
        Assert.Contains("slot 14: Iron helmet x1, durability 100/100", full);
        Assert.Contains("chat: Could not pick up item - not enough inventory", full);
        Assert.DoesNotContain("Strength potion x1", full);
        Assert.Contains(Object.FindObjectsOfType<ItemOnGround>(), i => i.GetComponent<Interactable>().title == "Strength potion");

        string dropped = Play("slotmenu 10", "choose Drop");
        Assert.DoesNotContain("slot 10:", dropped);
        Assert.Contains(Object.FindObjectsOfType<ItemOnGround>(), i => i.GetItemContainer().itemID == 4 && i.GetItemContainer().quantity == 3);
    }

    [Fact]
    public void Job06_InventorySlots()
    {
        // Twelve clicks on the Stone spawn (it refills 10 s after each take) give 11 stones: 10 + 1.
        var cmds = new List<string> { "click -6 3", "wait 2" };
        for (int i = 0; i < 11; i++) cmds.AddRange(new[] { "click -6 3", "wait 10.3" });
        Assert.Contains("slot 1: Stone x10\nslot 2: Stone x1", Play(cmds.ToArray()).Replace("\r", ""));

        Assert.Contains("selected item: Stone", Play("slot 2"));           // left click: the top action, Use
        Assert.Contains("selected item: none", Play("key 2"));             // key 2 on the selected single stone: Cancel
        Assert.Contains("menu: 1 Use Stone, 2 Drop Stone, 3 Inspect Stone, 4 Cancel", Play("slotmenu 2"));
        Play("choose Cancel");

        Assert.Contains("slot 1: Stone x10\nslot 2: Stone x1", Play("drag 2 1").Replace("\r", ""));   // the stack is full
        Assert.Contains("slot 1: Stone x1\nslot 2: Stone x10", Play("drag 1 2").Replace("\r", ""));   // merged up to 10
        Assert.Contains("slot 5: Stone x1", Play("drag 1 5"));

        int stonesOnGround = Object.FindObjectsOfType<ItemOnGround>().Count(i => i.GetItemContainer().itemID == 1);
        Assert.DoesNotContain("slot 5", Play("dragout 5 -3 1", "wait 0.5"));
        Assert.Equal(stonesOnGround + 1, Object.FindObjectsOfType<ItemOnGround>().Count(i => i.GetItemContainer().itemID == 1));
    }

    [Fact]
    public void Job07_UseItemOnAnotherOrOnAThing()
    {
        string club = Play(MakeClub);
        Assert.Contains("slot 1: Stone club x1, durability 40/40", club);
        Assert.DoesNotContain("Stick x1", club);
        Assert.DoesNotContain("Stone x1", club);

        string well = Play("click 3 3", "wait 3", "key 2", "click -2 -5", "wait 4");
        Assert.Contains("well: Make a wish", well);

        // Coins on the bush: a pair with no recipe.
        string nothing = Play("key 2", "rightclick -3 -2", "choose Coins", "wait 3");
        Assert.Contains("chat: Nothing interesting happens.", nothing);
        Assert.Contains("slot 2: Coins x1", nothing);
        Assert.Contains("selected item: none", nothing);
    }

    [Fact]
    public void Job08_Equip()
    {
        string refused = Play("click -1 4", "wait 2", "slotmenu 1", "choose Equip");
        Assert.Contains("chat: You need a attack of 3 to equip this.", refused);
        Assert.DoesNotContain("equipped", refused);
        Play("slotmenu 1", "choose Drop");

        ItemSlot slot = Inventory().slotPanelScript.slots[0].GetComponent<ItemSlot>();
        Assert.Contains("slot 1: Stone club x1, durability 40/40, equipped", Play(MakeClub.Append("slot 1").ToArray()));
        Assert.Equal(ItemSlot.Graphic.Equipping, slot.graphic);

        Assert.Contains("menu: 1 Unequip Stone club, 2 Cancel", Play("slotmenu 1"));
        Assert.Contains("slot 1: Stone club x1, durability 40/40\n", Play("choose Unequip").Replace("\r", ""));
        Assert.Equal(ItemSlot.Graphic.Normal, slot.graphic);

        // Each tree takes 12 swings of wear; the fourth tree breaks the 40-durability club.
        Assert.Contains("durability 16/40, equipped", Play("key 1", "click 2 -3", "wait 6", "click 4 -3", "wait 6"));
        string broke = Play("wait 10", "click 2 -3", "wait 6", "click 4 -3", "wait 6");
        Assert.Contains("chat: Your Stone club broke!", broke);
        Assert.DoesNotContain("Stone club x1", broke);
        Assert.Empty(ExampleGame.Player.GetComponent<PlayerEquipment>().GetAllEquipment());
    }

    static Inventory Inventory() => ExampleGame.Player.GetComponent<Inventory>();
}
