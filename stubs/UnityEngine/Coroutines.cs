// Stand-in for the Unity engine: Coroutine and the yield instructions (WaitForSeconds in scaled
// game time, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, AsyncOperation).
// EngineLoop resumes them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>
    /// Nothing is rendered here, so this wait resumes in the same frame right after LateUpdate and
    /// before deferred destroys, rather than after rendering as in Unity.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Resumes on the next frame (there is no separate physics step here).</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        /// <summary>
        /// Ignored in this stub: a queued scene load finishes at the next frame boundary even when
        /// this is false, unlike Unity, where the load holds at progress 0.9 with isDone false
        /// until this is set back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// Has no effect in this stub; in Unity it orders the pending asynchronous operations.
        /// </summary>
        public int priority { get; set; }

        /// <summary>An operation that is already done (Resources.UnloadUnusedAssets and the like).</summary>
        internal static AsyncOperation Completed() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }

    /// <summary>A running coroutine: a stack of enumerators (nested IEnumerators run inside it).</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Child, Async }

        internal readonly MonoBehaviour m_owner;
        internal readonly string m_methodName;
        internal readonly IEnumerator m_routine;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal Wait m_wait;
        internal int m_waitFrame;
        internal double m_waitUntil;
        internal Coroutine m_child;
        internal AsyncOperation m_async;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_owner = owner;
            m_routine = routine;
            m_methodName = methodName;
            m_stack.Push(routine);
        }

        internal bool Ready(int frame, double time)
        {
            switch (m_wait)
            {
                case Wait.NextFrame: return m_waitFrame < frame;
                case Wait.Seconds: return m_waitFrame < frame && time + 1e-6 >= m_waitUntil;
                case Wait.Child: return m_child.m_done;
                case Wait.Async: return m_async.isDone;
                default: return false;
            }
        }

        /// <summary>Runs the coroutine up to its next yield (or its end).</summary>
        internal void Step()
        {
            while (!m_done)
            {
                if (m_owner.m_destroyed) { m_done = true; return; }
                IEnumerator top = m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    m_done = true;
                    EngineLoop.ReportException(e, "coroutine " + (m_methodName ?? m_routine.GetType().Name) + " on " + m_owner.GetType().Name);
                    return;
                }
                if (m_done) return;
                if (!moved)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) { m_done = true; return; }
                    continue;
                }
                object y = top.Current;
                // yielded between frames (a test or the start program called in): the next frame counts
                m_waitFrame = EngineLoop.InFrame ? Time.frameCount : Time.frameCount - 1;
                if (y is WaitForSeconds)
                {
                    m_wait = Wait.Seconds;
                    m_waitUntil = EngineLoop.s_time + ((WaitForSeconds)y).m_Seconds;
                }
                else if (y is WaitForEndOfFrame) m_wait = Wait.EndOfFrame;
                else if (y is Coroutine) { m_wait = Wait.Child; m_child = (Coroutine)y; if (m_child.m_done) m_wait = Wait.NextFrame; }
                else if (y is AsyncOperation) { m_wait = Wait.Async; m_async = (AsyncOperation)y; }
                else if (y is IEnumerator) { m_stack.Push((IEnumerator)y); continue; }
                else m_wait = Wait.NextFrame;
                return;
            }
        }
    }
}
