/*
 * Keeps the player's item bag and the static item config tables, turning config rows into ItemInfo
 * objects and answering queries about counts, synthesis, equipping and red-dot state.
 * LoadConfiData runs once on first use: it loads every item table and its language table into two
 * parallel lists indexed by item type minus one, and creates one ServerData table for each type
 * from 1 to 11. Server updates arrive through SetData, keyed by type and list id, while
 * GetLocalItemInfo builds config-only items and caches them in LocalData. GetItemType derives a
 * type from an id's leading digits, and most lookups go through it. RefreshEquipData splits
 * tactics items into equipped and usable sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Assets.Code.Data;

public class ItemData : MonoBehaviour 
{
	/// <summary>
	/// Values 1 to 11 are used directly as ServerData keys and, minus one, as indexes into
	/// ConfigLists and ConfigLanLists, so they must keep the same order as those lists. Values 12
	/// to 15 have no table of their own; GetAll turns them into filtered views.
	/// </summary>
	public enum ItemType
	{
		All = 0,
		Post = 1,		// 职位道具
		/// <summary>
		/// Equip is an alias of Post and shares value 1, so both name the same bag table.
		/// </summary>
		Equip = Post,	// 装备 (职位道具)
		Funtion = 2,	// 功能道具
		Exp = 3,		// 武将经验道具
		BoxAward = 4,	// 宝箱
		Deeds = 5,		// 功绩道具
		Piece = 6,		// 碎片道具
		Tactics = 7,	// 战法道具
		Basic = 8,		// 基础道具
		Compose = 9,	// 合成
		Effect = 10,	// 特效
		Weapon = 11,	// 神兵
		CanSynPiece = 12,
		InstallTactics = 13,
		AutoSell = 14,	// 可自动出售
		Compose_CanChange=15,//可更换的合成物
	}
	/// <summary>
	/// The sort key handed to ItemFixSort by GetSortData.
	/// </summary>
	public enum SortType
	{
		Id = 0,
		Quality,
		Price,
		HaveNum,
		Exp,
		Attack,
		Defence,
		Hp,
		Force,
		Resourcefulness,
		RuleWorld,
		Polity,
		Charm,
		Consume,
		None,
		Star,
	}
	
 	public static ConfigTable BasicItem;			// 基础道具配置表
	public static ConfigTable FunctionItem;			// 功能性道具配置表
	public static ConfigTable ExpItem;				// 武将经验道具配置表
	public static ConfigTable EffectItem;			// 特效道具配置表
	public static ConfigTable BoxAwardItem;			// 打开物道具配置表
	public static ConfigTable HeroDeedsItem;		// 功绩类道具配置表
	public static ConfigTable PieceItem;			// 碎片类道具配置表
	public static ConfigTable TacticItem;			// 战法类道具配置表
	public static ConfigTable PostItem;				// 官职类道具配置表
	public static ConfigTable ComposeItem;			// 合成类道具配置表
	public static ConfigTable IconSet;				// 文本表
	public static ConfigTable WeaponItem;			// 神兵碎片配置表
	public static ConfigTable WarHorseItem;
	
	public static ConfigTable Lan_BasicItem;		
	public static ConfigTable Lan_FunctionItem;		// 功能性道具配置表
	public static ConfigTable Lan_ExpItem;			// 武将经验道具配置表
	public static ConfigTable Lan_EffectItem;		// 特效道具配置表
	public static ConfigTable Lan_BoxAwardItem;		// 打开物道具配置表
	public static ConfigTable Lan_HeroDeedsItem;	// 功绩类道具配置表
	public static ConfigTable Lan_PieceItem;		// 碎片类道具配置表
	public static ConfigTable Lan_TacticItem;		// 战法类道具配置表
	public static ConfigTable Lan_PostItem;			// 官职类道具配置表
	public static ConfigTable Lan_ComposeItem;		// 合成类道具配置表
	public static ConfigTable Lan_Weapon;			// 神兵道具配置表

	/// <summary>
	/// Filled once by LoadConfiData in ItemType order, from Post at index 0 to Weapon at index 10,
	/// so ConfigLists[type - 1] is the table for a type.
	/// </summary>
	public static List<ConfigTable> ConfigLists;
	/// <summary>
	/// Same order as ConfigLists, so an index that selects a type's data table also selects its
	/// language table.
	/// </summary>
	public static List<ConfigTable> ConfigLanLists;
	
	public static Dictionary<int, int> NeedItemList = new Dictionary<int, int>();

	/// <summary>
	/// Bag contents keyed by item type and then by iListID. LoadConfiData replaces this dictionary
	/// with one empty table for each type from 1 to 11, so anything stored before the first load is
	/// dropped.
	/// </summary>
	public static Dictionary<int, Dictionary<int, ItemInfo>> ServerData = new Dictionary<int, Dictionary<int, ItemInfo>>();
	/// <summary>
	/// Cache of ItemInfo objects built from config rows by GetLocalItemInfo, keyed by type and then
	/// by id. ClearCache empties it.
	/// </summary>
	public static Dictionary<int, Dictionary<int, ItemInfo>> LocalData = new Dictionary<int, Dictionary<int, ItemInfo>>();

	/// <summary>
	/// Maps an item id to the hero ids whose up-star rows list it. Filled by CheckHeroUse and read
	/// through GetHeroUseId.
	/// </summary>
	public static Dictionary<int, List<int>> UseHeroIds = new Dictionary<int, List<int>>();


	/// <summary>
	/// Tactics items with iEquipedHero equal to 0, keyed by iListID. Rebuilt by RefreshEquipData.
	/// </summary>
	public static Dictionary<int, ItemInfo> CanUseEquips = new Dictionary<int, ItemInfo>();		// 可使用战法数据

	/// <summary>
	/// Tactics items with a nonzero iEquipedHero, keyed by iListID. Rebuilt by RefreshEquipData.
	/// </summary>
	public static Dictionary<int, ItemInfo> EquipedEquips = new Dictionary<int, ItemInfo>();		// 已装配战法数据

	public static bool isRefresh = false;			// 战法背包信息

	/// <summary>
	/// While true, SetData rebuilds the equip sets each time a tactics item changes.
	/// </summary>
	public static bool isInit = false;				// 战法背包信息

	/// <summary>
	/// Set before any table is loaded, so LoadConfiData does its work at most once per run.
	/// </summary>
	private static bool isLoadData = false; 		// 配置表是否加载

	/// <summary>
	/// GetHeroUseId returns this same list for every id with no users, so callers must not add to
	/// what they get back.
	/// </summary>
	static List<int> NoUse = new List<int>();		// 没数据时
	//神兵
	//碎片id -- 英雄id集合
	public static Dictionary<int, List<int>> ComposeHeros = new Dictionary<int, List<int>>();//有更新

	/// <summary>
	/// Indexed by quality minus one, so only qualities 1 to 5 are valid; any other value throws.
	/// </summary>
	static string[] QualityColors = new string[]
	{
		"BattleUI/touxiangbiankuang01_wudi",
		"BattleUI/lvkuang_a",
		"BattleUI/lankuang_a",
		"BattleUI/zikuang_a",
		"BattleUI/chengkuang_a",
	};
	
	static string[] AchieveColors = new string[]			// 武将作战地图品质框
	{
		"BattleUI/touxiangbiankuang01_wudi",
		"BattleUI/lvkuang_a",
		"BattleUI/lankuang_a",
		"BattleUI/zikuang_a",
		"BattleUI/chengkuang_a",
	};
	
	static string[] EquipColors = new string[]			// 装备品质对应的颜色
	{
		"BattleUI/touxiangbiankuang01_wudi",
		"BattleUI/lvkuang_a",
		"BattleUI/lankuang_a",
		"BattleUI/zikuang_a",
		"BattleUI/chengkuang_a",
	};
	
	public static int[] ColorNameId =	// 白绿蓝紫橙
	{
		40083, 40084, 40085, 40086, 40087,
	};

	// 文字渐变颜色
	static Dictionary<int, string> FontColors = new Dictionary<int, string>
	{
		{1, "255-165-165-255|0-0-0-255|255-217-120-255|174-81-0-255"},
		{2, "255-252-246-255|255-215-146-255|109-46-0-255|255-255-255-255"},
		{3, "246-254-255-255|180-204-208-255|0-0-0-255|255-255-255-255"},
		{4, "238-255-255-255|206-224-255-255|0-0-0-255|255-255-255-255"},
		{5, "255-240-229-255|249-161-65-255|0-0-0-255|255-255-255-255"},
		{6, "255-255-255-255|255-245-238-255|61-72-73-255|255-255-255-255"},
		{7, "53-32-0-255|146-114-10-255|255-236-92-255|159-56-0-255"},
		{8, "51-31-0-255|255-221-163-255|254-240-220-255|206-117-0-255"},
	};

	/// <summary>
	/// Quality 1 to 5 mapped to a label color. LabelColor falls back to white for any other value.
	/// </summary>
	static Dictionary<int, Color> LbColors = new Dictionary<int, Color>
	{
		{1, new Color(250/255f, 246/255f, 246/255f, 255/255f)},
		{2, new Color(6/255f, 251/255f, 0/255f, 255/255f)},
		{3, new Color(24/255f, 133/255f, 255/255f, 255/255f)},
		{4, new Color(176/255f, 64/255f, 255/255f, 255/255f)},
		{5, new Color(255/255f, 118/255f, 7/255f, 255/255f)},
	};

	static List<Vector3> Vectors = new List<Vector3>		// 玩家信息界面显示5战法特殊响应
	{
		new Vector3(0f,		5f, 0f),
		new Vector3(2f,		10f, 0f),
		new Vector3(0f,		10f, 0f),
		new Vector3(0f, 2f, 0f),
		new Vector3(-1f, 3f, 0f),
		new Vector3(0f, -5f, 0f),
	};
	/// <summary>
	/// Loads everything once. The table list order below must match the ItemType values, because
	/// every type-based lookup indexes these lists by type minus one.
	/// </summary>
	private static void LoadConfiData()
	{
		if (!isLoadData)
		{
			isLoadData = true;
			BasicItem = ConfigData.GetValue("BasicItem_Common");					// 道具表配置
			ExpItem = ConfigData.GetValue("ExpItem_Common");						// 武将经验道具表配置
			EffectItem = ConfigData.GetValue("EffectItem_Common");					// 战法技能表配置
			BoxAwardItem = ConfigData.GetValue("BoxAwardItem_Common");				// 打开物道具表配置
			HeroDeedsItem = ConfigData.GetValue("HeroDeedsItem_Common");			// 功绩类道具表配置
			PieceItem = ConfigData.GetValue("PieceItem_Common");					// 碎片类道具表配置
			TacticItem = ConfigData.GetValue("TacticItem_Common");					// 战法类道具表配置
			PostItem = ConfigData.GetValue("GovPostItem_Common");					// 官职类道具表配置
			ComposeItem = ConfigData.GetValue("ComposeItem_Common");				// 合成类道具表配置
			FunctionItem = ConfigData.GetValue("FunctionItem_Common");				// 功能类道具表配置
			IconSet = ConfigData.GetValue("IconSet_Common");
			WeaponItem = ConfigData.GetValue("Weapon_Common");
			
			Lan_BasicItem = ConfigData.GetValue("Lan_BasicItem_Common");				
			Lan_ExpItem = ConfigData.GetValue("Lan_ExpItem_Common");				
			Lan_EffectItem = ConfigData.GetValue("Lan_EffectItem_Common");
			Lan_BoxAwardItem = ConfigData.GetValue("Lan_BoxAwardItem_Common");			
			Lan_HeroDeedsItem = ConfigData.GetValue("Lan_HeroDeedsItem_Common");			
			Lan_PieceItem = ConfigData.GetValue("Lan_PieceItem_Common");					
			Lan_TacticItem = ConfigData.GetValue("Lan_TacticItem_Comon");				
			Lan_PostItem = ConfigData.GetValue("Lan_GovPostItem_Common");					
			Lan_ComposeItem = ConfigData.GetValue("Lan_ComposeItem_Common");					
			Lan_FunctionItem = ConfigData.GetValue("Lan_FunctionItem_Common");	
			Lan_Weapon = ConfigData.GetValue("Lan_Weapon_Common");
			
			ConfigLists = new List<ConfigTable>
			{
				PostItem,
				FunctionItem,
				ExpItem,
				BoxAwardItem,
				HeroDeedsItem,
				PieceItem,
				TacticItem,
				BasicItem,
				ComposeItem,
				EffectItem,
				WeaponItem,
			};
			
			ConfigLanLists = new List<ConfigTable>
			{
				Lan_PostItem,
				Lan_FunctionItem,
				Lan_ExpItem,
				Lan_BoxAwardItem,
				Lan_HeroDeedsItem,
				Lan_PieceItem,
				Lan_TacticItem,
				Lan_BasicItem,
				Lan_ComposeItem,
				Lan_EffectItem,
				Lan_Weapon,
			};

			// One empty table per real item type. Loops such as GetAll(All), ClearCache and
			// GetCount walk keys 1 to Count, so the keys must stay contiguous from 1.
			ServerData = new Dictionary<int, Dictionary<int, ItemInfo>>
			{
				{1, new Dictionary<int, ItemInfo>()},	// 官职道具
				{2, new Dictionary<int, ItemInfo>()},	// 功能道具
				{3, new Dictionary<int, ItemInfo>()},	// 武将经验道具
				{4, new Dictionary<int, ItemInfo>()},	// 打开物道具
				{5, new Dictionary<int, ItemInfo>()},	// 功绩类道具
				{6, new Dictionary<int, ItemInfo>()},	// 碎片类道具
				{7, new Dictionary<int, ItemInfo>()},	// 战法类道具
				{8, new Dictionary<int, ItemInfo>()},	// 基础类道具
				{9, new Dictionary<int, ItemInfo>()},	// 合成类道具
				{10, new Dictionary<int, ItemInfo>()},	// 特效类道具
				{11, new Dictionary<int, ItemInfo>()},	// 神兵类道具
			};
		}
	}
	
	// 根据道具类型获得当前背包该类型列表(无Data).
	public static List<ItemInfo> GetAll(ItemType Type)
	{
		LoadConfiData();
		List<ItemInfo> Items = new List<ItemInfo>();
		
		// Types 1 to 11, apart from Piece, Tactics and Weapon, read the bag table directly. The
		// other types go to helpers that filter or read the equip sets.
		if (Type != ItemType.All)
		{
			if (Type == ItemType.CanSynPiece || Type == ItemType.Piece)
			{
				Items = GetPieces(Type == ItemType.CanSynPiece);	
			}
			if (Type != ItemType.CanSynPiece && Type != ItemType.Piece && Type != ItemType.InstallTactics && Type != ItemType.Tactics && Type != ItemType.AutoSell && Type != ItemType.Compose_CanChange && Type != ItemType.Weapon)
			{
				Items = new List<ItemInfo>(ServerData[(int)Type].Values);
			}
			if (Type == ItemType.InstallTactics || Type == ItemType.Tactics)
			{
				Items = GetEquips(Type == ItemType.InstallTactics);	
			}
			if (Type == ItemType.AutoSell)
			{
				Items = GetAutoSellItems();	
			}
			if (Type == ItemType.Compose_CanChange)
			{
				Items = GetCanChangeCompose();	
			}
			if (Type == ItemType.Weapon)
			{
				Items = GetWeaponItems();
			}
		}
		else
		{
			// For All, merges every type table in key order, from 1 through 11.
			for (int i = 1; i <= ServerData.Count; i++)
			{
				Dictionary<int, ItemInfo> Infos = ServerData[i];
				Items.AddRange(Infos.Values);
			}
		}
		
		return Items;
	}

	public static void ClearCache()
	{
		// Empties each type table but keeps the tables themselves, so ServerData keeps the key
		// layout set up by LoadConfiData. If that has not run yet, Count is 0 and the loop does
		// nothing.
		for(int i=1;i<=ServerData.Count;i++)
		{
			ServerData[i].Clear();
		}
		LocalData.Clear();
	}
	// 获取可更换的合成物
	public static List<ItemInfo> GetCanChangeCompose()
	{
		// A compose item qualifies only when the player owns every hero listed for it in
		// ComposeHeros and also holds the item in the bag. A compose id with an empty hero list
		// passes the hero check.
		List<ItemInfo> CanSynItemInfos = new List<ItemInfo>();
		//根据ComposeHeros合成表装入所有的合成物，和拥有的英雄判断这些合成物是否需要显示
		foreach (KeyValuePair<int, List<int>> info in ComposeHeros)
		{
			bool isAdd = true;
			for (int i = 0; i < info.Value.Count; i++)
			{
				int heroId = info.Value[i];
				HeroInfo temp = HeroData.GetHeroInfo(heroId,false);
				if (temp == null)
				{
					isAdd = false;
					break;
				}
			}
			if (isAdd)
			{
				if (ItemData.IsHaveInServer(info.Key,ItemData.ItemType.All))
				{
					CanSynItemInfos.Add (ItemData.GetItemInfo(info.Key, false));
				}
			}
		}
		return CanSynItemInfos;
	}
	/// <summary>
	/// Function items flagged AutoSell 1 with a held count above 0. Goes through GetAll, so the
	/// config tables are loaded first.
	/// </summary>
	public static List<ItemInfo> GetAutoSellItems()
	{
		List<ItemInfo> outItems = new List<ItemInfo>();
		List<ItemInfo> functionItems = GetAll(ItemType.Funtion);
		for(int i=0;i<functionItems.Count;i++)
		{
			ItemInfo temp = functionItems[i];
			if (temp.iAutoSell == 1 && temp.iHaveNum > 0)
				outItems.Add(temp);
		}
		return outItems;
	}
	
	/// <summary>
	/// Splits the piece bag by whether IsCanItemSyn matches the flag: true returns the pieces that
	/// can be synthesized now, false returns the rest.
	/// </summary>
	private static List<ItemInfo> GetPieces(bool isCanSyn)
	{
		List<ItemInfo> CanSynInfos = new List<ItemInfo>();
		List<int> ids = new List<int>(ServerData[(int)ItemType.Piece].Keys);
		for (int i = 0; i < ids.Count; i++)
		{
			if (IsCanItemSyn(ids[i]) == isCanSyn)
			{
				CanSynInfos.Add(ServerData[(int)ItemType.Piece][ids[i]]);
			}
		}
		return CanSynInfos;
	}
	
	private static List<ItemInfo> GetEquips(bool isEquip)
	{
		// Copies the chosen equip set into a new list, so callers can change the list without
		// touching the set.
		List<ItemInfo> CanSynInfos = new List<ItemInfo>(isEquip ? EquipedEquips.Values : CanUseEquips.Values);
		return CanSynInfos;
	}
	/// <summary>
	/// As a side effect, refreshes bIsWeaponActived on every weapon item from its hero's
	/// iWeaponStar, treating -1 as not activated. With the default false it returns the inactive
	/// weapons; with true, the activated ones.
	/// </summary>
	public static List<ItemInfo> GetWeaponItems(bool isActived = false)
	{
		List<ItemInfo> CanSynItems = new List<ItemInfo>();
		foreach(KeyValuePair<int,ItemInfo> kv in ServerData[(int)ItemType.Weapon])
		{
			kv.Value.bIsWeaponActived = HeroData.GetHeroInfo(kv.Value.iWeaponHero, true).iWeaponStar != -1;
			if((isActived == false && kv.Value.bIsWeaponActived == false)||(isActived && kv.Value.bIsWeaponActived))
				CanSynItems.Add(kv.Value);
		}
		return CanSynItems;
	}
	
	public static void ClearEquipData()
	{
		EquipedEquips.Clear();
		CanUseEquips.Clear();
	}
	
	/// <summary>
	/// Rebuilds both equip sets from scratch out of the tactics bag table, sorting each item by
	/// whether iEquipedHero is 0.
	/// </summary>
	public static void RefreshEquipData()
	{
		LoadConfiData();
		
		ClearEquipData();
		
		List<int> ids = new List<int>(ServerData[(int)ItemType.Tactics].Keys);
		for (int i = 0; i < ids.Count; i++)
		{
			ItemInfo temp = ServerData[(int)ItemType.Tactics][ids[i]];
			if (temp.iEquipedHero == 0)
			{
				if (EquipedEquips.ContainsKey(temp.iListID))
				{
					EquipedEquips.Remove(temp.iListID);
				}
				if (!CanUseEquips.ContainsKey(temp.iListID))
				{
					CanUseEquips.Add(temp.iListID, temp);	
				}
				else
				{
					CanUseEquips[temp.iListID] = temp;
				}
			}
			else
			{
				if (CanUseEquips.ContainsKey(temp.iListID))
				{
					CanUseEquips.Remove(temp.iListID);
				}
				if (!EquipedEquips.ContainsKey(temp.iListID))
				{
					EquipedEquips.Add(temp.iListID, temp);
				}
				else
				{
					EquipedEquips[temp.iListID] = temp;
				}
			}
		}
	}
	
	// 根据道具类型获得当前背包该类型列表(有Data).
	public static ArrayList GetSortData(ItemType Type, SortType SortType, int sort = 1)
	{
		// Copies GetAll's result into an ArrayList and sorts it in place with ItemFixSort, using
		// the requested SortType.
		ArrayList items = new ArrayList(GetAll(Type));
		items.Sort(new ItemFixSort(SortType, 1));
		
		return items;
	}

	// 向当前背包添加道具
	public static void SetData(ItemInfo Info)
	{
		// Adds a new item or replaces an existing one under its iType and iListID. iType must be 1
		// to 11, or the table lookup throws.
		LoadConfiData();
		if (!ServerData[Info.iType].ContainsKey(Info.iListID))
		{
			ServerData[Info.iType].Add(Info.iListID, Info);
		}
		else
		{
			ServerData[Info.iType][Info.iListID] = Info;
		}
		// The equip sets only follow tactics changes once isInit is set; before that they keep
		// whatever they held.
		if (Info.iType == (int)ItemType.Tactics)
		{
			if (isInit)
			{
				RefreshEquipData();
			}
		}
		// Runs for every item pushed, of any type, with the item's iItemId.
		HeroData.CheckSingleContactForEquip(Info.iItemId);
	}

	// 不在Mainfest中加载道具(战法)图片, 所以预先检查是否有英雄使用道具.
	public static void InitCheckHero()
	{
		// Uses ConfigLists without calling LoadConfiData, so the tables must already be loaded.
		// Every row id of every item table is checked against the hero up-star table.
		for (int i = ConfigLists.Count, j = 0; j < i; j++)
		{
			ConfigTable ct = ConfigLists[j];
    		foreach (var kv in ct.m_Data)
    		{
				int Id = int.Parse(kv.Key);
				CheckHeroUse(Id);
			}
		}		
	}

	// 根据ID获取分类数据
	public static ItemInfo GetLocalItemInfo(int ID)
	{
		LoadConfiData();
		ItemInfo temp = null;
		// GetItemType returns -1 for an unrecognized id. LocalData never holds key -1, so such ids
		// fall into the first branch and return null.
		int type = GetItemType(ID);
		int Id = ID;

		if(!LocalData.ContainsKey(type) || !LocalData[type].ContainsKey(ID))
		{
			if (type != -1)
			{
				ConfigTable ct = ConfigLists[(int)type - 1];
				if (type == (int)ItemType.Tactics)
				{
					// A tactics id maps to its config row through its first six digits. A
					// six-digit id gains "000" and then loses the last three digits, staying the
					// same: 700101 becomes 700101000 and then 700101. A nine-digit id drops its
					// last three digits: 700101005 becomes 700101.
					string str = ID.ToString();
					if (str.Length == 6)
					{
						str = str + "000";
					}
					string temStr = str.Substring(0, str.Length - 3);
					Id = int.Parse(temStr);
				}
				// Returns null, and caches nothing, when the type's table has no row for the
				// derived id.
				if (!ct.HasRow(Id.ToString()) || type == -1)
				    return null;
				temp = new ItemInfo();
				temp.iListID = ID;
				temp.iType = (int)type;
				ConfigRow cr = ct.GetRow(Id.ToString());
				temp.iQuality = int.Parse(cr.GetValue("Quality"));
				temp.sIconBg = GetIconBg(type, temp.iQuality);
				temp.iLimitNum = int.Parse(cr.GetValue("LimitNum"));
				temp.AcquireInfos = CutAcquire(cr.GetValue("Acquire"));
				temp.sIcon = cr.GetValue("Icon");
				if (temp.iType == (int)ItemType.Funtion)
				{
					temp.iFunction = int.Parse(cr.GetValue("Function"));
					temp.iNumber = int.Parse(cr.GetValue("Number"));
					temp.iAutoSell = int.Parse(cr.GetValue("AutoSell"));
					temp.iIsUseAll = int.Parse(cr.GetValue("IsUseAll"));
				}
				// Piece rows carry the id of the item they build (ItemId) instead of consume
				// columns.
				if (temp.iType != (int)ItemType.Piece)
				{
					temp.Consume = GetConsumeItem(cr.GetValue("ConsumeItem"));
					temp.iConsumeCoin = int.Parse(cr.GetValue("ConsumeCoin"));
				}
				else
				{
					temp.iItemId = int.Parse(cr.GetValue("ItemId"));
				}
				// Compose, BoxAward, Function and Weapon rows are not read for a FormatIndex
				// column.
				if (temp.iType != (int)ItemType.Compose && temp.iType != (int)ItemType.BoxAward && temp.iType != (int)ItemType.Funtion && temp.iType != (int)ItemType.Weapon)				
					temp.iFormatIndex = int.Parse(cr.GetValue("FormatIndex"));

				temp.CanSynEquip = null;
				if (temp.iType == (int)ItemType.Exp || temp.iType == (int)ItemType.Deeds)
				{
					temp.iExp =int.Parse(cr.GetValue("Exp"));
				}
				if (temp.iType == (int)ItemType.Tactics)
				{
					temp.iExcHero = int.Parse(cr.GetValue("ExcHero"));
					temp.iExcEffect = int.Parse(cr.GetValue("ExcEffect"));
					ItemService.SetTacticsInfoValue(temp);
					temp.iReputation = int.Parse(cr.GetValue("Reputation"));
					temp.sExcMsg = cr.GetValue("ExcMsg");
				}
				else if (temp.iType != (int)ItemType.Compose && temp.iType != (int)ItemType.Weapon)
				{
					temp.iPrice = int.Parse(cr.GetValue("Price"));
				}
				if (temp.iType == (int)ItemType.Deeds)
				{
					temp.iLimitLevel = int.Parse(cr.GetValue("LimitLevel"));
					temp.fForce = float.Parse(cr.GetValue("Force"));
					temp.fResourcefulness = float.Parse(cr.GetValue("Resourcefulness"));
					temp.fRuleWorld = float.Parse(cr.GetValue("RuleWorld"));
					temp.fPolity = float.Parse(cr.GetValue("Polity"));
					temp.fCharm = float.Parse(cr.GetValue("Charm"));
				}
				if (temp.iType == (int)ItemType.Weapon)
				{
					temp.iWeaponHero = int.Parse(cr.GetValue("HeroId"));
				}
				if (temp.iType == (int)ItemType.Effect)
				{
					temp.sEffectPath = cr.GetValue("EffectPath");
					temp.fTime = float.Parse(cr.GetValue("Time"));
				}
				if (type != (int)ItemType.Tactics)
				{
					// Text for non-tactics items comes from the language row with the full id.
					temp.sDisplayName = ConfigLanLists[(int)type - 1].GetValue(temp.iListID.ToString(), "DisplayName");
					temp.sDescription = ConfigLanLists[(int)type - 1].GetValue(temp.iListID.ToString(), "Description");
					temp.sDescription2 = ConfigLanLists[(int)type - 1].GetValue(temp.iListID.ToString(), "Description2");
                } 
				else
				{
					//GetLocalItemInfo取战法+0时的数据 目前只用它来生成IconAchieve(IconFactory)
					//目前战法数据是根据+0的数据来检测的,是否有相同的战法
					string strID = temp.iListID.ToString();
					// Tactics text uses the six-digit base row: a nine-digit id drops its last
					// three digits, while a six-digit id is used as it is.
					temp.sDisplayName = ConfigLanLists[(int)type - 1].GetValue(strID.Length == 6? strID : strID.Substring(0, strID.Length - 3), "DisplayName");
					temp.sDescription = ConfigLanLists[(int)type - 1].GetValue(strID.Length == 6? strID : strID.Substring(0, strID.Length - 3), "Description");
					temp.sDescription2 = ConfigLanLists[(int)type - 1].GetValue(strID.Length == 6? strID : strID.Substring(0, strID.Length - 3), "Description2");
				}
				// Overwrites the language-table description. For tactics, and for deeds whose text
				// is "0", the description is rebuilt from attribute values.
				temp.sDescription = CreateDescription(temp);
				// The cache entry is added under the full ID, not the config row id, so each
				// tactics variant gets its own entry.
				if (!LocalData.ContainsKey(type))
				{
					LocalData.Add(type, new Dictionary<int, ItemInfo>(){{ID, temp}});	
				}
				else
				{
					LocalData[type].Add(ID, temp);
				}
			}
		}
		else
		{
			if (type != -1)
				temp = LocalData[type][ID];
		}
		
		return temp;
	}

	public static bool DeleteItemInfo(int id,int type)
	{
		// Returns true only when the id was in both tables. The ServerData removal runs only if
		// the LocalData removal succeeded, and both type tables must exist or the lookup throws.
		return LocalData[type].Remove(id) && ServerData[type].Remove(id);
	}
	
	// 获取道具Info通过类型加ID
	public static ItemInfo GetItemInfo(ItemType type, int id)
	{
		LoadConfiData();
		ItemInfo temp = null;
		// (int)type must be a ServerData key from 1 to 11, or the lookup throws. Virtual types
		// such as AutoSell cannot be used here.
		if (ServerData != null)
		{
			if (ServerData[(int)type].ContainsKey(id))
			{
				temp = ServerData[(int)type][id];
			}
		}
		return temp;
	}
	
	// 获取道具Info通过ID
	public static ItemInfo GetItemInfo(int id, bool isCheckLocal = false)
	{
		LoadConfiData();
		ItemInfo temp = null;
		// The type comes from the id's digits. For ids whose type is -1 the ContainsKey check
		// skips the bag and leaves temp null.
		int type = GetItemType(id);
		if (ServerData != null && ServerData.ContainsKey(type) && ServerData[type].ContainsKey(id))
		{
			temp = ServerData[type][id];
		}
		// With isCheckLocal, an item not in the bag falls back to its config-built copy, whose
		// counts are not bag values.
		if (isCheckLocal)
		{
			if (temp == null)
			{
				temp = GetLocalItemInfo(id);
			}
		}
		return temp;
	}

	public static void FreshItemNum(int id, int nCount)
	{
		LoadConfiData();
		// Only items already in the bag are updated. For unknown ids the call does nothing.
		ItemInfo itemInfo = GetItemInfo(id);
		if(itemInfo != null)
		{
			itemInfo.iHaveNum = nCount;
		}
	}
	
	public static void CheckHeroUse(int Id)
	{
		string ItemId = Id.ToString();
		// Matches the item id as a string against columns Item1 to Item4 of each up-star row. A
		// row whose Item1 is "0" is skipped whole, even if a later column would match.
		ConfigTable ct = HeroData.HeroUpStar;
        foreach (var kv in ct.m_Data)
        {
			string next = kv.Value.GetValue("Item1");
			if (next == "0")
			{
				continue;
			}
			if (ItemId == next || ItemId == kv.Value.GetValue("Item2") 
				|| ItemId == kv.Value.GetValue("Item3") || ItemId == kv.Value.GetValue("Item4"))
			{
				// The row key is the hero id. Each hero is recorded at most once for an item.
				int heroId = int.Parse(kv.Key);
				if (!UseHeroIds.ContainsKey(Id))
				{
					UseHeroIds.Add(Id, new List<int>{heroId});
				} 
				else if (!UseHeroIds[Id].Contains(heroId))
				{
					UseHeroIds[Id].Add(heroId);
				}
				else
				{
					// 身上有原始升1星物品, 若已加入则跳过
					continue;
				}
			}
		}
	}
	
	public static List<int> GetHeroUseId(int ItemId)
	{
		return UseHeroIds.ContainsKey(ItemId) ? UseHeroIds[ItemId] : NoUse;
	}
	// 是否有碎片
	public static int IsHavePice(int id)
	{
		int heroId = 0;
		foreach (var kv in PieceItem.m_Data)
        {
			if (kv.Value.GetValue("ItemId") == id.ToString())
			{
				heroId = int.Parse(kv.Key);
			}
		}
		return heroId;
	}
	// 计算神兵的
	public static void ComposeJugement()
	{
		// Each hero row with a ComposeId above 1 adds its hero id under that compose id. For
		// example, two heroes with ComposeId 900001 both end up in ComposeHeros[900001], each
		// listed once.
		foreach (KeyValuePair<string, ConfigRow> info in HeroData.HeroCommon.m_Data)
		{
			int synId = int.Parse(info.Value.GetValue("ComposeId"));
			int heroId = int.Parse(info.Key);
			if (synId > 1)
			{
				if (!ComposeHeros.ContainsKey(synId))
				{
					List<int> heads = new List<int>(){heroId};
					ComposeHeros.Add(synId, heads);
				}
				else
				{
					if (!ComposeHeros[synId].Contains(heroId))
						ComposeHeros[synId].Add(heroId);
				}
			}
		}
	}
	public static AcquireInfo[] CutAcquire(string Acquire)
	{
		// An empty string or "0" means there are no acquire sources, and the result is null rather
		// than an empty array.
		if (Acquire.Length == 0 || Acquire == "0")
		{
			return null;
		}
		// One slot per comma-separated entry. Each entry has its square brackets stripped and is
		// read as "battleType:chapter", a bare number, or plain text.
		AcquireInfo[] temp = new AcquireInfo[Acquire.Contains(",") ? Acquire.Split(new char[]{','}).Length : 1];
		if (Acquire.Contains(","))
		{
			for (int i = 0; i < Acquire.Split(new char[]{','}).Length; i++)
			{
				// For example, "[2:1001],[3:1002]" becomes "2:1001", giving iBattleType 2 and
				// sAcquire "1001". A numeric entry such as "5" sets both fields from the same
				// value, and text that is not a number only sets sAcquire.
				string name = Acquire.Split(new char[]{','})[i].Replace('[', ' ').Replace(']', ' ').Trim();
				if (name.Contains(":"))
				{
					string[] battleInfo = name.Split(new char[]{':'});
					temp[i] = new AcquireInfo
					{
						iBattleType = int.Parse(battleInfo[0]),
						sAcquire = battleInfo[1],
					};
				}
				else
				{
					int tempInt;
					if (int.TryParse(name, out tempInt))
					{
						temp[i] = new AcquireInfo
						{
							iBattleType = tempInt,
							sAcquire = tempInt.ToString(),
						};
					}
					else
					{
						temp[i] = new AcquireInfo
						{
							sAcquire = name,
						};
					}
				}
			}
		}
		else if (Acquire.Contains(":"))
		{
			string[] battleInfo = Acquire.Replace('[', ' ').Replace(']', ' ').Trim().Split(new char[]{':'});
			temp[0] = new AcquireInfo
			{
				iBattleType = int.Parse(battleInfo[0]),
				sAcquire = battleInfo[1],
			};
		}
		else
		{
			// With a single entry and no colon, text that is not a number gets iBattleType -1 and
			// is kept as sAcquire.
			string name = Acquire.Replace('[', ' ').Replace(']', ' ').Trim();
			int tempInt;
			if (!int.TryParse(name, out tempInt))
			{
				tempInt = -1;
			}
			temp[0] = new AcquireInfo
			{
				iBattleType =tempInt,
				sAcquire = name,
			};
		}

		return temp;
	}
	
	public static string CreateDescription(ItemInfo Info)		// 根据配置表拼接功绩类和战法类道具描述.
	{
		StringBuilder Description = new StringBuilder();
		
		// Deeds whose configured text is "0", and every tactics item, get one line per positive
		// attribute among Force, Resourcefulness and RuleWorld, each rounded by
		// MathematicalTool.RoundToInt. Polity and Charm add no line.
		if ((Info.iType == (int)ItemType.Deeds && Info.sDescription == "0") || (Info.iType == (int)ItemType.Tactics))
		{
			if (Info.fForce > 0)
			{
				Description.AppendLine(string.Format("{0}: +{1}", ConfigData.GetStaticText("40060"), MathematicalTool.RoundToInt(Info.fForce)));
			}
			if (Info.fResourcefulness > 0)
			{
				Description.AppendLine(string.Format("{0}: +{1}", ConfigData.GetStaticText("40061"), MathematicalTool.RoundToInt(Info.fResourcefulness)));	
			}
			if (Info.fRuleWorld > 0)
			{
				Description.AppendLine(string.Format("{0}: +{1}", ConfigData.GetStaticText("40062"), MathematicalTool.RoundToInt(Info.fRuleWorld)));	
			}
		} 
		else if (Info.iType == (int)ItemType.Deeds && Info.sDescription != "0" 
				|| (Info.iType != (int)ItemType.Deeds || Info.iType != (int)ItemType.Tactics))
		{
			// 配置中有就加配置的 
			StringBuilder tempDes = new StringBuilder();
			// Otherwise the item keeps the description it already has.
			tempDes.Append(Info.sDescription);
			Description = tempDes;
		}
		return Description.ToString();
	}

	/// <summary>  
	/// 服务器返回ItemInfo表中是否存在该ID  
	/// </summary>  
	/// <param name="Id">道具Id</param>  
	/// <param name="Type">道具类型</param>  
	/// <returns>是否在当前背包</returns>  
	public static bool IsHaveInServer(int Id, ItemType Type = ItemType.All)
	{
		bool isHave = false;
		if (Type == ItemType.All)
		{
			// For All, checks every type table and reports true if any of them holds a non-null
			// entry for Id.
			for (int i = 1; i <= ServerData.Count; i++)
			{
				if (ServerData[i].ContainsKey(Id) && ServerData[i][Id] != null)
				{
					isHave = true;
				}
			}
		}
		else
		{
			isHave = ServerData[(int)Type].ContainsKey(Id) && ServerData[(int)Type] != null;
		}
		
		return isHave;
	}
	
	/// <summary>  
	/// 配置里是否有该ID通过传进来的种类类型  
	/// </summary>  
	/// <param name="Id">道具Id</param>  
	/// <param name="Type">道具类型</param>  
	/// <returns>是否在当前背包</returns>  
	public static bool IsHaveLocal(int Id, ItemType Type = ItemType.All)
	{
		bool isHave = false;
		if (Type == ItemType.All)
		{
			// For All, true when any item table has a row for Id. Tactics lookups expect the
			// six-digit base id, because only that form is a row key.
			for (int i = 0; i < ConfigLists.Count; i++)
			{
				if (ConfigLists[i].HasRow(Id.ToString()))
				{
					isHave = true;	
				}
			}
		}
		else
		{
			isHave = ConfigLists[(int)Type - 1].HasRow(Id.ToString());
		}
		
		return isHave;
	}
	
	public static bool IsCanItemSyn(int ItemId)
	{
		// Looks in the bag first and then in config, and compares the held count with iConsumeNum.
		// The id must resolve to an item, since the result is used without a null check.
		ItemInfo temp = GetItemInfo(ItemId, true);
		return temp.iHaveNum >= temp.iConsumeNum;	
	}
	
	/// <summary>  
	/// 判断战法是否可以装备  
	/// </summary>  
	/// <param name="heroInfo">装备的武将信息</param>  
	/// <param name="postInfo">官职信息</param> 
	/// <returns>是否可以装备</returns>  
	public static bool IsCanEquip(HeroInfo heroInfo, HeroGovPostInfo postInfo)
	{
		bool isCan = true;
		
		// Every consumed item listed for the post must be held in at least the required count. One
		// missing or short item makes the result false.
		foreach (var temp in postInfo.Consume)
		{
			ItemInfo itemInfo = GetItemInfo(temp.Key);
			if (itemInfo == null || (itemInfo != null && itemInfo.iHaveNum < temp.Value))
			{
				isCan = false;
				break;
			}
		}
		
		// The post consumption must be met, and at least one unequipped tactic must exist.
		return isCan && CanUseEquips.Count > 0;
	}

	/// <summary>  
	/// 道具计算  
	/// </summary>  
	/// <param name="Consume">道具</param>  
	/// <returns>bool型矩阵(第一个是升阶或升星是否满足条件，第二个是道具是否可以直接跳转到，提示框是否可以显示iBattleType)</returns>  
	public static bool[] ItemCalc(Dictionary<int, int> Consume)
	{
		// A null input yields {false, false}. An empty dictionary yields {true, true}.
		if(Consume == null)
			return new bool[]{false, false};
		
		bool b_star_lim_and = true;
		bool b_can_link = true;
		
		foreach( var kv in Consume)
		{
			int id = kv.Key;
			int count = kv.Value;

			ItemInfo info = ItemData.GetItemInfo(id);
			ItemInfo localInfo = ItemData.GetLocalItemInfo(id);
			List<AcquireInfo> lstMainAcquireData = EquipAcquireData.GetAcquireDataByID(id);

			// Items not in the bag count as 0 held. For example, needing 3 of an item while
			// holding 2 sets the first flag to false.
			int n_count = info == null ? 0 : info.iHaveNum;
			if(n_count < count)
				b_star_lim_and = false;

			// Overwritten on each pass, so the second flag reflects only the last entry in the
			// dictionary's enumeration order.
			b_can_link = IsCanLink(localInfo, lstMainAcquireData);
		}
		
		return new bool[]{b_star_lim_and, b_can_link};
	}

	public static bool IsCanLink(ItemInfo itemInfo, List<AcquireInfo> lstMainAcquireData)
	{
		int iCid = 0;
		bool b_can_link = false;
		// 道具所需关卡信息为nulll且没有获取配置表里的关卡信息 则不可跳转
		if(itemInfo.AcquireInfos == null && lstMainAcquireData.Count == 0)
		{
			return false;
		}
		
		for(int i = 0; i < lstMainAcquireData.Count; i++)
		{
			AcquireInfo info = lstMainAcquireData[i];
			// Only entries whose sAcquire parses as a chapter id are considered. The chapter is
			// looked up with iBattleType minus one.
			if(int.TryParse(info.sAcquire, out iCid))
			{	
				ChaperInfo cInfo = BattleData.GetChaperInfo(iCid, (info.iBattleType - 1));
				
				// 精英可跳转
				if(info.iBattleType == (int)BattleType.Elite && cInfo != null)
				{
					return true;
				}
				else if(info.iBattleType == (int)BattleType.Myth)	// 神话可跳转
				{
					ChaperInfo cEliteInfo = BattleData.GetChaperInfo(iCid, (int)BattleType.Elite - 1);
					// A CheckLockState result of 0 or less is treated as the elite mode being
					// locked.
					bool b_elite_Lock = Lock.CheckLockState(Lock.ELITE) <= 0;
					// A myth chapter links only if it exists, its elite chapter exists and has at
					// least one star, and elite mode is unlocked.
					if(cInfo != null && cEliteInfo != null 
						&& cEliteInfo.iStar > 0 && !b_elite_Lock)
					{
						return true;
					}
				}
			}
		}
		
		return b_can_link;
	}
	
	/// <summary>
	/// 获取Label颜色
	/// </summary>
	public static string GetIconBg(int Type, int Quality)
	{
		// Deeds use AchieveColors, tactics use EquipColors, and all other types use QualityColors.
		// Quality 3, for example, reads index 2.
		string temp = QualityColor(Quality);
		
		if (Type == (int)ItemType.Deeds)
		{
			temp = AchieveColor(Quality);
		}
		else if (Type == (int)ItemType.Tactics)
		{
			temp = EquipColor(Quality);
		}
		
		return temp;
	}

	public static string QualityColor(int QualityLevel)
	{
		return QualityColors[QualityLevel - 1];
	}

	public static string AchieveColor(int QualityLevel)
	{
		return AchieveColors[QualityLevel - 1];
	}

	public static string EquipColor(int QualityLevel)
	{
		return EquipColors[QualityLevel - 1];
	}

	/// <summary>  
	/// 判断是否意义切分显示  
	/// </summary>  
	/// <param name="label">两字时不切分</param>  
	/// <param name="FormatIndex">意境字符来源</param>  
	/// <param name="text">四字时要字体大小</param>  
	public static void FormatCtrl(Text label, int FormatIndex, Text text = null)
	{
		if (label != null)
		{
			// The label is shown only for a positive FormatIndex. When label is null, text is used
			// instead, so at least one of the two must be given.
			label.gameObject.SetActive(FormatIndex > 0);
		}
		else
		{
			text.gameObject.SetActive(FormatIndex > 0);
		}
		
		if (!IconSet.HasRow(FormatIndex.ToString()) || FormatIndex == 0)
        {
            return;
        }
		
		int FontType = int.Parse(IconSet.GetValue(FormatIndex.ToString(), "FontType"));
		string tempStr = IconSet.GetValue(FormatIndex.ToString(), "Text");
		// A four-character text is reordered as characters 2, 0, 3, 1, so "ABCD" becomes "CADB".
		if (tempStr.Length == 4)
		{
			char[] tempChars = tempStr.ToCharArray();
			tempStr = string.Format("{0}{1}{2}{3}", tempChars[2], tempChars[0], tempChars[3], tempChars[1]);
		}
		if (label != null)
		{
			// Two-character text gets size 24. Every other length gets 22.
			label.fontSize = tempStr.Length == 2 ? 24 : 22;
			label.text = tempStr;
		}
		else
		{
			text.fontSize = tempStr.Length == 2 ? 24 : 22;
			
			RectTransform trans = text.GetComponent<RectTransform>();
			// The Text's width is set to 50 for four characters and 30 otherwise, and its height
			// is kept.
			trans.sizeDelta = new Vector2(tempStr.Length == 4 ? 50 : 30, trans.rect.height);
			
			text.text = tempStr;
		}
	}

	/// <summary>  
	/// 根据战法等级返回等级颜色  
	/// </summary>  
	/// <param name="QualityLevel"></param>
	public static Color LabelColor(int QualityLevel)
	{
		Color temp = Color.white;

		if (LbColors.ContainsKey(QualityLevel))
		{
			temp = LbColors[QualityLevel];
		}

		return temp;
	}

	public static int GetItemType(int ID)
	{
		int type = -1;
		// The integer division drops the last five digits, and the loop then removes trailing
		// digits until the value is 11 or less. For example, 7001001 gives 70 and then 7, so type
		// 7; 1100001 gives 11; 1200001 gives 12 and then 1; and any id below 100000 gives 0, so
		// -1.
		int vID = Mathf.FloorToInt(ID / 100000);
		while(vID > 11)
			vID = vID / 10;
        switch(vID)
        {
            case 1 :
                type = 1;
                break;
            case 2 :
                type = 2;
                break;
            case 3 :
                type = 3;
                break;
            case 4 :
                type = 4;
                break;
            case 5 :
                type = 5;
                break;
            case 6 :
                type = 6;
                break;
            case 7 :
                type = 7;
                break;
            case 8 :
                type = 8;
                break;
            case 9 :
                type = 9;
                break;
            case 10 :
                type = 10;
                break;
            case 11 :
                type = 11;
                break;
        }

        return type;
	}

	// 改变宝箱红点状态
	public static void ChangeRedState()
	{
		bool isCanOpen = false;
		Dictionary<int, ItemInfo> data = ServerData[(int)ItemType.BoxAward];
		foreach (KeyValuePair<int, ItemInfo> kv in data)
		{
			if (kv.Value.iHaveNum > 0)
			{
				isCanOpen = true;
				break;
			}
		}
		// SatisfyIds must already be up to date, through CheckIsSatisfy or SatisfySingle, for the
		// box red dot to reflect ready pieces.
		if (SatisfyIds.Count > 0)
		{
			isCanOpen = true;
		}
		BaseData.ChangeRedState((int)FuncState.Pack, (int)BagState.Box, isCanOpen);
	}

	// 碎片背包计算碎片是否满足条件，满足条件的加入提示集合SatisfyIds，用于增加红点显示
	public static void CheckIsSatisfy()
	{
		// Rebuilt from scratch using only pieces that IsCanItemSyn currently reports as
		// synthesizable.
		SatisfyIds.Clear();
		List<ItemInfo> items = GetAll(ItemType.CanSynPiece);
		for (int i = 0; i < items.Count; i++)
		{
			ItemInfo temp = items[i];
			SatisfySingle(temp);
		}
	}
	// 单个碎片判断红点
	public static void SatisfySingle(ItemInfo itemInfo)
	{
		if (itemInfo.iType != (int)ItemType.Piece)
			return;
		bool isSat = true;
		// Reads the config entry of the item this piece builds. Its Consume map decides readiness,
		// and it is that item's id that goes into SatisfyIds.
		ItemInfo pieceInfo = GetLocalItemInfo(itemInfo.iItemId);
		if (pieceInfo != null)
		{
			Dictionary<int, int> temp = pieceInfo.Consume;
			foreach (KeyValuePair<int, int> info in temp)
			{
				ItemInfo tempItem = GetItemInfo(info.Key, false);
				// Every consumed item must be in the bag with at least the required count.
				// Otherwise the id is removed, so the set tracks the latest check.
				if (tempItem == null || (tempItem != null && tempItem.iHaveNum < info.Value))
				{
					isSat = false;
					break;
				}
			}
			if (isSat)
			{
				if (!SatisfyIds.Contains(pieceInfo.iListID))
					SatisfyIds.Add(pieceInfo.iListID);
			}
			else
			{
				if (SatisfyIds.Contains(pieceInfo.iListID))
					SatisfyIds.Remove(pieceInfo.iListID);
			}
		}
	}
	
	// 根据道具类型获得当前背包道具数量(有Data).
	public static int GetCount(ItemType Type = ItemType.All)
	{
		int Count = 0;
		if (ServerData != null)
		{
			for (int i = 1; i <= ServerData.Count; i++)
			{
				List<ItemInfo> Items = new List<ItemInfo>(ServerData[i].Values);
				
				// Sums iHaveNum over all tables for All, or over the matching table only. Types
				// above 11 match no table and return 0.
				if (Type == ItemType.All)
				{
					for (int j = 0; j < Items.Count; j++)
					{
						Count = Count + Items[j].iHaveNum;
					}
				}
				else if ((int)Type == i)
				{
					for (int j = 0; j < Items.Count; j++)
					{
						Count = Count + Items[j].iHaveNum;
					}
				}
			}
		}	
		return Count;
	}
	
	public static Dictionary<int, int> GetConsumeItem(string ConsumeItem)
	{
		// An empty string or "{}" means nothing is consumed, and the result is null rather than an
		// empty map.
		if (ConsumeItem == "{}" || ConsumeItem.Length == 0)
		{
			return null;
		}

		Dictionary<int, int> Consumes = new Dictionary<int, int>();
		string[] temp = ConsumeItem.Split(new char[]{','});
		for (int i = 0; i < temp.Length; i++)
		{
			// For example, {"1001":2,"1002":5} splits on commas into parts that become "1001:2"
			// and "1002:5" once quotes and braces are stripped, giving 1001→2 and 1002→5. A
			// repeated id keeps its last value.
			string tempStr = temp[i].Replace('"', ' ').Replace('{', ' ').Replace('}', ' ').Trim();
			int id = int.Parse(tempStr.Split(new char[]{':'})[0]);
			int value = int.Parse(tempStr.Split(new char[]{':'})[1]);
			
			if (!Consumes.ContainsKey(id))
			{
				Consumes.Add(id, value);
			}
			else
			{
				Consumes[id] = value;
			}
		}
		
		return Consumes;
	}
	
	/// <summary>
	/// Ids of items whose piece requirements are met. ChangeRedState reads it to decide the box red
	/// dot.
	/// </summary>
	public static List<int> SatisfyIds = new List<int>();
}
