/*
 * Keeps the player's legion state in static fields shared across the client: whether the player
 * has a legion, its info, and the lists of legions, members, applications and quests, each list
 * created when the type loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class LegionData
{
	
	public static bool m_bHaveLegion = false;

	public static LegionInfo Info;												// 军团基本信息

	public static List <LegionInfo> m_LegionList = new List<LegionInfo>();							// 军团列表
	public static List <LegionPlayer> m_LegionPlayerList = new List<LegionPlayer>();						// 军团成员列表
	public static List <LegionApply> m_LegionApplyList = new List<LegionApply>();							// 申请列表
	public static List <LegionQuest> m_LegionQuestList = new List<LegionQuest>();                          // 军团任务列表

	public static int m_SurVisitCount = 0;                                              // 军团剩余可访问次数
	public static int m_PlayerRank = 0;																	// 玩家在军团的职位

	public static bool m_bByPlayerIdResult = true;															// 通过编号查询军团是否存在（true-存在,false-不存在）

	public static int m_iCurOperationIndex = -1;														// 当前操作是第几个（审批界面用到）
}
