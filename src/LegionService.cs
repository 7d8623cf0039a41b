/*
 * Decodes legion messages from the server and applies them to the client. ProcessMessage reads a
 * one-byte subtype, then reads that subtype's fields from the buffer in a fixed order. It stores
 * them in the static LegionData and RoleData and updates the legion, member-management, role-info,
 * quest and message-box panels. Requests are coordinated through flags on LegionPanel, QuestPanel
 * and LegionData: each flag is set before a request is sent and cleared when its reply is handled.
 * Many successful results end by calling GetLegionInfo(true), and its SYNC_LEGIONINFO reply then
 * sends a follow-up request for the member list or the legion list.
 */
using UnityEngine;
using System.Collections;
using Assets.Code.UI.Common;

internal class LegionService : IService
{
    #region Process One Message

    /// <summary>
    /// Subtype codes carried in the first byte of each legion message. Each case below must read
    /// exactly the fields the server writes for its code, in the same order, or the later reads in
    /// that message go out of step.
    /// </summary>
    private const int SYNC_REGIONPLAYERLIST = 1;
    private const int SYNC_JOINLEGIONRESULT = 2;
    private const int SYNC_GETAPPLYLEGION = 3;
    private const int SYNC_APPLYLEGIONVERIFICATION = 4;
    private const int SYNC_CHANGERANK = 5;
    private const int SYNC_DISBANDLEGION = 6;
    private const int SYNC_LEGIONLIST = 7;
    private const int SYNC_LEGIONINFO = 8;
    private const int SYNC_VISIT = 9;
    private const int SYNC_LEGIONQUEST = 10;
    private const int SYNC_ADDLEGION = 11;
    private const int SYNC_NORICERESULT = 12;
    private const int SYNC_LEGIONSETTINGRESULT = 13;
    private const int SYNC_LEGIONGETVISITAWARD = 14;
    private const int SYNC_AUTOVISITRESULT = 15;

