// Stand-in for the game server's eight-figure campaign (EIGHT_CMD, module 22): the stages of EightFigure_Common, each
// held by a computer opponent (RobotId, a PVPRobot_Common row) whose heroes, like the player's, keep their wounds from
// fight to fight; a stage won opens its chest (AwardFigure eight-figure tokens and AwardCoin coin), a chest claimed
// opens the next stage, and the daily resets (VIPLevel_Common.EfReset) start again from stage 1. Each answer is
// computed from the request and the player's campaign, and written in the read order of the client's
// EightFigureService; the battle start is answered as the main line's is (BattleService BATTLE_CHAPER_STRENGTH, which
// sets HeroChoice.WarRes), and the settle is read as SceneInit_EBF.MessageEBF writes it, past its "IIII" layout.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    public class EightFigureHandlers : Handlers
    {
        // EightFigureService sub-commands
        private const byte SETTLE = 1;
        private const byte AWARD = 2;
        private const byte RESET = 3;
        private const byte NEXT = 4;
        private const byte SYNC_INFO = 6;

        // BattleService BATTLE_CHAPER_STRENGTH and its TeamSupport answer
        private const byte BATTLE_CHAPER_STRENGTH = 0x03;
        private const int TEAM_SUCCESS = 0;

        // a stage's award type (EightFigureInfo.m_AwardType): to fight, its chest to claim, claimed
        private const int STAGE_FIGHT = 0;
        private const int STAGE_CHEST = 1;
        private const int STAGE_CLAIMED = 2;

        // the hp kept for a defeated hero (0 would read as "full")
        private const int HERO_DEAD = -1;

        public EightFigureHandlers(GameServerHost host)
            : base(host)
        {
        }

        public void Register()
        {
            Client2ServerList c2s = Client2ServerList.GetInst();
            m_Host.Register(c2s.C2S_RESET_FIGURE_BEGIN, OnBegin);
            m_Host.Register(c2s.C2S_RESET_FIGURE_WAR, OnWar);
            m_Host.Register(c2s.C2S_EIGHT_FIGURE_SETTLE, OnSettle);
            m_Host.Register(c2s.C2S_EIGHT_FIGURE_AWARD, OnAward);
            m_Host.Register(c2s.C2S_RESET_FIGURE_NEXT, OnNext);
            m_Host.Register(c2s.C2S_RESET_FIGURE, OnReset);
        }

        private static ByteBuffer Reply(byte sub)
        {
            return Reply(ModuleDataFirst.MODULE_EIGHT_FIGURE, sub);
        }

        private static List<ByteBuffer> Refused(byte sub)
        {
            return Refused(ModuleDataFirst.MODULE_EIGHT_FIGURE, sub);
        }

        #region state
        /// <summary>The stage being played: stage 1 until the player's first stage is over.</summary>
        private int Stage()
        {
            return Math.Max(1, Player.GetInt("EbfCp"));
        }

        private int StageCount()
        {
            return Config.GetTable("EightFigure_Common").m_Data.Count;
        }

        private string StageCell(int stage, string column)
        {
            return Config.GetValue("EightFigure_Common", stage.ToString(CultureInfo.InvariantCulture), column) ?? string.Empty;
        }

        private string RobotId()
        {
            return StageCell(Stage(), "RobotId");
        }

        /// <summary>"heroId:hp:power,..." of the player's value under key.</summary>
        private Dictionary<int, int[]> GetMap(string key)
        {
            Dictionary<int, int[]> map = new Dictionary<int, int[]>();
            foreach (string entry in Player.GetString(key).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] cells = entry.Split(':');
                map[int.Parse(cells[0], CultureInfo.InvariantCulture)] = new int[]
                {
                    int.Parse(cells[1], CultureInfo.InvariantCulture), int.Parse(cells[2], CultureInfo.InvariantCulture)
                };
            }
            return map;
        }

        private void SetMap(string key, Dictionary<int, int[]> map)
        {
            List<string> entries = new List<string>();
            foreach (KeyValuePair<int, int[]> kv in map)
            {
                entries.Add(kv.Key + ":" + kv.Value[0] + ":" + kv.Value[1]);
            }
            Player.Set(key, string.Join(",", entries));
        }

        /// <summary>Starts a stage afresh: to fight, its opponent's heroes at full hp.</summary>
        private void OpenStage(int stage)
        {
            Player.Set("EbfCp", stage);
            Player.Set("EbfAward", STAGE_FIGHT);
            Player.Set("EbfRobots", string.Empty);
        }

        /// <summary>
        /// EightFigureService.updateEightFigureInfo: the stage, its award type, the opponent (a robot: its
        /// PVPRobot_Common id and name) and each of its heroes (the NPC_Common HeroID of RobotHero1..5) with the hp
        /// left (0 full, -1 defeated) and power.
        /// </summary>
        public void WriteInfo(ByteBuffer b)
        {
            string robot = RobotId();
            b.writeInt(Stage());
            b.writeInt(Player.GetInt("EbfAward"));
            b.writeInt(int.Parse(robot, CultureInfo.InvariantCulture));
            b.writeInt(1);                                  // a robot
            b.writeUTF(Config.GetValue("PVPRobot_Common", robot, "RobotName") ?? string.Empty);
            Dictionary<int, int[]> left = GetMap("EbfRobots");
            List<int> heroes = new List<int>();
            for (int i = 1; i <= 5; i++)
            {
                string npc = Config.GetValue("PVPRobot_Common", robot, "RobotHero" + i) ?? "0";
                if (npc != "0" && npc.Length > 0)
                {
                    heroes.Add(Config.GetInt("NPC_Common", npc, "HeroID"));
                }
            }
            b.writeInt(heroes.Count);
            foreach (int hero in heroes)
            {
                int[] state;
                left.TryGetValue(hero, out state);
                b.writeInt(hero);
                b.writeInt(state != null ? state[0] : 0);
                b.writeInt(state != null ? state[1] : 0);
            }
        }
        #endregion

        /// <summary>RESET_FIGURE_BEGIN "I" (roleId): EIGHT/6, the stage being played.</summary>
        private List<ByteBuffer> OnBegin(Request req)
        {
            ByteBuffer b = Reply(SYNC_INFO);
            b.writeBoolean(true);
            WriteInfo(b);
            return One(b);
        }

        /// <summary>
        /// RESET_FIGURE_WAR "II" (roleId, stage): only the stage being played, before it is won. BATTLE/3: the
        /// TeamSupport answer, the battle type (6), no stamina, box rate, notices, quests or activity changes. Any
        /// other stage answers nothing, as the panel offers no other.
        /// </summary>
        private List<ByteBuffer> OnWar(Request req)
        {
            if (req.GetInt(1) != Stage() || Player.GetInt("EbfAward") != STAGE_FIGHT)
            {
                return new List<ByteBuffer>();
            }
            ByteBuffer b = new ByteBuffer();
            b.writeByte(ModuleDataFirst.MUDULE_GAME_BATTLE);
            b.writeByte(BATTLE_CHAPER_STRENGTH);
            b.writeInt(TEAM_SUCCESS);
            b.writeInt(6);                                  // battle type: the eight-figure
            for (int i = 0; i < 5; i++)
            {
                b.writeInt(0);                              // stamina taken, box rate, notices, quests, activities
            }
            Player.Set("EbfWar", Stage());
            return One(b);
        }

        /// <summary>
        /// The settle, raw (22,1): "IIII" (roleId, stage, stars (0 lost), the result (0 won, 1 lost)), then the
        /// battle time, the player's heroes and the enemy's (each a count and n x (hero id, hp left, power)). For the
        /// stage begun last: the heroes keep what is left of them; a stage won opens its chest. EIGHT/1: the stars, no
        /// soldiers taken, the stage, the player's heroes, no quest or activity changes, no red point.
        /// </summary>
        private List<ByteBuffer> OnSettle(Request req)
        {
            int stage = req.GetInt(1);
            int stars = req.GetInt(2);
            bool won = req.GetInt(3) == 0;
            ByteBuffer data = req.m_Data;
            if (stage != Stage() || Player.GetInt("EbfWar") != stage)
            {
                return Refused(SETTLE);
            }
            Player.Set("EbfWar", 0);
            data.readInt();                                 // the battle time
            Dictionary<int, int[]> mine = GetMap("EbfHeroes");
            List<int> fought = new List<int>();
            int count = data.readInt();
            for (int i = 0; i < count; i++)
            {
                int hero = data.readInt();
                mine[hero] = new int[] { data.readInt(), data.readInt() };
                fought.Add(hero);
            }
            SetMap("EbfHeroes", mine);
            Dictionary<int, int[]> enemies = GetMap("EbfRobots");
            count = data.readInt();
            for (int i = 0; i < count; i++)
            {
                int hero = data.readInt();
                int hp = data.readInt();
                enemies[hero] = new int[] { hp > 0 ? hp : HERO_DEAD, data.readInt() };
            }
            if (won)
            {
                Player.Set("EbfAward", STAGE_CHEST);
                enemies.Clear();
            }
            SetMap("EbfRobots", enemies);

            ByteBuffer b = Reply(SETTLE);
            b.writeBoolean(true);
            b.writeInt(won ? stars : 0);
            b.writeInt(0);                                  // soldiers taken
            WriteInfo(b);
            b.writeInt(fought.Count);
            foreach (int hero in fought)
            {
                b.writeInt(hero);
                b.writeInt(mine[hero][0]);
                b.writeInt(mine[hero][1]);
            }
            for (int i = 0; i < 4; i++)
            {
                b.writeInt(0);                              // activities, activity states, main action counts, quests
            }
            b.writeBoolean(false);                          // pvp red point
            return One(b);
        }

        /// <summary>
        /// EIGHT_FIGURE_AWARD "II" (roleId, stage): the chest of the stage being played, once won: its AwardFigure
        /// eight-figure tokens and AwardCoin coin; the stage is then claimed. EIGHT/2 type 1: the tokens, the coin, no
        /// items. Any other chest answers nothing (the client counts any answer as claimed).
        /// </summary>
        private List<ByteBuffer> OnAward(Request req)
        {
            int stage = req.GetInt(1);
            if (stage != Stage() || Player.GetInt("EbfAward") != STAGE_CHEST)
            {
                return new List<ByteBuffer>();
            }
            int figure = Config.GetInt("EightFigure_Common", stage.ToString(CultureInfo.InvariantCulture), "AwardFigure");
            int coin = Config.GetInt("EightFigure_Common", stage.ToString(CultureInfo.InvariantCulture), "AwardCoin");
            Player.Add("EightFigure", figure);
            Player.Add("Coin", coin);
            Player.Set("EbfAward", STAGE_CLAIMED);

            ByteBuffer b = Reply(AWARD);
            b.writeInt(1);                                  // a fresh claim
            b.writeInt(figure);
            b.writeInt(coin);
            b.writeInt(0);                                  // items
            return One(b);
        }

        /// <summary>
        /// RESET_FIGURE_NEXT "II" (roleId, stage): once the stage's chest is claimed, the next stage opens (none past
        /// the last). EIGHT/4: the new stage. Else refused.
        /// </summary>
        private List<ByteBuffer> OnNext(Request req)
        {
            int stage = req.GetInt(1);
            if (stage != Stage() || Player.GetInt("EbfAward") != STAGE_CLAIMED || stage >= StageCount())
            {
                return Refused(NEXT);
            }
            OpenStage(stage + 1);
            ByteBuffer b = Reply(NEXT);
            b.writeBoolean(true);
            WriteInfo(b);
            return One(b);
        }

        /// <summary>
        /// RESET_FIGURE "I" (roleId): with a reset left today (VIPLevel_Common.EfReset of the player's VIP level),
        /// the campaign starts again from stage 1 and every hero recovers. EIGHT/3: the stage, the resets used. None
        /// left: refused.
        /// </summary>
        private List<ByteBuffer> OnReset(Request req)
        {
            int limit = Config.GetInt("VIPLevel_Common", Player.GetInt("Vip").ToString(CultureInfo.InvariantCulture), "EfReset");
            if (Player.GetInt("EbfCount") >= limit)
            {
                return Refused(RESET);
            }
            Player.Add("EbfCount", 1);
            OpenStage(1);
            Player.Set("EbfHeroes", string.Empty);

            ByteBuffer b = Reply(RESET);
            b.writeBoolean(true);
            WriteInfo(b);
            b.writeInt(Player.GetInt("EbfCount"));
            return One(b);
        }
    }
}
