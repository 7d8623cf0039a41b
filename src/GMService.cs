/*******************************
日期:2016-12-30
功能：GM调试协议
********************************/

using System;
using System.Collections.Generic;

using UnityEngine;



/// <summary>
/// Applies the results of debug commands sent back by the server to local client data. After every
/// message, including unknown subtypes, it refreshes the red-point indicators.
/// </summary>
public class GMService : IService
{
    private const Int32 GM_ROLE_VALUE = 1;    //角色值操作
    private const Int32 GM_ADD_ITEM = 2;    //添加道具
    private const Int32 GM_ADD_HERO = 3;    //添加武将
    private const Int32 GM_ADD_ITEMS = 4;    //添加道具数组
    private const Int32 GM_CHECK = 5;    //切自
    /// <summary>
    /// DIAMOND, EQUIP and HERO reuse values 1 to 3. They are entry tags inside a GM_CHECK payload,
    /// not message subtypes, so they do not collide with GM_ROLE_VALUE and the others.
    /// </summary>
    private const Int32 DIAMOND = 1;    //添加钻石
    private const Int32 EQUIP = 2;    //添加装备
    private const Int32 HERO = 3;    //添加武将
    private const Int32 GM_DEL_HERO = 6;    //删除武将
    private const Int32 GM_CHECK_RESET = 7;
    private const Int32 GM_THROUGHT_BATTLE = 8;    //通关副本
    private const Int32 GM_ADD_TITLE = 9;    //添加头衔
    private const Int32 GM_NB = 10;    //到处挂
    private const Int32 GM_ELITE_BATTLE = 11;    //通关精英本
    private const Int32 GM_NEW_MAIL = 12;    //发送新邮件
    private const Int32 GM_GUIDE_SKIP = 13;    //跳过新手引导
    private const Int32 GM_ADD_FETTER_COIN = 14;    //添加缘分点
    private const Int32 GM_COMMAND_RETURN = 15;    //GM命令返回


    public GMService()
    {

    }

