/*
 * First-charge reward panel. SetInfo lists the awards for a gift id and opens the panel. While the
 * player is still on the first recharge, the confirm button sends them to the BuyDiamond panel and
 * closes this one; otherwise it buys the stored gift directly. Closing stops the GiftInfoCD
 * coroutine, records the close and notifies BuyDiamond. Awake sets the static instance and hides
 * the panel until SetInfo runs.
 */
using UnityEngine;
using Assets.Code.UI.Common;
using UnityEngine.UI;

public class GiftInfoPanel : MonoBehaviour
{
    public Image ShouChong;
    public Button ConfirmBtn;
    public UGUIList RechargeUList;
    public GameObject BackBtn;
    public Text m_BackTipsTxt;

    int m_GiftId;
    int m_Price;
    string m_Time = string.Empty;
    string m_IAPId = string.Empty;
    string m_Name = string.Empty;

    public static GiftInfoPanel m_Inst;

    public static GiftInfoPanel GetInst()
    {
        return m_Inst;
    }

    void Awake()
    {
        m_Inst = this;
        gameObject.SetActive(false);
        m_BackTipsTxt.text = ConfigData.GetStaticText("80097");

        ShouChong.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("Textures/shouchongguanggao_0");
        ConfirmBtn.gameObject.GetComponent<Image>().sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/quchongzhi01");
    }

    void Start()
    {
        EventTriggerListener.Get(ConfirmBtn.gameObject).onClick = OnOKBtn;
        EventTriggerListener.Get(BackBtn.gameObject).onClick = OnBackBtn;
    }

    void OnOKBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19, 0, null);
        CSUISkipMgr.f_instance.BeginSaveUIState();
        MainBackBtn.f_instance.OpenMainBackButton(BuyDiamond.GetInst().gameObject);
        PlayerMoneyInfo.f_instance.IsShow(true);
        if (BuyDiamond.IsFirstRecharge())
        {
            BuyDiamond.GetInst().ShowPanel(null, 0);
            PlayerMoneyInfo.f_instance.CloseAddBtn();
            ClosePanel();
        }
        else
        {
            // Uses the m_GiftId stored by SetInfo together with the other stored purchase fields.
            BuyDiamond.GetInst().DoBuy(m_GiftId, m_IAPId, m_Price, m_Name, 1);
            PlayerMoneyInfo.f_instance.CloseAddBtn();
        }
    }

    void OnBackBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9, 0, null);
        CSUISkipMgr.f_instance.ToLastUIState();
    }

    public void ClosePanel()
    {
        StopCoroutine("GiftInfoCD");
        gameObject.SetActive(false);
        CSUISkipMgr.f_instance.RecordClosedUI(gameObject);
        BuyDiamond.GetInst().InfoPanelClose();
    }

    public void SetInfo(int id, string time, int hot)
    {
        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
        gameObject.SetActive(true);
        m_GiftId = id;
        // Here the gift id itself serves as the award id.
        AwardData awardData = new AwardData(id.ToString(), false);
        RechargeUList.Clear();
        foreach (var item in awardData.m_ItemDic)
        {
            GameObject itemObj = RechargeUList.Append();
            GiftInfoItem discountItem = itemObj.GetComponent<GiftInfoItem>();
            // Ids without local item info are shown as heroes with a count of 1; known items use
            // their bag entry and real count, with the tween turned off.
            if (ItemData.GetLocalItemInfo(item.Value.Key) == null)
            {
                discountItem.m_Item.Init(0, item.Value.Value, item.Value.Key);
                discountItem.SetInfo(discountItem.m_Item.m_HeroInfoItem.name, 1);
            }
            else
            {
                discountItem.m_Item.Init(item.Value.Key, 0);
                discountItem.m_Item.m_BagItem.ShowTween(false);
                discountItem.SetInfo(discountItem.m_Item.m_BagItem.Info.sDisplayName, item.Value.Value);
            }
        }
        foreach (var res in awardData.m_ResDic)
        {
            GameObject resObj = RechargeUList.Append();
            GiftInfoItem resItem = resObj.GetComponent<GiftInfoItem>();
            resItem.m_Item.Init(res.Key, 0);
            resItem.m_Item.m_BagItem.ShowTween(false);
            // Resource names come from RoleResData by casting the key to ResType.
            string resName = RoleResData.GetStatic((ResType)res.Key);
            resItem.SetInfo(resName, res.Value);
        }
        RechargeUList.ShowOrHide();
    }

    void SetIAPId(ConfigRow data)
    {
        m_IAPId = "0";
    }

    public void SetTime(string time)
    {
        StopCoroutine("GiftInfoCD");
    }

    void SetHeroTex()
    {
    }

    void OnDestroy()
    {
        // Frees assets no longer referenced once the panel is destroyed.
        Resources.UnloadUnusedAssets();
    }
}
