/*
 * Loads, positions and replays the particle effects for one fighter's skill and attacks.
 * InitEffect instantiates prefabs from the paths in a config row and leaves each one inactive.
 * SetPoint supplies the spine bone and the FightBase; the replay and attack-effect methods read
 * these, so it must be called before them. The Get methods reuse the same instances. An effect
 * that is already active is restarted by switching it off and on again, and an inactive one is
 * simply activated. The Remove methods hide effects without destroying them.
 */
using UnityEngine;

public class EffectData : MonoBehaviour
{
	public GameObject m_SkillEffect;

	/// <summary>
	/// Only checked and toggled here: PauseInScale and RemoveSkillEffect skip it while it is null.
	/// </summary>
	private GameObject m_SkillUIEffect;

	private GameObject m_SkillCast;

	private GameObject m_TargetExpole;

	private ParticleEffect _skillParticle;

	/// <summary>
	/// Read by RePlaySkillEffect: 1 parents the skill effect to its anchor, any other value only
	/// copies the anchor's pose.
	/// </summary>
	private int m_SkillEffectBind;

	public int m_SkillEffectInBonePos;

	public string m_sTargetSufferEffect;

	private Transform m_SkillPoint;

	private FightBase m_fightBase;

	/// <summary>
	/// Slot 0 serves attack numbers 0 and 3; slot 1 serves 1 and 2.
	/// </summary>
	private GameObject[] m_AttackEffect = new GameObject[2];

	public void SetPoint(BoneInfo boneInfo, FightBase fight)
	{
		m_SkillPoint = boneInfo.BipSpine1;
		m_fightBase = fight;
	}

	/// <summary>
	/// The skill effect path depends on the side (bMine). int.Parse throws when a bind field is
	/// empty or not numeric.
	/// </summary>
	public void InitEffect(ConfigRow effectCfg, bool bMine)
	{
		if (bMine)
		{
			m_SkillEffect = LoadEffect(effectCfg.GetValue("SkillPathMine"), false, true);
		}
		else
		{
			m_SkillEffect = LoadEffect(effectCfg.GetValue("SkillPathEnemy"), false, true);
		}
		m_SkillEffectBind = int.Parse(effectCfg.GetValue("SkillEffectBind"));
		m_SkillEffectInBonePos = int.Parse(effectCfg.GetValue("SkillEffectInBonePos"));
		m_AttackEffect[0] = LoadEffect(effectCfg.GetValue("AttackPath01"));
		m_AttackEffect[1] = LoadEffect(effectCfg.GetValue("AttackPath02"));
		m_sTargetSufferEffect = effectCfg.GetValue("TargetBeAttackSuffer");
		// The cached particle is null when no skill effect loaded, which turns both pause methods
		// into no-ops.
		_skillParticle = (m_SkillEffect ? m_SkillEffect.GetComponent<ParticleEffect>() : null);
	}

	/// <summary>
	/// Returns null for an empty path or a failed load; a load exception is logged, not rethrown.
	/// Every instance it returns has a ParticleEffect component and starts inactive.
	/// </summary>
	private GameObject LoadEffect(string path, bool IsUIEffect = false, bool IsSkillEffect = false)
	{
		GameObject gameObject = null;
		if (path != string.Empty)
		{
			try
			{
				gameObject = Object.Instantiate(Resources.Load(path)) as GameObject;
			}
			catch (System.Exception)
			{
				Debug.LogError(string.Format("{0} is Error", path));
			}
		}
		if (gameObject == null)
		{
			return null;
		}
		Transform transform = gameObject.transform;
		if (IsUIEffect)
		{
			// UI effects are attached to the UI camera with a zero local offset and unit scale.
			transform.SetParent(MainController.f_instance.UI_Camera.transform);
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}
		else if (IsSkillEffect)
		{
			// Skill effects are moved under the shared pool effect parent; their position is set
			// later by RePlaySkillEffect.
			transform.SetParent(PoolHandler.GetInst()._effectParent.transform);
			transform.localRotation = Quaternion.identity;
		}
		if (gameObject.GetComponent<ParticleEffect>() == null)
		{
			gameObject.AddComponent<ParticleEffect>();
		}
		gameObject.SetActive(false);
		return gameObject;
	}

	private void UpdateAttackEffectPos(GameObject gObj)
	{
		// Places the effect at the fighter's current attack point and turns it to face along that
		// point's forward direction.
		gObj.transform.position = m_fightBase.m_BoneInfo.AttackPoint[m_fightBase.m_uCurAttackPointIndex].position;
		gObj.transform.rotation = Quaternion.LookRotation(m_fightBase.m_BoneInfo.AttackPoint[m_fightBase.m_uCurAttackPointIndex].transform.forward);
	}

	public void PauseEffect(bool bPause)
	{
		if (_skillParticle == null)
		{
			return;
		}
		if (bPause)
		{
			_skillParticle.PauseEffect();
		}
		else
		{
			_skillParticle.PlayEffect();
		}
	}

	public void PauseInScale(bool bPause = true)
	{
		if (_skillParticle == null)
		{
			return;
		}
		if (bPause)
		{
			_skillParticle.PauseInScale();
			if (m_SkillUIEffect != null)
			{
				m_SkillUIEffect.GetComponent<ParticleEffect>().PauseInScale();
			}
		}
		else
		{
			_skillParticle.UnPauseInScale();
			if (m_SkillUIEffect != null)
			{
				m_SkillUIEffect.GetComponent<ParticleEffect>().UnPauseInScale();
			}
		}
	}