    #endregion
    public override void ProcessMessage(ConnectBase conn, ByteBuffer data)
    {
        // Everything read after this byte depends on it; an unknown value matches no case, so the
        // rest of the buffer is left unread.
        int iTypeID = data.readByte();
        // Scratch values shared by several cases; each case assigns the ones it uses before
        // reading them.
        bool bResult = false;

        int iCount = 0;
        int iPosition = 0;

        int iJoinLegionResult = 0;
        int iChageRankResult = 0;

        int iTmpLv = 0;
        int iTmpActive = 0;

        LegionInfo nTmpInfo;
        LegionApply nTmpApply;
        
        switch (iTypeID)
        {
            case SYNC_REGIONPLAYERLIST:     //请求军团成员列表
                // The list is rebuilt from scratch so it holds only the latest snapshot; a count
                // of zero or less leaves it empty.
                LegionData.m_LegionPlayerList.Clear();

                iCount = data.readInt();
                for (iPosition = 0; iPosition < iCount; ++iPosition)
                {
                    LegionPlayer nPlayer = new LegionPlayer();
                    nPlayer.iPlayerId = data.readInt();
                    nPlayer.iLegionId = data.readInt();
                    nPlayer.iRank = data.readInt();
                    // Activity, gold and last time arrive as text and are parsed to long here.
                    // long.Parse throws FormatException on non-numeric text, which stops the
                    // message before the list is finished.
                    nPlayer.iActive = long.Parse(data.readUTF());
                    nPlayer.iGold = long.Parse(data.readUTF());
                    nPlayer.sName = data.readUTF();
                    nPlayer.iLevel = data.readInt();
                    nPlayer.iIcon = data.readInt();
                    nPlayer.bIsVisit= data.readBoolean();
                    nPlayer.sLastTime= data.readUTF();
                    nPlayer.bBeVisit = data.readBoolean();
                    nPlayer.bIsGet = data.readBoolean();
                    nPlayer.iLastTime = long.Parse(data.readUTF());

                    // Caches the current role's rank from its own entry; if the role is not in the
                    // list, m_PlayerRank keeps its previous value.
                    if (nPlayer.iPlayerId==RoleData.m_iRoleId)
                    {
                        LegionData.m_PlayerRank = nPlayer.iRank; 
                    }
                    
                    LegionData.m_LegionPlayerList.Add(nPlayer);
                }

                // Remaining visits are the VisitCount configured for the legion's current level
                // minus the int that follows the member records. Example: a VisitCount of 10 for
                // the level and a trailing 3 give m_SurVisitCount 7. LegionData.Info must already
                // hold the legion from an earlier SYNC_LEGIONINFO so that the level lookup
                // matches.
                iTmpLv = int.Parse(ConfigData.GetValue("LegionBasic", LegionData.Info.iLevel.ToString(), "VisitCount"));
                LegionData.m_SurVisitCount  = iTmpLv-data.readInt();

                // The member list is always redrawn. The visit list is redrawn when
                // IsChangeVisitList was set by an automatic visit. Otherwise, when
                // IsChangeMemberMgrList was set by an approval or rank change, the
                // member-management view is reopened once and that flag is cleared.
                LegionPanel.f_instance.ReMemberList();
                if (LegionPanel.f_instance.IsChangeVisitList)
                {
                    LegionPanel.f_instance.ReVisitList();
                } 
                else if(LegionPanel.f_instance.IsChangeMemberMgrList)
                {
                    LegionMgrPanel.f_instance.MemberCon.ShowMemberCon(true);
                    LegionPanel.f_instance.IsChangeMemberMgrList  = false;
                }
                
                break;
            case SYNC_JOINLEGIONRESULT:     //请求加入军团
                // Codes 0 to 3, 5 and 6 only show a text; 4 and 7 also lead to a fresh own-legion
                // request; any other code is ignored.
                iJoinLegionResult = data.readInt();
                switch (iJoinLegionResult)
                {
                    case 0:
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80271"), null, 2, 100, null);
                        break;
                    case 1:
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80272"), null, 2, 100, null);
                        break;
                    case 2:
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80273"), null, 2, 100, null);
                        break;
                    case 3:
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80274"), null, 2, 100, null);        
                        break;
                    case 4: //成功加入
                        // Calls CSUISkipMgr.ToLastUIState; SYNC_LEGIONLIST and SYNC_LEGIONINFO
                        // record the UI they close with the same manager.
                        CSUISkipMgr.f_instance.ToLastUIState();
                        // IsJoinLegionTips is consumed in SYNC_LEGIONINFO, which shows the joined
                        // text after LegionPanel.ShowPanel and then clears the flag.
                        LegionPanel.f_instance.IsJoinLegionTips = true;
                        GetLegionInfo(true);                        
                        break;
                    case 5:
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80275"), null, 2, 100, null);
                        break;
                    case 6:
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80276"), null, 2, 100, null);
                        break;
                    case 7:
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80277"), null, 2, 100, null);
                        NoLegionPanel.f_instance.OnBack(null);
                        GetLegionInfo(true);
                        break;
                    default:    //出错
                        break;
                }
                break;
            case SYNC_GETAPPLYLEGION:      //请求申请列表
                // Rebuilt the same way as the member list; each applicant record is id, legion id,
                // name, level and icon.
                LegionData.m_LegionApplyList.Clear();

                iCount = data.readInt();
                for (iPosition = 0; iPosition < iCount; ++iPosition)
                {
                    nTmpApply = new LegionApply();

                    nTmpApply.iId = data.readInt();
                    nTmpApply.iLegionId = data.readInt();
                    nTmpApply.sName = data.readUTF();
                    nTmpApply.iLevel = data.readInt();
                    nTmpApply.iIcon = data.readInt();

                    LegionData.m_LegionApplyList.Add(nTmpApply);
                }
                LegionMgrPanel.f_instance.ReJoinList();
                break;
            case SYNC_APPLYLEGIONVERIFICATION:  //请求加入申请处理
                bResult = data.readBoolean();

                if (bResult)
                {
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80278"), null, 2, 100, null);
                    // Makes the next member-list reply reopen the member-management view.
                    LegionPanel.f_instance.IsChangeMemberMgrList = true;
                    //刷新成员列表
                    GetLegionInfo(true);
                }
                else
                {
                    // On failure, the text depends on whether the cached member count equals the
                    // PlayerCountLimit configured for the legion's level. Example: a limit of 30
                    // and iPlayerNumber 30 choose the full-legion text, while 29 chooses the
                    // generic error. The count comes from the last LegionData.Info received, not
                    // from this reply.
                    if (LegionData.Info.iPlayerNumber == int.Parse(ConfigData.GetValue("LegionBasic", LegionData.Info.iLevel.ToString(), "PlayerCountLimit")))
                    {
                        //人数到上限
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80279"), null, 2, 100, null);
                    }
                    else
                    {
                        //服务器内部错误
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80280"), null, 2, 100, null);
                    }
                }

                // The pending application list is reloaded on both success and failure.
                LegionMgrPanel.f_instance.OnReApplyList();
                break;
            case SYNC_CHANGERANK:       //请求军团权限修改\请求队长权限移交\请求开除成员\请求退出军团
                // One result code answers rank change, leader transfer, expulsion and leaving.
                // LegionPanel.IsExitLegion, set before the request, tells a leave apart from the
                // others in codes 1 and 5.
                iChageRankResult =data.readInt();
                switch (iChageRankResult)
                {
                    case 1:         //请求军团权限修改\开除成功
                        if (LegionPanel.f_instance.IsExitLegion)
                        {
                            // Leaving through code 1 clears m_bHaveLegion locally, hides the role
                            // panel's exit button and resets its legion label; the flag itself is
                            // cleared after the switch.
                            LegionData.m_bHaveLegion = false;
                            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80281"), null, 2, 100, null);      
                            RoleInfoPanel.GetInst().m_ExitLegionBtn.gameObject.SetActive(false);
                            RoleInfoPanel.GetInst().m_HeroInfoLabel[4].text = ConfigData.GetStaticText("80282");
                        }
                        else
                        {
                            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80283"), null, 2, 100, null);
                        }

                        break;
                    case 2:         //军团里没有玩家Id
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80284"), null, 2, 100, null);
                        break;
                    case 3:         //玩家不在我的军团
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80285"), null, 2, 100, null);
                        break;
                    case 4:         //请求权限修改\开除失败，权限不够
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80286"), null, 2, 100, null);
                        break;
                    case 5:         //成功离开
                        //退出
                        if (LegionPanel.f_instance.IsExitLegion)
                        {
                            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80287"), null, 2, 100, null);
                            // IsInitLegionInfo makes the following SYNC_LEGIONINFO reply update
                            // only the role panel's label and exit button. The early return skips
                            // the refresh after the switch.
                            LegionPanel.f_instance.IsInitLegionInfo = true;
                            LegionPanel.f_instance.IsExitLegion = false;
                            GetLegionInfo(true);
                            return;
                        }  
                        else                  //队长转移
                        {
                            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80280"), null, 2, 100, null);
                        }
                        break;
                    case 6:         //要转移权限给直接部下
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80288"), null, 2, 100, null);
                        break;
                    default:        //出错
                        break;  
                }
                //修改、转移和开除成功后刷新成员列表
                if (iChageRankResult==1)
                {
                    if (LegionPanel.f_instance.IsExitLegion)  //成功退出不刷新列表
                    {
                        LegionPanel.f_instance.IsExitLegion = false;
                        return; 
                    }
                    // Reached only for code 1 when not leaving; the refresh request is flagged so
                    // that the member-list reply reopens the member-management view.
                    LegionPanel.f_instance.IsChangeMemberMgrList = true;
                    GetLegionInfo(true);
                }
                break;
            case SYNC_DISBANDLEGION:     //解散\撤销军团
                  // Both legion panels are closed whatever the result, and m_bHaveLegion takes the
                  // boolean exactly as sent.
                  bResult = data.readBoolean();
                  LegionMgrPanel.f_instance.OnBackBtn(null); 
                  LegionPanel.f_instance.OnBack(null);
                  LegionData.m_bHaveLegion = bResult;
                   
                break;
            case SYNC_LEGIONLIST:      //请求筛选军团列表
                
                // Each entry uses the same field order as the single record in SYNC_LEGIONINFO;
                // activity is sent as a long and narrowed to int.
                LegionData.m_LegionList.Clear();

                iCount = data.readInt();
                for (iPosition = 0; iPosition < iCount; ++iPosition)
                {
                    nTmpInfo = new LegionInfo();

                    nTmpInfo.iId = data.readInt();
                    nTmpInfo.sName = data.readUTF();
                    nTmpInfo.iIcon = data.readInt();
                    nTmpInfo.iLevel = data.readInt();
                    nTmpInfo.iJoinLv = data.readInt();
                    nTmpInfo.iPlayerNumber = data.readInt();
                    nTmpInfo.iActive = (int)data.readLong();
                    nTmpInfo.bType = data.readBoolean();
                    nTmpInfo.sNotice = data.readUTF();

                    LegionData.m_LegionList.Add(nTmpInfo);
                }

                // Starts a saved UI state, then hides SelectLogoBtn and records it as closed in
                // that state before NoLegionPanel opens.
                CSUISkipMgr.f_instance.BeginSaveUIState();

                //保存和关闭军团
                SelectLogoBtn.GetInst().gameObject.SetActive(false);
                CSUISkipMgr.f_instance.RecordClosedUI(SelectLogoBtn.GetInst().gameObject);

                NoLegionPanel.f_instance.ShowPanel();

                break;
            case SYNC_LEGIONINFO:      //请求军团信息
                // Whether the server found a legion; the record fields follow only when this is
                // true.
                bResult = data.readBoolean();

                // Reconnect runs only on the change from no legion to having one (the own-legion
                // lookup; a search result is not the player's legion), and only when a long
                // connection is in use.
                if (bResult && LegionData.m_bByPlayerIdResult && (LegionData.m_bHaveLegion==false))
                {
                    LegionData.m_bHaveLegion = true;
                    if (ApplicationEntry.bLongConn)
                    {
                        SocketHandler.GetInst().Reconnect();
                    }
                }

                // GetLegionInfo sets m_bByPlayerIdResult. True treats the reply as the player's
                // own legion; false sends it to NoLegionPanel as a search result.
                if (LegionData.m_bByPlayerIdResult)
                {
                    if (bResult)
                    {
                        nTmpInfo = new LegionInfo();

                        nTmpInfo.iId = data.readInt();
                        nTmpInfo.sName = data.readUTF();
                        nTmpInfo.iIcon = data.readInt();
                        nTmpInfo.iLevel = data.readInt();
                        nTmpInfo.iJoinLv = data.readInt();
                        nTmpInfo.iPlayerNumber = data.readInt();
                        nTmpInfo.iActive = (int)data.readLong();
                        nTmpInfo.bType = data.readBoolean();
                        nTmpInfo.sNotice = data.readUTF();

                        // Info is replaced as a whole; the member-list, approval and visit cases
                        // read its level, player count and activity.
                        LegionData.Info = nTmpInfo;

                        // IsInitLegionInfo, set after leaving, refreshes only the role panel's
                        // label and exit button, and returns before LegionPanel is shown.
                        if (LegionPanel.f_instance.IsInitLegionInfo)
                        {
                            RoleInfoPanel.GetInst().m_HeroInfoLabel[4].text = LegionData.Info.sName;
                            RoleInfoPanel.GetInst().m_ExitLegionBtn.gameObject.SetActive(true);
                            LegionPanel.f_instance.IsInitLegionInfo = false;
                            return;
                        }
                        else if (LegionPanel.f_instance.IsChangeSetting)
                        {
                            // After a settings change, the flag is cleared and the hiding of other
                            // UI below is skipped.
                            LegionPanel.f_instance.IsChangeSetting = false;
                        }
                        else 
                        {
                            // On a normal open, SelectLogoBtn is hidden and recorded with
                            // CSUISkipMgr, and the back button and money bar are hidden if they
                            // are showing.
                            if (SelectLogoBtn.GetInst().gameObject.activeSelf)
                            {
                                CSUISkipMgr.f_instance.BeginSaveUIState();
                                SelectLogoBtn.GetInst().gameObject.SetActive(false);
                                CSUISkipMgr.f_instance.RecordClosedUI(SelectLogoBtn.GetInst().gameObject);
                            }
                            if (MainBackBtn.f_instance.gameObject.activeSelf)
                            {
                                MainBackBtn.f_instance.IsOpen(false);
                            }
                            if (PlayerMoneyInfo.f_instance.gameObject.activeSelf)
                            {
                                PlayerMoneyInfo.f_instance.IsShow(false);
                            }
                        }

                        LegionPanel.f_instance.ShowPanel(nTmpInfo);

                        if (LegionPanel.f_instance.IsJoinLegionTips)
                        {
                            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80289"), null, 2, 100, null);
                            LegionPanel.f_instance.IsJoinLegionTips = false;
                        }  
                        
                        LegionMgrPanel.f_instance.InitSettingCon();

                        // Follows up with a member-list request for this role and the legion just
                        // received.
                        ArrayList args1 = new ArrayList() { RoleData.m_iRoleId, nTmpInfo.iId };
                        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_GETPLAYEROFLEGION, args1, true, false);
                    }
                    else
                    {
                        // With no legion, init mode only resets the role panel's label and exit
                        // button; otherwise the legion list is requested for this role.
                        if (LegionPanel.f_instance.IsInitLegionInfo)
                        {
                            LegionPanel.f_instance.IsInitLegionInfo = false;
                            RoleInfoPanel.GetInst().m_HeroInfoLabel[4].text = ConfigData.GetStaticText("80282");
                            RoleInfoPanel.GetInst().m_ExitLegionBtn.gameObject.SetActive(false);
                            return;
                        }
                        
                        ArrayList args1 = new ArrayList() { RoleData.m_iRoleId };
                        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_GETLEGIONLIST, args1, true, false);
                    }
                }
                else
                {
                    // A search result: the record is read only when found, and NoLegionPanel
                    // receives null otherwise.
                    if (bResult)
                    {
                        nTmpInfo = new LegionInfo();

                        nTmpInfo.iId = data.readInt();
                        nTmpInfo.sName = data.readUTF();
                        nTmpInfo.iIcon = data.readInt();
                        nTmpInfo.iLevel = data.readInt();
                        nTmpInfo.iJoinLv = data.readInt();
                        nTmpInfo.iPlayerNumber = data.readInt();
                        nTmpInfo.iActive = (int)data.readLong();
                        nTmpInfo.bType = data.readBoolean();
                        nTmpInfo.sNotice = data.readUTF();

                        NoLegionPanel.f_instance.ShowFindResult(bResult, nTmpInfo);
                    }
                    else
                    {
                        NoLegionPanel.f_instance.ShowFindResult(bResult, null);
                    }

                    LegionData.m_bByPlayerIdResult = false;
                }

