/*
 * Turns a configured skill cast into battle effects: it filters the target lists, checks level and
 * strike-count rules, and then sends each sub-skill to the handler for its type. The public
 * ActivitySkill entry point reads a dictionary of sub-skills keyed 1..Count and calls the private
 * overload for each one with the same target dictionary. HandleData drops targets from that
 * dictionary in place, so later sub-skills only see targets that earlier filtering kept. Delayed
 * sub-skills run through coroutines, so this component must be active. Effects are produced by
 * spawning bullets and delivers from pools, creating summoned armies, or writing property buffs
 * through SkillEffectCalc, FightScene and the targets' m_ChangeProperty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Assets.Code;
using Assets.Code.Army;
using Assets.Code.MapWidthLimit;
using Assets.Code.RefreshSoldier;
using PathologicalGames;
using UnityEngine;

public class SkillManager : MonoBehaviour
{

    #region // 变量
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetInst returns null before the component wakes
    /// and after it is destroyed.
    /// </summary>
    private static SkillManager inst = null; //静态实例    
    /// <summary>
    /// Cached once in Awake, and used by every rate, damage and expression calculation below.
    /// </summary>
    private SkillEffectCalc skillEffectCalc = null; //计算技能效果帮助类
    /// <summary>
    /// Built once in Awake from SystemInfo as a semicolon-separated list of "key,value" pairs.
    /// </summary>
    private string sDeviceInfo = string.Empty; //计算技能用到的设备信息
    #endregion //变量    

    public SkillManager()
    {
    }
    public static SkillManager GetInst()
    {
        // Callers must handle a null result, because the instance exists only between Awake and
        // OnDestroy.
        return inst;
    }
    #region // 脚本的生命周期
    void Awake()
    {
        // Registers the singleton before the other setup runs, so GetInst works as soon as Awake
        // has finished.
        inst = this;
        skillEffectCalc = SkillEffectCalc.GetInst();
        //获取设备信息.
        sDeviceInfo = GetDevicesInfo();
    }

    void OnDestroy()
    {
        // Drops the static reference so that callers cannot reach a destroyed component.
        inst = null;
    }
    #endregion //脚本的生命周期
    #region // 函数

    // 获取设备信息
    private string GetDevicesInfo()
    {
        DeviceType deviceType = SystemInfo.deviceType;              // 设备类型.
        string deviceName = SystemInfo.deviceName;                  // 设备名称.
        string operatingSystem = SystemInfo.operatingSystem;        // 设备操作系统.
        string deviceUniqueID = SystemInfo.deviceUniqueIdentifier;  // 设备唯一标识.

        // 取()中间的字符串.
        string deviceVersion = Regex.Replace(operatingSystem, @"(.*\()(.*)(\).*)", "$2");
        string deviceMac = string.Empty;// MAC地址留空. 
        // The div and dc slots are always empty strings, and dm is always deviceMac, which is
        // empty here. Every key keeps its position in the format.
        string deviceInfo = string.Format("dt,{0};dn,{1};dv,{2};dm,{3};div,{4};dg,{5};dc,{6}",
            deviceType,
            deviceName,
            deviceVersion,
            deviceMac,
            string.Empty,
            deviceUniqueID,
            string.Empty
            );

        return deviceInfo;
    }


    // 技能生效
    void ActivitySkill(bool bMain, SkillInfo skillInfo, FightBase objActivity, Vector3 point, Dictionary<int, List<FightBase>> dic = null)
    {
        // HandleData edits the caller's dictionary in place and returns that same object, so
        // dicData and dic are one reference.
        var dicData = HandleData(bMain, skillInfo, objActivity, dic); //处理数据权重计算
        // Revive and Position sub-skills go on even with no target list under SonSkillID. Every
        // other type stops here when its SonSkillID key is absent.
        if (skillInfo.CatchType != SkillEnum.CatchType.Revive && skillInfo.SkillType != SkillEnum.SkillType.Position &&
            !dicData.ContainsKey(skillInfo.SonSkillID)) //子技能ID为0,不用计算技能
        {
            return;
        }
        // A positive Delay defers the whole calculation, so target lists filtered now may hold
        // units that die before the coroutine runs.
        if (skillInfo.Delay > 0)  //技能延迟发出，配置众志成城技能，当从非计时和计时点发出时，延迟发出
        {
            StartCoroutine(_DoSkill(bMain, skillInfo, objActivity, point, dicData)); //协程子弹点技能时间
        }
        else
        {
            BeginToCalc(bMain, skillInfo, objActivity, point, dicData);
        }

    }
    //开始计算技能
    private IEnumerator _DoSkill(bool bMainSkill, SkillInfo skillInfo, FightBase objActivity, Vector3 point, Dictionary<int, List<FightBase>> dicData)
    {
        // Waits in scaled game time, so pausing through Time.timeScale also holds back the delayed
        // skill.
        yield return new WaitForSeconds(skillInfo.Delay);
        BeginToCalc(bMainSkill, skillInfo, objActivity, point, dicData);

    }
    private void BeginToCalc(bool bMainSkill, SkillInfo skillInfo, FightBase objActivity, Vector3 point, Dictionary<int, List<FightBase>> dicData)
    {
        // Position skills work on the point and ignore the target lists entirely.
        if (skillInfo.SkillType == SkillEnum.SkillType.Position) //坐标计算
        {
            HandlePosition(bMainSkill, skillInfo, objActivity, point);
        }
        else if (dicData.ContainsKey(skillInfo.SonSkillID) && dicData[skillInfo.SonSkillID].Count > 0) //计算有效数据
        {
            CalcSkillEffect(bMainSkill, skillInfo, objActivity, dicData[skillInfo.SonSkillID]);
        }

        // Only main skills, the ones whose first sub-skill has TriggerTimeID <= 0, schedule this
        // cleanup. It runs after the effect has been applied, so the self-buff exists for about
        // one second.
        if (bMainSkill && objActivity != null && objActivity.m_ChangeProperty.CheckCastBeDel(skillInfo.id))
        {
            //处理给自己释放技能回血回蓝后几秒,删除给自己的回血回蓝
            //o多个技能中包含同一个id,目前延迟删除，当延迟删除时，查询，不加，但由于下次立即重新加，所以不怕有误差
            StartCoroutine(_HandleCastBeDel(objActivity, skillInfo.id));
        }
    }
    //延迟删除技能自己释放给自己产生的buff
    IEnumerator _HandleCastBeDel(FightBase hero, int iSkillUniqueID)
    {
        // A fixed one-second wait before removing the self-cast effect identified by the skill's
        // id.
        yield return new WaitForSeconds(1);
        hero.m_ChangeProperty.HandleCastBeDel(iSkillUniqueID);
    }

    // 处理技能
    public void ActivitySkill(Dictionary<int, SkillInfo> info, FightBase objActivity, Vector3 point, Dictionary<int, List<FightBase>> dic = null, SkillBaseInfo baseInfo = null)
    {
        // The first sub-skill decides the main or triggered flag for all of them: TriggerTimeID 0
        // or below means main. The info dictionary must contain key 1.
        bool bMainSkill = info[1].TriggerTimeID > 0 ? false : true;
        //主动技能计算cd计时.
        if (objActivity != null)
        {
            // Set before the death and cast-failure checks, so it is marked even when the cast is
            // aborted.
            objActivity.m_HeroFightData.m_bCalcSkillEffectEnd = true;
            // Dead or corpse casters cast nothing. The effect-point counter below is not advanced
            // either.
            if (objActivity.m_CharData.m_enumState == Enum_CharState.Dead || objActivity.m_CharData.m_enumState == Enum_CharState.Corpse)
            {
                return;
            }
            // A non-empty m_sCastSkillFail expression gives a chance to fail the whole cast. On
            // failure none of the sub-skills run and the counter is left alone.
            if (objActivity.m_CharData.m_SkillParam.m_sCastSkillFail.Length > 0 &&
               skillEffectCalc.CalcRateByParam(0, bMainSkill, objActivity.m_CharData.m_SkillParam.m_sCastSkillFail,
                   null, null))
            {
                bool bHaveNote = false;
                // The note shows at most once, because m_bShowSkillNote is cleared right after and
                // nothing in this class sets it again.
                if (objActivity.m_HeroFightData.m_bShowSkillNote)
                {
                    BattleUIManger.GetInst().ShowNote(5, objActivity, ref bHaveNote);
                    //"技能施放失败，怒气减少50%",5
                }
                objActivity.m_HeroFightData.m_bShowSkillNote = false;
                return;
            }
        }
        // The tip appears only for the skill whose ID matches SceneInit.m_BattleSkillID, and only
        // when a SkillUITips instance exists.
        if (baseInfo != null && baseInfo.ID == SceneInit.m_BattleSkillID && SkillUITips.GetInst() != null)
        {
            SkillUITips.GetInst().ShowTips(baseInfo);
        }
        //每次释放技能时加上1
        if (objActivity != null)
        {
            // CalcSkillEffect compares this counter with m_lstEffectPoint. For example, a list of
            // [3] fires only on the caster's third cast.
            objActivity.m_iEffectPointNum += 1;
        }

        //处理技能
        for (int i = 1; i <= info.Count; i++)
        {
            ActivitySkill(bMainSkill, info[i], objActivity, point, dic);
        }
    }
    // 这里获取数据
    private Dictionary<int, List<FightBase>> HandleData(bool bMain, SkillInfo skillInfo, FightBase objActivity, Dictionary<int, List<FightBase>> dic)
    {
        //被动计算多少机率
        //先判断技能从发起点开始就释放，再根据配置机率释放

        //该技能释放机率
        //机率为1时直接释放
        //-1代表需要计算漏报，根据上次计算出来的机率直接计算技能
        int iIsMicroRate = skillInfo.EffectRate.Length == 0 || skillInfo.EffectRate.Equals("1") ? 1 : -1;
        // The target dictionary is also expected to use keys 1..Count, one list per sub-skill
        // index.
        int iTotalCount = dic.Count;
        // After this block, 1 means every target passes the rate, 0 means none passes, and -1
        // means each target is rolled on its own inside the filter loop.
        if (iIsMicroRate == -1)
        {
            // An expression with no "Aim" does not depend on the target, so it is rolled once for
            // the whole skill, and every target gets the same outcome.
            int iIndexOfAim = skillInfo.EffectRate.IndexOf("Aim");
            if (iIndexOfAim < 0)
            {
                //obj 攻击方 targetObj目标
                iIsMicroRate = skillEffectCalc.CalcRateByParam(skillInfo.SkillId, bMain, skillInfo.EffectRate, objActivity, null) ? 1 : 0;

            }
            else if (skillEffectCalc.CheckAimExpress(skillInfo.EffectRate))
            {
                FightBase targetObj = null;
                //可能存在部分技能Rate需要某一目标计算，需要获取
                for (int i = 1; i <= iTotalCount; i++)
                {
                    List<FightBase> listObj = dic[i];
                    if (listObj == null || listObj.Count == 0)
                    {
                        continue;
                    }
                    targetObj = listObj[0];
                    break;
                }
                iIsMicroRate = skillEffectCalc.CalcRateByParam(skillInfo.SkillId, bMain, skillInfo.EffectRate, objActivity, targetObj) ? 1 : 0;
            }
        }

        // Every list is filtered, not only the one under SonSkillID. Lists that are missing, null
        // or empty are skipped.
        for (int i = 1; i <= iTotalCount; i++)
        {
            if (!dic.ContainsKey(i))
            {
                continue;
            }
            List<FightBase> listObj = dic[i];
            if (listObj == null || listObj.Count == 0)
            {
                continue;
            }
            // Positions to drop are recorded first, in rising order, with room for 24 per list.
            // The value -1 marks an unused slot, so the list is never changed while it is being
            // scanned.
            int[] arrayIndex = new int[24];
            for (int j = 0; j < 24; j++) arrayIndex[j] = -1;

            int indexCount = 0;

            for (int iObj = 0; iObj < listObj.Count; iObj++)
            {
                FightBase targetObj = listObj[iObj];
                // A target is dropped when it is null, immune to skill effects, dead or a corpse,
                // or locked in a JueDou. It is also dropped when the rate is 0, or when the rate
                // is -1 and that target's own roll fails.
                if (null == targetObj ||
                    (targetObj.m_CharData.m_SkillParam.m_iSkillEffectForbid == 1 ||
                      targetObj.m_CharData.m_enumState == Enum_CharState.Dead ||
                     targetObj.m_CharData.m_enumState == Enum_CharState.Corpse) ||
                    ((targetObj.m_SpecialSkill != null && targetObj.m_SpecialSkill.m_bJueDou) ||
                    (iIsMicroRate != 1 && (iIsMicroRate != -1 || !skillEffectCalc.CalcRateByParam(skillInfo.SkillId, bMain, skillInfo.EffectRate, objActivity, targetObj)))))//当机率不为1时
                {
                    arrayIndex[indexCount] = iObj;
                    indexCount++;
                }
            }
            // Removing from the highest position down keeps the lower positions valid. For
            // recorded positions [1, 3] in a list of five, item 3 is removed first, then item 1.
            for (int k = arrayIndex.Length - 1; k > -1; k--)
            {
                if (arrayIndex[k] != -1)
                {
                    listObj.RemoveAt(arrayIndex[k]);
                }
            }
        }

        return dic;
    }

    //计算技能效果
    private bool CalcSkillEffect(bool bMain, SkillInfo skillInfo, FightBase objActivity, List<FightBase> listObj = null)
    {
        int iMaxLevel = -1;
        //获取当前技能等级
        int iCurSkillLevel = objActivity.m_HeroFightData.m_bNpcHero ? SceneInit.GetInst().GetEnemyLevel() : objActivity.m_HeroFightData.GetCurSkillLevel();
        //判断 攻防计算技能对等级限制
        if (objActivity.m_HeroFightData.m_bNpcHero)
        {
            for (int i = 0; i < listObj.Count; i++)
            {
                if (iMaxLevel < listObj[i].m_CharData.m_iLevel)
                    iMaxLevel = listObj[i].m_CharData.m_iLevel;
            }
        }
        else
        {
            iMaxLevel = SceneInit.GetInst().GetEnemyLevel();
        }
        // Relation 1 needs the compared level to be at or below the caster's, relation 2 needs it
        // to be higher, and relation 0 always passes. Example: caster level 5 against targets of
        // levels 3 and 7 gives a maximum of 7, so relation 2 fires and relation 1 does not. Any
        // other relation value produces no effect.
        if ((iMaxLevel <= iCurSkillLevel && skillInfo.m_iEnemyHeroRelation == 1) ||//当对方武将等级小于等于 当前释放技能武将等级时，可释放技能 “修改程序：修改允许技能释放等级小于该技能武将修改为小于等于”
                (iMaxLevel > iCurSkillLevel && skillInfo.m_iEnemyHeroRelation == 2) ||//当对方武将大于 当前释放技能武将时，可释放技能
                 skillInfo.m_iEnemyHeroRelation == 0)  //每方向都可释放技能
        {
            //判断打击点是否设置为0和包含当前打击点,只有包含了0和大于0的设置集合才能进入逻辑
            if (skillInfo.m_lstEffectPoint.Count == 0 || skillInfo.m_lstEffectPoint.Contains(0) || skillInfo.m_lstEffectPoint.Contains(objActivity.m_iEffectPointNum))
            {
                //先判断是否要记录被杀者变化.
                if (skillInfo.m_bIsRemoveBeAttackEffect)
                {
                    objActivity.RecordSkillEffect(listObj);
                }
                // Exactly one branch runs, chosen by SkillType. A type not listed here passes
                // every check and still does nothing.
                if (skillInfo.SkillType == SkillEnum.SkillType.Buff)
                {
                    HandleBuff(bMain, skillInfo, objActivity, listObj);
                }
                else if (skillInfo.SkillType == SkillEnum.SkillType.Debuff)
                {
                    HandleDebuff(bMain, skillInfo, objActivity, listObj);
                }
                else if (skillInfo.SkillType == SkillEnum.SkillType.Special)
                {
                    HandleSpecial(bMain, skillInfo, objActivity, listObj);
                }
                else if (skillInfo.SkillType == SkillEnum.SkillType.Scene)
                {
                    HandleScene(bMain, skillInfo, objActivity, listObj);
                }
                else if (skillInfo.SkillType == SkillEnum.SkillType.Hurt)
                {
                    skillEffectCalc.CalcByParam(bMain, skillInfo, listObj, objActivity, true);
                }
                else if (skillInfo.SkillType == SkillEnum.SkillType.ChangeProperty)
                {
                    HandleProperty(bMain, skillInfo, objActivity, listObj);
                }
                else if (skillInfo.SkillType == SkillEnum.SkillType.Bullet)
                {
                    HandleBullet(bMain, skillInfo, objActivity, listObj);
                }
                else if (skillInfo.SkillType == SkillEnum.SkillType.CreateSoldier)
                {
                    HandleCreateSoldier(bMain, skillInfo, objActivity);
                }
                else if (skillInfo.SkillType == SkillEnum.SkillType.DeliverHurt)
                {
                    HandlDeliverHurt(bMain, skillInfo, objActivity, listObj);
                }
            }
        }

        // Always returns true, whether or not an effect was applied.
        return true;
    }
    //处理技能生效坐标
    private void HandlePosition(bool bMain, SkillInfo skillInfo, FightBase objActivity, Vector3 point)
    {
        // A missing, dead or corpse caster places no position effect.
        if ((objActivity == null) || objActivity.m_CharData == null || objActivity.m_CharData.m_enumState == Enum_CharState.Dead || objActivity.m_CharData.m_enumState == Enum_CharState.Corpse)
        {
            return;
        }
        // A new GameObject is created on every call, and PositionSkill.HandleHurt takes over from
        // here.
        GameObject objPosition = new GameObject();
        PositionSkill pSkill = objPosition.AddComponent<PositionSkill>();
        objPosition.name = "position";
        pSkill.HandleHurt(bMain, objActivity, skillInfo, point);
    }

    //处理发射子弹的效果
    private void HandleBullet(bool bMain, SkillInfo skillInfo, FightBase objActivity, List<FightBase> listObj)
    {
        if ((objActivity == null) || objActivity.m_CharData == null || objActivity.m_CharData.m_enumState == Enum_CharState.Dead || objActivity.m_CharData.m_enumState == Enum_CharState.Corpse)
        {
            return;
        }
        // Only NormalHurt, Ignore and Kill damage kinds fire bullets. Other kinds fall through
        // silently.
        if (skillInfo.Hurt == SkillEnum.Hurt.NormalHurt || skillInfo.Hurt == SkillEnum.Hurt.Ignore || skillInfo.Hurt == SkillEnum.Hurt.Kill) //真实-表格中显示的伤害-改为可以设计成不显示
        {
            ConfigRow curConfig = ConfigData.GetValue("SkillEffect_Client").GetRow(skillInfo.Param);
            // The Speed column falls back to 10 when it is blank. Any other text must parse as a
            // float.
            float iSpeed = curConfig.GetValue("Speed").Length > 0 ? float.Parse(curConfig.GetValue("Speed")) : 10;

            // One bullet per living target with positive HP. Each one is spawned at the caster's
            // hand point, uses the caster's local rotation, and is aimed at that single target.
            for (int i = 0; i < listObj.Count; i++)
            {
                FightBase objTarget = listObj[i];
                if (objTarget == null || objTarget.m_CharData.m_enumState == Enum_CharState.Dead || objTarget.m_CharData.m_enumState == Enum_CharState.Corpse || objTarget.m_CharData.m_fCurHp <= 0)
                {
                    continue;
                }
                Transform tra = PoolHandler.GetInst().spawnPool.Spawn(curConfig.GetValue("Name"), objActivity.m_BoneInfo.GetToHandPoint(), objActivity.transform.localRotation);
                tra.GetComponent<BulletObject>().InitBullet(bMain, skillInfo, objActivity, listObj[i], iSpeed);
            }
        }
    }
    //技能释放完，召唤小兵时，将数据写入小兵
    private void SkillSoldierChangeData(FightBase objActivity, FightBase skillSoldier)
    {
        // Summoned units copy the caster's stats times per-caster scales. For example, attack 200
        // at scale 0.5 gives 100, and that also becomes the first-attack value.
        skillSoldier.m_CharData.m_fAttack = objActivity.m_CharData.m_fAttack * objActivity.m_CharData.m_fSkillSoldierAttackScale;
        skillSoldier.m_CharData.m_fFirstAttack = skillSoldier.m_CharData.m_fAttack;
        // Only the base max HP is written. Current and first HP are then read back from m_fMaxHp,
        // so they follow whatever CharData derives from the base.
        skillSoldier.m_CharData.m_fBaseMaxHp = objActivity.m_CharData.m_fMaxHp * objActivity.m_CharData.m_fSkillSoldierHpScale;
        skillSoldier.m_CharData.m_fCurHp = skillSoldier.m_CharData.m_fMaxHp;
        skillSoldier.m_CharData.m_fFirstHp = skillSoldier.m_CharData.m_fMaxHp;
        // The int cast truncates, so a resume value of 15 at scale 0.3 gives 4.
        skillSoldier.m_CharData.m_uResumeHpValue = (int)(objActivity.m_CharData.m_uResumeHp * objActivity.m_CharData.m_fSkillSoldierPropertyScale);
        skillSoldier.m_CharData.m_fForce = objActivity.m_CharData.m_fForce * objActivity.m_CharData.m_fSkillSoldierPropertyScale;
        skillSoldier.m_CharData.m_fWisdom = objActivity.m_CharData.m_fWisdom * objActivity.m_CharData.m_fSkillSoldierPropertyScale;
        skillSoldier.m_CharData.m_fControlValue = objActivity.m_CharData.m_fControl * objActivity.m_CharData.m_fSkillSoldierPropertyScale;
        skillSoldier.m_CharData.m_fHitRateValue = objActivity.m_CharData.m_fHitRate * objActivity.m_CharData.m_fSkillSoldierPropertyScale;
        // Records which character created this summoned unit.
        skillSoldier.m_uCreateSoldierID = objActivity.m_CharData.m_iCharID;
    }

    //处理召唤小兵
    private void HandleCreateSoldier(bool bMain, SkillInfo skillInfo, FightBase objActivity)
    {
        //召兵ID，召兵数量
        //解析技能SkillEffect表Param参数，并查找兵的名称，用于后续创建
        string param = skillInfo.Param;
        // Param is read as "hero key,total soldiers,army count". Field 0 is both the Hero_Common
        // row and the hero ID passed to CreateOneHero. All three fields must be present and
        // numeric.
        string[] ParamArray = param.Split(',');
        int ID = int.Parse(ParamArray[1]);
        int base_Captaincount = int.Parse(ParamArray[2]);
        ConfigRow ConfigBase = ConfigData.GetValue("Hero_Common", ParamArray[0]);
        // ArmyRadius sets how far extra members are scattered around their captain.
        int iArmy_Range = int.Parse(ConfigBase.GetValue("ArmyRadius"));

        //计算召唤产生位置
        float pos_X = (objActivity.m_CharData.m_enumSide == Enum_EntitySide.Mine) ? objActivity.m_Transform.position.x - 30 : objActivity.m_Transform.position.x + 30;
        // The z position is random, but kept 1 unit inside the map's upper and lower lines.
        float pos_Z = UnityEngine.Random.Range(SCR_MapWidthLimit.ms_instance._fDownLinePosZ + 1, SCR_MapWidthLimit.ms_instance._fUpLinePosZ - 1);
        Vector3 tempPoint = new Vector3(pos_X, 0, pos_Z);

        //召唤兵数量大于招兵数量
        for (int i = 0; i < base_Captaincount; i++)
        {
            FightBase hero = null;

            // Integer division gives the number of soldiers per army. With 5 soldiers over 3
            // armies, 5/3 = 1, so each army is a single captain and the remaining 2 are never
            // created.
            if (ID / base_Captaincount == 1)
            {
                hero = CSCityStartSpawnHeroMgr.CreateOneHero(int.Parse(ParamArray[0]),
                                                                int.Parse(ParamArray[0]),
                                                                objActivity.m_CharData.m_enumSide,
                                                                true, tempPoint, false, true, 0, -1, true);

                // Each army is initialised with this hero and gets it as captain when none was
                // set, so the first created unit leads.
                CSArmy tempArmy = CSArmyMgr.InitArmy(int.Parse(ParamArray[0]), objActivity.m_CharData.m_enumSide, hero, false);
                hero.m_army = tempArmy;

                if (tempArmy.m_captain == null) { CSArmyMgr.SetCaptain(hero, tempArmy); }

                CSArmyMgr.AddArmyMember(hero, tempArmy);

                hero.m_StateHandler.m_bJoinGame = true;

                hero.m_bAddHp = false;

                hero.m_bNoSkillSoldier = true;

                // The kind check comes before the stat copy, so fixed units are moved and locked
                // first, and their stats are written afterwards.
                CheckSkillSpawnSoldierKind(hero, objActivity);
                SkillSoldierChangeData(objActivity, hero);

                tempArmy.m_bIsBeAttacked = true;

                // Runs after the army is complete, so the effect update sees every member.
                CSCityStartSpawnHeroMgr.ChangeHeroEffect(hero.m_army);
            }
            else
            {
                hero = CSCityStartSpawnHeroMgr.CreateOneHero(int.Parse(ParamArray[0]),
                                                            int.Parse(ParamArray[0]),
                                                            objActivity.m_CharData.m_enumSide,
                                                            true, tempPoint, false, true, 0, -1, true);

                CSArmy tempArmy = CSArmyMgr.InitArmy(int.Parse(ParamArray[0]), objActivity.m_CharData.m_enumSide, hero, false);
                hero.m_army = tempArmy;

                if (tempArmy.m_captain == null) { CSArmyMgr.SetCaptain(hero, tempArmy); }

                CSArmyMgr.AddArmyMember(hero, tempArmy);

                // Armies built in this branch are numbered 1..count in creation order. The
                // single-soldier branch above does not assign uID.
                tempArmy.uID = i + 1;
                hero.m_StateHandler.m_bJoinGame = true;

                hero.m_bAddHp = false;

                hero.m_bNoSkillSoldier = true;

                CheckSkillSpawnSoldierKind(hero, objActivity);

                // Example: 12 soldiers over 3 armies gives 12/3 - 1 = 3 extra members per army.
                // When the soldier total is below the count the result is -1, so the loop is
                // skipped and only a captain is made.
                int cont = ID / base_Captaincount - 1;

                SkillSoldierChangeData(objActivity, hero);

                for (int j = 0; j < cont; j++)
                {
                    // Each offset is taken from the previous point, not from the captain's, so
                    // members drift step by step. With ArmyRadius 6, each step moves up to 2.5
                    // units on each axis. The drifted point also becomes the start of the next
                    // army.
                    tempPoint.x = UnityEngine.Random.Range(tempPoint.x - iArmy_Range / 2f + 0.5f, tempPoint.x + iArmy_Range / 2f - 0.5f);
                    tempPoint.z = UnityEngine.Random.Range(tempPoint.z - iArmy_Range / 2f + 0.5f, tempPoint.z + iArmy_Range / 2f - 0.5f);

                    hero = CSCityStartSpawnHeroMgr.CreateOneHero(int.Parse(ParamArray[0]),
                                                                int.Parse(ParamArray[0]),
                                                                objActivity.m_CharData.m_enumSide,
                                                                true, tempPoint, false, true, 0, -1, true);
                    // Extra members join the existing army directly and are never made captain.
                    hero.m_army = tempArmy;

                    CSArmyMgr.AddArmyMember(hero, tempArmy);

                    hero.m_StateHandler.m_bJoinGame = true;

                    hero.m_bAddHp = false;

                    hero.m_bNoSkillSoldier = true;

                    CheckSkillSpawnSoldierKind(hero, objActivity);
                    SkillSoldierChangeData(objActivity, hero);
                }

                // Marked after all members are added. hero.m_army is the same army for every
                // member, so the effect update below covers the whole army.
                tempArmy.m_bIsBeAttacked = true;
                CSCityStartSpawnHeroMgr.ChangeHeroEffect(hero.m_army);
            }
        }
    }

    private void CheckSkillSpawnSoldierKind(FightBase fight, FightBase objActivity)
    {
        // Artillery, tank and camp kinds are placed at the caster's SpawnHero bone, face the
        // caster's forward direction, and are locked in place. Hero kinds go through the movable
        // path. Any other kind gets neither.
        if (fight.m_CharData.m_enumKindType == Enum_KindType.Artillery || fight.m_CharData.m_enumKindType == Enum_KindType.Tank || fight.m_CharData.m_enumKindType == Enum_KindType.Camp)
        {
            fight.transform.position = objActivity.m_BoneInfo.SpawnHero.position;
            fight.transform.rotation = Quaternion.LookRotation(objActivity.transform.forward);

            fight.m_StateHandler.m_bCanNotMove = true;
            CSArmyMgr.SkillSpawnCannotMoveAddSoldier(fight);
        }
        else if (fight.m_CharData.m_enumKindType == Enum_KindType.Hero)
        {
            //增加小兵时,在有武将的情况下CheckArmyAIState内GetMoveTarget()有对小兵增加一个初始化的位置，
            CSArmyMgr.SkillSpawnCanMoveAddSoldier(fight);
        }
    }


    private void HandleScene(bool bMain, SkillInfo skillInfo, FightBase objActivity, List<FightBase> listObj)
    {
        //判断场景名字
        if (skillInfo.SceneName == SkillEnum.Scene.Property)
        {
            //更改属性
            HandleChangeProperty(bMain, skillInfo, objActivity, listObj, true);
        }
    }

    // 处理特殊效果
    private void HandleSpecial(bool bMain, SkillInfo skillInfo, FightBase objActivity, List<FightBase> listObj)
    {
        SpecialSkillManage skillManage = SpecialSkillManage.GetInst();
        // This check stands apart from the else-if chain below. Since SpecialName holds a single
        // value, at most one branch in total still runs.
        if (skillInfo.SpecialName == SkillEnum.Special.CastSkill)
        {
            skillManage.HandleCastSkill(bMain, skillInfo, objActivity, listObj);
        }
        if (skillInfo.SpecialName == SkillEnum.Special.CastTriggerSkill)
        {
            // Only the first target is passed, so the list must not be empty.
            skillManage.HandleCastTriggerSkill(bMain, skillInfo, objActivity, listObj[0]);
        }
        else if (skillInfo.SpecialName == SkillEnum.Special.CleanDebuff)
        {
            skillManage.HandleCleanDebuff(skillInfo, objActivity, listObj);
        }
        else if (skillInfo.SpecialName == SkillEnum.Special.ReboundDebuff)
        {
            skillManage.HandleReboundDebuff(bMain, skillInfo, objActivity);
        }
        else if (skillInfo.SpecialName == SkillEnum.Special.CleanBuff)
        {
            skillManage.HandleCleanBuff(skillInfo, objActivity, listObj);
        }
        else if (skillInfo.SpecialName == SkillEnum.Special.JueDou)
        {
            skillManage.HandleJueDou(bMain, skillInfo, objActivity, listObj);
        }
        else if (skillInfo.SpecialName == SkillEnum.Special.Betray)
        {
            skillManage.HandleBetray(skillInfo, objActivity, listObj);
        }
        else if (skillInfo.SpecialName == SkillEnum.Special.Property)
        {
            // A Property special is handled like buff and debuff property changes, through this
            // class and not through SpecialSkillManage.
            HandleChangeProperty(bMain, skillInfo, objActivity, listObj);
        }
        else if (skillInfo.SpecialName == SkillEnum.Special.Disappear)
        {
            skillManage.HandleDisappear(skillInfo, objActivity, listObj);
        }
        else if (skillInfo.SpecialName == SkillEnum.Special.ReviveHero)
        {
            skillManage.HandleReviveHero(bMain, skillInfo, objActivity);
        }
        else if (skillInfo.SpecialName == SkillEnum.Special.Deliver)
        {
            CreateDeliver(bMain, skillInfo, objActivity, listObj);
        }
    }

    //处理更改小兵属性
    private void HandleProperty(bool bMain, SkillInfo info, FightBase objActivity, List<FightBase> listObj = null)
    {
        // 添加所有子技能
        List<SkillInfo> skillInfos = SkillDataManager.GetInst().GetBuffSkill(info.KeyName);
        // Fills this skill's per-target value caches for the current targets before any target is
        // processed.
        CalcSkillEffectVal(bMain, listObj, info, objActivity);

        #region 处理此技能
        for (int i = 0; i < listObj.Count; i++)
        {
            // Harmful skills (GoodOrNot -1) skip targets that block debuffs or damage. Helpful
            // skills reach every target in the list.
            if ((info.GoodOrNot == -1 && (listObj[i].m_CharData.m_SkillParam.m_iDebuffEffectForbid == 1 ||
                    listObj[i].m_CharData.m_SkillParam.m_iHurtForbid == 1)))
            {
                continue;
            }
            SkillEffectCalc.PropertyInfo proInfo = SkillEffectCalc.GetInst().ChangeProperty(bMain, info, objActivity, listObj[i]);
            // Sub-skills, the effect record and the property update happen only when
            // ChangeProperty reports a real property. A result of None leaves the target
            // untouched.
            if (proInfo.eName != SkillEnum.Property.None)
            {
                //测试-改变小兵属性技能主技能未触发出现子技能---查询技能表第63-70行skillManage
                if (skillInfos != null)
                {
                    HandleSonSkill(skillInfos,objActivity, listObj[i], info, bMain, proInfo.eName, proInfo.fVal);
                }
                listObj[i].m_SkillEffect.AddSkillEffect(info, null, 0);
                FightScene.GetInst().UpdateProperty(info.SkillId, listObj[i], null, objActivity, false, true, proInfo.eName, proInfo.fVal, info);
            }
        }
        #endregion
    }

    private void HandleSonSkill(List<SkillInfo> skillInfos, FightBase objActivity, FightBase objAim, SkillInfo mainSkill, bool bMain, SkillEnum.Property eName, float fProperty)
    {
        // Only sub-skills whose iMainID matches the main skill's SkillId are applied. Others in
        // the list are ignored.
        for (int i = 0; i < skillInfos.Count; i++)
        {
            //关联主技能ChangeProperty子技能
            if (skillInfos[i].iMainID == mainSkill.SkillId)
            {
                if (skillInfos[i].PropertyName == SkillEnum.ChangeProperty.Steal && eName != SkillEnum.Property.None)
                {
                    // Steal turns the target's change into the caster's gain. For example, a
                    // target losing 30 (-30) gives +30 to the caster.
                    float fadd = fProperty * -1;
                    //策划要求：兵力和战斗力偷取需要根据公式重新计算，而不是直接使用所偷取的技能计算值
                    if (fadd == 0 && MainController.m_EnumSceneKind == EnumSceneKind.Battle_Scene)
                    {
                        if (eName == SkillEnum.Property.SoldierPower || eName == SkillEnum.Property.SoldierNum)
                        {
                            if (skillInfos[i].GetEffectExpress(objActivity).Length > 0)
                            {
                                fadd = skillEffectCalc.CalcByParam(skillInfos[i].SkillId, bMain, skillInfos[i].GetEffectExpress(objActivity), objActivity, objAim); //计算子技能效果-改变小兵且偷取1
                            }
                        }
                    }
                    // Stolen values are written to the caster, with the target given as the other
                    // party of the update.
                    objActivity.m_SkillEffect.AddSkillEffect(mainSkill, skillInfos[i], 0);
                    FightScene.GetInst().UpdateProperty(skillInfos[i].SkillId, objActivity, null, objAim, false, true, eName, fadd, skillInfos[i]);
                }
                else
                {
                    // Other sub-skills are calculated against the target but are also written to
                    // the caster, and only when they produce a real property.
                    SkillEffectCalc.PropertyInfo chArg = SkillEffectCalc.GetInst().ChangeProperty(bMain, skillInfos[i], objActivity, objAim);
                    if (chArg.eName != SkillEnum.Property.None)
                    {
                        objActivity.m_SkillEffect.AddSkillEffect(mainSkill, skillInfos[i], 0);
                        FightScene.GetInst().UpdateProperty(skillInfos[i].SkillId, objActivity, null, objAim, false, false, chArg.eName, chArg.fVal, skillInfos[i]);
                    }
                }
            }
        }
    }

    private void HandlDeliverHurt(bool bMain, SkillInfo skillInfo, FightBase obj, List<FightBase> listObj)
    {
        // Only the Ignore damage kind launches a deliver. Every other kind does nothing here.
        if (skillInfo.Hurt == SkillEnum.Hurt.Ignore)
        {
            CreateDeliver(bMain, skillInfo, obj, listObj);
        }
    }

    // 处理debuff技能--之前所有配置都放在这，逻辑默认全部删除并且加上其他缺失技能逻辑.
    private void HandleDebuff(bool bMain, SkillInfo skillInfo, FightBase obj, List<FightBase> listObj)
    {
        //多个名字指向小兵属性改变
        //改变小兵属性名字为空或改变小兵类型时
        if (skillInfo.DebuffName == SkillEnum.Debuff.none)
        {
            HandleChangeProperty(bMain, skillInfo, obj, listObj);
        }
        else if (skillInfo.DebuffName == SkillEnum.Debuff.Deliver)
        {
            CreateDeliver(bMain, skillInfo, obj, listObj);
        }
    }

    // 处理buff技能
    private void HandleBuff(bool bMain, SkillInfo skillInfo, FightBase obj, List<FightBase> listObj)
    {
        // Same split as debuffs: no name means a property change, and Deliver means a projectile.
        // Other names do nothing here.
        if (skillInfo.BuffName == SkillEnum.Buff.none)
        {
            //也指向小兵属性改变
            HandleChangeProperty(bMain, skillInfo, obj, listObj);
        }
        else if (skillInfo.BuffName == SkillEnum.Buff.Deliver)
        {
            CreateDeliver(bMain, skillInfo, obj, listObj);
        }
    }

    private void CreateDeliver(bool bMain, SkillInfo skillInfo, FightBase obj, List<FightBase> listObj)
    {
        // The pool is chosen by the caster's side, so the projectile returns to the pool of the
        // side that fired it.
        var spawnPool = (obj.m_CharData.m_enumSide == Enum_EntitySide.Mine) ? PoolHandler.GetInst().herosMinePool : PoolHandler.GetInst().herosEnemyPool;
        // 取出子弹名字
        var bulletName = ConfigData.GetValue("Bullet_Client", skillInfo.m_sSkillBulletName, "BulletPrefab");
        //子弹名字取出，在池格里找
        bulletName = bulletName.Substring(bulletName.LastIndexOf('/') + 1);
        //在池里取出子弹
        var tran = spawnPool.Spawn(bulletName, obj.m_Transform.position + new Vector3(0, 0.5f, 0), obj.m_Transform.localRotation);
        //取出子弹速度
        float fSpeed = float.Parse(ConfigData.GetValue("Bullet_Client", skillInfo.m_sSkillBulletName, "BulletSpeed"));
        //取出子弹地震波特效
        String EarthEffect = ConfigData.GetValue("Bullet_Client", skillInfo.m_sSkillBulletName, "EarthEffect");
        //摄像机震动
        bool cameraEffect = ConfigData.GetValue("Bullet_Client", skillInfo.m_sSkillBulletName, "CameraShake").Equals("1") ? true : false;
        //判断技能是否可用
        Dictionary<int, SkillInfo> skillLst = SkillDataManager.GetInst().GetInstByID(skillInfo.SkillId);
        // When SkillDataManager has no entries for this SkillId, the method returns before a
        // Deliver is attached or set up.
        if (skillLst.Count == 0)
        {
            return;
        }
        // Pooled instances keep their Deliver component, so it is added only the first time and
        // reused on later spawns.
        if (tran.GetComponent<Deliver>() == null)
        {
            //绑定移动效果
            tran.gameObject.AddComponent<Deliver>();
        }

        tran.GetComponent<Deliver>().SetTarget(bMain, obj, listObj, skillInfo, fSpeed, spawnPool, EarthEffect, cameraEffect);

    }

    //处理更改属性效果
    private void HandleChangeProperty(bool bMain, SkillInfo skillInfo, FightBase objActivity, List<FightBase> listObj, bool bScene = false)
    {
        // -10 is the "not yet calculated" marker. If it survives the shared calculation, the
        // duration is worked out again for each target.
        float fParam = -10.0f;
        float fOldVal = fParam;
        int iLongLen = skillInfo.m_Long.Length;  //获取持续时间

        int iIndexOfAim = skillInfo.m_Long.IndexOf("Aim");
        // An empty m_Long means no duration expression. fLong then stays at -10, and the buff and
        // debuff modifiers below are skipped.
        if (iLongLen > 0)
        {
            if (iIndexOfAim < 0)
            {
                // A duration with no "Aim" does not depend on the target, so it is calculated once
                // for all targets.
                fParam = SkillEffectCalc.GetInst().CalcByParam(skillInfo.SkillId, bMain, skillInfo.GetLong(objActivity), objActivity, null, 0, 0, 2);
            }
            else if (skillEffectCalc.CheckAimExpress(skillInfo.GetLong(objActivity)))
            {
                // A valid Aim duration is calculated once, against the first target only. If
                // CheckAimExpress rejects it, fParam stays -10.
                fParam = SkillEffectCalc.GetInst().CalcByParam(skillInfo.SkillId, bMain, skillInfo.GetLong(objActivity), objActivity, listObj[0], 0, 0, 2);
            }

        }

        // Every linked sub-skill must exist. skillInfos[0] is used below as the key for stacking
        // checks and for adding the buff.
        List<SkillInfo> skillInfos = SkillDataManager.GetInst().GetBuffSkill(skillInfo.KeyName);
        if (skillInfos == null)
        {
            Debug.LogError(string.Format("配置ChangeProperty数据出错看技能表第{0}行", skillInfo.id));
        }
        // Each linked sub-skill gets its per-target value caches filled before any target receives
        // the buff.
        for (int i = 0; i < skillInfos.Count; i++)
        {
            CalcSkillEffectVal(bMain, listObj, skillInfos[i], objActivity);
        }
        for (int i = 0; i < listObj.Count; i++)
        {
            FightBase fight = listObj[i];
            CharData charData = fight.m_CharData;
            float fLong = fParam;
            // Dead, corpse and reviving targets are skipped. Harmful skills also skip targets that
            // block debuffs or damage.
            if (charData == null || charData.m_enumState == Enum_CharState.Dead || charData.m_enumState == Enum_CharState.Corpse || charData.m_enumState == Enum_CharState.ResumeHero ||
                (skillInfo.GoodOrNot == -1 && (charData.m_SkillParam.m_iDebuffEffectForbid == 1 || charData.m_SkillParam.m_iHurtForbid == 1)))
            {
                continue;
            }


            // Only when no shared duration was calculated does each target get its own duration
            // from the expression.
            if (iLongLen > 0 && fParam == -10.0f)
            {
                fLong = SkillEffectCalc.GetInst().CalcByParam(skillInfo.id, bMain, skillInfo.GetLong(objActivity), objActivity, fight, 0, 0, 2);
            }

            // A positive duration is then passed through the target's own debuff or buff duration
            // expression, chosen by the skill's type.
            if (fLong > 0 && skillInfo.SkillType == SkillEnum.SkillType.Debuff && charData.m_SkillParam.m_sDebuffLong.Length > 0)
            {
                fLong = SkillEffectCalc.GetInst().CalcByParam(charData.m_SkillParam.m_sDebuffLong, fLong);
            }
            else if (fLong > 0 && skillInfo.SkillType == SkillEnum.SkillType.Buff && charData.m_SkillParam.m_sBuffLong.Length > 0)
            {
                fLong = SkillEffectCalc.GetInst().CalcByParam(charData.m_SkillParam.m_sBuffLong, fLong);
            }

            // A positive MaxLong caps the duration, so 12 with MaxLong 8 becomes 8. A MaxLong of 0
            // or less means no cap.
            if (fLong > skillInfo.MaxLong && skillInfo.MaxLong > 0) //最大范围控制
            {
                fLong = skillInfo.MaxLong;
            }

            // When the same effect is already on the target, ClearPropertySkill decides whether it
            // can be replaced. A false result skips this target, so the effect does not stack.
            if (fight.m_ChangeProperty.CheckExist(skillInfos[0], skillInfo.id))
            {
                bool bClearSucc = fight.m_ChangeProperty.ClearPropertySkill(fight, skillInfo, fLong, skillInfo.Unit, skillInfos[0]);
                if (bClearSucc == false)
                {
                    continue;//不叠加效果时， 如果相同id效果没结束而且效果未减少， 退出此次效果添加
                }
            }
            // Rounded up to a whole number, so 2.3 becomes 3.
            fLong = Mathf.Ceil(fLong);
            if (fLong > fOldVal)
            {
                fOldVal = fLong;
            }
            fight.m_ChangeProperty.AddPropertyBuff(bMain, skillInfos, objActivity, fight, charData, skillInfo, fLong, skillInfo.Unit, 0, skillInfos[0]);
            // Only hero targets fire the buff or debuff trigger, and only for skills of type Buff
            // or Debuff.
            if (fight.m_CharData.m_enumType == Enum_EntityType.Hero)
            {
                if (skillInfo.SkillType == SkillEnum.SkillType.Buff || skillInfo.SkillType == SkillEnum.SkillType.Debuff)
                {
                    TriggerManager.GetInst().TriggerByBuffOrDebuff(fight.m_CharData.m_enumSide, (SkillEnum.SkillType)skillInfo.SkillType);
                }
            }
        }
    }

    private void CalcSkillEffectVal(bool bMain, List<FightBase> listFight, SkillInfo info, FightBase objActivity)
    {
        // Both caches belong to the SkillInfo and are cleared on every call. A null or empty
        // target list therefore leaves them empty, not holding values from the last cast.
        info.dicCharSkillVal.Clear();
        info.dicCharSkillExpress.Clear();

        float fParam = -10.0f;
        if (listFight == null || listFight.Count == 0)
        {
            return;
        }
        int iIndexOfAim = info.GetEffectExpress(objActivity).IndexOf("Aim");

        // Expressions that mention Second, TimeLong, Hurt, SoliderDieCount or cure are stored as
        // text in dicCharSkillExpress, and no number is stored. The method returns after this
        // block.
        if (info.GetEffectExpress(objActivity).IndexOf("Second") > -1 || info.GetEffectExpress(objActivity).IndexOf("TimeLong") > -1 || info.GetEffectExpress(objActivity).IndexOf("Hurt") > -1 || info.GetEffectExpress(objActivity).IndexOf("SoliderDieCount") > -1 || info.GetEffectExpress(objActivity).IndexOf("cure") > -1)
        {
            // "-10" marks text that has not been worked out yet.
            string words = "-10";

            if (iIndexOfAim < 0)
            {
                words = skillEffectCalc.HandleParamByLua(info.SkillId, info.GetEffectExpress(objActivity), objActivity);
            }
            else if (skillEffectCalc.CheckAimExpress(info.GetEffectExpress(objActivity)))
            {
                words = skillEffectCalc.HandleParamByLua(info.SkillId, info.GetEffectExpress(objActivity), objActivity, listFight[0]);
            }
            for (int i = 0; i < listFight.Count; i++)
            {
                // Once any target has produced a result, words is no longer "-10", so later
                // targets reuse that same text.
                if (words == "-10")
                {
                    words = skillEffectCalc.HandleParamByLua(info.SkillId, info.GetEffectExpress(objActivity), objActivity, listFight[i]);
                }
                int iInstanceID = listFight[i].GetInstanceID();
                // Keyed by Unity instance ID. A unit listed twice keeps its first entry.
                if (!info.dicCharSkillExpress.ContainsKey(iInstanceID))
                {
                    info.dicCharSkillExpress.Add(iInstanceID, words);
                }
            }

            return;
        }
        if (iIndexOfAim < 0)
        {
            // A plain "1" is taken as the value 1 without calling the calculator.
            if (info.GetEffectExpress(objActivity) == "1")
            {
                fParam = 1;
            }
            else
            {
                fParam = SkillEffectCalc.GetInst().CalcByParam(info.SkillId, bMain, info.GetEffectExpress(objActivity), objActivity, null, 0, 0, 1);
            }
        }
        else if (skillEffectCalc.CheckAimExpress(info.GetEffectExpress(objActivity)))
        {
            fParam = SkillEffectCalc.GetInst().CalcByParam(info.SkillId, bMain, info.GetEffectExpress(objActivity), objActivity, listFight[0], 0, 0, 1);
        }
        // When neither shared path produced a value, each target is calculated on its own inside
        // the loop.
        bool bTempCalc = fParam == -10.0f;
        for (int i = 0; i < listFight.Count; i++)
        {
            if (bTempCalc)
            {
                fParam = SkillEffectCalc.GetInst().CalcByParam(info.SkillId, bMain, info.GetEffectExpress(objActivity), objActivity, listFight[i], 0, 0, 1);
            }
            int iInstanceID = listFight[i].GetInstanceID();
            if (!info.dicCharSkillVal.ContainsKey(iInstanceID))
            {
                info.dicCharSkillVal.Add(iInstanceID, fParam);
            }
        }
    }

    // 普通攻击
    public float NormalHit(CharData charActivity, EntityDataBase baseAim)
    {
        // Soldier-formula damage only. There are no forbid checks and no skill reduction here.
        return skillEffectCalc.CalcSoldieNormalHit(charActivity, baseAim);
    }

    //普通攻击
    public float NormalHit(FightBase fightActivity, FightBase fightAim, ref bool bSmite)
    {
        float hurt = 0;
        // A non-camp target that is immune to damage takes 0 and shows a MissBlocked note.
        if (fightAim.m_BaseData.m_enumType != Enum_EntityType.Camp && fightAim.m_CharData.m_SkillParam.m_iHurtForbid == 1)
        {
            if (fightAim != null && fightAim.m_PropertyNote != null)
            {
                fightAim.m_PropertyNote.ChangePropertyNote(PropertyNote.ePropertyNoteType.MissBlocked);
            }
            return hurt;
        }
        // Heroes use the hero formula, which can set bSmite. Everything else uses the soldier
        // formula.
        if (fightActivity.m_CharData.m_enumType == Enum_EntityType.Hero)
        {
            hurt = skillEffectCalc.CalcHeroNormalHit(fightActivity, fightAim.m_BaseData, ref bSmite);
        }
        else
        {
            hurt = skillEffectCalc.CalcSoldieNormalHit(fightActivity.m_CharData, fightAim.m_BaseData);
        }

        // Non-finite or non-positive damage is clamped to 0 before any reduction is applied.
        if (float.IsNaN(hurt) || float.IsInfinity(hurt) || hurt <= 0)
        {
            return 0;
        }

        // Camp targets take the raw value. Skill-based damage reduction applies only to other
        // targets.
        if (fightAim.m_BaseData.m_enumType == Enum_EntityType.Camp)
        {
            return hurt;
        }
        float fReHurt = skillEffectCalc.GetNormalHurt(hurt, fightActivity, fightAim);//计算技能削伤
        return fReHurt;
    }


    //计算技能削弱伤害
    public float GetHurtBySkillEffect(float fHurt, FightBase fightActivity, FightBase fightAim)
    {
        // The same skill reduction that NormalHit applies, made available for damage from other
        // sources.
        return skillEffectCalc.GetNormalHurt(fHurt, fightActivity, fightAim);
    }

    // 处理小兵死亡.
    public void HandleDie(FightBase objAttack, FightBase objAim)
    {
        // Both units are needed. A missing one leaves the duel state untouched.
        if (objAttack == null || objAim == null)
        {
            return;
        }
        #region// 解除绝斗死亡一方移除长枪效果的bug
        //解除绝斗死亡一方移除长枪效果的bug
        SpecialSkill specialSkill = objAim.m_SpecialSkill;
        if (specialSkill != null)
        {
            // A target that dies during a JueDou has the duel cleared, so its duel effects do not
            // remain after death.
            if (specialSkill.m_bJueDou == true)
            {
                specialSkill.ClearJueDou();
            }
        }
        #endregion
    }
    #endregion

}
