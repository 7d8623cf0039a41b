// Stand-in for the game server's social handlers: mail (MailService), rankings (RoleService
// ATTACK_LV_RANK), chat over the long connection (ChatService; the long login of category 5) and
// legions (LegionService). Each answer is computed from the request and the player's state (the
// other players, legions and chat history of the seed included), written in the read order of the
// client's service for the reply's module.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    /// <summary>
    /// Another player known to the server (seed line "Other"): shown in rankings, chat and legions.
    /// </summary>
    public class OtherPlayerState
    {
        public int m_iId;
        public string m_sName = string.Empty;
        public int m_iLevel = 1;
        public int m_iIcon = 1;
        public int m_iTitle;
        public int m_iPower;
        public int m_iLegion;           // 0: none
        public int m_iLegionRank;       // 1 leader, 2 deputy, 3 member
        public int m_iApplyLegion;      // the legion this player has applied to (0: none)
        public bool m_bBeVisit;         // this player has visited the role today (seed), leaving strength to take
        public bool m_bVisited;         // the role has visited this player today
        public bool m_bGot;             // the role has taken the strength of this player's visit
    }

    /// <summary>
    /// A legion (seed line "Legion").
    /// </summary>
    public class LegionState
    {
        public int m_iId;
        public string m_sName = string.Empty;
        public int m_iIcon;
        public int m_iLevel = 1;
        public int m_iJoinLevel;
        public bool m_bType;            // true: anyone may join; false: the leader approves
        public long m_lActive;
        public string m_sNotice = string.Empty;
    }

    /// <summary>
    /// One chat message kept by the server (seed line "ChatMsg"; sent ones are added).
    /// </summary>
    public class ChatState
    {
        public int m_iId;
        public int m_iChannel;          // 1 world, 2 private, 3 legion
        public int m_iFrom;
        public int m_iTo;               // private: the receiver; legion: the legion id
        public string m_sText = string.Empty;
        public DateTime m_Time;
    }

    /// <summary>
    /// The social part of the player's state: the other players, the legions, the chat history and
    /// the block list. Read from the seed lines Other, Legion, ChatMsg and Blocked.
    /// </summary>
    public class SocialState
    {
        public List<OtherPlayerState> m_Others = new List<OtherPlayerState>();
        public List<LegionState> m_Legions = new List<LegionState>();
        public List<ChatState> m_Chats = new List<ChatState>();
        public List<int> m_Blocked = new List<int>();
        // the messages the long connection has carried to the role since its login
        public List<int> m_Pushed = new List<int>();

        public bool Read(string key, string[] cells)
        {
            switch (key)
            {
                case "Other":
                    OtherPlayerState other = new OtherPlayerState();
                    other.m_iId = Int(cells, 1);
                    other.m_sName = Str(cells, 2);
                    other.m_iLevel = Int(cells, 3);
                    other.m_iIcon = Int(cells, 4);
                    other.m_iTitle = Int(cells, 5);
                    other.m_iPower = Int(cells, 6);
                    other.m_iLegion = Int(cells, 7);
                    other.m_iLegionRank = Int(cells, 8);
                    other.m_iApplyLegion = Int(cells, 9);
                    other.m_bBeVisit = Int(cells, 10) != 0;
                    m_Others.Add(other);
                    return true;
                case "Legion":
                    LegionState legion = new LegionState();
                    legion.m_iId = Int(cells, 1);
                    legion.m_sName = Str(cells, 2);
                    legion.m_iIcon = Int(cells, 3);
                    legion.m_iLevel = Int(cells, 4);
                    legion.m_iJoinLevel = Int(cells, 5);
                    legion.m_bType = Int(cells, 6) != 0;
                    legion.m_lActive = Int(cells, 7);
                    legion.m_sNotice = Str(cells, 8);
                    m_Legions.Add(legion);
                    return true;
                case "ChatMsg":
                    ChatState chat = new ChatState();
                    chat.m_iId = m_Chats.Count + 1;
                    chat.m_iChannel = Int(cells, 1);
                    chat.m_iFrom = Int(cells, 2);
                    chat.m_iTo = Int(cells, 3);
                    chat.m_sText = Str(cells, 4);
                    // the history is a few minutes old, oldest first
                    chat.m_Time = DateTime.Now.AddMinutes(-10 + m_Chats.Count);
                    m_Chats.Add(chat);
                    return true;
                case "Blocked":
                    m_Blocked.Add(Int(cells, 1));
                    return true;
            }
            return false;
        }

        public OtherPlayerState GetOther(int id)
        {
            return m_Others.Find(o => o.m_iId == id);
        }

        public LegionState GetLegion(int id)
        {
            return m_Legions.Find(l => l.m_iId == id);
        }

        private static int Int(string[] cells, int index)
        {
            int value;
            return index < cells.Length && int.TryParse(cells[index].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private static string Str(string[] cells, int index)
        {
            return index < cells.Length ? cells[index].Trim() : string.Empty;
        }
    }

    public class SocialHandlers : Handlers
    {
        // MailService sub-commands
        private const byte MAIL_GET_MAILS = 1;
        private const byte MAIL_READ = 2;
        private const byte MAIL_PVP = 6;

        // RoleService ATTACK_LV_RANK
        private const byte ROLE_ATTACK_LV_RANK = 18;

        // ChatService sub-commands
        private const byte CHAT_MSG = 1;
        private const byte CHAT_WORLD_FREE_COUNT_SYNC = 2;
        private const byte CHAT_WORLD_DIAMOND_SYNC = 3;
        private const byte CHAT_FORBID_ADD = 4;
        private const byte CHAT_FORBID_DEL = 5;
        private const byte CHAT_REABLE_BTN = 7;

        // LegionService sub-commands
        private const byte LEGION_SYNC_REGIONPLAYERLIST = 1;
        private const byte LEGION_SYNC_JOINLEGIONRESULT = 2;
        private const byte LEGION_SYNC_GETAPPLYLEGION = 3;
        private const byte LEGION_SYNC_APPLYLEGIONVERIFICATION = 4;
        private const byte LEGION_SYNC_CHANGERANK = 5;
        private const byte LEGION_SYNC_DISBANDLEGION = 6;
        private const byte LEGION_SYNC_LEGIONLIST = 7;
        private const byte LEGION_SYNC_LEGIONINFO = 8;
        private const byte LEGION_SYNC_VISIT = 9;
        private const byte LEGION_SYNC_ADDLEGION = 11;
        private const byte LEGION_SYNC_NORICERESULT = 12;
        private const byte LEGION_SYNC_LEGIONSETTINGRESULT = 13;
        private const byte LEGION_SYNC_LEGIONGETVISITAWARD = 14;
        private const byte LEGION_SYNC_AUTOVISITRESULT = 15;

        // legion ranks (LegionData.m_PlayerRank)
        private const int RANK_LEADER = 1;
        private const int RANK_DEPUTY = 2;
        private const int RANK_MEMBER = 3;
        // CHANGEPLAYERRANK actions: Legion_MemberCon's manage buttons, RoleInfoPanel's leave
        private const int ACTION_EXPEL = 1;
        private const int ACTION_APPOINT = 2;
        private const int ACTION_HAND_OVER = 3;
        private const int ACTION_DISMISS = 4;
        private const int ACTION_LEAVE = 5;

        // mail attachment types 10 and 11 are items keyed by the param (UMailPanel)
        private const int ATTACH_ITEM = 10;

        /// <summary>The Lan_Mail_Client / Mail_Common row of the daily PVP rank reward mail.</summary>
        public const int PVP_REWARD_MAIL = 2;

        public SocialHandlers(GameServerHost host)
            : base(host)
        {
        }

        private SocialState Social
        {
            get { return m_Host.Player.m_Social; }
        }

        public void Register()
        {
            Client2ServerList c2s = Client2ServerList.GetInst();
            m_Host.Register(c2s.C2S_MAIL_GET_MAILS, OnGetMails);
            m_Host.Register(c2s.C2S_MAIL_READ, OnReadMail);
            m_Host.Register(c2s.C2S_MAIL_PVP, OnPvpMail);
            m_Host.Register(c2s.C2S_PLAYER_RANK, OnRank);
            m_Host.Register(c2s.C2S_LOGIN_LONG, OnLongLogin);
            m_Host.Register(c2s.C2S_CHAT_WORLD_MSG, OnWorldMsg);
            m_Host.Register(c2s.C2S_CHAT_FAMILY_MSG, OnLegionMsg);
            m_Host.Register(c2s.C2S_CHAT_PRIVATE_MSG, OnPrivateMsg);
            m_Host.Register(c2s.C2S_CHAT_FORBID_ADD, OnForbidAdd);
            m_Host.Register(c2s.C2S_CHAT_FORBID_DEL, OnForbidDel);
            m_Host.Register(c2s.C2S_CHAT_FAMILY_ADD, req => new List<ByteBuffer>());
            m_Host.Register(c2s.C2S_LEGION_GETLEIONBYPLAYERID, OnLegionByPlayer);
            m_Host.Register(c2s.C2S_LEGION_GETLEGIONBYLEGIONID, OnLegionById);
            m_Host.Register(c2s.C2S_LEGION_GETLEGIONLIST, OnLegionList);
            m_Host.Register(c2s.C2S_LEGION_ADDLEGION, OnAddLegion);
            m_Host.Register(c2s.C2S_LEGION_JOINLEGION, OnJoinLegion);
            m_Host.Register(c2s.C2S_LEGION_GETPLAYEROFLEGION, OnLegionMembers);
            m_Host.Register(c2s.C2S_LEGION_GETAPPLYLEGION, OnApplyList);
            m_Host.Register(c2s.C2S_LEGION_LEGIONVERIFICATE, OnVerify);
            m_Host.Register(c2s.C2S_LEGION_CHANGEPLAYERRANK, OnChangeRank);
            m_Host.Register(c2s.C2S_LEGION_DISBANDLEGION, OnDisband);
            m_Host.Register(c2s.C2S_LEGION_UPDATENOTICE, OnNotice);
            m_Host.Register(c2s.C2S_LEGION_FIXLEGIONSET, OnSetting);
            m_Host.Register(c2s.C2S_LEGION_LEGIONVISIT, OnVisit);
            m_Host.Register(c2s.C2S_LEGION_LEGIONRECEIVE, OnVisitAward);
            m_Host.Register(c2s.C2S_LEGION_AUTOVISIT, OnAutoVisit);
        }

        /// <summary>
        /// The login reply's chat block list (RoleData.LoadChatForbidList): count, then each blocked
        /// player as the block reply writes it.
        /// </summary>
        public static void WriteForbidList(ByteBuffer b, PlayerState p)
        {
            List<OtherPlayerState> blocked = new List<OtherPlayerState>();
            foreach (int id in p.m_Social.m_Blocked)
            {
                OtherPlayerState other = p.m_Social.GetOther(id);
                if (other != null)
                {
                    blocked.Add(other);
                }
            }
            b.writeInt(blocked.Count);
            foreach (OtherPlayerState other in blocked)
            {
                WriteForbidItem(b, other);
            }
        }

        /// <summary>
        /// RoleData.AddChatForbidItem: id, icon, level, vip, describe, name.
        /// </summary>
        private static void WriteForbidItem(ByteBuffer b, OtherPlayerState other)
        {
            b.writeInt(other.m_iId);
            b.writeInt(other.m_iIcon);
            b.writeInt(other.m_iLevel);
            b.writeInt(0);
            b.writeUTF(string.Empty);
            b.writeUTF(other.m_sName);
        }

        #region mail
        /// <summary>
        /// A mail's attachments, "type:count[:param],..." (type: a ResType number, or 10 an item
        /// whose id is the param).
        /// </summary>
        private static List<int[]> Attachments(MailState mail)
        {
            List<int[]> list = new List<int[]>();
            foreach (string cell in mail.m_sAward.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = cell.Split(':');
                int type, count, param = 0;
                if (parts.Length >= 2 && int.TryParse(parts[0], out type) && int.TryParse(parts[1], out count)
                    && (parts.Length < 3 || int.TryParse(parts[2], out param)))
                {
                    list.Add(new int[] { type, count, param });
                }
            }
            return list;
        }

        /// <summary>
        /// MAIL GET_MAILS "I": MAIL/1, every mail: id, text id, read, time, args, title, text,
        /// sender, delete-after-read (0: Mail_Common decides), attachments (type, count, param).
        /// A mail with a blank title is a system mail: its body is Lan_Mail_Client's text for its
        /// type filled with the ';'-separated args held in the mail's text.
        /// </summary>
        private List<ByteBuffer> OnGetMails(Request req)
        {
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_MAIL, MAIL_GET_MAILS);
            b.writeInt(Player.m_Mails.Count);
            DateTime day = DateTime.Now.Date;
            foreach (MailState mail in Player.m_Mails)
            {
                bool system = mail.m_sTitle.Length == 0;
                b.writeUTF(mail.m_iId.ToString(CultureInfo.InvariantCulture));
                b.writeInt(mail.m_iType);
                b.writeBoolean(mail.m_bRead);
                b.writeUTF(day.AddMinutes(mail.m_iId).ToString(GameHandlers.TIME_FORMAT, CultureInfo.InvariantCulture));
                b.writeUTF(system ? mail.m_sText : string.Empty);
                b.writeUTF(mail.m_sTitle);
                b.writeUTF(system ? string.Empty : mail.m_sText);
                b.writeUTF(string.Empty);
                b.writeInt(0);
                List<int[]> attachments = Attachments(mail);
                b.writeInt(attachments.Count);
                foreach (int[] a in attachments)
                {
                    b.writeInt(a[0]);
                    b.writeInt(a[1]);
                    b.writeInt(a[2]);
                }
            }
            return One(b);
        }

        /// <summary>
        /// MAIL READ "Is" (roleId, mail id): an unread mail is read (or deleted, if Mail_Common says
        /// so) and its attachments granted. MAIL/2: ok, id, the new diamond, coin, strength, food,
        /// exp, reputation and arena token counts, the granted items' records, heroes (none).
        /// </summary>
        private List<ByteBuffer> OnReadMail(Request req)
        {
            int id;
            int.TryParse(req.GetString(1), out id);
            MailState mail = Player.m_Mails.Find(m => m.m_iId == id);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_MAIL, MAIL_READ);
            if (mail == null || mail.m_bRead)
            {
                b.writeBoolean(false);
                return One(b);
            }
            mail.m_bRead = true;
            if (Config.GetValue("Mail_Common", mail.m_iType.ToString(), "Delete") == "1")
            {
                Player.m_Mails.Remove(mail);
            }
            List<ItemState> items = new List<ItemState>();
            foreach (int[] a in Attachments(mail))
            {
                if (a[0] == ATTACH_ITEM || a[0] == ATTACH_ITEM + 1)
                {
                    ItemState item = Player.AddItem(a[2], a[1]);
                    if (!items.Contains(item))
                    {
                        items.Add(item);
                    }
                }
                else
                {
                    string key = ResourceKey(a[0]);
                    if (key != null)
                    {
                        Player.Add(key, a[1]);
                    }
                }
            }
            b.writeBoolean(true);
            b.writeUTF(mail.m_iId.ToString(CultureInfo.InvariantCulture));
            b.writeInt(Player.GetInt("Diamond"));
            b.writeInt(Player.GetInt("Coin"));
            b.writeInt(Player.GetInt("Strength"));
            b.writeInt(Player.GetInt("Food"));
            b.writeInt(Player.GetInt("Exp"));
            b.writeInt(Player.GetInt("Reputation"));
            b.writeInt(Player.GetInt("PvpToken"));
            b.writeInt(items.Count);
            foreach (ItemState item in items)
            {
                Records.WriteItem(b, item);
            }
            b.writeInt(0);
            return One(b);
        }

        /// <summary>
        /// The player's value kept for a ResType number (a mail attachment's type).
        /// </summary>
        private static string ResourceKey(int resType)
        {
            switch (resType)
            {
                case 0: return "Diamond";
                case 1: return "Coin";
                case 2: return "Strength";
                case 3: return "Food";
                case 4: return "SkillPoint";
                case 5: return "Reputation";
                case 20: return "Exp";
                case 30: return "PvpToken";
                case 31: return "FamilyToken";
                case 32: return "EightFigure";
                case 60: return "FetterCoin";
                case 61: return "ResearchCoin";
            }
            return null;
        }

        /// <summary>
        /// MAIL PVP "I", sent at the daily arena award time: the day's rank reward mail is sent
        /// once a day to a ranked player (PvpRank above 0): the PVPAward_Common tier of the rank
        /// names the Award_Common row of its diamonds, coin and arena tokens. MAIL/6: whether an
        /// unread mail waits (the mail red point).
        /// </summary>
        private List<ByteBuffer> OnPvpMail(Request req)
        {
            int rank = Player.GetInt("PvpRank");
            string today = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            string awardId = PvpAwardId(rank);
            if (rank > 0 && awardId != null && Player.GetString("PvpMailDay") != today)
            {
                Player.Set("PvpMailDay", today);
                MailState mail = new MailState();
                mail.m_iId = 1;
                foreach (MailState m in Player.m_Mails)
                {
                    mail.m_iId = Math.Max(mail.m_iId, m.m_iId + 1);
                }
                mail.m_iType = PVP_REWARD_MAIL;
                mail.m_sText = rank.ToString(CultureInfo.InvariantCulture);
                List<string> award = new List<string>();
                AddAward(award, 0, Config.GetInt("Award_Common", awardId, "Diamond"));
                AddAward(award, 1, Config.GetInt("Award_Common", awardId, "Coin"));
                AddAward(award, 30, Config.GetInt("Award_Common", awardId, "PVPToken"));
                mail.m_sAward = string.Join(",", award);
                Player.m_Mails.Add(mail);
            }
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_MAIL, MAIL_PVP);
            b.writeBoolean(Player.m_Mails.Exists(m => !m.m_bRead));
            return One(b);
        }

        private static void AddAward(List<string> award, int type, int count)
        {
            if (count > 0)
            {
                award.Add(type + ":" + count);
            }
        }

        /// <summary>
        /// The AwardID of the PVPAward_Common tier holding the rank (key: first rank of the tier,
        /// MaxRank its last, -1 open-ended), as PVPRulePanel reads the table.
        /// </summary>
        private string PvpAwardId(int rank)
        {
            ConfigTable table = Config.GetTable("PVPAward_Common");
            if (table == null || rank <= 0)
            {
                return null;
            }
            SortedDictionary<int, string> tiers = new SortedDictionary<int, string>();
            foreach (KeyValuePair<string, ConfigRow> row in table.m_Data)
            {
                int first;
                if (int.TryParse(row.Key, out first))
                {
                    tiers[first] = row.Key;
                }
            }
            foreach (KeyValuePair<int, string> tier in tiers)
            {
                int max = Config.GetInt("PVPAward_Common", tier.Value, "MaxRank");
                if (rank >= tier.Key && (rank <= max || max == -1))
                {
                    return Config.GetValue("PVPAward_Common", tier.Value, "AwardID");
                }
            }
            return null;
        }
        #endregion

        #region rankings
        /// <summary>
        /// The player's power: the sum of its heroes' power as the hero records give it.
        /// </summary>
        private int PlayerPower()
        {
            int power = 0;
            foreach (HeroState hero in Player.m_Heroes)
            {
                string id = hero.m_iId.ToString();
                power += Config.GetInt("Hero_Common", id, "Attack") + Config.GetInt("Hero_Common", id, "Hp");
            }
            return power;
        }

        /// <summary>
        /// One ranked entry: id (0 the player), value, other player or null.
        /// </summary>
        private class RankEntry
        {
            public int m_iValue;
            public OtherPlayerState m_Other;
        }

        /// <summary>
        /// PLAYER_RANK "II" (roleId, GasParam of the Rank_Common tab). ROLE/18: the tab's
        /// Rank_Common key; for players (GasParam 1 power, 2 level, 3 tower floor) the player's
        /// value, compare flag 0 and place, list type 0 and the players best first (id, level,
        /// name, icon, title, value, place, lineup); for the arena (4, 5) the player's power,
        /// compare flag 0 and arena rank, list type 1 and the arena's ladder (PvpHandlers) in its
        /// order: id, rank, wins, robot flag, name, and for a player title, icon, level, power,
        /// lineup, soldier level and count, soldier records (a robot's are its PVPRobot_Common row).
        /// </summary>
        private List<ByteBuffer> OnRank(Request req)
        {
            int gas = req.GetInt(1);
            string key = null;
            ConfigTable table = Config.GetTable("Rank_Common");
            if (table != null)
            {
                foreach (KeyValuePair<string, ConfigRow> row in table.m_Data)
                {
                    if (row.Value.GetValue("GasParam") == gas.ToString(CultureInfo.InvariantCulture))
                    {
                        key = row.Key;
                        break;
                    }
                }
            }
            if (key == null)
            {
                return new List<ByteBuffer>();
            }
            if (gas == 4 || gas == 5)
            {
                return One(ArenaRank(key));
            }
            List<RankEntry> entries = new List<RankEntry>();
            RankEntry self = new RankEntry();
            self.m_iValue = gas == 1 ? PlayerPower() : (gas == 2 ? Player.GetInt("Level") : Player.GetInt("TowerMax"));
            entries.Add(self);
            foreach (OtherPlayerState other in Social.m_Others)
            {
                RankEntry e = new RankEntry();
                e.m_Other = other;
                e.m_iValue = gas == 1 ? other.m_iPower : (gas == 2 ? other.m_iLevel : 0);
                entries.Add(e);
            }
            // best first; the player before others of the same value
            List<RankEntry> sorted = new List<RankEntry>(entries);
            sorted.Sort((x, y) => y.m_iValue != x.m_iValue ? y.m_iValue.CompareTo(x.m_iValue) : entries.IndexOf(x).CompareTo(entries.IndexOf(y)));
            int limit = Math.Max(1, Config.GetInt("Rank_Common", key, "Number"));
            if (sorted.Count > limit)
            {
                sorted.RemoveRange(limit, sorted.Count - limit);
            }

            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_ROLE, ROLE_ATTACK_LV_RANK);
            b.writeInt(int.Parse(key, CultureInfo.InvariantCulture));
            int place = sorted.IndexOf(self) + 1;
            b.writeInt(self.m_iValue);
            b.writeInt(0);
            b.writeInt(place > 0 ? place : -1);
            b.writeInt(0);
            b.writeInt(sorted.Count);
            for (int i = 0; i < sorted.Count; i++)
            {
                RankEntry e = sorted[i];
                bool isSelf = e.m_Other == null;
                int id = isSelf ? Player.GetInt("RoleId") : e.m_Other.m_iId;
                string name = isSelf ? Player.GetString("Name") : e.m_Other.m_sName;
                int level = isSelf ? Player.GetInt("Level") : e.m_Other.m_iLevel;
                int icon = isSelf ? Player.GetInt("Icon") : e.m_Other.m_iIcon;
                int title = isSelf ? Player.GetInt("Title") : e.m_Other.m_iTitle;
                b.writeInt(id);
                b.writeInt(level);
                b.writeUTF(name);
                b.writeInt(icon);
                b.writeInt(title);
                b.writeInt(e.m_iValue);
                b.writeInt(i + 1);
                WriteLineup(b, isSelf);
            }
            return One(b);
        }

        /// <summary>The arena tab of PLAYER_RANK: the ladder's first Number entrants, as OnRank tells.</summary>
        private ByteBuffer ArenaRank(string key)
        {
            new PvpHandlers(m_Host).EnsureLadder();
            List<string> ladder = Player.m_Pvp.m_Ladder;
            int count = Math.Min(ladder.Count, Math.Max(1, Config.GetInt("Rank_Common", key, "Number")));
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_GAME_ROLE, ROLE_ATTACK_LV_RANK);
            b.writeInt(int.Parse(key, CultureInfo.InvariantCulture));
            b.writeInt(PlayerPower());
            b.writeInt(0);
            b.writeInt(Player.GetInt("PvpRank"));
            b.writeInt(1);
            b.writeInt(count);
            for (int i = 0; i < count; i++)
            {
                string entrant = ladder[i];
                bool isSelf = entrant == "ME";
                int id = isSelf ? Player.GetInt("RoleId") : int.Parse(entrant.Substring(1), CultureInfo.InvariantCulture);
                b.writeInt(id);
                b.writeInt(i + 1);
                b.writeInt(isSelf ? Player.GetInt("PvpWinCount") : 0);
                if (entrant[0] == 'R')
                {
                    b.writeInt(1);
                    b.writeUTF(Config.GetValue("PVPRobot_Common", id.ToString(CultureInfo.InvariantCulture), "RobotName") ?? string.Empty);
                    continue;
                }
                OtherPlayerState other = isSelf ? null : Social.GetOther(id);
                b.writeInt(0);
                b.writeUTF(isSelf ? Player.GetString("Name") : other.m_sName);
                b.writeInt(isSelf ? Player.GetInt("Title") : other.m_iTitle);
                b.writeInt(isSelf ? Player.GetInt("Icon") : other.m_iIcon);
                b.writeInt(isSelf ? Player.GetInt("Level") : other.m_iLevel);
                b.writeInt(isSelf ? PlayerPower() : other.m_iPower);
                WriteLineup(b, isSelf);
                b.writeInt(isSelf ? Player.GetInt("BatmanLevel") : 1);
                b.writeInt(isSelf ? Player.GetInt("Soldiers") : 0);
                b.writeInt(0);
            }
            return b;
        }

        /// <summary>
        /// A ranked player's lineup: count, then hero id + hero record; the player's first five
        /// heroes (others' lineups are not kept).
        /// </summary>
        private void WriteLineup(ByteBuffer b, bool self)
        {
            List<HeroState> heroes = self ? Player.m_Heroes.GetRange(0, Math.Min(5, Player.m_Heroes.Count)) : new List<HeroState>();
            b.writeInt(heroes.Count);
            foreach (HeroState hero in heroes)
            {
                Records.WriteHero(b, hero, Config);
            }
        }
        #endregion

        #region chat
        /// <summary>
        /// CHAT/1, one message as ChatPanel.HandleReceiveMsg reads it: channel, sender id, icon,
        /// level, vip, describe (the sender's legion), name, time (ActivityData.TIME_FORMAT), text,
        /// then for world and legion messages the message's id.
        /// </summary>
        private ByteBuffer ChatMessage(ChatState chat)
        {
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_CHAT, CHAT_MSG);
            bool self = chat.m_iFrom == Player.GetInt("RoleId");
            OtherPlayerState other = self ? null : Social.GetOther(chat.m_iFrom);
            int legionId = self ? Player.GetInt("LegionId") : (other != null ? other.m_iLegion : 0);
            LegionState legion = Social.GetLegion(legionId);
            b.writeInt(chat.m_iChannel);
            b.writeInt(chat.m_iFrom);
            b.writeInt(self ? Player.GetInt("Icon") : (other != null ? other.m_iIcon : 0));
            b.writeInt(self ? Player.GetInt("Level") : (other != null ? other.m_iLevel : 0));
            b.writeInt(self ? Player.GetInt("Vip") : 0);
            b.writeUTF(legion != null ? legion.m_sName : string.Empty);
            b.writeUTF(self ? Player.GetString("Name") : (other != null ? other.m_sName : string.Empty));
            b.writeUTF(chat.m_Time.ToString("yyyy'-'MM'-'dd HH':'mm", CultureInfo.InvariantCulture));
            b.writeUTF(chat.m_sText);
            if (chat.m_iChannel != 2)
            {
                b.writeInt(chat.m_iId);
            }
            return b;
        }

        /// <summary>
        /// Whether the player sees the message: world ones from players not blocked, its legion's
        /// ones, and private ones to or from it.
        /// </summary>
        private bool Sees(ChatState chat)
        {
            int me = Player.GetInt("RoleId");
            if (chat.m_iFrom != me && Social.m_Blocked.Contains(chat.m_iFrom))
            {
                return false;
            }
            switch (chat.m_iChannel)
            {
                case 1:
                    return true;
                case 2:
                    return chat.m_iFrom == me || chat.m_iTo == me;
                case 3:
                    return Player.GetInt("LegionId") != 0 && chat.m_iTo == Player.GetInt("LegionId");
            }
            return false;
        }

        /// <summary>
        /// LOGIN_LONG "IsI" (roleId, serverId, platform), the first frame of the long connection:
        /// the connection now carries the role's chat. Answered with the messages the player sees
        /// from the history that no long connection has carried since the login, oldest first (a
        /// long login again, after joining a legion, brings only the legion's).
        /// </summary>
        private List<ByteBuffer> OnLongLogin(Request req)
        {
            List<ByteBuffer> replies = new List<ByteBuffer>();
            foreach (ChatState chat in Social.m_Chats)
            {
                if (Sees(chat) && !Social.m_Pushed.Contains(chat.m_iId))
                {
                    Social.m_Pushed.Add(chat.m_iId);
                    replies.Add(ChatMessage(chat));
                }
            }
            return replies;
        }

        private ChatState AddChat(int channel, int to, string text)
        {
            ChatState chat = new ChatState();
            chat.m_iId = Social.m_Chats.Count + 1;
            chat.m_iChannel = channel;
            chat.m_iFrom = Player.GetInt("RoleId");
            chat.m_iTo = to;
            chat.m_sText = text;
            chat.m_Time = DateTime.Now;
            Social.m_Chats.Add(chat);
            Social.m_Pushed.Add(chat.m_iId);
            return chat;
        }

        /// <summary>
        /// CHAT WORLD_MSG "sb" (text, free): the day's first CHAT_WORLD_FREE messages are free,
        /// later ones cost CHAT_WORLD_COST diamonds (refused when short). Answered with the free
        /// count used (CHAT/2) or the diamonds spent (CHAT/3, a negative change, no activity
        /// states), then the message pushed to the channel (CHAT/1).
        /// </summary>
        private List<ByteBuffer> OnWorldMsg(Request req)
        {
            int free = Config.GetInt("InitValues_Common", "CHAT_WORLD_FREE", "Value");
            int cost = Config.GetInt("InitValues_Common", "CHAT_WORLD_COST", "Value");
            int used = Player.GetInt("ChatWorldUsed");
            List<ByteBuffer> replies = new List<ByteBuffer>();
            if (used < free)
            {
                Player.Set("ChatWorldUsed", used + 1);
                ByteBuffer count = Reply(ModuleDataFirst.MODULE_CHAT, CHAT_WORLD_FREE_COUNT_SYNC);
                count.writeInt(used + 1);
                replies.Add(count);
            }
            else if (Player.GetInt("Diamond") >= cost)
            {
                Player.Add("Diamond", -cost);
                ByteBuffer paid = Reply(ModuleDataFirst.MODULE_CHAT, CHAT_WORLD_DIAMOND_SYNC);
                paid.writeInt(-cost);
                paid.writeInt(0);
                paid.writeInt(0);
                replies.Add(paid);
            }
            else
            {
                // not enough diamonds: nothing is said; the send button comes back
                replies.Add(Reply(ModuleDataFirst.MODULE_CHAT, CHAT_REABLE_BTN));
                return replies;
            }
            replies.Add(ChatMessage(AddChat(1, 0, req.GetString(0))));
            return replies;
        }

        /// <summary>
        /// CHAT FAMILY_MSG "s": said in the player's legion (nothing outside one).
        /// </summary>
        private List<ByteBuffer> OnLegionMsg(Request req)
        {
            int legion = Player.GetInt("LegionId");
            if (legion == 0)
            {
                return One(Reply(ModuleDataFirst.MODULE_CHAT, CHAT_REABLE_BTN));
            }
            return One(ChatMessage(AddChat(3, legion, req.GetString(0))));
        }

        /// <summary>
        /// CHAT PRIVATE_MSG "Is" (to, text): sent to a known player the player has not blocked; the
        /// sender gets its copy (CHAT/1 channel 2).
        /// </summary>
        private List<ByteBuffer> OnPrivateMsg(Request req)
        {
            int to = req.GetInt(0);
            if (Social.GetOther(to) == null || Social.m_Blocked.Contains(to))
            {
                return One(Reply(ModuleDataFirst.MODULE_CHAT, CHAT_REABLE_BTN));
            }
            return One(ChatMessage(AddChat(2, to, req.GetString(1))));
        }

        /// <summary>
        /// CHAT FORBID_ADD "I": a known player not yet blocked, within BLACK_LIST_LIMIT, is added
        /// to the block list. CHAT/4: ok, then the blocked player's entry.
        /// </summary>
        private List<ByteBuffer> OnForbidAdd(Request req)
        {
            int id = req.GetInt(0);
            OtherPlayerState other = Social.GetOther(id);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_CHAT, CHAT_FORBID_ADD);
            int limit = Config.GetInt("InitValues_Common", "BLACK_LIST_LIMIT", "Value");
            if (other == null || Social.m_Blocked.Contains(id) || Social.m_Blocked.Count >= limit)
            {
                b.writeBoolean(false);
                return One(b);
            }
            Social.m_Blocked.Add(id);
            b.writeBoolean(true);
            WriteForbidItem(b, other);
            return One(b);
        }

        /// <summary>
        /// CHAT FORBID_DEL "I": the player leaves the block list. CHAT/5: ok, the player id.
        /// </summary>
        private List<ByteBuffer> OnForbidDel(Request req)
        {
            int id = req.GetInt(0);
            bool removed = Social.m_Blocked.Remove(id);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_CHAT, CHAT_FORBID_DEL);
            b.writeBoolean(removed);
            if (removed)
            {
                b.writeInt(id);
            }
            return One(b);
        }
        #endregion

        #region legion
        private LegionState MyLegion()
        {
            return Social.GetLegion(Player.GetInt("LegionId"));
        }

        private List<OtherPlayerState> OthersIn(int legionId)
        {
            return Social.m_Others.FindAll(o => o.m_iLegion == legionId && legionId != 0);
        }

        private int MemberCount(LegionState legion)
        {
            return OthersIn(legion.m_iId).Count + (Player.GetInt("LegionId") == legion.m_iId ? 1 : 0);
        }

        private int MemberLimit(LegionState legion)
        {
            return Config.GetInt("LegionBasic", legion.m_iLevel.ToString(), "PlayerCountLimit");
        }

        /// <summary>
        /// LegionInfo as LegionService reads it: id, name, icon, level, join level, members,
        /// active (long), type, notice.
        /// </summary>
        private void WriteLegion(ByteBuffer b, LegionState legion)
        {
            b.writeInt(legion.m_iId);
            b.writeUTF(legion.m_sName);
            b.writeInt(legion.m_iIcon);
            b.writeInt(legion.m_iLevel);
            b.writeInt(legion.m_iJoinLevel);
            b.writeInt(MemberCount(legion));
            b.writeLong(legion.m_lActive);
            b.writeBoolean(legion.m_bType);
            b.writeUTF(legion.m_sNotice);
        }

        private List<ByteBuffer> LegionInfo(LegionState legion)
        {
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LEGION, LEGION_SYNC_LEGIONINFO);
            b.writeBoolean(legion != null);
            if (legion != null)
            {
                WriteLegion(b, legion);
            }
            return One(b);
        }

        /// <summary>
        /// LEGION GETLEIONBYPLAYERID "I": LEGION/8, the player's legion, if any.
        /// </summary>
        private List<ByteBuffer> OnLegionByPlayer(Request req)
        {
            return LegionInfo(MyLegion());
        }

        /// <summary>
        /// LEGION GETLEGIONBYLEGIONID "II" (roleId, legion id): LEGION/8, the legion of that id, if
        /// any.
        /// </summary>
        private List<ByteBuffer> OnLegionById(Request req)
        {
            return LegionInfo(Social.GetLegion(req.GetInt(1)));
        }

        /// <summary>
        /// LEGION GETLEGIONLIST "I": LEGION/7, every legion.
        /// </summary>
        private List<ByteBuffer> OnLegionList(Request req)
        {
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LEGION, LEGION_SYNC_LEGIONLIST);
            b.writeInt(Social.m_Legions.Count);
            foreach (LegionState legion in Social.m_Legions)
            {
                WriteLegion(b, legion);
            }
            return One(b);
        }

        /// <summary>
        /// LEGION ADDLEGION "IsIbIs" (roleId, name, icon, type, join level, -): LEGION/11 result:
        /// 3 already in a legion, 2 the name is taken, 4 short of CREATELEGION_COST diamonds,
        /// 1 created, with the player its leader and the cost paid.
        /// </summary>
        private List<ByteBuffer> OnAddLegion(Request req)
        {
            string name = req.GetString(1);
            int cost = Config.GetInt("InitValues_Common", "CREATELEGION_COST", "Value");
            int result;
            if (MyLegion() != null)
            {
                result = 3;
            }
            else if (Social.m_Legions.Exists(l => l.m_sName == name))
            {
                result = 2;
            }
            else if (Player.GetInt("Diamond") < cost)
            {
                result = 4;
            }
            else
            {
                LegionState legion = new LegionState();
                legion.m_iId = 1;
                foreach (LegionState l in Social.m_Legions)
                {
                    legion.m_iId = Math.Max(legion.m_iId, l.m_iId + 1);
                }
                legion.m_sName = name;
                legion.m_iIcon = req.GetInt(2);
                legion.m_bType = req.GetBool(3);
                legion.m_iJoinLevel = req.GetInt(4);
                Social.m_Legions.Add(legion);
                Player.Add("Diamond", -cost);
                Player.Set("LegionId", legion.m_iId);
                Player.Set("LegionRank", RANK_LEADER);
                Player.Set("LegionApply", 0);
                result = 1;
            }
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LEGION, LEGION_SYNC_ADDLEGION);
            b.writeInt(result);
            return One(b);
        }

        /// <summary>
        /// LEGION JOINLEGION "II" (roleId, legion id): LEGION/2 result: 7 already in a legion,
        /// 0 no such legion, 1 below its join level, 2 full, 3 already applied there, 4 joined
        /// (a legion anyone may join), 5 applied (the leader approves).
        /// </summary>
        private List<ByteBuffer> OnJoinLegion(Request req)
        {
            LegionState legion = Social.GetLegion(req.GetInt(1));
            int result;
            if (MyLegion() != null)
            {
                result = 7;
            }
            else if (legion == null)
            {
                result = 0;
            }
            else if (Player.GetInt("Level") < legion.m_iJoinLevel)
            {
                result = 1;
            }
            else if (MemberCount(legion) >= MemberLimit(legion))
            {
                result = 2;
            }
            else if (Player.GetInt("LegionApply") == legion.m_iId)
            {
                result = 3;
            }
            else if (legion.m_bType)
            {
                Player.Set("LegionId", legion.m_iId);
                Player.Set("LegionRank", RANK_MEMBER);
                Player.Set("LegionApply", 0);
                result = 4;
            }
            else
            {
                Player.Set("LegionApply", legion.m_iId);
                result = 5;
            }
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LEGION, LEGION_SYNC_JOINLEGIONRESULT);
            b.writeInt(result);
            return One(b);
        }

        /// <summary>
        /// LEGION GETPLAYEROFLEGION "II" (roleId, legion id): LEGION/1, the members (id, legion,
        /// rank, active, gold, name, level, icon, visited, last time, visited by, got, last time
        /// ms), then the visits used today.
        /// </summary>
        private List<ByteBuffer> OnLegionMembers(Request req)
        {
            int legionId = req.GetInt(1);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LEGION, LEGION_SYNC_REGIONPLAYERLIST);
            List<OtherPlayerState> others = OthersIn(legionId);
            bool mine = Player.GetInt("LegionId") == legionId && legionId != 0;
            b.writeInt(others.Count + (mine ? 1 : 0));
            if (mine)
            {
                WriteMember(b, Player.GetInt("RoleId"), legionId, Player.GetInt("LegionRank"), Player.GetString("Name"),
                    Player.GetInt("Level"), Player.GetInt("Icon"), false, false, false);
            }
            foreach (OtherPlayerState other in others)
            {
                WriteMember(b, other.m_iId, legionId, other.m_iLegionRank, other.m_sName, other.m_iLevel, other.m_iIcon,
                    mine && other.m_bVisited, mine && other.m_bBeVisit, mine && other.m_bGot);
            }
            b.writeInt(Player.GetInt("LegionVisits"));
            return One(b);
        }

        private static void WriteMember(ByteBuffer b, int id, int legion, int rank, string name, int level, int icon,
            bool visited, bool beVisited, bool got)
        {
            b.writeInt(id);
            b.writeInt(legion);
            b.writeInt(rank);
            b.writeUTF("0");
            b.writeUTF("0");
            b.writeUTF(name);
            b.writeInt(level);
            b.writeInt(icon);
            b.writeBoolean(visited);
            b.writeUTF(string.Empty);
            b.writeBoolean(beVisited);
            b.writeBoolean(got);
            b.writeUTF("0");
        }

        /// <summary>
        /// LEGION GETAPPLYLEGION "II" (roleId, legion id): LEGION/3, the players applying to it
        /// (id, legion, name, level, icon).
        /// </summary>
        private List<ByteBuffer> OnApplyList(Request req)
        {
            int legionId = req.GetInt(1);
            List<OtherPlayerState> applying = Social.m_Others.FindAll(o => o.m_iApplyLegion == legionId && legionId != 0);
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LEGION, LEGION_SYNC_GETAPPLYLEGION);
            b.writeInt(applying.Count);
            foreach (OtherPlayerState other in applying)
            {
                b.writeInt(other.m_iId);
                b.writeInt(legionId);
                b.writeUTF(other.m_sName);
                b.writeInt(other.m_iLevel);
                b.writeInt(other.m_iIcon);
            }
            return One(b);
        }

        /// <summary>
        /// LEGION LEGIONVERIFICATE "IIIb" (roleId, legion id, applicant, accept): the leader or a
        /// deputy takes the applicant in (while there is room) or turns it away. LEGION/4: whether
        /// that was done (false for an accept into a full legion).
        /// </summary>
        private List<ByteBuffer> OnVerify(Request req)
        {
            LegionState legion = MyLegion();
            OtherPlayerState other = Social.GetOther(req.GetInt(2));
            bool ok = false;
            if (legion != null && legion.m_iId == req.GetInt(1) && other != null && other.m_iApplyLegion == legion.m_iId
                && Player.GetInt("LegionRank") <= RANK_DEPUTY)
            {
                if (!req.GetBool(3))
                {
                    other.m_iApplyLegion = 0;
                    ok = true;
                }
                else if (MemberCount(legion) < MemberLimit(legion))
                {
                    other.m_iApplyLegion = 0;
                    other.m_iLegion = legion.m_iId;
                    other.m_iLegionRank = RANK_MEMBER;
                    ok = true;
                }
            }
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LEGION, LEGION_SYNC_APPLYLEGIONVERIFICATION);
            b.writeBoolean(ok);
            return One(b);
        }

        /// <summary>
        /// LEGION CHANGEPLAYERRANK "IIII" (roleId, legion id, player, action). The player's own
        /// id with action 5 leaves the legion (a leader hands it to a deputy or member first, or it
        /// is disbanded when alone): 1, the code whose case in LegionService clears the client's
        /// legion (its IsExitLegion branch). For another member (Legion_MemberCon's buttons): action 1
        /// expels him, 2 appoints him deputy, 3 hands him the lead (the player becomes a member),
        /// 4 dismisses a deputy back to member. 2 not found, 3 not in this legion, 4 the player's
        /// rank is too low (expelling needs a rank above the member's, the other actions the
        /// leader's), 6 the lead goes only to a deputy, 0 an unknown action; 1 done.
        /// </summary>
        private List<ByteBuffer> OnChangeRank(Request req)
        {
            int legionId = req.GetInt(1);
            int target = req.GetInt(2);
            int action = req.GetInt(3);
            int myRank = Player.GetInt("LegionRank");
            LegionState legion = MyLegion();
            int result;
            if (legion == null || legion.m_iId != legionId)
            {
                result = 3;
            }
            else if (target == Player.GetInt("RoleId") && action == ACTION_LEAVE)
            {
                List<OtherPlayerState> others = OthersIn(legionId);
                if (myRank == RANK_LEADER && others.Count > 0)
                {
                    others.Sort((x, y) => x.m_iLegionRank.CompareTo(y.m_iLegionRank));
                    others[0].m_iLegionRank = RANK_LEADER;
                }
                else if (others.Count == 0)
                {
                    Social.m_Legions.Remove(legion);
                }
                Player.Set("LegionId", 0);
                Player.Set("LegionRank", 0);
                result = 1;
            }
            else
            {
                OtherPlayerState other = Social.GetOther(target);
                if (other == null)
                {
                    result = 2;
                }
                else if (other.m_iLegion != legionId)
                {
                    result = 3;
                }
                else if (action < ACTION_EXPEL || action > ACTION_DISMISS)
                {
                    result = 0;
                }
                else if (myRank >= other.m_iLegionRank || (action != ACTION_EXPEL && myRank != RANK_LEADER))
                {
                    result = 4;
                }
                else if (action == ACTION_HAND_OVER && other.m_iLegionRank != RANK_DEPUTY)
                {
                    result = 6;
                }
                else
                {
                    if (action == ACTION_EXPEL)
                    {
                        other.m_iLegion = 0;
                        other.m_iLegionRank = 0;
                    }
                    else if (action == ACTION_HAND_OVER)
                    {
                        other.m_iLegionRank = RANK_LEADER;
                        Player.Set("LegionRank", RANK_MEMBER);
                    }
                    else
                    {
                        other.m_iLegionRank = action == ACTION_APPOINT ? RANK_DEPUTY : RANK_MEMBER;
                    }
                    result = 1;
                }
            }
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LEGION, LEGION_SYNC_CHANGERANK);
            b.writeInt(result);
            return One(b);
        }

        /// <summary>
        /// LEGION DISBANDLEGION "II" (roleId, legion id): the leader disbands its legion; every
        /// member leaves it. LEGION/6: whether the player is still in a legion.
        /// </summary>
        private List<ByteBuffer> OnDisband(Request req)
        {
            LegionState legion = MyLegion();
            if (legion != null && legion.m_iId == req.GetInt(1) && Player.GetInt("LegionRank") == RANK_LEADER)
            {
                foreach (OtherPlayerState other in OthersIn(legion.m_iId))
                {
                    other.m_iLegion = 0;
                    other.m_iLegionRank = 0;
                }
                foreach (OtherPlayerState other in Social.m_Others.FindAll(o => o.m_iApplyLegion == legion.m_iId))
                {
                    other.m_iApplyLegion = 0;
                }
                Social.m_Legions.Remove(legion);
                Player.Set("LegionId", 0);
                Player.Set("LegionRank", 0);
            }
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LEGION, LEGION_SYNC_DISBANDLEGION);
            b.writeBoolean(MyLegion() != null);
            return One(b);
        }

        /// <summary>
        /// LEGION UPDATENOTICE "IIs" (roleId, legion id, notice): the leader or a deputy sets the
        /// notice. LEGION/12: ok.
        /// </summary>
        private List<ByteBuffer> OnNotice(Request req)
        {
            LegionState legion = MyLegion();
            bool ok = legion != null && legion.m_iId == req.GetInt(1) && Player.GetInt("LegionRank") <= RANK_DEPUTY;
            if (ok)
            {
                legion.m_sNotice = req.GetString(2);
            }
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LEGION, LEGION_SYNC_NORICERESULT);
            b.writeBoolean(ok);
            return One(b);
        }

        /// <summary>
        /// LEGION FIXLEGIONSET "IIIIb" (roleId, legion id, icon, join level, type): the leader or a
        /// deputy changes them. LEGION/13: ok.
        /// </summary>
        private List<ByteBuffer> OnSetting(Request req)
        {
            LegionState legion = MyLegion();
            bool ok = legion != null && legion.m_iId == req.GetInt(1) && Player.GetInt("LegionRank") <= RANK_DEPUTY;
            if (ok)
            {
                legion.m_iIcon = req.GetInt(2);
                legion.m_iJoinLevel = req.GetInt(3);
                legion.m_bType = req.GetBool(4);
            }
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LEGION, LEGION_SYNC_LEGIONSETTINGRESULT);
            b.writeBoolean(ok);
            return One(b);
        }

        /// <summary>
        /// LEGION LEGIONVISIT "III" (roleId, legion id, member id): a visit of a member of the role's
        /// legion not visited today, while the legion level's VisitCount allows; it gives the role and
        /// the legion InitValues_Common LEGIONRECEIVEACTIVATY. LEGION/9: ok, then the legion's level and
        /// active.
        /// </summary>
        private List<ByteBuffer> OnVisit(Request req)
        {
            LegionState legion = MyLegion();
            OtherPlayerState other = Social.GetOther(req.GetInt(2));
            bool ok = legion != null && legion.m_iId == req.GetInt(1) && other != null && other.m_iLegion == legion.m_iId
                && !other.m_bVisited && VisitsLeft(legion) > 0;
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LEGION, LEGION_SYNC_VISIT);
            b.writeBoolean(ok);
            if (ok)
            {
                Visit(legion, other);
                b.writeInt(legion.m_iLevel);
                b.writeLong(legion.m_lActive);
            }
            return One(b);
        }

        /// <summary>
        /// LEGION LEGIONRECEIVE "II" (roleId, member id): the strength that a member's visit left
        /// (InitValues_Common LEGIONRECEIVEVITALITY), taken once. LEGION/14: ok.
        /// </summary>
        private List<ByteBuffer> OnVisitAward(Request req)
        {
            OtherPlayerState other = Social.GetOther(req.GetInt(1));
            bool ok = other != null && other.m_iLegion == Player.GetInt("LegionId") && other.m_bBeVisit && !other.m_bGot;
            if (ok)
            {
                TakeVisitAward(other);
            }
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LEGION, LEGION_SYNC_LEGIONGETVISITAWARD);
            b.writeBoolean(ok);
            return One(b);
        }

        /// <summary>
        /// LEGION AUTOVISIT "II" (roleId, legion id): visits the members not visited today while visits
        /// are left, then takes the strength of every visit left for the role. LEGION/15: ok, then the
        /// visits made and the awards taken.
        /// </summary>
        private List<ByteBuffer> OnAutoVisit(Request req)
        {
            LegionState legion = MyLegion();
            bool ok = legion != null && legion.m_iId == req.GetInt(1) && VisitsLeft(legion) > 0;
            ByteBuffer b = Reply(ModuleDataFirst.MODULE_LEGION, LEGION_SYNC_AUTOVISITRESULT);
            b.writeBoolean(ok);
            if (ok)
            {
                int visits = 0;
                int awards = 0;
                foreach (OtherPlayerState other in OthersIn(legion.m_iId))
                {
                    if (!other.m_bVisited && VisitsLeft(legion) > 0)
                    {
                        Visit(legion, other);
                        visits++;
                    }
                    if (other.m_bBeVisit && !other.m_bGot)
                    {
                        TakeVisitAward(other);
                        awards++;
                    }
                }
                b.writeInt(visits);
                b.writeInt(awards);
            }
            return One(b);
        }

        private int VisitsLeft(LegionState legion)
        {
            return Config.GetInt("LegionBasic", legion.m_iLevel.ToString(), "VisitCount") - Player.GetInt("LegionVisits");
        }

        private void Visit(LegionState legion, OtherPlayerState other)
        {
            int active = Config.GetInt("InitValues_Common", "LEGIONRECEIVEACTIVATY", "Value");
            other.m_bVisited = true;
            Player.Add("LegionVisits", 1);
            Player.Add("FamilyToken", active);
            legion.m_lActive += active;
        }

        private void TakeVisitAward(OtherPlayerState other)
        {
            other.m_bGot = true;
            Player.Add("Strength", Config.GetInt("InitValues_Common", "LEGIONRECEIVEVITALITY", "Value"));
        }
        #endregion
    }
}
