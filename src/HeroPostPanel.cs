/*
 * Shows the selected hero's equipment slots and the quality-upgrade controls. SetData reads
 * HeroBasicPanel.ClickedOne and binds click handlers to each slot of the static PostRect fetched
 * from m_csHeroEquip. GovePostCtrl then walks the slots to set item ids and states, the red point,
 * the auto-equip button and the upgrade button sprite. An upgrade is sent through UpQuality, and
 * the server's answer comes back through the static UpQualityRes setter, which either reports a
 * shortage or refreshes the panels. The static rect is kept until Close clears it, and
 * LimitQuality and HeroLimitQuality are read from config only while they are zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Assets.Code.UI.Common;
using GameLogic.Load;
using System;

public class HeroPostPanel : MonoBehaviour
{
    public PostUpRect postUpRect;
    public GameObject RedPoint;
    public GameObject BtnEf;
    public GameObject Bottom;
    public GameObject _goLightCircle;

    public Image UpBtn;
    public Text NeedCoin;
    public Image AutoEquipBtn;

    /// <summary>
    /// Set by OnClick to the slot that was last clicked, and read by other panels together with
    /// postPos.
    /// </summary>
    public static PostItem postItem = null;
    public static Vector3 postPos;

    /// <summary>
    /// True between UpQuality sending its request and UpQualityRes receiving the answer.
    /// </summary>
    public static bool isUpIng;

    /// <summary>
    /// Static and shared by every instance. EventCtrl and RefreshRedPoint fetch it only while it is
    /// null, Close clears it, and ReGetPostRect forces a new fetch.
    /// </summary>
    public static PostRect rect = null; 
    private static PanelTween panelTween;
    [HideInInspector]
    public CSHeroEquip m_csHeroEquip;

    /// <summary>
    /// Zero means not loaded yet; GovePostCtrl and RefreshRedPoint then parse the value from
    /// config.
    /// </summary>
    public static int LimitQuality;//买起一件装备的英雄品质
    public static int HeroLimitQuality;//英雄能达到的最大品质

    private int remindQuality;

    void Awake()
    {
        panelTween = new PanelTween(this.gameObject);
    }
    void Start()
    {
        gameObject.SetActive(true);
        // int.Parse throws if the config value is not an integer.
        remindQuality = int.Parse(ConfigData.GetValue("InitValues_Common", "HERO_QUALITY_REMIND", "Value"));
    }

    #region 升品
    public static bool UpQualityRes 
    {
        get
        {
            return result;
        }
        set
        {
            // isUpIng is cleared in both branches. A failure shows message 40093 and asks the
            // server for fresh hero info flagged with HERO_ADVANCE. A success plays the sound and
            // refreshes the property and post panels. The red state is recomputed in every case.
            result = value;
            
            isUpIng = false;
            if (value == false)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40093"), null, (int)MsgType.OK, 100, null, string.Empty, string.Empty, true, "white", 30);//材料不足提示

                CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_INFO, new System.Collections.ArrayList() { RoleData.m_iRoleId, (byte)Edirty.HERO_ADVANCE, HeroBasicPanel.ClickedOne.info.iListID }, false, false);
            }
            else
            {
                //升品动画 自动刷新等级信息
                AudioHelper.GetInst().PlayEffect(26);
                HeroListPanel p = HeroListPanel.GetInst();
                p.propertyPanel.SetData();
                p.postPanel.postUpRect.Open();
                p.postPanel.SetData();
            }

            HeroData.ChangeRedState();
        }
    }

    private static bool result;
    
    #endregion

    #region data

    private HeroInfo heroInfo;

    /// <summary>
    /// 主动向主界面请求英雄详细信息
    /// </summary>
    public void SetData()
    {
        // Without a selected hero or its advance info nothing is refreshed.
        if (HeroBasicPanel.ClickedOne == null || HeroBasicPanel.ClickedOne.info.AdvanceInfo == null)
        {
            return;
        }
        heroInfo = HeroBasicPanel.ClickedOne.info;
        // EventCtrl runs first because it fills rect when null, and GovePostCtrl indexes
        // rect.postItems.
        EventCtrl();
        HeroBasicPanel.ClickedOne.GovPostCtrl();
        GovePostCtrl(heroInfo);
    }

    public void GovePostCtrl(HeroInfo heroInfo)
    {
        // Starts true and is cleared as soon as any slot is empty, which also hides the upgrade
        // effect and colours the button as unavailable.
        isCanUp = true;
        bool isShowRedPoint = false;
        bool isShowBottom = true;

        NeedCoin.text = heroInfo.AdvanceInfo.iMoney.ToString();

        AutoEquipBtn.gameObject.SetActive(false);

        //升品留下上限为了便于拓展
        if (LimitQuality == 0)
        {
            LimitQuality = int.Parse(ConfigData.GetValue("InitValues_Common", "SET_EQUIP_QUALITY", "Value"));
        }
        if (HeroLimitQuality == 0)
        {
            HeroLimitQuality = int.Parse(ConfigData.GetValue("InitValues_Common", "HREO_MAX_QUALITY", "Value"));
        }

        // Slot i corresponds to position i + 1 in Equips, and a missing key counts as 0.
        // GovPostInfos must have at least as many entries as postItems. For example, i = 2 reads
        // position 3; if Equips has no key 3, id is 0, so isCanUp and isShowBottom turn false.
        for (int i = 0; i < rect.postItems.Length; i++)
        {
            int pos = i + 1;
            int id = heroInfo.Equips.ContainsKey(pos) ? heroInfo.Equips[pos] : 0;//itemid 值为-1为已装备，值为0未装备，>1为可穿戴

            PostItem postItem = rect.postItems[i];

            postItem.ItemId = id;
            postItem.Quality = HeroBasicPanel.ClickedOne.info.AdvanceInfo.iEquipQuality;
            postItem.Seat = pos;


            HeroGovPostInfo adInfo = heroInfo.AdvanceInfo.SubPostInfo.GovPostInfos[i];
            bool[] itemExchange = ItemData.ItemCalc(adInfo.Consume);
            bool isMatsEnough = itemExchange[0];
            bool levelEnough = heroInfo.iLevel >= adInfo.iHeroLevel;
            bool qualityEnough = heroInfo.iQuality >= LimitQuality;
            bool itemEnough = ItemData.CanUseEquips.Count > 0;//是否有货?

            postItem.StateCtrl(HeroBasicPanel.ClickedOne.PostStates[i]);//可以装备多个时，需要消耗材料来开栏位

            //英雄品质 >= LimitQuality(可开放装备) 时在对应装备上添加装备集合按钮（AutoEquipBtn）
            if (postItem.PostState == PostItem.State.UnActive_CanActive)
            {
                AutoEquipBtn.gameObject.SetActive(true);
            }
            // An empty slot lights the red point when the hero level meets the slot's level
            // requirement and the first ItemCalc flag is set.
            if (id == 0)
            {
                isCanUp = false;
                isShowBottom = false;

                if (levelEnough && itemExchange[0])
                {
                    isShowRedPoint = true;
                }
            }
            else if (id == 1)
            {
                if (levelEnough && qualityEnough && itemEnough)//(玩家等级，未装备，材料足够，且有的装备可以装上，且对栏位没有要求)
                {
                    isShowRedPoint = true;
                }
            }
            else
            {
                postItem.EquipCallBack(ItemData.GetItemInfo(id, false));
            }
        }
        RedPoint.gameObject.SetActive(isShowRedPoint);
        // The upgrade effect shows only when every slot is filled and the hero is below the
        // maximum quality.
        ShowBtnEf(isShowBottom && heroInfo.iQuality < HeroLimitQuality);
		// The auto-equip guide appears only for hero 1005 at quality 1 while lock 102 reports
		// state 2.
		SCR_GuideUIEffect.ShowGuide(AutoEquipBtn.gameObject, (HeroBasicPanel.ClickedOne.info.iListID == 1005 && HeroBasicPanel.ClickedOne.info.iQuality == 1 && Lock.CheckLockState(102) == 2), true, GuideType.eGT_Normal, HeroListPanel.GetInst().msgPanel.gameObject);
        // The bottom area is shown below the maximum quality, and only while the auto-equip button
        // is hidden.
        Bottom.gameObject.SetActive(heroInfo.iQuality < HeroLimitQuality && !AutoEquipBtn.gameObject.activeSelf);
        UpBtn.sprite = isCanUp ? CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01") : CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01_bukeyong");
    }

    public static bool isCanUp = true;


    //提供给各子系统调用
    public void RefreshRedPoint()
    {
        heroInfo = HeroBasicPanel.ClickedOne.info;
        string heroId = heroInfo.m_sKind;
        if (rect == null)
        {
            rect = m_csHeroEquip.GetPostRect(heroId);
        }
        bool isShowRedPoint = false;

        //升品留下上限为了便于拓展
        if (LimitQuality == 0)
        {
            LimitQuality = int.Parse(ConfigData.GetValue("InitValues_Common", "SET_EQUIP_QUALITY", "Value"));
        }
        if (HeroLimitQuality == 0)
        {
            HeroLimitQuality = int.Parse(ConfigData.GetValue("InitValues_Common", "HREO_MAX_QUALITY", "Value"));
        }

        for (int i = 0; i < rect.postItems.Length; i++)
        {
            int pos = i + 1;
            int id = heroInfo.Equips.ContainsKey(pos) ? heroInfo.Equips[pos] : 0;//itemid 值为-1为已装备，值为0未装备，>1为可穿戴

            HeroGovPostInfo adInfo = heroInfo.AdvanceInfo.SubPostInfo.GovPostInfos[i];
            bool[] itemExchange = ItemData.ItemCalc(adInfo.Consume);
            bool isMatsEnough = itemExchange[0];
            bool levelEnough = heroInfo.iLevel >= adInfo.iHeroLevel;
            bool qualityEnough = heroInfo.iQuality >= 5;
            bool itemEnough = ItemData.CanUseEquips.Count > 0;//是否有货?
            if (id == 0)
            {
                if (levelEnough && itemExchange[0])
                {
                    isShowRedPoint = true;
                }
            }
            else if (id == 1)
            {
                if (levelEnough && qualityEnough && itemEnough)//(玩家等级，未装备，材料足够，且有的装备可以装上，且对栏位没有要求)
                {
                    isShowRedPoint = true;
                }
            }
        }
        RedPoint.gameObject.SetActive(isShowRedPoint);
    }

    public void ReGetPostRect()
    {
        heroInfo = HeroBasicPanel.ClickedOne.info;
        string heroId = heroInfo.m_sKind;
        // Unlike the null-checked fetches elsewhere, this always replaces the cached rect for the
        // current hero.
        rect = m_csHeroEquip.GetPostRect(heroId);
    }
    #endregion

    #region

    #region 将升级部分抽离出去，防止数据没有更新时出现的层次不对问题
    public void EventCtrl()
    {
        string heroId = heroInfo.m_sKind;
        if (rect == null)
        {
            rect = m_csHeroEquip.GetPostRect(heroId);
        }
        // Each slot receives the matching GovPostInfo with the hero's equip quality written into
        // it. Handlers are assigned with =, so repeated SetData calls replace rather than stack
        // them.
        for (int i = 0; i < rect.postItems.Length; i++)
        {

            PostItem postItem = rect.postItems[i].GetComponent<PostItem>();
            postItem.PostInfo = HeroBasicPanel.ClickedOne.info.AdvanceInfo.SubPostInfo.GovPostInfos[i];
            postItem.PostInfo.iQuality = HeroBasicPanel.ClickedOne.info.AdvanceInfo.iEquipQuality;
            EventTriggerListener.Get(rect.postItems[i].gameObject).parameter = postItem;
            EventTriggerListener.Get(rect.postItems[i].gameObject).onClick = OnClick;
        }

        EventTriggerListener.Get(UpBtn.gameObject).onClick = OnUpBtnClick;
        EventTriggerListener.Get(this.AutoEquipBtn.gameObject).onClick = OnAutoEquipClick;
    }
    #endregion

    #region 协议
    private void OnUpBtnClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        // Three checks run in order: every slot filled (else message 40095), a next-quality row
        // that exists at or below 15 (else 40094), and enough coin (else 40092, offering the coin
        // exchange). The row key joins the list id and the next quality, so list id 1004 at
        // quality 3 looks up "10044".
        if (isCanUp)
        {
            // pm 201520275  改为对照英雄最大等级判断
            if (HeroData.HeroAdvance.HasRow(String.Format("{0}{1}", HeroBasicPanel.ClickedOne.info.iListID, HeroBasicPanel.ClickedOne.info.iQuality + 1)) && HeroBasicPanel.ClickedOne.info.iQuality + 1 <= 15)
            {
                if (RoleData.CoinNum >= HeroBasicPanel.ClickedOne.info.AdvanceInfo.iMoney)
                {
                    UpQuality();
                }
                else
                {

                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40092"), () =>
                    {   // 跳转到军资页面
                        // The current UI state is saved before jumping, so the exchange page can
                        // return here.
                        CSUISkipMgr.f_instance.BeginSaveUIState();
                        DiamondToRes.GetInst().ShowByType("Coin");
                    
                    }, 0, 100, null, string.Empty, string.Empty, true, "white", 30);
                    
                }

            }
            else
            {
                //材料不足  弹出信息	该消息统一改
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40094"), null, (int)MsgType.OK, 100, null, string.Empty, string.Empty, true, "white", 30);
            }
        }
        else
        {
            //财富值不够,弹出信息
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40095"), null, (int)MsgType.OK, 100, null, string.Empty, string.Empty, true, "white", 30);
        }
    }

    /// <summary>
    /// 自动穿戴装备
    /// </summary>
    /// <param name="go"></param>
    private void OnAutoEquipClick(GameObject go)
    {
        // Asks the server to activate the hero's equip seats, passing 0 as the last argument. It
        // then hides the auto-equip guide and reports lock 102.
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_ACTIVE_EQUIP_SEAT, new System.Collections.ArrayList() { RoleData.m_iRoleId, HeroBasicPanel.ClickedOne.info.iListID, 0 }, true, false);
        SCR_GuideUIEffect.ShowGuide(this.AutoEquipBtn.gameObject, false);
        Lock.OnClickCheckLock(102);
		
    }

    public void UpQuality()
    {
        // Set before sending so other code can tell an upgrade is pending until UpQualityRes
        // clears it.
        isUpIng = true;
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_UP_QUALITY, new System.Collections.ArrayList() { RoleData.m_iRoleId, HeroBasicPanel.ClickedOne.info.iListID }, true, false);
    }


    private void OnClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        CSUISkipMgr.f_instance.BeginSaveUIState();
        // The slot and its position are kept in statics, and its item id and post info are passed
        // to HeroMsgPanel for the panels opened next.
        postItem = go.GetComponent<PostItem>();
        postPos = postItem.transform.localPosition;
        HeroMsgPanel.PostId = postItem.ItemId;
        HeroMsgPanel.PostInfo = postItem.PostInfo;

        EquipNormal.fromType = EquipNormal.FromType.Normal;
        HeroPostToolPanel.fromType = HeroPostToolPanel.FromType.Normal;
        HeroEquipPanel.openType openType = HeroEquipPanel.openType.Normal;

        PostItem.State state = postItem.PostState;

        // Lock state is refreshed before the open type is chosen.
        CheckLock();//锁定状态需要提前计算
        if (state == PostItem.State.Active_CanEquip || state == PostItem.State.Active_CanNotEquip
            || state == PostItem.State.Active_HaveNotEquip)
        {
            // An active slot opens with nothing nominated, flagged LevelLack, while the hero's
            // quality is below LimitQuality; otherwise it opens in nominate mode. Inactive states
            // open Normal, Active opens Equiped, and any other state keeps Normal.
            if (HeroBasicPanel.ClickedOne.info.iQuality < LimitQuality)
            {
                openType = HeroEquipPanel.openType.Null;
                HeroPostToolPanel.fromType = HeroPostToolPanel.FromType.LevelLack;
            }
            else
            {
                openType = HeroEquipPanel.openType.Nominate;
            }
        }
        else if (state == PostItem.State.UnActive || state == PostItem.State.UnActive_CanActive
            || state == PostItem.State.UnActive_ItemCanGet || state == PostItem.State.UnActive_ItemLack
            || state == PostItem.State.UnActive_LevelLack)
        {
            openType = HeroEquipPanel.openType.Normal;
        }
        else if (state == PostItem.State.Active)
        {
            openType = HeroEquipPanel.openType.Equiped;
        }

        HeroListPanel.GetInst().panelType = HeroListPanel.PanelType.PostTool;
        
        // Below hero level 4 only panelType changes and the equip panel's open type is not set.
        if( HeroBasicPanel.ClickedOne.info.iLevel >= 4 )
           HeroEquipPanel.GetInst().OpenType = openType;
        
		Guide.GetInst().OnClickCheckGuide(1);
    }
    #endregion
    #endregion

    #region 公共接口
    public void Open()
    {
        SetData();
        gameObject.SetActive(true);
        MainBackBtn.f_instance.OpenMainBackButton(this.gameObject);
        // Open can be called several times during jumps, and this check skips the equip view when
        // it is not assigned.
        if (m_csHeroEquip != null)//在跳转时会多次调用Open（），导致猎鹰会启动及关闭，在此方法进行特殊处理
        {
            m_csHeroEquip.Open();
        }
        CheckGuide();
    }

    public void Close()
    {
        gameObject.SetActive(false);

        // For the Skill or GoverPost panel in Normal mode, or the Achieve panel in any mode, the
        // equip view stays open when the main camera is enabled and is closed otherwise; every
        // other panel type closes it.
        if ((HeroListPanel.GetInst().panelType == HeroListPanel.PanelType.Skill && HeroMsgPanel.fromType == HeroMsgPanel.FromType.Normal) 
            ||(HeroListPanel.GetInst().panelType == HeroListPanel.PanelType.GoverPost && HeroMsgPanel.fromType == HeroMsgPanel.FromType.Normal) ||
            HeroListPanel.GetInst().panelType == HeroListPanel.PanelType.Achieve)
        {
            if (MainHeroListScene.f_instance.MainCamera.enabled == true)
            {
                m_csHeroEquip.Open();
            }
            else if(m_csHeroEquip != null)
            {
                m_csHeroEquip.Close();
            }
        }
        else if (m_csHeroEquip != null)
        {
            m_csHeroEquip.Close();
        }

        // Clearing rect makes the next SetData fetch the slot rect again, possibly for another
        // hero.
        rect = null;
    }

    #endregion

    #region

    #region 
    public void ShowActiveEf()
    {
    }
    public void ShowBtnEf(bool isShow)
    {
        // The guide effect is attached with the message panel as its parent, and hero 1005 at
        // quality 1 gets a second call through the shorter overload.
        SCR_GuideUIEffect.ShowGuide(UpBtn.gameObject, isShow, true, GuideType.eGT_Normal, HeroListPanel.GetInst().msgPanel.gameObject);

        if (HeroBasicPanel.ClickedOne.info.iListID == 1005 && HeroBasicPanel.ClickedOne.info.iQuality == 1)
        {
            SCR_GuideUIEffect.ShowGuide(UpBtn.gameObject, isShow, true);
        }

    }
    #endregion

    #region

    //导入锁定状态
    void CheckGuide()
    {
        m_csHeroEquip.CheckGuide();
    }


    void CheckLock()
    {
        m_csHeroEquip.CheckLock();
    }
    #endregion

    #endregion
}
