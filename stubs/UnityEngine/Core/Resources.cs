// Stand-in for Unity's Resources: loads from the folder the player sets (src/Assets/Resources/, see
// EngineLoop.Configure). A path names a file without its extension: "X.prefab" is a prefab (format in
// PrefabLoader.cs), any other file a TextAsset (.txt, .bytes, .json, no extension, ...). Art and sound asked for
// by type (Sprite, Texture, AudioClip, Material, ...) load as blank placeholders named after the path, file or
// not. Loaded assets are kept, so the same path gives the same asset until UnloadUnusedAssets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Resources
    {
        internal static string s_root = "";
        private static Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        internal static void Reset()
        {
            s_cache.Clear();
            PrefabLoader.Reset();
        }

        private static string Normalize(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim('/');
        }

        // the file for a load path, or null
        internal static string FindFile(string path, bool prefab)
        {
            if (string.IsNullOrEmpty(s_root))
            {
                return null;
            }
            string full = Path.Combine(s_root, path);
            string dir = Path.GetDirectoryName(full);
            string file = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            if (prefab)
            {
                string p = full + ".prefab";
                return File.Exists(p) ? p : null;
            }
            if (File.Exists(full))
            {
                return full;
            }
            foreach (string f in Directory.GetFiles(dir, file + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(f) == file && !f.EndsWith(".prefab") && !f.EndsWith(".meta"))
                {
                    return f;
                }
            }
            return null;
        }

        internal static bool IsPlaceholderType(Type t)
        {
            return typeof(Texture).IsAssignableFrom(t) || typeof(Sprite).IsAssignableFrom(t)
                || typeof(AudioClip).IsAssignableFrom(t) || typeof(Material).IsAssignableFrom(t)
                || typeof(Font).IsAssignableFrom(t) || typeof(Shader).IsAssignableFrom(t)
                || t.Name == "Mesh" || t.Name == "AnimationClip" || t.Name == "RuntimeAnimatorController";
        }

        // a blank asset of the type, named after the last part of the path
        internal static Object Placeholder(Type t, string name)
        {
            Object o;
            if (t == typeof(Texture) || t == typeof(Texture2D))
            {
                o = new Texture2D(2, 2);
            }
            else if (t == typeof(Sprite))
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.name = name;
                o = Sprite.Create(tex, new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
            }
            else if (t == typeof(Material))
            {
                o = new Material();
            }
            else
            {
                try
                {
                    o = (Object)Activator.CreateInstance(t, true);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            o.name = name;
            return o;
        }

        private static string LastPart(string path)
        {
            int i = path.LastIndexOf('/');
            return i < 0 ? path : path.Substring(i + 1);
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            Type type = systemTypeInstance ?? typeof(Object);
            string key = type.FullName + ":" + path;
            Object cached;
            if (s_cache.TryGetValue(key, out cached) && !Object.IsNull(cached))
            {
                return cached;
            }
            Object result = LoadUncached(path, type);
            if (!Object.IsNull(result))
            {
                s_cache[key] = result;
            }
            return result;
        }

        private static Object LoadUncached(string path, Type type)
        {
            bool wantsObject = type == typeof(Object);
            if (wantsObject || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                string prefabFile = FindFile(path, true);
                if (prefabFile != null)
                {
                    GameObject go = PrefabLoader.LoadPrefab(prefabFile, path);
                    if (go == null)
                    {
                        return null;
                    }
                    if (typeof(Component).IsAssignableFrom(type))
                    {
                        return go.GetComponent(type);
                    }
                    return go;
                }
            }
            if (wantsObject || type == typeof(TextAsset))
            {
                string file = FindFile(path, false);
                if (file != null)
                {
                    return new TextAsset(LastPart(path), File.ReadAllBytes(file));
                }
            }
            if (IsPlaceholderType(type))
            {
                return Placeholder(type, LastPart(path));
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T)))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            List<Object> list = new List<Object>();
            if (string.IsNullOrEmpty(s_root))
            {
                return list.ToArray();
            }
            string dir = Path.Combine(s_root, path);
            if (Directory.Exists(dir))
            {
                foreach (string f in Directory.GetFiles(dir))
                {
                    if (f.EndsWith(".meta"))
                    {
                        continue;
                    }
                    string sub = (path.Length == 0 ? "" : path + "/") + Path.GetFileNameWithoutExtension(f);
                    Object o = Load(sub, systemTypeInstance);
                    if (!Object.IsNull(o))
                    {
                        list.Add(o);
                    }
                }
            }
            else
            {
                Object o = Load(path, systemTypeInstance);
                if (!Object.IsNull(o))
                {
                    list.Add(o);
                }
            }
            return list.ToArray();
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest r = new ResourceRequest();
            // The load runs synchronously inside this call, so the asset is ready before the
            // request reports done; Unity performs the load in the background.
            r.m_asset = Load(path, type);
            // done on the next frame, like a real background load
            EngineLoop.RunOnMainThread(() => r.Complete());
            return r;
        }

        /// <summary>
        /// This stub does nothing here, and the cached copy stays until UnloadUnusedAssets; Unity
        /// frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // The whole cache and the loaded prefabs are dropped whether anything still uses them
            // or not, and the returned operation is already complete; Unity frees only assets
            // nothing references, and it finishes later.
            s_cache.Clear();
            PrefabLoader.Reset();
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return new List<Object>(EngineLoop.FindSceneObjects(type, true)).ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in EngineLoop.FindSceneObjects(typeof(T), true))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }
    }
}
