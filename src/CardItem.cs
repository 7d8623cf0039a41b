/*
 * Holds references to a card's image, background, quality and rarity visuals; Awake sets
 * m_ConfirmBtn to this object's Button.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Card item.
/// </summary>
public class CardItem : MonoBehaviour
{
    public RawImage m_CardImg;
    public GameObject m_Card;
    public GameObject m_CardBg;
    public Image m_QualityImg;
    public Button m_ConfirmBtn;
    public Image m_RareOrder;
    void Awake()
    {
        m_ConfirmBtn = GetComponent<Button>();
    }
}
