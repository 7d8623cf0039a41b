/*
 * Picks skill targets in a battle scene and applies the stat, HP, morale and control changes that
 * skills cause. A skill is read as sub-skills keyed 1, 2, 3… from SkillDataManager.
 * CheckSkillTargetExist and CalcForObject fill one target list per sub-skill: GetGameObjectBySide
 * gathers candidates, the Catch* helpers filter them by shape, distance, randomness or priority,
 * and ChooseByCondition or ChooseProperty narrows them further. ActivitySkill decides whether to
 * reuse the caster's cached targets or search again, then hands the lists to SkillManager.
 * UpdateProperty routes each property through ChangeProperty into CharData, SkillParam and
 * HeroBattleData, and HP changes go through HandleChangeHP and UpdateHP. All of this runs on the
 * single instance from GetInst, which shares the bBattleSkillNote flag between calls.
 */
using System.Collections.Generic;
using Assets.Code.Load;
using Assets.Code.Skill.Data;
using UnityEngine;

public class FightScene
{
    /// <summary>
    /// Created lazily by GetInst on first use; nothing else here assigns it, so every caller of
    /// GetInst gets the same object.
    /// </summary>
    private static FightScene inst = null;
    /// <summary>
    /// Static cache of the per-level values, filled once by the first GetParamByLevel call and
    /// never refreshed or cleared afterwards, so later config changes are not seen.
    /// </summary>
    private static List<float> listParam = new List<float>();
    /// <summary>
    /// Set by UpdateProperty from the skill ID, then read by HandleChangeHP and UpdateMorale to
    /// hide floating notes. Those two see whatever value the most recent UpdateProperty call left,
    /// so UpdateProperty has to run before them for the flag to match the current skill.
    /// </summary>
    private bool bBattleSkillNote;

	public FightScene()
	{
	}

    /// <summary>
    /// Lazy singleton accessor: builds the instance on the first call and returns that same object
    /// on every later call.
    /// </summary>
    public static FightScene GetInst()
    {
        if (inst == null)
        {
            inst = new FightScene();
        }
        return inst;
    }

    /// <summary>
    /// Returns the config value for a 1-based NPC level, filling the shared cache on first use.
    /// Example: if the Math text were "0.5,0.8,,1.1", the cache becomes [0.5, 0.8, 1.1] and level 3
    /// returns 1.1.
    /// </summary>
    public float GetParamByLevel(int iNPCLevel)
    {
        // Level 0 short-circuits to 0 before the cache is read, so it never reaches the index -1
        // lookup below.
        if (iNPCLevel == 0)
            return 0f;

        if (listParam.Count == 0)
        {
            // Reads the "Math" column of row "12" in HeroMathSet_Common as one comma-separated
            // string of floats.
            string str = ConfigData.GetValue("HeroMathSet_Common", "12", "Math");
            string[] strArray = str.Split(new string[] { "," }, System.StringSplitOptions.None);
            for (int i = 0; i < strArray.Length; i++)
            {
                // Empty pieces, for example from ",," or a trailing comma, are skipped. Each later
                // value moves down one index, so list positions count only non-empty entries. A
                // non-numeric piece makes float.Parse throw.
                if (strArray[i].Length > 0)
                    listParam.Add(float.Parse(strArray[i]));
            }
        }
        // Level N maps to index N-1. A level above the number of cached values, or a negative
        // level, throws ArgumentOutOfRangeException.
        return listParam[iNPCLevel - 1];
    }

    /// <summary>
    /// Hands the hit to SkillManager. bSmite is passed through by reference, so the caller sees
    /// whatever SkillManager writes. A null target gives 0 damage and leaves bSmite unchanged.
    /// </summary>
    public float NormalHit(FightBase fightActivity, FightBase fightAim, ref bool bSmite)
    {
        if (fightAim != null)
            return SkillManager.GetInst().NormalHit(fightActivity, fightAim, ref bSmite);
        return 0f;
    }

    /// <summary>
    /// Same as the overload above, but the smite result goes into a local flag and is dropped.
    /// </summary>
    public float NormalHit(FightBase fightActivity, FightBase fightAim)
    {
        bool flag = false;
        if (fightAim != null)
            return SkillManager.GetInst().NormalHit(fightActivity, fightAim, ref flag);
        return 0f;
    }

    /// <summary>
    /// Hands damage adjustment to SkillManager. A null target gives 0, so the incoming fHurt is not
    /// returned unchanged in that case.
    /// </summary>
    public float GetHurtBySkillEffect(float fHurt, FightBase fightActivity, FightBase fightAim)
    {
        if (fightAim != null)
            return SkillManager.GetInst().GetHurtBySkillEffect(fHurt, fightActivity, fightAim);
        return 0f;
    }

    /// <summary>
    /// Applies a debug command selected by arr[1]. The array needs at least two elements, and codes
    /// other than "1" to "8" do nothing. Codes 1–5 and 7 write integer PlayerPrefs keys, code 6
    /// clears a stored string key, and code 8 changes scene.
    /// </summary>
    public void HandleGM(string[] arr)
    {
        if (arr[1].Equals("1"))
        {
            PlayerPrefs.SetInt("MySkill", 1);
        }
        else if (arr[1].Equals("2"))
        {
            PlayerPrefs.SetInt("MySkill", 2);
        }
        else if (arr[1].Equals("3"))
        {
            PlayerPrefs.SetInt("EnemySkill", 1);
        }
        else if (arr[1].Equals("4"))
        {
            PlayerPrefs.SetInt("EnemySkill", 2);
        }
        else if (arr[1].Equals("5"))
        {
            PlayerPrefs.SetInt("ShowHurtNum", 1);
        }
        else if (arr[1].Equals("6"))
        {
            // Stores an empty string, not a deleted key, so later reads of LastLoginServer get ""
            // rather than their default value.
            PlayerPrefs.SetString("LastLoginServer", string.Empty);
        }
        else if (arr[1].Equals("7"))
        {
            PlayerPrefs.SetInt("ShowHurtNum", 0);
        }
        else if (arr[1].Equals("8"))
        {
            ApplicationEntry.ToLoginScene();
        }
    }

    /// <summary>
    /// Flags the target as betrayed and then runs its first skill. The flag changes which side
    /// CheckSkillTargetExist and GetSkillTarget search, and lets a betrayed caster's JueDou special
    /// sub-skill count as castable with no targets.
    /// </summary>
    public void Betray(FightBase objAim)
    {
        if (objAim != null)
        {
            objAim.m_HeroFightData.bBetray = true;
            objAim.DoFirstSkill(false);
        }
    }

    /// <summary>
    /// Copies the living members of listObj. When eSoliderType is not None, only that subtype is
    /// kept.
    /// </summary>
    public List<FightBase> HandList(List<FightBase> listObj, Enum_EntitySubType eSoliderType = Enum_EntitySubType.None)
    {
        // Null or empty input returns null, not an empty list, so callers must check for null
        // before reading Count.
        if (listObj == null || listObj.Count == 0)
            return null;

        List<FightBase> lstRst = new List<FightBase>();
        for (int i = 0; i < listObj.Count; i++)
        {
            FightBase obj = listObj[i];
            // Null entries, Dead or Corpse states, and subtype mismatches are skipped. The subtype
            // test applies only when a filter other than None was passed.
            if (obj == null || obj.m_CharData.m_enumState == Enum_CharState.Dead || obj.m_CharData.m_enumState == Enum_CharState.Corpse ||
                (eSoliderType != Enum_EntitySubType.None && obj.m_CharData.m_enumSubType != eSoliderType))
                continue;

            SpecialSkill skill = obj.m_SpecialSkill;
            // Units in a duel (m_bJueDou set on their SpecialSkill) are left out, so nothing else
            // can target them.
            if (skill != null && skill.m_bJueDou)
                continue;
            lstRst.Add(obj);
        }
        return lstRst;
    }

    /// <summary>
    /// Appends army-centre heroes to listObj, and officers too when bAddOffice is true.
    /// </summary>
    void AddHero(Enum_EntitySide eSide, ref List<FightBase> listObj, string sEffectSide,bool bAddOffice)
    {
        // An effect side of "All" ignores eSide and adds both sides. Any other text falls through
        // to eSide: Mine picks mine, and every other side value picks the enemy lists.
        if (sEffectSide.Equals("All"))
        {
            listObj.AddRange(CSSkillData.GetArmyCenterBySide(Enum_EntitySide.Mine));
            listObj.AddRange(CSSkillData.GetArmyCenterBySide(Enum_EntitySide.Enemy));
            if (bAddOffice)
            {
                listObj.AddRange(CharacterInMap.m_listOfficialFightMine);
                listObj.AddRange(CharacterInMap.m_listOfficialFightEnemy);
            }
        }
        else if (eSide == Enum_EntitySide.Mine)
        {
            listObj.AddRange(CSSkillData.GetArmyCenterBySide(Enum_EntitySide.Mine));
            if (bAddOffice)
                listObj.AddRange(CharacterInMap.m_listOfficialFightMine);
        }
        else
        {
            listObj.AddRange(CSSkillData.GetArmyCenterBySide(Enum_EntitySide.Enemy));
            if (bAddOffice)
                listObj.AddRange(CharacterInMap.m_listOfficialFightEnemy);
        }
    }

    /// <summary>
    /// Builds the candidate list for one side and aim type, then drops dueling units and units with
    /// negative HP unless bCheck is true. iCode also decides whether active officers are added: see
    /// the block for codes 2 and 4.
    /// </summary>
    public List<FightBase> GetGameObjectBySide(Enum_EntitySide eSide, SkillEnum.AIM eAimType, Enum_EntitySubType eSoliderType = Enum_EntitySubType.None, string sEffectSide = "", int iCode = 3, bool bCheck = false)//所有 己方 敌方 好友 3-所有 1-己方 2-敌方 4-好友
    {
        List<FightBase> listRst = new List<FightBase>();
        bool bAddOffice = (iCode == 1 || iCode == 3);
        bAddOffice = false;
        List<FightBase> listObj = null;
        // bOfficer marks the aim types that take active officers of eSide in the iCode 2/4 block
        // below: Hero, Office, All and the default case.
        bool bOfficer = false;
        switch (eAimType)
        {
            // Hero writes straight into listRst through AddHero, not into listObj.
            case SkillEnum.AIM.Hero:
                AddHero(eSide, ref listRst, sEffectSide, bAddOffice);
                bOfficer = true;
                break;
            // Soldier and FetterHero assign nothing and leave bOfficer false, so for these aim
            // types the result stays empty.
            case SkillEnum.AIM.Soldier:
                break;
            // listObj is only assigned when bAddOffice is true. Because bOfficer is set either
            // way, officers can still come in through the iCode 2/4 block.
            case SkillEnum.AIM.Office:
                if (bAddOffice)
                    listObj = (eSide == Enum_EntitySide.Mine) ? CharacterInMap.m_listOfficialFightMine : CharacterInMap.m_listOfficialFightEnemy;
                bOfficer = true;
                break;
            case SkillEnum.AIM.All:
                // Passes bAddOffice as the second argument to GetCharacterFight and false as the
                // third.
                listObj = CharacterInMap.GetCharacterFight(eSide, bAddOffice, false);
                bOfficer = true;
                break;
            case SkillEnum.AIM.UnOffice:
                listObj = CharacterInMap.GetCharacterFight(eSide);
                break;
            case SkillEnum.AIM.General:
                listObj = (eSide == Enum_EntitySide.Mine) ? CSSkillData.GetArmyCenterBySide(Enum_EntitySide.Mine) : CSSkillData.GetArmyCenterBySide(Enum_EntitySide.Enemy);
                break;
            case SkillEnum.AIM.FetterHero:
                break;
            // The three army-type aims are looked up by the aim enum itself, passed on as the army
            // type.
            case SkillEnum.AIM.主战坦克部队:
            case SkillEnum.AIM.反坦克部队:
            case SkillEnum.AIM.突击部队:
                listObj = CharacterInMap.GetCharacterByArmyType(eSide, eAimType);
                break;
            default:
                // Any aim type not listed uses the plain per-side fight list and marks it for
                // officer addition.
                listObj = CharacterInMap.GetCharacterFight(eSide);
                bOfficer = true;
                break;
        }
        if (listObj != null)
            listRst.AddRange(listObj);

        // For codes 2 and 4 with an officer-taking aim, officers of eSide are added only if their
        // GameObject is active, so hidden officers are never targeted.
        if (iCode == 2 || iCode == 4)
        {
            if (bOfficer)
            {
                List<FightBase> objects = (eSide == Enum_EntitySide.Mine) ? CharacterInMap.m_listOfficialFightMine : CharacterInMap.m_listOfficialFightEnemy;
                for (int i = 0; i < objects.Count; i++)
                {
                    if (objects[i].gameObject.activeSelf)
                        listRst.Add(objects[i]);
                }
            }
        }
        // With bCheck the raw list comes back unfiltered, including dueling units and units with
        // negative HP.
        if (bCheck == true)
            return listRst;

        // Walks backward so that RemoveAt does not shift an unvisited element into the current
        // index. Units at exactly 0 HP stay, because only m_fCurHp < 0 is removed.
        for (int i = listRst.Count - 1; i >= 0; --i)
        {
            FightBase obj = listRst[i];

            if ( (obj.m_SpecialSkill != null && obj.m_SpecialSkill.m_bJueDou) || obj.m_CharData.m_fCurHp < 0)
                listRst.RemoveAt(i);
        }
        return listRst;
    }

