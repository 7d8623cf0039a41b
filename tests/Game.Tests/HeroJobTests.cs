using System;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The hero screen, from the program's start: the list of owned and composable heroes with the first hero's
    /// detail, composing a hero from its shards, feeding an EXP manual, star-up with merits, a skill level-up, and
    /// the rules they rest on (the player's hero level cap, the hero level a star asks for, a skill's cap at the
    /// hero's level); the fetters overview from the main screen (each bond's level is its heroes' lowest star).
    /// </summary>
    [Collection("Engine")]
    public class HeroJobTests
    {
        private const string List = "MainHeroListScene/heroScene/m_goHeroList/m_goHeroPerfab(Clone)/";
        private const string Panel = "MainHeroListScene/heroScene/UILayer/PRE_HeroListPanel(Clone)/";
        private const string Detail = Panel + "m_goCharacterMainTran/CharacterMain(Clone)/";
        private const string MsgBox = "TipsManager(Clone)/MsgBoxPanel/m_MsgTxt ";

        // the player started on the seed changed as given, logged in and on the hero screen (hero 1001's detail)
        private static string Run(GameServerHost server, Action<PlayerState> change, string input)
        {
            string copy = PlayerRun.CopyAssets(null);
            server.Start(copy);
            change(server.Player);
            return PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), PlayerRun.Login + "tap _goHeroListBtn\nwait 3\n" + input + "quit\n");
        }

        private const string Fetters = "UICamera/_uiLayerB/HeroFetterPanel(Clone)/";
        private const string Fetter = Fetters + "m_FetterInfoCon/list/_goItemParent/_goItemPrefab(Clone)/";

        [Fact]
        public void FettersShowEachBondsLevelAndItsTiers()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the main screen's fetter button, then the tips of the last bond (Border Riders, 1004 and 1005 not owned)
                string copy = PlayerRun.CopyAssets(null);
                server.Start(copy);
                string screen = PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), PlayerRun.Login
                    + "tap _goHeroFetter\nwait 2\nscreen\ntap _goItemPrefab(Clone)/m_TipsBtn\nwait 2\nscreen\nquit\n");
                Assert.Contains(Fetter + "Tit \"Iron Vanguard\"", screen);
                Assert.Contains(Fetter + "m_DesTxtArr_0 \"1 Star Lv1:Attack +10, HP +100 for its heroes.\"", screen);
                Assert.Contains(Fetter + "m_DesTxtArr_1 \"2 Star Lv2:Attack +20, HP +200 for its heroes.\"", screen);
                Assert.Contains(Fetter + "Tit \"Border Riders\"", screen);
                Assert.Contains(Fetters + "TipRect/Tit \"Border Riders\"", screen);
                Assert.Contains(Fetters + "TipRect/m_List/_goItemParent/_goItemPrefab(Clone)/m_DesTxt \"Current bonus:Not reached\"", screen);
                Assert.Contains(Fetters + "TipRect/m_List/_goItemParent/_goItemPrefab(Clone)/m_DesTxt \"3 Star Lv3:Force +15, Resourcefulness +15 for its heroes.\"", screen);
                Assert.Equal(3, server.Player.m_Heroes.Count);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ABondsLevelIsItsLowestStar()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // Iron Vanguard's heroes at stars 3, 2 and 3: the bond is at level 2, the next row shows level 3
                string copy = PlayerRun.CopyAssets(null);
                server.Start(copy);
                server.Player.GetHero(1001).m_iStar = 3;
                server.Player.GetHero(1003).m_iStar = 3;
                string screen = PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), PlayerRun.Login + "tap _goHeroFetter\nwait 2\nscreen\nquit\n");
                Assert.Contains(Fetter + "m_DesTxtArr_0 \"2 Star Lv2:Attack +20, HP +200 for its heroes.\"", screen);
                Assert.Contains(Fetter + "m_DesTxtArr_1 \"3 Star Lv3:Attack +30, HP +300 for its heroes.\"", screen);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void HeroListShowsTheHeroesAndTheFirstOnesDetail()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = Run(server, p => { }, "screen\n");
                Assert.Contains(List + "DesName \"Recruit•Zhao Lin\"", screen);
                Assert.Contains(List + "DesName \"Veteran•Wei Tong\"", screen);
                Assert.Contains(List + "SubName \"Aide\"", screen);
                Assert.Contains(List + "DesName \"Lu Feng\"", screen);
                // nothing shows a list item's get button (a hero is composed from its detail)
                Assert.DoesNotContain(List + "GetBtn", screen);
                Assert.Contains(Panel + "m_bgTit \"Zhao Lin\"", screen);
                Assert.Contains(Detail + "LevelVal \"5\"", screen);
                Assert.Contains(Detail + "ExpVal \"120/500\"", screen);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ComposingTakesTheShardsAndAddsTheHero()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // Lu Feng (1004) is the second unowned hero; his shards are enough
                string screen = Run(server, p => { },
                    "tap m_goHeroPerfab(Clone)/Mask#2\nwait 1\ntap Types_2\nwait 1\nscreen\ntap RightHeroItem/GetBtn\nwait 1\nscreen\ntap m_ConfirmBtn\nwait 3\n");
                Assert.Contains(Panel + "RightHeroItem/fragCount \"20/20\"", screen);
                Assert.Contains(MsgBox + "\"Call this hero to your side with its shards?\"", screen);
                Assert.Contains(server.GetRequestLog(), r => r == "4/11 10001,1004");
                Assert.Equal(1, server.Player.GetHero(1004).m_iLevel);
                Assert.Null(server.Player.GetItem(600104));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AnExpManualStopsAtThePlayersHeroLevelCap()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // level 20 (the cap at player level 2) at 1900/2000: one Manual (500) fills the bar and stops there
                Run(server, p => { p.Set("Level", 2); p.GetHero(1001).m_iLevel = 20; p.GetHero(1001).m_iExp = 1900; p.GetItem(300002).m_iCount = 1; },
                    "tap ExpItems_1\nwait 3\n");
                Assert.Contains(server.GetRequestLog(), r => r == "4/9 10001,1001,300002,1");
                Assert.Equal(20, server.Player.GetHero(1001).m_iLevel);
                Assert.Equal(2000, server.Player.GetHero(1001).m_iExp);
                Assert.Null(server.Player.GetItem(300002));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void MeritsRaiseTheStar()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = Run(server, p => { }, "tap Types_1\nwait 1\nscreen\ntap DetailBtn\nwait 3\n");
                Assert.Contains(Panel + "m_goAchieveTran/Achieve(Clone)/ExpNum \"15/10\"", screen);
                Assert.Contains(server.GetRequestLog(), r => r == "4/3 10001,1001,501001,10");
                Assert.Equal(2, server.Player.GetHero(1001).m_iStar);
                Assert.Equal(5, server.Player.GetItem(501001).m_iCount);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TheSkillsTabRaisesASkillForCoinsAndASkillPointThenBuysPointsWithDiamonds()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // 1001's main skill at level 2 (hero level 5): level 2 -> 3 costs SkillUp_Common[2].Skill1 200 coins and
                // the seed's one skill point; the next tap asks the first purchase's price (Rebuy_Common 20 diamonds for
                // BuyGold_Common's 10 points, 2 a day at VIP 0), and the purchase adds the points
                string screen = Run(server, p => { }, "tap Types_2\nwait 2\nscreen\ntap SkillItems_0/AddBtn\nwait 3\nscreen\n"
                    + "tap SkillItems_0/AddBtn\nwait 2\nscreen\ntap MsgBoxPanel/m_ConfirmBtn\nwait 2\nscreen\n");
                Assert.Contains(Panel + "skillPanel/SkillItems_0/Name \"Iron Charge\"", screen);
                Assert.Contains(Panel + "skillPanel/SkillItems_0/Price \"200\"", screen);
                Assert.Contains(Panel + "skillPanel/SkillItems_1/Name \"Steady Aim\"", screen);
                Assert.Contains(Panel + "skillPanel/SkillItems_0/Level \"Lv.3\"", screen);
                Assert.Contains(Panel + "skillPanel/SkillPointTxt \"0\"", screen);
                Assert.Contains(server.GetRequestLog(), r => r == "4/5 10001,1001,1");
                Assert.Equal(3, server.Player.GetHero(1001).m_Skills[1]);
                Assert.Equal(4800, server.Player.GetInt("Coin"));
                Assert.Contains(MsgBox + "\"Buy 10 skill points for 20 diamonds?\\nPurchases left today: 2/2\"", screen);
                Assert.Contains(server.GetRequestLog(), r => r == "16/8 10001");
                Assert.Equal(10, server.Player.GetInt("SkillPoint"));
                Assert.Equal(1, server.Player.GetInt("UsedSkillPointCount"));
                string bought = screen.Substring(screen.LastIndexOf("\nUICamera\n", StringComparison.Ordinal));
                Assert.Contains(Panel + "skillPanel/SkillPointTxt \"10\"", bought);
                Assert.Contains("PlayerMoneyInfo(Clone)/m_TicketTxt \"" + server.Player.GetInt("Diamond") + "\"", bought);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void SkillPointsAreRefusedWithTooFewDiamondsAndPastTheDayLimit()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // one purchase made today (the login's used count): the second costs 40, more than the diamonds held
                string screen = Run(server, p => { p.Set("SkillPoint", 0); p.Set("Diamond", 0); p.Set("UsedSkillPointCount", 1); },
                    "tap Types_2\nwait 2\ntap SkillItems_0/AddBtn\nwait 2\nscreen\ntap MsgBoxPanel/m_ConfirmBtn\nwait 2\nscreen\n");
                Assert.Contains(MsgBox + "\"Buy 10 skill points for 40 diamonds?\\nPurchases left today: 1/2\"", screen);
                Assert.Contains(MsgBox + "\"Not enough diamonds. Recharge now?\"", screen);
                Assert.Equal(0, server.Player.GetInt("SkillPoint"));
                Assert.Equal(1, server.Player.GetInt("UsedSkillPointCount"));
            }
            finally
            {
                server.Stop();
            }
            server = new GameServerHost();
            try
            {
                // both of the day's purchases made: nothing is asked or sent
                string screen = Run(server, p => { p.Set("SkillPoint", 0); p.Set("UsedSkillPointCount", 2); },
                    "tap Types_2\nwait 2\ntap SkillItems_0/AddBtn\nwait 2\nscreen\n");
                Assert.Contains(MsgBox + "\"No purchases left today.\"", screen);
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("16/8 ", StringComparison.Ordinal));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ASkillStopsAtTheHerosLevel()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // hero level 2: the main skill at 2 has no level-up button, the second skill at 1 still has one
                string screen = Run(server, p => { p.GetHero(1001).m_iLevel = 2; }, "tap Types_2\nwait 2\nscreen\ntap SkillItems_0/AddBtn\nwait 2\n");
                Assert.DoesNotContain(Panel + "skillPanel/SkillItems_0/AddBtn", screen);
                Assert.Contains(Panel + "skillPanel/SkillItems_0/Price \"\"", screen);
                Assert.Contains(Panel + "skillPanel/SkillItems_1/AddBtn", screen);
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("4/5 "));
                Assert.Equal(2, server.Player.GetHero(1001).m_Skills[1]);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AStarAsksForItsHeroLevel()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // star 2 -> 3 asks for hero level 5 (HeroUpStarExp_Common.Level)
                string screen = Run(server, p => { p.GetHero(1001).m_iStar = 2; p.GetHero(1001).m_iLevel = 4; p.GetItem(501001).m_iCount = 30; },
                    "tap Types_1\nwait 1\ntap DetailBtn\nwait 2\nscreen\n");
                Assert.Contains(MsgBox + "\"The hero must reach level 5 first.\"", screen);
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("4/3 "));
                Assert.Equal(2, server.Player.GetHero(1001).m_iStar);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void WhereToGetListsTheShardSourcesAndAStageSourceOpensIt()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // Ma Qiao (1005, the first unowned hero) has 5 of his 30 shards; PieceItem_Common 600105 names stage 101
                // and the shop
                string acquire = "MainHeroListScene/heroScene/UILayer/HeroStaticPanel(Clone)/BasicAcquirePanel/";
                string screen = Run(server, p => { },
                    "tap m_goHeroPerfab(Clone)/Mask#1\nwait 1\ntap Types_2\nwait 1\ntap RightHeroItem/NotGetClick\nwait 2\nscreen\n"
                    + "tap BasicAcquirePanel/List/_goItemParent/_goItemPrefab(Clone)#1\nwait 3\nscreen\n");
                int stage = screen.IndexOf("_goItemPrefab(Clone)/Name \"Stage • Border Post\"", StringComparison.Ordinal);
                int shop = screen.IndexOf("_goItemPrefab(Clone)/Name \"Shop\"", StringComparison.Ordinal);
                Assert.True(stage > 0 && shop > stage, screen);
                Assert.Contains(acquire + "bagItem/nameLb \"Ma Qiao Shard\"", screen);
                Assert.Contains(acquire + "bagItem/numbg/num \"Owned: 5\"", screen);
                // the stage's chapter (zone 1001) opens
                Assert.Contains("UICamera/_uiLayerB/PassInfoPanel(Clone)/m_ChapterNameTxt \"Chapter 1\"", screen);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void OneKeyLevelUpFeedsManualsUntilTheHeroGainsALevel()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // 1001 at level 5, 120/500: four Small manuals (100 each) make 520, level 6 at 20/600
                string screen = Run(server, p => { }, "tap OneKeyBtn\nwait 3\nscreen\n");
                Assert.Contains(server.GetRequestLog(), r => r == "4/10 10001,1001");
                Assert.Contains(Detail + "LevelVal \"6\"", screen);
                Assert.Contains(Detail + "ExpVal \"20/600\"", screen);
                Assert.Equal(6, server.Player.GetHero(1001).m_iLevel);
                Assert.Equal(6, server.Player.GetItem(300001).m_iCount);
                Assert.Equal(3, server.Player.GetItem(300002).m_iCount);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void OneKeyLevelUpIsRefusedAtThePlayersHeroLevelCap()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // level 20 is the cap at player level 2: the client asks nothing and says so
                string screen = Run(server, p => { p.Set("Level", 2); p.GetHero(1001).m_iLevel = 20; }, "tap OneKeyBtn\nwait 2\nscreen\n");
                Assert.Contains(MsgBox + "\"This hero has reached the level limit.\"", screen);
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("4/10 "));
                Assert.Equal(10, server.Player.GetItem(300001).m_iCount);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ClosingTheHeroScreenReturnsToTheMainScreen()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the hero screen covers the main screen's layer (MainSceneLoader._uiLayerA); its close button brings
                // it back, puts the hero models away, and the hero button opens the screen again
                string[] screens = ("\n" + Run(server, p => { }, "screen\ntap msgPanel/CloseBtn\nwait 3\nscreen\ntap _goHeroListBtn\nwait 3\nscreen\n"))
                    .Split("\nUICamera\n");
                Assert.DoesNotContain("MainScenePanel/_playerName", screens[1]);
                Assert.Contains("MainHeroListScene/ShowHuman/1001(Clone)", screens[1]);
                Assert.Contains("MainScenePanel/_playerName \"Player\"", screens[2]);
                Assert.DoesNotContain("MainHeroListScene/ShowHuman/1001(Clone)", screens[2]);
                Assert.Contains(Panel + "m_bgTit \"Zhao Lin\"", screens[3]);
                Assert.DoesNotContain("MainScenePanel/_playerName", screens[3]);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
