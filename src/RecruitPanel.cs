/*
 * Drives a recruitment (card draw) panel with three tabs: coin, diamond, and special/material.
 * Each tab is revealed only when its lock ID reports unlocked. ShowInfo opens the panel, places
 * the unlocked tab containers through InitPosition, reveals them one by one with a repeating
 * ShowCon timer, and reads prices, free counts and cooldowns from LuckCard_Common rows into
 * fields. Click handlers compare those cached prices and free flags with the player's coin, gold
 * or item counts, then either open a purchase flow or call RecruitFun, which blocks clicks for two
 * seconds and sends C2S_RECRUIT_COIN. ClosePanel hides what ShowInfo and ShowCon turned on.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using Assets.Code.SaveData;
using System.Collections.Generic;
using Assets.Code.UI.Common;
using DG.Tweening;
using Assets.Code.Load;
using GameLogic.Load;

/// <summary>
/// A MonoBehaviour reached through the static inst; only the most recently awakened instance is
/// reachable that way.
/// </summary>
public class RecruitPanel : MonoBehaviour
{
    /// <summary>
    /// 抽卡类型  new/old(1/2)
    /// </summary>
    [HideInInspector]
    public int m_RecruitType = 1;

    /*面板按钮*/
    public Button m_BackBtn;		//返回按钮
    public Button m_ExitBtn;		//退出按钮
    public Button previewBtn;       //奖池预览按钮
    public Image previewImg;

    public Image MainPanel;
    [HideInInspector]
    public GameObject[] arr_Con = new GameObject[3];
    /*显示项目按钮*/
    public Button[] m_BtnArr = new Button[3];
    /*按钮对应展示功能面板*/
    public GameObject[] m_BtnConArr = new GameObject[3];
    /// <summary>
    /// 按钮对应的拥有卡片的次数
    /// </summary>
    public GameObject[] _HaveNumTextArr = new GameObject[3];

    /// <summary>
    /// Clicking the mask runs CloseAllBtnCon, which hides every content panel.
    /// </summary>
    public GameObject m_Mask;

    ///////////////////////////////////////
    /*金币抽卡数据*/
    public Text m_CoinTitleTxt;			//金币功能标题
    public Text m_CoinCDTimeTxt;		//金币CD时间显示文本
    public Button m_CoinOnceBtn;		//金币一次招募按钮
    public Text m_CoinOnceText;
    public GameObject m_CoinRedPoint1;	//金币一次招募红点
    public GameObject m_CoinRedPoint2;	//功能按钮红点
    public GameObject m_CoinValueCon;
    public GameObject m_CoinFreeTxt;		//免费标识文本
    public Text m_CoinOnePriceTxt;		//一次招
    public Button m_CoinTenBtn;			//十次招募按钮
    public Text m_CoinTenText;
    public Text m_CoinTenPriceTxt;		//价格显示文本
    public Text m_CoinTenTitleTxt;		//十次招标题文本内容
    public Image coinImage;
    public Button m_CoinHundredBtn;		//百次招募按钮
    public Text m_CoinHundredText;
    public Text m_CoinHundredPriceTxt;		//价格显示文本

    ////////////////////////////////////////
    /*钻石抽卡数据*/
    public Text m_DiamondCDTimeTxt;		//钻石CD时间显示文本
    public Button m_DiamondOnceBtn;		//一次招募按钮
    public Text m_DiamondOnceText;
    public GameObject m_DiamondRedPoint1;	//钻石一次招募红点
    public GameObject m_DiamondRedPoint2;	//功能按钮红点
    public GameObject m_DiamondValueCon;
    public GameObject m_DiamondFreeTxt;	//免费标识
    public Text m_DiamondOnePriceTxt;		//一次招价格显示文本
    public Button m_DiamondTenBtn;	//十次招募按钮
    public Text m_DiamondTenText;
    public Text m_DiamondTenPriceTxt;		//十次招价格显示文本
    public Text m_DiamondTenTitleTxt;		//十次招标题文本内容
    public Image diamondImage;
    public Button m_SpecialDiamondBtn;	//专属招募按钮
    public Text m_SpecialDiamondText;
    public Text m_SpecialDiamondPriceTxt;	//专属招价格显示文本
    public Text m_SpecialDiamondTitleTxt;	//专属招标题文本内容
    public Image specialImage;
    public Image advanceTenCostIcon;

    public Button m_MaterialBtn;		//凭卡招募按钮
    public Text m_MateralText;
    public Text m_MaterialPriceTxt;		//凭卡招募价格显示文本
    public Image advanceOnceCostIcon;
    public Image[] m_ShowIcons;

    /// <summary>
    /// Rebuilt by InitPosition with one slot per unlocked tab.
    /// </summary>
    private Vector3[] arr_Pos;		//位置数组
    /*实际抽卡逻辑对应数据表内容*/
    private int m_RecType;
    /// <summary>
    /// Row 1 of LuckCard_Common, read by ShowDiamondInfo.
    /// </summary>
    private ConfigRow m_LuckCardCfg;
    /// <summary>
    /// Row 4, read by ShowCoinInfo. Its ChaperHero field feeds m_sHeroId.
    /// </summary>
    private ConfigRow m_LuckCardCfgCommon;
    /// <summary>
    /// Row 7, read by ShowSpecialInfo only when no item of BaseData.iYanfaId is held.
    /// </summary>
    private ConfigRow m_LuckCardSpecialCfg;
    /// <summary>
    /// Row 8, read only when no item of BaseData.iZengYuanId is held.
    /// </summary>
    private ConfigRow m_LuckCardMaterialCfg;
    private int m_UseMaterialCount;
    public bool m_bEBFBack;
    public bool m_bCapitalBack;
    private int m_BtnConIndex;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. GetInst returns it, so callers get null before Awake
    /// or after destruction.
    /// </summary>
    public static RecruitPanel inst;
    /// <summary>
    /// Keys are the indices of unlocked tabs, rebuilt on every GetShowCount call. Every value is
    /// true; only the keys are used.
    /// </summary>
    private Dictionary<int, bool> dic_Con = new Dictionary<int, bool>();
    /// <summary>
    /// Free draws per cycle, from the FreeCount field of row 4. It is compared with
    /// ZoneInfo.iRecruitCount of zone 4.
    /// </summary>
    private int m_CoinFreeCount;
    private int m_DiamondFreeCount;
    private int m_CoinOnePrice;
    private int m_DiamondOnePrice;
    private int m_SpecialDiamondPrice;
    private int m_MaterialPrice;
    private int m_CoinTenPrice;
    private int m_CoinHundredPrice;
    private int m_DiamondTenPrice;
    private string m_CoinCdType;
    private string m_DiamondCdType;
    private TimeInfo m_CoinTimeInfo;
    private TimeInfo m_DiamondTimeInfo;
    /// <summary>
    /// When set, the once-draw skips the price check and is sent with type 0; otherwise it is sent
    /// with type 1. Written by the Show*Info methods and the Change*FreeState setters.
    /// </summary>
    private bool m_bCoinFree;
    private bool m_bDiamondFree;
    public static RecruitPanel GetInst() { return inst; }

    /// <summary>
    /// Runs both when focus is gained and when it is lost, because the flag is ignored. Each run
    /// re-reads configs and cooldown state for coin and diamond.
    /// </summary>
    private void OnApplicationFocus(bool bFocus)
    {
        ShowCoinInfo();
        ShowDiamondInfo();
    }
    private Animation m_Ani;
    /// <summary>
    /// The panel hides itself at once and stays invisible until ShowInfo activates it. Buttons
    /// sharing a handler (coin once/ten/hundred, the two diamond buttons, special and material) are
    /// told apart by comparing the clicked GameObject.
    /// </summary>
    void Awake()
    {
        inst = this;
        gameObject.SetActive(false);
        m_Ani = GetComponent<Animation>();
        EventTriggerListener.Get(m_CoinOnceBtn.gameObject).onClick = OnClickCoinFun;
        EventTriggerListener.Get(m_CoinTenBtn.gameObject).onClick = OnClickCoinFun;
        EventTriggerListener.Get(m_CoinHundredBtn.gameObject).onClick = OnClickCoinFun;
        EventTriggerListener.Get(m_DiamondOnceBtn.gameObject).onClick = OnClickDiamondFun;
        EventTriggerListener.Get(m_DiamondTenBtn.gameObject).onClick = OnClickDiamondFun;
        EventTriggerListener.Get(m_SpecialDiamondBtn.gameObject).onClick = OnCliackSpecialFun;
        EventTriggerListener.Get(m_MaterialBtn.gameObject).onClick = OnCliackSpecialFun;
        EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnBackFun;
        EventTriggerListener.Get(m_ExitBtn.gameObject).onClick = OnExitFun;
        EventTriggerListener.Get(previewBtn.gameObject).onClick = OnPreviewFun;
        EventTriggerListener.Get(m_Mask).onClick = CloseAllBtnCon;
        EventTriggerListener lis;
        // The index stored as parameter is what ShowBtnCon casts back to int.
        for (int i = 0; i < 3; i++)
        {
            lis = EventTriggerListener.Get(m_BtnArr[i].gameObject);
            lis.parameter = i;
            lis.onClick = ShowBtnCon;
        }
        // Audit edition only: three saved counters limit how often each tab can be opened.
        if (ApplicationEntry.ms_bAuditEdition)
        {
            // The day is stored as yyyyMMdd. When the stored day differs from today, all three
            // counters return to 30 and today is saved, so the reset happens at most once per
            // calendar day on this device.
            if (CSSaveData.GetData("HaveThatCardTime") != System.DateTime.Now.ToString("yyyyMMdd"))
            {
                CSSaveData.saveData("HaveThatCardNum1",30f,"逻辑数据");
                CSSaveData.saveData("HaveThatCardNum2",30f,"逻辑数据");
                CSSaveData.saveData("HaveThatCardNum3",30f,"逻辑数据");
                CSSaveData.saveData("HaveThatCardTime",System.DateTime.Now.ToString("yyyyMMdd"),"逻辑数据");
            }
            // Fills counters that are missing even though the stored date matches today.
            if (string.IsNullOrEmpty(CSSaveData.GetData("HaveThatCardNum1")))
            {
                CSSaveData.saveData("HaveThatCardNum1",30f,"逻辑数据");
            }
            if (string.IsNullOrEmpty(CSSaveData.GetData("HaveThatCardNum2")))
            {
                CSSaveData.saveData("HaveThatCardNum2",30f,"逻辑数据");
            }
            if (string.IsNullOrEmpty(CSSaveData.GetData("HaveThatCardNum3")))
            {
                CSSaveData.saveData("HaveThatCardNum3",30f,"逻辑数据");
            }
            RefreshNum();
        }
        // Counter labels stay hidden outside the audit edition.
        for (int i = 0; i < 3; i++)
        {
            _HaveNumTextArr[i].SetActive(ApplicationEntry.ms_bAuditEdition);
        }

        // Labels are read by key from the static text table. Coin, diamond and material buttons
        // reuse the same keys for once and ten.
        m_CoinOnceText.text = ConfigData.GetStaticText("81048");
        m_CoinTenText.text = ConfigData.GetStaticText("81049");
        m_CoinHundredText.text = ConfigData.GetStaticText("81050");

        m_DiamondOnceText.text = ConfigData.GetStaticText("81048");
        m_DiamondTenText.text = ConfigData.GetStaticText("81049");

        m_SpecialDiamondText.text = ConfigData.GetStaticText("81049");

        m_MateralText.text = ConfigData.GetStaticText("81048");

        m_CoinFreeTxt.GetComponent<Text>().text = ConfigData.GetStaticText("30097");
        m_DiamondFreeTxt.GetComponent<Text>().text = ConfigData.GetStaticText("30097");

        m_CoinOnceBtn.GetComponentInChildren<Text>().text = ConfigData.GetStaticText("30110");
        m_CoinTenBtn.GetComponentInChildren<Text>().text = ConfigData.GetStaticText("30110");
        m_CoinHundredBtn.GetComponentInChildren<Text>().text = ConfigData.GetStaticText("30110");
        m_DiamondOnceBtn.GetComponentInChildren<Text>().text = ConfigData.GetStaticText("30110");
        m_DiamondTenBtn.GetComponentInChildren<Text>().text = ConfigData.GetStaticText("30110");
        m_MaterialBtn.GetComponentInChildren<Text>().text = ConfigData.GetStaticText("30110");
        m_SpecialDiamondBtn.GetComponentInChildren<Text>().text = ConfigData.GetStaticText("30110");

        // Panel and tab artwork are set once here; ShowSpecialInfo later replaces only the two
        // cost icons.
        MainPanel.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/quwangjidi");
        specialImage.sprite = CSLoadAtlas.f_instance.LoadSprite("Icon/CK_gaojibudui");
        diamondImage.sprite = CSLoadAtlas.f_instance.LoadSprite("Icon/CK_putongbudui");
        coinImage.sprite = CSLoadAtlas.f_instance.LoadSprite("Icon/CK_zhuangbeiyanfa");
        previewImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zizhiyulan");
    }

    /// <summary>
    /// Rewrites the three labels as remaining/30, showing a negative saved value as 0/30; a saved
    /// 12 renders 剩余次数（12/30）. Each key must hold an integer string because int.Parse throws
    /// otherwise, so Awake fills the keys before calling this.
    /// </summary>
    public void RefreshNum()
    {
        if (int.Parse(CSSaveData.GetData("HaveThatCardNum1"))>=0)
        {
            _HaveNumTextArr[0].GetComponent<Text>().text = "剩余次数（" + CSSaveData.GetData("HaveThatCardNum1")+ "/30）";
        }
        else
        {
            _HaveNumTextArr[0].GetComponent<Text>().text = "剩余次数（0/30）";
        }
        if (int.Parse(CSSaveData.GetData("HaveThatCardNum2")) >= 0)
        {
            _HaveNumTextArr[1].GetComponent<Text>().text = "剩余次数（" + CSSaveData.GetData("HaveThatCardNum2") + "/30）";
        }
        else
        {
            _HaveNumTextArr[1].GetComponent<Text>().text = "剩余次数（0/30）";
        }
        if (int.Parse(CSSaveData.GetData("HaveThatCardNum3")) >= 0)
        {
            _HaveNumTextArr[2].GetComponent<Text>().text = "剩余次数（" + CSSaveData.GetData("HaveThatCardNum3") + "/30）";
        }
        else
        {
            _HaveNumTextArr[2].GetComponent<Text>().text = "剩余次数（0/30）";
        }
    }

    /// <summary>
    /// 更新免费检测标识
    /// </summary>
    public void UpdateFreeSign()
    {
        // Uses zone 4's red-dot state as the coin free flag and formats the free-count text as
        // remaining and total. For example, FreeCount 5 with iRecruitCount 2 passes 3 and 5.
        m_bCoinFree = ZoneData.GetZoneRedState( 4 );
        m_CoinRedPoint1.SetActive( m_bCoinFree );
        m_CoinRedPoint2.SetActive( m_bCoinFree );
        ZoneInfo zoneInfo = ZoneData.GetZoneInfo( 4 );
        m_CoinCDTimeTxt.text = string.Format( ConfigData.GetStaticText( "30094" ), m_CoinFreeCount - zoneInfo.iRecruitCount, m_CoinFreeCount );
        ShowCoinFree( true );
    }

    /// <summary>
    /// 填充招募面板数据
    /// </summary>
    /// <param name="nType">1/新招募，2/老招募</param>
    public void ShowInfo( int nType, int nZoneID = 1000, bool bState = false )
    {
        // Index is reset before InvokeRepeating so the staged reveal in ShowCon starts from tab 0.
        Index = 0;
        // The panel and the hero list's close button are registered with the UI skip manager,
        // whose ToLastUIState and ResetUIState the back and exit handlers call.
        CSUISkipMgr.f_instance.RecordOpenedUI( this.gameObject );
        this.gameObject.SetActive( true );
        HeroListPanel.GetInst().msgPanel.CloseBtn.SetActive(false);
        CSUISkipMgr.f_instance.RecordClosedUI(HeroListPanel.GetInst().msgPanel.CloseBtn);
        // The guide character is created only once and cached on MainUIManager, parented under
        // m_TrunkParent at zero local position and 1.2 scale.
        if (MainUIManager.f_instance.m_GuidMan == null)
        {
            GameObject obj = CSPrefabMgr.f_instance.CreateGameObject("PRE_HumanZhihui");
            MainUIManager.f_instance.m_GuidMan = obj.GetComponent<Animator>();
            obj.transform.SetParent(MainUIManager.f_instance.m_TrunkParent);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = new Vector3(1.2f,1.2f,1.2f);
        }
        MainHeroListScene.f_instance.ShowAnimator("ANI_Showchouka@start");
        MainUIManager.f_instance.m_MainBGAni.Play();
        InitPosition();
        // The first ShowCon tick comes after 0.5 s and then every 0.2 s. Ticks at 0.5, 0.7 and 0.9
        // s reveal tabs 0, 1 and 2 when they are unlocked, and the tick at 1.1 s cancels the
        // repeat.
        InvokeRepeating( "ShowCon", 0.5f, 0.2f );
        //初次进入时检测金币卡片
        ShowCoinInfo();
        ShowDiamondInfo();
        ShowSpecialInfo();
        this.m_RecruitType = nType;
        BaseData.m_RecruitType = nType;
        // nType 1 maps to iRecruitType 1 and any other value to 0. RecruitFun overwrites this per
        // draw from the row ID.
        MainSceneLoader.iRecruitType = nType == 1 ? 1 : 0;
        // Red dots are re-read from zone 4 and from BaseData red state 1001/1. This overrides what
        // ShowCoinInfo and ShowDiamondInfo set from their free flags.
        m_CoinRedPoint1.SetActive( ZoneData.GetZoneRedState( 4 ) );
        m_CoinRedPoint2.SetActive( ZoneData.GetZoneRedState( 4 ) );
        m_DiamondRedPoint1.SetActive( BaseData.GetRedState( 1001, 1 ) );
        m_DiamondRedPoint2.SetActive( BaseData.GetRedState( 1001, 1 ) );

        m_CoinTitleTxt.text = ConfigData.GetStaticText( "30024" );
        CheckGuide();
    }
    /// <summary>
    /// Counts unlocked tabs, records their indices in dic_Con and mirrors the count in m_ShowCount.
    /// </summary>
    private int GetShowCount()
    {
        m_ShowCount = 0;
        dic_Con.Clear();
        if (Lock.CheckLockState(78) > 0)
        {
            dic_Con.Add(0,true);
            m_ShowCount ++;
        }
        if (Lock.CheckLockState(65) > 0)
        {
            dic_Con.Add(1, true);
            m_ShowCount++;
        }
        if (Lock.CheckLockState(66) > 0)
        {
            dic_Con.Add(2, true);
            m_ShowCount++;
        }
        return m_ShowCount;
    }
    private void InitPosition()
    {
        // With no tab unlocked, no case matches and arr_Pos keeps its old value. dic_Con is then
        // empty, so no container is moved.
        switch (GetShowCount())
        {
            case 1:
                arr_Pos = new Vector3[1];
                arr_Pos[0] = new Vector3(0f,-222f,0f);
                break;
            case 2:
                arr_Pos = new Vector3[2];
                arr_Pos[0] = new Vector3(-177f, -222f, 0f);
                arr_Pos[1] = new Vector3(177f, -222f, 0f);
                break;
            case 3:
                arr_Pos = new Vector3[3];
                arr_Pos[0] = new Vector3(-355f, -222f, 0f);
                arr_Pos[1] = new Vector3(0f, -222f, 0f);
                arr_Pos[2] = new Vector3(355f, -222f, 0f);
                break;
        }
        int index = 0;
        // Unlocked containers take the slots from left to right in the order dic_Con yields its
        // keys. For example, with tabs 0 and 2 unlocked the count is 2: tab 0 gets x=-177 and tab
        // 2 gets x=177, both at y=-222.
        foreach (var item in dic_Con)
        {
            arr_Con[item.Key].transform.localPosition = arr_Pos[index];
            index ++;
        }
    }
    private int m_ShowCount = 0;
    private Vector3 m_Position1 = new Vector3(-177, -222f, 0f);
    private Vector3 m_Position2 = new Vector3(177f, -222f, 0f);
    public bool m_IsShowItem = false;
    /// <summary>
    /// Step counter for ShowCon; ShowInfo resets it to 0.
    /// </summary>
    private int Index = 0;
    private void ShowCon()
    {
        // Back and exit buttons, which ClosePanel hides, reappear on the first tick. The money bar
        // is also opened and recorded if it is hidden.
        if (!m_BackBtn.gameObject.activeSelf)
        {
            m_BackBtn.gameObject.SetActive(true);
            m_ExitBtn.gameObject.SetActive(true);
            if (!PlayerMoneyInfo.f_instance.gameObject.activeSelf)
            {
                CSUISkipMgr.f_instance.RecordOpenedUI(PlayerMoneyInfo.f_instance.gameObject);
                PlayerMoneyInfo.f_instance.gameObject.SetActive(true);
            }
        }
        // After three steps the repeat is cancelled. A locked tab still uses up its step but stays
        // hidden.
        if (Index >= 3)
        {
            CancelInvoke("ShowCon");
            return;
        }
        Index ++;
        if (Index == 1 && Lock.CheckLockState(78) <= 0)
        {
            return;
        }
        if (Index == 2 && Lock.CheckLockState(65) <= 0)
        {
            return;
        }
        if (Index == 3 && Lock.CheckLockState(66) <= 0)
        {
            return;
        }
        // Index has already been incremented, so Index-1 addresses arr_Con 0 to 2.
        arr_Con[Index - 1].SetActive(true);
    }

    /// <summary>
    /// 刷新招募面板逻辑货币和时间
    /// </summary>
    public void ResetRecruitPanel()
    {
        // Clears both free displays, then runs ShowInfo with type 1 and then type 2.
        // m_RecruitType, BaseData.m_RecruitType and MainSceneLoader.iRecruitType therefore end at
        // the type 2 values, with iRecruitType 0.
        ShowCoinFree( false );
        ShowDiamondFree( false );
        ShowInfo( 1 );
        ShowInfo( 2 );
    }

    /// <summary>
    /// 刷新金币招募数据显示
    /// </summary>
    private void ShowCoinInfo()
    {
        //抽卡对应数据
        m_LuckCardCfgCommon = ConfigData.GetValue( "LuckCard_Common", "4" );
        // Row 4 supplies the free count, once price and CD type. The ten and hundred prices come
        // from the Number field of rows 5 and 6.
        m_CoinFreeCount = int.Parse( m_LuckCardCfgCommon.GetValue( "FreeCount" ) );
        m_CoinOnePrice = int.Parse( m_LuckCardCfgCommon.GetValue( "Number" ) );
        m_CoinTenPrice = int.Parse(ConfigData.GetValue("LuckCard_Common", "5", "Number"));
        m_CoinHundredPrice = int.Parse(ConfigData.GetValue("LuckCard_Common", "6", "Number"));
        //免费CD类型
        m_CoinCdType = m_LuckCardCfgCommon.GetValue( "CDType" );
        // Cooldown info for this CD type; TimeManager checks its sTimeValue below.
        m_CoinTimeInfo = ZoneData.GetZoneCDInfo( m_CoinCdType );
        //价格
        m_CoinOnePriceTxt.text = BaseData.GetInst().SetNumStrFun(m_CoinOnePrice);
        m_CoinOnePriceTxt.gameObject.SetActive(true);
        //卡片支持武将ID
        if( m_LuckCardCfgCommon != null ) {
            string str = m_LuckCardCfgCommon.GetValue( "ChaperHero" );
            // Comma-separated hero IDs. An empty field yields one empty string, not an empty
            // array.
            m_sHeroId = str.Split( ',' );
        }
        //优先检测CD时间
        ZoneInfo zoneinfo = ZoneData.GetZoneInfo( 4 );
        // Without zone 4 info the method stops here, leaving the CD text, ten and hundred prices
        // and red dots as they were.
        if( zoneinfo == null ) return;
        // When GetLastState is false, or the free count is used up exactly, the inner branch
        // decides by count; otherwise TimeManager runs a countdown. For example, FreeCount 5,
        // iRecruitCount 2 and GetLastState false give free with text arguments 3 and 5, while
        // iRecruitCount 5 gives not free and text 30093.
        if (!TimeManager.GetInst().GetLastState(m_CoinTimeInfo.sTimeValue) || zoneinfo.iRecruitCount == m_CoinFreeCount)
        {
            if( zoneinfo.iRecruitCount >= m_CoinFreeCount )
            {
                m_CoinCDTimeTxt.text = ConfigData.GetStaticText( "30093" );
                m_bCoinFree = false;
                ShowCoinFree( false );
            }
            else
            {
                m_bCoinFree = true;
                m_CoinCDTimeTxt.text = string.Format( ConfigData.GetStaticText( "30094" ), m_CoinFreeCount - zoneinfo.iRecruitCount,
                    m_CoinFreeCount );
                ShowCoinFree( true );
            }
        }
        else
        {
            m_bCoinFree = false;
            // TimeManager writes into m_CoinCDTimeTxt and is given the remaining and total free
            // counts.
            TimeManager.GetInst().SetCoinLastTime( m_CoinCDTimeTxt, m_CoinTimeInfo.sTimeValue, m_CoinFreeCount - zoneinfo.iRecruitCount, m_CoinFreeCount );
            ShowCoinFree( false );
        }
        //十次金币抽
        m_CoinTenTitleTxt.text = string.Format( ConfigData.GetStaticText( "30148" ), RoleData.m_iCoinLefiCount );
        m_CoinTenPriceTxt.text = BaseData.GetInst().SetNumStrFun(m_CoinTenPrice);
        m_CoinHundredPriceTxt.text = BaseData.GetInst().SetNumStrFun(m_CoinHundredPrice);
        //小红点
        m_CoinRedPoint1.SetActive(m_bCoinFree);
        m_CoinRedPoint2.SetActive( m_bCoinFree );
    }

    /// <summary>
    /// The cached flag always changes, but the visuals refresh only while the panel is active.
    /// ShowInfo recomputes the flag on the next open.
    /// </summary>
    public void ChangeCoinFreeState(bool bState = true)
    {
        m_bCoinFree = bState;
        if (gameObject.activeSelf)
            ShowCoinFree(bState);
    }

    public void ChangeDiamondFreeState(bool bState = true)
    {
        m_bDiamondFree = bState;
        if (gameObject.activeSelf)
            ShowDiamondFree(bState);
    }

    private string[] m_sHeroId = new string[0];		//用于抽取的武将ID
    /// <summary>
    /// True when HeroData reports the hero ID as held on the server.
    /// </summary>
    private bool GetHeroState( int nId )
    {
        bool bState = HeroData.IsHaveInServer( nId );
        return bState;
    }
    private bool GetEquipHeroState(int nId)
    {
        bool bState = ItemData.IsHaveInServer( nId, ItemData.ItemType.All );
        return bState;
    }

    /// <summary>
    /// 刷新特权卡逻辑显示数据
    /// </summary>
    private void ShowSpecialInfo()
    {
        // Each of the two buttons costs one held item when the player has any, otherwise a price
        // from the config. For example, holding 3 of BaseData.iZengYuanId shows 3/1 with the item
        // icon and sets m_MaterialPrice to 1; holding none reads Number from row 8.
        int zengyuanNum = GetItemNumById(BaseData.iZengYuanId);
        int yanfaNum = GetItemNumById(BaseData.iYanfaId);
        if (zengyuanNum > 0)
        {
            advanceOnceCostIcon.sprite = CSLoadAtlas.f_instance.LoadSprite("Item/yafaquan");
            m_MaterialPriceTxt.text = string.Format(zengyuanNum.ToString() + "/1");
            m_MaterialPrice = 1;
        }
        else
        {
            m_LuckCardMaterialCfg = ConfigData.GetValue("LuckCard_Common", "8");
            m_MaterialPrice = int.Parse(m_LuckCardMaterialCfg.GetValue("Number"));
            m_MaterialPriceTxt.text = m_MaterialPrice.ToString();
            advanceOnceCostIcon.sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/caopiao");
        }
        // Same rule for the special button, using BaseData.iYanfaId and row 7.
        if (yanfaNum > 0)
        {
            advanceTenCostIcon.sprite = CSLoadAtlas.f_instance.LoadSprite("Item/yafaquan02");
            m_SpecialDiamondPriceTxt.text = string.Format("{0}/1",yanfaNum);
            m_SpecialDiamondPrice = 1;
        }
        else
        {
            m_LuckCardSpecialCfg = ConfigData.GetValue("LuckCard_Common", "7");
            m_SpecialDiamondPrice = int.Parse(m_LuckCardSpecialCfg.GetValue("Number"));
            m_SpecialDiamondPriceTxt.text = BaseData.GetInst().SetNumStrFun(m_SpecialDiamondPrice);
            advanceTenCostIcon.sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/caopiao");
        }
    }

    public static int GetItemNumById(int itemId)
    {
        // Static so it can be used without an instance. A missing item info counts as zero held.
        ItemInfo itemMsg = ItemData.GetItemInfo(itemId, false);
        if (itemMsg != null)
        {
            return itemMsg.iHaveNum;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 刷新钻石逻辑显示数据
    /// </summary>
    private void ShowDiamondInfo()
    {
        //抽卡对应数据
        m_LuckCardCfg = ConfigData.GetValue( "LuckCard_Common", "1" );
        // Row 1 gives the diamond free count, once price and CD type; row 2 gives the ten price.
        m_DiamondFreeCount = int.Parse( m_LuckCardCfg.GetValue( "FreeCount" ) );
        m_DiamondOnePrice = int.Parse(m_LuckCardCfg.GetValue("Number"));
        m_DiamondTenPrice = int.Parse(ConfigData.GetValue("LuckCard_Common", "2", "Number"));
        //免费CD类型
        m_DiamondCdType = m_LuckCardCfg.GetValue("CDType");
        m_DiamondTimeInfo = ZoneData.GetZoneCDInfo( m_DiamondCdType );
        //价格
        m_DiamondOnePriceTxt.text = m_DiamondOnePrice.ToString();

        //判断CD时间检测免费球显示
        if (TimeManager.GetInst().GetLastState(m_DiamondTimeInfo.sTimeValue))
        {
            // When GetLastState is true the diamond once-draw is not free, and TimeManager drives
            // a countdown with fixed counts 1 and 1.
            m_bDiamondFree = false;
            TimeManager.GetInst().SetDiamondLastTime(m_DiamondCDTimeTxt, m_DiamondTimeInfo.sTimeValue, 1, 1);
            if (gameObject.activeSelf && m_DiamondOnceBtn.gameObject.activeSelf)
                ShowDiamondFree(false);
        }
        else
        {
            // Otherwise the once-draw is free and the CD text shows key 30097, the same key Awake
            // puts on the free marker.
            m_bDiamondFree = true;
            m_DiamondCDTimeTxt.text = ConfigData.GetStaticText( "30097" );
            ShowDiamondFree(true);
            if (gameObject.activeSelf && m_DiamondOnceBtn.gameObject.activeSelf)
                ShowDiamondFree(true);
        }

        // The ten button's label is replaced only while both the panel and the button are active.
        if (gameObject.activeSelf && m_DiamondTenBtn.gameObject.activeSelf)
            m_DiamondTenBtn.GetComponentInChildren<Text>().text = ConfigData.GetStaticText("30112");
        //十次钻石抽
        m_DiamondTenTitleTxt.text = string.Format(ConfigData.GetStaticText("30149"), RoleData.m_iDiamLeftCount);
        // Titles embed the remaining counts kept on RoleData.
        m_SpecialDiamondTitleTxt.text = string.Format(ConfigData.GetStaticText("30150"), RoleData.m_iSuperLeftCount);
        m_DiamondTenPriceTxt.text = BaseData.GetInst().SetNumStrFun(m_DiamondTenPrice);
    }

    /// <summary>
    /// 金币招募
    /// </summary>
    private void OnClickCoinFun( GameObject obj )
    {
        // m_BtnState stays false for up to two seconds after RecruitFun, so clicks in that window
        // do nothing.
        if( !m_BtnState ) return;
        AudioHelper.GetInst().PlayEffect( 19, 1f );
        // Zone ID and price are written to BaseData before the fund check, so they change even
        // when no draw is sent.
        if (obj == m_CoinOnceBtn.gameObject)
        {
            BaseData.m_RecruitZoneId = 4;
            BaseData.m_RecruitPrice = m_CoinOnePrice;
            // A free draw skips the coin check. Otherwise, too few coins opens a message box wired
            // to BuyCoin.
            if( !m_bCoinFree && RoleData.CoinNum < m_CoinOnePrice )
            {
                MsgBoxPanel.GetInst().ShowInfo( ConfigData.GetStaticText( "30098" ), BuyCoin, 0, 100, null, string.Empty, string.Empty, true );
            }
            else
            {
                Lock.OnClickCheckLock( 79 );
                SCR_GuideUIEffect.ShowGuide( m_CoinOnceBtn.gameObject );
                // Free draws send type 0 and paid ones type 1, both on row 4.
                if (m_bCoinFree)
                {
                    BaseData.m_RecruitType = 1;
                    RecruitFun(4,0);
                }
                else
                {
                    BaseData.m_RecruitType = 1;
                    RecruitFun(4,1);
                }
            }
        }
        else if (obj == m_CoinTenBtn.gameObject)
        {
            // The ten draw uses row 5 and is never free.
            BaseData.m_RecruitZoneId = 5;
            BaseData.m_RecruitPrice = m_CoinTenPrice;
            //灰色按钮检测
            if( RoleData.CoinNum < m_CoinTenPrice )
            {
                MsgBoxPanel.GetInst().ShowInfo( ConfigData.GetStaticText( "30098" ), BuyCoin, 0, 100, null, string.Empty, string.Empty, true );
            }
            else
            {
                BaseData.m_RecruitType = 1;
                RecruitFun(5,1);
            }
        }else if (obj == m_CoinHundredBtn.gameObject)
        {
            BaseData.m_RecruitZoneId = 6;
            BaseData.m_RecruitPrice = m_CoinHundredPrice;
            if (RoleData.CoinNum < m_CoinHundredPrice)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30098"), BuyCoin, 0, 100, null, string.Empty, string.Empty, true);
            }
            else
            {
                // Type 5 makes ReRecruitFun show the hundred award panel instead of
                // RecruitAwardPanel.
                BaseData.m_RecruitType = 5;
                RecruitFun(6, 1);
            }
        }
    }
    
    /// <summary>
    /// 钻石招募
    /// </summary>
    private void OnClickDiamondFun( GameObject obj )
    {
        if( !m_BtnState ) return;
        AudioHelper.GetInst().PlayEffect( 19, 1f );
        // The guide effect and lock click are recorded before the price check, so they register
        // even when the player cannot pay.
        if (obj == m_DiamondOnceBtn.gameObject)
        {
            SCR_GuideUIEffect.ShowGuide( m_DiamondOnceBtn.gameObject );
            Lock.OnClickCheckLock( 16 );
            BaseData.m_RecruitPrice = m_DiamondOnePrice;
            if (!m_bDiamondFree && RoleData.GoldNum < m_DiamondOnePrice)
            {
                // With too little gold and ApplicationEntry.bPay false, nothing happens, not even
                // a message.
                if (ApplicationEntry.bPay)
                {
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30075"), GetDiamond, 0, 100, null, string.Empty, string.Empty, true);
                }
                    
            }
            else
            {
                BaseData.m_RecruitType = 2;
                // Sends row 1 with type 0 when free and 1 otherwise. Type 2 marks a diamond draw
                // for ReRecruitFun.
                if (m_bDiamondFree)
                {
                    RecruitFun(1, 0);
                }
                else
                {
                    RecruitFun(1, 1);
                }
            }
        }
        else if (obj == m_DiamondTenBtn.gameObject)
        {
            // The ten draw sends row 2 and always counts as paid.
            BaseData.m_RecruitPrice = m_DiamondTenPrice;
            if (RoleData.GoldNum < m_DiamondTenPrice)
            {
                if (ApplicationEntry.bPay)
                {
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30075"), GetDiamond, 0, 100, null, string.Empty, string.Empty, true);
                }
                    
            }
            else
            {
                BaseData.m_RecruitType = 2;
                RecruitFun(2, 1);
                
            }
        }
    }

    /// <summary>
    /// 特权、汉帝专属抽卡
    /// </summary>
    private void OnCliackSpecialFun( GameObject obj )
    {
        // This handler does not consult m_BtnState. The lock check comes first, and a locked
        // button only shows the lock reminder.
        if (obj == m_SpecialDiamondBtn.gameObject)
        {
            if (Lock.CheckLockState(19) <= 0)
            {
                Lock.LockRemindMsg("0", "0");
                return;
            }

            SCR_GuideUIEffect.ShowGuide( m_SpecialDiamondBtn.gameObject );
            Lock.OnClickCheckLock(19);
            BaseData.m_RecruitPrice = m_SpecialDiamondPrice;
            // Paying needs at least one held iYanfaId item or enough gold. The draw then sends row
            // 7 as paid with type 3.
            if (GetItemNumById(BaseData.iYanfaId) <= 0 && RoleData.GoldNum < m_SpecialDiamondPrice)
            {
                if (ApplicationEntry.bPay)
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30075"), GetDiamond, 0, 100, null, string.Empty, string.Empty, true);
            }
            else
            {
                BaseData.m_RecruitType = 3;
                RecruitFun(7, 1);
            }
        }
        else if (obj == m_MaterialBtn.gameObject)
        {
            if (Lock.CheckLockState(18) <= 0)
            {
                Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "18", "BattleID"), "0");
                return;
            }
            SCR_GuideUIEffect.ShowGuide( m_MaterialBtn.gameObject );
            Lock.OnClickCheckLock( 18 );
            // Static flag set before the fund check; nothing in this class clears it.
            m_isMaterial = true;
            BaseData.m_RecruitPrice = m_MaterialPrice;
            // Same rule with iZengYuanId and row 8, type 4.
            if (GetItemNumById(BaseData.iZengYuanId) <= 0 && RoleData.GoldNum < m_MaterialPrice)
            {
                if (ApplicationEntry.bPay)
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30075"), GetDiamond, 0, 100, null, string.Empty, string.Empty, true);
            }
            else
            {
                BaseData.m_RecruitType = 4;
                RecruitFun(8, 1);
            }
        }
        // Plays for both buttons unless a lock check returned early.
        AudioHelper.GetInst().PlayEffect( 5, 0f );
    }

    public static bool m_isMaterial = false;
    /// <summary>
    /// Saves UI state, then opens the diamond shop with a callback that calls
    /// MainBackBtn.IsOpen(false).
    /// </summary>
    private void GetDiamond()
    {
        CSUISkipMgr.f_instance.BeginSaveUIState();
        BuyDiamond.GetInst().ShowPanel(ByDiamondCallBack);
    }

    void ByDiamondCallBack()
    {
        MainBackBtn.f_instance.IsOpen( false );
    }

    /// <summary>
    /// Saves UI state, then opens the exchange panel for the Coin resource.
    /// </summary>
    private void BuyCoin()
    {
        CSUISkipMgr.f_instance.BeginSaveUIState();
        DiamondToRes.GetInst().ShowByType("Coin");
    }

    private void BuyGold()
    {
        BuyDiamond.GetInst().ShowPanel(null);
    }

    /// <summary>
    /// 执行抽卡
    /// </summary>
    public void ReRecruitFun( int nCount, bool isShowAni = true )
    {
        // A single draw clears a red state. For iRecruitType 0 (rows below 3, the diamond draws)
        // that is BaseData red state 1001/1 and m_DiamondFreeState; otherwise it is the zone
        // recruit red state.
        if (nCount == 1)
        {
            if (MainSceneLoader.iRecruitType == 0)
            {             
                BaseData.ChangeRedState(1001, 1, false);
                BaseData.m_DiamondFreeState = false;
            }
            else
            {
                ZoneData.SetRecruitRedState();
            }          
        }
        BaseData.m_bRecruitState = true;
        // m_RecruitType 1 to 4 go to RecruitAwardPanel. Type 5, which here only the hundred coin
        // draw sets, hides the money bar and this panel and shows the hundred award panel.
        if ( BaseData.m_RecruitType < 5 )
        {
            RecruitAwardPanel.GetInst().ShowInfo(nCount, isShowAni);
        }
        else
        {
            PlayerMoneyInfo.f_instance.IsShow( false );
            GetInst().gameObject.SetActive( false );
            CSUISkipMgr.f_instance.RecordClosedUI( GetInst().gameObject );
            SCR_HundredAwardPanel.f_instance.ShowRewardInfo();
        }
        m_IsShowItem = isShowAni;
    }

    private void ChangeMaterialCardCount()
    {
        // Lowers the locally known iYanfaId count by one when any are held; a count of zero stays
        // zero.
        int nCount = (ItemData.GetItemInfo(BaseData.iYanfaId, false) == null) ? 0 : ItemData.GetItemInfo(BaseData.iYanfaId, false).iHaveNum;
        int nUseCount = 1;
        if (nCount > 0)
            ItemData.FreshItemNum(BaseData.iYanfaId, nCount - nUseCount);
    }

    /// <summary>
    /// Click gate: RecruitFun clears it and ChangeBtnState restores it.
    /// </summary>
    private bool m_BtnState = true;
    private void ChangeBtnState()
    {
        m_BtnState = true;
        CancelInvoke("ChangeBtnState");
    }

    private void RecruitFun( int nId, int nType )
    {
        // The two-second Invoke re-enables clicks whether or not a server reply arrives.
        Invoke("ChangeBtnState",2);
        m_BtnState = false;
        //武将还是卡片
        MainSceneLoader.iRecruitType = nId < 3 ? 0 : 1;
        //发送服务器请求
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList { RoleData.m_iRoleId,nId,nType };
        // The payload is role ID, row ID and type, in that order; a free coin once-draw sends
        // {roleId, 4, 0}.
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_RECRUIT_COIN, arrayList);
    }

    private void OnExitFun( GameObject go )
    {
        if (!m_BtnState) return;
        AudioHelper.GetInst().PlayEffect(9, 0f);

        // Exit returns to the hero panel's saved UI state rather than the previous one. It also
        // clears EquipAcquire.ToAcqure and always plays the end animation.
        CSUISkipMgr.f_instance.ResetUIState( MainScenePanel.GetInst().m_heroPanelState );
        MainHeroListScene.f_instance.ShowAnimator("ANI_Showchouka@end");
        MainUIManager.f_instance.m_MainBGAni.Play();
        EquipAcquire.ToAcqure = false;
        ClosePanel();
    }
    private void OnBackFun(GameObject obj)
    {
        if (!m_BtnState) return;
        m_BtnState = false;
        AudioHelper.GetInst().PlayEffect(9, 0f);

        // Back returns to the last saved UI state. The end animation plays only when
        // EquipAcquire.ToAcqure is false.
        CSUISkipMgr.f_instance.ToLastUIState();
        if (!EquipAcquire.ToAcqure)
        {
            MainHeroListScene.f_instance.ShowAnimator("ANI_Showchouka@end");
            MainUIManager.f_instance.m_MainBGAni.Play();
        }
        ClosePanel();
        m_BtnState = true;
        // When ToAcqure is true, the clicked hero's kind picks a showcase animation and the UI
        // camera depth is set to 0.
        if(EquipAcquire.ToAcqure)
        {
            ShowHeroAni();
            MainUIManager.f_instance.m_UICamera.depth = 0f;
        }
    }

    private void ShowHeroAni()
    {
        // Nothing plays when no hero was clicked. The kind is matched exactly against four fixed
        // strings, the two on one branch share the Tank animation, and any other kind plays
        // nothing.
        if (HeroBasicPanel.ClickedOne == null)
            return;
        if (HeroBasicPanel.ClickedOne.info.m_sKind.Equals("单兵"))
        {
            MainHeroListScene.f_instance.ShowAnimator("ANI_ShowHero@Chouka_Human");
        }
        if (HeroBasicPanel.ClickedOne.info.m_sKind.Equals("战车") || HeroBasicPanel.ClickedOne.info.m_sKind.Equals("火炮"))
        {
            MainHeroListScene.f_instance.ShowAnimator("ANI_ShowHero@Chouka_Tank");
        }
        if (HeroBasicPanel.ClickedOne.info.m_sKind.Equals("支援"))
        {
            MainHeroListScene.f_instance.ShowAnimator("ANI_ShowHero@Chouka_Zhiyuan");
        }
    }

    private void OnPreviewFun( GameObject go )
    {
        // Saves UI state, opens the preview and records it as opened.
        CSUISkipMgr.f_instance.BeginSaveUIState();
        PreviewPanel.GetInst().ShowPanel();
        CSUISkipMgr.f_instance.RecordOpenedUI(PreviewPanel.GetInst().gameObject);
    }

    public void ClosePanel()
    {
        // Hiding the back and exit buttons lets the next ShowCon tick show them again.
        // TimeManager's SetDiamondTime and SetCoinTime invocations are stopped too.
        this.gameObject.SetActive(false);
        for (int i = 0; i < 3; i++)
        {
            arr_Con[i].SetActive(false);
        }
        CloseAllBtnCon(null);
        m_BackBtn.gameObject.SetActive(false);
        m_ExitBtn.gameObject.SetActive(false);
        TimeManager.GetInst().CloseInvoke("SetDiamondTime");
        TimeManager.GetInst().CloseInvoke("SetCoinTime");
    }

    public void CheckGuide()
    {
        // Pairs each lock ID with its target button and parent panel. The same IDs are reported
        // through OnClickCheckLock in the click handlers.
        Lock.CheckLock( 16, m_DiamondOnceBtn.gameObject, Vector3.zero, 0, m_BtnConArr[1].gameObject );
        Lock.CheckLock( 18, m_MaterialBtn.gameObject, Vector3.zero, 0, m_BtnConArr[2].gameObject );
        Lock.CheckLock( 65, m_BtnArr[1].gameObject, Vector3.zero, 0, arr_Con[1].gameObject );
        Lock.CheckLock( 66, m_BtnArr[2].gameObject, Vector3.zero, 0, arr_Con[2].gameObject );
        Lock.CheckLock( 78, m_BtnArr[0].gameObject, Vector3.zero, 0, arr_Con[0].gameObject );
        Lock.CheckLock( 79, m_CoinOnceBtn.gameObject, Vector3.zero, 0, m_BtnConArr[0].gameObject );
    }

    private void ShowBtnCon(GameObject obj)
    {
        // The index comes from the listener parameter set in Awake.
        m_BtnConIndex = (int)EventTriggerListener.Get(obj).parameter;
        // In the audit edition, a tab whose saved counter is 0 or below shows message 80301 and
        // opens nothing. An empty counter is let through.
        if (ApplicationEntry.ms_bAuditEdition && !string.IsNullOrEmpty(CSSaveData.GetData("HaveThatCardNum" + (m_BtnConIndex+1)))
            && int.Parse(CSSaveData.GetData("HaveThatCardNum" + (m_BtnConIndex+1))) <= 0)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80301"), null, 2, 100, null, string.Empty, string.Empty, true);
            return;
        }
        // Shows the chosen panel and hides the rest. Clicking tab 1 while its panel is open closes
        // it, leaving all three hidden.
        for (int i = 0; i < 3; i++)
        {
            if( i == m_BtnConIndex && m_BtnConArr[i].activeSelf )
            {
                m_BtnConArr[i].SetActive( false );
            }
            else if( i == m_BtnConIndex )
            {
                m_BtnConArr[i].SetActive( true );
            }
            else
            {
                m_BtnConArr[i].SetActive( false );
            }
        }
        if (m_BtnConIndex == 1)
        {
            Lock.OnClickCheckLock(65);
            SCR_GuideUIEffect.ShowGuide( m_BtnArr[1].gameObject );
        }
        if (m_BtnConIndex == 2)
        {
            Lock.OnClickCheckLock(66);
            SCR_GuideUIEffect.ShowGuide( m_BtnArr[2].gameObject );
        }
        if (m_BtnConIndex == 0)
        {
            Lock.OnClickCheckLock( 78 );
            SCR_GuideUIEffect.ShowGuide( m_BtnArr[0].gameObject );
        }
    }

    public void CloseAllBtnCon(GameObject obj)
    {
        for (int i = 0; i < 3; i++)
        {
            m_BtnConArr[i].SetActive(false);
        }
    }

    public void ShowDiamondFree(bool bFree)
    {
        // The free label and the price container are always opposite; both red dots follow the
        // flag.
        m_DiamondFreeTxt.SetActive(bFree);
        m_DiamondValueCon.SetActive(!bFree);
        m_DiamondRedPoint1.SetActive(bFree);
        m_DiamondRedPoint2.SetActive(bFree);
    }

    public void ShowCoinFree(bool bFree)
    {
        // Same rule for the coin controls.
        m_CoinFreeTxt.SetActive(bFree);
        m_CoinValueCon.SetActive(!bFree);
        m_CoinRedPoint1.SetActive(bFree);
        m_CoinRedPoint2.SetActive(bFree);
    }

    void OnDestroy()
    {
        // Clears the static reference so GetInst returns null once this object is destroyed.
        inst = null;
    }
}