	/// <summary>
	/// Any number other than 0 to 3, or a number whose slot is empty, returns null.
	/// </summary>
	public Transform GetAttackEffect(int num)
	{
		if ((num == 3 || num == 0) && (bool)m_AttackEffect[0])
		{
			if (m_AttackEffect[0].activeSelf)
			{
				RePlayEffect(m_AttackEffect[0]);
			}
			else
			{
				UpdateAttackEffectPos(m_AttackEffect[0]);
				m_AttackEffect[0].SetActive(true);
			}
			return m_AttackEffect[0].transform;
		}
		if (num == 1 && (bool)m_AttackEffect[1])
		{
			if (m_AttackEffect[1].activeSelf)
			{
				RePlayEffect(m_AttackEffect[1]);
			}
			else
			{
				UpdateAttackEffectPos(m_AttackEffect[1]);
				m_AttackEffect[1].SetActive(true);
			}
			return m_AttackEffect[1].transform;
		}
		if (num == 2 && (bool)m_AttackEffect[1])
		{
			if (m_AttackEffect[1].activeSelf)
			{
				RePlayEffect(m_AttackEffect[1]);
			}
			else
			{
				UpdateAttackEffectPos(m_AttackEffect[1]);
				m_AttackEffect[1].SetActive(true);
			}
			return m_AttackEffect[1].transform;
		}
		return null;
	}

	private void RePlaySkillEffect(GameObject obj)
	{
		obj.SetActive(false);
		// A bound effect becomes a child of its anchor at zero local offset, so it follows the
		// anchor afterwards. An unbound one copies the anchor's world pose once. An InBonePos
		// value other than 0 or 1 leaves the transform as it is.
		if (m_SkillEffectBind == 1)
		{
			if (m_SkillEffectInBonePos == 1)
			{
				obj.transform.SetParent(m_SkillPoint);
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localEulerAngles = Vector3.zero;
			}
			else if (m_SkillEffectInBonePos == 0)
			{
				obj.transform.SetParent(base.transform);
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localEulerAngles = Vector3.zero;
			}
		}
		else if (m_SkillEffectInBonePos == 1)
		{
			obj.transform.position = m_SkillPoint.position;
			obj.transform.rotation = m_SkillPoint.rotation;
		}
		else if (m_SkillEffectInBonePos == 0)
		{
			obj.transform.position = base.transform.position;
			obj.transform.rotation = base.transform.rotation;
		}
		obj.GetComponent<ParticleEffect>().RePlayEffect();
		obj.SetActive(true);
	}

	private void RePlayEffect(GameObject obj)
	{
		// Deactivating before RePlayEffect and reactivating after it restarts the effect; attack
		// effects are moved back to the current attack point while inactive.
		obj.SetActive(false);
		obj.GetComponent<ParticleEffect>().RePlayEffect();
		if (obj == m_AttackEffect[0] || obj == m_AttackEffect[1])
		{
			UpdateAttackEffectPos(obj);
		}
		obj.SetActive(true);
	}

	public Transform GetTargetExpole()
	{
		if ((bool)m_TargetExpole)
		{
			if (m_TargetExpole.activeInHierarchy)
			{
				RePlayEffect(m_TargetExpole);
			}
			else
			{
				m_TargetExpole.SetActive(true);
			}
			return m_TargetExpole.transform;
		}
		return null;
	}

	public void RemoveTargetExpole()
	{
		m_TargetExpole.transform.SetParent(PoolHandler.GetInst()._effectParent.transform);
		m_TargetExpole.SetActive(false);
	}

	public Transform GetSkillEffect()
	{
		if ((bool)m_SkillEffect)
		{
			RePlaySkillEffect(m_SkillEffect);
			return m_SkillEffect.transform;
		}
		return null;
	}

	public Transform GetSkillCast()
	{
		if ((bool)m_SkillCast)
		{
			if (m_SkillCast.activeSelf)
			{
				RePlayEffect(m_SkillCast);
			}
			else
			{
				m_SkillCast.SetActive(true);
			}
			return m_SkillCast.transform;
		}
		return null;
	}

	public void RemoveSkillEffect()
	{
		if ((bool)m_SkillCast)
		{
			m_SkillCast.SetActive(false);
		}
		if ((bool)m_SkillUIEffect)
		{
			m_SkillUIEffect.SetActive(false);
		}
		if ((bool)m_SkillEffect)
		{
			m_SkillEffect.SetActive(false);
		}
		if ((bool)m_TargetExpole)
		{
			m_TargetExpole.SetActive(false);
		}
	}

	public void RemoveAttackEffect()
	{
		if ((bool)m_AttackEffect[0])
		{
			// Attack effects are moved far out of view instead of deactivated, so they stay
			// active; the next GetAttackEffect therefore replays them through RePlayEffect, which
			// repositions them.
			m_AttackEffect[0].transform.position = new Vector3(-10000f, -10000f, -10000f);
		}
		if ((bool)m_AttackEffect[1])
		{
			m_AttackEffect[1].transform.position = new Vector3(-10000f, -10000f, -10000f);
		}
	}
}
