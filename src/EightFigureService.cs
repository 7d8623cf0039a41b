/************************************************************
日期：2016/10/18
说明：伍重天梯协议实现
************************************************************/
using System;
using System.Collections.Generic;


/// <summary>
/// Handles ladder-mode server messages by a one-byte subtype. It rebuilds the shared opponent
/// record in BattleData.m_EightFigureInfo, then refreshes EightFigurePanel. A robot opponent's
/// stats come from config tables, with per-hero overrides kept in m_RobotArr.
/// </summary>
public class EightFigureService : IService
{
    /// <summary>
    /// These codes match the first byte of each message. Value 5 has no case, so it falls to
    /// default and is ignored.
    /// </summary>
    private const Int32 SETTLE = 1;    //结算
    private const Int32 AWARD = 2;    //领取奖励
    private const Int32 RESET = 3;    //重置本层
    private const Int32 NEXT = 4;    //挑战下一层
    private const Int32 SYNC_INFO = 6;    //同步信息
    /// <summary>
    /// Holds the hp and power the server sent for each hero of the current robot opponent.
    /// updateEightFigureInfo replaces it and GetRobotInfo searches it. It is static, so all
    /// instances share it.
    /// </summary>
    static List<EightFigureRobotInfo> m_RobotArr;

    public EightFigureService()
    {

    }

    /// <summary>
    /// Each case reads its fields in the exact order the server writes them. Skipping or reordering
    /// one read shifts every read after it. Unknown subtypes read nothing past the type byte.
    /// </summary>
    public override void ProcessMessage(ConnectBase conn, ByteBuffer data)
    {
        int type = data.readByte();
        bool isOk = false;
        int count = 0;
        int i = 0;
        switch (type)
        {
            case SETTLE:
                isOk = data.readBoolean();
                // A failed settle carries no more data, so the handler returns without touching
                // any state or UI.
                if (!isOk)
                {
                    return;
                }

                int nWarStar = data.readInt();
                // The second int is subtracted from the soldier count. For example, 120 minus 30
                // leaves 90.
                BatmanPanel.SoldierCount -= data.readInt();

                RoleData.m_iEBFWarStar = nWarStar;
                // The opponent block sits between the star and soldier values and the hero list,
                // so this call must stay at this point in the read sequence.
                updateEightFigureInfo(data);


                //修改武将信息
                count = data.readInt();

                int nHeroId = 0;
                // Each entry is a hero id followed by remaining hp and power, written onto the
                // cached local hero.
                for (i = 0; i < count; i++)
                {
                    nHeroId = data.readInt();

                    HeroInfo heroInfo = HeroData.GetHeroInfo(nHeroId, false);
                    heroInfo.fResHp = data.readInt();
                    heroInfo.fPower = data.readInt();
                }

                //成就
                QuestActivity.UpdateAllActivities(data);

                // Each of these helpers reads its own section of the payload, so the call order
                // mirrors the server's layout.
                ActivityData.SetActivityState(data);

                ActivityData.SetActiMainActionCount(data);


                //每日任务
                QuestPanel.UpdateAllQuests(data);

                // This call takes no buffer, so only the red-point flag is left to read after it.
                BattleData.BattleItemArrInit();



                PVPPanel.UpdateRedPoint(data.readBoolean());


                // The result panel opens only when at least one star was earned. A zero-star
                // settle updates data without showing it.
                if (nWarStar > 0)
                {
                    PassCompletePanel.GetInst().ShowResult(true);
                }

                break;
            case AWARD:
                // Type 1 grants the award now and adds it to owned resources. Type 2 means it was
                // already claimed: amounts are shown, and role and item state are read from the
                // server. Any other value reads nothing more.
                int nNewAwardType = data.readInt();

                if (nNewAwardType == 1)    //获取到了奖励
                {
                    // Clears the award display list before the currency and item entries are
                    // appended to it.
                    BattleData.AwardInfoInit();

                    int nEBF = data.readInt();
                    int nCoin = data.readInt();

                    // AddCount changes owned totals. The AwardItemFun calls below only queue
                    // display entries, using 0 as the item id for currencies.
                    RoleResData.AddCount(ResType.EIGHT_FIGURE, nEBF);
                    RoleResData.AddCount(ResType.COIN, nCoin);

                    BattleData.AwardItemFun(ResType.EIGHT_FIGURE, nEBF, 0);
                    BattleData.AwardItemFun(ResType.COIN, nCoin, 0);

                    ItemInfo item;
                    // Collects the items parsed from the buffer, so the most recent one can be
                    // read back for the display.
                    List<ItemInfo> list = new List<ItemInfo>();

                    //获得道具信息
                    count = data.readInt();
                    // The entry just appended is the last one in the list. The count check skips
                    // the award when AddItemInfo did not append anything.
                    for (i = 1; i <= count; i++)
                    {
                        int prevCount = list.Count;
                        ItemService.AddItemInfo(data, list);

                        if (list.Count > prevCount)
                        {
                            item = list[list.Count - 1];

                            if (item != null)
                            {
                                BattleData.AwardItemFun(ResType.ITEM, item.iNewNum, item.iListID);
                            }
                        }
                    }
                }
                else if (nNewAwardType == 2) //副本已获取奖励了
                {
                    // Here the amounts are only displayed, not added to resources. The role info
                    // read next carries the role state from the server.
                    int nEBF = data.readInt();
                    int nCoin = data.readInt();

                    BattleData.AwardItemFun(ResType.EIGHT_FIGURE, nEBF, 0);
                    BattleData.AwardItemFun(ResType.COIN, nCoin, 0);

                    //角色信息
                    RoleService.UpdateRoleInfo(data);

                    //获得道具信息
                    count = data.readInt();
                    for (i = 1; i <= count; i++)
                    {
                        ItemService.UpdateItemInfo(data);
                    }
                }

                // Both paths mark the award as claimed (2), the same code the server sends for an
                // already-claimed award, before the panel redraws.
                if (BattleData.m_EightFigureInfo != null)
                {
                    BattleData.m_EightFigureInfo.m_AwardType = 2;
                }

                EightFigurePanel.GetInst().ReShowAwardFun();

                break;
            case RESET:
                isOk = data.readBoolean();
                if (!isOk)
                {
                    return;
                }

                updateEightFigureInfo(data);

                // A reset carries the new challenge count after the opponent block.
                RoleData.m_iEBFWarCount = data.readInt();

                HeroData.ResetServerInfo(true);

                EightFigurePanel.GetInst().ShowInfo(false, false);

                break;
            case NEXT:
                isOk = data.readBoolean();
                if (!isOk)
                {
                    return;
                }

                updateEightFigureInfo(data);
                
                // Differs from RESET and SYNC_INFO only in passing true as the first ShowInfo
                // argument.
                EightFigurePanel.GetInst().ShowInfo(true, false);

                break;
            case SYNC_INFO:
                isOk = data.readBoolean();
                if (!isOk)
                {
                    return;
                }

                updateEightFigureInfo(data);

                EightFigurePanel.GetInst().ShowInfo(false, false);
                break;

            default:
                break;
        }

    }
    //public for other service call
    public static void RefreshEightFigure()
    {
    }

