/// <summary>
/// 场景的基类，所有的场景类都必须继承此类，此类C#的基本处理都已经完成。
/// </summary>
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLogic;
using Assets.Code.Army;
using Assets.Code.Load;
using Assets.Code.RefreshSoldier;
using Assets.Code.Scene;
using Assets.Code;
using GameLogic.Load;
using ThinksquirrelSoftware.Utilities;
using System;
using Assets.Code.MapWidthLimit;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Base Unity component for battle scenes: it counts each side's fighters per wave, moves to the
/// next wave or ends the fight when a side is wiped out, lays out hero armies in Z lanes, runs an
/// ambient explosion loop, and handles victory and defeat. Awake resets the static wave indices,
/// calls the virtual SetSceneData so a subclass can fill the per-wave hero id lists, and then calls
/// SetHeroNum, which counts those lists. AwakeInit must run before SetHeroEnemy, because it sets
/// the map bounds and m_sceneDeploy. Many fields are static, so they persist across scene reloads
/// and are reset explicitly in Awake and SetHeroNum. Victory can be deferred while Update fades in
/// and additively loads a plot scene before the result is sent.
/// </summary>
public class SceneBase : MonoBehaviour
{
    /// <summary>
    /// Index of the player's current wave into the per-wave lists such as m_lstMineHeroNum; static,
    /// so Awake resets it, and HeroDeadRecord advances it.
    /// </summary>
    public static int ms_uMineHeroIndex = 0;
    /// <summary>
    /// Index of the current enemy wave; HeroDead and HeroDeadRecord advance it, and while it is
    /// nonzero the bomb area and spawn X shift by ms_fMoveDis.
    /// </summary>
    public static int ms_uEnemyHeroIndex = 0;

    /// <summary>
    /// Set to true each time the enemy wave advances; nothing in this class sets it back to false.
    /// </summary>
    public static bool m_bIsChangeBattle = false;//是否是切换战斗
    public int m_uShowBossID = -1;

    /// <summary>
    /// Battle-show mode: an enemy wipe can spawn an ambush boss, and victory or failure exits the
    /// scene instead of showing results; InvokeGameEnd and GameFailure clear it.
    /// </summary>
    public static bool m_bBattleShow = false;
    public static bool m_bBattleShowEnd = true;
    public static bool m_bBattleShowEndRun;
    public static int uCharNum = 5;
    /// <summary>
    /// One-shot switch: while true and m_uAmbushSpawnHero is above -1, the first enemy wipe spawns
    /// a boss instead of winning; HeroDead clears it at that point.
    /// </summary>
    public static bool m_bBattleShowAddEnemy = false;
    public static bool m_bBattleShowWallAni = false;
    /// <summary>
    /// Hero id passed to CSBattleShowSpawnEnemy.SpawnHero; -1 disables the ambush branch in
    /// HeroDead.
    /// </summary>
    public int m_uAmbushSpawnHero = -1;

    public int m_iEnemyHeroQuality;
    public int m_iEnemyHeroStarLevel;
    public int m_iEnemyLevel;   

    //数据表各种属性所占的比例
    public float m_fATKDifficulty;
    public float m_fDEFDifficulty;
    public float m_fHPDifficulty;

    public float m_fPropertyFactor;//玩家属性所占比例

    /// <summary>
    /// Outer index is the wave and inner index is the hero slot; an id of 0 marks an empty slot,
    /// which GetHeroNum skips.
    /// </summary>
    public List<List<int>> m_enemyHerosIds = new List<List<int>>();
    public List<List<int>> m_enemyFreakIds = new List<List<int>>();
    /// <summary>
    /// SetMineHeroId fills one inner list per call with uCharNum slots taken from
    /// HeroChoice.Select.
    /// </summary>
    public List<List<int>> m_mineHerosIds = new List<List<int>>();
    public List<List<int>> m_enemyStartSpawnIds = new List<List<int>>();

    /// <summary>
    /// Lane Z values per hero slot, each holding one value per army, read as [slot][army] by
    /// ResetHeroPosWait; SetAllHeroPosZ appends to it and Reset clears it.
    /// </summary>
    List<List<float>> m_lstMineHeroPosZ = new List<List<float>>();
    List<List<float>> m_lstEnemyHeroPosZ = new List<List<float>>();
    /// <summary>
    /// Scratch list that SetAllHeroPosZ clears and rebuilds, then copies into the mine or enemy
    /// list.
    /// </summary>
    List<List<float>> m_lstTempHeroPosZ = new List<List<float>>();

    /// <summary>
    /// If the next hero's AttackRange exceeds the previous hero's by more than this, each gets the
    /// full band to itself; otherwise they split it through SetHeroLimitPosZ.
    /// </summary>
    private float m_fAttackLimit = 3;//士兵攻击距离最小值限制
    /// <summary>
    /// Parallel lists filled together by SetSceneEffect and read with one shared random index in
    /// CreateBombEffect: prefab name, audio id and camera-shake flag.
    /// </summary>
    List<string> m_lstBombEffect = new List<string>();
    List<int> m_lstBombAudio = new List<int>();
    List<bool> m_lstShakeCamera = new List<bool>();
    public List<List<int>> m_enemyInvokeHeroIDs = new List<List<int>>();

    /// <summary>
    /// One entry per wave holding the soldier total computed by GetHeroNum; HeroDeadRecord compares
    /// the wave's death count against the entry for the current wave.
    /// </summary>
    public List<int> m_lstMineHeroNum = new List<int>();
    public List<int> m_lstEnemyHeroNum = new List<int>();

    /// <summary>
    /// Static; OnDestroy clears it so it does not carry into the next scene.
    /// </summary>
    public static bool ms_bChangeHero;
    /// <summary>
    /// Raised after the ambush boss spawns in CreateBattleShowBoss.
    /// </summary>
    public static bool m_bNeedSetHeroMove;

    /// <summary>
    /// Set by StopAllSkill when a wave ends; nothing in this class resets it.
    /// </summary>
    public static bool m_bIsDestroyBullet;//是否摧毁子弹

    public bool m_bHaveBombEffect;

    /// <summary>
    /// Reset to 0 by NextBattle at the start of each new wave.
    /// </summary>
    public int m_uCurTime;
    public int m_uWinBySoldierID;
    public float m_fWinBySoldierTime;
    public float m_fWinBySoldierHp;

    /// <summary>
    /// Static live counters changed by AddHeroNum and ReduceHeroNum; HeroDead acts when the counter
    /// for a side reaches exactly zero.
    /// </summary>
    public static int m_uMineHeroNum = 0;
    public static int m_uEnemyHeroNum = 0;

    /// <summary>
    /// Nonzero player hero ids; SetMineHeroId replaces this list on every call, so it reflects only
    /// the latest wave.
    /// </summary>
    public List<int> m_mineSceneHerosIds;

    public int m_uLoseBySoldierID;
    public float m_fLoseBySoldierTime;
    public float m_fLoseBySoldierHp;

    public bool m_bWinBySoldier;
    public bool m_bLoseBySoldier;

    public int m_uPreBattleEndTime;
    /// <summary>
    /// Deaths across all waves; HeroDeadRecord ends the battle when a count equals its matching
    /// MaxNum.
    /// </summary>
    public int MineHeroDeadNum = 0;
    public int EnemyHeroDeadNum = 0;
    /// <summary>
    /// Whole-battle soldier totals from GetHeroNum; BattleShowCreateEnemy raises the enemy total by
    /// one for the extra boss.
    /// </summary>
    public int MineHeroMaxNum = 0;
    public int EnemyHeroMaxNum = 0;
    /// <summary>
    /// Deaths within the current wave only; set back to 0 whenever that side's wave index advances.
    /// </summary>
    public int m_uMineHeroDeadNum = 0;
    public int m_uEnemyHeroDeadNum = 0;
    /// <summary>
    /// 加载场景数据，继承的子类重写此函数，需要先调用父类的此函数SceneBase.SetSceneData();
    /// 需要添加对应的地图到表InitValues_Common，添加对应信息到ZoneTable
    /// </summary>
    public GameObject m_SceneObj;//场景对象（继承的类名）
    /// <summary>
    /// SetSceneMaps reads this during AwakeInit, so a subclass must assign it before AwakeInit
    /// runs.
    /// </summary>
    protected ConfigRow m_mapsCfg;//参数表配置，表名为：sceneobjname+"_Common"，再忘其中添加一行，必须指明地图位置左上角和右下角对应的Unity坐标，以xLeft,xRight,yUp,yDown命名，在InitScene里会用到（继承的类名）
    /// <summary>
    /// Assigned in SetSceneObj; SetHeroEnemy calls into it, so SetHeroEnemy can only run after
    /// AwakeInit.
    /// </summary>
    protected SceneDeploy m_sceneDeploy;//场景部署类，(继承的类名)+"SceneDeploy.cs"(继承的类名).prefab 为场景部署类（继承的类名）

