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
            string seedText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "player.txt"));
            File.WriteAllText(seed, seedText + "\n" + seedLines);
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
                Assert.Contains("MainScenePanel/_playerLevel \"5\"", screens[0]);
                Assert.Contains("PlayerMoneyInfo(Clone)/m_GoldTxt \"5000\"", screens[0]);
                // the clock: the server's time as month/day hour:minute (81078)
                Assert.Matches(new Regex("MainScenePanel/_TimeTxt \"\\d{1,2}/\\d{1,2} \\d{1,2}:\\d\\d\""), screens[0]);
                // the quartermaster (1004): his three buttons from SelectFunction_Client, his title hidden
                Assert.Contains("SelectLogoBtn/BtnCons_0/m_BtnName_1 \"Bag\"", screens[1]);
                Assert.Contains("SelectLogoBtn/BtnCons_1/m_BtnName_2 \"Shop\"", screens[1]);
                Assert.Contains("SelectLogoBtn/BtnCons_2/m_BtnName_3 \"Mail\"", screens[1]);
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
        public void OfficerMenusKeepTheirMarkersAndCollectionAndTrainTroopsOpenTheHeroScreen()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string[] screens = Run(server, string.Empty, "tap m_HeroBtns_3\nwait 1\nscreen\n" + Split + "tap SelectLogoBtn/m_BackBtn\nwait 1\n"
                    + "tap m_HeroBtns_4\nwait 1\nscreen\n" + Split + "tap SelectLogoBtn/m_BackBtn\nwait 1\n"
                    + "tap _GiftInfo/BackBtn\nwait 1\ntap m_HeroBtns_4\nwait 1\ntap SelectLogoBtn/BtnCons_1\nwait 2\nscreen\n" + Split
                    + "tap PRE_QuestPanel(Clone)/m_BackBtn\nwait 1\ntap SelectLogoBtn/m_BackBtn\nwait 1\n"
                    + "tap m_HeroBtns_0\nwait 1\ntap SelectLogoBtn/BtnCons_2\nwait 2\nscreen\n");
                Assert.Equal(4, screens.Length);
                // the quartermaster's mail button has its red marker (unread mail)
                Assert.Contains("SelectLogoBtn/BtnCons_2/m_RedSign\n", screens[0]);
                // the steward's third button ("Coming soon") is hidden, and its marker with it
                Assert.Contains("SelectLogoBtn/BtnCons_0/m_BtnName_1 \"Sign in\"", screens[1]);
                Assert.DoesNotContain("SelectLogoBtn/BtnCons_2", screens[1]);
                Assert.DoesNotContain("\"Coming soon\"", screens[1]);
                Assert.DoesNotMatch(new Regex("^SelectLogoBtn/.*m_RedSign", RegexOptions.Multiline), screens[1]);
                // the steward's Month card, once the limited gift (BuyDiamond's discount view, over which
                // MonthCardPanel.ShowPanel opens nothing) is closed: the month cards (MonthCardPanel, the quest screen)
                Assert.Contains("PRE_QuestPanel(Clone)/m_QuestPanel/m_SV/m_MonthCardItemArr_0/m_NameLb \"Month Card: 100 diamonds a day\"", screens[2]);
                Assert.Contains("PRE_QuestPanel(Clone)/m_QuestPanel/m_SV/m_MonthCardItemArr_1/m_NameLb \"Supreme Card: 250 diamonds a day\"", screens[2]);
                // on its quest tab; its back button closes it
                Assert.DoesNotContain("PRE_QuestPanel(Clone)/m_ActivityPanel", screens[2]);
                Assert.DoesNotContain("PRE_QuestPanel(Clone)", screens[3]);
                // the recruiter's Collection: the hero list on the star-up view of the first hero
                Assert.Contains("PRE_HeroListPanel(Clone)/m_goAchieveTran/Achieve(Clone)/TopLb \"Collect merits to raise the star\"", screens[3]);
                Assert.Contains("PRE_HeroListPanel(Clone)/m_bgTit \"Zhao Lin\"", screens[3]);
                Assert.DoesNotContain("SelectLogoBtn/", screens[3]);
            }
            finally
            {
                server.Stop();
            }
            server = new GameServerHost();
            try
            {
                // the troops officer's Train troops opens the hero screen (its camera) on the first hero
                string[] screens = Run(server, string.Empty, "tap m_HeroBtns_1\nwait 1\ntap SelectLogoBtn/BtnCons_0\nwait 2\nscreen\n");
                Assert.Contains("MainHeroListScene/UICamera\n", screens[0]);
                Assert.Contains("PRE_HeroListPanel(Clone)/m_bgTit \"Zhao Lin\"", screens[0]);
                Assert.DoesNotContain("SelectLogoBtn/", screens[0]);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void LockedFeatureGivesItsMessageUntilItsStageIsWon()
        {
            // EnterLock_Common: the diplomat's arena (lock 20) opens with stage 102, still locked in the shipped seed
            string input = "tap m_HeroBtns_2\nwait 1\ntap SelectLogoBtn/BtnCons_0\nwait 1\nscreen\n";
            GameServerHost server = new GameServerHost();
            try
            {
                string[] screens = Run(server, string.Empty, input);
                Assert.Contains(Msg + "This feature is still locked.\"", screens[0]);
                Assert.DoesNotContain(server.GetRequestLog(), r => r == "6/14 10001,3,20");
            }
            finally
            {
                server.Stop();
            }
            server = new GameServerHost();
            try
            {
                // stage 102 won: no lock message, and the lock is taken
                string[] screens = Run(server, "Chapter\t1001\t102\t3\t0\t0\n", input);
                Assert.DoesNotContain(Msg, screens[0]);
                Assert.Contains(server.GetRequestLog(), r => r == "6/14 10001,3,20");
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void StewardsSignInOpensTheSignInViewAndSignsToday()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string day = "UICamera/_uiLayerB/ActivityPanel(Clone)/m_SignCon/m_UDailyList/_goItemParent/PRE_DailyItem(Clone)/";
                // the steward's sign-in opens the panel on its sign-in view; today signed, its back button closes it,
                // and closing the login's gift and announcement runs the automatic sign-in, which opens no panel
                string[] screens = Run(server, string.Empty, "tap m_HeroBtns_4\nwait 1\ntap SelectLogoBtn/BtnCons_0\nwait 2\nscreen\n" + Split
                    + "tap PRE_DailyItem(Clone)#1\nwait 2\nscreen\n" + Split + "tap ActivityPanel(Clone)/m_BackBtn\nwait 1\n"
                    + "tap _GiftInfo/BackBtn\nwait 1\ntap AnnouncementCDPanel(Clone)/m_CloseBtn\nwait 2\nscreen\n");
                Assert.Contains(day + "m_TitleTxt \"1\"", screens[0]);
                Assert.DoesNotContain("ActivityPanel(Clone)/m_CommonGroup", screens[0]);
                Assert.DoesNotContain(day + "m_MaskSign\n", screens[0]);
                Assert.Contains(day + "m_MaskSign\n", screens[1]);
                Assert.DoesNotContain("ActivityPanel(Clone)", screens[2]);
                Assert.Contains("MainScenePanel/_playerName \"Player\"", screens[2]);
                Assert.Contains(server.GetRequestLog(), r => r == "6/5 10001,0");
                Assert.Equal(1, server.Player.GetInt("CheckTimes"));
                Assert.True(server.Player.GetBool("CheckState"));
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
                // from level 2, where the code's exp makes a level
                string[] screens = Run(server, "Level\t2\n", "tap m_RoleIconCon\nwait 1\nscreen\n" + Split + string.Format(gift, "")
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
                // the open profile follows the level-up
                Assert.Contains(Info + "m_HeroInfoLabel_0 \"3\"", screens[3]);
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
        public void RenameRefusesAnEmptyOrTakenNameAndChangesTheNameForDiamonds()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string rename = "type ChangeNameRect/m_InputText {0}\ntype ChangeNameRect/m_InputText2 {1}\ntype ChangeNameRect/m_InputText3 Yi\n"
                    + "tap ChangeNameRect/m_ConfirmBtn\nwait 1\n";
                string[] screens = Run(server, string.Empty, "tap m_RoleIconCon\nwait 1\ntap RoleInfoPanel(Clone)/m_NameTxt\nwait 1\n"
                    + string.Format(rename, "Li", "") + "screen\n" + Split + "tap MsgBoxPanel/m_ConfirmBtn\n"
                    + string.Format(rename, "Li", "Zhang") + "screen\n" + Split + "tap MsgBoxPanel/m_ConfirmBtn\nwait 2\nscreen\n" + Split
                    + "tap MsgBoxPanel/m_ConfirmBtn\n" + string.Format(rename, "Wu", "Feng") + "tap MsgBoxPanel/m_ConfirmBtn\nwait 2\nscreen\n");
                Assert.Equal(4, screens.Length);
                // an empty name is refused before it is sent; a taken one by the server
                Assert.Contains(Msg + "Enter a name.\"", screens[0]);
                Assert.Contains(Msg + "Rename for 20 diamonds?\"", screens[1]);
                Assert.Contains(Msg + "That name is taken. Try another one.\"", screens[2]);
                Assert.Contains(Info + "ChangeNameRect/m_ConfirmBtn", screens[2]);
                Assert.Equal(new[] { "6/6 10001,Li,Zhang,Yi,2", "6/6 10001,Wu,Feng,Yi,2" },
                    server.GetRequestLog().FindAll(r => r.StartsWith("6/6 ", StringComparison.Ordinal)));
                // renamed: the profile and the main screen show it, the form closes, 20 diamonds spent
                Assert.Contains(Msg + "Your name has been changed. Your family is now the Wu family.\"", screens[3]);
                Assert.Contains(Info + "m_NameTxt \"Feng\"", screens[3]);
                Assert.Contains("MainScenePanel/_playerName \"Feng\"", screens[3]);
                Assert.DoesNotContain(Info + "ChangeNameRect", screens[3]);
                Assert.Equal("Feng", server.Player.GetString("Name"));
                Assert.Equal("Wu", server.Player.GetString("FamilyName"));
                Assert.Equal(80, server.Player.GetInt("Diamond"));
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
                // the seed's notice 1; notice 8 starts in the future: not pushed
                string[] screens = Run(server, "Notice\t8\t1\tSystem\t2099-01-01 00:00:00\t\t0\tffffff\tNew year event.\n",
                    "screen\n" + Split + "wait 12\nscreen\n");
                Assert.Contains("UICamera/_uiLayerD/MessageSend(Clone)/m_Content \"Server maintenance at 23:00.\"", screens[0]);
                // once it has scrolled by: the chat line keeps it, and the server hears it was played
                Assert.DoesNotContain("MessageSend(Clone)/m_Content", screens[1]);
                Assert.Contains("MainScenePanel/_textChat \"[System] Server maintenance at 23:00.\"", screens[1]);
                Assert.Contains(server.GetRequestLog(), r => r == "6/17 10001,1");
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
