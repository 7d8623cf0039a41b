/*
 * Shows the player's profile panel (level, experience, hero count, role id, name and title icon)
 * and opens sub-views for renaming, picking a title icon, audio settings and redeeming a code.
 * Awake registers the singleton, wires click handlers, fills static labels and hides the object,
 * so ShowInfo is what first activates it and fills values from RoleData. All sub-views share the
 * backdrop m_ChangePanel: ShowChangePanel turns it on with one content container, and
 * CloseChangePanel turns every container off along with the rename and language panels. Public
 * methods such as S2CRoleNameFun, S2CRoleIconFun, HandleExchange and ErrorNameFun refresh the view
 * or show a message box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using Assets.Code.UI.Common;
using Assets.Code.UI.SecondUI.Account;

public class RoleInfoPanel : MonoBehaviour
{
	public Image Secret;
    public GameObject m_BackBtn;
	public Button m_SetBackBtn;
	public Image m_PanelMaskSp;
	public Button m_ChangeIconBtn;
	public Button m_SettingBtn;
	public Button m_ExchangeBtn;
	public Button m_AccountBtn;
	public Button m_SwitchLanBtn;
	public Text m_SwitchLanText;
	public Toggle m_VoiceTogBtn;
	public Toggle m_SoundTogBtn;
	public Text[] m_HeroInfoLabel;
	public Text m_NameTxt;
	public HeroTitleItem m_HeroTitleItem;

    public GameObject m_ChangePanel;
	public GameObject m_SelectIconCon;
	public GameObject m_SettingCon;
	public GameObject m_ExchangeCon;

	public Button m_ExchangeCancleBtn;
	public Button m_ExchangeOkBtn;
	public InputField m_ExchangeInput;
	public GameObject m_ExchangeHelpLbl;
	private Transform _exchangeHelpLblTrans;
	/// <summary>
	/// _helpLblHiden is the shown position with z set to 1000; OnHideHelpLbl moves the label there
	/// on press, and ShowChangePanel(5) moves it back to _helpLblShow.
	/// </summary>
	private Vector3 _helpLblShow;
	private Vector3 _helpLblHiden;

	public Image m_RoleIcon;
	public Transform m_IconParents;

	public Button m_ExitLegionBtn;
	public Text[] m_StaticTxtArr;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so GetInst returns null before Awake has run and
	/// after the panel is destroyed.
	/// </summary>
	static public RoleInfoPanel inst;

	private List<RoleIconItem> m_HeroIconArr;
    private Transform _trans;
    /// <summary>
    /// Set by OnBackFun and cleared at the end of DoClosePanel; ShowInfo and OnBackFun return at
    /// once while it is true.
    /// </summary>
    private bool _move;
    /// <summary>
    /// HandleExchange indexes this by Mathf.Abs(iError), so iError must lie in -5..5; for example
    /// -3 selects "12005".
    /// </summary>
    private string[] arrError = { string.Empty, "12003", "12004", "12005", "12006", "12007" };

	static public RoleInfoPanel GetInst()
	{
		return inst;
	}

	void OnDestroy()
	{
		inst = null;
	}

	/// <summary>
	/// m_bFirst, m_Cost and m_NameStr are read by ChangeNameCallBack; m_bFirst skips the gold check
	/// and is sent as the third rename argument.
	/// </summary>
	private bool m_bFirst;
	private int m_Cost;
	private string m_NameStr;
	/// <summary>
	/// Cache of title items that ShowTitleFun builds on its first call and refreshes on later
	/// calls.
	/// </summary>
	private List<HeroTitleItem> listHeroTitle = new List<HeroTitleItem>();

	void Awake()
	{
		inst = this;

		_trans = transform;
		_exchangeHelpLblTrans = m_ExchangeHelpLbl.transform;
		_helpLblShow = _exchangeHelpLblTrans.localPosition;
		_helpLblHiden = new Vector3(_helpLblShow.x, _helpLblShow.y, 1000);

		// Deactivating inside Awake delays Start until the first ShowInfo activates the object.
		gameObject.SetActive(false);
		EventTriggerListener.Get(m_BackBtn).onClick = OnBackFun;
		EventTriggerListener.Get(m_SetBackBtn.gameObject).onClick = CloseChangePanel;
		EventTriggerListener.Get(m_PanelMaskSp.gameObject).onClick = OnBackFun;

		EventTriggerListener.Get(m_NameTxt.gameObject).onClick = OnChangeNameFun;
		EventTriggerListener.Get(m_ChangeIconBtn.gameObject).onClick = OnChangeIconFun;
		EventTriggerListener.Get(m_SettingBtn.gameObject).onClick = OnSettingFun;
		EventTriggerListener.Get(m_ExchangeBtn.gameObject).onClick = OnExchangeFun;

		EventTriggerListener.Get(m_ExchangeCancleBtn.gameObject).onClick = CloseChangePanel;
		EventTriggerListener.Get(m_ExchangeOkBtn.gameObject).onClick = DoExchange;

		EventTriggerListener.Get(m_AccountBtn.gameObject).onClick = ChangeAccount;
		// A click on the shared backdrop closes whichever sub-view is open.
		EventTriggerListener.Get(m_ChangePanel).onClick = CloseChangePanel;

		EventTriggerListener.Get(m_ExchangeInput.gameObject).onPress = OnHideHelpLbl;
		EventTriggerListener.Get(m_VoiceTogBtn.gameObject).onClick = OnVoiceTogFun;
		EventTriggerListener.Get(m_SoundTogBtn.gameObject).onClick = OnSoundTogFun;
		
		EventTriggerListener.Get(m_SwitchLanBtn.gameObject).onClick = OnSwitchLanFun;

		m_HeroIconArr = new List<RoleIconItem>();

		m_ExitLegionBtn.onClick.AddListener(OnExitLegionBtn);

		// m_StaticTxtArr needs at least 16 entries or these assignments throw.
		m_StaticTxtArr[0].text = ConfigData.GetStaticText("80256");
		m_StaticTxtArr[1].text = ConfigData.GetStaticText("80257");
		m_StaticTxtArr[2].text = ConfigData.GetStaticText("80258");
		m_StaticTxtArr[3].text = ConfigData.GetStaticText("80259");
		m_StaticTxtArr[4].text = ConfigData.GetStaticText("80260");
		m_StaticTxtArr[5].text = ConfigData.GetStaticText("30064");
		m_StaticTxtArr[6].text = ConfigData.GetStaticText("30062");
		m_StaticTxtArr[7].text = ConfigData.GetStaticText("80347");
		m_StaticTxtArr[7].text = ConfigData.GetStaticText("80261");
		m_StaticTxtArr[8].text = ConfigData.GetStaticText("80262");
		m_StaticTxtArr[9].text = ConfigData.GetStaticText("80263");
		m_StaticTxtArr[10].text = ConfigData.GetStaticText("80264");
		m_StaticTxtArr[11].text = ConfigData.GetStaticText("80265");
		m_StaticTxtArr[12].text = ConfigData.GetStaticText("80266");
		m_StaticTxtArr[13].text = ConfigData.GetStaticText("30022");
		m_StaticTxtArr[14].text = ConfigData.GetStaticText("30021");
		m_StaticTxtArr[15].text = ConfigData.GetStaticText("80097");

		m_SwitchLanText.text = ConfigData.GetStaticText("81073");

		Secret.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/jimidangan");
	}

	private void OnHideHelpLbl(GameObject go, bool state)
	{
		// Only a press-down (state true) hides the label, and only while it sits at z 0; once
		// hidden, later presses change nothing.
		if (state)
		{
			if (_exchangeHelpLblTrans.localPosition.z == 0)
			{
				_exchangeHelpLblTrans.localPosition = _helpLblHiden;
			}
		}
	}

	/// <summary>
	/// Because Awake hid the object, this runs on first activation; the exchange button is shown
	/// only when ApplicationEntry.bExchange is true.
	/// </summary>
	void Start()
	{
		// show
		ShowLabel();
		m_ExchangeBtn.gameObject.SetActive(ApplicationEntry.bExchange);
	}

    void ShowLabel()
    {
        m_ChangeIconBtn.GetComponentInChildren<Text>().text = ConfigData.GetStaticText("30062");
        m_SettingBtn.GetComponentInChildren<Text>().text = ConfigData.GetStaticText("30064");
    }

	//*************************************
	//显示信息
	//*************************************
	public void ShowInfo()
	{
		if (_move) return;
		gameObject.SetActive(true);

		// Clears any sub-view left open from the last time the panel was shown.
		CloseChangePanel(null);
		// The maximum for the experience label comes from the PlayerLevel_Common row keyed by the
		// current level.
		int mMaxExp = int.Parse(ConfigData.GetValue("PlayerLevel_Common", RoleData.RoleLv.ToString(), "Exp"));
		int mItemCount = ConfigData.GetValue("PlayerLevel_Common").m_Data.Count;
		
		// A level at or beyond the row count of the level table uses formatted text "30066"; for
		// example, with 100 rows, level 100 takes this branch.
		if (RoleData.RoleLv >= mItemCount)
		{
			m_HeroInfoLabel[0].text = string.Format(ConfigData.GetStaticText("30066"), RoleData.RoleLv);
		}
		else
		{
			m_HeroInfoLabel[0].text = string.Format(RoleData.RoleLv.ToString());
		}
		
		// Shows current over maximum experience, for example "350/1000".
		m_HeroInfoLabel[1].text = string.Format(RoleData.RoleExp + "/" + mMaxExp);
		m_HeroInfoLabel[2].text = HeroData.SortData().Count.ToString();
		
		m_HeroInfoLabel[3].text = string.Format(RoleData.m_iRoleId.ToString());
		S2CRoleNameFun();
		m_NameTxt.text = RoleData.m_sRoleName;
		ShowRoleIconFun();
	}

	void InitPanel()
	{
		_trans.position = Vector3.zero;
		_move = false;
	}

	void RandomName()
	{
		int tSurName = UnityEngine.Random.Range(1, 414);
		int tName = UnityEngine.Random.Range(1, 2493);
		string m_SurName = ConfigData.GetValue("PlayerName_Common", tSurName.ToString(), "SurName");
		string m_Name = ConfigData.GetValue("PlayerName_Common", tName.ToString(), "Name");
		string mName = string.Format("{0}{1}", m_SurName, m_Name);
	}

	//计算昵称长度
	float GetNameLength(string nStr)
	{
		// Characters above code 127 count as 1 and others as 0.5, so "ab" plus one CJK character
		// measures 2.
		float m_Count = 0;
		for (int c = 0; c < nStr.Length; c++)
		{
			if (nStr[c] > 127)
			{
				m_Count++;
			}
			else
			{
				m_Count += 0.5f;
			}
		}

		return m_Count;
	}

    void ChangeNameCallBack()
    {
        // Checks run in order: empty name, too long, unchanged name, then not enough gold; each
        // shows a message box and stops before the request.
        if (m_NameStr == null || m_NameStr == string.Empty)
        {
            string pStr = ConfigData.GetStaticText("30073");
			MsgBoxPanel.GetInst().ShowInfo(pStr, null, 2, 100);
            return;
        }

		// With the half-weight rule, 14 ASCII characters (7.0) pass and 15 (7.5) fail.
		if (GetNameLength(m_NameStr) > 7)
        {
            string pStr = ConfigData.GetStaticText("30071");
			MsgBoxPanel.GetInst().ShowInfo(pStr, null, 2, 100);
            return;
        }

        if (m_NameStr == RoleData.m_sRoleName)
        {
            string pStr = ConfigData.GetStaticText("30074");
			MsgBoxPanel.GetInst().ShowInfo(pStr, null, 2, 100);
            return;
        }

        // Gold is checked only when paying is enabled and this is not the first rename; confirming
        // the message box calls BuyDiamondFun.
        if (RoleData.GoldNum < m_Cost && !m_bFirst && ApplicationEntry.bPay)
        {
            string pStr = ConfigData.GetStaticText("30075");
			MsgBoxPanel.GetInst().ShowInfo(pStr, BuyDiamondFun, 0, 100);

            return;
        }

        ChangeNameFun(m_bFirst);
    }

    void BuyDiamondFun()
    {
		CSUISkipMgr.f_instance.BeginSaveUIState();
		BuyDiamond.GetInst().ShowPanel();
    }

    void ChangeNameFun(bool isFirst)
    {
        // Payload order is role id, new name, first-rename flag.
        ArrayList mData = new ArrayList();

        mData.Add(RoleData.m_iRoleId);
        mData.Add(m_NameStr);
        mData.Add(isFirst);

		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_SETTING_NAME,
			mData, false, false);
    }

    string SplitSpaceStr(string nStr)
    {
        // Removes trailing spaces one at a time by recursion, so "ab  " becomes "ab"; leading
        // spaces are kept and an empty string returns unchanged.
        string mStr = nStr;

        if (mStr.Length > 0 && mStr.Substring(mStr.Length - 1) == " ")
        {
            mStr = nStr.Remove(mStr.Length - 1);
            mStr = SplitSpaceStr(mStr);
        }
        return mStr;
    }

	public void ChangeAccount(GameObject go)
	{
		SCR_Account.f_pAccount.ShowAccountPanel();
	}
    
    void OnBackFun(GameObject obj)
    {
        // _move stays true until DoClosePanel finishes, which blocks a second close or a reopen in
        // between.
        if (_move) return;
		PlayerMoneyInfo.f_instance.IsShow(true);
		AudioHelper.GetInst().PlayEffect(9);
        _move = true;
		DoClosePanel();
	}

    void DoClosePanel()
    {
        CloseChangePanel(null);
        gameObject.SetActive(false);
        _move = false;
    }

    void OnChangeNameFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(19);
        ShowChangePanel(1);
    }

    void OnDealNameFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(19);
        ShowChangePanel(4);
    }

    void OnChangeIconFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(19);
        // Type 4 opens the title icon selector.
        ShowChangePanel(4);
    }

	void OnSoundTogFun(GameObject go)
	{
		// Saves the choice under key "Music", updates AudioHelper.isMusicOn and switches
		// background sound; ShowChangePanel(3) later reads the flag back into the toggle.
		if(m_SoundTogBtn.isOn)
		{
			LocalSaveData.SaveKeyCommonData("Music", "On");
		}
		else
		{
			LocalSaveData.SaveKeyCommonData("Music", "Off");
		}
		
		AudioHelper.isMusicOn = m_SoundTogBtn.isOn;
		AudioManagerLogic.GetInst().SoundSwitch(AudioManagerLogic.SoundType.NORMAL_BG, m_SoundTogBtn.isOn,false);
	}

	void OnVoiceTogFun(GameObject go)
	{
		// Same flow as OnSoundTogFun, but with key "Voice", AudioHelper.isVoiceOn and the effect
		// channel.
		if(m_VoiceTogBtn.isOn)
		{	
			LocalSaveData.SaveKeyCommonData("Voice", "On");
		}
		else
		{
			LocalSaveData.SaveKeyCommonData("Voice","Off");		
		}
		
		AudioHelper.isVoiceOn = m_VoiceTogBtn.isOn;

		AudioManagerLogic.GetInst().SoundSwitch(AudioManagerLogic.SoundType.NORMAL_EFFECT, m_VoiceTogBtn.isOn,false);
	}
    
    void OnSettingFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(19);
        ShowChangePanel(3);
    }

	void OnSwitchLanFun(GameObject go)
	{
		AudioHelper.GetInst().PlayEffect(19);
		SwitchLanPanel.GetInst().ShowPanel();
	}
    
    void DoExchange(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(18);
        string m_InputStr = m_ExchangeInput.text;
        // An empty code only shows a message; otherwise role id and code are sent.
        if (m_InputStr.Length == 0)
        {
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("12000"), null, 2, 100);
            return;
        }
        //兑换码
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_EXCHANGE_CODE, new ArrayList { RoleData.m_iRoleId, m_InputStr }, false, false);
    }

    public void HandleExchange(bool bRst, int iError)
    {
        // Success uses text "12001" and box type 1; failure looks up arrError and uses box type 2.
        string sInfo = ConfigData.GetStaticText(bRst ? "12001" : arrError[Mathf.Abs(iError)]);
		MsgBoxPanel.GetInst().ShowInfo(sInfo, null, bRst ? 1 : 2, 100);
    }

    void ShowForbidPanel(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        ShowChangePanel(6);
    }

    void OnExchangeFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(19);
        ShowChangePanel(5);
    }

	void OnQuitFun(GameObject obj)
	{
		AudioHelper.GetInst().PlayEffect(19);
	}

	void ShowChangePanel(int nType)
    {
		// The shared backdrop is always shown. Types 2 and 6 show only the backdrop with no
		// content.
		m_ChangePanel.SetActive(true);
        switch (nType)
        {
            // 改名
            case 1:
                ChangeNameRect.GetInst().Show();
                break;
            case 2:
                break;
            // 设置
            case 3:
				m_SoundTogBtn.isOn = AudioHelper.isMusicOn;
				m_VoiceTogBtn.isOn = AudioHelper.isVoiceOn;
				m_SettingCon.SetActive(true);
                break;
            // 头像
            case 4:
                ShowTitleFun();
                break;
			//礼包
			case 5:
				// The help label may have been hidden by an earlier press, so it is reset to its
				// shown position each time this view opens.
				_exchangeHelpLblTrans.localPosition = _helpLblShow;
				m_ExchangeCon.SetActive(true);
				break;
			case 6:
				break;
        }
    }

    void ShowTitleFun()
    {
		m_SelectIconCon.SetActive(true);

		// Items are built only once; after that, opening the selector just calls SetStatus on each
		// cached item.
		if(listHeroTitle.Count > 0) 
		{
			for(int i = 0; i < listHeroTitle.Count; i++)
			{
				listHeroTitle[i].SetStatus();
			}
		}
		else 
		{
		    var mNewRow = HeroData.GetHeroTitleDic();
		    foreach (var pair in mNewRow.m_Data)
		    {
				// Each key of the title table is parsed as an int id, so a non-numeric key makes
				// int.Parse throw.
				int m_HeadID = int.Parse(pair.Key);
				HeroTitleItem m_TitleItem = (HeroTitleItem)Instantiate(m_HeroTitleItem);
		
				if(RoleData.m_listTitles == null) 
				{
					m_TitleItem.SetInfo(m_HeadID, pair.Value.GetValue("SpriteName"));
				}
				else 
				{
					m_TitleItem.SetInfo(m_HeadID, pair.Value.GetValue("SpriteName"));
				}

				// Each clone of the m_HeroTitleItem template goes under m_IconParents, and its
				// scale is reset to one after reparenting.
				m_TitleItem.transform.SetParent(m_IconParents);
				m_TitleItem.transform.localScale = Vector3.one;
		
				listHeroTitle.Add(m_TitleItem);
		    }
		}
    }
    
    void OnHeroIconFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(19);
        // The listener parameter holds an index into HeroData.GetAll(); the chosen hero's iListID
        // is sent as the head id.
        int nIndex = (int)EventTriggerListener.Get(obj).parameter;

        HeroInfo mHeroInfo = HeroData.GetAll()[nIndex];
        int mHeadID = mHeroInfo.iListID;
        // 更换icon
        ArrayList mData = new ArrayList();

        mData.Add(RoleData.m_iRoleId);
        mData.Add(mHeadID);

        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_SETTING_ICON, mData, false, false);
    }

    public void ErrorNameFun(int errorType)
    {
        string mStr;
		// Codes 3 and 5 have their own texts; any other code falls back to "30147".
		if (errorType == 3)
			mStr = ConfigData.GetStaticText("30146");
		else if (errorType == 5)
			mStr = ConfigData.GetStaticText("70012");
		else
			mStr = ConfigData.GetStaticText("30147");

		MsgBoxPanel.GetInst().ShowInfo(mStr, null, 2, 100);
    }

    public void S2CRoleNameFun()
    {
        CloseChangePanel(null);
        m_NameTxt.text = RoleData.m_sRoleName;
    }

    public void S2CRoleIconFun()
    {
        ShowRoleIconFun();
        CloseChangePanel(null);
    }
    
	private void ShowRoleIconFun()
	{
		m_RoleIcon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(RoleData.sTitleSprite);
	}

	public void CloseChangePanel(GameObject obj)
	{
		// The close sound plays only if the backdrop was visible, so calls from ShowInfo and the
		// S2C handlers stay silent when nothing is open.
		if (m_ChangePanel.gameObject.activeInHierarchy)
		{
			AudioHelper.GetInst().PlayEffect(9);
		}

		// Clears the code field so the next exchange view starts empty.
		m_ExchangeInput.text = string.Empty;

		m_ChangePanel.SetActive(false);
		m_SelectIconCon.SetActive(false);
		m_SettingCon.SetActive(false);
		m_ExchangeCon.SetActive(false);
		// The rename and language panels are separate objects, so they are closed here as well.
		ChangeNameRect.GetInst().Close(null);
		SwitchLanPanel.GetInst().ClosePanel();
	}

	public void SetHeroTitle()
	{
		ShowRoleIconFun();
		// The icon is always refreshed, but sub-views close only if the title selector is open.
		if(m_SelectIconCon.gameObject.activeSelf)
		{
			CloseChangePanel(m_SelectIconCon);
		}
	}

	//按下跳出军团
	public void OnExitLegionBtn()
	{
		//显示退出军团二级弹出面板
		MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80197"),
			OnExitMsg, 0, 100, null, string.Empty, string.Empty, true, "red", 28);
		MsgBoxPanel.GetInst().ShowTitle(ConfigData.GetStaticText("80196"));
	}

	private void OnExitMsg()
	{
		// IsExitLegion is set before the request is sent; the payload is role id, legion id, role
		// id again and 5.
		LegionPanel.f_instance.IsExitLegion = true;
		ArrayList data = new ArrayList { RoleData.m_iRoleId,LegionData.Info.iId,RoleData.m_iRoleId, 5 };
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_CHANGEPLAYERRANK, data, true, false);
	}
}
