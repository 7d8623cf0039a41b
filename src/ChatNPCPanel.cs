/*
 * Shows a popup for a chosen player with buttons to add them to the chat block list or start a
 * private chat with them. Awake registers the component in a static field, wires the three click
 * handlers and sets the button texts. ShowPanel fills the player fields, stores the id and name
 * that the button handlers use, and activates the panel. The block list limit is read from config
 * once into a static field. Both buttons refuse a player who is already in
 * RoleData.m_ChatForbidList.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class ChatNPCPanel : MonoBehaviour
{
    public Image m_PhotoSprite;
    public Text m_LevelLbl;
    public Text m_NameLbl;
    public Text m_MessageLbl;
    public Button m_ForbidBtn;
    public Text m_ForbidBtnTxt;
    public Button m_TalkBtn;
    public Text m_TalkBtnTxt;
    public Text WaringTxt;

    public GameObject m_CloseObj = null;

    int _iPlayerID;
    string _sPlayerName;

    ConfigTable IconData;
    /// <summary>
    /// Assigned in Awake, so GetInst returns null before any instance wakes, and each later Awake
    /// replaces it.
    /// </summary>
    public static ChatNPCPanel inst;
    public static ChatNPCPanel GetInst()
    {
        return inst;
    }
    void Awake()
    {
        inst = this;
        EventTriggerListener.Get(m_ForbidBtn.gameObject).onClick = OnForbidFun;
        EventTriggerListener.Get(m_TalkBtn.gameObject).onClick = OnTalkFun;

        EventTriggerListener.Get(m_CloseObj).onClick = OnCloseFun;

        // -1 marks the limit as not yet loaded, so only the first Awake parses it. int.Parse
        // throws if the config value is not an integer.
        if (_iForbidMax == -1)
        {
            _iForbidMax = int.Parse(ConfigData.GetValue("InitValues_Common", "BLACK_LIST_LIMIT", "Value"));
        }

        m_ForbidBtnTxt.text = ConfigData.GetStaticText("80233");
        m_TalkBtnTxt.text = ConfigData.GetStaticText("80234");
        WaringTxt.text = ConfigData.GetStaticText("80235");
    }
    /// <summary>
    /// 显示NPC聊天界面
    /// </summary>
    /// <param name="iPlayerID">玩家ID</param>
    /// <param name="iLevel">玩家等级</param>
    /// <param name="sName">玩家名字</param>
    /// <param name="iPhoto">玩家头像</param>
    /// <param name="sFamily">玩家派系</param>
    public void ShowPanel(int iPlayerID, int iLevel, string sName, int iPhoto, string sFamily)
    {
        // Reloaded here on every call because Awake does not fill IconData for this class.
        IconData = ConfigData.GetValue("PlayerTitle_Common");
        m_LevelLbl.text = iLevel.ToString();
        m_NameLbl.text = sName;
        m_PhotoSprite.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(IconData.GetValue(iPhoto.ToString(), "SpriteName"));

        m_MessageLbl.text = string.Format(ConfigData.GetStaticText("14012"), sFamily);

        _iPlayerID = iPlayerID;
        _sPlayerName = sName;

        // Both buttons are disabled when the panel shows the local role itself.
        m_TalkBtn.GetComponent<Button>().interactable = iPlayerID == RoleData.m_iRoleId ? false : true;
        m_ForbidBtn.GetComponent<Button>().interactable = iPlayerID == RoleData.m_iRoleId ? false : true;
        this.gameObject.SetActive(true);
    }

    void OnCloseFun(GameObject obj)
    {
        this.gameObject.SetActive(false);
    }

    void OnForbidFun(GameObject obj)
    {
        // The limit is checked before duplicates, so a full list shows 14005 even for a player who
        // is already blocked.
        if (RoleData.m_ChatForbidList.Count >= _iForbidMax)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("14005"));
            return;
        }
        for (int i = 0; i < RoleData.m_ChatForbidList.Count; i++)
        {
            if (RoleData.m_ChatForbidList[i].iPlayerID == _iPlayerID)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("14014"));
                this.gameObject.SetActive(false);
                return;
            }
        }

        // Only sends the add request with the player id. The local list is not changed here and
        // the panel stays open.
        CommonCommand.ExecuteLong(Client2ServerList.GetInst().C2S_CHAT_FORBID_ADD, new ArrayList { _iPlayerID });
    }

    void OnTalkFun(GameObject obj)
    {
        // A blocked player cannot be messaged, so the panel shows 14014 and closes.
        for (int i = 0; i < RoleData.m_ChatForbidList.Count; i++)
        {
            if (RoleData.m_ChatForbidList[i].iPlayerID == _iPlayerID)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("14014"));
                this.gameObject.SetActive(false);
                return;
            }
        }
        // Uses the id and name stored by the most recent ShowPanel.
        ChatPanel.GetInst().PrivateTalk(_iPlayerID, _sPlayerName);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shared by all instances and starts unloaded.
    /// </summary>
    static int _iForbidMax = -1;
}
