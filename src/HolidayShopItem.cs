/*
 * One exchange-shop row. SetInfo reads item, count, price and limit from PrizeShop_Common, fills
 * the labels and enables the button while the exchange count is under the limit. OnExChangeFun
 * sends the exchange request, guarded by the panel's IsExChangeShop flag. ShopCon creates these
 * rows and reads ID, ItemId and ItemNumber back from them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HolidayShopItem : MonoBehaviour
{
	public Image _IconImg;
	public Image _QualityImg;
	public Text _NameTxt;
	public Text _NumTxt;
	public Text _PriceStaticTxt;
	public Text _PriceTxt;
	public Text _LimitNumTxt;
	public Button _ExchangeBtn;
	public Text _ExChangeBtnTxt;

	private ItemInfo m_info;
	private int m_iId;
	public int ID { get { return m_iId; } }
	private int m_iItemId;
	public int ItemId { get { return m_iItemId; } }
	private int m_iItemNumber;
	public int ItemNumber { get { return m_iItemNumber; } }
	private int m_iPrice;
	private int m_iLimit;

	void Awake()
	{
		_ExchangeBtn.onClick.AddListener(() => OnExChangeFun());
		_PriceStaticTxt.text = ConfigData.GetStaticText("82025");
		_ExChangeBtnTxt.text = ConfigData.GetStaticText("82026");
	}

	public void SetInfo(int iId)
	{
		ConfigRow cfg = ConfigData.GetValue("PrizeShop_Common",iId.ToString());

		m_iId = iId;
		m_iItemId = int.Parse(cfg.GetValue("ItemId"));
		m_iItemNumber = int.Parse(cfg.GetValue("ItemNumber"));//道具数量
		m_iPrice = int.Parse(cfg.GetValue("ConsumeNumber"));//道具价格
		m_iLimit = int.Parse(cfg.GetValue("Limit"));//兑换限制次数

		m_info = ItemData.GetLocalItemInfo(m_iItemId);

		_IconImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(m_info.sIcon);
		_QualityImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(m_info.sIconBg);
		_NameTxt.text = m_info.sDisplayName;
		_NumTxt.text = "x" + m_iItemNumber;
		_PriceTxt.text = "x" + m_iPrice;
		// A limit of -1 hides the counter and always enables the button. Otherwise, with limit 3,
		// two exchanges leave it enabled and three disable it.
		_LimitNumTxt.gameObject.SetActive(m_iLimit == -1 ? false : true);
		_LimitNumTxt.text = string.Format(ConfigData.GetStaticText("82024"), HolidayActivityData.GetShopLimit(iId), m_iLimit);

		if (m_iLimit == -1)//-1时无限制
		{
			_ExchangeBtn.interactable = true;
		}
		else{
			_ExchangeBtn.interactable = HolidayActivityData.GetShopLimit(iId) < m_iLimit;
		}
	}

	void OnExChangeFun()
	{
		// Drops clicks while an earlier exchange request still has the shared flag set.
		if (HolidayActivityPanel.f_instance.IsExChangeShop)
		{
			return;
		}

		HolidayActivityPanel.f_instance.IsExChangeShop = true;
		//发送协议数据{角色Id，商品Id，活动Id}
		ArrayList mData = new ArrayList { RoleData.m_iRoleId, m_iId, HolidayActivityPanel.f_instance.GetCurActivityId() };
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HOLIDAY_BUYGIFT_GOLD, mData, true);
	}

}
