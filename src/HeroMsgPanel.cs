/*
 * Drives the tab bar of the hero detail page. Open defaults the tab index to 0, wires each entry
 * of Types to OnTypeClick with its index as the click parameter, restyles the tabs and runs the
 * lock and guide checks. A tab click plays its guide and lock effects and then assigns the Type
 * property. The setter rejects locked tabs with a message; otherwise, when the index changes, it
 * repaints the tabs and maps the index onto HeroListPanel's panelType. The static fromType, PostId
 * and PostInfo are shared with other panels, and fromType decides whether the lock checks and tabs
 * 3 and up apply.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.UI.Common;
using GameLogic.Load;

public class HeroMsgPanel : MonoBehaviour 
{
    public GameObject[] Types;
    public Text[] TypeLbs;
    public GameObject CloseBtn;
    public GameObject BackBtnAndBg;// 背景按钮

    /// <summary>
    /// Filled by HeroPostPanel when a post slot is clicked, together with PostInfo.
    /// </summary>
    public static int PostId; //英雄装备Id
    public static int ItemId = 0;
    public static HeroGovPostInfo PostInfo;

    public GameObject _goBackgroundParent;
    public bool isCanBack = false;
    private string NotGetLb;//未征召
    private string NormaiLb;//普通
    /// <summary>
    /// Static, so the value stays across openings until another panel assigns it. Normal turns on
    /// the lock checks in the Type setter and shows tabs 3 and up.
    /// </summary>
    public static FromType fromType = FromType.Normal;
    private bool isCanClick = true;
    /// <summary>
    /// Basic and InHero are aliases of Normal, so any comparison with Normal also matches them.
    /// </summary>
    public enum FromType {Normal,NotGet,Quest,Basic = Normal,InHero = Normal}

    /// <summary>
    /// 页签序号 (type): 0 武将, 1 成就
    /// </summary>
    public static class MsgType
    {
        public const int Main = 0;
        public const int Achieve = 1;
    }
    private GameObject m_goMask;

    /// <summary>
    /// -1 means closed: Close writes -1, and Open turns -1 into 0. The other values are mapped to
    /// panels in AssignCtrl.
    /// </summary>
    public int type = -1;//0英雄，1成就，2技能
    public int Type
    {
        get
        {
            return type;
        }
        set
        {
            // The checks run in order and only in Normal mode; a rejected value returns early and
            // leaves type unchanged. For example, value 2 while Lock.CheckLockState(35) is 0 shows
            // the lock reminder and the tab does not switch.
            if (isCanClick)
            {
                if (fromType == FromType.Normal && value == 2 && Lock.CheckLockState(35) == 0)
                {
                    Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "35", "BattleID"), "0");
					return;
                }
                if (fromType == FromType.Normal && value == 1 && Lock.CheckLockState(36) == 0)
                {                    
                    string battleID = ConfigData.GetValue("EnterLock_Common", "36", "BattleID");
                    string passName = string.Format(ConfigData.GetValue("EliteBattle_Common", battleID, "PassName"));
                    string msgInfo = string.Format(ConfigData.GetStaticText("30107"), passName);
                    MsgBoxPanel.GetInst().ShowInfo(msgInfo, null, (int)global::MsgType.OK, 100, null, string.Empty, string.Empty, true, "white", 30);
                    return;
                }
                if (fromType == FromType.Normal && value == 4 && Lock.CheckLockState(49) == 0)
                {
                    Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "49", "BattleID"), "0");
                    return;
                }

                // Tab 3 also requires the clicked hero's quality to be at least 5.
                if (fromType == FromType.Normal && value == 3 && HeroBasicPanel.ClickedOne.info.iQuality < 5)
                {
                    // add new check for teach you someting.
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("70029"), null, (int)global::MsgType.OK, 100, null, string.Empty, string.Empty, true, "white", 30);
                    return;
                }

                // Clicking the tab that is already selected does nothing further.
                if (type != value)
                {
                    type = value;
                    TypeCtrl();
                    AssignCtrl();
                    ActiveClick();
                }
            }
        }
    }
    void Start()
    {
        // The label texts are loaded once here and used by TypeCtrl for tab 0.
        NotGetLb = ConfigData.GetStaticText("80340");
        NormaiLb = ConfigData.GetStaticText("40065");
        EventTriggerListener.Get(CloseBtn).onClick += OnCloseClick;
        // The panel hides itself after its first Start and stays hidden until Open activates it.
        this.gameObject.SetActive(false);
       
    }


    #region 延时
    void ActiveClick()
    {
        isCanClick = true;
    }
    #endregion

    #region  btn event
    public void OnCloseClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);

        BackBtnAndBg.SetActive(false);
        // Invoke looks these methods up by name and runs them later rather than inline, so
        // renaming NotHeroUIAnimator, ClickMsgBcakBtn or InvokeHeroList breaks these calls without
        // a compile error.
        Invoke("NotHeroUIAnimator", 0f);
        Invoke("ClickMsgBcakBtn", 0f);
        Invoke("InvokeHeroList", 0f);

        HeroListPanel.GetInst().UIAnimator.SetActive(false);
        HeroListPanel.GetInst().UIAnimator.transform.GetChild(0).gameObject.SetActive(false);
        HeroBasicPanel.f_instance.isPlayAnimator = false;
        HeroListPanel.typePanelStr = string.Empty;
        HeroListPanel.GetInst().m_isTwoPanel = false;
        HeroBasicPanel.f_instance.OnCloseClick(go);
        // Returns to the UI state saved earlier through BeginSaveUIState, for example by
        // HeroPostPanel.OnClick.
        CSUISkipMgr.f_instance.ToLastUIState();

        MainSceneLoader.temp1 = false;
    }

    #endregion

    private void OnClick(GameObject go)
    {
        // The parameter is a boxed int, so the cast fails if the listener holds anything else.
        int id = (int)EventTriggerListener.Get(go).parameter;
        AudioHelper.GetInst().PlayEffect(19);
        HeroListPanel.GetInst().basicPanel.ChangeHero(id);

    }
    #region 
    public void AssignCtrl()
    {
        // Indexes with no branch below, such as 5, fall through to Basic. For example, type 6 maps
        // to Weapon and type 5 maps to Basic.
        HeroListPanel.PanelType panelType = HeroListPanel.PanelType.Basic;

        if (type == 0)
        {
            panelType = HeroListPanel.PanelType.GoverPost;
        }
        else if (type == 1)
        {
            panelType = HeroListPanel.PanelType.Achieve;
            // Only the achievement tab triggers guide step 5.
            Guide.GetInst().OnClickCheckGuide(5);//“君臣之谊”指引
        }
        else if (type == 2)
        {
            panelType = HeroListPanel.PanelType.Skill;
        }
        else if (type == 3)
        {
            panelType = HeroListPanel.PanelType.Tactics;
        }
        else if (type == 4)
        {
            panelType = HeroListPanel.PanelType.ContactRect;
        }
        else if (type == 6)
        {
            panelType = HeroListPanel.PanelType.Weapon;
        }

        HeroListPanel.GetInst().panelType = panelType;
    }
    #endregion

    #region

    void EventCtrl()
    {
        for (int i = 0; i < Types.Length; i++)
        {
            // Handlers are assigned with = rather than +=, so calling Open again does not stack
            // duplicate handlers. Each tab's parameter is its index in Types.
            EventTriggerListener.Get(Types[i]).onClick = OnTypeClick;
            EventTriggerListener.Get(Types[i]).parameter = i;
        }
    }

    private void OnTypeClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        int typeId = (int)EventTriggerListener.Get(go).parameter;
        
        //技能引导	这时候判断技能按钮特有的
        if (typeId == 1 && HeroBasicPanel.ClickedOne.info.iListID == 1004)
        {
            SCR_GuideUIEffect.ShowGuide(Types[1].gameObject);//Tips
            Lock.OnClickCheckLock(36);//大殿commander
        }
        if (typeId == 2 && HeroBasicPanel.ClickedOne.info.iListID == 1004)
        {
            SCR_GuideUIEffect.ShowGuide(Types[2].gameObject);//Tips
            Lock.OnClickCheckLock(35);//技能
        }

        if (typeId == 3)
        {
            SCR_GuideUIEffect.ShowGuide(Types[3].gameObject);
        }

        if (typeId == 4)
        {
            SCR_GuideUIEffect.ShowGuide(Types[4].gameObject);
            Lock.OnClickCheckLock(49);//exploit
        }

        // The assignment goes through the setter, so the lock checks still decide whether the tab
        // switches after the effects above have played.
        Type = typeId;
        
    }

    public void TypeCtrl()
    {
        bool normal = fromType == FromType.Normal;

        // Tab i gets the selected sprite when Type equals i. Tab 0's label depends on fromType,
        // and tabs 3 and up are shown only in Normal mode.
        for (int i = 0; i < Types.Length; i++)
        {
            Image img = Types[i].GetComponent<Image>();

            img.sprite = Type == i ? CSLoadAtlas.f_instance.LoadSprite("BattleUI/xuanzhongbianqian") : CSLoadAtlas.f_instance.LoadSprite("BattleUI/meixuanzhongbiaoqian");

            if (i == 0)
            {
                TypeLbs[i].text = normal ? NormaiLb : NotGetLb;
            }
            else if (i >= 3)
            {
                Types[i].gameObject.SetActive(normal);
            }
        }


        //勋章默认关闭

        Types[6].SetActive(false);
    }


    public void ResetType()
    {
        // Tabs 3 and up are hidden outside Normal mode, so the selection falls back to tab 0
        // through the setter.
        if (Type >= 3)
        {
            Type = 0;
        }
    }

    void PageBtnCtrl()
    {
    }
    #endregion

    #region public  接口
    public void Open()
    {
        BackBtnAndBg.SetActive(true);

        EventCtrl();
        PageBtnCtrl();
        // The field is written directly, so no lock check runs here, and a tab chosen before a
        // Close-free reopen is kept.
        if (type == -1)//可用序号，-1表示关闭
        {
            type = 0;
        }
        TypeCtrl();
        CheckGuide();
        RedPointCtrl();

        gameObject.SetActive(true);
       MainBackBtn.f_instance.OpenMainBackButton(this.gameObject);
    }

    public void Close()
    {
        // Writing the field rather than the property skips the lock checks and the panel refresh.
        type = -1;
        if (m_goMask != null)
        {
            m_goMask.SetActive(false);
        }
        this.gameObject.SetActive(false);


    }

    #region
    public void RedPointCtrl()
    {
        HeroListPanel heroListPanel = HeroListPanel.GetInst();
        // Outside Normal mode all five sub-panel red points are hidden; in Normal mode they are
        // left as they are.
        if (fromType != FromType.Normal)
        {
            heroListPanel.postPanel.RedPoint.gameObject.SetActive(false);
            heroListPanel.achievePanel.RedPoint.gameObject.SetActive(false);
            heroListPanel.skillPanel.RedPoint.gameObject.SetActive(false);
            heroListPanel.propertyPanel.RedPoint.gameObject.SetActive(false);
            heroListPanel.contactRect.RedPoint.gameObject.SetActive(false);
        }
    }

    #endregion
    #endregion

    #region

    //导入锁定状态
    void CheckGuide()
    {
        //技能指引		默认状态关闭状态，只有不在选中状态中才单独开启
        if (HeroBasicPanel.ClickedOne.info.iListID == 1004)
        {
            // For hero 1004 the skill tab (index 2) goes through lock 35; for any other hero the
            // guide effects on tabs 1 and 2 are shown directly.
            Lock.CheckLock(35, Types[2], Vector3.zero, 0, this.gameObject, null);//fProtectTime 时间参数尚不清楚为什么
            if (ItemData.GetItemInfo(901004, false) != null && ItemData.GetItemInfo(901004, false).iHaveNum >= 10)
            {
            }
        }
        else
        {
            SCR_GuideUIEffect.ShowGuide(Types[1].gameObject);
            SCR_GuideUIEffect.ShowGuide(Types[2].gameObject); 
        }
        // Lock 49 on tab 4 is checked for every hero.
        Lock.CheckLock(49, Types[4], Vector3.zero, 0, gameObject);		// 功绩积分锁
    }
    #endregion

    #region
    /// <summary>
    /// 回填按钮调用
    /// </summary>

    public void NotHeroUIAnimator()
    {
        HeroListPanel.GetInst().NotHeroUIAnimator();
    }

    public void InvokeHeroList()
    {
        HeroListPanel p = HeroListPanel.GetInst();
        p.Close(true);
        p.basicPanel.SetDisplay(true, false);
        p.basicPanel.RefreshList(-1);
    }

    /// <summary>
    /// 点击底部第二个按钮调用
    /// </summary>
    public void ClickMsgBcakBtn()
    {
        HeroBasicPanel.f_instance.ClickMsgBcakBtn();
    }

    /// <summary>
    /// 用于屏蔽主场景其他模块
    /// </summary>
    public void OnCloseAll()
    {
        // Runs the same teardown steps as OnCloseClick, but calls them immediately instead of
        // through Invoke. It plays no sound, skips ToLastUIState and the MainSceneLoader flag, and
        // turns the scroll view mask back on.
        BackBtnAndBg.SetActive(false);

        //将英雄列表面板位置转移
        NotHeroUIAnimator();
        //点击底部第二个按钮调用
        ClickMsgBcakBtn();
        //回填按钮调用
        InvokeHeroList();

        HeroListPanel.GetInst().UIAnimator.SetActive(false);
        HeroListPanel.GetInst().UIAnimator.transform.GetChild(0).gameObject.SetActive(false);
        HeroBasicPanel.f_instance.isPlayAnimator = false;
        HeroListPanel.typePanelStr = string.Empty;
        HeroListPanel.GetInst().m_isTwoPanel = false;
        HeroBasicPanel.f_instance.OnCloseClick(CloseBtn);

        MainHeroListScene.f_instance.ScrollViewMask.gameObject.SetActive(true);

    }

    #endregion
}
