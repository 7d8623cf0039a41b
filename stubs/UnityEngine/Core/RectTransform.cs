// Stand-in for Unity's RectTransform: the UI transform with anchors, pivot, anchoredPosition and sizeDelta;
// rect and localPosition follow from them and the parent's rect as in Unity (no layout pass of its own).
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_anchoredPosition = Vector2.zero;
        internal Vector2 m_sizeDelta = new Vector2(100f, 100f);
        internal float m_z;

        internal RectTransform()
        {
        }

        private Vector2 ParentSize()
        {
            RectTransform p = m_parent as RectTransform;
            // With no RectTransform parent, the parent size here is zero, so a root rect is just
            // sizeDelta wide and high whatever its anchors; in Unity a root Canvas gets its size
            // from the screen.
            if (ReferenceEquals(p, null))
            {
                return Vector2.zero;
            }
            Rect r = p.rect;
            return new Vector2(r.width, r.height);
        }

        // the point (in the parent's space) that anchoredPosition is measured from
        private Vector2 AnchorReference()
        {
            RectTransform p = m_parent as RectTransform;
            if (ReferenceEquals(p, null))
            {
                return Vector2.zero;
            }
            Rect r = p.rect;
            float ax = m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x;
            float ay = m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y;
            return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 a = AnchorReference();
            return new Vector3(a.x + m_anchoredPosition.x, a.y + m_anchoredPosition.y, m_z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            Vector2 a = AnchorReference();
            m_anchoredPosition = new Vector2(value.x - a.x, value.y - a.y);
            m_z = value.z;
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize();
                float w = ps.x * (m_anchorMax.x - m_anchorMin.x) + m_sizeDelta.x;
                float h = ps.y * (m_anchorMax.y - m_anchorMin.y) + m_sizeDelta.y;
                return new Rect(-m_pivot.x * w, -m_pivot.y * h, w, h);
            }
        }

        public Vector2 anchoredPosition
        {
            get { return m_anchoredPosition; }
            set
            {
                m_anchoredPosition = value;
                hasChanged = true;
            }
        }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(m_anchoredPosition.x, m_anchoredPosition.y, m_z); }
            set
            {
                m_anchoredPosition = new Vector2(value.x, value.y);
                m_z = value.z;
                hasChanged = true;
            }
        }

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set
            {
                m_sizeDelta = value;
                hasChanged = true;
            }
        }

        public Vector2 anchorMin
        {
            get { return m_anchorMin; }
            set { m_anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_anchorMax; }
            set { m_anchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_pivot; }
            set { m_pivot = value; }
        }

        public Vector2 offsetMin
        {
            get { return m_anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_sizeDelta -= offset;
                m_anchoredPosition += Vector2.Scale(offset, Vector2.one - m_pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return m_anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_sizeDelta += offset;
                m_anchoredPosition += Vector2.Scale(offset, m_pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 ps = ParentSize();
            Vector2 sd = m_sizeDelta;
            if (axis == Axis.Horizontal)
            {
                sd.x = size - ps.x * (m_anchorMax.x - m_anchorMin.x);
            }
            else
            {
                sd.y = size - ps.y * (m_anchorMax.y - m_anchorMin.y);
            }
            m_sizeDelta = sd;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            Vector2 amin = m_anchorMin;
            Vector2 amax = m_anchorMax;
            Vector2 sd = m_sizeDelta;
            Vector2 ap = m_anchoredPosition;
            if (axis == 0)
            {
                amin.x = anchor;
                amax.x = anchor;
                sd.x = size;
                ap.x = end ? -inset - size * (1f - m_pivot.x) : inset + size * m_pivot.x;
            }
            else
            {
                amin.y = anchor;
                amax.y = anchor;
                sd.y = size;
                ap.y = end ? -inset - size * (1f - m_pivot.y) : inset + size * m_pivot.y;
            }
            m_anchorMin = amin;
            m_anchorMax = amax;
            m_sizeDelta = sd;
            m_anchoredPosition = ap;
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        /// <summary>
        /// The body is empty because rect and localPosition are worked out again on every read
        /// here; Unity uses this call to make its cached layout data recompute.
        /// </summary>
        public void ForceUpdateRectTransforms()
        {
        }
    }
}
