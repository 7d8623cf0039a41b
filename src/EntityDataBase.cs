/*
 * Base Unity component for battle entities, holding classification enums, targeting and
 * attack-pose flags, and the HP fields that CharData.CalcCurHP maintains.
 */
using UnityEngine;

public class EntityDataBase : MonoBehaviour
{
	public Enum_EntitySide m_enumSide;

	public Enum_EntityType m_enumType;

	public Enum_EntitySubType m_enumSubType;

	public Enum_ArmyType m_enumArmyType;

	public Enum_BulletType m_enumBulletType;

	public Enum_SufferType m_enumSufferType;

	public Enum_SufferEffectType m_enumSufferEffectType;

	public Enum_KindType m_enumKindType;

	public Enum_FormationPos m_enumFormationPos;

	public Enum_CampType m_enum_CampType;

	public Enum_AttackType m_enumAttackType;

	public float m_fCurHp;

	public float m_fBaseMaxHp;

	public float m_fBaseMaxHpRatio = 1f;

	public float m_fBodyRadius;

	/// <summary>
	/// Running signed HP change added to base HP; CalcCurHP keeps it at zero or below.
	/// </summary>
	public float m_fLossHp;

	public bool m_bRotateWeapon;

	public bool m_bRotateBody;

	public bool m_bRotateWeaponInBattle;

	public bool m_bCheckArmy;

	public bool m_bCheckNearest;

	public bool m_bCheckFarest;

	public bool m_bCheckRandom;

	public bool m_bCheckBloodMin;

	public bool m_bCheckBloodMax;

	public bool m_bStandAttack;

	public bool m_bSquatAttack;

	public bool m_bGrovelAttack;

	public bool m_bBeHitBullet;

	public bool m_bBeHitShell;

	public bool m_bDeadBullet;

	public bool m_bDeadShell;

	/// <summary>
	/// Example: base 1000 with ratio 1.2 gives a max of 1200.
	/// </summary>
	public float m_fMaxHp => m_fBaseMaxHp * m_fBaseMaxHpRatio;
}
