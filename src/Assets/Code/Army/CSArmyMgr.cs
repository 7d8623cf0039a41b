/*
 * Keeps the battle's squad bookkeeping for both sides in static tables keyed by hero card ID.
 * InitArmy registers squads and stores per-card stats, AddArmyMember and RemoveMember maintain
 * each squad's live list, and RefreshHero rebuilds a squad from its roster. Squad HP is pooled on
 * the center unit: LossHpUpdateArmyState turns lost HP into a number of deaths, and
 * UpdataArmyCenterHp adds HP back while raising the threshold. The card HP readouts combine live
 * center HP with reserve squads, and CheckAddHp spreads regeneration across live squads. Clear
 * runs on scene change and SpawnNextHeroClearArmy when the next enemy hero spawns.
 */
using System.Collections.Generic;
using Assets.Code.Army;
using UnityEngine;
using Assets.Code.Tool;

namespace Assets.Code.Army
{
    /// <summary>
    /// Static-only manager. Every method reads or writes the shared static tables below, so state
    /// carries across calls until Clear or SpawnNextHeroClearArmy resets it.
    /// </summary>
    public class CSArmyMgr
    {
        /// <summary>
        /// Filled by InitArmy only for units not spawned by a skill. CheckAddHp and the card HP
        /// percentages walk this list, so skill-spawned IDs are left out of both.
        /// </summary>
        public static List<int> ms_lstAllMineHeroID = new List<int>();          //玩家所有的英雄ID
        public static List<int> ms_lstAllEnemyHeroID = new List<int>();         //敌人所有的英雄ID

        /// <summary>
        /// Per card ID, the sum of max HP that AddAllHp adds for each center refreshed by
        /// RefreshHero. GetAllHp totals the values.
        /// </summary>
        public static Dictionary<int, int> ms_dicMineAllHp = new Dictionary<int, int>();          //玩家双方所有兵种血量
        public static Dictionary<int, int> ms_dicEnemyAllHp = new Dictionary<int, int>();         //敌人双方所有兵种血量
        /// <summary>
        /// Set from the first unit InitArmy sees for a card ID. Used as the HP of one squad when
        /// GetCardCurHp and GetCardMaxHp value reserve squads.
        /// </summary>
        public static Dictionary<int, int> ms_dicMineHeroMaxHp = new Dictionary<int, int>();         //玩家双方所有英雄总血量
        public static Dictionary<int, int> ms_dicEnemyHeroMaxHp = new Dictionary<int, int>();         //敌人双方所有英雄总血量
        /// <summary>
        /// Per card ID refresh count. Divided by the army count, it gives units per squad in the
        /// card HP and count formulas.
        /// </summary>
        public static Dictionary<int, int> ms_dicMineRefreshHeroNum = new Dictionary<int, int>();         //玩家双方所有英雄总数量
        public static Dictionary<int, int> ms_dicEnemyRefreshHeroNum = new Dictionary<int, int>();      //敌人双方所有英雄数量
        public static Dictionary<int, int> ms_dicMineAllRefreshHeroNum = new Dictionary<int, int>();         //玩家每次刷新英雄数量
        public static Dictionary<int, int> ms_dicEnemyAllRefreshHeroNum = new Dictionary<int, int>();      //敌人每次刷新英雄数量
        /// <summary>
        /// Per card ID army count from the unit's char data. It divides the refresh count in
        /// GetCardCurHp, GetCardMaxHp and GetCardArmyCurNumByID.
        /// </summary>
        public static Dictionary<int, int> ms_dicMineArmyNum = new Dictionary<int, int>();         //玩家双方英雄队伍数量
        public static Dictionary<int, int> ms_dicEnemyArmyNum = new Dictionary<int, int>();

        /// <summary>
        /// Per card ID, every CSArmy that InitArmy creates for the player, in creation order.
        /// Squads whose center has gone null stay in the list, so readers check m_center.
        /// </summary>
        public static Dictionary<int, List<CSArmy>> ms_dicMineArmys = new Dictionary<int, List<CSArmy>>();
        public static Dictionary<int, List<CSArmy>> ms_dicEnemyArmys = new Dictionary<int, List<CSArmy>>();

        /// <summary>
        /// Full roster of each squad. AddArmyMember writes to it, RemoveMember does not, so
        /// RefreshHero can put removed members back into the live list.
        /// </summary>
        public static Dictionary<CSArmy, List<FightBase>> ms_dicArmyMember = new Dictionary<CSArmy, List<FightBase>>();

        public static Dictionary<int, bool> ms_dicMineCanAddHp = new Dictionary<int, bool>();       //玩家是否可以刷新血量
        public static Dictionary<int, bool> ms_dicEnemyCanAddHp = new Dictionary<int, bool>();      //敌人是否可以刷新血量

        /// <summary>
        /// Read only through GetCaptain, which uses the indexer and so needs the card ID to be
        /// present.
        /// </summary>
        public static Dictionary<int, StateBase> ms_dicMineCaptain = new Dictionary<int, StateBase>();        //玩家双方队长对象
        public static Dictionary<int, StateBase> ms_dicEnemyCaptain = new Dictionary<int, StateBase>();

        /// <summary>
        /// Units still waiting to spawn for each card ID. InitSurplusHero sets the count and
        /// ReduceSurplusHero lowers it one at a time.
        /// </summary>
        public static Dictionary<int, int> ms_dicMineSurplusHero = new Dictionary<int, int>();       //玩家双方英雄剩余数量
        public static Dictionary<int, int> ms_dicEnemySurplusHero = new Dictionary<int, int>();

        public static Dictionary<int, SpawnHero> ms_dicMineSpawnHero = new Dictionary<int, SpawnHero>();      //玩家双方出兵器
        public static Dictionary<int, SpawnHero> ms_dicEnemySpawnHero = new Dictionary<int, SpawnHero>();

        public static Dictionary<int, SkillButton> ms_dicMineSkillButton = new Dictionary<int, SkillButton>();      //玩家技能按钮

        /// <summary>
        /// Units spawned by a skill, split by whether they can move. The helper methods below wrap
        /// Contains, Add and Remove directly. Add allows duplicates, and Remove takes out only the
        /// first match.
        /// </summary>
        public static List<FightBase> ms_lstSkillSpawnCanMoveSoldier = new List<FightBase>();     //技能刷新可移动的战斗单位
        public static List<FightBase> ms_lstSkillSpawnCannotMoveSoldier = new List<FightBase>();      //技能刷新不可移动的战斗单位

        #region 生命值率系数
        /// <summary>
        /// Config row read once in the static constructor. Its "Math" column holds the regeneration
        /// expression that CalResumeHp evaluates.
        /// </summary>
        private static ConfigRow m_ResumeHpCfg;
        #endregion

        static CSArmyMgr()
        {
            #region 生命值率系数
            // The static constructor runs before the first use of any member, so ReturnResumeHp
            // always finds this row loaded.
            m_ResumeHpCfg = ConfigData.GetValue("HeroMathSet_Common", "27");
            #endregion
        }

