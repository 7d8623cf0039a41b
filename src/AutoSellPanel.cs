/*
 * Shows a popup listing every item that the item data marks for auto-sell, totals what selling
 * them returns, and asks the server to sell them when confirmed. Open loads the sorted list into
 * Infos and activates the panel only when the list is non-empty, then AssignItem rebuilds the rows
 * and the two price labels. Setting the static sellRes shows a message box and, on success, closes
 * the panel through the instance stored in Start, so Start must have run before GetInst or sellRes
 * are used.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GameLogic;
using Load = GameLogic.Load;

public class AutoSellPanel : MonoBehaviour
{
    public Text CanGet;
    public Text Confirm;
    
    public UGUIList wList;
    public ScrollRect Sv;
    public Text TitLb;
    public Text PriceLb;
    public Text PriceLb2;
    public GameObject Panel;
    public GameObject BackBtn;
    public GameObject Price1;
    public GameObject Price2;
    public GameObject OkBtn;
    
    ArrayList Infos;
    /// <summary>
    /// Price2's scene position, captured in Start so AssignItem can put Price2 back there whenever
    /// Price1 is visible.
    /// </summary>
    UnityEngine.Vector3 m_orgPos;

    PanelTween panelTween;

    static AutoSellPanel _inst = null;
    public static AutoSellPanel GetInst()
    {
        return _inst;
    }

    // Use this for initialization
    void Start()
    {
        _inst = this;
        m_orgPos = Price2.transform.localPosition;

        panelTween = new PanelTween(Panel);

        EventTriggerListener.Get(OkBtn).onClick = OnOkBtn;
        EventTriggerListener.Get(BackBtn).onClick = OnBackClick;
        // The panel is hidden right after wiring and is shown again only by Open.
        gameObject.SetActive(false);
        BaseData.GetInst().SetBackBtnFun(BackBtn);

        TitLb.text = ConfigData.GetStaticText("40126");
        CanGet.text = ConfigData.GetStaticText("81054");
        Confirm.text = ConfigData.GetStaticText("30021");
    }
    
    void OnOkBtn(GameObject go)
    {
        // Sends the role id as the only argument; the panel stays open here, and the outcome is
        // shown when sellRes is set.
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_ITEM_AUTO_SELL, new ArrayList(){RoleData.m_iRoleId }, false, false);
    }

    void OnBackClick(GameObject go)
    {
        Close();
    }

    void SetData()
    {
        AssignItem();
    }
    
    void AssignItem()
    {
        // Clears rows from an earlier open so the list always mirrors the current Infos.
        wList.Clear();
        int nPrice = 0;
        int nNumber = 0;
        
        for (int i = 0; i < Infos.Count; i++)
        {
            ItemInfo iInfo = (ItemInfo)Infos[i];
            
            UnityEngine.GameObject g = wList.Append();
            g.transform.localScale = new UnityEngine.Vector3(0.7f, 0.7f, 0.7f);
            DetailItem d = g.GetComponent<DetailItem>();
            d.IconBg.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(iInfo.sIconBg);
            d.Icon.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(iInfo.sIcon);
            d.StarCtrl(-1);
            d.Name.text = string.Format("{0}X{1}", iInfo.sDisplayName, iInfo.iHaveNum);
            
            // Each row adds price times count, e.g. 3 of an item priced 20 adds 60; only items
            // with iFunction 3 also add iNumber times count to the second total.
            nPrice = nPrice + iInfo.iPrice * iInfo.iHaveNum;
            if (iInfo.iFunction == 3)
                nNumber += iInfo.iNumber * iInfo.iHaveNum;
        }

        wList.ShowOrHide(true);
            
        PriceLb.text = nPrice.ToString();
        PriceLb2.text = nNumber.ToString();
        Price1.gameObject.SetActive(nPrice > 0);
        Price2.gameObject.SetActive(nNumber > 0);
        // When the first total is zero, Price2 moves into Price1's slot so no gap is left. This
        // relies on Open activating the panel before SetData, since activeInHierarchy is false
        // while the panel is inactive.
        Price2.transform.localPosition = Price1.gameObject.activeInHierarchy ? m_orgPos : Price1.transform.localPosition;
    }
    
    static bool res = false;
    public static bool sellRes
    {
        get { return res; }
        set
        {
            res = value;
            // True shows the success text and closes the panel from the box's callback; false only
            // shows the failure text and leaves the panel open.
            if (value)
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40018"), delegate()
                {
                    GetInst().Close();
                }, 1, 100);
            else
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40019"));
        }
    }

    static MsgBoxPanel.MsgCallback kt = null;

    public void Open()
    {
        Infos = ItemData.GetSortData(ItemData.ItemType.AutoSell, ItemData.SortType.Id);
        // An empty list leaves the panel hidden and records no UI state.
        if (Infos.Count > 0)
        {
			// Saving the state before recording this panel lets Close return to it through
			// ToLastUIState.
			Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
			Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
            gameObject.SetActive(true);
            SetData();
        }
    }

    public void Close()
    {
		Assets.Code.UI.Common.CSUISkipMgr.f_instance.ToLastUIState();
    }
}
