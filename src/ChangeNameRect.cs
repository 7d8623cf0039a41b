/*
 * Collects a new family name, given name and courtesy name, validates each one, asks the player to
 * confirm the cost and sends the change to the server. Show resets the fields and, through
 * ConsumeShow, decides whether the rename takes an item or diamonds. OnConfirmBtn and
 * ChangeNameCallBack rely on that choice, kept in setNameType. ShowChangeInfo reports the result
 * and stores the courtesy name in RoleData.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ChangeNameRect : MonoBehaviour
{
    // family name, given name and courtesy name, as on the create-role screen
    public InputField m_InputText;
    public InputField m_InputText2;
    public InputField m_InputText3;

    static ChangeNameRect m_Inst;
    int m_Cost;


    string m_Xing;
    string m_Ming;
    string m_Zi;
    int setNameType;//1 消耗道具  2  消耗钻石
    string Str;
    public static ChangeNameRect GetInst()
    {
        return m_Inst;
    }

    // Use this for initialization
    void Awake()
    {
        m_Inst = this;
    }

    public void Show()
    {
        ResetInput();
        ConsumeShow();
        gameObject.SetActive(true);
    }
    /// <summary>
    /// 消耗显示
    /// </summary>
    public void ConsumeShow()
    {
        // Holding at least one of the configured rename items selects item payment; otherwise the
        // diamond cost applies.
        int _setNameItemID = int.Parse(ConfigData.GetValue("InitValues_Common", "SETTING_NAME_ITEMID", "Value"));
        if (ItemData.GetItemInfo(_setNameItemID, true).iHaveNum > 0)
        {
            setNameType = 1;
        }
        else
        {
            setNameType = 2;
        }
    }

    /// <summary>
    /// A non-null go, as from a button, also hides RoleInfoPanel's change panel; passing null
    /// closes only this rect.
    /// </summary>
    public void Close(GameObject go)
    {
        gameObject.SetActive(false);
        if (go != null)
        {
            RoleInfoPanel.GetInst().m_ChangePanel.SetActive(false);
        }

    }

    public void ResetInput()
    {
        m_InputText.text = string.Empty;
        m_InputText2.text = string.Empty;
        m_InputText3.text = string.Empty;
    }

    public void OnConfirmBtn(GameObject go)
    {
        // The limits are 2, 5 and 2 characters, as on the create-role screen.
        if (CheckName(m_InputText.text, 2, 1) == false) return;
        if (CheckName(m_InputText2.text, 5, 2) == false) return;
        if (CheckName(m_InputText3.text, 2, 3) == false) return;
        m_Xing = m_InputText.text;
        m_Ming = m_InputText2.text;
        m_Zi = m_InputText3.text;

        // Item payment uses a plain confirmation, while diamond payment formats the configured
        // cost into the prompt.
        if (setNameType == 1)
        {
            Str = ConfigData.GetStaticText("80300");
        }
        else
        {
            m_Cost = int.Parse(ConfigData.GetValue("InitValues_Common", "SETTING_NAME", "Value"));
            Str = string.Format(ConfigData.GetStaticText("30072"), m_Cost);
        }

        MsgBoxPanel.GetInst().ShowInfo(Str, ChangeNameCallBack, 0, 100, null, string.Empty, string.Empty, true, "white", 30);
    }
    /// <summary>
    /// Runs after the player confirms. If payment is by diamonds and gold is short, it stops
    /// without a message when ApplicationEntry.bPay is false and otherwise offers to buy diamonds.
    /// In every other case it sends the request.
    /// </summary>
    void ChangeNameCallBack()
    {
        if (setNameType == 2 && RoleData.GoldNum < m_Cost)
        {
			if (!ApplicationEntry.bPay)
			{
				return;
			}

            string _strConfirm = ConfigData.GetStaticText("30075");
            MsgBoxPanel.GetInst().ShowInfo(_strConfirm, BuyDiamondFun, 0, 100, null, string.Empty, string.Empty, true, "white", 30);
        }
        else
        {
            ChangeNameFun();
        }
    }
    /// <summary>
    /// 显示改名提示信息
    /// </summary>
    /// <param name="isNew">1 if the name is new.</param>
    public void ShowChangeInfo(int isNew)
    {
        if (isNew == 1)
        {
            string _strConfirm = ConfigData.GetStaticText("61042");
            MsgBoxPanel.GetInst().ShowInfo(_strConfirm, null, 0, 100, null, string.Empty, string.Empty, true, "white", 30);
        }
        else
        {
            string _strConfirm = string.Format(ConfigData.GetStaticText("61043"), RoleData.m_sFamilyName);
            MsgBoxPanel.GetInst().ShowInfo(_strConfirm, null, 0, 100, null, string.Empty, string.Empty, true, "white", 30);
        }

        // The courtesy name comes from the last confirmed input, whichever message was shown.
        RoleData.m_Zi = m_Zi;
    }
    private void ChangeNameFun()
    {
        ArrayList _Arrlist = new ArrayList();
        _Arrlist.Add(RoleData.m_iRoleId);
        _Arrlist.Add(m_Xing);
        _Arrlist.Add(m_Ming);
        _Arrlist.Add(m_Zi);
        // The payment choice goes to the server along with the three names.
        _Arrlist.Add(setNameType);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_SETTING_NAME, _Arrlist, false, false);
    }

    private void BuyDiamondFun()
	{
		BuyDiamond.GetInst().ShowPanel(null, 0);
    }

    private bool CheckFilter()
    {
        return true;

    }

    /// <summary>
    /// Shows a message for the first rule broken and returns false. Over-length text picks message
    /// "5100" + index, so the given name (index 2) shows 51002. The \W test rejects any character
    /// outside .NET's word class, so spaces and punctuation fail while letters, digits, underscores
    /// and CJK characters pass.
    /// </summary>
    private bool CheckName(string name, int length, int index)
    {
        if (name.Length == 0)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("51015"), null, 1, 100, null, string.Empty, string.Empty, true, "white", 30);
            return false;
        }
        if (name.Length > length)
        {
            string str = "5100" + index;
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText(str), null, 1, 100, null, string.Empty, string.Empty, true, "white", 30);
            return false;
        }
        if (System.Text.RegularExpressions.Regex.IsMatch(name, "\\W"))
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("51026"), null, 1, 100, null, string.Empty, string.Empty, true, "white", 30);
            return false;
        }
        return true;
    }
}
