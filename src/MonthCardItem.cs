/*
 * Drives one month-card entry in the purchase panel. It reads its card ID from the
 * EventTriggerListener parameter on its own GameObject, looks the card up in
 * MonthCardData.CardCfgData, and switches the button between a buy state and a claim state.
 * ShowPanel fills the labels and, on first display only, the reward slot. SetDate then shows the
 * days remaining or starts an hourly countdown coroutine. The OK button either opens the diamond
 * purchase panel or sends a claim request to the server.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class MonthCardItem : MonoBehaviour
{
    public string TextColor;
    public string CountColor;

    public BagItem[] m_BagItems;
    public Button m_OKBtn;
    public Text m_ResLb;
    public Text m_NameLb;
    public Text m_DateLb;
    public Text m_OKBtnLb;

    /// <summary>
    /// Guards the reward slot fill in ShowPanel so that it and m_resNum are built once per
    /// component, not on every refresh.
    /// </summary>
    private bool m_IsFirstShow = true;
    /// <summary>
    /// Seconds to wait before the first hourly tick of CountDown; SetDate sets it, and it is reset
    /// to a full hour after each tick.
    /// </summary>
    private int m_Sec;
    /// <summary>
    /// Hours left as shown by CountDown; when it reaches zero the loop ends and the card's end time
    /// is cleared.
    /// </summary>
    private int m_Hour;
    private int m_resNum = 0;

    private Color lbColorTrue = new Color(243.0f / 255.0f, 223.0f / 255.0f, 184.0f / 255.0f);
    private Color lbColorFalse = new Color(180.0f / 255.0f, 180.0f / 255.0f, 180.0f / 255.0f);
    private Color lbEffectColorTrue = new Color(64.0f / 255.0f, 36.0f / 255.0f, 7.0f / 255.0f);
    private Color lbEffectColorFalse = new Color(38.0f / 255.0f, 38.0f / 255.0f, 38.0f / 255.0f);

    void Start()
    {
        EventTriggerListener.Get(m_OKBtn.gameObject).onClick = OnOKBtn;
    }

    private void OnOKBtn(GameObject go)
    {
        QuestItemSort.GetInst().AllSort();
        AudioHelper.GetInst().PlayEffect(19);

        // The card ID is the listener parameter assigned by MonthCardPanel.RefreshMonthCard; the
        // cast throws if it was never set.
        int monthCardID = (int)EventTriggerListener.Get(this.gameObject).parameter;
        MonthCardInfo mi = MonthCardData.CardCfgData[monthCardID];

        // An empty end time means no active card, so the button saves the current UI state and
        // opens the diamond purchase panel.
        if (mi.sEndTime == string.Empty)
        {
            Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
            BuyDiamond.GetInst().isBuyDiamondPanel = true;
            BuyDiamond.GetInst().ShowPanel(null, 0);
        }
        else
        {
            if (mi.bIsTodayCanGet)//领取月卡奖励
            {
                // The claim request carries the role ID and the card ID as a string; this method
                // changes no local card state itself.
                ArrayList arg = new ArrayList();
                arg.Add(RoleData.m_iRoleId);
                arg.Add(monthCardID.ToString());
                CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_SHOP_GET_MONTH_AWARD, arg, false, false);
            }
        }
    }

    void SetBuyInfo()
    {
        int monthCardID = (int)EventTriggerListener.Get(this.gameObject).parameter;
        MonthCardInfo mi = MonthCardData.CardCfgData[monthCardID];
        m_OKBtn.enabled = true;
        m_OKBtnLb.text = string.Format(ConfigData.GetStaticText("60080"),new object[]{});
        m_DateLb.gameObject.SetActive(false);
        SetBtnLbColor(true);

        this.tag = "Recharge";
    }

    void SetGetInfo(bool bIsTodayCanGet)
    {
        if (bIsTodayCanGet)
        {
            m_OKBtn.enabled = true;
            m_OKBtnLb.text = string.Empty;
            SCR_GuideUIEffect.ShowGuide(m_OKBtn.gameObject, true,false,GuideType.eGT_Box);
            this.tag = "McCanGet";
        }
        else
        {
            // Already claimed today: the button stops responding, the label shows the claimed text
            // in grey and the guide effect is turned off.
            m_OKBtn.enabled = false;
            m_OKBtnLb.text = ConfigData.GetStaticText("60083");
            SCR_GuideUIEffect.ShowGuide(m_OKBtn.gameObject, false, false, GuideType.eGT_Normal);
            SetBtnLbColor(false);
            this.tag = "HasBeGet";
        }
        m_DateLb.gameObject.SetActive(true);
    }

    void SetBtnLbColor(bool bFlag)
    {
        Color tempColor = bFlag ? lbColorTrue : lbColorFalse;
        m_OKBtnLb.color = tempColor;
    }

    public void ShowPanel()
    {
        this.gameObject.SetActive(true);
        int monthCardID = (int)EventTriggerListener.Get(this.gameObject).parameter;
        MonthCardInfo mi = MonthCardData.CardCfgData[monthCardID];
        // An expired card is treated like an unowned one: ServerTime at or past the parsed end
        // time forces the claim flag off and shows the buy state. ParseExact throws if sEndTime
        // does not match TimeManager.TimeFormatStr.
        if (mi.sEndTime == string.Empty || System.DateTime.ParseExact(mi.sEndTime, TimeManager.TimeFormatStr, null) <= TimeManager.GetInst().ServerTime)
        {
            mi.bIsTodayCanGet = false;
            SetBuyInfo();
        }
        else
        {
            SetGetInfo(mi.bIsTodayCanGet);
        }
        if (m_IsFirstShow)
        {
            m_IsFirstShow = false;
            AwardData award = new AwardData(mi.sAwardId,false);
            int index = 0;
            // Only the first reward fills a slot (index < 1). Resources are tried first, and items
            // only if no resource took slot 0, so m_resNum ends up as that first resource's
            // amount.
            foreach (KeyValuePair<int, int> pair in award.m_ResDic)//资源类型奖励
            {
                if (index < 1)
                {
                    m_BagItems[index].SetItemInfo((ResType)pair.Key,RoleResData.GetBigIcon((ResType)pair.Key), pair.Value.ToString());
                    m_BagItems[index].ShowTween(false);
                    m_resNum += pair.Value;
                    index++;
                }
            }

            foreach (KeyValuePair<int, KeyValuePair<int, int>> itemPair in award.m_ItemDic)//装备类型奖励
            {
                if (index < 1)
                {
                    ItemInfo itemcfg = ItemData.GetLocalItemInfo(itemPair.Value.Key);
                    m_BagItems[index].Info = itemcfg;
                    m_BagItems[index].SetInfo(itemcfg.iListID, itemcfg.sIcon, itemcfg.sIconBg, itemcfg.iQuality, itemPair.Value.Value.ToString(), itemcfg.iFormatIndex);
                    index++;
                }

            }
        }
        // Example: if the first resource reward is 100, the text is formatted with 30 and 3000;
        // with only an item reward, m_resNum stays 0.
        m_ResLb.text = string.Format(ConfigData.GetStaticText("60085"), 30, 30 * m_resNum);
        m_NameLb.text = mi.sDisplayName;
        QuestItemSort.GetInst().AllSort();
    }

    public void SetDate()
    {
        int monthCardID = (int)EventTriggerListener.Get(this.gameObject).parameter;
        MonthCardInfo mi = MonthCardData.CardCfgData[monthCardID];

        // With no end time, the base is the local clock plus 29 days, while the difference below
        // uses server time.
        System.DateTime endDate = mi.sEndTime != string.Empty ? System.DateTime.ParseExact(mi.sEndTime, TimeManager.TimeFormatStr, null) : System.DateTime.Now.AddDays(29);
        System.TimeSpan awardSpace = endDate - TimeManager.GetInst().ServerNowTime;
        // More than a day left shows whole days rounded down, e.g. 3.6 days shows 3.
        if (awardSpace.TotalDays > 1)
        {
            int day = Mathf.FloorToInt((float)awardSpace.TotalDays);
            m_DateLb.text = string.Format(ConfigData.GetStaticText("60086"), day);
            MonthCardData.ChangeRedState();
        }
        else
        {
            // Example: 2.5 hours left gives m_Hour 3 and m_Sec 9000 - 2*3600 = 1800, so the first
            // tick comes after the partial half hour.
            m_Hour = Mathf.CeilToInt((float)awardSpace.TotalHours);
            m_Sec = Mathf.CeilToInt((float)awardSpace.TotalSeconds) - awardSpace.Hours * 60 * 60;
            // Stopping by name first keeps a repeated SetDate call from running two countdowns at
            // once.
            StopCoroutine("CountDown");
            StartCoroutine("CountDown");
        }
        // With payment disabled, the whole entry is hidden whatever its card state.
        if (!ApplicationEntry.bPay)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Lets the panel stop this entry's countdown when it closes.
    /// </summary>
    public void StopCrtine()
    {
        StopCoroutine("CountDown");
    }

    IEnumerator CountDown()
    {
        // If the end time has already passed, m_Hour is zero or negative, the loop is skipped and
        // the card is cleared at once.
        while (m_Hour > 0)
        {
            if (m_Hour > 1)
            {
                m_DateLb.text = string.Format(ConfigData.GetStaticText("60087"), m_Hour);
            }
            else
            {
                m_DateLb.text = ConfigData.GetStaticText("60088");
            }
            yield return new WaitForSeconds(m_Sec);
            m_Sec = 60 * 60;
            m_Hour--;
        }
        int monthCardID = (int)EventTriggerListener.Get(this.gameObject).parameter;
        StopCoroutine("CountDown");
        // Clearing the end time makes the next ShowPanel or OnOKBtn treat the card as unowned.
        MonthCardData.CardCfgData[monthCardID].sEndTime = string.Empty;
        MonthCardData.ChangeRedState();
    }
}
