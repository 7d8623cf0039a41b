// Stand-in for the game server's zone side-games (BATTLE_CMD 6-11): research of a famous officer
// (MingShi_Common, YanFaPanel), trade (ShangYe_Common, ZhiLiPanel) and levy (MinXin_Common,
// ZhengShouPanel). Each answer is computed from the request and the one player's state, and written
// in the read order of the client's BattleService and panels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    /// <summary>A zone's research: when it opened, and whether its officer was researched.</summary>
    public class YanFaState
    {
        public int m_iZone;
        public DateTime m_Opened;
        public int m_iState;        // 0 open, 1 researched
    }

    /// <summary>A zone's trade: the heroes in its three slots, the slots open, the income banked and since when it runs.</summary>
    public class ZhiLiState
    {
        public int m_iZone;
        public int[] m_Heroes = new int[3];
        public int m_iSlots = 1;
        public int m_iBanked;
        public DateTime m_Since;
    }

    /// <summary>A zone's levy: refreshes used (free, paid), levies taken, the refresh cooldown's end and the cards shown.</summary>
    public class ZhengShouState
    {
        public int m_iZone;
        public int m_iRefresh;
        public int m_iBuy;
        public int m_iUsed;
        public DateTime m_UsedDay = DateTime.Today;         // the day the levies were counted on (reset at midnight, as the client's ResetUsedCount)
        public DateTime m_CdEnd;
        public int m_iDealt;        // cards dealt so far from the zone's Award pool
        public List<int[]> m_Cards = new List<int[]>();     // award id, grade
    }

    /// <summary>
    /// The side-games of the seed (player.txt): YanFa, ZhiLi and ZhengShou lines.
    /// </summary>
    public class SideGameState
    {
        public List<YanFaState> m_YanFa = new List<YanFaState>();
        public List<ZhiLiState> m_ZhiLi = new List<ZhiLiState>();
        public List<ZhengShouState> m_ZhengShou = new List<ZhengShouState>();

        public bool Read(string key, string[] cells)
        {
            DateTime now = DateTime.Now;
            switch (key)
            {
                case "YanFa":
                    YanFaState yanFa = new YanFaState();
                    yanFa.m_iZone = Int(cells, 1);
                    yanFa.m_Opened = now.AddMinutes(-Int(cells, 2));
                    yanFa.m_iState = Int(cells, 3);
                    m_YanFa.Add(yanFa);
                    return true;
                case "ZhiLi":
                    ZhiLiState zhiLi = new ZhiLiState();
                    zhiLi.m_iZone = Int(cells, 1);
                    string[] heroes = (cells.Length > 2 ? cells[2] : string.Empty).Split(',');
                    for (int i = 0; i < 3 && i < heroes.Length; i++)
                    {
                        int.TryParse(heroes[i].Trim(), out zhiLi.m_Heroes[i]);
                    }
                    zhiLi.m_iSlots = Int(cells, 3);
                    zhiLi.m_Since = now.AddMinutes(-Int(cells, 4));
                    m_ZhiLi.Add(zhiLi);
                    return true;
                case "ZhengShou":
                    ZhengShouState zhengShou = new ZhengShouState();
                    zhengShou.m_iZone = Int(cells, 1);
                    zhengShou.m_iRefresh = Int(cells, 2);
                    zhengShou.m_iBuy = Int(cells, 3);
                    zhengShou.m_iUsed = Int(cells, 4);
                    zhengShou.m_CdEnd = now;
                    m_ZhengShou.Add(zhengShou);
                    return true;
            }
            return false;
        }

        private static int Int(string[] cells, int index)
        {
            int value;
            return index < cells.Length && int.TryParse(cells[index].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }

    public class SideGameHandlers : Handlers
    {
        // BattleService sub-commands
        private const byte MING_SHI = 0x06;
        private const byte SHANG_YE = 0x07;
        private const byte SHANG_YE_BUY = 0x08;
        private const byte SHANG_YE_GET = 0x09;
        private const byte MIN_XIN_REFRESH = 0x0A;
        private const byte MIN_XIN_GET = 0x0B;

        // MIN_XIN_REFRESH's kinds: a free refresh, a paid one
        private const int REFRESH_FREE = 1;
        private const int REFRESH_PAID = 2;

        // Award_Common's resource columns and the player's keys they add to
        private static readonly string[][] AWARD_RES = new string[][]
        {
            new string[] { "Diamond", "Diamond" }, new string[] { "Coin", "Coin" }, new string[] { "Strenth", "Strength" },
            new string[] { "Food", "Food" }, new string[] { "FetterCoin", "FetterCoin" }, new string[] { "PVPToken", "PvpToken" },
            new string[] { "Exp", "Exp" },
        };

        public SideGameHandlers(GameServerHost host)
            : base(host)
        {
        }

        private SideGameState Games
        {
            get { return Player.m_SideGames; }
        }

        public void Register()
        {
            Client2ServerList c2s = Client2ServerList.GetInst();
            m_Host.Register(c2s.C2S_MING_SHI, OnMingShi);
            m_Host.Register(c2s.C2S_SHANG_YE, OnShangYe);
            m_Host.Register(c2s.C2S_SHANG_YE_BUY, OnShangYeBuy);
            m_Host.Register(c2s.C2S_SHANG_YE_GET, OnShangYeGet);
            m_Host.Register(c2s.C2S_MIN_XIN_REFRESH, OnMinXinRefresh);
            m_Host.Register(c2s.C2S_MIN_XIN_GET, OnMinXinGet);
        }

        private static ByteBuffer Reply(byte sub)
        {
            return Reply(ModuleDataFirst.MUDULE_GAME_BATTLE, sub);
        }

        private static List<ByteBuffer> Refused(byte sub)
        {
            return Refused(ModuleDataFirst.MUDULE_GAME_BATTLE, sub);
        }

        private static string Time(DateTime time)
        {
            return time.ToString(TimeManager.TimeFormatStr, CultureInfo.InvariantCulture);
        }

        private string Cell(string table, int zone, string col)
        {
            return Config.GetValue(table, zone.ToString(CultureInfo.InvariantCulture), col);
        }

        private static double Number(string cell)
        {
            double value;
            return double.TryParse(cell, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        #region the login's and the battle result's lists
        /// <summary>YanFaPanel.AddData: n x (zone, open time, state).</summary>
        public void WriteYanFa(ByteBuffer b)
        {
            WriteYanFa(b, Games.m_YanFa);
        }

        private static void WriteYanFa(ByteBuffer b, List<YanFaState> list)
        {
            b.writeInt(list.Count);
            foreach (YanFaState y in list)
            {
                b.writeInt(y.m_iZone);
                b.writeUTF(Time(y.m_Opened));
                b.writeInt(y.m_iState);
            }
        }

        /// <summary>ZhiLiPanel.AddData: n x (zone, three slot heroes, slots open).</summary>
        public void WriteZhiLi(ByteBuffer b)
        {
            WriteZhiLi(b, Games.m_ZhiLi);
        }

        private static void WriteZhiLi(ByteBuffer b, List<ZhiLiState> list)
        {
            b.writeInt(list.Count);
            foreach (ZhiLiState z in list)
            {
                b.writeInt(z.m_iZone);
                foreach (int hero in z.m_Heroes)
                {
                    b.writeInt(hero);
                }
                b.writeInt(z.m_iSlots);
            }
        }

        /// <summary>ZhengShouPanel.AddData: n x (zone, refreshes, paid refreshes, levies, cooldown end, n x (award, grade)).</summary>
        public void WriteZhengShou(ByteBuffer b)
        {
            WriteZhengShou(b, Games.m_ZhengShou);
        }

        private void WriteZhengShou(ByteBuffer b, List<ZhengShouState> list)
        {
            b.writeInt(list.Count);
            foreach (ZhengShouState z in list)
            {
                WriteZhengShouZone(b, z);
            }
        }

        /// <summary>
        /// BATTLE_RESULT's three add-lists: the research, trade and levy that a first win of the
        /// stage named by their zone's BattleID (MingShi_Common, ShangYe_Common, MinXin_Common)
        /// opens; pass 0 opens none.
        /// </summary>
        public void WriteOpened(ByteBuffer b, int pass)
        {
            DateTime now = DateTime.Now;
            List<YanFaState> yanFa = new List<YanFaState>();
            foreach (int zone in ZonesOpenedBy("MingShi_Common", pass))
            {
                if (!Games.m_YanFa.Exists(s => s.m_iZone == zone))
                {
                    YanFaState y = new YanFaState();
                    y.m_iZone = zone;
                    y.m_Opened = now;
                    yanFa.Add(y);
                }
            }
            List<ZhiLiState> zhiLi = new List<ZhiLiState>();
            foreach (int zone in ZonesOpenedBy("ShangYe_Common", pass))
            {
                if (!Games.m_ZhiLi.Exists(s => s.m_iZone == zone))
                {
                    ZhiLiState z = new ZhiLiState();
                    z.m_iZone = zone;
                    z.m_Since = now;
                    zhiLi.Add(z);
                }
            }
            List<ZhengShouState> zhengShou = new List<ZhengShouState>();
            foreach (int zone in ZonesOpenedBy("MinXin_Common", pass))
            {
                if (!Games.m_ZhengShou.Exists(s => s.m_iZone == zone))
                {
                    ZhengShouState z = new ZhengShouState();
                    z.m_iZone = zone;
                    z.m_CdEnd = now;
                    zhengShou.Add(z);
                }
            }
            Games.m_YanFa.AddRange(yanFa);
            Games.m_ZhiLi.AddRange(zhiLi);
            Games.m_ZhengShou.AddRange(zhengShou);
            WriteYanFa(b, yanFa);
            WriteZhiLi(b, zhiLi);
            WriteZhengShou(b, zhengShou);
        }

        /// <summary>The zones of a side-game table whose BattleID is the stage.</summary>
        private List<int> ZonesOpenedBy(string table, int pass)
        {
            List<int> zones = new List<int>();
            ConfigTable t = Config.GetTable(table);
            if (t == null || pass <= 0)
            {
                return zones;
            }
            foreach (KeyValuePair<string, ConfigRow> row in t.m_Data)
            {
                int zone;
                if (row.Value.GetValue("BattleID") == pass.ToString(CultureInfo.InvariantCulture) && int.TryParse(row.Key, out zone))
                {
                    zones.Add(zone);
                }
            }
            return zones;
        }

        private void WriteZhengShouZone(ByteBuffer b, ZhengShouState z)
        {
            NewDay(z);
            Deal(z);
            b.writeInt(z.m_iZone);
            b.writeInt(z.m_iRefresh);
            b.writeInt(z.m_iBuy);
            b.writeInt(z.m_iUsed);
            b.writeUTF(Time(z.m_CdEnd));
            b.writeInt(z.m_Cards.Count);
            foreach (int[] card in z.m_Cards)
            {
                b.writeInt(card[0]);
                b.writeInt(card[1]);
            }
        }
        #endregion

        #region research (MingShi)
        /// <summary>
        /// MING_SHI "II" (roleId, zone): the zone's research must be open, within its CD minutes and
        /// not done, and the player must hold each Need1..5 award (resources and items). They are
        /// taken and the Hero cell's items given. BATTLE/6: ok, a count, ROLEUPD, the items taken,
        /// the items given, no quests.
        /// </summary>
        private List<ByteBuffer> OnMingShi(Request req)
        {
            int zone = req.GetInt(1);
            YanFaState y = Games.m_YanFa.Find(s => s.m_iZone == zone);
            if (y == null || y.m_iState != 0 || (DateTime.Now - y.m_Opened).TotalMinutes > Number(Cell("MingShi_Common", zone, "CD")))
            {
                return Refused(MING_SHI);
            }
            List<string> needs = new List<string>();
            for (int i = 1; i <= 5; i++)
            {
                string need = Cell("MingShi_Common", zone, "Need" + i);
                if (!string.IsNullOrEmpty(need))
                {
                    needs.Add(need);
                }
            }
            foreach (string need in needs)
            {
                if (!HasAward(need))
                {
                    return Refused(MING_SHI);
                }
            }
            List<int[]> taken = new List<int[]>();
            foreach (string need in needs)
            {
                GiveAward(need, -1);
                foreach (int[] item in ItemPairs(Config.GetValue("Award_Common", need, "Item")))
                {
                    taken.Add(item);
                }
            }
            List<int[]> given = ItemPairs(Cell("MingShi_Common", zone, "Hero"));
            foreach (int[] item in given)
            {
                Player.AddItem(item[0], item[1]);
            }
            y.m_iState = 1;

            ByteBuffer b = Reply(MING_SHI);
            b.writeBoolean(true);
            b.writeInt(given.Count);
            Records.WriteRoleUpdate(b, Player);
            b.writeInt(taken.Count);
            foreach (int[] item in taken)
            {
                b.writeInt(Records.ItemType(item[0]));
                b.writeInt(item[0]);
                b.writeInt(-item[1]);
            }
            b.writeInt(given.Count);
            foreach (int[] item in given)
            {
                WriteItemGained(b, item[0], item[1]);
            }
            b.writeInt(0);                                  // quests changed
            return new List<ByteBuffer> { b };
        }
        #endregion

        #region trade (ShangYe)
        /// <summary>
        /// One period's income: floor(the slot heroes' Polity (Hero_Common) x the VIP level's
        /// BusinessPlus x the zone's Ratio), as ZhiLiPanel.UpdatePolity shows it.
        /// </summary>
        private int PeriodIncome(ZhiLiState z)
        {
            int polity = 0;
            foreach (int hero in z.m_Heroes)
            {
                if (hero > 0)
                {
                    polity += Config.GetInt("Hero_Common", hero.ToString(CultureInfo.InvariantCulture), "Polity");
                }
            }
            double plus = Number(Config.GetValue("VIPLevel_Common", Player.GetInt("Vip").ToString(CultureInfo.InvariantCulture), "BusinessPlus"));
            return (int)Math.Floor(polity * plus * Number(Cell("ShangYe_Common", z.m_iZone, "Ratio")));
        }

        /// <summary>The income waiting: the banked part and each whole CD period since m_Since.</summary>
        private int Income(ZhiLiState z)
        {
            double period = Math.Max(1, Number(Cell("ShangYe_Common", z.m_iZone, "CD")));
            return z.m_iBanked + (int)Math.Floor((DateTime.Now - z.m_Since).TotalMinutes / period) * PeriodIncome(z);
        }

        /// <summary>
        /// SHANG_YE "IIIIII" (roleId, zone, type, three slot heroes): the slots take the heroes
        /// given (each owned, in an open slot, trading in no other zone); the income earned so far
        /// is banked first. BATTLE/7: ok, the income waiting.
        /// </summary>
        private List<ByteBuffer> OnShangYe(Request req)
        {
            int zone = req.GetInt(1);
            ZhiLiState z = Games.m_ZhiLi.Find(s => s.m_iZone == zone);
            if (z == null)
            {
                return Refused(SHANG_YE);
            }
            int[] heroes = new int[] { req.GetInt(3), req.GetInt(4), req.GetInt(5) };
            for (int i = 0; i < 3; i++)
            {
                int hero = heroes[i];
                if (hero != 0 && (i >= z.m_iSlots || Player.GetHero(hero) == null || Array.IndexOf(heroes, hero) != i
                    || Games.m_ZhiLi.Exists(s => s != z && Array.IndexOf(s.m_Heroes, hero) >= 0)))
                {
                    return Refused(SHANG_YE);
                }
            }
            if (heroes[0] != z.m_Heroes[0] || heroes[1] != z.m_Heroes[1] || heroes[2] != z.m_Heroes[2])
            {
                z.m_iBanked = Income(z);
                z.m_Since = DateTime.Now;
                z.m_Heroes = heroes;
            }
            ByteBuffer b = Reply(SHANG_YE);
            b.writeBoolean(true);
            b.writeInt(Income(z));
            return new List<ByteBuffer> { b };
        }

        /// <summary>
        /// SHANG_YE_BUY "II" (roleId, zone): opens the next slot for the diamonds of the Price
        /// cell's entry for the slots open so far. BATTLE/8: ok, slots open, diamonds, no activity
        /// changes; refused when all three are open or the diamonds are too few.
        /// </summary>
        private List<ByteBuffer> OnShangYeBuy(Request req)
        {
            int zone = req.GetInt(1);
            ZhiLiState z = Games.m_ZhiLi.Find(s => s.m_iZone == zone);
            Hashtable prices = MiniJSON.jsonDecode(Cell("ShangYe_Common", zone, "Price") ?? "{}") as Hashtable;
            if (z == null || z.m_iSlots >= 3 || prices == null || !prices.ContainsKey(z.m_iSlots.ToString(CultureInfo.InvariantCulture)))
            {
                return Refused(SHANG_YE_BUY);
            }
            int price = Convert.ToInt32(prices[z.m_iSlots.ToString(CultureInfo.InvariantCulture)], CultureInfo.InvariantCulture);
            if (Player.GetInt("Diamond") < price)
            {
                return Refused(SHANG_YE_BUY);
            }
            Player.Add("Diamond", -price);
            z.m_iSlots++;
            ByteBuffer b = Reply(SHANG_YE_BUY);
            b.writeBoolean(true);
            b.writeInt(z.m_iSlots);
            b.writeInt(Player.GetInt("Diamond"));
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // activity main action counts
            return new List<ByteBuffer> { b };
        }

        /// <summary>
        /// SHANG_YE_GET "II" (roleId, zone): the income waiting goes to the coin, and the trade runs
        /// again from now. BATTLE/9: ok, the coin got, no activity changes; refused with nothing waiting.
        /// </summary>
        private List<ByteBuffer> OnShangYeGet(Request req)
        {
            int zone = req.GetInt(1);
            ZhiLiState z = Games.m_ZhiLi.Find(s => s.m_iZone == zone);
            int income = z == null ? 0 : Income(z);
            if (income <= 0)
            {
                return Refused(SHANG_YE_GET);
            }
            Player.Add("Coin", income);
            z.m_iBanked = 0;
            z.m_Since = DateTime.Now;
            ByteBuffer b = Reply(SHANG_YE_GET);
            b.writeBoolean(true);
            b.writeInt(income);
            b.writeInt(0);                                  // activity points changed
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // activity main action counts
            return new List<ByteBuffer> { b };
        }
        #endregion

        #region levy (MinXin)
        /// <summary>The zone's Award pool: "awardId:grade,..."</summary>
        private List<int[]> Pool(int zone)
        {
            List<int[]> pool = new List<int[]>();
            foreach (string entry in (Cell("MinXin_Common", zone, "Award") ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = entry.Split(':');
                int award, grade;
                if (kv.Length == 2 && int.TryParse(kv[0], out award) && int.TryParse(kv[1], out grade))
                {
                    pool.Add(new int[] { award, grade });
                }
            }
            return pool;
        }

        /// <summary>A new day counts the levies from 0 again.</summary>
        private static void NewDay(ZhengShouState z)
        {
            if (z.m_UsedDay != DateTime.Today)
            {
                z.m_UsedDay = DateTime.Today;
                z.m_iUsed = 0;
            }
        }

        /// <summary>The next card of the pool, in turn.</summary>
        private int[] NextCard(ZhengShouState z, List<int[]> pool)
        {
            return pool[z.m_iDealt++ % pool.Count];
        }

        /// <summary>Deals three cards when the zone shows none (or a refresh cleared them).</summary>
        private void Deal(ZhengShouState z)
        {
            List<int[]> pool = Pool(z.m_iZone);
            while (z.m_Cards.Count < 3 && pool.Count > 0)
            {
                z.m_Cards.Add(NextCard(z, pool));
            }
        }

        /// <summary>
        /// MIN_XIN_REFRESH "III" (roleId, zone, kind): a free refresh while FreeCount lasts or once
        /// the cooldown has run out (the last free one starts a CD-minute cooldown), or a paid one
        /// for Rebuy_Common's PeopleHeart diamonds of the next purchase. New cards are dealt.
        /// BATTLE/10: ok, the zone's entry, diamonds, no activity changes.
        /// </summary>
        private List<ByteBuffer> OnMinXinRefresh(Request req)
        {
            int zone = req.GetInt(1);
            int kind = req.GetInt(2);
            ZhengShouState z = Games.m_ZhengShou.Find(s => s.m_iZone == zone);
            if (z == null)
            {
                return Refused(MIN_XIN_REFRESH);
            }
            DateTime now = DateTime.Now;
            if (kind == REFRESH_FREE)
            {
                int free = Config.GetInt("MinXin_Common", zone.ToString(CultureInfo.InvariantCulture), "FreeCount");
                if (z.m_iRefresh >= free && now < z.m_CdEnd)
                {
                    return Refused(MIN_XIN_REFRESH);
                }
                z.m_iRefresh++;
                if (z.m_iRefresh >= free)
                {
                    z.m_CdEnd = now.AddMinutes(Number(Cell("MinXin_Common", zone, "CD")));
                }
            }
            else if (kind == REFRESH_PAID)
            {
                int cost = Config.GetInt("Rebuy_Common", (z.m_iBuy + 1).ToString(CultureInfo.InvariantCulture), "PeopleHeart", -1);
                if (cost < 0 || Player.GetInt("Diamond") < cost)
                {
                    return Refused(MIN_XIN_REFRESH);
                }
                Player.Add("Diamond", -cost);
                z.m_iBuy++;
            }
            else
            {
                return Refused(MIN_XIN_REFRESH);
            }
            z.m_Cards.Clear();
            ByteBuffer b = Reply(MIN_XIN_REFRESH);
            b.writeBoolean(true);
            b.writeInt(1);
            WriteZhengShouZone(b, z);
            b.writeInt(Player.GetInt("Diamond"));
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // activity main action counts
            return new List<ByteBuffer> { b };
        }

        /// <summary>
        /// MIN_XIN_GET "III" (roleId, zone, award): a card shown, while the levies taken stay below
        /// AcceptCount + the VIP level's PeopleCount. The card's award is given and the next card of
        /// the pool takes its place. BATTLE/11: ok, the zone's entry, ROLEUPD, the items given, no
        /// activity points, quests or activity changes.
        /// </summary>
        private List<ByteBuffer> OnMinXinGet(Request req)
        {
            int zone = req.GetInt(1);
            int award = req.GetInt(2);
            ZhengShouState z = Games.m_ZhengShou.Find(s => s.m_iZone == zone);
            string id = zone.ToString(CultureInfo.InvariantCulture);
            int max = Config.GetInt("MinXin_Common", id, "AcceptCount")
                + Config.GetInt("VIPLevel_Common", Player.GetInt("Vip").ToString(CultureInfo.InvariantCulture), "PeopleCount");
            if (z != null)
            {
                NewDay(z);
            }
            int index = z == null ? -1 : z.m_Cards.FindIndex(c => c[0] == award);
            if (index < 0 || z.m_iUsed >= max)
            {
                return Refused(MIN_XIN_GET);
            }
            string awardId = award.ToString(CultureInfo.InvariantCulture);
            GiveAward(awardId, 1);
            List<int[]> given = ItemPairs(Config.GetValue("Award_Common", awardId, "Item"));
            z.m_iUsed++;
            z.m_Cards[index] = NextCard(z, Pool(zone));

            ByteBuffer b = Reply(MIN_XIN_GET);
            b.writeBoolean(true);
            b.writeInt(1);
            WriteZhengShouZone(b, z);
            Records.WriteRoleUpdate(b, Player);
            b.writeInt(given.Count);
            foreach (int[] item in given)
            {
                WriteItemGained(b, item[0], item[1]);
            }
            b.writeInt(0);                                  // activity points changed
            b.writeInt(0);                                  // quests changed
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // activity main action counts
            return new List<ByteBuffer> { b };
        }
        #endregion

        #region awards and items
        /// <summary>Whether the player holds every resource and item of an Award_Common row.</summary>
        private bool HasAward(string awardId)
        {
            foreach (string[] res in AWARD_RES)
            {
                if (Player.GetInt(res[1]) < Config.GetInt("Award_Common", awardId, res[0]))
                {
                    return false;
                }
            }
            foreach (int[] item in ItemPairs(Config.GetValue("Award_Common", awardId, "Item")))
            {
                ItemState have = Player.GetItem(item[0]);
                if (have == null || have.m_iCount < item[1])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Gives (sign 1) or takes (sign -1) an Award_Common row's resources and items.</summary>
        private void GiveAward(string awardId, int sign)
        {
            foreach (string[] res in AWARD_RES)
            {
                Player.Add(res[1], sign * Config.GetInt("Award_Common", awardId, res[0]));
            }
            foreach (int[] item in ItemPairs(Config.GetValue("Award_Common", awardId, "Item")))
            {
                Player.AddItem(item[0], sign * item[1]);
            }
        }

        #endregion
    }
}
