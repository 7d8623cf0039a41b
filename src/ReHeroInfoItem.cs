using GameLogic;
using UnityEngine;
using UnityEngine.UI;

public class ReHeroInfoItem : MonoBehaviour
{

    public Image m_Icon;
    public Text m_Name;
    public Text m_RecInfo;
    public GameObject m_Mask;

    ConfigTable m_HeroDic;

    /// <summary>
    /// Shows the hero's icon and name from Hero_Common; a recommended hero also shows why (RecInfo).
    /// </summary>
    public void ShowInfo(string HeroId , bool isHardHero = true, string RecInfo= "")
    {
        gameObject.SetActive(true);

        m_HeroDic = ConfigData.GetValue("Hero_Common");
        m_Icon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(m_HeroDic.GetValue(HeroId, "Icon"));
        m_Name.text = m_HeroDic.GetValue(HeroId, "HeroName");
        m_RecInfo.text = RecInfo;
        m_RecInfo.gameObject.SetActive(!isHardHero);
    }

    public void SetMask(bool state)
    {
        m_Mask.SetActive(state);
    }
}
