/*
 * Drives a monthly sign-in panel: a grid of 31 day slots and a row of cumulative gifts read from
 * the Gift_SignAdd table, both built once in Awake and redrawn from RoleData counters. A slot tap
 * plays a short squash tween and is handled after the same delay by DealItemFun. DealItemFun
 * either sends a daily-check request or, for an unmet VIP requirement, offers to buy diamonds.
 * Make-up signs go through OnReSignFun, a gold-cost confirmation and ClickSign with state 1.
 * ReDailySign, ChangeAddSign and ChangeRedPointState redraw slots, gift states and red dots once
 * the counters change. The static inst and sign flags are shared with other classes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Assets.Code.UI.Common;
using System.Threading;
using GameLogic.Load;
using DG.Tweening;

public class DailySignPanel : MonoBehaviour
{
    public Image GetAward;
    public UGUIList m_UDailyList;
    public UGUIList m_UAddSignList;
    public Transform m_DailyCon;
    Transform _transform;
    public Button m_ReSignBtn;
    public Text m_ReSignBtnTxt;

    Vector3 _vecOrgPos;

    /// <summary>
    /// The static sign flags are shared across the program; the signing paths here (DealItemFun,
    /// OnSignFun, ReSign) only ever clear them.
    /// </summary>
    public static int m_canSignCount = 0;

    public static bool m_canSign = false;
    public static bool m_isVipSign = false;
    bool m_bAutoSing = false;
    public bool bAutoSing { get { return m_bAutoSing; } 
        set { m_bAutoSing = value; } 
    }
    public bool m_bChangeRedPoint = false;
    public Text m_TipsTxt;
    public Text m_ReSignText;
    public Text TipsClick;

    public GameObject m_AwardCon;
    public GameObject m_AwardMask;

    public AwardItem m_AwardItem;
    public HeroInfoItem m_AwardHeroItem;

    public Transform m_AddSingCon;
    private int signState;
    private string[] dateNum;
    /// <summary>
    /// Make-up signs left as of the last ShowReSignInfo, 3 minus RoleData.SupplyCheckTimes;
    /// ReDailySign reads it to decide whether to redraw the next slot.
    /// </summary>
    private int m_reSignNum = 0;
    private string[] ServerDate;
    private string m_TimeStr;
    private DailyItem m_ScaleObj;
    private int m_ItemNum;
    private string[] m_CountStr = new string[12];
    private string m_resignStr = string.Empty;

    /// <summary>
    /// Single live instance, set in Awake and cleared in OnDestroy, so GetInst returns null before
    /// Awake or after destruction.
    /// </summary>
    public static DailySignPanel inst;
    GameObject scrollViewPanelObj;
    private int m_Index = 1;
    /// <summary>
    /// Gold for the next make-up sign; 50 is only a start value, replaced from Rebuy_Common by
    /// GetResignGold before it is used.
    /// </summary>
    int m_perGold = 50;

    /// <summary>
    /// Day slots in day order: entry i is day i + 1, so index RoleData.CheckTimes - 1 is the latest
    /// checked day and CheckTimes the next one.
    /// </summary>
    List<DailyItem> m_SignArr;

    public List<DailyItem> m_AddSignArr;

    public static DailySignPanel GetInst()
    {
        return inst;
    }

    void OnDestroy()
    {
        inst = null;
    }
    // Use this for initialization
    void Awake()
    {
        inst = this;
        _transform = transform;
        m_canSign = false;

        // The panel hides itself and the activity panel as soon as it wakes, so it stays hidden
        // until something activates it; ActivityPanel's instance must already exist here.
        gameObject.SetActive(false);
        ActivityPanel.GetInst().gameObject.SetActive(false);

        EventTriggerListener.Get(m_ReSignBtn.gameObject).onClick = OnReSignFun;
        EventTriggerListener.Get(m_AwardMask).onClick = OnCloseAwardCon;

        m_SignArr = new List<DailyItem>();
        DailyItem item = null;
        int num = 0;
        // Slots get 1-based m_Index values, which OnItemClick turns back into list positions by
        // subtracting 1; the first draw uses the server month, -1 and no animation.
        for (int i = 0; i < 31; i++)
        {
            item = m_UDailyList.Append().GetComponent<DailyItem>();

            item.m_Index = i + 1;
            item.ShowInfo((i + 1), TimeManager.GetInst().m_ServerMonth, -1, false);
            m_SignArr.Add(item);
        }

        m_AddSignArr = new List<DailyItem>();
        num = 0;
        // Gift slots take 0-based indices in the table's enumeration order, matching their
        // position in m_AddSignArr, so ShowAddSignAward and m_NowAddSignIndex can index the list
        // directly.
        foreach (KeyValuePair<string, ConfigRow> p in ConfigData.GetValue("Gift_SignAdd").m_Data)
        {
            item = m_UAddSignList.Append().GetComponent<DailyItem>();
            item.ShowInfo(p.Key);
            item.m_Index = num;
            m_AddSignArr.Add(item);
            num++;
        }

        m_TipsTxt.text = ConfigData.GetStaticText("80190");
        m_ReSignBtnTxt.text = ConfigData.GetStaticText("80191");
        GetAward.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/huodejiangli");

        // Splitting on commas replaces the 12-entry array from the field initializer; the
        // resulting length follows the text.
        m_CountStr = ConfigData.GetStaticText("81061").Split(',');

        TipsClick.text = ConfigData.GetStaticText("80097");

    }
    public void ShowInfo(string sTimeStr, bool ShowSignAni = false)
    {
        ActivityPanel.GetInst().ShowSignCon(true);
        m_TimeStr = sTimeStr;

        DailyItem item;
        // Every slot is redrawn with the new time string, passing ShowSignAni through, before the
        // make-up button and count text are refreshed.
        for (int i = 0; i < 31; i++)
        {
            item = m_SignArr[i];
            item.ShowInfo(i + 1, m_TimeStr, -1, ShowSignAni);
        }

        ShowReSignInfo();
    }

    void ShowReSignInfo()
    {
        m_perGold = GetResignGold();
        // The date is formatted without leading zeros and split into year, month and day; year and
        // month are matched as text against the opening time split on underscores, so both must
        // use the same digit format.
        dateNum = TimeManager.GetInst().ServerNowTime.ToString("yyyy/M/d").Split('/');

        // Three make-up signs are allowed in total; with SupplyCheckTimes 1 the counter reads 2.
        m_reSignNum = 3 - RoleData.SupplyCheckTimes;

        string openServeStr = ApplicationEntry.ms_sOpenServeTime;
        // With no opening time only an error is logged and the button keeps its current
        // interactable state.
        if (null == openServeStr)
        {
            Debug.LogError("配置表为空");
        }
        else
        {
            ServerDate = openServeStr.Split('_');
            if (dateNum[0] == ServerDate[0] && dateNum[1] == ServerDate[1])
            {
                // In the opening month days count from the opening day inclusive: opened on day
                // 10, today day 15 gives 6 days; with 4 check-ins 2 days are missed, so the button
                // is enabled while make-ups remain.
                m_ReSignBtn.interactable = (((int.Parse(dateNum[2]) - int.Parse(ServerDate[2])) + 1) - RoleData.CheckTimes) > 0 && (3 - RoleData.SupplyCheckTimes) > 0;
            }
            else
            {
                // In any other month every day from the 1st counts: on day 15 with 12 check-ins, 3
                // days are missed and the button is enabled if make-ups remain.
                m_ReSignBtn.interactable = (int.Parse(dateNum[2]) - RoleData.CheckTimes) > 0 && (3 - RoleData.SupplyCheckTimes) > 0;
            }
        }

        // The remaining count is formatted into one text, which is then nested into a second
        // template.
        string countString = string.Format(ConfigData.GetStaticText("80192"), m_reSignNum);
        m_resignStr = string.Format(ConfigData.GetStaticText("80193"), countString);
        m_ReSignText.text = m_resignStr;
    }

    void DealItemFun(DailyItem obj)
    {
        m_Index = obj.m_Index;

        // A signable slot sends a normal check (state 0) straight away and clears the shared
        // can-sign flags.
        if (obj.m_bSign)
        {
            signState = 0;
            m_canSignCount = 0;
            m_canSign = false;
            RoleData.CheckState = true;
            ArrayList list = new ArrayList() { RoleData.m_iRoleId, signState };
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_DAILY_CHECK, list, true, false);
            return;
        }
        else
        {
            // For any other slot the VIP prompt appears only for today's slot (m_DailyIndex equal
            // to CheckTimes) with check type 1, CheckState set, a slot VIP level above the
            // player's and payment enabled; otherwise the tap does nothing more.
            int awardType = obj.m_ItemType;
            m_ItemNum = obj.m_NumValue;
            int indexValue = obj.m_DailyIndex;
            int vipLvValue = obj.m_VipLvValue;

            // 如果为VIP奖励

            if (indexValue == RoleData.CheckTimes && RoleData.CheckType == 1 && vipLvValue > 0 && RoleData.CheckState && vipLvValue > RoleData.VipLv && ApplicationEntry.bPay)
            {
                string textTemp = ConfigData.GetStaticText("50001");

                string textStr = string.Format(textTemp, vipLvValue);
                MsgBoxPanel.GetInst().ShowInfo(textStr, BuyDiamondFun, 0, 100);
                return;
            }
        }
    }

    void BuyDiamondFun()
    {
        BuyDiamond.GetInst().ShowPanel(ReBuyDiamondFun);
    }

    void ReBuyDiamondFun()
    {
        // Redraws the latest checked slot once the buy panel calls back; CheckTimes must be at
        // least 1, since the position is CheckTimes - 1.
        DailyItem item = m_SignArr[RoleData.CheckTimes - 1];
        item.ShowInfo(RoleData.CheckTimes, m_TimeStr);
    }

    public void OnItemClick(DailyItem item)
    {
        AudioHelper.GetInst().PlayEffect(19);
        // The item's 1-based m_Index selects its entry in m_SignArr, so only day slots can be
        // passed here.
        m_ScaleObj = m_SignArr[item.m_Index - 1];
		m_ScaleObj.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		m_ScaleObj.transform.DOScale(Vector3.one, 0.12f);
        // Handling waits for the 0.12 s tween, and each tap overwrites m_ScaleObj, so a second tap
        // inside that window changes which slot is handled.
        Invoke("OnScaleFun", 0.12f);
    }

    void OnScaleFun()
    {
        // Cancelling all pending OnScaleFun calls means a burst of taps is handled once, for the
        // last slot tapped.
        CancelInvoke("OnScaleFun");
        DealItemFun(m_ScaleObj);
    }

    public void ReDailySign(bool bCheckState)
    {
        // A hidden panel is skipped entirely, including the make-up text.
        if(!gameObject.activeSelf)
        {
            return;
        }
        MainScenePanel.GetInst().SetCheckState(false);
        // The slot before the latest check-in is redrawn as well; with CheckTimes 1 there is none,
        // as its index would be -1.
        if (RoleData.CheckTimes >= 2)
        {
            DailyItem tempvalue = m_SignArr[RoleData.CheckTimes - 2];
            tempvalue.ShowInfo(RoleData.CheckTimes - 1, m_TimeStr);
        }

        // CheckTimes must be between 1 and 31 for this index.
        DailyItem item = m_SignArr[RoleData.CheckTimes - 1];
        m_ItemNum = item.m_NumValue;

        if ((RoleData.CheckType == 2) && (!m_isVipSign))
        {
        }
        else
        {
            m_isVipSign = false;
        }
        item.ShowInfo(RoleData.CheckTimes, m_TimeStr);

        // While make-ups remain, the next day's slot is redrawn so it can show as able to be made
        // up. There is no next day after the last slot.
        if (m_reSignNum > 0 && RoleData.CheckTimes < m_SignArr.Count)
        {
            DailyItem tempdailyitem = m_SignArr[RoleData.CheckTimes];
            tempdailyitem.ShowInfo(RoleData.CheckTimes + 1, m_TimeStr);
        }
        
        // The make-up count is recomputed only after m_reSignNum was read above, so the next-slot
        // redraw uses the previous count.
        ShowReSignInfo();
    }

    void OnSignFun(GameObject obj)
    {
        // Sends a normal check (state 0) and then clears the shared flags, as the signable branch
        // of DealItemFun does.
        signState = 0;
        ClickSign(signState);
        m_canSignCount = 0;
        m_canSign = false;
        RoleData.CheckState = true;
    }

    void OnReSignFun(GameObject obj)
    {
        // The cost is read again at tap time from the next make-up row, not taken from the value
        // shown earlier.
        m_perGold = GetResignGold();

        string str = string.Format(ConfigData.GetStaticText("81070"), m_perGold.ToString());

        // Short on gold: with payment disabled the tap is dropped silently, otherwise the gold
        // purchase is offered instead of the make-up.
        if (RoleData.GoldNum < m_perGold)
        {
            if (!ApplicationEntry.bPay)
            {
                return;
            }

            MsgBoxPanel.GetInst().ShowInfo( ConfigData.GetStaticText("30041"), BuyGold);
            return;
        }

        MsgBoxPanel.GetInst().ShowInfo(str, ReSign);
    }

    void ReSign()
    {
        // State 1 marks the request as a make-up; m_canSign is cleared only when no signable days
        // are counted.
        signState = 1;
        ClickSign(signState);

        if (m_canSign)
        {
            if (m_canSignCount == 0)
            {
                m_canSign = false;
            }
        }
    }
    void ClickSign(int signState)
    {
        // The request carries the role id and the sign state, 0 for a normal sign and 1 for a
        // make-up as used in this class.
        ArrayList list = new ArrayList() { RoleData.m_iRoleId, signState };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_DAILY_CHECK, list, true, false);
    }
    void BuyGold()
    {
        BuyDiamond.GetInst().ShowPanel(null);
    }
    int GetResignGold()
    {
        // Costs are keyed by the number the next make-up will be: with SupplyCheckTimes 0 row 1 is
        // read, with 2 row 3; int.Parse throws if the cell is not a number.
        int iConSignTimes = RoleData.SupplyCheckTimes + 1;

        return int.Parse(ConfigData.GetValue("Rebuy_Common", iConSignTimes.ToString(), "SupplyCheck"));
    }

    private void ShowButtonSprite(Button nBtn, bool bState, string sName = "A_Ty_012")
    {
        nBtn.interactable = bState;
        nBtn.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite(sName);
    }

    void OnBackFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(9);
        DoClosePanel();
        // The three flags are checked independently, so more than one linked panel can be reset on
        // the same close.
        if (EquipAcquire.BasicCtrl)
        {
            HeroListPanel.GetInst().basicPanel.LinkReset();
        }
        if (EquipAcquire.ToAcqure)
        {
            HeroListPanel.GetInst().basicPanel.LinkResetV2();
        }
		if (EquipAcquire.FetterCtrl)
		{
			HeroFetterPanel.GetInst().LinkReset();
		}
    }

    void DoClosePanel()
    {
        gameObject.SetActive(false);
        // CancelInvoke with no arguments drops any pending OnScaleFun, so a slot tapped just
        // before closing is not handled.
        CancelInvoke();
    }
    public void ShowAward(int index)
    {
        m_AwardCon.SetActive(true);
        DailyItem item = m_SignArr[index];
        // Types up to the equip value use the item widget and higher values the hero widget;
        // exactly one of the two is shown.
        m_AwardItem.gameObject.SetActive(item.m_ItemType <= (int)(SignType.ST_ItemEauipTypekEquip));
        m_AwardHeroItem.gameObject.SetActive(item.m_ItemType > (int)(SignType.ST_ItemEauipTypekEquip));
        
        int num = 0;
        switch (item.m_ItemType)
        {
            case (int)SignType.ST_Money:
                // The multiplier applies only with VIP enabled, a slot VIP level set and the
                // player strictly above it: amount 100, m_Times 2, slot level 3 gives 200 at level
                // 4 but 100 at level 3.
                if(ApplicationEntry.bVip && item.m_VipLvValue > 0 && RoleData.m_iVipLv > item.m_VipLvValue)
                {
                    num = item.m_NumValue*item.m_Times;
                }
                else
                {
                    num = item.m_NumValue;
                }
                // The money icon path is built from the slot's current sprite name under Item/,
                // and the count shows only above 1.
                m_AwardItem.SetItemInfo("Item/" + item.m_ItemIcon.sprite.name, num.ToString());
                m_AwardItem.ShowNum(num > 1);
                break;
            case (int)SignType.ST_ItemEauipTypekEquip:
                if (ApplicationEntry.bVip && item.m_VipLvValue > 0 && RoleData.m_iVipLv > item.m_VipLvValue)
                {
                    num = item.m_NumValue * item.m_Times;
                }
                else
                {
                    num = item.m_NumValue;
                }
                m_AwardItem.SetInfo(item.m_ItemInfo.iListID, item.m_ItemInfo.sIcon, item.m_ItemInfo.iQuality, num, item.m_ItemInfo.iFormatIndex, false, true, item.m_ItemInfo.sDisplayName);
                m_AwardItem.ShowNum(num > 1);
                break;
            case (int)SignType.ST_HeroId:
                m_AwardHeroItem.ShowInfo(item.m_HeroInfo, 1, 0, true, false, true,false,true);
                break;
            default:
                Debug.Log("未知奖励物品类型：" + m_SignArr[index].m_ItemType);
                break;
        }
    }

    public void ShowAddSignAward(int iGiftIndex)
    {
        m_AwardCon.SetActive(true);
        DailyItem item;

        // Same widget split as ShowAward, but gift amounts are shown as configured with no VIP
        // multiplier; iGiftIndex is a position in m_AddSignArr.
        item = m_AddSignArr[iGiftIndex];
        m_AwardItem.gameObject.SetActive(item.m_ItemType <= (int)(SignType.ST_ItemEauipTypekEquip));
        m_AwardHeroItem.gameObject.SetActive(item.m_ItemType > (int)(SignType.ST_ItemEauipTypekEquip));

        switch (item.m_ItemType)
        {
            case (int)SignType.ST_Money:
                m_AwardItem.SetItemInfo("Item/" + item.m_ItemIcon.sprite.name, item.m_NumValue.ToString());
                m_AwardItem.ShowNum(item.m_NumValue > 1);
                break;
            case (int)SignType.ST_ItemEauipTypekEquip:
                m_AwardItem.SetInfo(item.m_ItemInfo.iListID, item.m_ItemInfo.sIcon, item.m_ItemInfo.iQuality, item.m_NumValue, item.m_ItemInfo.iFormatIndex, false,true,item.m_ItemInfo.sDisplayName);
                m_AwardItem.ShowNum(item.m_NumValue > 1);
                break;
            case (int)SignType.ST_HeroId:
                m_AwardHeroItem.ShowInfo(item.m_HeroInfo, 1, 0, true, false, true,false,true);
                break;
            default:
                Debug.Log("未知奖励物品类型：" + item.m_ItemType);
                break;
        }
    }

    public void ChangeAddSign()
    {
        DailyItem item;
        for (int i = 0; i < m_AddSignArr.Count; i++)
        {
            item = m_AddSignArr[i];
            // Three states: claimed (listed in m_lstAddSign) is masked; not reached (gift ID above
            // CheckTimes) stays plain; reached and unclaimed becomes claimable with its effect.
            // With CheckTimes 7, gifts 3, 7 and 15 and gift 3 claimed, 3 is masked, 7 is claimable
            // and 15 stays locked.
            if (RoleData.m_lstAddSign.Contains(item.m_GiftID) == true)
            {
                item.m_bSign = false;
                item.m_MaskSign.SetActive(true);
                item.m_GetEffect.SetActive(false);
                continue;
            }

            if (item.m_GiftID > RoleData.CheckTimes)
            {
                item.m_bSign = false;
                item.m_MaskSign.SetActive(false);
                item.m_GetEffect.SetActive(false);
                continue;

            }

            // After the two checks above this condition always holds.
            if (item.m_GiftID <= RoleData.CheckTimes)
            {
                item.m_bSign = true;
                item.m_MaskSign.SetActive(false);
                item.m_GetEffect.SetActive(true);
            }
        }
    }

    public void ChangeRedPointState()
    {
        ActivityPanel.GetInst().m_SignActivityBtn.m_RedSign.SetActive(false);

        // One reached but unclaimed gift is enough to light the dot and switch red state 1009/2
        // on, returning at once.
        for (int i = 0; i < m_AddSignArr.Count; i++)
        {
            if (m_AddSignArr[i].m_GiftID <= RoleData.CheckTimes &&
                RoleData.m_lstAddSign.Contains(m_AddSignArr[i].m_GiftID) == false)
            {
                ActivityPanel.GetInst().m_SignActivityBtn.m_RedSign.SetActive(true);
                BaseData.ChangeRedState(1009, 2, true);
                return;
            }
        }

        // No gift is pending, so both sign buttons lose the dot; SignBtn may be absent.
        ActivityPanel.GetInst().m_SignActivityBtn.m_RedSign.SetActive(false);
        if (ActivityPanel.GetInst().SignBtn != null)
        {
            ActivityPanel.GetInst().SignBtn.GetComponent<SignActivityBtn>().m_RedSign.SetActive(false);
        }
        BaseData.ChangeRedState(1009, 2, false);
    }

    public void ChangeDailySignRedPoint()
    {
        // The flag is raised before the check-time request goes out; this class never clears it.
        m_bChangeRedPoint = true;
        ArrayList oData = new ArrayList() { RoleData.m_iRoleId };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_DAILY_CHECK_TIME, oData, false, false);
    }

    public void AutoSign()
    {
        // m_SignArr[CheckTimes] is the slot after the last check-in, so CheckTimes must be below
        // 31; the panel signs only if that slot is signable and the lock check returns above zero,
        // otherwise the guide shows and the red dot is refreshed.
        if (m_SignArr[RoleData.CheckTimes].m_bSign && Lock.CheckLockState((int)SkipID.DailyActive) > 0)
        {
            SignFun();
        }
        else
        {
            MainScenePanel.GetInst().ShowGudeiInv();
            ChangeDailySignRedPoint();
        }
    }
    public void SignFun()
    {
        // A tap is simulated by calling the next slot's OnClick, after the UI state is saved and
        // the activity panel opened with its type list hidden.
        m_bAutoSing = true;
        CSUISkipMgr.f_instance.BeginSaveUIState();
        ActivityPanel.GetInst().ShowPanel();
        ActivityPanel.GetInst().m_TypeWList.gameObject.SetActive(false);

        m_SignArr[RoleData.CheckTimes].OnClick();
    }

    void OnCloseAwardCon(GameObject obj)
    {
        // Hides the popup and both widgets, so the next ShowAward starts from a hidden state.
        m_AwardCon.SetActive(false);
        m_AwardItem.gameObject.SetActive(false);
        m_AwardHeroItem.gameObject.SetActive(false);
    }

    public void AddGiftSignAwardItem()
    {
        // Applies the current gift locally: Gold adds the configured Num to RoleData.GoldNum;
        // Equip builds an item from the list id of the gift at m_NowAddSignIndex with Num as its
        // count. m_NowAddSignGiftID and m_NowAddSignIndex must name the same gift, and other types
        // add nothing.
        int iItemType = int.Parse(ConfigData.GetValue("Gift_SignAdd", RoleData.m_NowAddSignGiftID.ToString(), "Type"));

        if(iItemType == (int)GlobeDefine.DailySignItemType.SignItemType_Gold)
        {
            RoleData.GoldNum += int.Parse(ConfigData.GetValue("Gift_SignAdd", RoleData.m_NowAddSignGiftID.ToString(), "Num"));
            return;
        }
        if (iItemType == (int)GlobeDefine.DailySignItemType.SignItemType_Equip)
        {
            ItemInfo itemInfo = ItemInfo.New(DailySignPanel.GetInst().m_AddSignArr[RoleData.m_NowAddSignIndex].m_ItemInfo.iListID);
            itemInfo.iHaveNum = int.Parse(ConfigData.GetValue("Gift_SignAdd", RoleData.m_NowAddSignGiftID.ToString(), "Num"));
            ItemData.SetData(itemInfo);
        }
    }
}
