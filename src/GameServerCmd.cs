/// <summary>
/// 游戏服务器的请求类别 (请求的第一个字节), 与 ModuleDataFirst 的模块号一致:
/// 服务器按这个字节把请求交给对应模块, 回复也以同一个模块号开头
/// </summary>
public enum GameServerCmd : byte
{
    HERO_CMD = ModuleDataFirst.MODULE_GAME_HERO,            // 0x04 武将
    PLAYER_ATTRIBUTE = ModuleDataFirst.MODULE_GAME_ROLE,    // 0x06 角色
    ITEM_CMD = ModuleDataFirst.MODULE_GAME_ITEM,            // 0x07 道具
    CHAT_CMD = ModuleDataFirst.MODULE_CHAT,                 // 0x0A 聊天 (长连接)
    BATTLE_CMD = ModuleDataFirst.MUDULE_GAME_BATTLE,        // 0x0B 战斗
    GMCMD_CMD = ModuleDataFirst.MODULE_GM_COMMAND,          // 0x0F GM命令
    DIAMOND_CMD = ModuleDataFirst.MODULE_SHOP,              // 0x10 商店/招募
    MAIL_CMD = ModuleDataFirst.MODULE_MAIL,                 // 0x11 邮件/任务
    ARENA_CMD = ModuleDataFirst.MODULE_PVP,                 // 0x14 竞技场
    EIGHT_CMD = ModuleDataFirst.MODULE_EIGHT_FIGURE,        // 0x16 八门金锁
    TOWER_CMD = ModuleDataFirst.MODULE_TOWER,               // 0x17 千层塔
    ACTIVITY_CMD = ModuleDataFirst.MODULE_ACTIVITY,         // 0x18 活动
    FAMILY_CMD = ModuleDataFirst.MODULE_FAMILY,             // 0x19 家族
    LEGION_CMD = ModuleDataFirst.MODULE_LEGION,             // 0x20 军团
}
