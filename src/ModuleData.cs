/*
 * Holds the byte values of the client–server protocol in two groups. ModuleDataFirst lists module
 * ids, and ModuleDataSecond lists operation codes grouped by module under the section headers. The
 * operation codes repeat across groups, for example several are 0x01, so a second-level value has
 * meaning only together with its module. The services read their operation code with readByte and
 * keep private copies of these values. The battle, activity and chat-forbid codes there have the
 * same numbers as the matching groups here.
 */
using UnityEngine;

/// <summary>
/// Module ids run from 0x01 to 0x20 with gaps. 0x03, 0x09, 0x0C to 0x0E, 0x15 and 0x1A to 0x1F have
/// no constant in this class. MUDULE_GAME_BATTLE is spelled as it stands, and any reference must
/// use that exact name.
/// </summary>
public class ModuleDataFirst
{
	public const byte MODULE_PING = 0x01;
	public const byte MODULE_LOGIN = 0x02;
	public const byte MODULE_GAME_HERO = 0x04;
	public const byte MODULE_LOGIN_LONG = 0x05;
	public const byte MODULE_GAME_ROLE = 0x06;
	public const byte MODULE_GAME_ITEM = 0x07;
	public const byte MODULE_GAME_RECHARGE = 0x08;
	public const byte MODULE_CHAT = 0x0A;
	public const byte MUDULE_GAME_BATTLE = 0x0B;
	public const byte MODULE_GM_COMMAND = 0x0F;
	public const byte MODULE_SHOP = 0x10;
	public const byte MODULE_MAIL = 0x11;
	public const byte MODULE_VIP = 0x12;
	public const byte MODULE_FOCUS_REQUEST = 0x13;
	public const byte MODULE_PVP = 0x14;
	public const byte MODULE_EIGHT_FIGURE = 0x16;
	public const byte MODULE_TOWER = 0x17;
	public const byte MODULE_ACTIVITY = 0x18;
	public const byte MODULE_FAMILY = 0x19;
	
	public const byte MODULE_LEGION = 0x20;
}

/// <summary>
/// Every field is a public byte const, so the values are fixed when compiled into each use and fit
/// in the single byte the services read.
/// </summary>
public class ModuleDataSecond
{
	/**************代码验证***************/
	public const byte LOGIN = 0x01;
	/// <summary>
	/// Login codes are not contiguous. They jump from 0x01 to 0x05 and then to 0x11 through 0x19,
	/// skipping 0x16 and 0x17. The silent-verification code below reuses 0x01 in its own group.
	/// </summary>
	public const byte LOGIN_XIAOMI = 0x05;
	public const byte LOGIN_LJ = 0x11;
	public const byte LOGIN_XG = 0x12;
	public const byte LOGIN_WDJ = 0x13;
	public const byte LOGIN_QUICK = 0x14;
	public const byte LOGIN_JUNHAI = 0x15;
	public const byte LOGIN_RECORDLOG = 0x18;
	public const byte LOGIN_JIANQU = 0x19;

	/**************静默验证***************/
	public const byte LOGIN_LONG = 0x01;

	/**************充值***************/
	public const byte RECHARGE = 0x01;
	/// <summary>
	/// Recharge codes run from 0x01 to 0x0A and then jump to 0x15 through 0x17.
	/// </summary>
	public const byte GET_RECHARGE = 0x02;
	public const byte RECHARGE_APPSTORE = 0x03;
	public const byte GET_MONTH_AWARD = 0x04;
	public const byte RECHARGE_XIAOMI = 0x05;
	public const byte SHOP_BUY_DIAMOND_XG = 0x06;
	public const byte SHOP_BUY_DIAMOND_WDJ = 0x07;
	public const byte SHOP_BUY_DIAMOND_QUICK = 0x08;
	public const byte SHOP_BUY_DIAMOND_JH = 0x09;
	public const byte RECHARGE_JQ = 0x0A;
	public const byte SHOP_BUY_DIAMOND_LJ = 0x15;
	public const byte SHOP_BUY_DIAMOND_TBT = 0x16;
	public const byte RECHARGE_AB = 0x17;

