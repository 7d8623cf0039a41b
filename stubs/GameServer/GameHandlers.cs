// Stand-in for the game server's request handlers: each answer is computed from the request and
// the one player's state, and written in the exact read order of the client's *Service that
// handles the reply's module (LoginService, RoleService, ActivityService, RoleResourseService,
// LegionService, RechargeVipService).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    public class GameHandlers : Handlers
    {
        // Login replies (LoginService sub-commands)
        private const byte LOGIN_FORBID_CREATE = 2;
        private const byte LOGIN_PASSWORD_WRONG = 8;
        private const byte LOGIN_RECOREDOG_SYNC = 10;

        // Role replies (RoleService sub-commands)
        private const byte ROLE_INIT_ROLE_INFO = 1;
        private const byte ROLE_SKILL_POINT = 9;
        private const byte ROLE_DAILYCHECK_TIME = 10;
        private const byte ROLE_RESET_CHECK_TIME = 11;
        private const byte ROLE_FIRST_LOGIN_STEP = 14;
        private const byte ROLE_NOTICERet = 26;

        // ActivityService, RoleResourseService, LegionService, RechargeVipService sub-commands
        private const byte ACTIVITY_SYNC_ACTI_INFO = 2;
        private const byte ACTIVITY_SYNC_TIME_HERO_INIT = 6;
        private const byte SHOP_HOLIDAY_INIT = 11;
        private const byte LEGION_SYNC_LEGIONINFO = 8;
        private const byte RECHARGE_DIAMOND_SERVICE = 1;
        private const byte RECHARGE_APP_STORE = 3;

        /// <summary>The time format of the server's date strings.</summary>
        public const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        public GameHandlers(GameServerHost host)
            : base(host)
        {
        }

        public void Register()
        {
            Client2ServerList c2s = Client2ServerList.GetInst();
            // Every account login shares the "sssIss" layout: account, token, zone, platform,
            // device info, guid.
            m_Host.Register(c2s.C2S_LOGIN_JIANQU, OnLogin);
            m_Host.Register(c2s.C2S_LOGIN, OnLogin);
            m_Host.Register(c2s.C2S_LOGIN_XIAOMI, OnLogin);
            m_Host.Register(c2s.C2S_LOGIN_WDJ, OnLogin);
            m_Host.Register(c2s.C2S_LOGIN_QUICK, OnLogin);
            m_Host.Register(c2s.C2S_LOGIN_RECORDLOG, OnRecordLog);
            m_Host.Register(c2s.C2S_PLAYER_GUIDE, OnGuide);
            m_Host.Register(c2s.C2S_PLAYER_DAILY_CHECK_TIME, OnDailyCheckTime);
            m_Host.Register(c2s.C2S_PLAYER_RESET_CHECK_TIME, OnResetCheckTime);
            m_Host.Register(c2s.C2S_PLAYER_SKILL_POINT, OnSkillPoint);
            m_Host.Register(c2s.C2S_GAME_NOTICE, OnGameNotice);
            m_Host.Register(c2s.C2S_ACTIVITY_INIT, OnActivityInit);
            m_Host.Register(c2s.C2S_TIME_HERO_INIT, OnTimeHeroInit);
            m_Host.Register(c2s.C2S_HOLIDAY_INIT, OnHolidayInit);
            m_Host.Register(c2s.C2S_LEGION_GETLEIONBYPLAYERID, OnLegionByPlayer);
            // Recharges: the trade id (or recharge id) names the Recharge_Common row.
            m_Host.Register(c2s.C2S_SHOP_RECHARGE, req => Recharge(RECHARGE_DIAMOND_SERVICE, req.GetInt(1)));
            m_Host.Register(c2s.C2S_SHOP_RECHARGE_APPSTORE, req => Recharge(RECHARGE_APP_STORE, req.GetInt(1)));
            m_Host.Register(c2s.C2S_SHOP_RECHARGE_JQ, req => Recharge(RECHARGE_DIAMOND_SERVICE, TradeRechargeId(req.GetString(1))));
            m_Host.Register(c2s.C2S_SHOP_RECHARGE_XIAOMI, req => Recharge(RECHARGE_DIAMOND_SERVICE, TradeRechargeId(req.GetString(1))));
            m_Host.Register(c2s.C2S_SHOP_GET_RECHARGE, OnGetRecharge);
            new SocialHandlers(m_Host).Register();
            new FirstLoginHandlers(m_Host).Register();
            new QuestHandlers(m_Host).Register();
            new BattleHandlers(m_Host).Register();
            new HeroTabsHandlers(m_Host).Register();
            new HeroHandlers(m_Host).Register();
            new EconomyHandlers(m_Host).Register();
            new MainScreenHandlers(m_Host).Register();
            new GmHandlers(m_Host).Register();
            new PvpHandlers(m_Host).Register();
            new SideGameHandlers(m_Host).Register();
            new TowerHandlers(m_Host).Register();
            new EightFigureHandlers(m_Host).Register();
            new SoldierHandlers(m_Host).Register();
        }

        /// <summary>
        /// Warns (on standard error) about seed values that the client's config does not know,
        /// since the client dereferences the config row of each of them.
        /// </summary>
        public void CheckSeed()
        {
            Warn(Config.HasRow("PlayerLevel_Common", Player.GetString("Level")), "Level " + Player.GetString("Level") + " not in PlayerLevel_Common");
            Warn(Player.m_Zones.Count > 0 && Player.m_Zones[0][0] == 1, "the first Zone must be zone 1");
            foreach (int[] zone in Player.m_Zones)
            {
                Warn(Config.HasRow("LuckCard_Common", zone[0].ToString()), "Zone " + zone[0] + " not in LuckCard_Common");
            }
            foreach (HeroState hero in Player.m_Heroes)
            {
                Warn(Config.HasRow("Hero_Common", hero.m_iId.ToString()), "Hero " + hero.m_iId + " not in Hero_Common");
            }
            foreach (ItemState item in Player.m_Items)
            {
                Warn(Records.ItemType(item.m_iId) > 0, "Item " + item.m_iId + " has no item type");
            }
        }

        private static void Warn(bool ok, string message)
        {
            if (!ok)
            {
                Console.Error.WriteLine("[game] seed: " + message);
            }
        }

        #region login
        /// <summary>
        /// LOGIN_PERMIT "sssIss": the account's role (GameServerHost.SignIn: the seed's for its
        /// account, a new one for any other) becomes the player; a forbidden role gives LOGIN/2, a
        /// wrong password LOGIN/8, otherwise the whole role arrives in ROLE/1 (a new role's
        /// without a first-login step, so the client opens the create-role screen).
        /// The build logs in through the channel SDK only: account = the SDK's uid, token = its
        /// session, which the real server checks with the SDK's backend (not here), so any session
        /// is taken. A blank Password takes any token.
        /// </summary>
        private List<ByteBuffer> OnLogin(Request req)
        {
            string account = req.GetString(0);
            string token = req.GetString(1);
            string zone = req.GetString(2);
            m_Host.SignIn(account, req.m_sDeviceId);
            if (Player.GetBool("Forbidden"))
            {
                return One(Reply(ModuleDataFirst.MODULE_LOGIN, LOGIN_FORBID_CREATE));
            }
            string password = Player.GetString("Password");
            if (password.Length > 0 && token != password)
            {
                return One(Reply(ModuleDataFirst.MODULE_LOGIN, LOGIN_PASSWORD_WRONG));
            }
            Player.Set("Account", account);
            Player.Set("ServerId", zone);
            // a new session: its long connection carries the chat history again
            Player.m_Social.m_Pushed.Clear();
            return One(InitRoleInfo(zone));
        }

        /// <summary>
        /// BuyDiamond.InitData: each gift of GiftList_Common's lists (id, bought count, next time,
        /// hot), none bought yet.
        /// </summary>
        private void WriteGifts(ByteBuffer b)
        {
            List<string> ids = new List<string>();
            ConfigTable lists = Config.GetTable("GiftList_Common");
            // the diamond recharges (Recharge_Common type 0) too: BuyDiamond.JudgeIsFirst reads their bought count
            ConfigTable recharges = Config.GetTable("Recharge_Common");
            foreach (KeyValuePair<string, ConfigRow> row in recharges != null ? recharges.m_Data : new Dictionary<string, ConfigRow>())
            {
                if (row.Value.GetValue("Type") == "0")
                {
                    ids.Add(row.Key);
                }
            }
            if (lists != null)
            {
                foreach (KeyValuePair<string, ConfigRow> row in lists.m_Data)
                {
                    foreach (string cell in (row.Value.GetValue("GiftList") ?? string.Empty).Split(','))
                    {
                        string id = cell.Trim();
                        if (id.Length > 0 && !ids.Contains(id))
                        {
                            ids.Add(id);
                        }
                    }
                }
            }
            b.writeInt(ids.Count);
            foreach (string id in ids)
            {
                b.writeUTF(id);
                b.writeInt(0);
                b.writeUTF(string.Empty);
                b.writeInt(0);
            }
        }

        /// <summary>
        /// ROLE/1 INIT_ROLE_INFO in RoleService's read order.
        /// </summary>
        private ByteBuffer InitRoleInfo(string serverId)
        {
            PlayerState p = Player;
            DateTime now = DateTime.Now;
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_ROLE, ROLE_INIT_ROLE_INFO);
            b.writeUTF(serverId);
            b.writeBoolean(p.GetBool("Gm"));
            b.writeBoolean(p.GetBool("VipServer"));
            b.writeBoolean(p.GetBool("Exchange"));
            b.writeBoolean(p.GetBool("LongConn"));           // long connection (chat)
            b.writeBoolean(p.GetBool("Chat"));
            b.writeBoolean(p.GetBool("Pay"));
            b.writeUTF(OpenServeDay(now));                  // ActivityData.SERVER_TIME_FORMAT
            WriteServerTime(b, now);
            Records.WriteRoleInit(b, p);
            Records.WriteLockAndGuide(b, p);

            b.writeInt(p.m_Items.Count);
            foreach (ItemState item in p.m_Items)
            {
                Records.WriteItem(b, item);
            }
            Records.WriteChapters(b, p, 0);
            b.writeInt(0);                                  // new chapters (normal)
            b.writeInt(p.m_Heroes.Count);
            foreach (HeroState hero in p.m_Heroes)
            {
                Records.WriteHero(b, hero, Config);
            }
            b.writeInt(3);                                  // used counts per resource type
            b.writeInt(101);                                // ResType.CapitalBattle: capital war attempts
            b.writeInt(p.GetInt("CapitalCount"));
            b.writeInt(100);                                // ResType.EliteBattle: the gold stage's attempts
            b.writeInt(p.GetInt("ZoneWarCount"));
            b.writeInt(4);                                  // ResType.SKILL_POINT: skill points bought today
            b.writeInt(p.GetInt("UsedSkillPointCount"));
            b.writeInt(0);                                  // diamond / coin left counts
            SoldierHandlers.WriteSoldiers(b, p, Config);    // soldiers (batman)
            b.writeInt(p.m_Zones.Count);                    // recruit zones, zone 1 first
            foreach (int[] zone in p.m_Zones)
            {
                b.writeInt(zone[0]);
                b.writeInt(zone[1]);
            }
            EconomyHandlers.WriteZoneCDs(b, p, Config);     // zone CDs
            Records.WriteIntList(b, p.m_Titles);
            Records.WriteChapters(b, p, 1);
            b.writeInt(0);                                  // new chapters (elite)
            Records.WriteCapitals(b, p);                    // capitals
            Records.WriteQuests(b, p);
            b.writeBoolean(p.m_Mails.Exists(m => !m.m_bRead));
            Records.WriteZoneWars(b, p.m_ZoneWars);         // zone wars (the gold stage)
            b.writeInt(0);                                  // notices
            new EightFigureHandlers(m_Host).WriteInfo(b);   // the eight-figure campaign's stage
            BattleHandlers.WriteZoneStars(b, p, 0);         // zone stars (normal)
            BattleHandlers.WriteZoneStars(b, p, 1);         // zone stars (elite)
            SideGameHandlers sideGames = new SideGameHandlers(m_Host);
            sideGames.WriteYanFa(b);                        // zone side-games: research, trade, levy
            sideGames.WriteZhiLi(b);
            sideGames.WriteZhengShou(b);
            new TowerHandlers(m_Host).WriteTower(b);        // the trial tower
            b.writeBoolean(false);                          // pvp red point
            WriteGifts(b);                                  // BuyDiamond gifts
            EconomyHandlers.WriteMonthCards(b, p, Config); // month cards held
            new QuestHandlers(m_Host).WriteActivities(b);   // quest activity points and boxes
            SocialHandlers.WriteForbidList(b, p);           // chat block list
            Records.WritePairs(b, p.m_Contacts);            // hero contacts: id, level
            new QuestHandlers(m_Host).WriteActivityTypes(b); // activity types, infos, activities, states
            b.writeInt(0);                                  // first level names
            b.writeInt(0);                                  // activity main action counts
            b.writeInt(0);                                  // time hero: current id
            b.writeInt(1);                                  // time hero: 1 = none
            b.writeUTF(string.Empty);                       // time hero: end time
            b.writeInt(0);                                  // time hero records
            b.writeBoolean(false);                          // audit edition
            b.writeBoolean(p.GetInt("LegionId") != 0);      // has legion
            return b;
        }

        /// <summary>
        /// ResetData / TimeManager.UpdateServerTime: the server's time (TIME_FORMAT) and the whole
        /// seconds until the next daily reset (midnight).
        /// </summary>
        private static void WriteServerTime(ByteBuffer b, DateTime now)
        {
            b.writeUTF(now.ToString(TIME_FORMAT, CultureInfo.InvariantCulture));
            b.writeUTF(((long)Math.Ceiling((now.Date.AddDays(1) - now).TotalSeconds)).ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The server's opening day ("yyyy_M_d"), CreateDay days ago.
        /// </summary>
        private string OpenServeDay(DateTime now)
        {
            DateTime day = now.Date.AddDays(-Math.Max(0, Player.GetInt("OpenDays")));
            return day.ToString("yyyy'_'M'_'d", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// LOGIN_PERMIT/24 "II" (roleId, point): recorded, answered LOGIN/10 true.
        /// </summary>
        private List<ByteBuffer> OnRecordLog(Request req)
        {
            Player.m_Records.Add(req.GetInt(0) + "," + req.GetInt(1));
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LOGIN, LOGIN_RECOREDOG_SYNC);
            b.writeBoolean(true);
            return One(b);
        }
        #endregion

        #region role
        /// <summary>
        /// PLAYER_ATTRIBUTE GUIDE "III" (roleId, type, value): type 1 is the first-login step
        /// (one kept), 2 a guide id, 3 an unlock id. Answered ROLE/14, which reads nothing.
        /// </summary>
        private List<ByteBuffer> OnGuide(Request req)
        {
            int type = req.GetInt(1);
            int value = req.GetInt(2);
            if (type == 1)
            {
                Player.m_Guides.RemoveAll(g => g[0] == 1);
                Player.m_Guides.Add(new int[] { 1, value });
            }
            else if (!Player.HasGuide(type, value))
            {
                Player.m_Guides.Add(new int[] { type, value });
            }
            return One(Reply(ModuleDataFirst.MODULE_GAME_ROLE, ROLE_FIRST_LOGIN_STEP));
        }

        /// <summary>
        /// DAILY_CHECK_TIME "I": checked today, next refresh time, check times, supply times,
        /// n x accumulated-sign ids.
        /// </summary>
        private List<ByteBuffer> OnDailyCheckTime(Request req)
        {
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_ROLE, ROLE_DAILYCHECK_TIME);
            b.writeBoolean(Player.GetBool("CheckState"));
            b.writeUTF(DateTime.Now.Date.AddDays(1).ToString(TIME_FORMAT, CultureInfo.InvariantCulture));
            b.writeInt(Player.GetInt("CheckTimes"));
            b.writeInt(Player.GetInt("SupplyTimes"));
            b.writeInt(0);
            return One(b);
        }

        /// <summary>
        /// RESET_CHECK_TIME "I", sent by the client at the daily reset: the day's sign-in is open
        /// again. ROLE/11: ok, capitals (none), quests, server time, seconds to the next reset.
        /// </summary>
        private List<ByteBuffer> OnResetCheckTime(Request req)
        {
            Player.Set("CheckState", 0);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_ROLE, ROLE_RESET_CHECK_TIME);
            b.writeBoolean(true);
            b.writeInt(0);
            Records.WriteQuests(b, Player);
            WriteServerTime(b, DateTime.Now);
            return One(b);
        }

        /// <summary>
        /// SKILL_POINT "I", sent when the skill-point countdown has run out. ROLE/9: ok, the
        /// points and the next countdown (0: full, none running).
        /// </summary>
        private List<ByteBuffer> OnSkillPoint(Request req)
        {
            Player.Set("SkillPointCountDown", 0);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_ROLE, ROLE_SKILL_POINT);
            b.writeBoolean(true);
            Records.WriteSkillPoint(b, Player);
            return One(b);
        }

        /// <summary>
        /// GAME_NOTICE "II" (roleId, notice id): acknowledged with ROLE/26, which reads nothing.
        /// </summary>
        private List<ByteBuffer> OnGameNotice(Request req)
        {
            return One(Reply(ModuleDataFirst.MODULE_GAME_ROLE, ROLE_NOTICERet));
        }
        #endregion

        #region activity, holiday, legion
        /// <summary>
        /// ACTIVITY_INIT "I": ACTIVITY/2, the activity states and first level names (none here).
        /// </summary>
        private List<ByteBuffer> OnActivityInit(Request req)
        {
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_ACTIVITY, ACTIVITY_SYNC_ACTI_INFO);
            b.writeInt(0);
            b.writeInt(0);
            return One(b);
        }

        /// <summary>
        /// TIME_HERO_INIT "I": ACTIVITY/6, the next time-limited hero activity: 0, none.
        /// </summary>
        private List<ByteBuffer> OnTimeHeroInit(Request req)
        {
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_ACTIVITY, ACTIVITY_SYNC_TIME_HERO_INIT);
            b.writeInt(0);
            return One(b);
        }

        /// <summary>
        /// HOLIDAY_INIT "II": SHOP/11 result -2, no holiday activity open.
        /// </summary>
        private List<ByteBuffer> OnHolidayInit(Request req)
        {
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_SHOP, SHOP_HOLIDAY_INIT);
            b.writeInt(-2);
            return One(b);
        }

        /// <summary>
        /// LEGION GETLEIONBYPLAYERID "I": LEGION/8, the player is in no legion.
        /// </summary>
        private List<ByteBuffer> OnLegionByPlayer(Request req)
        {
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LEGION, LEGION_SYNC_LEGIONINFO);
            b.writeBoolean(false);
            return One(b);
        }
        #endregion

        #region recharge
        /// <summary>
        /// The recharge id inside a trade id "guid------serverId------rechargeId------roleId".
        /// </summary>
        private static int TradeRechargeId(string trade)
        {
            string[] parts = (trade ?? string.Empty).Split(new string[] { "------" }, StringSplitOptions.None);
            int id;
            return parts.Length > 2 && int.TryParse(parts[2], out id) ? id : 0;
        }

        /// <summary>
        /// GET_RECHARGE "I": there is no paid trade waiting, so nothing is sent.
        /// </summary>
        private List<ByteBuffer> OnGetRecharge(Request req)
        {
            return new List<ByteBuffer>();
        }

        /// <summary>
        /// RECHARGE/sub in RechargeVipService.Recharge's order. Unpaid (the default) answers false;
        /// paid (set by a test) grants the Recharge_Common row's award.
        /// </summary>
        private List<ByteBuffer> Recharge(byte sub, int rechargeId)
        {
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_RECHARGE, sub);
            string id = rechargeId.ToString(CultureInfo.InvariantCulture);
            if (!m_Host.Paid || !Config.HasRow("Recharge_Common", id))
            {
                b.writeBoolean(false);
                return One(b);
            }
            // The purchase's award (Award_Common row named by Recharge_Common.AwardId) is added;
            // its diamonds also count toward the accumulated recharge.
            string awardId = Config.GetValue("Recharge_Common", id, "AwardId");
            Player.Add("CountCoin", Config.GetInt("Award_Common", awardId, "Diamond"));
            GrantAward(awardId);
            b.writeBoolean(true);
            b.writeInt(rechargeId);
            b.writeInt(Player.GetInt("Vip"));
            b.writeInt(Player.GetInt("CountCoin"));
            b.writeInt(1);                                  // count bought
            Records.WriteRoleUpdate(b, Player);
            Records.WriteQuests(b, Player);
            Records.WriteIntList(b, Player.m_Titles);
            b.writeInt(0);                                  // items
            b.writeBoolean(false);                          // vip code
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // activity main action counts
            return One(b);
        }

        #endregion
    }
}
