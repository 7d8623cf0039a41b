/*
 * Serializable per-hero battle values, including power, the triggered and current skills, and a
 * map from skill ID to skill level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HeroBattleData
{
	public float m_fPolity;

	public float m_fCharm;

	public float m_fMaxPower;

	public float m_fCurPower;

	public float m_fskillMoveOffest;

	public int m_iSkillKind;

	public bool bBetray;

	public SkillBaseInfo m_triggerSkill;

	public Material m_HeroMat;

	public float m_fAttackRad;

	public bool m_bCalcSkillEffectEnd = true;

	public bool m_bNpcHero;

	public Dictionary<int, int> m_SkillID_Level;

	public string m_sHeroName = string.Empty;

	public int m_iCurSkillId;

	public int m_iMainSkillId;

	public string m_sAttackFly = string.Empty;

	public bool m_bShowSkillNote;

	/// <summary>
	/// Finds the level of m_iCurSkillId by a linear scan and returns 0 when that ID is absent.
	/// m_SkillID_Level has no initializer, so it must be assigned before this is called.
	/// </summary>
	public int GetCurSkillLevel()
	{
		int result = 0;
		foreach (KeyValuePair<int, int> item in m_SkillID_Level)
		{
			if (m_iCurSkillId == item.Key)
			{
				result = item.Value;
				break;
			}
		}
		return result;
	}
}
