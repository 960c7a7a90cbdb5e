// Stand-in for Unity (UnityEngine): not the real engine. UnityEvent and UnityAction: listener lists that Invoke calls in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners added at run time are not serialized, so a clone made by Instantiate starts with none (as in Unity).
    // Listeners wired in the scene (Unity's Inspector list, added by the host) are serialized: a clone keeps them,
    // aimed at the clone's own objects where they pointed into the cloned tree.
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> list;
        List<UnityAction> calls => list ??= new List<UnityAction>();
        [Serializable] class PersistentCall { public Object target; public string method; public Object argument; }
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        /// <summary>Host side (the scene builder): wires target's public method, with an optional object argument.</summary>
        public void AddPersistentListener(Object target, string method, Object argument = null) =>
            persistentCalls.Add(new PersistentCall { target = target, method = method, argument = argument });

        // Runs the scene-wired calls, then the listeners present when Invoke starts, in the order they were added.
        public void Invoke()
        {
            foreach (PersistentCall p in persistentCalls.ToArray())
                p.target.GetType().GetMethod(p.method).Invoke(p.target, p.argument is null ? null : new object[] { p.argument });
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> list;
        List<UnityAction<T0>> calls => list ??= new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}
