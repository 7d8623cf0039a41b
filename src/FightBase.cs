using UnityEngine;
using System.Collections;
using GameLogic.Load;
using System.Collections.Generic;
using PathologicalGames;
using Assets.Code.Skill.Data;
using GameLogic;
using Assets.Code.Army;
using DG.Tweening;
using LostPolygon.SwiftShadows;
using Assets.Code.Tool.Collider;
using Assets.Code.Tool.Tick;
using Assets.Code.Load;
using Assets.Code.UI.Common;
using Assets.Code.UI.Instance;
using Assets.Code.Character;
using Assets.Code.Skill;
using Assets.Code.Attack;
using Assets.Code.Restraint;
using Assets.Code.MapWidthLimit;
using Assets.Code.Data;

/// <summary>
/// 战斗对象：逻辑+表现
/// 表现：特效，声音，材质，预设结构，资源
/// </summary>
public class FightBase : MonoBehaviour
{
    [SerializeField]
    public int m_StateInt;
    public int m_iCurSkillID = 0;

    /// <summary>
    /// 是不是被触发（被动）。意味着不伴随目标武将的动作。
    /// 即被触发的武将发起技能表现，但是不会对技能表现造成影响
    /// </summary>
    public bool isBeTriggered = false;
    public int m_iEffectPointNum = 0;
    public bool m_bSingState = false;           // 是在吟唱等待 是更新血条进度 并更新吟唱时间
    public float m_fIntervaltime = 0.0f;        // 状态的时间
    public System.DateTime m_SingBeginTime;     // 吟唱开始时间
    public HeroBattleData m_HeroFightData;
    public delegate void DoSkillCallBack();
    FightScene fightScene = FightScene.GetInst();
    /// <summary>
    /// 技能目标
    /// </summary>
    public Dictionary<int, List<FightBase>> m_dicSkillTarget = new Dictionary<int, List<FightBase>>();
    List<GameObject> lstSkillShowObj = new List<GameObject>();      //技能显示满足技能条件的目标集合
    List<FightBase> m_lstSkillTarget = new List<FightBase>();   
    public UIDestroyFirstSkillCallBack firstSkillCallback = null;
    public ReviveHeroUICallBack reviveHeroCallback = null;
    public Transform uiEffectParent = null;
    GameObject offBeQuietUIEffect = null;

    GameObject m_SkillCollimationEffect = null;

    FightBase m_Hero = null;
    SkillBaseInfo m_skillBaseInfo = null;

    GameObject m_goSkillName = null;
    

    GameObject f_goSkillName                         
    {
        get { return m_goSkillName; }
        set
        {
            if (m_goSkillName != null && value != null) HideSkillName(); //销毁上一个技能名称（上个技能没播完被打断时，m_goSkillName未回收，需要将其释放）
            m_goSkillName = value;
        }
    }

    float m_fSkillTime = 0.0f;              //释放武将技能时间
    bool m_bMorale = false;
    bool m_bHaveAni = true;
    bool m_bReducePower = true;

    public Assets.Code.Character.SCR_InvokeSkillTime invokeSkillTime = null;
    bool m_bShowSkillName = true;          //是否显示技能名称 【吟唱技能在释放时为false】

    public BloodProgress m_BloodProgress;
    public BufferInfo m_BuffInfo;

    public EffectData m_EffectData;
    public SkillEffect m_SkillEffect;
    public CharData m_CharData;
    public EntityDataBase m_BaseData;
    public Transform m_Transform;

    public CSArmy m_army;
    public int m_uSpawnID;
    public int m_uCurAttackPointIndex = 0; // 当前攻击点索引
    public bool m_bInArmy = false;
    public bool m_bCaptain = false;
    public bool m_bCenter = false;
    public bool m_bHaveGroup = false;
    public bool m_bSingleSoldier = false;
    public bool m_bNoSkillSoldier = false;
    public int m_uCreateSoldierID = -1;
    public bool m_bCanShowEffect = true;
    public bool m_bAddHp = true;                //更新血条时会用到此值
    public BoneInfo m_BoneInfo;
    public ChangeProperty m_ChangeProperty;
    public SpecialSkill m_SpecialSkill;

    public StateBase m_StateHandler;
    public Animator m_Animator;
    public Material m_SkinMeshMat;              //渲染体
    public GameObject m_SkinMeshObj;
    public Transform m_HeadUIParent;            //头顶文字父节点

    public MySphereCollider m_collider;         //碰撞类

    public FightBase m_SkillBulletTarget = null;
    public PropertyNote m_PropertyNote = null;

    public bool m_bIsEndSkillShow;
    
    public Assets.Code.Skill.Data.CSSkillData f_pSkillData 
    {
        get { return m_pSkillData; }
        set { m_pSkillData = value; }
    }

    public Vector3 m_vPoint = Vector3.zero;
    ConfigRow dicCharHitRatioCfg = null;

    DoSkillCallBack m_OnSkillCallBack = null;

    [SerializeField]
    FightBase _attackTarget = null;

    int m_uSkillTargetMatNum = 0;
    protected CSSkillData m_pSkillData = null;

    public CSTick m_tickBulletEffectLimit = null;

    public CSSkillBtttonGuideMgr m_pSkillBtttonGuideMgr = null;
    
    public GameObject m_goChainLightning = null;        //闪电链物件
    public GameObject m_goLightingPoint = null;     
    public List<GameObject> m_lstChainLightningBranch = new List<GameObject>();

    //Begin region=== 处理超时空技能的表现
    public Vector3 m_vecSkillBulletPos = Vector3.zero;
    public List<Vector3> m_lstSkillBulletPos = new List<Vector3>();

    public List<CSAttackDot> m_lstAttackDot = new List<CSAttackDot>();

    public void OnSkillBulletCount(int uCount)
    {
        m_lstSkillBulletPos.Clear();
        float fOffestZ = SCR_MapWidthLimit.ms_instance._fUpLinePosZ - SCR_MapWidthLimit.ms_instance._fDownLinePosZ;
        fOffestZ /= uCount + 1;

        for (int i = 0; i < uCount; ++i)
        {
            Vector3 vecPos = m_vecSkillBulletPos;
            vecPos.z = SCR_MapWidthLimit.ms_instance._fDownLinePosZ;
            vecPos.z += fOffestZ * (i + 1);

            m_lstSkillBulletPos.Add(vecPos);

        }
    }
    //End region

  
    private void Awake()
    {
        m_Transform = transform;
        m_collider = transform.GetComponent<MySphereCollider>();
        m_Animator = GetComponent<Animator>();
        if (null != GetComponentInChildren<SkinnedMeshRenderer>(true))
        {
            m_SkinMeshMat = GetComponentInChildren<SkinnedMeshRenderer>(true).material;
        }
        if (null != GetComponentInChildren<SkinnedMeshRenderer>(true))
        {
            m_SkinMeshObj = GetComponentInChildren<SkinnedMeshRenderer>(true).gameObject;
        }

        m_BoneInfo = GetComponent<BoneInfo>();
        m_CharData = GetComponent<CharData>();

        AwakeInit();

        m_BaseData = m_CharData == null ? GetComponent<EntityDataBase>() : m_CharData;         //缓冲值
        m_SkillEffect = gameObject.GetComponent<SkillEffect>() == null ? gameObject.AddComponent<SkillEffect>() : gameObject.GetComponent<SkillEffect>();
        m_EffectData = gameObject.GetComponent<EffectData>() == null ? gameObject.AddComponent<EffectData>() : gameObject.GetComponent<EffectData>();
        if (m_BoneInfo != null)
        {
            m_EffectData.SetPoint(m_BoneInfo, this);
        }
        m_ChangeProperty = gameObject.GetComponent<ChangeProperty>() == null ? gameObject.AddComponent<ChangeProperty>() : gameObject.GetComponent<ChangeProperty>();
        m_SpecialSkill = gameObject.GetComponent<SpecialSkill>() == null ? gameObject.AddComponent<SpecialSkill>() : gameObject.GetComponent<SpecialSkill>();

        SetSign();          //设置阵营图标

        dicCharHitRatioCfg = ConfigData.GetValue("HeroMathSet_Common", "23");
    }

    public FightBase m_AttackTarget
    {
        get
        {
            if (null != _attackTarget && _attackTarget.gameObject.activeSelf)
            {
                return _attackTarget;
            }
            return null;
        }
        set 
        {
            _attackTarget = value;
            if (_attackTarget != null)
            {
                m_StateHandler.SetMoveFinalTarget(_attackTarget.m_Transform);
            }
        }
    }

    protected virtual void AwakeInit()
    {
        m_HeroFightData = new HeroBattleData();
        m_StateHandler = gameObject.GetComponent<StateBase>() == null ? gameObject.AddComponent<StateBase>() : gameObject.GetComponent<StateBase>();
        
    }

    /// <summary>
    /// 构建及其配置一个战斗单位
    /// </summary>
    /// <param name="info">武将基础属性</param>
    /// <param name="skillinfo">武将技能的属性</param>
    /// <param name="iNpcId">敌军数据ID</param>
    /// <param name="bUseNPCData"></param>
    /// <param name="bGroup"></param>
    public void SetCharData(ConfigRow info, ConfigRow skillinfo, int iNpcId = -1, bool bUseNPCData = false, bool bGroup = false)
    {
        //基本数据
        m_CharData.m_fAttackRangeValue = float.Parse(info.GetValue("AttackRange"));
        m_CharData.m_fAttackCDValue = float.Parse(info.GetValue("AttackCD"));
        m_CharData.m_fSpeedValue = float.Parse(info.GetValue("RunSpeed"));
        m_StateHandler.SetCurMoveSpeed();
        //是将领还是武将
        m_CharData.m_enumSubType = (Enum_EntitySubType)(int.Parse(info.GetValue("Type")) == 1 ? Enum_EntitySubType.Heros : Enum_EntitySubType.General);
        //连续补兵
        m_CharData.m_uRefreshHeroNum = int.Parse(info.GetValue("SoldierNum"));
        //总计补兵
        m_CharData.m_uAllRefreshHeroNum = int.Parse(info.GetValue("AllSoldierNum"));
        m_CharData.m_uAvoidProbability = int.Parse(info.GetValue("AvoidProbability"));

        m_HeroFightData.m_sHeroName = info.GetValue("HeroName");
        m_HeroFightData.m_fAttackRad = float.Parse(info.GetValue("AttackRad"));
        m_HeroFightData.m_fMaxPower = float.Parse(info.GetValue("MaxPower"));
        m_HeroFightData.m_fCurPower = 0;
        m_HeroFightData.m_fskillMoveOffest = float.Parse(skillinfo.GetValue("MovePoint"));
        m_HeroFightData.m_iSkillKind = int.Parse(skillinfo.GetValue("SkillKind"));

        //视野半径默认值是100
        m_CharData.m_firstViewRange = 100f;
        m_CharData.m_fViewRange = 100f;
        //敌方NPC数据
        SetHeroData(info, iNpcId, bUseNPCData, bGroup);

        //如果不是玩家武将，不用进行状态机追踪
        if (m_CharData.m_enumSubType != Enum_EntitySubType.General)
        {
            m_StateHandler.enabled = false;
        }
    }

    private void SetHeroData(ConfigRow info, int iNpcId, bool bUseNPCData, bool bGroup)
    {
        if(m_CharData.m_enumSide == Enum_EntitySide.Mine && m_CharData && !bUseNPCData && !bGroup)              //在人武将    usenpc = false 且 bGroup = false
        {
            SetHeroDataMine(info);
        }else
        {
            SetHeroDataEnemy(iNpcId, SceneInit.GetInst().BEnemyIsRobot(), SceneInit.GetInst().BEnemyReadHpAddPower(), SceneInit.GetInst().GetEnemyHeroInfos());
        }
    }

    /// <summary>
    /// 设置在人武将
    /// </summary>
    /// <param name="info"></param>
    private void SetHeroDataMine(ConfigRow info)
    {
        HeroInfo heroInfo = HeroData.GetHeroInfo(m_CharData.m_iCharID, SceneBase.m_bBattleShow || SceneBase.ms_bChangeHero);

        SetHeroDateForInfo(heroInfo);

        //视野半径特殊值设置
        if (SceneInit.GetInst().BGetViewRangeToCfg())
        {
            m_CharData.m_fViewRange = float.Parse(info.GetValue("ViewRange"));
            m_CharData.m_firstViewRange = float.Parse(info.GetValue("ViewRange"));
        }
    }

