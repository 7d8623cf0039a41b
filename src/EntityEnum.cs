/// <summary>
/// 战斗单位相关枚举. Values whose number is read somewhere (a cast to int, an animator integer,
/// a server code, a config id) carry it explicitly; the others are only compared by name.
/// </summary>

/// <summary>
/// 敌我双方. The number is used: (int)side == 0 is the player's side, and betrayal flips it to
/// 1 (FightScene).
/// </summary>
public enum Enum_EntitySide
{
    Mine = 0,   //我方, on the left, facing right
    Enemy = 1,  //敌方, on the right, facing left
}

/// <summary>
/// 单位当前状态 (CharData.m_enumState).
/// </summary>
public enum Enum_CharState
{
    Idle,
    Born,
    Run,
    OnlyMove,
    MoveToTarget,
    Rotate,
    RotateToSkillTarget,
    Queue,
    Attack,
    ChangeAttackState,
    Magazine,
    Avoiding,
    BeAttack,
    Dizzy,
    ReadyToSkill,
    DoSkill,
    SpawnHero,
    ResumeHero,
    Victory,
    Dead,
    Corpse,
}

/// <summary>
/// 步兵攻击姿态: 站, 蹲, 趴. The animator's SubState is the value plus one.
/// </summary>
public enum eAttackState
{
    Stand = 0,
    Squat = 1,
    Grovel = 2,
    None = 3,
}

/// <summary>
/// 动画机 "State" 整数.
/// </summary>
public enum Entity_State
{
    Idle = 0,
    Move = 1,
    Attack = 2,
    HeroSkill = 3,
    HeroHurt = 4,
    HeroDieHurt = 5,
    Dizzy = 6,
    Magazine = 7,
    ChangeAttack = 8,
}

/// <summary>
/// 动画机 "State" 整数, as FightBase.GetSkillStatus reads it: the skill state is the one
/// StateBase.DoSkill sets.
/// </summary>
public enum AniIndex
{
    Skill = (int)Entity_State.HeroSkill,
}

/// <summary>
/// 姿态切换时动画机的 SubState: St = 站, Sq = 蹲, Glv = 趴.
/// </summary>
public enum ESubChange
{
    StToSq = 1,
    StToGlv = 2,
    SqToSt = 3,
    SqToGlv = 4,
    GlvToSt = 5,
    GlvToSq = 6,
}

/// <summary>
/// FightBase.GetSkillStatus() 的返回值: 0 no skill, 1 Skill01, 2 Skill02/03.
/// </summary>
public enum eHeroSkillStatus
{
    CallingSkillEffect = 2,
}

/// <summary>
/// 单位类型: a fighting unit or a camp.
/// </summary>
public enum Enum_EntityType
{
    Hero,
    Camp,
}

/// <summary>
/// 单位子类型. Hero_Common "Type" 1 gives Heros, anything else General: both are generals on the field
/// (the state machine, the target lists and the hero counts take General), so Heros is General's other name.
/// </summary>
public enum Enum_EntitySubType
{
    None,
    General,    //在场武将
    Official,   //主将
    Archers = 4,    //弓兵
    Pikeman,    //枪兵
    Heros = General,
}

/// <summary>
/// 兵种 (Hero_Common "Kind", CSArmyMgr.GetKindType): 单兵 is Hero, the infantry that stands,
/// squats and lies down.
/// </summary>
public enum Enum_KindType
{
    Hero,       //单兵
    Tank,       //战车
    Artillery,  //火炮
    Plane,      //战机
    Ship,       //战舰
    Camp,       //兵营
}

/// <summary>
/// 部队性质 (Hero_Common "ArmyType").
/// </summary>
public enum Enum_ArmyType
{
    Assault,    //突击部队
    Tank,       //主战坦克部队
    Antitank,   //反坦克部队
}

/// <summary>
/// 攻击方式 (Hero_Common "AttackType").
/// </summary>
public enum Enum_AttackType
{
    Normal,
    Hurt,       //伤害
    Resume,     //恢复
    Dot,        //持续伤害
}

