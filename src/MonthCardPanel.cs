/*
 * Holds the month-card entries as a scene singleton and keeps them in step with MonthCardData. It
 * assigns each entry its card ID, refreshes the entries after server replies, and stops their
 * countdowns when the panel is closed.
 */
using UnityEngine;

public class MonthCardPanel : MonoBehaviour
{
    public MonthCardItem[] m_MonthCardItemArr;
    public static MonthCardPanel m_Inst;

    public static MonthCardPanel GetInst()
    {
        return m_Inst;
    }

    void Awake()
    {
        // The last instance to awake becomes the one GetInst returns; it is never cleared here.
        m_Inst = this;
    }

    void Start()
    {

    }

    private void OnBackBtn(GameObject go)
    {
        StopCrtine();
        MainScenePanel.GetInst().SetResouceDepth(0, false, 31);
        this.gameObject.SetActive(false);
    }

    public static void UpdateData()
    {
        foreach (var monthCardID in MonthCardData.CardCfgData.Keys)
        {
            // Marks every configured card as claimable, then redraws only if the panel is
            // currently active.
            MonthCardData.CardCfgData[monthCardID].bIsTodayCanGet = true;
        }
        BaseData.ChangeRedState(1005,2, true);          //计算状态改变
        if (GetInst() != null && GetInst().isActiveAndEnabled)
        {
            GetInst().ShowPanel();
        }
    }

    public void ShowPanel()
    {
        // The panel stays hidden while the discount container is showing, but its entries are
        // still refreshed.
        if (!BuyDiamond.GetInst().DiscountCon.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        RefreshMonthCard();
        MainScenePanel.GetInst().SetResouceDepth(31, true, 0);
    }

    public void StopCrtine()
    {
        for (int i = 0; i < m_MonthCardItemArr.Length; i++)
        {
            m_MonthCardItemArr[i].StopCrtine();
        }
    }

    public void RefreshMonthCard()
    {
        for (int i = 0; i < m_MonthCardItemArr.Length; i++)
        {
            MonthCardItem item = m_MonthCardItemArr[i];
            EventTriggerListener listener = EventTriggerListener.Get(item.gameObject);
            // The ID must be set before ShowPanel and SetDate, which read it back from this
            // listener. MonthCardID needs at least as many entries as m_MonthCardItemArr.
            listener.parameter = MonthCardData.MonthCardID[i];
            item.ShowPanel();
            item.SetDate();
        }
    }

    //收到领取月卡回复
    public void GetAward_SCB(int iCardId)
    {
        MonthCardInfo monthInfo = MonthCardData.CardCfgData[iCardId];
        monthInfo.bIsTodayCanGet = false;
        RefreshMonthCard();
        BattleData.AwardInfoInitByID(monthInfo.sAwardId, 1f);
    }

    //收到充值月卡回复
    public void Recharge_SCB(int iCardId, bool isTodayCanGet, int iDays)
    {
        MonthCardInfo monthInfo = MonthCardData.CardCfgData[iCardId];
        monthInfo.bIsTodayCanGet = isTodayCanGet;
        // Stored in TimeManager.TimeFormatStr so MonthCardItem can parse it back; e.g. iDays 30
        // sets the end 30 days after server now.
        monthInfo.sEndTime = TimeManager.GetInst().ServerNowTime.AddDays(iDays).ToString(TimeManager.TimeFormatStr);
        RefreshMonthCard();
    }
}
