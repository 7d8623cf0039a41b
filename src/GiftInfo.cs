/*
 * Shows one gift offer. SetInfo fills the prices, hero texture, diamond totals, optional timer
 * text and award list from a Gift_Common row. It also stores the id, IAP id, price and name that
 * the confirm button later passes to BuyDiamond.DoBuy. The left and right buttons and the end of a
 * drag ask BuyDiamond to step to another offer. The object hides itself on Awake, and SetInfo
 * shows it again.
 */
using UnityEngine;
using Assets.Code.UI.Common;
using UnityEngine.UI;
using Assets.Code.Load;
using Assets.Code.Framework;

public class GiftInfo : MonoBehaviour
{
    public Image XianShi;
    public RawImage HeroImage;
    public Text ResTxt;
    public Text TimeTxt;
    public UGUIList DiscountList;
    public GameObject LeftBtn;
    public GameObject RightBtn;
    public Button ConfirmBtn;
    public Text CostTxt1;
    public Text CostTxt2;
    public Text GetTxt;
    public GameObject BackBtn;

    int m_GiftId;
    float m_Price;
    int m_PointNum;
    int m_CurPointIndex;
    string m_IAPId = string.Empty;
    string m_Name = string.Empty;
    Vector2 m_DragDelta;

    void Awake()
    {
        gameObject.SetActive(false);

        EventTriggerListener.Get(ConfirmBtn.gameObject).onClick = OnOKBtn;
        EventTriggerListener.Get(BackBtn).onClick = OnBackBtn;

        EventTriggerListener.Get(LeftBtn).onClick = OnChangeBtn;
        EventTriggerListener.Get(RightBtn).onClick = OnChangeBtn;
        GetTxt.text = ConfigData.GetStaticText("80198");

        XianShi.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("Textures/shouchongguanggao_1");
    }

    void OnChangeBtn(GameObject go)
    {
        if (go == LeftBtn)
        {
            BuyDiamond.GetInst().ChangeNextDisconut(true);
        }
        else
        {
            BuyDiamond.GetInst().ChangeNextDisconut(false);
        }
    }

    void OnOKBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19, 0, null);
        BuyDiamond.GetInst().DoBuy(m_GiftId, m_IAPId, m_Price, m_Name, 1);
    }

    void OnBackBtn(GameObject go)
    {
        CSUISkipMgr.f_instance.ToLastUIState();
        // After returning to the previous UI, the announcement panel reopens only when lock 67
        // reports a state above 0 and that panel exists.
        if (Lock.CheckLockState(67) > 0 && AnnouncementCDPanel.GetInst() != null)
        {
            AnnouncementCDPanel.GetInst().ShowPanel();
           }
    }

    void OnDragItem(GameObject go, Vector2 delta)
    {
        m_DragDelta = delta;
    }

    void OnDragItemEnd(GameObject go)
    {
        // Uses the last stored drag delta: a leftward drag (negative x) passes true as the second
        // argument.
        BuyDiamond.GetInst().NextShowGift(true, m_DragDelta.x < 0);
    }

    public void SetInfo(int id, string time, int hot)
    {
        DoSetInfo(id, time, hot);
    }

    void DoSetInfo(int id, string time, int hot)
    {
        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
        gameObject.SetActive(true);
        m_GiftId = id;
        ConfigRow data = ConfigData.GetValue("Gift_Common", id.ToString());
        SetIAPId(data);
        if (SCR_GameMain.f_eCountry == Country.NO || SCR_GameMain.f_eCountry == Country.SE)
        {
            // Needs a BuyDiamondItem to have woken, since the country column is read through its
            // GetInst. CostTxt1 shows the regular price column and CostTxt2 the Present column. NO
            // and SE put the sign after the number ("99kr"); others put it before ("$4.99").
            CostTxt1.text = string.Format("{0}" + GetPriceSign(), data.GetValue(BuyDiamondItem.GetInst().GetPriceByCountry()));
            CostTxt2.text = string.Format("{0}" + GetPriceSign(), data.GetValue("Present" + MonthCardData.GetPriceByCountry()));
        }else{
            CostTxt1.text = string.Format(GetPriceSign() + "{0}", data.GetValue(BuyDiamondItem.GetInst().GetPriceByCountry()));
            CostTxt2.text = string.Format(GetPriceSign() + "{0}", data.GetValue("Present" + MonthCardData.GetPriceByCountry()));
        }
        
        // The amount later sent to DoBuy is the Present price, not the regular one; float.Parse
        // throws if that column is empty or not numeric.
        m_Price = float.Parse(data.GetValue("Present" + MonthCardData.GetPriceByCountry()));
        m_Name = data.GetValue("Name");
        HeroImage.texture = Assets.Code.Load.CSAssetsMgr.f_instance.LoadTexture("NewRes/Textures/Backgroud/" + data.GetValue("BigHeroIcon"));
        // Shows base and bonus diamonds joined by a plus, e.g. "300+30".
        ResTxt.text = string.Format("{0}+{1}", data.GetValue("Diamond"), data.GetValue("DiamondGift"));
        DoSetTime(time);
        // Award contents come from the row's AwardID column, not from the gift id itself.
        string awardId = data.GetValue("AwardID");
        AwardData awardData = new AwardData(awardId ,false);
        DiscountList.Clear();
        foreach (var item in awardData.m_ItemDic)
        {
            GameObject itemObj = DiscountList.Append();
            SCR_DiscountItem discountItem = itemObj.GetComponent<SCR_DiscountItem>();
            // Ids with no local item info go in the third argument with 0 first, while known items
            // go in the first argument. Resources are appended after all items.
            if (ItemData.GetLocalItemInfo(item.Value.Key) == null)
            {
                discountItem.SetItemInfo(0, item.Value.Value, item.Value.Key);
            }
            else
            {
                discountItem.SetItemInfo(item.Value.Key, item.Value.Value, 0);
            }
        }
        foreach (var res in awardData.m_ResDic)
        {
            GameObject resObj = DiscountList.Append();
            SCR_DiscountItem resItem = resObj.GetComponent<SCR_DiscountItem>();
            resItem.SetItemInfo(res.Key, res.Value, 0);
        }
        DiscountList.ResetPosition();
        DiscountList.ShowOrHide();
    }

    string GetPriceSign()
    {
        string countrySign = "$";
        switch (SCR_GameMain.f_eCountry)
        {
            case Country.CN:
                countrySign = "￥";
                break;
            case Country.US:
                break;
            case Country.CA:
                break;
            case Country.PH:
                countrySign = "₱";
                break;
            case Country.NO:
                countrySign = "kr";
                break;
            case Country.SE:
                countrySign = "kr";
                break;
            default:
                break;
        }
        return countrySign;
    }

    void DoSetTime(string time)
    {
        // An empty time string hides the timer label instead of showing blank text.
        if (time != string.Empty)
        {
            TimeTxt.gameObject.SetActive(true);
            TimeTxt.text = time;
        }
        else
        {
            TimeTxt.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 设置倒计时
    /// </summary>
    public void SetTime(string time)
    {
        DoSetTime(time);
    }

    void SetIAPId(ConfigRow data)
    {
        m_IAPId = data.GetValue("JQID12");
    }
}
