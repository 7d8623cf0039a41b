/*
 * Two hero-advancement preview panels that both read the hero clicked in HeroBasicPanel.
 * PostViewRect compares the hero's current sub-post set with the one at the next quality. It fills
 * the old and new PostItem rows through the static ItemSet and EventSet helpers, and routes item
 * clicks to the static OnClick, which sets static state on other panels. PrePostUpRect previews
 * the stat change of the next quality upgrade. Its helpers share float fields and must run in a
 * fixed order: the formula is computed at the current quality, compared with the hero's real
 * values, recomputed at the next quality, and positive gaps are added back. Each panel is a
 * singleton set in Awake and hides itself in Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameLogic;
using GameLogic.Load;
using Games.UI;
using Assets.Code.UI.Common;

public class PostViewRect : MonoBehaviour {

    /// <summary>
    /// Item i shows sub-post entry i. Slots beyond the entry count are hidden.
    /// </summary>
    public PostItem[] OldItem, NewItem;
    public GameObject NewRect;
    public GameObject CloseBtn;
    public GameObject _goMaskParent;//遮罩的父对象
    public HeroItem OldHeroItem, NewHeroItem;
    //潜在属性文本
    public Text m_Text1;
    public Text m_Text2;
    public Text m_Text3;


    private HeroInfo heroInfo;
    private HeroSubPostInfo OldInfo, NewInfo;

    private GameObject m_goMask;//遮罩
    PanelTween panelTween;
    /// <summary>
    /// Assigned in Awake, so GetInst returns null until this object has woken.
    /// </summary>
    private static PostViewRect _inst;
    public static PostViewRect GetInst()
    {
        return _inst;
    }
    void Awake()
    {
        _inst = this;
        panelTween = new PanelTween(gameObject);
        m_Text1.text = ConfigData.GetStaticText("80099");
        m_Text2.text = ConfigData.GetStaticText("80100");
        m_Text3.text = ConfigData.GetStaticText("80101");
    }
    void OnCloseClick(GameObject go)
    {
        // Returns to the saved UI state and drops NewInfo so the next Open computes it again.
        CSUISkipMgr.f_instance.ToLastUIState();
        NewInfo = null;
    }

    void Start()
    {
        EventTriggerListener.Get(CloseBtn).onClick = OnCloseClick;
        // Registers with the character panel first, then deactivates, so the panel starts hidden
        // but reachable.
        HeroListPanel.GetInst().characterPanel.postViewRect = GetInst();
        gameObject.SetActive(false);
    }
    void DoClose(GameObject go)
    {
        Close();
    }
    //设置预览数据
    public void SetData()
    {
        InfoGet();
        ItemCtrl();
        EventCtrl();
    }
    //信息获取
    void InfoGet()
    {
        heroInfo = HeroBasicPanel.ClickedOne.info;
        OldInfo = heroInfo.AdvanceInfo.SubPostInfo;
        // Next-quality key: list id 1001 at quality 3 gives "10014". With no row, NewInfo keeps
        // its earlier value, which Close and OnCloseClick reset to null.
        ConfigRow row = HeroData.HeroAdvance.GetRow(string.Format("{0}{1}", heroInfo.iListID, heroInfo.iQuality + 1));
        if (row != null)
        {
            NewInfo = HeroData.GetSubPostInfo(int.Parse(row.GetValue("SubPostId")));
        }
    }
    void TitBgCtrl(Image Bg, Text Tit)
    {
        RectTransform Trt = Bg.GetComponent<RectTransform>();
        // The width is 144 for up to three characters, plus 38 per extra character. A
        // five-character title gives 144 + 38 × 2 = 220. The height is kept.
        Trt.sizeDelta = Tit.text.Length > 3 ? new Vector2(144 + 38 * (Tit.text.Length - 3), Trt.rect.height) : new Vector2(144, Trt.rect.height);
    }
    void ItemCtrl()
    {
        // The old column is coloured by the hero's current equip quality, the new column by the
        // next quality's.
        string corlor = HeroData.GovColor(heroInfo.AdvanceInfo.iEquipQuality);
        ItemSet(OldItem, corlor, OldInfo);
        if (NewInfo != null)
        {
            HeroAdvanceInfo QualityInfo = HeroData.GetAdvanceInfo(heroInfo.iListID, heroInfo.iQuality + 1);
            if (QualityInfo != null)
            {
                string NewCorlor = HeroData.GovColor(QualityInfo.iEquipQuality);
                if (NewCorlor != string.Empty)
                {
                    ItemSet(NewItem, NewCorlor, NewInfo);
                }
                else
                {
                    NewRect.gameObject.SetActive(false);
                }
            }
        }
        NewRect.gameObject.SetActive(!(NewInfo == null));
    }
    /// <summary>
    /// Info must be non-null. With 5 items and 3 entries, items 0–2 are filled and items 3–4
    /// hidden. QualityColor is used directly as a sprite name.
    /// </summary>
    public static void ItemSet(PostItem[] Items, string QualityColor, HeroSubPostInfo Info)
    {
        for (int i = 0; i < Items.Length; i++)
        {
            Items[i].gameObject.SetActive((i < Info.GovPostInfos.Count));
            if (i < Info.GovPostInfos.Count)
            {
                HeroGovPostInfo PostInfo = Info.GovPostInfos[i];

                Items[i].Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(QualityColor);
                Items[i].Name.text = PostInfo.sGovPostName;
                Items[i].IconImg.sprite = CSLoadAtlas.f_instance.LoadSprite(PostInfo.Icon);
            }
        }
    }
    void EventCtrl()
    {
        // QualityInfo is only dereferenced when NewInfo exists.
        HeroAdvanceInfo QualityInfo = HeroData.GetAdvanceInfo(heroInfo.iListID, heroInfo.iQuality + 1);
        if (OldInfo != null)
        {
            EventSet(OldItem, OldInfo, HeroBasicPanel.ClickedOne.info.AdvanceInfo.iEquipQuality, HeroBasicPanel.ClickedOne.info.AdvanceInfo.fProportion, OnClick);
        }
        if (NewInfo != null)
        {
            // The new column gets the next quality's equip quality and proportion, not the hero's
            // current ones.
            EventSet(NewItem, NewInfo, QualityInfo.iEquipQuality, QualityInfo.fProportion, OnClick);
        }
        ShowHeroItemCtrl(HeroBasicPanel.ClickedOne);
    }
    public static void OnClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19, 0f, null, -1, 1f, 0f, 1f, false);
        CSUISkipMgr.f_instance.BeginSaveUIState();
        // Only static fields on other panels are set here. This method opens no panel itself.
        HeroPostPanel.postItem = go.GetComponent<PostItem>();
        HeroMsgPanel.PostInfo = HeroPostPanel.postItem.PostInfo;
        EquipNormal.fromType = EquipNormal.FromType.PostView;
        HeroPostToolPanel.fromType = HeroPostToolPanel.FromType.Normal;
        HeroListPanel.GetInst().panelType = HeroListPanel.PanelType.PostTool;
        HeroEquipPanel.GetInst().OpenType = HeroEquipPanel.openType.Normal;
    }
    /// <summary>
    /// This writes Quality into each shared HeroGovPostInfo as well as into the item. Seat is
    /// 1-based. Items past the entry count keep their old fields and listeners.
    /// </summary>
    public static void EventSet(PostItem[] Items, HeroSubPostInfo SubInfo, int Quality, float Proporty, EventTriggerListener.VoidDelegate OnClick)
    {
        for (int i = 0; i < Items.Length; i++)
        {
            if (i < SubInfo.GovPostInfos.Count)
            {
                PostItem item = Items[i].GetComponent<PostItem>();
                SubInfo.GovPostInfos[i].iQuality = Quality;
                item.Quality = Quality;
                item.Proporty = Proporty;
                item.PostInfo = SubInfo.GovPostInfos[i];
                item.Seat = i + 1;
                EventTriggerListener.Get(Items[i].gameObject).onClick = OnClick;
            }
        }
    }
    public void ShowHeroItemCtrl(HeroItem HeroItem)
    {
        OldHeroItem.Info = HeroItem.Info;
        NewHeroItem.Info = HeroItem.Info;
        // Below quality 15 the new hero item shows the next quality's frame sprites. At 15 or
        // above it keeps the current ones.
        if (HeroItem.info.iQuality < 15)
        {
            NewHeroItem.OldIconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.QualityColor(HeroItem.info.iQuality + 1));
            NewHeroItem.FrameTit.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.FrameTit(HeroItem.info.iQuality + 1));
        }
    }
    public void Open()
    {
        // The data is filled before activation. The object is then recorded as opened so
        // ToLastUIState can return from it.
        SetData();
        gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
        if (null != m_goMask)
        {
            m_goMask.SetActive(true);
        }
    }
    public void Close()
    {
        this.gameObject.SetActive(false);

        if (null != m_goMask)
        {
            m_goMask.SetActive(false);
        }
        // Clearing NewInfo stops a later InfoGet that finds no next row from reusing stale data.
        NewInfo = null;
    }
}

public class PrePostUpRect : MonoBehaviour
{
    public Text[] ValueTits;
    public Text[] OldValues, NewValues;
    public PostItem[] PostItems;
    public GameObject CancelBtn, OkBtn;
    public Text IntrodctionLb;
    public GameObject _goMaskParent;//遮罩的父对象
    ConfigRow NextLevelInfo;

    GameObject m_goMask;//遮罩

    HeroInfo heroInfo;
    private static PrePostUpRect _inst;
    public static PrePostUpRect GetInst()
    {
        return _inst;
    }
    void Awake()
    {
        _inst = this;
    }
    void Start()
    {
        IntrodctionLb.text = ConfigData.GetStaticText("40202");
        EventTriggerListener.Get(CancelBtn).onClick = OnCancelClick;
        EventTriggerListener.Get(OkBtn).onClick = OnOkClick;
        // Titles 0–7 are attack, defence, hp, force, resourcefulness, rule-world, polity and
        // charm, matching the index order of OldValues and NewValues.
        ValueTits[0].text = string.Format("{0}:", HeroListPanel.StrAttack);
        ValueTits[1].text = string.Format("{0}:", HeroListPanel.StrDefence);
        ValueTits[2].text = string.Format("{0}:", HeroListPanel.StrHp);
        ValueTits[3].text = HeroListPanel.StrForce;
        ValueTits[4].text = HeroListPanel.StrResourceFulness;
        ValueTits[5].text = HeroListPanel.StrRuleWorld;
        ValueTits[6].text = HeroListPanel.StrPolity;
        ValueTits[7].text = HeroListPanel.StrCharm;
        gameObject.SetActive(false);
    }
    void OnCancelClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19, 0f, null, -1, 1f, 0f, 1f, false);
        Close();
    }
    void OnOkClick(GameObject go)
    {
        // Only starts the quality upgrade. This rect is not closed here.
        HeroListPanel.GetInst().postPanel.UpQuality();
    }
    void SetData()
    {
        heroInfo = HeroBasicPanel.ClickedOne.info;
        // Returns early, keeping earlier texts, when no advance row exists for the next quality.
        NextLevelInfo = HeroData.HeroAdvance.GetRow(string.Format("{0}{1}", heroInfo.iListID, heroInfo.iQuality + 1));                
        if (heroInfo == null || NextLevelInfo == null)
        {
            return;
        }
        PropertySet();
        PositionSet();
    }
    //属性预览
    void PropertySet()
    {
        // foreValues holds the hero's actual current stats, the baseline the formula is compared
        // with.
        foreValues = new HeroValues(heroInfo);
        PostUpRect.ValueSet(OldValues, foreValues);
        ReCalculateNextProperty();
    }
    //重新计算后期属性
    void ReCalculateNextProperty()
    {
        // The displayed value is formula(next) + max(0, actual − formula(current)). With an actual
        // attack of 1200, a current formula of 1000 and a next formula of 1100, the panel shows
        // 1300. Negative gaps are dropped.
        GetContactAdditionInfo();
        //得到此次提升的差值
        CalculateProgress(1);             //以本等级为基准计算

        if (ctAtkAd > 0) atk += ctAtkAd;
        if (ctDfAd > 0) dfc += ctDfAd;
        if (ctHpAd > 0) hp += ctHpAd;
        if (ctFcAd > 0) fc += ctFcAd;
        if (ctRfAd > 0) rf += ctRfAd;
        if (ctRwAd > 0) rw += ctRwAd;
        if (ctPlAd > 0) pl += ctPlAd;
        if (ctCmAd > 0) cm += ctCmAd;
        NewValues[0].text = atk.ToString();
        NewValues[1].text = dfc.ToString();
        NewValues[2].text = hp.ToString();
        NewValues[3].text = fc.ToString();
        NewValues[4].text = rf.ToString();
        NewValues[5].text = rw.ToString();
        NewValues[6].text = pl.ToString();
        NewValues[7].text = cm.ToString();
    }

    //逻辑调整
    void CalculateProgress(int AdditionQuality = 0)
    {
        // All stat and bonus fields are shared across calls, so each run starts from zero.
        atk = 0;
        dfc = 0;
        hp = 0;
        fc = 0;
        rf = 0;
        rw = 0;
        pl = 0;
        cm = 0;
        atkAd = 0;
        dfcAd = 0;
        hpAd = 0;
        fcAd = 0;
        rfAd = 0;
        rwAd = 0;
        plAd = 0;
        cmAd = 0;
        // Base stats come from the hero's local template, not from the live hero.
        HeroInfo Info = HeroData.GetLocalHeroInfo(heroInfo.iListID, true);
        atk = Info.iAttack;
        dfc = Info.iDefence;
        hp = Info.iHp;
        fc = Info.iForce;
        rf = Info.iResourcefulness;
        rw = Info.iRuleWorld;
        pl = Info.iPolity;
        cm = Info.iCharm;
        ConfigRow row = ConfigData.GetValue("HeroLevelMath_Common", heroInfo.iListID.ToString());

        // Level contributes (level − 1) times the row: level 10 adds the row nine times, level 1
        // adds nothing.
        CalculateAddition(row, heroInfo.iLevel - 1);

        //基础强度
        row = ConfigData.GetValue("HeroAdvance_Common", string.Format("{0}{1}", heroInfo.iListID, heroInfo.iQuality + AdditionQuality));
        CalculateAddition(row, 1);
        //星级
        row = ConfigData.GetValue("HeroUpStar_Common", string.Format("{0}{1}", heroInfo.iListID, heroInfo.iStarLevel));
        CalculateAddition(row, 1);
        InfoAdditionCtrl();
    }


    float atkAd, dfcAd, hpAd, fcAd, rfAd, rwAd, plAd, cmAd;
    /// <summary>
    /// float.Parse throws if any of the eight cells is not numeric.
    /// </summary>
    void CalculateAddition(ConfigRow row, int count = 1)
    {
        atkAd += float.Parse(row.GetValue("Attack")) * count;
        dfcAd += float.Parse(row.GetValue("Defence")) * count;
        hpAd += float.Parse(row.GetValue("Hp")) * count;
        fcAd += float.Parse(row.GetValue("Force")) * count;
        rfAd += float.Parse(row.GetValue("Resourcefulness")) * count;
        rwAd += float.Parse(row.GetValue("RuleWorld")) * count;
        plAd += float.Parse(row.GetValue("Polity")) * count;
        cmAd += float.Parse(row.GetValue("Charm")) * count;
    }
    void InfoAdditionCtrl()
    {
        // Attack, defence and hp bonuses are percentages: 500 attack with a 20 bonus becomes 500 ×
        // 1.2 = 600. The other five stats add their bonus flat.
        atk *= (1 + atkAd / 100);
        dfc *= (1 + dfcAd / 100);
        hp *= (1 + hpAd / 100);
        fc += fcAd;
        rf += rfAd;
        rw += rwAd;
        pl += plAd;
        cm += cmAd;
    }

    HeroValues foreValues;            //上一级属性
    float atk, dfc, hp, fc, rf, rw, pl, cm;
    float ctAtkAd, ctDfAd, ctHpAd, ctFcAd, ctRfAd, ctRwAd, ctPlAd, ctCmAd;
    //计算对比提升值
    void GetContactAdditionInfo()
    {
        CalculateProgress();

        // Each gap is the actual value minus the formula value at the current quality.
        ctAtkAd = foreValues.fAttack - atk;
        ctDfAd = foreValues.fDefence - dfc;
        ctHpAd = foreValues.iHp - hp;
        ctFcAd = foreValues.fForce - fc;
        ctRfAd = foreValues.fResourcefulness - rf;
        ctRwAd = foreValues.fRuleWorld - rw;
        ctPlAd = foreValues.fPolity - pl;
        ctCmAd = foreValues.fCharm - cm;
    }
    void PositionSet()
    {
        if (NextLevelInfo == null)
        {
            return;
        }
        HeroSubPostInfo SubInfo = HeroData.GetSubPostInfo(int.Parse(NextLevelInfo.GetValue("SubPostId")));
        HeroAdvanceInfo QualityInfo = HeroData.GetAdvanceInfo(heroInfo.iListID, heroInfo.iQuality + 1);
        string corlor = HeroData.GovColor(HeroData.GetAdvanceInfo(heroInfo.iListID, heroInfo.iQuality + 1).iEquipQuality);
        // PostItems get the next quality's sub-posts, coloured by the next quality's equip
        // quality.
        PostViewRect.ItemSet(PostItems, corlor, SubInfo);
        PostViewRect.EventSet(PostItems, SubInfo, QualityInfo.iQuaility, QualityInfo.fProportion, PostViewRect.OnClick);
    }
    public void Open()
    {
        // Unlike PostViewRect, this activates before filling data and does not record itself with
        // CSUISkipMgr.
        gameObject.SetActive(true);
        SetData();
        if (null != m_goMask)
        {
            m_goMask.SetActive(true);
        }
    }
    public void Close()
    {
        this.gameObject.SetActive(false);

        if (null != m_goMask)
        {
            m_goMask.SetActive(false);
        }
    }
}