    private void SetHeroDataEnemy(int iNpcId, bool bRobot, bool bReadHp, HeroInfo[] heroInfos)
    {
        HeroInfo heroInfo = null;
        if (heroInfos != null)
        {
            for (int i = 0; i < 5; ++i)
            {
                if (heroInfos[i] != null && m_CharData.m_iCharID == heroInfos[i].iListID)
                {
                    heroInfo = heroInfos[i];
                    break;
                }
            }
        }
        if (bRobot || heroInfo == null)
        {
            SetHeroDataForNpcId(iNpcId, bReadHp?heroInfo:null);
        }else
        {
            SetHeroDateForInfo(heroInfo);
        }
    }
    /// <summary>
    /// 通过敌军ID 初始化武将基础数据
    /// </summary>
    /// <param name="iNpcId"></param>
    /// <param name="heroInfo">如果不传null，则血量和士气按照该武将的数据</param>
    private void SetHeroDataForNpcId(int iNpcId, HeroInfo heroInfo)
    {
        ConfigRow npcInfo = ConfigData.GetValue("NPC_Common", iNpcId.ToString());
        m_CharData.m_fAttack = float.Parse(npcInfo.GetValue("Attack")) * SceneInit.GetInst().GetATKDifficulty();
        m_CharData.m_fFirstAttack = m_CharData.m_fAttack;
        m_CharData.m_fDefence = float.Parse(npcInfo.GetValue("Defence")) * SceneInit.GetInst().GetDEFDifficulty();
        m_CharData.m_fFirstDefence = m_CharData.m_fDefence;


        //血量计算
        if (heroInfo == null)
        {
            if (SceneInit.GetInst().GetHPDifficulty() == 0f)
            {
                m_CharData.m_fBaseMaxHp = float.Parse(npcInfo.GetValue("Hp"));
            }else
            {
                m_CharData.m_fBaseMaxHp = float.Parse(npcInfo.GetValue("Hp")) * SceneInit.GetInst().GetHPDifficulty();
            }
            m_CharData.m_fCurHp = m_CharData.m_fMaxHp;
            m_CharData.m_fFirstHp = m_CharData.m_fMaxHp;
            m_CharData.m_fLossHp = 0f;
            m_HeroFightData.m_fCurPower = 0f;
        }
        else
        {
            m_CharData.m_fBaseMaxHp = float.Parse(npcInfo.GetValue("Hp")) * SceneInit.GetInst().GetHPDifficulty();      
            m_CharData.m_fFirstHp = m_CharData.m_fMaxHp;
            m_CharData.m_fCurHp = SceneInit.GetInst().GetHeroHpByHeroInfo(heroInfo);
            m_CharData.m_fLossHp = m_CharData.m_fCurHp - m_CharData.m_fMaxHp;

            m_HeroFightData.m_fCurPower = SceneInit.GetInst().GetHeroPowerByHeroInfo(heroInfo);
        }

        m_CharData.CriticalRatio = float.Parse(npcInfo.GetValue("CriticalRatio"));
        m_CharData.BlockRatio = float.Parse(npcInfo.GetValue("BlockRatio"));
        m_CharData.BearDamageRatio = float.Parse(npcInfo.GetValue("BearDamageRatio"));
        m_CharData.DamageRatio = float.Parse(npcInfo.GetValue("DamageRatio"));
       
        m_CharData.m_iLevel = SceneInit.GetInst().GetEnemyLevel();
        m_CharData.m_fHitRateValue = float.Parse(npcInfo.GetValue("HitRatio"));
        m_CharData.m_uResumeHpValue = int.Parse(npcInfo.GetValue("ResumeHp"));

        //武将战斗属性
        m_CharData.m_fForce = float.Parse(npcInfo.GetValue("Force")) * SceneInit.GetInst().GetPropertyFactor();
        m_CharData.m_fWisdom = float.Parse(npcInfo.GetValue("Wisdom")) * SceneInit.GetInst().GetPropertyFactor();
        m_CharData.m_fControlValue = float.Parse(npcInfo.GetValue("Control")) * SceneInit.GetInst().GetPropertyFactor();
        m_HeroFightData.m_fPolity = float.Parse(npcInfo.GetValue("Polity")) * SceneInit.GetInst().GetPropertyFactor();
        m_HeroFightData.m_fCharm = float.Parse(npcInfo.GetValue("Charm")) * SceneInit.GetInst().GetPropertyFactor();
        m_CharData.m_fHitRateValue = float.Parse(npcInfo.GetValue("HitRatio")) * SceneInit.GetInst().GetPropertyFactor();
        m_CharData.m_uResumeHpValue = (int)(int.Parse(npcInfo.GetValue("ResumeHp")) * SceneInit.GetInst().GetPropertyFactor());

        m_HeroFightData.m_bNpcHero = true;
    }
    /// <summary>
    /// 初始化数据 = 攻击力，防御力，血量，基础属性，技能等级
    /// </summary>
    /// <param name="heroInfo">武将</param>
    private void SetHeroDateForInfo(HeroInfo heroInfo)
    {
        m_CharData.m_fAttack = heroInfo.iAttack + heroInfo.fAddAttack;
        m_CharData.m_fFirstAttack = m_CharData.m_fAttack;
        m_CharData.m_fDefence = heroInfo.iDefence + heroInfo.fAddDefence;
        m_CharData.m_fFirstDefence = m_CharData.m_fDefence;


        m_CharData.CriticalRatio = heroInfo.fCriticalRatio;
        m_CharData.BlockRatio = heroInfo.fBlockRatio;
        m_CharData.BearDamageRatio = heroInfo.fBearDamageRatio;
        m_CharData.DamageRatio = heroInfo.fDamageRatio;

        m_CharData.m_fBaseMaxHp = heroInfo.iHp + heroInfo.fAddHp;
        m_CharData.m_fCurHp = SceneInit.GetInst().GetHeroHpByHeroInfo(heroInfo);
        m_CharData.m_fLossHp = m_CharData.m_fCurHp - m_CharData.m_fMaxHp;
        m_CharData.m_fFirstHp = m_CharData.m_fMaxHp;

        m_CharData.m_iLevel = heroInfo.iLevel;
        m_CharData.m_fHitRateValue = heroInfo.iHitRatio + heroInfo.fAddHitRatio;
        m_CharData.m_uResumeHpValue = (int)(heroInfo.fResumeHp + heroInfo.fAddResumeHp);

        m_HeroFightData.m_fMaxPower = heroInfo.iMaxPower;

        //武将属性
        m_CharData.m_fForce = heroInfo.iForce + heroInfo.fAddForce;
        m_CharData.m_fWisdom = heroInfo.iResourcefulness + heroInfo.fAddResourcefulness;
        m_CharData.m_fControlValue = heroInfo.iRuleWorld + heroInfo.fAddRuleWorld;
        m_HeroFightData.m_fPolity = heroInfo.iPolity + heroInfo.fAddPolity;
        m_HeroFightData.m_fCharm = heroInfo.iCharm + heroInfo.fAddCharm;

        m_HeroFightData.m_fCurPower = SceneInit.GetInst().GetHeroPowerByHeroInfo(heroInfo);

        //英雄技能等级
        SetHeroSkillLevel(heroInfo);

        m_HeroFightData.m_bNpcHero = false;
    }

    /// <summary>
    /// 战斗单位受击逻辑
    /// </summary>
    /// <param name="value">伤害数值</param>
    /// <param name="fight">伤害发起者</param>
    /// <param name="behit">受击类型 </param>
    /// <param name="bPlayBeHitAni">是否播放受击表现</param>
    /// <param name="bSmiteHit">标记处于横扫计算</param>
    public virtual void BeHit(float value, FightBase fight = null, Enum_BeHitType behit = Enum_BeHitType.beNormalHit, bool bPlayBeHitAni = false, bool bSmiteHit = false, Vector3 vecBombPos = new Vector3(), bool bSkill = false, string sBeHitEffect = "", bool bBeHitEffectBinding = false)
    {
        if (!fight.m_army.m_bIsBeAttacked)
        {
            return;
        }
        //群攻时只有队长做受击表现
        if (fight != fight.m_army.m_captain)
        {
            return;
        }

        if (m_CharData.m_enumState == Enum_CharState.Dead || m_CharData.m_enumState == Enum_CharState.Corpse)
        {
            //处理战斗单位死亡后军队成员血量的问题
            for (int i = 0; i < m_army.m_lstHero.Count; i++ )
            {
                if (m_army.m_lstHero[i] != null && !(m_army.m_lstHero[i].m_CharData.m_enumState == Enum_CharState.Dead || m_CharData.m_enumState == Enum_CharState.Corpse))
                {
                    m_army.m_lstHero[i].m_CharData.m_fCurHp = 0;
                }
            }
        }


        if (m_CharData.m_enumState == Enum_CharState.DoSkill || m_CharData.m_enumState == Enum_CharState.ReadyToSkill || m_CharData.m_enumState == Enum_CharState.Dead || m_CharData.m_enumState == Enum_CharState.Corpse || m_CharData.m_enumState == Enum_CharState.ResumeHero || MainController.bGameOver)
        {
            return;
        }

        TriggerManager.GetInst().HeroBeHitTrigger(fight, this);

        if (ChangeHp(fight, -value, true, bSkill, SkillEnum.SkillType.Scene, -1, false, bSmiteHit, null))                          //受击 扣血
        {
            //受伤角色被杀死
            TriggerManager.GetInst().HeroKillTargetTrigger(fight, this);
            return;
        }

        //是否禁止被击行为
        if (m_CharData.m_SkillParam.m_iHurtForbid == 1)
            return;

        if (bPlayBeHitAni)
        {
            BeHitFlash();

            // 受击时30%几率执行受击动作
            if (UnityEngine.Random.Range(0, 10) < 3 && SceneInit.GetInst().BHeroBeHitByToBeAttack() && m_CharData.m_SkillParam.m_iMoveForbid != 1 && m_CharData.m_enumState != Enum_CharState.Dizzy)
            {
                AudioHelper.GetInst().PlayEffect(50, 0,null,-1,1f,0,1f,false);
                m_StateHandler.ToBeAttack(0, fight);
            }

        }

        // 英雄闪躲
        if (m_CharData.m_enumKindType == Enum_KindType.Hero )
        {
            m_StateHandler.HeroAvoid(fight, vecBombPos);
        }

        if (fight != null && fight.m_CharData.m_enumAttackType == Enum_AttackType.Dot && fight.m_CharData.m_uDotNum - 1 > 0 && !ContainsDot(fight))      //持续伤害
        {
            AddAttackDot(fight, value, fight.m_CharData.m_fDotTime, fight.m_CharData.m_uDotNum, false, sBeHitEffect, bBeHitEffectBinding);
        }
    }

    public void UpdateManaShield(float value)
    {
        if (m_BloodProgress != null)
        {
            m_BloodProgress.UpdateManaShield(GetTotalShieldNum(), GetAllBloodNum(), value, m_CharData);
        }
    }

    /// <summary>
    /// 受击时更新血条
    /// </summary>
    protected void BloodUIChange()
    {
        if(m_BloodProgress != null)
        { 
            m_BloodProgress.ChangeBlood(GetCurArmyHpValue(), GetAllBloodNum(), m_CharData.m_fCurHp, m_CharData.m_fMaxHp);
        }
    }

    /// <summary>
    /// 获取当前军队武将的血量
    /// </summary>
    /// <returns></returns>
    public float GetCurArmyHpValue()
    {
        var fCurValue = 0f;

        List<FightBase> lstHero = new List<FightBase>();

        lstHero = m_CharData.m_enumSide == Enum_EntitySide.Mine ? CharacterInMap.m_listHeroFightMine : CharacterInMap.m_listHeroFightEnemy;

        int iCount = lstHero.Count;
         
        for (int i = 0; i < iCount; ++i)
        {  
            if ((lstHero[i].m_CharData.m_iCharID == m_CharData.m_iCharID && lstHero[i].m_bAddHp && lstHero[i].m_bCenter) || lstHero[i]== this) 
            {                                                         
                fCurValue += lstHero[i].m_CharData.m_fCurHp;
            }
        }

        return fCurValue;
    }

    public float GetTotalShieldNum()
    {
        float fCurValue = 0.0f;
        List<FightBase> lstHero = new List<FightBase>();
        lstHero = m_CharData.m_enumSide == Enum_EntitySide.Mine ? CharacterInMap.m_listHeroFightMine : CharacterInMap.m_listHeroFightEnemy;
        int iCount = lstHero.Count;

        for (int i = 0; i < iCount; ++i)
        {
            if ((lstHero[i].m_CharData.m_iCharID == m_CharData.m_iCharID && lstHero[i].m_bCaptain) || lstHero[i] == this)
            {
                fCurValue += lstHero[i].m_CharData.m_SkillParam.m_fAbsorb;
            }
        }

        return fCurValue;
    }

    // 获取总的血量值
    public float GetAllBloodNum()
    {
        return m_CharData.m_fMaxHp * m_CharData.m_uArmyNum;
    }

