/*
 * Shows one entry of a gift's contents, either as an item or as a resource.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestActivityAwardShowItem : MonoBehaviour {
    public BagItem m_BagItem;
    public Text m_NameLb;
    public Text m_NumLb;

    /// <summary>
    /// If itemID resolves to local item info, the entry is shown as an item with a tip. Otherwise
    /// the same number is cast to ResType and shown as a resource. The name label reads the name,
    /// then " X" and the amount, for example "... X3".
    /// </summary>
    public void Init(int itemID, int itemNum) {
        ItemInfo itemInfo = ItemData.GetLocalItemInfo(itemID);
        
        if (itemInfo != null) {
            m_BagItem.Info = itemInfo;
            m_BagItem.SetInfo(itemInfo.iListID, itemInfo.sIcon, itemInfo.sIconBg, itemInfo.iQuality, itemNum, itemInfo.iFormatIndex);
            m_BagItem.GpCtrl();

            m_NameLb.text = itemInfo.sDisplayName + " X" + itemNum.ToString();

            TipsManager.GetInst().InitTipItem(m_BagItem.gameObject, Enum_Tips.PropItems, itemID, 0, 0);
        } else {
            m_BagItem.SetItemInfo((ResType)itemID, RoleResData.GetBigIcon(((ResType)itemID)), itemNum.ToString());
            m_NameLb.text = RoleResData.GetStatic((ResType)itemID) + " X" + itemNum.ToString();
        }

        // Both branches end with the bag item's own number and tween hidden, so the amount appears
        // only in the name label.
        m_BagItem.ShowNum(false);
        m_BagItem.ShowTween(false);
    }
}
