/*
 * Confirmation box that shows a resource icon, an amount, a description and a use count, and runs
 * an optional callback when OK is pressed. ShowPanel fills the fields, stores the callback and
 * records the box with CSUISkipMgr. Both buttons close it through ToLastUIState, but only OK runs
 * the callback, before closing.
 */
using Assets.Code.UI.Common;
using UnityEngine;
using UnityEngine.UI;

public class ResMsgBox : MonoBehaviour
{
    public Text m_DesLb;
    public Text m_UsedCountLb;          // 使用过次数
    public Text m_ResNumLb;             // 数量
    public Image m_ResImg;              // 需要的资源类型图片
    public GameObject m_OKBtn;
    public Text m_OKbtnTxt;
    public Text m_CancelBtnTxt;
    public GameObject m_CancelBtn;

    //点击回调函数定义
    public delegate void CallBackFun();
    //点击回调函数引用
    private CallBackFun m_CallBackFun;

    public static ResMsgBox m_Inst = null;

    public static ResMsgBox GetInst()
    {
        return m_Inst;
    }

    void Awake()
    {
        m_Inst = this;
        // Button captions are set once in Awake, not on each ShowPanel call.
        m_OKbtnTxt.text = ConfigData.GetStaticText("51006");
        m_CancelBtnTxt.text = ConfigData.GetStaticText("60017");
    }

    void Start()
    {
        EventTriggerListener.Get(m_OKBtn).onClick = HandleOKBtn;
        EventTriggerListener.Get(m_CancelBtn).onClick = HandleCancelBtn;

        gameObject.SetActive(false);
    }

    private void HandleCancelBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);
        CSUISkipMgr.f_instance.ToLastUIState();
    }

    private void HandleOKBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(18);
        
        //执行确认回调函数
        if (m_CallBackFun != null)
        {
            m_CallBackFun();
        }

        CSUISkipMgr.f_instance.ToLastUIState();
    }

    /// <summary>
    /// str is a format string whose {0} receives usedNum. Each call replaces the stored callback,
    /// and a null fun makes OK only close the box.
    /// </summary>
    public void ShowPanel(ResType resType, int resNum, int usedNum, string des, string str, CallBackFun fun = null)
    {
        m_ResImg.sprite   = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(RoleResData.GetIcon(resType));
        m_ResNumLb.text   = resNum.ToString();
        m_DesLb.text      = des;
        m_UsedCountLb.text = string.Format(str, usedNum);
        m_CallBackFun = fun;

        gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
        MainBackBtn.f_instance.IsOpen(false);
    }
}