	/**************战斗***************/
	public const byte BATTLE_RESULT = 0x01; //战斗结果
	/// <summary>
	/// These values line up with BattleService's constants, though some names differ. For example,
	/// 0x03 and 0x05 here are BATTLE_OVER and ZONE_STAR, while BattleService treats them as
	/// strength and pass-award results. There is no entry at 0x0D.
	/// </summary>
	public const byte BATTLE_SWEEP = 0x02;  //扫荡
	public const byte BATTLE_OVER = 0x03; //章节通关奖励
	public const byte BATTLE_COUNT = 0x04;  //章节挑战次数刷新
	public const byte ZONE_STAR = 0x05; //副本通关星级
	public const byte MING_SHI = 0x06;  //明仕
	public const byte SHANG_YE = 0x07;  //商业刷新
	public const byte SHANG_YE_BUY = 0x08; //物品购买
	public const byte SHANG_YE_GET = 0x09;  //领取物品
	public const byte MIN_XIN_REFRESH = 0x0A; //民心刷新
	public const byte MIN_XIN_GET = 0x0B;   //民心领取
	public const byte ZHAN_CHANG_PAN_DUAN = 0x0C;   //战场判断
	public const byte EXPLORE_RESULT = 0x0E; //探索
	
	/**************八门金锁***************/
	public const byte EIGHT_FIGURE_SETTLE = 0x01; // 开锁
	/// <summary>
	/// The six eight-figure codes are contiguous from 0x01 to 0x06, and their order follows the
	/// numbering, not the gameplay flow noted in the comments.
	/// </summary>
	public const byte EIGHT_FIGURE_AWARD = 0x02; // 奖励
	public const byte EIGHT_FIGURE_RESET = 0x03; // 重摇
	public const byte EIGHT_FIGURE_NEXT = 0x04; // 下一处
	public const byte EIGHT_FIGURE_WAR = 0x05; // 挑战
	public const byte EIGHT_FIGURE_BEGIN = 0x06; // 开始

	/**************千层塔***************/
	public const byte TOWER_COMPLETE = 0x01; // 挑战成功
	/// <summary>
	/// Tower codes are contiguous from 0x01 to 0x06. The data-load code comes last at 0x06, even
	/// though the begin code is 0x04.
	/// </summary>
	public const byte TOWER_AWARD = 0x02; // 奖励
	public const byte TOWER_RESET = 0x03; // 重置
	public const byte TOWER_BEGIN = 0x04; // 开始
	public const byte TOWER_SWEEP = 0x05; // 扫荡
	public const byte TOWER_INIT = 0x06; // 千层塔数据
	
	/// <summary>
	/// This group has no section header. The GM command is 0x01, and the role-setting codes start
	/// at 0x05, so 0x02 to 0x04 and 0x13 are unassigned here.
	/// </summary>
	public const byte ADD_COMMAND = 0x01; //GM命令
	public const byte DAILY_CHECK = 0x05;
	public const byte SETTING_NAME = 0x06;
	public const byte SETTING_ICON = 0x07;
	public const byte BATMAN_LEVEL_UP = 0x08;
	public const byte SKILL_POINT = 0x09;
	public const byte DAILY_CHECK_TIME = 0x0A;
	public const byte RESET_CHECK_TIME = 0x0B;
	public const byte FIRST_LOGIN_INFO = 0x0C; //首次登陆名字和地区信息
	public const byte FIRST_LOGIN_NAME = 0x0D; //首次登陆名字
	public const byte GUIDE = 0x0E;
	public const byte SETTING_TITLE = 0x0F;
	public const byte BATMAN_EXCHANGE = 0x10; //蝙蝠侠兑换金币
	public const byte GAME_NOTICE = 0x11; //游戏公告
	public const byte RANK = 0x12; //排行榜
	public const byte FIRST_LOGIN_PLACE = 0x14; //首次登陆地区
	public const byte EXCHANGE_CODE = 0x15; //兑换码
	public const byte DAILY_ADDSIGNGIFT = 0x16;//签到补漏
	
	/**************关注请求***************/
	public const byte FOCUS_REQUEST_MAIN_UI = 0x01; //关注请求主界面
	
