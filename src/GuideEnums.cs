/// <summary>
/// 引导效果样式 (SCR_GuideUIEffect.ShowGuide); also the GuideType column of EnterLock_Common
/// </summary>
public enum GuideType
{
    eGT_Normal = 0,     // 手指
    eGT_Circle = 1,     // 圆圈 (宝箱)
    eGT_Rectangle = 2,  // 方框
    eGT_Box = 3,        // 框特效
}

/// <summary>
/// 功能锁状态 (Lock.CheckLockState): 0 locked, 1 unlocked, 2 can be unlocked now
/// </summary>
public static class LockStateType
{
    public const int eUnlocking = 2;
}

/// <summary>
/// 功能锁 id (EnterLock_Common) of the places an item can be got from, by acquire battle type:
/// 2 elite, 4 shop, 5 arena shop, 6 eight figure shop, 8 sign, 9 equip recruit, 10 hero recruit,
/// 13 martial contest
/// </summary>
public enum EMGUI
{
    SweepEquipBtn = 7,
    PanelJingying = 9,
    HeroChipSweepBtn = 20,
    SweepChallengeBtn = 24,
    RideChipSweepBtn = 50,
    JchTower = 65,
    hangMain = 78,
    ChallengeBossPanel = 99,
}

/// <summary>
/// 功能锁 id (EnterLock_Common) by acquire battle type, as EMGUI
/// </summary>
public enum ActIDDef
{
    ELOCK_BUYENERGY = 7,
    ELOCK_ELITECHAPTER = 9,
    ELOCK_ARENA = 20,
    ELOCK_SIGN7DAY = 24,
    ELOCK_BATTLETOWER = 50,
    ELOCK_EQUIP = 65,
    ELOCK_WUSHUANG = 78,
    ELOCK_MARTIALS = 99,
}

/// <summary>
/// 功能锁 id (EnterLock_Common)
/// </summary>
public enum SystemID
{
    eSystemID_ACCET = 5,        // 任务
    LockStageEliteAuto = 9,     // 精英关
    MysteryShopID = 20,         // 竞技场商店
    SignID = 24,                // 签到
    UnionBlessingID = 50,       // 八阵图商店
    PromotionCarnivalID = 65,   // 装备招募
}

/// <summary>
/// 功能锁 id (EnterLock_Common) of the hero panel buttons
/// </summary>
public enum BtnOrder
{
    HERO = 4,                   // 装备
    SKILL_LV_UP = 35,           // 技能升级
    HERO_SKILL = 35,            // 技能页
    STAR_UP = 36,               // 升星
    HERO_RELATIONSHIP = 101,    // 羁绊
}

/// <summary>
/// 功能锁 id (EnterLock_Common) checked when the main screen is loaded
/// </summary>
public enum LockData
{
    Activity = 46,      // 公告
    Event = 37,         // 活动
    YewWu = 42,         // 限时礼包
}

/// <summary>
/// 功能锁 id (EnterLock_Common)
/// </summary>
public enum LockDef
{
    Announcement = 46,  // 公告
}

/// <summary>
/// 功能锁 id (EnterLock_Common) of the shops
/// </summary>
public enum LockFunc
{
    Shop = 7,
    PVPShop = 20,
    EightFigureShop = 50,
}

/// <summary>
/// 功能锁 id (EnterLock_Common)
/// </summary>
public enum LockType
{
    LOCK_MONTH_CARD = 102,  // 月卡
}

/// <summary>
/// 功能锁 id (EnterLock_Common) of the hero list links, passed as int
/// </summary>
public static class TabEnum
{
    public const int LockHeroPanel = 34;
    public const int LockHeroPanel_IsEnouth = 38;
}

/// <summary>
/// 功能锁 id (EnterLock_Common)
/// </summary>
public enum ELockType
{
    Enum_AutoBattleButton = 14, // 自动战斗
}

/// <summary>
/// 功能锁 id (EnterLock_Common)
/// </summary>
public enum SkipID
{
    DailyActive = 24,   // 签到
}

/// <summary>
/// 主界面红点 (MainScenePanel.m_RedPoint index)
/// </summary>
public enum RedPointType
{
    FETTER = 4,
}

/// <summary>
/// C2S_HERO_INFO 的原因 (the failed hero command): 2 进阶
/// </summary>
public enum Edirty
{
    HERO_ADVANCE = ModuleDataSecond.HERO_UP_QUALITY,
}

/// <summary>
/// 红点模块 (BaseData.ChangeRedState nModelIndex)
/// </summary>
public enum FuncState
{
    Pack = 1004,    // 仓库
}
