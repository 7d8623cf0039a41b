/*
 * One row in a mail list. Awake loads the sprites for the read and new markers, and Init fills the
 * row from a MailData: title, sender label and sender name, date and look-button text. For each of
 * title and sender, the mail's own value is used when it is non-empty, and the Lan_Mail_Client
 * config table entry for its text id is used otherwise. OnMail saves the current UI state before
 * asking UMailPanel to open the mail's details.
 */
using UnityEngine;
using GameLogic.Load;
using UnityEngine.UI;

public class UMail : MonoBehaviour{

    public Image m_BackImg;
    public Text m_MailTitleText;
    public Text m_FromStaticText;
    public Text m_FromText;
    public Text m_DateText;
    public Image m_NewImg;
    public Image m_MailImg;
    public Image LookImg;
    public Text m_LookTxt;
    public Image LookdeImg;
    private MailData m_md;

    void Awake()
    {
        LookdeImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/yiyue");
        m_NewImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/xin");
    }
	// Use this for initialization
	void Start () 
    {
        LookImg.gameObject.SetActive(true);
        LookdeImg.gameObject.SetActive(false);

    }

    public void Init(MailData md)
    {
        m_md = md;

        // 是否是系统邮件
        m_MailTitleText.text = md.m_Title != string.Empty ? md.m_Title : ConfigData.GetValue("Lan_Mail_Client", m_md.m_MailTextID.ToString(), "Title");
        m_FromStaticText.text = ConfigData.GetStaticText("60101");
        m_FromText.text = md.m_Sender != string.Empty ? md.m_Sender : ConfigData.GetValue("Lan_Mail_Client", m_md.m_MailTextID.ToString(), "SenderName");
        // Only the calendar date is shown, so the time of day is dropped.
        m_DateText.text = m_md.m_Date.Date.ToString("yyyy-MM-dd");
        m_LookTxt.text = ConfigData.GetStaticText("80216");

        // The new marker shows only while the mail is unread.
        if (m_md.m_IsRead)
        {
            //邮件未读小红点
            m_NewImg.gameObject.SetActive(false);
        }
        else
        {
            m_NewImg.gameObject.SetActive(true);
        }
        this.gameObject.SetActive(true);
    }

    public void OnMail(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);

        // The UI state is saved before the detail view opens, so it can be restored later.
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
        UMailPanel.GetInst().ShowMailInfo(m_md);
    }
}
