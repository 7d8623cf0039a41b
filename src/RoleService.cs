/*
 * Decodes the server's role messages from a ByteBuffer and spreads the values into static game
 * state (RoleData, RoleResData, ZoneData, BattleData and others) and the open UI panels.
 * ProcessMessage reads one leading byte as the subtype and then reads the rest field by field.
 * Every read has to follow the exact order the server wrote, because each case consumes the buffer
 * one value after another. The largest branch is the one-time login snapshot. It calls the static
 * helpers InitRoleInfo, LockAndGuide, AddBatmanInfo and AddTitles in a fixed sequence. Smaller
 * branches apply deltas through UpdateRoleInfo, UpdateRoleSkillPoint and the daily-reset helpers.
 */
using System.Collections;
using UnityEngine;
using Assets.Code.SaveData;

public class RoleService : IService
{
    private const int INIT_ROLE_INFO = 1;
    private const int UPDATE_ROLE_INFO = 2;
    private const int ROLE_DAILYCHECK = 5;
    private const int SETTING_NAME = 6;
    private const int SETTING_ICON = 7;
    private const int BATMAN_LV_UP = 8;
    private const int SKILL_POINT = 9;
    private const int ROLE_DAILYCHECK_TIME = 10;
    private const int ROLE_RESET_CHECK_TIME = 11;
    private const int ROLE_FIRST_LOGIN_INFO = 12;
    private const int ROLE_FIRST_LOGIN_NAME = 13;
    private const int ROLE_FIRST_LOGIN_STEP = 14;
    private const int ROLE_CHANGE_TITLE = 15;
    private const int BATMAN_EXCHANGE = 16;
    private const int ATTACK_LV_RANK = 18;
    private const int PVP_RANK = 19;
    private const int ROLE_FIRST_LOGIN_PLACE = 20;
    private const int EXCHANGE_CODE = 21;
    private const int REVOLVING_DOOR = 22;
    private const int ANTI_ADDICTION = 23;
    private const int ROLE_DAILYCHECK_ADDSIGN = 24;
    private const int NOTICE = 25;
    private const int NOTICERet = 26;
    /// <summary>
    /// Set by the first INIT_ROLE_INFO and never cleared in this class. Any later INIT_ROLE_INFO
    /// returns at once without reading its payload.
    /// </summary>
    public static bool bLogined = false;

