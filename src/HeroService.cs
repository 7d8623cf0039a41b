/*
 * Decodes hero-related server replies from a ByteBuffer and applies them to client-side hero,
 * item, role, quest and activity state, then sets result flags or refreshes panels. ProcessMessage
 * reads an operation byte and a success flag. On success it reads the rest of the payload in a
 * fixed order, handing the same buffer to AddHeroInfo, ItemService, RoleService, QuestPanel,
 * QuestActivity and ActivityData, and each of these consumes its own section. AddHeroInfo rebuilds
 * a hero through CreateHeroInfo, stores it in HeroData and points panel items at the new object.
 * Because every reader advances the shared buffer, the call order in each case must match the
 * sender's layout exactly.
 */
using System.Collections.Generic;

using Assets.Code.UI.Common;

using UnityEngine;
using System;

public class HeroService : IService
{
    #region Singleton

    /// <summary>
    /// Operation codes compared with the first byte of each message. No case exists for 14, so that
    /// byte or any other unlisted value skips the switch and only the closing red-state refresh
    /// runs.
    /// </summary>
    private const int SET_DEED = 1;
    private const int UP_QUALITY = 2;
    private const int UP_STAR = 3;
    private const int UP_EXP = 4;
    private const int UP_SKILL_LV = 5;
    private const int SET_TACTICS = 6;
    private const int REMOVE_EQUIP = 7;
    private const int ACTIVE_EQUIP_SEAT = 8;
    private const int UP_EXP_SINGEL = 9;
    private const int UP_LEVEL = 10;
    private const int COMPOSE_HERO = 11;
    private const int SYNC_HERO_INFO = 12;
    private const int HERO_FETTER_UP = 13;
    private const int ACTIVE_WEAPON = 15; //神兵激活
    private const int UP_STAR_WEAPON = 16; //神兵升级

    public HeroService()
    { }

    #endregion

    #region Override Function

