// Stand-in for the game's server: one process on 127.0.0.1 speaking the client's wire protocol
// (frames of int32 big-endian length + payload; requests [category][command][UTF deviceId]
// [fields by the Client2ServerList format]; replies [module][sub][payload]) over the game port
// named by ip.txt, and serving the CDN files over HTTP on the host:port named by StaticIp.txt.
// Usable from tests in the same process: Start(dataFolder) / Stop() / SetPaid(bool).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace GameServer
{
    public class GameServerHost
    {
        private readonly object m_Lock = new object();
        private List<LoopbackListener> m_Listeners = new List<LoopbackListener>();
        private CdnServer m_Cdn;
        private volatile bool m_bPaid;
        private RequestLayouts m_Layouts;
        private Dictionary<int, Func<Request, List<ByteBuffer>>> m_Handlers = new Dictionary<int, Func<Request, List<ByteBuffer>>>();
        private GameHandlers m_Game;
        private List<Func<List<ByteBuffer>>> m_Pushes = new List<Func<List<ByteBuffer>>>();
        private List<string> m_RequestLog = new List<string>();
        private string m_sSeedPath;
        private PlayerState m_Seeded;
        private Dictionary<string, PlayerState> m_Roles = new Dictionary<string, PlayerState>();

        /// <summary>The game ports listened on (from ip.txt's records, field [4]).</summary>
        public List<int> GamePorts { get; private set; }

        /// <summary>The CDN port (from StaticIp.txt).</summary>
        public int CdnPort { get; private set; }

        /// <summary>The player's state: the seed's role until an account signs in, then the role of the account signed in last.</summary>
        public PlayerState Player { get; private set; }

        public ServerConfig Config { get; private set; }

        /// <summary>Whether a purchase is answered paid. False unless a test sets it.</summary>
        public bool Paid
        {
            get { return m_bPaid; }
        }

        /// <summary>
        /// The requests received so far (answered or not), oldest first, as "category/command field,field,...".
        /// </summary>
        public List<string> GetRequestLog()
        {
            lock (m_Lock)
            {
                return new List<string>(m_RequestLog);
            }
        }

        /// <summary>
        /// Only a test's own call sets purchases paid; until then every recharge answers unpaid.
        /// </summary>
        public void SetPaid(bool paid)
        {
            m_bPaid = paid;
        }

        /// <summary>
        /// dataFolder: the project's Assets folder (holding StreamingAssets/ and Settings/), or its
        /// StreamingAssets folder. seedPath: the player file; null takes player.txt beside the
        /// program.
        /// </summary>
        public void Start(string dataFolder, string seedPath = null)
        {
            string assets = Path.GetFullPath(dataFolder);
            if (!Directory.Exists(Path.Combine(assets, "StreamingAssets")))
            {
                assets = Path.GetDirectoryName(assets.TrimEnd(Path.DirectorySeparatorChar));
            }
            string streaming = Path.Combine(assets, "StreamingAssets");
            string settings = Path.Combine(assets, "Settings");
            if (seedPath == null)
            {
                seedPath = Path.Combine(AppContext.BaseDirectory, "player.txt");
            }

            Config = new ServerConfig(Path.Combine(streaming, "cfg.sqr"));
            Player = PlayerState.Load(seedPath);
            m_sSeedPath = seedPath;
            m_Seeded = Player;
            m_Roles.Clear();
            m_Layouts = new RequestLayouts();
            m_Handlers.Clear();
            m_Pushes.Clear();
            m_RequestLog.Clear();
            m_Game = new GameHandlers(this);
            m_Game.Register();
            m_Game.CheckSeed();

            GamePorts = ReadGamePorts(Path.Combine(streaming, "ip.txt"));
            CdnPort = ReadCdnPort(Path.Combine(settings, "StaticIp.txt"));

            // Each start answers unpaid until a test's own SetPaid(true).
            m_bPaid = false;
            foreach (int port in GamePorts)
            {
                m_Listeners.Add(new LoopbackListener(port, "GameServer", Serve));
            }
            m_Cdn = new CdnServer(streaming, CdnPort);
            m_Cdn.Start();
        }

        public void Stop()
        {
            foreach (LoopbackListener listener in m_Listeners)
            {
                listener.Stop();
            }
            m_Listeners.Clear();
            if (m_Cdn != null)
            {
                m_Cdn.Stop();
                m_Cdn = null;
            }
        }

        /// <summary>
        /// The role of an account that signs in, made the player from then on. The seed's role is its Account's
        /// (a blank Account: the guest account of the device signing in, as the channel SDK names it, "guest" and
        /// the first 16 digits of the device id); any other account gets a role of its own at its first sign-in,
        /// made from the seed as a new role: the next free role id, no name, before its first-login step (so the
        /// client opens the create-role screen).
        /// </summary>
        public PlayerState SignIn(string account, string deviceId)
        {
            PlayerState role;
            if (!m_Roles.TryGetValue(account, out role))
            {
                string owner = m_Seeded.GetString("Account");
                if (owner.Length == 0)
                {
                    owner = "guest" + deviceId.Substring(0, Math.Min(16, deviceId.Length));
                }
                role = account == owner ? m_Seeded : NewRole();
                m_Roles[account] = role;
            }
            Player = role;
            return role;
        }

        private PlayerState NewRole()
        {
            PlayerState role = PlayerState.Load(m_sSeedPath);
            int id = role.GetInt("RoleId");
            foreach (PlayerState other in m_Roles.Values)
            {
                id = Math.Max(id, other.GetInt("RoleId"));
            }
            foreach (OtherPlayerState other in role.m_Social.m_Others)
            {
                id = Math.Max(id, other.m_iId);
            }
            role.Set("RoleId", id + 1);
            role.Set("Name", string.Empty);
            role.Set("FamilyName", string.Empty);
            role.Set("Zi", string.Empty);
            role.m_Guides.RemoveAll(g => g[0] == 1);
            return role;
        }

        /// <summary>The names the seed's role and the roles of the accounts signed in hold.</summary>
        public List<string> RoleNames()
        {
            List<string> names = new List<string> { m_Seeded.GetString("Name") };
            foreach (PlayerState role in m_Roles.Values)
            {
                names.Add(role.GetString("Name"));
            }
            return names;
        }

        /// <summary>
        /// Registers the answer to one Client2ServerList layout (its category and command bytes).
        /// </summary>
        public void Register(ArrayList layout, Func<Request, List<ByteBuffer>> handler)
        {
            if (layout != null)
            {
                m_Handlers[RequestLayouts.Key(layout)] = handler;
            }
        }

        /// <summary>
        /// Registers a push: what the server has for the player unasked (notices, ...). The short
        /// connection has no other way down, so pushes ride along after each reply to a signed-in
        /// player.
        /// </summary>
        public void RegisterPush(Func<List<ByteBuffer>> push)
        {
            m_Pushes.Add(push);
        }

        /// <summary>
        /// Answers one request payload with zero or more reply payloads (each [module][sub]...).
        /// </summary>
        private List<ByteBuffer> Handle(byte[] payload)
        {
            Request req = m_Layouts.Read(new ByteBuffer(payload));
            Func<Request, List<ByteBuffer>> handler;
            m_Handlers.TryGetValue(RequestLayouts.Key(req.m_Category, req.m_Command), out handler);
            Console.Error.WriteLine("[game] " + req + (handler == null ? " (no answer)" : string.Empty));
            lock (m_Lock)
            {
                m_RequestLog.Add(req.m_Category + "/" + req.m_Command + " " + string.Join(",", req.m_Fields));
                List<ByteBuffer> replies = handler != null ? handler(req) : new List<ByteBuffer>();
                // no pushes before a sign-in, nor after a login refusal (LOGIN module)
                bool refused = replies.Count > 0 && replies[0].data.Length > 0 && replies[0].data[0] == ModuleDataFirst.MODULE_LOGIN;
                if (Player.GetString("Account").Length > 0 && !refused)
                {
                    foreach (Func<List<ByteBuffer>> push in m_Pushes)
                    {
                        replies.AddRange(push());
                    }
                }
                return replies;
            }
        }

        /// <summary>
        /// Reads frames until the client closes its side, answering each, then closes; the frames
        /// are the client's own (ConnectBase.Frame / TakeFrames).
        /// </summary>
        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    byte[] buffer = new byte[StateObject.bufferSize];
                    List<byte> received = new List<byte>();
                    int count;
                    while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        foreach (byte[] payload in ConnectBase.TakeFrames(received, buffer, count))
                        {
                            foreach (ByteBuffer reply in Handle(payload))
                            {
                                byte[] frame = ConnectBase.Frame(reply);
                                stream.Write(frame, 0, frame.Length);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[game] " + e.Message);
                }
            }
        }

        /// <summary>
        /// ip.txt: one server record a line, fields split by ','; [4] is the game port.
        /// </summary>
        private static List<int> ReadGamePorts(string path)
        {
            List<int> ports = new List<int>();
            string text = File.ReadAllText(path, Encoding.UTF8).TrimStart('\uFEFF');
            foreach (string raw in text.Split('\n'))
            {
                string[] fields = raw.Trim().Split(',');
                int port;
                if (fields.Length > 4 && int.TryParse(fields[4].Trim(), out port) && !ports.Contains(port))
                {
                    ports.Add(port);
                }
            }
            if (ports.Count == 0)
            {
                throw new InvalidDataException("no game port in " + path);
            }
            return ports;
        }

        /// <summary>
        /// StaticIp.txt: "host:port/..." (a string.Format template); the port before the first '/'.
        /// </summary>
        private static int ReadCdnPort(string path)
        {
            string text = File.ReadAllText(path, Encoding.UTF8).TrimStart('\uFEFF').Trim();
            if (text.StartsWith("http://"))
            {
                text = text.Substring("http://".Length);
            }
            int slash = text.IndexOf('/');
            string hostPort = slash >= 0 ? text.Substring(0, slash) : text;
            int colon = hostPort.LastIndexOf(':');
            int port;
            if (colon < 0 || !int.TryParse(hostPort.Substring(colon + 1), out port))
            {
                throw new InvalidDataException("no host:port in " + path);
            }
            return port;
        }
    }
}
