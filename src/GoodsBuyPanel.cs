/*
 * Shows a purchase confirmation for one shop good. ShowPanel looks up the item data, fills in the
 * name, owned count, description and icon, and then colors the price against the player's balance.
 * The live instance is reached through GetInst: Awake sets it and OnDestroy clears it. Opening the
 * panel records it with CSUISkipMgr, and both cancel and a successful buy return through
 * ToLastUIState. The buy button checks the balance for the good's currency, then either buys
 * through ShopPanel.DoBuy or shows a message box that may offer a way to get more.
 */
using Assets.Code.UI.Common;
using UnityEngine;
using UnityEngine.UI;

public class GoodsBuyPanel : MonoBehaviour
{
    public BagItem m_BagItem;
    public Text m_GoodNameLb;
    public Text m_GoodNumLb;

    public Text m_GoodOwnedNumLb;
    public Text m_GoodOwnedStaticLb;
    public Text m_GoodDesLb;
    public Text m_StaticLb;
    public Text m_ResPriceLb;
    public Image m_ResImg;
    public Text m_BuyLb;
    public GameObject m_CancelBtn;
    public GameObject m_BuyBtn;

    public ShopGoodData m_ShopGood;
    public ItemInfo m_ItemInfo;

    public static GoodsBuyPanel m_Inst = null;

    /// <summary>
    /// Price text color used when the good is neither discounted nor unaffordable.
    /// </summary>
    private Color defaultColor = new Color(0.26666668f, 0.16078432f, 0.023529412f);

    public static GoodsBuyPanel GetInst()
    {
        return m_Inst;
    }

    void Awake()
    {
        m_Inst = this;
    }

    void OnDestroy()
    {
        m_Inst = null;
    }

    void Start()
    {
        EventTriggerListener.Get(m_BuyBtn).onClick = HandleBuyBtn;
        EventTriggerListener.Get(m_CancelBtn).onClick = HandleCancelBtn;

        // Hidden right after the buttons are wired, so the panel stays closed until ShowPanel
        // activates it.
        gameObject.SetActive(false);
    }

	public void ShowPanel(ShopGoodData good)
	{
        MainBackBtn.f_instance.IsOpen(false);
        
		gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);

        m_ShopGood = good;
        // Falls back to the local item table when the main lookup returns null. The rest of the
        // method reads fields from m_ItemInfo, so one of the two lookups must find the item.
        m_ItemInfo = ItemData.GetItemInfo(m_ShopGood.m_ItemId);
        if (m_ItemInfo == null)
        {
            m_ItemInfo = ItemData.GetLocalItemInfo(m_ShopGood.m_ItemId);
        }

        // Type 7 items show one of two fixed texts, picked by whether any are owned, and blank the
        // count label. Every other type shows a generic label plus the owned number.
        if (m_ItemInfo.iType == 7)
        {
            if (m_ItemInfo.iHaveNum > 0)
            {
                m_GoodOwnedStaticLb.text = ConfigData.GetStaticText("60106");
            }
            else
            {
                m_GoodOwnedStaticLb.text = ConfigData.GetStaticText("60107");
            }

            m_GoodOwnedNumLb.text = string.Empty;
        }
        else
        {
            m_GoodOwnedStaticLb.text = ConfigData.GetStaticText("60057");
            m_GoodOwnedNumLb.text = m_ItemInfo.iHaveNum.ToString();
        }
		m_GoodNameLb.text = m_ItemInfo.sDisplayName;
		m_GoodNameLb.color = ItemData.LabelColor(m_ItemInfo.iQuality);
		m_GoodDesLb.text = ItemData.CreateDescription(m_ItemInfo);
		m_StaticLb.text  = ConfigData.GetStaticText("60051");
		m_BuyLb.text     = ConfigData.GetStaticText("60016");

