// Stand-in for Unity's UnityEngine.UI.Selectable and Button: interactable state (also switched off by
// a CanvasGroup above with interactable off), selection on press, and Button.onClick raised by a click
// (EventSystem.Tap) while active and interactable. No colour transitions are drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour,
        IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler,
        ISelectHandler, IDeselectHandler
    {
        [SerializeField]
        private bool m_Interactable = true;

        // Unity's editor fills this with the Graphic on the same object; so does the getter here.
        [NonSerialized]
        private Graphic m_TargetGraphic;

        [System.NonSerialized]
        private bool m_IsPointerInside;
        [System.NonSerialized]
        private bool m_IsPointerDown;
        [System.NonSerialized]
        private bool m_HasSelection;

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                {
                    return;
                }
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }

        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null && !ReferenceEquals(gameObject, null))
                {
                    m_TargetGraphic = GetComponent<Graphic>();
                }
                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; }
        }

        /// <summary>
        /// The target graphic as an Image. A button made in Unity always carries one; a prefab view
        /// that leaves it out gets a blank Image added here.
        /// </summary>
        public Image image
        {
            get
            {
                Image img = targetGraphic as Image;
                if (img == null && targetGraphic == null && !ReferenceEquals(gameObject, null))
                {
                    img = gameObject.AddComponent<Image>();
                    m_TargetGraphic = img;
                }
                return img;
            }
            set { m_TargetGraphic = value; }
        }

        protected bool isPointerInside
        {
            get { return m_IsPointerInside; }
        }

        protected bool isPointerDown
        {
            get { return m_IsPointerDown; }
        }

        protected bool hasSelection
        {
            get { return m_HasSelection; }
        }

        /// <summary>Interactable, and no enabled CanvasGroup above (up to one ignoring its parents) forbids it.</summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable && CanvasGroup.Allows(transform, g => g.interactable);
        }

        protected override void OnDisable()
        {
            m_IsPointerInside = false;
            m_IsPointerDown = false;
            m_HasSelection = false;
            base.OnDisable();
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting)
            {
                return;
            }
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (IsInteractable() && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
            m_IsPointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            m_IsPointerDown = false;
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            m_IsPointerInside = true;
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            m_IsPointerInside = false;
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            m_HasSelection = true;
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            m_HasSelection = false;
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // a copy made by Instantiate keeps the persistent calls and starts with no runtime listeners, as in Unity
        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get
            {
                if (m_OnClick == null)
                {
                    m_OnClick = new ButtonClickedEvent();
                }
                return m_OnClick;
            }
            set { m_OnClick = value; }
        }

        private void Press()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            onClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
        }
    }
}
