// Stand-in for the game server's handlers of the hero list and the hero's own growth: composing a
// hero from its shards (HeroBasicPanel), feeding EXP manuals and the one-key level-up (HeroPropertyPanel), star-up with
// merits (HeroAchievePanel), skill level-up (HeroSkillPanel) and the hero sync (HeroAchievePanel
// after a refused star-up). Each answer is computed from the request, the player's state and the
// cfg.sqr tables the client reads (Hero_Common, HeroLevel_Common, PlayerLevel_Common,
// ExpItem_Common, HeroUpStar_Common, HeroUpStarExp_Common, SkillUp_Common, InitValues_Common),
// and written in HeroService's read order.
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    public class HeroHandlers : Handlers
    {
        // HeroService sub-commands
        private const byte HERO_UP_STAR = 3;
        private const byte HERO_UP_SKILL_LV = 5;
        private const byte HERO_UP_EXP_SINGEL = 9;
        private const byte HERO_UP_LEVEL = 10;
        private const byte HERO_COMPOSE_HERO = 11;
        private const byte HERO_SYNC_HERO_INFO = 12;

        public HeroHandlers(GameServerHost host)
            : base(host)
        {
        }

        public void Register()
        {
            Client2ServerList c2s = Client2ServerList.GetInst();
            m_Host.Register(c2s.C2S_HERO_COMPOSE, OnCompose);
            m_Host.Register(c2s.C2S_HERO_UP_EXP, OnUpExp);
            m_Host.Register(c2s.C2S_HERO_UP_LEVEL, OnUpLevel);
            m_Host.Register(c2s.C2S_HERO_UP_STAR, OnUpStar);
            m_Host.Register(c2s.C2S_HERO_UP_SKILL, OnUpSkill);
            m_Host.Register(c2s.C2S_HERO_INFO, OnHeroInfo);
        }

        private static ByteBuffer Reply(byte sub, bool ok)
        {
            return Reply(ModuleDataFirst.MODULE_GAME_HERO, sub, ok);
        }

        private static string Str(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private int Count(int itemId)
        {
            ItemState item = Player.GetItem(itemId);
            return item == null ? 0 : item.m_iCount;
        }

        /// <summary>
        /// Takes count of an item; an item used up leaves the bag.
        /// </summary>
        private void Take(int itemId, int count)
        {
            ItemState item = Player.GetItem(itemId);
            item.m_iCount -= count;
            if (item.m_iCount <= 0)
            {
                Player.m_Items.Remove(item);
            }
        }

        /// <summary>
        /// The tail most hero replies share: quests changed, activities changed, activity states,
        /// main action counts (none of them moved here).
        /// </summary>
        private static void WriteNoProgress(ByteBuffer b, bool activities)
        {
            b.writeInt(0);
            if (activities)
            {
                b.writeInt(0);
            }
            b.writeInt(0);
            b.writeInt(0);
        }

        /// <summary>
        /// HERO COMPOSE "II" (roleId, heroId): a hero not yet owned is made from Hero_Common's
        /// ComposeNum of its ComposeId shards, at its table quality and star, level 1, its first skill
        /// open. Reply: true, the new hero (one), the shards taken, quests, activity states, counts.
        /// </summary>
        private List<ByteBuffer> OnCompose(Request req)
        {
            int heroId = req.GetInt(1);
            string id = Str(heroId);
            int shard = Config.GetInt("Hero_Common", id, "ComposeId");
            int need = Config.GetInt("Hero_Common", id, "ComposeNum");
            if (Player.GetHero(heroId) != null || !Config.HasRow("Hero_Common", id) || shard <= 2 || Count(shard) < need)
            {
                return One(Reply(HERO_COMPOSE_HERO, false));
            }
            Take(shard, need);
            HeroState hero = new HeroState();
            hero.m_iId = heroId;
            hero.m_iQuality = Config.GetInt("Hero_Common", id, "Quality", 1);
            hero.m_iStar = Config.GetInt("Hero_Common", id, "StarLevel", 1);
            hero.m_lCreateTime = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            hero.m_Skills[1] = 1;
            Player.m_Heroes.Add(hero);
            ByteBuffer b = Reply(HERO_COMPOSE_HERO, true);
            b.writeInt(1);
            Records.WriteHero(b, hero, Config);
            b.writeInt(Records.ItemType(shard));
            b.writeInt(shard);
            b.writeInt(-need);
            WriteNoProgress(b, false);
            return One(b);
        }

        /// <summary>
        /// The level cap of the player's heroes: PlayerLevel_Common.HeroLvLimit of the role's level.
        /// </summary>
        private int HeroLevelLimit()
        {
            return Config.GetInt("PlayerLevel_Common", Player.GetString("Level"), "HeroLvLimit", 1);
        }

        /// <summary>
        /// HERO UP_EXP "IIII" (roleId, heroId, itemId, count): count EXP manuals (ExpItem_Common.Exp
        /// each) go into the hero; each HeroLevel_Common.Exp of its level raises it a level, up to the
        /// player's HeroLvLimit, where the EXP stops at that level's full bar. Refused at the cap with
        /// a full bar, or without the manuals. Reply: true, the hero, quests, activities, activity
        /// states, counts (the client takes the manuals from its bag itself).
        /// </summary>
        private List<ByteBuffer> OnUpExp(Request req)
        {
            HeroState hero = Player.GetHero(req.GetInt(1));
            int itemId = req.GetInt(2);
            int count = req.GetInt(3);
            int limit = HeroLevelLimit();
            int itemExp = Config.GetInt("ExpItem_Common", Str(itemId), "Exp");
            if (hero == null || count <= 0 || itemExp <= 0 || Count(itemId) < count
                || (hero.m_iLevel >= limit && hero.m_iExp >= LevelExp(hero.m_iLevel)))
            {
                return One(Reply(HERO_UP_EXP_SINGEL, false));
            }
            Take(itemId, count);
            hero.m_iExp += itemExp * count;
            while (hero.m_iLevel < limit && LevelExp(hero.m_iLevel) > 0 && hero.m_iExp >= LevelExp(hero.m_iLevel))
            {
                hero.m_iExp -= LevelExp(hero.m_iLevel);
                hero.m_iLevel++;
            }
            if (hero.m_iLevel >= limit && hero.m_iExp > LevelExp(hero.m_iLevel))
            {
                hero.m_iExp = LevelExp(hero.m_iLevel);
            }
            ByteBuffer b = Reply(HERO_UP_EXP_SINGEL, true);
            Records.WriteHero(b, hero, Config);
            WriteNoProgress(b, true);
            return One(b);
        }

        /// <summary>
        /// HERO UP_LEVEL "II" (roleId, heroId): the one-key level-up (HeroPropertyPanel.OnClick) feeds the
        /// EXP manuals of InitValues_Common HERO_UP_EXP, in that order, one at a time, until the hero gains
        /// a level. Refused at the player's HeroLvLimit or without a manual. Reply: true, the hero, the
        /// manuals taken (type, id, -count each), quests, activities, activity states, counts.
        /// </summary>
        private List<ByteBuffer> OnUpLevel(Request req)
        {
            HeroState hero = Player.GetHero(req.GetInt(1));
            int limit = HeroLevelLimit();
            if (hero == null || hero.m_iLevel >= limit)
            {
                return One(Reply(HERO_UP_LEVEL, false));
            }
            int level = hero.m_iLevel;
            Dictionary<int, int> used = new Dictionary<int, int>();
            string ids = (Config.GetValue("InitValues_Common", "HERO_UP_EXP", "Value") ?? string.Empty).Trim('[', ']');
            foreach (string cell in ids.Split(','))
            {
                int itemId;
                int.TryParse(cell.Trim(), out itemId);
                int itemExp = Config.GetInt("ExpItem_Common", Str(itemId), "Exp");
                while (hero.m_iLevel == level && itemExp > 0 && Count(itemId) > 0)
                {
                    Take(itemId, 1);
                    used[itemId] = (used.ContainsKey(itemId) ? used[itemId] : 0) + 1;
                    hero.m_iExp += itemExp;
                    while (hero.m_iLevel < limit && LevelExp(hero.m_iLevel) > 0 && hero.m_iExp >= LevelExp(hero.m_iLevel))
                    {
                        hero.m_iExp -= LevelExp(hero.m_iLevel);
                        hero.m_iLevel++;
                    }
                }
            }
            if (used.Count == 0)
            {
                return One(Reply(HERO_UP_LEVEL, false));
            }
            if (hero.m_iLevel >= limit && hero.m_iExp > LevelExp(hero.m_iLevel))
            {
                hero.m_iExp = LevelExp(hero.m_iLevel);
            }
            ByteBuffer b = Reply(HERO_UP_LEVEL, true);
            Records.WriteHero(b, hero, Config);
            b.writeInt(used.Count);
            foreach (KeyValuePair<int, int> pair in used)
            {
                b.writeInt(Records.ItemType(pair.Key));
                b.writeInt(pair.Key);
                b.writeInt(-pair.Value);
            }
            WriteNoProgress(b, true);
            return One(b);
        }

        private int LevelExp(int level)
        {
            return Config.GetInt("HeroLevel_Common", Str(level), "Exp");
        }

        /// <summary>
        /// HERO UP_STAR "IIII" (roleId, heroId, itemId, count): count merits of the hero's merit item
        /// (HeroUpStar_Common Item1 of its star-1 row) go into its star EXP; each
        /// HeroUpStarExp_Common.Exp of its star raises it a star while the next star has its
        /// HeroUpStar_Common row. The star's Level (-1 none) must be reached. Reply: true, the heroes
        /// changed (one), quests, activities, activity states, counts.
        /// </summary>
        private List<ByteBuffer> OnUpStar(Request req)
        {
            HeroState hero = Player.GetHero(req.GetInt(1));
            int itemId = req.GetInt(2);
            int count = req.GetInt(3);
            if (hero == null || count <= 0 || Count(itemId) < count
                || Config.GetInt("HeroUpStar_Common", Str(hero.m_iId) + "1", "Item1") != itemId
                || !Config.HasRow("HeroUpStar_Common", Str(hero.m_iId) + Str(hero.m_iStar + 1))
                || hero.m_iLevel < Config.GetInt("HeroUpStarExp_Common", Str(hero.m_iStar), "Level", -1))
            {
                return One(Reply(HERO_UP_STAR, false));
            }
            Take(itemId, count);
            hero.m_iStarExp += count;
            int need = Config.GetInt("HeroUpStarExp_Common", Str(hero.m_iStar), "Exp");
            while (need > 0 && hero.m_iStarExp >= need && Config.HasRow("HeroUpStar_Common", Str(hero.m_iId) + Str(hero.m_iStar + 1)))
            {
                hero.m_iStarExp -= need;
                hero.m_iStar++;
                need = Config.GetInt("HeroUpStarExp_Common", Str(hero.m_iStar), "Exp");
            }
            ByteBuffer b = Reply(HERO_UP_STAR, true);
            b.writeInt(1);
            Records.WriteHero(b, hero, Config);
            WriteNoProgress(b, true);
            return One(b);
        }

        /// <summary>
        /// HERO UP_SKILL "III" (roleId, heroId, position): an open skill below the hero's level goes
        /// up one level for SkillUp_Common's coins (row = its level, column Skill{position}) and
        /// InitValues_Common NEED_SKILL_POINT skill points. Reply: true, position, new level, 0
        /// (book points), skill points and countdown, the coin cost, quests, activities, activity
        /// states, counts.
        /// </summary>
        private List<ByteBuffer> OnUpSkill(Request req)
        {
            HeroState hero = Player.GetHero(req.GetInt(1));
            int pos = req.GetInt(2);
            int level;
            if (hero == null || !hero.m_Skills.TryGetValue(pos, out level) || level >= hero.m_iLevel)
            {
                return One(Reply(HERO_UP_SKILL_LV, false));
            }
            int cost = Config.GetInt("SkillUp_Common", Str(level), "Skill" + Str(pos), -1);
            int points = Config.GetInt("InitValues_Common", "NEED_SKILL_POINT", "Value", 1);
            if (cost < 0 || Player.GetInt("Coin") < cost || Player.GetInt("SkillPoint") < points)
            {
                return One(Reply(HERO_UP_SKILL_LV, false));
            }
            Player.Add("Coin", -cost);
            Player.Add("SkillPoint", -points);
            hero.m_Skills[pos] = level + 1;
            ByteBuffer b = Reply(HERO_UP_SKILL_LV, true);
            b.writeInt(pos);
            b.writeInt(level + 1);
            b.writeInt(0);
            Records.WriteSkillPoint(b, Player);
            b.writeInt(cost);
            WriteNoProgress(b, true);
            return One(b);
        }

        /// <summary>
        /// HERO INFO "IcI" (roleId, kind, heroId): the hero as the server has it. Reply: true, the
        /// hero, the role, skill points, quests, activities (all), activity states, equips (none),
        /// counts.
        /// </summary>
        private List<ByteBuffer> OnHeroInfo(Request req)
        {
            HeroState hero = Player.GetHero(req.GetInt(2));
            if (hero == null)
            {
                return One(Reply(HERO_SYNC_HERO_INFO, false));
            }
            ByteBuffer b = Reply(HERO_SYNC_HERO_INFO, true);
            Records.WriteHero(b, hero, Config);
            Records.WriteRoleUpdate(b, Player);
            Records.WriteSkillPoint(b, Player);
            b.writeInt(0);                                  // quests changed
            b.writeInt(0);                                  // activities
            b.writeInt(0);                                  // activity states
            b.writeInt(0);                                  // equips
            b.writeInt(0);                                  // main action counts
            return One(b);
        }
    }
}
