/*
 * Holds the parts of the legion screen: a quest row that sets itself up from a LegionQuest and
 * config data, the legion header, the member management view and the task container. While
 * unfinished, a quest row can link to the quest's content. Once done it claims the award and then
 * asks LegionPanel for fresh quests. The member view rebuilds its rows from
 * LegionData.m_LegionPlayerList and keeps its sort view across rebuilds. It also sends rank
 * changes for the player last opened in its detail popup. Texts and limits come from ConfigData
 * tables keyed by ids and legion level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Assets.Code.UI.Common;

/// <summary>
/// One row of the legion quest list; assigning Info fills every widget and caches the award data
/// that OnFunBtn later claims.
/// </summary>
class LegionTaskItem : MonoBehaviour
{
    public Image m_IconImg;
    public Image m_FarmeImg;
    public Text m_TaskNameTxt;
    public Text m_TaskDesTxt;
    public Text m_AwardTxt;
    public Image[] m_GoldImgArr;
    public Text[] m_ValueTxtArr;
    public Image[] m_ItemImgArr;
    public Image[] m_FarmeImgArr;
    public Text m_SpeedTxt;
    public Button m_FunBtn;
    public Image m_FunBtnImg;
    public Text m_FunBtnTxt;
    public AwardData m_AwardData;

    private LegionQuest info;
    /// <summary>
    /// Replaced on each Info assignment with the LegionQuest_Common row for the quest id.
    /// </summary>
    private ConfigRow cfgRow = new ConfigRow();

    public LegionQuest Info
    {
        set 
        { 
            // The setter stores LinkId, LinkArg and Value from config into info, which OnFunBtn
            // reads afterwards; int.Parse throws if any of them is not an integer.
            info = value;
            cfgRow = ConfigData.GetValue("LegionQuest_Common", info.iId.ToString());
            info.iLinkId = int.Parse(cfgRow.GetValue("LinkId"));
            info.iLinkArg = int.Parse(cfgRow.GetValue("LinkArg"));
            info.iMaxValue = int.Parse(cfgRow.GetValue("Value"));
            m_IconImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(cfgRow.GetValue("Icon"));
            m_TaskNameTxt.text = cfgRow.GetValue("QuestName");
            m_TaskDesTxt.text = cfgRow.GetValue("QuestDesc");
            // State 0 is an unfinished quest: the button appears only when the quest links to
            // content, and the progress text formats iValue and iMaxValue with a configured
            // pattern.
            if (info.iState == 0)
            {
                if (info.iLinkId > 0)
                {
                    m_FunBtn.gameObject.SetActive(true);
                    m_FunBtnTxt.text = ConfigData.GetStaticText("60201");//副本任务未完成
                }
                else
                { 
                    m_FunBtn.gameObject.SetActive(false);
                }
                m_FunBtnImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");
                m_SpeedTxt.text = String.Format(ConfigData.GetStaticText("80153"), info.iValue, info.iMaxValue);
                m_SpeedTxt.gameObject.SetActive(true);
                // Any second child under the button is destroyed, so a row in the unfinished state
                // keeps only its first child; Destroy takes effect at the end of the frame.
                if (m_FunBtn.transform.childCount > 1)
                {
                    Destroy(m_FunBtn.transform.GetChild(1).gameObject);
                }
            }
            else
            {
                m_SpeedTxt.gameObject.SetActive(false);
                m_FunBtn.gameObject.SetActive(true);
                m_FunBtnTxt.text = ConfigData.GetStaticText("60200");//副本任务已完成
                // Completed quests get a guide effect on the button, and the button is always shown.
                SCR_GuideUIEffect.ShowGuide(m_FunBtn.gameObject,true,false,GuideType.eGT_Box);
            }
            // Up to two award slots are filled, resources from m_ResDic first and then items from
            // m_ItemDic, and the setter returns once both are used. Example: one resource and
            // three items fill slot 0 with the resource and slot 1 with the first item. Resource
            // slots hide the item frame and item slots hide the resource image, so each slot shows
            // one kind.
            m_AwardData = new AwardData(cfgRow.GetValue("AwardID"), false);
            int i = 0;
            foreach (KeyValuePair<int, int> item in m_AwardData.m_ResDic)
            {
                m_ValueTxtArr[i].gameObject.SetActive(true);
                m_ValueTxtArr[i].text = "x" + item.Value;
                m_GoldImgArr[i].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(RoleResData.GetIcon((ResType)item.Key));
                m_GoldImgArr[i].gameObject.SetActive(true);
                m_FarmeImgArr[i].gameObject.SetActive(false);
                i++;
                if (i == 2)
                {
                    return;
                }
            }
            // Reached only when fewer than two resources exist; i then points at the first free
            // slot.
            if (i < 2)
            {
                foreach (KeyValuePair<int, KeyValuePair<int, int>> item in m_AwardData.m_ItemDic)
                {
                    m_ValueTxtArr[i].gameObject.SetActive(true);
                    m_ValueTxtArr[i].text = "x" + item.Value.Value;
                    ItemInfo cItem = ItemData.GetLocalItemInfo(item.Value.Key);
                    m_ItemImgArr[i].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(cItem.sIcon);
                    m_FarmeImgArr[i].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(cItem.sIconBg);
                    m_FarmeImgArr[i].gameObject.SetActive(true);
                    m_GoldImgArr[i].gameObject.SetActive(false);
                    i++;
                    if (i == 2)
                    {
                        return;
                    }
                }
            }
        }
    }

    private void Awake()
    {
        m_FunBtn.onClick.AddListener(OnFunBtn);
        m_AwardTxt.text = ConfigData.GetStaticText("60202");
    }

    public void OnFunBtn()
    {
        AudioHelper.GetInst().PlayEffect(EFFSOUND_TYPE.UI_ENTER);
       
        // State 0 goes to the quest's content; any other state claims the award.
        if (info.iState == 0)
        {
            //前往执行
            if (info.iLinkId == 1 || info.iLinkId == 2)
            {
                // Link types 1 and 2 look up the city named by LinkArg, then that city's zone,
                // then the zone's minimum level. A role below that level gets a message and no
                // navigation.
                int iZoneId = int.Parse(ConfigData.GetValue("City_Common", info.iLinkArg.ToString(), "ZoneId"));
                int iMinLv = int.Parse(ConfigData.GetValue("State_Common", iZoneId.ToString(), "LvLimit"));
                if (iMinLv > RoleData.RoleLv)
                {
                    string message = string.Format(ConfigData.GetStaticText("30029"), iMinLv);
                    MsgBoxPanel.GetInst().ShowInfo(message, null, eMsgType.MB_OK, 100, null, String.Empty, string.Empty, true, "white", 30);
                    return;
                }
            }
            // The quest panel is recorded as closed with the skip manager while still active, then
            // hidden before QuestLink.DoLink runs.
            CSUISkipMgr.f_instance.BeginSaveUIState();
            CSUISkipMgr.f_instance.RecordClosedUI(QuestPanel.GetInst().gameObject);
            QuestPanel.GetInst().gameObject.SetActive(false);
            QuestLink.DoLink(info.iLinkId, info.iLinkArg);
        }
        else
        { 
            //领取奖励 并且刷新
            QuestPanel.GetInst().ShowQuestAward(m_AwardData.m_ID);
            // The claim request sends role id and quest id. Then the quest panel's legion-quest
            // flag is set and a new quest list is requested through LegionPanel.
            ArrayList list = new ArrayList() { RoleData.m_iRoleId,info.iId};
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_QUEST_AWARD, list, true, false);
            QuestPanel.GetInst().m_bIsChangeLegionQuest = true;
            LegionPanel.f_instance.GetLegionQuest();
        }
    }
}
/// <summary>
/// Legion header showing identity, size, activity progress and the management button, whose
/// visibility LegionPanel.ReMgrBtnState sets.
/// </summary>
public class Legion_MainCon : MonoBehaviour 
{
    public Image m_IconImg;
    public Image m_FarmeImg;
    public Text m_NameTxt;
    public Text m_IdTxt;
    public Text m_LevelTxt;
    public Text m_CountTxt;
    public Image m_ExpBarImg;
    public Text m_ExpValueTxt;
    public Button m_MgrBtn;
    public Text m_MgrBtnTxt;
    public Text[] m_DesTxtArr;

    private void Awake()
    {
        m_MgrBtn.onClick.AddListener(OnMgrBtn);
        m_MgrBtnTxt.text = ConfigData.GetStaticText("80154");
        m_DesTxtArr[0].text = ConfigData.GetStaticText("80013");
        m_DesTxtArr[1].text = ConfigData.GetStaticText("80014");
        m_DesTxtArr[2].text = ConfigData.GetStaticText("80015");
        m_DesTxtArr[3].text = ConfigData.GetStaticText("80016");
    }

    public void ShowInfo(LegionInfo info)
    {
        gameObject.SetActive(true);
        // The icon sprite is copied from NoLegionPanel's icon list at info.iIcon, so that panel
        // must exist and the index must be in range.
        m_IconImg.sprite = NoLegionPanel.f_instance.m_IconList[info.iIcon].m_IconImg.sprite;
        m_NameTxt.text = info.sName;
        m_IdTxt.text = ConfigData.GetStaticText("80002") + info.iId;
        m_LevelTxt.text = string.Format(ConfigData.GetStaticText("80004"), info.iLevel);
        m_CountTxt.text = string.Format(ConfigData.GetStaticText("80005"), info.iPlayerNumber,ConfigData.GetValue("LegionBasic",info.iLevel.ToString(),"PlayerCountLimit"));
        // Progress targets the next level's ActivatyLimit, capped at the level 5 row: level 3
        // reads row 4, and levels 5 and above read row 5.
        m_ExpValueTxt.text = info.iActive + "/" + ConfigData.GetValue("LegionBasic", info.iLevel < 5 ? (info.iLevel + 1).ToString() : "5", "ActivatyLimit");
        // Zero activity gives an empty bar; otherwise the fill is activity divided by that limit,
        // e.g. 150 of 300 gives 0.5.
        m_ExpBarImg.fillAmount = info.iActive == 0 ? 0 : (float)info.iActive / (float)int.Parse(ConfigData.GetValue("LegionBasic", info.iLevel < 5 ? (info.iLevel + 1).ToString() : "5", "ActivatyLimit"));
    }

    public void OnMgrBtn()
    { 
        LegionMgrPanel.f_instance.ShowPanel();
    }
}
/// <summary>
/// Member management view: a list of member rows, two sort buttons and a detail popup with rank
/// actions for the selected member.
/// </summary>
public class Legion_MemberCon : MonoBehaviour 
{
    public Text m_Valuetxt;
    public Text[] m_DesTxtArr;
    public Text m_FunTxt;
    public UGUIList m_UList;
    public Image[] m_BtnArr;
    public Text m_LastTimeBtnTxt;
    public Text m_WeekActiceBtnTxt;
    public List<MemberItem> m_MemberList = new List<MemberItem>();
    public GameObject m_MemberInfoCon;
    public GameObject m_InfoCloseBtn;
    public Image m_IconImg;
    public Image m_FarmeImg;
    public Text m_NameTxt;
    public Text m_ActiveTxt;
    public Text m_LastTimeTxt;
    public Text m_LvTxt;
    public Text m_RankTxt;
    public GameObject[] m_MgrBtnArr;
    public Text m_MgrBtn1Txt;
    public Text m_MgrBtn2Txt;
    public Text m_MgrBtn3Txt;
    /// <summary>
    /// item is scratch while rebuilding rows. player is set by OnMemberInfo and read by OnMgrBtn
    /// and RankMsg, so a rank action needs a member opened first.
    /// </summary>
    private MemberItem item;
    private LegionPlayer player;
    /// <summary>
    /// Last sort index chosen, reapplied when ShowMemberCon is called with bChange set.
    /// </summary>
    private int iLastChangeState;

    private void Awake()
    {
        EventTriggerListener listener;
        for (int i = 0; i < m_BtnArr.Length; i++)
        {
            listener = EventTriggerListener.Get(m_BtnArr[i].gameObject);
            listener.parameter = i;
            listener.onClick = OnSelectBtn;
        }
        for (int i = 0; i < m_MgrBtnArr.Length; i++)
        {
            listener = EventTriggerListener.Get(m_MgrBtnArr[i].gameObject);
            // So the first manager button sends 1, the second 2 and the third 3.
            listener.parameter = i + 1;     //添加一位用于区分操作类型
            listener.onClick = OnMgrBtn;
        }
        EventTriggerListener.Get(m_InfoCloseBtn).onClick = OnCloseMemberCon;
        m_LastTimeBtnTxt.text = ConfigData.GetStaticText("80155");
        m_WeekActiceBtnTxt.text = ConfigData.GetStaticText("80156");
        m_DesTxtArr[0].text = ConfigData.GetStaticText("80013");
        m_DesTxtArr[1].text = ConfigData.GetStaticText("80014");
        m_DesTxtArr[2].text = ConfigData.GetStaticText("80015");
        m_MgrBtn1Txt.text = ConfigData.GetStaticText("80161");//移除成员
        m_MgrBtn3Txt.text = ConfigData.GetStaticText("80164");//转让神官
        m_FunTxt.text = ConfigData.GetStaticText("80155");
    }

    /// <summary>
    /// 显示成员栏
    /// </summary>
    /// <param name="bChange">是否因为改变而显示</param>
    public void ShowMemberCon(bool bChange = false)
    {
        m_MemberInfoCon.SetActive(false);
        // Only rank 1 can use the first two manager buttons; this call leaves the third as it is.
        m_MgrBtnArr[0].GetComponent<Button>().interactable = LegionData.m_PlayerRank == 1;
        m_MgrBtnArr[1].GetComponent<Button>().interactable = LegionData.m_PlayerRank == 1;
        m_MemberList.Clear();
        m_UList.Clear();
        for (int i = 0; i < LegionData.m_LegionPlayerList.Count; i++)
        {
            item = m_UList.Append().GetComponent<MemberItem>();
            item.PlayerInfo = LegionData.m_LegionPlayerList[i];
            item.m_iIndex = i;
            item.ShowFunType(2);
            // A detail button is added only for other players, and only when the viewer's rank is
            // below 3 and the target's rank number is higher. Example: a rank 2 viewer gets
            // buttons on rank 3 rows but not on rank 1 or 2 rows.
            if (item.GetPlayerInfo.iPlayerId != RoleData.m_iRoleId && LegionData.m_PlayerRank < 3 && item.GetPlayerInfo.iRank > LegionData.m_PlayerRank)
            {
                item.InitMemberInfoBtn();
            }
            m_MemberList.Add(item);
        }
        m_Valuetxt.text = string.Format(ConfigData.GetStaticText("80005"), LegionData.m_LegionPlayerList.Count, ConfigData.GetValue("LegionBasic", LegionData.Info.iLevel.ToString(), "PlayerCountLimit"));
        // A rebuild with bChange keeps the previous sort view; a fresh open resets to view 0.
        ChangeState(bChange ? iLastChangeState : 0);
    }

    private void OnSelectBtn(GameObject obj)
    {
        int iIndex = (int)EventTriggerListener.Get(obj).parameter;
        // Index 0 picks one static text for the label and any other index picks the second.
        m_FunTxt.text =  ConfigData.GetStaticText(iIndex == 0 ? "80155" : "80156");
        ChangeState(iIndex);
    }

    /// <summary>
    /// 开除或者任命按钮
    /// </summary>
    /// <param name="obj"></param>
    private void OnMgrBtn(GameObject obj)
    {
        int iIndex = (int)EventTriggerListener.Get(obj).parameter;
        // The second button on a rank 2 member sends type 4, the deputy's dismissal, in place of
        // type 2.
        if (player.iRank == 2 && iIndex == 2)
        {
            RankMsg(4);//权力转让
        }
        else
        {
            RankMsg(iIndex);
        }
    }

    private void RankMsg(int iRankType)
    {
        // The request names the acting role, the target's legion, the target player and the
        // operation type.
        ArrayList list = new ArrayList() { RoleData.m_iRoleId, player.iLegionId, player.iPlayerId, iRankType };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_CHANGEPLAYERRANK, list, true, false);
    }

    public void ChangeState(int iIndex)
    {
        // Stored first so ShowMemberCon(true) can restore this view after a rebuild.
        iLastChangeState = iIndex;
        for (int i = 0; i < m_MemberList.Count; i++)
        {
            // View 0 sets rows to fun type 2 and any other view to type 1; the matching sort
            // button gets the highlight sprite.
            m_MemberList[i].ShowFunType(iIndex == 0 ? 2: 1);
        }
        for (int i = 0; i < m_BtnArr.Length; i++)
        {
            m_BtnArr[i].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(i == iIndex ? "BattleUI/tongyonganniu04" : "common/tongyonganniu01");
        }
    }

    public void OnMemberInfo(int iIndex)
    {
        // iIndex is used for both LegionData.m_LegionPlayerList and m_MemberList, which
        // ShowMemberCon built in the same order. The two line up while neither has been rebuilt
        // from a different player list.
        player = LegionData.m_LegionPlayerList[iIndex];
        // The second manager button's label depends on whether the target is rank 2, which matches
        // OnMgrBtn's switch to type 4.
        m_MgrBtn2Txt.text = ConfigData.GetStaticText(player.iRank == 2 ? "80162" : "80163");
        m_NameTxt.text = player.sName;
        m_IconImg.sprite = LegionPanel.f_instance.GetIcon(player.iIcon);
        m_ActiveTxt.text = ConfigData.GetStaticText("80157") + player.iActive;
        m_LastTimeTxt.text = ConfigData.GetStaticText("80155") + m_MemberList[iIndex].TransTime(player.iLastTime);
        m_LvTxt.text = player.iLevel.ToString();
        m_RankTxt.text = GetRank(player.iRank);
        m_MemberInfoCon.SetActive(true);
    }

    /// <summary>
    /// Ranks 1 to 3 map to static text keys; any other rank leaves the key as string.Empty.
    /// </summary>
    private string GetRank(int iRank)
    {
        string txt = string.Empty;
        switch (iRank)
        { 
            case 1:txt = "80158";//神官
                break;
            case 2:txt = "80159";//引导者
                break;
            case 3:txt = "80160";//信徒
                break;
            default:
                break;
        }
        return ConfigData.GetStaticText(txt);
    }

    private void OnCloseMemberCon(GameObject obj)
    {
        m_MemberInfoCon.SetActive(false);
    }    
}

/// <summary>
/// Task container; in this code Awake sets its description label from static text.
/// </summary>
public class Legion_TaskCon : MonoBehaviour
{
    public Text m_DesTxt;
    public Text m_TaskCountTxt;
    public GameObject[] m_BtnArr;
    public GameObject m_FinishTips;
    public UGUIList m_UList;

    private void Awake()
    {
        m_DesTxt.text = ConfigData.GetStaticText("80020");
    }
}
