/// <summary>
/// 登陆服务器的请求类别 (请求的第一个字节), 与 ModuleDataFirst 的模块号一致
/// </summary>
public enum LogonServerCmd : byte
{
    LOGIN_PERMIT = ModuleDataFirst.MODULE_LOGIN,            // 0x02 登陆
    SHOP_CMD = ModuleDataFirst.MODULE_GAME_RECHARGE,        // 0x08 充值
}
