/*
 * Shows one cumulative-purchase reward row. SetInfo reads the row's awards from
 * PrizeAddGift_Common, fills the icons and sets the claim button from HolidayActivityData.
 * OnGetBtnFun sends the claim request, using the panel's shared IsGetAddGift flag to block further
 * clicks while it is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Assets.Code.Framework;

public class HolidayAddGiftItem : MonoBehaviour
{
	public Text _NeedValueTxt;
	public Button _GetBtn;
	public Text _GetBtnTxt;
	public List<AwardItem> _lstAwardItem = new List<AwardItem>();
	/// <summary>
	/// Maps item id to count for this row's awards and is rebuilt on each SetInfo. A duplicate item
	/// id in one award would throw on Add.
	/// </summary>
	public Dictionary<int, int> _dicItemData = new Dictionary<int, int>();
	public Image _GetImg;
	private int m_iId;
	public int ID { get { return m_iId; }  }
	private int m_iCount;
	private string m_sAwardId = string.Empty;

	void Awake()
	{
		_GetBtn.onClick.AddListener(() => OnGetBtnFun());
		// Language 0 uses the BattleUI sprite; any other language uses the Atlas_En one.
		if ((int)SCR_GameMain.f_eLanguage != 0)
		{
			_GetImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("Atlas_En/yilingqu_01");
		}
		else
		{
			_GetImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/yilingqu_01");
		}
	}

	public void SetInfo(int iId)
	{
		ConfigRow cfg = ConfigData.GetValue("PrizeAddGift_Common", iId.ToString());

		m_iId = iId;
		// The required purchase count equals the row id, and progress is shown in points (× 100).
		// Example: id 5 with BuyCount 3 shows "300/500"; BuyCount 8 is capped to "500/500".
		m_iCount = iId;
		m_sAwardId = cfg.GetValue("Award");
		int nMyBuyCount = HolidayActivityData.BuyCount;
		_NeedValueTxt.text = (((nMyBuyCount > m_iCount ? m_iCount : nMyBuyCount)) * 100).ToString() + "/" + (m_iCount * 100).ToString();

		for (int i = 0; i < _lstAwardItem.Count; i++)
		{
			_lstAwardItem[i].gameObject.SetActive(false);
		}

		int nIndx = 0;
		_dicItemData.Clear();
		AwardData awardData = new AwardData(m_sAwardId, false);
		// Awards fill slots in order, so an award with more items than _lstAwardItem would overrun
		// the list.
		foreach (KeyValuePair<int, KeyValuePair<int, int>> current  in awardData.m_ItemDic)
		{
			ItemInfo nItemInfo = ItemData.GetLocalItemInfo(current.Value.Key);
			_lstAwardItem[nIndx].SetInfo(nItemInfo.iListID, nItemInfo.sIcon, nItemInfo.iQuality, current.Value.Value, nItemInfo.iFormatIndex, false, true, nItemInfo.sDisplayName);
			_lstAwardItem[nIndx].HaveNum = current.Value.Value;
			_lstAwardItem[nIndx].gameObject.SetActive(true);
			_dicItemData.Add(current.Value.Key, current.Value.Value);
			nIndx++;
		}
			
		// There are three states. Already claimed (CanGetAward false) hides the button and shows
		// the claimed image. A reached count gives an enabled claim button. An unreached count
		// gives a disabled button with different text.
		if (!HolidayActivityData.CanGetAward(iId))
		{
			_GetBtn.gameObject.SetActive(false);
			_GetImg.gameObject.SetActive(true);
		}
		else if (HolidayActivityData.CanGetAward(iId) && nMyBuyCount >= m_iCount)
		{
			_GetBtn.gameObject.SetActive(true);
			_GetBtn.interactable = true;
			_GetBtnTxt.text = ConfigData.GetStaticText("82029");
			_GetImg.gameObject.SetActive(false);
		}
		else if (HolidayActivityData.CanGetAward(iId) && nMyBuyCount < m_iCount)
		{
			_GetBtn.gameObject.SetActive(true);
			_GetBtn.interactable = false;
			_GetBtnTxt.text = ConfigData.GetStaticText("81057");
			_GetImg.gameObject.SetActive(false);
		}
	}

	public void OnGetBtnFun()
	{
		if (HolidayActivityPanel.f_instance.IsGetAddGift)
		{
			return;
		}
		HolidayActivityPanel.f_instance.IsGetAddGift = true;
		// The activity id comes from the panel's live time check, not from HolidayActivityData.
		ArrayList mData = new ArrayList { RoleData.m_iRoleId, m_iId, HolidayActivityPanel.f_instance.GetCurActivityId() };
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HOLIDAY_BUYGIFT_CUMULATIVE, mData, true);
	}
}
