/*
 * Runs a PVP arena battle from the opponent data in PVPFormationData instead of a stage config
 * row. Opponent stats, both formations, bond levels and batman info all come from there, while the
 * scene and power rule are fixed rows. StartBronHero spawns both sides and calls the base, then
 * wires both skill bars and fires the enemy-born and hero-attend triggers. Only one enemy wave is
 * used, auto fighting is forced on, and both the delayed result and a failure end through
 * PVPPanel.FightEnd.
 */
using Assets.Code.Scene;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SceneInit_PVP : SceneBase
{
    public override void StartBronHero(int uIndex)
    {
        PoolHandler.GetInst().spawnPool.Spawn("PRE_SceneItem", transform);
        // 出生我方英雄
        m_sceneDeploy.BornHero(Enum_EntitySide.Mine, true);
        // 出生敌方英雄
        m_sceneDeploy.BornHero(Enum_EntitySide.Enemy, true);
        SceneButton.f_instance.ShowStartAni();
		base.StartBronHero(uIndex);
		// Skill bar callbacks for both sides and the triggers are set up only after
		// base.StartBronHero.
		SkillBar.GetInst().InitSkillUIButtonCallBack(Enum_EntitySide.Mine,-1);
		SkillBar.GetInst().InitSkillUIButtonCallBack(Enum_EntitySide.Enemy,-1);
		TriggerManager.GetInst().HandleEnemyHeroBorn();
		//event 英雄出场
        TriggerManager.GetInst().TriggerByHeroAttend();
       
    }


    /// <summary>
    /// 设置关卡数据
    /// </summary>
    protected override void SetSceneData()
    {
        // PVP always uses scene row 1012 and power rule power2, whoever the opponent is.
        m_mapsCfg = ConfigData.GetValue("Scene_Common", "1012");
        AddPowerManger.PowerRuleCfg = ConfigData.GetValue("SkillPower_Common", "power2");

        // Quality is clamped to at least 1; the other opponent stats are copied as given.
        m_iEnemyHeroQuality = Mathf.Max(PVPFormationData.m_RobQuality,1);
        m_iEnemyHeroStarLevel = PVPFormationData.m_RobStarLevel;

        m_fATKDifficulty = PVPFormationData.m_RobATKDifficulty;
        m_fDEFDifficulty = PVPFormationData.m_RobDEFDifficulty;
        m_fHPDifficulty = PVPFormationData.m_RobHPDifficulty;
        m_fPropertyFactor = PVPFormationData.m_RobPropertyFactor;
        m_iEnemyLevel = PVPFormationData.m_EnemyLv;


        SetEnemyHeroId(0);       
        SetMineHeroId(0);
		MainController.bIsAutoFighting =true;
    }
    /// <summary>
    /// 设置敌方英雄Id
    /// </summary>
    /// <param name="uIndex">0第一个敌方英雄,1第二个敌方英雄</param>
    protected override void SetEnemyHeroId(int uIndex)
    {
        m_enemyHerosIds.Add(new List<int>());
        m_enemyFreakIds.Add(new List<int>());
        for (int i = 0; i < uCharNum; i++)
        {   
            // Robot opponents supply NPC IDs, which fill m_enemyFreakIds and map to HeroIDs (0 for
            // empty slots). Real opponents supply HeroInfo entries whose iListID is used directly,
            // which leaves m_enemyFreakIds[uIndex] empty.
            if (PVPFormationData.m_IsRobot)
            {
                m_enemyFreakIds[uIndex].Add(PVPFormationData.m_EnemyRobotNpcs[i]);
                m_enemyHerosIds[uIndex].Add(m_enemyFreakIds[uIndex][i] != 0 ? int.Parse(ConfigData.GetValue("NPC_Common", m_enemyFreakIds[uIndex][i].ToString(), "HeroID")) : 0);
            }
            else
            {
                m_enemyHerosIds[uIndex].Add(PVPFormationData.m_EnemyFormation[i] != null ? PVPFormationData.m_EnemyFormation[i].iListID : 0);
            }
        }
        
    }

    protected override void SetMineHeroId(int uIndex)
    {
        m_mineHerosIds.Add(new List<int>());
        // Rebuilt on every call and holds only filled slots: formation IDs 101, empty, 102 give
        // 101,0,102 in m_mineHerosIds and 101,102 here.
        m_mineSceneHerosIds = new List<int>();
        for (int i = 0; i < uCharNum; i++)
        {
            m_mineHerosIds[uIndex].Add(PVPFormationData.m_Formation[i] !=null ? PVPFormationData.m_Formation[i].iListID : 0);
            if (m_mineHerosIds[uIndex][i] != 0)
            {
                m_mineSceneHerosIds.Add(m_mineHerosIds[uIndex][i]);
            }
        }
    }
	
	  /// <summary>
    /// 是否只出场一波敌人
    /// </summary>
    /// <returns></returns>
    public override bool BEnemyOnlyOneSpawnSoldier()
    {
        return true;
    }
    /// <summary>
    /// 是否是机器人
    /// </summary>
    /// <returns></returns>
    public override bool BEnemyIsRobot() { return PVPFormationData.m_IsRobot; }
    /// <summary>
    /// 是否读取配置表中兵数
    /// </summary>
    /// <returns></returns>
    public override bool BReadSoldierCount()
    {
        return true;
    }

    public override int GetFetterLevelForId(int id)
    {
         // Bond level defaults to 1 for any ID without an entry.
         if(PVPFormationData.m_JiBan.ContainsKey(id))
        {
            return PVPFormationData.m_JiBan[id];
        }
        else
        {
            return 1 ;
        }
    }
	public override BatmanInfo GetEnemyBatmanInfo(int CharId)
	{
		return PVPFormationData.m_BatmanDic[CharId];
	}
    public override HeroInfo[] GetEnemyHeroInfos()
    {
        return PVPFormationData.m_EnemyFormation;
    }
    public override string GetUIName()
    {
        return "JJCSceneUI";
    }
	
	//set fight time
	public override int GetFightTimes()
	{
        // The time limit is read from row 1 of PVPGame_Common on every call and must parse as an
        // integer.
        return int.Parse(ConfigData.GetValue("PVPGame_Common", "1", "BattleTimelimit"));
	}

    /// <summary>
    /// 发送战果
    /// </summary>
    protected override IEnumerator SendMessage()
    {
        yield return new WaitForSeconds(3.5f);
         // The delayed result always reports true; a failure reports false from GameFailure, after
         // the base handling.
         PVPPanel.FightEnd(true);
    }
    /// <summary>
    /// 游戏失败
    /// </summary>
    public override void GameFailure()
    {
        base.GameFailure();
        PVPPanel.FightEnd(false);
    }
}
