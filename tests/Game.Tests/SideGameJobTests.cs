using System;
using System.Linq;
using GameServer;
using Player;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// J31, the zone side-games, from the program's start: the research of a famous officer (YanFa), the trade
    /// (ZhiLi) and the levy (ZhengShou) of zone 1001, which the seed opens; the other zones' data keeps them closed.
    /// </summary>
    [Collection("Engine")]
    public class SideGameJobTests
    {
        private const string Tile = "UICamera/_uiLayerB/PRE_ChapterPanel(Clone)/_goMainCon/_goItemParent/_goItemPrefab(Clone)/";
        private const string Zone = "UICamera/_uiLayerB/PassInfoPanel(Clone)/";
        private const string Msg = "MsgBoxPanel/m_MsgTxt ";

        // from the main screen to the world map (a screen of it) and the first zone's panel
        private const string ToZone = PlayerRun.Login + "tap _WarBtn\nwait 2\nscreen\ntap _goItemPrefab(Clone)#1\nwait 2\n";

        // from a zone's panel back to the world map
        private const string ToMap = "tap PassInfoPanel(Clone)/m_BackBtn\nwait 2\n";

        // the player's run on the shipped data and seed, cut into its screens
        private static string[] Run(GameServerHost server, string input)
        {
            server.Start(new GamePlayer().AssetsPath);
            string output = PlayerRun.Run(null, PlayerRun.NewSaveFolder(), input + "quit\n");
            return output.Split(new[] { "MainThreadService" }, StringSplitOptions.None);
        }

        private static int Lines(string screen, string line)
        {
            return screen.Split('\n').Count(l => l.TrimEnd('\r') == line);
        }

        [Fact]
        public void TheResearchTakesItsMaterialsAndGivesTheOfficerOnce()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string[] screens = Run(server, ToZone + "tap PassInfoPanel(Clone)/m_YanFaBtn\nwait 2\nscreen\n"
                    + "tap YanFaPanel(Clone)/m_OKBtn\nwait 2\nscreen\ntap MsgBoxPanel/m_ConfirmBtn\nwait 1\n"
                    + ToMap + "tap _goItemPrefab(Clone)/m_YanFaBtn#1\nwait 1\nscreen\n");
                // only zone 1001 of the fifteen on the map has side-games in the data
                Assert.Equal(1, Lines(screens[0], Tile + "m_YanFaBtn"));
                Assert.Equal(1, Lines(screens[0], Tile + "m_ZhiLiBtn"));
                Assert.Equal(1, Lines(screens[0], Tile + "m_ZhengShouBtn"));
                // the panel: the officer, the two materials held against those needed, the time left
                string panel = "UICamera/_uiLayerC/YanFaPanel(Clone)/";
                Assert.Contains(panel + "m_HeroItem/nameLb \"Ma Qiao's Papers\"", screens[1]);
                Assert.Contains(panel + "m_MingShiItems_0/m_NumLb \"<color=#00FF00>5000/3000</color>\"", screens[1]);
                Assert.Contains(panel + "m_MingShiItems_1/m_NumLb \"<color=#00FF00>10/5</color>\"", screens[1]);
                Assert.Contains(panel + "m_TimeLb \"23:59:", screens[1]);
                // researched: the materials taken, the officer's papers given, the zone's button marked done
                Assert.Contains(server.GetRequestLog(), r => r == "11/6 10001,1001");
                Assert.Contains(Msg + "\"Research done: Ma Qiao joins you!\"", screens[2]);
                Assert.Contains(Zone + "m_YanFaState", screens[2]);
                Assert.Equal(2000, server.Player.GetInt("Coin"));
                Assert.Equal(5, server.Player.GetItem(800001).m_iCount);
                Assert.Equal(1, server.Player.GetItem(901005).m_iCount);
                // the map's tile says so, and a second try is refused with its message
                Assert.Contains(Tile + "m_YanFaTips \"Researched\"", screens[3]);
                Assert.Contains(Msg + "\"The famous officer of this zone has already been researched.\"", screens[3]);
                Assert.Equal(1, server.GetRequestLog().Count(r => r.StartsWith("11/6 ")));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TheTradeCollectsItsIncomeOpensASlotAndTakesAnotherOfficer()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string[] screens = Run(server, ToZone + "tap PassInfoPanel(Clone)/m_ZhiLiBtn\nwait 2\nscreen\n"
                    + "tap ZhiLiPanel(Clone)/m_OKBtn\nwait 2\nscreen\ntap PRE_GameAwardPanel(Clone)/m_ConfirmBtn\nwait 1\n"
                    + "tap ZhiLiPanel(Clone)/m_HeroLock_2\nwait 1\nscreen\ntap MsgBoxPanel/m_ConfirmBtn\nwait 1\n"
                    + "tap ZhiLiPanel(Clone)/m_HeroLock_1\nwait 1\ntap MsgBoxPanel/m_ConfirmBtn\nwait 2\n"
                    + "tap m_ChoiceItem/ChoiceBtn#2\nwait 2\nscreen\n");
                string panel = "UICamera/_uiLayerC/ZhiLiPanel(Clone)/";
                // the seed's officer (politics 50) has traded two hours: 100 coin waiting
                Assert.Contains(panel + "m_ChoiceHeros_0/Name \"Zhao Lin\"", screens[1]);
                Assert.Contains(panel + "m_NumLb1 \"Income per hour: 50\"", screens[1]);
                Assert.Contains(panel + "m_NumLb2 \"100\"", screens[1]);
                Assert.Contains(panel + "m_OKLb \"Collect\"", screens[1]);
                Assert.Contains(panel + "m_Cost1 \"Open for\\n50 diamonds\"", screens[1]);
                // collected
                Assert.Contains("PRE_GameAwardPanel(Clone)/m_AwardCon/m_AwardItem(Clone)/m_HaveNum \"100\"", screens[2]);
                Assert.Contains(panel + "m_NumLb2 \"0\"", screens[2]);
                Assert.Contains(panel + "m_OKLb \"Trading\"", screens[2]);
                // the third slot before the second is refused
                Assert.Contains(Msg + "\"Open the trading slots before this one first.\"", screens[3]);
                // the second slot opened for 50 diamonds takes Wei Tong: twice the income
                Assert.Contains(panel + "m_ChoiceHeros_1/Name \"Wei Tong\"", screens[4]);
                Assert.DoesNotContain(panel + "m_HeroLock_1", screens[4]);
                Assert.Contains(panel + "m_NumLb1 \"Income per hour: 100\"", screens[4]);
                Assert.Equal(5100, server.Player.GetInt("Coin"));
                Assert.Equal(50, server.Player.GetInt("Diamond"));
                Assert.Equal(new[] { 1001, 1002, 0 }, server.Player.m_SideGames.m_ZhiLi[0].m_Heroes);
                Assert.Equal(2, server.Player.m_SideGames.m_ZhiLi[0].m_iSlots);
                Assert.Equal(1, server.GetRequestLog().Count(r => r.StartsWith("11/8 ")));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TheLevyTakesACardRefreshesFreeThenForDiamondsAndStopsAtItsLimit()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string[] screens = Run(server, ToZone + "tap PassInfoPanel(Clone)/m_ZhengShouBtn\nwait 2\nscreen\n"
                    + "tap m_ZhengShouItems_0/m_Img\nwait 2\nscreen\ntap ZhengShouPanel(Clone)/m_OKBtn\nwait 2\nscreen\n"
                    + "tap ZhengShouPanel(Clone)/m_OKBtn\nwait 2\nscreen\ntap m_ZhengShouItems_1/m_Img\nwait 2\n"
                    + ToMap + "tap _goItemPrefab(Clone)/m_ZhengShouBtn#1\nwait 1\nscreen\n");
                string panel = "UICamera/_uiLayerC/ZhengShouPanel(Clone)/";
                // three cards from the zone's pool: 800 coin, 500 food, 10 diamonds; two levies, one free refresh
                Assert.Contains(panel + "m_ZhengShouItems_0/m_NumLb \"x800\"", screens[1]);
                Assert.Contains(panel + "m_ZhengShouItems_1/m_NumLb \"x500\"", screens[1]);
                Assert.Contains(panel + "m_ZhengShouItems_2/m_NumLb \"x10\"", screens[1]);
                Assert.Contains(panel + "m_UsedCountLb \"Levies left: 2/2\"", screens[1]);
                Assert.Contains(panel + "m_RefreshCountLb \"Free refreshes: 1\"", screens[1]);
                // the first card levied (800 coin) gives way to the pool's next (1500 coin)
                Assert.Contains(panel + "m_ZhengShouItems_0/m_NumLb \"x1500\"", screens[2]);
                Assert.Contains(panel + "m_UsedCountLb \"Levies left: 1/2\"", screens[2]);
                // the free refresh starts the hour's cooldown, and the next costs 10 diamonds, then 20
                Assert.Contains(panel + "m_TimeLb \"Free refreshes: 1 in 00:59:", screens[3]);
                Assert.Contains(panel + "m_ResNumLb \"10\"", screens[3]);
                Assert.Contains(panel + "m_ResNumLb \"20\"", screens[4]);
                Assert.Contains(server.GetRequestLog(), r => r == "11/10 10001,1001,1");
                Assert.Contains(server.GetRequestLog(), r => r == "11/10 10001,1001,2");
                // the second levy (the paid refresh's 800 coin) reaches the limit: the zone's levy is closed
                Assert.DoesNotContain(panel, screens[5]);
                Assert.Contains(Msg + "\"No levies are left in this zone today.\"", screens[5]);
                Assert.Equal(5000 + 800 + 800, server.Player.GetInt("Coin"));
                Assert.Equal(1000, server.Player.GetInt("Food"));
                Assert.Equal(90, server.Player.GetInt("Diamond"));
                Assert.Equal(2, server.Player.m_SideGames.m_ZhengShou[0].m_iUsed);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
