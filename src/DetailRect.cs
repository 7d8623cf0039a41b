/*
 * Builds a detail view for the item now in the bag's intro section as three stacked sections:
 * equipment it can synthesize, heroes that use it, and where it is acquired. Open reads the
 * intro's bagItem and fills the sections in that order; each section creates entries through its
 * ColItem, and RectCtrl then moves it below the earlier ones. Each offset depends on the ColCount
 * values and Line heights left by earlier sections, so the three fill steps must keep their order.
 * Close destroys the entries and hides the sections.
 */
using System.Collections.Generic;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Data;

public class DetailRect : MonoBehaviour
{

    public GameObject Panel;
    public GameObject CloseBtn;
    public GameObject[] Prefabs;
    public GameObject[] Rects;
    public Text[] RectTits;
    public Image[] Lines;
    public ColItem[] Cols;
    public ScrollRect Sv;
    public GameObject m_goDetailItem;
    public GameObject AcquireItem;

    /// <summary>
    /// Set on each Open from the intro's bagItem; every fill step reads the item data from it.
    /// </summary>
    private BagItem ClickedOne;

    /// <summary>
    /// Section indices into Rects, Cols, RectTits, Lines and ColCount; the fill methods use the
    /// literals 0, 1 and 2 in the same roles.
    /// </summary>
    const int Equip = 0;
    const int Hero = 1;
    const int Acquire = 2;

    string[] Tits;

    PanelTween panelTween;

    /// <summary>
    /// Number of non-empty sections positioned so far in the current fill; each one, including the
    /// current one, adds 40 units of spacing.
    /// </summary>
    int count = 0;
    /// <summary>
    /// Rows per section, ceil(entries / 2), kept so later sections can tell whether an earlier one
    /// is empty.
    /// </summary>
    int[] ColCount = new int[3];
    Vector3 originalPos = Vector3.zero;

    // Use this for initialization
    void Awake()
    {
        panelTween = new PanelTween(Panel);
    }

    void Start()
    {
        Tits = new string[3] { ConfigData.GetStaticText("40113"), ConfigData.GetStaticText("40114"), ConfigData.GetStaticText("40115") };
        // Every section is positioned relative to the first section's starting position, captured
        // here before any move.
        originalPos = Rects[0].transform.localPosition;
        Cols[0].Tit.text = ConfigData.GetStaticText("40144");
        Cols[1].Tit.text = ConfigData.GetStaticText("40145");
        Cols[2].Tit.text = ConfigData.GetStaticText("40146");

        for (int i = 0; i < Tits.Length; i++)
        {
            RectTits[i].text = Tits[i];
        }
    }

    /// <summary>
    /// heroColor is used for hero names; SetLabelColor starts from the True pair and switches to
    /// the False pair for unavailable sources.
    /// </summary>
    readonly Color heroColor = new Color(0.219607845f, 0.129411772f, 0.0666666701f);
    readonly Color lbColorTrue = new Color(0.952941155f, 0.87450981f, 0.7215686f);
    readonly Color efColorTrue = new Color(0.141176477f, 0.0901960805f, 0.0274509806f);
    readonly Color lbColorFalse = new Color(0.772549033f, 0.772549033f, 0.772549033f);
    readonly Color efColorFalse = new Color(0.145098045f, 0.145098045f, 0.145098045f);

