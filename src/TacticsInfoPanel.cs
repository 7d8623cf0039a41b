/*
 * Shows the selected hero's three attribute bars with their values and the tactic bonus line for
 * the hero's quality. ChangeValues also stores the hero's fight value in the static OldFightValue,
 * which TacticsBagPanel.PostEquipRes reads after an equip change to show the gain or loss.
 */
using UnityEngine;
using UnityEngine.UI;

public class TacticsInfoPanel : MonoBehaviour
{
    public Image[] m_SliderImgArr;
    public Text[] m_ValueDesTxtArr;

    public Text m_TitleTxt;
    public Text m_FireTxt;
    public Text m_FireDesTxt;
    public Text m_ResourcefulnessTxt;
    public Text m_ResourcefulnessDesTxt;
    public Text m_RuleWorldTxt;
    public Text m_RuleWorldDesTxt;
    public Text TactcsAddText;

    HeroInfo heroInfo;
    /// <summary>
    /// Fight value before an equip change; stays 0 until ChangeValues runs.
    /// </summary>
    private static int oldFightValue = 0;
    public static int OldFightValue
    {
        get { return TacticsInfoPanel.oldFightValue; }
        set { TacticsInfoPanel.oldFightValue = value; }
    }

    private static TacticsInfoPanel _inst;
    public static TacticsInfoPanel f_instance
    {
        get { return _inst; }
    }

    void Awake()
    {
        _inst = this;

        m_TitleTxt.text = ConfigData.GetStaticText("80110");
        m_FireTxt.text = ConfigData.GetStaticText("10003");
        m_FireDesTxt.text = ConfigData.GetStaticText("80111");
        m_ResourcefulnessTxt.text = ConfigData.GetStaticText("10004");
        m_ResourcefulnessDesTxt.text = ConfigData.GetStaticText("80112");
        m_RuleWorldTxt.text = ConfigData.GetStaticText("10005");
        m_RuleWorldDesTxt.text = ConfigData.GetStaticText("80113");
    }

    public void ChangeValues()
    {
        heroInfo = HeroBasicPanel.ClickedOne.info;
        OldFightValue = HeroChoice.CalcFightingCapacity(heroInfo,1f);
        // Each bar is base plus bonus over 800, e.g. 300 + 100 fills half of it.
        m_SliderImgArr[0].fillAmount = (heroInfo.iForce + heroInfo.fAddForce) / 800f;
        m_SliderImgArr[1].fillAmount = (heroInfo.iResourcefulness + heroInfo.fAddResourcefulness) / 800f;
        m_SliderImgArr[2].fillAmount = (heroInfo.iRuleWorld + heroInfo.fAddRuleWorld) / 800f;
        // The label adds the bonus rounded with MathematicalTool.RoundToInt to the integer base.
        m_ValueDesTxtArr[0].text = (heroInfo.iForce + MathematicalTool.RoundToInt(heroInfo.fAddForce)).ToString();
        m_ValueDesTxtArr[1].text = (heroInfo.iResourcefulness + MathematicalTool.RoundToInt(heroInfo.fAddResourcefulness)).ToString();
        m_ValueDesTxtArr[2].text = (heroInfo.iRuleWorld + MathematicalTool.RoundToInt(heroInfo.fAddRuleWorld)).ToString(); ;

        // Proportion must parse as a float and is shown as a percentage, e.g. 0.5 becomes 50%.
        TactcsAddText.text = HeroData.HeroQuality.GetValue(heroInfo.iQuality.ToString(), "TacticsQuality") + ":  " + string.Format(ConfigData.GetStaticText("81058"), float.Parse(HeroData.HeroQuality.GetValue(heroInfo.iQuality.ToString(), "Proportion")) * 100 + "%");
    }
}
