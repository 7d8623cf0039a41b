/*
 * Shows a hero's detailed attributes by copying values that the hero list's property panel already
 * holds. Awake stores the single instance, routes both the close button and the mask to
 * ClickClose, hides the panel and fills the static title labels from config text. ShowPanel
 * stretches the panel to its parent, activates it, records it as opened and then copies the
 * current values. ClickClose hands control to the UI skip manager, while Close only hides the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 武将详细属性界面
/// </summary>
public class HeroItemStaticPanel : MonoBehaviour
{
    public GameObject CloseBtn;
    public GameObject Mask;
    //标题
    public Text m_TitleUpTxt;
    public Text m_TitleDownTxt;
    //基本属性
    public Text[] m_Values;
    public Text m_Des;
    //下方属性
    public Text m_PosText;
    public Text m_typeText;
    public Text[] m_TitleArr;

    /// <summary>
    /// Set only in Awake, so it stays null until the panel's object has been activated once.
    /// </summary>
    private static HeroItemStaticPanel m_Inst;
    public static HeroItemStaticPanel f_instance
    {
        get
        {
            return m_Inst;
        }
    }
    void Awake()
    {
        m_Inst = this;
        EventTriggerListener.Get(CloseBtn).onClick = ClickClose;
        EventTriggerListener.Get(Mask).onClick = ClickClose;
        gameObject.SetActive(false);

        m_TitleUpTxt.text = ConfigData.GetStaticText("40055");
        m_TitleDownTxt.text = ConfigData.GetStaticText("40056");

        // m_TitleArr needs at least 11 entries, or these assignments throw.
        m_TitleArr[0].text = ConfigData.GetStaticText("80091");
        m_TitleArr[1].text = ConfigData.GetStaticText("80206");
        m_TitleArr[2].text = ConfigData.GetStaticText("80207");
        m_TitleArr[3].text = ConfigData.GetStaticText("80208");
        m_TitleArr[4].text = ConfigData.GetStaticText("80209");
        m_TitleArr[5].text = ConfigData.GetStaticText("80210");
        m_TitleArr[6].text = ConfigData.GetStaticText("80092");
        m_TitleArr[7].text = ConfigData.GetStaticText("80081");
        m_TitleArr[8].text = ConfigData.GetStaticText("80083");
        m_TitleArr[9].text = ConfigData.GetStaticText("80211");
        m_TitleArr[10].text = ConfigData.GetStaticText("80212");
    }
    //界面控制
    public void ShowPanel()
    {
        // Zero offsets on both corners make the rect exactly fill its anchors.
        GetComponent<RectTransform>().offsetMax = Vector2.zero;
        GetComponent<RectTransform>().offsetMin = Vector2.zero;
        gameObject.SetActive(true);
        //UI状态记录
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);

        //属性显示
        for (int i = 0; i < m_Values.Length; i++)
        {
            // Values on the source panel must have at least as many entries as m_Values.
            m_Values[i].text = HeroListPanel.GetInst().propertyPanel.Values[i];
        }
        m_Des.text = HeroListPanel.GetInst().propertyPanel.Des.text;

        m_PosText.text = HeroListPanel.GetInst().propertyPanel.m_HeroPosText.text;
        m_typeText.text = HeroListPanel.GetInst().propertyPanel.m_HeroArmType.text;
    }
    /// <summary>
    /// Does not hide the panel itself; the skip manager restores the last recorded UI state.
    /// </summary>
    public void ClickClose(GameObject go)
    {
        //UI状态记录
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.ToLastUIState();
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }
}
