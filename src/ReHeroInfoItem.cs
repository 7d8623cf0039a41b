using GameLogic;
using UnityEngine;
using UnityEngine.UI;

public class ReHeroInfoItem : MonoBehaviour
{

    ConfigTable m_HeroDic;

    /// <summary>
    /// Only shows the item and loads the hero table. The arguments are not used.
    /// </summary>
    public void ShowInfo(string HeroId , bool isHardHero = true, string RecInfo= "")
    {
        gameObject.SetActive(true);

        m_HeroDic = ConfigData.GetValue("Hero_Common");
    }

    public void SetMask(bool state)
    {
    }
}
