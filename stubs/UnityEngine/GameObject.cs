// Stand-in for Unity (UnityEngine): not the real engine. GameObject: components, tag/layer, activation, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps an object's component list, its active flag and its Transform (swapped for a
    /// RectTransform when a UI component is added), and calls Engine for Awake, OnEnable and
    /// OnDisable whenever the object becomes active or inactive in the hierarchy.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        Transform transformField;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, true) { }
        /// <summary>A new root object in the scene; <paramref name="active"/> false builds it inactive without messages.</summary>
        internal GameObject(string name, bool rect, bool active)
        {
            this.name = name;
            activeSelfField = active;
            transformField = rect ? new RectTransform() : new Transform();
            transformField.gameObjectField = this;
            this.components.Add(transformField);
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => transformField;
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformField; t != null; t = t.parentField)
                    if (!t.gameObject.activeSelfField) return false;
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (activeInHierarchy != was) Engine.ActiveChanged(this, !was);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transformField;
            if (WantsRect(type) && !(transformField is RectTransform)) ReplaceTransform(new RectTransform());
            if (type == typeof(RectTransform)) return transformField;
            var c = (Component)(type.GetConstructor(System.Type.EmptyTypes) != null ? Activator.CreateInstance(type, true) : NewWithDefaults(type));
            c.gameObjectField = this;
            components.Add(c);
            if (activeInHierarchy) Engine.Activate(c);
            return c;
        }

        /// <summary>A component whose class has only constructors with parameters (QuestTask) is made with default arguments, its fields set afterwards.</summary>
        static object NewWithDefaults(Type type)
        {
            var ctor = type.GetConstructors()[0];
            var args = Array.ConvertAll(ctor.GetParameters(), p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null);
            return ctor.Invoke(args);
        }

        /// <summary>UI components (the stand-in's UnityEngine.UI ones, Canvas, CanvasGroup, and classes built on them) live on a RectTransform, as in Unity.</summary>
        static bool WantsRect(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t == typeof(RectTransform) || t.Assembly == typeof(GameObject).Assembly
                    && (t.Namespace == "UnityEngine.UI" || t.Name == "Canvas" || t.Name == "CanvasGroup")) return true;
            return false;
        }

        /// <summary>Swaps the Transform for a RectTransform in place (children, parent and local values kept), as a UI component does.</summary>
        void ReplaceTransform(Transform n)
        {
            Transform old = transformField;
            n.gameObjectField = this;
            n.localPositionField = old.localPositionField; n.localRotationField = old.localRotationField; n.localScaleField = old.localScaleField;
            n.parentField = old.parentField;
            if (old.parentField != null) old.parentField.children[old.parentField.children.IndexOf(old)] = n;
            foreach (Transform c in old.children) { c.parentField = n; n.children.Add(c); }
            old.children.Clear();
            components[components.IndexOf(old)] = n;
            transformField = n;
            old.destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T x && !c.destroyed) return x;
            return default;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components) if (c is T x && !c.destroyed) list.Add(x);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transformField, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.components) if (c is T x && !c.destroyed) list.Add(x);
            foreach (Transform child in t.children) Collect(child, includeInactive, list);
        }

        // ---- Find ----
        /// <summary>An active object by name, or by path "A/B/C" (a leading "/" means A is a root).</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            bool rooted = name.StartsWith("/");
            foreach (GameObject go in Engine.objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy && Matches(go.transformField, parts, parts.Length - 1, rooted)) return go;
            return null;
        }
        static bool Matches(Transform t, string[] parts, int i, bool rooted)
        {
            if (t == null || t.gameObject.name != parts[i]) return false;
            if (i == 0) return !rooted || t.parentField == null;
            return Matches(t.parentField, parts, i - 1, rooted);
        }
    }
}
