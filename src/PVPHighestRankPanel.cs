/*
 * Shows a popup for a new best PVP rank with the old best, the new rank, the gain and an award
 * count, drawn after a configured delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class PVPHighestRankPanel : MonoBehaviour
{
    public Text m_OldRankLb;
    public Text m_RankLb;
    public Text m_UpRankLb;
    public Text m_AwardNumLb;
    public Button m_OKBtn;

    int m_NewRank;
    int m_AwardNum;
    public static PVPHighestRankPanel m_Inst;
    public static PVPHighestRankPanel GetInst()
    {
        return m_Inst;
    }
    void Awake()
    {
        m_Inst = this;
        EventTriggerListener.Get(m_OKBtn.gameObject).onClick = OnOKBtn;
        gameObject.SetActive(false);
    }
    void OnOKBtn(GameObject go)
    {
        gameObject.SetActive(false);
    }
    void DrawPanel()
    {
        m_OldRankLb.text = PVPFormationData.m_HighestRank.ToString();
        m_RankLb.text = m_NewRank.ToString();
        // The gain is old best minus new rank, so 50 and 30 give (   20); the old best is read
        // when DrawPanel runs.
        m_UpRankLb.text = string.Format("(   {0})", PVPFormationData.m_HighestRank - m_NewRank);
        m_AwardNumLb.text = m_AwardNum.ToString();
        gameObject.SetActive(true);
    }
    public void ShowPanel(int newRank, int awardNum)
    {
        // Smaller rank numbers are better, so only a strictly lower rank opens the popup.
        if (newRank >= PVPFormationData.m_HighestRank)
            return;

        m_NewRank = newRank;
        m_AwardNum = awardNum;
        // RESULT_TIME from InitValues_Common is parsed as the delay in seconds.
        Invoke("DrawPanel", float.Parse(ConfigData.GetValue("InitValues_Common", "RESULT_TIME", "Value")));
    }
}
