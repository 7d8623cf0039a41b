/*
 * Caches combat unit data keyed by list id in ServerData. Entries come either from the server
 * through SetBatmanData or from the Batman_Common config table on the first local lookup.
 * LoadConfigData runs once, creating the dictionary and loading both config tables, and most entry
 * points call it first. The upgrade check compares each unit's level and BatmanLevel_Common cost
 * with the role's level and coins, and ChangeRedState pushes the result to BaseData slot 1 and to
 * the two panels.
 */
using UnityEngine;
using System.Collections.Generic;

public class BatmanData : MonoBehaviour
{
	public static ConfigTable BatmanLevel = null;
	public static Dictionary<int, BatmanInfo> ServerData;
	/// <summary>
	/// 加载配置
	/// </summary>
	private static bool isLoadData = false;
	public static ConfigTable Batman = null;
	public static List<BatmanInfo> GetAll()
	{
		LoadConfigData();
		// Returns a new list, so callers can change it without touching the dictionary, though the
		// info objects themselves are shared.
		return new List<BatmanInfo>(ServerData.Values);
	}
	//*** 初始化载入，调用配置表数据init
	private static void LoadConfigData()
	{
		if (!isLoadData)
		{
			isLoadData = true;
			ServerData = new Dictionary<int, BatmanInfo>();
			Batman = ConfigData.GetValue("Batman_Common");
			BatmanLevel = ConfigData.GetValue("BatmanLevel_Common");
		}
	}
	// 初始化服务器数据
	public static void SetBatmanData(BatmanInfo Info)
	{
		LoadConfigData();
		// Server data replaces any entry with the same id, including one built earlier from
		// config.
		if (!ServerData.ContainsKey(Info.iListID))
		{
			ServerData.Add(Info.iListID, Info);
		}
		else
		{
			ServerData[Info.iListID] = Info;
		}
		// Badge state is recalculated only while BatmanPanel has an instance.
		if (BatmanPanel.GetInst() != null)
		{
			ChangeRedState();
		}
	}

	/// <summary>
	/// 获取本地英雄数据
	/// </summary>
	/// <param name="Id"></param>
	/// <returns></returns>
	private static BatmanInfo GetLocalData(int Id)
	{
		LoadConfigData();
		BatmanInfo Info = null;
		// A missing id is built from config and stored, so later GetBatmanInfo calls return that
		// entry too.
		if (!ServerData.ContainsKey(Id))
		{
			Info = GetLocalInfo(Id);
			ServerData.Add(Id,Info);
		}
		else
		{
			Info = ServerData[Id];
		}
		return Info;
	}

	/// <summary>
	/// 初始化本地数据
	/// </summary>
	/// <param name="Id"></param>
	/// <returns></returns>
	public static BatmanInfo GetLocalInfo(int Id)
	{
		BatmanInfo info = new BatmanInfo();
		// Reads the Batman table without loading it, so LoadConfigData must have run before a
		// direct call.
		ConfigRow row = Batman.GetRow(Id.ToString());

		info.iListID = Id;
		info.sIconName = row.GetValue("IconName");
		info.iIsShow = int.Parse(row.GetValue("IsShow"));
		info.sModel = row.GetValue("Model");
		info.sPrefabPath = row.GetValue("PrefabPath");
		info.sName = row.GetValue("Name");
		// Hp is parsed as an int but stored in a float field.
		info.iHp = int.Parse(row.GetValue("Hp"));
		info.fAttackRange = float.Parse(row.GetValue("AttackRange"));
		info.fViewRange = float.Parse(row.GetValue("ViewRange"));
		info.fRunSpeed = float.Parse(row.GetValue("RunSpeed"));
		info.fAttack = float.Parse(row.GetValue("Attack"));
		info.fDefence = float.Parse(row.GetValue("Defence"));
		info.fCriticalRatio = float.Parse(row.GetValue("CriticalRatio"));
		info.fBlockRatio = float.Parse(row.GetValue("BlockRatio"));
		info.fBearDamageRatio = float.Parse(row.GetValue("BearDamageRatio"));
		info.fDamageRatio = float.Parse(row.GetValue("DamageRatio"));
		info.sDescription = row.GetValue("Description");
		info.sNotation = row.GetValue("Notation");

		return info;
	}

