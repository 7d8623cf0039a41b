// Stand-in for the game server's quest, sign-in, activity and holiday handlers: each answer is
// computed from the request and the one player's state, and written in the read order of the
// client's service for the reply's module (MailService QUEST_*, RoleService DAILYCHECK*,
// ActivityService, RoleResourseService HOLIDAY_*, LegionService LEGIONQUEST).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    public class QuestHandlers : Handlers
    {
        // MailService sub-commands
        private const byte MAIL_QUEST_AWARD = 3;
        private const byte MAIL_QUEST_TIME = 4;
        private const byte MAIL_QUEST_ACTIVITY_AWARD = 5;

        // RoleService sub-commands
        private const byte ROLE_DAILYCHECK = 5;
        private const byte ROLE_DAILYCHECK_TIME = 10;
        private const byte ROLE_DAILYCHECK_ADDSIGN = 24;

        // DAILY_CHECK sign states (DailySignPanel.ClickSign): 0 today, 1 a make-up
        private const int SIGN_TODAY = 0;
        private const int SIGN_MAKE_UP = 1;
        // make-ups a month (DailySignPanel.ShowReSignInfo: 3 - SupplyCheckTimes)
        private const int MAKE_UPS = 3;
        // Sign_Common / Gift_SignAdd reward types the reply carries: 1 diamonds, 2 an item
        private const int SIGN_DIAMOND = 1;
        private const int SIGN_ITEM = 2;

        // quest actions (OnceQuest_Common / DailyQuest_Common Action) that a sign-in advances
        public const int ACTION_SIGN_DAYS = 2;
        public const int ACTION_SIGN_TODAY = 3;
        // the activity (ActivityPoint_Common) that the day's sign-in counts: "Daily sign-in", its link the sign-in view
        private const int ACTIVITY_SIGN_IN = 1;

        // ActivityService sub-commands
        private const byte ACTIVITY_GET_AWARD = 1;
        private const byte ACTIVITY_SYNC_ACTI_INFO = 2;
        // Activity_Common CostType: 1 diamonds, 2 coin
        private const int COST_DIAMOND = 1;
        private const int COST_COIN = 2;

        // RoleResourseService (shop module) sub-commands and results
        private const byte SHOP_RECRUIT_CARD = 7;
        private const byte SHOP_HOLIDAY_BUYGIFT_CUMULATIVE = 10;
        private const byte SHOP_HOLIDAY_INIT = 11;
        // RECRUIT_CARD reply: a drawn entry that is an item (1 is a hero); the price paid in diamonds
        private const int DRAWN_ITEM = 2;
        private const int USE_DIAMOND = 1;
        private const int MULTI_DRAWS = 10;
        private const int HOLIDAY_OK = 0;
        private const int HOLIDAY_WRONG = -1;
        private const int HOLIDAY_NOT_OPEN = -2;        // HOLIDAY_INIT: no holiday running
        private const int HOLIDAY_NOT_REACHED = -2;     // BUYGIFT_CUMULATIVE: not enough draws
        private const int HOLIDAY_TAKEN = -3;
        // HolidayActivityData.InitHolidayData record types: 1 draws, 2 gift taken, 3 shop count
        private const int HOLIDAY_DRAWS = 1;
        private const int HOLIDAY_GIFT = 2;
        private const int HOLIDAY_SHOP = 3;

        // LegionService sub-commands
        private const byte LEGION_SYNC_LEGIONQUEST = 10;

        // QUEST_AWARD result types (MailService): 1 not claimed, 2 claimed
        private const int QUEST_AWARD_REFUSED = 1;
        private const int QUEST_AWARD_DONE = 2;

        public QuestHandlers(GameServerHost host)
            : base(host)
        {
        }

        /// <summary>
        /// Registered after GameHandlers' own lines, so these answers to DAILY_CHECK_TIME,
        /// ACTIVITY_INIT and HOLIDAY_INIT take the place of its first ones.
        /// </summary>
        public void Register()
        {
            Client2ServerList c2s = Client2ServerList.GetInst();
            m_Host.Register(c2s.C2S_QUEST_AWARD, OnQuestAward);
            m_Host.Register(c2s.C2S_QUEST_TIME, OnQuestTime);
            m_Host.Register(c2s.C2S_QUEST_ACTIVITY_AWARD, OnQuestActivityAward);
            m_Host.Register(c2s.C2S_LEGION_GETQUEST, OnLegionQuest);
            m_Host.Register(c2s.C2S_PLAYER_DAILY_CHECK_TIME, OnDailyCheckTime);
            m_Host.Register(c2s.C2S_PLAYER_DAILY_CHECK, OnDailyCheck);
            m_Host.Register(c2s.C2S_DAILY_ADDSIGNGIFT, OnAddSignGift);
            m_Host.Register(c2s.C2S_ACTIVITY_INIT, OnActivityInit);
            m_Host.Register(c2s.C2S_ACTIVITY_GET, OnActivityGet);
            m_Host.Register(c2s.C2S_HOLIDAY_INIT, OnHolidayInit);
            m_Host.Register(c2s.C2S_HOLIDAY_BUYGIFT_CUMULATIVE, OnHolidayGift);
            // HOLIDAY_LUCKCARD shares DIAMOND_CMD 7 and its "III" layout with the recruit draw: the one
            // handler, EconomyHandlers' RECRUIT_COIN, hands a holiday's card id to OnLuckCard.
        }

        #region seed lists
        /// <summary>
        /// A seed value "k:v,k:v" (e.g. ActivityPoints: activity id : count) as an ordered map.
        /// </summary>
        public SortedDictionary<int, int> GetPairs(string key)
        {
            SortedDictionary<int, int> map = new SortedDictionary<int, int>();
            foreach (string pair in Player.GetString(key).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split(':');
                int k, v;
                if (kv.Length == 2 && int.TryParse(kv[0], out k) && int.TryParse(kv[1], out v))
                {
                    map[k] = v;
                }
            }
            return map;
        }

        public void SetPairs(string key, SortedDictionary<int, int> map)
        {
            List<string> cells = new List<string>();
            foreach (KeyValuePair<int, int> kv in map)
            {
                cells.Add(kv.Key + ":" + kv.Value);
            }
            Player.Set(key, string.Join(",", cells));
        }

        /// <summary>
        /// A seed value "a,b,c" (e.g. ActivityBoxes: the claimed chest ids) as a list.
        /// </summary>
        public List<int> GetList(string key)
        {
            List<int> list = new List<int>();
            foreach (string cell in Player.GetString(key).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int v;
                if (int.TryParse(cell.Trim(), out v))
                {
                    list.Add(v);
                }
            }
            return list;
        }

        public void SetList(string key, List<int> list)
        {
            Player.Set(key, string.Join(",", list));
        }
        #endregion

        #region quests
        /// <summary>
        /// The login's activity part (QuestActivity.InitAllActivities): n x (activity id, count),
        /// then the claimed chest ids.
        /// </summary>
        public void WriteActivities(ByteBuffer b)
        {
            SortedDictionary<int, int> points = GetPairs("ActivityPoints");
            b.writeInt(points.Count);
            foreach (KeyValuePair<int, int> kv in points)
            {
                b.writeInt(kv.Key);
                b.writeInt(kv.Value);
            }
            Records.WriteIntList(b, GetList("ActivityBoxes"));
        }

        /// <summary>
        /// The player's activity points: count x Point of ActivityPoint_Common over the active
        /// (positive) counts.
        /// </summary>
        public int TotalActivityPoints()
        {
            int total = 0;
            foreach (KeyValuePair<int, int> kv in GetPairs("ActivityPoints"))
            {
                if (kv.Value > 0)
                {
                    total += kv.Value * Config.GetInt("ActivityPoint_Common", kv.Key.ToString(CultureInfo.InvariantCulture), "Point");
                }
            }
            return total;
        }

        /// <summary>
        /// The quest table of a quest id (OnceQuest_Common or DailyQuest_Common), or null.
        /// </summary>
        private string QuestTable(int id)
        {
            string key = id.ToString(CultureInfo.InvariantCulture);
            if (Config.HasRow("OnceQuest_Common", key))
            {
                return "OnceQuest_Common";
            }
            return Config.HasRow("DailyQuest_Common", key) ? "DailyQuest_Common" : null;
        }

        /// <summary>
        /// Adds progress to every running quest of an action (QuestData.m_Action); a quest that
        /// reaches its Value is done (state 1). Returns the quests changed, for the reply's
        /// QUESTS delta.
        /// </summary>
        public List<QuestState> Progress(int action, int amount)
        {
            List<QuestState> changed = new List<QuestState>();
            foreach (QuestState q in Player.m_Quests)
            {
                string table = QuestTable(q.m_iId);
                string key = q.m_iId.ToString(CultureInfo.InvariantCulture);
                if (q.m_iState != 0 || table == null || Config.GetInt(table, key, "Action") != action)
                {
                    continue;
                }
                int max = Config.GetInt(table, key, "Value");
                q.m_iValue = Math.Min(max, q.m_iValue + amount);
                if (q.m_iValue >= max)
                {
                    q.m_iState = 1;
                }
                changed.Add(q);
            }
            return changed;
        }

        /// <summary>
        /// Adds to an activity's count (up to its Number), as QuestActivity.UpdateAllActivities
        /// reads it: the pairs written are the increases.
        /// </summary>
        public List<int[]> AddActivity(int id, int amount)
        {
            List<int[]> changed = new List<int[]>();
            SortedDictionary<int, int> points = GetPairs("ActivityPoints");
            int count;
            if (!points.TryGetValue(id, out count) || count < 0)
            {
                return changed;
            }
            int number = Config.GetInt("ActivityPoint_Common", id.ToString(CultureInfo.InvariantCulture), "Number");
            int add = Math.Min(amount, number - count);
            if (add > 0)
            {
                points[id] = count + add;
                SetPairs("ActivityPoints", points);
                changed.Add(new int[] { id, add });
            }
            return changed;
        }

        public static void WriteQuestDelta(ByteBuffer b, List<QuestState> quests)
        {
            b.writeInt(quests.Count);
            foreach (QuestState q in quests)
            {
                b.writeInt(q.m_iId);
                b.writeInt(q.m_iValue);
                b.writeInt(q.m_iState);
            }
        }

        public static void WriteActivityDelta(ByteBuffer b, List<int[]> activities)
        {
            b.writeInt(activities.Count);
            foreach (int[] a in activities)
            {
                b.writeInt(a[0]);
                b.writeInt(a[1]);
            }
        }


        private static void WriteItems(ByteBuffer b, List<ItemState> items)
        {
            b.writeInt(items.Count);
            foreach (ItemState item in items)
            {
                Records.WriteItem(b, item);
            }
        }

        // the count of each item the player holds, before an award adds to them
        private Dictionary<int, int> HeldCounts()
        {
            Dictionary<int, int> had = new Dictionary<int, int>();
            foreach (ItemState held in Player.m_Items)
            {
                had[held.m_iId] = held.m_iCount;
            }
            return had;
        }

        // the items of an award, each with its count gained since the counts the player had
        private void WriteItemsGained(ByteBuffer b, List<ItemState> items, Dictionary<int, int> had)
        {
            b.writeInt(items.Count);
            foreach (ItemState item in items)
            {
                int before;
                had.TryGetValue(item.m_iId, out before);
                WriteItemGained(b, item.m_iId, item.m_iCount - before);
            }
        }

        /// <summary>
        /// QUEST_AWARD "II" (roleId, questId): a done quest (state 1) gives its AwardID and is
        /// awarded (state 2): MAIL/3 type 2, ROLEUPD, the items, the quest. Any other quest is not
        /// claimed: type 1 with the role and the quest as they are. A legion bounty (LegionTaskItem)
        /// is claimed the same way from the seed's LegionQuests and LegionQuest_Common, with no
        /// quest in the reply (the legion tab asks for its list again).
        /// </summary>
        private List<ByteBuffer> OnQuestAward(Request req)
        {
            int id = req.GetInt(1);
            QuestState quest = Player.m_Quests.Find(q => q.m_iId == id);
            string table = QuestTable(id);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_MAIL, MAIL_QUEST_AWARD);
            List<QuestState> quests = new List<QuestState>();
            List<int[]> legionQuests = LegionQuests();
            int[] bounty = legionQuests.Find(q => q[0] == id);
            if (quest == null && bounty != null && bounty[3] == 1 && Player.GetInt("LegionId") != 0)
            {
                bounty[3] = 2;
                SetLegionQuests(legionQuests);
                List<ItemState> granted = GrantAward(Config.GetValue("LegionQuest_Common", id.ToString(CultureInfo.InvariantCulture), "AwardID"));
                b.writeInt(QUEST_AWARD_DONE);
                Records.WriteRoleUpdate(b, Player);
                WriteItems(b, granted);
                WriteQuestDelta(b, quests);
                return One(b);
            }
            if (quest == null || table == null || quest.m_iState != 1)
            {
                b.writeInt(QUEST_AWARD_REFUSED);
                Records.WriteRoleUpdate(b, Player);
                b.writeInt(0);
                if (quest != null)
                {
                    quests.Add(quest);
                }
                WriteQuestDelta(b, quests);
                return One(b);
            }
            quest.m_iState = 2;
            quests.Add(quest);
            List<ItemState> items = GrantAward(Config.GetValue(table, id.ToString(CultureInfo.InvariantCulture), "AwardID"));
            b.writeInt(QUEST_AWARD_DONE);
            Records.WriteRoleUpdate(b, Player);
            WriteItems(b, items);
            WriteQuestDelta(b, quests);
            return One(b);
        }

        /// <summary>
        /// QUEST_TIME "I", sent at the daily quest time: MAIL/4, the quests as they are now.
        /// </summary>
        private List<ByteBuffer> OnQuestTime(Request req)
        {
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_MAIL, MAIL_QUEST_TIME);
            Records.WriteQuests(b, Player);
            return One(b);
        }

        /// <summary>
        /// QUEST_ACTIVITY_AWARD "II" (roleId, chest id): a chest of ActivityPointGift_Common not yet
        /// claimed whose Point the player's activity points reach gives its AwardID: MAIL/5 true,
        /// ROLEUPD, items (each with its count gained: ItemService.AddItemInfo adds it), quests (none
        /// changed), activity states (none). Otherwise MAIL/5 false.
        /// </summary>
        private List<ByteBuffer> OnQuestActivityAward(Request req)
        {
            int id = req.GetInt(1);
            string key = id.ToString(CultureInfo.InvariantCulture);
            List<int> boxes = GetList("ActivityBoxes");
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_MAIL, MAIL_QUEST_ACTIVITY_AWARD);
            if (!Config.HasRow("ActivityPointGift_Common", key) || boxes.Contains(id)
                || TotalActivityPoints() < Config.GetInt("ActivityPointGift_Common", key, "Point"))
            {
                b.writeBoolean(false);
                return One(b);
            }
            boxes.Add(id);
            SetList("ActivityBoxes", boxes);
            Dictionary<int, int> had = HeldCounts();
            List<ItemState> items = GrantAward(Config.GetValue("ActivityPointGift_Common", key, "AwardID"));
            b.writeBoolean(true);
            Records.WriteRoleUpdate(b, Player);
            WriteItemsGained(b, items, had);
            b.writeInt(0);                                  // quests changed
            b.writeInt(0);                                  // activity states
            return One(b);
        }

        /// <summary>
        /// LEGION GETQUEST "I" (QuestPanel's legion tab): LEGION/10, the legion's bounty quests,
        /// n x (id, type, value, state) from the seed's LegionQuests "id:type:value:state,...";
        /// none for a player in no legion.
        /// </summary>
        private List<ByteBuffer> OnLegionQuest(Request req)
        {
            List<int[]> quests = Player.GetInt("LegionId") != 0 ? LegionQuests() : new List<int[]>();
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LEGION, LEGION_SYNC_LEGIONQUEST);
            b.writeInt(quests.Count);
            foreach (int[] q in quests)
            {
                b.writeInt(q[0]);
                b.writeInt(q[1]);
                b.writeInt(q[2]);
                b.writeInt(q[3]);
            }
            return One(b);
        }

        private List<int[]> LegionQuests()
        {
            List<int[]> quests = new List<int[]>();
            foreach (string cell in Player.GetString("LegionQuests").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] f = cell.Split(':');
                int[] q = new int[4];
                if (f.Length == 4 && int.TryParse(f[0], out q[0]) && int.TryParse(f[1], out q[1]) && int.TryParse(f[2], out q[2]) && int.TryParse(f[3], out q[3]))
                {
                    quests.Add(q);
                }
            }
            return quests;
        }

        private void SetLegionQuests(List<int[]> quests)
        {
            Player.Set("LegionQuests", string.Join(",", quests.ConvertAll(q => string.Join(":", q))));
        }
        #endregion

        #region daily sign-in
        /// <summary>
        /// The month key of Sign_Common ("yyyy_M_", as TimeManager.m_ServerMonth): a row is the key
        /// with the sign-in's number appended.
        /// </summary>
        public static string SignMonth(DateTime now)
        {
            return now.ToString("yyyy'_'M'_'", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The days of this month a sign-in can be made for: from the 1st, or from the server's
        /// opening day in its opening month (OpenDays ago), up to today.
        /// </summary>
        private int SignableDays(DateTime now)
        {
            DateTime open = now.Date.AddDays(-Math.Max(0, Player.GetInt("OpenDays")));
            DateTime first = open.Year == now.Year && open.Month == now.Month ? open : new DateTime(now.Year, now.Month, 1);
            return (now.Date - first).Days + 1;
        }

        /// <summary>
        /// DAILY_CHECK_TIME "I": ROLE/10, signed today, the month key of the sign table, the days
        /// signed, the make-ups used, the cumulative gifts taken.
        /// </summary>
        private List<ByteBuffer> OnDailyCheckTime(Request req)
        {
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_ROLE, ROLE_DAILYCHECK_TIME);
            b.writeBoolean(Player.GetBool("CheckState"));
            b.writeUTF(SignMonth(DateTime.Now));
            b.writeInt(Player.GetInt("CheckTimes"));
            b.writeInt(Player.GetInt("SupplyTimes"));
            Records.WriteIntList(b, GetList("AddSigns"));
            return One(b);
        }

        /// <summary>
        /// DAILY_CHECK "II" (roleId, state): state 0 signs today (once a day); state 1 makes up a
        /// missed day of this month (three a month, for Rebuy_Common's SupplyCheck diamonds of
        /// the next make-up). Either gives the Sign_Common row of the next sign-in and advances
        /// the sign-in quests; today's also counts the "Daily sign-in" activity. ROLE/5: true, days
        /// signed, the reward (type 1: diamonds; 2: the item gained), the check type, the quests
        /// changed, the activities increased, make-ups used, the cost, activity states and action
        /// counts (none). A refused sign-in answers false.
        /// </summary>
        private List<ByteBuffer> OnDailyCheck(Request req)
        {
            int state = req.GetInt(1);
            DateTime now = DateTime.Now;
            int times = Player.GetInt("CheckTimes");
            int supply = Player.GetInt("SupplyTimes");
            bool today = Player.GetBool("CheckState");
            string row = SignMonth(now) + (times + 1).ToString(CultureInfo.InvariantCulture);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_ROLE, ROLE_DAILYCHECK);
            int cost = 0;
            bool ok = Config.HasRow("Sign_Common", row);
            if (state == SIGN_TODAY)
            {
                ok = ok && !today;
            }
            else if (state == SIGN_MAKE_UP)
            {
                // a missed day: a day of this month before today that no sign-in covers
                cost = Config.GetInt("Rebuy_Common", (supply + 1).ToString(CultureInfo.InvariantCulture), "SupplyCheck");
                int missed = SignableDays(now) - (today ? 0 : 1) - times;
                ok = ok && supply < MAKE_UPS && missed > 0 && Player.GetInt("Diamond") >= cost;
            }
            else
            {
                ok = false;
            }
            if (!ok)
            {
                b.writeBoolean(false);
                return One(b);
            }
            if (state == SIGN_TODAY)
            {
                Player.Set("CheckState", 1);
            }
            else
            {
                Player.Set("SupplyTimes", supply + 1);
                Player.Add("Diamond", -cost);
            }
            Player.Set("CheckTimes", times + 1);
            b.writeBoolean(true);
            b.writeInt(times + 1);
            int type = Config.GetInt("Sign_Common", row, "Type");
            int num = Config.GetInt("Sign_Common", row, "Num");
            b.writeInt(type);
            if (type == SIGN_DIAMOND)
            {
                Player.Add("Diamond", num);
                b.writeInt(num);
            }
            else if (type == SIGN_ITEM)
            {
                Player.AddItem(Config.GetInt("Sign_Common", row, "ItemId"), num);
                WriteItemGained(b, Config.GetInt("Sign_Common", row, "ItemId"), num);
            }
            else if (type == 3)
            {
                b.writeInt(0);                              // heroes: none given here
            }
            b.writeInt(Player.GetInt("CheckType"));
            List<QuestState> quests = Progress(ACTION_SIGN_DAYS, 1);
            if (state == SIGN_TODAY)
            {
                quests.AddRange(Progress(ACTION_SIGN_TODAY, 1));
            }
            WriteQuestDelta(b, quests);
            WriteActivityDelta(b, state == SIGN_TODAY ? AddActivity(ACTIVITY_SIGN_IN, 1) : new List<int[]>());
            b.writeInt(Player.GetInt("SupplyTimes"));
            b.writeInt(cost);
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // activity main action counts
            return One(b);
        }

        /// <summary>
        /// DAILY_ADDSIGNGIFT "II" (roleId, gift id): a Gift_SignAdd gift whose sign-in count is
        /// reached and not yet taken gives its reward (1 diamonds, 2 an item): ROLE/24 true;
        /// otherwise false.
        /// </summary>
        private List<ByteBuffer> OnAddSignGift(Request req)
        {
            int id = req.GetInt(1);
            string key = id.ToString(CultureInfo.InvariantCulture);
            List<int> taken = GetList("AddSigns");
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_ROLE, ROLE_DAILYCHECK_ADDSIGN);
            if (!Config.HasRow("Gift_SignAdd", key) || taken.Contains(id) || id > Player.GetInt("CheckTimes"))
            {
                b.writeBoolean(false);
                return One(b);
            }
            taken.Add(id);
            SetList("AddSigns", taken);
            int num = Config.GetInt("Gift_SignAdd", key, "Num");
            if (Config.GetInt("Gift_SignAdd", key, "Type") == SIGN_DIAMOND)
            {
                Player.Add("Diamond", num);
            }
            else if (Config.GetInt("Gift_SignAdd", key, "Type") == SIGN_ITEM)
            {
                Player.AddItem(Config.GetInt("Gift_SignAdd", key, "ItemID"), num);
            }
            b.writeBoolean(true);
            return One(b);
        }

        #endregion

        #region activities
        /// <summary>
        /// The login's activity part (ActivityData.InitServiceActivityType/TypeInfo/ActivityData and
        /// SetActivityState): each ActivityAim_Common type (id, start, end, show start, show end:
        /// day offsets from the server's opening day or dates), no type overrides and no activities
        /// beyond Activity_Common's (the client reads those itself), then each activity's state.
        /// </summary>
        public void WriteActivityTypes(ByteBuffer b)
        {
            ConfigTable types = Config.GetTable("ActivityAim_Common");
            List<string> ids = types != null ? new List<string>(types.m_Data.Keys) : new List<string>();
            b.writeInt(ids.Count);
            foreach (string id in ids)
            {
                b.writeInt(int.Parse(id, CultureInfo.InvariantCulture));
                b.writeUTF(Config.GetValue("ActivityAim_Common", id, "StartTime"));
                b.writeUTF(Config.GetValue("ActivityAim_Common", id, "EndTime"));
                b.writeUTF(Config.GetValue("ActivityAim_Common", id, "ShowStartTime"));
                b.writeUTF(Config.GetValue("ActivityAim_Common", id, "ShowEndTime"));
            }
            b.writeInt(0);                                  // type overrides
            b.writeInt(0);                                  // activities beyond the config's
            WriteActivityStates(b);
        }

        /// <summary>
        /// n x (activity id, state) from the seed's ActivityStates: -1 not open, 0 open, above 0
        /// the times taken.
        /// </summary>
        private void WriteActivityStates(ByteBuffer b)
        {
            SortedDictionary<int, int> states = GetPairs("ActivityStates");
            b.writeInt(states.Count);
            foreach (KeyValuePair<int, int> kv in states)
            {
                b.writeInt(kv.Key);
                b.writeInt(kv.Value);
            }
        }

        /// <summary>
        /// ACTIVITY_INIT "I": ACTIVITY/2, the activity states and the first-to-level names (none).
        /// </summary>
        private List<ByteBuffer> OnActivityInit(Request req)
        {
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_ACTIVITY, ACTIVITY_SYNC_ACTI_INFO);
            WriteActivityStates(b);
            b.writeInt(0);
            return One(b);
        }

        /// <summary>
        /// ACTIVITY_GET "II" (roleId, activity id): an open activity (state 0 up to its Times) of
        /// Activity_Common is taken for its price (CostType 1 diamonds, 2 coin, DiscountPrice) and
        /// gives its AwardId; its state counts one more. ACTIVITY/1: true, the id, the new state,
        /// ROLEUPD, items, quests (none changed), activity states and action counts (none). An
        /// activity not open, used up or not paid for answers false.
        /// </summary>
        private List<ByteBuffer> OnActivityGet(Request req)
        {
            int id = req.GetInt(1);
            string key = id.ToString(CultureInfo.InvariantCulture);
            SortedDictionary<int, int> states = GetPairs("ActivityStates");
            int state;
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_ACTIVITY, ACTIVITY_GET_AWARD);
            int costType = Config.GetInt("Activity_Common", key, "CostType");
            int price = Math.Max(0, Config.GetInt("Activity_Common", key, "DiscountPrice"));
            string money = costType == COST_DIAMOND ? "Diamond" : costType == COST_COIN ? "Coin" : null;
            if (!Config.HasRow("Activity_Common", key) || !states.TryGetValue(id, out state) || state < 0
                || state >= Config.GetInt("Activity_Common", key, "Times") || (money != null && Player.GetInt(money) < price))
            {
                b.writeBoolean(false);
                return One(b);
            }
            if (money != null)
            {
                Player.Add(money, -price);
            }
            states[id] = state + 1;
            SetPairs("ActivityStates", states);
            List<ItemState> items = GrantAward(Config.GetValue("Activity_Common", key, "AwardId"));
            b.writeBoolean(true);
            b.writeInt(id);
            b.writeInt(state + 1);
            Records.WriteRoleUpdate(b, Player);
            WriteItems(b, items);
            b.writeInt(0);                                  // quests changed
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // activity main action counts
            return One(b);
        }
        #endregion

        #region holiday
        /// <summary>
        /// Whether the HolidayInfo_Common row's window (ActivityData.TIME_FORMAT, bounds outside)
        /// holds the time.
        /// </summary>
        private bool HolidayRunning(string id, DateTime now)
        {
            DateTime start, end;
            return Config.HasRow("HolidayInfo_Common", id)
                && DateTime.TryParseExact(Config.GetValue("HolidayInfo_Common", id, "StartTime"), "yyyy'-'MM'-'dd HH':'mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out start)
                && DateTime.TryParseExact(Config.GetValue("HolidayInfo_Common", id, "EndTime"), "yyyy'-'MM'-'dd HH':'mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out end)
                && now > start && now < end;
        }

        /// <summary>
        /// HOLIDAY_INIT "II" (roleId, holiday id): SHOP/11 result 0 for a running holiday, its id,
        /// the player's records (draws, the point gifts taken, the shop exchanges: seed
        /// HolidayDraws, HolidayGifts, HolidayShop) and the board's prizes (HolidayInfo_Common
        /// Board "item:count,..."); -2 when it is not running.
        /// </summary>
        private List<ByteBuffer> OnHolidayInit(Request req)
        {
            int id = req.GetInt(1);
            string key = id.ToString(CultureInfo.InvariantCulture);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_SHOP, SHOP_HOLIDAY_INIT);
            if (!HolidayRunning(key, DateTime.Now))
            {
                b.writeInt(HOLIDAY_NOT_OPEN);
                return One(b);
            }
            b.writeInt(HOLIDAY_OK);
            b.writeInt(id);
            List<int[]> records = new List<int[]>();
            records.Add(new int[] { HOLIDAY_DRAWS, 0, Player.GetInt("HolidayDraws") });
            foreach (int gift in GetList("HolidayGifts"))
            {
                records.Add(new int[] { HOLIDAY_GIFT, gift, 1 });
            }
            foreach (KeyValuePair<int, int> kv in GetPairs("HolidayShop"))
            {
                records.Add(new int[] { HOLIDAY_SHOP, kv.Key, kv.Value });
            }
            b.writeInt(records.Count);
            for (int i = 0; i < records.Count; i++)
            {
                b.writeInt(i + 1);
                b.writeInt(records[i][0]);
                b.writeInt(records[i][1]);
                b.writeInt(records[i][2]);
            }
            string[] board = (Config.GetValue("HolidayInfo_Common", key, "Board") ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            b.writeInt(board.Length);
            foreach (string cell in board)
            {
                string[] kv = cell.Split(':');
                b.writeInt(int.Parse(kv[0], CultureInfo.InvariantCulture));
                b.writeInt(kv.Length > 1 ? int.Parse(kv[1], CultureInfo.InvariantCulture) : 1);
            }
            return One(b);
        }

        /// <summary>
        /// HOLIDAY_BUYGIFT_CUMULATIVE "III" (roleId, gift id, holiday id): a PrizeAddGift_Common
        /// gift (its id is the draws it needs) is taken once, for its Award's items. SHOP/10: 0,
        /// a length, the gift id, the items; -1 an unknown gift or holiday not running, -2 not
        /// enough draws, -3 taken already.
        /// </summary>
        private List<ByteBuffer> OnHolidayGift(Request req)
        {
            int id = req.GetInt(1);
            string key = id.ToString(CultureInfo.InvariantCulture);
            List<int> taken = GetList("HolidayGifts");
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_SHOP, SHOP_HOLIDAY_BUYGIFT_CUMULATIVE);
            int result = HOLIDAY_OK;
            if (!Config.HasRow("PrizeAddGift_Common", key) || !HolidayRunning(req.GetInt(2).ToString(CultureInfo.InvariantCulture), DateTime.Now))
            {
                result = HOLIDAY_WRONG;
            }
            else if (taken.Contains(id))
            {
                result = HOLIDAY_TAKEN;
            }
            else if (Player.GetInt("HolidayDraws") < id)
            {
                result = HOLIDAY_NOT_REACHED;
            }
            b.writeInt(result);
            if (result != HOLIDAY_OK)
            {
                return One(b);
            }
            taken.Add(id);
            SetList("HolidayGifts", taken);
            Dictionary<int, int> had = HeldCounts();
            List<ItemState> items = GrantAward(Config.GetValue("PrizeAddGift_Common", key, "Award"));
            // the length of what follows (the client skips it)
            ByteBuffer body = new ByteBuffer();
            body.writeInt(id);
            WriteItemsGained(body, items, had);
            b.writeInt(body.data.Length);
            b.writeBytes(body.data);
            return One(b);
        }

        private static Random s_Random = new Random();

        /// <summary>
        /// The running holiday whose lucky-card draw (HolidayInfo_Common SingleDraw or MultiDraw)
        /// is the given LuckCard_Common id, or null. The lucky cards share DIAMOND_CMD 7 with the
        /// recruit draw (RECRUIT_COIN "III": roleId, card id, type); a card id of a holiday is
        /// its lucky-card draw.
        /// </summary>
        public string LuckCardHoliday(int cardId)
        {
            ConfigTable holidays = Config.GetTable("HolidayInfo_Common");
            if (holidays == null)
            {
                return null;
            }
            string card = cardId.ToString(CultureInfo.InvariantCulture);
            foreach (string id in holidays.m_Data.Keys)
            {
                if ((Config.GetValue("HolidayInfo_Common", id, "SingleDraw") == card || Config.GetValue("HolidayInfo_Common", id, "MultiDraw") == card)
                    && HolidayRunning(id, DateTime.Now))
                {
                    return id;
                }
            }
            return null;
        }

        /// <summary>
        /// HOLIDAY_LUCKCARD "III" (roleId, card id, 1): one draw (SingleDraw) or ten (MultiDraw) of
        /// the holiday's board, for LuckCard_Common's Number diamonds; each draw gives one board
        /// prize at random and counts toward the point gifts. SHOP/7 (the recruit draw's reply,
        /// read by HolidayActivityPanel while IsDrawCard): true, the card id, 0 times, 0 left,
        /// paid in diamonds, the price, no cool-down, the prizes, no replacements, quests and
        /// activities unchanged, no heroes. Not enough diamonds answers false.
        /// </summary>
        public List<ByteBuffer> OnLuckCard(Request req)
        {
            int cardId = req.GetInt(1);
            string holiday = LuckCardHoliday(cardId);
            string card = cardId.ToString(CultureInfo.InvariantCulture);
            int price = Config.GetInt("LuckCard_Common", card, "Number");
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_SHOP, SHOP_RECRUIT_CARD);
            string[] board = holiday == null ? new string[0]
                : (Config.GetValue("HolidayInfo_Common", holiday, "Board") ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (board.Length == 0 || !Config.HasRow("LuckCard_Common", card) || Player.GetInt("Diamond") < price)
            {
                b.writeBoolean(false);
                return One(b);
            }
            int draws = Config.GetValue("HolidayInfo_Common", holiday, "MultiDraw") == card ? MULTI_DRAWS : 1;
            Player.Add("Diamond", -price);
            Player.Add("HolidayDraws", draws);
            b.writeBoolean(true);
            b.writeInt(cardId);
            b.writeInt(0);                                  // draws counted by the server
            b.writeInt(0);                                  // left times
            b.writeInt(USE_DIAMOND);
            b.writeInt(price);
            b.writeUTF(string.Empty);                       // next free time
            b.writeUTF(string.Empty);
            b.writeInt(draws);
            for (int i = 0; i < draws; i++)
            {
                string[] prize = board[s_Random.Next(board.Length)].Split(':');
                int count = prize.Length > 1 ? int.Parse(prize[1], CultureInfo.InvariantCulture) : 1;
                b.writeInt(DRAWN_ITEM);
                // each record carries the count gained, which the client adds to its bag
                WriteItemGained(b, Player.AddItem(int.Parse(prize[0], CultureInfo.InvariantCulture), count).m_iId, count);
            }
            b.writeInt(0);                                  // replaced entries
            b.writeInt(0);                                  // quests changed
            b.writeInt(0);                                  // activity points
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // activity main action counts
            b.writeInt(0);                                  // heroes
            return One(b);
        }
        #endregion
    }
}