        m_BagItem.Info = m_ItemInfo;
        // The quantity drawn on the icon is the shop bundle size, not the owned count.
        m_BagItem.SetInfo(m_ItemInfo.iListID, m_ItemInfo.sIcon, m_ItemInfo.sIconBg, m_ItemInfo.iQuality, m_ShopGood.m_GoodNum, m_ItemInfo.iFormatIndex);
        m_BagItem.GpCtrl();

        UpdatePriceColor();
	}

    /// <summary>
    /// Starts with no tint and switches to the discount tint when m_Discount is under 10. It then
    /// switches to red when the balance is below the price, so red wins. With discount 8, price 100
    /// and a balance of 50, the price is red. Both tints have a red part above zero, so the default
    /// color is used only when neither case applies.
    /// </summary>
    public void UpdatePriceColor()
    {
        float change_r = 0;
        float change_g = 0;
        float change_b = 0;

        // 特卖只变钱数
        if (m_ShopGood.m_Discount < 10)
        {
            change_r = 0.21176471f;
            change_g = 0.654902f;
            change_b = 0.17254902f;
        }
        ResType resType = ShopPanel.GetInst().MoneyType(m_ShopGood.m_ResType);

        m_ResImg.sprite    = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(RoleResData.GetIcon(resType));
        if (RoleResData.GetCount(resType) < m_ShopGood.m_ResPrice)
        {
            change_r = 1.0f;
            change_g = 0.0f;
            change_b = 0.0f;
        }

        m_ResPriceLb.text  = BaseData.GetInst().SetNumStrFun(m_ShopGood.m_ResPrice);
        if (change_r > 0.0f || change_g > 0.0f)
        {
            m_ResPriceLb.color = new Color(change_r, change_g, change_b);
        }
        else
        {
            m_ResPriceLb.color = defaultColor;
        }
    }

	private void HandleCancelBtn(GameObject go)
	{
		AudioHelper.GetInst().PlayEffect(9);
        CSUISkipMgr.f_instance.ToLastUIState();
	}

    private void HandleBuyBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(14);

        // Types 1 and 2 are checked against coin and diamond directly. Any other type, and types 1
        // and 2 when affordable, reach the generic check through the ShopPanel mapping.
        ResType resType = ShopPanel.GetInst().MoneyType(m_ShopGood.m_ResType);

        if (m_ShopGood.m_ResType == 1 && RoleResData.GetCount(ResType.COIN) < m_ShopGood.m_ResPrice)
        {
            string msg = ConfigData.GetStaticText("60054");
            MsgBoxPanel.GetInst().ShowInfo(msg, EnsureCoin,0,100);
        }
        else if (m_ShopGood.m_ResType == 2 && RoleResData.GetCount(ResType.DIAMOND) < m_ShopGood.m_ResPrice)
        {
            // When ApplicationEntry.bPay is false, a diamond shortage shows nothing, and the panel
            // stays open without buying.
            if (ApplicationEntry.bPay)
            {
                string msg = ConfigData.GetStaticText("60021");
                MsgBoxPanel.GetInst().ShowInfo(msg, EnsureGold);
            }
        }
        else if (RoleResData.GetCount(resType) < m_ShopGood.m_ResPrice)
        {
            string moneyname = RoleResData.GetStatic(resType);
            string msg = string.Format(ConfigData.GetStaticText("60077"), moneyname);
            MsgBoxPanel.GetInst().ShowInfo(msg, null,2);
        }
        else
        {
            // Only this branch spends. The buy is sent before the UI state is restored.
            EnsureBuy();
            CSUISkipMgr.f_instance.ToLastUIState();
        }
    }

    private void EnsureBuy()
    {
        ShopPanel.GetInst().DoBuy(m_ShopGood.m_GoodID);
    }

    private void EnsureCoin()
    {
        DiamondToRes.GetInst().ShowByType("Coin");
    }

    private void EnsureGold()
    {
        // Saves the current UI state before opening the diamond purchase, matching the save made
        // before this panel opened.
        CSUISkipMgr.f_instance.BeginSaveUIState();
        BuyDiamond.GetInst().ShowPanel();
    }
}
