/*
 * One row of the PVP battle record list. Init fills the win or loss marks, rank change, title
 * icon, level and name, and keeps the record id. The record button passes that id to
 * PVPPanel.OnRecordInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PVPRecordItem : MonoBehaviour
{

    public Text m_AddRankLb;
    public Image m_WinFailImg;
    public Image m_ArrowImg;
    public Text m_LvLb;
    public Text m_NameLb;
    public Button m_ShareBtn;
    public Button m_RecordBtn;
    public Text m_RecordBtnTxt;
    public RoleIconItem m_RoleIconItem;
    public GameObject m_RedPoint;

    string m_RecordId;
    int m_IsAttack;
    ConfigTable IconData;

    void Start()
    {
        EventTriggerListener.Get(m_ShareBtn.gameObject).onClick = OnShareBtn;
        EventTriggerListener.Get(m_RecordBtn.gameObject).onClick = OnRecordBtn;

        m_RecordBtnTxt.text = ConfigData.GetStaticText("80249");
    }

    void OnShareBtn(GameObject go)
    {
        return;
    }

    void OnRecordBtn(GameObject go)
    {
        PVPPanel.GetInst().OnRecordInfo(m_RecordId);
    }

    public void Init(string recordId, string name, int titleId, int lv, bool isWin, int changeRank, int isAttack, int isRed)
    {
        // The PlayerTitle_Common table is fetched on the first Init and kept for later calls.
        if (IconData == null)
        {
            IconData = ConfigData.GetValue("PlayerTitle_Common");
        }

		m_RecordId = recordId;

        // A win pairs the win mark with the up arrow, a loss pairs the loss mark with the down
        // arrow; changeRank is shown as given.
        if (isWin)
        {
            m_WinFailImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/sheng");
            m_ArrowImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/shangshenjiantou");
        }
        else
        {
            m_WinFailImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/bai");
            m_ArrowImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/xiajiangjiantou");
        }

        m_AddRankLb.text = changeRank.ToString();

		m_RoleIconItem.ShowInfo(IconData.GetValue(titleId.ToString(), "SpriteName"), 0, false);

        m_LvLb.text = lv.ToString();
        m_NameLb.text = name;

        // The red dot shows only when isRed is 0; PVPRecordPanel fills isRed from each record's
        // viewed flag.
        m_RedPoint.SetActive(isRed == 0);
    }
}