    //爆炸特效
    private float m_fBombEffectMinTime;
    /// <summary>
    /// Bounds for the random delay between explosions, parsed from the RandomTime field "min,max"
    /// in SetSceneEffect.
    /// </summary>
    private float m_fBombEffectMaxTime;

    /// <summary>
    /// Row of the current pass, chosen by battle type in SetPassInfoCfg; the plot scene and prompt
    /// panel read it after victory.
    /// </summary>
    private ConfigRow m_PassInfoCfg;

    //场景切换相关变量
    private AsyncOperation m_asynLoadScene;
    /// <summary>
    /// Alpha of the scene shade, 0 to 1: ShowSceneShade raises it and HideSceneShade lowers it.
    /// </summary>
    private float m_fSceneShowProgress = 0f;
    /// <summary>
    /// Set by ShowWinPlotScene; while true, Update fades the shade in and then starts the plot
    /// scene load.
    /// </summary>
    private bool m_bIsBeganLoadScene;
    /// <summary>
    /// True from the frame the plot scene finishes loading until the shade has faded back to zero.
    /// </summary>
    private bool m_bIsEndLoadScene;
    /// <summary>
    /// First comma field of WinPlotSceneName.
    /// </summary>
    private string m_sPlotSceneName;
    /// <summary>
    /// Second comma field of WinPlotSceneName: seconds to wait after the load before
    /// SendBattleVictoryMsg runs.
    /// </summary>
    private float m_fPlotSceneTime;

    private void OnDestroy()
    {
        // Cancels pending Invoke calls such as CreateBombEffect, NextBattle and InvokeGameEnd so
        // none run against a destroyed object.
        CancelInvoke();
        ms_bChangeHero = false;
    }
    void Awake()
    {
        // The indices are reset before SetSceneData so that subclass setup sees wave 0, and
        // SetHeroNum must come after it because it counts the lists SetSceneData fills.
        ms_uMineHeroIndex = 0;
        ms_uEnemyHeroIndex = 0;
        SetSceneData();
        SetHeroNum();
    }
    public virtual void InitSkillCallBack()
    {
        // Default hook: wires the player's skill buttons and fires hero-attend triggers for the
        // player side; subclasses may replace it.
        SkillBar.GetInst().InitSkillUIButtonCallBack(Enum_EntitySide.Mine, -1);
        TriggerManager.GetInst().TriggerByHeroAttend(Enum_EntitySide.Mine);
    }
    /// <summary>
    /// 加载地图，参数表，场景部署类
    /// </summary>
    public void AwakeInit()
    {
        // The map bounds come first because SetSceneMaps only needs m_mapsCfg, while SetSceneObj
        // creates m_sceneDeploy for later calls.
        SetSceneMaps();
        SetSceneObj();
    }
    //开始生成指定ID的玩家英雄
    public virtual void StartBronHero(int uIndex)
    {
    }
    //生成下一个英雄，指生成指定英雄的下一个英雄
    public virtual void BornNextHero()
    {
    }

