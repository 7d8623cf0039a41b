/*
 * Handles activating an equipment seat for the clicked hero. SetData reads the post info and picks
 * the cost layout that matches the number of required items. ItemSet fills each slot with owned
 * versus needed counts and clears isCanActive when any is short. OnActiveClick sends the request
 * only when the items suffice and the hero's level is high enough, and clicking a cost slot opens
 * the acquire view. Setting the static ActiveRes either reports failure and re-requests hero info,
 * or refreshes panels and shows the change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

public class EquipNormal : MonoBehaviour
{
    public enum FromType
    {
        Normal,
        PostView
    }
    /// <summary>
    /// Static, so it holds across instances; the activate button is shown only when it is Normal.
    /// </summary>
    public static FromType fromType=FromType.Normal;
    public BagItem bagItem;
    public GameObject activeBtn;
    public HeroSynEquipRectChild[] Rects;
    public Text ActiveBtnTxt;

    private HeroSynEquipRectChild child;
    private HeroGovPostInfo postInfo;
    private static bool activeRes;

    /// <summary>
    /// Cleared by ItemSet when any required item is short, and checked before the activation
    /// request is sent.
    /// </summary>
    private bool isCanActive = true;
    public static bool ActiveRes
    {
        get { return activeRes; }
        set            
        {
            activeRes = value;
            if (!activeRes)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40174"), null, 1, 100, null,
                    string.Empty, string.Empty, true, "white", 30);
                CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_INFO, new ArrayList
                {
                    RoleData.m_iRoleId,
                    (byte)8,
                    HeroBasicPanel.ClickedOne.info.iListID
                });
            }
            else
            {
                // Old attack and hero values are read before the refresh calls below update them;
                // the text effect shows the difference, e.g. 1200 to 1350 shows 150.
                int oldVal = int.Parse(HeroListPanel.GetInst().characterPanel.AtkVal);
                HeroValues oldValues = new HeroValues(HeroBasicPanel.ClickedOne.info);
                HeroListPanel.GetInst().characterPanel.ExpSet(true);
                HeroListPanel.GetInst().postPanel.SetData();
                HeroBasicPanel.f_instance.OnNormalClick(HeroBasicPanel.ClickedOne, false);

                HeroListPanel.GetInst().postPanel.ShowActiveEf();
                HeroInfo info=HeroBasicPanel.ClickedOne.info;
                // Fetches the hero again to build the post-activation values compared by
                // ShowChangeMsg.
                HeroInfo newInfo = HeroData.GetHeroInfo(info.iListID, false);

                int newVal = int.Parse(HeroListPanel.GetInst().characterPanel.AtkVal);
                float time = HeroListPanel.ShowChangeMsg(oldValues, new HeroValues(newInfo));
                SCR_TextEffect.f_instance.ShowTextEffect(string.Format(ConfigData.GetStaticText("80295"), newVal - oldVal),
                    new Vector3(-125, -40, 0), HeroListPanel2nd.GetInst().gameObject, ETextColor.e_orange,
                    0.5f);
                HeroListPanel.GetInst().basicPanel.ChangeHeroListRedPoint();
            }
        }
    }

    void Awake()
    {

        ActiveBtnTxt.text = ConfigData.GetStaticText("30021");
    }

    // Use this for initialization
	void Start () {
	    EventTriggerListener.Get(activeBtn).onClick = OnActiveClick;
	}
    private void OnActiveClick(GameObject go)
    {
        if (isCanActive)
        {
            // This level check and isCanActive both run on click, whatever button sprite SetData
            // chose.
            if (HeroBasicPanel.ClickedOne.info.iLevel>=HeroPostPanel.postItem.PostInfo.iHeroLevel)
            {
                Guide.GetInst().CheckGuide();
                CommonCommand.ExecuteShort
                    (Client2ServerList.GetInst().C2S_HERO_ACTIVE_EQUIP_SEAT, new ArrayList
                {
                    RoleData.m_iRoleId,
                    HeroBasicPanel.ClickedOne.info.iListID,
                    HeroPostPanel.postItem.Seat 
                }, true);
                AudioHelper.GetInst().PlayEffect((int)AUDIO_VALUE.AUDIO_VALUE_EQUIP_OPEN);
                // Returns to the last UI state right after the request is sent.
                Assets.Code.UI.Common.CSUISkipMgr.f_instance.ToLastUIState();
            }
            else
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40175"), null, 1, 100, null, 
                    string.Empty,string.Empty,true,"white",30);
                AudioHelper.GetInst().PlayEffect((int)AUDIO_VALUE.AUDIO_VALUE_BTN_CLICK);
            }
        }
    }

    public void SetData()
    {
        postInfo = HeroMsgPanel.PostInfo;
        // Reset on every call so a previous post's shortage does not carry over; ItemSet clears it
        // again if needed.
        isCanActive = true;
        if (postInfo != null)
        {
            bagItem.Name = postInfo.sGovPostName;
            bagItem.icon.sprite = CSLoadAtlas.f_instance.LoadSprite(postInfo.Icon);
            bagItem.background.sprite = CSLoadAtlas.f_instance.LoadSprite(ItemData.QualityColor(postInfo.iQuality));
            RectTransform rect = bagItem.icon.gameObject.GetComponent<RectTransform>();
            rect.sizeDelta=new Vector2(88,88);
            if (postInfo.Consume!=null)
            {
                // Rects is indexed by item count, so Consume must hold 1 to Rects.Length entries;
                // e.g. three required items select Rects[2] and hide the others.
                child = Rects[postInfo.Consume.Count - 1];
                for (int i = 0; i < Rects.Length; i++)
                {
                    Rects[i].gameObject.SetActive(child == Rects[i]);
                }
                ItemSet();
            }
        }
        // The sprite is greyed when items are short or the hero's level is below the post's
        // required level.
        bool isCanActivet = HeroMsgPanel.PostInfo == null ? isCanActive
            : isCanActive && !(HeroBasicPanel.ClickedOne.Info.iLevel < HeroMsgPanel.PostInfo.iHeroLevel);
        activeBtn.GetComponent<Image>().sprite = isCanActivet ? CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01")
            : CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01_bukeyong");

        
        activeBtn.gameObject.SetActive(fromType == FromType.Normal);
    }
    private void ItemSet()
    {
        isCanActive=true;
        int i = 0;
        foreach (KeyValuePair<int, int> keyValue in postInfo.Consume)
        {
            int itemId = keyValue.Key;
            ItemInfo itemInfo = ItemData.GetItemInfo(itemId);
            ItemInfo localItemInfo = ItemData.GetLocalItemInfo(itemId);
            // Items not found count as 0 owned.
            int haveNum = itemInfo == null ? 0 : itemInfo.iHaveNum;

            // child.NeedItems must have at least as many entries as Consume.
            HeroEquipInfo equipInfo=child.NeedItems[i];
            equipInfo.ItemInfo = localItemInfo;
            // Shows owned/needed, e.g. 2/5 in red when short and 5/5 in green when met.
            equipInfo.Info.text = string.Format("<color=#{0}>{1}</color><color=#{2}>/{3}</color>", haveNum >= keyValue.Value ? "087400" : "ff0000",
                haveNum, haveNum >= keyValue.Value ? "087400" : "820403", keyValue.Value);
            if (haveNum<keyValue.Value)
            {
                isCanActive = false;
            }
            // The item id and needed count travel as an "id-count" string that OnClick splits on
            // '-'.
            EventTriggerListener.Get(equipInfo.gameObject).parameter = string.Format("{0}-{1}",itemId,
                keyValue.Value);
            EventTriggerListener.Get(equipInfo.gameObject).onClick = OnClick;
            i++;
        }
    }
    private void OnClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect((int)AUDIO_VALUE.AUDIO_VALUE_BTN_CLICK_OTHER_OPEN);
        var param = EventTriggerListener.Get(go).parameter;
        var arr = ((string)param).Split('-');
        int itemId = int.Parse(arr[0]);
        int itemNeedCount = int.Parse(arr[1]);
        EquipAcquire.ItemId = itemId;
        EquipAcquire.ItemNeedCount = itemNeedCount;
        // Switches to the acquire view and loads it with the item before the guide checks run.
        HeroEquipPanel.GetInst().OpenType = HeroEquipPanel.openType.Acquire;
        HeroEquipPanel.GetInst().AcquirePanel.SetData(itemId);
        HeroEquipPanel.GetInst().CheckGuideAcq();
        HeroEquipPanel.GetInst().CheckLockNor();
    }
    public void Open()
    {
        this.gameObject.SetActive(true);
        SetData();
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
