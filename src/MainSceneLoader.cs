/*
 * Builds the main scene's UI, then opens whichever panel the static flags ask for. AwakeInit gets
 * a scale factor from SetAnchor and starts the _LoadUI coroutine. When the factor is not 1, it
 * also resizes both UI cameras and moves the scene camera. _LoadUI creates the panels in stages,
 * each gated on LoadingScene's progress reaching a new target, and then calls ShowPanel. ShowPanel
 * routes to at most one panel from an else-if chain, runs the army, recruit and fetter blocks
 * independently, and then clears most flags so they act once.
 */
using UnityEngine;
using System.Collections;
using Assets.Code.Framework;
using Assets.Code.Load;
using Assets.Code.UI.Common;

/// <summary> 
/// 主场景的资源管理类(挂载在主场景节点上)。
/// </summary>
public class MainSceneLoader : SceneLoaderBase
{
    //打开某界面的bool标识
    public static bool IsShowMap = false;
    public static bool IsShowRecruit = false;
    public static bool IsShowPVP = false;
    public static bool IsShowEBI = false;
    public static bool IsShowTower = false;
    /// <summary>
    /// Not cleared by ResetState; GetMapState reads it to decide how many saved UI states to step
    /// back and whether to click a hero.
    /// </summary>
    public static bool IsLinkFrom = false;
    public static bool IsShowHeroList = false;
    public static bool IsShowQuestPanel = false;
    /// <summary>
    /// This flag and IsShowRecruitPanel are cleared only inside their own ShowPanel blocks, not by
    /// ResetState.
    /// </summary>
    public static bool IsShowArmyPanel = false;
    public static bool IsShowRecruitPanel = false;
    public static bool IsShowFetterPanel = false;

    /// <summary>
    /// In GetRecruitState, 0 opens RecruitPanel in mode 2 and any other value opens mode 1;
    /// ResetState leaves it unchanged.
    /// </summary>
    public static int iRecruitType = 0;

    public static bool temp1 = false;


    /// <summary>
	/// 第一层UI摄像机
	/// </summary>
    public Transform Cam1;
	/// <summary>
	/// 第二层UI摄像机
	/// </summary>
    public Transform Cam2;
	/// <summary>
	/// 第一层UI渲染节点（全局UI）
	/// </summary>
	public Transform _uiLayerA;
	/// <summary>
	/// 第二层UI渲染节点
	/// </summary>
	public Transform _uiLayerB;
	/// <summary>
	/// 第三层UI渲染节点
	/// </summary>
	public Transform _uiLayerC;
	/// <summary>
	/// 第四层UI渲染节点
	/// </summary>
	public Transform _uiLayerD;
	/// <summary>
	/// 场景摄像机
	/// </summary>
	public Camera SceneCam;

	/// <summary>
	/// Loader实例
	/// </summary>
	static private MainSceneLoader ms_instance;

	/// <summary>
	/// The static instance is assigned here rather than in AwakeInit, so f_instance is null until
	/// this component's Start has run; ShowPanel reaches _uiLayerA through f_instance.
	/// </summary>
	void Start()
	{
		ms_instance = this;
	}

	/// <summary>
	/// Loader实例
	/// </summary>
	static public MainSceneLoader f_instance{
		get{ return ms_instance; }
	}

    #region ---Methods---
    #region ---Public---
    protected override void AwakeInit()
    {
		// SetAnchor may overwrite multiply through the ref parameter; a value still exactly 1.0
		// leaves the cameras untouched.
		float multiply = 1.0f;
		SetAnchor (ref multiply);
        // LoadUI only starts a coroutine, so panel creation follows the loading progress and is
        // not tied to the camera changes below.
        LoadUI(Cam1, Cam2);
		if (multiply != 1.0f)
		{
			// Both UI cameras get the same orthographic size, equal to the factor itself.
			Cam1.GetComponent<Camera>().orthographicSize = multiply;
			Cam2.GetComponent<Camera>().orthographicSize = multiply;
			// The scene camera's y moves by (multiply-1)*multiply*0.48: for multiply 1.25 that is
			// 0.25*1.25*0.48 = 0.15 upward, and a factor below 1 moves it down.
			Vector3 pos = SceneCam.transform.localPosition;
			SceneCam.transform.localPosition = new Vector3(pos.x, pos.y + (multiply-1) * multiply * 0.48f, pos.z);
		}
		// The scene camera is handed to PanelStackManager whether or not the factor changed.
		PanelStackManager.SetSceneCam(SceneCam);

    }
	#endregion
	#region ---Private---

