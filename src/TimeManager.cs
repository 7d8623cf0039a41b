using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 时间管理: the server clock and the game's timers (ApplicationEntry.AddComponentFun adds it).
/// Server time = local time + SCDiffTime, set by UpdateServerTime from the server's reply.
/// Times exchanged with the server as text use TimeFormatStr ("2024-05-01 09:30:00").
/// The timers run as Invoke / InvokeRepeating on this component, by the names below.
/// </summary>
public class TimeManager : MonoBehaviour
{
    /// <summary>
    /// 时间格式: the format of every time text the server sends (CD ends, gift times, month cards)
    /// </summary>
    public static string TimeFormatStr = "yyyy'-'MM'-'dd HH':'mm':'ss";

    /// <summary>
    /// 服务器每天发 PVP 排名奖励邮件的时间 (时, 分); the mail is asked for a few seconds later
    /// </summary>
    private const int PVP_MAIL_HOUR = 21;
    private const int PVP_MAIL_MINUTE = 0;
    private const int PVP_MAIL_DELAY = 5;

    private static TimeManager f_instance;

    /// <summary>
    /// 服务器时间 - 本地时间
    /// </summary>
    public TimeSpan SCDiffTime = TimeSpan.Zero;

    /// <summary>
    /// 服务器当前年月, as the key prefix of Sign_Common ("2024_5_": the key of day 1 is "2024_5_1")
    /// </summary>
    public string m_ServerMonth = string.Empty;

    // 招募倒计时
    private Text m_CoinCDText;
    private string m_sCoinTimeValue;
    private int m_iCoinLeftCount;
    private int m_iCoinFreeCount;
    private Text m_DiamondCDText;
    private string m_sDiamondTimeValue;

    // 礼包
    private int m_iNextGiftId;

    // PVP 邮件: true UMailPanel, false MailPanel
    private bool m_bPVPMailNew = true;

    // 限时任务: the "HH-mm" times at which time-limited quests change
    private List<string> m_QuestTimes = new List<string>();
    private string m_sLastQuestMinute = string.Empty;

    public static TimeManager GetInst()
    {
        return f_instance;
    }

    void Awake()
    {
        f_instance = this;
    }

    void OnDestroy()
    {
        if (f_instance == this)
        {
            f_instance = null;
        }
    }

    /// <summary>
    /// 服务器当前时间
    /// </summary>
    public DateTime ServerNowTime
    {
        get { return DateTime.Now + SCDiffTime; }
    }

    /// <summary>
    /// 服务器时间 (the same clock as ServerNowTime)
    /// </summary>
    public DateTime ServerTime
    {
        get { return ServerNowTime; }
    }

    /// <summary>
    /// 同步服务器时间 (RoleService: at login and at the daily reset).
    /// sServerTime: the server's current time in TimeFormatStr; sLeftTime: whole seconds until
    /// the server's next daily reset, when the reset is asked for (C2S_PLAYER_RESET_CHECK_TIME).
    /// </summary>
    public void UpdateServerTime(string sServerTime, string sLeftTime)
    {
        DateTime serverTime = DateTime.ParseExact(sServerTime, TimeFormatStr, null);
        SCDiffTime = serverTime - DateTime.Now;
        m_ServerMonth = serverTime.ToString("yyyy'_'M'_'");

        CancelInvoke("ResetCheckTime");
        Invoke("ResetCheckTime", (float)int.Parse(sLeftTime));
    }

