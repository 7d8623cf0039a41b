/*
 * Accumulates the property changes and status values that skills apply, with per-id property lists
 * in m_dicProperty. The eight ratio properties are additive: assigning a value adds it to the
 * stored ratio and floors the sum at -1, so callers pass deltas, not totals. InitParam returns
 * most fields to their start values, and the forbid-style fields use -1 as their cleared state.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SkillParam
{
	/// <summary>
	/// Keyed by an int id; ContainsProperty needs that key to exist.
	/// </summary>
	public Dictionary<int, List<SkillEffectCalc.PropertyInfo>> m_dicProperty = new Dictionary<int, List<SkillEffectCalc.PropertyInfo>>();

    public int m_iHurtForbid = -1;

    public int m_iSkillEffectForbid = -1;

    public int m_iDebuffEffectForbid = -1;

    public int m_iCastSkillForbid = -1;

    public int m_iMoveForbid = -1;

    public float m_fDamageValue;

    public int m_iBeAttackFirst = -1;

    public float m_fChangeAttack;

    public float m_fChangeDefence;

    public float m_fChangeHP;

    public float m_fReboundHurt;

    public string m_sCastSkillFail = string.Empty;

    public float m_fSkillMultiple;

    public string m_sDebuffLong = string.Empty;

    public string m_sBuffLong = string.Empty;

    public string m_sCureMultiple = string.Empty;

    public int m_iRunForbid = -1;

    public float m_fDistance;

    public float m_fAbsorb;

    public float m_fReboundRate;

    private float _fForceRatio;

    private float _fWisdomRatio;

    private float _fControlRatio;

    private float _fPolityRatio;

    private float _fCharmRatio;

    private float _fAttackRatio;

    /// <summary>
    /// This field is public, unlike the other ratio backing fields, so writing it directly skips
    /// the add-and-floor of DefenceRatio; the same holds for _fHPRatio.
    /// </summary>
    public float _fDefenceRatio;

    public float _fHPRatio;

    public bool m_bCastSkillForbidForSing;

    public float m_fReboundDotTime;

    public int m_uReboundDotNum;

    public float m_iAddMoraleForbid = -1f;

    public float m_fAbsoreHP;

    public float m_iAbsorbAndAddHurtHP = -1f;

    public float m_fMainSkillMultiple;

    public float m_fAddMoraleByKillS;

    public float m_fMainSkillCritical;

    public float m_fTriggerSkillCritical;

    public float m_fSkillBearDamageRatio;

    public float AttackRatio
    {
        get
        {
            return _fAttackRatio;
        }
        // The setter adds value to the current ratio and floors the result at -1. Example: from
        // 0.2, AttackRatio = -0.5 gives -0.3, then AttackRatio = -1 gives -1 rather than -1.3. A
        // compound AttackRatio += 0.1 passes get plus 0.1 to the setter, so the old value counts
        // twice (0.2 becomes 0.5). The ratio properties below follow the same rule.
        set
        {
			float NewValue = _fAttackRatio + value;
			if (NewValue < -1)
			{
				_fAttackRatio = -1;
			}
			else
			{
				_fAttackRatio = NewValue;
			}
        }
    }

    public float DefenceRatio
    {
        get
        {
            return _fDefenceRatio;
        }
        set
        {
			float NewValue = _fDefenceRatio + value;
			if (NewValue < -1)
			{
				_fDefenceRatio = -1;
			}
			else
			{
				_fDefenceRatio = NewValue;
			}
        }
    }

    public float HPRatio
    {
        get
        {
            return _fHPRatio;
        }
        set
        {
			float NewValue = _fHPRatio + value;
			if (NewValue < -1)
			{
				_fHPRatio = -1;
			}
			else
			{
				_fHPRatio = NewValue;
			}
        }
    }

    public float ForceRatio
    {
        get
        {
            return _fForceRatio;
        }
        set
        {
			float NewValue = _fForceRatio + value;
			if (NewValue < -1)
			{
				_fForceRatio = -1;
			}
			else
			{
				_fForceRatio = NewValue;
			}
        }
    }

    public float WisdomRatio
    {
        get
        {
            return _fWisdomRatio;
        }
        set
        {
			float NewValue = _fWisdomRatio + value;
			if (NewValue < -1)
			{
				_fWisdomRatio = -1;
			}
			else
			{
				_fWisdomRatio = NewValue;
			}
        }
    }

    public float ControlRatio
    {
        get
        {
            return _fControlRatio;
        }
        set
        {

			float NewValue = _fControlRatio + value;
			if (NewValue < -1)
			{
				_fControlRatio = -1;
			}
			else
			{
				_fControlRatio = NewValue;
			}
        }
    }

    public float PolityRatio
    {
        get
        {
            return _fPolityRatio;
        }
        set
        {
			float NewValue = _fPolityRatio + value;
			if (NewValue < -1)
			{
				_fPolityRatio = -1;
			}
			else
			{
				_fPolityRatio = NewValue;
			}
        }
    }

    public float CharmRatio
    {
        get
        {
            return _fCharmRatio;
        }
        set
        {
			float NewValue = _fCharmRatio + value;
			if (NewValue < -1)
			{
				_fCharmRatio = -1;
			}
			else
			{
				_fCharmRatio = NewValue;
			}
        }
    }

    /// <summary>
    /// A linear search that returns the index of the first PropertyInfo in m_dicProperty[id] whose
    /// eName matches, or -1 if none does. An id that is not a key makes the indexer throw
    /// KeyNotFoundException.
    /// </summary>
    public int ContainsProperty(int id, SkillEnum.Property eProperty)
    {
        for (var i = 0; i < m_dicProperty[id].Count; i++)
        {
            if (m_dicProperty[id][i].eName == eProperty)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Clears m_dicProperty and resets most fields to zero, empty or -1. m_sCureMultiple,
    /// m_bCastSkillForbidForSing, m_fReboundDotTime, m_uReboundDotNum, m_fAddMoraleByKillS,
    /// m_fMainSkillCritical, m_fTriggerSkillCritical and m_fSkillBearDamageRatio are not touched
    /// and keep their values.
    /// </summary>
    public void InitParam()
    {
        m_dicProperty.Clear();
        m_fChangeAttack = 0f;
        m_fChangeHP = 0f;
        m_fChangeDefence = 0f;
        m_fReboundHurt = 0f;
        m_fDamageValue = 0f;
        m_iHurtForbid = -1;
        m_iSkillEffectForbid = -1;
        m_iDebuffEffectForbid = -1;
        m_iCastSkillForbid = -1;
        m_iMoveForbid = -1;
        m_iAbsorbAndAddHurtHP = -1f;
        m_iBeAttackFirst = -1;
        m_sCastSkillFail = string.Empty;
        m_fSkillMultiple = 0f;
        m_sDebuffLong = string.Empty;
        m_sBuffLong = string.Empty;
        m_iRunForbid = -1;
        m_fDistance = 0f;
        m_fAbsorb = 0f;
        m_fReboundRate = 0f;
        // The ratios are zeroed through their backing fields because the setters add to the
        // current value; assigning 0 through a property would leave it unchanged.
        _fAttackRatio = 0f;
        _fDefenceRatio = 0f;
        _fHPRatio = 0f;
        _fForceRatio = 0f;
        _fWisdomRatio = 0f;
        _fControlRatio = 0f;
        _fPolityRatio = 0f;
        _fCharmRatio = 0f;
        m_fAbsoreHP = 0f;
        m_iAddMoraleForbid = -1f;
        m_fMainSkillMultiple = 0f;
    }
}