    public override void ProcessMessage(ConnectBase conn, ByteBuffer data)
    {
        // The subtype byte decides how the rest of the buffer is parsed. A subtype that matches no
        // case consumes nothing further and changes no state.
        int iProtoType = data.readByte();
        bool bRes = false;
        int iType = 0;
        switch (iProtoType)
        {
            case INIT_ROLE_INFO:
                if (bLogined)
                {
                    // Returning here leaves the snapshot unread, so the role state already loaded
                    // stays as it is.
                    return;
                }
                if (ApplicationEntry.eplatform == EPlatform.Xiaomi)
                {
                    DCAccount.login(RoleData.m_sAccount);
                }
                // The flag is set before any field is read. A snapshot that fails partway through
                // therefore still blocks later snapshots.
                bLogined = true;
                ApplicationEntry.sServerId = data.readUTF();
                ApplicationEntry.bGM = data.readBoolean();
                ApplicationEntry.bVip = data.readBoolean();
                ApplicationEntry.bExchange = data.readBoolean();
                ApplicationEntry.bLongConn = data.readBoolean();
                // The chat flag is read into a local first, because it only counts when a long
                // connection is allowed (see the next lines).
                bool bChat = data.readBoolean();
                ApplicationEntry.bPay = data.readBoolean();
                // Chat is forced off whenever bLongConn is false, whatever the server sent for
                // chat.
                ApplicationEntry.bChat = ApplicationEntry.bLongConn ? bChat : false;
                ApplicationEntry.ms_sOpenServeTime = data.readUTF();
                // Usage counters and cached chapter, zone and capital info are cleared before the
                // server's own used counts are read further down. Clearing them later would wipe
                // the values just loaded.
                ResetUsedCount();
                ResetData(data);
                // This must come after bLongConn is read above, because InitRoleInfo opens the
                // long connection based on that flag.
                InitRoleInfo(data);

                LockAndGuide(data);
                LoginPanel.GetInst().OnLoginSuccess();

                int idx = 0;

                int subValue = 0;
                int count = data.readInt();

                for (idx = 0; idx < count; idx++)
                {
                    ItemService.AddItemInfo(data);
                }
                // Equipment data is refreshed only after every item in the snapshot has been
                // added.
                ItemData.RefreshEquipData();
                ItemData.isInit = true;
                BattleData.ClearChaperData();

                // Chapter records arrive as four counted blocks. Two are read here and two further
                // down, with the second argument 0 here and 1 there.
                count = data.readInt();
                for (idx = 0; idx < count; idx++)
                {
                    BattleData.AddChaperInfo(data, 0);
                }

                count = data.readInt();
                for (idx = 0; idx < count; idx++)
                {
                    BattleData.AddNewChaperInfo(data, 0);
                }

                count = data.readInt();
                // The needed-item list is emptied before heroes are added, since adding a hero may
                // refill it.
                ItemData.NeedItemList.Clear();
                for (idx = 0; idx < count; idx++)
                {
                    HeroService.AddHeroInfo(data, false, false, 0, true, false);
                }

                count = data.readInt();
                for (idx = 0; idx < count; idx++)
                {
                    // Each used-count record is a (resource type, used amount) pair of ints. The
                    // first int is cast straight to ResType.
                    subValue = data.readInt();
                    int usedCount = data.readInt();
                    RoleResData.SetUsedCount((ResType)subValue, usedCount);
                }

                // This block is read by position. Index 0 fills the diamond left count and index 1
                // the coin left count.
                count = data.readInt();
                for (idx = 0; idx < count; idx++)
                {
                    switch (idx)
                    {
                        case 0:
                            RoleData.m_iDiamLeftCount = data.readInt();
                            break;

                        case 1:
                            RoleData.m_iCoinLefiCount = data.readInt();
                            break;
                    }
                }

                count = data.readInt();
                for (idx = 0; idx < count; idx++)
                {
                    // Batman records take their level from RoleData.m_iBatmanLv, which
                    // InitRoleInfo has already filled.
                    AddBatmanInfo(data);
                }

                ZoneData.ClearZoneData();
                count = data.readInt();
                for (idx = 0; idx < count; idx++)
                {
                    ZoneData.AddZoneInfo(data);
                }

                count = data.readInt();
                for (idx = 0; idx < count; idx++)
                {
                    ZoneData.AddZoneCDInfo(data);
                }
                ZoneData.SetRecruitRedState();
                // The title list is recreated here because AddTitles only appends. Without this, a
                // second load would add duplicate titles.
                RoleData.m_listTitles = new System.Collections.Generic.List<int>();
                AddTitles(data);

                count = data.readInt();
                for (idx = 0; idx < count; idx++)
                {
                    BattleData.AddChaperInfo(data, 1);
                }

                count = data.readInt();
                for (idx = 0; idx < count; idx++)
                {
                    BattleData.AddNewChaperInfo(data, 1);
                }

                // Each capital record is a zone id, then a source count, then one (source id,
                // star, pass flag) triple per source. For example, a zone with sources flagged 0
                // and 1 ends with bPass true and both stars in iStarArr.
                ZoneData.m_CapitalArr = new System.Collections.Generic.List<CapitalInfo>();
                count = data.readInt();
                for (idx = 0; idx < count; idx++)
                {
                    CapitalInfo capital = new CapitalInfo();
                    capital.iZoneID = data.readInt();
                    int sourceId = 0;
                    int star = 0;
                    int passFlag = 0;
                    subValue = data.readInt();
                    for (int i = 0; i < subValue; i++)
                    {
                        sourceId = data.readInt();
                        capital.iSourceIDArr.Add(sourceId);
                        star = data.readInt();
                        passFlag = data.readInt();
                        // bPass is only ever set to true here. One source flagged 1 marks the
                        // whole capital as passed.
                        if (passFlag == 1)
                        {
                            capital.bPass = true;
                        }
                        capital.iStarArr.Add(star);
                    }
                    ZoneData.m_CapitalArr.Add(capital);
                }

                QuestPanel.InitAllQuests(data);

                HeroData.ChangeRedState();
                BatmanData.ChangeRedState();
                // One boolean in the stream drives the mail red point.
                UMailPanel.UpdateRedPoint(data.readBoolean());

                ZoneData.m_ZoneWarArr = new System.Collections.Generic.List<ZoneWarInfo>();
                // Each zone war record is three ints: map id, star and count.
                count = data.readInt();
                for (idx = 0; idx < count; idx++)
                {
                    ZoneWarInfo zoneWar = new ZoneWarInfo();
                    zoneWar.iMapID = data.readInt();
                    zoneWar.iStar = data.readInt();
                    zoneWar.iCount = data.readInt();
                    ZoneData.m_ZoneWarArr.Add(zoneWar);
                }

                ZoneData.SetNoticeInfo(data);

                EightFigureService.updateEightFigureInfo(data);

                // Zone star info arrives as two counted blocks, passed with true first and then
                // false.
                count = data.readInt();
                for (idx = 0; idx < count; idx++)
                {
                    BattleData.AddZoneStarInfo(data, true);
                }
                count = data.readInt();
                for (idx = 0; idx < count; idx++)
                {
                    BattleData.AddZoneStarInfo(data, false);
                }
                // These derived rebuilds run only after heroes, items and fetters have been loaded
                // above, because they work from that data.
                HeroData.InitHeroData();
                FetterData.ClearFetterData();
                FetterData.InitFetterData();
                ItemData.InitCheckHero();
                ItemData.ComposeJugement();
                InitMapLittleGames(data);
                TowerService.InitTowerData(data);

                PVPPanel.UpdateRedPoint(data.readBoolean());
                BuyDiamond.InitData(data);
                MonthCardData.InitData(data);
                QuestActivity.InitAllActivities(data);
                RoleData.LoadChatForbidList(data);

                FetterData.InitRedState();

                // Contact levels are (hero id, level) pairs. A hero id already in the dictionary,
                // or repeated in the stream, is overwritten, so the last value wins.
                count = data.readInt();
                for (idx = 0; idx < count; idx++)
                {
                    int heroId = data.readInt();
                    int contactLv = data.readInt();
                    if (!HeroData.ContactLvs.ContainsKey(heroId))
                    {
                        HeroData.ContactLvs.Add(heroId, contactLv);
                    }
                    else
                    {
                        HeroData.ContactLvs[heroId] = contactLv;
                    }
                }
                HeroData.InitContactsData();

                ActivityData.ActivityDataClear(); //清除配表活动数据                
                // The three service activity reads and InitCfgData follow the clear above in a
                // fixed order that matches the stream.
                ActivityData.InitServiceActivityType(data);
                ActivityData.InitServiceActivityTypeInfo(data);
                ActivityData.InitServiceActivityData(data);
                ActivityData.InitCfgData();

                ActivityData.SetActivityState(data);
                ActivityData.SetFirstLevelName(data);
                ActivityData.SetActiMainActionCount(data);
                ActivityData.SyncTimeHeroData(data);

                // The activity and strength timers start only once all time and activity data is
                // in place.
                TimeManager.GetInst().InitActivityTimer();
                TimeManager.GetInst().StartStrenthRecoverTimer();
                // The two trailing booleans close the snapshot: the audit edition flag, then
                // whether the role has a legion.
                ApplicationEntry.ms_bAuditEdition = data.readBoolean();
                LegionData.m_bHaveLegion = data.readBoolean();
                break;

            case UPDATE_ROLE_INFO:
                // A leading false means no update block follows, so nothing more is read.
                if (data.readBoolean())
                {
                    UpdateRoleInfo(data);
                }
                break;

            case ROLE_DAILYCHECK:
                bRes = data.readBoolean();
                if (!bRes)
                {
                    // On failure the rest of the message is not read and no state changes.
                    return;
                }
                RoleData.CheckTimes = data.readInt();
                iType = data.readInt();
                // The reward kind decides the payload. Type 1 adds a gold amount, type 2 adds one
                // item, and type 3 adds a counted list of heroes. Any other type reads no reward
                // at all.
                if (iType == 1)
                {
                    RoleData.GoldNum += data.readInt();
                }
                else if (iType == 2)
                {
                    ItemService.AddItemInfo(data);
                }
                else if (iType == 3)
                {
                    count = data.readInt();
                    for (idx = 0; idx < count; idx++)
                    {
                        HeroService.AddHeroInfo(data, false, false, 0, false, false);
                    }
                }
                RoleData.CheckType = data.readInt();
                QuestPanel.UpdateAllQuests(data);
                QuestActivity.UpdateAllActivities(data);

                RoleData.SupplyCheckTimes = data.readInt();
                DailySignPanel.GetInst().ReDailySign(bRes);
                // A second gold amount is subtracted after the sign panel has been refreshed. It
                // is read in this place in the stream and is not the reward read above.
                RoleData.GoldNum -= data.readInt();
                ActivityData.SetActivityState(data);
                ActivityData.SetActiMainActionCount(data);
                FetterData.InitRedState();

                // When auto-sign is in progress, the activity panel goes on to the next automatic
                // sign.
                if (DailySignPanel.GetInst().bAutoSing)
                {
                    ActivityPanel.GetInst().AutoSign();
                }
                DailySignPanel.GetInst().ChangeAddSign();
                break;

            case SETTING_NAME:
                bRes = data.readBoolean();
                if (bRes)
                {
                    RoleData.m_sFamilyName = data.readUTF();
                    RoleData.RoleName = data.readUTF();
                    int payType = data.readInt();
                    // Pay type 1 means an item was consumed, and the next fields describe its
                    // removal. Any other value is followed by a gold cost, which is subtracted
                    // only when it is positive.
                    if (payType == 1)
                    {
                        ItemService.DeleteItemInfo(data);
                    }
                    else
                    {
                        int costGold = data.readInt();
                        if (costGold > 0)
                        {
                            RoleData.GoldNum -= costGold;
                        }
                    }
                    int changeInfo = data.readInt();
                    // The change info int is passed on to the rename dialog as it stands.
                    ChangeNameRect.GetInst().ShowChangeInfo(changeInfo);

                    RoleInfoPanel.GetInst().S2CRoleNameFun();
                    if (ApplicationEntry.bLongConn)
                    {
                        // With a long connection the socket reconnects after a successful rename.
                        SocketHandler.GetInst().Reconnect();
                    }
                }
                else
                {
                    // On failure only an error code follows. The rename panel maps it to a
                    // message.
                    int errorCode = data.readInt();
                    RoleInfoPanel.GetInst().ErrorNameFun(errorCode);
                }
                break;

            case SETTING_ICON:
                bRes = data.readBoolean();
                if (bRes)
                {
                    RoleData.IconId = data.readInt();
                    RoleInfoPanel.GetInst().S2CRoleIconFun();
                }
                break;

            case BATMAN_LV_UP:
                bRes = data.readBoolean();
                if (bRes)
                {
                    // The coin cost comes before the new level. The level must be stored before
                    // AddBatmanInfo runs, because every record it builds copies
                    // RoleData.m_iBatmanLv.
                    RoleData.CoinNum -= data.readInt();
                    RoleData.m_iBatmanLv = data.readInt();
                    count = data.readInt();
                    for (idx = 0; idx < count; idx++)
                    {
                        AddBatmanInfo(data);
                    }
                    QuestPanel.UpdateAllQuests(data);

                    ActivityData.SetActivityState(data);
                    ActivityData.SetActiMainActionCount(data);
                }

                // The result flag is published even on failure, so the batman panel learns the
                // outcome either way.
                BatmanPanel.BatmanRes = bRes;
                break;

            case SKILL_POINT:
                if (data.readBoolean())
                {
                    UpdateRoleSkillPoint(data);
                }
                break;

            case ROLE_DAILYCHECK_TIME:
                bRes = data.readBoolean();
                // A false state also resets CheckType to 0, so no check type carries over from an
                // earlier sign.
                RoleData.CheckState = bRes;
                if (!bRes)
                {
                    RoleData.CheckType = 0;
                }
                string refreshTime = data.readUTF();
                int checkTimes = data.readInt();
                RoleData.CheckTimes = checkTimes;
                RoleData.SupplyCheckTimes = data.readInt();
                MainScenePanel.GetInst().ReCheckFun(refreshTime, true);
                count = data.readInt();
                // The list of claimed cumulative-sign gifts is replaced, not merged, with the ids
                // that follow.
                RoleData.m_lstAddSign.Clear();
                for (idx = 0; idx < count; idx++)
                {
                    int signid = data.readInt();
                    RoleData.m_lstAddSign.Add(signid);
                }
                // This branch runs only for an auto-sign that has no pending red-point refresh. It
                // opens the sign section of the activity panel and clears the auto-sign flag so it
                // runs once.
                if (DailySignPanel.GetInst().bAutoSing && !DailySignPanel.GetInst().m_bChangeRedPoint)
                {
                    ActivityPanel.GetInst().m_SignActivityBtn.ChangeBtnState(true);
                    ActivityPanel.GetInst().ShowSignCon(true);
                    ActivityPanel.GetInst().m_TypeWList.gameObject.SetActive(true);
                    DailySignPanel.GetInst().bAutoSing = false;
                }

                // A pending red-point refresh is handled once and then cleared.
                if (DailySignPanel.GetInst().m_bChangeRedPoint)
                {
                    DailySignPanel.GetInst().ChangeRedPointState();
                    DailySignPanel.GetInst().m_bChangeRedPoint = false;
                }

                DailySignPanel.GetInst().ChangeAddSign();
                break;

            case ROLE_RESET_CHECK_TIME:
                bRes = data.readBoolean();
                if (!bRes)
                {
                    return;
                }
                // The daily reset runs in stream order: zero the counters, read the capital data,
                // update quests, then read the server time strings. Only after that are the clock
                // and open panels refreshed from the new values.
                ResetUsedCount();

                ResetCapitalData(data);

                QuestPanel.UpdateAllQuests(data);
                ResetData(data);

                MainScenePanel.GetInst().StartClocking();
                RefreshPanel();
                break;

            case ROLE_FIRST_LOGIN_INFO:
                if (FirstLoginMainPanel.GetInst() != null)
                {
                    FirstLoginMainPanel.GetInst().SetInfo(data);
                }
                break;

            case ROLE_FIRST_LOGIN_NAME:
                {
                    bool bUpdateName = data.readBoolean();
                    // On success the name input's OK button is disabled, so the name cannot be
                    // submitted twice while the sound plays.
                    if (bUpdateName == true)
                    {
                        FirstLoginMainPanel.GetInst().m_InputOKBtn.interactable = false;
                    }
                    if (!bUpdateName)
                    {
                        // On failure a static text entry is shown and no name payload is read.
                        string StrTip = ConfigData.GetStaticText("70012");
                        MsgBoxPanel.GetInst().ShowInfo(StrTip);
                        return;
                    }
                    if (FirstLoginMainPanel.GetInst() != null)
                    {
                        FirstLoginMainPanel.GetInst().SetName(data);
                    }
                    // With chat on, the client asks the server to add the role to the family chat.
                    if (ApplicationEntry.bChat)
                    {
                        ArrayList list = new ArrayList();
                        CommonCommand.ExecuteLong(Client2ServerList.GetInst().C2S_CHAT_FAMILY_ADD, list);
                    }
                    // Everything in the callback runs only after the sound effect finishes. There
                    // the first-login step is set to 3 and sent to the guide message with the role
                    // id, the chosen name is copied from the first-login panel, and the main
                    // interface scene is loaded.
                    AudioHelper.GetInst().PlayEffect(18, 1f, new AudioHelper.AudioCallBack(
                              () =>
                              {
                                  RoleData.m_FirstLoginStep = 3;
                                  ArrayList list3 = new ArrayList
                                  {
                                  (object) RoleData.m_iRoleId,
                                  (object) 1,
                                  (object) 3
                              };
                                  CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_GUIDE, list3, false);

                                  BaseData.m_bRecruitState = true;
                                  if (FirstLoginMainPanel.GetInst() != null)
                                  {
                                      RoleData.m_sRoleName = FirstLoginMainPanel.GetInst().m_Name;
                                  }
                                  LoadingScene.LoadScene("MainInterface", true, true);
                              }
                        ));
                }
                break;

            case ROLE_FIRST_LOGIN_STEP:
                break;

            case ROLE_CHANGE_TITLE:
                bRes = data.readBoolean();
                if (bRes)
                {
                    int title = data.readInt();
                    RoleData.RoleTitle = title;
                }
                break;

            case BATMAN_EXCHANGE:
                bRes = data.readBoolean();
                if (bRes)
                {
                    // The soldier count grows by the amount received and coins drop by the cost.
                    // The result goes to HeroChoice or the soldiers' recruit dialog, whichever is visible.
                    BatmanPanel.SoldierCount += data.readInt();
                    RoleData.CoinNum -= data.readInt();
                }
                // The result flag goes to whichever recruit UI is active in the hierarchy. If
                // neither is visible, the result is dropped.
                if (HeroChoice.GetInst().gameObject.activeInHierarchy)
                {
                    HeroChoice.RecruitRes = bRes;
                }
                else if (ExchangeRect.GetInst() != null && ExchangeRect.GetInst().gameObject.activeInHierarchy)
                {
                    ExchangeRect.ExchangeRes = bRes;
                }
                break;

            case ATTACK_LV_RANK:
                RankPanel.GetInst().ReadBaseData(data);
                break;

            case ROLE_FIRST_LOGIN_PLACE:
                FirstLoginMainPanel.GetInst().InputRank_SCB(data);
                break;

            case REVOLVING_DOOR:
                ZoneData.SetMagicLamp(data);
                break;

            case EXCHANGE_CODE:
                bool bholdData = data.readBoolean();
                int error = 0;
                // On success the payload is a counted item list followed by a full role update
                // block. On failure it is a single error code, and error stays 0 on success.
                if (bholdData)
                {
                    count = data.readInt();
                    for (idx = 0; idx < count; idx++)
                    {
                        ItemService.AddItemInfo(data);
                    }
                    UpdateRoleInfo(data);
                }
                else
                {
                    error = data.readInt();
                }
                RoleInfoPanel.GetInst().HandleExchange(bholdData, error);
                break;

            case ANTI_ADDICTION:
                int antiState = data.readInt();
                AntiAddiction.ChangeState(antiState);
                break;

            case ROLE_DAILYCHECK_ADDSIGN:
                bRes = data.readBoolean();
                // The log text is kept as written. It reports the claim result.
                Debug.Log("累计签到奖励领取结果" + bRes);
                if (bRes == true)
                {
                    // A successful claim records the gift id and index that the client stored when
                    // it sent the request, since the reply carries no id.
                    RoleData.m_lstAddSign.Add(RoleData.m_NowAddSignGiftID);
                    DailySignPanel.GetInst().ShowAddSignAward(RoleData.m_NowAddSignIndex);
                    DailySignPanel.GetInst().ChangeAddSign();
                    DailySignPanel.GetInst().AddGiftSignAwardItem();
                    BagPanel.GetInst().bagRect.AssignItem();
                    DailySignPanel.GetInst().ChangeDailySignRedPoint();
                }
                break;

            case NOTICE:
                ZoneData.SetNoticeInfo(data);
                // MessageSend's implicit Unity bool conversion is false when the panel is missing.
                // The notice is shown only when the panel exists and at least one notice was
                // loaded.
                if (MessageSend.GetInst() && ZoneData.m_NoticeArr.Count > 0)
                {
                    MessageSend.GetInst().ShowNotice();
                }
                break;

            case NOTICERet:
                break;
        }
    }

    /// <summary>
    /// Reads the fixed block of role fields that the login snapshot carries, in stream order. The
    /// save-data file name is keyed to the role id, so it is set as soon as the id is known. Each
    /// "old" level, exp and VIP value starts equal to the current one, so the first UpdateRoleInfo
    /// reports gains from this baseline.
    /// </summary>
    public static void InitRoleInfo(ByteBuffer data)
    {
        RoleData.m_sAccount = data.readUTF();
        RoleData.m_iRoleId = data.readInt();
        CSSaveData.SetFileName(RoleData.m_iRoleId.ToString());

        RoleData.m_sRoleName = data.readUTF();
        RoleData.m_sFamilyName = data.readUTF();

        RoleResData.SetCount(ResType.COIN, data.readInt());
        RoleResData.SetCount(ResType.DIAMOND, data.readInt());
        RoleResData.SetCount(ResType.RESEARCHCOIN, data.readInt());
        RoleResData.SetCount(ResType.FOOD, data.readInt());
        RoleData.ReputationNum = data.readInt();
        RoleData.RoleLv = data.readInt();
        RoleData.RoleOldLv = RoleData.RoleLv;
        RoleData.RoleExp = data.readInt();
        RoleData.RoleOldExp = RoleData.RoleExp;
        RoleResData.SetCount(ResType.STRENTH, data.readInt());
        RoleData.CountCoin = data.readInt();
        RoleData.VipLv = data.readInt();
        RoleData.OldVipLv = RoleData.VipLv;
        RoleData.CheckTimes = data.readInt();
        RoleData.CheckState = data.readBoolean();
        RoleData.CheckType = data.readInt();
        RoleData.IconId = data.readInt();
        RoleResData.SetCount(ResType.SKILL_POINT, data.readInt());
        RoleData.m_lSPCountDown = data.readLong();
        // The long is divided by 1000 before the cast, with integer truncation. For example, 90500
        // becomes 90.
        RoleData.m_lStrengthCountDown = (int)(data.readLong() / 1000);
        RoleData.RoleTitle = data.readInt();
        BatmanPanel.SoldierCount = data.readInt();
        RoleData.m_iBatmanLv = data.readInt();
        RoleResData.SetCount(ResType.PVP_TOKEN, data.readInt());

        RoleData.m_Zi = data.readUTF();

        RoleResData.SetCount(ResType.EIGHT_FIGURE, data.readInt());
        RoleData.m_iFetterCoin = data.readInt();
        RoleData.SupplyCheckTimes = data.readInt();
        AntiAddiction.bShow = data.readBoolean();
        AntiAddiction.State = data.readInt();
        RoleData.m_iRoleCreateDay = data.readInt();
        RoleResData.SetCount(ResType.FAMILY_TOKEN, data.readInt());

        UpdateRoleSkillPoint(data);

        // The long connection opens only after every role field is loaded, and only when the
        // server allowed it.
        if (ApplicationEntry.bLongConn)
        {
            SocketHandler.GetInst().LongConnect();
        }
    }

    /// <summary>
    /// Applies a full role update and works out what was gained. Coin, exp and food are sampled
    /// before being overwritten, so each gain is the new value minus the old one. For example,
    /// coins going from 500 to 650 give GainCoinNum 150. Because RoleOldLv is taken first, a level
    /// rise can be detected after all fields are read.
    /// </summary>
    public static void UpdateRoleInfo(ByteBuffer data)
    {
        RoleData.RoleOldLv = RoleData.RoleLv;
        int coinNum = RoleData.CoinNum;
        RoleResData.SetCount(ResType.COIN, data.readInt());
        RoleData.GainCoinNum = RoleData.CoinNum - coinNum;
        RoleResData.SetCount(ResType.DIAMOND, data.readInt());
        RoleResData.SetCount(ResType.RESEARCHCOIN, data.readInt());
        RoleData.RoleLv = data.readInt();
        RoleData.RoleOldExp = RoleData.RoleExp;
        RoleData.RoleExp = data.readInt();
        RoleData.GainExp = RoleData.RoleExp - RoleData.RoleOldExp;
        RoleResData.SetCount(ResType.STRENTH, data.readInt());
        int foodNum = RoleData.FoodNum;
        RoleResData.SetCount(ResType.FOOD, data.readInt());
        RoleData.GainFoodNum = RoleData.FoodNum - foodNum;
        RoleData.m_lStrengthCountDown = (int)(data.readLong() / 1000);
        BatmanPanel.SoldierCount = data.readInt();
        RoleResData.SetCount(ResType.PVP_TOKEN, data.readInt());
        RoleResData.SetCount(ResType.EIGHT_FIGURE, data.readInt());
        RoleData.ReputationNum = data.readInt();
        RoleData.m_iFetterCoin = data.readInt();
        RoleResData.SetCount(ResType.FAMILY_TOKEN, data.readInt());
        UpdateRoleSkillPoint(data);

        // Level-up effects run only in the MainInterface scene. The money display below is
        // refreshed in every case.
        if (RoleData.RoleOldLv < RoleData.RoleLv)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainInterface")
            {
                RoleLvUpPanel.GetInst().ShowInfo(RoleData.m_iRoleOldLv);
                HeroData.ChangeRedState();
                BatmanData.ChangeRedState();
                // an open profile shows the new level and its exp
                if (RoleInfoPanel.GetInst() != null && RoleInfoPanel.GetInst().gameObject.activeSelf)
                {
                    RoleInfoPanel.GetInst().ShowInfo();
                }
            }
        }
        PlayerMoneyInfo.f_instance.ChangePlayerMoney();
    }

    /// <summary>
    /// Used both inside the login and update blocks and for the standalone skill point message. It
    /// sets the refresh flag, then stores the count and the countdown, and restarts the skill
    /// countdown timer from the new value.
    /// </summary>
    public static void UpdateRoleSkillPoint(ByteBuffer data)
    {
        RoleData.m_Refresh = true;
        RoleResData.SetCount(ResType.SKILL_POINT, data.readInt());
        RoleData.m_lSPCountDown = data.readLong();
        TimeManager.GetInst().RefreshSkillCountDown();
    }

    /// <summary>
    /// Builds one batman record from an id followed by five ints. When isNew is true, the record is
    /// the local one returned for that id. Otherwise a fresh record is made with BatmanInfo.New.
    /// The level is not in the stream and is copied from RoleData.m_iBatmanLv, so callers set that
    /// first. Pass isAddToBatmanPool false to parse a record without storing it.
    /// </summary>
    public static BatmanInfo AddBatmanInfo(ByteBuffer data, bool isAddToBatmanPool = true, bool isNew = false)
    {
        BatmanInfo info = null;
        if (isNew)
        {
            info = BatmanData.GetLocalInfo(data.readInt());
        }
        else
        {
            info = BatmanInfo.New(data.readInt());
        }
        info.iLevel = RoleData.m_iBatmanLv;
        info.fAttack = data.readInt();
        info.fDefence = data.readInt();
        info.iHp = data.readInt();
        // Ratios arrive as ints scaled by 100 and are rounded to two decimals, so 1234 becomes
        // 12.34f and 5 becomes 0.05f.
        info.fCriticalRatio = float.Parse((data.readInt() / 100f).ToString("f2"));
        info.fBlockRatio = float.Parse((data.readInt() / 100f).ToString("f2"));

        if (isAddToBatmanPool)
        {
            BatmanData.SetBatmanData(info);
        }

        return info;
    }

    /// <summary>
    /// Zeroes the per-period use counts of the listed resources and the capital, EBF war, zone war
    /// and tower counters. It also clears cached chapter, zone and capital info and the explore
    /// limits. It reads nothing from the buffer and runs both at login and at the daily reset.
    /// </summary>
    public static void ResetUsedCount()
    {
        RoleResData.SetUsedCount(ResType.COIN, 0);
        RoleResData.SetUsedCount(ResType.STRENTH, 0);
        RoleResData.SetUsedCount(ResType.FOOD, 0);
        RoleResData.SetUsedCount(ResType.SKILL_POINT, 0);
        RoleResData.SetUsedCount(ResType.ChatWorldUseCount, 0);
        RoleData.m_iCapitalCount = 0;
        RoleData.m_iEBFWarCount = 0;
        RoleData.m_iZoneWarCount = 0;
        RoleData.m_TowerCount = 0;
        BattleData.ClearChaperInfo();
        ZoneData.ClearZoneInfo();
        ZoneData.ClearCapitalInfo();
        RoleData.m_ExploreLimitCount.Clear();
    }

    /// <summary>
    /// Re-shows only panels that are present and active and enabled, so hidden panels pick up the
    /// reset the next time they open. The activity, month card, diamond and ZhengShou resets run
    /// every time, whether or not any panel is open.
    /// </summary>
    public static void RefreshPanel()
    {
        if (CapitalWarPanel.GetInst() != null && CapitalWarPanel.GetInst().isActiveAndEnabled)
        {
            CapitalWarPanel.GetInst().ShowInfo(false, 0);
        }
        if (PVPPanel.GetInst() != null && PVPPanel.GetInst().isActiveAndEnabled)
        {
            PVPPanel.GetInst().ResetUsedCount();
        }
        if (EightFigurePanel.GetInst() != null && EightFigurePanel.GetInst().isActiveAndEnabled)
        {
            EightFigurePanel.GetInst().ShowInfo(false, false);
        }
        if (BattleNewPanel.GetInst() != null && BattleNewPanel.GetInst().isActiveAndEnabled)
        {
            BattleNewPanel.GetInst().ShowInfo(MainBattleNewPanel.type, false, 0);
        }
        if (BattleTowerPanel.GetInst() != null && BattleTowerPanel.GetInst().isActiveAndEnabled)
        {
            BattleTowerPanel.GetInst().ShowInfo(false, false);
        }
        QuestActivity.ResetActivities();
        MonthCardPanel.UpdateData();
        BuyDiamond.ResetDailyCD();
        ZhengShouPanel.ResetUsedCount();
        if (PassLittleGame.GetInst() != null && PassLittleGame.GetInst().isActiveAndEnabled)
        {
            PassLittleGame.GetInst().CheckLittleGame(0);
        }
    }

    /// <summary>
    /// Reads two strings, the open time and then the left time, and hands them to TimeManager to
    /// sync the server clock.
    /// </summary>
    private void ResetData(ByteBuffer data)
    {
        string iOpenTime = data.readUTF();
        string leftTime = data.readUTF();
        TimeManager.GetInst().UpdateServerTime(iOpenTime, leftTime);
    }

    /// <summary>
    /// The source and star lists of each capital are replaced, and the pass flag can only be set
    /// here, never cleared.
    /// </summary>
    private void ResetCapitalData(ByteBuffer data)
    {
        int zoneCount = data.readInt();
        int sourceCount = 0;
        for (int i = 0; i < zoneCount; i++)
        {
            int iZoneID = data.readInt();
            int iSourceID = 0;
            int iStar = 0;
            int nPass = 0;
            CapitalInfo item = ZoneData.SetCapitalInfo(iZoneID);
            // The source list is replaced by a new instance, while the star list is cleared in
            // place. Code still holding the old source list keeps its previous contents.
            item.iSourceIDArr = new System.Collections.Generic.List<int>();
            item.iStarArr.Clear();
            sourceCount = data.readInt();
            for (int j = 0; j < sourceCount; j++)
            {
                iSourceID = data.readInt();
                item.iSourceIDArr.Add(iSourceID);
                iStar = data.readInt();
                nPass = data.readInt();
                if (nPass == 1)
                {
                    item.bPass = true;
                }
                item.iStarArr.Add(iStar);
            }
        }
    }

    /// <summary>
    /// Appends every title id in the counted block and never clears the list. The caller must
    /// create or empty RoleData.m_listTitles beforehand.
    /// </summary>
    public static void AddTitles(ByteBuffer data)
    {
        int count = data.readInt();
        for (int i = 0; i < count; i++)
        {
            int item = data.readInt();
            RoleData.m_listTitles.Add(item);
        }
    }

    /// <summary>
    /// Three little-game blocks follow one another in the stream, and these calls must keep that
    /// order.
    /// </summary>
    private static void InitMapLittleGames(ByteBuffer data)
    {
        YanFaPanel.InitData(data);
        ZhiLiPanel.InitData(data);
        ZhengShouPanel.InitData(data);
    }

    /// <summary>
    /// Resets the unlock and guide lists, then reads typed blocks. Type 1 holds first-login steps,
    /// type 2 holds guide ids and type 3 holds unlock ids. Any other type reads no further data.
    /// </summary>
    private static void LockAndGuide(ByteBuffer data)
    {
        Lock.InitUnLockList();
        Guide.InitGuideList();
        Guide.InitGuideSkip();
        int count = data.readInt();
        for (int i = 0; i < count; i++)
        {
            int type = data.readInt();
            if (type == 1)
            {
                int stepCount = data.readInt();
                for (int j = 0; j < stepCount; j++)
                {
                    int step = data.readInt();
                    // A step of 0 sets the first-login step to 100. Other steps keep the largest
                    // value seen. For example, steps 3, 7, 5 give 7, while 3, 0, 7 give 100, since
                    // 7 is not above 100.
                    if (step == 0)
                    {
                        RoleData.m_FirstLoginStep = 100;
                    }
                    else if (RoleData.m_FirstLoginStep < step)
                    {
                        RoleData.m_FirstLoginStep = step;
                    }
                }
            }
            else
            {
                if (type == 2)
                {
                    int itemCount = data.readInt();
                    for (int k = 0; k < itemCount; k++)
                    {
                        Guide.AddGuideList(data.readInt());
                    }
                    continue;
                }
                if (type == 3)
                {
                    int itemCount = data.readInt();
                    for (int k = 0; k < itemCount; k++)
                    {
                        Lock.AddUnLockList(data.readInt());
                    }
                    continue;
                }
            }
        }
    }
}

/// <summary>
/// Bundles a connection, its ByteBuffer and the bShort flag into one value. The constructor stores
/// the three arguments as given.
/// </summary>
public struct ServerData
{
    public ConnectBase conn;
    public ByteBuffer buff;
    public bool bShort;

    public ServerData(ConnectBase c, ByteBuffer b, bool bs)
    {
        this.conn = c;
        this.buff = b;
        this.bShort = bs;
    }
}
