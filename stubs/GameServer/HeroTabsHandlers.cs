// Stand-in for the game server's handlers of the hero detail tabs: quality advance and equip-slot
// activation (HeroPostPanel, EquipNormal), tactics wear and removal (TacticsBagPanel), the tactics
// star-up (SCR_TacticsRisingStar) and the hero contact level-up (ContactRect). Each answer is computed from the
// request, the player's state and the same cfg.sqr tables the client reads (HeroAdvance_Common,
// HeroQuality_Common, HeroSubPost_Common, HeroGovPost_Common, HeroContacts_Common,
// InitValues_Common), and written in HeroService's read order.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    public class HeroTabsHandlers : Handlers
    {
        // HeroService sub-commands
        private const byte HERO_UP_QUALITY = 2;
        private const byte HERO_SET_TACTICS = 6;
        private const byte HERO_REMOVE_EQUIP = 7;
        private const byte HERO_ACTIVE_EQUIP_SEAT = 8;
        private const byte HERO_FETTER_UP = 13;

        // ItemService sub-commands
        private const byte ITEM_UP_STAR = 5;

        // the coin a point of star-up experience costs (SCR_TacticsRisingStar.ChangePreviewExp)
        private const int COIN_PER_EXP = 100;

        // the number of tactics slots of a hero (SCR_TacticsPanel.Init)
        private const int TACTICS_SLOTS = 6;

        public HeroTabsHandlers(GameServerHost host)
            : base(host)
        {
        }

        public void Register()
        {
            Client2ServerList c2s = Client2ServerList.GetInst();
            m_Host.Register(c2s.C2S_HERO_UP_QUALITY, OnUpQuality);
            m_Host.Register(c2s.C2S_HERO_ACTIVE_EQUIP_SEAT, OnActiveEquipSeat);
            m_Host.Register(c2s.C2S_HERO_SET_EQUIP, OnSetTactics);
            m_Host.Register(c2s.C2S_HERO_REMOVE_EQUIP, OnRemoveTactics);
            m_Host.Register(c2s.C2S_HERO_FETTER_UP, OnFetterUp);
            m_Host.Register(c2s.C2S_ITEM_UP_STAR, OnTacticsUpStar);
        }

        private static ByteBuffer Reply(byte sub, bool ok)
        {
            return Reply(ModuleDataFirst.MODULE_GAME_HERO, sub, ok);
        }

        private static string Key(int heroId, int value)
        {
            return heroId.ToString(CultureInfo.InvariantCulture) + value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "[a,b,c]" or "{a:1,b:2}" into its cells; empty gives none.
        /// </summary>
        private static List<string> Cells(string value)
        {
            List<string> cells = new List<string>();
            foreach (string cell in (value ?? string.Empty).Trim('[', ']', '{', '}', ' ').Split(','))
            {
                if (cell.Trim().Length > 0)
                {
                    cells.Add(cell.Trim());
                }
            }
            return cells;
        }

        /// <summary>
        /// The HeroGovPost_Common ids of the hero's slots at its quality (HeroData.GetAdvanceInfo:
        /// HeroAdvance_Common "heroId+quality" -> SubPostId -> HeroSubPost_Common GovPostId), slot
        /// n at index n - 1.
        /// </summary>
        private List<string> GovPosts(HeroState hero)
        {
            string subPost = Config.GetValue("HeroAdvance_Common", Key(hero.m_iId, hero.m_iQuality), "SubPostId");
            return Cells(Config.GetValue("HeroSubPost_Common", subPost ?? string.Empty, "GovPostId"));
        }

        /// <summary>
        /// The items a slot's post consumes (HeroGovPost_Common.Consume "{itemId:count,..}").
        /// </summary>
        private Dictionary<int, int> Consume(string govPost)
        {
            Dictionary<int, int> consume = new Dictionary<int, int>();
            foreach (string cell in Cells(Config.GetValue("HeroGovPost_Common", govPost, "Consume")))
            {
                string[] kv = cell.Split(':');
                int id, count;
                if (kv.Length == 2 && int.TryParse(kv[0].Trim('"', ' '), out id) && int.TryParse(kv[1], out count))
                {
                    consume[id] = count;
                }
            }
            return consume;
        }

        private int Count(int itemId)
        {
            ItemState item = Player.GetItem(itemId);
            return item == null ? 0 : item.m_iCount;
        }

        /// <summary>
        /// Takes count of an item; an item used up leaves the bag. Returns the DeleteItemInfo
        /// record's change (negative).
        /// </summary>
        private int Take(int itemId, int count)
        {
            ItemState item = Player.GetItem(itemId);
            item.m_iCount -= count;
            if (item.m_iCount <= 0)
            {
                Player.m_Items.Remove(item);
            }
            return -count;
        }

        /// <summary>
        /// DeleteItemInfo: type, id, change.
        /// </summary>
        private static void WriteItemChange(ByteBuffer b, int itemId, int change)
        {
            b.writeInt(Records.ItemType(itemId));
            b.writeInt(itemId);
            b.writeInt(change);
        }

        #region post
        /// <summary>
        /// HERO UP_QUALITY "II" (roleId, heroId): every slot of the current quality must be
        /// active, the next quality must have its HeroAdvance_Common row, and the coin must cover
        /// HeroQuality_Common.Money of the current quality. The new quality starts with its slots
        /// inactive. Reply: hero, coin cost, items, reputation, quests, activities.
        /// </summary>
        private List<ByteBuffer> OnUpQuality(Request req)
        {
            HeroState hero = Player.GetHero(req.GetInt(1));
            if (hero == null)
            {
                return One(Reply(HERO_UP_QUALITY, false));
            }
            List<string> posts = GovPosts(hero);
            int money = Config.GetInt("HeroQuality_Common", hero.m_iQuality.ToString(CultureInfo.InvariantCulture), "Money");
            bool allActive = posts.Count > 0;
            for (int seat = 1; seat <= posts.Count; seat++)
            {
                int state;
                allActive &= hero.m_Equips.TryGetValue(seat, out state) && state != 0;
            }
            int maxQuality = Config.GetInt("InitValues_Common", "HREO_MAX_QUALITY", "Value", int.MaxValue);
            if (!allActive || hero.m_iQuality + 1 > maxQuality
                || !Config.HasRow("HeroAdvance_Common", Key(hero.m_iId, hero.m_iQuality + 1))
                || Player.GetInt("Coin") < money)
            {
                return One(Reply(HERO_UP_QUALITY, false));
            }
            Player.Add("Coin", -money);
            hero.m_iQuality++;
            hero.m_Equips.Clear();
            ByteBuffer b = Reply(HERO_UP_QUALITY, true);
            Records.WriteHero(b, hero, Config);
            b.writeInt(money);
            b.writeInt(0);                                  // items
            b.writeInt(0);                                  // reputation gained
            b.writeInt(0);                                  // quests changed: none
            b.writeInt(0);                                  // activities
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // main action counts
            return One(b);
        }

        /// <summary>
        /// HERO ACTIVE_EQUIP_SEAT "III" (roleId, heroId, seat): activates the slot, taking the
        /// items its post consumes, when the hero's level reaches the post's HeroLevel. Seat 0
        /// (the auto-equip button) activates every inactive slot that can be. Reply: hero, the
        /// items taken, activity states, main action counts; false when nothing could be.
        /// </summary>
        private List<ByteBuffer> OnActiveEquipSeat(Request req)
        {
            HeroState hero = Player.GetHero(req.GetInt(1));
            int seat = req.GetInt(2);
            if (hero == null)
            {
                return One(Reply(HERO_ACTIVE_EQUIP_SEAT, false));
            }
            List<string> posts = GovPosts(hero);
            List<KeyValuePair<int, int>> taken = new List<KeyValuePair<int, int>>();
            int activated = 0;
            for (int i = 1; i <= posts.Count; i++)
            {
                if ((seat != 0 && i != seat) || (hero.m_Equips.ContainsKey(i) && hero.m_Equips[i] != 0))
                {
                    continue;
                }
                Dictionary<int, int> consume = Consume(posts[i - 1]);
                bool ok = hero.m_iLevel >= Config.GetInt("HeroGovPost_Common", posts[i - 1], "HeroLevel");
                foreach (KeyValuePair<int, int> kv in consume)
                {
                    ok &= Count(kv.Key) >= kv.Value;
                }
                if (!ok)
                {
                    continue;
                }
                foreach (KeyValuePair<int, int> kv in consume)
                {
                    taken.Add(new KeyValuePair<int, int>(kv.Key, Take(kv.Key, kv.Value)));
                }
                hero.m_Equips[i] = 1;
                activated++;
            }
            if (activated == 0)
            {
                return One(Reply(HERO_ACTIVE_EQUIP_SEAT, false));
            }
            ByteBuffer b = Reply(HERO_ACTIVE_EQUIP_SEAT, true);
            Records.WriteHero(b, hero, Config);
            b.writeInt(taken.Count);
            foreach (KeyValuePair<int, int> kv in taken)
            {
                WriteItemChange(b, kv.Key, kv.Value);
            }
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // main action counts
            return One(b);
        }
        #endregion

        #region tactics
        /// <summary>
        /// HERO SET_EQUIP "IIII" (roleId, heroId, slot 1..6, itemId): puts a tactics item that no
        /// hero wears into an empty slot. Reply: hero, the item, activities, activity states,
        /// quests, main action counts.
        /// </summary>
        private List<ByteBuffer> OnSetTactics(Request req)
        {
            HeroState hero = Player.GetHero(req.GetInt(1));
            int slot = req.GetInt(2);
            ItemState item = Player.GetItem(req.GetInt(3));
            if (hero == null || item == null || item.m_iHero != 0 || slot < 1 || slot > TACTICS_SLOTS
                || hero.m_Tactics.ContainsKey(slot) || Records.ItemType(item.m_iId) != 7)
            {
                return One(Reply(HERO_SET_TACTICS, false));
            }
            hero.m_Tactics[slot] = item.m_iId;
            item.m_iHero = hero.m_iId;
            ByteBuffer b = Reply(HERO_SET_TACTICS, true);
            Records.WriteHero(b, hero, Config);
            Records.WriteItem(b, item);
            b.writeInt(0);                                  // activities
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // quests changed: none
            b.writeInt(0);                                  // main action counts
            return One(b);
        }

        /// <summary>
        /// HERO REMOVE_EQUIP "III" (roleId, heroId, slot): takes the slot's tactics item off, back
        /// to the bag. Reply: hero, the item, quests, activity states, main action counts.
        /// </summary>
        private List<ByteBuffer> OnRemoveTactics(Request req)
        {
            HeroState hero = Player.GetHero(req.GetInt(1));
            int slot = req.GetInt(2);
            int itemId;
            if (hero == null || !hero.m_Tactics.TryGetValue(slot, out itemId) || Player.GetItem(itemId) == null)
            {
                return One(Reply(HERO_REMOVE_EQUIP, false));
            }
            ItemState item = Player.GetItem(itemId);
            hero.m_Tactics.Remove(slot);
            item.m_iHero = 0;
            ByteBuffer b = Reply(HERO_REMOVE_EQUIP, true);
            Records.WriteHero(b, hero, Config);
            Records.WriteItem(b, item);
            b.writeInt(0);                                  // quests changed: none
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // main action counts
            return One(b);
        }

        /// <summary>
        /// PopularityLevel_Common's list cell ("[a,b,..]") of a tactics quality, by star.
        /// </summary>
        private List<int> Popularity(int quality, string col)
        {
            List<int> values = new List<int>();
            foreach (string cell in Cells(Config.GetValue("PopularityLevel_Common", quality.ToString(CultureInfo.InvariantCulture), col)))
            {
                int v;
                values.Add(int.TryParse(cell, out v) ? v : 0);
            }
            return values;
        }

        private int TacticsQuality(int itemId)
        {
            string id = itemId.ToString(CultureInfo.InvariantCulture);
            return Config.GetInt("TacticItem_Common", id.Length > 6 ? id.Substring(0, 6) : id, "Quality");
        }

        /// <summary>
        /// ITEM UP_STAR "IIs" (roleId, itemId, "id,id,.."): the listed tactics cards (worn by no
        /// hero) are given up for the card's star-up experience, each worth its
        /// PopularityLevel_Common.ReturnReputation at its star plus its own experience, up to the
        /// experience of the top star (Count); each point costs COIN_PER_EXP coin. The card
        /// reaches every star whose Exp its experience covers. Reply: coin cost, the ids given
        /// up, the card, its hero (-1 for none), activities, activity states, quests, main
        /// action counts.
        /// </summary>
        private List<ByteBuffer> OnTacticsUpStar(Request req)
        {
            ItemState card = Player.GetItem(req.GetInt(1));
            List<ItemState> given = new List<ItemState>();
            foreach (string cell in Cells(req.GetString(2)))
            {
                int id;
                ItemState item = int.TryParse(cell, out id) ? Player.GetItem(id) : null;
                if (item == null || item == card || item.m_iHero != 0 || given.Contains(item) || Records.ItemType(id) != 7)
                {
                    return One(Reply(ModuleDataFirst.MODULE_GAME_ITEM, ITEM_UP_STAR, false));
                }
                given.Add(item);
            }
            if (card == null || given.Count == 0 || Records.ItemType(card.m_iId) != 7)
            {
                return One(Reply(ModuleDataFirst.MODULE_GAME_ITEM, ITEM_UP_STAR, false));
            }
            int quality = TacticsQuality(card.m_iId);
            int top = Config.GetInt("PopularityLevel_Common", quality.ToString(CultureInfo.InvariantCulture), "Count");
            List<int> exps = Popularity(quality, "Exp");
            if (card.m_iStar >= top || exps.Count <= top)
            {
                return One(Reply(ModuleDataFirst.MODULE_GAME_ITEM, ITEM_UP_STAR, false));
            }
            int gained = 0;
            foreach (ItemState item in given)
            {
                List<int> returns = Popularity(TacticsQuality(item.m_iId), "ReturnReputation");
                gained += (item.m_iStar < returns.Count ? returns[item.m_iStar] : 0) + item.m_iExp;
            }
            gained = Math.Min(gained, Math.Max(0, exps[top] - card.m_iExp));
            int cost = gained * COIN_PER_EXP;
            if (Player.GetInt("Coin") < cost)
            {
                return One(Reply(ModuleDataFirst.MODULE_GAME_ITEM, ITEM_UP_STAR, false));
            }
            Player.Add("Coin", -cost);
            List<string> ids = new List<string>();
            foreach (ItemState item in given)
            {
                Player.m_Items.Remove(item);
                ids.Add(item.m_iId.ToString(CultureInfo.InvariantCulture));
            }
            card.m_iExp += gained;
            while (card.m_iStar < top && card.m_iExp >= exps[card.m_iStar + 1])
            {
                card.m_iStar++;
            }
            HeroState hero = Player.GetHero(card.m_iHero);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_ITEM, ITEM_UP_STAR, true);
            b.writeInt(cost);
            b.writeUTF(string.Join(",", ids));
            Records.WriteItem(b, card);
            if (hero != null)
            {
                Records.WriteHero(b, hero, Config);
            }
            else
            {
                b.writeInt(-1);
            }
            b.writeInt(0);                                  // activities
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // quests changed: none
            b.writeInt(0);                                  // main action counts
            return One(b);
        }
        #endregion

        #region contact
        /// <summary>
        /// HERO FETTER_UP "II" (roleId, contactId): raises the contact one level when every hero of
        /// it (HeroContacts_Common.HeroId) is owned, the level is below
        /// InitValues_Common.HERO_FETTER_LV_LIMIT, and the contact coin covers
        /// HeroMathSet_Common[22] at the current level (A). Reply: contact id, its new level, the
        /// contact coin left, the contact's heroes, no soldiers.
        /// </summary>
        private List<ByteBuffer> OnFetterUp(Request req)
        {
            int contactId = req.GetInt(1);
            string id = contactId.ToString(CultureInfo.InvariantCulture);
            List<HeroState> heroes = new List<HeroState>();
            foreach (string cell in Cells(Config.GetValue("HeroContacts_Common", id, "HeroId")))
            {
                int heroId;
                HeroState hero = int.TryParse(cell, out heroId) ? Player.GetHero(heroId) : null;
                if (hero == null)
                {
                    return One(Reply(HERO_FETTER_UP, false));
                }
                heroes.Add(hero);
            }
            int level;
            Player.m_Contacts.TryGetValue(contactId, out level);
            int need = FetterUpNeed(level);
            if (heroes.Count == 0 || level >= Config.GetInt("InitValues_Common", "HERO_FETTER_LV_LIMIT", "Value")
                || need < 0 || Player.GetInt("FetterCoin") < need)
            {
                return One(Reply(HERO_FETTER_UP, false));
            }
            Player.Add("FetterCoin", -need);
            Player.m_Contacts[contactId] = level + 1;
            ByteBuffer b = Reply(HERO_FETTER_UP, true);
            b.writeInt(contactId);
            b.writeInt(level + 1);
            b.writeInt(Player.GetInt("FetterCoin"));
            b.writeInt(heroes.Count);
            foreach (HeroState hero in heroes)
            {
                Records.WriteHero(b, hero, Config);
            }
            b.writeInt(0);                                  // soldiers
            return One(b);
        }

        /// <summary>
        /// The contact coin of a level-up: HeroMathSet_Common[22].Math with A the current level
        /// (the client's SkillEffectCalc.FetterUpNeed, rounded); -1 when it does not compute.
        /// </summary>
        private int FetterUpNeed(int level)
        {
            string math = Config.GetValue("HeroMathSet_Common", "22", "Math");
            if (math == null)
            {
                return -1;
            }
            try
            {
                object value = new System.Data.DataTable().Compute(math.Replace("A", level.ToString(CultureInfo.InvariantCulture)), null);
                return (int)Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture), MidpointRounding.AwayFromZero);
            }
            catch (Exception)
            {
                return -1;
            }
        }
        #endregion
    }
}
