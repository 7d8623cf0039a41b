using UnityEngine;

/// <summary>
/// 日志查看器的一条记录 (SCR_GacError 收集, SCR_GacErrorGrid/SCR_GacLog 显示)
/// </summary>
public class CSErrorMsg
{
    public string f_slogString;     // 信息
    public string f_sStackTrace;    // 堆栈
    public LogType f_Type;          // 信息类型
    public string f_sTime;          // 时间
    public string f_sThreadType;    // 线程类型: "主" 主线程, "分" 其它线程

    public CSErrorMsg(string logString, string stackTrace, LogType type, string sTime, string sThreadType)
    {
        f_slogString = logString;
        f_sStackTrace = stackTrace;
        f_Type = type;
        f_sTime = sTime;
        f_sThreadType = sThreadType;
    }
}
