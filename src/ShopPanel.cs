/*
 * A singleton Unity panel that shows the goods of one shop at a time, driven by server replies.
 * ShowPanel checks the shop's unlock state and sends a goods request. InitShopPanel or Refresh
 * reads the reply, stores the goods grouped by ShopData.GetShopGoods in ShopsGoodsData and calls
 * DrawPanel, which rebuilds the item grid, schedules the timed refetch and sets the title, refresh
 * button and token. Buying goes through DoBuy and BuyGoodCallBack, which charges the price and
 * marks the good sold out through SoldOutUpdate. Start must have run before any reply arrives,
 * because it creates the dictionary, item list and refresh-count array.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Assets.Code.UI.Common;
using GameLogic.Load;
using UnityEngine.EventSystems;
using GameLogic;
using Assets.Code.Data;
public class ShopPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetInst returns null while no panel exists.
    /// </summary>
    public static ShopPanel m_Inst = null;
    public GameObject m_Panel;
    public UGUIList m_List;
    public GameObject m_ShopGoodItem;
    public GameObject m_BackBtn;
    public GameObject m_GoodsBuyPanel;
    public GameObject m_RefreshBtn;
    public Text m_RefreshBtnTxt;
    //Top
    public Text m_TitleLabel;
    public Text m_DesLabel;
    public ScrollRect m_ScrollView;
    public Transform m_Content;
    //Token
    public GameObject m_Token;
    public Image m_TokenImg;
    public Text m_TokenNumLb;

    private Transform m_Transform;
    /// <summary>
    /// Id of the shop last drawn; refresh, sold-out, token and timer code all act on it.
    /// </summary>
    private int m_ShopID = 1;
   
    /// <summary>
    /// Grid layout: items fill columns of two, Y1 for the top row and Y2 for the bottom, starting
    /// at ItemPosX and stepping ItemPosPerX per column.
    /// </summary>
    private float ItemPosY1 = 89f;
    private float ItemPosY2 = -83f;
    private float ItemPosX = -271.5f;
    private float ItemPosDiffX = -16f;
    private float ItemPosPerX = 181f;
    /// <summary>
    /// Refresh count per shop, indexed by shop id, so only ids 0 to 15 fit; compared against the
    /// free count in HandleRefreshBtn.
    /// </summary>
    private int[] m_RefreshNum;
	private Vector3 OriginalPos;
    /// <summary>
    /// Shop id, then a sorted outer key, then good id, mapped to the good's data; each reply
    /// replaces one shop's entry whole.
    /// </summary>
    private Dictionary<int, SortedDictionary<int, Dictionary<int, ShopGoodData>>> ShopsGoodsData;
    /// <summary>
    /// Item components in the order DrawPanel created them; SoldOutUpdate depends on that order.
    /// </summary>
    private List<ShopGoodItem> m_GoodItemArray;
    public static ShopPanel GetInst()
    {
        return m_Inst;
    }

    void Awake()
    {
        m_Inst = this;
        m_Transform = transform;
        m_RefreshBtnTxt.text = ConfigData.GetStaticText("80075");
    }

    void OnDestroy()
    {
        m_Inst = null;
    }

    // Use this for initialization
    void Start()
    {
        EventTriggerListener.Get(m_BackBtn).onClick = HandleBackBtn;
        EventTriggerListener.Get(m_RefreshBtn).onClick = HandleRefreshBtn;
		
        ShopsGoodsData = new Dictionary<int, SortedDictionary<int, Dictionary<int, ShopGoodData>>>();

        m_GoodItemArray = new List<ShopGoodItem>();
        m_RefreshNum = new int[16];
        // The panel starts hidden and only DrawPanel shows it.
        gameObject.SetActive(false);
        // Captured once, before any redraw, as the base position for the scroll view.
        OriginalPos = m_ScrollView.transform.localPosition;

        ShopData.InitShopsCfgData();
        BaseData.GetInst().SetBackBtnFun(m_BackBtn);
    }
    // ShopID,GoodID,TypeCommodity
    public void InitShopPanel(ByteBuffer data)
    {
        // The reply is read in this fixed order: shop id, a count and that many good ids, a count
        // and that many commodity values, then the refresh count.
        List<int> GoodIDs = new List<int>();
        List<int> Comds = new List<int>();
        int ShopID = data.readInt();
        int num = data.readInt();
        for (int i = 0; i < num; i++)
        {
            int GoodID = data.readInt();
            GoodIDs.Add(GoodID);
        }
        num = data.readInt();
        for (int j = 0; j < num; j++)
        {
            int Comd = data.readInt();
            Comds.Add(Comd);
        }
        m_RefreshNum[ShopID] = data.readInt();

        // Replaces any goods already held for this shop.
        ShopsGoodsData[ShopID] = ShopData.GetShopGoods(ShopID, GoodIDs, Comds);

        DrawPanel(ShopID);

		MainBackBtn.f_instance.OpenMainBackButton(gameObject);
    }
    public void Refresh(ByteBuffer data)
    {
        // A failed reply carries nothing after the flag, so reading stops here.
        bool isSucceeded = data.readBoolean();
        if (!isSucceeded)
            return;
        List<int> GoodIDs = new List<int>();
        List<int> Comds = new List<int>();
        ////刷新是基于自己原有的商品，而拉取是负责补充商品  门客商店  根据商店ID来更新商店
        int ShopID = data.readInt();

        // Role data sits between the shop id and the goods lists in the buffer, so it must be
        // consumed before the counts are read.
        RoleService.UpdateRoleInfo(data);

        int num = data.readInt();
        for (int i = 0; i < num; i++)
        {
            int GoodID = data.readInt();
            GoodIDs.Add(GoodID);
        }

        num = data.readInt();
        for (int j = 0; j < num; j++)
        {
            int Comd = data.readInt();
            Comds.Add(Comd);
        }
        m_RefreshNum[ShopID] = data.readInt();

        ShopsGoodsData[ShopID] = ShopData.GetShopGoods(ShopID, GoodIDs, Comds);

        // Stored data is only redrawn while the panel is visible; otherwise it waits for the next
        // DrawPanel.
        if (gameObject.activeSelf)
        {
            DrawPanel(ShopID);
        }
        // Activity data trails the goods data in the reply and is read last.
        ActivityData.SetActivityState(data);
        ActivityData.SetActiMainActionCount(data);
    }

    public void ShowPanel(int ShopID = 1)
    {
        // Shops 1 to 3 each have an unlock check; any other id is sent without one. && binds
        // tighter than ||, so each id pairs with its own lock.
        if ((ShopID == 1 && Lock.CheckLockState((int)LockFunc.Shop) == 0) ||
            (ShopID == 2 && Lock.CheckLockState((int)LockFunc.PVPShop) == 0) ||
            ShopID == 3 && Lock.CheckLockState((int)LockFunc.EightFigureShop) == 0)
        {
			Lock.LockRemindMsg("0","0");
            return;
        }

        // Nothing is shown yet; the panel opens when the reply reaches InitShopPanel.
        ArrayList pass = new ArrayList { RoleData.m_iRoleId, ShopID };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_GET_GOODS, pass);
    }

    private void DrawPanel(int ShopID)
    {
        m_ShopID = ShopID;
        int itemcount = 0;
        gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
        // Old item objects are destroyed and the list emptied so the redraw starts from nothing.
        m_List.Clear();

        for (int i = 0; i < m_GoodItemArray.Count; i++)
        {
            Destroy(m_GoodItemArray[i].gameObject);
        }
        m_GoodItemArray.Clear();
        // Items come out in ascending outer key, then in the inner dictionary's enumeration order.
        foreach (KeyValuePair<int, Dictionary<int, ShopGoodData>> pair in ShopsGoodsData[m_ShopID])
        {
            foreach (KeyValuePair<int, ShopGoodData> _pair in pair.Value)
            {
                GameObject go = GameObject.Instantiate(m_ShopGoodItem) as GameObject;
                go.transform.SetParent(m_Content);
                ShopGoodItem item = go.GetComponent<ShopGoodItem>();
                item.Init(_pair.Value);

                float itemy;
                float itemx;
                // Integer division puts two items per column. itemcount 0 gives x -271.5, y 89; 1
                // gives x -271.5, y -83; 2 gives x -90.5, y 89; 5 gives 5/2 = 2, so x 90.5, y -83.
                itemx = ItemPosX + itemcount / 2 * ItemPosPerX;
                if (itemcount % 2 == 0)
                {
                    itemy = ItemPosY1;
                }
                else
                {
                    itemy = ItemPosY2;
                }
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = new Vector3(itemx, itemy, 0);
                m_GoodItemArray.Add(item);
                itemcount++;
            }
        }

        Vector3 vec = OriginalPos;
        if (itemcount>8)
        {
            vec.x += ItemPosDiffX;
        }
        //刷新倒计时
        string Interval = string.Empty;
        // Returns the delay in seconds until the next refresh and writes the interval text shown
        // in the description; TimeRefresh runs after that delay.
        float input = ShopData.GetNextRefreshTime(m_ShopID,out Interval);
        m_DesLabel.text = string.Format(ConfigData.GetStaticText("60062"), Interval);
        Invoke("TimeRefresh", input);

        //文本更新
        m_TitleLabel.text = ConfigData.GetValue("ShopsVariety_Common", m_ShopID.ToString(), "ShopName").ToString();

        // Shop 4 has no refresh button.
        bool b = !(m_ShopID == 4);
        m_RefreshBtn.SetActive(b);

        // Runs after m_ShopID is set, because SetToken chooses the token by it.
        SetToken();

        if (m_ShopID == 1)
        {
            MainScenePanel.GetInst().SetResouceDepth(51);
        }

        // Opening the eight-figure shop hides EightFigurePanel if it is showing and records it as
        // closed.
        if (m_ShopID == (int)ShopType.EIGHT_SHOP && EightFigurePanel.GetInst().gameObject.activeSelf)
        {
            EightFigurePanel.GetInst().gameObject.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(EightFigurePanel.GetInst().gameObject);
        }
    }

    /// <summary>
    /// Checks funds before asking for a refresh. When the refresh limit is reached, the limit
    /// message is shown and the currency checks are skipped.
    /// </summary>
    public void HandleRefreshBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(90);
        int iMoneyType = 0;
        int iMoneyCount = 0;
        int iFreeNum = 0;
        // Gives the refresh limit in iFreeNum, plus the currency type and price for the current
        // refresh count.
        ShopData.GetRefreshInfo(m_ShopID, m_RefreshNum[m_ShopID], out iFreeNum, out iMoneyType, out iMoneyCount);
        string str;

        if (m_RefreshNum[m_ShopID] >= iFreeNum)
        {
            str = ConfigData.GetStaticText("60026");
            MsgBoxPanel.GetInst().ShowInfo(str, null, 1);
            return;
        }

        // Short on coins (type 1) or diamonds (type 2) offers a way to get more; the diamond offer
        // appears only when ApplicationEntry.bPay is set.
        if (iMoneyType == 1 && RoleResData.GetCount(ResType.COIN) < iMoneyCount)
        {
            str = ConfigData.GetStaticText("60054");
            MsgBoxPanel.GetInst().ShowInfo(str, EnsureCoin);
        }
        else if (iMoneyType == 2 && RoleResData.GetCount(ResType.DIAMOND) < iMoneyCount)
        {
            if (ApplicationEntry.bPay)
            {
                str = ConfigData.GetStaticText("60021");
                MsgBoxPanel.GetInst().ShowInfo(str, EnsureGold);
            }
        }
        else if (iMoneyType != 0)
        {
            ResType type = MoneyType(iMoneyType);
            if (RoleResData.GetCount(type) < iMoneyCount)
            {
                str = string.Format(ConfigData.GetStaticText("60077"), RoleResData.GetStatic(type));
                MsgBoxPanel.GetInst().ShowInfo(str, null, 2);
            }
            else
            {
                string tips = ConfigData.GetStaticText("60053");
                string strDescribe = ConfigData.GetStaticText("60058");
                CSUISkipMgr.f_instance.BeginSaveUIState();
                // Confirming calls EnsureRefresh, and the server's reply arrives in Refresh.
                ResMsgBox.GetInst().ShowPanel(type, iMoneyCount, m_RefreshNum[m_ShopID], tips, strDescribe, EnsureRefresh);
            }
        }
    }

    private void EnsureRefresh()
    {
		// Requests a refresh of the shop currently drawn.
		ArrayList pass = new ArrayList { RoleData.m_iRoleId, m_ShopID };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_REFRESH_GOODS, pass);
    }

    private void EnsureCoin()
    {
        CSUISkipMgr.f_instance.BeginSaveUIState();
        DiamondToRes.GetInst().ShowByType("Coin");
    }

    private void EnsureGold()
    {
        CSUISkipMgr.f_instance.BeginSaveUIState();
        BuyDiamond.GetInst().ShowPanel();
    }

    public void HandleBackBtn(GameObject go)
    {
        ClosePanel();

        // A null object closes the panel without the hero-list link reset, so code can close it
        // without a click.
        if(go == null)
        { return; }

        if (EquipAcquire.ToAcqure)
        {
            HeroListPanel.GetInst().basicPanel.LinkResetV2();
        }
    }

    public void ClosePanel()
    {
        // Hides the buy sub-panel first; calling DoClosePanel alone leaves it as it is.
        m_GoodsBuyPanel.SetActive(false);
        DoClosePanel();
    }

    public void DoClosePanel()
    {
        // Stops the pending timed refetch so a closed shop does not reload itself.
        CancelInvoke("TimeRefresh");
        CSUISkipMgr.f_instance.ToLastUIState();
    }

    public void DoBuy(int GoodID)
    {
        // The reply is handled in BuyGoodCallBack.
        ArrayList pass = new ArrayList { RoleData.m_iRoleId, GoodID };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_BUY_GOOD, pass);
    }

    public void BuyGoodCallBack(ByteBuffer data)
    {
        bool isSucceeded = data.readBoolean();
        if (isSucceeded)
        {
            // Reply order: good id, shop id, money type, price, then items, quests and activity
            // data, each read by its own service.
            int GoodID = data.readInt();
            int ShopID = data.readInt();

            int m_iMoneyType = data.readInt();
            int m_iCount = data.readInt();
            // The price is deducted locally by adding its negative for the currency MoneyType maps
            // to.
            RoleResData.AddCount(MoneyType(m_iMoneyType), -m_iCount);
            SetToken();

            ItemService.AddItemInfo(data, null, null, null, false, 0, false, false);
            QuestActivity.UpdateAllActivities(data);
            QuestPanel.UpdateAllQuests(data);
            ActivityData.SetActivityState(data);
            ActivityData.SetActiMainActionCount(data);
            SoldOutUpdate(ShopID, GoodID);

            HeroData.ChangeRedState();
            BatmanData.ChangeRedState();
        }
    }

    public void SoldOutUpdate(int shopID, int goodID)
    {
        ShopData.SoldOut(shopID, goodID);
        if (m_ShopID == shopID)
        {
            // i counts goods in the same nested order DrawPanel used, so it indexes the matching
            // entry of m_GoodItemArray. Only the first match is marked; if another shop is drawn,
            // only ShopData is updated.
            int i = 0;
            foreach (KeyValuePair<int, Dictionary<int, ShopGoodData>> pair in ShopsGoodsData[m_ShopID])
            {
                foreach (KeyValuePair<int, ShopGoodData> _pair in pair.Value)
                {
                    if (_pair.Key == goodID)
                    {
                        _pair.Value.m_IsSoldOut = true;
                        m_GoodItemArray[i].SoldOutUpdate();
                        m_GoodsBuyPanel.SetActive(false);
                        return;
                    }
                    i++;
                }
            }
        }
    }

    public void OnUpdateRes()
    {
        // Called when resources change; price colours are only updated while the panel is visible.
        if (!gameObject.activeSelf)
            return;
        for (int i = 0; i < m_GoodItemArray.Count; i++)
        {
            m_GoodItemArray[i].UpdatePriceColor();
        }
        if (m_GoodsBuyPanel.activeSelf)
            GoodsBuyPanel.GetInst().UpdatePriceColor();
    }

    //刷新
    private void TimeRefresh()
    {
		
        // Asks again for the current shop's goods; the reply redraws the panel and schedules the
        // next TimeRefresh.
        if (gameObject.activeSelf)
        {
            ShowPanel(m_ShopID);
        }
    }
    /// <summary>
    /// Shop 1 hides the token; shops 2 to 4 hide PlayerMoneyInfo and show their own token's icon,
    /// count and tip. Any other id leaves the display unchanged.
    /// </summary>
    private void SetToken()
    {
        if (m_ShopID == 1)
        {
            m_Token.SetActive(false);
        }
        else if (m_ShopID == 2)
        {
            PlayerMoneyInfo.f_instance.IsShow(false);
            m_Token.SetActive(true);
            m_TokenImg.sprite = CSLoadAtlas.f_instance.LoadSprite(RoleResData.GetIcon(ResType.PVP_TOKEN));
            m_TokenNumLb.text = RoleResData.GetCount(ResType.PVP_TOKEN).ToString();
            TipsManager.GetInst().InitTipItem(m_Token, Enum_Tips.Special, RoleResData.GetSpecialTipsId(ResType.PVP_TOKEN));
        }
        else if (m_ShopID == 3)
        {
            PlayerMoneyInfo.f_instance.IsShow(false);
            m_Token.SetActive(true);
            m_TokenImg.sprite = CSLoadAtlas.f_instance.LoadSprite(RoleResData.GetIcon(ResType.EIGHT_FIGURE));
            m_TokenNumLb.text = RoleResData.GetCount(ResType.EIGHT_FIGURE).ToString();
            TipsManager.GetInst().InitTipItem(m_Token, Enum_Tips.Special, RoleResData.GetSpecialTipsId(ResType.EIGHT_FIGURE));
        }
        else if (m_ShopID == 4)
        {
            PlayerMoneyInfo.f_instance.IsShow(false);
            m_Token.SetActive(true);
            m_TokenImg.sprite = CSLoadAtlas.f_instance.LoadSprite(RoleResData.GetIcon(ResType.FAMILY_TOKEN));
            m_TokenNumLb.text = RoleResData.GetCount(ResType.FAMILY_TOKEN).ToString();
            TipsManager.GetInst().InitTipItem(m_Token, Enum_Tips.Special, RoleResData.GetSpecialTipsId(ResType.FAMILY_TOKEN));
        }
    }

    /// <summary>
    /// 1 is coins, 2 diamonds, 3 PVP token and 4 eight-figure token; every other value, 0 included,
    /// returns FAMILY_TOKEN.
    /// </summary>
    public ResType MoneyType(int type)
    {
        if (type == 1)
            return ResType.COIN;
        if (type == 2)
            return ResType.DIAMOND;
        if (type == 3)
            return ResType.PVP_TOKEN;
        if (type == 4)
            return ResType.EIGHT_FIGURE;

        return ResType.FAMILY_TOKEN;
    }

}
