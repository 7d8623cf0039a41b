/*
 * Turns skill and attack formula strings into battle numbers and applies the results as damage,
 * shields, rebounds and property changes. Placeholder tokens in a formula are replaced with caster
 * or target stats, then evaluated by Arithmetic.CAl. Damage entry points call CalcByParam, which
 * goes through HandleParamByLua and the Replace* helpers, and then through CalcHurt or
 * GetNormalHurt for crits, damage ratios, absorb shields and linked damage. Callers then get a
 * signed value to pass to FightScene.UpdateHP. ChangeProperty maps one skill's computed value to a
 * signed PropertyInfo that callers apply to the target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Code.Skill;
using Assets.Code.Army;
using Assets.Code.Tool;

public class SkillEffectCalc
{
    /// <summary>
    /// Fetched once when the singleton is built and reused for GetParamByLevel, UpdateHP and
    /// UpdateProperty, so FightScene's instance must already be usable when GetInst first
    /// constructs this class.
    /// </summary>
    private FightScene fightScene = FightScene.GetInst();
    /// <summary>
    /// One property change: which stat and by how much. Because this is a struct, an entry held in
    /// a List is a copy, so changing a stored value means writing a new PropertyInfo back into the
    /// list slot, as CalcAbsorbVal does.
    /// </summary>
    public struct PropertyInfo
    {
        public SkillEnum.Property eName;
        public float fVal;
        public PropertyInfo(SkillEnum.Property eProperty, float fProperty) { eName = eProperty; fVal = fProperty; }
        public void SetProperty(SkillEnum.Property eProperty, float fProperty) { eName = eProperty; fVal = fProperty; }
    }
    public SkillEffectCalc()
    { }
    private static SkillEffectCalc inst = null;
    /// <summary>
    /// Lazy singleton: the first call builds the instance and later calls return the same one.
    /// </summary>
    public static SkillEffectCalc GetInst()
    {
        if (inst == null)
        {
            inst = new SkillEffectCalc();
        }
        return inst;
    }
    //根据lua替换属性
    private string ReplaceHeroProertyByLua(int iSkillID, string sFormula, SkillParam skillParam, HeroBattleData charInfo, bool bAim, HeroInfo heroInfo, bool bMine, CharData chardata)
    {
        // Level stays 0 unless the formula contains an uppercase B anywhere, which also matches
        // Aim_B. NPC heroes take the scene's enemy level instead of their own skill level.
        int level = 0;
        if (sFormula.IndexOf("B") > -1)//技能等级
            level = charInfo.m_bNpcHero ? SceneInit.GetInst().GetEnemyLevel() : charInfo.GetCurSkillLevel();

        // Wisdom, force and control come from the CharData and polity and charm from the battle
        // data, each scaled by (1 + its ratio); for example wisdom 80 with WisdomRatio 0.25
        // becomes 100. Morale below 0 is passed as 0.
        string express = ReplaceHeroProperty(sFormula, bAim, level, chardata.m_fWisdom * (1 + skillParam.WisdomRatio), chardata.m_fForce * (1 + skillParam.ForceRatio), charInfo.m_fPolity * (1 + skillParam.PolityRatio), charInfo.m_fCharm * (1 + skillParam.CharmRatio), chardata.m_fControl * (1 + skillParam.ControlRatio), charInfo.m_fCurPower < 0 ? 0 : charInfo.m_fCurPower, chardata.m_fAttack, chardata.m_fMaxHp, chardata.m_iLevel);
        return express;
    }

    //人员属性级别
    private string ReplaceHeroProperty(string sExpress, bool iAim, int iSkillLevel, float fWisdom, float fForce, float fPolity, float fCharm, float fControl, float fCurPower, float fAttack, float fHp, int iHeroLevel)
    {
        // Control, force and wisdom are floored at 1, so a wisdom of 0.4 is substituted as 1,
        // while charm, polity and the rest go in unchanged.
        float fStandardControl = fControl > 1 ? fControl : 1;
        float fStandardForce = fForce > 1 ? fForce : 1;
        float fStandardWisdom = fWisdom > 1 ? fWisdom : 1;

        // Multi-letter tokens go first so that single-letter passes do not break them: Charm and
        // Control are replaced before C, so their leading C is never turned into the attack value.
        if (iAim == false)
        {
            sExpress = sExpress.Replace("Charm", fCharm.ToString());//魅力
            sExpress = sExpress.Replace("Control", fStandardControl.ToString());//统驭
            sExpress = sExpress.Replace("B", iSkillLevel.ToString());//技能等级
            sExpress = sExpress.Replace("A", fStandardWisdom.ToString());//智力
            sExpress = sExpress.Replace("C", fAttack.ToString());//攻击

            sExpress = sExpress.Replace("D", fHp.ToString());//生命

            // R is a second token for the same floored control value that Control uses.
            sExpress = sExpress.Replace("R", fStandardControl.ToString());//统驭
            sExpress = sExpress.Replace("F", fStandardForce.ToString());//武力
            sExpress = sExpress.Replace("L", iHeroLevel.ToString());//等级
            sExpress = sExpress.Replace("Polity", fPolity.ToString());//政治
            sExpress = sExpress.Replace("Morale", fCurPower.ToString());//士气
        }
        else
        {
            // Target branch: every token carries the Aim_ prefix, and Aim_Charm and Aim_Control
            // come before Aim_C so the shorter token does not cut into them.
            sExpress = sExpress.Replace("Aim_B", iSkillLevel.ToString());
            sExpress = sExpress.Replace("Aim_A", fStandardWisdom.ToString());
            sExpress = sExpress.Replace("Aim_Charm", fCharm.ToString());
            sExpress = sExpress.Replace("Aim_Control", fStandardControl.ToString());//统驭
            sExpress = sExpress.Replace("Aim_C", fAttack.ToString());

            sExpress = sExpress.Replace("Aim_D", fHp.ToString());
            sExpress = sExpress.Replace("Aim_R", fStandardControl.ToString());
            sExpress = sExpress.Replace("Aim_F", fStandardForce.ToString());
            sExpress = sExpress.Replace("Aim_L", iHeroLevel.ToString());
            sExpress = sExpress.Replace("Aim_Polity", fPolity.ToString());
            sExpress = sExpress.Replace("Aim_Morale", fCurPower.ToString());//士气
        }

        return sExpress;
    }

    //士兵属性级别
    private string ReplaceBaseProperty(string sExpress, bool iAim, float fMaxHP, float fHP, float fDEF, float fATK, float fBlockRatio)
    {
        if (iAim == false)
        {
            // MaxHP must be replaced before HP; otherwise the HP pass would rewrite the tail of
            // MaxHP and leave Max followed by a number.
            sExpress = sExpress.Replace("MaxHP", fMaxHP.ToString());
            sExpress = sExpress.Replace("HP", fHP.ToString());
            sExpress = sExpress.Replace("DEF", fDEF.ToString());
            sExpress = sExpress.Replace("ATK", fATK.ToString());
            sExpress = sExpress.Replace("BlockRatio", fBlockRatio.ToString());
        }
        else
        {
            // Same ordering rule for target tokens: Aim_MaxHP before Aim_HP.
            sExpress = sExpress.Replace("Aim_MaxHP", fMaxHP.ToString());
            sExpress = sExpress.Replace("Aim_HP", fHP.ToString());
            sExpress = sExpress.Replace("Aim_DEF", fDEF.ToString());
            sExpress = sExpress.Replace("Aim_ATK", fATK.ToString());
            sExpress = sExpress.Replace("Aim_BlockRatio", fBlockRatio.ToString());
        }

        return sExpress;
    }

    //根据lua替换属性
    private string ReplaceBaseProertyByLua(int iSkillID, string sFormula, FightBase fight, bool bAim = false)
    {
        // Soldier-level stats (HP, defence, attack, block) are filled first for any entity; only
        // heroes get the second, hero-stat pass below.
        CharData chardata = fight.m_CharData;
        string sRet = ReplaceBaseProperty(sFormula, bAim, chardata.m_fMaxHp, chardata.m_fCurHp, chardata.m_fDefence, chardata.m_fAttack, chardata.BlockRatio);

        sFormula = sRet;
        // The hero pass runs on the already partly substituted string, so tokens the base pass
        // consumed are gone before single letters like A or C are replaced.
        if (chardata.m_enumType == Enum_EntityType.Hero)
        {
            HeroBattleData FightcharData = fight.m_HeroFightData;

            bool bEnemyIsRobot = SceneInit.GetInst().BEnemyIsRobot();
            // The HeroInfo source depends on side: own heroes come from HeroData, robot enemies
            // from local data, and other enemies from the scene's enemy list.
            HeroInfo heroInfo = fight.m_CharData.m_enumSide == Enum_EntitySide.Mine ? HeroData.GetHeroInfo(fight.m_CharData.m_iCharID) : bEnemyIsRobot? HeroData.GetLocalHeroInfo(fight.m_CharData.m_iCharID, true) : SceneInit.GetInst().GetEnemyByID(fight.m_CharData.m_iCharID);
            sFormula = ReplaceHeroProertyByLua(iSkillID, sFormula, fight.m_CharData.m_SkillParam, FightcharData, bAim, heroInfo, fight.m_CharData.m_enumSide == Enum_EntitySide.Mine, fight.m_CharData);
        }
        // Any remaining C (or Aim_C for targets) becomes the entity level with one decimal, e.g.
        // level 12 gives 12.0. For non-heroes this is the only C substitution. For heroes the hero
        // pass has already put attack in place of C, so this line only meets a C that is still
        // left.
        sFormula = sFormula.Replace(bAim ? "Aim_C" : "C", string.Format("{0:F1}", chardata.m_iLevel));//等级

        return sFormula;
    }

    //计算武、智、统和
    private float GetPropertySum(HeroBattleData FightcharData, CharData chardata)
    {
        // Returns force + control + wisdom, clamped to 0 when the total is negative; e.g. 50 + 40
        // + (-100) gives 0.
        float sum = 0;
        sum = chardata.m_fForce + chardata.m_fControl + chardata.m_fWisdom;
        if (sum < 0)
            return 0;

        return sum;
    }

    //根据lua计算技能Formula
    public string HandleParamByLua(int iSkillID, string sFormula, FightBase objActivity = null, FightBase objAim = null, float fHurtVal = 0, int iSoldierDie = 0, int iHeroDie = 0)
    {
        CharData charAim = null;
        CharData charSelfIndex = null;

        // Damage dealt is injected with one decimal and clamped at 0, so a negative hurt value
        // becomes 0.0.
        if (sFormula.IndexOf("Hurt") > -1)
            sFormula = sFormula.Replace("Hurt", string.Format("{0:F1}", fHurtVal < 0 ? 0 : fHurtVal));
        if (sFormula.IndexOf("SoliderDieCount") > -1)
            sFormula = sFormula.Replace("SoliderDieCount", string.Format("{0:F1}", iSoldierDie));
        // Target-only aggregate tokens are resolved before any per-stat substitution, so Aim_X is
        // consumed here before the caster's X pass below could touch it.
        if (null != objAim)
        {
            charAim = objAim.m_CharData;
            // Aim_PropertySum is filled only for hero targets; for others the token stays in the
            // string.
            if (sFormula.IndexOf("Aim_PropertySum") > -1
               && charAim.m_enumType == Enum_EntityType.Hero)
            {
                sFormula = sFormula.Replace("Aim_PropertySum", string.Format("{0:F1}", GetPropertySum(objAim.m_HeroFightData, objAim.m_CharData)));            //技能敌人属性综合
            }
            if (sFormula.IndexOf("Aim_Distance") > -1)
            {
                // A configured skill distance above 0 wins; otherwise the live distance between
                // caster and target transforms is used, which needs objActivity to be set.
                float dis = charAim.m_SkillParam.m_fDistance <= 0 ? Vector3.Distance(objActivity.m_Transform.position, objAim.m_Transform.position) : charAim.m_SkillParam.m_fDistance;
                sFormula = sFormula.Replace("Aim_Distance", string.Format("{0:F1}", dis));//距离
            }
            if (sFormula.IndexOf("Aim_X") > -1)
            {
                sFormula = sFormula.Replace("Aim_X", string.Format("{0:F1}", fightScene.GetParamByLevel(charAim.m_iLevel)));
            }
        }
        if (null != objActivity)
        {
            charSelfIndex = objActivity.m_CharData;
            if (sFormula.IndexOf("Second") > -1)
                sFormula = sFormula.Replace("Second", string.Format("{0:F1}", objActivity.m_fIntervaltime));
            // Plain X is the level-based parameter of the caster, taken from
            // FightScene.GetParamByLevel.
            if (sFormula.IndexOf("X") > -1)
            {
                sFormula = sFormula.Replace("X", string.Format("{0:F1}", fightScene.GetParamByLevel(charSelfIndex.m_iLevel)));
            }
        }

        // The target pass must run before the caster pass. The caster pass replaces bare letters
        // such as A, B, C and L, which would break any Aim_ token still in the string. Dead,
        // corpse or 0-HP entities get no substitution, so their tokens stay in the string.
        if (charAim && charAim.m_enumState != Enum_CharState.Dead && charAim.m_enumState != Enum_CharState.Corpse && charAim.m_fCurHp > 0)
            sFormula = ReplaceBaseProertyByLua(iSkillID, sFormula, objAim, true);

        // The caster is substituted last with the non-prefixed tokens, under the same alive check
        // as the target.
        if (charSelfIndex && charSelfIndex.m_enumState != Enum_CharState.Dead && charSelfIndex.m_enumState != Enum_CharState.Corpse && charSelfIndex.m_fCurHp > 0)
            sFormula = ReplaceBaseProertyByLua(iSkillID, sFormula, objActivity);

        return sFormula;
    }

    /// <summary>
    /// Rolls a chance from a formula: a result of 0 counts as certain success. Otherwise a uniform
    /// roll in [0,1] must be at or below the value, so 0.3 passes about 30% of the time and
    /// anything at or above 1 always passes.
    /// </summary>
    public bool CalcRateByParam(int iSkillID, bool bMain, string sFormula, FightBase objActivity = null, FightBase objAim = null)
    {
        float fRet = CalcByParam(iSkillID, bMain, sFormula, objActivity, objAim);
        if (fRet == 0)
            return true;

        return UnityEngine.Random.Range(0.0f, 1.0f) <= fRet ? true : false;
    }

    /// <summary>
    /// Tells whether a formula that mentions Aim can still be evaluated once, without per-target
    /// values. It returns false when no SceneInit exists.
    /// </summary>
    public bool   CheckAimExpress(string sExpress)
    {
        if(SceneInit.GetInst() == null)
            return false;

        bool bEnemyness = SceneInit.GetInst().BEnemyIsRobot();

        // These aggregate target tokens are removed from the check and are not treated as
        // blocking, so a formula whose only Aim reference is one of them counts as
        // target-independent.
        string newExp = sExpress.Replace("Aim_batmanStar", string.Empty).Replace("Aim_PresenceHeroCount", string.Empty).Replace("Aim_PropertySum", string.Empty).Replace("Aim_SoldierNum", string.Empty).Replace("Aim_SoldierPower", string.Empty);
        // Against robot enemies, Aim_B and Aim_C are also ignored.
        if (bEnemyness)
            newExp = newExp.Replace("Aim_B", string.Empty).Replace("Aim_C", string.Empty);
        // True only if no other Aim token remains after stripping; for example "Aim_PropertySum*2"
        // passes but "Aim_HP*0.1" does not.
        if (newExp.IndexOf("Aim") < 0)
            return true;
  
        return false;
    }

    /// <summary>
    /// Thin wrapper that sends a fully substituted expression to Arithmetic.CAl.
    /// </summary>
    public float ArithmeticValue(string sExpress)
    {
        return Arithmetic.CAl(sExpress);
    }

    private float CheckNum(string sFormula)
    {
        float fRet = 0;

        // Only strings of up to 3 characters are tried as literal numbers, e.g. "0.5" or "10";
        // longer strings and anything that fails float.Parse return -1, which the caller treats as
        // "this is a formula".
        if (sFormula.Length > 3)
            return -1;
        try { fRet = float.Parse(sFormula); }
        catch (Exception)
        {
            fRet = -1;
        }

        return fRet;
    }

    //计算公式,
    public float CalcByParam(int iSkillID, bool bMainSkillF, string sFormula, FightBase objActivity = null, FightBase objAim = null, float fHurtVal = 0, int iSoldierDie = 0, int iHeroDie = 0, int iMultiple = 1)
    {
        // Null or empty formulas yield 0 with no multiplier applied.
        if (sFormula == null || sFormula.Length == 0)
            return 0;

        // Fast path: a short numeric literal skips all substitution and caster/target checks.
        float fRet = CheckNum(sFormula);
        if (fRet == -1)
        {
            // A formula is evaluated only for a living caster: a missing, 0-HP, dead or corpse
            // caster makes the result 0.
            if (objActivity == null || objActivity.m_CharData.m_fCurHp <= 0 || objActivity.m_CharData.m_enumState == Enum_CharState.Dead || objActivity.m_CharData.m_enumState == Enum_CharState.Corpse)
                return 0;//施放者是否死亡

            // Formulas that mention Aim also need a target with HP above 0; otherwise the result
            // is 0.
            if (sFormula.IndexOf("Aim") > -1)
            {
                if (objAim == null || objAim.m_CharData.m_fCurHp <= 0)
                    return 0;
            }
            string sLast = HandleParamByLua(iSkillID, sFormula, objActivity, objAim, fHurtVal, iSoldierDie, iHeroDie);
            fRet = ArithmeticValue(sLast);
        }
        else if (iMultiple == 2)
            return fRet;

        // iMultiple picks how skill multipliers apply. With 1 they apply to literals and formulas.
        // With 2 a literal returns unchanged above, but a formula is still multiplied. Any other
        // value skips them.
        float fMultiple = 0;
        if (iMultiple == 1 || iMultiple == 2)
        {
            // The multipliers are additive and only boost positive results. Example: result 100,
            // SkillMultiple 0.2, main skill with MainSkillMultiple 0.3 gives 100 × (1 + 0.5) =
            // 150.
            if (fRet > 0 && objActivity != null && objActivity.m_CharData.m_SkillParam.m_fSkillMultiple > 0)
                fMultiple = objActivity.m_CharData.m_SkillParam.m_fSkillMultiple;
            if (bMainSkillF && fRet > 0 && objActivity != null && objActivity.m_CharData.m_SkillParam.m_fMainSkillMultiple > 0)
                fMultiple += objActivity.m_CharData.m_SkillParam.m_fMainSkillMultiple;
        }

        return fRet * (1 + fMultiple);
    }

    //算规则效果数值函数，参数为传入的参数
    public float CalcByParam(string sFormula, float fVal)
    {
        // Evaluates a rule formula from one input value. A negative input returns 0 at once.
        if (fVal < 0)
            return 0;

        // The single input is bound only to the tokens the formula actually contains; the other
        // tokens are replaced with 0, e.g. "Hurt*0.2" with 50 gives 10.
        float Hurt = 0, TimeLong = 0, cure = 0;

        if (sFormula.IndexOf("Hurt") >= 0)
            Hurt = fVal;
        if (sFormula.IndexOf("TimeLong") >= 0)
            TimeLong = fVal;
        if (sFormula.IndexOf("cure") >= 0)
            cure = fVal;//治疗

        float fRet = ReplaceExpress(sFormula, Hurt, TimeLong, cure);
        // NaN or infinity, e.g. from a division by 0 inside the formula, is turned into 0.
        if (float.IsNaN(fRet) || float.IsInfinity(fRet))
            fRet = 0;

        return fRet;
    }
	
	/// <summary>
	/// Substitutes Hurt, TimeLong and cure (lowercase) with the three values and evaluates the
	/// result.
	/// </summary>
	private float ReplaceExpress( string sExpress, float A, float B, float C)
    {
	    sExpress = sExpress.Replace("Hurt", A.ToString());
		sExpress = sExpress.Replace("TimeLong", B.ToString());
		sExpress = sExpress.Replace("cure", C.ToString());
        return Arithmetic.CAl(sExpress);
	}

    //计算闪避伤害
    private bool CalcAvoidHurt(float fShield, FightBase objAim)
    {
        // Dodge roll: a shield chance of 0 or below never dodges. Otherwise a chance of 0.25
        // dodges when the uniform roll is at most 0.25, about 25% of the time, and marks the
        // target with an AvoidHurt note.
        if (fShield <= 0)
            return false;

        float fAvoid = UnityEngine.Random.Range(0.0f, 1.0f);
        bool bAvoid = fShield >= fAvoid;
        if (bAvoid)
        {
            objAim.m_PropertyNote.ChangePropertyNote(PropertyNote.ePropertyNoteType.AvoidHurt);

        }
        return bAvoid;
    }

    /// <summary>
    /// Runs incoming damage through the target's absorb shields and returns the damage left over.
    /// The total m_fAbsorb must be positive and at least one property entry must exist; otherwise
    /// the damage passes through untouched.
    /// </summary>
    public float CalcAbsorbVal(FightBase fight, float fHurt, bool bSkillF = false)
    {
        CharData charSelfIndex = fight.m_CharData;

        if (fHurt > 0 && charSelfIndex.m_SkillParam.m_fAbsorb > 0 && charSelfIndex.m_SkillParam.m_dicProperty.Count > 0)
        {
            float fNewHurt = fHurt;
            // The keys are copied first because removing ticks below can change m_dicProperty
            // during the loop. If the count changed and the current key is gone, the remaining
            // damage is returned at once.
            List<int> lstKeyName = new List<int>(charSelfIndex.m_SkillParam.m_dicProperty.Keys);
            int iCountDic = lstKeyName.Count;
            for (int i = 0; i < iCountDic; i++)
            {
                int iCurKeyName = lstKeyName[i];
                if (iCountDic != charSelfIndex.m_SkillParam.m_dicProperty.Count && !charSelfIndex.m_SkillParam.m_dicProperty.ContainsKey(iCurKeyName))
                    return fHurt;

                // Each key is a skill ID whose entries are scanned for Absorb shields; other
                // property kinds in the same list are skipped.
                List<SkillEffectCalc.PropertyInfo> Infos = charSelfIndex.m_SkillParam.m_dicProperty[iCurKeyName];
                for (int j = 0; j < Infos.Count; j++)
                {
                    if (Infos[j].eName == SkillEnum.Property.Absorb)
                    {
                        float fVal = Infos[j].fVal;
                        // The hit breaks this shield: its value is subtracted and the skill's
                        // ticks are removed from every hero in the armies tied to this character,
                        // then from the character itself. Example: 300 damage on a 100 shield
                        // leaves 200.
                        if (fHurt > fVal)
                        {
                            fHurt -= fVal;
                            List<CSArmy> lstArmy = CSArmyMgr.GetArmyByCharID(fight.m_CharData.m_iCharID, fight.m_CharData.m_enumSide);
                            for (int x = 0; x < lstArmy.Count; x++)
                            {
                                for(int y = 0;y < lstArmy[x].m_lstHero.Count; y ++)
                                    lstArmy[x].m_lstHero[y].m_ChangeProperty.DelTickBySkillD(iCurKeyName, true, false, true, true, true);
                            }
                            fight.m_ChangeProperty.DelTickBySkillD(iCurKeyName, true, false, true, true, true);
                        }
                        else
                        {
                            // The shield survives: the struct is rewritten in place with its
                            // remaining value, the total absorb drops and the mana shield display
                            // is refreshed. Example: 50 damage on a 100 shield leaves 50 and 0
                            // damage.
                            Infos[j] = new SkillEffectCalc.PropertyInfo(Infos[j].eName, fVal - fHurt);
                            charSelfIndex.m_SkillParam.m_fAbsorb -= fHurt;
                            fight.UpdateManaShield(charSelfIndex.m_SkillParam.m_fAbsorb);
                            fHurt = 0;
                        }
                    }
                }
            }

            // The absorbed amount (original minus remaining) is recorded as a negative HP note for
            // display, but only if something was absorbed.
            if (fight.m_PropertyNote != null && fNewHurt - fHurt > 0)
                fight.m_PropertyNote.ChangePropertyNote(SkillEnum.Property.HP, -(fNewHurt - fHurt));
            return fHurt;
        }

        return fHurt;
    }

    //反弹伤害，相当于普通攻击
    private void ReboundHurt(bool bMain, SkillEnum.ChangeProperty eName, FightBase objActivity, FightBase objAim, float fReboundVal, bool bSkillF)
    {
        // Sends reflected damage from the target back out. It does nothing when the target has no
        // skill tied to this property.
        SkillInfo skillInfo = objAim.m_ChangeProperty.GetSkillInfoByProperty(eName);
        if (skillInfo == null)
            return;

        // With no rebound targeting info, the reflected damage goes straight back at the attacker
        // through DirectHurt and is applied as negative HP.
        if (skillInfo.infoForRebound == null)
        {
            //士兵如果是士兵的反弹目标在后续的计算中会变化成单体
            float fVal = DirectHurt(fReboundVal, objAim, objActivity, bSkillF);
            fightScene.UpdateHP(objAim, objActivity, SkillEnum.SkillType.Hurt, fVal * -1, 1);
            return;
        }

        // With targeting info, only hero targets reflect. The target side on the shared
        // infoForRebound is set on each call: "Self" means the reflecting hero's side, anything
        // else means the attacker's side.
        if (objAim.m_CharData.m_enumType == Enum_EntityType.Hero)//士兵不能作为反弹目标
        {
            FightBase AimFight = objAim;
            skillInfo.infoForRebound.Side = skillInfo.infoForRebound.EffectSide.Equals("Self") ? objAim.m_CharData.m_enumSide : objActivity.m_CharData.m_enumSide;
            Vector3 vec = new Vector3();
            FightBase cc = null;
            // Each chosen object takes the full reflected amount separately; the amount is not
            // split among them.
            List<FightBase> lst = FightScene.GetInst().CalcForObject(bMain, AimFight, skillInfo.infoForRebound, ref vec, ref cc);
            for (int i = 0; i < lst.Count; i++)
            {
                float fVal = DirectHurt(fReboundVal, objAim, lst[i], bSkillF);
                fightScene.UpdateHP(objAim, lst[i], SkillEnum.SkillType.Hurt, fVal * -1, 1);
            }
        }
    }

    /// <summary>
    /// Chance roll: a rate of 0 or below never succeeds; otherwise the roll succeeds when the
    /// uniform value is at most the rate.
    /// </summary>
    private bool CastSkillF(float fRate)
    {
        if (fRate > 0)
        {
            float fRateVal = UnityEngine.Random.Range(0.0f, 1.0f);
            return fRateVal <= fRate;
        }
        return false;
    }


    //斩杀怒气破防时也调用该方法算伤害
    private float CalcHurt(ref bool bCritical, bool bMain, float fVal, FightBase objActivity, FightBase objAim, SkillInfo skillInfo, bool bSkill = false)
    {
        // Kill skills ignore the computed value and deal current HP + 10, so the hit is always
        // lethal. For example, a target at 250 HP takes 260.
        if (skillInfo.Hurt == SkillEnum.Hurt.Kill)
            Debug.Log("skillInfo.Hurt");
        float fRet = skillInfo.Hurt != SkillEnum.Hurt.Kill ? fVal : objAim.m_CharData.m_fCurHp + 10;
        // When the caller passes 0 or a negative value, e.g. because a multi-target formula could
        // not be evaluated once, the formula is evaluated again for this specific target.
        if (skillInfo.Hurt != SkillEnum.Hurt.Kill && fVal <= 0)
            fRet = CalcByParam(skillInfo.SkillId, bMain, skillInfo.GetEffectExpress(objActivity), objActivity, objAim);

        // The crit chance comes from the main or the triggered skill crit stat depending on bMain,
        // with negatives treated as 0. A crit doubles the value and reports back through
        // bCritical.
        float fCastCritical = bMain ? objActivity.m_CharData.m_SkillParam.m_fMainSkillCritical > 0 ? objActivity.m_CharData.m_SkillParam.m_fMainSkillCritical : 0 : objActivity.m_CharData.m_SkillParam.m_fTriggerSkillCritical > 0 ? objActivity.m_CharData.m_SkillParam.m_fTriggerSkillCritical : 0;
        if (CastSkillF(fCastCritical))
        {
            fRet = fRet * 2;
            bCritical = true;
        }

        // The target's skill damage ratio scales the hit: -0.3 gives 70%, 0.5 gives 150%. This
        // happens after the crit and before shields.
        fRet *= (1 + objAim.m_CharData.m_SkillParam.m_fSkillBearDamageRatio);

        // Shields only absorb positive non-kill damage, so kill skills always get through.
        if (fRet > 0 && objAim.m_CharData.m_SkillParam.m_fAbsorb > 0 && skillInfo.Hurt != SkillEnum.Hurt.Kill)
            fRet = CalcAbsorbVal(objAim, fRet, bSkill);

        // A linked target shares this damage through CalcConnect; this applies only to heroes with
        // an active connection.
        SpecialSkill special = objAim.m_SpecialSkill;
        if (special && special.m_bConnect && objAim.m_CharData.m_enumType == Enum_EntityType.Hero)
        {
            special.CalcConnect(fRet, objAim);
        }

        // The result is returned negated because UpdateHP takes a negative value as damage.
        return fRet * -1;
    }

    //对单个角色算技能伤害
    public void CalcByParam(bool bMain, SkillInfo skillInfo, FightBase objAim, FightBase objActivity, bool bSkill = false, float fDamageScale = 1)
    {
        CharData charAim = objAim.m_CharData;
        // Harmful skills (GoodOrNot == -1) do nothing on a target immune to debuffs or to damage.
        if (charAim == null || (skillInfo.GoodOrNot == -1 && (charAim.m_SkillParam.m_iDebuffEffectForbid == 1 || charAim.m_SkillParam.m_iHurtForbid == 1)))//免疫负效果
            return;

        // Damage immunity blocks every skill, including ones not marked harmful.
        if (charAim.m_SkillParam.m_iHurtForbid == 1)
        {
            return;
        }

        // The formula is evaluated against this one target. CalcHurt will evaluate again only if
        // this yields 0 or less.
        float fVal = CalcByParam(skillInfo.SkillId, bMain, skillInfo.GetEffectExpress(objActivity), objActivity, objAim);
        bool bCritical = false;
        // fDamageScale multiplies the final signed value, after crit, shields and links.
        float fhurt = CalcHurt(ref bCritical, bMain, fVal, objActivity, objAim, skillInfo, bSkill) * fDamageScale;
        if (skillInfo.BeAttackEffect1 > 0)
        {
            objAim.m_SkillEffect.AddSkillEffect(skillInfo);
        }

        // A target with AbsorbAndAddHurtHP turns the damage into healing by flipping the sign.
        if (objAim.m_CharData.m_SkillParam.m_iAbsorbAndAddHurtHP == 1)//奶人伤害
            fhurt = -fhurt;
        // The HP change is applied first, then AfterHurt gets the positive damage total so buffs
        // can scale from it.
        fightScene.UpdateHP(objActivity, objAim, skillInfo.SkillType, fhurt, -1, bSkill, false, true, bCritical);

        //buff技能判断，判断该伤害技能的buff技能有没有对自己进行伤害加成
        AfterHurt(bMain, skillInfo, fhurt * -1, objActivity, 0, 0);//伤害过后作用的类
    }

    //对多个角色算技能伤害
    public void CalcByParam(bool bMain, SkillInfo skillInfo, List<FightBase> listObj, FightBase objActivity, bool bSkill = false)
    {
        // This counter is passed to AfterHurt as the hero-death count.
        int iCountEffectCalc = 0;
        int iTotalSoldierDie = 0;
        float fHurt = 0;
        if (listObj != null && listObj.Count > 0)
        {

            float fVal = 0;
            // The formula is evaluated once for the whole group when possible. With no Aim token
            // only the caster is used. If CheckAimExpress allows it, the first target stands in
            // for all. Otherwise fVal stays 0, so CalcHurt evaluates the formula per target.
            int index = skillInfo.GetEffectExpress(objActivity).IndexOf("Aim");
            if (skillInfo.Hurt != SkillEnum.Hurt.Kill)
            {
                if (index < 0)
                {
                    fVal = CalcByParam(skillInfo.SkillId, bMain, skillInfo.GetEffectExpress(objActivity), objActivity);
                }
                else if (CheckAimExpress(skillInfo.GetEffectExpress(objActivity)) == true)
                    fVal = CalcByParam(skillInfo.SkillId, bMain, skillInfo.GetEffectExpress(objActivity), objActivity, listObj[0]);
            }

            for (int i = 0; i < listObj.Count; ++i)
            {
                CharData charAim = listObj[i].m_CharData;

                // Dead and corpse targets are skipped, so they add nothing to the damage total or
                // the kill count.
                if (charAim.m_enumState == Enum_CharState.Dead || charAim.m_enumState == Enum_CharState.Corpse)
                    continue;

                if (charAim == null || (skillInfo.GoodOrNot == -1 && (charAim.m_SkillParam.m_iDebuffEffectForbid == 1 || charAim.m_SkillParam.m_iHurtForbid == 1)))//免疫负效果
                    continue;

                if (charAim.m_SkillParam.m_iHurtForbid == 1)
                {
                    continue;
                }
                bool bCritical = false;
                // Every target gets its own crit roll, damage ratio and shield pass, even when
                // fVal was shared.
                float fCurHurtVal = CalcHurt(ref bCritical, bMain, fVal, objActivity, listObj[i], skillInfo, bSkill);

                // A kill is predicted before HP is applied: current HP plus the negative damage at
                // or below 0, e.g. 40 HP hit for -45 counts.
                if (charAim.m_fCurHp + fCurHurtVal <= 0)
                {
                    iTotalSoldierDie++;
                }

                // The signed damage is summed over all hit targets and passed to AfterHurt
                // negated, as a positive total.
                fHurt += fCurHurtVal;

                if (skillInfo.BeAttackEffect1 > 0)
                {
                    listObj[i].m_SkillEffect.AddSkillEffect(skillInfo);
                }

                fightScene.UpdateHP(objActivity, listObj[i], skillInfo.SkillType, fCurHurtVal, -1, bSkill, false, true, bCritical, skillInfo);
            }

            // Morale gained is kills × m_fAddMoraleByKillS, e.g. 3 kills at 2.5 give 7.5, and only
            // when both are positive.
            if (iTotalSoldierDie > 0 && objActivity.m_CharData.m_SkillParam.m_fAddMoraleByKillS > 0)//统计斩杀数量，添加士气
            {
                fightScene.UpdateMorale(objActivity, iTotalSoldierDie * objActivity.m_CharData.m_SkillParam.m_fAddMoraleByKillS);
            }

            AfterHurt(bMain, skillInfo, fHurt * -1, objActivity, iTotalSoldierDie, iCountEffectCalc);
        }
    }

    /// <summary>
    /// Applies the buff skills linked to a damage skill's KeyName back onto the caster, using the
    /// damage just dealt as the Hurt input.
    /// </summary>
    private void  AfterHurt(bool bMain, SkillInfo skillInfo, float fHurtVal, FightBase objActivity, int iSoldierDie, int iHeroDie)
    {
        List<SkillInfo> lstBuff = SkillDataManager.GetInst().GetBuffSkill(skillInfo.KeyName);
        if (lstBuff == null || lstBuff.Count == 0)
            return;

        for (int i = 0; i < lstBuff.Count; i++)
        {
            SkillInfo skillInfoBuff = lstBuff[i];
            // Harmful linked buffs are skipped when the caster is immune to debuffs or to damage.
            if ((skillInfoBuff.GoodOrNot == -1 && (objActivity.m_CharData.m_SkillParam.m_iDebuffEffectForbid == 1 || objActivity.m_CharData.m_SkillParam.m_iHurtForbid == 1)))//免疫技能负效果
                continue;

            // Only self-targeted linked skills are applied here; others in the list are ignored.
            if (skillInfoBuff.AimType == SkillEnum.AIM.Self)
            {
                SkillEffectCalc.PropertyInfo info = ChangeProperty(bMain, skillInfoBuff, objActivity, objActivity, 0, 0, fHurtVal, iSoldierDie, iHeroDie);
                // ChangeProperty returns None for a negative value or an unmatched property, and
                // such entries are skipped.
                if (info.eName == SkillEnum.Property.None)
                    continue;

                fightScene.UpdateProperty(skillInfoBuff.SkillId, objActivity, null, objActivity, false, true, info.eName, info.fVal, skillInfoBuff);
            }
        }
    }

    //直接伤害，反弹等
    public float DirectHurt(float fHurt, FightBase objActivity, FightBase objAim, bool bSkill = false)
    {
        //伤害加深伤害减免
        fHurt *= (1 + objAim.m_CharData.m_SkillParam.m_fSkillBearDamageRatio);

        // Direct damage (rebounds and similar) skips crit rolls but still runs through the skill
        // damage ratio, the absorb shields and linked damage, and returns a positive value.
        fHurt = CalcAbsorbVal(objAim, fHurt, bSkill);
        SpecialSkill special = objAim.m_SpecialSkill;

        if (special && special.m_bConnect && objAim.m_CharData.m_enumType == Enum_EntityType.Hero)
        {
            special.CalcConnect(fHurt, objAim);
        }
        return fHurt;
    }
    
    //普通攻击的伤害
    public float GetNormalHurt(float fHurt, FightBase fightBaseAttack, FightBase fightBaseAim)
    {
        // Normal-attack damage pipeline: flat bonus first, then the attacker's damage ratio, then
        // the target's bear ratio. Example: 100 + 20 = 120, × 1.5 = 180, × 0.8 = 144.
        CharData AttackCharData = fightBaseAttack.m_CharData;

        if (AttackCharData.m_SkillParam.m_fDamageValue != 0)
            fHurt += AttackCharData.m_SkillParam.m_fDamageValue;

        if (AttackCharData.DamageRatio != 0)
            fHurt *= (1 + AttackCharData.DamageRatio);

        fHurt *= (1 + fightBaseAim.m_CharData.BearDamageRatio);

        // Shields only run when there is positive damage and the target has absorb left.
        if (fHurt > 0 && fightBaseAim.m_CharData.m_SkillParam.m_fAbsorb > 0)
        {
            fHurt = CalcAbsorbVal(fightBaseAim, fHurt);
        }

        SpecialSkill special = fightBaseAim.m_SpecialSkill;
        if (special && special.m_bConnect && fightBaseAim.m_CharData.m_enumType == Enum_EntityType.Hero)
        {
            special.CalcConnect(fHurt, fightBaseAim);
        }

        // Rebound is a fraction of the damage after shields, e.g. 144 × 0.25 = 36. It is reflected
        // only if the attacker does not already carry a rebound dot from this target.
        float fReboundVal = fHurt * (fightBaseAim.m_CharData.m_SkillParam.m_fReboundRate);
        if (fReboundVal > 0 && fightBaseAim != null && fightBaseAttack != null && !fightBaseAttack.ContainsDot(fightBaseAim))
        {
            fightBaseAttack.BeHit(fReboundVal, fightBaseAim, Enum_BeHitType.beNormalHit, false);
            // The reflected amount is hit once right away and also queued as a dot whose interval
            // is total dot time / tick count, e.g. 3 s over 3 ticks = 1 s.
            fightBaseAttack.AddAttackDot(fightBaseAim, fReboundVal, fightBaseAim.m_CharData.m_SkillParam.m_fReboundDotTime / fightBaseAim.m_CharData.m_SkillParam.m_uReboundDotNum, fightBaseAim.m_CharData.m_SkillParam.m_uReboundDotNum, true);
        }

        // Lifesteal: the attacker heals AbsoreHP × damage, only when that product is positive.
        if (fightBaseAttack.m_CharData.m_SkillParam.m_fAbsoreHP * fHurt > 0)
            fightScene.HandleChangeHP(null, fightBaseAttack, fightBaseAttack.m_CharData.m_SkillParam.m_fAbsoreHP * fHurt);

        // Against a target with AbsorbAndAddHurtHP the sign flips, so the returned value heals.
        if (fightBaseAim.m_CharData.m_SkillParam.m_iAbsorbAndAddHurtHP == 1)//奶人伤害
            fHurt *= -1;

        return fHurt;
    }

    //公式参数属性值
    private float GetParamSum(Enum_EntitySide Side, ref float fParam)
    {
        // Returns the summed control of one side's units and adds each unit's level parameter into
        // fParam. Each branch uses a different source list.
        float fSum = 0;
        if (Side == Enum_EntitySide.Mine)
        {
            // For the player side, heroes and officials both count toward the control sum and the
            // level parameter total.
            List<FightBase> lstHeroMine = CharacterInMap.m_listHeroFightMine;
            for (int i = 0, icount = lstHeroMine.Count; i < icount; i++)
            {
                FightBase chara = lstHeroMine[i];
                fSum += chara.m_CharData.m_fControl;
                fParam += fightScene.GetParamByLevel(chara.m_CharData.m_iLevel);
            }
            List<FightBase> lstOfficialMine = CharacterInMap.m_listOfficialFightMine;
            for (int i = 0, icount = lstOfficialMine.Count; i < icount; i++)
            {
                FightBase chara = lstOfficialMine[i];
                fSum += chara.m_CharData.m_fControl;
                fParam += fightScene.GetParamByLevel(chara.m_CharData.m_iLevel);
            }
        }
        else if (Side == Enum_EntitySide.Enemy && MainController.m_EnumSceneKind == EnumSceneKind.Continuous)
        {
            // For enemies in a continuous scene, control is read from NPC_Common config for each
            // non-zero, still-alive hero ID and multiplied by the scene's property factor.
            List<int> lstHeroIds = SceneInit.GetInst().GetEnemyHerosIds(SceneBase.ms_uEnemyHeroIndex);
            int iEnemyLv = SceneInit.GetInst().GetEnemyLevel();//怪物等级
            int iHeroNum = 0;
            for (int i = 0, icount = lstHeroIds.Count; i < icount; i++)
            {
                if (lstHeroIds[i] != 0 && CharacterInMap.CheckSurvival(Side, lstHeroIds[i]))
                {
                    float fControl = float.Parse(ConfigData.GetValue("NPC_Common", lstHeroIds[i].ToString(), "Control")) * SceneInit.GetInst().GetPropertyFactor();
                    fSum += fControl;
                    iHeroNum++;
                }
            }
            // This branch assigns fParam instead of adding to it: the enemy level's parameter ×
            // the number of surviving heroes, e.g. 4.0 × 3 = 12.0.
            fParam = fightScene.GetParamByLevel(iEnemyLv) * iHeroNum;
        }
        else
        {
            // Every other side value, including enemies outside continuous scenes, uses the live
            // enemy hero and official lists.
            List<FightBase> lstHeroEnemy = CharacterInMap.m_listHeroFightEnemy;
            for (int i = 0, icount = lstHeroEnemy.Count; i < icount; i++)
            {
                FightBase chara = lstHeroEnemy[i];
                fSum += chara.m_CharData.m_fControl;
                fParam += fightScene.GetParamByLevel(chara.m_CharData.m_iLevel);
            }
            List<FightBase> lstOfficialEnemy = CharacterInMap.m_listOfficialFightEnemy;
            for (int i = 0, icount = lstOfficialEnemy.Count; i < icount; i++)
            {
                FightBase chara = lstOfficialEnemy[i];
                fSum += chara.m_CharData.m_fControl;
                fParam += fightScene.GetParamByLevel(chara.m_CharData.m_iLevel);
            }
        }

        return fSum;
    }
    
    /// <summary>
    /// Normal-hit formulas bind six positional values to tokens A, B, C, D, X and R through
    /// NormalHurtExp.
    /// </summary>
    private float Calc(string sExpress, float fVal1 = 0, float fVal2 = 0, float fVal3 = 0, float fVal4 = 0, float fVal5 = 0, float fVal6 = 0)
    {
        return NormalHurtExp(sExpress, fVal1, fVal2, fVal3, fVal4, fVal5, fVal6);
    }
    private float NormalHurtExp( string sExpress, float A, float B,float C ,float D,float X,float R)
	{
		sExpress = sExpress.Replace("B", B.ToString());
		sExpress = sExpress.Replace("A", A.ToString());
		// C is floored at 1, so a control sum of 0 or 0.7 is substituted as "1", while a sum of
		// 1.2 goes in as is.
		sExpress = sExpress.Replace("C", C > 1 ? C.ToString() : "1");
		sExpress = sExpress.Replace("D", D.ToString());
		sExpress = sExpress.Replace("X", X.ToString());
		sExpress = sExpress.Replace("R", R.ToString());
        return Arithmetic.CAl(sExpress);
    }

    /// <summary>
    /// Evaluates a two-value formula. With bExecute the raw result is returned, which can be NaN or
    /// infinite; otherwise those become 0.
    /// </summary>
    public float HeroChoiceExpress(string sExpress, float A, float B, bool bExecute)
    {
        sExpress = sExpress.Replace("A", A.ToString());
        sExpress = sExpress.Replace("B", B.ToString());

        float val = Arithmetic.CAl(sExpress);

        if (bExecute)
            return val;

        if (float.IsNaN(val) || float.IsInfinity(val))
            val = 0;
        return val;
    }

    /// <summary>
    /// Skill upgrade formula: R, F and A are floored at 1 and L is raised to at least B, so L = 3
    /// with B = 5 becomes 5. X is then the level parameter for the adjusted L.
    /// </summary>
    public float SkillUpExpress(string sExpress, float A, int B, float C, float D, float R, float F, int L)
    {
        R = R > 1 ? R : 1;
        F = F > 1 ? F : 1;
        A = A > 1 ? A : 1;
        L = L > B ? L : B;

        sExpress = sExpress.Replace("A", A.ToString());
        sExpress = sExpress.Replace("B", B.ToString());
        sExpress = sExpress.Replace("C", C.ToString());
        sExpress = sExpress.Replace("D", D.ToString());
        sExpress = sExpress.Replace("R", R.ToString());
        sExpress = sExpress.Replace("F", F.ToString());
        sExpress = sExpress.Replace("L", L.ToString());
        sExpress = sExpress.Replace("X", fightScene.GetParamByLevel(L).ToString());

        float val = Arithmetic.CAl(sExpress);

        return val;
    }

    /// <summary>
    /// One-value formula with the same bExecute rule as HeroChoiceExpress: raw result, or NaN and
    /// infinity turned into 0.
    /// </summary>
    public float FetterUpNeed(string sExpress, float A, bool bExecute)
    {
        sExpress = sExpress.Replace("A", A.ToString());

        float val = Arithmetic.CAl(sExpress);

        if (bExecute)
            return val;

        if (float.IsNaN(val) || float.IsInfinity(val))
            val = 0;
        return val;
    }

    //士兵普通伤害公式
    public float CalcSoldieNormalHit(CharData charData, EntityDataBase baseAim)
    {
        // Defence stays 0 when there is no target or the target is a camp; otherwise the target is
        // treated as CharData.
        float fDefence = 0;
        if (baseAim != null)
        {
            if (baseAim.m_enumType != Enum_EntityType.Camp)
            {
                CharData aimHero = baseAim as CharData;
                fDefence = aimHero.m_fDefence;
            }
        }

        float fParam = 0;
        // The attacking side's total control and summed level parameter feed the shared soldier
        // damage template.
        float fSumControl = GetParamSum(charData.m_enumSide, ref fParam);

        // Template tokens: A attack, B target defence, C side control sum, D soldier level, X side
        // level parameter, R 0.
        float f = Calc(SkillDataManager.GetInst().GetSoliderHurt(), charData.m_fAttack, fDefence, fSumControl, charData.m_iLevel, fParam, 0);

        // Soldier crits double the result when the roll is at or below CriticalRatio.
        if (charData.CriticalRatio > 0 && UnityEngine.Random.Range(0.0f, 1.0f) <= charData.CriticalRatio)
            f *= 2;

        return f;
    }

    //人物普通伤害公式
    public float CalcHeroNormalHit(FightBase fightHero, EntityDataBase baseAim, ref bool bSmite)
    {
        float fDefence = 0;
        // Camp targets count as 0 defence. Here baseAim must not be null.
        if (baseAim.m_enumType != Enum_EntityType.Camp)
        {
            CharData aimHero = baseAim as CharData;
            fDefence = aimHero.m_fDefence;
        }

        // bSmite works both ways: if the caller already set it no roll is made; otherwise a crit
        // roll can set it. The flag picks which hero damage template is used.
        if (bSmite == false && fightHero.m_CharData.CriticalRatio > 0 && UnityEngine.Random.Range(0.0f, 1.0f) <= fightHero.m_CharData.CriticalRatio)
            bSmite = true;

        // Template tokens: A attack, B target defence, C force × (1 + ForceRatio), D level, X
        // level parameter, R control.
        return Calc(SkillDataManager.GetInst().GetHeroHurt(bSmite), fightHero.m_CharData.m_fAttack, fDefence, fightHero.m_CharData.m_fForce * (1 + fightHero.m_CharData.m_SkillParam.ForceRatio), fightHero.m_CharData.m_iLevel, fightScene.GetParamByLevel(fightHero.m_CharData.m_iLevel), fightHero.m_CharData.m_fControl);
    }

    /// <summary>
    /// These four properties store a formula string on the target for later evaluation instead of a
    /// number; the returned PropertyInfo only marks which one was set, with value 1.
    /// </summary>
    private SkillEffectCalc.PropertyInfo ChangeSkillProperty(SkillInfo info, FightBase objActivity, FightBase objAim)
    {
        SkillEffectCalc.PropertyInfo info1 = new SkillEffectCalc.PropertyInfo(SkillEnum.Property.None, -1);
        string sExpress = string.Empty;
        // Expressions are cached per target under its Unity instance ID; without a cache entry the
        // formula is substituted now for this caster and target.
        int iCharID = objAim.GetInstanceID();
        if (info.dicCharSkillExpress.ContainsKey(iCharID))
            sExpress = info.dicCharSkillExpress[iCharID];
        else
            sExpress = HandleParamByLua(info.SkillId, info.GetEffectExpress(objActivity), objActivity, objAim);

        if (info.PropertyName == SkillEnum.ChangeProperty.CastSkillFail)
        {
            info1.SetProperty(SkillEnum.Property.CastSkillFail, 1);
            objAim.m_CharData.m_SkillParam.m_sCastSkillFail = sExpress;
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.DebuffLong)
        {
            info1.SetProperty(SkillEnum.Property.DebuffLong, 1);
            objAim.m_CharData.m_SkillParam.m_sDebuffLong = sExpress;
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.BuffLong)
        {
            info1.SetProperty(SkillEnum.Property.BuffLong, 1);
            objAim.m_CharData.m_SkillParam.m_sBuffLong = sExpress;
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.CureMultiple)
        {
            info1.SetProperty(SkillEnum.Property.CureMultiple, 1);
            objAim.m_CharData.m_SkillParam.m_sCureMultiple = sExpress;
        }
        return info1;
    }

    //bMain 是否是主技能
    public SkillEffectCalc.PropertyInfo ChangeProperty(bool bMain, SkillInfo info, FightBase objActivity, FightBase objAim, int iCount = 0, float fVal = 0, float fHurt = 0, int iSoldierDie = 0, int iHeroDie = 0)
    {
        // Each call returns a single stat change; the four expression-type properties are sent to
        // ChangeSkillProperty before any numeric evaluation.
        if (info.PropertyName == SkillEnum.ChangeProperty.CastSkillFail
            || info.PropertyName == SkillEnum.ChangeProperty.DebuffLong
            || info.PropertyName == SkillEnum.ChangeProperty.BuffLong
            || info.PropertyName == SkillEnum.ChangeProperty.CureMultiple
            )
            return ChangeSkillProperty(info, objActivity, objAim);

        // A value of 0 means none was supplied: a cached value for this target's instance ID is
        // used first, and the formula is evaluated only if that is also 0.
        if (fVal == 0)
        {
            if (objAim != null)
            {
                int iCharID = objAim.GetInstanceID();
                if (info.dicCharSkillVal.ContainsKey(iCharID))
                    fVal = info.dicCharSkillVal[iCharID];
            }

            if (fVal == 0)
                fVal = CalcByParam(info.SkillId, bMain, info.GetEffectExpress(objActivity), objActivity, objAim, fHurt, iSoldierDie, iHeroDie);
        }
        PropertyInfo info1 = new PropertyInfo(SkillEnum.Property.None, -1);

        // Negative results are rejected and returned as None with -1, which callers such as
        // AfterHurt skip.
        if (fVal < 0)//表达式计算不能为负数
            return info1;

        // Stack scaling: the value is multiplied by iCount + 1, so iCount 2 triples it.
        fVal *= iCount + 1;//指数增幅

        // An optional cap formula is evaluated against the same caster and target and limits the
        // scaled value.
        if (info.MaxEffectExp != null && info.MaxEffectExp.Length > 0)
        {
            float fMax = CalcByParam(info.SkillId, bMain, info.MaxEffectExp, objActivity, objAim);
            if (fVal > fMax)
                fVal = fMax;
        }
        // True only when the caster targets itself; the HP, attack and defence reductions below
        // use it to leave at least 1.
        bool bOneTarget = objAim == objActivity ? true : false;//自己给自己加debuff的时候
        // Add* properties pass the value as is, and Reduce* properties usually negate it.
        // Flag-type properties carry 1 whatever the value.
        if (info.PropertyName == SkillEnum.ChangeProperty.AddHP)
        {
            info1.SetProperty(SkillEnum.Property.HP, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.Dot)
        {
            info1.SetProperty(SkillEnum.Property.Dot, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddAttack)
        {
            info1.SetProperty(SkillEnum.Property.Attack, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddDefence)
        {
            info1.SetProperty(SkillEnum.Property.Defence, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddCharm)
        {
            info1.SetProperty(SkillEnum.Property.Charm, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddControl)
        {
            info1.SetProperty(SkillEnum.Property.Control, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddForce)
        {
            info1.SetProperty(SkillEnum.Property.Force, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddMorale)
        {
            info1.SetProperty(SkillEnum.Property.Morale, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddPolity)
        {
            info1.SetProperty(SkillEnum.Property.Polity, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddWisdom)
        {
            info1.SetProperty(SkillEnum.Property.Wisdom, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddMaxHP)
        {
            info1.SetProperty(SkillEnum.Property.MaxHP, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddMaxHPRatio)
        {
            info1.SetProperty(SkillEnum.Property.MaxHPRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddDamageVal)
        {
            info1.SetProperty(SkillEnum.Property.DamageVal, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddDamageRatio)
        {
            info1.SetProperty(SkillEnum.Property.DamageRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddAttackRatio)
        {
            info1.SetProperty(SkillEnum.Property.AttackRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddDefenceRatio)
        {
            info1.SetProperty(SkillEnum.Property.DefenceRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddHPRatio)
        {
            info1.SetProperty(SkillEnum.Property.HPRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddForceRatio)
        {
            info1.SetProperty(SkillEnum.Property.ForceRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddWisdomRatio)
        {
            info1.SetProperty(SkillEnum.Property.WisdomRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddControlRatio)
        {
            info1.SetProperty(SkillEnum.Property.ControlRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddPolityRatio)
        {
            info1.SetProperty(SkillEnum.Property.PolityRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddCharmRatio)
        {
            info1.SetProperty(SkillEnum.Property.CharmRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddSoldierPower)
        {
            info1.SetProperty(SkillEnum.Property.SoldierPower, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddSoldierNum)
        {
            info1.SetProperty(SkillEnum.Property.SoldierNum, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddBearDamageRatio)
        {
            info1.SetProperty(SkillEnum.Property.BearDamageRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddSkillBearDamageRatio)//技能伤害减免
        {
            info1.SetProperty(SkillEnum.Property.SkillBearDamageRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddAttackRangeValue)
        {
            info1.SetProperty(SkillEnum.Property.AttackRangeValue, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddMoveSpeedValue)
        {
            info1.SetProperty(SkillEnum.Property.MoveSpeedValue, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddHitRateValue)
        {
            info1.SetProperty(SkillEnum.Property.HitRateValue, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddAttackRangeRatio)
        {
            info1.SetProperty(SkillEnum.Property.AttackRangeRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddMoveSpeedRatio)
        {
            info1.SetProperty(SkillEnum.Property.MoveSpeedRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddHitRateRatio)
        {
            info1.SetProperty(SkillEnum.Property.HitRateRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddAttackCDValue)
        {
            // Attack cooldown values have reversed signs: the Add variants store a negative amount
            // here, while ReduceAttackCDValue and ReduceCurAttackCDValue store a positive one.
            info1.SetProperty(SkillEnum.Property.AttackCDValue, -fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddCurAttackCDValue)
        {
            info1.SetProperty(SkillEnum.Property.CurAttackCDValue, -fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddAttackCDRatio)
        {
            info1.SetProperty(SkillEnum.Property.AttackCDRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddNewControlValue)
        {
            info1.SetProperty(SkillEnum.Property.NewControlValue, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddNewControlRatio)
        {
            info1.SetProperty(SkillEnum.Property.NewControlRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddResumeHpValue)
        {
            info1.SetProperty(SkillEnum.Property.ResumeHpValue, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddResumeHpRatio)
        {
            info1.SetProperty(SkillEnum.Property.ResumeHpRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddFinalDamageValue)
        {
            info1.SetProperty(SkillEnum.Property.FinalDamageValue, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddFinalDamageRatio)
        {
            info1.SetProperty(SkillEnum.Property.FinalDamageRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.SkillExtraHurt)
        {
            info1.SetProperty(SkillEnum.Property.SkillExtraHurt, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.SkillExtraTime)
        {
            info1.SetProperty(SkillEnum.Property.SkillExtraTime, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceHP)
        {
            // Self-inflicted HP loss is capped at current HP − 1, e.g. 80 against 50 HP becomes
            // -49; against other targets the full value is negated.
            info1.SetProperty(SkillEnum.Property.HP, (bOneTarget && fVal >= objAim.m_CharData.m_fCurHp ? objAim.m_CharData.m_fCurHp - 1 : fVal) * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceAttack)
        {
            info1.SetProperty(SkillEnum.Property.Attack, (bOneTarget && fVal >= objAim.m_CharData.m_fAttack ? objAim.m_CharData.m_fAttack - 1 : fVal) * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceDefence)
        {
            info1.SetProperty(SkillEnum.Property.Defence, (bOneTarget && fVal >= objAim.m_CharData.m_fDefence ? objAim.m_CharData.m_fDefence - 1 : fVal) * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceCharm)
        {
            info1.SetProperty(SkillEnum.Property.Charm, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceControl)
        {
            info1.SetProperty(SkillEnum.Property.Control, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceForce)
        {
            info1.SetProperty(SkillEnum.Property.Force, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceMorale)
        {
            info1.SetProperty(SkillEnum.Property.Morale, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReducePolity)
        {
            info1.SetProperty(SkillEnum.Property.Polity, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceWisdom)
        {
            info1.SetProperty(SkillEnum.Property.Wisdom, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceDamageVal)
        {
            info1.SetProperty(SkillEnum.Property.DamageVal, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceDamageRatio)
        {
            info1.SetProperty(SkillEnum.Property.DamageRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceAttackRatio)
        {
            info1.SetProperty(SkillEnum.Property.AttackRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceDefenceRatio)
        {
            info1.SetProperty(SkillEnum.Property.DefenceRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceHPRatio)
        {
            info1.SetProperty(SkillEnum.Property.HPRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceForceRatio)
        {
            info1.SetProperty(SkillEnum.Property.ForceRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceWisdomRatio)
        {
            info1.SetProperty(SkillEnum.Property.WisdomRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceControlRatio)
        {
            info1.SetProperty(SkillEnum.Property.ControlRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReducePolityRatio)
        {
            info1.SetProperty(SkillEnum.Property.PolityRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceCharmRatio)
        {
            info1.SetProperty(SkillEnum.Property.CharmRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceSoldierPower)
        {
            info1.SetProperty(SkillEnum.Property.SoldierPower, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceSoldierNum)
        {
            info1.SetProperty(SkillEnum.Property.SoldierNum, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceBearDamageRatio)
        {
            info1.SetProperty(SkillEnum.Property.BearDamageRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceSkillBearDamageRatio)//技能伤害减免
        {
            info1.SetProperty(SkillEnum.Property.SkillBearDamageRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceAttackRangeValue)
        {
            info1.SetProperty(SkillEnum.Property.AttackRangeValue, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceHitRateValue)
        {
            info1.SetProperty(SkillEnum.Property.HitRateValue, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceMoveSpeedValue)
        {
            info1.SetProperty(SkillEnum.Property.MoveSpeedValue, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceAttackRangeRatio)
        {
            info1.SetProperty(SkillEnum.Property.AttackRangeRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceHitRateRatio)
        {
            info1.SetProperty(SkillEnum.Property.HitRateRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceMoveSpeedRatio)
        {
            info1.SetProperty(SkillEnum.Property.MoveSpeedRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceAttackCDValue)
        {
            info1.SetProperty(SkillEnum.Property.AttackCDValue, fVal * 1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceAttackCDRatio)
        {
            info1.SetProperty(SkillEnum.Property.AttackCDRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceCurAttackCDValue)
        {
            info1.SetProperty(SkillEnum.Property.CurAttackCDValue, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceNewControlValue)
        {
            info1.SetProperty(SkillEnum.Property.NewControlValue, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceNewControlRatio)
        {
            info1.SetProperty(SkillEnum.Property.NewControlRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceResumeHpValue)
        {
            info1.SetProperty(SkillEnum.Property.ResumeHpValue, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceResumeHpRatio)
        {
            info1.SetProperty(SkillEnum.Property.ResumeHpRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceFinalDamageValue)
        {
            info1.SetProperty(SkillEnum.Property.FinalDamageValue, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReduceFinalDamageRatio)
        {
            info1.SetProperty(SkillEnum.Property.FinalDamageRatio, fVal * -1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AbsorbHP)
        {
            info1.SetProperty(SkillEnum.Property.AbsorbHP, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.CriticalRatio)
        {
            info1.SetProperty(SkillEnum.Property.CriticalRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.BlockRatio)
        {
            info1.SetProperty(SkillEnum.Property.BlockRatio, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.SkillMultiple)
        {
            info1.SetProperty(SkillEnum.Property.SkillMultiple, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.MainSkillMultiple)
        {
            info1.SetProperty(SkillEnum.Property.MainSkillMultiple, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.BeAttackFirst)
        {
            // The flag properties from here down always carry 1, whatever fVal was computed.
            info1.SetProperty(SkillEnum.Property.BeAttackFirst, 1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.HurtForbid)
        {
            info1.SetProperty(SkillEnum.Property.HurtForbid, 1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.SkillEffectForbid)
        {
            info1.SetProperty(SkillEnum.Property.SkillEffectForbid, 1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.CastSkillForbid)
        {
            info1.SetProperty(SkillEnum.Property.CastSkillForbid, 1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.MoveForbid)
        {
            info1.SetProperty(SkillEnum.Property.MoveForbid, 1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AbsorbAndAddHurtHP)
        {
            info1.SetProperty(SkillEnum.Property.AbsorbAndAddHurtHP, 1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.DebuffEffectForbid)
        {
            info1.SetProperty(SkillEnum.Property.DebuffEffectForbid, 1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.Absorb)
        {
            info1.SetProperty(SkillEnum.Property.Absorb, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.Rebound)
        {
            info1.SetProperty(SkillEnum.Property.Rebound, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.ReboundHurt)
        {
            info1.SetProperty(SkillEnum.Property.ReboundHurt, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddMoraleForbid)
        {
            info1.SetProperty(SkillEnum.Property.AddMoraleForbid, 1);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.AddMoraleByKillS)
        {
            info1.SetProperty(SkillEnum.Property.AddMoraleByKillS, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.MainSkillCritical)
        {
            info1.SetProperty(SkillEnum.Property.MainSkillCritical, fVal);
        }
        else if (info.PropertyName == SkillEnum.ChangeProperty.TriggerSkillCritical)
        {
            info1.SetProperty(SkillEnum.Property.TriggerSkillCritical, fVal);
        }

        // A property with no matching branch comes back as None with -1, the same as a rejected
        // value.
        return info1;
    }
}
