// Stand-in for Unity's UnityEngine.UI.InputField: keeps its text (validated by contentType /
// characterValidation / onValidateInput and cut at characterLimit), shows it in textComponent (asterisks
// for passwords), raises onValueChanged on every change and onEndEdit when editing ends. Typing comes
// from the player through EventSystem.TypeText, one character at a time as a touch keyboard sends it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        public enum InputType
        {
            Standard,
            AutoCorrect,
            Password
        }

        public enum CharacterValidation
        {
            None,
            Integer,
            Decimal,
            Alphanumeric,
            Name,
            EmailAddress
        }

        public enum LineType
        {
            SingleLine,
            MultiLineSubmit,
            MultiLineNewline
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private const string kEmailSpecialCharacters = "!#$%&'*+-/=?^_`{|}~";

        [SerializeField]
        protected Text m_TextComponent;
        // the hint shown while empty; not filled in by default
        [NonSerialized]
        protected Graphic m_Placeholder;
        [SerializeField]
        private ContentType m_ContentType = ContentType.Standard;
        [SerializeField]
        private InputType m_InputType = InputType.Standard;
        [SerializeField]
        private char m_AsteriskChar = '*';
        [SerializeField]
        private LineType m_LineType = LineType.SingleLine;
        [SerializeField]
        private CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField]
        private int m_CharacterLimit;
        [SerializeField]
        private bool m_ReadOnly;
        [SerializeField]
        protected string m_Text = "";

        [NonSerialized]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [NonSerialized]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [NonSerialized]
        private OnValidateInput m_OnValidateInput;

        [System.NonSerialized]
        private bool m_AllowInput;

        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; UpdateLabel(); }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; UpdateLabel(); }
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

        public OnValidateInput onValidateInput
        {
            get { return m_OnValidateInput; }
            set { m_OnValidateInput = value; }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = Math.Max(0, value); }
        }

        public bool readOnly
        {
            get { return m_ReadOnly; }
            set { m_ReadOnly = value; }
        }

        public char asteriskChar
        {
            get { return m_AsteriskChar; }
            set { m_AsteriskChar = value; UpdateLabel(); }
        }

        public bool isFocused
        {
            get { return m_AllowInput; }
        }

        public bool multiLine
        {
            get { return m_LineType == LineType.MultiLineNewline || m_LineType == LineType.MultiLineSubmit; }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                EnforceContentType();
            }
        }

        public LineType lineType
        {
            get { return m_LineType; }
            set
            {
                m_LineType = value;
                SetToCustomIfContentTypeIsNot(ContentType.Standard, ContentType.Autocorrected);
            }
        }

        public InputType inputType
        {
            get { return m_InputType; }
            set
            {
                m_InputType = value;
                SetToCustom();
            }
        }

        public CharacterValidation characterValidation
        {
            get { return m_CharacterValidation; }
            set
            {
                m_CharacterValidation = value;
                SetToCustom();
            }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value)
                {
                    return;
                }
                if (value == null)
                {
                    value = "";
                }
                value = value.Replace("\0", string.Empty);
                if (m_LineType == LineType.SingleLine)
                {
                    value = value.Replace("\n", "").Replace("\t", "");
                }
                if (m_OnValidateInput != null || m_CharacterValidation != CharacterValidation.None)
                {
                    m_Text = "";
                    OnValidateInput validator = m_OnValidateInput ?? Validate;
                    int charactersToCheck = m_CharacterLimit > 0 ? Math.Min(m_CharacterLimit, value.Length) : value.Length;
                    for (int i = 0; i < charactersToCheck; ++i)
                    {
                        char c = validator(m_Text, m_Text.Length, value[i]);
                        if (c != 0)
                        {
                            m_Text += c;
                        }
                    }
                }
                else
                {
                    m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
                }
                SendOnValueChangedAndUpdateLabel();
            }
        }

        private void EnforceContentType()
        {
            switch (m_ContentType)
            {
                case ContentType.Standard:
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.None;
                    break;
                case ContentType.Autocorrected:
                    m_InputType = InputType.AutoCorrect;
                    m_CharacterValidation = CharacterValidation.None;
                    break;
                case ContentType.IntegerNumber:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.Integer;
                    break;
                case ContentType.DecimalNumber:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.Decimal;
                    break;
                case ContentType.Alphanumeric:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.Alphanumeric;
                    break;
                case ContentType.Name:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.Name;
                    break;
                case ContentType.EmailAddress:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.EmailAddress;
                    break;
                case ContentType.Password:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Password;
                    m_CharacterValidation = CharacterValidation.None;
                    break;
                case ContentType.Pin:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Password;
                    m_CharacterValidation = CharacterValidation.Integer;
                    break;
            }
            UpdateLabel();
        }

        private void SetToCustomIfContentTypeIsNot(params ContentType[] allowedContentTypes)
        {
            if (m_ContentType == ContentType.Custom)
            {
                return;
            }
            if (Array.IndexOf(allowedContentTypes, m_ContentType) < 0)
            {
                SetToCustom();
            }
        }

        private void SetToCustom()
        {
            if (m_ContentType != ContentType.Custom)
            {
                m_ContentType = ContentType.Custom;
            }
            UpdateLabel();
        }

        protected virtual char Validate(string text, int pos, char ch)
        {
            if (m_CharacterValidation == CharacterValidation.None || !enabled)
            {
                return ch;
            }
            if (m_CharacterValidation == CharacterValidation.Integer || m_CharacterValidation == CharacterValidation.Decimal)
            {
                bool cursorBeforeDash = pos == 0 && text.Length > 0 && text[0] == '-';
                if (!cursorBeforeDash)
                {
                    if (ch >= '0' && ch <= '9')
                    {
                        return ch;
                    }
                    if (ch == '-' && pos == 0)
                    {
                        return ch;
                    }
                    if (ch == '.' && m_CharacterValidation == CharacterValidation.Decimal && !text.Contains("."))
                    {
                        return ch;
                    }
                }
            }
            else if (m_CharacterValidation == CharacterValidation.Alphanumeric)
            {
                if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9'))
                {
                    return ch;
                }
            }
            else if (m_CharacterValidation == CharacterValidation.Name)
            {
                char lastChar = text.Length > 0 ? text[Mathf.Clamp(pos, 0, text.Length - 1)] : ' ';
                if (char.IsLetter(ch))
                {
                    if (char.IsLower(ch) && lastChar == ' ')
                    {
                        return char.ToUpper(ch);
                    }
                    if (char.IsUpper(ch) && lastChar != ' ' && lastChar != '\'')
                    {
                        return char.ToLower(ch);
                    }
                    return ch;
                }
                if (ch == '\'' && lastChar != ' ' && lastChar != '\'' && !text.Contains("'"))
                {
                    return ch;
                }
                if (ch == ' ' && lastChar != ' ' && lastChar != '\'')
                {
                    return ch;
                }
            }
            else if (m_CharacterValidation == CharacterValidation.EmailAddress)
            {
                if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9'))
                {
                    return ch;
                }
                if (ch == '@' && text.IndexOf('@') == -1)
                {
                    return ch;
                }
                if (kEmailSpecialCharacters.IndexOf(ch) != -1)
                {
                    return ch;
                }
                if (ch == '.')
                {
                    char lastChar = text.Length > 0 ? text[Mathf.Clamp(pos, 0, text.Length - 1)] : ' ';
                    char nextChar = text.Length > 0 ? text[Mathf.Clamp(pos + 1, 0, text.Length - 1)] : '\n';
                    if (lastChar != '.' && nextChar != '.')
                    {
                        return ch;
                    }
                }
            }
            return (char)0;
        }

        private void SendOnValueChangedAndUpdateLabel()
        {
            onValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        /// <summary>The label shows the text (asterisks for a password); the placeholder shows while empty.</summary>
        protected void UpdateLabel()
        {
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            }
            if (m_TextComponent == null)
            {
                return;
            }
            string shown = m_Text ?? "";
            if (m_InputType == InputType.Password)
            {
                shown = new string(m_AsteriskChar, shown.Length);
            }
            m_TextComponent.text = shown;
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

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_AllowInput = true;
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
        /// by character, each one validated and checked against the limit, with onValueChanged per change.
        /// </summary>
        public void KeyboardInput(string typed)
        {
            if (!m_AllowInput || m_ReadOnly)
            {
                return;
            }
            if (m_Text.Length > 0)
            {
                m_Text = "";
                SendOnValueChangedAndUpdateLabel();
            }
            foreach (char input in typed)
            {
                char c = input == '\r' ? '\n' : input;
                if (c == '\n' && m_LineType == LineType.SingleLine)
                {
                    continue;
                }
                if (c == '\n' && m_LineType == LineType.MultiLineSubmit)
                {
                    break;
                }
                if (m_OnValidateInput != null)
                {
                    c = m_OnValidateInput(m_Text, m_Text.Length, c);
                }
                else if (m_CharacterValidation != CharacterValidation.None)
                {
                    c = Validate(m_Text, m_Text.Length, c);
                }
                if (c == 0)
                {
                    continue;
                }
                if (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit)
                {
                    break;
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
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            ActivateInputField();
        }
    }
}
