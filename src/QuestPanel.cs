/*
 * Keeps a static, id-sorted table of once and daily quests built from server packets and config
 * tables, and drives a tabbed panel that lists them next to a daily activity view and a legion
 * task list. InitAllQuests empties the table and hands the packet to UpdateAllQuests, which reads
 * a count followed by (id, value, state) triples. AddQuestData fills each kept entry from the
 * OnceQuest_Common or DailyQuest_Common row, then refreshes red points, the reminded quest and,
 * when the panel is active, the visible tab. UpdateTimeQuests moves timed quests between states 0
 * and 1 depending on whether server time falls inside their window. The table and flags are static
 * and live on while the panel is hidden; m_Inst is set in Awake, and the static paths check
 * GetInst for null before touching the UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.UI.Common;
using GameLogic.Load;

public class QuestPanel : MonoBehaviour
{
    /// <summary>
    /// Because this is a struct, m_QuestList[id] returns a copy; UpdateTimeQuests edits that copy
    /// and writes it back by removing and re-adding the key.
    /// </summary>
    public struct QuestData
    {
        public string m_ID;
        public int m_Action;
        public int m_Arg;
        public int m_Value;
        public int m_MaxValue;
        public int m_Require;
        public string m_AwardID;
        public string m_Name;
        public string m_Des;
        public string m_Icon;
        /// <summary>
        /// Entries are stored only with a state below 2; state 1 lights the red point and is listed
        /// before state 0.
        /// </summary>
        public int m_State;
        /// <summary>
        /// Set to 1 for rows found in OnceQuest_Common and 2 for DailyQuest_Common; OnRemindQuest
        /// passes it to ShowPanel as the tab number.
        /// </summary>
        public int m_QuestType;
        public bool m_IsRemind;
        /// <summary>
        /// The four time fields hold "HH-mm" strings for ids listed in QuestTime_Common and are
        /// empty for every other quest.
        /// </summary>
        public string m_AcceptTime;
        public string m_DeleteTime;
        public string m_StartTime;
        public string m_OverTime;
        public bool m_IsToday;
        public AwardData m_AwardData;
        public int m_LinkId;    
        public int m_LinkArg;   
    }

    /// <summary>
    /// Keyed by numeric quest id, so within each state group the list shows quests in ascending id
    /// order.
    /// </summary>
    static SortedDictionary<int, QuestData> m_QuestList = new SortedDictionary<int, QuestData>();
    /// <summary>
    /// Ids of all QuestTime_Common rows; UpdateAllQuests treats an empty list as not yet loaded.
    /// </summary>
    static List<int> m_TimeQuestList = new List<int>();

    public Image LivenessAward;
    /// <summary>
    /// Id shown in the top slot and the remind panel; 0 means no quest is reminded.
    /// </summary>
    public static int m_RemindQuestId = 0;
    /// <summary>
    /// Mirrors whether the top quest item is visible, so SetActive on it is only called when that
    /// visibility changes.
    /// </summary>
    static bool m_QuestSVState = true;

    public GameObject m_Panel;

    //任务
    public GameObject m_QuestPanel;
    public QuestActivity m_ActivityPanel;
    public QuestItem m_TopQuestItem;
    public Button m_BackBtn;
    public Button m_DailyBtn;
    public Text m_DailyBtnTxt;
    public Image m_DailyBtnImg;
    public GameObject m_DailyBtnRedPoint;
    public Button m_OnceBtn;
    public Text m_OnceBbtnTxt;
    public Image m_OnceBtnImg;
    public GameObject m_OnceBtnRedPoint;
    public Button m_LegionTaskBtn;
    public Text m_LegionTaskBtnTxt;
    public Image m_LegionTaskBtnImg;
    public Text m_DesTxt;
    public Text m_LegionTaskCountTxt;    
    public GameObject m_ComTipsCon;
    public Text m_ComTipsTxt;
    public UGUIList m_WList;
    public GameObject m_SV;
    public GameObject m_InfoPanel;
    public UGUIList m_InfoWList;

    public GameObject m_MailRes;
    public GameObject m_MailItem;

    public GameObject Background;

    int m_uCount;
    //军团悬赏任务
    public GameObject m_LegionTaskPanel;
    public UGUIList m_UListTask;
    /// <summary>
    /// Number of legion quests in state 2, shown against iAllTaskNum in the legion count text.
    /// </summary>
    int iTaskNum = 0;
    int iAllTaskNum = 0;
    public bool m_bIsChangeLegionQuest = false;


    /// <summary>
    /// Selected tab: 1 once quests, 2 daily activity, 3 legion tasks; stays 0 until a positive type
    /// is passed to ShowPanel.
    /// </summary>
    int m_Type = 0;

    /// <summary>
    /// Result of the most recent CheckRedPoint, cached by UpdateRedPoint for the once-tab red dot.
    /// </summary>
    static bool m_OnceQuestCanGet = false;
    static bool m_DailyQuestCanGet = false;

    public static QuestPanel m_Inst;
    public static QuestPanel GetInst()
    {
        return m_Inst;
    }

    /// <summary>
    /// Registers the singleton and fills the fixed labels and award icon from static text ids and
    /// the atlas.
    /// </summary>
    void Awake()
    {
        m_Inst = this;
        m_OnceBbtnTxt.text = ConfigData.GetStaticText("80252");
        m_DailyBtnTxt.text = ConfigData.GetStaticText("80251");
        m_LegionTaskBtnTxt.text = ConfigData.GetStaticText("80146");
        m_DesTxt.text = ConfigData.GetStaticText("80020");
        m_ComTipsTxt.text = ConfigData.GetStaticText("80024");
        LivenessAward.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/huoyuejiangli");

    }

    /// <summary>
    /// When the legion panel was left open, re-requests legion quests rather than rebuilding;
    /// otherwise rebuilds the once list with the reminded quest in the top slot, then state-1
    /// quests, then state-0 quests. Example: entries 101 (state 0), 102 (state 1), 103 (state 0)
    /// with no remind id produce rows 102, 101, 103.
    /// </summary>
    void OnEnable()
    {
        if (m_LegionTaskPanel.activeSelf && gameObject.activeSelf)
        {
            m_bIsChangeLegionQuest = true;
            LegionPanel.f_instance.GetLegionQuest();
        }
        else
        {
            Clear();
            // The top slot shows the reminded quest only while it is still in the table; otherwise
            // the slot is hidden.
            if (m_QuestList.ContainsKey(m_RemindQuestId) && !(m_QuestList[m_RemindQuestId].m_State >= 2))
            {
                m_TopQuestItem.Init(m_QuestList[m_RemindQuestId]);
                if (!m_QuestSVState)
                {
                    m_TopQuestItem.gameObject.SetActive(true);
                    m_QuestSVState = true;
                }
            }
            else if (m_QuestSVState)
            {
                m_TopQuestItem.gameObject.SetActive(false);
                m_QuestSVState = false;
            }

            foreach (KeyValuePair<int, QuestData> item in m_QuestList)
            {
                // The reminded quest is skipped here because it already sits in the top slot.
                if (item.Value.m_State == 1 && item.Key != m_RemindQuestId)
                {
                    GameObject newItem = Append();
                    if (newItem.GetComponent<QuestItem>() != null)
                    {
                        QuestItem newQuestItem = newItem.GetComponent<QuestItem>();
                        newQuestItem.Init(item.Value);
                    }
                }
            }

            foreach (KeyValuePair<int, QuestData> item in m_QuestList)
            {
                if (item.Value.m_State == 0 && item.Key != m_RemindQuestId)
                {
                    GameObject newItem = Append();
                    if (newItem.GetComponent<QuestItem>() != null)
                    {
                        QuestItem newQuestItem = newItem.GetComponent<QuestItem>();
                        newQuestItem.Init(item.Value);
                    }
                }
            }

            if (m_Type == 2)
            {
                m_ActivityPanel.ShowPanel();
            }

            m_WList.ShowOrHide(true);
        }
    }

    /// <summary>
    /// Wires the tab and back handlers, then deactivates the panel, so later openings go through
    /// OnEnable.
    /// </summary>
    void Start()
    {
        EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnBackBtn;
        EventTriggerListener.Get(m_DailyBtn.gameObject).onClick = OnDailyBtn;
        EventTriggerListener.Get(m_OnceBtn.gameObject).onClick = OnOnceBtn;
        EventTriggerListener.Get(m_LegionTaskBtn.gameObject).onClick = OnLegionTaskBtn;
        EventTriggerListener.Get(Background).onClick = OnGetBtn;
        m_InfoPanel.SetActive(false);
        m_WList.gameObject.SetActive(true);
        gameObject.SetActive(false);
        // Computes the reminded quest once at start so the remind panel has content before any
        // quest packet arrives.
        UpdateRemindQuest();
    }

    

    public void OnBackBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);
        CloseInfo();
        ClosePanel();
    }
    void ClosePanel()
    {
        CSUISkipMgr.f_instance.ToLastUIState();
    }
    void OnDailyBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(18);
        ShowPanel(2);
    }
    void OnOnceBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(18);
        ShowPanel(1);
    }

    /// <summary>
    /// Does not switch tabs itself; it sets m_bIsChangeLegionQuest and asks LegionPanel for the
    /// legion quest list.
    /// </summary>
    public void OnLegionTaskBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(18);
        m_bIsChangeLegionQuest = true;
        LegionPanel.f_instance.GetLegionQuest();
    }

    void CloseInfo()
    {
        //任务信息界面设置为隐藏

        if (m_InfoPanel.activeSelf)
        {
            m_InfoPanel.SetActive(false);
        }
    }

    /// <summary>
    /// A background click returns to the previous UI state, like the back button but without
    /// closing the info panel.
    /// </summary>
    void OnGetBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(18);
        CSUISkipMgr.f_instance.ToLastUIState();
    }

    /// <summary>
    /// A type of -1 keeps the current tab; bCheck false forces a rebuild even when the requested
    /// tab is already shown. Because m_Type is never -1, a plain ShowPanel() from AddQuestData or
    /// UpdateTimeQuests always rebuilds. Example: with m_Type 1, ShowPanel(1) returns early, while
    /// ShowPanel() rebuilds tab 1.
    /// </summary>
    public void ShowPanel(int type = -1, bool bCheck = true)
    {
         // The panel is not opened while the discount container is showing, yet the rest of the
         // method still runs on the inactive object.
         if (!gameObject.activeSelf && !BuyDiamond.GetInst().DiscountCon.activeSelf)
         {
             gameObject.SetActive(true);
             CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
            MainBackBtn.f_instance.OpenMainBackButton(gameObject);
         }
         if (gameObject.activeSelf && m_Type == type && bCheck)
         {
             return;
         }

        // Zero or negative types leave m_Type unchanged.
        if (type > 0)
        {
            m_Type = type;
        }

        // Without a legion, the legion tab button and its panel are both hidden.
        if (LegionData.m_bHaveLegion)
        {
            m_LegionTaskBtn.gameObject.SetActive(true);
        }
        else
        {
            m_LegionTaskBtn.gameObject.SetActive(false);
            m_LegionTaskPanel.gameObject.SetActive(false);
        }

        CheckGuide();

        //判断月卡任务
        MonthCardPanel.GetInst().ShowPanel();

        UpdateRedPoint();
        // Once-quest tab: rebuilds the list the same way as OnEnable and marks this tab's button
        // as selected.
        if (m_Type == 1)
        {
            Clear();
            if (m_QuestList.ContainsKey(m_RemindQuestId) && !(m_QuestList[m_RemindQuestId].m_State >= 2))
            {
                m_TopQuestItem.Init(m_QuestList[m_RemindQuestId]);
                if (!m_QuestSVState)
                {
                    m_TopQuestItem.gameObject.SetActive(true);
                    m_QuestSVState = true;
                }
            }
            else if (m_QuestSVState)
            {
                m_TopQuestItem.gameObject.SetActive(false);
                m_QuestSVState = false;
            }

            foreach (KeyValuePair<int, QuestData> item in m_QuestList)
            {
                if (item.Value.m_State == 1 && item.Key != m_RemindQuestId)
                {
                    GameObject newItem = Append();
                    if (newItem.GetComponent<QuestItem>() != null)
                    {
                        QuestItem newQuestItem = newItem.GetComponent<QuestItem>();
                        newQuestItem.Init(item.Value);
                    }
                }
            }

            foreach (KeyValuePair<int, QuestData> item in m_QuestList)
            {
                if (item.Value.m_State == 0 && item.Key != m_RemindQuestId)
                {
                    GameObject newItem = Append();
                    if (newItem.GetComponent<QuestItem>() != null)
                    {
                        QuestItem newQuestItem = newItem.GetComponent<QuestItem>();
                        newQuestItem.Init(item.Value);
                    }
                }
            }
            m_WList.ShowOrHide(true);

            // The selected tab's button uses the tongyonganniu04 sprite and the other tabs use
            // tongyonganniu01.
            m_OnceBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/tongyonganniu04");
            m_OnceBtn.image.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/tongyonganniu04");

            m_DailyBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");
            m_DailyBtn.image.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");

            m_LegionTaskBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");

            m_QuestPanel.SetActive(true);
            m_ActivityPanel.ShowPanel(false);
            m_LegionTaskPanel.SetActive(false);
        }
        else if (m_Type == 2)
        {
            //显示当前每日任务界面
            m_DailyBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/tongyonganniu04");
            m_DailyBtn.image.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/tongyonganniu04");

            m_OnceBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");
            m_OnceBtn.image.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");

            m_LegionTaskBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");

            m_QuestPanel.SetActive(false);
            m_LegionTaskPanel.SetActive(false);
            m_ActivityPanel.ShowPanel();
        }
        else if (m_Type == 3)
        {
            iTaskNum = 0;

            m_LegionTaskBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/tongyonganniu04");

            m_OnceBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");

            m_DailyBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");

            m_QuestPanel.SetActive(false);
            m_ActivityPanel.ShowPanel(false);

            // The legion panel is recorded as opened only on the transition from hidden to shown.
            if (!m_LegionTaskPanel.activeSelf)
            {
                m_LegionTaskPanel.SetActive(true);
                CSUISkipMgr.f_instance.RecordOpenedUI(m_LegionTaskPanel);
            }
            m_UListTask.Clear();
            iAllTaskNum = LegionData.m_LegionQuestList.Count;
            for (int i = 0; i < LegionData.m_LegionQuestList.Count; i++)
            {
                if (LegionData.m_LegionQuestList[i].iState != 2)
                {
                    LegionTaskItem Item = m_UListTask.Append().GetComponent<LegionTaskItem>();
                    Item.Info = LegionData.m_LegionQuestList[i];
                }
                else
                {
                    iTaskNum++;
                }
            }
            // The all-done tip shows when every legion quest is in state 2, including when the
            // list is empty (0 equals 0).
            m_ComTipsCon.SetActive(iTaskNum == iAllTaskNum);
            m_LegionTaskCountTxt.text = string.Format(ConfigData.GetStaticText("80021"), iTaskNum, iAllTaskNum);
        }

        //发送排序通知
        QuestItemSort.GetInst().AllSort();
    }

    /// <summary>
    /// Packet layout: an int count, then id, value and state as ints for each quest. The
    /// timed-quest list is loaded on the first call because AddQuestData needs it to fill time
    /// windows. An id in state 2 or higher is removed and not re-added; any other id replaces its
    /// old entry.
    /// </summary>
    public static void UpdateAllQuests(ByteBuffer data)
    {
        if (m_TimeQuestList.Count == 0)
        {
            InitTimeQuestList();
            TimeManager.GetInst().InitQuestTime();
        }

        int num = data.readInt();
        for (int i = 0; i < num; i++)
        {
            int id = data.readInt();
            int value = data.readInt();
            int state = data.readInt();
            if (m_QuestList.ContainsKey(id))
            {
                m_QuestList.Remove(id);
                if (state < 2)
                {
                    AddQuestData(id, value, state);
                }
            }
            else if (state < 2)
            {
                AddQuestData(id, value, state);
            }
        }

        UpdateTimeQuests();
    }

    /// <summary>
    /// Full reset before applying a packet; m_QuestSVState is read from the top item's real
    /// visibility, or true when no panel exists, so the next rebuild toggles it correctly.
    /// </summary>
    public static void InitAllQuests(ByteBuffer data)
    {
        m_QuestList.Clear();
        m_TimeQuestList.Clear();
        m_RemindQuestId = 0;
        m_QuestSVState = GetInst() == null || GetInst().m_TopQuestItem.gameObject.activeSelf;
        UpdateAllQuests(data);
    }

    public void ShowQuestAward(QuestData qd)
    {
        BattleData.AwardInfoInitByID(qd.m_AwardData.m_ID.ToString(), AntiAddiction.fPercent);
    }

    public void ShowQuestAward(string sQuestId)
    {
        BattleData.AwardInfoInitByID(sQuestId, AntiAddiction.fPercent);
    }

    /// <summary>
    /// Opens the info panel, records it in the UI history and hides the main back button and money
    /// bar.
    /// </summary>
    public void ShowQuestInfo()
    {
        m_InfoPanel.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(m_InfoPanel);

        MainBackBtn.f_instance.IsOpen(false);
        PlayerMoneyInfo.f_instance.IsShow(false);
    }

    /// <summary>
    /// Ids found in neither quest table are dropped silently; an id in both tables is treated as a
    /// once quest because that table is checked first. The int.Parse calls throw if those config
    /// cells are not integers. After storing, red points, the reminded quest and an active panel
    /// are refreshed, so each quest in a packet triggers a full rebuild while the panel is open.
    /// </summary>
    static void AddQuestData(int id, int value, int state)
    {
        m_QuestList.Remove(id);
        if (state >= 2)
            return;

        QuestData qData = new QuestData();
        qData.m_ID = id.ToString();
        qData.m_Value = value;
        qData.m_State = state;
        string tableName;
        if (ConfigData.GetValue("OnceQuest_Common").HasRow(qData.m_ID))
        {
            tableName = "OnceQuest_Common";
            qData.m_QuestType = 1;
        }
        else if (ConfigData.GetValue("DailyQuest_Common").HasRow(qData.m_ID))
        {
            tableName = "DailyQuest_Common";
            qData.m_QuestType = 2;
        }
        else//没有对应的类型，不执行
        {
            return;
        }

        qData.m_Action = int.Parse(ConfigData.GetValue(tableName, qData.m_ID, "Action"));
        qData.m_Arg = int.Parse(ConfigData.GetValue(tableName, qData.m_ID, "Arg"));
        qData.m_MaxValue = int.Parse(ConfigData.GetValue(tableName, qData.m_ID, "Value"));
        qData.m_AwardID = ConfigData.GetValue(tableName, qData.m_ID, "AwardID");
        qData.m_Name = ConfigData.GetValue(tableName, qData.m_ID, "QuestName");
        qData.m_Des = ConfigData.GetValue(tableName, qData.m_ID, "QuestDesc");
        qData.m_Icon = ConfigData.GetValue(tableName, qData.m_ID, "Icon");
        // Marks quests eligible for the remind slot; only the exact value "1" counts.
        qData.m_IsRemind = ConfigData.GetValue(tableName, qData.m_ID, "IsAim") == "1";
        qData.m_LinkId = int.Parse(ConfigData.GetValue(tableName, qData.m_ID, "LinkId"));
        qData.m_LinkArg = int.Parse(ConfigData.GetValue(tableName, qData.m_ID, "LinkArg"));
        if (m_TimeQuestList.Contains(id))
        {
            // QuestTime_Common values are reduced to zero-padded "HH-mm" by QuestTimeStr so they
            // compare correctly with the server time string.
            qData.m_AcceptTime = QuestTimeStr(ConfigData.GetValue("QuestTime_Common", qData.m_ID, "AcceptTime"));
            qData.m_DeleteTime = QuestTimeStr(ConfigData.GetValue("QuestTime_Common", qData.m_ID, "DeleteTime"));
            qData.m_StartTime = QuestTimeStr(ConfigData.GetValue("QuestTime_Common", qData.m_ID, "StartTime"));
            qData.m_OverTime = QuestTimeStr(ConfigData.GetValue("QuestTime_Common", qData.m_ID, "OverTime"));
        }
        else
        {
            qData.m_AcceptTime = string.Empty;
            qData.m_DeleteTime = string.Empty;
            qData.m_StartTime = string.Empty;
            qData.m_OverTime = string.Empty;
        }
        qData.m_AwardData = new AwardData(qData.m_AwardID, false);
        m_QuestList.Add(id, qData);

        UpdateRedPoint();
        if (GetInst() != null)
        {
            GetInst().UpdateRemindQuest();
            if (GetInst().isActiveAndEnabled)
            {
                GetInst().ShowPanel();
            }
        }
    }

    /// <summary>
    /// Server time is formatted as "HH-mm", e.g. 09:05 becomes "09-05", and compared as strings
    /// against each window [start, over); the zero padding keeps digit order aligned. Example:
    /// start "08-00", over "12-00", now "09-05" is inside, so a state-0 quest whose value reached
    /// its max becomes 1; outside the window a state-1 quest drops back to 0.
    /// </summary>
    public static void UpdateTimeQuests()
    {
        DateTime timeNow = TimeManager.GetInst().ServerNowTime;
        string timeStr = timeNow.ToString("HH'-'mm");

        foreach (int id in m_TimeQuestList)
        {
            if (m_QuestList.ContainsKey(id))
            {
                QuestData quest = m_QuestList[id];
                if (timeStr.CompareTo(quest.m_StartTime) >= 0 && timeStr.CompareTo(quest.m_OverTime) < 0)
                {
                    if (quest.m_State == 0 && quest.m_Value >= quest.m_MaxValue)
                    {
                        quest.m_State = 1;
                        m_QuestList.Remove(id);
                        print(id);
                        m_QuestList.Add(id, quest);
                    }
                }
                else
                {
                    if (quest.m_State == 1)
                    {
                        quest.m_State = 0;
                        m_QuestList.Remove(id);
                        print(id);
                        m_QuestList.Add(id, quest);
                    }
                }
            }
        }

        UpdateRedPoint();

        // UI refresh is skipped while the discount container is showing; the table and red points
        // are still updated.
        if (GetInst() != null && !BuyDiamond.GetInst().DiscountCon.activeSelf)
        {
            GetInst().UpdateRemindQuest();
            if (GetInst().isActiveAndEnabled)
            {
                GetInst().ShowPanel();
            }
        }
    }

    /// <summary>
    /// Every QuestTime_Common key must parse as an int, or int.Parse throws.
    /// </summary>
    static void InitTimeQuestList()
    {
        ConfigTable t = ConfigData.GetValue("QuestTime_Common");
        foreach (string key in t.m_Data.Keys)
        {
            m_TimeQuestList.Add(int.Parse(key));
        }
    }

    /// <summary>
    /// Reads year, month and day from the first three hyphen-separated fields; a day field of 0
    /// counts as today whatever the year and month.
    /// </summary>
    public static bool IsTodayQuest(string time)
    {
        string[] dateTime = time.Split('-');
        DateTime timeNow = TimeManager.GetInst().ServerNowTime;
        if (int.Parse(dateTime[2]) == 0 || timeNow.Year == int.Parse(dateTime[0]) && timeNow.Month == int.Parse(dateTime[1]) && timeNow.Day == int.Parse(dateTime[2]))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes the fourth and fifth hyphen-separated fields and pads each to two digits, e.g.
    /// "0-0-0-8-5" becomes "08-05"; input with fewer than five fields throws.
    /// </summary>
    public static string QuestTimeStr(string time)
    {
        string[] t = time.Split('-');
        for (int i = 3; i <= 4; i++)
        {
            if (t[i].Length == 1)
            {
                t[i] = "0" + t[i];
            }
        }
        time = string.Format("{0}-{1}", t[3], t[4]);
        return time;
    }

    /// <summary>
    /// Sends the role id to the server with the quest-time command.
    /// </summary>
    public static void OnQuestTime()
    {
        ArrayList param = new ArrayList();
        param.Add(RoleData.m_iRoleId);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_QUEST_TIME, param);
    }

    /// <summary>
    /// The global red state is changed only when lock 5 reports a value above 0; the tab dots are
    /// set only while the panel is active.
    /// </summary>
    public static void UpdateRedPoint()
    {
        bool questActivityState = QuestActivity.CheckRedPoint();
        m_OnceQuestCanGet = CheckRedPoint();
        if (Lock.CheckLockState(5) > 0)
        {
            BaseData.ChangeRedState(0, 2, m_OnceQuestCanGet || questActivityState);
        }

        if (GetInst() != null && GetInst().isActiveAndEnabled)
        {
            GetInst().m_OnceBtnRedPoint.SetActive(m_OnceQuestCanGet);
            GetInst().m_DailyBtnRedPoint.SetActive(questActivityState);
        }
    }

    public static bool CheckRedPoint()
    {
        foreach (KeyValuePair<int, QuestData> item in m_QuestList)
        {
            if (item.Value.m_State == 1)
            {
                return true;
            }
        }
        return false;
    }

    public static bool CheckQuestAndActivity()
    {
        return CheckRedPoint() || QuestActivity.CheckRedPoint();
    }

    /// <summary>
    /// The indexer throws if questId is not in the table, for example 0 when nothing is reminded. A
    /// quest in state 2 or higher only refreshes the reminder; otherwise the tab matching its quest
    /// type is opened.
    /// </summary>
    public void OnRemindQuest(int questId)
    {
        if (m_QuestList[questId].m_State >= 2)
        {
            UpdateRemindQuest();
            return;
        }
        int type = m_QuestList[questId].m_QuestType;
        ShowPanel(type);
        for (int i = (m_SV.transform.childCount - 1); i >= 2; i--)
        {
            QuestItem item = m_SV.transform.GetChild(i).gameObject.GetComponent<QuestItem>();
            if (item != null)
            {
                if (item.m_QuestData.m_ID == questId.ToString())
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// The first quest in id order with IsAim set and state below 2 becomes the reminded one; with
    /// none, the id resets to 0 and the remind panel is cleared. Nothing changes when no remind
    /// panel exists.
    /// </summary>
    public void UpdateRemindQuest()
    {
        if (QuestRemindPanel.GetInst() == null)
        {
            return;
        }
        foreach (KeyValuePair<int, QuestData> item in m_QuestList)
        {
            if (item.Value.m_IsRemind)
            {
                if (item.Value.m_State < 2)
                {
                    m_RemindQuestId = int.Parse(item.Value.m_ID);
                    QuestRemindPanel.GetInst().SetInfo(m_RemindQuestId, item.Value.m_Des, item.Value.m_State == 1);
                    return;
                }
            }
        }
        m_RemindQuestId = 0;
        QuestRemindPanel.GetInst().SetInfo(0, string.Empty, false);
    }

    /// <summary>
    /// Removes only children carrying a QuestItem, leaving others under the list parent. Destroy is
    /// deferred to the end of the frame, so SetActive(false) hides the rows at once.
    /// </summary>
    public void Clear()
    {
        //移除原显示
        //遍历已经克隆的物体
        for (int i = 0; i < m_WList._goItemParent.childCount; i++)
        {
            Transform childrenTransfrom = m_WList._goItemParent.GetChild(i);
            if (childrenTransfrom.GetComponent<QuestItem>() != null)
            {
                childrenTransfrom.gameObject.SetActive(false);
                GameObject.Destroy(childrenTransfrom.gameObject);
            }
        }
        m_uCount = 0;
    }

    /// <summary>
    /// Rows from the list may come back inactive, so each one is activated before use.
    /// </summary>
    public GameObject Append()
    {
        GameObject obj = m_WList.Append();
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Attaches guide locks 94 and 97 to the top item's OK button inside the quest panel.
    /// </summary>
    public void CheckGuide()
    {    
        Lock.CheckLock(94, m_TopQuestItem.m_OKBtn.gameObject,Vector3.zero,0, m_QuestPanel.gameObject);
        Lock.CheckLock(97, m_TopQuestItem.m_OKBtn.gameObject,Vector3.zero,0, m_QuestPanel.gameObject);
    }

    /// <summary>
    /// Clears locks 94 and 97 and turns off the guide effect on the top item's OK button.
    /// </summary>
    public void LockGuide()
    {
        Lock.OnClickCheckLock(94);
        Lock.OnClickCheckLock(97);
        SCR_GuideUIEffect.ShowGuide(m_TopQuestItem.m_OKBtn.gameObject, false, true, GuideType.eGT_Normal);
    }

}
