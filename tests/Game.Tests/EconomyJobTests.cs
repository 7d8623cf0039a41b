/*
 * Tests that drive the player program from its login through scripted taps, waits and screen
 * dumps, then check three things: the dumped screen text, the server's request log and the
 * server's saved player. Run and RunOnSeed build a fresh copy of the assets and a seed player
 * file, start the given GameServerHost on them and run the player to its quit; each test builds
 * its server, calls one of them and stops the server in finally. Row picks one list row's lines
 * out of a dump. The player's dumps are split on the "MainThreadService" line that ends each
 * screen. The tests share the "Engine" collection, so xUnit runs them one at a time.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The economy jobs, from the program's start: the bag (selling, using, opening a crate), the shop (buying a
    /// good, the diamond shortfall), buying coin with diamonds, the recruit draw, the recharge screens and the month
    /// cards (unpaid).
    /// </summary>
    [Collection("Engine")]
    public class EconomyJobTests
    {
        /// <summary>
        /// Path prefixes of the dumped objects; each dump line is a path, optionally followed by
        /// the object's quoted text, so a prefix plus a child name plus a quoted string matches one
        /// exact line.
        /// </summary>
        private const string Bag = "UICamera/_uiLayerB/PRE_BagPanel(Clone)/";
        private const string Shop = "UICamera/_uiLayerB/PRE_ShopPanel(Clone)/";
        /// <summary>
        /// A message box's text line; the assertions append the expected text in quotes.
        /// </summary>
        private const string Msg = "MsgBoxPanel/m_MsgTxt ";
        private const string BagItem = "bagRect/List/_goItemParent/_goItemPrefab(Clone)";
        /// <summary>
        /// Each shop good's row; rows repeat this path, told apart only by their children.
        /// </summary>
        private const string Good = Shop + "m_Content/Good(Clone)";

        // the lines of the last list row (of the item path given) that shows the item of this name
        private static string Row(string screen, string item, string name)
        {
            // The dump is split on the row's own header line (the path alone, then a newline), so
            // each piece starts right after one row's header. Only the leading lines under that
            // path are kept and rejoined, which drops whatever follows the row. Last takes the
            // latest matching row, so a later dump's state wins: after a sale the Iron Ore row
            // read here shows 8, not the 10 of the first dump. If no row carries the name, Last
            // throws and the test fails.
            return screen.Split(item + "\n").Select(r => string.Concat(r.Split('\n').TakeWhile(l => l.StartsWith(item + "/")).Select(l => l + "\n")))
                .Last(r => r.Contains("/nameLb \"" + name + "\""));
        }

        // the player started after a login, on the server's seed with the bag holding only the items given
        // (iron ore, stamina rations, a supply crate by default) and the lines given
        private static string Run(GameServerHost server, string seedLines, string input, string items = null)
        {
            // A fresh asset copy per run, so a seed written here never leaks into another test.
            string copy = PlayerRun.CopyAssets(null);
            string seed = Path.Combine(copy, "player.txt");
            // The shipped seed, read from the test output folder.
            string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "player.txt"));
            // All of the shipped seed's "Item" lines are dropped and the items given take their
            // place, so the bag holds exactly those. The default is ten of 800001, two of 200001
            // and one of 400001. seedLines is appended after the items' closing newline, so it
            // must be whole lines.
            File.WriteAllText(seed, string.Join("\n", lines.Where(l => !l.StartsWith("Item\t"))) + "\n"
                + (items ?? "Item\t800001\t10\t0\nItem\t200001\t2\t0\nItem\t400001\t1\t0\n") + seedLines);
            // The server is started here rather than by the test, so a server assertion is only
            // valid after Run returns.
            server.Start(copy, seed);
            // quit is appended so the player always ends and the call returns its whole dump.
            return PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), PlayerRun.Login + input + "quit\n");
        }

        // the player started after a login, on the shipped seed as it is
        private static string RunOnSeed(GameServerHost server, string input)
        {
            // Unlike Run, keeps the shipped seed's own bag, which holds the shard, the trinkets
            // and the exchange cards the later tests need.
            string copy = PlayerRun.CopyAssets(null);
            server.Start(copy, Path.Combine(AppContext.BaseDirectory, "player.txt"));
            return PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), PlayerRun.Login + input + "quit\n");
        }

        /// <summary>
        /// Two of the ten iron ore are sold at 50 coin each: the plus button raises the count from
        /// 1 to 2, giving "2/10" and a price of 100. Coin goes from 5000 to 5100 and the bag keeps
        /// 8.
        /// </summary>
        [Fact]
        public void BagSellsTheSelectedItemForItsPrice()
        {
            // Constructed outside the try; Run starts it, and finally stops it even when the run
            // or an assertion throws.
            GameServerHost server = new GameServerHost();
            try
            {
                // Four dumps: the bag, the sell panel after the plus, the sale's message, and the
                // bag once the message's button is tapped.
                string screen = Run(server, string.Empty, "tap _goCangKuBtn\nwait 1\nscreen\ntap introRect/LeftBtn\nwait 1\n"
                    + "tap sellRect/PlusBtn\nwait 1\nscreen\ntap sellRect/SellBtn\nwait 2\nscreen\ntap MsgBoxPanel/m_ConfirmBtn\nwait 1\nscreen\n");
                // The bag lists the seeded iron ore.
                Assert.Contains(Bag + BagItem + "/nameLb \"Iron Ore\"", screen);
                Assert.Contains(Bag + "introRect/LeftBtn/LeftLb \"Sell\"", screen);
                Assert.Contains(Bag + "sellRect/Count \"2/10\"", screen);
                // 100 is the price of the 2 selected, not of the whole stack.
                Assert.Contains(Bag + "sellRect/GetMoney \"100\"", screen);
                Assert.Contains(Msg + "\"Sold.\"", screen);
                Assert.Contains("PlayerMoneyInfo(Clone)/m_GoldTxt \"5100\"", screen);
                // Checked on the server's saved player as well as on screen, so a client-only
                // change would fail here.
                Assert.Equal(8, server.Player.GetItem(800001).m_iCount);
                Assert.Equal(5100, server.Player.GetInt("Coin"));
                // the message's button refreshes the bag
                Assert.Contains(BagItem + "/numbg/num \"8\"", Row(screen, Bag + BagItem, "Iron Ore"));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// With the default bag, row 3 is the crate and row 2 the ration. The crate opens into
        /// three iron ore (10 + 3 = 13) and is gone. Using one ration leaves 1 and raises stamina
        /// from 60 to 80.
        /// </summary>
        [Fact]
        public void BagOpensTheCrateIntoItsAwardAndUsesTheRation()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // Three dumps: the crate's detail, the ration's detail before use, and its detail
                // after use; the test indexes them in that order.
                string screen = Run(server, string.Empty, "tap _goCangKuBtn\nwait 1\ntap " + BagItem + "#3\nwait 1\nscreen\n"
                    + "tap introRect/RightBtn\nwait 2\ntap " + BagItem + "#2\nwait 1\nscreen\ntap introRect/RightBtn\nwait 2\nscreen\n");
                Assert.Contains(Bag + "introRect/bagItem/nameLb \"Supply Crate\"", screen);
                Assert.Contains(Bag + "introRect/RightBtn/RightLb \"Use\"", screen);
                // the detail's count line, for one item as for two, and after a ration is used
                string[] screens = screen.Split("MainThreadService");
                // "Owned" is the detail's count line; it shows for a single item as well.
                Assert.Contains(Bag + "introRect/bagItem/num \"Owned: 1\"", screens[0]);
                Assert.Contains(Bag + "introRect/bagItem/num \"Owned: 2\"", screens[1]);
                Assert.Contains(Bag + "introRect/bagItem/num \"Owned: 1\"", screens[2]);
                // the crate's three iron ore join the ten in the bag, the crate is gone
                Assert.Contains(Bag + BagItem + "/numbg/num \"13\"", screen);
                // The crate's contents are added to the existing stack rather than making a new
                // row.
                Assert.Equal(13, server.Player.GetItem(800001).m_iCount);
                Assert.Equal(0, server.Player.GetItem(400001).m_iCount);
                // a ration gives its 20 stamina
                Assert.Contains(Bag + "introRect/bagItem/nameLb \"Stamina Ration\"", screen);
                // One of the two rations is spent.
                Assert.Equal(1, server.Player.GetItem(200001).m_iCount);
                // one left: the row shows no count
                Assert.DoesNotContain("/num ", Row(screen, Bag + BagItem, "Stamina Ration"));
                // 60 at the start plus the ration's 20.
                Assert.Equal(80, server.Player.GetInt("Strength"));
                // The log's lines take the form "a/b args"; the crate open and the ration use each
                // appear with the item id after the player id 10001.
                Assert.Contains(server.GetRequestLog(), r => r == "7/7 10001,400001");
                Assert.Contains(server.GetRequestLog(), r => r == "7/2 10001,200001,False");
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// The first good, iron ore, costs 200 coin and adds five to the ten owned (15), so coin
        /// drops from 5000 to 4800. Because the good is limited to one per refresh, it then shows
        /// as sold out, and the server records its id under ShopSold1.
        /// </summary>
        [Fact]
        public void ShopSellsAGoodOnceForItsPrice()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the bag first: it shows the panels' layer, which the shop needs
                string screen = Run(server, string.Empty, "tap _goCangKuBtn\nwait 1\ntap bagRect/CloseBtn\nwait 1\n"
                    + "tap _goShopBtn\nwait 2\nscreen\ntap m_Content/Good(Clone)#1\nwait 1\nscreen\ntap m_GoodsBuyPanel/m_BuyBtn\nwait 2\nscreen\n");
                // The first dumps show the good before it is bought.
                Assert.Contains(Shop + "m_Content/Good(Clone)/m_GoodNameLb \"Iron Ore\"", screen);
                Assert.Contains(Shop + "m_Content/Good(Clone)/m_ResPriceLb \"200\"", screen);
                // The buy panel reports the bag's count before the purchase.
                Assert.Contains(Shop + "m_GoodsBuyPanel/m_GoodOwnedNumLb \"10\"", screen);
                Assert.Contains(Shop + "m_Content/Good(Clone)/m_SoldOutImg", screen);
                // the limit line on the goods with a buying limit only
                Assert.Contains(Good + "/m_BuyLimit/m_ButLimitTxt \"One per refresh\"", Row(screen, Good, "Iron Ore"));
                Assert.DoesNotContain("m_ButLimitTxt", Row(screen, Good, "Supply Crate"));
                // 5000 minus the 200 price.
                Assert.Contains("PlayerMoneyInfo(Clone)/m_GoldTxt \"4800\"", screen);
                Assert.Equal(15, server.Player.GetItem(800001).m_iCount);
                Assert.Equal(4800, server.Player.GetInt("Coin"));
                // The server's record of goods sold out in shop 1.
                Assert.Equal("1001", server.Player.GetString("ShopSold1"));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// Runs on the shipped seed, which holds five Jade Seal Shards (600201) and three trinkets
        /// (200002). Synthesis costs 1000 coin, taking coin from 5000 to 4000. The auto-sell then
        /// sells the three trinkets at 30 each for 90, which gives the 4090 checked below.
        /// </summary>
        [Fact]
        public void BagSynthesizesAShardAndTheShopAutoSellsTheTrinkets()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the third item of the bag is the Jade Seal Shard; the shop's goods reply opens the auto-sell
                string screen = RunOnSeed(server, "tap _goCangKuBtn\nwait 1\ntap " + BagItem + "#3\nwait 1\ntap introRect/RightBtn\nwait 1\n"
                    + "screen\ntap synRect/SynBtn\nwait 2\nscreen\ntap bagRect/CloseBtn\nwait 1\ntap _goShopBtn\nwait 2\nscreen\n"
                    + "tap PRE_AutoSellPanel(Clone)/OkBtn\nwait 2\nscreen\n");
                // The synthesis panel names its product and its coin cost.
                Assert.Contains(Bag + "synRect/MainItem/nameLb \"Jade Seal\"", screen);
                Assert.Contains(Bag + "synRect/CostNum \"1000\"", screen);
                Assert.Contains(Msg + "\"Synthesized.\"", screen);
                Assert.Contains(Bag + BagItem + "/nameLb \"Jade Seal\"", screen);
                // the seal and the crate are one each: their rows show no count
                string bag = screen.Substring(0, screen.IndexOf("PRE_ShopPanel", StringComparison.Ordinal));
                // With one of an item, the row carries no count line at all.
                Assert.DoesNotContain("/num ", Row(bag, Bag + BagItem, "Jade Seal"));
                Assert.DoesNotContain("/num ", Row(bag, Bag + BagItem, "Supply Crate"));
                // five shards and 1000 coin (ComposeItem_Common) make the seal
                Assert.Contains(server.GetRequestLog(), r => r == "7/4 10001,900001");
                // All five shards are used up and one seal is made.
                Assert.Equal(0, server.Player.GetItem(600201).m_iCount);
                Assert.Equal(1, server.Player.GetItem(900001).m_iCount);
                // the three trinkets at 30 coin each
                string sell = "UICamera/_uiLayerC/PRE_AutoSellPanel(Clone)/";
                Assert.Contains(sell + "wList/_goItemParent/_goItemPrefab(Clone)/Name \"Old TrinketX3\"", screen);
                // 3 × 30.
                Assert.Contains(sell + "PriceLb \"90\"", screen);
                Assert.Contains(Msg + "\"Sold.\"", screen);
                Assert.Contains("PlayerMoneyInfo(Clone)/m_GoldTxt \"4090\"", screen);
                Assert.Equal(0, server.Player.GetItem(200002).m_iCount);
                // 5000 − 1000 + 90.
                Assert.Equal(4090, server.Player.GetInt("Coin"));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// Shop 1 allows one refresh a day, for 20 diamonds: diamonds go from 100 to 80 and
        /// ShopRefresh1 counts 1. The second tap is refused on screen, and the log holds exactly
        /// one refresh request.
        /// </summary>
        [Fact]
        public void ShopRefreshesOnceForItsPriceThenNoMore()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = Run(server, string.Empty, "tap _goCangKuBtn\nwait 1\ntap bagRect/CloseBtn\nwait 1\n"
                    + "tap _goShopBtn\nwait 2\ntap m_RefreshBtn\nwait 1\nscreen\ntap ResMsgBox/m_OKBtn\nwait 2\nscreen\n"
                    + "tap m_RefreshBtn\nwait 1\nscreen\n");
                // RefreshPay_Common: shop 1's one refresh a day costs 20 diamonds
                Assert.Contains(Shop + "ResMsgBox/m_ResNumLb \"20\"", screen);
                // Read before the refresh, so the count is still 0.
                Assert.Contains(Shop + "ResMsgBox/m_UsedCountLb \"Refreshes made today: 0\"", screen);
                Assert.Contains("PlayerMoneyInfo(Clone)/m_TicketTxt \"80\"", screen);
                Assert.Contains(Msg + "\"No purchases left today.\"", screen);
                // Single fails both when the request is missing and when a second one went
                // through.
                Assert.Single(server.GetRequestLog().FindAll(r => r == "16/3 10001,1"));
                Assert.Equal(80, server.Player.GetInt("Diamond"));
                Assert.Equal(1, server.Player.GetInt("ShopRefresh1"));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// The third good costs more than the 100 diamonds held, so the client offers the recharge
        /// instead of buying. No purchase request (16/2) appears in the log and the diamonds are
        /// untouched.
        /// </summary>
        [Fact]
        public void ShopGoodBeyondTheDiamondsOffersTheRechargeAndSendsNoPurchase()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = Run(server, string.Empty, "tap _goCangKuBtn\nwait 1\ntap bagRect/CloseBtn\nwait 1\n"
                    + "tap _goShopBtn\nwait 2\ntap m_Content/Good(Clone)#3\nwait 1\ntap m_GoodsBuyPanel/m_BuyBtn\nwait 1\nscreen\n");
                Assert.Contains(Msg + "\"Not enough diamonds. Recharge now?\"", screen);
                // The client itself stops the purchase; none is sent to the server.
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("16/2 "));
                Assert.Equal(100, server.Player.GetInt("Diamond"));
            }
            finally
            {
                server.Stop();
            }
        }
        /// <summary>
        /// Three coin purchases at 10, 20 and 40 diamonds take 100 down to 30, and each adds 1500
        /// coin, taking 5000 to 9500. The fourth is refused by the client, so the log holds exactly
        /// three 16/4 requests.
        /// </summary>
        [Fact]
        public void DiamondsBuyCoinAtRisingPricesUpToTheDailyLimit()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // Each purchase is one tap and a wait; three run back to back before the next
                // dump.
                string buy = "tap DiamondToResPanel(Clone)/BuyBtn\nwait 2\n";
                string screen = Run(server, string.Empty, "tap _goCangKuBtn\nwait 1\ntap bagRect/CloseBtn\nwait 1\n"
                    + "tap m_AddCoinBtn\nwait 1\nscreen\n" + buy + buy + buy + "screen\n" + buy + "screen\n");
                string panel = "UICamera/_uiLayerC/DiamondToResPanel(Clone)/";
                Assert.Contains(panel + "Title \"Buy coin\"", screen);
                Assert.Contains(panel + "DiamondCastNum \"10\"", screen);
                Assert.Contains(panel + "ResGetNum \"1500\"", screen);
                // 10, 20 and 40 diamonds (Rebuy_Common) for 1500 coin each (role level 5: 5*100+1000)
                Assert.Contains("PlayerMoneyInfo(Clone)/m_TicketTxt \"30\"", screen);
                Assert.Contains("PlayerMoneyInfo(Clone)/m_GoldTxt \"9500\"", screen);
                // All three of VIP 0's daily purchases are used.
                Assert.Contains(panel + "RemainValueTxt \"0/3\"", screen);
                // the fourth is refused by the client: no purchases left at VIP 0
                Assert.Contains(Msg + "\"No purchases left today.\"", screen);
                Assert.Equal(3, server.GetRequestLog().FindAll(r => r.StartsWith("16/4 ")).Count);
                Assert.Equal(30, server.Player.GetInt("Diamond"));
                Assert.Equal(9500, server.Player.GetInt("Coin"));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// Buying coin first spends 10 diamonds, leaving 90. One stamina purchase at 50 leaves 40
        /// and adds 60 stamina (60 to 120), and the second tap meets the shortfall message. The
        /// assertions also expect exactly two "16/5 10001" lines in the log, while the server
        /// counts one purchase in UsedStrenthCount.
        /// </summary>
        [Fact]
        public void DiamondsBuyStaminaUntilTooFewAreLeft()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // one coin purchase (10 diamonds), then stamina at 50 diamonds: the second finds 40
                string panel = "DiamondToResPanel(Clone)/";
                // The coin panel is cancelled before the stamina panel opens, which reuses the
                // same DiamondToResPanel path.
                string screen = Run(server, string.Empty, "tap m_AddCoinBtn\nwait 1\ntap " + panel + "BuyBtn\nwait 2\n"
                    + "tap " + panel + "CancelBtn\nwait 1\ntap m_AddPhyaicalBtn\nwait 1\ntap " + panel + "UseBtn\nwait 2\nscreen\n"
                    + "tap " + panel + "UseBtn\nwait 2\nscreen\n");
                Assert.Contains(panel + "Title \"Buy stamina\"", screen);
                Assert.Contains(panel + "DiamondCastNum \"50\"", screen);
                Assert.Contains(panel + "ResGetNum \"60\"", screen);
                // One of the two daily stamina purchases is left.
                Assert.Contains(panel + "RemainValueTxt \"1/2\"", screen);
                Assert.Contains("PlayerMoneyInfo(Clone)/m_TicketTxt \"40\"", screen);
                Assert.Contains(Msg + "\"Not enough diamonds. Recharge now?\"", screen);
                Assert.Equal(2, server.GetRequestLog().FindAll(r => r == "16/5 10001").Count);
                // 100 − 10 − 50.
                Assert.Equal(40, server.Player.GetInt("Diamond"));
                Assert.Equal(120, server.Player.GetInt("Strength"));
                Assert.Equal(1, server.Player.GetInt("UsedStrenthCount"));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// The preview lists the pool's heroes in separate lists for R and SR, and has a heading
        /// for SSR.
        /// </summary>
        [Fact]
        public void RecruitPoolPreviewListsTheHeroesByRarity()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // The waits let the recruit panel load, then the preview open.
                string screen = Run(server, string.Empty, "tap _YanFaBtn\nwait 3\ntap previewBtn\nwait 1\nscreen\n");
                string preview = "UICamera/_uiLayerB/RecruitPanel(Clone)/PreviewPanel/";
                Assert.Contains(preview + "Title \"Heroes in the recruit pool\"", screen);
                Assert.Contains(preview + "RList/_goItemParent/_goItemPrefab(Clone)/heroName \"Zhao Lin\"", screen);
                Assert.Contains(preview + "SRList/_goItemParent/_goItemPrefab(Clone)/heroName \"Wei Tong\"", screen);
                Assert.Contains(preview + "SSRtext \"Rarity SSR\"", screen);
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// A coin draw that is free costs nothing: coin stays 5000, zone entry 4 counts one free
        /// draw, hero 1005 is added and the cool-down string is set. The 16-second wait covers the
        /// card's 9-second close and the award panel that follows.
        /// </summary>
        [Fact]
        public void RecruitFreeCoinDrawGivesTheCardsHeroAndStartsTheCoolDown()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the single draw shows the hero's card, which closes by itself after 9 s, then the award
                string screen = Run(server, string.Empty, "tap _YanFaBtn\nwait 3\nscreen\ntap m_CoinOnceBtn\nwait 16\nscreen\n");
                string panel = "UICamera/_uiLayerB/RecruitPanel(Clone)/";
                string award = "UICamera/_uiLayerB/RecruitAwardPanel(Clone)/";
                // The dump from before the draw shows the single draw's price and its free label.
                Assert.Contains(panel + "m_CoinOnePriceTxt \"10000\"", screen);
                Assert.Contains(panel + "m_CoinFreeTxt \"Free\"", screen);
                Assert.Contains(panel + "m_CoinOnceBtn \"Draw\"", screen);
                Assert.Contains(panel + "m_CoinTenTitleTxt \"Coin draws until a sure rare hero: 0\"", screen);
                Assert.Contains(award + "m_TitleTxt \"Coin recruit\"", screen);
                Assert.Contains(award + "m_ItemCon/m_AwardItem(Clone)/m_ItemName \"Ma Qiao\"", screen);
                // A single draw request for pool 4 reached the server.
                Assert.Contains(server.GetRequestLog(), r => r == "16/7 10001,4,0");
                // free: no coin taken, one free draw counted, the hero (LuckCard_Common 4's ChaperHero) joins
                Assert.Equal(5000, server.Player.GetInt("Coin"));
                // The draw is counted in the player's zone entry whose first field is 4.
                Assert.Equal(1, server.Player.m_Zones.Find(z => z[0] == 4)[1]);
                Assert.NotNull(server.Player.GetHero(1005));
                // Only checks that a cool-down value is set, not what it is.
                Assert.NotEqual(string.Empty, server.Player.GetString("RecruitCDCOIN_ONE"));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// The ten-draw costs more than the 5000 coin held, so the client offers to buy coin. No
        /// draw request (16/7) reaches the server and coin is unchanged.
        /// </summary>
        [Fact]
        public void RecruitTenDrawsBeyondTheCoinOffersToBuyCoinAndSendsNoDraw()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = Run(server, string.Empty, "tap _YanFaBtn\nwait 3\ntap m_CoinTenBtn\nwait 1\nscreen\n");
                Assert.Contains(Msg + "\"Not enough coin. Buy coin now?\"", screen);
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("16/7 "));
                Assert.Equal(5000, server.Player.GetInt("Coin"));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// Opens the first-recharge screen, its recharge list, one recharge row and the limited
        /// gift. The row count is checked through Split: each occurrence of the row's header line
        /// adds one piece, so 8 rows give 9 pieces. Because the recharge is never paid, no recharge
        /// request is logged, diamonds stay 100 and CountCoin stays 0.
        /// </summary>
        [Fact]
        public void RechargeScreensOpenAndAnUnpaidRechargeGrantsNothing()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the first recharge, whose button leads to the recharge list; back, then the limited gift
                string screen = Run(server, string.Empty, "tap _Recharge\nwait 2\nscreen\ntap m_InfoPanel/ConfirmBtn\nwait 2\nscreen\n"
                    + "tap m_WList/_goItemParent/_goItemPrefab(Clone)\nwait 3\nscreen\ntap BuyDiamondPanel(Clone)/m_BackBtn\nwait 1\n"
                    + "tap _LimtiedBtn\nwait 2\nscreen\n");
                string panel = "UICamera/_uiLayerB/BuyDiamondPanel(Clone)/";
                // The gift's resource and cost text as the panel renders them.
                Assert.Contains(panel + "_GiftInfo/ResTxt \"60+10\"", screen);
                Assert.Contains(panel + "_GiftInfo/CostTxt2 \"$4.99\"", screen);
                // the first recharge's award (InitValues_Common FIRST_RECHARGE_AWARD): five manuals and 20000 coin
                string award = panel + "m_InfoPanel/RechargeUList/_goItemParent/_goItemPrefab(Clone)/";
                Assert.Contains(award + "m_Item/m_BagItem/nameLb \"Manual\"", screen);
                // The same m_NumLb path carries both awards, told apart only by the quoted count.
                Assert.Contains(award + "m_NumLb \"20000\"", screen);
                // the cell's own count is the 0 that UMailItem.Init gives it, which hides it: only the award's "5" shows
                Assert.Contains(award + "m_NumLb \"5\"", screen);
                Assert.DoesNotContain(award + "m_Item/m_BagItem/numbg", screen);
                // one row for each recharge of Recharge_Common (two of diamonds, two month cards), in two screens
                string row = panel + "RechargePanel/m_RechargePanel/m_WList/_goItemParent/_goItemPrefab(Clone)\n";
                // 4 rows in each of the 2 list dumps.
                Assert.Equal(2 * 4, screen.Split(row).Length - 1);
                // the channel SDK answers unpaid: no recharge reaches the server, no diamonds
                System.Collections.ArrayList jq = Client2ServerList.GetInst().C2S_SHOP_RECHARGE_JQ;
                // The trailing space stops the key from matching a longer one with the same
                // prefix.
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith((byte)jq[1] + "/" + (byte)jq[2] + " "));
                Assert.Equal(100, server.Player.GetInt("Diamond"));
                Assert.Equal(0, server.Player.GetInt("CountCoin"));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// The quest panel's two month cards are checked by name and reward. The first card's
        /// button opens the recharge list, where row 3 is that card, and that row's tap pays
        /// nothing. So the card's "Buy" label is found in both dumps, MonthCardEnd3 stays empty and
        /// diamonds stay 100.
        /// </summary>
        [Fact]
        public void MonthCardsShowInTheQuestsAndAnUnpaidCardStaysUnbought()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // a card's button leads to the recharge list, whose third row is that card
                string screen = Run(server, string.Empty, "tap _TaskBtn\nwait 1\nscreen\ntap m_MonthCardItemArr_0/m_OKBtn\nwait 2\n"
                    + "tap m_WList/_goItemParent/_goItemPrefab(Clone)#3\nwait 3\ntap BuyDiamondPanel(Clone)/m_BackBtn\nwait 1\nscreen\n");
                string card = "UICamera/_uiLayerB/PRE_QuestPanel(Clone)/m_QuestPanel/m_SV/m_MonthCardItemArr_";
                Assert.Contains(card + "0/m_NameLb \"Month Card: 100 diamonds a day\"", screen);
                Assert.Contains(card + "0/m_ResLb \"3000 diamonds over 30 days\"", screen);
                Assert.Contains(card + "1/m_NameLb \"Supreme Card: 250 diamonds a day\"", screen);
                // unpaid: the card is still to buy, no recharge reached the server
                Assert.Equal(2, screen.Split(card + "0/m_OKBtnLb \"Buy\"").Length - 1);
                // the recharge screen's back button (its sound, Audio_Client 2, over the heroes list) closes it
                Assert.DoesNotContain("UICamera/_uiLayerB/BuyDiamondPanel(Clone)\n", screen);
                System.Collections.ArrayList jq = Client2ServerList.GetInst().C2S_SHOP_RECHARGE_JQ;
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith((byte)jq[1] + "/" + (byte)jq[2] + " "));
                // An empty end value means the card was never bought.
                Assert.Equal(string.Empty, server.Player.GetString("MonthCardEnd3"));
                Assert.Equal(100, server.Player.GetInt("Diamond"));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// Runs on the shipped seed, which holds ten exchange cards (800019). Two exchanges at five
        /// each use them all up and bring two manuals each. A third exchange is logged too and
        /// answered with the shortfall message. Manuals end at 3 + 4 = 7; the point gift adds five
        /// iron ore to the ten held, giving 15.
        /// </summary>
        [Fact]
        public void HolidayShopSellsForExchangeCardsAndTheBagCountsWhatWasGained()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // two manuals for five of the ten exchange cards, twice, a third refused; then the first point gift
                // (five iron ore) and the bag
                string good = "HolidayShopItem(Clone)/_ExchangeBtn#1\nwait 2\n";
                string screen = RunOnSeed(server, "tap _HolidayBtn\nwait 2\ntap _ShopBtn\nwait 1\nscreen\ntap " + good + "tap " + good
                    + "screen\ntap " + good + "screen\ntap _ShopCon/_MaskImg\nwait 1\ntap _AddGiftBtn\nwait 1\n"
                    + "tap HolidayAddGiftItem(Clone)/_GetBtn#1\nwait 2\ntap _goCangKuBtn\nwait 1\nscreen\n");
                string item = "UICamera/_uiLayerC/HolidayActivityPanel(Clone)/_ShopCon/_UList/_goItemParent/HolidayShopItem(Clone)/";
                Assert.Contains(item + "_NameTxt \"Manual\"", screen);
                Assert.Contains(item + "_PriceTxt \"x5\"", screen);
                // Read before any exchange, against a limit of 3.
                Assert.Contains(item + "_LimitNumTxt \"Bought 0/3\"", screen);
                Assert.Contains(Msg + "\"Exchanged.\"", screen);
                Assert.Contains(item + "_LimitNumTxt \"Bought 2/3\"", screen);
                Assert.Contains(Msg + "\"Not enough exchange cards.\"", screen);
                // All three exchanges reach the server, including the refused third.
                Assert.Equal(3, server.GetRequestLog().FindAll(r => r == "16/9 10001,1,1").Count);
                // The server records 2 bought of holiday good 1.
                Assert.Equal("1:2", server.Player.GetString("HolidayShop"));
                // 10 − 2 × 5.
                Assert.Equal(0, server.Player.GetItem(800019).m_iCount);
                // the bag adds what each reply gained: 3 + 4 manuals, 10 + 5 iron ore
                Assert.Equal(7, server.Player.GetItem(300002).m_iCount);
                Assert.Equal(15, server.Player.GetItem(800001).m_iCount);
                // The bag's rows show these server totals.
                Assert.Contains(BagItem + "/numbg/num \"7\"", Row(screen, Bag + BagItem, "Manual"));
                Assert.Contains(BagItem + "/numbg/num \"15\"", Row(screen, Bag + BagItem, "Iron Ore"));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