                break;
            case SYNC_VISIT:   //请求拜访结果
                // On failure nothing else is read and no state changes.
                bResult = data.readBoolean();
              
                if (bResult)
                {
                    // The server returns the legion's new level and activity after the visit, and
                    // these overwrite the cached Info before it is redrawn.
                    iTmpLv = data.readInt();
                    iTmpActive = (int)data.readLong();                   

                    LegionData.Info.iLevel = iTmpLv;
                    LegionData.Info.iActive = iTmpActive;
                    LegionPanel.f_instance.m_MainCon.ShowInfo(LegionData.Info);

                    // The token reward is the configured LEGIONRECEIVEACTIVATY value, added
                    // locally to m_iFamilyToken and shown as floating text.
                    int iTmpGive = int.Parse(ConfigData.GetValue("InitValues_Common", "LEGIONRECEIVEACTIVATY", "Value"));
                    SCR_TextEffect.f_instance.ShowTextEffect( ConfigData.GetStaticText("80151") + iTmpGive, Vector3.zero, LegionPanel.f_instance.gameObject, ETextColor.e_Yellow);
                    RoleData.m_iFamilyToken += iTmpGive;
                    PlayerMoneyInfo.f_instance.ChangePlayerMoney();

                    // m_iCurOperationIndex, set before the request, must index the same member in
                    // both m_LegionPlayerList and m_VisttList.
                    LegionData.m_LegionPlayerList[LegionData.m_iCurOperationIndex].bIsVisit =true;
                    LegionData.m_LegionPlayerList[LegionData.m_iCurOperationIndex].bIsGet = false;
                    // Example: with one visit left the count drops to 0, so InitVisttOrGet below
                    // receives false as its first argument.
                    LegionData.m_SurVisitCount--;
                    LegionPanel.f_instance.ReCurVisitCount();
                    MemberItem nItem = LegionPanel.f_instance.m_VisttList[LegionData.m_iCurOperationIndex];
                    nItem.GetPlayerInfo.bIsVisit = true;
                    nItem.GetPlayerInfo.bIsGet = false;
                    nItem.InitVisttOrGet(LegionData.m_SurVisitCount > 0, true,nItem.GetPlayerInfo.bBeVisit,false);

                    LegionPanel.f_instance.ChangeAutoVisitBtn();
                }

