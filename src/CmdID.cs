/// <summary>
/// C2S_HERO_INFO 的第二个字段 (c): 请求同步武将信息的原因, 即失败的武将操作号
/// (与 HeroService 的子命令一致: 4 升级, 8 配装开启, 15/16 神兵)
/// </summary>
public enum CmdID : byte
{
    INFO_HERO = ModuleDataSecond.HERO_UP_STAR,      // 武将升星失败后重新同步 (HeroAchievePanel.UpStarRes)
}
