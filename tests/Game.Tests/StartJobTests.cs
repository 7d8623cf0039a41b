using System;
using System.IO;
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
        [Fact]
        public void GuestLoginReachesTheMainScreenWithTheRoleFromTheServer()
        {
            GamePlayer player = new GamePlayer();
            player.PersistentPath = PlayerRun.NewSaveFolder();
            player.Speed = 2f;
            GameServerHost server = new GameServerHost();
            server.Start(player.AssetsPath);
            try
            {
                player.Start();
                player.Command("wait 5");
                string login = player.Command("screen");
                Assert.Contains("m_CurServerItem/m_NameTxt \"Server 1\"", login);

                player.Command("tap m_LoginBtn");
                player.Command("wait 6");
                // with payment on, the limited gift opens over the main screen; its back button closes it
                player.Command("tap _GiftInfo/BackBtn");
                player.Command("wait 1");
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
            string copy = PlayerRun.CopyAssets(fields => fields[1] = status);
            GameServerHost server = new GameServerHost();
            server.Start(copy);
            try
            {
                string screen = PlayerRun.Run(copy, PlayerRun.NewSaveFolder(loginedBefore ? PlayerRun.LoginedSave : PlayerRun.PlayedSave), "wait 5\ntap m_LoginBtn\nwait 3\nscreen\nquit\n");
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
            string copy = PlayerRun.CopyAssets(null);
            string seed = Path.Combine(copy, "player.txt");
            File.WriteAllText(seed, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "player.txt")) + seedLine + "\n");
            GameServerHost server = new GameServerHost();
            server.Start(copy, seed);
            try
            {
                string screen = PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), "wait 5\ntap m_LoginBtn\nwait 1\nscreen\nquit\n");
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
            string screen = PlayerRun.Run(null, PlayerRun.NewSaveFolder(), "wait 5\nscreen\n", "m_LoginBtn", server.Stop, "tap m_LoginBtn\nwait 2\nscreen\nquit\n");
            Assert.Contains("MsgBoxPanel/m_MsgTxt \"请保持网络通畅后重试\"", screen);
            Assert.DoesNotContain("MainScenePanel", screen);
        }
    }
}
