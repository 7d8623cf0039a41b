/*
 * Drives the star-upgrade panel for one tactics item. SetData pulls the item, hero and star-table
 * row, fills in the current and preview attributes, and loads the saved star filter. The player
 * picks sacrificial items through the select panel or the one-click fill. Every change to that
 * selection goes through ResetMaterials, which rebuilds the icon list and calls ChangePreviewExp
 * to recompute the experience bar and the coin cost. OnUpClick sends the chosen item IDs to the
 * server; the result comes back by setting UpRes, which shows a message and refreshes the
 * surrounding hero and tactics panels. Static fields let these static handlers reach the item
 * being upgraded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameLogic.Load;
using Assets.Code.UI.Common;

public class SCR_TacticsRisingStar : MonoBehaviour
{
    #region 变量及实例化
    /// <summary>
    /// 实例化
    /// </summary>
    public static SCR_TacticsRisingStar f_instance
    {
        get { return _inst; }
    }
    /// <summary>
    /// Assigned in Awake, so f_instance is null until this component has awoken, and it points at
    /// the last instance that awoke.
    /// </summary>
    private static SCR_TacticsRisingStar _inst;

    public Text TacticsDesTxt;
    public PostItem postItem;
    public Text[] OldTit;
    public Text[] OldValue;
    public Text[] NewTit;
    public Text[] NewValue;
		
    public UGUIList _uguiList;
    public GameObject UpBtn;
    public GameObject _goFillinBtn;
    public GameObject[] _goFillinBg;
    public Text m_OldStar;
    public Text m_NewStar;
    public Slider m_ExpSlider;
    public Image m_PreExpImg;
    public Text m_CoinMoney;

    static public ItemInfo Info;					//宝物信息面板
    static public HeroInfo heroInfo;
    static public FumoInfo fumoInfo;			//宝物扶摇月表
    private int NeedCoin;			//升星所需铜钱
    private int NeedAchive;			//升星所需声望
    
    private List<ItemInfo> m_lstSelected = new List<ItemInfo>();	//选中升星的宝物
    private List<int> m_lstStar = new List<int>();					//记录是几星

    /// <summary>
    /// Indexes into OldTit, OldValue, NewTit and NewValue and into the array CalcValue returns. The
    /// order matches the titles built in Start, so each array needs at least five slots.
    /// </summary>
    const int force = 0;
    const int resourcefulness = 1;
    const int ruleWorld = 2;
    const int polity = 3;
    const int charm = 4;

    Color normalColor = new Color(61 / 255f, 29 / 255f, 8 / 255f);
    /// <summary>
    /// Upper bound on sacrificial items, enforced both by SetSelected and by the one-click fill.
    /// </summary>
    const int MC_MAXSELECTED = 10;

    public GameObject StarEf;
    public GameObject FrameEf;
    public GameObject m_goMask;
    public Text m_TitleTxt;
    public Text m_CoinPriceTxt;
    public Text m_FillinBtnTxt;
    public Text m_UpBtnTxt;
    public Text m_TipsTxt;
    #endregion

    #region 升星spin表
    //升星spine表
    private static ConfigTable PopularityLevel_Common
    {
        get
        {
            return _PopularityLevel_Common;
        }
        set
        {
            _PopularityLevel_Common = value;
        }
    }
    /// <summary>
    /// Shared table handle. SetData copies it from the equip panel, while GetFumoInfo and Open load
    /// it by name.
    /// </summary>
    private static ConfigTable _PopularityLevel_Common;
    #endregion

    #region 升星界面标题
    List<string> TitStr;
    #endregion
    #region 升星结果触发事件
    /// <summary>
    /// Static, so the next SetData on any instance sees the last result and clears the selection
    /// after a success.
    /// </summary>
    private static bool upRes = false;
    /// <summary>
    /// 升级结果执行
    /// </summary>
    public static bool UpRes
    {
        get { return upRes; }
        // Setting this is the reply path of an upgrade: false only shows a failure message, while
        // true re-reads the item from ItemData and refreshes the equip, post and tactics panels.
        set
        {
            upRes = value;
            if (!value)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40172"), null, 2, 100);
            }
            else
            {             
                int OldValue = int.Parse(HeroListPanel.GetInst().characterPanel.AtkVal);//得到当前武力
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40171"), null, 2, 100);

                ItemInfo InfoNew = ItemData.GetItemInfo(Info.iListID);//从宝物列表里面得到当前宝物的值
                FumoInfo fuNew = EquipFumo.GetFumoInfo(InfoNew.iQuality);
                HeroEquipPanel.GetInst().RefreshResource();
                HeroListPanel.GetInst().characterPanel.ExpSet(true);

                //滿星後打開左邊扶搖欄位
                if (fuNew.Count <= InfoNew.iTacticsStar)
                {
                    // Once the refreshed star reaches the cap for its quality, the equip panel
                    // switches to its equipped view.
                    HeroEquipPanel.GetInst().OpenType = HeroEquipPanel.openType.Equiped;
                    HeroListPanel.GetInst().postPanel.SetData();
                }
                //刷新UI
                //打開未升星的扶摇升星用，保持左邊扶摇位更新
                if (HeroEquipPanel.GetInst().FumoPanel == null)
                {
                    // Without a star-up panel attached, the equip panel adopts the one from
                    // HeroListPanel2nd, so the SetData call below has a target.
                    HeroEquipPanel.GetInst().FumoPanel = HeroListPanel2nd.GetInst().m_tacticsRisingStarPanel;
                    HeroEquipPanel.GetInst().FumoPanel.SetData();
                }
				
                int NewValue = int.Parse(HeroListPanel.GetInst().characterPanel.AtkVal);
                HeroListPanel.GetInst().postPanel.SetData();
                HeroEquipPanel.GetInst().FumoPanel.SetData();
				
                //更新右侧扶摇
                SCR_TacticsPanel.GetInst().Init();
                TacticsInfoPanel.f_instance.ChangeValues();
            }
        }
    }
    #endregion
    #region 初始化
    void Awake()
    {
        // Labels come from the static text table; the coin cost shows zero until a selection is
        // priced.
        _inst = this;
        m_CoinMoney.text="0";
        m_TitleTxt.text=ConfigData.GetStaticText("80116");
        m_UpBtnTxt.text=ConfigData.GetStaticText("80116");
        m_CoinPriceTxt.text=ConfigData.GetStaticText("80117");
        m_FillinBtnTxt.text=ConfigData.GetStaticText("80118");
        m_TipsTxt.text = ConfigData.GetStaticText("80119");
    }

    // Use this for initialization
    void Start()
    {
        EventTriggerListener.Get(UpBtn).onClick = OnUpClick;
        EventTriggerListener.Get(_goFillinBtn).onClick = FillinClick;
        for (int i = 0; i < _goFillinBg.Length; i++)
        {
            EventTriggerListener.Get(_goFillinBg[i]).onClick = OpenTacticsSelect;
        }
        // Titles follow the force, resourcefulness, rule-world, polity, charm order used by the
        // index constants, so OldTit and NewTit must each hold at least five labels.
        TitStr = new List<string>(){string.Format("{0}:", HeroListPanel.StrForce),
				string.Format("{0}:", HeroListPanel.StrResourceFulness),
				string.Format("{0}:", HeroListPanel.StrRuleWorld),
				string.Format("{0}:", HeroListPanel.StrPolity),
				string.Format("{0}:", HeroListPanel.StrCharm)};
        for (int i = 0; i < TitStr.Count; i++)
        {
            OldTit[i].text = TitStr[i];
            NewTit[i].text = TitStr[i];
        }
        EventTriggerListener.Get(m_goMask).onClick = ClickMask;
    }
    #endregion
    private void ClickMask(GameObject go)
    {
        // Close empties the selection first, so the preview that follows resets the bar and cost
        // to zero unless the item is already at its cap.
        Close();
        ChangePreviewExp();
    }
    #region 升星按钮点击事件
    void OnUpClick(GameObject go)
    {
        // Lack of coin offers a jump to the coin exchange. Execution continues afterwards, so the
        // reputation message below can appear as well.
        if (RoleData.CoinNum < NeedCoin)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40092"), () =>
            {
                CSUISkipMgr.f_instance.BeginSaveUIState();
                DiamondToRes.GetInst().ShowByType("Coin");
            }, 0, 100);

        }
        AudioHelper.GetInst().PlayEffect(94, 0, null, -1);
        // The request goes out only when both coin and reputation cover the cost.
        if (RoleData.CoinNum >= NeedCoin && RoleData.ReputationNum >= NeedAchive)
        {
            string sTG = string.Empty;
            // Joins material list IDs with commas, e.g. IDs 501001 and 502003 give
            // "501001,502003". With no materials the string stays empty and no request is sent.
            for (int i = 0; i < m_lstSelected.Count; i++)
            {
                if (i != m_lstSelected.Count - 1)
                {
                    sTG += m_lstSelected[i].iListID + ",";
                }
                else
                {
                    sTG += m_lstSelected[i].iListID.ToString();
                }
            }
            if (sTG != string.Empty)
            {
                CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_ITEM_UP_STAR,
						new ArrayList() {
							RoleData.m_iRoleId, // uint 角色id
							Info.iListID, // uint 宝物ID
							sTG, // string 宝物组
						}
                );

            }
        }
        if (RoleData.ReputationNum < NeedAchive)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40173"), null, 2, 100);
        }
        
    }
    #endregion
    


    #region 打开选择宝物面板
    /// <summary>
    /// 打开选择宝物选择面板
    /// </summary>
    /// <param name="go">点击的物体</param>
    void OpenTacticsSelect(GameObject go)
    {
        HeroListPanel2nd.GetInst().m_tacticsSelect.Open();
    }
    #endregion

    #region 设置数据
    /// <summary>
    /// 设置数据
    /// </summary>
    public void SetData()
    {
        // Pulls the item from the tactics panel and the hero from the clicked hero on each call;
        // the star row is chosen by the item's quality.
        PopularityLevel_Common = HeroEquipPanel.GetInst().PopularityLevel_Common;
        Info = SCR_TacticsPanel.GetInst().f_tacticsItem.Info;
        heroInfo = HeroBasicPanel.ClickedOne.info;
        fumoInfo = GetFumoInfo(Info.iQuality);

        // SetMessage refuses items already at their star cap, and the panel then hides instead of
        // showing preview values.
        if (!SetMessage())
        {
            gameObject.SetActive(false);
            return;
        }
        ValueSet();
        //刷新升星面板下方的icon
        HeroListPanel.GetInst().m_tacticsPanel.f_tacticsItem.SetSuborItemData();
        SetToggleValue();

        //在升星后恢复状态
        if (upRes)
        {
            // After a successful upgrade the consumed materials are dropped, and the icon list and
            // cost are rebuilt.
            m_lstSelected.Clear();
            ResetMaterials();
        }
    }

    /// <summary>
    /// 设置值
    /// </summary>
    private void ValueSet()
    {
        postItem.Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(Info.sIcon);
        postItem.IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(Info.sIconBg);
        postItem.StarCtrl(Info);

        TacticsDesTxt.text = string.Format("{0}•{1}", heroInfo.sStarTitle, Info.sDisplayName);
        // The stored attributes already carry the current star's bonus, so the preview divides by
        // the current multiplier and applies the next one.
        float oldPropertion = (1 + fumoInfo.Proportions[Info.iTacticsStar] / 100f);

        #region 基础值
        OldValue[force].text = MathematicalTool.RoundToInt(Info.fForce).ToString();
        OldValue[resourcefulness].text = MathematicalTool.RoundToInt(Info.fResourcefulness).ToString();
        OldValue[polity].text = MathematicalTool.RoundToInt(Info.fPolity).ToString();
        OldValue[ruleWorld].text = MathematicalTool.RoundToInt(Info.fRuleWorld).ToString();
        OldValue[charm].text = MathematicalTool.RoundToInt(Info.fCharm).ToString();
        #endregion

        #region 预览值
        // Example: Proportions[2]=20 and Proportions[3]=35 give 1.2 and 1.35, so a force of 120
        // previews as 120 / 1.2 * 1.35 = 135. Proportions needs an entry for the next star.
        float newPropertion = (1 + fumoInfo.Proportions[Info.iTacticsStar + 1] / 100f);
        int[] values = CalcValue(oldPropertion, newPropertion, Info);
        NewValue[force].text = values[force].ToString();
        NewValue[resourcefulness].text = values[resourcefulness].ToString();
        NewValue[polity].text = values[polity].ToString();
        NewValue[ruleWorld].text = values[ruleWorld].ToString();
        NewValue[charm].text = values[charm].ToString();
        #endregion
    }

    /// <summary>
    /// 得到宝物通天表属性
    /// </summary>
    /// <param name="Quality">宝物品级</param>
    /// <returns></returns>
    public static FumoInfo GetFumoInfo(int Quality)
    {
        // Loads the table lazily when no panel has set it yet.
        if (PopularityLevel_Common == null)
        {
            PopularityLevel_Common = ConfigData.GetValue("PopularityLevel_Common");
        }
        FumoInfo fuInfo = null;
        // Returns null when the table has no row for this quality. Each column is a bracketed
        // list, and the lists read in this class are indexed by star.
        ConfigRow rowFu = PopularityLevel_Common.GetRow(Quality.ToString());
        if (rowFu != null)
        {
            fuInfo = new FumoInfo();
            fuInfo.Quality = Quality;//品级
            fuInfo.Count = int.Parse(rowFu.GetValue("Count"));//升星上限
            fuInfo.Reputations = CutData(rowFu.GetValue("Reputation"));//声望
            fuInfo.Coins = CutData(rowFu.GetValue("Coin"));//铜钱
            fuInfo.Proportions = CutData(rowFu.GetValue("Proportion"));//加成百分比
            fuInfo.ReturnReputations = CutData(rowFu.GetValue("ReturnReputation"));//返还声望
            fuInfo.Exp = CutData(rowFu.GetValue("Exp"));//经验
        }
        return fuInfo;
    }
    #endregion

    #region 动画属性增加演示
    /// <summary>
    /// 升星成功 属性增加效果
    /// </summary>
    public float ShowLbEffect()
    {
        // Reads back the numbers ValueSet wrote, so it must run after ValueSet. Each line shows
        // the gain, e.g. 120 and 135 produce a force line of +15.
        float lastVal0 = float.Parse(OldValue[0].text);
        float lastVal1 = float.Parse(OldValue[1].text);
        float lastVal2 = float.Parse(OldValue[2].text);
        float lastVal3 = float.Parse(OldValue[3].text);
        float lastVal4 = float.Parse(OldValue[4].text);
        float curVal0 = float.Parse(NewValue[0].text) - lastVal0;
        float curVal1 = float.Parse(NewValue[1].text) - lastVal1;
        float curVal2 = float.Parse(NewValue[2].text) - lastVal2;
        float curVal3 = float.Parse(NewValue[3].text) - lastVal3;
        float curVal4 = float.Parse(NewValue[4].text) - lastVal4;
        System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
        strBuilder.AppendLine(string.Format("{1}+{0}", curVal0, HeroListPanel.StrForce));
        strBuilder.AppendLine(string.Format("{1}+{0}", curVal1, HeroListPanel.StrResourceFulness));
        strBuilder.AppendLine(string.Format("{1}+{0}", curVal2, HeroListPanel.StrRuleWorld));
        strBuilder.AppendLine(string.Format("{1}+{0}", curVal3, HeroListPanel.StrPolity));
        strBuilder.AppendLine(string.Format("{1}+{0}", curVal4, HeroListPanel.StrCharm));
        SCR_TextEffect.f_instance.ShowTextEffect(strBuilder.ToString(), new Vector3(-158, -12), HeroEquipPanel.GetInst().gameObject, ETextColor.e_Blue);
        return 0.2f;
    }
    /// <summary>
    /// 计算属性值
    /// </summary>
    /// <param name="oldPropertion">上次结果</param>
    /// <param name="newPropertion">当前结果</param>
    /// <param name="Info">外置宝物信息</param>
    /// <returns></returns>
    public static int[] CalcValue(float oldPropertion, float newPropertion, ItemInfo Info, bool isCover = false)
    {
        // Scales each attribute by newPropertion / oldPropertion and rounds it. Slots follow the
        // index constants, so polity lands in slot 3 and rule-world in slot 2.
        int[] values = new int[5];
        float lastVal0 = Info.fForce;
        float lastVal1 = Info.fResourcefulness;
        float lastVal2 = Info.fPolity;
        float lastVal3 = Info.fRuleWorld;
        float lastVal4 = Info.fCharm;
        lastVal0 = (Info.fForce / oldPropertion * newPropertion);
        lastVal1 = (Info.fResourcefulness / oldPropertion * newPropertion);
        lastVal2 = (Info.fPolity / oldPropertion * newPropertion);
        lastVal3 = (Info.fRuleWorld / oldPropertion * newPropertion);
        lastVal4 = (Info.fCharm / oldPropertion * newPropertion);

        values[0] = MathematicalTool.RoundToInt(lastVal0);
        values[1] = MathematicalTool.RoundToInt(lastVal1);
        values[3] = MathematicalTool.RoundToInt(lastVal2);
        values[2] = MathematicalTool.RoundToInt(lastVal3);
        values[4] = MathematicalTool.RoundToInt(lastVal4);
        // With isCover, the rounded values are written back onto the passed Info.
        if (isCover)
        {
            Info.fForce = values[0];
            Info.fResourcefulness = values[1];
            Info.fPolity = values[3];
            Info.fRuleWorld = values[2];
            Info.fCharm = values[4];
        }
        return values;
    }
    #endregion

    #region 剪切数据 扶摇属性
    /// <summary>
    /// 剪切数据
    /// </summary>
    /// <param name="Str"></param>
    /// <returns></returns>
    public static int[] CutData(string Str)
    {
        // Turns a cell like "[0,10,25]" into {0, 10, 25}: brackets become spaces, the ends are
        // trimmed, and int.Parse accepts any spaces left inside. An empty cell or a non-numeric
        // entry throws FormatException.
        Str = Str.Replace('[', ' ').Replace(']', ' ').Trim();
        string[] list = Str.Split(new char[] { ',' });
        int[] arr = new int[list.Length];
        for (int i = 0; i < list.Length; i++)
        {
            arr[i] = int.Parse(list[i]);
        }
        return arr;
    }
    #endregion

    #region 自动填充宝物
    public void SetToggleValue()
    {
        // Rebuilds the filter from the saved RisingStarSet tokens such as "1星2星". The one-click
        // fill matches these numbers against item quality.
        m_lstStar = new List<int>();
        string Str = LocalSaveData.GetKeyDate("RisingStarSet");
        if (Str.Contains("1星"))
        {
            m_lstStar.Add(1);
        }
        if (Str.Contains("2星"))
        {
            m_lstStar.Add(2);
        }
        if (Str.Contains("3星"))
        {
            m_lstStar.Add(3);
        }
    }
    #region 一键填充
    /// <summary>
    /// 一键填充
    /// </summary>
    /// <param name="go">点击物体</param>
    void FillinClick(GameObject go)
    {
        // Seeds the 1- and 2-star filters on first use. With no filter chosen the fill stops here
        // and the current selection is kept.
        FirstInitFillin();

        if (m_lstStar.Count == 0)
        {
            return;
        }

        m_lstSelected.Clear();

        ArrayList TacticsItems = new ArrayList(ItemData.GetAll(ItemData.ItemType.Tactics));
        //按品质排序
        TacticsItems.Sort(new CollectionFixSort(ItemData.SortType.Quality));

        ArrayList selectedArr = new ArrayList();

        // Candidates are all tactics items sorted by quality, minus the one being upgraded,
        // compared by reference.
        for (int i = 0; i < TacticsItems.Count; i++)
        {
            ItemInfo info = (ItemInfo)TacticsItems[i];
            if (info != Info)
            {
                selectedArr.Add(info);
            }
        }
        // Takes matching items in sorted order until MC_MAXSELECTED are chosen; non-matching items
        // don't count toward the limit. E.g. filters {1,2} over qualities 1, 3, 2 pick the first
        // and third items.
        for (int j = 0; j < selectedArr.Count; j++)
        {
            ItemInfo itemInfo = (ItemInfo)selectedArr[j];
            if (m_lstSelected.Count < MC_MAXSELECTED)//已选择的数量必须小于最大数量
            {
                if (m_lstStar.Count > 0 && m_lstStar.Contains(itemInfo.iQuality))
                {
                    m_lstSelected.Add(itemInfo);
                }
            }
            else
            {
                break;
            }
        }
        ResetMaterials();
        AudioHelper.GetInst().PlayEffect(94, 0, null, -1);
    }
    #endregion

    #region 取消已选的统领
    /// <summary>
    /// 取消已选的统领
    /// </summary>
    /// <param name="item"></param>
    public void CancelSelect(TacticsItem item)
    {
        ItemInfo CancelItem = item.Info;
        // Removing an item that isn't selected leaves the list unchanged; the icons are rebuilt
        // either way.
        m_lstSelected.Remove(CancelItem);
        ResetMaterials();
    }
    #endregion

    #region 重置材料
    /// <summary>
    /// 重置材料 设置材料数据
    /// </summary>
    public void ResetMaterials()
    {
        // The list is hidden while rebuilding. One TacticsItem per selected entry is appended, in
        // selection order, at 70% scale with a cancel click.
        _uguiList.ShowOrHide(false);
        _uguiList.Clear();
        for (int i = 0; i < m_lstSelected.Count; i++)
        {
            GameObject go = _uguiList.Append();
            TacticsItem mCHeroItem = go.GetComponent<TacticsItem>();
            mCHeroItem.Info = m_lstSelected[i];
            mCHeroItem.AddClickListener(EClickType.eCancelSelect);
            mCHeroItem.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        }
        _uguiList.ShowOrHide(true);

        // Every rebuild reprices the selection.
        ChangePreviewExp();
    }
    #endregion

    #region 改变对应经验预览
    public void ChangePreviewExp()
    {
        // There is nothing to price until SetData has set Info.
        if (Info == null) return;
        // At the star cap the bar empties and the panel closes, which also clears the selection.
        if (Info.iTacticsStar == fumoInfo.Count)
        {
            m_PreExpImg.fillAmount = 0;
            Close();
            return;
        }
        int oldExp = Info.m_uExp;
        int NewExp = 0;

        if (m_lstSelected.Count > 0)
        {
            for (int i = 0; i < m_lstSelected.Count; i++)
            {
                // Each material contributes the returned reputation for its own star, looked up by
                // its own quality, plus its stored experience.
                ConfigRow rowFu = PopularityLevel_Common.GetRow(m_lstSelected[i].iQuality.ToString());

                int[] ReturnReputations = CutData(rowFu.GetValue("ReturnReputation"));//返还声望
                NewExp += ReturnReputations[m_lstSelected[i].iTacticsStar] + m_lstSelected[i].m_uExp;
            }
            // The bar compares total experience with the threshold for the next star;
            // Image.fillAmount clamps results above 1.
            m_PreExpImg.fillAmount = ((float)oldExp + NewExp) / fumoInfo.Exp[Info.iTacticsStar + 1];
            // Coin costs 100 per experience point, capped at what the final threshold needs.
            // Example: oldExp 50 with 30 gained and a final threshold of 200 costs 3000; with a
            // final threshold of 60 it costs (60 - 50) * 100 = 1000.
            if (oldExp + NewExp <= fumoInfo.Exp[fumoInfo.Exp.Length - 1])
            {
                NeedCoin = NewExp * 100;
                m_CoinMoney.text = (NewExp * 100).ToString();
            }
            else
            {
                NeedCoin = (fumoInfo.Exp[fumoInfo.Exp.Length - 1] - oldExp) * 100;
                m_CoinMoney.text = NeedCoin.ToString();
            }
        }
        else
        {
            m_PreExpImg.fillAmount = 0;
            NeedCoin = 0;
            m_CoinMoney.text = "0";
        }
    }
    #endregion

    #region 设置材料数据
    /// <summary>
    /// 设置材料选择集合（传入宝物信息，是否是选择，对应的物体）
    /// </summary>
    /// <param name="itemInfo">材料信息</param>
    /// <param name="bIsAdd">是否选中</param>
    /// <param name="SuborItem">对应的物体</param>
    /// <returns></returns>
    public bool SetSelected(ItemInfo itemInfo, bool bIsAdd, TacticsItem SuborItem)
    {
        // At the cap only removal is allowed. An item whose marker is on is dropped and true is
        // returned; anything else shows a limit message and returns false, so the caller leaves
        // its marker off.
        if (m_lstSelected.Count >= MC_MAXSELECTED)
        {
            if (SuborItem._goSelected.activeSelf)
            {
                m_lstSelected.Remove(SuborItem.Info);
                return true;
            }
            else
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("70026"), null, 2, 100);
                return false;
            }
        }
        // Below the cap the flag alone decides. No duplicate check is made, so the caller's marker
        // state has to match the list.
        if (bIsAdd)
        {
            m_lstSelected.Add(itemInfo);
        }
        else
        {
            m_lstSelected.Remove(itemInfo);
        }
        return true;
    }
    #endregion
	#region 显示升星成功特效

    public void ShowEf(FumoInfo fumoInfo, ItemInfo itemInfo)
    {
        // Effects play only while the item is below its cap. Stars above 5 reuse the star slots,
        // so star 7 places the effect on the second slot.
        if (itemInfo.iTacticsStar<fumoInfo.Count)
        {
            StarEf.gameObject.SetActive(true);
            int starNumber = itemInfo.iTacticsStar <= 5 ? itemInfo.iTacticsStar : itemInfo.iTacticsStar - 5;
            if (postItem.Stars.Length >=starNumber)
            {
                StarEf.transform.localPosition = postItem.Stars[starNumber-1].transform.localPosition;
            }
            FrameEf.gameObject.SetActive(true);
            // Both hide calls are scheduled by name on this component: the star effect ends after
            // 0.2 s and the frame after 0.6 s.
            Invoke("HideFrameEf", 0.6f);
            Invoke("HideEf", 0.2f);
        }
    }

    #endregion
    /// <summary>
    /// 选择中的列表
    /// </summary>
    /// <returns></returns>
    public List<ItemInfo> f_lstSelected
    {
        get { return m_lstSelected; }
    }

    /// <summary>
    /// 升星统领界面打开
    /// </summary>
    public void Open()
    {
        // Zero offsets stretch the panel over its parent, and depth 1 puts the UI camera above
        // lower-depth cameras.
        transform.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        transform.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        MainUIManager.f_instance.m_UICamera.depth = 1;
        // SetData runs before the cap check and may already hide the panel; at the cap, Open
        // returns without activating it.
        SetData();
        PopularityLevel_Common = ConfigData.GetValue("PopularityLevel_Common");
        string count = PopularityLevel_Common.GetValue(Info.iQuality.ToString(), "Count");
        if (Info.iTacticsStar >= int.Parse(count))
        {
            return;
        }
        else
        {
            gameObject.SetActive(true);
            if (m_goMask != null) m_goMask.SetActive(true);
        }
    }
    public void  Close()
    {
        // Clears the selection and its icons, so reopening starts empty.
        gameObject.SetActive(false);
        if (m_goMask != null) m_goMask.SetActive(false);
        _uguiList.Clear();
        m_lstSelected.Clear();
    }
    #region 设置界面信息
    /// <summary>
    /// 设置界面信息
    /// </summary>
    public bool SetMessage()
    {
        // The name comes from the language table, keyed by the list ID minus its last three
        // digits; e.g. 123045 gives row 123.
        TacticsDesTxt.text = string.Format("<color=#820403>{0}</color>" ,ConfigData.GetValue("Lan_TacticItem_Comon", Info.iListID.ToString().Substring(0, Info.iListID.ToString().Length - 3), "DisplayName"));
        m_OldStar.text = Info.iTacticsStar.ToString();
        // At star 10 the next-star label is hidden.
        if (m_OldStar.text == "10")
        {
            m_NewStar.gameObject.SetActive(false);
        }
        else
        {
            m_NewStar.gameObject.SetActive(true);
            m_NewStar.text = (Info.iTacticsStar + 1).ToString();
        }
        //通过品级从表里面得到可升级的最高星级
        ConfigTable PopularityLevel_Common = ConfigData.GetValue("PopularityLevel_Common");
        string count = PopularityLevel_Common.GetValue(Info.iQuality.ToString(), "Count");
        // Returning false makes SetData hide the panel.
        if (Info.iTacticsStar >= int.Parse(count))
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("70027"), null, 2, 100);
            return false;
        }
        //设置进度条
        if (Info.iTacticsStar < fumoInfo.Count)
        {
            // The slider shows stored experience against the next star's threshold, e.g. 40 of 160
            // gives 0.25.
            m_ExpSlider.value = (float)Info.m_uExp / fumoInfo.Exp[Info.iTacticsStar + 1];
        }
        else
        {
            m_ExpSlider.value = 1;
        }
        return true;
    }
    #endregion
    #region 第一次运行时初始化自动填充
    /// <summary>
    /// 第一次运行时初始化自动填充
    /// </summary>
    public void FirstInitFillin()
    {
        // Runs only while FitstReadRising reads None. It appends the 1- and 2-star tokens to the
        // saved filter and writes False, so later calls skip this step.
        if (LocalSaveData.GetKeyDate("FitstReadRising") == "None")
        {
            LocalSaveData.SaveKeyData("RisingStarSet", LocalSaveData.GetKeyDate("RisingStarSet") + "1星2星");
            LocalSaveData.SaveKeyData("FitstReadRising", "False");
            SetToggleValue();
        }
    }
    #endregion
    #endregion

}