    /// <summary>
    /// Installs a fresh record in BattleData before reading. A cp id of 0 leaves a record with only
    /// iCpId set and reads nothing more. A robot flag of 1 selects config-driven stats; otherwise
    /// full hero data follows in the buffer.
    /// </summary>
    public static void updateEightFigureInfo(ByteBuffer data)
    {
        EightFigureInfo info = new EightFigureInfo();

        BattleData.m_EightFigureInfo = info;

        info.iCpId = data.readInt();
        if (info.iCpId == 0)
        {
            return;
        }

        int i = 0;
        int count = 0;

        int nNewAwardType = data.readInt();

        info.m_AwardType = nNewAwardType;

        info.m_ID = data.readInt();
        info.m_IsRobot = (data.readInt() == 1);
        // The five defender slots are fixed-size arrays. Slots that are not filled keep 0 or null.
        info.m_DefendNPCs = new int[5];
        info.m_DefendHeros = new int[5];
        info.m_DefendHeroInfos = new HeroInfo[5];
        info.m_TempHeroInfos = new HeroInfo[5];
        info.m_BatmanDic = new Dictionary<int, BatmanInfo>();
        info.m_JiBan = new Dictionary<int, int>();

        if (info.m_IsRobot)  // 机器人
        {

            info.m_Name = data.readUTF();
            count = data.readInt();

            int nHeroID = 0;
            int nHp = 0;
            int nPower = 0;

            // Replaced for each robot opponent, so lookups only see this opponent's heroes.
            m_RobotArr = new List<EightFigureRobotInfo>();
            for (i = 0; i < count; i++)
            {
                EightFigureRobotInfo robot = new EightFigureRobotInfo();

                nHeroID = data.readInt();
                nHp = data.readInt();
                nPower = data.readInt();
                robot.iHeroId = nHeroID;
                robot.iHp = nHp;
                robot.iPower = nPower;

                m_RobotArr.Add(robot);
            }

            // Stats come from the PVPRobot_Common row keyed by the robot id. RobotPower is parsed
            // as a float and truncated, so "1234.9" becomes 1234.
            ConfigRow cr = ConfigData.GetValue("PVPRobot_Common", info.m_ID.ToString());
            info.m_HeadIcon = int.Parse(cr.GetValue("RobotIcon"));
            info.m_TitleId = int.Parse(cr.GetValue("TitleId"));
            info.m_Lv = int.Parse(cr.GetValue("RobotLevel"));
            info.m_Attack = (int)float.Parse(cr.GetValue("RobotPower"));
            info.m_RobQuality = int.Parse(cr.GetValue("Quality"));
            info.m_RobStarLevel = int.Parse(cr.GetValue("StarLevel"));
            info.m_RobATKDifficulty = float.Parse(cr.GetValue("ATKDifficulty"));
            info.m_RobDEFDifficulty = float.Parse(cr.GetValue("DEFDifficulty"));
            info.m_RobHPDifficulty = float.Parse(cr.GetValue("HPDifficulty"));

            // Reads RobotHero1 through RobotHero5 and stops at the first 0. If RobotHero3 is 0,
            // only slots 0 and 1 are filled.
            for (i = 0; i < 5; i++)
            {
                int nRobotHero = int.Parse(cr.GetValue("RobotHero" + (i + 1)));
                if (nRobotHero == 0)
                {
                    break;
                }
                int nHeroId = int.Parse(ConfigData.GetValue("NPC_Common", nRobotHero.ToString(), "HeroID"));
                int nBaseHp = int.Parse(ConfigData.GetValue("NPC_Common", nRobotHero.ToString(), "Hp"));
                // The scaled hp is truncated. A base of 1000 with HPDifficulty 1.25 gives 1250;
                // with 0.333 it gives 333.
                int newHp = (int)(nBaseHp * info.m_RobHPDifficulty);

                info.m_DefendNPCs[i] = nRobotHero;
                info.m_DefendHeros[i] = nHeroId;

                // Each slot gets two records: a new temporary HeroInfo and the local hero info.
                // The chained assignments give both the same level, quality, star, icon background
                // and frame.
                HeroInfo heroInfo = new HeroInfo();
                info.m_TempHeroInfos[i] = heroInfo;
                info.m_DefendHeroInfos[i] = HeroData.GetLocalHeroInfo(nHeroId, true);
                HeroInfo curInfo = info.m_DefendHeroInfos[i];

                heroInfo.iListID = nHeroId;
                heroInfo.iLevel = curInfo.iLevel = info.m_Lv;
                heroInfo.iQuality = curInfo.iQuality = info.m_RobQuality;
                heroInfo.iStarLevel = curInfo.iStarLevel = info.m_RobStarLevel;
                heroInfo.sIconBgName = curInfo.sIconBgName = HeroData.QualityColor(info.m_RobQuality);
                heroInfo.sFrameTit = curInfo.sFrameTit = HeroData.FrameTit(info.m_RobQuality);

                // Overrides apply only when the server sent an entry for this hero id. A server hp
                // of 0 means the scaled config hp is used: with newHp 1250, 0 gives 1250 while 800
                // gives 800. iHp is always the scaled value.
                if (GetRobotInfo(nHeroId) != null)
                {
                    if (GetRobotInfo(nHeroId).iHp == 0)
                    {
                        heroInfo.fResHp = curInfo.fResHp = (int)newHp;
                    }
                    else
                    {
                        heroInfo.fResHp = curInfo.fResHp = (int)(GetRobotInfo(nHeroId).iHp);
                    }

                    heroInfo.fPower = curInfo.fPower = (int)(GetRobotInfo(nHeroId).iPower);
                    heroInfo.iHp = curInfo.iHp = (int)newHp;
                }
            }


        }
        else //非机器人
        {
            info.m_Name = data.readUTF();
            info.m_HeadIcon = data.readInt();
            info.m_TitleId = data.readInt();
            info.m_Lv = data.readInt();
            info.m_Attack = data.readInt();

            // The robot tuning fields are zeroed for a player opponent.
            info.m_RobQuality = 0;
            info.m_RobStarLevel = 0;
            info.m_RobATKDifficulty = 0;
            info.m_RobDEFDifficulty = 0;
            info.m_RobHPDifficulty = 0;

            count = data.readInt();

            // Always walks all five slots. The first count slots read a position and then the hero
            // data; the remaining slots are cleared.
            for (i = 0; i < 5; i++)
            {
                if (i < count)
                {
                    //位置	
                    int nPos = data.readInt();
                    info.m_DefendHeroInfos[i] = HeroService.CreateHeroInfo(nPos, data, false, false);
                    info.m_DefendHeros[i] = info.m_DefendHeroInfos[i].iListID;
                }
                else
                {
                    info.m_DefendHeroInfos[i] = null;
                    info.m_DefendHeros[i] = 0;
                }

            }

            info.m_BatmanLv = data.readInt();
            info.m_BatmanNum = data.readInt();

            int nNum = data.readInt();
            for (i = 0; i < nNum; i++)
            {
                BatmanInfo BInfo = RoleService.AddBatmanInfo(data, false, true);
                // The dictionary is keyed by list id. Dictionary.Add throws if the same id appears
                // twice.
                info.m_BatmanDic.Add(BInfo.iListID, BInfo);
            }


            nNum = data.readInt();
            for (i = 0; i < nNum; i++)
            {
                // C# evaluates arguments left to right, so the first int read is the key and the
                // second is the value.
                info.m_JiBan.Add(data.readInt(), data.readInt());
            }
        }


    }

    /// <summary>
    /// Linear search that returns the first robot entry with a matching hero id, or null when there
    /// is none.
    /// </summary>
    static public EightFigureRobotInfo GetRobotInfo(int nHeroId)
    {
        EightFigureRobotInfo robot = null;

        for (int i = 0; i < m_RobotArr.Count; i++)
        {
            if (m_RobotArr[i].iHeroId == nHeroId)
            {
                robot = m_RobotArr[i];
                break;
            }
        }

        return robot;
    }
}
