// Stand-in for the game server's economy handlers: the bag (ItemService replies: sell, use, open
// boxes, synthesize, auto-sell), the shops (the holiday points shop too) and the diamond purchases of coin, food, stamina and
// skill points (RoleResourseService replies), the recruit draw, the recharges, VIP and month cards
// (RechargeVipService replies). Each answer is computed from the request and the one player's
// state, with prices and limits from the same cfg.sqr tables the client reads, and written in the
// read order of the client's service for the reply's module.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    public class EconomyHandlers : Handlers
    {
        // ItemService sub-commands
        private const byte ITEM_SELL = 1;
        private const byte ITEM_USE = 2;
        private const byte ITEM_COMPOSE = 4;
        private const byte AUTO_SELL = 6;
        private const byte BOX_AWARD = 7;
        private const byte ALL_BOX_AWARD = 8;

        // RoleResourseService sub-commands
        private const byte SHOW_GOOD = 1;
        private const byte BUY_GOOD = 2;
        private const byte REFRESH_SHOP = 3;
        private const byte DIAMOND_COIN = 4;
        private const byte DIAMOND_STRENTH = 5;
        private const byte DIAMOND_FOOD = 6;
        private const byte RECRUIT_CARD = 7;
        private const byte DIAMOND_SKILL_POINT = 8;
        private const byte HOLIDAY_BUYGIFT_GOLD = 9;
        // HOLIDAY_BUYGIFT_GOLD results (RoleResourseService): 0 bought, -1 wrong request, -2 too few exchange
        // cards, -3 the good's limit reached; the price is paid in exchange cards
        private const int HOLIDAY_SHOP_OK = 0;
        private const int HOLIDAY_SHOP_WRONG = -1;
        private const int HOLIDAY_SHOP_TOO_FEW = -2;
        private const int HOLIDAY_SHOP_LIMIT = -3;
        private const int EXCHANGE_CARD = 800019;

        // RechargeVipService sub-commands
        private const byte GET_MONTH_AWARD = 4;
        // the month cards of Recharge_Common (MonthCardData.InitCfgData: ShoppingType op_Card_Month, op_Card_Old)
        private static readonly string[] MONTH_CARD_TYPES = { "2", "3" };

        // RECRUIT_CARD: the draws of each LuckCard_Common card (RecruitPanel's buttons: 1 diamond
        // once, 2 diamond ten, 4 coin once, 5 coin ten, 6 coin hundred, 7 special ten, 8 material once)
        private static readonly Dictionary<int, int> RECRUIT_DRAWS = new Dictionary<int, int>
        {
            { 1, 1 }, { 2, 10 }, { 4, 1 }, { 5, 10 }, { 6, 100 }, { 7, 10 }, { 8, 1 },
        };
        // the price paid (RoleResourseService's useType): 1 diamonds, 2 coin, 3 / 4 a ticket item
        // (InitValues_Common SINGLE_ / MULTI_PREMIUM_DRAW_TICKET) when the player holds one, else diamonds
        private const int USE_DIAMOND = 1;
        private const int USE_COIN = 2;
        private const int USE_ZENGYUAN = 3;
        private const int USE_YANFA = 4;
        private const int DRAWN_HERO = 1;

        // the item config tables by item type (ItemData.ConfigLists: index = type - 1)
        private static readonly string[] ITEM_TABLES =
        {
            "GovPostItem_Common", "FunctionItem_Common", "ExpItem_Common", "BoxAwardItem_Common",
            "HeroDeedsItem_Common", "PieceItem_Common", "TacticItem_Common", "BasicItem_Common",
            "ComposeItem_Common", "EffectItem_Common", "Weapon_Common",
        };

        public EconomyHandlers(GameServerHost host)
            : base(host)
        {
        }

        public void Register()
        {
            Client2ServerList c2s = Client2ServerList.GetInst();
            m_Host.Register(c2s.C2S_ITEM_SELL, OnItemSell);
            m_Host.Register(c2s.C2S_ITEM_USE, OnItemUse);
            m_Host.Register(c2s.C2S_ITEM_BOX_AWARD, req => OnBoxAward(req, false));
            m_Host.Register(c2s.C2S_ITEM_BOX_AWARD_ALL, req => OnBoxAward(req, true));
            m_Host.Register(c2s.C2S_ITEM_COMPOSE, OnItemCompose);
            m_Host.Register(c2s.C2S_ITEM_AUTO_SELL, OnAutoSell);
            m_Host.Register(c2s.C2S_GET_GOODS, OnGetGoods);
            m_Host.Register(c2s.C2S_BUY_GOOD, OnBuyGood);
            m_Host.Register(c2s.C2S_REFRESH_GOODS, OnRefreshGoods);
            m_Host.Register(c2s.C2S_DIAMOND_COIN, req => OnDiamondToRes(req, DIAMOND_COIN, "Coin"));
            m_Host.Register(c2s.C2S_DIAMOND_FOOD, req => OnDiamondToRes(req, DIAMOND_FOOD, "Food"));
            m_Host.Register(c2s.C2S_DIAMOND_STRENTH, OnDiamondStrength);
            m_Host.Register(c2s.C2S_DIAMOND_SKILL_POINT, OnDiamondSkillPoint);
            // DIAMOND_CMD 7 serves both the recruit draw and the holiday lucky cards (the same
            // layout): the one handler hands a running holiday's card to QuestHandlers.OnLuckCard.
            QuestHandlers holiday = new QuestHandlers(m_Host);
            m_Host.Register(c2s.C2S_RECRUIT_COIN, req => holiday.LuckCardHoliday(req.GetInt(1)) != null ? holiday.OnLuckCard(req) : OnRecruit(req));
            m_Host.Register(c2s.C2S_SHOP_GET_MONTH_AWARD, OnGetMonthAward);
            m_Host.Register(c2s.C2S_HOLIDAY_BUYGIFT_GOLD, OnHolidayShop);
        }

        #region items
        /// <summary>
        /// The item's config cell (its type's table), null when missing.
        /// </summary>
        private string ItemValue(int itemId, string col)
        {
            int type = Records.ItemType(itemId);
            return type >= 1 && type <= ITEM_TABLES.Length ? Config.GetValue(ITEM_TABLES[type - 1], itemId.ToString(CultureInfo.InvariantCulture), col) : null;
        }

        private int ItemInt(int itemId, string col)
        {
            int value;
            return int.TryParse(ItemValue(itemId, col), out value) ? value : 0;
        }

        private int Count(int itemId)
        {
            ItemState item = Player.GetItem(itemId);
            return item == null ? 0 : item.m_iCount;
        }

        /// <summary>
        /// Adds (or takes, with a negative delta) items, up to the item's LimitNum.
        /// </summary>
        private void ChangeItem(int itemId, int delta)
        {
            ItemState item = Player.AddItem(itemId, delta);
            int limit = ItemInt(itemId, "LimitNum");
            if (limit > 0 && item.m_iCount > limit)
            {
                item.m_iCount = limit;
            }
        }

        /// <summary>
        /// ItemService.DeleteItemInfo: type, id, the (negative) change of the count.
        /// </summary>
        private static void WriteItemTaken(ByteBuffer b, int itemId, int count)
        {
            b.writeInt(Records.ItemType(itemId));
            b.writeInt(itemId);
            b.writeInt(-count);
        }

        /// <summary>
        /// The pairs of an award's Item cell ({"id":count,...}) of Award_Common.
        /// </summary>
        private List<int[]> AwardItems(string awardId)
        {
            return ItemPairs(awardId == null ? null : Config.GetValue("Award_Common", awardId, "Item"));
        }

        /// <summary>
        /// ITEM_SELL "III" (roleId, itemId, count): the item's Price in coin for each one sold.
        /// ITEM/1: ok, the item taken, the coin got.
        /// </summary>
        private List<ByteBuffer> OnItemSell(Request req)
        {
            int itemId = req.GetInt(1);
            int count = req.GetInt(2);
            int price = ItemInt(itemId, "Price");
            if (count <= 0 || price <= 0 || Count(itemId) < count)
            {
                return Refused(ModuleDataFirst.MODULE_GAME_ITEM, ITEM_SELL);
            }
            ChangeItem(itemId, -count);
            Player.Add("Coin", price * count);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_ITEM, ITEM_SELL);
            b.writeBoolean(true);
            WriteItemTaken(b, itemId, count);
            b.writeInt(price * count);
            return One(b);
        }

        /// <summary>
        /// ITEM_USE "IIb" (roleId, itemId, all): a function item (FunctionItem_Common) gives Number
        /// of its Function's resource for each one used: 1 stamina, 2 skill points. ITEM/2: ok,
        /// the item taken, the role, the quests.
        /// </summary>
        private List<ByteBuffer> OnItemUse(Request req)
        {
            int itemId = req.GetInt(1);
            int have = Count(itemId);
            int count = req.GetBool(2) ? have : 1;
            int function = ItemInt(itemId, "Function");
            string key = function == 1 ? "Strength" : function == 2 ? "SkillPoint" : null;
            if (Records.ItemType(itemId) != 2 || key == null || have < 1)
            {
                return Refused(ModuleDataFirst.MODULE_GAME_ITEM, ITEM_USE);
            }
            ChangeItem(itemId, -count);
            Player.Add(key, ItemInt(itemId, "Number") * count);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_ITEM, ITEM_USE);
            b.writeBoolean(true);
            WriteItemTaken(b, itemId, count);
            Records.WriteRoleUpdate(b, Player);
            Records.WriteQuests(b, Player);
            return One(b);
        }

        /// <summary>
        /// BOX_AWARD / BOX_AWARD_ALL "II" (roleId, boxId): one box, or every box of that id, gives
        /// the items of its award (BoxAwardItem_Common.AwardID -> Award_Common.Item). ITEM/7: ok,
        /// the box taken, the items got, the quests; ITEM/8 adds the reputation got (none here)
        /// before the quests.
        /// </summary>
        private List<ByteBuffer> OnBoxAward(Request req, bool all)
        {
            byte sub = all ? ALL_BOX_AWARD : BOX_AWARD;
            int boxId = req.GetInt(1);
            int have = Count(boxId);
            List<int[]> award = AwardItems(ItemValue(boxId, "AwardID"));
            if (Records.ItemType(boxId) != 4 || have < 1 || award.Count == 0)
            {
                return Refused(ModuleDataFirst.MODULE_GAME_ITEM, sub);
            }
            int boxes = all ? have : 1;
            ChangeItem(boxId, -boxes);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_ITEM, sub);
            b.writeBoolean(true);
            WriteItemTaken(b, boxId, boxes);
            b.writeInt(award.Count);
            foreach (int[] item in award)
            {
                ChangeItem(item[0], item[1] * boxes);
                WriteItemGained(b, item[0], item[1] * boxes);
            }
            if (all)
            {
                b.writeInt(0);
            }
            Records.WriteQuests(b, Player);
            return One(b);
        }

        /// <summary>
        /// ITEM_COMPOSE "II" (roleId, itemId): makes one item from its ConsumeItem ({"id":n,...})
        /// and ConsumeCoin. ITEM/4: ok, the items taken, the item made, the coin spent.
        /// </summary>
        private List<ByteBuffer> OnItemCompose(Request req)
        {
            int itemId = req.GetInt(1);
            List<int[]> consume = ItemPairs(ItemValue(itemId, "ConsumeItem"));
            int coin = ItemInt(itemId, "ConsumeCoin");
            if (consume.Count == 0 || Player.GetInt("Coin") < coin || consume.Exists(c => Count(c[0]) < c[1]))
            {
                return Refused(ModuleDataFirst.MODULE_GAME_ITEM, ITEM_COMPOSE);
            }
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_ITEM, ITEM_COMPOSE);
            b.writeBoolean(true);
            b.writeInt(consume.Count);
            foreach (int[] c in consume)
            {
                ChangeItem(c[0], -c[1]);
                WriteItemTaken(b, c[0], c[1]);
            }
            ChangeItem(itemId, 1);
            WriteItemGained(b, itemId, 1);
            Player.Add("Coin", -coin);
            b.writeInt(coin);
            return One(b);
        }

        /// <summary>
        /// ITEM_AUTO_SELL "I": sells every function item marked AutoSell at its Price. ITEM/6: ok,
        /// the items taken, the role.
        /// </summary>
        private List<ByteBuffer> OnAutoSell(Request req)
        {
            List<ItemState> sold = Player.m_Items.FindAll(i => i.m_iCount > 0 && Records.ItemType(i.m_iId) == 2 && ItemInt(i.m_iId, "AutoSell") == 1);
            if (sold.Count == 0)
            {
                return Refused(ModuleDataFirst.MODULE_GAME_ITEM, AUTO_SELL);
            }
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_ITEM, AUTO_SELL);
            b.writeBoolean(true);
            b.writeInt(sold.Count);
            foreach (ItemState item in sold)
            {
                int count = item.m_iCount;
                Player.Add("Coin", ItemInt(item.m_iId, "Price") * count);
                ChangeItem(item.m_iId, -count);
                WriteItemTaken(b, item.m_iId, count);
            }
            Records.WriteRoleUpdate(b, Player);
            return One(b);
        }
        #endregion

        #region shops
        /// <summary>
        /// The money of a Goods_Common / RefreshPay_Common MoneyType (ShopPanel.MoneyType).
        /// </summary>
        private static string MoneyKey(int type)
        {
            switch (type)
            {
                case 1: return "Coin";
                case 2: return "Diamond";
                case 3: return "PvpToken";
                case 4: return "EightFigure";
                default: return "FamilyToken";
            }
        }

        /// <summary>
        /// The goods of a shop: every Goods_Common row of that ShopId.
        /// </summary>
        private List<string> Goods(int shopId)
        {
            List<string> goods = new List<string>();
            ConfigTable table = Config.GetTable("Goods_Common");
            if (table != null)
            {
                foreach (KeyValuePair<string, ConfigRow> row in table.m_Data)
                {
                    if (row.Value.GetValue("ShopId") == shopId.ToString(CultureInfo.InvariantCulture))
                    {
                        goods.Add(row.Key);
                    }
                }
            }
            return goods;
        }

        /// <summary>
        /// The goods with a buy limit bought since the shop's last refresh ("ShopSold{id}").
        /// </summary>
        private List<string> Sold(int shopId)
        {
            return new List<string>(Player.GetString("ShopSold" + shopId).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// SHOW_GOOD / REFRESH_SHOP's goods: shop, the goods, the sold-out goods, the refreshes made.
        /// </summary>
        private void WriteShop(ByteBuffer b, int shopId, bool withShopId)
        {
            if (withShopId)
            {
                b.writeInt(shopId);
            }
            List<string> goods = Goods(shopId);
            b.writeInt(goods.Count);
            foreach (string id in goods)
            {
                b.writeInt(int.Parse(id, CultureInfo.InvariantCulture));
            }
            List<string> sold = Sold(shopId);
            b.writeInt(sold.Count);
            foreach (string id in sold)
            {
                b.writeInt(int.Parse(id, CultureInfo.InvariantCulture));
            }
            b.writeInt(Player.GetInt("ShopRefresh" + shopId));
        }

        /// <summary>
        /// GET_GOODS "II" (roleId, shopId): SHOP/1.
        /// </summary>
        private List<ByteBuffer> OnGetGoods(Request req)
        {
            int shopId = req.GetInt(1);
            if (!Config.HasRow("ShopsVariety_Common", shopId.ToString(CultureInfo.InvariantCulture)))
            {
                return new List<ByteBuffer>();
            }
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_SHOP, SHOW_GOOD);
            WriteShop(b, shopId, true);
            return One(b);
        }

        /// <summary>
        /// BUY_GOOD "II" (roleId, goodId): pays MoneyCount x Discount / 10 of the good's MoneyType
        /// and gives ItemCount of ItemId; a good with BuyLimit sells once until the shop refreshes.
        /// SHOP/2: ok, good, shop, money type, price, the item got, activities, quests, activity
        /// states, main action counts.
        /// </summary>
        private List<ByteBuffer> OnBuyGood(Request req)
        {
            string goodId = req.GetInt(1).ToString(CultureInfo.InvariantCulture);
            if (!Config.HasRow("Goods_Common", goodId))
            {
                return Refused(ModuleDataFirst.MODULE_SHOP, BUY_GOOD);
            }
            int shopId = Config.GetInt("Goods_Common", goodId, "ShopId");
            int moneyType = Config.GetInt("Goods_Common", goodId, "MoneyType");
            int price = Config.GetInt("Goods_Common", goodId, "MoneyCount") * Config.GetInt("Goods_Common", goodId, "Discount") / 10;
            bool limited = Config.GetValue("Goods_Common", goodId, "BuyLimit") == "1";
            List<string> sold = Sold(shopId);
            if ((limited && sold.Contains(goodId)) || Player.GetInt(MoneyKey(moneyType)) < price)
            {
                return Refused(ModuleDataFirst.MODULE_SHOP, BUY_GOOD);
            }
            Player.Add(MoneyKey(moneyType), -price);
            if (limited)
            {
                sold.Add(goodId);
                Player.Set("ShopSold" + shopId, string.Join(",", sold));
            }
            int itemId = Config.GetInt("Goods_Common", goodId, "ItemId");
            int count = Config.GetInt("Goods_Common", goodId, "ItemCount");
            ChangeItem(itemId, count);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_SHOP, BUY_GOOD);
            b.writeBoolean(true);
            b.writeInt(int.Parse(goodId, CultureInfo.InvariantCulture));
            b.writeInt(shopId);
            b.writeInt(moneyType);
            b.writeInt(price);
            WriteItemGained(b, itemId, count);
            b.writeInt(0);                                  // activities
            Records.WriteQuests(b, Player);
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // main action counts
            return One(b);
        }

        /// <summary>
        /// REFRESH_GOODS "II" (roleId, shopId): the next RefreshPay_Common row of the shop (by
        /// RefreshTime, the refresh's number) names its price; none left refuses. The goods sold
        /// out are on sale again. SHOP/3: ok, shop, role, goods, activity states, main action counts.
        /// </summary>
        private List<ByteBuffer> OnRefreshGoods(Request req)
        {
            int shopId = req.GetInt(1);
            int made = Player.GetInt("ShopRefresh" + shopId);
            string payRow = null;
            ConfigTable pay = Config.GetTable("RefreshPay_Common");
            if (pay != null)
            {
                foreach (KeyValuePair<string, ConfigRow> row in pay.m_Data)
                {
                    if (row.Value.GetValue("ShopId") == shopId.ToString(CultureInfo.InvariantCulture) && row.Value.GetValue("RefreshTime") == (made + 1).ToString(CultureInfo.InvariantCulture))
                    {
                        payRow = row.Key;
                    }
                }
            }
            string money = payRow == null ? null : MoneyKey(Config.GetInt("RefreshPay_Common", payRow, "MoneyType"));
            int price = payRow == null ? 0 : Config.GetInt("RefreshPay_Common", payRow, "MoneyCount");
            if (payRow == null || Player.GetInt(money) < price)
            {
                return Refused(ModuleDataFirst.MODULE_SHOP, REFRESH_SHOP);
            }
            Player.Add(money, -price);
            Player.Set("ShopRefresh" + shopId, made + 1);
            Player.Set("ShopSold" + shopId, string.Empty);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_SHOP, REFRESH_SHOP);
            b.writeBoolean(true);
            b.writeInt(shopId);
            Records.WriteRoleUpdate(b, Player);
            WriteShop(b, shopId, false);
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // main action counts
            return One(b);
        }
        #endregion

        #region diamond to resources
        /// <summary>
        /// The purchases allowed a day at the player's VIP level (VIPLevel_Common; row 0 when the
        /// server has no VIP).
        /// </summary>
        private int VipLimit(string col)
        {
            string vip = Player.GetBool("VipServer") ? Player.GetString("Vip") : "0";
            return Config.GetInt("VIPLevel_Common", vip, col);
        }

        /// <summary>
        /// The diamond price of the n-th purchase (from 1) of a resource: Rebuy_Common's n-th row's
        /// column, the last one past the end.
        /// </summary>
        private int RebuyPrice(string col, int n)
        {
            List<int> prices = new List<int>();
            ConfigTable table = Config.GetTable("Rebuy_Common");
            if (table != null)
            {
                foreach (KeyValuePair<string, ConfigRow> row in table.m_Data)
                {
                    int price;
                    if (int.TryParse(row.Value.GetValue(col), out price))
                    {
                        prices.Add(price);
                    }
                }
            }
            return prices.Count == 0 ? -1 : prices[Math.Min(n, prices.Count) - 1];
        }

        /// <summary>
        /// DIAMOND_COIN / DIAMOND_FOOD "II" (roleId, purchases; -1 all that are left): each
        /// purchase costs its Rebuy_Common price and gives BuyGold_Common row 1's amount (the Coin
        /// formula of role level A and purchase number B; Provision for food), up to the VIP
        /// level's MoneyHands a day. SHOP/4|6: ok, n x (diamonds, amount, multiple), used count,
        /// quests, activities, activity states, main action counts.
        /// </summary>
        private List<ByteBuffer> OnDiamondToRes(Request req, byte sub, string type)
        {
            string usedKey = "Used" + type + "Count";
            int used = Player.GetInt(usedKey);
            int limit = VipLimit("MoneyHands");
            int times = req.GetInt(1) < 0 ? limit - used : req.GetInt(1);
            int cost = 0;
            for (int n = used + 1; n <= used + times; n++)
            {
                cost += RebuyPrice(type, n);
            }
            if (times <= 0 || used + times > limit || RebuyPrice(type, 1) < 0 || Player.GetInt("Diamond") < cost)
            {
                return Refused(ModuleDataFirst.MODULE_SHOP, sub);
            }
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_SHOP, sub);
            b.writeBoolean(true);
            b.writeInt(times);
            for (int n = used + 1; n <= used + times; n++)
            {
                string formula = Config.GetValue("BuyGold_Common", "1", type == "Coin" ? "Coin" : "Provision") ?? "0";
                int amount = (int)SkillEffectCalc.GetInst().ArithmeticValue(formula.Replace("A", Player.GetString("Level")).Replace("B", n.ToString(CultureInfo.InvariantCulture)));
                int price = RebuyPrice(type, n);
                Player.Add("Diamond", -price);
                Player.Add(type, amount);
                b.writeInt(price);
                b.writeInt(amount);
                b.writeInt(1);
            }
            Player.Set(usedKey, used + times);
            b.writeInt(used + times);
            Records.WriteQuests(b, Player);
            b.writeInt(0);                                  // activities
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // main action counts
            return One(b);
        }

        /// <summary>
        /// DIAMOND_STRENTH "I": one purchase of BuyGold_Common row 1's Strenth stamina at its
        /// Rebuy_Common price, up to the VIP level's Energy a day. SHOP/5: ok, role, used count,
        /// quests, activities, activity states, main action counts; refused: false.
        /// </summary>
        private List<ByteBuffer> OnDiamondStrength(Request req)
        {
            int used = Player.GetInt("UsedStrenthCount");
            int price = RebuyPrice("Strenth", used + 1);
            if (used >= VipLimit("Energy") || price < 0 || Player.GetInt("Diamond") < price)
            {
                return Refused(ModuleDataFirst.MODULE_SHOP, DIAMOND_STRENTH);
            }
            Player.Add("Diamond", -price);
            Player.Add("Strength", Config.GetInt("BuyGold_Common", "1", "Strenth"));
            Player.Set("UsedStrenthCount", used + 1);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_SHOP, DIAMOND_STRENTH);
            b.writeBoolean(true);
            Records.WriteRoleUpdate(b, Player);
            b.writeInt(used + 1);
            Records.WriteQuests(b, Player);
            b.writeInt(0);                                  // activities
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // main action counts
            return One(b);
        }

        /// <summary>
        /// DIAMOND_SKILL_POINT "I": one purchase of BuyGold_Common row 1's SkillPoint points at its
        /// Rebuy_Common price, up to the VIP level's SkillPoint a day. SHOP/8: ok, role, skill points,
        /// used count, activity states, main action counts, quests; refused: false, quests (the client
        /// reads the quests either way).
        /// </summary>
        private List<ByteBuffer> OnDiamondSkillPoint(Request req)
        {
            int used = Player.GetInt("UsedSkillPointCount");
            int price = RebuyPrice("SkillPoint", used + 1);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_SHOP, DIAMOND_SKILL_POINT);
            if (used >= VipLimit("SkillPoint") || price < 0 || Player.GetInt("Diamond") < price)
            {
                b.writeBoolean(false);
                Records.WriteQuests(b, Player);
                return One(b);
            }
            Player.Add("Diamond", -price);
            Player.Add("SkillPoint", Config.GetInt("BuyGold_Common", "1", "SkillPoint"));
            Player.Set("UsedSkillPointCount", used + 1);
            b.writeBoolean(true);
            Records.WriteRoleUpdate(b, Player);
            Records.WriteSkillPoint(b, Player);
            b.writeInt(used + 1);
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // main action counts
            Records.WriteQuests(b, Player);
            return One(b);
        }
        #endregion

        #region recruit
        /// <summary>
        /// The recruit zones' free-draw cool-downs of the login reply (ZoneData.AddZoneCDInfo): each
        /// zone's LuckCard_Common CDType and the time its next free draw comes ("" = free now).
        /// </summary>
        public static void WriteZoneCDs(ByteBuffer b, PlayerState p, ServerConfig config)
        {
            List<string> types = new List<string>();
            foreach (int[] zone in p.m_Zones)
            {
                string type = config.GetValue("LuckCard_Common", zone[0].ToString(CultureInfo.InvariantCulture), "CDType");
                if (!string.IsNullOrEmpty(type))
                {
                    types.Add(type);
                }
            }
            b.writeInt(types.Count);
            foreach (string type in types)
            {
                b.writeUTF(type);
                b.writeUTF(p.GetString("RecruitCD" + type));
            }
        }

        private static bool InCoolDown(string next)
        {
            DateTime time;
            return DateTime.TryParseExact(next, TimeManager.TimeFormatStr, CultureInfo.InvariantCulture, DateTimeStyles.None, out time) && time > DateTime.Now;
        }

        /// <summary>
        /// RECRUIT_COIN "III" (roleId, card id, 0 free / 1 paid): RECRUIT_DRAWS draws of the card's
        /// ChaperHero heroes at random; a hero not owned joins at its table quality and star. A free
        /// draw needs the card's zone (ZoneData: the card id) under its FreeCount with no cool-down
        /// running, then counts one and starts the cool-down (ZoneData.iCoinCDTime for coin,
        /// iDiamondCDTime for diamonds); a paid draw costs the card's Number. SHOP/7: ok, card, the
        /// zone's free draws used, left times, use type, price, cool-down id and time, the heroes
        /// drawn, no replacements, quests, activities, activity states, main action counts, no
        /// heroes; refused: false.
        /// </summary>
        private List<ByteBuffer> OnRecruit(Request req)
        {
            int cardId = req.GetInt(1);
            bool free = req.GetInt(2) == 0;
            string card = cardId.ToString(CultureInfo.InvariantCulture);
            int draws;
            List<int> pool = new List<int>();
            foreach (string id in (Config.GetValue("LuckCard_Common", card, "ChaperHero") ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (Config.HasRow("Hero_Common", id.Trim()))
                {
                    pool.Add(int.Parse(id.Trim(), CultureInfo.InvariantCulture));
                }
            }
            if (!RECRUIT_DRAWS.TryGetValue(cardId, out draws) || pool.Count == 0)
            {
                return Refused(ModuleDataFirst.MODULE_SHOP, RECRUIT_CARD);
            }
            int[] zone = Player.m_Zones.Find(z => z[0] == cardId);
            string cdType = Config.GetValue("LuckCard_Common", card, "CDType") ?? string.Empty;
            int useType = cardId >= 4 && cardId <= 6 ? USE_COIN : cardId == 7 ? USE_YANFA : cardId == 8 ? USE_ZENGYUAN : USE_DIAMOND;
            int price = free ? 0 : Config.GetInt("LuckCard_Common", card, "Number");
            if (free)
            {
                if (zone == null || cdType.Length == 0 || zone[1] >= Config.GetInt("LuckCard_Common", card, "FreeCount") || InCoolDown(Player.GetString("RecruitCD" + cdType)))
                {
                    return Refused(ModuleDataFirst.MODULE_SHOP, RECRUIT_CARD);
                }
                zone[1]++;
                int seconds = useType == USE_COIN ? ZoneData.iCoinCDTime : ZoneData.iDiamondCDTime;
                Player.Set("RecruitCD" + cdType, DateTime.Now.AddSeconds(seconds).ToString(TimeManager.TimeFormatStr, CultureInfo.InvariantCulture));
            }
            else
            {
                string ticketKey = useType == USE_YANFA ? "MULTI_PREMIUM_DRAW_TICKET" : "SINGLE_PREMIUM_DRAW_TICKET";
                int ticket = useType == USE_YANFA || useType == USE_ZENGYUAN ? Config.GetInt("InitValues_Common", ticketKey, "Value") : 0;
                string money = useType == USE_COIN ? "Coin" : "Diamond";
                if (ticket != 0 && Count(ticket) > 0)
                {
                    ChangeItem(ticket, -1);
                }
                else if (Player.GetInt(money) < price)
                {
                    return Refused(ModuleDataFirst.MODULE_SHOP, RECRUIT_CARD);
                }
                else
                {
                    Player.Add(money, -price);
                }
            }
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_SHOP, RECRUIT_CARD);
            b.writeBoolean(true);
            b.writeInt(cardId);
            b.writeInt(zone != null ? zone[1] : 0);
            b.writeInt(0);                                  // left times
            b.writeInt(useType);
            b.writeInt(price);
            b.writeUTF(cdType);
            b.writeUTF(cdType.Length == 0 ? string.Empty : Player.GetString("RecruitCD" + cdType));
            b.writeInt(draws);
            for (int i = 0; i < draws; i++)
            {
                int heroId = pool[s_Random.Next(pool.Count)];
                HeroState hero = Player.GetHero(heroId);
                if (hero == null)
                {
                    string id = heroId.ToString(CultureInfo.InvariantCulture);
                    hero = new HeroState();
                    hero.m_iId = heroId;
                    hero.m_iQuality = Config.GetInt("Hero_Common", id, "Quality", 1);
                    hero.m_iStar = Config.GetInt("Hero_Common", id, "StarLevel", 1);
                    hero.m_lCreateTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    hero.m_Skills[1] = 1;
                    Player.m_Heroes.Add(hero);
                }
                b.writeInt(DRAWN_HERO);
                Records.WriteHero(b, hero, Config);
            }
            b.writeInt(0);                                  // replaced entries
            Records.WriteQuests(b, Player);
            b.writeInt(0);                                  // activities
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // main action counts
            b.writeInt(0);                                  // heroes
            return One(b);
        }

        private static Random s_Random = new Random();
        #endregion

        #region holiday shop
        /// <summary>
        /// HOLIDAY_BUYGIFT_GOLD "III" (roleId, PrizeShop_Common id, holiday id): in a running holiday, the
        /// good's ItemNumber of ItemId for ConsumeNumber exchange cards, up to its Limit (-1 none;
        /// HolidayShop id:count). SHOP/9: the result, then on success the length of the rest, the items
        /// gained, the good's id and its count bought (the client takes the cards off itself).
        /// </summary>
        private List<ByteBuffer> OnHolidayShop(Request req)
        {
            string key = req.GetInt(1).ToString(CultureInfo.InvariantCulture);
            string holiday = req.GetInt(2).ToString(CultureInfo.InvariantCulture);
            QuestHandlers quests = new QuestHandlers(m_Host);
            SortedDictionary<int, int> bought = quests.GetPairs("HolidayShop");
            int count;
            bought.TryGetValue(req.GetInt(1), out count);
            int price = Config.GetInt("PrizeShop_Common", key, "ConsumeNumber");
            int limit = Config.GetInt("PrizeShop_Common", key, "Limit");
            DateTime start, end;
            int result = HOLIDAY_SHOP_OK;
            if (!Config.HasRow("PrizeShop_Common", key) || !Config.HasRow("HolidayInfo_Common", holiday)
                || !DateTime.TryParseExact(Config.GetValue("HolidayInfo_Common", holiday, "StartTime"), "yyyy'-'MM'-'dd HH':'mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out start)
                || !DateTime.TryParseExact(Config.GetValue("HolidayInfo_Common", holiday, "EndTime"), "yyyy'-'MM'-'dd HH':'mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out end)
                || DateTime.Now < start || DateTime.Now > end)
            {
                result = HOLIDAY_SHOP_WRONG;
            }
            else if (Count(EXCHANGE_CARD) < price)
            {
                result = HOLIDAY_SHOP_TOO_FEW;
            }
            else if (limit >= 0 && count >= limit)
            {
                result = HOLIDAY_SHOP_LIMIT;
            }
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_SHOP, HOLIDAY_BUYGIFT_GOLD);
            b.writeInt(result);
            if (result != HOLIDAY_SHOP_OK)
            {
                return One(b);
            }
            ChangeItem(EXCHANGE_CARD, -price);
            bought[req.GetInt(1)] = count + 1;
            quests.SetPairs("HolidayShop", bought);
            int itemId = Config.GetInt("PrizeShop_Common", key, "ItemId");
            int number = Config.GetInt("PrizeShop_Common", key, "ItemNumber");
            ChangeItem(itemId, number);
            // the length of what follows (the client skips it)
            ByteBuffer body = new ByteBuffer();
            body.writeInt(1);
            WriteItemGained(body, itemId, number);
            body.writeInt(req.GetInt(1));
            body.writeInt(count + 1);
            b.writeInt(body.data.Length);
            b.writeBytes(body.data);
            return One(b);
        }
        #endregion

        #region month cards
        /// <summary>
        /// The month cards of the login reply (MonthCardData.InitData): each card the player holds
        /// (MonthCardEnd&lt;id&gt;, its end time), its id as text, the end time and whether today's award
        /// is still to take (MonthCardTaken&lt;id&gt;, the day last taken). A card never bought is not sent.
        /// </summary>
        public static void WriteMonthCards(ByteBuffer b, PlayerState p, ServerConfig config)
        {
            List<string> held = new List<string>();
            ConfigTable recharges = config.GetTable("Recharge_Common");
            foreach (KeyValuePair<string, ConfigRow> row in recharges != null ? recharges.m_Data : new Dictionary<string, ConfigRow>())
            {
                if (Array.IndexOf(MONTH_CARD_TYPES, row.Value.GetValue("Type")) >= 0 && !string.IsNullOrEmpty(p.GetString("MonthCardEnd" + row.Key)))
                {
                    held.Add(row.Key);
                }
            }
            b.writeInt(held.Count);
            foreach (string id in held)
            {
                b.writeUTF(id);
                b.writeUTF(p.GetString("MonthCardEnd" + id));
                b.writeBoolean(MonthAwardOpen(p, id));
            }
        }

        // a held card that has not run out and whose award has not been taken today
        private static bool MonthAwardOpen(PlayerState p, string id)
        {
            DateTime end;
            return DateTime.TryParseExact(p.GetString("MonthCardEnd" + id), TimeManager.TimeFormatStr, CultureInfo.InvariantCulture, DateTimeStyles.None, out end)
                && end > DateTime.Now && p.GetString("MonthCardTaken" + id) != DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// SHOP_GET_MONTH_AWARD "Is" (roleId, card id): a held card's daily award (Recharge_Common
        /// AwardId), once a day. RECHARGE/4: ok, the id, the role, quests, no titles, the items
        /// gained, activities, activity states, main action counts; a card not held, run out or
        /// taken today answers false.
        /// </summary>
        private List<ByteBuffer> OnGetMonthAward(Request req)
        {
            string id = req.GetString(1);
            if (Array.IndexOf(MONTH_CARD_TYPES, Config.GetValue("Recharge_Common", id, "Type")) < 0 || !MonthAwardOpen(Player, id))
            {
                return Refused(ModuleDataFirst.MODULE_GAME_RECHARGE, GET_MONTH_AWARD);
            }
            Player.Set("MonthCardTaken" + id, DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            string awardId = Config.GetValue("Recharge_Common", id, "AwardId");
            List<int[]> items = AwardItems(awardId);
            GrantAward(awardId);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_RECHARGE, GET_MONTH_AWARD);
            b.writeBoolean(true);
            b.writeUTF(id);
            Records.WriteRoleUpdate(b, Player);
            Records.WriteQuests(b, Player);
            b.writeInt(0);                                  // titles gained
            b.writeInt(items.Count);
            foreach (int[] item in items)
            {
                WriteItemGained(b, item[0], item[1]);
            }
            b.writeInt(0);                                  // activities
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // main action counts
            return One(b);
        }
        #endregion
    }
}