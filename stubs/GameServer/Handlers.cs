// Stand-in for the game server: what every group of its answers shares, the host they register with and the
// one player's state and the cfg.sqr tables they read, and the one-reply answer they build.
using System;
using System.Collections.Generic;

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
    }
}
