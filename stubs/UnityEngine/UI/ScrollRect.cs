// Stand-in for Unity's UnityEngine.UI.ScrollRect: content and view rects, normalized scroll positions
// computed from the content's rect and local position against the view's rect (Unity's bounds maths,
// content assumed a child of the view, screen units taken as the view's units), onValueChanged on every
// position change, velocity kept as set. Dragging moves the content with the pointer (rubber-banded
// past the edges when Elastic, held inside when Clamped); at the end of a drag the content is put back
// inside at once instead of springing back, and there is no inertia.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Every geometric question goes to GetBounds, asked afresh per axis by the normalized-position
    /// accessors, CalculateOffset and UpdateScrollbars, with no bounds cached. Content moves made
    /// by the public setters or by a drag end in OnPositionChanged, which refreshes the scrollbars
    /// before raising onValueChanged. Scrollbar listeners are attached only while the component is
    /// active and enabled, and OnDrag acts only after OnBeginDrag has set m_Dragging.
    /// </summary>
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        public enum ScrollbarVisibility
        {
            Permanent,
            AutoHide,
            AutoHideAndExpandViewport
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;
        [SerializeField]
        private bool m_Horizontal = true;
        [SerializeField]
        private bool m_Vertical = true;
        [SerializeField]
        private MovementType m_MovementType = MovementType.Elastic;
        /// <summary>
        /// Never read here because there is no spring-back, whereas Unity uses it as the smoothing
        /// time when the content eases back inside the view.
        /// </summary>
        [SerializeField]
        private float m_Elasticity = 0.1f;
        [SerializeField]
        private bool m_Inertia = true;
        [SerializeField]
        private float m_DecelerationRate = 0.135f;
        /// <summary>
        /// Stored but never read: there is no OnScroll here, so the mouse wheel does not scroll,
        /// unlike Unity, where this value scales wheel movement.
        /// </summary>
        [SerializeField]
        private float m_ScrollSensitivity = 1.0f;

        // not filled in by default: without a viewport the ScrollRect's own rect is the view
        [NonSerialized]
        private RectTransform m_Viewport;
        [NonSerialized]
        private Scrollbar m_HorizontalScrollbar;
        [NonSerialized]
        private Scrollbar m_VerticalScrollbar;
        [NonSerialized]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        [System.NonSerialized]
        private Vector2 m_Velocity;
        [System.NonSerialized]
        private bool m_Dragging;
        [System.NonSerialized]
        private Vector2 m_PointerStartCursor;
        [System.NonSerialized]
        private Vector2 m_ContentStartPosition;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public MovementType movementType
        {
            get { return m_MovementType; }
            set { m_MovementType = value; }
        }

        public float elasticity
        {
            get { return m_Elasticity; }
            set { m_Elasticity = value; }
        }

        public bool inertia
        {
            get { return m_Inertia; }
            set { m_Inertia = value; }
        }

        public float decelerationRate
        {
            get { return m_DecelerationRate; }
            set { m_DecelerationRate = value; }
        }

        public float scrollSensitivity
        {
            get { return m_ScrollSensitivity; }
            set { m_ScrollSensitivity = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set { Listen(false); m_HorizontalScrollbar = value; Listen(true); UpdateScrollbars(); }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set { Listen(false); m_VerticalScrollbar = value; Listen(true); UpdateScrollbars(); }
        }

        // as in Unity, moving a scrollbar scrolls the content (while the ScrollRect is enabled)
        protected override void OnEnable()
        {
            base.OnEnable();
            Listen(true);
        }

        protected override void OnDisable()
        {
            Listen(false);
            base.OnDisable();
        }

        private void Listen(bool on)
        {
            if (on && !isActiveAndEnabled)
            {
                return;
            }
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalFromScrollbar);
                if (on)
                {
                    m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalFromScrollbar);
                }
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalFromScrollbar);
                if (on)
                {
                    m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalFromScrollbar);
                }
            }
        }

        private void SetHorizontalFromScrollbar(float value)
        {
            // Moving a scrollbar raises onValueChanged at once but does not go through
            // OnPositionChanged, so the scrollbars' sizes and values are not written back here;
            // Unity refreshes them every LateUpdate.
            if (m_Content != null && SetNormalizedPosition(value, 0))
            {
                onValueChanged.Invoke(normalizedPosition);
            }
        }

        private void SetVerticalFromScrollbar(float value)
        {
            if (m_Content != null && SetNormalizedPosition(value, 1))
            {
                onValueChanged.Invoke(normalizedPosition);
            }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged ?? (m_OnValueChanged = new ScrollRectEvent()); }
            set { m_OnValueChanged = value; }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        protected RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : GetComponent<RectTransform>(); }
        }

        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                bool changed = SetNormalizedPosition(value.x, 0);
                changed |= SetNormalizedPosition(value.y, 1);
                // onValueChanged fires at once, inside the setter, whereas Unity raises it from
                // LateUpdate after it sees that the content has moved.
                if (changed)
                {
                    OnPositionChanged();
                }
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set
            {
                if (SetNormalizedPosition(value, 0))
                {
                    OnPositionChanged();
                }
            }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set
            {
                if (SetNormalizedPosition(value, 1))
                {
                    OnPositionChanged();
                }
            }
        }

        // view min/size and content min/size along one axis (0 = x, 1 = y), in the view's space;
        // content smaller than the view counts as the view's size, placed by its pivot (Unity's AdjustBounds)
        private bool GetBounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            viewMin = viewSize = contentMin = contentSize = 0f;
            RectTransform view = viewRect;
            if (m_Content == null || view == null)
            {
                return false;
            }
            Rect vr = view.rect;
            Rect cr = m_Content.rect;
            Vector3 lp = m_Content.localPosition;
            // Only the content's local position and scale are used, so rotated content is measured
            // as if it were unrotated, whereas Unity takes the bounds of its rotated world
            // corners.
            Vector3 scale = m_Content.localScale;
            viewMin = axis == 0 ? vr.xMin : vr.yMin;
            viewSize = axis == 0 ? vr.width : vr.height;
            float s = axis == 0 ? scale.x : scale.y;
            contentMin = (axis == 0 ? lp.x + cr.xMin * s : lp.y + cr.yMin * s);
            contentSize = (axis == 0 ? cr.width : cr.height) * s;
            float excess = viewSize - contentSize;
            if (excess > 0f)
            {
                float pivot = axis == 0 ? m_Content.pivot.x : m_Content.pivot.y;
                float center = contentMin + contentSize * 0.5f - excess * (pivot - 0.5f);
                contentSize = viewSize;
                contentMin = center - contentSize * 0.5f;
            }
            return true;
        }

        private float GetNormalizedPosition(int axis)
        {
            float viewMin, viewSize, contentMin, contentSize;
            if (!GetBounds(axis, out viewMin, out viewSize, out contentMin, out contentSize))
            {
                return 0f;
            }
            if (contentSize <= viewSize)
            {
                return (viewMin > contentMin) ? 1f : 0f;
            }
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        private bool SetNormalizedPosition(float value, int axis)
        {
            float viewMin, viewSize, contentMin, contentSize;
            if (!GetBounds(axis, out viewMin, out viewSize, out contentMin, out contentSize))
            {
                return false;
            }
            float hiddenLength = contentSize - viewSize;
            float contentBoundsMinPosition = viewMin - value * hiddenLength;
            Vector3 localPosition = m_Content.localPosition;
            float current = axis == 0 ? localPosition.x : localPosition.y;
            float newLocalPosition = current + contentBoundsMinPosition - contentMin;
            if (Mathf.Abs(current - newLocalPosition) <= 0.01f)
            {
                return false;
            }
            if (axis == 0)
            {
                localPosition.x = newLocalPosition;
                m_Velocity.x = 0f;
            }
            else
            {
                localPosition.y = newLocalPosition;
                m_Velocity.y = 0f;
            }
            m_Content.localPosition = localPosition;
            return true;
        }

        // ---- dragging ----

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
            {
                return;
            }
            m_PointerStartCursor = eventData.position;
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
            {
                return;
            }
            Vector2 pointerDelta = eventData.position - m_PointerStartCursor;
            Vector2 position = m_ContentStartPosition + pointerDelta;
            Vector2 offset = CalculateOffset(position - m_Content.anchoredPosition);
            position += offset;
            if (m_MovementType == MovementType.Elastic)
            {
                float viewMin, viewSize, contentMin, contentSize;
                if (offset.x != 0f && GetBounds(0, out viewMin, out viewSize, out contentMin, out contentSize))
                {
                    position.x = position.x - RubberDelta(offset.x, viewSize);
                }
                if (offset.y != 0f && GetBounds(1, out viewMin, out viewSize, out contentMin, out contentSize))
                {
                    position.y = position.y - RubberDelta(offset.y, viewSize);
                }
            }
            SetContentAnchoredPosition(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            m_Dragging = false;
            if (m_Content != null && m_MovementType != MovementType.Unrestricted)
            {
                SetContentAnchoredPosition(m_Content.anchoredPosition + CalculateOffset(Vector2.zero));
            }
        }

        private static float RubberDelta(float overStretching, float viewSize)
        {
            if (viewSize <= 0f)
            {
                return 0f;
            }
            return (1 - (1 / ((Mathf.Abs(overStretching) * 0.55f / viewSize) + 1))) * viewSize * Mathf.Sign(overStretching);
        }

        // how far the content, moved by delta, must go back to cover the view (Unity's CalculateOffset)
        private Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted)
            {
                return offset;
            }
            float viewMin, viewSize, contentMin, contentSize;
            if (m_Horizontal && GetBounds(0, out viewMin, out viewSize, out contentMin, out contentSize))
            {
                float min = contentMin + delta.x;
                float max = min + contentSize;
                if (min > viewMin)
                {
                    offset.x = viewMin - min;
                }
                else if (max < viewMin + viewSize)
                {
                    offset.x = viewMin + viewSize - max;
                }
            }
            if (m_Vertical && GetBounds(1, out viewMin, out viewSize, out contentMin, out contentSize))
            {
                float min = contentMin + delta.y;
                float max = min + contentSize;
                if (max < viewMin + viewSize)
                {
                    offset.y = viewMin + viewSize - max;
                }
                else if (min > viewMin)
                {
                    offset.y = viewMin - min;
                }
            }
            return offset;
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            Vector2 current = m_Content.anchoredPosition;
            if (!m_Horizontal)
            {
                position.x = current.x;
            }
            if (!m_Vertical)
            {
                position.y = current.y;
            }
            if (position != current)
            {
                m_Content.anchoredPosition = position;
                OnPositionChanged();
            }
        }

        private void UpdateScrollbars()
        {
            float viewMin, viewSize, contentMin, contentSize;
            if (m_HorizontalScrollbar != null && GetBounds(0, out viewMin, out viewSize, out contentMin, out contentSize))
            {
                // The bar's size ignores any elastic overstretch, whereas Unity shrinks it by how
                // far the content lies outside the view; the ScrollbarVisibility modes are never
                // applied.
                m_HorizontalScrollbar.size = contentSize > 0f ? Mathf.Clamp01(viewSize / contentSize) : 1f;
                m_HorizontalScrollbar.value = horizontalNormalizedPosition;
            }
            if (m_VerticalScrollbar != null && GetBounds(1, out viewMin, out viewSize, out contentMin, out contentSize))
            {
                m_VerticalScrollbar.size = contentSize > 0f ? Mathf.Clamp01(viewSize / contentSize) : 1f;
                m_VerticalScrollbar.value = verticalNormalizedPosition;
            }
        }

        private void OnPositionChanged()
        {
            UpdateScrollbars();
            onValueChanged.Invoke(normalizedPosition);
        }
    }
}
