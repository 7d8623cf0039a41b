/*
 * Shows the end-of-battle result panel. ShowResult activates it, stops allied skill release, drops
 * scene audio, then ShowCompleteCon branches on the outcome. On a loss a coroutine waits and
 * reveals the fail containers. On a win it works out the shown experience from a config table
 * picked by battle type, fills pooled BagItems with drops and reputation into m_DownItemArr, then
 * sets the stars and starts ShowWinInfoFun. That coroutine reveals containers on a fixed timeline,
 * runs the experience-bar coroutine and shows heroes by scene kind. The retry buttons end in
 * OnBackFun, which resets the coin gain, hides the panel and exits the scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using GameLogic.Load;
using Assets.Code.Sound;
public class PassCompletePanel : MonoBehaviour {
    public Image MissionWin;
    public Image MissionFail;
    public GameObject m_UpCon;
    public Button m_WarInfoBtn; //情报
    public Button m_WarBtn; //再来一次
    public HeroExpItem[] m_HeroObjs;
    public BagItem m_FallItem;

    public Text m_ExpValueTxt;
    public Text m_RoleLvTxt;
    public Text m_RoleExpTxt;
    public Text m_CoinValue;
    public Text m_FoodValue;

    public Text m_RoleDes;
    public Image m_ExpBarImg;

    public Transform m_FallCon;

    public GameObject m_RoleInfoCon;
    public GameObject m_GainCon; //征服获得
    public GameObject m_SoliderCon;
    public GameObject m_AwardCon; //战役报酬
    public GameObject m_BtnCon;

    public GameObject m_WinBgCon;
    public GameObject m_FailBgCon;

    public GameObject m_CompleteCon;
    public GameObject m_WinCon;
    public GameObject m_FailCon;

    public Button m_FailWarInfoBtn; //失败界面情报
    public Button m_FailWarBtn; //失败界面再来一次
    public GameObject[] m_FightFailWarTimi;
    /// <summary>
    /// Set only by StarCtrl; ShowWinInfoFun reads it to pick a 1.5 or 1 second pause after the win
    /// animation.
    /// </summary>
    private bool m_bPassType = false;
    /// <summary>
    /// Keyed by hero id, each value read as a pair at indexes 0 and 1 for the EBF hero display; it
    /// must hold an entry for every hero id shown there, or the dictionary lookup throws.
    /// </summary>
    public Dictionary<int,int[]> m_dicBloodInfo;
    public Button[] SelectBtnCons;
    public Image[] m_StarArr;
    public GameObject m_WinAnima; //胜利动画
    public GameObject m_FailAnima; //失败动画

    public Text m_Text1;
    public Text m_Text2;
    public Text m_Text3;
    public Text m_Text4;
    public Text m_Text5;
    public Text m_Text6;
    public Text m_Text7;
    public Text m_Text8;
    public Text m_Text9;
    public Text m_Text10;
    public Text m_Text11;
    public Text m_Text12;
    public Text m_Text13;
    public Text m_Text14;
    public Text m_Text15;
    public Text m_Text16;
    /// <summary>
    /// Reusable pool of BagItems under m_FallCon; ten are made in Awake and InstantiateItem grows
    /// it when a result needs more.
    /// </summary>
    private List<BagItem> m_ItemArr;
    private GameObject scrollViewPanelObj;
    private bool m_bIsWin;

    public static PassCompletePanel inst = null;
    /// <summary>
    /// Returns the instance stored by Awake, or null once OnDestroy has run.
    /// </summary>
    public static PassCompletePanel GetInst()
    {
        return inst;
    }
    private int m_Count;
    private ChaperInfo m_chaperInfo;
    /// <summary>
    /// Rebuilt on each win; holds the pool items in use for this result, drops first and reputation
    /// after, in the order ShowWinInfoFun reveals them.
    /// </summary>
    private List<BagItem> m_DownItemArr; //下单物品列表
    void OnDestroy()
    {
        inst = null;
    }
    void Awake()
    {
        inst = this;
        // The panel hides itself at once and stays hidden until ShowResult activates it.
        this.gameObject.SetActive(false);
        // Win and fail layouts each have their own info and retry buttons, but each pair is wired
        // to the same two handlers.
        EventTriggerListener.Get(m_WarInfoBtn.gameObject).onClick = OnInfoFun;
        EventTriggerListener.Get(m_WarBtn.gameObject).onClick = OnWarFun;
        EventTriggerListener.Get(m_FailWarInfoBtn.gameObject).onClick = OnInfoFun;
        EventTriggerListener.Get(m_FailWarBtn.gameObject).onClick = OnWarFun;
        m_ItemArr = new List<BagItem>();
        for (int i = 0; i < SelectBtnCons.Length; ++i)
        {
            EventTriggerListener.Get(SelectBtnCons[i].gameObject).onClick = FailOnClickFun;
        }
        BagItem ItemObj;
        // Pre-creates ten drop slots so most results need no new instances.
        for (int i = 0; i < 10; ++i)
        {
            ItemObj = (BagItem)Instantiate(m_FallItem);
            ItemObj.transform.SetParent(m_FallCon);
            m_ItemArr.Add(ItemObj);
        }
        m_Text1.text = ConfigData.GetStaticText("30042");
        m_Text2.text = ConfigData.GetStaticText("80036");
        m_Text3.text = ConfigData.GetStaticText("40051");
        m_Text4.text = ConfigData.GetStaticText("80037");
        m_Text5.text = ConfigData.GetStaticText("30050");
        m_Text6.text = ConfigData.GetStaticText("80038");
        m_Text7.text = ConfigData.GetStaticText("80039");
        m_Text8.text = ConfigData.GetStaticText("40166");
        m_Text9.text = ConfigData.GetStaticText("80040");
        m_Text10.text = ConfigData.GetStaticText("80041");
        m_Text11.text = ConfigData.GetStaticText("80041");
        m_Text12.text = ConfigData.GetStaticText("80042");
        m_Text13.text = ConfigData.GetStaticText("80043");
        m_Text14.text = ConfigData.GetStaticText("80044");
        m_Text15.text = ConfigData.GetStaticText("80045");
        m_Text16.text = ConfigData.GetStaticText("40080");

        MissionWin.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/renwuwancheng");
        MissionFail.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleSceneUI/renwushibai");
    }

    public void FailOnClickFun(GameObject go)
    {
        // Select buttons come in pairs: 0 and 1 set the army flags, 2 and 3 the recruit flag, 4
        // and 5 the fetter flag; the flags are set before OnWarFun exits the scene.
        if (go == SelectBtnCons[0].gameObject || go == SelectBtnCons[1].gameObject)
        {
            MainSceneLoader.IsShowArmyPanel = true;
            MainSceneLoader.temp1 = true;
        }
        if (go == SelectBtnCons[2].gameObject || go == SelectBtnCons[3].gameObject)
        {
            // When lock 3 reports 0 a reminder is shown and the method returns, so the recruit
            // buttons leave the player on this panel instead of exiting.
            if (Lock.CheckLockState(3) == 0)
            {
                Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "3", "BattleID"), "0");
                return;
            }
            MainSceneLoader.IsShowRecruitPanel = true;
        }
        if (go == SelectBtnCons[4].gameObject || go == SelectBtnCons[5].gameObject)
        {
            MainSceneLoader.IsShowFetterPanel = true;
        }
        OnWarFun(null);
    }

    private void ShowWinAnimation()
    {
        // The same configured delay feeds both the Invoke of PlayeWinAudio and the coroutine, so
        // the win sound and the first reveal start together.
        float waitTime = float.Parse(ConfigData.GetValue("InitValues_Common", "RESULT_TIME", "Value"));
        Invoke("PlayeWinAudio", waitTime);
        m_Count = 0;
        if (MainController.m_EnumSceneKind == EnumSceneKind.PVP || MainController.m_EnumSceneKind == EnumSceneKind.EBF)
        {
            // The coroutine runs synchronously until its first wait, so StarCtrl on the next line
            // still sets m_bPassType before the coroutine reads it.
            this.StartCoroutine(ShowWinInfoFun(waitTime));
            this.StarCtrl(0, false);
        }
        else
        {
            // Stars are lit only for battle types 0 and 1 when the pass type is not 1; every other
            // case hides them with zero lit.
            if ((SceneInit.m_iBattleType == 0 ||SceneInit.m_iBattleType == 1))
            {
                if (SceneInit.m_PassType == 1)
                {
                    this.StarCtrl(0, false);
                }
                else
                {
                    AudioCtrl(m_chaperInfo.iStar);
                    this.StarCtrl(m_chaperInfo.iStar);
                }
            }
            else
            {
                this.StarCtrl(0, false);
            }
            this.StartCoroutine(ShowWinInfoFun(waitTime));
        }
        
    }
    private void ShowFailAnimation()
    {
        float waitTime = float.Parse(ConfigData.GetValue("InitValues_Common", "RESULT_TIME", "Value"));
        this.StartCoroutine(ShowFailInfoFun(waitTime));
    }
    /// <summary>
    /// 最简单的小星星代码
    /// </summary>
    /// <param name="Count">显示多少个亮的</param>
    /// <param name="bShow">显不显示黑的星星</param>
    private void StarCtrl(int Count, bool bShow = true)
    {
        m_bPassType = bShow;
        for (int i = 0; i < m_StarArr.Length; ++i)
        {
            // Slots below Count get the lit sprite and the rest the grey one; with three stars and
            // Count 2, slots 0 and 1 are lit and slot 2 is grey.
            m_StarArr[i].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(i < Count ? "BattleUI/xingxing" : "BattleUI/xingxing_hui");
            m_StarArr[i].gameObject.SetActive(bShow);
        }
    }
    //单星的声效
    private void AudioCtrl(int Count)
    {
        // Plays effect 42 once per star, with the sixth argument rising by 0.2 each time: for
        // three stars it is 0.5, 0.7 and 0.9.
        for (int i = 1; i <= Count; i++)
        {
            AudioHelper.GetInst().PlayEffect(42, 0f, null, i, 1f, 0.3f + 0.2f * i, 1f, false);
        }

    }
    private IEnumerator ShowFailInfoFun(float waitTime)
    {
        // Timeline after the configured wait: complete container at once, fail animation 0.5 s
        // later, then background, fail container and buttons 2 s after that.
        yield return new WaitForSeconds(waitTime);
        WaitHide();
        m_CompleteCon.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        m_FailAnima.SetActive(true);
        yield return new WaitForSeconds(2f);
        m_FailBgCon.SetActive(true);
        m_FailCon.SetActive(true);       
        m_BtnCon.SetActive(true);
    }

    //战斗胜利动画播放
    private IEnumerator ShowWinInfoFun(float waitTime)
    {
        // Reveal order after the configured wait: complete container, win animation 0.5 s later,
        // then background and win container, role info with the experience bar, soldier container,
        // heroes and drops by scene kind, and finally the buttons.
        yield return new WaitForSeconds(waitTime);
        WaitHide();
        CSAudioMgr.DestroyAllBattleAudio();
        m_CompleteCon.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        m_WinAnima.SetActive(true);
        yield return new WaitForSeconds(m_bPassType ? 1.5f : 1f);
        m_WinBgCon.SetActive(true);
        m_WinCon.SetActive(true);
        yield return new WaitForSeconds(0.4f);
        m_RoleInfoCon.SetActive(true);
        ShowRoleExpAdd();
        yield return new WaitForSeconds(0.2f);
        m_SoliderCon.SetActive(true);
        if (MainController.m_EnumSceneKind == EnumSceneKind.TOWN)
        {
            // A null hero list counts as zero heroes, so only the soldier container and drops
            // appear.
            int showCount = BattleData.m_BattleItemInfo.iBattleHeroArr == null ? 0 : BattleData.m_BattleItemInfo.iBattleHeroArr.Count;
            for (int i = 0; i < showCount; ++i)
            {
                yield return new WaitForSeconds(0.3f);
                m_HeroObjs[i].gameObject.SetActive(true);
                m_HeroObjs[i].ShowInfo(BattleData.m_BattleItemInfo.iBattleHeroArr[i], true, true);
            }
            // Drops appear one at a time, 0.2 s apart, in the order they were added to
            // m_DownItemArr.
            if (m_DownItemArr.Count > 0)
            {
                for (int i = 0; i < m_DownItemArr.Count; ++i)
                {
                    yield return new WaitForSeconds(0.2f);
                    m_DownItemArr[i].gameObject.SetActive(true);
                }
            }
            
            yield return new WaitForSeconds(0.5f);
            // The award container is shown only for TOWN scenes.
            m_AwardCon.SetActive(true);
        }
        else if (MainController.m_EnumSceneKind == EnumSceneKind.PVP)
        {
            List<int> heros = SceneInit.GetInst().GetMineSceneHerosIds();
            for (int i = 0; i < heros.Count; ++i)
            {
                // Hero slots keep the index of the id in the list, so an id of 0 leaves its slot
                // hidden and the next hero skips past it.
                if (heros[i] > 0)
                {
                    yield return new WaitForSeconds(0.3f);
                    m_HeroObjs[i].gameObject.SetActive(true);
                    m_HeroObjs[i].ShowInfo(heros[i], false, false);
                }

            }
        }
        else if (MainController.m_EnumSceneKind == EnumSceneKind.EBF)
        {
            // Unlike the PVP path, zero ids are filtered out first, so the shown heroes fill slots
            // from 0 without gaps.
            List<int> heros = new List<int>();
            for (int i = 0; i < SceneInit.GetInst().GetMineHerosIds(SceneBase.ms_uMineHeroIndex).Count; ++i)
            {
                if (SceneInit.GetInst().GetMineHerosIds(SceneBase.ms_uMineHeroIndex)[i] > 0)
                {
                    heros.Add(SceneInit.GetInst().GetMineHerosIds(SceneBase.ms_uMineHeroIndex)[i]);
                }
            }
            for (int i = 0; i < heros.Count; ++i)
            {
                if (heros[i] > 0)
                {
                    yield return new WaitForSeconds(0.3f);
                    m_HeroObjs[i].gameObject.SetActive(true);
                    m_HeroObjs[i].ShowInfo(heros[i], false, false, true, m_dicBloodInfo[heros[i]][0], m_dicBloodInfo[heros[i]][1]);
                }
            }
            if (m_DownItemArr.Count > 0)
            {
                for (int i = 0; i < m_DownItemArr.Count; ++i)
                {
                    yield return new WaitForSeconds(0.2f);
                    m_DownItemArr[i].gameObject.SetActive(true);
                }
            }
        }
        yield return new WaitForSeconds(0.5f);        
        m_BtnCon.SetActive(true);
        // Also stops ShowRoleExpFun, whose loop has no exit of its own and keeps refreshing the
        // level label until this point.
        StopAllCoroutines();
    }
    private void ShowCompleteCon()
    {
        m_CompleteCon.SetActive(true);
    }
    public void ShowResult(bool bWin = true)
    {
        this.gameObject.SetActive(true);
        ShowCompleteCon(bWin);
        // Every allied fighter has skill release turned off so nothing can be cast behind the
        // result screen.
        List<FightBase> allyList = CharacterInMap.GetCharacterFight(Enum_EntitySide.Mine, false, true);
        for (int i = 0, max = allyList.Count; i < max; ++i)
        {
            allyList[i].m_pSkillBtttonGuideMgr.SetCanReleaseSkill(allyList[i], false);
        }
        CSAudioMgr.RemoveSceneAudio();   //去掉场景声音
        //当战斗画面显示时，并且是玩家播放特效时，不暂停全局声音
        if (!SceneBase.m_bBattleShow)
        {
            // The background track is removed only when SceneBase.m_bBattleShow is false.
            CSAudioMgr.RemoveBgAudio();
        }
        
    }
    //等待界面再进行隐藏不然会有头像闪动
    public void WaitHide()
    {
        SceneButton.f_instance.gameObject.SetActive(false);
    }
    public void ShowCompleteCon(bool bWin)
    {
        m_bIsWin = bWin;
        SceneInit.m_bWarSuccess = bWin;
        // In PVP and EBF the gain container is shown and the experience text hidden; on a win the
        // branch below sets both again from the computed experience and coin gain.
        if (MainController.m_EnumSceneKind == EnumSceneKind.PVP || MainController.m_EnumSceneKind == EnumSceneKind.EBF)
        {
            m_GainCon.SetActive(true);
            m_ExpValueTxt.gameObject.SetActive(false);
        }
        if (bWin == false)
        {
            m_FailWarInfoBtn.GetComponentInChildren<Text>().text = ConfigData.GetStaticText("30042");
            ShowFailAnimation();
        }
        else
        {
            // Hero slots and every pool item are hidden first, so nothing from an earlier result
            // stays on screen.
            int i = 0;
            for (i = 0; i < m_HeroObjs.Length; ++i)
            {
                m_HeroObjs[i].gameObject.SetActive(false);
            }
            m_chaperInfo = BattleData.GetChaperInfo(SceneInit.m_PassId, SceneInit.m_iBattleType);
            for (i = 0; i < m_ItemArr.Count; ++i)
            {
                m_ItemArr[i].gameObject.SetActive(false);
            }
            //过关经验、金钱、经验瓶等
            if (RoleData.RoleOldLv == 0)
            {
                RoleData.RoleOldLv = 1;
            }
            int BattleExp = 0;
            // Battle type picks the table: 0 City, 1 EliteBattle and 3 CountryGame keyed by pass
            // id, 2 OutputGame keyed by source type; any other type leaves 0, which hides the
            // experience text.
            if (SceneInit.m_iBattleType == 0)
            {
                BattleExp = int.Parse(ConfigData.GetValue("City_Common", SceneInit.m_PassId.ToString(), "ExpGain"));
            }
            else if (SceneInit.m_iBattleType == 1)
            {
                BattleExp = int.Parse(ConfigData.GetValue("EliteBattle_Common", SceneInit.m_PassId.ToString(), "ExpGain"));
            }
            else if (SceneInit.m_iBattleType == 2)
            {
                BattleExp = int.Parse(ConfigData.GetValue("OutputGame_Common", SceneInit.m_SourceType.ToString(), "ExpGain"));
            }
            else if (SceneInit.m_iBattleType == 3)
            {
                BattleExp = int.Parse(ConfigData.GetValue("CountryGame_Common", SceneInit.m_PassId.ToString(), "ExpGain"));
            }

            // The int cast truncates toward zero, so 75 experience at a factor of 0.5 shows as 37.
            BattleExp = (int)(BattleExp * AntiAddiction.fPercent);
            m_ExpValueTxt.text = "EXP: " + "+" + BattleExp;
            m_ExpValueTxt.gameObject.SetActive(BattleExp > 0);
            m_RoleLvTxt.text = RoleData.RoleOldLv.ToString();
            m_GainCon.SetActive(RoleData.GainCoinNum > 0);
            m_CoinValue.text = RoleData.GainCoinNum.ToString();
            //战斗下落物资==========================================================

            BagItem ItemObj;
            ItemInfo Info;
            int itemArrNum = 0;
            m_DownItemArr = new List<BagItem>();
            // Only the first inner list of drop items is used; the pool is grown first if that
            // list is longer than the pool.
            if (BattleData.m_BattleItemInfo.iBattleItemArr != null && BattleData.m_BattleItemInfo.iBattleItemArr.Count > 0 && BattleData.m_BattleItemInfo.iBattleItemArr[0].Count > 0)
            {
                List<ItemInfo> itemArr = BattleData.m_BattleItemInfo.iBattleItemArr[0];
                int tempLength = itemArr.Count;
                if (tempLength > m_ItemArr.Count)
                {
                    InstantiateItem(tempLength, m_ItemArr);
                }
                itemArrNum = tempLength;
                for (i = 0; i < tempLength; ++i)
                {
                    ItemObj = m_ItemArr[i];
                    Info = itemArr[i];
                    ItemObj.Info = Info;
                    ItemObj.SetInfo(Info.iListID, Info.sIcon, Info.sIconBg, Info.iQuality, Info.iNewNum, Info.iFormatIndex);
                    ItemObj.transform.SetParent(m_FallCon);
                    ItemObj.transform.localScale = Vector3.one;
                    m_DownItemArr.Add(ItemObj);
                }
            }
            //声望
            if (BattleData.m_BattleItemInfo.iBattleItemArr != null && BattleData.m_BattleItemInfo.iBattleTempArr.Count > 0 && BattleData.m_BattleItemInfo.iBattleTempArr[0].Count>0 )
            {
                List<int> itemArr = BattleData.m_BattleItemInfo.iBattleTempArr[0];
                int tempLength = itemArr.Count;
                int reputationMax = itemArrNum + tempLength;
                int tempInfo = 0;
                //声望数据
                if (reputationMax > m_ItemArr.Count)
                {
                    InstantiateItem(reputationMax, m_ItemArr);
                }
                // Reputation values take the pool slots right after the drops: with 3 drops and 2
                // values, slots 3 and 4 are filled from values 0 and 1.
                for (i = itemArrNum; i < reputationMax; ++i)
                {
                    //声望
                    ItemObj = m_ItemArr[i];
                    tempInfo = itemArr[i - itemArrNum];
                    ItemObj.SetItemInfo(ResType.REPUTATION, RoleResData.GetBigIcon(ResType.REPUTATION), tempInfo.ToString());
                    ItemObj.transform.SetParent(m_FallCon);
                    ItemObj.transform.localScale = Vector3.zero;
                    m_DownItemArr.Add(ItemObj);
                }
            }
            ShowWinAnimation();
        }
    }

    //播放胜利音效
    void PlayeWinAudio()
    {
        // ShowWinInfoFun clears battle audio at the same moment, so effect 43 plays without
        // leftover battle sounds.
        CSAudioMgr.DestroyAllBattleAudio();
        AudioHelper.GetInst().PlayEffect(43, 0, null, -1, 1, 0, 1, false);
    }

    private void FightFailureTimi()
    {
        List<int> list = SceneInit.GetInst().GetMineHerosIds(SceneBase.ms_uMineHeroIndex);
        HeroInfo info = null;
        if (Lock.CheckLockState(5) > 0)
        {
            EventTriggerListener.Get(m_FightFailWarTimi[0].transform.parent.gameObject).onClick = BackSceneQuest;
        }
        EventTriggerListener.Get(m_FightFailWarTimi[1].transform.parent.gameObject).onClick = BackScene;
        EventTriggerListener.Get(m_FightFailWarTimi[2].transform.parent.gameObject).onClick = BackScene;
       
        for (int i = 0, max = list.Count; i < max; i++)
        {            
            if (0 != list[i])
            {
                info = HeroData.GetHeroInfo(list[i],false);
                bool tempBool = QuestPanel.CheckQuestAndActivity();
                if(tempBool == true && Lock.CheckLockState(5) > 0 && m_FightFailWarTimi[0].activeSelf == false)
                {
                    m_FightFailWarTimi[0].SetActive(true);
                }                
                
                tempBool = HeroSkillPanel.IsCanLvUp(info,false,false);
                if(RoleData.m_iSkillPoint > 0 && tempBool == true && m_FightFailWarTimi[1].activeSelf == false)
                {
                    m_FightFailWarTimi[1].SetActive(true);
                }
                tempBool = HeroData.isSingleCanEquip(info, true, false, false, false, false, true);
                if (tempBool == true && m_FightFailWarTimi[2].activeSelf == false)
                {
                    m_FightFailWarTimi[2].SetActive(true);
                }
            }            
        }
    }

    private void BackSceneQuest(GameObject go)
    {
        EquipAcquire.ToAcqure = false;
        EquipAcquire.BasicCtrl = false;
        MainSceneLoader.IsShowQuestPanel = true;
        MainController.ExitScene();
    }

    private void BackScene(GameObject go)
    {
        EquipAcquire.ToAcqure = false;
        EquipAcquire.BasicCtrl = false;
        MainSceneLoader.IsShowHeroList = true;
        MainController.ExitScene();
    }

    /// <summary>
    /// 动态创建被动物品
    /// </summary>
    private void InstantiateItem(int nCount, List<BagItem> nTempArr)
    {
        // Adds only the shortfall: with 10 pooled items and nCount 13, three new items are created
        // and parented to m_FallCon.
        if (nCount <= nTempArr.Count)
        {
            return;
        }
        BagItem ItemObj;
        int tempLength = nCount - nTempArr.Count;
        for (int i = 0; i < tempLength; ++i)
        {
            ItemObj = (BagItem)Instantiate(m_FallItem);
            nTempArr.Add(ItemObj);
            ItemObj.transform.parent = m_FallCon;
        }
    }

    /// <summary>
    /// 提升玩家等级框
    /// </summary>
    private void ShowRoleExpAdd()
    {

        // The current maximum comes from the old level's row and the next maximum from the new
        // level's row; a current maximum of 0 fills the bar and shows the new level with no
        // animation.
        m_CurMaxExp = int.Parse(ConfigData.GetValue("PlayerLevel_Common", RoleData.RoleOldLv.ToString(), "Exp"));
        m_NextMaxExp = int.Parse(ConfigData.GetValue("PlayerLevel_Common", RoleData.RoleLv.ToString(), "Exp"));
        m_CurRoleLv = RoleData.RoleOldLv;
        if (m_CurMaxExp == 0)
        {
            m_ExpBarImg.fillAmount = 1;
            m_RoleLvTxt.text = RoleData.RoleLv.ToString();
        }
        else
        {
            // The ratio is turned into a percent and back into a fill from 0 to 1: 30 of 120
            // experience gives 3000 / 120 = 25, times 0.01 = 0.25.
            m_CurBarValue = RoleData.RoleOldExp * 100 / m_CurMaxExp * 0.01f;
            m_ExpBarImg.fillAmount = m_CurBarValue;
            StartCoroutine(ShowRoleExpFun(RoleData.RoleLv, RoleData.RoleExp));
            m_RoleExpTxt.gameObject.SetActive(true);
            m_RoleExpTxt.text = RoleData.RoleExp + "/" + m_CurMaxExp;
        }
    }
    private float m_CurBarValue = 0.2f;

    private int m_CurMaxExp;
    private int m_NextMaxExp;
    private int m_CurRoleLv;
    private IEnumerator ShowRoleExpFun(int ToLv, float ToExp)
    {
        while (true)
        {
            // Each pass either grows the fill by 0.02 every 0.02 s, levels up when the bar is full
            // below the target level, or refreshes the label at the target level. Going from level
            // 5 to 7, the bar fills to 1, moves to 6 and resets, fills again, moves to 7, then
            // stops at ToExp / m_NextMaxExp.
            bool isFullLv = m_CurRoleLv >= ToLv;
            // At the target level the bar stops at the new experience share, for example 60 / 200
            // = 0.3, which takes about 15 steps from empty.
            float maxVal = isFullLv ? ToExp / m_NextMaxExp : 1f;
            if (m_ExpBarImg.fillAmount < maxVal)
            {
                m_ExpBarImg.fillAmount += 0.02f;
                yield return new WaitForSeconds(0.02f);
            }
            else if (isFullLv)
            {
                //数据刷新
                yield return new WaitForSeconds(0.1f);
                m_RoleLvTxt.text = RoleData.RoleLv.ToString();
                // Once experience reaches the next level's maximum, the experience text is
                // replaced with a fixed static string.
                if (RoleData.RoleExp >= m_NextMaxExp)
                {
                    m_RoleExpTxt.gameObject.SetActive(true);
                    m_RoleExpTxt.text = ConfigData.GetStaticText("30047");
                }
            }
            else
            {
                //提升玩家等级显示
                m_CurRoleLv++;
                m_RoleLvTxt.text = m_CurRoleLv.ToString();
                m_UpCon.SetActive(true);
                m_ExpBarImg.fillAmount = 0;
            }
        }

    }
    private void InitItem(BagItem ItemObj, int nIndex, int nCount)
    {
        ItemObj.transform.localScale = Vector3.one;
        ItemObj.transform.localPosition = new Vector3(105 * nIndex - 275, 0, 0);
    }
    #region
    private void OnInfoFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(19, 0, null, -1, 1, 0, 1, false);
        // Plays effect 19 and opens the battle data panel; the result panel stays open.
        BattleDataPanel.f_instance.ShowInfo();
    }
    private void OnReWarFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(18, 1, null, -1, 1, 0, 1, false);
        SceneInit.m_ReWarState = true;
        OnBackFun();
    }
    private void OnWarFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(18, 1, null, -1, 1, 0, 1, false);
        // Both retry buttons, and the select buttons through FailOnClickFun, play effect 18 and
        // leave the battle through OnBackFun.
        OnBackFun();
    }
    /// <summary>
    /// 退出战斗场景
    /// </summary>
    private void OnBackFun()
    {
        // Clears the coin gain so a later result does not show old coins.
        RoleData.GainCoinNum = 0;
        // Cancels a pending PlayeWinAudio when the player leaves before the configured delay runs
        // out.
        CancelInvoke();
        this.gameObject.SetActive(false);
        MainController.ExitScene();
    }
    #endregion
}