    void ResetCheckTime()
    {
        ArrayList list = new ArrayList();
        list.Add(RoleData.m_iRoleId);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_RESET_CHECK_TIME, list, false);
    }

    /// <summary>
    /// CD 是否还在进行: true while the time sTimeValue (TimeFormatStr) is still ahead;
    /// false when it has passed or there is none
    /// </summary>
    public bool GetLastState(string sTimeValue)
    {
        if (string.IsNullOrEmpty(sTimeValue))
        {
            return false;
        }
        return DateTime.ParseExact(sTimeValue, TimeFormatStr, null) > ServerNowTime;
    }

    public void CloseInvoke(string methodName)
    {
        CancelInvoke(methodName);
    }

    /// <summary>
    /// 剩余时间文本 "HH:MM:SS"
    /// </summary>
    private static string LeftTimeStr(int seconds)
    {
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
    }

    private int LeftSeconds(string sTimeValue)
    {
        return (int)Math.Ceiling((DateTime.ParseExact(sTimeValue, TimeFormatStr, null) - ServerNowTime).TotalSeconds);
    }

    #region 招募倒计时
    /// <summary>
    /// 金币招募: counts text down to the end of the CD sTimeValue, every second; at the end shows
    /// the free draws left (iLeft of iFree) and marks the draw free (RecruitPanel)
    /// </summary>
    public void SetCoinLastTime(Text text, string sTimeValue, int iLeft, int iFree)
    {
        m_CoinCDText = text;
        m_sCoinTimeValue = sTimeValue;
        m_iCoinLeftCount = iLeft;
        m_iCoinFreeCount = iFree;
        CancelInvoke("SetCoinTime");
        SetCoinTime();
        if (GetLastState(sTimeValue))
        {
            InvokeRepeating("SetCoinTime", 1f, 1f);
        }
    }

    void SetCoinTime()
    {
        if (m_CoinCDText == null)
        {
            CancelInvoke("SetCoinTime");
            return;
        }
        int seconds = LeftSeconds(m_sCoinTimeValue);
        if (seconds > 0)
        {
            m_CoinCDText.text = string.Format(ConfigData.GetStaticText("30095"), LeftTimeStr(seconds));
            return;
        }
        CancelInvoke("SetCoinTime");
        m_CoinCDText.text = string.Format(ConfigData.GetStaticText("30094"), m_iCoinLeftCount, m_iCoinFreeCount);
        if (RecruitPanel.GetInst() != null)
        {
            RecruitPanel.GetInst().ChangeCoinFreeState(true);
        }
    }

    /// <summary>
    /// 钻石招募: counts text down to the end of the CD sTimeValue, every second; at the end shows
    /// the free text and marks the draw free (RecruitPanel)
    /// </summary>
    public void SetDiamondLastTime(Text text, string sTimeValue, int iLeft, int iFree)
    {
        m_DiamondCDText = text;
        m_sDiamondTimeValue = sTimeValue;
        CancelInvoke("SetDiamondTime");
        SetDiamondTime();
        if (GetLastState(sTimeValue))
        {
            InvokeRepeating("SetDiamondTime", 1f, 1f);
        }
    }

    void SetDiamondTime()
    {
        if (m_DiamondCDText == null)
        {
            CancelInvoke("SetDiamondTime");
            return;
        }
        int seconds = LeftSeconds(m_sDiamondTimeValue);
        if (seconds > 0)
        {
            m_DiamondCDText.text = string.Format(ConfigData.GetStaticText("30096"), LeftTimeStr(seconds));
            return;
        }
        CancelInvoke("SetDiamondTime");
        m_DiamondCDText.text = ConfigData.GetStaticText("30097");
        if (RecruitPanel.GetInst() != null)
        {
            RecruitPanel.GetInst().ChangeDiamondFreeState(true);
        }
    }
    #endregion

    #region 礼包
    /// <summary>
    /// 限时礼包: at the earliest time of BuyDiamond.m_TimeDic, BuyDiamond.OnGiftTime for that gift,
    /// then the next one
    /// </summary>
    public void NextGiftTimer()
    {
        CancelInvoke("GiftTime");
        if (BuyDiamond.m_TimeDic == null || BuyDiamond.m_TimeDic.Count == 0)
        {
            return;
        }
        foreach (KeyValuePair<DateTime, int> pair in BuyDiamond.m_TimeDic)
        {
            m_iNextGiftId = pair.Value;
            Invoke("GiftTime", Mathf.Max(0f, (float)(pair.Key - ServerNowTime).TotalSeconds));
            break;
        }
    }

    void GiftTime()
    {
        BuyDiamond.OnGiftTime(m_iNextGiftId);
        NextGiftTimer();
    }
    #endregion

    #region PVP 邮件
    /// <summary>
    /// PVP 排名奖励邮件: each day at the award time, the mail panel asks the server for the mail
    /// (bNew: UMailPanel, otherwise MailPanel)
    /// </summary>
    public void InitPVPMailTime(bool bNew = true)
    {
        m_bPVPMailNew = bNew;
        CancelInvoke("PVPMailTime");
        DateTime now = ServerNowTime;
        DateTime next = new DateTime(now.Year, now.Month, now.Day, PVP_MAIL_HOUR, PVP_MAIL_MINUTE, PVP_MAIL_DELAY);
        if (next <= now)
        {
            next = next.AddDays(1);
        }
        Invoke("PVPMailTime", (float)(next - now).TotalSeconds);
    }

    void PVPMailTime()
    {
        if (m_bPVPMailNew)
        {
            UMailPanel.OnPVPMailTime();
        }
        else
        {
            MailPanel.OnPVPMailTime();
        }
        InitPVPMailTime(m_bPVPMailNew);
    }
    #endregion

    #region 限时任务
    /// <summary>
    /// 限时任务: whenever the server minute reaches a time of QuestTime_Common (AcceptTime,
    /// DeleteTime, StartTime, OverTime), the quests are asked for again (QuestPanel.OnQuestTime)
    /// </summary>
    public void InitQuestTime()
    {
        m_QuestTimes.Clear();
        ConfigTable table = ConfigData.GetValue("QuestTime_Common");
        if (table != null)
        {
            string[] cols = new string[] { "AcceptTime", "DeleteTime", "StartTime", "OverTime" };
            foreach (KeyValuePair<string, ConfigRow> pair in table.m_Data)
            {
                for (int i = 0; i < cols.Length; i++)
                {
                    string time = QuestPanel.QuestTimeStr(pair.Value.GetValue(cols[i]));
                    if (!m_QuestTimes.Contains(time))
                    {
                        m_QuestTimes.Add(time);
                    }
                }
            }
        }
        m_sLastQuestMinute = ServerNowTime.ToString("HH'-'mm");
        CancelInvoke("QuestTime");
        if (m_QuestTimes.Count > 0)
        {
            InvokeRepeating("QuestTime", 1f, 1f);
        }
    }

    void QuestTime()
    {
        string minute = ServerNowTime.ToString("HH'-'mm");
        if (minute == m_sLastQuestMinute)
        {
            return;
        }
        m_sLastQuestMinute = minute;
        if (m_QuestTimes.Contains(minute))
        {
            QuestPanel.OnQuestTime();
        }
    }
    #endregion

    #region 活动
    /// <summary>
    /// 活动: at the next show/start/end time of the configured activities (ActivityData), asks
    /// the server to refresh them (ActivityPanel.OnActivityTime) and refreshes the red point
    /// </summary>
    public void InitActivityTimer()
    {
        CancelInvoke("ActivityTime");
        DateTime now = ServerNowTime;
        DateTime next = DateTime.MaxValue;
        foreach (ActivityTypeInfo info in ActivityData.m_ActivityTypeData.Values)
        {
            DateTime[] times = new DateTime[] { info.sShowStartTime, info.sStartTime, info.sEndTime, info.sShowEndTime };
            for (int i = 0; i < times.Length; i++)
            {
                if (times[i] > now && times[i] < next)
                {
                    next = times[i];
                }
            }
        }
        if (next != DateTime.MaxValue)
        {
            Invoke("ActivityTime", (float)(next - now).TotalSeconds);
        }
    }

    void ActivityTime()
    {
        ActivityPanel.OnActivityTime();
        ActivityData.RefreshRedState();
        InitActivityTimer();
    }
    #endregion

    #region 体力和技能点
    /// <summary>
    /// 恢复计时 (at login, once the role data is read): strength, StrenthShow.UpdateStrenthTime
    /// every second, and the skill point countdown the login gave
    /// </summary>
    public void StartStrenthRecoverTimer()
    {
        CancelInvoke("StrenthRecover");
        InvokeRepeating("StrenthRecover", 0f, 1f);
        RefreshSkillCountDown();
    }

    void StrenthRecover()
    {
        StrenthShow.UpdateStrenthTime();
    }

    /// <summary>
    /// 技能点恢复: when RoleData.m_lSPCountDown (milliseconds, as the strength countdown) has run
    /// out, asks the server for the skill points (C2S_PLAYER_SKILL_POINT); its reply sets the next
    /// countdown. No countdown (0): the points are full.
    /// </summary>
    public void RefreshSkillCountDown()
    {
        CancelInvoke("SkillPointTime");
        if (RoleData.m_lSPCountDown > 0)
        {
            Invoke("SkillPointTime", RoleData.m_lSPCountDown / 1000f);
        }
    }

    void SkillPointTime()
    {
        ArrayList list = new ArrayList();
        list.Add(RoleData.m_iRoleId);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_SKILL_POINT, list, false);
    }
    #endregion
}
