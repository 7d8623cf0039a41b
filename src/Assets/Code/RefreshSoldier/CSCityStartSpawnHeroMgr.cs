/*
 * Spawns the heroes that a city scene starts with and sets up their looks and attack range.
 * SpawnHero reads the spawn ids for the current enemy hero index and looks up each id's hero,
 * position and side in CityStartSpawnHero_Client. For each one it calls CreateOneHero, which takes
 * a pooled instance, registers it with the map and leaves it facing its side's direction with
 * effects switched off. SpawnHero then adds the hero to an army, overrides its state flags and
 * calls ChangeHeroEffect, which turns the effects back on. The static uID counter is shared by
 * every CreateOneHero call and numbers each spawn.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Framework;
using Assets.Code.Army;
using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;
using Assets.Code.Skill;
using Assets.Code.UI.Instance;
using LostPolygon.SwiftShadows;

namespace Assets.Code.RefreshSoldier
{
    /// <summary>
    /// 城市刷新兵根据英雄属性
    /// </summary>
    class CSCityStartSpawnHeroMgr
    {
        /// <summary>
        /// Incremented before each assignment, so the first hero gets spawn id 1. The count covers
        /// every spawn in the process and is never reset here.
        /// </summary>
        private static int uID = 0;

        /* 将城市出生的英雄加入对应阵营的军队中，并处理特效 */
        public static void SpawnHero()
        {
            List<int> ids = SceneInit.GetInst().GetEnemyStartSpawnHerosIds(SceneBase.ms_uEnemyHeroIndex);

            int iLen = ids.Count;
            for (int i = 0; i < iLen; i++)
            {
                // The id list holds row keys of CityStartSpawnHero_Client. Each row gives the hero
                // config id, the position text and the side text.
                int iHeroID = int.Parse(ConfigData.GetValue("CityStartSpawnHero_Client", ids[i].ToString(), "SpawnHeroID"));
                string sHeroPos = ConfigData.GetValue("CityStartSpawnHero_Client", ids[i].ToString(), "SpawnHeroPos");

                // Strips the first and last characters of the position text, for example
                // "(1.5,0,-3)" becomes "1.5,0,-3". Split then needs at least three comma-separated
                // floats.
                sHeroPos = sHeroPos.Substring(1, sHeroPos.Length - 2);
                string[] vPos = sHeroPos.Split(',');
                // Only the exact text "Enemy" gives the enemy side; any other value, including an
                // empty cell, puts the hero on the player's side.
                Enum_EntitySide side = ConfigData.GetValue("CityStartSpawnHero_Client", ids[i].ToString(), "SpawnSide").Equals("Enemy") ? Enum_EntitySide.Enemy : Enum_EntitySide.Mine;
                // The same id is passed as both char and NPC id, with NPC data on and no surplus
                // reduction. uSpawnIndex keeps its default of -1, so ChangeHeroAttackRange leaves
                // the configured range unchanged.
                FightBase fight = CreateOneHero(iHeroID, iHeroID, side, true, new Vector3(float.Parse(vPos[0]), float.Parse(vPos[1]), float.Parse(vPos[2])), false, true);

                CSArmyMgr.AddAllHp(fight);

                CSArmy army = CSArmyMgr.InitArmy(iHeroID, side, fight);

                // The army link has to be set before the captain and member calls below receive
                // this fighter.
                fight.m_army = army;

                // A hero gets the captain role only if InitArmy returned an army that has no
                // captain yet.
                if (army.m_captain == null)
                {
                    CSArmyMgr.SetCaptain(fight, army);
                }

                CSArmyMgr.AddArmyMember(fight, army);

                // These flags run after CreateOneHero, so they override it: CreateOneHero sets
                // m_bNeedArray to true, and it ends up false here. City heroes stay in place and
                // join the game at once.
                fight.m_StateHandler.m_bJoinGame = true;

                fight.m_StateHandler.m_bCanNotMove = true;

                fight.m_StateHandler.m_bNeedArray = false;

                fight.m_bAddHp = false;

                fight.m_bSingleSoldier = true;

                fight.m_bNoSkillSoldier = false;

                army.m_bIsBeAttacked = true;

                // Turns the shadows, trails and smoke back on for every hero in this army.
                // CreateOneHero switched them off.
                ChangeHeroEffect(army);
            }

        }

        /// <summary>
        /// Takes an instance from the side's pool, loads Hero_Common and SkillShow_Client data into
        /// it and places it at vecPos. bReduceSurplusHero charges the spawn against the surplus
        /// count, using uGroupSoldierID when it is nonzero. A uSpawnIndex of 0 or more widens the
        /// attack range by slot. A nonzero uGroupSoldierID or bSkillSpawnSoldier keeps the id out
        /// of the battlefield id record.
        /// </summary>
        public static FightBase CreateOneHero(int uCharId, int uNPCId, Enum_EntitySide eEntitySide, bool bInArmy, Vector3 vecPos, bool bReduceSurplusHero, bool bUseNPCData, int uGroupSoldierID = 0, int uSpawnIndex = -1, bool bSkillSpawnSoldier = false)
        {
            ConfigRow charCfg = ConfigData.GetValue("Hero_Common", uCharId.ToString());
            ConfigRow skillCfg = ConfigData.GetValue("SkillShow_Client", uCharId.ToString());
            string prefabPath = charCfg.GetValue("PrefabPath");
            // The pool key is the prefab path's last segment, for example "Heros/Tank01" gives
            // "Tank01". A path without '/' is used whole, because LastIndexOf returns -1.
            string pre = prefabPath.Substring(prefabPath.LastIndexOf('/') + 1);

            Transform HeroTransform = null;
            if (eEntitySide == Enum_EntitySide.Mine)
            {
                HeroTransform = PoolHandler.GetInst().herosMinePool.Spawn(pre);
                
            }
            else
            {
                HeroTransform = PoolHandler.GetInst().herosEnemyPool.Spawn(pre);
            }

            // The script must be initialised before the object is activated and before FightBase
            // is read from it.
            PoolHandler.GetInst().InitScript(uCharId, eEntitySide, HeroTransform.gameObject);
            HeroTransform.gameObject.SetActive(true);
            FightBase HeroScript = HeroTransform.GetComponent<FightBase>();

            // Pooled instances can keep captain or center flags from an earlier use, so both are
            // reset here. SpawnHero may make the hero captain later.
            HeroScript.m_bCaptain = false;
            HeroScript.m_bCenter = false;

            HeroScript.m_bInArmy = bInArmy;

            HeroScript.SetCharData(charCfg, skillCfg, uNPCId, bUseNPCData, uGroupSoldierID != 0);

            // A hero with a death prefab has all its direct children switched on, in case a
            // previous death left them inactive.
            if (!HeroScript.m_CharData.m_sDiePrefab.Equals(string.Empty))
            {
                for (int i = 0; i < HeroTransform.transform.childCount; i++)
                {
                    HeroTransform.transform.GetChild(i).gameObject.SetActive(true);
                }
            }

            HeroScript.m_StateHandler.IsControl = true;
            HeroScript.m_StateHandler.Born();
            // Gives each spawn a unique increasing id from the static counter.
            uID++;
            HeroScript.m_uSpawnID = uID;
            CharacterInMap.AddHero(HeroScript);
            
            // Barracks rows (Kind "兵营"), skill-spawned soldiers and group soldiers are left out of
            // the per-side id record.
            if (charCfg.GetValue("Kind") != "兵营" && !bSkillSpawnSoldier && uGroupSoldierID == 0)
            {
                CharacterInMap.SetIds(eEntitySide, uCharId);  //记录当前战场中的兵种Id
            }

            // The player's side faces +x and the enemy faces -x. Any other side keeps the pooled
            // rotation.
            if (eEntitySide == Enum_EntitySide.Mine)
            {
                HeroTransform.transform.rotation = Quaternion.LookRotation(Vector3.right);
            }
            else if (eEntitySide == Enum_EntitySide.Enemy)
            {
                HeroTransform.transform.rotation = Quaternion.LookRotation(Vector3.left);
            }

            if (bReduceSurplusHero)
            {
                CSArmyMgr.ReduceSurplusHero(uGroupSoldierID == 0 ? uCharId : uGroupSoldierID, eEntitySide);
            }

            // The position is set after the rotation and surplus bookkeeping. Nothing before this
            // line depends on where the hero stands.
            HeroTransform.transform.position = vecPos;

            // Only the General subtype counts toward the scene's hero number for its side.
            if (HeroScript.m_CharData.m_enumSubType == Enum_EntitySubType.General)
            {
                SceneInit.GetInst()._sceneBase.AddHeroNum(eEntitySide, 1);
            }

            //出生时关闭阴影、拖尾和烟尘
            SwiftShadow[] heroShadows = HeroTransform.GetComponentsInChildren<SwiftShadow>(true);
            // Inactive children are included (true), so effects are hidden even if their objects
            // were already off. ChangeHeroEffect uses the same search to turn them back on.
            for (int i = 0; i < heroShadows.Length; i++)
            {
                heroShadows[i].gameObject.SetActive(false);
            }
            Trail[] heroTrails = HeroTransform.GetComponentsInChildren<Trail>(true);
            for (int i = 0; i < heroTrails.Length; i++)
            {
                heroTrails[i].gameObject.SetActive(false);
            }
            SmokePlume[] heroSmoke = HeroTransform.GetComponentsInChildren<SmokePlume>(true);
            for (int i = 0; i < heroSmoke.Length; i++)
            {
                heroSmoke[i].gameObject.SetActive(false);
            }

            // A new guide manager is created on every spawn, so pooled reuse doesn't keep the last
            // owner's guide state.
            HeroScript.m_pSkillBtttonGuideMgr = new CSSkillBtttonGuideMgr(HeroScript);

            // The state machine is reset to a standing, ready-to-attack start: no cooldown left
            // and the death animation not yet played.
            HeroScript.m_StateHandler.m_bNeedArray = true;
            HeroScript.m_StateHandler.m_fCurWaitCD = 0;
            HeroScript.m_StateHandler.m_eAttackState = eAttackState.Stand;
            HeroScript.m_StateHandler.m_bIsPlayAlreadyDieAni = false;

            // Runs last so it sees the range loaded by SetCharData.
            ChangeHeroAttackRange(HeroScript, uSpawnIndex);

            return HeroScript;
        }

        /*
         *	处理英雄特效
         */
        public static void ChangeHeroEffect(CSArmy army)
        {
            // On low-level phones trails stay off. Shadows and smoke are always turned back on.
            bool bOpen = true;

            if (CSPhoneLevel.f_ePhoneLevel == PhoneLevel.ePL_Low)
            {
                bOpen = false;
            }
            for (int i = 0; i < army.m_lstHero.Count; i++)
            {
                //阴影
                SwiftShadow[] curSwift = army.m_lstHero[i].GetComponentsInChildren<SwiftShadow>(true);
                for (int j = 0; j < curSwift.Length; j++)
                {
                    curSwift[j].gameObject.SetActive(true);
                }
                //拖尾
                Trail[] curTrails = army.m_lstHero[i].GetComponentsInChildren<Trail>(true);
                for (int j = 0; j < curTrails.Length; j++)
                {
                    curTrails[j].gameObject.SetActive(bOpen);
                }
                //烟尘
                SmokePlume[] curSmoke = army.m_lstHero[i].GetComponentsInChildren<SmokePlume>(true);

                for (int j = 0; j < curSmoke.Length; j++)
                {
                    curSmoke[j].gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Spreads ranged units by spawn slot. Each slot adds 4 to a base of 12, and a quarter of
        /// the configured range's excess over 12 is kept on top. Example: slot 1 with range 20
        /// gives 12 + 4 = 16, plus (20 - 12) / 4 = 2, so 18. Slot 0 with range 12 stays at 12.
        /// </summary>
        private static void ChangeHeroAttackRange(FightBase fight, int uSpawnIndex)
        {
            // A negative index, such as the default -1, leaves the range untouched.
            if (uSpawnIndex < 0)
            {
                return;
            }

            // Resume attack types keep their configured range.
            if (fight.m_CharData.m_enumAttackType == Enum_AttackType.Resume)
            {
                return;
            }

            float fTmp = 12 + (uSpawnIndex) * 4;

            fight.m_CharData.m_fAttackRangeValue = fTmp + (fight.m_CharData.m_fAttackRangeValue - 12) / 4.0f;

            // The array view range is copied from m_fAttackRange, which is a different member from
            // the value written just above.
            fight.m_CharData.m_fArrayViewRange = fight.m_CharData.m_fAttackRange;

        }
    }
}
