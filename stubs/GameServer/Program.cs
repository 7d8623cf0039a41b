// Stand-in for the game's server process: starts the game server and the CDN on 127.0.0.1 at
// the ports named by the data files, prints them, and runs until killed or stdin closes.
//   dotnet run --project stubs/GameServer -- [assetsFolder] [playerFile]
// assetsFolder defaults to src/Assets (found upward from the working folder), playerFile to
// player.txt beside the program.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = args.Length > 0 ? args[0] : FindAssets();
            string seed = args.Length > 1 ? args[1] : null;
            if (data == null)
            {
                Console.Error.WriteLine("usage: GameServer [assetsFolder] [playerFile]  (src/Assets not found)");
                return 2;
            }

            GameServerHost host = new GameServerHost();
            host.Start(data, seed);
            Console.WriteLine("game server on 127.0.0.1:" + string.Join(",", host.GamePorts));
            Console.WriteLine("cdn on http://127.0.0.1:" + host.CdnPort + "/");
            Console.Out.Flush();

            ManualResetEvent done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                done.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
            // Stdin closing ends the server; a stdin that is /dev/null (a background job of a
            // script) is no signal, and then only a kill ends it.
            if (!StdinIsNull())
            {
                Thread stdin = new Thread(() =>
                {
                    while (Console.In.ReadLine() != null)
                    {
                    }
                    done.Set();
                });
                stdin.IsBackground = true;
                stdin.Start();
            }

            done.WaitOne();
            host.Stop();
            return 0;
        }

        private static bool StdinIsNull()
        {
            try
            {
                return new FileInfo("/proc/self/fd/0").LinkTarget == "/dev/null";
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// src/Assets, looked for from the working folder upward.
        /// </summary>
        private static string FindAssets()
        {
            string dir = Directory.GetCurrentDirectory();
            while (dir != null)
            {
                string candidate = Path.Combine(dir, "src", "Assets");
                if (Directory.Exists(Path.Combine(candidate, "StreamingAssets")))
                {
                    return candidate;
                }
                dir = Path.GetDirectoryName(dir);
            }
            return null;
        }
    }
}
