// Stands in for Unity's coroutines: Coroutine, the yield instructions (WaitForSeconds,
// WaitForEndOfFrame) and the scheduler that resumes them from EngineLoop.Step.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity derives WaitForSeconds, WaitForEndOfFrame and Coroutine from YieldInstruction. Here
    /// they share no base class, and the scheduler tells them apart by their concrete type.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done;
        // What the coroutine waits for: a frame number, a game time, the end of a frame, another coroutine.
        internal int resumeFrame;
        internal double resumeTime;
        internal bool endOfFrame;
        internal Coroutine waitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            this.owner = owner;
            this.root = root;
            stack.Push(root);
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static bool inEndOfFrame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            owner.coroutines.Add(co);
            running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co.done) return;
            co.done = true;
            co.owner.coroutines.Remove(co);
            running.Remove(co);
        }

        internal static void Clear()
        {
            running.Clear();
            inEndOfFrame = false;
        }

        /// <summary>Resumes the coroutines whose wait is over: the normal ones after Update, the
        /// WaitForEndOfFrame ones at the end of the frame.</summary>
        internal static void RunFrame(bool endOfFramePhase)
        {
            inEndOfFrame = endOfFramePhase;
            try
            {
                foreach (Coroutine co in running.ToArray())
                {
                    if (co.done) continue;
                    if (co.owner.destroyed) { Stop(co); continue; }
                    if (co.endOfFrame != endOfFramePhase || co.waitingFor != null) continue;
                    if (Time.frameCount < co.resumeFrame || Time.timeAsDouble + 1e-5 < co.resumeTime) continue;
                    Advance(co);
                }
            }
            finally
            {
                inEndOfFrame = false;
            }
        }

        /// <summary>Runs the coroutine's body up to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex, co.owner);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object yielded = top.Current;
                co.resumeFrame = Time.frameCount + 1;
                co.resumeTime = 0;
                co.endOfFrame = false;
                switch (yielded)
                {
                    case WaitForSeconds wait:
                        co.resumeTime = Time.timeAsDouble + wait.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.endOfFrame = true;
                        if (EngineLoop.InFrame && !inEndOfFrame) co.resumeFrame = Time.frameCount;
                        return;
                    case Coroutine other:
                        if (!other.done)
                        {
                            co.waitingFor = other;
                            other.waiters.Add(co);
                        }
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    default:
                        return; // null and anything else: the next frame
                }
            }
        }

        static void Finish(Coroutine co)
        {
            Stop(co);
            foreach (Coroutine waiter in co.waiters.ToArray())
            {
                if (waiter.done || waiter.waitingFor != co) continue;
                waiter.waitingFor = null;
                Advance(waiter);
            }
            co.waiters.Clear();
        }
    }
}
