/*
 * Loads each side's triggered skills at battle start, watches battle events (scene ticks, HP
 * changes, deaths, attacks, hits, kills, cards entering, buffs and debuffs) and queues the skills
 * whose conditions and random rolls pass. init fills two trigger tables, one per side, keyed by
 * trigger kind, then hero id, then an ordered skill list; the public event methods pick the
 * matching tables and hand them to private handlers. The handlers mostly check that the owning
 * hero is on the field, test the trigger parameter, the chance rolls and the remaining count, and
 * append passing skills to a per-side pending queue through AddSkill. ShowHero then starts at most
 * one coroutine per side, which drains that queue one skill per hero per pass, casting it or
 * parking it in a wait list while the hero is busy; TriggerWaitSkill later releases parked skills.
 * StopAll resets the counters, flags and queues, and init calls it before loading.
 */
using System.Collections.Generic;
using Assets.Code.Skill.Data;
using Assets.Code.Army;
using Assets.Code.Scene;
using UnityEngine;
using System.Collections;
/// <summary>
/// 魂技触发器
/// 玩家弹出魂技/弹出敌方魂技/结算前(PVP)/结算前(PVE)/武将出现时/BOSS战结算前/第N回合结束/第N回合开始触发
/// </summary>
public class TriggerManager : MonoBehaviour
{
    /// <summary>
    /// Skill and trigger rows are read through this manager; it is fetched once when the component
    /// is constructed, and every handler looks up the level-1 SkillInfo and its TriggerInfo through
    /// it.
    /// </summary>
    private SkillDataManager dbMgr = SkillDataManager.GetInst();

	//我方血量触发
	private Dictionary<int,List<float>> dicMineBlood = new Dictionary<int, List<float>>();
	//对方血量触发
	private Dictionary<int,List<float>> dicEnemyBlood = new Dictionary<int, List<float>>();
    /// <summary>
    /// 我方瞄准敌方血量触发
    /// </summary>
    private Dictionary<int, List<float>> dicMineBloodForAim = new Dictionary<int, List<float>>();
    /// <summary>
    /// 敌方瞄准自己我方血量触发
    /// </summary>
    private Dictionary<int, List<float>> dicEnemyBloodForAim = new Dictionary<int, List<float>>();
    //我方技能触发
    private Dictionary<SkillEnum.Trigger, Dictionary<int,List<SkillBaseInfo>>> dicMineTrigger = new Dictionary<SkillEnum.Trigger, Dictionary<int, List<SkillBaseInfo>>>();
    //对方技能触发
    private Dictionary<SkillEnum.Trigger, Dictionary<int,List<SkillBaseInfo>>> dicEnemyTrigger = new Dictionary<SkillEnum.Trigger, Dictionary<int, List<SkillBaseInfo>>>();

    
    //当前时间
    private static int iCurSecond = 0;
    //总时间
    private static int iTotalSecond = 0;
    //我方先锋阵亡的个数
    private static int iMyHeroDieForMine = 0;
    //敌方先锋阵亡的个数
    private static int iEnemyHeroDieForMine = 0;
    //我方先锋阵亡的个数
    private static int iMyHeroDieForEnemy = 0;
    //敌方先锋阵亡的个数
    private static int iEnemyHeroDieForEnemy = 0;
    //当前遭遇秒数
    private int iBornDelaySec = -1;
    /// <summary>
    /// 已触发的MINE技能
    /// </summary>
    private Dictionary<int, List<SkillBaseInfo>> dicMineSkillInfo = new Dictionary<int, List<SkillBaseInfo>>();
    /// <summary>
    /// 已触发的ENEMY技能
    /// </summary>
    private Dictionary<int, List<SkillBaseInfo>> dicEnemySkillInfo = new Dictionary<int, List<SkillBaseInfo>>();
    /// <summary>
    /// 等下要放的技能
    /// </summary>
    private Dictionary<FightBase, List<SkillBaseInfo>> dicWaitItem = new Dictionary<FightBase, List<SkillBaseInfo>>();

    /// <summary>
    /// _DoTriggerMine and _DoTriggerEnemy are true while the matching drain coroutine runs, so
    /// ShowHero never starts a second one for the same side. StopAll clears them, because
    /// StopAllCoroutines ends a coroutine before it can reset its own flag.
    /// </summary>
    private bool _DoTriggerMine = false;
    private bool _DoTriggerEnemy = false;

    //单方debuff触发只能出发一次
    private bool bMyDebuffForMine = false;
    //对方buff触发只能出发一次
    private bool bAimBuffForMine = false;
    //单方debuff触发只能出发一次
    private bool bMyDebuffForEnemy = false;
    //对方buff触发只能出发一次
    private bool bAimBuffForEnemy = false;
    //我方上阵只触发依次
    private bool bMineHeroAttend = false;
    //敌方上阵只触发依次
    private bool bEnemyHeroAttend = false;

    /// <summary>
    /// Single registered instance, set in Awake and cleared in OnDestroy; static callers such as
    /// CardHeroAttendTrigger reach the manager through it.
    /// </summary>
    private static TriggerManager m_Inst = null;

    /// <summary>
    /// Set by init from the scene kind; it switches CheckTime from exact-second matching to windows
    /// of three parameter units per tick.
    /// </summary>
    private bool _FTG = false;

    //遭遇技能第N秒最大值
    private int iHeroBornMaxDelay;

    /// <summary>
    /// Returns whichever instance ran Awake last, or null before any Awake or after OnDestroy; no
    /// instance is created on demand.
    /// </summary>
    public static TriggerManager GetInst()
    {
        return m_Inst;
    }

    /// <summary>
    /// Registering here makes the instance reachable before Start; a second TriggerManager would
    /// replace the first as the shared instance.
    /// </summary>
    void Awake()
    {
        m_Inst = this;
    }

    /// <summary>
    /// After this, GetInst returns null until another instance wakes.
    /// </summary>
    void OnDestroy()
    {
		m_Inst = null;
    }

    /// <summary>
    /// Resets per-battle state: running coroutines, the static time and death counters, the HP
    /// threshold records, both pending queues, the wait list and every once-only flag. The trigger
    /// tables and iHeroBornMaxDelay are left as they are; init clears the tables itself.
    /// </summary>
    public void StopAll()
    {
        // Stopping coroutines first matters because a drain coroutine halted mid-run never reaches
        // the line that clears its _DoTrigger flag; the flags are cleared further down instead.
        StopAllCoroutines();
        iTotalSecond = 0;
        iCurSecond = 0;
        iMyHeroDieForMine = 0;
        iEnemyHeroDieForMine = 0;
        iMyHeroDieForEnemy = 0;
        iEnemyHeroDieForEnemy = 0;
        // -1 marks the encounter delay timer as idle; HandleEnemyHeroBorn sets it to 0 to start
        // counting ticks.
        iBornDelaySec = -1;
        dicMineBlood.Clear();
        dicEnemyBlood.Clear();
        dicMineBloodForAim.Clear();
        dicEnemyBloodForAim.Clear();
        dicMineSkillInfo.Clear();
        dicEnemySkillInfo.Clear();
        dicWaitItem.Clear();
        _DoTriggerMine = false;
        _DoTriggerEnemy = false;
        bMyDebuffForMine = false;
        bAimBuffForMine = false;
        bMyDebuffForEnemy = false;
        bAimBuffForEnemy = false;
        bMineHeroAttend = false;
        bEnemyHeroAttend = false;
    }



    /// <summary>
    /// 初始化
    /// </summary>
    public void init()
    {
        // Clears the state from the previous battle before loading the triggers. The trigger
        // tables are emptied too, so calling init again loads each skill only once.
        StopAll();
        // Without this, a second init would append every skill again and each skill would appear
        // twice in a hero's list.
        dicMineTrigger.Clear();
        dicEnemyTrigger.Clear();
        // Hero id lists for the current lineup index of each side; SetData skips zero ids, so
        // empty slots may appear as 0.
        List<int> MineHeroId = SceneInit.GetInst().GetMineHerosIds(SceneBase.ms_uMineHeroIndex);
        List<int> EnemyHeroId = SceneInit.GetInst().GetEnemyHerosIds(SceneBase.ms_uEnemyHeroIndex);
        // bMine selects how each HeroInfo is obtained and which side's variant of the trigger row
        // is looked up.
        SetData(MineHeroId, dicMineTrigger, true);
        SetData(EnemyHeroId, dicEnemyTrigger, false);
        // Sorting after both tables are built puts each hero's skills in ascending TriggerID
        // order, which is the order handlers scan them and so the order AddSkill queues them.
        SortByTrigger(dicMineTrigger);
        SortByTrigger(dicEnemyTrigger);

        // Read once per init; a change of scene kind during a battle reaches CheckTime only when
        // init runs again.
        _FTG = MainController.m_EnumSceneKind == EnumSceneKind.FTG;
    }

    /// <summary>
    /// Bubble sort of every hero's skill list by TriggerID, ascending, in place. Only strictly
    /// greater neighbours swap, so skills with equal TriggerID keep their load order. Example:
    /// TriggerIDs [5, 2, 5, 1] are [2, 5, 1, 5] after the first pass and [1, 2, 5, 5] at the end.
    /// </summary>
    private void SortByTrigger(Dictionary<SkillEnum.Trigger, Dictionary<int, List<SkillBaseInfo>>> dicTrigger)
    {
        foreach (var trigger in dicTrigger.Values)
        {
            foreach (var triggers in trigger.Values)
            {
                // Each outer pass shrinks the scanned range by one, since the largest remaining
                // TriggerID has been carried to position j - 1.
                for (int j = triggers.Count; j > 0; j--)
                {
                    for (int i = 0; i < j - 1; i++)
                    {
                        if (triggers[i].TriggerID > triggers[i + 1].TriggerID)
                        {
                            SkillBaseInfo temp = triggers[i];
                            triggers[i] = triggers[i + 1];
                            triggers[i + 1] = temp;
                        }
                    }
                }
            }
        }
    }

