/*
 * Per-fighter component holding two special states, JueDou and Connect. Each Execute method
 * records the caster and SkillInfo through AddSpecialSkill, adds the skill effect, and schedules
 * the matching Clear method after the duration, rounded up. Clearing JueDou on one fighter also
 * clears it on the linked partner. With Connect, damage this fighter takes is passed on to the
 * other fighters listed for the skill id in dicAims, scaled by each one's m_fConnectRate.
 */
using System.Collections.Generic;
using UnityEngine;
using static SkillEnum;

public class SpecialSkill : MonoBehaviour {
    FightBase objSelf;
    CharData charSelf;
    /// <summary>
    /// Maps each special to its caster, or to an explicit target when one is given; there is one
    /// entry per special because AddSpecialSkill returns early on a duplicate.
    /// </summary>
    Dictionary<Special, FightBase> dicActivity = new Dictionary<Special, FightBase>();
    Dictionary<Special, SkillInfo> dicSkillInfo = new Dictionary<Special, SkillInfo>();
    Dictionary<int, List<FightBase>> dicAims = new Dictionary<int, List<FightBase>>();

    public bool m_bJueDou;
    public bool m_bConnect;
    public float m_fConnectRate;

    /// <summary>
    /// Appends without checking, so the same fighter can be listed twice for an id.
    /// </summary>
    public void AddAimBySkillID(int id, FightBase objAim) {
        if (dicAims.ContainsKey(id)) {
            dicAims[id].Add(objAim);
        }
        else {
            dicAims.Add(id, new List<FightBase>() { objAim });
        }
    }

    List<FightBase> GetAimsBySkillID(int id) {
        if (dicAims.ContainsKey(id)) {
            return dicAims[id];
        }
        return null;
    }

