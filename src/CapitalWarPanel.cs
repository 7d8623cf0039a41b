/*
 * Drives the capital campaign screen. It shows a row of zone items, two passes per zone with their
 * cost, drop previews and remaining attempts, and buttons to fight or sweep. ShowInfo, OnEnable
 * and OnCapitalItemClick each pick a selected item, then call SetMaskCon, then ShowDes. SetMaskCon
 * sets the zone id, unlocks pass masks and picks the sweep pass. ShowDes reads both pass rows from
 * config and fills the texts. The fight and sweep handlers read m_iZoneId, m_iPassId,
 * m_ActivityIndex, m_iStrengthCost and m_totalNum as those two steps left them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.UI.Common;
using GameLogic.Load;

public class CapitalWarPanel : MonoBehaviour
{
    public GameObject m_PanelCon;
    public CapitalItem m_CapitalItem;
    public Text ChoicePlace;
    public Text m_CostTxt;
    public Text m_CostValue;
    public Text m_CountTxt;
    public Text m_CountValue;
    public Text m_ClickItem1Des;
    public Text m_ClickItem2Des;
    public Text m_TimeTxt1;
    public Text m_TimeTxt2;
    private PanelTween m_pt;
    public Transform m_ItemCon;

    public Button m_CloseBtn;
    public Button m_BackBtn;
    public Button m_ExitBtn;
    public Image MainPanel;

    public Button m_SweepBtn;
    public Text SweepBtnText;
    Transform _transform;
    List<CapitalItem> m_ItemArr;
    CapitalItem m_SelectItemObj;
    /// <summary>
    /// Zone ids are multiples of 1000 and pass ids add 1 or 2 to them, so zone 3000 has passes 3001
    /// and 3002.
    /// </summary>
    public int m_iZoneId = 1000;
    /// <summary>
    /// Highest unlocked pass (1 or 2) found by SetMaskCon; 0 means none, and OnItemClick then
    /// refuses to start a fight.
    /// </summary>
    int m_ActivityIndex;
    public Button m_WarBtn;
    public Text WarBtnText;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetInst returns null once the panel is destroyed.
    /// </summary>
    public static CapitalWarPanel inst = null;

    int m_iStrengthCost;
    int m_iPassId;
    public SweepItem m_SweepItem;
    public Transform m_LeftItemCon;
    public Transform m_RightItemCon;
    public SweepItem[] m_RecruitItemArr1;
    public SweepItem[] m_RecruitItemArr2;
    /// <summary>
    /// Index 0 covers pass 1 and index 1 covers pass 2; an active mask means that pass is still
    /// locked.
    /// </summary>
    public Image[] m_ItemMaskCon;
    /// <summary>
    /// Total capital attempts read from config by ShowDes; remaining attempts are this value minus
    /// RoleData.m_iCapitalCount.
    /// </summary>
    int m_totalNum;
    ConfigRow m_PassInfoCfg1;
    ConfigRow m_PassInfoCfg2;

    public static CapitalWarPanel GetInst()
    {
        return inst;
    }
    
    private void OnDestroy()
    {
        inst = null;
    }
    void Awake()
    {
        inst = this;
        m_pt = new PanelTween(m_PanelCon);
        _transform = transform;
        // The panel starts hidden; ShowInfo is the call that opens it.
        gameObject.SetActive(false);
        EventTriggerListener.Get(m_WarBtn.gameObject).onClick = OnItemClick;

        m_RecruitItemArr1 = new SweepItem[4];
        m_RecruitItemArr2 = new SweepItem[4];
        // Eight drop slots are built once. Indices 0 to 3 go under the left container for pass 1
        // and 4 to 7 under the right for pass 2, so each pass shows at most four drops.
        for (int i = 0; i < 8; i++)
        {
            SweepItem _recruitItem = Instantiate(m_SweepItem).GetComponent<SweepItem>();
            _recruitItem.transform.SetParent(i < 4 ? m_LeftItemCon : m_RightItemCon);
            _recruitItem.transform.localScale = Vector3.one;
            if (i < 4)
            {
                m_RecruitItemArr1[i] = _recruitItem;
            }
            else
            {
                m_RecruitItemArr2[i - 4] = _recruitItem;
            }
        }

        m_ItemArr = new List<CapitalItem>();
        // One item per zone with a 1-based m_Index; OnCapitalItemClick maps that index back with
        // Index - 1.
        for (int i = 0; i < BaseData.iZoneCount; i++)
        {
            CapitalItem _Item = Instantiate(m_CapitalItem);
            _Item.transform.SetParent(m_ItemCon);
            _Item.transform.localScale = Vector3.one;
            _Item.m_Index = i + 1;
            m_ItemArr.Add(_Item);
        }

        EventTriggerListener.Get(m_SweepBtn.gameObject).onClick = OnSweepFun;
        EventTriggerListener.Get(m_CloseBtn.gameObject).onClick = OnCloseFun;
        EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnCloseFun;
        EventTriggerListener.Get(m_ExitBtn.gameObject).onClick = OnExit;

        // Registers the close button as the target of the shared back action.
        BaseData.GetInst().SetBackBtnFun(m_CloseBtn.gameObject);
        MainPanel.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/quwangjidi");
        ChoicePlace.text = ConfigData.GetStaticText("81062");
        SweepBtnText.text = ConfigData.GetStaticText("80195");
        WarBtnText.text = ConfigData.GetStaticText("81063");
    }

    void OnEnable()
    {
        // Repeats ShowInfo's refresh without its lock check or zone argument, using
        // ZoneData.GetOpenCapitalId directly as the list index.
        if (gameObject.activeSelf)
        {
            m_ActivityIndex = 0;
            for (int i = 0; i < BaseData.iZoneCount; i++)
            {
                CapitalItem _Item = m_ItemArr[i];
                _Item.ShowInfo(i + 1);
                _Item.ShowSelect(false);
            }
            int m_ok = ZoneData.GetOpenCapitalId();
            m_SelectItemObj = m_ItemArr[m_ok];
            SetMaskCon();
            ShowDes();
        }
    }

    void Start()
    {
        ShowLabel();
    }

    void ShowLabel()
    {
        m_CostTxt.text = ConfigData.GetStaticText("30032");
        m_CountTxt.text = ConfigData.GetStaticText("30005");
    }

    /// <summary>
    /// Clears the highlight on every zone item; OnCapitalItemClick calls it and then highlights the
    /// new selection.
    /// </summary>
    void ChangeSelect()
    {
        for (int i = 0; i < BaseData.iZoneCount; i++)
        {
            CapitalItem _Item = m_ItemArr[i];
            _Item.ShowSelect(false);
        }
    }

    /// <summary>
    /// Index is the clicked item's 1-based m_Index. A locked item only shows a notice, and the zone
    /// id, masks and texts stay as they were.
    /// </summary>
    public void OnCapitalItemClick(int Index)
    {
        m_SelectItemObj = m_ItemArr[Index - 1];
        if (m_SelectItemObj.m_bClickEnabled)
        {
            // Provisional value; SetMaskCon replaces it with the selected item's own m_ZoneID.
            m_iZoneId = Index * 1000;
            SetMaskCon();
            ShowDes();
            ChangeSelect();
            m_SelectItemObj.ShowSelect(true);
        }
        else
        {
            ShowNotice();
        }
    }

    /// <summary>
    ///显示提示信息
    /// </summary>
    void ShowNotice()
    {
        string _Text = ConfigData.GetStaticText("30105");
        MsgBoxPanel.GetInst().ShowInfo(_Text, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
    }

    /// <summary>
    /// Starts a fight on the highest unlocked pass. It refuses when no pass is unlocked or that
    /// pass's mask is shown, and when no attempts remain. Otherwise it saves the UI state, hides
    /// this panel and opens PassBattlePanel with the source type zone plus pass, e.g. 3000 + 2 =
    /// 3002.
    /// </summary>
    void OnItemClick(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(19);
        int iActIndex = m_ActivityIndex;
        if (iActIndex <= 0 || m_ItemMaskCon[iActIndex - 1].gameObject.activeSelf)
        {
            string _Text = ConfigData.GetStaticText("30113");
            MsgBoxPanel.GetInst().ShowInfo(_Text, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
            return;
        }
        if ((m_totalNum - RoleData.m_iCapitalCount) <= 0)
        {
            string _Text = ConfigData.GetStaticText("30114");
            MsgBoxPanel.GetInst().ShowInfo(_Text, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
            return;
        }
        SceneInit.m_SourceType = iActIndex + m_iZoneId;
        SceneInit.m_iBattleType = 2;
        CSUISkipMgr.f_instance.BeginSaveUIState();
        gameObject.SetActive(false);
        CSUISkipMgr.f_instance.RecordClosedUI(gameObject);
        PassBattlePanel.GetInst().ShowInfo(m_iZoneId, SceneInit.m_SourceType, null, false);
    }

    public void RefreshFun()
    {

    }

    /// <summary>
    /// Opens the panel unless feature lock 51 reports 0, in which case it shows the lock message
    /// and stops. A positive iZoneId selects the item at iZoneId / 1000 - 1, capped at 14, so 3000
    /// selects index 2. Otherwise the open capital id from ZoneData picks the item.
    /// </summary>
    public void ShowInfo(bool bPanelState = true,int iZoneId=0)
    {
        if (Lock.CheckLockState(51)==0)
        {
            Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common","51","BattleID"),"0");
            return;
        }
        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
        gameObject.SetActive(true);
        // Battle type 2 stays set while the panel is open. Closing or exiting resets it to 0, and
        // SweepFun sends it to the server.
        SceneInit.m_iBattleType = 2;
        m_ActivityIndex = 0;
        for (int i = 0; i < BaseData.iZoneCount; i++)
        {
            CapitalItem _Item = m_ItemArr[i];
            _Item.ShowInfo(i + 1);
            _Item.ShowSelect(false);
        }
        int m_ok = ZoneData.GetOpenCapitalId();
        if (iZoneId>0)
        {
            m_ok = (iZoneId / 1000) -1;
            if (m_ok>14)
            {
                m_ok = 14;
            }
        }
        m_SelectItemObj = m_ItemArr[m_ok];
        
        SetMaskCon();
        ShowDes();
    }

    /// <summary>
    /// Locks both passes, then unlocks each pass whose number appears as id % 1000 in the zone's
    /// source list. With zone 3000 and sources [3001], mask 0 is hidden and m_ActivityIndex becomes
    /// 1. Adding 3002 also hides mask 1 and sets it to 2. When no source matches, m_ActivityIndex
    /// keeps its earlier value.
    /// </summary>
    void SetMaskCon()
    {
        m_SelectItemObj.ShowSelect(true);
        m_iZoneId = m_SelectItemObj.m_ZoneID;
        CapitalInfo m_ZoneInfo = ZoneData.GetCapitalInfo(m_iZoneId);

        for (int i = 0; i < m_ItemMaskCon.Length; i++)
        {
            m_ItemMaskCon[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < m_ZoneInfo.iSourceIDArr.Count; i++)
        {
            if (((m_ZoneInfo.iSourceIDArr[i]) % 1000) == 1)
            {
                m_ItemMaskCon[0].gameObject.SetActive(false);
                m_ActivityIndex = 1;
            }
            if (((m_ZoneInfo.iSourceIDArr[i]) % 1000) == 2)
            {
                m_ItemMaskCon[1].gameObject.SetActive(false);
                m_ActivityIndex = 2;
            }
        }
        // The pass to sweep is 1 while pass 2 is locked, and 2 while pass 1 is locked. The second
        // check overrides the first. If both are unlocked, pass 2 is used.
        m_iPassId = m_iZoneId + 2;
        if (m_ItemMaskCon[1].gameObject.activeSelf==true)
        {
            m_iPassId = m_iZoneId + 1;
        }
        if (m_ItemMaskCon[0].gameObject.activeSelf == true)
        {
            m_iPassId = m_iZoneId + 2;
        }
        
    }

    /// <summary>
    /// Fills the texts from the OutputGame_Common rows of both passes. The cost shown sums
    /// CostStrength and EnterCost of pass 1 only, and SweepFun checks that same value. The count
    /// reads remaining over total, so a total of 5 with 2 used shows 3/5. Drop tooltips are on only
    /// for unlocked passes. Sweeping needs the zone passed and at least one attempt left.
    /// </summary>
    void ShowDes()
    {
        m_PassInfoCfg1 = ConfigData.GetValue("OutputGame_Common", (m_iZoneId + 1).ToString());
        m_PassInfoCfg2 = ConfigData.GetValue("OutputGame_Common", (m_iZoneId + 2).ToString());
        //For Text
        m_iStrengthCost = int.Parse(m_PassInfoCfg1.GetValue("CostStrength")) + int.Parse(m_PassInfoCfg1.GetValue("EnterCost"));
        m_CostValue.text = m_iStrengthCost.ToString();
        m_totalNum = int.Parse(ConfigData.GetValue("InitValues_Common", "CAPITAL_COUNT", "Value"));
        m_CountValue.text =  (m_totalNum - RoleData.m_iCapitalCount)+"/"+ m_totalNum;

        //For Des
        m_ClickItem1Des.text = m_PassInfoCfg1.GetValue("PassName");
        m_ClickItem2Des.text = m_PassInfoCfg2.GetValue("PassName");


        //Time
        m_TimeTxt1.text = m_PassInfoCfg1.GetValue("MessageDes");
        m_TimeTxt2.text = m_PassInfoCfg2.GetValue("MessageDes");

        //item
        ShowItemFun(m_PassInfoCfg1.GetValue("PassFallItem"), m_RecruitItemArr1,m_ItemMaskCon[0].gameObject.activeSelf== false);
        ShowItemFun(m_PassInfoCfg2.GetValue("PassFallItem"), m_RecruitItemArr2, m_ItemMaskCon[1].gameObject.activeSelf == false);

        CapitalInfo m_ZoneInfo = ZoneData.GetCapitalInfo(m_iZoneId);
        m_SweepBtn.interactable = m_ZoneInfo.bPass && ((m_totalNum - RoleData.m_iCapitalCount) > 0);
    }

    /// <summary>
    /// A fallItemStr of "-1" means no drops and hides every slot. Otherwise it is a JSON object of
    /// item id to count. All slots are hidden, then filled in the Hashtable's enumeration order up
    /// to the slot count. An id with no local item info still uses up a slot position, and that
    /// slot stays hidden.
    /// </summary>
    void ShowItemFun(string fallItemStr, SweepItem[] nRecruitItemArr, bool bTip = true)
    {
        int i = 0;
        if (fallItemStr != "-1")
        {
            Hashtable _ItemStr = MiniJSON.jsonDecode(fallItemStr) as Hashtable;
            ItemInfo _ItemInfo;
            int num = 0;
            for (i = 0; i < nRecruitItemArr.Length; i++)
            {
                nRecruitItemArr[i].gameObject.SetActive(false);
            }
            foreach (DictionaryEntry _Item in _ItemStr)
            {
                if (num >= nRecruitItemArr.Length)
                {
                    break;
                }
                _ItemInfo = ItemData.GetLocalItemInfo(int.Parse(_Item.Key.ToString()));
                if (_ItemInfo != null)
                {
                    SweepItem nNewItem = nRecruitItemArr[num];
                    nNewItem.gameObject.SetActive(true);
                    nNewItem.SetInfo(_ItemInfo.iListID, _ItemInfo.sIcon, _ItemInfo.iQuality, _Item.Value.ToString(), _ItemInfo.iFormatIndex,false, bTip, string.Empty);
                    nNewItem.background.sprite = CSLoadAtlas.f_instance.LoadSprite(_ItemInfo.sIconBg);
                }
                num++;
            }
        }
        else
        {
            for (i = 0; i < nRecruitItemArr.Length; i++)
            {
                nRecruitItemArr[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Refreshes the panel after a successful sweep.
    /// </summary>
    public void SweepSucc()
    {
        // Passing m_iZoneId makes ShowInfo reselect the same zone instead of the open capital.
        ShowInfo(true, m_iZoneId);
    }

    /// <summary>
    /// Sweeps once on m_iPassId. The zone's pass flag is used as the star value, with the remaining
    /// attempts and cost left by ShowDes.
    /// </summary>
    public void OnSweepFun(GameObject obj)
    {
        CapitalInfo m_ZoneInfo = ZoneData.GetCapitalInfo(m_iZoneId);
        SweepFun(m_iZoneId, m_iPassId, m_ZoneInfo.bPass ? 1 : 0, (m_totalNum - RoleData.m_iCapitalCount), m_iStrengthCost, 1);

    }

    /// <summary>
    /// Checks in order that the pass is cleared (iStar &gt; 0), that attempts remain, that the
    /// player holds iSweepCount sweep items, and that strength covers iSweepCount * iCostStrength.
    /// The first failure shows its message and stops, and a strength shortage offers a callback
    /// that opens the strength purchase panel. On success it sends role id, zone, pass, sweep count
    /// and battle type to the server.
    /// </summary>
    public void SweepFun(int iZoneId, int iPassId, int iStar, int iHaveCount, int iCostStrength, int iSweepCount)
    {
        int iHaveNum = ItemData.GetItemInfo(BaseData.iSweepId, false) == null ? 0 : ItemData.GetItemInfo(BaseData.iSweepId, false).iHaveNum;
        if (iStar <= 0)
        {
            string _Text = ConfigData.GetStaticText("30133");
            MsgBoxPanel.GetInst().ShowInfo(_Text, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
            return;
        }

        if (iHaveCount <= 0)
        {
            string _Text = ConfigData.GetStaticText("30114");
            MsgBoxPanel.GetInst().ShowInfo(_Text, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
            return;
        }
        if (iHaveNum < iSweepCount)
        {
            string _Text = ConfigData.GetStaticText("30035");
            MsgBoxPanel.GetInst().ShowInfo(_Text, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
            return;
        }
        if (RoleResData.GetCount(ResType.STRENTH) < (iSweepCount * iCostStrength))
        {
            string _Text = ConfigData.GetStaticText("30036");
            MsgBoxPanel.GetInst().ShowInfo(_Text, () =>
            {
				DiamondToRes.GetInst().ShowByType("Strenth");
            }, 0, 100, null, string.Empty, string.Empty, true, "white", 30);
            return;
        }

        ArrayList arrayList = new ArrayList();
        arrayList.Add(RoleData.m_iRoleId);
        arrayList.Add(iZoneId);
        arrayList.Add(iPassId);
        arrayList.Add(iSweepCount);
        arrayList.Add(SceneInit.m_iBattleType);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_BATTLE_SWEEP, arrayList, true, false);


    }

    public void OnCloseFun(GameObject obj)
	{
        DoClosePanel();
    }

	/// <summary>
	/// Returns to the previously saved UI state, whereas OnExit resets to the main scene's hero
	/// panel state. Both clear the battle type and RecruitPanel's m_bCapitalBack.
	/// </summary>
	public void DoClosePanel()
	{
		CSUISkipMgr.f_instance.ToLastUIState();
		gameObject.SetActive(false);
		SceneInit.m_iBattleType = 0;

		RecruitPanel.GetInst().m_bCapitalBack = false;
	}

    public void OnExit(GameObject obj)
    {
        CSUISkipMgr.f_instance.ResetUIState(MainScenePanel.GetInst().m_heroPanelState);
        gameObject.SetActive(false);
		SceneInit.m_iBattleType = 0;

        RecruitPanel.GetInst().m_bCapitalBack = false;
    }
}
