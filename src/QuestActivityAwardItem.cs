/*
 * Draws one gift box: its point threshold label, plus a sprite and guide highlight chosen by the
 * state that QuestActivity.SetAwardItemInfo passes in.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLogic.Load;

public class QuestActivityAwardItem : MonoBehaviour {
    public Text m_PointLb;
    public GameObject m_BoxBtn;
    public Image m_BoxImg;

	// Use this for initialization
	void Start () {
	}

    /// <summary>
    /// Only state 1 turns the circle guide on. Any state other than 0, 1 or 2 updates the label
    /// only and leaves the previous sprite in place.
    /// </summary>
    public void SetInfo(int state, int point = 0) {
        m_PointLb.text = point.ToString();

        if (state == 0) {       // Get
            SCR_GuideUIEffect.ShowGuide(m_BoxBtn.gameObject, false, false, GuideType.eGT_Circle, null);
            m_BoxImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/baoxiangyiling");
        } else if (state == 1) {    // Can get
            SCR_GuideUIEffect.ShowGuide(m_BoxBtn.gameObject, true, false, GuideType.eGT_Circle, null);
            m_BoxImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/baoxiangkai");
        } else if (state == 2) {    // Can't get
            SCR_GuideUIEffect.ShowGuide(m_BoxBtn.gameObject, false, false, GuideType.eGT_Circle, null);
            m_BoxImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/baoxiangweikai");
        }
    }
}
