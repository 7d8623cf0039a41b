/*
 * Runs the diamond recharge and gift-pack panel. It builds purchasable rows from the
 * Recharge_Common config, sends purchases to the Android SDK with a packed extra-info string, and
 * reports finished payments to the server, retrying on a timer. Static state (m_DataDic,
 * m_TimeDic, m_BuyDiamondItems) holds per-gift purchase counts and cooldown times that InitData
 * loads from a server buffer, so it must run before AssignInfo reads them. Gift rotation walks
 * config id lists, skipping gifts whose purchase limit is used up and wrapping at the ends.
 * OnGiftTime moves each timed gift's next time forward by its configured cooldown, and m_Inst lets
 * static callbacks reach the live panel.
 */
using UnityEngine;

using LitJson;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Assets.Code.UI.Common;
using System;

public class BuyDiamond : MonoBehaviour
{
    public delegate void Callback();
    public GameObject RechargePanel;

    [HideInInspector]
    public List<int> m_ShowGiftList;
    /// <summary>
    /// Same ids as m_ShowGiftList in reverse order, so GetNextGift over it steps backwards through
    /// the show list.
    /// </summary>
    private List<int> m_ShowGiftReverseList;
    public GiftInfoPanel m_InfoPanel;

    [HideInInspector]
    public Callback m_CallBack;
    public GameObject m_RechargePanel;
    public VipLevel m_VipLevel;
    public GameObject m_BackBtn;
    public Button m_PrivilegeBtn;
    public Image m_PrivilegeImg;
    public GameObject m_Privilege;
    public GameObject m_PageBtnPanel;
    /// <summary>
    /// Makes AssignInfo build the rows only on the first ShowPanel; later opens reuse the rows
    /// already appended to m_WList.
    /// </summary>
    bool m_IsFirstShow = true;
    public UGUIList m_WList;
    string _sExtInfo;
    /// <summary>
    /// Which view PrivilegeButton switches to next: true shows the recharge list, false shows the
    /// privilege view.
    /// </summary>
    bool m_ShowType;
    public bool isBuyDiamondPanel = false;

    [HideInInspector]
    public static Dictionary<int, GiftData> m_DataDic;

    [HideInInspector]
    public static SortedDictionary<DateTime, int> m_TimeDic;

    [HideInInspector]
    public static Dictionary<int, BuyDiamondItem> m_BuyDiamondItems;

    private PanelTween m_pt;
    public GameObject FirstRechargeCon;
    public GameObject DiscountCon;
    int m_GiftId;
    int m_DiscountId;
    /// <summary>
    /// Gift chosen from the buy list or the timed list; OnGiftTime compares against it to decide
    /// whether to advance the timed gift.
    /// </summary>
    int m_MainGiftId;
    /// <summary>
    /// Start sets this 31 seconds before now, so the first NextTimeGift call passes its 30-second
    /// throttle.
    /// </summary>
    DateTime m_LastOnTime;

    public GiftInfo _GiftInfo;

    List<int> m_BuyGiftList;
    List<int> m_TimeGiftList;

