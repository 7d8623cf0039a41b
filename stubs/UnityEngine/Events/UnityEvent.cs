// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityEvent<T...>, UnityAction delegates):
// runtime listeners, and on UnityEvent and UnityEvent<T0> the inspector's persistent calls (made by a
// prefab line "OBJECT Comp.event -> PATH Comp.Method [ARGPATH]", copied with the object; the argument
// object, or its component of the method's parameter type); Invoke runs the persistent calls first,
// then the runtime listeners in the order added.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>
    /// Common listener list of every UnityEvent. Invoke works on a copy, so a listener may add or
    /// remove listeners while the event runs.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        protected readonly List<Delegate> m_Listeners = new List<Delegate>();

        protected void AddDelegate(Delegate call)
        {
            if (call != null)
            {
                m_Listeners.Add(call);
            }
        }

        protected void RemoveDelegate(Delegate call)
        {
            if (call == null)
            {
                return;
            }
            // Unity removes every registration of the same target and method.
            m_Listeners.RemoveAll(d => d.Equals(call));
        }

        protected Delegate[] GetCalls()
        {
            return m_Listeners.ToArray();
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        /// <summary>
        /// One call made in the inspector: the target component, its method, and the object given
        /// as the argument of a one-parameter method.
        /// </summary>
        [Serializable]
        internal class PersistentCall
        {
            public Object m_Target;
            public string m_MethodName;
            public Object m_Argument;
        }

        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void AddPersistentListener(Object target, string methodName, Object argument)
        {
            PersistentCall call = new PersistentCall();
            call.m_Target = target;
            call.m_MethodName = methodName;
            call.m_Argument = argument;
            m_PersistentCalls.Add(call);
        }

        protected void InvokePersistent()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (Object.IsNull(call.m_Target))
                {
                    continue;
                }
                foreach (MethodInfo m in call.m_Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name == call.m_MethodName && ps.Length <= 1)
                    {
                        object argument = call.m_Argument;
                        if (ps.Length == 1 && argument is GameObject && typeof(Component).IsAssignableFrom(ps[0].ParameterType))
                        {
                            argument = ((GameObject)argument).GetComponent(ps[0].ParameterType);
                        }
                        m.Invoke(call.m_Target, ps.Length == 0 ? new object[0] : new object[] { argument });
                        break;
                    }
                }
            }
        }

        public int GetPersistentEventCount()
        {
            return m_PersistentCalls.Count;
        }

        /// <summary>Stand-in helper: number of runtime listeners.</summary>
        public int listenerCount
        {
            get { return m_Listeners.Count; }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }
        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (Delegate d in GetCalls())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (Delegate d in GetCalls())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveDelegate(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in GetCalls())
            {
                ((UnityAction<T0, T1>)d)(arg0, arg1);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveDelegate(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (Delegate d in GetCalls())
            {
                ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
            }
        }
    }
}
