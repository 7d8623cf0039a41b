/*
 * Holds the data for one shop good and draws it as a shop grid cell. Init looks up the item, then
 * sets the icon, name, discount badge, buy-limit marker and sold-out overlay, and colors the price
 * against the player's balance. The dark overlay also gates clicks: ShowBuyPanel opens
 * GoodsBuyPanel only while the overlay is hidden. SoldOutUpdate shows the overlay and marks the
 * shared data as sold out.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.UI.Common;

/// <summary>
/// Plain field record. ShopGoodItem and GoodsBuyPanel read it, and SoldOutUpdate sets m_IsSoldOut.
/// </summary>
public class ShopGoodData
{
    public int m_GoodID = 0;
    public int m_ItemId = 0;        // 商品id
    public int m_GoodNum = 0;       // 商品数量

    public int m_ShopID = 0;        // 商品对应的商店类型id
    public int m_Order = 0;         // 商品顺序
    public int m_Property = 0;      // 道具属性

    public int m_MustAppear = 0;    // 必定出现(全部/VIP1/VIP2/VIP3)
    public int m_ResType = 0;       // 资源类型
    public int m_ResPrice = 0;      // 价格

    /// <summary>
    /// A value under 10 counts as a discount for both the price coloring and the badge; 10 or more
    /// means full price.
    /// </summary>
    public int m_Discount = 0;      // 打折
    public bool m_IsBuyLimit = false;   // 是否有购买次数限制
    public bool m_IsSoldOut = false;    // 道具相关属性若已经全卖出

    public int m_FamilyLevelLimit = 0; //公会等级
}

public class ShopGoodItem : MonoBehaviour
{
    public Image BgImage;
    public BagItem m_BagItem;
    public Text m_GoodNameLb;           // 商品名称
    public Image m_ResImg;              // 货币图片
    public Text m_ResPriceLb;           // 商品价格
    public Text m_DiscountLb;           // 商品折扣
    public Image m_DiscountImg;         // 商品折扣背景

    public Image m_SoldOutImg;          // 商品售罄icon
    public Image m_BlackImg;            // 商品黑色背景
    public GameObject m_BuyLimit;       // 商品是否有购买次数限制
    public Text m_ButLimitTxt;          // 文本 【每日限购（0/0）】
    public Text m_FamilyLimitLb;
    public Image n_NumBg;

    public ShopGoodData m_ShopGood;     // 商品数据
    public ItemInfo m_ItemInfo;

    void Awake()
    {
        // Overlay and background sprites are loaded once per cell, not on each Init.
        m_SoldOutImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/yishou");
        m_BlackImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/yigoumai");

        BgImage.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/SP_di");
    }

    void Start()
    {
    }

    public void Init(ShopGoodData good)
    {
        m_ShopGood = good;

        m_ItemInfo = ItemData.GetItemInfo(m_ShopGood.m_ItemId);
        if (m_ItemInfo == null)
        {
            m_ItemInfo = ItemData.GetLocalItemInfo(m_ShopGood.m_ItemId);
        }

        m_BagItem.Info = m_ItemInfo;
        m_BagItem.SetInfo(m_ItemInfo.iListID, m_ItemInfo.sIcon, m_ItemInfo.sIconBg, m_ItemInfo.iQuality, m_ShopGood.m_GoodNum, m_ItemInfo.iFormatIndex);
        m_BagItem.GpCtrl();

        // Read after SetInfo and GpCtrl, so this extra background mirrors whether the item's own
        // number background ended up shown.
        n_NumBg.gameObject.SetActive(m_BagItem.numbg.gameObject.activeSelf);
        
        // 设置商品名称
        m_GoodNameLb.text = m_ItemInfo.sDisplayName;
        m_GoodNameLb.color = ItemData.LabelColor(m_ItemInfo.iQuality);

        // Fixed at false here, so the guild-level text is formatted but stays hidden, and the dark
        // overlay follows m_IsSoldOut alone.
        bool bShowFamilyLb = false;
        m_FamilyLimitLb.text = string.Format(ConfigData.GetStaticText("60411"), m_ShopGood.m_FamilyLevelLimit);
        m_FamilyLimitLb.gameObject.SetActive(bShowFamilyLb);

        m_BlackImg.gameObject.SetActive(m_ShopGood.m_IsSoldOut || bShowFamilyLb);
        m_SoldOutImg.gameObject.SetActive(m_ShopGood.m_IsSoldOut);

        m_BuyLimit.SetActive(m_ShopGood.m_IsBuyLimit);

        // 设置打折显示标记
        if (m_ShopGood.m_Discount < 10)
        {
            // The badge text key is "6009" followed by the discount value, so a discount of 8
            // reads key 60098.
            string zhe = m_ShopGood.m_Discount.ToString();
            zhe = "6009" + zhe;
            m_DiscountLb.text = ConfigData.GetStaticText(zhe);
            m_DiscountImg.gameObject.SetActive(true);
        }
        else
        {
            m_DiscountImg.gameObject.SetActive(false);
        }

        UpdatePriceColor();

        m_ButLimitTxt.text = ConfigData.GetStaticText("60042");
    }

    public void SoldOutUpdate()
    {
        // Setting the flag on the stored data object keeps the sold-out state if Init runs again
        // with the same object.
        m_ShopGood.m_IsSoldOut = true;
        m_SoldOutImg.gameObject.SetActive(true);
        m_BlackImg.gameObject.SetActive(true);
    }

    /// <summary>
    /// Same tint rules as the buy panel's price, with red overriding the discount tint, but the
    /// default color here is white.
    /// </summary>
    public void UpdatePriceColor()
    {
        float change_r = 0;
        float change_g = 0;
        float change_b = 0;

        // 打折只改数值颜色
        if (m_ShopGood.m_Discount < 10)
        {
            change_r = 0.21176471f;
            change_g = 0.654902f;
            change_b = 0.17254902f;
        }

        ResType resType = ShopPanel.GetInst().MoneyType(m_ShopGood.m_ResType);

        if (RoleResData.GetCount(resType) < m_ShopGood.m_ResPrice)
        {
            change_r = 1.0f;
            change_g = 0.0f;
            change_b = 0.0f;
        }

        // 货币价格、图片
        m_ResImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(RoleResData.GetIcon(resType));
        m_ResPriceLb.text = BaseData.GetInst().SetNumStrFun(m_ShopGood.m_ResPrice);

        if (change_r > 0.0f || change_g > 0.0f)
        {
            m_ResPriceLb.color = new Color(change_r, change_g, change_b);
        }
        else
        {
            m_ResPriceLb.color = Color.white;
        }
    }

    public void ShowBuyPanel(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);

        // The overlay is active for sold-out goods, so clicking one plays the sound but opens
        // nothing. Otherwise the UI state is saved before the panel opens, pairing with the
        // ToLastUIState calls that close the panel.
        if (m_BlackImg.isActiveAndEnabled == false)
        {
            CSUISkipMgr.f_instance.BeginSaveUIState();
            GoodsBuyPanel.GetInst().ShowPanel(m_ShopGood);
        }
    }
}
