/*
 * Shows timed hit and buff effects on a fighter. Each effect has a string key, a lifetime in
 * seconds, and visuals: a pooled effect object, extra materials on the fighter's skinned meshes,
 * or both. AddSkillEffect works out the key, lifetime and effect, then Add records the lifetime
 * and spawns visuals through one of the two SetEffect overloads. StartToShow runs a repeating 0.1
 * second TimerTick that counts lifetimes down and calls RemoveEffect when one runs out. Remove and
 * HideAndClear end effects early. Every path cancels TimerTick before StartToShow restarts it, so
 * only one timer repeats.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillEffect : MonoBehaviour {
    /// <summary>
    /// Remaining seconds per key, counted down in 0.1 steps by TimerTick. A value of -10 is never
    /// counted down or expired by the timer.
    /// </summary>
    private Dictionary<string, float> dicTime = new Dictionary<string, float>();
	/// <summary>
	/// Full lifetime per key as last set by Add. It is added and removed together with dicTime.
	/// </summary>
	private Dictionary<string, float> dicLong = new Dictionary<string, float>();
	/// <summary>
	/// Spawned effect objects per key. RemoveEffect returns them to the pool.
	/// </summary>
	private Dictionary<string,Transform> dicEffect = new Dictionary<string, Transform>();
    /// <summary>
    /// Materials appended to skinned meshes for each key. RemoveEffect destroys them.
    /// </summary>
    private Dictionary<string, List<Material>> dicMaterial = new Dictionary<string, List<Material>>();
	private SkillDataManager dbMgr = SkillDataManager.GetInst();
	/// <summary>
	/// Timer length in whole seconds, and the seconds elapsed since StartToShow last started the
	/// timer.
	/// </summary>
	private float iTotalTimes = 0;
	private float iCurTimes = 0;
	private Transform trans;
    private FightBase _objSelf;
    /// <summary>
    /// One pending main-effect add for AddEffectDelay. A later AddSkillEffect call with a short
    /// effect overwrites these fields before the delay fires.
    /// </summary>
    private string _sName;
    private float _fLong;
    private SkillInfo _effectSkill;

	void Awake()
	{
        // The FightBase on the same object is read by the add, remove and spawn paths, so it must
        // be present.
        _objSelf=this.transform.GetComponent<FightBase>();
        trans = this.transform;
	}

    private void TimerTick()
    {
        // Snapshots the keys, because values are written and entries removed while looping, which
        // would break a direct enumeration of the dictionary.
        List<string> lstKey = new List<string>(dicTime.Keys);
        for (int i = 0; i < lstKey.Count; i++)
        {
            string sName = lstKey[i];
            // Skips keys that left dicTime after the snapshot. ContainsKey runs only once the
            // count shows something was removed.
            if (dicTime.Count != lstKey.Count && !dicTime.ContainsKey(sName))
            {
                continue;
            }
            float fLong = dicTime[sName];
            // The old value is kept in fLong, so an entry expires on the tick where it starts at
            // 0.1 or less. For example, 0.3 becomes 0.2, then 0.1, and is removed on the third
            // tick.
            if (fLong != -10)
            {
                // Multiplies by ten, subtracts one and truncates. For example, 0.25 gives 2.5 - 1
                // = 1.5, truncated to 1, giving 0.1.
                dicTime[sName] = (int)(dicTime[sName] * 10 - 1) * 1f / 10;

                if (fLong <= 0.1f)
                {
                    dicTime.Remove(sName);
					dicLong.Remove(sName);
                    RemoveEffect(sName);
                }
            }
        }

		lstKey.Clear();
		lstKey = null;

        if (iTotalTimes > 0)
        {
            // Elapsed time goes up in 0.1 steps with the same rounding. iTotalTimes is the longest
            // duration rounded up, so the timer stops only after every timed entry has counted down.
            iCurTimes = (int)(iCurTimes * 10 + 1) * 1f / 10F;
            if (iCurTimes >= iTotalTimes)
            {
                CancelInvoke("TimerTick");
            }
        }
    }

    void StartToShow()
    {
        // Finds the longest remaining time. If no entry is above zero (all are 0 or -10), no timer
        // starts.
        float max = 0;
        foreach (var time in this.dicTime.Keys)
        {
            if (max < dicTime[time])
            {
                max = dicTime[time];
            }
        }

        if (max>0)
        {
            // Rounds the longest duration up to a whole second, so the timer outlasts every entry.
            iTotalTimes = Mathf.Ceil(max);
            // Restarting from zero fits because max is measured from now. For example, a max of
            // 2.3 gives 3 seconds, which is 30 ticks.
            iCurTimes = 0;
            InvokeRepeating("TimerTick", 0.1F, 0.1F);
        }
    }

    private void RemoveEffect(string sKey)
    {
        if (dicEffect.ContainsKey(sKey))
        {
            Transform tran = dicEffect[sKey];            
            dicEffect.Remove(sKey);
            // Runs the fighter's property tick whenever a tracked effect object is dropped, even
            // when the stored transform is null.
            _objSelf.m_ChangeProperty.RunTick();
            if (null != tran)
            {
                tran.SetParent(PoolHandler.GetInst()._tranSpawnPool);
                // Effects from the pool are despawned. Any other object is only deactivated after
                // being moved under the pool root.
                if (PoolHandler.GetInst().spawnPool.IsSpawned(tran))
                {
                    PoolHandler.GetInst().spawnPool.Despawn(tran);
                }
                else
                {
                    tran.gameObject.SetActive(false);
                }
            }
        }

        // Destroys only the material objects created for this key. Renderers keep their enlarged
        // material arrays.
        if (dicMaterial.ContainsKey(sKey))
        {
            List<Material> lstMat = dicMaterial[sKey];
            dicMaterial.Remove(sKey);
            for (int i = lstMat.Count - 1; i >= 0; i--)
            {
                if (null != lstMat[i])
                {
                    Object.DestroyObject(lstMat[i]);
                }
            }
        }
    }

	//Remove
	public void Remove(SkillInfo info,string sKeyName="")
	{
		// With no explicit key, builds the "<skill name>_<SonSkillID>" key that AddSkillEffect
		// uses for long-lived effects.
		string sName = sKeyName==string.Empty?string.Format("{0}_{1}",dbMgr.SkillName(info.SkillId),info.SonSkillID):sKeyName;
		if(sName == _sName)
		{
			// Drops a pending delayed main effect that would otherwise reappear after removal.
			CancelInvoke("AddEffectDelay");
		}
		if(dicTime.ContainsKey(sName))
		{
			// Stops the timer, deletes the entry, and lets StartToShow restart the timer for the
			// remaining entries.
			CancelInvoke("TimerTick");
			dicTime.Remove(sName);
			dicLong.Remove(sName);
			StartToShow();
		}

		// Runs even if the key had no timer, so visuals are cleared for any key.
		RemoveEffect(sName);
        var lst = SkillDataManager.GetInst().GetBuffSkill(info.KeyName);

        if (lst == null) return;
        for (int i = 0; i < lst.Count; i++)
        {
            int _iEffectID = 0;
            // Buff keys use the same effect choice as AddSkillEffect. BeAttackEffect2 applies to
            // non-heroes when set, otherwise BeAttackEffect1. Only visuals are removed here, and
            // any timer entries under these keys keep counting down.
            if (lst[i].BeAttackEffect2 > 0 && _objSelf.m_CharData.m_enumKindType != Enum_KindType.Hero)
            {
                _iEffectID = lst[i].BeAttackEffect2;
            }
            else
            {
                _iEffectID = lst[i].BeAttackEffect1;
            }
            string _sEffectName = string.Format("0{0}{1}", lst[i].id, _iEffectID);
            RemoveEffect(_sEffectName);
        }
	}

    public void HideAndClear()
    {
        // Cancels every invoke on this component, including TimerTick and a pending
        // AddEffectDelay.
        CancelInvoke();

        dicTime.Clear();
        dicLong.Clear();

        List<string> lstKey = new List<string>(dicEffect.Keys);
        // A key present in both dictionaries appears twice. The second RemoveEffect call finds
        // nothing left to remove.
        lstKey.AddRange(dicMaterial.Keys);
        for (int i = 0; i < lstKey.Count; i++)
        {
            string sName = lstKey[i];
            RemoveEffect(sName);
        }

        lstKey.Clear();
        lstKey = null;
    }

	//AddEffect
	public void AddSkillEffect(SkillInfo mainSkill, SkillInfo sonSkill = null, float fLong = 0,int iEffectID=0,bool bBindBody=false)
	{
        string sName = string.Empty;
        SkillInfo effectSkill = null;

        // Cancelled here because each path below reaches Add, whose StartToShow starts the timer
        // again.
        CancelInvoke("TimerTick");

		// A positive lifetime with no explicit effect, or a Connect scene, uses the skill-name
		// key. Otherwise the key is "0<id><effect>". For example, id 7 and effect 0 give "070".
		if(fLong > 0 && (iEffectID == 0 || mainSkill.SceneName == SkillEnum.Scene.Connect))
		{
			sName = string.Format("{0}_{1}",dbMgr.SkillName(mainSkill.SkillId),mainSkill.SonSkillID);
		}
		else
		{
			sName = string.Format("0{0}{1}",mainSkill.id,iEffectID);
			// Clears an existing entry so it respawns. Add only refreshes the time when the key
			// already exists.
			if(dicTime.ContainsKey(sName))
			{
                dicTime.Remove(sName);
				dicLong.Remove(sName);
				RemoveEffect(sName);
			}
		}
		
		int iNewEffectID = iEffectID;
        if (iEffectID == 0)
        {
            if (mainSkill.BeAttackEffect2 > 0 && _objSelf.m_CharData.m_enumKindType != Enum_KindType.Hero)
            {
                iNewEffectID = mainSkill.BeAttackEffect2;
            }
            else
            {
                iNewEffectID = mainSkill.BeAttackEffect1;
            }
            
        }

		// A zero lifetime is read from config for the chosen effect, with 2 seconds as the
		// default.
		if(fLong == 0 )
		{
			fLong = GetEffectStayTime(iNewEffectID.ToString());
		}

		// In this case visuals come from a SkillInfo: the son skill if it has BeAttackEffect1,
		// else the main skill. If neither has one, Add records only a timer and spawns nothing.
		if(iEffectID == 0 || mainSkill.SceneName == SkillEnum.Scene.Connect)
		{
			if(sonSkill != null && sonSkill.BeAttackEffect1 > 0)
			{
                effectSkill = sonSkill;
			}
			else if(mainSkill.BeAttackEffect1 > 0)	
			{
                effectSkill = mainSkill;
			}
			iEffectID = 0;
		}

        // A short effect is shown first for 2 seconds under its own key. The main effect is added
        // 0.8 seconds later by AddEffectDelay.
        if (effectSkill != null && effectSkill.BeAttackEffectShort > 0)
        {
            Add(string.Format("0{0}{1}", effectSkill.id, effectSkill.BeAttackEffectShort), 2f, effectSkill, 0, bBindBody, true);
            _sName = sName; _fLong=fLong;_effectSkill=effectSkill;
            Invoke("AddEffectDelay", 0.8f);
        }
        else
        {
            Add(sName, fLong, effectSkill, iEffectID, bBindBody);
        }
	}

    float GetEffectStayTime(string key)
    {
        float time;
        string sValue = ConfigData.GetValue("SkillEffect_Client", key, "EffectStayTime");

        if (!string.IsNullOrEmpty(sValue))
        {
            // float.Parse throws if the config text is not a number.
            time = float.Parse(sValue);
        }
        else
        {
            time = 2;
        }

        return time;
    }

    void AddEffectDelay()
    {
        CancelInvoke("TimerTick");
        // Always uses the SkillInfo spawn path without body binding.
        Add(_sName, _fLong, _effectSkill, 0, false, false);
    }

    void Add(string sName, float fLong, SkillInfo skillInfo,int iEffect,bool bBindBody=false,bool bShortEffect=false)
    {
        // Re-adding a tracked key resets both times but leaves its visuals as they are.
        if (dicTime.ContainsKey(sName))
        {
            dicTime[sName] = fLong;
            dicLong[sName] = fLong;
        }
        else
        {
            dicTime.Add(sName, fLong);
            dicLong.Add(sName, fLong);
            if (!dicEffect.ContainsKey(sName))
            {
                if (skillInfo != null || iEffect>0)
                {                    
                    List<Material> lstMaterial = new List<Material>();
                    // An explicit effect ID takes precedence over the SkillInfo when both are
                    // given.
                    Transform traEffect = iEffect>0?SetEffect(iEffect, ref lstMaterial, fLong,bBindBody):SetEffect(skillInfo, ref lstMaterial, fLong, bShortEffect);
					if(traEffect != null)
					{
						dicEffect.Add(sName,traEffect);
					}

                    if(lstMaterial.Count>0)
                    {
                        dicMaterial.Add(sName, lstMaterial);
                    }
                }
            }
        }

        StartToShow();
    }

	private Transform SetEffect(SkillInfo skillInfo, ref List<Material> lstMaterial, float fLong,bool bShortEffect)
    {
        Transform traEffect = null;

        int iNewEffectID = 0;
        if (skillInfo.BeAttackEffect2 > 0 && _objSelf.m_CharData.m_enumKindType != Enum_KindType.Hero)
        {
            iNewEffectID = skillInfo.BeAttackEffect2;
        }
        else
        {
            iNewEffectID = skillInfo.BeAttackEffect1;
        }

        // The short flag replaces the chosen effect with BeAttackEffectShort.
        int iEffectID = bShortEffect ? skillInfo.BeAttackEffectShort : iNewEffectID;

        ConfigRow row = ConfigData.GetValue("SkillEffect_Client").GetRow(iEffectID.ToString());
        Transform traBone = trans;

        // IsBone "1" anchors to the spine bone, otherwise to this object.
        if (row.GetValue("IsBone") == "1")
        {
            traBone = _objSelf.m_BoneInfo.BipSpine1;
        }

        // The effect object is spawned only when the fighter has m_bCenter set or the config row
        // allows off-centre display.
        if (_objSelf.m_bCenter || row.GetValue("EffectIsCentreShow") == "0")
        {
            traEffect = PoolHandler.GetInst().spawnPool.Spawn(row.GetValue("Name"), traBone.position, traBone.localRotation);
            if (row.GetValue("IsBind") == "1")
            {
                traEffect.SetParent(traBone);
            }
            else
            {
                traEffect.transform.position = traBone.transform.position;
            }

            traEffect.localRotation = Quaternion.identity;
        }

        if (!string.IsNullOrEmpty(row.GetValue("MaterialsPath")))
        {
            if (_objSelf.m_bCenter || row.GetValue("MaterialsIsCentreShow") == "0")
            {
                SkinnedMeshRenderer[] _Renderer = traBone.GetComponentsInChildren<SkinnedMeshRenderer>();
                // Only the first skinned renderer gets the material. For example, two materials
                // become an array of three with the new one last.
                if (_Renderer.Length > 0)
                {
                    Material _mat = Assets.Code.Load.CSPrefabMgr.f_instance.CreateAssetByPath<Material>(row.GetValue("MaterialsPath"));
                    SkinnedMeshRenderer body = _Renderer[0];
                    Material[] mats = new Material[body.sharedMaterials.Length + 1];
                    body.sharedMaterials.CopyTo(mats, 0);
                    mats[mats.Length - 1] = _mat;
                    body.materials = mats;

                    lstMaterial.Add(_mat);
                }
            }
        }
        return traEffect;
    }

    private Transform SetEffect(int iEffectID, ref List<Material> lstMaterial, float fLong,bool bBindBody=false)
    {
        ConfigRow row = ConfigData.GetValue("SkillEffect_Client").GetRow(iEffectID.ToString());
        Transform traBone = trans;

        if (row.GetValue("IsBone") == "1")
        {
            traBone = _objSelf.m_BoneInfo.BipSpine1;
        }

		Transform traEffect = null;
        if (_objSelf.m_bCenter || row.GetValue("EffectIsCentreShow") == "0")
        {
			traEffect = PoolHandler.GetInst().spawnPool.Spawn(row.GetValue("Name"), traBone.position, traBone.localRotation);
            if (row.GetValue("IsBind") == "1")
            {
				traEffect.SetParent(traBone);
				// Bound effects sit at the bone origin. Unbound ones copy this object's local
				// position.
				traEffect.localPosition = Vector3.zero;
            }
            else
            {
				traEffect.localPosition = trans.localPosition;
            }

            // Faces the effect along the bone's forward direction and resets its scale.
            traEffect.localRotation =Quaternion.LookRotation(traBone.forward);
			traEffect.localScale = Vector3.one;
        }

        if (!string.IsNullOrEmpty(row.GetValue("MaterialsPath")))
        {
            if (_objSelf.m_bCenter || row.GetValue("MaterialsIsCentreShow") == "0")
            {
                SkinnedMeshRenderer[] _Renderer = traBone.GetComponentsInChildren<SkinnedMeshRenderer>();
                // Unlike the SkillInfo overload, every skinned renderer gets its own loaded
                // material, and all of them are recorded for destruction.
                for (int i = 0; i < _Renderer.Length; i++)
                {
                    Material _mat = Assets.Code.Load.CSPrefabMgr.f_instance.CreateAssetByPath<Material>(row.GetValue("MaterialsPath"));
                    SkinnedMeshRenderer body = _Renderer[i];
                    Material[] mats = new Material[body.sharedMaterials.Length + 1];
                    body.sharedMaterials.CopyTo(mats, 0);
                    mats[mats.Length - 1] = _mat;
                    body.materials = mats;
                    
                    lstMaterial.Add(_mat);
                }
            }
        }

		return traEffect;
    }
	//GetLastSec
	public float GetLastSec(string sName)
	{
		// Returns the remaining seconds, which is -10 for entries the timer never counts down, or
		// 0 for unknown keys.
		if(dicTime.ContainsKey(sName))
		{
			return dicTime[sName];
		}
		return 0;
	}
}
