/*
 * Shows one zone's passes on a map, in normal or elite mode according to SceneInit.m_iBattleType,
 * together with stamina, star totals, the star award box and a row of feature buttons. Awake
 * registers the singleton, wires the click handlers, clones a pool of 15 pass items and builds
 * zone-to-pass-id dictionaries from the two battle tables. ShowInfo is the central entry point: it
 * fixes the zone and mode, picks the table, lays out pool items from each pass's PassPosition,
 * places the arrow, counts stars, parses the star rewards, and refreshes the award box and
 * buttons. Paging, mode selection and the award click all lead back into ShowInfo or reuse its
 * shared state (m_PassIdArr, m_PassArr, m_BtnIndex, m_iZoneId). Any method that reads m_PassIdArr
 * needs ShowInfo to have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Load;
using DG.Tweening;
using Assets.Code.UI.Common;
using UnityEngine.UI;
using Assets.Code.UI.Panels;

/// <summary>
/// Singleton-style panel: inst is set in Awake and cleared in OnDestroy, so GetInst returns null
/// before the first Awake and after destruction, and the most recently awakened instance wins.
/// </summary>
public class PassInfoPanel : MonoBehaviour {
	public UnityEngine.UI.RawImage m_MapRawImg;
	public UnityEngine.UI.Text m_ChapterNameTxt;
	public UnityEngine.UI.Button m_LeftBtn;
	public UnityEngine.UI.Button m_RightBtn;
	/// <summary>
	/// Index 0 is the normal-mode button and index 1 the elite-mode button; OnSelectFun,
	/// ShowBtnState and CheckLock only ever address these two.
	/// </summary>
	public UnityEngine.UI.Image[] m_SelectBtn;
	/// <summary>
	/// Template that Awake clones 15 times; the template itself is never placed on the map.
	/// </summary>
	public PassItem m_PassItem;
	public GameObject m_TipPanel;

    public GameObject m_FunBtnCon;
    public UnityEngine.UI.Button m_GaiZaoBtn;
    public UnityEngine.UI.Button m_YanFaBtn;
    public GameObject m_YanFaMask;
    public GameObject m_YanFaLock;
    public UnityEngine.UI.Image m_YanFaState;
    public UnityEngine.UI.Button m_ZhiLiBtn;
    public GameObject m_ZhiLiMask;
    public UnityEngine.UI.Button m_ZhengShouBtn;
    public GameObject m_ZhengShouMask;
    public GameObject m_ZhengShouLock;
    public GameObject m_ZhengShouState;

	public GameObject m_StarCon;//星星父节点
	public UnityEngine.UI.Image m_StarBg;//星星口节点背景
	public Animation m_StarAwardEffect;//星星口特效
	public UnityEngine.UI.Image m_BoxImg;//星星口

	public GameObject m_ArrowCon;
	public GameObject m_AddStrenthBtn;
	public UnityEngine.UI.Text m_StrengthValue;
	public UnityEngine.UI.Text m_StarValue;
	public GameObject m_ParentObj;
	public UnityEngine.UI.Button m_BackBtn;
	public UnityEngine.UI.Button m_ExitBtn;
    public Image MainPanel;

    /// <summary>
    /// Name of the table that pass lookups use; ShowInfo sets it from m_BtnIndex, and GetShowState
    /// reads it for SubPassId.
    /// </summary>
    private string m_DicName = "City_Common";
    /// <summary>
    /// Active subset of the pool, in the same order as m_PassIdArr, so RefreshPassInfo and the
    /// arrow code can pair items and pass ids by index.
    /// </summary>
    private List<PassItem> m_PassArr = null;
    /// <summary>
    /// Gates OnPageFun: while false, page clicks are ignored; CloseFun sets it back to true.
    /// </summary>
    public bool m_bBtnState = true;//是否可以进行点击

	public static bool b_ToAcquire = false;//是否从装备图，图纸界面跳转过来的
	public static PassInfoPanel inst = null;

    /// <summary>
    /// Pool of 15 items filled once in Awake; a zone with more than 15 pass ids gets items only for
    /// its first 15.
    /// </summary>
    public List<PassItem> m_PassItemArr;
    private ZoneItem m_ZoneItem;
    public bool bIsWorldMapToEquipDetails;
    public bool bIsPassInfoToEquipDetails;
    private ConfigRow m_AreaInfoCfg;
    private List<PassStarInfo> m_StarInfoArr;
    /// <summary>
    /// Invoked by AlphaEnd, but only when it has been assigned.
    /// </summary>
    private PushPanelStepCallback PushPanelStepCallbackFunc;
    public List<int> PassIdLst;
    private ZoneStarInfo m_StarInfo;
    /// <summary>
    /// Previous and next zone ids taken from the area row in ShowInfo; a value of zero or less
    /// means there is no neighbour, which hides that page button and makes OnPageFun return early.
    /// </summary>
    private int m_PreZoneId;
    private int m_NextZoneId;

	public static PassInfoPanel GetInst () {
		return inst;
	}

	public void UpdatePassInfoPanelStrength(string sText) {
		m_StrengthValue.text = sText;
	}

	void OnDestroy () {
		inst = null;
	}

	void Awake () {
		inst = this;
        _transform = transform;
        m_BackBtn.onClick.AddListener(OnBackFun);
        m_ExitBtn.onClick.AddListener(OnExitFun);
        // Left and right share one handler, which tells the two apart by comparing the sender with
        // m_LeftBtn.
        EventTriggerListener.Get(m_LeftBtn.gameObject).onClick = OnPageFun;
		EventTriggerListener.Get(m_StarCon).onClick = OnAwardFun;
		EventTriggerListener.Get(m_RightBtn.gameObject).onClick = OnPageFun;
        EventTriggerListener.Get(m_AddStrenthBtn.gameObject).onClick = OnBuyStrenthFun;

		for (int i=0;i<m_SelectBtn.Length;i++) {
			EventTriggerListener.Get(m_SelectBtn[i].gameObject).onClick = OnSelectFun;
		}

		m_PassItemArr = new List<PassItem> ();
		PassItem itemObj = null;
		// Items start inactive and parented under m_ParentObj; ShowInfo then activates and
		// positions only as many as the current zone needs.
		for (int i=0;i<15;i++) {
			itemObj = GameObject.Instantiate (m_PassItem) as PassItem;
			itemObj.gameObject.SetActive (false);
			m_PassItemArr.Add (itemObj);
			itemObj.transform.SetParent (m_ParentObj.transform);
		}

        m_GaiZaoBtn.onClick.AddListener(OnGaiZaoBtn);
        m_YanFaBtn.onClick.AddListener(OnYanFa);
        m_ZhiLiBtn.onClick.AddListener(OnZhiLi);
        m_ZhengShouBtn.onClick.AddListener(OnZhengShou);

        // Must run before any ShowInfo call, because ShowInfo indexes CommonDic and EliteDic by
        // zone id.
        InitTable();

        m_YanFaBtn.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/yanfa");
        m_ZhiLiBtn.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhili");
        m_ZhengShouBtn.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhengshou");
        MainPanel.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/quwangjidi");
        m_ZhengShouState.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/yilingqu_01");
	}

	void Start() {
		// Awake has already run, so the pool and dictionaries exist while the panel is hidden;
		// ShowInfo makes it visible again.
		gameObject.SetActive (false);
	}

    ConfigTable m_BattleInfoCfg;
    /// <summary>
    /// 初始化表数据
    /// </summary>
    private void InitTable()
    {
        // Maps each zone id to the list of pass ids whose row carries that ZoneId, one dictionary
        // per table; list order follows the table's iteration order. For example, rows 101 and 102
        // with ZoneId 1 give CommonDic[1] = [101, 102]. int.Parse throws on a non-numeric key or
        // ZoneId.
        CommonDic = new Dictionary<int, List<int>>();
        EliteDic = new Dictionary<int, List<int>>();

        int nZoneId = 0;

        // m_BattleInfoCfg is used here as scratch; ShowInfo later reassigns it to the table for
        // the current mode.
        m_BattleInfoCfg = ConfigData.GetValue("City_Common");
        foreach (var item in m_BattleInfoCfg.m_Data)
        {
            nZoneId = int.Parse(item.Value.GetValue("ZoneId"));
            // Rows whose ZoneId is -1 are skipped and belong to no zone.
            if (nZoneId == -1) { continue;}
            if (!CommonDic.ContainsKey(nZoneId))
            {
                CommonDic.Add(nZoneId, new List<int>());
                CommonDic[nZoneId].Add(int.Parse(item.Key));
            }
            else
            {
                CommonDic[nZoneId].Add(int.Parse(item.Key));
            }
        }

        m_BattleInfoCfg = ConfigData.GetValue("EliteBattle_Common");
        foreach (var item in m_BattleInfoCfg.m_Data)
        {
            nZoneId = int.Parse(item.Value.GetValue("ZoneId"));
            if (nZoneId == -1) { continue; }
            if (!EliteDic.ContainsKey(nZoneId))
            {
                EliteDic.Add(nZoneId, new List<int>());
                EliteDic[nZoneId].Add(int.Parse(item.Key));
            }
            else
            {
                EliteDic[nZoneId].Add(int.Parse(item.Key));
            }
        }
    }

    /// <summary>
    /// 显示文字
    /// </summary>
    private void ShowLabel() {
		// Button i gets static text id 30025 + i, so the two mode buttons read 30025 and 30026.
		int nTextId = 30025;
		for (int i=0;i<m_SelectBtn.Length;i++) {
			nTextId = 30025 + i;
			m_SelectBtn[i].GetComponentInChildren<UnityEngine.UI.Text> ().text = ConfigData.GetStaticText (nTextId.ToString ());
		}
    }

    private int m_BtnIndex;
    /// <summary>
    /// A click on any object other than the two buttons leaves m_BtnIndex unchanged, but the map is
    /// still redrawn in whatever mode it already holds.
    /// </summary>
    private void OnSelectFun(GameObject obj) {
        AudioHelper.GetInst().PlayEffect(18);
        if (obj == m_SelectBtn[0].gameObject) {
            m_BtnIndex = 0;
        }
        else if (obj == m_SelectBtn[1].gameObject) {
            SCR_GuideUIEffect.ShowGuide(m_SelectBtn[1].gameObject);
            m_BtnIndex = 1;
            // Reports a click on lock id 9, the same id that CheckLock uses to decide whether the
            // elite button is visible at all.
            Lock.OnClickCheckLock(9);
        }
        ChangePassMap();
        ShowBtnState();
    }

    /// <summary>
    /// 根据是否是普通关
    /// </summary>
    private void ShowBtnState() {
        // The selected mode's button gets its _xuanzhong sprite and the other button its _meixuan
        // sprite.
        if (m_BtnIndex == 0) {
            m_SelectBtn[0].sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/PT_xuanzhong");
            m_SelectBtn[1].sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/JY_meixuan");
        }
        else {
            m_SelectBtn[0].sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/PT_meixuan");
            m_SelectBtn[1].sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/JY_xuanzhong");
        }
    }

    /// <summary>
    /// 切换难度
    /// </summary>
    private void ChangePassMap() {
        // The mode is written into SceneInit.m_iBattleType first, because ShowInfo reads it back
        // from there instead of from m_BtnIndex.
        SceneInit.m_iBattleType = m_BtnIndex;
        if (SceneInit.m_iBattleType == 1) {
            // For elite mode, the zone's EliteChaperConditions holds a pass id. If it is zero or
            // less, the current zone is simply shown again. If that pass has stars in elite mode,
            // the view also stays on the current zone; otherwise it jumps to the zone that
            // BattleData reports as open for elite.
            int ntemp = int.Parse(ConfigData.GetValue("State_Common", m_iZoneId.ToString(), "EliteChaperConditions"));
            if (ntemp <= 0)
            {
                ShowBtnState();
                ShowInfo(m_iZoneId, false, false, false);
                return;
            }

            ChaperInfo chaperInfo = BattleData.GetChaperInfo (ntemp,SceneInit.m_iBattleType);
            if (chaperInfo != null && chaperInfo.iStar!=0) {
                ShowInfo (m_iZoneId, false, false, true);
            }
            else {
                int nZoneId = BattleData.GetOpenZoneId (SceneInit.m_iBattleType);
                ShowInfo (nZoneId, false, false, false);
            }
        }
        else {
            // Normal mode always jumps to the open zone that BattleData reports, not to the zone
            // currently shown.
            int nZoneId = BattleData.GetOpenZoneId (SceneInit.m_iBattleType);
            ShowInfo (nZoneId, false, false, false);
        }
    }

    private void _UnloadUnusedAssets(){
		
		Resources.UnloadUnusedAssets();
	}

	public void UpdataStartCanAward(){
		// The award panel returns a box state computed from this zone's stars and reward list: 0
		// and 2 stop the animation, hide its Fx child and show a closed or claimed box, while 1
		// plays ANI_AwardBox. Any other value leaves the box as it was. It relies on
		// m_PassStarcount and m_StarInfoArr, which ShowInfo fills.
		switch(PassAwardPanel.GetInst().ChangeAwardBoxState(m_iZoneId,m_PassStarcount, m_StarInfoArr,m_BtnIndex == 0))
		{
		case 0:
			m_StarAwardEffect.Stop();
			m_StarAwardEffect.enabled = false;
			m_StarAwardEffect.transform.Find("Fx").gameObject.SetActive(false);
			m_BoxImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/baoxiangweikai");
			break;
		case 1:
			m_StarAwardEffect.enabled = true;
			m_StarAwardEffect.Play("ANI_AwardBox");
            m_BoxImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/baoxiangkai");
			break;
		case 2:
			m_StarAwardEffect.Stop();
			m_StarAwardEffect.enabled = false;
			m_StarAwardEffect.transform.Find("Fx").gameObject.SetActive(false);
            m_BoxImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/baoxiangyiling");
			break;
		}
	}

    /// <summary>
    /// The zone actually on screen; it may be 1000 lower than the id passed to ShowInfo when the
    /// role's level is too low.
    /// </summary>
    public int m_iZoneId = 0;

    private Dictionary<int,List<int>> CommonDic, EliteDic; 
    private int _GetZoneIndex()
    {
        return m_iZoneId;
    }
    private Transform _transform;
    /// <summary>
    /// 显示界面
    /// </summary>
    public void ShowInfo(int iZoneId, bool bPanelState = false, bool bAlphaState = false, bool bDevelopState = true) 
    {
        gameObject.SetActive(true);
        // The arrow stays hidden unless one of the arrow branches below places it.
        m_ArrowCon.SetActive(false);
        if (!QuestRemindPanel.GetInst().gameObject.activeSelf) {
            QuestRemindPanel.GetInst().ShowPanel(true);
        }

        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
        PlayerMoneyInfo.f_instance.IsShow(false);
        m_iZoneId = iZoneId;
        // The level limit is read for the requested zone. If the role is below it, the id drops by
        // 1000, so zone 2005 with LvLimit 30 at role level 20 shows zone 1005. The lowered id must
        // exist in State_Common and in the dictionaries, otherwise the row lookup or the
        // dictionary indexer fails.
        int nLevelLimit = int.Parse(ConfigData.GetValue("State_Common", iZoneId + "", "LvLimit"));
        if (RoleData.RoleLv < nLevelLimit) {
            m_iZoneId = m_iZoneId - 1000;
        }

        // Mode comes from SceneInit.m_iBattleType, so callers switch mode by setting that static
        // before calling.
        m_BtnIndex = SceneInit.m_iBattleType;

        int iTableId = 0;
        if (m_BtnIndex == 0) { m_DicName = "City_Common"; }
        else { m_DicName = "EliteBattle_Common"; }
        m_BattleInfoCfg = ConfigData.GetValue(m_DicName);
        m_AreaInfoCfg = ConfigData.GetValue("State_Common", m_iZoneId.ToString());

        if (SceneInit.m_iBattleType == 0){
            m_MapRawImg.texture = Resources.Load(m_AreaInfoCfg.GetValue("ChaperMap")) as Texture ;
        }else{
            m_MapRawImg.texture = Resources.Load(m_AreaInfoCfg.GetValue("EliteMap")) as Texture ;
        }

        m_ChapterNameTxt.text = m_AreaInfoCfg.GetValue("ChaperIndex");
        // The dictionary indexer throws KeyNotFoundException if the zone has no passes in the
        // chosen table.
        m_PassIdArr = m_BtnIndex == 0 ? CommonDic[m_iZoneId] : EliteDic[m_iZoneId];
        m_PreZoneId = int.Parse(m_AreaInfoCfg.GetValue("PreChaperId"));
        m_NextZoneId = int.Parse(m_AreaInfoCfg.GetValue("NextChaperId"));

        // The true branch also shows the right button, but the next block overrides that using
        // m_NextZoneId alone.
        if (m_PreZoneId > 0) {
            m_LeftBtn.gameObject.SetActive(true);
            m_RightBtn.gameObject.SetActive(true);
        }
        else {
            m_LeftBtn.gameObject.SetActive(false);
        }
        if (m_NextZoneId > 0)
        {
            m_RightBtn.gameObject.SetActive(true);
        }
        else {
            m_RightBtn.gameObject.SetActive(false);
        }

        string strRow;
        // nPassCount counts passes with at least one star and doubles as the arrow index. With 5
        // passes and 3 cleared, the arrow goes to index 3; with all 5 cleared, it is clamped to 4
        // and bThirdState suppresses the default arrow.
        int nPassCount = GetPassCount();
        bool bThirdState = false;
        if (nPassCount >= m_PassIdArr.Count) {
            nPassCount = m_PassIdArr.Count - 1;
            bThirdState = true;
        }
        else {
            bThirdState = false;
        }

        if (m_PassArr != null) { m_PassArr.Clear(); }
        else { m_PassArr = new List<PassItem>(); }

        // Pool items past the zone's pass count are hidden so items left over from a larger zone
        // do not remain on screen.
        for (int i=0;i<m_PassItemArr.Count;i++) {
            if (i < m_PassIdArr.Count) {
                PassItem itemObj = m_PassItemArr[i];
                strRow = ConfigData.GetValue(m_DicName, m_PassIdArr[i].ToString(), "PassPosition");
                InitItem (itemObj, strRow);
                m_PassArr.Add (itemObj);
            }
            else {
                m_PassItemArr[i].gameObject.SetActive(false);
            }
        }
        // The default arrow is used only when some pass is uncleared and no pass-id arrow is
        // pending. A pending pass-id arrow is reapplied only in the mode in which it was set. In
        // every other case the arrow stays hidden.
        if (!bThirdState && !m_IsShowArrowByPassId){
            ShowArrowAnimation (nPassCount);
        }
        else if (m_IsShowArrowByPassId && m_BtnIndex == m_ShowArrowByPassType)
        {
            ShowArrowAnimationByPassId(m_PassIdByArrow);
        }
        // This must follow the pool loop, since it walks m_PassArr.
        RefreshPassInfo();

        SetStrength();
        GetStarIndex();
        // Refreshes m_PassStarcount, which the award panel calls below depend on.
        SetPassStarCount();

        string strStar;
        if (SceneInit.m_iBattleType == 0){
            strStar = m_AreaInfoCfg.GetValue("StarReward");
        }else{
            strStar = m_AreaInfoCfg.GetValue("EliteStarReward");
        }
        m_StarInfoArr = new List<PassStarInfo>();

        // The reward string is entries separated by ';', each in the form "stars,itemId,count", so
        // "10,2001,5;20,2002,1" gives two entries. An empty string splits into one empty entry,
        // and int.Parse then throws.
        string[] strArr = strStar.Split(';');
        string strList = string.Empty;
        for(int i = 0; i < strArr.Length; i ++)
        {
            strList = strArr[i];
            string[] strStarArr = strList.Split(',');
            PassStarInfo starInfo = new PassStarInfo();
            starInfo.iStarNum = int.Parse (strStarArr[0]);
            starInfo.iItemId = int.Parse (strStarArr[1]);
            starInfo.iItemNum = int.Parse (strStarArr[2]);
            m_StarInfoArr.Add (starInfo);
        }
        // Passes this zone's star data to the award panel and then calls its OnClose, before
        // UpdataStartCanAward asks that panel for the box state.
        PassAwardPanel.GetInst().ShowInfo(m_iZoneId,m_PassStarcount,m_StarInfoArr,SceneInit.m_iBattleType == 0);
        PassAwardPanel.GetInst().OnClose();
        
        UpdataStartCanAward();

        // The guide check runs only while lock 67 reports state 0.
        if (Lock.CheckLockState(67) == 0) {
            Guide.GetInst().CheckGuide();
        }
        CheckLock();
        // Picks the chapter panel's zone item whose id matches; the last match wins, and if none
        // matches, m_ZoneItem keeps its previous value. The feature-button handlers pass this item
        // on.
        for(int i = 0;i<SCR_ChapterPanel.GetInst()._ZoneArr.Length;i++)
        {
            if (SCR_ChapterPanel.GetInst()._ZoneArr[i].m_ZoneID == m_iZoneId)
            {
                m_ZoneItem = SCR_ChapterPanel.GetInst()._ZoneArr[i];
            }
        }
        // The feature buttons are checked against the final m_iZoneId, after any level-based
        // adjustment.
        CheckBtnState();
        ShowBtnState();
    }

    private void OnGaiZaoBtn()
    {
        AudioHelper.GetInst().PlayEffect(18);
        // Saves the UI state before opening another panel; OnBackFun later calls ToLastUIState.
        CSUISkipMgr.f_instance.BeginSaveUIState();
        ExplorePanel.GetInst().ShowPanel(m_iZoneId);
    }

    private void OnYanFa()
    {
        // Each feature handler hands m_ZoneItem to PassLittleGame before calling its matching
        // handler, so the item from the last ShowInfo is the one used.
        SCR_GuideUIEffect.ShowGuide(m_YanFaBtn.gameObject);
        Lock.OnClickCheckLock(10);
        PassLittleGame.GetInst().ZoneItem = m_ZoneItem;
        // This flag is cleared again by OnBackFun and OnExitFun.
        bIsPassInfoToEquipDetails = true;
        PassLittleGame.m_Inst.OnYanFaBtn(m_YanFaBtn.gameObject);
        AudioHelper.GetInst().PlayEffect(18);
    }

    private void OnZhiLi()
    {
        PassLittleGame.GetInst().ZoneItem = m_ZoneItem;
        PassLittleGame.m_Inst.OnZhiLiBtn(m_ZhiLiBtn.gameObject);
        AudioHelper.GetInst().PlayEffect(18);
    }

    private void OnZhengShou()
    {
        SCR_GuideUIEffect.ShowGuide(m_ZhengShouBtn.gameObject);
        PassLittleGame.GetInst().ZoneItem = m_ZoneItem;
        PassLittleGame.m_Inst.OnZhengShouBtn(m_ZhengShouBtn.gameObject);
        AudioHelper.GetInst().PlayEffect(18);
    }

    private void CheckBtnState()
    {
        CheckYanFaBtn();
        CheckZhiLiBtn();
        CheckZhengShouBtn();
        CheckGaiZaoBtn();
    }

    public void CheckGaiZaoBtn()
    {
        // The GaiZao button is hidden unconditionally.
        m_GaiZaoBtn.gameObject.SetActive(false);
    }

    public void CheckYanFaBtn()
    {
        // State codes from YanFaPanel: 0 hides the button; 1 shows it disabled with mask and lock;
        // 2 enables it, with the guide shown only if lock 10 reports a positive value; 3 and 4
        // show it disabled and masked with a state sprite (yiguoqi or yiyanfa). Any other value
        // changes nothing.
        int nState = YanFaPanel.GetInst().CheckState(m_iZoneId);
        if (nState == 0)
        {
            m_YanFaBtn.gameObject.SetActive(false);
            SCR_GuideUIEffect.ShowGuide(m_YanFaBtn.gameObject, false, false, GuideType.eGT_Rectangle);
        }
        else if (nState == 1)
        {
            m_YanFaBtn.gameObject.SetActive(true);
            m_YanFaBtn.interactable = false;
            m_YanFaMask.SetActive(true);
            m_YanFaLock.SetActive(true);
            m_YanFaState.gameObject.SetActive(false);
            SCR_GuideUIEffect.ShowGuide(m_YanFaBtn.gameObject, false, false, GuideType.eGT_Rectangle);
        }
        else if (nState == 2)
        {
            m_YanFaBtn.gameObject.SetActive(true);
            m_YanFaBtn.interactable = true;
            m_YanFaMask.SetActive(false);
            m_YanFaLock.SetActive(false);
            m_YanFaState.gameObject.SetActive(false);
            if (Lock.OnClickCheckLock(10) > 0)
            {
                SCR_GuideUIEffect.ShowGuide(m_YanFaBtn.gameObject, true, false, GuideType.eGT_Rectangle);
            }
        }
        else if (nState == 3)
        {
            m_YanFaBtn.gameObject.SetActive(true);
            m_YanFaBtn.interactable = false;
            SCR_GuideUIEffect.ShowGuide(m_YanFaBtn.gameObject, false, false, GuideType.eGT_Rectangle);
            m_YanFaMask.SetActive(true);
            m_YanFaLock.SetActive(false);
            m_YanFaState.gameObject.SetActive(true);
            m_YanFaState.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/yiguoqi");
        }
        else if (nState == 4)
        {
            m_YanFaBtn.gameObject.SetActive(true);
            m_YanFaBtn.interactable = false;
            m_YanFaMask.SetActive(true);
            m_YanFaLock.SetActive(false);
            m_YanFaState.gameObject.SetActive(true);
            SCR_GuideUIEffect.ShowGuide(m_YanFaBtn.gameObject, false, false, GuideType.eGT_Rectangle);
            m_YanFaState.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/yiyanfa");
        }
    }

    private void CheckZhiLiBtn()
    {
        // Same state scheme with three codes: 0 hides, 1 shows it disabled and masked, 2 enables.
        // This button has no lock or state icon.
        int nState = ZhiLiPanel.GetInst().CheckState(m_iZoneId);
        if (nState == 0)
        {
            m_ZhiLiBtn.gameObject.SetActive(false);
        }
        else if (nState == 1)
        {
            m_ZhiLiBtn.interactable = false;
            m_ZhiLiMask.SetActive(true);
            m_ZhiLiBtn.gameObject.SetActive(true);
        }
        else if (nState == 2)
        {
            m_ZhiLiBtn.interactable = true;
            m_ZhiLiMask.SetActive(false);
            m_ZhiLiBtn.gameObject.SetActive(true);
        }
    }

    public void CheckZhengShouBtn()
    {
        // Like CheckYanFaBtn but without a state 3, so a 3 leaves the button as it was. State 4
        // shows m_ZhengShouState, whose sprite Awake already set.
        int nState = ZhengShouPanel.GetInst().CheckState(m_iZoneId);
        if (nState == 0)
        {
            m_ZhengShouBtn.gameObject.SetActive(false);
            SCR_GuideUIEffect.ShowGuide(m_ZhengShouBtn.gameObject, false);
        }
        else if (nState == 1)
        {
            m_ZhengShouBtn.gameObject.SetActive(true);
            m_ZhengShouBtn.interactable = false;
            m_ZhengShouMask.SetActive(true);
            m_ZhengShouLock.SetActive(true);
            m_ZhengShouState.SetActive(false);
            SCR_GuideUIEffect.ShowGuide(m_ZhengShouBtn.gameObject, false);
        }
        else if (nState == 2)
        {
            m_ZhengShouBtn.gameObject.SetActive(true);
            m_ZhengShouBtn.interactable = true;
            m_ZhengShouMask.SetActive(false);
            m_ZhengShouLock.SetActive(false);
            m_ZhengShouState.SetActive(false);
            SCR_GuideUIEffect.ShowGuide(m_ZhengShouBtn.gameObject, true, false, GuideType.eGT_Rectangle);
        }
        else if (nState == 4)
        {
            m_ZhengShouBtn.gameObject.SetActive(true);
            m_ZhengShouBtn.interactable = false;
            m_ZhengShouMask.SetActive(true);
            m_ZhengShouLock.SetActive(false);
            m_ZhengShouState.SetActive(true);
            SCR_GuideUIEffect.ShowGuide(m_ZhengShouBtn.gameObject, false);
        }
    }

    public void ShowDevelopCon(bool isShow) {

    }

    void AlphaEnd() {
        // The callback is called only when one has been assigned.
        if (PushPanelStepCallbackFunc != null) {
            PushPanelStepCallbackFunc();
        }
    }

    /// <summary>
    /// 流程中要经过的关卡的索引
    /// </summary>
    /// <returns></returns>
    private int GetStarIndex() {
        // Returns the index of SceneInit.m_PassId within the current zone's pass list, or -1 if
        // the pass belongs to another zone or mode.
        int nIndex = -1;
        for (int i=0;i<m_PassIdArr.Count;i++) {
            if (SceneInit.m_PassId == m_PassIdArr[i]) {
                nIndex = i;
                break;
            }
        }
        return nIndex;
    }

    /// <summary>
    /// 判断星星是否通过得到
    /// </summary>
    /// <returns></returns>
    private bool GetStarState() {
        // True when GetShowState is true; otherwise true only when the current pass's chapter info
        // has bStarChange set.
        bool bState = false;
        if (!GetShowState()) {
            ChaperInfo chapterInfo = BattleData.GetChaperInfo(SceneInit.m_PassId,SceneInit.m_iBattleType);
            if (chapterInfo.bStarChange) {
                bState = true;
            }
        }
        else {
            bState = true;
        }
        return bState;
    }

    /// <summary>
    /// 获取对应的主、重关卡中平推关卡的的状态
    /// </summary>
    /// <returns></returns>
    private bool GetShowState() {
        // Returns false when the pass has no SubPassId value, when that value is -1, or when the
        // sub pass already has stars. Otherwise it returns the current pass's bStarChange.
        bool bState = true;
        if (ConfigData.GetValue(m_DicName, SceneInit.m_PassId.ToString(), "SubPassId") == null)
        {
            return false;
        }
        int nSubPassId = int.Parse(ConfigData.GetValue(m_DicName, SceneInit.m_PassId.ToString(), "SubPassId"));
        if (nSubPassId == -1){
            return false;
        }
        ChaperInfo chapterInfo1 = BattleData.GetChaperInfo(nSubPassId,SceneInit.m_iBattleType);
        ChaperInfo chapterInfo2 = BattleData.GetChaperInfo(SceneInit.m_PassId,SceneInit.m_iBattleType);
        if (chapterInfo1 != null && chapterInfo1.iStar > 0) {
            bState = false;
        }
        else if (chapterInfo2.bStarChange) {
            bState = true;
        }
        else {
            bState = false;
        }
        return bState;
    }

    /// <summary>
    /// 设置耐力
    /// </summary>
    public void SetStrength() {
        // Shows "current/limit", where the limit is VitaLimit for the role's level; for example 45
        // stamina at a level with limit 120 reads "45/120".
        string num = RoleResData.GetCount(ResType.STRENTH).ToString();
        string END = ConfigData.GetValue("PlayerLevel_Common", RoleData.RoleLv.ToString(), "VitaLimit");
        m_StrengthValue.text = string.Format("{0}/{1}", num, END);
    }

    /// <summary>
    /// 显示可通关
    /// </summary>
    /// <param name="nIndex"></param>
    public void ShowArrowAnimation(int nIndex) {
        // The arrow sits 36 units above the item; nIndex must be a valid index into m_PassArr.
        Vector3 vPos = m_PassArr[nIndex].transform.localPosition;
        m_ArrowCon.SetActive(true);
        m_ArrowCon.transform.localPosition = new Vector3(vPos.x, vPos.y + 36, vPos.z);
        m_ArrowCon.transform.localScale = Vector3.one;
    }

    private int m_ArrowByIndex = 0;
    public bool m_IsShowArrowByPassId = false;
    public int m_PassIdByArrow = 0;
    public int m_ShowArrowByPassType;
    public int m_ZoneIdByArrow;
    /// <summary>
    /// Records the pass id, mode and zone so that ShowInfo can redraw this arrow later. If the pass
    /// id occurs more than once, the last index is used; if it is not in the current zone, the
    /// request is still recorded but the arrow is not moved. The request stays pending until
    /// OnExitFun or CloseFun clears it.
    /// </summary>
    public void ShowArrowAnimationByPassId(int nPassId)
    {
        m_IsShowArrowByPassId = true;
        m_ArrowByIndex = nPassId;
        m_PassIdByArrow = nPassId;
        m_ShowArrowByPassType = m_BtnIndex;
        m_ZoneIdByArrow = m_iZoneId;
        int nIndex = -1;
        for (int i = 0; i < m_PassIdArr.Count; i++)
        {
            if (nPassId == m_PassIdArr[i])
            {
                nIndex = i;
            }
        }
        if (nIndex >= 0)
        {
            ShowArrowAnimation(nIndex);
        }
    }

    /// <summary>
    /// 显示star动画
    /// </summary>
    /// <param name="nIndex"></param>
    private void ShowStarAnimation(int nIndex) {
        // Nothing happens unless GetStarState is true. Type-1 items get MaskStar(false) without
        // the delayed MaskStar(true); other items get MaskStar(true) from ShowStar 1.1 seconds
        // later.
        if (!GetStarState()) {
            return;
        }
        m_PassStarItem = m_PassArr[nIndex];
        m_PassStarItem.MaskStar(false);
        int nType = m_PassStarItem.m_PassType;
        if (nType == 1) {
            return;
        }

        Vector3 v3Pos = m_PassStarItem.transform.localPosition;
        int nStarCount = m_PassStarItem.m_StarNum - 1;

        Invoke("ShowStar", 1.1f);

    }

    /// <summary>
    /// 延迟显示星星
    /// </summary>
    private void ShowStar() {
        m_PassStarItem.MaskStar(true);
        // Invoke and CancelInvoke address the method by name, so renaming ShowStar breaks the
        // delayed call.
        CancelInvoke("ShowStar");
    }

    private int m_ShowItemIndex;//显示到number
    private PassItem m_PassStarItem;//数据索引
    private ConfigRow m_PassInfoCfg;//关卡数据表
    /// <summary>
    /// Type 3 gives -55 for a name count of 2 and -70 otherwise; type 4 mirrors this with 55 and
    /// 70; every other type gives 40.
    /// </summary>
    private int GetPosX(int nNameCount, int nType) {
        int nValue = 40;
        if (nType == 3) {
            if (nNameCount == 2) {
                nValue = -55;
            }
            else {
                nValue = -70;
            }
        }
        else if (nType == 4) {
            if (nNameCount == 2) {
                nValue = 55;
            }
            else {
                nValue = 70;
            }
        }
        return nValue;
    }

    /// <summary>
    /// 耐力按钮
    /// </summary>
    /// <param name="obj"></param>
    private void OnAddFun(GameObject obj) {
        AudioHelper.GetInst().PlayEffect(10);
        StrenthShow.GetInst().ShowPanel();
    }

    public List<int> m_PassIdArr;
    /// <summary>
    /// 已通关关卡数量
    /// </summary>
    private int GetPassCount() {
        // Counts passes whose chapter info has at least one star; a pass with no info counts as
        // uncleared.
        int nCount = 0;
        ChaperInfo chapterInfo;
        for (int i = 0; i < m_PassIdArr.Count; i++)
        {
            chapterInfo = BattleData.GetChaperInfo(m_PassIdArr[i],SceneInit.m_iBattleType);
            if (chapterInfo != null && chapterInfo.iStar > 0)
            {
                nCount ++;
            }
        }
        return nCount;
    }

    private int m_LargePasscount = 0;
    private int m_PassStarcount = 0;
    /// <summary>
    /// Only PassType 2 passes count, each worth at most 3 stars. Four such passes with best stars
    /// 3, 2, 0 and 0 show "5/12". A row with no PassType reuses the previous row's type (starting
    /// from 1). It reads whichever table m_BattleInfoCfg last held, and both ShowInfo and
    /// GetZoneStarInfo assign that field.
    /// </summary>
    public void SetPassStarCount() {
        m_PassStarcount = 0;
        m_LargePasscount = 0;
        ChaperInfo chapterInfo;
        int nPassId = 0;
        int nPassType = 1;
        string str;
        for (int i = 0; i < m_PassIdArr.Count; i++)
        {
            nPassId = m_PassIdArr[i];
            str = m_BattleInfoCfg.GetValue(nPassId.ToString(), "PassType");
            if (str != null)
            {
                nPassType = int.Parse(str);
            }
            if(nPassType == 2){
                m_LargePasscount ++;
            }
            chapterInfo = BattleData.GetChaperInfo(nPassId,SceneInit.m_iBattleType);
            if(chapterInfo != null && nPassType == 2 && chapterInfo.iMaxStar > 0){
                m_PassStarcount += chapterInfo.iMaxStar;
            }
        }
        m_StarValue.text =  string.Format("{0}/{1}", m_PassStarcount, m_LargePasscount * 3) ;
    }

    /// <summary>
    /// Scans the whole table for rows with ZoneId equal to mZoneId and returns [stars earned,
    /// maximum stars] for PassType 2 passes. As a side effect it overwrites PassIdLst,
    /// m_PassStarcount, m_LargePasscount, m_PassInfoCfg and m_BattleInfoCfg, which this panel's
    /// display and award code also use. Here a missing PassType makes int.Parse throw.
    /// </summary>
    public int[] GetZoneStarInfo(int mZoneId, bool isNormal = true)
    {
        int[] info = new int[2];

        PassIdLst = new List<int>();

        m_BattleInfoCfg = ConfigData.GetValue(isNormal ? "City_Common" : "EliteBattle_Common");
        int nZoneId = 0, nPassId = 0;
        foreach (var item in m_BattleInfoCfg.m_Data)
        {
            nZoneId = int.Parse(ConfigData.GetValue(isNormal ? "City_Common":"EliteBattle_Common",item.Key,"ZoneId"));
            if (nZoneId == mZoneId)
            {
                PassIdLst.Add(int.Parse(item.Key));
            }
        }
        m_PassStarcount = 0;
        m_LargePasscount = 0;
        ChaperInfo chapterInfo;
        int nPassType = 1;
        for (int i = 0; i < PassIdLst.Count; i++)
        {
            nPassId = PassIdLst[i];
            m_PassInfoCfg = ConfigData.GetValue(isNormal ? "City_Common" : "EliteBattle_Common", nPassId.ToString());
            nPassType = int.Parse(m_PassInfoCfg.GetValue("PassType"));
            if (nPassType == 2)
            {
                m_LargePasscount++;
            }
            chapterInfo = BattleData.GetChaperInfo(nPassId, isNormal ? 0 : 1);
            if (chapterInfo != null && nPassType == 2 && chapterInfo.iMaxStar > 0)
            {
                m_PassStarcount += chapterInfo.iMaxStar;
            }
        }
        info[0] = m_PassStarcount;
        info[1] = m_LargePasscount * 3;

        return info;
    }
    /// <summary>
    /// 刷新显示
    /// </summary>
    public void RefreshPassInfo() {
        // Pairs each active item with the pass id at the same index; this relies on m_PassArr
        // being built in m_PassIdArr order.
        for (int i = 0; i < m_PassArr.Count; i++) {
            m_PassArr[i].ShowInfo(m_PassIdArr[i]);
        }
    }

    /// <summary>
    /// 设置Obj显示
    /// </summary>
    /// <param name="sPostionStr"></param>
    private void InitItem(PassItem ItemObj, string sPostionStr) {
        ItemObj.gameObject.SetActive(true);
        // Expects "x,y,z", for example "120,-40,0"; fewer than three parts, or a non-numeric part,
        // throws.
        string[] strArr = sPostionStr.Split(',');
        ItemObj.transform.localPosition = new Vector3(float.Parse(strArr[0]), float.Parse(strArr[1]), float.Parse(strArr[2]));
        ItemObj.transform.localScale = Vector3.one;

    }

    /// <summary>
    /// Converts the rise from pos1 to pos2 into degrees with asin(dy / nDis), then mirrors the
    /// angle when pos1 lies to the right. Example: pos1 (10,0) and pos2 (0,10) with nDis about
    /// 14.14 give asin(0.707) = 45, and because pos1.x &gt; pos2.x and dy &gt;= 0 the result is -45
    /// + 180 = 135.
    /// </summary>
    private float GetAngleSin(Vector3 pos1, Vector3 pos2, float nDis) {
        float angle = 0;
        float num = pos2.y - pos1.y;
        float cos = Mathf.Asin (num / nDis);
        angle = cos * 180 / 3.1415926f;
        if (num < 0) {
            if (pos1.x > pos2.x) {
                angle = angle * (-1) - 180;
            }
        }
        else {
            if (pos1.x > pos2.x) {
                angle = angle * (-1) + 180;
            }
        }
        return angle;
    }
    /// <summary>
    /// 退出按钮
    /// </summary>
    public void OnExitFun() {
        // Restores the UI state recorded by the main scene's hero panel and clears every
        // cross-panel flag, including the pending pass-id arrow.
        CSUISkipMgr.f_instance.ResetUIState(MainScenePanel.GetInst().m_heroPanelState);
        AudioHelper.GetInst().PlayEffect(9);
        m_IsShowArrowByPassId = false;
        m_FunBtnCon.SetActive(true);
        bIsWorldMapToEquipDetails = false;
        bIsPassInfoToEquipDetails = false;
        EquipDetails.f_instance.m_bOnYanFa = false;
        EquipAcquire.ToAcqure = false;
    }

    /// <summary>
    /// Unlike OnExitFun, this keeps the pending arrow and bIsWorldMapToEquipDetails, and returns to
    /// the last saved UI state.
    /// </summary>
    public void OnBackFun() {
        bIsPassInfoToEquipDetails = false;
        EquipAcquire.ToAcqure = false;
        CSUISkipMgr.f_instance.ToLastUIState();
        AudioHelper.GetInst().PlayEffect(9);
    }

    /// <summary>
    /// 重置箭头索引
    /// </summary>
    public void CloseChange() {
        m_ArrowByIndex = -1;
    }

    /// <summary>
    /// 关闭
    /// </summary>
    private void CloseFun() {
        // Hides the panel, cancels any pending Invoke of itself, re-enables paging and drops the
        // pending pass-id arrow.
        gameObject.SetActive(false);
        CancelInvoke("CloseFun");
        m_bBtnState = true;
        m_IsShowArrowByPassId = false;
    }

    /// <summary>
    /// 奖励
    /// </summary>
    /// <param name="obj"></param>
    private void OnAwardFun(GameObject obj) {
        SCR_GuideUIEffect.ShowGuide(m_StarCon.gameObject, false);
        AudioHelper.GetInst().PlayEffect(18);
        Lock.OnClickCheckLock(11);
        // Stars are recounted before opening the award panel, so progress made since the last
        // ShowInfo is reflected.
        SetPassStarCount();
        PassAwardPanel.GetInst().ShowInfo(m_iZoneId, m_PassStarcount, m_StarInfoArr, m_BtnIndex == 0);
    }

    /// <summary>
    /// 获取奖励状态
    /// </summary>
    /// <param name="NeedNum"></param>
    /// <returns></returns>
    private bool GetAwardState(int NeedNum) {
        bool bState = false;
        // True when NeedNum appears in m_StarInfo.iStarNumList.
        for (int i = 0; i < m_StarInfo.iStarNumList.Length; i++) {
            if (m_StarInfo.iStarNumList[i] == NeedNum) {
                bState = true;
                break;
            }
        }
        return bState;
    }

    private void OnTipFun(GameObject obj) {
        AudioHelper.GetInst().PlayEffect(18);
        BatmanPanel.GetInst().Open();
        // The guide step for id 7 runs only when lock 9 reports a positive value.
        if (Lock.OnClickCheckLock(9) > 0) {
            Guide.GetInst().OnClickCheckGuide(7);
        }
    }

    /// <summary>
    /// 耐力回复
    /// </summary>
    /// <param name="go"></param>
    private void OnBuyStrenthFun(GameObject go) {
        // Saves the UI state before opening the purchase panel, in the same way as OnGaiZaoBtn.
        CSUISkipMgr.f_instance.BeginSaveUIState();
        DiamondToRes.GetInst().ShowByType("Strenth");
    }

	/// <summary>
	/// 点击左右按钮进行翻页
	/// </summary>
	/// <param name="obj"></param>
	private void OnPageFun(GameObject obj) {
		// While m_bBtnState is false, both page buttons are ignored.
		if (!m_bBtnState) {
			return;
		}
        AudioHelper.GetInst().PlayEffect(19);
		int nValue = 0;
        int LevelValue = 1;
		if (obj == m_LeftBtn.gameObject) {
			// Going left requires the previous zone's last pass (LastPassId, or EliteLastPassId in
			// elite mode) to have stars; otherwise nothing happens and no message is shown.
			if (m_PreZoneId <= 0) {
				return;
			}

            if (SceneInit.m_iBattleType == 0){
                nValue = int.Parse(ConfigData.GetValue("State_Common", m_PreZoneId.ToString(), "LastPassId"));
                LevelValue = int.Parse(ConfigData.GetValue("State_Common", m_PreZoneId.ToString(), "LvLimit"));
            }else{
                nValue = int.Parse(ConfigData.GetValue("State_Common", m_PreZoneId.ToString(), "EliteLastPassId"));
                LevelValue = int.Parse(ConfigData.GetValue("State_Common", m_PreZoneId.ToString(), "EliteLvLimit"));
            }
			ChaperInfo chapterInfo = BattleData.GetChaperInfo (nValue,SceneInit.m_iBattleType);
			if (chapterInfo != null && chapterInfo.iStar != 0) {
				ShowInfo (m_PreZoneId, false, false,false);
			}
		} else {
			if (m_NextZoneId <= 0) {
				return;
			}
			if (SceneInit.m_iBattleType == 0){
                nValue = int.Parse(ConfigData.GetValue("State_Common", m_NextZoneId.ToString(), "ChaperConditions"));
                LevelValue = int.Parse(ConfigData.GetValue("State_Common", m_NextZoneId.ToString(), "LvLimit"));
            }else{
				nValue = int.Parse(ConfigData.GetValue("State_Common", m_NextZoneId.ToString(), "EliteChaperConditions"));
                LevelValue = int.Parse(ConfigData.GetValue("State_Common", m_NextZoneId.ToString(), "EliteLvLimit"));
            }
			ChaperInfo chapterInfo = BattleData.GetChaperInfo (nValue,SceneInit.m_iBattleType);
			// Going right requires the next zone's condition pass to have stars and the role to
			// meet that zone's level limit. The level check reads EliteLvLimit in elite mode, even
			// though ShowInfo itself checks LvLimit. A missing level shows text 30029 formatted
			// with the required level, and an uncleared condition pass shows text 30030.
			if (chapterInfo != null && chapterInfo.iStar != 0) {
                if (RoleData.RoleLv < LevelValue)
                {
                    string content = string.Format(ConfigData.GetStaticText("30029"), LevelValue);
                    MsgBoxPanel.GetInst().ShowInfo(content, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
                }
                else
                {
                    m_iZoneId = m_NextZoneId;
                    ShowInfo (m_NextZoneId, false, false,false);
                }
			} else {
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30030"), null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
			}
		}
	}

    /// <summary>
    /// 显示消耗
    /// </summary>
    /// <param name="go"></param>
    private void OnShowStrenth(GameObject go,bool state) {
       AudioHelper.GetInst().PlayEffect(18);
       StrenthShow.GetInst().HandleShowBtn(go,state);
    }

    /// <summary>
    /// 检测指引
    /// </summary>
    private void CheckLock() {
        // The elite button is visible only while lock 9 reports a positive value.
        m_SelectBtn[1].gameObject.SetActive(Lock.CheckLock(9, m_SelectBtn[1].gameObject, Vector3.zero, 180) > 0);//精英
        // The lock-11 guide on the star box applies only when the chapter name equals a fixed
        // chapter-name string; in every other chapter that guide effect is hidden.
        if (m_ChapterNameTxt.text.Equals("第一章"))
            Lock.CheckLock(11, m_StarCon.gameObject, new Vector3(75, -5, 0), 270);
        else
            SCR_GuideUIEffect.ShowGuide(m_StarCon.gameObject, false);
        Lock.CheckLock(12, m_ZhengShouBtn.gameObject, Vector3.zero, 0);//征收
        Lock.CheckLock(10, m_YanFaBtn.gameObject, Vector3.zero, 0);
    }

    /// <summary>
    /// Uses the first three pool items, which Awake always creates, with lock ids 81, 86 and 91.
    /// </summary>
    public void CheckPassItemLock() {
        Lock.CheckLock(81, m_PassItemArr[0].gameObject);
        Lock.CheckLock(86, m_PassItemArr[1].gameObject);
        Lock.CheckLock(91, m_PassItemArr[2].gameObject);
    }

    public void LockPassItemGuide() {
        // Reports clicks on the same three lock ids that CheckPassItemLock uses, then hides their
        // guide effects.
        Lock.OnClickCheckLock(81);
        Lock.OnClickCheckLock(86);
        Lock.OnClickCheckLock(91);
        SCR_GuideUIEffect.ShowGuide(m_PassItemArr[0].gameObject, false);
        SCR_GuideUIEffect.ShowGuide(m_PassItemArr[1].gameObject, false);
        SCR_GuideUIEffect.ShowGuide(m_PassItemArr[2].gameObject, false);
    }

    /// <summary>
    /// 检测提示星级指引
    /// </summary>
    private void CheckTipLock() {
        // Shows the guides for ids 9 and 11 on the elite button and the star background, both
        // rotated by 180.
        Guide.GetInst().CheckGuideByID(9, m_SelectBtn[1].gameObject ,Vector3.zero,true,180);//精英
        Guide.GetInst().CheckGuideByID(11, m_StarBg.gameObject, Vector3.zero, true,180);
    }

    /// <summary>
    /// 改变从武将，装备界面跳转过来的状态
    /// </summary>
    /// <param name="index"></param>
    /// <param name="isShow"></param>
    public static void ChangeRedState(int index, bool isShow)
    {
        // Index 1 changes only when lock 9 is open and index 2 only when lock 8 is open; any other
        // index does nothing. Slot 2 holds the combined flag: it is set whenever a flag is set,
        // and cleared only when both slot 0 and slot 1 are false. Example: (1, true) gives [true,
        // false, true], then (1, false) gives all false.
        bool isNormal = Lock.CheckLockState(8) > 0;
        bool isElite = Lock.CheckLockState(9) > 0;
        if ((index == 1 && isElite) || (index == 2 && isNormal))
        {
            redShow[index - 1] = isShow;
            if (isShow)
                redShow[2] = true;
            else if (!redShow[0] && !redShow[1])
                redShow[2] = false;
        }
    }
    /// <summary>
    /// Static flags shared by every instance: slots 0 and 1 are set through ChangeRedState, and
    /// slot 2 holds the combined result of both.
    /// </summary>
    private static bool[] redShow = new bool[3];

    /// <summary>
    /// 显示玩法界面红点
    /// </summary>
    public void RedSignCtrl()
    {
    }
}
