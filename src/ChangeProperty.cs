/*
 * Manages the property changes that skills put on one fighter, objSelf, both timed buffs and
 * debuffs and instant changes. DoChangeProperty, HandleDeliverSkill and ReboundProperty work out a
 * duration and settle any clash with an existing entry through CheckExist and ClearPropertySkill.
 * AddPropertyBuff then registers a skill effect, and SetParam either applies the change once or
 * stores a TickInfo through AddTick. One InvokeRepeating timer calls RunTick every 0.1 s: it reads
 * each entry's remaining seconds from the target's skill effect, applies per-unit changes, fires
 * son skills at the end and deletes expired entries. Applied deltas are summed per skill unique id
 * in the target's m_SkillParam.m_dicProperty, so DelTickBySkillD can undo them by negating them.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Each FightBase reaches its own instance through m_ChangeProperty, which the methods below also
/// use to act on another fighter's component.
/// </summary>
public class ChangeProperty : MonoBehaviour {
	/// <summary>
	/// Active timed entries keyed by skill unique id (SkillInfo.id), one TickInfo per id; a newer
	/// AddTick for the same id replaces the older one.
	/// </summary>
	private Dictionary<int, TickInfo> dicTick = new Dictionary<int, TickInfo> (); 
	/// <summary>
	/// For each caster, the ids of its entries whose main skill has m_bDieNeedRemove, read by
	/// HeroDieRemoveSkillEffect.
	/// </summary>
	private Dictionary<FightBase, List<int>> dicTargetTick = new Dictionary<FightBase, List<int>> (); 
	/// <summary>
	/// Iteration order for RunTick. Deletions made inside RunTick leave keys here (bRemoveKey
	/// false), and keys with no dicTick entry are skipped.
	/// </summary>
	private List<int> listKey = new List<int> ();
	private float fMaxLong;
	/// <summary>
	/// Divisor applied to the longest remaining duration when HandleTick sizes the timer's
	/// lifetime; ClearCache sets it back to 1.
	/// </summary>
	public float fMinUnit = 1f;
	
	/// <summary>
	/// Stop limit for RunTick, compared against fCurTimes, which advances by 0.1 per call.
	/// </summary>
	private float fTotalTimes;
	private float fCurTimes;
	private FightBase objSelf;

	/// <summary>
	/// Property kind mapped to the first timed tick that changes it; CheckExist, ClearPropertySkill
	/// and CompareMax use it to find a clashing entry.
	/// </summary>
	private Dictionary<SkillEnum.ChangeProperty, TickInfo> dicForCompare = new Dictionary<SkillEnum.ChangeProperty, TickInfo> (); 
	/// <summary>
	/// Stack counts for CalcType.Add skills, passed to SetParam as iCount; ClearSkillEffect removes
	/// a count.
	/// </summary>
	private Dictionary<int, int> dicAddTimes = new Dictionary<int, int> (); 
	/// <summary>
	/// Skill type mapped to the main skills added through AddPropertyBuff, read by CleanAll,
	/// ExistByType and ReboundProperty.
	/// </summary>
	private Dictionary<SkillEnum.SkillType, List<SkillInfo>> dicSkillInfo = new Dictionary<SkillEnum.SkillType, List<SkillInfo>> (); 
	/// <summary>
	/// Instant (no-duration) skill ids with their caster; CheckExist reports these ids as already
	/// present.
	/// </summary>
	private Dictionary<int, FightBase> dicActivity = new Dictionary<int, FightBase> (); 
	/// <summary>
	/// Ids of instant skills with SaveType CastBeDel, checked by CheckCastBeDel and reverted by
	/// HandleCastBeDel.
	/// </summary>
	private List<int> listSkillID = new List<int> (); 

	Dictionary<SkillEnum.EBuffEffectType, GameObject> m_dicBuffEffect = new Dictionary<SkillEnum.EBuffEffectType, GameObject>();
	/// <summary>
	/// Property names whose buff icons showBuffIcon added, so its hide branch deletes exactly
	/// those.
	/// </summary>
	List<SkillEnum.ChangeProperty> m_lstChangeProperty = new List<SkillEnum.ChangeProperty>();
	/// <summary>
	/// 清除所有缓存
	/// </summary>
	public void ClearCache() {
		// DelTick runs first so the repeating RunTick and any shown icons stop before the state is
		// emptied.
		DelTick ();
		dicTick.Clear ();
		dicTargetTick.Clear ();
		listKey.Clear ();
		fMaxLong = 0f;
		fMinUnit = 1f;
		fTotalTimes = 0f;
		fCurTimes = 0f;
		dicForCompare.Clear ();
		dicAddTimes.Clear ();
		dicSkillInfo.Clear ();
		dicActivity.Clear ();
		listSkillID.Clear ();
	}

	/// <summary>
	/// 设置改变属性的参数
	/// </summary>
	/// <param name="skillInfos">Skill infos.</param>
	/// <param name="objActivity">是施法者，造成伤害方</param>
	/// <param name="objAim">objAim.</param>
	/// <param name="charAim">char aim.</param>
	/// <param name="skillInfo">Skill info.</param>
	/// <param name="fLong">Long.</param>
	/// <param name="fUnit">Unit.</param>
	/// <param name="iCount">i count.</param>
	public void SetParam(bool bMain, List<SkillInfo> skillInfos, FightBase objActivity, FightBase objAim, CharData charAim, SkillInfo skillInfo, float fLong, float fUnit, int iCount, float fVal = 0f) {
		// RunTick, showBuffIcon and ClearSkillEffect all read objSelf, so it follows the most
		// recent target.
		objSelf = objAim;
		TickInfo tick = new TickInfo ();
		tick.mainSkill = skillInfo;
		tick.objActivity = objActivity;
		tick.objAim = objAim;
		tick.skillInfos = skillInfos;
		tick.bMain = bMain;
		tick.iCount = iCount;
		tick.fDeliverVal = fVal;
		//是有时间的buff
		if (fLong > 0f) {
			tick.fLong = fLong;
			tick.fUnit = fUnit;
			// This string is what RunTick passes to GetLastSec and ClearSkillEffect passes to
			// m_SkillEffect.Remove, so both look up the same effect.
			tick.sDisplayName = string.Format ("{0}_{1}", SkillDataManager.GetInst().SkillName(skillInfo.SkillId), skillInfo.SonSkillID);
			tick.HandleData ();
			// AddTick restarts the timer before the loop below fills dicForCompare.
			AddTick (skillInfo.id, tick, objActivity);
			//把相似属性分组保存
			for (int i = 0; i < skillInfos.Count; i++) {
				SkillInfo skill = skillInfos [i];
				// Same filter as DoChangeProperty: it skips son skills (iMainID > 0), kinds other
				// than ChangeProperty, and debuffs on a target with debuff or hurt forbidden.
				if (skill.iMainID > 0 || skill.SkillType != SkillEnum.SkillType.ChangeProperty ||
				    (skill.GoodOrNot == -1 && (objAim.m_CharData.m_SkillParam.m_iDebuffEffectForbid == 1 || objAim.m_CharData.m_SkillParam.m_iHurtForbid == 1)
				    || objAim == null)) {
					continue;
				}
				// Only the first tick for a property kind is stored; later ones don't overwrite
				// it.
				if (!dicForCompare.ContainsKey (skill.PropertyName)) {
					dicForCompare.Add (skill.PropertyName, tick);
				}
			}
		} else {
			// The instant path runs only when the skill has no table duration; a zero or negative
			// fLong for a skill whose m_Long is set makes no change here.
			if (skillInfo.m_Long.Length == 0) {
				// Recording the caster makes CheckExist report this id as present on the next
				// cast.
				if (!dicActivity.ContainsKey (skillInfo.id)) {
					dicActivity.Add (skillInfo.id, objActivity);
				}
				if (skillInfo.SaveType == SkillEnum.CalcType.CastBeDel) {
					listSkillID.Add (skillInfo.id);
				}
				// With fLong 0, DoChangeProperty both saves each property and updates it
				// immediately.
				DoChangeProperty (tick);
			}	
		}
	}
	/// <summary>
	/// 检查是否存在根据自己释放的技能为条件的属性
	/// </summary>
	/// <returns><c>true</c>, if cast be del was checked, <c>false</c> otherwise.</returns>
	public bool CheckCastBeDel(int iSkillUniqueID) {
		// True when CastBeDel entries exist and the given skill is not among them; with
		// listSkillID {7}, skill 9 gives true and skill 7 gives false.
		return listSkillID.Count > 0 && !listSkillID.Contains(iSkillUniqueID);
	}
	
	/// <summary>
	/// 处理受击方的根据自己释放的技能而有的属性
	/// </summary>
	/// <param name="iSkillID">Skill I.</param>
	public void HandleCastBeDel(int iSkillUniqueID) {
		if (objSelf == null) {
			return ;
		}
		SkillParam param = objSelf.m_CharData.m_SkillParam;
		// Each stored CastBeDel entry other than the given skill is reverted: its saved deltas are
		// negated in place (+20 becomes −20), sent to UpdateProperty, and the record is dropped.
		// listSkillID keeps its ids.
		for (int i = 0; i < listSkillID.Count; i++) {
			if (param.m_dicProperty.ContainsKey(listSkillID[i]) && listSkillID[i] != iSkillUniqueID) {
				List<SkillEffectCalc.PropertyInfo> propertys = param.m_dicProperty[listSkillID[i]];
				for (int j = 0; j < propertys.Count; j++) {
					propertys[j] = new SkillEffectCalc.PropertyInfo (propertys [j].eName, propertys[j].fVal * -1f);
				}
				FightScene.GetInst().UpdateProperty (0, objSelf, propertys, null, false, true);
				param.m_dicProperty.Remove (listSkillID[i]);
			}
		}
	}
	/// <summary>
	/// 添加定时
	/// </summary>
	/// <param name="tickInfo">Tick info.</param>
	public void AddTick (int iSkillUniqueID, TickInfo tickInfo, FightBase objActivity) {
		//重置Tick
		DelTick ();
		//如果有，说明之前已经创建过相同属性的TickInfo，后创建的顶掉前面的所有设置
		if (dicTick.ContainsKey (iSkillUniqueID)) {
			dicTick.Remove (iSkillUniqueID);
			listKey.Remove (iSkillUniqueID);
		}
		// Saved deltas for this id are dropped without an UpdateProperty call, so the new entry's
		// SaveChange starts a fresh list.
		if (tickInfo.objAim.m_CharData.m_SkillParam.m_dicProperty.ContainsKey (iSkillUniqueID)) {
			tickInfo.objAim.m_CharData.m_SkillParam.m_dicProperty.Remove (iSkillUniqueID);
		}
		dicTick.Add (iSkillUniqueID, tickInfo);
		listKey.Add (iSkillUniqueID);
		//死亡需要移除的
		if (tickInfo.mainSkill.m_bDieNeedRemove) {
			// Entries whose main skill has m_bDieNeedRemove are listed under their caster,
			// skipping duplicates.
			if (!dicTargetTick.ContainsKey (objActivity)) {
				dicTargetTick [objActivity] = new List<int>();
			}
			if(!dicTargetTick [objActivity].Contains(iSkillUniqueID)){
				dicTargetTick [objActivity].Add (iSkillUniqueID);
			}
		}
		// Restarts the timer that DelTick cancelled. showBuffIcon then shows only this tick's
		// properties, because DelTick already cleared the earlier list.
		HandleTick ();
		ShowBuffEffect (true, tickInfo);
		showBuffIcon(true, tickInfo);
	}
	/// <summary>
	/// 删除Tick
	/// </summary>
	private void DelTick () {
		ShowBuffEffect (false);
		showBuffIcon(false);
		// Stops RunTick; every caller that keeps entries has to call HandleTick afterwards to
		// restart it.
		CancelInvoke ();
	}

	private void ShowBuffEffect(bool bFlag, TickInfo tickInfo = null) {
	}

	private void showBuffIcon(bool bFlag, TickInfo tickInfo = null) {
		// Icons are added only when the target is its army's center (m_army.m_center is itself).
		// Names are recorded either way, so the hide branch walks the same list.
		if (bFlag && null != tickInfo) {
			FightBase refAim = objSelf;
			if (tickInfo.skillInfos.Count > 0) {
				for (int i = 0; i < tickInfo.skillInfos.Count; i++) {
					m_lstChangeProperty.Add(tickInfo.skillInfos[i].PropertyName);
					if (refAim != null && refAim.m_army.m_center == refAim)
						BufferManager.AddBuffer(refAim, tickInfo.skillInfos[i].PropertyName);
				}
			}
		} else {
			for (int i = 0; i < m_lstChangeProperty.Count; i++) {
				FightBase refAim = objSelf;
				if (refAim != null && refAim.m_army.m_center == refAim)
					BufferManager.DelBuffer(refAim, m_lstChangeProperty[i]);
			}
			m_lstChangeProperty.Clear();
		}
	}
	//删除所有的类型
	public void CleanAll(SkillEnum.SkillType eType) {
		// An unknown type returns without touching the timer.
		if (!dicSkillInfo.ContainsKey (eType)) {
			return ;
		}
		DelTick ();
		List<SkillInfo> listInfo = dicSkillInfo [eType];
		// Passes bClearSkill false because the loop removes each item itself. The timer is
		// cancelled once before the loop and restarted once after it instead of per entry.
		while (listInfo.Count > 0) {
			SkillInfo skillInfo = listInfo[0];
			DelTickBySkillD (skillInfo.id, false, false, true, false);
			listInfo.Remove (skillInfo);
		}
		HandleTick ();
	}

	private void HandleBreakAbsorb(TickInfo tickInfo) {
		for (int i = 0; i < tickInfo.skillInfos.Count; i++) {
			SkillInfo skill = tickInfo.skillInfos [i];
			// For each Absorb property with Effect11 above zero, adds a skill effect to the target
			// using that skill's fEffectTime and Effect11.
			if (skill.SkillType == SkillEnum.SkillType.ChangeProperty && 
			    skill.PropertyName == SkillEnum.ChangeProperty.Absorb && skill.Effect11 > 0) {
				tickInfo.objAim.m_SkillEffect.AddSkillEffect (skill, null, skill.fEffectTime, skill.Effect11, false);
			}
		}
	}
	/// <summary>
	/// 通过key删除当个cache
	/// </summary>
	/// <param name="iSkillID">Skill I.</param>
	public void DelTickBySkillD (int iSkillUniqueID, bool bCancle = true, 
	                            bool bRepeat = false, bool bClearEffect = true, 
	                            bool bClearSkill = true, bool bRemoveKey = true) {
		// bCancle false lets RunTick, or a caller deleting many entries, skip the cancel and
		// restart. bRepeat keeps the applied values but still drops the record. bRemoveKey false
		// leaves listKey unchanged while RunTick iterates it.
		if (bCancle) {
			DelTick();
		}
		if (dicTick.ContainsKey (iSkillUniqueID)) {
			TickInfo tick = dicTick [iSkillUniqueID];
			SkillInfo skillInfo = tick.mainSkill;
			//如果不是因为死亡 而且 因为是正常时间到了 而且酱油状态不是胜利和队伍的英雄不是复活状态 判断要不要吸收，是的话要加1个盾
			if (tick.objAim.m_CharData.m_enumState != Enum_CharState.Victory && 
			    tick.iCurTimes <= tick.iTotalTimes && tick.skillInfos != null &&
			    tick.skillInfos.Count > 0) {
				HandleBreakAbsorb(tick);
			}
			//不是被保存的状态
			if (skillInfo.SaveType != SkillEnum.CalcType.Save && 
			    tick.objAim.m_CharData.m_SkillParam.m_dicProperty.ContainsKey(iSkillUniqueID)) {
				if (!bRepeat) {
					List<SkillEffectCalc.PropertyInfo> propertys = tick.objAim.m_CharData.m_SkillParam.m_dicProperty[iSkillUniqueID];
					for (int i = 0; i < propertys.Count; i++) {
						SkillEnum.Property name = propertys[i].eName;
						propertys[i] = new SkillEffectCalc.PropertyInfo (name, propertys[i].fVal * -1f );
					}
					FightScene.GetInst().UpdateProperty (0, tick.objAim, propertys, tick.objActivity, false, false, SkillEnum.Property.None, 0f, skillInfo);
					
				}
				tick.objAim.m_CharData.m_SkillParam.m_dicProperty.Remove (iSkillUniqueID);
			}
			// Drops every property kind of this tick from dicForCompare, whichever tick the stored
			// entry belongs to.
			for (int j = 0; j < tick.skillInfos.Count; j++) {
				if (dicForCompare.ContainsKey (tick.skillInfos[j].PropertyName)) {
					dicForCompare.Remove (tick.skillInfos[j].PropertyName);
				}
			}
			if (bClearSkill && dicSkillInfo.ContainsKey (skillInfo.SkillType)) {
				dicSkillInfo[skillInfo.SkillType].Remove(skillInfo);
			}
			dicTick.Remove (iSkillUniqueID);
			if (bClearEffect) {
				// ClearSkillEffect also removes the Add stack count, which ClearPropertySkill
				// saves and writes back around this call.
				ClearSkillEffect (skillInfo, tick.sDisplayName);
			}
			tick = null;
			if (bRemoveKey) {
				listKey.Remove (iSkillUniqueID);
			}
		}
		if (bCancle) {
			HandleTick();
		}
	}
	private void HandleTick () {
		// fMaxLong ends as the longest remaining time over all entries.
		fMaxLong = 0.0f;
		// Delay before the first call: 0.1 s, or 0.9 s when any entry's first skill has
		// BeAttackEffectShort above zero.
		float fCallTime = 0.1f;
		foreach (TickInfo tickInfo in dicTick.Values) {
			// The division is between ints, so the result is whole seconds: fLong 5.5 with
			// fRunTimes 1.2 gives (int)43 / 10 = 4.
			float fLong = (int)(tickInfo.fLong * 10 - tickInfo.fRunTimes * 10) / 10;
			fMaxLong = fLong > fMaxLong? fLong : fMaxLong;
			if (tickInfo.skillInfos[0].BeAttackEffectShort > 0) {
				fCallTime = 0.9f;
			}
		}
		// With fMaxLong 4 and fMinUnit 1: (int)(40 / 1) * 1f / 10 = 4.0.
		fTotalTimes = (int)(fMaxLong * 10 / fMinUnit) * 1f / 10;
		// Starting at −15 and adding 0.1 per call, fCurTimes passes a limit of 4 after 191 calls,
		// about 19 s, which gives entries a margin past the longest duration.
		fCurTimes = -15f;
		// RunTick is invoked by its name string, so renaming the method stops the timer.
		InvokeRepeating ("RunTick", fCallTime, 0.1f);
	}
	public void RunTick () {
		// Stops the timer when the target is gone, dead or a corpse, or when no keys remain.
		if (objSelf == null || objSelf.m_CharData.m_enumState == Enum_CharState.Dead || 
		    objSelf.m_CharData.m_enumState == Enum_CharState.Corpse || listKey.Count == 0) {
			DelTick();
			return ;
		}
		// Adds 0.1 through tenths to keep one-decimal steps: −15 becomes −14.9.
		fCurTimes = (int)(fCurTimes * 10 + 1) * 1f / 10;
		int iKeyTmp = -1;
		for (int i = 0; i < listKey.Count; i++) {
			float fSec;
			TickInfo tickInfo;
			int iKey = listKey[i];
			if (!dicTick.ContainsKey (iKey)) {
				continue;
			}
			tickInfo = dicTick[iKey];
			fSec = objSelf.m_SkillEffect.GetLastSec (tickInfo.sDisplayName);

			// A remaining time of 0 means the skill effect has ended. Son skills fire only if the
			// run time reached within 0.1 of fLong. The entry is then deleted without touching the
			// timer or listKey, which this loop is reading.
			if (fSec == 0f) {
				tickInfo.iCurTimes ++;
				if (tickInfo.fRunTimes * 10 + 1 >= tickInfo.fLong * 10) {
					HandleSonSkill (tickInfo);
				}
				// Only the last ended id of a call is removed from listKey after the loop; any
				// others stay and are skipped by the ContainsKey check.
				iKeyTmp = tickInfo.mainSkill.id;
				DelTickBySkillD (tickInfo.mainSkill.id, false, false, true, true, false);
			} else {
				//保存过程浮点数有偏移误差，这里减少误差
				tickInfo.fRunTimes = (int)(tickInfo.fLong * 10 - fSec * 10) / 10f;
			}
			// This is an exact float comparison. A tick step fires only when the run time lands
			// exactly on a multiple of fUnit, so fUnit and fLong need values that survive the
			// truncation to one decimal.
			if (tickInfo.fUnit * tickInfo.iCurTimes == tickInfo.fRunTimes) {
				// On each unit boundary iCurTimes advances. Once it is past iTotalTimes and within
				// 0.1 of fLong, the tick finishes with its son skills; otherwise DoChangeProperty
				// applies one more unit of change.
				tickInfo.iCurTimes ++;
				//误差比 0.1f 短的情况
				if (tickInfo.iCurTimes > tickInfo.iTotalTimes && tickInfo.fRunTimes + 0.1 >= tickInfo.fLong) {
					HandleSonSkill (tickInfo);
					iKeyTmp = tickInfo.mainSkill.id;
					DelTickBySkillD (tickInfo.mainSkill.id, false, false, true, true, false);
				} else {
					DoChangeProperty(tickInfo);
				}
			}
		}
		//从KeyList里面删除引用避免死循环
		if (iKeyTmp != -1) {
			listKey.Remove (iKeyTmp);
		}
		//最大处理時間
		if (fCurTimes > fTotalTimes) {
			DelTick();
		}
	}
	/// <summary>
	/// 处理子技能
	/// </summary>
	/// <param name="tick">Tick.</param>
	private void HandleSonSkill(TickInfo tick) {
		// Son skills are those whose iMainID equals the main skill's SkillId. A debuff son skill
		// is skipped when objSelf has debuff or hurt forbidden.
		for (int i = 0; i < tick.skillInfos.Count; i++) {
			SkillInfo skillInfo = tick.skillInfos [i];
			if (skillInfo.iMainID == tick.mainSkill.SkillId) {
				//如果是debuff而且自己有了减强化效果就不产生
				if ((skillInfo.GoodOrNot == -1 && (objSelf.m_CharData.m_SkillParam.m_iDebuffEffectForbid == 1 || 
				            objSelf.m_CharData.m_SkillParam.m_iHurtForbid == 1)
				     || tick.objAim == null)) {
					continue;
				}
				// BeAttackEffect1 above zero adds a skill effect with zero duration.
				if (skillInfo.BeAttackEffect1 > 0) {
					tick.objAim.m_SkillEffect.AddSkillEffect (skillInfo, null, 0, 0, false);
					
				}
				if (skillInfo.SkillType == SkillEnum.SkillType.ChangeProperty) {
					// These values are applied at once without SaveChange, so DelTickBySkillD does
					// not revert them.
					SkillEffectCalc.PropertyInfo retInfo = SkillEffectCalc.GetInst ().ChangeProperty (tick.bMain, skillInfo, tick.objActivity, tick.objAim);
					if (retInfo.eName == SkillEnum.Property.None) 
						continue;
					FightScene.GetInst().UpdateProperty (skillInfo.SkillId, tick.objAim, null, tick.objActivity, false, true, retInfo.eName, retInfo.fVal, skillInfo);
				}
				else if (skillInfo.SkillType == SkillEnum.SkillType.Special) {
					// Special son skills act on the caster when AimType is Friend and on objSelf
					// otherwise; only CastSkill and CastTriggerSkill are handled.
					FightBase refTmpFight = objSelf;
					if (skillInfo.AimType == SkillEnum.AIM.Friend)
						refTmpFight = tick.objActivity;
					else
						refTmpFight = objSelf;
					
					if (skillInfo.SpecialName == SkillEnum.Special.CastSkill) {
						SpecialSkillManage.GetInst().HandleCastSkill(tick.bMain, skillInfo, tick.objActivity, refTmpFight);
					}else if(skillInfo.SpecialName == SkillEnum.Special.CastTriggerSkill){
						SpecialSkillManage.GetInst().HandleCastTriggerSkill(tick.bMain, skillInfo, tick.objActivity, refTmpFight);
					}
				}
			}
		}
	}
	/// <summary>
	/// 改变属性
	/// </summary>
	private void DoChangeProperty(TickInfo tickInfo) {
		int iSkillUniqueID = tickInfo.mainSkill.id;
		List<SkillInfo> skillInfos = tickInfo.skillInfos;
		FightBase objActivity = tickInfo.objActivity;
		FightBase objAim = tickInfo.objAim;
		int iCount = tickInfo.iCount;
		float fVal = tickInfo.fDeliverVal;
		for (int i = 0; i < skillInfos.Count ; i ++) {
			SkillInfo skillInfo = skillInfos[i];
			// A cure is AddHP inside a Buff main skill on a target whose m_sCureMultiple is set;
			// its value is rescaled through CalcByParam below.
			bool bIsCure = tickInfo.mainSkill.SkillType == SkillEnum.SkillType.Buff && skillInfo.PropertyName == SkillEnum.ChangeProperty.AddHP && 
					objAim.m_CharData.m_SkillParam.m_sCureMultiple.Length > 0;
			if (skillInfo.iMainID > 0 || skillInfo.SkillType != SkillEnum.SkillType.ChangeProperty ||
			    (skillInfo.GoodOrNot == -1 && (objAim.m_CharData.m_SkillParam.m_iDebuffEffectForbid == 1 || 
			                         objAim.m_CharData.m_SkillParam.m_iHurtForbid == 1) 
			     || objAim == null)) {
				continue;
			}
			// iCount is the Add stack count and fVal the value delivered through
			// HandleDeliverSkill.
			SkillEffectCalc.PropertyInfo propertyInfo = SkillEffectCalc.GetInst().ChangeProperty(tickInfo.bMain, skillInfo, objActivity, objAim, iCount, fVal);
			//表名不是按照约定格式的
			if (propertyInfo.eName == SkillEnum.Property.None) 
				continue;
			//治疗被修改了
			if (bIsCure) {
				propertyInfo = new SkillEffectCalc.PropertyInfo(propertyInfo.eName,
				                               SkillEffectCalc.GetInst().CalcByParam(objAim.m_CharData.m_SkillParam.m_sCureMultiple, propertyInfo.fVal));
			}
			// Every applied value is summed under the skill unique id so it can be reverted later.
			SaveChange (propertyInfo.eName, propertyInfo.fVal, objAim.m_CharData, iSkillUniqueID);
			// Instant changes (fLong 0) and multi-unit timed ones update each property now; a
			// timed one with fLong equal to fUnit waits for the batched update below.
			if (tickInfo.fLong == 0f || tickInfo.fLong != tickInfo.fUnit) {
				FightScene.GetInst ().UpdateProperty (skillInfo.SkillId, objAim, null, objActivity, false, true, propertyInfo.eName, propertyInfo.fVal, skillInfo);
			}
		}
		// Sends the whole saved list for this id in one UpdateProperty call.
		if (tickInfo.fLong > 0f && tickInfo.fLong == tickInfo.fUnit && objAim.m_CharData.m_SkillParam.m_dicProperty.ContainsKey(iSkillUniqueID)) {
			FightScene.GetInst ().UpdateProperty (tickInfo.mainSkill.SkillId, objAim, objAim.m_CharData.m_SkillParam.m_dicProperty[iSkillUniqueID], objActivity, false, true);
		}
	}
	/// <summary>
	/// 根据状态保存变化
	/// </summary>
	/// <param name="eName">E name.</param>
	/// <param name="fVal">F value.</param>
	/// <param name="charData">Char data.</param>
	/// <param name="iSkillID">Skill I.</param>
	private void SaveChange (SkillEnum.Property eName, float fVal, CharData charData, int iSkillUniqueID) {
		//只要不是save就可以随便保存，但还是要存进去，方便清除
		if (charData.m_SkillParam.m_dicProperty.ContainsKey (iSkillUniqueID)) {
			// Adds to an existing entry for the same property (Attack +10 twice is stored as +20),
			// appends a new property, or creates the list for a new id.
			List<SkillEffectCalc.PropertyInfo> propertys = charData.m_SkillParam.m_dicProperty [iSkillUniqueID];
			int iIndex = charData.m_SkillParam.ContainsProperty(iSkillUniqueID, eName);
			if (iIndex != -1) {
				propertys [iIndex] = new SkillEffectCalc.PropertyInfo (propertys [iIndex].eName, propertys [iIndex].fVal + fVal);
			} else {
				propertys.Add (new SkillEffectCalc.PropertyInfo (eName, fVal));
			}
		} else {
			List<SkillEffectCalc.PropertyInfo> propertys = new List<SkillEffectCalc.PropertyInfo>();
			propertys.Add (new SkillEffectCalc.PropertyInfo (eName, fVal));
			charData.m_SkillParam.m_dicProperty.Add (iSkillUniqueID, propertys);
		}
	}
	/// <summary>
	/// 检查是否有KEY 或者是不能叠加的属性
	/// </summary>
	/// <param name="skillInfo">Skill info.</param>
	public bool CheckExist (SkillInfo skillInfo, int iSkillUniqueID) {
		// By operator precedence this reads: the id is already ticking, or the property is one of
		// the six exclusive kinds and a tick for that kind exists. Failing both, it is true when
		// the id was recorded as instant in dicActivity.
		if (dicTick.ContainsKey (iSkillUniqueID) || (skillInfo.PropertyName == SkillEnum.ChangeProperty.MoveForbid ||
		    skillInfo.PropertyName == SkillEnum.ChangeProperty.HurtForbid || 
		    skillInfo.PropertyName == SkillEnum.ChangeProperty.CastSkillForbid ||
		    skillInfo.PropertyName == SkillEnum.ChangeProperty.BeAttackFirst ||
		    skillInfo.PropertyName == SkillEnum.ChangeProperty.DebuffEffectForbid ||
		    skillInfo.PropertyName == SkillEnum.ChangeProperty.SkillEffectForbid) &&
		    GetTickByProperty(skillInfo.PropertyName) != null) {
			return true;
		}
		return dicActivity.ContainsKey (iSkillUniqueID);
	}

	public TickInfo GetTickByProperty (SkillEnum.ChangeProperty eName) {
		if (dicForCompare.ContainsKey (eName)) {
			return dicForCompare [eName];
		}
		return null;
	}

	public SkillInfo GetSkillInfoByProperty (SkillEnum.ChangeProperty eName) {
		if (dicForCompare.ContainsKey (eName)) {
			TickInfo tickInfo = dicForCompare [eName];
			// Returns the first skill in that tick with the given property kind, or null.
			for (int i = 0; i < tickInfo.skillInfos.Count; i++) {
				SkillInfo skillInfo = tickInfo.skillInfos[i];
				if (skillInfo.PropertyName == eName) {
					return skillInfo;
				}
			}
		}
		return null;
	}

	private int GetTimes (TickInfo tickInfo) {
		if (tickInfo != null) {
			// Remaining seconds truncated to whole: 3.8 gives 3.
			return (int)objSelf.m_SkillEffect.GetLastSec(tickInfo.sDisplayName);
		}
		return 0;
	}

	private bool CompareMax (FightBase objAim, SkillEnum.ChangeProperty eName, float fTimes) {
		int iSec = 0;
		// The existing tick is looked up on objAim's component.
		TickInfo tick = objAim.m_ChangeProperty.GetTickByProperty (eName);
		if (tick != null) {
			iSec = GetTimes (tick);
		}
		// The new duration wins only when strictly longer. Remaining 3 against fTimes 5 deletes
		// the old tick (bRepeat true, so its deltas are not reverted) and returns true. With no
		// old tick iSec is 0, so any positive fTimes returns true.
		bool bIsLonger =  iSec < fTimes;
		if (bIsLonger && tick != null) {
			DelTickBySkillD(tick.mainSkill.id, true, true);
		}
		return bIsLonger;
	}
	//根据保存策略保存属性
	public bool ClearPropertySkill (FightBase objAim, SkillInfo skillInfoMain, float fLong, float fUnit, SkillInfo skillInfo) {
		// Returns false only from the Max branch when the new duration is not longer; callers then
		// skip adding the skill.
		if (skillInfoMain.CalcType == SkillEnum.CalcType.Add) {
			// Add stacking counts 1, 2 and so on. DelTickBySkillD removes the count through
			// ClearSkillEffect, so the count is saved before that call and written back after it.
			if(dicAddTimes.ContainsKey(skillInfoMain.id)) {
				dicAddTimes[skillInfoMain.id] ++;
			}
			else {
				dicAddTimes.Add (skillInfoMain.id, 1);
			}
			int iAddTimes = dicAddTimes[skillInfoMain.id];
			DelTickBySkillD(skillInfoMain.id);
			dicAddTimes[skillInfoMain.id] = iAddTimes;
		} else if (skillInfoMain.CalcType == SkillEnum.CalcType.Max && fLong > 0f) {
			float fTotalTime = 0;
			// Max compares in units: fLong 6 with fUnit 2 gives 3; with fUnit 0, fLong is used as
			// is.
			if (fUnit > 0f) {
				fTotalTime = fLong / fUnit;
			} else {
				fTotalTime = fLong;
			}
			return CompareMax(objAim, skillInfo.PropertyName, fTotalTime);
		} else if (skillInfo.PropertyName == SkillEnum.ChangeProperty.MoveForbid || 
		           skillInfo.PropertyName == SkillEnum.ChangeProperty.HurtForbid || 
		           skillInfo.PropertyName == SkillEnum.ChangeProperty.CastSkillForbid ||
		           skillInfo.PropertyName == SkillEnum.ChangeProperty.BeAttackFirst ||
		           skillInfo.PropertyName == SkillEnum.ChangeProperty.DebuffEffectForbid ||
		           skillInfo.PropertyName == SkillEnum.ChangeProperty.SkillEffectForbid) {
			// An exclusive kind replaces whichever tick currently holds it, even one from a
			// different skill.
			if (dicForCompare.ContainsKey (skillInfo.PropertyName)) {
				DelTickBySkillD(dicForCompare [skillInfo.PropertyName].mainSkill.id);
			} else {
				DelTickBySkillD (skillInfoMain.id);
			}
		} else {
			// Any other case replaces the entry with the same id.
			DelTickBySkillD (skillInfoMain.id);
		}
		return true;
	}
	/// <summary>
	/// 清除技能的效果
	/// </summary>
	public void ClearSkillEffect (SkillInfo skillInfo, string sName) {
		int iSkillUniqueID = skillInfo.id;
		if (dicAddTimes.ContainsKey(iSkillUniqueID)) {
			dicAddTimes.Remove(iSkillUniqueID);
		}
		objSelf.m_SkillEffect.Remove(skillInfo, sName);
	}
	//增益
	public void AddPropertyBuff (bool bMain, List<SkillInfo> skillInfos, FightBase objActivity, FightBase objAim, CharData charAim, 
	                             SkillInfo skillInfo, float fLong = -10f, float fUnit = 0f, float fVal = 0f, SkillInfo info = null) {
		objSelf = objAim;
		objSelf.m_SkillEffect.AddSkillEffect(skillInfo, info, fLong);
		// iCount is the stack count ClearPropertySkill just stored, or 0 on a first application.
		SetParam (bMain, skillInfos, objActivity, objAim, charAim, skillInfo, fLong, fUnit, dicAddTimes.ContainsKey(skillInfo.id) ? dicAddTimes[skillInfo.id] : 0, fVal);
		SkillEnum.SkillType eType = skillInfo.SkillType;
		if (!dicSkillInfo.ContainsKey (eType)) {
			dicSkillInfo.Add (eType, new List<SkillInfo>());
		}
		// Recorded for instant skills too, so ExistByType and CleanAll see them.
		dicSkillInfo [eType].Add (skillInfo);
	}
	/// <summary>
	/// 处理一般伤害或者瞬发的无需要作用时间的
	/// </summary>
	/// <param name="objActivity">是施法者，造成伤害方</param>
	/// <param name="objAim">objAim.</param>
	/// <param name="skillInfo">Skill info.</param>
	public void DoChangeProperty (bool bMain, FightBase objActivity, FightBase objAim, SkillInfo skillInfo, float fLong = 0f, 
	                              List<SkillInfo> skillInfos = null) {
		// When no list is given it is fetched by KeyName. skillInfos[0] serves as the comparison
		// skill, so the list must not be empty.
		if (skillInfos == null) {
			skillInfos = SkillDataManager.GetInst().GetBuffSkill (skillInfo.KeyName);
		}
		CharData charData = objAim.m_CharData;
		//角色状态不在战斗范围或者 属性的不产生效果
		if (charData == null 
		    || charData.m_enumState == Enum_CharState.Dead || charData.m_enumState == Enum_CharState.Corpse || charData.m_enumState == Enum_CharState.ResumeHero
		     || (skillInfo.GoodOrNot == -1 && (charData.m_SkillParam.m_iDebuffEffectForbid == 1 ||  
		                                        charData.m_SkillParam.m_iHurtForbid == 1))) {
			return ;
		}
		// The table duration is used only when no duration was passed in.
		if (skillInfo.m_Long.Length > 0 && fLong == 0f) {
			fLong = SkillEffectCalc.GetInst().CalcByParam(skillInfo.SkillId, bMain, skillInfo.GetLong(objActivity), objActivity, objAim, 0f);
		}

		//debuff且存在debuff减免属性 
		if (fLong > 0f && skillInfo.SkillType == SkillEnum.SkillType.Debuff && charData.m_SkillParam.m_sDebuffLong.Length > 0) {
			// Debuffs are scaled by m_sDebuffLong and buffs by m_sBuffLong; zero or negative
			// durations are left as they are.
			fLong = SkillEffectCalc.GetInst().CalcByParam (charData.m_SkillParam.m_sDebuffLong, fLong);
		}
		//buff需要延长 
		else if (fLong > 0f && skillInfo.SkillType == SkillEnum.SkillType.Buff && charData.m_SkillParam.m_sBuffLong.Length > 0) {
			fLong = SkillEffectCalc.GetInst().CalcByParam (charData.m_SkillParam.m_sBuffLong, fLong);
		}
		// Rounded up, then capped: 2.3 becomes 3, and with MaxLong 2 it ends at 2. MaxLong 0 means
		// no cap.
		fLong = Mathf.Ceil (fLong);
		//有时间，但要求有最大时间
		if (fLong > skillInfo.MaxLong && skillInfo.MaxLong > 0) {
			fLong = skillInfo.MaxLong;
		}
		//已经存在了
		if (objAim.m_ChangeProperty.CheckExist (skillInfos [0], skillInfo.id)) {
			bool bFlag = objAim.m_ChangeProperty.ClearPropertySkill (objAim, skillInfo, fLong, skillInfo.Unit, skillInfos[0]);
			if (!bFlag) {
				return ;
			}
		}
		AddPropertyBuff (bMain, skillInfos, objActivity, objAim, charData, skillInfo, fLong, skillInfo.Unit, 0f, skillInfos[0]);
	}
	
	/// <summary>
	/// 判断存不存在
	/// </summary>
	/// <returns><c>true</c>, if by type was existed, <c>false</c> otherwise.</returns>
	/// <param name="eType">E type.</param>
	public bool ExistByType (SkillEnum.SkillType eType) {
		return dicSkillInfo.ContainsKey (eType) && dicSkillInfo [eType].Count > 0;
	}

	public void ReboundProperty (bool bMain, FightBase objAim, SkillEnum.SkillType eType) {
		if (!dicSkillInfo.ContainsKey (eType)) {
			return ;
		}
		DelTick ();
		List<SkillInfo> list = dicSkillInfo [eType];
		// Walks backwards because DelTickBySkillD, with its default bClearSkill, removes the skill
		// from this same list.
		for (int i = list.Count - 1; i >= 0; i --) {
			SkillInfo skillInfo = list[i];
			if (!dicTick.ContainsKey (skillInfo.id)) {
				continue;
			}
			TickInfo tick = dicTick [skillInfo.id];
			if (objAim != null) {
				// Reapplies the skill on objAim with the original caster (bMain true when
				// TriggerTimeID is positive), then removes it from this fighter.
				objAim.m_ChangeProperty.DoChangeProperty (skillInfo.TriggerTimeID > 0 ? true : false, tick.objActivity, objAim, skillInfo);
			}
			DelTickBySkillD (list[i].id, false);
		}
		HandleTick ();
	}

	public void HandleDeliverSkill (bool bMain, SkillInfo skillInfo, FightBase objActivity, FightBase objAim) {
		CharData charData = objAim.m_CharData;
		// Unlike DoChangeProperty, this always takes the duration from the table and checks
		// neither the target's state nor MaxLong.
		float fLong = SkillEffectCalc.GetInst().CalcByParam(skillInfo.SkillId, bMain, skillInfo.GetLong(objActivity), objActivity, objAim, 0f);
		//debuff且存在debuff减免属性 
		if (fLong > 0f && skillInfo.SkillType == SkillEnum.SkillType.Debuff && charData.m_SkillParam.m_sDebuffLong.Length > 0) {
			fLong = SkillEffectCalc.GetInst().CalcByParam (charData.m_SkillParam.m_sDebuffLong, fLong);
		}
		//buff需要延长 
		else if (fLong > 0f && skillInfo.SkillType == SkillEnum.SkillType.Buff && charData.m_SkillParam.m_sBuffLong.Length > 0) {
			fLong = SkillEffectCalc.GetInst().CalcByParam (charData.m_SkillParam.m_sBuffLong, fLong);
		}
		fLong = Mathf.Ceil (fLong);
		List<SkillInfo> skillInfos = SkillDataManager.GetInst().GetBuffSkill (skillInfo.KeyName);
		//已经存在了
		if (CheckExist (skillInfos[0], skillInfo.id)) {
			bool bFlag = ClearPropertySkill (objAim, skillInfo, fLong, skillInfo.Unit, skillInfos[0]);
			if (!bFlag) {
				return ;
			}
		}
		AddPropertyBuff (bMain, skillInfos, objActivity, objAim, charData, skillInfo, fLong, skillInfo.Unit, 0f, skillInfos[0]);
	}

	public void HandleDeliverSkill (bool bMain, SkillInfo skillInfo, FightBase objActivity, FightBase objAim, float fVal, SkillInfo info) {
		CharData charData = objAim.m_CharData;
		float fLong = 0f;
		//非持续类型
		if (info.GetEffectExpress (objActivity).Equals("1") && info.m_Long.Length > 0) {
			fLong = fVal;
			fVal = 0f;
		} else if (skillInfo.m_Long.Length > 0) {
			fLong = SkillEffectCalc.GetInst().CalcByParam(skillInfo.SkillId, bMain, skillInfo.GetLong(objActivity), objActivity, objAim, 0f);
		}
		//debuff且存在debuff减免属性 
		if (fLong > 0f && skillInfo.SkillType == SkillEnum.SkillType.Debuff && charData.m_SkillParam.m_sDebuffLong.Length > 0) {
			fLong = SkillEffectCalc.GetInst().CalcByParam (charData.m_SkillParam.m_sDebuffLong, fLong);
		}
		//buff需要延长 
		else if (fLong > 0f && skillInfo.SkillType == SkillEnum.SkillType.Buff && charData.m_SkillParam.m_sBuffLong.Length > 0) {
			fLong = SkillEffectCalc.GetInst().CalcByParam (charData.m_SkillParam.m_sBuffLong, fLong);
		}
		fLong = Mathf.Ceil (fLong);
		List<SkillInfo> skillInfos = SkillDataManager.GetInst().GetBuffSkill (skillInfo.KeyName);
		//已经存在了
		if (CheckExist (skillInfos[0], skillInfo.id)) {
			bool bFlag = ClearPropertySkill (objAim, skillInfo, fLong, skillInfo.Unit, skillInfos[0]);
			if (!bFlag) {
				return ;
			}
		}
		// info is passed instead of skillInfos[0] as the info for AddSkillEffect.
		AddPropertyBuff (bMain, skillInfos, objActivity, objAim, charData, skillInfo, fLong, skillInfo.Unit, fVal, info);
	}

	public void HeroDieRemoveSkillEffect (FightBase fight) {
		if (!dicTargetTick.ContainsKey (fight)) {
			return ;
		}
		// This local list hides the listKey field; the loop captures its count once at the start.
		List<int> listKey = dicTargetTick [fight];
		for (int i = listKey.Count, j = 0; j < i; j ++) {
			// Each call cancels and restarts the timer. The caster's list stays in dicTargetTick.
			DelTickBySkillD (listKey[j]);
		}
	}	
}
