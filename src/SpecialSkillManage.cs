/*
 * Carries out special skill effects in battle as a single scene component reached through GetInst.
 * These effects are forced casts, provoking soldiers, passing or clearing buffs and debuffs,
 * duels, instant removal, hero revival and linked targets. Most Handle methods take a SkillInfo,
 * the casting unit and its targets, and skip dead, corpse or resuming units. The real work is
 * handed to each unit's m_SpecialSkill, m_ChangeProperty or m_SkillEffect, or to FightScene.
 * Delayed steps run as coroutines on this component, so they stop if it is destroyed.
 */
using Assets.Code.Skill.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SpecialSkillManage : MonoBehaviour
{
    /// <summary>
    /// Captures whatever SkillEffectCalc.GetInst returns when this component is constructed, before
    /// Awake runs; some handlers below call GetInst again instead of using this field.
    /// </summary>
    private SkillEffectCalc skillEffectCalc = SkillEffectCalc.GetInst();

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetInst returns null before the component wakes or
    /// after it is destroyed, and a second instance's Awake replaces the first.
    /// </summary>
    private static SpecialSkillManage inst = null;
    public static SpecialSkillManage GetInst()
    {
        return inst;
    }

    void Awake()
    {
        inst = this;
    }

    void OnDestroy()
    {
        inst = null;
    }

    /// <summary>
    /// The effect expression, evaluated for the caster, must yield an integer skill ID or int.Parse
    /// throws; an ID of 0 makes the target cast its first skill instead.
    /// </summary>
    public void HandleCastTriggerSkill(bool bMain, SkillInfo skillInfo, FightBase objActivity, FightBase objAim)//执行技能
    {
        int iID = int.Parse(skillInfo.GetEffectExpress(objActivity));
        StartCoroutine(_CaseSkill(objAim, iID));
    }

    /// <summary>
    /// After a half-second delay the target casts: ID 0 runs its first skill, any other ID is
    /// looked up against the target's own CharData, and a failed lookup does nothing.
    /// </summary>
    IEnumerator _CaseSkill(FightBase aim, int iSkillID)
    {
        yield return new WaitForSeconds(0.5f);
        if (iSkillID == 0)
            aim.DoFirstSkill();
        else
        {
            SkillBaseInfo skillInfo = SkillDataManager.GetInst().GetSkillBaseInfoBySkillID(iSkillID, aim.m_CharData);
            if (skillInfo != null)
            {
                aim.DoTriggerSkill(aim, skillInfo);
            }
        }
    }

    /// <summary>
    /// Ignores the skill data and always forces the target's first skill after the same half-second
    /// delay.
    /// </summary>
    public void HandleCastSkill(bool bMain, SkillInfo skillInfo, FightBase objActivity, FightBase objAim)//执行技能
    {
        StartCoroutine(_CaseSkill(objAim, 0));
    }

    /// <summary>
    /// Chooses which targets are forced to cast their first skill. When the expression has no "Aim"
    /// term, the chance is rolled once for the caster and reused for every target (del marks this).
    /// Otherwise it is rolled separately for each target.
    /// </summary>
    public void HandleCastSkill(bool bMain, SkillInfo skillInfo, FightBase objActivity, List<FightBase> listObj)//执行技能
    {
        bool bRate = false;
        bool del = false;
        if (skillInfo.GetEffectExpress(objActivity).IndexOf("Aim") < 0)
        {
            bRate = skillEffectCalc.CalcRateByParam(skillInfo.SkillId, bMain, skillInfo.GetEffectExpress(objActivity), objActivity);
            del = true;
        }
        // The second set of enemy hero IDs is added only when m_enemyHerosIds has more than one
        // entry.
        List<int> m_enemyHeroList = new List<int>(SceneInit.GetInst().GetEnemyHerosIds());
        if (SceneInit.GetInst()._sceneBase.m_enemyHerosIds.Count > 1)
        {
            m_enemyHeroList.AddRange(SceneInit.GetInst().GetEnemyHerosIds(1));
        }
        SkillButton[] skillBtns = SkillBar.GetInst().MineSkillButton;
        List<int> m_HeroIds = new List<int>();
        for (int i = 0; i < skillBtns.Length; i++)
        {
            m_HeroIds.Add(skillBtns[i].m_iHeroID);
        }
        // Duplicate char IDs in listObj collapse to one entry, keeping the side of the first
        // occurrence, so a unit listed twice is considered once.
        Dictionary<int, Enum_EntitySide> dic_CheckId = new Dictionary<int, Enum_EntitySide>();
        for (int i = 0; i < listObj.Count; i++)
        {
            if (!dic_CheckId.ContainsKey(listObj[i].m_CharData.m_iCharID))
            {
                dic_CheckId.Add(listObj[i].m_CharData.m_iCharID, listObj[i].m_CharData.m_enumSide);
            }
        }
        List<FightBase> listDel = new List<FightBase>();
        foreach (KeyValuePair<int, Enum_EntitySide> entitySide in dic_CheckId)
        {
            // Both branches require the Mine side; the ID must be either a hero on the player's
            // skill bar or in the enemy hero ID list. The unit is then fetched again through
            // CSSkillData.GetFromArmy rather than taken from listObj.
            if (((m_HeroIds.Contains(entitySide.Key)) && entitySide.Value == Enum_EntitySide.Mine) ||
                (m_enemyHeroList.Contains(entitySide.Key) && entitySide.Value == Enum_EntitySide.Mine))
            {
                FightBase objAim = CSSkillData.GetFromArmy(entitySide.Key, entitySide.Value);
                CharData daAim = objAim.m_CharData;
                if ((daAim == null) || (daAim.m_enumState == Enum_CharState.Dead || daAim.m_enumState == Enum_CharState.Corpse ||
                daAim.m_enumState == Enum_CharState.ResumeHero))
                {
                    continue;
                }
                if (!del)
                {
                    bRate = skillEffectCalc.CalcRateByParam(skillInfo.SkillId, bMain, skillInfo.GetEffectExpress(objActivity), objActivity, objAim);
                }
                if (bRate)
                {
                    listDel.Add(objAim);
                }
            }
        }
        if (listDel.Count > 0)
        {
            // An empty Param gives one second between casts; otherwise Param is parsed as seconds
            // and must be numeric. Example: Param "0.3" with three chosen targets casts at 0, 0.3
            // and 0.6 seconds.
            float fUnit = skillInfo.Param.Length > 0 ? float.Parse(skillInfo.Param) : 1;
            StartCoroutine(_CaseSkill(objActivity, listDel, fUnit));
        }
    }

    /// <summary>
    /// The first target casts at once and each later one waits fUnit. The wait comes before the
    /// null check, so a null entry still takes up a gap.
    /// </summary>
    IEnumerator _CaseSkill(FightBase objActivity, List<FightBase> listAim, float fUnit)
    {
        for (int i = 0; i < listAim.Count; i++)
        {
            if (i != 0)
            {
                yield return new WaitForSeconds(fUnit);
            }

            if (listAim[i] != null)
            {
                // isBeTriggered is true only for the duration of DoFirstSkill, letting that call
                // tell a forced cast from a normal one.
                listAim[i].isBeTriggered = true;
                listAim[i].DoFirstSkill();
                listAim[i].isBeTriggered = false;
                if (listAim[i].m_CharData.m_enumSide == Enum_EntitySide.Mine)
                {
                    SkillButton.GetInst().SetSkillBtnEffect(objActivity, "Skill_Common", "SkillID", "BeTriggeredSkillBtnEffect", listAim[i].uiEffectParent);
                }
            }
        }
        // The list is the locally built listDel from the caller, so clearing it affects no other
        // owner.
        listAim.Clear();
        listAim = null;
    }

    /// <summary>
    /// Skips targets that are casting or about to cast, dizzy, at or below zero HP, or dead. Also
    /// skips targets immune to debuffs or damage when the skill is harmful (GoodOrNot == -1).
    /// Survivors get the hit effect only when BeAttackEffect1 is positive and are then handed to
    /// FightScene.Betray.
    /// </summary>
    public void HandleBetray(SkillInfo skillInfo, FightBase objActivity, FightBase objTarget)//挑拨士兵
    {
        CharData daTeam = objTarget.m_CharData;
        if (daTeam.m_enumState == Enum_CharState.DoSkill || daTeam.m_enumState == Enum_CharState.ReadyToSkill ||
            daTeam.m_enumState == Enum_CharState.Dizzy || daTeam.m_fCurHp <= 0 ||
            daTeam.m_enumState == Enum_CharState.Dead || daTeam.m_enumState == Enum_CharState.Corpse ||
            (skillInfo.GoodOrNot == -1 && (daTeam.m_SkillParam.m_iDebuffEffectForbid == 1 || daTeam.m_SkillParam.m_iHurtForbid == 1)))
        {
            return;
        }

        if (skillInfo.BeAttackEffect1 > 0)
            objTarget.m_SkillEffect.AddSkillEffect(skillInfo, null);
        FightScene.GetInst().Betray(objTarget);//挑拨士兵
    }

    public void HandleBetray(SkillInfo skillInfo, FightBase objActivity, List<FightBase> listObj)//挑拨士兵
    {
        // A null or empty list is a no-op; each entry is otherwise checked independently by the
        // single-target overload.
        if (listObj == null || listObj.Count == 0)
            return;
        for (int i = 0; i < listObj.Count; i++)
        {
            HandleBetray(skillInfo, objActivity, listObj[i]);
        }
    }

    /// <summary>
    /// Moves debuffs from living units on the caster's own side to units of the opposite side,
    /// pairing heroes with heroes and soldiers with soldiers.
    /// </summary>
    public void HandleReboundDebuff(bool bMain, SkillInfo skillInfo, FightBase objActivity)//技能反弹
    {
        CharData charData = objActivity.m_CharData;
        Enum_EntitySide oppositeSide = charData.m_enumSide == Enum_EntitySide.Mine ? Enum_EntitySide.Enemy : Enum_EntitySide.Mine;
        List<FightBase> listAim = FightScene.GetInst().GetGameObjectBySide(charData.m_enumSide, SkillEnum.AIM.All);
        int iHero = 0, isoldier = 0;
        for (int i = 0; i < listAim.Count; i++)
        {
            FightBase objAim = listAim[i];
            CharData daAim = objAim.m_CharData;
            if (daAim == null || daAim.m_enumState == Enum_CharState.Dead || daAim.m_enumState == Enum_CharState.Corpse)
                continue;
            // Units with no debuff are skipped without advancing iHero or isoldier, so only
            // debuffed units count toward the pairing index.
            if (!objAim.m_ChangeProperty.ExistByType(SkillEnum.SkillType.Debuff))
                continue;
            FightBase ab = null;
            if (daAim.m_enumType == Enum_EntityType.Hero)
            {
                iHero++;
                List<FightBase> listenemyOrHero = FightScene.GetInst().GetGameObjectBySide(oppositeSide, SkillEnum.AIM.Hero);
                int icount = listenemyOrHero.Count;
                // The nth debuffed hero (or soldier) maps to the nth opposite-side unit of the
                // same kind, clamped to the last one; e.g. with 2 enemy heroes, the 1st, 2nd and
                // 3rd debuffed heroes map to indices 0, 1, 1. An empty opposite list leaves ab
                // null, so the unit's debuffs are removed without being passed on.
                if (icount > 0)
                    ab = listenemyOrHero[iHero >= icount ? icount - 1 : iHero - 1];
            }
            else
            {
                isoldier++;
                List<FightBase> listenemyOrsoldier = FightScene.GetInst().GetGameObjectBySide(oppositeSide, SkillEnum.AIM.Soldier);
                int icount = listenemyOrsoldier.Count;
                if (icount > 0)
                    ab = listenemyOrsoldier[isoldier >= icount ? icount - 1 : isoldier - 1];
            }

            // bMain is passed through unchanged to ReboundProperty together with the chosen
            // receiver.
            objAim.m_ChangeProperty.ReboundProperty(bMain, ab, SkillEnum.SkillType.Debuff);
        }
    }

    /// <summary>
    /// Removes every debuff from each living target and, where the unit has a property note
    /// display, refreshes it. Unlike the harmful handlers, no immunity flags are checked.
    /// </summary>
    public void HandleCleanDebuff(SkillInfo skillInfo, FightBase objActivity, List<FightBase> listObj)//清除负面
    {
        for (int i = 0; i < listObj.Count; i++)
        {
            FightBase objAim = listObj[i];
            CharData daAim = objAim.m_CharData;
            if ((daAim == null) || (daAim.m_enumState == Enum_CharState.Dead || daAim.m_enumState == Enum_CharState.Corpse ||
                daAim.m_enumState == Enum_CharState.ResumeHero))
            {
                continue;
            }

            objAim.m_ChangeProperty.CleanAll(SkillEnum.SkillType.Debuff);//移除debuff

            if (objAim.m_PropertyNote != null)
            {
                objAim.m_PropertyNote.ChangePropertyNote(5);
            }
        }
    }

    /// <summary>
    /// Mirror of HandleCleanDebuff for buffs: each living target loses all buffs and its property
    /// note, if any, is refreshed.
    /// </summary>
    public void HandleCleanBuff(SkillInfo skillInfo, FightBase objActivity, List<FightBase> listObj)//清除增益
    {
        for (int i = 0; i < listObj.Count; i++)
        {
            FightBase objAim = listObj[i];
            CharData daAim = objAim.m_CharData;
            if ((daAim == null) || (daAim.m_enumState == Enum_CharState.Dead || daAim.m_enumState == Enum_CharState.Corpse ||
                daAim.m_enumState == Enum_CharState.ResumeHero))
            {
                continue;
            }

            objAim.m_ChangeProperty.CleanAll(SkillEnum.SkillType.Buff);//移除buff

            if (objAim.m_PropertyNote != null)
            {
                objAim.m_PropertyNote.ChangePropertyNote(5);
            }
        }
    }

    /// <summary>
    /// Starts a duel between the caster and the first target. When m_Long has no "Aim" term, the
    /// value is computed once for the caster. Otherwise it is recomputed per unit, even for units
    /// later skipped as already dueling.
    /// </summary>
    public void HandleJueDou(bool bMain, SkillInfo skillInfo, FightBase objActivity, List<FightBase> listObj)
    {
        if (listObj == null || listObj.Count == 0)
            return;
        float fAtkDef = 0;
        if (skillInfo.m_Long.IndexOf("Aim") < 0)
        {
            fAtkDef = SkillEffectCalc.GetInst().CalcByParam(skillInfo.SkillId, bMain, skillInfo.GetLong(objActivity), objActivity, null);
        }

        FightBase objBean = listObj[0];
        // Nothing happens unless the first target is within 1.2 world units of the caster.
        if (Vector3.Distance(objActivity.m_Transform.position, objBean.m_Transform.position) > 1.2f)
            return;
        // The caster is appended to the caller's own list so the loop below also starts the
        // caster's side of the duel; the list stays modified afterwards.
        listObj.Add(objActivity);
        for (int i = 0; i < listObj.Count; i++)
        {
            FightBase objTemp = listObj[i];
            CharData charData = objTemp.m_CharData;
            if ((charData == null) || (charData.m_enumState == Enum_CharState.Dead || charData.m_enumState == Enum_CharState.Corpse || 
                    charData.m_enumState == Enum_CharState.ResumeHero))
            {
                continue;
            }
            if (skillInfo.m_Long.IndexOf("Aim") >= 0)
            {
                fAtkDef = skillEffectCalc.CalcByParam(skillInfo.SkillId, bMain, skillInfo.GetLong(objActivity), objActivity, objTemp);
            }
            if (objTemp.m_SpecialSkill.m_bJueDou)
                continue;
            // The caster is matched by side and char ID. It duels objBean (the first target),
            // while every other unit duels the caster; units already in a duel keep their current
            // one.
            if (charData.m_enumSide == objActivity.m_CharData.m_enumSide && charData.m_iCharID == objActivity.m_CharData.m_iCharID)
            {
                objTemp.m_SpecialSkill.ExecuteJueDou(skillInfo, objActivity, objTemp, charData, fAtkDef, objBean);
            }
            else
            {
                objTemp.m_SpecialSkill.ExecuteJueDou(skillInfo, objActivity, objTemp, charData, fAtkDef, objActivity);
            }
        }
    }

    /// <summary>
    /// Removes targets outright by forcing HP to -10 and running the death-end step directly.
    /// Targets already below zero HP, dead, corpse or resuming are skipped. So are targets immune
    /// to harmful skills; a unit at exactly 0 HP is still removed.
    /// </summary>
    public void HandleDisappear(SkillInfo skillInfo, FightBase objActivity, List<FightBase> listObj)//消失
    {
        for (int i = 0; i < listObj.Count; i++)
        {
            FightBase objTemp = listObj[i];
            CharData charData = objTemp.m_CharData;
            if ((charData.m_fCurHp < 0) || (charData.m_enumState == Enum_CharState.Dead || charData.m_enumState == Enum_CharState.Corpse ||
                charData.m_enumState == Enum_CharState.ResumeHero) ||
                (skillInfo.GoodOrNot == -1 && (charData.m_SkillParam.m_iDebuffEffectForbid == 1 || charData.m_SkillParam.m_iHurtForbid == 1)))
            {
                continue;
            }
            charData.m_fCurHp = -10;
            objTemp.OnDeadEnded();
        }
    }

    /// <summary>
    /// Revives a hero on the caster's side; if one comes back, each buff skill registered under
    /// this skill's KeyName is applied to it. Only buffs whose computed property name is nonzero
    /// are pushed to FightScene.UpdateProperty.
    /// </summary>
    public void HandleReviveHero(bool bMain, SkillInfo skillInfo, FightBase objActivity)//复活
    {
        FightBase objHero = MainController.skillFunction.ReviveHero(objActivity.m_CharData.m_enumSide);
        if (objHero != null)
        {
            List<SkillInfo> listBuff = SkillDataManager.GetInst().GetBuffSkill(skillInfo.KeyName);
            for (int i = 0; i < listBuff.Count; i++)
            {
                SkillEffectCalc.PropertyInfo pInfo = SkillEffectCalc.GetInst().ChangeProperty(bMain, listBuff[i], objActivity, objHero, 0, 0, 0);
                if (pInfo.eName != 0)
                {
                    FightScene.GetInst().UpdateProperty(listBuff[i].SkillId, objHero, null, objActivity, false, true, pInfo.eName, pInfo.fVal, listBuff[i]);
                }
            }
        }
    }

    /// <summary>
    /// Links each valid target to the caster for a length taken from m_Long. If m_Long is empty,
    /// fLong stays at its -10 start and no line is drawn, though ExecuteConnect still runs with
    /// that value.
    /// </summary>
    public void HandleConnect(bool bMain, SkillInfo skillInfo, FightBase objActivity, List<FightBase> listObj, bool bScene = false)//连线
    {
        float fLong = -10, iMaxLong = fLong;
        int tempLength = skillInfo.m_Long.Length;
        if (tempLength > 0 && skillInfo.m_Long.IndexOf("Aim") < 0)
        {
            fLong = SkillEffectCalc.GetInst().CalcByParam(skillInfo.SkillId, bMain, skillInfo.GetLong(objActivity), objActivity);
        }
        for (int i = 0; i < listObj.Count; i++)
        {
            FightBase objTemp = listObj[i];
            CharData charData = objTemp.m_CharData;

            if ((charData == null) || (charData.m_enumState == Enum_CharState.Dead || charData.m_enumState == Enum_CharState.Corpse ||
                charData.m_enumState == Enum_CharState.ResumeHero) ||
                (skillInfo.GoodOrNot == -1 && (charData.m_SkillParam.m_iDebuffEffectForbid == 1 || charData.m_SkillParam.m_iHurtForbid == 1)))
            {
                continue;
            }
            if (tempLength > 0 && skillInfo.m_Long.IndexOf("Aim") > -1)
            {
                fLong = SkillEffectCalc.GetInst().CalcByParam(skillInfo.SkillId, bMain, skillInfo.GetLong(objActivity), objActivity, objTemp);
            }
            // Rounds the length up, e.g. 2.3 becomes 3.
            fLong = Mathf.Ceil(fLong);
            if (fLong > iMaxLong)
                iMaxLong = fLong;
            // A unit already linked has its old link cleared before the new one is made.
            if (objTemp.m_SpecialSkill.m_bConnect)
            {
                objTemp.m_SpecialSkill.ClearConnect();
            }
            objTemp.m_SpecialSkill.ExecuteConnect(skillInfo, objActivity, objTemp, charData, fLong);

            // The caster records each linked target under this skill ID.
            objActivity.m_SpecialSkill.AddAimBySkillID(skillInfo.SkillId, objTemp);
        }
        // Uses the last value of fLong; in the per-target case that is the value of the last valid
        // target, not the largest.
        if (fLong > 0)
        {
            StartCoroutine(ShowConnectLine(skillInfo, listObj, fLong, string.Format("{0}_{1}", SkillDataManager.GetInst().SkillName(skillInfo.SkillId), skillInfo.SonSkillID)));
        }
    }

    /// <summary>
    /// After half a second, looks up the client effect row keyed by Effect11 and spawns the pooled
    /// object named there. It then hands that object the full target list, the length and a
    /// "&lt;skill name&gt;_&lt;SonSkillID&gt;" label.
    /// </summary>
    IEnumerator ShowConnectLine(SkillInfo skillInfo, List<FightBase> listAim, float fLong, string sSkillName)
    {
        yield return new WaitForSeconds(0.5f);

        ConfigRow InfoData = ConfigData.GetValue("SkillEffect_Client").GetRow(skillInfo.Effect11.ToString());
        Transform _ConnectTran = PoolHandler.GetInst().spawnPool.Spawn(InfoData.GetValue("Name"));
        _ConnectTran.GetComponent<ConnectLine>().SetInfo(listAim, fLong, sSkillName);
    }
}