/// <summary>
/// 子弹类型 (Hero_Common "BulletType").
/// </summary>
public enum Enum_BulletType
{
    Common,
    Bullet,     //子弹
    Shell,      //炮弹
}

/// <summary>
/// 承受伤害类型 (Hero_Common "SufferType").
/// </summary>
public enum Enum_SufferType
{
    Random,     //随机
    Nearest,    //最近
}

/// <summary>
/// 承受伤害具体类型 (Hero_Common "SufferEffectType"): picks the impact effect.
/// </summary>
public enum Enum_SufferEffectType
{
    Default,    //其他
    Iron,       //铁
}

/// <summary>
/// 编队位置 (Hero_Common "FormationPos").
/// </summary>
public enum Enum_FormationPos
{
    Before,     //前
    Middle,     //中
    After,      //后
}

/// <summary>
/// 编队位置的排序值 (SceneInit sorts the start heroes by it).
/// </summary>
public enum FormationPos
{
    Front = 0,
    Mid = 1,
    Back = 2,
}

/// <summary>
/// 阵营 (Hero_Common "CampType").
/// </summary>
public enum Enum_CampType
{
    America,    //美
    Germany,    //德
}

/// <summary>
/// 受击类型.
/// </summary>
public enum Enum_BeHitType
{
    beNormalHit,
    beSmiteHit,
}

/// <summary>
/// 头顶飘字类型 (CSUINum.ShowUIDamageNum).
/// </summary>
public enum DamageNumType
{
    eDNT_Normal,
    eDNT_CriticalStrike,
    eDNT_SkillBuff,
    eDNT_SkillBuffDaDuan,
    eDNT_SkillName,
}

/// <summary>
/// 战斗提示编号 for BattleUIManger.ShowNote.
/// </summary>
public enum eEbattleNoteAddPowerType
{
    beBreakSkill = 15,
}

/// <summary>
/// 眩晕状态.
/// </summary>
public enum Enum_DizzyStatusType
{
    Forbid = 1,     //SkillParam.m_iMoveForbid == 1
}

/// <summary>
/// 技能特效挂点 (EffectData.m_SkillEffectInBonePos): 0 the unit, 1 the spine bone, 2 where the
/// skill bullet lands.
/// </summary>
public enum PointType
{
    SkillBullet = 2,
}

/// <summary>
/// 技能好坏 (SkillInfo.GoodOrNot): -1 is a harmful skill.
/// </summary>
public enum Enum_SkillGoodOrBad
{
    Neg = -1,
}

/// <summary>
/// 关卡类型, the values of SceneInit.m_iBattleType that SceneInit_PVE loads a pass table for.
/// </summary>
public enum Enum_BattleType
{
    Enum_City = 0,          //普通关卡 City_Common
    Enum_ChuangGuan = 1,    //精英关卡 EliteBattle_Common
    Enum_ChuWai = 2,        //资源远征 OutputGame_Common
    Enum_WuShuang = 3,      //破阵 CountryGame_Common
}

/// <summary>
/// 章节类型 for BattleData.GetChaperInfo: 1 is the elite list.
/// </summary>
public enum Enum_ChaperType
{
    GeneralType = 0,
    EliteType = 1,
    EquipDownType = 2,
}

/// <summary>
/// 获取途径的关卡类型 (AcquireInfo.iBattleType): 1 normal, 2 elite, 3 myth.
/// </summary>
public enum BattleType
{
    Elite = 2,
    Myth = 3,
}

/// <summary>
/// 武将类型 (HeroInfo.iType): 1 is a fighting (武) hero, others are vice generals.
/// </summary>
public enum Enum_HeroType
{
    Attack = 1,
}

/// <summary>
/// 武将类型 (HeroInfo.iType) as the rank list reads it.
/// </summary>
public enum HerosType
{
    HEROS_TYPE_SOLDIER = 1,
}

/// <summary>
/// 布阵检查结果, the code the server sends for BATTLE_CHAPER_STRENGTH.
/// </summary>
public enum TeamSupport
{
    Success = 0,
    HeroMoreCount = 1,
    HeroLessCount = 2,
    TowerIsLow = 3,
    HasHeroEquip = 4,
    MasterLevelLow = 5,
}
