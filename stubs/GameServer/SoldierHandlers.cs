// Stand-in for the game server's handlers of the soldiers (RoleService BATMAN_LV_UP, BATMAN_EXCHANGE, and the
// soldier records of the login reply): the soldiers panel's level-up (BatmanPanel) and recruiting
// (ExchangeRect). Each answer is computed from the request, the player's soldier level, soldier count and coin,
// and the cfg.sqr tables the client reads (Batman_Common, BatmanLevel_Common, InitValues_Common INIT_SOLDIER),
// and written in RoleService's read order.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    public class SoldierHandlers : Handlers
    {
        // RoleService sub-commands
        private const byte BATMAN_LV_UP = 8;
        private const byte BATMAN_EXCHANGE = 16;

        // the quest action (OnceQuest_Common / DailyQuest_Common Action) that a soldier level-up advances
        public const int ACTION_SOLDIER_LEVEL = 5;

        public SoldierHandlers(GameServerHost host)
            : base(host)
        {
        }

        public void Register()
        {
            Client2ServerList c2s = Client2ServerList.GetInst();
            m_Host.Register(c2s.C2S_BATMAN_LEVEL_UP, OnLevelUp);
            m_Host.Register(c2s.C2S_BATMAN_EXCHANGE, OnExchange);
        }

        private static ByteBuffer Reply(byte sub, bool ok)
        {
            return Reply(ModuleDataFirst.MODULE_GAME_ROLE, sub, ok);
        }

        /// <summary>
        /// The soldier records (RoleService.AddBatmanInfo): every soldier kind of Batman_Common, with its
        /// Batman_Common attack, defence and HP times the soldier level, and its critical and block ratios in
        /// hundredths. Written as a count, then the records.
        /// </summary>
        public static void WriteSoldiers(ByteBuffer b, PlayerState p, ServerConfig config)
        {
            ConfigTable table = config.GetTable("Batman_Common");
            List<string> ids = table == null ? new List<string>() : new List<string>(table.m_Data.Keys);
            int level = p.GetInt("BatmanLevel");
            b.writeInt(ids.Count);
            foreach (string id in ids)
            {
                b.writeInt(int.Parse(id, CultureInfo.InvariantCulture));
                b.writeInt(Stat(config, id, "Attack") * level);
                b.writeInt(Stat(config, id, "Defence") * level);
                b.writeInt(Stat(config, id, "Hp") * level);
                b.writeInt((int)Math.Round(Ratio(config, id, "CriticalRatio") * 100));
                b.writeInt((int)Math.Round(Ratio(config, id, "BlockRatio") * 100));
            }
        }

        private static int Stat(ServerConfig config, string id, string col)
        {
            return (int)Math.Round(Ratio(config, id, col));
        }

        private static double Ratio(ServerConfig config, string id, string col)
        {
            double value;
            return double.TryParse(config.GetValue("Batman_Common", id, col), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        /// <summary>
        /// ROLE BATMAN_LEVEL_UP "II" (roleId, soldier id): raises the soldier level by one while it is below the
        /// role level, for the coin of BatmanLevel_Common.Provisions at the current level. Reply: the coin
        /// taken, the new level, the soldier records, the quests changed, activity states, main action counts.
        /// </summary>
        private List<ByteBuffer> OnLevelUp(Request req)
        {
            int level = Player.GetInt("BatmanLevel");
            string id = req.GetInt(1).ToString(CultureInfo.InvariantCulture);
            int cost = Config.GetInt("BatmanLevel_Common", level.ToString(CultureInfo.InvariantCulture), "Provisions", -1);
            if (!Config.HasRow("Batman_Common", id) || level >= Player.GetInt("Level") || cost < 0
                || !Config.HasRow("BatmanLevel_Common", (level + 1).ToString(CultureInfo.InvariantCulture))
                || Player.GetInt("Coin") < cost)
            {
                return One(Reply(BATMAN_LV_UP, false));
            }
            Player.Add("Coin", -cost);
            Player.Set("BatmanLevel", level + 1);
            ByteBuffer b = Reply(BATMAN_LV_UP, true);
            b.writeInt(cost);
            b.writeInt(level + 1);
            WriteSoldiers(b, Player, Config);
            QuestHandlers.WriteQuestDelta(b, new QuestHandlers(m_Host).Progress(ACTION_SOLDIER_LEVEL, 1));
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // main action counts
            return One(b);
        }

        /// <summary>
        /// ROLE BATMAN_EXCHANGE "II" (roleId, count): recruits that many soldiers, up to
        /// InitValues_Common.INIT_SOLDIER in all, each for the coin of BatmanLevel_Common.Consume at the soldier
        /// level. Reply: the soldiers added, the coin taken.
        /// </summary>
        private List<ByteBuffer> OnExchange(Request req)
        {
            int count = req.GetInt(1);
            int soldiers = Player.GetInt("Soldiers");
            int limit = Config.GetInt("InitValues_Common", "INIT_SOLDIER", "Value");
            int price = Config.GetInt("BatmanLevel_Common", Player.GetString("BatmanLevel"), "Consume", -1);
            int cost = count * price;
            if (count <= 0 || price < 0 || soldiers + count > limit || Player.GetInt("Coin") < cost)
            {
                return One(Reply(BATMAN_EXCHANGE, false));
            }
            Player.Add("Coin", -cost);
            Player.Set("Soldiers", soldiers + count);
            ByteBuffer b = Reply(BATMAN_EXCHANGE, true);
            b.writeInt(count);
            b.writeInt(cost);
            return One(b);
        }
    }
}
