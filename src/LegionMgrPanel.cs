/*
 * Management window for the player's own legion, reachable through f_instance once Awake has run.
 * Awake wires the buttons, builds the member sub-panel and icon picker and fills static texts;
 * ShowPanel opens the window on its tips view. Tab clicks switch among notice, apply list, member
 * and settings sub-panels and send matching server requests, while the fifth button asks to
 * disband. Settings edits stay local until confirm sends them, and two per-second countdowns lock
 * the confirm and notice buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Assets.Code.Load;

public class LegionMgrPanel : MonoBehaviour
{
    public GameObject m_MaskImg;
    public GameObject m_BackBtn;
    public Image m_IconImg;
    public GameObject m_MainTipsCon;
    public Image[] m_BtnArr;
    public Text[] m_BtnTxtArr;
    public Text NoJoinTips;
    public GameObject[] m_PanelArr;
    public InputField m_InputNotice;
    public Button m_ChangeNoticeBtn;
    public Text m_ChangeNoticeBtnTxt;
    public Button m_ReIconBtn;
    public GameObject m_SelectIconCon;
    public UGUIList m_UList;
    public UGUIList m_UListIcon;

    private List<LegionIconItem> m_IconList = new List<LegionIconItem>();

    public Text m_JoinTypeTxt;
    public Text m_JoinLvTxt;
    public GameObject m_JoinTxtCon;
    public GameObject m_NoJoinTips;
    public Text m_WaitCountTxt;
    public Button m_ConfirmBtn;
    public Text m_ConfirmBtnTxt;
    public GameObject[] m_ChangeTypeBtnArr = new GameObject[2];
    public GameObject[] m_ChangeJoinLvBtnArr = new GameObject[2];
    public Text m_PlaceholderTxt;
    public Text m_NoticeTipsTxt;
    public Text LevelText;
    public Text NameText;
    public Text m_IconTxt;
    public Text m_ConditionTxt;
    public Text m_NeedLvTxt;
    public Text m_SettingTipsTxt;
    public Text m_ReIconBtnTxt;

    /// <summary>
    /// Icon chosen in the settings view, used both as the value sent to the server and as a
    /// position in m_IconList.
    /// </summary>
    private int m_iIcon;
    private bool m_bJoinType = true;
    /// <summary>
    /// Position in m_LvArr of the level shown; the arrow buttons move it by one and ChangeJoinLv
    /// keeps it within 0 to 9.
    /// </summary>
    private int m_JoinLvIndex;
    private int m_iJoinLv;

    /// <summary>
    /// Ten join-level steps; the 0 to 9 bounds in ChangeJoinLv match this length, so they must
    /// change together.
    /// </summary>
    private int[] m_LvArr = new int[] { 0, 10, 20, 30, 40, 50, 60, 70, 80, 90 };

    #region 自适应

    //公会成员
    private Legion_MemberCon m_MemberCon;
    public Legion_MemberCon MemberCon
    {
        get { return m_MemberCon; }
    }
    #endregion

    #region 单例
    static LegionMgrPanel _inst;
    public static LegionMgrPanel f_instance
    {
        get
        {
            return _inst;
        }
    }
    #endregion
    void Awake()
    {
        // Registers the singleton before hiding the object, so other code can reach the closed
        // panel.
        _inst = this;

        gameObject.SetActive(false);

        EventTriggerListener.Get(m_MaskImg).onClick = OnBackBtn;
        EventTriggerListener.Get(m_BackBtn).onClick = OnBackBtn;
        m_ChangeNoticeBtn.onClick.AddListener(OnReleaseBtn);
        m_ConfirmBtn.onClick.AddListener(OnConfirmSettingBtn);
        m_ReIconBtn.onClick.AddListener(OnReIconBtn);

        #region 次级界面
        // The member container is created as a child and placed in slot 2 of m_PanelArr, so
        // ShowCon(2) shows it like any other tab.
        m_MemberCon = Assets.Code.Load.CSPrefabMgr.f_instance.CreateUIGameObject("Legion_MemberCon", Vector3.zero, transform).GetComponent<Legion_MemberCon>();
        m_PanelArr[2] = m_MemberCon.gameObject;
        #endregion

        int i = 0;
        // Each tab button stores its array index as the listener parameter, which OnSelectBtn
        // reads back to choose the tab.
        for (i = 0; i < m_BtnArr.Length; i++)
        {
            EventTriggerListener info = EventTriggerListener.Get(m_BtnArr[i].gameObject);
            info.parameter = i;
            info.onClick = OnSelectBtn;
        }

        for (i = 0; i < 2; i++)
        {
            EventTriggerListener info = EventTriggerListener.Get(m_ChangeTypeBtnArr[i]);
            info.onClick = OnChangeTypeBtn;
        }

        for (i = 0; i < 2; i++)
        {
            EventTriggerListener info = EventTriggerListener.Get(m_ChangeJoinLvBtnArr[i].gameObject);
            info.parameter = i;
            info.onClick = OnChangeJoinLvBtn;
        }

        i = 0;
        // One picker cell per hero title entry; m_iIndex follows enumeration order, so it equals
        // the cell's position in m_IconList, as ChangeIcon needs.
        foreach (var item in HeroData.GetHeroTitleDic().m_Data)
        {
            int id = int.Parse(item.Key);
            LegionIconItem icon = m_UListIcon.Append().GetComponent<LegionIconItem>();
            icon.m_IconImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(item.Value.GetValue("SpriteName"));
            icon.m_iIndex = i;
            // False routes this cell's clicks to this panel instead of NoLegionPanel.
            icon.m_bIsFound = false;
            m_IconList.Add(icon);
            i++;
        }

        m_BtnTxtArr[0].text = ConfigData.GetStaticText("80129");
        m_BtnTxtArr[1].text = ConfigData.GetStaticText("80130");
        m_BtnTxtArr[2].text = ConfigData.GetStaticText("80131");
        m_BtnTxtArr[3].text = ConfigData.GetStaticText("80132");
        m_BtnTxtArr[4].text = ConfigData.GetStaticText("81067");
    
        m_PlaceholderTxt.text = ConfigData.GetStaticText("80133");
        m_NoticeTipsTxt.text = ConfigData.GetStaticText("80141");
        m_IconTxt.text = ConfigData.GetStaticText("80142");
        m_ConditionTxt.text = ConfigData.GetStaticText("80009");
        m_NeedLvTxt.text = ConfigData.GetStaticText("80010");
        m_SettingTipsTxt.text = ConfigData.GetStaticText("80141");
        m_ReIconBtnTxt.text = ConfigData.GetStaticText("80143");
        m_ConfirmBtnTxt.text = ConfigData.GetStaticText("80137");
        m_ChangeNoticeBtnTxt.text = ConfigData.GetStaticText("80135");
        LevelText.text = ConfigData.GetStaticText("81075");
        NameText.text = ConfigData.GetStaticText("81076");
        this.m_MainTipsCon.GetComponent<Text>().text = ConfigData.GetStaticText("81066");
        this.NoJoinTips.text = ConfigData.GetStaticText("81068");
        
    }

    /// <summary>
    /// ShowCon(-1) turns every sub-panel off and shows the tips view; ChangeBtnState(-1) matches no
    /// index, so every tab takes the unselected sprite.
    /// </summary>
    public void ShowPanel()
    {
        //默认显示主面板
        ShowCon(-1);
        //默认选中按钮
        ChangeBtnState(-1);

        m_MainTipsCon.SetActive(true);

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the rows from LegionData.m_LegionApplyList and switches between the list header and
    /// the empty notice; the count text gets the applicant count and 50.
    /// </summary>
    public void ReJoinList()
    {
        m_UList.Clear();
        m_JoinTxtCon.SetActive(LegionData.m_LegionApplyList.Count > 0);
        m_NoJoinTips.SetActive(LegionData.m_LegionApplyList.Count == 0);

        for (int i = 0; i < LegionData.m_LegionApplyList.Count; i++)
        {
            MemberItem item = m_UList.Append().GetComponent<MemberItem>();
            item.ApplyInfo = LegionData.m_LegionApplyList[i];
            item.ShowFunType(4);
        }
        string sFormat = ConfigData.GetStaticText("81077");
        m_WaitCountTxt.text = string.Format(sFormat, LegionData.m_LegionApplyList.Count, 50);
    }

    void OnSelectBtn(GameObject obj)
    {
        // The index stored in Awake: 0 notice, 1 apply list, 2 members, 3 settings, 4 disband;
        // other values only reset the highlights and hide the tips view.
        int index = (int)EventTriggerListener.Get(obj).parameter;
        AudioHelper.GetInst().PlayEffect(18);
        ChangeBtnState(index);
        switch (index)
        {
            case 0:
                ShowCon(0);
                m_InputNotice.text = LegionData.Info.sNotice;
                break;
            case 1:
                ShowCon(1);
                // Only sends the request; the rows are rebuilt separately by ReJoinList.
                OnReApplyList();
                break;
            case 2:
                ShowCon(2);
                m_MemberCon.ShowMemberCon(false);
                break;
            case 3:
                ShowCon(3);
                InitSettingCon();
                break;
            case 4:
                // No ShowCon call here, so the sub-panel already open stays as it was.
                OnDisbandLegion();
                break;
            default:
                break;
        }

        // Runs after every click, including disband, so the tips view is hidden even when no
        // sub-panel opens.
        m_MainTipsCon.SetActive(false);

    }


    public void ChangeBtnState(int iIndex)
    {
        if (iIndex == 4)
        {
            return;
        }
        for (int i = 0; i < m_BtnArr.Length; i++)
        {
            // The matching tab gets the selected sprite and all others the plain one; -1 resets
            // them all.
            m_BtnArr[i].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(i == iIndex ? "BattleUI/tongyonganniu04" : "common/tongyonganniu01");
        }
    }

    void ShowCon(int iIndex)
    {
        //没有index则显示主面板
        m_MainTipsCon.SetActive(iIndex == -1);


        for (int i = 0; i < m_PanelArr.Length; i++)
        {
            m_PanelArr[i].SetActive(i == iIndex);
        }
    }

    /// <summary>
    /// Sends the typed notice after the role and legion ids; this method starts no cooldown, which
    /// comes only from NoticeCDTime.
    /// </summary>
    void OnReleaseBtn()
    {
        ArrayList list = new ArrayList();
        list.Add(RoleData.m_iRoleId);
        list.Add(LegionData.Info.iId);
        list.Add(m_InputNotice.text);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_UPDATENOTICE, list, true, false);
    }

    public void OnReApplyList()
    {
        ArrayList list = new ArrayList();
        list.Add(RoleData.m_iRoleId);
        list.Add(LegionData.Info.iId);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_GETAPPLYLEGION, list, true, false);
    }

    public void OnDisbandLegion()
    {
        // DisbandLegion is handed to the message box as its callback rather than called here.
        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80140"), DisbandLegion, 0, 100);
    }
    private void DisbandLegion()
    {
        ArrayList list = new ArrayList();
        list.Add(RoleData.m_iRoleId);
        list.Add(LegionData.Info.iId);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_DISBANDLEGION, list, true, false);
    }

    /// <summary>
    /// Loads the legion's saved settings into the local fields; if iJoinLv matches no m_LvArr
    /// entry, the previous join level index and value remain.
    /// </summary>
    public void InitSettingCon()
    {
        ChangeType(LegionData.Info.bType);
        m_iIcon = LegionData.Info.iIcon;
        ChangeIcon(m_iIcon);
        for (int i = 0; i < m_LvArr.Length; i++)
        {
            if (m_LvArr[i] == LegionData.Info.iJoinLv)
            {
                ChangeJoinLv(i);
            }
        }
    }

    void OnChangeTypeBtn(GameObject obj)
    {
        // Changes only the local flag; nothing reaches the server until confirm.
        m_bJoinType = !m_bJoinType;
        ChangeType(m_bJoinType);
    }

    void ChangeType(bool bType)
    {
        m_bJoinType = bType;
        m_JoinTypeTxt.text = m_bJoinType ? ConfigData.GetStaticText("80138") : ConfigData.GetStaticText("80139");
    }

    void OnChangeJoinLvBtn(GameObject obj)
    {
        int index = (int)EventTriggerListener.Get(obj).parameter;
        // Example: at index 3 (level 30), button 0 calls ChangeJoinLv(2) and shows 20; at index 0
        // it calls ChangeJoinLv(-1), which is ignored.
        ChangeJoinLv(index == 0 ? m_JoinLvIndex - 1 : m_JoinLvIndex + 1);
    }

    void ChangeJoinLv(int iIndex)
    {
        if (iIndex < 0 || iIndex > 9)
        {
            return;
        }
        m_JoinLvIndex = iIndex;
        m_iJoinLv = m_LvArr[iIndex];
        m_JoinLvTxt.text = m_LvArr[iIndex].ToString() + ConfigData.GetStaticText("80173");
    }
    /// <summary>
    /// Payload order: role id, legion id, icon, join level, join type.
    /// </summary>
    void OnConfirmSettingBtn()
    {
        ArrayList list = new ArrayList();
        list.Add(RoleData.m_iRoleId);
        list.Add(LegionData.Info.iId);
        list.Add(m_iIcon);
        list.Add(m_iJoinLv);
        list.Add(m_bJoinType);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_FIXLEGIONSET, list, true, false);
    }

    void OnReIconBtn()
    {

        m_SelectIconCon.SetActive(true);
    }

    /// <summary>
    /// Marks the picker cell whose m_iIndex matches and copies its sprite to the panel icon, so
    /// iIndex must be below m_IconList.Count.
    /// </summary>
    public void ChangeIcon(int iIndex)
    {
        m_iIcon = iIndex;
        for (int i = 0; i < m_IconList.Count; i++)
        {
            m_IconList[i].m_UseImg.gameObject.SetActive(m_IconList[i].m_iIndex == iIndex);
        }
        m_IconImg.sprite = m_IconList[iIndex].m_IconImg.sprite;
    }

    //点击任意节点关闭面板
    public void OnBackBtn(GameObject obj)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Locks the confirm button for a 60-tick countdown driven by SettingTime once per second.
    /// </summary>
    public void SettingCDTime()
    {
        m_SettingCDTime = 60;
        m_ConfirmBtn.interactable = false;
        // A delay of 0 runs the first tick at once, reading 59; the 60th tick reaches 0 and
        // unlocks the button.
        InvokeRepeating("SettingTime", 0, 1);
    }

    public void NoticeCDTime()
    {
        m_NoticeCDTime = 20;
        m_ChangeNoticeBtn.interactable = false;
        InvokeRepeating("NoticeTime", 0, 1);
    }

    int m_SettingCDTime = 0;
    void SettingTime()
    {
        m_SettingCDTime--;
        // The label follows the count only while the settings sub-panel is open; the countdown
        // runs regardless and the final step restores the label either way.
        if (m_PanelArr[3].gameObject.activeSelf)
        {
            m_ConfirmBtnTxt.text = string.Format(ConfigData.GetStaticText("80136"), m_SettingCDTime);
        }
        // Ends only on exactly 0; the counter only goes down, so it has to start above zero.
        if (m_SettingCDTime == 0)
        {
            CancelInvoke("SettingTime");

            m_ConfirmBtn.interactable = true;
            m_ConfirmBtnTxt.text = ConfigData.GetStaticText("80137");

        }
    }

    int m_NoticeCDTime = 0;
    void NoticeTime()
    {
        m_NoticeCDTime--;
        if (m_PanelArr[0].gameObject.activeSelf)
        {
            m_ChangeNoticeBtnTxt.text = string.Format(ConfigData.GetStaticText("80134"), m_NoticeCDTime);
        }
        if (m_NoticeCDTime == 0)
        {
            CancelInvoke("NoticeTime");

            m_ChangeNoticeBtn.interactable = true;
            m_ChangeNoticeBtnTxt.text = ConfigData.GetStaticText("80135");
        }
    }
}
