/*
 * Keeps battle-related client state in static fields: chapter progress and zone star lists, each
 * with a normal and an elite copy, plus battle loot and end-of-battle award lists. Server messages
 * arrive as a ByteBuffer, and each Add or Refresh method reads its fields in a fixed order, so the
 * read order must match what was written. Chapter and star methods either update an entry found by
 * id through a linear scan or append a new one. Award methods clear and then append to parallel
 * lists before GameAwardPanel is told to show them, and InitEightFigureInfo parses the defence
 * line-up and the PVP opponent records.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleData : MonoBehaviour
{
	public static List<ChaperInfo> m_ChaperArr = new List<ChaperInfo>(); // 当前章数据队列   BOSS战
	public static List<ChaperInfo> m_GoodChaperArr = new List<ChaperInfo>(); // 精英关数据队列 精英战
	public static List<ZoneStarInfo> m_ZoneStarArr = new List<ZoneStarInfo>();
	public static List<ZoneStarInfo> m_GoodZoneStarArr = new List<ZoneStarInfo>();
	public static BattleItemInfo m_BattleItemInfo = new BattleItemInfo();
	private static int[] m_AttackHeros; //自己攻击方队列（17个）
	/// <summary>
	/// Five defence slots, refilled in place by InitEightFigureInfo.
	/// </summary>
	private static int[] m_DefendHeros = new int[5]; //防御方队列（0-5 5个）
	public static EightFigureInfo m_EightFigureInfo = new EightFigureInfo();
	public static AwardInfo m_AwardInfo = new AwardInfo(); // 奖励界面剔除版本 - 单独一类 	GameAwardPanel

	/// <summary>
	/// 战斗结束奖励信息
	/// </summary>
	public static void AwardInfoInit()
	{
		// Clears all three award lists together so they stay the same length.
		m_AwardInfo.iEFCoin = 0;
		m_AwardInfo.iCoin = 0;
		m_AwardInfo.AwardItemArr.Clear();
		m_AwardInfo.AwardIdArr.Clear();
		m_AwardInfo.AwardCountArr.Clear();
	}

	public static void AwardItemFun(ResType nType,int nCount,int id = 0)
	{
		// Entry i of AwardItemArr, AwardCountArr and AwardIdArr together describe one award; id
		// stays 0 for plain resources.
		m_AwardInfo.AwardItemArr.Add(nType);
		m_AwardInfo.AwardCountArr.Add(nCount);
		m_AwardInfo.AwardIdArr.Add(id);
	}

	/// <summary>
	/// 战斗物品的次数
	/// </summary>
	/// <param name="iCoin">I coin.</param>
	/// <param name="iExp">I exp.</param>
	/// <param name="iFood">I food.</param>
	/// <param name="nItemArr">Arr.</param>
	/// <param name="nCountArr">Count arr.</param>
	/// <param name="nTempArr">Temp arr.</param>
	public static void BattleItemData(int iCoin, int iExp, int iFood, List<ItemInfo> nItemArr, List<int> nCountArr, List<int> nTempArr)
	{
		// Each call adds one battle's results at the same index in every list. These lists are
		// null until BattleItemArrInit runs.
		m_BattleItemInfo.iCoinArr.Add(iCoin);
		m_BattleItemInfo.iExpArr.Add(iExp);
		m_BattleItemInfo.iFoodArr.Add(iFood);
		m_BattleItemInfo.iBattleItemArr.Add(nItemArr);
		m_BattleItemInfo.iBattleTempArr.Add(nTempArr);
		m_BattleItemInfo.iItemCountArr.Add(nCountArr);
	}
	/// <summary>
	/// 添加战斗结算时，需要排列展示的item
	/// </summary>
	/// <param name="nItemArr"></param>
	/// <param name="nCountArr"></param>
	/// <param name="nTempArr"></param>
	public static void AddBattleAddItemInfo(List<ItemInfo> nItemArr, List<int> nCountArr, List<int> nTempArr)
	{
		// Stores the caller's list references, so later changes the caller makes to those lists
		// show up here.
		m_BattleItemInfo.iBattleAddItemArr = nItemArr;
		m_BattleItemInfo.iAddItemCountArr = nCountArr;
		m_BattleItemInfo.iAddTempCountArr = nTempArr;
	}

	public static void AwardInfoInitByID(string awardId, float rate = 1.0f)
	{
		AwardData awardData = new AwardData(awardId);

		// The lists are cleared first, so only this award is shown.
		AwardInfoInit();

		foreach (KeyValuePair<int, int> res in awardData.m_ResDic)
		{
			ResType type = (ResType)res.Key;
			int num = res.Value;
			if (type == ResType.COIN || type == ResType.EXP)
			{
				// Only COIN and EXP are scaled, rounded down: 150 at rate 1.5 gives 225, and 5 at
				// rate 0.1 gives 0. Resources that end at 0 or below are skipped.
				num = Mathf.FloorToInt(num*rate);
			}
			if (num > 0)
			{
				BattleData.AwardItemFun(type, num);
			}
		}
		foreach (KeyValuePair<int, KeyValuePair<int, int>> itemData in awardData.m_ItemDic)
		{
			// Items keep their configured count without any check; Value.Key is the item id and
			// Value.Value is the count.
			BattleData.AwardItemFun(ResType.ITEM, itemData.Value.Value, itemData.Value.Key);
		}
		// GameAwardPanel.GetInst() must return an instance, because the call is made on it
		// directly.
		GameAwardPanel.GetInst().ShowInfo(null);
	}

	/// <summary>
	/// 战斗结算数组初始化
	/// </summary>
	public static void BattleItemArrInit()
	{
		// Replaces each list named here with a new empty one, which drops earlier battle results.
		m_BattleItemInfo.iCoinArr = new List<int>();
		m_BattleItemInfo.iExpArr = new List<int>();
		m_BattleItemInfo.iFoodArr = new List<int>();
		m_BattleItemInfo.iBattleItemArr = new List<List<ItemInfo>>();
		m_BattleItemInfo.iBattleTempArr = new List<List<int>>();
		m_BattleItemInfo.iItemCountArr = new List<List<int>>();
		m_BattleItemInfo.iBattleAddItemArr = new List<ItemInfo>();
		m_BattleItemInfo.iAddItemCountArr = new List<int>();
		m_BattleItemInfo.iBattleHeroArr = new List<int>();
	}

	/// <summary>
	/// 战斗 信息添加
	/// </summary>
	/// <param name="data">Data.</param>
	public static void AddBattleHeroInfo(ByteBuffer data)
	{
		HeroService.AddHeroInfo(data, true, false, 0, false, false);
	}

	/// <summary>
	/// 业务需求 - 清除重置所有队列的关卡数据
	/// </summary>
	public static void ClearChaperInfo()
	{
		// Keeps the entries and their stars; only the challenge and purchase counts are zeroed, in
		// both lists.
		for (int i = 0; i < m_ChaperArr.Count; i++)
		{
			ChaperInfo chaperInfo = m_ChaperArr[i];
			chaperInfo.iLimitCount = 0;
			chaperInfo.iBuyCount = 0;
		}

		for (int i = 0; i < m_GoodChaperArr.Count; i++)
		{
			ChaperInfo chaperInfo = m_GoodChaperArr[i];
			chaperInfo.iLimitCount = 0;
			chaperInfo.iBuyCount = 0;
		}
	}

	/// <summary>
	/// 获取最新的章节
	/// </summary>
	/// <param name="type">Type.</param>
	public static int GetNewestChapter(int type = 0)
	{
		// Starts at 1000, so an empty list, or one whose zone ids are all 1000 or below, returns
		// 1000; otherwise the largest iZoneID wins. Type 0 picks the normal list and any other
		// value the elite list.
		int ZoneID = 1000;
		List<ChaperInfo> chaperList;
		if (type == 0)
		{
			chaperList = m_ChaperArr;
		}
		else
		{
			chaperList = m_GoodChaperArr;
		}
		
		int tmpZoneId = 0;
		for (int i = 0; i < chaperList.Count; i++)
		{
			tmpZoneId = chaperList[i].iZoneID;
			if (ZoneID < tmpZoneId)
			{
				ZoneID = tmpZoneId;
			}
		}
		return ZoneID;
	}
	public static void ClearChaperData()
	{
		// Removes every chapter and star entry, whereas ClearChaperInfo only zeroes counts.
		m_ChaperArr.Clear();
		m_GoodChaperArr.Clear();
		m_GoodZoneStarArr.Clear();
		m_ZoneStarArr.Clear();
	}

	/// <summary>
	/// 数据重置 - 次数.
	/// </summary>
	/// <param name="data"></param>
	/// <param name="type"></param>
	public static void RefreshChaperInfo(ByteBuffer data, int type = 0)
	{
		// zone ...  chaper
		int nZoneId = data.readInt();
		// All five ints are read before the lookup, so the buffer moves past this record even when
		// no chapter matches.
		int nChaperId = data.readInt();
		int star = data.readInt ();
		int nLimitCount = data.readInt();
		int nBuyCount = data.readInt();

		ChaperInfo chaper = null;
		List<ChaperInfo> chaperList;
		if (type == 0)
		{
			chaperList = m_ChaperArr;
		}
		else
		{
			chaperList = m_GoodChaperArr;
		}

		for (int i = 0; i < chaperList.Count; i++)
		{
			chaper = chaperList[i];
			// Both the zone and chapter ids must match, and every matching entry is updated. The
			// stored best star only goes up: a best of 3 with a new star of 2 stays 3.
			if (chaper.iZoneID == nZoneId && chaper.iChaperID == nChaperId)
			{
				chaper.iLimitCount = nLimitCount;
				chaper.iBuyCount = nBuyCount;
				if(chaper.iMaxStar < star)
				{
					chaper.iMaxStar = star;
				}
			}
		}
	}
	public static ChaperInfo GetChaperInfo(int nChaperId, int type = 0)  
	{
		ChaperInfo chaper = null;
		// Ids of zero or below return null without searching. Only iChaperID is compared, so when
		// the same chapter id appears in different zones, the first one is returned.
		if (nChaperId <= 0)
		{
			return chaper;
		}
		List<ChaperInfo> chaperList;
		// Type 1 selects the elite list and every other value the normal list, so for values other
		// than 0 and 1 this picks a different list than GetNewestChapter does.
		if (type == 1)
		{
			chaperList = m_GoodChaperArr;
		}
		else
		{
			chaperList = m_ChaperArr;
		}

		for (int i = 0; i < chaperList.Count; i++)
		{
			if (chaperList[i].iChaperID == nChaperId)
			{
				chaper = chaperList[i];
				break;
			}
		}
		return chaper;
	}

	/// <summary>
	/// 获取当前播放的章节Id
	/// </summary>
	/// <returns></returns>
	public static int GetOpenZoneId(int type = 0)
	{
		// Uses the same maximum search and 1000 floor as GetNewestChapter, but with this method's
		// own type mapping.
		int iZoneId = 1000;
		List<ChaperInfo> chaperList;
		if (type == 1)
		{
			chaperList = m_GoodChaperArr;
		}
		else
		{
			chaperList = m_ChaperArr;
		}
		int tmpZoneId = 0;
		for (int i = 0; i < chaperList.Count; i++)
		{
			tmpZoneId = chaperList[i].iZoneID;
			if (iZoneId < tmpZoneId)
			{
				iZoneId = tmpZoneId;
			}
		}
		return iZoneId;
	}
	/****
     * 是否存在数据，如果存在，读数据， 未存在 add
     */
	public static void AddChaperInfo(ByteBuffer data, int type = 0)
	{
		// zone ... star
		ChaperInfo chaper;
		int nZoneId = data.readInt();
		int nChaperId = data.readInt();
		// Looks the entry up by chapter id: a found entry is overwritten, otherwise a new one is
		// appended to the list chosen by type.
		chaper = GetChaperInfo(nChaperId, type);
		if (chaper == null)
		{
			chaper = new ChaperInfo();
			if (type == 0)
			{
				m_ChaperArr.Add(chaper);
			}
			else
			{
				m_GoodChaperArr.Add(chaper);
			}
		}
		chaper.iZoneID = nZoneId;
		chaper.iChaperID = nChaperId;
        chaper.iStar = data.readInt();
		// bStarChange is reset on each call and set only when the star just read beats the stored
		// best; a best of 1 and a star of 3 set the best to 3 and the flag to true.
		chaper.bStarChange = false;
		if (chaper.iMaxStar < chaper.iStar)
		{
			chaper.iMaxStar = chaper.iStar;
			// 改变星星状态
			chaper.bStarChange = true;
		}
		chaper.iLimitCount = data.readInt();
		chaper.iBuyCount = data.readInt();
	}

	/****
     * 新增战斗数据
     */
	public static void AddNewChaperInfo(ByteBuffer data, int type = 0)
	{
		// Reads only the zone and chapter ids and always appends, without looking for an existing
		// entry; star and count fields keep their defaults.
		ChaperInfo chaper = new ChaperInfo();
		chaper.iZoneID = data.readInt();
		chaper.iChaperID = data.readInt();
		if (type == 0)
		{
			m_ChaperArr.Add(chaper);
		}
		else
		{
			m_GoodChaperArr.Add(chaper);
		}
	}

	/******************ZoneStar*******************/

	public static void AddZoneStarInfo(ByteBuffer data, bool isNormal = true)
	{
		ZoneStarInfo zoneStar;
		int nZoneId = data.readInt();
		// Looks the entry up by zone id, then writes nSize star values starting at index 0. Slots
		// past nSize keep their old values, and an nSize larger than the array length throws.
		zoneStar = GetZoneStarInfo(nZoneId, isNormal);
		if (zoneStar == null)
		{
			zoneStar = new ZoneStarInfo();
			if (isNormal)
			{
				m_ZoneStarArr.Add(zoneStar);
			}
			else
			{
				m_GoodZoneStarArr.Add(zoneStar);
			}
		}
		zoneStar.iZoneID = nZoneId;
		int nSize = 0;
		int nTmp = 0;
		nSize = data.readInt();
		for (int i = 0; i < nSize; i++)
		{
			nTmp = data.readInt();
			zoneStar.iStarNumList[i] = nTmp;
		}
	}

    /// <summary>
    /// 刷新关卡星级信息
    /// </summary>
    /// <param name="data"></param>
    /// <param name="type"></param>
	public static void RefreshZoneStarInfo(ByteBuffer data, int type)
	{
		ZoneStarInfo zoneStar;
		int nZoneId = data.readInt();
		// Type 0 maps to the normal list and any other type to the elite list.
		zoneStar = GetZoneStarInfo(nZoneId, type == 0 ? true : false);
		if (zoneStar == null)
		{
			zoneStar = new ZoneStarInfo();
			if (type == 0)
			{
				m_ZoneStarArr.Add(zoneStar);
			}
			else
			{
				m_GoodZoneStarArr.Add(zoneStar);
			}
		}
		zoneStar.iZoneID = nZoneId;
		int nStarNum = data.readInt();
		// A zero marks a free slot, and the new value goes into the first one: [3,2,0] with 1
		// becomes [3,2,1]. If no slot is zero, the value is dropped.
		for (int i = 0; i < zoneStar.iStarNumList.Length; i++)
		{
			if (zoneStar.iStarNumList[i] == 0)
			{
				zoneStar.iStarNumList[i] = nStarNum;
				break;
			}
		}
	}
	public static ZoneStarInfo GetZoneStarInfo(int nZoneId, bool isNormal)
	{
		ZoneStarInfo zonePass = null;
		// Zone ids of zero or below return null; otherwise the first entry with that id is
		// returned.
		if (nZoneId <= 0)
		{
			return zonePass;
		}
		List<ZoneStarInfo> zonePassList;
		if (isNormal)
		{
			zonePassList = m_ZoneStarArr;
		}
		else
		{
			zonePassList = m_GoodZoneStarArr;
		}

		for (int i = 0; i < zonePassList.Count; i++)
		{
			if (zonePassList[i].iZoneID == nZoneId)
			{
				zonePass = zonePassList[i];
				break;
			}
		}
		return zonePass;
	}

	public static void InitEightFigureInfo(ByteBuffer data)
	{
		// 自己
		bool show = data.readBoolean();
		// When the flag is false, nothing more is read from the buffer.
		if (show == true)
		{
			// 自己的角色战力、攻击速度、冲锋速度数据
			SetSelfInfo(data);
			int count = data.readInt();
			// The first count ids fill the slots and the rest are set to 0, so a count of 3 gives
			// [a,b,c,0,0].
			for (int i = 0; i < m_DefendHeros.Length; ++i)
				m_DefendHeros[i] = (i < count) ? data.readInt() : 0;
			// 敌方
			SetEnemyInfo(data);
		}
	}

	private static void SetSelfInfo(ByteBuffer data)
	{
	}

	private static void SetEnemyInfo(ByteBuffer data)
	{
		SortedDictionary<int, EightFigureInfo> manRoleArr = new SortedDictionary<int, EightFigureInfo>();
		
		// Each record holds an id, a rank, a win count, a robot flag and a name. Robots take their
		// remaining values from the PVPRobot_Common row keyed by id, while players read further
		// fields from the buffer.
		int nSize = data.readInt();
		for (int i = 0; i < nSize; i++)
		{
			EightFigureInfo info = new EightFigureInfo();
			// 玩家自己的信息
			info.m_ID      = data.readInt();
			info.m_Rank    = data.readInt();
			info.m_WinCount        = data.readInt();
			info.m_IsRobot = data.readInt() == 1;       // 玩家 -- 机器人就只有自己的奇人
			info.m_DefendHeros  = new int[5];           // 每个角色都有5英雄
			info.m_DefendHeroInfos = new HeroInfo[5];
			info.m_TempHeroInfos = new HeroInfo[5];

			if (info.m_IsRobot)      // 机器人
			{
				ConfigRow row = ConfigData.GetValue("PVPRobot_Common", info.m_ID.ToString());
				info.m_Name       = data.readUTF();
				info.m_HeadIcon   = int.Parse(row.GetValue("RobotIcon"));
				info.m_Lv         = int.Parse(row.GetValue("RobotLevel"));
				info.m_Attack     = int.Parse(row.GetValue("RobotPower"));
				info.m_RobQuality = int.Parse(row.GetValue("Quality"));
				info.m_RobStarLevel = int.Parse(row.GetValue("StarLevel"));
				info.m_RobATKDifficulty = float.Parse(row.GetValue("ATKDifficulty"));
				info.m_RobDEFDifficulty = float.Parse(row.GetValue("DEFDifficulty"));
				info.m_RobHPDifficulty = float.Parse(row.GetValue("HPDifficulty"));
				for (int j = 0; j < 5; j++)
				{
					// Robot heroes come from columns RobotHero1 to RobotHero5. Each gets a local
					// hero info plus a temporary HeroInfo carrying the robot's level, quality and
					// star level.
					int k = int.Parse(row.GetValue("RobotHero" + (j + 1)));
					info.m_DefendHeros[j] = k;
					HeroInfo heroInfo = new HeroInfo();
					info.m_TempHeroInfos[j] = heroInfo;
					info.m_DefendHeroInfos[j] = HeroData.GetLocalHeroInfo(k, true);
					heroInfo.iListID = k;
					heroInfo.iLevel = info.m_Lv; ;
					heroInfo.iQuality = info.m_RobQuality;
					heroInfo.iStarLevel = info.m_RobStarLevel;
				}
			}
			else                        // 玩家 -- 网络传输获得
			{
                info.m_Name = data.readUTF();
				info.m_HeadIcon   = data.readInt();
				info.m_Lv         = data.readInt();
				info.m_Attack     = data.readInt();
				// Robot-only fields are zeroed for players.
				info.m_RobQuality = 0;
				info.m_RobStarLevel = 0;
				info.m_RobATKDifficulty = 0f;
				info.m_RobDEFDifficulty = 0f;
				info.m_RobHPDifficulty = 0f;

				int count         = data.readInt();         // 玩家是拥有多个英雄
				for (int j = 0; j < 5; j++)
				{
					// Up to five heroes are read, each as a list id followed by hero data parsed
					// by HeroService; unfilled slots hold null and 0.
					if (j < count)
					{
						int listID = data.readInt();
						info.m_DefendHeroInfos[j] = HeroService.CreateHeroInfo(listID, data, false, false);
						info.m_DefendHeros[j] = info.m_DefendHeroInfos[j].iListID;
					}
					else
					{
						info.m_DefendHeroInfos[j] = null;
						info.m_DefendHeros[j] = 0;
					}
				}
			}

			// SortedDictionary.Add throws on a repeated rank, so ranks must be distinct within one
			// message.
			manRoleArr.Add(info.m_Rank, info);
		}
	}
}
