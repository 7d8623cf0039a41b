/*
 * Singleton component that tracks each side's scene skills and the rage-growth multiplier they
 * add. HandleOthers evaluates a skill's effect value and adds it to the Mine or Enemy SkillParam's
 * m_fMainSkillMultiple. It also records the value per skill id in m_dicProperty and starts
 * ClearOthers to subtract it once the skill's duration ends. Skills saved as CastBeDel are also
 * listed by id, so CastBeDelForScene can strip their recorded growth before that time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static SkillEnum;

public class SceneMagicManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetInst returns null before Awake and after the
    /// object is destroyed.
    /// </summary>
    static SceneMagicManager m_Inst;
    /// <summary>
    /// sceneTarget,sceneName,fightTarget
    /// </summary>
    Dictionary<Enum_EntitySide, Dictionary<Scene, FightBase>> dicPositionMagic = new Dictionary<Enum_EntitySide, Dictionary<Scene, FightBase>>();
    Dictionary<Scene, SkillInfo> dicSkillInfo = new Dictionary<Scene, SkillInfo>();
    /// <summary>
    /// Caches a SkillInfo by id; only the first SkillInfo seen for an id is kept.
    /// </summary>
    Dictionary<int, SkillInfo> dicSkill = new Dictionary<int, SkillInfo>();

    /// <summary>
    /// 主人技被动技能的作用
    /// </summary>
    public SkillParam m_MineParam = new SkillParam();

    /// <summary>
    /// 敌将技被动技能的作用
    /// </summary>
    public SkillParam m_EnemyParam = new SkillParam();

    /// <summary>
    /// Ids of CastBeDel skills for each side; a recast adds the id again, so the same id can appear
    /// more than once.
    /// </summary>
    List<int> listMineCastBeDel = new List<int>();
    List<int> listEnemyCastBeDel = new List<int>();

    public static SceneMagicManager GetInst() {
        return m_Inst;
    }

    void OnDestroy() {
        m_Inst = null;
    }
    void Awake() {
        m_Inst = this;
    }

    /// <summary>
    /// 检测该法术是否存在
    /// </summary>
    public bool CheckExist(Enum_EntitySide eSide, Scene eType) {
        // Returns false when the side has never been registered, not just when the type is absent.
        if (dicPositionMagic.ContainsKey(eSide)) {
            Dictionary<Scene, FightBase> tempDic = dicPositionMagic[eSide];
            return tempDic.ContainsKey(eType);
        }
        return false;
    }

    public void ClearMagic(Enum_EntitySide eSide, Scene eType) {
        if (dicPositionMagic.ContainsKey(eSide)) {
            Dictionary<Scene, FightBase> tempDic = dicPositionMagic[eSide];
            if (tempDic.ContainsKey(eType)) {
                tempDic.Remove(eType);
            }
            // The dicSkillInfo entry is removed only when the side exists in dicPositionMagic.
            if (dicSkillInfo.ContainsKey(eType)) {
                dicSkillInfo.Remove(eType);
            }
        }
    }

    public void HandleConnect(bool bMain, SkillInfo skillInfo, FightBase objActivity, List<FightBase> listObj) {
        SpecialSkillManage.GetInst().HandleConnect(bMain, skillInfo, objActivity, listObj, true);
    }

    public bool CheckCastBeDelForScene(Enum_EntitySide eSide) {
        List<int> tempList = listMineCastBeDel;
        // Any side other than Enemy uses the Mine list.
        if (eSide == Enum_EntitySide.Enemy) {
            tempList = listEnemyCastBeDel;
        }

        return tempList.Count > 0;
    }

    /// <summary>
    /// 主将技、enemy将技
    /// </summary>
    public void CastBeDelForScene(CharData cData) {
        SkillParam tempParam = m_MineParam;
        List<int> tempDel = listMineCastBeDel;
        if (cData.m_enumSide == Enum_EntitySide.Enemy) {
            tempParam = m_EnemyParam;
            tempDel = listEnemyCastBeDel;
        }
        int iCount = tempDel.Count;
        if (iCount > 0) {
            // Each listed id removes one recorded MainSkillMultiple entry, found through
            // ContainsProperty; an id listed twice by two casts removes two. The lists themselves
            // are not emptied here.
            for (int i = 0; i < iCount; ++i) {
                if (!tempParam.m_dicProperty.ContainsKey(tempDel[i])) {
                    continue;
                }
                //获得当前技能ID的所有达成效果
                List<SkillEffectCalc.PropertyInfo> tempInfo = tempParam.m_dicProperty[tempDel[i]];
                //检测主将技怒气成长是否存在
                int iType = tempParam.ContainsProperty(tempDel[i], Property.MainSkillMultiple);
                if (iType != -1) {
                    // The value is subtracted before the entry is removed, so the running total
                    // stays equal to the sum of the remaining records.
                    tempParam.m_fMainSkillMultiple -= tempInfo[iType].fVal;
                    tempInfo.RemoveAt(iType);
                }
            }
        }
    }

    /// <summary>
    /// After fSec seconds undoes the rage growth a scene skill added; the stored value is
    /// removed.
    /// </summary>
    IEnumerator ClearOthers(SkillParam param, Property eScene, float fSec, int iSkillID) {
        yield return new WaitForSeconds(fSec);

        // Scenes other than MainSkillMultiple arrive with Property.None, so for them the coroutine
        // only waits and does nothing.
        if (eScene == Property.MainSkillMultiple) {
            if (param.m_dicProperty.ContainsKey(iSkillID)) {
                int iType = param.ContainsProperty(iSkillID, Property.MainSkillMultiple);
                // If CastBeDelForScene already removed this cast's entry, ContainsProperty returns
                // -1 and nothing is subtracted a second time.
                if (iType != -1) {
                    SkillEffectCalc.PropertyInfo sceneInfo = param.m_dicProperty[iSkillID][iType];
                    param.m_dicProperty[iSkillID].RemoveAt(iType);
                    param.m_fMainSkillMultiple -= sceneInfo.fVal;
                }
            }
            else {
                // When no record exists for this id at all, the side's whole total is set to zero
                // rather than reduced by one value.
                param.m_fMainSkillMultiple = 0;
            }
        }
    }

    /// <summary>
    /// 场景技
    /// </summary>
    public void HandleOthers(bool bMain, SkillInfo skillInfo, FightBase objActivity, List<FightBase> listObj) {
        // The caster's side selects which SkillParam and delete list receive the effect.
        Enum_EntitySide objSide = objActivity.m_CharData.m_enumSide;

        //技能与ID绑定
        if (!dicSkill.ContainsKey(skillInfo.id)) {
            dicSkill.Add(skillInfo.id, skillInfo);
        }

        List<SkillEffectCalc.PropertyInfo> listProInfo = new List<SkillEffectCalc.PropertyInfo>();

        // The effect value comes from the skill's effect expression; it becomes the growth amount
        // below.
        float fValue = SkillEffectCalc.GetInst().CalcByParam(skillInfo.SkillId, bMain, skillInfo.GetEffectExpress(objActivity), objActivity, null, 0, 0, 0, 1);
        SkillParam tempParam = m_MineParam;
        List<int> tempDel = listMineCastBeDel;
        Property eScene = Property.None;

        //开场即调整的主将技怒气成长
        if (objSide == Enum_EntitySide.Enemy) {
            tempParam = m_EnemyParam;
            tempDel = listEnemyCastBeDel;
        }

        // Only the MainSkillMultiple scene adds a property. Other scenes store an empty list under
        // the id but still start the coroutine.
        if (skillInfo.SceneName == Scene.MainSkillMultiple) {
            listProInfo.Add(new SkillEffectCalc.PropertyInfo(Property.MainSkillMultiple, fValue));
            tempParam.m_fMainSkillMultiple += fValue;
            eScene = Property.MainSkillMultiple;
        }

        // Recasting a skill appends to its record, so the growth of every cast stays recorded
        // and each one is undone later.
        if (!tempParam.m_dicProperty.ContainsKey(skillInfo.id)) {
            tempParam.m_dicProperty.Add(skillInfo.id, listProInfo);
        }
        else {
            tempParam.m_dicProperty[skillInfo.id].AddRange(listProInfo);
        }

        if (skillInfo.SaveType == CalcType.CastBeDel) {
            tempDel.Add(skillInfo.id);
        }

        //添加协程，计算场景环境时间
        float fDealTime = 0;
        // With no m_Long data the duration stays 0, so ClearOthers removes the growth almost at
        // once.
        if (skillInfo.m_Long.Length > 0) {
            fDealTime = SkillEffectCalc.GetInst().CalcByParam(skillInfo.SkillId, bMain, skillInfo.GetLong(objActivity), objActivity, null, 0, 0, 0, 2);
        }
        StartCoroutine(ClearOthers(tempParam, eScene, fDealTime, skillInfo.id));
    }
}
