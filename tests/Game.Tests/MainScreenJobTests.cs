using System;
using System.IO;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The main screen and the player's profile, from the program's start: the role bar, the clock and an officer's
    /// menu; the profile's gift code (with the level-up it brings) and title; the language switch back to the login
    /// screen; the marquee notice pushed by the server.
    /// </summary>
    [Collection("Engine")]
    public class MainScreenJobTests
    {
        // a command the player answers with a line of its own: it splits the output into the screens between
        private const string Split = "tap --\n";
        private const string SplitLine = "tap: no active object --";

        private const string Info = "UICamera/_uiLayerB/RoleInfoPanel(Clone)/";
        private const string LvUp = "UICamera/_uiLayerC/PRE_LvUpObject(Clone)/";
        private const string Msg = "MsgBoxPanel/m_MsgTxt \"";

        // the player started after a login, on the server's seed plus the lines given; the output cut at Split
        private static string[] Run(GameServerHost server, string seedLines, string input, string save = null)
        {
            string copy = PlayerRun.CopyAssets(null);
            string seed = Path.Combine(copy, "player.txt");
            File.WriteAllText(seed, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "player.txt")) + "\n" + seedLines);
            server.Start(copy, seed);
            string output = PlayerRun.Run(copy, save ?? PlayerRun.NewSaveFolder(), "wait 5\ntap m_LoginBtn\nwait 6\n" + input + "quit\n");
            return output.Split(new[] { SplitLine }, StringSplitOptions.None);
        }

        [Fact]
        public void MainScreenShowsTheRoleAndTheClockAndOpensAnOfficersMenu()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // with payment on, the limited gift opens over the main screen; its back button closes it
                string[] screens = Run(server, string.Empty, "tap _GiftInfo/BackBtn\nwait 1\nscreen\n" + Split + "tap m_HeroBtns_3\nwait 1\nscreen\n" + Split
                    + "tap SelectLogoBtn/m_BackBtn\nwait 1\nscreen\n");
                Assert.Equal(3, screens.Length);
                Assert.Contains("MainScenePanel/_playerName \"Player\"", screens[0]);
                Assert.Contains("MainScenePanel/_playerLevel \"2\"", screens[0]);
                Assert.Contains("PlayerMoneyInfo(Clone)/m_GoldTxt \"5000\"", screens[0]);
                // the clock: the server's time as month/day hour:minute (81078)
                Assert.Matches(new Regex("MainScenePanel/_TimeTxt \"\\d{1,2}/\\d{1,2} \\d{1,2}:\\d\\d\""), screens[0]);
                // the quartermaster (1004): his three buttons from SelectFunction_Client, his title hidden
                Assert.Contains("SelectLogoBtn/m_BtnName_1 \"Bag\"", screens[1]);
                Assert.Contains("SelectLogoBtn/m_BtnName_2 \"Shop\"", screens[1]);
                Assert.Contains("SelectLogoBtn/m_BtnName_3 \"Mail\"", screens[1]);
                Assert.DoesNotContain("SelectLogoBtn/m_BtnName_0", screens[1]);
                Assert.DoesNotContain("SelectLogoBtn/", screens[2]);
                Assert.Contains("MainScenePanel/_playerName \"Player\"", screens[2]);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void GiftCodeGivesItsRewardsOnceAndItsExpRaisesTheLevel()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string gift = "tap m_ExchangeBtn\ntype m_ExchangeInput {0}\ntap m_ExchangeOkBtn\nwait 2\nscreen\n" + Split + "tap m_ConfirmBtn\n";
                string[] screens = Run(server, string.Empty, "tap m_RoleIconCon\nwait 1\nscreen\n" + Split + string.Format(gift, "")
                    + string.Format(gift, "NOSUCHCODE") + string.Format(gift, "WELCOME") + string.Format(gift, "WELCOME"));
                Assert.Equal(6, screens.Length);
                Assert.Contains(Info + "m_HeroInfoLabel_0 \"2\"", screens[0]);
                Assert.Contains(Info + "m_HeroInfoLabel_1 \"0/200\"", screens[0]);
                Assert.Contains(Info + "m_HeroInfoLabel_3 \"10001\"", screens[0]);
                Assert.Contains(Info + "m_NameTxt \"Player\"", screens[0]);
                // refused: an empty code (not sent), a code the server does not know
                Assert.Contains(Msg + "Enter a gift code.\"", screens[1]);
                Assert.Contains(Msg + "This gift code does not exist.\"", screens[2]);
                Assert.DoesNotContain(LvUp + "m_NextRoleInfo_0", screens[2]);
                // Award_Common 39001: 50 diamonds, 1000 coin, 300 exp: level 2 (200 exp) to 3 with 100 left
                Assert.Contains(Msg + "Gift code accepted: the rewards are yours.\"", screens[3]);
                Assert.Contains(LvUp + "m_CurRoleValue_0 \"2\"", screens[3]);
                Assert.Contains(LvUp + "m_NextRoleInfo_0 \"3\"", screens[3]);
                Assert.Contains(LvUp + "m_NextRoleInfo_1 \"70\"", screens[3]);
                Assert.Contains("MainScenePanel/_playerLevel \"3\"", screens[3]);
                // the same code a second time
                Assert.Contains(Msg + "This gift code has already been used.\"", screens[4]);
                Assert.Equal(3, server.Player.GetInt("Level"));
                Assert.Equal(100, server.Player.GetInt("Exp"));
                Assert.Equal(6000, server.Player.GetInt("Coin"));
                Assert.Equal(150, server.Player.GetInt("Diamond"));
                Assert.Equal(70, server.Player.GetInt("Strength"));
                Assert.Equal(new[] { "6/21 10001,NOSUCHCODE", "6/21 10001,WELCOME", "6/21 10001,WELCOME" },
                    server.GetRequestLog().FindAll(r => r.StartsWith("6/21 ", StringComparison.Ordinal)));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TitlePickerSetsAnOwnedTitleAndRefusesAnotherOne()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // PlayerTitle_Common: 1 Recruit (everyone's), 2 Captain (not owned)
                string item = "m_SelectIconCon/m_IconParents/TitleItem(Clone)/m_UseBtn";
                string[] screens = Run(server, string.Empty, "tap m_RoleIconCon\nwait 1\ntap m_ChangeIconBtn\nwait 1\nscreen\n" + Split
                    + "tap " + item + "#2\nwait 1\nscreen\n" + Split + "tap " + item + "#1\nwait 2\nscreen\n");
                Assert.Contains(Info + item, screens[0]);
                Assert.Contains(Msg + "This title is earned by: Captain\"", screens[1]);
                Assert.DoesNotContain(server.GetRequestLog(), r => r == "6/15 10001,2");
                // the owned title is set and the picker closes
                Assert.Contains(server.GetRequestLog(), r => r == "6/15 10001,1");
                Assert.Equal(1, server.Player.GetInt("Title"));
                Assert.DoesNotContain(Info + "m_SelectIconCon", screens[2]);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void LanguageSwitchSavesTheChoiceAndGoesBackToTheLoginScreen()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string save = PlayerRun.NewSaveFolder();
                string[] screens = Run(server, string.Empty, "tap m_RoleIconCon\nwait 1\ntap m_SwitchLanBtn\nwait 1\ntap SwitchLanPanel/Toggles_1\nwait 1\nscreen\n"
                    + Split + "tap m_ConfirmBtn\nwait 5\nscreen\n" + Split + "tap m_LoginBtn\nwait 6\nscreen\n", save);
                Assert.Contains("SwitchLanPanel/Toggles_1 \"English\" [on]", screens[0]);
                Assert.Contains("SwitchLanPanel/Toggles_0 \"中文\" [off]", screens[0]);
                Assert.Contains(Msg + "Switch the language? The game goes back to the login screen.\"", screens[0]);
                // the login screen of LoginExScene, then a new login to the main screen
                Assert.Contains("PRE_LoginPanel(Clone)/m_LoginBtn", screens[1]);
                Assert.DoesNotContain("MainScenePanel", screens[1]);
                Assert.Contains("MainScenePanel/_playerName \"Player\"", screens[2]);
                Assert.Equal(2, server.GetRequestLog().FindAll(r => r.StartsWith("2/25 ", StringComparison.Ordinal)).Count);
                string saved = File.ReadAllText(Path.Combine(save, "ClientData.xml"));
                Assert.Matches(new Regex("<Language>\\s*<sDataType sDataType=\"string\" />\\s*<sMsg sMsg=\"EN\" />"), saved);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void MarqueeScrollsTheServersNoticeThenReportsItPlayed()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // notice 8 starts in the future: not pushed
                string[] screens = Run(server, "Notice\t7\t1\tSystem\t\t\t0\tffffff\tServer maintenance at 23:00.\n"
                    + "Notice\t8\t1\tSystem\t2099-01-01 00:00:00\t\t0\tffffff\tNew year event.\n",
                    "screen\n" + Split + "wait 12\nscreen\n");
                Assert.Contains("UICamera/_uiLayerD/MessageSend(Clone)/m_Content \"Server maintenance at 23:00.\"", screens[0]);
                // once it has scrolled by: the chat line keeps it, and the server hears it was played
                Assert.DoesNotContain("MessageSend(Clone)/m_Content", screens[1]);
                Assert.Contains("MainScenePanel/_textChat \"[System] Server maintenance at 23:00.\"", screens[1]);
                Assert.Contains(server.GetRequestLog(), r => r == "6/17 10001,7");
                NoticeState notice = server.Player.m_MainScreen.m_Notices[0];
                Assert.True(notice.m_bSent && notice.m_bPlayed);
                Assert.False(server.Player.m_MainScreen.m_Notices[1].m_bSent);
                Assert.DoesNotContain("New year event.", screens[0] + screens[1]);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
