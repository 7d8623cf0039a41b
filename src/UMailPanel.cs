/*
 * Shows the role's mail list and the detail view of one mail, using server replies for both.
 * ShowPanel requests the mails, and ShowPanelServerCallBack parses the reply into a read and an
 * unread dictionary keyed by time. PrintMailsList then builds one UMail row per mail. ShowMailInfo
 * stores the chosen mail in m_OpeningMailData, which OnGetBtn and ReadMail act on. The read reply,
 * ReadMailServerCallBack, moves that mail, applies the rewards and reprints the list. SwitchShow
 * flips between list and detail and records both objects with CSUISkipMgr.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.UI.Common;

public class UMailPanel : MonoBehaviour
{
    public GameObject m_MailInfo;
    public GameObject m_MailPrefab;
    public Button m_BackBtn;

    public Text m_TitleStaticLb;

    public UGUIList m_MailsList;
    public ScrollRect m_MailsSV;
    public GameObject m_OverFlow;
    public Text m_OverFlowTitle;
    public Text m_OverFlowDesTxt;
    public Text m_OverFlowStaticTxt;
    public UGUIList m_OverFlowList;
    public ScrollRect m_OverFlowSV;
    public Button m_OKBtn;
    public Text m_OKBtnTxt;
    public Button m_CancelBtn;
    public Text m_CancelBtnTxt;

    public UGUIList m_MailInfoList;
    public ScrollRect m_MailInfoSV;
    public Transform m_MailList;
    public Transform m_MailContent;
    public Transform m_MailResContent;
    public Button m_GetBtn;
    public Text m_GetLb;
    public Text m_DesLb;
    public Text m_FromLb;
    public Image m_Line;
    public Text m_AttachStaticLb;
    public GameObject m_MailRes;
    public GameObject m_MailItem;
    public RectTransform m_TextScrollView;
    public GameObject m_MainResScroll;
    public GameObject m_MainListScroll;

    private PanelTween m_pt;
    private PanelTween m_ptInfo;

    private float m_MailLeft1 = -225;
    private float m_MailPerX1 = 160;


    /// <summary>
    /// Column origin and spacing for attachment item cells, used in ShowMailInfo: x = -252 + 126 *
    /// column.
    /// </summary>
    private float m_MailLeft2 = -252;
    private float m_MailPerX2 = 126;

    /// <summary>
    /// Set only by ShowMailInfo. OnGetBtn and ReadMail dereference it, so a mail must have been
    /// opened first.
    /// </summary>
    private MailData m_OpeningMailData = null;

    /// <summary>
    /// SortedDictionary enumerates keys in ascending order, so each list runs oldest mail first.
    /// Keys must be unique, which is why equal times are bumped by 1 ms before Add.
    /// </summary>
    private SortedDictionary<DateTime, MailData> m_UnreadMails;
    private SortedDictionary<DateTime, MailData> m_ReadedMails;

    /// <summary>
    /// Singleton set in Awake and cleared in OnDestroy, so GetInst returns null before Awake and
    /// after destruction.
    /// </summary>
    public static UMailPanel m_Inst;

    public static UMailPanel GetInst()
    {
        return m_Inst;
    }

    private void OnDestroy()
    {
        m_Inst = null;
    }

    void Awake()
    {
        m_Inst = this;
        // The panel starts hidden; SwitchShow is what activates it once mail data has arrived.
        gameObject.SetActive(false);

        EventTriggerListener.Get(m_GetBtn.gameObject).onClick = OnGetBtn;
        EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnBackBtn;
        EventTriggerListener.Get(m_OKBtn.gameObject).onClick = OnOKBtn;
        EventTriggerListener.Get(m_CancelBtn.gameObject).onClick = OnCancelBtn;
        m_pt = new PanelTween(gameObject);
        m_ptInfo = new PanelTween(m_MailInfo);
        m_UnreadMails = new SortedDictionary<DateTime, MailData>();
        m_ReadedMails = new SortedDictionary<DateTime, MailData>();

        TimeManager.GetInst().InitPVPMailTime();

        m_OverFlowTitle.text = ConfigData.GetStaticText("80217");
        // "#r" in the configured text stands for a line break.
        m_OverFlowDesTxt.text = ConfigData.GetStaticText("80218").Replace("#r", "\n");
        m_OverFlowStaticTxt.text = ConfigData.GetStaticText("80219");
        m_OKBtnTxt.text = ConfigData.GetStaticText("80220");
        m_CancelBtnTxt.text = ConfigData.GetStaticText("80221");
    }

    // Use this for initialization
    void Start()
    {
        m_TitleStaticLb.text = ConfigData.GetStaticText("60100");
    }


    public void OnBackBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);
        CSUISkipMgr.f_instance.ToLastUIState();
    }

    // show mail panel by server, after request data
    public void ShowPanel()
    {
        // A request is sent only while the panel is hidden; calling again while it is shown does
        // nothing.
        if (!gameObject.activeSelf)
        { // need request data
            ArrayList sendList = new ArrayList();
            sendList.Add(RoleData.m_iRoleId);
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_MAIL_GET_MAILS, sendList, false, false);
        }
    }

    // show mail panel after received data from server
    public void ShowPanelServerCallBack(ByteBuffer data)
    {
        // Saves the current UI state first, so ToLastUIState from the back or get buttons can
        // return to it.
        CSUISkipMgr.f_instance.BeginSaveUIState();
        SCR_UILayerMgr.ms_instance.SetUILayer("UILayerB");

        PlayerMoneyInfo.f_instance.IsShow(false);

        // Both dictionaries are emptied so the reply fully replaces any earlier list. Both
        // attachment scroll areas start hidden, and ShowMailInfo opens them only for unread mails
        // that have attachments.
        m_ReadedMails.Clear();
        m_UnreadMails.Clear();
        m_MainResScroll.SetActive(false);
        m_MainListScroll.SetActive(false);

        // The read order below must match the server's layout exactly: a mail count, then per mail
        // the fixed fields, then an attachment count and its entries.
        int size = data.readInt();
        for (int i = 0; i < size; i++)
        {
            MailData md = new MailData();
            string mailID = data.readUTF();
            int mailTextID = data.readInt();
            bool isRead = data.readBoolean();
            // DateTime.Parse uses the current culture and throws FormatException on a string it
            // cannot parse, which aborts the rest of the list.
            DateTime mailTime = System.DateTime.Parse(data.readUTF());
            string args = data.readUTF();
            string from = data.readUTF();
            string title = data.readUTF();
            string text = data.readUTF();
            int isDeleteAfterRead = data.readInt();
            md.Init(mailID, mailTextID, isRead, mailTime, args, from, title, text, isDeleteAfterRead);

            // Each attachment is three ints. For types 10 and 11, param and the count go to
            // AddItem. Every other type goes to AddRes keyed by its type, and param is not used.
            int nAttach = data.readInt();
            for (int j = 0; j < nAttach; j++)
            {
                int attachType = data.readInt();
                int attachNum = data.readInt();
                int param = data.readInt();
                if (attachType == 10|| attachType == 11)
                {
                    md.AddItem(param, attachNum);
                }
                else
                {
                    md.AddRes(attachType, attachNum);
                }
            }

            if (isRead)
            {
                // Resolves time collisions: with three mails at time T, they are stored at T, T +
                // 1 ms and T + 2 ms.
                while (m_ReadedMails.ContainsKey(mailTime))
                {
                    mailTime = mailTime.AddMilliseconds(1.0);
                }
                m_ReadedMails.Add(mailTime, md);
            }
            else
            {
                while (m_UnreadMails.ContainsKey(mailTime))
                {
                    mailTime = mailTime.AddMilliseconds(1.0);
                }
                m_UnreadMails.Add(mailTime, md);
            }
        }
        // Rebuilds the rows and switches to the list view.
        PrintMailsList();
    }

    /// <summary>
    /// Sends the role id and the opened mail's id; the reply arrives in ReadMailServerCallBack.
    /// </summary>
    public void ReadMail()
    {
        ArrayList sendList = new ArrayList();
        sendList.Add(RoleData.m_iRoleId);
        sendList.Add(m_OpeningMailData.m_MailID);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_MAIL_READ, sendList, false, false);
    }

    public void ReadMailServerCallBack(ByteBuffer data)
    {
        bool success = data.readBoolean();
        // On failure nothing else is read from the buffer and no local state changes.
        if (!success)
        {
            return;
        }

        string id = data.readUTF();

        //正确，修改邮件的阅读状态      
        foreach (KeyValuePair<DateTime, MailData> kvp in m_UnreadMails)
        {
            if (kvp.Value.m_MailID == id)
            {
                if (!kvp.Value.m_IsDeleteAfterRead) // 是否为阅后即焚
                {
                    kvp.Value.m_IsRead = true;
                    DateTime mailTime = kvp.Key;
                    while (m_ReadedMails.ContainsKey(mailTime))
                    {
                        mailTime = mailTime.AddMilliseconds(1.0);
                    }
                    m_ReadedMails.Add(mailTime, kvp.Value);
                }
                m_UnreadMails.Remove(kvp.Key);
                break;
            }
        }

        //获得的资源
        int iDiamond = data.readInt();
        int iCoin = data.readInt();
        int iStrength = data.readInt();
        int iFood = data.readInt();
        int iExp = data.readInt();
        int iReputation = data.readInt();
        int iPvpToken = data.readInt();
        RoleResData.SetCount(ResType.DIAMOND, iDiamond);
        RoleResData.SetCount(ResType.COIN, iCoin);
        RoleResData.SetCount(ResType.STRENTH, iStrength);
        RoleResData.SetCount(ResType.FOOD, iFood);
        RoleResData.SetCount(ResType.EXP, iExp);
        RoleResData.SetCount(ResType.REPUTATION, iReputation);
        RoleResData.SetCount(ResType.PVP_TOKEN, iPvpToken);


        //获得的道具

        int nItems = data.readInt();
        // ItemService.AddItemInfo reads each entry from the same buffer, so it must consume
        // exactly one entry for the hero count after the loop to line up.
        for (int i = 0; i < nItems; i++)
        {
            ItemService.AddItemInfo(data, null, null);
        }

        //获得的英雄
        nItems = data.readInt();
        for (int i = 0; i < nItems; i++)
        {
            HeroService.AddHeroInfo(data, false, false);
        }

        // CheckMailsRead runs after the move so it sees the updated unread count.
        PrintMailsList();
        CheckMailsRead();
    }

    // Print Mails List
    private void PrintMailsList()
    {
        // Read mails are appended before unread ones, each group oldest first.
        m_MailsList.Clear();
        int i = 0;
        foreach (KeyValuePair<DateTime, MailData> kvp in m_ReadedMails)
        {
            PrintMail(kvp.Value, i);
            i++;
        }
        foreach (KeyValuePair<DateTime, MailData> kvp in m_UnreadMails)
        {
            PrintMail(kvp.Value, i);
            i++;
        }
        // Any open overflow dialog is hidden, and the view returns to the list.
        m_OverFlow.SetActive(false);

        SwitchShow(true);
    }

    // Print a Mail
    private void PrintMail(MailData md, int index)
    {
        GameObject mail = m_MailsList.Append();
        mail.GetComponent<UMail>().Init(md);
    }



    // Show Mail Info
    public void ShowMailInfo(MailData md)
    {
        m_OpeningMailData = md;
        // A sender sent by the server wins; an empty one falls back to the config entry for the
        // mail's text id.
        m_FromLb.text = (md.m_Sender != string.Empty) ? md.m_Sender : ConfigData.GetValue("Lan_Mail_Client", md.m_MailTextID.ToString(), "SenderName");
        m_AttachStaticLb.text = ConfigData.GetStaticText("60104");
        // A non-empty title means the server supplied the text. Otherwise configured content is
        // used, with its placeholders filled from args split on ';'. For example, args "3;Gold"
        // puts "3" into {0} and "Gold" into {1}.
        string content = (md.m_Title != string.Empty) ? md.m_Text : ConfigData.GetProValue("Lan_Mail_Client", md.m_MailTextID.ToString(), "Content");
        if (md.m_Title == string.Empty && md.m_Args != string.Empty)
        {
            content = string.Format(content, md.m_Args.Split(';'));
        }
        m_DesLb.text = content;

        //清空邮件
        for (int j = 0; j < m_MailContent.transform.childCount; j++)
        {
            Destroy(m_MailContent.transform.GetChild(j).gameObject);
        }

        for (int j = 0; j < m_MailResContent.transform.childCount; j++)
        {
            Destroy(m_MailResContent.transform.GetChild(j).gameObject);
        }

        // Attachment cells are built only for unread mails; a read mail shows none.
        if (!md.m_IsRead)
        {
            if (md.m_ResDic.Count > 0)
            {   
                m_MainResScroll.SetActive(true);
            }
            if (md.m_ItemDic.Count > 0)
            {
                m_MainListScroll.SetActive(true);
            }
            int i = 0;
            foreach (KeyValuePair<int, int> res in md.m_ResDic)
            {
                GameObject resInfo = (GameObject)GameObject.Instantiate(m_MailRes);
                UMailRes mailRes = resInfo.GetComponent<UMailRes>();
                mailRes.Init(res.Key, res.Value);
                resInfo.transform.parent = m_MailResContent.transform;
                resInfo.transform.localScale = Vector3.one;
                if ((i + 1) % 3 == 0)
                {
                    i++;
                }
            }

            // j counts down from Count - 1. For example, with 7 items the first cell gets j = 6:
            // row 1, column 1, x = -252 + 126 = -126.
            int j = md.m_ItemDic.Count - 1;
            foreach (KeyValuePair<int, KeyValuePair<int, int>> itemPair in md.m_ItemDic)
            {
                GameObject itemInfo = (GameObject)GameObject.Instantiate(m_MailItem);
                UMailItem mailItem = itemInfo.GetComponent<UMailItem>();
                // The inner pair's Key is looked up as an item id and its Value is the count. When
                // no local info exists, the id moves to Init's third argument and 0 is passed as
                // the first.
                if (ItemData.GetLocalItemInfo(itemPair.Value.Key) == null)
                {
                    mailItem.Init(0, itemPair.Value.Value, itemPair.Value.Key);
                }
                else
                {
                    mailItem.Init(itemPair.Value.Key, itemPair.Value.Value);
                }
                itemInfo.transform.parent = m_MailContent.transform;
                itemInfo.transform.localScale = Vector3.one;
                int rowCount = j / 5;
                int colCount = j % 5;
                float x = m_MailLeft2 + m_MailPerX2 * colCount;
                j--;
            }
        }

        // Read mails and mails without attachments hide the attachment label and divider and use
        // text 60102 on the button. The other case shows them and uses 60103. Both cases re-lay
        // out the sender's parent.
        if (md.m_IsRead || !md.m_IsHaveAttach)
        {
            m_AttachStaticLb.gameObject.SetActive(false);
            m_Line.gameObject.SetActive(false);
            m_GetLb.text = ConfigData.GetStaticText("60102");
            SCR_AdaptList.RefreshPos(m_FromLb.transform.parent.gameObject, false);
        }
        else
        {
            m_AttachStaticLb.gameObject.SetActive(true);
            m_Line.gameObject.SetActive(true);
            m_GetLb.text = ConfigData.GetStaticText("60103");
            SCR_AdaptList.RefreshPos(m_FromLb.transform.parent.gameObject, false);
        }
        SwitchShow(false);
    }

    public void OnGetBtn(GameObject go)
    {
        // For each item with local info, the bag entry is preferred so its held count is current.
        // Overflow = held + incoming - limit: holding 95 with limit 100 and receiving 10 gives 5,
        // which is listed. Items without local info are skipped. With any overflow the dialog
        // opens instead of claiming; for a read mail the button just closes.
        if (!m_OpeningMailData.m_IsRead)
        {
            Dictionary<ItemInfo, int> overflowItems = new Dictionary<ItemInfo, int>();
            foreach (KeyValuePair<int, KeyValuePair<int, int>> itemPair in m_OpeningMailData.m_ItemDic)
            {
                ItemInfo info = ItemData.GetLocalItemInfo(itemPair.Value.Key);
                if (info != null)
                {
                    ItemInfo bagInfo = ItemData.GetItemInfo(itemPair.Value.Key);
                    if (bagInfo != null)
                    {
                        info = bagInfo;
                    }
                    int iOverFlowNum = info.iHaveNum + itemPair.Value.Value - info.iLimitNum;
                    if (iOverFlowNum > 0)
                    {
                        overflowItems.Add(info, iOverFlowNum);
                    }
                }
            }


            if (overflowItems.Count > 0)//装备背包溢出。1，如果背包物品数+邮件物品数-最大值>0，溢出
            {
                ShowOverFlow(overflowItems);
            }
            else
            {
                ReadMail();
                CSUISkipMgr.f_instance.ToLastUIState();
            }
        }
        else
        {
            OnCloseInfoBtn(go);
        }

        AudioHelper.GetInst().PlayEffect(29);
    }

    /// <summary>
    /// Each row shows the item with its overflow amount as the number, not the mail's count.
    /// </summary>
    private void ShowOverFlow(Dictionary<ItemInfo, int> ls)
    {
        m_OverFlow.SetActive(true);
        m_OverFlowList.Clear();
        foreach (KeyValuePair<ItemInfo, int> kvp in ls)
        {
            GameObject mail = m_OverFlowList.Append();
            BagItem item = mail.GetComponent<BagItem>();
            item.Info = kvp.Key;
            item.SetInfo(kvp.Key.iListID, kvp.Key.sIcon, kvp.Key.sIconBg, kvp.Key.iQuality, kvp.Value, kvp.Key.iFormatIndex);
        }
        m_OverFlowList.ShowOrHide(true);
    }

    /// <summary>
    /// Confirms claiming despite overflow. Unlike the no-overflow path in OnGetBtn, this stays on
    /// the panel rather than calling ToLastUIState.
    /// </summary>
    public void OnOKBtn(GameObject go)
    {
        ReadMail();
        m_OverFlow.SetActive(false);
    }

    public void OnCancelBtn(GameObject go)
    {
        m_OverFlow.SetActive(false);
    }

    /// <summary>
    /// 默认邮件列表显示状态
    /// </summary>
    public void SwitchShow(bool state)
    {
        this.gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);
        m_MailInfo.SetActive(!state);
        if (!state)
        {
            CSUISkipMgr.f_instance.RecordOpenedUI(m_MailInfo);
        }
        else
        {
            CSUISkipMgr.f_instance.RecordClosedUI(m_MailInfo);
        }
    }

    public void OnCloseInfoBtn(GameObject go)
    {
        // 返回上一界面（非邮件界面，可能是主界面，也可能是阵型界面，也有是pvp调整阵型界面）
        CSUISkipMgr.f_instance.ToLastUIState();
        // Besides leaving the panel, this hides the overflow dialog and re-shows the mail list.
        m_OverFlow.SetActive(false);
        m_MailsList.ShowOrHide(true);
    }

    /// <summary>
    /// Sends only the role id; the reply is not handled in this class.
    /// </summary>
    public static void OnPVPMailTime()
    {
        ArrayList sendList = new ArrayList();
        sendList.Add(RoleData.m_iRoleId);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_MAIL_PVP, sendList, false, false);
    }

    public static void UpdateRedPoint(bool isShow)
    {
        BaseData.ChangeRedState(1004, 3, isShow);
    }

    /// <summary>
    /// Only clears the red dot, when no unread mails remain; it never sets it. UpdateRedPoint sets
    /// the same entry either way.
    /// </summary>
    private void CheckMailsRead()
    {
        if (m_UnreadMails.Count == 0)
        {
            BaseData.ChangeRedState(1004, 3, false);
        }
    }

    /// <summary>
    /// 滚动条隐藏时，的布局微调
    /// </summary>
    public void SetUpLocalpositionY()
    {
        // Stacks the sender label, line, attachment label and item list below the description.
        // Each y becomes minus the sum of heights above plus half its current y. For example, a
        // description height of 200 and a sender y of -40 give -(200 - 20) = -180. The result
        // depends on the current positions, so repeated calls move them further. The print calls
        // log the values to the Unity console.
        float height1 = m_DesLb.rectTransform.sizeDelta.y;
        m_FromLb.transform.localPosition = new Vector3(m_FromLb.transform.localPosition.x, -(height1 + m_FromLb.transform.localPosition.y / 2), 0);
        float height2 = m_FromLb.rectTransform.sizeDelta.y;
        m_Line.transform.localPosition = new Vector3(m_Line.transform.localPosition.x, -(height1 + height2 + m_Line.transform.localPosition.y / 2), 0);
        float height3 = m_Line.rectTransform.sizeDelta.y;
        m_AttachStaticLb.transform.localPosition = new Vector3(m_AttachStaticLb.transform.localPosition.x, -(height1 + height2 + height3 + m_AttachStaticLb.transform.localPosition.y / 2), 0);
        float height4 = m_AttachStaticLb.rectTransform.sizeDelta.y;
        m_MailList.transform.localPosition = new Vector3(m_MailList.transform.localPosition.x, -(height1 + height2 + height3 + height4 + m_MailList.transform.localPosition.y / 2), 0);
        print(height1);
        print(m_FromLb.transform.localPosition);
        print(height2);
        print(m_Line.transform.localPosition);
        print(height3);
        print(m_AttachStaticLb.transform.localPosition);
        print(height4);
        print(m_MailList.transform.localPosition);
    }
}
