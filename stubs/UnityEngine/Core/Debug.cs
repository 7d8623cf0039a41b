// Stand-in for Unity's Debug: messages to standard error, each also raised on Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always true in this stub, whereas Unity gives false in a player built without the
        /// development option.
        /// </summary>
        public static bool isDebugBuild
        {
            get { return true; }
        }

        public static bool developerConsoleVisible { get; set; }

        private static string Text(object message)
        {
            if (message == null)
            {
                return "Null";
            }
            return message.ToString();
        }

        internal static void Write(LogType type, string message, string stackTrace)
        {
            string prefix = type == LogType.Log ? "" : "[" + type + "] ";
            try
            {
                Console.Error.WriteLine(prefix + message);
                if (!string.IsNullOrEmpty(stackTrace) && type == LogType.Exception)
                {
                    Console.Error.WriteLine(stackTrace);
                }
            }
            catch (Exception)
            {
            }
            Application.RaiseLog(message, stackTrace ?? "", type);
        }

        /// <summary>
        /// Plain logs, warnings and errors reach Application.logMessageReceived with an empty stack
        /// trace in this stub, while Unity by default passes the calling script's stack.
        /// </summary>
        public static void Log(object message)
        {
            Write(LogType.Log, Text(message), "");
        }

        /// <summary>
        /// The context is ignored here, while Unity's console uses it to point at the object.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogFormat(Object context, string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message), "");
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message), "");
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            if (exception == null)
            {
                return;
            }
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
        }

        // the context (the object whose script threw) is named after the message, as Unity's console shows it
        public static void LogException(Exception exception, Object context)
        {
            if (exception == null)
            {
                return;
            }
            Component c = context as Component;
            GameObject go = c != null && !ReferenceEquals(c.gameObject, null) ? c.gameObject : context as GameObject;
            string where = "";
            if (!ReferenceEquals(go, null))
            {
                where = go.name;
                for (Transform t = go.transform.parent; !ReferenceEquals(t, null); t = t.parent)
                {
                    where = t.name + "/" + where;
                }
                where = " (on " + where + ")";
            }
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + where, exception.StackTrace);
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write(LogType.Assert, "Assertion failed", "");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write(LogType.Assert, Text(message), "");
            }
        }

        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                Write(LogType.Assert, message, "");
            }
        }

        public static void Assert(bool condition, object message, Object context)
        {
            Assert(condition, message);
        }

        /// <summary>
        /// Lines and rays are not drawn anywhere in this stub, whereas Unity shows them in the
        /// editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        /// <summary>
        /// Does nothing in this stub, while Unity pauses the editor.
        /// </summary>
        public static void Break()
        {
        }

        public static void ClearDeveloperConsole()
        {
        }
    }
}
