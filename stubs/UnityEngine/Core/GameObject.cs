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

        public int layer { get; set; }

        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            m_name = name ?? "";
            EngineLoop.BeginBuild();
            try
            {
                m_transform = new Transform();
                AttachComponent(m_transform);
                EngineLoop.RegisterGameObject(this);
            }
            finally
            {
                EngineLoop.EndBuild();
            }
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

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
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

        public void SetActiveRecursively(bool state)
        {
            SetActive(state);
            foreach (Transform c in m_transform.m_children.ToArray())
            {
                c.m_gameObject.SetActiveRecursively(state);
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

        private static bool Alive(Component c)
        {
            return !c.m_destroyed;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (Alive(c) && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            object c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)c;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
            {
                if (Alive(c) && TypeNameMatches(c.GetType(), type))
                {
                    return c;
                }
            }
            return null;
        }

        private static bool TypeNameMatches(Type t, string name)
        {
            for (Type x = t; x != null; x = x.BaseType)
            {
                if (x.Name == name || x.FullName == name)
                {
                    return true;
                }
            }
            return false;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in m_components)
            {
                if (Alive(c) && type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents<T>(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_components)
            {
                if (Alive(c) && c is T)
                {
                    results.Add((T)(object)c);
                }
            }
        }

        // depth-first, this object first (Unity's order)
        internal void CollectInChildren(Type type, bool includeInactive, List<Component> result, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy && !m_isAsset)
            {
                return;
            }
            if (!includeInactive && m_isAsset && !m_activeSelf)
            {
                return;
            }
            foreach (Component c in m_components)
            {
                if (Alive(c) && type.IsInstanceOfType(c))
                {
                    result.Add(c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in m_transform.m_children)
            {
                child.m_gameObject.CollectInChildren(type, includeInactive, result, firstOnly);
                if (firstOnly && result.Count > 0)
                {
                    return;
                }
            }
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            // as in Unity, the object's own component is found whatever its active state; children only when active
            Component own = GetComponent(type);
            if (own != null)
            {
                return own;
            }
            List<Component> list = new List<Component>();
            CollectInChildren(type, includeInactive, list, true);
            return list.Count > 0 ? list[0] : null;
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            object c = GetComponentInChildren(typeof(T), includeInactive);
            return c == null ? default(T) : (T)c;
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(type, includeInactive, list, false);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren<T>(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            List<Component> list = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, list, false);
            foreach (Component c in list)
            {
                results.Add((T)(object)c);
            }
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren<T>(false, results);
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.m_gameObject.activeInHierarchy && !m_isAsset)
                {
                    continue;
                }
                Component c = t.m_gameObject.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            object c = GetComponentInParent(typeof(T));
            return c == null ? default(T) : (T)c;
        }

        public Component[] GetComponentsInParent(Type type)
        {
            return GetComponentsInParent(type, false);
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!includeInactive && !t.m_gameObject.activeInHierarchy && !m_isAsset)
                {
                    continue;
                }
                list.AddRange(t.m_gameObject.GetComponents(type));
            }
            return list.ToArray();
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (Component c in GetComponentsInParent(typeof(T), includeInactive))
            {
                list.Add((T)(object)c);
            }
            return list.ToArray();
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

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (go.m_tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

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
        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = SendToComponents(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        private bool SendToComponents(string methodName, object value)
        {
            bool received = false;
            if (!activeInHierarchy && !m_isAsset)
            {
                return false;
            }
            foreach (Component c in m_components.ToArray())
            {
                if (!Alive(c) || !(c is MonoBehaviour))
                {
                    continue;
                }
                if (MessageCache.HasMethod(c.GetType(), methodName))
                {
                    received = true;
                    Component target = c;
                    EngineLoop.Guard(() => MessageCache.CallByName(target, methodName, value, false));
                }
            }
            return received;
        }

        public void SendMessageUpwards(string methodName)
        {
            SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                received |= t.m_gameObject.SendToComponents(methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = Broadcast(methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        private bool Broadcast(string methodName, object parameter)
        {
            bool received = SendToComponents(methodName, parameter);
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                received |= child.m_gameObject.Broadcast(methodName, parameter);
            }
            return received;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            return new GameObject(type.ToString());
        }
    }

    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }
}
