/*
 * Shows one mail attachment as either a bag item or a hero. A non-zero itemID always wins: a known
 * item gets its full display and a tooltip, while an id with no local item info is drawn as a
 * ResType resource with its big icon. Only when itemID is zero is heroID used. When both are zero,
 * or the hero is unknown, nothing is changed.
 */
using UnityEngine;

public class UMailItem : MonoBehaviour 
{
    public BagItem m_BagItem;
    public UHeroInfoItem m_HeroInfoItem;

    public void Init(int itemID, int itemNum, int heroID = 0)
    {
        if (itemID != 0)
        {
            ItemInfo info = ItemData.GetLocalItemInfo(itemID);

            if (info != null)
            {
                // Info is assigned before SetInfo, so the bag item already holds the item's data
                // when its display is set.
                m_BagItem.Info = info;
                m_BagItem.SetInfo(info.iListID, info.sIcon, info.sIconBg, info.iQuality, itemNum, info.iFormatIndex);

                TipsManager.GetInst().InitTipItem(m_BagItem.gameObject, Enum_Tips.PropItems, itemID, 0, 0);
            }
            else
            {
                // 自定义资源类型
                m_BagItem.SetItemInfo((ResType)itemID, RoleResData.GetBigIcon((ResType)itemID), itemNum.ToString());
            }

            m_BagItem.gameObject.SetActive(true);
            m_HeroInfoItem.gameObject.SetActive(false);
        }
        else if(heroID != 0)
        {
            // An unknown hero id leaves both views as they were.
            HeroInfo info = HeroData.GetLocalHeroInfo(heroID);

            if (info != null)
            {
                m_HeroInfoItem.ShowInfo(info, 1, 0, false);

                TipsManager.GetInst().InitTipItem(m_HeroInfoItem.gameObject, Enum_Tips.OtherHero, heroID, 0, 0);

                m_BagItem.gameObject.SetActive(false);
                m_HeroInfoItem.gameObject.SetActive(true);
            }
        }
    }
}