    //根据武将ID列表，设置战斗中触发器
    public void SetData(List<int> HeroId, Dictionary<SkillEnum.Trigger, Dictionary<int, List<SkillBaseInfo>>> dicTrigger, bool bMine)
    {
        //循环武将ID列表, 设置触发技能和触发类型
        for (int i = 0; i < HeroId.Count; i++)
        {
            // Zero ids are empty lineup slots and load nothing.
            int iHeroId = HeroId[i];
            if (iHeroId == 0)
            {
                continue;
            }
            // Robot enemies are read from local hero data and do not get talent-advanced active
            // skills; other enemies come from SceneInit's enemy records with the advance enabled.
            bool bEnemyIsRobot = SceneInit.GetInst().BEnemyIsRobot(); //沙盘
            bool bTalentSkillAdvance = bMine ? true : !bEnemyIsRobot;
            // For the player side the second argument is true during a battle show or a hero
            // change; the HeroInfo found here is also passed to GetSkillBaseInfoBySkillID so the
            // stored SkillBaseInfo matches this hero.
            HeroInfo oHero = bMine ? HeroData.GetHeroInfo(iHeroId, SceneBase.m_bBattleShow || SceneBase.ms_bChangeHero) : (bEnemyIsRobot ? HeroData.GetLocalHeroInfo(iHeroId, true) : SceneInit.GetInst().GetEnemyByID(iHeroId));
            List<int> iActiveSkillIDS = oHero.GetActiveSkills(bTalentSkillAdvance, SceneInit.GetInst().GetEnemyHeroStarLevel());//获取主动技能,不区分triggerID
            int iBSkillId = SceneInit.m_BattleSkillID;

            for (int j = 0; j < iActiveSkillIDS.Count; j++)
            {
                if (iActiveSkillIDS[j] == 0)
                {
                    continue;
                }
                // Skill data is keyed by level and only entry 1 is read below; a null or empty
                // result drops the skill. The SkillBaseInfo is fetched before that check, so it is
                // built even for skills that are then skipped.
                Dictionary<int, SkillInfo> oSkill = dbMgr.GetInstByID(iActiveSkillIDS[j]);
                SkillBaseInfo skillBaseInfo = dbMgr.GetSkillBaseInfoBySkillID(iActiveSkillIDS[j], oHero);

                //判断技能是否存在
                if (oSkill == null || oSkill.Count == 0)
                {
                    continue;
                }
                SkillInfo oSInfo = oSkill[1];
                //判断是否是每次战斗都生成概率随机
                if (oSInfo.TriggerTimeID == 0)
                {
                    // Skills with TriggerTimeID 0 are not automatically triggered and never enter
                    // the tables.
                    continue;
                }
                else //设置概率
                {
                    // The remaining count is reset here to its full allowance on each load;
                    // handlers later require uTriggerCount > 0 and subtract one per fire, so an
                    // allowance of 2 lets a skill fire at most twice.
                    TriggerInfo oTriggerInfo = dbMgr.GetTriggerInfoByID(oSInfo.TriggerTimeID, oSInfo.SkillId, bMine);
                    oTriggerInfo.uTriggerCount = oTriggerInfo.uTriggerAllCount;
                    if (!dicTrigger.ContainsKey(oTriggerInfo.eTrigger))
                    {
                        dicTrigger.Add(oTriggerInfo.eTrigger, new Dictionary<int, List<SkillBaseInfo>>());
                    }
                    // Tracks the largest EnemyHeroBornDelay parameter across both sides;
                    // CheckDelaySec stops the delay timer when iBornDelaySec reaches it. The field
                    // is only raised here and is not reset by StopAll or init.
                    if (oTriggerInfo.eTrigger == SkillEnum.Trigger.EnemyHeroBornDelay && oTriggerInfo.iParam > iHeroBornMaxDelay)
                    {
                        iHeroBornMaxDelay = oTriggerInfo.iParam;
                    }
                    // HeroAttend skills are marked bFetter on their SkillBaseInfo before being
                    // stored.
                    if (oTriggerInfo.eTrigger == SkillEnum.Trigger.HeroAttend)
                    {
                        skillBaseInfo.bFetter = true;
                    }
                    // Tables are built lazily, trigger kind first, then hero id, then the list; a
                    // hero with two skills of the same trigger kind gets both in one list, in
                    // skill order until SortByTrigger runs.
                    if (dicTrigger[oTriggerInfo.eTrigger].ContainsKey(iHeroId) == false)
                    {
                        dicTrigger[oTriggerInfo.eTrigger].Add(iHeroId, new List<SkillBaseInfo>());
                    }
                    dicTrigger[oTriggerInfo.eTrigger][iHeroId].Add(skillBaseInfo);
                }
            }
        }
    }

    /// <summary>
    /// 基础触发机制，卡牌出现
    /// </summary>
    public void CardHeroAttendTrigger(List<int> iCharId, Enum_EntitySide eFromSide)
    {
        // Each card id is reported separately, so a list of three ids runs HandleCardAttend three
        // times and may fire a skill for each match.
        for (int i = 0; i < iCharId.Count; i++)
        {
            // Goes through the shared instance rather than this object; the two are the same while
            // this component is the registered one.
            TriggerManager.GetInst().HandleCardAttend(iCharId[i], eFromSide);
        }
    }

    /// <summary>
    /// First chance gate, using the skill's CastRate as a percentage: a float roll in 0..100 must
    /// not exceed it, so CastRate 30 passes about 30% of the time. A CastRate of 0 or less skips
    /// the roll and always passes. Several handlers do not call this and rely only on
    /// bTriggerRandom.
    /// </summary>
    public bool CastSkillF(SkillInfo info)
    {
        if (info.CastRate > 0)
        {
            float Rate = UnityEngine.Random.Range(0f, 100f); //技能概率随机
            return Rate <= info.CastRate;
        }
        return true;
    }

    /// <summary>
    /// Decides whether tick sec matches trigger parameter param. Outside FTG they must be equal. In
    /// FTG each tick covers three units, (sec-1)*3 &lt; param &lt;= sec*3: tick 2 accepts 4, 5 and
    /// 6, tick 1 accepts 1 to 3. A param of 0 matches tick 0 in both modes.
    /// </summary>
    private bool CheckTime(int sec, int param)
    {
        return (_FTG && param > (sec - 1) * 3 && param <= sec * 3) || (!_FTG && sec == param);
    }

    /// <summary>
    /// Shared by the BattleStart and BattleEnd tables on each scene tick. Heroes not on the field
    /// are skipped, except that the battle skill (SceneInit.m_BattleSkillID) is still checked, so
    /// it can fire without a fighter. Fired skills go to the side's pending queue and ShowHero runs
    /// once after the whole scan.
    /// </summary>
    void HandleTime(Dictionary<int, List<SkillBaseInfo>> dicBaseInfo, Enum_EntitySide eSide)
    {
        bool isChange = false;
        foreach (int key in dicBaseInfo.Keys)
        {
            List<SkillBaseInfo> baseInfo = dicBaseInfo[key];
            for (int j = 0; j < baseInfo.Count; j++)
            {
                SkillBaseInfo tempInfo = baseInfo[j];
                if (CharacterInMap.GetHeroFight(key, eSide) == null && tempInfo.ID != SceneInit.m_BattleSkillID)
                {
                    continue;
                }
                // The level-1 row gives TriggerTimeID and CastRate; the trigger row gives the
                // parameter, remaining count and probability used below.
                Dictionary<int, SkillInfo> skill = dbMgr.GetInstByID(tempInfo.ID);
                SkillInfo skillInfo = skill[1];
                TriggerInfo triggerInfo = dbMgr.GetTriggerInfoByID(skillInfo.TriggerTimeID, skillInfo.SkillId, eSide == Enum_EntitySide.Mine);
                int param = triggerInfo.iParam;
                // BattleEnd parameters count back from the end: with iTotalSecond 90 and a
                // parameter of 10 the skill matches at second 80.
                if (triggerInfo.eTrigger == SkillEnum.Trigger.BattleEnd)
                {
                    param = iTotalSecond - param;
                }
                // The time match is tested first, then CastSkillF, the remaining count and the
                // trigger roll; && stops at the first failure, so random numbers are only drawn
                // for matching seconds, and a failed CastSkillF costs no count.
                if (CheckTime(iCurSecond, param) && CastSkillF(skillInfo) && triggerInfo.uTriggerCount > 0 && bTriggerRandom(triggerInfo))
                {
                    triggerInfo.uTriggerCount--;
                    AddSkill(tempInfo, key, eSide);
                    isChange = true;
                }
            }
        }
        if (isChange)
        {
            ShowHero();
        }
    }

    /// <summary>
    /// Counts deaths from the point of view of eSide and fires MyHeroDie or EnemyHeroDie skills
    /// when the count equals the parameter exactly. The counters are static and live until StopAll;
    /// they only advance when HandleReduceBlood finds a matching trigger table, since this method
    /// is only called then.
    /// </summary>
    void HandleDieBySide(Enum_EntitySide eDeadSide, Dictionary<int, List<SkillBaseInfo>> dicSkillBaseInfo, Enum_EntitySide eSide)
    {
        bool bTrigger = false;
        int iNum = 0;
        int iNumOther = 0;
        // For the player perspective a player death raises the own count; for the enemy
        // perspective an enemy death raises the own count. Example: with an EnemyHeroDie table on
        // the player side, the third enemy hero death sets iEnemyHeroDieForMine to 3 and matches a
        // parameter of 3; the fourth death no longer matches it.
        if (eSide == Enum_EntitySide.Mine)
        {
            if (eDeadSide == Enum_EntitySide.Mine)
            {
                iMyHeroDieForMine++;
            }
            else
            {
                iEnemyHeroDieForMine++;
            }
            iNum = iMyHeroDieForMine;
            iNumOther = iEnemyHeroDieForMine;
        }
        else
        {
            if (eDeadSide == Enum_EntitySide.Enemy)
            {
                iMyHeroDieForEnemy++;
            }
            else
            {
                iEnemyHeroDieForEnemy++;
            }
            iNum = iMyHeroDieForEnemy;
            iNumOther = iEnemyHeroDieForEnemy;
        }

        // The counters were raised once before this scan, so every skill in the table tests the
        // same counts.
        foreach (int key in dicSkillBaseInfo.Keys)
        {
            List<SkillBaseInfo> baseInfo = dicSkillBaseInfo[key];
            for (int j = 0; j < baseInfo.Count; j++)
            {
                if (CharacterInMap.GetHeroFight(key, eSide) == null)
                {
                    continue;
                }
                Dictionary<int, SkillInfo> skill = dbMgr.GetInstByID(baseInfo[j].ID);
                SkillInfo skillInfo = skill[1];
                TriggerInfo triggerInfo = dbMgr.GetTriggerInfoByID(skillInfo.TriggerTimeID, skillInfo.SkillId, eSide == Enum_EntitySide.Mine);
                // A skill with parameter 0 can never match, since the counts are at least 1 by the
                // time this runs.
                if ((triggerInfo.eTrigger == SkillEnum.Trigger.MyHeroDie && iNum == triggerInfo.iParam)
                    || (triggerInfo.eTrigger == SkillEnum.Trigger.EnemyHeroDie && iNumOther == triggerInfo.iParam))
                {
                    // Death triggers use both chance gates and the remaining count.
                    if (CastSkillF(skillInfo) && triggerInfo.uTriggerCount > 0 && bTriggerRandom(triggerInfo))
                    {
                        triggerInfo.uTriggerCount--;
                        AddSkill(baseInfo[j], key, eSide);
                        bTrigger = true;
                    }
                }
            }
        }
        if (bTrigger)
        {
            ShowHero();
        }
    }