    /// <summary>
    /// Failed results use break rather than return, so the red-point refresh at the end still runs.
    /// </summary>
    public override void ProcessMessage(ConnectBase conn, ByteBuffer data)
    {
        int type = data.readByte();
        bool isOk = false;
        int count = 0;
        int i = 0;
        int j = 0;

        switch (type)
        {
            case GM_ROLE_VALUE:
                isOk = data.readBoolean();
                if (!isOk)
                {
                    break;
                }

                // Role info, then quests, then activities: this call order matches the buffer
                // layout.
                RoleService.UpdateRoleInfo(data);

                //每日任务、成就
                QuestPanel.UpdateAllQuests(data);
                QuestActivity.UpdateAllActivities(data);
                break;

            case GM_ADD_ITEM:
                isOk = data.readBoolean();
                if (!isOk)
                {
                    break;
                }
                ItemService.AddItemInfo(data);
                break;

            case GM_ADD_HERO:
                isOk = data.readBoolean();
                if (!isOk)
                {
                    break;
                }
                count = data.readInt();
                for (i = 0; i < count; i++)
                {
                    // GM_ADD_HERO and GM_NB pass true as the fifth argument, while GM_CHECK passes
                    // false.
                    HeroService.AddHeroInfo(data, false, false, 0, true, false);
                }

                //每日任务、成就
                QuestPanel.UpdateAllQuests(data);
                QuestActivity.UpdateAllActivities(data);

                break;

            case GM_ADD_ITEMS:
                isOk = data.readBoolean();
                if (!isOk)
                {
                    break;
                }
                count = data.readInt();
                for (i = 1; i <= count; i++)
                {
                    ItemService.AddItemInfo(data);
                }
                break;

            case GM_CHECK:
                // GM_CHECK has no success flag. It reads a count of entries, each tagged 1, 2 or
                // 3. Any other tag consumes no further bytes for that entry.
                count = data.readInt();

                for (i = 1; i <= count; i++)
                {
                    int iType = data.readInt();
                    switch (iType)
                    {
                        case DIAMOND:
                            //INT 钻石
                            RoleResData.SetCount(ResType.DIAMOND, RoleData.GoldNum + data.readInt());
                            break;

                        case EQUIP:
                            //INT 装备
                            int itemNum = data.readInt();
                            for (j = 1; j <= itemNum; j++)
                            {
                                ItemService.AddItemInfo(data);
                            }

                            break;

                        case HERO:
                            //武将
                            int heroNum = data.readInt();
                            for (j = 1; j <= heroNum; j++)
                            {

                                HeroService.AddHeroInfo(data, false, false, 0, false, false);
                            }

                            break;
                    }
                }

                // These three fields are read as times, type, state. GM_CHECK_RESET reads them as
                // times, state, type, so each order must match its own message.
                RoleData.CheckTimes = data.readInt();
                RoleData.CheckType = data.readInt();
                RoleData.CheckState = data.readBoolean();

                // GM_CHECK passes false here, while GM_CHECK_RESET passes true.
                MainScenePanel.GetInst().SetCheckState(false);

                //每日任务、成就
                QuestPanel.UpdateAllQuests(data);

                break;

            case GM_DEL_HERO:
                isOk = data.readBoolean();

                if (!isOk)
                {
                    break;
                }

                HeroService.DelHeroInfo(data);
                break;
            case GM_CHECK_RESET:
                if (data.readBoolean())
                {
                    RoleData.CheckTimes = data.readInt();
                    RoleData.CheckState = data.readBoolean();
                    RoleData.CheckType = data.readInt();
                    MainScenePanel.GetInst().SetCheckState(true);
                }
                break;

            case GM_THROUGHT_BATTLE:
                if (data.readBoolean())
                {
                    //普通本
                    count = data.readInt();
                    // The chapter and capital lists are replaced before rebuilding, so they hold
                    // only this message's entries.
                    BattleData.m_ChaperArr = new List<ChaperInfo>();
                    BattleData.m_GoodChaperArr = new List<ChaperInfo>();
                    ZoneData.m_CapitalArr = new List<CapitalInfo>();

                    for (i = 0; i < count; i++)
                    {
                        BattleData.AddChaperInfo(data, 0);
                    }

                    //开启请求新手本, 刷新数据
                    count = data.readInt();
                    for (i = 0; i < count; i++)
                    {
                        BattleData.AddNewChaperInfo(data, 0);
                    }
                    //关卡数组
                    count = data.readInt();
                    for (i = 0; i < count; i++)
                    {
                        int iNewMapID = data.readInt();
                        int iSourceID = 0;
                        int iStar = 0;
                        int iPass = 0;

                        // Each capital holds source id, star and pass triples. Any pass value of 1
                        // marks it passed: values 0, 1, 0 give bPass true. Stars are appended to
                        // the iStarArr of the info that SetCapitalInfo returns.
                        CapitalInfo info = ZoneData.SetCapitalInfo(iNewMapID);
                        info.iSourceIDArr = new List<int>();

                        int iStarCount = data.readInt();
                        for (j = 0; j < iStarCount; j++)
                        {
                            iSourceID = data.readInt();
                            info.iSourceIDArr.Add(iSourceID);

                            iStar = data.readInt();
                            info.iStarArr.Add(iStar);

                            iPass = data.readInt();
                            if (iPass == 1)
                            {
                                info.bPass = true;
                            }
                        }

                    }

                    //精英本
                    count = data.readInt();
                    for (i = 0; i < count; i++)
                    {
                        BattleData.AddChaperInfo(data, 1);
                    }

                    //开启请求新手本, 刷新数据
                    count = data.readInt();
                    for (i = 0; i < count; i++)
                    {
                        BattleData.AddNewChaperInfo(data, 1);
                    }

                    //关卡数组
                    count = data.readInt();
                    for (i = 0; i < count; i++)
                    {
                        // Each elite zone entry is a zone id, a star value and a count.
                        int nZoneId = data.readInt();

                        ZoneWarInfo info = ZoneData.SetZoneWarInfo(nZoneId);


                        info.iMapID = nZoneId;
                        info.iStar = data.readInt();

                        info.iCount = data.readInt();
                    }

                    //关卡星数
                    count = data.readInt();
                    for (i = 0; i < count; i++)
                    {
                        // This message passes true to AddZoneStarInfo; GM_ELITE_BATTLE passes
                        // false.
                        BattleData.AddZoneStarInfo(data, true);
                    }
                    //刷新打过的碎片数
                    if (SCR_ChapterPanel.GetInst() != null)
                    {
                        // Re-initialised only when the chapter panel instance exists.
                        SCR_ChapterPanel.GetInst().InitZoneID();
                    }

                }

                break;

            case GM_ADD_TITLE:
                isOk = data.readBoolean();

                if (!isOk)
                {
                    break;
                }

                int nTitle = data.readInt();
                // Duplicate titles are skipped, so each id appears in the list at most once.
                if (!RoleData.m_listTitles.Contains(nTitle))
                {
                    RoleData.m_listTitles.Add(nTitle);
                }

                break;
            case GM_NB:
                if (data.readBoolean())
                {
                    RoleService.UpdateRoleInfo(data);

                    //更新武将
                    count = data.readInt();
                    // The needed-item list is cleared before the heroes are re-added.
                    ItemData.NeedItemList.Clear();
                    for (i = 0; i < count; i++)
                    {
                        HeroService.AddHeroInfo(data, false, false, 0, true, false);
                    }

                    // The batman level sits between the hero list and the batman list in the
                    // buffer.
                    RoleData.m_iBatmanLv = data.readInt();

                    //更新蝙蝠侠信息
                    count = data.readInt();
                    for (i = 0; i < count; i++)
                    {
                        RoleService.AddBatmanInfo(data, true, false);
                    }

                    //更新物品信息
                    count = data.readInt();
                    for (i = 1; i <= count; i++)
                    {
                        ItemService.AddItemInfo(data);
                    }

                    //每日任务、成就
                    QuestPanel.UpdateAllQuests(data);
                    QuestActivity.UpdateAllActivities(data);
                }
                break;
            case GM_ELITE_BATTLE:
                if (data.readBoolean())
                {
                    //精英本
                    BattleData.m_GoodChaperArr = new List<ChaperInfo>();

                    count = data.readInt();
                    for (i = 0; i < count; i++)
                    {
                        BattleData.AddChaperInfo(data, 1);
                    }

                    //开启请求新手本, 刷新数据
                    count = data.readInt();
                    for (i = 0; i < count; i++)
                    {
                        BattleData.AddNewChaperInfo(data, 1);
                    }

                    //更新关卡星数
                    count = data.readInt();
                    for (i = 0; i < count; i++)
                    {
                        BattleData.AddZoneStarInfo(data, false);
                    }
                }
                break;
            case GM_NEW_MAIL:
                if (data.readBoolean())
                {
                    UMailPanel.UpdateRedPoint(true);
                }
                break;
            case GM_GUIDE_SKIP:
                int iGuideID = data.readInt();
                Guide.Skip(iGuideID);
                break;
            case GM_ADD_FETTER_COIN:
                // Overwrites the fetter coin total with the server's value instead of adding to
                // it.
                RoleData.m_iFetterCoin = data.readInt();
                break;
            case GM_COMMAND_RETURN:
                bool bReturn = data.readBoolean();
                break;

            default:
                break;
        }

        //红点
        if (HeroListPanel.GetInst() != null)
        {
            // Hero and batman red states refresh only while their panels exist.
            HeroData.ChangeRedState();
        }
        if (BatmanPanel.GetInst() != null)
        {
            BatmanData.ChangeRedState();
        }
        // The fetter red state and its main-screen dot update after every message.
        FetterData.ChangeRedState();
        MainScenePanel.GetInst().m_RedPoint[(int)RedPointType.FETTER].SetActive(FetterData.IsShowRedPoint());
    }
}
