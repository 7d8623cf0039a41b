/*
 * Prepares the heroes and monster camps laid out under a battle map. AwakeInit sorts the child
 * SpawnHero slots into mine and enemy lists and fills them with character ids from SceneInit. The
 * PVE entry point first reads the pass's camp list and hides unused enemy camps. BornHero and
 * BronHero later create characters in those slots, while InitScene_PVE configures each Camp and
 * then polls, activating the next camp whenever no enemies are fighting.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SceneDeploy : MonoBehaviour
{
    public List<SpawnHero> m_HeroMine= new List<SpawnHero>();
    public List<SpawnHero> m_HeroEnemy = new List<SpawnHero>();
    public Camp[] m_Camps;   	
    public GameObject FllowCameraEffect;
    public GameObject[] Maps;
    public GameObject[] EnemyCamps;
    private int _iCampsNum=0;
    private float _iCheckTime = 0.1f;
    private Vector3 _VerPoint;
    private string[] campId;
//初始化时候加载编队战斗
    public void AwakeInit_PVE()
    {
        // campId must be set before InitScene_PVE runs, because SetSoldierSpawnEnemy reads it.
        campId = SetEnemyCampInfo(SceneInit.GetInst().GetPassInfoCfg());
        AwakeInit();
    }
//初始化时候加载其他战斗
    public void AwakeInit()
    {
        SpawnHero[] arrHero = GetComponentsInChildren<SpawnHero>();

	    for (int i = 0; i < arrHero.Length; ++i)
		{
            // Any side other than Mine goes to the enemy list, so slot order within each list
            // follows the child order.
            if (Enum_EntitySide.Mine == arrHero[i].m_eSide)
            {
                m_HeroMine.Add(arrHero[i]);
            }
            else
            {
                m_HeroEnemy.Add(arrHero[i]);
            }
		}
        SetHeroEnemy(SceneInit.GetInst().GetEnemyHerosIds(SceneBase.ms_uEnemyHeroIndex),SceneInit.GetInst().GetEnemyFreakIds(SceneBase.ms_uEnemyHeroIndex));
        SetHeroMine(SceneInit.GetInst().GetMineHerosIds(SceneBase.ms_uMineHeroIndex));
        SetFllowCameraEffect();
    }
//设置敌人上阵主角;
    public void SetHeroEnemy(List<int> charIds,List<int> npcIds)
    {
        // Slot j takes charIds[j] and, when NPC ids are given, npcIds[j], so both lists need at
        // least as many entries as m_HeroEnemy.
        for (int j = 0; j < m_HeroEnemy.Count; j++)
        {
            if (null != m_HeroEnemy[j])
            {
                m_HeroEnemy[j].m_iCharId = charIds[j];
                if (null != npcIds && npcIds.Count > 0)
                    m_HeroEnemy[j].m_iNPCId = npcIds[j];
            }
        }
    }
//设置自己上阵主角；
	// ReSharper disable once UnusedMember.Local
    private void SetHeroMine(List<int> charIds)
    {
        bool bRobot = false;
        for (int i = 0; i < m_HeroMine.Count; ++i)
        {
		    
            // A zero id leaves that slot's current values untouched.
            if (null != m_HeroMine[i]&&charIds[i]!=0)
            {
                m_HeroMine[i].m_iCharId = charIds[i];
                if (!bRobot)
//主角
                    m_HeroMine[i].m_bControl = true;
            }
        }
    }
//设置跟随玩家的效果；
    private void SetFllowCameraEffect()
    {
        if (FllowCameraEffect != null)
        {
            // Parenting to the main camera's parent with a fixed local offset and a -40 degree
            // pitch keeps the effect moving with the camera rig.
            FllowCameraEffect.transform.SetParent(MainController.Main_Camera.transform.parent);
            FllowCameraEffect.transform.localPosition = new Vector3(0, -0.69f, 40.398f);
            FllowCameraEffect.transform.localRotation = Quaternion.Euler(new Vector3(-40, 0, 0));
        }
    }
//生成；
    IEnumerator CreateCharacter(Enum_EntitySide side,bool bBattleStart)
    {
   
	    // Slots are created in list order with their index, and the side-specific callbacks and
	    // triggers run only after every slot has been created.
	    List<SpawnHero> spawnHero = (Enum_EntitySide.Mine == side)? m_HeroMine : m_HeroEnemy;
        for (int i = 0; i < spawnHero.Count; ++i)
        {
            if (null != spawnHero[i] && spawnHero[i].m_iCharId != 0)
            {
                spawnHero[i].CreateChar(i);
            }
        }
        if (Enum_EntitySide.Mine == side)
            SceneInit.GetInst()._sceneBase.InitSkillCallBack();
        else
            TriggerManager.GetInst().HandleEnemyHeroBorn();
        List<int> HeroId;
        if (Enum_EntitySide.Mine == side)
        {
            HeroId = SceneInit.GetInst().GetMineHerosIds(SceneBase.ms_uMineHeroIndex);
        }
        else 
        {
            HeroId = SceneInit.GetInst().GetEnemyHerosIds(SceneBase.ms_uEnemyHeroIndex);
        }
        TriggerManager.GetInst().CardHeroAttendTrigger(HeroId, side);

       SceneInit.GetInst()._sceneBase.UpdateHeroPos(bBattleStart,side);
        // All work happens before this single yield, so everything is done within the frame in
        // which BornHero starts the coroutine.
        yield return null; 
    }
    public void BornHero(Enum_EntitySide side,bool bBattleStart=true)
    {
        StartCoroutine(CreateCharacter(side, bBattleStart));
    }

    /// <summary>
    /// Only slot 0 of the side is used. On a first birth it sets the slot's data and creates it,
    /// logging an error and stopping when CharId is 0. Otherwise the existing slot is created
    /// again.
    /// </summary>
    public void BronHero(Enum_EntitySide side, int CharId, int NPCId, bool bControl, bool bfirstBorn)
    {
        List<SpawnHero> spawnHero = (Enum_EntitySide.Mine == side) ? m_HeroMine : m_HeroEnemy;
        if (null != spawnHero[0] )
        {
            if (bfirstBorn)
            {
                if (CharId==0)
                {
                    Debug.LogError("Enemy hero is none");
                    return;
                }
                spawnHero[0].SetData(CharId,NPCId,bControl);
                spawnHero[0].CreateChar(-1);
            }
            else
                spawnHero[0].AgainCerateChar();
        }

    }
//初始化怪物位置；
    public void InitScene_PVE()
    {
        SetSoldierSpawnEnemy();
        _VerPoint = m_Camps[0].transform.position + new Vector3(0, 0, 1);
        float checkTime = 0f;
        // Active is polled every _iCheckTime seconds, starting immediately.
        InvokeRepeating("Active", checkTime, _iCheckTime);
    }
    public void InitScene_FTG()
    {
        EnemyCamps[0].SetActive(false);
        EnemyCamps[1].SetActive(false);
        GetComponentInChildren<Camp>().gameObject.SetActive(false);
    }
    void SetSoldierSpawnEnemy()
    {
        // Camp i gets the NPCCamp_Client row for campId[i], so campId needs an entry for every
        // Camp in m_Camps.
        Dictionary<int, ConfigRow> tmpConfigTable = new Dictionary<int, ConfigRow>();
        for (int i = 0; i < campId.Length; i++)
        {
            tmpConfigTable.Add(i, ConfigData.GetValue("NPCCamp_Client", campId[i]));
        }
        for (int i = 0; i < m_Camps.Length; i++)
        {
            if (null != m_Camps[i])
            {
                m_Camps[i].InitSpawn(tmpConfigTable[i]);
            }
        }

        tmpConfigTable.Clear();
        tmpConfigTable = null;
    }
//界面显示时播放动画，检测生成怪物；
// ReSharper disable once UnusedMember.Local
    private void Active()
    {
        // Polling stops as soon as the game is over.
        if (MainController.bGameOver)
        {
            CancelInvoke("Active");
            return;
        }
        if (CharacterInMap.GetCharacterFight(Enum_EntitySide.Enemy, false, true).Count == 0 && CharacterInMap.m_EnemyCamp == null)
        {
            // A camp whose parent is hidden is skipped but still counts, so the index always
            // advances. After the last camp the reminder panel is shown, if present, and polling
            // stops.
            if (m_Camps[_iCampsNum].transform.parent.gameObject.activeSelf)
                m_Camps[_iCampsNum].ActivateCamp();
            ++_iCampsNum;
            if (_iCampsNum >= m_Camps.Length)
            {
                if(ReminderPanel.GetInst() != null)
                    ReminderPanel.GetInst().GetReminder();
                CancelInvoke("Active");
            }
        }
    }
//读取怪物对应的怪堆集合
    private string[] SetEnemyCampInfo(ConfigRow Cfg)
    {
        // Example: a CampsId of "101,102" gives two ids, so only EnemyCamps[2] is hidden when
        // three exist. A single id hides EnemyCamps[0] and EnemyCamps[1].
        string strCampInfo = Cfg.GetValue("CampsId");
        string[] campInfoArray = strCampInfo.Split(',');
        if (campInfoArray.Length == 1)
        {
            EnemyCamps[0].SetActive(false);
            EnemyCamps[1].SetActive(false);
        }
        else if (campInfoArray.Length == 2)
        {
            if (EnemyCamps.Length == 3)
            {
                EnemyCamps[2].SetActive(false);
            }
        }

        // Camps are collected after the hiding above. GetComponentsInChildren without arguments
        // skips inactive objects, so any Camp under a hidden enemy camp is left out.
        m_Camps = GetComponentsInChildren<Camp>();
        return campInfoArray;

    }

}
