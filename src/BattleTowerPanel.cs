/*
 * Shows the tower challenge panel: floors in pages of five, the selected floor's defending heroes
 * with their remaining HP and power, and the floor's award items. It also sends init, reset, sweep
 * and award requests to the server. ShowInfo is the entry point. It picks the floor and page, then
 * either requests floor data and stops, or opens the panel and runs ChangeTowerInfo to fill the
 * floor slots followed by ChangeInfo to fill the detail view. m_TowerId, m_CurPage and
 * m_SelectedTower are shared across these steps, and the m_TowerInfoCfg row loaded by ChangeInfo
 * is read later when a battle starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleTowerPanel : MonoBehaviour
{
    List<TowerItem> m_TowerItemArr;
    PanelTween m_pt;
    public GameObject m_PanelCon;
    public GameObject m_ScrollView;
    public TowerItem m_TowerItem;
    /// <summary>
    /// Floor slots for the current page; slot k (counting from 0) shows floor k + 1 + (m_CurPage -
    /// 1) * 5.
    /// </summary>
    public TowerItem[] m_TowerItemCon;
    /// <summary>
    /// Two navigation items: index 0 shows the last floor of the previous page, and index 1 the
    /// first floor of the next page.
    /// </summary>
    public TowerItem[] m_TowerItemPageCon;
    /// <summary>
    /// Defending hero slots; heroes in the config list beyond this array's length get no slot in
    /// the view.
    /// </summary>
    public ChoiceItem[] m_HeroItemCon;
    /// <summary>
    /// Award item slots filled by ShowItemFun; items beyond this count are not shown.
    /// </summary>
    public SweepItem[] m_BagItemCon;
    Transform _transform;

    int m_Towercount;
    /// <summary>
    /// Floor whose slot ChangeTowerInfo highlights.
    /// </summary>
    int m_SelectedTower;
    Vector2 changePos;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetInst returns null before the panel awakes or
    /// after it is destroyed.
    /// </summary>
    public static BattleTowerPanel inst;
    public static BattleTowerPanel GetInst()
    {
        return inst;
    }

    void OnDestroy()
    {
        inst = null;
    }

    void Awake()
    {
        inst = this;
        _transform = transform;
        m_pt = new PanelTween(m_PanelCon);
        // Hides the panel right after registering it; it becomes visible through ShowInfo,
        // ReInitFun or ChangeTowerInfo.
        gameObject.SetActive(false);
        m_WheelwarCfg = ConfigData.GetValue("Wheelwar_Common");
        m_TowerItemArr = new List<TowerItem>();
        m_Towercount = ConfigData.GetSize("Wheelwar_Common");
        // Integer division into pages of five, e.g. 25 floors give 5 pages.
        m_TotalPage = m_Towercount / 5;
        TowerItem item;
        for (int i = 0; i < m_TowerItemPageCon.Length; i++)
        {
            item = m_TowerItemPageCon[i];
            item.ShowSelect(false);
        }
        for (int i = 0; i < m_TowerItemCon.Length; i++)
        {
            item = m_TowerItemCon[i];
        }
        for (int i = 0; i < m_HeroItemCon.Length; i++)
        {
        }
    }

    void OnItemDrag(GameObject go, Vector2 pos)
    {
        // Keeps the latest drag delta so that OnItemPress can tell on release whether the drag
        // moved vertically.
        changePos = pos;
    }

    void OnItemPress(GameObject go, bool isPressed)
    {
        // On release after a vertical drag the stored y is cleared, so the next press starts from
        // zero.
        if (!isPressed && System.Math.Abs(changePos.y) > 0)
        {
            changePos.y = 0;
        }
    }

    #region
    /// <summary>
    /// Places a floor item under the scroll view at unit scale, stacking downward 70 units per
    /// index from y = 166: index 0 sits at 166 and index 2 at 26.
    /// </summary>
    void InitItem(TowerItem ItemObj, int nIndex)
    {
        ItemObj.transform.parent = m_ScrollView.transform;
        ItemObj.transform.localScale = Vector3.one;
        ItemObj.transform.localPosition = new Vector3(0, 166 - nIndex * 70, 0);
    }
    #endregion

    int m_CurPage = 1;
    int m_TotalPage = 1;
    /// <summary>
    /// bWar true means returning from a tower battle, so the floor comes from SceneInit.m_PassId
    /// instead of the first unclaimed floor; bState is not read.
    /// </summary>
    public void ShowInfo(bool bState = false, bool bWar = false)
    {
        if (Lock.CheckLockState(30) == 0)
        {
            Lock.LockRemindMsg("0", "0");
            return;
        }

        m_bWar = bWar;
        if (m_bWar) m_TowerId = SceneInit.m_PassId;
        else m_TowerId = GetCurTowerId();
        m_SelectedTower = m_TowerId;
        // Page of five holding the floor: floor 5 gives 4 / 5 + 1 = 1, and floor 6 gives 5 / 5 + 1
        // = 2.
        m_CurPage = (m_TowerId - 1) / 5 + 1;
        DealPageFun();
        // Raises the resource bar depth to this panel's level only when it is not already there,
        // passing the previous depth along.
        if (MainScenePanel.GetInst().GetResourceDepth() != DepthType.DEPTH_BATTLE_TOWER) 
            MainScenePanel.GetInst().SetResouceDepth(DepthType.DEPTH_BATTLE_TOWER, false, MainScenePanel.GetInst().GetResourceDepth());
        TowerInfo tiInfo = ZoneData.GetTowerInfo(m_TowerId, false);
        // Without floor data or a record player name, the panel stays hidden here and an init
        // request for this role and floor is sent instead.
        if (tiInfo == null || (tiInfo != null && (tiInfo.sRecordPlayerName == string.Empty)))
        {
            ArrayList parmArr = new ArrayList();
            parmArr.Add(RoleData.m_iRoleId);
            parmArr.Add(m_TowerId);
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_TOWER_INIT, parmArr, true, false);
            return;
        }
        gameObject.SetActive(true);
        // Registers with the panel stack so the PopPanel call in OnBackFun can close it.
        PanelStackManager.PushPanel(_transform);
        ChangeTowerInfo();
        ChangeInfo(m_TowerId);
    }

    /// <summary>
    /// Result of SetBtnState, read by OnSweepFun.
    /// </summary>
    bool m_bSweep = true;
    int m_CanSweepId = 1;
    /// <summary>
    /// Sets the two navigation items for m_CurPage: on page 2 the next-page item shows floor 11 and
    /// the previous-page item floor 5. The previous item is hidden on the first page and the next
    /// item on the last page.
    /// </summary>
    void DealPageFun()
    {
        if (m_CurPage <= 1) m_TowerItemPageCon[0].gameObject.SetActive(false); 
        else if (m_CurPage >= m_TotalPage) m_TowerItemPageCon[1].gameObject.SetActive(false);
        if (m_CurPage < m_TotalPage)
            m_TowerItemPageCon[1].ShowInfo(m_CurPage * 5 + 1);
        if (m_CurPage > 1)
            m_TowerItemPageCon[0].ShowInfo((m_CurPage - 1) * 5); 
    }

    void RefreshPageFun()
    {
        ChangeTowerInfo();
    }

    /// <summary>
    /// Returns the id of the first entry in ZoneData.m_TowerArr, in list order, whose award state
    /// is below 1, or 1 when none qualifies or the list is empty.
    /// </summary>
    int GetCurTowerId()
    {
        int iTowerId = 1;
        for (int i = 0; i < ZoneData.m_TowerArr.Count; i++)
        {
            TowerInfo tiInfo = ZoneData.m_TowerArr[i];
            if (tiInfo.iAwardState < 1)
            {
                iTowerId = tiInfo.iTowerId;
                break;
            }
        }
        return iTowerId;
    }

    /// <summary>
    /// Same search as GetCurTowerId, but returns 0 when nothing qualifies, which SetBtnState treats
    /// as nothing to sweep.
    /// </summary>
    int GetCurSweepTowerId()
    {
        int iTowerId = 0;
        for (int i = 0; i < ZoneData.m_TowerArr.Count; i++)
        {
            TowerInfo tiInfo = ZoneData.m_TowerArr[i];
            if (tiInfo.iAwardState < 1)
            {
                iTowerId = tiInfo.iTowerId;
                break;
            }
        }
        return iTowerId;
    }

    /// <summary>
    /// Redraws the floor slots and the detail for the current m_TowerId without re-checking the
    /// lock or requesting data.
    /// </summary>
    public void RefreshTowerInfo()
    {
        ChangeTowerInfo();
        ChangeInfo(m_TowerId);
    }

    /// <summary>
    /// Redraws the slots, then reruns ShowInfo with bWar false, so the floor is recomputed from the
    /// first unclaimed entry.
    /// </summary>
    public void ReSweepTowerInfo()
    {
        ChangeTowerInfo();
        ShowInfo(false, false);
    }

    /// <summary>
    /// Same effect as ReSweepTowerInfo, since both ShowInfo defaults are false.
    /// </summary>
    public void ResetInfo()
    {
        ChangeTowerInfo();
        ShowInfo();
    }

    /// <summary>
    /// Activates the panel and clears every slot's highlight. It then gives each slot its floor id
    /// for the current page and highlights the one equal to m_SelectedTower; page 2 with five slots
    /// shows floors 6 to 10.
    /// </summary>
    void ChangeTowerInfo()
    {
        gameObject.SetActive(true);
        TowerItem item;
        for (int i = 0; i < m_TowerItemCon.Length; i++)
        {
            item = m_TowerItemCon[i];
            item.ShowSelect(false);
        }
        int iCurId = GetCurTowerId();
        for (int i = 1; i <= m_TowerItemCon.Length; i++)
        {
            int iTowerId = i + (m_CurPage - 1) * 5;
            item = m_TowerItemCon[i - 1];
            item.ShowInfo(iTowerId);
            if (iTowerId == m_SelectedTower) item.ShowSelect(true);
        }
    }

    void ResetTowerState()
    {
        for (int i = 0; i < m_TowerItemCon.Length; i++)
        {
            TowerItem item = m_TowerItemCon[i];
            item.ShowSelect(false);
        }
    }

    /// <summary>
    /// m_bSweep is true only when an unclaimed floor exists (id above 0) and does not exceed
    /// RoleData.m_TowerMax: floor 4 with max 6 gives true, and floor 7 with max 6 gives false.
    /// </summary>
    void SetBtnState()
    {
        int iTowerId = GetCurSweepTowerId();
        m_bSweep = (iTowerId > 0) && ((RoleData.m_TowerMax - iTowerId) >= 0) ? true : false;
    }

    /// <summary>
    /// Fills the detail view: highlights the slot of m_TowerId, builds ZoneData.m_NpcInfo from the
    /// floor's hero list with each hero's HP and power, then shows the award items. It returns
    /// early, leaving the award slots as they were, when the floor or award config row is missing.
    /// </summary>
    void ChangeInfo(int nTowerId)
    {
        m_TowerInfo = ZoneData.GetTowerInfo(m_TowerId, false);
        // Slot index within the page: floor 7 gives 7 % 5 - 1 = 1, while floor 10 leaves remainder
        // 0 and maps to the last slot, index 4.
        if (m_TowerId % 5 == 0) m_TowerItemCon[4].ShowSelect(true);
        else m_TowerItemCon[m_TowerId % 5 - 1].ShowSelect(true);
        m_TowerInfoCfg = ConfigData.GetValue("Wheelwar_Common", nTowerId.ToString());
        if (m_TowerInfoCfg == null) return;

        int iHeroId = 0;
        int iCount = 0;

        // A fresh defender set replaces the previous one on each call.
        ZoneData.m_NpcInfo = new TowerNpcInfo();
        HeroInfo hiInfo;
        string[] strArr = new string[0];
        strArr = m_TowerInfoCfg.GetValue("TowerHerosId").Split(new char[] { ',' });
        ChoiceItem item;
        int iHp = 0; int iMaxHp = 0;
        float iRealHp = 0; 
        float iPower = 0;
        // Difficulty multiplier for NPC HP: with config Hp 1000 and TowerHard 1.5, max HP is 1500.
        float iHard = float.Parse(m_TowerInfoCfg.GetValue("TowerHard"));
        for (int i = 0; i < m_HeroItemCon.Length; i++)
        {
            item = m_HeroItemCon[i];
            // Every slot starts hidden; only slots whose config hero resolves to local hero info
            // are shown again.
            item.gameObject.SetActive(false);
            if (i < strArr.Length)
            {
                iHeroId = int.Parse(strArr[i]);
                hiInfo = HeroData.GetLocalHeroInfo( iHeroId, true );
                if (hiInfo != null)
                {
                    iHp = int.Parse(ConfigData.GetValue("NPC_Common", iHeroId.ToString(), "Hp"));
                    iMaxHp = (int)((float)iHp * iHard);
                    // Award state -1 gives full HP. State 0 gives the saved robot HP, where a
                    // saved 0 also means full HP, plus its saved power and soldier count. Any
                    // other state gives -1, shown as dead.
                    if (m_TowerInfo.iAwardState == -1) iRealHp = iMaxHp;
                    else if (m_TowerInfo.iAwardState == 0)
                    {
                        TowerRobotInfo robotInfo = HeroData.GetTowerHero(iHeroId);
                        if (robotInfo != null)
                        {
                            if (robotInfo.iHp == 0) iRealHp = iMaxHp;
                            else iRealHp = robotInfo.iHp;
                            iPower = robotInfo.iPower;
                            hiInfo.iSoliderNum = robotInfo.iSoliderNum;
                        }
                    }
                    else iRealHp = -1;

                    ZoneData.m_NpcInfo.m_DefendHeroInfos[i] = hiInfo;
                    item.gameObject.SetActive(true);
                    item.Info = hiInfo;
                    item.EnterType = HeroChoice.EnterType.TagMatch;
                    item.Lv = hiInfo.iLevel = int.Parse(m_TowerInfoCfg.GetValue("HeroLv")); 
                    item.StarCtrl(int.Parse(m_TowerInfoCfg.GetValue("HeroStar")));
                    hiInfo.iStarLevel = int.Parse(m_TowerInfoCfg.GetValue("HeroStar"));
                    item.Quality = hiInfo.iQuality = int.Parse(m_TowerInfoCfg.GetValue("HeroQuality"));
                    // The HP bar fraction includes the hero's extra HP in the denominator: 750
                    // remaining of 1500 with 500 extra shows 0.375.
                    item.Hp.value = iRealHp * 1.0f / (iMaxHp + hiInfo.fAddHp);
                    hiInfo.fTowerResHp = iRealHp;
                    hiInfo.iHp = iMaxHp;
                    hiInfo.fTowerPower = iPower;
                    // Only living heroes stay clickable and get tooltips; a dead hero's collider
                    // is disabled.
                    if (iRealHp > 0)
                    {
                        item.IsDead = false;
                        item.GetComponent<BoxCollider>().enabled = true;
                        item.AddTips(nTowerId);
                    }
                    else
                    {
                        item.GetComponent<BoxCollider>().enabled = false;
                        item.IsDead = true;
                    }
                    // Power bar fraction measured against the hero's max power.
                    item.Mp.value = iPower * 1.0f / hiInfo.iMaxPower;
                }
            }
        }
        // The floor's award id selects an Award_Common row, whose Item field feeds the award
        // slots.
        int iAwardId = int.Parse(m_TowerInfoCfg.GetValue("TowerAward"));
        m_AwardInfoCfg = ConfigData.GetValue("Award_Common", iAwardId.ToString());
        if (m_AwardInfoCfg == null) return;
        ShowItemFun( m_AwardInfoCfg.GetValue("Item") );
    }

    /// <summary>
    /// Static counterpart of the hero loop in ChangeInfo for floor nTowerId. It computes the same
    /// level, star, quality, HP and power values into ZoneData.m_NpcInfo without touching the UI,
    /// and covers every hero in the config list instead of only as many as there are slots. It
    /// expects the floor's TowerInfo and config row to exist, since both are dereferenced.
    /// </summary>
    public static void SetTowerHeroInfo(int nTowerId)
    {
        TowerInfo tiInfo = ZoneData.GetTowerInfo(nTowerId, false);

        ConfigRow values = ConfigData.GetValue("Wheelwar_Common", nTowerId.ToString());
        ZoneData.m_NpcInfo = new TowerNpcInfo();
        HeroInfo hiInfo = null;
        string[] strArr = new string[0];
        strArr = values.GetValue("TowerHerosId").Split(new char[] { ',' });
        int iHeroId = 0;
        float iHard = float.Parse(values.GetValue("TowerHard"));
        float iRealHp = 0;
        float iPower = 0;
        for (int i = 0, max = strArr.Length; i < max; i++)
        {
            iHeroId = int.Parse(strArr[i]);
            hiInfo = HeroData.GetLocalHeroInfo(iHeroId, true);
            if (hiInfo != null)
            {
                int iHp = int.Parse(ConfigData.GetValue("NPC_Common", iHeroId.ToString(), "Hp"));
                int iMaxHp = (int)((float)iHp * iHard);
                if (tiInfo.iAwardState == -1) iRealHp = iMaxHp;
                else if (tiInfo.iAwardState == 0)
                {
                    TowerRobotInfo robotInfo = HeroData.GetTowerHero(iHeroId);
                    if (robotInfo != null)
                    {
                        if (robotInfo.iHp == 0) iRealHp = iMaxHp;
                        else iRealHp = robotInfo.iHp;
                        iPower = robotInfo.iPower;
                        hiInfo.iSoliderNum = robotInfo.iSoliderNum;
                    }
                }
                else iRealHp = -1;
                hiInfo.iLevel = int.Parse(values.GetValue("HeroLv"));
                hiInfo.iStarLevel = int.Parse(values.GetValue("HeroStar"));
                hiInfo.iQuality = int.Parse(values.GetValue("HeroQuality"));
                hiInfo.fTowerResHp = iRealHp;
                hiInfo.iHp = iMaxHp;
                hiInfo.fTowerPower = iPower;

                ZoneData.m_NpcInfo.m_DefendHeroInfos[i] = hiInfo;
            }
        }
    }

    /// <summary>
    /// Takes a JSON object mapping item id to count, or the string -1. It hides every award slot,
    /// then fills slots in table order until they run out.
    /// </summary>
    void ShowItemFun(string fallItemStr)
    {
        if (fallItemStr != "-1") //-1表示无可掉落物品
        {
            Hashtable itemTable = MiniJSON.jsonDecode(fallItemStr) as Hashtable;
            ItemInfo itemInfo;
            int iCount = 0;
            
            for (int i = 0; i < m_BagItemCon.Length; i++ )
            {
                m_BagItemCon[i].gameObject.SetActive(false);
            }
            foreach (DictionaryEntry value in itemTable)
            {
                if (iCount >= m_BagItemCon.Length) break;
                itemInfo = ItemData.GetLocalItemInfo(int.Parse(value.Key.ToString()));
                if (itemInfo != null)
                {
                    SweepItem item = m_BagItemCon[iCount];
                    item.gameObject.SetActive(true);
                    item.SetInfo(itemInfo.iListID, itemInfo.sIcon, itemInfo.iQuality, value.Value.ToString(), itemInfo.iFormatIndex, false, true, string.Empty);
                    item.background.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(itemInfo.sIconBg);
                }
                // The counter advances even when an item id has no local info, so that slot stays
                // hidden and the next item uses the following slot.
                iCount++;
            }
        }
    }

    /// <summary>
    /// Plays a click sound and clears the highlights, then either requests floor data or redraws
    /// the detail for m_TowerId. Afterwards it shows a notice when there is no floor data or the
    /// award state is negative.
    /// </summary>
    void OnItemClick(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(19);
        ResetTowerState();
        m_SelectedTower = m_TowerId;
        TowerInfo tiInfo = ZoneData.GetTowerInfo(m_TowerId, false);
        if (tiInfo == null || ((tiInfo != null) && (tiInfo.sRecordPlayerName == string.Empty)))
        {
            ArrayList parmArr = new ArrayList();
            parmArr.Add(RoleData.m_iRoleId);
            parmArr.Add(m_TowerId);
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_TOWER_INIT, parmArr, true, false);

        }
        else ChangeInfo(m_TowerId);
        if (tiInfo == null || ((tiInfo != null) && (tiInfo.iAwardState < 0)))
        {
            string strStaticTxt = ConfigData.GetStaticText("30130");
            MsgBoxPanel.GetInst().ShowInfo(strStaticTxt, null, MsgBoxPanel.MsgBoxStyle.MsgBoxStyle_OK, 100, null, string.Empty, string.Empty, true, "white", LableType.LABELTYPE_CHALLENGE_REPROT);
        }
    }

    public void ReInitFun()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            PanelStackManager.PushPanel(_transform);
        }
        ChangeTowerInfo();
        ChangeInfo(m_TowerId);
    }

    /// <summary>
    /// Remaining resets equal the VIP limit minus the used count in RoleData.m_TowerCount: a limit
    /// of 3 with 3 used leaves 0, so only a notice is shown. Otherwise a confirm box calls
    /// SendResetMessage on OK.
    /// </summary>
    void OnResetFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(19);
        m_totalNum = VipLevel.GetVIPLevelLimit("TowerReset", -1);
        int iLeftNum = m_totalNum - RoleData.m_TowerCount;
        if (iLeftNum <= 0)
        {
            string strStaticTxt = ConfigData.GetStaticText("30131");//今日重置次数不足
            MsgBoxPanel.GetInst().ShowInfo(strStaticTxt, null, MsgBoxPanel.MsgBoxStyle.MsgBoxStyle_OK, 100, null, string.Empty, string.Empty, true, "white", LableType.LABELTYPE_CHALLENGE_REPROT);
        }
        else
        {
            string strStaticTxt = ConfigData.GetStaticText("30132");//重置为锁妖塔第一层，是否确认

            MsgBoxPanel.GetInst().ShowInfo(strStaticTxt, SendResetMessage, MsgBoxPanel.MsgBoxStyle.MsgBoxStyle_OKCancel, 100, null, string.Empty, string.Empty, true, "white", LableType.LABELTYPE_CHALLENGE_REPROT);
        }
    }

    void SendResetMessage()
    {
        ArrayList parmArr = new ArrayList();
        parmArr.Add(RoleData.m_iRoleId);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_TOWER_RESET, parmArr, false, false);
    }

    /// <summary>
    /// Checks sweep eligibility, then prices a sweep from the first unclaimed floor up to
    /// RoleData.m_TowerMax. If gold falls short, it offers the highest affordable floor instead.
    /// When no floor is affordable and payment is enabled, it shows a prompt that opens the diamond
    /// shop.
    /// </summary>
    void OnSweepFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(19);
        SetBtnState();
        if (!m_bSweep)
        {
            string strStaticTxt = ConfigData.GetStaticText("30133"); //今日已扫荡过！
            MsgBoxPanel.GetInst().ShowInfo(strStaticTxt, null, MsgBoxPanel.MsgBoxStyle.MsgBoxStyle_OK, 100, null, string.Empty, string.Empty, true, "white", LableType.LABELTYPE_CHALLENGE_REPROT);
            return;
        }
        int iCurTowerId = GetCurSweepTowerId();
        int iTotalCost = GetCost(iCurTowerId, RoleData.m_TowerMax);
        int iMaxTower = 0;
        if (RoleData.GoldNum < iTotalCost)
        {
            iMaxTower = GetCanSweepId();
            if (iMaxTower > 0)
            {
                iTotalCost = GetCost(iCurTowerId, iMaxTower);
                string strStaticTxt = string.Format(ConfigData.GetStaticText("30134"), iTotalCost, iMaxTower);
                MsgBoxPanel.GetInst().ShowInfo(strStaticTxt, SendSweepMessage, MsgBoxPanel.MsgBoxStyle.MsgBoxStyle_OKCancel, 100, null, string.Empty, string.Empty, true, "white", LableType.LABELTYPE_CHALLENGE_REPROT);
            }
            else
            {
                if (!ApplicationEntry.bPay) return;
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30075"), BuyGold, MsgBoxPanel.MsgBoxStyle.MsgBoxStyle_OKCancel, 100, null, string.Empty, string.Empty, true, "white", LableType.LABELTYPE_CHALLENGE_REPROT);//你的钻石不足
            }
        }
        else
        {
            string strStaticTxt = string.Format(ConfigData.GetStaticText("30135"), iTotalCost, RoleData.m_TowerMax);
            MsgBoxPanel.GetInst().ShowInfo(strStaticTxt, SendSweepMessage, MsgBoxPanel.MsgBoxStyle.MsgBoxStyle_OKCancel, 100, null, string.Empty, string.Empty, true, "white", LableType.LABELTYPE_CHALLENGE_REPROT);
            
        }
    }

    void SendSweepMessage()
    {
        ArrayList parmArr = new ArrayList();
        parmArr.Add(RoleData.m_iRoleId);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_TOWER_SWEEP, parmArr, false, false);
    }

    /// <summary>
    /// Counts down from RoleData.m_TowerMax and returns the first floor whose cost from the current
    /// sweep floor fits RoleData.GoldNum, or 0. Example: current floor 3, max 8, each floor costing
    /// 10, gold 35. Floor 8 costs 60, 7 costs 50, 6 costs 40 and 5 costs 30, so 5 is returned. It
    /// also stores the max in m_CanSweepId.
    /// </summary>
    int GetCanSweepId()
    {
        int iRetVal = 0;
        int iTotalCost = 0;
        int iCurTowerId = GetCurSweepTowerId();
        m_CanSweepId = RoleData.m_TowerMax;
        for (int i = m_CanSweepId; i > 0; i--)
        {
            iTotalCost = GetCost(iCurTowerId, i);
            if (RoleData.GoldNum >= iTotalCost)
            {
                iRetVal = i;
                break;
            }
        }
        return iRetVal;
    }

    /// <summary>
    /// Sums TowerCost over config rows whose numeric key lies in nPreId..nCurId inclusive; for 3
    /// and 5 that is rows 3, 4 and 5. The loop stops at the first key above nCurId, so it counts on
    /// the table enumerating rows in ascending key order.
    /// </summary>
    int GetCost(int nPreId, int nCurId)
    {
        int iTotalCost = 0;
        foreach (KeyValuePair<string, ConfigRow> data in m_WheelwarCfg.m_Data)
        {
            int iCurId = int.Parse(data.Key);
            if ((iCurId >= nPreId) && (iCurId <= nCurId))
                iTotalCost += int.Parse(ConfigData.GetValue("Wheelwar_Common", data.Key, "TowerCost"));
            if (iCurId > nCurId) break;
        }
        return iTotalCost;
    }

    ConfigTable m_WheelwarCfg = null;
    int m_totalNum;
    /// <summary>
    /// Floor shown in the detail view; set by ShowInfo and read by the click, war and award
    /// handlers.
    /// </summary>
    int m_TowerId;
    bool m_bWar;
    void BuyGold()
    {
        BuyDiamond.GetInst().ShowPanel();
    }

    /// <summary>
    /// Hands the floor to the battle scene through SceneInit statics and opens hero selection;
    /// ChangeInfo must already have loaded m_TowerInfoCfg.
    /// </summary>
    void OnWarFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(19);
        SceneInit.m_PassId = m_TowerId;
        SceneInit.m_iBattleType = 7;
        SceneInit.m_sceneObjName = m_TowerInfoCfg.GetValue("TowerSceneId");
        HeroChoice.GetInst().Open(HeroChoice.EnterType.TagMatch);
    }

    /// <summary>
    /// Requests the award for the floor currently shown.
    /// </summary>
    void OnAwardFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(19);
        ArrayList parmArr = new ArrayList();
        parmArr.Add(RoleData.m_iRoleId);
        parmArr.Add(m_TowerId);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_TOWER_AWARD, parmArr, false, false);
    }

    TowerInfo m_TowerInfo;
    ConfigRow m_TowerInfoCfg = null;
    ConfigRow m_AwardInfoCfg = null;

    /// <summary>
    /// When the panel was reached through an equipment link, the linking panel is reset and this
    /// panel closed first; the panel stack pop happens in every case.
    /// </summary>
    void OnBackFun(GameObject Obj)
    {
        AudioHelper.GetInst().PlayEffect(9);
        if (EquipAcquire.BasicCtrl || EquipAcquire.ToAcqure || EquipAcquire.FetterCtrl)
        {
            if (EquipAcquire.BasicCtrl) { HeroListPanel.GetInst().basicPanel.LinkReset(); }
            if (EquipAcquire.ToAcqure)  { HeroListPanel.GetInst().basicPanel.LinkResetV2(); }
            if (EquipAcquire.FetterCtrl) { HeroFetterPanel.GetInst().LinkReset(); }
            DoClosePanel();
        }
        PanelStackManager.PopPanel(_transform);
    }

    /// <summary>
    /// Hides the panel and restores the resource bar depth from this panel's level.
    /// </summary>
    public void DoClosePanel()
    {
        gameObject.SetActive(false);
        MainScenePanel.GetInst().SetResouceDepth(0, false, DepthType.DEPTH_BATTLE_TOWER);
    }
}
