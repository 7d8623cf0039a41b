/*
 * Lists the player's tactics in a paged bag for one tactic slot of the hero selected in
 * HeroBasicPanel, shows the picked tactic's details beside the list, and sends equip, unequip or
 * replace requests to the server. Open checks that any tactics exist, then ChangeInfo calls
 * SetData, which resets the filters and rebuilds the list through AssignItem, Assign and
 * OffActive. Clicking a cell goes through TacticsItem.OnTacticsBagSelect to OnClick, which fills
 * the details and stores the pick on the hero list's tactics panel. The equip button compares the
 * tactic held by SCR_TacticsPanel with the slot in f_TacticsItem. Setting the static PostEquipRes
 * applies the outcome of an equip change to the hero screens.
 */
using Assets.Code.UI.Common;
using GameLogic.Load;
using System.Collections;
using System.Collections.Generic;
using Games.UI;
using UnityEngine;
using UnityEngine.UI;

public class TacticsBagPanel : MonoBehaviour
{
    public GameObject BackBtn;
    public UGUIList SuborList;
    public GameObject _goRisingStar;
    public Text m_RisingStarBtnTxt;
    /// <summary>
    /// Page size; AssignItem divides the filtered count by it to get AllPage, and Assign only
    /// builds cells whose running count falls inside the current page.
    /// </summary>
    public int _uPageCount = 400;
    public Transform Conent;

    public Image m_IconImg;
    public Image m_QualityImg;
    public Text m_NameTxt;
    public Text m_QualityTxt;
    public Text m_StarDesTxt;
    public Text m_TacticsDesTxt;
    public GameObject m_CompareCon;
    public Text[] m_ValueDesTxtArr;
    public Text[] m_CompareValueTxtArr;
    public Image[] m_CompareArrowArr;
    public Button m_InsOrUnInsBtn;
    public Text m_InsOrUnInsBtnTxt;


    /// <summary>
    /// Remembers the tactic last sent in an equip request.
    /// </summary>
    private ItemInfo InsTactics;
    private ConfigTable TacticsLvInfoCfg;
    private ConfigTable TacticsDesCfg;
    /// <summary>
    /// Remainder of all tactics over the page size, set in AssignItem; e.g. 450 tactics with a page
    /// size of 400 give 50, which OffActive uses for a partial last page.
    /// </summary>
    private int HaveItemNum = 0;
    /// <summary>
    /// Running number of tactics that pass the equipped and quality filters in Assign, counted
    /// across every page, not just the shown one.
    /// </summary>
    private int count;
    private string strArrow1 = "BattleUI/shangshenjiantou";
    private string strArrow2 = "BattleUI/xiajiangjiantou2";
    /// <summary>
    /// color1 tints a positive stat difference in the compare view, color2 a zero or negative one.
    /// </summary>
    private Color color1 = new Color(0.02f, 0.75f, 0.05f);
    private Color color2 = new Color(0.6f, 0.2f, 0.18f);
    /// <summary>
    /// Quality names filled in Awake; the index is quality minus one, so qualities 1 to 5 map to
    /// indices 0 to 4, matching TacticsQualityColorArr.
    /// </summary>
    private string[] TacticsQualityTxtArr = new string[5];
    private Color[] TacticsQualityColorArr = new Color[] {  new Color(1f, 1f, 1f),  new Color(0.3f, 0.6f, 0.1f),  new Color(0.1f, 0.4f, 0.5f),  new Color(0.3f, 0.1f, 0.5f),  new Color(1f, 0.6f, 0.15f) };
    public static TacticsItem suborItem = null;
    string str = string.Empty;

    public enum SortType
    {
        Atk,
        Defence,
        Hp
    }

    private List<TacticsItem> m_Itemlst = new List<TacticsItem>();