                break;
            case SYNC_LEGIONQUEST: //请求军团任务

                // The quest list is rebuilt like the other lists, with each record read as id,
                // type, value and state.
                LegionData.m_LegionQuestList.Clear();
                iCount = data.readInt();
                for (iPosition = 0; iPosition < iCount; ++iPosition)
                {
                    LegionQuest nQuest = new LegionQuest();
                    nQuest.iId = data.readInt();
                    nQuest.iType = data.readInt();
                    nQuest.iValue = data.readInt();
                    nQuest.iState = data.readInt();

                    LegionData.m_LegionQuestList.Add(nQuest);
                }
                // When this is not a refresh and QuestPanel is hidden, the legion panel is closed
                // and recorded with CSUISkipMgr, and the money bar is shown before ShowPanel(3,
                // false). On a refresh, m_bIsChangeLegionQuest is cleared instead.
                if(!QuestPanel.GetInst().m_bIsChangeLegionQuest)
                {
                    if (!QuestPanel.GetInst().gameObject.activeSelf)
                    {
                        CSUISkipMgr.f_instance.BeginSaveUIState();
                        LegionPanel.f_instance.gameObject.SetActive(false);
                        CSUISkipMgr.f_instance.RecordClosedUI(LegionPanel.f_instance.gameObject);
                        PlayerMoneyInfo.f_instance.IsShow(true);
                    }

                    QuestPanel.GetInst().ShowPanel(3, false);
                }
                else
                {
                    QuestPanel.GetInst().ShowPanel(3, false);
                    QuestPanel.GetInst().m_bIsChangeLegionQuest = false;
                }

