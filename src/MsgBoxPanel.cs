/*
 * Shows one modal message box with a text, an optional title and one or two buttons, and hides it
 * when a button is pressed or, for the self-closing tip, after a timer or a tap. ShowInfo is the
 * entry point: when the game language is English it swaps in English texts, lays out the buttons
 * through SetBtn, stores the callbacks and, for a tip, schedules ClosePanel and DealPanelState
 * with Invoke. The click handlers registered in Start all close through ClosePanel and
 * DoClosePanel, which share the m_bPanelState flag, and then run the stored callback. The static
 * inst is set in Awake and cleared in OnDestroy, and other code reaches it through GetInst and
 * ClosePanelWnd.
 */
using System.Collections.Generic;
using Assets.Code.Framework;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MsgBoxPanel : MonoBehaviour
{
    // The names below are the iType values of ShowInfo: 0 confirm and cancel, 1 confirm only,
    // 2 the self-closing tip.
    public static class MsgBoxStyle
    {
        public const int MsgBoxStyle_OKCancel = 0;
        public const int MsgBoxStyle_OK = 1;
    }
    /// <summary>
    /// These nested classes only hold int constants; the values 0, 1 and 2 match the iType cases
    /// that SetBtn and the click handlers test.
    /// </summary>
    public static class MODE
    {
        public const int MODE_OK = 1;
    }
    public static class MsgType
    {
        public const int OK = 1;
        public const int SHOW = 2;
    }
    public static class eBtnType
    {
        public const int Single = 1;
        public const int Single2 = 2;
    }
    public static class eButtons
    {
        public const int OKCancel = 0;
    }
    public static class MsgBoxType
    {
        public const int MBT_OK = 1;
    }

    /// <summary>
    /// Maps source-language texts to English ones; ShowInfo looks up the message and both button
    /// names here by exact match, and any text without an entry passes through unchanged.
    /// </summary>
    private Dictionary<string, string> StaticText = new Dictionary<string, string>();
    public delegate void MsgCallback();
    public MsgCallback m_CallBack;
    public MsgCallback m_CancelCallBack;
    public Button m_CancelBtn;
    public Text m_CancelBtnTxt;
    public Button m_ConfirmBtn;
    public Text m_ConfirmBtnTxt;
    public Text m_MsgTxt;
    public Text m_MsgTxtCom;
    public Image m_MsgSp;
    public GameObject m_Con;
    public Image m_NoBtnCon;
    public Transform m_Transform;
    public Text m_Title;
    public static MsgBoxPanel inst;
    private int m_iType;
    public GameObject m_Panel;
    /// <summary>
    /// Set by SetMsgTetLength and reset in DoClosePanel when the box hides.
    /// </summary>
    private bool m_bModify;
    private int m_iMsgTetLength;
    /// <summary>
    /// True from ShowInfo until ClosePanel clears it; DoClosePanel does nothing while it is true,
    /// so it only hides the box when reached through ClosePanel.
    /// </summary>
    private bool m_bPanelState = true;
    /// <summary>
    /// False for the first second of a tip, so a tap on the panel cannot close it at once;
    /// DealPanelState sets it back.
    /// </summary>
    private bool m_bCloseState = true;

    /// <summary>
    /// Id, resource path and name are passed together to PlaySoundSource; PlaySound picks the Ok
    /// set for confirm and the Cancel set for cancel.
    /// </summary>
    private int CancelId = 9;
    private int OkId = 18;
    private string CancelPath = "Sound/System/Cancel";
    private string OkPath = "Sound/System/Ok";
    private string CancelName = "Cancel";
    private string OkName = "Ok";

    public static MsgBoxPanel GetInst()
    {
        return inst;
    }

    void OnDestroy()
    {
        inst = null;
    }

    void Awake()
    {
        inst = this;
        // Dictionary.Add throws on a duplicate key, so each source text may be entered only once.
        StaticText.Add("请保持网络通畅后重试", "Poor internet connection. Please retry");
        StaticText.Add("请点击确定前往Appstore进行更新", "Tap to move to App Store for update");
        StaticText.Add("请点击确定进行更新", "Tap to update.");
        StaticText.Add("发现新版本，立即前往App Store下载吧", "New version available. Please download in App Store");
        StaticText.Add("服务器维护中", "The servers are in maintenance");
        StaticText.Add("请检查网络后点击确定继续更新", "Tap to continue update after checking connection");
        StaticText.Add("取消", "Cancel");
        StaticText.Add("重试", "Retry");
        StaticText.Add("确定", "Confirm");
        StaticText.Add("关闭游戏", "Quit game");
        StaticText.Add("前往下载", "Go to download");
    }

    void Start()
    {
        m_Transform = transform;
        m_Title.gameObject.SetActive(false); 
        // The box starts hidden; ShowInfo activates it.
        gameObject.SetActive(false);
        // A tap anywhere on the panel goes to OnClickFun, which only closes type 2 tips.
        EventTriggerListener.Get(gameObject).onClick = OnClickFun;
        EventTriggerListener.Get(m_ConfirmBtn.gameObject).onClick = OnConfirmFun;
        EventTriggerListener.Get(m_CancelBtn.gameObject).onClick = OnCancelFun;
    }

    public void ShowInfo(string sInfo = "", MsgCallback callBack = null, int iType = 0, int iDepth = 100,
        MsgCallback cancelCallBack = null, string cancelBtnName = "", string confirmBtnName = "", bool bEnabled = true,
        string textColor = "white", int FontSize = 30)
    {
        // Translation runs only for English and before the texts are assigned, so an English
        // caller can pass the source texts.
        if (SCR_GameMain.f_eLanguage == Language.EN)
        {
            if (StaticText.ContainsKey(sInfo))
            {
                sInfo = StaticText[sInfo];
            }
            if (StaticText.ContainsKey(cancelBtnName))
            {
                cancelBtnName = StaticText[cancelBtnName];
            }
            if (StaticText.ContainsKey(confirmBtnName))
            {
                confirmBtnName = StaticText[confirmBtnName];
            }
        }
        if (gameObject == null)
        {
            return;
        }
        gameObject.SetActive(true);
        m_MsgTxt.text = sInfo;
        
        // Only "white" and "red" are handled; any other value keeps the colour from the previous
        // call.
        switch (textColor)
        {
            case "white":
                m_MsgTxt.color = Color.white;
                break;
            case "red":
                m_MsgTxt.color = Color.red;
                break;
        }

        m_MsgTxtCom.text = sInfo;
        m_iType = iType;
        // SetBtn must run before the BtnCtrl calls below, because BtnCtrl only labels buttons that
        // are active once the layout is set.
        SetBtn(iType);
        m_bPanelState = true;

        m_CallBack = callBack;
        m_CancelCallBack = cancelCallBack;
        // Cancels timers left by an earlier tip, so a new tip restarts its timing: taps are
        // ignored for 1 second and the box closes itself after 3 seconds.
        CancelInvoke();
        if (m_iType == 2)
        {
            m_bCloseState = false;
            Invoke("ClosePanel", 3);
            Invoke("DealPanelState", 1);
        }

        // An empty name falls back to a label read from ConfigData by key; that fallback is not
        // passed through StaticText.
        BtnCtrl(m_CancelBtn.gameObject, cancelBtnName == string.Empty ? ConfigData.GetStaticText("60017") : cancelBtnName);
        BtnCtrl(m_ConfirmBtn.gameObject, confirmBtnName == string.Empty ? ConfigData.GetStaticText("40080") : confirmBtnName);
    }

    public void SetMsgTetLength(int width)
    {
        m_bModify = true;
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
        // Applies the layer to the object, its direct children and each active Button among its
        // descendants, so buttons nested more than one level deep also get it.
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
    /// Static entry for other code; does nothing when no instance exists, for example before Awake
    /// or after OnDestroy.
    /// </summary>
    public static void ClosePanelWnd()
    {
        if (GetInst() != null)
        {
            GetInst().ClosePanel();
        }
    }
    void ClosePanel()
    {
        // Closing a box that is already hidden returns here and leaves m_bPanelState unchanged.
        if (!gameObject.activeSelf)
        {
            return;
        }
        m_bPanelState = false;
        DoClosePanel();
    }

    void DoClosePanel()
    {
        if (m_bPanelState)
        {
            return;
        }
        m_Title.gameObject.SetActive(false);
        gameObject.SetActive(false);
        if (m_bModify)
        {
            m_bModify = false;
        }
        // Stops a pending 3-second close, so a tip closed early by a tap does not fire ClosePanel
        // later.
        CancelInvoke("ClosePanel");
    }

    private void SetBtn(int iType)
    {
        // Any iType other than 0 and 2 gets the confirm-only layout; for 0 the confirm button
        // moves to (-196, -92) to leave room for cancel, otherwise it sits centred at (0, -80).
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
        // The box is hidden before the callback runs, so a callback that opens a new box through
        // ShowInfo is not hidden again by this close.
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
        // The cancel sound plays only for type 0, but the cancel callback runs for any type.
        if (m_iType == 0)
        {
            PlaySound(false);
        }
        if (m_CancelCallBack != null)
        {
            m_CancelCallBack();
        }
    }

    private void PlaySound(bool IsOk)
    {
        // Plays only when voice is on and LoginPanel reports its config as initialised.
        if (AudioHelper.isVoiceOn && LoginPanel.m_bISInitConfig)
        {
            int uId = IsOk == true ? OkId : CancelId;
            string sFilePath = IsOk == true ? OkPath : CancelPath;
            string Name = IsOk == true ? OkName : CancelName; 
            AudioManagerLogic.GetInst().PlaySoundSource(uId, sFilePath, Name);
        }
    }
}
