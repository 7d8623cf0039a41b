// Stand-in for the game server's main-line battle handlers (BATTLE_CMD): each answer is computed
// from the request and the one player's state, with costs and limits from City_Common /
// EliteBattle_Common, and written in the read order of the client's BattleService.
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
        }

        private static ByteBuffer Reply(byte sub)
        {
            ByteBuffer b = new ByteBuffer();
            b.writeByte(ModuleDataFirst.MUDULE_GAME_BATTLE);
            b.writeByte(sub);
            return b;
        }

        private static List<ByteBuffer> One(ByteBuffer b)
        {
            return new List<ByteBuffer> { b };
        }

        /// <summary>The stage table of a battle type: 0 main line, 1 elite.</summary>
        private static string PassTable(int type)
        {
            return type == 1 ? "EliteBattle_Common" : "City_Common";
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
            ChapterState chapter = GetChapter(type, pass);
            int cost = StrengthCost(type, pass);
            int limit = Config.GetInt(PassTable(type), id, "LimitCount", -1);
            if (chapter == null || chapter.m_iZone != zone || Player.GetInt("Strength") < cost
                || (limit >= 0 && chapter.m_iLimit >= limit))
            {
                return new List<ByteBuffer>();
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
            b.writeInt(0);                                  // items won
            b.writeInt(0);                                  // heroes won
            b.writeInt(0);                                  // heroes changed
            b.writeInt(0);                                  // capitals
            b.writeInt(0);                                  // quests changed
            b.writeInt(0);                                  // activity points changed
            b.writeInt(0);                                  // zones
            b.writeInt(0);                                  // zone wars
            b.writeInt(0);                                  // titles
            b.writeInt(0);                                  // notices
            b.writeBoolean(Player.m_Mails.Exists(m => !m.m_bRead));
            new SideGameHandlers(m_Host).WriteOpened(b, firstWin && type == 0 ? pass : 0);   // the side-games a main-line stage opens
            b.writeBoolean(false);                          // pvp red point
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // activity main action counts
            return One(b);
        }
    }
}
