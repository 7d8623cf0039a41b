/*
 * Removes UTF-16 surrogate code units (\p{Cs}), which make up emoji and other characters outside
 * the Basic Multilingual Plane, from an InputField's text. The result is copied into display Text
 * when editing ends or OK is pressed. It also puts back the previous value if the field reports an
 * empty value right after an edit has ended.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class SCR_InputFieldNoEmoji : MonoBehaviour
{
    public InputField _InputFie;
    public Text _InputText;
    public Text _ShowInputFieldsText;
    public Button _oKButton;
    private string m_sBackUpString = string.Empty;
    private bool m_bIsFinishingEditing;
    void Start()
    {
        m_bIsFinishingEditing = true;
        // " " is not empty, so this only seeds the backup and leaves the flag set.
        OnChangeValue(" ");
        _InputFie.onValueChanged.AddListener(OnChangeValue);
        _InputFie.onEndEdit.AddListener(OnEndEdit);
        if (_oKButton != null)
        {
            _oKButton.onClick.AddListener(OkButton);
        }        
    }
    public void OkButton()
    {
        if (_ShowInputFieldsText!=null)
        {
            string s = _InputFie.text;
            string _text = Regex.Replace(s, @"\p{Cs}", string.Empty);
            _ShowInputFieldsText.text = _text;
        }    
    }
    void OnChangeValue(string value)
    {
        // Only the first empty value after an edit ends is reverted; clearing the flag lets the
        // next empty value through and become the backup.
        if (string.IsNullOrEmpty(value) && m_bIsFinishingEditing)
        {
            _InputFie.text = m_sBackUpString;
            m_bIsFinishingEditing = false;
            return;
        }
        m_sBackUpString = value;
    }

    void OnEndEdit(string value)
    {
        m_bIsFinishingEditing = true;
        // Cleans the field's current text rather than the value argument.
        string s = _InputFie.text;
        string _text = Regex.Replace(s, @"\p{Cs}", string.Empty);
        _InputText.text = _text;
    }
}