	/// <summary>
	/// 检查当前有没有可升级英雄
	/// </summary>
	/// <returns></returns>
	public static bool IsCanLevelUp()
	{
		// ServerData is null only before the first load, and then nothing can level up.
		if (ServerData == null)
		{
			return false;
		}
		bool flag = false;
		List<BatmanInfo> pInfoList = new List<BatmanInfo>(ServerData.Values);
		for (int i = 0; i < pInfoList.Count; i++)
		{
			BatmanInfo info = pInfoList[i];
			// True when any unit is below the role level and the Provisions cost for its current
			// level is at most the coin count; for example, level 3 with role level 10, a cost of
			// 500 and 800 coins gives true.
			if (info.iLevel < RoleData.RoleLv && GetBatmanProvisions(info.iLevel) <= RoleData.CoinNum)
			{
				flag = true;
			}
		}
		return flag;
	}


	/// <summary>
	/// 获取对应等级的作战单位提升消耗
	/// </summary>
	/// <param name="level"></param>
	/// <returns></returns>
	public static int GetBatmanProvisions(int level)
	{
		return int.Parse(BatmanLevel.GetValue(level.ToString(), "Provisions"));
	}

	/// <summary>
	/// 获取服务器的数据信息
	/// </summary>
	/// <param name="ID"></param>
	/// <returns></returns>
	public static BatmanInfo GetBatmanInfo(int ID)
	{
		LoadConfigData();
		return ServerData.ContainsKey(ID) ? ServerData[ID] : null;
	}

	/// <summary>
	/// 获取配置表的数据信息
	/// </summary>
	/// <param name="ID"></param>
	/// <returns></returns>
	public static BatmanInfo GetLocalBatmanInfo(int ID)
	{
		return GetLocalData(ID);
	}

	// 作战单位信息红点显示
	public static void ChangeRedState()
	{
		// 作战单位红点
		bool state = Lock.CheckLockState(9) > 0 && IsCanLevelUp();
		// Model 1002 maps to BaseData slot 1, button 2.
		BaseData.ChangeRedState(1002, 2, state);
		// ## 主界面也需要同步一下红点 ---刷新整个界面红点 解锁条件 && 有资源
		PassInfoPanel.ChangeRedState(1, state);
		// 刷新
		BatmanPanel.isShowRedPoint = state;

		// Each panel refreshes only when it exists and is active in the hierarchy.
		if(PassInfoPanel.GetInst() != null && PassInfoPanel.GetInst().gameObject.activeInHierarchy)
		{
			PassInfoPanel.GetInst().RedSignCtrl();
		}
		// # 作战界面
		if (BatmanPanel.GetInst() != null && BatmanPanel.GetInst().gameObject.activeInHierarchy) 
		{
			BatmanPanel.GetInst().RedPointCtrl();
		}
	}
}

public class BatmanInfo
{
	// 序号
	public int iListID;
	// 是否显示
	public int iIsShow;
	// 名字
	public string sName;
	// 头像图片名
	public string sIconName;
	// 模型
	public string sModel;
	// 地址
	public string sPrefabPath;
	// 攻击距离
	public float fAttackRange;
	// 视野距离
	public float fViewRange;
	// 奔跑速度
	public float fRunSpeed;
	// 攻击
	public float fAttack;
	// 防御
	public float fDefence;
	// 血量
	public float iHp;
	// 暴击概率
	public float fCriticalRatio;
	// 格挡概率
	public float fBlockRatio;
	// 格挡后伤害比
	public float fBearDamageRatio;
	// 伤害比
	public float fDamageRatio;
	// 简介
	public string sDescription;
	// 注释
	public string sNotation;
	// 关卡属性，暂时为0
	public float fGrowAttack;
	public float fGrowDefence;
	public int iGrowHp;
	// 等级
	public int iLevel = 1;

	// 初始化数据
	public static BatmanInfo New(int ID)
	{
		// Returns the object cached in ServerData rather than a new copy, so changes made to it
		// are shared.
		return BatmanData.GetLocalBatmanInfo(ID);
	}
}
