/*
 * Runs a per-zone award panel backed by static data that the server sends. InitData replaces all
 * zone records and AddData replaces the record of each zone it reads. ShowPanel picks a zone, and
 * DrawPanel reads its counters, config limits and three award slots, starting a cooldown countdown
 * when the free refreshes are used up. The button handlers send refresh or claim requests;
 * Refresh_SCB and Get_SCB read the replies, merge the records and redraw or close the panel.
 * m_RefreshItemIndex tells DrawPanel whether to draw all slots or only refresh one.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using GameLogic;
using Assets.Code.UI.Common;

public class MinXinPanel : MonoBehaviour
{
    public MinXinItem[]         m_MinXinItems;

    private int                 m_ZoneId;
    private int                 m_CD;
    private int                 m_UsedCount;
    private int                 m_RefreshCount;
    private int                 m_BuyCount;
    private int                 m_MaxUsedCount;
    private int                 m_MaxRefreshCount;

    public static MinXinPanel   m_Inst;
    /// <summary>
    /// Per-zone record: [0] free refreshes used, [1] bought refreshes, [2] claims used, [3]
    /// cooldown time, then (award id, jia) pairs from [4] onward.
    /// </summary>
    private static Dictionary<int, ArrayList> m_Data    = new Dictionary<int, ArrayList>();
    /// <summary>
    /// -1 means DrawPanel initialises all three slots; 0 to 2 means only that slot refreshes, with
    /// a delay. DrawPanel and the error paths set it back to -1.
    /// </summary>
    private static int m_RefreshItemIndex               = -1;

    
    public static MinXinPanel GetInst()
    {
        return m_Inst;
    }

    void Awake()
    {
        m_Inst                              = this;
        gameObject.SetActive(false);
    }

    void Start ()
    {
    }

    /// <summary>
    /// Sends one claim request per slot, using the award ids at positions 4, 6 and 8 of the zone
    /// record. The index is overwritten on each pass, so after the loop it holds the last slot.
    /// </summary>
    void OnGetAward(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        for (int i = 0; i < 3; i++)
        {
            m_RefreshItemIndex              = i;
            int awardId                     = (int)m_Data[m_ZoneId][4 + i * 2];
            ArrayList data                  = new ArrayList() { RoleData.m_iRoleId, m_ZoneId, awardId };
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_MIN_XIN_GET, data, true);
        }
    }

    void OnBackBtn(GameObject go)//返回
    {
        AudioHelper.GetInst().PlayEffect(9);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Asks for type 2 when the free refreshes are used up and the cooldown is still running,
    /// otherwise type 1. For example, with a maximum of 3, used 3 and m_CD 120 it sends 2; with
    /// used 2 it sends 1.
    /// </summary>
    void OnOKBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        int type                            = m_RefreshCount >= m_MaxRefreshCount && m_CD > 0 ? 2 : 1;
        ArrayList data                      = new ArrayList() { RoleData.m_iRoleId, m_ZoneId, type };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_MIN_XIN_REFRESH, data, true);
    }

    /// <summary>
    /// Rebuilds the dictionary with every zone's record copied and position 2, the claim count, set
    /// to 0. The open panel is redrawn only if it is active and enabled.
    /// </summary>
    public static void ResetUsedCount()
    {
        Dictionary<int, ArrayList> temp     = new Dictionary<int, ArrayList>();

        int zoneId;
        foreach (KeyValuePair<int, ArrayList> pair in m_Data)
        {
            ArrayList tempArr               = new ArrayList();
            zoneId      = pair.Key;
            for (int i = 0; i < m_Data[zoneId].Count; i++)
            {
                if (i == 2)
                {
                    tempArr.Add(0);
                }
                else
                {
                    tempArr.Add(m_Data[zoneId][i]);
                }
            }
            temp.Add(zoneId, tempArr);
        }
        m_Data                              = temp;

        MinXinPanel panel                   = GetInst();
        if (panel != null && panel.isActiveAndEnabled)
        {
            panel.DrawPanel();
        }
    }

    /// <summary>
    /// The field order per zone is: zone id, three counters, a time string parsed with
    /// TimeManager.TimeFormatStr, then a pair count. Each pair is read as jia then award id but
    /// stored as award id then jia. A count of zero or less returns after consuming only that
    /// field, so the caller's next reads start right after it.
    /// </summary>
    public static void AddData(ByteBuffer data)
    {
        int count                           = data.readInt();
        if(count <= 0)
        {
            return;
        }

        for (int i = 0; i < count; ++i)
        {
            ArrayList temp                  = new ArrayList();

            int zoneId                      = data.readInt();
            int freeCount                   = data.readInt();
            int buyCount                    = data.readInt();
            int usedCount                   = data.readInt();
            temp.Add(freeCount);
            temp.Add(buyCount);
            temp.Add(usedCount);

            string dtStr                    = data.readUTF();
            temp.Add(DateTime.ParseExact(dtStr, TimeManager.TimeFormatStr, null));

            int cnt1                        = data.readInt();
            for (int j = 0; j < cnt1; j++)
            {
                int jia                     = data.readInt();
                int awardId                 = data.readInt();
                temp.Add(awardId);
                temp.Add(jia);
            }

            if (m_Data.ContainsKey(zoneId))
            {
                m_Data.Remove(zoneId);
            }
            m_Data.Add(zoneId, temp);
        }
    }

    /// <summary>
    /// Clearing first drops zones that are missing from the new data, and resets the slot index
    /// before loading.
    /// </summary>
    public static void InitData(ByteBuffer data)
    {
        m_Data.Clear();
        m_RefreshItemIndex                  = -1;
        AddData(data);
    }
    
    /// <summary>
    /// Returns 0 if the zone has no MinXin_Common row, 1 if it has no record, 4 if claims used
    /// reach the maximum and 2 otherwise. The maximum is AcceptCount plus the VIP bonus; for
    /// example, 3 plus 2 gives 5, so 5 claims used returns 4. It also updates m_MaxUsedCount, which
    /// Get_SCB later compares against.
    /// </summary>
    public int CheckState(int zoneId)
    {
        if (ConfigData.GetValue("MinXin_Common", zoneId.ToString()) == null)
        {
            return 0;
        }

        m_MaxUsedCount                      = int.Parse(ConfigData.GetValue("MinXin_Common", zoneId.ToString(), "AcceptCount")) + VipLevel.GetVIPLevelLimit("PeopleCount");
        if (m_Data.ContainsKey(zoneId))
        {
            if ((int)m_Data[zoneId][2] >= m_MaxUsedCount)
            {
                return 4;
            }
            return 2;
        }
        return 1;
    }

    /// <summary>
    /// True while the minutes since the record's stored time are no more than the zone's CD value.
    /// </summary>
    private bool CheckTime(int zoneId)
    {
        DateTime firstTime                  = (DateTime)m_Data[zoneId][3];
        double srcCD                        = double.Parse(ConfigData.GetValue("MinXin_Common", zoneId.ToString(), "CD"));
        return (TimeManager.GetInst().ServerNowTime - firstTime).TotalMinutes <= srcCD;
    }

    /// <summary>
    /// Counts m_CD down once per second until it drops below 0. For example, 3725 formats as
    /// "01:02:05".
    /// </summary>
    private IEnumerator CountDown()
    {
        while (m_CD >= 0)
        {
            int hour                        = m_CD / 3600;
            int min                         = (m_CD - hour * 3600) / 60;
            String timeStr                  = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, min, m_CD % 60);
            String text                     = string.Format(ConfigData.GetStaticText("61005"), 1);
            m_CD--;

            yield return new WaitForSeconds(1);
        }
    }

    private string GetRefreshCost()
    {
        // The cost row is the next purchase number: with 2 refreshes already bought it reads row
        // "3".
        return ConfigData.GetValue("Rebuy_Common", (m_BuyCount + 1).ToString(), "PeopleHeart");
    }

    //刷新面板
    private void DrawPanel()
    {
        // Needs a record for m_ZoneId with at least ten entries, meaning three award pairs;
        // otherwise the indexing or the casts fail.
        gameObject.SetActive(true);
        m_RefreshCount                      = (int)m_Data[m_ZoneId][0];
        m_BuyCount                          = (int)m_Data[m_ZoneId][1];
        m_UsedCount                         = (int)m_Data[m_ZoneId][2];

        m_MaxUsedCount                      = int.Parse(ConfigData.GetValue("MinXin_Common", m_ZoneId.ToString(), "AcceptCount")) + VipLevel.GetVIPLevelLimit("PeopleCount");
        m_MaxRefreshCount                   = int.Parse(ConfigData.GetValue("MinXin_Common", m_ZoneId.ToString(), "FreeCount"));
        for (int i = 0; i < 3; ++i)
        {
            int awardId                     = (int)m_Data[m_ZoneId][4 + i * 2];
            int jia                         = (int)m_Data[m_ZoneId][4 + i * 2 + 1];
            // A refresh redraws only the chosen slot through the delayed RefreshItem and stops the
            // loop, leaving the other slots as they are.
            if (m_RefreshItemIndex < 0)
            {
                m_MinXinItems[i].Init(awardId, jia);
            }
            else if (m_RefreshItemIndex == i)
            {
                m_MinXinItems[i].RefreshItem(awardId, jia);
                break;
            }

        }
        m_RefreshItemIndex                  = -1;

        // Seconds until the stored time, negative once it has passed. Stopping and then starting
        // the countdown by name keeps only one countdown running.
        m_CD                                = (int) ((DateTime)m_Data[m_ZoneId][3] - TimeManager.GetInst().ServerNowTime).TotalSeconds;
        if (m_RefreshCount >= m_MaxRefreshCount && m_CD > 0)
        {
            StopCoroutine("CountDown");
            StartCoroutine("CountDown");
        }
    }

    public void ShowPanel(int zoneId)
    {
        m_ZoneId                            = zoneId;
        DrawPanel();
    }

    /// <summary>
    /// Stops the countdown before hiding; Get_SCB calls this method by name through Invoke.
    /// </summary>
    private void ClosePanel()
    {
        StopCoroutine("CountDown");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// On success, the reply fields are read in a fixed order: zone records, diamond count,
    /// activity state, main action count. On failure with payments enabled, a confirm dialog offers
    /// to save the UI state, open the diamond shop and close this panel.
    /// </summary>
    public void Refresh_SCB(ByteBuffer data)
    {
        if (data.readBoolean())
        {
            AddData(data);
            RoleResData.SetCount(ResType.DIAMOND, data.readInt());
            ActivityData.SetActivityState(data);
            ActivityData.SetActiMainActionCount(data);

            DrawPanel();
        }
        else
        {
            if (ApplicationEntry.bPay)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60021")
                , delegate
                {
                    CSUISkipMgr.f_instance.BeginSaveUIState();
                    BuyDiamond.GetInst().ShowPanel();
                    ClosePanel();
                }, MsgType.ConfirmAndCancel);
            }
        }
    }

    /// <summary>
    /// On success, the reply is read as zone records, role info, a counted list of items, quests
    /// and activity data, in that order. The panel is then redrawn while claims remain below the
    /// last computed maximum; otherwise it closes after 0.6 s, matching the slot's redraw delay.
    /// </summary>
    public void Get_SCB(ByteBuffer data)
    {
        if (data.readBoolean())
        {
            AddData(data);
            RoleService.UpdateRoleInfo(data);

            int num = data.readInt();
            for (int i = 0; i < num; i++)
            {
                ItemService.AddItemInfo(data);
            }

            QuestActivity.UpdateAllActivities(data);
            QuestPanel.UpdateAllQuests(data);
            ActivityData.SetActivityState(data);
            ActivityData.SetActiMainActionCount(data);

            if ((int)m_Data[m_ZoneId][2] < m_MaxUsedCount)
            {
                DrawPanel();
            }
            else
            {
                m_RefreshItemIndex          = -1;
                Invoke("ClosePanel", 0.6f);
            }
        }
        else
        {
            m_RefreshItemIndex              = -1;
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("61008"));
        }
    }

    /// <summary>
    /// Returns -1 with a reminder while lock state 29 is 0. Otherwise it starts at the latest open
    /// zone and steps down by 1000 until CheckState gives 2 or the id reaches 0 or below. For
    /// example, if zone 3000 gives 4 and zone 2000 gives 2, it opens 2000.
    /// </summary>
    public int QuestLink()
    {
        if (Lock.CheckLockState(29) == 0)
        {
            Lock.LockRemindMsg("0", "0");
            return -1;
        }

        int zoneId                          = BattleData.GetOpenZoneId(0);
        ChaperInfo info                     = BattleData.GetChaperInfo(zoneId, 0);
        while (zoneId > 0)
        {
            if (CheckState(zoneId) == 2)
            {
                break;
            }
            zoneId                          -= 1000;
        }

        // When the loop ran out, the message is shown only if the config has a row for the final
        // id; the id is returned either way.
        if (ConfigData.GetValue("MinXin_Common", zoneId.ToString()) != null)
        {
            if (zoneId > 0)
            {
                SCR_ChapterPanel.GetInst().ShowInfo(1, true);
                SceneInit.m_iBattleType     = 0;
                PassInfoPanel.GetInst().ShowInfo(zoneId, false, false, true);
                ShowPanel(zoneId);
            }
            else
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("61008"));
            }
        }
        return zoneId;
    }
}
