/*
 * Legion icon picker cell: a click on its image passes m_iIndex to one of two panels to record the
 * choice, then closes that panel's picker.
 */
using UnityEngine;
using UnityEngine.UI;

public class LegionIconItem : MonoBehaviour
{

    public Image m_IconImg;
    public Image m_UseImg;
    public int m_iIndex;
    public bool m_bIsFound = true;


    void Awake()
    {
        EventTriggerListener.Get(m_IconImg.gameObject).onClick = new EventTriggerListener.VoidDelegate(OnSelect);

    }
    public void OnSelect(GameObject obj)
    {
        // True by default; LegionMgrPanel clears it on the cells it builds.
        if (m_bIsFound)
        {
            NoLegionPanel.f_instance.ChangeIcon(m_iIndex);
            NoLegionPanel.f_instance.m_SelectIconCon.SetActive(false);
            return;
        }
        LegionMgrPanel.f_instance.ChangeIcon(m_iIndex);
        LegionMgrPanel.f_instance.m_SelectIconCon.SetActive(false);
    }

}
