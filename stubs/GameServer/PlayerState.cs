// Stand-in for the game server's player database: one player's state (a role of an account, see
// GameServerHost.SignIn), kept in memory, seeded from a small tab-separated text file (player.txt) and
// changed by the requests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace GameServer
{
    /// <summary>
    /// Builds one player's in-memory state from a tab-separated UTF-8 text file and gives typed
    /// access to it while requests change it. Load skips blank lines and lines starting with '#',
    /// then dispatches on the first cell: hero, item, chapter, quest, mail, title, zone, contact,
    /// guide, capital and zone-war lines become typed entries; social, notice, arena and side-game
    /// lines go to that sub-state's Read; any other key is stored as a string scalar, and a later
    /// line with the same key replaces it. Missing or unparsable cells fall back to 0 or an empty
    /// string, except a hero's level, quality and star, which fall back to 1. Heroes and items
    /// loaded from the file take the load time as their creation time. The scalar getters parse
    /// with the invariant culture and give 0 or an empty string for absent keys. AddItem creates an
    /// item the player does not have yet and never lets a count drop below zero.
    /// </summary>
    public class HeroState
    {
        public int m_iId;
        public int m_iLevel = 1;
        public int m_iExp;
        public int m_iQuality = 1;
        public int m_iStar = 1;
        public int m_iStarExp;
        public int m_iSoldiers;
        public long m_lCreateTime;
        public Dictionary<int, int> m_Equips = new Dictionary<int, int>();
        public Dictionary<int, int> m_Skills = new Dictionary<int, int>();
        public Dictionary<int, int> m_Tactics = new Dictionary<int, int>();     // tactics slot, item id
        public int m_iWeaponStar;
        public int m_iWeaponExp;
    }

    public class ItemState
    {
        public int m_iId;
        public int m_iCount;
        public int m_iHero;
        public int m_iStar;         // tactics (rune) star
        public int m_iExp;
        public long m_lCreateTime;
    }

    public class ChapterState
    {
        public int m_iType;         // 0 normal, 1 elite
        public int m_iZone;
        public int m_iChapter;
        public int m_iStar;
        public int m_iLimit;
        public int m_iBuy;
    }

    public class QuestState
    {
        public int m_iId;
        public int m_iValue;
        public int m_iState;        // 0 running, 1 done, 2 awarded
    }

    public class MailState
    {
        public int m_iId;
        public int m_iType;
        public bool m_bRead;
        public string m_sTitle = string.Empty;
        public string m_sText = string.Empty;
        public string m_sAward = string.Empty;
    }

    /// <summary>
    /// The one player. Scalars are kept by the seed's key names (see player.txt); lists are typed.
    /// Every access goes through the host's lock.
    /// </summary>
    public class PlayerState
    {
        public Dictionary<string, string> m_Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public List<HeroState> m_Heroes = new List<HeroState>();
        public List<ItemState> m_Items = new List<ItemState>();
        public List<ChapterState> m_Chapters = new List<ChapterState>();
        public List<QuestState> m_Quests = new List<QuestState>();
        public List<MailState> m_Mails = new List<MailState>();
        public List<int> m_Titles = new List<int>();
        public List<int[]> m_Zones = new List<int[]>();         // zoneId, recruitCount
        public List<int[]> m_Guides = new List<int[]>();        // type (1 step, 2 guide, 3 unlock), value
        public List<string> m_Records = new List<string>();     // RECORDLOG points, "roleId,pointId"
        public Dictionary<int, int> m_Contacts = new Dictionary<int, int>();    // hero contact id, level
        public List<int[]> m_Capitals = new List<int[]>();      // capital zone, output pass, star, passed (0/1)
        public List<int[]> m_ZoneWars = new List<int[]>();      // gold stage map, star, attempts today
        public SocialState m_Social = new SocialState();        // other players, legions, chat (SocialHandlers.cs)
        public MainScreenState m_MainScreen = new MainScreenState();    // gift codes, notices (MainScreenHandlers.cs)
        public PvpState m_Pvp = new PvpState();                 // the arena (PvpHandlers.cs)
        public SideGameState m_SideGames = new SideGameState();         // zone side-games (SideGameHandlers.cs)

        public static PlayerState Load(string path)
        {
            PlayerState state = new PlayerState();
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                string line = raw.TrimEnd('\r');
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }
                string[] cells = line.Split('\t');
                string key = cells[0].Trim();
                switch (key)
                {
                    case "Hero":
                        HeroState hero = new HeroState();
                        hero.m_iId = Int(cells, 1);
                        hero.m_iLevel = Int(cells, 2, 1);
                        hero.m_iExp = Int(cells, 3);
                        hero.m_iQuality = Int(cells, 4, 1);
                        hero.m_iStar = Int(cells, 5, 1);
                        hero.m_iSoldiers = Int(cells, 6);
                        hero.m_lCreateTime = now;
                        ReadPairs(Str(cells, 7), hero.m_Equips);
                        ReadPairs(Str(cells, 8), hero.m_Skills);
                        ReadPairs(Str(cells, 9), hero.m_Tactics);
                        hero.m_iWeaponStar = Int(cells, 10);
                        hero.m_iWeaponExp = Int(cells, 11);
                        state.m_Heroes.Add(hero);
                        break;
                    case "Item":
                        ItemState item = new ItemState();
                        item.m_iId = Int(cells, 1);
                        item.m_iCount = Int(cells, 2);
                        item.m_iHero = Int(cells, 3);
                        item.m_iStar = Int(cells, 4);
                        item.m_lCreateTime = now;
                        state.m_Items.Add(item);
                        break;
                    case "Chapter":
                    case "EliteChapter":
                        ChapterState chapter = new ChapterState();
                        chapter.m_iType = key == "Chapter" ? 0 : 1;
                        chapter.m_iZone = Int(cells, 1);
                        chapter.m_iChapter = Int(cells, 2);
                        chapter.m_iStar = Int(cells, 3);
                        chapter.m_iLimit = Int(cells, 4);
                        chapter.m_iBuy = Int(cells, 5);
                        state.m_Chapters.Add(chapter);
                        break;
                    case "Quest":
                        QuestState quest = new QuestState();
                        quest.m_iId = Int(cells, 1);
                        quest.m_iValue = Int(cells, 2);
                        quest.m_iState = Int(cells, 3);
                        state.m_Quests.Add(quest);
                        break;
                    case "Mail":
                        MailState mail = new MailState();
                        mail.m_iId = Int(cells, 1);
                        mail.m_iType = Int(cells, 2);
                        mail.m_bRead = Int(cells, 3) != 0;
                        mail.m_sTitle = Str(cells, 4);
                        mail.m_sText = Str(cells, 5);
                        mail.m_sAward = Str(cells, 6);
                        state.m_Mails.Add(mail);
                        break;
                    case "OwnedTitle":
                        state.m_Titles.Add(Int(cells, 1));
                        break;
                    case "Zone":
                        state.m_Zones.Add(new int[] { Int(cells, 1), Int(cells, 2) });
                        break;
                    case "Contact":
                        state.m_Contacts[Int(cells, 1)] = Int(cells, 2);
                        break;
                    case "Guide":
                        state.m_Guides.Add(new int[] { Int(cells, 1), Int(cells, 2) });
                        break;
                    case "Capital":
                        state.m_Capitals.Add(new int[] { Int(cells, 1), Int(cells, 2), Int(cells, 3), Int(cells, 4) });
                        break;
                    case "ZoneWar":
                        state.m_ZoneWars.Add(new int[] { Int(cells, 1), Int(cells, 2), Int(cells, 3) });
                        break;
                    case "Other":
                    case "Legion":
                    case "ChatMsg":
                    case "Blocked":
                        state.m_Social.Read(key, cells);
                        break;
                    case "ExchangeCode":
                    case "Notice":
                        state.m_MainScreen.Read(key, cells);
                        break;
                    case "PvpDefence":
                        state.m_Pvp.Read(cells);
                        break;
                    case "YanFa":
                    case "ZhiLi":
                    case "ZhengShou":
                        state.m_SideGames.Read(key, cells);
                        break;
                    default:
                        state.m_Values[key] = Str(cells, 1);
                        break;
                }
            }
            return state;
        }

        public string GetString(string key)
        {
            string value;
            return m_Values.TryGetValue(key, out value) ? value : string.Empty;
        }

        public int GetInt(string key)
        {
            int value;
            return int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public long GetLong(string key)
        {
            long value;
            return long.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public bool GetBool(string key)
        {
            return GetInt(key) != 0;
        }

        public void Set(string key, object value)
        {
            m_Values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public void Add(string key, int delta)
        {
            Set(key, GetInt(key) + delta);
        }

        public HeroState GetHero(int id)
        {
            return m_Heroes.Find(h => h.m_iId == id);
        }

        public ItemState GetItem(int id)
        {
            return m_Items.Find(i => i.m_iId == id);
        }

        /// <summary>Adds (or takes, with a negative count) items; an item not held yet is made at this time.</summary>
        public ItemState AddItem(int id, int count)
        {
            ItemState item = GetItem(id);
            if (item == null)
            {
                item = new ItemState();
                item.m_iId = id;
                item.m_lCreateTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                m_Items.Add(item);
            }
            item.m_iCount = Math.Max(0, item.m_iCount + count);
            return item;
        }

        public bool HasGuide(int type, int value)
        {
            return m_Guides.Exists(g => g[0] == type && g[1] == value);
        }

        private static int Int(string[] cells, int index, int def = 0)
        {
            int value;
            return index < cells.Length && int.TryParse(cells[index].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : def;
        }

        private static string Str(string[] cells, int index)
        {
            return index < cells.Length ? cells[index].Trim() : string.Empty;
        }

        /// <summary>
        /// "k:v,k:v" into the map; an empty cell gives nothing.
        /// </summary>
        private static void ReadPairs(string cell, Dictionary<int, int> map)
        {
            foreach (string pair in cell.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split(':');
                int k, v;
                if (kv.Length == 2 && int.TryParse(kv[0], out k) && int.TryParse(kv[1], out v))
                {
                    map[k] = v;
                }
            }
        }
    }
}
