/*
 * Tracks activity points and point-threshold gift boxes for a quest panel, keeping server-fed data
 * in static fields so packets can be applied whether or not the panel exists. InitAllActivities,
 * ResetAllActivities, UpdateAllActivities, UpdateAllBoxes and ResetActivities rewrite that static
 * data from ByteBuffer packets or a local reset. Most of them then refresh the red point and, if
 * the registered instance is active and enabled, redraw it through ShowPanel. ShowPanel lists the
 * activities in three passes and builds or refreshes gift boxes along a progress slider. Clicking
 * a reachable, unclaimed box sends a claim whose id is held until GetAward_SCB marks it claimed;
 * any other click shows the gift's contents.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using GameLogic.Load;
using Assets.Code.UI.Common;

/// <summary>
/// Awake stores the instance in m_Inst; the static handlers redraw only through that instance.
/// </summary>
public class QuestActivity : MonoBehaviour {
    /// <summary>
    /// Gift box n, counting from 1, sits at x = ProgressBase + n * ProgressPer. With 20 and 100,
    /// the first three boxes sit at 120, 220 and 320.
    /// </summary>
    public float ProgressBase;
    public float ProgressPer;
    public Slider m_Progress;
    public GameObject m_AwardItemPrefab;
    public GameObject m_AwardSV;
    public UGUIList m_ActivityWList;
    public Text m_TotalPointLb;
    public GameObject _goContent;
    public GameObject _goBackground;

    /// <summary>
    /// Sum of count times the config Point over activities with a positive count when loaded, plus
    /// every accepted increment. Each gift's Point is compared against it.
    /// </summary>
    private static int m_TotalPoint = 0;

    // key:order, value:activity id
    private static SortedDictionary<int, int> m_ActivitiesOrder = new SortedDictionary<int, int>();
    // key:activity id, value:activity count
    private static Dictionary<int, int> m_ActivitiesData = new Dictionary<int, int>();
    // key:activity id, value:activity point diff
    private static Dictionary<int, int> m_DataDiff = new Dictionary<int, int>();
    /// <summary>
    /// Gift boxes keyed by gift id. The field stays null until the first SetAwards builds them;
    /// after that, SetAwards only refreshes their states.
    /// </summary>
    private Dictionary<int, QuestActivityAwardItem> m_AwardItems = null;
    /// <summary>
    /// Ids of claimed gifts. UpdateAllBoxes appends without checking, so duplicates can occur;
    /// Contains handles them.
    /// </summary>
    private static List<int> m_AwardList = new List<int>();
    // requesting award
    private int m_AwardId = 0;
    /// <summary>
    /// Each gift's share of the slider: 1 divided by the number of gift config rows.
    /// </summary>
    private float m_ProgressPerValue = 0;

    public static QuestActivity m_Inst;

    public static QuestActivity GetInst() {
        return m_Inst;
    }

    void Awake() {
        m_Inst = this;
    }

	// Use this for initialization
	void Start () {
	}

    /// <summary>
    /// Appends one row. The point value passed is what this activity gained since the panel was
    /// last shown, or 0 if nothing was gained.
    /// </summary>
    private void SetActivityItem(int id, int count, bool isFinish, bool isActive) {
        GameObject goItem = m_ActivityWList.Append();
        QuestActivityItem item = goItem.GetComponent<QuestActivityItem>();
        int point = m_DataDiff.ContainsKey(id) ? m_DataDiff[id] : 0;
        item.SetInfo(id, count, point, isFinish, isActive);
    }

    /// <summary>
    /// Three passes over the Order-sorted activities put unfinished rows first, then completed
    /// ones, then inactive ones. A count above the config Number matches no pass and gets no row.
    /// </summary>
    private void SetActivities() {
        m_ActivityWList.Clear();

        int id = 0;
        int count = 0;

        // Unfinished
        foreach (KeyValuePair<int, int> kvOrder in m_ActivitiesOrder) {
            id = kvOrder.Value;
            count = m_ActivitiesData[id];

            if (count >= 0 && count < int.Parse(ConfigData.GetValue("ActivityPoint_Common", id.ToString(), "Number"))) {
                SetActivityItem(id, count, false, true);
            }
        }

        // Finished but not get award
        foreach (KeyValuePair<int, int> kvOrder in m_ActivitiesOrder) {
            id = kvOrder.Value;
            count = m_ActivitiesData[id];

            if (count == int.Parse(ConfigData.GetValue("ActivityPoint_Common", id.ToString(), "Number"))) {
                SetActivityItem(id, count, true, true);
            }
        }

        // Not active
        foreach (KeyValuePair<int, int> kvOrder in m_ActivitiesOrder) {
            id = kvOrder.Value;
            count = m_ActivitiesData[id];

            // A negative count marks an inactive activity; its row shows 0 done and has the mask
            // on.
            if (count < 0) {
                SetActivityItem(id, 0, false, false);
            }
        }
        
        m_ActivityWList.ShowOrHide(true);
    }

    // 0:no, 1:can get, 2:can't get
    private void SetAwardItemInfo(int id) {
        int state = 0;
        int point = int.Parse(ConfigData.GetValue("ActivityPointGift_Common", id.ToString(), "Point"));

        if (m_AwardList.Contains(id)) {
            state = 0;
            // Claimed and reachable gifts each fill a whole segment of the slider.
            m_Progress.value += m_ProgressPerValue;
        } else if (m_TotalPoint >= point) {
            state = 1;
            m_Progress.value += m_ProgressPerValue;
        } else {
            state = 2;
            float pre = 0;
            // The unreached gift's segment starts at the Point of gift id-1, or at 0 for gift 1.
            if (id == 1) {
                pre = 0;
            } else {
                pre = float.Parse(ConfigData.GetValue("ActivityPointGift_Common", (id - 1).ToString(), "Point"));
            }
            // Example: 4 gifts (segment 0.25) at 20, 50, 80 and 120 points, with 65 total. Gifts 1
            // and 2 add 0.5. Gift 3 adds 0.25 * 15 / 30 = 0.125. Gift 4 adds nothing because 65 is
            // not above 80. The slider ends at 0.625.
            if (m_TotalPoint > pre) {
                m_Progress.value += m_ProgressPerValue * (m_TotalPoint - pre) / (point - pre);
            }
        }
        // The box must already be in m_AwardItems, which is why SetAwardItem registers it before
        // calling here.
        m_AwardItems[id].SetInfo(state, point);
    }

    private void SetAwardItem(int index, int id) {
        GameObject go = GameObject.Instantiate(m_AwardItemPrefab);
        QuestActivityAwardItem item = go.GetComponent<QuestActivityAwardItem>();
        item.m_BoxBtn.gameObject.AddComponent<DragScrollView>();
        // Assigning transform.parent keeps the world transform, so the scale is forced back to one
        // afterward.
        item.transform.parent = m_AwardSV.transform;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = new Vector3(ProgressBase + index * ProgressPer, 0, 0);
        RectTransform rt = item.gameObject.GetComponent<RectTransform>();
        rt.anchorMax = new Vector2(0, 0.5f);
        rt.anchorMin = new Vector2(0, 0.5f);
        // Registered before SetAwardItemInfo, which looks the box up by id.
        m_AwardItems.Add(id, item);

        SetAwardItemInfo(id);

        // A click routes to OnAward, which reads the gift id back from the listener parameter.
        EventTriggerListener.Get(item.m_BoxBtn.gameObject).onClick = OnAward;
        EventTriggerListener.Get(item.m_BoxBtn.gameObject).parameter = id;
    }

    private void SetAwards() {
        int id = 0;
        int index = 1;
        // Zeroed first because every SetAwardItemInfo call adds to the slider value.
        m_Progress.value = 0;

        // The first call creates one box per gift config row, in the order the config dictionary
        // enumerates, with slots starting at 1.
        if (m_AwardItems == null) {
            m_ProgressPerValue = 1f / ConfigData.GetValue("ActivityPointGift_Common").m_Data.Count;
            m_AwardItems = new Dictionary<int, QuestActivityAwardItem>();
            Dictionary<string, ConfigRow> pointInfo = ConfigData.GetValue("ActivityPointGift_Common").m_Data;
            ReSetProgressSize(pointInfo.Count);

            foreach (KeyValuePair<string, ConfigRow> kv in pointInfo) {
                id = int.Parse(kv.Key);
                SetAwardItem(index++, id);
            }
        } else {
            foreach (KeyValuePair<int, QuestActivityAwardItem> kv in m_AwardItems) {
                id = kv.Key;
                SetAwardItemInfo(id);
            }
        }
    }

    /// <summary>
    /// Only more than five gifts widens the grid cell and background, by 155 per extra gift; 8
    /// gifts add 465.
    /// </summary>
    private void ReSetProgressSize(int num) {
        if (num>5) {
            GridLayoutGroup panelGrid = _goContent.GetComponent<GridLayoutGroup>();
            RectTransform realBg = _goBackground.GetComponent<RectTransform>();

            Vector2 nSize = new Vector2(panelGrid.cellSize.x + (num - 5) * 155, panelGrid.cellSize.y);
            Vector2 nBgSize = new Vector2(realBg.sizeDelta.x + (num - 5) * 155, realBg.sizeDelta.y);

            panelGrid.cellSize = nSize;
            realBg.sizeDelta = nBgSize;
        }
    }

    public void ShowPanel(bool isShow = true) {
        gameObject.SetActive(isShow);
        // Hiding returns before any data is touched.
        if (!isShow) {
            return;
        }
        SetActivities();
        SetAwards();
        // Cleared after the rows are built, so the gains passed to rows cover only the time since
        // the previous display.
        m_DataDiff.Clear();
        m_TotalPointLb.text = string.Format(ConfigData.GetStaticText("60209"), m_TotalPoint);
    }

    /// <summary>
    /// Packet layout: an entry count, then one (id, count) pair per entry.
    /// </summary>
    public static void UpdateAllActivities(ByteBuffer data) {
        int activityNum = data.readInt();
        for (int i = 0; i < activityNum; ++i) {
            int id = data.readInt();
            int count = data.readInt();
            int totalNum = int.Parse(ConfigData.GetValue("ActivityPoint_Common", id.ToString(), "Number"));
            int point = count * int.Parse(ConfigData.GetValue("ActivityPoint_Common", id.ToString(), "Point"));

            // On an id's first appearance, count is absolute. SortedDictionary.Add throws on a
            // repeated key, so Order values must be distinct across activities.
            if (!m_ActivitiesData.ContainsKey(id)) {
                int order = int.Parse(ConfigData.GetValue("ActivityPoint_Common", id.ToString(), "Order"));
                m_ActivitiesOrder.Add(order, id);
                m_ActivitiesData.Add(id, count);
                if (count > 0) {
                    m_TotalPoint += point;
                }
            } else {
                // For a known id, count is an increment, and the update is skipped entirely if it
                // would pass Number. Example: Number 5, Point 10, stored 3. Adding 2 gives 5 and
                // adds 20 points. Adding 3 would give 6 and is ignored.
                if (count + m_ActivitiesData[id] <= totalNum) {
                    // A negative stored value marks an inactive activity. A non-negative count
                    // replaces it rather than adding to it, so stored -1 with count 2 becomes 2.
                    if (m_ActivitiesData[id] < 0 && count >= 0) {
                        m_ActivitiesData[id] = count;
                    } else {
                        m_ActivitiesData[id] += count;
                    }

                    if (!m_DataDiff.ContainsKey(id)) {
                        m_DataDiff.Add(id, point);
                    } else {
                        m_DataDiff[id] += point;
                    }
                    m_TotalPoint += point;
                }
            }
        }

        QuestPanel.UpdateRedPoint();
        if (GetInst() != null && GetInst().isActiveAndEnabled) {
            GetInst().ShowPanel(true);
        }
    }

    /// <summary>
    /// Replaces the activity snapshot and total from the same packet layout. Claimed gifts and
    /// recent gains are kept. A repeated id or Order in one packet makes Add throw.
    /// </summary>
    public static void ResetAllActivities(ByteBuffer data) {
        m_TotalPoint = 0;
        m_ActivitiesOrder.Clear();
        m_ActivitiesData.Clear();
        int pointNum = data.readInt();
        for (int i=0; i<pointNum; ++i) {
            int id = data.readInt();
            int count = data.readInt();
            int point = count * int.Parse(ConfigData.GetValue("ActivityPoint_Common", id.ToString(), "Point"));
            int order = int.Parse(ConfigData.GetValue("ActivityPoint_Common", id.ToString(), "Order"));
            m_ActivitiesOrder.Add(order, id);
            m_ActivitiesData.Add(id, count);
            if (count > 0) {
                m_TotalPoint += point;
            }
        }

        QuestPanel.UpdateRedPoint();
        if (GetInst() != null && GetInst().isActiveAndEnabled) {
            GetInst().ShowPanel(true);
        }
    }

    /// <summary>
    /// Appends the listed claimed gift ids. This refreshes the red point but does not redraw the
    /// panel.
    /// </summary>
    public static void UpdateAllBoxes(ByteBuffer data) {
        int awardNum = data.readInt();
        for (int i=0; i<awardNum; ++i) {
            int id = data.readInt();
            m_AwardList.Add(id);
        }

        QuestPanel.UpdateRedPoint();
    }

    /// <summary>
    /// The order matters: claimed gifts and gains are cleared, then the activity block and the
    /// claimed gift block are read one after the other from the same buffer.
    /// </summary>
    public static void InitAllActivities(ByteBuffer data) {
        m_AwardList.Clear();
        m_DataDiff.Clear();
        ResetAllActivities(data);
        UpdateAllBoxes(data);
    }

    /// <summary>
    /// Switches QuestPanel to its info list and fills it from the gift's AwardID.
    /// </summary>
    public void ShowAward(int id) {
        QuestPanel.GetInst().ShowQuestInfo();
        string awardId = ConfigData.GetValue("ActivityPointGift_Common", id.ToString(), "AwardID");
        AwardData data = new AwardData(awardId);

        QuestPanel.GetInst().m_InfoWList.Clear();
        // Resource entries map id to amount; item entries hold the item id and amount in their
        // value. Resources are listed first.
        foreach (KeyValuePair<int, int> kv in data.m_ResDic) {
            GameObject awardShowItem = QuestPanel.GetInst().m_InfoWList.Append();
            awardShowItem.GetComponent<QuestActivityAwardShowItem>().Init(kv.Key, kv.Value);
        }
        foreach (KeyValuePair<int, KeyValuePair<int, int>> kv in data.m_ItemDic) {
            GameObject awardShowItem = QuestPanel.GetInst().m_InfoWList.Append();
            awardShowItem.GetComponent<QuestActivityAwardShowItem>().Init(kv.Value.Key, kv.Value.Value);
        }

        QuestPanel.GetInst().m_InfoWList.ShowOrHide(true);
        QuestPanel.GetInst().m_InfoWList.ResetPosition();
    }

    /// <summary>
    /// Only the most recent id is kept. A second claim before the reply replaces it, and
    /// GetAward_SCB then credits the later id.
    /// </summary>
    public void GetAward(int id) {
        m_AwardId = id;
        ArrayList alParams = new ArrayList();
        alParams.Add(RoleData.m_iRoleId);
        alParams.Add(id);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_QUEST_ACTIVITY_AWARD, alParams, true);
    }

    /// <summary>
    /// Runs on the server's confirmation. Boxes already exist by then, so SetAwards takes its
    /// refresh path.
    /// </summary>
    public void GetAward_SCB() {
        m_AwardList.Add(m_AwardId);
        QuestPanel.UpdateRedPoint();
        BattleData.AwardInfoInitByID(
             ConfigData.GetValue("ActivityPointGift_Common", m_AwardId.ToString(), "AwardID"),
             AntiAddiction.fPercent);
        SetAwards();
    }

    public void OnAward(GameObject go) {
        AudioHelper.GetInst().PlayEffect((int)AudioHelper.ESFX.SE_UI_CLICK);
        int id = (int)EventTriggerListener.Get(go).parameter;
        int point = int.Parse(ConfigData.GetValue("ActivityPointGift_Common", id.ToString(), "Point"));
        // Same test as state 1 in SetAwardItemInfo and as CheckRedPoint.
        if (!m_AwardList.Contains(id) && m_TotalPoint >= point) {    // Can get
            GetAward(id);
        } else {     // Can't get 
            CSUISkipMgr.f_instance.BeginSaveUIState();
            ShowAward(id);
        }
    }

    public void OnActivity(GameObject go) {
        // m_id is set by QuestActivityItem.SetInfo. Indexing throws if the id was never loaded.
        int id = go.GetComponent<QuestActivityItem>().m_id;
        if (m_ActivitiesData[id] >= 0) {
            int linkId = int.Parse(ConfigData.GetValue("ActivityPoint_Common", id.ToString(), "LinkId"));
            int linkArg = int.Parse(ConfigData.GetValue("ActivityPoint_Common", id.ToString(), "LinkArg"));
            // Active activities with LinkId 0 or below do nothing. LinkId 8 jumps only if
            // QuestLinkPost returns a positive id; otherwise it shows message 60211.
            if (linkId > 0) {
				if (linkId==8) {
					int nextLevelId = HeroListPanel.GetInst().basicPanel.QuestLinkPost();
					if (nextLevelId>0){
						// Both jump paths save the UI state, hide the quest panel, record it as
						// closed, reset the back button and then run the link.
						CSUISkipMgr.f_instance.BeginSaveUIState();
						QuestPanel.GetInst().gameObject.SetActive(false);

						CSUISkipMgr.f_instance.RecordClosedUI(QuestPanel.GetInst().gameObject);
						MainBackBtn.f_instance.IsOpen(false);
						MainBackBtn.f_instance.IsClear();
						QuestLink.DoLink(linkId, linkArg);
					}else{
						MsgBoxPanel.GetInst ().ShowInfo (
							ConfigData.GetStaticText("60211"), null,
							2, 100, null,
							string.Empty, string.Empty, true
						);
					}
				}
				else{
					CSUISkipMgr.f_instance.BeginSaveUIState();
					QuestPanel.GetInst().gameObject.SetActive(false);

					CSUISkipMgr.f_instance.RecordClosedUI(QuestPanel.GetInst().gameObject);
					MainBackBtn.f_instance.IsOpen(false);
					MainBackBtn.f_instance.IsClear();
					QuestLink.DoLink(linkId, linkArg);
				}
            }
        } else {
            // Inactive activities (negative count) only show the lock reminder.
            Lock.LockRemindMsg("0", "0");
        }
    }

    /// <summary>
    /// A local reset: positive counts become 0, while zero and negative counts stay, so inactive
    /// activities remain inactive. Points and claimed gifts are cleared; recent gains and the order
    /// map stay.
    /// </summary>
    public static void ResetActivities() {
        m_TotalPoint = 0;
        m_AwardList.Clear();
        // Filling a separate dictionary avoids writing into m_ActivitiesData while it is being
        // enumerated.
        Dictionary<int, int> temp = new Dictionary<int, int>();
        foreach (KeyValuePair<int, int> kv in m_ActivitiesData) {
            if (kv.Value > 0) {
                temp.Add(kv.Key, 0);
            } else {
                temp.Add(kv.Key, kv.Value);
            }
        }
        m_ActivitiesData = temp;

        QuestPanel.UpdateRedPoint();
        if (GetInst() != null && GetInst().isActiveAndEnabled) {
            GetInst().ShowPanel(true);
        }
    }

    /// <summary>
    /// Stops at the first gift whose Point is reached and which has not been claimed.
    /// </summary>
    public static bool CheckRedPoint() {
        bool ret = false;
        int point = 0;
        foreach (KeyValuePair<string, ConfigRow> kv in ConfigData.GetValue("ActivityPointGift_Common").m_Data) {
            point = int.Parse(kv.Value.GetValue("Point"));
            if (point <= m_TotalPoint && !m_AwardList.Contains(int.Parse(kv.Key))) {
                ret = true;
                break;
            }
        }
        return ret;
    }
}
