/*
 * Static lookups that turn armies registered in CSArmyMgr into FightBase skill targets. The two
 * list methods choose CSArmyMgr's mine or enemy dictionary by side, with any side other than Mine
 * reading the enemy one, and return army centers. GetFromArmy picks one army through
 * CSArmyMgr.GetArmyByCharID and returns a single fighter. Nothing here writes army state.
 */
using Assets.Code;
using Assets.Code.Army;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Skill.Data
{
    public class CSSkillData
    {
        public FightBase m_pFirstTargetFightBase;
        public CSSkillData()
        {
        }

        public static List<FightBase> GetArmyCenterBySide(Enum_EntitySide eSide)
        {
            Dictionary<int, List<CSArmy>> armys = (eSide == Enum_EntitySide.Mine) ? CSArmyMgr.ms_dicMineArmys : CSArmyMgr.ms_dicEnemyArmys;
            List<FightBase> lst = new List<FightBase>();
            foreach (KeyValuePair<int, List<CSArmy>> item in armys)
            {
                for (int i = 0; i < item.Value.Count; i++)
                {
                    // Keeps a center only if it is not Dead or Corpse and has subtype General, and
                    // only while SCR_CameraMoveAni.m_bIsShowFetterNum or its army's
                    // m_bIsBeAttacked is true. The Contains check stops a center being added
                    // twice.
                    if (item.Value[i].m_center != null && !lst.Contains(item.Value[i].m_center) && item.Value[i].m_center.m_CharData.m_enumState != Enum_CharState.Dead
                        && item.Value[i].m_center.m_CharData.m_enumState != Enum_CharState.Corpse && item.Value[i].m_center.m_CharData.m_enumSubType == Enum_EntitySubType.General)
                    {
                        if (SCR_CameraMoveAni.m_bIsShowFetterNum || (item.Value[i].m_bIsBeAttacked))
                        {
                            lst.Add(item.Value[i].m_center);
                        }
                    }
                }
            }
            return lst;
        }

        public static List<FightBase> GetArmyCenterByIDAndSide(int uCharID, Enum_EntitySide eSide)
        {
            List<FightBase> lst = new List<FightBase>();
            Dictionary<int, List<CSArmy>> armys = (eSide == Enum_EntitySide.Mine) ? CSArmyMgr.ms_dicMineArmys : CSArmyMgr.ms_dicEnemyArmys;
            // Unlike GetArmyCenterBySide, there is no state, subtype or duplicate filtering here;
            // an unknown uCharID gives an empty list.
            if (armys.ContainsKey(uCharID))
            {
                for (int i = 0; i < armys[uCharID].Count; i++)
                {
                    if (armys[uCharID][i].m_center != null)
                    {
                        lst.Add(armys[uCharID][i].m_center);
                    }
                }
            }
            return lst;
        }

        public static FightBase GetFromArmy(int uCharID, Enum_EntitySide eEntitySide)
        {
            List<CSArmy> lstArmy = CSArmyMgr.GetArmyByCharID(uCharID, eEntitySide);
            if (lstArmy.Count <= 0)
            {
                return null;
            }
            // lstArmy[0] is only a provisional pick: armies without heroes are skipped, and an
            // empty current pick is replaced by the first later army that has heroes.
            CSArmy army = lstArmy[0];
            for (int i = 1; i < lstArmy.Count; i++)
            {
                if (lstArmy[i].m_lstHero.Count <= 0)
                {
                    continue;
                }
                if (army.m_lstHero.Count <= 0)
                {
                    army = lstArmy[i];
                }
                else
                {
                    // The frontmost army wins: the largest center x for Mine, the smallest
                    // otherwise. Example: Mine centers at x = 2, 5, 3 pick the army at 5; on a tie
                    // the earlier army stays, because the comparison is strict.
                    if (eEntitySide == Enum_EntitySide.Mine)
                    {
                        if (army.m_center.transform.position.x < lstArmy[i].m_center.transform.position.x)
                        {
                            army = lstArmy[i];
                        }
                    }
                    else
                    {
                        if (army.m_center.transform.position.x > lstArmy[i].m_center.transform.position.x)
                        {
                            army = lstArmy[i];
                        }
                    }
                }
            }
            // The pick is still empty here only when no army had heroes. A lone hero is returned
            // directly; with several heroes the army center is returned.
            if (army.m_lstHero.Count <= 0)
            {
                return null;
            }
            if (army.m_lstHero.Count == 1)
            {
                return army.m_lstHero[0];
            }
            else
            {
                return army.m_center;
            }
        }
    }
}
