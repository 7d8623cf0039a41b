using System;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The hero screen, from the program's start: the list of owned and composable heroes with the first hero's
    /// detail, composing a hero from its shards, feeding an EXP manual, star-up with merits, and the rules they
    /// rest on (the player's hero level cap, the hero level a star asks for).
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
                Run(server, p => { p.GetHero(1001).m_iLevel = 20; p.GetHero(1001).m_iExp = 1900; p.GetItem(300002).m_iCount = 1; },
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
    }
}
