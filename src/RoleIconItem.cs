/*
 * Draws a role icon with an optional in-use marker and a level label, which is hidden when the
 * level is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoleIconItem : MonoBehaviour
{
    public Image m_BoldSp;
    public Image m_IconSp;
    public Text m_Lv;
    public GameObject m_BeUsedSp;
    public void ShowInfo(string nIconName, int lv = 0, bool bUseF = false)
    {
        m_IconSp.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(nIconName);
        // When m_BeUsedSp is unassigned, the in-use marker is skipped.
        if (m_BeUsedSp != null)
        {
            m_BeUsedSp.SetActive(bUseF);
        }
        if (lv == 0)
        {
            m_Lv.gameObject.SetActive(false);
        }
        else
        {
            m_Lv.gameObject.SetActive(true);
            m_Lv.text = "Lv." + lv.ToString();
        }
    }
}
