/*
 * Drives the whole client against a local GameServerHost. Each test seeds a player file, starts
 * the server on a copy of the assets and feeds the client a script of taps, waits and screen dumps
 * after its login. It then checks the dumped UI text together with the server's request log and
 * player state. Tests cut the output at "\nUICamera\n" to look at one dump at a time. Each test
 * stops the server in finally, so a failed assertion still stops it.
 */
using System;
using System.IO;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The quest and event jobs, from the program's start: the quest screen (the remind quest claimed, a quest's
    /// "go" link, an activity-point chest, an activity row's link, the points after a sign-in), the daily sign-in
    /// (today's sign, a make-up, a cumulative gift), the events screen (a discounted pack bought, and refused
    /// without the diamonds) and the VIP gifts of the recharge screen.
    /// </summary>
    [Collection("Engine")]
    public class QuestJobTests
    {
        /// <summary>
        /// Dump paths of the quest screen, the events screen and the money bar; asserts append a
        /// child path and the quoted text shown there.
        /// </summary>
        private const string Quests = "UICamera/_uiLayerB/PRE_QuestPanel(Clone)/";
        private const string Events = "UICamera/_uiLayerB/ActivityPanel(Clone)/";
        private const string Money = "UICamera/_uiLayerC/PlayerMoneyInfo(Clone)/";

        // the player started after a login, on the server's seed plus the lines given
        private static string Run(GameServerHost server, string seedLines, string input)
        {
            // The seed is the shared player.txt from the test output folder with the extra lines
            // appended after a newline. The tests rely on an appended line, such as Diamond 10,
            // taking effect over the shared value.
            string copy = PlayerRun.CopyAssets(null);
            string seed = Path.Combine(copy, "player.txt");
            File.WriteAllText(seed, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "player.txt")) + "\n" + seedLines);
            // The server is started on the same asset copy and seed before the client runs. Each
            // run gets a new save folder, so no client save carries over between tests, and the
            // closing quit line ends the script so Run returns the whole output.
            server.Start(copy, seed);
            return PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), PlayerRun.Login + input + "quit\n");
        }

        [Fact]
        public void TheRemindQuestIsClaimedAndAQuestGoesToItsScreen()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // Dumps the main screen, then the quest screen, then the screen after the top
                // quest's claim. The last tap uses #3 to pick the third quest row matching the
                // path, the bag quest's Go button.
                string screen = Run(server, string.Empty, "screen\ntap _TaskBtn\nwait 1\nscreen\ntap m_TopQuestItem/m_OKBtn\nwait 2\nscreen\n"
                    + "tap PRE_QuestItem(Clone)/m_OKBtn#3\nwait 2\nscreen\n");
                // Splitting on the top quest's title path leaves in parts[0] only the text from
                // before the quest screen first showed that item, so the reminder must appear
                // there.
                string[] parts = screen.Split(new[] { Quests + "m_QuestPanel/m_TopQuestItem/m_TitleLb" }, StringSplitOptions.None);
                // the main screen's reminder, then the quest screen: the remind quest on top, the others to go to
                Assert.Contains("QuestRemindPanel(Clone)/m_TextLb \"<color=#00ff00>Reach role level 2</color>\"", parts[0]);
                // The title is matched without its path prefix, so it must appear somewhere after
                // the split.
                Assert.Contains(" \"Rising officer\"", parts[1]);
                Assert.Contains(Quests + "m_QuestPanel/m_TopQuestItem/m_BtnLb \"Claim\"", parts[1]);
                Assert.Contains(Quests + "m_QuestPanel/m_SV/PRE_QuestItem(Clone)/m_ProgressNumLb \"0/3\"", parts[1]);
                Assert.Contains(Quests + "m_QuestPanel/m_SV/PRE_QuestItem(Clone)/m_BtnLb \"Go\"", parts[1]);
                // claimed: the award shown, the money raised, the quest done on the server
                Assert.Contains("PRE_GameAwardPanel(Clone)/m_AwardCon/m_AwardItem(Clone)/m_HaveNum \"200\"", parts[1]);
                // The seed holds 5000 coin and 100 diamonds: the claim's 200 coin gives 5200, and
                // the ticket text 120 is 20 diamonds more.
                Assert.Contains(Money + "m_GoldTxt \"5200\"", parts[1]);
                Assert.Contains(Money + "m_TicketTxt \"120\"", parts[1]);
                // State 2 is quest 1001 claimed on the server. The request log writes
                // category/command and then the comma-separated arguments, here the player id
                // 10001 and the quest.
                Assert.Equal(2, server.Player.m_Quests.Find(q => q.m_iId == 1001).m_iState);
                Assert.Equal(5200, server.Player.GetInt("Coin"));
                Assert.Contains(server.GetRequestLog(), r => r == "17/3 10001,1001");
                // the bag quest's "go" closes the quest screen and opens the bag
                string last = screen.Substring(screen.LastIndexOf("\nUICamera\n", StringComparison.Ordinal));
                Assert.Contains("UICamera/_uiLayerB/PRE_BagPanel(Clone)\n", last);
                Assert.DoesNotContain(Quests, last);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AnActivityChestIsClaimedOnceItsPointsAreReached()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the quest screen opened from the main screen's reminder, then its activity tab
                string screen = Run(server, string.Empty, "tap QuestRemindPanel(Clone)/m_BG\nwait 1\ntap m_DailyBtn\nwait 1\nscreen\n"
                    + "tap m_AwardSV/PRE_QuestActivityAwardItem(Clone)/m_BoxBtn#2\nwait 2\nscreen\n");
                // The campaign row at 6/6 at 10 points each gives the 60 shown, enough for the
                // second chest (#2), whose claim raises diamonds from 100 to 130.
                Assert.Contains(Quests + "m_ActivityPanel/m_TotalPointLb \"Activity points: 60\"", screen);
                Assert.Contains(Quests + "m_ActivityPanel/m_ActivityWList/_goItemParent/PRE_QuestActivityItem(Clone)/m_CountLb \"(6/6)\"", screen);
                Assert.Contains(Money + "m_TicketTxt \"130\"", screen);
                // ActivityBoxes lists the claimed chest ids, here only chest 2.
                Assert.Equal("2", server.Player.GetString("ActivityBoxes"));
                Assert.Equal(130, server.Player.GetInt("Diamond"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AChestNotReachedShowsItsRewardsInsteadOfClaiming()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // The appended ActivityPoints line sets row 1 to 0 and row 2 to 1, so the total is
                // 1 x 10 = 10 instead of 60. The first chest is then out of reach, and its tap
                // opens the reward preview instead.
                string screen = Run(server, "ActivityPoints\t1:0,2:1\n", "tap _TaskBtn\nwait 1\ntap m_DailyBtn\nwait 1\n"
                    + "tap m_AwardSV/PRE_QuestActivityAwardItem(Clone)/m_BoxBtn#1\nwait 2\nscreen\n");
                Assert.Contains(Quests + "m_ActivityPanel/m_TotalPointLb \"Activity points: 10\"", screen);
                Assert.Contains(Quests + "m_InfoPanel/m_InfoWList/_goItemParent/PRE_QuestActivityAwardShowItem(Clone)", screen);
                // No 17/5 request reaches the server and the diamonds stay at the seeded 100: the
                // client decides locally that the chest is not reached.
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("17/5 "));
                Assert.Equal(100, server.Player.GetInt("Diamond"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TodaysSignInGivesTheDaysRewardAndReachesACumulativeGift()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // two days signed before today: today's is the third, which reaches the 3-day gift
                string screen = Run(server, "CheckTimes\t2\n", "tap _ActivityBtn\nwait 2\ntap SignActivityBtn(Clone)\nwait 2\nscreen\n"
                    + "tap PRE_DailyItem(Clone)#3\nwait 2\ntap PRE_AddSignItem(Clone)#2\nwait 1\nscreen\ntap MsgBoxPanel/m_ConfirmBtn\nwait 1\n"
                    + "tap PRE_AddSignItem(Clone)#1\nwait 2\nscreen\n");
                // first is the text before the second dump, taken when the sign-in view opened and
                // before any day was tapped.
                string first = screen.Substring(0, screen.IndexOf("\nUICamera\n", StringComparison.Ordinal));
                string day = Events + "m_SignCon/m_UDailyList/_goItemParent/PRE_DailyItem(Clone)/";
                // The day items' titles run from 1, and the third shows a reward of 10.
                Assert.Contains(day + "m_TitleTxt \"3\"", first);
                Assert.Contains(day + "m_ItemCon/m_NumCon/m_ItemNum \"10\"", first);
                Assert.Equal(2, CountOf(first, day + "m_MaskSign\n"));
                // In the last dump, taken after today's sign, the first three days carry the
                // signed mask.
                Assert.Equal(3, CountOf(screen.Substring(screen.LastIndexOf("\nUICamera\n", StringComparison.Ordinal)), day + "m_MaskSign\n"));
                // Argument 0 on 6/5 is today's sign; the make-up test logs 1 for a made-up day.
                Assert.Contains(server.GetRequestLog(), r => r == "6/5 10001,0");
                // CheckTimes goes from the seeded 2 to 3, and CheckState marks today as signed.
                Assert.Equal(3, server.Player.GetInt("CheckTimes"));
                Assert.True(server.Player.GetBool("CheckState"));
                // The sign also sets quest 2001's state to 1 and advances quest 1002's value by
                // one.
                Assert.Equal(1, server.Player.m_Quests.Find(q => q.m_iId == 2001).m_iState);
                Assert.Equal(1, server.Player.m_Quests.Find(q => q.m_iId == 1002).m_iValue);
                // the 7-day gift is not reached yet; the 3-day gift is taken
                Assert.Contains("MsgBoxPanel/m_MsgTxt \"Not reached yet.\"", screen);
                Assert.DoesNotContain(server.GetRequestLog(), r => r == "6/22 10001,7");
                // Only the 3-day gift reaches the server as 6/22 with 3: the 7-day tap stopped at
                // the client's message box.
                Assert.Contains(server.GetRequestLog(), r => r == "6/22 10001,3");
                Assert.Equal("3", server.Player.GetString("AddSigns"));
                // Diamonds rise from the seeded 100 to 160, and the bar shows the same value the
                // server holds.
                Assert.Contains(Money + "m_TicketTxt \"160\"", screen);
                Assert.Equal(160, server.Player.GetInt("Diamond"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AnActivityRowGoesToItsTask()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the campaign battles' row: its link (1) opens the next stage
                string screen = Run(server, string.Empty, "tap _TaskBtn\nwait 1\ntap m_DailyBtn\nwait 1\n"
                    + "tap m_ActivityWList/_goItemParent/PRE_QuestActivityItem(Clone)#2\nwait 2\nscreen\n");
                // The stage panel is open and no quest-screen path remains, so the row's link also
                // closed the quest screen.
                Assert.Contains("UICamera/_uiLayerB/PassInfoPanel(Clone)\n", screen);
                Assert.DoesNotContain(Quests, screen);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ASignInCompletesTheDailySignInActivityRowAndAddsItsPoints()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the activity row of the sign-in (its link 27) opens the events panel on its sign-in view, where
                // today is signed
                string screen = Run(server, string.Empty, "tap _TaskBtn\nwait 1\ntap m_DailyBtn\nwait 1\n"
                    + "tap m_ActivityWList/_goItemParent/PRE_QuestActivityItem(Clone)#1\nwait 2\nscreen\n"
                    + "tap PRE_DailyItem(Clone)#1\nwait 2\ntap _TaskBtn\nwait 1\ntap m_DailyBtn\nwait 1\nscreen\n");
                // first is everything before the last dump: the events panel reached through the
                // sign-in row's link.
                string first = screen.Substring(0, screen.LastIndexOf("\nUICamera\n", StringComparison.Ordinal));
                Assert.Contains(Events + "m_SignCon/m_UDailyList/_goItemParent/PRE_DailyItem(Clone)/m_TitleTxt \"1\"", first);
                // The sign-in view replaces the common event list, and the quest screen is closed.
                Assert.DoesNotContain(Events + "m_CommonGroup", first);
                Assert.DoesNotContain(Quests, first);
                Assert.Contains(server.GetRequestLog(), r => r == "6/5 10001,0");
                // the "Daily sign-in" row (ActivityPoint_Common 1, 20 points) done, beside the campaign's 6 x 10
                Assert.Contains(Quests + "m_ActivityPanel/m_TotalPointLb \"Activity points: 80\"", screen);
                Assert.Contains(Quests + "m_ActivityPanel/m_ActivityWList/_goItemParent/PRE_QuestActivityItem(Clone)/m_CountLb \"(1/1)\"", screen);
                // ActivityPoints holds row:count pairs. Row 1 is now 1 and row 2 stays 6, so 1 x
                // 20 + 6 x 10 = 80 points.
                Assert.Equal("1:1,2:6", server.Player.GetString("ActivityPoints"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AVipLevelsGiftIsBoughtFromItsPageAndALockedOneIsNot()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the recharge screen opens with payments on; its VIP view starts at VIP 1, whose gift VIP 0 cannot take
                string vip = "UICamera/_uiLayerB/BuyDiamondPanel(Clone)/m_VipLevel/";
                // Pay 1 turns payments on. btnGet on the first page is the locked VIP 1 gift, and
                // LeftButton moves to the VIP 0 page, whose gift is then bought.
                string screen = Run(server, "Pay\t1\n", "tap _vipLevelBg\nwait 2\nscreen\ntap btnGet\nwait 1\n"
                    + "tap LeftButton\nwait 1\ntap btnGet\nwait 2\nscreen\n");
                // screens[0] is the VIP 1 page and screens[1] the VIP 0 page after its purchase.
                string[] screens = screen.Split(new[] { "\nUICamera\n" }, StringSplitOptions.None);
                Assert.Contains(vip + "m_PrivilegeItem/Des \"Buy coin 5 times a day\\nBuy stamina 3 times a day\"", screens[0]);
                Assert.Contains(vip + "m_VIPActivityItem/disPrice \"20\"", screens[0]);
                // the VIP 1 gift's button sends nothing; the VIP 0 page: its gift for 10 diamonds, 1000 coin and 10 stamina
                Assert.Contains("PRE_GameAwardPanel(Clone)/m_AwardCon/m_AwardItem(Clone)/m_HaveNum \"1000\"", screens[1]);
                Assert.Contains(vip + "m_VIPActivityItem/awardItems_0/m_NameTxt \"Coin\"", screens[1]);
                Assert.Contains(vip + "m_VIPActivityItem/awardItems_1/m_NameTxt \"Stamina\"", screens[1]);
                // Exactly one 24/1 request, for activity 201: the locked gift's tap sent nothing.
                Assert.Equal(new[] { "24/1 10001,201" }, server.GetRequestLog().FindAll(r => r.StartsWith("24/1 ", StringComparison.Ordinal)));
                // ActivityStates holds id:state pairs; 201 is 0 before a purchase (see the refused
                // pack) and 1 once bought.
                Assert.Equal("101:0,102:0,103:-1,201:1", server.Player.GetString("ActivityStates"));
                // 100 - 10 diamonds = 90, and 5000 + 1000 coin = 6000.
                Assert.Equal(90, server.Player.GetInt("Diamond"));
                Assert.Equal(6000, server.Player.GetInt("Coin"));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// Counts occurrences with ordinal comparison. Each search restarts one character after the
        /// last match, so overlapping matches count too, and a part that never occurs gives 0.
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

        [Fact]
        public void AMissedDayIsMadeUpForItsPriceAndTheMakeUpsLeftCountDown()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // signed today, no earlier day of the month signed: every earlier day can be made up, three a month
                // (from the 4th of a month on); a make-up more is refused, and the sign-in opens again. Closing the
                // login's announcement runs the automatic sign-in, which has nothing to sign and opens no panel
                string makeUp = "tap m_ReSignBtn\nwait 1\ntap MsgBoxPanel/m_ConfirmBtn\nwait 2\n";
                // CheckState 1 marks today as already signed. The script then makes up three days
                // with the makeUp taps and presses the button a fourth time, which sends nothing.
                string screen = Run(server, "CheckState\t1\n", "tap AnnouncementCDPanel(Clone)/m_CloseBtn\nwait 2\nscreen\n"
                    + "tap _ActivityBtn\nwait 2\ntap SignActivityBtn(Clone)\nwait 2\ntap m_ReSignBtn\nwait 1\nscreen\n"
                    + "tap MsgBoxPanel/m_ConfirmBtn\nwait 2\nscreen\n" + makeUp + makeUp + "tap m_ReSignBtn\nwait 1\n"
                    + "tap ActivityPanel(Clone)/m_BackBtn\nwait 1\ntap _ActivityBtn\nwait 2\ntap SignActivityBtn(Clone)\nwait 2\nscreen\n");
                // The text before the first MainThreadService marker holds the dump taken once the
                // announcement closed: the main screen with no events panel.
                string first = screen.Substring(0, screen.IndexOf("MainThreadService", StringComparison.Ordinal));
                Assert.DoesNotContain("ActivityPanel(Clone)", first);
                Assert.Contains("MainScenePanel/_playerName \"Player\"", first);
                Assert.Contains("MsgBoxPanel/m_MsgTxt \"Make up a missed day for 10 diamonds?\"", screen);
                // One make-up used out of three leaves 2.
                Assert.Contains(Events + "m_SignCon/m_ReSignText \"Make-ups left this month: 2\"", screen);
                // 10 paid, the first sign-in's 10 given
                Assert.Contains(server.GetRequestLog(), r => r == "6/5 10001,1");
                // then 20 and 40 (Rebuy_Common SupplyCheck): three made up, none left, the bar as the server holds it
                Assert.Equal(3, server.GetRequestLog().FindAll(r => r == "6/5 10001,1").Count);
                // SupplyTimes counts the make-ups, three after three 6/5 requests with argument 1;
                // the fourth tap added none.
                Assert.Equal(3, server.Player.GetInt("SupplyTimes"));
                Assert.Equal(3, server.Player.GetInt("CheckTimes"));
                string last = screen.Substring(screen.LastIndexOf("\nUICamera\n", StringComparison.Ordinal));
                Assert.Contains(Events + "m_SignCon/m_ReSignText \"Make-ups left this month: 0\"", last);
                // The diamond text is taken from the server's own value, so the bar must agree
                // with the server after the make-ups' prices.
                Assert.Contains(Money + "m_TicketTxt \"" + server.Player.GetInt("Diamond") + "\"", last);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AnEventPackIsBoughtForItsDiscountPrice()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // The second activity item's button buys the half-price pack: diamonds fall from
                // 100 by its price of 50, and coin rises from 5000 to 10000.
                string screen = Run(server, string.Empty, "tap _ActivityBtn\nwait 2\nscreen\ntap PRE_ActivityItem(Clone)/btnGet#2\nwait 2\nscreen\n");
                string item = Events + "m_CommonGroup/m_WList/_goItemParent/PRE_ActivityItem(Clone)/";
                Assert.Contains(Events + "m_TypeWList/_goItemParent/PRE_ActivityTypeItem(Clone)/m_NameTxt \"Welcome gifts\"", screen);
                Assert.Contains(item + "title \"A coin pack at half price\"", screen);
                // disPrice is the discounted price that was charged, 50 out of the seeded 100
                // diamonds.
                Assert.Contains(item + "shopInfo/_PriceParent/disPrice \"50\"", screen);
                Assert.Contains(item + "awardItems_0/m_NameTxt \"Diamonds\"", screen);
                Assert.Contains(item + "btnGet/btnDes \"Sign in\"", screen);
                Assert.Contains(Money + "m_TicketTxt \"50\"", screen);
                Assert.Contains(Money + "m_GoldTxt \"10000\"", screen);
                // 102 turns from 0 to 1 once bought, and the other states are left as the seed had
                // them.
                Assert.Equal("101:0,102:1,103:-1,201:0", server.Player.GetString("ActivityStates"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AnEventPackIsRefusedWithoutItsDiamonds()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // Diamond 10 overrides the seed's diamonds, so the 50-diamond price cannot be
                // paid.
                string screen = Run(server, "Diamond\t10\n", "tap _ActivityBtn\nwait 2\ntap PRE_ActivityItem(Clone)/btnGet#2\nwait 2\nscreen\n");
                // with payment on, the client offers the recharge and sends no purchase
                Assert.Contains("MsgBoxPanel/m_MsgTxt \"Not enough diamonds. Recharge now?\"", screen);
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("24/1 "));
                Assert.Contains(Money + "m_TicketTxt \"10\"", screen);
                Assert.Equal(5000, server.Player.GetInt("Coin"));
                // The states are those of the seed, with 102 still 0.
                Assert.Equal("101:0,102:0,103:-1,201:0", server.Player.GetString("ActivityStates"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AHolidayPointGiftIsTakenOnceItsDrawsAreReached()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // Opens the holiday panel and its point-gift list, dumps it, then claims the first
                // gift.
                string screen = Run(server, string.Empty, "tap _HolidayBtn\nwait 2\ntap _AddGiftBtn\nwait 1\nscreen\n"
                    + "tap HolidayAddGiftItem(Clone)/_GetBtn#1\nwait 2\nscreen\n");
                string holiday = "UICamera/_uiLayerC/HolidayActivityPanel(Clone)/";
                string gift = holiday + "_AddGiftCon/_UList/_goItemParent/HolidayAddGiftItem(Clone)/";
                // the board and the draw prices, then the gifts: 3 draws reach the first, not the second
                Assert.Contains(holiday + "_lstPos_13/HolidayItem(Clone)/_NumTxt \"20\"", screen);
                Assert.Contains(holiday + "_goBtnCon/_ScendPriceTxt \"900\"", screen);
                // Progress is capped at the need on a reached gift (100/100). The seeded 3 draws
                // show as 300 on the 500 gift, which stays Not reached.
                Assert.Contains(gift + "_NeedValueTxt \"100/100\"", screen);
                Assert.Contains(gift + "_NeedValueTxt \"300/500\"", screen);
                Assert.Contains(gift + "_GetBtn/_GetBtnTxt \"Not reached\"", screen);
                Assert.Contains("MsgBoxPanel/m_MsgTxt \"Claimed.\"", screen);
                Assert.Contains(gift + "_GetImg", screen);
                // One 16/10 request, after which HolidayGifts lists gift 1.
                Assert.Contains(server.GetRequestLog(), r => r == "16/10 10001,1,1");
                Assert.Equal("1", server.Player.GetString("HolidayGifts"));
                // The gift's five of item 800001 come on top of whatever the shared seed holds,
                // taken as 0 if the seed has none.
                ItemState seeded = PlayerState.Load(Path.Combine(AppContext.BaseDirectory, "player.txt")).GetItem(800001);
                Assert.Equal((seeded != null ? seeded.m_iCount : 0) + 5, server.Player.GetItem(800001).m_iCount);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TenLuckyCardsAreDrawnForTheirDiamondsAndCountTowardThePointGifts()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // 1000 diamonds cover the ten-draw price of 900 shown on the panel, leaving 100.
                string screen = Run(server, "Diamond\t1000\n", "tap _HolidayBtn\nwait 2\ntap _ScendBtn\nwait 6\nscreen\n");
                // The second argument of 16/7 is the number of draws, 10.
                Assert.Contains(server.GetRequestLog(), r => r == "16/7 10001,10,1");
                // the ten prizes turned up on the result, the price paid
                Assert.Contains("HolidayActivityPanel(Clone)/_AwardCon/_TenTimesCon", screen);
                Assert.Contains(Money + "m_TicketTxt \"100\"", screen);
                Assert.Equal(100, server.Player.GetInt("Diamond"));
                // HolidayDraws goes from the seeded 3 to 13, the count the point gifts measure
                // against.
                Assert.Equal(13, server.Player.GetInt("HolidayDraws"));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
