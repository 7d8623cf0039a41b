/*
 * Drives the game's first minutes from start to main screen and checks the screens the player
 * reports. Each test starts a GameServerHost, sometimes on a copy of the assets with an edited
 * server list or seed file, and runs the game through GamePlayer or PlayerRun.Run. Input is a
 * script of wait, tap, screen and quit lines, and the asserts search the screen dumps it returns.
 * The server's request log shows whether a request starting with "2/25 " was sent, which these
 * tests treat as the login. Each server is stopped in a finally block so a failed assert does not
 * leave it running.
 */
using System;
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
        [Fact]
        public void GuestLoginReachesTheMainScreenWithTheRoleFromTheServer()
        {
            GamePlayer player = new GamePlayer();
            // A new save folder makes each run start with no earlier progress.
            player.PersistentPath = PlayerRun.NewSaveFolder();
            player.Speed = 2f;
            GameServerHost server = new GameServerHost();
            // The server has to be up before the player starts, or the login tap would meet no
            // server.
            server.Start(player.AssetsPath);
            try
            {
                player.Start();
                // Five seconds gives the login screen time to load before it is dumped.
                player.Command("wait 5");
                string login = player.Command("screen");
                Assert.Contains("m_CurServerItem/m_ServerInfo/m_NameTxt \"Server 1\"", login);
                // loaded: no spinner, and no account form until an account login asks for it
                Assert.DoesNotContain("m_WaitingPanel", login);
                Assert.DoesNotContain("m_AccountPanel", login);

                player.Command("tap m_LoginBtn");
                player.Command("wait 6");
                // with payment on, the limited gift opens over the main screen; its back button closes it
                player.Command("tap _GiftInfo/BackBtn");
                player.Command("wait 1");
                string main = player.Command("screen");

                Assert.Contains("MainScenePanel/_playerName \"Player\"", main);
                Assert.Contains("MainScenePanel/_playerLevel \"5\"", main);
                Assert.Contains("PlayerMoneyInfo(Clone)/m_GoldTxt \"5000\"", main);
                Assert.Contains("PlayerMoneyInfo(Clone)/m_TicketTxt \"100\"", main);
                // The login request must have reached the server, not just the screen changed.
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("2/25 "));
            }
            finally
            {
                player.Quit();
                server.Stop();
            }
        }

        [Fact]
        public void AFirstStartPlaysThePrologueThenLogsInWithOneTapAndASecondStartSkipsIt()
        {
            GameServerHost server = new GameServerHost();
            // A GamePlayer is built here only to read its AssetsPath; the game itself runs through
            // PlayerRun.Run.
            server.Start(new GamePlayer().AssetsPath);
            try
            {
                // no save: pass 9999 fights by itself; a screen every two seconds until it is over
                string save = PlayerRun.NewSaveFolder(null);
                StringBuilder input = new StringBuilder("wait 4\n");
                // With the first wait of 4 seconds and 25 rounds of screen plus wait 2, about 54
                // seconds of the fight are dumped before the final screen and login tap.
                for (int i = 0; i < 25; i++)
                {
                    input.Append("screen\nwait 2\n");
                }
                string screens = PlayerRun.Run(null, save, input + "screen\ntap m_LoginBtn\nwait 6\nscreen\nquit\n");
                // Only the output before the first "\nAudioPool" is kept, so the fight-start
                // asserts check the early screens and not the later ones.
                string first = screens.Substring(0, screens.IndexOf("\nAudioPool", StringComparison.Ordinal));

                // its lineup (City_Common 9999: 1001, 1002, 1003) against its first wave (1004), with no speed,
                // auto or system button; the ambush of BattleShowSpawnHero_Client (1005) comes when the wave is down
                Assert.Contains("MainController/HeroPool/1001001", first);
                Assert.Contains("MainController/HeroPool/1003001", first);
                Assert.Contains("MainController/HeroPool/1004001", first);
                Assert.DoesNotContain("HeroPool/1005", first);
                Assert.DoesNotContain("BattleSpeedBtn", first);
                Assert.DoesNotContain("AutoButton", first);
                Assert.DoesNotContain("AutoFightSpr", first);
                Assert.DoesNotContain("SystemButton", first);
                Assert.DoesNotContain("PRE_LoginPanel", first);
                // The whole output is searched here, because this hero shows up only once the
                // first wave is down.
                Assert.Contains("MainController/HeroPool/1005001", screens);
                Assert.Contains("PRE_Boss_EnterFX(Clone)", screens);

                // its end: the login screen with the server list, BattleShow=False saved, and one tap logs in
                string login = screens.Substring(screens.LastIndexOf("MainController", StringComparison.Ordinal));
                Assert.Contains("PRE_LoginPanel(Clone)/m_CurServerItem/m_ServerInfo/m_NameTxt \"Server 1\"", login);
                Assert.Contains("<sMsg sMsg=\"False\" />", File.ReadAllText(Path.Combine(save, "ClientData.xml")));
                Assert.Contains("MainScenePanel/_playerName \"Player\"", login);
                // Exactly one login request is allowed, so the prologue itself must send none.
                Assert.Single(server.GetRequestLog(), r => r.StartsWith("2/25 "));

                // a second start on that save goes straight to the login screen
                string again = PlayerRun.Run(null, save, "wait 5\nscreen\nquit\n");
                // The same save folder is passed again, so the saved BattleShow=False is what
                // makes this run skip the prologue.
                Assert.Contains("PRE_LoginPanel(Clone)/m_LoginBtn", again);
                Assert.DoesNotContain("MainController", again);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ServerListOpensAndClosesAndTheLoginGoesToThePickedServer()
        {
            string copy = PlayerRun.CopyAssets(null);
            string ipPath = Path.Combine(copy, "StreamingAssets", "ip.txt");
            // Trim leaves the byte order mark in place, so TrimStart removes it before the first
            // line is split into fields.
            string[] first = File.ReadAllText(ipPath).Trim().TrimStart('\uFEFF').Split(',');
            // Server 2 takes the first server's port plus one, so with 9000 in field 4 it would
            // listen on 9001.
            int port = int.Parse(first[4]) + 1;
            // The new row is appended after the existing list, and the byte order mark is put back
            // at the front.
            PlayerRun.WriteServerList(copy, "\uFEFF" + File.ReadAllText(ipPath) + "2,0,1,127.0.0.1," + port + ",Server 2,2\n");
            GameServerHost server = new GameServerHost();
            server.Start(copy);
            try
            {
                string item = "m_wListServerName/_goItemParent/_goItemPrefab(Clone)";
                // Each "tap --" taps an object that does not exist, and the player's error line
                // for it is used as a separator. Three such taps split the output into four
                // screens: the open list, the closed list, the picked server, and the main screen.
                string[] screens = PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), "wait 5\ntap m_ServerBtn\nwait 1\nscreen\ntap --\n"
                    + "tap m_ServerBtn\nwait 1\nscreen\ntap --\ntap m_CurServerItem\nwait 1\ntap " + item + "#2\nwait 1\nscreen\ntap --\n"
                    + "tap m_LoginBtn\nwait 6\nscreen\nquit\n").Split(new[] { "tap: no active object --" }, StringSplitOptions.None);
                Assert.Equal(4, screens.Length);
                Assert.Contains("m_ServerSelect/" + item + "/m_ServerInfo/m_NameTxt \"Server 2\"", screens[0]);
                // the rows past the last server show no server
                Assert.DoesNotContain("m_NameTxt \"\"", screens[0]);
                Assert.DoesNotContain("m_ServerSelect", screens[1]);
                // the picked server is current, the list closed
                Assert.Contains("m_CurServerItem/m_ServerInfo/m_NameTxt \"Server 2\"", screens[2]);
                Assert.DoesNotContain("m_ServerSelect", screens[2]);
                // the login names server 2 (ip.txt field 6) and reaches the main screen
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("2/25 ") && r.Split(',')[2] == "2");
                Assert.Contains("MainScenePanel/_playerName \"Player\"", screens[3]);
            }
            finally
            {
                server.Stop();
            }
        }

        [Theory]
        [InlineData("3", false, "This server is under maintenance.")]
        [InlineData("2", false, "This server is full and takes no new players.")]
        [InlineData("2", true, null)]
        public void ServerStatusDecidesWhetherTheLoginIsSent(string status, bool loginedBefore, string refusal)
        {
            // The lambda overwrites field 1 of the server row, which holds the server status
            // tested here.
            string copy = PlayerRun.CopyAssets(fields => fields[1] = status);
            GameServerHost server = new GameServerHost();
            server.Start(copy);
            try
            {
                // LoginedSave stands for an account that has logged in before, and PlayedSave for
                // one that has not. Only the first kind may log in to a server with status "2".
                string screen = PlayerRun.Run(copy, PlayerRun.NewSaveFolder(loginedBefore ? PlayerRun.LoginedSave : PlayerRun.PlayedSave), "wait 5\ntap m_LoginBtn\nwait 3\nscreen\nquit\n");
                bool sent = server.GetRequestLog().Exists(r => r.StartsWith("2/25 "));
                // A null refusal marks the case where the login must go out. Any other value is
                // the message the box must show, with no login sent.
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
            // The seed line is appended to the player.txt shipped with the tests, and the server
            // is given that file.
            File.WriteAllText(seed, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "player.txt")) + seedLine + "\n");
            GameServerHost server = new GameServerHost();
            server.Start(copy, seed);
            try
            {
                // After the tap only one second passes, enough for the refusal but short of what a
                // successful login took in the tests above.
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
            // The network error box must show this exact text.
            Assert.Contains("MsgBoxPanel/m_MsgTxt \"请保持网络通畅后重试\"", screen);
            Assert.DoesNotContain("MainScenePanel", screen);
        }
    }
}
