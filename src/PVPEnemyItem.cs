/*
 * Drives one row of the PVP opponent list, showing name, rank, attack and a title icon with level,
 * and forwards taps to PVPPanel with the row index given in SetInfo.
 */
using UnityEngine;
using UnityEngine.UI;
public class PVPEnemyItem : MonoBehaviour
{
    public Text m_NameLb;
    public Text m_RankLb;
    public Text m_RankStaticLb;
    public Text m_AttackLb;
    public Text m_AttackStaticLb;
    public RoleIconItem m_RoleIcon;
    public Button m_FightBtn;
    public Text m_FightBtnTxt;
    ConfigTable IconData;

    private int m_Index;
	// Use this for initialization
	void Awake ()
    {
        // SetInfo reads this table, so it must be called after Awake.
        IconData = ConfigData.GetValue("PlayerTitle_Common");
        EventTriggerListener.Get(m_RoleIcon.gameObject).onClick = OnRoleIcon;
        EventTriggerListener.Get(m_FightBtn.gameObject).onClick = OnFightBtn;
        m_RankStaticLb.text = ConfigData.GetStaticText("60304");
        m_AttackStaticLb.text = ConfigData.GetStaticText("60306");
        m_FightBtnTxt.text = ConfigData.GetStaticText("60303");
	}

    public void SetInfo(int index, string name, int titleId,int lv, int rank, int attack)
    {
        m_Index = index;
        m_NameLb.text = name;
        m_RankLb.text = rank.ToString();
        m_AttackLb.text = attack.ToString();
        m_RoleIcon.ShowInfo(IconData.GetValue(titleId.ToString(), "SpriteName"), lv, false);
    }

    void OnRoleIcon(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        // The UI state save begins before PVPPanel reacts, so the state is captured before the
        // opponent view changes it.
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
        PVPPanel.GetInst().OnHoldEnemy(m_Index);
    }

    void OnFightBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(6);
        // The row index set in SetInfo is all PVPPanel receives.
        PVPPanel.GetInst().OnFightBtn(m_Index);
    }
}
