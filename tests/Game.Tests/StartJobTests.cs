using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using GameServer;
using Player;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The first job, from the program's start: the login screen with the server list, a guest login through the
    /// SDK stand-in, the login reply, and the main screen with the role from the game server stand-in.
    /// </summary>
    [Collection("Engine")]
    public class StartJobTests
    {
        // a save in which the first-run prologue battle has been played, as a second start has
        private const string PlayedSave = "<Msg><BattleShow><sDataType sDataType=\"全局数据\" /><sMsg sMsg=\"False\" /></BattleShow></Msg>";

        // the same, after a login on server 1
        private const string LoginedSave = "<Msg><BattleShow><sDataType sDataType=\"全局数据\" /><sMsg sMsg=\"False\" /></BattleShow>"
            + "<LoginedServerIds><sDataType sDataType=\"全局数据\" /><sMsg sMsg=\"1\" /></LoginedServerIds></Msg>";

        private static string NewSaveFolder(string save = PlayedSave)
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "ClientData.xml"), save);
            return folder;
        }

        [Fact]
        public void GuestLoginReachesTheMainScreenWithTheRoleFromTheServer()
        {
            GamePlayer player = new GamePlayer();
            player.PersistentPath = NewSaveFolder();
            GameServerHost server = new GameServerHost();
            server.Start(player.AssetsPath);
            try
            {
                player.Start();
                player.Command("wait 3");
                string login = player.Command("screen");
                Assert.Contains("m_CurServerItem/m_NameTxt \"Server 1\"", login);

                player.Command("tap m_LoginBtn");
                player.Command("wait 6");
                string main = player.Command("screen");

                Assert.Contains("MainScenePanel/_playerName \"Player\"", main);
                Assert.Contains("MainScenePanel/_playerLevel \"2\"", main);
                Assert.Contains("PlayerMoneyInfo(Clone)/m_GoldTxt \"5000\"", main);
                Assert.Contains("PlayerMoneyInfo(Clone)/m_TicketTxt \"100\"", main);
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("2/25 "));
            }
            finally
            {
                player.Quit();
                server.Stop();
            }
        }

        [Theory]
        [InlineData("3", false, "This server is under maintenance.")]
        [InlineData("2", false, "This server is full and takes no new players.")]
        [InlineData("2", true, null)]
        public void ServerStatusDecidesWhetherTheLoginIsSent(string status, bool loginedBefore, string refusal)
        {
            string copy = CopyAssets(fields => fields[1] = status);
            GameServerHost server = new GameServerHost();
            server.Start(copy);
            try
            {
                string screen = RunPlayer(copy, NewSaveFolder(loginedBefore ? LoginedSave : PlayedSave), "wait 3\ntap m_LoginBtn\nwait 3\nscreen\nquit\n");
                bool sent = server.GetRequestLog().Exists(r => r.StartsWith("2/25 "));
                if (refusal != null)
                {
                    Assert.Contains("m_MsgTxt \"" + refusal + "\"", screen);
                    Assert.False(sent);
                }
                else
                {
                    Assert.True(sent);
                }
            }
            finally
            {
                server.Stop();
            }
        }

        [Theory]
        [InlineData("Password\tsecret", "Wrong password.")]
        [InlineData("Forbidden\t1", "This account may not log in to this server.")]
        public void LoginRefusedByTheServerStaysOnTheLoginScreenWithItsMessage(string seedLine, string message)
        {
            string copy = CopyAssets(null);
            string seed = Path.Combine(copy, "player.txt");
            File.WriteAllText(seed, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "player.txt")) + seedLine + "\n");
            GameServerHost server = new GameServerHost();
            server.Start(copy, seed);
            try
            {
                string screen = RunPlayer(copy, NewSaveFolder(), "wait 3\ntap m_LoginBtn\nwait 1\nscreen\nquit\n");
                Assert.Contains("m_MsgTxt \"" + message + "\"", screen);
                Assert.Contains("PRE_LoginPanel(Clone)/m_LoginBtn", screen);
                Assert.DoesNotContain("MainScenePanel", screen);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void GameServerDownShowsTheNetworkErrorAndStaysOnTheLoginScreen()
        {
            GameServerHost server = new GameServerHost();
            server.Start(new GamePlayer().AssetsPath);
            // the login screen comes up, then the server goes away before the tap
            string screen = RunPlayer(null, NewSaveFolder(), "wait 3\nscreen\n", "m_LoginBtn", server.Stop, "tap m_LoginBtn\nwait 2\nscreen\nquit\n");
            Assert.Contains("MsgBoxPanel/m_MsgTxt \"请保持网络通畅后重试\"", screen);
            Assert.DoesNotContain("MainScenePanel", screen);
        }

        // a copy of the data, with the one server record of ip.txt changed
        private static string CopyAssets(Action<string[]> changeServer)
        {
            string assets = new GamePlayer().AssetsPath;
            string copy = Path.Combine(Path.GetTempPath(), "game-assets-" + Guid.NewGuid().ToString("N"));
            foreach (string dir in new[] { "Settings", "StreamingAssets", "Resources" })
            {
                CopyFolder(Path.Combine(assets, dir), Path.Combine(copy, dir));
            }
            if (changeServer != null)
            {
                string ipPath = Path.Combine(copy, "StreamingAssets", "ip.txt");
                string[] fields = File.ReadAllText(ipPath).Trim().TrimStart('\uFEFF').Split(',');
                changeServer(fields);
                File.WriteAllText(ipPath, "\uFEFF" + string.Join(",", fields) + "\n");
            }
            return copy;
        }

        // the player as the README starts it, in a process of its own: it reads the input, and when a
        // second part is given, that part follows once the output shows the marker and the action has run
        private static string RunPlayer(string assets, string save, string input, string marker = null, Action between = null, string rest = null)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            if (assets != null)
            {
                info.Environment["GAME_ASSETS_PATH"] = assets;
            }
            info.Environment["GAME_PERSISTENT_PATH"] = save;
            using (Process p = Process.Start(info))
            {
                p.ErrorDataReceived += (s, e) => { };
                p.BeginErrorReadLine();
                p.StandardInput.Write(input);
                StringBuilder output = new StringBuilder();
                if (marker != null)
                {
                    p.StandardInput.Flush();
                    string line;
                    while ((line = p.StandardOutput.ReadLine()) != null && !line.Contains(marker))
                    {
                        output.AppendLine(line);
                    }
                    between();
                    p.StandardInput.Write(rest);
                }
                p.StandardInput.Close();
                output.Append(p.StandardOutput.ReadToEnd());
                Assert.True(p.WaitForExit(60000));
                return output.ToString();
            }
        }

        private static void CopyFolder(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
