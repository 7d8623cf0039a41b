/*
 * Applies a skill's effect to fighters at a point or within a distance, either once or as repeated
 * hits. HandleHurt stores the caster, skill and target point, then runs WriteForCalc at once or
 * after the skill's Delay. WriteForCalc works out a duration and either hits once through
 * BeginToCalc or schedules MoreAttack every Unit seconds. The game object is destroyed after the
 * last hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class PositionSkill : MonoBehaviour {
    FightBase objActivity;
    SkillInfo skillInfo;
    int iTotalTimes;
    int iCurTimes;
    float fLong;
    Vector3 targetPoint;
    bool _bMain;

    FightScene fightScene = FightScene.GetInst();
    SkillEffectCalc calc = SkillEffectCalc.GetInst();

    public void HandleHurt(bool bMain, FightBase obj, SkillInfo info, Vector3 point) {
        objActivity = obj;
        skillInfo = info;
        targetPoint = point;
        _bMain = bMain;

        if (info.Delay > 0) {
            Invoke("WriteForCalc", info.Delay);
        }
        else {
            WriteForCalc();
        }
    }

    void WriteForCalc() {
        // Cancels the delayed call that brought execution here, so a pending Invoke cannot run
        // WriteForCalc a second time.
        CancelInvoke();
        fLong = 0;

        if (skillInfo.m_Long.Length > 0) {
            fLong = calc.CalcByParam(skillInfo.SkillId, _bMain, skillInfo.GetLong(objActivity), objActivity, null, 0, 0, 0, 2);
        }

        if (fLong > 0) {
            // The hit count is the duration divided by the interval, truncated; for example, fLong
            // 3 and Unit 0.5 give 6 hits, and fLong 1.2 with Unit 0.5 gives 2.
            iTotalTimes = ((int)(fLong / skillInfo.Unit));
            iCurTimes = 0;

            InvokeRepeating("MoreAttack", 0.1f, skillInfo.Unit);
        }
        else {
            BeginToCalc();
        }
    }

    void MoreAttack() {
        BeginToCalc(true);

        iCurTimes += 1;
        if (iCurTimes >= iTotalTimes) {
            CancelInvoke();
            Destroy(gameObject);
        }
    }

    void BeginToCalc(bool bFire = false) {
        CharData charActivity = objActivity.m_CharData;
        // A dead or corpse caster deals no damage, but in repeat mode MoreAttack still counts the
        // tick.
        if (charActivity == null || charActivity.m_enumState == Enum_CharState.Dead || charActivity.m_enumState == Enum_CharState.Corpse) {
            return;
        }

        List<FightBase> listObj;

        // A zero vector means no fixed point was given. CatchByDistance writes the point it chose
        // back into targetPoint, so later ticks use CatchByPoint on that same spot.
        if (Vector3.zero != targetPoint) {
            listObj = fightScene.CatchByPoint(targetPoint, objActivity, skillInfo.Side, skillInfo.AimType, skillInfo.MaxRadius);
        }
        else {
            listObj = fightScene.CatchByDistance(objActivity, skillInfo.Side, skillInfo.AimType, skillInfo.Distance, skillInfo.MaxRadius, out targetPoint);
        }
        if (listObj != null && listObj.Count > 0) {
            calc.CalcByParam(_bMain, skillInfo, listObj, objActivity, true);
        }

        // On the single-hit path both counters are still 0, so the object is destroyed right after
        // the one hit; in repeat mode MoreAttack normally does the destroying.
        if (iCurTimes >= iTotalTimes) {
            Destroy(gameObject);
        }
    }
}