        /// <summary>
        /// 场景切换，清空
        /// </summary>
        public static void Clear()
        {
            // Empties the per-side lookups, squad lists and skill-spawn lists. After this, the
            // first InitArmy call for a card ID takes the first-time branch and re-records its
            // stats.
            ms_dicMineAllHp.Clear();
            ms_dicEnemyAllHp.Clear();
            ms_dicMineRefreshHeroNum.Clear();
            ms_dicEnemyRefreshHeroNum.Clear();
            ms_dicMineAllRefreshHeroNum.Clear();
            ms_dicEnemyAllRefreshHeroNum.Clear();
            ms_dicMineArmyNum.Clear();
            ms_dicEnemyArmys.Clear();
            ms_dicMineHeroMaxHp.Clear();
            ms_dicEnemyHeroMaxHp.Clear();
            ms_lstAllMineHeroID.Clear();
            ms_lstAllEnemyHeroID.Clear();
            ms_dicMineCanAddHp.Clear();
            ms_dicEnemyCanAddHp.Clear();
            ms_dicMineCaptain.Clear();
            ms_dicEnemyCaptain.Clear();
            ms_dicMineSurplusHero.Clear();
            ms_dicEnemySurplusHero.Clear();
            ms_dicMineSpawnHero.Clear();
            ms_dicEnemySpawnHero.Clear();
            ms_dicMineSkillButton.Clear();
            ms_dicMineArmys.Clear();
            ms_dicEnemyArmys.Clear();
            ms_lstSkillSpawnCanMoveSoldier.Clear();
            ms_lstSkillSpawnCannotMoveSoldier.Clear();
        }

        /// <summary>
        /// 判断是否包含此单位
        /// </summary>
        /// <param name="fight"></param>
        /// <returns></returns>
        public static bool SkillSpawnCanMoveContainsSoldier(FightBase fight)
        {
            // Linear search by reference (or by FightBase's own Equals), so the cost grows with
            // the number of skill-spawned units.
            return ms_lstSkillSpawnCanMoveSoldier.Contains(fight);
        }

        /// <summary>
        /// 判断是否包含此单位
        /// </summary>
        /// <param name="fight"></param>
        /// <returns></returns>
        public static bool SkillSpawnCannotMoveContainsSoldier(FightBase fight)
        {
            return ms_lstSkillSpawnCannotMoveSoldier.Contains(fight);
        }

        /// <summary>
        /// 添加单位
        /// </summary>
        /// <param name="fight"></param>
        public static void SkillSpawnCanMoveAddSoldier(FightBase fight)
        {
            // Adding the same unit twice leaves two entries, and the matching remove call then
            // takes out only one of them.
            ms_lstSkillSpawnCanMoveSoldier.Add(fight);
        }

        /// <summary>
        /// 添加单位
        /// </summary>
        /// <param name="fight"></param>
        public static void SkillSpawnCannotMoveAddSoldier(FightBase fight)
        {
            ms_lstSkillSpawnCannotMoveSoldier.Add(fight);
        }

        /// <summary>
        /// 移出单位
        /// </summary>
        /// <param name="fight"></param>
        public static void SkillSpawnCanMoveRemoveSoldier(FightBase fight)
        {
            // List.Remove returns false without throwing when the unit is absent, so an extra
            // remove call does nothing.
            ms_lstSkillSpawnCanMoveSoldier.Remove(fight);
        }

        /// <summary>
        /// 移出单位
        /// </summary>
        /// <param name="fight"></param>
        public static void SkillSpawnCannotMoveRemoveSoldier(FightBase fight)
        {
            ms_lstSkillSpawnCannotMoveSoldier.Remove(fight);
        }

        /// <summary>
        /// 重新出生下一英雄时，清空
        /// </summary>
        public static void SpawnNextHeroClearArmy()
        {
            // Only enemy-side tables are reset, and the player's squads and stats stay. With the
            // enemy army table empty, the next InitArmy for an enemy card ID rewrites its max HP,
            // refresh counts and army count.
            ms_dicEnemyArmys.Clear();
            ms_dicEnemyHeroMaxHp.Clear();
            ms_lstAllEnemyHeroID.Clear();
            ms_dicEnemyCanAddHp.Clear();
            ms_dicEnemyCaptain.Clear();
            ms_dicEnemySurplusHero.Clear();
            ms_dicEnemySpawnHero.Clear();
            ms_dicEnemyArmys.Clear();
        }

        /// <summary>
        ///  返回兵排类型枚举
        /// </summary>
        /// <param name="sArmyType"></param>
        /// <returns></returns>
        public static Enum_ArmyType GetArmyType(string sArmyType)
        {
            // Maps a config text label to the squad-type enum. Any unmatched label, including null
            // (a C# switch sends null to default), becomes Assault, the same result as the
            // explicit third label.
            switch (sArmyType)
            {
                case "主战坦克部队":
                    return Enum_ArmyType.Tank;
                case "反坦克部队":
                    return Enum_ArmyType.Antitank;
                case "突击部队":
                    return Enum_ArmyType.Assault;
                default:
                    return Enum_ArmyType.Assault;
            }
        }

        /// <summary>
        /// 返回承受伤害类型
        /// </summary>
        /// <param name="sSufferType"></param>
        /// <returns></returns>
        public static Enum_SufferType GetSufferType(string sSufferType)
        {
            // Unmatched or null labels give Random, the same as the explicit second label.
            switch (sSufferType)
            {
                case "最近":
                    return Enum_SufferType.Nearest;
                case "随机":
                    return Enum_SufferType.Random;
                default:
                    return Enum_SufferType.Random;
            }
        }

        /// <summary>
        /// 返回承受伤害具体类型
        /// </summary>
        /// <param name="sSufferEffectType"></param>
        /// <returns></returns>
        public static Enum_SufferEffectType GetSufferEffectType(string sSufferEffectType)
        {
            // Only the first label maps to Iron. Everything else, including the explicit second
            // label and null, gives Default.
            switch (sSufferEffectType)
            {
                case "铁":
                    return Enum_SufferEffectType.Iron;
                case "其他":
                    return Enum_SufferEffectType.Default;
                default:
                    return Enum_SufferEffectType.Default;
            }
        }

        /// <summary>
        /// 返回子弹类型枚举
        /// </summary>
        /// <param name="sBulletType"></param>
        /// <returns></returns>
        public static Enum_BulletType GetBulletType(string sBulletType)
        {
            // Unmatched or null labels fall back to Bullet, the same as the explicit second label.
            switch (sBulletType)
            {
                case "炮弹":
                    return Enum_BulletType.Shell;
                case "子弹":
                    return Enum_BulletType.Bullet;
                default:
                    return Enum_BulletType.Bullet;
            }
        }

        /// <summary>
        /// 返回兵种类型枚举
        /// </summary>
        /// <param name="sKindType"></param>
        /// <returns></returns>
        public static Enum_KindType GetKindType(string sKindType)
        {
            // Six labels map to six kinds. Any other label, including null, gives Hero, the same
            // as the first label.
            switch (sKindType)
            {
                case "单兵":
                    return Enum_KindType.Hero;
                case "战车":
                    return Enum_KindType.Tank;
                case "火炮":
                    return Enum_KindType.Artillery;
                case "战机":
                    return Enum_KindType.Plane;
                case "战舰":
                    return Enum_KindType.Ship;
                case "兵营":
                    return Enum_KindType.Camp;
                default:
                    return Enum_KindType.Hero;
            }
        }

