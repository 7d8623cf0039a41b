/*
 * Fills and shows a detail popup for a PVP opponent: name, title icon, level, rank, attack, win
 * count and a row of hero slots. Showing it records the panel with CSUISkipMgr and hides the main
 * back button. Tapping the mask asks CSUISkipMgr to restore the previous UI state, while
 * ClosePanel hides the panel and shows the back button again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PVPEnemyInfoPanel : MonoBehaviour
{
    public RoleIconItem m_RoleIconItem;
    public ChoiceItem[] m_ChoiceItems;
    public Text m_NameLb;
    public Text m_LvLb;
    public Text m_RankStaticLb;
    public Text m_RankLb;
    public Text m_WinCountStaticLb;
    public Text m_WinCountLb;
    public Text m_AttackStaticLb;
    public Text m_AttackLb;
    public GameObject Mask;
    ConfigTable IconData;

	void Start ()
    {
        EventTriggerListener.Get(Mask).onClick = OnClose;
        m_RankStaticLb.text = ConfigData.GetStaticText("60304");
        m_WinCountStaticLb.text = ConfigData.GetStaticText("60305");
        m_AttackStaticLb.text = ConfigData.GetStaticText("80248");
	}

    public void ShowPanel(string name, int titleId,int lv, int rank, int attack, int winCount, HeroInfo[] heros)
    {
        if (IconData == null)
            IconData = ConfigData.GetValue("PlayerTitle_Common");

        m_NameLb.text = name;
        m_RoleIconItem.ShowInfo(IconData.GetValue(titleId.ToString(), "SpriteName"), 0, false); ;
        m_LvLb.text = lv.ToString();
        m_RankLb.text = rank.ToString();
        m_AttackLb.text = attack.ToString();
        m_WinCountLb.text = winCount.ToString();
        // heros must hold at least as many entries as there are slots; a null entry hides its
        // slot, and any other entry is bound and given a hero tip.
        for (int i = 0; i < m_ChoiceItems.Length; i++)
        {
            if (heros[i] == null)
            {
                m_ChoiceItems[i].gameObject.SetActive(false);
            }
            else
            {
                m_ChoiceItems[i].gameObject.SetActive(true);
                m_ChoiceItems[i].Info = heros[i];
                TipsManager.GetInst().InitTipItemByHero(m_ChoiceItems[i].Icon.gameObject, heros[i].iListID, heros[i].iLevel, heros[i].iQuality, heros[i].iStarLevel);
            }
            // The hero name label is hidden in every slot, filled or not.
            m_ChoiceItems[i].Name.gameObject.SetActive(false);
        }

        gameObject.SetActive(true);

        Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);
        MainBackBtn.f_instance.IsOpen(false);
    }

    public void ClosePanel()
    {
        gameObject.SetActive(false);
        MainBackBtn.f_instance.IsOpen(true);
    }
    void OnClose(GameObject go)
    {
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.ToLastUIState();
    }
}
