using UnityEngine;

/// <summary>
/// Guild quest progress; iLinkId and iLinkArg drive the jump button.
/// </summary>
public class LegionQuest
{
    public int iId; // 任务id
    public int iType; // 任务类型
    public int iValue; // 当前值
    public int iState; // 属性状态 0：不可完成，1：可完成，2：已领取
    public int iMaxValue; // 最大值
    public int iLinkId; // 跳转关联id
    public int iLinkArg; // 跳转关联参数
}
