/*
 * Shows a reward slot's count label and turns on its count background only for counts above 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftInfoItem : MonoBehaviour
{
    public UMailItem m_Item;
    public Text m_NumLb;
    public Image m_NumBg;

    public void SetInfo(string name, int num)
    {
        m_NumLb.text = num.ToString();
        if (num > 1)
        {
            m_NumBg.gameObject.SetActive(true);
        }
        else
        {
            m_NumBg.gameObject.SetActive(false);
        }
    }
}
