// Stand-in for the listening sockets of the game's server and CDN: a TCP listener on 127.0.0.1
// at one port, serving each client on a thread of its own until Stop.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public class LoopbackListener
    {
        private TcpListener m_Listener;
        private Action<TcpClient> m_Serve;

        /// <summary>
        /// Listens at once; throws when the port is taken. No ReuseAddress: on Linux .NET adds
        /// SO_REUSEPORT with it, which lets a second server share the port silently, and a Stop
        /// then Start in one process binds again without it.
        /// </summary>
        public LoopbackListener(int port, string name, Action<TcpClient> serve)
        {
            m_Serve = serve;
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            Thread thread = new Thread(AcceptLoop);
            thread.IsBackground = true;
            thread.Name = name + ":" + port;
            thread.Start();
        }

        public void Stop()
        {
            m_Listener.Stop();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = m_Listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // stopped
                    return;
                }
                Thread thread = new Thread(() => m_Serve(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }
    }
}