    public static BuyDiamond m_Inst;
    /// <summary>
    /// Retry limit for _DoRecharge; RechargeLoop gives up once _iC2STimes, counted from 1, goes
    /// past it.
    /// </summary>
    private int _iTotalTimes = 5;
    private int _iC2STimes = 0;
    public static BuyDiamond GetInst()
    {
        return m_Inst;
    }
    void Awake()
    {
        m_Inst = this;

        m_pt = new PanelTween(gameObject);

        m_BuyGiftList = new List<int>();
        m_TimeGiftList = new List<int>();
        m_ShowGiftList = new List<int>();
        m_ShowGiftReverseList = new List<int>();
        // Each config value is a comma-separated list of gift ids; int.Parse throws on any entry
        // that is not a plain integer.
        string[] sts = ConfigData.GetValue("GiftList_Common", "1", "GiftList").Split(',');
        for (int i = 0; i < sts.Length; i++)
        {
            m_BuyGiftList.Add(int.Parse(sts[i]));
        }
        sts = ConfigData.GetValue("GiftList_Common", "2", "GiftList").Split(',');
        for (int i = 0; i < sts.Length; i++)
        {
            m_TimeGiftList.Add(int.Parse(sts[i]));
        }
        sts = ConfigData.GetValue("GiftList_Common", "3", "GiftList").Split(',');
        for (int i = 0; i < sts.Length; i++)
        {
            m_ShowGiftList.Add(int.Parse(sts[i]));
            m_ShowGiftReverseList.Add(int.Parse(sts[i]));
        }
        m_ShowGiftReverseList.Reverse();
        // Returns 0 when InitData has not yet filled m_DataDic.
        NextBuyGift();
    }
    // Use this for initialization
    void Start()
    {
        EventTriggerListener.Get(m_BackBtn).onClick = BackButton;
        EventTriggerListener.Get(m_PrivilegeBtn.gameObject).onClick = PrivilegeButton;

        gameObject.SetActive(false);
        m_PrivilegeBtn.gameObject.SetActive(ApplicationEntry.bVip);

        // Back-dates the throttle stamp so NextTimeGift's first check (more than 30 seconds
        // elapsed) already passes.
        m_LastOnTime = TimeManager.GetInst().ServerNowTime.AddSeconds(-31);
    }

    /// <summary>
    /// Returns at once when payment is turned off, leaving the callback and UI state unchanged.
    /// </summary>
    public void ShowPanel(Callback callBack = null, int depth = 0)
    {
        if (!ApplicationEntry.bPay)
            return;

        m_CallBack = callBack;

        if (!MainSceneLoader.f_instance._uiLayerB.gameObject.activeSelf)
        {
            SCR_UILayerMgr.ms_instance.SetUILayer("UILayerB");
        }

        MainUIManager.f_instance.m_UICamera.depth = 1;
        MainBackBtn.f_instance.OpenMainBackButton(gameObject);
        RechargePanel.gameObject.SetActive(true);
        PlayerMoneyInfo.f_instance.m_MoneyMask.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(PlayerMoneyInfo.f_instance.m_MoneyMask);
        CSUISkipMgr.f_instance.RecordOpenedUI(RechargePanel.gameObject);
        if (m_IsFirstShow)
            AssignInfo();
        gameObject.SetActive(true);

        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);

        // Set to true so the next PrivilegeButton call always opens on the recharge list and flips
        // the flag back to false.
        m_ShowType = true;
        PrivilegeButton(null);
        m_GiftId = 0;

