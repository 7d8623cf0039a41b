/*
 * Loads the skill, skill-display, skill-language and damage-formula config tables into a single
 * shared instance, created on the first GetInst call. HandleSkillSrc turns each Skill_Common row
 * into a SkillInfo. Rows go into per-skill, per-sub-skill dictionaries, while companion rows go
 * into lists keyed by "SkillID_SonSkillID". Along the way HandleCommon builds the SkillBaseInfo
 * records and display-name matches. Query methods resolve a hero's HeroInfo from own data, local
 * robot data or the scene's enemy list, redirect skill IDs through EquipSkillID, and collect
 * effect ID strings. GetTriggerInfoByID hands out per-side, per-skill copies of trigger templates
 * built by HandleTriggerSrc, and the damage-formula getters choose FTG or regular formula rows by
 * scene kind.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SkillDataManager
{
    private ConfigTable dicSkillSrc;                        //技能表格数据
    private ConfigTable dicSkillStateShow;                  //技能文字，特效表格数据
    /// <summary>
    /// Language table that HandleSkillBaseSrc scans for a row keyed by the skill ID, to fill the
    /// note and explanation texts.
    /// </summary>
    private ConfigTable dicSkillLanTable;
    private ConfigRow dicSoliderHurtCfg;                       //士兵攻击公式的配置
    private ConfigRow dicHeroNormalHurtCfg;                    //英雄普攻的配置
    private ConfigRow dicHeroHeavyHurtCfg;                     //英雄重击的配置
    private ConfigRow dicFTGSoliderHurtCfg;                       //FTG侧士兵攻击公式的配置
    private ConfigRow dicFTGHeroNormalHurtCfg;                    //FTG侧英雄普攻的配置
    private ConfigRow dicFTGHeroHeavyHurtCfg;                     //FTG侧英雄重击的配置
    /// <summary>
    /// Null until the first GetInst call, and set back to null by ClearCache so the next GetInst
    /// rebuilds everything.
    /// </summary>
    private static SkillDataManager inst;

    private Dictionary<int, Dictionary<int, SkillInfo>> dicSkill = new Dictionary<int, Dictionary<int, SkillInfo>>();         //技能数据结构：[技能编号][子技能编号]
    private Dictionary<int, SkillBaseInfo> dicSkillBase = new Dictionary<int, SkillBaseInfo>();                   //技能数据结构：[技能编号]
    /// <summary>
    /// Templates parsed from SkillPassiveTime_Client; GetTriggerInfoByID returns copies of these
    /// rather than the templates themselves.
    /// </summary>
    private Dictionary<int, TriggerInfo> dicTriggerInfo = new Dictionary<int, TriggerInfo>();                    //Trigger信息结构：[IDID];
    /// <summary>
    /// Cache for own-side copies: trigger ID, then skill ID, then that pair's own TriggerInfo,
    /// created on first request.
    /// </summary>
    private Dictionary<int, Dictionary<int,TriggerInfo>> dicTriggerInfoMine = new Dictionary<int, Dictionary<int,TriggerInfo>>();                    //Trigger信息结构：[IDID];
    private Dictionary<int, Dictionary<int,TriggerInfo>> dicTriggerInfoEnemy = new Dictionary<int, Dictionary<int,TriggerInfo>>();                    //Trigger信息结构：[IDID];
    /// <summary>
    /// A list per key because several companion rows can share the same SkillID and SonSkillID.
    /// </summary>
    private Dictionary<string, List<SkillInfo>> dicBuffSkillInfo = new Dictionary<string, List<SkillInfo>>();      //伴生技
    /// <summary>
    /// Maps a skill ID to the number after the comma in its DisplayName cell;
    /// UpdateEquipSkillIDByHero uses that number as the EquipSkillID key.
    /// </summary>
    private Dictionary<int,int> dicSkillMatch = new Dictionary<int, int>();
    public SkillDataManager()
    {
        // The formula rows are keyed "3", "4" and "5" for regular scenes and "19", "20" and "21"
        // for FTG scenes; GetSoliderHurt and GetHeroHurt pick between them.
        dicSkillSrc = ConfigData.GetValue("Skill_Common");
        dicSkillStateShow = ConfigData.GetValue("SkillStateShow_Client");
        dicSkillLanTable = ConfigData.GetValue("Lan_Skill_Common");
        //士兵伤害公式
        dicSoliderHurtCfg = ConfigData.GetValue("HeroMathSet_Common", "3");
        //英雄普攻伤害公式
        dicHeroNormalHurtCfg = ConfigData.GetValue("HeroMathSet_Common", "4");
        //英雄重击伤害公式
        dicHeroHeavyHurtCfg = ConfigData.GetValue("HeroMathSet_Common", "5");
        // FTG counterpart of row "3", the soldier formula.
        dicFTGSoliderHurtCfg = ConfigData.GetValue("HeroMathSet_Common", "19");
        //英雄普攻伤害公式
        dicFTGHeroNormalHurtCfg = ConfigData.GetValue("HeroMathSet_Common", "20");
        //英雄重击伤害公式
        dicFTGHeroHeavyHurtCfg = ConfigData.GetValue("HeroMathSet_Common", "21");
        // All parsing happens here, so once construction finishes every lookup works from memory;
        // HandleSkillSrc also fills dicSkillBase and dicSkillMatch through HandleCommon.
        HandleSkillSrc();
        HandleTriggerSrc();
    }

    public static SkillDataManager GetInst()
    {
        if (inst == null)
        {
            inst = new SkillDataManager();
        }
        return inst;
    }

    /// <summary>
    /// Only drops the shared reference, which makes the next GetInst re-read every table; callers
    /// still holding the old instance keep using its old data.
    /// </summary>
    public void ClearCache()
    {
        inst = null;
    }

    #region 技能信息数据结构的接口
    /// <summary>
    /// 根据技能ID获得该技能信息
    /// </summary>
    /// <param name="iSkillId"></param>
    /// <returns></returns>
    public Dictionary<int, SkillInfo> GetInstByID(int iSkillId)
    {
        // Returns the stored inner dictionary itself, keyed by SonSkillID, so any change a caller
        // makes to it changes the cache; an unknown skill ID gives null.
        if (dicSkill.ContainsKey(iSkillId))
        {
            return dicSkill[iSkillId];
        }
        return null;
    }

    /// <summary>
    /// Returns false for a null, dead or corpse character, or one with negative HP; a character at
    /// exactly 0 HP passes this guard. Otherwise it is true only when the hero has a main skill ID
    /// above 0 and that ID appears as a value, not a key, in EquipSkillID.
    /// </summary>
    public bool CheckEquipMainSkill(CharData charData)
    {
        if (charData == null || charData.m_enumState == Enum_CharState.Dead || charData.m_enumState == Enum_CharState.Corpse || charData.m_fCurHp < 0)
            return false;
        // Hero lookup order: own side uses HeroData.GetHeroInfo, an enemy in a robot level uses
        // local hero data, and any other enemy comes from the scene's enemy list.
        bool bIsRobotLevel = SceneInit.GetInst().BEnemyIsRobot();
        bool bMine = charData.m_enumSide == Enum_EntitySide.Mine ? true : false;
        int icharID = charData.m_iCharID;
        HeroInfo heroInfo = bMine ? HeroData.GetHeroInfo(icharID,false) : bIsRobotLevel ? HeroData.GetLocalHeroInfo(icharID, true) : SceneInit.GetInst().GetEnemyByID(icharID);
        int MainSkillID = heroInfo.iMainSkillID;
        if (MainSkillID > 0)
        {
            foreach (KeyValuePair<int, int> item in heroInfo.EquipSkillID)
            {
                if (item.Value == MainSkillID)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 根据技能ID和英雄ID获取其施放技能时使用到的所有特效ID
    /// </summary>
    /// <param name="iSkillID">技能ID</param>
    /// <param name="iHeroID">英雄ID</param>
    /// <param name="listSkillEffect">特效ID</param>
    private void SetSkillEffect(int iSkillID, int iHeroID, ref List<string> listSkillEffect)
    {
        // An unknown skill ID, including 0, adds nothing to the list.
        if (dicSkill.ContainsKey(iSkillID))
        {
            Dictionary<int, SkillInfo> dicSkillTemp = dicSkill[iSkillID];
            // Walks sub-skill IDs 1..Count, so sub-skill IDs must run without gaps: with
            // sub-skills 1, 2 and 4, Count is 3 and the lookup of 3 throws KeyNotFoundException.
            for (int i = 1; i <= dicSkillTemp.Count; i++)
            {
                SkillInfo info = dicSkillTemp[i];
                // Effect IDs are numbers turned into strings, and 0 or below means no effect;
                // duplicates are not filtered, so a shared effect can appear several times.
                if (info.BeAttackEffect1 > 0)
                {
                    listSkillEffect.Add(info.BeAttackEffect1.ToString());
                }
                if (info.BeAttackEffect2 > 0)
                {
                    listSkillEffect.Add(info.BeAttackEffect2.ToString());
                }
                if (info.BeAttackEffectShort > 0)
                {
                    listSkillEffect.Add(info.BeAttackEffectShort.ToString());
                }
                // For Bullet sub-skills, Param holds an effect name that is added as it stands.
                if (info.SkillType == SkillEnum.SkillType.Bullet && info.Param.Length > 0)
                {
                   listSkillEffect.Add(info.Param);
                }
                if (info.Effect11 > 0)
                {
                    listSkillEffect.Add(info.Effect11.ToString());
                }
                if (info.ActionEffect > 0)
                {
                    listSkillEffect.Add(info.ActionEffect.ToString());
                }
                
                //取得各技能的伴生技能ID
                List<SkillInfo> listBuffSkillInfo = GetBuffSkill(info.KeyName);
                // Companion rows never enter dicSkill. They are reached only through a main
                // sub-skill that has the same "SkillID_SonSkillID" key.
                if (listBuffSkillInfo != null)
                {
                    for (int j = 0; j < listBuffSkillInfo.Count; j++ )
                    {
                        if (listBuffSkillInfo[j].BeAttackEffect1 > 0)
                        {
                            listSkillEffect.Add(listBuffSkillInfo[j].BeAttackEffect1.ToString());
                        }

                        if (listBuffSkillInfo[j].BeAttackEffect2 > 0)
                        {
                            listSkillEffect.Add(listBuffSkillInfo[j].BeAttackEffect2.ToString());
                        }

                        if (listBuffSkillInfo[j].BeAttackEffectShort > 0)
                        {
                            listSkillEffect.Add(listBuffSkillInfo[j].BeAttackEffectShort.ToString());
                        }
                        // A companion bullet's Param is added only when its Hurt is NormalHurt or
                        // still unset (0).
                        if (listBuffSkillInfo[j].SkillType == SkillEnum.SkillType.Bullet)
                        {
                            if (listBuffSkillInfo[j].Hurt == SkillEnum.Hurt.NormalHurt || listBuffSkillInfo[j].Hurt == 0)
                            {
                                if (listBuffSkillInfo[j].Param.Length > 0)
                                    listSkillEffect.Add(listBuffSkillInfo[j].Param);
                            }
                        }
                        if (listBuffSkillInfo[j] != null && listBuffSkillInfo[j].Effect11 > 0)
                        {
                            listSkillEffect.Add(listBuffSkillInfo[j].Effect11.ToString());
                        }
                        if (listBuffSkillInfo[j] != null && listBuffSkillInfo[j].ActionEffect > 0)
                        {
                            listSkillEffect.Add(listBuffSkillInfo[j].ActionEffect.ToString());
                        }
                        // A companion ChangeProperty row of type AddAttack also carries an effect
                        // name in Param.
                        if (listBuffSkillInfo[j].SkillType == SkillEnum.SkillType.ChangeProperty && listBuffSkillInfo[j].PropertyName == SkillEnum.ChangeProperty.AddAttack && listBuffSkillInfo[j].Param.Length > 0)
                        {
                            listSkillEffect.Add(listBuffSkillInfo[j].Param);
                        }                        
                    }
                }
            }
        }
    }

    /// <summary>
    /// Collects the bullet name of each sub-skill of the given skill, with the same 1..Count
    /// sub-skill rule as SetSkillEffect; companion rows are not visited.
    /// </summary>
    private void SetSkillBulletEffect(int iSkillID, int iHeroID, ref List<string> listSkillEffect)
    {
        if (dicSkill.ContainsKey(iSkillID))
        {
            Dictionary<int, SkillInfo> dicSkillTemp = dicSkill[iSkillID];
            for (int i = 1; i <= dicSkillTemp.Count; i++)
            {
                SkillInfo info = dicSkillTemp[i];
                // HandleSkillSrc stores string.Empty when the SkillBulletName cell is blank, so
                // those sub-skills add nothing here.
                if (info.m_sSkillBulletName != string.Empty)
                    listSkillEffect.Add(info.m_sSkillBulletName.ToString());
                                
            }
        }
    }

    /// <summary>
    /// Gathers effects for the main skill first, then for each of the first four entries of
    /// SkillIds; SkillIds must therefore hold at least four entries.
    /// </summary>
    public List<string> GetEffectIDByHeroID(int iCharID, bool bMine, List<int> HeroId, bool bFirst)
    {
        List<string> listSkillEffectID = new List<string>();
        bool bIsRobotLevel = SceneInit.GetInst().BEnemyIsRobot();
        // For own heroes, the second argument to GetHeroInfo is true during battle show or while a
        // hero change is in progress.
        HeroInfo info = bMine ? HeroData.GetHeroInfo(iCharID, SceneBase.m_bBattleShow || SceneBase.ms_bChangeHero) : bIsRobotLevel ? HeroData.GetLocalHeroInfo(iCharID, true) : SceneInit.GetInst().GetEnemyByID(iCharID);
        //取主技能特效
            SetSkillEffect(info.iMainSkillID, iCharID, ref listSkillEffectID);

        //取1-4被动技能ID
        for (int i = 0; i < 4; i++)
        {
            // Slots at 0 or below are skipped; a skill that is both the main skill and in a slot
            // is collected twice.
            if (info.SkillIds[i] > 0)
            {
                SetSkillEffect(info.SkillIds[i], iCharID, ref listSkillEffectID);
            }
        } 

        return listSkillEffectID;
    }

    /// <summary>
    /// Only the main skill's sub-skills are read here. A hero that cannot be resolved yields an
    /// empty list, and own heroes are always looked up with true as the second argument.
    /// </summary>
    public List<string> GetInvokeSkillEffect(int uCharID,bool bMine)
    {
        List<string> Effects = new List<string>();
        bool bIsRobotLevel = SceneInit.GetInst().BEnemyIsRobot();
        HeroInfo heroInfo = bMine ? HeroData.GetHeroInfo(uCharID,true) : bIsRobotLevel ? HeroData.GetLocalHeroInfo(uCharID, true) : SceneInit.GetInst().GetEnemyByID(uCharID);
        if (heroInfo != null)
        {
            int MainSkillID = heroInfo.iMainSkillID;
            if (dicSkill.ContainsKey(MainSkillID))
            {
                Dictionary<int, SkillInfo> dicSkillTemp = dicSkill[MainSkillID];
                for (int i = 1; i <= dicSkillTemp.Count; i++)
                {
                    SkillInfo info = dicSkillTemp[i];
                    if (info.m_sInvokeEffect != string.Empty)
                        Effects.Add(info.m_sInvokeEffect.ToString());
                }
            }
        }
        return Effects;
    }

    /// <summary>
    /// Same hero resolution and skill order as GetEffectIDByHeroID, but it collects bullet names,
    /// and an unresolved hero gives an empty list.
    /// </summary>
    public List<string> GetBulletEffectIDByHeroID(int iCharID, bool bMine, List<int> HeroId, bool bFirst)
    {
        List<string> listSkillEffectID = new List<string>();
        bool bIsRobotLevel = SceneInit.GetInst().BEnemyIsRobot();
        HeroInfo info = bMine ? HeroData.GetHeroInfo(iCharID, SceneBase.m_bBattleShow || SceneBase.ms_bChangeHero) : bIsRobotLevel ? HeroData.GetLocalHeroInfo(iCharID, true) : SceneInit.GetInst().GetEnemyByID(iCharID);
        if (info != null)
        {
            //取主技能特效
            SetSkillBulletEffect(info.iMainSkillID, iCharID, ref listSkillEffectID);

            //取1-4被动技能ID
            for (int i = 0; i < 4; i++)
            {
                if (info.SkillIds[i] > 0)
                {
                    SetSkillBulletEffect(info.SkillIds[i], iCharID, ref listSkillEffectID);
                }
            }
        }
        return listSkillEffectID;
    }

    #endregion

    #region 技能基本数据结构接口
    /// <summary>
    /// EquipSkillID redirects the requested ID before the lookup. For example, with EquipSkillID
    /// {101: 205}, asking for 101 returns the base info of 205. An ID with no base info returns
    /// null.
    /// </summary>
    public SkillBaseInfo GetSkillBaseInfoBySkillID(int iSkillID,HeroInfo heroInfo = null)
    {
        if (heroInfo != null && heroInfo.EquipSkillID.ContainsKey(iSkillID))
        {
            iSkillID = heroInfo.EquipSkillID[iSkillID];
        }
        if (dicSkillBase.ContainsKey(iSkillID))
        {
            return dicSkillBase[iSkillID];
        }
        return null;
    }
    /// <summary>
    /// Unlike the other lookups, the dead, corpse or null-character path reads dicSkillBase with
    /// the indexer and no redirect, so an unknown ID throws KeyNotFoundException instead of
    /// returning null.
    /// </summary>
    public SkillBaseInfo GetSkillBaseInfoBySkillID(int iSkillID, CharData charData)
    {
        if (charData == null || charData.m_enumState == Enum_CharState.Dead || charData.m_enumState == Enum_CharState.Corpse || charData.m_fCurHp < 0)
            return dicSkillBase[iSkillID];
        bool bIsRobotLevel = SceneInit.GetInst().BEnemyIsRobot();
        bool bMine = charData.m_enumSide == Enum_EntitySide.Mine ? true : false;
        // Same side and robot-level resolution as CheckEquipMainSkill.
        HeroInfo heroInfo = bMine ? HeroData.GetHeroInfo(charData.m_iCharID, false) : bIsRobotLevel ? HeroData.GetLocalHeroInfo(charData.m_iCharID, true) : SceneInit.GetInst().GetEnemyByID(charData.m_iCharID);
        if (heroInfo.EquipSkillID.ContainsKey(iSkillID))
        {
            iSkillID = heroInfo.EquipSkillID[iSkillID];
        }
        if (dicSkillBase.ContainsKey(iSkillID))
        {
            return dicSkillBase[iSkillID];
        }
        return null;
    }
    public SkillBaseInfo GetSkillBaseInfoByCharData(CharData charData)
    {
        if (charData == null || charData.m_enumState == Enum_CharState.Dead || charData.m_enumState == Enum_CharState.Corpse || charData.m_fCurHp < 0)
            return null;
        // When the battle-show condition on the own-hero branch fails, an own hero falls through
        // to the robot or enemy lookup below, just as an enemy would.
        bool bIsRobotLevel = SceneInit.GetInst().BEnemyIsRobot();
        bool bMine = charData.m_enumSide == Enum_EntitySide.Mine ? true : false;
        // Own heroes use the own-hero lookup outside battle show or while ms_bChangeHero is set.
        HeroInfo heroInfo = bMine && (SceneBase.m_bBattleShow == false || SceneBase.ms_bChangeHero) ? HeroData.GetHeroInfo(charData.m_iCharID, true) : bIsRobotLevel ? HeroData.GetLocalHeroInfo(charData.m_iCharID, true) : SceneInit.GetInst().GetEnemyByID(charData.m_iCharID);
        return GetSkillBaseInfoByHero(heroInfo);
    }

    /// <summary>
    /// Resolves the hero's main skill, redirected through EquipSkillID. Returns null when there is
    /// no hero, when the main skill ID is 0 or below, or when no base info exists for the resolved
    /// ID.
    /// </summary>
    public SkillBaseInfo GetSkillBaseInfoByHero(HeroInfo heroInfo)
    {
        if (heroInfo == null)
        {
            return null;
        }

        int MainSkillID = heroInfo.iMainSkillID;
        if (MainSkillID > 0)
        {
            if (heroInfo.EquipSkillID.ContainsKey(MainSkillID))
            {
                MainSkillID = heroInfo.EquipSkillID[MainSkillID];
            }
            if (dicSkillBase.ContainsKey(MainSkillID))
            {
                return dicSkillBase[MainSkillID];
            }
        }
        return null;
    }

    #endregion

    #region  触发时机信息数据结构查询
    /// <summary>
    /// An unknown template ID returns null. Otherwise each distinct trigger, skill and side
    /// combination gets one entry, built on first request and returned again on later calls.
    /// </summary>
    public TriggerInfo GetTriggerInfoByID(int id, int iSkillId, bool bMine = true)
    {
        if (dicTriggerInfo.ContainsKey(id))
        {
            Dictionary<int, Dictionary<int, TriggerInfo>> dic = bMine ? dicTriggerInfoMine : dicTriggerInfoEnemy;
            if (!dic.ContainsKey(id))
            {
                dic.Add(id, new Dictionary<int, TriggerInfo>());
            }

            if (!dic[id].ContainsKey(iSkillId))
            {
                // For example, trigger 7 asked for by skill 101 on both sides produces two
                // separate entries, each starting from the template's values, including
                // uTriggerCount.
                TriggerInfo tiTemp = new TriggerInfo();
                tiTemp.id = dicTriggerInfo[id].id;
                tiTemp.eTrigger = dicTriggerInfo[id].eTrigger;
                tiTemp.iParam = dicTriggerInfo[id].iParam;
                tiTemp.uTriggerCount = dicTriggerInfo[id].uTriggerCount;
                tiTemp.uTriggerAllCount = dicTriggerInfo[id].uTriggerAllCount;
                tiTemp.uTriggerProbability = dicTriggerInfo[id].uTriggerProbability;
                tiTemp.m_ArmyType = dicTriggerInfo[id].m_ArmyType;
                dic[id].Add(iSkillId, tiTemp);
            }
            return dic[id][iSkillId];
        }
        return null;
    }


    #endregion

    #region 技能数据表处理
    void HandleTriggerSrc()
    {
        // Rows with blank keys are skipped; every other key must parse as an int, and TriggerName
        // must exactly match a SkillEnum.Trigger name or Enum.Parse throws.
        ConfigTable dicTriggerTable = ConfigData.GetValue("SkillPassiveTime_Client");
        foreach (KeyValuePair<string, ConfigRow> item in dicTriggerTable.m_Data)
        {
            ConfigRow Value = item.Value;
            if (item.Key.Trim().Length == 0)
            {
                continue;
            }
            TriggerInfo tiTemp = new TriggerInfo();
            tiTemp.id = int.Parse(item.Key);
            tiTemp.eTrigger = (SkillEnum.Trigger)Enum.Parse(typeof(SkillEnum.Trigger), Value.GetValue("TriggerName"));
            // A blank Param becomes 0, but TriggerCount and TriggerProbability have no blank
            // default and must hold integers.
            tiTemp.iParam = Value.GetValue("Param").Length>0? int.Parse(Value.GetValue("Param")):0;
            // The table's TriggerCount goes into uTriggerAllCount, while uTriggerCount and
            // m_ArmyType keep their default values in the template.
            tiTemp.uTriggerAllCount = int.Parse(Value.GetValue("TriggerCount"));
            tiTemp.uTriggerProbability = int.Parse(Value.GetValue("TriggerProbability"));
            dicTriggerInfo.Add(tiTemp.id, tiTemp);
        }
    }

    void HandleTimeAndUnit(string sTimeAndUnit, SkillInfo info)
    {
        // The cell is a JSON object, and any missing key leaves its field unchanged. For example,
        // {"long":"3","unit":0.5,"max":10} gives m_Long "3", Unit 0.5 and MaxLong 10.
        Hashtable TimeList = (MiniJSON.jsonDecode(sTimeAndUnit) as Hashtable);
        if (TimeList.ContainsKey("long"))
        {
            // The "long" value is kept as text; the other values are parsed as numbers from their
            // ToString form.
            info.m_Long = (TimeList["long"].ToString());
        }
        if (TimeList.ContainsKey("unit"))
        {
            info.Unit = float.Parse(TimeList["unit"].ToString());
        }

        if (TimeList.ContainsKey("max"))
        {
            info.MaxLong = float.Parse(TimeList["max"].ToString());
        }
        if (TimeList.ContainsKey("mainID"))
        {
            info.iMainID = int.Parse(TimeList["mainID"].ToString());
        }
        if (TimeList.ContainsKey("sonID"))
        {
            info.iSonID = int.Parse(TimeList["sonID"].ToString());
        }
    }

    /// <summary>
    /// Reads info.CatchType to decide how to split the fields, so callers must set CatchType first,
    /// as HandleSkillSrc and HandleRebound do. Text without ';' becomes EffectScop as it stands and
    /// leaves the numeric range fields untouched.
    /// </summary>
    void HandleCatchScope(string sCatchScope, SkillInfo info)
    {
        if (sCatchScope.IndexOf(",") > -1)
        {
            // Only the text after the first comma is checked. For example, "5;3;X,0" becomes
            // "5;3;X" with AimCanNone set to true, and any value other than "0" leaves AimCanNone
            // unchanged.
            string[] sAimCanNone = sCatchScope.Split(new string[] { "," }, StringSplitOptions.None);
            sCatchScope = sAimCanNone[0];
            if (sAimCanNone[1].Equals("0"))
            {
                info.AimCanNone = true;
            }
        }
        if (sCatchScope.IndexOf(";") > -1)
        {
            string[] CatchScope = sCatchScope.Split(';');
            if (info.CatchType == SkillEnum.CatchType.Randoms)
            {
                // Randoms: the first field is an AIM name, and a second AIM is read only when
                // there are exactly three fields.
                info.Param1 = (SkillEnum.AIM)Enum.Parse(typeof(SkillEnum.AIM), CatchScope[0]);
                if (CatchScope.Length == 3)
                {
                    info.Param2 = (SkillEnum.AIM)Enum.Parse(typeof(SkillEnum.AIM), CatchScope[1]);
                }
                // EffectScop is always the last field, so "A;B" sets Param1 from A and EffectScop
                // to B and leaves Param2 unchanged.
                info.EffectScop = CatchScope[CatchScope.Length - 1];
            }
            else if (info.CatchType == SkillEnum.CatchType.HPLess && CatchScope.Length == 2)
            {
                // HPLess with a field count other than 2 does not stop here; it falls through to
                // the final branch, which reads the first field as Angle.
                info.CatchCondition = CatchScope[0];
                info.EffectScop = CatchScope[1];
            }
            else if(info.CatchType == SkillEnum.CatchType.矩形)
            {
                // For CatchType.矩形, the distance is parsed as an int while length and width are
                // floats, so at least three fields are required.
                info.Distance = int.Parse(CatchScope[0]);
                info.Length = float.Parse(CatchScope[1]);
                info.Width = float.Parse(CatchScope[2]);
                if (CatchScope.Length == 4)
                {
                    info.EffectScop = CatchScope[3];
                }
                else
                {
                    // Without a fourth field, the whole comma-stripped string becomes EffectScop,
                    // not just the last field.
                    info.EffectScop = sCatchScope;
                }
            }
            else if (info.CatchType == SkillEnum.CatchType.扇面 || info.CatchType == SkillEnum.CatchType.None || info.CatchType == SkillEnum.CatchType.Furthest)
            {
                //扇形：【自身为中心的半径】;【中间空出的半径】;【夹角或弧度】;【方位说明】
                info.MaxRadius = int.Parse(CatchScope[0]);
                // For example, "8;2;90;X" gives MaxRadius 8, MinRadius 2, Angle 90 and EffectScop
                // "X"; all three numbers must be integers.
                info.MinRadius = int.Parse(CatchScope[1]);
                info.Angle = int.Parse(CatchScope[2]);
                if (CatchScope.Length == 4)
                {
                    info.EffectScop = CatchScope[3];
                }
                else
                {
                    info.EffectScop = sCatchScope;
                }
            }
            else
            {
                // Distance and CatchType.圆形 read the first field as Distance, and every other type
                // reaches here reads it as Angle; the second field is always MaxRadius.
                if (info.CatchType == SkillEnum.CatchType.Distance ||info.CatchType == SkillEnum.CatchType.圆形)
                {
                    info.Distance = int.Parse(CatchScope[0]);
                }
                else
                {
                    info.Angle = int.Parse(CatchScope[0]);
                }
                info.MaxRadius = int.Parse(CatchScope[1]);

                if (CatchScope.Length == 3)
                {
                    info.EffectScop = CatchScope[2];
                }
                else
                {
                    info.EffectScop = sCatchScope;
                }
            }
        }
        else
        {
            info.EffectScop = sCatchScope;
        }
    }

    /// <summary>
    /// The HurtType cell is parsed into whichever enum field matches info.SkillType, so SkillType
    /// must already be set. Listed types throw on an empty or unknown name, and unlisted skill
    /// types ignore the cell.
    /// </summary>
    void HandleSkillType(SkillInfo info, string sHurtType)
    {
        if (info.SkillType == SkillEnum.SkillType.Buff)
        {
            info.BuffName = (SkillEnum.Buff)Enum.Parse(typeof(SkillEnum.Buff), sHurtType);
        }
        else if (info.SkillType == SkillEnum.SkillType.Debuff)
        {
            info.DebuffName = (SkillEnum.Debuff)Enum.Parse(typeof(SkillEnum.Debuff), sHurtType);
        }
        else if (info.SkillType == SkillEnum.SkillType.Special)
        {
            info.SpecialName = (SkillEnum.Special)Enum.Parse(typeof(SkillEnum.Special), sHurtType);
        }
        else if (info.SkillType == SkillEnum.SkillType.Scene)
        {
            info.SceneName = (SkillEnum.Scene)Enum.Parse(typeof(SkillEnum.Scene), sHurtType);
        }
        else if (info.SkillType == SkillEnum.SkillType.ChangeProperty)
        {
            info.PropertyName = (SkillEnum.ChangeProperty)Enum.Parse(typeof(SkillEnum.ChangeProperty), sHurtType);
        }
        else if (info.SkillType == SkillEnum.SkillType.Hurt || info.SkillType == SkillEnum.SkillType.Bullet || info.SkillType == SkillEnum.SkillType.DeliverHurt)
        {
            info.Hurt = (SkillEnum.Hurt)Enum.Parse(typeof(SkillEnum.Hurt), sHurtType);
        }
        else if (info.SkillType == SkillEnum.SkillType.CreateSoldier)
        {
            info.CreateSoldier = (SkillEnum.CreateSoldier)Enum.Parse(typeof(SkillEnum.CreateSoldier), sHurtType);
        }
    }

    void HandleRebound(SkillInfo info)
    {
        //返回值
        Hashtable ret = (MiniJSON.jsonDecode(info.Param) as Hashtable);
        // Builds a separate SkillInfo that carries only the rebound's own target selection; Param
        // must hold a JSON object.
        info.infoForRebound = new SkillInfo();
        if (ret.ContainsKey("Camp_AimType"))
        {
            string sCampAimType = ret["Camp_AimType"].ToString();
            // "side_AIM" format: the part before the underscore becomes EffectSide, and the part
            // after must be an AIM name.
            string[] CampAimType = sCampAimType.Split(new string[1] { "_" }, StringSplitOptions.None);
            info.infoForRebound.EffectSide = CampAimType[0];
            info.infoForRebound.AimType = (SkillEnum.AIM)System.Enum.Parse(typeof(SkillEnum.AIM), CampAimType[1]);
        }
        if (ret.ContainsKey("CatchType"))
        {
            string sCatchType = ret["CatchType"].ToString();
            info.infoForRebound.CatchType = (SkillEnum.CatchType)System.Enum.Parse(typeof(SkillEnum.CatchType), sCatchType);
        }
        // Handled after CatchType because HandleCatchScope reads the nested info's CatchType to
        // pick its field layout.
        if (ret.ContainsKey("CatchScope"))
        {
            string sCatchScope = ret["CatchScope"].ToString();
            HandleCatchScope(sCatchScope, info.infoForRebound);

        }
    }

    /// <summary>
    /// Runs for every non-blank row, companion rows included, and expects info.SkillId to be set
    /// already. The SkillInfo id comes from the row key, not from SkillID.
    /// </summary>
    void HandleCommon(SkillInfo info, ConfigRow row,string key)
    {
        //编号相关
        info.id = int.Parse(key);

        info.Param = row.GetValue("Param");      //参数

        //技能表现
        string sDisplayName = row.GetValue("DisplayName");
        // Only rows with a DisplayName create a SkillBaseInfo, and dicSkillBase.Add throws if a
        // SkillID already has one, so at most one row per SkillID may carry a DisplayName.
        if (sDisplayName.Length > 0)
        {
            if (sDisplayName.IndexOf(",") > - 1) {
                string[] displayNames = sDisplayName.Split(new string[] { "," }, StringSplitOptions.None);
                HandleSkillBaseSrc(row, displayNames[0]);
                // For example, "Name,205" on skill 101 stores dicSkillMatch[101] = 205; an item
                // whose iExcEffect is 101 then makes EquipSkillID[205] = 101, so lookups for 205
                // return skill 101's base info.
                dicSkillMatch.Add(info.SkillId, int.Parse(displayNames[1]));

            }else{
                HandleSkillBaseSrc(row);
            }
        }



        // A blank GoodOrNot cell becomes 0.
        info.GoodOrNot = int.Parse(row.GetValue("GoodOrNot").Length > 0 ? row.GetValue("GoodOrNot") : "0");

        //技能类型
        info.SkillType = (SkillEnum.SkillType)Enum.Parse(typeof(SkillEnum.SkillType), row.GetValue("SkillType"));

        //特效
        if (row.GetValue("BeAttackEffect").Length > 0 && row.GetValue("BeAttackEffect").IndexOf(",") > 0)
        {
            // For example, "12,34,56" gives BeAttackEffect1 12, BeAttackEffect2 34 and
            // BeAttackEffectShort 56; empty parts become 0, and a cell without a comma is read
            // whole into BeAttackEffect1.
            string[] sBeAttackEffect = row.GetValue("BeAttackEffect").Split(new string[] { "," }, StringSplitOptions.None);
            info.BeAttackEffect1 = int.Parse(sBeAttackEffect[0].Length > 0 ? sBeAttackEffect[0] : "0");
            info.BeAttackEffect2 = int.Parse(sBeAttackEffect[1].Length > 0 ? sBeAttackEffect[1] : "0");
            if (sBeAttackEffect.Length >= 3)
            {
                info.BeAttackEffectShort = int.Parse(sBeAttackEffect[2].Length > 0 ? sBeAttackEffect[2] : "0");

            }

        }
        else
        {
            info.BeAttackEffect1 = int.Parse(row.GetValue("BeAttackEffect").Length > 0 ? row.GetValue("BeAttackEffect") : "0");
        }
        // Only an exact "1" turns this flag on, and any other text leaves it false.
        info.m_bIsRemoveBeAttackEffect = row.GetValue("IsRemoveBeAttackEffect").Equals("1");
        info.CastRate = float.Parse(row.GetValue("CastRate").Length > 0 ? row.GetValue("CastRate") : "0");       //出手机率
        // TimeAndUnit is parsed only when the cell holds text.
        if (row.GetValue("TimeAndUnit").Length != 0)
        {
            HandleTimeAndUnit(row.GetValue("TimeAndUnit"), info);
        }

        if (row.GetValue("CalcType").Length>0)
        {
            // Format "calc,save": both parts must be SkillEnum.CalcType names, and a cell with no
            // comma throws on the second part.
            string[] sCalcType = row.GetValue("CalcType").Split(new string[] { "," }, StringSplitOptions.None);
            info.CalcType = (SkillEnum.CalcType)System.Enum.Parse(typeof(SkillEnum.CalcType), sCalcType[0]);
            info.SaveType = (SkillEnum.CalcType)System.Enum.Parse(typeof(SkillEnum.CalcType), sCalcType[1]);
        }


        //1对1特效
        string[] effect211 = row.GetValue("EffectID").Split(',');
        // "a,b" gives Effect11 a and ActionEffect b. Splitting an empty cell yields one empty
        // element, so a blank EffectID reaches the else branch and becomes 0.
        if (effect211.Length > 1)
        {
            info.Effect11 = int.Parse(effect211[0]);
            info.ActionEffect = int.Parse(effect211[1]);
        }
        else
        {
            info.Effect11 = row.GetValue("EffectID").Length > 0 ? int.Parse(row.GetValue("EffectID")) : 0;       //单次效果（仅做演示）
        }
        
        //特效时间
        info.fEffectTime = row.GetValue("EffectTime").Length > 0 ? float.Parse(row.GetValue("EffectTime")) : 0;
        
        //技能动作ID
        if (row.GetValue("ActionID").Length > 0)
            info.ActionID = int.Parse(row.GetValue("ActionID"));        

        //伤害类型设定
        HandleSkillType(info, row.GetValue("HurtType"));

        //反弹型技能,特殊处理(ReboundHurt为旧的类型，兼容旧的数据表)
        if (info.PropertyName == SkillEnum.ChangeProperty.Rebound || info.PropertyName == SkillEnum.ChangeProperty.ReboundHurt)
        {
            // Rebound settings are parsed only when Param holds text, since HandleRebound decodes
            // Param as JSON.
            if (info.Param.Length > 0)
                HandleRebound(info);
        }

        // "expr|max" splits into the expression and its maximum, and anything after a second '|'
        // is ignored.
        if (row.GetValue("EffectExpress").Length > 0 && row.GetValue("EffectExpress").IndexOf("|") > -1)
        {
            string[] effectExp = row.GetValue("EffectExpress").Split('|');
            info.m_EffectExpress = effectExp[0];
            info.MaxEffectExp = effectExp[1];
        }
        else
        {
            info.m_EffectExpress = row.GetValue("EffectExpress");
        }
        //特效类型
        if (row.GetValue("BuffEffectType").Length > 0)
        {
            info.m_eBuffEffectType = (SkillEnum.EBuffEffectType)System.Enum.Parse(typeof(SkillEnum.EBuffEffectType), row.GetValue("BuffEffectType"));
        }
        if (row.GetValue("EnemyHeroRelation").Length>0)
        {
            info.m_iEnemyHeroRelation = int.Parse(row.GetValue("EnemyHeroRelation"));            
        }

        // A comma-separated list of integers, each one appended to m_lstEffectPoint.
        if (row.GetValue("EffectPoint").Length > 0)
        {
            string[] sEffectPoint = row.GetValue("EffectPoint").Split(',');
            for (int i = 0; i < sEffectPoint.Length;i++ )
				info.m_lstEffectPoint.Add(int.Parse(sEffectPoint[i]));
        }
    }

    
    /// <summary>
    /// 处理技能数据表
    /// </summary>
    void HandleSkillSrc()
    {

        // For each row: create the SkillInfo, run the common fields, and work out its key and
        // camp. Then either file the row as a companion and stop, or parse the remaining fields
        // and store it under SkillID and SonSkillID.
        foreach (KeyValuePair<string, ConfigRow> item in dicSkillSrc.m_Data)
        {
            // Rows with blank keys are skipped entirely.
            if (item.Key.Trim().Length == 0)
            {
                continue;
            }
            ConfigRow row = item.Value;

            // SkillID and SonSkillID have no blank default and must both be integers.
            int iSkillID = int.Parse(row.GetValue("SkillID"));
            int iSonID = int.Parse(row.GetValue("SonSkillID"));
            SkillInfo info = new SkillInfo();
            info.SkillId = iSkillID;
            info.SonSkillID = iSonID;
            // Runs after SkillId is set because HandleCommon stores SkillId in dicSkillMatch.
            HandleCommon(info, row, item.Key);
            // For example, SkillID 101 with SonSkillID 2 gives the key "101_2", the same format
            // GetBuffSkill is queried with.
            string keyName = string.Format("{0}_{1}", iSkillID, iSonID);
            info.KeyName = keyName;

            

            //阵营类型设定
            if (row.GetValue("Camp_AimType").Length > 0)
            {
                // For example, "X_Y" gives EffectSide "X" and requires Y to be an AIM name.
                string[] sCampAimType = row.GetValue("Camp_AimType").Split(new string[1] { "_" }, StringSplitOptions.None);
                info.EffectSide = sCampAimType[0];
                info.AimType = (SkillEnum.AIM)System.Enum.Parse(typeof(SkillEnum.AIM), sCampAimType[1]);
            }

            //目标类型
            else
            {
                info.AimType = SkillEnum.AIM.None;
            }

            // A row with empty CatchType, CatchScope and DisplayName is a companion. It goes only
            // into dicBuffSkillInfo, skips the remaining parsing below, and never enters dicSkill.
            if (row.GetValue("CatchType").Equals(string.Empty) && row.GetValue("CatchScope").Equals(string.Empty) && row.GetValue("DisplayName").Length == 0)
            {
                //伴生技，不去检测

                if (!dicBuffSkillInfo.ContainsKey(keyName))
                {
                    dicBuffSkillInfo.Add(keyName, new List<SkillInfo>());
                }
                dicBuffSkillInfo[keyName].Add(info);
                continue;
            }

            // Blank cells in this group fall back to 0, or to "0" for the hint ID.
            info.m_IsArmyAll = row.GetValue("IsArmyAll").Length > 0 ? int.Parse(row.GetValue("IsArmyAll")) : 0;
            info.m_iDelayTime = row.GetValue("DelayTime").Length > 0 ? float.Parse(row.GetValue("DelayTime")) : 0;
            info.m_sSkillHintMsgId = row.GetValue("SkillHintMsgId").Length > 0 ? row.GetValue("SkillHintMsgId") : "0";          //技能说明，这个用来表示发动技能时 头部对话条文字内容

            //技能特效子弹
            info.m_sSkillBulletName = row.GetValue("SkillBulletName").Length > 0 ? row.GetValue("SkillBulletName") : string.Empty;


            info.Param = row.GetValue("Param");                                 //参数
            info.Picture = row.GetValue("Picture");    
            //触发时机
            info.TriggerTimeID = int.Parse(row.GetValue("TriggerTime").Length > 0 ? row.GetValue("TriggerTime") : "0");
            // Base info exists once a row of this SkillID with a DisplayName has been handled, the
            // current row included. Each later row of the same SkillID overwrites TriggerID, so
            // the last row visited wins.
            if (dicSkillBase.ContainsKey(info.SkillId))
                dicSkillBase[info.SkillId].TriggerID = info.TriggerTimeID;

            //延时(默认0秒)
            info.Delay = float.Parse(row.GetValue("Delay").Length > 0 ? row.GetValue("Delay") : "0");        

            //技能的目标筛选方式
            info.CatchType = row.GetValue("CatchType").Length>0 ? (SkillEnum.CatchType)System.Enum.Parse(typeof(SkillEnum.CatchType), row.GetValue("CatchType")) : SkillEnum.CatchType.None;       //技能的目标筛选方式

            //技能范围参数
            HandleCatchScope(row.GetValue("CatchScope"), info);


            // The rate formula is stored as raw text.
            info.EffectRate = row.GetValue("RateExpress");                        //效果计算公式
            
            info.m_bNoTarget = row.GetValue("NoTarget").Equals("1");

            // InvokeTime has no blank default, unlike the fields above, so every non-companion row
            // needs a number here.
            info.m_fInvokeTime = float.Parse(row.GetValue("InvokeTime"));
            info.m_bInvokeStop = row.GetValue("InvokeStop").Equals("1");
            info.m_bDieNeedRemove = row.GetValue("DieNeedRemove").Equals("1");
            info.m_sInvokeEffect = row.GetValue("InvokeEffect");
            info.m_sSkillDieState = row.GetValue("SkillDieState");

            // SkillLine is looked up in the display table only for skill IDs below 1000; other
            // skills keep the default.
            if (iSkillID < 1000)
                info.m_bSkillLine = dicSkillStateShow.GetValue(iSkillID.ToString(), "SkillLine").Equals("1");

            // Format "mine,enemy". For example, "1.2,0.8" gives 1.2 for the own side and 0.8 for
            // the enemy, and an empty cell sets both to 0.
            string sPowerScale = row.GetValue("PowerScale");
            if (sPowerScale.Equals(string.Empty))
            {
                info.m_fMinePowerScale = 0f;
                info.m_fEnemyPowerScale = 0f;
            }
            else
            {
                string[] sPS = sPowerScale.Split(',');
                info.m_fMinePowerScale = float.Parse(sPS[0]);
                info.m_fEnemyPowerScale = float.Parse(sPS[1]);
            }

            // Each SkillID and SonSkillID pair may appear only once among non-companion rows,
            // since Add throws on a duplicate sub-skill.
            if (!dicSkill.ContainsKey(iSkillID))
            {
                dicSkill.Add(iSkillID, new Dictionary<int, SkillInfo>());
            }
            dicSkill[iSkillID].Add(iSonID, info);
        }
    }



    //根据物品id,去掉英雄身上的技能
    public void RemoveEquipSkill(int iItemID,HeroInfo heroInfo)
    {
        // -1 marks that nothing was found. The item's iExcEffect is matched against EquipSkillID
        // values, which is where UpdateEquipSkillIDByHero stores it, and only the first matching
        // key is removed.
        int iRemoveSkillID = -1;
        int iExcEffect = ItemData.GetLocalItemInfo(iItemID).iExcEffect;
        foreach (KeyValuePair<int, int> skillId in heroInfo.EquipSkillID)
        {
            if (skillId.Value == iExcEffect)
            {
                iRemoveSkillID = skillId.Key;
                break;
            }
        }
        if (iRemoveSkillID != -1)
        {
            heroInfo.EquipSkillID.Remove(iRemoveSkillID);
        }
    }
    /// <summary>
    /// Each tactic ID above 1 is loaded as an item. An item qualifies when its iExcHero equals the
    /// hero's iListID, its iExcEffect is above 0 and its iTacticsStar is exactly 10.
    /// </summary>
    public void UpdateEquipSkillIDByHero(HeroInfo hero)
    {
        Dictionary<int, int> Tactics = hero.Tactics;
        // A hero with no tactics returns here, before the iMaxPower cap below is applied.
        if (Tactics.Count == 0)
            return;
        foreach (int TacticID in Tactics.Values)
        {
            if (TacticID > 1)
            {
                ItemInfo BaoWu = ItemData.GetItemInfo(TacticID,false);
                if (hero.iListID == BaoWu.iExcHero && BaoWu.iExcEffect > 0 && BaoWu.iTacticsStar == 10)
                {
                    // The mapping works as a toggle: the first call adds EquipSkillID[205] = 101
                    // and a second call with the same tactics removes it. Two qualifying items
                    // that map to the same key also cancel out within one call.
                    if (dicSkillMatch.ContainsKey(BaoWu.iExcEffect))
                    {
                        if (!hero.EquipSkillID.ContainsKey(dicSkillMatch[BaoWu.iExcEffect]))
                        {
                            hero.EquipSkillID.Add(dicSkillMatch[BaoWu.iExcEffect], BaoWu.iExcEffect);
                        }
                        else if (hero.EquipSkillID.ContainsKey(dicSkillMatch[BaoWu.iExcEffect]))
                        {
                            hero.EquipSkillID.Remove(dicSkillMatch[BaoWu.iExcEffect]);
                        }
                    }
                }
            }
        }
        // Uses the main skill's ConsumeMorale after the redirect update above. iMaxPower is only
        // ever lowered, never raised: for example, 120 with ConsumeMorale 100 becomes 100.
        int maxPower = GetSkillBaseInfoByHero(hero).ConsumeMorale;
        hero.iMaxPower = Mathf.Min(hero.iMaxPower,maxPower);
    }
    /// <summary>
    /// Called from HandleCommon for rows with a DisplayName. sDisName, when not empty, replaces the
    /// raw DisplayName cell, which is how the "name,ID" form keeps only the name.
    /// </summary>
    void HandleSkillBaseSrc(ConfigRow row, string sDisName = "")
    {
        SkillBaseInfo info = new SkillBaseInfo();

        info.ID = int.Parse(row.GetValue("SkillID"));
        info.DisplayName = sDisName.Length > 0 ? sDisName : row.GetValue("DisplayName");

        // Scans the whole language table for each base-info row. The Explain2 column goes to Note,
        // SkillDescription to Explain, and Explain1 to Explain2.
        foreach (KeyValuePair<string, ConfigRow> item in dicSkillLanTable.m_Data)
        {
            if (info.ID.ToString() == item.Key)
            {
                info.Note = item.Value.GetValue("Explain2");
                info.Explain = item.Value.GetValue("SkillDescription");
                info.Explain2 = item.Value.GetValue("Explain1");
            }
        }

        info.ConsumeMorale = row.GetValue("ConsumeMorale").Length > 0 ? int.Parse(row.GetValue("ConsumeMorale")) : 0;
        info.Picture = row.GetValue("Picture");

        {
            // "expr|max" format: the max part is parsed only when there are exactly two parts, and
            // an empty cell leaves UpExpress as an empty string.
            string[] str = row.GetValue("UpExpress").Split('|');
            info.UpExpress = str[0];
            if (str.Length == 2)
            {
                info.UpExpressMax = float.Parse(str[1]);
            }
        }

        //技能描述参数解析
        string[] strSkillArgList = row.GetValue("ExplainArg").Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < strSkillArgList.Length; i++)
        {
            // Format "key:value|key:value", and the first value of a repeated key is kept. For
            // example, "a:1|b:2|a:3" gives {a:1, b:2}; each entry must contain a colon.
            string[] strSkillArg = strSkillArgList[i].Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
            if (!info._lstCalcSkillArg.ContainsKey(strSkillArg[0]))
            {
                info._lstCalcSkillArg.Add(strSkillArg[0], strSkillArg[1]);
            }
        }

        // Keyed by SkillID; a second base-info row for the same SkillID makes Add throw.
        dicSkillBase.Add(info.ID, info);
    }

    public string SkillName(int iSkillID)
    {
        // Uses the indexer, so a skill with no base info throws KeyNotFoundException instead of
        // returning null.
        return dicSkillBase[iSkillID].DisplayName;
    }
    #endregion
    
    #region 技能伤害，所需公式等查询
	/// <summary>
	/// 士兵攻击伤害计算公式
	/// </summary>
	/// <returns></returns>
	public string GetSoliderHurt()
	{
		// The FTG scene kind selects row "19"; any other scene kind uses row "3".
		if(MainController.m_EnumSceneKind == EnumSceneKind.FTG)
			return dicFTGSoliderHurtCfg.GetValue("Math");
		else
			return dicSoliderHurtCfg.GetValue("Math");
	
    }

    //英雄技能伤害计算公式
    public string GetHeroHurt(bool bSmite)
    {
        // bSmite picks the heavy-hit row ("5" or "21"), and false picks the normal-attack row ("4"
        // or "20").
        if(MainController.m_EnumSceneKind == EnumSceneKind.FTG)
            return bSmite ? dicFTGHeroHeavyHurtCfg.GetValue("Math") : dicFTGHeroNormalHurtCfg.GetValue("Math");
        else 
            return bSmite? dicHeroHeavyHurtCfg.GetValue("Math") : dicHeroNormalHurtCfg.GetValue("Math");
    }

    //获取伴生技
    public List<SkillInfo> GetBuffSkill(string sKey)
    {
        // Returns the stored list itself, or null when the key has no companion rows.
        return dicBuffSkillInfo.ContainsKey(sKey) ? dicBuffSkillInfo[sKey] : null;
    }
    #endregion
}
