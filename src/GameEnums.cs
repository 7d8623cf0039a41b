/// <summary>
/// 签到奖励类型 (Sign_Common column Type): up to ST_ItemEauipTypekEquip the item view shows,
/// above it the hero view
/// </summary>
public enum SignType
{
    ST_Money = 1,                   // 钻石
    ST_ItemEauipTypekEquip = 2,     // 道具/装备
    ST_HeroId = 3,                  // 武将
}

/// <summary>
/// 提示框字号 (the FontSize argument of MsgBoxPanel.ShowInfo)
/// </summary>
public static class LableType
{
    public const int LABELTYPE_CHALLENGE_REPROT = 26;   // 挑战战报
}

/// <summary>
/// 战斗结果里的区域类型 (BattleService BATTLE_RESULT / sweep: the int the server sends first)
/// </summary>
public enum ZoneType
{
    ZONE_CAPITAL = 2,   // 都城
    ZONE_WAR = 3,       // 镜中世界 (CountryGame)
}

/// <summary>
/// 道具类型 (Items column Type)
/// </summary>
public enum EPropType
{
    FragmentItems = 6,  // 碎片
}

/// <summary>
/// 背包红点的位置 (BaseData.ChangeRedState button index of the bag)
/// </summary>
public enum BagState
{
    Box = 1,            // 宝箱
}

/// <summary>
/// 特殊提示框 id (Enum_Tips.Special; see RoleResData.GetSpecialTipsId)
/// </summary>
public enum Special_Tips
{
    Special_Reputation = 1004,  // 声望
}

/// <summary>
/// 打开商店的类型 (ShopPanel.ShowPanel shop id: 1 shop, 2 arena shop, 3 eight-figure shop)
/// </summary>
public enum OpenShopType
{
    Arena = 2,
}

/// <summary>
/// 商店 id (ShopPanel.m_ShopID)
/// </summary>
public enum ShopType
{
    EIGHT_SHOP = 3,
}
