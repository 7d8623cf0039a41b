/*
 * Shows a weapon item's details and builds a list of the ways to obtain it, each marked as usable
 * or not from the player's stage progress and feature unlocks. Open fills the icon, name and
 * description fields, then GetAcquireInfo reads the weapon's "Acquire" config list and
 * SetAcquireInfo appends one AcquireItem row per entry. AcquireIconSet recomputes each entry's
 * isCanLink flag and uses it to pick a coloured or greyed icon and label colour. A click on a row
 * reaches OnWeaponAcquireClick, which opens the stage panel only for normal or elite stages whose
 * flag is set. The panel keeps its last weapon id so that reactivating the GameObject reopens the
 * same weapon.
 */
using System.Collections.Generic;
using GameLogic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Data;
using Assets.Code.UI.Common;

/// <summary>
/// Description:英雄面板神兵详细面板 
/// </summary>

public class HeroWeaponAcquirePanel : MonoBehaviour {

    //物品图标
    public Image _IconImg;
    //物品品质
    public Image _QualityImg;
    //物品名称
    public Text _NameTxt;
    //物品限制等级
    public Text _LvLimitTxt;
    //描述文字
    public Text _Des1Txt;
    //描述文字
    public Text _Des2Txt;
    //神兵模型展示1
    public BagItem _Item1;
    //神兵模型展示2
    public BagItem _Item2;
    //获取物品列表
    public UGUIList m_AcquireList;
    //遮罩
    public GameObject _MaskImg;
    //返回按钮
    public Button _BackBtn;
    //返回按钮文字
    public Text _BackBtnTxt;

    
    //神兵Id
    private int m_iWeaponId = 0;

    /// <summary>
    /// Cached "City_Common" table, loaded on the first GetPassZoneId call and reused after that.
    /// </summary>
    private ConfigTable PassCfg;

    /// <summary>
    /// Set in Awake, so f_instance is null until this panel's GameObject has woken once.
    /// </summary>
    private static HeroWeaponAcquirePanel _inst;
    public static HeroWeaponAcquirePanel f_instance
    {
        get
        {
            return _inst;
        }
    }

    private int ZoneId;

    /// <summary>
    /// Entries for the weapon being shown; GetAcquireInfo replaces the whole list on each Open.
    /// </summary>
    private List<AcquireInfo> lstAcquireData = new List<AcquireInfo>();//获取数据途径
    
    /// <summary>
    /// Dark red (130, 4, 3), the same #820403 used in the level-limit text, marks reachable routes;
    /// the grey values mark unreachable ones.
    /// </summary>
    private Color lbColorTrue = new Color(130 / 255f, 4 / 255f, 3 / 255f);
    private Color efColorTrue = new Color(130 / 255f, 4 / 255f, 3 / 255f);
    private Color lbColorFalse = new Color(122 / 255f, 122 / 255f, 122 / 255f);
    private Color efColorFalse = new Color(122 / 255f, 122 / 255f, 122 / 255f);
    

    /// <summary>
    /// Hides the panel at start-up, so it only appears through Open.
    /// </summary>
    private void Awake()
    {
        _inst = this;
        gameObject.SetActive(false);

        // The back button and the mask behind the panel both just hide it through OnBackFun.
        EventTriggerListener.Get(_BackBtn.gameObject).onClick = OnBackFun;
        EventTriggerListener.Get(_MaskImg.gameObject).onClick = OnBackFun;
        _BackBtnTxt.text = ConfigData.GetStaticText("40067");
    }

    /// <summary>
    /// Reopens the last weapon whenever the object is re-enabled. Before any Open call that id is
    /// 0.
    /// </summary>
    private void OnEnable()
    {
        if (gameObject.activeSelf)
        {
            this.Open(m_iWeaponId);
        }
    }
    /// <summary>
    /// 初始化神兵信息
    /// </summary>
    /// <param name="iWeaponId"></param>
    public void Open(int iWeaponId)
    {
        // The id is stored first because the SetActive(true) below fires OnEnable on an inactive
        // panel, which calls Open again with this same id; the outer call then clears and rebuilds
        // the list.
        m_iWeaponId = iWeaponId;
        ItemInfo info = ItemData.GetLocalItemInfo(iWeaponId);
        _Item1.Info = info;
        _Item2.Info = info;
        // An unknown id still clears the BagItem views but leaves the panel hidden if it was
        // hidden.
        if(info == null)
        {
            return;
        }
        _IconImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(info.sIcon);
        _QualityImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(info.sIconBg);
        _NameTxt.text = info.sDisplayName;
        // Placeholder {2} is the static "40152" label and {0} is the item's limit level; argument
        // {1} does not appear in the format string.
        _LvLimitTxt.text = string.Format("<color=#820403>{2}</color><color=#820403>{0}</color>", 
            info.iLimitLevel, HeroBasicPanel.ClickedOne.info.iLevel < info.iLimitLevel ? "820403" : "820403",ConfigData.GetStaticText("40152"));
        _Des1Txt.text = info.sDescription;
        _Des2Txt.text = info.sDescription2;
        gameObject.SetActive(true);
        // Both the UI rows and the data list are emptied so repeated opens do not stack rows.
        m_AcquireList.Clear();
        lstAcquireData.Clear();

        lstAcquireData = GetAcquireInfo(iWeaponId);
        for (int i = 0; i < lstAcquireData.Count; i++)
        {
            SetAcquireInfo(lstAcquireData[i]);
        }
        
    }