    public void PlayBombEffect()
    {
        // With no configured effects the loop never starts. Otherwise CreateBombEffect calls back
        // here at its end, so a single call keeps explosions coming until
        // CancelInvoke("CreateBombEffect") or OnDestroy.
        if (m_lstBombEffect.Count == 0)
        {
            return;
        }
        //生成爆炸特效
        float fInvokeTime = UnityEngine.Random.Range(m_fBombEffectMinTime, m_fBombEffectMaxTime);
        Invoke("CreateBombEffect", fInvokeTime);
    }
    private Vector3 GetBombEffectPos()
    {
        // Rejection sampling: draws points in a box, shifted by ms_fMoveDis after the first enemy
        // wave, until CanReturnBombEffectPos accepts one; the loop only exits on an accepted
        // point.
        Vector3 vecEffectPos = Vector3.zero;
        do
        {
            float xMinPos = ms_uEnemyHeroIndex == 0 ? -37.0f : -37.0f + SCR_MapWidthLimit.ms_instance.ms_fMoveDis;
            float xMaxPos = ms_uEnemyHeroIndex == 0 ? 30.0f : 30.0f + SCR_MapWidthLimit.ms_instance.ms_fMoveDis;
            float fBombPosX = UnityEngine.Random.Range(xMinPos, xMaxPos);
            // Integer overload, so Z is a whole number from -24 to 37 because the upper bound is
            // exclusive.
            float fBombPosZ = UnityEngine.Random.Range(-24, 38);
            vecEffectPos = new Vector3(fBombPosX, 0, fBombPosZ);
        } while (!CanReturnBombEffectPos(vecEffectPos));
        return vecEffectPos;
    }
    private bool CanReturnBombEffectPos(Vector3 vecPos)
    {
        // Accepts points inside a rectangle rotated 30 degrees about this centre, minus an inner
        // axis-aligned box. Example, first wave: (-24,0,0) rotates to about (-22.5, 10.6), within
        // ±20.5 and ±16.25 of the centre (-3.5, 2.5); x = -24 is not above -23, so the point is
        // outside the inner box and is accepted.
        Vector3 vecCenterPos = new Vector3(ms_uEnemyHeroIndex == 0 ? -3.5f : -3.5f + SCR_MapWidthLimit.ms_instance.ms_fMoveDis, 0, 2.5f);
        // Minus 30 degrees in radians; cos ≈ 0.866 and sin = -0.5 in the rotation below.
        float fAngle = -Mathf.Deg2Rad * 30;
        //获得旋转后的X坐标
        float xRotationPos = vecCenterPos.x + (vecPos.x - vecCenterPos.x) * Mathf.Cos(fAngle) - (vecPos.z - vecCenterPos.z) * Mathf.Sin(fAngle);
        //获得旋转后的Z坐标
        float zRotationPos = vecCenterPos.z + (vecPos.x - vecCenterPos.x) * Mathf.Sin(fAngle) + (vecPos.z - vecCenterPos.z) * Mathf.Cos(fAngle);
        // Half-extents of the rotated rectangle: 20.5 along rotated X and 16.25 along rotated Z.
        if (xRotationPos > (vecCenterPos.x - 20.5f) && xRotationPos < (vecCenterPos.x + 20.5f)
            && zRotationPos > (vecCenterPos.z - 16.25f) && zRotationPos < (vecCenterPos.z + 16.25f))
        {
            // Points inside this inner box are rejected. Every bound here, the Z bounds included,
            // gains ms_fMoveDis once the enemy wave index is nonzero.
            if (vecPos.x > (ms_uEnemyHeroIndex == 0 ? -23.0f : (-23.0f + SCR_MapWidthLimit.ms_instance.ms_fMoveDis))
                && vecPos.x < (ms_uEnemyHeroIndex == 0 ? 16.0f : (16.0f + SCR_MapWidthLimit.ms_instance.ms_fMoveDis))
                && vecPos.z > (ms_uEnemyHeroIndex == 0 ? -5.0f : (-5.0f + SCR_MapWidthLimit.ms_instance.ms_fMoveDis))
                && vecPos.z < (ms_uEnemyHeroIndex == 0 ? 10.0f : (10.0f + SCR_MapWidthLimit.ms_instance.ms_fMoveDis)))
            {
                return false;
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// 创建爆炸特效（取场景表里的随机值）
    /// </summary>
    public void CreateBombEffect()
    {
        // Picks one configured effect at random, spawns it from the pool at a sampled position,
        // despawns it after 6 s, plays the paired sound, shakes the camera if flagged, then
        // re-arms the loop.
        if (m_lstBombEffect == null)
        {
            return;
        }
        if (m_lstBombEffect.Count == 0)
        {
            return;
        }
        // The int overload excludes the maximum, so the index falls in 0..Count-1 and is valid for
        // all three parallel lists.
        int bombEffectIndex = UnityEngine.Random.Range(0, m_lstBombEffect.Count);
        string prefabName = m_lstBombEffect[bombEffectIndex];
        //生成指定类型特效
        Transform tranEffect = PoolHandler.GetInst().sceneEffectPool.Spawn(prefabName, GetBombEffectPos(), Quaternion.identity);
        //移除指定类型特效
        PoolHandler.GetInst().sceneEffectPool.Despawn(tranEffect, 6.0f);

        AudioHelper.GetInst().PlayEffect(m_lstBombAudio[bombEffectIndex]);
        // Skipped while a shake is already running, so overlapping explosions do not restart it.
        if ((m_lstShakeCamera[bombEffectIndex]) && !CameraShake.isShaking)
        {
            CameraShake.Shake();
        }
        // Schedules the next explosion; the chain continues until
        // CancelInvoke("CreateBombEffect").
        PlayBombEffect();
    }

    //设置电脑的英雄
    public void SetHeroEnemy()
    {
        // Gives the deploy object the hero and freak id lists for the current enemy wave, taken
        // from SceneInit.
        m_sceneDeploy.SetHeroEnemy(SceneInit.GetInst().GetEnemyHerosIds(ms_uEnemyHeroIndex),
            SceneInit.GetInst().GetEnemyFreakIds(ms_uEnemyHeroIndex));
    }
    /// <summary>
    /// Called from Awake before SetHeroNum; subclasses fill the per-wave id lists here.
    /// </summary>
    protected virtual void SetSceneData()
    {

    }
    protected virtual void SetEnemyHeroId(int uIndex)
    {
    }
    protected virtual void SetEnemyStartSpawnHeroId(int uIndex)
    {

    }
    //设置玩家的英雄，如果为活动模式则在此进行修改HeroChoice.Select
    protected virtual void SetMineHeroId(int uIndex)
    {
        // Appends a new wave list and then writes to index uIndex, so calls must use consecutive
        // indices starting at 0. Slots 0..uCharNum-1 are read from HeroChoice.Select, so those
        // keys must exist. Zero ids stay in m_mineHerosIds to keep slots aligned but are left out
        // of m_mineSceneHerosIds.
        Dictionary<int, int> mineHeroIds = HeroChoice.Select;
        m_mineHerosIds.Add(new List<int>());
        m_mineSceneHerosIds = new List<int>();
        for (int i = 0; i < SceneBase.uCharNum; i++)
        {
            m_mineHerosIds[uIndex].Add(mineHeroIds[i]);
            if (mineHeroIds[i] != 0)
            {
                m_mineSceneHerosIds.Add(mineHeroIds[i]);
            }
        }
    }
    /// <summary>
    /// 加载场景对象
    /// </summary>
    protected virtual void SetSceneObj()
    {
        // Takes the instanced scene object, parents it under this component, and initialises its
        // SceneDeploy before any deploy calls are made.
        m_SceneObj = SCR_InstanceScene.f_Instance.gameObject;
        m_SceneObj.transform.SetParent(this.transform);
        m_sceneDeploy = m_SceneObj.GetComponent<SceneDeploy>();
        m_sceneDeploy.AwakeInit();
    }
    /// <summary>
    /// 获取UI的名字（和场景需要相对应）
    /// </summary>
    /// <returns></returns>
    public virtual string GetUIName()
    {
        // Default UI name; subclasses return their own to match the scene.
        return "NormalSceneUI";
    }
    /// <summary>
    /// 总时间，英雄数，士兵数都确定后调用。
    /// </summary>
    public virtual int GetFightTimes()
    {
        // Default fight length used unless a subclass overrides it.
        return 300;
    }
    /// <summary>
    /// 加载地图
    /// </summary>
    private void SetSceneMaps()
    {
        // All four bounds go through float.Parse, so a missing or non-numeric entry throws and
        // aborts AwakeInit before SetSceneObj runs.
        float xLeft = float.Parse(m_mapsCfg.GetValue("xLeft"));
        float xRight = float.Parse(m_mapsCfg.GetValue("xRight"));
        float yUp = float.Parse(m_mapsCfg.GetValue("yUp"));
        float yDown = float.Parse(m_mapsCfg.GetValue("yDown"));
        MainController.sceneCamera.InitDate(xLeft, xRight, yUp, yDown);
    }
    #region FightEx数值
    public virtual bool BPlayCameraAni()
    {
        // Start of the rule switches: each B* method returns a fixed default here, and a scene
        // changes a rule by overriding the method.
        return true;
    }
    //技能伤害是否会击退
    public virtual bool BSkillHitToRepulse()
    {
        return false;
    }
    //是否显示角色视野范围
    public virtual bool BGetViewRangeToCfg()
    {
        return false;
    }
    //英雄是否被击打后转为被攻击
    public virtual bool BHeroBeHitByToBeAttack()
    {
        return false;
    }
    //士兵是否被击打后转为被攻击
    public virtual bool BSoldierBeHitByToBeAttack()
    {
        return false;
    }
    //是否让电脑出士兵，True表示生成，False表示不生成
    public virtual bool BControlAiPlayer()
    {
        return false;
    }
    //电脑是否同时只能有一只队伍
    public virtual bool BEnemyOnlyOneSpawnSoldier()
    {
        return false;
    }
    //是否使用机器人
    public virtual bool BEnemyIsRobot()
    {
        return false;
    }
    //是否使用GameMain boss战
    public virtual bool BReadSoldierCount()
    {
        return false;
    }
    //特殊关卡功能
    public virtual bool BEnemyReadHpAddPower()
    {
        return false;
    }
    //特殊关卡功能显示小黑板
    public virtual bool BShowPromptPanel()
    {
        return false;
    }
    //获取羁绊等级
    public virtual int GetFetterLevelForId(int id)
    {
        // Default bond level of 1 for any id.
        return 1;
    }
    public virtual float GetHeroHpByInfo(HeroInfo heroInfo)
    {
        // Default HP is the base value plus the bonus stored in the same HeroInfo.
        return heroInfo.iHp + heroInfo.fAddHp;
    }
    public virtual float GetHeroPowerByInfo(HeroInfo heroInfo)
    {
        // Default power of 0; the two methods below return null by default, so callers must handle
        // a missing value.
        return 0;
    }
    public virtual BatmanInfo GetEnemyBatmanInfo(int CharId)
    {
        return null;
    }
    public virtual HeroInfo[] GetEnemyHeroInfos()
    {
        return null;
    }

    #endregion
    #region 生死相关
    /// <summary>
    /// 增加指定阵营的英雄数量
    /// </summary>
    /// <param name="eEntitySide">指定阵营</param>
    /// <param name="uCount">英雄数量</param>
    public void AddHeroNum(Enum_EntitySide eEntitySide, int uCount)
    {
        // Changes the static counter for the given side; every side other than Mine counts as the
        // enemy.
        if (eEntitySide == Enum_EntitySide.Mine)
        {
            m_uMineHeroNum += uCount;
        }
        else
        {
            m_uEnemyHeroNum += uCount;
        }
    }
    /// <summary>
    /// 减少指定阵营的英雄数量
    /// </summary>
    /// <param name="eEntitySide">指定阵营</param>
    /// <param name="uCount">英雄数量</param>
    public void ReduceHeroNum(Enum_EntitySide eEntitySide, int uCount)
    {
        // The counter is not clamped at zero, and HeroDead reacts only when it equals exactly
        // zero.
        if (eEntitySide == Enum_EntitySide.Mine)
        {
            m_uMineHeroNum -= uCount;
        }
        else
        {
            m_uEnemyHeroNum -= uCount;
        }
    }

    protected virtual void SetHeroNum()
    {
        // Also resets the static live counters, since statics survive a scene reload.
        MineHeroDeadNum = 0;
        EnemyHeroDeadNum = 0;
        m_uMineHeroDeadNum = 0;
        m_uEnemyHeroDeadNum = 0;
        m_uMineHeroNum = 0;
        m_uEnemyHeroNum = 0;
        // GetHeroNum appends one entry per wave to m_lstEnemyHeroNum and m_lstMineHeroNum, so
        // calling SetHeroNum a second time would add duplicate wave entries.
        EnemyHeroMaxNum = GetHeroNum(Enum_EntitySide.Enemy);
        MineHeroMaxNum = GetHeroNum(Enum_EntitySide.Mine);
    }
    /// <summary>
    /// 取得指定阵营的英雄数量
    /// </summary>
    /// <param name="side"></param>
    /// <returns></returns>
    protected int GetHeroNum(Enum_EntitySide side)
    {
        // For each wave, adds AllSoldierNum for every nonzero slot whose Hero_Common Type is 1;
        // other types add nothing. Example: wave [101, 0, 102] with 101 of Type 1 and
        // AllSoldierNum 4, and 102 of another type, stores 4 for that wave and adds 4 to the
        // total.
        List<List<int>> herosIDs = side == Enum_EntitySide.Mine ? m_mineHerosIds : m_enemyHerosIds;
        int heroNum = 0;
        for (int j = 0, jCount = herosIDs.Count; j < jCount; j++)
        {
            int num = 0;

            for (int i = 0; i < herosIDs[j].Count; i++)
            {
                if (herosIDs[j][i] != 0)
                {
                    //增加只有士兵的个数
                    if (int.Parse(ConfigData.GetValue("Hero_Common", herosIDs[j][i].ToString(), "Type")) == 1)
                    {
                        int num5 = int.Parse(ConfigData.GetValue("Hero_Common", herosIDs[j][i].ToString(), "AllSoldierNum"));
                        num += num5;
                        heroNum += num5;
                    }
                }
            }
            // One entry is stored per wave even when its count is 0, so list indices match wave
            // indices.
            if (side == Enum_EntitySide.Mine)
            {
                m_lstMineHeroNum.Add(num);
            }
            else
            {
                m_lstEnemyHeroNum.Add(num);
            }
        }
        return heroNum;
    }
    public void MineHeroCannotMove(bool bCanNotMove)
    {
        // Only fighters that are neither Dead nor Corpse are forced idle, given the movement lock
        // flag and have their skill name hidden.
        for (int iIndex = 0; iIndex < CharacterInMap.m_listHeroFightMine.Count; ++iIndex)
        {
            if (CharacterInMap.m_listHeroFightMine[iIndex].m_CharData.m_enumState != Enum_CharState.Dead && CharacterInMap.m_listHeroFightMine[iIndex].m_CharData.m_enumState != Enum_CharState.Corpse)
            {
                CharacterInMap.m_listHeroFightMine[iIndex].m_StateHandler.ToIdle();
                CharacterInMap.m_listHeroFightMine[iIndex].m_StateHandler.m_bCanNotMove = bCanNotMove;
                CharacterInMap.m_listHeroFightMine[iIndex].HideSkillName();
            }
        }
    }
    /// <summary>
    /// 任一英雄死亡。可能有n支队伍，所有队伍都死光才说明阵营死亡。
    /// 提示：如果有些特殊玩法，不是所有队伍死亡才算死亡，那么继承此类，重写函数即可
    /// 调用链：A.HeroDead(英雄调用传入自己的阵营,主城调用不用管) -> 
    /// B.instanceScene.HeroDead(转到继承的场景) -> 
    /// C.SceneBase.HeroDead(调用父类的HeroDead) ->执行所属动作
    /// </summary>
    /// <param name="side"></param>
    public virtual void HeroDead(Enum_EntitySide side)
    {
        // Live-count path: the player side losing its last unit fails the battle, while an enemy
        // wipe either starts the next enemy wave or wins.
        ReduceHeroNum(side, 1);
        if (side == Enum_EntitySide.Mine)
        {
            if (m_uMineHeroNum == 0 && !MainController.bGameOver)
            {
                GameFailure();
            }
        }
        else
        {
            // More enemy waves remain while the index is below Count - 1. Example: with 3 waves,
            // index 1 advances to 2 and NextBattle runs 2 s later; at index 2 the else branch
            // handles the end.
            if (m_uEnemyHeroNum == 0 && !MainController.bGameOver
                && ms_uEnemyHeroIndex < m_lstEnemyHeroNum.Count - 1)
            {
                StopAllSkill();
                ms_uEnemyHeroIndex++;
                CharacterInMap.ResetNeedArray(Enum_EntitySide.Mine);
                m_uEnemyHeroDeadNum = 0;
                m_bIsChangeBattle = true;
                Invoke("NextBattle", 2.0f);
            }
            else if (m_uEnemyHeroNum == 0 && !MainController.bGameOver)
            {
                // The ambush fires only once: the boss is invoked 2 s later, the player is frozen,
                // and the flag is cleared before returning without a win.
                if (m_uAmbushSpawnHero > -1 && m_bBattleShowAddEnemy)
                {
                    Invoke("CreateBattleShowBoss", 2.0f);
                    MineHeroCannotMove(true);
                    m_bBattleShowAddEnemy = false;
                    return;
                }

                // In battle show the index moves past the last wave before victory.
                if (m_bBattleShow)
                {
                    ms_uEnemyHeroIndex++;
                    CharacterInMap.ResetNeedArray(Enum_EntitySide.Mine);
                }
                GameVictory();
            }
        }
    }
    private void CreateBattleShowBoss()
    {
        // Freezes the player again, spawns the ambush hero stored on SceneInit's scene base, shows
        // the entry effect, and raises m_bNeedSetHeroMove.
        MineHeroCannotMove(true);
        CSBattleShowSpawnEnemy.SpawnHero(SceneInit.GetInst()._sceneBase.m_uAmbushSpawnHero);
        ShowBossTips();
        m_bNeedSetHeroMove = true;
    }

    private void ShowBossTips()
    {
        // Instantiates the boss entry effect from Resources, plays its sound and places it at a
        // fixed world position.
        GameObject go = (GameObject)GameObject.Instantiate(SCR_ResourcesLoad.ResourcesLoad<GameObject>("NewRes/Prefabs/Effect/PRE_Boss_EnterFX"));
        AudioHelper.GetInst().PlayEffect(106);

        go.transform.position = new Vector3(83.7f, 2.6f, 11.9f);
    }

    public virtual void HeroDeadRecord(Enum_EntitySide side)
    {
        if (side == Enum_EntitySide.Mine)
        {
            // Death-count path. Example: m_lstMineHeroNum = [3, 2] and MineHeroMaxNum = 5; the 3rd
            // death moves to wave 1 and resets the wave count, and the 5th total death fails the
            // battle.
            MineHeroDeadNum++;
            m_uMineHeroDeadNum++;
            // Tested with ==, so only the exact total triggers; the return stops the wave from
            // also advancing.
            if (MineHeroDeadNum == MineHeroMaxNum && !MainController.bGameOver)
            {
                GameFailure();
                return;
            }
            // Indexes the per-wave list by the current wave, so the index must stay below the
            // number of waves.
            if (m_uMineHeroDeadNum == m_lstMineHeroNum[ms_uMineHeroIndex])
            {
                ms_uMineHeroIndex++;
                // A player wave ending resets the enemy side's need array; an enemy wave ending
                // resets the player side's.
                CharacterInMap.ResetNeedArray(Enum_EntitySide.Enemy);
                m_uMineHeroDeadNum = 0;
            }
        }
        else
        {
            EnemyHeroDeadNum++;
            m_uEnemyHeroDeadNum++;
            // Every enemy soldier counted by GetHeroNum is dead, so the player wins even if more
            // waves were listed.
            if (EnemyHeroDeadNum == EnemyHeroMaxNum && !MainController.bGameOver)
            {
                GameVictory();
                return;
            }
            if (m_uEnemyHeroDeadNum == m_lstEnemyHeroNum[ms_uEnemyHeroIndex])
            {
                StopAllSkill();
                ms_uEnemyHeroIndex++;
                CharacterInMap.ResetNeedArray(Enum_EntitySide.Mine);
                m_uEnemyHeroDeadNum = 0;
                m_bIsChangeBattle = true;
                // Same hand-off as in HeroDead: skills stopped, index advanced, and NextBattle 2 s
                // later.
                Invoke("NextBattle", 2.0f);
            }
        }
    }

    private void StopAllSkill()
    {
        // Collects fighters on both sides, raises the bullet-destroy flag, then ends each
        // fighter's skill animation and clears its chain effects.
        List<FightBase> lstMineFight = CharacterInMap.GetCharacterFight(Enum_EntitySide.Mine, true, true);
        List<FightBase> lstEnemyFight = CharacterInMap.GetCharacterFight(Enum_EntitySide.Enemy, true, true);

        m_bIsDestroyBullet = true;
        for (int i = 0; i < lstMineFight.Count; ++i)
        {
            lstMineFight[i].m_StateHandler._animationCb.SkillEnded();
            //技能失败时，清空链接特效
            lstMineFight[i].DestroyChainLightning();
        }
        for (int i = 0; i < lstEnemyFight.Count; ++i)
        {
            lstEnemyFight[i].m_StateHandler._animationCb.SkillEnded();
            //技能失败时，清空链接特效
            lstEnemyFight[i].DestroyChainLightning();
        }
    }

    private void NextBattle()
    {
        // Reset clears the stored lane lists so the next wave's layout starts at index 0; then the
        // army is cleared, the next heroes spawn, the timer is zeroed and the camera moves.
        SceneInit.GetInst()._sceneBase.Reset();
        CSArmyMgr.SpawnNextHeroClearArmy();
        CSCityStartSpawnHeroMgr.SpawnHero();
        m_uCurTime = 0;
        MainController.m_CameraAniCallBack.SceneMove();
    }

    public virtual void UpdateHeroPos(bool bBattleStart, Enum_EntitySide eEntitySide)
    {
        // Before the battle starts, the player's positions are refreshed first; lanes are then
        // computed and the staged placement coroutine is started.
        if (!bBattleStart && eEntitySide == Enum_EntitySide.Mine)
        {
            CharacterInMap.UpdateMineHeroPos();
        }
        SetAllHeroPosZ(eEntitySide);
        ResetHeroPos(bBattleStart, eEntitySide);
    }
    private void SetAllHeroPosZ(Enum_EntitySide eEntitySide)
    {
        // Builds lanes for slots 0–2 by comparing attack ranges in slot order, plus slot 3 when
        // four vanguard slots are used. Example: ranges 2 and 4 differ by 2, which is not above 3,
        // so with ArmyNum 1 and 2 the band splits into 3 lanes: slot 0 takes the middle and slot 1
        // the two outer lanes.
        m_lstTempHeroPosZ.Clear();
        List<int> allHeros = eEntitySide == Enum_EntitySide.Mine ? SceneInit.GetInst().GetMineHerosIds(ms_uMineHeroIndex) : SceneInit.GetInst().GetEnemyHerosIds(ms_uEnemyHeroIndex);
        if (allHeros[0] != 0)
        {
            m_lstTempHeroPosZ.Add(new List<float>());
            float fFirstHeroAttackRange = float.Parse(ConfigData.GetValue("Hero_Common", allHeros[0].ToString(), "AttackRange"));
            int uFirstHeroArmyNum = int.Parse(ConfigData.GetValue("Hero_Common", allHeros[0].ToString(), "ArmyNum"));
            if (allHeros[1] == 0)
            {
                RandomSetIDPosZ(0, uFirstHeroArmyNum);
            }
            else
            {
                m_lstTempHeroPosZ.Add(new List<float>());
                float fSecondHeroAttackRange = float.Parse(ConfigData.GetValue("Hero_Common", allHeros[1].ToString(), "AttackRange"));
                int uSecondHeroArmyNum = int.Parse(ConfigData.GetValue("Hero_Common", allHeros[1].ToString(), "ArmyNum"));

                // The difference is signed, so a second hero with a shorter range than the first
                // always shares the band.
                if ((fSecondHeroAttackRange - fFirstHeroAttackRange) > m_fAttackLimit)
                {
                    RandomSetIDPosZ(0, uFirstHeroArmyNum);
                    if (allHeros[2] == 0)
                    {
                        RandomSetIDPosZ(1, uSecondHeroArmyNum);
                    }
                    else
                    {
                        m_lstTempHeroPosZ.Add(new List<float>());
                        float fThirdHeroAttackRange = float.Parse(ConfigData.GetValue("Hero_Common", allHeros[2].ToString(), "AttackRange"));
                        int uThirdHeroArmyNum = int.Parse(ConfigData.GetValue("Hero_Common", allHeros[2].ToString(), "ArmyNum"));
                        if ((fThirdHeroAttackRange - fSecondHeroAttackRange) > m_fAttackLimit)
                        {
                            RandomSetIDPosZ(1, uSecondHeroArmyNum);
                            RandomSetIDPosZ(2, uThirdHeroArmyNum);
                        }
                        else
                        {
                            // Slots 1 and 2 share the band when their ranges are close.
                            SetHeroLimitPosZ(1, uSecondHeroArmyNum, 2, uThirdHeroArmyNum);
                        }
                    }
                }
                else
                {
                    // Slots 0 and 1 share the band; a third hero then gets full-band lanes without
                    // any range comparison.
                    SetHeroLimitPosZ(0, uFirstHeroArmyNum, 1, uSecondHeroArmyNum);
                    if (allHeros[2] != 0)
                    {
                        int uThirdHeroArmyNum = int.Parse(ConfigData.GetValue("Hero_Common", allHeros[2].ToString(), "ArmyNum"));
                        m_lstTempHeroPosZ.Add(new List<float>());
                        RandomSetIDPosZ(2, uThirdHeroArmyNum);
                    }
                }
            }
        }
        // Slot 3 is always laid out on its own full band; its list is addressed by index 3.
        if (HeroChoice.ms_uVanguardNum == 4 && allHeros[3] != 0)
        {
            m_lstTempHeroPosZ.Add(new List<float>());
            int uHeroArmyNum = int.Parse(ConfigData.GetValue("Hero_Common", allHeros[3].ToString(), "ArmyNum"));
            RandomSetIDPosZ(3, uHeroArmyNum);
        }
        // AddRange appends, so the stored list grows with each call until Reset clears it;
        // ResetHeroPosWait reads from index 0.
        if (eEntitySide == Enum_EntitySide.Mine)
        {
            m_lstMineHeroPosZ.AddRange(m_lstTempHeroPosZ);
        }
        else
        {
            m_lstEnemyHeroPosZ.AddRange(m_lstTempHeroPosZ);
        }
    }
    /// <summary>
    /// 协程，改变英雄位置
    /// </summary>
    /// <param name="bBattleStart"></param>
    private void ResetHeroPos(bool bBattleStart, Enum_EntitySide eEntitySide)
    {
        // Runs as a coroutine so armies appear one after another instead of all in one frame.
        StartCoroutine(ResetHeroPosWait(bBattleStart, eEntitySide));
    }

    /// <summary>
    /// 士兵随机在该英雄布阵z位置轴上
    /// </summary>
    /// <param name="uIDIndex"></param>
    /// <param name="uAllArmyNum"></param>
    private void RandomSetIDPosZ(int uIDIndex, int uAllArmyNum)
    {
        // n armies get n evenly spaced lanes across the whole band.
        for (int i = 0; i < uAllArmyNum; i++)
        {
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(uAllArmyNum, i));
        }
    }
    /// <summary>
    /// 限制英雄布阵位置
    /// </summary>
    /// <param name="uIDIndex"></param>
    /// <param name="uAllArmyNum"></param>
    /// <param name="uIDIndexII"></param>
    /// <param name="uAllArmyNumII"></param>
    private void SetHeroLimitPosZ(int uIDIndex, int uAllArmyNum, int uIDIndexII, int uAllArmyNumII)
    {

        // The total army count of the two slots sets the lane count, and each army takes a
        // distinct lane. Combinations outside 1–3 armies per slot match no branch and add no
        // positions.
        if (uAllArmyNum == 1 && uAllArmyNumII == 1)//如果都只有1只队伍，则无限制可随机布阵
        {
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(2, 0));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(2, 1));
        }
        else if (uAllArmyNum == 1 && uAllArmyNumII == 2)//如果第一只队伍1只，第二只队伍有2只无限制可随机布阵
        {
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(3, 1));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(3, 0));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(3, 2));

        }
        else if (uAllArmyNum == 2 && uAllArmyNumII == 1)//如果第一只队伍有2只，第二只队伍有1只无限制可随机布阵
        {
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(3, 0));
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(3, 2));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(3, 1));
        }
        else if (uAllArmyNum == 1 && uAllArmyNumII == 3)//如果第一只队伍1只，第二只队伍有3只无限制可随机布阵
        {
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(4, 1));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(4, 0));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(4, 2));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(4, 3));

        }
        else if (uAllArmyNum == 3 && uAllArmyNumII == 1)//如果第一只队伍有3只，第二只队伍有1只无限制可随机布阵
        {
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(4, 1));
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(4, 0));
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(4, 2));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(4, 3));
        }
        else if (uAllArmyNum == 2 && uAllArmyNumII == 2)//如果两只队伍都有2只，则第一只队伍不能布阵在第二支和第三支队伍本应布阵的位置
        {
            // With 2 + 2 armies, slot one takes lanes 0 and 1 and slot two takes lanes 2 and 3 of
            // 4.
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(4, 1));
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(4, 0));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(4, 2));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(4, 3));
        }
        else if (uAllArmyNum == 2 && uAllArmyNumII == 3)//如果第一只队伍有2只，第二只队伍有3只限制可随机布阵
        {
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(5, 1));
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(5, 0));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(5, 2));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(5, 3));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(5, 4));

        }
        else if (uAllArmyNum == 3 && uAllArmyNumII == 2)//如果第一只队伍有3只，第二只队伍有2只限制可随机布阵
        {
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(5, 1));
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(5, 0));
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(5, 2));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(5, 3));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(5, 4));
        }
        else if (uAllArmyNum == 3 && uAllArmyNumII == 3)//如果两只队伍都有3只，则第一只队伍不能布阵在第二只队伍本应布阵的位置
        {
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(6, 1));
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(6, 0));
            m_lstTempHeroPosZ[uIDIndex].Add(GetRefreshPosZ(6, 2));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(6, 3));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(6, 4));
            m_lstTempHeroPosZ[uIDIndexII].Add(GetRefreshPosZ(6, 5));
        }
    }

    private float GetRefreshPosZ(int uAllArmyNum, int uArmyIndex)
    {
        // Lane centre plus jitter. Example: down -10, up 10, 4 armies, index 2: width 5, -10 + 10
        // + 2.5 = 2.5, so the result lies in [2.0, 3.0).
        float fDownLinePosZ = SCR_MapWidthLimit.ms_instance._fDownLinePosZ;
        float fUpLinePosZ = SCR_MapWidthLimit.ms_instance._fUpLinePosZ;
        float fAllDis = fUpLinePosZ - fDownLinePosZ;
        float fDistance = fAllDis / uAllArmyNum;
        float fPosZ = fDownLinePosZ + fDistance * uArmyIndex;
        fPosZ += fDistance / 2;
        float fRandom = UnityEngine.Random.Range(fPosZ - 0.5f, fPosZ + 0.5f);
        return fRandom;
    }


    private IEnumerator ResetHeroPosWait(bool bBattleStart, Enum_EntitySide eEntitySide)
    {
        // Moves each army of each hero slot to its lane, waiting between steps. The X position is
        // the side's spawn X plus ms_fMoveDis times the enemy wave index, except at battle start.
        List<List<float>> lstTempHeroPosZ = eEntitySide == Enum_EntitySide.Mine ? m_lstMineHeroPosZ : m_lstEnemyHeroPosZ;
        // The first value is a per-slot time budget and the second the wait per placement step;
        // the part of the budget left over is waited after the slot.
        float fIDTime = float.Parse(ConfigData.GetValue("InitValues_Common", "CREATE_SOLDIER_TIME", "Value"));
        float fHeroTime = float.Parse(ConfigData.GetValue("InitValues_Common", "CREATE_ONE_SOLDIER_TIME", "Value"));
        List<int> lstHeroID = eEntitySide == Enum_EntitySide.Mine ?
            SceneInit.GetInst().GetMineHerosIds(ms_uMineHeroIndex) : SceneInit.GetInst().GetEnemyHerosIds(ms_uEnemyHeroIndex);

        List<FightBase> lstAllHero = CharacterInMap.GetCharacterFight(eEntitySide, false, true);
        int uIDCount = HeroChoice.ms_uVanguardNum;
        int uIndex = 0;
        // Example: spawn X -30, move distance 40, enemy wave 2, not battle start: X = -30 + 80 =
        // 50.
        float fAllDis = bBattleStart ? 0.0f : SCR_MapWidthLimit.ms_instance.ms_fMoveDis;
        float fPosX = (eEntitySide == Enum_EntitySide.Mine ? SCR_MapWidthLimit.ms_instance.m_fSpawnMineHeroPosX : SCR_MapWidthLimit.ms_instance.m_fSpawnEnemyHeroPosX) + fAllDis * ms_uEnemyHeroIndex;
        // Loops over vanguard slots, so slot i's lanes are lstTempHeroPosZ[i]; empty slots are
        // skipped but keep their index.
        for (int i = 0; i < uIDCount; i++)
        {
            float fTemp = fIDTime;
            if (lstHeroID[i] == 0)
            {
                continue;
            }
            // The first army with a non-null centre supplies the soldier count, army count and
            // radius for the whole slot; with none, the slot is skipped.
            List<CSArmy> lstArmy = CSArmyMgr.GetArmys(lstHeroID[i], eEntitySide);
            FightBase fightBase = null;
            for (int j = 0; j < lstArmy.Count; j++)
            {
                if (lstArmy[j].m_center!=null)
                {
                    fightBase = lstArmy[j].m_center;
                    break;
                }
            }
            if (fightBase ==null)
            {
                continue;
            }
            int uSoldierNum = fightBase.m_CharData.m_uRefreshHeroNum;
            float uArmyRadius = fightBase.m_CharData.m_fArmyRadius;
            for (int k = 0; k < fightBase.m_CharData.m_uArmyNum; k++)
            {
                // Integer division: when soldiers per army is exactly 1, only the centre is
                // placed, and only if it is alive; otherwise the centre and then every other
                // member are placed one step at a time.
                if (uSoldierNum / fightBase.m_CharData.m_uArmyNum == 1)
                {
                    float fPosZ = lstTempHeroPosZ[i][k];
                    if (lstArmy[k + uIndex].m_center != null && lstArmy[k + uIndex].m_center.m_CharData != null &&
                        lstArmy[k + uIndex].m_center.m_CharData.m_enumState != Enum_CharState.Dead
                        && lstArmy[k + uIndex].m_center.m_CharData.m_enumState != Enum_CharState.Corpse)
                    {
                        lstArmy[k + uIndex].m_center.transform.position = new Vector3(fPosX, 0, fPosZ);
                        lstArmy[k + uIndex].m_center.m_StateHandler.m_bJoinGame = true;
                        lstArmy[k + uIndex].m_center.m_StateHandler.ToIdle();
                        lstArmy[k + uIndex].m_center.m_AttackTarget = null;
                    }
                    // Each step deducts from the slot's budget. Example: budget 1.0, step 0.3, two
                    // armies leave 0.4 to wait; five steps would leave -0.5, which is raised to
                    // 0.2.
                    fTemp -= fHeroTime;
                    lstArmy[k + uIndex].m_bIsBeAttacked = true;
                    CSCityStartSpawnHeroMgr.ChangeHeroEffect(lstArmy[k + uIndex]);
                    yield return new WaitForSeconds(fHeroTime);
                }
                else
                {
                    float fPosZ = lstTempHeroPosZ[i][k];
                    if (lstArmy[k + uIndex].m_center!=null)
                    {
                        lstArmy[k + uIndex].m_center.transform.position = new Vector3(fPosX, 0, fPosZ);
                        lstArmy[k + uIndex].m_center.m_StateHandler.m_bJoinGame = true;
                        lstArmy[k + uIndex].m_center.m_StateHandler.ToIdle();
                        lstArmy[k + uIndex].m_center.m_AttackTarget = null;
                        fTemp -= fHeroTime;

                        CSCityStartSpawnHeroMgr.ChangeHeroEffect(lstArmy[k + uIndex]);
                        yield return new WaitForSeconds(fHeroTime);
                        for (int l = 0; l < lstArmy[k + uIndex].m_lstHero.Count; l++)
                        {
                            // Members are spread within the army radius minus 0.2 around the lane
                            // Z.
                            float fMemberPosZ = UnityEngine.Random.Range(fPosZ - uArmyRadius + 0.2f, fPosZ + uArmyRadius - 0.2f);
                            if (lstArmy[k + uIndex].m_lstHero[l] == lstArmy[k + uIndex].m_center)
                            {
                                continue;
                            }
                            lstArmy[k + uIndex].m_lstHero[l].transform.position = new Vector3(fPosX, 0, fMemberPosZ);
                            lstArmy[k + uIndex].m_lstHero[l].m_StateHandler.m_bJoinGame = true;
                            lstArmy[k + uIndex].m_lstHero[l].m_StateHandler.ToIdle();
                            lstArmy[k + uIndex].m_lstHero[l].m_AttackTarget = null;
                            fTemp -= fHeroTime;
                            yield return new WaitForSeconds(fHeroTime);
                        }
                    }
                    lstArmy[k + uIndex].m_bIsBeAttacked = true;
                }
            }
            //此处只判断前三个英雄，当下次与下下次相同时，不相对应
            if (i < 2 && lstHeroID[i] == lstHeroID[i + 1])
            {
                uIndex += fightBase.m_CharData.m_uArmyNum;
            }
            else
            {
                uIndex = 0;
            }
            if (fTemp < 0.2f)
            {
                fTemp = 0.2f;
            }
            yield return new WaitForSeconds(fTemp);
        }
        // After all slots, movable skill-spawned soldiers are repositioned and immovable ones are
        // killed.
        ResetSkillSpawnSoldierPos();
        KillSkillSpawnSoldierPos();
    }

    private void KillSkillSpawnSoldierPos()
    {
        List<FightBase> lstSkillSpawnCannotMoveSoldier = CSArmyMgr.ms_lstSkillSpawnCannotMoveSoldier;
        for (int i = 0, iLength = lstSkillSpawnCannotMoveSoldier.Count; i < iLength; i++)
        {
            // The count is captured before the loop, and OnDead is called on each entry.
            lstSkillSpawnCannotMoveSoldier[i].m_StateHandler.OnDead();
        }
    }

    private void ResetSkillSpawnSoldierPos()
    {
        List<FightBase> lstSkillSpawnCanMoveSoldier = CSArmyMgr.ms_lstSkillSpawnCanMoveSoldier;
        for (int i = 0, iLength = lstSkillSpawnCanMoveSoldier.Count; i < iLength; i++)
        {
            // Same X formula as the player spawn; Z is random within the band, kept 1 unit inside
            // each edge.
            float fAllDis = ms_uEnemyHeroIndex == 0 ? 0.0f : SCR_MapWidthLimit.ms_instance.ms_fMoveDis;
            float fPosX = SCR_MapWidthLimit.ms_instance.m_fSpawnMineHeroPosX + fAllDis * ms_uEnemyHeroIndex;
            float fPosZ = UnityEngine.Random.Range(SCR_MapWidthLimit.ms_instance._fDownLinePosZ + 1.0f, SCR_MapWidthLimit.ms_instance._fUpLinePosZ - 1.0f);

            Vector3 vec3Pos = new Vector3(fPosX, 0, fPosZ);
            lstSkillSpawnCanMoveSoldier[i].transform.position = vec3Pos;
            lstSkillSpawnCanMoveSoldier[i].m_StateHandler.m_bJoinGame = true;
            lstSkillSpawnCanMoveSoldier[i].m_StateHandler.ToIdle();
            lstSkillSpawnCanMoveSoldier[i].m_AttackTarget = null;
        }
    }

    public virtual void Reset()
    {
        // Clears both sides' lane lists; subclasses may extend this.
        m_lstMineHeroPosZ.Clear();
        m_lstEnemyHeroPosZ.Clear();
    }

    public void BattleEndHeroMove()
    {
        // After 5 s InvokeGameEnd runs, which acts only in battle-show mode.
        Invoke("InvokeGameEnd", 5.0f);
    }

    private void InvokeGameEnd()
    {
        if (m_bBattleShow)
        {
            MainSceneLoader.ResetState();
            SceneBase.m_bBattleShow = false;
            LoadingScene.m_bContinueLoading = false;
            MainController.ExitScene();
            MainScenePanel.ShowHeroRun = true;
            MainSceneLoader.IsShowMap = false;
        }
    }

    /// <summary>
    /// 游戏胜利
    /// </summary>
    public void GameVictory()
    {
        // Victory order: skip the guide, unpause, play sound, FightGameOver, kill the enemy camp,
        // and, outside battle show, set the winning and losing poses. The result is then sent at
        // once, or after the plot scene, and the explosion loop stops.
        if (Guide.GetInst() != null)
        {
            Guide.GetInst().JumpGuideId();
        }
        CSTimeScaleMgr.f_instance.IsPauseTime(false);
        AudioHelper.GetInst().PlayEffect(63);

        FightGameOver();
        if (CharacterInMap.m_EnemyCamp != null)
        {
            ((FightCamp)CharacterInMap.m_EnemyCamp).OnDead();
        }
        if (!m_bBattleShow)
        {
            PlayToWin(CharacterInMap.GetCharacterFight(Enum_EntitySide.Mine,true,true));
            SetToCorpse(CharacterInMap.GetCharacterFight(Enum_EntitySide.Enemy, true, true));
        }
        // Must run before m_PassInfoCfg is read; a battle type outside 0–3 leaves the previous row
        // in place.
        SetPassInfoCfg();
        if (SceneInit.m_iBattleType < 3)
        {
            // Only battle types 0–2 can play a plot scene; a non-empty WinPlotSceneName defers the
            // result message.
            if (!String.IsNullOrEmpty(m_PassInfoCfg.GetValue("WinPlotSceneName")))
            {
                StartCoroutine(ShowWinPlotScene());
            }
            else
            {
                SendBattleVictoryMsg();
            }
        }
        else
        {
            SendBattleVictoryMsg();
        }
        CancelInvoke("CreateBombEffect");
    }

    private void SetToCorpse(List<FightBase> VictoryList)
    {
        for (int i = 0; i < VictoryList.Count; i++)
        {
            VictoryList[i].OnDeadEnded();
        }
    }

    private IEnumerator ShowWinPlotScene()
    {
        // Waits the configured delay, then splits "name,seconds"; without a comma, index 1 throws.
        // The raised flag makes Update start the fade.
        float fDelayTime = float.Parse(ConfigData.GetValue("InitValues_Common", "WIN_PLOTSCENE_DELAYTIME", "Value"));
        yield return new WaitForSeconds(fDelayTime);
        string[] arrWinPlotSceneName = m_PassInfoCfg.GetValue("WinPlotSceneName").Split(new char[] { ',' });
        m_sPlotSceneName = arrWinPlotSceneName[0];
        m_fPlotSceneTime = float.Parse(arrWinPlotSceneName[1]);

        m_bIsBeganLoadScene = true;
    }

    private void Update()
    {
        // Fade-in phase: once alpha reaches 1, the listed objects are hidden and the plot scene is
        // registered and loaded additively.
        if (m_bIsBeganLoadScene)
        {
            ShowSceneShade();
            if (m_fSceneShowProgress >= 1.0f)
            {
                m_bIsBeganLoadScene = false;
                for (int i = 0; i < BattleUIManger.GetInst()._lstHideSceneShadeObj.Count; i++)
                {
                    BattleUIManger.GetInst()._lstHideSceneShadeObj[i].SetActive(false);
                }
                LoadingScene.AddSceneToListSceneName(m_sPlotSceneName);
                m_asynLoadScene = SceneManager.LoadSceneAsync(m_sPlotSceneName, LoadSceneMode.Additive);
            }
        }

        // Once the load reports progress 1.0, the fade-out starts and the result is scheduled
        // after the plot time; the flag makes this run only once per load.
        if (!m_bIsEndLoadScene && m_asynLoadScene != null && m_asynLoadScene.progress == 1.0f)
        {
            HideSceneShade();
            m_bIsEndLoadScene = true;
            Invoke("SendBattleVictoryMsg", m_fPlotSceneTime);
        }
        if (m_bIsEndLoadScene)
        {
            HideSceneShade();
            // When fully faded out, the state is cleared so a later load could start again.
            if (m_fSceneShowProgress <= 0.0f)
            {
                m_asynLoadScene = null;
                m_bIsEndLoadScene = false;
            }
        }
    }

    private void ShowSceneShade()
    {
        // Alpha rises from 0 to 1 over about 1.5 s and can pass 1 slightly in the last frame.
        m_fSceneShowProgress += Time.deltaTime / 1.5f;
        Color color = BattleUIManger.GetInst()._SceneShade.GetComponent<Image>().color;
        Color color2 = new Color(color.r, color.g, color.b, m_fSceneShowProgress);
        BattleUIManger.GetInst()._SceneShade.GetComponent<Image>().color = color2;
    }

    private void HideSceneShade()
    {
        m_fSceneShowProgress -= Time.deltaTime / 1.5f;
        Color color = BattleUIManger.GetInst()._SceneShade.GetComponent<Image>().color;
        Color color2 = new Color(color.r, color.g, color.b, m_fSceneShowProgress);
        BattleUIManger.GetInst()._SceneShade.GetComponent<Image>().color = color2;
    }

    private void SendBattleVictoryMsg()
    {
        // Battle types 0 and 1 may show the prompt panel. Outside battle show the result is sent;
        // in battle show the exit is scheduled only if no prompt was shown.
        MainSceneLoader.IsShowMap = true;
        bool bPromptPanelIsShow = false;
        if (SceneInit.m_iBattleType == 0 || SceneInit.m_iBattleType == 1)
        {
            bPromptPanelIsShow = ShowPromptPanel();
        }
        if (!m_bBattleShow)
        {
            BattleVictory();
        }
        else if (!bPromptPanelIsShow)
        {
            BattleEndHeroMove();
        }
    }
    private bool ShowPromptPanel()
    {
        // The panel appears only when TalkEndId is non-empty; it is created under the shade and
        // given the talk id and text.
        string sBossId = m_PassInfoCfg.GetValue("PlotHero");
        string sTalkEndId = m_PassInfoCfg.GetValue("TalkEndId");
        string sBossTxt = m_PassInfoCfg.GetValue("PlotHeroText");
        if ((sTalkEndId != null) && (!sTalkEndId.Equals(string.Empty)))
        {
            CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("FightPromptMainPanel", Vector3.zero, BattleUIManger.GetInst()._SceneShade.transform);
            ShowPromptPanel(int.Parse(sTalkEndId), sBossTxt);
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// 设置场景环境变量
    /// </summary>
    /// <param name="sSceneEffectID">Scene Effect_Client表里的ID</param>
    public void SetSceneEffect(string sSceneEffectID)
    {
        // RandomTime must contain "min,max". When the effect name has commas, the audio and shake
        // fields are split and read with the same index, so they need at least as many entries;
        // "1" means shake. Entries are appended, so repeated calls add to the lists.
        ConfigRow cfg = ConfigData.GetValue("SceneEffect_Client", sSceneEffectID);
        string sEffectName = cfg.GetValue("SceneEffectName");
        string sAudioId = cfg.GetValue("SceneEffectAudio");
        string sShakeCamera = cfg.GetValue("ShakeCamera");
        string sRandomTime = cfg.GetValue("RandomTime");
        string[] arrRandomTime = sRandomTime.Split(new char[] { ',' });
        m_fBombEffectMinTime = float.Parse(arrRandomTime[0]);
        m_fBombEffectMaxTime = float.Parse(arrRandomTime[1]);
        if (sEffectName.Contains(","))
        {
            string[] effectName = sEffectName.Split(new char[] { ',' });
            string[] AudioID = sAudioId.Split(new char[] { ',' });
            string[] ShakeCamera = sShakeCamera.Split(new char[] { ',' });
            for (int i = 0, iLength = effectName.Length; i < iLength; ++i)
            {
                m_lstBombEffect.Add(effectName[i]);
                m_lstBombAudio.Add(int.Parse(AudioID[i]));
                m_lstShakeCamera.Add((ShakeCamera[i].Equals("1")));
            }
        }
        else
        {
            m_lstBombEffect.Add(sEffectName);
            m_lstBombAudio.Add(int.Parse(sAudioId));
            m_lstShakeCamera.Add((sShakeCamera.Equals("1")));
        }
    }

    void ShowPromptPanel(int sId, string sTxt)
    {
        FightPromptMainPanel.GetInst().ShowBlackPanel(sId, sTxt, FightPromptMainPanel.TypeOrder.FirstBlackText, true);
    }

    private void SetPassInfoCfg()
    {
        // Battle types 0–3 map to their own pass tables; all are looked up by the current pass id.
        switch (SceneInit.m_iBattleType)
        {
            case 0:
                m_PassInfoCfg = ConfigData.GetValue("City_Common", SceneInit.m_PassId.ToString());
                break;
            case 1:
                m_PassInfoCfg = ConfigData.GetValue("EliteBattle_Common", SceneInit.m_PassId.ToString());
                break;
            case 2:
                m_PassInfoCfg = ConfigData.GetValue("OutputGame_Common", SceneInit.m_PassId.ToString());
                break;
            case 3:
                m_PassInfoCfg = ConfigData.GetValue("CountryGame_Common", SceneInit.m_PassId.ToString());
                break;
        }
    }
    public virtual void GameTimeOver()
    {
        // By default running out of time counts as a loss.
        GameFailure();
    }

    /// <summary>
    /// 游戏失败
    /// 调用链：A.GameFailure(主堡被摧毁,子类定义) -> 
    /// B.instanceScene.GameFailure(转到继承的场景) -> 
    /// C.SceneBase.GameFailure(调用父类的HeroDead) ->执行所属动作
    /// </summary>
    public virtual void GameFailure()
    {
        // In battle show a loss leaves the scene with no result screen.
        if (m_bBattleShow)
        {
            MainSceneLoader.ResetState();
            SceneBase.m_bBattleShow = false;
            LoadingScene.m_bContinueLoading = false;
            MainController.ExitScene();
            MainScenePanel.ShowHeroRun = true;
            MainSceneLoader.IsShowMap = false;
        }
        else
        {
            // Normal loss: sound, FightGameOver, enemies play their win pose, scene buttons
            // hidden, loss result shown, explosion loop stopped.
            AudioHelper.GetInst().PlayEffect(44);
            FightGameOver();
            PlayToWin(CharacterInMap.GetCharacterFight(Enum_EntitySide.Enemy, true, true));
            SceneButton.f_instance.gameObject.SetActive(false);
            PassCompletePanel.GetInst().ShowResult(false);
            CancelInvoke("CreateBombEffect");
        }
    }


    /// <summary>
    /// 指定阵营失败
    /// 调用链：A.FightGameEnd(英雄、士兵死亡) ->
    /// B.HeroDead ->
    /// C.instanceScene.GameFailure(转到继承的场景) -> 
    /// D.SceneBase.GameFailure(调用父类的HeroDead) -> 
    /// E.FightGameOver() ->执行所属动作
    /// </summary>
    protected void FightGameOver()
    {

        // Set first; the end checks in HeroDead and HeroDeadRecord test this flag, so they no
        // longer fire victory or failure once it is set.
        MainController.bGameOver = true;
        if (Pause.GetInit().m_bShowPanel)
        {
            Pause.GetInit().ShowPanel(false);
        }
        CSTimeScaleMgr.f_instance.IsPauseTime(false);
        SceneTime.b_IsPause = true;
        TriggerManager.GetInst().StopAll();
        if (SkillUITips.GetInst() != null)
        {
            SkillUITips.GetInst().HideTips();
        }
        MainController.sceneCamera.enabled = false;
        MainController.m_CameraAniCallBack.StopCameraAni();
        if (MainController.AIPlayer)
        {
            MainController.sceneCamera.GameOverSetCameraPos();
        }
        // Stops the normal-effect sounds with the listed ids.
        AudioManagerLogic.GetInst().StopSound(AudioManagerLogic.SoundType.NORMAL_EFFECT, false, false, 56, 57);
    }

    protected void PlayOnDead(List<FightBase> FailureList)
    {
        // Calls OnDead on each fighter in the list.
        for (int i = 0; i < FailureList.Count; i++)
        {
            FailureList[i].m_StateHandler.OnDead();
        }
    }

    private IEnumerator LaterPlayToWin(List<FightBase> VictoryList)
    {
        // Breaks any skill that is being cast or prepared, waits 1.5 s, then plays the win pose.
        for (int i = 0, iCount = VictoryList.Count; i < iCount; ++i)
        {
            if (VictoryList[i].m_CharData.m_enumState == Enum_CharState.DoSkill
                || VictoryList[i].m_CharData.m_enumState == Enum_CharState.ReadyToSkill)
            {
                MainController.skillFunction.SkillByGameOverBeBreak(VictoryList[i], false);
            }
        }
        yield return new WaitForSeconds(1.5f);
        PlayToWin(VictoryList);
    }

    protected virtual void PlayToWin(List<FightBase> VictoryList)
    {
        for (int i = 0; i < VictoryList.Count; i++)
        {
            // Each winner switches to its win state and hides its skill name.
            VictoryList[i].m_StateHandler.ToWin();
            VictoryList[i].HideSkillName();
        }
    }

    #endregion

    public void BattleVictory()
    {
        if (this is SceneInit_PVE)
        {
            // Picks the result path from the runtime type. Example for PVE: 0 deaths send 3, 2
            // deaths send 1, and 5 deaths are clamped to 1.
            int heroDeadNum = Mathf.Max(3 - SceneInit.GetInst().GetMineHeroDeadNum(), 1);
            if (SceneInit.m_iBattleType == 0 || SceneInit.m_iBattleType == 1)
            {
                // For types 0 and 1, a nonzero first entry in SelectHeroShow replaces all five
                // selected slots before they are sent.
                List<int> SelectHeroList = GetSelectHero(SceneInit.m_PassId, true);
                if (SelectHeroList[0] != 0)
                {
                    HeroChoice.Select[0] = SelectHeroList[0];
                    HeroChoice.Select[1] = SelectHeroList[1];
                    HeroChoice.Select[2] = SelectHeroList[2];
                    HeroChoice.Select[3] = SelectHeroList[3];
                    HeroChoice.Select[4] = SelectHeroList[4];
                }
            }

            // Elements are added in a fixed order: role, zone, pass, the value above, battle type,
            // 0, then the five hero slots.
            ArrayList sendList = new ArrayList();  
            sendList.Add(RoleData.m_iRoleId);
            sendList.Add(SceneInit.m_ZoneId);
            sendList.Add(SceneInit.m_PassId);
            sendList.Add(heroDeadNum);
            sendList.Add(SceneInit.m_iBattleType);
            sendList.Add(0);
            sendList.Add(HeroChoice.Select[0]);
            sendList.Add(HeroChoice.Select[1]);
            sendList.Add(HeroChoice.Select[2]);
            sendList.Add(HeroChoice.Select[3]);
            sendList.Add(HeroChoice.Select[4]);
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_BATTLE_RESULT, sendList);
        }
        else if (this is SceneInit_PVP)
        {
            PVPPanel.FightEnd(true);
        }
        else if (this is SceneInit_EBF)
        {
            (this as SceneInit_EBF).SendMessage(0);
        }
        else if (this is SceneInit_FTG)
        {
            // Runs the overridable SendMessage coroutine.
            StartCoroutine(SendMessage());
        }
    }
    protected virtual IEnumerator SendMessage()
    {
        // Default coroutine yields once and does nothing else.
        yield return null;
    }

    public virtual void CheckSpawnHero()
    {
    }

    /// <summary>
    /// 获取某个英雄的出场位置
    /// </summary>
    /// <param name="uPassID">关卡ID</param>
    /// <returns></returns>
    public static List<int> GetSelectHero(int uPassID, bool bChoiceHero = false)
    {
        // Reads SelectHeroShow or SelectHero from the City_Common row and parses each comma field;
        // callers read indices 0–4, so five entries are needed.
        List<int> SelectIDList = new List<int>();
        string sSelectHero = ConfigData.GetValue("City_Common", uPassID.ToString(), bChoiceHero ? "SelectHeroShow" : "SelectHero");
        string[] arrSelectHero = sSelectHero.Split(new char[] { ',' });
        for (int i = 0; i < arrSelectHero.Length; ++i)
        {
            SelectIDList.Add(int.Parse(arrSelectHero[i]));
        }
        return SelectIDList;
    }

    public static void BattleShow()
    {
        // Fills the five hero slots from the row for pass 9999, sets the pass, zone, map name and
        // battle type 0, then loads the PVE scene.
        List<int> SelectIDList = GetSelectHero(9999);
        HeroChoice.Select[0] = SelectIDList[0];
        HeroChoice.Select[1] = SelectIDList[1];
        HeroChoice.Select[2] = SelectIDList[2];
        HeroChoice.Select[3] = SelectIDList[3];
        HeroChoice.Select[4] = SelectIDList[4];

        SceneInit.m_PassId = 9999;
        SceneInit.m_ZoneId = -1;
        SceneInit.m_sceneObjName = ConfigData.GetValue("InitValues_Common", "BATTLE_SHOW_MAP", "Value");
        SceneInit.m_iBattleType = 0;
        LoadingScene.LoadInstanceScene(EnumSceneKind.PVE);
    }

    public void BattleShowCreateEnemy()
    {
        // Raises the enemy total so HeroDeadRecord waits for the extra boss before declaring
        // victory.
        ++EnemyHeroMaxNum;
    }
}
