// Stand-in for the game server's main-screen and player-info handlers: the player's name
// (RoleService SETTING_NAME), the player's title (RoleService ROLE_CHANGE_TITLE), gift codes (RoleService EXCHANGE_CODE, with the level-up that
// their experience brings) and the marquee notices (RoleService NOTICE), which ride along with the
// replies to a signed-in player as the server's pushes. Each answer is computed from the request
// and the player's state, written in the read order of the client's RoleService.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    /// <summary>
    /// One marquee notice (seed line "Notice"): pushed once to the player while the time is between
    /// its start and end (GameHandlers.TIME_FORMAT; an empty end: no end).
    /// </summary>
    public class NoticeState
    {
        public int m_iId;
        public int m_iType;
        public string m_sName = string.Empty;
        public string m_sStart = string.Empty;
        public string m_sEnd = string.Empty;
        public int m_iDelay;
        public string m_sColor = string.Empty;
        public string m_sText = string.Empty;
        public bool m_bSent;
        public bool m_bPlayed;          // the client reported it played (GAME_NOTICE)
    }

    /// <summary>
    /// The gift codes the server knows (seed line "ExchangeCode": code, Award_Common id), the codes
    /// this player has used, and the notices.
    /// </summary>
    public class MainScreenState
    {
        public Dictionary<string, string> m_ExchangeCodes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public List<string> m_UsedCodes = new List<string>();
        public List<NoticeState> m_Notices = new List<NoticeState>();

        public void Read(string key, string[] cells)
        {
            switch (key)
            {
                case "ExchangeCode":
                    m_ExchangeCodes[Str(cells, 1)] = Str(cells, 2);
                    break;
                case "Notice":
                    NoticeState notice = new NoticeState();
                    int.TryParse(Str(cells, 1), out notice.m_iId);
                    int.TryParse(Str(cells, 2), out notice.m_iType);
                    notice.m_sName = Str(cells, 3);
                    notice.m_sStart = Str(cells, 4);
                    notice.m_sEnd = Str(cells, 5);
                    int.TryParse(Str(cells, 6), out notice.m_iDelay);
                    notice.m_sColor = Str(cells, 7);
                    notice.m_sText = Str(cells, 8);
                    m_Notices.Add(notice);
                    break;
            }
        }

        private static string Str(string[] cells, int index)
        {
            return index < cells.Length ? cells[index].Trim() : string.Empty;
        }
    }

    public class MainScreenHandlers : Handlers
    {
        // RoleService sub-commands
        private const byte SETTING_NAME = 6;
        private const byte ROLE_CHANGE_TITLE = 15;
        private const byte ROLE_EXCHANGE_CODE = 21;
        private const byte ROLE_NOTICE = 25;
        private const byte ROLE_NOTICERet = 26;

        // SETTING_NAME error codes (RoleInfoPanel.ErrorNameFun: 3 static text 30146, others 30147)
        public const int NAME_TAKEN = 3;
        public const int NAME_NO_PAY = 4;

        // EXCHANGE_CODE error codes (RoleInfoPanel.HandleExchange: static texts 12003, 12004)
        public const int EXCHANGE_NO_CODE = 1;
        public const int EXCHANGE_USED = 2;

        public MainScreenHandlers(GameServerHost host)
            : base(host)
        {
        }

        public void Register()
        {
            Client2ServerList c2s = Client2ServerList.GetInst();
            m_Host.Register(c2s.C2S_PLAYER_SETTING_NAME, OnSettingName);
            m_Host.Register(c2s.C2S_PLAYER_SETTING_TITLE, OnSettingTitle);
            m_Host.Register(c2s.C2S_EXCHANGE_CODE, OnExchangeCode);
            m_Host.Register(c2s.C2S_GAME_NOTICE, OnGameNotice);
            m_Host.RegisterPush(PushNotices);
        }

        private static ByteBuffer Reply(byte sub)
        {
            return Reply(ModuleDataFirst.MODULE_GAME_ROLE, sub);
        }

        /// <summary>
        /// SETTING_NAME "IsssI" (roleId, family name, name, courtesy name, pay: 1 the rename item
        /// InitValues SETTING_NAME_ITEMID, 2 the SETTING_NAME diamonds): a name no other player has
        /// becomes the player's. ROLE/6: true, family name, name, the pay (1: the item's change
        /// [type, id, count change]; 2: the diamonds spent), 1 when the family name stays or 0;
        /// or false and the error (3 taken, 4 nothing to pay with).
        /// </summary>
        private List<ByteBuffer> OnSettingName(Request req)
        {
            string family = req.GetString(1).Trim();
            string name = req.GetString(2).Trim();
            int pay = req.GetInt(4);
            ByteBuffer b = Reply(SETTING_NAME);
            if (Player.m_Social.m_Others.Exists(o => o.m_sName == name))
            {
                b.writeBoolean(false);
                b.writeInt(NAME_TAKEN);
                return new List<ByteBuffer> { b };
            }
            int itemId = Config.GetInt("InitValues_Common", "SETTING_NAME_ITEMID", "Value");
            int cost = Config.GetInt("InitValues_Common", "SETTING_NAME", "Value");
            ItemState item = Player.GetItem(itemId);
            if (pay == 1 ? item == null || item.m_iCount <= 0 : Player.GetInt("Diamond") < cost)
            {
                b.writeBoolean(false);
                b.writeInt(NAME_NO_PAY);
                return new List<ByteBuffer> { b };
            }
            bool sameFamily = family == Player.GetString("FamilyName");
            Player.Set("FamilyName", family);
            Player.Set("Name", name);
            Player.Set("Zi", req.GetString(3).Trim());
            b.writeBoolean(true);
            b.writeUTF(family);
            b.writeUTF(name);
            b.writeInt(pay);
            if (pay == 1)
            {
                item.m_iCount--;
                b.writeInt(Records.ItemType(itemId));
                b.writeInt(itemId);
                b.writeInt(item.m_iCount == 0 ? 0 : -1);
            }
            else
            {
                Player.Add("Diamond", -cost);
                b.writeInt(cost);
            }
            b.writeInt(sameFamily ? 1 : 0);
            return new List<ByteBuffer> { b };
        }

        /// <summary>
        /// SETTING_TITLE "II" (roleId, titleId): a PlayerTitle_Common title that the player owns
        /// (title 1 is everyone's) becomes the shown one. ROLE/15: ok, the title.
        /// </summary>
        private List<ByteBuffer> OnSettingTitle(Request req)
        {
            int title = req.GetInt(1);
            ByteBuffer b = Reply(ROLE_CHANGE_TITLE);
            bool owned = title == 1 || Player.m_Titles.Contains(title);
            if (!owned || !Config.HasRow("PlayerTitle_Common", title.ToString(CultureInfo.InvariantCulture)))
            {
                b.writeBoolean(false);
                return new List<ByteBuffer> { b };
            }
            Player.Set("Title", title);
            b.writeBoolean(true);
            b.writeInt(title);
            return new List<ByteBuffer> { b };
        }

        /// <summary>
        /// EXCHANGE_CODE "Is" (roleId, code): a known code not yet used by this player grants its
        /// Award_Common row once. ROLE/21: true, the items given (their new counts), the role update;
        /// or false and the error (1 no such code, 2 already used).
        /// </summary>
        private List<ByteBuffer> OnExchangeCode(Request req)
        {
            string code = req.GetString(1).Trim();
            MainScreenState state = Player.m_MainScreen;
            ByteBuffer b = Reply(ROLE_EXCHANGE_CODE);
            string awardId;
            if (!state.m_ExchangeCodes.TryGetValue(code, out awardId))
            {
                b.writeBoolean(false);
                b.writeInt(EXCHANGE_NO_CODE);
                return new List<ByteBuffer> { b };
            }
            if (state.m_UsedCodes.Contains(code.ToUpperInvariant()))
            {
                b.writeBoolean(false);
                b.writeInt(EXCHANGE_USED);
                return new List<ByteBuffer> { b };
            }
            state.m_UsedCodes.Add(code.ToUpperInvariant());
            List<ItemState> items = GrantAward(awardId);
            b.writeBoolean(true);
            b.writeInt(items.Count);
            foreach (ItemState item in items)
            {
                Records.WriteItem(b, item);
            }
            Records.WriteRoleUpdate(b, Player);
            return new List<ByteBuffer> { b };
        }



        /// <summary>
        /// GAME_NOTICE "II" (roleId, noticeId): the client has played the notice. ROLE/26.
        /// </summary>
        private List<ByteBuffer> OnGameNotice(Request req)
        {
            NoticeState notice = Player.m_MainScreen.m_Notices.Find(n => n.m_iId == req.GetInt(1));
            if (notice != null)
            {
                notice.m_bPlayed = true;
            }
            return new List<ByteBuffer> { Reply(ROLE_NOTICERet) };
        }

        /// <summary>
        /// ROLE/25 NOTICE, after the reply to a signed-in player: the notices whose time has come
        /// and that the player has not been sent (ZoneData.SetNoticeInfo's order). Nothing when none.
        /// </summary>
        private List<ByteBuffer> PushNotices()
        {
            DateTime now = DateTime.Now;
            List<NoticeState> due = Player.m_MainScreen.m_Notices.FindAll(n => !n.m_bSent && InWindow(n, now));
            if (due.Count == 0)
            {
                return new List<ByteBuffer>();
            }
            ByteBuffer b = Reply(ROLE_NOTICE);
            b.writeInt(due.Count);
            foreach (NoticeState n in due)
            {
                n.m_bSent = true;
                b.writeInt(n.m_iId);
                b.writeInt(n.m_iType);
                b.writeUTF(n.m_sName);
                b.writeUTF(n.m_sStart);
                b.writeUTF(n.m_sEnd);
                b.writeInt(n.m_iDelay);
                b.writeUTF(n.m_sColor);
                b.writeUTF(n.m_sText);
            }
            return new List<ByteBuffer> { b };
        }

        private static bool InWindow(NoticeState n, DateTime now)
        {
            DateTime start, end;
            if (n.m_sStart.Length > 0 && DateTime.TryParseExact(n.m_sStart, GameHandlers.TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out start) && now < start)
            {
                return false;
            }
            if (n.m_sEnd.Length > 0 && DateTime.TryParseExact(n.m_sEnd, GameHandlers.TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out end) && now > end)
            {
                return false;
            }
            return true;
        }
    }
}
