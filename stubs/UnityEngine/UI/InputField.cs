// Stand-in for Unity's UnityEngine.UI.InputField: keeps its text, shows it in textComponent, raises
// onValueChanged on every change and onEndEdit when editing ends. Typing comes from the player through
// EventSystem.TypeText, one character at a time as a touch keyboard sends it (single line: no newlines).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        protected Text m_TextComponent;
        [SerializeField]
        protected string m_Text = "";

        [NonSerialized]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [NonSerialized]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [NonSerialized]
        private bool m_AllowInput;

        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; UpdateLabel(); }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit ?? (m_OnEndEdit = new SubmitEvent()); }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged ?? (m_OnValueChanged = new OnChangeEvent()); }
            set { m_OnValueChanged = value; }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                value = (value ?? "").Replace("\0", "").Replace("\n", "").Replace("\t", "");
                if (m_Text == value)
                {
                    return;
                }
                m_Text = value;
                SendOnValueChangedAndUpdateLabel();
            }
        }

        private void SendOnValueChangedAndUpdateLabel()
        {
            onValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        // the label shows the text
        private void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = m_Text ?? "";
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        /// <summary>
        /// Input is allowed at once here, with no textComponent or font required. Unity requires
        /// both and activates on the next LateUpdate.
        /// </summary>
        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable())
            {
                m_AllowInput = true;
            }
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput)
            {
                return;
            }
            m_AllowInput = false;
            onEndEdit.Invoke(m_Text);
        }

        /// <summary>
        /// Stand-in for the touch keyboard: the contents are replaced by what a person types, character
        /// by character, with onValueChanged per change.
        /// </summary>
        public void KeyboardInput(string typed)
        {
            if (!m_AllowInput)
            {
                return;
            }
            // For example, text "ab" and typed "cd" raise onValueChanged with "", then "c", then
            // "cd". Tabs are kept here, even though the text setter removes them.
            if (m_Text.Length > 0)
            {
                m_Text = "";
                SendOnValueChangedAndUpdateLabel();
            }
            foreach (char c in typed)
            {
                if (c == '\r' || c == '\n' || c == '\0')
                {
                    continue;
                }
                m_Text += c;
                SendOnValueChangedAndUpdateLabel();
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                ActivateInputField();
            }
        }
    }
}
