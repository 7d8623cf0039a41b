/*
 * Lists the ways an item can be obtained, and sends the player to the matching screen when one of
 * them is clicked. SetData picks the item and its list of ways from HeroPostToolPanel.fromType.
 * SetAcquireLabel then fills one row per way, and AcquireIconSet marks each way linkable or not.
 * OnAcquireClick reads that isCanLink flag to choose between navigating and showing a message. The
 * selection, the jump flags and the lazily loaded config tables are kept in public static fields
 * that outlive any panel instance.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Data;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

//类描述：服饰的获得
public class EquipAcquire : MonoBehaviour
{
    public BagItem MainItem;
    public Text Title;
    public BagItem ItemThis;
    // 道具身上现有道具数量的显示
    public GameObject NameObj;
    public Text m_ItemSuipName;
    public Text m_HaveNum;
    public GameObject BackBtn;
    public AcquireItem acquireItem;
    /// <summary>
    /// Rows are keyed by display index. Index 0 is the template acquireItem itself and the other
    /// indices are clones. Rows are reused by later SetData calls and only hidden, never destroyed.
    /// </summary>
    public Dictionary<int, AcquireItem> AcquireList = new Dictionary<int, AcquireItem>();
    public GameObject _goContent;
    public Text m_BackBtnTxt;
    /// <summary>
    /// Set to true when a linkable way is clicked, and again in ClosePanel.
    /// </summary>
    public static bool ToAcqure = false;
    public static bool ToRecruit = false;
    /// <summary>
    /// 当跳转前，玩家显示的是某个剧情关卡
    /// </summary>
    public static bool PassInfoCtrl = false;
    /// <summary>
    /// Like PassInfoCtrl, these flags are public so they keep their state across panel switches; in
    /// the code shown, only PassInfoCtrl is ever assigned.
    /// </summary>
    public static bool PostViewCtrl = false;
    public static bool PrePostUpCtrl = false;
    public static bool AchieveCtrl = false;
    public static bool BasicCtrl = false;
    public static bool FetterCtrl = false;
    /// <summary>
    /// 副本ID
    /// </summary>
    public static int PassId = -1;
    /// <summary>
    /// Recorded together with PassInfoCtrl, and only when PassInfoPanel was already active at the
    /// time of the jump.
    /// </summary>
    public static int ZoneId = -1;
    /// <summary>
    /// 道具ID
    /// </summary>
    public static int ItemId = -1;
    /// <summary>
    /// 选择武将ID
    /// </summary>
    public static int HeroId = -1;
    // 如果物品是合成获取的，用此项知道合成需要道具的数量
    public static int ItemNeedCount = 0;
    public static ChaperInfo chapterInfo;
    /// <summary>
    /// Label colors for linkable and non-linkable rows. AcquireIconSet picks between them from
    /// isCanLink.
    /// </summary>
    private Color lbColorTrue = new Color(130f / 255f, 4f / 255f, 3f / 255f);
    private Color efColorTrue = new Color(130f / 255f, 4f / 255f, 3f / 255f);
    private Color lbColorFalse = new Color(122f / 255f, 122f / 255f, 122f / 255f);
    private Color efColorFalse = new Color(122f / 255f, 122f / 255f, 122f / 255f);


    // select things
    public static ItemInfo MainItemInfo;
    public static ItemInfo Info;
    public static List<AcquireInfo> lstMainAcquireData;
    public static List<AcquireInfo> lstAcquireData;
    /// <summary>
    /// BattleCommon is loaded from City_Common on first use by the static lookup helpers.
    /// AreaCommon is loaded from State_Common in Awake, or in ToAcquireFun and GetAreaName if it is
    /// still null.
    /// </summary>
    public static ConfigTable BattleCommon;
    public static ConfigTable AreaCommon;

    // clicked Acquire
    public static int ClickedId = 0;

    // Singleton
    private static EquipAcquire _inst;

    /// <summary>
    /// 这个参数表示是否返回上一个界面由基类统一处理
    /// </summary>
    public static bool IsBack = true;

    /// <summary>
    /// 单实例
    /// </summary>
    /// <returns></returns>
    public static EquipAcquire GetInst()
    {
        // Returns null until Awake has run on an instance.
        return _inst;
    }

    private void Awake()
    {
        _inst = this;
        // Loading AreaCommon here means ToAcquireFun normally finds it ready.
        AreaCommon = ConfigData.GetValue("State_Common");
        m_BackBtnTxt.text = ConfigData.GetStaticText("40067");
    }

    public delegate void DelegateCallBack();

    // Use this for initialization
    void Start()
    {
        EventTriggerListener.Get(this.BackBtn).onClick = OnBackClick;
    }

    /// <summary>
    /// Plays a sound and resets HeroEquipPanel's open type to Normal. It does not hide this panel
    /// itself.
    /// </summary>
    private void OnBackClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);
        // 设置页面，返回后显示:基本属性
        HeroEquipPanel.GetInst().OpenType = HeroEquipPanel.openType.Normal;
    }

    public void Open()
    {

        gameObject.SetActive(true);

    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Has two modes. When fromType is Normal, the header and rows come from the ItemId parameter,
    /// which hides the static field of the same name. Otherwise MainItem is filled from
    /// HeroMsgPanel.ItemId and the rows come from that item. The title prefers Info's name whenever
    /// Info is found.
    /// </summary>
    public void SetData(int ItemId = -1)
    {
        string btnName = string.Empty;
        bool isPostToolType = (HeroPostToolPanel.fromType == HeroPostToolPanel.FromType.Normal);

        // The back button is shown only in Normal mode.
        BackBtn.gameObject.SetActive(isPostToolType);

        //如果是从合成界面过来，用战神令的ID查ItemID
        MainItemInfo = ItemData.GetLocalItemInfo(HeroMsgPanel.ItemId);
        lstMainAcquireData = EquipAcquireData.GetAcquireDataByID(HeroMsgPanel.ItemId);


        if (!isPostToolType && null != MainItemInfo)
        {
            MainItem.Info = MainItemInfo;
            btnName = MainItemInfo.sDisplayName;

            RectTransform _iconTF = MainItem.icon.gameObject.GetComponent<RectTransform>();
            _iconTF.sizeDelta = new Vector2(92f, 92f);
        }

        // This visibility is overwritten below by the Achieve and else branches, so only those
        // branches decide the final state.
        ItemThis.gameObject.SetActive(isPostToolType);       // 点击战神令的叹号时，上面的比道具进不用显示

        Info = ItemData.GetLocalItemInfo(ItemId);
        lstAcquireData = EquipAcquireData.GetAcquireDataByID(ItemId);
        if (null != Info)
        {
            // Assigning Info first lets ItemThis.iQuality below reflect this item's quality.
            ItemThis.Info = Info;
            ItemThis.background1.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.GovColor(ItemThis.iQuality));
            ItemThis.HaveNum = 0;
            btnName = Info.sDisplayName;
        }

        // In Normal mode MainItem shows Info's frame and icon. Info is used without a null check,
        // so ItemId must resolve to an item here.
        if (isPostToolType)
        {

            MainItem.background1.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.GovColor(ItemThis.iQuality));
            MainItem.icon.sprite = CSLoadAtlas.f_instance.LoadSprite(Info.sIcon);

            RectTransform _iconTF = MainItem.icon.gameObject.GetComponent<RectTransform>();
            _iconTF.sizeDelta = new Vector2(92f, 92f);
        }
        // Achieve mode swaps ItemThis for a name-and-count line. It reads MainItemInfo.iHaveNum,
        // so HeroMsgPanel.ItemId must resolve to an item.
        if (HeroPostToolPanel.fromType == HeroPostToolPanel.FromType.Achieve)
        {
            ItemThis.gameObject.SetActive(false);
            NameObj.gameObject.SetActive(true);
            m_ItemSuipName.text = MainItem.Name;
            m_HaveNum.text = String.Format(ConfigData.GetStaticText("81069"), MainItemInfo.iHaveNum.ToString());
        }
        else
        {
            ItemThis.gameObject.SetActive(true);
            NameObj.gameObject.SetActive(false);
        }
        this.Title.text = string.Format("{0}-{1}", btnName, ConfigData.GetStaticText("40013"));

        // Each item is always paired with its own list of ways, and the pair is chosen by the same
        // flag that chose the header.
        SetAcquireLabel(isPostToolType ? Info : MainItemInfo, isPostToolType ? lstAcquireData : lstMainAcquireData);
    }

    /// <summary>
    /// 实例化一个获得途径模板
    /// 修改前因为模板是保存在Prefabs文件着里边，使用模板的界面加载此模板后，模板内的引用都被丢失。
    /// 现在把AcquireItem模板放到到使用了此模板的界面加载的场景ui对象中
    /// </summary>
    /// <param name="index"></param>
    /// <returns>AcquireItem</returns>
    public AcquireItem InstanceAcquireItem(int index, AcquireInfo acquireInfo)
    {
        // Clones the template under _goContent and stacks rows 70 units apart: index 1 lands at y
        // = 0 and index 2 at y = -70.
        var go = GameObject.Instantiate<GameObject>(this.acquireItem.gameObject);
        go.transform.SetParent(this._goContent.transform);
        go.transform.localScale = Vector3.one;

        go.transform.localPosition = new Vector3(-113f, 70 - index * 70, 0);
        AcquireItem item = go.gameObject.GetComponent<AcquireItem>();
        return item;
    }

    /// <summary>
    /// 点击每个获得途径，显示出具体操作
    /// </summary>
    /// <param name="acquireInfo"></param>
    public void OnAcquireClick(AcquireInfo acquireInfo)
    {
        AudioHelper.GetInst().PlayEffect(19);
        // True while the elite-chapter lock check returns zero or less.
        bool locked_cb = (Lock.CheckLockState((int)ActIDDef.ELOCK_ELITECHAPTER) <= 0);

        // The elite-lock message takes priority and is shown even before the link flag is checked.
        if (acquireInfo.iBattleType == 2 && locked_cb)                                  // 精英副本的相关提示
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40121"), null, MsgWndTemplateDef.MWTT_ONLY_OK, 100, null, "", "");
            return;
        }
        // isCanLink comes from AcquireIconSet, which clears it and returns early when sAcquire is
        // not an integer. Any linkable way therefore has a numeric sAcquire, which the int.Parse
        // calls below rely on.
        if (acquireInfo.isCanLink)
        {
            ToAcqure = true;

            // 副本 材料
            if (acquireInfo.iBattleType == 1 || acquireInfo.iBattleType == 2)
            {
                // Types 1 and 2 pass through ToAcquireFun. The callback runs only after the battle
                // ID and chapter progress pass its checks.
                ToAcquireFun(acquireInfo,
                    delegate()
                    {
                        MainHeroListScene.f_instance.Close();
                        // 预览界面可打开副本
                        HeroId = HeroBasicPanel.ClickedOne.Info.iListID;
                        PassInfoPanel.GetInst().m_FunBtnCon.SetActive(false);
                        if (PassInfoPanel.GetInst().gameObject.activeInHierarchy)
                        {
                            ZoneId = PassInfoPanel.GetInst().m_iZoneId;
                            PassInfoCtrl = true;
                        }

                        // Converts the type to the 0-based value also passed to
                        // BattleData.GetChaperInfo: type 1 becomes 0 and type 2 becomes 1.
                        SceneInit.m_iBattleType = acquireInfo.iBattleType - 1;
                        PassInfoPanel.GetInst().ShowInfo(GetPassZoneId(int.Parse(acquireInfo.sAcquire)));
                        PassBattlePanel.GetInst().DoClosePanel();
                        ClosePanel();
                    }
                );
            }

            /// <summary>
            /// 抽卡界面计算出出现体力不足的元宝支付，结账后出抽卡界面
            /// </summary>
            if (acquireInfo.iBattleType == 3)
            {
                ToRecruit = true;
                HeroListPanel.GetInst().gameObject.SetActive(false);
                HeroListPanel2nd.GetInst().gameObject.SetActive(false);
                // sAcquire is passed on as an integer argument.
                RecruitPanel.GetInst().ShowInfo(1, int.Parse(acquireInfo.sAcquire));
            }

            if (acquireInfo.iBattleType == 4)
            {
                ShopPanel.GetInst().ShowPanel(1);
            }

            if (acquireInfo.iBattleType == 5)
            {
                ShopPanel.GetInst().ShowPanel(2);
            }

            if (acquireInfo.iBattleType == 6)
            {
                ShopPanel.GetInst().ShowPanel(3);
            }

            if (acquireInfo.iBattleType == 7)
            {
                BattleTowerPanel.GetInst().ShowInfo();
            }

            if (acquireInfo.iBattleType == 8)
            {
                MainScenePanel.GetInst().OnSignClick();
            }

            // 装备
            if (acquireInfo.iBattleType == 9)
            {
                // Uses fixed arguments and ignores sAcquire.
                RecruitPanel.GetInst().ShowInfo(2, 1000);
            }

            // 寻访
            if (acquireInfo.iBattleType == 10)
            {
                RecruitPanel.GetInst().ShowInfo(1, int.Parse(acquireInfo.sAcquire));
                // Type 10 also changes the resource bar depth and hands rendering from the
                // hero-list camera to the main UI camera.
                MainScenePanel.GetInst().SetResouceDepth(32, false, 57);
                MainHeroListScene.f_instance.UICamera.enabled = false;
                MainHeroListScene.f_instance.ScrollViewMask.gameObject.SetActive(true);
                MainUIManager.f_instance.m_UICamera.depth = 2f;
            }

            {//4 邮票机
                if (acquireInfo.iBattleType == 11)
                {
                    BuyDiamond.GetInst().ShowGiftInfo(int.Parse(acquireInfo.sAcquire));
                }
            }

            {//7 商城
                if (acquireInfo.iBattleType == 11)
                {
                    BuyDiamond.GetInst().ShowGiftInfo(int.Parse(acquireInfo.sAcquire));
                }
            }

            {//8 军团商店
                if (acquireInfo.iBattleType == 12)
                {
                    ShopPanel.GetInst().ShowPanel(4);
                }
            }

            // 武将 抽卡等
            if (acquireInfo.iBattleType >= 3)
            {
                HeroListPanel.GetInst().gameObject.SetActive(false);
                HeroListPanel2nd.GetInst().gameObject.SetActive(false);
            }
        }
        else
        {
            // Shown for every non-linkable way except an elite way that is still locked, which was
            // handled above.
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40105"), null, MsgWndTemplateDef.MWTT_ONLY_OK, 100, null, "", "");
        }
    }

    /// <summary>
    /// 根据数据设置获取方式
    /// </summary>
    private void SetAcquireLabel(ItemInfo info, List<AcquireInfo> lstAcquireData)
    {
        // Hides all rows first, so rows left over from a longer previous list do not stay visible.
        ClearAcquire();
        //道具配置表无法获得，lstAcquireData也没有数据，就不添加
        if (null == info || null != info && null == info.AcquireInfos && lstAcquireData.Count == 0)
            return;


        // 从entity/itemservice.cxx的addItem函数可以看出，因为主ID的特殊，从AcquireInfos里面取
        // 因为LocalUser.xml没有拖增加新元素的后续版本，会报IndexOutOfRange的错。这里做一下后续版本处理
        #region ForNextVer

        for (int i = 0; i < lstAcquireData.Count; i++)
        {
            // Table ways take indices 0 to n-1. The item's own AcquireInfos follow at n+i.
            SetAcquireLabel(i, lstAcquireData[i]);
        }
        #endregion

        if (null != info && null != info.AcquireInfos && info.AcquireInfos.Length > 0)
        {
            for (int i = 0; i < info.AcquireInfos.Length; i++)
            {
                // Entries with an empty sAcquire are skipped but keep their index. Example: with 2
                // table ways and 3 item ways where the second is empty, the rows used are 0, 1, 2
                // and 4, and row 3 stays hidden.
                if (null != info.AcquireInfos && info.AcquireInfos[i].sAcquire != string.Empty)
                {
                    SetAcquireLabel(i + lstAcquireData.Count, info.AcquireInfos[i]);
                }
            }
        }



    }

    /// <summary>
    /// Gets or creates the row for uIndex and shows it. BasicAcquirePanel.SetAcquire runs first,
    /// then AcquireIconSet sets the final isCanLink, and only then does AddListener receive the
    /// info.
    /// </summary>
    private void SetAcquireLabel(int uIndex, AcquireInfo acquireInfo)
    {
        acquireInfo.isCanLink = false;
        AcquireItem label;

        if (!AcquireList.ContainsKey(uIndex))
        {
            if (uIndex == 0)
            {
                label = this.acquireItem;
            }
            else
            {
                label = this.InstanceAcquireItem(uIndex, acquireInfo);
            }
            AcquireList.Add(uIndex, label);
        }
        else
        {
            label = AcquireList[uIndex];
        }
        label.gameObject.SetActive(true);

        BasicAcquirePanel.SetAcquire(acquireInfo, label, false);
        AcquireIconSet(acquireInfo, label.Icon, label.Name);
        label.AddListener(acquireInfo, label.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// 根据数据设置获取方式的图标及是否启用
    /// </summary>
    public void AcquireIconSet(AcquireInfo acquireInfo, Image acquireIcon, Text acquireLb)
    {
        // Decides linkability and the icon. A non-integer sAcquire returns at once, leaving the
        // icon and label color untouched and isCanLink false.
        acquireInfo.isCanLink = false;

        string linkName = string.Empty;

        Color lbColor = lbColorFalse;
        Color efColor = efColorFalse;

        int iBattleId;

        if (!int.TryParse(acquireInfo.sAcquire, out iBattleId))
            return;

        // The second argument uses the same 0-based type mapping as OnAcquireClick.
        ChaperInfo chapterInfo = BattleData.GetChaperInfo(iBattleId, acquireInfo.iBattleType - 1);

        // Type 1 is linkable when its chapter info exists.
        if (acquireInfo.iBattleType == 1)
        {
            if (chapterInfo == null)
            {
                linkName = "BattleUI/TB_putonghui";
                lbColor = lbColorFalse;
                efColor = efColorFalse;
            }
            else
            {
                linkName = "BattleUI/TB_putong";
                lbColor = lbColorTrue;
                efColor = efColorTrue;
                acquireInfo.isCanLink = true;
            }
        }
        else if (acquireInfo.iBattleType == 2)
        {
            int iChapterId = Mathf.FloorToInt(iBattleId * 1f / 1000) * 1000;
            ChaperInfo normalChapter = BattleData.GetChaperInfo(iBattleId, 0);

            // An elite way needs its elite chapter info, the normal chapter with the same ID
            // cleared with at least one star, and the elite lock open.
            if (chapterInfo != null && normalChapter != null
                && normalChapter.iStar > 0
                && Lock.CheckLockState((int)ActIDDef.ELOCK_ELITECHAPTER) > 0)
            {
                linkName = "BattleUI/TB_jingying";
                acquireInfo.isCanLink = true;
            }
            else
            {
                linkName = "BattleUI/TB_jingyinghui";
            }
        }
        else if (acquireInfo.iBattleType == 3)
        {
            if (chapterInfo == null)
            {
                linkName = "BattleUI/TB_choukahui";
            }
            else if (chapterInfo.iStar != 0)
            {
                linkName = "BattleUI/TB_chouka";
                acquireInfo.isCanLink = true;
            }
        }
        else if (acquireInfo.iBattleType == 10)     
        {
            linkName = "BattleUI/TB_chouka";
        }

        // Lock-gated types become linkable when their lock check returns above zero. Type 11 is
        // always linkable, and type 12 is linkable when the player belongs to a legion.
        if ((acquireInfo.iBattleType == 4 && Lock.CheckLockState((int)ActIDDef.ELOCK_BUYENERGY) > 0)
            || (acquireInfo.iBattleType == 5 && Lock.CheckLockState((int)ActIDDef.ELOCK_ARENA) > 0)
            || (acquireInfo.iBattleType == 6 && Lock.CheckLockState((int)ActIDDef.ELOCK_BATTLETOWER) > 0)
            || (acquireInfo.iBattleType == 8 && Lock.CheckLockState((int)ActIDDef.ELOCK_SIGN7DAY) > 0)
            || (acquireInfo.iBattleType == 9 && Lock.CheckLockState((int)ActIDDef.ELOCK_EQUIP) > 0)
            || (acquireInfo.iBattleType == 10 && Lock.CheckLockState((int)ActIDDef.ELOCK_WUSHUANG) > 0)
            || (acquireInfo.iBattleType == 11)                                                          //商城商铺
            || (acquireInfo.iBattleType == 12 && LegionData.m_bHaveLegion)                              //军团商店
            || (acquireInfo.iBattleType == 13 && Lock.CheckLockState((int)ActIDDef.ELOCK_MARTIALS) > 0)//冬季武道会
        )
        {
            acquireInfo.isCanLink = true;
        }

        // The icons for these types depend on the lock result, so they are chosen only after it.
        if (acquireInfo.iBattleType == 4 || acquireInfo.iBattleType == 5
            || acquireInfo.iBattleType == 6 || acquireInfo.iBattleType == 12)
        {
            if (acquireInfo.isCanLink)
            {
                linkName = "BattleUI/TB_chouka";
            }
            else
            {
                linkName = "BattleUI/TB_choukahui";
            }
        }
        if (acquireInfo.iBattleType == 13)
        {
            if (acquireInfo.isCanLink)
            {
                linkName = "BattleUI/TB_putong";
            }
            else
            {
                linkName = "BattleUI/TB_putonghui";
            }
        }

        acquireIcon.sprite = CSLoadAtlas.f_instance.LoadSprite(linkName);

        // The final label color depends on isCanLink alone and overrides the colors set in the
        // branches above.
        if (acquireInfo.isCanLink)
        {
            lbColor = lbColorTrue;
            efColor = efColorTrue;
        }
        else
        {
            lbColor = lbColorFalse;
            efColor = efColorFalse;
        }

        acquireLb.color = lbColor;
    }

    private void ClearAcquire()
    {
        // The template is hidden on its own because no row is stored for it until index 0 has been
        // used.
        this.acquireItem.gameObject.SetActive(false);
        // Every stored row is hidden, whatever its key.
        foreach (AcquireItem row in AcquireList.Values)
        {
            row.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Checks a battle way before running Callback. The battle ID must parse and exist in
    /// BattleCommon. The zone's ChaperConditions chapter must be reached, or be -1 for none. The
    /// battle's own normal chapter info must also exist. If the zone row is missing, nothing
    /// happens and no message appears.
    /// </summary>
    public void ToAcquireFun(AcquireInfo acquireInfo, DelegateCallBack Callback = null)
    {
        if (null == AreaCommon)
            AreaCommon = ConfigData.GetValue("State_Common");

        int iBattleId = -1;
        string strBattleId = acquireInfo.sAcquire;
        if (!int.TryParse(strBattleId, out iBattleId))
        {
            return;
        }
        if (!BattleCommon.HasRow(iBattleId.ToString()))
            return;

        // PassId is stored before the later checks, so it changes even when the jump is refused.
        PassId = iBattleId;

        int zone = GetPassZoneId(iBattleId);
        ConfigRow row = AreaCommon.GetRow(zone.ToString());
        if (null != row)
        {
            // Example: ChaperConditions "-1" always passes this gate, leaving only the battle's
            // own chapter to check.
            int needAreaId_cb = int.Parse(row.GetValue("ChaperConditions"));
            ChaperInfo needChapterInfo_cb = BattleData.GetChaperInfo(needAreaId_cb, 0);

            if ((null != needChapterInfo_cb) || needAreaId_cb == -1)
            {
                ChaperInfo chapterInfo = BattleData.GetChaperInfo(iBattleId, 0);
                if (null != chapterInfo)
                {
                    if (null != Callback)
                        Callback();
                }
                else
                {
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40105"), null, MsgWndTemplateDef.MWTT_ONLY_OK, 100, null, "", "");
                }
            }
            else
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40106"), null, MsgWndTemplateDef.MWTT_ONLY_OK, 100, null, "", "");
            }
        }
    }

    /// <summary>
    /// 点击“获取途径”按钮后，关闭此界面,会返回“英雄列表”界面
    /// </summary>
    public void ClosePanel()
    {
        // The argument is true when the clicked hero has no AchieveInfo. IsBack is set to false so
        // the base class skips its own return to the previous panel.
        HeroListPanel.GetInst().Close(HeroBasicPanel.ClickedOne.Info.AchieveInfo == null);
        PassInfoPanel.GetInst().ShowArrowAnimationByPassId(PassId);
        ToAcqure = true;
        MainScenePanel.GetInst().SetResouceDepth(0, false, 0);
        IsBack = false;
    }

    /// <summary>
    /// 根据副本ID获取副本名称
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static string GetPassName(int id)
    {
        if (BattleCommon == null)
        {
            BattleCommon = ConfigData.GetValue("City_Common");
        }

        // Falls back to a static text when the battle ID has no row.
        return (BattleCommon.HasRow(id.ToString()) ? BattleCommon.GetValue(id.ToString(), "PassName") : ConfigData.GetStaticText("40107"));
    }

    /// <summary>
    /// 根据副本ID获取章节名称
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static String GetAreaName(int id)
    {
        if (BattleCommon == null)
        {
            BattleCommon = ConfigData.GetValue("City_Common");
        }

        if (AreaCommon == null)
        {
            AreaCommon = ConfigData.GetValue("State_Common");
        }

        String result = string.Empty;
        // Looks up the battle's ZoneId, then the zone's ChaperName. The result is empty if either
        // row is missing.
        if (BattleCommon.HasRow(id.ToString()))
        {
            string zoneId = (BattleCommon.HasRow(id.ToString()) ? BattleCommon.GetValue(id.ToString(), "ZoneId") : "1000");

            result = (AreaCommon.HasRow(zoneId) ? AreaCommon.GetValue(zoneId, "ChaperName") : string.Empty);
        }
        return result;

    }

    public static int GetPassZoneId(int id)
    {
        if (BattleCommon == null)
        {
            BattleCommon = ConfigData.GetValue("City_Common");
        }

        // Returns 0 for an unknown battle. int.Parse throws if the ZoneId cell is not an integer.
        return int.Parse(BattleCommon.HasRow(id.ToString()) ? BattleCommon.GetValue(id.ToString(), "ZoneId") : "0");
    }



}
