// Stand-in for the game server's GM commands (GMCMD_CMD, a test server's debug commands): MSG_GM_COMMAND
// "Is" (roleId, the command line typed in GMPanel) is carried out on the one player's state when the role
// has GM rights (the seed's Gm flag), and answered in the read order of the client's GMService. The
// command is its first word, then numbers separated by spaces:
//   role KEY VALUE           sets a role value (Coin, Diamond, Food, Level, Exp, Strength, ...)   GM/1
//   additem ID [COUNT]       adds COUNT (1) of an item of the item tables                         GM/2
//   addhero ID [ID ...]      adds heroes of Hero_Common not owned yet                             GM/3
//   additems ID COUNT ...    adds several items                                                   GM/4
//   check                    signs today in (the Sign_Common reward of the next day signed)        GM/5
//   delhero ID               removes an owned hero                                                GM/6
//   checkreset               opens the day's sign-in again                                        GM/7
//   passall                  passes every main-line and elite stage with three stars              GM/8
//   addtitle ID              gives a title of PlayerTitle_Common                                  GM/9
//   passelite                passes every elite stage with three stars                            GM/11
//   mail                     sends a new system mail (Lan_Mail_Client row 3)                      GM/12
//   skipguide [ID]           skips the first-login steps (1), guides (2), locks (3) or all (0)    GM/13
//   fettercoin COUNT         adds fetter coin                                                     GM/14
// Any other line, or any command of a role without GM rights, is only echoed back (GM/15, false then).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    public class GmHandlers : Handlers
    {
        // GMService sub-commands
        private const byte GM_ROLE_VALUE = 1;
        private const byte GM_ADD_ITEM = 2;
        private const byte GM_ADD_HERO = 3;
        private const byte GM_ADD_ITEMS = 4;
        private const byte GM_CHECK = 5;
        private const byte GM_DEL_HERO = 6;
        private const byte GM_CHECK_RESET = 7;
        private const byte GM_THROUGHT_BATTLE = 8;
        private const byte GM_ADD_TITLE = 9;
        private const byte GM_ELITE_BATTLE = 11;
        private const byte GM_NEW_MAIL = 12;
        private const byte GM_GUIDE_SKIP = 13;
        private const byte GM_ADD_FETTER_COIN = 14;
        private const byte GM_COMMAND_RETURN = 15;

        // the reward kinds of a GM_CHECK entry (Sign_Common Type)
        private const int CHECK_DIAMOND = 1;
        private const int CHECK_ITEM = 2;

        // the stars of a passed stage
        private const int FULL_STARS = 3;

        // the mail type of the GM mail (Mail_Common / Lan_Mail_Client "Letter")
        private const int GM_MAIL_TYPE = 3;

        // the item config tables by item type (ItemData.ConfigLists: index = type - 1)
        private static readonly string[] ITEM_TABLES =
        {
            "GovPostItem_Common", "FunctionItem_Common", "ExpItem_Common", "BoxAwardItem_Common",
            "HeroDeedsItem_Common", "PieceItem_Common", "TacticItem_Common", "BasicItem_Common",
            "ComposeItem_Common", "EffectItem_Common", "Weapon_Common",
        };

        // the role values a GM may set: the ones UpdateRoleInfo carries
        private static readonly string[] ROLE_KEYS =
        {
            "Coin", "Diamond", "ResearchCoin", "Level", "Exp", "Strength", "Food", "Soldiers", "PvpToken",
            "EightFigure", "Reputation", "FetterCoin", "FamilyToken", "SkillPoint",
        };

        public GmHandlers(GameServerHost host)
            : base(host)
        {
        }

        public void Register()
        {
            m_Host.Register(Client2ServerList.GetInst().C2S_MSG_GM_COMMAND, OnGmCommand);
        }

        private static ByteBuffer Reply(byte sub)
        {
            return Reply(ModuleDataFirst.MODULE_GM_COMMAND, sub);
        }

        /// <summary>
        /// MSG_GM_COMMAND "Is": the command word picks the sub-command; its numbers follow. A command
        /// that cannot be carried out (an unknown item or hero, a hero owned already, ...) answers
        /// false in its own sub-command.
        /// </summary>
        private List<ByteBuffer> OnGmCommand(Request req)
        {
            string[] words = req.GetString(1).Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0].ToLowerInvariant() : string.Empty;
            if (!Player.GetBool("Gm"))
            {
                return Echo(false);
            }
            switch (command)
            {
                case "role":
                    return RoleValue(words);
                case "additem":
                    return AddItem(Number(words, 1), Math.Max(1, Number(words, 2)));
                case "addhero":
                    return AddHeroes(words);
                case "additems":
                    return AddItems(words);
                case "check":
                    return Check();
                case "delhero":
                    return DelHero(Number(words, 1));
                case "checkreset":
                    return CheckReset();
                case "passall":
                    return PassAll();
                case "addtitle":
                    return AddTitle(Number(words, 1));
                case "passelite":
                    return PassElite();
                case "mail":
                    return NewMail();
                case "skipguide":
                    return SkipGuide(Number(words, 1));
                case "fettercoin":
                    return AddFetterCoin(Number(words, 1));
            }
            return Echo(true);
        }

        private static int Number(string[] words, int index)
        {
            int value;
            return index < words.Length && int.TryParse(words[index], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private List<ByteBuffer> Echo(bool ok)
        {
            ByteBuffer b = Reply(GM_COMMAND_RETURN);
            b.writeBoolean(ok);
            return One(b);
        }

        /// <summary>GM/1: ok, then UpdateRoleInfo, the quests and activities changed (none).</summary>
        private List<ByteBuffer> RoleValue(string[] words)
        {
            string key = words.Length > 1 ? Array.Find(ROLE_KEYS, k => string.Equals(k, words[1], StringComparison.OrdinalIgnoreCase)) : null;
            int value = Number(words, 2);
            ByteBuffer b = Reply(GM_ROLE_VALUE);
            bool ok = key != null && value >= 0 && (key != "Level" || Config.HasRow("PlayerLevel_Common", value.ToString(CultureInfo.InvariantCulture)));
            b.writeBoolean(ok);
            if (ok)
            {
                Player.Set(key, value);
                Records.WriteRoleUpdate(b, Player);
                QuestHandlers.WriteQuestDelta(b, new List<QuestState>());
                QuestHandlers.WriteActivityDelta(b, new List<int[]>());
            }
            return One(b);
        }

        private bool IsItem(int id)
        {
            int type = Records.ItemType(id);
            return type >= 1 && type <= ITEM_TABLES.Length && Config.HasRow(ITEM_TABLES[type - 1], id.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>GM/2: ok, the item's record with the count gained (ItemService.AddItemInfo adds it).</summary>
        private List<ByteBuffer> AddItem(int id, int count)
        {
            ByteBuffer b = Reply(GM_ADD_ITEM);
            bool ok = IsItem(id);
            b.writeBoolean(ok);
            if (ok)
            {
                Player.AddItem(id, count);
                WriteItemGained(b, id, count);
            }
            return One(b);
        }

        /// <summary>GM/4: ok, the records of the items given (pairs of id and count, all known items), each with its count gained.</summary>
        private List<ByteBuffer> AddItems(string[] words)
        {
            ByteBuffer b = Reply(GM_ADD_ITEMS);
            bool ok = words.Length >= 3 && words.Length % 2 == 1;
            for (int i = 1; ok && i < words.Length; i += 2)
            {
                ok = IsItem(Number(words, i)) && Number(words, i + 1) > 0;
            }
            b.writeBoolean(ok);
            if (ok)
            {
                b.writeInt((words.Length - 1) / 2);
                for (int i = 1; i < words.Length; i += 2)
                {
                    Player.AddItem(Number(words, i), Number(words, i + 1));
                    WriteItemGained(b, Number(words, i), Number(words, i + 1));
                }
            }
            return One(b);
        }

        /// <summary>GM/3: ok, the new heroes, the quests and activities changed (none).</summary>
        private List<ByteBuffer> AddHeroes(string[] words)
        {
            List<int> ids = new List<int>();
            for (int i = 1; i < words.Length; i++)
            {
                ids.Add(Number(words, i));
            }
            ByteBuffer b = Reply(GM_ADD_HERO);
            bool ok = ids.Count > 0 && ids.TrueForAll(id => Config.HasRow("Hero_Common", id.ToString(CultureInfo.InvariantCulture)) && Player.GetHero(id) == null && ids.IndexOf(id) == ids.LastIndexOf(id));
            b.writeBoolean(ok);
            if (ok)
            {
                b.writeInt(ids.Count);
                foreach (int id in ids)
                {
                    HeroState hero = new HeroState();
                    hero.m_iId = id;
                    hero.m_iQuality = Config.GetInt("Hero_Common", id.ToString(CultureInfo.InvariantCulture), "Quality", 1);
                    hero.m_iStar = Config.GetInt("Hero_Common", id.ToString(CultureInfo.InvariantCulture), "StarLevel", 1);
                    hero.m_lCreateTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    Player.m_Heroes.Add(hero);
                    Records.WriteHero(b, hero, Config);
                }
                QuestHandlers.WriteQuestDelta(b, new List<QuestState>());
                QuestHandlers.WriteActivityDelta(b, new List<int[]>());
            }
            return One(b);
        }

        /// <summary>GM/6: ok, the hero's id.</summary>
        private List<ByteBuffer> DelHero(int id)
        {
            HeroState hero = Player.GetHero(id);
            ByteBuffer b = Reply(GM_DEL_HERO);
            b.writeBoolean(hero != null);
            if (hero != null)
            {
                Player.m_Heroes.Remove(hero);
                b.writeInt(id);
            }
            return One(b);
        }

        /// <summary>
        /// GM/5: the day's sign-in made whether or not it was made already: the rewards (the kind,
        /// then diamonds or the item records), days signed, check type, signed today, the quests
        /// changed (none).
        /// </summary>
        private List<ByteBuffer> Check()
        {
            int times = Player.GetInt("CheckTimes") + 1;
            string row = QuestHandlers.SignMonth(DateTime.Now) + times.ToString(CultureInfo.InvariantCulture);
            int type = Config.GetInt("Sign_Common", row, "Type");
            int num = Config.GetInt("Sign_Common", row, "Num");
            ByteBuffer b = Reply(GM_CHECK);
            if (type == CHECK_DIAMOND)
            {
                Player.Add("Diamond", num);
                b.writeInt(1);
                b.writeInt(CHECK_DIAMOND);
                b.writeInt(num);
            }
            else if (type == CHECK_ITEM && IsItem(Config.GetInt("Sign_Common", row, "ItemId")))
            {
                b.writeInt(1);
                b.writeInt(CHECK_ITEM);
                b.writeInt(1);
                Player.AddItem(Config.GetInt("Sign_Common", row, "ItemId"), num);
                WriteItemGained(b, Config.GetInt("Sign_Common", row, "ItemId"), num);
            }
            else
            {
                b.writeInt(0);
            }
            Player.Set("CheckTimes", times);
            Player.Set("CheckState", 1);
            b.writeInt(times);
            b.writeInt(Player.GetInt("CheckType"));
            b.writeBoolean(true);
            QuestHandlers.WriteQuestDelta(b, new List<QuestState>());
            return One(b);
        }

        /// <summary>GM/7: ok, days signed, signed today (no longer), check type.</summary>
        private List<ByteBuffer> CheckReset()
        {
            Player.Set("CheckState", 0);
            ByteBuffer b = Reply(GM_CHECK_RESET);
            b.writeBoolean(true);
            b.writeInt(Player.GetInt("CheckTimes"));
            b.writeBoolean(false);
            b.writeInt(Player.GetInt("CheckType"));
            return One(b);
        }

        /// <summary>Every stage of a stage table (0 City_Common, 1 EliteBattle_Common) passed with three stars.</summary>
        private void PassStages(int type)
        {
            ConfigTable table = Config.GetTable(type == 1 ? "EliteBattle_Common" : "City_Common");
            if (table == null)
            {
                return;
            }
            foreach (KeyValuePair<string, ConfigRow> row in table.m_Data)
            {
                int pass;
                int zone;
                if (!int.TryParse(row.Key, out pass) || !int.TryParse(row.Value.GetValue("ZoneId"), out zone))
                {
                    continue;
                }
                ChapterState c = Player.m_Chapters.Find(s => s.m_iType == type && s.m_iChapter == pass);
                if (c == null)
                {
                    c = new ChapterState();
                    c.m_iType = type;
                    c.m_iZone = zone;
                    c.m_iChapter = pass;
                    Player.m_Chapters.Add(c);
                }
                c.m_iStar = FULL_STARS;
            }
        }

        /// <summary>
        /// GM/8: ok, the main-line stages, none newly opened, no capitals, the elite stages, none
        /// newly opened, no zone wars, no zone star counts.
        /// </summary>
        private List<ByteBuffer> PassAll()
        {
            PassStages(0);
            PassStages(1);
            ByteBuffer b = Reply(GM_THROUGHT_BATTLE);
            b.writeBoolean(true);
            Records.WriteChapters(b, Player, 0);
            b.writeInt(0);
            b.writeInt(0);
            Records.WriteChapters(b, Player, 1);
            b.writeInt(0);
            b.writeInt(0);
            b.writeInt(0);
            return One(b);
        }

        /// <summary>GM/11: ok, the elite stages, none newly opened, no zone star counts.</summary>
        private List<ByteBuffer> PassElite()
        {
            PassStages(1);
            ByteBuffer b = Reply(GM_ELITE_BATTLE);
            b.writeBoolean(true);
            Records.WriteChapters(b, Player, 1);
            b.writeInt(0);
            b.writeInt(0);
            return One(b);
        }

        /// <summary>GM/9: ok, the title.</summary>
        private List<ByteBuffer> AddTitle(int id)
        {
            ByteBuffer b = Reply(GM_ADD_TITLE);
            bool ok = Config.HasRow("PlayerTitle_Common", id.ToString(CultureInfo.InvariantCulture));
            b.writeBoolean(ok);
            if (ok)
            {
                if (!Player.m_Titles.Contains(id))
                {
                    Player.m_Titles.Add(id);
                }
                b.writeInt(id);
            }
            return One(b);
        }

        /// <summary>GM/12: a new unread system mail waits (true).</summary>
        private List<ByteBuffer> NewMail()
        {
            MailState mail = new MailState();
            mail.m_iId = 1;
            foreach (MailState m in Player.m_Mails)
            {
                mail.m_iId = Math.Max(mail.m_iId, m.m_iId + 1);
            }
            mail.m_iType = GM_MAIL_TYPE;
            Player.m_Mails.Add(mail);
            ByteBuffer b = Reply(GM_NEW_MAIL);
            b.writeBoolean(true);
            return One(b);
        }

        /// <summary>GM/13: the kind of guide skipped (Guide.Skip).</summary>
        private List<ByteBuffer> SkipGuide(int id)
        {
            ByteBuffer b = Reply(GM_GUIDE_SKIP);
            b.writeInt(id);
            return One(b);
        }

        /// <summary>GM/14: the fetter coin after the gift.</summary>
        private List<ByteBuffer> AddFetterCoin(int count)
        {
            Player.Add("FetterCoin", Math.Max(0, count));
            ByteBuffer b = Reply(GM_ADD_FETTER_COIN);
            b.writeInt(Player.GetInt("FetterCoin"));
            return One(b);
        }
    }
}
