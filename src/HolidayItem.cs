/*
 * One prize slot in the draw ring. SetInfo shows the item's icon, count, name and a frame chosen
 * by slot number. The two Play methods flash the highlight effect briefly for a passing step and a
 * stop.
 */
using UnityEngine;
using UnityEngine.UI;

public class HolidayItem : MonoBehaviour
{
	#region 属性
	public Image _BgImg;
	public GameObject _Effect;
	public Image _IconImg;
	public Image _QualityImg;
	public Text _NumTxt;
	public Text _NameTxt;
	/// <summary>
	/// Holds the item id, not the slot number; the spin compares it with each result's iListID.
	/// </summary>
	private int m_iId = 0;//ListId
	public int Id { get { return m_iId; } }
	private ItemInfo m_ItemInfo;
	#endregion

	public void SetInfo(int iId, int iItemId, int iCount)
	{
		// The id is stored even when no item info is found, leaving the old visuals in place.
		m_iId = iItemId;
		m_ItemInfo = ItemData.GetItemInfo(iItemId, true) ;
		if (m_ItemInfo != null)
		{
			_IconImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(m_ItemInfo.sIcon);
			_QualityImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(GetQualityImg(iId));
			_NumTxt.text = iCount.ToString();
			_NameTxt.text = m_ItemInfo.sDisplayName;
		}
	}

	/// <summary>
	/// Quality 1–3 from HolidayItemQuality_Client, keyed by slot number, picks one of three frame
	/// sprites. Any other value gives an empty path.
	/// </summary>
	public string GetQualityImg(int iId)
	{
		switch (int.Parse(ConfigData.GetValue("HolidayItemQuality_Client", iId.ToString(), "Quality")))
		{
			case 1:
				return "Holiday/WSJ_pinzhi_lan";
			case 2:
				return "Holiday/WSJ_pinzhi_zi";
			case 3:
				return "Holiday/WSJ_pinzhi_cheng";
			default:
				return string.Empty;
		}
	}

	#region 动画播放
	public void PlayeRunAni()
	{
		// Turning the effect off then on restarts it. CloseAni hides it after 0.1 seconds here, or
		// 0.2 seconds for a stop.
		_Effect.SetActive(false); 
		_Effect.SetActive(true);
		Invoke("CloseAni", 0.1f);
	}

	public void PlayeSelect()
	{
		_Effect.SetActive(false);
		_Effect.SetActive(true);
		Invoke("CloseAni", 0.2f);
	}

	void CloseAni()
	{
		_Effect.SetActive(false);
	}
	#endregion


}
