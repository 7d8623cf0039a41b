/*
 * Fills one activity row from its ActivityPoint_Common config row, given the state QuestActivity
 * chose.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLogic.Load;

public class QuestActivityItem : MonoBehaviour {
    public Image m_FrameImg;
    public Image m_SignImg;
    public Text m_CountStaticTxt;
    public Text m_CountLb;
    public Text m_NameLb;
    public Text m_PointStaticLb;
    public Text m_PointLb;
    public Text m_AddPointLb;
    public GameObject m_FinishImg;
    public GameObject m_Mask;

    public int m_id = 0;

    /// <summary>
    /// The static labels and the finished sprite do not depend on the activity, so they are set
    /// once here.
    /// </summary>
    void Awake() {
        m_CountStaticTxt.text = ConfigData.GetStaticText("60005");
        m_PointStaticLb.text = ConfigData.GetStaticText("80250");
        m_FinishImg.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/yilingqu");
    }

    /// <summary>
    /// The count label reads "(count/Number)", so 3 of 5 shows "(3/5)". Inactive rows are passed a
    /// count of 0. The mask is shown when isActive is false.
    /// </summary>
    public void SetInfo(int id, int count, int point, bool isFinish, bool isActive) {
        ConfigRow conf = ConfigData.GetValue("ActivityPoint_Common", id.ToString());
        m_SignImg.sprite = CSLoadAtlas.f_instance.LoadSprite(conf.GetValue("Sign"));
        m_NameLb.text = conf.GetValue("Name");
        m_CountLb.text = string.Format("({0}/{1})", count, conf.GetValue("Number"));
        m_PointLb.text = string.Format(ConfigData.GetStaticText("60210"), conf.GetValue("Point"));
        m_FinishImg.gameObject.SetActive(isFinish);
        m_Mask.gameObject.SetActive(!isActive);
        // QuestActivity.OnActivity reads this id back on click.
        m_id = id;

        if (point > 0) {
            m_AddPointLb.gameObject.SetActive(false);
        } else {
            m_AddPointLb.gameObject.SetActive(false);
        }
    }
}
