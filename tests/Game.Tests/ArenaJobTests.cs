using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// J36, the arena, from the program's start (officer 3, "Arena"): the player's rank, the opponents and the
    /// defence lineup (C2S_PVP_INIT), the lineup changed, one opponent fought through the lineup panel to its end
    /// (C2S_PVP_FIGHT, C2S_PVP_FIGHT_END) and his rank taken, the records and a record's battle data, the next
    /// opponents and the rules; and what the arena refuses.
    /// </summary>
    [Collection("Engine")]
    public class ArenaJobTests
    {
        private const string Arena = "UICamera/_uiLayerB/PRE_PvPPanel(Clone)/";
        private const string OpenArena = PlayerRun.Login + "tap m_HeroBtns_2\nwait 2\ntap BtnCons_0\nwait 3\n";

        // the player started after a login, on the server's seed with the arena unlocked (EnterLock 20, stage 102
        // won) plus the lines given
        private static string Run(GameServerHost server, string seedLines, string input)
        {
            string copy = PlayerRun.CopyAssets(null);
            string seed = Path.Combine(copy, "player.txt");
            File.WriteAllText(seed, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "player.txt")) + "\nGuide\t3\t20\n" + seedLines);
            server.Start(copy, seed);
            return PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), input + "quit\n");
        }

        // one request as the client writes it, on a connection of its own; returns once the answer comes
        private static void SendAsTheClient(GameServerHost server, ArrayList layout, ArrayList args)
        {
            using (TcpClient client = new TcpClient("127.0.0.1", server.GamePorts[0]))
            {
                byte[] frame = ConnectBase.Frame(CommonCommand.Encode(layout, args));
                client.GetStream().Write(frame, 0, frame.Length);
                client.GetStream().ReadByte();
            }
        }

        [Fact]
        public void AnOpponentIsBeatenAndHisRankTaken()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = Run(server, string.Empty, OpenArena + "screen\n"
                    + "tap m_DefendChangeBtn\nwait 2\ntap Pos_2/ChoiceItem(Clone)\nwait 1\ntap OKBtn\nwait 2\n"
                    + "tap m_EnemyItems_1/m_FightBtn\nwait 2\ntap _goItemPrefab(Clone)#1\nwait 1\ntap WarBtn\nwait 38\nscreen\n"
                    + "tap m_OKBtn\ntap m_BtnCon/m_WarBtn\nwait 5\ntap m_RecordBtn\nwait 2\ntap _goItemPrefab(Clone)/m_RecordBtn\nwait 2\nscreen\n"
                    + "tap m_BackBtn\nwait 1\ntap m_UsedCountBtn\nwait 2\ntap m_RuleBtn\nwait 2\nscreen\n"
                    + "tap m_RankBtn\nwait 2\nscreen\ntap RankPanel(Clone)/CloseBtn\nwait 1\n"
                    + "tap PRE_PvPPanel(Clone)/m_BackBtn\nwait 2\nscreen\n");
                // the ladder of the seed's players and the robots: the player last, the three above him to fight
                Assert.Contains(Arena + "m_RankLb \"11\"", screen);
                Assert.Contains(Arena + "m_EnemyItems_0/m_NameLb \"Guan\"", screen);
                Assert.Contains(Arena + "m_EnemyItems_1/m_NameLb \"Lone Scout\"", screen);
                Assert.Contains(Arena + "m_DefendAttackLb \"760\"", screen);
                Assert.Contains(server.GetRequestLog(), r => r == "20/2 10001,1001,1002,0,0,0");
                // the fight won: rank 9 taken from the robot, a new best rank and its diamonds (two ranks gained)
                Assert.Contains(server.GetRequestLog(), r => r == "20/4 10001,4,9");
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("20/5 10001,4,True,{\"1001\":", StringComparison.Ordinal));
                Assert.Contains("BattleCompletePanel(Clone)/PVPHighestRankPanel/m_RankLb \"9\"", screen);
                Assert.Equal(9, server.Player.GetInt("PvpRank"));
                Assert.Equal(1, server.Player.GetInt("PvpUsedCount"));
                Assert.Contains("PVPHighestRankPanel/m_AwardNumLb \"4\"", screen);
                // back in the arena: the record, its battle data, the next opponents and the rules of rank 9
                string back = screen.Substring(screen.LastIndexOf("PVPHighestRankPanel", StringComparison.Ordinal));
                Assert.Contains(Arena + "m_RecordPanel/m_WList/_goItemParent/_goItemPrefab(Clone)/m_NameLb \"Lone Scout\"", back);
                Assert.Contains("BattleDataPanel(Clone)/m_EnemyHeroCon/m_EnemyAttackItem(Clone)/m_HeroInfoItem/Level \"1\"", back);
                Assert.Contains(Arena + "m_EnemyItems_0/m_NameLb \"Stone Wall\"", back);
                Assert.Contains(Arena + "m_RulePanel/m_DesLb1 \"Your rank is 9: the daily reward of rank 9\"", back);
                Assert.Contains(Arena + "m_UsedCountLb \"4/5\"", back);
                // the arena's Rankings button opens the rankings on the arena tab: the ladder, the player 9th
                Assert.Contains(server.GetRequestLog(), r => r == "6/18 10001,4");
                const string Ranks = "UICamera/_uiLayerC/RankPanel(Clone)/rankParentObj/rankItem(Clone)/";
                int ninth = back.IndexOf(Ranks + "numberTxt \"9\"", StringComparison.Ordinal);
                int player = back.IndexOf(Ranks + "nameTxt \"Player\"", StringComparison.Ordinal);
                Assert.True(ninth > 0 && player > ninth && player < back.IndexOf(Ranks + "numberTxt \"10\"", StringComparison.Ordinal), back);
                // out of the arena, the money bar holds the fight's diamonds (FightEnd_SCB's total)
                Assert.Contains("PlayerMoneyInfo(Clone)/m_TicketTxt \"" + server.Player.GetInt("Diamond") + "\"",
                    screen.Substring(screen.LastIndexOf("\nUICamera\n", StringComparison.Ordinal)));
                // the day's rank reward mail (TimeManager.PVPMailTime's request) follows the new rank
                SendAsTheClient(server, Client2ServerList.GetInst().C2S_MAIL_PVP, new ArrayList { 10001 });
                Assert.Contains(server.Player.m_Mails, m => m.m_iType == SocialHandlers.PVP_REWARD_MAIL && m.m_sText == "9");
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TheArenaRefusesALowLevelAndAFightWithNoAttemptLeft()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = Run(server, "Level\t1\n", OpenArena + "screen\n");
                Assert.Contains("m_MsgTxt \"Your level is too low for the arena.\"", screen);
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("20/1 ", StringComparison.Ordinal));
            }
            finally
            {
                server.Stop();
            }
            server = new GameServerHost();
            try
            {
                // every attempt spent: a fight is refused, and new attempts are bought (the first buy)
                string screen = Run(server, "PvpUsedCount\t5\n", OpenArena + "tap m_EnemyItems_0/m_FightBtn\nwait 1\nscreen\n"
                    + "tap m_ConfirmBtn\nwait 1\ntap m_UsedCountBtn\nwait 2\nscreen\n");
                Assert.Contains("m_MsgTxt \"No attempts left. Buy more attempts.\"", screen);
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("20/4 ", StringComparison.Ordinal));
                Assert.Equal(0, server.Player.GetInt("PvpUsedCount"));
                Assert.Equal(1, server.Player.GetInt("PvpBuyCount"));
                Assert.Contains(Arena + "m_UsedCountLb \"5/5\"", screen);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
