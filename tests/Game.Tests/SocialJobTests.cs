/*
 * Runs the social jobs with the same harness as the quest tests: Run seeds and starts a
 * GameServerHost, then drives the client with a script of taps, typing, waits and dumps. Each test
 * cuts the output on "\nUICamera\n" or on the MainThreadService marker, then checks the dump text
 * and the server's log of category/command requests with comma-separated arguments, plus its
 * player and social state. The constants hold the panels' dump paths and two shared fragments:
 * seed lines that put the player in no legion, and the taps that open the legion screen.
 */
using System;
using System.IO;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The social jobs, from the program's start: the mailbox (a mail's attachments claimed), the rankings (by
    /// power, by level, the arena's ladder), the chat over the long connection (the history pushed at the long login, a world message,
    /// the level it needs, blocking a player from the chat card, legion and private messages, the block list, the
    /// history after the long connection logs in again) and the legion (leaving one, joining one from the list, the join level,
    /// founding one without the diamonds, the leader's member actions, an application accepted, its tasks, the visits).
    /// </summary>
    [Collection("Engine")]
    public class SocialJobTests
    {
        // the player started after a login, on the server's seed plus the lines given
        private static string Run(GameServerHost server, string seedLines, string input)
        {
            // The shared seed plus the test's lines goes into a fresh asset copy, the server
            // starts on it, and the client runs its script in a new save folder after the standard
            // login.
            string copy = PlayerRun.CopyAssets(null);
            string seed = Path.Combine(copy, "player.txt");
            File.WriteAllText(seed, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "player.txt")) + "\n" + seedLines);
            server.Start(copy, seed);
            return PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), PlayerRun.Login + input + "quit\n");
        }

        /// <summary>
        /// Ranks ends at a ranking row, so a row's nameTxt, numberTxt or describeTxt is appended to
        /// match one cell.
        /// </summary>
        private const string Mails = "UICamera/_uiLayerB/PRE_UMailPanel(Clone)/";
        private const string Ranks = "UICamera/_uiLayerC/RankPanel(Clone)/rankParentObj/rankItem(Clone)/";
        private const string Chat = "UICamera/_uiLayerC/PRE_ChatPanel(Clone)/";
        // the seed's player leads his own legion; the legion list is for a player in none
        private const string NoLegion = "LegionId\t0\nLegionRank\t0\n";
        // from the main screen to the legion's screen (the officer menu's legion button)
        private const string ToLegion = "tap m_HeroBtns_2\nwait 1\ntap BtnCons_2\nwait 2\n";

        [Fact]
        public void MailAttachmentsAreClaimedAndTheMailIsRead()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // a fourth mail whose 1000 iron ore overflow the bag
                string screen = Run(server, "Mail\t4\t1\t0\t\t\t10:1000:800001\n", "tap _goMailBtn\nwait 2\nscreen\n"
                    + "tap m_MailsList/_goItemParent/_goItemPrefab(Clone)#2\nwait 1\nscreen\ntap m_GetBtn\nwait 2\nscreen\n"
                    + "tap m_MailsList/_goItemParent/_goItemPrefab(Clone)#4\nwait 1\ntap m_GetBtn\nwait 2\nscreen\n");
                // the read letter first, then the unread welcome mail with its marker
                int letter = screen.IndexOf(Mails + "m_MailsList/_goItemParent/_goItemPrefab(Clone)/m_MailTitleText \"Hello\"", StringComparison.Ordinal);
                int welcome = screen.IndexOf(Mails + "m_MailsList/_goItemParent/_goItemPrefab(Clone)/m_MailTitleText \"Welcome\"", StringComparison.Ordinal);
                // Both titles must be found, with the read letter before the unread welcome mail;
                // the dump is passed as the failure message.
                Assert.True(letter > 0 && welcome > letter, screen);
                Assert.Contains(Mails + "m_MailsList/_goItemParent/_goItemPrefab(Clone)/m_NewImg", screen);
                Assert.Contains(Mails + "m_MailInfo/m_DesLb \"Welcome, commander! Here is a gift to start with.\"", screen);
                Assert.Contains(Mails + "m_MailInfo/m_GetBtn/m_GetLb \"Claim\"", screen);
                // After both claims the player holds 150 diamonds (seeded 100) and 6000 coin
                // (seeded 5000), and mail 1 is read on the server.
                Assert.Equal(150, server.Player.GetInt("Diamond"));
                Assert.Equal(6000, server.Player.GetInt("Coin"));
                Assert.True(server.Player.m_Mails.Find(m => m.m_iId == 1).m_bRead);
                Assert.Contains(server.GetRequestLog(), r => r == "17/2 10001,1");
                // the bag-full popup only over the claim that overflows, no attachments label once the mail is closed
                string[] screens = screen.Split("MainThreadService");
                Assert.DoesNotContain("m_OverFlow", screens[1]);
                Assert.DoesNotContain("m_AttachStaticLb", screens[2]);
                Assert.Contains(Mails + "m_OverFlow/m_OverFlowTitle \"Bag full\"", screens[3]);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void RankingsListThePlayersByPowerThenByLevelAndTheArenaLadder()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // Opens the rankings from the officer menu, then dumps the power tab, the level
                // tab, the trial tower tab after tapping a row to open its card, and finally the
                // arena tab.
                string screen = Run(server, string.Empty, "tap m_HeroBtns_2\nwait 1\ntap BtnCons_1\nwait 2\nscreen\n"
                    + "tap m_UTabList/_goItemParent/_goItemPrefab(Clone)#2\nwait 2\nscreen\n"
                    + "tap m_UTabList/_goItemParent/_goItemPrefab(Clone)#3\nwait 2\ntap rankItem(Clone)\nwait 1\nscreen\n"
                    + "tap m_UTabList/_goItemParent/_goItemPrefab(Clone)#4\nwait 2\nscreen\n");
                // The first level row's description marks where the power tab's text ends.
                int split = screen.IndexOf(Ranks + "describeTxt \"Level:", StringComparison.Ordinal);
                Assert.True(split > 0, screen);
                string power = screen.Substring(0, split);
                int arenaSplit = screen.LastIndexOf("\nUICamera\n", StringComparison.Ordinal);
                // level runs from the last tab list before that split to the start of the last
                // dump, and arena is the last dump alone.
                string level = screen.Substring(screen.LastIndexOf("m_UTabList", split, StringComparison.Ordinal), arenaSplit - screen.LastIndexOf("m_UTabList", split, StringComparison.Ordinal));
                string arena = screen.Substring(arenaSplit);
                // by power: Ma 5400 first; by level: Ma 12, Zhang 8, ... the player (level 5) above Guan (4)
                Assert.True(power.IndexOf(Ranks + "nameTxt \"Ma\"", StringComparison.Ordinal) < power.IndexOf(Ranks + "nameTxt \"Zhang\"", StringComparison.Ordinal));
                Assert.Contains(Ranks + "describeTxt \"Power:5400\"", power);
                Assert.True(level.IndexOf(Ranks + "nameTxt \"Player\"", StringComparison.Ordinal) < level.IndexOf(Ranks + "nameTxt \"Guan\"", StringComparison.Ordinal));
                Assert.Contains(Ranks + "describeTxt \"Level:12\"", level);
                // The tab's index is the second argument of 6/18: 2 for the level tab, 3 for the
                // trial tower.
                Assert.Contains(server.GetRequestLog(), r => r == "6/18 10001,2");
                // the trial tower tab (the third) gives its card the fixed text 80013 (RankPanel.OnClickItem)
                Assert.Contains("RankPanel(Clone)/showBaseW/conentTxt \"Members\uff1a 0\"", screen);
                Assert.Contains(server.GetRequestLog(), r => r == "6/18 10001,3");
                // the arena tab: the arena's ladder (ArenaJobTests: the player 11th), its robots among the players
                Assert.True(arena.IndexOf(Ranks + "nameTxt \"Iron Guard\"", StringComparison.Ordinal) < arena.IndexOf(Ranks + "nameTxt \"Ma\"", StringComparison.Ordinal));
                Assert.Contains(Ranks + "nameTxt \"Lone Scout\"", arena);
                // The player's name must follow the number 11 and come before any later row
                // number, so his row is the eleventh.
                int eleventh = arena.IndexOf(Ranks + "numberTxt \"11\"", StringComparison.Ordinal);
                int player = arena.IndexOf(Ranks + "nameTxt \"Player\"", StringComparison.Ordinal);
                Assert.True(eleventh > 0 && player > eleventh, arena);
                // A negative next means no later row, which also passes.
                int next = arena.IndexOf(Ranks + "numberTxt", eleventh + 1, StringComparison.Ordinal);
                Assert.True(next < 0 || next > player, arena);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void WorldMessageIsSentOverTheLongConnectionAndShown()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = Run(server, string.Empty, "screen\ntap m_ChatBtn\nwait 2\ntype m_InputPay Hello all\ntap m_SendBtn\nwait 2\nscreen\n");
                // the history pushed at the long login reaches the main screen's line
                Assert.Contains("MainScenePanel/_textChat \"[World]Ma:Red Banner is recruiting.\"", screen);
                Assert.Contains(Chat + "m_ParentObj/m_ChatItem(Clone)/m_OtherObj/m_MsgLblOther \"Anyone up for the arena?\"", screen);
                Assert.Contains(Chat + "m_ParentObj/m_ChatItem(Clone)/m_WorldObj/m_MsgLblWorld \"Hello all\"", screen);
                // ChatWorldUsed is 1 after this single world message, and the panel counts down to
                // 4.
                Assert.Contains(Chat + "m_PayObj/m_CountLblPay \"Free messages left today: 4\"", screen);
                // the world tab's input only
                Assert.Contains(Chat + "m_PayObj/m_InputPay", screen);
                // The legion and private inputs are absent from every dump here, the main screen's
                // included.
                Assert.DoesNotContain("m_InputOther", screen);
                Assert.DoesNotContain("m_InputFree", screen);
                Assert.Equal(1, server.Player.GetInt("ChatWorldUsed"));
                // 5/1 is the long connection's login at start, and the world send is logged with
                // its text and True.
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("5/1 10001,"));
                Assert.Contains(server.GetRequestLog(), r => r == "10/1 Hello all,True");
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ChatBelowLevelFiveSendsNothing()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = Run(server, "Level\t2\n", "tap m_ChatBtn\nwait 2\ntype m_InputPay Hello all\ntap m_SendBtn\nwait 1\nscreen\n");
                Assert.Contains("m_MsgTxt \"Chat opens at level 5.\"", screen);
                // Level 2 overrides the seed's level, and the client refuses before sending, so no
                // 10/1 request is logged.
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("10/1 "));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void PlayerIsBlockedFromTheChatCard()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // Opens the first chat row's card, dumps it, then taps its block button.
                string screen = Run(server, string.Empty, "tap m_ChatBtn\nwait 2\ntap m_ParentObj/m_ChatItem(Clone)#1\nwait 1\nscreen\ntap m_ForbidBtn\nwait 2\nscreen\n");
                Assert.Contains(Chat + "m_NPCPanelObj/m_NameLbl \"Zhang\"", screen);
                Assert.Contains(Chat + "m_NPCPanelObj/m_MessageLbl \"Legion: Iron Wolves\"", screen);
                Assert.Contains("m_MsgTxt \"The player has been blocked.\"", screen);
                // 10002 is the card's player, now in the server's block list.
                Assert.Contains(10002, server.Player.m_Social.m_Blocked);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void JoiningALegionFromTheListShowsItsMembers()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = Run(server, NoLegion, ToLegion + "screen\n"
                    + "tap m_UListJoin/_goItemParent/_goItemPrefab(Clone)/m_JoinBtn#1\nwait 3\nscreen\n");
                Assert.Contains("NoLegionPanel(Clone)/m_PanelArr_0/m_UListJoin/_goItemParent/_goItemPrefab(Clone)/m_NameTxt \"Iron Wolves\"", screen);
                // Members 2/20 is the first listed legion before the player joins.
                Assert.Contains("NoLegionPanel(Clone)/m_PanelArr_0/m_UListJoin/_goItemParent/_goItemPrefab(Clone)/m_CountTxt \"Members 2/20\"", screen);
                Assert.Contains("LegionPanel(Clone)/m_UMemberList/_goItemParent/_goItemPrefab(Clone)/m_NameTxt \"Zhang\"", screen);
                Assert.Contains("LegionPanel(Clone)/m_UMemberList/_goItemParent/_goItemPrefab(Clone)/m_RankTxt \"Leader\"", screen);
                Assert.Contains("LegionPanel(Clone)/m_UMemberList/_goItemParent/_goItemPrefab(Clone)/m_NameTxt \"Player\"", screen);
                // Joining sets LegionId 1 and LegionRank 3, the rank the leader test also leaves a
                // plain member with.
                Assert.Equal(1, server.Player.GetInt("LegionId"));
                Assert.Equal(3, server.Player.GetInt("LegionRank"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void LegionAboveThePlayersLevelRefusesTheJoin()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = Run(server, NoLegion, ToLegion
                    + "tap m_UListJoin/_goItemParent/_goItemPrefab(Clone)/m_JoinBtn#2\nwait 1\nscreen\n");
                Assert.Contains("m_MsgTxt \"Your level is too low to join this legion.\"", screen);
                // The second listed legion needs a higher level, and the client refuses it
                // locally: no 32/4 join is sent and LegionId stays 0.
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("32/4 "));
                Assert.Equal(0, server.Player.GetInt("LegionId"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void FoundingALegionWithoutTheDiamondsIsRefused()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // m_BtnArr_1 switches the no-legion screen to its found tab.
                string screen = Run(server, NoLegion, ToLegion + "tap m_BtnArr_1\nwait 1\n"
                    + "type m_FoundInputName Tigers\ntap m_FoundBtn\nwait 2\nscreen\n");
                Assert.Contains("m_MsgTxt \"Not enough diamonds to found a legion.\"", screen);
                // the found tab shows its form alone, the flag picker shut until its button opens it
                Assert.Contains("NoLegionPanel(Clone)/m_PanelArr_1/m_DesTxtArr_4 \"Cost\"", screen);
                Assert.DoesNotContain("m_UListJoin", screen);
                Assert.DoesNotContain("m_FindBtn", screen);
                Assert.DoesNotContain("m_SelectIconCon", screen);
                // The found request reaches the server as 32/1 with the name Tigers, yet diamonds
                // stay 100, the player stays out of any legion and the legion count stays 3.
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("32/1 10001,Tigers,"));
                Assert.Equal(100, server.Player.GetInt("Diamond"));
                Assert.Equal(0, server.Player.GetInt("LegionId"));
                Assert.Equal(3, server.Player.m_Social.m_Legions.Count);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void LegionAndPrivateMessagesComeBackOnceEach()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // Sends on the legion tab (m_SelectBtn_1), dumps it, then returns to the world tab
                // (m_SelectBtn_0) and uses a row's card talk button for a private message.
                string screen = Run(server, string.Empty, "tap m_ChatBtn\nwait 2\ntap m_SelectBtn_1\nwait 1\ntype m_InputOther For the legion\n"
                    + "tap m_SendBtn\nwait 2\nscreen\ntap m_SelectBtn_0\nwait 1\ntap m_ParentObj/m_ChatItem(Clone)#1\nwait 1\ntap m_TalkBtn\nwait 1\n"
                    + "type m_InputFree Hi Zhang\ntap m_SendBtn\nwait 2\nscreen\n");
                // legion is everything before the last dump, direct the last dump alone.
                int split = screen.LastIndexOf("\nUICamera\n", StringComparison.Ordinal);
                string legion = screen.Substring(0, split);
                string direct = screen.Substring(split);
                // the legion's history, then the player's message on his own row
                Assert.Contains(Chat + "m_ParentObj/m_ChatItem(Clone)/m_OtherObj/m_MsgLblOther \"Tasks are up, commander.\"", legion);
                // Exactly one row for the sent text, so the message is not shown twice.
                Assert.Equal(1, CountOf(legion, "m_WorldObj/m_MsgLblWorld \"For the legion\""));
                // each tab shows its own input only
                Assert.Contains(Chat + "m_OtherObj/m_InputOther", legion);
                Assert.DoesNotContain("m_InputPay", legion);
                Assert.DoesNotContain("m_InputFree", legion);
                Assert.Contains(Chat + "m_FreeObj/m_InputFree", direct);
                Assert.DoesNotContain("m_InputPay", direct);
                Assert.DoesNotContain("m_InputOther", direct);
                // a private row shows the receiver on the private layout only
                Assert.Equal(1, CountOf(direct, "m_PrivateObj/m_MsgLblPrivate \"Hi Zhang\""));
                Assert.Contains(Chat + "m_ParentObj/m_ChatItem(Clone)/m_PrivateObj/m_NameLblPrivate \"Zhang\"", direct);
                Assert.DoesNotContain("m_WorldObj/m_MsgLblWorld \"Hi Zhang\"", direct);
                // 10/3 carries only the legion text; 10/2 carries the receiver 10002 and the text.
                Assert.Contains(server.GetRequestLog(), r => r == "10/3 For the legion");
                Assert.Contains(server.GetRequestLog(), r => r == "10/2 10002,Hi Zhang");
                // The server stores one chat from 10001 per send, two in all.
                Assert.Equal(2, server.Player.m_Social.m_Chats.FindAll(c => c.m_iFrom == 10001).Count);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void LeavingALegionRefusesItsChatAndJoiningAnotherBringsItsHistoryButNotTheWorldsAgain()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the seed's player leaves his legion from the profile; legion chat is refused until he joins another,
                // whose join logs the long connection in again
                string screen = Run(server, string.Empty, "tap m_RoleIconCon\nwait 1\ntap m_ExitLegionBtn\nwait 1\ntap MsgBoxPanel/m_ConfirmBtn\nwait 2\n"
                    + "tap MsgBoxPanel/m_ConfirmBtn\nwait 1\ntap RoleInfoPanel(Clone)/m_BackBtn\nwait 1\ntap m_ChatBtn\nwait 2\ntap m_SelectBtn_1\nwait 1\n"
                    + "type m_InputOther Still here\ntap m_SendBtn\nwait 2\nscreen\ntap MsgBoxPanel/m_ConfirmBtn\nwait 1\ntap PRE_ChatPanel(Clone)/m_CloseBtn\nwait 1\n"
                    + ToLegion + "screen\ntap m_BtnArr_2\nwait 1\ntype m_InputId 2\ntap m_FindBtn\nwait 2\nscreen\n"
                    + "tap m_BtnArr_0\nwait 1\ntap m_UListJoin/_goItemParent/_goItemPrefab(Clone)/m_JoinBtn#1\nwait 3\ntap LegionPanel(Clone)/m_BackBtn\nwait 1\n"
                    + "tap m_ChatBtn\nwait 2\nscreen\ntap m_SelectBtn_1\nwait 1\nscreen\n");
                // screens[0] to [4] follow the five dumps in order: the refused legion chat, the
                // join list, the find result, the world tab and the new legion's tab.
                string[] screens = screen.Split(new[] { "\nUICamera\n" }, StringSplitOptions.None);
                Assert.Contains("m_MsgTxt \"Join a legion to use the legion chat.\"", screens[0]);
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("10/3 "));
                // The player's own id with 5 is the leave. The leader test logs 3 for a hand-over,
                // 2 for a deputy and 1 for an expulsion in the same request.
                Assert.Contains(server.GetRequestLog(), r => r == "32/7 10001,3,10001,5");
                // the no-legion screen shows one tab at a time: the join list, then the find form and the legion found (a
                // find joins nothing: the legion joined next brings its own chat below)
                Assert.Contains("NoLegionPanel(Clone)/m_PanelArr_0/m_UListJoin/_goItemParent/_goItemPrefab(Clone)/m_NameTxt \"Night Owls\"", screens[1]);
                Assert.DoesNotContain("m_FoundBtn", screens[1]);
                Assert.DoesNotContain("m_FindBtn", screens[1]);
                Assert.DoesNotContain("m_SelectIconCon", screens[1]);
                // The find tab shows the legion with id 2, without the join list or the not-found
                // text.
                Assert.Contains("NoLegionPanel(Clone)/m_PanelArr_2/m_InfoItem/m_NameTxt \"Red Banner\"", screens[2]);
                Assert.DoesNotContain("m_UListJoin", screens[2]);
                Assert.DoesNotContain("m_NoFindTips", screens[2]);
                Assert.DoesNotContain("m_FindDesTxt", screens[2]);
                // The world history appears once, so the second long login did not push it again.
                Assert.Equal(1, CountOf(screens[3], "m_MsgLblOther \"Anyone up for the arena?\""));
                Assert.Contains(Chat + "m_ParentObj/m_ChatItem(Clone)/m_OtherObj/m_MsgLblOther \"Visit me for strength!\"", screens[4]);
                // Two long logins are logged: one at the start and one after the join.
                Assert.Equal(2, server.GetRequestLog().FindAll(r => r.StartsWith("5/1 ")).Count);
                Assert.Equal(1, server.Player.GetInt("LegionId"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TheBlockListShowsABlockedPlayerAndTakesHimOff()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // Blocks the first chat row's player, closes the chat, opens the block list
                // through the profile's settings, dumps it, then removes the row.
                string screen = Run(server, string.Empty, "tap m_ChatBtn\nwait 2\ntap m_ParentObj/m_ChatItem(Clone)#1\nwait 1\ntap m_ForbidBtn\nwait 2\n"
                    + "tap PRE_ChatPanel(Clone)/m_CloseBtn\nwait 1\ntap m_RoleIconCon\nwait 1\ntap m_SettingBtn\nwait 1\ntap m_BlockListBtn\nwait 1\nscreen\n"
                    + "tap m_RemoveBtn\nwait 2\nscreen\n");
                // The text before the last dump shows the list with the blocked player, and the
                // last dump the list after removal.
                int split = screen.LastIndexOf("\nUICamera\n", StringComparison.Ordinal);
                string row = "m_SettingCon/m_ForbidPanel/m_ParentObj/m_ForbidItem(Clone)";
                Assert.Contains(row + "/m_NameLbl \"Zhang\"", screen.Substring(0, split));
                Assert.Contains(row + "/m_LevelLbl \"8\"", screen.Substring(0, split));
                Assert.DoesNotContain(row, screen.Substring(split));
                Assert.Contains("m_MsgTxt \"The player has been unblocked.\"", screen.Substring(split));
                // The removal goes to the server as 10/5 with the unblocked id, and the server's
                // block list ends empty.
                Assert.Contains(server.GetRequestLog(), r => r == "10/5 10002");
                Assert.Empty(server.Player.m_Social.m_Blocked);
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// Members is the member page inside the management panel.
        /// </summary>
        private const string Members = "LegionMgrPanel(Clone)/Legion_MemberCon(Clone)/";
        /// <summary>
        /// A member row's button, where #n picks the n-th row: the requests show #3 as 10007 and #2
        /// as 10006.
        /// </summary>
        private const string Member = Members + "m_UList/_goItemParent/_goItemPrefab(Clone)/m_MemberBtn";

        [Fact]
        public void TheLeaderAppointsExpelsAndHandsOverAsChosen()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // Cao (a member): the lead is refused him, then he is made deputy and expelled; Xu (deputy) gets the lead
                string screen = Run(server, string.Empty, ToLegion + "screen\ntap m_MgrBtn\nwait 1\n"
                    + "tap LegionMgrPanel(Clone)/m_BtnArr_2\nwait 2\nscreen\ntap " + Member + "#3\nwait 1\nscreen\ntap m_MgrBtnArr_2\nwait 2\nscreen\n"
                    + "tap " + Member + "#3\nwait 1\ntap m_MgrBtnArr_1\nwait 2\ntap " + Member + "#3\nwait 1\ntap m_MgrBtnArr_0\nwait 2\n"
                    + "tap " + Member + "#2\nwait 1\ntap m_MgrBtnArr_2\nwait 2\nscreen\n");
                // screens[0] is the legion screen, [1] the members page, [2] Cao's card, [3] the
                // refused hand-over and [4] the page after the hand-over.
                string[] screens = screen.Split(new[] { "\nUICamera\n" }, StringSplitOptions.None);
                // each button says what it opens
                Assert.Contains("LegionPanel(Clone)/m_BtnTxtArr_0 \"Visit\"", screens[0]);
                Assert.Contains("LegionPanel(Clone)/m_BtnTxtArr_1 \"Legion tasks\"", screens[0]);
                Assert.Contains("LegionPanel(Clone)/m_BtnTxtArr_2 \"Legion shop\"", screens[0]);
                Assert.Contains("LegionPanel(Clone)/m_BtnTxtArr_3 \"Legion war\"", screens[0]);
                Assert.Contains("LegionMgrPanel(Clone)/m_BtnArr_2/m_BtnTxtArr_2 \"Members\"", screens[1]);
                Assert.Contains("LegionMgrPanel(Clone)/m_BtnArr_3/m_BtnTxtArr_3 \"Settings\"", screens[1]);
                // the members page alone, no member's card until a row opens it, and no row with an application's buttons
                Assert.DoesNotContain("LegionMgrPanel(Clone)/m_PanelArr_0/", screens[1]);
                Assert.DoesNotContain("LegionMgrPanel(Clone)/m_PanelArr_3/", screens[1]);
                Assert.DoesNotContain(Members + "m_MemberInfoCon", screens[1]);
                Assert.DoesNotContain("m_MgrBtnCon", screens[1]);
                // Tapping the third row opens the card of Cao (10007) with his action buttons.
                Assert.Contains(Members + "m_MemberInfoCon/m_NameTxt \"Cao\"", screens[2]);
                Assert.Contains(Members + "m_MemberInfoCon/m_MgrBtnArr_1/m_MgrBtn2Txt \"Appoint deputy\"", screens[2]);
                // The refused hand-over is still sent as 32/7 with 3; the refusal text comes back
                // from the server.
                Assert.Contains("m_MsgTxt \"Hand the lead to a deputy first.\"", screens[3]);
                // the end: Cao gone, Xu leads, the player is a member
                Assert.Contains(Members + "m_UList/_goItemParent/_goItemPrefab(Clone)/m_NameTxt \"Xu\"", screens[4]);
                Assert.Contains(Members + "m_UList/_goItemParent/_goItemPrefab(Clone)/m_RankTxt \"Leader\"", screens[4]);
                Assert.DoesNotContain(Members + "m_UList/_goItemParent/_goItemPrefab(Clone)/m_NameTxt \"Cao\"", screens[4]);
                Assert.DoesNotContain(Members + "m_MemberInfoCon", screens[4]);
                // In script order: the refused hand-over to 10007 (3), his deputy appointment (2),
                // his expulsion (1), then the hand-over to 10006 (3).
                Assert.Equal(new[] { "32/7 10001,3,10007,3", "32/7 10001,3,10007,2", "32/7 10001,3,10007,1", "32/7 10001,3,10006,3" },
                    server.GetRequestLog().FindAll(r => r.StartsWith("32/7 ", StringComparison.Ordinal)));
                // 10007 ends in no legion (0) and 10006 at rank 1, the leader's rank, while the
                // player drops to rank 3, a member.
                Assert.Equal(0, server.Player.m_Social.GetOther(10007).m_iLegion);
                Assert.Equal(1, server.Player.m_Social.GetOther(10006).m_iLegionRank);
                Assert.Equal(3, server.Player.GetInt("LegionRank"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TheLeaderRefusesOneApplicationAndAcceptsTheOtherWhoJoins()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the applications page: Sun's and Guan's applications with their buttons under the headings; Sun's
                // refused, then Guan's accepted
                string screen = Run(server, "Other\t10008\tSun\t5\t1\t0\t1300\t0\t0\t3\n", ToLegion + "tap m_MgrBtn\nwait 1\n"
                    + "tap LegionMgrPanel(Clone)/m_BtnArr_1\nwait 2\nscreen\ntap m_MgrBtnCon/m_NoBtn#2\nwait 3\nscreen\n"
                    + "tap m_MgrBtnCon/m_OkBtn\nwait 3\nscreen\n");
                // screens[0] is the applications page, [1] after the refusal, [2] after the
                // acceptance.
                string[] screens = screen.Split(new[] { "\nUICamera\n" }, StringSplitOptions.None);
                string page = "LegionMgrPanel(Clone)/m_PanelArr_1/";
                string row = page + "m_UList/_goItemParent/_goItemPrefab(Clone)/";
                // The appended Other line adds player 10008 beside the seeded applicant 10004, so
                // two applications are waiting out of 50.
                Assert.Contains(page + "m_WaitCountTxt \"Applications 2/50\"", screens[0]);
                Assert.Contains(page + "m_JoinTxtCon/NameText \"Name\"", screens[0]);
                Assert.Contains(row + "m_NameTxt \"Guan\"", screens[0]);
                Assert.Contains(row + "m_MgrBtnCon/m_OkBtn/m_OkBtnTxt \"Accept\"", screens[0]);
                Assert.DoesNotContain(page + "m_NoJoinTips", screens[0]);
                Assert.DoesNotContain("LegionMgrPanel(Clone)/m_PanelArr_3/", screens[0]);
                // the refusal is done: no server error, Sun stays out and Guan's application is left
                Assert.Contains("m_MsgTxt \"The application has been answered.\"", screens[1]);
                Assert.DoesNotContain("could not", screens[1]);
                // 32/6 carries the applicant and False for a refusal, True for an acceptance; the
                // count goes from 2/50 to 1/50 and then to none.
                Assert.Contains(server.GetRequestLog(), r => r == "32/6 10001,3,10008,False");
                Assert.Contains(page + "m_WaitCountTxt \"Applications 1/50\"", screens[1]);
                Assert.DoesNotContain(row + "m_NameTxt \"Sun\"", screens[1]);
                // Refused, 10008 stays in no legion.
                Assert.Equal(0, server.Player.m_Social.GetOther(10008).m_iLegion);
                // Guan joins; the page says none are left
                Assert.Contains(page + "m_NoJoinTips/NoJoinTips \"No applications.\"", screens[2]);
                Assert.Contains(server.GetRequestLog(), r => r == "32/6 10001,3,10004,True");
                // Accepted, 10004 joins legion 3, the player's own.
                Assert.Equal(3, server.Player.m_Social.GetOther(10004).m_iLegion);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TheLegionsTasksAreListedAndADoneOneIsClaimed()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // m_BtnArr_1 on the legion screen opens the legion tasks, and the first task's
                // function button claims it.
                string screen = Run(server, string.Empty, ToLegion + "tap LegionPanel(Clone)/m_BtnArr_1\nwait 2\nscreen\n"
                    + "tap m_UListTask/_goItemParent/_goItemPrefab(Clone)/m_FunBtn#1\nwait 2\nscreen\n");
                // The text before the last dump lists the tasks, and the last dump follows the
                // claim.
                int split = screen.LastIndexOf("\nUICamera\n", StringComparison.Ordinal);
                string task = "PRE_QuestPanel(Clone)/m_UListTask/_goItemParent/_goItemPrefab(Clone)/";
                Assert.Contains(task + "m_TaskNameTxt \"Muster\"", screen.Substring(0, split));
                Assert.Contains(task + "m_FunBtnTxt \"Claim\"", screen.Substring(0, split));
                Assert.Contains(task + "m_SpeedTxt \"1/3\"", screen.Substring(0, split));
                Assert.Contains("m_LegionTaskCountTxt \"Legion tasks done: 0/2\"", screen.Substring(0, split));
                // claimed: its reward, the count, and only the running task left
                Assert.Contains("m_LegionTaskCountTxt \"Legion tasks done: 1/2\"", screen.Substring(split));
                Assert.DoesNotContain(task + "m_TaskNameTxt \"Muster\"", screen.Substring(split));
                Assert.Contains("PlayerMoneyInfo(Clone)/m_GoldTxt \"5500\"", screen.Substring(split));
                // The claim goes to the server as 17/3 with task 3001.
                Assert.Contains(server.GetRequestLog(), r => r == "17/3 10001,3001");
                // LegionQuests holds four colon-separated numbers per task. 3001's last number is
                // 2 after its claim, while 3002's is 0.
                Assert.Equal("3001:1:1:2,3002:1:1:0", server.Player.GetString("LegionQuests"));
                // 5000 seeded coin plus the claim's 500 gives 5500.
                Assert.Equal(5500, server.Player.GetInt("Coin"));
                Assert.Equal(20, server.Player.GetInt("FamilyToken"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AVisitedMembersStrengthIsTakenAndVisitAllVisitsTheRest()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the visit view: Xu (who visited the player today) visited, his strength taken, then Cao by Visit all
                string row = "m_UVisitList/_goItemParent/_goItemPrefab(Clone)/";
                // Visits the first row twice (the visit, then the Claim it turns into), then taps
                // Visit all, dumping after the first visit and at the end.
                string screen = Run(server, string.Empty, ToLegion + "tap LegionPanel(Clone)/m_BtnArr_0\nwait 2\nscreen\n"
                    + "tap " + row + "m_VisitBtn#1\nwait 2\nscreen\ntap " + row + "m_VisitBtn#1\nwait 2\ntap m_AutoVisitBtn\nwait 3\nscreen\n");
                // screens[0] is the first visit view, [1] after the first visit, [2] after Visit
                // all.
                string[] screens = screen.Split(new[] { "\nUICamera\n" }, StringSplitOptions.None);
                string visit = "LegionPanel(Clone)/m_VisitCon/";
                Assert.Contains(visit + "m_VisitCountTxt \"Visits left: 5/5\"", screens[0]);
                // the red dot on Xu's row alone; Xu and Cao may be visited, the player's own row has no button
                Assert.Equal(1, CountOf(screens[0], row + "m_RedImg\n"));
                Assert.Equal(2, CountOf(screens[0], row + "m_VisitBtn/m_VisitBtnTxt \"Visit\""));
                // Each visit takes one of the five: 4/5 after the first, 3/5 after Visit all's.
                Assert.Contains(visit + "m_VisitCountTxt \"Visits left: 4/5\"", screens[1]);
                Assert.Contains(row + "m_VisitBtn/m_VisitBtnTxt \"Claim\"", screens[1]);
                // Visit all: Cao visited, no strength left to take
                Assert.Contains(visit + "m_VisitCountTxt \"Visits left: 3/5\"", screens[2]);
                Assert.Contains("LegionPanel(Clone)/m_AwardCon/m_AwardValueTxt1 \"x 5\"", screens[2]);
                Assert.Contains("LegionPanel(Clone)/m_AwardCon/m_AwardValueTxt2 \"x 0\"", screens[2]);
                // 32/11 visits 10006, 32/12 takes his strength and 32/17 is Visit all, with none
                // repeated.
                Assert.Equal(new[] { "32/11 10001,3,10006", "32/12 10001,10006", "32/17 10001,3" },
                    server.GetRequestLog().FindAll(r => r.StartsWith("32/11 ", StringComparison.Ordinal)
                        || r.StartsWith("32/12 ", StringComparison.Ordinal) || r.StartsWith("32/17 ", StringComparison.Ordinal)));
                // The server's values after one visit, one strength claim and Visit all.
                Assert.Equal(10, server.Player.GetInt("FamilyToken"));
                Assert.Equal(70, server.Player.GetInt("Strength"));
                Assert.Equal(310, server.Player.m_Social.GetLegion(3).m_lActive);
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// Same ordinal count as in the quest tests: overlapping matches count, and an absent part
        /// gives 0.
        /// </summary>
        private static int CountOf(string text, string part)
        {
            int count = 0;
            for (int i = text.IndexOf(part, StringComparison.Ordinal); i >= 0; i = text.IndexOf(part, i + 1, StringComparison.Ordinal))
            {
                count++;
            }
            return count;
        }
    }
}
