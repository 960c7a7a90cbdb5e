/*
 * Drives the game's inventory, recipe, equipment and durability code directly on the example
 * world's player. Results are checked through the bag's item containers, the worn equipment,
 * objects found in the scene and the chat lines. The static helpers re-read the player and its
 * components on every access, so they follow whatever object ExampleGame.Player holds at that
 * moment. Items are found by their display name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules jobs 5-8 rest on, through the game's own classes on the example world: stacking and
/// free space in Inventory, recipe directions and results in Craftable, the equipment level
/// requirement and slot, and durability wear and breaking.
/// </summary>
public class InteractionRuleTests : GameTest
{
    static GameObject Player => ExampleGame.Player;
    static Inventory Bag => Player.GetComponent<Inventory>();
    static Actor Actor => Player.GetComponent<Actor>();
    static PlayerEquipment Worn => Player.GetComponent<PlayerEquipment>();
    static int Id(string name) => ItemManager.GetItemByName(name).ID;
    /// <summary>
    /// Sums every stack of that item in the bag, not just the first one.
    /// </summary>
    static int Count(string name) => Bag.GetAmountOfItem(Id(name));
    /// <summary>The chat lines without their colour tags.</summary>
    static List<string> Chat => global::Chat.GetInstance().lines.Select(l => System.Text.RegularExpressions.Regex.Replace(l, "<[^>]*>", "")).ToList();
    /// <summary>
    /// Slot numbers are 1-based, so Slot(1) reads slots[0].
    /// </summary>
    static ItemSlot Slot(int n) => Bag.slotPanelScript.slots[n - 1].GetComponent<ItemSlot>();
    /// <summary>
    /// Searches the whole scene, so items that already lie in the world are counted too; callers
    /// that want only a newly dropped item subtract an earlier snapshot.
    /// </summary>
    static ItemOnGround[] OnGround(string name) =>
        Object.FindObjectsOfType<ItemOnGround>().Where(g => g.GetItemContainer().itemID == Id(name)).ToArray();

    static void Give(params string[] names)
    {
        // Adds one of each name given, so a name listed twice adds two.
        foreach (string name in names) Bag.AddItemByID(Id(name));
    }

    /// <summary>Uses item <paramref name="used"/> from the inventory on item <paramref name="on"/>.</summary>
    static void UseOn(string used, string on) => ItemManager.GetItemByName(on).Craft(Actor, Id(used));

    // ---- Inventory: stacking and free space ----

    [Fact]
    public void Inventory_EquipmentNeverStacks_StacksFillUpToTheirSize_TheRestStaysOnTheGround()
    {
        // Thirteen pickaxes stay as thirteen containers of quantity 1 at durability 50. With them
        // and the single stone container, the test expects no free slot. Stone stacks hold 10, so
        // the 8 stones leave room for 2 more.
        for (int i = 0; i < 13; i++) Give("Pickaxe");
        Bag.AddItemByID(Id("Stone"), Player, 8);
        Assert.Equal(13, Bag.itemList.Count(c => c.itemID == Id("Pickaxe") && c.quantity == 1 && c.durability == 50));
        Assert.Equal(0, Bag.AvailableSlots());
        Assert.Equal(2, Bag.SpacesAvailableFor(Id("Stone")));

        // A pile of 5 stones: 2 fit the stack, 3 stay on the ground; the next take is refused.
        ItemOnGround pile = ItemManager.SpawnItem(new ItemContainer(Id("Stone"), 5, -1), Player.transform.position).GetComponent<ItemOnGround>();
        // Taking moves only what fits: of 5 on the ground, 2 go in (8 + 2 = 10) and 3 stay. The
        // second take finds no room, so the pile stays at 3 and only the refusal is written to
        // chat.
        pile.Take(Actor);
        Assert.Equal(10, Count("Stone"));
        Assert.Equal(3, pile.GetItemContainer().quantity);
        pile.Take(Actor);
        Assert.Equal(3, pile.GetItemContainer().quantity);
        Assert.Equal("Could not pick up item - not enough inventory", Chat.Last());

        // Added (not taken) items that do not fit are put at the feet.
        Bag.AddItemByID(Id("Stick"), Player, 4);
        // When AddItemByID finds no room, the whole amount goes to the ground as one item of
        // quantity 4 and none enters the bag. This chat text ends in "space.", unlike the refusal
        // for taking.
        Assert.Equal(0, Count("Stick"));
        Assert.Equal("Could not pick up item - not enough inventory space.", Chat.Last());
        Assert.Contains(OnGround("Stick"), g => g.GetItemContainer().quantity == 4);
    }

    [Fact]
    public void Inventory_RemovingTakesFromStackAfterStack()
    {
        // The 13 stones split into a full stack of 10 and a stack of 3, and the stick is added
        // after both of them.
        Bag.AddItemByID(Id("Stone"), Player, 13);
        Give("Stick");
        Assert.Equal(new[] { 10, 3 }, Bag.itemList.Where(c => c.itemID == Id("Stone")).Select(c => c.quantity));

        // Removing 11 empties the first stack (10) and takes 1 from the second, which leaves 2.
        // The emptied container stays at index 0 as an empty slot.
        Bag.RemoveItemByID(Id("Stone"), 11);
        Assert.Equal(2, Count("Stone"));
        Assert.True(Bag.itemList[0].IsEmpty());
        // The check is inclusive: holding exactly 2 passes for 2 and fails for 3.
        Assert.True(Bag.HasAmountOfItem(Id("Stone"), 2));
        Assert.False(Bag.HasAmountOfItem(Id("Stone"), 3));
    }

    [Fact]
    public void Inventory_WornDurabilityTravelsWithTheItemToTheGroundAndBack()
    {
        Give("Pickaxe");
        // Durability is set on the bag's container before equipping, so the drop and the pickup
        // must carry 30 rather than the pickaxe's usual 50.
        Bag.itemList[0].durability = 30;
        Slot(1).MenuAction(Actor, true);                       // Equip
        Assert.Single(Worn.GetAllEquipment());

        // Pickaxes already on the ground are recorded first, so Except leaves only the one this
        // drop creates.
        ItemOnGround[] spawned = OnGround("Pickaxe");
        Player.GetComponent<Living>().DropItemSlot(Slot(1));
        Assert.Empty(Worn.GetAllEquipment());
        ItemOnGround dropped = Assert.Single(OnGround("Pickaxe").Except(spawned));
        Assert.Equal(30, dropped.GetItemContainer().durability);

        dropped.Take(Actor);
        Assert.Equal(30, Bag.GetFirstItemContainerByID(Id("Pickaxe")).durability);
    }

    // ---- Recipes: directions and results (Craftable, Recipe) ----

    [Fact]
    public void Recipe_DirectionDecidesWhichItemMustBeUsedOnWhich()
    {
        // With item1_item2 set on the scene's recipe, only one order works. Using Stick on Stone
        // is refused and spends nothing, while Stone on Stick uses up both and gives the club.
        GameObject.Find("Recipes/Stone + Stick").GetComponent<Recipe>().recipeDirection = Recipe.craftingDirection.item1_item2;
        Give("Stone", "Stick");

        UseOn("Stick", "Stone");
        Assert.Equal("Nothing interesting happens.", Chat.Last());
        Assert.Equal(1, Count("Stick"));
        Assert.Equal(1, Count("Stone"));

        UseOn("Stone", "Stick");
        Assert.Equal(0, Count("Stick") + Count("Stone"));
        Assert.Equal(1, Count("Stone club"));
    }

    [Fact]
    public void Recipe_KeepsTheItemItNamesWhicheverWayItIsUsed_AndBuildsAtTheFeet()
    {
        // The player stands off the grid at (1.3, 0.8), and both fires are expected at (1, 1, 0),
        // the rounded position of the feet.
        Player.transform.position = new Vector3(1.3f, 0.8f, 0);
        Give("Tinderbox", "Logs");
        UseOn("Logs", "Tinderbox");
        Assert.Equal(1, Count("Tinderbox"));
        Assert.Equal(0, Count("Logs"));

        Give("Logs");
        UseOn("Tinderbox", "Logs");
        Assert.Equal(1, Count("Tinderbox"));
        Assert.Equal(0, Count("Logs"));

        Fireplace[] fires = Object.FindObjectsOfType<Fireplace>();
        Assert.Equal(2, fires.Length);
        Assert.All(fires, f => Assert.Equal(new Vector3(1, 1, 0), f.transform.position));
    }

    [Fact]
    public void Recipe_NeedsItsSkillLevel_ThenGivesItsResultAndExperience()
    {
        // Raising the scene recipe's requirement to 2 makes the level 1 attempt fail. 80
        // experience is exactly the level 2 threshold.
        GameObject.Find("Recipes/Mushroom + Empty vial").GetComponent<Recipe>().levelRequirement = 2;
        Skill alchemy = Player.GetComponent<Stats>().Herblore;
        Give("Mushroom", "Empty vial");

        UseOn("Mushroom", "Empty vial");
        Assert.Equal("Nothing interesting happens.", Chat.Last());
        Assert.Equal(1, Count("Mushroom"));
        Assert.Equal(0, Count("Healing potion"));

        alchemy.IncreaseExperience(80);
        Assert.Equal(2, alchemy.GetLevel());
        UseOn("Empty vial", "Mushroom");
        Assert.Equal(0, Count("Mushroom") + Count("Empty vial"));
        Assert.Equal(1, Count("Healing potion"));
        // The 80 given plus 30 from the recipe makes 110.
        Assert.Equal(110, alchemy.GetExp());
        // After a successful use the player is no longer in the item-using state.
        Assert.False(Actor.IsUsingItem());
    }

    // ---- Equipment: level requirement and slots ----

    [Fact]
    public void Equipment_NeedsTheLevelOfTheSkillItNames()
    {
        Give("Copper dagger");
        Stats stats = Player.GetComponent<Stats>();
        while (stats.Mining.GetLevel() < 3) stats.Mining.IncreaseExperience(50);

        // Mining goes up in steps of 50 to 200 xp, which is level 3 by the 176 threshold.
        // Equipping is still refused, because the dagger's requirement names Attack.
        Slot(1).MenuAction(Actor, true);
        Assert.Empty(Worn.GetAllEquipment());
        Assert.Equal("You need a attack of 3 to equip this.", Chat.Last());

        while (stats.Attack.GetLevel() < 3) stats.Attack.IncreaseExperience(50);
        Slot(1).MenuAction(Actor, true);
        // This is Same rather than Equal: the worn entry is the bag's own container object.
        Assert.Same(Bag.itemList[0], Worn.GetEquippingItemContainer(Equipment.EquipmentType.Primary));
        Assert.Equal(3, Worn.GetTotalBonusOfType(Equipment.BonusType.SlashDamage));
    }

    [Fact]
    public void Equipment_ANewItemInTheSameSlotReplacesTheOld()
    {
        Give("Stone club", "Fishing rod");
        ItemManager.GetItemByName("Fishing rod").GetComponent<Equipment>().hideOtherSpriteIfHead = false; // a hand slot hides no hair
        // Before anything is worn, the primary slot adds no slash damage.
        Assert.Equal(0, Worn.GetBonusOfTypeOfEquipmentType(Equipment.BonusType.SlashDamage, Equipment.EquipmentType.Primary));
        // The club and the rod both use the Primary slot, so equipping the rod takes the club off.
        // Only the rod's container stays worn, and the slot graphics move to slot 2.
        Slot(1).MenuAction(Actor, true);
        Slot(2).MenuAction(Actor, true);

        Assert.Same(Bag.itemList[1], Assert.Single(Worn.GetAllEquipment()));
        Assert.Equal(ItemSlot.Graphic.Normal, Slot(1).graphic);
        Assert.Equal(ItemSlot.Graphic.Equipping, Slot(2).graphic);
        Assert.False(Worn.IsEquipping(Equipment.EquipmentType.Primary, Equipment.ResourceCollecting.Woodcutting));
        Assert.True(Worn.IsEquipping(Equipment.EquipmentType.Primary, Equipment.ResourceCollecting.Fishing));
    }

    // ---- Durability: wear and breaking ----

    [Fact]
    public void Durability_WearsDown_WarnsOnTheStoneClub_AndBreaksOnce()
    {
        Give("Stone club");
        Slot(1).MenuAction(Actor, true);
        ItemContainer club = Worn.GetEquippingItemContainer(Equipment.EquipmentType.Primary);
        GameObject hint = GameObject.Find("Canvas").transform.Find("Stone club hint").gameObject;

        // The club starts at 40. Taking 25 leaves 15 with the hint still hidden, and one more
        // point, down to 14, shows it.
        Worn.DecreaseDurabilityOf(club, 25);
        Assert.Equal(15, club.durability);
        Assert.False(hint.activeSelf);
        Worn.DecreaseDurabilityOf(club, 1);
        Assert.True(hint.activeSelf);

        // Taking 30 more from 14 would go below zero, but durability stops at 0. The container is
        // emptied, the club is unequipped and gone from the bag, and the break message appears
        // exactly once.
        Worn.DecreaseDurabilityOf(club, 30);
        Assert.Equal(0, club.durability);
        Assert.True(club.IsEmpty());
        Assert.Empty(Worn.GetAllEquipment());
        Assert.Single(Chat, l => l == "Your Stone club broke!");
        Assert.Equal(0, Count("Stone club"));
    }
}
