/*
 * Loads hero bond (fetter) definitions from two config tables, groups them by type, and works out
 * which bonds are active from owned heroes or a given lineup. InitFetterData fills the shared
 * per-type lists that every query walks, so it has to run before them. The activation checks call
 * HeroData for ownership and star levels and write their results back into each HeroFetterInfo, so
 * those objects carry state between calls. The red-point methods compare type-1 bond levels
 * against a snapshot taken by InitRedState and collect the IDs of bonds that improved.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FetterData : MonoBehaviour
{
    public static ConfigTable HeroFetter_Common;

    public static ConfigTable HeroFetterEffect_Common;

    
    /// <summary>
    /// Snapshot from bond ID to the lowest star level among its heroes, holding only type-1 bonds
    /// whose heroes are all owned; ChangeRedState compares against it.
    /// </summary>
    public static Dictionary<int , int> m_dicFetterInfo = new Dictionary<int , int>();
    /// <summary>
    /// 缘分对应的红点
    /// </summary>
    public static List<int> lstRedFetterIDs = new List<int>();
    /// <summary>
    /// 按类型分组的缘分信息
    /// </summary>
    private static Dictionary<int, List<HeroFetterInfo>> m_fetterData = new Dictionary<int, List<HeroFetterInfo>>()
                                                        {{1,new List<HeroFetterInfo>()},
                                                            {2,new List<HeroFetterInfo>()},
                                                            {3,new List<HeroFetterInfo>()},
                                                            {4,new List<HeroFetterInfo>()},
                                                        };
    /// <summary>
    /// Holds the current stage's row from the most recent NPC-side lookup in SearchFuncRoot.
    /// </summary>
    private static ConfigRow m_NpcHeroRow;

    public static bool IsShowRedPoint()
    {
        // A null list counts as nothing pending; any pending bond ID shows the red point.
        return lstRedFetterIDs == null ? false : lstRedFetterIDs.Count > 0;
    }

    /// <summary>
    /// 读取缘分表
    /// </summary>
    public static void InitFetterData()
    {
        // 缘分表
        if (HeroFetter_Common == null)
        {
            HeroFetter_Common = ConfigData.GetValue("HeroFetter_Common");
        }
        // 缘分效果
        if (HeroFetterEffect_Common == null)
        {
            HeroFetterEffect_Common = ConfigData.GetValue("HeroFetterEffect_Common");
        }

        int eType = 0;
        HeroFetterEffect einfo;
        // Rows are appended to the type lists, not replaced, so ClearFetterData has to run before
        // a reload or each bond is listed twice.
        foreach (KeyValuePair<string, ConfigRow> data in HeroFetter_Common.m_Data)
        {
            HeroFetterInfo Info = new HeroFetterInfo();
            Info.iID = int.Parse(data.Key);
            Info.iType = int.Parse(data.Value.GetValue("Type"));
            Info.iEffectType = int.Parse(data.Value.GetValue("EffectType"));
            Info.sName = data.Value.GetValue("Name");
            Info.sDes = data.Value.GetValue("Des");
            CutHeroIds(Info,data.Value.GetValue("HeroId"));

            //在缘分效果表里找出 缘分效果类型对应的的缘分效果 ， 将缘分效果表内的数据加载到相应的缘分内
            foreach (KeyValuePair<string, ConfigRow> eData in HeroFetterEffect_Common.m_Data)
            {
                //遍历缘分效果表
                eType = int.Parse(eData.Value.GetValue("EffectType"));
                //当前缘分的缘分效果类型 ， 与 遍历的缘分效果类型
                if (eType == Info.iEffectType)
                {
                    // Every effect row whose EffectType matches this bond's EffectType is attached
                    // to the bond, one per star level.
                    einfo = new HeroFetterEffect();
                    einfo.iID = int.Parse(eData.Key);
                    einfo.iEffectType = eType;
                    einfo.iStar = int.Parse(eData.Value.GetValue("Star"));
                    einfo.iAttack = int.Parse(eData.Value.GetValue("Attack"));
                    einfo.iHp = int.Parse(eData.Value.GetValue("Hp"));
                    einfo.iForce = int.Parse(eData.Value.GetValue("Force"));
                    einfo.iResourcefulness = int.Parse(eData.Value.GetValue("Resourcefulness"));
                    einfo.iRuleWolrd = int.Parse(eData.Value.GetValue("RuleWorld"));
                    // Effects are keyed by Star, so two matching effect rows with the same Star
                    // make Add throw.
                    Info.dicFetterInfo.Add(einfo.iStar,einfo);
                }
            }

            //其他类型处理
            if (m_fetterData.ContainsKey(Info.iType))
            {
                // Types 1 to 4 already exist from the field initializer; any other Type value gets
                // its list created on first sight.
                m_fetterData[Info.iType].Add(Info);
            }
            else
            {
                m_fetterData.Add(Info.iType,new List<HeroFetterInfo>());
                m_fetterData[Info.iType].Add(Info);
            }
        }
    }

    /// <summary>
    /// Empties the lists of every fetter type.
    /// </summary>
    public static void ClearFetterData()
    {
        // Only the lists are emptied and the type keys stay, so GetFetterInfos still returns an
        // empty list rather than null for them.
        foreach (List<HeroFetterInfo> fetterList in m_fetterData.Values)
        {
            fetterList.Clear();
        }
    }

    /// <summary>
    /// 拆分英雄ids
    /// </summary>
    /// <param name="fetterInfo"></param>
    /// <param name="HeroIds"></param>
    public static void CutHeroIds(HeroFetterInfo fetterInfo, string HeroIds)
    {
        // An empty string leaves iHeroId untouched; otherwise each comma-separated part must parse
        // as an int and is appended, e.g. "1001,1002,1003" adds three IDs.
        if (fetterInfo == null || HeroIds == string.Empty)
        {//输入为空
            return;
        }

        string[] heros = HeroIds.Split(',');
        for (int i = 0; i < heros.Length; i++)
        {
            fetterInfo.iHeroId.Add(int.Parse(heros[i]));
        }
    }

    /// <summary>
    /// 获取对应的缘分组
    /// </summary>
    /// <param name="Type">1:主动缘分 2：被动缘分</param>
    /// <returns></returns>
    public static List<HeroFetterInfo> GetFetterInfos(int Type)
    {
        if (!m_fetterData.ContainsKey(Type))
        {//没有对应类型缘分信息
            // Null only for a type never created; types 1 to 4 always exist, possibly empty.
            return null;
        }
        return m_fetterData[Type];
    }

    /// <summary>
    /// 获取处于激活的缘分队列信息
    /// </summary>
    /// <returns></returns>
    public static List<HeroFetterInfo> GetActiveFetterInfos()
    {
        List<HeroFetterInfo> _activeInfos = new List<HeroFetterInfo>();
        foreach (KeyValuePair<int, List<HeroFetterInfo>> fetterPair in m_fetterData)
        {
            for (int i = 0; i < fetterPair.Value.Count; i++)
            {
                HeroFetterInfo fetterInfo = fetterPair.Value[i];
                // GetActiveHeroIds refreshes iActiveHeroIds from current ownership;
                // GetActiveEffectId then recomputes it and fills iActiveEffect on the same object.
                bool _isActive = GetActiveHeroIds(fetterInfo);
                GetActiveEffectId(fetterInfo);
                // The Contains check keeps one info object from being listed twice.
                if (_isActive && !_activeInfos.Contains(fetterInfo))
                {//激活缘分并且不包含在内
                    _activeInfos.Add(fetterInfo);
                }
            }
        }
        
        return _activeInfos;
    }

    /// <summary>
    /// 获取某缘分信息里激活英雄队列
    /// </summary>
    /// <param name="fetterInfo"></param>
    /// <returns></returns>
    public static bool GetActiveHeroIds(HeroFetterInfo fetterInfo)
    {
        bool _isActive = false; //是否激活
        List<int> _ids = new List<int>();//激活英雄队列
        // Cleared first so a bond that drops below the threshold ends with an empty active list.
        fetterInfo.iActiveHeroIds.Clear();
        for (int j = 0; j < fetterInfo.iHeroId.Count; j++)
        {
            if (HeroData.IsHaveInServer(fetterInfo.iHeroId[j]))
            {//拥有
                _ids.Add(fetterInfo.iHeroId[j]);
            }
        }

        // A bond counts as active once at least three of its listed heroes are owned, however many
        // it lists: 3 of 5 owned is active, 2 of 2 owned is not.
        if (_ids.Count >= 3)
        {//主动技能激活
            // The active list is replaced by the new list object, so references to the old list
            // stay empty after the Clear above.
            fetterInfo.iActiveHeroIds = _ids;
            _isActive = true;
        }
        return _isActive;
    }

    /// <summary>
    /// 获取当前生效技能
    /// </summary>
    /// <param name="fetterInfo"></param>
    public static void GetActiveEffectId(HeroFetterInfo fetterInfo)
    {
        // Recomputes the active heroes so the comparison below reflects current ownership.
        GetActiveHeroIds(fetterInfo);
        fetterInfo.iActiveEffect.Clear();
        int heroNum = fetterInfo.iActiveHeroIds.Count;       //可能激活人数
        // The current skill is recorded only when the active count equals the listed count.
        // Because the active list stays empty below three owned, a bond listing two heroes never
        // gets an effect, and a bond listing none always does.
        if (heroNum == fetterInfo.iHeroId.Count)
        {
            fetterInfo.iActiveEffect.Add(fetterInfo.iCurSkillID);
        }
        return;
    }

    /// <summary>
    /// 根据英雄上阵获得激活缘分
    /// </summary>
    /// <param name="heroIds"></param>
    /// <returns></returns>
    public static HeroFetterInfo GetActiveInfoByHero(int[] heroIds)
    {
        HeroFetterInfo _result = null;
        // Activity is re-evaluated from ownership on every call, which also refreshes each bond's
        // active heroes and effects.
        List<HeroFetterInfo> _actives = GetActiveFetterInfos();
        for (int i = 0; i < _actives.Count; i++)
        {
            HeroFetterInfo info = _actives[i];
            int num = 0;
            for (int j = 0; j < heroIds.Length; j++)
            {
                if (info.iActiveHeroIds.Contains(heroIds[j]))
                {
                    num++;
                }
            }
            // Returns the first active bond that has at least three of the given heroes among its
            // owned heroes, in type-key order and then config order. Returns null if none match.
            if (num >= 3)
            {
                return info;
            }
        }
        return _result;
    }

    /// <summary>
    /// 寻找激活的缘分技能
    /// </summary>
    /// <param name="heroId">查到激活的缘分技能会将对应的英雄id添加进去</param>
    /// <param name="isHero">true:只检查玩家已有英雄 false:检查所有英雄</param>
    /// <returns></returns>
    public static List<int> SearchFuncRoot(List<int> heroId, bool  isHero, bool isCheckLocal)
    {
        List<int> result = new List<int>();//激活的缘分技能id队列
        List<int> _ids = new List<int>();

        // Bond skills depend on unlock check 15; a result of zero or less gives an empty list.
        if(Lock.CheckLockState(15) <= 0)
        {//没有解锁相应等级则为激活，无缘分技能
            return result;
        }

        foreach (KeyValuePair<int, List<HeroFetterInfo>> fetterPair in m_fetterData)
        {
            for (int i = 0; i < fetterPair.Value.Count; i++)
            {
                HeroFetterInfo fetterInfo = fetterPair.Value[i];

                // The matched-hero list is reused for each bond and cleared here.
                _ids.Clear();
                for (int j = 0; j < heroId.Count; j++)
                {
                    // With isCheckLocal a lineup hero must also be owned on the server; without
                    // it, being listed by the bond is enough. A hero ID that appears twice in
                    // heroId is counted twice.
                    if (fetterInfo.iHeroId.Contains(heroId[j]))
                    {//与当前缘分配置英雄id队列相吻合，标记为缘分英雄
                        if (isCheckLocal && HeroData.IsHaveInServer(heroId[j]))
                        {
                            _ids.Add(heroId[j]);
                        }
                        else if (!isCheckLocal)
                        {
                            _ids.Add(heroId[j]);
                        }
                    }

                }
                int active = _ids.Count;
                // Every listed hero must be matched, e.g. a bond listing 1001 and 1002 needs both
                // in the lineup.
                if (active == fetterInfo.iHeroId.Count)
                {//英雄个数符合配置 ，激活
                    if (isHero)
                    {//拥有英雄
                        // Bond level becomes the lowest star level among the matched heroes, with
                        // 0 meaning not yet set: stars 5, 3, 4 give 3.
                        fetterInfo.iCurLv = 0;
                        for (int k = 0; k < _ids.Count; k++)
                        {
                            HeroInfo _info = HeroData.GetHeroInfo(_ids[k], false);  
                            if (fetterInfo.iCurLv == 0)
                            {
                                fetterInfo.iCurLv = _info.iStarLevel;
                            }
                            else if(fetterInfo.iCurLv > _info.iStarLevel)
                            {
                                fetterInfo.iCurLv = _info.iStarLevel;
                            }
                        }
                        // Adds the fetter's skill ID for the matched lineup.
                        result.Add(fetterInfo.iCurSkillID);
                    }                   
                    else 
                    {//所有英雄， npc系列
                        string battleFile = string.Empty;
                        // On the NPC side the stage table is chosen by battle type 0 to 3; any
                        // other type prints a message and returns the skills collected so far.
                        switch (SceneInit.m_iBattleType)
                        {
                            case 0:
                                battleFile = "City_Common";
                                break;
                            case 1:
                                battleFile = "EliteBattle_Common";
                                break;
                            case 2:
                                battleFile = "OutputGame_Common";
                                break;
                            case 3:
                                battleFile = "CountryGame_Common";
                                break;
                            default:
                                print("未查找到对应关卡类型：" + SceneInit.m_iBattleType);
                                return result;
                        }

                        m_NpcHeroRow = ConfigData.GetValue(battleFile, SceneInit.m_PassId.ToString());
                        // For NPC lineups the bond level is the stage's StarLevel, not the heroes'
                        // stars.
                        fetterInfo.iCurLv = int.Parse(m_NpcHeroRow.GetValue("StarLevel"));
                        result.Add(fetterInfo.iCurSkillID);
                    }
                }
                else 
                {
                    continue;
                }
            }
        }
        return result;
    }

    /// <summary>
    ///探索技能是否包含该英雄
    /// </summary>
    /// <param name="heroId"></param>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public static bool FetterSkillContainHero(int heroId , int skillId)
    {
        return false;
    }

    /// <summary> 
    /// 初始化缘分红点标记
    /// </summary>
    public static void InitRedState()
    {
        HeroInfo _info;
        HeroFetterInfo _fInfo;
        int heroID = 0;
        int heroLv = 0;
        int _num = 0;

        // The snapshot is rebuilt from scratch; lstRedFetterIDs is left as it is.
        m_dicFetterInfo.Clear();
        // Only type-1 bonds take part in red-point tracking.
        List<HeroFetterInfo> _fetters = GetFetterInfos(1);
        for (int i = 0; i < _fetters.Count; i++)
        {
            _num = 0;
            heroLv = 0;
            _fInfo = _fetters[i];
            for (int j = 0; j < _fetters[i].iHeroId.Count; j++)
            {
                heroID = _fetters[i].iHeroId[j];
                if (HeroData.IsHaveInServer(heroID))
                {
                    _info = HeroData.GetHeroInfo(heroID, true);
                    // heroLv 0 means no owned hero seen yet, and smaller star levels replace it,
                    // so it ends as the minimum: 4, 2, 5 gives 2. iCurLv is written even when not
                    // every hero is owned.
                    if (heroLv == 0)
                    {
                        heroLv = _info.iStarLevel;
                    }
                    else if (heroLv > _info.iStarLevel)
                    {//取最小
                        heroLv = _info.iStarLevel;
                    }
                    _fInfo.iCurLv = heroLv;
                    _num++;
                }
            }
            // Only bonds with every listed hero owned enter the snapshot.
            if (_num == _fetters[i].iHeroId.Count)
            {//人数突破上限
                m_dicFetterInfo.Add(_fetters[i].iID, _fInfo.iCurLv);
            }
        }
    }

    /// <summary>
    /// 更改红点个数
    /// </summary>
    public static void ChangeRedState()
    {
        HeroInfo _info;
        HeroFetterInfo _fInfo;
        int heroID = 0;
        int heroLv = 0;
        int _num = 0;
        // Uses the same minimum-star walk as InitRedState but updates the existing snapshot
        // instead of rebuilding it, and flags bonds that improved.
        List<HeroFetterInfo> _fetters = GetFetterInfos(1);
        for (int i = 0; i < _fetters.Count; i++)
        {
            _num = 0;
            heroLv = 0;
            _fInfo = _fetters[i];
            for (int j = 0; j < _fetters[i].iHeroId.Count; j++)
            {
                heroID = _fetters[i].iHeroId[j];
                if (HeroData.IsHaveInServer(heroID))
                {
                    _info = HeroData.GetHeroInfo(heroID, true);
                    if (heroLv == 0)
                    {
                        heroLv = _info.iStarLevel;
                    }
                    else if (heroLv > _info.iStarLevel)
                    {//取最小
                        heroLv = _info.iStarLevel;
                    }
                    _fInfo.iCurLv = heroLv;
                    _num++;
                }
            }

            if (_num == _fetters[i].iHeroId.Count)
            {//突破上限
                if (m_dicFetterInfo.ContainsKey(_fetters[i].iID))
                {//行动仍是该缘分
                    // Only a strictly higher minimum star counts: a snapshot of 3 and a current 4
                    // stores 4 and flags the bond, while an equal or lower value changes nothing.
                    if (m_dicFetterInfo[_fetters[i].iID] < _fInfo.iCurLv)
                    {//有提升
                        m_dicFetterInfo[_fetters[i].iID] = _fInfo.iCurLv;
                        if (!lstRedFetterIDs.Contains(_fetters[i].iID))
                        {//没有在未查看队列
                            lstRedFetterIDs.Add(_fetters[i].iID);
                        }
                    }
                }
                else
                {//人数增加的情况，直接视为有提升
                    // A bond that became fully owned after the snapshot is recorded at its current
                    // level and flagged at once.
                    m_dicFetterInfo.Add(_fetters[i].iID, _fetters[i].iCurLv);
                    if (!lstRedFetterIDs.Contains(_fetters[i].iID))
                    {//没有在未查看队列
                        lstRedFetterIDs.Add(_fetters[i].iID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 改变缘分阵型，视为已自动查看
    /// </summary>
    /// <param name="iID"></param>
    public static void DelFetterRedState(int iID)
    {
        // Removes one pending red point; IsShowRedPoint turns false once no IDs remain.
        if (lstRedFetterIDs.Contains(iID))
        {//包含改缘分
            lstRedFetterIDs.Remove(iID);
        }
    }
}
