// Stand-in for Unity (UnityEngine): not the real engine. Engine: the host loop (Reset, Frame, RunSeconds), message dispatch and the world's bookkeeping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the Unity player does between the scripts: the host calls Reset once, builds its world,
    /// then Frame/RunSeconds. A frame runs pending Starts, Update, coroutines (null and WaitForSeconds),
    /// LateUpdate, OnGUI (after GUI.BeginFrame), WaitForEndOfFrame coroutines, deferred Destroys; then
    /// game time advances by Time.deltaTime (0.02 s) and Input.EndFrame clears Down/Up flags.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<string> reported = new HashSet<string>();

        /// <summary>Empties the world and the stand-in's static state (time, input, GUI, resources, scene, logs).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            foreach (Coroutine co in coroutines) co.done = true;
            objects.Clear(); coroutines.Clear(); pendingDestroy.Clear(); reported.Clear();
            Time.Reset(); Input.Reset(); Resources.Reset();
            SceneManagement.SceneManager.Reset();
            EventSystems.EventSystem.current = null;
            GUI.BeginFrame();
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            RunStarts();
            foreach (Component c in Live()) if (c.started && IsLive(c)) Call(c, "Update");
            foreach (Coroutine co in coroutines.ToArray()) co.ResumeIfDue(false);
            foreach (Component c in Live()) if (c.started && IsLive(c)) Call(c, "LateUpdate");
            GUI.BeginFrame();
            foreach (Component c in Live()) if (IsLive(c)) Call(c, "OnGUI");
            foreach (Coroutine co in coroutines.ToArray()) co.ResumeIfDue(true);
            RunDestroys();
            coroutines.RemoveAll(co => co.done);
            Time.Advance();
            Input.EndFrame();
        }

        /// <summary>Runs frames until <paramref name="seconds"/> of game time have passed.</summary>
        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.deltaTime - 1e-3);
            RunFrames(frames);
        }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        // ---- lifecycle ----
        static bool IsLive(Component c) => !c.destroyed && c.IsEnabled && c.gameObject.activeInHierarchy;

        /// <summary>The components of active objects, in creation order (a copy: scripts may change the world meanwhile).</summary>
        static List<Component> Live()
        {
            var list = new List<Component>();
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy) foreach (Component c in go.components) if (c.IsEnabled) list.Add(c);
            return list;
        }

        static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (Component c in Live())
                    if (!c.started && c.awoken && IsLive(c)) { c.started = true; any = true; Call(c, "Start"); }
            }
        }

        /// <summary>Awake (once) and OnEnable for a component whose object is active in the hierarchy.</summary>
        internal static void Activate(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (!c.onEnabled && IsLive(c)) { c.onEnabled = true; Call(c, "OnEnable"); }
        }

        static void Deactivate(Component c)
        {
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (c.onEnabled) { c.onEnabled = false; Call(c, "OnDisable"); }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.enabledField) Activate(b);
            else if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
        }

        /// <summary>go (and the subtree under it) became active or inactive in the hierarchy.</summary>
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (GameObject g in Subtree(go))
                foreach (Component c in g.components.ToArray())
                {
                    if (!nowActive) { if (c is MonoBehaviour mb) mb.StopAllCoroutines(); if (c.onEnabled) { c.onEnabled = false; Call(c, "OnDisable"); } }
                    else if (g.activeInHierarchy) Activate(c);
                }
        }

        static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject>();
            void Add(Transform t) { list.Add(t.gameObject); foreach (Transform c in t.children.ToArray()) Add(c); }
            Add(go.transform);
            return list;
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float delay) => pendingDestroy.Add((obj, Time.now + delay));

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pendingDestroy.FindAll(p => p.due <= Time.now + 1e-4);
                if (due.Count == 0) return;
                pendingDestroy.RemoveAll(p => p.due <= Time.now + 1e-4);
                foreach (var p in due) if (!p.obj.destroyed) DestroyNow(p.obj);
            }
        }

        /// <summary>Destroys at once: OnDisable, OnDestroy (for awoken components), then the objects count as null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                List<GameObject> tree = Subtree(go);
                foreach (GameObject g in tree) foreach (Component c in g.components.ToArray()) Deactivate(c);
                foreach (GameObject g in tree) foreach (Component c in g.components.ToArray()) if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
                go.transform.parentField?.children.Remove(go.transform);
                go.transform.parentField = null;
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                }
                objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Transform)
                Console.Error.WriteLine("Destroying the transform component is not allowed; destroy the GameObject instead.");
            else if (obj is Component c)
            {
                Deactivate(c);
                if (c.awoken) Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // ---- messages ----
        static bool IsCore(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);

        static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && !IsCore(t) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0) { found = m; break; }
            return messages[(type, name)] = found;
        }

        static void Call(Component c, string name)
        {
            MethodInfo m = FindMessage(c.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
                if (r is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (Exception e) { Report(e, c, name); }
        }

        /// <summary>Logs a script's exception to standard error (each distinct one once); like Unity, the game goes on.</summary>
        internal static void Report(Exception e, Component c, string where)
        {
            string key = c?.GetType().Name + "." + where + ": " + e.GetType().Name + ": " + e.Message;
            if (reported.Add(key)) Console.Error.WriteLine("Exception in " + c?.GetType().Name + "." + where + " on '" + c?.name + "': " + e);
        }
    }
}
