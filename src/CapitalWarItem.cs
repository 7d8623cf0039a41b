/*
 * Fills one pass button in the zone-war list. The index picks map id index*1000+1, and the name
 * comes from that row of CountryGame_Common. The item is masked and marked unclickable when
 * ZoneData has no war info for that map.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class CapitalWarItem : MonoBehaviour
{

    public Image m_SelectBoxSp;
    public Image m_MaskSp;
    public Text m_NameTxt;

    private Dictionary<string, string> m_AreaInfoCfg;
    public ZoneWarInfo m_ZoneWarInfo;
    public bool m_bClickEnabled = true;
    public int m_iMapID = 1000;//地图编号

    public void ShowInfo(int nIndex)
    {
        m_SelectBoxSp.gameObject.SetActive(false);
        m_MaskSp.gameObject.SetActive(false);
        // Index 2 gives map id 2001.
        m_iMapID = nIndex * 1000 + 1;
        m_ZoneWarInfo = ZoneData.GetZoneWarInfo(m_iMapID);

        m_NameTxt.text = ConfigData.GetValue("CountryGame_Common", m_iMapID.ToString(), "PassName");
        if (m_ZoneWarInfo != null)
        {
            m_bClickEnabled = true;
        }
        else
        {
            m_bClickEnabled = false;
            m_MaskSp.gameObject.SetActive(true);
        }        
    }

    public void ShowSelect(bool bState = true)
    {
        m_SelectBoxSp.gameObject.SetActive(bState);
        // The sweep-button check in BattleNewPanel runs on every selection change, including
        // deselection.
        BattleNewPanel.GetInst().IsSweepBtnActive();
    }
}
