/*
 * Shows one opponent's summary on the rank screen: name, title icon, level, rank, power, win count
 * and up to five heroes. Awake clones five hero cards from RankPanel's template under heroCon at
 * 0.7 scale and hides the panel, and ShowPanel fills them and shows it again.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.UI.Common;

public class RankEnemyFormation : MonoBehaviour
{
    public RoleIconItem m_RoleIconItem;
    public ChoiceItem[] m_ChoiceItems = null;
    public Text m_NameLb;
    public Text m_LvLb;
    public Text m_RankStaticLb;
    public Text m_RankLb;
    public Text m_WinCountStaticLb;
    public Text m_WinCountLb;
    public Text m_AttackStaticLb;
    public Text m_AttackLb;
    public Transform heroCon;
    /// <summary>
    /// PlayerTitle_Common table used to map the icon id to a sprite name.
    /// </summary>
    ConfigTable HeroIconTab;

    Vector3 scale = new Vector3(0.7f, 0.7f, 0.7f);
    private void Awake()
    {
        HeroIconTab = ConfigData.GetValue("PlayerTitle_Common");
        gameObject.SetActive(false);
        // Exactly five hero cards are created, one per slot in the heros array.
        m_ChoiceItems = new ChoiceItem[5];
        for (int i = 0; i < 5; i++)
        {
            ChoiceItem item = Instantiate(RankPanel.GetInst().rankHeroInfoItem).GetComponent<ChoiceItem>();
            item.transform.SetParent(heroCon);
            item.transform.localScale = scale;
            m_ChoiceItems[i] = item;
        }

        m_RankStaticLb.text = ConfigData.GetStaticText("60304");
        m_WinCountStaticLb.text = ConfigData.GetStaticText("60305");
        m_AttackStaticLb.text = ConfigData.GetStaticText("80254");
    }

    /// <summary>
    /// heros needs at least five entries; a null slot hides its card. The icon id is looked up in
    /// PlayerTitle_Common's SpriteName column, and the table is reloaded first if it is null.
    /// </summary>
    public void ShowPanel(string name, int icon, int lv, int rank, int attack, int winCount, HeroInfo[] heros)
    {
        m_NameLb.text = name;
        string iconName;
        if (HeroIconTab == null)
        {
            HeroIconTab = ConfigData.GetValue("PlayerTitle_Common");
            iconName = HeroIconTab.GetValue(icon.ToString(), "SpriteName");
        }
        else
        {
            iconName = HeroIconTab.GetValue(icon.ToString(), "SpriteName");
        }

        // A missing sprite name is passed on as an empty string.
        m_RoleIconItem.ShowInfo(iconName == null || iconName == string.Empty ? string.Empty : iconName,0,false);

        m_LvLb.text = "Lv." + lv;
        m_RankLb.text = rank.ToString();
        m_AttackLb.text = attack.ToString();
        m_WinCountLb.text = winCount.ToString();
        for (int i = 0; i < m_ChoiceItems.Length; i++)
        {
            if (heros[i] == null)
            {
                m_ChoiceItems[i].gameObject.SetActive(false);
            }
            else
            {
                m_ChoiceItems[i].gameObject.SetActive(true);
                //把数据传到ChoiceItem
                m_ChoiceItems[i].Info = heros[i];
            }
            // The name label is hidden on every card, whether or not it holds a hero.
            m_ChoiceItems[i].Name.gameObject.SetActive(false);
        }

        gameObject.SetActive(true);
    }
}
