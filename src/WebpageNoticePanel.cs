using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 登录公告: the login screen's notice (LoginPanel.m_WebNoticePanel). ShowPanel shows the Type "0"
/// row of Notice_Client whose start-end window holds the current time; the notice button
/// (LoginPanel.WebNoticeBtn) opens it again. With no such row nothing is shown.
/// </summary>
public class WebpageNoticePanel : MonoBehaviour
{
    public Text TitleText;
    public Text NoticeContentText;
    public Button CloseBtn;

    private static WebpageNoticePanel m_Inst;

    /// <summary>
    /// The panel object starts hidden, so before its Awake has run it is found through the login
    /// panel.
    /// </summary>
    public static WebpageNoticePanel GetInst()
    {
        if (m_Inst == null && LoginPanel.GetInst() != null && LoginPanel.GetInst().m_WebNoticePanel != null)
        {
            m_Inst = LoginPanel.GetInst().m_WebNoticePanel.GetComponent<WebpageNoticePanel>();
        }
        return m_Inst;
    }

    void Awake()
    {
        m_Inst = this;
        EventTriggerListener.Get(CloseBtn.gameObject).onClick = OnCloseBtn;
    }

    void OnDestroy()
    {
        if (m_Inst == this)
        {
            m_Inst = null;
        }
    }

    public void ShowPanel()
    {
        ConfigRow notice = GetCurNotice();
        if (notice == null)
        {
            return;
        }
        TitleText.text = notice.GetValue("title");
        // '@' marks a line break in the notice text.
        NoticeContentText.text = notice.GetValue("text").Replace('@', '\n');
        gameObject.SetActive(true);
        LoginPanel.GetInst().WebNoticeBtn.gameObject.SetActive(true);
    }

    static ConfigRow GetCurNotice()
    {
        DateTime now = DateTime.Now;
        foreach (KeyValuePair<string, ConfigRow> item in ConfigData.GetValue("Notice_Client").m_Data)
        {
            if (item.Value.GetValue("Type") != "0")
            {
                continue;
            }
            DateTime start = DateTime.Parse(item.Value.GetValue("start"));
            DateTime end = DateTime.Parse(item.Value.GetValue("end"));
            if (now > start && now < end)
            {
                return item.Value;
            }
        }
        return null;
    }

    void OnCloseBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);
        gameObject.SetActive(false);
    }
}