        /// <summary>
        /// 返回编队位置枚举
        /// </summary>
        /// <param name="sFormationPos"></param>
        /// <returns></returns>
        public static Enum_FormationPos GetFormationPos(string sFormationPos)
        {
            // Unmatched or null labels give After, the same as the third label.
            switch (sFormationPos)
            {
                case "前":
                    return Enum_FormationPos.Before;
                case "中":
                    return Enum_FormationPos.Middle;
                case "后":
                    return Enum_FormationPos.After;
                default:
                    return Enum_FormationPos.After;
            }
        }

        /// <summary>
        /// 返回阵营枚举
        /// </summary>
        /// <param name="sCampType"></param>
        /// <returns></returns>
        public static Enum_CampType GetCampType(string sCampType)
        {
            // Unmatched or null labels give America, the same as the second label.
            switch (sCampType)
            {
                case "德":
                    return Enum_CampType.Germany;
                case "美":
                    return Enum_CampType.America;
                default:
                    return Enum_CampType.America;
            }
        }

        /// <summary>
        /// 返回伤害类型枚举
        /// </summary>
        /// <param name="sAttackType"></param>
        /// <returns></returns>
        public static Enum_AttackType GetAttackType(string sAttackType)
        {
            // The third label is matched exactly as "Dot", case-sensitive. Unmatched or null
            // labels give Hurt.
            switch (sAttackType)
            {
                case "伤害":
                    return Enum_AttackType.Hurt;
                case "恢复":
                    return Enum_AttackType.Resume;
                case "Dot":
                    return Enum_AttackType.Dot;
                default:
                    return Enum_AttackType.Hurt;
            }
        }

        /// <summary>
        /// 得到英雄队伍集合
        /// </summary>
        /// <param name="uCharID">英雄角色ID</param>
        /// <param name="eEntitySide">敌我双方</param>
        /// <returns>返回队伍集合</returns>
        public static List<CSArmy> GetArmyByCharID(int uCharID, Enum_EntitySide eEntitySide)
        {
            // Picks the player or the enemy table. Any side value other than Mine reads the enemy
            // table.
            var diArmyList = eEntitySide == Enum_EntitySide.Mine ? ms_dicMineArmys : ms_dicEnemyArmys;
            // A fresh list is returned each time, so callers can change it without touching the
            // stored squads. An unknown card ID gives an empty list.
            var lstInArmy = new List<CSArmy>();
            if (diArmyList.ContainsKey(uCharID))
            {
                for (int i = 0, iCount = diArmyList[uCharID].Count; i < iCount; i++)
                {
                    // Keeps only squads whose center still exists. Squads that have lost their
                    // center stay stored but are not returned.
                    if (diArmyList[uCharID][i].m_center != null)
                    {
                        lstInArmy.Add(diArmyList[uCharID][i]);
                    }
                }
            }
            return lstInArmy;
        }

        /// <summary>
        /// 判断一个单位是否是队长
        /// </summary>
        /// <param name="fightBase"></param>
        /// <returns></returns>
        public static bool IsCaptain(FightBase fightBase)
        {
            // Reference comparison against the squad's captain field. The unit must belong to a
            // squad, because m_army is dereferenced.
            return fightBase.m_army.m_captain == fightBase;
        }

        /// <summary>
        /// 判断一个单位是否是中心点
        /// </summary>
        /// <param name="fightBase"></param>
        /// <returns></returns>
        public static bool IsCenter(FightBase fightBase)
        {
            return fightBase.m_army.m_center == fightBase;
        }

        /// <summary>
        /// 重置队伍中心点
        /// </summary>
        /// <param name="fightBase"></param>
        public static void ResetCenter(FightBase fightBase)
        {
            // Clears the center only when the center and the captain are the same unit. Otherwise
            // the center stays as it is.
            if (fightBase.m_army.m_center == fightBase.m_army.m_captain)
            {
                fightBase.m_army.m_center = null;
            }
        }

        /// <summary>
        /// 重置队长
        /// </summary>
        /// <param name="fightBase"></param>
        public static void ResetCaptain(FightBase fightBase)
        {
            // Counted before picking. It decides whether the loop below must keep drawing until it
            // lands on an in-army member.
            int inArmyHeroNum = GetInArmyHeroNum(fightBase.m_army);
            var count = fightBase.m_army.m_lstHero.Count;
            if (count > 0)
            {
                int uIndex = 0;
                // Draws random indexes. If at least one member is in the army, the loop repeats
                // until it hits one. If none are, the first draw is accepted. For example, with 5
                // members of which only index 3 is in the army, each draw has a 1 in 5 chance of
                // ending the loop.
                do
                {
                    uIndex = Random.Range(0, count);
                } while (inArmyHeroNum > 0 && !fightBase.m_army.m_lstHero[uIndex].m_bInArmy);
                // The chosen unit becomes the captain and gets its captain flag set. Other
                // members' flags are not touched here.
                fightBase.m_army.m_captain = fightBase.m_army.m_lstHero[uIndex];
                fightBase.m_army.m_lstHero[uIndex].m_bCaptain = true;
            }
            else
            {
                // An empty live list leaves the squad with no captain.
                fightBase.m_army.m_captain = null;
            }
        }

        /// <summary>
        /// 返回队长类
        /// </summary>
        /// <param name="uCharID">英雄角色ID</param>
        /// <param name="eEntitySide">敌我双方标志</param>
        /// <returns></returns>
        public static StateBase GetCaptain(int uCharID, Enum_EntitySide eEntitySide)
        {
            var diCaptain = eEntitySide == Enum_EntitySide.Mine ? ms_dicMineCaptain : ms_dicEnemyCaptain;
            // Uses the dictionary indexer, so a card ID with no stored captain throws
            // KeyNotFoundException.
            return diCaptain[uCharID];
        }

        /// <summary>
        /// 初始化剩余英雄数量
        /// </summary>
        /// <param name="uCharID">英雄角色ID</param>
        /// <param name="uAllSoldierNum"></param>
        /// <param name="eEntitySide">敌我双方标识</param>
        /// <param name="spawnHero">出兵器</param>
        public static void InitSurplusHero(int uCharID, int uAllSoldierNum, Enum_EntitySide eEntitySide, SpawnHero spawnHero)
        {
            if (eEntitySide == Enum_EntitySide.Mine)
            {
                // Assignment by indexer, so calling again for the same card ID overwrites both the
                // count and the spawner.
                ms_dicMineSurplusHero[uCharID] = uAllSoldierNum;
                ms_dicMineSpawnHero[uCharID] = spawnHero;
            }
            else
            {
                ms_dicEnemySurplusHero[uCharID] = uAllSoldierNum;
                ms_dicEnemySpawnHero[uCharID] = spawnHero;
            }
        }

        /// <summary>
        /// 剩余士兵减一个规模
        /// </summary>
        /// <param name="uCharID">角色ID</param>
        /// <param name="eEntitySide">敌我双方标识</param>
        public static void ReduceSurplusHero(int uCharID, Enum_EntitySide eEntitySide)
        {
            if (eEntitySide == Enum_EntitySide.Mine)
            {
                // The ++/-- on an indexer reads the key first, so InitSurplusHero must have run
                // for this card ID. There is no lower bound, and repeated calls can push the count
                // below zero.
                ms_dicMineSurplusHero[uCharID]--;
            }
            else
            {
                ms_dicEnemySurplusHero[uCharID]--;
            }

        }