    //获取物品的获取途径
    public List<AcquireInfo> GetAcquireInfo(int iWeaponId)
    {
        ItemInfo info = ItemData.GetLocalItemInfo(iWeaponId);
        List<AcquireInfo> lstAcquireData = new List<AcquireInfo>();//获取数据

        // "Acquire" holds comma-separated route ids, for example "3,7", each expanded below into
        // one or more AcquireInfo entries.
        string sAcquire = ConfigData.GetValue("Weapon_Common", iWeaponId.ToString(), "Acquire");
        if (sAcquire != string.Empty && sAcquire != null)
        {
            string[] sAcquireList = ConfigData.GetValue("Weapon_Common", iWeaponId.ToString(), "Acquire").Split(',');
            for (int i = 0; i < sAcquireList.Length; i++)
            {
                // int.Parse throws on any entry that is not a number, so one malformed id stops
                // the whole lookup.
                AcquireInfo[] item = EquipAcquireData.GetAcquireDataByID(int.Parse(sAcquireList[i])).ToArray();
                for (int j = 0; j < item.Length; j++)
                {
                    lstAcquireData.Add(item[j]);
                }
            }

            int iPassId = 0;

            // Only entries whose sAcquire parses as an integer can become linkable; all the others
            // keep isCanLink false.
            for (int iindex = 0; iindex < lstAcquireData.Count; iindex++)
            {
                lstAcquireData[iindex].isCanLink = false;
                if (int.TryParse(lstAcquireData[iindex].sAcquire, out iPassId))
                {
                    // Battle types 1 and 2 map to chapter kinds 0 and 1, so subtracting one picks
                    // the normal or elite record for this pass id.
                    ChaperInfo chapInfo = BattleData.GetChaperInfo(iPassId, lstAcquireData[iindex].iBattleType - 1);
                    if (lstAcquireData[iindex].iBattleType == 1)//普通关卡
                    {
                        
                        if (chapInfo != null)//---当前点开,判断没开前的状态才有意义 及该关卡 已通关过 当前点开，该关卡一定可以去
                        {
                            lstAcquireData[iindex].isCanLink = true;
                        }
                    }
                    else if (lstAcquireData[iindex].iBattleType == 2)//精英关卡
                    {
                        // An elite route also needs the matching normal stage with at least one
                        // star and the elite panel unlocked.
                        ChaperInfo chapPuTongInfo = BattleData.GetChaperInfo(iPassId, 0);
                        if (chapInfo != null && chapPuTongInfo != null && chapPuTongInfo.iStar > 0 && Lock.CheckLockState((int)EMGUI.PanelJingying) > 0)//当前点开,判断没开前的状态才有意义 精英关卡 需要有的话 应该为要 已通该精英关卡 且 已通该精英关卡对应的普通关卡
                        {
                            lstAcquireData[iindex].isCanLink = true;
                        }
                    }
                    else if (lstAcquireData[iindex].iBattleType == 3)//抽卡
                    {
                        if (chapInfo != null && chapInfo.iStar != 0)//抽卡该关卡 已通关过
                        {
                            lstAcquireData[iindex].isCanLink = true;
                        }
                    }

                    // Type 11 passes with no lock check because && binds before ||; only type 13
                    // depends on the ChallengeBossPanel unlock.
                    if ((lstAcquireData[iindex].iBattleType == 4 && Lock.CheckLockState((int)EMGUI.SweepEquipBtn) > 0) ||
                       (lstAcquireData[iindex].iBattleType == 5 && Lock.CheckLockState((int)EMGUI.HeroChipSweepBtn) > 0) ||
                       (lstAcquireData[iindex].iBattleType == 6 && Lock.CheckLockState((int)EMGUI.RideChipSweepBtn) > 0) ||
                       (lstAcquireData[iindex].iBattleType == 8 && Lock.CheckLockState((int)EMGUI.SweepChallengeBtn) > 0) ||
                       (lstAcquireData[iindex].iBattleType == 9 && Lock.CheckLockState((int)EMGUI.JchTower) > 0) ||
                       (lstAcquireData[iindex].iBattleType == 10 && Lock.CheckLockState((int)EMGUI.hangMain) > 0) ||
                       (lstAcquireData[iindex].iBattleType == 11 || lstAcquireData[iindex].iBattleType == 13 && Lock.CheckLockState((int)EMGUI.ChallengeBossPanel) > 0))
                    {
                        lstAcquireData[iindex].isCanLink = true;
                    }
                }
            }
        }
        else
        {
            Debug.Log("获取途径为空 请检查：WeaponID " + iWeaponId);
        }

        return lstAcquireData;
    }