    /// <summary>
    /// Applies one property change to the target. Ratio properties on m_SkillParam are assigned, so
    /// the last call wins. Most value properties are added, so a negative fProperty cancels an
    /// earlier positive one. When called from UpdateProperty, param is charInfo.m_SkillParam, the
    /// same object the Ratio branches write to.
    /// </summary>
    private void ChangeProperty(SkillEnum.Property eName, float fProperty, HeroBattleData hero, CharData charInfo, SkillParam param, FightBase objAim, FightBase objActivity, SkillInfo info = null, string sSkillParam = null)
    {
        // The two per-skill tables are keyed by sSkillParam read as an integer. A zero change is
        // skipped. Empty or non-numeric text makes int.Parse throw a FormatException for these two
        // properties.
        if (fProperty != 0 && sSkillParam != null)
        {
            // Adds to an existing entry or creates it, so repeated calls for the same skill key
            // add up. Example: +0.1 then +0.2 gives 0.3.
            if (eName == SkillEnum.Property.SkillExtraHurt)
            {
                if (charInfo.m_dicSkillExtraHurt.ContainsKey(int.Parse(sSkillParam)))
                    charInfo.m_dicSkillExtraHurt[int.Parse(sSkillParam)] += fProperty;
                else
                    charInfo.m_dicSkillExtraHurt.Add(int.Parse(sSkillParam), fProperty);
            }
            if (eName == SkillEnum.Property.SkillExtraTime)
            {
                if (charInfo.m_dicSkillExtraTime.ContainsKey(int.Parse(sSkillParam)))
                    charInfo.m_dicSkillExtraTime[int.Parse(sSkillParam)] += fProperty;
                else
                    charInfo.m_dicSkillExtraTime.Add(int.Parse(sSkillParam), fProperty);
            }
        }
        if (eName == SkillEnum.Property.AttackRatio)
        {
            // The ratio is replaced and attack is recalculated at once. Without CalcAttack the new
            // ratio would not show in attack until another recalculation.
            charInfo.m_SkillParam.AttackRatio = fProperty;
            charInfo.CalcAttack();
        }

        if (eName == SkillEnum.Property.DefenceRatio)
        {
            charInfo.m_SkillParam.DefenceRatio = fProperty;
            charInfo.CalcDefence();
        }

        // Takes current HP before the ratio change, recalculates it, and reports only the
        // difference. Example: HP 800 recalculated to 900 sends +100 to UpdateHP as a
        // ChangeProperty change.
        if (eName == SkillEnum.Property.HPRatio)
        {
            float f = charInfo.m_fCurHp;
            charInfo.m_SkillParam.HPRatio = fProperty;
            float f1 = charInfo.CalcCurHP(objAim);
            UpdateHP(objActivity, objAim, SkillEnum.SkillType.ChangeProperty, f1 - f, -1, false, true);
        }

        if (eName == SkillEnum.Property.ForceRatio)
        {
            charInfo.m_SkillParam.ForceRatio = fProperty;
        }

        if (eName == SkillEnum.Property.WisdomRatio)
        {
            charInfo.m_SkillParam.WisdomRatio = fProperty;
        }

        if (eName == SkillEnum.Property.ControlRatio)
        {
            charInfo.m_SkillParam.ControlRatio = fProperty;
        }

        if (eName == SkillEnum.Property.PolityRatio)
        {
            charInfo.m_SkillParam.PolityRatio = fProperty;
        }

        if (eName == SkillEnum.Property.CharmRatio)
        {
            charInfo.m_SkillParam.CharmRatio = fProperty;
        }

        // Flat attack and defence changes add to the shared SkillParam and then recalculate, as
        // the ratio branches do.
        if (eName == SkillEnum.Property.Attack)
        {
            param.m_fChangeAttack += fProperty;
            charInfo.CalcAttack();
        }

        if (eName == SkillEnum.Property.Defence)
        {
            param.m_fChangeDefence += fProperty;
            charInfo.CalcDefence();
        }

        if (eName == SkillEnum.Property.AttackRangeValue)
            charInfo.m_fAttackRangeValue += fProperty;

        if (eName == SkillEnum.Property.MoveSpeedValue)
            charInfo.m_fSpeedValue += fProperty;

        if (eName == SkillEnum.Property.HitRateValue)
            charInfo.m_fHitRateValue += fProperty;

        if (eName == SkillEnum.Property.AttackRangeRatio)
            charInfo.m_fAttackRangeRatio += fProperty;

        if (eName == SkillEnum.Property.MoveSpeedRatio)
            charInfo.m_fSpeedRatio += fProperty;

        if (eName == SkillEnum.Property.HitRateRatio)
            charInfo.m_fHitRateRatio += fProperty;

        if (eName == SkillEnum.Property.AttackCDValue)
            charInfo.m_fAttackCDValue += fProperty;

        if (eName == SkillEnum.Property.AttackCDRatio)
            charInfo.m_fAttackCDRatio += fProperty;

        if (eName == SkillEnum.Property.CurAttackCDValue)
        {
            // This changes the waiting cooldown of the caster (objActivity), not of the target, so
            // objActivity must be non-null for this property.
            objActivity.m_StateHandler.m_fCurWaitCD += fProperty;
        }

        // Reads objAim's CharData directly. From UpdateProperty this is the same object as
        // charInfo.
        if (eName == SkillEnum.Property.NewControlValue)
            objAim.m_CharData.m_fControlValue += fProperty;

        if (eName == SkillEnum.Property.NewControlRatio)
            objAim.m_CharData.m_fControlRatio += fProperty;

        if (eName == SkillEnum.Property.ResumeHpValue)
            charInfo.m_uResumeHpValue += (int)fProperty;

        if (eName == SkillEnum.Property.ResumeHpRatio)
            charInfo.m_fResumeHpRatio += (int)fProperty;

        if (eName == SkillEnum.Property.FinalDamageValue)
            charInfo.m_fFinalDamageValue += (int)fProperty;

        if (eName == SkillEnum.Property.FinalDamageRatio)
            charInfo.m_fFinalDamageRatio += (int)fProperty;

        // Max HP rises by the flat amount, and current HP rises by the same amount through
        // HandleChangeHP with bAddMaxHP. That path adds to m_fFirstHp and skips the lost-HP heal
        // cap.
        if (eName == SkillEnum.Property.MaxHP)
        {
            charInfo.m_fBaseMaxHp += fProperty;
            HandleChangeHP(objActivity, objAim, fProperty, false, true);
        }

        if (eName == SkillEnum.Property.MaxHPRatio)
        {
            charInfo.m_fBaseMaxHpRatio += fProperty;
            // The HP added is the ratio times the base maximum. Example: base max 1000 with +0.1
            // adds 100 current HP.
            HandleChangeHP(objActivity, objAim, fProperty * charInfo.m_fBaseMaxHp, false, true);
        }

        if (eName == SkillEnum.Property.Dot)
        {
            // Periodic damage is worked out and applied by HandleDot, with info passed along for
            // the HP change.
            HandleDot(objActivity, objAim, fProperty, info);
        }

        if (eName == SkillEnum.Property.DamageVal)
            charInfo.m_SkillParam.m_fDamageValue += fProperty;

        if (eName == SkillEnum.Property.DamageRatio)
            charInfo.DamageRatio = fProperty;

        if (eName == SkillEnum.Property.Absorb)
        {
			charInfo.m_SkillParam.m_fAbsorb += fProperty;
            // The shield total is accumulated first, and the target's visual shield is then
            // updated with the new sum.
            objAim.UpdateManaShield(charInfo.m_SkillParam.m_fAbsorb);
        }

        if (eName == SkillEnum.Property.SkillBearDamageRatio)
            charInfo.m_SkillParam.m_fSkillBearDamageRatio += fProperty;

        if (eName == SkillEnum.Property.BearDamageRatio)
        {
            charInfo.BearDamageRatio = fProperty;
        }
        if (eName == SkillEnum.Property.ReboundHurt)
            charInfo.m_SkillParam.m_fReboundHurt += fProperty;

        if (eName == SkillEnum.Property.Rebound)
        {
            // Rebound also reads its duration and tick count from info, so info must be non-null
            // here. GetLong's text must parse as a float, and Unit is truncated to an int.
            charInfo.m_SkillParam.m_fReboundRate += fProperty;
            charInfo.m_SkillParam.m_fReboundDotTime = float.Parse(info.GetLong(objActivity));
            charInfo.m_SkillParam.m_uReboundDotNum = (int)info.Unit;
        }

        if (eName == SkillEnum.Property.BlockRatio)
            charInfo.BlockRatio = fProperty;

        if (eName == SkillEnum.Property.AbsorbHP)
            charInfo.m_SkillParam.m_fAbsoreHP += fProperty;

        if (eName == SkillEnum.Property.AbsorbAndAddHurtHP)
            charInfo.m_SkillParam.m_iAbsorbAndAddHurtHP = fProperty;

        if (eName == SkillEnum.Property.SkillMultiple)
            charInfo.m_SkillParam.m_fSkillMultiple += fProperty;

        if (eName == SkillEnum.Property.MainSkillMultiple)
            charInfo.m_SkillParam.m_fMainSkillMultiple += fProperty;

        if (eName == SkillEnum.Property.CriticalRatio)
            charInfo.CriticalRatio = fProperty;

        // Direct HP changes go through HandleChangeHP as skill changes, so a heal is capped at the
        // HP already lost.
        if (eName == SkillEnum.Property.HP)
            HandleChangeHP(objActivity, objAim, fProperty, true);

        // Morale goes through UpdateMorale, which ignores every entity that is not a hero.
        if (eName == SkillEnum.Property.Morale)//士气变化
            UpdateMorale(objAim, fProperty);

        if (eName == SkillEnum.Property.BeAttackFirst)
        {
            // After the priority flag is stored, hero targeting is reset for the side from the 0/1
            // mapping below: Mine becomes enum value 1 and any other side becomes 0.
            charInfo.m_SkillParam.m_iBeAttackFirst = (int)fProperty;

            int side = 0;
            if (charInfo.m_enumSide == Enum_EntitySide.Mine)
                side = 1;
            else
                side = 0;
            CharacterInMap.ResetHeroTargetBySide((Enum_EntitySide)side);
        }

        if (eName == SkillEnum.Property.HurtForbid)
        {
            charInfo.m_SkillParam.m_iHurtForbid = (int)fProperty;
        }
        if (eName == SkillEnum.Property.AddMoraleByKillS)
        {
            charInfo.m_SkillParam.m_fAddMoraleByKillS = fProperty;
        }

        if (eName == SkillEnum.Property.MainSkillCritical)
        {
            charInfo.m_SkillParam.m_fMainSkillCritical = fProperty;
        }

        if (eName == SkillEnum.Property.TriggerSkillCritical)
            charInfo.m_SkillParam.m_fTriggerSkillCritical = fProperty;

        if (eName == SkillEnum.Property.SkillEffectForbid)
            charInfo.m_SkillParam.m_iSkillEffectForbid = (int)fProperty;

        // The cast ban only applies to entities of type Hero. For other types the property is
        // ignored here.
        if (eName == SkillEnum.Property.CastSkillForbid && objAim.m_CharData.m_enumType == Enum_EntityType.Hero)
            HandleCastSkillForbid(objAim, (int)fProperty);

        // Move bans go through HandleMoveForbid, which also changes the target's state.
        if (eName == SkillEnum.Property.MoveForbid)
            HandleMoveForbid(objAim, (int)fProperty);

        if (eName == SkillEnum.Property.AddMoraleForbid)
        {
            charInfo.m_SkillParam.m_iAddMoraleForbid = (int)fProperty;
        }

        if (eName == SkillEnum.Property.DebuffEffectForbid)
        {
            charInfo.m_SkillParam.m_iDebuffEffectForbid = (int)fProperty;
        }
        // These four properties only act on a value of -1, which clears their stored string. Any
        // other value is ignored in this method.
        if (eName == SkillEnum.Property.CastSkillFail && fProperty == -1)
        {
            charInfo.m_SkillParam.m_sCastSkillFail = string.Empty;
        }
        if (eName == SkillEnum.Property.DebuffLong && fProperty == -1)
        {
            charInfo.m_SkillParam.m_sDebuffLong = string.Empty;
        }
        if (eName == SkillEnum.Property.BuffLong && fProperty == -1)
        {
            charInfo.m_SkillParam.m_sBuffLong = string.Empty;
        }
        if (eName == SkillEnum.Property.CureMultiple && fProperty == -1)
        {
            charInfo.m_SkillParam.m_sCureMultiple = string.Empty;
        }

        // Stat properties (Charm, Force, Polity, Wisdom, Control) are applied only when the target
        // is a hero, since hero is set only for Hero-type entities.
        if (hero != null)
            UpdateHeroData(hero, eName, fProperty, charInfo);
    }

    /// <summary>
    /// Turns a damage-over-time value into HP loss using SkillEffectCalc.DirectHurt.
    /// </summary>
    private void HandleDot(FightBase objHero, FightBase objAim, float fVal, SkillInfo skillInfo)
    {
        float fHurt = SkillEffectCalc.GetInst().DirectHurt(fVal, objHero, objAim, true);
        // Only a positive damage result is applied, negated into an HP loss marked as a skill
        // change. Zero or negative results are dropped.
        if (fHurt > 0)
            HandleChangeHP(objHero, objAim, fHurt * -1, true, false, skillInfo);
    }

