// Stand-in for the game server's arena (ARENA_CMD, the client's PVPService): one ladder of the player, the
// other players of the seed and the robots of PVPRobot_Common, kept in the player's state; each answer is
// computed from the request and that state and written in the read order of PVPPanel's *_SCB methods.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    /// <summary>
    /// One arena record of the player (PVPRecordPanel's row, and the powers of the two lineups for its detail).
    /// </summary>
    public class PvpRecord
    {
        public string m_sId;
        public string m_sEnemy;         // ladder key of the opponent
        public bool m_bWin;
        public int m_iChangeRank;
        public string m_sTime;
        public bool m_bViewed;
        public Dictionary<int, int> m_SelfPowers = new Dictionary<int, int>();
        public Dictionary<int, int> m_EnemyPowers = new Dictionary<int, int>();
    }

    /// <summary>
    /// The arena state: the ladder (keys in rank order: "ME", "P" + other player's id, "R" + robot id), the
    /// opponents on show, the fight begun and the records. Seed line "PvpDefence" gives another player's
    /// defence lineup: PvpDefence, playerId, heroId:level,..
    /// </summary>
    public class PvpState
    {
        public List<string> m_Ladder = new List<string>();
        public List<string> m_Enemies = new List<string>();
        public int m_iEnemyOffset;
        public string m_sFighting;
        public List<PvpRecord> m_Records = new List<PvpRecord>();
        public Dictionary<int, Dictionary<int, int>> m_Defences = new Dictionary<int, Dictionary<int, int>>();

        public void Read(string[] cells)
        {
            Dictionary<int, int> heroes = new Dictionary<int, int>();
            foreach (string pair in (cells.Length > 2 ? cells[2] : string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split(':');
                heroes[int.Parse(kv[0], CultureInfo.InvariantCulture)] = int.Parse(kv[1], CultureInfo.InvariantCulture);
            }
            m_Defences[int.Parse(cells[1], CultureInfo.InvariantCulture)] = heroes;
        }
    }

    public class PvpHandlers : Handlers
    {
        // PVPService sub-commands
        private const byte PVP_INIT = 1;
        private const byte PVP_CHANGE_FORMATION = 2;
        private const byte PVP_REFRESH_ENEMY = 3;
        private const byte PVP_FIGHT = 4;
        private const byte PVP_FIGHT_END = 5;
        private const byte PVP_REFRESH_USED_COUNT = 6;
        private const byte PVP_RECORD = 7;
        private const byte PVP_RECORD_INFO = 8;

        // Fight_SCB: 0 the fight begins, 2 the opponent's rank has changed, 3 no attempt left
        private const int FIGHT_OK = 0;
        private const int FIGHT_RANK_CHANGED = 2;
        private const int FIGHT_NO_COUNT = 3;

        // the opponents are drawn from the ranks this far above the player's
        private const int ENEMY_RANGE = 10;

        public PvpHandlers(GameServerHost host)
            : base(host)
        {
        }

        private PvpState Pvp
        {
            get { return Player.m_Pvp; }
        }

        public void Register()
        {
            Client2ServerList c2s = Client2ServerList.GetInst();
            m_Host.Register(c2s.C2S_PVP_INIT, OnInit);
            m_Host.Register(c2s.C2S_PVP_CHANGE_FORMATION, OnChangeFormation);
            m_Host.Register(c2s.C2S_PVP_REFRESH_ENEMY, OnRefreshEnemy);
            m_Host.Register(c2s.C2S_PVP_FIGHT, OnFight);
            m_Host.Register(c2s.C2S_PVP_FIGHT_END, OnFightEnd);
            m_Host.Register(c2s.C2S_PVP_REFRESH_USED_COUNT, OnRefreshUsedCount);
            m_Host.Register(c2s.C2S_PVP_RECORD, OnRecord);
            m_Host.Register(c2s.C2S_PVP_RECORD_INFO, OnRecordInfo);
        }

        private static ByteBuffer Reply(byte sub)
        {
            return Reply(ModuleDataFirst.MODULE_PVP, sub);
        }

        /// <summary>
        /// The ladder, made at the player's first entry (the arena or its rankings tab): the robots and the
        /// other players by power, the strongest first, and the player last; the player's rank and best rank
        /// follow it.
        /// </summary>
        public void EnsureLadder()
        {
            if (Pvp.m_Ladder.Count > 0)
            {
                return;
            }
            List<KeyValuePair<string, int>> entrants = new List<KeyValuePair<string, int>>();
            ConfigTable robots = Config.GetTable("PVPRobot_Common");
            if (robots != null)
            {
                foreach (string id in robots.m_Data.Keys)
                {
                    entrants.Add(new KeyValuePair<string, int>("R" + id, Config.GetInt("PVPRobot_Common", id, "RobotPower")));
                }
            }
            foreach (OtherPlayerState other in Player.m_Social.m_Others)
            {
                entrants.Add(new KeyValuePair<string, int>("P" + other.m_iId, other.m_iPower));
            }
            entrants.Sort((a, b) => b.Value.CompareTo(a.Value));
            foreach (KeyValuePair<string, int> e in entrants)
            {
                Pvp.m_Ladder.Add(e.Key);
            }
            Pvp.m_Ladder.Add("ME");
            UpdateRank();
        }

        private void UpdateRank()
        {
            int rank = Pvp.m_Ladder.IndexOf("ME") + 1;
            Player.Set("PvpRank", rank);
            if (Player.GetInt("PvpHighestRank") == 0 || rank < Player.GetInt("PvpHighestRank"))
            {
                Player.Set("PvpHighestRank", rank);
            }
        }

        private static int KeyId(string key)
        {
            return int.Parse(key.Substring(1), CultureInfo.InvariantCulture);
        }

        private string FindKey(int id)
        {
            return Pvp.m_Ladder.Find(k => k != "ME" && KeyId(k) == id);
        }

        /// <summary>The player's defence lineup: the saved one, or at first the player's first heroes.</summary>
        private List<int> Defence()
        {
            List<int> heroes = new List<int>();
            string saved = Player.GetString("PvpDefend");
            if (saved.Length > 0)
            {
                foreach (string id in saved.Split(','))
                {
                    int hero = int.Parse(id, CultureInfo.InvariantCulture);
                    if (hero > 0 && Player.GetHero(hero) != null)
                    {
                        heroes.Add(hero);
                    }
                }
                return heroes;
            }
            for (int i = 0; i < Player.m_Heroes.Count && i < 5; i++)
            {
                heroes.Add(Player.m_Heroes[i].m_iId);
            }
            return heroes;
        }

        /// <summary>SetSelfInfo: rank, best rank, used count, cool-down seconds, buy count, wins.</summary>
        private void WriteSelf(ByteBuffer b)
        {
            b.writeInt(Player.GetInt("PvpRank"));
            b.writeInt(Player.GetInt("PvpHighestRank"));
            b.writeInt(Player.GetInt("PvpUsedCount"));
            b.writeInt(0);
            b.writeInt(Player.GetInt("PvpBuyCount"));
            b.writeInt(Player.GetInt("PvpWinCount"));
        }

        /// <summary>
        /// The opponents on show: three of the entrants ranked at most ENEMY_RANGE above the player, the nearest
        /// three first; each refresh moves on to the next three of them, round again after the last.
        /// </summary>
        private void DrawEnemies(bool next)
        {
            int rank = Pvp.m_Ladder.IndexOf("ME");
            List<string> above = Pvp.m_Ladder.GetRange(Math.Max(0, rank - ENEMY_RANGE), Math.Min(rank, ENEMY_RANGE));
            above.Reverse();
            Pvp.m_iEnemyOffset = next && above.Count > 0 ? (Pvp.m_iEnemyOffset + 3) % above.Count : 0;
            Pvp.m_Enemies.Clear();
            for (int i = 0; i < above.Count && i < 3; i++)
            {
                string key = above[(Pvp.m_iEnemyOffset + i) % above.Count];
                if (!Pvp.m_Enemies.Contains(key))
                {
                    Pvp.m_Enemies.Add(key);
                }
            }
            Pvp.m_Enemies.Sort((a, b) => Pvp.m_Ladder.IndexOf(a).CompareTo(Pvp.m_Ladder.IndexOf(b)));
        }

        /// <summary>
        /// SetEnemyInfo: the count, then each opponent's id, rank, wins, robot flag and name; a robot's other
        /// values are the client's PVPRobot_Common row, a player's follow: icon, title, level, power, the
        /// defence heroes (id and hero record each), soldier level and count, and no soldiers.
        /// </summary>
        private void WriteEnemies(ByteBuffer b)
        {
            b.writeInt(Pvp.m_Enemies.Count);
            foreach (string key in Pvp.m_Enemies)
            {
                int id = KeyId(key);
                b.writeInt(id);
                b.writeInt(Pvp.m_Ladder.IndexOf(key) + 1);
                b.writeInt(0);
                if (key[0] == 'R')
                {
                    b.writeInt(1);
                    b.writeUTF(Config.GetValue("PVPRobot_Common", id.ToString(CultureInfo.InvariantCulture), "RobotName") ?? string.Empty);
                    continue;
                }
                OtherPlayerState other = Player.m_Social.m_Others.Find(o => o.m_iId == id);
                b.writeInt(0);
                b.writeUTF(other.m_sName);
                b.writeInt(other.m_iIcon);
                b.writeInt(other.m_iTitle);
                b.writeInt(other.m_iLevel);
                b.writeInt(other.m_iPower);
                List<HeroState> heroes = OtherDefence(id);
                b.writeInt(heroes.Count);
                foreach (HeroState h in heroes)
                {
                    Records.WriteHero(b, h, Config);
                }
                b.writeInt(1);
                b.writeInt(0);
                b.writeInt(0);
            }
        }

        private List<HeroState> OtherDefence(int id)
        {
            List<HeroState> heroes = new List<HeroState>();
            Dictionary<int, int> defence;
            if (Pvp.m_Defences.TryGetValue(id, out defence))
            {
                foreach (KeyValuePair<int, int> hero in defence)
                {
                    HeroState h = new HeroState();
                    h.m_iId = hero.Key;
                    h.m_iLevel = hero.Value;
                    h.m_Skills[1] = 1;              // the main skill, at its first level
                    heroes.Add(h);
                }
            }
            return heroes;
        }

        /// <summary>
        /// INIT "II" (roleId, state): state 0, the whole panel (self, defence lineup, opponents); 1, the
        /// player's counts only. PVP/1.
        /// </summary>
        private List<ByteBuffer> OnInit(Request req)
        {
            EnsureLadder();
            int state = req.GetInt(1);
            ByteBuffer b = Reply(PVP_INIT);
            b.writeBoolean(true);
            b.writeInt(state);
            WriteSelf(b);
            if (state == 0)
            {
                List<int> defence = Defence();
                Records.WriteIntList(b, defence);
                if (Pvp.m_Enemies.Count == 0)
                {
                    DrawEnemies(false);
                }
                WriteEnemies(b);
            }
            return One(b);
        }

        /// <summary>CHANGE_FORMATION "IIIIII" (roleId, five slots): the player's own heroes only. PVP/2.</summary>
        private List<ByteBuffer> OnChangeFormation(Request req)
        {
            List<string> slots = new List<string>();
            bool ok = false;
            for (int i = 1; i <= 5; i++)
            {
                int hero = req.GetInt(i);
                ok |= hero > 0;
                if (hero > 0 && Player.GetHero(hero) == null)
                {
                    ok = false;
                    break;
                }
                slots.Add(hero.ToString(CultureInfo.InvariantCulture));
            }
            if (ok)
            {
                Player.Set("PvpDefend", string.Join(",", slots));
            }
            ByteBuffer b = Reply(PVP_CHANGE_FORMATION);
            b.writeBoolean(ok);
            return One(b);
        }

        /// <summary>REFRESH_ENEMY "I": the next three opponents. PVP/3.</summary>
        private List<ByteBuffer> OnRefreshEnemy(Request req)
        {
            EnsureLadder();
            DrawEnemies(true);
            ByteBuffer b = Reply(PVP_REFRESH_ENEMY);
            b.writeBoolean(true);
            WriteEnemies(b);
            return One(b);
        }

        /// <summary>
        /// FIGHT "III" (roleId, enemyId, enemyRank): refused when the opponent's rank has changed or no
        /// attempt is left (PVPGame_Common CountLimit); else an attempt is used and the fight noted. PVP/4:
        /// the state, then the fetter levels (none), quests, activities, activity states and action counts
        /// (none changed).
        /// </summary>
        private List<ByteBuffer> OnFight(Request req)
        {
            EnsureLadder();
            string key = FindKey(req.GetInt(1));
            ByteBuffer b = Reply(PVP_FIGHT);
            if (key == null || Pvp.m_Ladder.IndexOf(key) + 1 != req.GetInt(2))
            {
                b.writeInt(FIGHT_RANK_CHANGED);
            }
            else if (Player.GetInt("PvpUsedCount") >= Config.GetInt("PVPGame_Common", "1", "CountLimit"))
            {
                b.writeInt(FIGHT_NO_COUNT);
            }
            else
            {
                Player.Add("PvpUsedCount", 1);
                Pvp.m_sFighting = key;
                b.writeInt(FIGHT_OK);
                b.writeInt(0);
            }
            for (int i = 0; i < 4; i++)
            {
                b.writeInt(0);
            }
            return One(b);
        }

        /// <summary>"{\"id\":power,...}" as the client writes it; id 0 marks an empty slot.</summary>
        private static Dictionary<int, int> ReadPowers(string json)
        {
            Dictionary<int, int> powers = new Dictionary<int, int>();
            foreach (string pair in json.Trim('{', '}').Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split(':');
                int id = int.Parse(kv[0].Trim('"'), CultureInfo.InvariantCulture);
                if (id > 0)
                {
                    powers[id] = int.Parse(kv[1], CultureInfo.InvariantCulture);
                }
            }
            return powers;
        }

        /// <summary>
        /// FIGHT_END "IIbss" (roleId, enemyId, win, the player's and the opponent's powers by hero): only for
        /// the fight begun (else state 2). A win over a better-ranked opponent swaps the two ranks; a new best
        /// rank gives PVPGame_Common HighestRankDiamond diamonds for each rank gained. The fight is recorded.
        /// PVP/5: state 1, diamonds, the award, best rank, rank, hero exp, role exp, coin, VIP coin, the mail
        /// and arena red points, no quests.
        /// </summary>
        private List<ByteBuffer> OnFightEnd(Request req)
        {
            string key = Pvp.m_sFighting;
            ByteBuffer b = Reply(PVP_FIGHT_END);
            if (key == null || KeyId(key) != req.GetInt(1))
            {
                b.writeInt(2);
                return One(b);
            }
            Pvp.m_sFighting = null;
            bool win = req.GetBool(2);
            int oldRank = Player.GetInt("PvpRank");
            int oldHighest = Player.GetInt("PvpHighestRank");
            int enemyIndex = Pvp.m_Ladder.IndexOf(key);
            if (win)
            {
                Player.Add("PvpWinCount", 1);
                if (enemyIndex + 1 < oldRank)
                {
                    Pvp.m_Ladder[oldRank - 1] = key;
                    Pvp.m_Ladder[enemyIndex] = "ME";
                    Pvp.m_Enemies.Clear();
                }
                UpdateRank();
            }
            int award = (oldHighest - Player.GetInt("PvpHighestRank")) * Config.GetInt("PVPGame_Common", "1", "HighestRankDiamond");
            Player.Add("Diamond", award);

            PvpRecord record = new PvpRecord();
            record.m_sId = (Pvp.m_Records.Count + 1).ToString(CultureInfo.InvariantCulture);
            record.m_sEnemy = key;
            record.m_bWin = win;
            record.m_iChangeRank = oldRank - Player.GetInt("PvpRank");
            record.m_sTime = DateTime.Now.ToString(TimeManager.TimeFormatStr, CultureInfo.InvariantCulture);
            record.m_SelfPowers = ReadPowers(req.GetString(3));
            record.m_EnemyPowers = ReadPowers(req.GetString(4));
            Pvp.m_Records.Add(record);

            b.writeInt(1);
            b.writeInt(Player.GetInt("Diamond"));
            b.writeInt(award);
            b.writeInt(Player.GetInt("PvpHighestRank"));
            b.writeInt(Player.GetInt("PvpRank"));
            b.writeInt(0);
            b.writeInt(0);
            b.writeInt(0);
            b.writeInt(0);
            b.writeBoolean(Player.m_Mails.Exists(m => !m.m_bRead));
            b.writeBoolean(true);
            b.writeInt(0);
            return One(b);
        }

        /// <summary>
        /// REFRESH_USED_COUNT "II" (roleId, type): type 2 buys the attempts anew for the Rebuy_Common PVPCount
        /// diamonds of the next buy (type 1, the cool-down, costs PVPGame_Common ResetCost; this arena keeps
        /// none). PVP/6: false when the diamonds fall short; else the diamonds spent and left, the player's
        /// counts and no activity changes.
        /// </summary>
        private List<ByteBuffer> OnRefreshUsedCount(Request req)
        {
            int buy = Player.GetInt("PvpBuyCount");
            int cost = req.GetInt(1) == 2
                ? Config.GetInt("Rebuy_Common", (buy + 1).ToString(CultureInfo.InvariantCulture), "PVPCount")
                : Config.GetInt("PVPGame_Common", "1", "ResetCost");
            ByteBuffer b = Reply(PVP_REFRESH_USED_COUNT);
            if (Player.GetInt("Diamond") < cost)
            {
                b.writeBoolean(false);
                return One(b);
            }
            Player.Add("Diamond", -cost);
            if (req.GetInt(1) == 2)
            {
                Player.Set("PvpUsedCount", 0);
                Player.Add("PvpBuyCount", 1);
            }
            b.writeBoolean(true);
            b.writeInt(cost);
            b.writeInt(Player.GetInt("Diamond"));
            WriteSelf(b);
            b.writeInt(0);
            b.writeInt(0);
            return One(b);
        }

        /// <summary>
        /// RECORD "I": the player's records, each: id, opponent id, name, title, level, win, ranks changed,
        /// attacked (1), time, viewed; all are viewed from then on. PVP/7.
        /// </summary>
        private List<ByteBuffer> OnRecord(Request req)
        {
            ByteBuffer b = Reply(PVP_RECORD);
            b.writeInt(Pvp.m_Records.Count);
            foreach (PvpRecord r in Pvp.m_Records)
            {
                int id = KeyId(r.m_sEnemy);
                string row = id.ToString(CultureInfo.InvariantCulture);
                OtherPlayerState other = r.m_sEnemy[0] == 'P' ? Player.m_Social.m_Others.Find(o => o.m_iId == id) : null;
                b.writeUTF(r.m_sId);
                b.writeInt(id);
                b.writeUTF(other != null ? other.m_sName : Config.GetValue("PVPRobot_Common", row, "RobotName") ?? string.Empty);
                b.writeInt(other != null ? other.m_iTitle : Config.GetInt("PVPRobot_Common", row, "TitleId"));
                b.writeInt(other != null ? other.m_iLevel : Config.GetInt("PVPRobot_Common", row, "RobotLevel"));
                b.writeBoolean(r.m_bWin);
                b.writeInt(r.m_iChangeRank);
                b.writeInt(1);
                b.writeUTF(r.m_sTime);
                b.writeInt(r.m_bViewed ? 1 : 0);
                r.m_bViewed = true;
            }
            return One(b);
        }

        /// <summary>
        /// RECORD_INFO "Is" (roleId, recordId): PVP/8, found or not, then each side's heroes: id, power,
        /// level, star, quality (a robot's from its PVPRobot_Common row).
        /// </summary>
        private List<ByteBuffer> OnRecordInfo(Request req)
        {
            PvpRecord r = Pvp.m_Records.Find(x => x.m_sId == req.GetString(1));
            ByteBuffer b = Reply(PVP_RECORD_INFO);
            b.writeBoolean(r != null);
            if (r == null)
            {
                return One(b);
            }
            b.writeInt(r.m_SelfPowers.Count);
            foreach (KeyValuePair<int, int> p in r.m_SelfPowers)
            {
                HeroState h = Player.GetHero(p.Key);
                WriteRecordHero(b, p.Key, p.Value, h != null ? h.m_iLevel : 1, h != null ? h.m_iStar : 1, h != null ? h.m_iQuality : 1);
            }
            int id = KeyId(r.m_sEnemy);
            string row = id.ToString(CultureInfo.InvariantCulture);
            b.writeInt(r.m_EnemyPowers.Count);
            foreach (KeyValuePair<int, int> p in r.m_EnemyPowers)
            {
                if (r.m_sEnemy[0] == 'R')
                {
                    WriteRecordHero(b, p.Key, p.Value, Config.GetInt("PVPRobot_Common", row, "RobotLevel"),
                        Config.GetInt("PVPRobot_Common", row, "StarLevel"), Config.GetInt("PVPRobot_Common", row, "Quality"));
                }
                else
                {
                    HeroState h = OtherDefence(id).Find(x => x.m_iId == p.Key);
                    WriteRecordHero(b, p.Key, p.Value, h != null ? h.m_iLevel : 1, 1, 1);
                }
            }
            return One(b);
        }

        private static void WriteRecordHero(ByteBuffer b, int id, int power, int level, int star, int quality)
        {
            b.writeInt(id);
            b.writeInt(power);
            b.writeInt(level);
            b.writeInt(star);
            b.writeInt(quality);
        }
    }
}
