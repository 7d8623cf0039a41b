// Stand-in for the game server: what every group of its answers shares, the host they register with and the
// one player's state and the cfg.sqr tables they read, the replies they build, the items and awards they give.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    public abstract class Handlers
    {
        protected GameServerHost m_Host;

        protected Handlers(GameServerHost host)
        {
            m_Host = host;
        }

        protected PlayerState Player
        {
            get { return m_Host.Player; }
        }

        protected ServerConfig Config
        {
            get { return m_Host.Config; }
        }

        /// <summary>One reply payload as the answer to a request.</summary>
        protected static List<ByteBuffer> One(ByteBuffer b)
        {
            return new List<ByteBuffer> { b };
        }

        /// <summary>A reply's header: the module and sub-command that the client's ServiceManager routes on.</summary>
        protected static ByteBuffer Reply(byte module, byte sub)
        {
            ByteBuffer b = new ByteBuffer();
            b.writeByte(module);
            b.writeByte(sub);
            return b;
        }

        /// <summary>A reply's header and its result flag.</summary>
        protected static ByteBuffer Reply(byte module, byte sub, bool ok)
        {
            ByteBuffer b = Reply(module, sub);
            b.writeBoolean(ok);
            return b;
        }

        /// <summary>A refused request: the header and a false result.</summary>
        protected static List<ByteBuffer> Refused(byte module, byte sub)
        {
            return One(Reply(module, sub, false));
        }

        /// <summary>The pairs of an item cell ({"id":count,...}), in order; an empty or missing cell gives none.</summary>
        protected static List<int[]> ItemPairs(string cell)
        {
            List<int[]> items = new List<int[]>();
            foreach (string pair in (cell ?? string.Empty).Replace("\"", "").Replace("{", "").Replace("}", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split(':');
                int id, count;
                if (kv.Length == 2 && int.TryParse(kv[0].Trim(), out id) && int.TryParse(kv[1].Trim(), out count))
                {
                    items.Add(new int[] { id, count });
                }
            }
            return items;
        }

        /// <summary>ItemService.AddItemInfo of the count gained: the client adds it to what it has.</summary>
        protected void WriteItemGained(ByteBuffer b, int itemId, int count)
        {
            ItemState item = Player.GetItem(itemId) ?? new ItemState();
            b.writeInt(Records.ItemType(itemId));
            b.writeInt(itemId);
            b.writeInt(count);
            b.writeLong(item.m_lCreateTime);
            b.writeInt(item.m_iHero);
            b.writeInt(0);                                  // reputation returned
            b.writeInt(item.m_iStar);
            b.writeInt(item.m_iExp);
            b.writeInt(0);                                  // synthesizable equips
        }

        /// <summary>
        /// Adds the resources and items of an Award_Common row (the columns AwardData reads) to the
        /// player, the experience with its level-ups; returns the item records changed, for the
        /// reply's item list.
        /// </summary>
        protected List<ItemState> GrantAward(string awardId)
        {
            List<ItemState> items = new List<ItemState>();
            if (string.IsNullOrEmpty(awardId) || !Config.HasRow("Award_Common", awardId))
            {
                return items;
            }
            Player.Add("Diamond", Config.GetInt("Award_Common", awardId, "Diamond"));
            Player.Add("Coin", Config.GetInt("Award_Common", awardId, "Coin"));
            Player.Add("Strength", Config.GetInt("Award_Common", awardId, "Strenth"));
            Player.Add("Food", Config.GetInt("Award_Common", awardId, "Food"));
            Player.Add("FamilyToken", Config.GetInt("Award_Common", awardId, "LegionToken"));
            Player.Add("FetterCoin", Config.GetInt("Award_Common", awardId, "FetterCoin"));
            Player.Add("PvpToken", Config.GetInt("Award_Common", awardId, "PVPToken"));
            AddExp(Config.GetInt("Award_Common", awardId, "Exp"));
            // Item: "{id:count,id:count}"; only item ids (not heroes) are kept in the bag here.
            foreach (int[] pair in ItemPairs(Config.GetValue("Award_Common", awardId, "Item")))
            {
                if (Config.HasRow("Hero_Common", pair[0].ToString(CultureInfo.InvariantCulture)))
                {
                    continue;
                }
                ItemState item = Player.AddItem(pair[0], pair[1]);
                if (!items.Contains(item))
                {
                    items.Add(item);
                }
            }
            return items;
        }

        /// <summary>
        /// The role's experience: PlayerLevel_Common.Exp is what a level needs to reach the next;
        /// each level gained adds the strength (AddVita) of the level left. The last level of the
        /// table keeps the rest.
        /// </summary>
        protected void AddExp(int exp)
        {
            PlayerState p = Player;
            int level = p.GetInt("Level");
            int total = p.GetInt("Exp") + exp;
            while (Config.HasRow("PlayerLevel_Common", (level + 1).ToString(CultureInfo.InvariantCulture)))
            {
                int need = Config.GetInt("PlayerLevel_Common", level.ToString(CultureInfo.InvariantCulture), "Exp");
                if (need <= 0 || total < need)
                {
                    break;
                }
                total -= need;
                p.Add("Strength", Config.GetInt("PlayerLevel_Common", level.ToString(CultureInfo.InvariantCulture), "AddVita"));
                level++;
            }
            p.Set("Level", level);
            p.Set("Exp", total);
        }
    }
}