    /// <summary>
    /// 更改Property objActivity 如果是魔法护盾的情况下为施放魔法护盾的人施放的目标
    /// </summary>
    public void UpdateProperty(int iSkillID, FightBase objAim, List<SkillEffectCalc.PropertyInfo> list = null, FightBase objActivity = null, bool bClear = false, bool bShowUI = true,
        SkillEnum.Property eName = SkillEnum.Property.None, float fProperty = 0f, SkillInfo info = null)
    {
        // objAim must be non-null. A missing CharData ends the call before any note or property
        // change.
        CharData charInfo = objAim.m_CharData;
        if (charInfo == null) return;

        SkillParam param = charInfo.m_SkillParam;
        // Set before any HP or morale work, so HandleChangeHP and UpdateMorale know whether this
        // is the battle skill and can hide their notes.
        bBattleSkillNote = (iSkillID == SceneInit.m_BattleSkillID);
        if (bShowUI && !bBattleSkillNote)//战斗回放不显示头顶数值
        {
            if (list != null && list.Count > 0)
            {
                // A batch of changes is shown as one note only on a centre unit that has a note
                // component.
                if (objAim.m_PropertyNote != null && objAim.m_bCenter)
                    objAim.m_PropertyNote.ChangePropertyNote(list);
            }
            else if (eName != SkillEnum.Property.None && eName != SkillEnum.Property.HP && eName != SkillEnum.Property.Morale && eName != SkillEnum.Property.Dot && objAim.m_PropertyNote != null)
            {
                // HP, Morale and Dot are left out here because HandleChangeHP and UpdateMorale
                // show their own notes.
                objAim.m_PropertyNote.ChangePropertyNote(eName, fProperty, true, -1, true, false);
            }
        }
        // hero stays null for non-heroes, so UpdateHeroData is skipped for them.
        HeroBattleData hero = null;
        if (charInfo.m_enumType == Enum_EntityType.Hero)
            hero = objAim.m_HeroFightData;

        // The Param of sub-skill 1 is used for every property in this call. It stays an empty
        // string when the skill or its key 1 is missing.
        Dictionary<int, SkillInfo> listSkill = SkillDataManager.GetInst().GetInstByID(iSkillID);
        string sSkillParam = string.Empty;
        if (listSkill != null && listSkill.ContainsKey(1))
            sSkillParam = listSkill[1].Param;

        // A single named property is used only when list is null. In every other case the list is
        // walked, so list must be non-null whenever eName is None.
        if (list == null && eName != SkillEnum.Property.None)
        {
            ChangeProperty(eName, fProperty, hero, charInfo, param, objAim, objActivity, info, sSkillParam);
        }
        else
        {
            for (int i = 0; i < list.Count; i++)
            {
                ChangeProperty(list[i].eName, list[i].fVal, hero, charInfo, param, objAim, objActivity, info, sSkillParam);
            }
        }
        // Clear empties the list object the caller passed in, so the caller's reference now points
        // to an empty list.
        if (bClear)
        {
            list.Clear();
            list = null;
        }
    }

    /// <summary>
    /// Applies an HP change to objAim and then reports the change that actually happened.
    /// </summary>
    public void HandleChangeHP(FightBase objActivity, FightBase objAim, float fChangHP, bool bSkill = false, bool bAddMaxHP = false, SkillInfo skillInfo = null)
    {
        if (fChangHP < 0)
        {
            // Damage is rounded down, away from zero. Example: -12.3 becomes -13.
            fChangHP = Mathf.Floor(fChangHP);
        }
        CharData charInfo = objAim.m_CharData;
        float f1 = charInfo.m_fCurHp;
        if (!bAddMaxHP)
        {
            // A heal is capped at the HP already lost. Example: a +80 heal with 50 lost becomes
            // +50. Negative changes are never capped here.
            if (fChangHP > Mathf.Abs(charInfo.m_fLossHp))
                fChangHP = Mathf.Abs(charInfo.m_fLossHp);

            charInfo.m_fLossHp += fChangHP;
        }
        else
        {
            // Max-HP changes add to m_fFirstHp with no cap.
            charInfo.m_fFirstHp += fChangHP;
        }
        float f2 = charInfo.CalcCurHP(objAim);
        float f = f2 - f1;
        // When current HP did not move, the requested amount is still shown as a note unless this
        // is the battle skill or a max-HP change. Otherwise the real difference goes through
        // UpdateHP.
        if (f == 0 && !bBattleSkillNote && !bAddMaxHP)
        {
            if (objAim.m_PropertyNote != null)
                objAim.m_PropertyNote.ChangePropertyNote(SkillEnum.Property.HP, fChangHP, bSkill, -1, false, false);
        }
        else
            UpdateHP(objActivity, objAim, SkillEnum.SkillType.ChangeProperty, f2 - f1, -1, bSkill, true, true, false, skillInfo);
    }

    /// <summary>
    /// Adds fVal to one hero or char stat and clamps the result at 0. Example: charm 5 with -8
    /// gives 0.
    /// </summary>
    private void UpdateHeroData(HeroBattleData hero, SkillEnum.Property eName, float fVal, CharData chardata)
    {
        if (eName == SkillEnum.Property.Charm)
        {
            hero.m_fCharm += fVal;
            if (hero.m_fCharm < 0)
                hero.m_fCharm = 0;
        }
        if (eName == SkillEnum.Property.Force)
        {
            chardata.m_fForce += fVal;
            if (chardata.m_fForce < 0)
                chardata.m_fForce = 0;
        }
        if (eName == SkillEnum.Property.Polity)
        {
            hero.m_fPolity += fVal;
            if (hero.m_fPolity < 0)
                hero.m_fPolity = 0;
        }
        if (eName == SkillEnum.Property.Wisdom)
        {
            chardata.m_fWisdom += fVal;
            if (chardata.m_fWisdom < 0)
                chardata.m_fWisdom = 0;
        }
        if (eName == SkillEnum.Property.Control)
        {
            chardata.m_fControlValue += fVal;
            if (chardata.m_fControl < 0)
                chardata.m_fControlValue = 0;
        }
    }

    /// <summary>
    /// Stores the cast-ban flag. A unit that is casting or getting ready to cast is interrupted,
    /// and the ban UI is updated for officials.
    /// </summary>
    public void HandleCastSkillForbid(FightBase objAim, int iVal)
    {
        objAim.m_CharData.m_SkillParam.m_iCastSkillForbid = iVal;
        FightBase objHero = objAim;
        HeroBattleData hero = objHero.m_HeroFightData;
        if (iVal == 1)
        {
            if ((objAim.m_CharData.m_enumState == Enum_CharState.DoSkill || objAim.m_CharData.m_enumState == Enum_CharState.ReadyToSkill))
            {
                // Note 4 is shown only for heroes on the Mine side whose skill effect calculation
                // is still running.
                if (hero != null && !hero.m_bCalcSkillEffectEnd && objAim.m_CharData.m_enumSide == Enum_EntitySide.Mine)
                    ShowSkillNote(4, objAim);
            }
        }

        if (objAim.m_CharData.m_enumState == Enum_CharState.DoSkill || objAim.m_CharData.m_enumState == Enum_CharState.ReadyToSkill)
        {
            // A unit that is singing is marked as banned-by-sing and has its sing ended. The
            // method returns here, so the -1 re-trigger and the official UI steps below are
            // skipped.
            if (objHero.m_bSingState)
            {
                objAim.m_CharData.m_SkillParam.m_bCastSkillForbidForSing = true;
                MainController.skillFunction.OnSkillSingEnd(objHero);
                return;
            }
            else
                MainController.skillFunction.SkillBeBreak(objHero);
        }

        // Lifting the ban (-1) asks TriggerManager to re-arm the waiting skill after 0.5 seconds.
        if (iVal == -1)
            TriggerManager.GetInst().TriggerWaitSkill(objHero, false, 0.5f);

        // Officials get a quiet UI effect when banned and lose it on -1. Any value other than -1
        // creates the effect.
        if (objHero.m_CharData.m_enumSubType == Enum_EntitySubType.Official)
        {
            if (iVal == -1)
                objHero.DesQuietUIEffect();
            else
                objHero.CreateQuietUIEffect();
        }
    }

    /// <summary>
    /// Stores the move-ban flag, updates the skill-button guide, and then either releases the unit
    /// or stuns it.
    /// </summary>
    public void HandleMoveForbid(FightBase objAim, int iVal)
    {
        CharData charInfo = objAim.m_CharData;
        // Dead, corpse and victorious units are ignored completely, and the flag is not stored for
        // them.
        if (charInfo.m_enumState == Enum_CharState.Dead || charInfo.m_enumState == Enum_CharState.Corpse || charInfo.m_enumState == Enum_CharState.Victory)//玩家die无法悠闲
            return;

        charInfo.m_SkillParam.m_iMoveForbid = iVal;

        // Only 1 marks the skill button as forbidden. Every other value clears it.
        if (iVal == 1)
            objAim.m_pSkillBtttonGuideMgr.SetBeForbidSkill(objAim, true);
        else
            objAim.m_pSkillBtttonGuideMgr.SetBeForbidSkill(objAim, false);

        // On release, an active official is moved back on screen, and any other unit goes to idle.
        if (iVal == -1)
        {
            FightBase hero = null;
            if (charInfo.m_enumType == Enum_EntityType.Hero)
                hero = objAim;

            // hero is null unless the unit is a Hero type, so MoveToScreen gets null for an
            // official that is not a hero.
            if (objAim.m_CharData.m_enumSubType == Enum_EntitySubType.Official && objAim.gameObject.activeSelf)
                MainController.skillFunction.MoveToScreen(hero);
            else
                objAim.m_StateHandler.ToIdle();

            if (hero != null)
                TriggerManager.GetInst().TriggerWaitSkill(hero, false, 0.5f);
        }
        else
            objAim.m_StateHandler.ToDizzy(true, true);
    }

    /// <summary>
    ///直接修改HP 不改值
    /// </summary>
    public void UpdateHP(FightBase objActivity, FightBase obj, SkillEnum.SkillType SkillType, float fVal, int iCode = -1, bool bSkill = false, bool bChanged = false, bool bShow = true, bool bCritical = false, SkillInfo skillInfo = null)
    {
        // A zero change, or a change on an official, does nothing.
        if (fVal == 0 || obj.m_CharData.m_enumSubType == Enum_EntitySubType.Official)
            return;

        obj.ChangeHp(objActivity, fVal, bShow, bSkill, SkillType, iCode, bChanged, bCritical, skillInfo);
    }

    /// <summary>
    /// Shows a morale note when notes are allowed, then applies the change. Non-heroes return at
    /// once.
    /// </summary>
    public void UpdateMorale(FightBase obj, float fVal)//士气
    {
        if (obj.m_CharData.m_enumType != Enum_EntityType.Hero)
            return;

        if (!bBattleSkillNote && obj.m_PropertyNote != null)
            obj.m_PropertyNote.ChangePropertyNote(SkillEnum.Property.Morale, fVal, true, -1, false, false);

        obj.ChangePower(fVal);
    }

    public void UpdateCharState(FightBase obj, Enum_CharState eState)
    {
        obj.m_CharData.m_enumState = eState;
    }

    /// <summary>
    /// Two sub-skills count as the same scope when effect side, aim type, catch type and effect
    /// scope all match. In that case CheckSkillTargetExist reuses the previous target list.
    /// </summary>
    private bool CheckSameEffectScop(SkillInfo info1, SkillInfo info2)
    {
        return info1.EffectSide.Equals(info2.EffectSide) && info1.AimType == info2.AimType && info1.CatchType == info2.CatchType && info1.EffectScop.Equals(info2.EffectScop);
    }

    /// <summary>
    /// Sets the caster's current skill ID on both the caster and its hero data before searching,
    /// and ActivitySkill later compares against that ID. Returns false when the caster has no
    /// skill.
    /// </summary>
    public bool CheckSkillTargetExist(FightBase objActivity, ref Dictionary<int, List<FightBase>> dicTarget, ref Vector3 point, ref bool bNoTarget, SkillBaseInfo info = null)
    {
        Dictionary<int, SkillInfo> dicS = null;
        if (info == null)
            info = SkillDataManager.GetInst().GetSkillBaseInfoByCharData(objActivity.m_CharData);

        if (info == null)
            return false;

        int iSkillID = info.ID;
        objActivity.m_iCurSkillID = iSkillID;
        objActivity.m_HeroFightData.m_iCurSkillId = iSkillID;

        // dicTarget is cleared here and again in the overload, so entries from an earlier search
        // never remain.
        dicTarget.Clear();
        dicS = SkillDataManager.GetInst().GetInstByID(iSkillID);
        Vector3 vec = Vector3.zero;
        FightBase fight = null;
        // The spare position and first-target results of the overload are discarded by this
        // caller.
        return CheckSkillTargetExist(objActivity, dicS, ref dicTarget, ref point, ref bNoTarget, ref vec, ref fight);
    }

    /// <summary>
    /// Finds the entry in listObj nearest to the caster. -1 marks that no distance has been
    /// recorded yet.
    /// </summary>
    private void ChangeRotate(FightBase objActivity, List<FightBase> listObj)
    {
        float fDis = -1;
        FightBase fight = null;
        Vector3 objPoint = objActivity.m_Transform.position;
        for (int i = 0; i < listObj.Count; i++)
        {
            float fDis2 = Vector3.Distance(objPoint, listObj[i].m_Transform.position);
            if (fDis == -1 || fDis > fDis2)
            {
                fDis = fDis2;
                fight = listObj[i];
            }
        }
        if (fight != null)
            fight.m_Transform.LookAt(fight.m_Transform);
    }

