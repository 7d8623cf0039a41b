using GameServer;
using Player;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// J30, the main-line chapters, from the program's start: the world map, a zone's stages, a stage's panel,
    /// the battle start (C2S_BATTLE_BEGIN), the fight, its result (C2S_BATTLE_RESULT) and the way back.
    /// </summary>
    [Collection("Engine")]
    public class BattleJobTests
    {
        // from the main screen to the first zone's stages, and to its first stage's panel
        private const string ToZone = PlayerRun.Login + "tap _WarBtn\nwait 2\ntap _goItemPrefab(Clone)#1\nwait 2\n";
        private const string ToFirstStage = ToZone + "tap m_PassItem(Clone)#1\nwait 2\n";

        // from a stage's panel: Fight opens the lineup panel, the first three heroes of the roster are tapped in
        // and the lineup fights; the battle is fought by itself and its result's button leaves it
        private const string FightWithThree = "tap BattlePanel(Clone)/m_WarBtn\nwait 2\n"
            + "tap Content/_goItemPrefab(Clone)#1\nwait 1\ntap Content/_goItemPrefab(Clone)#2\nwait 1\ntap Content/_goItemPrefab(Clone)#3\nwait 1\n"
            + "tap HeroChoicePanel(Clone)/WarBtn\nwait 30\ntap m_BtnCon/m_WarBtn\nwait 4\n";

        [Fact]
        public void TheLineupPickedByTapsWinsTheFirstStageAndItsResultOpensTheNextStage()
        {
            GameServerHost server = new GameServerHost();
            server.Start(new GamePlayer().AssetsPath);
            try
            {
                int exp = server.Player.GetInt("Exp");
                // the login's announcement closed: the automatic sign-in signs today in its panel, whose back button
                // returns to the stage; then Fight with an empty lineup first (the code's message), then three heroes
                // tapped in from the roster
                string screen = PlayerRun.Run(null, PlayerRun.NewSaveFolder(), ToFirstStage
                    + "tap AnnouncementCDPanel(Clone)/m_CloseBtn\nwait 2\ntap ActivityPanel(Clone)/m_BackBtn\nwait 1\n"
                    + "tap m_HelpBtn\nwait 1\nscreen\ntap BattleHelpPanel\nwait 1\n"
                    + "tap BattlePanel(Clone)/m_WarBtn\nwait 2\ntap HeroChoicePanel(Clone)/WarBtn\nwait 1\nscreen\n"
                    + "tap m_ConfirmBtn\nwait 1\ntap Content/_goItemPrefab(Clone)#1\nwait 1\ntap Content/_goItemPrefab(Clone)#2\nwait 1\n"
                    + "tap Content/_goItemPrefab(Clone)#3\nwait 1\nscreen\ntap HeroChoicePanel(Clone)/WarBtn\nwait 2\ntap AutoButton\nwait 1\nscreen\nwait 21\nscreen\n"
                    + "tap m_BtnCon/m_WarBtn\nwait 4\nscreen\n"
                    + "tap m_PassItem(Clone)#2\nwait 2\ntap BattlePanel(Clone)/m_WarBtn\nwait 2\ntap HeroChoicePanel(Clone)/WarBtn\nwait 4\nscreen\nquit\n");
                // the stage's help (City_Common HardInfoId, HardInfo_Client): the enemy's hard heroes, the heroes it
                // recommends and why, a mask over the one not owned; a tap closes it
                string help = "BattlePanel(Clone)/BattleHelpPanel/";
                Assert.Contains(help + "m_HardHeroPos/m_HeroInfoItem(Clone)/m_Name \"Ma Qiao\"", screen);
                Assert.Contains(help + "RecomList/m_HeroInfoItem(Clone)/m_RecInfo \"Strikes from the back row\"", screen);
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "RecomList/m_HeroInfoItem\\(Clone\\)/m_Mask"));
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "BattlePanel\\(Clone\\)/BattleHelpPanel\n"));
                // stages 101 and 102 have no attempt limit (City_Common LimitCount -1): no button sells attempts
                Assert.DoesNotContain("BattlePanel(Clone)/m_AddBtn", screen);
                // the lineup panel lists the player's heroes; an empty lineup is refused in plain words
                Assert.Contains("HeroChoicePanel(Clone)/Content/_goItemPrefab(Clone)/Name \"Wei Tong\"", screen);
                Assert.Contains("m_MsgTxt \"Put at least one hero in the first four places of the lineup to fight.\"", screen);
                Assert.Contains("HeroChoicePanel(Clone)/Pos_2/ChoiceItem(Clone)/Name \"Han Shu\"", screen);
                // the battle began (stamina taken), was fought by itself and won: the result panel and C2S_BATTLE_RESULT
                Assert.Equal(48, server.Player.GetInt("Strength"));
                Assert.Contains("BattleCompletePanel(Clone)/m_CompleteCon/m_WinCon/m_RoleInfoCon/m_ExpValueTxt \"EXP: +10\"", screen);
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("11/1 10001,1001,101,3,0,0,1001,1002,1003,0,0"));
                Assert.Equal(3, server.Player.m_Chapters.Find(c => c.m_iChapter == 101).m_iStar);
                Assert.Contains(server.Player.m_Chapters, c => c.m_iChapter == 102);
                Assert.Equal(exp + 10, server.Player.GetInt("Exp"));
                // the result's button leaves the battle for the main screen, which reopens the zone's stages, with no
                // sign-in panel over them: today is signed (each screen ends with the root MainThreadService)
                string[] screens = screen.Split("MainThreadService");
                string back = screens[screens.Length - 3];
                Assert.DoesNotContain("MainController", back);
                Assert.Contains("PassInfoPanel(Clone)/m_ChapterNameTxt \"Chapter 1\"", back);
                Assert.DoesNotContain("ActivityPanel(Clone)", back);
                // the auto-fight button tapped once in the first battle turned auto-fight on, and the next battle starts
                // with it on
                Assert.Contains("NormalSceneUI(Clone)/AutoButton [on]", screens[screens.Length - 5]);
                Assert.Contains("NormalSceneUI(Clone)/AutoButton [on]", screens[screens.Length - 2]);
                // the seed's player is past the battle guide: no pointer on the auto-fight button, 4 s into the next battle
                // (a guide shows it after 3 s)
                Assert.DoesNotContain("AutoFightSpr/PRE_zhiyin", screen);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AnEliteStageFoughtByOneHeroIsLostAndTheDefeatPanelLeadsBackToTheMainScreen()
        {
            GameServerHost server = new GameServerHost();
            server.Start(new GamePlayer().AssetsPath);
            // stage 101 of the main line won: the seed's first elite stage opens behind it
            server.Player.m_Chapters.Find(c => c.m_iType == 0 && c.m_iChapter == 101).m_iStar = 3;
            try
            {
                // the elite tab's first stage, fought by Han Shu alone (tapped into the empty lineup): his ten soldiers
                // against the stage's two heroes' twenty, each of four times the attack and HP, are all killed in the
                // first exchange, whoever strikes first
                string screen = PlayerRun.Run(null, PlayerRun.NewSaveFolder(),
                    ToZone
                    + "tap m_SelectBtn_1\nwait 2\ntap m_PassItem(Clone)#1\nwait 2\nscreen\ntap BattlePanel(Clone)/m_WarBtn\nwait 2\n"
                    + "tap Content/_goItemPrefab(Clone)#3\nwait 1\n"
                    + "tap HeroChoicePanel(Clone)/WarBtn\nwait 25\nscreen\ntap m_FailCon/m_FailWarBtn\nwait 6\nscreen\nquit\n");
                Assert.Contains("BattlePanel(Clone)/m_PassNameL \"Border Post (Elite)\"", screen);
                // an elite stage has no sweep: PassBattlePanel.ShowStar hides m_SweepCon with its buttons
                Assert.DoesNotContain("m_OnceBtn", screen.Split("MainThreadService")[0]);
                Assert.DoesNotContain("m_DisSweepDes", screen.Split("MainThreadService")[0]);
                // the buff numbers of the fight (a hero's death buffs the one beside it) throw nothing
                Assert.DoesNotContain("[Exception]", PlayerRun.LastErrors);
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("11/3 10001,1001,101,1"));
                // the defeat panel: its report button labelled, no result sent and no star for the elite stage
                Assert.Contains("BattleCompletePanel(Clone)/m_CompleteCon/m_FailCon/m_FailWarInfoBtn \"Battle data\"", screen);
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("11/1 10001,1001,101,") && r.EndsWith(",1,0,0,0,1003,0,0"));
                Assert.Equal(0, server.Player.m_Chapters.Find(c => c.m_iType == 1 && c.m_iChapter == 101).m_iStar);
                // its button leaves the battle for the main screen
                string[] screens = screen.Split("MainThreadService");
                string back = screens[screens.Length - 2];
                Assert.DoesNotContain("MainController", back);
                Assert.Contains("MainScenePanel", back);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AStageWonWithThreeStarsIsSweptItsAttemptsBoughtBackAndItsZonesChestClaimed()
        {
            GameServerHost server = new GameServerHost();
            server.Start(new GamePlayer().AssetsPath);
            try
            {
                // stages 101, 102 and 103 won; 103 (three attempts) swept twice with the tickets, its attempts bought
                // back and swept by Sweep x10, then the zone's 3-star chest claimed; then the elite stage 101, its
                // attempts used up, has them bought back too (VIPLevel_Common ResetElite: one a day at VIP 0)
                server.Player.m_Chapters.Find(c => c.m_iType == 1 && c.m_iChapter == 101).m_iLimit = 3;
                string screen = PlayerRun.Run(null, PlayerRun.NewSaveFolder(),
                    ToFirstStage + FightWithThree + "tap m_PassItem(Clone)#2\nwait 2\ntap BattlePanel(Clone)/m_WarBtn\nwait 2\n"
                    + "tap HeroChoicePanel(Clone)/WarBtn\nwait 30\ntap m_BtnCon/m_WarBtn\nwait 4\n"
                    + "tap m_PassItem(Clone)#3\nwait 2\ntap BattlePanel(Clone)/m_WarBtn\nwait 2\ntap HeroChoicePanel(Clone)/WarBtn\nwait 40\n"
                    + "tap m_BtnCon/m_WarBtn\nwait 4\ntap m_PassItem(Clone)#3\nwait 2\ntap BattlePanel(Clone)/m_SweepCon/m_OnceBtn\nwait 3\nscreen\n"
                    + "tap ResultPanel(Clone)/m_BackBtn\nwait 2\ntap BattlePanel(Clone)/m_SweepCon/m_OnceBtn\nwait 3\ntap ResultPanel(Clone)/m_BackBtn\nwait 2\n"
                    + "tap BattlePanel(Clone)/m_AddBtn\nwait 1\nscreen\ntap m_ConfirmBtn\nwait 2\nscreen\n"
                    + "tap BattlePanel(Clone)/m_SweepCon/m_TenBtn\nwait 3\nscreen\ntap ResultPanel(Clone)/m_BackBtn\nwait 2\n"
                    + "tap BattlePanel(Clone)/m_BackBtn\nwait 2\ntap PassInfoPanel(Clone)/m_StarCon\nwait 1\ntap m_GetBtn1\nwait 2\nscreen\n"
                    + "tap AwardPanel(Clone)/m_CloseBtn\nwait 1\ntap m_SelectBtn_1\nwait 2\ntap m_PassItem(Clone)#1\nwait 2\n"
                    + "tap BattlePanel(Clone)/m_AddBtn\nwait 1\ntap m_ConfirmBtn\nwait 2\nscreen\nquit\n");
                ChapterState fort = server.Player.m_Chapters.Find(c => c.m_iType == 0 && c.m_iChapter == 103);
                Assert.Equal(3, fort.m_iStar);
                // a sweep: its row on the result panel, a ticket taken
                Assert.Contains("m_SweepResultItem(Clone)/m_WarNameL \"Sweep 1\"", screen);
                Assert.Contains("m_SweepResultItem(Clone)/m_ExpL \"15\"", screen);
                Assert.Contains("BattlePanel(Clone)/m_SweepTicketValue \"4\"", screen);
                // the attempts used up by the fight and two sweeps are bought back for Rebuy_Common's price
                Assert.Contains("m_MsgTxt \"Buy more attempts for 20 diamonds? Bought today: 0.\"", screen);
                Assert.Contains("BattlePanel(Clone)/m_PassNumValue \"3/3\"", screen);
                Assert.Equal(1, fort.m_iBuy);
                // Sweep x10 (InitValues_Common WIPE_VIP 0) sweeps the three attempts with the last three tickets
                Assert.Contains(server.GetRequestLog(), r => r == "11/2 10001,1001,103,3,0");
                Assert.Contains("m_SweepResultItem(Clone)/m_WarNameL \"Sweep 3\"", screen);
                Assert.Equal(0, server.Player.GetItem(901001).m_iCount);
                Assert.Equal(3, fort.m_iLimit);
                // the chest of 3 stars: claimed once, shown as claimed
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("11/5 10001,1001,0,3"));
                Assert.Equal("0:1001:3", server.Player.GetString("ZoneStars"));
                Assert.Contains("AwardPanel(Clone)/m_GetSign1", screen);
                // the elite stage's attempts bought back
                Assert.Contains(server.GetRequestLog(), r => r == "11/4 10001,1001,101,1");
                Assert.Contains("BattlePanel(Clone)/m_PassNameL \"Border Post (Elite)\"", screen);
                Assert.Equal(1, server.Player.m_Chapters.Find(c => c.m_iType == 1 && c.m_iChapter == 101).m_iBuy);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AStageNotYetOpenNamesTheStageToClearFirst()
        {
            GameServerHost server = new GameServerHost();
            server.Start(new GamePlayer().AssetsPath);
            try
            {
                string screen = PlayerRun.Run(null, PlayerRun.NewSaveFolder(),
                    ToZone + "tap m_PassItem(Clone)#2\nwait 1\nscreen\nquit\n");
                Assert.Contains("m_MsgTxt \"Clear Border Post first.\"", screen);
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("11/3 "));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
