/*
 * Handles shop, resource exchange, recruit card draw and holiday activity replies, choosing a
 * branch by the first byte of the buffer. Shop and exchange replies are handed whole to their
 * panels. The recruit reply is parsed inline in this order: zone counts, currency deduction,
 * replacement records, replacement positions, a UI refresh, then quest, activity and hero data.
 * The holiday replies start with a result code, where 0 carries a payload and negative codes only
 * show a message. The instance fields i and size are loop counters shared by several branches.
 */
using Assets.Code.UI.Common;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoleResourseService : IService
{
    private const int SHOW_GOOD                     = 1;
    private const int BUY_GOOD                      = 2;
    private const int REFRESH_SHOP                  = 3;
    private const int DIAMOND_COIN                  = 4;
    private const int DIAMOND_STRENTH               = 5;
    private const int DIAMOND_FOOD                  = 6;
    private const int RECRUIT_CARD                  = 7;
    private const int DIAMOND_SKILL_POINT           = 8;
    private const int HOLIDAY_BUYGIFT_GOLD          = 9;
    private const int HOLIDAY_BUYGIFT_CUMULATIVE    = 10;
    private const int HOLIDAY_INIT                  = 11;

    /// <summary>
    /// Reused as the loop counter by several branches and passed to AddHeroInfo and AddItemInfo as
    /// the record index, so it holds the last loop's end value between messages.
    /// </summary>
    private int i;
    private int size;

    public override void ProcessMessage(ConnectBase conn, ByteBuffer data)
    {
        int op = data.readByte();
        switch (op)
        {
            case SHOW_GOOD:
                ShopPanel.GetInst().InitShopPanel(data);
                // When EquipAcquire.BasicCtrl is true, Unity's Invoke calls the method named
                // "Open" after a 0.5 second delay; otherwise the panel opens at once.
                if (EquipAcquire.BasicCtrl)
                {
                    AutoSellPanel.GetInst().Invoke("Open", 0.5f);
                }
                else
                {
                    AutoSellPanel.GetInst().Open();
                }
                break;
            case BUY_GOOD:
                ShopPanel.GetInst().BuyGoodCallBack(data);
                break;
            case REFRESH_SHOP:
                ShopPanel.GetInst().Refresh(data);
                break;
            // DIAMOND_COIN and DIAMOND_FOOD share the same callback; only DIAMOND_STRENTH has its
            // own.
            case DIAMOND_COIN:
                DiamondToRes.GetInst().ServerCallBack(data);
                break;
            case DIAMOND_STRENTH:
                DiamondToRes.GetInst().StrenthCallBack(data);
                break;
            case DIAMOND_FOOD:
                DiamondToRes.GetInst().ServerCallBack(data);
                break;
            case RECRUIT_CARD:
                bool isOk = data.readBoolean();
                // A failed draw returns without reading anything else from the buffer.
                if (!isOk)
                {
                    return;
                }
                else
                {
                    ZoneData.ZoneArrInit();

                    int type = data.readInt();
                    int times = data.readInt();
                    ZoneData.RefreshZoneInfo(type, times);      // 服务器设定的次数刷新

                    //刷新钻石或铜币左面次数(冗余)
                    int leftTimes = data.readInt();
                    // useType selects how the draw was paid for: 1 diamonds, 2 coins, 3 and 4 a
                    // specific item or else diamonds, 5 diamonds.
                    int useType = data.readInt();
                    int useNum = data.readInt();
                    // In the audit edition the locally saved card count is lowered by one. The key
                    // suffix swaps useType 1 and 2 and keeps any other value, so useType 2 reads
                    // "HaveThatCardNum1", subtracts 1 and saves it back. int.Parse throws unless
                    // the stored value is numeric text.
                    if (ApplicationEntry.ms_bAuditEdition)
                    {

                        int num = 0;
                        if (useType == 1)
                        {
                            num = 2;
                        }
                        else if (useType == 2)
                        {
                            num = 1;
                        }
                        else num = useType;
                        int nLastDiamondNum = 0;
                        nLastDiamondNum = int.Parse(Assets.Code.SaveData.CSSaveData.GetData("HaveThatCardNum" + num)) - 1;
                        Assets.Code.SaveData.CSSaveData.saveData("HaveThatCardNum" + num.ToString(), nLastDiamondNum);
                        if (RecruitPanel.GetInst() != null)
                        {
                            RecruitPanel.GetInst().RefreshNum();
                        }

                    }

                    // Left counts are stored only while RecruitPanel.inst is set; types 7 and 8
                    // both write m_iSuperLeftCount, and types 2, 5 and unlisted types change
                    // nothing.
                    if (RecruitPanel.inst != null)
                    {
                        switch (type)
                        {
                            case 1:
                                RoleData.m_iDiamLeftCount = leftTimes;
                                break;
                            case 2:
                                break;
                            case 4:
                                RoleData.m_iCoinLefiCount = leftTimes;

                                break;
                            case 5:
                                break;

                            case 7:
                                RoleData.m_iSuperLeftCount = leftTimes;
                                break;

                            case 8:
                                RoleData.m_iSuperLeftCount = leftTimes;
                                break;
                        }
                    }

                    // Deducts the cost locally. For useTypes 3 and 4 a held item is used instead
                    // of diamonds: for example, with 2 of iZengYuanId held and useNum 300, the
                    // item count drops to 1, useNum becomes 0 and diamonds stay unchanged. A
                    // useType outside 1 to 5 deducts nothing.
                    if (useType == 1)
                    {
                        RoleResData.AddCount(ResType.DIAMOND, -useNum);
                    }
                    else if (useType == 2)
                    {
                        RoleResData.AddCount(ResType.COIN, -useNum);
                    }
                    else if(useType == 3)
                    {
                        if (RecruitPanel.GetItemNumById(BaseData.iZengYuanId) > 0)
                        {
                            ChangeItemCountById(BaseData.iZengYuanId);
                            useNum = 0;
                        }      
                        RoleResData.AddCount(ResType.DIAMOND, -useNum);
                    }
                    else if(useType == 4)
                    {
                        if (RecruitPanel.GetItemNumById(BaseData.iYanfaId) > 0)
                        {
                            ChangeItemCountById(BaseData.iYanfaId);
                            useNum = 0;
                        }                        
                        RoleResData.AddCount(ResType.DIAMOND, -useNum);

                    }
                    else if (useType == 5)
                    {
                        RoleResData.AddCount(ResType.DIAMOND, -useNum);

                    }

                    string nextTime = data.readUTF();
                    string nextTimeForOld = data.readUTF();

                    ZoneData.RefreshZoneCDInfo(nextTime, nextTimeForOld);

                    // Each replacement record starts with a type int: 1 is read as a hero record
                    // and any other value as an item record. The loop index is passed along with
                    // it.
                    int itemReplaceSize = data.readInt();
                    for (i = 0; i < itemReplaceSize; i++)
                    {
                        // Reusing type here overwrites the recruit type read earlier; that value
                        // has already been used by the switch above and is not read again.
                        type = data.readInt();
                        if (type == 1)
                        {
                            HeroService.AddHeroInfo(data, false, true, i);
                        }
                        else
                            ItemService.AddItemInfo(data, null, null, null, true, i);
                    }
                    int posSize = data.readInt();
                    int newID = 0;
                    int originalID = 0;

                    // Each position pair is appended to ZoneData.m_ReplaceArr as a RecruitInfo
                    // with the new index and the original id.
                    for (i = 0; i < posSize; i++)
                    {
                        RecruitInfo recuitinfo = new RecruitInfo();
                        newID = data.readInt();
                        originalID = data.readInt();
                        recuitinfo.iIndex = newID;
                        recuitinfo.iOldID = originalID;
                        ZoneData.m_ReplaceArr.Add(recuitinfo);
                    }
                    BaseData.m_DiamondFreeState = false;

                    // Only the UI refresh depends on the scene; the reads below run in every
                    // scene, which keeps the buffer position correct.
                    if (SceneManager.GetActiveScene().name == "MainInterface")
                    {
                        // For a holiday draw, BuyCount grows by the number of entries in
                        // m_RecruitArr. The UI state is saved and ShowDrawCard is called only when
                        // the award container is hidden; otherwise the container is reopened.
                        // IsDrawCard is then cleared so the next draw goes through the normal
                        // recruit panel.
                        if (HolidayActivityPanel.f_instance.IsDrawCard)
                        {
                            //AddGift积分统计
                            HolidayActivityData.BuyCount += ZoneData.m_RecruitArr.Count;

                            if (!HolidayActivityPanel.f_instance._AwardCon.gameObject.activeSelf)
                            {
                                CSUISkipMgr.f_instance.BeginSaveUIState();
                            }
                            if (!HolidayActivityPanel.f_instance._AwardCon.gameObject.activeSelf)
                            {
                                HolidayActivityPanel.f_instance.ShowDrawCard();
                            }
                            else
                            {
                                HolidayActivityPanel.f_instance._AwardCon.Open();
                            }
                            HolidayActivityPanel.f_instance.ChangeIntegral();
                            HolidayActivityPanel.f_instance.IsDrawCard = false;
                        }
                        else
                        {
                            // UI state is saved before ReRecruitFun only when m_bIsOnce is false
                            // on the award panel.
                            if (!RecruitAwardPanel.GetInst().m_bIsOnce)
                            {
                                CSUISkipMgr.f_instance.BeginSaveUIState();
                            }
                            RecruitPanel.GetInst().ReRecruitFun(ZoneData.m_RecruitArr.Count, true);
                        }
                    }

                    //日常任务数据刷新
                    QuestPanel.UpdateAllQuests(data);
                    //段位数据刷新
                    QuestActivity.UpdateAllActivities(data);
                    //读取LIMIT数据
                    ActivityData.SetActivityState(data);
                    //收藏卡活动刷新服务器数据
                    ActivityData.SetActiMainActionCount(data);

                    //刷新ZoneData.m_HeroArr
                    size = data.readInt();
                    // Hero records are read without a record index, unlike the replacement loop
                    // above.
                    for (i = 0; i < size; i++)
                    {
                        HeroService.AddHeroInfo(data, false, false, 0, false);
                    }
                    // Hero, Batman and Fetter red states are recomputed after all hero data from
                    // this reply has been applied.
                    HeroData.ChangeRedState();
                    BatmanData.ChangeRedState();
                    FetterData.ChangeRedState();
                }
                break;

            case DIAMOND_SKILL_POINT:
                {
                    // The skill point callback reads its part of the buffer first, and the quest
                    // data follows it in the same buffer.
                    DiamondToSkillPoint.ServerCallBack(data);
                    QuestPanel.UpdateAllQuests(data);
                }
                break;
            case HOLIDAY_BUYGIFT_GOLD:
                {
                    int result = data.readInt();
                    //-1  参数错误
                    //-2  剩余积分不足
                    //-3  兑换超过限制
                    switch (result)
                    {
                        case 0:
                            {
                                int length = data.readInt();
                                int itemNum = data.readInt();
                                // On success the order is: length, item count, that many item
                                // records, then the shop index and its new count.
                                for (i = 0; i < itemNum; i++)
                                {
                                    ItemService.AddItemInfo(data, null, null, null, true, i);
                                }
                                int index = data.readInt();
                                int count = data.readInt();
                                HolidayActivityData.ChangeShopData(index, count);
                               
                                //扣掉兑换卡
                                ItemInfo info = ItemData.GetItemInfo(ItemData.ItemType.Basic, 800019);
                                // Subtracts the ConsumeNumber configured for this shop index from
                                // the held count; for example, with ConsumeNumber 2 and iHaveNum 5
                                // the stored count becomes 3.
                                info.iHaveNum -= int.Parse(ConfigData.GetValue("PrizeShop_Common", index.ToString(), "ConsumeNumber"));
                                ItemData.SetData(info);
                                HolidayActivityPanel.f_instance._ShopCon.ReShopItemInfo(index);
                                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("82037"));
                                break;
                            }
                        case -1:
                            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("82034"));
                            break;
                        case -2:
                            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("82033"));
                            break;
                        case -3:
                            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("82035"));
                            break;
                        default:
                            break;
                    }
                    // Cleared for every result code, including unknown ones, so another exchange
                    // can be sent.
                    HolidayActivityPanel.f_instance.IsExChangeShop = false;
                }
                break;
            case HOLIDAY_BUYGIFT_CUMULATIVE:
                {
                    int result = data.readInt();
                    //-1 参数错误
                    //--2 尚未完成该项
                    //--3 已领取过了
                    switch(result)
                    {
                        case 0:
                            {
                                // On success the order is: length, gift index, item count, then
                                // that many item records.
                                int length = data.readInt();
                                int index = data.readInt();
                                int itemNum = data.readInt();
                                for (i = 0; i < itemNum; i++)
                                {
                                    ItemService.AddItemInfo(data, null, null, null, true, i);
                                }
                                HolidayActivityData.ChangeAddGiftData(index);        
                                HolidayActivityPanel.f_instance._AddGiftCon.ReAddGiftItemInfo(index);
                                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("82038"));
                                break;
                            }
                        case -1:
                            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("82034"));
                            break;
                        case -2:
                            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("82036"));
                            break;
                        case -3:
                            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60083"));
                            break;
                        default:
                            break;
                    }
                    // Cleared for every result code, including unknown ones, so another claim can
                    // be sent.
                    HolidayActivityPanel.f_instance.IsGetAddGift = false;
                }
                break;
            case HOLIDAY_INIT:
                {
                    int result = data.readInt();
                    switch (result)
                    {
                        case 0:
                            {
                                // The holiday data is read and the UI state saved before the panel
                                // opens; the negative codes only log a message and open nothing.
                                HolidayActivityData.InitHolidayData(data);
                                CSUISkipMgr.f_instance.BeginSaveUIState();
                                HolidayActivityPanel.f_instance.Open();
                                break;
                            }
                        case -1:
                            Debug.Log("未知错误");
                            break;
                        case -2:
                            Debug.Log("节日活动暂未开放");
                            break;
                        default:
                            break;
                    }
                }
                break;
            default:
                break;
        }
    }

    private void ChangeItemCountById(int itemId)
    {
        // Treats a missing item as zero held; the count is lowered by one only when it is
        // positive, so it never goes below zero here.
        int num = ItemData.GetItemInfo(itemId) == null ? 0 : ItemData.GetItemInfo(itemId).iHaveNum;
        int useNum = 1;
        if (num > 0)
        {
            ItemData.FreshItemNum(itemId, num - useNum);
        }

    }
}
