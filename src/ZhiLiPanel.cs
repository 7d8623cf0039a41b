/*
 * Drives a panel that assigns heroes to up to three slots per zone, sums their polity into a
 * per-zone resource rate, and lets the player collect that resource or buy another slot. The
 * static m_Data (zoneId to four ints: three slot hero ids, 0 meaning empty, then the unlocked slot
 * count) and m_ChoicedHeros (hero id to the zone holding it) are filled by InitData/AddData and
 * shared across instances. ShowPanel sends a type 1 request, and its reply ShowPanel_SCB calls
 * DrawPanel. Later slot edits send type 2 requests, so their replies only refresh the counts.
 * Buy_SCB and Get_SCB handle the replies to unlock and collect requests.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ZhiLiPanel : MonoBehaviour
{
    public Button m_BackBtn;
    public Button m_OKBtn;
    public Text m_OKLb;

    public UGUIList m_List;
    public Transform m_Content;
    public Text m_Lb1;
    public Text m_NumLb1;
    public Text m_NumLb2;
    public Text m_Cost1;
    public Text m_Cost2;
    public ChoiceItem[] m_ChoiceHeros;
    public GameObject[] m_HeroBG;
    public GameObject[] m_HeroLock;
    public Text m_Text1;
    public Text m_Text2;
    public Text m_Text3;

    /// <summary>
    /// Maps hero id to its entry in the scrolling list, rebuilt by each DrawPanel; cancel uses it
    /// to unmark the list entry.
    /// </summary>
    private Dictionary<int, ChoiceItem> m_ItemDic;
    private static Dictionary<int, ArrayList> m_Data = new Dictionary<int, ArrayList>();
    private static Dictionary<int, int> m_ChoicedHeros = new Dictionary<int, int>();
    private int m_ZoneId;
    private int m_ResNum;
    private int m_PerResNum;
    private int m_TotalPolity;
    private int m_Type;
    private int m_CD;

    public static ZhiLiPanel m_Inst;
    public static ZhiLiPanel GetInst()
    {
        return m_Inst;
    }

    private void Awake()
    {
        m_Inst = this;
        m_ItemDic = new Dictionary<int, ChoiceItem>();
        // Hidden straight after Awake, so Start and its listener wiring run only when the panel is
        // first activated.
        gameObject.SetActive(false);
        m_Text1.text = ConfigData.GetStaticText("80076");
        m_Text2.text = ConfigData.GetStaticText("80077");
        m_Text3.text = ConfigData.GetStaticText("80078");
    }

    // Use this for initialization
    private void Start()
    {
        EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnBackBtn;
        EventTriggerListener.Get(m_OKBtn.gameObject).onClick = OnOKBtn;
        // Each slot and lock button carries its index 0 to 2 as its parameter; OnUnlockHero reads
        // it to know which lock was pressed.
        for (int i = 0; i < 3; i++)
        {
            EventTriggerListener.Get(m_ChoiceHeros[i].gameObject).onClick = OnCancelHero;
            EventTriggerListener.Get(m_ChoiceHeros[i].gameObject).parameter = i;
            EventTriggerListener.Get(m_HeroLock[i].gameObject).onClick = OnUnlockHero;
            EventTriggerListener.Get(m_HeroLock[i].gameObject).parameter = i;
        }
    }

    private void OnBackBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);
        gameObject.SetActive(false);
    }

    private void OnOKBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        // Collection is only requested while the server-reported pending amount is positive.
        if (m_ResNum > 0)
        {
            ArrayList list = new ArrayList() { RoleData.m_iRoleId, m_ZoneId };
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_SHANG_YE_GET, list);
        }
    }

    private void CallServer(int type)
    {
        m_Type = type;
        // Sends the zone, the request type and the three current slot hero ids; m_Type is kept so
        // ShowPanel_SCB knows whether to redraw.
        ArrayList list = new ArrayList() { RoleData.m_iRoleId, m_ZoneId, type, (int)m_Data[m_ZoneId][0], (int)m_Data[m_ZoneId][1], (int)m_Data[m_ZoneId][2] };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_SHANG_YE, list);
    }

    public void ShowPanel(int zoneId)
    {
        m_ZoneId = zoneId;
        CallServer(1);
    }

    /// <summary>
    /// Expects m_Data to hold m_ZoneId and every slotted hero to be in the sorted hero list,
    /// because slots look heroes up in m_ItemDic.
    /// </summary>
    public void DrawPanel()
    {
        gameObject.SetActive(true);
        m_TotalPolity = 0;
        m_ItemDic.Clear();
        m_List.Clear();
        ArrayList heroList = HeroData.SortDataByPolity();
        for (int i = 0; i < heroList.Count; i++)
        {
            HeroInfo info = (HeroInfo)heroList[i];
            GameObject item = m_List.Append();
            ZhiLiItem zItem = item.GetComponent<ZhiLiItem>();
            zItem.m_ChoiceItem.Info = info;
            // Marks heroes slotted in any zone, not only this one, since m_ChoicedHeros spans all
            // zones.
            zItem.m_ChoiceItem.MarkCtrl(m_ChoicedHeros.ContainsKey(info.iListID));
            zItem.m_ChoiceItem.Level.gameObject.SetActive(false);
            m_ItemDic.Add(info.iListID, zItem.m_ChoiceItem);

            Transform trans = item.transform;
            trans.SetParent(m_Content);
            trans.localScale = new Vector3(0.96f, 0.96f, 1);
        }
        m_List.ShowOrHide(true);

        for (int i = 0; i < 3; i++)
        {
            m_ChoiceHeros[i].Info = null;
            // Slots at or beyond the unlocked count show the lock; with count 1, slots 1 and 2 are
            // locked.
            if (i > (int)m_Data[m_ZoneId][3] - 1)
            {
                m_ChoiceHeros[i].gameObject.SetActive(false);
                m_HeroBG[i].gameObject.SetActive(true);
                m_HeroLock[i].gameObject.SetActive(true);
                continue;
            }
            int heroId = (int)m_Data[m_ZoneId][i];
            if (heroId == 0)
            {
                m_ChoiceHeros[i].gameObject.SetActive(false);
                m_HeroBG[i].gameObject.SetActive(true);
                m_HeroLock[i].gameObject.SetActive(false);
                continue;
            }
            m_ChoiceHeros[i].gameObject.SetActive(true);
            m_HeroBG[i].gameObject.SetActive(false);
            m_HeroLock[i].gameObject.SetActive(false);
            m_ChoiceHeros[i].Info = m_ItemDic[heroId].Info;
            // Uses the same floored polity-plus-bonus that choose and cancel add and subtract, so
            // the running total stays consistent.
            m_TotalPolity += Mathf.FloorToInt(m_ItemDic[heroId].Info.iPolity + m_ItemDic[heroId].Info.fAddPolity);
        }
        UpdatePolity();

        // The zone's Price JSON supplies the two costs under keys "1" and "2".
        Hashtable hash1 = MiniJSON.jsonDecode(ConfigData.GetValue("ShangYe_Common", m_ZoneId.ToString(), "Price")) as Hashtable;
        string s = ConfigData.GetStaticText("61009").Replace("#r", "\n");
        m_Cost1.text = string.Format(s, hash1["1"]);
        m_Cost2.text = string.Format(s, hash1["2"]);
    }

    private void ClosePanel()
    {
        gameObject.SetActive(false);
    }

    private void UpdateOKBtn()
    {
        // Label choice: pending resources take priority, then whether the first slot is empty,
        // otherwise the third text.
        if (m_ResNum > 0)
        {
            m_OKLb.text = ConfigData.GetStaticText("61010");
        }
        else if ((int)m_Data[m_ZoneId][0] == 0)
        {
            m_OKLb.text = ConfigData.GetStaticText("61011");
        }
        else
        {
            m_OKLb.text = ConfigData.GetStaticText("61012");
        }
    }

    private void UpdatePolity()
    {
        // Floors total polity times the VIP BusinessPlus factor times the zone Ratio; e.g. 250 ×
        // 1.2 × 0.5 gives 150.
        m_PerResNum = Mathf.FloorToInt(m_TotalPolity 
            * float.Parse(ConfigData.GetValue("VIPLevel_Common", RoleData.VipLv.ToString(), "BusinessPlus")) 
            * float.Parse(ConfigData.GetValue("ShangYe_Common", m_ZoneId.ToString(), "Ratio")));
        m_NumLb1.text = string.Format(ConfigData.GetStaticText("61014"), m_PerResNum);
    }

    public void OnChoiceHero(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        ChoiceItem item = go.GetComponent<ChoiceItem>();
        // A hero already slotted anywhere is refused, and the message names the chapter of the
        // zone that holds it.
        if (m_ChoicedHeros.ContainsKey(item.Info.iListID))
        {
            string name = ConfigData.GetValue("State_Common", m_ChoicedHeros[item.Info.iListID].ToString(), "ChaperName");
            name = string.Format(ConfigData.GetStaticText("61015"), name);
            MsgBoxPanel.GetInst().ShowInfo(name);
            return;
        }

        // Fills the first empty unlocked slot; if every unlocked slot is taken the click does
        // nothing.
        for (int i = 0; i < (int)m_Data[m_ZoneId][3]; i++)
        {
            if ((int)m_Data[m_ZoneId][i] == 0)
            {
                m_ChoiceHeros[i].gameObject.SetActive(true);
                m_HeroBG[i].gameObject.SetActive(false);
                item.MarkCtrl(true);
                m_ChoiceHeros[i].Info = item.Info;
                m_Data[m_ZoneId][i] = item.Info.iListID;
                m_TotalPolity += Mathf.FloorToInt(item.Info.iPolity + item.Info.fAddPolity);
                UpdatePolity();
                // Recorded here so the hero is refused by later clicks and drawn marked on
                // redraws, before the type 2 request reports the new slots.
                m_ChoicedHeros.Add(item.Info.iListID, m_ZoneId);
                CallServer(2);
                return;
            }
        }
    }

    private void OnCancelHero(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        // go is a slot's ChoiceItem; its Info matches one of this zone's slot ids.
        ChoiceItem item = go.GetComponent<ChoiceItem>();
        for (int i = 0; i < 3; i++)
        {
            if (item.Info.iListID == (int)m_Data[m_ZoneId][i])
            {
                m_ChoiceHeros[i].gameObject.SetActive(false);
                m_HeroBG[i].gameObject.SetActive(true);
                // Switches to the list entry for the same hero so the mark is cleared on the list,
                // not on the slot.
                item = m_ItemDic[m_ChoiceHeros[i].Info.iListID];
                item.MarkCtrl(false);
                m_TotalPolity -= Mathf.FloorToInt(item.Info.iPolity + item.Info.fAddPolity);
                UpdatePolity();
                m_ChoicedHeros.Remove(item.Info.iListID);
                m_ChoiceHeros[i].Info = null;
                m_Data[m_ZoneId][i] = 0;
                CallServer(2);
                return;
            }
        }
    }

    private void OnUnlockHero(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        for (int i = 0; i < 3; i++)
        {
            if ((int)EventTriggerListener.Get(go).parameter == i)
            {
                // Only the lock right after the unlocked ones can be bought; with count 1, only
                // index 1 offers the purchase prompt.
                if (i != (int)m_Data[m_ZoneId][3])
                {
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("61016"));
                }
                else
                {
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("61017"), ()=> {
                        ArrayList list = new ArrayList() { RoleData.m_iRoleId, m_ZoneId };
                        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_SHANG_YE_BUY, list);
                    }, 0);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Returns 0 when the zone has no ShangYe_Common config, 2 when server data exists for it,
    /// otherwise 1.
    /// </summary>
    public int CheckState(int zoneId)
    {
        if (ConfigData.GetValue("ShangYe_Common", zoneId.ToString()) == null)
        {
            return 0;
        }
        if (m_Data.ContainsKey(zoneId))
        {
            return 2;
        }
        return 1;
    }

    /// <summary>
    /// Reads a count, then per zone its id and four ints; only the first three, when positive, are
    /// hero ids to record in m_ChoicedHeros.
    /// </summary>
    public static void AddData(ByteBuffer data)
    {
        int count = data.readInt();
        if (count <= 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            int zoneId = data.readInt();
            ArrayList heroList = new ArrayList();
            for (int j = 0; j < 4; j++)
            {
                int heroId = data.readInt();
                if (heroId > 0 && j < 3)
                {
                    // Dictionary.Add throws on a key already present, so a hero or zone read twice
                    // fails here or at the next Add.
                    m_ChoicedHeros.Add(heroId, zoneId);
                }
                heroList.Add(heroId);
            }
            m_Data.Add(zoneId, heroList);
        }
    }

    /// <summary>
    /// Clears both maps first so a full resend does not collide with existing keys in AddData.
    /// </summary>
    public static void InitData(ByteBuffer data)
    {
        m_Data.Clear();
        m_ChoicedHeros.Clear();
        AddData(data);
    }

    public void ShowPanel_SCB(ByteBuffer data)
    {
        // A false flag leaves the panel and counts unchanged.
        if (data.readBoolean())
        {
            m_ResNum = data.readInt();
            m_NumLb2.text = m_ResNum.ToString();
            UpdateOKBtn();
            if (m_Type == 1)
            {
                DrawPanel();
            }
        }
    }

    public void Buy_SCB(ByteBuffer data)
    {
        if (data.readBoolean())
        {
            // The server returns the new unlock count; the lock hidden is the one at index count
            // minus one, the slot just bought.
            m_Data[m_ZoneId][3] = data.readInt();
            // The remaining reads must follow this order, since each consumes the next values of
            // the same buffer.
            RoleResData.SetCount(ResType.DIAMOND, data.readInt());
            m_HeroLock[(int)m_Data[m_ZoneId][3] - 1].gameObject.SetActive(false);
            ActivityData.SetActivityState(data);
            ActivityData.SetActiMainActionCount(data);
        }
        else
        {
            // On failure the purchase prompt appears only when ApplicationEntry.bPay is set;
            // confirming opens the diamond shop and closes this panel.
            if (ApplicationEntry.bPay)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60021"), () =>
                {
                    BuyDiamond.GetInst().ShowPanel();
                    ClosePanel();
                }, 0);
            }
        }
    }

    public void Get_SCB(ByteBuffer data)
    {
        if (data.readBoolean())
        {
            // Collecting empties the pending amount, so the OK label is refreshed to its
            // empty-state text.
            m_ResNum = 0;
            m_NumLb2.text = "0";
            int coin = data.readInt();
            QuestActivity.UpdateAllActivities(data);
            ActivityData.SetActivityState(data);
            ActivityData.SetActiMainActionCount(data);
            RoleResData.AddCount(ResType.COIN, coin);
            UpdateOKBtn();
            // Award display is reset before the coin entry is added and the award panel is shown.
            BattleData.AwardInfoInit();
            BattleData.AwardItemFun(ResType.COIN, coin, 0);
            GameAwardPanel.GetInst().ShowInfo();
        }
    }

    public void QuestLink()
    {
        if (Lock.CheckLockState(28) == 0)
        {
            Lock.LockRemindMsg("0", "0");
            return;
        }
        int zoneId = BattleData.GetOpenZoneId(0);
        ChaperInfo chapterInfo = BattleData.GetChaperInfo(zoneId, 0);
        // Steps down by 1000 until a zone with server data is found; from 3001 with data only for
        // 2001, it opens 2001, and it stops at 0 or below if none match.
        while (zoneId > 0 && CheckState(zoneId) != 2)
        {
            zoneId -= 1000;
        }
        if (zoneId > 0 && ConfigData.GetValue("ShangYe_Common", zoneId.ToString()) != null)
        {
            SCR_ChapterPanel.GetInst().ShowInfo(1, true);
            SceneInit.m_iBattleType = 0;
            PassInfoPanel.GetInst().ShowInfo(zoneId, false, false, true);
            PlayerMoneyInfo.f_instance.IsShow(true);
            ShowPanel(zoneId);
        }
    }

    public void RemoveChild(Transform trans)
    {
        if (trans.childCount <= 0)
        {
            return;
        }
        for (int i = 0; i < trans.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays the same during the
            // loop and every child is reached.
            Object.Destroy(trans.GetChild(i).gameObject);
        }
    }
}