        /// <summary>
        /// 返回剩余士兵数量
        /// </summary>
        /// <param name="uCharID">士兵ID</param>
        /// <param name="eEntitySide">队伍标识</param>
        /// <returns></returns>
        public static int GetSurplusHeroNum(int uCharID, Enum_EntitySide eEntitySide)
        {
            if (eEntitySide == Enum_EntitySide.Mine)
            {
                // Unknown card IDs give 0 rather than throwing, which the card HP and count
                // formulas then read as no reserve.
                if (ms_dicMineSurplusHero.ContainsKey(uCharID))
                {
                    return ms_dicMineSurplusHero[uCharID];
                }
                return 0;
            }
            if (ms_dicEnemySurplusHero.ContainsKey(uCharID))
            {
                return ms_dicEnemySurplusHero[uCharID];
            }
            return 0;
        }

        /// <summary>
        /// 得到离自己最近的战友
        /// </summary>
        /// <param name="fight">单位类</param>
        /// <returns></returns>
        public static FightBase GetNearestArmyMember(FightBase fight)
        {
            // Starts at float.MaxValue so that the first member always becomes the current best.
            float fNearest = float.MaxValue;
            FightBase fightBase = null;
            int uCount = fight.m_army.m_lstHero.Count;
            for (int i = 0; i < uCount; i++)
            {
                // Distance is measured from the squad center, not from the unit passed in, so
                // every caller in the same squad gets the same answer. The center must be
                // non-null. An empty member list returns null.
                float fDis = Vector3.Distance(fight.m_army.m_center.m_Transform.position, fight.m_army.m_lstHero[i].m_Transform.position);
                if (fDis < fNearest)
                {
                    fightBase = fight.m_army.m_lstHero[i];
                    fNearest = fDis;
                }
            }
            return fightBase;
        }

        /// <summary>
        /// 返回玩家控制的技能按钮是否为空
        /// </summary>
        /// <param name="uCharID">角色ID</param>
        /// <returns></returns>
        public static bool SkillButtonIsNull(int uCharID)
        {
            // True when the player has no button stored for this card ID. Only player-side buttons
            // are ever stored.
            return !ms_dicMineSkillButton.ContainsKey(uCharID);
        }

        /// <summary>
        /// 初始化技能按钮类
        /// </summary>
        /// <param name="uCharID">角色ID</param>
        /// <param name="skillButton">技能按钮</param>
        public static void InitSkillButton(int uCharID, SkillButton skillButton)
        {
            // The indexer overwrites any earlier button for the same card ID.
            ms_dicMineSkillButton[uCharID] = skillButton;
        }

        /// <summary>
        /// 得到技能按钮
        /// </summary>
        /// <param name="uCharID">角色ID</param>
        /// <returns></returns>
        public static SkillButton GetSkillButton(int uCharID)
        {
            if (ms_dicMineSkillButton.ContainsKey(uCharID))
            {
                return ms_dicMineSkillButton[uCharID];
            }
            return null;
        }

        /// <summary>
        /// 初始化编组单位队伍队长，主力单位
        /// </summary>
        /// <param name="iCharId">角色ID</param>
        /// <param name="eSide">敌我双方枚举</param>
        /// <param name="fight">当前单位</param>
        /// <param name="bSkillSoldier">是否为技能出兵</param>
        public static CSArmy InitArmy(int iCharId, Enum_EntitySide eSide, FightBase fight, bool bSkillSoldier = false)
        {
            // Sets up the unit's skill button guide before its squad exists.
            fight.m_pSkillBtttonGuideMgr.InitSkillBtttonGuideMgr(fight);
            #region 初始化队伍
            CSArmy army = null;
            if (eSide == Enum_EntitySide.Mine)
            {
                // The first squad for a card ID creates its list and records the per-card stats
                // from this unit's char data. Later calls only add another squad. Max HP is cast
                // to int, so the fraction is truncated (for example 1250.8 becomes 1250).
                if (!ms_dicMineArmys.ContainsKey(iCharId))
                {
                    ms_dicMineArmys[iCharId] = new List<CSArmy>();
                    // Skill spawns get squads but are left off the hero-ID list, so regeneration
                    // and the card HP readouts skip them.
                    if (!bSkillSoldier)
                    {
                        ms_lstAllMineHeroID.Add(iCharId);
                    }
                    ms_dicMineHeroMaxHp[iCharId] = (int)fight.m_CharData.m_fMaxHp;
                    ms_dicMineRefreshHeroNum[iCharId] = fight.m_CharData.m_uRefreshHeroNum;
                    ms_dicMineAllRefreshHeroNum[iCharId] = fight.m_CharData.m_uAllRefreshHeroNum;
                    ms_dicMineArmyNum[iCharId] = fight.m_CharData.m_uArmyNum;
                }
                // Every call makes a new squad built around this unit, and gives it an empty
                // roster for AddArmyMember to fill.
                army = new CSArmy(fight);
                ms_dicMineArmys[iCharId].Add(army);
                ms_dicArmyMember[army] = new List<FightBase>();
            }
            else
            {
                if (!ms_dicEnemyArmys.ContainsKey(iCharId))
                {
                    // Add is safe here because the ContainsKey check just above guarantees the key
                    // is new.
                    ms_dicEnemyArmys.Add(iCharId, new List<CSArmy>());
                    if (!bSkillSoldier)
                    {
                        ms_lstAllEnemyHeroID.Add(iCharId);
                    }
                    ms_dicEnemyHeroMaxHp[iCharId] = (int)fight.m_CharData.m_fMaxHp;
                    ms_dicEnemyRefreshHeroNum[iCharId] = fight.m_CharData.m_uRefreshHeroNum;
                    ms_dicEnemyAllRefreshHeroNum[iCharId] = fight.m_CharData.m_uAllRefreshHeroNum;
                    ms_dicEnemyArmyNum[iCharId] = fight.m_CharData.m_uArmyNum;
                }
                army = new CSArmy(fight);
                ms_dicEnemyArmys[iCharId].Add(army);
                ms_dicArmyMember[army] = new List<FightBase>();
            }
            #endregion
            // The returned squad is the one the caller passes to AddArmyMember and SetCaptain.
            return army;
        }

        /// <summary>
        /// 添加新的队伍成员
        /// </summary>
        /// <param name="fight">要添加的士兵</param>
        /// <param name="army">士兵对应的队伍</param>
        public static void AddArmyMember(FightBase fight, CSArmy army)
        {
            // Writes to both the live list and the roster. RefreshHero later copies the roster
            // back, so a member added only to the live list would not come back.
            army.m_lstHero.Add(fight);
            // The roster entry exists only for squads made by InitArmy. Any other squad makes this
            // indexer throw.
            ms_dicArmyMember[army].Add(fight);
        }

        /// <summary>
        /// 移除队伍
        /// </summary>
        /// <param name="fight"></param>
        public static void RemoveMember(FightBase fight)
        {
            // Removes the member from the live list only. The roster keeps it for RefreshHero.
            fight.m_army.m_lstHero.Remove(fight);
        }

