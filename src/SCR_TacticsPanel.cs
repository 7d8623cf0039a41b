/*
 * Opens the tactics panel for the hero selected in HeroBasicPanel. Init appends six list items,
 * each given that hero's info, a 1-based f_uIndex and a 0-based SetData index. Awake sets the
 * label text and wires the tips button to open TacticsPlusPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using Games.UI;

//战法界面主脚本
public class SCR_TacticsPanel : MonoBehaviour {

    public UGUIList _uguiList;
    public GameObject m_TipsBtn;
    private TacticsItem m_tacticsItem;
    public Transform m_Content;
    public GameObject m_GuideParent;
    public Text m_Text;


    static SCR_TacticsPanel _inst;
    public static SCR_TacticsPanel GetInst()
    {
        return _inst;
    }  
    void Awake()
    {
        _inst = this;
        EventTriggerListener.Get(m_TipsBtn).onClick = OnTipsBtnFun;
        m_Text.text = ConfigData.GetStaticText("80115");
    }
    public void Init()
    {
        // The list is hidden while items are appended and shown again once all six are set up.
        _uguiList.ShowOrHide(false);
        for (int i = 0; i < 6; i++)
        {
            GameObject _go = _uguiList.Append();
            SCR_TacticsItem tacticsItem = _go.GetComponent<SCR_TacticsItem>();
            tacticsItem.f_heroInfo = HeroBasicPanel.ClickedOne.info ;
            // Example: the first pass (i = 0) gives f_uIndex 1 and calls SetData(0); the last
            // gives f_uIndex 6 and SetData(5).
            tacticsItem.f_uIndex = i + 1;
            tacticsItem.SetData(i);
        }
        _uguiList.ShowOrHide(true);
    }

    public TacticsItem f_tacticsItem
    {
        get { return m_tacticsItem; }
        set { m_tacticsItem = value; }
    }
    public void Open()
    {
        gameObject.SetActive(true);
        Init();
        gameObject.SetActive(true);

        // Registers this panel with the main back button.
        MainBackBtn.f_instance.OpenMainBackButton(gameObject);
        Lock.ShowEquipBtnGuide();
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }
    //战法加成奖励按钮
    void OnTipsBtnFun(GameObject go)
    {
        TacticsPlusPanel.f_instance.Init();
    }
}
