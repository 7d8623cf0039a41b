/*
 * Shows one requirement row of the giving-up panel: Init reads the pass's "Need"+index entry from
 * MingShi_Common, shows its first resource or item with the row text, and colours an owned/needed
 * count through SetNum. Init returns whether that requirement is met. For an item, it stores the
 * item, its acquire list and the needed count, which ShowItemChannel later hands to the detail
 * view when the icon is clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Data;
using Assets.Code.UI.Common;

public class MingShiItem : MonoBehaviour {

	public BagItem m_BagItem;       //物品
	public Text m_NumLb;            //该物品的数量/所需数量
	public Text m_Lb;               //该物品的文本
	private ItemInfo m_Item;
	private int iNeedNum;
	/// <summary>
	/// Filled only when an item requirement is shown; it stays null for resource rows.
	/// </summary>
	private List<AcquireInfo> m_lstAcquireData = null;

	/// <summary>
	/// 初始化物品显示信息
	/// </summary>
	/// <param name="passId">关卡ID</param>
	/// <param name="index">序号</param>
	/// <returns>是否可放弃</returns>
	public bool Init( int passId, int index )
	{
		// Hidden first, so the row stays hidden unless a resource or item entry is found.
		gameObject.SetActive( false );

		// An empty config value means this slot has no requirement; the else branch hides the row
		// and counts it as met.
		string needItems = ConfigData.GetValue("MingShi_Common", passId.ToString(), "Need" + index);
		if (needItems != string.Empty)
		{
			AwardData awardData = new AwardData(needItems, false);
			if (awardData != null)
			{
				// The loop body returns, so only the first resource is shown, and resources win
				// over items. The key is cast to ResType; the value is the needed count.
				foreach (KeyValuePair<int, int> kvp in awardData.m_ResDic)
				{//资源
					m_BagItem.ShowNum(false);
					m_Lb.text = ConfigData.GetValue("MingShi_Common", passId.ToString(), "Text" + index);
					gameObject.SetActive(true);
					return SetNum(RoleResData.GetCount((ResType)(kvp.Key)), kvp.Value);
				}
				foreach (KeyValuePair<int, KeyValuePair<int, int>> kvp in awardData.m_ItemDic)
				{//物品
					// Falls back to the local item table when the player-side lookup gives null.
					ItemInfo item = ItemData.GetItemInfo(kvp.Value.Key, false);
					if (item == null)
					{
						item = ItemData.GetLocalItemInfo(kvp.Value.Key);
					}
					m_Item = item;
					m_lstAcquireData = EquipAcquireData.GetAcquireDataByID(kvp.Value.Key);
					m_BagItem.SetInfo(item.iListID, item.sIcon, item.sIconBg, item.iQuality, 0, item.iFormatIndex);
					m_BagItem.Format.gameObject.SetActive(false);
					m_BagItem.ShowNum(false);
					m_Lb.text = ConfigData.GetValue("MingShi_Common", passId.ToString(), "Text" + index);
					// Assigned rather than added with +=, so a repeated Init leaves a single click
					// handler.
					EventTriggerListener.Get(m_BagItem.icon.gameObject).onClick = ShowItemChannel;
					gameObject.SetActive(true);
					return SetNum(item.iHaveNum, kvp.Value.Value);
				}
			}
		}
		else
		{
			gameObject.SetActive(false);
			return true;
		}
		// Reached when the award data holds neither resources nor items: the row stays hidden and
		// counts as met.
		return true;
	}

	//
	// 设置数量
	//
	bool SetNum( int num, int needNum )
	{
        // Stored for ShowItemChannel. Example: num 3, needNum 5 gives a red "3/5" and false; num 5
        // gives a green "5/5" and true.
        iNeedNum = needNum;

		if( num >= needNum )
		{
			m_NumLb.text = string.Format( "<color=#00FF00>" + num + "/" + needNum + "</color>" );
			return true;
		}

		m_NumLb.text = string.Format( "<color=#FF0000>" + num + "/" + needNum + "</color>" );
		return false;
	}
    //
    // 点击物品显示取得途径
    //
    void ShowItemChannel(GameObject obj)
    {
		// UI state is saved before the detail view opens.
		CSUISkipMgr.f_instance.BeginSaveUIState();
		EquipDetails.f_instance.ShowInfo(m_Item, m_lstAcquireData, iNeedNum);
    }
}
