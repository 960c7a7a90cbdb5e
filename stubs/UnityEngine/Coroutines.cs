// Stand-in for Unity (UnityEngine): not the real engine. Coroutines and what they yield (WaitForSeconds, WaitForEndOfFrame).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Resumes the coroutine once this much game time has passed (in a later frame).</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Resumes the coroutine at the end of the frame, after OnGUI.</summary>
    public sealed class WaitForEndOfFrame { }

    /// <summary>A running routine of a MonoBehaviour; nested routines are run on a stack.</summary>
    public sealed class Coroutine
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Routine }

        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done;
        internal Wait wait;
        internal int yieldedFrame;
        double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        bool Alive => !owner.destroyed && owner.gameObject.activeInHierarchy;

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        /// <summary>Called by Engine in its coroutine phases: resumes when what it waits for has come.</summary>
        internal void ResumeIfDue(bool endOfFrame)
        {
            if (done) return;
            if (!Alive) { Stop(); return; }
            bool due = endOfFrame
                ? wait == Wait.EndOfFrame
                : yieldedFrame < Time.frameCount && (wait == Wait.NextFrame || wait == Wait.Seconds && Time.now >= resumeAt - 1e-4);
            if (due) Step();
        }

        /// <summary>Runs the routine up to its next yield.</summary>
        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e, owner, "coroutine"); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count > 0) continue;
                    Stop();
                    foreach (Coroutine w in waiters) if (!w.done) { if (w.Alive) w.Step(); else w.Stop(); }
                    return;
                }
                object y = top.Current;
                yieldedFrame = Time.frameCount;
                if (y is IEnumerator inner) { stack.Push(inner); continue; }
                if (y is Coroutine co)
                {
                    if (co.done) continue;
                    wait = Wait.Routine;
                    co.waiters.Add(this);
                    return;
                }
                if (y is WaitForSeconds ws) { wait = Wait.Seconds; resumeAt = Time.now + ws.seconds; return; }
                wait = y is WaitForEndOfFrame ? Wait.EndOfFrame : Wait.NextFrame;
                return;
            }
        }
    }
}
