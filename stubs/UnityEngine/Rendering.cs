// Stand-in for Unity (UnityEngine): not the real engine. Renderers, sprites, textures, materials, animators, layers and colour strings; nothing is drawn, the state is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank placeholder image; bounds.size is 1x1 unless the host sets it.</summary>
    public class Sprite : Object
    {
        public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0));
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        /// <summary>Only the main colour "_Color" (<see cref="color"/>) is modelled; other names are ignored.</summary>
        public void SetColor(string property, Color value) { if (property == "_Color") color = value; }
    }

    public class Renderer : Component
    {
        [NonSerialized] Material own;
        /// <summary>This renderer's own copy of the default (white) material, made on first use.</summary>
        public Material material => own ??= new Material();
        /// <summary>World box of what is drawn, or null when nothing is.</summary>
        internal virtual Bounds? DrawnBounds => null;
        /// <summary>Whether something is drawn inside the main camera's view.</summary>
        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                Bounds? b = DrawnBounds;
                return cam != null && b.HasValue && gameObject.activeInHierarchy && cam.Sees(b.Value);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        internal override Bounds? DrawnBounds
        {
            get
            {
                if (sprite == null) return null;
                Vector3 s = Vector3.Scale(sprite.bounds.size, transform.lossyScale);
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0));
            }
        }
    }

    /// <summary>Remembers the triggers set (in order) and the bool and float parameters.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] public List<string> triggers = new List<string>();
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    public class Animation : Behaviour { }

    public struct LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        /// <summary>Unity's built-in layers; any other name gets the next free user layer (8 on), -1 past 31.</summary>
        public static int NameToLayer(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            int i = layers.IndexOf(name);
            if (i >= 0) return i;
            if (layers.Count > 31) return -1;
            layers.Add(name);
            return layers.Count - 1;
        }
    }

    public static class ColorUtility
    {
        /// <summary>"RRGGBB" in upper-case hex.</summary>
        public static string ToHtmlStringRGB(Color c) { Color32 b = c; return $"{b.r:X2}{b.g:X2}{b.b:X2}"; }

        /// <summary>Reads "#RGB", "#RGBA", "#RRGGBB" or "#RRGGBBAA".</summary>
        public static bool TryParseHtmlString(string s, out Color color)
        {
            color = Color.black;
            if (s == null || s.Length < 4 || s[0] != '#') return false;
            string h = s.Substring(1);
            if (h.Length == 3 || h.Length == 4) { string d = ""; foreach (char ch in h) d += new string(ch, 2); h = d; }
            if (h.Length == 6) h += "FF";
            if (h.Length != 8 || !uint.TryParse(h, System.Globalization.NumberStyles.HexNumber, null, out uint v)) return false;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
    }
}
