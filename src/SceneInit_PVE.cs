/*
 * Sets up and runs a PVE battle. SceneInit.m_iBattleType selects which of four config tables
 * supplies the stage row. SetSceneData reads enemy stats, hero lists, soldier win/lose conditions
 * and timed reinforcements from that row, so SetPassInfoCfg must run before any other reader.
 * StartBronHero spawns the display heroes and starts a once-per-second tick that counts battle
 * seconds and launches reinforcement coroutines when their SpawnTime is reached. Invoke timers
 * bound the win/lose conditions, OnDestroy cancels every pending invoke, and SendMessage reports
 * stars and the chosen heroes to the server.
 */
using Assets.Code.RefreshSoldier;
using Assets.Code.Scene;
using Assets.Code.Army;
using Assets.Code.Load;
using Assets.Code.MapWidthLimit;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneInit_PVE : SceneBase
{
    /// <summary>
    /// 关卡信息
    /// </summary>
    public ConfigRow m_PassInfoCfg;

    // 当前生成我方英雄ID1
    int m_uCurSpawnHeroIDOne = 0;
    // 当前生成我方英雄ID2
    int m_uCurSpawnHeroIDTwo = 0;
    // 值为-1 时不调用
    int m_uInvokeSpawnHeroIDOne = -1;
    int m_uInvokeSpawnHeroIDTwo = -1;
    /// <summary>
    /// The repeating tick starts after base.StartBronHero and first fires one second later, then
    /// every second, so m_uCurTime roughly counts battle seconds. The camera's boss flag comes from
    /// m_uShowBossID, which is -1 when ShowBoss is blank.
    /// </summary>
    public override void StartBronHero(int uIndex)
    {
        PoolHandler.GetInst().spawnPool.Spawn("PRE_SceneItem", transform);
        MainController.sceneCamera.PlayBattleStart(m_uShowBossID > 0);
        // 出生开始刷兵英雄
        CSCityStartSpawnHeroMgr.SpawnHero();
        // 出生我方英雄用于显示的模型
        m_sceneDeploy.BornHero(Enum_EntitySide.Mine,true);
        // 出生敌方英雄用于显示的模型
        m_sceneDeploy.BornHero(Enum_EntitySide.Enemy, true);
        m_sceneDeploy.InitScene_PVE();
        base.StartBronHero(uIndex);
        InvokeRepeating("CheckInvokeSpawnHero",1,1);
    }

    /// <summary>
    /// 是否调用刷兵
    /// </summary>
    void CheckInvokeSpawnHero()
    {
        // Ticks while m_bIsChangeBattle is set add nothing to the clock, so they do not count
        // toward any SpawnTime.
        if (m_bIsChangeBattle) return;
        ++m_uCurTime;
        CheckSpawnHero();
    }
    public override void BornNextHero()
    {
        // 出生下一波敌方英雄模型
        m_sceneDeploy.BornHero(Enum_EntitySide.Enemy,false);
    }
    /// <summary>
    /// 设置关卡数据
    /// </summary>
    protected override void SetSceneData()
    {
        m_mapsCfg = ConfigData.GetValue("Scene_Common", SceneInit.m_sceneObjName);
        // Must come before every m_PassInfoCfg read below; it also sets the auto-battle flag and
        // the scene effect.
        SetPassInfoCfg();
		
		AddPowerManger.PowerRuleCfg = ConfigData.GetValue("SkillPower_Common", m_PassInfoCfg.GetValue("PowerRule"));
        // int.Parse and float.Parse throw on blank or malformed cells, so these stage columns must
        // be filled.
        m_iEnemyHeroQuality = int.Parse(m_PassInfoCfg.GetValue("Quality"));
        m_iEnemyHeroStarLevel = int.Parse(m_PassInfoCfg.GetValue("StarLevel"));
        m_iEnemyLevel = int.Parse(m_PassInfoCfg.GetValue("Level"));

        m_fATKDifficulty = float.Parse(m_PassInfoCfg.GetValue("ATKDifficulty"));
        m_fDEFDifficulty = float.Parse(m_PassInfoCfg.GetValue("DEFDifficulty"));
        m_fHPDifficulty = float.Parse(m_PassInfoCfg.GetValue("HPDifficulty"));
        m_fPropertyFactor = float.Parse(m_PassInfoCfg.GetValue("PropertyFactor"));
        SetWinBySoldier(m_PassInfoCfg.GetValue("WinBySoldier"));
        SetLoseBySoldier(m_PassInfoCfg.GetValue("LoseBySoldier"));
        // Called for index 0 and then 1: each call appends one list, and uIndex must match that
        // list's position.
        SetEnemyHeroId(0);
        SetEnemyHeroId(1);
        m_uShowBossID = !m_PassInfoCfg.GetValue("ShowBoss").Equals(string.Empty)? int.Parse(m_PassInfoCfg.GetValue("ShowBoss")) : -1;
        // Unlike SetEnemyHeroId, this appends an empty list even for a blank column, which keeps
        // index 1 aligned.
        SetEnemyStartSpawnHeroId(0);
        SetEnemyStartSpawnHeroId(1);
        SetMineHeroId(0);
        SetInvokeSpawnHero();
        // Ambush reinforcements are read only for the City battle type.
        if (SceneInit.m_iBattleType == (int)Enum_BattleType.Enum_City)
        {
            SetAmbushSpawnHero();
        }
    } 
    /// <summary>
    /// 设置调用刷兵
    /// </summary>
    void SetInvokeSpawnHero()
    {
        string strHeroOne = m_PassInfoCfg.GetValue("InvokeSpawnHero");
        string strHeroTwo = m_PassInfoCfg.GetValue("InvokeSpawnHeroTwo");
        // A blank column leaves the ID at -1, which CheckSpawnHero treats as no timed
        // reinforcements for that enemy hero.
        if (!strHeroOne.Equals(string.Empty))
        {
            m_uInvokeSpawnHeroIDOne = int.Parse(strHeroOne);
        }
        if (!strHeroTwo.Equals(string.Empty))
        {
            m_uInvokeSpawnHeroIDTwo = int.Parse(strHeroTwo);
        }
        // Both IDs, -1 included, are passed to the spawn manager, and its result fills
        // m_enemyInvokeHeroIDs.
        m_enemyInvokeHeroIDs = CSCitySpawnHeroMgr.GetInvokeSpawnHero(m_uInvokeSpawnHeroIDOne,m_uInvokeSpawnHeroIDTwo);
    }
    /// <summary>
    /// 设置剿匪设定刷兵
    /// </summary>
    void SetAmbushSpawnHero()
    {
        string strHero = m_PassInfoCfg.GetValue("AmbushSpawnHero");
        // A non-blank AmbushSpawnHero also turns on m_bBattleShowAddEnemy.
        if (!strHero.Equals(string.Empty))
        {
            m_uAmbushSpawnHero = int.Parse(strHero);
            m_bBattleShowAddEnemy = true;
        }
        
    }

    /// <summary>
    /// 设置敌方胜利条件
    /// </summary>
    /// <param name="sWinBySoldier">武将id,时间(秒),剩余血量百分比</param>
    void SetWinBySoldier(string sWinBySoldier)
    {
        // Expects 'heroId,seconds,hpPercent'; for example '3001,60,50' keeps the condition active
        // for 60 seconds. All three parts are required, or the indexing or parsing throws.
        if (sWinBySoldier.Equals(string.Empty))
            return;
        m_bWinBySoldier = true;
        string[] sWinBySoldiers = sWinBySoldier.Split(',');
        m_uWinBySoldierID = int.Parse(sWinBySoldiers[0]);
        m_fWinBySoldierTime = float.Parse(sWinBySoldiers[1]);
        m_fWinBySoldierHp = float.Parse(sWinBySoldiers[2]);
        // The flag stays true only until this Invoke fires after m_fWinBySoldierTime seconds and
        // clears it.
        Invoke("InvokeWinBySoldier", m_fWinBySoldierTime);
    }
    void InvokeWinBySoldier()
    {
        m_bWinBySoldier = false;
    }
    /// <summary>
    /// 设置敌方失败条件
    /// </summary>
    /// <param name="sLoseBySoldier">武将id,时间(秒),剩余血量百分比</param>
    void SetLoseBySoldier(string sLoseBySoldier)
    {
        if (sLoseBySoldier.Equals(string.Empty))
            return;
        m_bLoseBySoldier = true;
        string[] sWinBySoldiers = sLoseBySoldier.Split(',');
        m_uLoseBySoldierID = int.Parse(sWinBySoldiers[0]);
        m_fLoseBySoldierTime = float.Parse(sWinBySoldiers[1]);
        m_fLoseBySoldierHp = float.Parse(sWinBySoldiers[2]);
        Invoke("InvokeLoseBySoldier", m_fLoseBySoldierTime);
    }
    void InvokeLoseBySoldier()
    {
        m_bLoseBySoldier = false;
        StateBase sb = CSArmyMgr.GetCaptain(SceneInit.GetInst()._sceneBase.m_uLoseBySoldierID,Enum_EntitySide.Enemy);
        // Fails the game if the enemy captain with that ID still exists and its HP percentage is
        // above the threshold. For example, 600/1000 HP gives 60, so a threshold of 50 triggers
        // GameFailure; a missing captain or missing char data does nothing.
        if (sb!=null&&sb._charData!=null&&sb._charData.m_fCurHp / sb._charData.m_fMaxHp * 100f > SceneInit.GetInst()._sceneBase.m_fLoseBySoldierHp)
        {
            SceneInit.GetInst()._sceneBase.GameFailure();
        }
    } 

    /// <summary>
    /// 设置敌方英雄Id
    /// </summary>
    /// <param name="uIndex">0第一个敌方英雄,1第二个敌方英雄</param>
    protected override void SetEnemyHeroId(int uIndex)
    {
        string strHero = string.Empty;
        switch (uIndex)
        {
            case 0:
                // Comma-separated NPC IDs, at least uCharNum of them, where 0 marks an empty slot.
                strHero = m_PassInfoCfg.GetValue("PassHero");
                break;
            case 1:
                strHero = m_PassInfoCfg.GetValue("PassHeroTwo");
                break;
        }
        // A blank column returns without appending, so no list is added for this index.
        if (strHero == null || strHero.Equals(string.Empty))
                return;
        string[] strHeros = strHero.Split(',');
        m_enemyHerosIds.Add(new List<int>());
        m_enemyFreakIds.Add(new List<int>());
        for (int i = 0; i < uCharNum; i++)
        {
            m_enemyFreakIds[uIndex].Add(int.Parse(strHeros[i]));
            // Non-zero NPC IDs are mapped to their HeroID through NPC_Common. For example,
            // '5001,0,…' stores 5001 plus its HeroID for the first slot, and 0 and 0 for the
            // second.
            m_enemyHerosIds[uIndex].Add(m_enemyFreakIds[uIndex][i] != 0 ? int.Parse(ConfigData.GetValue("NPC_Common", strHeros[i], "HeroID")) : 0);
        }
    }
    /// <summary>
    /// 设置敌方英雄出生刷兵
    /// </summary>
    /// <param name="uIndex">0第一个敌方英雄,1第二个敌方英雄</param>
    protected override void SetEnemyStartSpawnHeroId(int uIndex)
    {
        string strHero = string.Empty;
        switch (uIndex)
        {
            case 0:
                strHero = m_PassInfoCfg.GetValue("StartSpawnHeroOne");
                break;
            case 1:
                strHero = m_PassInfoCfg.GetValue("StartSpawnHeroTwo");
                break;
        }
        if (strHero == null || strHero.Equals(string.Empty))
        {
            m_enemyStartSpawnIds.Add(new List<int>());
                return;
        }

        string[] strHeros = strHero.Split(',');
        m_enemyStartSpawnIds.Add(new List<int>());
        int iCount = strHeros.Length;
        // Every entry is kept, so this list's length follows the column rather than uCharNum.
        for (int c = 0; c < iCount; c++)
        {
            m_enemyStartSpawnIds[uIndex].Add(int.Parse(strHeros[c]));
        }
    }
    /// <summary>
    /// 设置关卡信息
    /// </summary>
    void SetPassInfoCfg()
    {
        // Each PVE battle type reads its stage row from its own table, keyed by the pass ID as a
        // string.
        switch (SceneInit.m_iBattleType)
        {
            case (int)Enum_BattleType.Enum_City:
                m_PassInfoCfg = ConfigData.GetValue("City_Common", SceneInit.m_PassId.ToString());
                break;
            case (int)Enum_BattleType.Enum_ChuangGuan:
                m_PassInfoCfg = ConfigData.GetValue("EliteBattle_Common", SceneInit.m_PassId.ToString());
                break;
            case (int)Enum_BattleType.Enum_ChuWai:
                m_PassInfoCfg = ConfigData.GetValue("OutputGame_Common", SceneInit.m_PassId.ToString());
                break;
            case (int)Enum_BattleType.Enum_WuShuang:
                m_PassInfoCfg = ConfigData.GetValue("CountryGame_Common", SceneInit.m_PassId.ToString());
                break;
            default:
                Debug.LogError("m_iBattleType is Error");
                break;
        }
		// Auto battle opens when the lock check returns 1 or 2 (asked once: the check that
		// unlocks answers 2, and any later one 1), or when this stage is already cleared with 3
		// stars.
		SceneInit.m_bAutoOpen = Lock.OnClickCheckLock((int)ELockType.Enum_AutoBattleButton) != 0
		|| (BattleData.GetChaperInfo(SceneInit.m_PassId,SceneInit.m_iBattleType) !=null && BattleData.GetChaperInfo(SceneInit.m_PassId,SceneInit.m_iBattleType).iStar == 3);
        // A blank SceneEffectID means no scene effect is set.
        string strSceneEffectID = m_PassInfoCfg.GetValue("SceneEffectID");
        if (!strSceneEffectID.Equals(string.Empty))
        {
            SetSceneEffect(strSceneEffectID);
        }
    }
    /// <summary>
    /// 设置场景对象
    /// </summary>
    protected override void SetSceneObj()
    {
        // The instance scene object is reparented under this scene root and activated before its
        // SceneDeploy is initialised for PVE; StartBronHero and BornNextHero then use
        // m_sceneDeploy.
        m_SceneObj = SCR_InstanceScene.f_Instance.gameObject;
        m_SceneObj.transform.SetParent(transform);
        m_SceneObj.SetActive(true);
        m_sceneDeploy = m_SceneObj.GetComponent<SceneDeploy>();
        m_sceneDeploy.AwakeInit_PVE();

    }
    /// <summary>
    /// 是否显示剧情面板
    /// </summary>
    /// <returns></returns>
    public override bool BShowPromptPanel()
    {
        string strPromptHero = m_PassInfoCfg.GetValue("PromptHero");
        string strTalkId = m_PassInfoCfg.GetValue("TalkId");
        string strText = m_PassInfoCfg.GetValue("PromptText");
        // Only TalkId decides whether the prompt panel appears; PromptText is passed along with
        // it.
        if (strTalkId != null && !strTalkId.Equals(string.Empty))
        {
            //剧情面板
            CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("FightPromptMainPanel", Vector3.zero, BattleUIManger.GetInst()._SceneShade.transform);
            // The panel is created first and then driven through FightPromptMainPanel.GetInst();
            // returning true tells the caller the panel is up.
            ShowPromptPanel(int.Parse(strTalkId), strText);
            return true;
        }
        return false;
    }
    /// <summary>
    /// 显示剧情面板
    /// </summary>
    void ShowPromptPanel(int sId, string sTxt)
    {
        FightPromptMainPanel.GetInst().ShowBlackPanel(sId, sTxt, FightPromptMainPanel.TypeOrder.FirstTalk, true);
    }
    /// <summary>
    /// 是否播放进入镜头动画
    /// </summary>
    /// <returns></returns>
    public override bool BPlayCameraAni()
    {
        // These capability overrides answer true for every PVE battle type; SceneInit_PVP instead
        // returns m_IsRobot from BEnemyIsRobot.
        return true;
    }
    /// <summary>
    /// 技能是否能将武将击退
    /// </summary>
    /// <returns></returns>
    public override bool BSkillHitToRepulse()
    {
        return true;
    }
    /// <summary>
    /// 是否读取英雄攻击范围
    /// </summary>
    /// <returns></returns>
    public override bool BGetViewRangeToCfg()
    {
        return true;
    }
    /// <summary>
    /// 武将是否只能被攻击
    /// </summary>
    /// <returns></returns>
    public override bool BHeroBeHitByToBeAttack()
    {
        return true;
    }
    /// <summary>
    /// 兵是否只能被攻击
    /// </summary>
    /// <returns></returns>
    public override bool BSoldierBeHitByToBeAttack()
    {
        return true;
    }
    /// <summary>
    /// 是否控制AI CHARDATA.USEPOWER
    /// </summary>
    /// <returns></returns>
    public override bool BControlAiPlayer()
    {
        return true;
    }
    /// <summary>
    /// 是否是机器人
    /// </summary>
    /// <returns></returns>
    public override bool BEnemyIsRobot()
    {
        return true;
    }
    /// <summary>
    /// 是否读取配置表中兵数
    /// </summary>
    /// <returns></returns>
    public override bool BReadSoldierCount()
    {
        return true;
    }
    /// <summary>
    /// 发送战果
    /// </summary>
    protected override IEnumerator SendMessage()
    {
        yield return new WaitForSeconds(3.5f);
        // Stars drop by one per dead friendly hero but never go below 1: 0 dead gives 3, 1 gives
        // 2, and 2 or more give 1.
        int StarNum = Mathf.Max(3 - SceneInit.GetInst().GetMineHeroDeadNum(), 1);
        int soldier = 0;
        // Values are sent in this order: role, zone, pass, stars, battle type, a soldier count
        // fixed at 0, then the five selected heroes from HeroChoice.Select.
        ArrayList paramList = new ArrayList() { RoleData.m_iRoleId, SceneInit.m_ZoneId, SceneInit.m_PassId, StarNum, SceneInit.m_iBattleType, soldier,
            HeroChoice.Select[0],HeroChoice.Select[1],HeroChoice.Select[2],HeroChoice.Select[3],HeroChoice.Select[4]};
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_BATTLE_RESULT, paramList, true, false);
    }
    /// <summary>
    /// 游戏失败
    /// </summary>
    public override void GameFailure()
    {
        base.GameFailure();
    }

    /// <summary>
    /// 检查是否调用刷兵
    /// </summary>
    public override void CheckSpawnHero()
    {
        // Only the currently active enemy hero's list is checked, and -1 means that hero has no
        // timed reinforcements.
        if (ms_uEnemyHeroIndex == 0 && m_uInvokeSpawnHeroIDOne != -1)
        {
            List<ConfigRow> SpawnHerosOne = CSCitySpawnHeroMgr.ms_dicInvokeRefreshSoldier[m_uInvokeSpawnHeroIDOne];
            int iCount = SpawnHerosOne.Count;
            // The cursor advances once for each row started. When rows are sorted by SpawnTime,
            // the due rows form a prefix and each starts once: times 3,3,10 start two coroutines
            // at second 3 (cursor 2) and the third at second 10.
            for (int i = m_uCurSpawnHeroIDOne; i < iCount; i++)
            {
                float fSpawnTime = float.Parse(SpawnHerosOne[i].GetValue("SpawnTime"));
                if (m_uCurTime >= fSpawnTime)
                {
                    m_uCurSpawnHeroIDOne++;
                    StartCoroutine(InvokeSpawnSoldier(SpawnHerosOne[i]));
                }
            }
          
         }
        else if(ms_uEnemyHeroIndex==1&&m_uInvokeSpawnHeroIDTwo!=-1)
         {
            List<ConfigRow> SpawnHerosTwo = CSCitySpawnHeroMgr.ms_dicInvokeRefreshSoldier[m_uInvokeSpawnHeroIDTwo];
            int iCount = SpawnHerosTwo.Count;
            for (int i = m_uCurSpawnHeroIDTwo; i < iCount; i++)
            {
                float fSpawnTime = float.Parse(SpawnHerosTwo[i].GetValue("SpawnTime"));
                if (m_uCurTime >= fSpawnTime)
                {
                    m_uCurSpawnHeroIDTwo++;
                    StartCoroutine(InvokeSpawnSoldier(SpawnHerosTwo[i]));
                }
            }
        }
    }
    IEnumerator InvokeSpawnSoldier(ConfigRow spawnHero)
    {
        // Delay between creating consecutive units, read once per coroutine.
        float fHeroTime = float.Parse(ConfigData.GetValue("InitValues_Common", "CREATE_ONE_SOLDIER_TIME", "Value"));
        int uHeroID = int.Parse(spawnHero.GetValue("SpawnHeroID"));
        int uHeroNum = int.Parse(spawnHero.GetValue("SpawnHeroNum"));
        // Each row spawns SpawnHeroNum copies of the hero, each with its own position and ArmyNum
        // armies.
        for (int kh = 0; kh < uHeroNum; kh++)
        {
            ConfigRow info = ConfigData.GetValue("Hero_Common", uHeroID.ToString());
            int uSoldierNum = int.Parse(info.GetValue("SoldierNum"));
            int uArmyNum = int.Parse(info.GetValue("ArmyNum"));
            int uArmyRadius = int.Parse(info.GetValue("ArmyRadius"));
            // Enemy hero index 1 spawns further along X by ms_fMoveDis, while index 0 uses the
            // base X; Z is random between the map lines, one unit inside each.
            float fAllDis = ms_uEnemyHeroIndex == 0 ? 0 :SCR_MapWidthLimit.ms_instance.ms_fMoveDis;
            float fPosX =  SCR_MapWidthLimit.ms_instance.m_fSpawnEnemyHeroPosX + fAllDis * ms_uEnemyHeroIndex;
            float fPosZ = Random.Range(SCR_MapWidthLimit.ms_instance._fDownLinePosZ + 1, SCR_MapWidthLimit.ms_instance._fUpLinePosZ - 1);
            Vector3 vecPos = new Vector3(fPosX, 0, fPosZ);
            for (int i = 0; i < uArmyNum; i++)
            {
                // The branch depends on integer division. SoldierNum 20 with ArmyNum 2 gives 10
                // per army, meaning a captain plus 9 soldiers; a quotient of exactly 1 creates
                // only the captain. A quotient of 0 takes the multi branch with uCount -1, so no
                // soldiers are made.
                FightBase fight = null;
                // 单兵武将
                if (uSoldierNum / uArmyNum == 1)
                {
                    fight = CSCityStartSpawnHeroMgr.CreateOneHero(uHeroID, uHeroID, Enum_EntitySide.Enemy, true, vecPos, false, true,0,-1, false);
                    CSArmy army = CSArmyMgr.InitArmy(uHeroID, Enum_EntitySide.Enemy, fight, false);
                    fight.m_army = army;
                    if (army.m_captain == null)
                    {
                        CSArmyMgr.SetCaptain(fight, army);
                    }
                    CSArmyMgr.AddArmyMember(fight, army);
                    fight.m_StateHandler.m_bJoinGame = true;
                    fight.m_bAddHp = false;
                    fight.m_bNoSkillSoldier = false;
                    // The army is marked attackable and its effect is switched only after this
                    // delay.
                    yield return new WaitForSeconds(fHeroTime);
                    army.m_bIsBeAttacked = true;
                    CSCityStartSpawnHeroMgr.ChangeHeroEffect(fight.m_army);

                }
                // 多兵武将
                else
                {
                    fight = CSCityStartSpawnHeroMgr.CreateOneHero(uHeroID, uHeroID, Enum_EntitySide.Enemy, true, vecPos, false, true, 0, -1, false);
                    CSArmy army = CSArmyMgr.InitArmy(uHeroID, Enum_EntitySide.Enemy, fight, false);
                    fight.m_army = army;
                    if (army.m_captain == null)
                    {
                        CSArmyMgr.SetCaptain(fight, army);
                    }
                    CSArmyMgr.AddArmyMember(fight, army);
                    // Multi-unit armies are numbered from 1 by their index within this hero's
                    // ArmyNum.
                    army.uID = i + 1;
                    fight.m_StateHandler.m_bJoinGame = true;
                    fight.m_bAddHp = false;
                    fight.m_bNoSkillSoldier = false;
                    int uCount = uSoldierNum / uArmyNum - 1;
                    yield return new WaitForSeconds(fHeroTime);
                    // With a blank m_sSoldierGroup every soldier is the hero itself. Otherwise
                    // 'id,count;id,count' expands in order: '2001,3;2002,6' gives three 2001 then
                    // six 2002. Only the first uCount entries are used, so the counts must sum to
                    // at least uCount.
                    List<int> listHeroID = new List<int>();
                    // 士兵生成
                    if (fight.m_CharData.m_sSoldierGroup.Equals(string.Empty))
                    {
                        for (int a = 0; a < uCount; a++)
                        {
                            listHeroID.Add(uHeroID);
                        }
                    }
                    else
                    {
                        string[] strSoldierGroup = fight.m_CharData.m_sSoldierGroup.Split(';');
                        for (int a = 0, c = strSoldierGroup.Length; a < c; a++)
                        {
                            string[] SoldierGroup = strSoldierGroup[a].Split(',');
                            for (int t = 0; t < int.Parse(SoldierGroup[1]); t++)
                            {
                                listHeroID.Add(int.Parse(SoldierGroup[0]));
                            }
                        }
                    }

                    for (int j = 0; j < uCount; j++)
                    {
                        vecPos.x = Random.Range(vecPos.x - uArmyRadius / 2f + 0.5f, vecPos.x + uArmyRadius / 2f - 0.5f);
                        vecPos.z = Random.Range(vecPos.z - uArmyRadius / 2f + 0.5f, vecPos.z + uArmyRadius / 2f - 0.5f);
                        fight = CSCityStartSpawnHeroMgr.CreateOneHero(listHeroID[j], uHeroID, Enum_EntitySide.Enemy, true, vecPos, false, true, listHeroID[j] == uHeroID?0: uHeroID,-1,false);
                        fight.m_army = army;
                        CSArmyMgr.AddArmyMember(fight, army);
                        fight.m_StateHandler.m_bJoinGame = true;
                        fight.m_bAddHp = false;
                        fight.m_bNoSkillSoldier = false;
                        yield return new WaitForSeconds(fHeroTime);
                    }
                    // The army becomes attackable only after all its soldiers exist. fight is now
                    // the last unit created (the captain when uCount is 0), whose m_army is this
                    // army.
                    army.m_bIsBeAttacked = true;
                    CSCityStartSpawnHeroMgr.ChangeHeroEffect(fight.m_army);
                }
            }

        }
    }
    void Update()
    {
        // Runs only while both battle-show flags are set. It tracks the enemy char whose ID comes
        // from TIGER_TANK_ID, and clearing m_bBattleShowWallAni below makes the wall animation
        // play once.
        if (!m_bBattleShow) return;
        if (!m_bBattleShowWallAni) return;
        int iCharId = int.Parse(ConfigData.GetValue("InitValues_Common", "TIGER_TANK_ID", "Value"));
        List<CSArmy> army = CSArmyMgr.GetArmyByCharID(iCharId, Enum_EntitySide.Enemy);
        if (army.Count == 0) return;
        // Triggers when the first matching army's centre comes within 8.3 units of the fixed point
        // (78,0,12).
        if (Vector3.Distance(army[0].m_center.transform.position, new Vector3(78, 0, 12)) < 8.3f)
        {
            SCR_InstanceScene.f_Instance._BattleShowWall.enabled = true;
            SCR_InstanceScene.f_Instance._BattleShowWall.Play("ANI_XZ@posui");
           m_bBattleShowWallAni = false;
        }
    }
    void OnDestroy()
    {
        // Stops the repeating spawn tick and any pending win/lose timers started with Invoke.
        CancelInvoke();
    }
}
