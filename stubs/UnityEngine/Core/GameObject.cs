// Stand-in for Unity's GameObject: a named node of the object tree with its components, active state,
// layer and tag; Find by name or path, tag lookups, AddComponent (honouring [RequireComponent]) and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        // true for prefab assets (Resources.Load): not in a scene, no lifecycle
        internal bool m_isAsset;
        internal int m_sceneHandle;
        private string m_tag = "Untagged";

        /// <summary>
        /// This stub stores any int as the layer. Unity accepts only layers 0 to 31 and logs an
        /// error for any other value.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, (Type[])null)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            m_name = name ?? "";
            EngineLoop.BeginBuild();
            try
            {
                m_transform = new Transform();
                AttachComponent(m_transform);
                EngineLoop.RegisterGameObject(this);
                if (components != null)
                {
                    foreach (Type t in components)
                    {
                        AddComponent(t);
                    }
                }
            }
            finally
            {
                EngineLoop.EndBuild();
            }
        }

        // constructor used while building clones and prefabs (caller runs the build bracket)
        internal GameObject(string name, bool rectTransform, bool isAsset)
        {
            m_name = name ?? "";
            m_isAsset = isAsset;
            m_transform = rectTransform ? new RectTransform() : new Transform();
            AttachComponent(m_transform);
            EngineLoop.RegisterGameObject(this);
        }

        internal void AttachComponent(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return m_tag; }
            // This stub accepts any string as a tag, and null or empty becomes "Untagged". Unity
            // throws a UnityException when the tag is not defined in its tag manager.
            set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag)
        {
            return m_tag == tag;
        }

        public SceneManagement.Scene scene
        {
            get { return new SceneManagement.Scene(transform.root.gameObject.m_sceneHandle); }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_isAsset || m_destroyed)
                {
                    return false;
                }
                Transform t = m_transform;
                while (t != null)
                {
                    if (!t.m_gameObject.m_activeSelf)
                    {
                        return false;
                    }
                    t = t.m_parent;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed)
            {
                return;
            }
            bool before = activeInHierarchy;
            m_activeSelf = value;
            bool after = activeInHierarchy;
            if (before != after)
            {
                EngineLoop.OnHierarchyActiveChanged(this, after);
            }
        }

        // ---- components ----
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || m_destroyed)
            {
                return null;
            }
            if (componentType == typeof(Transform))
            {
                return m_transform;
            }
            if (typeof(RectTransform).IsAssignableFrom(componentType))
            {
                if (m_transform is RectTransform)
                {
                    return m_transform;
                }
                RectTransform rt = new RectTransform();
                m_transform.ReplaceWith(rt);
                return rt;
            }
            // [RequireComponent(typeof(...))]
            foreach (object a in componentType.GetCustomAttributes(true))
            {
                if (a.GetType().Name != "RequireComponent")
                {
                    continue;
                }
                foreach (FieldInfo f in a.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    Type req = f.GetValue(a) as Type;
                    if (req != null && GetComponent(req) == null)
                    {
                        AddComponent(req);
                    }
                }
                foreach (PropertyInfo p in a.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (p.PropertyType != typeof(Type) || p.GetIndexParameters().Length > 0)
                    {
                        continue;
                    }
                    Type req = p.GetValue(a, null) as Type;
                    if (req != null && GetComponent(req) == null)
                    {
                        AddComponent(req);
                    }
                }
            }
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(componentType, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            AttachComponent(c);
            EngineLoop.OnComponentAdded(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(string className)
        {
            Type t = EngineLoop.FindType(className);
            return t == null ? null : AddComponent(t);
        }

        // the object's live components of the type, and with children, depth-first from this object (Unity's
        // order). As Unity documents for GetComponent(s)InChildren, the object itself is always searched; its
        // children only while active, unless includeInactive.
        private void Collect(Type type, bool children, bool includeInactive, List<Component> result, bool firstOnly)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                {
                    result.Add(c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            if (!children || (!includeInactive && !(m_isAsset ? m_activeSelf : activeInHierarchy)))
            {
                return;
            }
            foreach (Transform child in m_transform.m_children)
            {
                child.m_gameObject.Collect(type, true, includeInactive, result, firstOnly);
                if (firstOnly && result.Count > 0)
                {
                    return;
                }
            }
        }

        private T[] CollectAs<T>(bool children, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            Collect(typeof(T), children, includeInactive, list, false);
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                result[i] = (T)(object)list[i];
            }
            return result;
        }

        private T FirstAs<T>(bool children, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            Collect(typeof(T), children, includeInactive, list, true);
            return list.Count > 0 ? (T)(object)list[0] : default(T);
        }

        public Component GetComponent(Type type)
        {
            List<Component> list = new List<Component>();
            Collect(type, false, false, list, true);
            return list.Count > 0 ? list[0] : null;
        }

        public T GetComponent<T>()
        {
            return FirstAs<T>(false, false);
        }

        // by class name (short or full, the class or a base class)
        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
            {
                if (c.m_destroyed)
                {
                    continue;
                }
                for (Type x = c.GetType(); x != null; x = x.BaseType)
                {
                    if (x.Name == type || x.FullName == type)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return CollectAs<T>(false, false);
        }

        public T GetComponentInChildren<T>()
        {
            return FirstAs<T>(true, false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return FirstAs<T>(true, includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return CollectAs<T>(true, false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return CollectAs<T>(true, includeInactive);
        }

        // this object, then each parent, skipping inactive ones
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.m_gameObject.activeInHierarchy && !m_isAsset)
                {
                    continue;
                }
                T c = t.m_gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        // ---- find ----
        // Unity's GameObject.Find: active objects only; "name", "A/B/C" (a path ending anywhere) or "/A/B" (from a root)
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool fromRoot = name.StartsWith("/");
            string path = fromRoot ? name.Substring(1) : name;
            string[] parts = path.Split('/');
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (go.m_name != parts[parts.Length - 1] || !go.activeInHierarchy)
                {
                    continue;
                }
                if (PathMatches(go, parts, fromRoot))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool PathMatches(GameObject go, string[] parts, bool fromRoot)
        {
            Transform t = go.m_transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.m_gameObject.m_name != parts[i])
                {
                    return false;
                }
                t = t.m_parent;
            }
            return !fromRoot || t == null;
        }

        /// <summary>
        /// An undefined tag gives an empty array in this stub, unlike Unity, which throws a
        /// UnityException for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (go.m_tag == tag && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }

        // ---- messages ----
        // calls the method by name on every script of the active object; an error when none has it
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in m_components.ToArray())
                {
                    if (!c.m_destroyed && c is MonoBehaviour && MessageCache.HasMethod(c.GetType(), methodName))
                    {
                        received = true;
                        Component target = c;
                        EngineLoop.Guard(() => MessageCache.CallByName(target, methodName, value, false));
                    }
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
