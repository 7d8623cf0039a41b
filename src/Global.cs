/// <summary>
/// 全局枚举
/// </summary>
public static class Global
{
    /// <summary>
    /// 音效 id (AudioHelper.PlayEffect): 19 the common button, 9 the back/close button
    /// </summary>
    public enum Enum_SoundEffect
    {
        BUTTON_CLICK_CANCLE = 9,
        BUTTON_CLICK_COM = 19,
    }

    /// <summary>
    /// 功能锁 id (EnterLock_Common)
    /// </summary>
    public enum Enum_Pannel_Lock
    {
        BATTLEID = 64,      // 镜中世界
    }

    /// <summary>
    /// 战斗类型 (SceneInit.m_iBattleType)
    /// </summary>
    public enum Enum_Battle_Type
    {
        Pass = 3,           // 战场副本 (BattleNewPanel): the gold stage's battles
    }

    /// <summary>
    /// 进入关卡的方式 (SceneInit.m_PassType)
    /// </summary>
    public enum Enum_Pass_ShowType
    {
        Pass_NewPort = 1,   // 进入关卡 (not a sweep)
    }
}

/// <summary>
/// 全局定义
/// </summary>
public static class GlobeDefine
{
    /// <summary>
    /// 补签礼包类型 (Gift_SignAdd column Type)
    /// </summary>
    public enum DailySignItemType
    {
        SignItemType_Gold = 1,      // 钻石
        SignItemType_Equip = 2,     // 道具
    }
}

/// <summary>
/// 界面配置
/// </summary>
public static class UIConfig
{
    /// <summary>
    /// 界面音效 id (AudioHelper.PlayEffect)
    /// </summary>
    public enum SpecificEffects
    {
        ePopUIClose = 9,
    }
}

/// <summary>
/// 静态文本组: the texts a resource panel shows (DiamondToRes). A value type: DiamondToRes fills the
/// fields of its never-assigned field in place.
/// </summary>
public struct CfgStatic
{
    public string NAME;
    public string RES_NAME;
    public string DES;
}

/// <summary>
/// 常量
/// </summary>
public static class CSConstant
{
    /// <summary>
    /// 道具类型 (Items column Type; 5 achievement, 6 piece, 7 equipment): a value cast from the
    /// item's int type and passed on where an int is taken (AwardItem.ShowItemBg)
    /// </summary>
    public struct ItemType
    {
        private int m_Value;

        public static explicit operator ItemType(int value)
        {
            ItemType t;
            t.m_Value = value;
            return t;
        }

        public static implicit operator int(ItemType t)
        {
            return t.m_Value;
        }
    }
}
