// Stand-in for Unity's Java bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass).
// There is no Java VM. Every call is handed to a Java-side stand-in registered by Java class name:
//
//     AndroidJavaRegistry.Register("com.unity3d.player.UnityPlayer", (target, kind, member, args) =>
//     {
//         if (kind == AndroidJavaCallKind.GetStatic && member == "currentActivity")
//         {
//             return new AndroidJavaObject("com.example.MainActivity");   // its calls go to that class's stand-in
//         }
//         return null;
//     });
//
// The handler gets the target (its className, and a handle field the handler may use for its own state),
// what kind of access it is, the member name (null for a constructor) and the arguments; it returns the
// result (null for a void call). A result is converted to the type the caller asks for: null gives default,
// numbers convert. A call to a class that has no stand-in logs a warning and returns default.
// Stand-ins in other assemblies (stubs/Plugins) register themselves: a static method with the handler's
// signature marked [AndroidJavaStandIn("java.class.Name")] is found the first time that class is called
// (in the loaded assemblies and those they reference); Register overrides it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum AndroidJavaCallKind
    {
        Construct,
        Call,
        CallStatic,
        Get,
        GetStatic,
        Set,
        SetStatic,
    }

    public delegate object AndroidJavaHandler(AndroidJavaObject target, AndroidJavaCallKind kind, string member, object[] args);

    /// Marks a static AndroidJavaHandler-shaped method as the Java-side stand-in of a Java class.
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class AndroidJavaStandInAttribute : Attribute
    {
        public readonly string className;

        public AndroidJavaStandInAttribute(string className)
        {
            this.className = className;
        }
    }

    public static class AndroidJavaRegistry
    {
        private static readonly Dictionary<string, AndroidJavaHandler> ms_Handlers = new Dictionary<string, AndroidJavaHandler>();
        private static Dictionary<string, AndroidJavaHandler> ms_Found;

        public static void Register(string className, AndroidJavaHandler handler)
        {
            lock (ms_Handlers)
            {
                ms_Handlers[className] = handler;
            }
        }

        public static void Unregister(string className)
        {
            lock (ms_Handlers)
            {
                ms_Handlers.Remove(className);
            }
        }

        public static void Clear()
        {
            lock (ms_Handlers)
            {
                ms_Handlers.Clear();
            }
        }

        internal static object Dispatch(AndroidJavaObject target, AndroidJavaCallKind kind, string member, object[] args)
        {
            AndroidJavaHandler handler;
            lock (ms_Handlers)
            {
                if (!ms_Handlers.TryGetValue(target.className ?? "", out handler))
                {
                    FindStandIns().TryGetValue(target.className ?? "", out handler);
                }
            }
            if (handler == null)
            {
                Debug.LogWarning("AndroidJava: no Java stand-in for " + target.className + "; " + kind + " " + (member ?? "<init>") + " does nothing");
                return null;
            }
            return handler(target, kind, member, args ?? new object[0]);
        }

        // The marked stand-in methods of every loaded assembly and of the assemblies they reference.
        private static Dictionary<string, AndroidJavaHandler> FindStandIns()
        {
            if (ms_Found != null)
            {
                return ms_Found;
            }
            ms_Found = new Dictionary<string, AndroidJavaHandler>();
            HashSet<string> seen = new HashSet<string>();
            Queue<Assembly> todo = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (todo.Count > 0)
            {
                Assembly asm = todo.Dequeue();
                string name = asm.GetName().Name;
                if (!seen.Add(name) || name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft", StringComparison.Ordinal) || name == "mscorlib" || name == "netstandard")
                {
                    continue;
                }
                foreach (AssemblyName reference in asm.GetReferencedAssemblies())
                {
                    if (!seen.Contains(reference.Name))
                    {
                        try
                        {
                            todo.Enqueue(Assembly.Load(reference));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t == null)
                    {
                        continue;
                    }
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        foreach (AndroidJavaStandInAttribute a in m.GetCustomAttributes(typeof(AndroidJavaStandInAttribute), false))
                        {
                            ms_Found[a.className] = (AndroidJavaHandler)Delegate.CreateDelegate(typeof(AndroidJavaHandler), m);
                        }
                    }
                }
            }
            return ms_Found;
        }

        internal static T Convert<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            try
            {
                return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                Debug.LogWarning("AndroidJava: a " + value.GetType().Name + " result cannot be read as " + typeof(T).Name);
                return default(T);
            }
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private readonly string m_sClassName;

        /// Free for the Java-side stand-in to keep this object's state in.
        public object handle;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_sClassName = className;
            AndroidJavaRegistry.Dispatch(this, AndroidJavaCallKind.Construct, null, args);
        }

        // For AndroidJavaClass: a class handle is not a constructed object.
        protected AndroidJavaObject(string className, bool isClass)
        {
            m_sClassName = className;
        }

        public string className { get { return m_sClassName; } }

        public void Call(string methodName, params object[] args)
        {
            AndroidJavaRegistry.Dispatch(this, AndroidJavaCallKind.Call, methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return AndroidJavaRegistry.Convert<ReturnType>(AndroidJavaRegistry.Dispatch(this, AndroidJavaCallKind.Call, methodName, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            AndroidJavaRegistry.Dispatch(this, AndroidJavaCallKind.CallStatic, methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return AndroidJavaRegistry.Convert<ReturnType>(AndroidJavaRegistry.Dispatch(this, AndroidJavaCallKind.CallStatic, methodName, args));
        }

        public FieldType Get<FieldType>(string fieldName)
        {
            return AndroidJavaRegistry.Convert<FieldType>(AndroidJavaRegistry.Dispatch(this, AndroidJavaCallKind.Get, fieldName, null));
        }

        public void Set<FieldType>(string fieldName, FieldType val)
        {
            AndroidJavaRegistry.Dispatch(this, AndroidJavaCallKind.Set, fieldName, new object[] { val });
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return AndroidJavaRegistry.Convert<FieldType>(AndroidJavaRegistry.Dispatch(this, AndroidJavaCallKind.GetStatic, fieldName, null));
        }

        public void SetStatic<FieldType>(string fieldName, FieldType val)
        {
            AndroidJavaRegistry.Dispatch(this, AndroidJavaCallKind.SetStatic, fieldName, new object[] { val });
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            return "AndroidJavaObject(" + m_sClassName + ")";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className, true)
        {
        }

        public override string ToString()
        {
            return "AndroidJavaClass(" + className + ")";
        }
    }
}