    FightBase GetCastFight(Special eHurtType) {
        if (dicActivity.ContainsKey(eHurtType)) {
            return dicActivity[eHurtType];
        }
        return null;
    }
    /// <summary>
    /// 检测该人物死亡时的打断状态
    /// </summary>
    public bool CheckCouple(Special eHurtType, FightBase obj) {
        FightBase enmuCast = GetCastFight(eHurtType);
        // True only for JueDou when obj is the fighter recorded as the partner, compared by
        // instance id.
        if (eHurtType == Special.JueDou && enmuCast != null && enmuCast.GetInstanceID() == obj.GetInstanceID()) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 检测是否存在对应特法
    /// </summary>
    public bool CheckExist(Special eHurtType) {
        return dicActivity.ContainsKey(eHurtType);
    }

    public void ClearSpecialSkill(Special eSpecial) {
        if (dicActivity.ContainsKey(eSpecial)) {
            dicActivity.Remove(eSpecial);
        }
        // Requires a prior AddSpecialSkill for eSpecial, because the dicSkillInfo indexer throws
        // on a missing key; the SkillInfo entry itself is kept.
        objSelf.m_SkillEffect.Remove(dicSkillInfo[eSpecial], string.Empty);
    }

    void AddSpecialSkill(Special eSpecial, FightBase objActivity, FightBase objAim, CharData charAim, SkillInfo skillInfo, float fLong = -10, FightBase fightTarget = null) {
        // objSelf and charSelf are overwritten even when the special is already active and the
        // method returns.
        objSelf = objAim;
        charSelf = charAim;

        // Reapplying an active special is ignored, so its duration is not extended.
        if (dicActivity.ContainsKey(eSpecial)) {
            return;
        }

        if (fightTarget == null) {
            dicActivity.Add(eSpecial, objActivity);
        }
        else {
            dicActivity.Add(eSpecial, fightTarget);
        }

        if (!dicSkillInfo.ContainsKey(eSpecial)) {
            dicSkillInfo.Add(eSpecial, skillInfo);
        }
        else {
            dicSkillInfo[eSpecial] = skillInfo;
        }

        // Every special except JueDou gets its effect; JueDou gets it only when the caster is this
        // same character, matched by id and side.
        if (eSpecial != Special.JueDou || (objActivity.m_CharData.m_iCharID == charAim.m_iCharID && objActivity.m_CharData.m_enumSide == charAim.m_enumSide)) {
            objAim.m_SkillEffect.AddSkillEffect(skillInfo, null, fLong, skillInfo.Effect11);
        }
    }

    //诀斗
    public void ClearJueDou() {
        // ClearJueDou is scheduled with InvokeRepeating, and cancelling here makes it run only
        // once.
        CancelInvoke("ClearJueDou");

        FightBase enumCast = null;
        if (dicActivity.ContainsKey(Special.JueDou)) {
            enumCast = dicActivity[Special.JueDou];
        }

        // The entry is removed before the partner is cleared, so when the partner calls back here
        // it finds no JueDou partner and the chain stops.
        ClearSpecialSkill(Special.JueDou);

        m_bJueDou = false;

        if (enumCast != null) {
            enumCast.m_SpecialSkill.ClearJueDou();
        }

        if (objSelf.m_CharData.m_iCharID == 1042) {
            TriggerManager.GetInst().TriggerWaitSkill(objSelf, true, 0.5f);
        }
    }

    public void ExecuteJueDou(SkillInfo skillInfo, FightBase objActivity, FightBase objAim, CharData charAim, float fLong, FightBase objTarget) {
        if (fLong <= 0) {
            return;
        }
        // Rounds up, for example 2.3 seconds becomes 3.
        fLong = Mathf.Ceil(fLong);

        AddSpecialSkill(Special.JueDou, objActivity, objAim, charAim, skillInfo, fLong, objTarget);

        m_bJueDou = true;
        // When the target is another fighter that is casting or getting ready to cast, that skill
        // is broken and the target returns to idle.
        if (objActivity.GetInstanceID() != objAim.GetInstanceID()) {
            if (objAim.m_CharData.m_enumState == Enum_CharState.DoSkill || objAim.m_CharData.m_enumState == Enum_CharState.ReadyToSkill) {
                MainController.skillFunction.SkillBeBreak(objAim);
                objAim.m_StateHandler.ToIdle();
            }
        }

        InvokeRepeating("ClearJueDou", fLong, 0.1f);
    }

    //联结
    //目标是单个怪，因此联结表不存在该人物，计算奥义伤害加成时，可能会有误差
    /// <summary>
    /// 受到伤害时，需要考虑产生联结需要分摊的伤害
    /// </summary>
    public void CalcConnect(float fHurtVal, FightBase objAim) {
        if (!dicActivity.ContainsKey(Special.Connect) || !dicSkillInfo.ContainsKey(Special.Connect)) {
            return;
        }

        FightBase objFight = objAim;
        List<FightBase> listObj = null;
        SkillInfo skillinfo = dicSkillInfo[Special.Connect];

        // This fighter's own list for the skill id is checked first; otherwise the Connect
        // caster's list is used.
        if (dicAims.ContainsKey(skillinfo.SkillId)) {
            listObj = dicAims[skillinfo.SkillId];
        }
        if (listObj == null) {
            objFight = dicActivity[Special.Connect];
            if (null == objFight) {
                return;
            }
            //释放者表中不存在目标人物
            listObj = objFight.m_SpecialSkill.GetAimsBySkillID(skillinfo.SkillId);
        }
        if (listObj == null) {
            return;
        }
        //联结
        for (int j = 0; j < listObj.Count; ++j) {
            FightBase objConnectFight = listObj[j];
            CharData charConnect = objConnectFight.m_CharData;
            // Skips this fighter itself (same character id) and any fighter that is dead, a corpse
            // or in ResumeHero.
            if (charConnect.m_iCharID == charSelf.m_iCharID || charConnect.m_enumState == Enum_CharState.Dead ||
                charConnect.m_enumState == Enum_CharState.Corpse || charConnect.m_enumState == Enum_CharState.ResumeHero) {
                continue;
            }

            //回复禁止
            if (charConnect.m_SkillParam.m_iHurtForbid == 1) {
                objConnectFight.m_PropertyNote.ChangePropertyNote(4);
                continue;
            }
            else {
                // For example, 100 damage and a rate of 0.3 give 30, which CalcAbsorbVal may
                // reduce; the result is then taken from HP and credited to the Connect caster.
                float fHurtConnect = fHurtVal * objConnectFight.m_SpecialSkill.m_fConnectRate;
                if (fHurtConnect > 0) {
                    fHurtConnect = SkillEffectCalc.GetInst().CalcAbsorbVal(objConnectFight, fHurtConnect);
                    if (fHurtConnect != 0) {
                        FightScene.GetInst().UpdateHP(dicActivity[Special.Connect], objConnectFight, SkillType.Scene, fHurtConnect * -1);
                    }
                }
            }
        }
    }

    public void ClearConnect() {
        CancelInvoke("ClearConnect");

        ClearSpecialSkill(Special.Connect);
        m_bConnect = false;
        m_fConnectRate = 0;
    }

    public void ExecuteConnect(SkillInfo skillInfo, FightBase objActivity, FightBase objAim, CharData charAim, float fLong) {
        fLong = Mathf.Ceil(fLong);

        AddSpecialSkill(Special.Connect, objActivity, objAim, charAim, skillInfo, fLong);

        // The rate is stored on the target's component and is read when another connected fighter
        // takes damage.
        m_fConnectRate = SkillEffectCalc.GetInst().CalcByParam(skillInfo.SkillId, true, skillInfo.GetEffectExpress(objActivity), objActivity, objAim, 0, 0, 0, 1);

        m_bConnect = true;
        // The first call comes after fLong seconds, and ClearConnect cancels the one-second
        // repeat.
        InvokeRepeating("ClearConnect", fLong, 1);
    }
}