    void OnCloseOnClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect((int)AudioData.EffectType.QuitBtn);
    }
    void OnMaskOnClick(GameObject go)
    {
    }

    public void Open()
    {
        gameObject.SetActive(true);
        SetData();
    }
    public void Close()
    {
        gameObject.SetActive(false);
        ResetData();
    }
    void SetData()
    {
        ClickedOne = BagPanel.GetInst().introRect.bagItem;

        AssignItem();
    }

    void AssignItem()
    {
        // Reset so spacing is counted from zero on every fill; without it, sections would shift
        // further down on each Open.
        count = 0;
        AssignEquip();
        AssignHero();
        AssignAcquire();
    }

    /// <summary>
    /// Cols is indexed with the Rects index, so Cols must be at least as long as Rects.
    /// </summary>
    void ResetData()
    {
        for (int i = 0; i < Rects.Length; i++)
        {
            Cols[i].ClearItem();
            Rects[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the section when nowCol is 0 but still moves it. The offset is preHeight plus 40 per
    /// non-empty section so far: equip with 3 entries gives count 1 and offset 40; a hero section
    /// after an equip Line of height 210 gives count 2 and offset 210 + 80 = 290.
    /// </summary>
    public void RectCtrl(int nowCol, int preHeight, int index)
    {
        Rects[index].gameObject.SetActive(nowCol != 0);
        if (nowCol != 0)
        {
            count++;
        }
        Rects[index].transform.localPosition = originalPos - new Vector3(0, preHeight + (count * 40), 0);
    }

    void AssignEquip()
    {
        List<int> allEquip = ClickedOne.Info.CanSynEquip;
        List<GameObject> Gos = Cols[0].AssignItem(m_goDetailItem, allEquip.Count);

        // Two entries per row: 3 entries give 2 rows, and 0 entries give 0, which hides the
        // section.
        ColCount[0] = Mathf.CeilToInt(allEquip.Count * 1f / 2);
        RectCtrl(ColCount[0], 0, 0);




        for (int i = 0; i < Gos.Count; i++)
        {
            GameObject itemGo = Gos[i];
            ItemInfo itemInfo = ItemData.GetLocalItemInfo(allEquip[i]);

            DetailItem detailItem = itemGo.GetComponent<DetailItem>();
            int localH = itemInfo.iType == 5 ? 100 : 78;


            detailItem.IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(itemInfo.sIconBg);


            detailItem.Icon.transform.localPosition = Vector3.zero;


            // The piece marker shows only for item type 6.
            detailItem.Piece.SetActive(itemInfo.iType == 6);
            detailItem.FrameTit.gameObject.SetActive(false);



            detailItem.Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(itemInfo.sIcon);
            detailItem.Name.text = itemInfo.sDisplayName;
            detailItem.Name.color = ItemData.LabelColor(itemInfo.iQuality);
            detailItem.Name.fontSize = 26;



            ItemData.FormatCtrl(detailItem.Format, itemInfo.iFormatIndex, null);

            detailItem.HeroRect.gameObject.SetActive(false);
        }
    }
    void AssignHero()
    {
        // Loaded lazily and cached on HeroData, so only the first call reads the config.
        if (HeroData.HeroUpStar == null)
        {
            HeroData.HeroUpStar = ConfigData.GetValue("HeroUpStar_Common");
        }

        // The returned ids are keys into the HeroUpStar table, whose HeroId column gives the hero
        // id used below.
        List<int> allHero = ItemData.GetHeroUseId(ClickedOne.info.iListID);
        List<GameObject> Gos = Cols[1].AssignItem(m_goDetailItem, allHero.Count);


        ColCount[1] = Mathf.CeilToInt(allHero.Count * 1f / 2);

        var oneRect = Cols[0].Line.GetComponent<RectTransform>();
        // The equip Line height counts only when the equip section has rows, since an empty
        // section takes no space.
        RectCtrl(ColCount[1], (ColCount[0] != 0 ? (int)oneRect.rect.height : 0), 1);

        for (int i = 0; i < Gos.Count; i++)
        {
            int heroId = int.Parse(HeroData.HeroUpStar.GetValue(allHero[i].ToString(), "HeroId"));
            // Owned heroes use the server's info; others fall back to local data.
            HeroInfo hInfo = HeroData.IsHaveInServer(heroId) ? HeroData.GetHeroInfo(heroId, false) : HeroData.GetLocalHeroInfo(heroId, true);

            GameObject itemGo = Gos[i];
            DetailItem detailItem = itemGo.GetComponent<DetailItem>();

            // -1 matches no star, so every star is hidden.
            detailItem.StarCtrl(-1);
            detailItem.IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.QualityColor(1));


            detailItem.Icon.transform.localPosition = new Vector3(-2, 2.4f, 0);

            detailItem.FrameTit.gameObject.SetActive(false);

            detailItem.Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(hInfo.sIconName);
            detailItem.Name.text = hInfo.sHeroName;
            detailItem.Name.fontSize = 35;
            detailItem.Name.color = heroColor;

            detailItem.HeroRect.gameObject.SetActive(true);

        }
    }
    void AssignAcquire()
    {
        AcquireInfo[] acquires = ClickedOne.info.AcquireInfos;

        // Table entries come first and the item's own AcquireInfos are appended after them; when
        // the table has none, the item's array is used unchanged.
        List<AcquireInfo> nInfoList = EquipAcquireData.GetAcquireDataByID(ClickedOne.info.iListID);

        if (nInfoList.Count > 0)
        {
            if (acquires == null)
                acquires = nInfoList.ToArray();
            else
            {
                for (int i = 0; i < acquires.Length; i++)
                {

                    nInfoList.Add(acquires[i]);
                }
                acquires = nInfoList.ToArray();
            }
                
        }

        // With no sources, the section is shown with a 20-unit Line and the method returns before
        // RectCtrl, so count and ColCount[2] keep their earlier values.
        if (acquires == null)
        {

            Rects[2].gameObject.SetActive(true);
            var oneRect = Cols[2].Line.GetComponent<RectTransform>();
            oneRect.sizeDelta = new Vector2(oneRect.rect.width, 20);
            return;
        }

        List<GameObject> Gos = Cols[2].AssignItem(AcquireItem, acquires.Length);

        ColCount[2] = Mathf.CeilToInt(acquires.Length * 1f / 2);

        var twoRect = Cols[0].Line.GetComponent<RectTransform>();
        var thirdRect = Cols[1].Line.GetComponent<RectTransform>();
        // The offset sums the Line heights of the earlier non-empty sections.
        RectCtrl(ColCount[2], (ColCount[0] != 0 ? (int)twoRect.rect.height : 0) + (ColCount[1] != 0 ? (int)thirdRect.rect.height : 0), 2);

        for (int i = 0; i < acquires.Length; i++)
        {
            GameObject itemGo = Gos[i];
            AcquireItem acItem = itemGo.GetComponent<AcquireItem>();
            AcquireInfo acInfo = acquires[i];

            BasicAcquirePanel.SetAcquire(acInfo, acItem, false);

            SetLabelColor(acInfo, acItem);

            // The title icon is shown only for source types 1, 2 and 10, the types for which
            // SetLabelColor can pick a title sprite.
            acItem.Icon.gameObject.SetActive(acInfo.iBattleType == 10 || acInfo.iBattleType == 1 || acInfo.iBattleType == 2);
        }
    }

    /// <summary>
    /// 设置详情界面来源背景图
    /// </summary>
    public void SetLabelColor(AcquireInfo acquireInfo, AcquireItem acquireItem)
    {
        // Starts with the available colors and an empty sprite name; each source type can switch
        // to the unavailable colors or choose a sprite.
        string sTitle = string.Empty;
        Color color = lbColorTrue;
        Color colorEf = efColorTrue;
        if (acquireInfo.iBattleType == 1)
        {
            // Type 1 looks up a general chapter by the source id: if it is found, Ty_020 is used;
            // if it is missing, Ty_021 is used with the unavailable colors.
            ChaperInfo info = BattleData.GetChaperInfo(int.Parse(acquireInfo.sAcquire), (int)Enum_ChaperType.GeneralType);
            if (info != null)
            {
                sTitle = "Ty_020";
            }
            else
            {
                sTitle = "Ty_021";
                color = lbColorFalse;
                colorEf = efColorFalse;
            }
        }
        else if (acquireInfo.iBattleType == 2)
        {
            ChaperInfo info = BattleData.GetChaperInfo(int.Parse(acquireInfo.sAcquire), (int)Enum_ChaperType.EliteType);
            // Rounds the stage id down to its thousand, e.g. 12005 gives 12000, which keys the
            // EliteChaperConditions column of State_Common; a value of 0 or less is treated as no
            // condition.
            int needStageId =Mathf.FloorToInt(int.Parse(acquireInfo.sAcquire)*1f/1000f)*1000;
            int dibiao = int.Parse(ConfigData.GetValue("State_Common", needStageId.ToString(), "EliteChaperConditions"));
            ChaperInfo diBiao = BattleData.GetChaperInfo(dibiao, (int)Enum_ChaperType.GeneralType);
            bool stage= Lock.CheckLockState((int)SystemID.LockStageEliteAuto) <= 0;
            if ((dibiao <= 0 && info != null) || (dibiao > 0 && diBiao != null && diBiao.iStar > 0&&!stage))
            {
                sTitle = "Ty_052";
            }
            // Runs after the first check and overrides it, so a locked elite stage system or a
            // missing chapter always ends as Ty_053 with the unavailable colors.
            if ((dibiao <= 0 && info == null) || (dibiao > 0 && (info == null || diBiao == null)|| stage))
            {
                sTitle = "Ty_053";
                color = lbColorFalse;
                colorEf = efColorFalse;
            }

        }
        else if (acquireInfo.iBattleType == 3)
        {
            int stateId = int.Parse(acquireInfo.sAcquire);
            // Type 3 stays available only when YanFaPanel exists and reports a state above 1 for
            // the source id.
            if (YanFaPanel.GetInst() != null && YanFaPanel.GetInst().CheckState(stateId) > 1) { }
            else
            {
                color = lbColorFalse;
                colorEf = efColorFalse;
            }
        }
        else if (acquireInfo.iBattleType == 5 || acquireInfo.iBattleType == 6 ||
         acquireInfo.iBattleType == 8 || acquireInfo.iBattleType == 9)
        {
            // Each of types 5, 6, 8 and 9 is paired with one system lock; a lock check of 0 or
            // less for that type's system makes the label unavailable. && binds tighter than ||,
            // so the unbracketed first line still forms its own pair.
            if (Lock.CheckLockState((int)SystemID.MysteryShopID) <= 0 && acquireInfo.iBattleType == 5
                || (Lock.CheckLockState((int)SystemID.UnionBlessingID) <= 0 && acquireInfo.iBattleType == 6)
                || (Lock.CheckLockState((int)SystemID.SignID) <= 0 && acquireInfo.iBattleType == 8)
                || (Lock.CheckLockState((int)SystemID.PromotionCarnivalID) <= 0 && acquireInfo.iBattleType == 9))
            {
                color = lbColorFalse;
                colorEf =efColorFalse;
            }
        }
        else if (acquireInfo.iBattleType == 10)
        {
            // Type 10 keeps the available colors and only picks a sprite: Ty_051 when the chapter
            // is missing, Ty_050 when it has stars, and none otherwise.
            ChaperInfo info = BattleData.GetChaperInfo(int.Parse(acquireInfo.sAcquire), (int)Enum_ChaperType.EquipDownType);
            if (info == null)
            {
                sTitle = "Ty_051";
            }
            else if (info.iStar != 0)
            {
                sTitle = "Ty_050";
            }
        }
        acquireItem.Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(sTitle);
        acquireItem.Name.color = color;
    }

    /// <summary>
    /// Each Rect must carry a BoxCollider, or GetComponent returns null and the access throws.
    /// </summary>
    void SetBoxColider(bool isEnabled)
    {
        for (int i = 0; i < Rects.Length; i++)
        {
            Rects[i].GetComponent<BoxCollider>().enabled = isEnabled;
        }
    }
}
