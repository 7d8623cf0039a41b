// Stand-in for Unity's script message lookup: finds a script's Awake/Start/Update/... and methods called by
// name (Invoke, SendMessage, StartCoroutine(string)) by reflection, private and inherited ones too.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class MessageCache
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static Dictionary<Type, MessageCache> s_caches = new Dictionary<Type, MessageCache>();

        public MethodInfo Awake;
        public MethodInfo OnEnable;
        public MethodInfo Start;
        public MethodInfo Update;
        public MethodInfo LateUpdate;
        public MethodInfo FixedUpdate;
        public MethodInfo OnDisable;
        public MethodInfo OnDestroy;
        public MethodInfo OnApplicationQuit;
        public MethodInfo OnApplicationPause;
        public MethodInfo OnApplicationFocus;

        private Dictionary<string, List<MethodInfo>> m_byName = new Dictionary<string, List<MethodInfo>>();

        private MessageCache(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    List<MethodInfo> list;
                    if (!m_byName.TryGetValue(m.Name, out list))
                    {
                        list = new List<MethodInfo>();
                        m_byName[m.Name] = list;
                    }
                    // the most derived declaration comes first; skip overridden base copies
                    bool overridden = false;
                    foreach (MethodInfo other in list)
                    {
                        if (SameSignature(other, m))
                        {
                            overridden = true;
                            break;
                        }
                    }
                    if (!overridden)
                    {
                        list.Add(m);
                    }
                }
            }
            Awake = Message("Awake");
            OnEnable = Message("OnEnable");
            Start = Message("Start");
            Update = Message("Update");
            LateUpdate = Message("LateUpdate");
            FixedUpdate = Message("FixedUpdate");
            OnDisable = Message("OnDisable");
            OnDestroy = Message("OnDestroy");
            OnApplicationQuit = Message("OnApplicationQuit");
            OnApplicationPause = Message("OnApplicationPause", 1);
            OnApplicationFocus = Message("OnApplicationFocus", 1);
        }

        private static bool SameSignature(MethodInfo a, MethodInfo b)
        {
            ParameterInfo[] pa = a.GetParameters();
            ParameterInfo[] pb = b.GetParameters();
            if (pa.Length != pb.Length)
            {
                return false;
            }
            for (int i = 0; i < pa.Length; i++)
            {
                if (pa[i].ParameterType != pb[i].ParameterType)
                {
                    return false;
                }
            }
            return true;
        }

        private MethodInfo Message(string name, int args = 0)
        {
            List<MethodInfo> list;
            if (!m_byName.TryGetValue(name, out list))
            {
                return null;
            }
            foreach (MethodInfo m in list)
            {
                if (m.GetParameters().Length == args && !m.IsGenericMethodDefinition)
                {
                    return m;
                }
            }
            return null;
        }

        public static MessageCache Get(Type type)
        {
            MessageCache c;
            if (!s_caches.TryGetValue(type, out c))
            {
                c = new MessageCache(type);
                s_caches[type] = c;
            }
            return c;
        }

        public static bool HasMethod(Type type, string name)
        {
            return Get(type).m_byName.ContainsKey(name);
        }

        // Calls the method by name with no argument or the one value given; logs an error when it is missing.
        public static object CallByName(Component target, string name, object value, bool throwOnError)
        {
            List<MethodInfo> list;
            if (!Get(target.GetType()).m_byName.TryGetValue(name, out list))
            {
                string msg = "Trying to call method " + target.GetType().Name + "." + name + " which does not exist";
                if (throwOnError)
                {
                    Debug.LogError(msg);
                }
                else
                {
                    Debug.LogError(msg);
                }
                return null;
            }
            MethodInfo chosen = null;
            foreach (MethodInfo m in list)
            {
                int n = m.GetParameters().Length;
                if (value != null && n == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                {
                    chosen = m;
                    break;
                }
                if (value == null && n == 0)
                {
                    chosen = m;
                    break;
                }
            }
            if (chosen == null)
            {
                foreach (MethodInfo m in list)
                {
                    int n = m.GetParameters().Length;
                    if (n <= 1)
                    {
                        chosen = m;
                        break;
                    }
                }
            }
            if (chosen == null)
            {
                return null;
            }
            object[] args = chosen.GetParameters().Length == 0 ? null : new object[] { value };
            return Invoke(chosen, target, args);
        }

        // invokes and rethrows the script's own exception (not the reflection wrapper)
        public static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                return null;
            }
        }
    }
}
