// Stand-in for Unity's prefab assets. A prefab ships as a small text file "<load path>.prefab" under the
// Resources folder; Resources.Load builds it into a GameObject template (not in a scene, no Awake) that
// Instantiate copies. THE FORMAT (the one format for every prefab):
//
//   # a comment line; blank lines are skipped. The root object is named after the file.
//   OBJECT : Comp, Comp              the object at OBJECT carries these components. OBJECT is "." for the
//                                    root, or a path of child names "A/B" below it (made as needed, in the
//                                    order they first appear)
//   OBJECT Comp.field = VALUE        a value for a field (or settable property) of the object's component Comp:
//                                    a number, true/false, an enum member name, "x,y[,z[,w]]" for a vector or
//                                    colour, or text (the rest of the line; "quoted" keeps outer spaces).
//                                    For an array or List of values, the values separated by '|'.
//                                    "GameObject.active", "GameObject.tag", "GameObject.layer" set the object's.
//   OBJECT Comp.field : Comp, Comp   the reference field gets the object made for it: a child named after the
//                                    field, carrying the field's own type and these components
//   OBJECT Comp.field[N] : Comp ...  an array or List of references with N elements: children field_0 ..
//                                    field_(N-1), each carrying the element type and these components
//   OBJECT Comp.field -> PATH        the field points at the object at PATH in this prefab ("." = the root):
//                                    its component of the field's type, or the GameObject/Transform
//   OBJECT Comp.field -> PATH|PATH   an array or List of references: the objects at these paths, in order
//   OBJECT Comp.field = none         the reference field stays empty (the code sets it; not filled below)
//   OBJECT Comp.event -> PATH Comp.Method [ARGPATH]
//                                    a call made in the inspector on a UnityEvent field (Button.onClick): the
//                                    method of the component Comp of the object at PATH, given the object at
//                                    ARGPATH when the method takes one parameter
//
// Component types are named by class name (the game's classes first, then the engine's, e.g. Text, Button,
// RectTransform) or full name. After the lines are applied, every serialized field (public or [SerializeField],
// of the game's and the engine's components) still empty is filled the plain way, recursively (MaxDepth levels):
//   - a GameObject / Transform / RectTransform field: the child with the field's name if there is one, else a
//     blank child named after the field;
//   - another component type: that component on the object itself or an ancestor if one has it, else a blank
//     child named after the field carrying that type (filled the same way; a blank Button also gets an Image
//     and a child "Text" with a Text, as Unity's UI menu makes a button);
//   - Sprite, Texture, Material, AudioClip, Font ...: a blank placeholder named after the field;
//   - string: ""; array: empty; List: empty; a [Serializable] class: a new one, filled the same way.
// TextAsset fields and ScriptableObject fields stay empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        private const int MaxDepth = 4;
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        // the fields written "= none" in the prefab being built: left empty by the fill
        private static List<KeyValuePair<object, string>> s_keepEmpty = new List<KeyValuePair<object, string>>();

        internal static void Reset()
        {
        }

        internal static GameObject LoadPrefab(string file, string path)
        {
            string name = path;
            int slash = name.LastIndexOf('/');
            if (slash >= 0)
            {
                name = name.Substring(slash + 1);
            }
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            return Build(name, lines, file, true);
        }

        // Builds a template (asset) or a live object (EngineLoop.BuildObject) from the format's lines.
        internal static GameObject Build(string name, string[] lines, string source, bool asset)
        {
            GameObject root = new GameObject(name, false, asset);
            List<KeyValuePair<int, string>> fieldLines = new List<KeyValuePair<int, string>>();
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string left;
                string op;
                string right;
                if (!Split(line, out left, out op, out right))
                {
                    Warn(source, i, "no ':', '=' or '->' in the line");
                    continue;
                }
                string[] lhs = left.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (lhs.Length == 1 && op == ":")
                {
                    GameObject go = ObjectAt(root, lhs[0], true);
                    AddComponents(go, right, source, i);
                }
                else if (lhs.Length == 2)
                {
                    ObjectAt(root, lhs[0], true);
                    fieldLines.Add(new KeyValuePair<int, string>(i, line));
                }
                else
                {
                    Warn(source, i, "expected 'OBJECT : Comp' or 'OBJECT Comp.field ...'");
                }
            }
            foreach (KeyValuePair<int, string> fl in fieldLines)
            {
                string left;
                string op;
                string right;
                Split(fl.Value, out left, out op, out right);
                string[] lhs = left.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                ApplyField(root, ObjectAt(root, lhs[0], true), lhs[1], op, right, source, fl.Key);
            }
            // a UI prefab: every object of it gets a RectTransform, as in Unity
            if (IsUi(root))
            {
                MakeRect(root);
            }
            Fill(root, 0, new HashSet<object>());
            s_keepEmpty.Clear();
            return root;
        }

        private static bool IsUi(GameObject go)
        {
            foreach (Component c in go.m_components)
            {
                string ns = c.GetType().Namespace;
                if (c is RectTransform || ns == "UnityEngine.UI" || ns == "UnityEngine.EventSystems" || c.GetType().Name == "Canvas")
                {
                    return true;
                }
            }
            foreach (Transform t in go.transform.m_children)
            {
                if (IsUi(t.m_gameObject))
                {
                    return true;
                }
            }
            return false;
        }

        private static void MakeRect(GameObject go)
        {
            if (!(go.transform is RectTransform))
            {
                go.AddComponent(typeof(RectTransform));
            }
            foreach (Transform t in go.transform.m_children.ToArray())
            {
                MakeRect(t.m_gameObject);
            }
        }

        private static void Warn(string source, int line, string msg)
        {
            Debug.LogWarning("Prefab " + source + " line " + (line + 1) + ": " + msg);
        }

        // the first operator outside the left part: " -> ", " = ", " : "
        private static bool Split(string line, out string left, out string op, out string right)
        {
            left = op = right = null;
            int best = -1;
            string bestOp = null;
            foreach (string o in new[] { "->", "=", ":" })
            {
                int i = line.IndexOf(o, StringComparison.Ordinal);
                if (i > 0 && (best < 0 || i < best))
                {
                    best = i;
                    bestOp = o;
                }
            }
            if (best < 0)
            {
                return false;
            }
            left = line.Substring(0, best).Trim();
            op = bestOp;
            right = line.Substring(best + bestOp.Length).Trim();
            return left.Length > 0;
        }

        internal static GameObject ObjectAt(GameObject root, string path, bool create)
        {
            if (path == "." || path.Length == 0)
            {
                return root;
            }
            Transform t = root.transform;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0 || part == ".")
                {
                    continue;
                }
                Transform c = t.Find(part);
                if (c == null)
                {
                    if (!create)
                    {
                        return null;
                    }
                    c = NewChild(t, part, t is RectTransform).transform;
                }
                t = c;
            }
            return t.gameObject;
        }

        private static GameObject NewChild(Transform parent, string name, bool rect)
        {
            GameObject go = new GameObject(name, rect, parent.gameObject.m_isAsset);
            SceneManagement.SceneManager.RemoveRoot(go);
            go.transform.m_parent = parent;
            parent.m_children.Add(go.transform);
            return go;
        }

        private static void AddComponents(GameObject go, string list, string source, int line)
        {
            foreach (string n in list.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string typeName = n.Trim();
                if (typeName.Length == 0)
                {
                    continue;
                }
                Type t = EngineLoop.FindType(typeName);
                if (t == null || !typeof(Component).IsAssignableFrom(t))
                {
                    Warn(source, line, "no component type '" + typeName + "'");
                    continue;
                }
                if (t.IsAbstract)
                {
                    Warn(source, line, "component type '" + typeName + "' is abstract");
                    continue;
                }
                if (go.GetComponent(t) == null || t == typeof(RectTransform))
                {
                    go.AddComponent(t);
                }
            }
        }

        private static Component FindComponent(GameObject go, string typeName)
        {
            if (typeName == "GameObject")
            {
                return null;
            }
            Component c = go.GetComponent(typeName);
            if (c != null)
            {
                return c;
            }
            Type t = EngineLoop.FindType(typeName);
            return t == null ? null : go.GetComponent(t);
        }

        private static void ApplyField(GameObject root, GameObject go, string compField, string op, string right, string source, int line)
        {
            int dot = compField.LastIndexOf('.');
            if (dot <= 0)
            {
                Warn(source, line, "expected Comp.field, got '" + compField + "'");
                return;
            }
            string compName = compField.Substring(0, dot);
            string fieldName = compField.Substring(dot + 1);
            int count = -1;
            int br = fieldName.IndexOf('[');
            if (br > 0 && fieldName.EndsWith("]"))
            {
                count = int.Parse(fieldName.Substring(br + 1, fieldName.Length - br - 2), CultureInfo.InvariantCulture);
                fieldName = fieldName.Substring(0, br);
            }
            if (compName == "GameObject")
            {
                if (fieldName == "active")
                {
                    go.m_activeSelf = right.Trim().ToLowerInvariant() == "true";
                }
                else if (fieldName == "tag")
                {
                    go.tag = Unquote(right);
                }
                else if (fieldName == "layer")
                {
                    go.layer = int.Parse(right.Trim(), CultureInfo.InvariantCulture);
                }
                return;
            }
            Component comp = FindComponent(go, compName);
            if (comp == null)
            {
                Warn(source, line, "object '" + go.name + "' has no component " + compName);
                return;
            }
            FieldInfo f = FindField(comp.GetType(), fieldName);
            PropertyInfo p = f == null ? comp.GetType().GetProperty(fieldName, Flags) : null;
            Type ft = f != null ? f.FieldType : p != null ? p.PropertyType : null;
            if (ft == null)
            {
                Warn(source, line, compName + " has no field " + fieldName);
                return;
            }
            object value;
            try
            {
                if (op == "=" && right.Trim() == "none" && ft != typeof(string) && !ft.IsValueType)
                {
                    s_keepEmpty.Add(new KeyValuePair<object, string>(comp, fieldName));
                    value = null;
                }
                else if (op == "=")
                {
                    value = ParseValue(ft, right);
                }
                else if (op == "->" && typeof(Events.UnityEventBase).IsAssignableFrom(ft))
                {
                    AddPersistentCall(root, f != null ? f.GetValue(comp) : p.GetValue(comp, null), right, source, line);
                    return;
                }
                else if (op == "->" && ElementType(ft) != null)
                {
                    string[] paths = right.Split('|');
                    IList items = NewList(ft, paths.Length);
                    for (int i = 0; i < paths.Length; i++)
                    {
                        GameObject target = ObjectAt(root, paths[i].Trim(), false);
                        if (target == null)
                        {
                            Warn(source, line, "no object '" + paths[i] + "' in the prefab");
                            return;
                        }
                        Set(items, ft, i, ReferenceTo(target, ElementType(ft)));
                    }
                    value = items;
                }
                else if (op == "->")
                {
                    GameObject target = ObjectAt(root, right.Trim(), false);
                    if (target == null)
                    {
                        Warn(source, line, "no object '" + right + "' in the prefab");
                        return;
                    }
                    value = ReferenceTo(target, ft);
                }
                else
                {
                    value = MakeReference(go, fieldName, ft, count, right, source, line);
                }
            }
            catch (Exception e)
            {
                Warn(source, line, e.Message);
                return;
            }
            if (f != null)
            {
                f.SetValue(comp, value);
            }
            else if (p.CanWrite)
            {
                p.SetValue(comp, value, null);
            }
        }

        // "PATH Comp.Method [ARGPATH]" onto the event
        private static void AddPersistentCall(GameObject root, object ev, string right, string source, int line)
        {
            string[] parts = right.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            int dot = parts.Length >= 2 ? parts[1].LastIndexOf('.') : -1;
            GameObject target = parts.Length >= 2 ? ObjectAt(root, parts[0], false) : null;
            Component c = target != null && dot > 0 ? FindComponent(target, parts[1].Substring(0, dot)) : null;
            if (c == null || ev == null)
            {
                Warn(source, line, "expected 'PATH Comp.Method [ARGPATH]' naming a component of the prefab");
                return;
            }
            GameObject argument = parts.Length > 2 ? ObjectAt(root, parts[2], false) : null;
            ((Events.UnityEventBase)ev).AddPersistentListener(c, parts[1].Substring(dot + 1), argument);
        }

        private static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Flags | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetElementType();
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return t.GetGenericArguments()[0];
            }
            return null;
        }

        private static object MakeReference(GameObject go, string fieldName, Type ft, int count, string components, string source, int line)
        {
            Type et = ElementType(ft);
            if (count < 0 || et == null)
            {
                GameObject child = ChildFor(go, fieldName, ft);
                AddComponents(child, components, source, line);
                return ReferenceTo(child, ft);
            }
            IList items = NewList(ft, count);
            for (int i = 0; i < count; i++)
            {
                GameObject child = ChildFor(go, fieldName + "_" + i, et);
                AddComponents(child, components, source, line);
                Set(items, ft, i, ReferenceTo(child, et));
            }
            return items;
        }

        private static IList NewList(Type ft, int count)
        {
            if (ft.IsArray)
            {
                return Array.CreateInstance(ft.GetElementType(), count);
            }
            IList list = (IList)Activator.CreateInstance(ft);
            for (int i = 0; i < count; i++)
            {
                list.Add(null);
            }
            return list;
        }

        private static void Set(IList items, Type ft, int i, object value)
        {
            items[i] = value;
        }

        // the child named for a field (made if missing) carrying the field's type
        private static GameObject ChildFor(GameObject go, string name, Type t)
        {
            Transform c = go.transform.Find(name);
            GameObject child = c != null ? c.gameObject : NewChild(go.transform, name, go.transform is RectTransform || t == typeof(RectTransform));
            if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && child.GetComponent(t) == null)
            {
                child.AddComponent(t);
            }
            return child;
        }

        private static object ReferenceTo(GameObject target, Type t)
        {
            if (t == typeof(GameObject) || t == typeof(Object))
            {
                return target;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                Component c = target.GetComponent(t);
                if (c == null && !t.IsAbstract)
                {
                    c = target.AddComponent(t);
                }
                return c;
            }
            throw new ArgumentException("a '->' or ':' field must be a GameObject or component, not " + t.Name);
        }

        private static string Unquote(string s)
        {
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"')
            {
                s = s.Substring(1, s.Length - 2);
            }
            return s.Replace("\\n", "\n");
        }

        private static object ParseValue(Type t, string text)
        {
            Type et = ElementType(t);
            if (et != null)
            {
                string[] parts = text.Length == 0 ? new string[0] : text.Split('|');
                IList list = NewList(t, parts.Length);
                for (int i = 0; i < parts.Length; i++)
                {
                    list[i] = ParseValue(et, parts[i]);
                }
                return list;
            }
            string s = text.Trim();
            if (t == typeof(string))
            {
                return Unquote(text);
            }
            if (t == typeof(bool))
            {
                return s.ToLowerInvariant() == "true" || s == "1";
            }
            if (t.IsEnum)
            {
                return Enum.Parse(t, s);
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            }
            float[] v = ParseFloats(s);
            if (t == typeof(Vector2))
            {
                return new Vector2(At(v, 0), At(v, 1));
            }
            if (t == typeof(Vector3))
            {
                return new Vector3(At(v, 0), At(v, 1), At(v, 2));
            }
            if (t == typeof(Color))
            {
                return new Color(At(v, 0), At(v, 1), At(v, 2), v.Length > 3 ? v[3] : 1f);
            }
            if (t == typeof(Quaternion))
            {
                return Quaternion.Euler(At(v, 0), At(v, 1), At(v, 2));
            }
            if (typeof(Object).IsAssignableFrom(t) && Resources.IsPlaceholderType(t))
            {
                return Resources.Placeholder(t, Unquote(text));
            }
            if (t == typeof(TextAsset))
            {
                return new TextAsset(Unquote(text));
            }
            throw new ArgumentException("can't read a " + t.Name + " from '" + text + "'");
        }

        private static float[] ParseFloats(string s)
        {
            string[] parts = s.Split(',');
            float[] v = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v[i]);
            }
            return v;
        }

        private static float At(float[] v, int i)
        {
            return i < v.Length ? v[i] : 0f;
        }

        // ---- filling the empty serialized fields ----
        private static void Fill(GameObject go, int depth, HashSet<object> done)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Transform || !done.Add(c))
                {
                    continue;
                }
                FillObject(c, go, depth, done);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                Fill(child.m_gameObject, depth, done);
            }
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Flags | BindingFlags.DeclaredOnly))
                {
                    if (ObjectCopier.IsSerializedField(f))
                    {
                        yield return f;
                    }
                }
            }
        }

        // fills the empty fields of a component or [Serializable] object that lives on go
        private static void FillObject(object target, GameObject go, int depth, HashSet<object> done)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                object value;
                try
                {
                    value = f.GetValue(target);
                }
                catch (Exception)
                {
                    continue;
                }
                Type ft = f.FieldType;
                if (value != null && !(value is Object && Object.IsNull((Object)value)))
                {
                    continue;
                }
                if (s_keepEmpty.Exists(k => ReferenceEquals(k.Key, target) && k.Value == f.Name))
                {
                    continue;
                }
                object filled = FillValue(ft, f.Name, go, depth, done);
                if (filled != null)
                {
                    try
                    {
                        f.SetValue(target, filled);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private static object FillValue(Type ft, string fieldName, GameObject go, int depth, HashSet<object> done)
        {
            if (ft == typeof(string))
            {
                return "";
            }
            if (ft.IsArray)
            {
                return ft.GetArrayRank() == 1 ? Array.CreateInstance(ft.GetElementType(), 0) : null;
            }
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(ft);
            }
            if (typeof(Object).IsAssignableFrom(ft))
            {
                return FillReference(ft, fieldName, go, depth, done);
            }
            if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Delegate).IsAssignableFrom(ft)
                && ft.Assembly != typeof(object).Assembly && !ft.Assembly.GetName().Name.StartsWith("System"))
            {
                if (depth >= MaxDepth)
                {
                    return null;
                }
                object o = ObjectCopier.NewInstance(ft);
                if (o != null)
                {
                    FillObject(o, go, depth + 1, done);
                }
                return o;
            }
            return null;
        }

        private static object FillReference(Type ft, string fieldName, GameObject go, int depth, HashSet<object> done)
        {
            if (ft == typeof(TextAsset) || ft.Name == "ScriptableObject" || (ft.BaseType != null && ft.BaseType.Name == "ScriptableObject"))
            {
                return null;
            }
            if (Resources.IsPlaceholderType(ft))
            {
                return Resources.Placeholder(ft, fieldName);
            }
            bool isObjectType = ft == typeof(GameObject) || ft == typeof(Transform) || ft == typeof(RectTransform);
            if (!isObjectType && !typeof(Component).IsAssignableFrom(ft))
            {
                return null;
            }
            if (!isObjectType)
            {
                for (Transform t = go.transform; t != null; t = t.m_parent)
                {
                    Component c = t.m_gameObject.GetComponent(ft);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            Transform existing = go.transform.Find(fieldName);
            if (existing != null)
            {
                return ReferenceTo(existing.gameObject, ft);
            }
            if (depth >= MaxDepth || ft.IsAbstract || ft.IsInterface)
            {
                return null;
            }
            GameObject child = NewChild(go.transform, fieldName, go.transform is RectTransform || ft == typeof(RectTransform));
            if (ft == typeof(UI.Button))
            {
                // a button is made as Unity's UI menu makes one: its Image (the target graphic), and a child
                // "Text" for its label
                child.AddComponent(typeof(UI.Image));
                NewChild(child.transform, "Text", true).AddComponent(typeof(UI.Text));
            }
            object result = ReferenceTo(child, ft);
            Fill(child, depth + 1, done);
            return result;
        }
    }
}
