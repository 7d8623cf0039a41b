// Stand-in for the game server's record encoders: the shared records of the replies (role,
// skill points, hero, item, chapter, quests, ...) written field by field in the order the
// client's readers take them (RoleService.InitRoleInfo/UpdateRoleInfo/UpdateRoleSkillPoint,
// HeroService.AddHeroInfo/CreateHeroInfo, ItemService.AddItemInfo, BattleData.AddChaperInfo,
// QuestPanel.UpdateAllQuests).
using System.Collections.Generic;

namespace GameServer
{
    public static class Records
    {
        /// <summary>
        /// The item type is the leading digits of the id (ItemData.GetItemType): 7001005 -> 7,
        /// 1100001 -> 11.
        /// </summary>
        public static int ItemType(int id)
        {
            int type = id / 100000;
            while (type > 11)
            {
                type = type / 10;
            }
            return type >= 1 ? type : -1;
        }

        /// <summary>
        /// InitRoleInfo: account ... familyToken, then the skill-point tail.
        /// </summary>
        public static void WriteRoleInit(ByteBuffer b, PlayerState p)
        {
            b.writeUTF(p.GetString("Account"));
            b.writeInt(p.GetInt("RoleId"));
            b.writeUTF(p.GetString("Name"));
            b.writeUTF(p.GetString("FamilyName"));
            b.writeInt(p.GetInt("Coin"));
            b.writeInt(p.GetInt("Diamond"));
            b.writeInt(p.GetInt("ResearchCoin"));
            b.writeInt(p.GetInt("Food"));
            b.writeInt(p.GetInt("Reputation"));
            b.writeInt(p.GetInt("Level"));
            b.writeInt(p.GetInt("Exp"));
            b.writeInt(p.GetInt("Strength"));
            b.writeInt(p.GetInt("CountCoin"));
            b.writeInt(p.GetInt("Vip"));
            b.writeInt(p.GetInt("CheckTimes"));
            b.writeBoolean(p.GetBool("CheckState"));
            b.writeInt(p.GetInt("CheckType"));
            b.writeInt(p.GetInt("Icon"));
            b.writeInt(p.GetInt("SkillPoint"));
            b.writeLong(p.GetLong("SkillPointCountDown"));
            b.writeLong(p.GetLong("StrengthCountDownMs"));
            b.writeInt(p.GetInt("Title"));
            b.writeInt(p.GetInt("Soldiers"));
            b.writeInt(p.GetInt("BatmanLevel"));
            b.writeInt(p.GetInt("PvpToken"));
            b.writeUTF(p.GetString("Zi"));
            b.writeInt(p.GetInt("EightFigure"));
            b.writeInt(p.GetInt("FetterCoin"));
            b.writeInt(p.GetInt("SupplyTimes"));
            b.writeBoolean(p.GetBool("AntiShow"));
            b.writeInt(p.GetInt("AntiState"));
            b.writeInt(p.GetInt("CreateDay"));
            b.writeInt(p.GetInt("FamilyToken"));
            WriteSkillPoint(b, p);
        }

        /// <summary>
        /// UpdateRoleInfo (ROLEUPD): coin, diamond, researchCoin, level, exp, strength, food,
        /// strength countdown (ms), soldiers, pvpToken, eightFigure, reputation, fetterCoin,
        /// familyToken, then the skill-point tail.
        /// </summary>
        public static void WriteRoleUpdate(ByteBuffer b, PlayerState p)
        {
            b.writeInt(p.GetInt("Coin"));
            b.writeInt(p.GetInt("Diamond"));
            b.writeInt(p.GetInt("ResearchCoin"));
            b.writeInt(p.GetInt("Level"));
            b.writeInt(p.GetInt("Exp"));
            b.writeInt(p.GetInt("Strength"));
            b.writeInt(p.GetInt("Food"));
            b.writeLong(p.GetLong("StrengthCountDownMs"));
            b.writeInt(p.GetInt("Soldiers"));
            b.writeInt(p.GetInt("PvpToken"));
            b.writeInt(p.GetInt("EightFigure"));
            b.writeInt(p.GetInt("Reputation"));
            b.writeInt(p.GetInt("FetterCoin"));
            b.writeInt(p.GetInt("FamilyToken"));
            WriteSkillPoint(b, p);
        }

        /// <summary>
        /// UpdateRoleSkillPoint: skill points, countdown.
        /// </summary>
        public static void WriteSkillPoint(ByteBuffer b, PlayerState p)
        {
            b.writeInt(p.GetInt("SkillPoint"));
            b.writeLong(p.GetLong("SkillPointCountDown"));
        }

        /// <summary>
        /// LockAndGuide: count of typed blocks; 1 first-login steps, 2 guide ids, 3 unlock ids.
        /// </summary>
        public static void WriteLockAndGuide(ByteBuffer b, PlayerState p)
        {
            List<int> types = new List<int>();
            foreach (int[] g in p.m_Guides)
            {
                if (!types.Contains(g[0]))
                {
                    types.Add(g[0]);
                }
            }
            b.writeInt(types.Count);
            foreach (int type in types)
            {
                b.writeInt(type);
                List<int> values = new List<int>();
                foreach (int[] g in p.m_Guides)
                {
                    if (g[0] == type)
                    {
                        values.Add(g[1]);
                    }
                }
                if (type == 1 || type == 2 || type == 3)
                {
                    WriteIntList(b, values);
                }
            }
        }