                QuestPanel.GetInst().ShowPanel(3, false);
                break;
            case SYNC_ADDLEGION://请求创建军团结果
                // Create results: 1, 3 and 5 close NoLegionPanel and request the own legion; 2 and
                // 4 only show a text; other codes are ignored.
                iJoinLegionResult = data.readInt();
                switch (iJoinLegionResult)
                {
                    case 1:
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80320"), null, 2, 100, null);
                        NoLegionPanel.f_instance.OnBack(null);
                        // Only code 1 deducts the configured CREATELEGION_COST from GoldNum
                        // locally. Example: GoldNum 500 and a cost of 100 leave 400.
                        RoleData.GoldNum -= int.Parse(ConfigData.GetValue("InitValues_Common", "CREATELEGION_COST", "Value"));
                        GetLegionInfo(true);
                        break;
                    case 2:
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80321"), null, 2, 100, null);
                        break;
                    case 3:
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80322"), null, 2, 100, null);
                        NoLegionPanel.f_instance.OnBack(null);
                        GetLegionInfo(true);
                        break;
                    case 4:
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80323"), null, 2, 100, null);
                        break;
                    case 5:
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80324"), null, 2, 100, null);
                        NoLegionPanel.f_instance.OnBack(null);
                        GetLegionInfo(true);
                        break;
                    default://出错
                        break;
                }
                break;
            case SYNC_NORICERESULT://检查军团公告修改结果
                // On success, the management panel resets its buttons, goes back and starts the
                // notice cooldown before the legion is refetched; a failure changes nothing.
                bResult = data.readBoolean();
                if (bResult)
                {
                    LegionMgrPanel.f_instance.ChangeBtnState(-1);
                    LegionMgrPanel.f_instance.OnBackBtn(null);//返回
                    LegionMgrPanel.f_instance.NoticeCDTime();
                    GetLegionInfo(true);
                }
                break;
            case SYNC_LEGIONSETTINGRESULT://军团设置修改结果
                bResult = data.readBoolean();

