// Stand-in for Unity's Instantiate: a deep copy of the object tree (names, active switches, layers, tags,
// transforms, components) and of the components' serialized fields, as Unity's serializer sees them:
// public or [SerializeField] instance fields, not [NonSerialized], not readonly; values, strings, enums, structs,
// arrays and List<T>, [Serializable] classes (copied), UnityEngine.Object references (a reference to an object or
// component inside the copied tree points into the copy; others are kept). The stand-in's own components copy
// all their instance fields but the [NonSerialized] values (their state is what Unity would serialize).
// Awake/OnEnable of the copy run after.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCopier
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 10;

        private sealed class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(object o)
            {
                return RuntimeHelpers.GetHashCode(o);
            }
        }

        private static Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();

        internal static bool IsStandIn(Type t)
        {
            return t.Assembly == typeof(ObjectCopier).Assembly;
        }

        internal static bool HasAttribute(MemberInfo m, string name)
        {
            foreach (object a in m.GetCustomAttributes(false))
            {
                string n = a.GetType().Name;
                if (n == name || n == name + "Attribute")
                {
                    return true;
                }
            }
            return false;
        }

        // Unity's rule for a serialized field of a script
        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized)
            {
                return false;
            }
            if (typeof(Delegate).IsAssignableFrom(f.FieldType))
            {
                return false;
            }
            return f.IsPublic || HasAttribute(f, "SerializeField") || HasAttribute(f, "SerializeReference");
        }

        private static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(object);
        }

        // the fields copied for a type (its own and inherited, up to the engine's base classes)
        internal static List<FieldInfo> CopiedFields(Type type)
        {
            List<FieldInfo> list;
            if (s_fields.TryGetValue(type, out list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType)
            {
                bool standIn = IsStandIn(t);
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsStatic || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    // the stand-in marks some of Unity's serialized references (Toggle.graphic, ScrollRect's
                    // scrollbars, ...) [NonSerialized] only to keep the prefab fill off them: they are copied
                    bool reference = typeof(Object).IsAssignableFrom(f.FieldType);
                    if (standIn ? (!f.IsNotSerialized || reference) : IsSerializedField(f))
                    {
                        list.Add(f);
                    }
                }
            }
            s_fields[type] = list;
            return list;
        }

        public static Object Instantiate(Object original, Transform parent, bool worldStays, bool hasPosition, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject;
            if (ReferenceEquals(sourceGo, null) && original is Component)
            {
                sourceGo = ((Component)original).gameObject;
            }
            if (ReferenceEquals(sourceGo, null))
            {
                return CloneAsset(original);
            }
            Dictionary<object, object> map = new Dictionary<object, object>(new RefComparer());
            GameObject root;
            EngineLoop.BeginBuild();
            try
            {
                List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
                root = CloneTree(sourceGo, null, map, pairs, false);
                root.m_name = sourceGo.m_name + "(Clone)";
                foreach (KeyValuePair<Component, Component> p in pairs)
                {
                    CopyFields(p.Key, p.Value, map, 0);
                }
                if (!ReferenceEquals(parent, null))
                {
                    root.transform.SetParent(parent, worldStays);
                }
                if (hasPosition)
                {
                    root.transform.rotation = rotation;
                    root.transform.position = position;
                }
            }
            finally
            {
                EngineLoop.EndBuild();
            }
            object result;
            return map.TryGetValue(original, out result) ? (Object)result : root;
        }

        private static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is Material)
            {
                copy = new Material((Material)original);
            }
            else
            {
                copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.NewIdentity();
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // copies the objects and components (not yet their fields); the copy is built as a scene object,
        // or as an asset (isAsset) for prefab templates
        internal static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs, bool isAsset)
        {
            GameObject go = new GameObject(src.m_name, src.transform is RectTransform, isAsset);
            go.m_activeSelf = src.m_activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            CopyTransform(src.transform, go.transform);
            map[src.transform] = go.transform;
            if (!ReferenceEquals(parent, null))
            {
                SceneManagement.SceneManager.RemoveRoot(go);
                go.transform.m_parent = parent;
                parent.m_children.Add(go.transform);
            }
            foreach (Component c in src.m_components.ToArray())
            {
                if (c is Transform || c.m_destroyed)
                {
                    continue;
                }
                Component copy;
                try
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                }
                catch (Exception e)
                {
                    Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                    continue;
                }
                go.AttachComponent(copy);
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)copy).m_enabled = b.m_enabled;
                }
                copy.hideFlags = c.hideFlags;
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
                EngineLoop.OnComponentAdded(copy);
            }
            foreach (Transform child in src.transform.m_children.ToArray())
            {
                if (!child.m_destroyed)
                {
                    CloneTree(child.m_gameObject, go.transform, map, pairs, isAsset);
                }
            }
            return go;
        }

        private static void CopyTransform(Transform src, Transform dst)
        {
            dst.m_localRotation = src.m_localRotation;
            dst.m_localScale = src.m_localScale;
            RectTransform rs = src as RectTransform;
            RectTransform rd = dst as RectTransform;
            if (rs != null && rd != null)
            {
                rd.m_anchorMin = rs.m_anchorMin;
                rd.m_anchorMax = rs.m_anchorMax;
                rd.m_pivot = rs.m_pivot;
                rd.m_anchoredPosition = rs.m_anchoredPosition;
                rd.m_sizeDelta = rs.m_sizeDelta;
                rd.m_z = rs.m_z;
            }
            else
            {
                dst.m_localPosition = src.m_localPosition;
            }
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in CopiedFields(src.GetType()))
            {
                object value = f.GetValue(src);
                bool ok;
                object copy = CopyValue(value, f.FieldType, map, depth, out ok);
                if (ok)
                {
                    try
                    {
                        f.SetValue(dst, copy);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        // the copy of one serialized value; ok is false when the value is left as the new object made it
        private static object CopyValue(object value, Type declared, Dictionary<object, object> map, int depth, out bool ok)
        {
            ok = true;
            // A null value stays null in the copy here; Unity's serializer writes a null string as
            // an empty string and, outside [SerializeReference], rebuilds a null array, List or
            // [Serializable] class field as a new empty one.
            if (value == null)
            {
                return null;
            }
            Object uo = value as Object;
            if (!ReferenceEquals(uo, null))
            {
                object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : value;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            if (value is Delegate)
            {
                ok = false;
                return null;
            }
            if (depth >= MaxDepth)
            {
                ok = false;
                return null;
            }
            if (t.IsArray)
            {
                Array a = (Array)value;
                Type et = t.GetElementType();
                // Multi-dimensional arrays get a shallow Clone here, so their elements are shared
                // with the original; Unity's serializer does not serialize them at all, leaving
                // the copy's field as its constructor made it.
                if (a.Rank != 1)
                {
                    return a.Clone();
                }
                Array copy = Array.CreateInstance(et, a.Length);
                if (typeof(Delegate).IsAssignableFrom(et))
                {
                    return copy;
                }
                for (int i = 0; i < a.Length; i++)
                {
                    bool eok;
                    object e = CopyValue(a.GetValue(i), et, map, depth + 1, out eok);
                    if (eok)
                    {
                        copy.SetValue(e, i);
                    }
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(t);
                if (typeof(Delegate).IsAssignableFrom(et))
                {
                    return copy;
                }
                foreach (object item in (IList)value)
                {
                    bool eok;
                    object e = CopyValue(item, et, map, depth + 1, out eok);
                    copy.Add(eok ? e : null);
                }
                return copy;
            }
            // Dictionaries are copied entry by entry here, though Unity's serializer does not
            // serialize them, so in Unity the copy's dictionary field keeps whatever the new
            // object's constructor or field initializer put there.
            if (value is IDictionary && t.IsGenericType && IsStandInOrSystem(t))
            {
                IDictionary copy;
                try
                {
                    copy = (IDictionary)Activator.CreateInstance(t);
                }
                catch (Exception)
                {
                    ok = false;
                    return null;
                }
                foreach (DictionaryEntry kv in (IDictionary)value)
                {
                    bool kok;
                    bool vok;
                    object k = CopyValue(kv.Key, typeof(object), map, depth + 1, out kok);
                    object v = CopyValue(kv.Value, typeof(object), map, depth + 1, out vok);
                    if (kok && k != null)
                    {
                        copy[k] = vok ? v : null;
                    }
                }
                return copy;
            }
            if (t.IsValueType)
            {
                if (IsStandIn(t) || t.Assembly == typeof(object).Assembly)
                {
                    return value;
                }
                // a [Serializable] struct of the project: copy its fields too
                object boxed = Activator.CreateInstance(t);
                CopyFields(value, boxed, map, depth + 1);
                return boxed;
            }
            bool serializable = IsStandIn(t) || (t.IsSerializable && t.Assembly != typeof(object).Assembly && !t.Assembly.GetName().Name.StartsWith("System"));
            if (!serializable)
            {
                ok = false;
                return null;
            }
            // The copy takes the value's own runtime type from value.GetType(); Unity's
            // serializer, outside [SerializeReference], rebuilds the value as the field's declared
            // type, so a subclass instance comes back as the base class and loses its extra
            // fields.
            object obj = NewInstance(t);
            if (obj == null)
            {
                ok = false;
                return null;
            }
            CopyFields(value, obj, map, depth + 1);
            return obj;
        }

        private static bool IsStandInOrSystem(Type t)
        {
            return IsStandIn(t) || t.Assembly == typeof(object).Assembly || t.Namespace == "System.Collections.Generic";
        }

        internal static object NewInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (Exception)
            {
                try
                {
                    return RuntimeHelpers.GetUninitializedObject(t);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
    }
}
