/*
 * Holds the client's activity state in static tables and keeps them in step with config tables,
 * server packets and a per-role local save. Server packets build the type list
 * (InitServiceActivityType, which creates an empty id list per type), then type details and
 * activities, while InitCfgData fills the same tables from config. InitActivityTypeData keeps only
 * config rows whose type the server already listed, so the server type list must be loaded first.
 * Queries such as bActivityEnd, bRed and bHaveUrl compare stored times with TimeManager server
 * time to decide visibility, red dots and links. Packet handlers update states and progress, then
 * refresh ActivityPanel or MainScenePanel when they exist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActivityData
{
    /// <summary>
    /// Number of activity types shown per page; RetActivyTypes divides the visible count by it to
    /// get m_TotalPage.
    /// </summary>
    public static int EVERY_PAGE_COUNT = 6;
    /// <summary>
    /// Absolute time format for config time cells, to the minute, e.g. "2-digit month and day,
    /// 24-hour clock".
    /// </summary>
    public static string TIME_FORMAT = "yyyy'-'MM'-'dd HH':'mm";
    /// <summary>
    /// Format of ApplicationEntry.ms_sOpenServeTime, date only with underscores; parsing it gives
    /// midnight of the open day, the base for day-offset times.
    /// </summary>
    public static string SERVER_TIME_FORMAT = "yyyy'_'M'_'d";
    /// <summary>
    /// Absolute time format used for times sent by the server, with seconds; config times use
    /// TIME_FORMAT instead.
    /// </summary>
    public static string Time_FORMAT1 = "yyyy'-'MM'-'dd HH':'mm':'ss";
    /// <summary>
    /// Maps an activity type id to the ids of its activities; a type's list is created only in
    /// InitServiceActivityType, and the loaders add ids to it.
    /// </summary>
    public static Dictionary<int, List <int> > m_ActivityID = new Dictionary<int, List<int>>();  //活动id
    /// <summary>
    /// Activity id to its info; ids must be unique because both loaders use Add.
    /// </summary>
    public static Dictionary<int, ActivityInfo> m_ActivityData = new Dictionary<int, ActivityInfo>();
    public static Dictionary<int, ActivityTypeInfo> m_ActivityTypeData = new Dictionary<int, ActivityTypeInfo>();
    /// <summary>
    /// Activity type to a progress value from SetActiMainActionCount; each packet entry overwrites
    /// the previous value.
    /// </summary>
    public static Dictionary<int,int> m_ActivityProgressData = new Dictionary<int,int>();
    public static Dictionary <int,string> m_tbRoleLevelName = new Dictionary<int, string>();
    /// <summary>
    /// Every type id the server announced, reordered by ascending iOrder in SortActivityType;
    /// RetActivyTypes filters it into m_ActivyTypes.
    /// </summary>
    public static List<int> m_ActivyTypesAll = new List<int>();
    /// <summary>
    /// Types still on display, in the same order as m_ActivyTypesAll.
    /// </summary>
    public static List<int> m_ActivyTypes = new List<int>();
    public static int m_TotalPage = 0;
    public static List<string> m_TimeLimitHeroAward = new List<string>();   //活动名等相关信息
    /// <summary>
    /// Limited-hero activity id to its info, rebuilt from config by InitTimeHeroData.
    /// </summary>
    public static Dictionary<int, TimeLimitHeroInfo> m_TimeLimitHeroData = new Dictionary<int, TimeLimitHeroInfo>();
  

    /// <summary>
    /// The three loads are independent of each other, but the type load needs the server type list
    /// already present, and the activity load only attaches ids to types that already have a list.
    /// </summary>
    public static void InitCfgData()
    {
        //活动类型数据
        InitActivityTypeData();
        //活动
        InitActivityData();
        //限定英雄
        InitTimeHeroData();
        // Stores local machine time, not server time, of the last config load.
        m_InitTime = System.DateTime.Now;
    }

    public static System.DateTime m_InitTime = new System.DateTime();
    public static void InitActivityTypeData()
    {
        ConfigTable config = ConfigData.GetValue("ActivityAim_Common");

        // Base date for relative time cells: a cell with no "-" is a day count added to this date,
        // e.g. "3" becomes midnight three days after the server opened.
        System.DateTime serviceTime = System.DateTime.ParseExact(ApplicationEntry.ms_sOpenServeTime,SERVER_TIME_FORMAT,null);
        foreach (KeyValuePair<string, ConfigRow> data in config.m_Data)
        {
            int iActivityID = int.Parse(data.Key);

 

            // Rows for types the server did not announce are skipped, so this table only fills in
            // types already in m_ActivyTypesAll.
            if (m_ActivyTypesAll.Contains(iActivityID))
            {
                ActivityTypeInfo activityTypeInfo = new ActivityTypeInfo();
                ConfigRow row = data.Value;

                activityTypeInfo.iID = iActivityID;
                activityTypeInfo.iSign = int.Parse(row.GetValue("Sign"));
                // Each of the four times is absolute when the cell contains "-", parsed with
                // TIME_FORMAT, otherwise a whole-day offset from serviceTime.
                activityTypeInfo.sShowStartTime = row.GetValue("ShowStartTime").IndexOf("-") > -1 ? System.DateTime.ParseExact(row.GetValue("ShowStartTime"), TIME_FORMAT, null) : serviceTime.AddDays(int.Parse(row.GetValue("ShowStartTime")));
                activityTypeInfo.sShowEndTime = row.GetValue("ShowEndTime").IndexOf("-") > -1 ? System.DateTime.ParseExact(row.GetValue("ShowEndTime"), TIME_FORMAT, null) : serviceTime.AddDays(int.Parse(row.GetValue("ShowEndTime")));
                activityTypeInfo.sStartTime = row.GetValue("StartTime").IndexOf("-") > -1 ? System.DateTime.ParseExact(row.GetValue("StartTime"), TIME_FORMAT, null) : serviceTime.AddDays(int.Parse(row.GetValue("StartTime")));
                activityTypeInfo.sEndTime = row.GetValue("EndTime").IndexOf("-") > -1 ? System.DateTime.ParseExact(row.GetValue("EndTime"), TIME_FORMAT, null) : serviceTime.AddDays(int.Parse(row.GetValue("EndTime")));
                activityTypeInfo.sIcon = row.GetValue("Icon");
                activityTypeInfo.sTitle = ConfigData.GetValue("Lan_ActivityAim_Common", iActivityID + "", "DisplayName");
                activityTypeInfo.sDesc = ConfigData.GetValue("Lan_ActivityAim_Common", iActivityID + "", "Discription");
                activityTypeInfo.sTitleImg = row.GetValue("TitleImg");
                // Length of the activity from start to end in seconds, e.g. a start and end two
                // days apart gives 172800.
                activityTypeInfo.iTotalSeconds = (float)(activityTypeInfo.sEndTime - activityTypeInfo.sStartTime).TotalSeconds;
                activityTypeInfo.iOrder = int.Parse(row.GetValue("Order"));
                activityTypeInfo.sMainAction = row.GetValue("MainAction");
                activityTypeInfo.sProgressDisplay = ConfigData.GetValue("Lan_ActivityAim_Common", iActivityID + "", "ProgressDisplay");
                // An empty cell means no gating activity and is stored as 0, which bActivityEnd
                // treats as no last activity.
                activityTypeInfo.iLastActivityId = row.GetValue("LastActivityId") != string.Empty ? int.Parse(row.GetValue("LastActivityId")) : 0;
                activityTypeInfo.iShowRoleName = int.Parse(row.GetValue("ShowRoleName"));
                // Every loaded type starts as new; InitNewActivity then clears the flag for types
                // saved in local data.
                activityTypeInfo.bNew = true;

                // Indexer assignment replaces any entry created earlier by InitServiceActivityType
                // with this config-built object.
                m_ActivityTypeData[iActivityID] = activityTypeInfo;
            }
        }
        //排序
        SortActivityType();
        //新活动
        InitNewActivity();
    }
    /// <summary>
    /// Empties the type, id-list, type-order and activity tables so the loaders can Add again
    /// without duplicate keys; progress, role names, visible types and limited-hero data are left
    /// as they are.
    /// </summary>
    public static void ActivityDataClear()
    {
        m_ActivityTypeData.Clear();
        m_ActivityID.Clear();
        m_ActivyTypesAll.Clear();
        m_ActivityData.Clear();
    }

    /// <summary>
    /// Builds one ActivityInfo per row of the activity config table and attaches it to its type's
    /// id list.
    /// </summary>
    public static void InitActivityData()
    {
        ConfigTable config = ConfigData.GetValue("Activity_Common");

        foreach (KeyValuePair<string, ConfigRow> data in config.m_Data)
        {
			int iActivityID = int.Parse(data.Key);
            ConfigRow row = data.Value;
            ActivityInfo info = new ActivityInfo();

            int iActivityType = int.Parse(row.GetValue("ActivityType"));
            info.iActivityID = iActivityID;
            info.iActivityType = iActivityType;
            info.iAwardId = int.Parse(row.GetValue("AwardId"));
            info.iCostType = int.Parse(row.GetValue("CostType"));
            info.iDiscountPrice = int.Parse(row.GetValue("DiscountPrice"));
            info.iPrice = int.Parse(row.GetValue("Price"));
            info.iTimes = int.Parse(row.GetValue("Times"));
			info.sDesc = ConfigData.GetValue ("Lan_Activity_Common", iActivityID.ToString(), "Discription");
            info.sUrlDesc = ConfigData.GetValue("Lan_Activity_Common", iActivityID.ToString(), "UrlDisplayName");
            info.sParam = row.GetValue("Params");
            info.iUrl = int.Parse(row.GetValue("Url"));
            info.iUrlParam = int.Parse(row.GetValue("UrlParam"));
            // -1 marks the activity as not yet open until SetActivityState receives a server
            // state.
            info.iState = -1;
            // Ids whose type has no list yet are still stored in m_ActivityData but are not linked
            // to any type.
            if (m_ActivityID.ContainsKey(iActivityType))
            {
                m_ActivityID[iActivityType].Add(iActivityID);
            }
		    // Add throws if the id is already present, e.g. from InitServiceActivityData, unless
		    // ActivityDataClear ran in between.
		    m_ActivityData.Add(iActivityID, info);
        }
    }

    /// <summary>
    /// Reads the role's saved comma list of type ids that were already seen, e.g. "12,15" clears
    /// bNew on types 12 and 15; ids no longer loaded are ignored.
    /// </summary>
    public static void InitNewActivity()
    {
        string s = LocalSaveData.GetKeyDate(string.Format("AcitivtyType_{0}", RoleData.m_iRoleId));
        // "None" is what the shown code treats as no saved value for this key.
        if (s != "None")
        {
            string[] list = s.Split(',');
            for (int i = 0; i < list.Length; ++i)
            {
                if (m_ActivityTypeData.ContainsKey(int.Parse(list[i])))
                {
                    m_ActivityTypeData[int.Parse(list[i])].bNew = false;
                }
            }
        }
    }

    /// <summary>
    /// Clearing first makes the load repeatable; it also drops any award lines collected by
    /// SetTimeHeroRecord.
    /// </summary>
    public static void InitTimeHeroData()
    {
        m_TimeLimitHeroData.Clear();
        m_TimeLimitHeroAward.Clear();
        ConfigTable config = ConfigData.GetValue("TimeLimitHero_Common");

        foreach (KeyValuePair<string, ConfigRow> data in config.m_Data)
        {
            TimeLimitHeroInfo info = new TimeLimitHeroInfo();
            ConfigRow row = data.Value;

            info.iID = int.Parse(data.Key);
            info.iHeroId = int.Parse(row.GetValue("HeroId"));
            info.iType = int.Parse(row.GetValue("Type"));
            info.iAwardItemId = int.Parse(row.GetValue("AwardHero"));
            info.iCostDiamond = int.Parse(row.GetValue("Consume"));
            info.iMaxLikability = int.Parse(row.GetValue("MaxLikability"));
            info.sHeroDesc = ConfigData.GetValue("Lan_TimeLimitHero_Common", data.Key + "", "Desc");
            info.sTimeDesc = ConfigData.GetValue("Lan_TimeLimitHero_Common", data.Key + "", "Timedesc"); ;

            info.sTitle = ConfigData.GetValue("Lan_TimeLimitHero_Common", data.Key + "", "Title");
            info.sFullDesc = ConfigData.GetValue("Lan_TimeLimitHero_Common", data.Key + "", "sFullDesc");
            info.sBoxUpDesc = ConfigData.GetValue("Lan_TimeLimitHero_Common", data.Key + "", "TipsUp");
            info.sBoxDownDesc = ConfigData.GetValue("Lan_TimeLimitHero_Common", data.Key + "", "TipsDown");
            m_TimeLimitHeroData.Add(info.iID, info);
        }
    }

    /// <summary>
    /// Rebuilds the visible type list from m_ActivyTypesAll, keeping only types bActivityEnd
    /// reports as not ended.
    /// </summary>
    public static void RetActivyTypes()
    {
        m_ActivyTypes.Clear();
        int iLastCount = 0;//记录放在最后的个数
		for (int i = 0; i < m_ActivyTypesAll.Count; ++i)
        {
            if (!bActivityEnd(m_ActivyTypesAll[i]))
            {
                // Inserting at the running count places each kept type after the previous one, so
                // the sorted order is preserved.
                m_ActivyTypes.Insert(iLastCount, m_ActivyTypesAll[i]);
                ++iLastCount;
            }
        }
        
        // Rounds up to whole pages, e.g. 7 visible types with 6 per page gives 2 pages and 0 types
        // gives 0.
        m_TotalPage = Mathf.CeilToInt((float)m_ActivyTypes.Count / (float)EVERY_PAGE_COUNT);
    }

    /// <summary>
    /// Exchange sort on m_ActivyTypesAll by ascending iOrder: each later element with a smaller
    /// order is swapped into slot i. Equal orders are never swapped.
    /// </summary>
    private static void SortActivityType()
    {
        int iCount = m_ActivyTypesAll.Count;
        for (int i = 0; i < iCount; ++i)
        {
            for (int j = i + 1; j < iCount; ++j)
            {
                if (m_ActivityTypeData[m_ActivyTypesAll[i]].iOrder > m_ActivityTypeData[m_ActivyTypesAll[j]].iOrder)
                {
                    int iT = m_ActivyTypesAll[i];
                    int iN = m_ActivyTypesAll[j];
                    // Swap done by remove and insert at each index; because i is less than j,
                    // replacing slot i first leaves index j pointing at the same element.
                    m_ActivyTypesAll.RemoveAt(i);
                    m_ActivyTypesAll.Insert(i, iN);
                    m_ActivyTypesAll.RemoveAt(j);
                    m_ActivyTypesAll.Insert(j, iT);
                }
            }
        }
    }

    /// <summary>
    /// Packet layout is a count followed by that many (activity id, state) int pairs; after
    /// applying them the red dot is recomputed and an open activity panel is redrawn.
    /// </summary>
    public static void SetActivityState(ByteBuffer data)
    {
        int iCount = data.readInt();
        int id,state;
        for (int i = 0; i < iCount; ++i)
        {
             id = data.readInt();
             state = data.readInt();
            SetActivityState(id, state);
        }
        RefreshRedState();
         //如果界面打开 刷新界面
         if (ActivityPanel.GetInst() != null && ActivityPanel.GetInst().gameObject.activeSelf)
         {
             ActivityPanel.GetInst().ResetActivity();
         }

    }

    /// <summary>
    /// States for ids not in m_ActivityData are ignored.
    /// </summary>
    public static void SetActivityState(int iActivityId, int iState)
    {
        if (m_ActivityData.ContainsKey(iActivityId))
        {
            m_ActivityData[iActivityId].iState = iState;
        }
    }

    //开服名称
    public static void SetFirstLevelName(ByteBuffer data)
    {
        // Packet layout is a count followed by (int id, UTF name) entries; an existing id has its
        // name overwritten.
        int iCount = data.readInt();
        for (int i = 0; i < iCount; ++i)
        {
            int id = data.readInt();
            string name = data.readUTF();
            if (!m_tbRoleLevelName.ContainsKey(id))
            {
                m_tbRoleLevelName.Add(id, name);
            }
            else
            {
                m_tbRoleLevelName[id] = name;
            }
            
        }
    }

    /// <summary>
    /// Sets the activity red dot when any activity is claimable (state 0) or belongs to a type
    /// still marked new, and its type's display window contains the current server time and the
    /// type has started. Example: state 0, show window spanning now, start ten minutes ago gives
    /// red; the same with start in the future does not.
    /// </summary>
    public static void RefreshRedState()
    {
        bool bRed = false;
        foreach (KeyValuePair<int, ActivityInfo> data in m_ActivityData)
        {
            // Activities whose type has no entry are skipped.
            if (m_ActivityTypeData.ContainsKey(data.Value.iActivityType))
            {
                ActivityTypeInfo info = m_ActivityTypeData[data.Value.iActivityType];
                if (data.Value.iState == 0 || info.bNew)
                {
                    if ((info.sShowEndTime - TimeManager.GetInst().ServerNowTime).TotalMinutes > 0)
                    {
                        if ((info.sShowStartTime - TimeManager.GetInst().ServerNowTime).TotalMinutes < 0)
                        {
                            if ((info.sStartTime - TimeManager.GetInst().ServerNowTime).TotalMinutes < 0)
                            {
                                bRed = true;
                                // One qualifying activity is enough, so the scan stops at the
                                // first.
                                break;
                            }
                        }
                    }
                }
            }
        }
        // Passes the result to BaseData's red-state store and then lets the main scene redraw its
        // activity entry.
        BaseData.ChangeRedState(1009, 1, bRed);
        if (MainScenePanel.GetInst() != null)
        {
            MainScenePanel.GetInst().ShowActivity();
        }
    }

    /// <summary>
    /// Packet layout is a count followed by (activity type, value) int pairs stored in
    /// m_ActivityProgressData; an open activity panel is redrawn afterwards.
    /// </summary>
    public static void SetActiMainActionCount(ByteBuffer data)
    {
        int iCount = data.readInt();
        for (int i = 0; i < iCount; ++i)
        {
            int activityType = data.readInt();
            int value = data.readInt();
            if (!m_ActivityProgressData.ContainsKey(activityType))
            {
                m_ActivityProgressData.Add(activityType, value);
            }
            else
            {
                m_ActivityProgressData[activityType] = value;
            }
            
        }

        if (ActivityPanel.GetInst() != null && ActivityPanel.GetInst().gameObject.activeSelf)
        {
            ActivityPanel.GetInst().ResetActivity();
        }
    }

    //限定英雄活动信息
    public static int m_nowTimeHeroAcID = 0;
    /// <summary>
    /// Packet layout is current activity id, open flag, end time string, then a count of (activity
    /// id, award id, times, UTF draw argument) records.
    /// </summary>
    public static void SyncTimeHeroData(ByteBuffer data)
    {
        int nowActivityId = data.readInt();
        int isOpen = data.readInt();     //1:没了
        string sEndTime = data.readUTF();
        m_nowTimeHeroAcID = nowActivityId;//当前活动
        if (isOpen == 1)
        {
            // A flag of 1 clears the current activity to 0, which bTimeHeroOver treats as no
            // active limited hero.
            m_nowTimeHeroAcID = 0;
        }
        if (m_TimeLimitHeroData.ContainsKey(nowActivityId))
        {
            // The end time is stored for a known id even when the flag is 1.
            m_TimeLimitHeroData[nowActivityId].sEndTime = sEndTime;
        }

        int iCount = data.readInt();
        for (int i = 0; i < iCount; ++i)
        {
            int activityId = data.readInt();
            int awardId = data.readInt();
            int times = data.readInt();
            string arg = data.readUTF();
            // Each record becomes a text line appended to m_TimeLimitHeroAward; this handler does
            // not clear that list, so lines from earlier syncs remain until InitTimeHeroData runs.
            SetTimeHeroRecord(activityId, awardId, times, arg);
        }
        //界面更新
        if (MainScenePanel.GetInst() != null)
        {
            MainScenePanel.GetInst().ShowTimeHero();
        }
    }
    /// <summary>
    /// Builds one award message from the award's Describe text: {0} is the hero name for award 4
    /// and the likability value otherwise, {1} the drawn reward text, {2} the activity title and
    /// {3} the role name. Unknown activity ids add nothing.
    /// </summary>
    public static void SetTimeHeroRecord(int actId, int awardId, int likability, string drawArg)
    {
        if (!m_TimeLimitHeroData.ContainsKey(actId))
        {
            return;
        }
        int heroId = m_TimeLimitHeroData[actId].iHeroId;
        string str = string.Empty;
        HeroInfo hero = HeroData.GetLocalHeroInfo(heroId, true);
        string desc = ConfigData.GetValue("TimeLimitAward_Common",awardId + "", "Describe");

        string actName = ConfigData.GetValue("TimeLimitHero_Common", actId + "", "Title");

        if (awardId == 4)
        {
            str = string.Format(desc, hero.sHeroName, GetDrawStr(drawArg), actName, RoleData.m_sRoleName);
        }
        else
        {
            str = string.Format(desc, likability, GetDrawStr(drawArg), actName, RoleData.m_sRoleName);
        }
        m_TimeLimitHeroAward.Add(str);        
    }

    /// <summary>
    /// Parses a draw argument of the form "kind,id,count" entries joined by ";"; kind "1" resolves
    /// a hero name, any other kind an item name. Example: "1,101,2" gives the hero's name followed
    /// by "x2". Empty input returns empty.
    /// </summary>
    private static string GetDrawStr(string drawArg)
    {
        if (drawArg.Equals(string.Empty))
        {
            return string.Empty;
        }


        string str = string.Empty;
        string[] args = drawArg.Split(';');
        for (int i = 0; i < args.Length; ++i)
        {
            string[] subStr = args[i].Split(',');
            int type = int.Parse(subStr[1]);
            int count = int.Parse(subStr[2]);
            string reName = string.Empty;
            if (subStr[0].Equals("1"))
            {
                HeroInfo hero = HeroData.GetLocalHeroInfo(type, true);
                reName = hero != null ? hero.sHeroName : string.Empty;
            }
            else
            {
                ItemInfo item = ItemData.GetLocalItemInfo(type);
                reName = item != null ? item.sDisplayName : string.Empty;
            }
            if (!reName.Equals(string.Empty))
            {
                // Each resolved entry replaces str, so the result holds the last entry whose name
                // resolved.
                str = string.Format(reName + "x" + count);
            }
        }
        return str;
    }

    /// <summary>
    /// Packet carries the next activity id, then likability and end time; those two fields are read
    /// only when the id is known.
    /// </summary>
    public static void OverTimeHeroData(ByteBuffer data)
    {
        int nextActivityId = data.readInt();
        m_nowTimeHeroAcID = nextActivityId;
        //界面更新
        if (MainScenePanel.GetInst() != null)
        {
            MainScenePanel.GetInst().ShowTimeHero();
        }
        if (m_TimeLimitHeroData.ContainsKey(nextActivityId))
        {
            m_TimeLimitHeroData[nextActivityId].iNowLikability = data.readInt();
            m_TimeLimitHeroData[nextActivityId].sEndTime = data.readUTF();
            // Pushes the new likability into TrainPanel before showing it.
            TrainPanel.GetInst()._iTrainValue = m_TimeLimitHeroData[nextActivityId].iNowLikability;
          
           TrainPanel.GetInst().ShowPanel(); 
        }

    }

    /// <summary>
    /// Returns false when lock 60 reports 0 or no limited-hero activity is current; otherwise true
    /// while the stored end time is still later than server time.
    /// </summary>
    public static bool bTimeHeroOver()
    {
        if (Lock.CheckLockState(60) == 0 || m_nowTimeHeroAcID == 0)
        {
            return false;
        }
        string sendTime = m_TimeLimitHeroData[m_nowTimeHeroAcID].sEndTime;

        // Convert.ToDateTime parses the server's end time string using the current culture.
        return (System.Convert.ToDateTime(sendTime) - TimeManager.GetInst().ServerNowTime).TotalSeconds > 0 ? true : false;

    }

    //活动是否有URL
    public static bool bHaveUrl(int iActivityId)
    {
        // Expects the activity and its type to be loaded; the dictionary indexers throw on unknown
        // ids.
        ActivityInfo info = m_ActivityData[iActivityId];
        //活动是否有效直接返回false
        if ((m_ActivityTypeData[info.iActivityType].sStartTime - TimeManager.GetInst().ServerNowTime).TotalSeconds > 0)
        {
            return false;
        }
        if ((m_ActivityTypeData[info.iActivityType].sEndTime - TimeManager.GetInst().ServerNowTime).TotalSeconds < 0)
        {
            return false;
        }
        //判断活动是否有URL
        if (info.iUrl <= 0)
        {
            return false;
        }
        ActivityTypeInfo typeInfo = m_ActivityTypeData[info.iActivityType];
        // sParam is read as a JSON object; only the "Activity-Login" key is consulted.
        Hashtable tb = MiniJSON.jsonDecode(info.sParam) as Hashtable;
        bool isLogin = false;
        int nCount = 0;
        foreach (System.Collections.DictionaryEntry   item in tb)
        {
            if (item.Key.ToString().Equals("Activity-Login"))
            {
                isLogin = true;
                nCount = int.Parse(item.Value.ToString());
                break;
            }
        }
        // Activities without a login-day condition show their link for the whole start-to-end
        // window.
        if (isLogin == false)
        {
            return true;
        }

        // Day number since the type started, rounded up: 1.2 days after start gives 2, exactly 24
        // hours gives 1, so a condition of 2 matches from just after 24 hours up to 48 hours.
        int nDay = Mathf.CeilToInt((float)(TimeManager.GetInst().ServerNowTime - typeInfo.sStartTime).TotalDays);

        if (nCount == nDay)
        {
            return true;
        }
        return false;
    }
  
    /// <summary>
    /// Red when the type is new; otherwise false before its start, and true only if one of its
    /// activities is claimable (state 0).
    /// </summary>
    public static bool bRed(int nTypeID)
    {
        if (m_ActivityTypeData[nTypeID].bNew)
        {
            return true;
        }
        if ((m_ActivityTypeData[nTypeID].sStartTime - TimeManager.GetInst().ServerNowTime).TotalSeconds > 0)
        {
            return false;
        }

        // Needs a list for the type, which only InitServiceActivityType creates.
        List<int> ids = m_ActivityID[nTypeID];
        for (int i = 0; i < ids.Count; ++i)
        {
            if (m_ActivityData[ids[i]].iState == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when at least one loaded type is not ended according to bActivityEnd.
    /// </summary>
    public static bool bHaveActivity()
    {
        System.DateTime now = TimeManager.GetInst().ServerNowTime;

        foreach (KeyValuePair<int, ActivityTypeInfo> data in m_ActivityTypeData)
        {
          if (!bActivityEnd(data.Key))
              {
                  return true;
              }  
        }
        return false;
    }

    /// <summary>
    /// Decides whether a type is hidden. Outside the display window it is ended. With a last
    /// activity id set, completion of that activity means ended unless another activity of the type
    /// is still claimable; before completion it ends only when a "Player-Login" value in that
    /// activity's params is below the role's creation day. Without one, the type stays until every
    /// activity's state reaches its times.
    /// </summary>
    public static bool bActivityEnd(int iActivityType)
    {
        ActivityTypeInfo activityTypeInfo = m_ActivityTypeData[iActivityType];
        if ((activityTypeInfo.sShowEndTime - TimeManager.GetInst().ServerNowTime).TotalSeconds <= 0)
        {
            return true;
        }
        // A display start equal to now still counts as not yet shown.
        if ((activityTypeInfo.sShowStartTime - TimeManager.GetInst().ServerNowTime).TotalSeconds >= 0)
        {
            return true;
        }

        List<int> ids = m_ActivityID[iActivityType];
        if (activityTypeInfo.iLastActivityId != 0)
        {
            // The gating activity counts as done once its state reaches its allowed times, e.g.
            // state 3 with times 3.
            if (m_ActivityData[activityTypeInfo.iLastActivityId].iState >= m_ActivityData[activityTypeInfo.iLastActivityId].iTimes)
            {
                for (int i = 0; i < ids.Count; ++i)
                {
                    int iActivityId = ids[i];
                    ActivityInfo info = m_ActivityData[iActivityId];
                    if (info.iState == 0)
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                Hashtable tb = MiniJSON.jsonDecode(m_ActivityData[activityTypeInfo.iLastActivityId].sParam) as Hashtable;
                foreach (System.Collections.DictionaryEntry item in tb)
                {
                    if (item.Key.ToString().Equals("Player-Login") && RoleData.m_iRoleCreateDay > int.Parse(item.Value.ToString()))
                    {
                        return true;
                    }
                }
                  return false;                 
            }

        }
        else
        {
            for (int i = 0; i < ids.Count; ++i)
            {
                int iActivityId = ids[i];
                ActivityInfo info = m_ActivityData[iActivityId];
                // An unopened activity has state -1, which is below any positive times, so it
                // keeps the type visible.
                if (info.iState < info.iTimes)
                {
                    return false;
                }

            }
            // An empty id list also reaches this line and counts as ended.
            return true;
        }
    }
    /// <summary>
    /// Appends the type to the role's comma-separated seen list, e.g. "12" becomes "12,15", and
    /// clears its new flag; the type must be loaded or the final lookup throws.
    /// </summary>
    public static void SaveLocalActivityType(int type)
    {
        string key = string.Format("AcitivtyType_{0}", RoleData.m_iRoleId);
        string s = LocalSaveData.GetKeyDate(key);
        if (s != "None")
        {
            // The old value is deleted before the longer list is saved under the same key.
            LocalSaveData.DeleteKeyDate(key);
            LocalSaveData.SaveKeyData(key, s + "," + type);
        }
        else
        {
            LocalSaveData.SaveKeyData(key, type.ToString());
        }
        m_ActivityTypeData[type].bNew = false;
    }


    //服务器活动类型加载
    public static void InitServiceActivityType(ByteBuffer data)
    {
        // Packet layout is a count, then per type an int id and four UTF times in the order start,
        // end, show start, show end.
        int iActivityTypeCount = data.readInt();

        System.DateTime serviceTime = System.DateTime.ParseExact(ApplicationEntry.ms_sOpenServeTime, SERVER_TIME_FORMAT, null);
        int iActivityTypeId = 0;
        string sShowStartTime = string.Empty;
        string sShowEndTime = string.Empty;
        string sStartTime = string.Empty;
        string sEndTime = string.Empty;
        for (int i = 0; i < iActivityTypeCount; ++i)
        {
            ActivityTypeInfo activityTypeInfo = new ActivityTypeInfo();

            iActivityTypeId = data.readInt();
            activityTypeInfo.iID = iActivityTypeId;
            sStartTime = data.readUTF();
            sEndTime = data.readUTF();
            sShowStartTime = data.readUTF();
            sShowEndTime = data.readUTF();

            // Same absolute-or-day-offset rule as the config path, but absolute times use
            // Time_FORMAT1 with seconds.
            activityTypeInfo.sStartTime = sStartTime.IndexOf("-") > -1 ? System.DateTime.ParseExact(sStartTime, Time_FORMAT1, null) : serviceTime.AddDays(int.Parse(sStartTime));
            activityTypeInfo.sEndTime = sEndTime.IndexOf("-") > -1 ? System.DateTime.ParseExact(sEndTime, Time_FORMAT1, null) : serviceTime.AddDays(int.Parse(sEndTime));
            activityTypeInfo.sShowStartTime = sShowStartTime.IndexOf("-") > -1 ? System.DateTime.ParseExact(sShowStartTime, Time_FORMAT1, null) : serviceTime.AddDays(int.Parse(sShowStartTime));
            activityTypeInfo.sShowEndTime = sShowEndTime.IndexOf("-") > -1 ? System.DateTime.ParseExact(sShowEndTime, Time_FORMAT1, null) : serviceTime.AddDays(int.Parse(sShowEndTime));

            // Add throws on a type id already present, so ActivityDataClear must run before a
            // second type list is loaded.
            m_ActivityTypeData.Add(activityTypeInfo.iID, activityTypeInfo);
            m_ActivyTypesAll.Add(iActivityTypeId);
            // Creates the empty id list that InitActivityData and InitServiceActivityData attach
            // activities to.
            m_ActivityID[iActivityTypeId] = new List<int>();
           
        }

       
    }


    //服务器端活动数据处理
    internal static void InitServiceActivityTypeInfo(ByteBuffer data)
    {
        // Packet layout is a count, then per type its id, four ints and seven UTF strings in the
        // order read below.
        int iActivityTypeInfoCount = data.readInt();

        for (int i = 0; i < iActivityTypeInfoCount; ++i)
        {
            ActivityTypeInfo activityTypeInfo = new ActivityTypeInfo();

            int iId = data.readInt();
            // The newly constructed object is discarded; the existing entry from
            // InitServiceActivityType is updated in place, so the id must already be loaded.
            activityTypeInfo = m_ActivityTypeData[iId];
            activityTypeInfo.iAutoDisappear = data.readInt();
            activityTypeInfo.iLastActivityId = data.readInt();
            activityTypeInfo.iOrder = data.readInt();
            activityTypeInfo.iSign = data.readInt();
            activityTypeInfo.sTitle = data.readUTF();
            activityTypeInfo.sProgressDisplay = data.readUTF();
            activityTypeInfo.sMainAction = data.readUTF();
            activityTypeInfo.sIcon = data.readUTF();
            activityTypeInfo.sDesc = data.readUTF();
            activityTypeInfo.sDesc2 = data.readUTF();
            activityTypeInfo.sDesc3 = data.readUTF();

            m_ActivityTypeData[iId] = activityTypeInfo;
           
        }
    }


    //活动的数据
    internal static void InitServiceActivityData(ByteBuffer data)
    {
        // Packet layout is a count, then per activity its id, six ints and four UTF strings in the
        // order read below.
        int iActivityInfoCount = data.readInt();

        for (int i = 0; i < iActivityInfoCount; ++i)
        {
            ActivityInfo activityInfo = new ActivityInfo();

            int iId = data.readInt();

            // iState is not assigned here, so it holds 0 until SetActivityState supplies a state;
            // iUrlParam is not read either.
            activityInfo.iActivityID = iId;
            activityInfo.iActivityType = data.readInt();
            activityInfo.iCostType = data.readInt();
            activityInfo.iDiscountPrice = data.readInt();
            activityInfo.iPrice = data.readInt();
            activityInfo.iTimes = data.readInt();
            activityInfo.iUrl = data.readInt();
            // The server sends the award as text in sAwardId, while the config loader fills
            // iAwardId.
            activityInfo.sAwardId = data.readUTF();
            activityInfo.sParam = data.readUTF();
            activityInfo.sDesc = data.readUTF();
            activityInfo.sUrlDesc = data.readUTF();

            // Throws if the type has no list yet, so the server type list must arrive first; Add
            // also throws on a repeated activity id.
            m_ActivityID[activityInfo.iActivityType].Add(iId);
            m_ActivityData.Add(iId, activityInfo);

        }
    }
}

public class ActivityInfo
{
    public int iActivityID;         //活动ID(同一类型子项ID)
    public int iActivityType;		//活动类型
    public string sDesc; //文本描述
    public string sUrlDesc;//url描述
    public int iAwardId;           //奖励ID
    public int iUrl;				//链接
    public int iUrlParam;			//功能参数
    public int iCostType;			//购买类型
    public int iPrice;				//价格
    public int iDiscountPrice;      //限时优惠价格
    public int iTimes;			//单次活动次数
    public string sParam;            //参数json格式
    public int iState;					//开启状态( -1活动未开启 0 可领取 >0已完成次数)
    /// <summary>
    /// Award text set only by InitServiceActivityData; the config path fills iAwardId instead.
    /// </summary>
    public string sAwardId;
}
public class ActivityTypeInfo
{
    public int iID;			    //类型ID
    public int iAutoDisappear;  //是否结束后自动消失
    public string sTitle;	    //标题
    public string sDesc;	    //描述
    public string sDesc2;	    //描述2
    public string sDesc3;	    //描述3
    public System.DateTime sShowStartTime;    //展示开始时间的时间
    public System.DateTime sShowEndTime;       //展示结束的时间
    public System.DateTime sStartTime;      //活动开启时间
    public System.DateTime sEndTime;	    //活动结束时间
    public string sIcon;			//图标
    public int iSign;				//是否有标记
    /// <summary>
    /// Seconds from sStartTime to sEndTime, filled only by the config loader.
    /// </summary>
    public float iTotalSeconds;		//结束总秒数
    public string sMainAction;		//类型与功能点
    public int iOrder;			//排列顺序
    public string sProgressDisplay;			//界面累积进度
    /// <summary>
    /// Id of the activity whose completion bActivityEnd checks before hiding the type; 0 means
    /// none.
    /// </summary>
    public int iLastActivityId;
    public int iShowRoleName;      //0不显示名字， 1显示名字
    public string sTitleImg;
    //红点
    public bool bNew;
    //数据
    public Dictionary<int, Dictionary<int, ActivityInfo>> ActivityData;
}


//限定英雄相关信息
public class TimeLimitHeroInfo
{
    /// <summary>
    /// Key in m_TimeLimitHeroData and row key of the limited-hero config table.
    /// </summary>
    public int iID;
    public int iHeroId;      //英雄Id
    public int iType;               //类型
    /// <summary>
    /// Kept as the server's text and parsed only in bTimeHeroOver.
    /// </summary>
    public string sEndTime;        //结束时间, 每期不同
    public string sTitle; //活动名称
    public string sHeroDesc; //限时英雄描述 
    public string sTimeDesc; //结束日期描述
    public int iCostDiamond;    //活动价格
    public int iAwardItemId;    //赠送英雄id
    public int iMaxLikability;//最大的进度
    public int iNowLikability;//当前的进度                      
    public string sFullDesc; //sFullDesc==""--无描述                         
    public string sBoxUpDesc; //宝箱上面的文字                       
    public string sBoxDownDesc; //宝箱下面的文字        
}
