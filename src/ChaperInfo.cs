/*
 * Plain data holders with no logic. ChaperInfo is one chapter's progress, filled by BattleData
 * from server buffers, and BattleItemInfo keeps per-battle results in parallel lists where the
 * same index means the same battle.
 */
using UnityEngine;

public class ChaperInfo
{
	public int iZoneID;   //关卡
	public int iChaperID;   //章节
	public int iStar;
	public int iMaxStar; // 最大星级别
	public int iLimitCount; // 挑战次数
	public int iBuyCount;    // 购买次数
	/// <summary>
	/// Set by AddChaperInfo when a star just read beats the stored best.
	/// </summary>
	public bool bStarChange = false;
}
public class BattleItemInfo
{
	/// <summary>
	/// 武将战斗信息
	/// </summary>
	public System.Collections.Generic.List<int> iBattleHeroArr;
	public System.Collections.Generic.List<System.Collections.Generic.List<ItemInfo>> iBattleItemArr;
	public System.Collections.Generic.List<System.Collections.Generic.List<int>> iBattleTempArr;
	public System.Collections.Generic.List<System.Collections.Generic.List<int>> iItemCountArr;
	//额外物品出现
	public System.Collections.Generic.List<ItemInfo> iBattleAddItemArr;
	public System.Collections.Generic.List<int> iAddItemCountArr;
	public System.Collections.Generic.List<int> iAddTempCountArr;
	public System.Collections.Generic.List<int> iCoinArr;
	public System.Collections.Generic.List<int> iExpArr;
	public System.Collections.Generic.List<int> iFoodArr;
}
