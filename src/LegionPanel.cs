/*
 * Runs the legion screen as a singleton panel. ShowPanel takes a LegionInfo, fills the header
 * through Legion_MainCon, and member and visit rows are rebuilt from
 * LegionData.m_LegionPlayerList. Four action buttons open the visit list, request legion quests,
 * open the shop or show a message. Their highlight is handled apart from the click handling.
 * Auto-visit and quest requests go to the server through CommonCommand.ExecuteShort, and
 * ShowAutoVisitAward fills the award popup with two counts. Awake must run before f_instance is
 * usable, and it deactivates the object, so in this code the panel appears through ShowPanel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using GameLogic;
using GameLogic.Load;
using DG.Tweening;
using Assets.Code.Load;
using Assets.Code.UI.Common;

public class LegionPanel : MonoBehaviour
{
    public Image MainPanel;
    public Image GetAward;
    public GameObject m_BackBtn;
    public GameObject m_ExitBtn;
    public Text m_TokenTxt;
    public Text m_NoticeTitleTxt;
    public Text m_VisitTitleTxt;
    public Text m_NoticeTxt;
    public Image[] m_BtnArr;
    public Text[] m_BtnTxtArr;
    public GameObject[] m_PanelArr;
    public Transform m_CommonView;
    public UGUIList m_UMemberList;
    public Transform m_MainConParent;
    public Legion_MainCon m_MainCon;
    public GameObject m_VisitCon;
    public GameObject m_VisitMask;
    public UGUIList m_UVisitList;
    public Button m_AutoVisitBtn;
    public Text m_AutoVisitBtnTxt;
    public Text[] m_DesTxtArr;
    public Text m_VistTipsTxt;
    public Text m_VisitCountTxt;
    public bool IsInitLegionInfo = false;
    public bool IsChangeVisitList = false;
    public bool IsChangeMemberMgrList = false;
    public bool IsChangeLegionSetting = false;
    public bool IsExitLegion = false;
    public bool IsChangeSetting = false;
    public bool IsJoinLegionTips = false;
    public Text m_CloseTipsTxt;
    public Text m_AwardItem1Txt;
    public Text m_AwardItem2Txt;
    public Text m_AwardConfirmeBtn;
    public GameObject m_AwardCon;
    public GameObject m_AwardConfirmBtn;
    public Text m_AwardValueTxt1;
    public Text m_AwardValueTxt2;
    /// <summary>
    /// Row mode pushed to every member row by ShowMemberListFunType; ShowPanel reapplies the stored
    /// value, so the last mode chosen is kept across reopening.
    /// </summary>
    public int m_FunType = 1;//1 成员列表 3 拜访列表
    private Vector3 m_Pos1 = new Vector3(-132, -102, 0);
    private Vector3 m_Pos2 = new Vector3(-132, -39, 0);
    /// <summary>
    /// These lists mirror the UGUIList rows built from LegionData.m_LegionPlayerList in the same
    /// order, so a row's position matches the player's index in that list.
    /// </summary>
    public List<MemberItem> m_MemberList = new List<MemberItem>();
    public List<MemberItem> m_VisttList = new List<MemberItem>();
    /// <summary>
    /// Scratch reference reused by ReMemberList and ReVisitList while appending rows; it means
    /// nothing between calls.
    /// </summary>
    private MemberItem item;

    /// <summary>
    /// Set only in Awake, so f_instance returns null until this component has woken once.
    /// </summary>
    private static LegionPanel _inst = null;
    public static LegionPanel f_instance
    {
        get
        {
            return _inst;
        }
    }

    private void Awake()
    {
        _inst = this;
        // Deactivating here keeps the panel hidden at load; the token refresh in OnEnable then
        // runs when ShowPanel activates it.
        gameObject.SetActive(false);
        m_NoticeTitleTxt.text = ConfigData.GetStaticText("80012");
        m_VisitTitleTxt.text = ConfigData.GetStaticText("80017");
        EventTriggerListener.Get(m_BackBtn).onClick = OnBack;
        EventTriggerListener.Get(m_ExitBtn).onClick = OnExit;
        EventTriggerListener.Get(m_VisitMask).onClick = OnCloseVisti;
        EventTriggerListener.Get(m_AwardConfirmBtn).onClick = OnCloseAwardCon;
        m_AutoVisitBtn.onClick.AddListener(OnAutoVisit);
        // Each action button carries its array index as the listener parameter, which OnSelectBtn
        // casts back to int to pick the action.
        EventTriggerListener listener;
        for (int i = 0; i < m_BtnArr.Length; i++)
        {
            listener = EventTriggerListener.Get(m_BtnArr[i].gameObject);
            listener.parameter = i;
            listener.onClick = OnSelectBtn;
        }
        // The header is created from a prefab under m_MainConParent, so m_MainCon is only valid
        // after Awake.
        m_MainCon = CSPrefabMgr.f_instance.CreateUIGameObject("Legion_MainCon", Vector3.zero, m_MainConParent).GetComponent<Legion_MainCon>();
        m_BtnTxtArr[0].text = ConfigData.GetStaticText("80145");
        m_BtnTxtArr[1].text = ConfigData.GetStaticText("80146");
        m_BtnTxtArr[2].text = ConfigData.GetStaticText("80027");
        m_BtnTxtArr[3].text = ConfigData.GetStaticText("80147");
        m_AutoVisitBtnTxt.text = ConfigData.GetStaticText("80165");
        m_DesTxtArr[0].text = ConfigData.GetStaticText("80013");
        m_DesTxtArr[1].text = ConfigData.GetStaticText("80014");
        m_DesTxtArr[2].text = ConfigData.GetStaticText("80015");
        m_VistTipsTxt.text = ConfigData.GetStaticText("80017");
        m_CloseTipsTxt.text = ConfigData.GetStaticText("80097");
        m_AwardItem1Txt.text = ConfigData.GetStaticText("80151");
        m_AwardItem2Txt.text = ConfigData.GetStaticText("80152");
        m_AwardConfirmeBtn.text = ConfigData.GetStaticText("30021");

        MainPanel.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/quwangjidi");
        GetAward.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/huodejiangli");
    }

    void OnEnable()
    {
        // OnEnable fires on every activation, so the family token count is read again each time
        // the panel reappears.
        if (gameObject.activeSelf)
        {
            m_TokenTxt.text = RoleResData.GetCount(ResType.FAMILY_TOKEN).ToString();
        }
    }

    /// <summary>
    /// 显示公会系信息
    /// </summary>
    public void ShowPanel(LegionInfo info)
    {
        // The panel is activated and recorded as opened with CSUISkipMgr before its contents are
        // filled. ChangeBtnState(-1) then resets every action button to the unselected sprite,
        // because no index equals -1.
        gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
        m_MainCon.gameObject.SetActive(true);
        ChangeBtnState(-1);
        ShowMemberListFunType(m_FunType);
        // The shared view is moved to m_Pos1 every time the panel opens.
        m_CommonView.localPosition = m_Pos1;
        m_CommonView.gameObject.SetActive(true);
        m_MainCon.ShowInfo(info);
        // A non-empty legion notice is shown as it is; an empty one falls back to a configured
        // static text.
        if (info.sNotice != string.Empty)
        {
            m_NoticeTxt.text = info.sNotice;
        }
        else
        { 
            m_NoticeTxt.text = ConfigData.GetStaticText("80144");
        }
    }

    /// <summary>
    /// 刷新成员列表
    /// </summary>
    public void ReMemberList()
    {
        // Both the tracking list and the UI list are cleared first, otherwise rows from an earlier
        // call would remain beside the new ones.
        m_MemberList.Clear();
        m_UMemberList.Clear();
        for (int i = 0; i < LegionData.m_LegionPlayerList.Count; i++)
        {
            item = m_UMemberList.Append().GetComponent<MemberItem>();
            item.PlayerInfo = LegionData.m_LegionPlayerList[i];
            item.ShowFunType(1);
            m_MemberList.Add(item);
        }
        // Manager-button visibility depends on the player's rank, which can change along with the
        // member list.
        ReMgrBtnState();
    }

    /// <summary>
    /// 刷新拜访列表
    /// </summary>
    public void ReVisitList()
    {
        m_VisttList.Clear();
        m_UVisitList.Clear();
        // Shows remaining visits against the per-level VisitCount from LegionBasic; int.Parse
        // throws if that config value is not an integer.
        m_VisitCountTxt.text = string.Format(ConfigData.GetStaticText("80018"), LegionData.m_SurVisitCount, int.Parse(ConfigData.GetValue("LegionBasic", LegionData.Info.iLevel.ToString(), "VisitCount")));//公会拜访使用情况
        for (int i = 0; i < LegionData.m_LegionPlayerList.Count; i++)
        {
            item = m_UVisitList.Append().GetComponent<MemberItem>();
            item.PlayerInfo = LegionData.m_LegionPlayerList[i];
            item.ShowFunType(3);
            // m_iIndex records the row's position in LegionData.m_LegionPlayerList.
            item.m_iIndex = i;
            // The first flag is false for every row once no visits remain; the other three come
            // from each player's visit and claim state.
            item.InitVisttOrGet(LegionData.m_SurVisitCount > 0, item.GetPlayerInfo.bIsVisit, item.GetPlayerInfo.bBeVisit, item.GetPlayerInfo.bIsGet);
            m_VisttList.Add(item);
        }
        ChangeAutoVisitBtn();
    }

    public void ChangeAutoVisitBtn()
    {
        // Enables the button as soon as one row can be visited, is not the local player and visits
        // remain. With no rows, or zero remaining visits, nothing matches and the button is
        // disabled. Example: rows [self, visitable other] with 2 visits left enables it.
        for (int i = 0; i < m_VisttList.Count; i++)
        {
            if (m_VisttList[i].m_bCanVisit && m_VisttList[i].GetPlayerInfo.iPlayerId != RoleData.m_iRoleId && LegionData.m_SurVisitCount > 0)
            {
                m_AutoVisitBtn.interactable = true;
                return;
            }
        }
        m_AutoVisitBtn.interactable = false;
    }

    /// <summary>
    /// 刷新当前拜访使用情况
    /// </summary>
    public void ReCurVisitCount()
    {
        m_VisitCountTxt.text = string.Format(ConfigData.GetStaticText("80018"), LegionData.m_SurVisitCount, int.Parse(ConfigData.GetValue("LegionBasic", LegionData.Info.iLevel.ToString(), "VisitCount")));//公会拜访使用情况
    }

    /// <summary>
    /// 刷新管理按钮显示状态
    /// </summary>
    public void ReMgrBtnState()
    {
        m_MainCon.m_MgrBtn.gameObject.SetActive(LegionData.m_PlayerRank == 1 || LegionData.m_PlayerRank == 2);//当前玩家为神官或引导者则显示
        // Indexes the fifth button of LegionMgrPanel, so that panel's instance must exist with at
        // least five buttons.
        LegionMgrPanel.f_instance.m_BtnArr[4].gameObject.SetActive(LegionData.m_PlayerRank == 1);//当前玩家为神官显示解散公会按钮
    }

    private void OnCloseVisti(GameObject obj)
    {
        // Closing the visit popup also clears the highlight that case 0 of OnSelectBtn set.
        m_VisitCon.SetActive(false);
        ChangeBtnState(-1);
    }

    private void OnCloseAwardCon(GameObject obj)
    {
        m_AwardCon.SetActive(false);
    }

    public void OnBack(GameObject obj)
    {
        CSUISkipMgr.f_instance.ToLastUIState();
    }

    public void OnExit(GameObject obj)
    {
        CSUISkipMgr.f_instance.ResetUIState(MainScenePanel.GetInst().m_heroPanelState);
    }

    /// <summary>
    /// 点击了操作按钮
    /// </summary>
    private void OnSelectBtn(GameObject obj)
    {
        // The parameter is the button index stored in Awake.
        int iIndex = (int)EventTriggerListener.Get(obj).parameter;
        switch (iIndex)
        {
            case 0://拜访
                m_VisitCon.SetActive(true);
                ReVisitList();
                break;
            case 1://公会任务
                // A negative TaskCount for the legion's level shows a message and returns before
                // any request or ChangeBtnState call.
                if (int.Parse(ConfigData.GetValue("LegionBasic", LegionData.Info.iLevel.ToString(), "TaskCount")) < 0)
                {
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80148"), null, eMsgType.MB_OK, 100, null, String.Empty, string.Empty, true, "white", 30);
                    return;
                }
                GetLegionQuest();
                break;
            case 2://公会商店
                CSUISkipMgr.f_instance.BeginSaveUIState();
                ShopPanel.GetInst().ShowPanel(4);
                break;
            case 3://公会战
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("70017"), null, eMsgType.MB_OK, 100, null, String.Empty, string.Empty, true, "white", 30);
                break;
            default:
                break;
        }
        // Only index 0 changes highlights here; indices 1 to 3 return early inside ChangeBtnState.
        ChangeBtnState(iIndex);
    }

    /// <summary>
    /// 改变操作按钮显示状态
    /// </summary>
    public void ChangeBtnState(int iIndex)
    {
        // Buttons 1 to 3 leave the current highlight untouched. Any other index, including -1,
        // repaints all buttons. Example: 0 highlights button 0 and resets the rest.
        if (iIndex == 3 || iIndex == 2 || iIndex == 1)
        {
            return;
        }

        for (int i = 0; i < m_BtnArr.Length; i++)
        {
            m_BtnArr[i].sprite = CSLoadAtlas.f_instance.LoadSprite(i == iIndex ? "BattleUI/tongyonganniu04" : "common/tongyonganniu01");
        }
    }

    /// <summary>
    /// 显示隐藏对应面板
    /// </summary>
    public void ShowPanelCon(int iIndex)
    {
        // Exactly one panel is active when iIndex is in range; an out-of-range index hides them
        // all.
        for (int i = 0; i < m_PanelArr.Length; i++)
        {
            m_PanelArr[i].SetActive(i == iIndex);
        }
    }

    public void ShowMemberListFunType(int iType)//刷新玩家栏功能面板
    {
        m_FunType = iType;
        for (int i = 0; i < m_MemberList.Count; i++)
        {
            m_MemberList[i].ShowFunType(m_FunType);
        }
    }

    public Sprite GetIcon(int iIcon)
    {
        // The SpriteName for the title id is looked up twice; an empty value yields null with no
        // sprite load.
        if (ConfigData.GetValue("PlayerTitle_Common").GetValue(iIcon.ToString(), "SpriteName") != string.Empty)
        {
            return CSLoadAtlas.f_instance.LoadSprite(ConfigData.GetValue("PlayerTitle_Common").GetValue(iIcon.ToString(), "SpriteName"));
        }
        return null;
    }

    public void GetLegionQuest()
    {
        // The quest request carries only the local role id.
        ArrayList list = new ArrayList(){RoleData.m_iRoleId};
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_GETQUEST, list, true, false);
    }

    public void OnAutoVisit()
    {
        // Fewer than two members leaves nobody besides the player to visit, so a message is shown
        // and nothing is sent.
        if (LegionData.m_LegionPlayerList.Count < 2)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80149"), null, eMsgType.MB_OK, 100, null, String.Empty, string.Empty, true, "white", 30);
            return;
        }
        if (LegionData.m_SurVisitCount > 0)
        {
            // The auto-visit request sends the role id followed by the legion id.
            ArrayList list = new ArrayList() { RoleData.m_iRoleId ,LegionData.Info.iId };
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_AUTOVISIT, list, true, false);
        }
        else
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80150"), null, eMsgType.MB_OK, 100, null, String.Empty, string.Empty, true, "white", 30);
        }
    }
    
    /// <summary>
    /// Opens the award popup with two counts; for example (5, 3) shows "x 5" and "x 3". The popup
    /// stays open until the confirm button runs OnCloseAwardCon.
    /// </summary>
    public void ShowAutoVisitAward(int iActiveNum, int iPhysicalNum)
    {
        m_AwardCon.SetActive(true);
        m_AwardValueTxt1.text = "x " + iActiveNum;
        m_AwardValueTxt2.text = "x " + iPhysicalNum;
    }
}