    /// <summary>
    /// 检查目标技能状态
    /// </summary>
    public void CheckDoFirstSkill()
    {
        m_CharData.m_bReadyToSkill = false;
        m_dicSkillTarget.Clear();
        HideAllBlood();
        m_iCurSkillID = 0;

        if (((m_CharData.m_enumState == Enum_CharState.DoSkill || m_CharData.m_enumState == Enum_CharState.ReadyToSkill) && GetSkillStatus() == 1) ||
            (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Skill01") || m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Cast")))
        {
            f_pSkillData = null;
            bool bShowMessage = false;

            if (m_HeroFightData.m_bShowSkillNote)
            {
                BattleUIManger.GetInst().ShowNote(14, this, ref bShowMessage);
            }

            //调试
            if (bShowMessage)
            {
                print(m_CharData.m_enumState);
                print(GetSkillStatus());
                print(m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Skill01"));
                print(m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Cast"));
                print("--------------------------------");
            }

            m_HeroFightData.m_bShowSkillNote = false;
            return;
        }

        if (m_CharData.m_enumState == Enum_CharState.Dizzy || m_CharData.m_SkillParam.m_iMoveForbid == 1
            || m_CharData.m_enumState == Enum_CharState.Victory
            || m_CharData.m_enumState == Enum_CharState.Dead || m_CharData.m_enumState == Enum_CharState.Corpse)
        {
            f_pSkillData = null;
            return;
        }

        MainController.skillFunction.OfficialDoSkill(this);

        // 检查技能条件是否满足
        bool bShowMessage1 = false;

        //获取武将技能作用目标【目标的集合 m_dicSkillTarget】

        bool bCanSkillUse = FightScene.GetInst().CheckSkillTargetExist(this, ref m_dicSkillTarget, ref m_vPoint, ref bShowMessage1);

#if UNITY_EDITOR
        if(SceneInit.GetInst().BDebugBattleAllSkill())
        {
            bCanSkillUse = true;
        }
#endif



        if (m_CharData.m_fCurHp <= 0f || !bCanSkillUse && !bShowMessage1)
        {
            if (m_CharData.m_enumSubType == Enum_EntitySubType.Official)
            {
                MainController.skillFunction.MoveToScreen(this);
            }

            //锁定状态恢复
            if (m_HeroFightData.bBetray)
                m_HeroFightData.bBetray = false;

            f_pSkillData = null;

            if (m_HeroFightData.m_bShowSkillNote)
            {
                string sMsgId = FightScene.GetInst().GetSkillMsgId(this);
                bool bMessage = false;
                if (sMsgId != "0")
                {
                    BattleUIManger.GetInst().ShowNote(sMsgId);
                }
                else
                {
                    BattleUIManger.GetInst().ShowNote(13, this, ref bMessage);
                }
            }

            m_HeroFightData.m_bShowSkillNote = false;
            return;
        }


        if(m_CharData.m_enumState == Enum_CharState.DoSkill)
        {
            if (!m_HeroFightData.m_bCalcSkillEffectEnd)
            {
                //将其添加到等待技能列表中
                TriggerManager.GetInst().AddWaitSkill(this, m_HeroFightData.m_triggerSkill);
            }

            if (m_CharData.m_enumSubType == Enum_EntitySubType.Official)
            {
                m_Animator.SetInteger("State", 4);
            }
        }

        bool IsShowSkillTip = false;

        //士气减少
        if (m_bMorale && m_bReducePower)
        {
            if (m_CharData.m_iCharID == 1201)
            {
                print("序幕突击队释放技能扣除士气");
                IsShowSkillTip = true;
            }

            float fCurPower = ReducePower();
            //更新所有军队武将的士气
            UpdateArmyMemberPower(fCurPower);
        }

        
        if (m_bShowSkillName)
        {
            CreateCreateFirstSkillNote();

            // 释放技能时镜头聚焦
            if (m_CharData.m_enumSide == 0 && SceneInit.GetInst().BPlayCameraAni() && !isBeTriggered)
            {
                if (IsShowSkillTip)
                {
                    print("序幕突击队释放技能显示图片");
                }

                //播放将领大招声音
                AudioManagerLogic.GetInst().PlayCardFlySound(96);

                //播放技能大招特效
                SkillSort.GetInst().PlaySkill(this);

                //更改动画更新模式
                m_Animator.updateMode = AnimatorUpdateMode.Normal;

                //当前特效缩放
                m_EffectData.PauseInScale();
            }
        }

        m_bShowSkillName = true;

        //释放技能
        m_StateHandler.DoSkill(0);
    }

    /// <summary>
    /// 武将技能释放
    /// </summary>
    /// <param name="bMorale">武将技能是否会消耗士气</param>
    public void DoFirstSkill(bool bMorale = true)
    {
        m_bHaveAni = true;
        if (m_CharData.m_bReadyToSkill)
        {
            f_pSkillData = null;
            bool bShowMessage = false;
            if (m_HeroFightData.m_bShowSkillNote)
            {
                BattleUIManger.GetInst().ShowNote(14, this, ref bShowMessage);
            }
            m_HeroFightData.m_bShowSkillNote = false;
            return;
        }

        m_bMorale = bMorale;
        SkillBaseInfo skillBaseInfo = SkillDataManager.GetInst().GetSkillBaseInfoByCharData(m_CharData);
        Dictionary<int, SkillInfo> skilllist = SkillDataManager.GetInst().GetInstByID(skillBaseInfo.ID);//武将技能对应的各级别对象集合
        float fInvokeTime = 0;
        bool bStop = false;
        bool bShowGrid = false;
        string sEffect = string.Empty;
        for (int i = 1; i <= skilllist.Count; i++)                                                      //获取武将技能吟唱信息
        {
            SkillInfo skillinfolv = skilllist[i];
            fInvokeTime = skillinfolv.m_fInvokeTime;
            sEffect = skillinfolv.m_sInvokeEffect;
            bStop = skillinfolv.m_bInvokeStop;
            bShowGrid = skillinfolv.m_bSkillLine;
        }
        m_bReducePower = true;
        if (fInvokeTime == 0)
        {
            CheckDoFirstSkill();
        }
        else
        {
            if ((m_CharData.m_enumState == Enum_CharState.DoSkill && GetSkillStatus() == 1) ||
                (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Skill01") || m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Cast")))
            {
                bool value = false;
                f_pSkillData = null;
                if (m_HeroFightData.m_bShowSkillNote)
                {
                    BattleUIManger.GetInst().ShowNote(14, this,ref value);
                }

                //调试
                if (value)
                {
                    print(m_CharData.m_enumState);
                    print(GetSkillStatus());
                    print(m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Skill01"));
                    print(m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Cast"));
                    print("--------------------------------");
                }

                m_HeroFightData.m_bShowSkillNote = false;
                return;
            }

            if (m_CharData.m_enumState == Enum_CharState.Dizzy ||
                m_CharData.m_SkillParam.m_iMoveForbid == 1
                 || m_CharData.m_enumState == Enum_CharState.Victory
                 || m_CharData.m_enumState == Enum_CharState.Dead
                 || m_CharData.m_enumState == Enum_CharState.Corpse)
            {
                f_pSkillData = null;
                return;
            }
            HideAllBlood();

            if (m_CharData.m_enumSide == 0 && SceneInit.GetInst().BPlayCameraAni() && !isBeTriggered)
            {
                //播放将领大招声音
                AudioManagerLogic.GetInst().PlayCardFlySound(96);

                //播放大招特效
                SkillSort.GetInst().PlaySkill(this);

                //更改动画更新模式
                m_Animator.updateMode = AnimatorUpdateMode.Normal;

                //当前特效缩放
                m_EffectData.PauseInScale();
            }

            //界面显示的武将技能名称
            CreateCreateFirstSkillNote();

            // 武将吟唱特效
            if (!sEffect.Equals(string.Empty))
            {
                CreateFirstSkillInvokeEffect(sEffect);
            }

            m_bShowSkillName = false;
            m_CharData.m_bReadyToSkill = true;

            Invoke("CheckDoFirstSkill", fInvokeTime);

            //武将吟唱进度条
            if (invokeSkillTime == null)
            {
                invokeSkillTime = UnityEngine.GameObject.Instantiate(SCR_ResourcesLoad.ResourcesLoad<GameObject>("NewRes/Prefabs/UI/BattleUI/PRE_InvokeSkillTime")).GetComponent<SCR_InvokeSkillTime>();
                invokeSkillTime.transform.SetParent(BattleUIManger.GetInst().transform.parent);
                invokeSkillTime.transform.localScale = Vector3.one;
                invokeSkillTime.transform.position = Vector3.one * 999.0f;
                invokeSkillTime.gameObject.SetActive(false);
            }

            //更新吟唱时间
            invokeSkillTime.SetInvokeSkillTime(this, fInvokeTime);

            //是否停止动作
            if (bStop)
            {
                m_CharData.m_enumState = Enum_CharState.ReadyToSkill;
                m_StateHandler._animator.SetInteger("State", 200);           //战斗单位中断攻击动作时，会检查此属性状态 进行真正的中断操作

                if (bShowGrid)
                {
                    m_dicSkillTarget.Clear();

                    //锁定技能目标
                    if (m_dicSkillTarget.Count > 0 && m_dicSkillTarget.ContainsKey(1) && m_dicSkillTarget[1].Count > 0)
                    {
                        m_AttackTarget = m_dicSkillTarget[1][0];
                    }
                    //显示技能指示线
                    m_StateHandler.ShowSkillLine();
                }

                List<FightBase> lstTargetFight = new List<FightBase>();
                Vector3 vecBasePoint = Vector3.zero;
                FightBase fightBaseCenter = null;
                FightScene.GetInst().GetSkillCollimationTarget(lstTargetFight, true, this, false, ref vecBasePoint, ref fightBaseCenter);
                if (lstTargetFight.Count == 1)
                {
                    //添加指向目标特效
                    GameObject goEffect = CSPrefabMgr.f_instance.CreateGameObject("PRE_hongsezhunxing");
                    SetSkillCollimationEffect(lstTargetFight[0], goEffect);
                }


            }

            if (m_bMorale)
            {
                if (m_CharData.m_iCharID == 1201)
                {
                    print("序幕突击队释放技能扣除士气");
                }

                //技能扣除士气
                float fCurPower = ReducePower();
                //更新所有军队武将的士气
                UpdateArmyMemberPower(fCurPower);
                m_bReducePower = false;
            }
        }
    }

    private void CreateFirstSkillInvokeEffect(string sEffectName)
    {
        SpawnPool spawnPool = m_CharData.m_enumSide == Enum_EntitySide.Mine ? PoolHandler.GetInst().herosMinePool : PoolHandler.GetInst().herosEnemyPool;
        Transform tran = spawnPool.Spawn(sEffectName, transform.position, Quaternion.LookRotation(transform.forward));
        tran.SetParent(transform);
        tran.localPosition = Vector3.zero;
        spawnPool.Despawn(tran, 6f);
    }

    void HideAllBlood()
    {
        List<FightBase> listFightBase = Assets.Code.Skill.Data.CSSkillData.GetArmyCenterBySide(Enum_EntitySide.Mine);

        for (int i = 0; i < listFightBase.Count; ++i)
        {
            listFightBase[i].m_BloodProgress.HideBlood();
        }

        List<FightBase> listFightBase1 = Assets.Code.Skill.Data.CSSkillData.GetArmyCenterBySide(Enum_EntitySide.Enemy);
        for (int i = 0; i < listFightBase1.Count; ++i)
        {
            listFightBase1[i].m_BloodProgress.HideBlood();
        }
    }

    /// <summary>
    /// 武将技能后 所有军队武将的更新内容
    /// </summary>
    /// <param name="fPower">更新值</param>
    private void UpdateArmyMemberPower(float fPower)
    {
        List<Assets.Code.Army.CSArmy> lstArmy = Assets.Code.Army.CSArmyMgr.GetArmyByCharID(m_CharData.m_iCharID, m_CharData.m_enumSide);

        int iLength = lstArmy.Count;

        for (int i = 0; i < iLength; ++i)
        {
            if (lstArmy[i].m_center != null)
            {
                int iPeopleCount = lstArmy[i].m_lstHero.Count;


                lstArmy[i].m_center.m_HeroFightData.m_fCurPower = fPower;
                for (int j = 0; j < iPeopleCount; ++j)
                {
                    lstArmy[i].m_lstHero[j].m_HeroFightData.m_fCurPower = fPower;
                }
            }
        }

        SkillButton skillButton = Assets.Code.Army.CSArmyMgr.GetSkillButton(m_CharData.m_iCharID);
        if (skillButton != null)
            skillButton.UpdatePowerUIState(fPower);//更新武将技能按钮状态
    }

    /// <summary>
    /// 创建武将技能
    /// </summary>
    public void CreateFirstSkillEffect()
    {
        Transform trans = m_EffectData.GetSkillEffect();
        //设置武将方向
        if (m_HeroFightData.m_iSkillKind == 0)
        {
            m_Transform.rotation = m_CharData.m_enumSide == Enum_EntitySide.Mine ? Quaternion.Euler(new Vector3(0f, 90f, 0f)) : Quaternion.Euler(new Vector3(0f, -90f, 0f));
            if (null != trans)
            {
                trans.position = m_Transform.position;
            }
        }
        if (m_EffectData.m_SkillEffectInBonePos == (int)PointType.SkillBullet)
        {
            Vector3 BombPos;
            if (m_vecSkillBulletPos != Vector3.zero)
            {
                BombPos = m_vecSkillBulletPos;
            }
            else
            {
                FightBase fightTmp = m_SkillBulletTarget == null ? m_AttackTarget : m_SkillBulletTarget;
                BombPos = fightTmp.transform.position;
            }
            if (null != trans)
            {
                trans.position = BombPos;
            }
        }

        m_HeroFightData.m_bCalcSkillEffectEnd = false;
    }

    /// <summary>
    /// 创建出界面展示的武将的技能名称
    /// </summary>
    public void CreateCreateFirstSkillNote()
    {
        SkillBaseInfo skillBaseInfo = SkillDataManager.GetInst().GetSkillBaseInfoByCharData(m_CharData);
        f_goSkillName = CSUINum.f_instance.ShowUIDamageNum(DamageNumType.eDNT_SkillBuffDaDuan, Color.yellow, skillBaseInfo.DisplayName, SetUIFollowTarget().transform);
        ShowSkillNameBorn();
    }

    /// <summary>
    /// 武将技能消耗士气
    /// </summary>
    /// <returns></returns>
    float ReducePower()
    {
        SkillBaseInfo skillBaseInfo = SkillDataManager.GetInst().GetSkillBaseInfoByCharData(m_CharData);
        int consumMorale = skillBaseInfo.ConsumeMorale;
        m_HeroFightData.m_fCurPower -= consumMorale;
        if (null != firstSkillCallback)
        {
            firstSkillCallback(m_HeroFightData.m_fCurPower);
        }
        return m_HeroFightData.m_fCurPower;
    }
    /// <summary>
    /// 获取武将技能的动作状态
    /// </summary>
    /// <returns></returns>
    public int GetSkillStatus()
    {
        int subState = m_Animator.GetInteger("SubState");
        int State = m_Animator.GetInteger("State");
        if (State == (int)AniIndex.Skill)
        {
            if (subState == 1 || subState == 2)
            {
                return 2;
            }
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// 武将技能特效
    /// </summary>
    /// <param name="bTrigger"></param>
    public void OnDoSkillActionEffect(bool bTrigger = false)
    {
        if (bTrigger)
        {
            //大招特效
            fightScene.DoSkillActionEffect(this, true);
        }
        else
        {
            int subState = GetSkillStatus();
            fightScene.DoSkillActionEffect(this, subState == 2);
        }
    }

    /// <summary>
    /// 计算武将技能造成的效果
    /// </summary>
    /// <param name="bBomb"></param>
    /// <param name="bTrigger"></param>
    /// <param name="bBullet"></param>
    /// <param name="vecBombPos"></param>
    public void OnCalcSkillEffect(ref bool bBomb, bool bTrigger = false, bool bBullet = false, Vector3 vecBombPos = new Vector3())
    {
        HideSkillName();
        m_HeroFightData.m_bCalcSkillEffectEnd = false;

        if (m_AttackTarget != null && m_AttackTarget.m_BaseData.m_enumType != Enum_EntityType.Camp && m_AttackTarget.m_CharData.m_SkillParam.m_iRunForbid == 1)
        {
            m_AttackTarget.m_CharData.m_SkillParam.m_iRunForbid = -1;
        }
        int subState = GetSkillStatus();
        if (bTrigger || subState == 2)
        {
            m_StateInt = 2;
            fightScene.ActivitySkill(this, true, bBullet, vecBombPos);
        }
        else if (subState == 1)
        {
            m_StateInt = 1;
            FightScene.GetInst().ActivitySkill(this, false, bBullet, vecBombPos);
        }else
        {
            bBomb = false;
        }
    }

    /// <summary>
    /// 武将技能施放结束
    /// </summary>
    public void OnSkillEnded()
    {
        DelSkillCollimationEffect();
        
        if (m_CharData.m_fCurHp <= 0)
        {
            return;
        }
        int subState = GetSkillStatus();
        //武将技能
        if (m_CharData.m_enumSubType == Enum_EntitySubType.Official)
        {

            MainController.skillFunction.MoveToScreen(this);
            if (MainController.AIPlayer)
            {
                MainController.sceneCamera.SetCamereFollow(MainController.AIPlayer.transform, false);

            }
        }
        else
        {
            m_StateHandler.ToIdle();
        }
        //技能眩晕
        if (m_CharData.m_SkillParam.m_iMoveForbid == (int)Enum_DizzyStatusType.Forbid && m_CharData.m_fCurHp > 0)
        {
            m_StateHandler.ToDizzy(true, true);
        }

        m_CharData.m_SkillParam.m_bCastSkillForbidForSing = false;
        //触发武将释放技能
        if (subState == 1 && !m_HeroFightData.bBetray)
        {
            TriggerManager.GetInst().HandleDoActivitySkill(this);
        }

        // 处理等待中的技能
        TriggerManager.GetInst().TriggerWaitSkill(this, false, 0.5f);

        m_HeroFightData.bBetray = false;
    }

    public void OnNormalHitBegin()
    {
        //普通攻击
        if (m_BoneInfo.AttackPoint.Count > 1)
        {
            m_uCurAttackPointIndex = UnityEngine.Random.Range(0, m_BoneInfo.AttackPoint.Count);
        }
      
        int subState = m_Animator.GetInteger("SubState");
        m_EffectData.GetAttackEffect(subState);
    }

    //计算普攻对目标造成的伤害
    void CalcNormalHurt(List<FightBase> targets, Enum_BeHitType BeHitType)
    {
        float fNormalForce = 0;
        float fNormalWisdom = 0;
        float iHitHp = 0;
        float fCritical = 0f;

        bool bCanHeavyDamage = false;
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i] == null) 
            {
                continue;
            }

            CharData heroData = targets[i].m_CharData;
            float fNormalHurt = 0;
            //如果是弓兵，伤害可以继续采用上次伤害值
            if (heroData != null && heroData.m_enumSubType == Enum_EntitySubType.Archers)
            {
                if(fNormalWisdom == 0)
                {
                    fNormalHurt = fightScene.NormalHit(this, targets[i], ref bCanHeavyDamage);
                    fNormalWisdom = fNormalHurt;
                }
                else
                {
                    fNormalHurt = fNormalWisdom;
                }
            }
            else if (heroData != null && heroData.m_enumSubType == Enum_EntitySubType.Pikeman)  //如果是枪兵的话
            {
                if (fNormalForce == 0)
                {
                    fNormalHurt = fightScene.NormalHit(this, targets[i], ref bCanHeavyDamage);
                    fNormalForce = fNormalHurt;
                }
                else
                {
                    fNormalHurt = fNormalForce;
                }
            }
            else
            {
                fNormalHurt = fightScene.NormalHit(this, targets[i], ref bCanHeavyDamage);
            }

            fNormalHurt *= Assets.Code.Restraint.CSRestraintMgr.ReturnDamageScale(this, targets[i]);//增加数值克制

            bool bPlayBeHitAni = (m_StateHandler.IsControl) ? true : false;

            FightBase target = targets[i];

            if (target != target.m_army.m_center)
            {
                target = target.m_army.m_center;
            }
            
            //连续攻击已死亡角色时跳过
            if (target.m_CharData.m_fCurHp < 0)             
                continue;                                   

            target.BeHit(fNormalHurt, this, BeHitType, bPlayBeHitAni, bCanHeavyDamage);
            targets[i].CreateBeHitEffect(this);

            if (targets[i].m_BaseData.m_enumType != Enum_EntityType.Camp)
            {
                iHitHp += fNormalHurt;
            }
        }

        //吸血
        float fAbsorb = m_CharData.m_SkillParam.m_fAbsoreHP * iHitHp;
        if (fAbsorb > 0f)
        {
            fightScene.HandleChangeHP(null, this, fAbsorb, true);
        }


        //杀敌增加士气
        if (fCritical > 0f && m_CharData.m_SkillParam.m_fAddMoraleByKillS > 0f)
        {
            fightScene.UpdateMorale(this,fCritical*m_CharData.m_SkillParam.m_fAddMoraleByKillS);
        }
    }

    public virtual void CreateBeHitEffect(FightBase attacker)
    {
        if(m_CharData.m_SkillParam.m_iHurtForbid == 1)
        {
            return;
        }
        Transform createTrans = null;
        string sEffect = SufferEffectNameAndTrans(attacker, ref createTrans);
        if (string.IsNullOrEmpty(sEffect))
        {
            return;
        }
        Transform trans = PoolHandler.GetInst().spawnPool.Spawn(sEffect == string.Empty ? "Explode01" : sEffect, createTrans.position, attacker.m_Transform.localRotation);
        trans.SetParent(m_BoneInfo.BipSpine1);
        trans.localPosition = Vector3.zero;
        PoolHandler.GetInst().spawnPool.Despawn(trans, 1);
    }

    public void OnNormalHit()
    {
        List<FightBase> targets = new List<FightBase>();
        targets.Add(m_AttackTarget);
        CalcNormalHurt(targets, Enum_BeHitType.beNormalHit);
        targets.Clear();
        targets = null;
    }

    public void OnNormalOneHit()
    {
        List<FightBase> targets = new List<FightBase>();
        targets.Add(m_AttackTarget);
        CalcNormalHurt(targets, Enum_BeHitType.beNormalHit);
        targets.Clear();
        targets = null;
    }

    public void OnSmiteHit()
    {
        List<FightBase> targets = new List<FightBase>();
        CharacterInMap.GetCharacterInSector(m_CharData.m_enumSide, this, m_Transform, m_HeroFightData.m_fAttackRad, m_CharData.m_fAttackRange, ref targets, -1);

        CalcNormalHurt(targets, Enum_BeHitType.beSmiteHit);
        targets.Clear();
        targets = null;
    }
    System.Collections.IEnumerator InvokeShowTrail(Transform trans)
    {
        yield return new WaitForEndOfFrame();

        CSPrefabMgr.SetTrailRendererEnable(trans, true);
    }
    Quaternion GetBulletQuaternion(bool bHitSuccess)
    {
        if (bHitSuccess || m_AttackTarget == null)
        {
            return m_StateHandler._transUp == null ? m_Transform.localRotation : m_StateHandler._transUp.rotation;
        }
        else
        {
            int iRandomNum = UnityEngine.Random.Range(0, 2);
            Vector3 vecTargetPos = m_AttackTarget.transform.position + (iRandomNum == 0 ? m_Transform.right : -m_Transform.right) * m_AttackTarget.m_collider.m_fRadius;

            Vector3 vecForWard = (vecTargetPos - m_Transform.position).normalized;
            return Quaternion.LookRotation(vecForWard);
        }
    }
    float CalCharHitRadio(string sExpress, float fHitRatio, float fLevel)
    {
        sExpress = sExpress.Replace("A", ((int)fHitRatio).ToString());
        sExpress = sExpress.Replace("X", fLevel.ToString());
        return Assets.Code.Tool.Arithmetic.CAl(sExpress);
    }
    //空降
    public void AirNorThrow()
    {
        SpawnPool spawnPool = m_CharData.m_enumSide == Enum_EntitySide.Mine ? PoolHandler.GetInst().herosMinePool : PoolHandler.GetInst().herosEnemyPool;
        string sEffect = m_HeroFightData.m_sAttackFly;
        bool bHitSuccess = false;
        bool bCritical = false;
        HitSuccess(ref bHitSuccess, ref bCritical);
        Quaternion qua = Quaternion.LookRotation(Vector3.down);
        Vector3 createPos = m_AttackTarget == null ? transform.position +Vector3.left*20 + Vector3.up*10 : m_AttackTarget.transform.position + Vector3.up*30;
        Transform trans = spawnPool.Spawn(sEffect, createPos, qua);
        if(null != trans && trans.gameObject.GetComponent<CommonBullet>() == null)
        {
            trans.gameObject.AddComponent<CommonBullet>();
        }
        CommonBullet bullet = trans.GetComponent<CommonBullet>();
        StartCoroutine(InvokeShowTrail(trans));
        bullet.SetTarget(this, m_AttackTarget, spawnPool, bullet.RangeTargetHarm, CommonBullet.EnumFlyKind.AirLine, true, bCritical);
    }

    public void ChainLightningThrow()
    {
        SpawnPool spawnPool = m_CharData.m_enumSide == Enum_EntitySide.Mine ? PoolHandler.GetInst().herosMinePool : PoolHandler.GetInst().herosEnemyPool;
        string sEffect = m_HeroFightData.m_sAttackFly;
        bool bHitSuccess = false;
        bool bCritical = false;
        HitSuccess(ref bCritical, ref bHitSuccess);
        Vector3 vCreatePoint = m_BoneInfo.BulletLinePoint == null ? m_BoneInfo.AttackPoint[m_uCurAttackPointIndex].position : m_BoneInfo.BulletLinePoint.position;
        Quaternion qua = Quaternion.LookRotation(Vector3.down);
        Transform trans = spawnPool.Spawn(sEffect, vCreatePoint, qua);
        if (null != trans && trans.gameObject.GetComponent<CommonBullet>() == null)
        {
            trans.gameObject.AddComponent<CommonBullet>();
        }
        CommonBullet bullet = trans.GetComponent<CommonBullet>();
        StartCoroutine(InvokeShowTrail(trans));
        bullet.SetTarget(this, m_AttackTarget, spawnPool, bullet.RangeTargetHarm, CommonBullet.EnumFlyKind.ChainLightning, true, bHitSuccess);
    }

    //超时空射击
    public void SuperSpacetimeShoot()
    {
        SpawnPool spawnPool = m_CharData.m_enumSide == Enum_EntitySide.Mine ? PoolHandler.GetInst().herosMinePool : PoolHandler.GetInst().herosEnemyPool;
        string sEffect = m_HeroFightData.m_sAttackFly;
        bool bHitSuccess = false;
        bool bCritical = false;
        HitSuccess(ref bCritical, ref bHitSuccess);
        Vector3 vCreatePoint = m_BoneInfo.BulletLinePoint == null ? m_BoneInfo.AttackPoint[m_uCurAttackPointIndex].position : m_BoneInfo.BulletLinePoint.position;
        Quaternion qua = Quaternion.LookRotation(Vector3.down);
        Transform trans = spawnPool.Spawn(sEffect, vCreatePoint, qua);
        if (null != trans && trans.gameObject.GetComponent<CommonBullet>() == null)
        {
            trans.gameObject.AddComponent<CommonBullet>();
        }
        CommonBullet bullet = trans.GetComponent<CommonBullet>();
        StartCoroutine(InvokeShowTrail(trans));
        bullet.SetTarget(this, m_AttackTarget, spawnPool, bullet.RangeTargetHarm, CommonBullet.EnumFlyKind.SuperSpacetime, true, bHitSuccess);
    }

    public void NorThrow(FlyEndCallBack CallBack = null, int uIndex = 0)
    {
        SpawnPool spawnPool = m_CharData.m_enumSide == Enum_EntitySide.Mine ? PoolHandler.GetInst().herosMinePool : PoolHandler.GetInst().herosEnemyPool;
        string sEffect = m_HeroFightData.m_sAttackFly;
        string strFlyKind = "直线";
        if (CallBack != null)   // 仅仅处理武将技能，不处理武将的普攻
        {
            Dictionary<int, SkillInfo> skill = SkillDataManager.GetInst().GetInstByID(m_HeroFightData.m_iCurSkillId);

            if (skill[1].m_sSkillBulletName != string.Empty)
            {
                string strBulletPrefab = ConfigData.GetValue("Bullet_Client").GetValue(skill[1].m_sSkillBulletName, "BulletPrefab");
                strFlyKind = ConfigData.GetValue("Bullet_Client").GetValue(skill[1].m_sSkillBulletName, "BulletType");
                //特殊处理：超时空和闪电链使用空子弹
                if (strFlyKind == "超时空" || strFlyKind == "闪电链")
                {
                    strBulletPrefab = "NewRes/Prefabs/Effect/PRE_emptyZD";
                }
                sEffect = strBulletPrefab.Substring(strBulletPrefab.LastIndexOf('/') + 1);
                m_CharData.m_sCurSkillBullet = skill[1].m_sSkillBulletName;
            }
        }

        if (sEffect != string.Empty)
        {
            bool bHitSuccess = false;
            bool bCritical = false;
            HitSuccess(ref bHitSuccess, ref bCritical);
            Quaternion bulletRotation = GetBulletQuaternion(bHitSuccess);

            Vector3 vCreatePoint = m_BoneInfo.BulletLinePoint == null ? m_BoneInfo.AttackPoint[m_uCurAttackPointIndex].position : m_BoneInfo.BulletLinePoint.position;
            if (strFlyKind.Equals("空降"))
            {
                bulletRotation = Quaternion.LookRotation(Vector3.down);
                vCreatePoint = m_AttackTarget == null ? transform.position + Vector3.left * 20 + Vector3.up * 10
                    : m_AttackTarget.transform.position + Vector3.up * 30;
            }

            if(CallBack != null && m_BoneInfo.SkillBulletPoint != null)
            {
                vCreatePoint = m_BoneInfo.SkillBulletPoint.position;
            }

            Transform trans = spawnPool.Spawn(sEffect, vCreatePoint, bulletRotation);
            if (null != trans && trans.gameObject.GetComponent<CommonBullet>() == null)
            {
                trans.gameObject.AddComponent<CommonBullet>();
            }
            CommonBullet bullet = trans.GetComponent<CommonBullet>();

            StartCoroutine(InvokeShowTrail(trans));
            if (CallBack == null)
            {
                //普攻
                bullet.SetTarget(this, m_AttackTarget, spawnPool, bullet.OneTargetHarm, CommonBullet.EnumFlyKind.Line, bHitSuccess, bCritical);
            }else
            {
                //技能
                FightBase fightBase = m_SkillBulletTarget == null ? m_AttackTarget : m_SkillBulletTarget;
                if(strFlyKind == "直线")
                {
                    bullet.SetTarget(this, fightBase, spawnPool, CallBack, CommonBullet.EnumFlyKind.Line, true, false, true, uIndex);
                }else
                    if(strFlyKind == "曲线")
                    {
                        bullet.SetTarget(this, fightBase, spawnPool, CallBack, CommonBullet.EnumFlyKind.Curve, true, false, true, uIndex);
                    }else
                        if(strFlyKind == "空降")
                        {
                            bullet.SetTarget(this, fightBase, spawnPool, CallBack, CommonBullet.EnumFlyKind.AirLine, true, false, true, uIndex);
                        }else
                            if(strFlyKind == "轰炸")
                            {
                                bullet.SetTarget(this, fightBase, spawnPool, CallBack, CommonBullet.EnumFlyKind.ObliqueLine, true, false, true, uIndex);
                            }
                            else
                                if(strFlyKind == "闪电链")
                                {
                                    bullet.SetTarget(this, fightBase, spawnPool, CallBack, CommonBullet.EnumFlyKind.ChainLightning, true, false, true, uIndex);
                                }
                                else
                                    if(strFlyKind == "超时空")
                                    {
                                        bullet.SetTarget(this, fightBase, spawnPool, CallBack, CommonBullet.EnumFlyKind.SuperSpacetime, true, false, true, uIndex);
                                    }

                if (m_StateHandler.m_SkillLine != null)
                {
                    PoolHandler.GetInst().spawnPool.Despawn(m_StateHandler.m_SkillLine.transform, 0.1f);
                    m_StateHandler.m_SkillLine = null;
                    invokeSkillTime.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            BaseNorThrow(null, 0);
        }

     }

    //弓兵射箭：以一定概率偏离射击方向
    public void OnRandomShoot()
    {
        SpawnPool spawnPool = m_CharData.m_enumSide == Enum_EntitySide.Mine ? PoolHandler.GetInst().herosMinePool : PoolHandler.GetInst().herosEnemyPool;
        string sEffect = m_HeroFightData.m_sAttackFly;
        if (sEffect != string.Empty)
        {
            bool bHitSuccess = false;
            bool bCritical = false;
            HitSuccess(ref bHitSuccess, ref bCritical);
            Transform UpTransform = m_StateHandler._transUp == null ? m_Transform : m_StateHandler._transUp;
            Vector3 vecDir;

            float fProbability = UnityEngine.Random.Range(1,11);//1~10的随机数
            float fMidProbability = UnityEngine.Random.Range(0f,1f);//浮点数表示射击角度

            if(fProbability <= 8f)//命中方向以0.8的概率射击
            {
                vecDir = UpTransform.forward;
            }
            else//以0.2的概率在射击方向左右扰乱
            {
                float tangent = Mathf.Tan(15.0f*Mathf.Deg2Rad);
                Vector3 vec1 = (UpTransform.forward + UpTransform.right*tangent).normalized;
                Vector3 vec2 = (UpTransform.forward - UpTransform.right*tangent).normalized;
                vecDir = Vector3.Lerp(vec1,vec2,fMidProbability);
                bHitSuccess = false;//方向不确定直接认为未击中
            }

            Transform trans = spawnPool.Spawn(sEffect, m_BoneInfo.AttackPoint[m_uCurAttackPointIndex].position, Quaternion.LookRotation(vecDir));
            if (null != trans && trans.gameObject.GetComponent<CommonBullet>() == null)
            {
                trans.gameObject.AddComponent<CommonBullet>();
            }
            CommonBullet bullet = trans.GetComponent<CommonBullet>();

            StartCoroutine(InvokeShowTrail(UpTransform));
            bullet.SetTarget(this, null, spawnPool, bullet.OneTargetHarm, CommonBullet.EnumFlyKind.LineTrigger, bHitSuccess, bCritical);
        }
        else
        {
            BaseNorThrow(null, 0);
        }
    }

    public void SpeThrow()
    {
        SpawnPool spawnPool = m_CharData.m_enumSide == Enum_EntitySide.Mine ? PoolHandler.GetInst().herosMinePool : PoolHandler.GetInst().herosEnemyPool;
        string sEffect = m_HeroFightData.m_sAttackFly;
        Transform transCast = null;
        CommonBullet cb = null;
        if (sEffect != string.Empty)
        {
            bool bHitSuccess = false;
            bool bCritical = false;
            HitSuccess(ref bHitSuccess, ref bCritical);
            Quaternion qua = GetBulletQuaternion(bHitSuccess);
            transCast = spawnPool.Spawn(sEffect, m_BoneInfo.AttackPoint[m_uCurAttackPointIndex].position, qua);
            cb = transCast.GetComponent<CommonBullet>();
            StartCoroutine(InvokeShowTrail(transCast));
            if (cb == null)
            {
                cb = transCast.gameObject.AddComponent<CommonBullet>();
            }
            
            cb.SetTarget(this, m_AttackTarget, spawnPool,cb.RangeTargetHarm, CommonBullet.EnumFlyKind.Line, bHitSuccess, bCritical);
        }
    }

    public void OnCurveShoot(FlyEndCallBack CallBack = null)
    {
        SpawnPool spawnPool = m_CharData.m_enumSide == Enum_EntitySide.Mine ? PoolHandler.GetInst().herosMinePool : PoolHandler.GetInst().herosEnemyPool;
        string sEffect = m_HeroFightData.m_sAttackFly;
        if (CallBack != null)   // 仅仅处理武将技能，不处理武将的普攻
        {
            Dictionary<int, SkillInfo> skill = SkillDataManager.GetInst().GetInstByID(m_HeroFightData.m_iCurSkillId);

            if (skill[1].m_sSkillBulletName != string.Empty)
            {
                string strBulletPrefab = ConfigData.GetValue("Bullet_Client").GetValue(skill[1].m_sSkillBulletName, "BulletPrefab");
                string strFlyKind = ConfigData.GetValue("Bullet_Client").GetValue(skill[1].m_sSkillBulletName, "BulletType");
                //特殊处理：超时空和闪电链使用空子弹
                if (strFlyKind == "超时空" || strFlyKind == "闪电链")
                {
                    strBulletPrefab = "NewRes/Prefabs/Effect/PRE_emptyZD";
                }
                sEffect = strBulletPrefab.Substring(strBulletPrefab.LastIndexOf('/') + 1);
                m_CharData.m_sCurSkillBullet = skill[1].m_sSkillBulletName;
            }
        }

        Transform trans = null;
        CommonBullet bullet = null;
        if (sEffect != string.Empty)
        {
            Quaternion bulletRotation = m_StateHandler._transUp == null ? m_Transform.localRotation : m_StateHandler._transUp.rotation;
            trans = spawnPool.Spawn(sEffect, m_BoneInfo.AttackPoint[m_uCurAttackPointIndex].position, bulletRotation);
            bullet = trans.GetComponent<CommonBullet>();
            if (null != trans && trans.gameObject.GetComponent<CommonBullet>() == null)
            {
                trans.gameObject.AddComponent<CommonBullet>();
            }
            StartCoroutine(InvokeShowTrail(trans));
            if (bullet == null)
            {
                bullet = trans.gameObject.AddComponent<CommonBullet>();
            }
            bool bHitSuccess = false;
            bool bCritical = false;
            HitSuccess(ref bHitSuccess, ref bCritical);
            if (CallBack == null)
            {
                bullet.SetTarget(this, m_AttackTarget, spawnPool, bullet.RangeTargetHarm, CommonBullet.EnumFlyKind.Curve, bHitSuccess, bCritical);
            }
            else
            {
                bullet.SetTarget(this, m_AttackTarget, spawnPool, CallBack, CommonBullet.EnumFlyKind.CurveTrigger);
            }
        }
    }

    // 改变士气
    public void ChangePower(float value)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (m_army.m_center != this)
        {
            return;
        }
        if (m_CharData.m_SkillParam.m_iAddMoraleForbid != 1 || value <= 0)
        {
            for (int i = 0; i < m_army.m_lstHero.Count; i++)
            {
                if (m_army.m_lstHero[i] != null)
                {
                    m_army.m_lstHero[i].m_HeroFightData.m_fCurPower = Mathf.Min(m_army.m_lstHero[i].m_HeroFightData.m_fCurPower + value, m_army.m_lstHero[i].m_HeroFightData.m_fMaxPower);
                }
            }

            m_BloodProgress.ChangePower(m_HeroFightData.m_fCurPower, value);
        }

        //士气满时释放技能
        if (m_HeroFightData.m_fCurPower >= m_HeroFightData.m_fMaxPower)
        {
            if ((m_CharData.m_enumSide == Enum_EntitySide.Enemy && PlayerPrefs.GetInt("EnemySkill") != 1) || (SceneBase.m_bIsChangeBattle == false) && (m_CharData.m_enumSide == Enum_EntitySide.Mine) && MainController.bIsAutoFighting && !ReminderPanel.IsActive && CSArmyMgr.CanDoSkill(this))
            {
                FightBase fightBase = CSSkillData.GetFromArmy(m_CharData.m_iCharID, m_CharData.m_enumSide);
                if (fightBase == null)
                {
                    return;
                }
                if (fightBase.m_bNoSkillSoldier)
                {
                    return;
                }
                FightBase tempFightBase = fightBase;
                if (fightBase.m_pSkillBtttonGuideMgr.m_bIsCanReleaseSkill == false || fightBase.m_pSkillBtttonGuideMgr.m_bIsBeForbidSkill == true)
                {
                    return;
                }
                tempFightBase.InitSkillData();
            }
        }
    }

    public void ChangePower(float value, bool bAddZhaoYunPower)
    {
        ChangePower(value);


        // 增加赵云的被动技能
        if (bAddZhaoYunPower)
        {
            StartCoroutine(ZhaoYunAddPower());
        }
    }
    System.Collections.IEnumerator ZhaoYunAddPower()
    {
        yield return new WaitForSeconds(0.4f);
        AddPowerManger.ZhaoYunHeroAddPower();
    }

    public void DestroyObj()
    {
        m_Transform.position = m_CharData.m_enumSide == Enum_EntitySide.Mine ? Vector3.left * 999.0f : Vector3.right * 999.0f;
        gameObject.SetActive(false);
    }

    public void CreateQuietUIEffect()
    {
        if (uiEffectParent == null)
        {
            return;
        }
        if (offBeQuietUIEffect != null)
        {
            offBeQuietUIEffect.SetActive(true);
        }
        else
        {
            GameObject ui = PoolHandler.GetInst().GetOffestBeQuietUIEffect();
            Transform tran = ui.transform;
            tran.SetParent(uiEffectParent);
            tran.localPosition = Vector3.zero;
            tran.localScale = Vector3.one;
            tran.localRotation = Quaternion.identity;
            offBeQuietUIEffect = ui;
        }
    }

    public void DesQuietUIEffect()
    {
        if (offBeQuietUIEffect)
        {
            offBeQuietUIEffect.SetActive(false);
        }
    }


    /// <summary>
    /// 设置武将技能等级
    /// </summary>
    /// <param name="heroInfo"></param>
    private void SetHeroSkillLevel(HeroInfo heroInfo)
    {
        m_HeroFightData.m_SkillID_Level = new Dictionary<int, int>();

        m_HeroFightData.m_iMainSkillId = heroInfo.iMainSkillID;
        m_HeroFightData.m_SkillID_Level.Add(heroInfo.iMainSkillID, (SceneBase.m_bBattleShow || SceneBase.ms_bChangeHero) ? 1 : heroInfo.Skills[1]);
        for (int i = 0; i < 4; ++i)
        {
            int uPos = i + 2;
            int uSkillLevel = heroInfo.Skills.ContainsKey(uPos) ? heroInfo.Skills[uPos] : 1;
            if (!m_HeroFightData.m_SkillID_Level.ContainsKey(heroInfo.SkillIds[i]))
            {
                m_HeroFightData.m_SkillID_Level.Add(heroInfo.SkillIds[i], uSkillLevel);
            }
        }
    }

    public virtual Transform SetUIFollowTarget()
    {
        Transform UI_parent = null;
        UI_parent = m_Transform.Find("blood");
        if (null == UI_parent)
        {
            UI_parent = BaseSetUIFollowTarget();
        }
        return UI_parent;
    }

    //当选中要释放技能的武将时，显示满足释放技能条件的技能目标位置
    public void OnShowSkillRange(bool bTrigger = false)
    {
        int subState = GetSkillStatus();

        if (bTrigger || subState == 2)
        {
            lstSkillShowObj = fightScene.ShowSkillRange(m_lstSkillTarget, this, true);
            return;
        }
        else
        {
            if (subState == 1)
            {
                lstSkillShowObj = FightScene.GetInst().ShowSkillRange(m_lstSkillTarget, this, false);
            }
        }

        for (int i = 0; i < m_lstSkillTarget.Count; i++)
        {
            m_lstSkillTarget[i].AddSkillTargetMatNum();
        }

    }
    //销毁用于显示满足释放技能条件的技能目标位置
    public void DelSkillRange()
    {
        for (int i = 0; i < lstSkillShowObj.Count; i++)
        {
            Destroy(lstSkillShowObj[i]);
        }

        for (int i = 0; i < m_lstSkillTarget.Count; i++)
        {
            m_lstSkillTarget[i].DelSkillTargetMatNum();
        }
        m_lstSkillTarget.Clear();
    }

    //初始化技能数据
    public void InitSkillData()
    {
        if (m_pSkillData != null)
        {
            return;
        }

        SCR_GuideTextBubbles.CloseAllBubbles();
        if (SceneButton.f_instance.m_BubbleAni != null)
        {
            SceneButton.f_instance.m_BubbleAni.gameObject.SetActive(false);
        }

        List<FightBase> lstTargetFight = new List<FightBase>();
        bool bIsSelf = false;
        Vector3 vecBasePoint = Vector3.zero;
        FightBase fightBaseCenter = null;
        FightScene.GetInst().GetAllSkillTarget(lstTargetFight, true, this, false, ref bIsSelf, ref vecBasePoint, ref fightBaseCenter);
        if (lstTargetFight.Count >= 1 || bIsSelf)
        {
            FightBase m_FightBase = null;
            m_pSkillData = new CSSkillData();

            if (lstTargetFight.Count == 1 && lstTargetFight[0] != this)
            {
                FightBase firstTarget = lstTargetFight[0] as FightBase;
                m_pSkillData.m_pFirstTargetFightBase = firstTarget;
                m_FightBase = firstTarget;
            }
            else
            {
                m_FightBase = m_AttackTarget;
            }

            if (m_CharData.m_enumSubType != Enum_EntitySubType.Official)
            {
                SetPlaySkill(null, new DoSkillCallBack(DoSkill), vecBasePoint, m_FightBase);
            }else   //武将技能的作用目标特殊计算
            {
                if(vecBasePoint != Vector3.zero)
                {
                    m_vecSkillBulletPos = vecBasePoint;
                }
                if(fightBaseCenter != null)
                {
                    m_SkillBulletTarget = fightBaseCenter;
                }
                DoSkill();
            }
        }
        else
        {
            if (m_HeroFightData.m_bShowSkillNote)
            {
                bool value = false;
                string sMsgId = FightScene.GetInst().GetSkillMsgId(this);
                if (sMsgId != "0")
                {
                    BattleUIManger.GetInst().ShowNote(sMsgId);
                }
                else
                {
                    BattleUIManger.GetInst().ShowNote(13, this,ref value);
                }
            }
            m_HeroFightData.m_bShowSkillNote = false;
            m_pSkillData = null;
        }
    }
    /// <summary>
    /// 执行武将技能
    /// </summary>
    public void DoSkill()
    {
        DoFirstSkill();
    }

    public void SetSkillCollimationEffect(FightBase fightBase, GameObject objEffect)
    {
        DelSkillCollimationEffect();
        m_SkillCollimationEffect = objEffect;
        if (objEffect != null)
        {
            objEffect.transform.SetParent(fightBase.transform);
            objEffect.transform.localPosition = Vector3.zero;
            objEffect.transform.localScale = Vector3.one;
            objEffect.transform.localEulerAngles = Vector3.zero;
        }
    }
    public void DelSkillCollimationEffect()
    {
        if (m_SkillCollimationEffect != null)
        {
            Destroy(m_SkillCollimationEffect);
            m_SkillCollimationEffect = null;
        }
    }
    

    // 检查技能是否可以释放
    void CheckTrggerSkill()
    {
        m_bHaveAni = true;

        m_CharData.m_bReadyToSkill = false;
        if (m_Hero != null)
        {
            CharData heroData = m_Hero.m_CharData;

            if (heroData == null || heroData.m_enumState == Enum_CharState.Dead || heroData.m_enumState == Enum_CharState.Corpse)
            {
                return;
            }

            if (!FightScene.GetInst().CheckStatus(heroData, m_Hero, false) && m_Hero.m_PropertyNote != null)                          //技能中断
            {
                //显示被中断的技能名称
                f_goSkillName = CSUINum.f_instance.ShowUIDamageNum(DamageNumType.eDNT_SkillBuffDaDuan,
                    new Color(48 / 255f, 170 / 255f, 1f, 1),
                    m_skillBaseInfo.DisplayName,
                    m_Hero.SetUIFollowTarget().transform);
                ShowSkillNameBorn();
                return;
            }

            Dictionary<int, SkillInfo> skilllist = SkillDataManager.GetInst().GetInstByID(m_skillBaseInfo.ID);   //获取该技能对象级别1属性
            m_Hero.m_HeroFightData.m_iCurSkillId = (int)m_skillBaseInfo.ID;

            SkillInfo skillinfo = skilllist[1];
            if (heroData.m_enumSubType == Enum_EntitySubType.Official)
            {
                MainController.skillFunction.OfficialDoSkill(m_Hero);
                if (skillinfo.ActionID <= 0)
                {
                    StartCoroutine(OfficialMoveToScreen(m_Hero));
                }
            }
            m_Hero.m_HeroFightData.m_triggerSkill = m_skillBaseInfo;

            m_Hero.m_HeroFightData.m_bCalcSkillEffectEnd = false;

            if (skillinfo.ActionID > 0)
            {
                List<FightBase> lstTargetFight = new List<FightBase>();
                Vector3 vecBasePoint = Vector3.zero;
                FightBase fightBaseCenter = null;
                FightScene.GetInst().GetSkillCollimationTarget(lstTargetFight, false, m_Hero, true, ref vecBasePoint, ref fightBaseCenter);
                if (lstTargetFight.Count == 1)
                {
                    //添加指向目标特效
                    GameObject goEffect = CSPrefabMgr.f_instance.CreateGameObject("PRE_hongsezhunxing");
                    m_Hero.SetSkillCollimationEffect(lstTargetFight[0], goEffect);
                }
                m_Hero.m_StateHandler.DoSkill(skillinfo.ActionID);
            }
            else
            {
                m_bHaveAni = false;
                m_Hero.OnDoSkillActionEffect(true);
                StartCoroutine(IECalcSkillEffect(m_Hero, skillinfo.m_iDelayTime));
            }

            if (m_bShowSkillName)
            {
                if (!m_skillBaseInfo.bFetter)
                {
                    if (m_skillBaseInfo.ID != SceneInit.m_BattleSkillID)                   //不是牵制状态的才显示名称
                    {
                        if (m_Hero.m_PropertyNote != null)
                        {
                            f_goSkillName = CSUINum.f_instance.ShowUIDamageNum(DamageNumType.eDNT_SkillBuffDaDuan,
                                new Color(48 / 255f, 170 / 255f, 1f, 1),
                               m_skillBaseInfo.DisplayName,
                               m_Hero.SetUIFollowTarget().transform);
                            ShowSkillNameBorn();
                        }
                    }
                }
            }

            m_bShowSkillName = true;
            AudioHelper.GetInst().PlayEffect(39, 1f);
        }            
    }
    /// <summary>
    /// 被动技能释放
    /// </summary>
    /// <param name="Hero">战斗对象</param>
    /// <param name="skillBaseInfo">技能对象</param>
    public void DoTriggerSkill(FightBase Hero, SkillBaseInfo skillBaseInfo)
    {
        if (Hero.m_CharData.m_bReadyToSkill)
        {
            Hero.f_pSkillData = null;
            return;
        }

        m_Hero = Hero;
        m_skillBaseInfo = skillBaseInfo;
        if (m_skillBaseInfo.DisplayName == "击杀")
        {
            Debug.Log("m_skillBaseInfo.DisplayName");
        }
        Dictionary<int, SkillInfo> skilllist = SkillDataManager.GetInst().GetInstByID(skillBaseInfo.ID);
        float fInvokeTime = 0;
        for (int i = 1; i <= skilllist.Count; i++)
        {
            SkillInfo skillinfolv = skilllist[i];
            fInvokeTime = skillinfolv.m_fInvokeTime;
        }

        if (fInvokeTime == 0)
        {
            CheckTrggerSkill();
        }
        else
        {
            if (m_Hero != null)
            {
                CharData heroData = m_Hero.m_CharData;

                if (heroData == null || heroData.m_enumState == Enum_CharState.Dead || heroData.m_enumState == Enum_CharState.Corpse)
                {
                    return;
                }

                if (!FightScene.GetInst().CheckStatus(heroData, m_Hero, false))
                {
                    f_goSkillName = CSUINum.f_instance.ShowUIDamageNum(DamageNumType.eDNT_SkillBuffDaDuan,          //被中断时显示技能名称
                        new Color(48 / 255f, 170 / 255f, 1f, 1),
                        m_skillBaseInfo.DisplayName,
                        m_Hero.SetUIFollowTarget().transform);
                    ShowSkillNameBorn();
                    return;
                }

            }
            if (!m_skillBaseInfo.bFetter)
            {
                if (m_skillBaseInfo.ID != SceneInit.m_BattleSkillID)                   //不是牵制状态的才显示名称
                {
                    f_goSkillName = CSUINum.f_instance.ShowUIDamageNum(DamageNumType.eDNT_SkillBuffDaDuan,
                        new Color(48 / 255f, 170 / 255f, 1f, 1),
                        m_skillBaseInfo.DisplayName,
                        m_Hero.SetUIFollowTarget().transform);
                    ShowSkillNameBorn();
                }
            }

            m_Hero.m_CharData.m_bReadyToSkill = true;
            m_bShowSkillName = false;
            Invoke("CheckTrggerSkill", fInvokeTime);
        }
    }
    IEnumerator IECalcSkillEffect(FightBase fight, float iDelayTime)
    {
        yield return new WaitForSeconds(iDelayTime);

        bool bBomb = true;
        fight.OnCalcSkillEffect(ref bBomb, true);
    }
    IEnumerator OfficialMoveToScreen(FightBase fight)
    {
        yield return new WaitForSeconds(0.6f);//让镜头等外部显示后再移动
        if (fight.GetSkillStatus() != 1)
        {
            MainController.skillFunction.MoveToScreen(fight);
        }
    }
    //显示技能名称的生成动画
    public void ShowSkillNameBorn()
    {
        m_bIsEndSkillShow = false;
        m_fSkillTime = Time.time;
        Animation ani = f_goSkillName.transform.GetChild(0).GetComponent<Animation>();
        ani.Stop();
        ani.Play("ANI_SkillBuffDaDuan01");
    }

    //显示技能名称的自动回收动画
    public void HideSkillName()
    {
        m_bIsEndSkillShow = true;
        if (f_goSkillName == null)
        {
            return;
        }

        if (!f_goSkillName.activeSelf)
        {
            return;
        }

        //技能名称至少显示1.9秒后回收
        float fTime = Time.time - m_fSkillTime;
        fTime = fTime > 1.9f ? 0f : 1.9f - fTime;
        SCR_GameObjectPool.f_pUIDamageNumPool.ReturnGo(f_goSkillName, fTime);
        f_goSkillName = null;
    }

    //此函数在FightScene中有引用
    public void ShowSkillBeBreakEffect()
    {
        if (f_goSkillName == null)
        {
            return;
        }
        if (m_bIsEndSkillShow || m_bHaveAni == false)
        {
            return;
        }
        Animation ani = f_goSkillName.transform.GetChild(0).GetComponent<Animation>();
        if (ani.IsPlaying("ANI_SkillBuffDaDuan02"))       //如果该动画在播放，则不再重复回收
        {
            return;
        }
        ani.Stop();
        ani.Play("ANI_SkillBuffDaDuan02");      //技能中断之后播放动画，然后进行回收操作

        SCR_GameObjectPool.f_pUIDamageNumPool.ReturnGo(f_goSkillName, 1f);
        f_goSkillName = null;
    }

    /// <summary>
    /// 检查是否持续伤害中
    /// </summary>
    /// <param name="fight"></param>
    /// <returns></returns>
    public bool ContainsDot(FightBase fight)
    {
        for (int i = 0, max = m_lstAttackDot.Count; i < max; ++i)
        {
            if (m_lstAttackDot[i].f_AttackFight == fight)
            {
                return true;
            }
        }
        return false;
    }

    public void InitHeadUI()
    {
        SetHeadUI();                  
    }

    //设置头顶UI
    void SetHeadUI()
    {
        GameObject obj = new GameObject("HeadUI");
        m_HeadUIParent = obj.transform;
        m_HeadUIParent.SetParent(MainController.f_instance.HeadUIParent.transform);
        m_HeadUIParent.localScale = Vector3.one;
        m_HeadUIParent.localRotation = Quaternion.identity;
        UIFollowTarget UITarget = obj.AddComponent<UIFollowTarget>();
        UITarget.gameCamera = SceneCamera.ms_instance.m_sceneCamera;
        UITarget.uiCamera = MainController.f_instance.UI_CanvasCamera;
        UITarget.target = SetUIFollowTarget();                               //设置跟随目标
        if (UITarget.target == null)
        {
            Debug.LogError(m_Transform.name + "Error");
        }
        UITarget.disableIfInvisible = false;                           //不可见时是否禁用
    }

    void SetSign()
    {
        //设置阵营颜色标志
        if (m_BoneInfo == null)
        {
            return;
        }

        if (m_BoneInfo._Sign == null)
        {
            return;
        }        

        if (m_CharData.m_enum_CampType == Enum_CampType.America)
        {
            if (m_CharData.m_enumSide == Enum_EntitySide.Mine)
            {
                SetSign("MAT_TankBiaozhiM_blue");
            }
            else
            {
                SetSign("MAT_TankBiaozhiM_red");
            }
        }
        else
        {
            if (m_CharData.m_enumSide == Enum_EntitySide.Mine)
            {
                SetSign("MAT_TankBiaozhiD_blue");
            }
            else
            {
                SetSign("MAT_TankBiaozhiD_red");
            }
        }
    }

    void SetSign(string sName)
    {
        string gameObjpath = CSObjectPathData.GetObjectPath(sName);
        Material ma = SCR_ResourcesLoad.ResourcesLoad<Material>(gameObjpath);
        m_BoneInfo._Sign.material = Instantiate(ma) as Material;
    }

    /// <summary>
    /// 实例化战斗单位的血量对象，以及头顶的状态显示
    /// </summary>
    public void InitBloodAndBuff()
    {
        m_BloodProgress = gameObject.GetComponent<BloodProgress>() == null ? gameObject.AddComponent<BloodProgress>() : gameObject.GetComponent<BloodProgress>();
        m_BuffInfo = m_BloodProgress._bloodObject.GetComponent<BufferInfo>();
        m_PropertyNote = gameObject.GetComponent<PropertyNote>() == null ? gameObject.AddComponent<PropertyNote>() : gameObject.GetComponent<PropertyNote>();
        m_PropertyNote.FightSelf = this;

        m_uCreateSoldierID = -1;
    }

    /// <summary>
    /// 判断命中成功或者暴击
    /// </summary>
    protected void HitSuccess(ref bool bHitSuccess, ref bool bCritical)
    {
        float fHitRatio = m_CharData.m_fHitRate < 0 ? 0 : m_CharData.m_fHitRate;
        float fNormalHit = CalCharHitRadio(dicCharHitRatioCfg.GetValue("Math"), fHitRatio, FightScene.GetInst().GetParamByLevel(m_CharData.m_iLevel));
        float fDestroyHit = UnityEngine.Random.Range(1, 101);

        bHitSuccess = (fDestroyHit < fNormalHit);

        //命中超出100的部分为暴击几率
        float eepWidth = fNormalHit - 100;
        fDestroyHit = UnityEngine.Random.Range(1, 101);
        bCritical = fDestroyHit < eepWidth;


        //攻击同阵营目标时必定命中
        if (m_CharData != null && m_AttackTarget != null && m_AttackTarget.m_CharData != null && m_CharData.m_enumSide == m_AttackTarget.m_CharData.m_enumSide)
        {
            bHitSuccess = true;
        }
    }

    /// <summary>
    /// 默认子弹的普通攻击
    /// </summary>
    public void BaseNorThrow(FlyEndCallBack CallBack = null, int uIndex = 0)
    {
        Quaternion bulletRotation = m_StateHandler._transUp == null ? m_Transform.localRotation : m_StateHandler._transUp.rotation;
        Transform trans = PoolHandler.GetInst().bulletsPool.Spawn("Bullet", m_BoneInfo.AttackPoint[m_uCurAttackPointIndex].position, bulletRotation);
        CommonBullet bullet = trans.GetComponent<CommonBullet>();
        bool bHitSuccess = false;
        bool bCritical = false;
        HitSuccess(ref bHitSuccess, ref bCritical);
        if (CallBack == null)
        {
            //普攻
            bullet.SetTarget(this, m_AttackTarget, PoolHandler.GetInst().bulletsPool, bullet.OneTargetHarm, CommonBullet.EnumFlyKind.Line, bHitSuccess, bCritical);
        }
        else
        {
            bullet.SetTarget(this, m_AttackTarget, PoolHandler.GetInst().bulletsPool, CallBack, CommonBullet.EnumFlyKind.Line, bHitSuccess, bCritical);
        }
    }

    //待机
    public void OnMagazineEnd()
    {
        m_StateHandler.ToIdle();
    }

    public void OnBeHitEnded()
    {
        if (m_CharData.m_enumState == Enum_CharState.DoSkill || m_CharData.m_enumState == Enum_CharState.ReadyToSkill || m_CharData.m_enumState == Enum_CharState.Dead)
        {
            return;
        }
        m_StateHandler.ToIdle();
    }

    public void OnNormalHitEnd()
    {
        DestroyChainLightning();
        if (m_CharData.m_enumState == Enum_CharState.DoSkill || m_CharData.m_enumState == Enum_CharState.ReadyToSkill)
        {
            return;
        }
        if (m_CharData.m_uAttackNum > 1 && m_StateHandler.m_uCurAttackNum == 0)
        {
            m_StateHandler.ToMagazine();
        }
        else if (m_AttackTarget != null && m_CharData.m_uAttackNum > 1 && m_StateHandler.m_uCurAttackNum > 0)
        {
            m_StateHandler.m_fCurWaitCD = 0f;
            if (m_AttackTarget.m_CharData.m_fCurHp > 0)
            {
                m_StateHandler.ToAttack();
            }
            else
            {
                m_StateHandler.ToIdle();
            }
        }
        else
        {
            m_StateHandler.ToIdle();
        }
        SetTarget(false, true);

        if (m_CharData.m_enumAttackType == Enum_AttackType.Resume)
        {
            m_AttackTarget = null;
        }
    }

    /// <summary>
    /// 改变血量并更新战斗单元的状态
    /// </summary>
    /// <param name="attackFight">发起者武将对象</param>
    /// <param name="value">血量变化值</param>
    /// <param name="beAttack">是否受击状态</param>
    /// <param name="bSkillF">是否技能伤害</param>
    /// <param name="skillType">技能类型</param>
    /// <param name="iCode">伤害数字显示代码</param>
    /// <returns>是否死亡或战斗结束</returns>
    public bool ChangeHp(FightBase attackFight, float value, bool beAttack = true, bool bSkillF = false, SkillEnum.SkillType skillType = SkillEnum.SkillType.Scene, int iCode = -1,bool bChanged=false,bool bCritical=false,SkillInfo skillInfo = null)
    {
        if (attackFight != null)
        {
            CharacterInMap.SetSummaryData(attackFight, value, this);
        }

        if (m_PropertyNote != null && MainController.bShowDamageNum)    //设置伤害数值显示
        {
            if (MainController.bShowAllHeadUIText)
            {
                m_PropertyNote.ChangePropertyNote(SkillEnum.Property.HP, value, bSkillF, iCode, false, bCritical);
            }
            else
            {
                if (beAttack && attackFight != null && attackFight.m_CharData.m_enumType == Enum_EntityType.Hero && attackFight.m_StateHandler.IsControl)
                {
                    m_PropertyNote.ChangePropertyNote(SkillEnum.Property.HP, value, bSkillF, iCode, false, bCritical);
                }
                else if (!beAttack || bSkillF)
                {
                    m_PropertyNote.ChangePropertyNote(SkillEnum.Property.HP, value, bSkillF, iCode, false, bCritical);
                }
                else
                {
                    if (PlayerPrefs.GetInt("ShowHurtNum") == 1)
                    {
                        m_PropertyNote.ChangePropertyNote(SkillEnum.Property.HP, value, bSkillF, iCode, false, bCritical);
                    }
                }
            }
        }

        float fRealValue = Mathf.Min(m_CharData.m_fCurHp, Mathf.Abs(value));
        fRealValue = Mathf.Max(fRealValue, 0);
        if (!bChanged)
        {
            m_CharData.CalcCurHP(this, value);
        }

        if (m_CharData.m_enumSide == Enum_EntitySide.Enemy)
        {
            if (SceneInit.GetInst()._sceneBase.m_bWinBySoldier)
            {
                if (m_CharData.m_iCharID == SceneInit.GetInst()._sceneBase.m_uWinBySoldierID)
                {
                    if (m_CharData.m_fCurHp / m_CharData.m_fMaxHp * 100 < SceneInit.GetInst()._sceneBase.m_fWinBySoldierHp)
                    {
                        SceneInit.GetInst()._sceneBase.GameVictory();
                        return true;
                    }
                }
            }
        }
        if (m_CharData.m_enumType == Enum_EntityType.Hero)
        {
            CharacterInMap.SetTempVal(m_CharData.m_enumSide, m_CharData.m_iCharID, m_CharData.m_fCurHp);

            if(value < 0)
            {
                AddPowerManger.HeroReduceHpAddPower(m_CharData.m_enumSide, fRealValue, m_CharData.m_fMaxHp, m_CharData.m_uAllRefreshHeroNum / m_CharData.m_uRefreshHeroNum * m_CharData.m_uArmyNum, bSkillF, skillInfo);
            }else
            {
                UpdateManaShield(m_CharData.m_SkillParam.m_fAbsorb);
            }
        }
        //更新血量对象
        BloodUIChange();
        Enum_EntitySide entitySide = m_CharData.m_enumSide;

        TriggerManager.GetInst().HandleReduceBlood(m_CharData.m_iCharID, m_CharData.m_fCurHp, m_CharData.m_fMaxHp, entitySide, m_CharData.m_enumType);

        if (m_CharData.m_uRefreshHeroNum / m_CharData.m_uArmyNum == 1 || m_bSingleSoldier)
        {
            if (m_CharData.m_fCurHp <= 0)
            {                

                FightScene.GetInst().HandleDie(attackFight, this);

                m_AttackTarget = null;               //将目标置为空

                if (bSkillF)
                {
                    m_StateHandler.OnDead(attackFight, skillInfo);     //执行死亡阶段
                }
                else
                {
                    m_StateHandler.OnDead(attackFight);
                }
                AddPowerManger.HeroDieAddPower(attackFight,this);

                BloodUIChange();

                return true;
            }
            else
            {
                if (bSkillF && skillType == SkillEnum.SkillType.Hurt && m_CharData.m_enumState != Enum_CharState.Born && SceneInit.GetInst().BSkillHitToRepulse())
                {
                    BeHitFlash();
                }
            }
        }
        else
        {
            int areArmyOffline = CSArmyMgr.LossHpUpdateArmyState(this);
            if (areArmyOffline == 0)
            {
                return false;
            }

            int iHeroNum = CSArmyMgr.GetInArmyHeroNum(m_army);
            List<FightBase> listHero = CSArmyMgr.GetHeroDieList(m_army, iHeroNum, areArmyOffline);
            int iCount = listHero.Count;

            for (int i = 0; i < iCount; ++i)
            {
                FightScene.GetInst().HandleDie(attackFight, listHero[i]);

                if (listHero[i] == null)
                {
                    continue;
                }
                listHero[i].m_AttackTarget = null;
                if (bSkillF)
                {
                    listHero[i].m_StateHandler.OnDead(attackFight, skillInfo);
                }
                else
                {
                    listHero[i].m_StateHandler.OnDead(attackFight);
                }

                BloodUIChange();
            }
            if (iHeroNum > areArmyOffline)
            {
                return false;
            }else
            {
                AddPowerManger.HeroDieAddPower(attackFight, this);
                BloodUIChange();
                return true; 
            }
        }
        return false;
    }

    public void SetPlaySkill(FightBase fightBase, DoSkillCallBack OnSkillCallBack, Vector3 vecPos, FightBase fight)
    {
        if (vecPos != Vector3.zero)
        {
            m_vecSkillBulletPos = vecPos;
        }

        if (fight != null)
        {
            m_SkillBulletTarget = fight;
        }

        if (fightBase == null)
        {
            OnSkillCallBack();
        }
        else
        {
            m_AttackTarget = fightBase;
            m_OnSkillCallBack = OnSkillCallBack;
            m_CharData.m_enumState = Enum_CharState.RotateToSkillTarget;
        }
    }
    
    //执行武将技能回调
    public void PlaySkill()
    {
        m_OnSkillCallBack();
    }

    //技能释放完毕后回到待机
    public void SkillEndToIdle()
    {
        SetTarget(false, true);
        m_StateHandler.ToIdle();
    }

    //角色死亡处理
    public void OnDeadBegin(bool bEnable)
    {
        DestroyChainLightning();

        SwiftShadow[] SwiftShadows = gameObject.GetComponentsInChildren<SwiftShadow>(true);
        for (int i = 0; i < SwiftShadows.Length; ++i)
        {
            if (SwiftShadows[i] != null)
            {
                SwiftShadows[i].gameObject.SetActive(bEnable);
            }
        }
    }

    /// <summary>
    /// 闪电链清理
    /// </summary>
    public void DestroyChainLightning()
    {
        //清理主线
        if (m_goChainLightning != null)
        {
            UnityEngine.Object.Destroy(m_goChainLightning);
            m_goChainLightning = null;
        }
        //清理新增分支
        if (m_lstChainLightningBranch.Count > 0)
        {
            for (int i = m_lstChainLightningBranch.Count - 1; i >= 0; i--)
            {
                if (m_lstChainLightningBranch[i] == null) continue;
                UVChainLightning chainScript = m_lstChainLightningBranch[i].GetComponent<UVChainLightning>();
                if (chainScript == null) continue;
                UnityEngine.Object.Destroy(m_lstChainLightningBranch[i]);
            }
            m_lstChainLightningBranch.Clear();
        }
    }
    //死亡表现完成之后，变尸体
    public void OnDeadEnded()
    {
        //延迟5秒变为尸体
        if (m_CharData.m_enumKindType == Enum_KindType.Hero)
           Invoke("SetCorpse", 5.0f);
        else
            m_CharData.m_enumState = Enum_CharState.Corpse;
    }

    // 取消延迟变尸体
    public void CancelInvokeCorpse()
    {
        if (IsInvoking("SetCorpse"))
        {
            CancelInvoke("SetCorpse");
        }
    }

    //变为尸体
    void SetCorpse()
    {
        m_CharData.m_enumState = Enum_CharState.Corpse;
    }

    public FightBase GetTargetCharacter(List<FightBase> listObj)
    {
        FightBase fightBase = null;

        float fRange = m_CharData.m_fViewRange;
        CharacterInMap.GetTargetCharacter(this, listObj, m_Transform.position, ref fightBase, ref fRange);
        return fightBase;
    }

    //bSetAttack:设置武将锁敌对象
    public virtual FightBase SetTarget(bool bViewRange, bool bSetAttack = true)
    {
        FightBase fightBase = null;

        #region === 查找目标 ===

        float fRange = bViewRange ? m_CharData.m_fViewRange : m_CharData.m_fAttackRange;

        // 阵型视野范围判定
        float fTarget = m_StateHandler.m_bNeedArray ? m_CharData.m_fArrayViewRange : fRange;

        float fDis = fTarget;
        if (m_CharData.m_enumAttackType == Enum_AttackType.Resume)
        {
            fTarget = 100;
        }

        #endregion

        //非中心单位与中心单位使用共同的目标
        if (this != m_army.m_center)
        {
            fightBase = m_army.m_center.m_AttackTarget;
            fTarget = fightBase != null ? Vector3.Distance(m_StateHandler.m_bUseCenterPos ? m_army.m_center.m_Transform.position : m_Transform.position, fightBase.m_Transform.position) : fTarget;
            m_AttackTarget = fightBase;
            return fightBase;
        }

        CharacterInMap.GetNearestCharacter(this, m_CharData.m_enumSide, m_Transform.position, ref fightBase, ref fTarget);
        if (fTarget < fDis)
        {
            if (bSetAttack)
            {
                m_AttackTarget = fightBase;
            }
            return fightBase;
        }
        return null;
    }

    //获得受击特效名称及受击位置
    public string SufferEffectNameAndTrans(FightBase attacker, ref Transform trans)
    {
        trans = GetSufferTrans(attacker);
        return attacker.m_EffectData.m_sTargetSufferEffect;
    }

    //获取受击点
    Transform GetSufferTrans(FightBase attacker)
    {
        Transform sufferTram = m_Transform;

        if (m_CharData != null)
        {
            switch (m_CharData.m_enumSufferType)
            {
                case Enum_SufferType.Random:
                    int iRandomNum = UnityEngine.Random.Range(0, m_BoneInfo.SufferPoint.Count);
                    return m_BoneInfo.SufferPoint[iRandomNum];

                case Enum_SufferType.Nearest:
                    float iMin = float.MaxValue;
                    int iSum = m_BoneInfo.SufferPoint.Count;

                    for (int i = 0; i < iSum; ++i)
                    {
                        float fDistance = Vector3.Distance(attacker.m_Transform.position, m_BoneInfo.SufferPoint[i].position);
                        if (fDistance < iMin)
                        {
                            iMin = fDistance;
                            sufferTram = m_BoneInfo.SufferPoint[i];
                        }
                    }
                    break;
            }
        }

        return sufferTram;
    }


    /// <summary>
    /// 新建一个UI跟随结点,挂载在自身下
    /// </summary>
    /// <returns></returns>
    public Transform BaseSetUIFollowTarget()
    {
        GameObject obj = new GameObject("blood");
        Transform UI_parent = obj.transform;
        UI_parent.SetParent(m_Transform);
        UI_parent.localPosition = new Vector3(0, 1.2f, 0);
        UI_parent.localScale = Vector3.one;
        UI_parent.localRotation = Quaternion.identity;
        return UI_parent;
    }

    //受击闪烁
    protected void BeHitFlash()
    {
    }

    //添加技能显示描边材质
    public void AddSkillTargetMatNum()
    {
        if (m_uSkillTargetMatNum == 0)
        {
            SkinnedMeshRenderer[] SkinnedMeshRenders = GetComponentsInChildren<SkinnedMeshRenderer>(true);
            foreach (SkinnedMeshRenderer SkinnedMeshRender in SkinnedMeshRenders)
            {
                Material[] mats = new Material[SkinnedMeshRender.sharedMaterials.Length + 1];
                SkinnedMeshRender.sharedMaterials.CopyTo(mats, 0);
                Material ma = CSAssetsMgr.f_instance.CreateMaterial("MAT_SkillAttackShow");
                mats[SkinnedMeshRender.sharedMaterials.Length] = ma;
                SkinnedMeshRender.materials = mats;
            }
        }
        ++m_uSkillTargetMatNum;
    }
    //删除技能显示描边材质
    public void DelSkillTargetMatNum()
    {
        --m_uSkillTargetMatNum;
        if (m_uSkillTargetMatNum <= 0)
        {
            SkinnedMeshRenderer[] SkinnedMeshRenders = GetComponentsInChildren<SkinnedMeshRenderer>(true);
            foreach (SkinnedMeshRenderer SkinnedMeshRender in SkinnedMeshRenders)
            {
                Material[] mats = SkinnedMeshRender.materials;
                List<Material> listMats = new List<Material>();
                string sName = "MAT_SkillAttackShow";
                for (int i = 0; i < mats.Length; ++i)
                {
                    if (!mats[i].name.Contains(sName))
                    {
                        listMats.Add(mats[i]);
                    }
                }
                SkinnedMeshRender.materials = listMats.ToArray();
            }
        }
    }

    // 改变攻击状态动画结束
    public void OnChangeAttackStateEnd()
    {
        m_StateHandler.StateChangeAttackStateEnd();
    }

    public void OnRefreshHeroEnd()
    {
        CSArmyMgr.RefreshHero(m_army);
    }

    // 设置移动时的烟
    public void SetMoveSmokeEnable(bool bEnable)
    {
        m_BoneInfo.SetMoveSmokeEnable(bEnable);
    }

    // 设置受伤的烟
    public void SetHurtSmokeEnable(bool bEnable)
    {
        m_BoneInfo.SetHurtSmokeEnable(bEnable);
    }

    #region === 技能效果与持续伤害

    /// <summary>
    /// 英雄死亡时移除其技能效果
    /// </summary>
    public void HeroDieRemoveSkillEffect(FightBase fight)
    {
        m_ChangeProperty.HeroDieRemoveSkillEffect(fight);
    }

    /// <summary>
    /// 持续伤害，将对象添加到技能持续时间列队中
    /// </summary>
    /// <param name="attack">攻击者</param>
    /// <param name="fHurt">伤害</param>
    /// <param name="fDotTime">间隔时间</param>
    /// <param name="uDotNum">持续伤害次数</param>
    /// <param name="bSkill">持续伤害来源是否技能</param>
    /// <param name="sBeHitEffect">受击特效：有的技能应该显示 攻击者的受击特效</param>
    /// <param name="bBeHitEffectBinding">受击特效是否绑定与被击者</param>
    public void AddAttackDot(FightBase attack, float fHurt, float fDotTime, int uDotNum, bool bSkill = false, string sBeHitEffect = "", bool bBeHitEffectBinding = false)
    {
        m_lstAttackDot.Add(new CSAttackDot(attack, this, fHurt, fDotTime, uDotNum, bSkill, sBeHitEffect, bBeHitEffectBinding));
    }

    /// <summary>
    /// 删除持续伤害效果
    /// </summary>
    /// <param name="attackDot"></param>
    public void RemoveAttackDot(CSAttackDot attackDot)
    {
        m_lstAttackDot.Remove(attackDot);
    }

    /// <summary>
    /// 清除所有持续伤害效果
    /// </summary>
    public void ClearAttackDot()
    {
        for (int i = 0, max = m_lstAttackDot.Count; i < max; ++i)
        {
            m_lstAttackDot[i].ClearAttackDot();
        }
        m_lstAttackDot.Clear();
    }

    #endregion

    /// <summary>
    /// 清除子弹特效超时的计时器
    /// </summary>
    public void ClearBulletEffectLimit()
    {
        CSTickMgr.UnRegisterTick(m_tickBulletEffectLimit);
    }

    List<FightBase> m_lstFightBaseSkillEffect = new List<FightBase>();
    /// <summary>
    /// 记录武将技能效果
    /// </summary>
    /// <param name="lstFightBase"></param>
    public void RecordSkillEffect(List<FightBase> lstFightBase)
    {
        m_lstFightBaseSkillEffect.AddRange(lstFightBase);
    }

    /// <summary>
    /// 清空存储的武将技能效果
    /// </summary>
    public void ClearSkillEffectList()
    {
        m_lstFightBaseSkillEffect.Clear();
    }

    /// <summary>
    /// 清空武将技能效果
    /// </summary>
    public void ClearSkillEffect()
    {
        for (int i = 0; i < m_lstFightBaseSkillEffect.Count; i++)
        {
            m_lstFightBaseSkillEffect[i].m_SkillEffect.HideAndClear();
        }
    }

    /// <summary>
    /// 根据敌我等级关系获取技能子弹名称
    /// </summary>
    /// <returns></returns>
    public string GetBulletName(FightBase _objTargetFight)
    {
        Dictionary<int, SkillInfo> dicSkill = SkillDataManager.GetInst().GetInstByID(m_HeroFightData.m_iCurSkillId);

        string sBulletName = string.Empty;
        int iTargetLevel = -1;
        int iSelfLevel =m_HeroFightData.m_bNpcHero?SceneInit.GetInst().GetEnemyLevel(): m_HeroFightData.GetCurSkillLevel();

        if(m_HeroFightData.m_bNpcHero)
        {
            iTargetLevel = _objTargetFight.m_CharData.m_iLevel;
        }else
        {
            iTargetLevel = SceneInit.GetInst().GetEnemyLevel();
        }
        foreach (var item in dicSkill)
        {
            SkillInfo info = item.Value;
            if (iTargetLevel <= iSelfLevel && info.m_iEnemyHeroRelation == 1 || iTargetLevel > iSelfLevel && info.m_iEnemyHeroRelation == 2 || info.m_iEnemyHeroRelation == 0)
            {
                sBulletName = info.m_sSkillBulletName;
                if (sBulletName != string.Empty)
                {
                    return sBulletName;
                }
            }
            
        }

        return sBulletName;
    }
}
