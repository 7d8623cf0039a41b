/*
 * Shows one activity entry and handles its claim button. ShowInfo reads the ActivityInfo for an
 * id, lets CommInfo set the title, button state and price or role-name text, then picks an
 * AwardInfo overload, which calls ShowAwardItem to choose visible slots and fills them in order. A
 * click reads the activity id back from the listener parameter on this object, checks link, claim
 * count and currency in turn, and only then sends the claim request to the server.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Code.Framework;
using Assets.Code.UI.Common;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

public class ActivityItem : MonoBehaviour 
{
    public Text title;
    public Image dateImg;
    public Text countDes;
    public GameObject commonInfo;
    public GameObject shopInfo;

    public GameObject _PriceParent;
    public GameObject pric;
    public Text price;
    public Text disPrice;
    public List<Text> countLb;
    public List<Text> countDesLb;

    public Text roleName;

    public Button btnGet;
    public Text btnDes;
    public Image getBg;
    public GameObject getEffect;
    public GameObject getEffect_En;

    public List<AwardItem> awardItems;

    /// <summary>
    /// Holds the slots chosen for the current award, rebuilt on each AwardInfo call; it is created
    /// in Awake, so ShowInfo must not run before Awake.
    /// </summary>
    List<AwardItem> needAwardItems;
    public Text m_Price2Txt;

    static MsgBoxPanel.MsgCallback kl;
    static MsgBoxPanel.MsgCallback km;

    Color lbColorTrue = new Color(243f / 255f, 223f / 255f, 184f / 255f);
    Color lbColorFalse = new Color(168f / 255f, 168f / 255f, 168f / 255f);
    Color lbEffectColorTrue = new Color(64f / 255f, 36f / 255f, 7f / 255f);
    Color lbEffectColorFalse = new Color(36f / 255f, 36f / 255f, 36f / 255f);

    Color lbColorHelp = new Color(207f / 255f, 244f / 255f, 1.0f);
    Color lbEffectColorHelp = new Color(2f / 255f, 52f / 255f, 51f / 255f);

    void Awake()
    {
        // The click is wired to the button, but the activity id is read later from this object's
        // own listener parameter, not the button's.
        EventTriggerListener.Get(btnGet.gameObject).onClick = OnClickFun;

        needAwardItems = new List<AwardItem>();
        m_Price2Txt.text = ConfigData.GetStaticText("80189");

        getBg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/yilingqu");

        // In English the English effect object replaces getEffect, so every later SetActive on
        // getEffect drives that object instead.
        if (SCR_GameMain.f_eLanguage == Language.EN)
        {
            getEffect = getEffect_En;
        }
    }

    void OnClickFun(GameObject obj)
    {
        // 点击按钮获取该活动物品
        int iActivityId = (int)EventTriggerListener.Get(gameObject).parameter;
        // The parameter must hold a boxed int set elsewhere, or the cast throws
        // InvalidCastException.
        ActivityInfo info = ActivityData.m_ActivityData[iActivityId];
        int iState = info.iState;
        
        // A negative state with a link id skips all other checks; the UI state is saved before the
        // link opens.
        if(iState < 0 && info.iUrl > 0)
        {
            CSUISkipMgr.f_instance.BeginSaveUIState();
            QuestLink.DoLink(info.iUrl, info.iUrlParam);
            return;
        }

        // A negative state without a link, or a state that has reached iTimes, cannot be claimed:
        // iState 3 with iTimes 3 shows the message and stops.
        if (iState < 0 || iState >= info.iTimes)
        {
            string str = ConfigData.GetStaticText("30114");
            MsgBoxPanel.GetInst().ShowInfo
                (str, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
            return;
        }

        // Cost type 1 compares diamonds with the discounted price, and only when
        // ApplicationEntry.bPay is set; with 80 diamonds and a price of 100 the prompt offers the
        // diamond panel instead of sending a request.
        if (info.iCostType == 1 && RoleResData.GetCount(ResType.DIAMOND) < info.iDiscountPrice && ApplicationEntry.bPay)
		{
            string str = ConfigData.GetStaticText("60021");
			MsgBoxPanel.GetInst().ShowInfo
				(str,()=> 
				 {
               					CSUISkipMgr.f_instance.BeginSaveUIState();
					BuyDiamond.GetInst().ShowPanel(null, 0);
				}, 0, 100, null, string.Empty, string.Empty, true, "white", 30);
			return;
        }

        // Cost type 2 does the same with coins and opens the exchange panel for Coin; any other
        // cost type goes straight to the request.
        if (info.iCostType == 2 && RoleResData.GetCount(ResType.COIN) < info.iDiscountPrice)
		{
            string str = ConfigData.GetStaticText("60054");
            MsgBoxPanel.GetInst().ShowInfo
				(str,()=> 
				 {
                CSUISkipMgr.f_instance.BeginSaveUIState();
					DiamondToRes.GetInst().ShowByType("Coin");
				}, 0, 100, null, string.Empty, string.Empty, true, "white", 30);
			return;
        }

        ArrayList arrayList = new ArrayList() {RoleData.m_iRoleId, iActivityId};
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_ACTIVITY_GET, arrayList, true, false);
    }

    /// <summary>
    /// Sets text and button for the activity's current state; the shop and price parts start hidden
    /// and are shown only by the price branch, which cannot run together with the role-name branch.
    /// </summary>
    void CommInfo(int iActivityId)
    {
        shopInfo.gameObject.SetActive(false);
        _PriceParent.SetActive(false);

        bool showPrice = true;

        ActivityInfo info = ActivityData.m_ActivityData[iActivityId];

        // A state at or above iTimes means every claim is used: the claimed image shows while the
        // button and its text hide.
        getBg.gameObject.SetActive(info.iState >= info.iTimes);
        btnGet.gameObject.SetActive(!(info.iState >= info.iTimes));
        btnDes.gameObject.SetActive(!(info.iState >= info.iTimes));
        btnDes.text = ConfigData.GetStaticText(info.iState >= info.iTimes ? "61025" : "61023");
        
        // Remaining claims: iState 2 with iTimes 5 gives 3, so "3/5"; a state of 0 or below counts
        // all iTimes as left.
        int iTemp = info.iState > 0 ? info.iTimes - info.iState : info.iTimes;
        string countStr = iTemp + "/" + info.iTimes;

        roleName.gameObject.SetActive(ActivityData.m_ActivityTypeData[info.iActivityType].iShowRoleName == 1);
        if (ActivityData.m_ActivityTypeData[info.iActivityType].iShowRoleName == 1)
        {
            SetRoleName(info.sParam);
        }
        else if (info.iDiscountPrice >= 0)
        {
            // Price branch, reached when the role name is off and iDiscountPrice is 0 or more:
            // shows both prices, hides the original when iPrice is negative, and clears showPrice
            // so the claim effect stays off.
            shopInfo.gameObject.SetActive(true);
            price.text = ConfigData.GetStaticText("80188") + info.iPrice.ToString();
			disPrice.text = info.iDiscountPrice.ToString();
			pric.gameObject.SetActive(info.iPrice >= 0);
            showPrice = false;
            _PriceParent.SetActive(true);

            btnDes.text = ConfigData.GetStaticText(info.iState >= info.iTimes ? "61026" : "61024");
        }

		bool bHaveUrl = ActivityData.bHaveUrl(iActivityId);
		bool bCanGet = false;
		// Claims open only once the activity type's start time has passed on the local clock;
		// before that bCanGet stays false whatever the state.
		bool bCanEffect = ActivityData.m_ActivityTypeData[info.iActivityType].sStartTime <= System.DateTime.Now;
        if(bCanEffect)
		{
			// Claimable means a state from 0 to iTimes-1, or a negative state with a link.
			if ((info.iState >= 0 && info.iState < info.iTimes) || (info.iState < 0 && bHaveUrl))
			{
				bCanGet = true;
			}
		}

        // On the link path the button shows the link description and no effect; otherwise the
        // effect shows only for a claimable entry outside the price branch.
        if (info.iState < 0 && bHaveUrl)
        {
            btnDes.text = info.sUrlDesc;
            getEffect.SetActive(false);
        }
        else
        {
            getEffect.SetActive(bCanGet && showPrice);        
        }
        
        btnGet.interactable = bCanGet;
        btnGet.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite(bCanGet ? (info.iState >= 0 || !bHaveUrl) ? "common/tongyonganniu01" : "common/tongyonganniu01" : "common/tongyonganniu01_bukeyong");
        // Help color on the link path, normal color when claimable, grey otherwise.
        btnDes.color = bCanGet ? (info.iState < 0 && bHaveUrl) ? lbColorHelp : lbColorTrue : lbColorFalse;
        
        title.text = info.sDesc;
    }

    /// <summary>
    /// Reads sParam as a JSON object and looks only at its Server-Lv key, whose value must parse as
    /// an int; the matching m_tbRoleLevelName entry, if its name is not empty, sets the role name
    /// text, otherwise the text is left as it was.
    /// </summary>
    void SetRoleName(string str)
    {
        Hashtable ht = MiniJSON.jsonDecode(str) as Hashtable;
        foreach (DictionaryEntry VARIABLE in ht)
        {
            if (VARIABLE.Key.ToString().Equals("Server-Lv"))
            {
                foreach (KeyValuePair<int, string> child in ActivityData.m_tbRoleLevelName)
                {
                    if (child.Key == int.Parse(VARIABLE.Value.ToString()))
                    {
                        if (child.Value != string.Empty)
                        {
                            roleName.text = ConfigData.GetStaticText("80187") + child.Value;
                            break;
                        }
                    }
                }
                // Stops after the first Server-Lv key whether or not a name matched.
                break;
            }
        }
    }

    /// <summary>
    /// A null sAwardId selects the numeric award id; any other value goes to the string overload.
    /// </summary>
    public void ShowInfo(int iActivityId)
    {
        ActivityInfo info = ActivityData.m_ActivityData[iActivityId];
        CommInfo(iActivityId);
        if (info.sAwardId == null)
        {
            AwardInfo(info.iAwardId);
        }
        else
        {
            AwardInfo(info.sAwardId);
        }
    }

    /// <summary>
    /// Hides every slot, then appends to needAwardItems: a count of 0 or 1 uses slot 0, more than
    /// one uses slots 1 and 2, so at least three slots are needed. Because it appends, callers
    /// clear the list first.
    /// </summary>
    public void ShowAwardItem(int iAwardCount)
    {
        int i = 0;
        for (i = 0; i < awardItems.Count; i++)
        {
            awardItems[i].gameObject.SetActive(false);
        }

        if (iAwardCount > 1)
        {
            awardItems[0].gameObject.SetActive(false);
            needAwardItems.Add(awardItems[1]);
            needAwardItems.Add(awardItems[2]);
        }
        else
        {
            needAwardItems.Add(awardItems[0]);
        }

        for (i = 0; i < needAwardItems.Count; i++)
        {
            needAwardItems[i].gameObject.SetActive(true);
        }
    }

    public void AwardInfo(int iAwardId)
    {
        AwardData tAwardData = new AwardData(iAwardId.ToString(), false);
        // Cleared before ShowAwardItem appends so slots don't pile up across calls; if all three
        // dictionaries are null the method returns early and the visibility from the previous call
        // stays.
        needAwardItems.Clear();
        if (tAwardData == null || (tAwardData.m_ResDic == null && tAwardData.m_HeroDic == null && tAwardData.m_ItemDic == null))
        {
            return;
        }

        int index = 0;
        int iAwardCount;

        int iResCount = tAwardData.m_ResDic == null ? 0 : tAwardData.m_ResDic.Count;
        int iHeroCount = tAwardData.m_HeroDic == null ? 0 : tAwardData.m_HeroDic.Count;
        int iItemCount = tAwardData.m_ItemDic == null ? 0 : tAwardData.m_ItemDic.Count;

        // Example: one resource and two items give 3, so slots 1 and 2 are used; the resource
        // fills slot 1, the first item slot 2, and the second item is dropped by the index check.
        iAwardCount = iResCount + iHeroCount + iItemCount;
        ShowAwardItem(iAwardCount);

        if (tAwardData.m_ResDic != null)
        {
            foreach (KeyValuePair<int, int> child in tAwardData.m_ResDic)
            {
                // Each loop stops once the chosen slots are full; fill order is resources, then
                // heroes, then items.
                if (index >= needAwardItems.Count)
                {
                    break;
                }
                ResType eResType = (ResType)child.Key;
                needAwardItems[index].Quality = 1;
                needAwardItems[index].SetItemInfo(eResType, RoleResData.GetBigIcon(eResType), child.Value.ToString(), RoleResData.GetIconName(eResType));
                index++;
            }
        }

        if (tAwardData.m_HeroDic != null)
        {
            foreach (KeyValuePair<int, int> child in tAwardData.m_HeroDic)
            {
                if (index >= needAwardItems.Count)
                {
                    break;
                }
                // A hero without local info is skipped and uses up no slot.
                if (HeroData.GetLocalHeroInfo(child.Key, true) != null)
                {
                    HeroInfo tHeroData = HeroData.GetLocalHeroInfo(child.Key, true);
                    needAwardItems[index].SetHeroInfo(tHeroData);
                    index++;
                }
            }
        }

        if (tAwardData.m_ItemDic != null)
        {
            foreach (KeyValuePair<int, KeyValuePair<int, int>> child in tAwardData.m_ItemDic)
            {
                if (index >= needAwardItems.Count)
                {
                    break;
                }
                // child.Value carries the item id in Key and the amount in Value.
                ItemInfo tItemInfo = ItemData.GetLocalItemInfo(child.Value.Key);
                needAwardItems[index].SetInfo(tItemInfo.iListID, tItemInfo.sIcon, tItemInfo.iQuality, child.Value.Value, tItemInfo.iFormatIndex, false, true, tItemInfo.sDisplayName);
                needAwardItems[index].ShowItemBg((CSConstant.ItemType)tItemInfo.iType);
                index++;
            }
        }
    }
    
    /// <summary>
    /// Fills slots the same way as the numeric overload; only the AwardData is built from the award
    /// string with the second argument true.
    /// </summary>
    public void AwardInfo(string sAwardStr)
    {
        AwardData tAwardData = new AwardData(sAwardStr, true);

        needAwardItems.Clear();
        if (tAwardData == null || (tAwardData.m_ResDic == null && tAwardData.m_HeroDic == null && tAwardData.m_ItemDic == null))
        {
            return;
        }

        int index = 0;
        int iAwardCount;

        int iResCount = tAwardData.m_ResDic == null ? 0 : tAwardData.m_ResDic.Count;
        int iHeroCount = tAwardData.m_HeroDic == null ? 0 : tAwardData.m_HeroDic.Count;
        int iItemCount = tAwardData.m_ItemDic == null ? 0 : tAwardData.m_ItemDic.Count;

        iAwardCount = iResCount + iHeroCount + iItemCount;
        ShowAwardItem(iAwardCount);

        if (tAwardData.m_ResDic != null)
        {
            foreach (KeyValuePair<int, int> child in tAwardData.m_ResDic)
            {
                if (index >= needAwardItems.Count)
                {
                    break;
                }
                ResType eResType = (ResType)child.Key;
                needAwardItems[index].Quality = 1;
                needAwardItems[index].SetItemInfo(eResType, RoleResData.GetBigIcon(eResType), child.Value.ToString(), RoleResData.GetIconName(eResType));
                index++;
            }
        }

        if (tAwardData.m_HeroDic != null)
        {
            foreach (KeyValuePair<int, int> child in tAwardData.m_HeroDic)
            {
                if (index >= needAwardItems.Count)
                {
                    break;
                }
                if (HeroData.GetLocalHeroInfo(child.Key, true) != null)
                {
                    HeroInfo tHeroData = HeroData.GetLocalHeroInfo(child.Key, true);
                    needAwardItems[index].SetHeroInfo(tHeroData);
                    index++;
                }
            }
        }

        if (tAwardData.m_ItemDic != null)
        {
            foreach (KeyValuePair<int, KeyValuePair<int, int>> child in tAwardData.m_ItemDic)
            {
                if (index >= needAwardItems.Count)
                {
                    break;
                }
                ItemInfo tItemInfo = ItemData.GetLocalItemInfo(child.Value.Key);
                needAwardItems[index].SetInfo(tItemInfo.iListID, tItemInfo.sIcon, tItemInfo.iQuality, child.Value.Value, tItemInfo.iFormatIndex, false, true, tItemInfo.sDisplayName);
                needAwardItems[index].ShowItemBg((CSConstant.ItemType)tItemInfo.iType);
                index++;
            }
        }
    }
}
