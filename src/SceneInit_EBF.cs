/*
 * Sets up and ends a battle whose enemy lineup, robot stats and per-pass recovery values come from
 * BattleData.m_EightFigureInfo and the EightFigure_Common row keyed by SceneInit.m_PassId.
 * SetSceneData loads the configs and fills one lineup of enemy and player ids. StartBronHero
 * spawns both sides at once and starts the UI and triggers. The many B* overrides are fixed
 * switches returned to the base scene. Every ending goes through MessageEBF: GameFailure calls it
 * directly, GameTimeOver reaches it after a 3.5 second coroutine wait, and outside callers use
 * SendMessage(int). MessageEBF writes a result packet with each side's per-hero hp and power
 * through ReturnHeroInfo and sends it on the socket.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 过关斩将场景初始化
/// </summary>
public class SceneInit_EBF : SceneBase
{
    #region 构造函数
    public SceneInit_EBF()
    {
    }
    #endregion

    public override void StartBronHero(int uIndex)
    {
        // The steps run in this order: spawn both sides, play the start animation, bind the
        // player's skill buttons with index -1, run the base step, and only then let the trigger
        // manager handle the enemy birth and hero-attend events.
        m_sceneDeploy.BornHero(Enum_EntitySide.Mine, true);//出生我方英雄
        m_sceneDeploy.BornHero(Enum_EntitySide.Enemy, true);//出生敌方英雄
        SceneButton.f_instance.ShowStartAni();
        SkillBar.GetInst().InitSkillUIButtonCallBack(Enum_EntitySide.Mine, -1);
        SkillBar.GetInst().InitMineUIButtonBloodAndPower();
        base.StartBronHero(uIndex);
        TriggerManager.GetInst().HandleEnemyHeroBorn();//处理敌方英雄出生
        TriggerManager.GetInst().TriggerByHeroAttend();//触发器事件
    }

    /// <summary>
    /// 设置场景数据
    /// </summary>
    protected override void SetSceneData()
    {
        // The map is always Scene_Common row "1012". Only the power rule changes per pass, through
        // the PassAdd column of this pass's EightFigure_Common row.
        m_mapsCfg               = ConfigData.GetValue("Scene_Common", "1012");
        string sPowerRuleId     = ConfigData.GetValue("EightFigure_Common", SceneInit.m_PassId.ToString(), "PassAdd");
        AddPowerManger.PowerRuleCfg = ConfigData.GetValue("SkillPower_Common", sPowerRuleId);
        // Enemy quality, star, level, the three difficulty multipliers and the property factor are
        // overwritten only for a robot opponent. Otherwise they keep whatever the fields already
        // held. float.Parse throws if the PropertyFactor cell is not a number.
        if (BattleData.m_EightFigureInfo.m_IsRobot)
        {
            m_iEnemyHeroQuality = BattleData.m_EightFigureInfo.m_RobQuality;
            m_iEnemyHeroStarLevel = BattleData.m_EightFigureInfo.m_RobStarLevel;
            m_iEnemyLevel = BattleData.m_EightFigureInfo.m_Lv;
            m_fATKDifficulty = BattleData.m_EightFigureInfo.m_RobATKDifficulty;
            m_fDEFDifficulty = BattleData.m_EightFigureInfo.m_RobDEFDifficulty;
            m_fHPDifficulty = BattleData.m_EightFigureInfo.m_RobHPDifficulty;
            m_fPropertyFactor = float.Parse(ConfigData.GetValue("PVPRobot_Common", BattleData.m_EightFigureInfo.m_ID.ToString(), "PropertyFactor"));
        }
        // Enemy ids are filled before player ids, and both use lineup index 0, the only lineup
        // this scene adds.
        SetEnemyHeroId(0);
        SetMineHeroId(0);
    }

    /// <summary>
    /// 设置敌方英雄Id
    /// </summary>
    protected override void SetEnemyHeroId(int uIndex)
    {
        // Each call appends a new lineup list, so uIndex must equal the number of lists that
        // existed before the call (0 on the first call) for the indexing below to reach the list
        // just added.
        m_enemyHerosIds.Add(new List<int>());
        m_enemyFreakIds.Add(new List<int>());
        // Each iteration adds exactly one entry to each list, so slot i of both lists always
        // describes defender i.
        for (int i = 0; i < uCharNum; ++i)
        {
            // A defender whose saved fResHp is 0 or below keeps its slot but as 0 in both lists. A
            // null info entry is not treated as dead and falls through to the id lookup below.
            if (BattleData.m_EightFigureInfo.m_DefendHeroInfos[i] != null && BattleData.m_EightFigureInfo.m_DefendHeroInfos[i].fResHp <= 0)
            {
                m_enemyHerosIds[uIndex].Add(0);
                m_enemyFreakIds[uIndex].Add(0);
                continue;
            }

            // The freak id comes from m_DefendNPCs for a robot and from m_DefendHeros otherwise.
            // The hero id is then read from the HeroID column of NPC_Common for that id, and an id
            // of 0 stays 0 with no lookup.
            m_enemyFreakIds[uIndex].Add(BattleData.m_EightFigureInfo.m_IsRobot ?
                BattleData.m_EightFigureInfo.m_DefendNPCs[i] : BattleData.m_EightFigureInfo.m_DefendHeros[i]);
            m_enemyHerosIds[uIndex].Add(m_enemyFreakIds[uIndex][i] != 0 ?
                int.Parse(ConfigData.GetValue("NPC_Common", m_enemyFreakIds[uIndex][i].ToString(), "HeroID")) : 0);
        }
    }

    #region 功能函数

    /// <summary>
    /// 是否播放镜头动作
    /// </summary>
    public override bool BPlayCameraAni()
    {
        return true;
    }

    /// <summary>
    /// 技能打到是否有击退效果
    /// </summary>
    public override bool BSkillHitToRepulse()
    {
        return true;
    }

    /// <summary>
    /// 获得视野范围（第一届技术比武视野范围写死 不从配置文件里读）
    /// </summary>
    public override bool BGetViewRangeToCfg()
    {
        return true;
    }

    /// <summary>
    /// 英雄被攻击为可被攻击状态
    /// </summary>
    public override bool BHeroBeHitByToBeAttack()
    {
        return true;
    }

    /// <summary>
    /// 士兵被攻击为可被攻击状态
    /// </summary>
    public override bool BSoldierBeHitByToBeAttack()
    {
        return true;
    }

    /// <summary>
    /// 控制AI玩家
    /// </summary>
    public override bool BControlAiPlayer()
    {
        return true;
    }

    /// <summary>
    /// 敌人是否只有一个出生点
    /// </summary>
    public override bool BEnemyOnlyOneSpawnSoldier()
    {
        return true;
    }

    /// <summary>
    /// 敌人是否机器人
    /// </summary>
    public override bool BEnemyIsRobot()
    {
        return BattleData.m_EightFigureInfo.m_IsRobot;
    }

    /// <summary>
    /// 是否读兵力上下限
    /// </summary>
    public override bool BReadSoldierCount()
    {
        return true;
    }

    /// <summary>
    /// 是否敌方怒气值通过血量差值增加
    /// </summary>
    public override bool BEnemyReadHpAddPower()
    {
        return true;
    }

    /// <summary>
    /// 获得缘分等级
    /// </summary>
    public override int GetFetterLevelForId(int id)
    {
        // An id with no entry in m_JiBan defaults to fetter level 1.
        if (BattleData.m_EightFigureInfo.m_JiBan.ContainsKey(id))
        {
            return BattleData.m_EightFigureInfo.m_JiBan[id];
        }
        return 1;
    }

    /// <summary>
    /// 获得血量（属性加成额外加的血量与英雄可被攻击对象分开 保证传入参数的hp只代表英雄可被攻击对象的hp）
    /// </summary>
    public override float GetHeroHpByInfo(HeroInfo heroInfo)
    {
        // Hp is capped by the saved remaining hp. For example, iHp 1000 with fAddHp 200 and fResHp
        // 900 gives 900, while fResHp 1500 gives 1200.
        return Mathf.Min(heroInfo.fResHp, heroInfo.iHp + heroInfo.fAddHp);
    }

    /// <summary>
    /// 获得英雄能量 （属性加成额外加的能量值在战斗中进行增加）
    /// </summary>
    public override float GetHeroPowerByInfo(HeroInfo heroInfo)
    {
        return heroInfo.fPower;
    }

    /// <summary>
    /// 获得敌方替身数据
    /// </summary>
    /// <param name="CharId">英雄Id</param>
    /// <returns></returns>
    public override BatmanInfo GetEnemyBatmanInfo(int CharId)
    {
        // The dictionary indexer throws KeyNotFoundException when CharId has no entry.
        return BattleData.m_EightFigureInfo.m_BatmanDic[CharId];
    }

    /// <summary>
    /// 获得敌方英雄信息 
    /// </summary>
    public override HeroInfo[] GetEnemyHeroInfos()
    {
        return BattleData.m_EightFigureInfo.m_DefendHeroInfos;
    }

    /// <summary>
    /// 播放胜利
    /// </summary>
    protected override void PlayToWin(List<FightBase> VictoryList)
    {
        // Maps each hero's char id to the hp and power handed back on this win, and is passed to
        // SkillBar.ShowChangeInfo at the end.
        Dictionary<int, int[]> hero = new Dictionary<int, int[]>();

        for (int i = 0; i < VictoryList.Count; ++i)
        {
            // Only the player's units enter the win state, but every unit in the list, on either
            // side, is turned to a fixed 130 degree yaw.
            if (VictoryList[i].m_CharData.m_enumSide == Enum_EntitySide.Mine)
            {
                VictoryList[i].m_StateHandler.ToWin();
            }
            //调整角度不对盾的情况，
            VictoryList[i].m_Transform.rotation = Quaternion.Euler(new Vector3(0f, 130f, 0f));
            // Recovery applies only to living hero units whose m_bCenter flag is set.
            if (VictoryList[i].m_CharData.m_enumType == Enum_EntityType.Hero
                && VictoryList[i].m_CharData.m_fCurHp > 0 && VictoryList[i].m_bCenter)
            {
                FightBase fight             = VictoryList[i];
                float maxPower              = fight.m_HeroFightData.m_fMaxPower;
                float maxHp                 = fight.m_CharData.m_fMaxHp;
                int consumeMorale           = SkillDataManager.GetInst().GetSkillBaseInfoByCharData(fight.m_CharData).ConsumeMorale;
                // Power gain is the skill's ConsumeMorale times PassRecover, and hp gain is max hp
                // times PassLife. For example, ConsumeMorale 100 with PassRecover 0.5 gives 50
                // power, capped at max power, and max hp 2000 with PassLife 0.1 gives 200 hp.
                float changePower           = consumeMorale * float.Parse(ConfigData.GetValue("EightFigure_Common",
                    SceneInit.m_PassId.ToString(), "PassRecover"));
                float changeHp              = maxHp * float.Parse(ConfigData.GetValue("EightFigure_Common",
                    SceneInit.m_PassId.ToString(), "PassLife"));
                fight.m_HeroFightData.m_fCurPower = Mathf.Min(fight.m_HeroFightData.m_fCurPower + changePower, maxPower);
                fight.m_BloodProgress.ChangePower(fight.m_HeroFightData.m_fCurPower, consumeMorale);
                // Hp is applied through FightScene.HandleChangeHP with a null source, not by
                // writing m_fCurHp directly.
                FightScene.GetInst().HandleChangeHP(null, fight, changeHp, false, false);

                // The first unit seen for a char id sets its entry, and later units of the same
                // hero are not added again. Both values are truncated to int, so 200.7 hp is
                // stored as 200.
                if (hero == null || !hero.ContainsKey(VictoryList[i].m_CharData.m_iCharID))
                {
                    hero.Add(VictoryList[i].m_CharData.m_iCharID, new int[] { (int)changeHp, (int)changePower });
                }
            }
        }
        SkillBar.GetInst().ShowChangeInfo(hero);
    }

    /// <summary>
    /// 游戏时间到解释
    /// </summary>
    public override void GameTimeOver()
    {
        //结束战斗循环
        FightGameOver();
        //敌方英雄循环死亡动画
        PlayOnDead(CharacterInMap.GetCharacterFight(Enum_EntitySide.Enemy, true, true));
        //敌方阵营死亡
        if (CharacterInMap.m_EnemyCamp != null)
        {
            (((FightCamp)CharacterInMap.m_EnemyCamp)).OnDead();
        }
        //我方英雄停止战斗动画
        PlayOnDead(CharacterInMap.GetCharacterFight(Enum_EntitySide.Mine, true, true));
        //发送战斗完成的消息
        StartCoroutine(SendMessage());
    }

    /// <summary>
    /// 游戏失败
    /// </summary>
    public override void GameFailure()
    {
        // The enemy side plays its win through base.PlayToWin, which skips this class's override.
        // So no recovery and no skill-bar change display happen on a loss.
        AudioHelper.GetInst().PlayEffect(44, 0, null);
        //结束战斗循环
        FightGameOver();
        //英雄循环死亡 停止战斗动画
        PlayOnDead(CharacterInMap.GetCharacterFight(Enum_EntitySide.Mine, true, true));
        base.PlayToWin(CharacterInMap.GetCharacterFight(Enum_EntitySide.Enemy, true, true));

        // The result panel is shown as a loss before the packet goes out, and the 1 passed to
        // MessageEBF marks the player's loss.
        PassCompletePanel.GetInst().ShowResult(false);

        MessageEBF(1);
    }

    /// <summary>
    /// 发送战斗完成的消息（全部打死）
    /// </summary>
    protected override IEnumerator SendMessage()
    {
        //wait for quick death animation
        yield return new WaitForSeconds(3.5f);

        // Runs after the 3.5 second wait that GameTimeOver starts, and reports 0, a player win.
        MessageEBF(0);
    }

    /// <summary>
    /// 发送战斗完成的消息（结束触发点的外部调用
    /// </summary>
    public void SendMessage(int num)
    {
        // Passes num straight through, so callers must use MessageEBF's convention of 0 for a
        // player win and 1 for a loss.
        MessageEBF(num);
    }

    /// <summary>
    /// 发送战斗完成的消息
    /// </summary>
    /// <param name="num">num==1 玩家输，num==0 玩家赢</param>
    private void MessageEBF(int num)
    {
        //根据死亡英雄数量计算的结果
        int DeadNum = (num == 1) ? 0 : Mathf.Max(3 - SceneInit.GetInst().GetMineHeroDeadNum(), 1);

        //战斗时间
        int time = 0;

        //需发送的英雄数量
        int readSendNum = 0;

        // The packet's field order is fixed: two header bytes, device id, role id, pass id,
        // DeadNum, num and time, then the player's hero count and records, then the enemy's count
        // and records.
        ByteBuffer sendBuffer = new ByteBuffer();
        sendBuffer.writeByte(22);
        sendBuffer.writeByte(1);
        sendBuffer.writeUTF(SystemInfo.deviceUniqueIdentifier);
        sendBuffer.writeInt(RoleData.m_iRoleId);
        sendBuffer.writeInt(SceneInit.m_PassId);
        // DeadNum is 0 on a loss. On a win it is 3 minus the player's dead heroes, with a floor of
        // 1: 0 dead gives 3, 1 dead gives 2, and 2 or more give 1.
        sendBuffer.writeInt(DeadNum);
        sendBuffer.writeInt(num);
        // The fight time is always sent as 0.
        sendBuffer.writeInt(time);

        // Counts the nonzero ids of lineup 0. ReturnHeroInfo likewise writes a record only for
        // each nonzero id it finds.
        List<int> sendMineHerosId = SceneInit.GetInst().GetMineAllHerosIds()[0];
        for (int i = 0; i < sendMineHerosId.Count; ++i)
        {
            if (sendMineHerosId[i] != 0)
            {
                readSendNum += 1;
            }
        }

        sendBuffer.writeInt(readSendNum);
        ReturnHeroInfo(Enum_EntitySide.Mine, ref sendBuffer);

        // The enemy count is taken from the length of CSArmyMgr's list of all enemy hero ids, not
        // counted from the lineup.
        readSendNum = Assets.Code.Army.CSArmyMgr.ms_lstAllEnemyHeroID.Count;
        sendBuffer.writeInt(readSendNum);
        ReturnHeroInfo(Enum_EntitySide.Enemy, ref sendBuffer);

        SocketHandler.GetInst().ShortSend(sendBuffer);
    }

    /// <summary>
    /// 返回英雄与相应信息 保存剩余血量
    /// </summary>
    private void ReturnHeroInfo(Enum_EntitySide side, ref ByteBuffer data)
    {
        // Reads the side's current lineup through ms_uMineHeroIndex or ms_uEnemyHeroIndex and
        // always walks exactly five slots, so the list must hold at least five entries.
        List<int> _HerosIds = (side == Enum_EntitySide.Mine) ?
            SceneInit.GetInst().GetMineHerosIds(ms_uMineHeroIndex) : SceneInit.GetInst().GetEnemyHerosIds(ms_uEnemyHeroIndex);
        if (side == Enum_EntitySide.Mine)
        {
            // The player side replaces the result panel's hp/power dictionary on each call. The
            // enemy side leaves it untouched.
            PassCompletePanel.GetInst().m_dicBloodInfo = new Dictionary<int, int[]>();
        }
        for (int i = 0; i < 5; ++i)
        {
            int charId = _HerosIds[i];
            if (charId != 0)
            {
                //英雄Id
                int mineHerId = charId;
                //英雄剩余血量
                int mineHeroLeftBlood = 0;
                //英雄当前能量
                int mineHeroLeftPower = 0;

                // A hero can own several armies. Each army's center unit adds its hp plus 1,
                // floored at 0, to the total. Power is overwritten each time, so the last army's
                // value is kept. For example, centers at 99.6 hp and -5 hp give (99+1) + max(-4,
                // 0) = 100.
                List<Assets.Code.Army.CSArmy> list = Assets.Code.Army.CSArmyMgr.GetArmyByCharID(charId, side);
                if (list != null)
                {
                    for (int j = 0; j < list.Count; ++j)
                    {
                        FightBase army = list[j].m_center;
                        mineHeroLeftBlood += Mathf.Max((int)army.m_CharData.m_fCurHp + 1, 0);
                        mineHeroLeftPower = (int)army.m_HeroFightData.m_fCurPower;
                    }
                }

                data.writeInt(mineHerId);
                // The packet gets the average hp over armies (a total of 300 over 2 armies sends
                // 150, and no armies sends 0). The panel entry below stores the total instead.
                data.writeInt((list != null && list.Count > 0) ? mineHeroLeftBlood / list.Count : 0);
                data.writeInt(mineHeroLeftPower);

                if (side == Enum_EntitySide.Mine)
                {
                    int[] Hpandpower = new int[] { mineHeroLeftBlood, mineHeroLeftPower };
                    PassCompletePanel.GetInst().m_dicBloodInfo.Add(charId, Hpandpower);
                }
            }
        }
    }

    #endregion
}
