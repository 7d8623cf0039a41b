/*
 * Decodes battle-module server messages. The first byte selects a case, and each case reads its
 * payload in wire order, passing the buffer to static data helpers (RoleService, BattleData,
 * ZoneData, ItemService, HeroService, ActivityData) before refreshing panels. Battle, sweep and
 * explore results gather reward items into three parallel lists per round, which go to
 * BattleData.BattleItemData after BattleItemArrInit resets its store. Boolean failure flags end a
 * case before any further read. The locals i, j, k and n are reused as counts, zone types and loop
 * indices, so a value in one holds only until its next assignment.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Code.UI.Panels;

public class BattleService : IService
{
	/// <summary>
	/// These values match the battle codes in ModuleDataSecond. 0x0D has no case, so such a message
	/// is ignored with its payload unread.
	/// </summary>
	private const int BATTLE_RESULT = 0x01;
	private const int BATTLE_SWEEPRESULT = 0x02;
	private const int BATTLE_CHAPER_STRENGTH = 0x03;
	private const int BATTLE_CHAPER_COUNT = 0x04;
	private const int BATTLE_PASS_AWARD = 0x05;
	private const int MING_SHI = 0x06;
	private const int SHANG_YE = 0x07;
	private const int SHANG_YE_BUY = 0x08;
	private const int SHANG_YE_GET = 0x09;
	private const int MIN_XIN_REFRESH = 0x0A;
	private const int MIN_XIN_GET = 0x0B;
	private const int ZHAN_CHANG_PAN_DUAN = 0x0C;
	private const int EXPLORE_RESULT = 0x0E;

	public override void ProcessMessage (ConnectBase conn, ByteBuffer data)
	{
		int result_code = data.readByte();

		bool isSuccess = false;
		int i = 0, j = 0, k = 0, n = 0;
		int roleStrength = 0;
		int roleFood = 0;
		int huoliRate = 0;
		switch (result_code) {
		case BATTLE_RESULT:
			bool resultCode = data.readBoolean();
			if (!resultCode) {
				return;
			}

			// k is the zone type. Capital and zone-war results carry a count (j) followed by a
			// star value (i), while every other zone type carries two counted lists of chapter
			// records.
			k = data.readInt();
			RoleService.UpdateRoleInfo(data);
			if (k == (int)ZoneType.ZONE_CAPITAL || k == (int)ZoneType.ZONE_WAR) {
				j = data.readInt();
				i = data.readInt();
				if (k == (int)ZoneType.ZONE_CAPITAL) {
					RoleData.m_iCapitalCount = j;
					RoleData.m_iCapitalStar = i;

					CapitalInfo capitalInfo = ZoneData.SetCapitalInfo(SceneInit.m_ZoneId);
					// Finds the index of the current pass id in iSourceIDArr and writes the star
					// into the parallel iStarArr at that index. If the id is absent, no star
					// changes, but bPass is still set.
					for (n = 0; n < capitalInfo.iSourceIDArr.Count; ++n) {
						if (SceneInit.m_PassId == capitalInfo.iSourceIDArr[n]) {
							capitalInfo.iStarArr[n] = i;
							break;
						}
					}
					capitalInfo.bPass = true;

				} else {
					RoleData.m_iZoneWarCount = j;
					RoleData.m_iZoneWarStar = i;
					ZoneWarInfo zoneWarInfo = ZoneData.SetZoneWarInfo(SceneInit.m_PassId);
					zoneWarInfo.iStar = i;
				}
			} else {
				i = data.readInt();
				for (n = 0; n < i; ++n) {
					BattleData.AddChaperInfo(data, k);
				}
				i = data.readInt();
				for (n = 0; n < i; ++n) {
					BattleData.AddNewChaperInfo(data, k);
				}
			}
			// Each list below is prefixed by an int count. Item rewards go into three parallel
			// lists, and the zeros passed as ids mark this as a single-battle result rather than a
			// sweep round.
			i = data.readInt();
			List<ItemInfo> itemInfoList = new List<ItemInfo>();
			List<int> iIsExistList = new List<int>();
			List<int> iFuSuiHaveList = new List<int>();
			BattleData.BattleItemArrInit();
			for (j = 0; j < i; ++j) {
				ItemService.AddItemInfo(data, itemInfoList, iFuSuiHaveList, iIsExistList);
			}
			BattleData.BattleItemData(0, 0, 0, itemInfoList, iFuSuiHaveList, iIsExistList);
			i = data.readInt();
			for (n = 0; n < i; ++n) {
				Debug.Log("获得武将奖励，客户端待处理");
				HeroService.AddHeroInfo(data, false);
			}
			i = data.readInt();
			for (n = 0; n < i; ++n) {
				BattleData.AddBattleHeroInfo(data);
			}
			// Each capital record replaces its source id list and clears its star list, then reads
			// triples of id, star and pass flag. bPass turns true if any third int is 1 and is
			// never reset here. For example, triples (101,3,0) and (102,2,1) give ids [101,102],
			// stars [3,2] and bPass true.
			i = data.readInt();
			for (n = 0; n < i; ++n) {
				int iRecapitalId = data.readInt();
				int iFirstZoneId = 0;
				int tempBool = 0;
				int starCount = 0;
				CapitalInfo tCapitalInfo = ZoneData.SetCapitalInfo(iRecapitalId);
				tCapitalInfo.iSourceIDArr = new List<int>();
				tCapitalInfo.iStarArr.Clear();
				k = data.readInt();
				for (j = 0; j < k; ++j) {
					iFirstZoneId = data.readInt();
					tCapitalInfo.iSourceIDArr.Add(iFirstZoneId);
					tempBool = data.readInt();
					tCapitalInfo.iStarArr.Add(tempBool);
					starCount = data.readInt();
					if (starCount == 1) {
						tCapitalInfo.bPass = true;
					}
				}
			}

			QuestPanel.UpdateAllQuests(data);
			QuestActivity.UpdateAllActivities(data);

			i = data.readInt();
			for (n = 0; n < i; ++n) {
				ZoneData.AddZoneInfo(data);
			}
			i = data.readInt();
			for (n = 0; n < i; ++n) {
				// Each zone-war record holds map id, star and count, written onto the entry that
				// SetZoneWarInfo returns for that map id.
				int ZoneWarMapID = data.readInt();
				ZoneWarInfo tZoneWarInfo = ZoneData.SetZoneWarInfo(ZoneWarMapID);
				tZoneWarInfo.iMapID = ZoneWarMapID;
				tZoneWarInfo.iStar = data.readInt();
				tZoneWarInfo.iCount = data.readInt();
			}
			RoleService.AddTitles(data); 
			ZoneData.SetNoticeInfo(data);

			UMailPanel.UpdateRedPoint(data.readBoolean());

			// ShowResult takes no buffer, so its place among the reads does not affect parsing.
			// The AddData calls and the boolean after them do consume fields in order.
			PassCompletePanel.GetInst().ShowResult(true);

			YanFaPanel.AddData(data);
			ZhiLiPanel.AddData(data);
			ZhengShouPanel.AddData(data);

			PVPPanel.UpdateRedPoint (data.readBoolean());

			ActivityData.SetActivityState(data);
			ActivityData.SetActiMainActionCount(data);

			BatmanData.ChangeRedState();
			FetterData.ChangeRedState();
			break;
		case BATTLE_SWEEPRESULT:
			isSuccess = data.readBoolean();
			if (!isSuccess) {
				return;
			}
			// As in a battle result, k is first the zone type. It is overwritten inside the round
			// loop below, so the zone checks have to run before that loop.
			k = data.readInt();
			RoleService.UpdateRoleInfo(data);
			i = data.readInt();
			for (n = 0; n < i; ++n) {
				BattleData.RefreshChaperInfo(data, k);
			}
			BattleData.BattleItemArrInit();
			// The sweep count is added to m_VipCount and taken from the held sweep item. For
			// example, holding 10 with a count of 3 leaves 7. The item update is skipped when
			// GetInfo finds no such item.
			i = data.readInt(); //扫荡次数
			RoleData.m_VipCount += i;

			if (ItemData.GetItemInfo(BaseData.iSweepId, false) != null) {
				ItemData.FreshItemNum(BaseData.iSweepId, ItemData.GetItemInfo(BaseData.iSweepId, false).iHaveNum - i);
			}
			int tempSweepCount = i;
			if (k == (int)ZoneType.ZONE_CAPITAL) {
				RoleData.m_iCapitalCount += i;
				CapitalWarPanel.GetInst().SweepSucc();
			}
			if (k == (int)ZoneType.ZONE_WAR) {
				RoleData.m_iZoneWarCount += i;
				BattleNewPanel.GetInst().SweepSucc(i);
			}

			// Each round reads x id, y id, star and a flag int. Item and hero lists follow only
			// when the flag is above zero. Fresh lists per round keep each BattleItemData call
			// limited to that round's rewards, and a zero flag passes empty lists.
			for (n = 0; n < i; ++n) {
				int xid = data.readInt();
				int yid = data.readInt();
				int starCount = data.readInt();
				k = data.readInt();
				itemInfoList = new List<ItemInfo>();
				iIsExistList = new List<int>();
				iFuSuiHaveList = new List<int>();
				if (k > 0) {
					k = data.readInt();
					for (j = 0; j < k; ++j) {
						ItemService.AddItemInfo(data, itemInfoList, iFuSuiHaveList, iIsExistList);
					}

					k = data.readInt();
					for (j = 0; j < k; ++j) {
						Debug.Log("获得武将奖励，客户端待处理");
						HeroService.AddHeroInfo(data, false);
					}
				}
				BattleData.BattleItemData(xid, yid, starCount, itemInfoList, iFuSuiHaveList, iIsExistList);
			}
			// A trailing bonus block uses the same flag layout. Heroes here are added with true,
			// where the round rewards use false, and the items go to AddBattleAddItemInfo instead
			// of BattleItemData.
			k = data.readInt();
			List<ItemInfo> tempitemInfoArr = new List<ItemInfo>();
			List<int> tempisExistArray = new List<int>();
			List<int> tempfuSuiHaveArray = new List<int>();
			if (k > 0) {
				k = data.readInt();
				for (j = 0; j < k; ++j) {
					ItemService.AddItemInfo(data, tempitemInfoArr, tempfuSuiHaveArray, tempisExistArray);
				}

				k = data.readInt();
				for (j = 0; j < k; ++j) {
					HeroService.AddHeroInfo(data, true);
				}
			}
			BattleData.AddBattleAddItemInfo(tempitemInfoArr, tempfuSuiHaveArray, tempisExistArray);
			PassBattlePanel.GetInst().ReSweepResultFun(tempSweepCount);
			QuestPanel.UpdateAllQuests(data);
			QuestActivity.UpdateAllActivities(data);
			UMailPanel.UpdateRedPoint(data.readBoolean());
			PVPPanel.UpdateRedPoint (data.readBoolean());
			ActivityData.SetActivityState(data);
			ActivityData.SetActiMainActionCount(data);
			FetterData.ChangeRedState();
			break;
		case BATTLE_CHAPER_STRENGTH:
			// The five listed failure results show their static text and return before any more
			// reads. Success, and any value not listed, continue parsing. WarRes becomes true only
			// for Success.
			int returnTypeNum = data.readInt();
			switch (returnTypeNum) {
			case (int)TeamSupport.Success:
				break;
			case (int)TeamSupport.HeroMoreCount:
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80325"), null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
				return;
			case (int)TeamSupport.HeroLessCount:
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80326"), null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
				return;
			case (int)TeamSupport.TowerIsLow:
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80327"), null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
				return;
			case (int)TeamSupport.HasHeroEquip:
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80328"), null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
				return;
			case (int)TeamSupport.MasterLevelLow:
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80329"), null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
				return;
			}
			if (HeroChoice.GetInst() != null) {
				HeroChoice.WarRes = (returnTypeNum == (int)TeamSupport.Success);
			}
			k = data.readInt();
			// The spent strength is applied as a negative delta, so 6 becomes AddCount(STRENTH,
			// -6). The value read after it is stored as SceneInit.m_BoxCount.
			roleStrength = data.readInt();
			huoliRate = data.readInt();
			SceneInit.m_BoxCount = huoliRate;
			RoleResData.AddCount(ResType.STRENTH, -roleStrength);
			ZoneData.SetNoticeInfo(data);
			QuestPanel.UpdateAllQuests(data);
			QuestActivity.UpdateAllActivities(data);
			break;
		case BATTLE_CHAPER_COUNT:
			isSuccess = data.readBoolean();
			if (!isSuccess) {
				return;
			}
			k = data.readInt();
			roleFood = data.readInt();
			// The diamond count is set to the current GoldNum minus the value read. For example,
			// 500 and 50 give 450.
			RoleResData.SetCount(ResType.DIAMOND, RoleData.GoldNum - roleFood);
			i = data.readInt();
			for (n = 0; n < i; ++n) {
				BattleData.RefreshChaperInfo(data, k);
			}
			ActivityData.SetActivityState(data);
			ActivityData.SetActiMainActionCount(data);

			PassBattlePanel.GetInst().ReBuyCount();
			break;
		case BATTLE_PASS_AWARD:
			isSuccess = data.readBoolean();
			if (!isSuccess) {
				return;
			}
			k = data.readInt();
			BattleData.RefreshZoneStarInfo(data, k);
			RoleService.UpdateRoleInfo(data);
			i = data.readInt();
			for (n = 0; n < i; ++n) {
				// Null lists are passed, so these items are applied without being collected for a
				// result display.
				ItemService.AddItemInfo(data, null, null, null);
			}
			QuestPanel.UpdateAllQuests(data);
			PassAwardPanel.GetInst().ReFreshFun();
			break;
		case MING_SHI:
			// These cases hand the whole remaining buffer to a panel handler, which does its own
			// reading.
			YanFaPanel.GetInst().GetHeroCallBack(data);
			break;
		case SHANG_YE:
			ZhiLiPanel.GetInst().ShowPanel_SCB(data);
			break;
		case SHANG_YE_BUY:
			ZhiLiPanel.GetInst().Buy_SCB(data);
			break;
		case SHANG_YE_GET:
			ZhiLiPanel.GetInst().Get_SCB(data);
			break;
		case MIN_XIN_REFRESH:
			ZhengShouPanel.GetInst().Refresh_SCB(data);
			break;
		case MIN_XIN_GET:
			ZhengShouPanel.GetInst().Get_SCB(data);
			break;
		case ZHAN_CHANG_PAN_DUAN:
            bool isShOpen = data.readBoolean();
            MainBattleNewPanel.GetInst().CanOpenBattle(isShOpen);
            break;
		case EXPLORE_RESULT:
			bool exploreResult = data.readBoolean();
			if (!exploreResult) {
				return;
			}
			RoleService.UpdateRoleInfo(data);
			BattleData.BattleItemArrInit();
			// The payload holds a zone id, then a round count, and each round has a counted item
			// list and a counted hero list, sent to BattleItemData with zero ids.
			int tempzoneid = data.readInt();
			i = data.readInt(); // 获取本次探索的次数
			for (j = 0; j < i; ++j) {
				k = data.readInt();
				itemInfoList = new List<ItemInfo>();
				iIsExistList = new List<int>();
				iFuSuiHaveList = new List<int>();
				
				for (n = 0; n < k; ++n) {
					ItemService.AddItemInfo(data, itemInfoList, iFuSuiHaveList, iIsExistList);
				}
				
				k = data.readInt();
				for (n = 0; n < k; ++n) 
				{
					Debug.Log("获得武将奖励，客户端待处理");
					HeroService.AddHeroInfo(data, false);
				}
				BattleData.BattleItemData(0, 0, 0, itemInfoList, iFuSuiHaveList, iIsExistList);
			}
			ResultPanel.GetInst().ShowInfo(i); // 弹出结果面板（奖励+Vip翻倍）
			// The per-zone explore tally adds this batch's count. A stored 2 plus 3 rounds gives
			// 5, and an unseen zone starts at the round count.
			if(RoleData.m_ExploreLimitCount.ContainsKey(tempzoneid)){
				RoleData.m_ExploreLimitCount[tempzoneid] += i;
			}else {
				RoleData.m_ExploreLimitCount.Add(tempzoneid,i);
			}
			ExplorePanel.GetInst().RefreshInfo();
			// These two booleans are the last fields and are read in this order.
			MailPanel.UpdateRedPoint(data.readBoolean()); // 一键探索邮件刷新
			PVPPanel.UpdateRedPoint (data.readBoolean()); // pvp邮件刷新
			break;
		}
	}
}
