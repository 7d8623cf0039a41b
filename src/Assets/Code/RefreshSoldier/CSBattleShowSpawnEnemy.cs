/*
 * Groups the rows of the BattleShowSpawnHero_Client config table by SpawnID once, when the class
 * is first used, and answers requests against those groups. BattleShowSpawnEnemy only reads each
 * row's SpawnHeroID. SpawnHero creates the enemy units in the scene. For each row of a group,
 * SpawnHero looks up the hero's Hero_Common entry to get soldier count, army count and spread
 * radius. It then builds each army around a captain and sends every unit toward the row's MovePos.
 * Both public methods index the dictionary directly, so a SpawnID that no row defines throws
 * KeyNotFoundException (except -1 in BattleShowSpawnEnemy).
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Code.Army;

namespace Assets.Code.RefreshSoldier
{
    /// <summary>
    /// Static-only holder of the pre-battle demo spawn table and the two methods that read it.
    /// </summary>
    class CSBattleShowSpawnEnemy
    {
        //战前演示的刷兵表
        public static Dictionary<int, List<ConfigRow>> ms_lstBattleShowRefreshSoldier = new Dictionary<int, List<ConfigRow>>();

        /// <summary>
        /// Runs once, before the first access to any static member, so the table is loaded before
        /// either public method can read it.
        /// </summary>
        static CSBattleShowSpawnEnemy()
        {
            LoadRefreshSoldierCfg();
        }

        private static void LoadRefreshSoldierCfg()
        {
            ConfigTable table = ConfigData.GetValue("BattleShowSpawnHero_Client");
            foreach (KeyValuePair<string, ConfigRow> item in table.m_Data)
            {
                // Rows with a blank or whitespace-only key are skipped and never reach int.Parse.
                if (item.Key.Trim().Length == 0)
                    continue;

                ConfigRow pRow = item.Value;
                // A non-numeric SpawnID throws FormatException inside the static constructor, and
                // every later use of the class then fails with TypeInitializationException.
                int iSpawnID = int.Parse(pRow.GetValue("SpawnID"));

                // The first row with a given SpawnID creates its list and later rows append, so
                // two rows with SpawnID 5 give a list of two.
                if (!ms_lstBattleShowRefreshSoldier.ContainsKey(iSpawnID))
                {
                    ms_lstBattleShowRefreshSoldier[iSpawnID] = new List<ConfigRow>();
                }

                ms_lstBattleShowRefreshSoldier[iSpawnID].Add(pRow);
            }
        }

        /// <summary>
        /// 获取演示敌军数据
        /// </summary>
        /// <param name="uAmbushSpawnHero">埋伏人物</param>
        /// <returns></returns>
        public static List<List<int>> BattleShowSpawnEnemy(int uAmbushSpawnHero)
        {
            // -1 means no ambush group; returning one empty inner list keeps the same shape as the
            // normal result, which is also a single inner list.
            if (uAmbushSpawnHero == -1)
            {
                return new List<List<int>> { new List<int>() };
            }
            List<int> lstInt = new List<int>();
            // Example: if group 7 has rows with SpawnHeroID 101 and 102, the result is [[101,
            // 102]].
            for (int i = 0; i < ms_lstBattleShowRefreshSoldier[uAmbushSpawnHero].Count; i++)
            {
                int iHeroID = int.Parse(ms_lstBattleShowRefreshSoldier[uAmbushSpawnHero][i].GetValue("SpawnHeroID"));
                lstInt.Add(iHeroID);
            }
            return new List<List<int>> { lstInt };
        }

        /// <summary>
        /// 刷新英雄
        /// </summary>
        /// <param name="uAmbushSpawnHero"></param>
        public static void SpawnHero(int uAmbushSpawnHero)
        {
            int iCount = ms_lstBattleShowRefreshSoldier[uAmbushSpawnHero].Count;

            for (int i = 0; i < iCount; i++)
            {
                int iHeroID = int.Parse(ms_lstBattleShowRefreshSoldier[uAmbushSpawnHero][i].GetValue("SpawnHeroID"));
                int iSpawnNum = int.Parse(ms_lstBattleShowRefreshSoldier[uAmbushSpawnHero][i].GetValue("SpawnNum"));
                string strPos = ms_lstBattleShowRefreshSoldier[uAmbushSpawnHero][i].GetValue("SpawnPos");

                // SpawnPos is an "x,y,z" text; the three parts are parsed as floats when the
                // position is built.
                string[] strPos2 = strPos.Split(',');

                // SpawnNum is how many times the whole army setup below is repeated for this row.
                for (int j = 0; j < iSpawnNum; j++)
                {
                    // Hero_Common is keyed by the hero id as text and is looked up again for each
                    // copy.
                    ConfigRow pRowCfg = ConfigData.GetValue("Hero_Common", iHeroID.ToString());
                    int iSoldierNum = int.Parse(pRowCfg.GetValue("SoldierNum"));
                    int iArmyNum = int.Parse(pRowCfg.GetValue("ArmyNum"));
                    int iArmyRadius = int.Parse(pRowCfg.GetValue("ArmyRadius"));

                    Vector3 vecPos = new Vector3(float.Parse(strPos2[0]), float.Parse(strPos2[1]), float.Parse(strPos2[2]));
                    for (int k = 0; k < iArmyNum; k++)
                    {
                        // Integer division decides the layout. With SoldierNum 5 and ArmyNum 5 the
                        // result is 1, so each army is a lone captain. With 10 and 5 it is 2, so
                        // the else branch makes a captain plus one soldier. With 3 and 5 it is 0,
                        // so the else branch runs with iLeft = -1 and adds no soldiers.
                        if (iSoldierNum / iArmyNum == 1)
                        {
                            FightBase pHero = null;
                            pHero = CSCityStartSpawnHeroMgr.CreateOneHero(iHeroID, iHeroID, Enum_EntitySide.Enemy, true, vecPos, false, true);
                            // Only this single-unit branch calls BattleShowCreateEnemy; the
                            // multi-unit branch does not.
                            SceneInit.GetInst()._sceneBase.BattleShowCreateEnemy();
                            CSArmy pArmy = CSArmyMgr.InitArmy(iHeroID, Enum_EntitySide.Enemy, pHero, false);
                            pHero.m_army = pArmy;
                            #region 设置副将
                            // SetCaptain is called only when InitArmy left m_captain unset, and it
                            // runs before AddArmyMember.
                            if (pArmy.m_captain == null)
                            {
                                CSArmyMgr.SetCaptain(pHero, pArmy);
                            }
                            #endregion
                            CSArmyMgr.AddArmyMember(pHero, pArmy);
                            pHero.m_StateHandler.m_bJoinGame = true;
                            pHero.m_StateHandler.m_bNeedArray = false;
                            pHero.m_bAddHp = false;
                            pHero.m_bNoSkillSoldier = false;
                            // MovePos is read from the same row and overwrites strPos/strPos2,
                            // which SpawnPos had filled earlier.
                            strPos = ms_lstBattleShowRefreshSoldier[uAmbushSpawnHero][i].GetValue("MovePos");
                            strPos2 = strPos.Split(',');
                            pHero.m_StateHandler.m_vecMovePos = new Vector3(float.Parse(strPos2[0]), float.Parse(strPos2[1]), float.Parse(strPos2[2]));
                            // Each created army is flagged as attacked before ChangeHeroEffect is
                            // applied to it.
                            pArmy.m_bIsBeAttacked = true;
                            CSCityStartSpawnHeroMgr.ChangeHeroEffect(pArmy);
                        }
                        else
                        {
                            FightBase pCaptain = CSCityStartSpawnHeroMgr.CreateOneHero(iHeroID, iHeroID, Enum_EntitySide.Enemy, true, vecPos, false, true);
                            CSArmy pArmy = CSArmyMgr.InitArmy(iHeroID, Enum_EntitySide.Enemy, pCaptain, false);

                            pCaptain.m_army = pArmy;
                            #region 设置副将
                            if (pArmy.m_captain == null)
                            {
                                CSArmyMgr.SetCaptain(pCaptain, pArmy);
                            }
                            #endregion
                            CSArmyMgr.AddArmyMember(pCaptain, pArmy);
                            pCaptain.m_StateHandler.m_bJoinGame = true;
                            pCaptain.m_StateHandler.m_bNeedArray = false;
                            pCaptain.m_bAddHp = false;
                            pCaptain.m_bNoSkillSoldier = false;
                            strPos = ms_lstBattleShowRefreshSoldier[uAmbushSpawnHero][i].GetValue("MovePos");
                            strPos2 = strPos.Split(',');
                            pCaptain.m_StateHandler.m_vecMovePos = new Vector3(float.Parse(strPos2[0]), float.Parse(strPos2[1]), float.Parse(strPos2[2]));

                            // Units per army minus the captain; e.g. SoldierNum 12, ArmyNum 3
                            // gives 12/3 - 1 = 3 extra soldiers.
                            int iLeft = iSoldierNum / iArmyNum - 1;
                            List<int> lstSoldierIds = new List<int>();
                            // With no soldier group set, every extra soldier uses the hero's own
                            // id.
                            if (pCaptain.m_CharData.m_sSoldierGroup.Equals(string.Empty))
                            {
                                for (int s = 0; s < iLeft; s++)
                                {
                                    lstSoldierIds.Add(iHeroID);
                                }
                            }
                            else
                            {
                                // The group text is "id,count" pairs joined by ';'. For example,
                                // "2001,3;2002,2" expands in order to [2001, 2001, 2001, 2002,
                                // 2002].
                                string[] strSoldierGroup = pCaptain.m_CharData.m_sSoldierGroup.Split(new char[] { ';' });
                                int iTemp = strSoldierGroup.Length;
                                for (int p = 0; p < iTemp; p++)
                                {
                                    string[] strGroup = strSoldierGroup[p].Split(',');
                                    for (int q = 0; q < int.Parse(strGroup[1]); q++)
                                    {
                                        lstSoldierIds.Add(int.Parse(strGroup[0]));
                                    }
                                }
                            }
                            // Soldiers take ids from lstSoldierIds in order, one per index from 0
                            // to iLeft-1.
                            for (int i1 = 0; i1 < iLeft; i1++)
                            {
                                // x and z are drawn within half the army radius of vecPos; y is
                                // unchanged. vecPos keeps the previous soldier's value, so each
                                // draw centres on the last soldier rather than the captain. With
                                // radius 4 the range is ±2.
                                vecPos.x = Random.Range(vecPos.x - iArmyRadius / 2f, vecPos.x + iArmyRadius / 2f);
                                vecPos.z = Random.Range(vecPos.z - iArmyRadius / 2f, vecPos.z + iArmyRadius / 2f);
                                // The last argument is 0 for soldiers that share the hero's id and
                                // the hero id for soldiers that come from the group list.
                                FightBase pHero = CSCityStartSpawnHeroMgr.CreateOneHero(lstSoldierIds[i1], iHeroID, Enum_EntitySide.Enemy, true, vecPos, false,
                                                                                        true, lstSoldierIds[i1] == iHeroID ? 0 : iHeroID);
                                pHero.m_army = pArmy;
                                CSArmyMgr.AddArmyMember(pHero, pArmy);
                                pHero.m_StateHandler.m_bJoinGame = true;
                                pHero.m_StateHandler.m_bNeedArray = false;
                                pHero.m_bAddHp = false;
                                pHero.m_bNoSkillSoldier = false;
                                strPos = ms_lstBattleShowRefreshSoldier[uAmbushSpawnHero][i].GetValue("MovePos");
                                strPos2 = strPos.Split(',');
                                Vector3 vecMovePos = new Vector3(float.Parse(strPos2[0]), float.Parse(strPos2[1]), float.Parse(strPos2[2]));
                                // Each soldier's move target is jittered by up to half the radius
                                // around a freshly parsed MovePos, so soldiers do not all head for
                                // one point.
                                vecMovePos.x = Random.Range(vecMovePos.x - iArmyRadius / 2f, vecMovePos.x + iArmyRadius / 2f);
                                vecMovePos.z = Random.Range(vecMovePos.z - iArmyRadius / 2f, vecMovePos.z + iArmyRadius / 2f);
                                pHero.m_StateHandler.m_vecMovePos = vecMovePos;
                            }
                            pArmy.m_bIsBeAttacked = true;
                            CSCityStartSpawnHeroMgr.ChangeHeroEffect(pArmy);
                        }
                    }
                }
            }
        }
    }
}
