// Stand-in for the game server: what every group of its answers shares, the host they register with and the
// one player's state and the cfg.sqr tables they read, and the one-reply answer they build.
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
    }
}
