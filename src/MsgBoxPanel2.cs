/*
 * Runs a second, standalone message box with the same show, layout, timer and close flow as
 * MsgBoxPanel, but without any language lookup: empty button names fall back to fixed literal
 * labels. ShowInfo lays out the buttons, stores the callbacks and, for type 2, schedules
 * ClosePanel after 3 seconds and re-enables tap-to-close after 1 second. The click handlers close
 * through ClosePanel and DoClosePanel and then run the stored callback. The static inst is set in
 * Start, so GetInst returns null until Start has run and again after OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class MsgBoxPanel2 : MonoBehaviour
{
    public delegate void MsgCallback();
    public MsgCallback m_CallBack;
    public MsgCallback m_CancelCallBack;
    public Button m_CancelBtn;
    public Button m_ConfirmBtn;
    public Text m_MsgTxt;
    public Text m_MsgTxtCom;
    public Image m_MsgSp;
    public GameObject m_Con;
    public Image m_NoBtnCon;
    public Transform m_Transform;
    public Text m_Title;
    public static MsgBoxPanel2 inst;
    private int m_iType;
    public GameObject m_Panel;
    /// <summary>
    /// Set by ShowInfo and cleared only by ClosePanel; DoClosePanel returns early while it is true.
    /// </summary>
    private bool m_bPanelState = true;
    private bool m_bCloseState = true;

    private int CancelId = 9;
    private int OkId = 18;
    private string CancelPath = "Sound/System/Cancel";
    private string OkPath = "Sound/System/Ok";
    private string CancelName = "Cancel";
    private string OkName = "Ok";

    public static MsgBoxPanel2 GetInst()
    {
        return inst;
    }

    void OnDestroy()
    {
        inst = null;
    }

    void Start()
    {
        // inst is assigned here, not in Awake, so code calling GetInst before this object's Start
        // gets null.
        inst = this;
        m_Transform = transform;
        m_Title.gameObject.SetActive(false); 
        // The box starts hidden; ShowInfo activates it.
        gameObject.SetActive(false);
        EventTriggerListener.Get(gameObject).onClick = OnClickFun;
        EventTriggerListener.Get(m_ConfirmBtn.gameObject).onClick = OnConfirmFun;
        EventTriggerListener.Get(m_CancelBtn.gameObject).onClick = OnCancelFun;
    }

    public void ShowInfo(string sInfo = "", MsgCallback callBack = null, int iType = 0, int iDepth = 100,
        MsgCallback cancelCallBack = null, string cancelBtnName = "", string confirmBtnName = "")
    {
        if (gameObject == null)
        {
            return;
        }
        gameObject.SetActive(true);
        m_MsgTxt.text = sInfo;

        m_MsgTxtCom.text = sInfo;
        m_iType = iType;
        // SetBtn has to run before BtnCtrl below, since BtnCtrl skips buttons that the layout has
        // deactivated.
        SetBtn(iType);
        m_bPanelState = true;

        m_CallBack = callBack;
        m_CancelCallBack = cancelCallBack;
        // Clears timers from an earlier tip, so showing a new one restarts both the 1-second tap
        // guard and the 3-second close.
        CancelInvoke();
        if (m_iType == 2)
        {
            m_bCloseState = false;
            Invoke("ClosePanel", 3);
            Invoke("DealPanelState", 1);
        }

        // An empty name falls back to the literal label; for type 1 and 2 the cancel button is
        // inactive, so its label is left as it was.
        BtnCtrl(m_CancelBtn.gameObject, cancelBtnName == string.Empty ? "取消" : cancelBtnName);
        BtnCtrl(m_ConfirmBtn.gameObject, confirmBtnName == string.Empty ? "确定" : confirmBtnName);
    }

    public void ShowTitle(string str)
    {
        m_Title.text = str;
        m_Title.gameObject.SetActive(true);
    }

    void DealPanelState()
    {
        m_bCloseState = true;
        CancelInvoke("DealPanelState");
    }
    void BtnCtrl(GameObject Btn, string Name)
    {
        if (Btn.gameObject.activeInHierarchy)
        {
            Text Bt = Btn.GetComponentInChildren<Text>();
            Bt.text = Name;
        }
    }
    void SetLayerFun(GameObject obj, string sLayerName)
    {
        obj.layer = LayerMask.NameToLayer(sLayerName);
        foreach (Transform item in obj.transform)
        {
            item.gameObject.layer = LayerMask.NameToLayer(sLayerName);
        }
        GameObject temp;
        for (int i = 0; i < obj.GetComponentsInChildren<Button>().Length; i++)
        {
            temp = obj.GetComponentsInChildren<Button>()[i].gameObject;
            temp.layer = LayerMask.NameToLayer(sLayerName);
        }
    }

    /// <summary>
    /// There is no check for an already hidden box here; clearing m_bPanelState is what lets
    /// DoClosePanel hide the box, for every type.
    /// </summary>
    void ClosePanel()
    {
        m_bPanelState = false;
        if (m_iType == 2)
        {
            DoClosePanel();
        }
        else
        {
            DoClosePanel();
        }
    }

    void DoClosePanel()
    {
        if (m_bPanelState)
        {
            return;
        }
        m_Title.gameObject.SetActive(false);
        gameObject.SetActive(false);
        // Stops a pending timed close, so a tip closed early by a tap does not fire ClosePanel
        // later.
        CancelInvoke("ClosePanel");
    }

    private void SetBtn(int iType)
    {
        // Types other than 0 and 2 fall into the confirm-only branch; for 0 confirm moves left to
        // (-196, -92) beside cancel, otherwise it is centred at (0, -80).
        if (iType == 2)
        {
            m_MsgSp.gameObject.SetActive(false);
            m_NoBtnCon.gameObject.SetActive(true);
        }
        else
        {
            m_MsgSp.gameObject.SetActive(true);
            m_NoBtnCon.gameObject.SetActive(false);
            if (iType == 0)
            {
                m_CancelBtn.gameObject.SetActive(true);
                m_ConfirmBtn.transform.localPosition = new Vector3(-196, -92, 0);
            }
            else
            {
                m_CancelBtn.gameObject.SetActive(false);
                m_ConfirmBtn.transform.localPosition = new Vector3(0, -80, 0);
            }
        }
    }

    private void OnConfirmFun(GameObject obj)
    {
        // Closing first means a callback that calls ShowInfo again leaves the new box visible.
        ClosePanel();
        if (m_iType == 0 || m_iType == 1)
        {
            PlaySound(true);
        }
        if (m_CallBack != null)
        {
            m_CallBack();
        }
    }

    private void OnClickFun(GameObject obj)
    {
        if (m_iType == 2 && m_bCloseState)
        {
            ClosePanel();
        }
    }

    private void OnCancelFun(GameObject obj)
    {
        ClosePanel();
        if (m_iType == 0)
        {
            PlaySound(false);
        }
        if (m_CancelCallBack != null)
        {
            m_CancelCallBack();
        }
    }
    /// <summary>
    /// Only the voice setting gates the sound here, with the same id, path and name choice as in
    /// MsgBoxPanel.
    /// </summary>
    private void PlaySound(bool IsOk)
    {
        if (AudioHelper.isVoiceOn)
        {
            int uId = IsOk == true ? OkId : CancelId;
            string sFilePath = IsOk == true ? OkPath : CancelPath;
            string Name = IsOk == true ? OkName : CancelName;
            AudioManagerLogic.GetInst().PlaySoundSource(uId, sFilePath, Name);
        }
    }
}
