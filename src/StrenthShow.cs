/*
 * Tracks the strength resource: its maximum from PlayerLevel_Common by role level, its recovery
 * interval, its next recovery time and the daily purchase count. This state is static, so
 * UpdateStrenthTime and CastStrengthUpdate can run without an instance. The instance handles the
 * buy dialog, the server reply and a hold-to-show info panel. ShowPanel opens a confirmation,
 * HandleEnsureBtn sends the request, and ServerCallBack reads a reply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;


public class StrenthShow :MonoBehaviour
{
    private bool IsPress = false;
    public GameObject ShowBtn;
    public GameObject StrenthShowPanel;
    private string StrenthText;
    public static string BuyStrenthText;
    public static string DiamondNotEnougthText;
    public static int UsedCount;//记录今日购买力量次数
    public static int UsedCountLimit;//购买力量最大值
    /// <summary>
    /// Holds values from the Strenth column of Rebuy_Common; ShowPanel indexes it with UsedCount to
    /// get the cost of the next purchase.
    /// </summary>
    public static ArrayList Array = new ArrayList();
    public static bool isRecovering = true;
    public static int maxStrength = 0;//最大体力
    public static int recoverCount = 0;//恢复速度；
    public static DateTime nextRecoverTime;
    public static StrenthShow inst;

    public static StrenthShow GetInst()
    {
        return inst;
    }

    void OnDestroy()
    {
        inst = null;
    }

    void Awake()
    {
        inst = this;
    }

    void Start()
    {
        Array = ChangeCommon() ;
        maxStrength = int.Parse(ConfigData.GetValue("PlayerLevel_Common", RoleData.RoleLv.ToString(), "VitaLimit"));
        StrenthShowPanel.SetActive(false);
    }



    public static ArrayList ChangeCommon()
    {
        // The list is cleared and refilled in place, so the static Array and the returned
        // reference are the same object. Rows with an empty Strenth cell are skipped, so list
        // positions need not match row keys.
        Array.Clear();
        ConfigTable tShopTable = ConfigData.GetValue("Rebuy_Common");
        foreach (KeyValuePair<string, ConfigRow> pair in tShopTable.m_Data)
        {
            string StrengthText = pair.Value.GetValue("Strenth");
            if (StrengthText != string.Empty)
            {
                int Strength = int.Parse(StrengthText);
                Array.Add(Strength);
            }
        }

        return Array;
    }

    public void ServerCallBack(ByteBuffer data)
    {
        // The reply is read in a fixed order: success flag, role info, used count, quests,
        // activities, activity state, then counts. Each reader must consume exactly its own part
        // of the buffer.
        bool sucess = data.readBoolean();
        if (sucess == true)
        {
            RoleService.UpdateRoleInfo(data);
            StrenthShow.UsedCount = data.readInt();
            QuestPanel.UpdateAllQuests(data);
            QuestActivity.UpdateAllActivities(data);
            ActivityData.SetActivityState(data);
            ActivityData.SetActiMainActionCount(data);

            if (PassInfoPanel.GetInst().gameObject.activeSelf)
            {
                PassInfoPanel.GetInst().SetStrength();
            }
        }
        else if (MsgBoxPanel.GetInst() && ApplicationEntry.bPay)
        {
            SetNotEnough();
            MsgBoxPanel.GetInst().ShowInfo(DiamondNotEnougthText, HandleRechargeBtn);
        }
    }


    public void HandleEnsureBtn()
    {
        ArrayList array = new ArrayList();
        array.Add(RoleData.m_iRoleId);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_DIAMOND_STRENTH, array, true);
    }

    public void HandleShowBtn(GameObject go, bool state)
    {
        IsPress = state;
        StrenthShowPanel.transform.parent = go.transform;
        StrenthShowPanel.layer = LayerMask.NameToLayer("Mask");
        // The coroutine checks IsPress once per second. While it is true, the panel is shown and
        // refreshed; on the first tick after it turns false, the panel is hidden and the loop
        // ends.
        StartCoroutine(ShowStrenth());
    }

    public void HandleRechargeBtn()
    {
        BuyDiamond.GetInst().ShowPanel();
    }

    public void SetNotEnough()
    {
        string tempText = ConfigData.GetStaticText("60021");
        DiamondNotEnougthText = tempText.Replace("#r", "\n");
    }

    public void SetStrenth()
    {
        if (RoleResData.GetCount(ResType.STRENTH) < maxStrength)
        {
            int seconds = (int)(nextRecoverTime - TimeManager.GetInst().ServerNowTime).TotalSeconds;
            int hour = seconds / 3600;
            int min = seconds / 60;
            int sec = seconds % 60;
            TimeSpan time1 = new TimeSpan(hour, min, sec);
            // This is the number of seconds until full: one full interval for each point after the
            // next one, plus the time left to the next one. For example, max 60, current 57,
            // interval 300 and 120 seconds left give 2 * 300 + 120 = 720 seconds.
            int TotalTime = (maxStrength - RoleResData.GetCount(ResType.STRENTH) - 1) * recoverCount + seconds;
            hour = TotalTime / 3600;
            min = (TotalTime) / 60 - hour * 60;
            sec = TotalTime % 60;
            TimeSpan Totaltime = new TimeSpan(hour, min, sec);
            int totalRecoverCount = recoverCount / 60;
        }

        UsedCountLimit = VipLevel.GetVIPLevelLimit("Energy");
    }

    IEnumerator ShowStrenth()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);

            if (IsPress)
            {
                StrenthShowPanel.SetActive(true);
                SetStrenth();
            }
            else
            {
                StrenthShowPanel.SetActive(false);
                break;
            }
        }
    }

    public static void UpdateStrenthTime()
    {
        maxStrength = int.Parse(ConfigData.GetValue("PlayerLevel_Common", RoleData.RoleLv.ToString(), "VitaLimit"));
        if (recoverCount == 0)
        {
            recoverCount = int.Parse(ConfigData.GetValue("InitValues_Common", "VITALITY_INTERVAL", "Value"));
        }

        if (RoleResData.GetCount(ResType.STRENTH) < maxStrength)
        {
            int toNextExecutionTime;

            if (RoleData.m_lStrengthCountDown > 0)
            {
                // A positive countdown from RoleData restarts the timer from server time and is
                // then zeroed, so it is used only once.
                nextRecoverTime = TimeManager.GetInst().ServerNowTime.AddSeconds(RoleData.m_lStrengthCountDown);
                toNextExecutionTime = (int)RoleData.m_lStrengthCountDown;
                RoleData.m_lStrengthCountDown = 0;
            }
            else
            {
                toNextExecutionTime = (int)(nextRecoverTime - TimeManager.GetInst().ServerNowTime).TotalSeconds;
            }
            if (toNextExecutionTime <= 0)
            {
                // When the time is overdue, one point is granted for reaching it plus one for each
                // full interval past it. With interval 300 and -650 seconds, 650 / 300 + 1 = 3
                // points, and the time moves 900 seconds ahead, to 250 seconds from now.
                int flag = -toNextExecutionTime / recoverCount + 1;
                RoleResData.AddCount(ResType.STRENTH, flag);

                if (RoleResData.GetCount(ResType.STRENTH) > maxStrength)
                {
                    // The count is clamped at the maximum and the timer is left as it is.
                    // CastStrengthUpdate resets the timer from server time while strength equals
                    // the maximum.
                    RoleResData.SetCount(ResType.STRENTH, maxStrength);
                }
                else
                {
                    nextRecoverTime = nextRecoverTime.AddSeconds(flag * recoverCount);
                }
            }
        }
    }

    public static void CastStrengthUpdate()
    {
        if (RoleResData.GetCount(ResType.STRENTH) == maxStrength)
        {
            nextRecoverTime = TimeManager.GetInst().ServerNowTime.AddSeconds(recoverCount);//这里用服务器时间加了恢复一点的时间
        }
    }

    public static void SetUsedCount(int count)
    {
        StrenthShow.UsedCount = count;
    }

    public void ShowPanel()
    {
        if (MsgBoxPanel.GetInst() == null)
        {
            return;
        }
        UsedCountLimit = VipLevel.GetVIPLevelLimit("Energy");
        if (StrenthShow.UsedCount < UsedCountLimit)
        {
            // Here UsedCount is below the limit and indexes the cost of the next purchase. The
            // format arguments are the cost, the strength gained from BuyGold_Common, the
            // purchases left and the limit; for example, 2 used of 5 leaves 3.
            int tCost = (int)Array[StrenthShow.UsedCount];
            int changVitlityCount = int.Parse(ConfigData.GetValue("BuyGold_Common", "1", "Strenth"));
            string tempText = ConfigData.GetStaticText("60028");
            StrenthShow.BuyStrenthText = tempText.Replace("#r", "\n");
            StrenthShow.BuyStrenthText = string.Format(StrenthShow.BuyStrenthText, tCost, changVitlityCount, UsedCountLimit - UsedCount, UsedCountLimit);
            MsgBoxPanel.GetInst().ShowInfo(StrenthShow.BuyStrenthText, HandleEnsureBtn);
        }
        else
        {
            StrenthShow.BuyStrenthText = ConfigData.GetStaticText("60026");
            MsgBoxPanel.GetInst().ShowInfo(StrenthShow.BuyStrenthText, null,1);
        }
    }
}
