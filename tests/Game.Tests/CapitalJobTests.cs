using System;
using GameServer;
using Player;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// J32 and J33 from the program's start: the capital war (battle type 2) and the gold stage (battle type 3),
    /// each listed, fought through the lineup panel to its end (C2S_BATTLE_BEGIN, C2S_BATTLE_RESULT), swept
    /// (C2S_BATTLE_SWEEP) and refused where the code refuses.
    /// </summary>
    [Collection("Engine")]
    public class CapitalJobTests
    {
        // the three heroes of the lineup panel's roster, then its fight button
        private const string Lineup = "tap HeroChoicePanel(Clone)/Content/_goItemPrefab(Clone)#1\nwait 1\n"
            + "tap HeroChoicePanel(Clone)/Content/_goItemPrefab(Clone)#2\nwait 1\n"
            + "tap HeroChoicePanel(Clone)/Content/_goItemPrefab(Clone)#3\nwait 1\ntap HeroChoicePanel(Clone)/WarBtn\nwait 1\n";

        private const string Panel = "UICamera/_uiLayerB/CapitalWarPanel(Clone)/";

        // each screen ends with the last root kept across scenes
        private const string ScreenEnd = "\nMainThreadService\n";

        [Fact]
        public void TheCapitalWarAttacksOneCapitalThroughTheLineupAndSweepsAnotherUntilNoAttemptIsLeft()
        {
            GameServerHost server = new GameServerHost();
            server.Start(new GamePlayer().AssetsPath);
            try
            {
                string screen = PlayerRun.Run(null, PlayerRun.NewSaveFolder(),
                    PlayerRun.Login + "tap m_HeroBtns_5\nwait 1\ntap SelectLogoBtn/BtnCons_0\nwait 2\nscreen\n"
                    + "tap m_ItemCon/m_CapitalItem(Clone)/m_BgImg#3\nwait 1\nscreen\n"
                    + "tap CapitalWarPanel(Clone)/m_WarBtn\nwait 2\ntap BattlePanel(Clone)/m_WarBtn\nwait 2\n" + Lineup
                    + "wait 30\nscreen\ntap m_BtnCon/m_WarBtn\nwait 5\nscreen\n"
                    + "tap m_ItemCon/m_CapitalItem(Clone)/m_BgImg#1\nwait 1\ntap CapitalWarPanel(Clone)/m_SweepBtn\nwait 3\nscreen\n"
                    + "tap CapitalWarPanel(Clone)/m_WarBtn\nwait 1\nscreen\nquit\n");
                string[] screens = screen.Split(ScreenEnd);
                // the capitals of the zones held, the highest chosen with its two output passes and the day's attempts
                Assert.Contains(Panel + "m_ItemCon/m_CapitalItem(Clone)/m_CapitalName \"Region 1\"", screens[0]);
                Assert.Contains(Panel + "m_ItemCon/m_CapitalItem(Clone)/m_CapitalName \"Region 2\"", screens[0]);
                Assert.Contains(Panel + "m_ClickItem1Des \"Mine Raid\"", screens[0]);
                Assert.Contains(Panel + "m_ClickItem2Des \"Armory Raid\"", screens[0]);
                Assert.Contains(Panel + "m_CountValue \"2/2\"", screens[0]);
                // a capital not held takes no selection
                Assert.Contains("MsgBoxPanel/m_MsgTxt \"This is not open yet.\"", screens[1]);
                // Mine Raid fought through the lineup to its end: its result applied on both sides
                Assert.Contains("m_ExpValueTxt \"EXP: +14\"", screens[2]);
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("11/3 10001,2000,2001,2"));
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("11/1 10001,2000,2001,3,2,0,"));
                Assert.Equal(1, server.Player.m_Capitals.Find(c => c[1] == 2001)[3]);
                Assert.Contains(Panel + "m_CountValue \"1/2\"", screens[3]);
                // Granary Raid, won before, swept with a ticket: no attempt is left, and the next attack is refused
                Assert.Contains(Panel + "m_ClickItem1Des \"Granary Raid\"", screens[4]);
                Assert.Contains("m_SweepResultItem(Clone)/m_WarNameL \"Run 1\"", screens[4]);
                Assert.Contains(Panel + "m_CountValue \"0/2\"", screens[4]);
                Assert.Equal(2, server.Player.GetInt("CapitalCount"));
                Assert.Equal(2, server.Player.GetItem(901001).m_iCount);
                Assert.Contains("MsgBoxPanel/m_MsgTxt \"This cannot be claimed now.\"", screens[5]);
                Assert.Single(server.GetRequestLog().FindAll(r => r.StartsWith("11/3 ")));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TheGoldStageOpensFromTheOfficerAndTheMapSweepsOneStageAndFightsAnotherThroughTheLineup()
        {
            GameServerHost server = new GameServerHost();
            server.Start(new GamePlayer().AssetsPath);
            try
            {
                string screen = PlayerRun.Run(null, PlayerRun.NewSaveFolder(),
                    PlayerRun.Login + "tap m_HeroBtns_5\nwait 1\ntap SelectLogoBtn/BtnCons_2\nwait 2\nscreen\n"
                    + "tap BattleNewPanel(Clone)/m_SweepBtn\nwait 3\nscreen\n"
                    + "tap _MimicBtn\nwait 2\ntap m_TypeBtns_1\nwait 2\nscreen\ntap m_TypeBtns_2\nwait 2\nscreen\n"
                    + "tap BattleNewPanel(Clone)/m_WarBtn\nwait 2\n" + Lineup + "tap MsgBoxPanel/m_ConfirmBtn\nwait 30\nscreen\nquit\n");
                string[] screens = screen.Split(ScreenEnd);
                const string panel = "UICamera/_uiLayerB/BattleNewPanel(Clone)/";
                // the officer's entry: the simple stage, won before, with the attempts of VIP level 0
                Assert.Contains(panel + "m_NameTxt \"Gold Mine\"", screens[0]);
                Assert.Contains(panel + "m_CountTxt \"2/2\"", screens[0]);
                Assert.Contains(panel + "m_ParentObj/m_BagItem(Clone)/nameLb \"Iron Ore\"", screens[0]);
                // swept with a ticket: one attempt of the stage taken
                Assert.Contains("m_SweepResultItem(Clone)/m_WarNameL \"Run 1\"", screens[1]);
                Assert.Contains(panel + "m_CountTxt \"1/2\"", screens[1]);
                Assert.Equal(1, server.Player.m_ZoneWars.Find(m => m[0] == 1001)[2]);
                Assert.Equal(2, server.Player.GetItem(901001).m_iCount);
                // the map's entry: the stage types; the elite one has no stage open, the luxury one has the Gold Vault
                Assert.Contains("MainBattleNewPanel(Clone)/m_TypeBtns_2/Text \"Luxury\"", screens[2]);
                Assert.Contains("MsgBoxPanel/m_MsgTxt \"This battlefield is not open to you yet.\"", screens[2]);
                Assert.Contains(panel + "m_NameTxt \"Gold Vault\"", screens[3]);
                // the Gold Vault fought through the lineup to its end as battle type 3
                Assert.Contains("m_ExpValueTxt \"EXP: +18\"", screens[4]);
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("11/3 10001,3000,3001,3"));
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("11/1 10001,3000,3001,3,3,0,"));
                int[] vault = server.Player.m_ZoneWars.Find(m => m[0] == 3001);
                Assert.True(vault[1] > 0);
                Assert.Equal(1, vault[2]);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
