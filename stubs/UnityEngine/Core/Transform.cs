// Stand-in for Unity's Transform: parent/children, sibling order, local and world position/rotation/scale
// (exact composition through the parents), Find by relative path, enumeration over the children.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        internal Transform()
        {
        }

        /// <summary>
        /// The setters below flag only the transform being changed. In Unity, a change also sets
        /// hasChanged on the children, because their world matrices move with it.
        /// </summary>
        public bool hasChanged { get; set; }

        // RectTransform keeps its own position data (anchoredPosition), so these two are virtual
        internal virtual Vector3 GetLocalPosition()
        {
            return m_localPosition;
        }

        internal virtual void SetLocalPosition(Vector3 value)
        {
            m_localPosition = value;
        }

        // ---- hierarchy ----
        public Transform parent
        {
            get { return m_parent; }
            // Unity logs a warning when this setter reparents a RectTransform and suggests
            // SetParent with worldPositionStays set to false. This stub reparents without any
            // message.
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent))
            {
                return;
            }
            if (!ReferenceEquals(p, null) && p.IsChildOf(this))
            {
                Debug.LogError("SetParent: a transform can't be parented to its own child");
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            GameObject go = m_gameObject;
            bool wasActive = go.activeInHierarchy;
            int sceneHandle = root.m_gameObject.m_sceneHandle;
            Detach();
            if (ReferenceEquals(p, null))
            {
                go.m_sceneHandle = sceneHandle;
                SceneManagement.SceneManager.AddRoot(go);
            }
            else
            {
                SceneManagement.SceneManager.RemoveRoot(go);
                m_parent = p;
                p.m_children.Add(this);
                if (p.m_gameObject.m_isAsset != go.m_isAsset)
                {
                    MarkAsset(this, p.m_gameObject.m_isAsset);
                }
            }
            if (worldPositionStays)
            {
                rotation = rot;
                position = pos;
                Vector3 ps = ReferenceEquals(m_parent, null) ? Vector3.one : m_parent.lossyScale;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            hasChanged = true;
            OnParentChanged();
            bool isActive = go.activeInHierarchy;
            if (wasActive != isActive)
            {
                EngineLoop.OnHierarchyActiveChanged(go, isActive);
            }
        }

        internal virtual void OnParentChanged()
        {
        }

        private static void MarkAsset(Transform t, bool isAsset)
        {
            t.m_gameObject.m_isAsset = isAsset;
            foreach (Transform c in t.m_children)
            {
                MarkAsset(c, isAsset);
            }
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        // takes this transform out of its parent's children (or the scene's roots)
        internal void Detach()
        {
            if (!ReferenceEquals(m_parent, null))
            {
                m_parent.m_children.Remove(this);
                m_parent = null;
            }
            else
            {
                SceneManagement.SceneManager.RemoveRoot(m_gameObject);
            }
        }

        // puts another Transform (a RectTransform) in this one's place on the GameObject
        internal void ReplaceWith(Transform t)
        {
            GameObject go = m_gameObject;
            t.m_gameObject = go;
            t.m_localRotation = m_localRotation;
            t.m_localScale = m_localScale;
            t.m_parent = m_parent;
            t.m_children = m_children;
            foreach (Transform c in m_children)
            {
                c.m_parent = t;
            }
            if (!ReferenceEquals(m_parent, null))
            {
                int i = m_parent.m_children.IndexOf(this);
                m_parent.m_children[i] = t;
            }
            int ci = go.m_components.IndexOf(this);
            go.m_components[ci] = t;
            go.m_transform = t;
            t.SetLocalPosition(m_localPosition);
            m_children = new List<Transform>();
            m_parent = null;
            m_destroyed = true;
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!ReferenceEquals(t.m_parent, null))
                {
                    t = t.m_parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return m_children[index];
        }

        /// <summary>
        /// The enumerator walks a copy of the children, so a foreach that reparents or destroys
        /// children still visits every child it started with. Unity's enumerator reads childCount
        /// and GetChild live, so removing a child during the loop skips the one that slides into
        /// its index.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_children.ToArray().GetEnumerator();
        }

        /// <summary>
        /// A null name returns null here. Unity's Transform.Find throws an ArgumentNullException
        /// instead. Empty path segments are skipped, so "a//b" and "/a" resolve like "a/b" and "a".
        /// </summary>
        public Transform Find(string n)
        {
            if (n == null)
            {
                return null;
            }
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform found = null;
                foreach (Transform c in t.m_children)
                {
                    if (c.m_gameObject.m_name == part && !c.m_destroyed)
                    {
                        found = c;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                t = found;
            }
            return t;
        }

        public Transform FindChild(string n)
        {
            return Find(n);
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; !ReferenceEquals(t, null); t = t.m_parent)
            {
                if (ReferenceEquals(t, p))
                {
                    return true;
                }
            }
            return false;
        }

        public void DetachChildren()
        {
            foreach (Transform c in m_children.ToArray())
            {
                c.SetParent(null, true);
            }
        }

        private List<Transform> Siblings()
        {
            if (!ReferenceEquals(m_parent, null))
            {
                return m_parent.m_children;
            }
            return SceneManagement.SceneManager.RootList(m_gameObject);
        }

        public int GetSiblingIndex()
        {
            List<Transform> s = Siblings();
            return s == null ? 0 : s.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> s = Siblings();
            if (s == null)
            {
                return;
            }
            s.Remove(this);
            if (index < 0)
            {
                index = 0;
            }
            if (index > s.Count)
            {
                index = s.Count;
            }
            s.Insert(index, this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        // ---- local values ----
        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set
            {
                SetLocalPosition(value);
                hasChanged = true;
            }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set
            {
                m_localRotation = value;
                hasChanged = true;
            }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set
            {
                m_localScale = value;
                hasChanged = true;
            }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        // ---- world values ----
        public Vector3 position
        {
            get { return ReferenceEquals(m_parent, null) ? localPosition : m_parent.TransformPoint(localPosition); }
            set { localPosition = ReferenceEquals(m_parent, null) ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(m_parent, null) ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { localRotation = ReferenceEquals(m_parent, null) ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return ReferenceEquals(m_parent, null) ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(localPosition, m_localRotation, m_localScale);
                return ReferenceEquals(m_parent, null) ? m : m_parent.localToWorldMatrix * m;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.inverse; }
        }

        public void SetPositionAndRotation(Vector3 pos, Quaternion rot)
        {
            rotation = rot;
            position = pos;
        }

        // ---- conversions ----
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return ReferenceEquals(m_parent, null) ? q : m_parent.TransformPoint(q);
        }

        public Vector3 TransformPoint(float x, float y, float z)
        {
            return TransformPoint(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = ReferenceEquals(m_parent, null) ? p : m_parent.InverseTransformPoint(p);
            q = Quaternion.Inverse(m_localRotation) * (q - localPosition);
            return new Vector3(Div(q.x, m_localScale.x), Div(q.y, m_localScale.y), Div(q.z, m_localScale.z));
        }

        public Vector3 InverseTransformPoint(float x, float y, float z)
        {
            return InverseTransformPoint(new Vector3(x, y, z));
        }

        public Vector3 TransformDirection(Vector3 d)
        {
            return rotation * d;
        }

        public Vector3 TransformDirection(float x, float y, float z)
        {
            return TransformDirection(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformDirection(Vector3 d)
        {
            return Quaternion.Inverse(rotation) * d;
        }

        public Vector3 InverseTransformDirection(float x, float y, float z)
        {
            return InverseTransformDirection(new Vector3(x, y, z));
        }

        public Vector3 TransformVector(Vector3 v)
        {
            return TransformPoint(v) - TransformPoint(Vector3.zero);
        }

        public Vector3 InverseTransformVector(Vector3 v)
        {
            return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero);
        }

        // ---- movement ----
        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World)
            {
                position = position + translation;
            }
            else
            {
                position = position + TransformDirection(translation);
            }
        }

        public void Translate(Vector3 translation, Transform relativeTo)
        {
            if (ReferenceEquals(relativeTo, null))
            {
                position = position + translation;
            }
            else
            {
                position = position + relativeTo.TransformDirection(translation);
            }
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z), Space.Self);
        }

        public void Translate(float x, float y, float z, Space relativeTo)
        {
            Translate(new Vector3(x, y, z), relativeTo);
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers, Space.Self);
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                localRotation = m_localRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            Rotate(axis, angle, Space.Self);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self)
            {
                localRotation = m_localRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position, Vector3.up);
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            LookAt(target.position, worldUp);
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(d, worldUp);
            }
        }
    }

    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }
}