    /// <summary>
    /// Adds one row to the list and wires its click; AcquireIconSet decides the flag the click
    /// handler later reads.
    /// </summary>
    private void SetAcquireInfo(AcquireInfo acquireInfo)
    {
        // The flag from GetAcquireInfo is dropped here and worked out again by AcquireIconSet.
        acquireInfo.isCanLink = false;
        AcquireItem Aitem = m_AcquireList.Append().GetComponent<AcquireItem>();
        Aitem.gameObject.SetActive(true);
        BasicAcquirePanel.SetAcquire(acquireInfo, Aitem);

        AcquireIconSet(acquireInfo, Aitem.Icon, Aitem.Name);

        // Listeners are removed first because rows returned by Append may carry handlers from an
        // earlier Open.
        Aitem.GetComponent<Button>().onClick.RemoveAllListeners();
        Aitem.GetComponent<Button>().onClick.AddListener(Aitem.ToWeaponAcquireClick);

        Aitem.AddClickListener(acquireInfo);
    }

    /// <summary>
    /// A locked elite route always shows the "40121" message, even when its flag is set; other
    /// routes act only if flagged, and only types 1 and 2 do anything here.
    /// </summary>
    public void OnWeaponAcquireClick(AcquireInfo acquireInfo)
    {
        AudioHelper.GetInst().PlayEffect((int)EMSound.Btn_Normal);
        bool bShowJingYing = (Lock.CheckLockState((int)EMGUI.PanelJingying) <= 0);
        if (acquireInfo.iBattleType == 2 && bShowJingYing)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40121"));
        }
        else if(acquireInfo.isCanLink)
        {
            if (acquireInfo.iBattleType == 1 || acquireInfo.iBattleType == 2)//关卡
            {
                //英雄任务模块点开关卡，属于特殊情况，即与点开战斗面板不相同
                if (PassInfoPanel.GetInst().gameObject.activeInHierarchy)
                {
                    // Zone remembered when the stage panel is already on screen, as happens when
                    // it is opened from the hero task module.
                    ZoneId = PassInfoPanel.GetInst().m_iZoneId;
                }
                // SceneInit keeps the zero-based battle kind: 0 for normal, 1 for elite.
                SceneInit.m_iBattleType = acquireInfo.iBattleType - 1;//普通关卡和精英关卡
                int iZoneId = GetPassZoneId(int.Parse(acquireInfo.sAcquire), acquireInfo.iBattleType);
                
                // UI state is saved before this panel is hidden and recorded, so the skip manager
                // can bring it back later.
                CSUISkipMgr.f_instance.BeginSaveUIState();
                this.gameObject.SetActive(false);
                CSUISkipMgr.f_instance.RecordClosedUI(this.gameObject);
                
                // The stage panel opens at the zone found in City_Common and points its arrow at
                // the target pass.
                PassInfoPanel.GetInst().ShowInfo(iZoneId, false, false, true);
                PassInfoPanel.GetInst().ShowArrowAnimationByPassId(int.Parse(acquireInfo.sAcquire));
                
            }
        }
    }

    public int GetPassZoneId(int iId, int iType)
    {
        if (PassCfg == null)
            PassCfg = ConfigData.GetValue("City_Common");
        // Missing rows give zone 0; a non-numeric ZoneId cell makes int.Parse throw.
        return int.Parse(PassCfg.HasRow(iId.ToString()) ? PassCfg.GetValue(iId.ToString(), "ZoneId") : "0");
    }


    /// <summary>
    /// 添加点击 获取 显示状态
    /// </summary>
    public void AcquireIconSet(AcquireInfo acquireInfo, Image acquireIcon, Text acquireLb)
    {
        // The flag starts false and is set only by the checks below, so each call overwrites what
        // earlier code stored.
        acquireInfo.isCanLink = false;

        string strIconPath = string.Empty;
        Color lbColor = lbColorFalse;
        Color efColor = efColorFalse;

        int iPassId = 0;
        // Non-numeric routes return here, leaving the row's icon sprite and label colour
        // untouched.
        if(!int.TryParse(acquireInfo.sAcquire,out iPassId))
        {
            return;//读取英雄任务模块下的Weapon_Common 表里的Acquire字段是数字字符 ?
        }
        // For type 1 the icon and colour follow only whether a chapter record exists; no star
        // count is checked.
        ChaperInfo chapInfo = BattleData.GetChaperInfo(iPassId, acquireInfo.iBattleType - 1);
        if (acquireInfo.iBattleType == 1)//普通关卡
        {
            if(chapInfo == null)//此数据点击后未通关该关卡，冲锋按钮置灰
            {
                strIconPath = "BattleUI/TB_putonghui";
                lbColor = lbColorFalse;
                efColor = efColorFalse;
            }
            else
            {
                strIconPath = "BattleUI/TB_putong";
                lbColor = lbColorTrue;
                efColor = efColorTrue;
                acquireInfo.isCanLink = true;
            }
        }
        else if(acquireInfo.iBattleType == 2)//精英关卡
        {
            int iKey = Mathf.FloorToInt(iPassId * 1.0f / 1000) * 1000;
            ChaperInfo chapPuTongInfo = BattleData.GetChaperInfo(iPassId, 0);
            //精英关卡 需要有的话 应该为要 已通该精英关卡 且 已通该精英关卡对应的普通关卡
            if (chapInfo != null && chapPuTongInfo != null && chapPuTongInfo.iStar > 0 && Lock.CheckLockState((int)EMGUI.PanelJingying) > 0)//当前点开,判断没开前的状态才有意义  ////此数据点击打开was_clicked后，精锐关卡仍未通关并且未解锁，精英按钮也置灰
            {
                strIconPath = "BattleUI/TB_jingying";
                acquireInfo.isCanLink = true;
            }
            else
            {
                strIconPath = "BattleUI/TB_jingyinghui";
            }

        }
        else if(acquireInfo.iBattleType == 3)//抽卡
        {
            // Type 3 with a record but zero stars sets no path, so an empty sprite path is loaded
            // for it.
            if (chapInfo == null)//英雄竟然要抽卡 就是直接死，默认入配置表chapter_common
            {
                strIconPath = "BattleUI/TB_choukahui";
            }
            else if (chapInfo.iStar != 0)//抽卡该关卡 已通关过
            {
                strIconPath = "BattleUI/TB_chouka";
                acquireInfo.isCanLink = true;
            }
        }
        else if(acquireInfo.iBattleType == 10)
        {
            // Type 10 gets the coloured icon at once; its link flag comes only from the hangMain
            // unlock below.
            strIconPath = "BattleUI/TB_chouka";
        }

        // Same unlock rules as GetAcquireInfo, including type 11 being linkable with no lock
        // check.
        if ((acquireInfo.iBattleType == 4 && Lock.CheckLockState((int)EMGUI.SweepEquipBtn) > 0) ||
            (acquireInfo.iBattleType == 5 && Lock.CheckLockState((int)EMGUI.HeroChipSweepBtn) > 0) ||
            (acquireInfo.iBattleType == 6 && Lock.CheckLockState((int)EMGUI.RideChipSweepBtn) > 0) ||
            (acquireInfo.iBattleType == 8 && Lock.CheckLockState((int)EMGUI.SweepChallengeBtn) > 0) ||
            (acquireInfo.iBattleType == 9 && Lock.CheckLockState((int)EMGUI.JchTower) > 0) ||
            (acquireInfo.iBattleType == 10 && Lock.CheckLockState((int)EMGUI.hangMain) > 0) ||
            (acquireInfo.iBattleType == 11 || acquireInfo.iBattleType == 13 && Lock.CheckLockState((int)EMGUI.ChallengeBossPanel) > 0))
        {
            acquireInfo.isCanLink = true;
        }
        

        // For these types the icon depends only on the final flag; type 12 is never flagged by any
        // check above, so it always gets the grey icon.
        if (acquireInfo.iBattleType == 4 || acquireInfo.iBattleType == 5 || acquireInfo.iBattleType == 6 || acquireInfo.iBattleType == 12)
        {
            if (acquireInfo.isCanLink)
            {
                strIconPath = "BattleUI/TB_chouka";
            }
            else
            {
                strIconPath = "BattleUI/TB_choukahui";
            }
        }

        if (acquireInfo.iBattleType == 13)
        {
            if (acquireInfo.isCanLink)
            {
                strIconPath = "BattleUI/TB_putong";
            }
            else
            {
                strIconPath = "BattleUI/TB_putonghui";
            }
        }

        // Only the label colour is applied; the efColor value worked out here is not assigned to
        // anything.
        acquireIcon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(strIconPath);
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

    #region MsgEvent

    /// <summary>
    /// Hides the panel and keeps m_iWeaponId, so the next OnEnable reopens the same weapon.
    /// </summary>
    private void OnBackFun(GameObject go)
    {
        gameObject.SetActive(false);
    }

    #endregion

    
}
