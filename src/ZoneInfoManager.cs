/*
 * Keeps client-side game state in static lists on ZoneData: zone recruit counters, cooldown
 * strings, cultivation stages, story maps, notices, marquee messages and tower data. These lists
 * are filled from ByteBuffer packets and config tables and read by UI code. Most Add/Set methods
 * look an entry up by id and either update it or append a new one, so those lists keep one entry
 * per id; SetMagicLamp always appends. Recruit red-dot state is derived by pairing each ZoneInfo's
 * counts with its cooldown entry in m_CDArr and asking TimeManager whether that time has passed.
 * ClearZoneData empties the lists, while ZoneArrInit swaps the three recruit lists for new
 * instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZoneData : MonoBehaviour
{
    public enum SortType
    {
        Id,
    }
    //城镇数据
    public static List<ZoneInfo> m_ZoneArr = new List<ZoneInfo>();
    public static int iCoinCDTime = 300; //金币CD
    public static int iDiamondCDTime = 1200; //钻石CD

    //CD信息数组
    public static List<TimeInfo> m_CDArr = new List<TimeInfo>();
    //招募数组
    public static List<RecruitInfo> m_RecruitArr = new List<RecruitInfo>();
    public static List<RecruitInfo> m_ReplaceArr = new List<RecruitInfo>();
    public static List<RecruitInfo> m_ReplaceItemArr = new List<RecruitInfo>();
    //修真阶段数据
    public static List<CapitalInfo> m_CapitalArr = new List<CapitalInfo>(); 
    

    //剧情副本Id数组
    public static List<ZoneWarInfo> m_ZoneWarArr = new List<ZoneWarInfo>();

    //公告数组
    public static List<NoticeInfo> m_NoticeArr = new List<NoticeInfo>();
    //跑马灯数组
    public static List<MagicLampInfo> m_MagicLampArr = new List<MagicLampInfo>();

    #region 试炼塔数组
    public static List<TowerInfo> m_TowerArr = new List<TowerInfo>();
    public static List<TowerRobotInfo> m_TowerRobotArr = new List<TowerRobotInfo>();
    public static List<ItemInfo> m_TowerAwardArr = new List<ItemInfo>();
    public static TowerNpcInfo m_NpcInfo = new TowerNpcInfo();
    #endregion

    /// <summary>
    /// Assigns new list objects instead of clearing, so any caller still holding a reference to an
    /// old list keeps its old contents.
    /// </summary>
    public static void ZoneArrInit()
    {
        m_RecruitArr = new List<RecruitInfo>();
        m_ReplaceArr = new List<RecruitInfo>();
        m_ReplaceItemArr = new List<RecruitInfo>();
    }

    /// <summary>
    /// m_NpcInfo is not touched here and keeps its hero slots across a clear.
    /// </summary>
    public static void ClearZoneData()
    {

        m_ZoneArr.Clear();
        m_CDArr.Clear();
        m_RecruitArr.Clear();
        m_ReplaceArr.Clear();
        m_ReplaceItemArr.Clear();

        //修真阶段数据
        m_CapitalArr.Clear();

        //剧情数据
        m_ZoneWarArr.Clear();

        m_NoticeArr.Clear();
        m_MagicLampArr.Clear();

        m_TowerArr.Clear();
        m_TowerRobotArr.Clear();
        m_TowerAwardArr.Clear();

    }

    /// <summary>
    /// The sort runs on an ArrayList copy because RecruitFixSort is a non-generic IComparer, so
    /// m_RecruitArr keeps its order and a new list is returned. Every entry needs nItemInfo set,
    /// since the comparer reads nItemInfo.iListID. Sort = 1 gives descending iListID and -1 gives
    /// ascending.
    /// </summary>
    public static List<RecruitInfo> GetSortData(SortType SortType, int Sort = 1)
    {
        ArrayList arr = new ArrayList();
        List<RecruitInfo> info = new List<RecruitInfo>();
        for (int i = 0; i < m_RecruitArr.Count; i++)
        {
            arr.Add(m_RecruitArr[i]);
        }
        arr.Sort(new RecruitFixSort(SortType, Sort));

        for (int i = 0; i < arr.Count; i++)
        {
            info.Add((RecruitInfo)arr[i]);
        }
        return info;
    }
    /// <summary>
    /// 招募界面关闭，清空招募次数
    /// </summary>
    public static void ClearZoneInfo()
    {
        // Sets every zone's used recruit count back to 0, then redraws the free-recruit marker
        // only if the panel exists and is active.
        foreach (ZoneInfo info in m_ZoneArr)
        {
            info.iRecruitCount = 0;
        }
        if (RecruitPanel.GetInst() != null && RecruitPanel.GetInst().gameObject.activeSelf == true)
        {
            RecruitPanel.GetInst().UpdateFreeSign();
        }

    }
    /// <summary>
    /// Only the cleared-source lists are reset; the stage entries themselves, bPass and iStarArr
    /// stay as they were.
    /// </summary>
    public static void ClearCapitalInfo()
    {
        foreach (CapitalInfo info in m_CapitalArr)
        {
            info.iSourceIDArr = new List<int>();
        }

    }
    /// <summary>
    /// 刷新数组信息
    /// </summary>
    public static void RefreshZoneInfo(int iZoneId, int iLimitCount)
    {
        // Despite the parameter name, the value is stored as the used recruit count of the first
        // zone with this id; an unknown id changes nothing.
        foreach (ZoneInfo info in m_ZoneArr)
        {
            if (info.iZoneID == iZoneId)
            {
                info.iRecruitCount = iLimitCount;
                break;
            }
        }
    }

    /// <summary>
    /// CD添加
    /// </summary>
    public static void RefreshZoneCDInfo(string sId, string sValue)
    {
        // Upsert by id: a missing id gets a new TimeInfo appended, otherwise only the stored value
        // is replaced.
        if (GetZoneCDInfo(sId) == null)
        {
            TimeInfo info = new TimeInfo();
            info.sTimeID = sId;
            info.sTimeValue = sValue;
            m_CDArr.Add(info);
        }
        else
        {
            TimeInfo info = GetZoneCDInfo(sId);
            info.sTimeValue = sValue;

        }
    }

    /// <summary>
    /// Linear search with ordinal string equality; returns the first match or null.
    /// </summary>
    public static TimeInfo GetZoneCDInfo(string sId)
    {
        TimeInfo CdInfo = null;
        TimeInfo info = null;
        for (int i = 0; i < m_CDArr.Count; i++)
        {
            info = m_CDArr[i];
            if (info.sTimeID == sId)
            {
                CdInfo = info;
                break;
            }
        }

        return CdInfo;
    }

    /// <summary>
    /// 添加城镇CD Info
    /// </summary>
    public static void AddZoneCDInfo(ByteBuffer data)
    {
        // Reads the id string and then the value string, so the packet must carry them in that
        // order.
        string sId = data.readUTF();
        TimeInfo info;
        if (GetZoneCDInfo(sId) == null)
        {
            info = new TimeInfo();
            m_CDArr.Add(info);
        }
        else
        {
            info = GetZoneCDInfo(sId);
        }
        info.sTimeID = sId;
        info.sTimeValue = data.readUTF();
    }

    /// <summary>
    /// The loop starts at index 1, so the zone at m_ZoneArr[0] is never matched here. The result is
    /// true only when the zone is found, has free recruits left (iRecruitCount below iLimitCount),
    /// has a cooldown entry, and TimeManager reports that time via GetLastState returning false.
    /// </summary>
    public static bool GetZoneRedState(int nZoneId = 1000)
    {
        bool bState = false;
        for (int i = 1; i < m_ZoneArr.Count; i++)
        {
            ZoneInfo info = m_ZoneArr[i];
            if (info.iZoneID == nZoneId)
            {
                if (info.iRecruitCount < info.iLimitCount)
                {
                    TimeInfo timeInfo = GetZoneCDInfo(info.sCdType);
                    if (timeInfo != null && info.sCdType == timeInfo.sTimeID)
                    {
                        if (TimeManager.GetInst().GetLastState(timeInfo.sTimeValue) == false)
                        {
                            bState = true;
                        }
                    }

                }
                break;
            }
        }
        return bState;
    }


    /// <summary>
    /// m_ZoneArr must hold at least one zone or indexing [0] throws. Both red-dot slots are first
    /// set to false so a stale true cannot survive a refresh.
    /// </summary>
    public static void SetRecruitRedState()
    {

        ZoneInfo zoneinfo = m_ZoneArr[0];
        TimeInfo timeinfo = GetZoneCDInfo(zoneinfo.sCdType);
        // Slot 1 reflects only the first zone's cooldown, with no check of its recruit count.
        BaseData.ChangeRedState((int)LayerType.RecruitHint, 1, false);
        if (timeinfo != null)
        {
            if (TimeManager.GetInst().GetLastState(timeinfo.sTimeValue) == false)
            {
                BaseData.ChangeRedState((int)LayerType.RecruitHint, 1, true);
            }
        }

        // Slot 2 turns on if any later zone has free recruits left and an elapsed cooldown; the
        // loop stops at the first such zone.
        BaseData.ChangeRedState((int)LayerType.RecruitHint, 2, false);
        for (int i = 1; i < m_ZoneArr.Count; i++)
        {
            zoneinfo = m_ZoneArr[i];
            if (zoneinfo.iRecruitCount < zoneinfo.iLimitCount)
            {
                timeinfo = GetZoneCDInfo(zoneinfo.sCdType);
                if ((timeinfo != null) && (zoneinfo.sCdType == timeinfo.sTimeID))
                {
                    if (TimeManager.GetInst().GetLastState(timeinfo.sTimeValue) == false)
                    {
                        BaseData.ChangeRedState((int)LayerType.RecruitHint, 2, true);
                        break;
                    }
                }
            }
        }

    }

    /// <summary>
    /// 添加城镇Info
    /// </summary>
    public static void AddZoneInfo(ByteBuffer data)
    {
        // Reads the zone id and then the used recruit count; the cooldown type and free limit come
        // from the LuckCard_Common config row for that id.
        int iZoneId = data.readInt();

        ZoneInfo info;
        if (GetZoneInfo(iZoneId) != null)
        {
            info = GetZoneInfo(iZoneId);
        }
        else
        {
            info = new ZoneInfo();
            // Zone 1 is put at the front so it occupies index 0, which SetRecruitRedState treats
            // separately and GetZoneRedState skips.
            if (iZoneId == 1)
            {
                m_ZoneArr.Insert(0, info);
            }
            else
            {
                m_ZoneArr.Add(info);
            }
        }
        info.iZoneID = iZoneId;
        info.iRecruitCount = data.readInt();
        info.sCdType = ConfigData.GetValue("LuckCard_Common", iZoneId.ToString(), "CDType");//编辑器读取
        // int.Parse throws FormatException if the FreeCount value is not an integer string.
        info.iLimitCount = int.Parse(ConfigData.GetValue("LuckCard_Common", iZoneId.ToString(), "FreeCount"));
    }

    /// <summary>
    /// Returns the first zone with this id, or null when none is stored.
    /// </summary>
    public static ZoneInfo GetZoneInfo(int nZoneId)
    {
        ZoneInfo targetInfo = null;
        for (int i = 0; i < m_ZoneArr.Count; i++)
        {
            if (m_ZoneArr[i].iZoneID == nZoneId)
            {
                targetInfo = m_ZoneArr[i];
                break;
            }
        }
        return targetInfo;
    }

    //修真任务
    public static CapitalInfo SetCapitalInfo(int nZoneId)
    {
        CapitalInfo targetInfo = null;
        foreach (CapitalInfo info in m_CapitalArr)
        {
            if (info.iZoneID == nZoneId)
            {
                targetInfo = info;
                break;
            }
        }
        if (targetInfo == null)
        {
            targetInfo = new CapitalInfo();
            targetInfo.iZoneID = nZoneId;
            m_CapitalArr.Add(targetInfo);
        }
        return targetInfo;
    }
    /// <summary>
    /// Same lookup as SetCapitalInfo but without creating, so it can return null.
    /// </summary>
    public static CapitalInfo GetCapitalInfo(int nZoneId)
    {
        CapitalInfo targetInfo = null;
        foreach (CapitalInfo info in m_CapitalArr)
        {
            if (info.iZoneID == nZoneId)
            {
                targetInfo = info;
                break;
            }
        }
        return targetInfo;
    }

    public static bool GetCapitalCourceInfo(int nZoneScoreId)
    {
        bool bPass = false;
        // Integer division rounds down to the stage's thousand block, e.g. 3042 / 1000 * 1000 =
        // 3000. The id counts as passed only if it is listed in that stage's iSourceIDArr.
        int iZoneId = nZoneScoreId / 1000 * 1000;
        CapitalInfo capitalInfo = null;
        for (int i = 0; i < m_CapitalArr.Count; i++)
        {
            CapitalInfo info = m_CapitalArr[i];
            if (info.iZoneID == iZoneId)
            {
                capitalInfo = info;
                break;
            }
        }

        if (capitalInfo != null)
        {
            for (int i = 0; i < capitalInfo.iSourceIDArr.Count; i++)
            {
                if (capitalInfo.iSourceIDArr[i] == nZoneScoreId)
                {
                    bPass = true;
                    break;
                }
            }
        }
        return bPass;
    }

    /// <summary>
    /// Takes the highest stage id, divides by 1000, caps the result at 15, and subtracts 1.
    /// Example: a highest id of 4000 gives 4, so the method returns 3. An empty list, or ids all
    /// below 1000, leave maxId at 1000 and return 0. The result never exceeds 14.
    /// </summary>
    public static int GetOpenCapitalId()
    {
        int Count = 1;
        List<CapitalInfo> capitalInfos = m_CapitalArr;
        int maxId = 1000;
        int tmp = 0;
        for (int i = 0; i < capitalInfos.Count; i++)
        {
            tmp = capitalInfos[i].iZoneID;
            if (maxId < tmp)
            {
                maxId = tmp;
            }
        }
        Count = maxId / 1000;
        if (Count > 15)
        {
            Count = 15;
        }
        return Count - 1;
    }
    //剧情副本
    public static ZoneWarInfo SetZoneWarInfo(int iMapId)
    {
        ZoneWarInfo targetInfo = null;
        foreach (ZoneWarInfo info in m_ZoneWarArr)
        {
            if (info.iMapID == iMapId)
            {
                targetInfo = info;
                break;
            }
        }
        if (targetInfo == null)
        {
            targetInfo = new ZoneWarInfo();
            targetInfo.iMapID = iMapId;
            m_ZoneWarArr.Add(targetInfo);
        }
        return targetInfo;
    }
    /// <summary>
    /// A recorded map is returned as is. Otherwise, if the map's PrePassId in CountryGame_Common
    /// names a recorded map with at least one star, a new zero-star entry is returned but not added
    /// to m_ZoneWarArr. If neither holds, the result is null.
    /// </summary>
    public static ZoneWarInfo GetZoneWarInfo(int iMapID)
    {
        ZoneWarInfo targetInfo = null;

        for (int i = 0; i < m_ZoneWarArr.Count; i++)
        {
            ZoneWarInfo info = m_ZoneWarArr[i];
            if (info.iMapID == iMapID)
            {
                targetInfo = info;
                break;
            }
        }
        if (targetInfo == null)
        {
            ConfigTable ct = ConfigData.GetValue("CountryGame_Common");
            ConfigRow cr = ct.GetRow(iMapID.ToString());
            string sId = cr.GetValue("PrePassId");
            for (int i = 0; i < m_ZoneWarArr.Count; i++)
            {
                ZoneWarInfo info = m_ZoneWarArr[i];
                if (info.iMapID == int.Parse(sId) && info.iStar > 0)
                {
                    targetInfo = new ZoneWarInfo();
                    targetInfo.iMapID = iMapID;
                    targetInfo.iStar = 0;
                    break;
                }
            }
        }

        return targetInfo;
    }

    /// <summary>
    /// For each config row, each recorded map is tested. A row whose key equals a recorded map id
    /// adds that record. A row whose PrePassId is a starred recorded map, and whose own id is not
    /// recorded, adds a new zero-star entry. Type 0 keeps every PassType, and another value keeps
    /// only rows with that PassType. With no recorded maps the result is empty. Order follows the
    /// config table's enumeration.
    /// </summary>
    public static List<ZoneWarInfo> GetOpenMapID(int Type = 0)
    {
        List<ZoneWarInfo> tmp = new List<ZoneWarInfo>();
        ConfigTable ct = ConfigData.GetValue("CountryGame_Common");

        foreach (KeyValuePair<string, ConfigRow> kvp in ct.m_Data)
        {
            for (int i = 0; i < m_ZoneWarArr.Count; i++)
            {
                string str = kvp.Value.GetValue("PassType");

                if (Type != 0 && Type != int.Parse(str))
                {
                    continue;
                }

                if (kvp.Key == m_ZoneWarArr[i].iMapID.ToString())
                {

                    tmp.Add(m_ZoneWarArr[i]);

                }
                else if (kvp.Value.GetValue("PrePassId") == m_ZoneWarArr[i].iMapID.ToString() && m_ZoneWarArr[i].iStar > 0
                    && !m_ZoneWarArr.Exists(w => w.iMapID.ToString() == kvp.Key))
                {

                    ZoneWarInfo info = new ZoneWarInfo();
                    info.iMapID = int.Parse(kvp.Key);
                    info.iStar = 0;
                    tmp.Add(info);

                }

            }
        }
        return tmp;
    }

    /// <summary>
    /// Same arithmetic as GetOpenCapitalId but over open maps and with no cap. Example: a highest
    /// open map of 3005 gives 3005 / 1000 = 3, so it returns 2. No open maps returns 0.
    /// GetOpenMapID is rebuilt for both the loop bound and each element.
    /// </summary>
    public static int GetOpenZoneWarId(int Type)
    {

        int Count = 1;
        int maxId = 1000;
        int tmp = 0;
        for (int i = 0; i < GetOpenMapID(Type).Count; i++)
        {
            tmp = GetOpenMapID(Type)[i].iMapID;
            if (maxId < tmp)
            {
                maxId = tmp;
            }
        }
        Count = maxId / 1000;
        return Count - 1;
    }

    //公告
    public static void SetNoticeInfo(ByteBuffer data)
    {
        // A count comes first, then per notice: id, type, name, start, end, delay, color and text,
        // in that order. Known ids are updated in place rather than duplicated.
        int Count = data.readInt();
        int Id = 0;
        for (int i = 0; i < Count; i++)
        {
            Id = data.readInt();
            NoticeInfo info = GetNoticeInfo(Id, true);
            info.iId = Id;
            info.iType = data.readInt();
            info.sName = data.readUTF();
            info.sStartTime = data.readUTF();
            info.sEndTime = data.readUTF();
            info.iDelayTime = data.readInt();
            info.sColor = data.readUTF();
            info.sNoticeDes = data.readUTF();
            info.m_enumType = NoMaInfo.EnumType.Notice;
        }
    }
    /// <summary>
    /// With bAdd true a missing id is created and appended, so SetNoticeInfo always gets a non-null
    /// entry. With bAdd false it may return null.
    /// </summary>
    private static NoticeInfo GetNoticeInfo(int nId, bool bAdd = false)
    {
        NoticeInfo targetInfo = null;
        foreach (NoticeInfo info in m_NoticeArr)
        {
            if (info.iId == nId)
            {
                targetInfo = info;
                break;
            }
        }
        if (targetInfo == null && bAdd)
        {
            targetInfo = new NoticeInfo();
            targetInfo.iId = nId;
            m_NoticeArr.Add(targetInfo);
        }
        return targetInfo;

    }

    //跑马灯
    public static void SetMagicLamp(ByteBuffer data)
    {

        // Every call appends a new entry, so repeated messages with the same id stack up in
        // m_MagicLampArr.
        MagicLampInfo info = new MagicLampInfo();
        int id = data.readInt();
        int Count = data.readInt();
        info.iId = id;
        info.sParStr = new string[Count];
        for (int i = 0; i < Count; i++)
        {
            string str = data.readUTF();
            // For message id 4 the second parameter arrives as an item id and is replaced by that
            // item's display name.
            if ( id == 4 && i == 1)
            {
                str = ItemData.GetLocalItemInfo(int.Parse(str)).sDisplayName;
            }
            // For message ids 2 and 3 the second parameter is a hero id, replaced by the hero's
            // name from the hero table.
            if (id == 2 || id == 3)
            {
                if (i == 1)
                {
                    str = GetHeronameByID(int.Parse(str));
                }
            }
            info.sParStr[i] = str;
        }
        info.m_enumType = NoMaInfo.EnumType.MagicLamp;
        m_MagicLampArr.Add(info);
        // The display is only asked to show the marquee when a MessageSend instance is available;
        // the entry is queued either way.
        if (MessageSend.GetInst())
        {
            MessageSend.GetInst().ShowMagicLamp();
        }

    }
    /// <summary>
    /// Scans the hero table and parses each key as an int; returns the HeroName of the first match,
    /// or an empty string if none matches.
    /// </summary>
    public static string GetHeronameByID(int heroID)
    {
        string Name=string.Empty;
        foreach (KeyValuePair<string, ConfigRow> kvp in HeroData.HeroCommon.m_Data)
        {
            if (heroID == int.Parse(kvp.Key))
            {
                return Name = kvp.Value.GetValue("HeroName");
            }
        }
        return Name;
        
    }
    /// <summary>
    /// Returns the first tower whose iTowerId equals nId, or null; no entry is created.
    /// </summary>
    public static TowerInfo GetTowerInfo(int nId, bool bAdd = false)
    {
        TowerInfo targetInfo = null;
        for (int i = 0; i < m_TowerArr.Count; i++)
        {
            TowerInfo info = m_TowerArr[i];
            if (info.iTowerId == nId)
            {
                targetInfo = info;
                break;
            }
        }
        return targetInfo;
    }
}

//通用
public class NoMaInfo
{
    public enum EnumType
    {
        MagicLamp,
        Notice,
    }
    /// <summary>
    /// Set to Notice by SetNoticeInfo and to MagicLamp by SetMagicLamp, so code holding a NoMaInfo
    /// can tell the two apart.
    /// </summary>
    public NoMaInfo.EnumType m_enumType;
}
public class MagicLampInfo : NoMaInfo
{
    public int iId;
    /// <summary>
    /// Raw string parameters in packet order; for message ids 2, 3 and 4, index 1 already holds a
    /// resolved name instead of an id.
    /// </summary>
    public string[] sParStr;
}

public class NoticeInfo : NoMaInfo
{
    public int iId;
    public int iType;
    public int iDelayTime;
    public string sName = string.Empty;
    public string sStartTime = string.Empty;
    public string sEndTime = string.Empty;
    public string sColor = string.Empty;
    public string sNoticeDes = string.Empty;
}

public class RecruitInfo
{
    public int iIndex;
    public int iOldID;
    public int iNum;
    public int iItemId;
    public HeroInfo nHeroInfo;
    public ItemInfo nItemInfo;
    public int iType;
}

public class CapitalInfo
{
    public int iZoneID;
    public bool bPass = false;
    /// <summary>
    /// Cleared source ids in the same thousand block as iZoneID; GetCapitalCourceInfo searches this
    /// list and ClearCapitalInfo replaces it.
    /// </summary>
    public List<int> iSourceIDArr = new List<int>();
    public List<int> iStarArr = new List<int>();
}

public class ZoneWarInfo
{
    public int iMapID;
    /// <summary>
    /// A value above 0 marks the map as cleared, which opens any map whose PrePassId points to it.
    /// </summary>
    public int iStar;
    public int iCount;
}

public class PassStarInfo
{
    public int iStarNum;
    public int iItemId;
    public int iItemNum;
}
/// <summary>
/// 英雄排序
/// </summary>
public class RecruitFixSort : IComparer
{
    public ZoneData.SortType sk;
    public RecruitInfo infoX, infoY;
    public int m_sort;
    /// <summary>
    /// sort is multiplied into every comparison, so 1 and -1 flip the order; other magnitudes only
    /// scale the result.
    /// </summary>
    public RecruitFixSort(ZoneData.SortType send, int sort = 1)
    {
        sk = send;
        m_sort = sort;
    }

    public int Compare(object x, object y)
    {
        infoX = (RecruitInfo)x;
        infoY = (RecruitInfo)y;
        // -2 would only be returned for a sort type with no case below.
        int ires = -2;
        switch (sk)
        {
            case ZoneData.SortType.Id:

                ires = infoX.nItemInfo.iListID.CompareTo(infoY.nItemInfo.iListID);

                break;
        }

        // The sign is inverted so sort = 1 puts higher iListID first. Example: x.iListID 3 and
        // y.iListID 5 give -1 * 1 * -1 = 1, so x sorts after y.
        return ires * m_sort * -1;
    }
}

public class ZoneInfo
{
    public int iZoneID;
    public int iRecruitCount = 0;
    /// <summary>
    /// These defaults hold only until AddZoneInfo overwrites both fields from LuckCard_Common.
    /// </summary>
    public int iLimitCount = 1;
    public string sCdType = "金币1"; //编辑器读取
}

public class ZoneStarInfo
{
    public int iZoneID;
    public int iStarCount;
    public int[] iStarNumList = new int[3];
}

public class EightFigureRobotInfo
{
    public int iHeroId;
    public int iHp;
    public int iPower;
}

public class TimeInfo
{
    public string sTimeID = string.Empty;
    public string sTimeValue = string.Empty;
}

public class AwardInfo
{
    public int iEFCoin;
    public int iCoin;
    public ArrayList AwardItemArr = new ArrayList();
    public ArrayList AwardIdArr = new ArrayList();
    public ArrayList AwardCountArr = new ArrayList();
}

public class TowerInfo
{
    public int iRecordPlayerId;
    public int iTowerId = 1;
    public string sRecordPlayerName = string.Empty;
    public int iAwardState = -1; 
}

public class TowerNpcInfo
{
    /// <summary>
    /// Five fixed defensive hero slots, which start out null.
    /// </summary>
    public HeroInfo[] m_DefendHeroInfos = new HeroInfo[5];
}

public class TowerRobotInfo
{
    public int iHeroId;
    public int iHp;
    public int iPower;
    public int iSoliderNum;
}

public class EightFigureInfo
{
    public int iCpId;
    public int m_ID;
    public int m_AwardType;
    public bool m_IsRobot;
    public int m_Rank;
    public int m_WinCount;
    public string m_Name;
    public int m_HeadIcon;
    public int m_TitleId;
    public int m_Lv;
    public int m_Attack;
    public int m_RobQuality;
    public int m_RobStarLevel;
    public float m_RobATKDifficulty;
    public float m_RobDEFDifficulty;
    public float m_RobHPDifficulty;
    public int[] m_DefendHeros;
    public int[] m_DefendNPCs;
    public HeroInfo[] m_DefendHeroInfos;
    public HeroInfo[] m_TempHeroInfos;
    public Dictionary<int, BatmanInfo> m_BatmanDic;//key:表id value
    public int m_BatmanLv;
    public int m_BatmanNum;
    public Dictionary<int, int> m_JiBan;//key heroId value 羁绊id
}