    /// <summary>
    /// Common HP-threshold check for the hero, card, all-card and army-type variants. fBloodPercent
    /// is a 0..1 fraction compared against a parameter in percent: 0.35 becomes 35, which passes a
    /// parameter of 50 but not one of 30. Each hero records the thresholds it has reached, per side
    /// and aim mode, so a threshold is processed once per battle even if the rolls then fail.
    /// </summary>
    void HandleBoold(int iCharID, Enum_EntitySide eHurtSide, float fBloodPercent, Dictionary<int, List<SkillBaseInfo>> dicSkillBaseInfo, Enum_EntitySide eSide, bool bAim = false)
    {
        bool isChange = false;
        foreach (int key in dicSkillBaseInfo.Keys)
        {
            List<SkillBaseInfo> baseInfo = dicSkillBaseInfo[key];
            for (int j = 0; j < baseInfo.Count; j++)
            {
                SkillBaseInfo tempInfo = baseInfo[j];
                // Non-aim tables react only to damage on their own side, aim tables only to damage
                // on the opposite side; the hero owning the skill must also be on the field.
                if ((!bAim && eHurtSide != eSide) || (bAim && eHurtSide == eSide) || CharacterInMap.GetHeroFight(key, eSide) == null)
                {
                    continue;
                }
                Dictionary<int, SkillInfo> skill = dbMgr.GetInstByID(tempInfo.ID);
                SkillInfo skillInfo = skill[1];
                TriggerInfo triggerInfo = dbMgr.GetTriggerInfoByID(skillInfo.TriggerTimeID, skillInfo.SkillId, eSide == Enum_EntitySide.Mine);
                // Still above the threshold: skip without recording, so the check repeats on later
                // hits.
                if (fBloodPercent * 100f > triggerInfo.iParam)
                {
                    continue;
                }
                // The record table depends only on side and aim mode, so the hero, card, all-card
                // and army-type variants share it; a threshold of 50 reached through one variant
                // blocks the same hero's 50 in another.
                var dicBloodTemp = eSide == Enum_EntitySide.Mine ? (bAim ? dicMineBloodForAim : dicMineBlood) : (bAim ? dicEnemyBloodForAim : dicEnemyBlood);
                //判断该武将是否已经触发过，如果已经触发，则判断技能的血量是否为和已经触发的技能的血量相同，是则触发否则添加到已触发列表中
                if (dicBloodTemp.ContainsKey(key))
                {
                    List<float> list = dicBloodTemp[key];
                    bool contain = false;
                    for (int k = 0; k < list.Count; k++)
                    {
                        // The threshold is stored as float and compared with the integer
                        // parameter, so exact equality holds for whole numbers.
                        if (list[k] == triggerInfo.iParam)
                        {
                            contain = true;
                            break;
                        }
                    }
                    if (contain)
                    {
                        continue;
                    }
                }
                else
                {
                    dicBloodTemp.Add(key, new List<float>());
                }
                // The threshold is recorded before the rolls, so a failed roll is not retried when
                // HP drops further.
                dicBloodTemp[key].Add(triggerInfo.iParam);
                if (CastSkillF(skillInfo) && triggerInfo.uTriggerCount > 0 && bTriggerRandom(triggerInfo))
                {
                    triggerInfo.uTriggerCount--;
                    AddSkill(tempInfo, key, eSide);
                    isChange = true;
                }
            }
        }
        if (isChange)
        {
            ShowHero();
        }
    }

