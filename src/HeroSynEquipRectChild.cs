using UnityEngine;

/// <summary>
/// One layout of the slot-unlock materials in the hero equip panel (EquipNormal.Rects): the
/// layout with N material slots is Rects[N - 1]. Result receives the server's answer to a material
/// compose made while the equip panel is open.
/// </summary>
public class HeroSynEquipRectChild : MonoBehaviour
{
    /// <summary>
    /// The material slots, filled in the order of the slot's Consume list.
    /// </summary>
    public HeroEquipInfo[] NeedItems;

    private static bool m_bResult;

    /// <summary>
    /// A successful compose plays the compose sound and refreshes the material counts of the
    /// unlock tab.
    /// </summary>
    public static bool Result
    {
        get { return m_bResult; }
        set
        {
            m_bResult = value;
            if (!value)
            {
                return;
            }
            AudioHelper.GetInst().PlayEffect(25);
            HeroEquipPanel panel = HeroEquipPanel.GetInst();
            if (panel != null && panel.NormalPanel != null && panel.NormalPanel.gameObject.activeInHierarchy)
            {
                panel.NormalPanel.SetData();
            }
        }
    }
}
