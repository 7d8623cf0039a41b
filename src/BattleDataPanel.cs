/*
 * Shows per-hero battle statistics for both sides in two item containers. One instance per scene
 * kind is kept: Awake stores it as MainInst in the "MainInterface" scene or BattleInst elsewhere,
 * and f_instance picks by the active scene. ShowInfo builds items from CharacterInMap's summary on
 * the first call after an Awake and only refreshes them afterwards. ShowInfoByPVP destroys and
 * rebuilds the items from passed lists, placing iType 1 heroes first.
 */
using Assets.Code.Army;
using GameLogic.Load;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BattleDataPanel : MonoBehaviour {

    public GameObject m_BackBtn;

    public Text m_MineDes;

    public Text m_EmeryDes;

    public HeroAttackItem m_MineAttackItem;

    public HeroAttackItem m_EnemyAttackItem;

    public Transform m_MineHeroCon;

    public Transform m_EnemyHeroCon;

    public Text m_TitleTxt;
    public Text m_MainTxt;
    public Text m_EnemyTxt;
    public Text m_TipsTxt;

    private List<HeroAttackItem> m_lstMineHero = new List<HeroAttackItem>();

    private List<HeroAttackItem> m_lstEnemyHero = new List<HeroAttackItem>();

    static private BattleDataPanel MainInst;
    static private BattleDataPanel BattleInst;

    /// <summary>
    /// Either instance stays null until an Awake runs in that kind of scene.
    /// </summary>
    static public BattleDataPanel f_instance
    {
        get
        {
            if(SceneManager.GetActiveScene() == SceneManager.GetSceneByName("MainInterface"))
            {
                return MainInst;
            }
            else
            {
                return BattleInst;
            }
        }
    }

    //是否为第一次显示
    private static bool _bfirstShow = false;
    /// <summary>
    /// Also sets the shared static _bfirstShow, so any new panel makes the next ShowInfo build
    /// items again.
    /// </summary>
    void Awake()
    {
        if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("MainInterface"))
        {
            MainInst = this;
        }
        else
        {
            BattleInst = this;
        }
        _bfirstShow = true;
        gameObject.SetActive(false);
        EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnBackFun;
        m_TitleTxt.text = ConfigData.GetStaticText("30042");
        m_MainTxt.text = ConfigData.GetStaticText("80126");
        m_EnemyTxt.text = ConfigData.GetStaticText("80127");
        m_TipsTxt.text = ConfigData.GetStaticText("80097");
    }

    void Start()
    {
        ShowLabel();
    }

    private void ShowLabel()
    {
        m_MineDes.text = ConfigData.GetStaticText("30051");
        m_EmeryDes.text = ConfigData.GetStaticText("30052");
    }
    //显示详情弹框
    public void ShowInfo()
    {
        gameObject.SetActive(true);

        // Later calls refresh existing items through their parameterless ShowInfo instead of
        // rebuilding.
        if (_bfirstShow)
        {

            InitAllValue();
            _bfirstShow = false;
        }
        else
        {
            // Reuses items built on first show; it indexes only the items that were built then.
            for (int i = 0, end = m_lstMineHero.Count; i < end; i++)
            {
                if (m_lstMineHero[i] != null)
                {
                    m_lstMineHero[i].ShowInfo();
                    m_lstMineHero[i].gameObject.SetActive(true);
                }
            }

            for (int j = 0, end = m_lstEnemyHero.Count; j < end; j++)
            {
                if (m_lstEnemyHero[j] != null)
                {
                    m_lstEnemyHero[j].ShowInfo();
                    m_lstEnemyHero[j].gameObject.SetActive(true);
                }
            }

        }
    }

    /// <summary>
    /// 初始化所有HeroItem
    /// </summary>
    private void InitAllValue()
    {
        // Maps side to hero id to a float value, truncated to int below; a missing side leaves its
        // dictionary null, so every hero on it gets 0.
        Dictionary<Enum_EntitySide, Dictionary<int, float>> dicSummary = CharacterInMap.GetSummary();


        Dictionary<int, float> MineDic;

        if (dicSummary.ContainsKey(Enum_EntitySide.Mine))
        {
            MineDic = dicSummary[Enum_EntitySide.Mine];
        }
        else
        {
            MineDic = null;
        }

        Dictionary<int, float> EnemyDic;

        if (dicSummary.ContainsKey(Enum_EntitySide.Enemy))
        {
            EnemyDic = dicSummary[Enum_EntitySide.Enemy];
        }
        else
        {
            EnemyDic = null;
        }

        List<int> MineIds = CharacterInMap.GetIds(Enum_EntitySide.Mine);
        // Sorting fixes the order of items in each container.
        MineIds.Sort();
        List<int> EnemyIds = CharacterInMap.GetIds(Enum_EntitySide.Enemy);
        EnemyIds.Sort();             //区分开方块排序

        int value;
        int iCounter = 0;

        int iMineAllHp = 0;

        int iEnemyAllHp = 0;

        //计算总的hp
        iMineAllHp = CSArmyMgr.GetAllHp(Enum_EntitySide.Mine);
        iEnemyAllHp = CSArmyMgr.GetAllHp(Enum_EntitySide.Enemy);

        HeroAttackItem heroClone;

        //遍历出生在地图上的自方英雄，获取出兵数
        iCounter = 0;
        while(iCounter < MineIds.Count)
        {
            if (MineDic != null && MineDic.ContainsKey(MineIds[iCounter]))
            {
                value = (int)MineDic[MineIds[iCounter]];
            }
            else
            {
                value = 0;
            }

            // Items are only created for valid ids; each new item is updated through its own clone.
            if (MineIds[iCounter] != 0 && HeroData.GetHeroInfo(MineIds[iCounter]) != null)
            {
                heroClone = Instantiate(m_MineAttackItem);
                Transform trans = heroClone.gameObject.transform;
                trans.SetParent(m_MineHeroCon);
                trans.localScale = Vector3.one;
                m_lstMineHero.Add(heroClone);

                heroClone.gameObject.SetActive(true);

                // The last argument marks the side: 1 for mine here, 2 for enemy below.
                heroClone.ShowInfo(MineIds[iCounter], value, iEnemyAllHp, 1);
            }
            iCounter++;
        }

        //遍历出生在地图上的敌方英雄，获取出兵数
        iCounter = 0;
        while (iCounter < EnemyIds.Count)
        {
            if (EnemyDic != null && EnemyDic.ContainsKey(EnemyIds[iCounter]))
            {
                value = (int)EnemyDic[EnemyIds[iCounter]];
            }
            else
            {
                value = 0;
            }

            // Enemy ids are only checked against 0, with no HeroData lookup as on the mine side.
            if (EnemyIds[iCounter] != 0)
            {
                heroClone = Instantiate(m_EnemyAttackItem);
                Transform trans = heroClone.gameObject.transform;
                trans.SetParent(m_EnemyHeroCon);
                trans.localScale = Vector3.one;
                m_lstEnemyHero.Add(heroClone);
                heroClone.gameObject.SetActive(true);

                heroClone.ShowInfo(EnemyIds[iCounter], value, iMineAllHp, 2);
            }

            iCounter++;
        }
    }

    /// <summary>
    /// 计算总兵力值
    /// </summary>
    /// <param name="dic"></param>
    private int GetMaxValue(Enum_EntitySide Side, Dictionary<int, float> nDic, int nMaxValue)
    {
        if (nDic != null)
        {
            List<int> MineHeroKeys = new List<int>(nDic.Keys);
            for (int i = 0; i < MineHeroKeys.Count; i++)
            {
                if (Side == Enum_EntitySide.Mine)
                    nMaxValue += CSArmyMgr.ms_dicMineHeroMaxHp[MineHeroKeys[i]] * (CSArmyMgr.ms_dicMineAllRefreshHeroNum[MineHeroKeys[i]] / CSArmyMgr.ms_dicMineRefreshHeroNum[MineHeroKeys[i]] * CSArmyMgr.ms_dicMineArmyNum[MineHeroKeys[i]]);
                else
                    nMaxValue += CSArmyMgr.ms_dicEnemyHeroMaxHp[MineHeroKeys[i]] * (CSArmyMgr.ms_dicEnemyAllRefreshHeroNum[MineHeroKeys[i]] / CSArmyMgr.ms_dicEnemyRefreshHeroNum[MineHeroKeys[i]] * CSArmyMgr.ms_dicEnemyArmyNum[MineHeroKeys[i]]);
            }
        }

        return nMaxValue;
    }

    /// <summary>
    /// Only hides the panel; built items are kept for the next ShowInfo.
    /// </summary>
    private void OnBackFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(9);
        gameObject.SetActive(false);

    }

    // 关闭Panel隐藏
    private void DoClosePanel()
    {
        gameObject.SetActive(false);
    }



    /// <summary>
    /// Each value holds [0] hero id, [1] value, [2] level, [3] star level and [4] quality. Both
    /// dictionaries are read by index 0 to Count-1, so their keys must run from 0 with no gaps.
    /// _bfirstShow is left unchanged, so a later ShowInfo refreshes these items.
    /// </summary>
    public void ShowInfoByPVP(Dictionary<int, ArrayList> selfHeroList, Dictionary<int, ArrayList> enemyHeroList)
    {
        gameObject.SetActive(true);

        int i = 0;
        for (; i < m_lstMineHero.Count; i++)
        {
            Destroy(m_lstMineHero[i].gameObject);
        }
        m_lstMineHero.Clear();
        for (i = 0; i < m_lstEnemyHero.Count; i++)
        {
            Destroy(m_lstEnemyHero[i].gameObject);
        }
        m_lstEnemyHero.Clear();

        // One shared scale across both sides: self values 300 and 500 with an enemy value of 400
        // give MaxValue 500.
        int MaxValue = 0;
        for (i = 0; i < selfHeroList.Count; i++)
        {
            MaxValue = Mathf.Max(MaxValue, (int)selfHeroList[i][1]);
        }
        for (i = 0; i < enemyHeroList.Count; i++)
        {
            MaxValue = Mathf.Max(MaxValue, (int)enemyHeroList[i][1]);
        }

        // All items are created before filling, so iCounter below always stays within the item
        // list.
        for (i = 0; i < selfHeroList.Count; i++)
        {
            HeroAttackItem heroClone = Instantiate(m_MineAttackItem);
            Transform trans = heroClone.gameObject.transform;
            trans.SetParent(m_MineHeroCon);
            trans.localScale = Vector3.one;
            m_lstMineHero.Add(heroClone);

            m_lstMineHero[i].gameObject.SetActive(true);
        }
        for (i = 0; i < enemyHeroList.Count; i++)
        {
            HeroAttackItem heroClone = Instantiate(m_EnemyAttackItem);
            Transform trans = heroClone.gameObject.transform;
            trans.SetParent(m_EnemyHeroCon);
            trans.localScale = Vector3.one;
            m_lstEnemyHero.Add(heroClone);
            m_lstEnemyHero[i].gameObject.SetActive(true);
        }




        int iCounter = 0;
        HeroInfo module = null;

        //我方弓箭手
        for (i = 0; i < selfHeroList.Count; i++)
        {
            module = HeroData.GetLocalHeroInfo((int)selfHeroList[i][0]);
            if (module.iType == 1)
            {
                ShowSingleInfoByPVP(module, m_lstMineHero[iCounter], selfHeroList[i], MaxValue);
                iCounter++;
            }
        }
        //我方武将
        for (i = 0; i < selfHeroList.Count; i++)
        {
            module = HeroData.GetLocalHeroInfo((int)selfHeroList[i][0]);
            if (module.iType != 1)
            {
                ShowSingleInfoByPVP(module, m_lstMineHero[iCounter], selfHeroList[i], MaxValue);
                iCounter++;
            }
        }
        iCounter = 0;
        //敌方弓箭手
        for (i = 0; i < enemyHeroList.Count; i++)
        {
            module = HeroData.GetLocalHeroInfo((int)enemyHeroList[i][0]);
            if (module.iType == 1)
            {
                ShowSingleInfoByPVP(module, m_lstEnemyHero[iCounter], enemyHeroList[i], MaxValue);
                iCounter++;
            }
        }
        //敌方武将
        for (i = 0; i < enemyHeroList.Count; i++)
        {
            module = HeroData.GetLocalHeroInfo((int)enemyHeroList[i][0]);
            if (module.iType != 1)
            {
                ShowSingleInfoByPVP(module, m_lstEnemyHero[iCounter], enemyHeroList[i], MaxValue);
                iCounter++;
            }
        }
    }

    /// <summary>
    /// Writes level, star level and quality onto the HeroInfo returned by GetLocalHeroInfo before
    /// the item displays it.
    /// </summary>
    private void ShowSingleInfoByPVP(HeroInfo hero, HeroAttackItem item, ArrayList arr, int MaxValue)
    {
        hero.iLevel = (int)arr[2];
        hero.iStarLevel = (int)arr[3];
        hero.iQuality = (int)arr[4];

        item.gameObject.SetActive(true);
        item.ShowInfo(hero, (int)arr[1], MaxValue);
    }
}