    public List<TacticsItem> Itemlst
    {
        get { return m_Itemlst; }
        set { m_Itemlst = value; }
    }
    /// <summary>
    /// Set true only by the replace path of InsOrUnInsTactics, before the remove and set requests
    /// go out; nothing in this class sets it back to false.
    /// </summary>
    private static bool changeOrwear = false;
    public static bool ChangeOrWear
    {
        get { return TacticsBagPanel.changeOrwear; }
        set { TacticsBagPanel.changeOrwear = value; }
    }
    private bool isShowEquiped = true;
    private static bool result=false;
    /// <summary>
    /// The setter drives the hero screens after an equip change. False shows a message and asks the
    /// server for the hero's tactics info again. True resets this panel's filters, refreshes the
    /// post and property panels, closes the tool and equip panels and compares the fight value
    /// against TacticsInfoPanel.OldFightValue, so ChangeValues must have stored that value
    /// beforehand. HeroData.ChangeRedState runs in both cases.
    /// </summary>
    public static bool PostEquipRes {
        get { return TacticsBagPanel.result; }
        set { TacticsBagPanel.result = value;
            if (value == false)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40098"));
                //发请求
                CommonCommand.ExecuteShort(
                        Client2ServerList.GetInst().C2S_HERO_INFO,
                        new ArrayList { RoleData.m_iRoleId, (byte)RoleData.HeroInfoType.Tactis, HeroBasicPanel.ClickedOne.info.iListID },
                        false);
            }
            else
            {
                int OldValue = TacticsInfoPanel.OldFightValue;
                AudioHelper.GetInst().PlayEffect(EFFECT.EF_UISqurePop);
                
                HeroListPanel father = HeroListPanel.GetInst();
                
                GetInst().Close();
                father.postPanel.SetData();
                father.propertyPanel.SetData();
                HeroPostToolPanel.GetInst().Close();
                HeroEquipPanel.GetInst().Close();
                father.postPanel.ShowActiveEf();
                father.characterPanel.ExpSet(true);
                
                int newFightValue = HeroChoice.CalcFightingCapacity(HeroBasicPanel.ClickedOne.info, 1f);
                // Example: an old value of 1200 and a new one of 1350 give 150, shown with text
                // 80295; a difference of 0 or less uses text 80296.
                float diff = (float)(newFightValue -OldValue);
                if (diff > 0)
                {
                    SCR_TextEffect.f_instance.ShowTextEffect(string.Format(ConfigData.GetStaticText("80295"),
                                                                              (newFightValue - OldValue)),
                                                                              new Vector3(-120, -40, 0),
                                                                              HeroListPanel2nd.GetInst().gameObject,
                                                                              ETextColor.e_orange);
                }
                else
                {
                    SCR_TextEffect.f_instance.ShowTextEffect(string.Format(ConfigData.GetStaticText("80296"),
                                                                              (newFightValue - OldValue)),
                                                                              new Vector3(-120, -40, 0),
                                                                              HeroListPanel2nd.GetInst().gameObject,
                                                                              ETextColor.e_orange);
                }

            }//重新置红
            HeroData.ChangeRedState();
        }
    }

    /// <summary>
    /// The slot being edited: f_uItemId is the id of the tactic in it, with 0 treated as an empty
    /// slot, and f_uIndex is the slot index sent with every equip request.
    /// </summary>
    private SCR_TacticsItem TacticsItem;
    public SCR_TacticsItem f_TacticsItem
    {
        get { return TacticsItem; }
        set { TacticsItem = value; }
    }

    /// <summary>
    /// Picks one of three actions by comparing the slot's tactic id with the selected bag tactic.
    /// Same id: unequip. Different non-zero id: remove the old tactic, then equip the new one.
    /// Zero: equip directly. Equipping only happens when the selected tactic's iEquipedHero is 0;
    /// otherwise a log line is written and no set request is sent.
    /// </summary>
    private void InsOrUnInsTactics(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(EFFECT.EF_ButtonClick);

        if(TacticsItem.f_uItemId != 0 && TacticsItem.f_uItemId == SCR_TacticsPanel.GetInst().f_tacticsItem.Info.iListID)
        {
            // Local skill data is updated before the remove request goes out, and the panel then
            // returns to the previous UI state.
            SkillDataManager.GetInst().RemoveEquipSkill(TacticsItem.f_uItemId, TacticsItem.f_heroInfo);
            //卸下战术上阵
            ArrayList param = Client2ServerList.GetInst().C2S_HERO_REMOVE_EQUIP;
            param = new ArrayList();
            param.Add(RoleData.m_iRoleId);                                         // 玩家ID
            param.Add(HeroBasicPanel.ClickedOne.info.iListID);           // 武将ID

            param.Add(TacticsItem.f_uIndex);         // 穿在第几个装备栏(对应配置表ID)
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_REMOVE_EQUIP, param, false);

            CSUISkipMgr.f_instance.ToLastUIState();
            return;
        }

        //先阵前直接替换
        if ( TacticsItem.f_uItemId != 0
            && TacticsItem.f_uItemId != SCR_TacticsPanel.GetInst().f_tacticsItem.Info.iListID)
        {
            // Replace path: the remove request for the slot's current tactic is sent before the
            // set request for the selected one, both with the same slot index.
            TacticsBagPanel.changeOrwear = true;
            //先要求把花装备卸下来,再穿选中的
            SkillDataManager.GetInst().RemoveEquipSkill(TacticsItem.f_uItemId, TacticsItem.f_heroInfo);

            ArrayList param = Client2ServerList.GetInst().C2S_HERO_REMOVE_EQUIP;
            param = new ArrayList();
            param.Add(RoleData.m_iRoleId);                                         // 玩家ID
            param.Add(HeroBasicPanel.ClickedOne.info.iListID);           // 武将ID

            param.Add(TacticsItem.f_uIndex);         // 穿在第几个装备栏(对应配置表ID)
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_REMOVE_EQUIP, param, false);

            TacticsItem tacticsItem = SCR_TacticsPanel.GetInst().f_tacticsItem;

            if (tacticsItem != null)
            {
                if (tacticsItem.Info.iEquipedHero == 0)
                {
                    // 开启引导
                    SCR_GuideUIEffect.ShowGuide(go, false);
                    // PostId also serves as the last parameter of the set request below.
                    HeroMsgPanel.PostId = tacticsItem.Info.iListID;                        // 发送替换的装备ID
                    param = Client2ServerList.GetInst().C2S_HERO_SET_EQUIP;
                    param = new ArrayList();
                    param.Add(RoleData.m_iRoleId);                                         // 玩家ID
                    param.Add(HeroBasicPanel.ClickedOne.info.iListID);           // 武将ID

                    param.Add(TacticsItem.f_uIndex);         // 穿在第几个装备栏(对应配置表ID)
                    param.Add(HeroMsgPanel.PostId);                                        // 要替换的装备ID
                    CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_SET_EQUIP, param, false);

                    InsTactics = tacticsItem.Info;

                    CSUISkipMgr.f_instance.ToLastUIState();

                    // The guide request with id 1001 is sent only while 1001 is missing from
                    // Lock.m_UnLockList; adding it right after stops repeat requests here and
                    // stops the pointer hand in ChangeInfo.
                    if (!Lock.m_UnLockList.Contains(1001))
                    {
                        param = new ArrayList();
                        param.Add(RoleData.m_iRoleId);
                        param.Add((int)(Guide.EType.SetTactics));
                        param.Add(1001);
                        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_GUIDE, param, false);
                        Lock.m_UnLockList.Add(1001);
                    }
                    // Returning keeps the later empty-slot branch from running on this path.
                    return;
                }
                else
                {
                    Debug.Log("重复装备暂不处理");
                }
            }
        }



        // Empty slot: the same equip and guide steps as the replace path, without a remove
        // request.
        if (TacticsItem.f_uItemId == 0)
        {
            TacticsItem tacticsItem = SCR_TacticsPanel.GetInst().f_tacticsItem;

            if (tacticsItem != null)
            {
                if (tacticsItem.Info.iEquipedHero == 0)
                {
                    // 开启引导
                    SCR_GuideUIEffect.ShowGuide(go, false);
                    HeroMsgPanel.PostId = tacticsItem.Info.iListID;                        // 发送替换的装备ID
                    ArrayList param = Client2ServerList.GetInst().C2S_HERO_SET_EQUIP;
                    param = new ArrayList();
                    param.Add(RoleData.m_iRoleId);                                         // 玩家ID
                    param.Add(HeroBasicPanel.ClickedOne.info.iListID);           // 武将ID

                    param.Add(TacticsItem.f_uIndex);         // 穿在第几个装备栏(对应配置表ID)
                    param.Add(HeroMsgPanel.PostId);                                        // 要替换的装备ID
                    CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_SET_EQUIP, param, false);

                    this.InsTactics = tacticsItem.Info;

                    CSUISkipMgr.f_instance.ToLastUIState();

                    if (!Lock.m_UnLockList.Contains(1001))
                    {
                        param = new ArrayList();
                        param.Add(RoleData.m_iRoleId);
                        param.Add((int)(Guide.EType.SetTactics));
                        param.Add(1001);
                        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_GUIDE, param, false);
                        Lock.m_UnLockList.Add(1001);
                    }
                }
                else
                {
                    Debug.Log("重复装备暂不处理");
                }
            }
        }
    }

	private int pageIndex = 1;
	/// <summary>
	/// Setting the page, like sortType and qualityType, schedules AssignItem 0.1 seconds later
	/// through Unity's Invoke instead of rebuilding at once, so several changes in one frame each
	/// queue their own rebuild.
	/// </summary>
	public int PageIndex
	{
		get {return pageIndex;}
		set
		{
			pageIndex = value;
			Invoke("AssignItem",0.1f);
		}
	}
	/// <summary>
	/// Returns the instance stored in Awake; null until a panel has woken.
	/// </summary>
	public static TacticsBagPanel GetInst()
    {
        return _inst;
    }

    private ItemData.SortType s_Type;
    public ItemData.SortType sortType
    {
        get { return s_Type; }
        set
        {
            s_Type = value;
            Invoke("AssignItem", 0.1f);
        }
    }

    private int q_Type;
    public int qualityType
    {
        get { return q_Type; }
        set
        {
            q_Type = value;
            Invoke("AssignItem", 0.1f);
        }
    }

    #region 设置数据
    /// <summary>
    /// Writes the backing fields directly so no delayed rebuild is queued, then rebuilds at once;
    /// quality 0 lets every quality through Assign's filter.
    /// </summary>
    private void SetData()
    {
        pageIndex = 1;
        s_Type = ItemData.SortType.Id;
        SortTag = -1;
        q_Type = 0;

        AssignItem();

        HeroBasicPanel.ClickedOne.GovPostCtrl();
    }
    #endregion

    #region 调用
    private int SortTag;
    private int TypeTag;
    private int AllPage = 0;
    private static TacticsBagPanel _inst;
    /// <summary>
    /// Stores the instance and caches the two config tables and the quality names that OnClick
    /// reads, so it has to run before OnClick or GetInst is used.
    /// </summary>
    void Awake()
    {
        _inst = this;
        TacticsLvInfoCfg  = ConfigData.GetValue("PopularityLevel_Common");
        TacticsDesCfg = ConfigData.GetValue("Lan_TacticItem_Comon");
        m_RisingStarBtnTxt.text = ConfigData.GetStaticText("80116");
        TacticsQualityTxtArr[0] = ConfigData.GetStaticText("80339");
        TacticsQualityTxtArr[1] = ConfigData.GetStaticText("80290");
        TacticsQualityTxtArr[2] = ConfigData.GetStaticText("80291");
        TacticsQualityTxtArr[3] = ConfigData.GetStaticText("80292");
        TacticsQualityTxtArr[4] = ConfigData.GetStaticText("80293");
        str = ConfigData.GetStaticText("80294");
    }
    /// <summary>
    /// Each handler is assigned with =, replacing any handler set on that listener before.
    /// </summary>
    void Start()
    {

        EventTriggerListener.Get(_goRisingStar).onClick = OpenRisingStar;

        EventTriggerListener.Get(BackBtn).onClick = OnBackFun;

        EventTriggerListener.Get(m_InsOrUnInsBtn.gameObject).onClick = InsOrUnInsTactics;

    }

    #endregion
    #region 执行
    /// <summary>
    /// Clears the slot reference, so f_TacticsItem must be set again before the next OnClick or
    /// ChangeInfo.
    /// </summary>
    private void OnBackFun(GameObject go)
    {
        CSUISkipMgr.f_instance.ToLastUIState();

        TacticsItem = null;
    }

    private void OnPageClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(EFFECT.EF_PageFlip1);

        // The parameter is +1 or -1; e.g. on page 1 of 3 a -1 click returns with nothing changed,
        // while +1 moves to page 2 and queues a rebuild.
        int v = (int)EventTriggerListener.Get(go).parameter;                            // 获取参数
        if ((v == 1 && PageIndex == AllPage) || (( v == -1 && PageIndex == 1)))           // 如果是最后一页或第一页 直接退出
            return;
        PageIndex += v;                                                                 // 修改页码
    }

    private void OpenRisingStar(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(EFFECT.EF_ButtonClick);
        HeroListPanel2nd.GetInst().m_tacticsRisingStarPanel.Open();
    }
    #endregion
    #region 内部方法
    /// <summary>
    /// Rebuilds the page from scratch: clears the list widgets and m_Itemlst, copies and sorts all
    /// tactics, resets count, and lets Assign create this page's cells while counting every
    /// filtered tactic.
    /// </summary>
    public void AssignItem()
    {
        SuborList.Clear();
        m_Itemlst.Clear();
        ArrayList Infos_Tactics = new ArrayList(ItemData.GetAll(ItemData.ItemType.Tactics));
        Infos_Tactics.Sort(new CollectionFixSort(ItemData.SortType.Id, false));
        Infos_Tactics.Sort(new CollectionFixSort(ItemData.SortType.Star, false));
        count = 0;
        Assign(Infos_Tactics);
        // At least one page even when nothing passes the filters: 450 matches with a page size of
        // 400 give ceil(1.125) = 2 pages, and 0 matches give 1.
        AllPage = count > 0 ? Mathf.CeilToInt(((float)count) / ((float)_uPageCount)) : 1;
        if (PageIndex > AllPage)
        {
            // Assigning through the property also queues another AssignItem 0.1 seconds later,
            // which rebuilds the clamped page.
            PageIndex = AllPage;
        }

        //是否有满星战术
        Button btn = _goRisingStar.GetComponent<Button>();
        // The rising star button follows the unfiltered tactic count, so the quality filter never
        // disables it.
        if (Infos_Tactics.Count>0)
        {
            btn.interactable = true;
            btn.image.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/tongyonganniu04");
        }
        else
        {
            btn.interactable = false;
            btn.image.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/tongyonganniuhui");
        }


        HaveItemNum = Infos_Tactics.Count % _uPageCount;
        OffActive();
    }

    /// <summary>
    /// Fills the detail side for a clicked cell, moves the selection marker from the previously
    /// stored pick to this cell and stores it on the hero list's tactics panel. f_TacticsItem must
    /// be set, since its f_uItemId is read for the compare view.
    /// </summary>
    public void OnClick(TacticsItem item)
    {
        m_IconImg.sprite = CSLoadAtlas.f_instance.LoadSprite(item.Info.sIcon);
        m_QualityImg.sprite = CSLoadAtlas.f_instance.LoadSprite(item.Info.sIconBg);
        // Name and description are keyed by the first six characters of the decimal id, e.g.
        // 1234567 gives 123456, so the id needs at least six digits.
        m_NameTxt.text = TacticsDesCfg.GetValue(item.Info.iListID.ToString().Substring(0,6), "DisplayName");
        m_QualityTxt.text = GetTacticsQualityTxt(item.Info.iQuality);
        m_QualityTxt.color = GetTacticsQualityColor(item.Info.iQuality);
        // The star line shows the current star count and the Count column for the tactic's
        // quality.
        m_StarDesTxt.text = string.Format( str, item.Info.iTacticsStar.ToString(), TacticsLvInfoCfg.GetValue(item.Info.iQuality.ToString(), "Count"));
        m_TacticsDesTxt.text = TacticsDesCfg.GetValue(item.Info.iListID.ToString().Substring(0, 6), "Description");
        m_ValueDesTxtArr[0].text = ConfigData.GetStaticText("10003") + " : " + MathematicalTool.RoundToInt(item.Info.fForce);
        m_ValueDesTxtArr[1].text = ConfigData.GetStaticText("10004") + " : " + MathematicalTool.RoundToInt(item.Info.fResourcefulness);
        m_ValueDesTxtArr[2].text = ConfigData.GetStaticText("10005") + " : " + MathematicalTool.RoundToInt(item.Info.fRuleWorld);

        TacticsItem _old_item = HeroListPanel.GetInst().m_tacticsPanel.f_tacticsItem;
        if (_old_item != null)
        { _old_item._goSelected.SetActive(false); }
        HeroListPanel.GetInst().m_tacticsPanel.f_tacticsItem = item;
        item._goSelected.SetActive(true);

        // Text 80338 when the cell is the tactic already in the slot, 40065 otherwise; ChangeInfo
        // uses the same pair for an occupied or an empty slot.
        m_InsOrUnInsBtnTxt.text = ConfigData.GetStaticText(this.TacticsItem != null && this.TacticsItem.f_uItemId == item.Info.iListID ? "80338" : "40065");
        m_CompareCon.SetActive(this.TacticsItem.f_uItemId !=0 && this.TacticsItem.f_uItemId != item.Info.iListID);

        // Differences are selected minus slotted: a selected force of 120 against 100 shows 20 in
        // color1 with strArrow1, -20 would use color2 and strArrow2, and an exact 0 hides that
        // arrow.
        if (this.TacticsItem.f_uItemId != 0 && this.TacticsItem.f_uItemId != item.Info.iListID)
        {
            m_CompareCon.SetActive(true);
            m_CompareValueTxtArr[0].text = MathematicalTool.RoundToInt(item.Info.fForce - this.TacticsItem._info.fForce).ToString();
            m_CompareValueTxtArr[0].color = item.Info.fForce - this.TacticsItem._info.fForce > 0f ? color1 : color2;
            m_CompareValueTxtArr[1].text = MathematicalTool.RoundToInt(item.Info.fResourcefulness - this.TacticsItem._info.fResourcefulness).ToString();
            m_CompareValueTxtArr[1].color = item.Info.fResourcefulness - this.TacticsItem._info.fResourcefulness > 0f ? color1 : color2;
            m_CompareValueTxtArr[2].text = MathematicalTool.RoundToInt(item.Info.fRuleWorld - this.TacticsItem._info.fRuleWorld).ToString();
            m_CompareValueTxtArr[2].color = item.Info.fRuleWorld - this.TacticsItem._info.fRuleWorld > 0f ? color1 : color2;
            m_CompareArrowArr[0].sprite = CSLoadAtlas.f_instance.LoadSprite(item.Info.fForce - this.TacticsItem._info.fForce > 0f ? strArrow1 : strArrow2);
            m_CompareArrowArr[1].sprite = CSLoadAtlas.f_instance.LoadSprite(item.Info.fResourcefulness - this.TacticsItem._info.fResourcefulness > 0f ? strArrow1 : strArrow2);
            m_CompareArrowArr[2].sprite = CSLoadAtlas.f_instance.LoadSprite(item.Info.fRuleWorld - this.TacticsItem._info.fRuleWorld > 0f ? strArrow1 : strArrow2);
            m_CompareArrowArr[0].gameObject.SetActive(!(item.Info.fForce - this.TacticsItem._info.fForce == 0f));
            m_CompareArrowArr[1].gameObject.SetActive(!(item.Info.fResourcefulness - this.TacticsItem._info.fResourcefulness == 0f));
            m_CompareArrowArr[2].gameObject.SetActive(!(item.Info.fRuleWorld - this.TacticsItem._info.fRuleWorld == 0f));
        }
    }

    /// <summary>
    /// Quality must be 1 to 5; quality 1 reads index 0.
    /// </summary>
    private string GetTacticsQualityTxt(int iQuality)
    {
        return TacticsQualityTxtArr[iQuality - 1];
    }

    private Color GetTacticsQualityColor(int iQuality)
    {
        return TacticsQualityColorArr[iQuality - 1];
    }

    /// <summary>
    /// A tactic is listed only when it is equipped on no hero (while isShowEquiped is true) and its
    /// quality equals qualityType or qualityType is 0. count numbers the matches, and only those
    /// numbered (PageIndex-1)*_uPageCount to PageIndex*_uPageCount-1 get a cell; with 400 per page,
    /// page 2 covers 400 to 799.
    /// </summary>
    private void Assign(ArrayList Infos)
    {
        for (int j = 0; j < ((ArrayList)Infos).Count; j++)
        {
            ItemInfo info = (ItemInfo)Infos[j];
            if ((!isShowEquiped ||  (isShowEquiped && info.iEquipedHero == 0)) )
            {
                if (info.iQuality == qualityType || qualityType == 0)
                {
                    if (count >= (PageIndex - 1) * _uPageCount && count <= (PageIndex * _uPageCount - 1))
                    {
                        GameObject go = SuborList.Append();
                        TacticsItem Sub = go.GetComponent<TacticsItem>();
                        Sub.Info = info;
                        m_Itemlst.Add(Sub);
                        Sub.m_InsImg.SetActive(false);
                        Sub.AddClickListener(EClickType.eEquipEquiped);
                        // count 0 is the first match and only appears on page 1, so the guide
                        // check runs for that one cell alone.
                        if (count == 0)
                        {
                            CheckGuide(Sub);
                        }
                    }
                    count++;
                }
            }
        }

        //穿上战术
        HeroInfo _info = HeroBasicPanel.ClickedOne.info;
        ItemInfo tacticItem;
        ArrayList wearTactic = new ArrayList(ItemData.GetAll(ItemData.ItemType.InstallTactics));
        // The slot's current tactic is found among the installed tactics by id, appended after the
        // page cells, moved to the front and selected with m_InsImg shown; it is not added to
        // m_Itemlst.
        if (_info.Tactics.ContainsKey(TacticsItem.f_uIndex) && _info.Tactics[TacticsItem.f_uIndex] > 0)
        {
            for (int i = 0; i < wearTactic.Count; i++)
            {
                tacticItem = (ItemInfo)wearTactic[i];
                if (tacticItem.iListID == _info.Tactics[TacticsItem.f_uIndex])
                {
                    TacticsItem Sub = SuborList.Append().GetComponent<TacticsItem>();
                    Sub.Info = tacticItem;
                    Sub.AddClickListener(EClickType.eEquipEquiped);
                    Sub.transform.SetAsFirstSibling();
                    Sub.OnTacticsBagSelect();
                    Sub.m_InsImg.gameObject.SetActive(true);
                }
            }
        }

        //选中第一个战术
        if (SuborList._goItemParent.childCount > 0)
        {
            // The first cell is selected unless it is the slotted tactic, which was already
            // selected above.
            TacticsItem t = SuborList._goItemParent.GetChild(0).GetComponent<TacticsItem>();
            if (t.m_InsImg.gameObject.activeSelf) { }
            else
            {
                t.OnTacticsBagSelect();
            }
        }
    }

    /// <summary>
    /// With no tactics at all it returns to the previous UI with a message and never activates the
    /// panel.
    /// </summary>
    public void Open() 
    {
        if (ItemData.GetAll(ItemData.ItemType.Tactics).Count == 0)
        {
            CSUISkipMgr.f_instance.ToLastUIState();
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80337"));
            return;
        }

        this.gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);
        ChangeInfo();
    }

    /// <summary>
    /// Resets filters, rebuilds the list and sets the button text by whether the slot is empty.
    /// </summary>
    public void ChangeInfo()
    {
        SetData();

        m_InsOrUnInsBtnTxt.text = ConfigData.GetStaticText(this.TacticsItem.f_uItemId == 0 ? "40065" : "80338");

        // 检测引导
        if (!Lock.m_UnLockList.Contains(1001))
        {
            PointHand.GetInst().ShowAni(m_InsOrUnInsBtn.gameObject);
        }
    }

    /// <summary>
    /// Only resets the quality filter, TypeTag and page through their backing fields, queuing no
    /// rebuild; the next Open resets the rest in SetData.
    /// </summary>
    public void Close()
    {
        q_Type = 0;
        TypeTag = 0;
        pageIndex = 1;
    }
    #endregion

    #region 检测引导
    private void CheckGuide(TacticsItem item)
    {
        Guide.GetInst().CheckGuideByID(1, item.gameObject, new Vector3(110, 0, 0));
    }
    #endregion

    #region method
    /// <summary>
    /// Toggles the children of Conent for a partial last page: on that page the children from
    /// HaveItemNum up to _uPageCount are hidden, otherwise the first _uPageCount are shown, so
    /// Conent needs at least that many children. It returns early when Conent is empty or
    /// HaveItemNum is 400 or less.
    /// </summary>
    private void OffActive()
    {
        List<GameObject> list = new List<GameObject>();
        int childCount = Conent.childCount;
        if (childCount == 0)
        {
            return;
        }
        for (int i = 0; i < childCount; i++)
        {
            list.Add(Conent.GetChild(i).gameObject);
        }

        if (HaveItemNum <= 400)
        {
            return;
        }

        if (HaveItemNum != 0 && PageIndex == AllPage)
        {
            for (int j = HaveItemNum; j < _uPageCount; j++)
            {
                list[j].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int j = 0; j < _uPageCount; j++)
            {
                list[j].gameObject.SetActive(true);
            }
        }
    }
    #endregion

    #region 满星战术
    /// <summary>
    /// Reselects the page cell whose id matches SCR_TacticsRisingStar.Info so OnClick refreshes the
    /// details; it stops at the first match and does nothing when the tactic is not in m_Itemlst,
    /// as with the slotted one.
    /// </summary>
    public void ChangeRisingItemInfo()
    {
        for (int i = 0; i < m_Itemlst.Count; i++)
        {
            if (m_Itemlst[i].Info.iListID == SCR_TacticsRisingStar.Info.iListID)
            {
                m_Itemlst[i].OnTacticsBagSelect();
                return;
            }
        }
    }
    #endregion
}
