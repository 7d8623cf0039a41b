// Stand-in for Unity's MonoBehaviour: the script base class. Its messages (Awake, OnEnable, Start, Update,
// LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplication*) are found by reflection (private too) and
// called by EngineLoop in Unity's order; coroutines and Invoke run in the frame loop too.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // lifecycle state kept by EngineLoop
        internal bool m_awoken;
        internal bool m_started;
        internal bool m_onEnableCalled;
        internal bool m_pending;

        public bool useGUILayout { get; set; }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = MessageCache.CallByName(this, methodName, value, true);
            IEnumerator routine = result as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + name);
                return null;
            }
            return Coroutines.Start(this, routine, methodName);
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.StopByRoutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(routine);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.StopByName(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        // ---- Invoke ----
        public void Invoke(string methodName, float time)
        {
            Invokes.Add(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // A repeat rate of zero or below makes a single call here, because Invokes.Run repeats
            // only when the rate is above zero; Unity also makes a single call for exactly zero,
            // but throws a UnityException for a negative rate or one at or below 0.00001.
            Invokes.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Invokes.Cancel(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Invokes.Cancel(this, methodName);
        }

        public bool IsInvoking()
        {
            return Invokes.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return Invokes.IsInvoking(this, methodName);
        }
    }

    // Pending Invoke / InvokeRepeating calls, run on scaled game time once per frame after Update.
    internal static class Invokes
    {
        private class Entry
        {
            public MonoBehaviour m_target;
            public string m_method;
            public float m_time;
            public float m_repeat;
            public bool m_cancelled;
        }

        private static List<Entry> s_entries = new List<Entry>();

        public static void Add(MonoBehaviour target, string method, float delay, float repeat)
        {
            Entry e = new Entry();
            e.m_target = target;
            e.m_method = method;
            e.m_time = Time.time + Math.Max(0f, delay);
            e.m_repeat = repeat;
            s_entries.Add(e);
        }

        public static void Cancel(MonoBehaviour target, string method)
        {
            foreach (Entry e in s_entries)
            {
                if (ReferenceEquals(e.m_target, target) && (method == null || e.m_method == method))
                {
                    e.m_cancelled = true;
                }
            }
            s_entries.RemoveAll(x => x.m_cancelled);
        }

        public static bool IsInvoking(MonoBehaviour target, string method)
        {
            foreach (Entry e in s_entries)
            {
                if (!e.m_cancelled && ReferenceEquals(e.m_target, target) && (method == null || e.m_method == method))
                {
                    return true;
                }
            }
            return false;
        }

        public static void Clear()
        {
            s_entries.Clear();
        }

        public static void Run()
        {
            float now = Time.time;
            List<Entry> due = new List<Entry>();
            foreach (Entry e in s_entries)
            {
                if (!e.m_cancelled && e.m_time <= now)
                {
                    due.Add(e);
                }
            }
            due.Sort((a, b) => a.m_time.CompareTo(b.m_time));
            foreach (Entry e in due)
            {
                if (e.m_cancelled)
                {
                    continue;
                }
                if (Object.IsNull(e.m_target))
                {
                    e.m_cancelled = true;
                    continue;
                }
                if (e.m_repeat > 0f)
                {
                    e.m_time += e.m_repeat;
                    if (e.m_time <= now)
                    {
                        e.m_time = now + e.m_repeat;
                    }
                }
                else
                {
                    e.m_cancelled = true;
                }
                // as in Unity, an invoke also runs on a disabled script or an inactive object
                EngineLoop.Guard(() => MessageCache.CallByName(e.m_target, e.m_method, null, false));
            }
            s_entries.RemoveAll(x => x.m_cancelled);
        }
    }
}
