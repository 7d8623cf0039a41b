/*
 * Shows one mail attachment as either an item or a hero. A nonzero itemID takes priority, and
 * heroID is checked only when itemID is 0.
 */
using UnityEngine;

public class MailItem : MonoBehaviour
{
	public BagItem m_BagItem;
	public HeroInfoItem m_HeroInfoItem;
	
	public void Init(int itemID,int itemNum,int heroID)
	{
		if(itemID!=0)

		{
			// An ID found in the local item table gets the full bag-item display with its collider
			// enabled. Otherwise the ID is cast to ResType and shown as a resource icon with the
			// count as text.
			ItemInfo ii = ItemData.GetLocalItemInfo(itemID);

			if (ii != null)
			{
				m_BagItem.Info = ii;
				m_BagItem.SetInfo(ii.iListID, ii.sIcon, ii.sIconBg, ii.iQuality, itemNum, ii.iFormatIndex);
				m_BagItem.GetComponent<BoxCollider>().enabled = true;
			}
			else
				m_BagItem.SetItemInfo((ResType)itemID, RoleResData.GetBigIcon((ResType)itemID), itemNum.ToString());

			m_BagItem.gameObject.SetActive(true);
			m_HeroInfoItem.gameObject.SetActive(false);
		}
		else if(heroID!=0)
		{
			// If the hero isn't found, or both IDs are 0, neither object's active state is
			// changed.
			HeroInfo hi = HeroData.GetLocalHeroInfo(heroID, true);
			if (hi != null)
			{
				m_HeroInfoItem.ShowInfo(hi, 1, 0);
				m_HeroInfoItem.GetComponent<BoxCollider>().enabled = true;
				m_BagItem.gameObject.SetActive(false);
				m_HeroInfoItem.gameObject.SetActive(true);
			}
		}
	}
}
