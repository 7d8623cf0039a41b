using UnityEngine;

/// <summary>
/// One guild row, shared by the guild list and the player's own guild.
/// </summary>
public class LegionInfo
{
	public int iId; // 军团ID
    public string sName; // 军团名称
	public int iIcon; // 军团旗帜
	/// <summary>
	/// Meaning of this flag comes from the server.
	/// </summary>
	public bool bType;
	public int iJoinLv; //入团等级
    public int iLevel; // 军团等级
    public int iActive; // 军团活跃值
	public int iCreatePid;  //创建者ID 
	public string sCreatTime; //军团创建时间
	public string sChangeHeadTime; // 名称修改时间
    public string sNotice; // 军团公告
    public int iPlayerNumber;//人数
}
