/*
 * Runs a popup where the player spends diamonds to buy coin, food or strength, one purchase at a
 * time or, for coin, as an equal-priced batch. ShowByType picks the resource, loads its
 * per-purchase diamond prices into Array and its used count and VIP limit, then SetCombo prices
 * the next purchase and sets m_iRestCount. The buttons send BuyResC2SInfo with the role id and
 * that count. Server replies are read by ServerCallBack (purchase entries) and StrenthCallBack
 * (strength), which update the role's resources and used counters, reprice, and play the gain
 * text. Used counts live in static fields, so they persist across panel instances.
 */
using GameLogic.Load;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DiamondToRes : MonoBehaviour
{
    /// <summary>
    /// Resource key chosen by ShowByType: "Coin", "Food" or "Strenth". It selects the price column,
    /// the yield formula and which static used counter SetUsedCount writes.
    /// </summary>
    protected string RES_TYPE;
    /// <summary>
    /// Request descriptor set by the Init method for the current type; every purchase button sends
    /// it with a parameter list.
    /// </summary>
    protected ArrayList BuyResC2SInfo;
    protected CfgStatic StaticText;

    private Camera guiCamera;
    public GameObject MaskBtn, CancelBtn;
    public GameObject UseBtn;
    public Text CancelBtnTxt;
    public Text UseBtnTxt;
    public GameObject BuyBtn;
    public Text BuyBtnText;
    public GameObject CrazyBuyBtn;
    public Text CrazyBuyText;
    public GameObject BackBtn;
    public Text BackBtnText;
    public GameObject ConfirmBtn;
    public Text ConfirmBtnText;
    public GameObject _goSuppliesRemindPanel;
    public Image ResImg;
    public Text ResName;
    public Text NumberAni;
    public Text MultiAni;
    public Text RemainTxt;
    public Text RemainValueTxt;
    public Text Title;
    public Text DiamondCastNum;
    public Text ResGetNum;
    public Text Text1;
    public Text Text2;
    /// <summary>
    /// True until the first crazy-buy press after ShowCrazyBuyBtn or HandleBackBtn; that press only
    /// previews the batch.
    /// </summary>
    bool m_bIsCrazyBtnFirstClick = false;
    /// <summary>
    /// Single-purchase mode; when set, SetCombo prices exactly one purchase.
    /// </summary>
    bool m_bBuyBtnIsClicking;
    /// <summary>
    /// Batch mode; SetCombo accumulates equal-priced purchases only when this is set and
    /// m_bBuyBtnIsClicking is not.
    /// </summary>
    bool m_bCrazyBtnIsClicking;

    /// <summary>
    /// Number of purchases the next request asks for, written by SetCombo: 1 in single mode (and
    /// always for strength), the batch size in crazy mode.
    /// </summary>
    int m_iRestCount;

    string DiamondNotEnougthText;
    /// <summary>
    /// Purchases already made for the current type, copied from the matching static counter and
    /// replaced by each successful server reply.
    /// </summary>
    int UsedCount;

    /// <summary>
    /// VIP cap on purchases for the current type; coin and food share one cap key, strength has its
    /// own.
    /// </summary>
    int UsedCountLimit;

    /// <summary>
    /// Per-type used counters kept static so they outlive closing or recreating the panel;
    /// SetUsedCount writes them and the Init methods read them.
    /// </summary>
    static int UsedCoinCount;
    static int UsedFoodCount;
    static int UsedStrenthCount;
    string ComboUseText;
    string ResCoinTxt = string.Empty;
    string ResStrenthTxt = string.Empty;
    Queue<string> ShowTextQueue;
    int ShowTextNum = 3;
    /// <summary>
    /// Diamond price of each purchase in order, built by ChangeCommon; index n is the price of the
    /// (n+1)th purchase.
    /// </summary>
    ArrayList Array;
    /// <summary>
    /// Pipe-separated records "amount text|multiplier text|type" that NumberAdd plays back.
    /// </summary>
    ArrayList NumberAniList;
    int iMsgDepth = 300;

    /// <summary>
    /// Singleton set in Awake and cleared in OnDestroy; GetInst returns null while no instance
    /// exists.
    /// </summary>
    private static DiamondToRes m_Inst;
    public static DiamondToRes GetInst()
    {
        return m_Inst;
    }

    void Awake()
    {
        m_Inst = this;

        NumberAniList = new ArrayList();
        ShowTextQueue = new Queue<string>();
        Array = new ArrayList();
        guiCamera = MainUIManager.f_instance.m_UICamera;
        // Starts hidden until ShowByType activates it. Start, and so the button wiring, runs only
        // once the object is first active.
        this.gameObject.SetActive(false);

        // Fills each resource name template with "?" as its argument.
        ResCoinTxt = string.Format(ConfigData.GetStaticText("11001"), "?");
        ResStrenthTxt = string.Format(ConfigData.GetStaticText("11002"), "?");

        this.Text1.text = ConfigData.GetStaticText("80201");
        this.Text2.text = ConfigData.GetStaticText("40071");
        this.RemainTxt.text = ConfigData.GetStaticText("60071");
        this.CancelBtnTxt.text = ConfigData.GetStaticText("30022");
        this.UseBtnTxt.text = ConfigData.GetStaticText("30021");
        this.BuyBtnText.text = ConfigData.GetStaticText("40071");
        this.BackBtnText.text = ConfigData.GetStaticText("40067");
        this.ConfirmBtnText.text = ConfigData.GetStaticText("30021");
    }

    void OnDestroy()
    {
        m_Inst = null;
    }

    private void Start()
    {
        // MaskBtn and CancelBtn both close the panel; UseBtn and BuyBtn both make a single
        // purchase.
        EventTriggerListener.Get(MaskBtn).onClick = HandleCancelBtn;
        EventTriggerListener.Get(CancelBtn).onClick = HandleCancelBtn;
        EventTriggerListener.Get(UseBtn).onClick = HandelUseBtn;
        EventTriggerListener.Get(BuyBtn).onClick = HandelUseBtn;
        EventTriggerListener.Get(BackBtn).onClick = HandleBackBtn;
        EventTriggerListener.Get(CrazyBuyBtn).onClick = HandleCrazyBuyBtn;
        EventTriggerListener.Get(ConfirmBtn).onClick = HandleUseBtnMask;

    }

    void ResetPanel()
    {
        this.NumberAni.gameObject.SetActive(false);
        ShowTextQueue.Clear();
        // Refills the queue with ShowTextNum (3) empty entries.
        for (int i = 0; i < ShowTextNum; i++)
        {
            ShowTextQueue.Enqueue(string.Empty);
        }

        // SetCombo and SetRemindText read UsedCount, UsedCountLimit and Array, so the Init method
        // and ChangeCommon must run before this.
        SetCombo();
        SetRemindText();
        NumberAniList.Clear();
        Title.text = StaticText.NAME;
    }

    /// <summary>
    /// 利用类型绘制界面
    /// </summary>
    public void ShowByType(string type) {

        MainUIManager.f_instance.m_UICamera.depth = 1;
        this.gameObject.SetActive(true);

        // Registers the panel as opened with the UI skip manager, which ClosePanel later asks to
        // return to the last UI state.
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);
        if (_goSuppliesRemindPanel.activeSelf)
            _goSuppliesRemindPanel.SetActive(false);
        RES_TYPE = type;
        // Only coin gets the crazy-buy button and only strength the confirm button. An unknown
        // type runs no Init method, leaving the previous type's counts and request in place.
        if (RES_TYPE == "Coin") {
            //设置疯狂购买按钮
            ShowCrazyBuyBtn();
            InitCoin();
        }else if (RES_TYPE == "Food") {
            InitFood();
        }else if (RES_TYPE == "Strenth") {
            //显示一键回复确认按钮
            UseBtnMaskHideOrNot();
            InitStrenth();
        }
        // Order matters: Init sets counts and limit, ChangeCommon fills Array for RES_TYPE, and
        // ResetPanel then prices from both.
        ChangeCommon();
        ResetPanel();
    }
    void UseBtnMaskHideOrNot()
    {
        //关卡没有开启时不显示
        if (Lock.CheckLockState(6) == 0)
            return;
        // The config value is a bracketed list: "[101,102,103]" has its brackets turned into
        // spaces, is trimmed to "101,102,103", and splits into three ids. At least three entries
        // are required or the indexing throws.
        string isShowStrenghBtn = ConfigData.GetValue("InitValues_Common", "PREFERRED_STREGNTGH_ITEMS", "Value");
        string[] strenghBtnCell = isShowStrenghBtn.Replace('[', ' ').Replace(']', ' ').Trim().Split(',');
        ItemInfo itmInf = ItemData.GetItemInfo(int.Parse(strenghBtnCell[0]));
        ItemInfo minorPotion = ItemData.GetItemInfo(int.Parse(strenghBtnCell[1]));
        ItemInfo majorPotion = ItemData.GetItemInfo(int.Parse(strenghBtnCell[2]));
        // Shows the confirm button if the player owns any of the three items; this method never
        // hides it, HandleUseBtnMask does.
        if ((itmInf != null && itmInf.iHaveNum != 0) || (minorPotion != null && minorPotion.iHaveNum != 0) || (majorPotion != null && majorPotion.iHaveNum != 0))

        {
            //显示一键回复确认按钮
             
            ConfirmBtn.gameObject.SetActive(true);
            Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(this.ConfirmBtn.gameObject);
        }
    }

    void ShowCrazyBuyBtn()
    {
        CrazyBuyText.text = ConfigData.GetStaticText("81032");
        BuyBtn.gameObject.SetActive(true);
        CrazyBuyBtn.gameObject.SetActive(true);
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(this.BuyBtn.gameObject);
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(this.CrazyBuyBtn.gameObject);

        // Resets to single mode, with the next crazy press being a preview.
        m_bIsCrazyBtnFirstClick = true;
        m_bBuyBtnIsClicking = true;
        m_bCrazyBtnIsClicking = false;
    }

    public void ChangeCommon()
    {
        // Rebuilds the price list for RES_TYPE from every Rebuy_Common row in the table's
        // enumeration order, skipping rows whose cell for this type is empty; a non-numeric cell
        // makes int.Parse throw.
        Array.Clear();
        ConfigTable configTbl = ConfigData.GetValue("Rebuy_Common");

        foreach (var item in configTbl.m_Data)
        {
            string resTpl = item.Value.GetValue(RES_TYPE);

            if (resTpl != string.Empty)
            {
                int resCount = int.Parse(resTpl);

                Array.Add(resCount);
            }
        }
    }

    int recordNum = 0;
    List<Transform> record_List = new List<Transform>();

    /// <summary>
    /// Builds a record for NumberAdd. Type 1 is one purchase: its middle field is empty when multi
    /// is 1, else the multiplier text. Any other type is a batch: the middle field holds the x2 and
    /// x3 counts joined by two spaces, so it is never empty and MultiAni always shows.
    /// </summary>
    public string GetRecordText(int type, int diamond, int res, int multi = 1, int multiCountTwo = 0, int multiCountThree = 0)
    {
        string recordTxtTpl = ConfigData.GetStaticText("60050");
        string multiCountTwoStr = multiCountTwo.ToString();
        string multiCountThreeStr = multiCountThree.ToString();

        // Amount first, then the resource name set by the Init method.
        recordTxtTpl = string.Format(recordTxtTpl, res, StaticText.RES_NAME);

        if (type == 1)
        {
            string decoRecord = ConfigData.GetStaticText("60031");

            decoRecord = (multi == 1) ? string.Empty : string.Format(decoRecord, multi);

            return string.Format("{0}|{1}|{2}", recordTxtTpl, decoRecord, type);
        }
        else//普通点击
        {
            string multiTwoRecord = string.Format(ConfigData.GetStaticText("81040"), multiCountTwo);
            string multiThreeRecord = string.Format(ConfigData.GetStaticText("81041"), multiCountThree);
            string record = string.Format("{0}|{1}  {2}|{3}", recordTxtTpl,
                (multiCountTwo > 0) ? multiTwoRecord : string.Empty,
                (multiCountThree > 0) ? multiThreeRecord : string.Empty,
                type
                );

            return record;


        }

    }

    public void SetRemindText()
    {
        string RemainTxtm = ConfigData.GetStaticText("60020");

        // Shows remaining over limit, e.g. limit 10 with 3 used gives "7/10".
        RemainValueTxt.text = (UsedCountLimit - UsedCount) + "/" + UsedCountLimit;
    }

    public string GetDiamondNotEnoughText()
    {
        string DiamondNotEnoughTxt = ConfigData.GetStaticText("30041");

        return DiamondNotEnoughTxt;
    }

    /// <summary>
    /// Plays each record in NumberAniList: the amount in NumberAni, the multiplier text in MultiAni
    /// (hidden when empty), holding 1 second for type "1" and 3 seconds otherwise, then hides
    /// NumberAni.
    /// </summary>
    IEnumerator NumberAdd()
    {

        this.NumberAni.gameObject.SetActive(true);

        int i = 0;
        while (i < NumberAniList.Count)
        {
            string[] strTbl = NumberAniList[i].ToString().Split('|');

            this.NumberAni.text = strTbl[0];
            // Resets the position and toggles the object off and on so it re-enters the enabled
            // state for each record.
            this.NumberAni.transform.localPosition = new Vector3(0, 7, 0);
            this.NumberAni.gameObject.SetActive(false);
            this.NumberAni.gameObject.SetActive(true);


            if (strTbl[1] == string.Empty)
            {
                this.MultiAni.gameObject.SetActive(false);
            }
            else
            {
                this.MultiAni.text = strTbl[1];
                this.MultiAni.gameObject.SetActive(true);
            }



            i++;

            if (strTbl[2] == "1")
            {
                yield return new WaitForSeconds(1.0f);
            }
            else
            {
                yield return new WaitForSeconds(3.0f);
            }

        }

        this.NumberAni.gameObject.SetActive(false);

    }

    /// <summary>
    /// 显示连点回调的界面，开启连点计算
    /// </summary>
    public void SetCombo()
    {
        // Purchases made so far index Array: after 3 purchases the 4th price is Array[3], and
        // CalculateRes gets the 1-based number 4.
        int comboCount = UsedCount;

        int diamond = 0;

        int res = 0;

        // Limit reached: loads the limit text used by the message boxes and shows the price and
        // yield of the clamped tier, leaving m_iRestCount unchanged.
        if (comboCount >= UsedCountLimit)
        {
            ComboUseText = ConfigData.GetStaticText("60026");

            // Purchases past the last tier repeat its price, e.g. 25 used with 20 tiers prices
            // Array[19].
            if (comboCount >= Array.Count)
            {
                comboCount = (Array.Count - 1);
            }

            diamond = (int)Array[comboCount];

            res = CalculateRes(comboCount + 1);

            DiamondCastNum.text = diamond.ToString();
            ResGetNum.text = res.ToString();

            return;
        }

        int iRestCount = 0;

        if (comboCount >= Array.Count)
        {
            comboCount = (Array.Count - 1);
        }

        // Strength always buys one at a time, whatever the mode flags say.
        if (m_bBuyBtnIsClicking || this.RES_TYPE == "Strenth")
        {
            diamond = (int)Array[comboCount];

            res = CalculateRes(comboCount + 1);

            DiamondCastNum.text = diamond.ToString();
            ResGetNum.text = res.ToString();

            iRestCount = 1;
        }
        else if (m_bCrazyBtnIsClicking)
        {

            // Keeps adding purchases while the next tier costs the same. E.g. Array [10,10,20], 0
            // used, limit 5: adds 10, the next tier is also 10 so adds it (20 total, count 2),
            // then 10 differs from 20 and it stops with m_iRestCount 2.
            while (true)
            {
                diamond += (int)Array[comboCount];

                res += CalculateRes(comboCount + 1);

                iRestCount++;

                // Stops at the last tier, at a price change, or when the batch equals the
                // purchases left.
                if (comboCount + 1 >= Array.Count || (int)Array[comboCount] != (int)Array[comboCount + 1] || iRestCount == (UsedCountLimit - UsedCount))
                {

                    break;
                }
                else
                {
                    comboCount++;

                }
            }

            DiamondCastNum.text = diamond.ToString();
            ResGetNum.text = res.ToString();
        }

        m_iRestCount = iRestCount;
    }

    /// <summary>
    /// Passes the 1-based purchase number to the formula for the type; any type other than Coin and
    /// Food uses the strength value.
    /// </summary>
    private int CalculateRes(int count)
    {
        if (RES_TYPE == "Coin")
        {
            return CalculateCoin(count);

        }
        else if (RES_TYPE == "Food")
        {
            return CalculateFood(count);
        }
        else
        {
            return CalculateStrenth(count);
        }
    }

    /// <summary>
    /// Reply to a strength purchase, read in sequence: success flag, then on success role info, the
    /// new used count, quests, activities and activity state; the read order must match the
    /// payload.
    /// </summary>
    public void StrenthCallBack(ByteBuffer data)
    {
        bool bools = data.readBoolean();
        if (bools)
        {
            RoleService.UpdateRoleInfo(data);
            UsedStrenthCount = data.readInt();
            QuestPanel.UpdateAllQuests(data);
            QuestActivity.UpdateAllActivities(data);
            //数据服务类
            ActivityData.SetActivityState(data);
            ActivityData.SetActiMainActionCount(data);
            // Refreshes PassInfoPanel's strength only while it is visible.
            if (PassInfoPanel.GetInst().gameObject.activeSelf)
                PassInfoPanel.GetInst().SetStrength();
        }
        else
        {

            // On failure, with payment enabled and a message box available, offers recharge
            // through HandleRechargeBtn.
            if (ApplicationEntry.bPay && MsgBoxPanel.GetInst())
            {
                SetNotEnough();

                MsgBoxPanel.GetInst().ShowInfo(DiamondNotEnougthText, HandleRechargeBtn, 0, 100, null, string.Empty
                    , string.Empty, true);
            }
        }

        // Runs on both outcomes; after a failure the counter is unchanged, so this only repaints.
        UsedCount = UsedStrenthCount;

        SetRemindText();
        SetCombo();
    }

    public void SetNotEnough()
    {
        string str = ConfigData.GetStaticText("60021");

        // "#r" in the text marks line breaks.
        DiamondNotEnougthText = str.Replace("#r", "\n");

    }

    /// <summary>
    /// Reply to a coin or food purchase. On success it reads an entry count, that many (diamond
    /// cost, base amount, multiplier) triples, the new used count, then quest and activity data;
    /// reads must stay in this order.
    /// </summary>
    public void ServerCallBack(ByteBuffer data)
    {
        bool bools = data.readBoolean();

        if (bools)
        {
            int diamondCount = 0;
            int resCount = 0;
            int comboCount = 0;
            int resR = 0;
            int multi = 1;
            int multicountTwo = 0;
            int multicountThree = 0;

            int iCountNum = data.readInt();

            NumberAniList.Clear();

            for (int i = 0; i < iCountNum; i++)
            {
                comboCount = data.readInt();

                resR = data.readInt();

                multi = data.readInt();
                if (multi == 2)
                {
                    multicountTwo++;
                }
                if (multi == 3)
                {
                    multicountThree++;
                }


                // The first int of each triple is the diamond cost and is summed; the amount is
                // scaled by its multiplier. E.g. entries (10,500,1) and (10,500,2) give 20
                // diamonds, 1500 resource and one x2.
                diamondCount += comboCount;

                resR = resR * multi;
                resCount += resR;


            }

            // One entry makes a single-purchase record with that entry's scaled amount and
            // multiplier; several make one batch record with the totals and x2/x3 counts.
            if (iCountNum == 1)
            {
                string record = GetRecordText(1, comboCount, resR, multi);

                NumberAniList.Add(record);
            }
            else
            {
                string record = GetRecordText(2, diamondCount, resCount, 1, multicountTwo, multicountThree);

                NumberAniList.Add(record);
            }
            // Deducts the cost and adds the gain locally; SetResNum covers only coin and food.
            RoleResData.SetCount(ResType.DIAMOND, RoleData.GoldNum - diamondCount);
            SetResNum(resCount);

            // Mirrors the server's count into the static counter for this type, so reopening the
            // panel starts from it.
            UsedCount = data.readInt();

            SetUsedCount(UsedCount, RES_TYPE);

            SetRemindText();
            // Reprices the next purchase before the gain text plays.
            SetCombo();

            StartCoroutine(NumberAdd());

            QuestPanel.UpdateAllQuests(data);
            QuestActivity.UpdateAllActivities(data);
            ActivityData.SetActivityState(data);
            ActivityData.SetActiMainActionCount(data);

            BatmanData.ChangeRedState();

            // resR holds the last entry's scaled amount.
            if (resR > 0)
            {
                if (HeroEquipPanel.GetInst().gameObject.activeInHierarchy)
                {
                    HeroEquipPanel.GetInst().RefreshResource();
                }
            }

        }
        else
        {
            // At the limit, SetCombo loads the limit text before it is shown; otherwise, with
            // payment enabled, the not-enough-diamonds text is shown.
            if (UsedCount >= UsedCountLimit)
            {
                SetCombo();

                MsgBoxPanel.GetInst().ShowInfo(ComboUseText, null, 1, 100, null, string.Empty
                    , string.Empty, true);
            }
            else
            {
                if (ApplicationEntry.bPay)
                {
                    MsgBoxPanel.GetInst().ShowInfo(GetDiamondNotEnoughText(), null, 2, 100, null, string.Empty
                        , string.Empty, true);
                }

            }
        }
    }

    /// <summary>
    /// Hides any record rows, refreshes HeroEquipPanel's FumoPanel while visible (taking
    /// HeroListPanel2nd's panel when unset), returns the skip manager to the last UI state and
    /// hides the supplies panel.
    /// </summary>
    void ClosePanel()
    {
        for (int i = 0; i < record_List.Count; i++)
        {
            record_List[i].gameObject.SetActive(false);
        }

        recordNum = 0;
        if (HeroEquipPanel.GetInst().FumoPanel == null)
            HeroEquipPanel.GetInst().FumoPanel = HeroListPanel2nd.GetInst().m_tacticsRisingStarPanel;
        if (HeroEquipPanel.GetInst().FumoPanel.gameObject.activeInHierarchy)
            HeroEquipPanel.GetInst().FumoPanel.SetData();

        Assets.Code.UI.Common.CSUISkipMgr.f_instance.ToLastUIState();

        if (_goSuppliesRemindPanel.activeSelf)
            _goSuppliesRemindPanel.SetActive(false);
    }

    //打开充值
    public void HandleRechargeBtn()
    {
        //记录为覆盖界面
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();

        // Hides this panel and records it as closed within the saved state before opening the
        // diamond purchase panel.
        this.gameObject.SetActive(false);
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordClosedUI(this.gameObject);

        BuyDiamond.GetInst().ShowPanel();
    }

    private void ByDiamondCallBack()
    {
        // Reopens the panel on strength, then sets the UI layer and hides the main back button
        // state.
        GetInst().ShowByType("Strenth");
        SCR_UILayerMgr.ms_instance.SetUILayer("UILayerA");
        MainBackBtn.f_instance.IsOpen(false);
    }

    //  关闭
    public void HandleCancelBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);
        ClosePanel();
    }

    //	使用
    public void HandelUseBtn(GameObject go)
    {
        // Sends m_iRestCount as left by the last SetCombo; these flags only affect the next
        // SetCombo.
        m_bBuyBtnIsClicking = true;
        m_bCrazyBtnIsClicking = false;

        AudioHelper.GetInst().PlayEffect(17);

        if (UsedCount >= UsedCountLimit)
        {
            SetCombo();
            MsgBoxPanel.GetInst().ShowInfo(ComboUseText, null, 1, iMsgDepth, null, string.Empty
                , string.Empty, true);
        }
        else
        {
            ArrayList paraList = new ArrayList() { RoleData.m_iRoleId, m_iRestCount };
            CommonCommand.ExecuteShort(BuyResC2SInfo, paraList, false, false);
        }
    }

    //	疯狂购买
    void HandleCrazyBuyBtn(GameObject go)
    {
        // The first press after ShowCrazyBuyBtn or HandleBackBtn only previews the batch and shows
        // BackBtn; the next press sends the request with the batch size.
        m_bBuyBtnIsClicking = false;
        m_bCrazyBtnIsClicking = true;

        AudioHelper.GetInst().PlayEffect(17);

        if (UsedCount >= UsedCountLimit)
        {
            SetCombo();
            MsgBoxPanel.GetInst().ShowInfo(ComboUseText, null, 1, iMsgDepth, null, string.Empty
                , string.Empty, true);
        }
        else if (m_bIsCrazyBtnFirstClick)
        {
            SetCombo();
            m_bIsCrazyBtnFirstClick = false;
            BackBtn.gameObject.SetActive(true);
            Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(this.BackBtn.gameObject);
            CrazyBuyText.text = ConfigData.GetStaticText("30021");
        }
        else
        {
            ArrayList paraList = new ArrayList() { RoleData.m_iRoleId, m_iRestCount };
            CommonCommand.ExecuteShort(BuyResC2SInfo, paraList, false, false);
        }
    }

    //显示补给提示界面
    void HandleUseBtnMask(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(17);
        // Swaps the confirm button for the supplies panel, registered with the skip manager.
        ConfirmBtn.gameObject.SetActive(false);
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(this._goSuppliesRemindPanel);
        _goSuppliesRemindPanel.gameObject.SetActive(true);
    }

    //购买遮挡返回
    void HandleBackBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(17);
        BackBtn.gameObject.SetActive(false);

        // Returns to single mode, so the next crazy press previews again, and reprices for one
        // purchase.
        m_bIsCrazyBtnFirstClick = true;
        m_bBuyBtnIsClicking = true;
        m_bCrazyBtnIsClicking = false;

        CrazyBuyText.text = ConfigData.GetStaticText("81032");
        SetCombo();
    }

    public void HandleComboBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);

        // Both branches call SetCombo first; below the limit the message box confirms through
        // EnsureCombo.
        if (UsedCount >= UsedCountLimit)
        {
            SetCombo();
            MsgBoxPanel.GetInst().ShowInfo(ComboUseText, null, 1, iMsgDepth, null, string.Empty
                , string.Empty, true);
        }
        else
        {
            SetCombo();
            MsgBoxPanel.GetInst().ShowInfo(ComboUseText, EnsureCombo, 0, iMsgDepth, null, string.Empty
                , string.Empty, true);
        }


    }

    public void EnsureCombo()
    {
        // Sends -1 where the other requests send m_iRestCount.
        ArrayList paraList = new ArrayList() { RoleData.m_iRoleId, -1 };
        CommonCommand.ExecuteShort(BuyResC2SInfo, paraList, false, false);
    }

    void InitCoin()
    {
        ResName.text = ResCoinTxt;

        // Restores the used count from the static counter.
        UsedCount = UsedCoinCount;

        UsedCountLimit = VipLevel.GetVIPLevelLimit("MoneyHands");

        BuyResC2SInfo = Client2ServerList.GetInst().C2S_DIAMOND_COIN;

        StaticText.NAME = ConfigData.GetStaticText("60018");
        StaticText.RES_NAME = ConfigData.GetStaticText("11001");
        StaticText.DES = ConfigData.GetStaticText("60033");

        ResImg.sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/ziyuan");


    }

    void InitFood()
    {
        UsedCount = UsedFoodCount;

        UsedCountLimit = VipLevel.GetVIPLevelLimit("MoneyHands");

        BuyResC2SInfo = Client2ServerList.GetInst().C2S_DIAMOND_FOOD;

        StaticText.NAME = ConfigData.GetStaticText("60019");
        StaticText.RES_NAME = ConfigData.GetStaticText("11003");
        StaticText.DES = ConfigData.GetStaticText("60034");

        ResImg.sprite = CSLoadAtlas.f_instance.LoadSprite("Zjm_009");
    }

    void InitStrenth()
    {


        ResName.text = ResStrenthTxt;

        UsedCount = UsedStrenthCount;

        UsedCountLimit = VipLevel.GetVIPLevelLimit("Energy");

        BuyResC2SInfo = Client2ServerList.GetInst().C2S_DIAMOND_STRENTH;

        StaticText.NAME = ConfigData.GetStaticText("81033");
        StaticText.RES_NAME = ConfigData.GetStaticText("11002");
        StaticText.DES = "使用钻石购买" + ConfigData.GetStaticText("11002");
        ResImg.sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/ranliaotu");
    }

    int CalculateCoin(int count)
    {
        // Formula from BuyGold_Common row "1", column RES_TYPE; every "A" becomes the role level
        // and every "B" the purchase number. A formula such as "A*100+B" at level 30 for the 2nd
        // purchase evaluates "30*100+2" = 3002.
        string exp = ConfigData.GetValue("BuyGold_Common", "1", RES_TYPE);

        exp = exp.Replace("A", RoleData.RoleLv.ToString());

        exp = exp.Replace("B", count.ToString());

        return (int)SkillEffectCalc.GetInst().ArithmeticValue(exp);
    }

    int CalculateFood(int count)
    {
        // Food ignores the purchase number; its formula comes from the Provision column.
        string exp = ConfigData.GetValue("BuyGold_Common", "1", "Provision");

        return (int)SkillEffectCalc.GetInst().ArithmeticValue(exp);
    }

    int CalculateStrenth(int count)
    {
        // Strength gives a fixed amount, parsed as an integer.
        return int.Parse(ConfigData.GetValue("BuyGold_Common", "1", "Strenth"));
    }

    /// <summary>
    /// Static so other code can update a counter while the panel is closed; unknown types are
    /// ignored.
    /// </summary>
    public static void SetUsedCount(int count, string type)
    {

        if (type == "Coin")
        {
            UsedCoinCount = count;
        }
        else if (type == "Food")
        {
            UsedFoodCount = count;
        }
        else if (type == "Strenth")
        {
            UsedStrenthCount = count;
        }
    }

    /// <summary>
    /// Strength is not added here.
    /// </summary>
    private void SetResNum(int addNum)
    {
        if (RES_TYPE == "Coin")
        {
            RoleResData.SetCount(ResType.COIN, RoleData.CoinNum + addNum);
        }
        else if (RES_TYPE == "Food")
        {
            RoleResData.SetCount(ResType.FOOD, RoleData.FoodNum + addNum);
        }
    }
}
