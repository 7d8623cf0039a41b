using System;
using System.IO;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The first-session jobs, from the program's start: a new account's role names itself on the create-role screen
    /// (FIRST_LOGIN_NAME, the first-login steps) and reaches the main screen; the tutorial's first guide shows,
    /// advances and unlocks the war button; the account screen's bind (the SDK cannot reach Google) and new game
    /// (a new guest, whose new role names itself).
    /// </summary>
    [Collection("Engine")]
    public class FirstLoginJobTests
    {
        // an account other than the seed's (the device's guest) signs in on the shipped seed: the server gives it a
        // new role (id 10008, after the seed's players), which names itself first
        private static string RunNewRole(GameServerHost server, string input)
        {
            server.Start(PlayerRun.CopyAssets(null));
            return PlayerRun.Run(null, PlayerRun.NewSaveFolder(), PlayerRun.Login + input, account: "newbie42");
        }

        [Fact]
        public void NewRoleNamesItselfAndReachesTheMainScreen()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = RunNewRole(server, "screen\ntype M_InputName ZhaoYun\ntap m_InputOKBtn\nwait 6\nscreen\nquit\n");
                int split = screen.IndexOf("MainScenePanel", StringComparison.Ordinal);
                Assert.True(split > 0, screen);
                string create = screen.Substring(0, split);
                Assert.Contains("FirstLoginMainPanel/m_TestEnd/IDText \"ID:10008\"", create);
                Assert.Contains("FirstLoginMainPanel/m_Input/m_InputOKBtn/m_InputOKBtnTxT \"Confirm\"", create);
                Assert.Contains("MainScenePanel/_playerName \"ZhaoYun\"", screen.Substring(split));
                Assert.DoesNotContain("FirstLoginMainPanel", screen.Substring(split));
                Assert.Equal("ZhaoYun", server.Player.GetString("Name"));
                // the steps the client reports: 2 (named), then 3 (to the recruit screen); the server keeps the last
                Assert.Contains(server.GetRequestLog(), r => r == "6/14 10008,1,2");
                Assert.True(server.Player.HasGuide(1, 3));

                // the device's own guest account still plays the seed's role
                string seeded = PlayerRun.Run(null, PlayerRun.NewSaveFolder(), PlayerRun.Login + "screen\nquit\n");
                Assert.Contains("MainScenePanel/_playerName \"Player\"", seeded);
                Assert.DoesNotContain("FirstLoginMainPanel", seeded);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void NameHeldByAnotherRoleIsRefusedAndTheScreenStays()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the seed's role is named Player
                string screen = RunNewRole(server, "type M_InputName Player\ntap m_InputOKBtn\nwait 2\nscreen\nquit\n");
                Assert.Contains("m_MsgTxt \"This name cannot be used. Try another one.\"", screen);
                Assert.Contains("FirstLoginMainPanel/m_Input/m_InputOKBtn", screen);
                Assert.DoesNotContain("MainScenePanel", screen);
                Assert.Equal(string.Empty, server.Player.GetString("Name"));
                Assert.False(server.Player.m_Guides.Exists(g => g[0] == 1));
            }
            finally
            {
                server.Stop();
            }
        }

        [Theory]
        [InlineData("Boss admin", "Enter a name, with no spaces.")]
        [InlineData("admin9", "Names may not contain \\\"admin\\\".")]
        public void NameTheClientRefusesIsNotSent(string name, string message)
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = RunNewRole(server, "type M_InputName " + name + "\ntap m_InputOKBtn\nwait 2\nscreen\nquit\n");
                Assert.Contains("m_MsgTxt \"" + message + "\"", screen);
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("6/13 "));
            }
            finally
            {
                server.Stop();
            }
        }

        // the main screen's screens, one a "screen" command (each begins with the scene's first root)
        private static string[] MainScreens(string output)
        {
            return ("\n" + output).Split(new[] { "\nUICamera\n" }, StringSplitOptions.None);
        }

        [Fact]
        public void TutorialGuideShowsAdvancesAndUnlocksTheWarButton()
        {
            // a role before the tutorial: guide 1 not read, its lock 1 and the war button's lock 79 not taken
            string copy = PlayerRun.CopyAssets(null);
            string seed = Path.Combine(copy, "player.txt");
            File.WriteAllText(seed, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "player.txt"))
                .Replace("Guide\t2\t1\n", string.Empty).Replace("Guide\t3\t1\n", string.Empty).Replace("Guide\t3\t79\n", string.Empty));
            GameServerHost server = new GameServerHost();
            server.Start(copy, seed);
            try
            {
                string[] screens = MainScreens(PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), PlayerRun.Login
                    + "screen\ntap Guide\nscreen\ntap Guide\nwait 2\nscreen\ntap _WarBtn\nwait 2\nscreen\nquit\n"));
                Assert.Equal(5, screens.Length);
                Assert.Contains("Guide/m_TextBg1/m_Text1 \"Welcome, Player. Raiders are gathering at our border.\"", screens[1]);
                Assert.DoesNotContain("Guide/m_TextBg2", screens[1]);
                Assert.DoesNotContain("MainScenePanel/_WarBtn", screens[1]);
                Assert.Contains("Guide/m_TextBg2/m_Text2 \"Tap Campaign to lead your troops against them.\"", screens[2]);
                // read: the guide closes, the war button appears with the pointing hand, the server keeps the guide
                Assert.DoesNotContain("Guide/m_TextBg1", screens[3]);
                Assert.Contains("MainScenePanel/_WarBtn/PRE_zhiyin(Clone)", screens[3]);
                Assert.Contains("MainScenePanel/_WarBtn", screens[4]);
                Assert.DoesNotContain("_WarBtn/PRE_zhiyin(Clone)", screens[4]);
                Assert.True(server.Player.HasGuide(2, 1));
                Assert.Contains("10001,1001", server.Player.m_Records);
                Assert.True(server.Player.HasGuide(3, 1));

                // the next login: the guide is not shown again
                string again = PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), PlayerRun.Login + "screen\nquit\n");
                Assert.Contains("MainScenePanel", again);
                Assert.DoesNotContain("Guide/m_TextBg1", again);
            }
            finally
            {
                server.Stop();
            }
        }

        private const string OpenAccount = "tap m_RoleIconCon\nwait 1\ntap m_AccountBtn\nwait 1\n";

        [Fact]
        public void BindingGoogleFailsWhileTheSdkCannotReachItAndTheAccountStaysUnbound()
        {
            GameServerHost server = new GameServerHost();
            server.Start(PlayerRun.CopyAssets(null));
            try
            {
                string[] screens = MainScreens(PlayerRun.Run(null, PlayerRun.NewSaveFolder(), PlayerRun.Login + OpenAccount
                    + "tap _goAccountManagers\nwait 1\nscreen\ntap _goGCBindButton\nwait 2\nscreen\nquit\n"));
                Assert.Equal(3, screens.Length);
                Assert.Contains("_goAccountManagersBG/_arrText_5 \"Not bound\"", screens[1]);
                Assert.Contains("_goAccountManagersBG/GoogleRow/_goGCBindButton", screens[1]);
                // Facebook is not offered
                Assert.DoesNotContain("FacebookRow", screens[1]);
                Assert.Contains("_goAccountManagersBG/GoogleRow/_goGCBindButton", screens[2]);
                Assert.DoesNotContain("_goGCUnBindButton", screens[2]);
                Assert.Contains("_goAccountManagersBG/_arrText_5 \"Not bound\"", screens[2]);
                Assert.DoesNotContain("\nConnecting\n", screens[2]);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void NewGameAsksFirstThenANewGuestCreatesItsOwnRole()
        {
            GameServerHost server = new GameServerHost();
            server.Start(PlayerRun.CopyAssets(null));
            try
            {
                string output = PlayerRun.Run(null, PlayerRun.NewSaveFolder(), PlayerRun.Login + OpenAccount
                    + "tap _goNewGame\nwait 1\nscreen\ntap m_ConfirmBtn\nwait 4\nscreen\ntap m_LoginBtn\nwait 6\nscreen\n"
                    + "type M_InputName GuanYu\ntap m_InputOKBtn\nwait 6\nscreen\nquit\n");
                string ask = "m_MsgTxt \"Start a new game? This guest game is not bound to any account and will be lost.\"";
                Assert.Contains(ask, output);
                Assert.Contains("m_ConfirmBtnTxt \"Continue\"", output);
                // after the confirm: the login screen, the main screen gone
                string rest = output.Substring(output.IndexOf(ask, StringComparison.Ordinal) + ask.Length);
                string login = rest.Substring(0, rest.IndexOf("FirstLoginMainPanel", StringComparison.Ordinal));
                Assert.Contains("PRE_LoginPanel(Clone)/m_LoginBtn", login);
                Assert.DoesNotContain("MainScenePanel", login);
                // the second login is a new guest of the SDK
                string[] logins = server.GetRequestLog().FindAll(r => r.StartsWith("2/25 ")).ConvertAll(r => r.Substring(5).Split(',')[0]).ToArray();
                Assert.Equal(2, logins.Length);
                Assert.NotEqual(logins[0], logins[1]);
                // a new role for it: the create-role screen, then the main screen with its name
                string created = rest.Substring(rest.IndexOf("FirstLoginMainPanel/m_TestEnd/IDText \"ID:10008\"", StringComparison.Ordinal));
                Assert.Contains("MainScenePanel/_playerName \"GuanYu\"", created);
                Assert.Equal("GuanYu", server.Player.GetString("Name"));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
