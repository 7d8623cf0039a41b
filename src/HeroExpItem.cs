/*
 * Animates a hero's experience bar after a gain and can also show health and power sliders.
 * ShowInfo loads the hero record and reads the old level's experience cap. When asked, it calls
 * ShowExp, which places the bar at the old experience and starts ShowRoleExpFun. That coroutine
 * fills the bar level by level and then calls ShowBarSprite for the final notice. ShowExp must run
 * first, because it sets m_NextLvExp, which the coroutine reads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HeroExpItem : MonoBehaviour
{
    public Image m_ProcessBar;
    public Text m_LvUpDes;
    public Text m_ExpTxt;
    public HeroInfoItem m_InfoItem;
    public Slider m_Blood;
    public Slider m_Power;

    private HeroInfo m_HeroInfo;
    /// <summary>
    /// Experience cap of the hero's old level, read from HeroLevel_Common; it is the denominator
    /// for the starting fill.
    /// </summary>
    private int m_CurLvExp=0;
    private int m_NextLvExp;
    private int m_CurHeroLv=0;
    private float m_CurBarValue = 0.2f;
    void Awake()
    {
        m_LvUpDes.text = ConfigData.GetStaticText("30050");
    }
    /// <param name="fBlood">0-1</param>
    /// <param name="fPower">0-1</param>
    public void ShowInfo(int nHeroId, bool isShowExp = true, bool isChangeExp = true, bool isShowBlood = false, float fBlood = 0, float fPower = 0)
    {
        m_HeroInfo = HeroData.GetHeroInfo(nHeroId);
        if (m_HeroInfo == null)
        {
            return;
        }
        m_InfoItem.ShowInfo(m_HeroInfo);
        m_LvUpDes.gameObject.SetActive(false);
        m_ExpTxt.gameObject.SetActive(false);
        // An unset old level is treated as 1 and written back into the shared hero record, so the
        // config lookup below has a valid key.
        if (m_HeroInfo.iOldLevel == 0)
        {
            m_HeroInfo.iOldLevel = 1;
        }
        m_CurLvExp = int.Parse(ConfigData.GetValue("HeroLevel_Common", m_HeroInfo.iOldLevel.ToString(), "Exp"));

        if (isShowExp)
        {
            ShowExp();
        }

        // With no animation, the bar shows current experience against the old level's cap; fExp 30
        // over cap 120 gives 30*100/120*0.01 = 0.25.
        if (!isChangeExp)
        {
            //计算当前值
            m_CurBarValue = (m_HeroInfo.fExp * 100) / ((float)m_CurLvExp) * 0.01f;
            m_ProcessBar.fillAmount = m_CurBarValue;
        }
        if (isShowBlood)
        {
            // Health is measured against total troop health; iHp 100, fAddHp 20 and iArmyNum 5
            // give 600, so fBlood 300 fills 0.5.
            m_Blood.value = fBlood / ((float)(m_HeroInfo.iHp + m_HeroInfo.fAddHp) * m_HeroInfo.iArmyNum);
            m_Power.value = fPower / ((float)m_HeroInfo.iMaxPower);
        }
        m_Blood.gameObject.SetActive(isShowBlood);
        m_Power.gameObject.SetActive(isShowBlood);
    }

    private void ShowExp()
    {
        m_NextLvExp = int.Parse(ConfigData.GetValue("HeroLevel_Common", m_HeroInfo.iLevel.ToString(), "Exp"));

        m_CurBarValue = (m_HeroInfo.fOldExp * 100) / ((float)m_CurLvExp) * 0.01f;
        m_ProcessBar.fillAmount = m_CurBarValue;

        m_CurHeroLv = m_HeroInfo.iOldLevel;
        AudioHelper.GetInst().PlayEffect(89);
        StartCoroutine(ShowRoleExpFun(m_HeroInfo.iLevel,m_HeroInfo.fExp));
    }


    private void ShowBarSprite()
    {
        // The notice appears only when the new experience reaches the new level's cap.
        if (m_HeroInfo.fExp < m_NextLvExp)
        {
            return;
        }
        m_ExpTxt.gameObject.SetActive(true);
        m_ExpTxt.text = ConfigData.GetStaticText("30047");
        AudioHelper.GetInst().PlayEffect(34);
    }

    private IEnumerator ShowRoleExpFun(int ToLv,float ToExp)
    {
        while (true)
        {
            // Below the target level the bar fills to 1 and wraps; at the target level it stops at
            // ToExp over the new level's cap.
            bool isFullLv = (m_CurHeroLv >= ToLv);
            float maxVal = isFullLv? (float)ToExp / m_NextLvExp : 1;

            if (m_ProcessBar.fillAmount < maxVal)
            {
                m_ProcessBar.fillAmount += 0.02f;
                yield return new WaitForSeconds(0.01f);
            }
            else
            {
                if (isFullLv)
                {
                    yield return new WaitForSeconds(0.1f);
                    // The coroutine stops at its next yield, so ShowBarSprite below still runs
                    // once.
                    StopAllCoroutines();
                    ShowBarSprite();
                }
                else
                {
                    // Each wrap counts one level gained, shows the level-up label and restarts the
                    // bar from empty.
                    m_CurHeroLv += 1;
                    m_LvUpDes.gameObject.SetActive(true);
                    m_ProcessBar.fillAmount = 0;
                }

            }
        }
    }
}