	/// <summary>
	/// 释放场景资源
	/// </summary>
    override protected void Destroyed()
    {
        // Runs on teardown: empties PanelStackManager's stack, then asks Unity to free assets with
        // no remaining references.
        PanelStackManager.ClearStack();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Overrides the base hook by starting _LoadUI as a coroutine on this component and passing the
    /// cameras on.
    /// </summary>
    protected override void LoadUI(Transform cam1 = null, Transform cam2 = null)
    {
        StartCoroutine(_LoadUI(cam1, cam2));
    }

    IEnumerator _LoadUI(Transform cam1 = null, Transform cam2 = null)
    {
        // Each stage sets a progress target, then waits one frame at a time until
        // LoadingScene.m_fProgress reaches it. This coroutine never writes m_fProgress, so if the
        // progress stops short, the remaining panels are never created.
        LoadingScene.m_fProgressTar = 0.2f;
        while (LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
        {
            yield return new WaitForEndOfFrame();
        }
        // The message box is reset to its local origin before any panel is built.
        MsgBoxPanel.GetInst().m_Transform.localPosition = Vector3.zero;
        // Each call passes a prefab name, a position whose only varying part is z, and the parent
        // layer; this first stage parents everything to _uiLayerB.
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PassInfoPanel", new Vector3(0, 0, -3000), _uiLayerB);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("QuestRemindPanel", new Vector3(0, 0, 0), _uiLayerB);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("NoLegionPanel", new Vector3(0, 0, -2100), _uiLayerB);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("LegionPanel", new Vector3(0, 0,  -2100), _uiLayerB);
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PRE_ChapterPanel", new Vector3(0, 0,  - 2100), _uiLayerB);
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("CapitalWarPanel", new Vector3(0, 0,  -3000), _uiLayerB);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("AwardPanel", new Vector3(0, 0, -3000), _uiLayerB);
		// The recruit award panel goes through SCR_AsyncLoadUIMgr instead of CSPrefabMgr.
		SCR_AsyncLoadUIMgr.f_instance.LoadRecruitAwardPanel();
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PRE_HundredAwardPanel", new Vector3(0, 0, 0), _uiLayerB);
        // Main scene effects are loaded only when CSPhoneLevel reports ePL_High.
        if (CSPhoneLevel.f_ePhoneLevel == PhoneLevel.ePL_High)
        {
            SCR_AsyncLoadUIMgr.f_instance.LoadMainSceneEffect();
        }
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("TroopsFirstPanel", new Vector3(0, 0, 0), _uiLayerB);
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PRE_PvPPanel", new Vector3(0, 0, -4700), _uiLayerB);
		// Targets rise 0.2, 0.3, 0.4, 0.6, 0.7, 0.8, 0.9 and then 1, so panels appear in seven
		// batches between waits.
		LoadingScene.m_fProgressTar = 0.3f;
		while(LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
		{
			yield return new WaitForEndOfFrame();
		}
		// This stage parents its panels to _uiLayerC instead of _uiLayerB.
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PlayerMoneyInfo", new Vector3(0, 0, -4400), _uiLayerC);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("LegionMgrPanel", new Vector3(0, 0,  - 2100), _uiLayerC);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("BattleDataPanel", Vector3.zero, _uiLayerC);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("RankPanel", new Vector3(0, 0, 0), _uiLayerC);
		LoadingScene.m_fProgressTar = 0.4f;
		while(LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
		{
			yield return new WaitForEndOfFrame();
		}
		// This stage mixes layers: BattleNewPanel and BattlePanel go under _uiLayerB, and the rest
		// under _uiLayerC.
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("MainBattleNewPanel", new Vector3(0, 0, -2100), _uiLayerC);
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("YanFaPanel", new Vector3(0, 0, -2100), _uiLayerC);
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("ZhiLiPanel", new Vector3(0, 0, -2100), _uiLayerC);
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("ZhengShouPanel", new Vector3(0, 0, -2100), _uiLayerC);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("BattleNewPanel", new Vector3(0, 0, - 2100), _uiLayerB);
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("BattlePanel", new Vector3(0, 0, -3600), _uiLayerB);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("HeroChoicePanel", new Vector3(0, 0, - 4800), _uiLayerC);
		LoadingScene.m_fProgressTar = 0.6f;
		while(LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
		{
			yield return new WaitForEndOfFrame();
		}
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("RoleInfoPanel", new Vector3(0, 0, -3300), _uiLayerB);
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PRE_Account", new Vector3(0, 0, -3300), _uiLayerB);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("RecruitPanel", Vector3.zero, _uiLayerB);
		LoadingScene.m_fProgressTar = 0.7f;
		while(LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
		{
			yield return new WaitForEndOfFrame();
		}
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PRE_UMailPanel", new Vector3(0, 0, -4700), _uiLayerB);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("HeroFetterPanel", new Vector3(0, 0, -4700), _uiLayerB);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("ActivityPanel", new Vector3(0, 0, 0), _uiLayerB);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("EightFigurePanel", new Vector3(0, 0, 0), _uiLayerB);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PRE_ShopPanel", new Vector3(0, 0, -4700), _uiLayerB);
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PRE_QuestPanel", new Vector3(0, 0, 0), _uiLayerB);
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PRE_BagPanel", new Vector3(0, 0, -4700), _uiLayerB);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("BuyDiamondPanel", new Vector3(0, 0, 0), _uiLayerB);
		LoadingScene.m_fProgressTar = 0.8f;
		while(LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
		{
			yield return new WaitForEndOfFrame();
		}
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PRE_ChatPanel", new Vector3(0, 0, -4700), _uiLayerC);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("DiamondToResPanel", new Vector3(0, 0, -5700), _uiLayerC);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PRE_GameAwardPanel", new Vector3(0, 0, -4700), _uiLayerC);
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PRE_TrainPanel", new Vector3(0, 0, -4700), _uiLayerC);
		LoadingScene.m_fProgressTar = 0.9f;
		while(LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
		{
			yield return new WaitForEndOfFrame();
		}
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PRE_LvUpObject", new Vector3(0, 0, - 4700), _uiLayerC);
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("PRE_AutoSellPanel", new Vector3(0, 0, -4700), _uiLayerC);
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("ResultPanel", new Vector3(0, 0, -3300), _uiLayerC);
        CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("HolidayActivityPanel", new Vector3(0, 0, -3300), _uiLayerC);
		// The announcement countdown panel is skipped when SceneBase.m_bBattleShow is true.
		if (!SceneBase.m_bBattleShow)
		{
			CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("AnnouncementCDPanel", new Vector3(0, 0, 0), _uiLayerD);
		}
		// MessageSend always goes under the fourth layer, _uiLayerD.
		CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("MessageSend", new Vector3(0, 0, 0), _uiLayerD);
		// ShowPanel comes only after every panel above has been created, because it works on many
		// of them through GetInst.
		ShowPanel(); 
		MainScenePanel.GetInst().ShowFirstGuide();
		// The last wait holds the coroutine until progress reaches 1; nothing runs after it.
		LoadingScene.m_fProgressTar = 1f;
		while(LoadingScene.m_fProgress < LoadingScene.m_fProgressTar)
		{
			yield return new WaitForEndOfFrame();
		}
    }

    /// <summary>
    /// 根据不同的状态，生成指定的UI
    /// </summary>
	public void ShowPanel()
    {
		BaseData.InitRedState();
		MainScenePanel.GetInst().CheckLock (true);
		TrainPanel.GetInst().ClosePanle();
		// Only the first true flag in this chain acts, in the order quest, hero list, map,
		// recruit, PvP, EBI, tower. For example, with IsShowMap and IsShowPVP both true, only
		// GetMapState runs.
		if (IsShowQuestPanel)
		{
			QuestPanel.GetInst().ShowPanel (1, true);
		}
        else if (IsShowHeroList)
        {
            HeroListPanel.GetInst().basicPanel.Open(false);
        }
		else if (IsShowMap)
		{
			GetMapState();
		}
		else if(IsShowRecruit)
		{
			GetRecruitState();
		}
		else if(IsShowPVP)
		{
			// Steps back one saved UI state before showing the PvP panel; the EBI branch does the
			// same before EightFigurePanel.
			CSUISkipMgr.f_instance.ToLastUIState();
			PVPPanel.GetInst().ShowPanel(false);
		}
		else if(IsShowEBI)
		{
			CSUISkipMgr.f_instance.ToLastUIState();
			EightFigurePanel.GetInst().ShowInfo(false, true);
		}
		else if (IsShowTower)
		{
			BattleTowerPanel.GetInst().ShowInfo(false, true);
		}
		// The army, recruit and fetter blocks are separate ifs, so they can run in addition to
		// whichever chain branch fired.
		if (IsShowArmyPanel)
		{
			SelectLogoBtn.GetInst().OpenArmyPanel();
			IsShowArmyPanel = false;
		}
		if (IsShowRecruitPanel)
		{
			// Opens a saved UI state; each object hidden in this block is then passed to
			// RecordClosedUI.
			CSUISkipMgr.f_instance.BeginSaveUIState();
			// Uses f_instance rather than this, so this line relies on Start having set the static
			// instance.
			if (f_instance._uiLayerA.gameObject.activeSelf)
			{
				f_instance._uiLayerA.gameObject.SetActive(false);
				CSUISkipMgr.f_instance.RecordClosedUI(f_instance._uiLayerA.gameObject);
			}
			// m_iBattleType picks what is hidden: below 2 PassInfoPanel, 2 CapitalWarPanel, 3 the
			// chapter and battle panels, 5 PVPPanel, and 6 EightFigurePanel. Type 4 or above 6
			// hides none of these.
			if (SceneInit.m_iBattleType < 2)
			{
				PassInfoPanel.GetInst().gameObject.SetActive(false);
				CSUISkipMgr.f_instance.RecordClosedUI(PassInfoPanel.GetInst().gameObject);
			}
			if (SceneInit.m_iBattleType == 2)
			{
				CapitalWarPanel.GetInst().gameObject.SetActive(false);
				CSUISkipMgr.f_instance.RecordClosedUI(CapitalWarPanel.GetInst().gameObject);
				// For type 2 RecruitPanel gets m_bCapitalBack; for type 6 it gets m_bEBFBack
				// instead.
				RecruitPanel.GetInst().m_bCapitalBack = true;
			}
			if (SceneInit.m_iBattleType  == 3)
			{
				// The hero list's UI camera is hidden only when EquipAcquire.ToAcqure is set and
				// that camera is currently active.
				if(EquipAcquire.ToAcqure&&MainHeroListScene.f_instance.UICamera.gameObject.activeSelf)
				{
					MainHeroListScene.f_instance.UICamera.gameObject.SetActive(false);
					CSUISkipMgr.f_instance.RecordClosedUI(MainHeroListScene.f_instance.UICamera.gameObject);
				}
				SCR_ChapterPanel.GetInst().gameObject.SetActive(false);
				CSUISkipMgr.f_instance.RecordClosedUI(SCR_ChapterPanel.GetInst().gameObject);
				BattleNewPanel.GetInst().gameObject.SetActive(false);
				CSUISkipMgr.f_instance.RecordClosedUI(BattleNewPanel.GetInst().gameObject);
			}
			if (SceneInit.m_iBattleType == 5)
			{
				PVPPanel.GetInst().gameObject.SetActive(false);
				CSUISkipMgr.f_instance.RecordClosedUI(PVPPanel.GetInst().gameObject);
			}
			if (SceneInit.m_iBattleType == 6)
			{
				RecruitPanel.GetInst().m_bEBFBack = true;
				EightFigurePanel.GetInst().gameObject.SetActive(false);
				CSUISkipMgr.f_instance.RecordClosedUI(EightFigurePanel.GetInst().gameObject);
			}
			// RecruitPanel opens in mode 1 here, the same mode GetRecruitState uses for a nonzero
			// iRecruitType.
			RecruitPanel.GetInst().ShowInfo(1, 1000, false);
			if(QuestRemindPanel.GetInst().gameObject.activeSelf)
			{
				QuestRemindPanel.GetInst().gameObject.SetActive(false);
				CSUISkipMgr.f_instance.RecordClosedUI(QuestRemindPanel.GetInst().gameObject);
			}
			// The back button is closed through IsOpen(false) and, unlike the objects above, is
			// not passed to RecordClosedUI.
			if(MainBackBtn.f_instance.gameObject.activeSelf)
			{
				MainBackBtn.f_instance.IsOpen(false);
			}
			IsShowRecruitPanel = false;
		}
		// Follows the same saved-state pattern as the recruit block, with two differences: for
		// types below 2 it shows PlayerMoneyInfo instead of hiding a panel, and type 3 hides only
		// BattleNewPanel.
		if (IsShowFetterPanel)
		{
			CSUISkipMgr.f_instance.BeginSaveUIState();
			if (SceneInit.m_iBattleType < 2)
			{
				PlayerMoneyInfo.f_instance.IsShow(true);
			}
			if (SceneInit.m_iBattleType == 2)
			{
				CapitalWarPanel.GetInst().gameObject.SetActive(false);
				CSUISkipMgr.f_instance.RecordClosedUI(CapitalWarPanel.GetInst().gameObject);
			}
			if (SceneInit.m_iBattleType == 3)
			{
				BattleNewPanel.GetInst().gameObject.SetActive(false);
				CSUISkipMgr.f_instance.RecordClosedUI(BattleNewPanel.GetInst().gameObject);
			}
			if (SceneInit.m_iBattleType == 5)
			{
				PVPPanel.GetInst().gameObject.SetActive(false);
				CSUISkipMgr.f_instance.RecordClosedUI(PVPPanel.GetInst().gameObject);
			}
			if (SceneInit.m_iBattleType == 6)
			{
				EightFigurePanel.GetInst().gameObject.SetActive(false);
				CSUISkipMgr.f_instance.RecordClosedUI(EightFigurePanel.GetInst().gameObject);
			}
			SelectLogoBtn.GetInst().OpenFettersPanel();
			IsShowFetterPanel = false;
		}
		// Runs after every branch, so the chain flags do not fire again on the next ShowPanel
		// call.
		ResetState();
    }

	/// <summary>
	/// 重置打开界面标识
	/// </summary>
	public static void ResetState()
	{
		// Static, so it can be called without a loader instance; IsShowArmyPanel,
		// IsShowRecruitPanel, IsLinkFrom, iRecruitType and temp1 keep their values.
		IsShowMap = false;
		IsShowRecruit = false;
		IsShowPVP = false;
		IsShowEBI = false;
		IsShowTower = false;
        IsShowHeroList = false;
		IsShowQuestPanel = false;
		IsShowFetterPanel = false;
	}

	/// <summary>
	/// 获取招募界面状态并生成
	/// </summary>
	private void GetRecruitState()
	{
		IsShowMap = false;
		// When BaseData.m_bRecruitState is false, the hero list opens instead of RecruitPanel,
		// whatever iRecruitType holds.
		if(!BaseData.m_bRecruitState)
		{
            HeroListPanel.GetInst().basicPanel.Open(false);
		}
		else if(iRecruitType == 0)
		{
			// With iRecruitType 0, RecruitPanel opens in mode 2 and is followed by BuyDiamond only
			// when a buy is pending and m_RecruitType is 2. Other values open mode 1 and are
			// followed by the coin DiamondToRes only when m_RecruitType is 1.
			RecruitPanel.GetInst().ShowInfo(2, 1000, true);
			if(BaseData.m_bRecruitBuyState && BaseData.m_RecruitType == 2)
            {
                // BuyDiamond opens inside a fresh saved UI state.
                CSUISkipMgr.f_instance.BeginSaveUIState();
                BuyDiamond.GetInst().ShowPanel(null, 0);
            }
		}
        else
        {
            RecruitPanel.GetInst().ShowInfo(1, 1000, true);
            if(BaseData.m_bRecruitBuyState && BaseData.m_RecruitType == 1)
            {
                DiamondToRes.GetInst().ShowByType("Coin");
            }
        }
	}

	/// <summary>
	/// 获取章节地图界面状态并生成
	/// </summary>
	private void GetMapState()
	{
		// Chapter zones are initialised and the hero red state updated before any branch, for
		// every battle type.
		SCR_ChapterPanel.GetInst().InitZone();
		SCR_ChapterPanel.GetInst().InitZoneID();
		HeroData.ChangeRedState();
		IsShowRecruit = false;
		// Battle type 2 steps back two saved UI states, type 3 steps back one and then refreshes
		// BattleNewPanel, and types 0 and 1 follow the flags below. Other types do nothing after
		// the setup above.
		if (SceneInit.m_iBattleType == 2)
		{
            CSUISkipMgr.f_instance.ToLastUIState();
            CSUISkipMgr.f_instance.ToLastUIState();
		}
		else if (SceneInit.m_iBattleType == 3)
		{
            CSUISkipMgr.f_instance.ToLastUIState();
            BattleNewPanel.GetInst().ShowInfo(BasicAcquirePanel.GetInst().CanEnterByDay(), true, 0);
            BattleNewPanel.GetInst().ChangeInfo();
		}
		else if (SceneInit.m_iBattleType <= 1)
		{
			if (!IsLinkFrom)
			{
				// Reads the selected-hero record for the current pass, which needs at least one
				// element. A nonzero first entry steps back one UI state; zero steps back two.
				System.Collections.Generic.List<int> selectHeroRecord = SceneBase.GetSelectHero(SceneInit.m_PassId, true);
				if (selectHeroRecord[0] != 0)
				{
                    CSUISkipMgr.f_instance.ToLastUIState();
				}
				else
				{
                    CSUISkipMgr.f_instance.ToLastUIState();
                    CSUISkipMgr.f_instance.ToLastUIState();
				}
			}
			// m_ReWarState takes priority: it reopens the zone and pass panels for the current
			// pass and shows the money bar.
			if (SceneInit.m_ReWarState)
			{
				PassInfoPanel.GetInst().ShowInfo(SceneInit.m_ZoneId, false, false, true);
                PassBattlePanel.GetInst().ShowInfo(SceneInit.m_ZoneId, SceneInit.m_PassId, BattleData.GetChaperInfo(SceneInit.m_PassId, SceneInit.m_iBattleType), true);
				PlayerMoneyInfo.f_instance.IsShow(true);
			}
			else if (!SceneInit.m_bWarSuccess)
			{
				// When the battle was not won, a link source pops two more UI states; the arrow
				// target is then shown only if PassInfoPanel holds a nonzero m_ZoneIdByArrow.
				if (IsLinkFrom)
				{
                    CSUISkipMgr.f_instance.ToLastUIState();
                    CSUISkipMgr.f_instance.ToLastUIState();
				}
				if (PassInfoPanel.GetInst().m_ZoneIdByArrow != 0)
				{
					// Overwrites the global battle type with the arrow's pass type before showing
					// that zone, so later reads of m_iBattleType see the new value.
					SceneInit.m_iBattleType = PassInfoPanel.GetInst().m_ShowArrowByPassType;
					PassInfoPanel.GetInst().ShowInfo(PassInfoPanel.GetInst().m_ZoneIdByArrow, true, false, true);
					PassInfoPanel.GetInst().ShowArrowAnimationByPassId(PassInfoPanel.GetInst().m_PassIdByArrow);
				}
			}
			else if(PassInfoPanel.GetInst().m_IsShowArrowByPassId)
			{
				if (IsLinkFrom)
				{
                    // From a link, two states are popped and the second hero is clicked. A hero
                    // for which IsHaveInServer is false gets SuoMask; otherwise it receives a
                    // normal click.
                    CSUISkipMgr.f_instance.ToLastUIState();
                    CSUISkipMgr.f_instance.ToLastUIState();
                    HeroBasicPanel.f_instance.ClickSeceondHero();
					if (!HeroData.IsHaveInServer(HeroBasicPanel.ClickedOne.info.iListID))
					{
						HeroBasicPanel.f_instance.SuoMask(HeroBasicPanel.ClickedOne);
					}
					else
					{
						HeroBasicPanel.f_instance.OnNormalClick(HeroBasicPanel.ClickedOne, false);
					}
				}
				// The arrow zone and its animation are shown only when the battle type matches the
				// arrow's pass type; otherwise the current zone opens without the arrow.
				if (SceneInit.m_iBattleType == PassInfoPanel.GetInst().m_ShowArrowByPassType)
				{
					PassInfoPanel.GetInst().ShowInfo(PassInfoPanel.GetInst().m_ZoneIdByArrow, true, false, true);
					PassInfoPanel.GetInst().ShowArrowAnimationByPassId(PassInfoPanel.GetInst().m_PassIdByArrow);
				}
				else
				{
					PassInfoPanel.GetInst().ShowInfo(SceneInit.m_ZoneId, true, false, true);
				}
			}
			else
			{
				// Fallback when no arrow is pending: show the open zone that BattleData reports
				// for this battle type.
				int zoneid = BattleData.GetOpenZoneId(SceneInit.m_iBattleType);
				PassInfoPanel.GetInst().ShowInfo(zoneid, true, false, true);
			}
		}
	}

    #endregion
    #endregion
}