	/**************道具***************/
	public const byte ITEM_SELL = 0x01; //道具出售
	/// <summary>
	/// Item codes are contiguous from 0x01 to 0x0A. ITEM_SELL and ITEM_AUTO_SELL carry the same
	/// trailing comment but different values.
	/// </summary>
	public const byte ITEM_USE = 0x02; //道具使用
	public const byte ITEM_SYN = 0x03;
	public const byte ITEM_COMPOSE = 0x04; //装备合成
	public const byte ITEM_UP_STAR = 0x05; //装备升星
	public const byte ITEM_AUTO_SELL = 0x06; //道具出售
	public const byte ITEM_BOX_AWARD = 0x07; //装备宝箱领奖
	public const byte ITEM_BOX_AWARD_ALL = 0x08; //装备宝箱领取全部
	public const byte ITEM_EFFECT_USE = 0x09; //效果道具使用
	public const byte ITEM_COMPOSE_CHANGE = 0x0A; //转换碎片合成
	

	/**************商店/招募***************/
	public const byte GET_GOODS = 0x01; //道具获取
	/// <summary>
	/// Shop codes run from 0x01 to 0x0B without gaps. The two holiday purchase codes share a
	/// comment but differ in value.
	/// </summary>
	public const byte BUY_GOOD = 0x02; //购买
	public const byte REFRESH_GOODS = 0x03; //刷新
	public const byte DMIOND_CHANGE_COIN = 0x04;  //钻石兑换铜币
	public const byte DIAMOND_CHANGE_STRENTH = 0x05;  //钻石换体力
	public const byte DIAMOND_CHANGE_FOOD = 0x06;  //钻石换兵粮
	public const byte RECRUIT_COIN = 0x07; //藏宝图招募
	public const byte DIAMOND_SKILL_POINT = 0x08; //钻石换主角技点
	public const byte HOLIDAY_BUYGIFTITEM_GOLD = 0x09; //节日（情人节）购买
	public const byte HOLIDAY_BUYGIFTITEM_CUMULATIVE = 0x0A; //节日（情人节）购买
	public const byte HOLIDAY_INIT = 0x0B; //圣诞节加载
	

	/**************武将***************/
	public const byte HERO_SET_DEED = 0x01; //武将功勋
	/// <summary>
	/// Hero codes run from 0x01 to 0x10, with 0x0E unassigned.
	/// </summary>
	public const byte HERO_UP_QUALITY = 0x02; //武将强化
	public const byte HERO_UP_STAR = 0x03; //武将升星
	public const byte HERO_UP_EXP = 0x04; //武将升级
	public const byte HERO_UP_SKILL = 0x05; //武将技能
	public const byte HERO_SET_EQUIP = 0x06; //武将配装
	public const byte HERO_REMOVE_EQUIP = 0x07; //武将卸装
	public const byte HERO_ACTIVE_EQUIP_SEAT = 0x08; //武将解锁装备栏
	public const byte HERO_UP_EXP_SINGEL = 0x09; //武将升级-单个装备
	public const byte HERO_UP_LEVEL = 0x0A; //武将升级-等级
	public const byte HERO_COMPOSE = 0x0B; //武将合成
	public const byte HERO_INFO = 0x0C; //武将详情
	public const byte HERO_FETTER_UP = 0x0D;
	public const byte HERO_WEAPON_ACTIVE = 0x0F; //激活武器
	public const byte HERO_WEAPON_UP_EXP = 0x10; //武器强化
	
	/**************邮件任务、任务、奖杯、活跃***************/
	public const byte MAIL_GET_MAILS = 0x01; //获取邮件
	/// <summary>
	/// The mail, quest and activity-award codes share one group from 0x01 to 0x06.
	/// </summary>
	public const byte MAIL_READ = 0x02; //读取邮件
	public const byte QUEST_AWARD = 0x03;
	public const byte QUEST_TIME = 0x04;
	public const byte QUEST_ACTIVITY_AWARD = 0x05;//活跃领取单个奖励
	public const byte MAIL_PVP = 0x06;//pvp邮件返回数据


