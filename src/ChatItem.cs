/*
 * Renders one chat message row by picking one of three child layouts and filling its name,
 * message, level badge, avatar and a relative timestamp. The three layouts are another player's
 * message, your own world or family message, and your own private message. SetInfo is the entry
 * point. It records whether the sender is the local role and which channel the message came from,
 * and ChangeItemSize later reads both to place the time label. Clicking the row reads the message
 * at m_iIndex from the ChatPanel list for the currently selected tab, and opens the player info
 * panel when the sender is someone else. Awake caches the icon table and the SCR_AdaptList
 * component, so it must run before SetInfo or ChangeItemSize.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ChatItem : MonoBehaviour
{
    public GameObject m_OtherObj;
    public Image m_PhotoSpriteOther;
    public Text m_LevelLblOther;
    public GameObject m_LevelOtherImg;
    public Text m_NameLblOther;
    public Text m_MsgLblOther;

    public GameObject m_WorldObj;
    public Image m_PhotoSpriteWorld;
    public Text m_LevelLblWorld;
    public GameObject m_LevelWorldImg;
    public Text m_NameLblWorld;
    public Text m_MsgLblWorld;

    public GameObject m_PrivateObj;
    public Text m_NameLblPrivate;
    public Text m_MsgLblPrivate;


    public Text m_TimeLbl;

    SCR_AdaptList m_AdaptList;

    ConfigTable IconData;

    /// <summary>
    /// Index of this row's message in the ChatPanel list for the selected tab. It stays -1 until
    /// set from outside, and ClickFun indexes the list with it directly.
    /// </summary>
    public int m_iIndex = -1;

    /// <summary>
    /// Set by SetInfo and read by ChangeItemSize to choose which side the time label goes on.
    /// </summary>
    bool m_bSelf = false;

    //世界和派系聊天标记
    int m_iChannel = -1;

    /// <summary>
    /// Local positions for the time label. Own messages use LeftTime and other players' messages
    /// use RightTime, through SelectTimePosition.
    /// </summary>
    private Vector3 LeftTime = new Vector3(280, 0, 0);
    private Vector3 RightTime = new Vector3(380, 0, 0);
    void Awake()
    {
        // The photo id is later used as the row key into this table to look up a sprite name.
        IconData = ConfigData.GetValue("PlayerTitle_Common");
        m_AdaptList = this.gameObject.GetComponent<SCR_AdaptList>();
        this.GetComponent<Button>().onClick.AddListener(ClickFun);
    }


    /// <summary>
    /// 设置聊天信息
    /// </summary>
    /// <param name="iPlayerID"></param>
    /// <param name="iLevel"></param>
    /// <param name="iVIP"></param>
    /// <param name="iPhoto"></param>
    /// <param name="sName"></param>
    /// <param name="sMsg"></param>
    public void SetInfo(int iChannel, int iPlayerID, int iLevel, int iVIP, int iPhoto, string sName, string sMsg, string sTime,string sToName)
    {
        // The sender counts as self when its id equals the local role id. Own private messages
        // then show the recipient name sToName instead of sName.
        bool bSelf = iPlayerID == RoleData.m_iRoleId;
        m_bSelf = bSelf;

        m_iChannel = iChannel;
        if (bSelf)
        {
            if (iChannel == (int)ChatPanel.enumBtn.Private)
            {
                SetPrivateItemForSelf(iPlayerID, iLevel, iVIP, iPhoto, sToName, sMsg);
            }
            else
                SetWorldItemForSelf(iPlayerID, iLevel, iVIP, iPhoto, sName, sMsg);
        }
        else
            SetOtherItem(iPlayerID, iLevel, iVIP, iPhoto, sName, sMsg, iChannel);

        // ParseExact throws if sTime does not match ActivityData.TIME_FORMAT. The layout above has
        // already been applied by then, but the time label keeps its old text.
        DateTime tMsgTime = System.DateTime.ParseExact(sTime, ActivityData.TIME_FORMAT, null);
        m_TimeLbl.text = FormatTime(tMsgTime, System.DateTime.Now);
    }


    void Start()
    {

    }

    void ClickFun()
    {
        AudioHelper.GetInst().PlayEffect(19);
        // The list is chosen by the panel's current tab, not by this row's m_iChannel. Any tab
        // other than World or Family falls through to the private list.
        System.Collections.Generic.List<ChatPanel.MessageInfo> messageInfo = ChatPanel.m_BtnIndex == (int)ChatPanel.enumBtn.World ? ChatPanel._WorldMsgList : ChatPanel.m_BtnIndex == (int)ChatPanel.enumBtn.Family ? ChatPanel._FamilyMsgList : ChatPanel._PrivateMsgList;
        ChatPanel.MessageInfo messageInfotemp = messageInfo[m_iIndex];
        // Clicking your own message only plays the sound effect.
        if (messageInfotemp.iPlayerID != RoleData.m_iRoleId)
            ChatPanel.GetInst().m_NPCPanelObj.ShowPanel(messageInfotemp.iPlayerID, messageInfotemp.iLevel, messageInfotemp.sName, messageInfotemp.iPhoto, messageInfotemp.sDescribe);
    }


    /// <summary>
    /// 格式化时间
    /// </summary>
    /// <param name="tMsgTime"></param>
    /// <param name="tNowTime"></param>
    /// <returns></returns>
    string FormatTime(DateTime tMsgTime, DateTime tNowTime)
    {
        // Uses the Days and Hours components of the span. For example, 1 day 5 hours gives "1"
        // plus text 80342, 3 h 20 min gives "3" plus text 80343, and 45 min shows the message's
        // own HH:mm. A message time later than now gives a negative span and also shows HH:mm.
        TimeSpan mTimeSpan = (tNowTime - tMsgTime);
        int iHour = mTimeSpan.Hours;
        int iDay = mTimeSpan.Days;
        if (iDay >= 1) return (iDay + ConfigData.GetStaticText("80342"));
        else if (iHour >= 1) return (iHour + ConfigData.GetStaticText("80343"));
        else return tMsgTime.ToString("HH:mm");
    }


    //私聊的自己
    void SetPrivateItemForSelf(int iPlayerID, int iLevel, int iVIP, int iPhoto, string sName, string sMsg)
    {
        m_OtherObj.SetActive(false);
        m_WorldObj.SetActive(false);
        m_PrivateObj.SetActive(true);
        m_NameLblPrivate.text = sName;
        m_MsgLblPrivate.text = sMsg;
    }

    /// <summary>
    /// 作为自己世界聊天
    /// </summary>
    /// <param name="iPlayerID"></param>
    /// <param name="iLevel"></param>
    /// <param name="iVIP"></param>
    /// <param name="iPhoto"></param>
    /// <param name="sName"></param>
    /// <param name="sMsg"></param>
    void SetWorldItemForSelf(int iPlayerID, int iLevel, int iVIP, int iPhoto, string sName, string sMsg)
    {
        m_OtherObj.SetActive(false);
        m_WorldObj.SetActive(true);
        m_PrivateObj.SetActive(false);

        // Photo id 0 means no avatar. The avatar is hidden and the row's own Image stops receiving
        // raycasts.
        if (iPhoto == 0)
        {
            m_PhotoSpriteWorld.gameObject.SetActive(false);
            this.GetComponent<Image>().raycastTarget = false;
        }
        else
        {
            m_PhotoSpriteWorld.gameObject.SetActive(true);
            this.GetComponent<Image>().raycastTarget = true;
            // Looks up the sprite name in the "SpriteName" column of the icon table, using the
            // photo id as a string key.
            m_PhotoSpriteWorld.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(IconData.GetValue(iPhoto.ToString(), "SpriteName"));
        }

        // Level 0 hides the level badge entirely instead of showing "0".
        if (iLevel == 0)
        {
            m_LevelWorldImg.gameObject.SetActive(false);
        }
        else
        {
            m_LevelWorldImg.gameObject.SetActive(true);
            m_LevelLblWorld.text = iLevel.ToString();
        }


        m_NameLblWorld.text = sName;
        m_MsgLblWorld.text = sMsg;
    }

    /// <summary>
    /// 设置其它聊天、副本聊天、交易聊天
    /// </summary>
    /// <param name="iPlayerID"></param>
    /// <param name="iLevel"></param>
    /// <param name="iVIP"></param>
    /// <param name="iPhoto"></param>
    /// <param name="sName"></param>
    /// <param name="sMsg"></param>
    void SetOtherItem(int iPlayerID, int iLevel, int iVIP, int iPhoto, string sName, string sMsg, int iChannel)
    {
        m_OtherObj.SetActive(true);
        m_WorldObj.SetActive(false);
        m_PrivateObj.SetActive(false);
        if (iPhoto == 0)
        {
            this.GetComponent<Image>().raycastTarget = false;
            m_PhotoSpriteOther.gameObject.SetActive(false);
            // Without an avatar, the name label moves to (-300, 38) to take the avatar's space.
            // With an avatar it sits at (96, 14).
            m_NameLblOther.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-300, 38, 0);
        }
        else
        {
            m_PhotoSpriteOther.gameObject.SetActive(true);
            this.GetComponent<Image>().raycastTarget = true;
            m_NameLblOther.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(96, 14, 0);
            m_PhotoSpriteOther.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(IconData.GetValue(iPhoto.ToString(), "SpriteName"));
        }

        if (iLevel == 0)
        {
            m_LevelOtherImg.gameObject.SetActive(false);
        }
        else
        {
            m_LevelOtherImg.gameObject.SetActive(true);
            m_LevelLblOther.text = iLevel.ToString();
        }

        m_NameLblOther.text = sName;
        m_MsgLblOther.text = sMsg;
    }
    /// <summary>
    /// Rebuilds the adapt list from the time label and the given content object, then has
    /// SCR_AdaptList relayout this row. Call it after SetInfo, because the time position depends on
    /// m_bSelf.
    /// </summary>
    public void ChangeItemSize(GameObject go)
    {
        m_AdaptList._lstItem.Clear();
        m_AdaptList._lstItem.Add(m_TimeLbl.gameObject);
        m_AdaptList._lstItem.Add(go);
        SCR_AdaptList.RefreshPos(this.gameObject, true);
        // Both branches of the inner condition give 1, so every own message gets type 1 (LeftTime)
        // and every other player's message gets type 2 (RightTime).
        SelectTimePosition(m_bSelf == true ? m_iChannel == (int)ChatPanel.enumBtn.Private ? 1 : 1 : 2);
    }
    /// <summary>
    /// Any value other than 1 or 2 leaves the time label where it is.
    /// </summary>
    void SelectTimePosition(int iType)
    {
        if (iType == 1)
        {
            m_TimeLbl.GetComponent<RectTransform>().localPosition = LeftTime;
        }
        if (iType == 2)
        {
            m_TimeLbl.GetComponent<RectTransform>().localPosition = RightTime;
        }
    }
}
