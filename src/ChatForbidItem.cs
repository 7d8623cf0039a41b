using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row in the blocked chat list. It keeps the player id so the row can request unblocking.
/// </summary>
public class ChatForbidItem : MonoBehaviour
{
    public Text m_NameLbl;
    public Text m_LevelLbl;
    int _iPlayerID;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="go">Go.</param>
    void OnRemoveFun(GameObject go)
    {
        ArrayList _ArrList = new ArrayList();
        _ArrList.Add(_iPlayerID);
        // The row only sends a request here. The list is rebuilt through UpdateItem.
        CommonCommand.ExecuteLong(Client2ServerList.GetInst().C2S_CHAT_FORBID_DEL, _ArrList);
    }

    /// <summary>
    /// Sets the info.
    /// </summary>
    /// <param name="iPhoto">I photo.</param>
    /// <param name="iLevel">I level.</param>
    /// <param name="sName">S name.</param>
    public void SetInfo(int iPhoto, int iLevel, string sName, int iPlayerID)
    {
        _iPlayerID = iPlayerID;
        m_NameLbl.text = sName;
        m_LevelLbl.text = iLevel.ToString();
    }
}
