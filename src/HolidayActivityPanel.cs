/*
 * Runs the holiday lucky-draw panel. Awake builds a ring of 14 prize slots and 10 result slots and
 * wires the buttons. Open loads the current holiday's pictures, prices, points and prizes, then
 * starts a countdown that runs once a second. The draw buttons send requests to the server.
 * ShowDrawCard is a separate step: it fills the result slots from ZoneData.m_RecruitArr and runs a
 * coroutine that spins a highlight round the ring. The IsDrawCard, IsExChangeShop, IsGetAddGift
 * and IsShowAni flags are shared with the shop, gift and item scripts to block repeat requests.
 * ReClockingAnChangeHolidayState schedules showing and hiding the main-scene holiday button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using Assets.Code.UI.Common;

public class HolidayActivityPanel : MonoBehaviour
{
	#region 属性
	/// <summary>
	/// Set in Awake and exposed through f_instance, so the shop and gift row scripts reach this
	/// panel's flags and GetCurActivityId.
	/// </summary>
	static HolidayActivityPanel _inst;
	public Image _BackBtn;//返回
	public Image _DecoratImg;//上部背景
	public Text _IntegraConTxt;//积分描述
	public Button _ShopBtn;//积分商店
	public Text _ShopBtnTxt;
	public Button _AddGiftBtn;//累计礼包
	public Text _AddGiftBtnTxt;
	/// <summary>
	/// Six digit images, filled left to right by ChangeIntegral, so at most six digits can be
	/// shown.
	/// </summary>
	public List<Image> _lstValueImg = new List<Image>();//积分显示图
	public RecruitItem _RecruitItem1;
	public GameObject _goPreviewCon;
	public Transform _AwardCon1;
	public Transform _AwardCon2;

	public Image _HolidayImg;//抽卡图片
	public GameObject _goBtnCon;
	public Button _RuleBtn;//规则按钮
	public Text _RuleBtnTxt;
	public Button _FirstBtn;//一次抽卡
	public Text _FirstBtnTxt;
	public Text _FirstPriceTxt;
	public Button _ScendBtn;//十次抽卡
	public Text _ScendBtnTxt;
	public Text _ScendPriceTxt;
	public Text _TimeStaticTxt;//活动结束时间
	public Text _TimeTxt;
	/// <summary>
	/// Parents for the 14 ring slots made in Awake, so this list needs at least 14 entries.
	/// </summary>
	public List<Transform> _lstPos = new List<Transform>();//上方条目初始位置

	public List<HolidayItem> _lstItem = new List<HolidayItem>();//上方道具条目
	public List<RecruitItem> _lstRecruitItem = new List<RecruitItem>();//抽卡预览条目
	public HolidayItem _HolidayItem;//抽卡道具条目
	public ShopCon _ShopCon;
	public AddGiftCon _AddGiftCon;
	public AwardCon _AwardCon;
	public RuleCon _RuleCon;

	/// <summary>
	/// Set true when a draw request is sent and checked by the shop and gift buttons; this class
	/// never sets it back to false.
	/// </summary>
	public bool IsDrawCard { set { m_bDrawCard = value; } get { return m_bDrawCard; } }
	public bool IsExChangeShop { set { m_bIsExChangeShop = value; }get { return m_bIsExChangeShop; } }
	public bool IsGetAddGift { set { m_bGetAddGift = value; } get { return m_bGetAddGift; } }
	public bool IsShowAni { set { m_bShowAni = value; } get { return m_bShowAni; } }

	#region cfg
	private ConfigTable cfgTab;
	#endregion
	private DateTime m_StartTime;
	private DateTime m_EndTime;
	private string[] m_ArrStr;
	private TimeSpan m_tSpan;
	/// <summary>
	/// Filled in Init and compared with RoleData.GoldNum before a draw request is sent.
	/// </summary>
	private int m_iFirstBtnPrice = 0;
	private int m_iScendBtnPrice = 0;
	private bool m_bDrawCard = false;
	private bool m_bIsExChangeShop = false;
	private bool m_bGetAddGift = false;
	private bool m_bShowAni = false;
	/// <summary>
	/// Cooldown gate for both draw buttons: false for two seconds after a request, until
	/// ChangeBtnState runs.
	/// </summary>
	bool m_BtnState = true;
	public static HolidayActivityPanel f_instance
	{
		get
		{
			return _inst;
		}
	}
	#endregion

	void Awake()
	{
		_inst = this;
		// The panel starts hidden and appears only through Open.
		this.gameObject.SetActive(false);
		cfgTab = ConfigData.GetValue("HolidayInfo_Common");

		// The index order of these slots is the order the spin highlight visits them in
		// ShowDrawCardEffect.
		for (int i = 0; i < 14; i++)
		{
			HolidayItem temp = Instantiate(_HolidayItem).GetComponent<HolidayItem>();
			temp.transform.SetParent(_lstPos[i]);
			temp.transform.localScale = Vector3.one;
			temp.transform.localPosition = Vector3.zero;
			_lstItem.Add(temp);
		}

		for (int i = 0; i < 10; i++)
		{
			RecruitItem temp = Instantiate(_RecruitItem1).GetComponent<RecruitItem>();
			// Results 0–4 go under _AwardCon1 and results 5–9 under _AwardCon2. They stay hidden
			// until the animation reveals them.
			temp.transform.SetParent(i < 5 ? _AwardCon1 : _AwardCon2);
			temp.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
			temp.gameObject.SetActive(false);
			_lstRecruitItem.Add(temp);
		}

		_ShopBtn.onClick.AddListener(() => OnShopBtnFun());
		_AddGiftBtn.onClick.AddListener(() => OnAddGiftBtnFun());
		_RuleBtn.onClick.AddListener(() => OnRuleBtnFun());
		_RuleBtnTxt.text = ConfigData.GetStaticText("82030");
		_FirstBtn.onClick.AddListener(() => OnFirstBtnFun());
		_FirstBtnTxt.text = ConfigData.GetStaticText("82018");
		_ScendBtn.onClick.AddListener(() => OnScendBtnFun());
		_ScendBtnTxt.text = ConfigData.GetStaticText("82019");
		EventTriggerListener.Get(_BackBtn.gameObject).onClick = OnBackFun;
		_IntegraConTxt.text = ConfigData.GetStaticText("82014");
		_ShopBtnTxt.text = ConfigData.GetStaticText("82015");
		_AddGiftBtnTxt.text = ConfigData.GetStaticText("82016");
		_TimeStaticTxt.text = ConfigData.GetStaticText("82017");
	}
     
	#region ReClocking
	/// <summary>
	/// Finds the configured holiday with the nearest future start; min stays 0 as the marker for
	/// none found. Example: at 10:00, rows starting 12:00 and 11:00 give min = 3600 and temp =
	/// seconds to the 11:00 row's end. When no holiday lies ahead, nothing is scheduled and earlier
	/// timers stay in place.
	/// </summary>
	public void ReClockingAnChangeHolidayState()
	{
		double min = 0.0f;
		double temp = 0.0f;
		foreach (var c in cfgTab.m_Data)
		{
			DateTime satartTime = DateTime.ParseExact(cfgTab.GetValue(c.Key, "StartTime"), ActivityData.TIME_FORMAT, null);
			DateTime endTime = DateTime.ParseExact(cfgTab.GetValue(c.Key, "EndTime"), ActivityData.TIME_FORMAT, null);

			if (TimeManager.GetInst().ServerNowTime < satartTime)
			{
				if (min == 0.0f)
				{
					min = satartTime.Subtract(TimeManager.GetInst().ServerNowTime).TotalSeconds;
					temp = endTime.Subtract(TimeManager.GetInst().ServerNowTime).TotalSeconds;
				}
				else if ((satartTime - TimeManager.GetInst().ServerNowTime).TotalSeconds < min)
				{
					min = satartTime.Subtract(TimeManager.GetInst().ServerNowTime).TotalSeconds;
					temp = endTime.Subtract(TimeManager.GetInst().ServerNowTime).TotalSeconds;
				}
			}
		}

		if (min > 0)
		{
			// Cancelling first keeps repeated calls from stacking duplicate timers.
			CancelInvoke("OpenHolidayEntr");
			CancelInvoke("CloseHolidayEntr");
			min = min + 5;//为了安全起见 + 5秒 - -!!
			// Invoke takes a float, so the double seconds go through a string parse.
			Invoke("OpenHolidayEntr", float.Parse(min.ToString()));

			temp = temp + 5;//为了安全起见 + 5秒 - -!!
			Invoke("CloseHolidayEntr", float.Parse(temp.ToString()));
		}
	}

	void OpenHolidayEntr()
	{
		// Both timers re-check GetCurActivityId. This makes the button follow the actual server
		// time, not which timer fired.
		MainScenePanel.GetInst()._HolidayBtn.gameObject.SetActive(GetCurActivityId() == -1 ? false : true);//进入活动入口
	}

	void CloseHolidayEntr()
	{
		MainScenePanel.GetInst()._HolidayBtn.gameObject.SetActive(GetCurActivityId() == -1 ? false : true);//关闭活动入口
		// Chains on to the next upcoming holiday once this one closes.
		ReClockingAnChangeHolidayState();
	}
	#endregion

	//活动开启时
	public void Open()
	{
		// Init must run before the draw buttons are used, because it sets the prices they check.
		Init();
		IsShowAni = false;
		ChangeIntegral();//积分变化必须《初始化后就同步一次》
		_goBtnCon.SetActive(true);
		_goPreviewCon.SetActive(false);
		this.gameObject.SetActive(true);
		CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);
		// HolidayActivityData.HolidayId must be a key in HolidayInfo_Common, or the lookup and
		// parse fail.
		m_EndTime = DateTime.ParseExact(cfgTab.GetValue(HolidayActivityData.HolidayId.ToString(), "EndTime"), ActivityData.TIME_FORMAT, null);
		//初始化上方抽奖条目
		List<int> mArrAwardItemId = HolidayActivityData.dicAwardItemId;
		List<int> mArrAwardItemCount = HolidayActivityData.dicAwardItemCount;
		// The id and count lists are read in parallel. More than 14 entries would run past
		// _lstItem.
		for (int i = 0; i < mArrAwardItemId.Count; i++)
		{
			// The first argument is the 1-based slot number, which HolidayItem uses for its frame
			// lookup.
			_lstItem[i].SetInfo(i + 1, mArrAwardItemId[i], mArrAwardItemCount[i]);
		}
		// Starts after 0.1 seconds, then repeats every second until OnBackFun cancels it.
		InvokeRepeating("ChangeTimer", 0.1f, 1);//拿到服务器时间
	}
	#region 抽卡相关
	//展示抽卡动画
	public void ShowDrawCard()
	{
		_goBtnCon.SetActive(false);
		_goPreviewCon.SetActive(true);
		for (int i = 0; i < 10; i++)
		{
			_lstRecruitItem[i].gameObject.SetActive(false);
		}
		InitPreviweAward();

		StartCoroutine(ShowDrawCardEffect());
	}

	/// <summary>
	/// temp counts steps round the ring. No stop happens before two full laps (temp/14 &gt;= 2). A
	/// step stops on slot temp%14 when that slot's item id matches result i. It then reveals result
	/// i and waits 0.3 seconds without advancing temp, so two equal results in a row stop on the
	/// same slot. Example: the first result sits in slot 3, so the stop comes at temp 31.
	/// </summary>
	IEnumerator ShowDrawCardEffect()
	{
		IsShowAni = true;
		int coun = ZoneData.m_RecruitArr.Count;
		for (int i = 0, temp = 0; i < coun; )
		{
			//播放选中动画
			if (temp / 14 >= 2 && _lstItem[temp % 14].Id == ZoneData.m_RecruitArr[i].nItemInfo.iListID)
			{
				_lstItem[temp % 14].PlayeSelect();
				_lstRecruitItem[i].gameObject.SetActive(true);
				AudioHelper.GetInst().PlayEffect(8, 0, null, -1, 1, 0, 1, false);
				yield return new WaitForSeconds(0.3f);
				i++;
			}
			else
			{
				_lstItem[temp % 14].PlayeRunAni();
				AudioHelper.GetInst().PlayEffect(9, 0, null, -1, 1, 0, 1, false);
				temp++;
				yield return new WaitForSeconds(0.05f);
			}
		}
		// Runs after every result has been revealed; it restores the buttons and clears the
		// animation flag.
		_AwardCon.Open();
		_goBtnCon.SetActive(true);
		_goPreviewCon.SetActive(false);
		IsShowAni = false;
	}

	/// <summary>
	/// Hero results use type 2, item results use type 1, and results with neither show a
	/// replacement item found by position.
	/// </summary>
	public void InitPreviweAward()
	{
		ItemInfo itemInfo;

		for (int i = 0; i < ZoneData.m_RecruitArr.Count; i++)
		{
			RecruitItem temp = _lstRecruitItem[i];
			temp.gameObject.SetActive(false);
			RecruitInfo rInfo = ZoneData.m_RecruitArr[i];
			if (rInfo.nHeroInfo != null)
			{
				//卡牌
				temp.ShowInfo(2, rInfo.iNum, null, rInfo.nHeroInfo, 0, false);
			}
			else if (rInfo.nItemInfo != null)
			{
				//装备物品
				temp.ShowInfo(1, rInfo.iNum, rInfo.nItemInfo, null, 0, false);
			}
			else if (rInfo.nHeroInfo == null && rInfo.nItemInfo == null)
			{
				//替代物品
				RecruitInfo rInfo2 = FindReplaceItemInfo(i);
				// The icon comes from the replacement's item id, but the count still comes from
				// the original entry.
				itemInfo = ItemData.GetItemInfo(rInfo2.iItemId, false);
				temp.ShowInfo(1, rInfo.iNum, itemInfo, null, 0, false);
			}
			// Name labels are hidden in every preview slot.
			temp.m_ItemName.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns the first m_ReplaceItemArr entry whose iIndex equals the result position, or null
	/// when none matches.
	/// </summary>
	private RecruitInfo FindReplaceItemInfo(int nIndex)
	{
		RecruitInfo replaceItemInfo = null;

		RecruitInfo temp;
		for (int i = 0; i < ZoneData.m_ReplaceItemArr.Count; i++)
		{
			temp = ZoneData.m_ReplaceItemArr[i];
			if (temp.iIndex == nIndex)
			{
				replaceItemInfo = temp;
				break;
			}
		}
		return replaceItemInfo;
	}
	#endregion

	/// <summary>
	/// TimeSpan.ToString gives "d.hh:mm:ss" for a day or more and "hh:mm:ss" under a day. Splitting
	/// on '.' yields the days in [0] and the time in [1] when there are days, or just the time in
	/// [0] otherwise. Example: "2.03:00:00" shows 2 and 03:00:00.
	/// </summary>
	void ChangeTimer()
	{
		m_tSpan = m_EndTime - TimeManager.GetInst().ServerNowTime;
		m_ArrStr = m_tSpan.ToString().Split('.');
		if (m_tSpan.TotalDays < 1)
		{
			_TimeTxt.text = string.Format(ConfigData.GetStaticText("82032"), 0, m_ArrStr[0]);
		}
		else
		{
			_TimeTxt.text = string.Format(ConfigData.GetStaticText("82032"), m_ArrStr[0], m_ArrStr[1]);
		}

		// When the time runs out, the panel closes through OnBackFun, which stops this timer, and
		// the main-scene button is refreshed.
		if (m_tSpan.TotalSeconds <= 0)
		{
			OnBackFun(null);
			MainScenePanel.GetInst()._HolidayBtn.gameObject.SetActive(GetCurActivityId() == -1 ? false : true);
		}
	}

	/// <summary>
	/// Draw prices are two-step lookups: the SingleDraw and MultiDraw columns give row keys into
	/// LuckCard_Common. The price text is copied to the award view so its buttons match.
	/// </summary>
	public void Init()
	{
		_DecoratImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(cfgTab.GetValue(HolidayActivityData.HolidayId.ToString(), "Picture"));
		_HolidayImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(cfgTab.GetValue(HolidayActivityData.HolidayId.ToString(), "Picture2"));
		m_iFirstBtnPrice = int.Parse(ConfigData.GetValue("LuckCard_Common", cfgTab.GetValue(HolidayActivityData.HolidayId.ToString(), "SingleDraw"), "Number"));
		m_iScendBtnPrice = int.Parse(ConfigData.GetValue("LuckCard_Common", cfgTab.GetValue(HolidayActivityData.HolidayId.ToString(), "MultiDraw"), "Number"));
		_FirstPriceTxt.text = m_iFirstBtnPrice.ToString();
		_ScendPriceTxt.text = m_iScendBtnPrice.ToString();

		_AwardCon._FirstPriceTxt.text = _FirstPriceTxt.text;
		_AwardCon._ScendPriceTxt.text = _ScendPriceTxt.text;
	}

	/// <summary>
	/// Points are BuyCount × 100, shown as digit sprites. Example: BuyCount 37 gives "3700", so
	/// images 0–3 show 3, 7, 0, 0 and images 4–5 are hidden.
	/// </summary>
	public void ChangeIntegral()
	{
		int mNum = HolidayActivityData.BuyCount * 100;
		string temp = mNum.ToString();
		for (int i = 0; i < 6; i++)
		{
			_lstValueImg[i].gameObject.SetActive(i < temp.Length);
			if (i < temp.Length)
			{
				_lstValueImg[i].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(GetNumImg(int.Parse(temp[i].ToString())));
			}
		}
	}

	public string GetNumImg(int iNum)
	{
		return "Holiday/WSJ_" + iNum;
	}

	public void OnShopBtnFun()
	{
		// Blocked while a draw is pending or the animation runs. BeginSaveUIState runs before
		// opening so that going back returns here.
		if (IsDrawCard || IsShowAni)
		{
			return;
		}
		CSUISkipMgr.f_instance.BeginSaveUIState();
		_ShopCon.Open();
	}

	public void OnAddGiftBtnFun()
	{
		if (IsDrawCard || IsShowAni)
		{
			return;
		}
		CSUISkipMgr.f_instance.BeginSaveUIState();
		_AddGiftCon.Open();
	}

	#region 按钮功能
	/// <summary>
	/// Checks run in order: the cooldown gate, then gold, which on shortfall shows a message with
	/// GetDiamond as its callback. Only then does the two-second cooldown start and the request go
	/// out.
	/// </summary>
	public void OnFirstBtnFun()
	{
		if (m_BtnState == false)
		{
			return;
		}
		if (RoleData.GoldNum < m_iFirstBtnPrice)
		{
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30075"), GetDiamond);
			return;
		}
		Invoke("ChangeBtnState", 2);
		m_BtnState = false;
		IsDrawCard = true;
		ArrayList mData = new ArrayList { RoleData.m_iRoleId, 9, 1 };
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HOLIDAY_LUCKCARD, mData, true);
	}

	/// <summary>
	/// Same flow as OnFirstBtnFun, but it checks the ten-draw price and sends 10 in the second
	/// field.
	/// </summary>
	public void OnScendBtnFun()
	{
		if (m_BtnState == false)
		{
			return;
		}
		if (RoleData.GoldNum < m_iScendBtnPrice)
		{
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30075"), GetDiamond);
			return;
		}
		Invoke("ChangeBtnState", 2);
		m_BtnState = false;
		IsDrawCard = true;
		ArrayList mData = new ArrayList { RoleData.m_iRoleId, 10, 1 };
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HOLIDAY_LUCKCARD, mData, true);
	}

	/// <summary>
	/// Called by Invoke two seconds after a draw request; it reopens both draw buttons.
	/// </summary>
	void ChangeBtnState()
	{
		m_BtnState = true;
		CancelInvoke("ChangeBtnState");
	}
	#endregion

	#region 外部引用
	/// <summary>
	/// Returns the first config key whose window holds the server time. Both ends are exclusive.
	/// Returns -1 when no window matches.
	/// </summary>
	public int GetCurActivityId()//得到当前活动Id
	{
		foreach (var c in cfgTab.m_Data)
		{
			DateTime satartTime= DateTime.ParseExact(cfgTab.GetValue(c.Key, "StartTime"), ActivityData.TIME_FORMAT, null);
			DateTime endTime = DateTime.ParseExact(cfgTab.GetValue(c.Key, "EndTime"), ActivityData.TIME_FORMAT, null);
			if (TimeManager.GetInst().ServerNowTime > satartTime && TimeManager.GetInst().ServerNowTime < endTime)
			{
				return int.Parse(c.Key);
			}
		}
		return -1;
	}

	/// <summary>
	/// Message-box callback for too little gold: hides this panel, records it as closed, and opens
	/// the diamond purchase panel.
	/// </summary>
	void GetDiamond()
	{
		CSUISkipMgr.f_instance.BeginSaveUIState();
		this.gameObject.SetActive(false);
		CSUISkipMgr.f_instance.RecordClosedUI(this.gameObject);
		BuyDiamond.GetInst().ShowPanel(null, 0);
	}

	void OnRuleBtnFun()
	{
		CSUISkipMgr.f_instance.BeginSaveUIState();
		_RuleCon.Open();
	}

	#region Back
	/// <summary>
	/// Goes back to the previous UI state, stops the countdown and clears the animation flag.
	/// </summary>
	public void OnBackFun(GameObject go)
	{
		CSUISkipMgr.f_instance.ToLastUIState();
		CancelInvoke("ChangeTimer");
		IsShowAni = false;
	}
	#endregion
	#endregion
}
