/*
 * Keeps the player's mailbox as two date-sorted dictionaries, one for read mails and one for
 * unread ones, and drives the list view, the detail view and the overflow dialog from them.
 * ShowPanel sends a request; the reply arrives in ShowPanelServerCallBack, which parses the
 * buffer, rebuilds both dictionaries and redraws the list. Choosing a mail goes through
 * ShowMailInfo, which stores m_OpeningMailData for the later OnGetBtn and ReadMail calls.
 * ReadMailServerCallBack moves the claimed mail, applies the resources, items and heroes it
 * carries, redraws the list and updates the red dot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Scene singleton: m_Inst is set in Awake and cleared in OnDestroy, so GetInst returns null before
/// the panel wakes or after it is destroyed.
/// </summary>
public class MailPanel : MonoBehaviour
{
    #region Member

    /// <summary>
    /// 左起始偏移
    /// </summary>
    float m_MailLeft1 = -225;
    /// <summary>
    /// 邮件间距
    /// </summary>
    float m_MailPerX1 = 160;
    /// <summary>
    /// 左起始偏移
    /// </summary>
    float m_MailLeft2 = -252;
    /// <summary>
    /// 邮件间距
    /// </summary>
    float m_MailPerX2 = 126;

    // 邮件info
    public GameObject m_MailInfo;
    // 一封邮件
    public GameObject m_MailPrefab;

    /// <summary>
    /// 邮件
    /// </summary>
    public WList m_MailsList;
    /// <summary>
    /// Dialog listing items whose claim would exceed their hold limit; OnOKBtn claims anyway,
    /// OnCancelBtn only closes it.
    /// </summary>
    public GameObject m_OverFlow;
    public WList m_OverFlowList;
    public WList m_MailInfoList;

    // 邮件资源
    public GameObject m_MailRes;
    // 邮件道具
    public GameObject m_MailItem;

    PanelTween m_pt;
    PanelTween m_ptInfo;

    /// <summary>
    /// 正在打开的邮件数据
    /// </summary>
    MailData m_OpeningMailData;
    // 未读邮件
    SortedDictionary<DateTime, MailData> m_UnreadMails;
    // 已读邮件
    SortedDictionary<DateTime, MailData> m_ReadedMails;

    public static MailPanel m_Inst;

    #endregion
    #region Functions

    public static MailPanel GetInst()
    {
        return m_Inst;
    }

    void OnDestroy()
    {
        m_Inst = null;
    }

    void Awake()
    {
        m_Inst = this;
        // The panel starts hidden, so the first ShowPanel call passes its active check and sends
        // the request; SwitchShow makes it visible again once data arrives.
        gameObject.SetActive(false);
        m_pt = new PanelTween(gameObject);
        m_ptInfo = new PanelTween(m_MailInfo);

        m_UnreadMails = new SortedDictionary<DateTime, MailData>();
        m_ReadedMails = new SortedDictionary<DateTime, MailData>();


        TimeManager.GetInst().InitPVPMailTime(false);
    }
    #endregion

    // Use this for initialization
    void Start()
    {

    }

    void OnBackBtn(GameObject go)
    {

        AudioHelper.GetInst().PlayEffect(9);
    }

    /// <summary>
    /// 打开邮箱面板
    /// </summary>
    public void ShowPanel()
    {
        // Only requests while hidden, so repeated calls while open send nothing; the panel appears
        // when the reply reaches SwitchShow.
        if (!gameObject.activeSelf)
        {
            //请求邮箱数据
            ArrayList args = new ArrayList();
            args.Add(RoleData.m_iRoleId);
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_MAIL_GET_MAILS, args);
        }
    }

    /// <summary>
    /// 请求打开面板回调
    /// </summary>
    /// <param name="data"></param>
    public void ShowPanelServerCallBack(ByteBuffer data)
    {
        // Both collections are cleared, so each reply replaces the mailbox rather than merging
        // into it.
        m_ReadedMails.Clear();
        m_UnreadMails.Clear();

        // The field order must match the server exactly: count, then per mail id, text id, read
        // flag, date string, text, title, sender, args, keep days and attachment count, then type,
        // amount and id for each attachment.
        int c = data.readInt();
        for (int i = 0; i < c; i++)
        {
            MailData md = new MailData();
            string mailID = data.readUTF();
            int mailTextID = data.readInt();
            bool isRead = data.readBoolean();
            // DateTime.Parse throws on an unparseable string, which aborts the whole callback
            // before the list is redrawn.
            DateTime dt = DateTime.Parse(data.readUTF());  // 玩家收到邮件的时间 yyyy-MM-dd HH:mm:SS
            string text = data.readUTF();
            string title = data.readUTF();
            string sender = data.readUTF();
            string args = data.readUTF();
            int keepDay = data.readInt();

            md.Init(mailID, mailTextID, isRead, dt, text, title, sender, args, keepDay);

            int attachSize = data.readInt();  // 后附件的数目
            for (int j = 0; j < attachSize; j++)
            {
                int attachType = data.readInt();
                int attachNum = data.readInt();
                int attachID = data.readInt();

                // Heroes and items are stored by attachment id; every other type is a resource
                // keyed by its type, and its id is ignored.
                if (attachType == (int)ResType.HERO || attachType == (int)ResType.ITEM)  // 道具
                {
                    md.AddItem(attachID, attachNum);

                }
                else    // 资源
                {
                    md.AddRes(attachType, attachNum);
                }
            }

            // 根据读取信息分开存储
            if (isRead)
            {
                // Keys must be unique, so equal timestamps are pushed forward 1 ms at a time:
                // three mails at 10:00:00 become 10:00:00.000, .001 and .002, and all three are
                // kept.
                while (m_ReadedMails.ContainsKey(dt))
                {
                    dt = dt.AddMilliseconds(1);
                }

                m_ReadedMails.Add(dt, md);
            }
            else
            {
                while (m_UnreadMails.ContainsKey(dt))
                {
                    dt = dt.AddMilliseconds(1);
                }

                m_UnreadMails.Add(dt, md);

            }
        }

        PrintMailsList();
    }

    /// <summary>
    /// 读取邮件
    /// </summary>
    public void ReadMail()
    {
        ArrayList args = new ArrayList();
        args.Add(RoleData.m_iRoleId);
        args.Add(m_OpeningMailData.m_MailID);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_MAIL_READ, args);
    }

    /// <summary>
    /// 读取邮件回调
    /// </summary>
    /// <param name="data"></param>
    public void ReadMailServerCallBack(ByteBuffer data)
    {
        // On failure the rest of the buffer is left unread and nothing changes.
        bool isSuccess = data.readBoolean();  // 是否读取成功

        if (!isSuccess)
            return;

        string mailID = data.readUTF();  // 成功读取邮件的唯一ID
        // Linear search by mail id; the break after Remove is required, because changing a
        // SortedDictionary during foreach makes the next step of the enumeration throw.
        foreach (KeyValuePair<DateTime, MailData> kpv in m_UnreadMails)
        {
            if (kpv.Value.m_MailID == mailID)
            {
                // Mails flagged delete-after-read are dropped from both collections rather than
                // moved to the read list.
                if (!kpv.Value.m_IsDeleteAfterRead)
                {
                    kpv.Value.m_IsRead = true;

                    // The mail keeps its received time as its key and gets the same 1 ms collision
                    // bump used during loading.
                    DateTime tempDt = kpv.Key;
                    while (m_ReadedMails.ContainsKey(tempDt))
                    {
                        tempDt = tempDt.AddMilliseconds(1);
                    }

                    m_ReadedMails.Add(tempDt, kpv.Value);
                }

                m_UnreadMails.Remove(kpv.Key);
                break;
            }
        }

        // 资源
        int diamondNum = data.readInt();
        // The seven resource values are read even when no unread mail matched the id, so the
        // buffer position stays in step.
        int coinNum = data.readInt();
        int reinNum = data.readInt();
        int heroSoulNum = data.readInt();
        int expirenceNum = data.readInt();
        int reputationNum = data.readInt();
        int pvpTokenNum = data.readInt();

        RoleResData.SetCount(ResType.DIAMOND, diamondNum);  //钻石
        RoleResData.SetCount(ResType.COIN, coinNum);  // 金币数
        RoleResData.SetCount(ResType.STRENTH, reinNum);  // 体力
        RoleResData.SetCount(ResType.FOOD, heroSoulNum);  // 侠魂
        RoleResData.SetCount(ResType.EXP, expirenceNum);  // 经验
        RoleResData.SetCount(ResType.REPUTATION, reputationNum);    // 声望
        RoleResData.SetCount(ResType.PVP_TOKEN, pvpTokenNum);  // PVPtoken

        // 道具
        int itemCount = data.readInt();
        // Each call is handed the shared buffer, so the hero count below is read from wherever
        // these calls leave the position.
        for (int i = 0; i < itemCount; i++)
        {
            ItemService.AddItemInfo(data, null, null, null, false);
        }

        // 武将
        int heroCount = data.readInt();
        for (int i = 0; i < heroCount; i++)
        {
            HeroService.AddHeroInfo(data, false, false, 0, false, false);
        }

        // The list is redrawn from the updated dictionaries, then the red dot is cleared if
        // nothing unread remains.
        PrintMailsList();
        CheckMailsRead();
    }

    /// <summary>
    /// 打印列表
    /// </summary>
    void PrintMailsList()
    {
        // Read mails are appended before unread ones, each group in ascending date order.
        m_MailsList.Clear();
        m_MailsList.SetOrder(false);

        int index = 0;
        foreach (KeyValuePair<DateTime, MailData> kpv in m_ReadedMails)
        {
            PrintMail(kpv.Value, index);
            index++;
        }

        foreach (KeyValuePair<DateTime, MailData> kpv in m_UnreadMails)
        {
            PrintMail(kpv.Value, index);
            index++;
        }

        // Hides any open overflow dialog and switches from the detail view back to the list.
        m_OverFlow.SetActive(false);
        SwitchShow(true);

    }

    void PrintMail(MailData md, int index)
    {
        GameObject mail = m_MailsList.Append();

        mail.GetComponent<Mail>().Init(md);
    }

    /// <summary>
    /// Stores the mail as the one being opened; OnGetBtn and ReadMail act on it until another mail
    /// is opened.
    /// </summary>
    public void ShowMailInfo(MailData md)
    {
        m_OpeningMailData = md;

        string desText;
        // A mail with its own title uses its own text; otherwise the text comes from the
        // Lan_Mail_Client table by text id, and args split on ';' fill the placeholders, so args
        // "3;Gold" make {0} = 3 and {1} = Gold.
        if (md.m_Title != string.Empty)
        {
            desText = md.m_Text;
        }
        else
        {
            desText = ConfigData.GetValue("Lan_Mail_Client", m_OpeningMailData.m_MailTextID.ToString(), "Content");
            if (m_OpeningMailData.m_Args != string.Empty)
                desText = string.Format(desText, m_OpeningMailData.m_Args.Split(';'));
        }

        // Invoked by name after 0.1 s, so renaming ResizeDesCollider breaks this call without a
        // compile error.
        Invoke("ResizeDesCollider", 0.1f);

        // Attachment views are built only for unread mails.
        if (!md.m_IsRead)
        {
            int count = 0;
            foreach (KeyValuePair<int, int> kpv in md.m_ResDic)
            {
                GameObject res = GameObject.Instantiate(m_MailRes);
                MailRes tempMR = res.GetComponent<MailRes>();

                tempMR.Init(kpv.Key, kpv.Value);
                res.transform.localScale = Vector3.one;

                count++;
            }

            // Items are counted down from the last slot, so with 7 items the first one gets count
            // 6: row 1, column 1, x = -252 + 126 × 1 = -126.
            count = md.m_ItemDic.Count - 1;
            foreach (KeyValuePair<int, KeyValuePair<int, int>> kpv in md.m_ItemDic)
            {
                GameObject item = GameObject.Instantiate(m_MailItem);
                MailItem tempMI = item.GetComponent<MailItem>();

                // 设置初始坐标
                item.transform.localScale = Vector3.one;
                int row = count / 5;
                int col = count % 5;
                float x = m_MailLeft2 + m_MailPerX2 * col;
                // 更新坐标--未使用
                count--;
            }
        }

        SwitchShow(false);
    }

    void ResizeDesCollider()
    {
    }

    /// <summary>
    /// For an unread mail, claiming first checks hold limits; a mail already read just goes to the
    /// close handler.
    /// </summary>
    public void OnGetBtn(GameObject go)
    {
        if (!m_OpeningMailData.m_IsRead)
        {
            AudioHelper.GetInst().PlayEffect(14);

            Dictionary<ItemInfo, int> itemDic = new Dictionary<ItemInfo, int>();
            foreach (KeyValuePair<int, KeyValuePair<int, int>> kpv in m_OpeningMailData.m_ItemDic)
            {
                // Attachment ids with no local item info are skipped and never cause the overflow
                // dialog.
                ItemInfo templocalItemInfo = ItemData.GetLocalItemInfo(kpv.Value.Key);
                if (templocalItemInfo != null)// 已有的
                {
                    // The player's owned-item info is preferred, so iHaveNum reflects the real
                    // stock when the item is held.
                    ItemInfo ItemInfo = ItemData.GetItemInfo(kpv.Value.Key);
                    if (ItemInfo != null)
                    {
                        templocalItemInfo = ItemInfo;
                    }

                    // Surplus is stock plus incoming minus limit: holding 95 with a limit of 100
                    // and receiving 10 gives 5, which is listed.
                    int num = templocalItemInfo.iHaveNum + kpv.Value.Value - templocalItemInfo.iLimitNum;
                    if (num > 0)
                    {
                        itemDic.Add(templocalItemInfo, num);
                    }
                }
            }

            // Any surplus shows the dialog and waits for OnOKBtn; otherwise the claim request is
            // sent right away.
            if (itemDic.Count > 0)
            {
                ShowOverFlow(itemDic);
            }
            else
            {
                ReadMail();
            }
        }
        else
        {
            OnCloseInfoBtn(go);
        }
    }

    void ShowOverFlow(Dictionary<ItemInfo, int> ls)
    {
        m_OverFlow.SetActive(true);
        // The list is cleared before filling, so reopening the dialog does not duplicate entries.
        m_OverFlowList.Clear();

        foreach (KeyValuePair<ItemInfo, int> kpv in ls)
        {
            GameObject go = m_OverFlowList.Append();
            BagItem item = go.GetComponent<BagItem>();
            item.SetInfo(kpv.Key.iListID, kpv.Key.sIcon, kpv.Key.sIconBg, kpv.Key.iQuality, kpv.Value, kpv.Key.iFormatIndex);
        }

        m_OverFlowList.Show();
    }

    void OnOKBtn(GameObject go)
    {
        ReadMail();
        m_OverFlow.SetActive(false);
    }

    void OnCancelBtn(GameObject go)
    {
        m_OverFlow.SetActive(false);
    }

    /// <summary>
    ///  切换显示
    /// </summary>
    /// <param name="state"></param>
    public void SwitchShow(bool state)
    {
        gameObject.SetActive(true);
        m_MailInfo.SetActive(!state);
        m_MailsList.Show(state);
    }

    void OnCloseInfoBtn(GameObject go)
    {
    }

    #region 服务器返回
    /// <summary>
    /// 服务器pvp邮件回调
    /// </summary>
    public static void OnPVPMailTime()
    {
        //更新邮箱数据
        ArrayList args = new ArrayList();
        args.Add(RoleData.m_iRoleId);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_MAIL_PVP, args);
    }

    #endregion
    #region 红点显示
    /// <summary>
    /// Uses the same MainPanel red-dot slot (3) that CheckMailsRead clears.
    /// </summary>
    public static void UpdateRedPoint(bool isShow)
    {
        BaseData.ChangeRedState(PanelID.MainPanel, 3, isShow);
    }

    void CheckMailsRead()
    {
        // Only clears the dot; this method never turns it on.
        if (m_UnreadMails.Count == 0)
        {
            BaseData.ChangeRedState(PanelID.MainPanel, 3, false);
        }
    }
    #endregion
}
