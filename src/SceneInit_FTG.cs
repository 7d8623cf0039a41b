/*
 * Runs a relay battle in which each side fields one hero at a time, and a round ends when one
 * side's current hero has no unit left on the field. SetSceneData loads the pass row from
 * Wheelwar_Common, builds the player lineup from HeroChoice.Select and the enemy lineup from
 * ZoneData.m_NpcInfo, and adds heroes already at zero tower hp to MineHeroDeadNum and
 * EnemyHeroDeadNum. Those counters also serve as the lineup index, so StartBronHero and
 * AgainFightStart spawn slot [DeadNum] of each side. HeroDead leads to HeroDeadRecord, which
 * advances a counter and then ends either the whole game (GameFailure or GameVictory) or only the
 * round (FTGFinish). Results are reported to the server through MessageFTG.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Code.Scene;
using Assets.Code.Load;
using System;

/// <summary>
/// 车轮战(技术比武)场景初始化
/// </summary>
public class SceneInit_FTG : SceneBase
{
    #region 字段
    /// <summary>
    /// These serialized copies are taken at round start because HeroDeadRecord increments the live
    /// counters before MessageFTG is built.
    /// </summary>
    [SerializeField]
    private int _mineHeroDeadNum;
    [SerializeField]
    private int _enemyHeroDeadNum;
    /// <summary>
    /// The current pass's Wheelwar_Common row is set in SetSceneData and read later by
    /// BShowPromptPanel, so SetSceneData must run first.
    /// </summary>
    private ConfigRow m_FTGPasscfg;
    #endregion

    #region 构造函数
    public SceneInit_FTG()
    {
    }
    #endregion

    public override void StartBronHero(int uIndex)
    {
        // Each side spawns the slot picked by its dead counter. For example, if the player's slot
        // 0 hero is already dead, MineHeroDeadNum is 1 and slot 1 enters. The enemy passes its
        // freak id, while the player passes 0.
        m_sceneDeploy.BronHero(Enum_EntitySide.Mine, m_mineHerosIds[uIndex][MineHeroDeadNum], 0, true, true);//出生我方英雄
        m_sceneDeploy.BronHero(Enum_EntitySide.Enemy, m_enemyHerosIds[uIndex][EnemyHeroDeadNum], m_enemyFreakIds[uIndex][EnemyHeroDeadNum], false, true);
        TriggerManager.GetInst().HandleEnemyHeroBorn();//处理敌方英雄出生
        // JoinFight runs after both spawns and after the enemy-born trigger, placing the freshly
        // born squads on their spawn lines.
        JoinFight(Enum_EntitySide.Mine);
        JoinFight(Enum_EntitySide.Enemy);
        int mineHeroNum = HeroData.GetHeroInfo(m_mineHerosIds[uIndex][MineHeroDeadNum], false).iSoliderNum;
        // The enemy soldier count is read from m_DefendHeroInfos at the same dead-counter index
        // used for spawning.
        int enemyHeroNum = ZoneData.m_NpcInfo.m_DefendHeroInfos[EnemyHeroDeadNum].iSoliderNum;
        // These counters are snapshots. MessageFTG uses them to find the heroes that just fought.
        _mineHeroDeadNum = MineHeroDeadNum;
        _enemyHeroDeadNum = EnemyHeroDeadNum;
        // The skill buttons are bound to the slot of the player hero now on the field.
        SkillBar.GetInst().InitSkillUIButtonCallBack(Enum_EntitySide.Mine, MineHeroDeadNum);
        SkillBar.GetInst().InitMineUIButtonBloodAndPower();
    }

    /// <summary>
    /// 设置场景数据(车轮战从Wheelwar_Common表读取数据)
    /// </summary>
    protected override void SetSceneData()
    {
        // Every value in this mode comes from one Wheelwar_Common row: scene id, power rule and
        // enemy stats. A non-numeric cell makes int.Parse or float.Parse throw.
        m_FTGPasscfg = ConfigData.GetValue("Wheelwar_Common", SceneInit.m_PassId.ToString());
        m_mapsCfg               = ConfigData.GetValue("Scene_Common", m_FTGPasscfg.GetValue("TowerSceneId"));
        AddPowerManger.PowerRuleCfg = ConfigData.GetValue("SkillPower_Common", m_FTGPasscfg.GetValue("TowerAdd"));
        m_iEnemyHeroQuality     = int.Parse(m_FTGPasscfg.GetValue("HeroQuality"));
        m_iEnemyHeroStarLevel   = int.Parse(m_FTGPasscfg.GetValue("HeroStar"));
        m_iEnemyLevel           = int.Parse(m_FTGPasscfg.GetValue("HeroLv"));
        m_fATKDifficulty        = float.Parse(m_FTGPasscfg.GetValue("ATKDifficulty"));
        m_fDEFDifficulty        = float.Parse(m_FTGPasscfg.GetValue("DEFDifficulty"));
        m_fHPDifficulty         = float.Parse(m_FTGPasscfg.GetValue("HPDifficulty"));
        m_fPropertyFactor      = float.Parse(m_FTGPasscfg.GetValue("PropertyFactor"));
        // Enemy ids are filled before player ids, and both append lineup 0.
        SetEnemyHeroId(0);
        SetMineHeroId(0);
    }

    /// <summary>
    /// 设置我方英雄
    /// 重写了父类方法（车轮战专用）
    /// </summary>
    protected override void SetMineHeroId(int uIndex)
    {
        // HeroChoice.Select must hold keys 0 to uCharNum-1, because a missing key throws. A value
        // of 0 keeps the slot empty.
        Dictionary<int, int> dicSelect      = HeroChoice.Select;
        m_mineHerosIds.Add(new List<int>());
        // This list is rebuilt here and holds only the chosen nonzero ids, in slot order.
        m_mineSceneHerosIds                 = new List<int>();
        for (int i = 0; i < uCharNum; ++i)
        {
            m_mineHerosIds[uIndex].Add(dicSelect[i]);
            if (dicSelect[i] != 0)
            {
                m_mineSceneHerosIds.Add(dicSelect[i]);
                HeroInfo heroInfo           = HeroData.GetHeroInfo(dicSelect[i], false);
                // A chosen hero at fTowerResHp of 0 or below keeps its id in the lineup but counts
                // as dead from the start, while MineHeroMaxNum counts every chosen hero. For
                // example, picks in slots 0 to 2 with slot 0 at 0 hp give dead 1 and max 3. These
                // counters are added to, not reset here.
                if (heroInfo.fTowerResHp <= 0)
                {
                    MineHeroDeadNum += 1;
                }
                MineHeroMaxNum += 1;
            }
        }

    }

    /// <summary>
    /// 设置敌方英雄Id
    /// </summary>
    protected override void SetEnemyHeroId(int uIndex)
    {
        m_enemyHerosIds.Add(new List<int>());
        m_enemyFreakIds.Add(new List<int>());
        for (int i = 0; i < uCharNum; ++i)
        {
            // A null slot counts toward neither counter. A dead slot is stored as 0 but counts
            // toward both, so EnemyHeroMaxNum includes enemies already beaten.
            if (ZoneData.m_NpcInfo.m_DefendHeroInfos[i] == null)
            {
                m_enemyHerosIds[uIndex].Add(0);
                m_enemyFreakIds[uIndex].Add(0);
                continue;
            }

            if (ZoneData.m_NpcInfo.m_DefendHeroInfos[i].fTowerResHp <= 0)
            {
                m_enemyHerosIds[uIndex].Add(0);
                m_enemyFreakIds[uIndex].Add(0);
                EnemyHeroDeadNum += 1;
                EnemyHeroMaxNum += 1;
                continue;
            }

            // The freak id is the entry's iListID, and the hero id is read from the HeroID column
            // of NPC_Common for it.
            m_enemyFreakIds[uIndex].Add(ZoneData.m_NpcInfo.m_DefendHeroInfos[i].iListID);
            m_enemyHerosIds[uIndex].Add(m_enemyFreakIds[uIndex][i] != 0 ?
                int.Parse(ConfigData.GetValue("NPC_Common", m_enemyFreakIds[uIndex][i].ToString(), "HeroID")) : 0);
            EnemyHeroMaxNum += 1;
        }

    }

    /// <summary>
    /// 加载战斗场景（重写了父类方法加载车轮战战斗场景）
    /// </summary>
    protected override void SetSceneObj()
    {
        // Takes the scene object already held by SCR_InstanceScene.f_Instance instead of loading
        // one, puts it under this object, and runs InitScene_FTG before AwakeInit.
        m_SceneObj = SCR_InstanceScene.f_Instance.gameObject;
        m_SceneObj.transform.SetParent(transform);
        m_sceneDeploy = m_SceneObj.GetComponent<SceneDeploy>();
        m_sceneDeploy.InitScene_FTG();
        m_sceneDeploy.AwakeInit();
    }

    #region 功能函数

    /// <summary>
    /// 是否弹出提示信息面板
    /// </summary>
    public override bool BShowPromptPanel()
    {
        string heroIcon = m_FTGPasscfg.GetValue("PromptHero");
        string text     = m_FTGPasscfg.GetValue("PromptText");
        // The panel is created only when PromptHero has text, and that text must parse as an int
        // or int.Parse throws. The method returns true only when the panel was shown.
        if (heroIcon != null && !heroIcon.Equals(string.Empty))
        {
            CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("FightPromptMainPanel", Vector3.zero, BattleUIManger.GetInst()._SceneShade.transform);
            ShowPromptPanel(int.Parse(heroIcon), text);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 提示信息面板
    /// </summary>
    private void ShowPromptPanel(int sId, string sTxt)
    {
        FightPromptMainPanel.GetInst().ShowBlackPanel(sId, sTxt, FightPromptMainPanel.TypeOrder.FirstTalk);
    }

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
        return false;
    }

    /// <summary>
    /// 获得视野范围（车轮战视野范围写死 不从配置文件里读）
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
        return true;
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
    /// 获得血量（属性加成额外加的血量与英雄可被攻击对象分开 保证传入参数的hp只代表英雄可被攻击对象的hp）
    /// </summary>
    public override float GetHeroHpByInfo(HeroInfo heroInfo)
    {
        // Hp and power come from the tower fields, not the fResHp and fPower fields.
        return heroInfo.fTowerResHp;
    }

   /// <summary>
    /// 获得英雄能量 （属性加成额外加的能量值在战斗中进行增加）
    /// </summary>
    public override float GetHeroPowerByInfo(HeroInfo heroInfo)
    {
        return heroInfo.fTowerPower;
    }

    /// <summary>
    /// 获得敌方英雄信息
    /// </summary>
    public override HeroInfo[] GetEnemyHeroInfos()
    {
        return ZoneData.m_NpcInfo.m_DefendHeroInfos;
    }

    /// <summary>
    /// 获得战斗UI名称
    /// </summary>
    public override string GetUIName()
    {
        return "FTGSceneUI";
    }

    /// <summary>
    /// 获得战斗时间
    /// </summary>
    /// <returns></returns>
    public override int GetFightTimes()
    {
        // The fight time is fixed at 300 and is not read from config.
        return 300;
    }
    /// <summary>
    /// 设置英雄数量
    /// </summary>
    protected override void SetHeroNum()
    {
    }

    /// <summary>
    /// Any unit dies (SceneBase.HeroDead's hook for a mode with its own rule). A side's hero has
    /// fallen when no unit of its squad is left on the field; that death goes to the relay's
    /// record below, unless the round is already decided (both squads falling at once).
    /// </summary>
    public override void HeroDead(Enum_EntitySide side)
    {
        if (!MainController.bGameOver && CharacterInMap.GetCharacterFight(side, false, true).Count == 0)
        {
            HeroDeadRecord(side);
        }
    }

    /// <summary>
    /// 英雄死亡记录
    /// </summary>
    /// <param name="side"></param>
    public override void HeroDeadRecord(Enum_EntitySide side)
    {
        // Sound ids 56 and 57 are stopped before any result sound plays.
        AudioManagerLogic.GetInst().StopSound(AudioManagerLogic.SoundType.NORMAL_EFFECT,
            false, false, new int[]{56, 57});
        if (side == Enum_EntitySide.Mine)
        {
            MineHeroDeadNum += 1;
            // The counter equals the max only on the last hero's death. For example, with max 3
            // and 2 already dead, the third death calls GameFailure. Any earlier death ends only
            // the round through FTGFinish(false).
            if (MineHeroDeadNum == MineHeroMaxNum && !MainController.bGameOver)
            {
                GameFailure();
                AudioHelper.GetInst().PlayEffect(58, 0, null, -1, 1, 0.3f);
            }
            else
            {
                FTGFinish(false);
                AudioHelper.GetInst().PlayEffect(62, 0, null, -1, 1, 0.3f);
            }
        }
        else
        {
            EnemyHeroDeadNum += 1;
            // This mirrors the player branch: the last enemy's death calls the base GameVictory,
            // and any earlier one calls FTGFinish(true).
            if (EnemyHeroDeadNum == EnemyHeroMaxNum && !MainController.bGameOver)
            {
                GameVictory();
                AudioHelper.GetInst().PlayEffect(59, 0, null, -1, 1, 3.5f);
            }
            else
            {
                FTGFinish(true);
                AudioHelper.GetInst().PlayEffect(63, 0, null, -1, 1, 0.3f);
            }
        }
    }

    /// <summary>
    /// 游戏时间到结束
    /// </summary>
    public override void GameTimeOver()
    {
    }

    /// <summary>
    /// 游戏失败
    /// </summary>
    public override void GameFailure()
    {
        //结束战斗
        FightGameOver();
        //我方英雄循环死亡动画 停止战斗循环
        PlayOnDead(CharacterInMap.GetCharacterFight(Enum_EntitySide.Mine, false, true));
        //敌方英雄循环胜利动画
        PlayToWin(CharacterInMap.GetCharacterFight(Enum_EntitySide.Enemy, false, true));

        // With bOver true, MessageFTG reports status 0, which ends the whole floor and not just
        // the round.
        MessageFTG(false, true);
    }

    /// <summary>
    /// 再次开始战斗
    /// </summary>
    public void AgainFightStart()
    {
        // The follow-up sound 56 plays only if bGameOver is still false when the first sound's
        // callback runs.
        AudioHelper.GetInst().PlayEffect(53, 0, delegate()
        {
            if (!MainController.bGameOver)
            {
                AudioHelper.GetInst().PlayEffect(56, 0, null);
            } 
        });
        // bGameOver is cleared first, so HeroDead accepts deaths again in the new round. The old
        // units are destroyed while CharacterInMap still lists them, and ClearData then empties
        // the map.
        MainController.bGameOver = false;
        SkillSort.GetInst().InitSkillSort();
        DestroyFight(CharacterInMap.GetCharacterFight(Enum_EntitySide.Mine, false, true));
        DestroyFight(CharacterInMap.GetCharacterFight(Enum_EntitySide.Enemy, false, true));
        CharacterInMap.ClearData();
        // Both squads are born anew: the pool that SpawnHero.AgainCerateChar takes a winner from
        // is never filled (PoolHandler.SetHeroGameObject has no caller). A player's hero that won
        // comes back with the hp of the round's answer (its fTowerResHp); an enemy with the hp it
        // started the floor with.
        m_sceneDeploy.BronHero(Enum_EntitySide.Mine, m_mineHerosIds[ms_uMineHeroIndex][MineHeroDeadNum], 0, true, true);
        m_sceneDeploy.BronHero(Enum_EntitySide.Enemy, m_enemyHerosIds[ms_uEnemyHeroIndex][EnemyHeroDeadNum],
            m_enemyFreakIds[ms_uEnemyHeroIndex][EnemyHeroDeadNum], false, true);
        TriggerManager.GetInst().HandleEnemyHeroBorn();//处理敌方英雄出生
        JoinFight(Enum_EntitySide.Mine);
        JoinFight(Enum_EntitySide.Enemy);
        int mineHeroNum = HeroData.GetHeroInfo(m_mineHerosIds[ms_uMineHeroIndex][MineHeroDeadNum], false).iSoliderNum;
        int enemyHeroNum = ZoneData.m_NpcInfo.m_DefendHeroInfos[EnemyHeroDeadNum].iSoliderNum;
        SkillBar.GetInst().InitSkillUIButtonCallBack(Enum_EntitySide.Mine, MineHeroDeadNum);
        // SceneTime.StartInit is called after both squads join. FTGFinish had set
        // SceneTime.b_IsPause when the previous round ended.
        SceneTime.GetInst().StartInit();
        // The snapshots are refreshed only after the new pair spawns, so a MessageFTG in this
        // round reports these two heroes.
        _mineHeroDeadNum = MineHeroDeadNum;
        _enemyHeroDeadNum = EnemyHeroDeadNum;
    }

    /// <summary>
    /// 车轮战战斗结束
    /// </summary>
    private void FTGFinish(bool bVictory)
    {
        // The round is marked over and the clock paused before the animations, so HeroDead ignores
        // any deaths while they play.
        MainController.bGameOver = true;
        SceneTime.b_IsPause = true;
        if (bVictory)
        {
            AudioHelper.GetInst().PlayEffect(63, 0, null);       
            PlayOnDead(CharacterInMap.GetCharacterFight(Enum_EntitySide.Enemy, false, true));
            PlayToWin(CharacterInMap.GetCharacterFight(Enum_EntitySide.Mine, false, true));
        }
        else
        {
            PlayOnDead(CharacterInMap.GetCharacterFight(Enum_EntitySide.Mine, false, true));
            PlayToWin(CharacterInMap.GetCharacterFight(Enum_EntitySide.Enemy, false, true));
        }

        // With bOver false, MessageFTG reports status 1: the round is over but the floor
        // continues.
        MessageFTG(bVictory, false);
    }

    private void DestroyFight(List<FightBase> list)
    {
        // DestroyObj is called on each unit in the list, which was taken from CharacterInMap
        // before ClearData.
        for (int i = 0; i < list.Count; ++i)
        {
            list[i].DestroyObj();
        }
    }

    /// <summary>
    /// Brings the side's squad on the field (a squad is born off the field) at the side's spawn
    /// line, and lets it fight and be attacked.
    /// </summary>
    private void JoinFight(Enum_EntitySide side)
    {
        // Only x is moved to the side's spawn line. y is set to 0 and z keeps each unit's own
        // depth, so the squad keeps its spread.
        List<FightBase> list = CharacterInMap.GetCharacterFight(side, false, true);
        float fPosX = side == Enum_EntitySide.Mine ? Assets.Code.MapWidthLimit.SCR_MapWidthLimit.ms_instance.m_fSpawnMineHeroPosX
            : Assets.Code.MapWidthLimit.SCR_MapWidthLimit.ms_instance.m_fSpawnEnemyHeroPosX;
        for (int i = 0; i < list.Count; ++i)
        {
            list[i].transform.position = new Vector3(fPosX, 0, list[i].transform.position.z);
            list[i].m_StateHandler.m_bJoinGame = true;
            list[i].m_army.m_bIsBeAttacked = true;
        }
    }

    /// <summary>
    /// 发送车轮战完成的消息
    /// </summary>
    protected override IEnumerator SendMessage()
    {
        //wait for quick death animation
        yield return new WaitForSeconds(3.5f);

        // Reports a full win: status 0 and win flag 0.
        MessageFTG(true, true);
    }

    /// <summary>
    /// Both flags are inverted: bOver true sends status 0 and false sends 1, while bWin true sends
    /// 0 and false sends 1. For example, a round won while the floor continues sends status 1 and
    /// flag 0.
    /// </summary>
    private void MessageFTG(bool bWin, bool bOver)
    {
        //关卡Id
        int mrgdId = SceneInit.m_PassId;

        //该关卡状态 bDead=1 
        int mrgdStatus = (bOver) ? 0 : 1;

        //是否玩家赢 bWin=0为玩家赢
        int bPlayerWin = (bWin) ? 0 : 1;

        //我方参赛英雄id
        int mineHeroId = 0;

        //我方参赛英雄血量
        int mineLostBlood = 0;

        //我方参赛英雄能量
        int minePower = 0;

        //神机甲类型
        int mineClassTyp = 0;

        //敌方参赛英雄id
        int enemyHeroId = 0;

        //敌方参赛英雄血量
        int enemyLostBlood = 0;

        //敌方参赛英雄能量
        int enemyPower = 0;

        //神机甲类型
        int enemyClassTyp = 0;

        // Only the winner's hp and power are reported, and the loser's stay 0. The winner's units
        // are found by hero id through GetHeroFight. When several units match, the last one's
        // truncated values are kept.
        if (bWin)
        {
            // Uses the round-start snapshot, not the live counter. For example, when player slot 1
            // loses, MineHeroDeadNum is already 2 but _mineHeroDeadNum is still 1.
            mineHeroId = m_mineHerosIds[ms_uMineHeroIndex][_mineHeroDeadNum];
            List<FightBase> list = CharacterInMap.GetHeroFight(mineHeroId, Enum_EntitySide.Mine);
            for (int i = 0; i < list.Count; ++i)
            {
                FightBase army = list[i];
                mineLostBlood = (int)army.m_CharData.m_fCurHp;
                minePower = (int)army.m_HeroFightData.m_fCurPower;
                enemyHeroId = m_enemyHerosIds[ms_uEnemyHeroIndex][_enemyHeroDeadNum];
                enemyLostBlood = 0;
                enemyPower = 0;
            }
        }
        else
        {
            mineHeroId = m_mineHerosIds[ms_uMineHeroIndex][_mineHeroDeadNum];
            mineLostBlood = 0;
            minePower = 0;
            enemyHeroId = m_enemyHerosIds[ms_uEnemyHeroIndex][_enemyHeroDeadNum];
            List<FightBase> enemyHeroList = CharacterInMap.GetHeroFight(enemyHeroId, Enum_EntitySide.Enemy);
            for (int i = 0; i < enemyHeroList.Count; ++i)
            {
                FightBase army = enemyHeroList[i];
                enemyLostBlood = (int)army.m_CharData.m_fCurHp;
                enemyPower = (int)army.m_HeroFightData.m_fCurPower;
            }
        }

        // The arguments go to C2S_TOWER_COMPLETE in this order: role id, pass id, status and win
        // flag, then the player's id, hp, power and type, then the enemy's. Both type values are
        // always 0.
        ArrayList list1 = new ArrayList() { 
            RoleData.m_iRoleId,
            mrgdId,
            mrgdStatus,
            bPlayerWin,
            mineHeroId,
            mineLostBlood,
            minePower,
            mineClassTyp,
            enemyHeroId,
            enemyLostBlood,
            enemyPower,
            enemyClassTyp
        };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_TOWER_COMPLETE, list1);
    }

    #endregion
}
