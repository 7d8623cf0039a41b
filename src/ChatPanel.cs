/*
 * Runs the in-game chat window for three channels: world, family and private. Received messages go
 * through HandleReceiveMsg into static per-channel lists. UpdateItem rebuilds pooled ChatItem rows
 * for the selected tab, and OnSendFun validates input before SendMsgToGas sends it over the long
 * connection. Awake caches config values, wires the buttons and reconnect events, then hides the
 * panel. ShowInfo is the entry point: it slides the panel in, picks a tab from the red-dot flags
 * and resumes the world cooldown. Messages, red-dot flags, the tab index and the remaining
 * cooldown are static, so they outlive any one panel instance; inst points at the live one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameLogic.Load;
using Assets.Code.UI.Common;

public class ChatPanel : MonoBehaviour
{
    /// <summary>
    /// 频道页签 (m_BtnIndex)
    /// </summary>
    public enum enumBtn
    {
        /// <summary>
        /// These values match m_BtnIndex and index m_SelectBtn, m_ChannelRed, m_TabLbl and _RedArr.
        /// </summary>
        World = 0,
        Family = 1,
        Private = 2,
    }

    /// <summary>
    /// One chat line, stored by value in the static channel lists.
    /// </summary>
    public struct MessageInfo
    {
        public int iPlayerID;//Player ID
        public string sName;//Player名字
        public int iLevel;//Player等级
        public int iPhoto;//Player头像
        public string sMsg;//聊天内容
        public string sTime;//发言时间
        public int iVIP;//Player的VIP等级
        public string sDescribe;//属性类
        public string sToPlayerName;//对谁说的
        /// <summary>
        /// Parameters are ordered photo before level, the same order HandleReceiveMsg reads them
        /// from the buffer, so keep both in step.
        /// </summary>
        public MessageInfo(int iPlayer, int photo, int level, int vip, string des, string name, string time, string msg,string sToName)
        {
            iPlayerID = iPlayer;
            sName = name;
            iLevel = level;
            iPhoto = photo;
            sMsg = msg;
            sTime = time;
            iVIP = vip;
            sDescribe = des;
            sToPlayerName = sToName;
        }
    }

    public Button[] m_SelectBtn;//Select Btn 0：世界，1：公会，2：私聊
    /// <summary>
    /// Static, so the last tab persists between panel instances; CheckMsg, SendMsgToGas and
    /// RunCoolSec all branch on it.
    /// </summary>
    public static int m_BtnIndex = 0;//0：世界，1：公会，2：私聊
    public Button m_CloseBtn;
    public Button m_SendBtn;
    public Text m_SendLbl;

    /// <summary>
    /// Each list is trimmed to its newest 30 entries by HandleMaxSize when a message is received.
    /// </summary>
    public static List<MessageInfo> _PrivateMsgList = new List<MessageInfo>();
    public static List<MessageInfo> _WorldMsgList = new List<MessageInfo>();
    public static List<MessageInfo> _FamilyMsgList = new List<MessageInfo>();
    /// <summary>
    /// Pool of row objects reused across tabs; Awake clears it so a new panel instance does not
    /// reuse rows from an earlier one.
    /// </summary>
    private static List<ChatItem> _ChatItemList = new List<ChatItem>();

    public ChatItem m_ChatItem;//Msg Item
    public ChatNPCPanel m_NPCPanelObj;//聊天界面PanelObj
    public ScrollRect m_SVPanelObj;//Msg Scroll Rect
    public Scrollbar m_ScrollBar;//滚动条
    public GameObject m_ParentObj;//聊天父节点，需要生成子对象的父节点
    public GameObject[] m_ChannelRed;//小红点 0：世界，1：公会，2：私聊
    public Text[] m_TabLbl;//3个选项卡文本，0：世界，1：公会，2：私聊

    public GameObject m_PayObj;//组里World对象
    public Text m_CountLblPay;//收费次数
    public InputField m_InputPay;
    public Text m_PayPlaceholder;
    public Text m_CostLblPay;//收费金额

    public GameObject m_CostObj;//收费对象
    public GameObject m_FreeObj;//私聊对象
    public Text m_HelpLblFree;//提示
    public InputField m_InputFree;
    public Text m_FreePlaceholder;

    public GameObject m_OtherObj;//公会
    public InputField m_InputOther;
    public Text m_OtherPlaceholder;

    public GameObject Anim;//聊天动画
    public GameObject Mask;
    public GameObject m_MainUIObj;//主节点

    private Color _TabCommonC = new Color(214f / 255, 155f / 255, 86f / 255);
    private Color _TabChooseC = Color.white;
    /// <summary>
    /// Local X positions for the slide-in and slide-out tween; ResetPoint widens both on screens
    /// wider than the reference.
    /// </summary>
    private Vector3 DisplayPoint = new Vector3(-290, 0, 0);
    private Vector3 HidePoint = new Vector3(-1053, 0, 0);
    public SCR_AdaptList m_AdaptList;

    /// <summary>
    /// Points at the current tab's input field, set in ChangeTab; OnSendFun reads it, so a tab must
    /// be chosen before sending.
    /// </summary>
    private InputField Input_Command;

    //组装数据
    private static int _iWorldFree = -1;//世界发言免费次数
    /// <summary>
    /// -1 means not yet read from config; Awake loads it once per process.
    /// </summary>
    private static int _iCoolSec = 15;//世界发言冷却时间
    /// <summary>
    /// Seconds left before the next world message, decremented by RunCoolSec; together with
    /// _startTime it lets the cooldown continue while the panel is closed.
    /// </summary>
    private static int _iLastSec = 0;//距离下次发言剩余时间
    /// <summary>
    /// "-1" is the not-yet-loaded sentinel, mirroring _iWorldFree.
    /// </summary>
    private static string _sWorldPay = "-1";//世界发言收费
    private static int _iWorldPay = 0;//所需花费
    private bool _bItemGo;//true有子对象

    /// <summary>
    /// Stamped in ClosePanel; HandleCoolSec(true) subtracts the time elapsed since then.
    /// </summary>
    private static DateTime _startTime;//冷却开始时间

    public static bool m_bNewMsg = false;//私聊显示新消息
    public static string m_sNewMsg = string.Empty;//新消息内容

    public static ChatPanel inst;
    private static string _ToPlayerName = string.Empty;
    /// <summary>
    /// Instance field, so a fresh panel starts with no private target, while _ToPlayerName is
    /// static and keeps the last value.
    /// </summary>
    private int _ToPlayerID = 0;//0：世界；其他：私聊
    /// <summary>
    /// Set for a channel whenever a message arrives on it; cleared when that tab is opened or
    /// refreshed.
    /// </summary>
    private static bool[] _RedArr = new bool[3];//红点记录数组

    public static ChatPanel GetInst(){
        return inst;
    }

    /// <summary>
    /// Also clears the forbid list and the new-message flags, but leaves _RedArr and the cooldown
    /// untouched.
    /// </summary>
    public static void ClearCache()
    {
        _WorldMsgList.Clear();
        _FamilyMsgList.Clear();
        _PrivateMsgList.Clear();
        RoleData.m_ChatForbidList.Clear();
        ChatPanel.m_bNewMsg = false;
        ChatPanel.m_sNewMsg = string.Empty;
    }

    void OnDestroy()
    {
        // Unsubscribes what Awake subscribed so ConnectLong does not call into a destroyed panel.
        ConnectLong.GetInst().ReconnectFunc -= Reconnect;
        ConnectLong.GetInst().ConnectedFunc -= Connected;
        RoleData.ChatUpdateMes = 0;
        inst = null;
    }

    void Awake()
    {
        inst = this;
        if (_iWorldFree == -1)
        {
            // int.Parse throws if the config value is not an integer.
            _iWorldFree = int.Parse(ConfigData.GetValue("InitValues_Common", "CHAT_WORLD_FREE", "Value"));
        }
        if (_sWorldPay == "-1")
        {
            _sWorldPay = ConfigData.GetValue("InitValues_Common", "CHAT_WORLD_COST", "Value");
            _iWorldPay = int.Parse(_sWorldPay);//所需花费
        }
        _bItemGo = true;
        _ChatItemList.Clear();

        for (int i = 0; i < m_SelectBtn.Length; ++i)
        {
            // Every tab button shares one handler; OnSelectFun tells them apart by comparing the
            // clicked GameObject.
            EventTriggerListener.Get(m_SelectBtn[i].gameObject).onClick = OnSelectFun;
        }
        EventTriggerListener.Get(m_CloseBtn.gameObject).onClick = ClosePanel;
        EventTriggerListener.Get(m_SendBtn.gameObject).onClick = OnSendFun;
        EventTriggerListener.Get(Mask).onClick = ClosePanel;
        m_HelpLblFree.text = ConfigData.GetStaticText("14010");
        for (int i = 0; i < m_ChannelRed.Length; ++i)
        {
            m_ChannelRed[i].SetActive(false);
        }

        // Paired with the removals in OnDestroy.
        ConnectLong.GetInst().ReconnectFunc += Reconnect;
        ConnectLong.GetInst().ConnectedFunc += Connected;

        // Runs before HidePoint is applied, so the hidden position already includes the
        // wide-screen shift.
        ResetPoint();
        // The panel starts inactive; ShowInfo activates it.
        this.gameObject.SetActive(false);
        m_MainUIObj.transform.localPosition = HidePoint;

        m_TabLbl[0].text = ConfigData.GetStaticText("80229");
        m_TabLbl[1].text = ConfigData.GetStaticText("80230");
        m_TabLbl[2].text = ConfigData.GetStaticText("80231");
        m_PayPlaceholder.text = ConfigData.GetStaticText("80232");
        m_FreePlaceholder.text = ConfigData.GetStaticText("80232");
        m_OtherPlaceholder.text = ConfigData.GetStaticText("80232");
    }

    /// <summary>
    /// Colours the chosen label white and the rest with the common colour, then swaps the chosen
    /// button's sprite through OnSelectBtnBg.
    /// </summary>
    private void ResetTabColor(int index)
    {
        for (int i = 0; i < 3; ++i)
        {
            m_TabLbl[i].color = (i == index) ? _TabChooseC : _TabCommonC;
            OnSelectBtnBg(m_SelectBtn[index].GetComponent<Image>());
        }
    }

    /// <summary>
    /// Chooses the tab to open. If exactly one channel is flagged, that tab opens and its dot is
    /// cleared. With none or several flagged, the world tab opens and every flagged dot stays lit.
    /// Example: {false,true,false} opens tab 1; {true,true,false} opens tab 0, and ChangeTab then
    /// clears dot 0.
    /// </summary>
    private void SetRedPoint()
    {
        int count = 0;
        int index = -1;
        for (int i = 0; i < 3; ++i)
        {
            if (_RedArr[i])
            {
                count += 1;
                index = i;
                m_ChannelRed[i].SetActive(true);
            }
        }

        m_BtnIndex = 0;
        if (count == 1)
        {
            m_BtnIndex = index;
            m_ChannelRed[index].SetActive(false);
        }

        ResetTabColor(m_BtnIndex);//选中选项卡
    }

    public void ShowInfo()
    {
        // Order matters: SetRedPoint sets m_BtnIndex before ChangeTab builds rows, and
        // HandleCoolSec(true) deducts the time the panel was closed.
        Show(true);
        m_SendBtn.interactable = true;
        SetRedPoint();//设置红点
        ChangeTab();//选择tab
        HandleCoolSec(true);
        HandleWorldPay();
        MainScenePanel.GetInst().ChatLight(false);
        m_bNewMsg = false;
    }

    private void Show(bool isShow)
    {
        // Showing records the panel with CSUISkipMgr. Hiding tweens out over 0.3s and calls Close
        // after the same delay, so the slide finishes before the UI state is restored.
        if (isShow)
        {
            this.gameObject.SetActive(isShow);
            CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);

            m_MainUIObj.transform.DOLocalMove(DisplayPoint, 0.3f);
        }
        else
        {
            m_MainUIObj.transform.DOLocalMove(HidePoint, 0.3f);
            Invoke("Close", 0.3f);
        }
    }

    private void ResetPoint()
    {
        Vector2 screenSize = SCR_ScreenFit.GetInst().ScreenSize;
        Vector2 RefSize = SCR_ScreenFit.GetInst().ReferenceScreenSize;
        // Shifts both points left by half the extra width. Example: screen width 1600 with
        // reference 1334 gives 133, so display becomes -423 and hide -1186. Only Awake calls this,
        // on freshly initialised fields, so the shift is not applied twice.
        if (screenSize.x > RefSize.x)
        {
            DisplayPoint = new Vector3(DisplayPoint.x - (screenSize.x - RefSize.x) / 2, DisplayPoint.y, 0);
            HidePoint = new Vector3(HidePoint.x - (screenSize.x - RefSize.x) / 2, HidePoint.y, 0);
        }
    }

    private void ClosePanel(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);

        // Stops the countdown and records the time so reopening can deduct elapsed seconds instead
        // of pausing the cooldown.
        CancelInvoke("RunCoolSec");//停止冷却CD
        _startTime = System.DateTime.Now;//保存退出的时间
        Show(false);
    }

    //选项卡点击
    private void OnSelectFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(18);

        int index = -1;
        if (obj == m_SelectBtn[0].gameObject){
            index = 0;
        }
        else if (obj == m_SelectBtn[1].gameObject){
            index = 1;
        }
        else if (obj == m_SelectBtn[2].gameObject){
            index = 2;
        }

        // Clicking the current tab does nothing, so its typed text is kept.
        if (m_BtnIndex != index)
        {
            m_BtnIndex = index;
            ResetTabColor(m_BtnIndex);
            ChangeTab();
        }
    }

    /// <summary>
    /// 中间界面点击出回复菜单，选择私聊
    /// </summary>
    public void PrivateTalk(int iPlayerID,string sToName)
    {
        // Stores the private target; ChangeTab shows _ToPlayerName in the help label while this ID
        // is non-zero.
        _ToPlayerID = iPlayerID;
        _ToPlayerName = sToName;

        m_BtnIndex = 2;
        ResetTabColor(2);
        ChangeTab();
    }

    //选项卡转换
    private void ChangeTab()
    {
        // Opening a tab clears its red dot and flag.
        m_ChannelRed[m_BtnIndex].SetActive(false);
        _RedArr[m_BtnIndex] = false;

        // Only the private channel shows the free input group; world uses the pay group and family
        // the other group.
        bool bFree = m_BtnIndex == 2;//是否是私聊（免费）
        m_PayObj.SetActive(m_BtnIndex == 0);
        m_OtherObj.SetActive(m_BtnIndex == 1);
        m_FreeObj.SetActive(bFree);

        if (bFree)
        {
            if (_ToPlayerID != 0)
            {
                m_HelpLblFree.text = _ToPlayerName;
            }
            else
            {
                m_HelpLblFree.text = ConfigData.GetStaticText("14010");
            }
        }

        Input_Command = bFree ? m_InputFree : (m_BtnIndex == 1 ? m_InputOther : m_InputPay);//当前输入框
        Input_Command.text = string.Empty;//清空输入内容

        // On the world tab with a cooldown running, the label shows the remaining seconds; with
        // none running, the label text is left as it is.
        if (m_BtnIndex != 0)//把发言按钮中的倒计时还原为"发送"
        {
            m_SendLbl.text = ConfigData.GetStaticText("14011");
        }
        else if (_iLastSec > 0)
        {
            m_SendLbl.text = _iLastSec.ToString();
        }

        UpdateItem();
    }

    //跳转到购买金币界面
    private void BuyGold()
    {
        // UI state is saved before the panel hides and records itself as closed, so the purchase
        // flow can restore it later.
        CSUISkipMgr.f_instance.BeginSaveUIState();

        this.gameObject.SetActive(false);

        CSUISkipMgr.f_instance.RecordClosedUI(this.gameObject);

        PlayerMoneyInfo.f_instance.IsShow(true);
        PlayerMoneyInfo.f_instance.CloseAddBtn();
        BuyDiamond.GetInst().ShowPanel();
    }

    //检查CD
    private bool CheckCold()
    {
        // Returns true while free world uses remain. Otherwise it returns false only when gold is
        // below the cost and ApplicationEntry.bPay is set, after offering a box whose confirm runs
        // BuyGold. Example: free 3, used 3, cost 10, gold 5 gives false with the prompt.
        if (_iWorldFree > RoleData.m_iChatWorldUseCount)
        {
            return true;
        }
        else if (RoleData.GoldNum < _iWorldPay && ApplicationEntry.bPay)//看钱够不够
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60021"), BuyGold, 0);
            return false;
        }
        return true;
    }


    //计算世界发言花费
    private void HandleWorldPay()
    {
        // Example: 5 free uses with 2 spent shows the formatted count 3; at 5 spent, the cost
        // group with _sWorldPay is shown instead.
        bool bFree = _iWorldFree > RoleData.m_iChatWorldUseCount;//免费
        m_CountLblPay.gameObject.SetActive(bFree);
        m_CostObj.SetActive(!bFree);
        if (bFree)
        {
            m_CountLblPay.text = string.Format(ConfigData.GetStaticText("14000"), _iWorldFree - RoleData.m_iChatWorldUseCount);
        }
        else
        {
            m_CostLblPay.text = _sWorldPay;
        }
    }

    /// <summary>
    /// 发言按钮点击
    /// </summary>
    private void OnSendFun(GameObject obj)
    {
        // Checks run in order: role level at least 5, world cooldown, family membership,
        // whitespace-only text, then CheckMsg and the world cost.
        if (RoleData.RoleLv < 5)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("70024"), null, 2);
            return;
        }

        if (m_BtnIndex == 0 && _iLastSec > 0)//世界發言、還未到下次發言時間
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("14002"), null, 2);
            return;
        }

        if (m_BtnIndex == 1 && !LegionData.m_bHaveLegion)//軍團聊天、沒軍團
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("14024"), null, 2);
            return;
        }

        string command = Input_Command.text;

        // FiltrationStr also returns true for empty text, so empty input gets this message.
        if (FiltrationStr(command))
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("70028"), null, 2);
            return;
        }

        bool bWorld = (m_BtnIndex == 0);
        if (CheckMsg(command))//字符串检查
        {
            // The private and family channels skip the cost check.
            if (!bWorld || CheckCold())//如果是世界喊话
            {
                bool bFree = _iWorldFree > RoleData.m_iChatWorldUseCount;
                // A paid world message asks for confirmation first. The lambda captures command,
                // so the text read here is what gets sent.
                if (!bFree && bWorld)
                {
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("14001"), () =>
                    {
                        SendMsgToGas(command, bWorld, bFree);
                    }, 0);
                }
                else
                {
                    SendMsgToGas(command, bWorld, bFree);
                }
            }
        }

        // Reached whenever the first four checks pass, even if CheckMsg or CheckCold then reject
        // the message.
        AudioHelper.GetInst().PlayEffect(92);
    }

    private void SendMsgToGas(string str, bool bWorld, bool bFree)
    {
        Input_Command.text = string.Empty;//清空输入内容
        if (bWorld)
        {
            m_InputPay.text = string.Empty;//清空输入内容（以免检查的时候再读取这些字符串）
            // World messages carry the free flag alongside the text.
            CommonCommand.ExecuteLong(Client2ServerList.GetInst().C2S_CHAT_WORLD_MSG, new ArrayList() { str, bFree });
        }
        else if (m_BtnIndex == 1)
        {
            m_InputOther.text = string.Empty;//清空输入内容
            CommonCommand.ExecuteLong(Client2ServerList.GetInst().C2S_CHAT_FAMILY_MSG, new ArrayList() { str });
        }
        else if (m_BtnIndex == 2)
        {
            // A private send to a player in the forbid list is aborted with a message, and the
            // input text is kept.
            for (int i = 0; i < RoleData.m_ChatForbidList.Count; i++)
            {
                if (RoleData.m_ChatForbidList[i].iPlayerID == _ToPlayerID)
                {
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("14014"), null, 2);
                    return;
                }
            }
            m_InputFree.text = string.Empty;//清空输入内容
            CommonCommand.ExecuteLong(Client2ServerList.GetInst().C2S_CHAT_PRIVATE_MSG, new ArrayList() { _ToPlayerID, str });
        }
        // Send stays disabled until HandleNewMsg sees the player's own message, HandleSendWorld
        // runs, Connected fires or ShowInfo reopens the panel.
        m_SendBtn.interactable = false;
    }

    private bool CheckMsg(string msg)
    {
        // The private channel needs a target chosen through PrivateTalk first.
        if (m_BtnIndex == 2 && _ToPlayerID == 0)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("14003"), null, 2);
            return false;
        }

        if (msg.Length == 0)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("14006"), null, 1);
            return false;
        }

        // The limit counts UTF-16 chars: 45 passes, 46 is rejected.
        if (msg.Length > 45)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("14007"), null, 1);
            return false;
        }

        if (msg.Contains("\n"))
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("14008"), null, 1);
            return false;
        }

        if (!CheckFilter(msg))//不能含屏蔽字
        {
            return false;
        }
        return true;
    }

    private bool CheckFilter(string msg)
    {
        // Scans every row of the client filter table; the first filter text found in the message
        // rejects it and names that text in the box.
        foreach (KeyValuePair<string, ConfigRow> kv in ConfigData.GetValue("Lan_MsgFilter_Client").m_Data)
        {
            string filter = kv.Value.GetValue("Filter");
            if (msg.Contains(filter))
            {
                msg = msg.Replace(filter, "*");//把屏蔽字替换掉
                MsgBoxPanel.GetInst().ShowInfo(string.Format(ConfigData.GetStaticText("14009"), kv.Value.GetValue("Filter")), null, 1);
                return false;
            }
        }
        return true;
    }

    //一个list中多于30条的,从头给它删掉
    private static void HandleMaxSize(List<MessageInfo> list)
    {
        // The count is taken before the loop because RemoveAt shrinks the list. Example: 33
        // entries removes 3 from the front, leaving the newest 30; 30 or fewer removes nothing.
        int iCount = list.Count;
        for (int i = 0; i < iCount - 30; ++i)
        {
            list.RemoveAt(0);
        }
    }



    /// <summary>
    /// 更新Item
    /// </summary>
    private void UpdateItem()
    {
        int count = 0;
        List<MessageInfo> localList = m_BtnIndex == 0 ? _WorldMsgList : (m_BtnIndex == 1 ? _FamilyMsgList : _PrivateMsgList);
        int iCount = localList.Count;//传过来应该显示的数量
        int itemCount = _ChatItemList.Count;//已经有的item数量
        m_ScrollBar.value = 0;//设置为0到底部现实（加载item里面）

        // With no messages, all pooled rows are hidden and the layout list is left as it is.
        if (iCount == 0)//没数据，就全隐藏
        {
            count = 0;
            for (; count < itemCount; ++count)
                _ChatItemList[count].gameObject.SetActive(false);
            return;
        }

        // Rebuilt each time so RefreshPos lays out only this tab's visible rows, in message order.
        m_AdaptList._lstItem.Clear();

        // Existing rows are reused through ChangeItemInfo; the loop below only runs when the pool
        // is empty.
        if (itemCount > 0)
        {
            ChangeItemInfo(iCount, itemCount, localList);
            SCR_AdaptList.RefreshPos(m_AdaptList.gameObject);
            // The short delay lets the layout settle before scrolling to the bottom.
            Invoke("ChangeValue", 0.1f); //滚动到底部显示
            return;
        }
        //如果item不够，就add一个item出来
        count = 0;
        for (; count < iCount; ++count)
        {
            ChatItem chatItem = GameObject.Instantiate(m_ChatItem);
            InitChatItem(chatItem.gameObject, count);
            chatItem.SetInfo(m_BtnIndex, localList[count].iPlayerID, localList[count].iLevel, localList[count].iVIP
                , localList[count].iPhoto, localList[count].sName, localList[count].sMsg, localList[count].sTime, localList[count].sToPlayerName);
            _ChatItemList.Add(chatItem);
            chatItem.m_iIndex = count;

            // Own messages get the private or world self layout, depending on the tab; everyone
            // else's get the other layout.
            chatItem.ChangeItemSize(localList[count].iPlayerID == RoleData.m_iRoleId ? (m_BtnIndex == 2 ? chatItem.m_PrivateObj : chatItem.m_WorldObj) : chatItem.m_OtherObj);

            m_AdaptList._lstItem.Add(chatItem.gameObject);
        }
        SCR_AdaptList.RefreshPos(m_AdaptList.gameObject);
        Invoke("ChangeValue", 0.1f); //滚动到底部显示

    }

    //滚动到底部显示
    void ChangeValue()
    {
        m_ScrollBar.value = 0;
    }

    /// <summary>
    /// 显示数据多
    /// </summary>
    private void ChangeItemInfo(int iCount, int iTotalItem, List<MessageInfo> list)
    {
        int count = 0;

        count = 0;
        for (; count < iCount; ++count)
        {
            // Rows are reused by position. Example: 5 rows and 8 messages reuse rows 0–4 and
            // create 3; 8 rows and 5 messages hide rows 5–7 in the last loop.
            bool isNot = (iTotalItem > count) ? true : false;
            ChatItem chatItem = (isNot) ? _ChatItemList[count] : GameObject.Instantiate(m_ChatItem);

            chatItem.SetInfo(m_BtnIndex, list[count].iPlayerID, list[count].iLevel, list[count].iVIP
             , list[count].iPhoto, list[count].sName, list[count].sMsg, list[count].sTime, list[count].sToPlayerName);
            if (!isNot)//需要添加
            {
                _ChatItemList.Add(chatItem);
                chatItem.m_iIndex = count;
                InitChatItem(chatItem.gameObject, count);
            }
            else if (!chatItem.gameObject.activeSelf)
            {
                chatItem.gameObject.SetActive(true);
            }
            
            chatItem.ChangeItemSize(list[count].iPlayerID == RoleData.m_iRoleId ? (m_BtnIndex == 2 ? chatItem.m_PrivateObj : chatItem.m_WorldObj) : chatItem.m_OtherObj);
            m_AdaptList._lstItem.Add(chatItem.gameObject);
        }

        //把多的object隐藏起来
        count = iCount;
        for (; count < iTotalItem; ++count)
            _ChatItemList[count].gameObject.SetActive(false);
    }

    //实例化一条记录
    private void InitChatItem(GameObject ItemObj,int nIndex)
    {
        nIndex++;
        // SetParent keeps world transform by default, so the scale is reset to one afterwards.
        ItemObj.transform.SetParent(m_ParentObj.transform);
        ItemObj.transform.localScale = Vector3.one;
        
    }

    private void HandleCoolSec(bool bOpen = false)
    {
        // On opening, subtracts the seconds since close, rounded to nearest. Example: 10 left and
        // 4.6s closed gives 5 left; 12s closed gives 0.
        if (bOpen && _iLastSec != 0)
        {
            DateTime nowTime = System.DateTime.Now;//现在的时间
            TimeSpan ts2 = nowTime - _startTime;
            int timeCount = (int)Mathf.Floor((float)ts2.TotalSeconds + 0.5f);//刚刚过去的时间

            _iLastSec = (_iLastSec < timeCount) ? 0 : (_iLastSec - timeCount);//计算剩下CD时间
        }

        if (_iLastSec > 0)
        {
            // Ticks first after 0.1s, then every second.
            InvokeRepeating("RunCoolSec", 0.1f, 1.0f);
        }
        else
        {
            m_SendLbl.text = ConfigData.GetStaticText("14011");
        }
    }

    //运行世界喊话冷却时间
    private void RunCoolSec()
    {
        // The label only changes on the world tab, but the counter decrements on every tick.
        if (m_BtnIndex == 0)//如果在世界频道就刷新值
        {
            if (_iLastSec > 0)
            {
                m_SendLbl.text = _iLastSec.ToString();
            }
            else
            {
                m_SendLbl.text = ConfigData.GetStaticText("14011");
                CancelInvoke("RunCoolSec");
            }
        }
        // Decrements after displaying, so a fresh 15 shows 15 on the first tick.
        _iLastSec--;
    }

    /// <summary>
    /// 发送世界喊话
    /// </summary>
    public void HandleSendWorld()
    {
        // Starts a full cooldown of _iCoolSec seconds, refreshes the free and cost display, and
        // re-enables send.
        _iLastSec = _iCoolSec;
        HandleCoolSec();
        HandleWorldPay();
        m_SendBtn.interactable = true;
    }

    public static void AddMsgSendToChat(string sMsg)
    {
        // A system line with player ID 0, added to the world list without a red dot or a
        // HandleMaxSize trim.
        MessageInfo room = new MessageInfo(0, 0, 0, 0, string.Empty, ConfigData.GetStaticText("81071"), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm"), sMsg, "系统1");
        _WorldMsgList.Add(room);
    }

    public static void HandleReceiveMsg(ByteBuffer data)
    {
        // The read order is fixed: channel type, four ints and four strings in constructor order,
        // then one extra int for types 1 and 3. The receiver name is taken from the static
        // _ToPlayerName at receive time.
        int iChannelType = data.readInt();
        MessageInfo room = new MessageInfo(data.readInt()//playid
            , data.readInt()//photid
            , data.readInt()//等级
            , data.readInt()//vip等级
            , data.readUTF()//品阶属性
            , data.readUTF()//名字
            , data.readUTF()//时间
            , data.readUTF()//发言
            , _ToPlayerName);//私聊对象名称

        List<MessageInfo> info = _WorldMsgList;//默认世界信息
        string sMsgType = ConfigData.GetStaticText("14016");//信息类型

        if (iChannelType == 1) //世界发言
        {
            RoleData.ChatUpdateMes = data.readInt();//世界频道最大id
        }
        else if (iChannelType == 2) //私聊
        {
            info = _PrivateMsgList;
            sMsgType = ConfigData.GetStaticText("14018");
        }
        else if (iChannelType == 3) //公会聊天
        {
            RoleData.ChatUpdateMes = data.readInt();//公会频道最大id
            info = _FamilyMsgList;
            sMsgType = ConfigData.GetStaticText("14017");
        }

        info.Add(room);
        // Preview text for the main scene, formatted as type, name, colon, message.
        m_sNewMsg = string.Format("{0}{1}:{2}", sMsgType, room.sName, room.sMsg);
        if (MainScenePanel.GetInst() != null)
        {
            MainScenePanel.GetInst().SetChatMsg(m_sNewMsg);
        }
        HandleMaxSize(info);

        // Maps server channel types to tab indexes: 1 to 0, 2 to 2, 3 to 1.
        int index = iChannelType == 1 ? 0 : (iChannelType == 2 ? 2 : 1);
        bool bPrivateNew = iChannelType == 2;
        _RedArr[index] = true;

        // Without a live panel, only private messages raise m_bNewMsg; the red flag is already
        // stored for the next SetRedPoint.
        if (ChatPanel.inst != null)
        {
            ChatPanel.inst.HandleNewMsg(index, room.iPlayerID == RoleData.m_iRoleId, bPrivateNew);
        }
        else if (bPrivateNew)
        {
            m_bNewMsg = true;
        }
    }

    public void HandleNewMsg(int index, bool bSelf, bool bPrivateNew)
    {
        // A private message while the panel is hidden only lights the main-scene indicator.
        if (!gameObject.activeSelf && bPrivateNew)
        {
            m_bNewMsg = true;//显示新消息
            MainScenePanel.GetInst().ChatLight(true);//聊天界显示小红点
            return;
        }

        // On the visible current tab, rows are rebuilt, and the player's own message re-enables
        // send. On another tab, only its dot lights.
        if (index == m_BtnIndex)
        {
            if (bSelf)
            {
                m_SendBtn.interactable = true;
            }
            _RedArr[index] = false;
            UpdateItem();
        }
        else
        {
            m_ChannelRed[index].SetActive(true);
        }
    }

    //抛出信号，断线重连开始动画loading
    public void Reconnect()
    {
        // Hides the send label behind the loading animation and blocks sending until Connected
        // reverses it.
        m_SendLbl.gameObject.SetActive(false);
        Anim.SetActive(true);
        m_SendBtn.interactable = false;
    }

    public void Connected()
    {
        m_SendLbl.gameObject.SetActive(true);
        Anim.SetActive(false);
        m_SendBtn.interactable = true;
    }

    private void OnSelectBtnBg(Image go)
    {
        for (int i = 0; i < m_SelectBtn.Length; i++)
        {
            Image image = m_SelectBtn[i].GetComponent<Image>();
            // Picks the selected sprite for the button whose Image is the passed one, and the
            // normal sprite for all others.
            image.sprite = go == image ? CSLoadAtlas.f_instance.LoadSprite(@"BattleUI/liaotianbiaoqian_xuanzhong") : CSLoadAtlas.f_instance.LoadSprite(@"BattleUI/liaotianbiaoqian_zhengchang");
        }
    }

    private void Close()
    {
        // Invoked by Show(false) after the slide-out tween.
        CSUISkipMgr.f_instance.ToLastUIState();
    }

    private bool FiltrationStr(string str)
    {
        // Returns false at the first non-space char, so only text made entirely of ' ' chars (or
        // empty) counts as blank.
        foreach (var itemstr in str)
        {
            if (itemstr != ' ')
                return false;
        }
        return true;
    }
}
