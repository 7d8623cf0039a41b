using UnityEngine;

/// <summary>
/// Used both for guilds the player applied to and for players applying to the guild, so each field
/// changes meaning with the list.
/// </summary>
public class LegionApply
{
    public int iId; // ID，查询时返回军团ID
    public int iIcon; // 军团头像/申请玩家头像
    public int iLegionId; // 军团id
    public string sName; // 军团名字/玩家名字
    public int iLevel; // 军团等级/玩家等级
}