                if (bResult)
                {
                    // Set so the next SYNC_LEGIONINFO reply skips hiding the back button, money
                    // bar and logo button.
                    LegionPanel.f_instance.IsChangeSetting = true;
                    LegionMgrPanel.f_instance.ChangeBtnState(-1);
                    LegionMgrPanel.f_instance.OnBackBtn(null);//返回
                    LegionMgrPanel.f_instance.SettingCDTime();
                    GetLegionInfo(true);
                }
               
                break;
            case SYNC_LEGIONGETVISITAWARD:
                bResult = data.readBoolean();
                if (bResult)
                {
                    // The vitality reward is the configured LEGIONRECEIVEVITALITY value, added
                    // locally to StrengthNum.
                    int iTmpVita = int.Parse(ConfigData.GetValue("InitValues_Common", "LEGIONRECEIVEVITALITY", "Value"));
                    SCR_TextEffect.f_instance.ShowTextEffect(ConfigData.GetStaticText("11002") + iTmpVita, Vector3.zero, LegionPanel.f_instance.gameObject, ETextColor.e_green);
                    RoleData.StrengthNum += iTmpVita;
                    PlayerMoneyInfo.f_instance.ChangePlayerMoney();

                    // The member at m_iCurOperationIndex is marked both visited and collected, in
                    // the data list and in its visit-list item.
                    LegionData.m_LegionPlayerList[LegionData.m_iCurOperationIndex].bIsVisit = true;
                    LegionData.m_LegionPlayerList[LegionData.m_iCurOperationIndex].bIsGet = true;
                    MemberItem nItem = LegionPanel.f_instance.m_VisttList[LegionData.m_iCurOperationIndex];
                    nItem.GetPlayerInfo.bIsVisit = true;
                    nItem.GetPlayerInfo.bIsGet = true;
                    nItem.InitVisttOrGet(LegionData.m_SurVisitCount > 0, true, nItem.GetPlayerInfo.bBeVisit, true);
                }
                break;

