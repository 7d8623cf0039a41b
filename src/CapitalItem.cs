/*
 * Fills one capital button from the zone data and the State_Common table. When the zone has no
 * capital info, the button is greyed out with a mask and marked not clickable. Clicks are
 * forwarded to CapitalWarPanel with the item's m_Index. ShowInfo can be called again to refresh
 * the same item.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Capital selection item. The zone id is the index times 1000, e.g. index 3 gives zone 3000; its
/// State_Common row is the zone's first chapter, the zone id plus 1 (3001).
/// </summary>
public class CapitalItem : MonoBehaviour
{

    public Image m_BgImg;
    public Image m_SelectBoxSp;
    public Text m_CapitalName;
    public Image m_MaskSp;
    private ConfigRow m_AreaInfoCfg;
    public int m_Index = 0;
    private bool m_bIsOnClick = false;
    public bool m_bClickEnabled = true;
    public int m_ZoneID = 1000;//城池编号

    public void ShowInfo(int nIndex)
    {
        m_SelectBoxSp.gameObject.SetActive(false);
        m_ZoneID = nIndex * 1000;

        CapitalInfo curCapitalInfo = ZoneData.GetCapitalInfo(m_ZoneID);
        m_AreaInfoCfg = ConfigData.GetValue("State_Common", (m_ZoneID + 1).ToString());

        m_CapitalName.text = m_AreaInfoCfg.GetValue("ChaperName");
        if (curCapitalInfo != null)
        {
            m_bClickEnabled = true;
            m_MaskSp.gameObject.SetActive(false);
        }
        else
        {
            m_MaskSp.gameObject.SetActive(true);
            m_bClickEnabled = false;
        }

        // The flag makes the listener be added only on the first ShowInfo; without it every
        // refresh would add another copy and one click would run OnBtnClick several times.
        if (!m_bIsOnClick)
        {
            m_BgImg.GetComponent<Button>().onClick.AddListener(OnBtnClick);
            m_bIsOnClick = true;
        }
    }

    public void ShowSelect(bool bState = true)
    {
        m_SelectBoxSp.gameObject.SetActive(bState);
    }

    private void OnBtnClick()
    {
        AudioHelper.GetInst().PlayEffect(18);
        // m_Index is not set by ShowInfo, so it must be assigned before the item is clicked.
        CapitalWarPanel.GetInst().OnCapitalItemClick(m_Index);
    }
}
