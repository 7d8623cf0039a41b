using System;
using GameServer;
using Player;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// J35, the trial tower, and J34, the eight-figure campaign, from the program's start: the panel, its enemies, a
    /// battle through the lineup panel fought to its end, what the server makes of its result, the chests, the resets
    /// and the tower's sweep.
    /// </summary>
    [Collection("Engine")]
    public class CampaignJobTests
    {
        private const string Tower = "BattleTowerPanel/";
        private const string MsgBox = "ApplicationEntry/UICamera/TipsManager(Clone)/MsgBoxPanel/";

        // the officer menu's "Trial tower" (SelectLogoBtn 1006/1)
        private const string OpenTower = PlayerRun.Login + "tap m_HeroBtns_5\nwait 1\ntap BtnCons_1\nwait 2\n";

        [Fact]
        public void ATowerFloorIsFoughtItsChestClaimedAndTheTowerResetAndSwept()
        {
            GameServerHost server = new GameServerHost();
            server.Start(new GamePlayer().AssetsPath);
            try
            {
                // floor 1 (Wheelwar_Common): one enemy, nothing to sweep yet; the lineup lists the front-line heroes; the
                // relay is fought to its end in the tower's scene and its result (C2S_TOWER_COMPLETE) clears the floor
                // the back button first: the main screen, then the officer menu's tower again
                string fight = PlayerRun.Run(null, PlayerRun.NewSaveFolder(), OpenTower + "tap " + Tower + "m_PanelCon/m_BackBtn\nwait 1\n"
                    + "screen\ntap BtnCons_1\nwait 2\ntap " + Tower + "m_PanelCon/m_SweepBtn\n"
                    + "wait 1\nscreen\ntap MsgBoxPanel/m_ConfirmBtn\nwait 1\ntap " + Tower + "m_PanelCon/m_WarBtn\nwait 2\ntap _goItemPrefab(Clone)#1\nwait 1\n"
                    + "tap HeroChoicePanel(Clone)/WarBtn\nwait 40\nscreen\nquit\n");
                Assert.DoesNotContain(Tower, fight.Split("MainThreadService")[0]);
                Assert.Contains("MainScenePanel", fight.Split("MainThreadService")[0]);
                Assert.Contains(Tower + "m_HeroItemCon_0/Name \"Lu Feng\"", fight);
                Assert.Contains(Tower + "m_BagItemCon_0/num \"2\"", fight);
                // nothing cleared yet: no sweep
                Assert.Contains(MsgBox + "m_MsgTxt \"Win this stage once before you sweep it.\"", fight);
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("23/5 "));
                Assert.Contains("FTGSceneUI(Clone)/TowerCompletePanel/m_TowerSuccessAni", fight);
                Assert.Contains("FTGSceneUI(Clone)/TowerCompletePanel/m_BtnCon/m_WarBtn", fight);
                Assert.Contains(server.GetRequestLog(), r => r == "23/4 10001,1");
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("23/1 10001,1,0,0,1001,"));
                Assert.Equal(1, server.Player.GetInt("TowerMax"));

                // next time the panel shows floor 2 and floor 1's chest: claimed (its Award_Common row), then the
                // tower reset (one a day at VIP 0) and swept back up to floor 1 for its TowerCost; a second reset
                // is refused
                string after = PlayerRun.Run(null, PlayerRun.NewSaveFolder(), OpenTower + "screen\n"
                    + "tap " + Tower + "m_PanelCon/m_AwardBtn\nwait 2\ntap PRE_GameAwardPanel(Clone)/m_ConfirmBtn\nwait 1\n"
                    + "tap " + Tower + "m_PanelCon/m_ResetBtn\nwait 1\ntap MsgBoxPanel/m_ConfirmBtn\nwait 2\n"
                    + "tap " + Tower + "m_PanelCon/m_SweepBtn\nwait 1\nscreen\ntap MsgBoxPanel/m_ConfirmBtn\nwait 2\n"
                    + "tap PRE_GameAwardPanel(Clone)/m_ConfirmBtn\nwait 1\ntap " + Tower + "m_PanelCon/m_ResetBtn\nwait 1\nscreen\n"
                    + "tap MsgBoxPanel/m_ConfirmBtn\nwait 1\ntap " + Tower + "m_PanelCon/m_WarBtn\nwait 2\ntap _goItemPrefab(Clone)#1\nwait 1\n"
                    + "tap HeroChoicePanel(Clone)/WarBtn\nwait 4\ntap SystemButton\nwait 1\nscreen\ntap exitGame\nwait 6\nscreen\nquit\n");
                Assert.Contains(Tower + "m_HeroItemCon_1/Name \"Ma Qiao\"", after);
                Assert.Contains(Tower + "m_TowerItemCon_0/m_BoxSign/m_BoxBtn/PRE_Zhiyin_Baoxiang(Clone)", after);
                Assert.Contains(MsgBox + "m_MsgTxt \"Sweep up to floor 1 for 10 diamonds?\"", after);
                Assert.Contains(MsgBox + "m_MsgTxt \"No tower resets left today.\"", after);
                Assert.Contains(server.GetRequestLog(), r => r == "23/2 10001,2");
                Assert.Equal(5500, server.Player.GetInt("Coin"));
                Assert.Equal(12, server.Player.GetItem(800001).m_iCount);
                Assert.Equal(1, server.Player.GetInt("TowerCount"));
                // the sweep's 10 diamonds are taken; back on the main screen the day's sign-in is made by itself
                // (AnnouncementCDPanel.ShowPanel -> DailySignPanel.AutoSign) and gives its 10 (Sign_Common)
                Assert.Contains(server.GetRequestLog(), r => r == "6/5 10001,0");
                Assert.Equal(100, server.Player.GetInt("Diamond"));
                Assert.Equal("1:1", server.Player.GetString("TowerFloors"));
                Assert.Single(server.GetRequestLog().FindAll(r => r == "23/3 10001"));
                // floor 2 begun; the battle's pause menu (Pause.prefab) opens, and its exit leaves for the main screen
                Assert.Contains(server.GetRequestLog(), r => r == "23/4 10001,2");
                Assert.Contains("_CanvasB/Pause(Clone)/exitGame/m_Text3 \"Quit battle\"", after);
                Assert.Contains("_CanvasB/Pause(Clone)/backvoice [on]", after);
                string[] screens = after.Split("MainThreadService");
                Assert.DoesNotContain("MainController", screens[screens.Length - 2]);
                Assert.Contains("MainScenePanel", screens[screens.Length - 2]);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ATowerFloorWithSeveralEnemiesIsFoughtOnePairingAfterAnotherAndWonWhenTheLastFalls()
        {
            // floor 1 cleared and its chest claimed: floor 2 (Wheelwar_Common: enemies 1004 and 1005), fought by one hero
            string copy = PlayerRun.CopyAssets(null);
            string seed = System.IO.Path.Combine(copy, "player.txt");
            System.IO.File.WriteAllText(seed, System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "player.txt"))
                + "\nTowerFloors\t1:2\nTowerMax\t1\n");
            GameServerHost server = new GameServerHost();
            server.Start(copy, seed);
            try
            {
                string fight = PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), OpenTower + "tap " + Tower + "m_PanelCon/m_WarBtn\nwait 2\n"
                    + "tap _goItemPrefab(Clone)#1\nwait 1\ntap HeroChoicePanel(Clone)/WarBtn\nwait 40\nscreen\n"
                    + "tap TowerCompletePanel/m_BtnCon/m_WarBtn\nwait 40\nscreen\nquit\n");
                string[] screens = fight.Split("MainThreadService");
                Assert.DoesNotContain("Exception", fight);
                // the first enemy falls: a round won (status 1), the floor goes on
                Assert.Contains("FTGSceneUI(Clone)/TowerCompletePanel/m_HeroSuccessAni", screens[0]);
                Assert.DoesNotContain("FTGSceneUI(Clone)/TowerCompletePanel/m_TowerSuccessAni", screens[0]);
                // its button brings the next enemy against the hero; the last enemy falls: the floor won (status 0)
                Assert.Contains("FTGSceneUI(Clone)/TowerCompletePanel/m_TowerSuccessAni", screens[1]);
                Assert.Equal(2, server.GetRequestLog().FindAll(r => r.StartsWith("23/1 ")).Count);
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("23/1 10001,2,1,0,1001,") && r.EndsWith(",1004,0,0,0"));
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("23/1 10001,2,0,0,1001,") && r.EndsWith(",1005,0,0,0"));
                Assert.Equal(2, server.Player.GetInt("TowerMax"));
                Assert.Equal(string.Empty, server.Player.GetString("TowerRobots"));
            }
            finally
            {
                server.Stop();
            }
        }

        private const string Figure = "UICamera/_uiLayerB/EightFigurePanel(Clone)/";

        [Fact]
        public void AnEightFigureStageIsFoughtItsChestOpensTheNextAndOneResetIsAllowed()
        {
            GameServerHost server = new GameServerHost();
            server.Start(new GamePlayer().AssetsPath);
            try
            {
                // the map's far campaign: stage 1 of EightFigure_Common (its robot, PVPRobot_Common 4), fought with the
                // two heroes of the campaign's level (InitValues_Common EIGHT_HERO_LV_LIMIT) to its end; back on the
                // panel its chest is claimed, which opens stage 2; one reset a day (VIPLevel_Common.EfReset), then none
                string screen = PlayerRun.Run(null, PlayerRun.NewSaveFolder(), PlayerRun.Login
                    + "tap _WarBtn\nwait 2\ntap _FarCampaignBtn\nwait 2\ntap m_FarPassItem(Clone)/m_ShowBtn#1\nwait 1\n"
                    + "tap EightFigurePanel(Clone)/m_RuleBtn\nwait 1\nscreen\ntap m_DesCon/m_DesCloseBtn\nwait 1\n"
                    + "tap m_GroupCon/m_WarBtn\nwait 2\nscreen\ntap _goItemPrefab(Clone)#1\nwait 1\ntap _goItemPrefab(Clone)#2\nwait 1\n"
                    + "tap HeroChoicePanel(Clone)/WarBtn\nwait 30\nscreen\ntap m_BtnCon/m_WarBtn\nwait 4\n"
                    + "tap m_AwardBox(Clone)/m_GetBtn#1\nwait 2\nscreen\ntap PRE_GameAwardPanel(Clone)/m_ConfirmBtn\nwait 3\n"
                    + "tap m_FarPassItem(Clone)/m_ShowBtn#2\nwait 1\nscreen\ntap m_GroupCon/m_GroupCloseBtn\nwait 1\n"
                    + "tap EightFigurePanel(Clone)/m_ResetBtn\nwait 1\ntap MsgBoxPanel/m_ConfirmBtn\nwait 2\n"
                    + "tap EightFigurePanel(Clone)/m_ResetBtn\nwait 1\nscreen\nquit\n");
                string[] screens = screen.Split("MainThreadService\n");
                Assert.Contains(Figure + "m_GroupCon/m_ArmyNameTxt \"Lone Scout\"", screens[0]);
                Assert.Contains(Figure + "m_GroupCon/m_ArmyNumTxt \"(1/4)\"", screens[0]);
                Assert.Contains(Figure + "ItemPos_0/m_ChoiceItem(Clone)/Name \"Han Shu\"", screens[0]);
                // the rules: the HP strength has its own line, beside the attack strength's
                Assert.Contains(Figure + "m_DesCon/m_Text5 \"HP strength starts at 0. Each cleared stage raises the HP of the next stage's enemy officers.\"", screens[0]);
                Assert.Contains("_goItemPrefab(Clone)/ChoiceLimitLv \"Level too low for the campaign\"", screens[1]);
                Assert.Contains("BattleCompletePanel(Clone)/m_CompleteCon/m_WinCon/MissionWin", screens[2]);
                // the settle (22,1), raw past its "IIII", opens the stage's chest
                Assert.Contains(server.GetRequestLog(), r => r == "22/5 10001,1");
                Assert.Contains(server.GetRequestLog(), r => r == "22/1 10001,1,3,0");
                Assert.Contains("PRE_GameAwardPanel(Clone)/m_AwardCon/m_AwardItem(Clone)/m_HaveNum \"20\"", screens[3]);
                Assert.Equal(20, server.Player.GetInt("EightFigure"));
                Assert.Equal(5500, server.Player.GetInt("Coin"));
                Assert.Contains(Figure + "m_GroupCon/m_ArmyNameTxt \"Red Banner\"", screens[4]);
                Assert.Contains(Figure + "m_GroupCon/m_ArmyNumTxt \"(2/4)\"", screens[4]);
                Assert.Contains(Figure + "m_ResetCountTxt \"Resets left today: 0\"", screens[5]);
                Assert.Contains(MsgBox + "m_MsgTxt \"No resets left today.\"", screens[5]);
                Assert.Single(server.GetRequestLog().FindAll(r => r == "22/3 10001"));
                Assert.Equal(1, server.Player.GetInt("EbfCp"));
                Assert.Equal(1, server.Player.GetInt("EbfCount"));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
