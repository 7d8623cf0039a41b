/*
 * Lists the players in RoleData.m_ChatForbidList as rows under m_ParentObj, reusing row objects
 * kept in a static list. OpenPanel shows the panel and refreshes it. UpdateItem hides every row
 * for an empty list and builds rows on first use. Otherwise it hands off to ChangeItemInfo, which
 * reuses rows, adds new ones and hides extras.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatForibdPanel : MonoBehaviour
{
    public GameObject m_ParentObj;
    public ChatForbidItem m_ForbidItem;
    /// <summary>
    /// Static, so it outlives a panel instance; Awake clears it whenever a new panel wakes.
    /// </summary>
    private static List<ChatForbidItem> _ForbidItemList = new List<ChatForbidItem>();

    public static ChatForibdPanel inst = null;

    public static ChatForibdPanel GetInst()
    {
        return inst;
    }

    void Awake()
    {
        inst = this;
        _ForbidItemList.Clear();
    }

    public void OpenPanel()
    {
        gameObject.SetActive(true);
        UpdateItem();
    }

    public void ClosePanel(GameObject go)
    {
        gameObject.SetActive(false);
        if (go != null)
        {
            RoleInfoPanel.GetInst().m_ChangePanel.SetActive(false);
        }
    }

    public void UpdateItem()
    {
        int i = 0;
        int _iCount = RoleData.m_ChatForbidList.Count;
        int _iTotalItem = _ForbidItemList.Count;
        if (_iCount == 0)
        {
            for (i = 0; i < _iTotalItem; i++)
            {
                _ForbidItemList[i].gameObject.SetActive(false);
            }
            return;
        }

        if (_iTotalItem > 0)
        {
            ChangeItemInfo(_iCount, _iTotalItem);
            return;
        }

        for (i = 0; i < _iCount; i++)
        {
            ChatForbidItem _ChatItem = Instantiate(m_ForbidItem);

            _ChatItem.SetInfo(RoleData.m_ChatForbidList[i].iPhoto, RoleData.m_ChatForbidList[i].iLevel, RoleData.m_ChatForbidList[i].sName,RoleData.m_ChatForbidList[i].iPlayerID);
            _ForbidItemList.Add(_ChatItem);
            InitChatItem(_ChatItem.gameObject, i + 1);
        }
    }

    /// <summary>
    /// Reuses the existing rows first, creates any that are missing and hides the surplus. With 5
    /// entries and 3 rows, 2 rows are added; with 2 entries and 3 rows, the third row is hidden.
    /// </summary>
    private void ChangeItemInfo(int iCount, int iTotalItem)
    {
        int i = 0;
        for (i = 0; i < iCount; i++)
        {
            bool bIsCount = iTotalItem > i ? true : false;
            ChatForbidItem _ChatItem = bIsCount ? _ForbidItemList[i] : Instantiate(m_ForbidItem);
            _ChatItem.SetInfo(RoleData.m_ChatForbidList[i].iPhoto, RoleData.m_ChatForbidList[i].iLevel, RoleData.m_ChatForbidList[i].sName, RoleData.m_ChatForbidList[i].iPlayerID);
            if (!bIsCount)
            {
                _ForbidItemList.Add(_ChatItem);
                InitChatItem(_ChatItem.gameObject, i + 1);
            }
            else
            {
                if (!_ChatItem.gameObject.activeSelf)
                {
                    _ChatItem.gameObject.SetActive(true);
                }
            }
        }
        for (i = iCount; i < iTotalItem; i++)
        {
            _ForbidItemList[i].gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// nIndex arrives 1-based and its callers never pass less than 1, so the 22 offset always
    /// applies. Rows therefore sit at y = 111, 22, -67 and onward, 89 apart.
    /// </summary>
    private void InitChatItem(GameObject ItemObj, int nIndex)
    {
        nIndex--;
        ItemObj.transform.parent = m_ParentObj.transform;
        ItemObj.transform.localPosition = new Vector3(0f, (89 + (nIndex < 0 ? 0 : 22)) - 89 * nIndex, 0f);
        ItemObj.transform.localScale = Vector3.one;
    }

}
