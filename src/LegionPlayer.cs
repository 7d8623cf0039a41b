using UnityEngine;

/// <summary>
/// Member row; some fields are sent only by certain queries.
/// </summary>
public class LegionPlayer
{
	public int iPlayerId; // 玩家ID ，查询成员返回--1
	public int iLegionId; // 军团Id 查询时不返回，0
    public int iRank;   // 成员等级
    public long iActive; // 成员活跃值
    public long iGold; // 成员个人资金
    public string sLastTime; // 最后一次登陆时间

    public string sName; // 玩家姓名
    public int iLevel; // 玩家等级
    public int iIcon; // 玩家头像
    /// <summary>
    /// Arrives as 0/1 on the wire, held here as bool.
    /// </summary>
    public bool bIsGet; // 是否已经抓捕 ，0：未抓捕，1：已抓捕
    public bool bIsVisit; // 是否访问过
	public bool bBeVisit;
    public long iLastTime; //上次登录时间 
}