    /// <summary>
    /// 我放上阵的卡牌
    /// </summary>
    public void HandleCardAttend(int charID, Enum_EntitySide eFromSide)
    {
        // A player card entering runs the player's CardHeroAttend table and the enemy's
        // AimCardHeroAttend table; an enemy card runs the mirror pair.
        if (eFromSide == Enum_EntitySide.Mine)
        {
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.CardHeroAttend))
            {
                HandleCardAttendBySide(charID, dicMineTrigger[SkillEnum.Trigger.CardHeroAttend], Enum_EntitySide.Mine);
            }
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.AimCardHeroAttend))
            {
                HandleCardAttendBySide(charID, dicEnemyTrigger[SkillEnum.Trigger.AimCardHeroAttend], Enum_EntitySide.Enemy);
            }
        }
        else
        {
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.CardHeroAttend))
            {
                HandleCardAttendBySide(charID, dicEnemyTrigger[SkillEnum.Trigger.CardHeroAttend], Enum_EntitySide.Enemy);
            }
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.AimCardHeroAttend))
            {
                HandleCardAttendBySide(charID, dicMineTrigger[SkillEnum.Trigger.AimCardHeroAttend], Enum_EntitySide.Mine);
            }
        }
    }

    /// <summary>
    /// 武将攻击一次
    /// </summary>
    public void HeroAttackTrigger(FightBase attacker)
    {
        // Only fighters flagged m_bCenter report attacks; others return with nothing fired.
        if (attacker.m_bCenter == false)
        {
            return;
        }
        if (attacker.m_CharData.m_enumSide == Enum_EntitySide.Mine)
        {
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.Attack))
            {
                HandleHeroAttack(attacker.m_CharData.m_iCharID, dicMineTrigger[SkillEnum.Trigger.Attack], Enum_EntitySide.Mine);
            }
        }
        else
        {
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.Attack))
            {
                HandleHeroAttack(attacker.m_CharData.m_iCharID, dicEnemyTrigger[SkillEnum.Trigger.Attack], Enum_EntitySide.Enemy);
            }
        }
    }

    /// <summary>
    /// Scans the whole Attack table but fires only the skills owned by the attacker (key ==
    /// charID). There is no CastSkillF gate here; each matching skill needs a remaining count and a
    /// passing bTriggerRandom.
    /// </summary>
    void HandleHeroAttack(int charID, Dictionary<int, List<SkillBaseInfo>> dicSkillBaseInfo, Enum_EntitySide eSide)
    {
        bool bTrigger = false;
        foreach (int key in dicSkillBaseInfo.Keys)
        {
            List<SkillBaseInfo> baseInfo = dicSkillBaseInfo[key];
            for (int j = 0; j < baseInfo.Count; j++)
            {
                if (CharacterInMap.GetHeroFight(key, eSide) == null)
                {
                    continue;
                }
                Dictionary<int, SkillInfo> skill = dbMgr.GetInstByID(baseInfo[j].ID);
                SkillInfo skillInfo = skill[1];
                TriggerInfo triggerInfo = dbMgr.GetTriggerInfoByID(skillInfo.TriggerTimeID, skillInfo.SkillId, eSide == Enum_EntitySide.Mine);
                if (key == charID && triggerInfo.uTriggerCount > 0 && bTriggerRandom(triggerInfo))
                {
                    triggerInfo.uTriggerCount--;
                    AddSkill(baseInfo[j], key, eSide);
                    bTrigger = true;
                }
            }
        }
        if (bTrigger)
        {
            ShowHero();
        }
    }

    /// <summary>
    /// 武将被攻击一次
    /// </summary>
    public void HeroBeHitTrigger(FightBase attacker, FightBase sufferer)
    {
        // The sufferer, not the attacker, must be m_bCenter, and the sufferer's own side's BeHit
        // table is used; attacker is not read.
        if (sufferer.m_bCenter == false)
        {
            return;
        }
        if (sufferer.m_CharData.m_enumSide == Enum_EntitySide.Mine)
        {
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.BeHit))
            {
                HandleHeroBeHit(sufferer.m_CharData.m_iCharID, dicMineTrigger[SkillEnum.Trigger.BeHit], Enum_EntitySide.Mine);
            }
        }
        else
        {
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.BeHit))
            {
                HandleHeroBeHit(sufferer.m_CharData.m_iCharID, dicEnemyTrigger[SkillEnum.Trigger.BeHit], Enum_EntitySide.Enemy);
            }
        }
    }

    /// <summary>
    /// Same selection as HandleHeroAttack: only the hit hero's own BeHit skills can fire, without a
    /// CastSkillF gate.
    /// </summary>
    void HandleHeroBeHit(int charID, Dictionary<int, List<SkillBaseInfo>> dicSkillBaseInfo, Enum_EntitySide eSide)
    {
        bool bTrigger = false;
        foreach (int key in dicSkillBaseInfo.Keys)
        {
            List<SkillBaseInfo> baseInfo = dicSkillBaseInfo[key];
            for (int j = 0; j < baseInfo.Count; j++)
            {
                if (CharacterInMap.GetHeroFight(key, eSide) == null)
                {
                    continue;
                }
                Dictionary<int, SkillInfo> skill = dbMgr.GetInstByID(baseInfo[j].ID);
                SkillInfo skillInfo = skill[1];
                TriggerInfo triggerInfo = dbMgr.GetTriggerInfoByID(skillInfo.TriggerTimeID, skillInfo.SkillId, eSide == Enum_EntitySide.Mine);
                if (key == charID && triggerInfo.uTriggerCount > 0 && bTriggerRandom(triggerInfo))
                {
                    triggerInfo.uTriggerCount--;
                    AddSkill(baseInfo[j], key, eSide);
                    bTrigger = true;
                }
            }
        }
        if (bTrigger)
        {
            ShowHero();
        }
    }


    /// <summary>
    /// 武将杀死一个目标
    /// </summary>
    public void HeroKillTargetTrigger(FightBase attacker, FightBase sufferer)
    {
        // Kill triggers come from the attacker's side and flags; sufferer is not read.
        if (attacker.m_bCenter == false)
        {
            return;
        }
        if (attacker.m_CharData.m_enumSide == Enum_EntitySide.Mine)
        {
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.KillTarget))
            {
                HandleHeroKillTarget(attacker.m_CharData.m_iCharID, dicMineTrigger[SkillEnum.Trigger.KillTarget], Enum_EntitySide.Mine);
            }
        }
        else
        {
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.KillTarget))
            {
                HandleHeroKillTarget(attacker.m_CharData.m_iCharID, dicEnemyTrigger[SkillEnum.Trigger.KillTarget], Enum_EntitySide.Enemy);
            }
        }
    }

    /// <summary>
    /// Only the killer's own KillTarget skills fire, each at most as many times as its remaining
    /// count allows.
    /// </summary>
    void HandleHeroKillTarget(int charID, Dictionary<int, List<SkillBaseInfo>> dicSkillBaseInfo, Enum_EntitySide eSide)
    {
        bool bTrigger = false;
        foreach (int key in dicSkillBaseInfo.Keys)
        {
            List<SkillBaseInfo> baseInfo = dicSkillBaseInfo[key];
            for (int j = 0; j < baseInfo.Count; j++)
            {
                if (CharacterInMap.GetHeroFight(key, eSide) == null)
                {
                    continue;
                }
                Dictionary<int, SkillInfo> skill = dbMgr.GetInstByID(baseInfo[j].ID);
                SkillInfo skillInfo = skill[1];
                TriggerInfo triggerInfo = dbMgr.GetTriggerInfoByID(skillInfo.TriggerTimeID, skillInfo.SkillId, eSide == Enum_EntitySide.Mine);
                if (key == charID && triggerInfo.uTriggerCount > 0 && bTriggerRandom(triggerInfo))
                {
                    triggerInfo.uTriggerCount--;
                    AddSkill(baseInfo[j], key, eSide);
                    bTrigger = true;
                }
            }
        }
        if (bTrigger)
        {
            ShowHero();
        }
    }

    /// <summary>
    /// 好友阵亡
    /// </summary>
    public void HeroFriendDieTrigger(FightBase attacker, FightBase sufferer)
    {
        // The dead m_bCenter fighter picks the side whose FriendDie table runs.
        if (sufferer.m_bCenter == false)
        {
            return;
        }
        if (sufferer.m_CharData.m_enumSide == Enum_EntitySide.Mine)
        {
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.FriendDie))
            {
                HandleHeroFriendDie(sufferer.m_CharData.m_iCharID, dicMineTrigger[SkillEnum.Trigger.FriendDie], Enum_EntitySide.Mine);
            }
        }
        else
        {
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.FriendDie))
            {
                HandleHeroFriendDie(sufferer.m_CharData.m_iCharID, dicEnemyTrigger[SkillEnum.Trigger.FriendDie], Enum_EntitySide.Enemy);
            }
        }
    }

    /// <summary>
    /// charID is not compared: every hero of that side with FriendDie skills who is still found on
    /// the field rolls for them, including the dead hero itself if the field lookup still returns
    /// it.
    /// </summary>
    void HandleHeroFriendDie(int charID, Dictionary<int, List<SkillBaseInfo>> dicSkillBaseInfo, Enum_EntitySide eSide)
    {
        bool bTrigger = false;
        foreach (int key in dicSkillBaseInfo.Keys)
        {
            List<SkillBaseInfo> baseInfo = dicSkillBaseInfo[key];
            for (int j = 0; j < baseInfo.Count; j++)
            {
                if (CharacterInMap.GetHeroFight(key, eSide) == null)
                {
                    continue;
                }
                Dictionary<int, SkillInfo> skill = dbMgr.GetInstByID(baseInfo[j].ID);
                SkillInfo skillInfo = skill[1];
                TriggerInfo triggerInfo = dbMgr.GetTriggerInfoByID(skillInfo.TriggerTimeID, skillInfo.SkillId, eSide == Enum_EntitySide.Mine);
                if (triggerInfo.uTriggerCount > 0 && bTriggerRandom(triggerInfo))
                {
                    triggerInfo.uTriggerCount--;
                    AddSkill(baseInfo[j], key, eSide);
                    bTrigger = true;
                }
            }
        }
        if (bTrigger)
        {
            ShowHero();
        }
    }

    /// <summary>
    /// 卡牌即将死亡
    /// </summary>
    public void HandleCardPreDie(int charID, Enum_EntitySide eFromSide)
    {
        // Only the dying card's own side runs its CardSelfPreDie table; the opposite side has no
        // reaction here.
        if (eFromSide == Enum_EntitySide.Mine)
        {
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.CardSelfPreDie))
            {
                HandleCardPredieBySide(charID, dicMineTrigger[SkillEnum.Trigger.CardSelfPreDie], Enum_EntitySide.Mine);
            }
        }
        else
        {
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.CardSelfPreDie))
            {
                HandleCardPredieBySide(charID, dicEnemyTrigger[SkillEnum.Trigger.CardSelfPreDie], Enum_EntitySide.Enemy);
            }
        }
    }

    /// <summary>
    /// 遭遇战计时
    /// </summary>
    public void HandleSceneTime(int iSceneTime, int iCurSceneTime)
    {
        // iParam is the elapsed time before any adjustment and is what TriggerAddPower receives.
        // Example: a 90-second scene with 85 seconds left gives iParam 5.
        int iParam = (iSceneTime - iCurSceneTime);
        if (SceneBase.ms_uEnemyHeroIndex == 1)//pv1回合触发技能用："敌人生死门后N秒"估计会用到
        {
            // With enemy lineup index 1, iCurSecond below works out to m_uPreBattleEndTime minus
            // the remaining time instead of the scene length minus it.
            iCurSceneTime = iSceneTime - SceneInit.GetInst()._sceneBase.m_uPreBattleEndTime + iCurSceneTime;
        }
        iTotalSecond = iSceneTime;
        iCurSecond = iSceneTime - iCurSceneTime;

        // The first tick after HandleEnemyHeroBorn sees encounter second 1; CheckDelaySec may set
        // the timer back to -1 once the largest delay is reached.
        if (iBornDelaySec >= 0) //遭遇战开始，计时
        {
            iBornDelaySec++;
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.EnemyHeroBornDelay))
            {
                // The player table is checked before the enemy table; CheckDelaySec relies on this
                // order when deciding which call resets the timer.
                CheckDelaySec(dicMineTrigger[SkillEnum.Trigger.EnemyHeroBornDelay], Enum_EntitySide.Mine);
            }
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.EnemyHeroBornDelay))
            {
                CheckDelaySec(dicEnemyTrigger[SkillEnum.Trigger.EnemyHeroBornDelay], Enum_EntitySide.Enemy);
            }
        }

        // Time triggers run after the delay timer, player side first, and each sees the same
        // iCurSecond and iTotalSecond set above.
        if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.BattleStart) == true)
        {
            HandleTime(dicMineTrigger[SkillEnum.Trigger.BattleStart], Enum_EntitySide.Mine);
        }
        if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.BattleEnd) == true)
        {
            HandleTime(dicMineTrigger[SkillEnum.Trigger.BattleEnd], Enum_EntitySide.Mine);
        }
        if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.BattleStart) == true)
        {
            HandleTime(dicEnemyTrigger[SkillEnum.Trigger.BattleStart], Enum_EntitySide.Enemy);
        }
        if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.BattleEnd) == true)
        {
            HandleTime(dicEnemyTrigger[SkillEnum.Trigger.BattleEnd], Enum_EntitySide.Enemy);
        }
        // Power gains use the unadjusted elapsed seconds and the pass id as the table key.
        TriggerAddPower(SceneInit.m_PassId.ToString(), iParam);
    }

    /// <summary>
    /// Grants power to listed heroes at this second, in battle types 0 and 1 only. Two lookups
    /// keyed by side label and then hero id give the power amount and a talk id; a null power table
    /// means nothing is scheduled for this second. The talk table is indexed with the same keys, so
    /// it needs an entry for every hero in the power table.
    /// </summary>
    private void TriggerAddPower(string CityID, int iCurSecond)
    {
        if (SceneInit.m_iBattleType != 0 && SceneInit.m_iBattleType != 1)
        {
            return;
        }

        //获取战斗事件触发的武将逻辑和所需要的参数
        Dictionary<string, Dictionary<int, float>> dicCityHeroPowerData = CSCityHeroPower.CityHeroPowerData(CityID, iCurSecond);
        Dictionary<string, Dictionary<int, int>> dicCityHeroPowerTaldIdData = CSCityHeroPower.CityHeroPowerTaldIdData(CityID, iCurSecond);
        if (dicCityHeroPowerData == null)
        {
            return;
        }

        //循环触发我方敌方
        foreach (var dicTemp in dicCityHeroPowerData)
        {
            // Side labels are compared as exact strings; entries under any other label are
            // ignored.
            if (dicTemp.Key == "我方")
            {
                List<int> lisHeroID = CSArmyMgr.ms_lstAllMineHeroID;
                //循环触发的武将ID，武将增加的魂力
                foreach (var dicArray in dicTemp.Value)
                {
                    // Heroes not in the side's full hero list are skipped.
                    if (lisHeroID.Contains(dicArray.Key))
                    {
                        List<FightBase> fightHeros = CharacterInMap.GetHeroFight(dicArray.Key, Enum_EntitySide.Mine);
                        // A listed hero with no fighters returns from the method, so entries after
                        // it in this pass, including the enemy side's, are not processed.
                        if (fightHeros == null)
                        {
                            return;
                        }
                        float value = 0;
                        // An amount of -1 means fill up: the gap is taken from the first fighter
                        // and added to every fighter of that hero. Example: max 100 and current 30
                        // give 70 to each fighter.
                        if (dicArray.Value == -1 && fightHeros.Count >= 1)
                        {
                            value = fightHeros[0].m_HeroFightData.m_fMaxPower - fightHeros[0].m_HeroFightData.m_fCurPower;
                        }
                        for (int i = 0; i < fightHeros.Count; i++)
                        {
                            if (dicArray.Value == -1)
                            {
                                AddPowerManger.HeroAddPowerBase(fightHeros[i], value);
                            }
                            else
                            {
                                AddPowerManger.HeroAddPowerBase(fightHeros[i], dicArray.Value);
                            }
                        }
                        //说话内容
                        int talkId = dicCityHeroPowerTaldIdData[dicTemp.Key][dicArray.Key];
                        // Talk id -1 means no speech bubble; otherwise open message boxes are
                        // closed and the bubble follows the hero's army fighter when one is found.
                        if (talkId != -1)
                        {
                            MsgBoxPanel.ClosePanelWnd();
                            FightBase fightbase = Assets.Code.Skill.Data.CSSkillData.GetFromArmy(dicArray.Key,Enum_EntitySide.Mine);
                            if(fightbase != null)
                                SCR_GuideTextBubbles.ShowTextBubbles(talkId,fightbase.SetUIFollowTarget().transform,Enum_EntitySide.Mine);

                        }
                    }
                }
            }
            else if (dicTemp.Key == "敌方")
            {
                // The enemy branch repeats the player branch with the enemy hero list and side.
                List<int> lisHeroID = CSArmyMgr.ms_lstAllEnemyHeroID;
                foreach (var dicArray in dicTemp.Value)
                {
                    if (lisHeroID.Contains(dicArray.Key))
                    {
                        List<FightBase> fightHeros = CharacterInMap.GetHeroFight(dicArray.Key, Enum_EntitySide.Enemy);
                        if (fightHeros == null)
                        {
                            return;
                        }
                        float value = 0;
                        if (dicArray.Value == -1 && fightHeros.Count >= 1)
                        {
                            value = fightHeros[0].m_HeroFightData.m_fMaxPower - fightHeros[0].m_HeroFightData.m_fCurPower;
                        }
                        for (int i = 0; i < fightHeros.Count; i++)
                        {
                            if (dicArray.Value == -1)
                            {
                                AddPowerManger.HeroAddPowerBase(fightHeros[i], value);
                            }
                            else
                            {
                                AddPowerManger.HeroAddPowerBase(fightHeros[i], dicArray.Value);
                            }
                        }
                        //说话内容
                        int talkId = dicCityHeroPowerTaldIdData[dicTemp.Key][dicArray.Key];
                        if (talkId != -1)
                        {
                            MsgBoxPanel.ClosePanelWnd();
                            FightBase fightbase = Assets.Code.Skill.Data.CSSkillData.GetFromArmy(dicArray.Key, Enum_EntitySide.Enemy);
                            if (fightbase != null)
                                SCR_GuideTextBubbles.ShowTextBubbles(talkId, fightbase.SetUIFollowTarget().transform, Enum_EntitySide.Enemy);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A skill fires when its trigger parameter equals the entering card's id, whichever hero owns
    /// it, as long as that owner is on the field.
    /// </summary>
    void HandleCardAttendBySide(int charID, Dictionary<int, List<SkillBaseInfo>> dicSkillBaseInfo, Enum_EntitySide eSide)
    {
        bool bTrigger = false;
        foreach (int key in dicSkillBaseInfo.Keys)
        {
            List<SkillBaseInfo> baseInfo = dicSkillBaseInfo[key];
            for (int j = 0; j < baseInfo.Count; j++)
            {
                if (CharacterInMap.GetHeroFight(key, eSide) == null)
                {
                    continue;
                }
                Dictionary<int, SkillInfo> skill = dbMgr.GetInstByID(baseInfo[j].ID);
                SkillInfo skillInfo = skill[1];
                TriggerInfo triggerInfo = dbMgr.GetTriggerInfoByID(skillInfo.TriggerTimeID, skillInfo.SkillId, eSide == Enum_EntitySide.Mine);
                if ((triggerInfo.eTrigger == SkillEnum.Trigger.CardHeroAttend && triggerInfo.iParam == charID)
                    || (triggerInfo.eTrigger == SkillEnum.Trigger.AimCardHeroAttend && triggerInfo.iParam == charID))
                {
                    if (triggerInfo.uTriggerCount > 0 && bTriggerRandom(triggerInfo))
                    {
                        triggerInfo.uTriggerCount--;
                        AddSkill(baseInfo[j], key, eSide);
                        bTrigger = true;
                    }
                }
            }
        }
        if (bTrigger)
        {
            ShowHero();
        }
    }

    /// <summary>
    /// Only the dying card's own CardSelfPreDie skills match (key == charID), without a CastSkillF
    /// gate.
    /// </summary>
    void HandleCardPredieBySide(int charID, Dictionary<int, List<SkillBaseInfo>> dicSkillBaseInfo, Enum_EntitySide eSide)
    {
        bool bTrigger = false;
        foreach (int key in dicSkillBaseInfo.Keys)
        {
            List<SkillBaseInfo> baseInfo = dicSkillBaseInfo[key];
            for (int j = 0; j < baseInfo.Count; j++)
            {
                if (CharacterInMap.GetHeroFight(key, eSide) == null)
                {
                    continue;
                }
                Dictionary<int, SkillInfo> skill = dbMgr.GetInstByID(baseInfo[j].ID);
                SkillInfo skillInfo = skill[1];
                TriggerInfo triggerInfo = dbMgr.GetTriggerInfoByID(skillInfo.TriggerTimeID, skillInfo.SkillId, eSide == Enum_EntitySide.Mine);
                if (triggerInfo.eTrigger == SkillEnum.Trigger.CardSelfPreDie && key == charID)
                {
                    if (triggerInfo.uTriggerCount > 0 && bTriggerRandom(triggerInfo))
                    {
                        triggerInfo.uTriggerCount--;
                        AddSkill(baseInfo[j], key, eSide);
                        bTrigger = true;
                    }
                }
            }
        }
        if (bTrigger)
        {
            ShowHero();
        }
    }


    /// <summary>
    /// Entry point for every HP change. Non-hero entities return at once. At 0 HP or below the
    /// death counters run; above 0 the hero HP-percent tables run with fCurHP / fMaxHP. The card,
    /// all-card and army-type percentage tables run afterwards in both cases, reading their
    /// percentages from CSArmyMgr rather than from these arguments.
    /// </summary>
    public void HandleReduceBlood(int charID, float fCurHP, float fMaxHP, Enum_EntitySide eDeadSide, Enum_EntityType eType)
    {
        if (eType != Enum_EntityType.Hero)
            return;
        if (fCurHP <= 0)
        {
            if (eDeadSide == Enum_EntitySide.Mine)
            {
                if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.MyHeroDie))
                {
                    HandleDieBySide(eDeadSide, dicMineTrigger[SkillEnum.Trigger.MyHeroDie], Enum_EntitySide.Mine);
                }
                if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.EnemyHeroDie))
                {
                    HandleDieBySide(eDeadSide, dicEnemyTrigger[SkillEnum.Trigger.EnemyHeroDie], Enum_EntitySide.Enemy);
                }
            }
            else
            {
                if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.MyHeroDie))
                {
                    HandleDieBySide(eDeadSide, dicEnemyTrigger[SkillEnum.Trigger.MyHeroDie], Enum_EntitySide.Enemy);
                }
                if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.EnemyHeroDie))
                {
                    HandleDieBySide(eDeadSide, dicMineTrigger[SkillEnum.Trigger.EnemyHeroDie], Enum_EntitySide.Mine);
                }
            }
        }
        else //根据血量触发技能
        {
            if (eDeadSide == Enum_EntitySide.Mine)//我方血量变化
            {
                if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.HPPercent))
                {
                    // The own side's HPPercent and the opposing side's AimHPPercent both look at
                    // the damaged hero's fraction; callers pass fMaxHP greater than 0.
                    HandleBoold(charID, eDeadSide, fCurHP / fMaxHP, dicMineTrigger[SkillEnum.Trigger.HPPercent], Enum_EntitySide.Mine);
                }
                if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.AimHPPercent))
                {
                    HandleBoold(charID, eDeadSide, fCurHP / fMaxHP, dicEnemyTrigger[SkillEnum.Trigger.AimHPPercent], Enum_EntitySide.Enemy, true);
                }
            }
            else
            {
                if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.HPPercent))
                {
                    HandleBoold(charID, eDeadSide, fCurHP / fMaxHP, dicEnemyTrigger[SkillEnum.Trigger.HPPercent], Enum_EntitySide.Enemy);
                }
                if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.AimHPPercent))
                {
                    HandleBoold(charID, eDeadSide, fCurHP / fMaxHP, dicMineTrigger[SkillEnum.Trigger.AimHPPercent], Enum_EntitySide.Mine, true);
                }
            }
        }

        // Card-level percentage: the damaged card's HP fraction from CSArmyMgr, for the own side
        // and the opposing aim table.
        if (eDeadSide == Enum_EntitySide.Mine)//我方血量变化
        {
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.CardHPPercent))
            {
                CardHandleBoold(charID, eDeadSide, dicMineTrigger[SkillEnum.Trigger.CardHPPercent], Enum_EntitySide.Mine);
            }
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.AimCardHPPercent))
            {
                CardHandleBoold(charID, eDeadSide, dicEnemyTrigger[SkillEnum.Trigger.AimCardHPPercent], Enum_EntitySide.Enemy, true);
            }
        }
        else
        {
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.CardHPPercent))
            {
                CardHandleBoold(charID, eDeadSide, dicEnemyTrigger[SkillEnum.Trigger.CardHPPercent], Enum_EntitySide.Enemy);
            }
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.AimCardHPPercent))
            {
                CardHandleBoold(charID, eDeadSide, dicMineTrigger[SkillEnum.Trigger.AimCardHPPercent], Enum_EntitySide.Mine, true);
            }
        }

        // Whole-side percentage from CSArmyMgr.GetAllCardHpPercent, independent of which card was
        // hit.
        if (eDeadSide == Enum_EntitySide.Mine)//我方血量变化
        {
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.AllCardHPPercent))
            {
                AllCardHandleBoold(charID, eDeadSide, dicMineTrigger[SkillEnum.Trigger.AllCardHPPercent], Enum_EntitySide.Mine);
            }
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.AllAimCardHPPercent))
            {
                AllCardHandleBoold(charID, eDeadSide, dicEnemyTrigger[SkillEnum.Trigger.AllAimCardHPPercent], Enum_EntitySide.Enemy, true);
            }
        }
        else
        {
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.AllCardHPPercent))
            {
                AllCardHandleBoold(charID, eDeadSide, dicEnemyTrigger[SkillEnum.Trigger.AllCardHPPercent], Enum_EntitySide.Enemy);
            }
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.AllAimCardHPPercent))
            {
                AllCardHandleBoold(charID, eDeadSide, dicMineTrigger[SkillEnum.Trigger.AllAimCardHPPercent], Enum_EntitySide.Mine, true);
            }
        }

        // Army-type percentage for tank cards; the two blocks after it repeat the pattern for
        // antitank and assault.
        if (eDeadSide == Enum_EntitySide.Mine)//我方血量变化
        {
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.TankCardHPPercent))
            {
                ArmyTypeCardHandleBoold(charID, eDeadSide, Enum_ArmyType.Tank, dicMineTrigger[SkillEnum.Trigger.TankCardHPPercent], Enum_EntitySide.Mine);
            }
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.AimTankCardHPPercent))
            {
                ArmyTypeCardHandleBoold(charID, eDeadSide, Enum_ArmyType.Tank, dicEnemyTrigger[SkillEnum.Trigger.AimTankCardHPPercent], Enum_EntitySide.Enemy, true);
            }
        }
        else
        {
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.TankCardHPPercent))
            {
                ArmyTypeCardHandleBoold(charID, eDeadSide, Enum_ArmyType.Tank, dicEnemyTrigger[SkillEnum.Trigger.TankCardHPPercent], Enum_EntitySide.Enemy);
            }
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.AimTankCardHPPercent))
            {
                ArmyTypeCardHandleBoold(charID, eDeadSide, Enum_ArmyType.Tank, dicMineTrigger[SkillEnum.Trigger.AimTankCardHPPercent], Enum_EntitySide.Mine, true);
            }
        }

        if (eDeadSide == Enum_EntitySide.Mine)//我方血量变化
        {
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.AntitankCardHPPercent))
            {
                ArmyTypeCardHandleBoold(charID, eDeadSide, Enum_ArmyType.Antitank, dicMineTrigger[SkillEnum.Trigger.AntitankCardHPPercent], Enum_EntitySide.Mine);
            }
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.AimAntitankCardHPPercent))
            {
                ArmyTypeCardHandleBoold(charID, eDeadSide, Enum_ArmyType.Antitank, dicEnemyTrigger[SkillEnum.Trigger.AimAntitankCardHPPercent], Enum_EntitySide.Enemy, true);
            }
        }
        else
        {
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.AntitankCardHPPercent))
            {
                ArmyTypeCardHandleBoold(charID, eDeadSide, Enum_ArmyType.Antitank, dicEnemyTrigger[SkillEnum.Trigger.AntitankCardHPPercent], Enum_EntitySide.Enemy);
            }
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.AimAntitankCardHPPercent))
            {
                ArmyTypeCardHandleBoold(charID, eDeadSide, Enum_ArmyType.Antitank, dicMineTrigger[SkillEnum.Trigger.AimAntitankCardHPPercent], Enum_EntitySide.Mine, true);
            }
        }

        if (eDeadSide == Enum_EntitySide.Mine)//我方血量变化
        {
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.AssaultCardHPPercent))
            {
                ArmyTypeCardHandleBoold(charID, eDeadSide, Enum_ArmyType.Assault, dicMineTrigger[SkillEnum.Trigger.AssaultCardHPPercent], Enum_EntitySide.Mine);
            }
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.AimAssaultCardHPPercent))
            {
                ArmyTypeCardHandleBoold(charID, eDeadSide, Enum_ArmyType.Assault, dicEnemyTrigger[SkillEnum.Trigger.AimAssaultCardHPPercent], Enum_EntitySide.Enemy, true);
            }
        }
        else
        {
            if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.AssaultCardHPPercent))
            {
                ArmyTypeCardHandleBoold(charID, eDeadSide, Enum_ArmyType.Assault, dicEnemyTrigger[SkillEnum.Trigger.AssaultCardHPPercent], Enum_EntitySide.Enemy);
            }
            if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.AimAssaultCardHPPercent))
            {
                ArmyTypeCardHandleBoold(charID, eDeadSide, Enum_ArmyType.Assault, dicMineTrigger[SkillEnum.Trigger.AimAssaultCardHPPercent], Enum_EntitySide.Mine, true);
            }
        }
    }
    /// <summary>
    /// Each of these adapters computes a different HP fraction and passes it to HandleBoold, which
    /// shares one threshold record per hero across all of them.
    /// </summary>
    void CardHandleBoold(int iCharID, Enum_EntitySide eHurtSide, Dictionary<int, List<SkillBaseInfo>> dicSkillBaseInfo, Enum_EntitySide eSide, bool bAim = false)
    {
        float fBloodPercent = CSArmyMgr.GetCardHpPercentByID(iCharID, eHurtSide);
        HandleBoold(iCharID, eHurtSide, fBloodPercent, dicSkillBaseInfo, eSide, bAim);
    }

    /// <summary>
    /// The fraction covers the whole damaged side, so one hit can cross the threshold for every
    /// listed hero at once.
    /// </summary>
    void AllCardHandleBoold(int iCharID, Enum_EntitySide eHurtSide, Dictionary<int, List<SkillBaseInfo>> dicSkillBaseInfo, Enum_EntitySide eSide, bool bAim = false)
    {
        float fBloodPercent = CSArmyMgr.GetAllCardHpPercent(eHurtSide);
        HandleBoold(iCharID, eHurtSide, fBloodPercent, dicSkillBaseInfo, eSide, bAim);
    }

    /// <summary>
    /// The fraction covers all cards of eArmyType on the damaged side.
    /// </summary>
    void ArmyTypeCardHandleBoold(int iCharID, Enum_EntitySide eHurtSide,Enum_ArmyType eArmyType, Dictionary<int, List<SkillBaseInfo>> dicSkillBaseInfo, Enum_EntitySide eSide, bool bAim = false)
    {
        float fBloodPercent = CSArmyMgr.GetCardHpPercentByArmyType(eArmyType,eHurtSide);
        HandleBoold(iCharID, eHurtSide, fBloodPercent, dicSkillBaseInfo, eSide, bAim);
    }

    /// <summary>
    /// Fires EnemyHeroBorn skills whose owner is on the field after CastSkillF, the remaining count
    /// and the trigger roll pass. The table passed in is already of that kind, so the eTrigger test
    /// only rules out a mismatched trigger row.
    /// </summary>
    void EnemyHeroBorn(Dictionary<int, List<SkillBaseInfo>> dicSkillBaseInfo, Enum_EntitySide eSide)
    {
        bool bTrigger = false;
        foreach (int key in dicSkillBaseInfo.Keys)
        {
            List<SkillBaseInfo> baseInfo = dicSkillBaseInfo[key];
            for (int j = 0; j < baseInfo.Count; j++)
            {
                SkillBaseInfo tempInfo = baseInfo[j];
                if (CharacterInMap.GetHeroFight(key, eSide) == null)
                {
                    continue;
                }
                Dictionary<int, SkillInfo> skill = dbMgr.GetInstByID(tempInfo.ID);
                SkillInfo skillInfo = skill[1];
                TriggerInfo triggerInfo = dbMgr.GetTriggerInfoByID(skillInfo.TriggerTimeID, skillInfo.SkillId, eSide == Enum_EntitySide.Mine);
                if (triggerInfo.eTrigger == SkillEnum.Trigger.EnemyHeroBorn && CastSkillF(skillInfo) && triggerInfo.uTriggerCount > 0 && bTriggerRandom(triggerInfo))
                {
                    triggerInfo.uTriggerCount--;
                    AddSkill(tempInfo, key, eSide);
                    bTrigger = true;
                }
            }
        }
        if (bTrigger)
        {
            ShowHero();
        }
    }
    /// <summary>
    /// 遭遇战开战
    /// </summary>
    public void HandleEnemyHeroBorn()
    {
        // The delay timer starts only if either side has EnemyHeroBornDelay skills; a repeated
        // call restarts it from 0.
        if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.EnemyHeroBornDelay)
            || dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.EnemyHeroBornDelay))
        {
            iBornDelaySec = 0;
        }
        if (dicMineTrigger.ContainsKey(SkillEnum.Trigger.EnemyHeroBorn))
        {
            EnemyHeroBorn(dicMineTrigger[SkillEnum.Trigger.EnemyHeroBorn], Enum_EntitySide.Mine);
        }
        if (dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.EnemyHeroBorn))
        {
            EnemyHeroBorn(dicEnemyTrigger[SkillEnum.Trigger.EnemyHeroBorn], Enum_EntitySide.Enemy);
        }
    }

    /// <summary>
    /// When a hero uses its active skill, only that hero's DoActivitySkill list is rolled. There is
    /// no field check and no CastSkillF gate; each skill needs a remaining count and a passing
    /// bTriggerRandom. ShowHero runs only when something fired.
    /// </summary>
    public void HandleDoActivitySkill(FightBase hero)
    {
        Dictionary<SkillEnum.Trigger, Dictionary<int, List<SkillBaseInfo>>> dicTemp = dicMineTrigger;
        if (hero.m_CharData.m_enumSide == Enum_EntitySide.Enemy)
            dicTemp = dicEnemyTrigger;
        bool bTrigger = false;
        if (dicTemp.ContainsKey(SkillEnum.Trigger.DoActivitySkill) && dicTemp[SkillEnum.Trigger.DoActivitySkill].ContainsKey(hero.m_CharData.m_iCharID))
        {
            List<SkillBaseInfo> tempList = dicTemp[SkillEnum.Trigger.DoActivitySkill][hero.m_CharData.m_iCharID];
            for (int j = 0; j < tempList.Count; j++)
            {
                SkillBaseInfo tempInfo = tempList[j];
                Dictionary<int, SkillInfo> skill = dbMgr.GetInstByID(tempInfo.ID);
                SkillInfo skillInfo = skill[1];
                // This passes true for the mine side, like every other lookup.
                TriggerInfo triggerInfo = dbMgr.GetTriggerInfoByID(skillInfo.TriggerTimeID, skillInfo.SkillId, hero.m_CharData.m_enumSide == Enum_EntitySide.Mine);
                if (triggerInfo.uTriggerCount > 0 && bTriggerRandom(triggerInfo))
                {
                    triggerInfo.uTriggerCount--;
                    AddSkill(tempList[j], hero.m_CharData.m_iCharID, hero.m_CharData.m_enumSide);
                    bTrigger = true;
                }
            }
            if (bTrigger)
            {
                ShowHero();
            }
        }
    }

    /// <summary>
    /// Runs the player side first; each side fires its HeroAttend skills at most once per battle.
    /// </summary>
    public void TriggerByHeroAttend()
    {
        TriggerByHeroAttend(Enum_EntitySide.Mine);
        TriggerByHeroAttend(Enum_EntitySide.Enemy);
    }

    public void TriggerByHeroAttend(Enum_EntitySide eSide)
    {
        // The flag is set even when no skill passed its rolls, so later calls do not retry that
        // side.
        if (eSide == Enum_EntitySide.Mine && !bMineHeroAttend && dicMineTrigger.ContainsKey(SkillEnum.Trigger.HeroAttend))
        {
            SetTriggerSkill(dicMineTrigger[SkillEnum.Trigger.HeroAttend], Enum_EntitySide.Mine);
            bMineHeroAttend = true;
        }
        else if (eSide == Enum_EntitySide.Enemy && !bEnemyHeroAttend && dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.HeroAttend))
        {
            SetTriggerSkill(dicEnemyTrigger[SkillEnum.Trigger.HeroAttend], Enum_EntitySide.Enemy);
            bEnemyHeroAttend = true;
        }
    }

    /// <summary>
    /// Used for the once-only triggers: HeroAttend, buff and debuff. A null table is accepted and
    /// does nothing. It checks field presence, CastSkillF and bTriggerRandom but neither checks nor
    /// lowers uTriggerCount; the callers' flags keep it to one run per side and kind.
    /// </summary>
    private void SetTriggerSkill(Dictionary<int, List<SkillBaseInfo>> dic, Enum_EntitySide eSide)
    {
        if (dic == null)//防止北侧英雄出错情况
        {
            return;
        }
        bool bTrigger = false;
        foreach (int key in dic.Keys)
        {
            List<SkillBaseInfo> baseInfo = dic[key];
            for (int j = 0; j < baseInfo.Count; j++)
            {
                SkillBaseInfo tempInfo = baseInfo[j];
                if (CharacterInMap.GetHeroFight(key, eSide) == null)
                {
                    continue;
                }
                Dictionary<int, SkillInfo> skill = dbMgr.GetInstByID(tempInfo.ID);
                SkillInfo skillInfo = skill[1];
                TriggerInfo triggerInfo = dbMgr.GetTriggerInfoByID(skillInfo.TriggerTimeID, skillInfo.SkillId, eSide == Enum_EntitySide.Mine);
                if (CastSkillF(skillInfo) && bTriggerRandom(triggerInfo))
                {
                    AddSkill(tempInfo, key, eSide);
                    bTrigger = true;
                }
            }
        }
        if (bTrigger)
        {
            ShowHero();
        }
    }

    /// <summary>
    /// eSide is the side that received the buff or debuff. A buff runs the other side's AimBuff
    /// table and switches eSide so fired skills are queued for their owner; a debuff runs the
    /// receiving side's own MyDebuff table. Each of the four combinations runs once per battle;
    /// when no branch matches, dic stays null and SetTriggerSkill returns.
    /// </summary>
    public void TriggerByBuffOrDebuff(Enum_EntitySide eSide, SkillEnum.SkillType eType)
    {
        Dictionary<int, List<SkillBaseInfo>> dic = null;
        if (eSide == Enum_EntitySide.Mine)
        {
            if (eType == SkillEnum.SkillType.Buff && !bAimBuffForMine && dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.AimBuff))
            {
                dic = dicEnemyTrigger[SkillEnum.Trigger.AimBuff];
                bAimBuffForMine = true;
                eSide = Enum_EntitySide.Enemy;
            }
            else if (eType == SkillEnum.SkillType.Debuff && !bMyDebuffForMine && dicMineTrigger.ContainsKey(SkillEnum.Trigger.MyDebuff))
            {
                dic = dicMineTrigger[SkillEnum.Trigger.MyDebuff];
                bMyDebuffForMine = true;
            }
        }
        else
        {
            if (eType == SkillEnum.SkillType.Buff && !bAimBuffForEnemy && dicMineTrigger.ContainsKey(SkillEnum.Trigger.AimBuff))
            {
                dic = dicMineTrigger[SkillEnum.Trigger.AimBuff];
                bAimBuffForEnemy = true;
                eSide = Enum_EntitySide.Mine;
            }
            else if (eType == SkillEnum.SkillType.Debuff && !bMyDebuffForEnemy && dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.MyDebuff))
            {
                dic = dicEnemyTrigger[SkillEnum.Trigger.MyDebuff];
                bMyDebuffForEnemy = true;
            }
        }
        SetTriggerSkill(dic, eSide);
    }


    /// <summary>
    /// Fires EnemyHeroBornDelay skills whose parameter matches the current encounter second through
    /// CheckTime, so the FTG three-unit windows apply here too.
    /// </summary>
    private void CheckDelaySec(Dictionary<int, List<SkillBaseInfo>> dicSkillBaseInfo, Enum_EntitySide eSide)
    {
        bool isChange = false;
        foreach (int key in dicSkillBaseInfo.Keys)
        {
            List<SkillBaseInfo> baseInfo = dicSkillBaseInfo[key];
            for (int j = 0; j < baseInfo.Count; j++)
            {
                SkillBaseInfo tempInfo = baseInfo[j];
                if (CharacterInMap.GetHeroFight(key, eSide) == null)
                {
                    continue;
                }
                Dictionary<int, SkillInfo> skill = dbMgr.GetInstByID(tempInfo.ID);
                SkillInfo skillInfo = skill[1];
                TriggerInfo triggerInfo = SkillDataManager.GetInst().GetTriggerInfoByID(skillInfo.TriggerTimeID, skillInfo.SkillId, eSide == Enum_EntitySide.Mine);
                if (CheckTime(iBornDelaySec, triggerInfo.iParam) && CastSkillF(skillInfo) && triggerInfo.uTriggerCount > 0 && bTriggerRandom(triggerInfo))
                {
                    triggerInfo.uTriggerCount--;
                    AddSkill(tempInfo, key, eSide);
                    isChange = true;
                }
            }
        }
        // Stops the timer once it reaches iHeroBornMaxDelay, but only on the last table processed
        // this tick: the enemy call, or the player call when the enemy side has no delay table.
        // Resetting on the player call would leave the enemy call this tick testing second -1.
        if (iHeroBornMaxDelay == iBornDelaySec && (eSide == Enum_EntitySide.Enemy || !dicEnemyTrigger.ContainsKey(SkillEnum.Trigger.EnemyHeroBornDelay)))
        {
            iBornDelaySec = -1;
        }
        if (isChange)
        {
            ShowHero();
        }
    }

    /// <summary>
    /// 技能触发随机
    /// </summary>
    /// <param name="triggerInfo"></param>
    /// <returns></returns>
    private bool bTriggerRandom(TriggerInfo triggerInfo)
    {
        // Integer roll 1..100 (Random.Range excludes the upper bound for ints) that must not
        // exceed uTriggerProbability: 100 or more always passes, 0 never, 25 passes on rolls 1 to
        // 25.
        return UnityEngine.Random.Range(1, 101) <= triggerInfo.uTriggerProbability;
    }

    /// <summary>
    /// Appends to the owning side's per-hero pending queue in firing order; duplicates are kept, so
    /// a skill fired twice is cast twice. Nothing starts here; callers invoke ShowHero afterwards.
    /// </summary>
    private void AddSkill(SkillBaseInfo skillInfo, int iCharID, Enum_EntitySide eSide)
    {
        if (eSide == Enum_EntitySide.Mine)
        {
            if (dicMineSkillInfo.ContainsKey(iCharID) == false)
            {
                dicMineSkillInfo.Add(iCharID, new List<SkillBaseInfo>());
            }
            dicMineSkillInfo[iCharID].Add(skillInfo);
        }
        else
        {
            if (dicEnemySkillInfo.ContainsKey(iCharID) == false)
            {
                dicEnemySkillInfo.Add(iCharID, new List<SkillBaseInfo>());
            }
            dicEnemySkillInfo[iCharID].Add(skillInfo);
        }
    }

    /// <summary>
    /// Starts a drain coroutine for each side with pending skills unless one is already running; a
    /// running coroutine picks up skills added while it waits, because it loops until its queue is
    /// empty.
    /// </summary>
    private void ShowHero()
    {
        if (dicMineSkillInfo.Count > 0 && !_DoTriggerMine)
        {
            StartCoroutine(BegingTriggerSkillMine());
        }
        if (dicEnemySkillInfo.Count > 0 && !_DoTriggerEnemy)
        {
            StartCoroutine(BegingTriggerSkillEnemy());
        }
    }

    /// <summary>
    /// 敌方自动魂技
    /// </summary>
    /// <returns></returns>
    private IEnumerator BegingTriggerSkillEnemy()
    {
        // The flag is set before the first yield, so ShowHero calls during this run add to the
        // queue without starting another coroutine.
        _DoTriggerEnemy = true;
        // The lineup is read once per run; queued skills for heroes not in it are dropped at the
        // start of every pass.
        List<int> EnemyHeroId = SceneInit.GetInst().GetEnemyHerosIds(SceneBase.ms_uEnemyHeroIndex);
        while (dicEnemySkillInfo.Count > 0)
        {
            List<int> tempList = new List<int>();
            foreach (var dic in dicEnemySkillInfo)
            {
                if (!EnemyHeroId.Contains(dic.Key))
                {
                    tempList.Add(dic.Key);
                }
            }
            for (int i = 0; i < tempList.Count; i++)
            {
                dicEnemySkillInfo.Remove(tempList[i]);
            }
            tempList.Clear();
            // One pass visits the first five lineup slots and handles at most the head skill of
            // each hero, so skills of different heroes interleave. EnemyHeroId needs at least five
            // entries.
            for (int i = 0; i < 5; i++)
            {
                // Empty slot or nothing queued: drop any empty list and move on.
                if (EnemyHeroId[i] == 0 || !dicEnemySkillInfo.ContainsKey(EnemyHeroId[i]) || dicEnemySkillInfo[EnemyHeroId[i]].Count == 0)
                {
                    if (dicEnemySkillInfo.ContainsKey(EnemyHeroId[i]))
                    {
                        dicEnemySkillInfo.Remove(EnemyHeroId[i]);
                    }
                    continue;
                }
                FightBase fight = Assets.Code.Skill.Data.CSSkillData.GetFromArmy(EnemyHeroId[i], Enum_EntitySide.Enemy);
                bool bTrigger = false;
                if (fight != null && fight.m_CharData.m_fCurHp > 0)
                {
                    SkillBaseInfo tempInfo = dicEnemySkillInfo[EnemyHeroId[i]][0];

                    FightBase fightMine = fight;
                    // A hero that is casting, preparing a skill or already has parked skills gets
                    // this skill parked in dicWaitItem, keeping parked skills in order;
                    // TriggerWaitSkill releases them later. For character id 1042 with m_bJueDou
                    // set, skills triggered by DoActivitySkill are parked as well.
                    bool bWait = dicWaitItem.ContainsKey(fightMine);
                    if (fight.m_CharData.m_enumState == Enum_CharState.DoSkill || fight.m_CharData.m_enumState == Enum_CharState.ReadyToSkill || bWait ||
                        (fightMine.m_SpecialSkill.m_bJueDou && fightMine.m_CharData.m_iCharID == 1042 && tempInfo.TriggerID == (int)SkillEnum.Trigger.DoActivitySkill))
                    {
                        if (!bWait)
                        {
                            dicWaitItem.Add(fightMine, new List<SkillBaseInfo>());
                        }
                        dicWaitItem[fightMine].Add(tempInfo);
                        // A parked skill leaves the pending queue here, so the common removal
                        // below is skipped through continue.
                        dicEnemySkillInfo[EnemyHeroId[i]].Remove(dicEnemySkillInfo[EnemyHeroId[i]][0]);
                        if (dicEnemySkillInfo[EnemyHeroId[i]].Count == 0)
                        {
                            dicEnemySkillInfo.Remove(EnemyHeroId[i]);
                        }
                        continue;
                    }
                    // The fighter is passed as both arguments; the 0.2-second wait below only
                    // follows an actual cast.
                    fightMine.DoTriggerSkill(fightMine, tempInfo);
                    bTrigger = true;
                    dicEnemySkillInfo[EnemyHeroId[i]].Remove(dicEnemySkillInfo[EnemyHeroId[i]][0]);
                }
                else
                {
                    // A missing or dead hero loses its whole queue.
                    dicEnemySkillInfo[EnemyHeroId[i]].Clear();
                }
                if (dicEnemySkillInfo[EnemyHeroId[i]].Count == 0)
                {
                    dicEnemySkillInfo.Remove(EnemyHeroId[i]);
                }
                if (bTrigger)
                    yield return new WaitForSeconds(0.2f);
            }
        }
        // Reached only when the queue is empty; StopAll clears the flag instead when it halts the
        // coroutine.
        _DoTriggerEnemy = false;
        yield return 0;
    }

    /// <summary>
    /// 我方自动魂技
    /// </summary>
    /// <returns></returns>
    private IEnumerator BegingTriggerSkillMine()
    {
        _DoTriggerMine = true;
        // Same draining as the enemy coroutine, with two differences: the battle skill goes to
        // FightScene.ActivityBattleSkill whatever the hero's state, and parked skills alone do not
        // force a new skill to be parked.
        List<int> MineHeroId = SceneInit.GetInst().GetMineHerosIds(SceneBase.ms_uMineHeroIndex);
        while (dicMineSkillInfo.Count > 0)
        {
            //移除已死亡，且不出现的武将
            List<int> tempList = new List<int>();
            foreach (var dic in dicMineSkillInfo)
            {
                if (!MineHeroId.Contains(dic.Key))
                {
                    tempList.Add(dic.Key);
                }
            }
            for (int i = 0; i < tempList.Count; i++)
            {
                dicMineSkillInfo.Remove(tempList[i]);
            }
            tempList.Clear();
            for (int i = 0; i < 5; i++)
            {
                if (MineHeroId[i] == 0 || !dicMineSkillInfo.ContainsKey(MineHeroId[i]) || dicMineSkillInfo[MineHeroId[i]].Count == 0)
                {
                    if (dicMineSkillInfo.ContainsKey(MineHeroId[i]))
                    {
                        dicMineSkillInfo.Remove(MineHeroId[i]);
                    }
                    continue;
                }
                FightBase fightBase = Assets.Code.Skill.Data.CSSkillData.GetFromArmy(MineHeroId[i], Enum_EntitySide.Mine);
                bool bTrigger = false;
                if (fightBase != null && fightBase.m_CharData.m_fCurHp > 0)
                {
                    FightBase fightMine = fightBase;
                    bool bWait = dicWaitItem.ContainsKey(fightMine);
                    SkillBaseInfo tempInfo = dicMineSkillInfo[MineHeroId[i]][0];
                    // The battle skill bypasses the busy check and the 0.2-second pause.
                    if (tempInfo.ID == SceneInit.m_BattleSkillID)
                    {
                        FightScene.GetInst().ActivityBattleSkill(tempInfo);
                    }
                    else
                    {
                        // Unlike the enemy side, bWait is not part of this test, so a free hero
                        // may cast while older skills are still parked for it.
                        if (fightBase.m_CharData.m_enumState == Enum_CharState.DoSkill || fightBase.m_CharData.m_enumState == Enum_CharState.ReadyToSkill ||
                        (fightMine.m_SpecialSkill.m_bJueDou && fightMine.m_CharData.m_iCharID == 1042 && tempInfo.TriggerID == (int)SkillEnum.Trigger.DoActivitySkill))
                        {
                            if (!bWait)
                            {
                                dicWaitItem.Add(fightMine, new List<SkillBaseInfo>());
                            }
                            dicWaitItem[fightMine].Add(tempInfo);
                            dicMineSkillInfo[MineHeroId[i]].Remove(dicMineSkillInfo[MineHeroId[i]][0]);
                            if (dicMineSkillInfo[MineHeroId[i]].Count == 0)
                            {
                                dicMineSkillInfo.Remove(MineHeroId[i]);
                            }
                            continue;
                        }
                        fightMine.DoTriggerSkill(fightMine, tempInfo);
                        bTrigger = true;
                    }
                    // Reached after a cast or a battle skill activation; the head entry is removed
                    // in both cases.
                    dicMineSkillInfo[MineHeroId[i]].Remove(dicMineSkillInfo[MineHeroId[i]][0]);
                    if (dicMineSkillInfo[MineHeroId[i]].Count == 0)
                    {
                        dicMineSkillInfo.Remove(MineHeroId[i]);
                    }
                }
                else
                {
                    // For a missing or dead hero, the first queued battle skill is still activated
                    // before the queue is dropped; other skills are discarded.
                    List<SkillBaseInfo> temp = dicMineSkillInfo[MineHeroId[i]];
                    for (int j = 0; j < temp.Count; j++)
                    {
                        SkillBaseInfo tempInfo = temp[j];
                        if (tempInfo.ID == SceneInit.m_BattleSkillID)
                        {
                            FightScene.GetInst().ActivityBattleSkill(tempInfo);
                            break;
                        }
                    }
                    dicMineSkillInfo[MineHeroId[i]].Clear();
                    dicMineSkillInfo.Remove(MineHeroId[i]);
                }
                if (bTrigger)
                    yield return new WaitForSeconds(0.2f);
            }

        }
        _DoTriggerMine = false;
        yield return 0;
    }

    /// <summary>
    /// Parks a skill for hero at the end of its wait list; TriggerWaitSkill releases parked skills
    /// in arrival order.
    /// </summary>
    public void AddWaitSkill(FightBase hero, SkillBaseInfo info)
    {
        if (!dicWaitItem.ContainsKey(hero))
        {
            dicWaitItem.Add(hero, new List<SkillBaseInfo>());
        }
        dicWaitItem[hero].Add(info);
    }

    /// <summary>
    /// Releases only the oldest parked skill for hero and casts it after fWait seconds through
    /// BeTirgger; one call releases one skill. An empty list is removed. For character id 1042 with
    /// m_bJueDou set, a head skill triggered by DoActivitySkill stays parked unless bJueDou is
    /// true, and the skills behind it wait too.
    /// </summary>
    public void TriggerWaitSkill(FightBase hero, bool bJueDou = false, float fWait = 0.5f)
    {
        bool bSpecial = (hero.m_CharData.m_iCharID == 1042 && hero.m_SpecialSkill.m_bJueDou);
        if (!dicWaitItem.ContainsKey(hero))
        {
            return;
        }
        List<SkillBaseInfo> tempList = dicWaitItem[hero];
        int iCount = tempList.Count;
        if (tempList.Count == 0)
        {
            dicWaitItem[hero].Clear();
            dicWaitItem.Remove(hero);
            return;
        }
        SkillBaseInfo skill = tempList[0];
        if (!bJueDou && bSpecial && skill.TriggerID == (int)SkillEnum.Trigger.DoActivitySkill)
        {
            return;
        }
        // Removing the key with the last skill lets the enemy drain coroutine treat the hero as
        // free of parked skills again.
        if (iCount == 1)
        {
            dicWaitItem[hero].Clear();
            dicWaitItem.Remove(hero);
        }
        else
        {
            dicWaitItem[hero].RemoveAt(0);
        }
        StartCoroutine(BeTirgger(hero, skill, fWait));
    }

    /// <summary>
    /// Delays the cast by fWait seconds; the hero's state is not checked again before
    /// DoTriggerSkill runs.
    /// </summary>
    private IEnumerator BeTirgger(FightBase Hero, SkillBaseInfo skillBaseInfo, float fWait)
    {
        yield return new WaitForSeconds(fWait);
        Hero.DoTriggerSkill(Hero, skillBaseInfo);
    }

}
