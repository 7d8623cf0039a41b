/*
 * Shows one ranked player's detail popup: a portrait from PlayerTitle_Common, level, name, rank
 * index, a labeled value and up to five heroes. Awake hides it and creates five hero slots from
 * RankPanel's template; ShowPanel fills them and then shows the popup.
 */
using GameLogic;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

public class RankShowBaseW : MonoBehaviour
{
    public Image phono;
    public Text levelTxt;
    public Text nameTxt;
    public Text intexTitleTxt;
    public Text indexTxt;
    public Text conentTxt;
    public Transform heroCon;
    public ChoiceItem[] m_ChoiceItems;
    private ConfigTable HeroIconTab;
    private Vector3 scale = new Vector3(0.7f, 0.7f, 0.7f);

    void Awake()
    {
        this.gameObject.SetActive(false);

        // Five slots at 0.7 scale under heroCon; RankPanel must exist before this Awake runs.
        this.m_ChoiceItems = new ChoiceItem[5];
        for (int i = 0; i < 5; i++)
        {
            ChoiceItem choiceItem = Instantiate(RankPanel.GetInst().rankHeroInfoItem).GetComponent<ChoiceItem>();
            choiceItem.transform.SetParent(this.heroCon);
            choiceItem.transform.localScale = this.scale;
            this.m_ChoiceItems[i] = choiceItem;
        }

        this.intexTitleTxt.text = ConfigData.GetStaticText("60304");
    }

    public void ShowPanel(string name , int icon , int lv , int other ,string conten , HeroInfo[] heros , int index)
    {
        if (HeroIconTab == null)
            HeroIconTab = ConfigData.GetValue("PlayerTitle_Common");

        // The portrait changes only when the icon's SpriteName is non-empty; otherwise the
        // previous sprite stays.
        if (HeroIconTab.GetValue(icon.ToString(), "SpriteName") != null && HeroIconTab.GetValue(icon.ToString(), "SpriteName") != string.Empty)
        {
            phono.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroIconTab.GetValue(icon.ToString(), "SpriteName"));
        }

        this.levelTxt.text = "Lv." + lv.ToString();
        this.nameTxt.text = name;
        this.indexTxt.text = index.ToString();
        this.conentTxt.text = conten + "： " + other.ToString();

        // Hides every slot, then shows one per non-null hero; heros needs at least as many entries
        // as there are slots.
        for (int i = 0; i < m_ChoiceItems.Length; i++)
        {
            m_ChoiceItems[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_ChoiceItems.Length; i++)
        {
            if (heros[i] != null)
            {
                m_ChoiceItems[i].gameObject.SetActive(true);
                m_ChoiceItems[i].Info = heros[i];
                m_ChoiceItems[i].Name.gameObject.SetActive(false);
                TipsManager.GetInst().InitTipItemByHero(m_ChoiceItems[i].Icon.gameObject, heros[i].iListID, heros[i].iLevel, heros[i].iQuality, heros[i].iStarLevel);
            }
        }
        this.gameObject.SetActive(true);
    }
}
