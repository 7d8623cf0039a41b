/*
 * Exchange shop list. Open rebuilds one HolidayShopItem per PrizeShop_Common row. ReShopItemInfo
 * refreshes rows by id, and AddShopItem adds a row's item count to the locally held item data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.Code.UI.Common;

public class ShopCon : MonoBehaviour
{
	public Image _MaskImg;
	public Text _TitleTxt;
	public UGUIList _UList;
	List<HolidayShopItem> m_lstShopItem = new List<HolidayShopItem>();
	private ConfigTable _CfgTab;

	void Awake()
	{
		EventTriggerListener.Get(_MaskImg.gameObject).onClick = OnMaskFun;
		_CfgTab = ConfigData.GetValue("PrizeShop_Common");
		_TitleTxt.text = ConfigData.GetStaticText("82023");
	}

	public void Open()
	{
		this.gameObject.SetActive(true);
		CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);
		// Clearing both lists keeps reopening from duplicating rows.
		_UList.Clear();
		m_lstShopItem.Clear();
		//根据商城配置表初始化物品条目
		foreach (var c in _CfgTab.m_Data)
		{
			HolidayShopItem temp = _UList.Append().GetComponent<HolidayShopItem>();
			temp.SetInfo(int.Parse(c.Key));
			m_lstShopItem.Add(temp);
		}
	}

	public void ReShopItemInfo(int iId)
	{
		for (int i = 0; i < m_lstShopItem.Count;i++ )
		{
			if (m_lstShopItem[i].ID == iId)
			{
				m_lstShopItem[i].SetInfo(iId);
			}
		}
	}

	/// <summary>
	/// Example: ItemNumber 5 with 10 already held stores 15. The addition applies to every row with
	/// that id.
	/// </summary>
	public void AddShopItem(int iId)
	{
		for (int i = 0; i < m_lstShopItem.Count; i++)
		{
			if (m_lstShopItem[i].ID == iId)
			{
				ItemInfo mInfo = ItemData.GetItemInfo(m_lstShopItem[i].ItemId, true);
				mInfo.iHaveNum = mInfo.iHaveNum + m_lstShopItem[i].ItemNumber;
				ItemData.SetData(mInfo);
			}
		}
	}

	void OnMaskFun(GameObject go)
	{
		CSUISkipMgr.f_instance.ToLastUIState();
	}
}
