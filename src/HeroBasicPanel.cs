/*
 * Builds and runs a hero roster for a hero screen, splitting heroes into owned, obtainable and
 * not-yet-obtainable groups and sending clicks on them to other panels. AssignItem rebuilds
 * everything: it clears the shared static lists, fills them through SingleAssign, which reuses one
 * pooled HeroItem per hero list ID from GoList, then merges and orders them in GetAllItems before
 * passing AllItems to the list builder. The static ClickedOne and m_OldClickOne hold the current
 * and previous selection. Click handlers set them, and the animation helpers compare their kind
 * strings to pick transition animations. Guide target items are captured during assignment and
 * read later by CheckGuide.
 */
using Assets.Code.Load;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroBasicPanel : MonoBehaviour
{
	/// <summary>
	/// Owned heroes, sorted by fighting capacity in GetAllItems. This list, NotGetHeroItems and
	/// CanGetHeroItems are static, so every instance shares them and AssignItem clears them all
	/// before refilling.
	/// </summary>
	public static List<HeroItem> HeroItems = new List<HeroItem>();

	public static List<HeroItem> NotGetHeroItems = new List<HeroItem>();

	public static List<HeroItem> CanGetHeroItems = new List<HeroItem>();

	/// <summary>
	/// Merged view in the order obtainable, owned, not obtained, rebuilt by GetAllItems and handed
	/// to the list builder.
	/// </summary>
	public static List<HeroItem> AllItems = new List<HeroItem>();

	public static bool ms_bIsGetNewHero = false;

	/// <summary>
	/// Assigned by other panels.
	/// </summary>
	public static HeroValues oldValues = default(HeroValues);

	public GameObject m_goHeroList;

	public GameObject m_goHeroPerfab;

	public GameObject m_goCharacter;

	public int _uItemHeight;

	public int _uLineHeight;

	public bool m_CanClickBack = true;

	public GameObject CloseBtn;

	public static bool isInitedData = false;

	/// <summary>
	/// Every item placed in the current rebuild, in assignment order, which FenListItem splits by
	/// kind into the three lists below.
	/// </summary>
	private List<GameObject> lstItem = new List<GameObject>();

	public List<GameObject> HomanlistItem = new List<GameObject>();

	public List<GameObject> TranlistItem = new List<GameObject>();

	public List<GameObject> ZhilistItem = new List<GameObject>();

	private static string m_oldHeroKind;

	/// <summary>
	/// Position of the clicked owned hero, taken from its HeroIndex; ChangeHero steps it and clamps
	/// it to HeroItems.
	/// </summary>
	public static int ClickIndex = 0;

	public static HeroItem ClickedOne;

	public static HeroItem m_OldClickOne;

	private List<HeroItem> NormalHeroList = new List<HeroItem>();

	/// <summary>
	/// Pool keyed by hero list ID. Each hero gets one HeroItem for the life of this panel; later
	/// rebuilds reactivate or hide the item instead of creating a new one.
	/// </summary>
	public Dictionary<int, HeroItem> GoList = new Dictionary<int, HeroItem>();

	public static HeroBasicPanel f_instance;

	public static HeroItem acHeroItem;

	private Transform _transform;

	private Vector3 _orgItemPos;

	private Vector3 _SpacePos = Vector3.zero;

	private float _fOrgCamY;

	public PanelTween panelTween1;

	public bool isPlayAnimator;

	public bool isUrlLink;

	private ArrayList CanGetData;

	private ArrayList NormalData;

	private ArrayList NotGetData;

	private const int Geted = 0;

	private const int NotGet = 1;

	private Transform UICam;

	private Camera ListCam;

	/// <summary>
	/// Sum over the three groups of ceil(count / 2), so 5 owned and 1 obtainable heroes give 3 + 1
	/// = 4.
	/// </summary>
	private int m_uAllItemCount;

	/// <summary>
	/// Static backing field, so the flag is shared across instances.
	/// </summary>
	private static bool getRes;

	private int typeTag;

	private ConfigTable equipTab;

	/// <summary>
	/// Hero list IDs read from config in Start; indices 0 to 3 pick the normal, second, contact and
	/// obtainable guide targets.
	/// </summary>
	private string[] GuideHeroID;

	private int NowCount;

	public GameObject CanGetGuideItem;

	public GameObject NormalGuideItem;

	public GameObject ContactGuideItem;

	public GameObject SecondGuideItem;

	/// <summary>
	/// Setting true needs ClickedOne to be non-null. It replaces the recruit queue with exactly one
	/// entry for that hero and switches the hero list panel to its message view.
	/// </summary>
	public bool GetRes
	{
		get
		{
			return getRes;
		}
		set
		{
			getRes = value;
			if (value)
			{
				EquipAcquire.BasicCtrl = false;
				ZoneData.m_RecruitArr.Clear();
				ZoneData.m_RecruitArr.Add(new RecruitInfo
				{
					nHeroInfo = ClickedOne.info
				});
				BaseData.m_bRecruitState = false;
				HeroListPanel.GetInst().UIAnimator.transform.GetChild(0).gameObject.SetActive(false);
				HeroListPanel.GetInst().RightHeroItem.Close();
				NormalHeroUIAnimator();
				HeroListPanel.GetInst().panelType = HeroListPanel.PanelType.Message;
			}
		}
	}

	/// <summary>
	/// Type filter for SingleAssign, where 0 shows every type. The setter schedules a rebuild 0.1 s
	/// later, and only when the value actually changes, so repeated clicks on the active type do
	/// nothing.
	/// </summary>
	private int TypeTag
	{
		get
		{
			return typeTag;
		}
		set
		{
			if (typeTag != value)
			{
				typeTag = value;
				Invoke("AssignItem", 0.1f);
			}
		}
	}

	/// <summary>
	/// Resets the filter through the backing field, which avoids the delayed rebuild the setter
	/// would schedule. It then passes the old filter to RefreshList so that a filtered list is
	/// rebuilt unfiltered right away.
	/// </summary>
	public void Open(bool isHaveLink = false)
	{
		SetDisplay(true, isHaveLink);
		SpCtrl();
		int oldType = typeTag;
		typeTag = 0;
		acHeroItem = null;
		RefreshList(oldType);
		CheckGuide();
	}

	/// <summary>
	/// Rebuilds when any data source has raised its dirty flag or when a filter above 0 was active,
	/// then clears all three flags. With the default -1, only the flags decide.
	/// </summary>
	public void RefreshList(int oldType = -1)
	{
		if (ItemData.isRefresh || HeroData.isRefresh || RoleData.m_Refresh || oldType > 0)
		{
			AssignItem();
			ItemData.isRefresh = false;
			HeroData.isRefresh = false;
			RoleData.m_Refresh = false;
		}
	}

	public void Close()
	{
		SetDisplay(false);
		SpCtrl();
		if (BasicAcquirePanel.GetInst() != null)
		{
			BasicAcquirePanel.GetInst().Close();
		}
	}

	private void SpCtrl()
	{
	}

	private void LabelCtrl()
	{
	}

	/// <summary>
	/// Publishes this instance through f_instance before any Start runs.
	/// </summary>
	private void Awake()
	{
		_transform = base.transform;
		CloseBtn.SetActive(false);
		f_instance = this;
	}

	/// <summary>
	/// Runs once per process, because isInitedData is static; later opens rely on RefreshList and
	/// the dirty flags instead.
	/// </summary>
	public void InitHeroList()
	{
		if (!isInitedData)
		{
			typeTag = 0;
			AssignItem();
			isInitedData = true;
			ItemData.isRefresh = false;
			HeroData.isRefresh = false;
			RoleData.m_Refresh = false;
		}
	}

	public void SetCam()
	{
		UICam = GameObject.Find("UI Root/AnchorRoot/CameraNGUI").transform;
	}

	private void Start()
	{
		LabelCtrl();
		EventTriggerListener.Get(CloseBtn).onClick += OnCloseClick;
		// Strips the brackets and splits on commas, so a config value "[11,12,13,14]" becomes the
		// four strings "11", "12", "13", "14" that int.Parse reads later.
		GuideHeroID = ConfigData.GetValue("InitValues_Common", "GUIDE_HERO_ID", "Value").Replace('[', ' ').Replace(']', ' ').Trim()
			.Split(',');
	}

	/// <summary>
	/// Selects a hero for the not-obtained message view, raising the resource bar depth when the
	/// chapter or recruit panel is showing, and then hides this panel.
	/// </summary>
	public void OnIconClick(HeroItem heroItem)
	{
		AudioHelper.GetInst().PlayEffect(19);
		HeroMsgPanel.fromType = HeroMsgPanel.FromType.NotGet;
		if (SCR_ChapterPanel.GetInst().gameObject.activeInHierarchy)
		{
			MainScenePanel.GetInst().SetResouceDepth(0, isMask: false, 10);
		}
		if (RecruitPanel.GetInst().gameObject.activeInHierarchy)
		{
			MainScenePanel.GetInst().SetResouceDepth(0, isMask: false, 32);
		}
		AudioHelper.GetInst().PlayEffect(19);
		ClickedOne = heroItem;
		HeroListPanel.GetInst().panelType = HeroListPanel.PanelType.Message;
		HeroListPanel.GetInst().msgPanel.isCanBack = false;
		Close();
	}

	private void OnTypeClick(GameObject go)
	{
		AudioHelper.GetInst().PlayEffect(6);
		// The button's parameter carries the type number, which goes through the TypeTag setter
		// and so triggers the delayed rebuild.
		TypeTag = (int)EventTriggerListener.Get(go).parameter;
	}

	/// <summary>
	/// Ignored while m_CanClickBack is false. A null go marks a close made from code, which skips
	/// the main panel's BackFromHero call.
	/// </summary>
	public void OnCloseClick(GameObject go)
	{
		if (m_CanClickBack)
		{
			MainHeroListScene.f_instance.UICamera.depth = 0f;
			OnClose(go);
			if (go != null)
			{
				MainScenePanel component = MainSceneLoader.f_instance._uiLayerA.GetComponent<MainScenePanel>();
				component.BackFromHero();
			}
			m_goCharacter.gameObject.SetActive(value: false);
			MainUIManager.f_instance.m_bMainScene = true;
			ZoneData.m_RecruitArr.Clear();
			ShowHeroSceneLoader.f_instance.m_Mask.SetActive(value: false);
			HeroListPanel.GetInst().DesAllModel(false);
		}
	}

	private void _OnClose(GameObject go)
	{
		acHeroItem = null;
		Close();
		if (EquipAcquire.PassInfoCtrl)
		{
			EquipAcquire.PassInfoCtrl = false;
		}
		if (PassInfoPanel.GetInst().gameObject.activeInHierarchy)
		{
			PassInfoPanel.GetInst().RedSignCtrl();
		}
		// Resource depth is restored only for a close that came from a button.
		if (go != null)
		{
			MainScenePanel.GetInst().SetResouceDepth(0, isMask: false, MainScenePanel.GetInst().GetResourceDepth());
		}
	}

	public void OnClose(GameObject go, bool bTween = true)
	{
		// Pops this panel off the panel stack before the shared close logic runs.
		PanelStackManager.PopPanel(_transform);
		_OnClose(go);
	}

	private void OnTypeCtrl(Image go)
	{
	}

	/// <summary>
	/// Full rebuild. The guide targets and all lists are reset first, so a target missing from this
	/// pass stays null for CheckGuide. Owned heroes are assigned before obtainable and not-obtained
	/// ones, which sets the order of lstItem.
	/// </summary>
	private void AssignItem()
	{
		m_goHeroList = HeroListPanel.GetInst().GetComponentInParent<ShowHeroSceneLoader>().m_goHeroList;
		CanGetGuideItem = null;
		NormalGuideItem = null;
		ContactGuideItem = null;
		SecondGuideItem = null;
		_SpacePos = Vector3.zero;
		lstItem.Clear();
		HomanlistItem.Clear();
		TranlistItem.Clear();
		ZhilistItem.Clear();
		HeroItems.Clear();
		NotGetHeroItems.Clear();
		CanGetHeroItems.Clear();
		NormalHeroList.Clear();
		m_uAllItemCount = 0;
		AssignNormal();
		AssignCanGet();
		AssignNotGet();
		UpdateHeroList(isGetNewHero: true);
		ListAnimation();
		FenListItem();
	}

	private void RectCtrl()
	{
	}

	/// <summary>
	/// Pushes a new list only when a hero was gained or fighting power changed, and clears the
	/// static new-hero flag either way.
	/// </summary>
	public void UpdateHeroList(bool isGetNewHero, bool isFightNumChanged = false)
	{
		if (isGetNewHero || isFightNumChanged)
		{
			GetAllItems();
			SCR_HeroList.GetInst().CreatHeroList(AllItems);
		}
		ms_bIsGetNewHero = false;
	}

	/// <summary>
	/// Sorts the owned heroes before merging, so AllItems shows obtainable heroes first, then owned
	/// heroes from strongest to weakest, then the rest, before sibling order is applied.
	/// </summary>
	private void GetAllItems()
	{
		AllItems.Clear();
		ResetItemPosition();
		for (int i = 0; i < CanGetHeroItems.Count; i++)
		{
			AllItems.Add(CanGetHeroItems[i]);
		}
		for (int j = 0; j < HeroItems.Count; j++)
		{
			AllItems.Add(HeroItems[j]);
		}
		for (int k = 0; k < NotGetHeroItems.Count; k++)
		{
			AllItems.Add(NotGetHeroItems[k]);
		}
		ResetSiBling();
	}

	/// <summary>
	/// Bubble sort of HeroItems into descending fighting capacity. For capacities 10, 30, 20, the
	/// first pass swaps twice to give 30, 20, 10, and the second pass changes nothing. Lists of 0
	/// or 1 item skip the loop.
	/// </summary>
	public void ResetItemPosition()
	{
		HeroItem value = null;
		for (int num = HeroItems.Count - 1; num > 0; num--)
		{
			for (int i = 0; i < num; i++)
			{
				if (HeroChoice.CalcFightingCapacity(HeroItems[i].Info) < HeroChoice.CalcFightingCapacity(HeroItems[i + 1].Info))
				{
					value = HeroItems[i];
					HeroItems[i] = HeroItems[i + 1];
					HeroItems[i + 1] = value;
				}
			}
		}
	}

	/// <summary>
	/// Sibling index is total − 1 − i across all three groups. With 2 owned, 1 not obtained and 1
	/// obtainable, the total is 4: owned items get 3 and 2, and the first obtainable item is then
	/// given 3.
	/// </summary>
	public void ResetSiBling()
	{
		for (int i = 0; i < HeroItems.Count; i++)
		{
			HeroItems[i].gameObject.transform.SetSiblingIndex(HeroItems.Count + NotGetHeroItems.Count + CanGetHeroItems.Count - 1 - i);
		}
		for (int j = 0; j < CanGetHeroItems.Count; j++)
		{
			CanGetHeroItems[j].gameObject.transform.SetSiblingIndex(HeroItems.Count + NotGetHeroItems.Count + CanGetHeroItems.Count - 1 - j);
		}
	}

	/// <summary>
	/// Sets the static new-hero flag when any obtainable hero exists. Obtainable items hide their
	/// level and title frame and get Star −1.
	/// </summary>
	private void AssignCanGet()
	{
		ms_bIsGetNewHero = false;
		if (HeroData.SortLocalData(b_canGet: true).Count > 0)
		{
			ms_bIsGetNewHero = true;
		}
		NowCount = 0;
		CanGetData = HeroData.SortLocalData(b_canGet: true);
		int num = 0;
		for (int i = 0; i < CanGetData.Count; i++)
		{
			HeroInfo info = (HeroInfo)CanGetData[i];
			HeroItem heroItem = SingleAssign(info);
			if (heroItem != null)
			{
				num++;
				_SpacePos = heroItem.transform.localPosition;
				heroItem.Star = -1;
				heroItem.Lv.transform.parent.gameObject.SetActive(value: false);
				heroItem.FrameTitBg.gameObject.SetActive(value: false);
				if (!CanGetHeroItems.Contains(heroItem))
				{
					CanGetHeroItems.Add(heroItem);
				}
				// The first assigned item whose ID matches the fourth configured guide ID becomes
				// the obtainable guide target.
				if (CanGetGuideItem == null && heroItem.info.iListID == int.Parse(GuideHeroID[3]))
				{
					CanGetGuideItem = heroItem.gameObject;
				}
			}
			lstItem.Add(heroItem.gameObject);
		}
		m_uAllItemCount += (int)Math.Ceiling((float)num / 2f);
	}

	/// <summary>
	/// Asks for confirmation. Only on confirm does it record the hero and send a compose request
	/// with the role ID and the hero's list ID.
	/// </summary>
	public void OnGetClick(HeroItem heroItem)
	{
		AudioHelper.GetInst().PlayEffect(19);
		MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40176"), delegate
		{
			Lock.OnClickCheckLock(48);
			ClickedOne = heroItem;
			HeroListPanel.GetInst().NotHeroUIAnimator();
			CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_COMPOSE, new ArrayList
			{
				RoleData.m_iRoleId,
				heroItem.info.iListID
			});
		}, 0);
	}

	/// <summary>
	/// Owned items get HeroIndex values 0, 1, 2… in HeroData.SortData order, before GetAllItems
	/// re-sorts the list by fighting capacity. The first three configured guide IDs pick their
	/// targets from this group.
	/// </summary>
	public void AssignNormal()
	{
		NormalData = HeroData.SortData();
		int num = 0;
		for (int i = 0; i < NormalData.Count; i++)
		{
			HeroInfo info = (HeroInfo)NormalData[i];
			HeroItem heroItem = SingleAssign(info);
			if (heroItem != null)
			{
				_SpacePos = heroItem.transform.localPosition;
				heroItem.LvBg.gameObject.SetActive(value: true);
				heroItem.FrameTitBg.gameObject.SetActive(value: true);
				if (!HeroItems.Contains(heroItem))
				{
					HeroItems.Add(heroItem);
				}
				heroItem.HeroIndex = num;
				heroItem.OnNormalClick();
				num++;
				if (NormalGuideItem == null && heroItem.info.iListID == int.Parse(GuideHeroID[0]))
				{
					NormalGuideItem = heroItem.gameObject;
				}
				if (ContactGuideItem == null && heroItem.info.iListID == int.Parse(GuideHeroID[2]))
				{
					ContactGuideItem = heroItem.gameObject;
				}
				if (SecondGuideItem == null && heroItem.info.iListID == int.Parse(GuideHeroID[1]))
				{
					SecondGuideItem = heroItem.gameObject;
				}
			}
			NormalHeroList.Add(heroItem);
			lstItem.Add(heroItem.gameObject);
		}
		m_uAllItemCount += (int)Math.Ceiling((float)num / 2f);
	}

	/// <summary>
	/// Clears the previous selection's highlight and keeps it as m_OldClickOne for the transition
	/// animation. In the Tactics panel, a hero below quality 5 only gets a message, and the old
	/// highlight stays cleared.
	/// </summary>
	public void OnNormalClick(HeroItem heroItem, bool bFirst = false)
	{
		if (ClickedOne != null)
		{
			m_OldClickOne = ClickedOne;
			ClickedOne.bgLight.SetActive(value: false);
			ClickedOne.Icon.material = null;
		}
		if (heroItem.info.iQuality < 5 && HeroListPanel.typePanelStr.Equals("Tactics"))
		{
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("70029"));
		}
		else
		{
			if (!bFirst)
			{
				AudioHelper.GetInst().PlayEffect(19);
			}
			Guide.GetInst().OnClickCheckGuide(1);
			if (SCR_ChapterPanel.GetInst().gameObject.activeInHierarchy)
			{
				MainScenePanel.GetInst().SetResouceDepth(0, isMask: false, 10);
			}
			if (RecruitPanel.GetInst().gameObject.activeInHierarchy)
			{
				MainScenePanel.GetInst().SetResouceDepth(0, isMask: false, 32);
			}
			ClickedOne = heroItem;
			ClickIndex = ClickedOne.HeroIndex;
			if (ClickedOne != null)
			{
				ClickedOne.bgLight.SetActive(value: true);
				ClickedOne.Icon.material = CSPrefabMgr.f_instance.CreateAsset<Material>("MAT_UIliuguang02");
			}
			HeroMsgPanel.fromType = HeroMsgPanel.FromType.Normal;
			HeroListPanel.GetInst().panelType = HeroListPanel.PanelType.Message;
			HeroListPanel.GetInst().msgPanel.isCanBack = false;
			Close();
			ResfeshRedPoint();
			// These three hero IDs also fire the guide effect, reopen scrolling and check their
			// lock steps.
			if (ClickedOne.info.iListID == 1004 && heroItem != null)
			{
				SCR_GuideUIEffect.ShowGuide(heroItem.gameObject);
				MainHeroListScene.f_instance.isOpenScrollHeroList(isOpenScroll: true);
				Lock.OnClickCheckLock(42);
				Lock.OnClickCheckLock(45);
				HeroListPanel.GetInst().achievePanel.CheckGuide();
			}
			if (ClickedOne.info.iListID == 1012 && heroItem != null)
			{
				SCR_GuideUIEffect.ShowGuide(heroItem.gameObject);
				MainHeroListScene.f_instance.isOpenScrollHeroList(isOpenScroll: true);
				Lock.OnClickCheckLock(57);
				Lock.OnClickCheckLock(62);
			}
			if (ClickedOne.info.iListID == 1005 && heroItem != null)
			{
				SCR_GuideUIEffect.ShowGuide(heroItem.gameObject);
				MainHeroListScene.f_instance.isOpenScrollHeroList(isOpenScroll: true);
				Lock.OnClickCheckLock(28);
				Lock.OnClickCheckLock(71);
				Lock.CheckLock(102, HeroListPanel.GetInst().postPanel.AutoEquipBtn.gameObject);
			}
			ShowHeroSceneLoader.f_instance.m_Mask.SetActive(value: false);
			// The UI animation waits 1 s on the first selection so the start animation can play,
			// and runs at once otherwise or when the panel was opened from a link.
			if (!isPlayAnimator && !isUrlLink)
			{
				Invoke("NormalHeroUIAnimator", 1f);
			}
			else
			{
				NormalHeroUIAnimator();
			}
			ClickHeroItem();
			HeroListPanel.GetInst().UIAnimator.transform.GetChild(0).gameObject.SetActive(value: false);
			AddHeroMask(heroItem);
			HeroListPanel.GetInst().contactRect.RedPointJudgeFunc(ClickedOne.info);
			// The center display comes back 1.5 s later, after the hidden child has been switched
			// off above.
			Invoke("ShowCenterPerfad", 1.5f);
		}
	}

	/// <summary>
	/// Same pattern as AssignCanGet but without a guide target; these items show no level or title
	/// frame either.
	/// </summary>
	private void AssignNotGet()
	{
		RectCtrl();
		NowCount = 0;
		int num = 0;
		NotGetData = HeroData.SortLocalData(b_canGet: false);
		for (int i = 0; i < NotGetData.Count; i++)
		{
			HeroInfo info = (HeroInfo)NotGetData[i];
			HeroItem heroItem = SingleAssign(info);
			if (heroItem != null)
			{
				num++;
				heroItem.Star = -1;
				heroItem.Lv.transform.parent.gameObject.SetActive(value: false);
				heroItem.FrameTitBg.gameObject.SetActive(value: false);
				if (!NotGetHeroItems.Contains(heroItem))
				{
					NotGetHeroItems.Add(heroItem);
				}
			}
			lstItem.Add(heroItem.gameObject);
		}
		m_uAllItemCount += (int)Math.Ceiling((float)num / 2f);
	}

	public void NotGetIconClick(HeroItem item)
	{
		if (!EquipAcquire.BasicCtrl)
		{
			AudioHelper.GetInst().PlayEffect(19);
			HeroMsgPanel.fromType = HeroMsgPanel.FromType.NotGet;
			if (SCR_ChapterPanel.GetInst().gameObject.activeInHierarchy)
			{
				MainScenePanel.GetInst().SetResouceDepth(0, isMask: false, 10);
			}
			if (RecruitPanel.GetInst().gameObject.activeInHierarchy)
			{
				MainScenePanel.GetInst().SetResouceDepth(0, isMask: false, 32);
			}
			AudioHelper.GetInst().PlayEffect(19);
			ClickedOne = item;
			HeroListPanel.GetInst().panelType = HeroListPanel.PanelType.Message;
			HeroListPanel.GetInst().msgPanel.isCanBack = false;
			Close();
		}
	}

	/// <summary>
	/// Unlike the other not-obtained handlers, this one does not check EquipAcquire.BasicCtrl. It
	/// stores the hero ID and opens the acquire panel.
	/// </summary>
	public void NotGetItemClick(HeroItem item)
	{
		AudioHelper.GetInst().PlayEffect(19);
		HeroMsgPanel.fromType = HeroMsgPanel.FromType.NotGet;
		ClickedOne = item;
		EquipAcquire.HeroId = ClickedOne.info.iListID;
		BasicAcquirePanel.GetInst().Open(true);
	}

	public void NotGetLinkClick(HeroItem item)
	{
		if (!EquipAcquire.BasicCtrl)
		{
			// A lock state of 0 or below shows a message and leaves this panel open.
			if (Lock.CheckLockState(16) <= 0)
			{
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40177"));
				return;
			}
			Close();
			AudioHelper.GetInst().PlayEffect(19);
			EquipAcquire.ToRecruit = true;
			RecruitPanel.GetInst().ShowInfo(2);
		}
	}

	/// <summary>
	/// Returns null when the item is filtered out by TypeTag, and hides any pooled item for that
	/// hero. An item that passes is created on first sight or reactivated from GoList, gets its
	/// info, and advances NowCount.
	/// </summary>
	private HeroItem SingleAssign(HeroInfo heroInfo)
	{
		equipTab = ConfigData.GetValue("HeroSubPost_Common");
		HeroItem heroItem = null;
		if (TypeTag == 0 || TypeTag == heroInfo.iType)
		{
			GameObject gameObject = null;
			if (!GoList.ContainsKey(heroInfo.iListID))
			{
				gameObject = AssignSingleItem(m_goHeroPerfab, NowCount, m_goHeroList.GetComponent<RectTransform>());
				heroItem = gameObject.GetComponent<HeroItem>();
				GoList.Add(heroInfo.iListID, heroItem);
			}
			else
			{
				heroItem = GoList[heroInfo.iListID];
				heroItem.gameObject.SetActive(value: true);
			}
			heroItem.Info = heroInfo;
			NowCount++;
		}
		else if (GoList.ContainsKey(heroInfo.iListID))
		{
			GoList[heroInfo.iListID].gameObject.SetActive(value: false);
		}
		return heroItem;
	}

	public void ResfeshRedPoint()
	{
		HeroListPanel inst = HeroListPanel.GetInst();
		inst.achievePanel.RefreshRedPoint();
		inst.propertyPanel.RefreshRedPoint();
		inst.skillPanel.RefreshRedPoint();
		inst.weaponPanel.RefreshRedPoint();
		// Needs ClickedOne to be non-null.
		inst.contactRect.RedPointJudgeFunc(ClickedOne.info);
	}

	public void ChangeHeroListRedPoint()
	{
		for (int i = 0; i < NormalHeroList.Count; i++)
		{
			NormalHeroList[i].GovPostCtrl();
		}
	}

	/// <summary>
	/// Steps the selection through HeroItems and clamps it. With 5 heroes, index 4 plus 1 stays at
	/// 4, and index 0 minus 1 stays at 0. The detail panels are then refreshed for the new hero.
	/// </summary>
	public void ChangeHero(int index)
	{
		ClickIndex += index;
		if (ClickIndex < 0)
		{
			ClickIndex = 0;
		}
		if (ClickIndex > HeroItems.Count - 1)
		{
			ClickIndex = HeroItems.Count - 1;
		}
		ClickedOne = HeroItems[ClickIndex];
		RefreshHeroData();
	}

	/// <summary>
	/// Visible sub-panels reload their data; hidden ones only refresh their red points.
	/// </summary>
	public void RefreshHeroData()
	{
		HeroListPanel inst = HeroListPanel.GetInst();
		inst.postPanel.ReGetPostRect();
		inst.characterPanel.SetData();
		if (inst.postPanel.gameObject.activeInHierarchy)
		{
			inst.postPanel.SetData();
		}
		else
		{
			inst.postPanel.RefreshRedPoint();
		}
		if (inst.achievePanel.gameObject.activeInHierarchy)
		{
			inst.achievePanel.SetData();
		}
		else
		{
			inst.achievePanel.RefreshRedPoint();
		}
		if (inst.propertyPanel.gameObject.activeInHierarchy)
		{
			inst.propertyPanel.SetData();
		}
		else
		{
			inst.propertyPanel.RefreshRedPoint();
		}
		if (inst.weaponPanel.gameObject.activeInHierarchy)
		{
			inst.weaponPanel.SetData();
		}
		else
		{
			inst.weaponPanel.RefreshRedPoint();
		}
		if (inst.skillPanel.gameObject.activeInHierarchy)
		{
			inst.skillPanel.SetData();
		}
		else
		{
			inst.skillPanel.RefreshRedPoint();
		}
	}

	/// <summary>
	/// Type 1 searches owned heroes, and Type 2 searches not-obtained heroes and then obtainable
	/// ones; any other type only clears the old highlight. With isLocal, a new HeroItem is built
	/// from local hero data instead. The new selection is not highlighted here.
	/// </summary>
	public void ChangeToHero(int HeroId, bool isLocal = false, int Type = 1)
	{
		if (ClickedOne != null)
		{
			m_OldClickOne = ClickedOne;
			ClickedOne.bgLight.SetActive(value: false);
			ClickedOne.Icon.material = null;
		}
		if (!isLocal)
		{
			if (Type == 1)
			{
				for (int i = 0; i < HeroItems.Count; i++)
				{
					if (HeroItems[i].info.iListID == HeroId)
					{
						ClickedOne = HeroItems[i];
						break;
					}
				}
				return;
			}
			if (Type != 2)
			{
				return;
			}
			for (int j = 0; j < NotGetHeroItems.Count; j++)
			{
				if (NotGetHeroItems[j].info.iListID == HeroId)
				{
					ClickedOne = NotGetHeroItems[j];
					return;
				}
			}
			for (int k = 0; k < CanGetHeroItems.Count; k++)
			{
				if (CanGetHeroItems[k].info.iListID == HeroId)
				{
					ClickedOne = CanGetHeroItems[k];
					break;
				}
			}
		}
		else
		{
			ClickedOne = new HeroItem
			{
				info = HeroData.GetLocalHeroInfo(HeroId, true)
			};
		}
	}

	public void HeroAcquired(int heroId)
	{
		// Indexing the dictionary throws KeyNotFoundException when heroId has never been assigned.
		acHeroItem = GoList[heroId];
		if (acHeroItem != null && !acHeroItem.GetBtn.activeInHierarchy)
		{
			Vector3 localPosition = ListCam.transform.localPosition;
			float b = 0f;
			if (HeroItems.Contains(acHeroItem))
			{
				// Item y is divided by 141 and rounded up to a whole step, then each step counts
				// 140. For y = −300, −2.13 rounds to −2, and the result is camera y − 280.
				int num = Mathf.Abs(Mathf.CeilToInt(acHeroItem.gameObject.transform.localPosition.y / 141f));
				b = localPosition.y - (float)(num * 140);
			}
			else
			{
				// HeroItems.Count / 2 is integer division, so 7 owned heroes give 3 before the
				// ceiling.
				int num2 = Mathf.Abs(Mathf.CeilToInt(HeroItems.Count / 2));
				int num3 = num2 + Mathf.Abs(Mathf.CeilToInt(acHeroItem.gameObject.transform.localPosition.y / 141f));
				b = localPosition.y - 41f - (float)(num3 * 140);
			}
		}
	}

	/// <summary>
	/// Only hides the close button, whatever the arguments.
	/// </summary>
	public void SetDisplay(bool isShow, bool isHaveLink = false)
	{
		CloseBtn.SetActive(value: false);
	}

	/// <summary>
	/// Clears the acquire gate, re-enables going back from the message panel, closes it and resets
	/// the resource depth to 0.
	/// </summary>
	public void LinkReset()
	{
		EquipAcquire.BasicCtrl = false;
		HeroListPanel.GetInst().msgPanel.isCanBack = true;
		HeroListPanel2nd.GetInst().gameObject.SetActive(value: true);
		HeroListPanel.GetInst().msgPanel.OnCloseAll();
		MainScenePanel.GetInst().SetResouceDepth(0, isMask: false, 0);
	}

	public void LinkResetV2()
	{
		if (!PassInfoPanel.GetInst().gameObject.activeInHierarchy)
		{
			EquipAcquire.ToAcqure = false;
			HeroListPanel.GetInst().gameObject.SetActive(value: true);
			HeroListPanel2nd.GetInst().gameObject.SetActive(value: true);
		}
	}

	/// <summary>
	/// Returns the first list ID in the owned-data order with quality 5 or above, or 0 when there
	/// is none. It needs AssignNormal to have filled NormalData first.
	/// </summary>
	public int QuestLinkPost()
	{
		for (int i = 0; i < NormalData.Count; i++)
		{
			HeroInfo heroInfo = (HeroInfo)NormalData[i];
			print(heroInfo.iListID);
			if (heroInfo.iQuality >= 5)
			{
				return heroInfo.iListID;
			}
		}
		return 0;
	}

	/// <summary>
	/// Applies each guide lock to its captured target, which may be null if that hero was not
	/// assigned. Scrolling is turned off when any check returns 2; the short-circuit stops at the
	/// first such result.
	/// </summary>
	public void CheckGuide()
	{
		Lock.CheckLock(28, SecondGuideItem);
		Lock.CheckLock(42, NormalGuideItem);
		Lock.CheckLock(45, NormalGuideItem);
		Lock.CheckLock(57, ContactGuideItem);
		Lock.CheckLock(62, ContactGuideItem);
		Lock.CheckLock(71, SecondGuideItem);
		if (CanGetGuideItem != null)
		{
			Lock.CheckLock(30, CanGetGuideItem);
		}
		if (Lock.CheckLock(28, SecondGuideItem) == 2 || Lock.CheckLock(42, NormalGuideItem) == 2 || Lock.CheckLock(45, NormalGuideItem) == 2 || Lock.CheckLock(30, CanGetGuideItem) == 2 || Lock.CheckLock(57, ContactGuideItem) == 2 || Lock.CheckLock(62, ContactGuideItem) == 2 || Lock.CheckLock(71, SecondGuideItem) == 2)
		{
			MainHeroListScene.f_instance.isOpenScrollHeroList(isOpenScroll: false);
		}
	}

	public GameObject AssignSingleItem(GameObject itemPerfab, int i, Transform parent)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(itemPerfab);
		return gameObject;
	}

	public void ListAnimation()
	{
	}

	/// <summary>
	/// Groups placed items by kind: the "单兵" kind, the "火炮" and "战车" kinds together, and the "支援"
	/// kind. An item with any other kind joins no group.
	/// </summary>
	public void FenListItem()
	{
		for (int i = 0; i < lstItem.Count; i++)
		{
			HeroInfo info = lstItem[i].GetComponent<HeroItem>().Info;
			if (info.m_sKind.Equals("单兵"))
			{
				HomanlistItem.Add(lstItem[i]);
			}
			if (info.m_sKind.Equals("火炮") || info.m_sKind.Equals("战车"))
			{
				TranlistItem.Add(lstItem[i]);
			}
			if (info.m_sKind.Equals("支援"))
			{
				ZhilistItem.Add(lstItem[i]);
			}
		}
	}

	/// <summary>
	/// Plays the kind-to-kind transition first. Only the first selection, while isPlayAnimator is
	/// false, plays the start animation and blocks input with the full mask for 0.9 s.
	/// </summary>
	public void ClickHeroItem()
	{
		ClickSeceondHero();
		if (!isPlayAnimator)
		{
			isPlayAnimator = true;
			MainScenePanel.GetInst().m_heroPanelState = true;
			MainHeroListScene.f_instance.m_MaskAll.SetActive(value: true);
			Invoke("HideAllMask", 0.9f);
			if (ClickedOne.info.m_sKind.Equals("单兵"))
			{
				MainHeroListScene.f_instance.ShowAnimator("ANI_ShowHuman@start");
			}
			if (ClickedOne.info.m_sKind.Equals("火炮") || ClickedOne.info.m_sKind.Equals("战车"))
			{
				MainHeroListScene.f_instance.ShowAnimator("ANI_ShowTank@start");
			}
			if (ClickedOne.info.m_sKind.Equals("支援"))
			{
				MainHeroListScene.f_instance.ShowAnimator("ANI_ShowZhiyuan@start");
			}
		}
	}

	/// <summary>
	/// Does nothing without a previous selection, or when both heroes share a kind group ("火炮" and
	/// "战车" count as one). Otherwise it plays the animation named for the old and new groups.
	/// </summary>
	public void ClickSeceondHero()
	{
		if (m_OldClickOne == null)
		{
			return;
		}
		if (ClickedOne.info.m_sKind.Equals("单兵"))
		{
			if (m_OldClickOne.info.m_sKind.Equals("火炮") || m_OldClickOne.info.m_sKind.Equals("战车"))
			{
				MainHeroListScene.f_instance.ShowAnimator("ANI_ShowHero@Tank_Human");
			}
		}
		if (ClickedOne.info.m_sKind.Equals("单兵") && m_OldClickOne.info.m_sKind.Equals("支援"))
		{
			MainHeroListScene.f_instance.ShowAnimator("ANI_ShowHero@Zhiyuan_Human");
		}
		if (ClickedOne.info.m_sKind.Equals("火炮") || ClickedOne.info.m_sKind.Equals("战车"))
		{
			if (m_OldClickOne.info.m_sKind.Equals("单兵"))
			{
				MainHeroListScene.f_instance.ShowAnimator("ANI_ShowHero@Human_Tank");
			}
		}
		if ((ClickedOne.info.m_sKind.Equals("火炮") || ClickedOne.info.m_sKind.Equals("战车")) && m_OldClickOne.info.m_sKind.Equals("支援"))
		{
			MainHeroListScene.f_instance.ShowAnimator("ANI_ShowHero@Zhiyuan_Tank");
		}
		if (ClickedOne.info.m_sKind.Equals("支援"))
		{
			if (m_OldClickOne.info.m_sKind.Equals("单兵"))
			{
				MainHeroListScene.f_instance.ShowAnimator("ANI_ShowHero@Human_Zhiyuan");
			}
		}
		if (ClickedOne.info.m_sKind.Equals("支援") && (m_OldClickOne.info.m_sKind.Equals("火炮") || m_OldClickOne.info.m_sKind.Equals("战车")))
		{
			MainHeroListScene.f_instance.ShowAnimator("ANI_ShowHero@Tank_Zhiyuan");
		}
	}

	/// <summary>
	/// Clearing m_OldClickOne makes the next selection skip the transition animation. The end
	/// animation matches the current hero's kind.
	/// </summary>
	public void ClickMsgBcakBtn()
	{
		m_OldClickOne = null;
		if (!(ClickedOne == null))
		{
			if (ClickedOne.info.m_sKind.Equals("单兵"))
			{
				MainHeroListScene.f_instance.ShowAnimator("ANI_ShowHuman@end");
			}
			if (ClickedOne.info.m_sKind.Equals("火炮") || ClickedOne.info.m_sKind.Equals("战车"))
			{
				MainHeroListScene.f_instance.ShowAnimator("ANI_ShowTank@end");
			}
			if (ClickedOne.info.m_sKind.Equals("支援"))
			{
				MainHeroListScene.f_instance.ShowAnimator("ANI_ShowZhiyuan@end");
			}
		}
	}

	private void NormalHeroUIAnimator()
	{
		HeroListPanel.GetInst().NormalHeroUIAnimator();
	}

	private void CanGetHeroUIAnimator()
	{
		HeroListPanel.GetInst().CanGetHeroUIAnimator();
	}

	private void ShowCenterPerfad()
	{
		HeroListPanel.GetInst().UIAnimator.SetActive(value: true);
	}

	/// <summary>
	/// Selection path for items not yet owned: it replaces the item's info with a fresh HeroInfo
	/// for the same ID, logs when the old info carried experience, and opens the character and
	/// message views directly.
	/// </summary>
	public void SuoMask(HeroItem heroItem)
	{
		if (ClickedOne != null)
		{
			m_OldClickOne = ClickedOne;
			ClickedOne.bgLight.SetActive(value: false);
			ClickedOne.Icon.material = null;
		}
		if (heroItem != null)
		{
			SCR_GuideUIEffect.ShowGuide(heroItem.gameObject);
		}
		if (heroItem.info.iListID == 1022)
		{
			MainHeroListScene.f_instance.isOpenScrollHeroList(isOpenScroll: true);
		}
		if (!isUrlLink)
		{
			AudioHelper.GetInst().PlayEffect(19);
		}
		HeroMsgPanel.fromType = HeroMsgPanel.FromType.NotGet;
		Lock.OnClickCheckLock(30);
		ClickedOne = heroItem;
		if (heroItem.info.fExp != 0f)
		{
			Debug.Log("该英雄信息有错误英雄类型   " + heroItem.heroType + "   经验值   " + heroItem.info.fExp);
		}
		ClickedOne.info = HeroInfo.New(heroItem.info.iListID);
		ClickedOne.bgLight.SetActive(value: true);
		ClickedOne.Icon.material = CSPrefabMgr.f_instance.CreateAsset<Material>("MAT_UIliuguang02");
		HeroListPanel.GetInst().characterPanel.Open();
		HeroListPanel.GetInst().msgPanel.gameObject.SetActive(value: true);
		HeroListPanel.GetInst().msgPanel.BackBtnAndBg.SetActive(value: true);
		HeroListPanel.GetInst().RightHeroItem.Open();
		HeroListPanel.GetInst().postPanel.m_csHeroEquip.Close();
		AddHeroMask(heroItem);
		ShowHeroSceneLoader.f_instance.m_Mask.SetActive(value: false);
		HeroListPanel.GetInst().msgPanel.ResetType();
		HeroListPanel.GetInst().panelType = HeroListPanel.PanelType.Message;
		// As in OnNormalClick, the UI animation is delayed 1 s only on the first selection.
		if (!isPlayAnimator)
		{
			Invoke("CanGetHeroUIAnimator", 1f);
		}
		else
		{
			CanGetHeroUIAnimator();
		}
		ClickHeroItem();
		HeroListPanel.GetInst().UIAnimator.transform.GetChild(0).gameObject.SetActive(value: true);
		Invoke("ShowCenterPerfad", 1.5f);
	}

	/// <summary>
	/// Owned heroes hide the mask for their kind and other heroes show it, so the scene looks
	/// dimmed for heroes that are not owned.
	/// </summary>
	public void AddHeroMask(HeroItem heroItem)
	{
		if (heroItem.heroType == HeroItem.HeroType.Normal)
		{
			if (heroItem.info.m_sKind.Equals("单兵"))
			{
				ShowHeroSceneLoader.f_instance.DanBingMask.SetActive(value: false);
			}
			if (heroItem.info.m_sKind.Equals("火炮") || ClickedOne.info.m_sKind.Equals("战车"))
			{
				ShowHeroSceneLoader.f_instance.ZhanCheMask.SetActive(value: false);
			}
			if (heroItem.info.m_sKind.Equals("支援"))
			{
				ShowHeroSceneLoader.f_instance.ZhiyuanMask.SetActive(value: false);
			}
		}
		else
		{
			if (heroItem.info.m_sKind.Equals("单兵"))
			{
				ShowHeroSceneLoader.f_instance.DanBingMask.SetActive(value: true);
			}
			if (heroItem.info.m_sKind.Equals("火炮") || ClickedOne.info.m_sKind.Equals("战车"))
			{
				ShowHeroSceneLoader.f_instance.ZhanCheMask.SetActive(value: true);
			}
			if (heroItem.info.m_sKind.Equals("支援"))
			{
				ShowHeroSceneLoader.f_instance.ZhiyuanMask.SetActive(value: true);
			}
		}
	}

	/// <summary>
	/// Refreshes the post state of every owned item; ChangeHeroListRedPoint does the same over the
	/// owned list kept in assignment order.
	/// </summary>
	public void AgainSetHeroPoint()
	{
		for (int i = 0; i < HeroItems.Count; i++)
		{
			HeroItems[i].GovPostCtrl();
		}
	}

	/// <summary>
	/// Called by Invoke from ClickHeroItem to lift the full-screen input mask.
	/// </summary>
	private void HideAllMask()
	{
		MainHeroListScene.f_instance.m_MaskAll.SetActive(value: false);
	}
}
