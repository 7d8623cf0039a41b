/// <summary>
/// 提示类型 (TipsManager.InitTipItem): which table the tip text comes from
/// </summary>
public enum Enum_Tips
{
    PropItems = 0,      // 道具
    Special = 1,        // 特殊提示 (SpecialTipsDes_Client)
    OtherHero = 2,      // 他人武将
    PassHero = 3,       // 关卡武将
    FetterHero = 4,     // 羁绊武将
}

/// <summary>
/// 特殊提示 id (SpecialTipsDes_Client) passed as the tip id
/// </summary>
public static class TipsEnumTheType
{
    public const int TT_OweInformation = 1010;  // 民心征收
}

/// <summary>
/// 提示框类型 (MsgBoxPanel.ShowInfo iType): 0 confirm and cancel, 1 confirm only, 2 self-closing tip
/// </summary>
public enum Enum_MsgType
{
    ConfirmAndCancle = 0,
    ConfirmOnly = 1,
    MT_Info = 2,
}

/// <summary>
/// 提示框类型 (MsgBoxPanel.ShowInfo iType)
/// </summary>
public static class MsgBoxType
{
    public const int MbOk = 1;
    public const int MbTips = 2;
}

/// <summary>
/// 提示框类型 (MsgBoxPanel.ShowInfo iType)
/// </summary>
public static class MsgType
{
    public const int ConfirmAndCancel = 0;
    public const int OK = 1;
}

/// <summary>
/// 提示框模板 (MsgBoxPanel.ShowInfo iType)
/// </summary>
public static class MsgWndTemplateDef
{
    public const int MWTT_ONLY_OK = 1;
}

/// <summary>
/// 提示框类型 (MsgBoxPanel.ShowInfo iType)
/// </summary>
public static class eMsgType
{
    public const int MB_OK = 1;
}

/// <summary>
/// 资源栏层级 (MainScenePanel.SetResouceDepth): one value per panel that raises the resource bar
/// </summary>
public static class DepthType
{
    public const int DEPTH_BATTLE_TOWER = 22;      // 千层塔
    public const int DEPTH_BATTLE_CAPITAL = 23;    // 都城
}

/// <summary>
/// 红点模块 (BaseData.ChangeRedState nModelIndex)
/// </summary>
public static class PanelID
{
    public const int MainPanel = 1004;     // 主界面邮件
}

/// <summary>
/// 红点模块 (BaseData.ChangeRedState nModelIndex)
/// </summary>
public enum LayerType
{
    RecruitHint = 1001,     // 招募
}

/// <summary>
/// 战法点击 (TacticsItem.AddClickListener)
/// </summary>
public enum EClickType
{
    eEquipEquiped = 0,      // 已装备: 打开详情
    eCancelSelect = 1,      // 取消选择
    eSelected = 2,          // 选择
}

/// <summary>
/// 列表排列方向 (SCR_AdaptList)
/// </summary>
public enum AdaptType
{
    Horizontal = 0,
    Vertical = 1,
}

/// <summary>
/// 场景类型 (MainController.m_EnumSceneKind). PVE and FTG share their numbers with
/// SceneInit.m_iBattleType (0 chapter battle, 6 eight figure).
/// </summary>
public enum EnumSceneKind
{
    PVE = 0,            // 副本
    PVP = 4,            // 竞技场
    EBF = 5,            // 远征
    FTG = 6,            // 八阵图 / 千层塔
    TOWN = 7,           // 主城
    Battle_Scene = 8,   // 战斗场景
    Continuous = 9,     // 连续战斗
}

/// <summary>
/// 场景父节点 (CSSceneMgr.ShowSceneParent)
/// </summary>
public enum SceneParentType
{
    eSPT_MainInterface = 0,
    eSPT_ShowHeroScene = 1,
}

/// <summary>
/// 面板获得焦点时的回调 (PanelStackManager)
/// </summary>
public delegate void FocusCallback();

/// <summary>
/// PanelStackManager.PushPanelStep 的返回: called to do the step that was held back
/// </summary>
public delegate void PushPanelStepCallback();