        /// <summary>
        /// 损失血量
        /// </summary>
        /// <param name="fightBase">战士类</param>
        /// <returns>随机死几个人</returns>
        public static int LossHpUpdateArmyState(FightBase fightBase)
        {
            // The HP fraction is compared against the squad's step threshold m_fPreHpLimit. Each
            // step crossed means one member dies.
            var curHp = fightBase.m_CharData.m_fCurHp / fightBase.m_CharData.m_fMaxHp;
            if (curHp < 0)
            {
                // A negative fraction is raised to just below zero, so the count stops once the
                // threshold falls past zero instead of counting extra steps for overkill.
                curHp = -0.001f;
            }

            int dieNum = 0;
            // Worked example with threshold 0.8, step 0.2 and HP fraction 0.55. 0.55≤0.8 moves the
            // threshold to 0.6, and 0.55≤0.6 moves it to 0.4, which gives 2 deaths. The step must
            // be positive, or the loop never ends. The lowered threshold persists on the squad,
            // and UpdataArmyCenterHp raises it again.
            while (curHp <= fightBase.m_army.m_fPreHpLimit)
            {
                fightBase.m_army.m_fPreHpLimit -= fightBase.m_army.m_fSingleHpLimit;
                dieNum++;
            }
            return dieNum;
        }

        /// <summary>
        /// 设置队长类
        /// </summary>
        /// <param name="fight">设置的队长士兵</param>
        /// <param name="army">当前队伍</param>
        public static void SetCaptain(FightBase fight, CSArmy army)
        {
            // Sets the link from the squad and the flag on the unit together. Any earlier
            // captain's flag is left unchanged.
            army.m_captain = fight;
            fight.m_bCaptain = true;
        }

