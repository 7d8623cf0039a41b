/*
 * Decodes item-related server replies and keeps the client item store, role resources and reward
 * displays in step with them. ProcessMessage reads an operation byte and a success flag, then on
 * success walks the rest of the payload by calling shared readers in a fixed order.
 * DeleteItemInfo, AddItemInfo and UpdateItemInfo are also called by HeroService on the same
 * buffer. Each reader consumes a fixed record layout, changes ItemData and ends with red-state
 * refreshes. SetTacticsInfoValue derives an item's bonus attributes from config data and a
 * star-based percentage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ItemService : IService
{
    #region Singleton

    /// <summary>
    /// Operation codes compared with the first byte of a message; a value not listed here matches
    /// no case and nothing else is read.
    /// </summary>
    private const int ITEM_SELL = 1;       //道具出售
    private const int ITEM_USE = 2;        //使用道具
    private const int ITEM_SYN = 3;        //装备洗炼
    private const int ITEM_COMPOSE = 4;        //装备合成
    private const int ITEM_UP_STAR = 5;   //装备升星
    private const int AUTO_SELL = 6;      //自动出售
    private const int BOX_AWARD = 7;      //宝箱产出物品
    private const int ALL_BOX_AWARD = 8;      //任务活动宝箱产出物品
    private const int EFFECT_ITEM_USE = 9;
    private const int ITEM_COMPOSE_CHANGE = 10; //装备一键合成

    public ItemService()
    {
    }

    #endregion

    #region Override Function

    public override void ProcessMessage(ConnectBase conn, ByteBuffer data)
    {
        // A boolean follows the operation byte, and the rest of the payload is read only when it
        // is true.
        int opSuccess = data.readByte();
        switch (opSuccess)
        {
            case ITEM_SELL:
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        // The sold item's deletion record comes before the coin return.
                        ItemService.DeleteItemInfo(data);

                        int nReturnNum = data.readInt();
                        // Coins rise by the returned amount: 500 coins plus a return of 120 gives
                        // 620.
                        RoleResData.SetCount(ResType.COIN, RoleData.CoinNum + nReturnNum);
                    }
                    SellRect.Result = bIsSuccess;
                    break;
                }
            case ITEM_USE:
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        ItemService.DeleteItemInfo(data);
                        // No result flag is set for this case, and the bag refresh happens only on
                        // success.
                        RoleService.UpdateRoleInfo(data);
                        QuestPanel.UpdateAllQuests(data);
                        BagPanel.ItemRefresh();
                    }

                    break;
                }
            case ITEM_SYN:
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        // Refining sends one deletion and one added item, then the coin cost: 1000
                        // coins less a cost of 300 leaves 700.
                        ItemService.DeleteItemInfo(data);
                        ItemService.AddItemInfo(data);

                        int nCoinCost = data.readInt();
                        RoleResData.SetCount(ResType.COIN, RoleData.CoinNum - nCoinCost);
                    }
                    IntroRect.SynRes = bIsSuccess;

                    BagPanel.ItemRefresh();
                    break;
                }
            case ITEM_COMPOSE:
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        // Composing lists each consumed item as a deletion record, then the single
                        // produced item, then the coin cost.
                        int nCount = data.readInt();
                        for (int delIndex = 1; delIndex <= nCount; delIndex++)
                        {
                            ItemService.DeleteItemInfo(data);
                        }

                        ItemService.AddItemInfo(data);

                        int nCoinCost = data.readInt();
                        RoleResData.SetCount(ResType.COIN, RoleData.CoinNum - nCoinCost);
                    }

                    // The result is delivered only to panels currently active in the hierarchy;
                    // with neither open, the outcome is read but not shown.
                    if (HeroEquipPanel.GetInst().gameObject.activeInHierarchy)
                    {
                        HeroSynEquipRectChild.Result = bIsSuccess;
                    }

                    if (BagPanel.GetInst().synRect.gameObject.activeInHierarchy)
                    {
                        IntroRect.SynRes = bIsSuccess;
                        BagPanel.ItemRefresh();
                    }

                    break;
                }
            case ITEM_UP_STAR:
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        int nCoinCost = data.readInt();
                        RoleResData.SetCount(ResType.COIN, RoleData.CoinNum - nCoinCost);

                        // Consumed items arrive as a comma-separated string that must contain only
                        // integer ids, since each entry goes through int.Parse.
                        string sItemds = data.readUTF();
                        string[] itemdsArr = sItemds.Split(',');
                        bool isBreak = false;
                        for (int i = 0; i < itemdsArr.Length; i++)
                        {
                            isBreak = ItemInfo.DeleteItem(int.Parse(itemdsArr[i]), 7);
                        }

                        // Equip data is cleared and rebuilt after the deletions and before the
                        // upgraded item is added.
                        ItemData.ClearEquipData();
                        ItemData.RefreshEquipData();

                        ItemService.AddItemInfo(data);

                        // The reply then carries a full hero record, decoded by
                        // HeroService.AddHeroInfo from the same buffer.
                        HeroService.AddHeroInfo(data);

                        QuestActivity.UpdateAllActivities(data);
                        ActivityData.SetActivityState(data);

                        QuestPanel.UpdateAllQuests(data);
                        ActivityData.SetActiMainActionCount(data);
                        FetterData.ChangeRedState();

                        // 完成装备ID改变后刷新TacticsBagPanel
                        TacticsBagPanel.GetInst().AssignItem();

                        // 装备升级改变后刷新TacticsBagPanel
                        TacticsBagPanel.GetInst().ChangeRisingItemInfo();
                    }
                    SCR_TacticsRisingStar.UpRes = bIsSuccess;
                    break;
                }
            case AUTO_SELL:
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        // Each auto-sold item arrives as a deletion record, followed by a role
                        // info section.
                        int nCount = data.readInt();
                        for (int delIndex = 1; delIndex <= nCount; delIndex++)
                        {
                            ItemService.DeleteItemInfo(data);
                        }

                        RoleService.UpdateRoleInfo(data);
                    }

                    AutoSellPanel.sellRes = bIsSuccess;
                    break;
                }
            case BOX_AWARD:
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        // The award display is reset before the box items are added with
                        // bBoxAward, so only this box's rewards are listed.
                        BattleData.AwardInfoInit();

                        ItemService.DeleteItemInfo(data);

                        int nCount = data.readInt();
                        for (int i = 1; i <= nCount; i++)
                        {
                            ItemService.AddItemInfo(data, bBoxAward: true);
                        }

                        QuestPanel.UpdateAllQuests(data);
                        BagPanel.ItemRefresh();

                    }
                    IntroRect.UseRes = bIsSuccess;

                    break;
                }
            case ALL_BOX_AWARD:
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        BattleData.AwardInfoInit();

                        ItemService.DeleteItemInfo(data);

                        int nCount = data.readInt();
                        for (int i = 1; i <= nCount; i++)
                        {
                            ItemService.AddItemInfo(data, bBoxAward: true);
                        }

                        // Each reputation entry is both added to the role total and recorded as a
                        // reputation award for display.
                        nCount = data.readInt();
                        for (int i = 1; i <= nCount; i++)
                        {
                            int nReputation = data.readInt();
                            RoleData.ReputationNum += nReputation;
                            BattleData.AwardItemFun(ResType.REPUTATION, nReputation, 0);
                        }

                        QuestPanel.UpdateAllQuests(data);
                        BagPanel.ItemRefresh();

                    }
                    IntroRect.UseRes = bIsSuccess;
                    break;
                }
            case EFFECT_ITEM_USE:       //任务活动使用道具
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        ItemService.DeleteItemInfo(data);
                        BagPanel.ItemRefresh();
                    }
                    IntroRect.EfUseRes = bIsSuccess;

                    break;
                }
            case ITEM_COMPOSE_CHANGE:
                {
                    bool bIsSuccess = data.readBoolean();
                    if (bIsSuccess == true)
                    {
                        ItemService.DeleteItemInfo(data);
                        ItemService.AddItemInfo(data);

                        BagPanel.ItemRefresh();
                    }
                    IntroRect.ComposeRes = bIsSuccess;

                    break;
                }
        }
    }

    /// <summary>
    /// 同步装备信息
    /// </summary>
    public static void UpdateItemInfo(ByteBuffer data)
    {
        // Carries an absolute count from the server, unlike AddItemInfo, which by default adds to
        // the held count.
        int nItemId = data.readInt();
        int nItemNum = data.readInt();

        //是否已经存在该道具
        if (nItemNum == 0)     //itemNum==0则表示已经不存在了
        {
            // A zero count clears only an item that is known locally and whose held count is not
            // already 0; unknown items are ignored.
            if (ItemData.IsHaveInServer(nItemId) && nItemNum != ItemData.GetItemInfo(nItemId).iHaveNum)    //当前表里有该装备，而服务器返回该装备不存在则删除该装备
            {
                ItemData.isRefresh = true;
                ItemInfo item = ItemData.GetItemInfo(nItemId);
                item.iHaveNum = 0;
                ItemData.SatisfySingle(item);
                ItemData.ChangeRedState();
            }
        }
        else
        {
            // A nonzero count creates or updates the entry only when it is missing or different:
            // local 3 and server 5 sets iHaveNum to 5, while matching counts change nothing.
            if (!ItemData.IsHaveInServer(nItemId) || (ItemData.IsHaveInServer(nItemId) && nItemNum != ItemData.GetItemInfo(nItemId).iHaveNum))    //当前表里没有该装备或数量不一致则添加该装备
            {
                ItemData.isRefresh = true;
                ItemInfo item = ItemData.GetItemInfo(nItemId, true);
                item.iHaveNum = nItemNum;
                ItemData.SetData(item);
                ItemData.SatisfySingle(item);
                ItemData.ChangeRedState();
            }
        }

        //处理剩余信息
        if (nItemNum == 0)  //itemNum==0则表示已经不存在了
        {
            // The trailing layout depends on the count. Zero is followed by three ints; nonzero by
            // eight fields including a long, then a count-prefixed id list; all are read and
            // discarded.
            data.readInt();     //equipEquiped
            data.readInt();     //iTacticsStar
            data.readInt();     //exp
        }
        else
        {
            data.readInt();     //hero无用的字段
            data.readInt();     //fight无用的字段
            data.readInt();     //reputation无用的字段
            data.readLong();    //createTime
            data.readInt();     //equipEquiped
            data.readInt();
            data.readInt();     //iTacticsStar
            data.readInt();     //exp

            int nSynCount;
            nSynCount = data.readInt();
            for (int i = 1; i <= nSynCount; i++)
            {
                int nSynId = data.readInt();
            }
        }
    }

    public static void DeleteItemInfo(ByteBuffer data, bool isEquipSet = false)
    {
        // Record is type, id and count. A count of 0 sets the held amount to 0, and any other
        // value is added to iHaveNum as sent.
        ItemData.isRefresh = true;
        int nType = data.readInt();          //道具类型
        int nItemID = data.readInt();          //道具ID
        int nDeleteCount = data.readInt();      //减少该道具数量

        // The item must already exist locally for this type and id.
        ItemInfo item = ItemData.GetItemInfo((ItemData.ItemType)nType, nItemID);
        if (nDeleteCount == 0)  //由服务器来设置该道具为不存在了
        {
            item.iHaveNum = 0;
        }
        else
        {
            item.iHaveNum += nDeleteCount;
        }

        // Hero red state is refreshed only when the hero list panel instance exists.
        if (HeroListPanel.GetInst() != null)
        {
            HeroData.ChangeRedState();
        }

        // With isEquipSet, an item consumed to open an equip seat lowers its NeedItemList count,
        // never below 0.
        if (isEquipSet && ItemData.NeedItemList.ContainsKey(nItemID) && ItemData.NeedItemList[nItemID] > 0)
        {
            ItemData.NeedItemList[nItemID]--;
        }

        ItemData.SatisfySingle(item);
        ItemData.ChangeRedState();
    }


    #region 增加装备道具
    /// <summary>
    /// 添加道具
    /// </summary>
    public static void AddItemInfo(ByteBuffer data, List<ItemInfo> nItemArr = null, List<int> nCountArr = null, List<int> nTempArr = null,
        bool bRecruitAward = false, int nIndex = 0, bool bBoxAward = false, bool bCheckNum = false)
    {
        // Record layout: type, id, count, create time, owning hero, returned reputation, star,
        // exp, then a count-prefixed list of composable ids.
        ItemData.isRefresh = true;

        int nType = data.readInt();      //道具类型
        int nItemID = data.readInt();      //道具ID

        if (ItemData.GetLocalItemInfo(nItemID) == null)
        {
            Debug.LogError("ItemData.GetLocalItemInfo(ItemId) == null" + nItemID);
        }
        // Stack limit from local item data, used below to cap counts for items already held.
        int nLimitCount = ItemData.GetLocalItemInfo(nItemID).iLimitNum;

        int nHaveCount = data.readInt();      //道具数量
        long lCreateTime = data.readLong();    //道具创建时间
        int nEquipEquiped = data.readInt();    //装备所属武将
        int nReputation = data.readInt();      //可返声望
        int nTacticsStar = data.readInt();     //装备星级
        int nExp = data.readInt();      //装备当前经验值

        int nCount = data.readInt();            //可合成装备数量

        List<int> nCanSynEquip = new List<int>();     //可合成装备数组
        for (int i = 1; i <= nCount; i++)
        {
            int nEquip = data.readInt();
            nCanSynEquip.Add(nEquip);
        }

        //装备重复获得处理
        if (nReputation > 0)
        {
            // A positive reputation value adds nReputation times the item's iReputation to the
            // total: 2 × 50 = 100.
            ItemInfo reputationItem = ItemInfo.New(nItemID);   //重复道具返回声望
            if (reputationItem == null)
            {
                Debug.LogError("itemInfo == null");
            }
            RoleData.ReputationNum += nReputation * reputationItem.iReputation;

            if (bBoxAward)
            {
                BattleData.AwardItemFun(ResType.REPUTATION, nReputation * reputationItem.iReputation, 0);
            }

            //招募重复奖励返回声望
            if (nTempArr != null && nHaveCount != 0)
            {
                nTempArr.Add(ItemData.GetLocalItemInfo(nItemID).iReputation * nReputation);
            }
        }

        //宝箱获得的道具加入奖励显示
        if (bBoxAward)
        {
            // Box rewards list the item itself unless it is type 7 with reputation returned; then
            // only the reputation award above is shown.
            if ((nType != 7 || (nType == 7 && nReputation <= 0)))
            {
                BattleData.AwardItemFun(ResType.ITEM, nHaveCount, nItemID);
            }
        }

        // A zero count adds nothing to the inventory. Recruit awards still get a cache entry
        // holding the reputation count, and the method returns before the red-state refreshes.
        if (nHaveCount == 0)
        {
            if (bRecruitAward)          //招募使用道具添加到缓存
            {
                RecruitInfo info = new RecruitInfo();
                info.iIndex = nIndex;
                info.iNum = nReputation;
                if (ZoneData.m_RecruitArr == null)
                {
                    Debug.LogError("ZoneData.m_RecruitArr== null");
                }
                ZoneData.m_RecruitArr.Insert(nIndex, info);

                //临时保存明细道具数据,用于刷新已有物品
                if (nReputation > 0)
                {
                    RecruitInfo replaceInfo = new RecruitInfo();
                    replaceInfo.iIndex = nIndex;
                    replaceInfo.iItemId = nItemID;
                    replaceInfo.iNum = nReputation;
                    ZoneData.m_ReplaceItemArr.Add(replaceInfo);
                }
            }

            if (nTempArr != null)
            {
                // For zero-count records this is the only nTempArr entry, since the one above
                // requires a nonzero count; the value is 0 when no reputation was returned.
                nTempArr.Add(ItemData.GetLocalItemInfo(nItemID).iReputation * nReputation);
            }
            return;
        }

        ItemInfo data1;
        // An unknown item is created from local data and filled with the received values; a known
        // one is updated in place.
        if (ItemData.GetItemInfo((ItemData.ItemType)nType, nItemID) == null)
        {
            data1 = ItemInfo.New(nItemID);
            if (data1 != null)
            {
                data1.iListID = nItemID;
                data1.iType = nType;
                data1.iHaveNum = nHaveCount;
                data1.iNewNum = nHaveCount;
                data1.iEquipedHero = nEquipEquiped;
                data1.IsActiveEffect = ((data1.iEquipedHero == data1.iExcHero) && (data1.iTacticsStar == ITEM_COMPOSE_CHANGE));
                data1.iReturnNum = nReputation;
                data1.lCreateTime = lCreateTime;
                data1.CanSynEquip = nCanSynEquip;
                data1.iTacticsStar = nTacticsStar;
                data1.m_uExp = nExp;
                if (nType == 7)
                {
                    // Type 7 items get their bonus attributes computed from config and star.
                    SetTacticsInfoValue(data1);
                }
                ItemData.SetData(data1);

                if (nItemArr != null)
                {
                    nItemArr.Add(data1);
                    if (nCountArr != null)
                    {
                        nCountArr.Add(nHaveCount);
                    }
                }
            }
        }
        else
        {
            data1 = ItemData.GetItemInfo((ItemData.ItemType)nType, nItemID);
            // bCheckNum replaces the held count. Otherwise the count is added, and iNewNum records
            // the amount just received.
            if (bCheckNum)
            {
                data1.iHaveNum = nHaveCount;
            }
            else
            {
                data1.iHaveNum += nHaveCount;
                data1.iNewNum = nHaveCount;
            }
            // Caps at the local limit: holding 98 and receiving 5 with a limit of 99 leaves 99.
            data1.iHaveNum = data1.iHaveNum > nLimitCount ? nLimitCount : data1.iHaveNum;
            data1.iEquipedHero = nEquipEquiped;
            data1.iTacticsStar = nTacticsStar;
            data1.m_uExp = nExp;

            if (nType == 7)
            {
                SetTacticsInfoValue(data1);
            }

            // When supplied, nItemArr gets the item and nCountArr gets the amount from this
            // record, not the total held.
            if (nItemArr != null)
            {
                nItemArr.Add(data1);
                if (nCountArr != null)
                {
                    nCountArr.Add(nHaveCount);
                }
            }

            // Equip data is rebuilt when an existing item was updated.
            ItemData.RefreshEquipData();
        }

        if (bRecruitAward)
        {
            //处理物品数据缓存与添加
            RecruitInfo info = new RecruitInfo();
            info.iIndex = nIndex;
            info.nItemInfo = data1;
            // The recruit entry records the received count when positive, otherwise the reputation
            // count.
            info.iNum = nHaveCount > 0 ? nHaveCount : nReputation;
            ZoneData.m_RecruitArr.Insert(nIndex, info);
        }

        // Every path that stores an item ends with its satisfaction check and the item and hero
        // red-state refreshes.
        ItemData.SatisfySingle(data1);
        ItemData.ChangeRedState();
        HeroData.ChangeRedState();
    }
    #endregion

    /// <summary>
    /// Removes the first entry of nArr whose iIndex equals nIndex, then stops; with no match the
    /// list is unchanged.
    /// </summary>
    private static void DealSameRecruitItem(int nIndex, ArrayList nArr)
    {
        for (int i = 0; i < nArr.Count; i++)
        {
            RecruitInfo info = (RecruitInfo)nArr[i];
            if (info.iIndex == nIndex)
            {
                nArr.Remove(info);
                break;
            }
        }
    }

    #region 战术值
    public static void SetTacticsInfoValue(ItemInfo info)
    {
        // The config table is chosen by type minus one, and the row key is the first six
        // characters of the item id as a string, so the id must have at least six digits.
        ConfigTable configTable = ItemData.ConfigLists[info.iType - 1];
        ConfigRow configRow = configTable.GetRow(info.iListID.ToString().Substring(0, 6));

        // 额外战术值加成比率
        int tempN = SCR_TacticsRisingStar.GetFumoInfo(info.iQuality).Proportions[info.iTacticsStar];        

        // Five base attributes are parsed from the config row, and each is raised by tempN
        // percent. tempN is a whole number divided by 100f so the division is not integer: a base
        // of 40 with tempN 25 gives 40 + 40 × 0.25 = 50.
        int tempOne = int.Parse(configRow.GetValue("Force"));
        int tempTwo = int.Parse(configRow.GetValue("Resourcefulness"));
        int tempThree = int.Parse(configRow.GetValue("RuleWorld"));
        int tempFour = int.Parse(configRow.GetValue("Polity"));
        int tempFive = int.Parse(configRow.GetValue("Charm"));

        // 额外战数值
        info.fForce = tempOne + tempOne * (tempN / 100f);
        info.fResourcefulness = tempTwo + tempTwo * (tempN / 100f);
        info.fRuleWorld = tempThree + tempThree * (tempN / 100f);
        info.fPolity = tempFour + tempFour * (tempN / 100f);
        info.fCharm = tempFive + tempFive * (tempN / 100f);
    }

    #endregion

    #endregion Override Free Function
}
