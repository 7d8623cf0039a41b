/*
 * Runs the game client from its start against a local game server and drives the hero detail
 * screen's equip slots, rank-up, tactics cards and contacts. Each test makes a fresh server and
 * lets Run change the seeded player before the client logs in and opens the hero list. It then
 * feeds a script of taps, waits and screen dumps. Checks fall on three things: the text the screen
 * dumps print, the request lines the server logged (a pair such as 4/8, then comma-separated
 * arguments that begin with 10001), and the server's player state afterwards. Every test stops its
 * server in a finally block, so a failed assertion does not leave it running.
 */
using System;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The hero detail tabs, from the program's start: an equip slot opened with its material and the rank raised
    /// once every slot is open (the post tab), a tactics card worn in a slot and raised a star with other cards
    /// (the tactics tab), a hero contact activated (the contact tab), and the rules they rest on (the hero's level
    /// for a slot, every slot open before the rank-up, the rank of the tactics tab, the contact coin).
    /// </summary>
    [Collection("Engine")]
    public class HeroTabsJobTests
    {
        /// <summary>
        /// Root of the hero scene's UI paths; the other three paths are built on it, and the screen
        /// dump prints each object under paths like these.
        /// </summary>
        private const string Hero = "MainHeroListScene/heroScene/UILayer/";
        /// <summary>
        /// The row of equip slots on the post tab; postItems_0 in it is seat 1.
        /// </summary>
        private const string Slots = Hero + "PRE_HeroListPanel(Clone)/postPanel/m_csHeroEquip/Rects_0/";
        /// <summary>
        /// The equip detail panel that opens when a slot is tapped, with its material list under
        /// Rects_0.
        /// </summary>
        private const string Equip = Hero + "PRE_HeroListPanel(Clone)/m_goCharacterEquipTran/CharacterEquip(Clone)/NormalPanel/";
        /// <summary>
        /// The tactics card panel, where a card's name, values and wear or remove button appear.
        /// </summary>
        private const string Bag = Hero + "TacticsBagPanel(Clone)/";

        // the player started on the seed changed as given, logged in and on hero 1001's detail (the first hero)
        private static string Run(GameServerHost server, Action<PlayerState> change, string input)
        {
            // Each run gets its own asset copy, and the server is started on that same folder.
            string copy = PlayerRun.CopyAssets(null);
            server.Start(copy);
            // The change runs after Start has loaded the seed and before the client connects, so
            // the client sees the changed state at login.
            change(server.Player);
            // The script logs in, opens the hero list on hero 1001, runs the test's input and
            // quits; the returned output holds every screen dump in order.
            return PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), PlayerRun.Login + "tap _goHeroListBtn\nwait 3\n" + input + "quit\n");
        }

        [Fact]
        public void LastEquipSlotOpensWithItsMaterialThenTheRankRises()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // seat 1 of rank 3 asks for hero level 11 and three helmets; seats 2 to 6 are open
                string screen = Run(server, p =>
                {
                    HeroState hero = p.GetHero(1001);
                    // Level 11 meets seat 1's level rule, which the second test shows refusing the
                    // seeded level 5.
                    hero.m_iLevel = 11;
                    // Seats 2 to 6 are marked open so that opening seat 1 completes the set;
                    // otherwise the rank-up further down would be refused with "Open every equip
                    // slot first."
                    for (int seat = 2; seat <= 6; seat++)
                    {
                        hero.m_Equips[seat] = 1;
                    }
                    // Exactly the three helmets seat 1 asks for, so opening it spends them all.
                    p.GetItem(100001).m_iCount = 3;
                }, "tap postItems_0\nwait 2\nscreen\ntap activeBtn\nwait 3\ntap postPanel/UpBtn\nwait 3\nscreen\n");
                Assert.Contains(Slots + "postItems_0/Name \"Seat 1\"", screen);
                Assert.Contains(Equip + "bagItem/nameLb \"Seat 1\"", screen);
                // Have 3 of need 3, read from the first screen dump, taken before activeBtn is
                // tapped.
                Assert.Contains(Equip + "Rects_0/NeedItems_0/Info \"<color=#087400>3</color><color=#087400>/3</color>\"", screen);
                // Slot 1 of hero 1001 opened.
                Assert.Contains(server.GetRequestLog(), r => r == "4/8 10001,1001,1");
                // With the count spent to 0 the item is gone from the player, not kept at 0.
                Assert.Null(server.Player.GetItem(100001));
                // rank 3 costs HeroQuality_Common[3].Money 3000; the new rank starts with its slots closed
                Assert.Contains(server.GetRequestLog(), r => r == "4/2 10001,1001");
                Assert.Equal(4, server.Player.GetHero(1001).m_iQuality);
                // The new rank 4 starts with no slots open, so the set filled before the rank-up
                // is emptied.
                Assert.Empty(server.Player.GetHero(1001).m_Equips);
                // The seeded 5000 coin less the 3000 rank cost gives 2000, and the second dump's
                // gold bar agrees.
                Assert.Equal(2000, server.Player.GetInt("Coin"));
                Assert.Contains("PlayerMoneyInfo(Clone)/m_GoldTxt \"2000\"", screen);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void SlotShowsWhereToGetItsMaterialAndTheRulesOfSlotRankAndTacticsHold()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the seeded hero is level 5 (seat 1 asks for 11), none of its slots is open, and it is rank 3 (tactics
                // open at 5)
                string screen = Run(server, p => p.GetItem(100001).m_iCount = 3,
                    "tap postItems_0\nwait 2\ntap NeedItems_0\nwait 1\nscreen\ntap postItems_0\nwait 2\ntap activeBtn\nwait 2\nscreen\n"
                    + "tap postPanel/UpBtn\nwait 2\nscreen\ntap Types_3\nwait 1\nscreen\n");
                // where to get the slot's material: its GovPostItem_Common.Acquire, pass 103
                Assert.Contains(Hero + "PRE_HeroListPanel(Clone)/m_goCharacterEquipTran/CharacterEquip(Clone)/AcquirePanel/_goContent/acquireItem/Name \"Stage • Old Fort\"", screen);
                // Each refusal is found by its place in the output, so their order can be checked.
                int level = screen.IndexOf("m_MsgTxt \"The hero's level is too low for this slot.\"", StringComparison.Ordinal);
                int closed = screen.IndexOf("m_MsgTxt \"Open every equip slot first.\"", StringComparison.Ordinal);
                int tactics = screen.IndexOf("m_MsgTxt \"Tactics open at rank 5.\"", StringComparison.Ordinal);
                // The three messages must appear in the order of the three attempts: slot,
                // rank-up, tactics tab; greater than 0 also rules out a missing message (-1). On
                // failure the whole output is shown.
                Assert.True(level > 0 && closed > level && tactics > closed, screen);
                // Each refusal happens before any request is sent: no slot-open or rank-up request
                // reaches the server.
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("4/8 ") || r.StartsWith("4/2 "));
                Assert.Empty(server.Player.GetHero(1001).m_Equips);
                // The helmets are untouched, and the rank stays 3 on the next line.
                Assert.Equal(3, server.Player.GetItem(100001).m_iCount);
                Assert.Equal(3, server.Player.GetHero(1001).m_iQuality);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TacticsCardIsWornInAnOpenSlot()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // rank 5 opens the tactics tab and its first two slots
                string screen = Run(server, p => p.GetHero(1001).m_iQuality = 5,
                    "tap Types_3\nwait 2\ntap PRE_TacticsPanel(Clone)/_uguiList/_goItemParent/_goItemPrefab(Clone)/_goIcon#1\nwait 2\nscreen\n"
                    + "tap m_InsOrUnInsBtn\nwait 3\n");
                // _goIcon#1 picks the first slot's card, Ambush, which shows Force 10 and an Equip
                // button because it is not yet worn.
                Assert.Contains(Bag + "m_NameTxt \"Ambush\"", screen);
                Assert.Contains(Bag + "m_ValueDesTxtArr_0 \"Force : 10\"", screen);
                Assert.Contains(Bag + "m_InsOrUnInsBtnTxt \"Equip\"", screen);
                // The request carries hero 1001, slot 1 and card 700101000.
                Assert.Contains(server.GetRequestLog(), r => r == "4/6 10001,1001,1,700101000");
                // The link is kept on both sides: the hero's slot holds the card, and the card
                // names the hero.
                Assert.Equal(700101000, server.Player.GetHero(1001).m_Tactics[1]);
                Assert.Equal(1001, server.Player.GetItem(700101000).m_iHero);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ContactIsActivatedWithContactCoin()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string right = Hero + "PRE_HeroListPanel(Clone)/m_RightContactRecTran/RightPart/";
                // 500 contact coin is enough for contact 1's first level.
                string screen = Run(server, p => p.Set("FetterCoin", 500), "tap Types_4\nwait 2\nscreen\ntap RightPart/UpBtn\nwait 3\nscreen\n");
                // contact 1 of Zhao Lin and Wei Tong; level 0 to 1 costs HeroMathSet_Common[22] 100+A*50 = 100
                Assert.Contains("ContactItems_0/m_ChoiceItemTran/ContactChoiceItem(Clone)/Name \"Wei Tong\"", screen);
                Assert.Contains(right + "RightTit \"Sworn Brothers\"", screen);
                Assert.Contains(right + "UpBtn/UpBtnLb \"Activate\"", screen);
                Assert.Contains(right + "RightLv \"Lv.1\"", screen);
                // The second dump, after activation, shows 500 - 100 = 400 left and the next
                // level's price 100 + 1*50 = 150.
                Assert.Contains(right + "haveNum \"400\"", screen);
                Assert.Contains(right + "upNeedNum \"150\"", screen);
                Assert.Contains(server.GetRequestLog(), r => r == "4/13 10001,1");
                Assert.Equal(1, server.Player.m_Contacts[1]);
                Assert.Equal(400, server.Player.GetInt("FetterCoin"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ContactIsNotRaisedWithoutEnoughContactCoin()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // 99 is short of the 100 the first level costs.
                string screen = Run(server, p => p.Set("FetterCoin", 99), "tap Types_4\nwait 2\ntap RightPart/UpBtn\nwait 2\nscreen\n");
                Assert.Contains("m_MsgTxt \"Not enough contact coin.\"", screen);
                // The shortfall is caught on the client: no contact request is sent and contact 1
                // stays absent.
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("4/13 "));
                Assert.False(server.Player.m_Contacts.ContainsKey(1));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TacticsCardGainsAStarFromTheCardsGivenUp()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string star = Hero + "PRE_HeroListPanel2nd(Clone)/_goTacticsParent/PRE_TacticsRisingStar(Clone)/";
                // The hero is raised to rank 5 so the tactics tab and its slots open.
                string screen = Run(server, p => p.GetHero(1001).m_iQuality = 5,
                    "tap Types_3\nwait 2\ntap PRE_TacticsPanel(Clone)/_uguiList/_goItemParent/_goItemPrefab(Clone)/_goIcon#1\nwait 2\n"
                    + "tap _goRisingStar\nwait 2\ntap _goFillinBtn\nwait 1\nscreen\ntap PRE_TacticsRisingStar(Clone)/UpBtn\nwait 3\n");
                // the fill-in takes the other good card; its 5 points of experience cost 500 coin
                Assert.Contains(star + "_uguiList/_goItemParent/_goItemPrefab(Clone)/Name \"Feint\"", screen);
                // The cost and the preview come from the dump taken after the fill-in; the card's
                // Force 10 shows as 11 after the star.
                Assert.Contains(star + "m_CoinMoney \"500\"", screen);
                Assert.Contains(star + "NewValue_0 \"11\"", screen);
                // The request names the card raised, 700101000, then the card given up, 700102000.
                Assert.Contains(server.GetRequestLog(), r => r == "7/5 10001,700101000,700102000");
                Assert.Equal(1, server.Player.GetItem(700101000).m_iStar);
                // The given-up card is removed from the player, and the seeded 5000 coin less 500
                // leaves 4500.
                Assert.Null(server.Player.GetItem(700102000));
                Assert.Equal(4500, server.Player.GetInt("Coin"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ContactLevelsUpWithTheSeedsCoinThenRefuses()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the seed's 200 contact coin pays level 1 (100); level 2 asks 150
                string screen = Run(server, p => { }, "tap Types_4\nwait 2\ntap RightPart/UpBtn\nwait 3\ntap RightPart/UpBtn\nwait 2\nscreen\n");
                Assert.Contains("m_MsgTxt \"Not enough contact coin.\"", screen);
                // Only the first tap sends a request: 200 - 100 leaves 100, below the 150 the
                // second level asks.
                Assert.Single(server.GetRequestLog(), r => r.StartsWith("4/13 "));
                Assert.Equal(1, server.Player.m_Contacts[1]);
                Assert.Equal(100, server.Player.GetInt("FetterCoin"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TacticsOnTheSeedsRankFiveHeroAreWornStarredUpAndRemoved()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // Wei Tong (1002, rank 5) is the list's third hero; Plus lists the bonus of ranks 5 to 16, the card is
                // worn, a card chosen in Select is given up for its star, then it is taken off
                string second = Hero + "PRE_HeroListPanel2nd(Clone)/_goTacticsParent/";
                // Taps the first slot's card and waits; reused to open the card panel before
                // wearing, starring and removing.
                string slot = "PRE_TacticsPanel(Clone)/_uguiList/_goItemParent/_goItemPrefab(Clone)/_goIcon#1\nwait 2\n";
                // m_goHeroPerfab(Clone)#3 selects hero 1002; m_MaskImg closes the bonus list
                // before the card steps.
                string screen = Run(server, p => { },
                    "tap m_goHeroPerfab(Clone)#3\nwait 2\ntap Types_3\nwait 2\ntap m_TipsBtn\nwait 1\nscreen\ntap m_MaskImg\nwait 1\n"
                    + "tap " + slot + "tap m_InsOrUnInsBtn\nwait 3\ntap " + slot + "tap _goRisingStar\nwait 2\ntap _goFillinBg_0\nwait 2\n"
                    + "tap PRE_TacticsSelect(Clone)/_uguiList/_goItemParent/_goItemPrefab(Clone)#1\nwait 1\nscreen\n"
                    + "tap PRE_TacticsSelect(Clone)/_goFillin\nwait 1\ntap PRE_TacticsRisingStar(Clone)/UpBtn\nwait 3\n"
                    + "tap " + slot + "screen\ntap m_InsOrUnInsBtn\nwait 3\n");
                Assert.Contains(second + "TacticsPlusPanel(Clone)/m_TitleTxt \"Tactics bonus by rank\"", screen);
                Assert.Contains(second + "TacticsPlusPanel(Clone)/m_DesList/_goItemParent/_goItemPrefab(Clone) \"Rank 5:  Tactics bonus 150%\"", screen);
                Assert.Contains(second + "TacticsPlusPanel(Clone)/m_DesList/_goItemParent/_goItemPrefab(Clone) \"Rank 16:  Tactics bonus 260%\"", screen);
                Assert.Contains(second + "PRE_TacticsSelect(Clone)/_uguiList/_goItemParent/_goItemPrefab(Clone)/Name \"Feint\"", screen);
                // The dump is taken after the star, while the card is still worn, so its button
                // reads Remove.
                Assert.Contains(Bag + "m_InsOrUnInsBtnTxt \"Remove\"", screen);
                string[] log = server.GetRequestLog().ToArray();
                // The logged requests must come in the script's order: wear, star, then take off.
                // The take-off is matched by its start alone, and the full log is shown on
                // failure.
                int worn = Array.IndexOf(log, "4/6 10001,1002,1,700101000");
                int star = Array.IndexOf(log, "7/5 10001,700101000,700102000");
                int off = Array.FindIndex(log, r => r.StartsWith("4/7 10001,1002,1"));
                Assert.True(worn >= 0 && star > worn && off > star, string.Join("\n", log));
                Assert.Equal(1, server.Player.GetItem(700101000).m_iStar);
                // Taking the card off clears both sides: the card names no hero, and slot 1 is
                // gone from hero 1002.
                Assert.Equal(0, server.Player.GetItem(700101000).m_iHero);
                Assert.Null(server.Player.GetItem(700102000));
                Assert.False(server.Player.GetHero(1002).m_Tactics.ContainsKey(1));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
