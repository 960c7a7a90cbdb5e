// Stand-in for Unity (UnityEngine): not the real engine. Immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, GUIContent): records what OnGUI draws each frame; buttons answer the left mouse press.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A label; the tooltip (shown on hover) is not kept.</summary>
    public class GUIContent
    {
        public string text;
        public GUIContent(string text, string tooltip) { this.text = text ?? ""; }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public int fontSize;
        public bool richText;
    }

    public class GUISkin : Object { }

    public class GUILayoutOption
    {
        internal readonly bool isWidth;
        internal readonly float value;
        internal GUILayoutOption(bool isWidth, float value) { this.isWidth = isWidth; this.value = value; }
    }

    public static class GUI
    {
        // What the OnGUI calls drew this frame, in order: the label (a texture's name for DrawTexture) and its rect in GUI space (y from the top).
        public static readonly List<(string label, Rect rect)> Drawn = new List<(string label, Rect rect)>();

        public static Color backgroundColor = Color.white;
        // The skin set for this frame's OnGUI (null: Unity's default one).
        public static GUISkin skin;

        // Called by the Engine before the OnGUI phase: forgets last frame's drawing and resets the GUI state.
        public static void BeginFrame()
        {
            Drawn.Clear();
            backgroundColor = Color.white;
            skin = null;
            GUILayout.Reset();
        }

        public static void Box(Rect position, string text) { Drawn.Add((text ?? "", position)); }
        public static void Box(Rect position, GUIContent content) { Drawn.Add((content == null ? "" : content.text, position)); }

        // True in the frame the left mouse button goes down inside the rect.
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Drawn.Add((text ?? "", position));
            if (!Input.GetMouseButtonDown(0)) return false;
            Vector3 mouse = Input.mousePosition;
            float x = mouse.x, y = Screen.height - mouse.y;
            return x >= position.x && x < position.x + position.width && y >= position.y && y < position.y + position.height;
        }

        public static void DrawTexture(Rect position, Texture image) { Drawn.Add((image == null ? "" : image.name, position)); }
    }

    // Automatic layout: groups place their items one after another, across (horizontal) or down (vertical), from the top-left corner.
    public static class GUILayout
    {
        class Group
        {
            public bool horizontal;
            public float x, y, width, height;   // start corner and the size taken so far
        }

        static readonly Stack<Group> groups = new Stack<Group>();
        static Group root = new Group();

        internal static void Reset() { groups.Clear(); root = new Group(); }

        static Group Current => groups.Count > 0 ? groups.Peek() : root;

        // Places an item of the given size after the current group's last item and returns its rect.
        static Rect Place(float w, float h)
        {
            Group g = Current;
            Rect r;
            if (g.horizontal) { r = new Rect(g.x + g.width, g.y, w, h); g.width += w; g.height = Mathf.Max(g.height, h); }
            else { r = new Rect(g.x, g.y + g.height, w, h); g.height += h; g.width = Mathf.Max(g.width, w); }
            return r;
        }

        static Rect Next(float w, float h)
        {
            Group g = Current;
            return g.horizontal ? new Rect(g.x + g.width, g.y, w, h) : new Rect(g.x, g.y + g.height, w, h);
        }

        static void Begin(bool horizontal)
        {
            Rect at = Next(0, 0);
            groups.Push(new Group { horizontal = horizontal, x = at.x, y = at.y });
        }

        static void End()
        {
            if (groups.Count == 0) { Debug.LogError("GUILayout: End without a matching Begin"); return; }
            Group g = groups.Pop();
            Place(g.width, g.height);
        }

        public static void BeginHorizontal(params GUILayoutOption[] options) { Begin(true); }
        public static void EndHorizontal() { End(); }
        public static void BeginVertical(params GUILayoutOption[] options) { Begin(false); }
        public static void EndVertical() { End(); }

        // Empty space along the current group's direction.
        public static void Space(float pixels)
        {
            if (Current.horizontal) Place(pixels, 0); else Place(0, pixels);
        }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(true, width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(false, height); }

        // Without Width/Height a button is about as wide as its text and 21 pixels high.
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            float w = (text ?? "").Length * 7 + 12, h = 21;
            foreach (GUILayoutOption o in options) { if (o.isWidth) w = o.value; else h = o.value; }
            return GUI.Button(Place(w, h), text, null);
        }
    }
}