        /// <summary>
        /// AddItemInfo: type, id, count, createTime, hero, reputation, tactics star, exp,
        /// n x synthesizable equip.
        /// </summary>
        public static void WriteItem(ByteBuffer b, ItemState item)
        {
            b.writeInt(ItemType(item.m_iId));
            b.writeInt(item.m_iId);
            b.writeInt(item.m_iCount);
            b.writeLong(item.m_lCreateTime);
            b.writeInt(item.m_iHero);
            b.writeInt(0);                  // reputation
            b.writeInt(item.m_iStar);
            b.writeInt(item.m_iExp);
            b.writeInt(0);                  // synthesizable equips
        }

        /// <summary>
        /// AddHeroInfo/CreateHeroInfo: id, 32 ints (level ... starExp), createTime, equips,
        /// tactics, achieves, skills (each n x (key, value)), weapon star, weapon exp. The base
        /// values come from Hero_Common (0 where a column is missing); the stand-in keeps no
        /// growth formulas, so power is the plain sum of attack and hp.
        /// </summary>
        public static void WriteHero(ByteBuffer b, HeroState h, ServerConfig cfg)
        {
            string id = h.m_iId.ToString();
            int attack = cfg.GetInt("Hero_Common", id, "Attack");
            int hp = cfg.GetInt("Hero_Common", id, "Hp");
            b.writeInt(h.m_iId);
            b.writeInt(h.m_iLevel);
            b.writeInt(h.m_iExp);
            b.writeInt(attack);
            b.writeInt(hp);
            // defence, force, resourcefulness, ruleWorld; polity from Hero_Common (the trade's
            // income sums it); charm
            for (int i = 0; i < 4; i++)
            {
                b.writeInt(0);
            }
            b.writeInt(cfg.GetInt("Hero_Common", id, "Polity"));
            b.writeInt(0);
            b.writeInt(cfg.GetInt("Hero_Common", id, "HitRatio"));
            b.writeInt(cfg.GetInt("Hero_Common", id, "ResumeHp"));
            // the ten add* values
            for (int i = 0; i < 10; i++)
            {
                b.writeInt(0);
            }
            b.writeInt(0);                  // critical x100
            b.writeInt(0);                  // block x100
            b.writeInt(hp);                 // resHp
            b.writeInt(attack + hp);        // power
            b.writeInt(hp);                 // tower resHp
            b.writeInt(attack + hp);        // tower power
            b.writeInt(h.m_iSoldiers);
            b.writeInt(h.m_iQuality);
            b.writeInt(h.m_iStar);
            b.writeInt(h.m_iStarExp);
            b.writeLong(h.m_lCreateTime);
            WritePairs(b, h.m_Equips);
            WritePairs(b, h.m_Tactics);
            WritePairs(b, new Dictionary<int, int>());     // achieves
            WritePairs(b, h.m_Skills);
            b.writeInt(h.m_iWeaponStar);
            b.writeInt(h.m_iWeaponExp);
        }

        /// <summary>
        /// AddChaperInfo: zone, chapter, star, limit count, buy count.
        /// </summary>
        public static void WriteChapter(ByteBuffer b, ChapterState c)
        {
            b.writeInt(c.m_iZone);
            b.writeInt(c.m_iChapter);
            b.writeInt(c.m_iStar);
            b.writeInt(c.m_iLimit);
            b.writeInt(c.m_iBuy);
        }

        /// <summary>
        /// The chapters of one set (0 normal, 1 elite), count first.
        /// </summary>
        public static void WriteChapters(ByteBuffer b, PlayerState p, int type)
        {
            List<ChapterState> list = p.m_Chapters.FindAll(c => c.m_iType == type);
            b.writeInt(list.Count);
            foreach (ChapterState c in list)
            {
                WriteChapter(b, c);
            }
        }

        /// <summary>
        /// UpdateAllQuests: n x (id, value, state); the awarded ones (state 2) are left out.
        /// </summary>
        public static void WriteQuests(ByteBuffer b, PlayerState p)
        {
            List<QuestState> list = p.m_Quests.FindAll(q => q.m_iState < 2);
            b.writeInt(list.Count);
            foreach (QuestState q in list)
            {
                b.writeInt(q.m_iId);
                b.writeInt(q.m_iValue);
                b.writeInt(q.m_iState);
            }
        }

        public static void WriteIntList(ByteBuffer b, List<int> values)
        {
            b.writeInt(values.Count);
            foreach (int v in values)
            {
                b.writeInt(v);
            }
        }

        public static void WritePairs(ByteBuffer b, Dictionary<int, int> pairs)
        {
            b.writeInt(pairs.Count);
            foreach (KeyValuePair<int, int> kv in pairs)
            {
                b.writeInt(kv.Key);
                b.writeInt(kv.Value);
            }
        }

        /// <summary>
        /// ResetCapitalData: the capitals held, n x (zone, n x (output pass, star, passed)).
        /// </summary>
        public static void WriteCapitals(ByteBuffer b, PlayerState p)
        {
            List<int> zones = new List<int>();
            foreach (int[] c in p.m_Capitals)
            {
                if (!zones.Contains(c[0]))
                {
                    zones.Add(c[0]);
                }
            }
            b.writeInt(zones.Count);
            foreach (int zone in zones)
            {
                List<int[]> sources = p.m_Capitals.FindAll(c => c[0] == zone);
                b.writeInt(zone);
                b.writeInt(sources.Count);
                foreach (int[] c in sources)
                {
                    b.writeInt(c[1]);
                    b.writeInt(c[2]);
                    b.writeInt(c[3]);
                }
            }
        }

        /// <summary>
        /// The gold stage's maps: n x (map, star, attempts today).
        /// </summary>
        public static void WriteZoneWars(ByteBuffer b, List<int[]> maps)
        {
            b.writeInt(maps.Count);
            foreach (int[] m in maps)
            {
                b.writeInt(m[0]);
                b.writeInt(m[1]);
                b.writeInt(m[2]);
            }
        }
    }
}
