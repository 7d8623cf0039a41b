// Stand-in for Unity's PlayerPrefs: keys and values kept in the file PlayerPrefs.txt in persistentDataPath,
// one "type<TAB>key<TAB>value" line each (tabs, newlines and backslashes escaped), written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error)
        {
        }
    }

    public sealed class PlayerPrefs
    {
        private static Dictionary<string, object> s_values = new Dictionary<string, object>();
        private static string s_loadedFrom;

        private static string FilePath
        {
            get
            {
                if (string.IsNullOrEmpty(Application.persistentDataPath))
                {
                    return null;
                }
                return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            }
        }

        internal static void Reload()
        {
            s_values.Clear();
            s_loadedFrom = FilePath;
            if (s_loadedFrom == null || !File.Exists(s_loadedFrom))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(s_loadedFrom, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string value = Unescape(parts[2]);
                if (parts[0] == "i")
                {
                    s_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                }
                else if (parts[0] == "f")
                {
                    s_values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                }
                else
                {
                    s_values[key] = value;
                }
            }
        }

        private static void EnsureLoaded()
        {
            if (s_loadedFrom != FilePath)
            {
                Reload();
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        public static void Save()
        {
            string path = FilePath;
            // With no persistentDataPath this stub writes nothing and keeps values only in memory,
            // so they are lost when the process ends; Unity always has a place to store its prefs.
            if (path == null)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in s_values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
        }

        private static void Set(string key, object value)
        {
            EnsureLoaded();
            s_values[key] = value;
            // Every set here rewrites the whole file at once, whereas Unity keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, defaultValue);
        }

        // the value kept under the key if it has the type asked for
        private static T Get<T>(string key, T defaultValue)
        {
            EnsureLoaded();
            object v;
            return s_values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            EnsureLoaded();
            return s_values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            EnsureLoaded();
            s_values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            EnsureLoaded();
            s_values.Clear();
            Save();
        }
    }
}
