/*
 * Runs the main-scene HUD. It fills the player labels from RoleData, runs a clock that ticks once
 * a second from a server-time snapshot, and shows or hides feature buttons by their Lock states.
 * Awake wires click handlers through EventTriggerListener, loads button sprites and starts the
 * clock; Start fills the labels, runs CheckLock and wires the menu toggle. Most click handlers
 * check a lock and call CSUISkipMgr.BeginSaveUIState so the UI can be restored. They then activate
 * UILayerB, play a sound, and open another panel or send a server command. CheckGuide and
 * ShowFirstGuide attach guide markers to buttons through Lock.CheckLock.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Code.Data;
using Assets.Code.Framework;
using Assets.Code.Load;
using Assets.Code.UI.Common;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;
using GameLogic;

public class MainScenePanel : MonoBehaviour
{
    /// <summary>
    /// 资源栏层级 (SetResouceDepth) of the panels that raise the resource bar
    /// </summary>
    public static class SortType
    {
        public const int goodsDepth4 = 57;     // 获取途径
    }

    public Text _playerName;
    public Text _playerTitleName;
    public Image _roleIcon;
    /// <summary>
    /// Awake hides every entry, and GetRedPoint hides an entry once its lock reports open. Indexes
    /// map to locks through GetLockID; only 0, 1, 3 and 5 have their own lock.
    /// </summary>
    public GameObject[] m_RedPoint;

    /// <summary>
    /// The images lose their material when the bottom menu collapses and get the "MAT_hongdian"
    /// material back 0.4 seconds after it expands.
    /// </summary>
    public List<Image> RedPoints = new List<Image>();   

    public Text _playerLevel;
    public Text LevelText;

    public GameObject _vipLevelBg;
    public Text _vipLevel;

    public Button _YanFaBtn;
    public Button _YanXiBtn;
    public Button _WarBtn;              //战役按钮
    public Button _TaskBtn;             //军工按钮
    public Button _ActivityBtn;
    public GameObject _Recharge;
    public Button _LimtiedBtn;
    public Button _TrainBtn;
    public Button _HolidayBtn;
    /// <summary>
    /// Awake stores each button's array index as its listener parameter, and OnHeroClick reads it
    /// back. Index 2 gets its own sprite and its own handling in OnHeroClick, CheckLock, CheckGuide
    /// and ShowFirstGuide.
    /// </summary>
    public Button[] m_HeroBtns;
    public GameObject m_RoleIconCon;        //军团Icon
    public Text _TimeTxt;
    private static string m_StrenthText;

    public Button m_ChatBtn;            //聊天按钮
    public GameObject m_ChatLightGo;    //高亮处理

    public Text _textChat;
    public GameObject _goShopBtn;
    public GameObject _goMailBtn;
    public GameObject _goCangKuBtn;
    public GameObject _goHeroFetter;
    public GameObject _goHeroListBtn;
    public GameObject _goOpenOrCloseBtn;
    public GameObject _goCloseState;
    public GameObject _goBotttomRight;
    public GameObject _goBotttomContent;
    public GameObject _goTop;
    public GameObject _goLeft;
    public GameObject _goRight;
    /// <summary>
    /// Set active to the new open state after every toggle in OpenOrCloseFunc, so it shows only
    /// while the bottom menu is expanded; a null value is skipped.
    /// </summary>
    public static GameObject m_goShouzhi;

    /// <summary>
    /// True while the bottom menu is expanded. Only MoveEnd flips it, and it also sets the arrow
    /// rotation.
    /// </summary>
    private bool m_bIsOpen = true;
    private bool m_bIsPlay = false;
    /// <summary>
    /// Set by ClickHeroListAni when the hero list opens and cleared by BackFromHero.
    /// </summary>
    public bool m_heroPanelState = false;               //英雄列表标识
    public static bool ShowHeroRun = false;

    /// <summary>
    /// Ordered list of open depth values; the last element is the most recently shown. It starts as
    /// { 0 }. DealDepthFun never adds 0 and only removes values above 0, so the list is never empty
    /// and reading the last index is always valid.
    /// </summary>
    private List<int> m_DepthArr = new List<int>() { 0 };

    /// <summary>
    /// Local copy of the server time, taken by StartClocking and advanced one second per Clocking
    /// tick instead of being read again from TimeManager.
    /// </summary>
    private System.DateTime ServerTime;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetInst returns null before this panel wakes and
    /// after it is destroyed.
    /// </summary>
    public static MainScenePanel inst;

    public static MainScenePanel GetInst()
    {
        return inst;
    }
    void OnDestroy()
    {
        MainScenePanel.inst = null;
    }
    /// <summary>
    /// Awake calls this with the last chat message kept by ChatPanel.
    /// </summary>
    public void SetChatMsg(string sMsg)
    {
        _textChat.text = sMsg;
        _textChat.transform.localPosition = new Vector2(0, -1000);
    }
    public void SetRoleLv()
    {
        _playerLevel.text = RoleData.RoleLv.ToString();
    }
    public void SetRoleName()
    {
        _playerName.text = RoleData.RoleName;
    }
    public void SetRoleTitle()
    {
        // Uses the same sprite as SetRoleIcon and also refreshes the title on RoleInfoPanel when
        // that panel exists.
        _roleIcon.sprite = CSLoadAtlas.f_instance.LoadSprite(RoleData.sTitleSprite);
        if (RoleInfoPanel.GetInst() != null)
        {
            RoleInfoPanel.GetInst().SetHeroTitle();
        }
    }
    public void SetRoleIcon()
    {
        _roleIcon.sprite = CSLoadAtlas.f_instance.LoadSprite(RoleData.sTitleSprite);

    }
    public void SetVipLv()
    {
        _vipLevel.text = RoleData.VipLv.ToString();
    }

    /// <summary>
    /// 开始时间计时系统
    /// </summary>
    public void StartClocking()
    {
        // Cancels any earlier repeating call first. Otherwise a second StartClocking would add a
        // second repeater, and the clock would advance two seconds per real second.
        CancelInvoke("Clocking");
        ServerTime = TimeManager.GetInst().ServerTime;
        // The first tick comes after 0.1 seconds and already adds one second, so the label first
        // shows the snapshot time plus one second. "Clocking" is invoked by name, so renaming that
        // method breaks the timer without a compile error.
        InvokeRepeating("Clocking", 0.1F, 1);
    }

    /// <summary>
    /// 时间计时系统
    /// </summary>
    private void Clocking()
    {
        ServerTime = ServerTime.AddSeconds(1);
        // Fills four format slots with month, day, hour and minute. Only the minute is
        // zero-padded: 9:05 gives hour "9" and minute "05", while 12:30 gives "12" and "30".
        _TimeTxt.text = string.Format(ConfigData.GetStaticText("81078"), new string[]{
            ServerTime.Month.ToString(),
            ServerTime.Day.ToString(),
            ServerTime.Hour.ToString(),
            (ServerTime.Minute < 10) ? "0" + ServerTime.Minute.ToString() : ServerTime.Minute.ToString(),
        });
    }

    /// <summary>
    /// SetStrength, SetCoin, SetGold and SetFood all make the same ChangePlayerMoney call, so
    /// ShowInfo makes it four times. SetStrength also updates PassInfoPanel, but only while that
    /// panel is active.
    /// </summary>
    public void SetStrength()
    {
        if (PlayerMoneyInfo.f_instance != null)
        {
            PlayerMoneyInfo.f_instance.ChangePlayerMoney();
        }
        //增加体力值
        if (PassInfoPanel.GetInst() && PassInfoPanel.GetInst().gameObject.activeSelf)
        {
            PassInfoPanel.GetInst().SetStrength();
        }
    }

    public void SetCoin()
    {
        if (PlayerMoneyInfo.f_instance != null)
        {
            PlayerMoneyInfo.f_instance.ChangePlayerMoney();
        }
    }
    public void SetGold()
    {
        if (PlayerMoneyInfo.f_instance != null)
        {
            PlayerMoneyInfo.f_instance.ChangePlayerMoney();
        }
    }
    public void SetFood()
    {
        if (PlayerMoneyInfo.f_instance != null)
        {
            PlayerMoneyInfo.f_instance.ChangePlayerMoney();
        }
    }

    /// <summary>
    /// Records which depth value is shown or closed by passing both values to DealDepthFun.
    /// </summary>
    public void SetResouceDepth(int nShowValue = 0, bool isMask = false, int nCloseValue = 0)
    {
        DealDepthFun(nShowValue, nCloseValue);
        int dd = m_DepthArr[m_DepthArr.Count - 1];
    }
    public int GetResourceDepth()
    {
        return 0;
    }

    /// <summary>
    /// A show value is moved to the end of the list (appended if absent), and then a close value is
    /// removed. For example, from { 0 }: show 57 gives { 0, 57 }, show 30 gives { 0, 57, 30 }, show
    /// 57 again gives { 0, 30, 57 }, close 57 gives { 0, 30 }. A show value of 0 is ignored, as is
    /// a close value of 0 or below.
    /// </summary>
    private void DealDepthFun(int nShowValue, int nCloseValue)
    {
        if (nShowValue != 0)
        {
            if (!FindDepth(nShowValue))
            {
                m_DepthArr.Add(nShowValue);
            }
            else
            {
                m_DepthArr.Remove(nShowValue);
                m_DepthArr.Add(nShowValue);
            }
        }
        if (nCloseValue > 0 && FindDepth(nCloseValue))
        {
            m_DepthArr.Remove(nCloseValue);
        }
    }

    /// <summary>
    /// Linear search over m_DepthArr; returns true on the first equal entry.
    /// </summary>
    private bool FindDepth(int nValue)
    {
        bool bFound = false;
        for (int i = 0; i < m_DepthArr.Count; i++)
        {
            if (nValue == m_DepthArr[i])
            {
                bFound = true;
                break;
            }
        }
        return bFound;
    }

    void Awake()
    {
        // Set before any handler is wired, so GetInst works for any panel that calls back during
        // startup.
        inst = this;

        //Vip按钮
        EventTriggerListener.Get(_vipLevelBg).onClick = delegate (GameObject go)
        {

            // The VIP click is ignored while SelectLogoBtn reports clicks disabled. When allowed,
            // it saves UI state and opens BuyDiamond on its privilege view.
            if (SelectLogoBtn.GetInst().m_bBtnClickState == false)
            {
                return;
            }
            CSUISkipMgr.f_instance.BeginSaveUIState();
            AudioHelper.GetInst().PlayEffect(10);
            BuyDiamond.GetInst().ShowPanel(null);
            BuyDiamond.GetInst().PrivilegeButton(null);
            BuyDiamond.GetInst().isBuyDiamondPanel = true;
        };

        //军团Icon
        EventTriggerListener.Get(m_RoleIconCon).onClick = this.OnRoleInfoClick;

        EventTriggerListener.Get(_YanFaBtn.gameObject).onClick = this.OpenRecruitClick;

        EventTriggerListener.Get(_YanXiBtn.gameObject).onClick = this.OpenYanXiPanel;

        EventTriggerListener.Get(_WarBtn.gameObject).onClick = OpenWorldMapPanel;

        EventTriggerListener.Get(_TaskBtn.gameObject).onClick = this.OnTaskFun;

        m_ChatBtn.onClick.AddListener(this.OnChatFun);

        EventTriggerListener.Get(_ActivityBtn.gameObject).onClick = this.OnActivityFun;
        //充值按钮
        EventTriggerListener.Get(_Recharge).onClick = this.OnRechargeFun;
        // 限时特惠按钮
        EventTriggerListener.Get(_LimtiedBtn.gameObject).onClick = this.OnLimitedFun;

        EventTriggerListener.Get(_TrainBtn.gameObject).onClick = OnTrainFun;

        EventTriggerListener.Get(_HolidayBtn.gameObject).onClick = OnHolidayFun; 

        // The holiday button sprite comes from a different atlas path for any language other than
        // zh_CN.
        if (SCR_GameMain.f_eLanguage != Language.zh_CN)
        {
            _HolidayBtn.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("Atlas_En/holidays");
        }
        else
        {
            _HolidayBtn.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("Holiday/holidays");
        }

        EventTriggerListener.Get(_goShopBtn).onClick = this.OnOpenShop;

        EventTriggerListener.Get(_goMailBtn).onClick = this.OnOpenMail;

        EventTriggerListener.Get(_goCangKuBtn).onClick = this.OnOpenCangku;

        EventTriggerListener.Get(_goHeroFetter).onClick = this.OnOpenHeroFetter;

        EventTriggerListener.Get(_goHeroListBtn).onClick = this.OnOpenHeroList;

        // Null entries are skipped and get no listener. The index stored as the parameter is what
        // OnHeroClick switches on.
        for (int i = 0; i < m_HeroBtns.Length; i++)
        {
            if (m_HeroBtns[i] != null)
            {
                if (i == 2)
                {
                    m_HeroBtns[i].gameObject.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/waijiaoanniu");
                }

                EventTriggerListener _EventTriggerListener = EventTriggerListener.Get(m_HeroBtns[i].gameObject);
                _EventTriggerListener.parameter = i;
                _EventTriggerListener.onClick = this.OnHeroClick;
            }
        }

        // All red points start hidden; GetRedPoint only ever hides them.
        for (int i = 0; i < m_RedPoint.Length; i++)
        {
            m_RedPoint[i].SetActive(false);
        }

        // The chat button's visibility follows ApplicationEntry.bChat, and its highlight follows
        // ChatPanel.m_bNewMsg.
        m_ChatBtn.gameObject.SetActive(ApplicationEntry.bChat);

        m_ChatLightGo.SetActive(ChatPanel.m_bNewMsg);
        SetChatMsg(ChatPanel.m_sNewMsg);

        // Runs the guide check only outside both battle-show states and while lock System37001
        // still reports 0.
        if (!SceneBase.m_bBattleShow && Lock.CheckLockState((int)Lock.Mark.System37001) == 0 && SceneBase.m_bBattleShowEndRun==false )
        {
            ShowGudeiInv();
        }

        _TrainBtn.gameObject.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/xianshixunlian");

        _YanXiBtn.gameObject.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/yanxianniu");
        _YanFaBtn.gameObject.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/yanfaanniu");

        _goHeroListBtn.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/buduianniu");
        _TaskBtn.gameObject.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/jungonganniu");
        _goShopBtn.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/bujianniu");
        _goCangKuBtn.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/cangkuanniu");
        _goMailBtn.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/diantaianniu");
        _goHeroFetter.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/jibang");

        _ActivityBtn.gameObject.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/huodonganniu");
        _Recharge.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/shouchonganniu");
        _LimtiedBtn.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/xianshitehui");

        _WarBtn.gameObject.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/zhanyianniu");

        LevelText.text = ConfigData.GetStaticText("40051");
      
        // The clock starts last, after every label and sprite has been set up.
        StartClocking();
    }

    void Start()
    {
        ShowInfo();
        // Passes the negation of RoleData.CheckState as the red state for the left menu's
        // ACT_CHECK entry.
        SetCheckState(!RoleData.CheckState);
        _vipLevel.gameObject.SetActive(ApplicationEntry.bVip);
        _vipLevelBg.gameObject.SetActive(ApplicationEntry.bVip);
        // The menu toggle is wired here, in Start, not in Awake.
        EventTriggerListener.Get(_goOpenOrCloseBtn).onClick = this.OpenOrCloseFunc;
    }

    /// <summary>
    /// Sets battle type 0 before HeroChoice prepares its data and enters the war.
    /// </summary>
    public void OnWarFun(GameObject obj)
    {
        SceneInit.m_iBattleType = 0;
        HeroChoice.GetInst().DataKeyCtrl();
        HeroChoice.GetInst().EnterWar();
    }
   
    private void OpenRecruitClick(GameObject go)
    {
        // A locked feature shows the lock message from EnterLock_Common row "77" and stops there,
        // so no UI state is saved.
        if (Lock.CheckLockState((int)Lock.Mark.Skill3062) == 0)
        {
            Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "77", "BattleID"), "0");
            return;
        }
        CSUISkipMgr.f_instance.BeginSaveUIState();
        ActiveUILayerB();
        // The quest reminder is hidden and recorded as closed, so CSUISkipMgr can reopen it when
        // the saved state is restored.
        if (QuestRemindPanel.GetInst().gameObject.activeSelf)
        {
            QuestRemindPanel.GetInst().gameObject.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(QuestRemindPanel.GetInst().gameObject);
        }
        SCR_GuideUIEffect.ShowGuide(_YanFaBtn.gameObject);
        // Clicking clears the guide locks attached to this button by CheckGuide ids 3 and 5 and by
        // ShowYanfaEffect.
        Lock.OnClickCheckLock((int)Lock.Mark.Guide_ID_3);
        Lock.OnClickCheckLock((int)Lock.Mark.Guide_ID_39);
        Lock.OnClickCheckLock((int)Lock.Mark.Skill3062);             //刷新引导锁

        // 关闭主界面 线索页签并且显示研发页签

        gameObject.SetActive(false);
        // This panel is hidden and recorded as closed before RecruitPanel opens, so returning from
        // recruitment restores it through CSUISkipMgr.
        CSUISkipMgr.f_instance.RecordClosedUI(gameObject);
        RecruitPanel.GetInst().ShowInfo(1, 1000, false);
        AudioHelper.GetInst().PlayEffect(4);

    }

    public void OpenYanXiPanel(GameObject go)
    {
        // Gated by lock System50004, the same lock CheckLock uses to show this button.
        if (Lock.CheckLockState((int)Lock.Mark.System50004) == 0)
        {
            Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "51", "BattleID"), "0");
            return;
        }
        CSUISkipMgr.f_instance.BeginSaveUIState();
        SCR_ChapterPanel.GetInst().ShowInfo(0, false);
        SCR_GuideUIEffect.ShowGuide(_YanXiBtn.gameObject);        

        // Clears the three guide locks that ShowYanXiEfect and CheckGuide ids 15 and 18 attach to
        // this button.
        Lock.OnClickCheckLock((int)Lock.Mark.Skill3080);
        Lock.OnClickCheckLock((int)Lock.Mark.Skill3110);
        Lock.OnClickCheckLock((int)Lock.Mark.Skill3111);
    }

    public void OpenWorldMapPanel(GameObject go)
    {
        // A null go means the call came from code, not a click: UI state is not saved and no sound
        // plays.
        if (go != null)
        {
            CSUISkipMgr.f_instance.BeginSaveUIState();
            AudioHelper.GetInst().PlayEffect(98, 1f);
        }

        ActiveUILayerB();
        SCR_GuideUIEffect.ShowGuide(_WarBtn.gameObject);

        // The guide locks are cleared before the click-state check, so they are cleared even when
        // the click is then ignored.
        Lock.OnClickCheckLock((int)Lock.Mark.Guide_ID_1);
        Lock.OnClickCheckLock((int)Lock.Mark.Skill3051);             //刷新引导锁
        Lock.OnClickCheckLock((int)Lock.Mark.Skill3059);             //刷新引导锁

        // Returns while clicks are disabled or the chapter panel is already open, which keeps a
        // second click from reopening it.
        if (SelectLogoBtn.GetInst().m_bBtnClickState == false || SCR_ChapterPanel.GetInst().gameObject.activeSelf)
        {
            return;
        }
        // Blocks SelectLogoBtn clicks for two seconds before the chapter panel opens.
        SetClickState();
        SceneInit.m_iBattleType = 0;
                
        SCR_ChapterPanel.GetInst().ShowInfo(1, true);

    }
    public void ShowGudeiInv()
    {
        Guide.GetInst().CheckGuide();
    }

    /// <summary>
    /// SelectLogoBtn.m_bClickState stays false until ChangeState runs two seconds later.
    /// </summary>
    private void SetClickState()
    {
        SelectLogoBtn.GetInst().m_bClickState = false;
        Invoke("ChangeState", 2);
    }

    private void ChangeState()
    {
        SelectLogoBtn.GetInst().m_bClickState = true;
        // If SetClickState ran twice within two seconds, the first ChangeState restores the flag
        // and cancels the second pending call.
        CancelInvoke("ChangeState");
    }

    private void OnTaskFun(GameObject obj)
    {
        // Gated by lock ID_5, the lock CheckLock uses to hide this button.
        if (Lock.CheckLockState((int)Lock.Mark.ID_5) == 0)
        {
            Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "5", "BattleID"), "0");
            return;
        }
        // UI state is saved and UILayerB activated before the click-state check, so both happen
        // even when the click is then ignored.
        CSUISkipMgr.f_instance.BeginSaveUIState();
        ActiveUILayerB();
        if (SelectLogoBtn.GetInst().m_bBtnClickState == false)
        {
            return;
        }
        AudioHelper.GetInst().PlayEffect(4);
        Lock.OnClickCheckLock((int)Lock.Mark.ID_5);
        Lock.OnClickCheckLock((int)Lock.Mark.Skill3063);             //刷新引导锁

        QuestPanel.GetInst().ShowPanel(1, true);
        SCR_GuideUIEffect.ShowGuide(_TaskBtn.gameObject);
    }
    /// <summary>
    /// Clears UILayerB's content through ShowSameLayerUI before the click-state check.
    /// </summary>
    private void OnActivityFun(GameObject obj)
    {
        // 关闭UILayerB
        SCR_UILayerMgr.ms_instance.ShowSameLayerUI(null, MainSceneLoader.f_instance._uiLayerB.gameObject);
        if (SelectLogoBtn.GetInst().m_bBtnClickState == false)
        {
            return;
        }
        AudioHelper.GetInst().PlayEffect(18);
        ArrayList list = new ArrayList { RoleData.m_iRoleId };
        // Sends C2S_ACTIVITY_INIT with the role id as its only argument, then opens ActivityPanel
        // with its m_TypeWList hidden.
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_ACTIVITY_INIT, list);
        CSUISkipMgr.f_instance.BeginSaveUIState();
        ActivityPanel.GetInst().ShowPanel();
        ActivityPanel.GetInst().m_TypeWList.gameObject.SetActive(false);
    }
    private void OnRechargeFun(GameObject go)
    {
        // Switches to UILayerB and hides the money bar before BuyDiamond shows its first-recharge
        // view. OnLimitedFun follows the same steps for the limited-gift view.
        AudioHelper.GetInst().PlayEffect(19);
        CSUISkipMgr.f_instance.BeginSaveUIState();
        SCR_UILayerMgr.ms_instance.SetUILayer("UILayerB");
        PlayerMoneyInfo.f_instance.IsShow(false);
        BuyDiamond.GetInst().ShowFirstRechargeInfo();
    }
    public void OnLimitedFun(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        CSUISkipMgr.f_instance.BeginSaveUIState();
        SCR_UILayerMgr.ms_instance.SetUILayer("UILayerB");
        PlayerMoneyInfo.f_instance.IsShow(false);
        BuyDiamond.GetInst().ShowLimitedGiftInfo();
    }

    /// <summary>
    /// Only sends C2S_TIME_HERO_INIT with the role id; no panel is opened here.
    /// </summary>
    private void OnTrainFun(GameObject go)
    {
        if (SelectLogoBtn.GetInst().m_bBtnClickState == false)
        {
            return;
        }
        AudioHelper.GetInst().PlayEffect(18);
        ArrayList list = new ArrayList { RoleData.m_iRoleId };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_TIME_HERO_INIT, list);
    }

    private void OnHolidayFun(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(18);
        // Sends the role id together with the activity id reported by HolidayActivityPanel.
        ArrayList list = new ArrayList { RoleData.m_iRoleId, HolidayActivityPanel.f_instance.GetCurActivityId() };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HOLIDAY_INIT, list);
    }

    /// <summary>
    /// Opens chat with no lock or click-state check, making sure UILayerB is active and the money
    /// bar hidden first.
    /// </summary>
    private void OnChatFun()
    {
        CSUISkipMgr.f_instance.BeginSaveUIState();

        if (MainSceneLoader.f_instance._uiLayerB.gameObject.activeSelf == false)
        {
            MainSceneLoader.f_instance._uiLayerB.gameObject.SetActive(true);
        }
        PlayerMoneyInfo.f_instance.IsShow(false);
        ChatPanel.GetInst().ShowInfo();
        AudioHelper.GetInst().PlayEffect(18);
    }
    private void OnRoleInfoClick(GameObject obj)
    {
        // UILayerB is activated and the money bar hidden before the click-state check, so both
        // happen even when the click is ignored.
        if (MainSceneLoader.f_instance._uiLayerB.gameObject.activeSelf == false)
        {
            MainSceneLoader.f_instance._uiLayerB.gameObject.SetActive(true);
        }
        PlayerMoneyInfo.f_instance.IsShow(false);
        if (SelectLogoBtn.GetInst().m_bBtnClickState == false)
        {
            return;
        }
        AudioHelper.GetInst().PlayEffect(11);
        // Both flags are set before the C2S_LEGION_GETLEIONBYPLAYERID request goes out, and then
        // RoleInfoPanel opens.
        LegionPanel.f_instance.IsInitLegionInfo = true;
        LegionData.m_bByPlayerIdResult = true;
        ArrayList list = new ArrayList { RoleData.m_iRoleId };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_GETLEIONBYPLAYERID, list);
        RoleInfoPanel.GetInst().ShowInfo();
    }
    private void OnHeroClick(GameObject obj)
    {
        // Reads back the button index that Awake stored as the listener parameter.
        int nValue = (int)EventTriggerListener.Get(obj).parameter;
        // Only button 2 carries a guide step: it shows the guide effect and checks lock Skill3064
        // against SelectLogoBtn.BtnCons[2].
        if (nValue == 2)
        {
            SCR_GuideUIEffect.ShowGuide(m_HeroBtns[2].gameObject);
            Lock.CheckLock((int)Lock.Mark.Skill3064, SelectLogoBtn.GetInst().BtnCons[2].gameObject);
        }
        SceneHeroSelect.GetInst().OnSelectFun(nValue);
    }
    public void SetCheckState(bool bState = true)
    {
        BaseData.ChangeRedState((int)BaseData.RedType.LEFT_MENU, (int)BaseData.LeftMenuState.ACT_CHECK, bState);
    }

    /// <summary>
    /// SetRoleName runs after the direct assignment, so the name finally shown is
    /// RoleData.RoleName, not m_sRoleName. SetRoleIcon and SetRoleTitle set the same sprite.
    /// CheckLock runs last and decides which buttons are visible.
    /// </summary>
    private void ShowInfo()
    {
        _playerName.text = RoleData.m_sRoleName;
        SetRoleLv();
        SetVipLv();
        SetStrength();
        SetCoin();
        SetGold();
        SetFood();
        SetRoleName();
        SetRoleIcon();
        SetRoleTitle();
        ShowActivity();
        ShowTimeHero();
        CheckLock(true);
    }

    /// <summary>
    /// When lock ID_24 reports 0, a lock message with both arguments "0" is shown and nothing
    /// opens.
    /// </summary>
    public void OnSignClick()
    {
        if (Lock.CheckLockState((int)Lock.Mark.ID_24) == 0)
        {
            Lock.LockRemindMsg("0", "0");
            return;
        }
        // The panel opens in the caller's saved UI state; the reply shows its sign-in view.
        ActivityPanel.GetInst().ShowPanel();
        ArrayList list = new ArrayList { RoleData.m_iRoleId };
        // Sends C2S_PLAYER_DAILY_CHECK_TIME with the role id and false as the third argument.
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_DAILY_CHECK_TIME, list, false);
    }
    /// <summary>
    /// Shows the sign panel with the given time string and animation flag, then refreshes the
    /// ACT_CHECK red state from RoleData.CheckState.
    /// </summary>
    public void ReCheckFun(string sTimeStr, bool ShowSignAni = false)
    {
        DailySignPanel.GetInst().ShowInfo(sTimeStr, ShowSignAni);
        SetCheckState(!RoleData.CheckState);
    }
    //引导的分级锁定
    public void CheckLock(bool isSetState)
    {
        int[] nArray = new int[] { -70, 70, 60, -60, -50, 50 };
        // With ID_5 open, the quest reminder is hidden while MainBattleNewPanel is active, and
        // otherwise shown only when QuestPanel.m_RemindQuestId is above 0. With ID_5 at 0, it is
        // simply hidden.
        if (Lock.CheckLockState((int)Lock.Mark.ID_5) > 0 && QuestRemindPanel.GetInst() != null)
        {
            if (MainBattleNewPanel.GetInst().gameObject.activeSelf)
            {
                if (QuestRemindPanel.GetInst().gameObject.activeSelf)
                {
                    QuestRemindPanel.GetInst().gameObject.SetActive(false);
                    CSUISkipMgr.f_instance.RecordClosedUI(QuestRemindPanel.GetInst().gameObject);
                }
            }
            else
            {
                if (!QuestRemindPanel.GetInst().gameObject.activeSelf && QuestPanel.m_RemindQuestId > 0)
                {
                    QuestRemindPanel.GetInst().gameObject.SetActive(true); 
                    CSUISkipMgr.f_instance.RecordOpenedUI(QuestRemindPanel.GetInst().gameObject);
                }
            }
        }
        else if (Lock.CheckLockState((int)Lock.Mark.ID_5) == 0 && QuestRemindPanel.GetInst() != null)
        {
            QuestRemindPanel.GetInst().gameObject.SetActive(false);
        }

        // Recharge and limited buttons need both lock System50005 open and ApplicationEntry.bPay.
        // When both hold, ShowRechargeOrNot decides the recharge button by first-recharge status.
        if (Lock.CheckLockState((int)Lock.Mark.System50005) > 0 && ApplicationEntry.bPay)
        {
            ShowRechargeOrNot();
            _LimtiedBtn.gameObject.SetActive(true);
        }
        else
        {
            _Recharge.SetActive(false);
            _LimtiedBtn.gameObject.SetActive(false);
        }

        if (Lock.CheckLockState((int)Lock.Mark.System37001) > 0)
        {
            _ActivityBtn.gameObject.SetActive(true);
        }
        else
        {
            _ActivityBtn.gameObject.SetActive(false);
        }

        if (Lock.CheckLockState((int)Lock.Mark.System50004) > 0)
        {
            _YanXiBtn.gameObject.SetActive(true);
        }
        else
        {
            _YanXiBtn.gameObject.SetActive(false);
        }

        if (Lock.CheckLockState((int)Lock.Mark.ID_6) > 0)
        {
            _goCangKuBtn.gameObject.SetActive(true);
        }
        else
        {
            _goCangKuBtn.gameObject.SetActive(false);
        }

        if (Lock.CheckLockState((int)Lock.Mark.ID_7) > 0)
        {
            _goShopBtn.gameObject.SetActive(true);
        }
        else
        {
            _goShopBtn.gameObject.SetActive(false);
        }

        if (Lock.CheckLockState((int)Lock.Mark.ID_8) > 0)
        {
            _goMailBtn.gameObject.SetActive(true);
        }
        else
        {
            _goMailBtn.gameObject.SetActive(false);
        }

        // From here down, the fetter, task, research, war, hero-list and hero-2 buttons are only
        // hidden when locked and never shown by this method. CheckGuide shows them when their
        // guide runs.
        if (Lock.CheckLockState((int)Lock.Mark.System50008) == 0)
        {
            _goHeroFetter.gameObject.SetActive(false);
        }

        if (Lock.CheckLockState((int)Lock.Mark.ID_5) == 0)
        {
            _TaskBtn.gameObject.SetActive(false);
        }

        // The menu toggle is hidden only when all five locks (ID_5, ID_59, ID_8, ID_7, ID_6)
        // report 0. If any one is open, it shows.
        if (Lock.CheckLockState((int)Lock.Mark.ID_5) == 0 && Lock.CheckLockState((int)Lock.Mark.ID_59) == 0 && Lock.CheckLockState((int)Lock.Mark.ID_8) == 0 && Lock.CheckLockState((int)Lock.Mark.ID_7) == 0 && Lock.CheckLockState((int)Lock.Mark.ID_6) == 0)
        {
            _goOpenOrCloseBtn.SetActive(false);
        }
        else
        {
            _goOpenOrCloseBtn.SetActive(true);
        }

        if (Lock.CheckLockState((int)Lock.Mark.Skill3062) == 0)
        {
            _YanFaBtn.gameObject.SetActive(false);
        }

        // Unlike the other checks, the war button stays visible only when ID_79 is exactly 1. A
        // value of 2, for example, hides it.
        if (Lock.CheckLockState((int)Lock.Mark.ID_79) != 1)
        {
            _WarBtn.gameObject.SetActive(false);
        }

        if (Lock.CheckLockState((int)Lock.Mark.System50001) == 0)
        {
            _goHeroListBtn.gameObject.SetActive(false);
        }

        if (Lock.CheckLockState((int)Lock.Mark.ID_60) == 0)
        {
            m_HeroBtns[2].gameObject.SetActive(false);
        }
        if (HolidayActivityPanel.f_instance != null)
            HolidayActivityPanel.f_instance.ReClockingAnChangeHolidayState();
        // The holiday button shows only while some row of the holiday table covers the current
        // server time.
        _HolidayBtn.gameObject.SetActive(GetCurActivityId() != -1);
    }

    /// <summary>
    /// Returns the key of the first HolidayInfo_Common row, in m_Data enumeration order, whose
    /// StartTime and EndTime strictly enclose ServerNowTime. Both are parsed with
    /// ActivityData.TIME_FORMAT. A time exactly equal to either bound does not match, and -1 means
    /// no row matched. DateTime.ParseExact throws FormatException for a string that does not fit
    /// the format, and int.Parse does the same for a non-numeric key.
    /// </summary>
    private int GetCurActivityId()
    {
        ConfigTable tb = ConfigData.GetValue("HolidayInfo_Common");
        foreach (var item in tb.m_Data)
        {
            DateTime startime = DateTime.ParseExact(tb.GetValue(item.Key, "StartTime"), ActivityData.TIME_FORMAT, null);
            DateTime endtime = DateTime.ParseExact(tb.GetValue(item.Key, "EndTime"), ActivityData.TIME_FORMAT, null);
            if (TimeManager.GetInst().ServerNowTime > startime && TimeManager.GetInst().ServerNowTime < endtime)
            {
                return int.Parse(item.Key);
            }
        }
        return -1;
    }

    void OnEnable()
    {
        
    }

    //首充按钮
    public void ShowRechargeOrNot()
    {
        if (BuyDiamond.IsFirstRecharge())
        {
            _Recharge.SetActive(true);
        }
        else
        {
            _Recharge.SetActive(false);
        }
    }
    //活动按钮刷新状态
    public void CheckActivityBtnLock()
    {
        if (Lock.CheckLockState((int)Lock.Mark.System50005) > 0)
        {
            if (!_Recharge.activeSelf)
            {
                _Recharge.SetActive(true);
                StartCoroutine(ShowButtonAni(_Recharge.gameObject));
            }
        }
        else
        {
            _Recharge.SetActive(false);
        }

        if (Lock.CheckLockState((int)Lock.Mark.System37001) > 0)
        {
            if (!_ActivityBtn.gameObject.activeSelf)
            {
                _ActivityBtn.gameObject.SetActive(true);
                StartCoroutine(ShowButtonAni(_ActivityBtn.gameObject));
            }

        }
        else
        {
            _ActivityBtn.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Handles one guide step by id. Ids 1, 2, 7, 12, 14 and 21 make a button visible, play its
    /// birth animation, and attach the marker 0.3 seconds later through a method invoked by name.
    /// The other ids attach the marker at once. The war and study buttons use offset (-20, 60) and
    /// the rest (20, 60). Ids not listed here do nothing.
    /// </summary>
    public void CheckGuide(int id)
    {
        if (id == 1)
        {
            if (_WarBtn != null)
            {

                // A war button that is already visible gets its marker at once, without the
                // animation or the delay.
                if (!_WarBtn.gameObject.activeSelf)
                {
                    _WarBtn.gameObject.SetActive(true);
                    StartCoroutine(ShowButtonAni(_WarBtn.gameObject));
                    Invoke("ShowWarEffect", 0.3f);
                }
                else
                {
                    ShowWarEffect();
                }
            }
        }
        else if (id == 2)
        {
            if (_goHeroListBtn != null)
            {
                _goHeroListBtn.gameObject.SetActive(true);
                StartCoroutine(ShowButtonAni(_goHeroListBtn.gameObject));
                Invoke("ShowBuDuiEffect", 0.3f);
            }
        }
        else if (id == 3)
        {
            if (_YanFaBtn != null)
            {
                Lock.CheckLock((int)Lock.Mark.Guide_ID_3, _YanFaBtn.gameObject, new Vector3(20, 60, 0));
            }
        }
        // 军工引导
        else if (id == 5)
        {
            if (_YanFaBtn != null)
            {
                Lock.CheckLock((int)Lock.Mark.Guide_ID_39, _YanFaBtn.gameObject, new Vector3(20, 60, 0));
            }
        }
        else if (id == 12)
        {
            if (m_HeroBtns[2] != null)
            {
                m_HeroBtns[2].gameObject.SetActive(true);
                StartCoroutine(ShowButtonAni(m_HeroBtns[2].gameObject));
                Invoke("ShowWaiJiaoEffect", 0.3f);
            }
        }
        else if (id == 7)
        {
            if (_TaskBtn != null)
            {
                _TaskBtn.gameObject.SetActive(true);
                StartCoroutine(ShowButtonAni(_TaskBtn.gameObject));
                Invoke("ShowJunGongEffect", 0.3f);
            }
        }
        else if (id == 8)
        {
            if (_goHeroListBtn != null)
            {
                Lock.CheckLock((int)Lock.Mark.Skill3016, _goHeroListBtn, new Vector3(20, 60, 0));
            }
        }
        else if (id == 10)
        {
            if (_goHeroListBtn != null)
            {
                Lock.CheckLock((int)Lock.Mark.Skill3066, _goHeroListBtn, new Vector3(20, 60, 0));
            }
        }
        else if (id == 13)
        {
            if (_goHeroListBtn != null)
            {
                Lock.CheckLock((int)Lock.Mark.Skill3021, _goHeroListBtn, new Vector3(20, 60, 0));
            }
        }
        else if (id == 14)
        {
            if (_YanXiBtn != null)
            {
                _YanXiBtn.gameObject.SetActive(true);
                StartCoroutine(ShowButtonAni(_YanXiBtn.gameObject));
                Invoke("ShowYanXiEfect", 0.3f);
            }
        }
        // 研习 
        else if (id == 15)
        {
            if (_YanXiBtn != null)
            {
                Lock.CheckLock((int)Lock.Mark.Skill3110, _YanXiBtn.gameObject, new Vector3(-20, 60, 0));
            }
        }
        // 培养
        else if (id == 16)
        {
            if (_goHeroListBtn != null)
            {
                Lock.CheckLock((int)Lock.Mark.Skill3105, _goHeroListBtn, new Vector3(20, 60, 0));
            }
        }
        // Equip 
        else if (id == 17)
        {
            if (_goHeroListBtn != null)
            {
                Lock.CheckLock((int)Lock.Mark.Skill3108, _goHeroListBtn, new Vector3(20, 60, 0));
            }
        }
        // CSKill
        else if (id == 18)
        {
            if (_YanXiBtn != null)
            {
                Lock.CheckLock((int)Lock.Mark.Skill3111, _YanXiBtn.gameObject, new Vector3(-20, 60, 0));
            }
        }
        // Remodel
        else if (id == 19)
        {
            if (_goHeroListBtn != null)
            {
                Lock.CheckLock((int)Lock.Mark.Skill3102, _goHeroListBtn, new Vector3(20, 60, 0));
            }
        }
        else if (id == 21)
        {
            if (_YanFaBtn != null)
            {
                _YanFaBtn.gameObject.SetActive(true);
                StartCoroutine(ShowButtonAni(_YanFaBtn.gameObject));
                Invoke("ShowYanfaEffect", 0.3f);
            }
        }
        //战役点行动力
        else if (id == 22)
        {
            if (_WarBtn != null)
            {
                Lock.CheckLock((int)Lock.Mark.Skill3051, _WarBtn.gameObject, new Vector3(-20, 60, 0));
            }
        }
        //战役点发奖
        else if (id == 23)
        {
            if (_WarBtn != null)
            {
                Lock.CheckLock((int)Lock.Mark.Skill3059, _WarBtn.gameObject, new Vector3(-20, 60, 0));
            }
        }
        else if (id == 25)
        {
            if (_TaskBtn != null)
            {
                Lock.CheckLock((int)Lock.Mark.Skill3063, _TaskBtn.gameObject, new Vector3(20, 60, 0), 0, _goRight);
                // The marker is created under _goRight and renamed, so a later Find for the
                // default name under _goRight does not return this one. Transform.Find returns
                // null when nothing matches, so reading gameObject at once would throw before the
                // null check.
                var go = _goRight.transform.Find("PRE_zhiyin(Clone)").gameObject;
                if (go != null)
                {
                    go.name = "PRE_zhiyin(Clone)Task";
                }
            }
        }
        else if (id == 26)
        {
            if (_goHeroFetter != null)
            {
                _goHeroFetter.SetActive(true);
                Lock.CheckLock((int)Lock.Mark.ID_101, _goHeroFetter.gameObject, new Vector3(20, 60, 0), 0, _goRight);
                var go = _goRight.transform.Find("PRE_zhiyin(Clone)").gameObject;
                if (go != null)
                {
                    // The fetter marker is also shifted by (50, -42.5) from where Lock.CheckLock
                    // placed it.
                    go.transform.GetComponent<RectTransform>().anchoredPosition += new Vector2(50, -42.5f);
                    go.name = "PRE_zhiyin(Clone)Fatter";
                }
            }
        }
        else if (id == 27)
        {
            if (m_HeroBtns[2].gameObject != null)
            {
                Lock.CheckLock((int)Lock.Mark.Skill3064, m_HeroBtns[2].gameObject, new Vector3(20, 60, 0));
            }
        }
    }
    /// <summary>
    /// Waits one frame after the caller activates the object, then plays the "Born" state on layer
    /// 0 from its start.
    /// </summary>
    private IEnumerator ShowButtonAni(GameObject go)
    {
        yield return 0;
        go.GetComponent<Animator>().Play("Born",0,0);
    }
    /// <summary>
    /// ShowYanfaEffect, ShowWarEffect, ShowBuDuiEffect, ShowWaiJiaoEffect, ShowJunGongEffect and
    /// ShowYanXiEfect run through Invoke by name from CheckGuide, so renaming any of them breaks
    /// its delayed marker without a compile error.
    /// </summary>
    private void ShowYanfaEffect()
    {
        Lock.CheckLock((int)Lock.Mark.Skill3062, _YanFaBtn.gameObject, new Vector3(20, 60, 0));
    }
    private void ShowWarEffect()
    {
        Lock.CheckLock((int)Lock.Mark.Guide_ID_1, _WarBtn.gameObject, new Vector3(-20, 60, 0));
    }
    private void ShowBuDuiEffect()
    {
        Lock.CheckLock((int)Lock.Mark.System50001, _goHeroListBtn, new Vector3(20, 60, 0));
    }
    private void ShowWaiJiaoEffect()
    {
        Lock.CheckLock((int)Lock.Mark.ID_60, m_HeroBtns[2].gameObject, new Vector3(20, 60, 0));
    }
    private void ShowJunGongEffect()
    {
        Lock.CheckLock((int)Lock.Mark.ID_5, _TaskBtn.gameObject, new Vector3(20, 60, 0), 0, _goRight);
        var go = _goRight.transform.Find("PRE_zhiyin(Clone)").gameObject;
        if (go != null)
        {
            go.name = "PRE_zhiyin(Clone)Task";
        }
    }
    private void ShowFetterEffect()
    {
        Lock.CheckLock((int)Lock.Mark.System50008, _goHeroFetter.gameObject, new Vector3(20, 60, 0), 0, null, gameObject);
    }
    private void ShowYanXiEfect()
    {
        Lock.CheckLock((int)Lock.Mark.Skill3080, _YanXiBtn.gameObject, new Vector3(-20, 60, 0));
    }

    public void ChatLight(bool bShow)
    {
        m_ChatLightGo.SetActive(bShow);
    }
    public void ShowActivity() { }
    /// <summary>
    /// The train button is always hidden here.
    /// </summary>
    public void ShowTimeHero()
    {
        _TrainBtn.gameObject.SetActive(false);
    }
    private void OnOpenShop(GameObject go)
    {

        // Gated by lock ID_7, which CheckLock also uses for this button's visibility. The mail and
        // warehouse handlers below follow the same pattern with ID_8 and ID_6.
        if (Lock.CheckLockState((int)Lock.Mark.ID_7) == 0)
        {
            Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "7", "BattleID"), "0");
            return;
        }
        CSUISkipMgr.f_instance.BeginSaveUIState();

        SCR_GuideUIEffect.ShowGuide(_goShopBtn.gameObject);
        ShopPanel.GetInst().ShowPanel(1);
        AudioHelper.GetInst().PlayEffect(4);
    }
    private void OnOpenMail(GameObject go)
    {

        if (Lock.CheckLockState((int)Lock.Mark.ID_8) == 0)
        {
            Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "8", "BattleID"), "0");
            return;
        }
        SCR_GuideUIEffect.ShowGuide(_goMailBtn.gameObject);
        UMailPanel.GetInst().ShowPanel();
        AudioHelper.GetInst().PlayEffect(4);
    }
    private void OnOpenCangku(GameObject go)
    {
        if (Lock.CheckLockState((int)Lock.Mark.ID_6) == 0)
        {
            Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "6", "BattleID"), "0");
            return;
        }
        CSUISkipMgr.f_instance.BeginSaveUIState();
        ActiveUILayerB();
        SCR_GuideUIEffect.ShowGuide(_goCangKuBtn.gameObject);
        BagPanel.GetInst().bagRect.Open();
        AudioHelper.GetInst().PlayEffect(4);
    }

    private void OnOpenHeroFetter(GameObject go)
    {
        // Uses lock System50008 with lock message row "100"; once opened, it clears that lock's
        // guide marker.
        if (Lock.CheckLockState((int)Lock.Mark.System50008) == 0)
        {
            Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "100", "BattleID"), "0");
            return;
        }
        AudioHelper.GetInst().PlayEffect(4);
        CSUISkipMgr.f_instance.BeginSaveUIState();
        ActiveUILayerB();
        HeroFetterPanel.GetInst().Open();
        SCR_GuideUIEffect.ShowGuide(_goHeroFetter);
        Lock.OnClickCheckLock((int)Lock.Mark.System50008);
    }
    public void OnOpenHeroList(GameObject go)
    {
        SCR_GuideUIEffect.ShowGuide(go);
        // Clicking clears every guide lock attached to the hero-list button. The checks on
        // Guide.m_LastID then clear the matching lock a second time.
        Lock.OnClickCheckLock((int)Lock.Mark.System50001);
        Lock.OnClickCheckLock((int)Lock.Mark.Skill3016);
        Lock.OnClickCheckLock((int)Lock.Mark.Skill3066);
        Lock.OnClickCheckLock((int)Lock.Mark.Skill3021);
        if (Guide.m_LastID == 13)
        {
            Lock.OnClickCheckLock((int)Lock.Mark.Skill3021);
        }
        // Train
        if (Guide.m_LastID == 16)
        {
            Lock.OnClickCheckLock((int)Lock.Mark.Skill3105);
        }
        // Equip
        if (Guide.m_LastID == 17)
        {
            Lock.OnClickCheckLock((int)Lock.Mark.Skill3108);
        }
        // Remodel
        if (Guide.m_LastID == 19)
        {
            Lock.OnClickCheckLock((int)Lock.Mark.Skill3102);
        }
        // A null go means the call came from code: UI state is not saved, no sound plays, and
        // MainHeroListScene opens with mode 2 instead of 1.
        if (go != null)
        {
            CSUISkipMgr.f_instance.BeginSaveUIState();
            AudioHelper.GetInst().PlayEffect(4);
        }
        QuestRemindPanel.GetInst().ShowPanel(false);
        ClickHeroListAni();
        // Back navigation is blocked here. ClickHeroListAni runs ActiveUILayerB after 0.2 seconds,
        // which allows it again.
        HeroListPanel.GetInst().basicPanel.m_CanClickBack = false;
        if (MainSceneLoader.f_instance._uiLayerB.gameObject.activeSelf == false)
        {
            MainSceneLoader.f_instance._uiLayerB.gameObject.SetActive(true);
        }
        HeroBasicPanel.f_instance.UpdateHeroList(HeroBasicPanel.ms_bIsGetNewHero);
        if (go == null)
        {
            MainHeroListScene.f_instance.Open(2);
        }
        else
        {
            MainHeroListScene.f_instance.Open(1);
        }
        // Resets the hero list through SCR_HeroList.ReSetValue(0.0f) after the scene opens.
        SCR_HeroList.GetInst().ReSetValue(0.0f);
    }
    public void OpenOrCloseFunc(GameObject go)
    {
        if (m_bIsPlay)
        {
            return;
        }
        // Collapsing clears UILayerB's content and the red-point materials, then slides the bottom
        // content to local y 480 over 0.4 seconds. Expanding makes sure UILayerA is active, slides
        // the content back to y 0, and restores the materials once the 0.4-second slide ends.
        if (m_bIsOpen)
        {
            AudioHelper.GetInst().PlayEffect(104);
            SCR_UILayerMgr.ms_instance.ShowSameLayerUI(null, MainSceneLoader.f_instance._uiLayerB.gameObject);
            m_bIsPlay = true;
            for (int i = 0; i < RedPoints.Count; i++)
            {
                RedPoints[i].material = null;

            }
            _goBotttomContent.transform.DOLocalMove(new Vector3(0, 480, 0), 0.4f);
            // MoveEnd runs right after the tween starts, not when it finishes, so m_bIsOpen and
            // the arrow change at the start of the 0.4-second slide.
            MoveEnd();
        }
        else
        {
            AudioHelper.GetInst().PlayEffect(105);
            if (!MainSceneLoader.f_instance._uiLayerA.gameObject.activeSelf)
            {
                MainSceneLoader.f_instance._uiLayerA.gameObject.SetActive(true);
            }
            m_bIsPlay = true;           
            _goBotttomContent.transform.DOLocalMove(new Vector3(0, 0, 0), 0.4f);
            Invoke("ShowMaterial",0.4f);
            MoveEnd();
        }
        if(m_goShouzhi != null)
        m_goShouzhi.SetActive(m_bIsOpen);
    }
    /// <summary>
    /// Creates the material through CSPrefabMgr for each red point on every expand. It is invoked
    /// by name from OpenOrCloseFunc.
    /// </summary>
    private void ShowMaterial()
    {
        for (int i = 0; i < RedPoints.Count; i++)
        {
            RedPoints[i].material = CSPrefabMgr.f_instance.CreateAsset<Material>("MAT_hongdian");

        }
    }
    /// <summary>
    /// Flips the open state and sets the arrow: 0 degrees on z when expanded, 180 when collapsed.
    /// </summary>
    private void MoveEnd()
    {
        m_bIsOpen = !m_bIsOpen;
        m_bIsPlay = false;
        if (m_bIsOpen)
        {
            _goCloseState.transform.eulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            _goCloseState.transform.eulerAngles = new Vector3(0, 0, 180);
        }
    }
    /// <summary>
    /// Allows back navigation on the hero list and makes sure UILayerB is active. ClickHeroListAni
    /// also invokes this by name, so the method name must stay.
    /// </summary>
    public void ActiveUILayerB()
    {
        HeroListPanel.GetInst().basicPanel.m_CanClickBack = true;
        if (MainSceneLoader.f_instance._uiLayerB.gameObject.activeSelf == false)
        {
            MainSceneLoader.f_instance._uiLayerB.gameObject.SetActive(true);
        }
    }

    //英雄动画表现
    private void ClickHeroListAni()
    {
        m_heroPanelState = true;
        Invoke("ActiveUILayerB", 0.2f);
    }

    public void ResetMainScenePanelPos()
    {
    }

    public void BackFromHero()
    {
        m_heroPanelState = false;
    }

    //英雄按钮动画
    private void HeroListAni()
    {
        MainHeroListScene.f_instance.heroScrollList.transform.DOLocalMove(new Vector3(0, -281, 0), 0.4f);
    }

    /// <summary>
    /// Each red point is hidden when OnClickCheckLock returns a value above 0 for its mapped lock.
    /// Indexes with no mapping pass lock id 0.
    /// </summary>
    public void GetRedPoint()
    {
        for (int i = 0; i < m_RedPoint.Length; i++)
        {
            if (Lock.OnClickCheckLock(GetLockID(i)) > 0)
            {
                m_RedPoint[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Maps red point indexes to locks: 0 to System50001, 1 to ID_60, 3 to ID_5, 5 to Guide_ID_3.
    /// Any other index gives 0.
    /// </summary>
    public int GetLockID(int num)
    {
        if (num == 0)
        {
            return (int)Lock.Mark.System50001;
        }
        else if (num == 1)
        {
            return (int)Lock.Mark.ID_60;
        }
        else if (num == 3)
        {
            return (int)Lock.Mark.ID_5;
        }
        else if (num == 5)
        {
            return (int)Lock.Mark.Guide_ID_3;
        }
        return 0;
    }
    /// <summary>
    /// Attaches every guide marker the buttons can carry, in a fixed order: war, hero list,
    /// research, button 2, then task. Only the task markers go under _goRight and are renamed. The
    /// Find result is checked before gameObject is read.
    /// </summary>
    public void ShowFirstGuide()
    {
        // 显示战役
        if (_WarBtn != null)
        {
            Lock.CheckLock((int)Lock.Mark.Guide_ID_1, _WarBtn.gameObject, new Vector3(-20, 60, 0));
            Lock.CheckLock((int)Lock.Mark.Skill3051, _WarBtn.gameObject, new Vector3(-20, 60, 0));
            Lock.CheckLock((int)Lock.Mark.Skill3059, _WarBtn.gameObject, new Vector3(-20, 60, 0));
        }
        //显示部队
        if (_goHeroListBtn != null)
        {
            Lock.CheckLock((int)Lock.Mark.System50001, _goHeroListBtn, new Vector3(20, 60, 0));
            Lock.CheckLock((int)Lock.Mark.Skill3016, _goHeroListBtn, new Vector3(20, 60, 0));
            Lock.CheckLock((int)Lock.Mark.Skill3066, _goHeroListBtn, new Vector3(20, 60, 0));
            Lock.CheckLock((int)Lock.Mark.Skill3021, _goHeroListBtn, new Vector3(20, 60, 0));
            Lock.CheckLock((int)Lock.Mark.Skill3105, _goHeroListBtn, new Vector3(20, 60, 0));
            Lock.CheckLock((int)Lock.Mark.Skill3108, _goHeroListBtn, new Vector3(20, 60, 0));
            Lock.CheckLock((int)Lock.Mark.Skill3102, _goHeroListBtn, new Vector3(20, 60, 0));
        }
        //显示研发
        if (_YanFaBtn != null)
        {
            Lock.CheckLock((int)Lock.Mark.Guide_ID_3, _YanFaBtn.gameObject, new Vector3(20, 60, 0));
            Lock.CheckLock((int)Lock.Mark.Guide_ID_39, _YanFaBtn.gameObject, new Vector3(20, 60, 0));
            Lock.CheckLock((int)Lock.Mark.Skill3062, _YanFaBtn.gameObject, new Vector3(20, 60, 0));
        }
        //显示外交
        if (m_HeroBtns[2] != null)
        {
            Lock.CheckLock((int)Lock.Mark.ID_60, m_HeroBtns[2].gameObject, new Vector3(20, 60, 0));
        }
        //显示任务
        if (_TaskBtn != null)
        {
            Lock.CheckLock((int)Lock.Mark.ID_5, _TaskBtn.gameObject, new Vector3(20, 60, 0),0,_goRight);
            Lock.CheckLock((int)Lock.Mark.Skill3063, _TaskBtn.gameObject, new Vector3(20, 60, 0),0,_goRight);
            if(_goRight.transform.Find("PRE_zhiyin(Clone)"))
            {
                var go = _goRight.transform.Find("PRE_zhiyin(Clone)").gameObject;
                if (go != null)
                {
                    go.name = "PRE_zhiyin(Clone)Task";
                }
            }
        }
    }
}
