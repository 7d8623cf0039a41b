/*
 * Popup listing the tactics bonus for each quality tier, with the clicked hero's tier highlighted.
 * Awake registers the singleton, hides the panel and closes it on a mask click. Init shows the
 * panel, builds the twelve rows on first use only, and on later calls just recolours them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

class TacticsPlusPanel : MonoBehaviour
{
    public GameObject m_MaskImg;
    public UGUIList m_DesList;
    public Text m_TitleTxt;
    List<Text> m_lstDes = null;

    HeroInfo _info;
    ConfigRow HeroQualityCfg;

    Color color1 = new Color(0f, 0f, 0f, 0.3f);
    Color color2 = new Color(0f, 0f, 0f, 1f);
    private static TacticsPlusPanel _inst;
    public static TacticsPlusPanel f_instance
    {
        get { return _inst; }
    }
    void Awake()
    {
        _inst = this;

        gameObject.SetActive(false);

        EventTriggerListener.Get(m_MaskImg).onClick = OnBackFun;

        //策略加成
        m_TitleTxt.text = ConfigData.GetStaticText("80125");
    }

    public void Init()
    {
        gameObject.SetActive(true);
        _info = HeroBasicPanel.ClickedOne.info;
        if (m_lstDes == null)
        {
            m_DesList.Clear();

            m_lstDes = new List<Text>();
            for (int i = 0; i < 12; i++)
            {
                // Row i reads config key i + 5, so a row's index is quality minus 5.
                HeroQualityCfg = ConfigData.GetValue("HeroQuality_Common", (i + 5).ToString());
                Text _text = m_DesList.Append().GetComponent<Text>();
                // The proportion is scaled to a percentage, e.g. "0.15" becomes "15%".
                _text.text = HeroQualityCfg.GetValue("TacticsQuality") + ":  "
 + string.Format(ConfigData.GetStaticText("81058"), (float.Parse(HeroQualityCfg.GetValue("Proportion"))*100f+"%"));
                _text.color = color1;
                m_lstDes.Add(_text);
            }
            // Quality 4 or below highlights nothing; quality 7 highlights row 2.
            if (_info.iQuality > 4)
            {
                m_lstDes[_info.iQuality - 5].color = color2;
            }
        }
        else
        {
            for (int i = 0; i < m_lstDes.Count; i++)
            {
                m_lstDes[i].color = color1;
            }
            if (_info.iQuality > 4)
            {
                m_lstDes[_info.iQuality - 5].color = color2;
            }          
        }              
    }

    private void OnBackFun(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
