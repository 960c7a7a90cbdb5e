// Stand-in for Unity (UnityEngine): not the real engine. UnityEngine.Object: names, "destroyed is null", Instantiate (a serializer-like clone), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base object imitating Unity's Object: each instance gets an increasing id, and a destroyed
    /// or null object compares equal to null and converts to false. Instantiate of a GameObject or
    /// component first rebuilds the whole hierarchy, recording old-to-new pairs in a map. It then
    /// copies each component's fields, pointing references inside the copied tree at their copies.
    /// Any other object is cloned with MemberwiseClone. Destroy hands the object to the Engine's
    /// schedule, and the Find methods scan the Engine's object list.
    /// </summary>
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }
        public int GetInstanceID() => id;
        public override string ToString() => (destroyed ? "null" : name) + " (" + GetType().FullName + ")";

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, true, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, true, null, null);

        static Object Clone(Object original, Transform parent, bool keepLocal, Vector3? position, Quaternion? rotation)
        {
            if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is GameObject g ? g : original is Component c ? c.gameObject : null;
            if (source == null)
            {
                // A shallow memberwise copy: lists, arrays and class fields stay shared with the
                // original, unlike Unity, which gives a clone of such an object its own copy of
                // its serialized data.
                Object copy = (Object)original.MemberwiseClone();
                copy.id = ++nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = Cloner.CloneTree(source, map);
            root.name = source.name + "(Clone)";
            Transform t = root.transform, st = source.transform;
            if (parent != null) t.SetParent(parent, false);
            if (keepLocal) { t.localPosition = st.localPosition; t.localRotation = st.localRotation; }
            else { t.position = position ?? st.position; t.rotation = rotation ?? st.rotation; }
            t.localScale = st.localScale;
            root.SetActive(source.activeSelf);
            return map[original];
        }

        /// <summary>Copies objects the way Unity's serializer does (see ENGINE.md).</summary>
        static class Cloner
        {
            const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

            public static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
            {
                var pairs = new List<(Component from, Component to)>();
                GameObject root = Build(source, map, pairs);
                foreach (var (from, to) in pairs) CopyFields(from, to, map, 0);
                return root;
            }

            static GameObject Build(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
            {
                var go = new GameObject(src.name, src.transform is RectTransform, false);
                go.tag = src.tag; go.layer = src.layer;
                map[src] = go; map[src.transform] = go.transform;
                pairs.Add((src.transform, go.transform));
                foreach (Component c in src.components.ToArray())
                {
                    if (c is Transform || c.destroyed) continue;
                    Component n = go.AddComponent(c.GetType());
                    if (c is Behaviour b) ((Behaviour)n).enabledField = b.enabledField;
                    map[c] = n;
                    pairs.Add((c, n));
                }
                foreach (Transform child in src.transform.children.ToArray())
                {
                    GameObject cc = Build(child.gameObject, map, pairs);
                    cc.transform.SetParent(go.transform, false);
                    cc.activeSelfField = child.gameObject.activeSelf;
                    cc.transform.localPosition = child.localPosition;
                    cc.transform.localRotation = child.localRotation;
                    cc.transform.localScale = child.localScale;
                }
                return go;
            }

            static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

            // Fields of the core classes (Object, Component, Behaviour, MonoBehaviour, Transform) are handled by Build.
            static bool IsCore(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(object);

            /// <summary>Copies the serialized fields of one object onto another of the same type.</summary>
            static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
            {
                for (Type t = from.GetType(); t != null && !IsCore(t); t = t.BaseType)
                {
                    bool engine = IsEngineType(t);
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized) continue;
                        // Unity serializes public fields and [SerializeField] ones; the stand-in's own types keep all their state.
                        if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (!Serializable(f.FieldType, engine)) continue;
                        f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
                    }
                }
            }

            static Type ElementType(Type t) =>
                t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null)
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

            static bool Serializable(Type t, bool engine)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
                if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
                Type e = ElementType(t);
                if (e != null) return ElementType(e) == null && Serializable(e, engine);
                if (t.IsArray || t.IsGenericTypeDefinition || (t.Namespace ?? "").StartsWith("System")) return false;
                return engine || IsEngineType(t) || t.IsSerializable;
            }

            static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
            {
                if (t.IsPrimitive || t.IsEnum) return v;
                if (t == typeof(string)) return v ?? "";
                if (typeof(Object).IsAssignableFrom(t))
                    return v is Object o && map.TryGetValue(o, out Object n) ? n : v;
                Type e = ElementType(t);
                if (e != null)
                {
                    var items = new List<object>();
                    if (v != null) foreach (object x in (IEnumerable)v) items.Add(CopyValue(x, e, map, depth + 1));
                    if (t.IsArray)
                    {
                        Array a = Array.CreateInstance(e, items.Count);
                        for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                        return a;
                    }
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (object x in items) list.Add(x);
                    return list;
                }
                if (t.IsValueType && IsEngineType(t)) return v; // Vector3, Color, Rect...
                // A [Serializable] class or struct: a fresh instance with the fields copied (never null; depth-limited like Unity).
                if (depth > 7) return t.IsValueType ? Activator.CreateInstance(t) : null;
                object copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v ?? copy, copy, map, depth + 1);
                return copy;
            }
        }

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (Dead(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }
        /// <summary>Scenes are not loaded for real (one world), so nothing is ever unloaded.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        // ---- Find ----
        /// <summary>The first T (a component type, an interface, or GameObject) on an active object, or null.</summary>
        public static T FindObjectOfType<T>()
        {
            List<T> found = FindAll<T>(true);
            return found.Count > 0 ? found[0] : default;
        }
        /// <summary>Every T on active objects (disabled components included, as in Unity), in creation order.</summary>
        public static T[] FindObjectsOfType<T>() => FindAll<T>(false).ToArray();

        static List<T> FindAll<T>(bool first)
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (Component c in go.components)
                    if (c is T x && !c.destroyed) found.Add(x);
                if (first && found.Count > 0) break;
            }
            return found;
        }
    }
}
