/*
 * Shows where an item can be obtained: a header card for the item chosen by the static ComposeId,
 * and a scrolling list with one row per acquire entry for that id. Open sets the mode and
 * activates the object, which fires OnEnable to fill the header. SetData then fills the header
 * again and rebuilds the list through AssignItem. Each row gets its caption and a provisional
 * button sprite from the static SetAcquire/SetIcon, then AcquireIconSet replaces the sprite,
 * decides isCanLink and colours the label. OnClick takes a row's AcquireInfo, branches on
 * iBattleType and isCanLink, records the current hero screens with CSUISkipMgr and opens the
 * matching destination panel.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Data;
using Assets.Code.UI.Common;
using DG.Tweening;
using GameLogic;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

public class BasicAcquirePanel : MonoBehaviour
{
	/// <summary>
	/// Label colours: the True pair marks rows that can link and the False pair marks the rest.
	/// </summary>
	private Color lbColorTrue = new Color(0.50980395f, 0.015686275f, 0.011764706f);

	private Color efColorTrue = new Color(0.50980395f, 0.015686275f, 0.011764706f);

	private Color lbColorFalse = new Color(0.47843137f, 0.47843137f, 0.47843137f);

	private Color efColorFalse = new Color(0.47843137f, 0.47843137f, 0.47843137f);

	public BagItem bagItem;

	public UGUIList List;

	public ScrollRect Sv;

	public GameObject _goMaskParent;

	public GameObject Mask;

	public Text m_GetDesTxt;

	public Text m_CloseTipsTxt;

	/// <summary>
	/// Table loaded from the "State_Common" config. It is static so the static SetAcquire can read
	/// it, and SetAcquire loads it itself if Start has not run yet.
	/// </summary>
	private static ConfigTable Area_Common;

	private PanelTween panelTween;

	/// <summary>
	/// Item whose sources are listed. In normal mode OnEnable and SetData overwrite it from
	/// HeroBasicPanel.ClickedOne. Otherwise it must be set before Open, and a value of 0 makes both
	/// methods return early.
	/// </summary>
	public static int ComposeId;

	private GameObject m_goMask;

	/// <summary>
	/// Set in Start, so GetInst returns null until this panel has been enabled once.
	/// </summary>
	private static BasicAcquirePanel _inst;

	/// <summary>
	/// True when opened with Open(true). It chooses where ComposeId comes from and which
	/// EquipAcquire flag OnClick raises.
	/// </summary>
	private bool m_isNormal;

	public static BasicAcquirePanel GetInst()
	{
		return BasicAcquirePanel._inst;
	}

	/// <summary>
	/// Fills only the header card: icon background, icon, name and owned count formatted into
	/// static text 81069. The list is built by SetData. This runs when Open activates the object,
	/// after m_isNormal is assigned. It also runs on the first enable before Start, where it
	/// returns if ComposeId is still 0.
	/// </summary>
	private void OnEnable()
	{
		if (this.m_isNormal && HeroBasicPanel.ClickedOne == null)
		{
			return;
		}
		if (!this.m_isNormal && BasicAcquirePanel.ComposeId == 0)
		{
			return;
		}
		if (this.m_isNormal)
		{
			BasicAcquirePanel.ComposeId = HeroBasicPanel.ClickedOne.info.iComposeId;
		}
		ItemInfo itemInfo = ItemData.GetItemInfo(BasicAcquirePanel.ComposeId, true);
		this.bagItem.background1.sprite = CSLoadAtlas.f_instance.LoadSprite(itemInfo.sIconBg);
		this.bagItem.IconName = itemInfo.sIcon;
		this.bagItem.Name = itemInfo.sDisplayName;
		this.bagItem.num1.gameObject.SetActive(true);
		this.bagItem.num1.text = string.Format(ConfigData.GetStaticText("81069"), itemInfo.iHaveNum);
	}

	private void Awake()
	{
		this.m_GetDesTxt.text = ConfigData.GetStaticText("40013");
		this.m_CloseTipsTxt.text = ConfigData.GetStaticText("80097");
	}

	/// <summary>
	/// Registers the singleton, caches the table and hooks the mask click, then hides itself so the
	/// panel stays closed until Open.
	/// </summary>
	private void Start()
	{
		BasicAcquirePanel._inst = this;
		BasicAcquirePanel.Area_Common = ConfigData.GetValue("State_Common");
		EventTriggerListener.Get(this.Mask).onClick = DoClickMask;
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Clicking the mask plays sound effect 19 and asks CSUISkipMgr to return to its last saved UI
	/// state, rather than calling Close.
	/// </summary>
	private void DoClickMask(GameObject go)
	{
		AudioHelper.GetInst().PlayEffect(19, 0f, null, -1, 1f, 0f, 1f, false);
		CSUISkipMgr.f_instance.ToLastUIState();
	}

	/// <summary>
	/// Same guards and header fill as OnEnable, followed by a full list rebuild. Open calls it
	/// after activation, so the header is written twice per Open.
	/// </summary>
	private void SetData()
	{
		if (this.m_isNormal && HeroBasicPanel.ClickedOne == null)
		{
			return;
		}
		if (!this.m_isNormal && BasicAcquirePanel.ComposeId == 0)
		{
			return;
		}
		if (this.m_isNormal)
		{
			BasicAcquirePanel.ComposeId = HeroBasicPanel.ClickedOne.info.iComposeId;
		}
		ItemInfo itemInfo = ItemData.GetItemInfo(BasicAcquirePanel.ComposeId, true);
		this.bagItem.background1.sprite = CSLoadAtlas.f_instance.LoadSprite(itemInfo.sIconBg);
		this.bagItem.IconName = itemInfo.sIcon;
		this.bagItem.Name = itemInfo.sDisplayName;
		this.bagItem.num1.gameObject.SetActive(true);
		this.bagItem.num1.text = string.Format(ConfigData.GetStaticText("81069"), itemInfo.iHaveNum);
		this.AssignItem();
	}

	/// <summary>
	/// Handles a chosen acquire row. Type 2 is refused with message 40121 while lock 9 reports
	/// &lt;= 0, before isCanLink is read. Linkable rows must then pass lock 3, mark EquipAcquire as
	/// coming from this panel, and jump by iBattleType. Each type has its own if, so only the
	/// matching branch runs. Non-linkable rows either hand type 3 to YanFaPanel.HeroLink or show a
	/// generic lock reminder.
	/// </summary>
	public void OnClick(AcquireInfo acquireInfo)
	{
		AudioHelper.GetInst().PlayEffect(19, 0f, null, -1, 1f, 0f, 1f, false);
		HeroEquipPanel.GetInst().CheckLockAcq();
		bool flag = Lock.CheckLockState(9) <= 0;
		if (acquireInfo.iBattleType == 2 && flag)
		{
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40121"), null, MsgBoxPanel.MsgBoxType.MBT_OK, 100, null, string.Empty, string.Empty, true, "white", 30);
			return;
		}
		if (acquireInfo.isCanLink)
		{
			// Lock 3 returning 0 blocks every linked jump, with the reminder taken from
			// EnterLock_Common row 3.
			if (Lock.OnClickCheckLock(3) == 0)
			{
				Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "3", "BattleID"), "0");
				return;
			}
			if (this.m_isNormal)
			{
				EquipAcquire.BasicCtrl = true;
			}
			else
			{
				EquipAcquire.FetterCtrl = true;
			}
			// Types 1 and 2 put the whole transition in a callback given to the acquire panel's
			// ToAcquireFun; none of it runs inline here.
			if (acquireInfo.iBattleType == 1 || acquireInfo.iBattleType == 2)
			{
				HeroEquipPanel.GetInst().AcquirePanel.ToAcquireFun(acquireInfo, delegate
				{
					CSUISkipMgr.f_instance.BeginSaveUIState();
					MainHeroListScene.f_instance.Close();
					this.RecordPanelState();
					// Read inside the callback, so it stores whichever hero is selected when the
					// callback runs.
					EquipAcquire.HeroId = HeroBasicPanel.ClickedOne.Info.iListID;
					if (PassInfoPanel.GetInst().gameObject.activeInHierarchy)
					{
						EquipAcquire.ZoneId = PassInfoPanel.GetInst().m_iZoneId;
						EquipAcquire.PassInfoCtrl = true;
					}
					if (HeroMsgPanel.fromType == HeroMsgPanel.FromType.Normal && HeroListPanel.GetInst().characterPanel.postViewRect.gameObject.activeInHierarchy)
					{
						HeroListPanel.GetInst().characterPanel.postViewRect.Close();
						CSUISkipMgr.f_instance.RecordClosedUI(HeroListPanel.GetInst().characterPanel.postViewRect.gameObject);
					}
					// Maps type 1 to battle type 0 and type 2 to 1, matching the iBattleType - 1
					// chapter lookups in AcquireIconSet and SetIcon. sAcquire must parse as an int
					// here, or int.Parse throws.
					SceneInit.m_iBattleType = acquireInfo.iBattleType - 1;
					PassInfoPanel.GetInst().ShowInfo(EquipAcquire.GetPassZoneId(int.Parse(acquireInfo.sAcquire)), false, false, true);
					PassInfoPanel.GetInst().m_FunBtnCon.SetActive(false);
					EquipDetails.f_instance.bToAcqure = false;
					CSUISkipMgr.f_instance.RecordClosedUI(PassInfoPanel.GetInst().m_FunBtnCon);
					MainBackBtn.f_instance.IsOpen(false);
					HeroEquipPanel.GetInst().AcquirePanel.ClosePanel();
				});
			}
			// The remaining jumps share one order. First they start saving UI state and close the
			// hero list scene. Then OnCloseHeroItem hides and records the hero item and this
			// panel, and RecordPanelState records the other hero screens. Finally the destination
			// opens.
			if (acquireInfo.iBattleType == 3)
			{
				CSUISkipMgr.f_instance.BeginSaveUIState();
				MainHeroListScene.f_instance.Close();
				this.OnCloseHeroItem();
				this.RecordPanelState();
				SceneInit.m_iBattleType = 0;
				int zId = int.Parse(acquireInfo.sAcquire);
				PassInfoPanel.GetInst().ShowInfo(zId, false, false, true);
				PassBattlePanel.GetInst().DoClosePanel();
				YanFaPanel.GetInst().ShowPanel(zId);
			}
			if (acquireInfo.iBattleType == 4)
			{
				CSUISkipMgr.f_instance.BeginSaveUIState();
				MainHeroListScene.f_instance.Close();
				this.OnCloseHeroItem();
				this.RecordPanelState();
				ShopPanel.GetInst().ShowPanel(1);
			}
			if (acquireInfo.iBattleType == 5)
			{
				CSUISkipMgr.f_instance.BeginSaveUIState();
				MainHeroListScene.f_instance.Close();
				this.OnCloseHeroItem();
				this.RecordPanelState();
				ShopPanel.GetInst().ShowPanel(2);
			}
			if (acquireInfo.iBattleType == 6)
			{
				// Type 6 checks lock 50 again at click time, even though AcquireIconSet already
				// required lock 50 to mark the row linkable.
				if (Lock.CheckLockState(50) == 0)
				{
					Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "50", "BattleID"), "0");
					return;
				}
				CSUISkipMgr.f_instance.BeginSaveUIState();
				MainHeroListScene.f_instance.Close();
				this.OnCloseHeroItem();
				this.RecordPanelState();
				ShopPanel.GetInst().ShowPanel(3);
			}
			if (acquireInfo.iBattleType == 7)
			{
				CSUISkipMgr.f_instance.BeginSaveUIState();
				MainHeroListScene.f_instance.Close();
				this.OnCloseHeroItem();
				this.RecordPanelState();
				BattleTowerPanel.GetInst().ShowInfo(false, false);
			}
			if (acquireInfo.iBattleType == 8)
			{
				CSUISkipMgr.f_instance.BeginSaveUIState();
				MainHeroListScene.f_instance.Close();
				this.OnCloseHeroItem();
				this.RecordPanelState();
				MainScenePanel.GetInst().OnSignClick();
			}
			if (acquireInfo.iBattleType == 9)
			{
				CSUISkipMgr.f_instance.BeginSaveUIState();
				MainHeroListScene.f_instance.Close();
				this.OnCloseHeroItem();
				this.RecordPanelState();
				EquipAcquire.ToAcqure = true;
				RecruitPanel.GetInst().ShowInfo(2, 1000, false);
			}
			if (acquireInfo.iBattleType == 10)
			{
				CSUISkipMgr.f_instance.BeginSaveUIState();
				MainHeroListScene.f_instance.Close();
				this.OnCloseHeroItem();
				this.RecordPanelState();
				EquipAcquire.ToAcqure = true;
				RecruitPanel.GetInst().ShowInfo(1, int.Parse(acquireInfo.sAcquire), false);
				MainBackBtn.f_instance.IsOpen(false);
				MainScenePanel.GetInst().SetResouceDepth(32, false, MainScenePanel.SortType.goodsDepth4);
			}
			// A gift row opens only if the target gift sits at or after the main gift in
			// m_ShowGiftList. For example, main at index 2 and target at index 1 gives 2 > 1, so
			// message 40209 shows and the method returns. IndexOf returns -1 for a missing id, so
			// a missing main gift never blocks. This branch saves no UI state.
			if (acquireInfo.iBattleType == 11)
			{
				List<int> m_ShowGiftList = BuyDiamond.GetInst().m_ShowGiftList;
				int num = m_ShowGiftList.IndexOf(BuyDiamond.GetInst().GetMainGiftId());
				int num2 = m_ShowGiftList.IndexOf(int.Parse(acquireInfo.sAcquire));
				if (num <= num2)
				{
					BuyDiamond.GetInst().ShowGiftInfo(int.Parse(acquireInfo.sAcquire));
				}
				else
				{
					MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40209"), null, MsgBoxPanel.MsgBoxType.MBT_OK, 100, null, string.Empty, string.Empty, true, "white", 30);
					return;
				}
			}
			if (acquireInfo.iBattleType == 12)
			{
				CSUISkipMgr.f_instance.BeginSaveUIState();
				MainHeroListScene.f_instance.Close();
				this.OnCloseHeroItem();
				this.RecordPanelState();
				ShopPanel.GetInst().ShowPanel(4);
			}
			if (acquireInfo.iBattleType == 13)
			{
				if (Lock.CheckLockState(64) == 0)
				{
					Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "64", "BattleID"), "0");
					return;
				}
				CSUISkipMgr.f_instance.BeginSaveUIState();
				MainBackBtn.f_instance.IsOpen(false);
				MainHeroListScene.f_instance.Close();
				this.OnCloseHeroItem();
				this.RecordPanelState();
				// The chapter panel opens with battle type 3, and BattleNewPanel receives the
				// weekday group from CanEnterByDay.
				SceneInit.m_iBattleType = 3;
				EquipAcquire.ToAcqure = true;
				SCR_ChapterPanel.GetInst().ShowInfo(1, false);
				BattleNewPanel.GetInst().ShowInfo(this.CanEnterByDay(), true, 0);
			}
			// In the non-normal mode, any linked jump that did not return early also closes the
			// second hero list, the fetter panel and this panel. That includes types 1 and 2,
			// whose jump runs in the callback passed to ToAcquireFun.
			if (!this.m_isNormal)
			{
				HeroListPanel2nd.GetInst().gameObject.SetActive(false);
				HeroFetterPanel.GetInst().Close();
				this.Close();
			}
		}
		else
		{
			if (acquireInfo.iBattleType == 3)
			{
				YanFaPanel.GetInst().HeroLink(acquireInfo.sAcquire);
				return;
			}
			Lock.LockRemindMsg("0", "0");
		}
	}

	/// <summary>
	/// Groups the server's current weekday into 1, 2 or 3 using DayOfWeek values (Sunday = 0
	/// through Saturday = 6). Sunday, Monday and Thursday give 1; Tuesday and Friday give 2;
	/// Wednesday and Saturday give 3. For example, a Friday has DayOfWeek 5 and returns 2. All
	/// seven values are covered, so the 0 default is never returned.
	/// </summary>
	public int CanEnterByDay()
	{
		int result = 0;
		int dayOfWeek = (int)TimeManager.GetInst().ServerNowTime.DayOfWeek;
		if (dayOfWeek == 1 || dayOfWeek == 4 || dayOfWeek == 0)
		{
			result = 1;
		}
		if (dayOfWeek == 2 || dayOfWeek == 5)
		{
			result = 2;
		}
		if (dayOfWeek == 3 || dayOfWeek == 6)
		{
			result = 3;
		}
		return result;
	}

	/// <summary>
	/// Adds one row. SetAcquire runs first and sets a provisional icon and isCanLink through
	/// SetIcon. AcquireIconSet then replaces both, so its result is what the row shows and what
	/// OnClick later reads from the shared AcquireInfo.
	/// </summary>
	private void AssignItem(AcquireInfo acquireInfo)
	{
		GameObject gameObject = this.List.Append();
		AcquireItem component = gameObject.GetComponent<AcquireItem>();
		BasicAcquirePanel.SetAcquire(acquireInfo, component, true);
		this.AcquireIconSet(acquireInfo, component.Icon, component.Name);
		component.AddClickListener(acquireInfo);
	}

	/// <summary>
	/// Rebuilds the list for ComposeId. Entries from EquipAcquireData come first, then the local
	/// item's AcquireInfos if present. Nothing is de-duplicated, so a source listed in both appears
	/// twice. The list is hidden while rows are appended and shown again at the end.
	/// </summary>
	private void AssignItem()
	{
		this.List.Clear();
		this.List.ShowOrHide(false);
		ItemInfo localItemInfo = ItemData.GetLocalItemInfo(BasicAcquirePanel.ComposeId);
		List<AcquireInfo> acquireDataByID = Assets.Code.Data.EquipAcquireData.GetAcquireDataByID(BasicAcquirePanel.ComposeId);
		for (int i = 0; i < acquireDataByID.Count; i++)
		{
			this.AssignItem(acquireDataByID[i]);
		}
		if (localItemInfo != null && localItemInfo.AcquireInfos != null)
		{
			for (int j = 0; j < localItemInfo.AcquireInfos.Length; j++)
			{
				this.AssignItem(localItemInfo.AcquireInfos[j]);
			}
		}
		this.List.ShowOrHide(true);
	}

	/// <summary>
	/// Decides whether a row can link, and sets its icon sprite and label colour. isCanLink is
	/// cleared first. A non-numeric sAcquire returns at once, leaving isCanLink false and the label
	/// colour unchanged. Chapter lookups use iBattleType - 1, so type 1 looks up battle type 0.
	/// </summary>
	private void AcquireIconSet(AcquireInfo acquireInfo, Image acquireIcon, Text acquireLb)
	{
		acquireInfo.isCanLink = false;
		string sprite_Name = string.Empty;
		Color color = this.lbColorFalse;
		Color color2 = this.efColorFalse;
		int num;
		if (!int.TryParse(acquireInfo.sAcquire, out num))
		{
			return;
		}
		ChaperInfo chaperInfo = BattleData.GetChaperInfo(num, acquireInfo.iBattleType - 1);
		if (acquireInfo.iBattleType == 1)
		{
			if (chaperInfo == null)
			{
				sprite_Name = "BattleUI/TB_putonghui";
				color = this.lbColorFalse;
				color2 = this.efColorFalse;
			}
			else
			{
				sprite_Name = "BattleUI/TB_putong";
				color = this.lbColorTrue;
				color2 = this.efColorTrue;
				acquireInfo.isCanLink = true;
			}
		}
		else if (acquireInfo.iBattleType == 2)
		{
			// Elite rows need both the elite chapter and the same id found as a type-0 chapter
			// with at least one star.
			ChaperInfo chaperInfo2 = BattleData.GetChaperInfo(num, 0);
			if (chaperInfo != null && chaperInfo2 != null && chaperInfo2.iStar > 0)
			{
				sprite_Name = "BattleUI/TB_jingying";
				acquireInfo.isCanLink = true;
			}
			else
			{
				sprite_Name = "BattleUI/TB_jingyinghui";
			}
		}
		else if (acquireInfo.iBattleType == 3)
		{
			if (chaperInfo == null)
			{
				sprite_Name = "BattleUI/TB_choukahui";
			}
			else if (chaperInfo.iStar != 0)
			{
				sprite_Name = "BattleUI/TB_chouka";
				acquireInfo.isCanLink = true;
			}
		}
		else if (acquireInfo.iBattleType == 10)
		{
			sprite_Name = "BattleUI/TB_chouka";
		}
		// Types 4 to 13, except 7, become linkable from their own lock states; type 12 uses
		// LegionData.m_bHaveLegion, and type 11 is always linkable. This test can only set
		// isCanLink, never clear it.
		if ((acquireInfo.iBattleType == 4 && Lock.CheckLockState(16) > 0) || (acquireInfo.iBattleType == 5 && Lock.CheckLockState(20) > 0) || (acquireInfo.iBattleType == 6 && Lock.CheckLockState(50) > 0) || (acquireInfo.iBattleType == 8 && Lock.CheckLockState(24) > 0) || (acquireInfo.iBattleType == 9 && Lock.CheckLockState(15) > 0) || (acquireInfo.iBattleType == 10 && Lock.CheckLockState(17) > 0) || acquireInfo.iBattleType == 11 || (acquireInfo.iBattleType == 12 && LegionData.m_bHaveLegion) || (acquireInfo.iBattleType == 13 && Lock.CheckLockState(64) > 0))
		{
			acquireInfo.isCanLink = true;
		}
		// These types take their sprite from the final isCanLink, overriding any sprite chosen
		// above.
		if (acquireInfo.iBattleType == 4 || acquireInfo.iBattleType == 5 || acquireInfo.iBattleType == 6 || acquireInfo.iBattleType == 12)
		{
			if (acquireInfo.isCanLink)
			{
				sprite_Name = "BattleUI/TB_chouka";
			}
			else
			{
				sprite_Name = "BattleUI/TB_choukahui";
			}
		}
		if (acquireInfo.iBattleType == 13)
		{
			if (acquireInfo.isCanLink)
			{
				sprite_Name = "BattleUI/TB_putong";
			}
			else
			{
				sprite_Name = "BattleUI/TB_putonghui";
			}
		}
		acquireIcon.sprite = CSLoadAtlas.f_instance.LoadSprite(sprite_Name);
		// The label colour follows the final isCanLink, replacing the colours picked inside the
		// type branches above.
		if (acquireInfo.isCanLink)
		{
			color = this.lbColorTrue;
			color2 = this.efColorTrue;
		}
		else
		{
			color = this.lbColorFalse;
			color2 = this.efColorFalse;
		}
		acquireLb.color = color;
	}

	/// <summary>
	/// Writes the row caption and, when isChangeIcon is true, a provisional icon via SetIcon. Types
	/// 1 and 2 use a static-text prefix (81035 for type 1, 81036 otherwise) plus the pass name.
	/// Other types use a fixed static text, or for type 3 the chapter name from Area_Common in a
	/// format string.
	/// </summary>
	public static void SetAcquire(AcquireInfo acquireInfo, AcquireItem acquireItem, bool isChangeIcon = true)
	{
		int num = 0;
		string text = (acquireInfo.iBattleType != 1) ? ConfigData.GetStaticText("81036") : ConfigData.GetStaticText("81035");
		string text2 = string.Empty;
		if (acquireInfo.iBattleType == 1 || acquireInfo.iBattleType == 2)
		{
			if (int.TryParse(acquireInfo.sAcquire, out num))
			{
				text2 = EquipAcquire.GetPassName(num);
			}
		}
		if (acquireInfo.iBattleType == 3)
		{
			// Loaded here as well as in Start, because this public static method may run before
			// this panel's Start.
			if (BasicAcquirePanel.Area_Common == null)
			{
				BasicAcquirePanel.Area_Common = ConfigData.GetValue("State_Common");
			}
			// Type 3 uses int.Parse, which throws on a non-numeric sAcquire before the TryParse
			// fallback below is reached.
			int zId = int.Parse(acquireInfo.sAcquire);
			string text3 = BasicAcquirePanel.Area_Common.GetValue(zId.ToString(), "ChaperName");
			if (text3 == null)
			{
				text3 = string.Empty;
			}
			text2 = string.Format("{0}•名仕", text3);
		}
		if (acquireInfo.iBattleType == 4)
		{
			text2 = ConfigData.GetStaticText("40161");
		}
		if (acquireInfo.iBattleType == 5)
		{
			text2 = ConfigData.GetStaticText("40162");
		}
		if (acquireInfo.iBattleType == 6)
		{
			text2 = ConfigData.GetStaticText("40163");
		}
		if (acquireInfo.iBattleType == 7)
		{
			text2 = ConfigData.GetStaticText("40164");
		}
		if (acquireInfo.iBattleType == 8)
		{
			text2 = ConfigData.GetStaticText("40165");
		}
		if (acquireInfo.iBattleType == 9)
		{
			text2 = ConfigData.GetStaticText("40166");
		}
		if (acquireInfo.iBattleType == 10)
		{
			text2 = ConfigData.GetStaticText("40167");
		}
		if (acquireInfo.iBattleType == 11)
		{
			text2 = ConfigData.GetStaticText("40168");
		}
		if (acquireInfo.iBattleType == 12)
		{
			text2 = ConfigData.GetStaticText("80027");
		}
		if (acquireInfo.iBattleType == 13)
		{
			text2 = ConfigData.GetStaticText("80032");
		}
		// A non-numeric sAcquire is shown as-is. Otherwise the prefix is joined only for types 1
		// and 2. For example, type 2 with pass name P becomes "<81036 text> • P", while type 5
		// shows just the 40162 text.
		if (!int.TryParse(acquireInfo.sAcquire, out num))
		{
			acquireItem.Name.text = acquireInfo.sAcquire;
		}
		else
		{
			acquireItem.Name.text = ((text != string.Empty && acquireInfo.iBattleType < 3) ? string.Format("{0} • {1}", text, text2) : text2);
		}
		if (isChangeIcon)
		{
			BasicAcquirePanel.SetIcon(acquireInfo, num, acquireItem);
		}
	}

	/// <summary>
	/// Sets a provisional isCanLink and a common button sprite, using the unavailable variant when
	/// the row cannot link. acquireId is the value parsed by SetAcquire, which is 0 when parsing
	/// failed.
	/// </summary>
	public static void SetIcon(AcquireInfo acquireInfo, int acquireId, AcquireItem acquireItem)
	{
		acquireInfo.isCanLink = false;
		ChaperInfo chaperInfo = BattleData.GetChaperInfo(acquireId, acquireInfo.iBattleType - 1);
		if (acquireInfo.iBattleType == 1 && chaperInfo != null)
		{
			acquireInfo.isCanLink = true;
		}
		if (acquireInfo.iBattleType == 2)
		{
			// Rounds the id down to its thousand, e.g. 12345 gives 12 * 1000 = 12000, and reads
			// EliteChaperConditions for that row. A non-numeric or missing value makes int.Parse
			// throw. A positive result names a type-0 chapter that must exist with stars while
			// lock 9 is above 0.
			int num = Mathf.FloorToInt((float)acquireId * 1f / 1000f) * 1000;
			int num2 = int.Parse(ConfigData.GetValue("State_Common", num.ToString(), "EliteChaperConditions"));
			ChaperInfo chaperInfo2 = BattleData.GetChaperInfo(num2, 0);
			bool flag = Lock.CheckLockState(9) <= 0;
			if ((num2 <= 0 && chaperInfo != null) || (num2 > 0 && chaperInfo2 != null && chaperInfo2.iStar > 0 && !flag))
			{
				acquireInfo.isCanLink = true;
			}
			// Applied after the enabling test, so a missing chapter, a missing condition chapter
			// or lock 9 <= 0 clears a link set just above.
			if ((num2 <= 0 && chaperInfo == null) || (num2 > 0 && (chaperInfo == null || chaperInfo2 == null)) || flag)
			{
				acquireInfo.isCanLink = false;
			}
		}
		if (acquireInfo.iBattleType == 3)
		{
			// Type 3 links only when lock 27 is above 0 and YanFaPanel reports state 2 for the
			// parsed id.
			int num3 = int.Parse(acquireInfo.sAcquire);
			bool flag2 = Lock.CheckLockState(27) <= 0;
			int num4 = YanFaPanel.GetInst().CheckState(num3);
			bool flag3 = YanFaPanel.GetInst() != null && num4 == 2;
			if (!flag2 && flag3)
			{
				acquireInfo.isCanLink = true;
			}
		}
		if (acquireInfo.iBattleType == 12)
		{
			MonoBehaviour.print(LegionData.m_bHaveLegion);
		}
		if ((acquireInfo.iBattleType == 4 && Lock.CheckLockState(16) > 0) || (acquireInfo.iBattleType == 5 && Lock.CheckLockState(20) > 0) || (acquireInfo.iBattleType == 6 && Lock.CheckLockState(50) > 0) || (acquireInfo.iBattleType == 8 && Lock.CheckLockState(24) > 0) || (acquireInfo.iBattleType == 9 && Lock.CheckLockState(16) > 0) || (acquireInfo.iBattleType == 10 && Lock.CheckLockState(18) > 0) || acquireInfo.iBattleType == 11 || (acquireInfo.iBattleType == 12 && LegionData.m_bHaveLegion) || (acquireInfo.iBattleType == 13 && Lock.CheckLockState(64) > 0))
		{
			acquireInfo.isCanLink = true;
		}
		acquireItem.Icon.sprite = ((!acquireInfo.isCanLink) ? CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01_bukeyong") : CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01"));
	}

	/// <summary>
	/// m_isNormal is stored before SetActive because activation runs OnEnable, which reads it. The
	/// panel is recorded as opened with CSUISkipMgr, and SetData then builds the list.
	/// </summary>
	public void Open(bool isNormal = true)
	{
		this.m_isNormal = isNormal;
		base.gameObject.SetActive(true);
		CSUISkipMgr.f_instance.RecordOpenedUI(base.gameObject);
		if (this.m_goMask != null)
		{
			this.m_goMask.SetActive(true);
		}
		this.SetData();
	}

	public void Close()
	{
		base.gameObject.SetActive(false);
		if (this.m_goMask != null)
		{
			this.m_goMask.SetActive(false);
		}
	}

	/// <summary>
	/// Records hero-screen panels as closed with CSUISkipMgr. The message panel is always recorded,
	/// and the rest only if active. One tab panel is chosen by HeroListPanel.typePanelStr:
	/// "GoverPost" or empty, "Skill", or "Achieve". It only records and hides nothing, then
	/// finishes by recording the equip-related panels.
	/// </summary>
	public void RecordPanelState()
	{
		CSUISkipMgr.f_instance.RecordClosedUI(HeroListPanel.GetInst().msgPanel.gameObject);
		if (HeroListPanel.GetInst().postPanel.gameObject.activeSelf)
		{
			CSUISkipMgr.f_instance.RecordClosedUI(HeroListPanel.GetInst().postPanel.gameObject);
			CSUISkipMgr.f_instance.RecordClosedUI(HeroListPanel.GetInst().postPanel.m_csHeroEquip.gameObject);
		}
		if (HeroListPanel.typePanelStr.Equals("GoverPost") || HeroListPanel.typePanelStr.Equals(string.Empty))
		{
			CSUISkipMgr.f_instance.RecordClosedUI(HeroListPanel.GetInst().characterPanel.gameObject);
		}
		else if (HeroListPanel.typePanelStr.Equals("Skill"))
		{
			CSUISkipMgr.f_instance.RecordClosedUI(HeroListPanel.GetInst().skillPanel.gameObject);
		}
		else if (HeroListPanel.typePanelStr.Equals("Achieve"))
		{
			CSUISkipMgr.f_instance.RecordClosedUI(HeroListPanel.GetInst().achievePanel.gameObject);
		}
		if (HeroListPanel.GetInst().RightHeroItem.gameObject.activeSelf)
		{
			CSUISkipMgr.f_instance.RecordClosedUI(HeroListPanel.GetInst().RightHeroItem.gameObject);
		}
		if (HeroListPanel.GetInst().m_TacticsPanel.gameObject.activeSelf)
		{
			CSUISkipMgr.f_instance.RecordClosedUI(HeroListPanel.GetInst().m_TacticsPanel.gameObject);
		}
		if (HeroListPanel.GetInst().m_tacticsPanel.gameObject.activeSelf)
		{
			CSUISkipMgr.f_instance.RecordClosedUI(HeroListPanel.GetInst().m_tacticsPanel.gameObject);
		}
		if (HeroListPanel.GetInst().contactRect.gameObject.activeSelf)
		{
			CSUISkipMgr.f_instance.RecordClosedUI(HeroListPanel.GetInst().contactRect.gameObject);
		}
		if (HeroListPanel.GetInst().RightContatRect.gameObject.activeSelf)
		{
			CSUISkipMgr.f_instance.RecordClosedUI(HeroListPanel.GetInst().RightContatRect.gameObject);
		}
		this.RecordEquip();
	}

	/// <summary>
	/// Records each of these only while active: the second hero list, the equip panel with its
	/// acquire panel, the post tool panel with its mask, and this panel. Branches that call
	/// OnCloseHeroItem first have already hidden this panel, so it is not recorded a second time
	/// here.
	/// </summary>
	public void RecordEquip()
	{
		if (HeroListPanel2nd.GetInst().gameObject.activeSelf)
		{
			CSUISkipMgr.f_instance.RecordClosedUI(HeroListPanel2nd.GetInst().gameObject);
		}
		if (HeroEquipPanel.GetInst().gameObject.activeSelf)
		{
			CSUISkipMgr.f_instance.RecordClosedUI(HeroEquipPanel.GetInst().gameObject);
			CSUISkipMgr.f_instance.RecordClosedUI(HeroEquipPanel.GetInst().AcquirePanel.gameObject);
		}
		if (HeroPostToolPanel.GetInst().gameObject.activeSelf)
		{
			CSUISkipMgr.f_instance.RecordClosedUI(HeroPostToolPanel.GetInst().gameObject);
			CSUISkipMgr.f_instance.RecordClosedUI(HeroPostToolPanel.GetInst().m_goMask.gameObject);
		}
		if (BasicAcquirePanel.GetInst().gameObject.activeSelf)
		{
			CSUISkipMgr.f_instance.RecordClosedUI(BasicAcquirePanel.GetInst().gameObject);
		}
	}

	/// <summary>
	/// Unlike RecordPanelState, this hides what it records: the right hero item and this panel,
	/// each only if active. It goes through GetInst, so it acts on the registered instance.
	/// </summary>
	public void OnCloseHeroItem()
	{
		if (HeroListPanel.GetInst().RightHeroItem.gameObject.activeSelf)
		{
			HeroListPanel.GetInst().RightHeroItem.gameObject.SetActive(false);
			CSUISkipMgr.f_instance.RecordClosedUI(HeroListPanel.GetInst().RightHeroItem.gameObject);
		}
		if (BasicAcquirePanel.GetInst().gameObject.activeSelf)
		{
			BasicAcquirePanel.GetInst().gameObject.SetActive(false);
			CSUISkipMgr.f_instance.RecordClosedUI(BasicAcquirePanel.GetInst().gameObject);
		}
	}
}
