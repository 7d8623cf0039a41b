using UnityEngine;
using System.Collections.Generic;
using Assets.Code.Framework;
using Assets.Code.Sound;
public class PVPFormationData
{
	
    /// <summary>
    /// Both arrays are fixed at five slots; empty slots stay null.
    /// </summary>
    public static HeroInfo[] m_Formation = new HeroInfo[5];     //用于公共编队
    public static HeroInfo[] m_EnemyFormation = new HeroInfo[5];//敌人编队
	
	/// <summary>
	/// 机器人相关
	/// </summary>
	public static bool m_IsRobot = false;		 //是不是机器人
	/// <summary>
	/// Robot tuning values stay in effect until overwritten; they are not reset between fights.
	/// </summary>
	public static int m_RobQuality = 0;	 		 //机器人基础品质
	public static int m_RobStarLevel = 0;	     //机器人星数
	public static float m_RobATKDifficulty = 0;  //机器人攻击力难度系数
	public static float m_RobDEFDifficulty = 0;  //机器人防御力难度系数
	public static float m_RobHPDifficulty = 0;   //机器人HP难度系数
	public static float m_RobPropertyFactor = 0; //机器人属性系数	
	
	public static bool m_IsWin = false;			  //机器人比武是否取得胜利
	public static int m_EnemyLv = 0;              //敌人编队的最大等级
	public static int m_EnemyID = 0;                //机器人比武进去当前是属于第几个机器人
	public static int m_HighestRank = 0;           //入寇城战里出现过的最大名次
	
    /// <summary>
    /// Card ids for the five robot slots, matching m_EnemyFormation positions.
    /// </summary>
    public static int[] m_EnemyRobotNpcs = new int[5]; //机器人卡牌ID
	/// <summary>
	/// 比武通过次数相关
	/// </summary>
	public static Dictionary<int ,BatmanInfo>m_BatmanDic;
    public static int m_BatmanLv;//蝙蝠侠等级，现在已经没用到了
    public static int m_BatmanNum=0;//蝙蝠侠营救次数当
	
	/// <summary>
	/// 军团相关
	/// </summary>
	public static Dictionary<int ,int>m_JiBan;	   //记录羁绊

}