        /// <summary>
        /// 当前出战士兵数量
        /// </summary>
        /// <param name="army">队伍类</param>
        /// <returns>当前出战士兵数量</returns>
        public static int GetInArmyHeroNum(CSArmy army)
        {
            // Counts members flagged m_bInArmy, including the center if it is flagged.
            var count = army.m_lstHero.Count;
            int num = 0;
            for (int i = 0; i < count; i++)
            {
                if (army.m_lstHero[i].m_bInArmy)
                {
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// 返回将会死亡的单位
        /// </summary>
        /// <param name="army">队伍类</param>
        /// <param name="uInArmyHeroCount">当前出战士兵数量</param>
        /// <param name="uDieCount">应死亡单位数量</param>
        /// <returns>单位数组</returns>
        public static List<FightBase> GetHeroDieList(CSArmy army, int uInArmyHeroCount, int uDieCount)
        {
            var lstDie = new List<FightBase>();
            var lstCount = army.m_lstHero.Count;
            // When every in-army member must die, all of them are returned, the center included,
            // and no distance is measured.
            if (uInArmyHeroCount == uDieCount)
            {

                for (int i = 0; i < lstCount; i++)
                {
                    if (army.m_lstHero[i].m_bInArmy)
                    {
                        lstDie.Add(army.m_lstHero[i]);
                    }
                }
                return lstDie;
            }
            // Otherwise, members are chosen one at a time, each time the closest to the center
            // that is in the army, is not the center and is not already chosen. For example, with
            // 2 deaths and candidates at distances 1, 3 and 5, the members at 1 and 3 are
            // returned. This branch needs a non-null center.
            while (uDieCount > 0)
            {
                float fDieNearest = float.MaxValue;
                FightBase fightDie = null;
                for (int i = 0; i < lstCount; i++)
                {
                    // The Contains check on the result list makes each pass cost O(members ×
                    // chosen so far).
                    if (army.m_lstHero[i].m_bInArmy && army.m_lstHero[i] != army.m_center && !lstDie.Contains(army.m_lstHero[i]))
                    {
                        float fDieDis = Vector3.Distance(army.m_center.m_Transform.position, army.m_lstHero[i].m_Transform.position);
                        if (fDieDis < fDieNearest)
                        {
                            fightDie = army.m_lstHero[i];
                            fDieNearest = fDieDis;
                        }
                    }
                }
                // If fewer candidates remain than deaths requested, fightDie stays null and null
                // is appended.
                lstDie.Add(fightDie);
                uDieCount--;
            }
            return lstDie;
        }

        /// <summary>
        /// 刷新中心点血量
        /// </summary>
        /// <param name="fight">当前士兵单位</param>
        public static void UpdataArmyCenterHp(FightBase fight)
        {
            // Worked example with unit max HP 100 and step 0.25. 25 HP is added to the center, and
            // the threshold rises by 0.25. This exactly undoes one step of LossHpUpdateArmyState.
            var fAddHp = fight.m_CharData.m_fMaxHp * fight.m_army.m_fSingleHpLimit;
            // The center must be set. CalcCurHP is called with true here and with false in
            // regeneration.
            fight.m_army.m_center.m_CharData.CalcCurHP(fight.m_army.m_center, fAddHp, true);
            fight.m_army.m_fPreHpLimit += fight.m_army.m_fSingleHpLimit;
        }

        /// <summary>
        /// 得到所有出战的队伍成员
        /// </summary>
        /// <param name="fight">士兵单位</param>
        /// <returns></returns>
        public static List<FightBase> GetAllInArmyMember(FightBase fight)
        {
            // Filters on the unit's own m_bCenter flag rather than comparing with m_center, so the
            // result depends on that flag being kept in step with the squad.
            var lstInArmy = new List<FightBase>();
            var uCount = fight.m_army.m_lstHero.Count;
            for (int i = 0; i < uCount; i++)
            {
                if (fight.m_army.m_lstHero[i].m_bInArmy && !fight.m_army.m_lstHero[i].m_bCenter)
                {
                    lstInArmy.Add(fight.m_army.m_lstHero[i]);
                }
            }
            return lstInArmy;
        }

        /// <summary>
        /// 队伍成员向目标点移动
        /// </summary>
        /// <param name="fight">指定的当前单位</param>
        /// <param name="vecCenterPos">中心点坐标</param>
        public static void ArmyMemberMoveTo(FightBase fight, Vector3 vecCenterPos)
        {
            var lstInArmy = GetAllInArmyMember(fight);
            // The radius comes from the unit passed in, not from the center.
            float fRadius = fight.m_CharData.m_fArmyRadius;
            for (int i = 0, iCount = lstInArmy.Count; i < iCount; i++)
            {
                Vector3 vec;
                // Rejection sampling. A point is drawn in a square pulled 0.3 in from each edge
                // and kept only if it lies inside the circle of radius fRadius, so the spread is
                // uniform over that area. The Y coordinate stays at the center's height.
                do
                {
                    vec = new Vector3(
                        Random.Range(vecCenterPos.x - fRadius + 0.3f, vecCenterPos.x + fRadius - 0.3f), vecCenterPos.y,
                        Random.Range(vecCenterPos.z - fRadius + 0.3f, vecCenterPos.z + fRadius - 0.3f));
                } while (Vector3.Distance(vecCenterPos, vec) > fRadius);
                // The flag is set before the move order, so CanAvoid reports false while any
                // member is still moving.
                lstInArmy[i].m_StateHandler.m_bAvoiding = true;
                lstInArmy[i].m_StateHandler.MoveToPoint(vec);
            }
        }

        /// <summary>
        /// 能否避让
        /// </summary>
        /// <param name="fight">单位类</param>
        /// <returns></returns>
        public static bool CanAvoid(FightBase fight)
        {
            // Returns true for a squad with no non-center in-army members.
            var lstInArmy = GetAllInArmyMember(fight);
            for (int i = 0, iCount = lstInArmy.Count; i < iCount; i++)
            {
                if (lstInArmy[i].m_StateHandler.m_bAvoiding)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 队伍成员躲避
        /// </summary>
        /// <param name="fight">指定单位</param>
        /// <param name="dir">目标方向</param>
        public static void ArmyMemberAvoidShell(FightBase fight, Vector3 dir)
        {
            var lstInArmy = GetAllInArmyMember(fight);
            for (int i = 0, iCount = lstInArmy.Count; i < iCount; i++)
            {
                // Every in-army non-center member gets the same direction. Each state handler
                // works out its own movement.
                lstInArmy[i].m_StateHandler.AvoidShell(dir);
            }
        }

        /// <summary>
        /// 检测加血
        /// </summary>
        public static void CheckAddHp()
        {
            // Each listed card ID must also have an entry in the armies table. InitArmy adds both
            // together, so the indexer finds it.
            for (int i = 0, iCount = ms_lstAllMineHeroID.Count; i < iCount; i++)
            {
                var lstArmy = ms_dicMineArmys[ms_lstAllMineHeroID[i]];
                CheckAddArmyHp(lstArmy);
            }
            for (int i = 0, iCount = ms_lstAllEnemyHeroID.Count; i < iCount; i++)
            {
                var lstArmy = ms_dicEnemyArmys[ms_lstAllEnemyHeroID[i]];
                CheckAddArmyHp(lstArmy);
            }
        }

        /// <summary>
        /// 自恢复
        /// </summary>
        /// <param name="lstArmy">部队</param>
        private static void CheckAddArmyHp(List<CSArmy> lstArmy)
        {
            // Squads count as alive when the center exists and is neither Dead nor Corpse. A card
            // with no live squads gets no regeneration.
            var lstLiveArmy = new List<CSArmy>();
            for (int j = 0, jCount = lstArmy.Count; j < jCount; j++)
            {
                if (lstArmy[j].m_center != null &&
                    lstArmy[j].m_center.m_CharData.m_enumState != Enum_CharState.Dead &&
                    lstArmy[j].m_center.m_CharData.m_enumState != Enum_CharState.Corpse)
                {
                    lstLiveArmy.Add(lstArmy[j]);
                }
            }
            if (lstLiveArmy.Count == 0)
                return;

            // The regeneration amount is worked out once, from the first live center's stats, and
            // then shared.
            float fResumeHp = ReturnResumeHp(lstLiveArmy[0].m_center);
            float averageHp = fResumeHp / lstLiveArmy.Count;
            // Split evenly and rounded down. For example, 50 HP over 3 live squads gives 16.67,
            // floored to 16 each, so the fraction is lost rather than carried over.
            averageHp = Mathf.FloorToInt(averageHp);
            for (int j = 0, jCount = lstLiveArmy.Count; j < jCount; j++)
            {
                lstLiveArmy[j].m_center.m_CharData.CalcCurHP(lstLiveArmy[j].m_center, averageHp, false);
            }
        }

        /// <summary>
        /// 是否能改变血量上限
        /// </summary>
        /// <param name="lstLiveArmy"></param>
        /// <param name="uIndex"></param>
        /// <param name="fAddHp"></param>
        /// <returns></returns>
        private static bool CanChangeMaxHp(List<CSArmy> lstLiveArmy, int uIndex, ref float fAddHp)
        {
            int uCount = lstLiveArmy.Count;
            var uArmyNum = lstLiveArmy[uIndex].m_center.m_CharData.m_uArmyNum;
            float fAllCurHp = 0;
            bool bCanAdd = uCount < uArmyNum;//部队里对战士数目是否小于总容量

            for (int i = 0; i < uCount; i++)
            {
                fAllCurHp += lstLiveArmy[i].m_center.m_CharData.m_fMaxHp;
            }
            fAllCurHp += fAddHp;
            float fMaxHp = lstLiveArmy[uIndex].m_center.m_CharData.m_enumSide == Enum_EntitySide.Mine ?
                ms_dicMineHeroMaxHp[lstLiveArmy[uIndex].m_center.m_CharData.m_iCharID] :
                ms_dicEnemyHeroMaxHp[lstLiveArmy[uIndex].m_center.m_CharData.m_iCharID];
            fMaxHp *= uArmyNum;
            bCanAdd &= fAllCurHp < fMaxHp;

            if (!bCanAdd && lstLiveArmy[uIndex].m_center.m_CharData.m_fCurHp + fAddHp > lstLiveArmy[uIndex].m_center.m_CharData.m_fMaxHp)
            {
                fAddHp = lstLiveArmy[uIndex].m_center.m_CharData.m_fMaxHp - lstLiveArmy[uIndex].m_center.m_CharData.m_fCurHp;
            }
            return bCanAdd;
        }

        /// <summary>
        /// 读取生命值恢复
        /// </summary>
        /// <returns></returns>
        public static float ReturnResumeHp(FightBase attacker)
        {
            // Uses the config row loaded in the static constructor. GetResumeHp takes any row
            // instead.
            return GetResumeHp(m_ResumeHpCfg, attacker);
        }

        /// <summary>
        /// 获取恢复值
        /// </summary>
        /// <param name="resumeHpCfg"></param>
        /// <param name="attacker"></param>
        /// <returns></returns>
        public static float GetResumeHp(ConfigRow resumeHpCfg, FightBase attacker)
        {
            //ResumeHp公式：（ResumeHp公式）=（自恢复伤害）/（最大生命）/（X）
            return CalResumeHp(resumeHpCfg.GetValue("Math"), attacker.m_CharData.m_uResumeHp, attacker.m_CharData.m_fMaxHp,
                               FightScene.GetInst().GetParamByLevel(attacker.m_CharData.m_iLevel));
        }

        /// <summary>
        /// 计算恢复值
        /// </summary>
        /// <param name="sExpress"></param>
        /// <param name="fResumeHp"></param>
        /// <param name="fMaxHp"></param>
        /// <param name="fLevel"></param>
        /// <returns></returns>
        private static float CalResumeHp(string sExpress, float fResumeHp, float fMaxHp, float fLevel)
        {
            // Plain text substitution replaces every A, B and X in the expression with the
            // numbers, formatted by float.ToString. The result is then passed to Arithmetic.CAl to
            // evaluate. For example, "A/B*X" with 50, 1000 and 2 becomes "50/1000*2".
            sExpress = sExpress.Replace("A", fResumeHp.ToString());
            sExpress = sExpress.Replace("B", fMaxHp.ToString());
            sExpress = sExpress.Replace("X", fLevel.ToString());

            return Arithmetic.CAl(sExpress);
        }

        /// <summary>
        /// 重新刷新整个队伍
        /// </summary>
        /// <param name="army">当前指定队伍</param>
        public static void RefreshHero(CSArmy army)
        {
            // Copies the full roster back onto the live list, bringing back members that
            // RemoveMember took out.
            army.m_lstHero.AddRange(ms_dicArmyMember[army]);
            for (int i = 0, iCount = army.m_lstHero.Count; i < iCount; i++)
            {
                // Each member is reset to full HP, reborn, shown again, has its target and death
                // state reset, and is re-registered on the map.
                army.m_lstHero[i].m_CharData.m_fCurHp = army.m_lstHero[i].m_CharData.m_fMaxHp;
                army.m_lstHero[i].m_StateHandler.Born();
                army.m_lstHero[i].gameObject.SetActive(true);
                army.m_lstHero[i].SetTarget(false, true);
                army.m_lstHero[i].OnDeadBegin(true);
                // Called once per member, so the center gains max HP × step for each member and
                // the threshold rises one step each time. For example, 4 members with step 0.25
                // raise the threshold by 1.0. m_center must already be set.
                UpdataArmyCenterHp(army.m_lstHero[i]);
                CharacterInMap.AddHero(army.m_lstHero[i]);
                if (army.m_lstHero[i] != army.m_center)
                {
                    var fRadius = army.m_center.m_CharData.m_fArmyRadius;
                    var vecCenterPos = army.m_center.m_Transform.position;
                    Vector3 vec;
                    // The same rejection sampling as ArmyMemberMoveTo places each non-center
                    // member at a random point within the center's radius.
                    do
                    {
                        vec = new Vector3(
                            Random.Range(vecCenterPos.x - fRadius + 0.3f, vecCenterPos.x + fRadius - 0.3f), vecCenterPos.y,
                            Random.Range(vecCenterPos.z - fRadius + 0.3f, vecCenterPos.z + fRadius - 0.3f));
                    } while (Vector3.Distance(vecCenterPos, vec) > fRadius);
                    army.m_lstHero[i].transform.position = vec;
                }
                else
                {
                    // Only the center's max HP goes into the per-side UI totals, once per refresh.
                    AddAllHp(army.m_lstHero[i]);
                }
            }
        }

        /// <summary>
        /// 得到当前英雄卡牌，在此英雄ID下，还剩余的血量所占总血量的百分比
        /// </summary>
        /// <param name="uCardID">英雄ID</param>
        /// <param name="eEntitySide">敌我双方标识</param>
        /// <returns></returns>
        public static float GetCardHpPercentByID(int uCardID, Enum_EntitySide eEntitySide)
        {
            // Float division of current HP by capacity. A capacity of 0 gives infinity or NaN
            // rather than throwing.
            return GetCardCurHp(uCardID, eEntitySide) / GetCardMaxHp(uCardID, eEntitySide);
        }

        /// <summary>
        /// 得到卡牌排序下的剩余血量与总血量百分比
        /// </summary>
        /// <param name="eArmyType">排序类型</param>
        /// <param name="eEntitySide">敌我双方标识</param>
        /// <returns></returns>
        public static float GetCardHpPercentByArmyType(Enum_ArmyType eArmyType, Enum_EntitySide eEntitySide)
        {
            // Adds current and max HP across every card of this squad type before dividing, so
            // bigger cards weigh more. With no matching cards both sums are 0, and 0/0 gives NaN.
            var lstHero = GetAllHeroIDByArmyType(eArmyType, eEntitySide);
            float fAllCurHp = 0;
            float fAllMaxHp = 0;
            for (int i = 0, iCount = lstHero.Count; i < iCount; i++)
            {
                fAllCurHp += GetCardCurHp(lstHero[i], eEntitySide);
                fAllMaxHp += GetCardMaxHp(lstHero[i], eEntitySide);
            }
            return fAllCurHp / fAllMaxHp;
        }

        /// <summary>
        /// 得到所有卡牌剩余血量与总血量百分比
        /// </summary>
        /// <param name="eEntitySide">敌我双方标识</param>
        /// <returns></returns>
        public static float GetAllCardHpPercent(Enum_EntitySide eEntitySide)
        {
            // Same weighted sum over every registered card ID of the side. An empty side gives
            // NaN.
            var lstHero = GetAllHeroID(eEntitySide);
            float fAllCurHp = 0;
            float fAllMaxHp = 0;
            for (int i = 0, iCount = lstHero.Count; i < iCount; i++)
            {
                fAllCurHp += GetCardCurHp(lstHero[i], eEntitySide);
                fAllMaxHp += GetCardMaxHp(lstHero[i], eEntitySide);
            }
            return fAllCurHp / fAllMaxHp;
        }

        /// <summary>
        /// 得到兵排类型排序下的所有卡牌ID
        /// </summary>
        /// <param name="eArmyType">兵排类型</param>
        /// <param name="eEntitySide">敌我双方标识</param>
        /// <returns></returns>
        private static List<int> GetAllHeroIDByArmyType(Enum_ArmyType eArmyType, Enum_EntitySide eEntitySide)
        {
            var lstHero = GetAllHeroID(eEntitySide);
            var lstTypeHero = new List<int>();
            for (int i = 0, iCount = lstHero.Count; i < iCount; i++)
            {
                // Looks up each card's "ArmyType" config text and maps it with GetArmyType.
                // Unknown text counts as Assault.
                if (GetArmyType(HeroData.GetParamByID(lstHero[i], "ArmyType")) == eArmyType)
                {
                    lstTypeHero.Add(lstHero[i]);
                }
            }
            return lstTypeHero;
        }

        /// <summary>
        /// 得到双方所有卡牌ID集合
        /// </summary>
        /// <param name="eEntitySide">敌我双方标识</param>
        /// <returns></returns>
        private static List<int> GetAllHeroID(Enum_EntitySide eEntitySide)
        {
            // Returns the stored list itself, not a copy.
            return eEntitySide == Enum_EntitySide.Mine ? ms_lstAllMineHeroID : ms_lstAllEnemyHeroID;
        }

        /// <summary>
        /// 得到卡片队伍集合
        /// </summary>
        /// <param name="uCardID">卡牌ID</param>
        /// <param name="eEntitySide">敌我双方标识</param>
        /// <returns></returns>
        public static List<CSArmy> GetArmys(int uCardID, Enum_EntitySide eEntitySide)
        {
            // Indexer access, so an unregistered card ID throws KeyNotFoundException. This also
            // applies to the other per-ID getters below.
            return eEntitySide == Enum_EntitySide.Mine ? ms_dicMineArmys[uCardID] : ms_dicEnemyArmys[uCardID];
        }

        /// <summary>
        /// 通过卡牌ID得到最大血量
        /// </summary>
        /// <param name="uCardID">卡牌ID</param>
        /// <param name="eEntitySide">判断敌我双方，获取具体字典</param>
        /// <returns></returns>
        private static int GetMaxHpByID(int uCardID, Enum_EntitySide eEntitySide)
        {
            return eEntitySide == Enum_EntitySide.Mine ? ms_dicMineHeroMaxHp[uCardID] : ms_dicEnemyHeroMaxHp[uCardID];
        }

        /// <summary>
        /// 通过ID得到卡片刷新的英雄数量
        /// </summary>
        /// <param name="uCardID">卡牌ID</param>
        /// <param name="eEntitySide">判断敌我双方</param>
        /// <returns></returns>
        private static int GetRefreshHeroNumByID(int uCardID, Enum_EntitySide eEntitySide)
        {
            return eEntitySide == Enum_EntitySide.Mine ? ms_dicMineRefreshHeroNum[uCardID] : ms_dicEnemyRefreshHeroNum[uCardID];
        }

        /// <summary>
        /// 通过ID得到卡片允许刷新的英雄数量
        /// </summary>
        /// <param name="uCardID">卡牌ID</param>
        /// <param name="eEntitySide">判断敌我双方</param>
        /// <returns></returns>
        private static int GetAllRefreshHeroNumByID(int uCardID, Enum_EntitySide eEntitySide)
        {
            return eEntitySide == Enum_EntitySide.Mine ? ms_dicMineAllRefreshHeroNum[uCardID] : ms_dicEnemyAllRefreshHeroNum[uCardID];
        }

        /// <summary>
        /// 得到英雄队伍数量
        /// </summary>
        /// <param name="uCardID">卡牌ID</param>
        /// <param name="eEntitySide">判断敌我双方</param>
        /// <returns></returns>
        private static int GetHeroArmyNum(int uCardID, Enum_EntitySide eEntitySide)
        {
            return eEntitySide == Enum_EntitySide.Mine ? ms_dicMineArmyNum[uCardID] : ms_dicEnemyArmyNum[uCardID];
        }

        /// <summary>
        /// 得到卡牌当前剩余的血量
        /// </summary>
        /// <param name="uCardID">卡牌ID</param>
        /// <param name="eEntitySide">判断敌我双方标识</param>
        /// <returns></returns>
        private static float GetCardCurHp(int uCardID, Enum_EntitySide eEntitySide)
        {
            // Current HP is the sum of the live centers' HP plus reserve squads valued at full HP.
            int uSurplusHero = GetSurplusHeroNum(uCardID, eEntitySide);//剩余英雄数量
            var lstArmy = GetArmys(uCardID, eEntitySide);//队伍数量
            float fMaxHp = GetMaxHpByID(uCardID, eEntitySide);//最大血量
            int uRefreshHeroNum = GetRefreshHeroNumByID(uCardID, eEntitySide);//最大出兵数量
            int uArmyNum = GetHeroArmyNum(uCardID, eEntitySide);//英雄队伍数量
            float fCurHp = 0;
            for (int i = 0, iCount = lstArmy.Count; i < iCount; i++)
            {
                if (lstArmy[i].m_center != null)
                {
                    fCurHp += lstArmy[i].m_center.m_CharData.m_fCurHp;
                }
            }
            // All-integer division. Units per squad is refresh count / army count, and reserve
            // squads is surplus / units per squad. Worked example with refresh 6, armies 2,
            // surplus 7 and max HP 1000: 6/2=3, 7/3=2, giving +2000. Refresh count must be at
            // least the army count, or the divisor is 0 and this throws.
            fCurHp += fMaxHp * (uSurplusHero / (uRefreshHeroNum / uArmyNum));
            return fCurHp;
        }

        /// <summary>
        /// 得到卡牌技能条最大总血量
        /// </summary>
        /// <param name="uCardID">卡牌ID</param>
        /// <param name="eEntitySide">判断敌我双方标识</param>
        /// <returns></returns>
        private static float GetCardMaxHp(int uCardID, Enum_EntitySide eEntitySide)
        {
            float fMaxHp = GetMaxHpByID(uCardID, eEntitySide);
            int uRefreshHeroNum = GetRefreshHeroNumByID(uCardID, eEntitySide);//最大出兵数量
            int uAllRefreshHeroNum = GetAllRefreshHeroNumByID(uCardID, eEntitySide);//允许出兵总数
            int uArmyNum = GetHeroArmyNum(uCardID, eEntitySide);//英雄队伍数量
            // Worked example with allowed total 12, refresh 6, armies 2 and max HP 1000: 6/2=3,
            // 12/3=4, giving 4000. The same integer-divisor rule applies as in GetCardCurHp.
            return fMaxHp * (uAllRefreshHeroNum / (uRefreshHeroNum / uArmyNum));
        }

        /// <summary>
        /// 返回当前页面上显示的单位数量
        /// </summary>
        /// <param name="uCardID">卡牌ID</param>
        /// <param name="eEntitySide">判断敌我双方标识</param>
        /// <returns></returns>
        public static int GetCardArmyCurNumByID(int uCardID, Enum_EntitySide eEntitySide)
        {
            int uSurplusHero = GetSurplusHeroNum(uCardID, eEntitySide);//剩余英雄数量
            int uRefreshHeroNum = GetRefreshHeroNumByID(uCardID, eEntitySide);//最大出兵数量
            int uArmyNum = GetHeroArmyNum(uCardID, eEntitySide);//英雄队伍数量
            // Whole reserve squads remaining, using the same integer division. Surplus 7 with 3
            // units per squad shows 2.
            return uSurplusHero / (uRefreshHeroNum / uArmyNum);
        }

        #region 界面卡牌血量UI
        /// <summary>
        /// 记录当前所有英雄的最大血量和
        /// </summary>
        /// <param name="fight">当前士兵对象</param>
        public static void AddAllHp(FightBase fight)
        {
            if (fight.m_CharData.m_enumSide == Enum_EntitySide.Mine)
            {
                // The first center for a card ID sets the total, and each later one adds its max
                // HP, cast to int.
                if (!ms_dicMineAllHp.ContainsKey(fight.m_CharData.m_iCharID))
                {
                    ms_dicMineAllHp[fight.m_CharData.m_iCharID] = (int)fight.m_CharData.m_fMaxHp;
                }
                else
                {
                    ms_dicMineAllHp[fight.m_CharData.m_iCharID] += (int)fight.m_CharData.m_fMaxHp;
                }
            }
            else
            {
                if (!ms_dicEnemyAllHp.ContainsKey(fight.m_CharData.m_iCharID))
                {
                    ms_dicEnemyAllHp[fight.m_CharData.m_iCharID] = (int)fight.m_CharData.m_fMaxHp;
                }
                else
                {
                    ms_dicEnemyAllHp[fight.m_CharData.m_iCharID] += (int)fight.m_CharData.m_fMaxHp;
                }
            }
        }

        /// <summary>
        /// 得到双方总血量
        /// </summary>
        /// <param name="side">是否是玩家</param>
        /// <returns></returns>
        public static int GetAllHp(Enum_EntitySide side)
        {
            if (side == Enum_EntitySide.Mine)
            {
                return GetAllHp(ms_dicMineAllHp);
            }

            return GetAllHp(ms_dicEnemyAllHp);
        }

        /// <summary>
        /// 返回双方总血量
        /// </summary>
        /// <param name="dicAllHp">双方数据集</param>
        /// <returns></returns>
        private static int GetAllHp(Dictionary<int, int> dicAllHp)
        {
            int uAllHp = 0;
            // Adds up every card's stored total for the chosen side. An empty table gives 0.
            using (var items=dicAllHp.GetEnumerator())
            {
                while (items.MoveNext())
                {
                    uAllHp += items.Current.Value;                
                }
            }
            return uAllHp;
        }
        #endregion

        /// <summary>
        /// 判断能否释放技能
        /// </summary>
        /// <param name="fightHero">士兵单位</param>
        /// <returns></returns>
        public static bool CanDoSkill(FightBase fightHero)
        {
            var lstArmys = GetArmys(fightHero.m_CharData.m_iCharID, fightHero.m_CharData.m_enumSide);
            for (int i = 0; i < lstArmys.Count; i++)
            {
                // Skill use is blocked while any squad of this card has a center already flagged
                // ready. Every squad of the card must still have a center here, since m_center is
                // dereferenced.
                if (lstArmys[i].m_center.m_CharData.m_bReadyToSkill)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
