/*
 * Holds the request templates the client uses to address its servers. Each public ArrayList field
 * is filled by the constructor with three elements: a short letter string, a command byte and a
 * second byte. The command byte comes from a LogonServerCmd or GameServerCmd member, or from a
 * literal number in two templates. The second byte picks the request inside that command group.
 * GetInst creates one shared instance on first use, and building it also stores Unity's device
 * identifier in a static field, so the fields and DeviceIdentifier stay null until then.
 */
using UnityEngine;

    public class Client2ServerList
    {
        /// <summary>
        /// Cached shared instance: GetInst creates it on the first call and returns it on every
        /// later call. The field is public and writable, so setting it back to null makes the next
        /// GetInst build a fresh set of lists and read the device identifier again.
        /// </summary>
        public static Client2ServerList m_Inst = null;
        
        /// <summary>
        /// Set by the constructor from SystemInfo.deviceUniqueIdentifier, so it stays null until
        /// the first instance exists, normally through GetInst. Code that reads it earlier gets
        /// null, and each later construction writes the value Unity reports over it.
        /// </summary>
        public static string DeviceIdentifier = null;
        //logon server 用

        public System.Collections.ArrayList C2S_LOGIN_LONG;//1 长连接登陆

        /// <summary>
        /// The number that starts each trailing field comment matches the second byte the
        /// constructor puts into that list: 1 here, 17 for LJ, 24 for RECORDLOG. That makes the
        /// comments a quick way to check the constructor after an edit.
        /// </summary>
        public System.Collections.ArrayList C2S_LOGIN;//1 发送账户密码登陆 传统登陆方式

        public System.Collections.ArrayList C2S_LOGIN_XIAOMI;//5 sdk登录

        public System.Collections.ArrayList C2S_LOGIN_LJ;//17 lj登录

        public System.Collections.ArrayList C2S_LOGIN_XG;//18 xg登录

        public System.Collections.ArrayList C2S_LOGIN_WDJ;//19 wdj登录

        public System.Collections.ArrayList C2S_LOGIN_QUICK;// quick登录

        public System.Collections.ArrayList C2S_LOGIN_JUNHAI;// junhai登录

        public System.Collections.ArrayList C2S_LOGIN_RECORDLOG;//24 RECORDLOGIN

        public System.Collections.ArrayList C2S_LOGIN_JIANQU;//25 jianqu登录

        public System.Collections.ArrayList C2S_LOGIN_JIANQU2;// jianqu登录


        //shoplogon server 用

        public System.Collections.ArrayList C2S_SHOP_RECHARGE;//1 充值申请

        public System.Collections.ArrayList C2S_SHOP_GET_RECHARGE;// 2  充值信息获取

        public System.Collections.ArrayList C2S_SHOP_RECHARGE_APPSTORE;// 3 充值申请

        public System.Collections.ArrayList C2S_SHOP_GET_MONTH_AWARD;//4 领取月卡奖励

        public System.Collections.ArrayList C2S_SHOP_RECHARGE_XIAOMI;//5 充值申请

        public System.Collections.ArrayList C2S_SHOP_RECHARGE_LJ;//21 充值申请

        public System.Collections.ArrayList C2S_SHOP_RECHARGE_TBT;// 充值申请

        public System.Collections.ArrayList C2S_SHOP_RECHARGE_XG;//6 充值申请

        public System.Collections.ArrayList C2S_SHOP_RECHARGE_WDJ;//7 充值申请

        public System.Collections.ArrayList C2S_SHOP_RECHARGE_QUICK;//8 充值申请

        public System.Collections.ArrayList C2S_SHOP_RECHARGE_JH;//9 充值申请

        /// <summary>
        /// Declared among the shop templates, but the constructor builds it from
        /// GameServerCmd.DIAMOND_CMD rather than LogonServerCmd.SHOP_CMD, so it goes to a different
        /// command group from its neighbours.
        /// </summary>
        public System.Collections.ArrayList C2S_RECRUIT_COIN;

        public System.Collections.ArrayList C2S_SHOP_RECHARGE_JQ;//10 充值申请

        public System.Collections.ArrayList C2S_RECHARGE_AB;//23 充值申请

        //Battle server 用

        public System.Collections.ArrayList C2S_FOCUS_REQUEST;//1 广播关注

        public System.Collections.ArrayList C2S_BATTLE_RESULT;//1 战斗结算

        public System.Collections.ArrayList C2S_BATTLE_SWEEP;//2 关卡扫荡

        public System.Collections.ArrayList C2S_BATTLE_BEGIN;//3 挑战关卡

        public System.Collections.ArrayList C2S_BATTLE_COUNT;//4 副本 挑战次数重置

        public System.Collections.ArrayList C2S_ZONE_STAR;//5 关卡星数领取

        public System.Collections.ArrayList C2S_MING_SHI;//6命市战斗领取经验

        public System.Collections.ArrayList C2S_SHANG_YE;//7领取商业区奖励

        public System.Collections.ArrayList C2S_SHANG_YE_BUY;//8 重置可领取的商业区

        public System.Collections.ArrayList C2S_SHANG_YE_GET;//9领取商业区奖励

        public System.Collections.ArrayList C2S_MIN_XIN_REFRESH;//10 民心关卡刷新

        public System.Collections.ArrayList C2S_MIN_XIN_GET;//11 抢民心

        public System.Collections.ArrayList C2S_ZHAN_CHANG_PAN_DUAN;//12 战场副本收益判断

        public System.Collections.ArrayList C2S_EXPLORE_RESULT;//14 宝藏战斗胜利

        public System.Collections.ArrayList C2S_EIGHT_FIGURE_SETTLE;//1 推演结算

        public System.Collections.ArrayList C2S_RESET_FIGURE;//3 重置推演副本数据

        public System.Collections.ArrayList C2S_EIGHT_FIGURE_AWARD;//2 领取推演星级奖励

        public System.Collections.ArrayList C2S_RESET_FIGURE_NEXT;//4 直接进入下一关

        public System.Collections.ArrayList C2S_RESET_FIGURE_WAR;//5 重置战斗数据

        public System.Collections.ArrayList C2S_RESET_FIGURE_BEGIN;//6 开始战斗

        public System.Collections.ArrayList C2S_TOWER_COMPLETE;//1 通天塔战斗结束

        public System.Collections.ArrayList C2S_TOWER_AWARD;//2 通天塔每5层宝箱领取

        public System.Collections.ArrayList C2S_TOWER_RESET;//3 重置通天塔今日挑战次数

        public System.Collections.ArrayList C2S_TOWER_SWEEP;//5 扫荡通天塔

        public System.Collections.ArrayList C2S_TOWER_BEGIN;//4 开始挑战

        public System.Collections.ArrayList C2S_TOWER_INIT;//6 请求通天塔初始化数据

        //Item server 用
        public System.Collections.ArrayList C2S_ITEM_SELL;//1 出售道具

        public System.Collections.ArrayList C2S_ITEM_USE;//2 使用道具

        public System.Collections.ArrayList C2S_ITEM_SYN;//3 道具打开合成

        public System.Collections.ArrayList C2S_ITEM_COMPOSE;//4 开始合成道具

        public System.Collections.ArrayList C2S_ITEM_UP_STAR;//5 装备升星

        public System.Collections.ArrayList C2S_ITEM_AUTO_SELL;//6 一键出售

        public System.Collections.ArrayList C2S_ITEM_BOX_AWARD;//7 单个宝箱物品领取

        public System.Collections.ArrayList C2S_ITEM_BOX_AWARD_ALL;//8 一键领取物品

        public System.Collections.ArrayList C2S_ITEM_EFFECT_USE;//9 状态药使用请求

        public System.Collections.ArrayList C2S_ITEM_COMPOSE_CHANGE;//10 完成合成动画请求

        

        public System.Collections.ArrayList C2S_MSG_GM_COMMAND;//1 GM命令
	
          //PlayerAttribute server 用

        public System.Collections.ArrayList C2S_PLAYER_DAILY_CHECK;//5 每日签到

        public System.Collections.ArrayList C2S_PLAYER_SETTING_NAME;//6 修改玩家姓名

        public System.Collections.ArrayList C2S_PLAYER_SETTING_ICON;//7 更改头像

        public System.Collections.ArrayList C2S_BATMAN_LEVEL_UP;//8 蝙蝠侠升级

        public System.Collections.ArrayList C2S_PLAYER_SKILL_POINT;//9 技能点购买

        public System.Collections.ArrayList C2S_PLAYER_DAILY_CHECK_TIME;//10 每日签到补签

        public System.Collections.ArrayList C2S_PLAYER_RESET_CHECK_TIME;//11 补领签到奖励

        public System.Collections.ArrayList C2S_PLAYER_FIRST_LOGIN_INFO;//12 第一次设置阵营

        public  System.Collections.ArrayList C2S_PLAYER_FIRST_LOGIN_NAME;//13 第一次设置名字

        public System.Collections.ArrayList C2S_PLAYER_GUIDE;//14 引导

        public System.Collections.ArrayList C2S_PLAYER_SETTING_TITLE;//15 玩家头衔显示

        public System.Collections.ArrayList C2S_BATMAN_EXCHANGE;//16 蝙蝠侠兑换

        public System.Collections.ArrayList C2S_GAME_NOTICE;//17 游戏公告

        public System.Collections.ArrayList C2S_PLAYER_RANK;//18 Rank表请求

        public System.Collections.ArrayList C2S_FIRST_LOGIN_PLACE;//20 国家

        public System.Collections.ArrayList C2S_EXCHANGE_CODE;//21 领取码领取物品

        public System.Collections.ArrayList C2S_DAILY_ADDSIGNGIFT;//22 补领昨日礼包领取

        public System.Collections.ArrayList C2S_DIAMOND_COIN;//4 金币购买

        public System.Collections.ArrayList C2S_DIAMOND_STRENTH;//5 体力购买

        public System.Collections.ArrayList C2S_DIAMOND_FOOD;//6 命石购买

        public System.Collections.ArrayList C2S_GET_GOODS;//1 获取可购买道具

        public System.Collections.ArrayList C2S_BUY_GOOD;//2 购买道具

        public System.Collections.ArrayList C2S_REFRESH_GOODS;//3 刷新道具

        public System.Collections.ArrayList C2S_DIAMOND_SKILL_POINT;//8 购买技能点

        public System.Collections.ArrayList C2S_HOLIDAY_BUYGIFT_GOLD;//9 礼物购买

        public System.Collections.ArrayList C2S_HOLIDAY_BUYGIFT_CUMULATIVE;//10 领取礼包购买奖励

        public System.Collections.ArrayList C2S_HOLIDAY_INIT;//11 节日活动礼包购买信息请求

        public System.Collections.ArrayList C2S_HOLIDAY_LUCKCARD;//7幸运牌活动

        //hero

        public System.Collections.ArrayList C2S_HERO_SET_DEED;//1 已拥有英雄领取结缘

        public System.Collections.ArrayList C2S_HERO_UP_QUALITY;//2 已拥有英雄进阶

        public System.Collections.ArrayList C2S_HERO_UP_STAR;//3 已拥有英雄升星

        public System.Collections.ArrayList C2S_HERO_UP_SKILL;//5 已拥有英雄技能升级

        public System.Collections.ArrayList C2S_HERO_SET_EQUIP;//6 已拥有英雄装备穿戴

        public System.Collections.ArrayList C2S_HERO_REMOVE_EQUIP;//7 已拥有英雄装备移除

        public System.Collections.ArrayList C2S_HERO_ACTIVE_EQUIP_SEAT;//8 已拥有英雄开启位置消耗命值

        public System.Collections.ArrayList C2S_HERO_UP_EXP;//9 已拥有英雄升级

        public System.Collections.ArrayList C2S_HERO_UP_LEVEL;//10 已拥有英雄等级上限提高

        public System.Collections.ArrayList C2S_HERO_COMPOSE;//11 已拥有英雄合成

        public System.Collections.ArrayList C2S_HERO_INFO;//12 获取英雄信息

        public System.Collections.ArrayList C2S_HERO_FETTER_UP;//13 已拥有英雄羁绊升级
        /// <summary>
        /// The hero weapon templates take second bytes 15 and 16, and no hero template here is
        /// numbered 14.
        /// </summary>
        public System.Collections.ArrayList C2S_HERO_WEAPON_ACTIVE;//15 已拥有英雄武器激活

        public System.Collections.ArrayList C2S_HERO_WEAPON_UP_EXP;//16 已拥有英雄武器升级
        //mail

        public System.Collections.ArrayList C2S_MAIL_GET_MAILS;//1 邮件列表

        public System.Collections.ArrayList C2S_MAIL_READ;//2 请求读取邮件

        public System.Collections.ArrayList C2S_QUEST_AWARD;//3领取任务奖励

        public System.Collections.ArrayList C2S_QUEST_TIME;//4请求10级后任务0点更新时间

        public System.Collections.ArrayList C2S_QUEST_ACTIVITY_AWARD;//5请求领取活动度奖励

        public System.Collections.ArrayList C2S_MAIL_PVP;//6请求pvp排行奖励邮件

        //pvp

        public System.Collections.ArrayList C2S_PVP_INIT;//1请求Pvp初始化

        public System.Collections.ArrayList C2S_PVP_CHANGE_FORMATION;//2请求更改Pvp出战阵型信息

        public System.Collections.ArrayList C2S_PVP_REFRESH_ENEMY;//3请求刷新敌人

        public System.Collections.ArrayList C2S_PVP_FIGHT;//4请求进入Pvp战斗

        public System.Collections.ArrayList C2S_PVP_FIGHT_END;//5请求退出Pvp战斗

        public System.Collections.ArrayList C2S_PVP_REFRESH_USED_COUNT;//6请求重置Pvp挑战次数

        public System.Collections.ArrayList C2S_PVP_RECORD;//7请求Pvp排名前10记录

        public System.Collections.ArrayList C2S_PVP_RECORD_INFO;//8请求Pvp排名前10详情信息

        //chat

        public System.Collections.ArrayList C2S_CHAT_WORLD_MSG;//1 世界消息

        public System.Collections.ArrayList C2S_CHAT_PRIVATE_MSG;//2 私聊消息

        public System.Collections.ArrayList C2S_CHAT_FAMILY_MSG;//3 公会消息

        public System.Collections.ArrayList C2S_CHAT_FORBID_ADD;//4 禁言

        public System.Collections.ArrayList C2S_CHAT_FORBID_DEL;//5 解禁

        public System.Collections.ArrayList C2S_CHAT_FAMILY_ADD;//6


        //活动接口

        public System.Collections.ArrayList C2S_ACTIVITY_GET;//1 活动奖励资格

        public System.Collections.ArrayList C2S_ACTIVITY_INIT;//2 活动数据初始化

        public System.Collections.ArrayList C2S_ACTIVITY_RESET;//3 活动重置

        //时限英雄

        public System.Collections.ArrayList C2S_TIME_HERO_INIT;// 6 时限英雄数据初始化

        public System.Collections.ArrayList C2S_TIME_HERO_BUY;//7 时限英雄购买

        //family

        public System.Collections.ArrayList C2S_FAMILY_INIT;//1 公会initial

        public System.Collections.ArrayList C2S_FAMILY_MEMBERS;//2 添加公会成员

        public System.Collections.ArrayList C2S_FAMILY_LEVEL_UP;//3 公会升级

        public System.Collections.ArrayList C2S_FAMILY_PRESTIGE_UP;//4 公会增加威望

        public System.Collections.ArrayList C2S_FAMILY_VISIT_AWARD;//5 公会情谊点领取

        public System.Collections.ArrayList C2S_FAMILY_VISIT_REFRESH;//6 公会情谊点刷新

        public System.Collections.ArrayList C2S_FAMILY_VISIT_INIT;//7 公会情谊initial

        //军团
        public System.Collections.ArrayList C2S_LEGION_ADDLEGION;//1 军团创建
        public System.Collections.ArrayList C2S_LEGION_UPDATENOTICE;//2 更新公告
        public System.Collections.ArrayList C2S_LEGION_GETPLAYEROFLEGION;//3 获取本军团成员
        public System.Collections.ArrayList C2S_LEGION_JOINLEGION;//4 申请加入军团
        public System.Collections.ArrayList C2S_LEGION_GETAPPLYLEGION;//5 获取申请列表
        public System.Collections.ArrayList C2S_LEGION_LEGIONVERIFICATE;//6 验证
        public System.Collections.ArrayList C2S_LEGION_CHANGEPLAYERRANK;//7 调整成员行军团秘书长
        public System.Collections.ArrayList C2S_LEGION_DISBANDLEGION;//8 解除军团
        public System.Collections.ArrayList C2S_LEGION_GETLEGIONLIST;//9 获得军团列表
        public System.Collections.ArrayList C2S_LEGION_GETLEGIONBYLEGIONID;//10 通过军团id获得军团信息
        public System.Collections.ArrayList C2S_LEGION_LEGIONVISIT;//11 魄力战斗
        public System.Collections.ArrayList C2S_LEGION_LEGIONRECEIVE;//12 魄力领取
        public System.Collections.ArrayList C2S_LEGION_LEGIONQUEST;//13 军团任务
        public System.Collections.ArrayList C2S_LEGION_GETLEIONBYPLAYERID;//14 通过玩家id获得军团信息
        public System.Collections.ArrayList C2S_LEGION_GETQUEST;//15 军团任务
        public System.Collections.ArrayList C2S_LEGION_FIXLEGIONSET;//16 修改军团资料
        public System.Collections.ArrayList C2S_LEGION_AUTOVISIT;//17 自动战斗

        /// <summary>
        /// Every list built here has exactly three elements in fixed positions: the string at index
        /// 0, the command byte at index 1 and the second byte at index 2, each number cast to byte.
        /// The assignments follow neither the field declarations nor the byte values. That does no
        /// harm, because each list is reached through its own field and not by position.
        /// </summary>
        public Client2ServerList()
        {
            // Read before any list is built and stored in the static field, so it is set even when
            // an instance is created directly instead of through GetInst. Any later construction
            // overwrites it.
            DeviceIdentifier = SystemInfo.deviceUniqueIdentifier;
            // Unlike the other login templates, its command byte is the literal 5 rather than a
            // LogonServerCmd member. Its string has three letters, while the LOGIN_PERMIT logins
            // below have between two and eight.
            C2S_LOGIN_LONG = new System.Collections.ArrayList()
            {
                "IsI", (byte)5,(byte)1
            };

            // First of nine templates that share LogonServerCmd.LOGIN_PERMIT, so the second byte
            // is what tells them apart: 1 here, then 5, 17, 18, 19, 20, 21, 24 and 25 in the
            // assignments that follow.
            C2S_LOGIN = new System.Collections.ArrayList()
            {
                "sssIss", (byte)LogonServerCmd.LOGIN_PERMIT,(byte)1
            };

            // Identical to C2S_LOGIN except for the second byte, 5. The WDJ, QUICK and JIANQU
            // templates below repeat the same six-letter string with 19, 20 and 25.
            C2S_LOGIN_XIAOMI = new System.Collections.ArrayList()
            {
                "sssIss", (byte)LogonServerCmd.LOGIN_PERMIT,(byte)5
            };

	         // The eight-letter string is the longest among the logins, two more leading 's'
	         // letters than C2S_LOGIN. JUNHAI below reuses this exact string with second byte 21.
	         C2S_LOGIN_LJ = new System.Collections.ArrayList()
            {
                "sssssIss", (byte)LogonServerCmd.LOGIN_PERMIT,(byte)17
            };
	
	         // The five-letter string drops one leading 's' compared with C2S_LOGIN, so the list
	         // differs from the six-letter logins in both string and second byte.
	         C2S_LOGIN_XG = new System.Collections.ArrayList()
            {
                "ssIss", (byte)LogonServerCmd.LOGIN_PERMIT,(byte)18
            };
	
            C2S_LOGIN_WDJ = new System.Collections.ArrayList()
            {
                "sssIss", (byte)LogonServerCmd.LOGIN_PERMIT,(byte)19
            };

            // Gets second byte 20 even though the field's trailing comment carries no number.
            C2S_LOGIN_QUICK = new System.Collections.ArrayList()
            {
                "sssIss", (byte)LogonServerCmd.LOGIN_PERMIT,(byte)20
            };
		
        C2S_LOGIN_JUNHAI = new System.Collections.ArrayList()
            {
                "sssssIss", (byte)LogonServerCmd.LOGIN_PERMIT,(byte)21
            };
        
        // The only LOGIN_PERMIT template whose string has no 's'. Its byte 24 comes after JUNHAI's
        // 21, and 22 and 23 appear below only under SHOP_CMD, so the two groups do not collide.
        C2S_LOGIN_RECORDLOG = new System.Collections.ArrayList()
            {
                "II", (byte)LogonServerCmd.LOGIN_PERMIT,(byte)24
            };
        
        // Last LOGIN_PERMIT template built, with second byte 25, the highest in that group.
        C2S_LOGIN_JIANQU = new System.Collections.ArrayList()
            {
                "sssIss", (byte)LogonServerCmd.LOGIN_PERMIT,(byte)25
            };
        //logon server 用
        C2S_SHOP_RECHARGE = new System.Collections.ArrayList()
            {
                "II", (byte)LogonServerCmd.SHOP_CMD,(byte)1
            };

            // SHOP_CMD templates use second bytes 1 to 10 and 21 to 23. With the single letter
            // 'I', this is the shortest string in that group.
            C2S_SHOP_GET_RECHARGE = new System.Collections.ArrayList()
            {
                "I", (byte)LogonServerCmd.SHOP_CMD,(byte)2
            };

            // 'IIs' is the first recharge string to end in 's'. The platform recharges that follow
            // mostly use the shorter 'Is'.
            C2S_SHOP_RECHARGE_APPSTORE = new System.Collections.ArrayList()
            {
                "IIs", (byte)LogonServerCmd.SHOP_CMD,(byte)3
            };

            // Shares the string 'Is' with the XIAOMI, LJ, TBT, XG, WDJ, QUICK and JH recharges, so
            // among these eight lists only the second byte differs.
            C2S_SHOP_GET_MONTH_AWARD = new System.Collections.ArrayList()
            {
                "Is", (byte)LogonServerCmd.SHOP_CMD,(byte)4
            };

            C2S_SHOP_RECHARGE_XIAOMI = new System.Collections.ArrayList()
            {
                "Is", (byte)LogonServerCmd.SHOP_CMD,(byte)5
            };

	        // Second byte 21 under SHOP_CMD, while the LJ login uses 17 under LOGIN_PERMIT, so the
	        // login and recharge templates for one platform do not share numbers.
	        C2S_SHOP_RECHARGE_LJ = new System.Collections.ArrayList()
            {
                "Is", (byte)LogonServerCmd.SHOP_CMD,(byte)21
            };

        
            // Second byte 22 even though its trailing comment has no number. It sits next to LJ's
            // 21 rather than with the single-digit recharges.
            C2S_SHOP_RECHARGE_TBT = new System.Collections.ArrayList()
            {
                "Is", (byte)LogonServerCmd.SHOP_CMD,(byte)22
            };

	        // Built after TBT (22) although its byte is 6. Assignment order has no effect on the
	        // lists.
	        C2S_SHOP_RECHARGE_XG = new System.Collections.ArrayList()
            {
                "Is", (byte)LogonServerCmd.SHOP_CMD,(byte)6
            };

            C2S_SHOP_RECHARGE_WDJ = new System.Collections.ArrayList()
            {
                "Is", (byte)LogonServerCmd.SHOP_CMD,(byte)7
            };

            C2S_SHOP_RECHARGE_QUICK = new System.Collections.ArrayList()
            {
                "Is", (byte)LogonServerCmd.SHOP_CMD,(byte)8
            };

        C2S_SHOP_RECHARGE_JH = new System.Collections.ArrayList()
            {
                "Is", (byte)LogonServerCmd.SHOP_CMD,(byte)9
            };

            // Built from GameServerCmd.DIAMOND_CMD with second byte 7 and string 'III', the same
            // three values C2S_HOLIDAY_LUCKCARD receives further down, so the two lists have equal
            // contents.
            C2S_RECRUIT_COIN = new System.Collections.ArrayList()
            {
                "III", (byte)GameServerCmd.DIAMOND_CMD,(byte)7
            };


        // 'IsI' adds a trailing 'I' to the 'Is' string used by most platform recharges, with
        // second byte 10.
        C2S_SHOP_RECHARGE_JQ = new System.Collections.ArrayList()
            {
                "IsI", (byte)LogonServerCmd.SHOP_CMD,(byte)10
            };

        // 'Isss' with second byte 23, the highest value used under SHOP_CMD.
        C2S_RECHARGE_AB = new System.Collections.ArrayList()
            {
                "Isss", (byte)LogonServerCmd.SHOP_CMD,(byte)23
            };

        //Battle server 用
        C2S_FOCUS_REQUEST = new System.Collections.ArrayList()
        {
            "II", (byte)19,(byte)1
        };

        // Eleven 'I' letters, second in length only to C2S_TOWER_COMPLETE's twelve. BATTLE_CMD
        // second bytes run 1 to 12 and then 14 for C2S_EXPLORE_RESULT, with no template on 13. The
        // focus request just above is built with the literal command byte 19.
        C2S_BATTLE_RESULT = new System.Collections.ArrayList()
            {
                "IIIIIIIIIII",(byte)GameServerCmd.BATTLE_CMD,(byte)1
            };

            // Five letters with second byte 2, one letter longer than the 'IIII' of BEGIN, COUNT
            // and ZONE_STAR.
            C2S_BATTLE_SWEEP = new System.Collections.ArrayList()
            {
                "IIIII",(byte)GameServerCmd.BATTLE_CMD,(byte)2
            };

            C2S_BATTLE_BEGIN = new System.Collections.ArrayList()
            {
                "IIII",(byte)GameServerCmd.BATTLE_CMD,(byte)3
            };

            // Same 'IIII' string as C2S_BATTLE_BEGIN and C2S_ZONE_STAR. The three lists differ
            // only in the second byte: 3, 4 and 5.
            C2S_BATTLE_COUNT = new System.Collections.ArrayList()
            {
                "IIII",(byte)GameServerCmd.BATTLE_CMD,(byte)4
            };

            C2S_ZONE_STAR = new System.Collections.ArrayList()
            {
                "IIII",(byte)GameServerCmd.BATTLE_CMD,(byte)5
            };

            C2S_MING_SHI = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.BATTLE_CMD,(byte)6
            };

            // Six 'I' letters with second byte 7. BUY and GET below share the shorter 'II' with 8
            // and 9.
            C2S_SHANG_YE = new System.Collections.ArrayList()
            {
                "IIIIII",(byte)GameServerCmd.BATTLE_CMD,(byte)7
            };

            C2S_SHANG_YE_BUY = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.BATTLE_CMD,(byte)8
            };

             C2S_SHANG_YE_GET = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.BATTLE_CMD,(byte)9
            };

	        // REFRESH and GET below share 'III' and differ only in the second byte, 10 and 11.
	        C2S_MIN_XIN_REFRESH = new System.Collections.ArrayList()
            {
                "III",(byte)GameServerCmd.BATTLE_CMD,(byte)10
            };

        

            C2S_MIN_XIN_GET = new System.Collections.ArrayList()
            {
                "III",(byte)GameServerCmd.BATTLE_CMD,(byte)11
            };

                // Second byte 12, the last consecutive BATTLE_CMD value before C2S_EXPLORE_RESULT
                // skips to 14.
                C2S_ZHAN_CHANG_PAN_DUAN = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.BATTLE_CMD,(byte)12
            };

            // 宝藏战斗胜利

            C2S_EXPLORE_RESULT = new System.Collections.ArrayList()
            {
                "III",(byte)GameServerCmd.BATTLE_CMD,(byte)14
            };


            // EIGHT_CMD templates take second bytes 1 to 6, assigned in the order 1, 3, 2, 4, 5,
            // 6. That follows the field declarations rather than the numbers.
            C2S_EIGHT_FIGURE_SETTLE = new System.Collections.ArrayList()
            {
                "IIII",	(byte)GameServerCmd.EIGHT_CMD,(byte)1
            };

            C2S_RESET_FIGURE = new System.Collections.ArrayList()
            {
                "I",	(byte)GameServerCmd.EIGHT_CMD,(byte)3
            };

            C2S_EIGHT_FIGURE_AWARD = new System.Collections.ArrayList()
            {
                "II",	(byte)GameServerCmd.EIGHT_CMD,(byte)2
            };

          C2S_RESET_FIGURE_NEXT = new System.Collections.ArrayList()
            {
                "II",	(byte)GameServerCmd.EIGHT_CMD,(byte)4
            };

          C2S_RESET_FIGURE_WAR = new System.Collections.ArrayList()
            {
                "II",	(byte)GameServerCmd.EIGHT_CMD,(byte)5
            };

          // The single-letter string with second byte 6 closes the EIGHT_CMD group.
          C2S_RESET_FIGURE_BEGIN = new System.Collections.ArrayList()
            {
                "I",	(byte)GameServerCmd.EIGHT_CMD,(byte)6
            };
        //通天塔
            C2S_TOWER_COMPLETE = new System.Collections.ArrayList()
            {
                "IIIIIIIIIIII",(byte)GameServerCmd.TOWER_CMD,(byte)1
            };

            // TOWER_CMD templates use second bytes 1 to 6. The complete template just above has
            // twelve 'I' letters, the longest string in the class.
            C2S_TOWER_AWARD = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.TOWER_CMD,(byte)2
            };

            C2S_TOWER_RESET = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.TOWER_CMD,(byte)3
            };

            // Built before SWEEP, so the bytes go 4 then 5 even though the fields declare SWEEP
            // first. Either order yields the same lists.
            C2S_TOWER_BEGIN = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.TOWER_CMD,(byte)4
            };

            C2S_TOWER_SWEEP = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.TOWER_CMD,(byte)5
            };

             // Second byte 6 with 'II', last of the tower templates.
             C2S_TOWER_INIT = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.TOWER_CMD,(byte)6
            };

            //Item server 用 
            C2S_ITEM_SELL = new System.Collections.ArrayList()
            {
                "III",(byte)GameServerCmd.ITEM_CMD,(byte)1
            };

            // 'IIb' is the first string here with a 'b'. The others are C2S_PVP_FIGHT_END, the
            // world chat message, C2S_FAMILY_VISIT_REFRESH and three legion templates.
            C2S_ITEM_USE = new System.Collections.ArrayList()
            {
                "IIb",(byte)GameServerCmd.ITEM_CMD,(byte)2
            };

            C2S_ITEM_SYN = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.ITEM_CMD,(byte)3
            };

            C2S_ITEM_COMPOSE = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.ITEM_CMD,(byte)4
            };

            // 'IIs' with second byte 5 is the only ITEM_CMD string containing an 's'.
            C2S_ITEM_UP_STAR = new System.Collections.ArrayList()
            {
                "IIs",(byte)GameServerCmd.ITEM_CMD,(byte)5
            };

             // The single-letter string with second byte 6 is the shortest in the item group.
             C2S_ITEM_AUTO_SELL= new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.ITEM_CMD,(byte)6
            };

             C2S_ITEM_BOX_AWARD= new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.ITEM_CMD,(byte)7
            };

             C2S_ITEM_BOX_AWARD_ALL= new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.ITEM_CMD,(byte)8
            };

             C2S_ITEM_EFFECT_USE= new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.ITEM_CMD,(byte)9
            };

              // ITEM_CMD second bytes run 1 to 10 with no gaps. This template ends the item group.
              C2S_ITEM_COMPOSE_CHANGE= new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.ITEM_CMD,(byte)10
            };

            //gmCmd

            C2S_MSG_GM_COMMAND = new System.Collections.ArrayList()
            {
                "Is",(byte)GameServerCmd.GMCMD_CMD,(byte)1
            };

        //playerAttribute

             C2S_PLAYER_DAILY_CHECK = new System.Collections.ArrayList()
             {
                 "II", (byte)GameServerCmd.PLAYER_ATTRIBUTE, (byte)5
             };

            // 'IsssI' with second byte 6. PLAYER_ATTRIBUTE second bytes start at 5 and run to 22,
            // with no template on 19.
            C2S_PLAYER_SETTING_NAME = new System.Collections.ArrayList()
            {
                 "IsssI", (byte)GameServerCmd.PLAYER_ATTRIBUTE, (byte)6     
            };

            C2S_PLAYER_SETTING_ICON = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.PLAYER_ATTRIBUTE,(byte)7
            };

            C2S_BATMAN_LEVEL_UP = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.PLAYER_ATTRIBUTE,(byte)8
            };

            C2S_PLAYER_SKILL_POINT = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.PLAYER_ATTRIBUTE,(byte)9
            };

            C2S_PLAYER_DAILY_CHECK_TIME = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.PLAYER_ATTRIBUTE,(byte)10
            };

            C2S_PLAYER_RESET_CHECK_TIME = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.PLAYER_ATTRIBUTE,(byte)11
            };

            C2S_PLAYER_FIRST_LOGIN_INFO = new System.Collections.ArrayList()
            {
                "IsI",(byte)GameServerCmd.PLAYER_ATTRIBUTE,(byte)12
            };

            // Eight letters, 'IsssIIIs', the longest string in the PLAYER_ATTRIBUTE group. It
            // starts with the same five letters as C2S_PLAYER_SETTING_NAME.
            C2S_PLAYER_FIRST_LOGIN_NAME = new System.Collections.ArrayList()
            {
                "IsssIIIs",(byte)GameServerCmd.PLAYER_ATTRIBUTE,(byte)13
            };

            C2S_PLAYER_GUIDE = new System.Collections.ArrayList()
            {
                "III",(byte)GameServerCmd.PLAYER_ATTRIBUTE,(byte)14
            };

            C2S_PLAYER_SETTING_TITLE = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.PLAYER_ATTRIBUTE,(byte)15
            };

            C2S_BATMAN_EXCHANGE = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.PLAYER_ATTRIBUTE,(byte)16
            };

            C2S_GAME_NOTICE = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.PLAYER_ATTRIBUTE,(byte)17
            };

            C2S_PLAYER_RANK = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.PLAYER_ATTRIBUTE,(byte)18
            };

            // Second byte 20 follows C2S_PLAYER_RANK's 18, leaving 19 unused in this group.
            C2S_FIRST_LOGIN_PLACE = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.PLAYER_ATTRIBUTE,(byte)20
            };

            C2S_EXCHANGE_CODE = new System.Collections.ArrayList()
            {
                "Is",(byte)GameServerCmd.PLAYER_ATTRIBUTE,(byte)21
            };

            // Second byte 22, the highest PLAYER_ATTRIBUTE value and the last template in that
            // group.
            C2S_DAILY_ADDSIGNGIFT = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.PLAYER_ATTRIBUTE,(byte)22
            };

            //钻石活动 

            C2S_DIAMOND_COIN= new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.DIAMOND_CMD,(byte)4
            };

            // DIAMOND_CMD templates are built in the order 4, 5, 6, then 1, 2, 3, then 8 to 11,
            // and 7 last. Together with C2S_RECRUIT_COIN on 7, the group uses every value from 1
            // to 11.
            C2S_DIAMOND_STRENTH = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.DIAMOND_CMD,(byte)5
            };

            C2S_DIAMOND_FOOD = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.DIAMOND_CMD,(byte)6
            };

            C2S_GET_GOODS = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.DIAMOND_CMD,(byte)1
            };

            C2S_BUY_GOOD = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.DIAMOND_CMD,(byte)2
            };

            C2S_REFRESH_GOODS = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.DIAMOND_CMD,(byte)3
            };

            // Second byte 8 under DIAMOND_CMD, separate from C2S_PLAYER_SKILL_POINT's 9 under
            // PLAYER_ATTRIBUTE. Both lists carry the single-letter string 'I'.
            C2S_DIAMOND_SKILL_POINT = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.DIAMOND_CMD,(byte)8
            };

            C2S_HOLIDAY_BUYGIFT_GOLD = new System.Collections.ArrayList()
            {
                "III",(byte)GameServerCmd.DIAMOND_CMD,(byte)9
            };

            C2S_HOLIDAY_BUYGIFT_CUMULATIVE = new System.Collections.ArrayList()
            {
                "III",(byte)GameServerCmd.DIAMOND_CMD,(byte)10
            };

            C2S_HOLIDAY_INIT = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.DIAMOND_CMD,(byte)11
            };

            // Same string, command and second byte as C2S_RECRUIT_COIN: 'III', DIAMOND_CMD and 7.
            C2S_HOLIDAY_LUCKCARD = new System.Collections.ArrayList()
            {
                "III",(byte)GameServerCmd.DIAMOND_CMD,(byte)7
            };



            //hero

             C2S_HERO_SET_DEED = new System.Collections.ArrayList()
            {
                "III",(byte)GameServerCmd.HERO_CMD,(byte)1
            };


             // HERO_CMD second bytes run 1, 2, 3, then 5 to 13, 15 and 16. No template here uses 4
             // or 14.
             C2S_HERO_UP_QUALITY = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.HERO_CMD,(byte)2
            };

            C2S_HERO_UP_STAR = new System.Collections.ArrayList()
            {
                "IIII",(byte)GameServerCmd.HERO_CMD,(byte)3
            };

            C2S_HERO_UP_SKILL = new System.Collections.ArrayList()
            {
                "III",(byte)GameServerCmd.HERO_CMD,(byte)5
            };

            C2S_HERO_SET_EQUIP = new System.Collections.ArrayList()
            {
                "IIII",(byte)GameServerCmd.HERO_CMD,(byte)6
            };

            C2S_HERO_REMOVE_EQUIP = new System.Collections.ArrayList()
            {
                "III",(byte)GameServerCmd.HERO_CMD,(byte)7
            };

              C2S_HERO_ACTIVE_EQUIP_SEAT = new System.Collections.ArrayList()
            {
                "III",(byte)GameServerCmd.HERO_CMD,(byte)8
            };

           C2S_HERO_UP_EXP = new System.Collections.ArrayList()
            {
                "IIII",(byte)GameServerCmd.HERO_CMD,(byte)9
            };

            C2S_HERO_UP_LEVEL = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.HERO_CMD,(byte)10
            };

            C2S_HERO_COMPOSE= new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.HERO_CMD,(byte)11
            };

            // 'IcI' is the only string in the class containing a 'c'.
            C2S_HERO_INFO =new System.Collections.ArrayList()
            {
                "IcI",(byte)GameServerCmd.HERO_CMD,(byte)12
            };

            C2S_HERO_FETTER_UP = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.HERO_CMD,(byte)13
            };

            C2S_HERO_WEAPON_ACTIVE = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.HERO_CMD,(byte)15
            };

            // Uses the same 'IIII' string as C2S_HERO_UP_EXP, so the two lists differ only in the
            // second byte, 16 against 9.
            C2S_HERO_WEAPON_UP_EXP = new System.Collections.ArrayList()
            {
                "IIII",(byte)GameServerCmd.HERO_CMD,(byte)16
            };




            //mail

            C2S_MAIL_GET_MAILS = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.MAIL_CMD,(byte)1
            };

            // MAIL_CMD also carries the quest templates below. All six share one sequence of
            // second bytes from 1 to 6.
            C2S_MAIL_READ = new System.Collections.ArrayList()
            {
                "Is",(byte)GameServerCmd.MAIL_CMD,(byte)2
            };

            // The quest requests use MAIL_CMD with bytes 3, 4 and 5, continuing after the two mail
            // templates.
            C2S_QUEST_AWARD = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.MAIL_CMD,(byte)3
            };

            C2S_QUEST_TIME = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.MAIL_CMD,(byte)4
            };

            C2S_QUEST_ACTIVITY_AWARD = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.MAIL_CMD,(byte)5
            };

            C2S_MAIL_PVP = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.MAIL_CMD,(byte)6
            };



            //pvp

            C2S_PVP_INIT = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.ARENA_CMD,(byte)1
            };

            // Six 'I' letters, the longest ARENA_CMD string. Arena second bytes run 1 to 8 without
            // gaps.
            C2S_PVP_CHANGE_FORMATION = new System.Collections.ArrayList()
            {
                "IIIIII",(byte)GameServerCmd.ARENA_CMD,(byte)2
            };

            C2S_PVP_REFRESH_ENEMY = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.ARENA_CMD,(byte)3
            };

            C2S_PVP_FIGHT = new System.Collections.ArrayList()
            {
                "III",(byte)GameServerCmd.ARENA_CMD,(byte)4
            };

            // 'IIbss' is the only ARENA_CMD string with a 'b' or more than one 's'.
            C2S_PVP_FIGHT_END = new System.Collections.ArrayList()
            {
                "IIbss",(byte)GameServerCmd.ARENA_CMD,(byte)5
            };

            C2S_PVP_REFRESH_USED_COUNT = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.ARENA_CMD,(byte)6
            };

            C2S_PVP_RECORD = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.ARENA_CMD,(byte)7
            };

            // 'Is' with second byte 8 closes the arena group.
            C2S_PVP_RECORD_INFO = new System.Collections.ArrayList()
            {
                "Is",(byte)GameServerCmd.ARENA_CMD,(byte)8
            };


            //chat

            C2S_CHAT_WORLD_MSG = new System.Collections.ArrayList()
            {
                "sb", (byte)GameServerCmd.CHAT_CMD,(byte)1
            };

             // Among the GameServerCmd templates, only the world chat ('sb') and family chat ('s')
             // strings begin with 's'. The private message keeps a leading 'I'.
             C2S_CHAT_PRIVATE_MSG =new System.Collections.ArrayList()
            {
               "Is", (byte)GameServerCmd.CHAT_CMD,(byte)2
            };

             C2S_CHAT_FAMILY_MSG =new System.Collections.ArrayList()
            {
               "s", (byte)GameServerCmd.CHAT_CMD,(byte)3
            };

            C2S_CHAT_FORBID_ADD = new System.Collections.ArrayList()
            {
               "I", (byte)GameServerCmd.CHAT_CMD,(byte)4
            };

             C2S_CHAT_FORBID_DEL = new System.Collections.ArrayList()
            {
               "I", (byte)GameServerCmd.CHAT_CMD,(byte)5
            };

              // Keeps the three-element shape even though its string is empty.
              // C2S_LEGION_LEGIONQUEST is the only other template built with an empty string.
              C2S_CHAT_FAMILY_ADD=new System.Collections.ArrayList()
            {
               "", (byte)GameServerCmd.CHAT_CMD,(byte)6
            };

             //活动 

             C2S_ACTIVITY_GET = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.ACTIVITY_CMD,(byte)1
            };

             // ACTIVITY_CMD activity templates use second bytes 1 to 3, and the time-limited hero
             // templates below continue the same group at 6 and 7.
             C2S_ACTIVITY_INIT = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.ACTIVITY_CMD,(byte)2
            };

             // The single-letter string with second byte 3, the same shape as C2S_ACTIVITY_INIT
             // but a different second byte.
             C2S_ACTIVITY_RESET = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.ACTIVITY_CMD,(byte)3
            };

            //时限英雄

          C2S_TIME_HERO_INIT = new System.Collections.ArrayList()
            {
          "I",(byte)GameServerCmd.ACTIVITY_CMD,(byte)6
            };

        // Second byte 7 under ACTIVITY_CMD. No template here uses 4 or 5 in that group.
        C2S_TIME_HERO_BUY = new System.Collections.ArrayList()
            {
          "II",(byte)GameServerCmd.ACTIVITY_CMD,(byte)7
            };


            //family

            C2S_FAMILY_INIT = new System.Collections.ArrayList()
            {
                 "I",(byte)GameServerCmd.FAMILY_CMD,(byte)1
            };

            // FAMILY_CMD second bytes run 1 to 7 in declaration order.
            C2S_FAMILY_MEMBERS =new System.Collections.ArrayList()
            {
                 "II",(byte)GameServerCmd.FAMILY_CMD,(byte)2
            };

            C2S_FAMILY_LEVEL_UP = new System.Collections.ArrayList()
            {
                 "I",(byte)GameServerCmd.FAMILY_CMD,(byte)3
            };

            // 'III' with second byte 4, the longest FAMILY_CMD string.
            C2S_FAMILY_PRESTIGE_UP = new System.Collections.ArrayList()
            {
                 "III",(byte)GameServerCmd.FAMILY_CMD,(byte)4
            };

            C2S_FAMILY_VISIT_AWARD = new System.Collections.ArrayList()
            {
                 "II",(byte)GameServerCmd.FAMILY_CMD,(byte)5
            };

            // 'Ib' with second byte 6 is the only FAMILY_CMD string with a 'b'.
            C2S_FAMILY_VISIT_REFRESH = new System.Collections.ArrayList()
            {
                 "Ib",(byte)GameServerCmd.FAMILY_CMD,(byte)6
            };

            // Second byte 7 closes the family group.
            C2S_FAMILY_VISIT_INIT = new System.Collections.ArrayList()
            {
                 "I",(byte)GameServerCmd.FAMILY_CMD,(byte)7
            };

            //军团stAddLegion
            C2S_LEGION_ADDLEGION = new System.Collections.ArrayList()
            {
                "IsIbIs",(byte)GameServerCmd.LEGION_CMD,(byte)1
            };

            //stUpdateNotice
            C2S_LEGION_UPDATENOTICE = new System.Collections.ArrayList()
            {
                "IIs",(byte)GameServerCmd.LEGION_CMD,(byte)2
            };

            //stGetPlayerOfLegion
            C2S_LEGION_GETPLAYEROFLEGION = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.LEGION_CMD,(byte)3
            };

            //stJoinLegion
            C2S_LEGION_JOINLEGION = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.LEGION_CMD,(byte)4
            };

            //stGetApplyLegion
            C2S_LEGION_GETAPPLYLEGION = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.LEGION_CMD,(byte)5
            };

            //stLegionVerificate		
            C2S_LEGION_LEGIONVERIFICATE = new System.Collections.ArrayList()
            {
                "IIIb",(byte)GameServerCmd.LEGION_CMD,(byte)6
            };

            //stChangePlayerRank
            C2S_LEGION_CHANGEPLAYERRANK = new System.Collections.ArrayList()
            {
                "IIII",(byte)GameServerCmd.LEGION_CMD,(byte)7
            };

            //stDisbandLegion
            C2S_LEGION_DISBANDLEGION = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.LEGION_CMD,(byte)8
            };

            //stGetLegionList
            C2S_LEGION_GETLEGIONLIST = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.LEGION_CMD,(byte)9
            };

            //stGetLegionByLegionId
            C2S_LEGION_GETLEGIONBYLEGIONID = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.LEGION_CMD,(byte)10
            };

            //stLegionVisit
            C2S_LEGION_LEGIONVISIT = new System.Collections.ArrayList()
            {
                "III",(byte)GameServerCmd.LEGION_CMD,(byte)11
            };

            //stLegionReceive
            C2S_LEGION_LEGIONRECEIVE = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.LEGION_CMD,(byte)12
            };

            //stLegionQuest
            C2S_LEGION_LEGIONQUEST = new System.Collections.ArrayList()
            {
                "",(byte)GameServerCmd.LEGION_CMD,(byte)13
            };

            //stsGetLeionByPlayerId
            C2S_LEGION_GETLEIONBYPLAYERID = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.LEGION_CMD,(byte)14
            };

            //stsGetQuesttByPlayerId
            C2S_LEGION_GETQUEST = new System.Collections.ArrayList()
            {
                "I",(byte)GameServerCmd.LEGION_CMD,(byte)15
            };

            // 'IIIIb' with second byte 16, one of the three legion strings ending or containing a
            // 'b'.
            C2S_LEGION_FIXLEGIONSET = new System.Collections.ArrayList()
            {
                "IIIIb",(byte)GameServerCmd.LEGION_CMD,(byte)16
            };

            // LEGION_CMD templates use second bytes 1 to 17 with no gaps. This is the last list
            // the constructor builds.
            C2S_LEGION_AUTOVISIT = new System.Collections.ArrayList()
            {
                "II",(byte)GameServerCmd.LEGION_CMD,(byte)17
            };
        }

        /// <summary>
        /// Creates the shared instance on the first call, which is also when DeviceIdentifier is
        /// set and the lists are built. Later calls return the cached object, so all callers share
        /// the same ArrayList objects, and a change one caller makes to a list is seen by every
        /// later reader.
        /// </summary>
        public static Client2ServerList GetInst()
        {
            // Null only before the first call or after m_Inst has been set back to null.
            if(m_Inst == null)
            {
                m_Inst = new Client2ServerList();
            }

            // Returns the same object on every call until m_Inst is replaced.
            return m_Inst;
        }
    };