    /// <summary>
    /// Processes the message.
    /// </summary>
    /// <param name="conn">Conn.</param>
    /// <param name="data">Data.</param>
    public override void ProcessMessage(ConnectBase conn, ByteBuffer data)
    {
        // One byte selects the operation. Every case then reads a boolean success flag before
        // anything else, and reads the payload after it only when that flag is true.
        int opSuccess = data.readByte();

        switch (opSuccess)
        {
            case SET_DEED:          //任命副本武将
                {
                    // On success the hero record comes first, then one item deletion record, then
                    // the activity state and main action count sections; reordering these calls
                    // would misread every later field.
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        AddHeroInfo(data);
                        ItemService.DeleteItemInfo(data);

                        //任命活动
                        ActivityData.SetActivityState(data);
                        ActivityData.SetActiMainActionCount(data);
                    }
                }
                break;
            case UP_QUALITY:        //品质升级
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        AddHeroInfo(data);
                        // The new coin total is the current amount minus the cost: 1000 coins with
                        // a cost of 200 leaves 800.
                        int nCoinCost = data.readInt();
                        RoleResData.SetCount(ResType.COIN, RoleData.CoinNum - nCoinCost);

                        #region 物品
                        // A count followed by that many item records; a count of zero adds
                        // nothing.
                        int nCount = data.readInt();
                        for (int i = 0; i < nCount; i++)
                        {
                            ItemService.AddItemInfo(data);
                        }
                        #endregion

                        // Reputation from the reply is added to the running total rather than
                        // replacing it.
                        int nReputationNum = data.readInt();
                        RoleData.ReputationNum += nReputationNum;

                        QuestPanel.UpdateAllQuests(data);
                        QuestActivity.UpdateAllActivities(data);

                        //英雄升级
                        ActivityData.SetActivityState(data);
                        ActivityData.SetActiMainActionCount(data);
                        // Resets the selected hero item's type after the upgrade; this
                        // dereferences ClickedOne, so a hero item must be selected when this reply
                        // arrives.
                        HeroBasicPanel.ClickedOne.heroType = HeroItem.HeroType.Normal;
                    }
                    // The result flag is set on failure as well, so the panel receives the outcome
                    // either way.
                    HeroPostPanel.UpQualityRes = bIsSuccess;
                    break;
                }
            case UP_STAR:           //升星
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        int nCount = data.readInt();

                        for (int i = 0; i < nCount; i++)
                        {
                            // Each hero in the list is rebuilt with isStarFrom set, which makes
                            // CreateHeroInfo adjust ItemData.NeedItemList for the hero's
                            // achievement ids according to its new star level.
                            AddHeroInfo(data, false, false, 0, false, true);
                        }

                        QuestPanel.UpdateAllQuests(data);
                        QuestActivity.UpdateAllActivities(data);

                        ActivityData.SetActivityState(data);
                        ActivityData.SetActiMainActionCount(data);
                        HeroBasicPanel.ClickedOne.heroType = HeroItem.HeroType.Normal;
                    }
                    HeroAchievePanel.UpStarRes = bIsSuccess;
                    break;
                }
            case UP_EXP:        //英雄升经验
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        // A hero count precedes the hero records, followed by a single item
                        // deletion record and the quest section.
                        int nCount = data.readInt();
                        for (int i = 0; i < nCount; i++)
                        {
                            AddHeroInfo(data);
                        }

                        ItemService.DeleteItemInfo(data);
                        QuestPanel.UpdateAllQuests(data);
                    }
                    // The bag view is refreshed whether or not the operation succeeded.
                    BagPanel.ItemRefresh();
                    break;
                }
            case UP_SKILL_LV:   //英雄技能升级
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        // SetSkillLv consumes the skill fields, so the skill point, coin and quest
                        // reads that follow start at the right offset.
                        SetSkillLv(data);
                        RoleService.UpdateRoleSkillPoint(data);

                        int nCoinCost = data.readInt();
                        RoleResData.SetCount(ResType.COIN, RoleData.CoinNum - nCoinCost);

                        QuestPanel.UpdateAllQuests(data);
                        QuestActivity.UpdateAllActivities(data);

                        ActivityData.SetActivityState(data);
                        ActivityData.SetActiMainActionCount(data);
                    }
                    HeroSkillPanel.SkillUpRes = bIsSuccess;

                    break;
                }
            case SET_TACTICS:   //任命政务
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        // Appointing a post carries one hero record and one added item record,
                        // followed by the activity and quest sections in this order.
                        AddHeroInfo(data);
                        ItemService.AddItemInfo(data);

                        QuestActivity.UpdateAllActivities(data);
                        ActivityData.SetActivityState(data);
                        QuestPanel.UpdateAllQuests(data);
                        ActivityData.SetActiMainActionCount(data);
                        // After the state updates, the government post view, the tactics panel
                        // and, when present, the tactics bag are refreshed; GetInst can return
                        // null for the bag, hence the check.
                        HeroBasicPanel.ClickedOne.GovPostCtrl();

                        // 任命装备改变后刷新SCR_TacticsPanel和TacticsBagPanel
                        SCR_TacticsPanel.GetInst().Open();
                        TacticsBagPanel component = TacticsBagPanel.GetInst();
                        if (component != null)
                        {
                            component.ChangeInfo();
                        }
                    }

                    // These three run on success and on failure, and both f_instance references
                    // must exist when the reply arrives.
                    HeroBasicPanel.f_instance.ResfeshRedPoint();
                    TacticsBagPanel.PostEquipRes = bIsSuccess;
                    TacticsInfoPanel.f_instance.ChangeValues();
                    break;
                }
            case REMOVE_EQUIP:  //卸下装备
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        // Removal uses the same layout as appointing: one hero record, then one
                        // added item record for the returned equipment.
                        AddHeroInfo(data);
                        ItemService.AddItemInfo(data);

                        // Reputation is credited from EquipEquiped.returnReputation, a value held
                        // on the client, not read from this reply.
                        RoleData.ReputationNum += EquipEquiped.returnReputation;

                        QuestPanel.UpdateAllQuests(data);
                        ActivityData.SetActivityState(data);
                        ActivityData.SetActiMainActionCount(data);

                        // When the removal is part of a change or wear action, the flag is cleared
                        // and the method returns here. This skips the panel refreshes below, the
                        // result flag and the closing FetterData.ChangeRedState.
                        if (TacticsBagPanel.ChangeOrWear)
                        {
                            TacticsBagPanel.ChangeOrWear = false;
                            return;
                        }

                        HeroBasicPanel.ClickedOne.GovPostCtrl();
                        SCR_TacticsPanel.GetInst().Open();
                        TacticsBagPanel component = TacticsBagPanel.GetInst();
                        if (component != null)
                        {
                            component.ChangeInfo();
                        }
                    }

                    HeroBasicPanel.f_instance.ResfeshRedPoint();
                    TacticsBagPanel.PostEquipRes = bIsSuccess;
                    TacticsInfoPanel.f_instance.ChangeValues();
                    break;
                }
            case ACTIVE_EQUIP_SEAT:     //配装开启
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        // The hero is rebuilt with isNew set, so CreateHeroInfo adds the costs of
                        // its unfilled post seats to NeedItemList. Each following deletion passes
                        // isEquipSet, which decrements the consumed item's NeedItemList entry
                        // while it is above zero.
                        AddHeroInfo(data, false, false, 0, true);

                        int nItemCount = data.readInt();
                        for (int j = 0; j < nItemCount; j++)
                        {
                            ItemService.DeleteItemInfo(data, true);
                        }

                        //配装激活活动
                        ActivityData.SetActivityState(data);
                        ActivityData.SetActiMainActionCount(data);
                    }
                    // The equip panel's result flag is set whatever the outcome.
                    EquipNormal.ActiveRes = bIsSuccess;
                    break;
                }
            case UP_EXP_SINGEL:         //英雄单体升级
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        // Single-hero level up carries no item list; only the hero, quest,
                        // activity and action count sections follow.
                        AddHeroInfo(data);

                        QuestPanel.UpdateAllQuests(data);
                        QuestActivity.UpdateAllActivities(data);

                        //升级武将
                        ActivityData.SetActivityState(data);
                        ActivityData.SetActiMainActionCount(data);
                    }
                    BagPanel.ItemRefresh();
                    HeroPropertyPanel.UpExpRes = bIsSuccess;
                    break;
                }
            case UP_LEVEL:              //英雄升级
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        AddHeroInfo(data);

                        // Consumed items arrive as a count plus that many deletion records.
                        int nCount = data.readInt();
                        for (int i = 0; i < nCount; i++)
                        {
                            ItemService.DeleteItemInfo(data);
                        }

                        QuestPanel.UpdateAllQuests(data);
                        QuestActivity.UpdateAllActivities(data);

                        ActivityData.SetActivityState(data);
                        ActivityData.SetActiMainActionCount(data);
                    }
                    // The property panel's result flag is set whatever the outcome.
                    HeroPropertyPanel.UpLevelRes = bIsSuccess;

                    break;
                }
            case COMPOSE_HERO:          //武将兑换
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        // Every hero is added with bRecruitAward and index 0, so each is inserted
                        // at the front of ZoneData.m_RecruitArr; with two heroes, the second one
                        // read ends up before the first.
                        int nHeroCount = data.readInt();
                        for (int heroIndex = 0; heroIndex < nHeroCount; heroIndex++)
                        {
                            AddHeroInfo(data, false, true, 0, true);
                        }

                        ItemService.DeleteItemInfo(data);

                        QuestPanel.UpdateAllQuests(data);

                        ActivityData.SetActivityState(data);
                        ActivityData.SetActiMainActionCount(data);

                    }

                    // Everything from here runs regardless of success: panel modes are reset, the
                    // list is refreshed, and the recruit panel is re-run with the current size of
                    // m_RecruitArr.
                    HeroListPanel.typePanelStr = string.Empty;
                    HeroMsgPanel.fromType = HeroMsgPanel.FromType.Normal;
                    HeroListPanel.GetInst().msgPanel.Type = 0;

                    HeroBasicPanel.f_instance.RefreshList(-1);
                    HeroBasicPanel.f_instance.GetRes = bIsSuccess;
                    HeroBasicPanel.f_instance.AddHeroMask(HeroBasicPanel.ClickedOne);
                    HeroBasicPanel.f_instance.isPlayAnimator = true;
                    HeroBasicPanel.f_instance.ResfeshRedPoint();
                    RecruitShowPanel.GetInst().m_bToCompose = true;

                    // UI state is saved for later skipping only when the award panel is not in its
                    // once mode.
                    if (!RecruitAwardPanel.GetInst().m_bIsOnce)
                    {
                        CSUISkipMgr.f_instance.BeginSaveUIState();
                    }
                    RecruitPanel.GetInst().ReRecruitFun(ZoneData.m_RecruitArr.Count, false);
                    // Rebinds the confirm button's click handler to the show panel's confirm
                    // function, replacing whatever handler was assigned before.
                    EventTriggerListener.Get(RecruitShowPanel.GetInst().CardItem.m_ConfirmBtn.gameObject).onClick = RecruitShowPanel.GetInst().OnConfirmFun;

                    HeroListPanel.GetInst().panelType = global::HeroListPanel.PanelType.Message;

                    // Hides the main back button and sets the UI camera depth to 1 once the
                    // exchange has been processed.
                    MainBackBtn.f_instance.IsOpen(false);
                    MainUIManager.f_instance.m_UICamera.depth = 1f;
                    break;
                }
            case SYNC_HERO_INFO:        //同步英雄信息
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        //更新武将信息
                        AddHeroInfo(data);

                        // For a hero synced by the activity panel, the flag is cleared and the
                        // method returns right after the hero record. No role, quest or equipment
                        // data is read, and the closing FetterData.ChangeRedState is skipped.
                        if (ActivityPanel.GetInst().m_bIsActivityHero == true)
                        {
                            ActivityPanel.GetInst().m_bIsActivityHero = false;
                            return;
                        }

                        //处理角色属性、技能点
                        RoleService.UpdateRoleInfo(data);
                        RoleService.UpdateRoleSkillPoint(data);

                        QuestPanel.UpdateAllQuests(data);
                        QuestActivity.ResetAllActivities(data);

                        ActivityData.SetActivityState(data);

                        // 在武将装备特殊属性还没成功同步到客户端时 UI上英雄的属性不对，需要刷新英雄属性在界面上显示的值
                        HeroListPanel.GetInst().basicPanel.RefreshHeroData();

                        //更新装备
                        int nEquipCount = data.readInt();
                        // Runs from 1 to nEquipCount inclusive, giving nEquipCount item records.
                        // Each goes through UpdateItemInfo, which sets the held count to the
                        // server's value instead of adding to it.
                        for (int i = 1; i <= nEquipCount; i++)
                        {
                            ItemService.UpdateItemInfo(data);
                        }

                        // In this reply the action count section comes after the equipment list,
                        // not directly after the activity state as in the other cases.
                        ActivityData.SetActiMainActionCount(data);

                        //刷新装备面板数据
                        HeroEquipPanel.GetInst().NormalPanel.SetData();
                        //刷新属性面板数据
                        HeroListPanel.GetInst().propertyPanel.SetData();
                        //刷新个人面板
                        HeroListPanel.GetInst().achievePanel.SetData();
                    }
                    break;
                }
            case HERO_FETTER_UP:        //羁绊升级
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        // Hero id, new level and coin total come before the two lists, but they
                        // are stored only after both lists are read.
                        int nHeroId = data.readInt();
                        int nHeroLv = data.readInt();
                        int nCoin = data.readInt();

                        int size = data.readInt();
                        for (var j = 0; j < size; j++)
                        {
                            AddHeroInfo(data);
                        }

                        size = data.readInt();
                        for (var j = 0; j < size; j++)
                        {
                            // A second count, then that many records handled by
                            // RoleService.AddBatmanInfo.
                            RoleService.AddBatmanInfo(data, true, false);
                        }

                        // The indexer writes the level whether or not the id already has an entry;
                        // FetterCoin is replaced, not adjusted.
                        HeroData.ContactLvs[nHeroId] = nHeroLv;
                        RoleData.FetterCoin = nCoin;

                        // Makes the contact panel's temporary hero item the selected hero.
                        HeroBasicPanel.ClickedOne = HeroListPanel.GetInst().contactRect.tempHeroItem;
                    }
                    ContactRect.ContactUpRes = bIsSuccess;
                    break;
                }
            case ACTIVE_WEAPON: //神兵激活
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        // The hero is rebuilt with isStarFrom set, which also updates NeedItemList
                        // for its achievement ids.
                        AddHeroInfo(data, false, false, 0, false, true);
                        ActivityData.SetActivityState(data);
                        ActivityData.SetActiMainActionCount(data);
                        
                        // The item flag is set only if the item id is already known locally; an
                        // unknown id is read and then ignored.
                        int itemId = data.readInt();
                        if (ItemData.IsHaveInServer(itemId))
                        {
                            ItemData.GetItemInfo(itemId).bIsWeaponActived = true;
                        }
                    }

                    HeroWeaponPanel.WeaponActiveRes = bIsSuccess;
                    break;
                }
            case UP_STAR_WEAPON: //神兵升级升星
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        AddHeroInfo(data, false, false, 0, false, true);
                        ActivityData.SetActivityState(data);
                        ActivityData.SetActiMainActionCount(data);         
                        
                        // The cost type selects the final section. A value of 1 means one item
                        // deletion record follows, 2 means a gold amount to subtract follows, and
                        // any other value has nothing more to read.
                        int upType = data.readInt();
                        if (upType == 1)
                        {
                            ItemService.DeleteItemInfo(data);
                        }
                        else if (upType == 2)
                        {
                            RoleData.GoldNum -= data.readInt();
                        }
                    }

                    HeroWeaponPanel.UpExpRes = bIsSuccess;
                    break;
                }
        }

        // Runs after every case that reaches the end of the switch, including failures and unknown
        // operation codes.
        FetterData.ChangeRedState();
    }

    /// <summary>
    /// 英雄信息同步
    /// </summary>
    /// <param name="data"></param>
    public static void AddHeroInfo(ByteBuffer data, bool bBattleAward = false, bool bRecruitAward = false, int nIndex = 0, bool isNew = false, bool isStarFrom = false)
    {
        // An id of -1 marks an absent hero: only the id is read and nothing is stored.
        int nID = data.readInt();
        if (nID == (int)(-1))
        {
            return;
        }

        // Defaults used when the hero is not yet known; in that case they are replaced with the
        // new values below.
        int oldLevel = 1;
        float oldExp = 0;
        HeroInfo oldInfo = HeroData.GetHeroInfo(nID);
        if (oldInfo != null)
        {
            oldLevel = oldInfo.iLevel;
            oldExp = oldInfo.fExp;

            //保存旧的属性值
            if (HeroBasicPanel.ClickedOne != null && nID == HeroBasicPanel.ClickedOne.info.iListID)
            {
                // Stores the selected hero's stats in HeroBasicPanel.oldValues before they are
                // replaced.
                HeroBasicPanel.oldValues.ResetValue(oldInfo);
            }
        }

        // CreateHeroInfo reads the remainder of the hero record from the buffer.
        HeroInfo newInfo = CreateHeroInfo(nID, data, isNew: isNew, isStarFrom: isStarFrom);
        // Carries forward the previous level and exp. An existing level 5 hero arriving at level 7
        // gets iOldLevel 5 and iLevel 7, while a hero seen for the first time gets old values
        // equal to its new ones, so no change shows.
        if (oldInfo != null)
        {
            newInfo.iOldLevel = oldLevel;
            newInfo.fOldExp = oldExp;
        }
        else
        {
            newInfo.iOldLevel = newInfo.iLevel;
            newInfo.fOldExp = newInfo.fExp;
        }

        HeroData.SetHeroData(newInfo);
        
        // Contact data is checked only once HeroData reports it initialized.
        if (HeroData.isInitContactData)
        {
            HeroData.CheckSingleContact(newInfo);
        }

        if (bBattleAward)
        {
            BattleData.m_BattleItemInfo.iBattleHeroArr.Add(newInfo.iListID);
        }

        // Recruit heroes are inserted at nIndex, shifting later entries; nIndex must lie between 0
        // and the list's count for Insert to succeed.
        if (bRecruitAward)    //招募获得武将，加入招募数组
        {
            RecruitInfo info = new RecruitInfo();
            info.iIndex = nIndex;
            info.nHeroInfo = newInfo;
            ZoneData.m_RecruitArr.Insert(nIndex, info);
        }

        //刷新头像信息
        if (HeroBasicPanel.ClickedOne != null && HeroBasicPanel.ClickedOne.info.iListID == newInfo.iListID)
        {
            // The selected item gets the new object. Otherwise every list item with the same list
            // id is repointed, not just the first match.
            HeroBasicPanel.ClickedOne.info = newInfo;
        }
        else
        {
            for (int i = 0; i < HeroBasicPanel.HeroItems.Count; i++)
            {
                if (HeroBasicPanel.HeroItems[i].info.iListID == newInfo.iListID)
                {
                    HeroBasicPanel.HeroItems[i].info = newInfo;
                }
            }
        }
    }

    /// <summary>
    /// 英雄信息，换用这个
    /// </summary>
    public static HeroInfo CreateHeroInfo(int id, ByteBuffer data, bool isNew = false, bool isStarFrom = false)
    {
        // Flags hero data as changed before any field is read.
        HeroData.isRefresh = true;

        // Fields below are read in exactly the sender's order; inserting or dropping a read shifts
        // every later value.
        HeroInfo newInfo = HeroInfo.New(id);

        newInfo.iLevel = data.readInt();
        // Experience arrives as an int and is stored in a float field; the level's exp cap comes
        // from HeroData, not from the buffer.
        newInfo.fExp = data.readInt();
        newInfo.fLimitExp = HeroData.HeroLimitExp(newInfo.iLevel);
        newInfo.iAttack = data.readInt();
        newInfo.iHp = data.readInt();
        newInfo.iDefence = data.readInt();
        newInfo.iForce = data.readInt();
        newInfo.iResourcefulness = data.readInt();
        newInfo.iRuleWorld = data.readInt();
        newInfo.iPolity = data.readInt();
        newInfo.iCharm = data.readInt();
        newInfo.iHitRatio = data.readInt();
        newInfo.fResumeHp = data.readInt();
        newInfo.fAddAttack = data.readInt();
        newInfo.fAddHp = data.readInt();
        newInfo.fAddDefence = data.readInt();
        newInfo.fAddForce = data.readInt();
        newInfo.fAddResourcefulness = data.readInt();
        newInfo.fAddRuleWorld = data.readInt();
        newInfo.fAddPolity = data.readInt();
        newInfo.fAddCharm = data.readInt();
        newInfo.fAddHitRatio = data.readInt();
        newInfo.fAddResumeHp = data.readInt();
        // Ratios arrive scaled by 100, so 1234 becomes 12.34; formatting to two decimals and
        // parsing back keeps two decimal places.
        newInfo.fCriticalRatio = float.Parse((data.readInt() / 100.0f).ToString("f2"));
        newInfo.fBlockRatio = float.Parse((data.readInt() / 100.0f).ToString("f2"));
        newInfo.fResHp = data.readInt();
        newInfo.fPower = data.readInt();
        newInfo.fTowerResHp = data.readInt();
        newInfo.fTowerPower = data.readInt();
        newInfo.iSoliderNum = data.readInt();
        newInfo.iQuality = data.readInt();

        // Icon and frame names are derived locally from quality rather than read from the buffer.
        newInfo.sIconBgName = HeroData.QualityColor(newInfo.iQuality);
        newInfo.sNewIconBgName = HeroData.NewQualityColor(newInfo.iQuality);
        newInfo.sFrameTitBg = HeroData.NewQualityBgColor(newInfo.iQuality);
        newInfo.sFrameTit = HeroData.FrameTit(newInfo.iQuality);

        newInfo.iStarLevel = data.readInt();
        newInfo.iStarExp = data.readInt();
        newInfo.lCreateTime = data.readLong();

        // The equip count is read here, but the advance and achieve lookups run before the equip
        // pairs themselves are read.
        int nCount = data.readInt();

        // These lookups depend on the quality and star level read above, so those reads must come
        // first.
        newInfo.AdvanceInfo = HeroData.GetAdvanceInfo(newInfo.iListID, newInfo.iQuality);
        newInfo.AchieveInfo = HeroData.GetAchieveInfo(newInfo.iListID, newInfo.iStarLevel);

        newInfo.sStarTitle = HeroData.GetStarTitle(newInfo.iListID, newInfo.iStarLevel);

        // A count followed by key/value pairs; a repeated key overwrites its earlier value.
        for (int i = 1; i <= nCount; i++)
        {
            int nKey = data.readInt();
            int nValue = data.readInt();
            if (!newInfo.Equips.ContainsKey(nKey))
            {
                newInfo.Equips.Add(nKey, nValue);
            }
            else
            {
                newInfo.Equips[nKey] = nValue;
            }
        }

        nCount = data.readInt();
        // Tactics pairs follow the equips in the same key/value form.
        for (int j = 1; j <= nCount; j++)
        {
            int nKey = data.readInt();
            int nValue = data.readInt();
            if (!newInfo.Tactics.ContainsKey(nKey))
            {
                newInfo.Tactics.Add(nKey, nValue);
            }
            else
            {
                newInfo.Tactics[nKey] = nValue;
            }
        }

        // For a new hero, post seat i uses Equips key i+1. Any seat whose value is missing or not
        // 1 adds 1 to NeedItemList for every key in its Consume map. With three posts and Equips
        // {1:1, 2:0}, seats 2 and 3 count.
        if (isNew)
        {
            List<HeroGovPostInfo> listPosts = newInfo.AdvanceInfo.SubPostInfo.GovPostInfos;
            for (int i = 0; i < listPosts.Count; i++)
            {
                int nIndex = i + 1;
                if (!newInfo.Equips.ContainsKey(nIndex) || (newInfo.Equips.ContainsKey(nIndex) && newInfo.Equips[nIndex] != 1))
                {
                    foreach (var key in listPosts[i].Consume.Keys)
                    {
                        if (!ItemData.NeedItemList.ContainsKey(key))
                        {
                            ItemData.NeedItemList.Add(key, 1);
                        }
                        else
                        {
                            ItemData.NeedItemList[key]++;
                        }
                    }
                }
            }
        }

        // For a new or star-updated hero, each achievement id is added to NeedItemList with count
        // 1 when the star level is below 10, and ids already present are left alone. At 10 or
        // above, the count is decremented if positive.
        if (isNew || isStarFrom)
        {
            HeroAchieveInfo achievInfo = newInfo.AchieveInfo;
            for (int j = 0; j < achievInfo.AchieveIds.Count; j++)
            {
                int key = achievInfo.AchieveIds[j];
                if (newInfo.iStarLevel < 10)
                {
                    if (!ItemData.NeedItemList.ContainsKey(key))
                    {
                        ItemData.NeedItemList.Add(key, 1);
                    }
                }
                else
                {
                    if (ItemData.NeedItemList.ContainsKey(key) && ItemData.NeedItemList[key] > 0)
                    {
                        ItemData.NeedItemList[key]--;
                    }
                }
            }
        }

        // Achievements and skills follow as two more count-prefixed pair lists.
        nCount = data.readInt();
        for (int i = 1; i <= nCount; i++)
        {
            int nKey = data.readInt();
            int nValue = data.readInt();
            if (!newInfo.Achieves.ContainsKey(nKey))
            {
                newInfo.Achieves.Add(nKey, nValue);
            }
            else
            {
                newInfo.Achieves[nKey] = nValue;
            }
        }

        nCount = data.readInt();
        for (int k = 1; k <= nCount; k++)
        {
            int nKey = data.readInt();
            int nValue = data.readInt();
            if (!newInfo.Skills.ContainsKey(nKey))
            {
                newInfo.Skills.Add(nKey, nValue);
            }
            else
            {
                newInfo.Skills[nKey] = nValue;
            }
        }

        // Weapon star and weapon exp are the last two ints of the hero record.
        int starLv = data.readInt();
        newInfo.iWeaponStar = starLv;
        int starExp = data.readInt();
        newInfo.fWeaponExp = starExp;

        return newInfo;
    }

    /// <summary>
    /// 升级主动技能
    /// </summary>
    public static void SetSkillLv(ByteBuffer data)
    {
        // Consumes the skill id, level and book point ints so the caller's next reads stay
        // aligned; the values are not stored here.
        int nSkillID = data.readInt();
        int nSkillLv = data.readInt();
        int nBookPoint = data.readInt();
    }

    /// <summary>
    /// 删除英雄信息
    /// </summary>
    public static void DelHeroInfo(ByteBuffer data)
    {
        // Consumes the hero id int from the buffer.
        int nHeroID = data.readInt();     //英雄ID
    }

    #endregion Override Function
}
