// Stand-in for Unity (UnityEngine): not the real engine. Component, Behaviour and MonoBehaviour (lifecycle flags, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;
        // Lifecycle, kept by Engine: Awake ran, OnEnable ran without OnDisable since, Start ran.
        internal bool awoken, onEnabled, started;

        public GameObject gameObject => gameObjectField;
        public Transform transform => gameObjectField?.transform;
        public override string name
        {
            get => gameObjectField != null ? gameObjectField.name : base.name;
            set { if (gameObjectField != null) gameObjectField.name = value; else base.name = value; }
        }
        public string tag => gameObjectField.tag;
        public bool CompareTag(string t) => gameObjectField.tag == t;

        public T GetComponent<T>() => gameObjectField.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObjectField.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectField.GetComponentsInChildren<T>(includeInactive);

        /// <summary>Enabled for messages: Behaviours have a switch, other components are always on.</summary>
        internal virtual bool IsEnabled => true;
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal override bool IsEnabled => enabledField;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (gameObjectField != null && gameObjectField.activeInHierarchy && !destroyed) Engine.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => enabledField && gameObjectField != null && gameObjectField.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs the routine at once up to its first yield; like Unity, not on an inactive object (null then).</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (destroyed || !gameObjectField.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray()) co.Stop();
        }
    }
}