    /// <summary>
    /// Maps a sub-skill's side and aim type to a note code: 7–9 for Mine, 10–12 for other sides.
    /// Any other aim type gives 0.
    /// </summary>
    private int GetMsgByAimType(SkillInfo info)
    {
        int iCode = 0;
        if (info.Side == Enum_EntitySide.Mine)
        {
            if (info.AimType == SkillEnum.AIM.General)
                iCode = 7;
            else if (info.AimType == SkillEnum.AIM.Soldier)
                iCode = 8;
            else if (info.AimType == SkillEnum.AIM.Office)
                iCode = 9;
        }
        else
        {
            if (info.AimType == SkillEnum.AIM.General)
                iCode = 10;
            else if (info.AimType == SkillEnum.AIM.Soldier)
                iCode = 11;
            else if (info.AimType == SkillEnum.AIM.Office)
                iCode = 12;
        }
        return iCode;
    }

    /// <summary>
    /// Fills dicTarget with one list per sub-skill, keyed by SonSkillID, and returns whether the
    /// skill may go ahead. On failure it may show a note, sends the caster to idle, and clears its
    /// skill data.
    /// </summary>
    public bool CheckSkillTargetExist(FightBase objActivity, Dictionary<int, SkillInfo> listSkill, ref Dictionary<int, List<FightBase>> dicTarget, ref Vector3 point, ref bool bNoTarget, ref Vector3 vecPos, ref FightBase fight, bool bBullet = false, Vector3 vecBombPos = new Vector3())
    {
        CharData charInfo = objActivity.m_CharData;
        // Dead or corpse casters, and those CheckStatus rejects, return false at once. CheckStatus
        // can also end a sing and show a note as side effects.
        if (charInfo == null || charInfo.m_enumState == Enum_CharState.Dead || charInfo.m_enumState == Enum_CharState.Corpse ||
            !CheckStatus(charInfo, objActivity, false))
            return false;

        bool bCastSkill = false;
        dicTarget.Clear();

        int side = 0;
        if (objActivity.m_CharData.m_enumSide == Enum_EntitySide.Mine)
            side = 1;
        else
            side = 0;

        Enum_EntitySide battral = (Enum_EntitySide)side;
        // The side is rebuilt through the 0/1 mapping (Mine becomes value 1, any other side 0)
        // before the army-centre list is chosen.
        ChangeRotate(objActivity, (battral == Enum_EntitySide.Mine ? CSSkillData.GetArmyCenterBySide(Enum_EntitySide.Mine) : CSSkillData.GetArmyCenterBySide(Enum_EntitySide.Enemy)));
        int iMsgID = 0;
        // Sub-skills are read by keys 1..Count, so the keys must run from 1 with no gaps or the
        // lookup throws.
        for (int i = 1; i <= listSkill.Count; i++)
        {
            SkillInfo info = listSkill[i];

            if (info.m_bNoTarget)
                bNoTarget = true;

            // bCastSkill, once true, stays true for the rest of the loop. A Revive catch or
            // AimCanNone lets the skill go ahead even with empty lists.
            bCastSkill = bCastSkill || (info.CatchType == SkillEnum.CatchType.Revive || info.AimCanNone ? true : false);
            // A betrayed caster's JueDou special sub-skill counts as castable and skips targeting,
            // so it adds no dicTarget entry.
            if (objActivity.m_HeroFightData.bBetray && info.SkillType == SkillEnum.SkillType.Special && info.SpecialName == SkillEnum.Special.JueDou)
            {
                bCastSkill = true;
                continue;
            }

            int iSideVal = 0;
            // For a betrayed caster, Enemy maps to side value 0 and anything else to 1. Otherwise
            // the caster's own side value is used.
            if (objActivity.m_HeroFightData.bBetray)
            {
                if (charInfo.m_enumSide == Enum_EntitySide.Enemy)
                    iSideVal = 0;
                else
                    iSideVal = 1;
            }
            else
                iSideVal = (int)charInfo.m_enumSide;

            Enum_EntitySide eSide = (Enum_EntitySide)iSideVal;

            // The resolved side is written into the shared SkillInfo, so later readers such as
            // GetMsgByAimType see it. With "Self" the side is kept. Otherwise Enemy becomes Mine
            // and any other side becomes Enemy.
            info.Side = (info.EffectSide.Equals("Self") ? eSide : (eSide == Enum_EntitySide.Enemy ? Enum_EntitySide.Mine : Enum_EntitySide.Enemy));

            // Sub-skills with a trigger time are not main skills. The flag changes how CalcByParam
            // evaluates expressions.
            bool bMain = (info.TriggerTimeID > 0 ? false : true);
            // A new search happens for the first sub-skill, for a scope that differs from the
            // previous one, or when the previous sub-skill has no list to reuse.
            if (i == 1 || !CheckSameEffectScop(listSkill[i - 1], listSkill[i]) || !dicTarget.ContainsKey(listSkill[i - 1].SonSkillID))
            {
                List<FightBase> list = null;
                if (info.CatchType == SkillEnum.CatchType.Distance)
                {
                    // The Distance catch also writes the aim point into point for the caller.
                    list = CatchByDistance(objActivity, info.Side, info.AimType, info.Distance, info.MaxRadius, out point);
                }
                else
                {
                    list = CalcForObject(bMain, objActivity, info, ref vecPos, ref fight, bBullet, vecBombPos);
                }
                if (list != null && list.Count > 0)
                {
                    // With m_IsArmyAll, each caught unit is replaced by every hero in its army,
                    // without duplicates and skipping null entries.
                    if (info.m_IsArmyAll == 1)
                    {
                        List<FightBase> listR = new List<FightBase>();
                        for (int k = 0; k < list.Count; k++)
                        {
                            List<FightBase> listHeroManager = list[k].m_army.m_lstHero;
                            for (int j = 0; j < listHeroManager.Count; j++)
                            {
                                if (listHeroManager[j] != null && !listR.Contains(listHeroManager[j]))
                                    listR.Add(listHeroManager[j]);
                            }
                        }
                        // Dictionary.Add throws on a duplicate key, so SonSkillID must be unique
                        // within one skill.
                        dicTarget.Add(info.SonSkillID, listR);
                    }
                    else
                    {
                        dicTarget.Add(info.SonSkillID, list);
                    }
                }
                else if (!bCastSkill)
                {
                    #region-飘字提示
                    // The first empty sub-skill, while nothing allows an empty cast, records its
                    // note code and stops the loop.
                    iMsgID = GetMsgByAimType(info);
                    #endregion
                    break;
                }
            }
            else if (info.CatchType != SkillEnum.CatchType.Revive)
                dicTarget.Add(info.SonSkillID, dicTarget[listSkill[i - 1].SonSkillID]);
        }

        // Fails when some sub-skill has no list and neither an empty cast nor a no-target
        // sub-skill allows it. Example: three sub-skills where the second finds nobody leave 1
        // entry, and 1 ≠ 3 fails.
        if ((dicTarget.Count != listSkill.Count && !bCastSkill) && !bNoTarget)
        {
            if (charInfo.m_enumSide == Enum_EntitySide.Mine || objActivity.m_HeroFightData.bBetray)
            {
                // The note is shown only for the Mine side or for a betrayed caster, using both
                // the code and the skill's hint ID.
                ShowSkillNote(iMsgID, objActivity, GetInst().GetSkillMsgId(objActivity));
            }
            objActivity.SkillEndToIdle();
            objActivity.f_pSkillData = null;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Builds one chain-lightning branch from the caster's bullet target to objTarget, when that
    /// bullet's configured type is "闪电链".
    /// </summary>
    private void CreateChainLightningBranch(FightBase objActivity, FightBase objTarget)
    {
        FightBase objFight = objActivity.m_SkillBulletTarget;

        if (objFight == null)
            return;

        string bulletName = objActivity.GetBulletName(objFight);

        if (string.IsNullOrEmpty(bulletName))
            return;

        // The bullet name selects a row in Bullet_Client, which gives both the type and the prefab
        // list.
        ConfigRow bulletInfo = ConfigData.GetValue("Bullet_Client", bulletName);
        string bulletTpe = bulletInfo.GetValue("BulletType");

        if (bulletTpe == "闪电链" && objFight != null)
        {
            Transform tranPoint = (objActivity.m_BoneInfo.BulletLinePoint == null ? objActivity.m_BoneInfo.AttackPoint[objActivity.m_uCurAttackPointIndex] : objActivity.m_BoneInfo.BulletLinePoint);

            if (tranPoint != null)
            {
                string sBulletName = bulletInfo.GetValue("BulletPrefab");
                // The prefab path is the second comma-separated entry, so BulletPrefab needs at
                // least two entries.
                string[] strList = sBulletName.Split(',');

                GameObject goBullet = CSPrefabMgr.f_instance.CreateGameObjectByPath(strList[1]);
                goBullet.transform.SetParent(objActivity.gameObject.transform);
                goBullet.transform.localScale = Vector3.one;
                goBullet.transform.localPosition = Vector3.one;

                // The branch is recorded in the caster's m_lstChainLightningBranch list.
                objActivity.m_lstChainLightningBranch.Add(goBullet);

                UVChainLightning uvLingText = goBullet.GetComponent<UVChainLightning>();
                // An empty "TargetPoint" anchor is created on each end the first time and reused
                // after that.
                if (objTarget.m_goLightingPoint == null)
                {
                    GameObject goTargetPoint = new GameObject();
                    goTargetPoint.name = "TargetPoint";
                    objTarget.m_goLightingPoint = goTargetPoint;
                }
                if (objFight.m_goLightingPoint == null)
                {
                    GameObject goTargetPoint = new GameObject();
                    goTargetPoint.name = "TargetPoint";
                    objFight.m_goLightingPoint = goTargetPoint;
                }
                // The branch runs from the bullet target's anchor to the new target's anchor.
                uvLingText.start = objFight.m_goLightingPoint.transform;
                if (objTarget.m_BoneInfo != null && objTarget.m_BoneInfo._LinkPoint != null)
                {
                    // The target anchor is parented to the link bone when there is one, otherwise
                    // to the unit's root, and then reset to zero offset.
                    objTarget.m_goLightingPoint.transform.SetParent(objTarget.m_BoneInfo._LinkPoint);
                }
                else
                {
                    objTarget.m_goLightingPoint.transform.SetParent(objTarget.transform);
                }
                objTarget.m_goLightingPoint.transform.localPosition = Vector3.zero;
                objTarget.m_goLightingPoint.transform.localScale = Vector3.one;
                objTarget.m_goLightingPoint.transform.localEulerAngles = Vector3.zero;

                uvLingText.target = objTarget.m_goLightingPoint.transform;
                goBullet.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows a skill note only while the hero's show flag is set. An empty sCode shows the numeric
    /// note, otherwise the note with the string ID.
    /// </summary>
    private void ShowSkillNote(int iCode, FightBase hero, string sCode = "")
    {
        if (hero.m_HeroFightData.m_bShowSkillNote)
        {
            bool bLog = false;
            if (sCode.Equals(string.Empty))
                BattleUIManger.GetInst().ShowNote(iCode, hero, ref bLog);
            else
                BattleUIManger.GetInst().ShowNote(sCode);
        }
        // The flag is cleared even when no note was shown, so later notes stay hidden until
        // something sets the flag again.
        hero.m_HeroFightData.m_bShowSkillNote = false;
    }

    /// <summary>
    /// Returns true, meaning search again, when there are no cached targets or any cached target is
    /// dead, a corpse, or in a duel.
    /// </summary>
    private bool ReCollectTarget(FightBase objActivity)
    {
        if (objActivity.m_dicSkillTarget.Count > 0)
        {
            foreach (int iKey in objActivity.m_dicSkillTarget.Keys)
            {
                List<FightBase> list = objActivity.m_dicSkillTarget[iKey];
                for (int j = 0; j < list.Count; j++)
                {
                    CharData charInfo = list[j].m_CharData;
                    if (charInfo == null || charInfo.m_enumState == Enum_CharState.Dead || charInfo.m_enumState == Enum_CharState.Corpse ||
                        (list[j].m_SpecialSkill != null && list[j].m_SpecialSkill.m_bJueDou))
                        return true;
                }
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Plays the action visuals of sub-skill 1: Effect11 for fEffectTime and ActionEffect with
    /// duration 0, each only when its ID is positive.
    /// </summary>
    public void DoSkillActionEffect(FightBase objActivity, bool bTrigger = false)
    {
        SkillBaseInfo baseInfo = null;
        if (bTrigger)
            baseInfo = objActivity.m_HeroFightData.m_triggerSkill;
        else
            baseInfo = SkillDataManager.GetInst().GetSkillBaseInfoByCharData(objActivity.m_CharData);

        if (baseInfo == null)
            return;

        Dictionary<int, SkillInfo> listSkill = SkillDataManager.GetInst().GetInstByID(baseInfo.ID);

        SkillInfo info = listSkill[1];
        if (info.Effect11 > 0)
            objActivity.m_SkillEffect.AddSkillEffect(info, null, info.fEffectTime, info.Effect11, true);

        if (info.ActionEffect > 0)
            objActivity.m_SkillEffect.AddSkillEffect(info, null, 0, info.ActionEffect, true);
    }

    /// <summary>
    /// Collects targets for a skill that has no caster and activates it with a null caster and a
    /// zero position.
    /// </summary>
    public void ActivityBattleSkill(SkillBaseInfo baseInfo)
    {
        int iSkillID = baseInfo.ID;
        Dictionary<int, SkillInfo> dicS = SkillDataManager.GetInst().GetInstByID(iSkillID);
        Vector3 vec = Vector3.zero;
        Dictionary<int, List<FightBase>> dicTarget = new Dictionary<int, List<FightBase>>();
        for (int i = 1; i <= dicS.Count; i++)
        {
            SkillInfo info = dicS[i];

            // With no caster, "Self" means Mine and every other effect side means Enemy.
            info.Side = (info.EffectSide.Equals("Self") ? Enum_EntitySide.Mine : Enum_EntitySide.Enemy);
            bool bMain = (info.TriggerTimeID > 0 ? false : true);
            Vector3 vecBomb = Vector3.zero;
            FightBase fihgt1 = null;
            // CalcForObject runs with a null caster, so there is no army centre and no
            // first-target check.
            List<FightBase> list = CalcForObject(bMain, null, info, ref vecBomb, ref fihgt1);
            if (list != null && list.Count > 0)
            {
                // Army expansion works as in CheckSkillTargetExist, but sub-skills that find
                // nobody are left out without failing the skill.
                if (info.m_IsArmyAll == 1)
                {
                    List<FightBase> listR = new List<FightBase>();
                    for (int k = 0; k < list.Count; k++)
                    {
                        List<FightBase> listHeroManager = list[k].m_army.m_lstHero;
                        for (int j = 0; j < listHeroManager.Count; j++)
                        {
                            if (!listR.Contains(listHeroManager[j]))
                                listR.Add(listHeroManager[j]);
                        }
                    }
                    dicTarget.Add(info.SonSkillID, listR);
                }
                else
                {
                    dicTarget.Add(info.SonSkillID, list);
                }
            }
        }
        SkillManager.GetInst().ActivitySkill(dicS, null, vec, dicTarget, baseInfo);
    }

    /// <summary>
    /// Returns one range object per sub-skill from ShowSkillRangeInScene, skipping nulls. The skill
    /// info must exist here, because its ID is read without a null check.
    /// </summary>
    public List<GameObject> ShowSkillRange(List<FightBase> lstSkillTarget, FightBase objActivity, bool bTrigger = false)
    {
        List<GameObject> goList = new List<GameObject>();
        CharData charInfo = objActivity.m_CharData;
        SkillBaseInfo baseInfo = null;
        if (!bTrigger)
            baseInfo = SkillDataManager.GetInst().GetSkillBaseInfoByCharData(charInfo);
        else
            baseInfo = objActivity.m_HeroFightData.m_triggerSkill;
        int iSkillID = baseInfo.ID;
        Dictionary<int, SkillInfo> dicS = SkillDataManager.GetInst().GetInstByID(iSkillID);
        for (int i = 1; i <= dicS.Count; i++)
        {
            SkillInfo skillInfo = dicS[i];
            GameObject goRange = ShowSkillRangeInScene(lstSkillTarget, objActivity, skillInfo);
            if (goRange != null)
                goList.Add(goRange);
        }
        return goList;
    }

    private GameObject ShowSkillRangeInScene(List<FightBase> lstSkillTarget, FightBase objActivity, SkillInfo skillInfo)
    {
        List<FightBase> listRes = new List<FightBase>();
        GameObject goRange = null;
        for (int i = 0; i < listRes.Count; i++)
        {
            lstSkillTarget.Add(listRes[i]);
        }

        if (goRange != null)
            goRange.transform.position = new Vector3(goRange.transform.position.x, 0.5f, goRange.transform.position.z);
        return goRange;
    }

    /// <summary>
    /// Runs the caster's current skill, or its trigger skill when bTrigger is true. It decides
    /// whether to reuse cached targets or search again, and passes everything to SkillManager.
    /// </summary>
    public void ActivitySkill(FightBase objActivity, bool bTrigger = false, bool bBullet = false, Vector3 vecBombPos = new Vector3())
    {
        CharData charInfo = objActivity.m_CharData;
        if (charInfo == null || charInfo.m_enumState == Enum_CharState.Dead || charInfo.m_enumState == Enum_CharState.Corpse ||
             charInfo.m_enumState == Enum_CharState.Dizzy || !CheckStatus(charInfo, objActivity, true))
        {
            // m_bCalcSkillEffectEnd marks that this skill's effect calculation is finished, so
            // anything waiting on it can continue even though nothing was cast.
            objActivity.m_HeroFightData.m_bCalcSkillEffectEnd = true;
            return;
        }
        SkillBaseInfo baseInfo = null;
        if (!bTrigger)
            baseInfo = SkillDataManager.GetInst().GetSkillBaseInfoByCharData(charInfo);
        else
            baseInfo = objActivity.m_HeroFightData.m_triggerSkill;
        if (baseInfo == null)
        {
            objActivity.m_HeroFightData.m_bCalcSkillEffectEnd = true;
            return;
        }
        // Records the skill now running on the hero data. The caster-level m_iCurSkillID is
        // compared just below.
        objActivity.m_HeroFightData.m_iCurSkillId = baseInfo.ID;
        int iSkillID = baseInfo.ID;
        Dictionary<int, SkillInfo> dicS = SkillDataManager.GetInst().GetInstByID(iSkillID);

        //如果技能不相等 或者 重新查找技能目标
        if (iSkillID != objActivity.m_iCurSkillID || ReCatchTarget(dicS) || ReCollectTarget(objActivity))
        {
            // A new search is needed when the skill changed, when any sub-skill depends on
            // position (ReCatchTarget), or when the cached targets are gone or invalid
            // (ReCollectTarget).
            Vector3 vecPos = Vector3.zero;
            Dictionary<int, List<FightBase>> dicTarget = new Dictionary<int, List<FightBase>>();
            bool bNoTarget = false;
            Vector3 vec = Vector3.zero;
            FightBase fight = null;
            bool bCheck = CheckSkillTargetExist(objActivity, dicS, ref dicTarget, ref vecPos, ref bNoTarget, ref vec, ref fight, bBullet, vecBombPos);
            if (bCheck)
            {
                SkillManager.GetInst().ActivitySkill(dicS, objActivity, vecPos, dicTarget, baseInfo);
            }
            else
            {
                // A failed check still marks the effect calculation as finished.
                objActivity.m_HeroFightData.m_bCalcSkillEffectEnd = true;
            }

            // For bullets, chain branches are built only for the first entry the dictionary
            // yields.
            if (bBullet)
            {
                foreach (KeyValuePair<int, List<FightBase>> p in dicTarget)
                {
                    List<FightBase> iList = p.Value;
                    for (int i = 0; i < iList.Count; i++)
                    {
                        CreateChainLightningBranch(objActivity, iList[i]);
                    }
                    break;
                }
            }
        }
        else
        {
            // The cached point and targets from an earlier search are reused as they are.
            SkillManager.GetInst().ActivitySkill(dicS, objActivity, objActivity.m_vPoint, objActivity.m_dicSkillTarget, baseInfo);
            if (objActivity.m_CharData.m_enumState != Enum_CharState.Dead && objActivity.m_CharData.m_enumState != Enum_CharState.Corpse
                && bBullet)
            {
                foreach (KeyValuePair<int, List<FightBase>> p in objActivity.m_dicSkillTarget)
                {
                    List<FightBase> iList = p.Value;
                    for (int i = 0; i < iList.Count; i++)
                    {
                        CreateChainLightningBranch(objActivity, iList[i]);
                    }
                    break;
                }
            }
        }

        // A trigger skill with no action animation re-arms the waiting skill after 1.5 seconds.
        if (bTrigger && dicS[1].ActionID <= 0)
            TriggerManager.GetInst().TriggerWaitSkill(objActivity, false, 1.5f);
    }

    /// <summary>
    /// Returns true when any sub-skill's targets depend on position or timing: Distance or 扇面
    /// catch, DeliverHurt type, or no catch type with a scope other than "Self".
    /// </summary>
    private bool ReCatchTarget(Dictionary<int, SkillInfo> listSkill)
    {
        for (int i = 1; i <= listSkill.Count; i++)
        {
            SkillInfo info = listSkill[i];
            if (info.CatchType == SkillEnum.CatchType.Distance || info.CatchType == SkillEnum.CatchType.扇面 ||
                info.SkillType == SkillEnum.SkillType.DeliverHurt || (info.CatchType == SkillEnum.CatchType.None
                && !"Self".Equals(info.EffectScop)))
                return true;
        }
        return false;
    }

    public void HandleDie(FightBase objAttack, FightBase objAim)
    {
        SkillManager.GetInst().HandleDie(objAttack, objAim);
    }

    /// <summary>
    /// Returns true when the unit can act. Otherwise it picks a note code, ends any sing, shows the
    /// note for Mine-side units, and returns false.
    /// </summary>
    public bool CheckStatus(CharData heroData, FightBase obj, bool bStart = false)
    {
        int iShow = -1;
        // A stun, a cast ban not caused by singing, or a move ban on an official gives code 4 at
        // skill start and 2 otherwise.
        if (heroData.m_enumState == Enum_CharState.Dizzy || (heroData.m_SkillParam.m_iCastSkillForbid == 1 && !heroData.m_SkillParam.m_bCastSkillForbidForSing) ||
            (heroData.m_enumSubType == Enum_EntitySubType.Official && heroData.m_SkillParam.m_iMoveForbid == 1))
            iShow = (bStart ? 4 : 2);

        // A duel always forces code 2, overriding any earlier code.
        SpecialSkill skill = obj.m_SpecialSkill;
        if (skill != null && skill.m_bJueDou)
            iShow = 2;

        // Singing ends the sing and forces code 4, overriding any earlier code.
        if (obj.m_bSingState)
        {
            MainController.skillFunction.OnSkillSingEnd(obj);
            iShow = 4;
        }

        if (iShow == -1)
            return true;

        if (heroData.m_enumSide == Enum_EntitySide.Mine)
        {
            // During auto fighting, code 2 returns false without a note.
            if (iShow == 2 && MainController.bIsAutoFighting)
                return false;

            ShowSkillNote(iShow, obj);
        }
        return false;
    }

    /// <summary>
    /// Chooses the targets of one sub-skill from its effect scope and catch type, with the caster's
    /// army centre as reference point. Returns an empty list when a single target is not the
    /// caster's recorded first target.
    /// </summary>
    public List<FightBase> CalcForObject(bool bMain, FightBase objActivity, SkillInfo skillInfo, ref Vector3 vecPos, ref FightBase fight, bool bBullet = false, Vector3 vecBombPos = new Vector3())
    {
        List<FightBase> list = new List<FightBase>();
        Enum_EntitySide effectSide = skillInfo.Side;
        SkillEnum.CatchType eCatchType = skillInfo.CatchType;

        // objActivity may be null (ActivityBattleSkill). The centre is then null and
        // CatchAllByCamp returns its list without filtering out the caster.
        FightBase onCenter = objActivity == null ? null : objActivity.m_army.m_center;
        if ("All".Equals(skillInfo.EffectScop))
        {
            // The scopes map to CatchAllByCamp codes: All 3, Presence 2, Friend 1, and Hero or an
            // HPLess catch 5.
            list = CatchAllByCamp(onCenter, effectSide, skillInfo.AimType, 3, skillInfo.EffectSide);
        }
        else if ("Presence".Equals(skillInfo.EffectScop))
        {
            list = CatchAllByCamp(onCenter, effectSide, skillInfo.AimType, 2, skillInfo.EffectSide);
        }
        else if ("Friend".Equals(skillInfo.EffectScop))
        {
            list = CatchAllByCamp(onCenter, effectSide, skillInfo.AimType, 1);
        }
        else if ("Self".Equals(skillInfo.EffectScop))
        {
            CSSkillData.GetArmyCenterByIDAndSide(objActivity.m_CharData.m_iCharID, effectSide);
            list.AddRange(CSSkillData.GetArmyCenterByIDAndSide(objActivity.m_CharData.m_iCharID, effectSide));
        }
        else if ("Hero".Equals(skillInfo.EffectScop) || eCatchType == SkillEnum.CatchType.HPLess)
        {
            list = CatchAllByCamp(onCenter, effectSide, skillInfo.AimType, 5, string.Empty, skillInfo.Param);
        }
        else
        {
            list = GetObjByCatchType(skillInfo.SkillId, bMain, onCenter, skillInfo.CatchType, skillInfo.EffectScop, effectSide, skillInfo.AimType, skillInfo.Angle, skillInfo.MaxRadius, skillInfo.Distance, skillInfo, ref vecPos, ref fight, bBullet, vecBombPos);
        }
        // For an HPLess catch with a condition, EffectScop must be integer text giving the number
        // of targets. Otherwise int.Parse throws.
        if (eCatchType == SkillEnum.CatchType.HPLess && skillInfo.CatchCondition.Length > 0) //选取最低生命
            return ChooseByCondition(skillInfo.SkillId, skillInfo.CatchCondition, list, onCenter, bMain, int.Parse(skillInfo.EffectScop));
        else if (eCatchType == SkillEnum.CatchType.HPMax || eCatchType == SkillEnum.CatchType.HPLeast ||
            eCatchType == SkillEnum.CatchType.PolityMax || eCatchType == SkillEnum.CatchType.ControlMax ||
            eCatchType == SkillEnum.CatchType.CharmMax || eCatchType == SkillEnum.CatchType.ForceMax ||
            eCatchType == SkillEnum.CatchType.WisdomMax || eCatchType == SkillEnum.CatchType.HPPercentLeast)
            ChooseProperty(onCenter, skillInfo.CatchType, ref list);

        // A single result that is not the caster's recorded first target is dropped, keeping
        // single-target skills on that target. Random catches are exempt. Example: first target A,
        // result [B] gives [].
        if (objActivity != null && objActivity.f_pSkillData != null && objActivity.f_pSkillData.m_pFirstTargetFightBase != null && skillInfo.CatchType != SkillEnum.CatchType.Randoms
            && list.Count == 1 && objActivity.f_pSkillData.m_pFirstTargetFightBase != list[0])
        {
            list.Clear();
        }
        return list;
    }

    /// <summary>
    /// Fills lstSkillTarget with every sub-skill's targets, but only when SkillStateShow_Client
    /// sets ShowCollimation to non-zero for this skill.
    /// </summary>
    public void GetSkillCollimationTarget(List<FightBase> lstSkillTarget, bool bMain, FightBase objActivity, bool bTrigger, ref Vector3 vecPos, ref FightBase fight)
    {
        CharData charInfo = objActivity.m_CharData;
        SkillBaseInfo baseInfo = null;
        if (!bTrigger)
            baseInfo = SkillDataManager.GetInst().GetSkillBaseInfoByCharData(charInfo);
        else
            baseInfo = objActivity.m_HeroFightData.m_triggerSkill;

        // When no trigger skill is set, the current skill is used.
        if (baseInfo == null)
            baseInfo = SkillDataManager.GetInst().GetSkillBaseInfoByCharData(charInfo);

        if (baseInfo == null)
            return;
        int iSkillID = baseInfo.ID;
        // The config text must parse as an integer, or int.Parse throws.
        if (ConfigData.GetValue("SkillStateShow_Client") != null && int.Parse(ConfigData.GetValue("SkillStateShow_Client").GetValue(iSkillID.ToString(), "ShowCollimation")) != 0)
        {
            Dictionary<int, SkillInfo> dicS = SkillDataManager.GetInst().GetInstByID(iSkillID);
            for (int i = 1; i <= dicS.Count; i++)
            {
                SkillInfo skillInfo = dicS[i];
                GetSkillTarget(lstSkillTarget, bTrigger, objActivity, skillInfo, ref vecPos, ref fight);
            }
        }
    }

    /// <summary>
    /// Gathers the targets of all sub-skills into lstSkillTarget and sets bNoTarget when any
    /// sub-skill is marked as needing none.
    /// </summary>
    public void GetAllSkillTarget(List<FightBase> lstSkillTarget, bool bMain, FightBase objActivity, bool bTrigger, ref bool bNoTarget, ref Vector3 vecPos, ref FightBase fight)
    {
        CharData charInfo = objActivity.m_CharData;
        SkillBaseInfo baseInfo = null;
        if (!bTrigger)
            baseInfo = SkillDataManager.GetInst().GetSkillBaseInfoByCharData(charInfo);
        else
            baseInfo = objActivity.m_HeroFightData.m_triggerSkill;

        if (baseInfo == null)
            baseInfo = SkillDataManager.GetInst().GetSkillBaseInfoByCharData(charInfo);

        if (baseInfo == null)
            return;
        int iSkillID = baseInfo.ID;
        Dictionary<int, SkillInfo> dicS = SkillDataManager.GetInst().GetInstByID(iSkillID);
        for (int i = 1; i <= dicS.Count; i++)
        {
            SkillInfo skillInfo = dicS[i];
            if (skillInfo.m_bNoTarget)
                bNoTarget = true;
            GetSkillTarget(lstSkillTarget, bTrigger, objActivity, skillInfo, ref vecPos, ref fight);
        }
    }

    /// <summary>
    /// Returns the hint message ID of sub-skill 1 of the current skill, or "0" when the caster has
    /// no skill.
    /// </summary>
    public string GetSkillMsgId(FightBase objActivity)
    {
        CharData charInfo = objActivity.m_CharData;
        SkillBaseInfo baseInfo = SkillDataManager.GetInst().GetSkillBaseInfoByCharData(charInfo);


        if (baseInfo == null)
            baseInfo = SkillDataManager.GetInst().GetSkillBaseInfoByCharData(charInfo);


        if (baseInfo == null)
            return "0";
        int iSkillID = baseInfo.ID;
        Dictionary<int, SkillInfo> dicS = SkillDataManager.GetInst().GetInstByID(iSkillID);
        SkillInfo skillInfo = dicS[1];
        return skillInfo.m_sSkillHintMsgId;
    }

    /// <summary>
    /// Works like CalcForObject but without the first-target check. It works out the side itself
    /// and appends each target to lstSkillTarget only once.
    /// </summary>
    private void GetSkillTarget(List<FightBase> lstSkillTarget, bool bMain, FightBase objActivity, SkillInfo skillInfo, ref Vector3 vecPos, ref FightBase fight)
    {
        List<FightBase> list = new List<FightBase>();

        CharData charInfo = objActivity.m_CharData;

        int side = 0;
        if (objActivity.m_HeroFightData.bBetray)
        {
            if (charInfo.m_enumSide == Enum_EntitySide.Enemy)
                side = 0;
            else
                side = 1;
        }
        else
            side = (int)charInfo.m_enumSide;

        Enum_EntitySide eSide = (Enum_EntitySide)side;

        // Uses the same side rules as CheckSkillTargetExist, including betrayal, and writes the
        // result into the shared SkillInfo.
        skillInfo.Side = (skillInfo.EffectSide.Equals("Self") ? eSide : (eSide == Enum_EntitySide.Enemy ? Enum_EntitySide.Mine : Enum_EntitySide.Enemy));

        Enum_EntitySide effectSide = skillInfo.Side;
        SkillEnum.CatchType eCatchType = skillInfo.CatchType;
        if ("All".Equals(skillInfo.EffectScop))
        {
            list = CatchAllByCamp(objActivity.m_army.m_center, effectSide, skillInfo.AimType, 3, skillInfo.EffectSide);
        }
        else if ("Presence".Equals(skillInfo.EffectScop))
        {
            list = CatchAllByCamp(objActivity.m_army.m_center, effectSide, skillInfo.AimType, 2, skillInfo.EffectSide);
        }
        else if ("Friend".Equals(skillInfo.EffectScop))
        {
            list = CatchAllByCamp(objActivity.m_army.m_center, effectSide, skillInfo.AimType, 1);
        }
        else if ("Self".Equals(skillInfo.EffectScop))
        {
            CSSkillData.GetArmyCenterByIDAndSide(objActivity.m_CharData.m_iCharID, effectSide);
            list.AddRange(CSSkillData.GetArmyCenterByIDAndSide(objActivity.m_CharData.m_iCharID, effectSide));
        }
        else if ("Hero".Equals(skillInfo.EffectScop) || eCatchType == SkillEnum.CatchType.HPLess)
        {
            list = CatchAllByCamp(objActivity.m_army.m_center, effectSide, skillInfo.AimType, 5, string.Empty, skillInfo.Param);
        }
        else
        {
            list = GetObjByCatchType(skillInfo.SkillId, bMain, objActivity.m_army.m_center, skillInfo.CatchType, skillInfo.EffectScop, effectSide, skillInfo.AimType, skillInfo.Angle, skillInfo.MaxRadius, skillInfo.Distance, skillInfo, ref vecPos, ref fight);
        }
        if (eCatchType == SkillEnum.CatchType.HPLess && skillInfo.CatchCondition.Length > 0)
        {
            // ChooseByCondition clears list, so in this branch the copy loop below adds nothing.
            // The chosen units are appended without the duplicate check.
            lstSkillTarget.AddRange(ChooseByCondition(skillInfo.SkillId, skillInfo.CatchCondition, list, objActivity.m_army.m_center, bMain, int.Parse(skillInfo.EffectScop)));
        }
        else if (eCatchType == SkillEnum.CatchType.HPMax || eCatchType == SkillEnum.CatchType.HPLeast ||
            eCatchType == SkillEnum.CatchType.PolityMax || eCatchType == SkillEnum.CatchType.ControlMax ||
            eCatchType == SkillEnum.CatchType.CharmMax || eCatchType == SkillEnum.CatchType.ForceMax ||
            eCatchType == SkillEnum.CatchType.WisdomMax || eCatchType == SkillEnum.CatchType.HPPercentLeast)
            ChooseProperty(objActivity.m_army.m_center, skillInfo.CatchType, ref list);

        // Contains keeps the output free of duplicates when several sub-skills catch the same
        // unit.
        for (int i = 0; i < list.Count; i++)
        {
            if (!lstSkillTarget.Contains(list[i]))
                lstSkillTarget.Add(list[i]);
        }
    }

    /// <summary>
    /// Keeps units whose current HP is at or below a threshold worked out per unit, then returns up
    /// to iCount of them with opposing priority targets first.
    /// </summary>
    private List<FightBase> ChooseByCondition(int iSkillID, string sExpress, List<FightBase> listObj, FightBase objActivity, bool bMain, int iCount)
    {
        List<FightBase> listRes = new List<FightBase>();
        List<FightBase> listBeAttackFirst = new List<FightBase>();

        for (int i = 0; i < listObj.Count; i++)
        {
            // The threshold comes from the sExpress expression, evaluated for each candidate
            // against the caster.
            float fVal = SkillEffectCalc.GetInst().CalcByParam(iSkillID, bMain, sExpress, objActivity, listObj[i]);
            if (listObj[i].m_CharData.m_fCurHp <= fVal)
                listRes.Add(listObj[i]);

        }
        // Clears the caller's list object, so the caller sees it empty afterwards.
        listObj.Clear();
        listObj = null;

        //先找出优先攻击的
        for (int i = 0; i < listRes.Count; i++)
        {
            if (listRes[i].m_CharData.m_SkillParam.m_iBeAttackFirst == 1 && listRes[i].m_CharData.m_enumSide != objActivity.m_CharData.m_enumSide)
            {
                listBeAttackFirst.Add(listRes[i]);
                if (listBeAttackFirst.Count == iCount)
                    break;
            }
        }
        // Remaining slots are filled in list order. Example: iCount 2, qualifying [A, B*, C] with
        // B a priority target gives [B, A].
        if (listBeAttackFirst.Count < iCount)
        {
            for (int i = 0; i < listRes.Count; i++)
            {
                if (!listBeAttackFirst.Contains(listRes[i]))
                {
                    listBeAttackFirst.Add(listRes[i]);
                    if (listBeAttackFirst.Count == iCount)
                        break;
                }
            }
        }

        listRes.Clear();
        listRes = null;

        return listBeAttackFirst;
    }

    /// <summary>
    /// Returns the first unit flagged to be attacked first that belongs to a side other than the
    /// caster's, or null.
    /// </summary>
    private FightBase CheckBeAttackFirst(List<FightBase> listRst, FightBase objActivity)
    {
        for (int i = 0; i < listRst.Count; i++)
        {
            if (listRst[i].m_CharData.m_SkillParam.m_iBeAttackFirst == 1 && listRst[i].m_CharData.m_enumSide != objActivity.m_CharData.m_enumSide)
                return listRst[i];
        }
        return null;
    }

    /// <summary>
    /// Replaces listRst with the single unit that best matches eName, or the first opposing
    /// priority target if there is one. The list is unchanged when no unit qualifies.
    /// </summary>
    private void ChooseProperty(FightBase objActivity, SkillEnum.CatchType eName, ref List<FightBase> listRst)
    {
        float fVal = -1;
        FightBase objTarget = CheckBeAttackFirst(listRst, objActivity);
        if (objTarget == null)
        {
            for (int i = 0; i < listRst.Count; i++)
            {
                HeroBattleData hero = null;
                CharData charInfo = null;
                SkillParam param = listRst[i].m_CharData.m_SkillParam;
                if (listRst[i].m_CharData.m_enumType == Enum_EntityType.Hero)
                {
                    hero = listRst[i].m_HeroFightData;
                    charInfo = listRst[i].m_CharData;
                }
                // Lowest current HP wins. Ties keep the earlier unit, because the comparison is
                // strict.
                if (eName == SkillEnum.CatchType.HPLeast)
                {
                    if (fVal == -1 || fVal > listRst[i].m_CharData.m_fCurHp)
                    {
                        objTarget = listRst[i];
                        fVal = objTarget.m_CharData.m_fCurHp;
                    }
                }
                else if (eName == SkillEnum.CatchType.HPPercentLeast)
                {
                    // Compares current HP divided by max HP. Example: 300/1000 = 0.3 beats
                    // 500/1000 = 0.5 for the least case.
                    if (fVal == -1 || fVal > (listRst[i].m_CharData.m_fCurHp / listRst[i].m_CharData.m_fMaxHp))
                    {
                        objTarget = listRst[i];
                        fVal = listRst[i].m_CharData.m_fCurHp / listRst[i].m_CharData.m_fMaxHp;
                    }
                }
                else if (eName == SkillEnum.CatchType.HPPercentMax)
                {
                    if (fVal == -1 || fVal < (listRst[i].m_CharData.m_fCurHp / listRst[i].m_CharData.m_fMaxHp))
                    {
                        objTarget = listRst[i];
                        fVal = listRst[i].m_CharData.m_fCurHp / listRst[i].m_CharData.m_fMaxHp;
                    }
                }
                else
                {
                    // HPMax uses current HP. The stat cases use stat × (1 + ratio), for example
                    // force 100 with ratio 0.2 gives 120.
                    float f = -1;
                    if (eName == SkillEnum.CatchType.HPMax)
                        f = listRst[i].m_CharData.m_fCurHp;

                    // For non-heroes f stays -1 in stat cases and never beats the starting -1, so
                    // they cannot be chosen for a stat maximum.
                    if (charInfo != null && hero != null)
                    {
                        if (eName == SkillEnum.CatchType.PolityMax)
                        {
                            f = (hero.m_fPolity * (1 + param.PolityRatio));
                        }
                        else if (eName == SkillEnum.CatchType.ControlMax)
                        {
                            f = (charInfo.m_fControl * (1 + param.ControlRatio));
                        }
                        else if (eName == SkillEnum.CatchType.CharmMax)
                        {
                            f = (hero.m_fCharm * (1 + param.CharmRatio));
                        }
                        else if (eName == SkillEnum.CatchType.ForceMax)
                        {
                            f = (charInfo.m_fForce * (1 + param.ForceRatio));
                        }
                        else if (eName == SkillEnum.CatchType.WisdomMax)
                        {
                            f = (charInfo.m_fWisdom * (1 + param.WisdomRatio));
                        }
                    }
                    if (fVal < f)
                    {
                        objTarget = listRst[i];
                        fVal = f;
                    }
                }
            }
        }
        // The list is only replaced when a unit was found, so an empty or unmatched list is
        // returned as it is.
        if (objTarget != null)
        {
            listRst.Clear();
            listRst.Add(objTarget);
        }
    }

    /// <summary>
    /// Sends each catch type to its helper, working out the target count from the effect-scope
    /// expression where the type needs one.
    /// </summary>
    private List<FightBase> GetObjByCatchType(int iSkillID, bool bMain, FightBase objActivity, SkillEnum.CatchType eCatchType, string sEffectScope, Enum_EntitySide eSide, SkillEnum.AIM eAimType, int iAngle, int iRadius, float fDistance, SkillInfo skillInfo, ref Vector3 vecPos, ref FightBase fight, bool bBullet = false, Vector3 vecBombPos = new Vector3())
    {
        List<FightBase> list = null;
        // The listed catch types evaluate sEffectScope through CalcByParam to get a count. All
        // others use 0.
        int iCount = (eCatchType == SkillEnum.CatchType.Furthest || eCatchType == SkillEnum.CatchType.Nearest || eCatchType == SkillEnum.CatchType.Randoms || eCatchType == SkillEnum.CatchType.Target
            || eCatchType == SkillEnum.CatchType.None || eCatchType == SkillEnum.CatchType.扇面 || eCatchType == SkillEnum.CatchType.圆形 || eCatchType == SkillEnum.CatchType.矩形) ? ((int)SkillEffectCalc.GetInst().CalcByParam(iSkillID, bMain, sEffectScope, objActivity)) : 0;
        switch (eCatchType)
        {
            case SkillEnum.CatchType.Nearest:
                list = CatchByNearest(objActivity, eSide, eAimType, iCount, iAngle, iRadius, true, skillInfo.Param);
                break;
            case SkillEnum.CatchType.Furthest:
                list = CatchByNearest(objActivity, eSide, eAimType, iCount, iAngle, iRadius, false, skillInfo.Param);
                break;
            case SkillEnum.CatchType.Randoms:
                list = CatchByRandom(objActivity, eSide, eAimType, iCount, skillInfo, ref fight, bBullet, vecBombPos, sEffectScope);
                break;
            case SkillEnum.CatchType.扇面:
                list = CatchByRange(objActivity, eSide, eAimType, iAngle, iRadius, skillInfo.MinRadius, skillInfo.Param, iCount);
                break;
            case SkillEnum.CatchType.圆形:
                list = CatchByCircle(objActivity, eSide, eAimType, fDistance, iRadius, skillInfo.Param, iCount);
                break;
            case SkillEnum.CatchType.矩形:
                list = CatchByRectangle(objActivity, eSide, eAimType, fDistance, skillInfo.Length, skillInfo.Width, skillInfo.Param, iCount);
                break;
            case SkillEnum.CatchType.Target:
                List<FightBase> listTarget = GetGameObjectBySide(eSide, eAimType);
                // With Param "A" and at most one candidate, this returns the still-null list.
                if (listTarget.Count <= 1 && skillInfo.Param.Equals("A"))
                    return list;
                // The caster's own GetTargetCharacter picks one unit from the candidates. A null
                // pick gives an empty list.
                FightBase objT = objActivity.GetTargetCharacter(listTarget);
                list = new List<FightBase>();
                if (objT != null)
                    list.Add(objT);
                break;
            case SkillEnum.CatchType.目标范围:
                float fRangeX = 0, fRangeZ = 0;
                // The area width and depth are filled in by the helper but not returned from this
                // method.
                list = CatchByTargetPos(eSide, eAimType, skillInfo.EffectScop, skillInfo.m_sSkillBulletName, ref vecPos, ref fRangeX, ref fRangeZ);
                break;
            case SkillEnum.CatchType.ID:
                list = CatchByID(eSide, eAimType, skillInfo.EffectScop);
                break;
            default:
                // Other catch types return every valid unit on the side for the aim type.
                list = GetGameObjectBySide(eSide, eAimType);
                break;
        }
        return list;
    }

    /// <summary>
    /// Keeps the units whose character ID equals p read as an integer. Non-numeric p throws.
    /// </summary>
    private List<FightBase> CatchByID(Enum_EntitySide eSide, SkillEnum.AIM eAimType, string p)
    {
        List<FightBase> lstRes = new List<FightBase>();
        List<FightBase> list = GetGameObjectBySide(eSide, eAimType);
        int count = list.Count;
        int iID = int.Parse(p);
        for (int i = 0; i < count; i++)
        {
            if (list[i].m_CharData.m_iCharID == iID)
                lstRes.Add(list[i]);
        }
        return lstRes;
    }

    /// <summary>
    /// 按距离选取: the point lies fDistance ahead of the caster along its facing; every target
    /// within fRadius of it is caught, and the point is handed back so later ticks reuse it.
    /// </summary>
    public List<FightBase> CatchByDistance(FightBase objActivity, Enum_EntitySide eSide, SkillEnum.AIM eAim, float fDistance, float fRadius, out Vector3 targetPoint)
    {
        targetPoint = Vector3.zero;
        CharData charInfo = objActivity.m_CharData;
        if (charInfo == null || charInfo.m_enumState == Enum_CharState.Dead || charInfo.m_enumState == Enum_CharState.Corpse)
            return null;

        targetPoint = objActivity.m_Transform.position + objActivity.m_Transform.forward * fDistance;
        return CatchByPoint(targetPoint, objActivity, eSide, eAim, fRadius);
    }

    /// <summary>
    /// Returns the living units of the side within fRadius of targetPoint, edge included. Returns
    /// null, not an empty list, when the caster is dead or there are no candidates.
    /// </summary>
    public List<FightBase> CatchByPoint(Vector3 targetPoint, FightBase objActivity, Enum_EntitySide eSide, SkillEnum.AIM eAim, float fRadius)
    {
        CharData charInfo = objActivity.m_CharData;
        if (charInfo == null || charInfo.m_enumState == Enum_CharState.Dead || charInfo.m_enumState == Enum_CharState.Corpse)
            return null;

        List<FightBase> list = GetGameObjectBySide(eSide, eAim);
        if (list == null || list.Count == 0)
            return null;

        List<FightBase> res = new List<FightBase>();

        for (int i = 0; i < list.Count; i++)
        {
            FightBase obj = list[i];
            CharData charClient = obj.m_CharData;

            // Units in ResumeHero state are skipped along with dead and corpse ones.
            if (charClient.m_enumState != Enum_CharState.Dead && charClient.m_enumState != Enum_CharState.Corpse
                && charClient.m_enumState != Enum_CharState.ResumeHero)
            {
                float fDistance = Vector3.Distance(targetPoint, obj.m_Transform.position);
                if (fDistance <= fRadius)
                {
                    res.Add(obj);
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Returns the first hero, mine before enemy, that is not casting, move-banned, cast-banned
    /// (unless the ban comes from singing) or in a duel. Returns null when none qualifies.
    /// </summary>
    public FightBase GetActiviHero()
    {
        List<FightBase> list = new List<FightBase>();
        list.AddRange(CharacterInMap.m_listHeroFightMine);
        list.AddRange(CharacterInMap.m_listHeroFightEnemy);
        for (int i = 0; i < list.Count; i++)
        {
            FightBase obj = list[i];
            CharData charInfo = obj.m_CharData;
            if (charInfo.m_enumState != Enum_CharState.DoSkill && charInfo.m_enumState != Enum_CharState.ReadyToSkill
                && charInfo.m_SkillParam.m_iMoveForbid != 1 &&
                !(charInfo.m_SkillParam.m_iCastSkillForbid == 1 && !charInfo.m_SkillParam.m_bCastSkillForbidForSing) && !obj.m_SpecialSkill.m_bJueDou)
                return obj;
        }
        list.Clear();
        list = null;
        return null;
    }

    /// <summary>
    /// Gets side candidates for code iCode. For codes 1 and 4 it drops one unit that is either the
    /// caster or dead. With Param "A", a single remaining unit is not enough.
    /// </summary>
    private List<FightBase> CatchAllByCamp(FightBase objActivity, Enum_EntitySide eSide, SkillEnum.AIM aimType, int iCode = 3, string sEffectSide = "", string sParam = "")
    {
        List<FightBase> list = GetGameObjectBySide(eSide, aimType, Enum_EntitySubType.None, sEffectSide, iCode);

        if (objActivity == null)
            return list;

        CharData charInfo = objActivity.m_CharData;
        if (iCode == 1 || iCode == 4)
        {
            for (int i = 0; i < list.Count; i++)
            {
                CharData charClient = list[i].m_CharData;
                // && binds tighter than ||, so a unit matches when it is the caster (same type, ID
                // and side) or when it is dead, a corpse, or resuming.
                if (charInfo.m_enumType == charClient.m_enumType && charInfo.m_iCharID == charClient.m_iCharID &&
                    charInfo.m_enumSide == charClient.m_enumSide ||
                    (charClient.m_enumState == Enum_CharState.Dead || charClient.m_enumState == Enum_CharState.Corpse || charClient.m_enumState == Enum_CharState.ResumeHero))
                {
                    list.RemoveAt(i);
                    // Only the first match is removed, because of the break.
                    break;
                }
            }
        }
        // Param "A" needs more than one unit. Example: Friend scope where only one ally remains
        // returns an empty list.
        if (sParam != null && sParam.Equals("A") && list.Count == 1)
            list.Clear();

        return list;
    }

    /// <summary>
    /// A Hero aim returns only the caster. Otherwise it returns up to iCount units in the caster's
    /// forward cone, ordered by distance.
    /// </summary>
    public List<FightBase> CatchByNearest(FightBase objActivity, Enum_EntitySide eSide, SkillEnum.AIM eAimType, int iCount, int iAngle, int iRadius, bool bNearest = true, string sParam = "")
    {
        List<FightBase> lstRes = new List<FightBase>();

        if (eAimType == SkillEnum.AIM.Hero)
            lstRes.Add(objActivity);
        else
        {
            List<FightBase> list = GetGameObjectBySide(eSide, eAimType);
            if (list.Count <= 1 && sParam != null && sParam.Equals("A"))
                return lstRes;
            GetNearestList(objActivity, list, iCount, iAngle, iRadius, ref lstRes, bNearest);
        }
        return lstRes;
    }

    /// <summary>
    /// Priority targets go straight into listRst. Other units inside the cone are kept in test,
    /// ordered nearest or furthest first, and then fill the slots that remain.
    /// </summary>
    private void GetNearestList(FightBase objActivity, List<FightBase> objList, int iCount, int iAngle, int iRadius, ref List<FightBase> listRst, bool bNearest = true)
    {
        Vector3 objPoint = objActivity.m_Transform.position;
        List<FightBase> test = new List<FightBase>();
        for (int i = 0; i < objList.Count; i++)
        {
            FightBase obj = objList[i];
            if (obj == null)
                continue;

            CharData charClient = obj.m_CharData;
            if (objActivity != objList[i] && charClient.m_enumState != Enum_CharState.Dead && charClient.m_enumState != Enum_CharState.Corpse)
            {
                //判定攻击优先
                if (charClient.m_SkillParam.m_iBeAttackFirst == 1 && charClient.m_enumSide != objActivity.m_CharData.m_enumSide)
                {
                    // Once the count is reached by priority targets, the method returns at once
                    // without adding any cone units.
                    if (listRst.Count == iCount)
                        return;
                    listRst.Add(obj);
                }
                else
                {
                    //计算目标与释放者角度
                    float angle = Vector3.Angle(objActivity.m_Transform.localRotation * Vector3.forward, obj.m_Transform.position - objActivity.m_Transform.position);

                    //计算距离
                    float fDistance = Vector3.Distance(objActivity.m_Transform.position, obj.m_Transform.position);

                    // Inside means the angle from the caster's forward is under half of iAngle and
                    // the distance is under iRadius, both strict.
                    if (angle < iAngle / 2f && fDistance < iRadius)
                    {
                        test.Add(obj);
                    }

                    // One backward pass of swaps after each step moves a newly added unit to its
                    // sorted place, so test stays ordered.
                    for (int k = test.Count - 1; k > 0; k--)
                    {
                        float d1 = Vector3.Distance(objPoint, test[k].m_Transform.position);
                        float d2 = Vector3.Distance(objPoint, test[k - 1].m_Transform.position);

                        if (bNearest && (d1 < d2) || !bNearest && d1 > d2)
                        {
                            FightBase objTemp = test[k];
                            test[k] = test[k - 1];
                            test[k - 1] = objTemp;
                        }
                    }
                }
            }
        }

        // Example: iCount 3 with one priority target and test [B 2m, C 5m, D 7m] on nearest gives
        // [P, B, C].
        if (test.Count <= iCount - listRst.Count)
            listRst.AddRange(test);
        else
        {
            int iFree = iCount - listRst.Count;
            for (int i = 0; i < iFree; i++)
            {
                listRst.Add(test[i]);
            }
        }
    }

    /// <summary>
    /// A Hero aim returns only the caster. Otherwise Param1 and Param2 pick a CatchAllByCamp code,
    /// and the random helper chooses from that pool.
    /// </summary>
    private List<FightBase> CatchByRandom(FightBase objActivity, Enum_EntitySide eSide, SkillEnum.AIM eAimType, int iCount, SkillInfo skillInfo, ref FightBase fight, bool bBullet = false, Vector3 vecBombPos = new Vector3(), string sEffectScope = "")
    {
        List<FightBase> list = new List<FightBase>();
        if (eAimType == SkillEnum.AIM.Hero)
            list.Add(objActivity);
        else
        {
            // Presence with Friend gives 4, Friend alone 1, All 3, and anything else 5.
            int code = 5;
            if (skillInfo.Param1 == SkillEnum.AIM.Presence && skillInfo.Param2 == SkillEnum.AIM.Friend)
                code = 4;
            else if (skillInfo.Param2 == SkillEnum.AIM.Friend)
                code = 1;
            else if (skillInfo.Param1 == SkillEnum.AIM.All)
                code = 3;
            List<FightBase> objList = CatchAllByCamp(objActivity, eSide, eAimType, code, string.Empty, skillInfo.Param);
            CatchRandomList(objActivity, objList, iCount, ref list, bBullet, vecBombPos, sEffectScope);
        }

        // The first chosen unit is handed back through fight.
        if (list.Count > 0)
            fight = list[0];

        return list;
    }

    /// <summary>
    /// Picks up to iCount units from listObj: opposing priority targets first, then random picks,
    /// or nearest to the blast point for bullets.
    /// </summary>
    private void CatchRandomList(FightBase objActivity, List<FightBase> listObj, int iCount, ref List<FightBase> listRst, bool bBullet = false, Vector3 vecBombPos = new Vector3(), string sEffectScope = "")
    {
        // A non-empty sEffectScope replaces iCount with its integer value.
        if (!sEffectScope.Equals(string.Empty))
            iCount = int.Parse(sEffectScope);
        if (bBullet)
        {
            // For bullets, a bubble sort orders listObj by distance to vecBombPos, nearest first,
            // and changes the caller's list order.
            for (int i = 0; i < listObj.Count - 1; i++)
            {
                for (int j = 0; j < listObj.Count - 1 - i; j++)
                {
                    if (Vector3.Distance(vecBombPos, listObj[j + 1].transform.position) < Vector3.Distance(vecBombPos, listObj[j].transform.position))
                    {
                        FightBase objTemp = listObj[j];
                        listObj[j] = listObj[j + 1];
                        listObj[j + 1] = objTemp;
                    }
                }
            }
        }

        List<FightBase> list = new List<FightBase>();
        for (int i = 0; i < listObj.Count; i++)
        {
            CharData charClient = listObj[i].m_CharData;
            // Candidates must be alive, must not be the caster, and must be more than 1 unit from
            // vecBombPos.
            if (charClient.m_enumState != Enum_CharState.Corpse && charClient.m_enumState != Enum_CharState.Dead
                && listObj[i] != objActivity && Vector3.Distance(vecBombPos, listObj[i].transform.position) > 1.0f)
            {
                //判定攻击优先
                if (charClient.m_SkillParam.m_iBeAttackFirst == 1 && charClient.m_enumSide != objActivity.m_CharData.m_enumSide)
                {
                    if (listRst.Count == iCount)
                        return;
                    listRst.Add(listObj[i]);
                }
                else
                    list.Add(listObj[i]);
            }
        }
        int count = list.Count;
        // When the rest fit into the free slots, all of them are added.
        if (count <= (iCount - listRst.Count))
            listRst.AddRange(list);
        else
        {
            for (int i = (iCount - listRst.Count), j = 0; i > 0; i--, j++)
            {
                if (!bBullet)
                {
                    // Random.Range with int arguments excludes the upper bound, and each pick is
                    // removed so no unit is chosen twice. Example: 2 free slots from 5 gives 2
                    // distinct units.
                    int iPos = Random.Range(0, list.Count);
                    listRst.Add(list[iPos]);
                    list.RemoveAt(iPos);
                }
                else
                {
                    // Bullets take the nearest remaining units in sorted order instead.
                    listRst.Add(list[0]);
                    list.RemoveAt(0);
                }
            }
        }
    }

    /// <summary>
    /// Returns true when obj is in _list by reference.
    /// </summary>
    private bool GetDifObj(List<GameObject> _list, GameObject obj)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            if (obj == _list[i])
                return true;
        }
        return false;
    }

    /// <summary>
    /// CharacterInMap fills objArray with the units inside the target area and returns its centre,
    /// which is stored in vecPos.
    /// </summary>
    private List<FightBase> CatchByTargetPos(Enum_EntitySide eSide, SkillEnum.AIM eAimType, string EffectScop,
        string sSkillBulletName, ref Vector3 vecPos, ref float fRangeX, ref float fRangeZ)
    {
        List<FightBase> objArray = new List<FightBase>();
        List<FightBase> list = GetGameObjectBySide(eSide, eAimType);
        vecPos = CharacterInMap.CatchTargetPosList(eSide, list, EffectScop, sSkillBulletName, ref objArray, ref fRangeX, ref fRangeZ);
        return objArray;
    }

    /// <summary>
    /// A Hero aim returns only the caster. Otherwise it collects a sector, and with Param "A" at
    /// most one candidate gives an empty result.
    /// </summary>
    private List<FightBase> CatchByRange(FightBase objActivity, Enum_EntitySide eSide, SkillEnum.AIM eAimType, int iAngle, int iMaxRadius, int iMinRadius, string sParam, int iCount)
    {
        List<FightBase> listRes = new List<FightBase>();

        if (eAimType == SkillEnum.AIM.Hero)
            listRes.Add(objActivity);
        else
        {
            List<FightBase> list = GetGameObjectBySide(eSide, eAimType);

            if (sParam != null && sParam.Equals("A") && list.Count <= 1)
                return listRes;

            CatchRangeList(objActivity, list, iAngle, iMaxRadius, iMinRadius, iCount, ref listRes);
        }
        return listRes;
    }

    private List<FightBase> CatchByRectangle(FightBase objActivity, Enum_EntitySide eSide, SkillEnum.AIM eAimType, float fDistance, float fLength, float fWidth, string sParam, int iCount)
    {
        List<FightBase> listRes = new List<FightBase>();
        if (eAimType == SkillEnum.AIM.Hero)
            listRes.Add(objActivity);
        else
        {
            List<FightBase> list = GetGameObjectBySide(eSide, eAimType);
            CatchRectangleList(objActivity, list, fDistance, fLength, fWidth, iCount, ref listRes);
        }
        return listRes;
    }

    private List<FightBase> CatchByCircle(FightBase objActivity, Enum_EntitySide eSide, SkillEnum.AIM eAimType, float fDistance, int iRadius, string sParam, int iCount)
    {
        List<FightBase> listRes = new List<FightBase>();
        if (eAimType == SkillEnum.AIM.Hero)
            listRes.Add(objActivity);
        else
        {
            List<FightBase> list = GetGameObjectBySide(eSide, eAimType);

            CatchCircleList(objActivity, list, fDistance, iRadius, iCount, ref listRes);
        }
        return listRes;
    }

    /// <summary>
    /// Takes units inside the sector in list order, not by distance, up to iCount.
    /// </summary>
    private void CatchRangeList(FightBase objActivity, List<FightBase> listObj, int iAngle, int iMaxRadius, int iMinRadius, int iCount, ref List<FightBase> listRst)
    {
        for (int i = 0; i < listObj.Count; i++)
        {
            FightBase obj = listObj[i];
            CharData charClient = obj.m_CharData;
            if (charClient.m_enumState != Enum_CharState.Dead && charClient.m_enumState != Enum_CharState.Corpse)
            {

                //求角度
                float angle = Vector3.Angle(objActivity.m_Transform.localRotation * Vector3.forward, obj.m_Transform.position - objActivity.m_Transform.position);

                //求距离
                float fDistance = Vector3.Distance(objActivity.m_Transform.position, obj.m_Transform.position);

                // Distance must lie strictly between the min and max radius, and the angle must be
                // under half of iAngle.
                if (angle < iAngle / 2f && fDistance < iMaxRadius && fDistance > iMinRadius)
                {
                    // Every unit inside the sector gets its distance stored, even one left out
                    // because the count is already reached.
                    charClient.m_SkillParam.m_fDistance = fDistance;
                    if (listRst.Count < iCount)
                        listRst.Add(obj);
                }
            }
        }
    }

    private void CatchCircleList(FightBase objActivity, List<FightBase> listObj, float fDistance, int iRadius, int iCount, ref List<FightBase> listRst)
    {
        // The circle centre is the caster's forward direction scaled by fDistance, offset by the
        // caster's position.
        Vector3 vec = objActivity.m_Transform.position + objActivity.m_Transform.localRotation * Vector3.forward * fDistance;
        for (int i = 0; i < listObj.Count; i++)
        {
            FightBase obj = listObj[i];
            CharData charClient = obj.m_CharData;
            if (charClient.m_enumState != Enum_CharState.Dead && charClient.m_enumState != Enum_CharState.Corpse)
            {
                // A unit counts as inside only when it is closer to the centre than iRadius.
                // Example: radius 3 excludes a unit at exactly 3.
                float fLen = Vector3.Distance(vec, obj.m_Transform.position);
                if (fLen < iRadius)
                {
                    // The stored distance is measured from the caster, not from the circle centre.
                    charClient.m_SkillParam.m_fDistance = Vector3.Distance(objActivity.m_Transform.position, obj.m_Transform.position);

                    if (listRst.Count < iCount)
                        listRst.Add(obj);
                }
            }
        }
    }

    /// <summary>
    /// Tests units against a fWidth × fLength rectangle centred fDistance ahead of the caster and
    /// turned with it. Dead units are not filtered out. The first iCount inside, in list order, are
    /// taken.
    /// </summary>
    private void CatchRectangleList(FightBase objActivity, List<FightBase> listObj, float fDistance, float fLength, float fWidth, int iCount, ref List<FightBase> listRst)
    {
        // The rectangle vertices are in local space around the origin. The object positions are
        // converted into that local space before the test.
        Vector3 vec = objActivity.m_Transform.localRotation * Vector3.forward * fDistance;
        // The temporary GameObject supplies a transform, so positions can be converted into the
        // rectangle's local space.
        GameObject goTemp = new GameObject();
        MeshFilter meshFilter = goTemp.AddComponent<MeshFilter>();
        Mesh mesh = new Mesh();
        mesh.vertices = new Vector3[] {
                                new Vector3(-fWidth / 2,0,-fLength / 2),
                                new Vector3(fWidth / 2,0,-fLength / 2),
                                new Vector3(-fWidth / 2,0,fLength / 2),
                                new Vector3(fWidth / 2,0,fLength / 2)
                            };
        meshFilter.mesh = mesh;

        goTemp.transform.localEulerAngles = objActivity.transform.localEulerAngles;
        goTemp.transform.position = objActivity.m_Transform.position + vec;

        // Vertex 0 is (-w/2,-l/2), 1 is (w/2,-l/2), 2 is (-w/2,l/2) and 3 is (w/2,l/2). Each v is
        // the edge between two of them.
        Vector3 v1 = mesh.vertices[1] - mesh.vertices[0];
        Vector3 v2 = mesh.vertices[0] - mesh.vertices[2];
        Vector3 v3 = mesh.vertices[2] - mesh.vertices[3];
        Vector3 v4 = mesh.vertices[3] - mesh.vertices[1];

        for (int i = 0; i < listObj.Count; ++i)
        {
            FightBase objHero = listObj[i];
            Vector3 t1 = goTemp.transform.InverseTransformPoint(objHero.transform.position);
            // An angle of 90° or less means a non-negative dot product, so these checks pass when
            // local x is within ±fWidth/2 and local z within ±fLength/2, with height ignored.
            // Example: width 4, length 10, distance 5 covers 0–10 ahead and 2 to each side.
            if (Vector3.Angle(t1 - mesh.vertices[0], v1) <= 90
                && Vector3.Angle(t1 - mesh.vertices[1], -v1) <= 90
                && Vector3.Angle(t1 - mesh.vertices[0], -v2) <= 90
                && Vector3.Angle(t1 - mesh.vertices[2], v2) <= 90
                && Vector3.Angle(t1 - mesh.vertices[3], v3) <= 90
                && Vector3.Angle(t1 - mesh.vertices[2], -v3) <= 90
                && Vector3.Angle(t1 - mesh.vertices[3], -v4) <= 90
                && Vector3.Angle(t1 - mesh.vertices[1], v4) <= 90)
            {
                if (listRst.Count < iCount)
                    listRst.Add(objHero);
            }
        }
        // Object.Destroy is deferred to the end of the frame, so the helper object still exists
        // for the rest of this frame.
        Object.Destroy(goTemp);
    }
}