	/**************PVP模块 2.3 ***************/
	public const byte PVP_INIT = 0x01; //pvp初始化
	/// <summary>
	/// The PVP codes are contiguous from 0x01 to 0x08.
	/// </summary>
	public const byte PVP_CHANGE_FORMATION = 0x02;
	public const byte PVP_REFRESH_ENEMY = 0x03;
	public const byte PVP_FIGHT = 0x04;
	public const byte PVP_FIGHT_END = 0x05;
	public const byte PVP_REFRESH_USED_COUNT = 0x06; //pvp接口清空CD
	public const byte PVP_RECORD = 0x07;
	public const byte PVP_RECORD_INFO = 0x08;
	
	
	/**************聊天 2.3 ***************/
	public const byte CHAT_WORLD_MSG = 0x01; //世界频道
	/// <summary>
	/// Channel codes 0x01 to 0x03 select world, private and family chat. 0x04 to 0x06 cover forbid
	/// and family-add actions.
	/// </summary>
	public const byte CHAT_PRIVATE_MSG = 0x02; //私聊频道
	public const byte CHAT_FAMILY_MSG = 0x03; //家族频道
	public const byte CHAT_FORBID_ADD = 0x04;
	public const byte CHAT_FORBID_DEL = 0x05;
	public const byte CHAT_FAMILY_ADD = 0x06;
	
	/**************时空控制器/限时活跃度***************/
	public const byte ACTIVITY_GET = 0x01;
	/// <summary>
	/// The activity codes skip 0x04 and 0x05, which matches the cases ActivityService handles.
	/// </summary>
	public const byte ACTIVITY_INIT = 0x02;
	public const byte ACTIVITY_RESET = 0x03;
	public const byte ACTIVITY_TIME_HERO_INIT = 0x06;
	public const byte ACTIVITY_TIME_HERO_USE = 0x07;
	
	/**************家族***************/
	public const byte FAMILY_INIT = 0x01; // 加载
	/// <summary>
	/// Family codes are contiguous from 0x01 to 0x07.
	/// </summary>
	public const byte FAMILY_MEMBERS = 0x02; //成员列表
	public const byte FAMILY_LEVEL_UP = 0x03; //家族升级
	public const byte FAMILY_PRESTIGE_UP = 0x04; //家族声望升级
	public const byte FAMILY_VISIT_AWARD = 0x05; //访问请安宝箱
	public const byte FAMILY_VISIT_REFRESH = 0x06; //访问成员刷新
	public const byte FAMILY_VISIT_INIT = 0x07; //家族访问界面加载
	/**************军团***************/
	public const byte LEGION_ADDLEGION = 0x01;  // 创建军团
	/// <summary>
	/// Legion codes run from 0x01 to 0x11 without gaps. The trailing comments name the data each
	/// one returns.
	/// </summary>
	public const byte LEGION_LEGION_UPDATENOTICE = 0x02; 		//修改军团公告
	public const byte LEGION_LEGION_GETPLAYEROFLEGION = 0x03; 	//获得军团玩家列表
	public const byte LEGION_JOINLEGION = 0x04;					//加入军团
	public const byte LEGION_GETAPPLYLEGION = 0x05;				//玩家获取军团申请列表
	public const byte LEGION_LEGIONVERIFICATE = 0x06; 			//军团审批玩家
	public const byte LEGION_CHANGEPLAYERRANK = 0x07; 			//改变军团玩家权限
	public const byte LEGION_DISBANDLEGION = 0x08; 				//解散军团
	public const byte LEGION_GETLEGIONLIST = 0x09;				//第一次获取军团列表
	public const byte LEGION_GETLEGIONBYLEGIONID = 0x0A;			//根据军团id获取军团列表
	public const byte LEGION_LEGIONVISIT = 0x0B;					//军团走访
	public const byte LEGION_LEGIONRECEIVE = 0x0C;           	//领取走访奖励(对应军团数据中的LegionReceiveData)
	public const byte LEGION_LEGIONQUEST = 0x0D;				//发起军团任务(对应军团数据中的LegionQuestData)
	public const byte LEGION_GETLEGIONBYPLAYERID = 0x0E;		//获取玩家军团信息，城堡查看军团信息的接口(对应军团数据中的LegionQuestData)
	public const byte LEGION_GETLEGIONQUEST = 0x0F;			//获取军令数据(小红点数据放在这里)
	public const byte LEGION_FIXLEGIONSET = 0x10;			//军团招募设置
	public const byte LEGION_AUTOVISIT = 0x11;			    // 一键走访
}
