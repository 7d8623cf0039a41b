/*
 * Sets up a battle scene and acts as the static hub that other code queries about it. Awake stores
 * the instance, attaches the SceneBase subclass matching MainController's scene kind, and
 * initialises it along with skill sorting and triggers; most instance methods then forward to that
 * SceneBase. Static fields carry battle context such as zone, pass and battle type. The hero id
 * getters sort a formation's front slots by attack range, read from the Hero_Common and NPC_Common
 * tables, before handing them out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SceneInit : MonoBehaviour
{
    public static int m_SourceType = 1;
////当前战役ID；
    public static int m_ZoneId = 0;
////当前关卡所对应的ID;
    public static int m_PassId = 0;
////当前进行的战斗类型，PVE、PVP、EBF.
    public static int m_iBattleType = 0;
////用于显示关卡上面选择军关卡时需要同时做选择，记录多个相同关卡名字
    public static string[] m_PassCitys;
    //重打关卡状态
    public static bool m_ReWarState;
    //英雄选择界面底部UI选择按钮记录
    public static bool m_bAutoOpen;

    public static bool m_bWarSuccess = true;
    //单击宝箱数量；
    public static int m_BoxCount = 0;
    //战斗加速技能
    public static int m_BattleSkillID; 
    //添加场景；
    public static string m_sceneObjName;

    public static int m_PassType = 1;
////单例模式 instance instance
    private static SceneInit m_Inst = null;
    /// <summary>
    /// This is the mode-specific component added in Awake, and every forwarding method below needs
    /// it set.
    /// </summary>
    public SceneBase _sceneBase;

    public static SceneInit GetInst()
    {
        return m_Inst;
    }

    void OnDestroy()
    {
        // Clearing on destroy means GetInst returns null once the scene object is gone, so callers
        // outside the battle must expect null.
        m_Inst = null;
    }
    void Awake()
    {
        m_Inst = this;
        // 默认自动播放剧情对话框
        m_bAutoOpen = true;
        _sceneBase = null;
        // For any scene kind not listed here, _sceneBase stays null.
        switch (MainController.m_EnumSceneKind)
        {
            case EnumSceneKind.PVE:
                _sceneBase = gameObject.AddComponent<SceneInit_PVE>();
                break;
            case EnumSceneKind.PVP:
                _sceneBase = gameObject.AddComponent<SceneInit_PVP>();
                break;
            case EnumSceneKind.EBF:
                _sceneBase = gameObject.AddComponent<SceneInit_EBF>();
                break;
            case EnumSceneKind.FTG:
                _sceneBase = gameObject.AddComponent<SceneInit_FTG>();
                break;
        }
	    // int.Parse throws when the configured BATTLE_SKILL value is not an integer.
	    m_BattleSkillID = int.Parse(ConfigData.GetValue("InitValues_Common", "BATTLE_SKILL", "Value"));
        // The scene mode's AwakeInit runs before SkillSort and TriggerManager are initialised.
        _sceneBase.AwakeInit();
	    SkillSort.GetInst().InitSkillSort();
        TriggerManager.GetInst().init();
    }
 //取得关卡信息；
    public ConfigRow GetPassInfoCfg()
    {
        // This is valid only in PVE scenes; for any other mode the as-cast yields null and reading
        // the field throws.
        return (_sceneBase as SceneInit_PVE).m_PassInfoCfg;
    }
    public void SetSceneObjActive()
    {
        _sceneBase.m_SceneObj.SetActive(true);
                _sceneBase.StartBronHero(0);
    }

    public string GetUIName()
    {
        return _sceneBase.GetUIName();
    }
    /// <summary>
    /// 挑战次数
    /// </summary>
    /// <returns></returns>
    public int GetFightTimes()
    {
        return _sceneBase.GetFightTimes();
    }
    /// <summary>
    /// 英雄复活技能；
    /// </summary>
    /// <param name="side"> 英雄 阵营</param>
    public void ReviveHero(Enum_EntitySide side)
    {
        if (Enum_EntitySide.Mine == side)
        {
            // A revive undoes one recorded death for the given side.
            _sceneBase.MineHeroDeadNum--;
        }
        else
        {
            _sceneBase.EnemyHeroDeadNum--;
        }
    }
    public void GameFightVictory()
    {
        _sceneBase.GameVictory();
    }

    public void FightTimeOver()
    {
        _sceneBase.GameTimeOver();
    }

    /// <summary>
    /// 记录死亡
    /// </summary>
    /// <param name="side"></param>
    public void HeroDeadRecord(Enum_EntitySide side)
    {
        _sceneBase.HeroDead(side);
    }
    /// <summary>
    /// This is valid only in FTG scenes; the cast yields null for other modes.
    /// </summary>
    public void AgainStartFightGame()
    {
        (_sceneBase as SceneInit_FTG).AgainFightStart();
    }

    public int GetEnemyHeroDeadNum()
    {
        return _sceneBase.EnemyHeroDeadNum;
    }
    public int GetEnemyHeroMaxNum()
    {
        return _sceneBase.EnemyHeroMaxNum;
    }
    public int GetMineHeroDeadNum()
    {
        int mineDeadNum = 0;
        // Counts dead heroes on the first three mine skill buttons, ignoring buttons whose hero id
        // is 0 or less. It reads the skill bar rather than the SceneBase count that the enemy side
        // uses.
        for (int i = 0; i < 3; i++)
        {
            if (SkillBar.GetInst().MineSkillButton[i].m_iHeroID > 0 && SkillBar.GetInst().MineSkillButton[i].BHeroDead)
                mineDeadNum++;
        }
        return mineDeadNum;
    }
    public int GetMineHeroMaxNum()
    {
        return _sceneBase.MineHeroMaxNum;
    }

    /// <summary>
    /// These B-prefixed queries let shared combat code ask the current mode for its rules without
    /// knowing which SceneBase subclass is attached.
    /// </summary>
    public bool BPlayCameraAni()
    {
        return _sceneBase.BPlayCameraAni();
    }

    public bool BSkillHitToRepulse()
    {
        return _sceneBase.BSkillHitToRepulse();
    }

    public bool BGetViewRangeToCfg()
    {
        return _sceneBase.BGetViewRangeToCfg();
    }

    public bool BHeroBeHitByToBeAttack()
    {
        return _sceneBase.BHeroBeHitByToBeAttack();
    }

    public bool BSoldierBeHitByToBeAttack()
    {
        return _sceneBase.BSoldierBeHitByToBeAttack();
    }

    public bool BControlAiPlayer()
    {
        return _sceneBase.BControlAiPlayer();
    }

    public bool BEnemyOnlyOneSpawnSoldier()
    {
        return _sceneBase.BEnemyOnlyOneSpawnSoldier();
    }

    public bool BEnemyIsRobot()
    {
        return _sceneBase.BEnemyIsRobot();
    }

    public bool BEnemyReadHpAddPower()
    {
        return _sceneBase.BEnemyReadHpAddPower();
    }

    public bool BReadSoldierCount()
    {
        return _sceneBase.BReadSoldierCount();
    }

    public bool BShowPromptPanel()
    {
        return _sceneBase.BShowPromptPanel();
    }
    public float GetHeroHpByHeroInfo(HeroInfo heroInfo)
    {
        return _sceneBase.GetHeroHpByInfo(heroInfo);
    }

    public float GetHeroPowerByHeroInfo(HeroInfo heroInfo)
    {
        return _sceneBase.GetHeroPowerByInfo(heroInfo);
    }

    /// <summary>
    /// 获取指定羁绊id的等级
    /// </summary>
    /// <param name="FetterId"></param>
    /// <returns></returns>
    public int GetFetterLevelForId(int FetterId)
    {
        return _sceneBase.GetFetterLevelForId(FetterId);
    }

    public BatmanInfo GetEnemyBatmanInfo(int CharId)
    {
        return _sceneBase.GetEnemyBatmanInfo(CharId);
    }
    public HeroInfo[] GetEnemyHeroInfos()
    {
        return _sceneBase.GetEnemyHeroInfos();
    }

    public HeroInfo GetEnemyByID(int iCharID)
    {
        HeroInfo[] arrEnemyHeroInfos = GetEnemyHeroInfos();
        // A linear scan matches on iListID and returns null when no entry matches.
        for (int i = 0; i < arrEnemyHeroInfos.Length; ++i)
        {
            if (arrEnemyHeroInfos[i] != null && arrEnemyHeroInfos[i].iListID == iCharID)
            {
                return arrEnemyHeroInfos[i];
            }
        }
        return null;
    }


    /// <summary>
    /// These return the SceneBase's own lists, so changes made by callers affect the stored data.
    /// </summary>
    public List<List<int>> GetEnemyAllHerosIds()
    {
        return _sceneBase.m_enemyHerosIds;
    }
    public List<List<int>> GetEnemyInvokeSpawnHero()
    {
        return _sceneBase.m_enemyInvokeHeroIDs;
    }

    /// <summary>
    /// Each call converts the stored start-spawn ids into hero ids, building new lists.
    /// </summary>
    public List<List<int>> GetEnemyStartSpawnAllHerosIds()
    {
        return GetEnemyStartSpawnAllHerosIds(_sceneBase.m_enemyStartSpawnIds) ;
    }

    public List<List<int>> GetMineAllHerosIds()
    {
        return _sceneBase.m_mineHerosIds;
    }

    /// <summary>
    /// 首王战斗的英雄
    /// </summary>
    public List<int> GetEnemyHerosIds(int uIndex = 0)
    {
        // With no enemy formations recorded, five zero ids are returned, which CreateCharacter in
        // SceneDeploy skips as empty slots.
        if (_sceneBase.m_enemyHerosIds.Count == 0)
        {
            List<int> heroNo = new List<int>() { 0, 0, 0, 0, 0 };
            return heroNo;
        }
        // Sorting happens in place, so the stored formation list is reordered as well.
        return SortHeroIDsByFormationPos(_sceneBase.m_enemyHerosIds[uIndex]);
    }

    public List<int> GetEnemyStartSpawnHerosIds(int uIndex)
    {
        // An out-of-range index gives a new empty list rather than throwing.
        if (_sceneBase.m_enemyStartSpawnIds.Count > uIndex)
        {
            return _sceneBase.m_enemyStartSpawnIds[uIndex];
        }
        return new List<int>();
    }

    public List<int> GetEnemyFreakIds(int uIndex)
    {
        if (_sceneBase.m_enemyFreakIds.Count == 0)
        {
            List<int> heroNo = new List<int>() { 0, 0, 0, 0, 0 };
            return heroNo;
        }
        // This uses the same empty fallback as GetEnemyHerosIds, and the sort also returns null
        // for an empty formation.
        return SortFreakIdsByFormationPos(_sceneBase.m_enemyFreakIds[uIndex]);
    }


    public List<int> GetMineHerosIds(int uIndex)
    {
        // There is no empty check here, so uIndex must be a valid index into m_mineHerosIds.
        return SortHeroIDsByFormationPos(_sceneBase.m_mineHerosIds[uIndex]);
    }
    // 按照斜排列阵型排序
    private List<int> SortHeroIDsByFormationPos(List<int> arrHeroIDs)
    {
        // A bubble sort over only the first ms_uVanguardNum entries, ascending by attack range.
        // Heroes whose attack type is 恢复 rank as 998 and heroes with no range rank as 999, so both
        // go behind the others. Example: ranges of 5, 998 and 2 end as 2, 5, 998.
        for (int i = 0; i < HeroChoice.ms_uVanguardNum - 1; ++i)
        {
            for (int j = 0; j < HeroChoice.ms_uVanguardNum - 1 - i; ++j)
            {
                string sHeroRangeAttack = ConfigData.GetValue("Hero_Common",
                 arrHeroIDs[j].ToString(), "AttackRange");
                // The attack type is checked only when a range exists, and float.Parse throws on a
                // non-numeric range.
                if (sHeroRangeAttack != null && (ConfigData.GetValue("Hero_Common", arrHeroIDs[j].ToString(),
                    "AttackType").Equals("恢复")))
                {
                    sHeroRangeAttack = "998";
                }
                float valueAttack = null == sHeroRangeAttack ?
                     (float)999 : float.Parse(sHeroRangeAttack);
                sHeroRangeAttack = ConfigData.GetValue("Hero_Common",
                arrHeroIDs[j + 1].ToString(), "AttackRange");
                if (sHeroRangeAttack != null && (ConfigData.GetValue("Hero_Common", arrHeroIDs[j+1].ToString(),
                    "AttackType").Equals("恢复")))
                {
                    sHeroRangeAttack = "998";
                }
                float value = null == sHeroRangeAttack ?
                    (float)999 : float.Parse(sHeroRangeAttack);
                // Swaps happen only on a strictly larger range, or on an equal range with a larger
                // id, so equal heroes end up ordered by ascending id.
                if (valueAttack > value || (valueAttack == value && arrHeroIDs[j] > arrHeroIDs[j + 1]))
                {
                    int tempValue = arrHeroIDs[j];
                    arrHeroIDs[j] = arrHeroIDs[j + 1];
                    arrHeroIDs[j + 1] = tempValue;
                }
            }
        }
        return arrHeroIDs;
    }


    // 按照斜排列阵型排序
    private List<int> SortFreakIdsByFormationPos(List<int> arrHeroIDs)
    {
        // Uses the same ordering as SortHeroIDsByFormationPos, but each NPC id is first mapped
        // through NPC_Common's HeroID. An NPC with no hero id ranks as 999, and ties keep their
        // order because only a strictly greater range swaps.
        if (arrHeroIDs.Count > 0)
        {
            for (int i = 0; i < HeroChoice.ms_uVanguardNum - 1; ++i)
            {
                for (int j = 0; j < HeroChoice.ms_uVanguardNum - 1 - i; ++j)
                {
                    string value = ConfigData.GetValue("NPC_Common", arrHeroIDs[j].ToString(), "HeroID");
                    float a =0;
                    float b =0;
                    string sHeroRangeAttack = null;
                    if (null == value)
                    {
                       a = 999f;
                    }else{
                        sHeroRangeAttack = ConfigData.GetValue("Hero_Common", value, "AttackRange");
                        if (sHeroRangeAttack != null &&(ConfigData.GetValue("Hero_Common", value, "AttackType").Equals("恢复")))
                        {
                            sHeroRangeAttack = "998";
                        }
                        a = null == sHeroRangeAttack
                            ? 999f : Single.Parse(sHeroRangeAttack);
                    }
                    value = ConfigData.GetValue("NPC_Common", arrHeroIDs[j + 1].ToString(), "HeroID");
                    if (null == value)
                    {
                        b = 999f;
                    }else{
                        sHeroRangeAttack = ConfigData.GetValue("Hero_Common", value, "AttackRange");
                        if (sHeroRangeAttack != null && (ConfigData.GetValue("Hero_Common", value, "AttackType").Equals("恢复")))
                        {
                            sHeroRangeAttack = "998";
                        }
                        b = null == sHeroRangeAttack
                            ? 999f : Single.Parse(sHeroRangeAttack);
                    }
                    if (a > b)
                    {
                        int tempValue = arrHeroIDs[j];
                        arrHeroIDs[j] = arrHeroIDs[j + 1];
                        arrHeroIDs[j + 1] = tempValue;
                    }
                }
            }
            return arrHeroIDs;
        }
        // An empty list returns null, not an empty list.
        return null;
    }
    private List<List<int>> GetEnemyStartSpawnAllHerosIds(List<List<int>> lstStartSpawnAllID)
    {
        // 怪堆id中含有具体英雄怪失败时行列表；
        List<List<int>> lstStartSpawnAllHerosID = new List<List<int>>();
        // Keeps the nested shape: entry [i][j] becomes the SpawnHeroID of start-spawn id [i][j] in
        // CityStartSpawnHero_Client. int.Parse throws if that value is missing or not an integer.
        for (int i = 0, iLen = lstStartSpawnAllID.Count; i < iLen; i++)
        {
            lstStartSpawnAllHerosID.Add(new List<int>());
            for (int j = 0, jLen = lstStartSpawnAllID[i].Count; j < jLen; j++)
            {
                int iHeroID = int.Parse(ConfigData.GetValue("CityStartSpawnHero_Client", lstStartSpawnAllID[i][j].ToString(), "SpawnHeroID"));
                lstStartSpawnAllHerosID[i].Add(iHeroID);
            }
        }

        return lstStartSpawnAllHerosID;
    }

    private int GetValueByFromationPos(string sFormationPos)
    {
        // Maps the front, middle and back labels to FormationPos values, and any other text yields
        // Int32.MaxValue.
        switch(sFormationPos)
        {
            case "前":
                return (int)FormationPos.Front;
            case "中":
                return (int)FormationPos.Mid;
            case "后":
                return (int)FormationPos.Back;
            default:
                return Int32.MaxValue;
        }
    }
    /// <summary>
    /// 天下第一乱斗中，友方上阵卡牌的ID值
    /// </summary>
    public List<int> GetMineSceneHerosIds()
    {
        return _sceneBase.m_mineSceneHerosIds;
    }
    /// <summary>
    /// 天下第一乱斗中，敌方上阵卡牌的品质
    /// </summary>
    /// <returns></returns>
    public int GetEnemyHeroQuality()
    {
        // Quality is capped at 16, so larger stored values come back as 16.
        return Mathf.Min(_sceneBase.m_iEnemyHeroQuality, 16);
    }
    /// <summary>
    /// 天下第一乱斗中，敌方上阵卡牌的星数
    /// </summary>
    /// <returns></returns>
    public int GetEnemyHeroStarLevel()
    {
        return _sceneBase.m_iEnemyHeroStarLevel;
    }
    /// <summary>
    /// 天下第一乱斗中，敌方上阵卡牌的等级
    /// </summary>
    /// <returns></returns>
    public int GetEnemyLevel()
    {
        return _sceneBase.m_iEnemyLevel;
    }
    /// <summary>
    /// 天下第一乱斗中，敌方上阵卡牌的伤害与友方相比
    /// </summary>
    /// <returns></returns>
    public float GetATKDifficulty()
    {
        return _sceneBase.m_fATKDifficulty;
    }
    /// <summary>
    /// 天下第一乱斗中，敌方上阵卡牌的防御与友方相比
    /// </summary>
    /// <returns></returns>
    public float GetDEFDifficulty()
    {
        return _sceneBase.m_fDEFDifficulty;
    }
    /// <summary>
    /// 天下第一乱斗中，敌方上阵卡牌的生命与友方相比
    /// </summary>
    /// <returns></returns>
    public float GetHPDifficulty()
    {
        return _sceneBase.m_fHPDifficulty;
    }
    /// <summary>
    /// 天下第一乱斗中，敌方上阵卡牌的为你属性与友方相比
    /// </summary>
    /// <returns></returns>
    public float GetPropertyFactor()
    {
        return _sceneBase.m_fPropertyFactor;
    }
}
