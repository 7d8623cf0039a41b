/*
 * Builds and drives the battle HUD. Awake creates the player's five skill buttons in SkillBtnPos
 * slots 0 to 4 and, when ten slots are set, five enemy buttons in slots 5 to 9. Start publishes
 * the instance, restores the saved speed and auto-fight state from CSSaveData, wires the system,
 * speed and auto buttons and adapts the setup to the scene kind. The speed button cycles up to a
 * ceiling that SpeedLevel derives from config unlocks, and the opening animation hands over to the
 * HUD through a chain of Invoke timers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using Assets.Code.Sound;
using Assets.Code.Tool.Tick;

public class SceneButton : MonoBehaviour
{
    public Image MissionStart;
    public GameObject SystemButton;							//游戏暂停按钮
    public GameObject AutoButton;							//自动战斗按钮
    public SkillBar SkillBar;								//技能栏
    public GameObject SkillBtn;								//技能按钮预制
    /// <summary>
    /// Needs at least five entries; exactly ten also creates the enemy row.
    /// </summary>
    public Transform[] SkillBtnPos = { null, null, null, null, null };				//五个技能摆放位置，从左到右为0-4
    public Image AutoFightSpr;                              //自动战斗图标
    public Image m_Suo;
    public Text BoxNumLabel;
    public Button BattleSpeedBtn;
    public Text SpeedText;
    public GameObject _goSpeedMsgUI;
    public Text _SpeedMsg;

    public GameObject _goAutoFightMsgUI;
    public Text _AutoMsg;

    public GameObject BattleUICon;
    public GameObject BattleStart;
    public Text m_BattleProgressTxt;
    public GameObject m_BubbleAni;
    GameObject NewHandEffect = null;

    /// <summary>
    /// Holds the saved speed after SetGameSpeed, then grows by one with each speed click;
    /// TransSpeed takes it modulo the current ceiling to pick the next speed.
    /// </summary>
    private int m_iSpeedIndex = 1;
    private string[] m_LevelLimitValus = null;
    private string[] m_VipLvLimitValus = null;
    private string[] m_PassLimitValues = null;
    private int m_iLimit; //速度倍数上限
    static private SceneButton _inst;
    static public SceneButton f_instance
    {
        get { return _inst; }
    }

    #region Common Func
    void Awake()
    {
        SkillBar.MineSkillButton = new SkillButton[5];
        for (int i = 0; i < 5; i++) //客户端会有6个技能槽位，但是只会打开5个，循环
        {
            GameObject _goTempSkillButton = Instantiate(SkillBtn) as GameObject;
            SkillButton btn = _goTempSkillButton.GetComponent<SkillButton>();
            btn.transform.SetParent(SkillBtnPos[i]);
            btn.transform.localScale = Vector3.one;
            btn.transform.localPosition = Vector3.zero;
            SkillBar.MineSkillButton[i] = btn;
            
        }
        // The button at index 4 of each row has its blood display hidden.
        SkillBar.MineSkillButton[4].UIBlood.SetActive(false);

        if (SkillBtnPos.Length == 10)
        {
            SkillBar.EnemySkillButton = new SkillButton[5];
            for (int i = 0; i < 5; i++) //客户端会有6个技能槽位，但是只会打开5个，循环
            {
                GameObject _goTempSkillButton = Instantiate(SkillBtn) as GameObject;
                SkillButton btn = _goTempSkillButton.GetComponent<SkillButton>();

                btn.transform.SetParent(SkillBtnPos[i+ 5]);
                btn.transform.localScale = Vector3.one;
                btn.transform.localPosition = Vector3.zero;
                btn.m_enumSide = Enum_EntitySide.Enemy;
                SkillBar.EnemySkillButton[i] = btn;
            }
            SkillBar.EnemySkillButton[4].UIBlood.SetActive(false);
        }

    }

    void Start()
    {
        // Set in Start rather than Awake, so f_instance returns null until this object's Start has
        // run.
        _inst = this;

        BattleUICon.SetActive(false);

        if (m_BattleProgressTxt != null)
            m_BattleProgressTxt.text = string.Empty;

        SetGameSpeed();

        SetIsAutoFight();



        BattleSpeedBtn.onClick.AddListener(TransSpeed);

        MissionStart.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleSceneUI/renwukaishi_wenzi");
        // In battle-show mode the speed, auto and system buttons are hidden, but their listeners
        // are still attached.
        if (SceneBase.m_bBattleShow)
        {
            BattleSpeedBtn.gameObject.SetActive(false);
            AutoButton.gameObject.SetActive(false);
        }

        EventTriggerListener.Get(SystemButton).onClick = SystemEvent;

        if (SceneBase.m_bBattleShow)
        {
            SystemButton.gameObject.SetActive(false);
        }

        SetSceneUI();
        // With no lock icon assigned, Start stops here, so the progress text and the fifth-slot
        // check below are skipped.
        if (m_Suo == null)
        { return; }
        if (!SceneInit.m_bAutoOpen)
        {
           m_Suo.gameObject.SetActive(true);
        }
        else
        {
           m_Suo.gameObject.SetActive(false);
        }

        ChangeBattleProgressTxt();

        if (SceneBase.ms_bChangeHero)
        {
            if (HeroChoice.Select[4] != 0)
            {
                // When heroes are changed and the fifth selected ID is above 1200, the fifth
                // player skill button is hidden.
                if (HeroChoice.Select[4] > 1200)
                {
                    this.SkillBar.MineSkillButton[4].gameObject.SetActive(false);
                }
            }
            
        }

    }

    #endregion

    //从本地获取当前游戏速度
    void SetGameSpeed()
    {
		string speed = Assets.Code.SaveData.CSSaveData.GetData("iGameSpeed");
		// An empty value means no saved speed and falls back to 1; any other non-numeric value
		// makes int.Parse throw.
		m_iSpeedIndex = speed == string.Empty ? 1 : int.Parse(speed);
        // Speed 3 is kept only when ApplicationEntry.bGM is set, which matches SpeedLevel's rule.
        if (!ApplicationEntry.bGM && m_iSpeedIndex == 3)
            m_iSpeedIndex = 1;
		CSTimeScaleMgr.f_instance.SetTimeScale(m_iSpeedIndex);
        SpeedText.text = string.Format("X" + m_iSpeedIndex.ToString());
    }

    //设置是否自动战斗
    void SetIsAutoFight()
    {
        bool bIsAutoFight = false;
		string bIsAutoFightStr = Assets.Code.SaveData.CSSaveData.GetData("isAutoFight");
		bool isAutoFight = false;
		// Only the string 1 turns the saved setting on; empty, 0 or any other value leaves it off.
		if (bIsAutoFightStr == string.Empty || bIsAutoFightStr == "0") { isAutoFight = false; }
		else if (bIsAutoFightStr == "1") { isAutoFight = true; }

        // && binds tighter than ||, so an FTG battle turns auto-fight on even when it is not open,
        // e.g. saved 0 and not open still gives true.
        if (SceneInit.m_bAutoOpen && isAutoFight || SceneInit.m_iBattleType == (int)EnumSceneKind.FTG)
        { bIsAutoFight = true; }
        else{ bIsAutoFight = false; }
        BattleUIManger.GetInst().AutoFighting(bIsAutoFight);
        AutoFightSpr.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(bIsAutoFight == true ? "BattleUI/zidongzhong" : "BattleUI/zidongzhandou");
        AutoButton.gameObject.GetComponent<Toggle>().isOn = bIsAutoFight == true ? true : false;       
    }


    public void PlayUIAni()
    {
    }

    public void ShowStartAni()
    {
        // Timeline from this call: the HUD shows at 1.3 s, the camera battle flag is set at 2.3 s
        // and the fetter number hides at 6.3 s, through the Invokes here and in ShowBattleUICon.
        Invoke("ShowBattleUICon", 1.3f);
        BattleStart.SetActive(true);
        AudioHelper.GetInst().PlayEffect((int)Enum_PublicSoundID.Public_FightStart, 0f, null);
        SceneBase.m_bIsDestroyBullet = false;
        BattleStart.GetComponent<Animator>().Play("ANI_zhandoukaishi", -1, 0f);
        Assets.Code.Sound.CSAudioMgr.PlaySceneAudio(107);
		MainController.f_instance.HeadUIParent.SetActive(true);
    }

    void ShowBattleUICon()
    {
        BattleStart.SetActive(false);
        BattleUICon.SetActive(true);
        Invoke("ShowBattleNote", 1f);
        Invoke("HideFetterNum", 5f);

        SceneBase.m_bIsChangeBattle = false;

        SceneInit.GetInst()._sceneBase.CreateBombEffect();

    }

    void ShowBattleNote()
    {
        SCR_CameraMoveAni.m_bIsBeginBattle = true;
    }

    void HideFetterNum()
    {
        SCR_CameraMoveAni.m_bIsShowFetterNum = false;
    }
    //改变游戏速度
    void TransSpeed()
    {
        int speed = 1;
        // SpeedLevel never returns less than 1, so the modulo below cannot divide by zero.
        m_iLimit = SpeedLevel();
        // Worked cycle with ceiling 3 from saved speed 1: index 1 gives X2, 2 gives X3, 3 gives
        // X1, 4 gives X2. With ceiling 2 it alternates X2 and X1; with ceiling 1 every click gives
        // X1.
        switch ((m_iSpeedIndex) % m_iLimit)
        {
            case 0: speed = 1; SpeedText.text = "X1"; break;
            case 1: speed = 2; SpeedText.text = "X2"; break;
            case 2: speed = 3; SpeedText.text = "X3"; break;
            default:
                break;
        }
		// The chosen speed is saved, so SetGameSpeed in a later battle starts from it.
		Assets.Code.SaveData.CSSaveData.saveData("iGameSpeed", speed, "逻辑数据");
        // Landing on X1 cancels any pending hide, so a prompt shown by SetSpeedMsgUI stays up for
        // a full two seconds.
        if ((m_iSpeedIndex) % m_iLimit == 0)
        {
            if (IsInvoking("HideSpeedMsg"))
            {
                CancelInvoke("HideSpeedMsg");
            }
            SetSpeedMsgUI();
        }

        if (_goSpeedMsgUI.gameObject.activeSelf)
        {
            Invoke("HideSpeedMsg", 2f);
        }

        // Incremented after the switch, so the switch sees the value from before this click.
        m_iSpeedIndex += 1;
        CSTimeScaleMgr.f_instance.SetTimeScale(speed);
    }

    private int SpeedLevel()
    {
        int level = 1;
        // Ceiling 3 needs the first pass or VIP unlock and also bGM; otherwise ceiling 2 needs the
        // second pass or VIP unlock; otherwise it is 1.
        if ((IsPassPoint(1) || IsVipLvEnough(1)) && ApplicationEntry.bGM)
        {
            level = 3;
        }
        else if (IsPassPoint(2) || IsVipLvEnough(2))
        {
            level = 2;
        }

        return level;
    }
    //玩家等级限制
    private bool IsRoleLvEnough(int type)
    {
        // The config value is a comma list read again on each call; type 1 compares against the
        // second entry and type 2 against the first.
        m_LevelLimitValus = ConfigData.GetValue("InitValues_Common", "BATTLE_SPEED_LEVEL_LIMIT", "Value").Split(',');
        bool _isEnough = false;
        switch (type)
        {
            case 1:

                if (RoleData.RoleLv >= int.Parse(m_LevelLimitValus[1]))
                {
                    _isEnough = true;
                }
                break;
            case 2:
                if (RoleData.RoleLv >= int.Parse(m_LevelLimitValus[0]))
                {
                    _isEnough = true;
                }
                break;
            default:
                break;
        }
        return _isEnough;
    }
    //玩家vip等级限制
    private bool IsVipLvEnough(int type)
    {
        bool _isEnough = false;
        // Same layout as the level limit: type 1 uses the second VIP threshold and type 2 the
        // first.
        m_VipLvLimitValus = ConfigData.GetValue("InitValues_Common", "BATTLE_SPEED_VIPLEVEL_LIMIT", "Value").Split(',');
        switch (type)
        {
            case 1:
                if (RoleData.m_iVipLv >= int.Parse(m_VipLvLimitValus[1]))
                {
                    _isEnough = true;
                }
                break;
            case 2:
                if (RoleData.m_iVipLv >= int.Parse(m_VipLvLimitValus[0]))
                {
                    _isEnough = true;
                }
                break;
            default:
                break;
        }

        return _isEnough;
    }
    //通关关卡限制
    private bool IsPassPoint(int type)
    {
        bool _ispass = false;
        //拿到通关关卡数据
        m_PassLimitValues = ConfigData.GetValue("InitValues_Common", "BATTLE_SPEED_PASS_LIMIT", "Value").Replace('[', ' ').Replace(']', ' ').Trim().Split(',');
        int chapter1 = int.Parse(m_PassLimitValues[0]);
        int chapter2 = int.Parse(m_PassLimitValues[1]);
        switch (type)
        {
            case 1:
                // A chapter counts as passed when its info exists and has at least one star; type
                // 1 checks chapter2 and type 2 checks chapter1.
                if (BattleData.GetChaperInfo(chapter2, 0) != null && BattleData.GetChaperInfo(chapter2, 0).iStar > 0)
                {
                    _ispass = true;
                }
                break;
            case 2:
                if (BattleData.GetChaperInfo(chapter1, 0) != null && BattleData.GetChaperInfo(chapter1, 0).iStar > 0)
                {
                    _ispass = true;
                }
                break;
            default:
                break;
        }
        return _ispass;
    }
    //设置速度切换提示UI
    void SetSpeedMsgUI()
    {
        // There is no prompt at ceiling 3, or at ceiling 2 without bGM, so the prompt shows only
        // for ceiling 1 (text 70032) or ceiling 2 under bGM (text 70033).
        if (m_iLimit == 3)
            return;

        if (m_iLimit == 2 && !ApplicationEntry.bGM)
            return;

        // The speed and auto-fight prompts hide each other, so only one is visible at a time.
        HideAutoFightMsg();
        _goSpeedMsgUI.gameObject.SetActive(true);
        int msgId = m_iLimit == 1 ? 70032 : 70033;
        string _content = ConfigData.GetStaticText(msgId.ToString());
        // Formatted with no arguments, so the text must contain no placeholders.
        _content = string.Format(_content);
        _SpeedMsg.text = _content;
    }
    //设置自动战斗提示UI
    void SetAutoFightMsgUI()
    {
        HideSpeedMsg();
        _goAutoFightMsgUI.gameObject.SetActive(true);
        _AutoMsg.text = ConfigData.GetStaticText("15010");
    }

    void HideSpeedMsg()
    {
        _goSpeedMsgUI.gameObject.SetActive(false);
    }
    void HideAutoFightMsg()
    {
        _goAutoFightMsgUI.gameObject.SetActive(false);
    }

    private void SetSceneUI()
    {
        CheckGuide();
        // Auto-fight clicks are wired only for EBF, PVE and FTG; in PVP or any other scene kind
        // the auto button gets no click handler.
        switch (MainController.m_EnumSceneKind)
        {
            case EnumSceneKind.EBF:
                OpenAutoFight();
                SetNormalUIPositon();
                CloseChestFunction();
                break;
            case EnumSceneKind.PVE:
                OpenAutoFight();
                SetNormalUIPositon();
                // The auto-fight guide is tried three seconds after setup, and only in PVE.
                Invoke("SetAutoFightNewHand", 3f);
            break;
            case EnumSceneKind.PVP:
                SetJJCUIPositon();
                break;
            case EnumSceneKind.FTG:
                OpenAutoFight();
                SetNormalUIPositon();
                CloseChestFunction();
                SkillBar.GetInst().ChangeMineSkillButtonColor();
                break;
            default:
                break;
        }
    }

    public void ChangeBattleProgressTxt()
    {
        if(m_BattleProgressTxt != null)
            m_BattleProgressTxt.text = (SceneBase.ms_uEnemyHeroIndex+1)+"/"+ SceneInit.GetInst()._sceneBase.m_enemyHerosIds.Count;
    }

    public void ShowBtnAniByHeroId(int Id,bool IsMain = true)
    {
        // Only the player's row is handled, so with IsMain false nothing happens. Every button
        // whose hero ID matches is shown and plays Birth.
        if (IsMain)
        {
            for (int i = 0; i < SkillBar.MineSkillButton.Length; i++)
            {
                if (SkillBar.MineSkillButton[i].m_iHeroID == Id)
                {
                    this.SkillBar.MineSkillButton[i].gameObject.SetActive(true);
                    this.SkillBar.MineSkillButton[i].BornAni.Play("Birth");
                    m_BubbleAni.gameObject.SetActive(true);
                }
            }
        }
    }


    //以下为转盘模块，暂时不用，添加方式就是加一个脚本在gameobject上
    private void AddChestFunction()
    {

        // Attaches CreateChests at runtime and routes its box count to AddChestBox; chest
        // positioning runs four seconds later.
        gameObject.AddComponent<CreateChests>();
        CreateChests.GetInst().AddchestCallBack = AddChestBox;
        Invoke("SetChestBoxPos", 4f);
    }

    void CloseChestFunction()
    {
    }

    private void OpenAutoFight()
    {
        // Assignment replaces any earlier click handler on the auto button rather than adding one.
        EventTriggerListener.Get(AutoButton).onClick = AutoFighting;
    }

    void CloseAutoFight()
    {
        Debug.Log("关闭自动战斗");
        // Only resets the icon; the auto-fight state itself is left unchanged.
        AutoFightSpr.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/zidongzhandou");
    }
 
    private void SetNormalUIPositon()
    {

    }

    private void SetJJCUIPositon()
    {
    }

    private void InitSkillTips()
    {
        GameObject SkillTipsObj = Instantiate(Resources.Load("UI_Prefabs/InstanceScene/SkillTips")) as GameObject;
        Transform Panel = SkillTipsObj.transform;
        Panel.localPosition = new Vector3(0f, -250f, 0f);
        Panel.localScale = Vector3.one;
        Panel.localRotation = Quaternion.identity;
    }

    void SystemEvent(GameObject go)
    {
        BattleUIManger.GetInst().SystemEvent();
        AudioHelper.GetInst().PlayEffect((int)Enum_PublicSoundID.Public_Click, 0f, null);
    }

    void AutoFighting(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect((int)Enum_PublicSoundID.Public_ZiDongZhanDou, 0f, null);
        // While auto-fight is not open, a click only shows the prompt for two seconds, and a
        // repeated click restarts that timer.
        if (!SceneInit.m_bAutoOpen)
        {
            if (IsInvoking("HideAutoFightMsg"))
            {
                CancelInvoke("HideAutoFightMsg");
            }
            SetAutoFightMsgUI();

            if (_goAutoFightMsgUI.gameObject.activeSelf)
            {
                Invoke("HideAutoFightMsg", 2f);
            }
        }
        else
        {
			// This save of 1 is overwritten two lines later by the computed value.
			Assets.Code.SaveData.CSSaveData.saveData("isAutoFight", 1, "逻辑数据");
            // The new state is the inverse of the toggle's isOn as read at this point.
            bool isOn = go.GetComponent<Toggle>().isOn ? false : true;
			int isOn_int = (isOn == false ? 0 : 1);

			Assets.Code.SaveData.CSSaveData.saveData("isAutoFight", isOn_int, "逻辑数据");
            AutoFightSpr.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(isOn == true ? "BattleUI/zidongzhong" : "BattleUI/zidongzhandou");
            BattleUIManger.GetInst().AutoFighting(isOn);
            // Destroying the guide effect also moves the battle guide to step 1.
            if (NewHandEffect != null)
            {
                Destroy(NewHandEffect);
                Guide.BattleUpdateGuideStep(1);
            }
            SCR_GuideUIEffect.ShowGuide(AutoButton.gameObject, false, true);
        }
    }

    void SetAutoFightNewHand()
    {
        if (BattleUIManger.GetInst().NewHandObj != null && SceneInit.m_iBattleType == (int)EnumSceneKind.PVE)
        {
            SCR_GuideUIEffect.ShowGuide(AutoFightSpr.gameObject, true, true);
            // Cleared after the first display, so the guide is shown only once.
            BattleUIManger.GetInst().NewHandObj = null;
        }
    }

    //往转盘自动增加箱子按钮
    void AddChestBox(int num)
    {
        BoxNumLabel.text = num.ToString();//摆放显示个数
    }

    void SetChestBoxPos()
    {

    }

    void OnDestroy()
    {
        _inst = null;
        // Time is unpaused when the HUD is destroyed, so a pause does not outlive it.
        CSTimeScaleMgr.f_instance.IsPauseTime(false);
    }

    void CheckGuide()
    {
        if (Guide.GetInst() != null)
        {
            // Guide 32 is checked against the auto button before the scene-kind setup runs.
            Guide.GetInst().CheckGuideByID(32, AutoButton.gameObject);
        }
    }
}
