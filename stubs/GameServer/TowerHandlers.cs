// Stand-in for the game server's trial tower (TOWER_CMD, module 23): the floors of Wheelwar_Common, fought one
// enemy at a time (the wheel war), their chests (TowerAward, an Award_Common row), the daily resets
// (VIPLevel_Common.TowerReset) and the sweep (TowerCost diamonds a floor). Each answer is computed from the request and
// the player's tower state, and written in the read order of the client's TowerService (Struct.cs); the battle start
// is answered as the main line's is (BattleService BATTLE_CHAPER_STRENGTH, which sets HeroChoice.WarRes).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    public class TowerHandlers : Handlers
    {
        // TowerService sub-commands
        private const byte COMPLETE = 1;
        private const byte AWARD = 2;
        private const byte RESET = 3;
        private const byte SWEEP = 5;
        private const byte INIT = 6;

        // BattleService BATTLE_CHAPER_STRENGTH and its TeamSupport answers
        private const byte BATTLE_CHAPER_STRENGTH = 0x03;
        private const int TEAM_SUCCESS = 0;
        private const int TEAM_TOWER_IS_LOW = 3;

        // a floor's state (TowerInfo.iAwardState): not fought, being fought, cleared (its chest to claim), claimed
        private const int FLOOR_NONE = -1;
        private const int FLOOR_FIGHTING = 0;
        private const int FLOOR_CLEARED = 1;
        private const int FLOOR_CLAIMED = 2;

        // the enemy hp kept for a killed enemy (0 would read as "full")
        private const int ENEMY_DEAD = -1;

        public TowerHandlers(GameServerHost host)
            : base(host)
        {
        }

        public void Register()
        {
            Client2ServerList c2s = Client2ServerList.GetInst();
            m_Host.Register(c2s.C2S_TOWER_INIT, OnInit);
            m_Host.Register(c2s.C2S_TOWER_BEGIN, OnBegin);
            m_Host.Register(c2s.C2S_TOWER_COMPLETE, OnComplete);
            m_Host.Register(c2s.C2S_TOWER_AWARD, OnAward);
            m_Host.Register(c2s.C2S_TOWER_RESET, OnReset);
            m_Host.Register(c2s.C2S_TOWER_SWEEP, OnSweep);
        }

        private static ByteBuffer Reply(byte sub)
        {
            return Reply(ModuleDataFirst.MODULE_TOWER, sub);
        }

        private static List<ByteBuffer> Refused(byte sub)
        {
            return Refused(ModuleDataFirst.MODULE_TOWER, sub);
        }

        #region state
        /// <summary>The floor ids of Wheelwar_Common, in order.</summary>
        private List<int> Floors()
        {
            List<int> floors = new List<int>();
            foreach (string key in Config.GetTable("Wheelwar_Common").m_Data.Keys)
            {
                floors.Add(int.Parse(key, CultureInfo.InvariantCulture));
            }
            return floors;
        }

        private string FloorCell(int floor, string column)
        {
            return Config.GetValue("Wheelwar_Common", floor.ToString(CultureInfo.InvariantCulture), column) ?? string.Empty;
        }

        /// <summary>"id:value,..." of the player's value under key.</summary>
        private Dictionary<int, int[]> GetMap(string key)
        {
            Dictionary<int, int[]> map = new Dictionary<int, int[]>();
            foreach (string entry in Player.GetString(key).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] cells = entry.Split(':');
                int[] values = new int[cells.Length - 1];
                for (int i = 1; i < cells.Length; i++)
                {
                    values[i - 1] = int.Parse(cells[i], CultureInfo.InvariantCulture);
                }
                map[int.Parse(cells[0], CultureInfo.InvariantCulture)] = values;
            }
            return map;
        }

        private void SetMap(string key, Dictionary<int, int[]> map)
        {
            List<string> entries = new List<string>();
            foreach (KeyValuePair<int, int[]> kv in map)
            {
                entries.Add(kv.Key + ":" + string.Join(":", kv.Value));
            }
            Player.Set(key, string.Join(",", entries));
        }

        private int FloorState(int floor)
        {
            int[] state;
            return GetMap("TowerFloors").TryGetValue(floor, out state) ? state[0] : FLOOR_NONE;
        }

        private void SetFloorState(int floor, int state)
        {
            Dictionary<int, int[]> floors = GetMap("TowerFloors");
            floors[floor] = new int[] { state };
            SetMap("TowerFloors", floors);
        }

        /// <summary>The floor to fight: the first one not cleared (BattleTowerPanel.GetCurTowerId), 0 when none.</summary>
        private int CurrentFloor()
        {
            foreach (int floor in Floors())
            {
                if (FloorState(floor) < FLOOR_CLEARED)
                {
                    return floor;
                }
            }
            return 0;
        }

        /// <summary>
        /// TowerService.InitTowerData: the best floor cleared, the resets used today, every floor with its state, and
        /// the enemies of the floor being fought (hero id, hp left (0 full, -1 dead), power, soldiers).
        /// </summary>
        public void WriteTower(ByteBuffer b)
        {
            b.writeInt(Player.GetInt("TowerMax"));
            b.writeInt(Player.GetInt("TowerCount"));
            List<int> floors = Floors();
            b.writeInt(floors.Count);
            foreach (int floor in floors)
            {
                b.writeInt(floor);
                b.writeInt(FloorState(floor));
            }
            Dictionary<int, int[]> robots = GetMap("TowerRobots");
            b.writeInt(robots.Count);
            foreach (KeyValuePair<int, int[]> robot in robots)
            {
                b.writeInt(robot.Key);
                b.writeInt(robot.Value[0]);
                b.writeInt(robot.Value[1]);
                b.writeInt(0);                                  // soldiers
            }
        }

        private static void WriteNoChanges(ByteBuffer b, int count)
        {
            for (int i = 0; i < count; i++)
            {
                b.writeInt(0);
            }
        }

        /// <summary>The cost in diamonds of sweeping the floors from..to (their TowerCost).</summary>
        private int SweepCost(int from, int to)
        {
            int cost = 0;
            foreach (int floor in Floors())
            {
                if (floor >= from && floor <= to)
                {
                    cost += Config.GetInt("Wheelwar_Common", floor.ToString(CultureInfo.InvariantCulture), "TowerCost");
                }
            }
            return cost;
        }
        #endregion

        /// <summary>
        /// TOWER_INIT "II" (roleId, floor): TOWER/6, the floor's record: the player's id and name once the player
        /// has cleared it, else -1.
        /// </summary>
        private List<ByteBuffer> OnInit(Request req)
        {
            int floor = req.GetInt(1);
            ByteBuffer b = Reply(INIT);
            b.writeInt(floor);
            if (floor > 0 && floor <= Player.GetInt("TowerMax"))
            {
                b.writeInt(Player.GetInt("RoleId"));
                b.writeUTF(Player.GetString("Name"));
            }
            else
            {
                b.writeInt(-1);
            }
            return One(b);
        }

        /// <summary>
        /// TOWER_BEGIN "II" (roleId, floor): only the floor to fight may be begun (else TeamSupport TowerIsLow).
        /// BATTLE/3: the TeamSupport answer, the battle type (7), no stamina, no box rate, notices, quests or
        /// activity changes.
        /// </summary>
        private List<ByteBuffer> OnBegin(Request req)
        {
            int floor = req.GetInt(1);
            ByteBuffer b = new ByteBuffer();
            b.writeByte(ModuleDataFirst.MUDULE_GAME_BATTLE);
            b.writeByte(BATTLE_CHAPER_STRENGTH);
            if (floor == 0 || floor != CurrentFloor())
            {
                b.writeInt(TEAM_TOWER_IS_LOW);
                return One(b);
            }
            b.writeInt(TEAM_SUCCESS);
            b.writeInt(7);                                  // battle type: the tower
            WriteNoChanges(b, 5);                           // stamina taken, box rate, notices, quests, activities
            return One(b);
        }

        /// <summary>
        /// TOWER_COMPLETE "IIIIIIIIIIII" (roleId, floor, status (0 the floor's end, 1 a round's), the player's result
        /// (0 won), the player's hero, its hp and power, its class, the enemy, its hp and power, its class), for the
        /// floor being fought: the heroes' hp is kept (a killed enemy -1); a floor won is cleared (its chest to
        /// claim) and raises the best floor. TOWER/1: whether the floor ended (0), whether the player won (0), the
        /// tower, the player's hero, no drops, no activity or quest changes, no red point.
        /// </summary>
        private List<ByteBuffer> OnComplete(Request req)
        {
            int floor = req.GetInt(1);
            bool over = req.GetInt(2) == 0;
            bool won = req.GetInt(3) == 0;
            int hero = req.GetInt(4);
            int enemy = req.GetInt(8);
            if (floor == 0 || floor != CurrentFloor())
            {
                return Refused(COMPLETE);
            }
            Dictionary<int, int[]> heroes = GetMap("TowerHeroes");
            heroes[hero] = new int[] { won ? req.GetInt(5) : 0, won ? req.GetInt(6) : 0 };
            SetMap("TowerHeroes", heroes);
            Dictionary<int, int[]> robots = GetMap("TowerRobots");
            robots[enemy] = new int[] { won ? ENEMY_DEAD : Math.Max(1, req.GetInt(9)), won ? 0 : req.GetInt(10) };
            if (over && won)
            {
                SetFloorState(floor, FLOOR_CLEARED);
                Player.Set("TowerMax", Math.Max(floor, Player.GetInt("TowerMax")));
                robots.Clear();
            }
            else
            {
                SetFloorState(floor, FLOOR_FIGHTING);
            }
            SetMap("TowerRobots", robots);

            ByteBuffer b = Reply(COMPLETE);
            b.writeBoolean(true);
            b.writeInt(over ? 0 : 1);
            b.writeInt(won ? 0 : 1);
            WriteTower(b);
            b.writeInt(hero);                               // DealHeroData: hero, tower hp, tower power, soldiers
            b.writeInt(heroes[hero][0]);
            b.writeInt(heroes[hero][1]);
            HeroState state = Player.m_Heroes.Find(h => h.m_iId == hero);
            b.writeInt(state != null ? state.m_iSoldiers : 0);
            WriteNoChanges(b, 3);                           // drops: items, heroes, box count
            WriteNoChanges(b, 4);                           // activities, activity states, quests, main action counts
            b.writeBoolean(false);                          // pvp red point
            return One(b);
        }

        /// <summary>
        /// TOWER_AWARD "II" (roleId, floor): the chest of the first cleared, unclaimed floor up to the one asked
        /// (the panel asks from the floor it shows, the one above those cleared) gives its TowerAward row and is
        /// claimed. TOWER/2: the floor, its state, the role, the items gained. No such chest: refused.
        /// </summary>
        private List<ByteBuffer> OnAward(Request req)
        {
            int asked = req.GetInt(1);
            int floor = Floors().Find(f => f <= asked && FloorState(f) == FLOOR_CLEARED);
            if (floor == 0)
            {
                return Refused(AWARD);
            }
            SetFloorState(floor, FLOOR_CLAIMED);
            string award = FloorCell(floor, "TowerAward");
            List<int[]> gained = AwardItems(award);
            GrantAward(award);

            ByteBuffer b = Reply(AWARD);
            b.writeBoolean(true);
            b.writeInt(floor);
            b.writeInt(FLOOR_CLAIMED);
            Records.WriteRoleUpdate(b, Player);
            WriteGained(b, gained);
            return One(b);
        }

        /// <summary>
        /// TOWER_RESET "I" (roleId): with a reset left today (VIPLevel_Common.TowerReset of the player's VIP level),
        /// every floor goes back to not fought, the heroes and enemies to full hp, and a reset is counted. TOWER/3:
        /// the tower. None left: refused.
        /// </summary>
        private List<ByteBuffer> OnReset(Request req)
        {
            int limit = Config.GetInt("VIPLevel_Common", Player.GetInt("Vip").ToString(CultureInfo.InvariantCulture), "TowerReset");
            if (Player.GetInt("TowerCount") >= limit)
            {
                return Refused(RESET);
            }
            Player.Add("TowerCount", 1);
            Player.Set("TowerFloors", string.Empty);
            Player.Set("TowerRobots", string.Empty);
            Player.Set("TowerHeroes", string.Empty);

            ByteBuffer b = Reply(RESET);
            b.writeBoolean(true);
            WriteTower(b);
            return One(b);
        }

        /// <summary>
        /// TOWER_SWEEP "I" (roleId): clears the floors from the one to fight up to the best floor cleared, as far as
        /// the diamonds go (TowerCost a floor; the panel offers the same floors); their chests are to claim. TOWER/5:
        /// the diamonds taken, the tower, no items, the role, no quest or activity changes. Nothing to sweep or no
        /// diamonds for one floor: refused.
        /// </summary>
        private List<ByteBuffer> OnSweep(Request req)
        {
            int from = CurrentFloor();
            int to = Player.GetInt("TowerMax");
            while (to >= from && from > 0 && SweepCost(from, to) > Player.GetInt("Diamond"))
            {
                to--;
            }
            if (from == 0 || to < from)
            {
                return Refused(SWEEP);
            }
            int cost = SweepCost(from, to);
            Player.Add("Diamond", -cost);
            foreach (int floor in Floors())
            {
                if (floor >= from && floor <= to)
                {
                    SetFloorState(floor, FLOOR_CLEARED);
                }
            }
            Player.Set("TowerRobots", string.Empty);

            ByteBuffer b = Reply(SWEEP);
            b.writeBoolean(true);
            b.writeInt(cost);
            WriteTower(b);
            b.writeInt(0);                                  // items
            Records.WriteRoleUpdate(b, Player);
            WriteNoChanges(b, 3);                           // activities, activity states, main action counts
            return One(b);
        }

        /// <summary>The pairs of an award's Item cell ({"id":count,...}).</summary>
        private List<int[]> AwardItems(string awardId)
        {
            return ItemPairs(Config.GetValue("Award_Common", awardId, "Item")).FindAll(i => !Config.HasRow("Hero_Common", i[0].ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>ItemService.AddItemInfo of each count gained: the client adds it to what it has.</summary>
        private void WriteGained(ByteBuffer b, List<int[]> gained)
        {
            b.writeInt(gained.Count);
            foreach (int[] g in gained)
            {
                WriteItemGained(b, g[0], g[1]);
            }
        }
    }
}
