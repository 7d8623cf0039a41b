/*
 * Keeps, for each fighting unit, whether its skill button should show its ready effect.
 * InitSkillBtttonGuideMgr records whether units of the army types the unit's skills aim at are
 * present, then marks the new unit's own type as present in every other unit's maps.
 * HeroDieChangeState does the reverse when the last unit of a type leaves. Both then run
 * InitForbidSkill on every hero and official, which folds the maps into m_bIsForbidSkill and
 * refreshes the button through ShowSkillButtonGuide.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Code.UI.Common;

namespace Assets.Code.UI.Instance
{
    /// <summary>
    /// Each FightBase holds one instance as m_pSkillBtttonGuideMgr. The methods always act on the
    /// manager of the FightBase they are given, and other units read and write its public fields
    /// directly.
    /// </summary>
    public class CSSkillBtttonGuideMgr
    {
        // 是否满足释放技能条件
        public bool m_bIsCanReleaseSkill = false;
        // 是否被禁止释放技能
        public bool m_bIsBeForbidSkill = false;
        // 是否禁用技能
        public bool m_bIsForbidSkill = true;
        // 是否释放技能诠释它杀与被杀  兵种条件
        public Dictionary<Enum_ArmyType, bool> m_lsteSkillTargetTypeMine = new Dictionary<Enum_ArmyType, bool>();
        // 是否释放技能诠释它杀与被杀  兵种条件
        public Dictionary<Enum_ArmyType, bool> m_lsteSkillTargetTypeEnemy = new Dictionary<Enum_ArmyType, bool>();

        // 构造函数
        public CSSkillBtttonGuideMgr(FightBase fight)
        {
            
        }

        // 初始化模块
        public void InitSkillBtttonGuideMgr(FightBase fight)
        {
            // Starts as forbidden and not releasable. If this unit is in one of the four lists
            // below, the InitForbidSkill pass at the end recomputes the forbid flag from its maps.
            m_bIsForbidSkill = true;
            m_bIsCanReleaseSkill = false;

            // 获取该角色技能信息
            SkillBaseInfo skill_info = SkillDataManager.GetInst().GetSkillBaseInfoByCharData(fight.m_CharData);
            if (skill_info == null)
            {
                // With no skill info the maps stay as they were, and no other unit is updated or
                // refreshed.
                return;
            }
            Dictionary<int, SkillInfo> skill_list = SkillDataManager.GetInst().GetInstByID(skill_info.ID);
            // The skill list is read by keys 1 to Count, so its keys must run without gaps from 1;
            // a missing key throws KeyNotFoundException.
            for (int index = 1; index <= skill_list.Count; ++index)
            {
                SkillInfo skillinfo = skill_list[index];
                // Only these three aim types enter the maps, so skills aimed at anything else
                // never affect the button.
                if (skillinfo.AimType == SkillEnum.AIM.反坦克部队 || skillinfo.AimType == SkillEnum.AIM.突击部队 || skillinfo.AimType == SkillEnum.AIM.主战坦克部队)
                {
                    // "Self" skills track this unit's own side, anything else tracks the opposing
                    // side. Each type is added once, starting from whether a listed unit of it
                    // already exists.
                    if (skillinfo.EffectSide == "Self")
                    {
                        if (!m_lsteSkillTargetTypeMine.ContainsKey(Army.CSArmyMgr.GetArmyType(skillinfo.AimType.ToString())))
                            m_lsteSkillTargetTypeMine[Army.CSArmyMgr.GetArmyType(skillinfo.AimType.ToString())] = HasLivingArmyType(fight.m_CharData.m_enumSide == Enum_EntitySide.Mine, Army.CSArmyMgr.GetArmyType(skillinfo.AimType.ToString()));
                    }
                    else
                    {
                        if (!m_lsteSkillTargetTypeEnemy.ContainsKey(Army.CSArmyMgr.GetArmyType(skillinfo.AimType.ToString())))
                            m_lsteSkillTargetTypeEnemy[Army.CSArmyMgr.GetArmyType(skillinfo.AimType.ToString())] = HasLivingArmyType(fight.m_CharData.m_enumSide != Enum_EntitySide.Mine, Army.CSArmyMgr.GetArmyType(skillinfo.AimType.ToString()));
                    }
                }
            }

            // The maps are side-relative: Mine means the owner's own side and Enemy the opposite
            // side. When a Mine unit joins, Mine-side units mark its type in their Mine map and
            // Enemy-side units in their Enemy map. The else branch mirrors this for an Enemy unit.
            Enum_ArmyType ArmyType = fight.m_CharData.m_enumArmyType;
            Enum_EntitySide Side = fight.m_CharData.m_enumSide;
            List<FightBase> list_mine_hero = CharacterInMap.m_listHeroFightMine;
            List<FightBase> list_enemy_hero = CharacterInMap.m_listHeroFightEnemy;
            List<FightBase> list_mine_official = CharacterInMap.m_listOfficialFightMine;
            List<FightBase> list_enemy_official = CharacterInMap.m_listOfficialFightEnemy;
            // 我方
            if (Side == Enum_EntitySide.Mine)
            {
                for (int index = 0; index < list_mine_hero.Count; ++index)
                {
                    
                    // Only keys that already exist are set to true. Units whose skills never aim
                    // at this type get no new entry.
                    if (list_mine_hero[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine.ContainsKey(ArmyType))
                    {
                        list_mine_hero[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine[ArmyType] = true;
                    }
                }
                for (int index = 0; index < list_enemy_hero.Count; ++index)
                {
                    if (list_enemy_hero[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy.ContainsKey(ArmyType))
                    {
                        list_enemy_hero[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy[ArmyType] = true;
                    }
                }
                for (int index = 0; index < list_mine_official.Count; ++index)
                {
                    
                    if (list_mine_official[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine.ContainsKey(ArmyType))
                    {
                        list_mine_official[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine[ArmyType] = true;
                    }
                }
                for (int index = 0; index < list_enemy_official.Count; ++index)
                {
                    if (list_enemy_official[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy.ContainsKey(ArmyType))
                    {
                        list_enemy_official[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy[ArmyType] = true;
                    }
                }
            }
            else
            {
                for (int index = 0; index < list_mine_hero.Count; ++index)
                {

                    if (list_mine_hero[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy.ContainsKey(ArmyType))
                    {
                        list_mine_hero[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy[ArmyType] = true;
                    }
                }
                for (int index = 0; index < list_enemy_hero.Count; ++index)
                {
                    if (list_enemy_hero[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine.ContainsKey(ArmyType))
                    {
                        list_enemy_hero[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine[ArmyType] = true;
                    }
                }
                for (int index = 0; index < list_mine_official.Count; ++index)
                {

                    if (list_mine_official[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy.ContainsKey(ArmyType))
                    {
                        list_mine_official[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy[ArmyType] = true;
                    }
                }
                for (int index = 0; index < list_enemy_official.Count; ++index)
                {
                    if (list_enemy_official[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine.ContainsKey(ArmyType))
                    {
                        list_enemy_official[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine[ArmyType] = true;
                    }
                }
            }


            // Every unit in all four lists is re-evaluated, since the step above may have filled
            // in a missing type for any of them.
            for (int index = 0; index < list_mine_hero.Count; ++index)
            {
                InitForbidSkill(list_mine_hero[index]);
            }

            for (int index = 0; index < list_enemy_hero.Count; ++index)
            {
                InitForbidSkill(list_enemy_hero[index]);
            }

            for (int index = 0; index < list_mine_official.Count; ++index)
            {
                InitForbidSkill(list_mine_official[index]);
            }

            for (int index = 0; index < list_enemy_official.Count; ++index)
            {
                InitForbidSkill(list_enemy_official[index]);
            }
            
        }
        // Whether a listed unit of the given side has the given army type.
        private static bool HasLivingArmyType(bool bMine, Enum_ArmyType type)
        {
            // Checks the list GetCharacterFight returns for Mine when bMine is true, else for
            // Enemy; for example HasLivingArmyType(false, t) looks for type t among Enemy units.
            return CharacterInMap.GetCharacterFight(bMine ? Enum_EntitySide.Mine : Enum_EntitySide.Enemy, true).Exists(x => x.m_CharData.m_enumArmyType == type);
        }

        // 初始化士兵禁用技能
        private void InitForbidSkill(FightBase fight)
        {
            // Forbidden means at least one tracked target type is absent, and a unit with both
            // maps empty ends up not forbidden. Example: Mine {A: true} and Enemy {B: false} give
            // true.
            fight.m_pSkillBtttonGuideMgr.m_bIsForbidSkill = false;
            foreach (KeyValuePair<Enum_ArmyType, bool> kvp in fight.m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine)
            {
                if (kvp.Value == false)
                {
                    fight.m_pSkillBtttonGuideMgr.m_bIsForbidSkill = true;
                }
            }

            foreach (KeyValuePair<Enum_ArmyType, bool> kvp in fight.m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy)
            {
                if (kvp.Value == false)
                {
                    fight.m_pSkillBtttonGuideMgr.m_bIsForbidSkill = true;
                }
            }
            // Refreshes the button right after recomputing, so the effect matches the new flag.
            ShowSkillButtonGuide(fight);

        }

        // 显示技能按钮提示框
        private void ShowSkillButtonGuide(FightBase fight)
        {
            // With no button for this character id, nothing changes.
            SkillButton skillbutton = Army.CSArmyMgr.GetSkillButton(fight.m_CharData.m_iCharID);
            if (skillbutton != null)
            {
                // All three flags must agree: no missing target type, release allowed, and not
                // blocked during guidance.
                if (fight.m_pSkillBtttonGuideMgr.m_bIsForbidSkill == false && fight.m_pSkillBtttonGuideMgr.m_bIsCanReleaseSkill == true && fight.m_pSkillBtttonGuideMgr.m_bIsBeForbidSkill == false)
                {
                    // When the flags allow it but the bar is under 1, neither CreatEffect nor
                    // HideEffect runs, so the button keeps whatever effect it already had.
                    if (skillbutton.PowerSpr.fillAmount >= 1)
                    {
                        skillbutton.CreatEffect();
                    }
                }
                else
                {
                    skillbutton.HideEffect();
                }
            }
        }

        // 设置是否满足释放技能条件
        public void SetCanReleaseSkill(FightBase fight, bool bFlag)
        {
            // The given unit's button is refreshed at once from its own manager.
            fight.m_pSkillBtttonGuideMgr.m_bIsCanReleaseSkill = bFlag;
            fight.m_pSkillBtttonGuideMgr.ShowSkillButtonGuide(fight);
            List<FightBase> list_mine = CharacterInMap.m_listOfficialFightMine;
            List<FightBase> list_enemy = CharacterInMap.m_listOfficialFightEnemy;
            // Only true spreads: every official on both sides gets the flag, without a button
            // refresh. False is set on the given unit alone.
            if (bFlag == true)
            {
                for (int index = 0; index < list_mine.Count; ++index)
                {
                    list_mine[index].m_pSkillBtttonGuideMgr.m_bIsCanReleaseSkill = true;
                }

                for (int index = 0; index < list_enemy.Count; ++index)
                {
                    list_enemy[index].m_pSkillBtttonGuideMgr.m_bIsCanReleaseSkill = true;
                }
            }
        }

        // 设置是否被禁止释放技能
        public void SetBeForbidSkill(FightBase fight, bool bFlag)
        {
            fight.m_pSkillBtttonGuideMgr.m_bIsBeForbidSkill = bFlag; //显示软指引的时候不允许释放技能
            // Refreshes only this unit; other units' flags and buttons stay as they are.
            fight.m_pSkillBtttonGuideMgr.ShowSkillButtonGuide(fight);
            List<FightBase> list_mine = CharacterInMap.m_listOfficialFightMine;
            List<FightBase> list_enemy = CharacterInMap.m_listOfficialFightEnemy;
        }

        // 士兵死亡刷新数据
        public void HeroDieChangeState(FightBase fight)
        {
            // Only units with m_bCenter set can clear a type; all others return with no change.
            if (!fight.m_bCenter) return;
            Enum_EntitySide Side = fight.m_CharData.m_enumSide;
            Enum_ArmyType ArmyType = fight.m_CharData.m_enumArmyType;
            List<FightBase> list_mine_hero = CharacterInMap.m_listHeroFightMine;
            List<FightBase> list_enemy_hero = CharacterInMap.m_listHeroFightEnemy;
            List<FightBase> list_mine_official = CharacterInMap.m_listOfficialFightMine;
            List<FightBase> list_enemy_official = CharacterInMap.m_listOfficialFightEnemy;
            // Searched for another unit of the dying unit's type on its side; the comparison skips
            // the dying unit itself, so it may still be in this list.
            List<FightBase> list_side = CharacterInMap.GetCharacterFight(Side, true);
            if (Side == Enum_EntitySide.Mine)
            {
                // The loop returns as soon as another hero or official of the same type and side
                // is found. In that case no flags change and no buttons refresh, so only the last
                // unit of a type clears it.
                bool IsNextArmy = false;
                for (int index = 0; index < list_side.Count; ++index)
                {
                    if (list_side[index].m_CharData.m_enumArmyType == ArmyType && fight != list_side[index])
                    {
                        IsNextArmy = true;
                        return;
                    }
                }

                if (IsNextArmy == false)
                {
                    // Mirrors the join step in InitSkillBtttonGuideMgr with false. It clears
                    // existing keys in the Mine maps of same-side units and the Enemy maps of
                    // opposite-side units.
                    for (int index = 0; index < list_mine_hero.Count; ++index)
                    {
                        if (list_mine_hero[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine.ContainsKey(ArmyType))
                        {
                            list_mine_hero[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine[ArmyType] = false;
                        }
                    }

                    for (int index = 0; index < list_enemy_hero.Count; ++index)
                    {
                        if (list_enemy_hero[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy.ContainsKey(ArmyType))
                        {
                            list_enemy_hero[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy[ArmyType] = false;
                        }
                    }

                    for (int index = 0; index < list_mine_official.Count; ++index)
                    {
                        if (list_mine_official[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine.ContainsKey(ArmyType))
                        {
                            list_mine_official[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine[ArmyType] = false;
                        }
                    }

                    for (int index = 0; index < list_enemy_official.Count; ++index)
                    {
                        if (list_enemy_official[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy.ContainsKey(ArmyType))
                        {
                            list_enemy_official[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy[ArmyType] = false;
                        }
                    }
                }
            }
            else
            {
                bool IsNextArmy = false;
                // Same lookup as in the Mine branch, for a dying Enemy unit.
                for (int index = 0; index < list_side.Count; ++index)
                {
                    if (list_side[index].m_CharData.m_enumArmyType == ArmyType && fight != list_side[index])
                    {
                        IsNextArmy = true;
                        return;
                    }
                }

                if (IsNextArmy == false)
                {
                    // Mirrors the Mine branch with the maps swapped, since the dying unit is on
                    // the Enemy side.
                    for (int index = 0; index < list_mine_hero.Count; ++index)
                    {
                        if (list_mine_hero[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy.ContainsKey(ArmyType))
                        {
                            list_mine_hero[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy[ArmyType] = false;
                        }
                    }

                    for (int index = 0; index < list_enemy_hero.Count; ++index)
                    {
                        if (list_enemy_hero[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine.ContainsKey(ArmyType))
                        {
                            list_enemy_hero[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine[ArmyType] = false;
                        }
                    }

                    for (int index = 0; index < list_mine_official.Count; ++index)
                    {
                        if (list_mine_official[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy.ContainsKey(ArmyType))
                        {
                            list_mine_official[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeEnemy[ArmyType] = false;
                        }
                    }

                    for (int index = 0; index < list_enemy_official.Count; ++index)
                    {
                        if (list_enemy_official[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine.ContainsKey(ArmyType))
                        {
                            list_enemy_official[index].m_pSkillBtttonGuideMgr.m_lsteSkillTargetTypeMine[ArmyType] = false;
                        }
                    }
                }
            }

            // Reached only when the type was cleared. Every unit is re-evaluated, so buttons whose
            // target type just vanished hide their effect.
            for (int index = 0; index < list_mine_hero.Count; ++index)
            {
                InitForbidSkill(list_mine_hero[index]);
            }

            for (int index = 0; index < list_enemy_hero.Count; ++index)
            {
                InitForbidSkill(list_enemy_hero[index]);
            }

            for (int index = 0; index < list_mine_official.Count; ++index)
            {
                InitForbidSkill(list_mine_official[index]);
            }

            for (int index = 0; index < list_enemy_official.Count; ++index)
            {
                InitForbidSkill(list_enemy_official[index]);
            }
        }
    }
}
