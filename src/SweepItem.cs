/*
 * Item slot view whose properties store a value and update the matching images and text at once.
 * The SetInfo overloads assign in a fixed order: m_bTip comes before ListId because the ListId
 * setter reads it, and Quality comes before any ShowItemBg call because that method uses iQuality.
 * The string-count overload always shows the count text, while the int overload shows it only
 * above 1. SetItemInfo parses its count string and hides the format through FormatCtrl(-1).
 */
using UnityEngine;
using UnityEngine.UI;
using GameLogic;
using GameLogic.Load;

public class SweepItem : MonoBehaviour
{
	public Image background;
	public Image icon;
	public Image mark;
	public Image numBg;
	public Text num;
	public Text Format;
	public Text NameTxt;
	public GameObject piece;

	public int iQuality;
	public int iHaveNum;
	public string sHaveNum;
    public int iListId;

	/// <summary>
	/// Read only by the ListId setter, to decide whether a tip is registered; SetInfo sets it on
	/// each call.
	/// </summary>
	private bool m_bTip = true;
	public int Quality
	{
		set
		{
			iQuality = value;

			// The background sprite is chosen from the quality's color name, and the background is
			// then made visible.
			background.sprite = CSLoadAtlas.f_instance.LoadSprite(ItemData.QualityColor(iQuality));
			background.gameObject.SetActive(true);
		}

		get
		{
			return iQuality;
		}
	}

    public int ListId
    {
        set
        {
            iListId = value;
			if(m_bTip)
			{
            	TipsManager.GetInst().InitTipItem(this.gameObject, Enum_Tips.PropItems, iListId, 0, 0);
			}

            piece.SetActive(ItemData.GetItemType(iListId) == 9);
        }

        get
        {
            return iListId;
        }
    }

    public string IconName
	{
		set
		{
			icon.sprite = CSLoadAtlas.f_instance.LoadSprite(value);
		}

		get
		{
			// Reads back the name of the loaded sprite rather than a stored copy of the assigned
			// value.
			return icon.sprite.name;
		}
	}

	public int HaveNum
	{
		set
		{
			iHaveNum = value;

			// A count of 0 or 1 hides both the number and its background.
			if (iHaveNum > 1)
			{
				num.text = iHaveNum.ToString() ;
				numBg.gameObject.SetActive(true);
				num.gameObject.SetActive(true);
			}
			else
			{
				num.gameObject.SetActive(false);
				numBg.gameObject.SetActive(false);
			}
		}

		get
		{
			return iHaveNum;
		}
	}

	public string HaveNumStr
	{
		set
		{
			// Shows the text whatever it holds, leaves numBg untouched and does not update
			// iHaveNum.
			sHaveNum = value;

			num.text = sHaveNum;
			num.gameObject.SetActive(true);
		}

		get
		{
			return sHaveNum;
		}
	}

	public void ShowNum(bool isShow)
	{
		num.gameObject.SetActive(isShow);
	}

    public void ShowItemBg(int nType)
    {
        // Replaces the background with the equip or achieve color for the current iQuality; other
        // types keep the current sprite but still make it visible.
        if(nType == 7)
		{
			background.sprite = CSLoadAtlas.f_instance.LoadSprite(ItemData.EquipColor(iQuality));
		}
		else if(nType == 5)
		{
			background.sprite = CSLoadAtlas.f_instance.LoadSprite(ItemData.AchieveColor(iQuality));
		}

		background.gameObject.SetActive(true);
    }

	public void SetItemInfo(string IconName, string HaveNum)
	{
		this.IconName = IconName;
		// int.Parse throws if the text is not an integer.
		this.HaveNum = int.Parse(HaveNum);
		ItemData.FormatCtrl(Format, -1);
	}

	public void SetInfo(int nListId, string IconName, int Quality, string HaveNum, int format,bool bLink = false, bool bTip = true, string nName = "")
	{
		// Must come before ListId so the setter sees this call's tip choice.
		m_bTip = bTip;
		ListId = nListId;
		this.IconName = IconName;
		this.Quality = Quality;
		HaveNumStr = HaveNum;
		ItemData.FormatCtrl(Format, format);
		mark.gameObject.SetActive(bLink);
		NameTxt.text = nName;
	}

	public void SetInfo(int nListId, string IconName, int Quality, int HaveNum, int format, bool bLink = false, bool bTip = true, string nName = "")
	{
		m_bTip = bTip;
		ListId = nListId;
		this.IconName = IconName;
		this.Quality = Quality;
		this.HaveNum = HaveNum;
		ItemData.FormatCtrl(Format, format);
		mark.gameObject.SetActive(bLink);
		NameTxt.text = nName;
	}

	public void SetItemInfo(ResType nType, string IconName, string HaveNum,string nName = "")
	{
		this.IconName = IconName;
		this.HaveNum = int.Parse(HaveNum);
		background.sprite = CSLoadAtlas.f_instance.LoadSprite(string.Empty);
		ItemData.FormatCtrl(Format, -1);

		NameTxt.text = nName;

		// This tip is registered even when m_bTip is false, using the special tips id for the
		// resource type.
		TipsManager.GetInst().InitTipItem(this.gameObject, Enum_Tips.Special, RoleResData.GetSpecialTipsId(nType), 0, 0);
	}
}
