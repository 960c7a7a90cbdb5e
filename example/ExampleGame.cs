/*
 * Drives the example world from text commands. Build clears static game flags, rebuilds the world
 * and runs its first frames. Run splits a line into words and dispatches on the first word to
 * helpers that set mouse position, key state and pointer events, then advance the engine so game
 * scripts see each press and each release. Argument parsers throw CommandError, which Run prints
 * as an error line, and Run also catches any other exception so one bad command does not stop a
 * script. Show reads the player, Canvas and world back into text lines. chatSeen is carried
 * between Show calls so each call prints only the chat lines added since the previous one.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part for the example: builds the world and turns typed commands (see the README)
/// into mouse, key and pointer input over the frames each action takes, and prints the screen.
/// </summary>
public class ExampleGame
{
    /// <summary>
    /// How many chat lines Show has already printed. Build resets it to 0, and Show also resets it
    /// when the chat list has become shorter than this count.
    /// </summary>
    int chatSeen;

    /// <summary>
    /// An expression-bodied property, so it asks Singleplayer again on every use and follows the
    /// player after a rebuild.
    /// </summary>
    public static GameObject Player => Singleplayer.GetPlayer();

    /// <summary>A fresh world: empties the stand-in, re-reads the PlayerPrefs file
    /// ($PLAYERPREFS_FILE), builds the scene and runs its first frames.</summary>
    public void Build()
    {
        // Resets the engine before the world is built, so nothing from a previous build is left
        // behind.
        Engine.Reset();
        PlayerPrefs.Reload();
        // These static fields belong to the game classes rather than to any object, so a rebuild
        // would keep them; they are cleared by hand before the new world exists.
        ItemSlot.itemBeingDragged = null;
        ChestManager.chestOpen = false;
        Fireplace.successAnyway = false;
        ExampleWorld.Build();
        // Two frames run before any command, so the first command meets a world that has already
        // been updated.
        Engine.RunFrames(2);
        chatSeen = 0;
    }

    /// <summary>Runs one command line and returns what it prints ("" for most commands).</summary>
    public string Run(string commandLine)
    {
        // Blank lines and lines starting with # print nothing.
        string line = commandLine.Trim();
        if (line == "" || line.StartsWith("#")) return "";
        // A null separator array splits on any whitespace, and the line is non-empty after the
        // check above, so words[0] always exists.
        string[] words = line.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
        // rest keeps everything after the command word with its inner spaces, for choose and ui,
        // whose arguments may contain spaces such as "Inventory Panel".
        string rest = line.Substring(words[0].Length).Trim();
        try
        {
            switch (words[0].ToLowerInvariant())
            {
                // Button 0 is the left mouse button and 1 the right; Click adds it to
                // KeyCode.Mouse0.
                case "click": Click(0, Point(words, 1)); return "";
                case "rightclick": Click(1, Point(words, 1)); return "";
                case "choose": return Choose(rest);
                // key releases after one frame; hold keeps the key down for the given number of
                // seconds of frames.
                case "key": Press(Key(Arg(words, 1)), 0); return "";
                case "hold": Press(Key(Arg(words, 1)), Number(words, 2)); return "";
                // Slot numbers in commands start at 1; Index converts them to list indexes from 0.
                case "slot": ClickSlot(PlayerSlots(), Index(words, 1), 0); return "";
                case "slotmenu": ClickSlot(PlayerSlots(), Index(words, 1), 1); return "";
                case "panelslot": ClickSlot(PanelSlots(Arg(words, 1)), Index(words, 2), 0); return "";
                case "panelslotmenu": ClickSlot(PanelSlots(Arg(words, 1)), Index(words, 2), 1); return "";
                case "drag": Drag(Index(words, 1), SlotObject(PlayerSlots(), Index(words, 2))); return "";
                case "dragout":
                    // The mouse is put over the world point before the drag, and Drag leaves the
                    // position alone when it gets no target slot.
                    Input.SetMousePosition(Screen(Point(words, 2)));
                    Drag(Index(words, 1), null);
                    return "";
                case "ui": return ClickUI(rest);
                case "wait": Engine.RunSeconds(Number(words, 1)); return "";
                case "show": return Show();
                default: return "error: unknown command '" + words[0] + "' (click, rightclick, choose, key, hold, slot, slotmenu, drag, dragout, panelslot, panelslotmenu, ui, wait, show)\n";
            }
        }
        catch (CommandError e)
        {
            // Problems with the command itself are printed with their plain message.
            return "error: " + e.Message + "\n";
        }
        catch (System.Exception e)
        {
            // Any other exception, for example one thrown inside a game script, is printed with
            // the command word and exception type instead of ending the run.
            return "error: " + words[0] + " failed: " + e.GetType().Name + ": " + e.Message + "\n";
        }
    }

    /// <summary>
    /// Marks a problem in the command line itself, so Run can print it without an exception type
    /// name.
    /// </summary>
    class CommandError : System.Exception
    {
        public CommandError(string message) : base(message) { }
    }

    // ---- arguments ----

    static string Arg(string[] words, int i) => i < words.Length ? words[i] : throw new CommandError("'" + words[0] + "' needs more arguments");

    /// <summary>
    /// Parsed with the invariant culture, so "1.5" reads the same on every system locale.
    /// </summary>
    static float Number(string[] words, int i) =>
        float.TryParse(Arg(words, i), NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : throw new CommandError("'" + words[i] + "' is not a number");

    /// <summary>
    /// Reads two words in a row as x then y in world units; "click 2 -3" gives (2, -3).
    /// </summary>
    static Vector2 Point(string[] words, int i) => new Vector2(Number(words, i), Number(words, i + 1));

    /// <summary>
    /// Converts a 1-based slot number to an index: "1" gives 0, while "0", negatives and
    /// non-numbers throw.
    /// </summary>
    static int Index(string[] words, int i) =>
        int.TryParse(Arg(words, i), out int n) && n >= 1 ? n - 1 : throw new CommandError("'" + words[i] + "' is not a slot number (from 1)");

    /// <summary>
    /// Matches Unity KeyCode names case-insensitively, so "space" and "Space" both give
    /// KeyCode.Space.
    /// </summary>
    static KeyCode Key(string name)
    {
        // Top-row digit keys are named Alpha0 to Alpha9, so "3" becomes "Alpha3".
        if (name.Length == 1 && char.IsDigit(name[0])) name = "Alpha" + name;
        // Enum.TryParse also accepts numeric strings such as "32"; the int check rejects them so
        // only key names are taken.
        if (System.Enum.TryParse(name, true, out KeyCode key) && !int.TryParse(name, out _)) return key;
        throw new CommandError("unknown key '" + name + "' (Unity KeyCode names, e.g. W, Space, Alpha1, UpArrow)");
    }

    // ---- input ----

    static Vector3 Screen(Vector2 world) => Camera.main.WorldToScreenPoint(world);

    /// <summary>Presses in one frame and releases in the next (or after holding).</summary>
    static void Press(KeyCode key, float seconds)
    {
        // The key is down during the first frame (or the whole hold), then one more frame runs
        // with it up so scripts that look for a release see it.
        Input.SetKey(key, true);
        if (seconds > 0) Engine.RunSeconds(seconds); else Engine.Frame();
        Input.SetKey(key, false);
        Engine.Frame();
    }

    /// <summary>A mouse click at a world point: the pointer leaves the UI first.</summary>
    static void Click(int button, Vector2 world)
    {
        EventSystem.PointerExit();
        Input.SetMousePosition(Screen(world));
        // Mouse key codes are consecutive in the enum, so Mouse0 + 1 is Mouse1, the right button.
        Press(KeyCode.Mouse0 + button, 0);
    }

    static SlotPanel PlayerSlots() => Player.GetComponent<Inventory>().slotPanelScript;

    /// <summary>
    /// Panel names are matched case-insensitively; "inventory" returns the same panel as
    /// PlayerSlots.
    /// </summary>
    static SlotPanel PanelSlots(string name)
    {
        GameObject scripts = GameObject.Find("GAME_SCRIPTS");
        switch (name.ToLowerInvariant())
        {
            // The chest manager keeps its slot panel as a GameObject, while the death manager
            // keeps the SlotPanel component itself.
            case "chest": return scripts.GetComponent<ChestManager>().slotPanel.GetComponent<SlotPanel>();
            case "death": return scripts.GetComponent<DeathManager>().slotPanel;
            case "inventory": return Player.GetComponent<Inventory>().slotPanelScript;
            default: throw new CommandError("unknown panel '" + name + "' (chest, death, inventory)");
        }
    }

    static GameObject SlotObject(SlotPanel panel, int index)
    {
        // Checked before the open check, so a wrong number is reported even when the panel is
        // closed; the message shows the number from 1.
        if (panel == null || panel.slots == null || index >= panel.slots.Count) throw new CommandError("there is no slot " + (index + 1));
        // The panel sits inside its window, so the parent's name makes the message read like
        // "Chest window is not open".
        if (!panel.gameObject.activeInHierarchy) throw new CommandError(panel.transform.parent.name + " is not open");
        return panel.slots[index];
    }

    /// <summary>The pointer moves onto the slot (at its panel's place on the screen), then a button press and release.</summary>
    static void ClickSlot(SlotPanel panel, int index, int button)
    {
        GameObject slot = SlotObject(panel, index);
        // The mouse goes to the panel's position, the same point for every slot in it; which slot
        // is pressed is decided by the PointerEnter that follows.
        Input.SetMousePosition(panel.transform.position);
        EventSystem.PointerEnter(slot);
        Press(KeyCode.Mouse0 + button, 0);
    }

    static void Drag(int from, GameObject to)
    {
        // The source slot always comes from the player's inventory.
        GameObject source = SlotObject(PlayerSlots(), from);
        // With a target the mouse moves onto the player's slot panel; without one it stays where
        // the caller put it, as dragout does.
        if (to != null) Input.SetMousePosition(PlayerSlots().transform.position);
        EventSystem.Drag(source, to);
        // Two frames let the drop be handled before the next command.
        Engine.RunFrames(2);
    }

    /// <summary>Clicks the open right-click menu's entry, where OnGUI drew it.</summary>
    string Choose(string text)
    {
        PlayerInput input = Player.GetComponent<PlayerInput>();
        List<string> labels = MenuLabels(input);
        if (labels.Count == 0) throw new CommandError("no menu is open");
        // A number picks that entry counting from 1; any other text picks the first label
        // containing it, ignoring case, so "drop" matches "Drop Stone".
        int index = int.TryParse(text, out int n) ? n - 1 : labels.FindIndex(l => l.IndexOf(text, System.StringComparison.OrdinalIgnoreCase) >= 0);
        if (index < 0 || index >= labels.Count) throw new CommandError("no menu entry '" + text + "'");
        // The menu's entries are taken as the rects drawn right after the last "Options" box, in
        // order: with entries "Use Stone" and "Drop Stone", index 1 reads Drawn[box + 2].
        int box = GUI.Drawn.FindLastIndex(d => d.label == "Options");
        if (box < 0 || box + 1 + index >= GUI.Drawn.Count) throw new CommandError("the menu is not drawn");
        PressAt(GUI.Drawn[box + 1 + index].rect);
        return "";
    }

    /// <summary>A left click in the middle of something OnGUI drew (GUI space: y from the top).</summary>
    static void PressAt(Rect rect)
    {
        EventSystem.PointerExit();
        // OnGUI rects count y from the top while mouse positions count from the bottom: with a
        // 720-pixel screen, a rect at y 100 and 20 high gives a mouse y of 720 - 100 - 10 = 610.
        Input.SetMousePosition(new Vector3(rect.x + rect.width / 2, UnityEngine.Screen.height - rect.y - rect.height / 2, 0));
        Press(KeyCode.Mouse0, 0);
    }

    /// <summary>
    /// Each label is the action text and the item text joined by a space and trimmed, so an entry
    /// with empty item text reads just as its action; no open menu gives an empty list.
    /// </summary>
    static List<string> MenuLabels(PlayerInput input) =>
        input.showMouseMenu ? input.rightClickMenuItems.Select(m => (m.menuStringAction.text + " " + m.menuStringItem.text).Trim()).ToList() : new List<string>();

    /// <summary>Clicks a UI object by scene path (a path part may also be the text shown on a child),
    /// sets a slider or field when a value follows, or presses an IMGUI button by its label.</summary>
    static string ClickUI(string path)
    {
        // The whole text is tried as a path first, so object names containing spaces still
        // resolve.
        if (path == "") throw new CommandError("'ui' needs a path");
        GameObject target = Resolve(path);
        string value = null;
        int space = path.LastIndexOf(' ');
        // Otherwise the last word is split off as a value: "Canvas/Settings/Music 0.5" finds the
        // Music object and takes "0.5" as its value.
        if (target == null && space > 0 && Resolve(path.Substring(0, space)) is GameObject withValue)
        {
            target = withValue;
            value = path.Substring(space + 1);
        }
        if (target == null)
        {
            // With no scene object, IMGUI elements are matched by label with rich-text tags
            // stripped and case ignored; the first match is pressed.
            var drawn = GUI.Drawn.Where(d => Same(Plain(d.label), path)).ToList();
            if (drawn.Count == 0) throw new CommandError("no UI object or button '" + path + "'");
            PressAt(drawn[0].rect);
            return "";
        }
        if (value != null)
        {
            EventSystem.PointerEnter(target);
            // A slider whose value does not parse as a number falls through to the field check and
            // then to the error.
            if (target.GetComponent<Slider>() is Slider slider && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float number)) slider.value = number;
            else if (target.GetComponent<InputField>() is InputField field) field.text = value;
            else throw new CommandError("'" + value + "' is not a value for " + target.name);
        }
        else EventSystem.PointerClick(target);
        // Two frames let click handlers and value-change handlers run before the next command.
        Engine.RunFrames(2);
        return "";
    }

    static GameObject Resolve(string path)
    {
        // A full path that GameObject.Find resolves directly wins over the part-by-part walk.
        GameObject found = GameObject.Find(path);
        if (found != null) return found;
        string[] parts = path.Split('/');
        Transform t = GameObject.Find(parts[0])?.transform;
        // Each later part is looked up among the current object's children; the walk stops with
        // null as soon as one part matches nothing.
        for (int i = 1; t != null && i < parts.Length; i++) t = Child(t, parts[i]);
        return t?.gameObject;
    }

    static Transform Child(Transform parent, string part)
    {
        // Only active children are searched, so parts inside a closed window never match.
        var children = parent.Cast<Transform>().Where(c => c.gameObject.activeInHierarchy).ToList();
        // An exact child name is preferred; otherwise the first child with any descendant Text
        // showing that part, so a button can be named by the words on it.
        return children.FirstOrDefault(c => c.name == part)
            ?? children.FirstOrDefault(c => c.GetComponentsInChildren<Text>().Any(x => Same(Plain(x.text), part)));
    }

    /// <summary>
    /// Trims both sides and ignores case, so " close " matches "Close".
    /// </summary>
    static bool Same(string a, string b) => string.Equals(a.Trim(), b.Trim(), System.StringComparison.OrdinalIgnoreCase);

    /// <summary>Text without rich-text tags.</summary>
    static string Plain(string text) => Regex.Replace(text ?? "", "<[^>]*>", "").Trim();

    // ---- the screen ----

    /// <summary>What the screen shows, in plain lines.</summary>
    public string Show()
    {
        var o = new StringBuilder();
        GameObject player = Player;
        Actor actor = player.GetComponent<Actor>();
        Health health = player.GetComponent<Health>();
        Vector3 p = player.transform.position;
        // "none" when the player is not using an item.
        string selected = actor.IsUsingItem() ? ItemManager.GetItemNameByID(actor.GetUsingItem()) : "none";
        o.AppendLine(F("scene {0}, time {1:0.00} s", SceneManager.GetActiveScene().name, Time.time));
        o.AppendLine(F("player at ({0:0.00}, {1:0.00}), health {2}/{3}, {4}, selected item: {5}",
            p.x, p.y, health.currentHealth, health.maxHealth, actor.busy ? "busy" : "not busy", selected)
            + string.Concat(player.GetComponent<EffectAbilities>().activeEffects.Select(e => F(", {0} {1:0} s left", e.effect.name.ToLowerInvariant(), e.timeLeft))));

        SpriteRenderer hair = player.transform.Find("Hair").GetComponent<SpriteRenderer>();
        SpriteRenderer beard = player.transform.Find("Beard").GetComponent<SpriteRenderer>();
        // The colour is printed as six hex digits, red, green then blue.
        o.AppendLine(F("looks: hair {0}, beard {1}, colour {2}", hair.sprite?.name, beard.sprite?.name, ColorUtility.ToHtmlStringRGB(hair.color)));

        PlayerInput input = player.GetComponent<PlayerInput>();
        o.AppendLine("hover: " + Plain(input.alternativeHoverText));
        List<string> menu = MenuLabels(input);
        // Entries are numbered from 1, the same numbers choose accepts.
        if (menu.Count > 0) o.AppendLine("menu: " + string.Join(", ", menu.Select((l, i) => (i + 1) + " " + l)));

        List<string> chat = Chat.GetInstance().lines;
        // A chat list shorter than what was seen means it was replaced or cut, so all of its lines
        // are printed again.
        if (chatSeen > chat.Count) chatSeen = 0;
        foreach (string line in chat.Skip(chatSeen)) o.AppendLine("chat: " + Plain(line));
        chatSeen = chat.Count;

        // Objects tagged Interactable within 3 units of the player, nearest first.
        var near = Object.FindObjectsOfType<Interactable>().Where(i => i.CompareTag("Interactable") && Vector2.Distance(i.transform.position, p) < 3)
            .OrderBy(i => Vector2.Distance(i.transform.position, p)).Select(i => F("{0} ({1:0.0}, {2:0.0})", i.title, i.transform.position.x, i.transform.position.y));
        o.AppendLine("near: " + string.Join(", ", near));
        // Every object with Health and an Interactable other than the player, at any distance and
        // in no set order.
        var creatures = Object.FindObjectsOfType<Health>().Where(h => h.gameObject != player && h.GetComponent<Interactable>() != null)
            .Select(h => F("{0} ({1:0.0}, {2:0.0}) {3}/{4}", h.GetComponent<Interactable>().title, h.transform.position.x, h.transform.position.y, h.currentHealth, h.maxHealth));
        o.AppendLine("creatures: " + string.Join(", ", creatures));
        NodeGenerator grid = Object.FindObjectOfType<NodeGenerator>();
        List<Vector3> nodes = grid.nodes.Select(n => n.nodeObject.transform.position).ToList();
        // Grass and water nodes are told apart by instantiated names, which are the prefab name
        // followed by "(Clone)".
        o.AppendLine(F("nodes: {0} ({1} grass, {2} water), from ({3}, {4}) to ({5}, {6})", nodes.Count,
            grid.nodes.Count(n => n.nodeObject.name == grid.grassNode.name + "(Clone)"), grid.nodes.Count(n => n.nodeObject.name == grid.waterNode.name + "(Clone)"),
            nodes.Min(v => v.x), nodes.Min(v => v.y), nodes.Max(v => v.x), nodes.Max(v => v.y)));

        List<ItemContainer> worn = player.GetComponent<PlayerEquipment>().GetAllEquipment();
        Inventory inventory = player.GetComponent<Inventory>();
        // Listed up to maxSlots, skipping empty containers, numbered from 1.
        for (int i = 0; i < inventory.itemList.Count && i < inventory.maxSlots; i++)
        {
            ItemContainer c = inventory.itemList[i];
            if (c.IsEmpty()) continue;
            Item item = ItemManager.GetItemByID(c.itemID);
            string line = F("slot {0}: {1} x{2}", i + 1, item.itemName, c.quantity);
            // Equipment shows the container's durability over the item's full durability.
            if (item is Equipment e) line += F(", durability {0}/{1}", c.durability, e.durability);
            if (worn.Contains(c)) line += ", equipped";
            o.AppendLine(line);
        }

        Transform tiles = GameObject.Find("Canvas/Inventory Panel/StatsPanel/Stats Panel").transform;
        // Each tile's name, its Text child and its EXPTEXT child, as the Skill prefab is laid out.
        o.AppendLine("skills: " + string.Join(", ", tiles.Cast<Transform>().Select(t =>
            t.name + " " + t.Find("Text").GetComponent<Text>().text + " (" + t.Find("EXPTEXT").GetComponent<Text>().text + " xp)")));
        Transform quests = GameObject.Find("Canvas/Quest list").transform;
        o.AppendLine("quests: " + string.Join(", ", quests.Cast<Transform>().Select(t => Texts(t.gameObject))));

        TutorialManager tutorial = Object.FindObjectOfType<TutorialManager>();
        var hud = new List<string>();
        // Only direct children of the Canvas that are active and whose Image has some opacity are
        // reported.
        foreach (Transform t in GameObject.Find("Canvas").transform)
        {
            Image image = t.GetComponent<Image>();
            if (!t.gameObject.activeInHierarchy || image == null || image.color.a <= 0) continue;
            if (t.GetComponent<Button>() != null)
            {
                // Any _btn button other than the inventory and stats ones is tied to the quest
                // flag; a button not yet shown by the tutorial is reported as blinking.
                bool shown = t.name == "Inventory_btn" ? tutorial.shownInventory : t.name == "Stats_btn" ? tutorial.shownStats : tutorial.shownQuest;
                // Buttons whose names do not end in "_btn", such as the settings button, are left
                // out.
                if (t.name.EndsWith("_btn")) hud.Add(t.name + (shown ? "" : " (blinking)"));
                continue;
            }
            string line = Name(t.name) + ": " + Texts(t.gameObject);
            foreach (SlotPanel panel in t.GetComponentsInChildren<SlotPanel>())
                line += " | slots: " + string.Join(", ", panel.slots.Select((s, i) => (i, s.GetComponent<ItemSlot>().itemContainer))
                    .Where(x => !x.itemContainer.IsEmpty()).Select(x => F("{0} {1} x{2}", x.i + 1, ItemManager.GetItemNameByID(x.itemContainer.itemID), x.itemContainer.quantity)));
            o.AppendLine(line);
        }
        if (hud.Count > 0) o.AppendLine("buttons: " + string.Join(", ", hud));
        return o.ToString();
    }

    /// <summary>
    /// Skill-progress and hit-splash clones get short names; anything else is lowercased without
    /// "(Clone)", so "Chest window" prints as "chest window".
    /// </summary>
    static string Name(string objectName) =>
        objectName.StartsWith("SkillProgress") ? "popup" : objectName.StartsWith("HitSplash") ? "hit" : objectName.Replace("(Clone)", "").ToLowerInvariant();

    /// <summary>The texts shown under a UI object, joined with " | ".</summary>
    static string Texts(GameObject go) =>
        string.Join(" | ", go.GetComponentsInChildren<Component>()
            .Select(c => c is Text t ? Plain(t.text).Replace("\n", " / ") : c is InputField f ? "[" + f.text + "]" : c is Slider v ? F("{0} {1:0.00}", c.name, v.value) : "").Where(t => t != ""));

    /// <summary>
    /// Formats with the invariant culture, so decimals always use a point.
    /// </summary>
    static string F(string format, params object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);
}