        if (IsFirstRecharge())
        {
            FirstRechargeShow(true);
        }
        else
        {
            FirstRechargeShow(false);
        }
    }

    public void FirstShowPanel()
    {
        ArrayList prm = new ArrayList();
        prm.Add(RoleData.m_iRoleId);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_SHOP_GET_RECHARGE, prm);

    }

    public void AssignInfo()
    {
        // Rows come from Type 0, 1 and 2 entries; each row's click parameter is its recharge id,
        // which OnBuyDiamond reads back.
        m_BuyDiamondItems = new Dictionary<int, BuyDiamondItem>();
        foreach (KeyValuePair<string, ConfigRow> rowInfo in ConfigData.GetValue("Recharge_Common").m_Data)
        {
            
            // Types 1 and 2 are shown without the first-purchase mark; OnBuyDiamond treats them as
            // month cards.
            if (rowInfo.Value.GetValue("Type") == "1"
                || rowInfo.Value.GetValue("Type") == "2")
            {
                GameObject row = m_WList.Append();
                EventTriggerListener.Get(row).onClick = OnBuyDiamond;
                int id = int.Parse(rowInfo.Key);
                EventTriggerListener.Get(row).parameter = id;
                BuyDiamondItem bd = row.GetComponent<BuyDiamondItem>();
                bd.Init(id, rowInfo.Value);
                bd.UpdateData(false);
                m_BuyDiamondItems.Add(id, bd);
                bd.SetPrice();
            }

            if (rowInfo.Value.GetValue("Type") == "0")
            {
                GameObject row = m_WList.Append();
                EventTriggerListener.Get(row).onClick = OnBuyDiamond;
                int id = int.Parse(rowInfo.Key);
                EventTriggerListener.Get(row).parameter = id;
                BuyDiamondItem bd = row.GetComponent<BuyDiamondItem>();
                bd.Init(id, rowInfo.Value);
                // Type 0 rows are marked as a first purchase while m_DataDic still records zero
                // buys; the id must already be a key there.
                bd.UpdateData(JudgeIsFirst(id));
                m_BuyDiamondItems.Add(id, bd);
                bd.SetPrice();                
            }
        }

        m_WList.ShowOrHide(true);
        m_WList.ResetPosition();

        m_VipLevel.UpdateVipLevel();
        m_IsFirstShow = false;
    }

    public bool JudgeIsFirst(int id)
    {
        // Throws when id has no entry, so InitData must have loaded it first.
        return m_DataDic[id].m_Count == 0;
    }

    /// <summary>
    /// Toggles between the recharge list and the privilege page. The VIP level panel shows only
    /// when ApplicationEntry.bVip is set, and the button sprite names the view it switches to.
    /// </summary>
    public void PrivilegeButton(GameObject go)
    {
        if (m_ShowType)
        {
            m_PrivilegeImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/tequanchakan");
            m_RechargePanel.SetActive(true);
            if (ApplicationEntry.bVip)
                m_VipLevel.gameObject.SetActive(true);
            else
                m_VipLevel.gameObject.SetActive(false);
            m_Privilege.SetActive(false);
            m_PageBtnPanel.SetActive(false);
            m_ShowType = false;
        }
        else
        {
            m_PrivilegeImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/vip_chongzhi");
            m_RechargePanel.SetActive(false);
            if (ApplicationEntry.bVip)
                m_VipLevel.Open(true);
            else
                m_VipLevel.gameObject.SetActive(false);
            m_Privilege.SetActive(true);
            m_PageBtnPanel.SetActive(true);
            m_ShowType = true;
        }
    }


    public void OnBuyDiamond(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect((int)Audio_SystemEffectID.BUTTON_0, 0f);
        int id = (int)EventTriggerListener.Get(go).parameter;
        // Recharge types other than "0" are month cards and pass a lock check plus an expiry check
        // first.
        if (ConfigData.GetValue("Recharge_Common", id.ToString(), "Type") != "0")
        {
            // A lock state of 0 means the month-card feature is still locked, so a reminder shows
            // instead of a purchase.
            if (Lock.CheckLockState((int)LockType.LOCK_MONTH_CARD) == 0)
            {
                Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", ((int)LockType.LOCK_MONTH_CARD).ToString(), "BattleID"), "0");
                return;
            }
            MonthCardInfo sInfo = MonthCardData.CardCfgData[id];
            // Buys only when the card has no end time or its end time is not after the server
            // time; otherwise an info message shows.
            if (sInfo.sEndTime == String.Empty || DateTime.ParseExact(sInfo.sEndTime, TimeManager.TimeFormatStr, null) <= TimeManager.GetInst().ServerTime)
                DoBuy(m_BuyDiamondItems[id].m_ListID, m_BuyDiamondItems[id].m_Info.sIAPID, m_BuyDiamondItems[id].m_Info.Price, m_BuyDiamondItems[id].m_Info.sName, m_BuyDiamondItems[id].m_Info.Diamond);
            else
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80030"), null, 2);
            return;
        }
        DoBuy(m_BuyDiamondItems[id].m_ListID, m_BuyDiamondItems[id].m_Info.sIAPID, m_BuyDiamondItems[id].m_Info.Price, m_BuyDiamondItems[id].m_Info.sName, m_BuyDiamondItems[id].m_Info.Diamond);
    }

    public void DoBuy(int id, string IAPID = "", float iPrice = 0f, string sName = "", int iCount = 1)
    {
        // All purchases go through the SDK route; the first argument is the row's m_ListID, not
        // the recharge config id.
        _DoBuyMIBETRA(id, IAPID, iPrice, sName, iCount);
    }
    //小米
    private  void _DoBuyXiaoMi(int id, string IAPID = "", float iPrice = 0f, string sName = "", int iCount = 1)
    {
        string extInfo = string.Format("{0}------{1}------{2}", Guid.NewGuid(), ApplicationEntry.sServerId, id);
        CommunicateWithJava.GetInst().onBuyDiamond(RoleData.m_iRoleId, IAPID, extInfo);
    }
    private  void _DoBuyAndroidJQ(int id, string IAPID = "", float iPrice = 0f, string sName = "", int iCount = 1)
    {
    }
    private  void _DoBuyMIBETRA(int id, string IAPID = "", float iPrice = 0f, string sName = "", int iCount = 1)
    {

        // Packs a fresh GUID, server id, list id and role id, separated by "------", into the
        // extra info handed to the SDK with the product id.
        string extInfo = string.Format("{0}------{1}------{2}------{3}", Guid.NewGuid(), ApplicationEntry.sServerId, id,RoleData.m_iRoleId);
        SCR_SDKToAndroid.GetInst().BuyProduct(IAPID, extInfo);
    }

    private void CloseConnect()
    {
        Connecting.GetInst().ForceHide();
    }
    public void TestQueryDiamondResult()
    {
        OnXiaoMiPaySucceed("9786bffc-996d-4553-aa33-f7e92c0b29d5------0------1000");
    }
    /// <summary>
    /// Only the first '|'-separated field is kept, as the trade id for the server.
    /// </summary>
    public void OnXiaoMiPaySucceed(string msg)
    {
        string[] strArray = msg.Split('|');
        string gameTrade = strArray[0];
        _RechargeParamList = new ArrayList() { RoleData.m_iRoleId, gameTrade };
        _DoRecharge();
    }
    /// <summary>
    /// Role id and trade id kept between calls so every retry of _DoRecharge resends the same
    /// request.
    /// </summary>
    private ArrayList _RechargeParamList = null;
    private void _DoRecharge()
    {
        // Sends role id, trade id and the platform enum value; _RechargeParamList must be set
        // first.
        ArrayList prm = new ArrayList() { _RechargeParamList[0], _RechargeParamList[1],(int)PlatformBase.ePlatform };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_SHOP_RECHARGE_JQ, prm);
    }

    public void RechargeFromServer(string gameTrade)
    {
        // Cancels any retry scheduled by RechargeLoop and restarts the count at 1 for the new
        // trade.
        CancelInvoke("_DoRecharge");
        _iC2STimes = 1;
        _RechargeParamList = new ArrayList() { RoleData.m_iRoleId, gameTrade };
        _DoRecharge();
    }

    public void RechargeLoop()
    {
        // Post-increment check: starting at 1, calls that see 1 to 5 each schedule another send in
        // two seconds, and the call that sees 6 hides the connecting view and shows the tip text
        // if it is not empty.
        if (_iC2STimes++ > _iTotalTimes)
        {
            Connecting.GetInst().ForceHide();
            string sTips = ConfigData.GetStaticText("61032");
            if (sTips.Length > 0)
                MsgBoxPanel.GetInst().ShowInfo(sTips);
        }
        else
        {
            // Invoke by method name pairs with CancelInvoke("_DoRecharge") in RechargeFromServer.
            Invoke("_DoRecharge", (float)2);
        }
    }

    public void OnBuyDiamondVerifyAppstore(string transaction)
    {
        // Sends the role id, _sExtInfo parsed as an int and the store transaction id.
        ArrayList prm = new ArrayList() { RoleData.m_iRoleId, int.Parse(_sExtInfo), transaction};
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_SHOP_RECHARGE_APPSTORE, prm);
    }

    public void BackButton(GameObject go)
    {
        if (HeroListPanel.GetInst().gameObject.activeInHierarchy)
        {
            AudioHelper.GetInst().PlayEffect((int)Audio_BackgroundID.HEROLIST_0, 0f);
        }

        // Uses the string form so it stops the GiftCD started by name in ChangeNextDisconut.
        StopCoroutine("GiftCD");
        CSUISkipMgr.f_instance.ToLastUIState();

        // When the gift info panel is open for a VIP player, a second UI state is unwound.
        if (RoleData.VipLv >= 1 && m_InfoPanel.gameObject.activeSelf)
        {
            CSUISkipMgr.f_instance.ToLastUIState();
        }

        if (HeroWeaponUpStarPanel.f_instance.gameObject.activeSelf)
        {
            HeroWeaponUpStarPanel.f_instance.SetHoldProp();
        }
    }

    /// <summary>
    /// Reads a count, then for each entry the id as text, purchase count, next-time string and hot
    /// value, replacing both static tables.
    /// </summary>
    public static void InitData(ByteBuffer data)
    {
        m_DataDic = new Dictionary<int, GiftData>();
        m_TimeDic = new SortedDictionary<DateTime, int>();
        int len = data.readInt();
        for (int i = 0; i < len; i++)
        {
            GiftData newData = new GiftData();
            int id = int.Parse(data.readUTF());
            newData.m_Count = data.readInt();
            newData.m_NextTime = data.readUTF();
            newData.m_hot = data.readInt();
            if (newData.m_NextTime != string.Empty)
            {
                DateTime time = DateTime.ParseExact(newData.m_NextTime, TimeManager.TimeFormatStr, null);
                // Gifts with equal times are spread one second apart, so 12:00:00 taken twice
                // becomes 12:00:00 and 12:00:01.
                while (m_TimeDic.ContainsKey(time))
                {
                    time = time.AddSeconds(1);
                }
                m_TimeDic.Add(time, id);
            }

            m_DataDic.Add(id, newData);
        }

        // The timer is started only when at least one gift has a next time.
        if (m_TimeDic.Count > 0)
            TimeManager.GetInst().NextGiftTimer();
    }

    /// <summary>
    /// Expects giftId to be in m_TimeDic. Example: key 12:00 with a CD of 30 gives 12:30, saved as
    /// the gift's next time with its count reset to 0, then re-keyed in m_TimeDic.
    /// </summary>
    public static void OnGiftTime(int giftId)
    {
        DateTime nextTime = new DateTime();
        foreach (KeyValuePair<DateTime, int> d in m_TimeDic)
        {
            if (d.Value == giftId)
            {
                nextTime = d.Key;
                break;
            }
        }

        m_TimeDic.Remove(nextTime);

        int cd = int.Parse(ConfigData.GetValue("Gift_Common", giftId.ToString(), "CD"));
        nextTime = nextTime.AddMinutes(cd);
        string timeStr = nextTime.ToString(TimeManager.TimeFormatStr);
        UpdateData(giftId, timeStr);


        // The bump happens after the string is saved, so m_TimeDic can be up to a few seconds
        // later than the stored time.
        while (m_TimeDic.ContainsKey(nextTime))
        {
            nextTime = nextTime.AddSeconds(1); 
        }

        m_TimeDic.Add(nextTime, giftId);

        if (GetInst() != null && giftId == GetInst().m_MainGiftId)
        {
            GetInst().NextTimeGift();
        }
    }

    /// <summary>
    /// Returns the first gift in list after nowId that still has purchases left (BuyLimit 0 means
    /// unlimited), wrapping to the first such gift, or 0 if none. With [10,20,30] all open, nowId
    /// 20 gives 30 and nowId 30 gives 10; an unavailable nowId also gives the first open id.
    /// </summary>
    int GetNextGift(int nowId, List<int> list)
    {
        if (m_DataDic == null)
            return 0;

        int firstId = 0;
        int nextId = 0;

        for (int i = 0; i < list.Count; i++)
        {
            int id = list[i];
            int buyLimit = int.Parse(ConfigData.GetValue("Gift_Common", id.ToString(), "BuyLimit"));
            // Every id in list must be a key of m_DataDic, or the lookup throws.
            if (m_DataDic[id].m_Count < buyLimit || buyLimit == 0)
            {
                if (nextId == 0)
                {
                    if (nowId == 0)
                        nextId = id;
                    if (firstId == 0)
                        firstId = id;
                    if (id == nowId)
                        nowId = 0;
                }
            }
        }

        if (nextId > 0)
            return nextId;
        else
            return firstId;
    }

    /// <summary>
    /// Mirror of GetNextGift walking from the end: returns the open gift before nowId, wrapping to
    /// the last open gift. With [10,20,30] all open, nowId 20 gives 10 and nowId 10 gives 30.
    /// </summary>
    int GetLastGift(int nowId, List<int> list)
    {
        if (m_DataDic == null)
            return 0;

        int firstId = 0;
        int nextId = 0;

        for (int i = list.Count - 1; i >= 0; i--)
        {
            int id = list[i];
            int buyLimit = int.Parse(ConfigData.GetValue("Gift_Common", id.ToString(), "BuyLimit"));
            if (m_DataDic[id].m_Count < buyLimit || buyLimit == 0)
            {
                if (nextId == 0)
                {
                    if (nowId == 0)
                        nextId = id;
                    if (firstId == 0)
                        firstId = id;
                    if (id == nowId)
                        nowId = 0;
                }
            }
        }

        if (nextId > 0)
            return nextId;
        else
            return firstId;
    }

    /// <summary>
    /// Counts down the discount gift's remaining time once per second as hours:minutes:seconds, so
    /// 3725 seconds shows 01:02:05.
    /// </summary>
    IEnumerator GiftCD()
    {
        string time = m_DataDic[m_DiscountId].m_NextTime;
        int sec = -1;
        // With no next time, sec stays -1, the loop never runs and no rotation follows.
        if (time != string.Empty)
        {
            DateTime dt = DateTime.ParseExact(time, TimeManager.TimeFormatStr, null);
            sec = (int)(dt - TimeManager.GetInst().ServerNowTime).TotalSeconds;
        }
        while (sec >= 0)
        {
            _GiftInfo.SetTime(string.Format("{0:D2}:{1:D2}:{2:D2}",sec / 3600, sec % 3600 / 60, sec % 60));
            sec--;
            yield return new WaitForSeconds(1f);
        }

        // Once a countdown has run out, sec is -1 and the gift has a next time, so rotation moves
        // on to the next discount gift.
        if (sec == -1 && time != string.Empty)
        {
            ChangeNextDisconut(true);
        }
    }

    /// <summary>
    /// isMove is not read. Left steps forward through m_ShowGiftList and right steps forward
    /// through its reversed copy.
    /// </summary>
    public void NextShowGift(bool isMove, bool isLeft)
    {
        if (!isActiveAndEnabled)
            return;

        if (isLeft)
        {
            m_GiftId = GetNextGift(m_GiftId, m_ShowGiftList);
        }
        else
        {
            m_GiftId = GetNextGift(m_GiftId, m_ShowGiftReverseList);
        }
    }

    public void ChangeNextDisconut(bool isLeft)
    {
        // Stops the running countdown before another discount gift's countdown starts.
        StopCoroutine("GiftCD");
        if (isLeft)
        {
            // isLeft picks the previous open gift, otherwise the next one, both from
            // m_ShowGiftList.
            m_DiscountId = GetLastGift(m_DiscountId, m_ShowGiftList);
        }
        else
        {
            m_DiscountId = GetNextGift(m_DiscountId, m_ShowGiftList);
        }

        // An id of 0 means no show gift has purchases left, so the panel steps back one UI state.
        if (m_DiscountId > 0)
        {
            DiscountCon.SetActive(true);
            FirstRechargeCon.SetActive(false);
            _GiftInfo.SetInfo(m_DiscountId, m_DataDic[m_DiscountId].m_NextTime, m_DataDic[m_DiscountId].m_hot);
            StartCoroutine("GiftCD");
        }
        else
        {
            CSUISkipMgr.f_instance.ToLastUIState();
        }
    }

    //充值额度大礼包，可以重复购买的
    void NextBuyGift()
    {
        // Always takes the first open gift in the buy list.
        m_MainGiftId = GetNextGift(0, m_BuyGiftList);
    }
    //每日限时礼包，只能购买一次的
    void NextTimeGift()
    {
        // Advances at most once every 30 seconds, so several timers firing together move the main
        // gift only one step.
        if ((TimeManager.GetInst().ServerNowTime - m_LastOnTime).TotalSeconds > 30)
        {
            m_MainGiftId = GetNextGift(m_MainGiftId, m_TimeGiftList);
            m_LastOnTime = TimeManager.GetInst().ServerNowTime;
        }
    }

    public void InfoPanelClose()
    {
        // Backs out only when the recharge list is hidden, as after ShowGiftInfo,
        // ShowFirstRechargeInfo or ShowLimitedGiftInfo.
        if (!RechargePanel.gameObject.gameObject.activeSelf)
            BackButton(null);
    }

    public void ShowGiftInfo(int id = 0)
    {
        if (!ApplicationEntry.bPay)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80199"));
            return;
        }
        // Opens the panel, then hides the recharge list and records it as closed so back
        // navigation skips it.
        ShowPanel();
        isBuyDiamondPanel = true;
        RechargePanel.gameObject.SetActive(false);
        CSUISkipMgr.f_instance.RecordClosedUI(RechargePanel.gameObject);
        MainBackBtn.f_instance.IsOpen(false);
        // Before the first recharge, the info panel shows the first-recharge award gift with no
        // time and a hot value of 0; afterwards only id 0 rotates to a discount gift.
        if (IsFirstRecharge())
        {
            int firstId = int.Parse(ConfigData.GetValue("InitValues_Common", "FIRST_RECHARGE_AWARD", "Value"));
            m_InfoPanel.SetInfo(firstId, string.Empty, 0);
        }
        else
        {
            if (id == 0)
            {
                ChangeNextDisconut(true);
            }
        }
    }

    public void ShowFirstRechargeInfo()
    {
        if (!ApplicationEntry.bPay)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80199"));
            return;
        }
        ShowPanel();
        isBuyDiamondPanel = true;
        RechargePanel.gameObject.SetActive(false);
        CSUISkipMgr.f_instance.RecordClosedUI(RechargePanel.gameObject);
        MainBackBtn.f_instance.IsOpen(false);
        GetInst().FirstRechargeCon.SetActive(true);
        int firstId = int.Parse(ConfigData.GetValue("InitValues_Common", "FIRST_RECHARGE_AWARD", "Value"));
        m_InfoPanel.SetInfo(firstId, string.Empty, 0);
    }

    public void ShowLimitedGiftInfo()
    {
        if (!ApplicationEntry.bPay)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80199"));
            return;
        }
        ShowPanel();
        isBuyDiamondPanel = true;
        RechargePanel.gameObject.SetActive(false);
        CSUISkipMgr.f_instance.RecordClosedUI(RechargePanel.gameObject);
        MainBackBtn.f_instance.IsOpen(false);
        ChangeNextDisconut(true);
    }

    public void Recharge_SCB(int id, bool isFirstRecharge)
    {
        // A Gift_Common id is a gift purchase: refresh the main and shown gifts, close the info
        // panel and show the gift's award.
        if (ConfigData.GetValue("Gift_Common").HasRow(id.ToString()))
        {
            NextBuyGift();
            NextShowGift(false, true);
            if (m_InfoPanel.isActiveAndEnabled)
            {
                m_InfoPanel.ClosePanel();
            }
            string awardId = ConfigData.GetValue("Gift_Common", id.ToString(), "AwardID");
            BattleData.AwardInfoInitByID(awardId, 1);
        }
        else if (ConfigData.GetValue("Recharge_Common").HasRow(id.ToString()) && ConfigData.GetValue("Recharge_Common", id.ToString(), "Type") == "0")
        {
            // A Type 0 recharge clears that row's first-purchase mark.
            m_BuyDiamondItems[id].UpdateData(false);
        }

        if (isFirstRecharge)
        {
            string awardId = ConfigData.GetValue("InitValues_Common", "FIRST_RECHARGE_AWARD", "Value");
            BattleData.AwardInfoInitByID(awardId, 1);
            MainScenePanel.GetInst().ShowRechargeOrNot();
            isFirstRecharge = false;
        }
        if (DiscountCon.activeSelf)
        {
            // Starts from the bought gift so the discount view moves to the open gift before it,
            // or steps back when none remain.
            m_DiscountId = id;
            ChangeNextDisconut(true);
        }
        m_VipLevel.UpdateVipLevel();
    }

    public static bool IsFirstRecharge()
    {
        // A player counts as first-recharge while RoleData.CountCoin is 0.
        return RoleData.CountCoin == 0;
    }

    public void FirstRechargeShow(bool isFirstRecharge)
    {
        if (isFirstRecharge)
        {
            string firstId = ConfigData.GetValue("InitValues_Common", "FIRST_RECHARGE_AWARD", "Value");
            string str = ConfigData.GetValue("Gift_Common", firstId, "BigHeroIcon");
            string path = string.Format("Texture/BigHero_{0}", str);
        }
    }
    //更新数据
    public static void AddCount(int id, int hot)
    {
        // GiftData is a struct held by value, so the entry is rebuilt and stored back. A hot value
        // of 0 or less keeps the old one.
        GiftData newData = new GiftData();
        newData.m_Count = m_DataDic[id].m_Count + 1;
        newData.m_NextTime = m_DataDic[id].m_NextTime;
        newData.m_hot = hot > 0 ? hot : m_DataDic[id].m_hot;
        m_DataDic[id] = newData;
    }

    public static void UpdateData(int id, string time)
    {
        // Resets the purchase count to 0 and keeps the hot value.
        GiftData newData = new GiftData();
        newData.m_Count = 0;
        newData.m_NextTime = time;
        newData.m_hot = m_DataDic[id].m_hot;
        m_DataDic[id] = newData;
    }

    public static void ResetDailyCD()
    {
        foreach (KeyValuePair<string, ConfigRow> rowInfo in ConfigData.GetValue("Recharge_Common").m_Data)
        {
            // Only Type 0 recharges with a positive DailyDiamondGift reset; their count and time
            // are cleared and their rows marked first-purchase again.
            if (int.Parse(rowInfo.Value.GetValue("DailyDiamondGift")) > 0 && rowInfo.Value.GetValue("Type") == "0")
            {
                int id = int.Parse(rowInfo.Key);
                if (m_DataDic.ContainsKey(id))
                {
                    UpdateData(id, string.Empty);

                    if (m_BuyDiamondItems != null && m_BuyDiamondItems.ContainsKey(id))
                    {
                        m_BuyDiamondItems[id].UpdateData(true);
                    }
                }
            }
        }
    }


    void SetDepth(int depth = 0)
    {
    }

    public struct GiftData
    {
        public int m_Count;
        public string m_NextTime;
        public int m_hot;
    }

    public int GetMainGiftId()
    {
        return m_MainGiftId;
    }

    void OnDisable()
    {
        // Also ends GiftCD, so the countdown starts again only through ChangeNextDisconut.
        StopAllCoroutines();
    }
}
