/*
 * Per-character combat stats for a Unity entity, building on the HP and classification fields of
 * EntityDataBase. Each final value is a base value combined with modifiers from m_SkillParam.
 * Current HP, attack and defence are recomputed on demand by the Calc methods. Several read-only
 * stats are a value times a ratio. The four ratio properties accumulate rather than overwrite when
 * set. Init is expected before first use so that star level, accumulated HP loss and skill
 * parameters start from known values.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharData : EntityDataBase
{
	public Enum_CharState m_enumState;
	public Enum_CharState m_enumNextState;
	public int m_iGroupId;
	public int m_iSpawnId;
	public int m_iCharID;
	public float m_firstViewRange;
	public float m_fViewRange;
	public float m_fArrayViewRange;
	public float m_fFirstHp;
	public float m_fFirstAttack;
	public float m_fFirstDefence;
	public float m_fAttack;
	public float m_fDefence;
	/// <summary>
	/// Backing fields for the accumulating ratio properties below; their setters keep each one at
	/// or above -1.
	/// </summary>
	private float _CriticalRatio;
	private float _BlockRatio;
	private float _BearDamageRatio;
	private float _DamageRatio;
	public int m_iStarLevel;
	public int m_uResumeHpValue;
	public float m_fResumeHpRatio;
	public float m_fDotTime;
	public int m_uDotNum;
	public bool m_bReadyToSkill;
	public float m_fForce;
	public float m_fWisdom;
	public float m_fControlValue;
	public float m_fControlRatio = 1f;
	public int m_uRefreshHeroNum;
	public int m_uAllRefreshHeroNum;
	public int m_uAttackNum;
	public int m_uRotateWeaponAngle;
	public int m_uAvoidProbability;
	public Dictionary<int, float> m_dicSkillExtraHurt = new Dictionary<int, float>();
	public Dictionary<int, float> m_dicSkillExtraTime = new Dictionary<int, float>();
	public bool m_bPlayDieAni = true;
	public int m_uArmyNum;
	public int m_uSpawnHeroID;
	public int m_uSpawnHeroNum;
	public float m_fSpawnHeroTime;
	public float m_fArmyRadius;
	public float m_fArmySkillRadius;
	public string m_sDiePrefab = string.Empty;
	public string m_sBullet = string.Empty;
	public string m_sCurSkillBullet = string.Empty;
	public string m_sMoveType = string.Empty;
	public string m_sSkillHeroID = string.Empty;
	public string m_sSoldierGroup = string.Empty;
	public string m_sDieEffect = string.Empty;
	public SkillParam m_SkillParam = new SkillParam();
	public int m_iLevel = 1;
	public float m_fFinalDamageRatio = 1f;
	public float m_fHitRateRatio = 1f;
	public float m_fSpeedRatio = 1f;
	public float m_fAttackCDRatio = 1f;
	public float m_fAttackRangeRatio = 1f;
	public float m_fNewBlockRatio;
	public float m_fSkillSoldierAttackScale;
	public float m_fSkillSoldierHpScale;
	public float m_fSkillSoldierPropertyScale;
	public Dictionary<Enum_KindType, float> m_dicKindDamageScale = new Dictionary<Enum_KindType, float>();
	public float m_fFinalDamageValue;
	public float m_fHitRateValue;
	public float m_fSpeedValue;
	public float m_fAttackCDValue;
	public float m_fAttackRangeValue;
	public float m_fFightPowerScale;
	/// <summary>
	/// Each derived stat is its value field times its ratio field, so a ratio of 1 leaves the value
	/// unchanged, e.g. m_fSpeedValue 4 with m_fSpeedRatio 1.5 gives m_fSpeed 6.
	/// </summary>
	public float m_fControl => m_fControlValue * m_fControlRatio;
	/// <summary>
	/// The product is truncated toward zero, e.g. 25 * 0.5 gives 12.
	/// </summary>
	public int m_uResumeHp => (int)((float)m_uResumeHpValue * m_fResumeHpRatio);
	public float m_fHitRate => m_fHitRateValue * m_fHitRateRatio;
	public float m_fSpeed => m_fSpeedValue * m_fSpeedRatio;
	public float m_fAttackCD => m_fAttackCDValue * m_fAttackCDRatio;
	public float m_fAttackRange => m_fAttackRangeValue * m_fAttackRangeRatio;

	public float CriticalRatio
	{
		get
		{
			return _CriticalRatio;
		}
		set
		{
			// The setter adds value to the stored ratio instead of replacing it, so assigning 0.1
			// twice raises it by 0.2; a result below -1 is clamped, e.g. 0.2 plus -1.5 stores -1.
			float num = _CriticalRatio + value;
			if (num < -1f)
			{
				_CriticalRatio = -1f;
			}
			else
			{
				_CriticalRatio = num;
			}
		}
	}

	public float BlockRatio
	{
		get
		{
			return _BlockRatio;
		}
		set
		{
			float num = _BlockRatio + value;
			if (num < -1f)
			{
				_BlockRatio = -1f;
			}
			else
			{
				_BlockRatio = num;
			}
		}
	}

	public float BearDamageRatio
	{
		get
		{
			return _BearDamageRatio;
		}
		set
		{
			float num = _BearDamageRatio + value;
			if (num < -1f)
			{
				_BearDamageRatio = -1f;
			}
			else
			{
				_BearDamageRatio = num;
			}
		}
	}

	public float DamageRatio
	{
		get
		{
			return _DamageRatio;
		}
		set
		{
			float num = _DamageRatio + value;
			if (num < -1f)
			{
				_DamageRatio = -1f;
			}
			else
			{
				_DamageRatio = num;
			}
		}
	}

	/// <summary>
	/// Resets the state that CalcCurHP depends on, so that HP is computed from full health.
	/// </summary>
	public void Init()
	{
		m_iStarLevel = 1;
		m_fLossHp = 0f;
		m_SkillParam.InitParam();
	}

	/// <summary>
	/// fLossHp is a signed HP change: negative values deal damage and positive values heal. It is
	/// added to the running total m_fLossHp, which never goes above zero. HP is then rebuilt from
	/// base HP and skill modifiers, so changes to m_SkillParam take effect on the next call.
	/// </summary>
	public float CalcCurHP(FightBase fight, float fLossHp = 0f, bool bAddMaxHp = false)
	{
		fLossHp = Mathf.Floor(fLossHp);
		// When the damage exceeds the remaining HP, it is cut to one more than current HP, e.g. 50
		// HP hit for -80 applies -51 and leaves HP at -1.
		if (fLossHp < 0f && Mathf.Abs(fLossHp) - m_fCurHp > 0f)
		{
			fLossHp = 0f - m_fCurHp - 1f;
		}
		m_fLossHp += fLossHp;
		// Healing only offsets earlier loss, so HP cannot rise above the computed base through
		// this total.
		if (m_fLossHp > 0f)
		{
			m_fLossHp = 0f;
		}
		// Example: first HP 100, change 0, HPRatio 0.2 and accumulated loss -30 gives 120 - 30 =
		// 90.
		m_fCurHp = (m_fFirstHp + m_SkillParam.m_fChangeHP) * (1f + m_SkillParam.HPRatio) + m_fLossHp;
		if (m_fCurHp > m_fMaxHp)
		{
			// Without bAddMaxHp, an excess is clamped to the max; with it, the base max HP is
			// raised to the new current value.
			if (!bAddMaxHp)
			{
				m_fCurHp = m_fMaxHp;
			}
			else
			{
				m_fBaseMaxHp = m_fCurHp;
			}
		}
		// Any negative result is stored as -1.
		if (m_fCurHp < 0f)
		{
			m_fCurHp = -1f;
		}
		// Damage smoke is shown only while HP is below half of max HP.
		fight.SetHurtSmokeEnable(m_fCurHp < m_fMaxHp * 0.5f);
		return m_fCurHp;
	}

	public float CalcAttack()
	{
		// Example: first attack 50, change 10 and AttackRatio -0.5 gives 30; negative results are
		// floored at 0. CalcDefence follows the same formula with the defence modifiers.
		m_fAttack = (m_fFirstAttack + m_SkillParam.m_fChangeAttack) * (1f + m_SkillParam.AttackRatio);
		if (m_fAttack < 0f)
		{
			m_fAttack = 0f;
		}
		return m_fAttack;
	}

	public float CalcDefence()
	{
		m_fDefence = (m_fFirstDefence + m_SkillParam.m_fChangeDefence) * (1f + m_SkillParam.DefenceRatio);
		if (m_fDefence < 0f)
		{
			m_fDefence = 0f;
		}
		return m_fDefence;
	}
}
