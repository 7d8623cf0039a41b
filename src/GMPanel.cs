using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GM命令面板: opened from the GM button (SCR_GMButton). The typed command is sent to the server
/// as C2S_MSG_GM_COMMAND; GMService handles the answer. The GM button is hidden while the panel
/// is open.
/// </summary>
public class GMPanel : MonoBehaviour
{
    public InputField m_CommandInput;
    public Button m_SendBtn;
    public Button m_CloseBtn;

    private static GMPanel m_Inst;

    public static GMPanel GetInst()
    {
        return m_Inst;
    }

    void Awake()
    {
        m_Inst = this;
        EventTriggerListener.Get(m_SendBtn.gameObject).onClick = OnSendBtn;
        EventTriggerListener.Get(m_CloseBtn.gameObject).onClick = OnCloseBtn;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (m_Inst == this)
        {
            m_Inst = null;
        }
    }

    public void OpenPanel()
    {
        gameObject.SetActive(true);
        if (SCR_GMButton.f_pGMButton != null)
        {
            SCR_GMButton.f_pGMButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// An empty command is not sent.
    /// </summary>
    void OnSendBtn(GameObject go)
    {
        string sCommand = m_CommandInput.text.Trim();
        if (sCommand.Length == 0)
        {
            return;
        }
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_MSG_GM_COMMAND, new ArrayList { RoleData.m_iRoleId, sCommand });
        m_CommandInput.text = string.Empty;
    }

    void OnCloseBtn(GameObject go)
    {
        gameObject.SetActive(false);
        if (SCR_GMButton.f_pGMButton != null)
        {
            SCR_GMButton.f_pGMButton.ChickCloseGM();
        }
    }
}
