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
using System;
using System.Collections.Generic;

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

    public static class AndroidJavaRegistry
    {
        private static readonly Dictionary<string, AndroidJavaHandler> ms_Handlers = new Dictionary<string, AndroidJavaHandler>();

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
                ms_Handlers.TryGetValue(target.className ?? "", out handler);
            }
            if (handler == null)
            {
                Debug.LogWarning("AndroidJava: no Java stand-in for " + target.className + "; " + kind + " " + (member ?? "<init>") + " does nothing");
                return null;
            }
            return handler(target, kind, member, args ?? new object[0]);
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
