/*
 * Fills the sweep reward slots from BattleData.m_BattleItemInfo, one slot per item by index. The
 * container is shown only when there is at least one item.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLogic.Load;
using UnityEngine.UI;

public class SweepAddItem : MonoBehaviour
{
    public GameObject m_Con;
    public Text m_TitleL;
    public SweepItem[] m_SweepItemCon;

    List<ItemInfo> m_ItemArr;
    List<int> m_CountArr;

    public void ShowInfo()
    {
        BattleItemInfo bitf= BattleData.m_BattleItemInfo;
        m_ItemArr = new List<ItemInfo>();
        // With no battle info the item list stays empty, and m_CountArr keeps any earlier value.
        if (bitf != null)
        {
            m_ItemArr = bitf.iBattleAddItemArr;
            m_CountArr = bitf.iAddItemCountArr;
        }
        // Hides every slot first, so slots beyond the current item count stay off.
        for (int i = 0; i < m_SweepItemCon.Length; i++)
        {
            if (m_SweepItemCon[i]!=null)
                m_SweepItemCon[i].gameObject.SetActive(false);
        }

        // Items and counts are paired by index, and there must be at least as many slots as items.
        for (int i = 0; i < m_ItemArr.Count; i++)
        {
             ItemInfo iteminfo = m_ItemArr[i];
             m_SweepItemCon[i].gameObject.SetActive(true);

             // During an acquire flow, the item matching EquipAcquire.ItemId also gets the acquire
             // flag, and the result tip is cleared first.
             if (EquipAcquire.ToAcqure || EquipDetails.f_instance.bToAcqure)
             {
                 if (iteminfo.iListID == EquipAcquire.ItemId)
                 {
                     ResultPanel.GetInst().DealTipPanel();//为解决在快速购买与tip公用事件在同一帧发生导致tip出现的bug
                     m_SweepItemCon[i].SetInfo(iteminfo.iListID, iteminfo.sIcon, iteminfo.iQuality, m_CountArr[i], iteminfo.iFormatIndex, EquipAcquire.ToAcqure);
                     m_SweepItemCon[i].ShowItemBg(iteminfo.iType);
                 }
                 else
                 {
                     m_SweepItemCon[i].SetInfo(iteminfo.iListID, iteminfo.sIcon, iteminfo.iQuality, m_CountArr[i], iteminfo.iFormatIndex);
                     m_SweepItemCon[i].ShowItemBg(iteminfo.iType);
                 }
             }
             else
             {
                 m_SweepItemCon[i].SetInfo(iteminfo.iListID, iteminfo.sIcon, iteminfo.iQuality, m_CountArr[i], iteminfo.iFormatIndex);
                 m_SweepItemCon[i].ShowItemBg(iteminfo.iType);
             }
        }

        m_TitleL.text = ConfigData.GetStaticText("30085");
        m_Con.SetActive(m_ItemArr.Count > 0);
    }

    public void ShowAlpha(int nValue = 1)
    {
    }
}
