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
        private const string Bag = "UICamera/_uiLayerB/PRE_BagPanel(Clone)/";
        private const string Shop = "UICamera/_uiLayerB/PRE_ShopPanel(Clone)/";
        private const string Msg = "MsgBoxPanel/m_MsgTxt ";
        private const string BagItem = "bagRect/List/_goItemParent/_goItemPrefab(Clone)";

        // the player started after a login, on the server's seed with the bag holding only the items given
        // (iron ore, stamina rations, a supply crate by default) and the lines given
        private static string Run(GameServerHost server, string seedLines, string input, string items = null)
        {
            string copy = PlayerRun.CopyAssets(null);
            string seed = Path.Combine(copy, "player.txt");
            string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "player.txt"));
            File.WriteAllText(seed, string.Join("\n", lines.Where(l => !l.StartsWith("Item\t"))) + "\n"
                + (items ?? "Item\t800001\t10\t0\nItem\t200001\t2\t0\nItem\t400001\t1\t0\n") + seedLines);
            server.Start(copy, seed);
            return PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), PlayerRun.Login + input + "quit\n");
        }

        [Fact]
        public void BagSellsTheSelectedItemForItsPrice()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = Run(server, string.Empty, "tap _goCangKuBtn\nwait 1\nscreen\ntap introRect/LeftBtn\nwait 1\n"
                    + "tap sellRect/PlusBtn\nwait 1\nscreen\ntap sellRect/SellBtn\nwait 2\nscreen\n");
                Assert.Contains(Bag + BagItem + "/nameLb \"Iron Ore\"", screen);
                Assert.Contains(Bag + "introRect/LeftLb \"Sell\"", screen);
                Assert.Contains(Bag + "sellRect/Count \"2/10\"", screen);
                Assert.Contains(Bag + "sellRect/GetMoney \"100\"", screen);
                Assert.Contains(Msg + "\"Sold.\"", screen);
                Assert.Contains("PlayerMoneyInfo(Clone)/m_GoldTxt \"5100\"", screen);
                Assert.Equal(8, server.Player.GetItem(800001).m_iCount);
                Assert.Equal(5100, server.Player.GetInt("Coin"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void BagOpensTheCrateIntoItsAwardAndUsesTheRation()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = Run(server, string.Empty, "tap _goCangKuBtn\nwait 1\ntap " + BagItem + "#3\nwait 1\nscreen\n"
                    + "tap introRect/RightBtn\nwait 2\ntap " + BagItem + "#2\nwait 1\nscreen\ntap introRect/RightBtn\nwait 2\nscreen\n");
                Assert.Contains(Bag + "introRect/bagItem/nameLb \"Supply Crate\"", screen);
                Assert.Contains(Bag + "introRect/RightLb \"Use\"", screen);
                // the crate's three iron ore join the ten in the bag, the crate is gone
                Assert.Contains(Bag + BagItem + "/num \"13\"", screen);
                Assert.Equal(13, server.Player.GetItem(800001).m_iCount);
                Assert.Equal(0, server.Player.GetItem(400001).m_iCount);
                // a ration gives its 20 stamina
                Assert.Contains(Bag + "introRect/bagItem/nameLb \"Stamina Ration\"", screen);
                Assert.Equal(1, server.Player.GetItem(200001).m_iCount);
                Assert.Equal(80, server.Player.GetInt("Strength"));
                Assert.Contains(server.GetRequestLog(), r => r == "7/7 10001,400001");
                Assert.Contains(server.GetRequestLog(), r => r == "7/2 10001,200001,False");
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ShopSellsAGoodOnceForItsPrice()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                // the bag first: it shows the panels' layer, which the shop needs
                string screen = Run(server, string.Empty, "tap _goCangKuBtn\nwait 1\ntap bagRect/CloseBtn\nwait 1\n"
                    + "tap _goShopBtn\nwait 2\nscreen\ntap m_Content/Good(Clone)#1\nwait 1\nscreen\ntap m_GoodsBuyPanel/m_BuyBtn\nwait 2\nscreen\n");
                Assert.Contains(Shop + "m_Content/Good(Clone)/m_GoodNameLb \"Iron Ore\"", screen);
                Assert.Contains(Shop + "m_Content/Good(Clone)/m_ResPriceLb \"200\"", screen);
                Assert.Contains(Shop + "m_GoodsBuyPanel/m_GoodOwnedNumLb \"10\"", screen);
                Assert.Contains(Shop + "m_Content/Good(Clone)/m_SoldOutImg", screen);
                Assert.Contains("PlayerMoneyInfo(Clone)/m_GoldTxt \"4800\"", screen);
                Assert.Equal(15, server.Player.GetItem(800001).m_iCount);
                Assert.Equal(4800, server.Player.GetInt("Coin"));
                Assert.Equal("1001", server.Player.GetString("ShopSold1"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ShopGoodBeyondTheDiamondsOffersTheRechargeAndSendsNoPurchase()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string screen = Run(server, string.Empty, "tap _goCangKuBtn\nwait 1\ntap bagRect/CloseBtn\nwait 1\n"
                    + "tap _goShopBtn\nwait 2\ntap m_Content/Good(Clone)#3\nwait 1\ntap m_GoodsBuyPanel/m_BuyBtn\nwait 1\nscreen\n");
                Assert.Contains(Msg + "\"Not enough diamonds. Recharge now?\"", screen);
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("16/2 "));
                Assert.Equal(100, server.Player.GetInt("Diamond"));
            }
            finally
            {
                server.Stop();
            }
        }
        [Fact]
        public void DiamondsBuyCoinAtRisingPricesUpToTheDailyLimit()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string buy = "tap DiamondToResPanel(Clone)/BuyBtn\nwait 2\n";
                string screen = Run(server, string.Empty, "tap _goCangKuBtn\nwait 1\ntap bagRect/CloseBtn\nwait 1\n"
                    + "tap m_AddCoinBtn\nwait 1\nscreen\n" + buy + buy + buy + "screen\n" + buy + "screen\n");
                string panel = "UICamera/_uiLayerC/DiamondToResPanel(Clone)/";
                Assert.Contains(panel + "Title \"Buy coin\"", screen);
                Assert.Contains(panel + "DiamondCastNum \"10\"", screen);
                Assert.Contains(panel + "ResGetNum \"1200\"", screen);
                // 10, 20 and 40 diamonds (Rebuy_Common) for 1200 coin each (role level 2: 2*100+1000)
                Assert.Contains("PlayerMoneyInfo(Clone)/m_TicketTxt \"30\"", screen);
                Assert.Contains("PlayerMoneyInfo(Clone)/m_GoldTxt \"8600\"", screen);
                Assert.Contains(panel + "RemainValueTxt \"0/3\"", screen);
                // the fourth is refused by the client: no purchases left at VIP 0
                Assert.Contains(Msg + "\"No purchases left today.\"", screen);
                Assert.Equal(3, server.GetRequestLog().FindAll(r => r.StartsWith("16/4 ")).Count);
                Assert.Equal(30, server.Player.GetInt("Diamond"));
                Assert.Equal(8600, server.Player.GetInt("Coin"));
            }
            finally
            {
                server.Stop();
            }
        }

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
                Assert.Contains(panel + "m_CoinOnePriceTxt \"10000\"", screen);
                Assert.Contains(panel + "m_CoinFreeTxt \"Free\"", screen);
                Assert.Contains(award + "m_TitleTxt \"Coin recruit\"", screen);
                Assert.Contains(award + "m_ItemCon/m_AwardItem(Clone)/m_ItemName \"Ma Qiao\"", screen);
                Assert.Contains(server.GetRequestLog(), r => r == "16/7 10001,4,0");
                // free: no coin taken, one free draw counted, the hero (LuckCard_Common 4's ChaperHero) joins
                Assert.Equal(5000, server.Player.GetInt("Coin"));
                Assert.Equal(1, server.Player.m_Zones.Find(z => z[0] == 4)[1]);
                Assert.NotNull(server.Player.GetHero(1005));
                Assert.NotEqual(string.Empty, server.Player.GetString("RecruitCDCOIN_ONE"));
            }
            finally
            {
                server.Stop();
            }
        }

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
                Assert.Contains(panel + "_GiftInfo/ResTxt \"60+10\"", screen);
                Assert.Contains(panel + "_GiftInfo/CostTxt2 \"$4.99\"", screen);
                // the first recharge's award (InitValues_Common FIRST_RECHARGE_AWARD): five manuals and 20000 coin
                string award = panel + "m_InfoPanel/RechargeUList/_goItemParent/_goItemPrefab(Clone)/";
                Assert.Contains(award + "m_Item/m_BagItem/nameLb \"Manual\"", screen);
                Assert.Contains(award + "m_NumLb \"20000\"", screen);
                // one row for each recharge of Recharge_Common (two of diamonds, two month cards), in two screens
                string row = panel + "RechargePanel/m_RechargePanel/m_WList/_goItemParent/_goItemPrefab(Clone)\n";
                Assert.Equal(2 * 4, screen.Split(row).Length - 1);
                // the channel SDK answers unpaid: no recharge reaches the server, no diamonds
                System.Collections.ArrayList jq = Client2ServerList.GetInst().C2S_SHOP_RECHARGE_JQ;
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith((byte)jq[1] + "/" + (byte)jq[2] + " "));
                Assert.Equal(100, server.Player.GetInt("Diamond"));
                Assert.Equal(0, server.Player.GetInt("CountCoin"));
            }
            finally
            {
                server.Stop();
            }
        }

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
                System.Collections.ArrayList jq = Client2ServerList.GetInst().C2S_SHOP_RECHARGE_JQ;
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith((byte)jq[1] + "/" + (byte)jq[2] + " "));
                Assert.Equal(string.Empty, server.Player.GetString("MonthCardEnd3"));
                Assert.Equal(100, server.Player.GetInt("Diamond"));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
