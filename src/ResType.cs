/// <summary>
/// 资源类型: the currencies, and the usage counters the server reports beside them
/// (RoleService INIT_ROLE_INFO: a list of (type, used count); RoleResData.SetUsedCount).
/// The currency numbers are the resource keys of AwardData.m_ResDic: 0 diamond, 1 coin,
/// 2 strength, 3 food, 20 exp, 30 PVP token, 31 legion token, 60 fetter coin.
/// Values of 1000 and above are per-explore limit counters (RoleResData.SetUsedCount).
/// </summary>
public enum ResType
{
    DIAMOND = 0,            // 钻石 (RoleData.GoldNum)
    GOLD = 0,               // 钻石, the levy panel's name for it
    COIN = 1,               // 金币
    STRENTH = 2,            // 体力
    FOOD = 3,               // 魔法水晶
    SKILL_POINT = 4,        // 技能点
    REPUTATION = 5,         // 声望
    EXP = 20,               // 经验
    PVP_TOKEN = 30,         // 竞技场货币
    FAMILY_TOKEN = 31,      // 徽章 (LegionToken)
    EIGHT_FIGURE = 32,      // 推演币
    FETTER_COIN = 60,       // 天命点
    RESEARCHCOIN = 61,      // 研发币

    ITEM = 80,              // 道具 (award lists, mail attachments)
    HERO = 81,              // 武将 (award lists, mail attachments)

    // 次数 (used counts)
    EliteBattle = 100,
    CapitalBattle = 101,
    EBFWar = 102,
    VipCount = 103,
    ChatWorldUseCount = 104,
    Family_PrestigeUpCount = 110,
    Family_WeiAffinityCount = 111,
    Family_ShuAffinityCount = 112,
    Family_WuAffinityCount = 113,
    Family_AffinityFreeRefreshCount = 114,
    Family_AffinityRefreshCount = 115,
}