            case SYNC_AUTOVISITRESULT:
                bResult = data.readBoolean();
                if (bResult)
                {
                    int iVita;
                    // The reply gives the number of visits made and the number of vitality rewards
                    // collected; iCount is reused for the first.
                    iCount = data.readInt();
                    iVita = data.readInt();

                    // Totals are the counts times the per-visit config values. Example: 3 visits
                    // with LEGIONRECEIVEACTIVATY 5 give 15 tokens, and 2 rewards with
                    // LEGIONRECEIVEVITALITY 4 give 8 vitality.
                    int iActiveTotal = iCount * int.Parse(ConfigData.GetValue("InitValues_Common", "LEGIONRECEIVEACTIVATY", "Value"));
                    int iVitaTotal = iVita * int.Parse(ConfigData.GetValue("InitValues_Common", "LEGIONRECEIVEVITALITY", "Value"));
                    LegionPanel.f_instance.ShowAutoVisitAward(iActiveTotal, iVitaTotal);  
                    RoleData.m_iFamilyToken += iActiveTotal;
                    RoleData.StrengthNum += iVitaTotal;
                    PlayerMoneyInfo.f_instance.ChangePlayerMoney();
                    
                    // Makes the next member-list reply redraw the visit list after the own-legion
                    // refetch.
                    LegionPanel.f_instance.IsChangeVisitList = true;

                    GetLegionInfo(true);
                }
                
                break;
        }
    }

    //主动获取军团信息
    public void GetLegionInfo(bool bByPlayerId=false)
    {
        // The flag is set before sending so that the reply is read in the matching mode. The
        // request is always the same, the current role id, so this flag alone decides between
        // own-legion and search handling. Every call in this class passes true.
        LegionData.m_bByPlayerIdResult = bByPlayerId;
        ArrayList args1 = new ArrayList() { RoleData.m_iRoleId };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_GETLEIONBYPLAYERID, args1, true, false);
    }
}
