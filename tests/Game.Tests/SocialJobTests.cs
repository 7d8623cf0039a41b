using System;
using System.IO;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The social jobs, from the program's start: the mailbox (a mail's attachments claimed), the rankings (by
    /// power, by level), the chat over the long connection (the history pushed at the long login, a world message,
    /// the level it needs, blocking a player from the chat card) and the legion (joining one from the list, the
    /// join level, founding one without the diamonds).
    /// </summary>
    [Collection("Engine")]
    public class SocialJobTests
    {
        // the player started after a login, on the server's seed plus the lines given
        private static string Run(GameServerHost server, string seedLines, string input)
        {
            string copy = PlayerRun.CopyAssets(null);
            string seed = Path.Combine(copy, "player.txt");
            File.WriteAllText(seed, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "player.txt")) + "\n" + seedLines);
            server.Start(copy, seed);
            return PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), PlayerRun.Login + input + "quit\n");
        }

        private const string Mails = "UICamera/_uiLayerB/PRE_UMailPanel(Clone)/";
        private const string Ranks = "UICamera/_uiLayerC/RankPanel(Clone)/rankParentObj/rankItem(Clone)/";
        private const string Chat = "UICamera/_uiLayerC/PRE_ChatPanel(Clone)/";

        [Fact]
        public void MailAttachmentsAreClaimedAndTheMailIsRead()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = Run(server, string.Empty, "tap _goMailBtn\nwait 2\nscreen\n"
                    + "tap m_MailsList/_goItemParent/_goItemPrefab(Clone)#2\nwait 1\nscreen\ntap m_GetBtn\nwait 2\n");
                // the read letter first, then the unread welcome mail with its marker
                int letter = screen.IndexOf(Mails + "m_MailsList/_goItemParent/_goItemPrefab(Clone)/m_MailTitleText \"Hello\"", StringComparison.Ordinal);
                int welcome = screen.IndexOf(Mails + "m_MailsList/_goItemParent/_goItemPrefab(Clone)/m_MailTitleText \"Welcome\"", StringComparison.Ordinal);
                Assert.True(letter > 0 && welcome > letter, screen);
                Assert.Contains(Mails + "m_MailsList/_goItemParent/_goItemPrefab(Clone)/m_NewImg", screen);
                Assert.Contains(Mails + "m_MailInfo/m_DesLb \"Welcome, commander! Here is a gift to start with.\"", screen);
                Assert.Contains(Mails + "m_MailInfo/m_GetBtn/m_GetLb \"Claim\"", screen);
                Assert.Equal(150, server.Player.GetInt("Diamond"));
                Assert.Equal(6000, server.Player.GetInt("Coin"));
                Assert.True(server.Player.m_Mails.Find(m => m.m_iId == 1).m_bRead);
                Assert.Contains(server.GetRequestLog(), r => r == "17/2 10001,1");
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void RankingsListThePlayersByPowerThenByLevel()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = Run(server, string.Empty, "tap m_HeroBtns_2\nwait 1\ntap BtnCons_1\nwait 2\nscreen\n"
                    + "tap m_UTabList/_goItemParent/_goItemPrefab(Clone)#2\nwait 2\nscreen\n");
                int split = screen.IndexOf(Ranks + "describeTxt \"Level:", StringComparison.Ordinal);
                Assert.True(split > 0, screen);
                string power = screen.Substring(0, split);
                string level = screen.Substring(screen.LastIndexOf("m_UTabList", split, StringComparison.Ordinal));
                // by power: Ma 5400 first; by level: Ma 12, Zhang 8, ... the player (level 2) last
                Assert.True(power.IndexOf(Ranks + "nameTxt \"Ma\"", StringComparison.Ordinal) < power.IndexOf(Ranks + "nameTxt \"Zhang\"", StringComparison.Ordinal));
                Assert.Contains(Ranks + "describeTxt \"Power:5400\"", power);
                Assert.True(level.IndexOf(Ranks + "nameTxt \"Guan\"", StringComparison.Ordinal) < level.IndexOf(Ranks + "nameTxt \"Player\"", StringComparison.Ordinal));
                Assert.Contains(Ranks + "describeTxt \"Level:12\"", level);
                Assert.Contains(server.GetRequestLog(), r => r == "6/18 10001,2");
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
                string screen = Run(server, "Level\t5\n", "screen\ntap m_ChatBtn\nwait 2\ntype m_InputPay Hello all\ntap m_SendBtn\nwait 2\nscreen\n");
                // the history pushed at the long login reaches the main screen's line
                Assert.Contains("MainScenePanel/_textChat \"[World]Ma:Red Banner is recruiting.\"", screen);
                Assert.Contains(Chat + "m_ParentObj/m_ChatItem(Clone)/m_MsgLblOther \"Anyone up for the arena?\"", screen);
                Assert.Contains(Chat + "m_ParentObj/m_ChatItem(Clone)/m_MsgLblWorld \"Hello all\"", screen);
                Assert.Contains(Chat + "m_CountLblPay \"Free messages left today: 4\"", screen);
                Assert.Equal(1, server.Player.GetInt("ChatWorldUsed"));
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
                string screen = Run(server, string.Empty, "tap m_ChatBtn\nwait 2\ntype m_InputPay Hello all\ntap m_SendBtn\nwait 1\nscreen\n");
                Assert.Contains("m_MsgTxt \"Chat opens at level 5.\"", screen);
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
                string screen = Run(server, string.Empty, "tap m_ChatBtn\nwait 2\ntap m_ParentObj/m_ChatItem(Clone)#1\nwait 1\nscreen\ntap m_ForbidBtn\nwait 2\nscreen\n");
                Assert.Contains(Chat + "m_NPCPanelObj/m_NameLbl \"Zhang\"", screen);
                Assert.Contains(Chat + "m_NPCPanelObj/m_MessageLbl \"Legion: Iron Wolves\"", screen);
                Assert.Contains("m_MsgTxt \"The player has been blocked.\"", screen);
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
                string screen = Run(server, string.Empty, "tap m_HeroBtns_2\nwait 1\ntap BtnCons_2\nwait 2\nscreen\n"
                    + "tap m_UListJoin/_goItemParent/_goItemPrefab(Clone)/m_JoinBtn#1\nwait 3\nscreen\n");
                Assert.Contains("NoLegionPanel(Clone)/m_UListJoin/_goItemParent/_goItemPrefab(Clone)/m_NameTxt \"Iron Wolves\"", screen);
                Assert.Contains("NoLegionPanel(Clone)/m_UListJoin/_goItemParent/_goItemPrefab(Clone)/m_CountTxt \"Members 2/20\"", screen);
                Assert.Contains("LegionPanel(Clone)/m_UMemberList/_goItemParent/_goItemPrefab(Clone)/m_NameTxt \"Zhang\"", screen);
                Assert.Contains("LegionPanel(Clone)/m_UMemberList/_goItemParent/_goItemPrefab(Clone)/m_RankTxt \"Leader\"", screen);
                Assert.Contains("LegionPanel(Clone)/m_UMemberList/_goItemParent/_goItemPrefab(Clone)/m_NameTxt \"Player\"", screen);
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
                string screen = Run(server, string.Empty, "tap m_HeroBtns_2\nwait 1\ntap BtnCons_2\nwait 2\n"
                    + "tap m_UListJoin/_goItemParent/_goItemPrefab(Clone)/m_JoinBtn#2\nwait 1\nscreen\n");
                Assert.Contains("m_MsgTxt \"Your level is too low to join this legion.\"", screen);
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
                string screen = Run(server, string.Empty, "tap m_HeroBtns_2\nwait 1\ntap BtnCons_2\nwait 2\ntap m_BtnArr_1\nwait 1\n"
                    + "type m_FoundInputName Tigers\ntap m_FoundBtn\nwait 2\nscreen\n");
                Assert.Contains("m_MsgTxt \"Not enough diamonds to found a legion.\"", screen);
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("32/1 10001,Tigers,"));
                Assert.Equal(100, server.Player.GetInt("Diamond"));
                Assert.Equal(0, server.Player.GetInt("LegionId"));
                Assert.Equal(2, server.Player.m_Social.m_Legions.Count);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
