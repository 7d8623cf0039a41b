// Stand-in for the game server's battle handlers (BATTLE_CMD): the main line, the capital war and the
// gold stage. Each answer is computed from the request and the one player's state, with costs and
// limits from City_Common / EliteBattle_Common / OutputGame_Common / CountryGame_Common, and written
// in the read order of the client's BattleService.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    public class BattleHandlers : Handlers
    {
        // BattleService sub-commands
        private const byte BATTLE_RESULT = 0x01;
        private const byte BATTLE_SWEEPRESULT = 0x02;
        private const byte BATTLE_CHAPER_STRENGTH = 0x03;
        private const byte BATTLE_CHAPER_COUNT = 0x04;
        private const byte BATTLE_PASS_AWARD = 0x05;
        private const byte ZHAN_CHANG_PAN_DUAN = 0x0C;

        // battle types (the client's ZoneType): the capital war and the gold stage
        private const int ZONE_CAPITAL = 2;
        private const int ZONE_WAR = 3;

        // TeamSupport: the answers to a battle start
        private const int TEAM_SUCCESS = 0;
        private const int TEAM_HERO_LESS = 2;

        public BattleHandlers(GameServerHost host)
            : base(host)
        {
        }

        public void Register()
        {
            Client2ServerList c2s = Client2ServerList.GetInst();
            m_Host.Register(c2s.C2S_BATTLE_BEGIN, OnBattleBegin);
            m_Host.Register(c2s.C2S_BATTLE_RESULT, OnBattleResult);
            m_Host.Register(c2s.C2S_BATTLE_SWEEP, OnBattleSweep);
            m_Host.Register(c2s.C2S_ZHAN_CHANG_PAN_DUAN, OnZhanChangPanDuan);
            m_Host.Register(c2s.C2S_BATTLE_COUNT, OnBattleCount);
            m_Host.Register(c2s.C2S_ZONE_STAR, OnZoneStar);
        }

        private static ByteBuffer Reply(byte sub)
        {
            return Reply(ModuleDataFirst.MUDULE_GAME_BATTLE, sub);
        }

        /// <summary>The stage table of a battle type: 0 main line, 1 elite, 2 capital war, 3 gold stage.</summary>
        private static string PassTable(int type)
        {
            switch (type)
            {
                case 1:
                    return "EliteBattle_Common";
                case ZONE_CAPITAL:
                    return "OutputGame_Common";
                case ZONE_WAR:
                    return "CountryGame_Common";
                default:
                    return "City_Common";
            }
        }

        private ChapterState GetChapter(int type, int pass)
        {
            return Player.m_Chapters.Find(c => c.m_iType == type && c.m_iChapter == pass);
        }

        /// <summary>The stamina a stage takes: CostStrength + EnterCost.</summary>
        private int StrengthCost(int type, int pass)
        {
            string id = pass.ToString(CultureInfo.InvariantCulture);
            return Config.GetInt(PassTable(type), id, "CostStrength") + Config.GetInt(PassTable(type), id, "EnterCost");
        }

        /// <summary>
        /// BATTLE_BEGIN "IIII" (roleId, zone, pass, type): the stage must be open (a chapter record),
        /// with stamina for it and an attempt left (LimitCount, -1 unlimited); the player needs a
        /// hero. BATTLE/3: the TeamSupport answer; on success the stamina taken, the box rate (0)
        /// and no notices, quests or activity changes. A stage that can't be fought answers
        /// nothing, as the client checks the same rules before it asks.
        /// </summary>
        private List<ByteBuffer> OnBattleBegin(Request req)
        {
            int zone = req.GetInt(1);
            int pass = req.GetInt(2);
            int type = req.GetInt(3);
            string id = pass.ToString(CultureInfo.InvariantCulture);
            int cost = StrengthCost(type, pass);
            if (type == ZONE_CAPITAL || type == ZONE_WAR)
            {
                if (AttemptsLeft(type, zone, pass) <= 0 || Player.GetInt("Strength") < cost)
                {
                    return new List<ByteBuffer>();
                }
            }
            else
            {
                ChapterState chapter = GetChapter(type, pass);
                int limit = Config.GetInt(PassTable(type), id, "LimitCount", -1);
                if (chapter == null || chapter.m_iZone != zone || Player.GetInt("Strength") < cost
                    || (limit >= 0 && chapter.m_iLimit >= limit))
                {
                    return new List<ByteBuffer>();
                }
            }
            ByteBuffer b = Reply(BATTLE_CHAPER_STRENGTH);
            if (Player.m_Heroes.Count == 0)
            {
                b.writeInt(TEAM_HERO_LESS);
                return One(b);
            }
            Player.Add("Strength", -cost);
            Player.Set("BattlePass", type + ":" + pass);
            b.writeInt(TEAM_SUCCESS);
            b.writeInt(type);
            b.writeInt(cost);
            b.writeInt(0);                                  // box rate
            b.writeInt(0);                                  // notices
            b.writeInt(0);                                  // quests changed
            b.writeInt(0);                                  // activity points changed
            return One(b);
        }

        /// <summary>
        /// BATTLE_RESULT "IIIIIIIIIII" (roleId, zone, pass, stars, type, 0, 5 hero ids), sent after a
        /// won battle: only for the stage begun last. The stage keeps its best stars and counts an
        /// attempt; a first win opens the stages whose PrePassId is this one; the role gets
        /// ExpGain. BATTLE/1 in BattleService's order.
        /// </summary>
        private List<ByteBuffer> OnBattleResult(Request req)
        {
            int zone = req.GetInt(1);
            int pass = req.GetInt(2);
            int stars = Math.Max(1, Math.Min(3, req.GetInt(3)));
            int type = req.GetInt(4);
            if (type == ZONE_CAPITAL || type == ZONE_WAR)
            {
                return OutputResult(zone, pass, stars, type);
            }
            ChapterState chapter = GetChapter(type, pass);
            ByteBuffer b = Reply(BATTLE_RESULT);
            if (chapter == null || Player.GetString("BattlePass") != type + ":" + pass)
            {
                b.writeBoolean(false);
                return One(b);
            }
            Player.Set("BattlePass", string.Empty);
            bool firstWin = chapter.m_iStar == 0;
            chapter.m_iStar = Math.Max(chapter.m_iStar, stars);
            chapter.m_iLimit++;
            List<ChapterState> opened = new List<ChapterState>();
            if (firstWin)
            {
                ConfigTable table = Config.GetTable(PassTable(type));
                foreach (KeyValuePair<string, ConfigRow> row in table.m_Data)
                {
                    int next;
                    int nextZone;
                    if (row.Value.GetValue("PrePassId") == pass.ToString(CultureInfo.InvariantCulture)
                        && int.TryParse(row.Key, out next) && GetChapter(type, next) == null
                        && int.TryParse(row.Value.GetValue("ZoneId"), out nextZone))
                    {
                        ChapterState c = new ChapterState();
                        c.m_iType = type;
                        c.m_iZone = nextZone;
                        c.m_iChapter = next;
                        Player.m_Chapters.Add(c);
                        opened.Add(c);
                    }
                }
            }
            Player.Add("Exp", Config.GetInt(PassTable(type), pass.ToString(CultureInfo.InvariantCulture), "ExpGain"));

            b.writeBoolean(true);
            b.writeInt(type);
            Records.WriteRoleUpdate(b, Player);
            b.writeInt(1);                                  // the stage fought
            Records.WriteChapter(b, chapter);
            b.writeInt(opened.Count);                       // the stages it opened
            foreach (ChapterState c in opened)
            {
                b.writeInt(c.m_iZone);
                b.writeInt(c.m_iChapter);
            }
            WriteResultTail(b, new List<int[]>(), firstWin && type == 0 ? pass : 0);
            return One(b);
        }

        /// <summary>
        /// What follows the stages in BATTLE/1: won items, heroes and capitals (none), quests and
        /// activity points (unchanged), zones, the gold stage maps changed, titles, notices, the mail
        /// red point, the zone side-games (those a first main-line win of openedBy opens), the pvp red point and the
        /// activity states.
        /// </summary>
        private void WriteResultTail(ByteBuffer b, List<int[]> zoneWars, int openedBy)
        {
            b.writeInt(0);                                  // items won
            b.writeInt(0);                                  // heroes won
            b.writeInt(0);                                  // heroes changed
            b.writeInt(0);                                  // capitals
            b.writeInt(0);                                  // quests changed
            b.writeInt(0);                                  // activity points changed
            b.writeInt(0);                                  // zones
            Records.WriteZoneWars(b, zoneWars);             // zone wars
            b.writeInt(0);                                  // titles
            b.writeInt(0);                                  // notices
            b.writeBoolean(Player.m_Mails.Exists(m => !m.m_bRead));
            new SideGameHandlers(m_Host).WriteOpened(b, openedBy);    // the side-games a main-line stage opens
            b.writeBoolean(false);                          // pvp red point
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // activity main action counts
        }

        /// <summary>
        /// The capital's output pass (zone, pass) the player holds: zone, pass, star, passed.
        /// </summary>
        private int[] GetCapital(int zone, int pass)
        {
            return Player.m_Capitals.Find(c => c[0] == zone && c[1] == pass);
        }

        /// <summary>
        /// The gold stage map the player has open: map, star, attempts today; a map whose PrePassId
        /// the player has won opens with no star.
        /// </summary>
        private int[] GetZoneWar(int map, bool open)
        {
            int[] war = Player.m_ZoneWars.Find(m => m[0] == map);
            if (war == null && open)
            {
                int pre = Config.GetInt("CountryGame_Common", map.ToString(CultureInfo.InvariantCulture), "PrePassId", -1);
                if (Player.m_ZoneWars.Exists(m => m[0] == pre && m[1] > 0))
                {
                    war = new int[] { map, 0, 0 };
                    Player.m_ZoneWars.Add(war);
                }
            }
            return war;
        }

        /// <summary>
        /// The VIP level whose VIPLevel_Common row limits the day's attempts: level 0 where the
        /// server keeps no VIP (VipLevel.GetVIPLevelLimit).
        /// </summary>
        private int VipRow()
        {
            return Player.GetBool("VipServer") ? Player.GetInt("Vip") : 0;
        }

        /// <summary>
        /// The attempts left today at a capital war pass (InitValues_Common CAPITAL_COUNT, shared by
        /// every capital) or a gold stage map (VIPLevel_Common PowerBattleCount, each map), 0 where the
        /// player doesn't hold the pass or the map.
        /// </summary>
        private int AttemptsLeft(int type, int zone, int pass)
        {
            if (type == ZONE_CAPITAL)
            {
                if (GetCapital(zone, pass) == null)
                {
                    return 0;
                }
                return Config.GetInt("InitValues_Common", "CAPITAL_COUNT", "Value") - Player.GetInt("CapitalCount");
            }
            int[] war = GetZoneWar(pass, true);
            if (war == null)
            {
                return 0;
            }
            return Config.GetInt("VIPLevel_Common", VipRow().ToString(CultureInfo.InvariantCulture), "PowerBattleCount") - war[2];
        }

        /// <summary>
        /// BATTLE_RESULT of a capital war (2) or gold stage (3) battle, only for the one begun last:
        /// the pass keeps its best stars and counts an attempt (a capital's pass is then passed, so
        /// it can be swept); the role gets ExpGain. BATTLE/1 with the day's attempts used and the
        /// stars in place of the stages, and the gold stage map changed in the zone wars.
        /// </summary>
        private List<ByteBuffer> OutputResult(int zone, int pass, int stars, int type)
        {
            ByteBuffer b = Reply(BATTLE_RESULT);
            if (Player.GetString("BattlePass") != type + ":" + pass)
            {
                b.writeBoolean(false);
                return One(b);
            }
            Player.Set("BattlePass", string.Empty);
            List<int[]> zoneWars = new List<int[]>();
            int used;
            int star;
            if (type == ZONE_CAPITAL)
            {
                int[] capital = GetCapital(zone, pass);
                capital[2] = Math.Max(capital[2], stars);
                capital[3] = 1;
                Player.Add("CapitalCount", 1);
                used = Player.GetInt("CapitalCount");
                star = capital[2];
            }
            else
            {
                int[] war = GetZoneWar(pass, true);
                war[1] = Math.Max(war[1], stars);
                war[2]++;
                Player.Add("ZoneWarCount", 1);
                used = Player.GetInt("ZoneWarCount");
                star = war[1];
                zoneWars.Add(war);
            }
            Player.Add("Exp", Config.GetInt(PassTable(type), pass.ToString(CultureInfo.InvariantCulture), "ExpGain"));

            b.writeBoolean(true);
            b.writeInt(type);
            Records.WriteRoleUpdate(b, Player);
            b.writeInt(used);                               // the day's attempts used
            b.writeInt(star);
            WriteResultTail(b, zoneWars, 0);
            return One(b);
        }

        /// <summary>
        /// BATTLE_SWEEP "IIIII" (roleId, zone, pass, count, type); a main-line or elite stage is swept
        /// by SweepStage. A capital war pass (2) or a gold stage map (3): the pass must have been won,
        /// with attempts, sweep tickets (InitValues_Common WIPE_TICKET) and stamina for each run. Each
        /// run takes a ticket, the stamina and an attempt and gives ExpGain. BATTLE/2 in BattleService's order, the runs
        /// without items; a sweep that can't be made answers false.
        /// </summary>
        private List<ByteBuffer> OnBattleSweep(Request req)
        {
            int zone = req.GetInt(1);
            int pass = req.GetInt(2);
            int count = req.GetInt(3);
            int type = req.GetInt(4);
            ByteBuffer b = Reply(BATTLE_SWEEPRESULT);
            if (type != ZONE_CAPITAL && type != ZONE_WAR)
            {
                return SweepStage(req);
            }
            string id = pass.ToString(CultureInfo.InvariantCulture);
            int cost = StrengthCost(type, pass);
            ItemState ticket = Player.GetItem(Config.GetInt("InitValues_Common", "WIPE_TICKET", "Value"));
            bool won = type == ZONE_CAPITAL ? GetCapital(zone, pass) != null && Player.m_Capitals.Exists(c => c[0] == zone && c[3] == 1)
                : GetZoneWar(pass, false) != null && GetZoneWar(pass, false)[1] > 0;
            if (count <= 0 || !won || AttemptsLeft(type, zone, pass) < count || ticket == null || ticket.m_iCount < count
                || Player.GetInt("Strength") < count * cost)
            {
                b.writeBoolean(false);
                return One(b);
            }
            ticket.m_iCount -= count;
            Player.Add("Strength", -count * cost);
            if (type == ZONE_CAPITAL)
            {
                Player.Add("CapitalCount", count);
            }
            else
            {
                GetZoneWar(pass, false)[2] += count;
                Player.Add("ZoneWarCount", count);
            }
            int exp = Config.GetInt(PassTable(type), id, "ExpGain");
            Player.Add("Exp", count * exp);
            return SweepReply(type, null, count, exp);
        }

        /// <summary>
        /// ZHAN_CHANG_PAN_DUAN "II" (roleId, stage type): BATTLE/12, whether the gold stage of that
        /// type (CountryGame_Common PassType) has a map open to the player.
        /// </summary>
        private List<ByteBuffer> OnZhanChangPanDuan(Request req)
        {
            string type = req.GetInt(1).ToString(CultureInfo.InvariantCulture);
            bool open = false;
            foreach (KeyValuePair<string, ConfigRow> row in Config.GetTable("CountryGame_Common").m_Data)
            {
                int map;
                if (row.Value.GetValue("PassType") == type && int.TryParse(row.Key, out map) && GetZoneWar(map, false) != null)
                {
                    open = true;
                }
            }
            ByteBuffer b = Reply(ZHAN_CHANG_PAN_DUAN);
            b.writeBoolean(open);
            return One(b);
        }

        /// <summary>
        /// BATTLE_SWEEP of a main-line or elite stage (types 0, 1): a stage won with 3 stars is swept
        /// count times, each run taking a sweep ticket (InitValues_Common WIPE_TICKET), the stage's
        /// stamina and an attempt, and giving its ExpGain. BATTLE/2 in BattleService's order: the
        /// role, the stage, then each run (coin, exp, food, no drops); a sweep that can't be made
        /// answers false.
        /// </summary>
        private List<ByteBuffer> SweepStage(Request req)
        {
            int zone = req.GetInt(1);
            int pass = req.GetInt(2);
            int count = req.GetInt(3);
            int type = req.GetInt(4);
            string id = pass.ToString(CultureInfo.InvariantCulture);
            ChapterState chapter = GetChapter(type, pass);
            int cost = StrengthCost(type, pass) * count;
            int limit = Config.GetInt(PassTable(type), id, "LimitCount", -1);
            ItemState tickets = Player.GetItem(Config.GetInt("InitValues_Common", "WIPE_TICKET", "Value"));
            ByteBuffer b = Reply(BATTLE_SWEEPRESULT);
            if (count <= 0 || chapter == null || chapter.m_iZone != zone || chapter.m_iStar < 3
                || tickets == null || tickets.m_iCount < count || Player.GetInt("Strength") < cost
                || (limit >= 0 && chapter.m_iLimit + count > limit))
            {
                b.writeBoolean(false);
                return One(b);
            }
            tickets.m_iCount -= count;
            Player.Add("Strength", -cost);
            chapter.m_iLimit += count;
            int exp = Config.GetInt(PassTable(type), id, "ExpGain");
            Player.Add("Exp", exp * count);
            return SweepReply(type, chapter, count, exp);
        }

        /// <summary>
        /// BATTLE/2 of a sweep made, in BattleService's order: the role, the stage swept (none for a capital
        /// war pass or a gold stage map), each run (coin, exp, food, no drops), no bonus, no quests or activity
        /// changes, the mail red point.
        /// </summary>
        private List<ByteBuffer> SweepReply(int type, ChapterState chapter, int count, int exp)
        {
            ByteBuffer b = Reply(BATTLE_SWEEPRESULT);
            b.writeBoolean(true);
            b.writeInt(type);
            Records.WriteRoleUpdate(b, Player);
            b.writeInt(chapter != null ? 1 : 0);            // the stage swept
            if (chapter != null)
            {
                Records.WriteChapter(b, chapter);
            }
            b.writeInt(count);                              // the runs
            for (int i = 0; i < count; i++)
            {
                b.writeInt(0);                              // coin
                b.writeInt(exp);
                b.writeInt(0);                              // food
                b.writeInt(0);                              // no drops
            }
            b.writeInt(0);                                  // no bonus
            b.writeInt(0);                                  // quests changed
            b.writeInt(0);                                  // activity points changed
            b.writeBoolean(Player.m_Mails.Exists(m => !m.m_bRead));
            b.writeBoolean(false);                          // pvp red point
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // activity main action counts
            return One(b);
        }

        /// <summary>
        /// BATTLE_COUNT "IIII" (roleId, zone, pass, type): buys a stage's attempts back for the
        /// diamonds of Rebuy_Common's BattleCount at the next purchase (row 66 from the 20th on).
        /// BATTLE/4: the diamonds taken and the stage with its attempts reset; false without the
        /// stage or the diamonds.
        /// </summary>
        private List<ByteBuffer> OnBattleCount(Request req)
        {
            int zone = req.GetInt(1);
            int pass = req.GetInt(2);
            int type = req.GetInt(3);
            ChapterState chapter = GetChapter(type, pass);
            ByteBuffer b = Reply(BATTLE_CHAPER_COUNT);
            string row = chapter == null ? string.Empty
                : (chapter.m_iBuy >= 20 ? "66" : (chapter.m_iBuy + 1).ToString(CultureInfo.InvariantCulture));
            int price = Config.GetInt("Rebuy_Common", row, "BattleCount", -1);
            if (chapter == null || chapter.m_iZone != zone || price < 0 || Player.GetInt("Diamond") < price)
            {
                b.writeBoolean(false);
                return One(b);
            }
            Player.Add("Diamond", -price);
            chapter.m_iBuy++;
            chapter.m_iLimit = 0;
            b.writeBoolean(true);
            b.writeInt(type);
            b.writeInt(price);
            b.writeInt(1);                                  // the stage
            Records.WriteChapter(b, chapter);
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // activity main action counts
            return One(b);
        }

        /// <summary>
        /// ZONE_STAR "IIII" (roleId, zone, type, stars): the zone's star chest of that tier
        /// (State_Common StarReward / EliteStarReward, "stars,itemId,count;..."; item 1 diamonds, 2
        /// coin), once the zone's large stages hold that many stars and once only. BATTLE/5: the
        /// tier claimed, the role and the items won.
        /// </summary>
        private List<ByteBuffer> OnZoneStar(Request req)
        {
            int zone = req.GetInt(1);
            int type = req.GetInt(2);
            int stars = req.GetInt(3);
            ByteBuffer b = Reply(BATTLE_PASS_AWARD);
            string zoneId = zone.ToString(CultureInfo.InvariantCulture);
            int[] reward = null;
            foreach (string entry in Config.GetValue("State_Common", zoneId, type == 0 ? "StarReward" : "EliteStarReward").Split(';'))
            {
                string[] cells = entry.Split(',');
                if (cells.Length == 3 && cells[0] == stars.ToString(CultureInfo.InvariantCulture))
                {
                    reward = new int[] { int.Parse(cells[1], CultureInfo.InvariantCulture), int.Parse(cells[2], CultureInfo.InvariantCulture) };
                }
            }
            // the stars of the zone's large stages (PassType 2), as PassInfoPanel.GetZoneStarInfo counts them
            int have = 0;
            foreach (ChapterState c in Player.m_Chapters.FindAll(c => c.m_iType == type && c.m_iZone == zone))
            {
                if (Config.GetInt(PassTable(type), c.m_iChapter.ToString(CultureInfo.InvariantCulture), "PassType") == 2)
                {
                    have += c.m_iStar;
                }
            }
            List<int> claimed = ZoneStars(Player, type, zone);
            if (reward == null || have < stars || claimed.Contains(stars))
            {
                b.writeBoolean(false);
                return One(b);
            }
            claimed.Add(stars);
            SetZoneStars(Player, type, zone, claimed);
            ItemState item = null;
            if (reward[0] == 1)
            {
                Player.Add("Diamond", reward[1]);
            }
            else if (reward[0] == 2)
            {
                Player.Add("Coin", reward[1]);
            }
            else
            {
                item = Player.AddItem(reward[0], reward[1]);
            }
            b.writeBoolean(true);
            b.writeInt(type);
            b.writeInt(zone);
            b.writeInt(stars);
            Records.WriteRoleUpdate(b, Player);
            b.writeInt(item == null ? 0 : 1);               // the items won
            if (item != null)
            {
                Records.WriteItem(b, item);
            }
            b.writeInt(0);                                  // quests changed
            return One(b);
        }

        /// <summary>The star tiers claimed in a zone, kept as "type:zone:stars,..." in ZoneStars.</summary>
        private static List<int> ZoneStars(PlayerState p, int type, int zone)
        {
            List<int> list = new List<int>();
            foreach (string cell in p.GetString("ZoneStars").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = cell.Split(':');
                if (parts[0] == type.ToString(CultureInfo.InvariantCulture) && parts[1] == zone.ToString(CultureInfo.InvariantCulture))
                {
                    list.Add(int.Parse(parts[2], CultureInfo.InvariantCulture));
                }
            }
            return list;
        }

        private static void SetZoneStars(PlayerState p, int type, int zone, List<int> stars)
        {
            string prefix = type + ":" + zone + ":";
            List<string> cells = new List<string>(p.GetString("ZoneStars").Split(',', StringSplitOptions.RemoveEmptyEntries));
            cells.RemoveAll(c => c.StartsWith(prefix, StringComparison.Ordinal));
            foreach (int s in stars)
            {
                cells.Add(prefix + s);
            }
            p.Set("ZoneStars", string.Join(",", cells));
        }

        /// <summary>
        /// The login's zone stars of one set (0 normal, 1 elite), for BattleData.AddZoneStarInfo:
        /// count, then each zone and its claimed tiers.
        /// </summary>
        public static void WriteZoneStars(ByteBuffer b, PlayerState p, int type)
        {
            List<int> zones = new List<int>();
            foreach (string cell in p.GetString("ZoneStars").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = cell.Split(':');
                int zone = int.Parse(parts[1], CultureInfo.InvariantCulture);
                if (parts[0] == type.ToString(CultureInfo.InvariantCulture) && !zones.Contains(zone))
                {
                    zones.Add(zone);
                }
            }
            b.writeInt(zones.Count);
            foreach (int zone in zones)
            {
                b.writeInt(zone);
                Records.WriteIntList(b, ZoneStars(p, type, zone));
            }
        }
    }
}
