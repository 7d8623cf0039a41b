/*
 * Fills a compact reward cell with an icon and a count, taken either from an ItemInfo or from a
 * resource icon name and count text. When numCon is true, the count goes to the m_NumCon badge and
 * m_HaveNum is hidden. m_HaveNum's text is still written either way, and a false numCon leaves the
 * badge and label visibility as they were.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLogic;
using Load = GameLogic.Load;

public class Award_Item : MonoBehaviour {

    private int m_ItemId = 0;

    public Image m_Icon;
    public Image m_BackIcon;
    public GameObject m_NumCon;
    public Text m_NumTxt;
    public Text m_HaveNum;


    public void SetInfo(ItemInfo info,int itemNum,bool numCon = false)
    {
        m_ItemId = info.iItemId;
        m_Icon.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(info.sIcon);
        m_BackIcon.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(info.sIconBg);
        if (numCon)
        {
            m_NumCon.SetActive(true);
            m_HaveNum.gameObject.SetActive(false);
            m_NumTxt.text = itemNum.ToString();
        }
        m_HaveNum.text = itemNum.ToString();
    }

    public void SetInfo(ResType nType, string IconName, string HaveNum, bool numCon = false)
    {
        m_Icon.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(IconName);
        if (numCon)
        {
            m_NumCon.SetActive(true);
            m_HaveNum.gameObject.SetActive(false);
            m_NumTxt.text = HaveNum.ToString();
        }
        m_HaveNum.text = HaveNum;
    }
}
