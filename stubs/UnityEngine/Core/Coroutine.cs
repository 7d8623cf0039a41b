// Stand-in for Unity's coroutines and yield instructions: Coroutine, YieldInstruction, CustomYieldInstruction,
// WaitForSeconds (scaled time), WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate, WaitUntil, WaitWhile.
// A coroutine waits on: null (next frame), the instructions above, a nested IEnumerator (run in place),
// another Coroutine (until it ends), anything with an isDone property (AsyncOperation, WWW, ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal string m_methodName;
        internal IEnumerator m_root;
        internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_finished;
        // what the coroutine waits for
        internal int m_waitKind;
        internal float m_waitUntil;
        internal int m_waitFrame;
        internal bool m_waitSetAtEnd;
        internal object m_waitObject;

        internal Coroutine()
        {
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_waitUntil;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
            // The deadline is fixed here, when the instruction is built. Setting waitTime later
            // does not move it, and once it has passed the object stops waiting at once. Unity's
            // WaitForSecondsRealtime instead reads waitTime the first time it is checked and
            // resets after the wait, so one instance can be yielded again.
            m_waitUntil = Time.realtimeSinceStartup + time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < m_waitUntil; }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private Func<bool> m_predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private Func<bool> m_predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return m_predicate(); }
        }
    }

    // The running coroutines, stepped by EngineLoop.
    internal static class Coroutines
    {
        internal const int WaitFrame = 0;
        internal const int WaitTime = 1;
        internal const int WaitEndOfFrame = 2;
        internal const int WaitFixed = 3;
        internal const int WaitCoroutine = 4;
        internal const int WaitIsDone = 5;

        private static List<Coroutine> s_running = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (Object.IsNull(owner) || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (Object.IsNull(owner) ? "" : owner.name) + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_owner = owner;
            c.m_methodName = methodName;
            c.m_root = routine;
            c.m_stack.Push(routine);
            s_running.Add(c);
            // like Unity, the first step runs at once
            Step(c);
            return c;
        }

        public static void Stop(Coroutine c)
        {
            if (c != null)
            {
                Finish(c);
            }
        }

        public static void StopByRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (ReferenceEquals(c.m_owner, owner) && ReferenceEquals(c.m_root, routine))
                {
                    Finish(c);
                }
            }
        }

        public static void StopByName(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (ReferenceEquals(c.m_owner, owner) && c.m_methodName == name)
                {
                    Finish(c);
                }
            }
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (ReferenceEquals(c.m_owner, owner))
                {
                    Finish(c);
                }
            }
        }

        public static void Clear()
        {
            s_running.Clear();
        }

        private static void Finish(Coroutine c)
        {
            c.m_finished = true;
            c.m_stack.Clear();
            s_running.Remove(c);
        }

        // Resumes every coroutine waiting on one of the given kinds whose wait is over.
        public static void Run(int phase)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_finished)
                {
                    continue;
                }
                if (Object.IsNull(c.m_owner) || !c.m_owner.gameObject.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                if (Ready(c, phase))
                {
                    Step(c);
                }
            }
        }

        private static bool Ready(Coroutine c, int phase)
        {
            // nothing set in this frame's update phase resumes before the next frame
            bool nextFrame = c.m_waitFrame < Time.frameCount;
            switch (c.m_waitKind)
            {
                case WaitFrame:
                    return phase == WaitFrame && nextFrame;
                case WaitTime:
                    return phase == WaitFrame && nextFrame && Time.time >= c.m_waitUntil;
                case WaitEndOfFrame:
                    return phase == WaitEndOfFrame && (nextFrame || !c.m_waitSetAtEnd);
                case WaitFixed:
                    return phase == WaitFixed;
                case WaitCoroutine:
                    return phase == WaitFrame && nextFrame && ((Coroutine)c.m_waitObject).m_finished;
                case WaitIsDone:
                    return phase == WaitFrame && nextFrame && IsDone(c.m_waitObject);
            }
            return true;
        }

        private static bool IsDone(object o)
        {
            PropertyInfo p = o.GetType().GetProperty("isDone", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (p == null)
            {
                return true;
            }
            return (bool)p.GetValue(o, null);
        }

        private static void Step(Coroutine c)
        {
            while (!c.m_finished && c.m_stack.Count > 0)
            {
                IEnumerator top = c.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.m_finished)
                {
                    return;
                }
                if (!more)
                {
                    c.m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    // nested routine (CustomYieldInstruction included: its MoveNext is keepWaiting)
                    IEnumerator nested = (IEnumerator)y;
                    if (nested is CustomYieldInstruction)
                    {
                        if (((CustomYieldInstruction)nested).keepWaiting)
                        {
                            SetWait(c, new KeepWaitingAdapter((CustomYieldInstruction)nested));
                            return;
                        }
                        continue;
                    }
                    c.m_stack.Push(nested);
                    continue;
                }
                SetWait(c, y);
                return;
            }
            if (c.m_stack.Count == 0)
            {
                Finish(c);
                // as in Unity, a coroutine waiting for this one goes on in the same frame
                foreach (Coroutine w in s_running.ToArray())
                {
                    if (w.m_waitKind == WaitCoroutine && ReferenceEquals(w.m_waitObject, c) && !w.m_finished
                        && !Object.IsNull(w.m_owner) && w.m_owner.gameObject.activeInHierarchy)
                    {
                        Step(w);
                    }
                }
            }
        }

        private static void SetWait(Coroutine c, object y)
        {
            c.m_waitObject = null;
            c.m_waitFrame = Time.frameCount;
            c.m_waitSetAtEnd = EngineLoop.InEndOfFrame;
            if (y == null)
            {
                c.m_waitKind = WaitFrame;
            }
            else if (y is WaitForSeconds)
            {
                c.m_waitKind = WaitTime;
                c.m_waitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
            }
            else if (y is WaitForEndOfFrame)
            {
                c.m_waitKind = WaitEndOfFrame;
            }
            else if (y is WaitForFixedUpdate)
            {
                c.m_waitKind = WaitFixed;
            }
            else if (y is Coroutine)
            {
                c.m_waitKind = WaitCoroutine;
                c.m_waitObject = y;
            }
            else if (y.GetType().GetProperty("isDone", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) != null)
            {
                // Any other yielded object with an isDone property, public or not, is polled each
                // frame until that property reads true. Unity waits like this only on its own
                // async types such as AsyncOperation, and gives any other unknown object a single
                // frame.
                c.m_waitKind = WaitIsDone;
                c.m_waitObject = y;
            }
            else
            {
                c.m_waitKind = WaitFrame;
            }
        }

        private class KeepWaitingAdapter
        {
            private CustomYieldInstruction m_instruction;

            public KeepWaitingAdapter(CustomYieldInstruction instruction)
            {
                m_instruction = instruction;
            }

            public bool isDone
            {
                get { return !m_instruction.keepWaiting; }
            }
        }
    }
}
