/*
 * Lets the player switch between two languages, with confirmation. ShowPanel records the current
 * global language and checks its toggle. A toggle click maps the toggle's index to a language and,
 * if it differs, opens a message box. Confirm stores and saves the language, then loads the login
 * scene; cancel re-checks the old language's toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchLanPanel : MonoBehaviour
{
    public Text TitleText;
    public ToggleGroup TogGroup;
    public Toggle[] Toggles;

    public Button CloseBtn;

    Language OldLanguge;
    Language NewLanguage;

    EventTriggerListener listener;

    /// <summary>
    /// Set in Awake, so GetInst returns null until this panel has woken.
    /// </summary>
    static SwitchLanPanel m_Inst;

    public static SwitchLanPanel GetInst()
    {
        return m_Inst;
    }

    void Awake()
    {
        m_Inst = this;

        for (int i = 0; i < Toggles.Length; ++i)
        {
            listener = EventTriggerListener.Get(Toggles[i].gameObject);
            // OnToggleClick reads this index back: 0 means zh_CN and 1 means EN, so the Toggles
            // order must match.
            listener.parameter = i;
            listener.onClick = OnToggleClick;
        }

        EventTriggerListener.Get(CloseBtn.gameObject).onClick = OnCloseBtn;

        TitleText.text = ConfigData.GetStaticText("81073");
    }

    void Start ()
    {
        // Hidden at start; the panel appears only through ShowPanel.
        ClosePanel();
	}

    public void ShowPanel()
    {
        for (int i = 0; i < Toggles.Length; i++)
        {
            switch (Assets.Code.Framework.SCR_GameMain.f_eLanguage)
            {
                case Language.zh_CN:
                    Toggles[0].isOn = true;
                    break;
                case Language.EN:
                    Toggles[1].isOn = true;
                    break;
                default:
                    break;
            }
        }

        OldLanguge = Assets.Code.Framework.SCR_GameMain.f_eLanguage;

        gameObject.SetActive(true);
    }

    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }

    public void OnCloseBtn(GameObject go)
    {
        ClosePanel();
        RoleInfoPanel.GetInst().CloseChangePanel(go);
    }

    public void OnToggleClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);

        // Starting from the old language means an index other than 0 or 1 leaves it unchanged, so
        // no prompt opens.
        NewLanguage = OldLanguge;

        EventTriggerListener eventListener = go.GetComponent<EventTriggerListener>();

        switch ((int)eventListener.parameter)
        {
            case 0:
                NewLanguage = Language.zh_CN;
                break;
            case 1:
                NewLanguage = Language.EN;
                break;
            default:
                break;
        }

        if (NewLanguage != OldLanguge)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("81072"), ConfirmSwitchLan, 0, 100, CancleSwitchLan);
        }
    }

    void ConfirmSwitchLan()
    {
        Assets.Code.Framework.SCR_GameMain.f_eLanguage = NewLanguage;
        // Stored as the enum name under the "Language" key.
        Assets.Code.SaveData.CSSaveData.saveData("Language", Assets.Code.Framework.SCR_GameMain.f_eLanguage.ToString(), "本地数据");

        ApplicationEntry.ToLoginScene();
    }

    void CancleSwitchLan()
    {
        Assets.Code.Framework.SCR_GameMain.f_eLanguage = OldLanguge;

        // Re-checks the toggle for the kept language, undoing the clicked choice on screen.
        switch (Assets.Code.Framework.SCR_GameMain.f_eLanguage)
        {
            case Language.zh_CN:
                Toggles[0].isOn = true;
                break;
            case Language.EN:
                Toggles[1].isOn = true;
                break;
            default:
                break;
        }
    }
}
