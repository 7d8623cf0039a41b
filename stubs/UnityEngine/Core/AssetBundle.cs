// Stand-in for Unity's AssetBundle: a bundle file holds one prefab in the text format of PrefabLoader.cs
// (its mainAsset); LoadAsset gives it (or a blank placeholder of the type asked for). Unload forgets it.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private Object m_mainAsset;
        private bool m_unloaded;

        internal static AssetBundle FromBytes(string name, byte[] bytes)
        {
            AssetBundle b = new AssetBundle();
            b.name = name;
            string text = Encoding.UTF8.GetString(bytes ?? new byte[0]);
            b.m_mainAsset = PrefabLoader.Build(name, text.Replace("\r", "").Split('\n'), name, true);
            return b;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return FromBytes(Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(path));
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return FromBytes("bundle", binary);
        }

        public Object mainAsset
        {
            get { return m_unloaded ? null : m_mainAsset; }
        }

        public bool Contains(string name)
        {
            return !m_unloaded && m_mainAsset != null && m_mainAsset.name == name;
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name, Type type)
        {
            if (m_unloaded)
            {
                return null;
            }
            // The name is not checked: any name gives the main asset, whereas Unity returns null
            // for an asset the bundle does not hold.
            if (type.IsInstanceOfType(m_mainAsset))
            {
                return m_mainAsset;
            }
            GameObject go = m_mainAsset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return Resources.IsPlaceholderType(type) ? Resources.Placeholder(type, name) : null;
        }

        public Object[] LoadAllAssets()
        {
            return m_unloaded || m_mainAsset == null ? new Object[0] : new Object[] { m_mainAsset };
        }

        /// <summary>
        /// unloadAllLoadedObjects is ignored, so assets already loaded stay usable; Unity destroys
        /// them when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            m_unloaded = true;
        }
    }
}
