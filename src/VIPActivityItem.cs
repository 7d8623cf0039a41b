/*
 * A VIP gift row in the activity list. ShowInfo reads the activity from
 * ActivityData.m_ActivityData, CommInfo sets the button's state, text, colour and title sprite,
 * and AwardInfo fills the reward slots. On a click, the activity id is read back from the row's
 * EventTriggerListener parameter, so the list owner must set it. A click either follows the
 * activity's link, shows a not-available message, offers to buy diamonds or coins when the player
 * has too few, or sends the claim request.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Code.UI.Common;
using Assets.Code.Framework;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.UI;

public class VIPActivityItem : MonoBehaviour
{
    public Image Gift;
    public Image title;
    public Text countDes;
    public Text shopPriceTxt;
    public Text disPrice;
    public Button btnGet;
    public Text btnGetTxt;
    public Text btnDes;
    /// <summary>
    /// Colours are 0–255 channel values divided by 255, so 243/255 ≈ 0.953. CommInfo uses
    /// lbColorTrue for a claimable row, lbColorHelp for a link row and lbColorFalse otherwise.
    /// </summary>
    private Color lbColorTrue = new Color(243.0f/255.0f, 223.0f/255, 184.0f/255);
    private Color lbColorFalse = new Color(168.0f /255, 168.0f/255, 168.0f/255);
    private Color lbEffectColorTrue = new Color(64.0f / 255, 36f / 255, 7.0f / 255);
    private Color lbEffectColorFalse = new Color(36f / 255, 36f / 255, 36f / 255);
    private Color lbColorHelp = new Color(207f / 255, 244f / 255, 1);
    private Color lbEffectColorHelp = new Color(2f/255, 52f/255, 51f/255);
    public List<AwardItem> awardItems;

    /// <summary>
    /// Holds the subset of awardItems shown for the current award. AwardInfo clears it and
    /// ShowAwardItem fills it.
    /// </summary>
    private List<AwardItem> needAwardItems;
    void Awake()
    {
        EventTriggerListener.Get(btnGet.gameObject).onClick = OnClickFun;
        needAwardItems = new List<AwardItem>();
        btnGetTxt.text = ConfigData.GetStaticText("40071");
        shopPriceTxt.text = ConfigData.GetStaticText("80200");
        Gift.sprite = CSLoadAtlas.f_instance.LoadSprite(@"BattleUI/vip_libaoshuoming");
    }
	
	void OnClickFun(GameObject obj)
	{
        // The id is read from this row's listener, not from obj, which is the button. The
        // parameter must hold a boxed int, or the cast throws.
        int nActivityId = (int)EventTriggerListener.Get(gameObject).parameter;  
        ActivityInfo actinfo = ActivityData.m_ActivityData[nActivityId];
        int iState = actinfo.iState;
        // A negative state with a link follows the link and hides the whole activity panel instead
        // of claiming.
        if (iState < 0 && actinfo.iUrl > 0)
        {
            QuestLink.DoLink(actinfo.iUrl, actinfo.iUrlParam);
            ActivityPanel.GetInst().gameObject.SetActive(false);
            return;
        }
        // A negative state without a link, or a state that has reached iTimes, cannot be claimed
        // and shows message 30114.
        if (iState < 0 || iState >= actinfo.iTimes)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30114"), null, 2);
            return;
        }
        else
        {
            // Cost type 1 is paid in diamonds. A shortfall blocks the claim only while
            // ApplicationEntry.bPay is true; otherwise the request is sent anyway.
            if (actinfo.iCostType == 1)
            {
                int nNeedDiamondNumber = RoleResData.GetCount(ResType.DIAMOND);
                if (nNeedDiamondNumber < actinfo.iDiscountPrice && ApplicationEntry.bPay)
                {
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60021"), delegate
                    {
                        CSUISkipMgr.f_instance.BeginSaveUIState();
                        BuyDiamond.GetInst().ShowPanel(null, 0);
                    }, 0);
                    return;
                }
            }

            // Cost type 2 is paid in coins. Having fewer coins than iDiscountPrice always blocks
            // the claim and offers the coin exchange.
            if (actinfo.iCostType == 2)
            {
                int nNeedCoinNumber = RoleResData.GetCount(ResType.COIN);
                if (nNeedCoinNumber < actinfo.iDiscountPrice)
                {
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60054"), delegate
                    {
                        CSUISkipMgr.f_instance.BeginSaveUIState();
                        DiamondToRes.GetInst().ShowByType("Coin"); 
                    }, 0);
                    return;
                }
            }

            // The claim request carries the role id and then the activity id.
            ArrayList arr = new ArrayList();
            arr.Add(RoleData.m_iRoleId);
            arr.Add(nActivityId);
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_ACTIVITY_GET, arr, true);
        }


        // This runs only after the claim request, because every other branch returns earlier.
        btnGet.GetComponent<Image>().sprite =  actinfo.iState >= actinfo.iTimes ? CSLoadAtlas.f_instance.LoadSprite(@"common/tongyonganniu01") : CSLoadAtlas.f_instance.LoadSprite(@"common/tongyonganniu01_bukeyong");
        btnDes.text = ConfigData.GetStaticText("61025");
	}

    void CommInfo(int iActivityId)
    {
        ActivityInfo actinfo = ActivityData.m_ActivityData[iActivityId];
        btnGet.GetComponent<Image>().sprite =  actinfo.iState >= actinfo.iTimes ? CSLoadAtlas.f_instance.LoadSprite(@"common/tongyonganniu01") : CSLoadAtlas.f_instance.LoadSprite(@"common/tongyonganniu01_bukeyong");
        btnDes.text = actinfo.iState >= actinfo.iTimes ? ConfigData.GetStaticText("61025") : ConfigData.GetStaticText("61023");

        // The remaining count treats iState as uses so far. For example, iTimes 3 and iState 1
        // give "2/3", while a state of 0 or below gives "3/3".
        int iUserCount = actinfo.iState > 0 ? actinfo.iTimes - actinfo.iState : actinfo.iTimes;
        string strCount = iUserCount + "/" + actinfo.iTimes;

        // When the category's iShowRoleName is not 1 and the price is non-negative, the price is
        // shown and the button text switches to the 61026 or 61024 text.
        if (ActivityData.m_ActivityTypeData[actinfo.iActivityType].iShowRoleName != 1 && actinfo.iDiscountPrice >= 0)
        {
            disPrice.text = actinfo.iDiscountPrice.ToString();
            btnDes.text = actinfo.iState >= actinfo.iTimes ? ConfigData.GetStaticText("61026") : ConfigData.GetStaticText("61024");
        }

        bool bIsHaveUrl = ActivityData.bHaveUrl(iActivityId);
        bool bIsCanBye = false;

        // A row is claimable only once its category has started by local time, and then only if
        // its state is in [0, iTimes) or it is negative with a link.
        bool bIsCanBue = ActivityData.m_ActivityTypeData[actinfo.iActivityType].sStartTime <= System.DateTime.Now ? true : false;
        if (bIsCanBue)
        {
            if ((actinfo.iState >= 0 && actinfo.iState < actinfo.iTimes)
                || (actinfo.iState < 0 &&  bIsHaveUrl))
            {
                bIsCanBye = true;
            }
        }

        // Link rows replace the button text with the activity's link description.
        if (actinfo.iState < 0 && bIsHaveUrl)
        {
            btnDes.text = actinfo.sUrlDesc;
        }

        btnGet.interactable = bIsCanBye ? true : false;
        btnGet.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite(bIsCanBye ? (actinfo.iState < 0 && bIsHaveUrl ? "common/tongyonganniu01" : "common/tongyonganniu01") : "common/tongyonganniu01_bukeyong");
        btnDes.color = bIsCanBye ? (actinfo.iState < 0 && bIsHaveUrl ? lbColorHelp : lbColorTrue) : lbColorFalse;

        // The title sprite name comes from sDesc with its VIP prefix stripped. In English, for
        // example, "VIP5" gives "BattleUI/vip_5".
        title.sprite = SCR_GameMain.f_eLanguage == Language.EN ?
             CSLoadAtlas.f_instance.LoadSprite(@"BattleUI/vip_" + actinfo.sDesc.Replace(@"VIP", string.Empty)) : CSLoadAtlas.f_instance.LoadSprite(@"BattleUI/vip_" + actinfo.sDesc.Replace(@"VIP等级", string.Empty));
    }

	public void ShowInfo(int iActivityId)
	{
        ActivityInfo actinfo = ActivityData.m_ActivityData[iActivityId];
        // The button state is drawn first, and then the rewards for the activity's award id.
        CommInfo(iActivityId);
        AwardInfo(actinfo.iAwardId);
	}

	public void ShowAwardItem(int iAwardCount)
	{
		int i = 0;
		// All slots are hidden first. The first iAwardCount slots are then appended to
		// needAwardItems and shown, so iAwardCount must not exceed awardItems.Count.
		for (i = 0; i < awardItems.Count; i++)
		{
			awardItems[i].gameObject.SetActive(false);
		}
		for (var index = 0; index < iAwardCount; index++)
		{
			needAwardItems.Add(awardItems[index]);
		}
		for (i = 0; i < needAwardItems.Count; i++)
		{
			needAwardItems[i].gameObject.SetActive(true);
		}
	}

	public void AwardInfo(int iAwardId)
	{
		AwardData resAward = new AwardData(iAwardId.ToString());
		// needAwardItems is cleared here because ShowAwardItem only appends to it.
		needAwardItems.Clear();
		if (resAward != null && resAward.m_ResDic != null)
		{
			int i = 0;
			// The count covers both dictionaries, so m_ItemDic must not be null whenever m_ResDic
			// is not null.
			int nAwardCount = resAward.m_ResDic.Count + resAward.m_ItemDic.Count;
			ShowAwardItem(nAwardCount);
			foreach (var res in resAward.m_ResDic)
			{
				if (i < needAwardItems.Count)
                {
                    var restype = (ResType)res.Key;
                    needAwardItems[i].SetItemInfo(restype, RoleResData.GetBigIcon(restype), res.Value.ToString(), RoleResData.GetIconName(restype), false);
					i++;
				}
			}
			// Item slots follow the resource slots. Each entry's value is a pair of item id and
			// count, and the id is looked up for icon, quality and name.
			foreach(var itemDic in resAward.m_ItemDic)
			{
				if (i < needAwardItems.Count)
                {
                    var itemInfo = ItemData.GetLocalItemInfo(itemDic.Value.Key);
                    needAwardItems[i].SetInfo(itemInfo.iListID, itemInfo.sIcon, itemInfo.iQuality, itemDic.Value.Value, itemInfo.iFormatIndex, false, true, itemInfo.sDisplayName);
                    needAwardItems[i].ShowItemBg(itemInfo.iType);
                    i++;
				}
			}
		}
	}

	public int GetNowVipItem()
	{
		int index = 0;
		// Returns the index of the first activity in category 1001 whose state is below iTimes.
		// States [3, 3, 1] with iTimes 3 give 2. If no activity matches, it returns 0.
		List<int> acitvityIds = ActivityData.m_ActivityID[1001];
		for (int i = 0; i < acitvityIds.Count; i++)
		{
			ActivityInfo acitvityInfo = ActivityData.m_ActivityData[acitvityIds[i]];
			if(acitvityInfo.iState < acitvityInfo.iTimes)
			{
				index = i;
				break;
			}
		}
		return index;
	}
}
