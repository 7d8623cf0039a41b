/*
 * Shows a list of stage entries built from the CountryGame_Common table, filtered by pass type,
 * along with the selected stage's details, enemies, drops and attempt count. Awake clones one
 * template entry per table row under the scroll content and pre-creates five hidden drop slots.
 * ShowInfo then filters the entries, selects one and scrolls to it. A selection, from ShowInfo or
 * an accepted OnItemClick, sets m_iMapID and m_PassInfoCfg, then runs ChangeInfo,
 * PassBattlePanel.InitBattle and InitEnemy in that order, because InitEnemy reads the NPC list
 * that InitBattle fills. The fight and sweep handlers check the cached cost and remaining count
 * before entering battle or sending a sweep request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameLogic.Load;

public class BattleNewPanel : MonoBehaviour
{
    /// <summary>
    /// Template entry: it stays in the scroll content as the entry for zone 1 and is cloned once
    /// for each further table row.
    /// </summary>
    public CapitalWarItem m_CapitalWarItem;
    public BagItem m_BagItem;
    /// <summary>
    /// Five clones of m_BagItem made in Awake; drop lists longer than five are cut off.
    /// </summary>
    public List<BagItem> m_BagItemArr;

    /// <summary>
    /// InitEnemy fills one slot per positive NPC id and hides the remaining slots.
    /// </summary>
    public HeroInfoItem[] m_HeroItems;
    public GameObject m_ParentObj;

    public Text m_NameTxt;                              // 关卡名称
    public Text m_DesTxt;                               // 关卡描述
    public Text m_CostValueTxt;                         // 关卡消耗
    public Text m_CountTxt;                             // 关卡次数
    public Button m_WarBtn;                             // 迎战按钮                        
    public Text m_WarBtnTxt;
    public Button m_BackBtn;                            // 退出按钮
    public Button m_ExitBtn;                            // 返回主界面按钮

    public Image MainPanel;                             // 背景图片

    public Button m_SweepBtn;                           // 扫荡按钮
    public Text m_SweepBtnTxt;

    public Text m_EnemyTxt;                             // 敌人
    public Text m_AwardTxt;                             // 奖励
    public Text m_ReducePhyTxt;                         // 耗费体力
    public Text m_LefeCountTxt;                         // 剩余次数
    

    public GameObject m_ScrollView;
    public GameObject m_ScrollContent;
    public Scrollbar m_ScrollBar;
    public Image m_ScrollCon;
    public Image[] m_CountrySign;
    

    private PanelTween m_pt;

    /// <summary>
    /// Set by ShowInfo to the first pass id of the opened zone, (index + 1) * 1000 + 1.
    /// </summary>
    public int m_uCurPassID = 1001;
    private Transform _transform;

    /// <summary>
    /// Cleared and refilled by InitEnemy on every selection.
    /// </summary>
    public static List<HeroInfo> Enmeys = new List<HeroInfo>();
    public GameObject m_PanelCon;

    /// <summary>
    /// Entries in scroll content child order. Index i is zone i + 1, so pass id 3001 maps to index
    /// 2.
    /// </summary>
    List<CapitalWarItem> m_ItemArr;


    /// <summary>
    /// After an accepted click this is always the zone's first pass, zone * 1000 + 1.
    /// </summary>
    public int m_iMapID = 1001;                         // 副本ID
    private ConfigRow m_PassInfoCfg;
    public static BattleNewPanel inst;

    /// <summary>
    /// Chooses how InitEnemy parses PassFallItem. The name OutputGame_Common selects JSON parsing;
    /// any other name selects a comma-separated id list.
    /// </summary>
    string m_DicName = "CountryGame_Common";

    /// <summary>
    /// Limit minus used count, computed in ChangeInfo and passed to the war and sweep checks.
    /// </summary>
    public int _iHaveCount = 0;                         // 剩余次数

    int m_ZoneCount = 0;

    bool _move = false;

    int m_totalNum = 0;                                 // 副本次数限制

    int m_costStrength = 0;                             // 副本消耗体力

    CapitalWarItem m_SelectItemObj;                     // 当前选中关卡对象

    /// <summary>
    /// Updated on every click, even when the entry is not clickable. m_SelectItemObj changes only
    /// on an accepted click.
    /// </summary>
    CapitalWarItem m_ClickItemObj;                      // 上次关卡对象
    static MsgBoxPanel.MsgCallback oj;

    static MsgBoxPanel.MsgCallback ok;

    public static BattleNewPanel GetInst()
    {
        return inst;
    }

    void OnDestroy()
    {
        inst = null;
    }

    void Awake()
    {

        // Single instance reached through GetInst; OnDestroy clears it.
        inst = this;
        _transform = transform;
        // Starts hidden until ShowInfo activates it.
        this.gameObject.SetActive(false);

        m_pt = new PanelTween(m_PanelCon);

        EventTriggerListener.Get(m_WarBtn.gameObject).onClick = OnWarFun;                       // 迎战
        EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnBackFun;                     // 退出
        EventTriggerListener.Get(m_ExitBtn.gameObject).onClick = OnMainBackFun;                 // 返回主界面
        EventTriggerListener.Get(m_SweepBtn.gameObject).onClick = OnSweepFun;                   // 扫荡按钮

        m_ItemArr = new List<CapitalWarItem>();
        // The number of table rows decides how many entries exist.
        m_ZoneCount = ConfigData.GetSize("CountryGame_Common");

        for (int i = 0; i < m_ZoneCount; i++)
        {
            // Zone 1 reuses the template itself instead of a clone.
            if (i == 0)
            {
                // 第一个item是模板
                m_CapitalWarItem.ShowInfo(i + 1);
            }
            else
            {
                CapitalWarItem item = Instantiate<CapitalWarItem>(m_CapitalWarItem);
                InitItem(item, i);
                item.ShowInfo(i + 1);
            }
        }

        // Collected after cloning so the list includes the template. Its order follows the
        // children, and ShowInfo and OnItemClick index it by zone minus one.
        for (int i = 0; i < m_ScrollContent.transform.childCount; i++)
        {
            m_ItemArr.Add(m_ScrollContent.transform.GetChild(i).GetComponent<CapitalWarItem>());
        }

        m_BagItemArr = new List<BagItem>();
        // Five drop slots: each gets a 100 by 100 layout size, is scaled to 0.7 and stays hidden
        // until a drop fills it.
        for (int i = 0; i < 5; i++)
        {
            BagItem item1 = Instantiate<BagItem>(m_BagItem);
            LayoutElement layoutElement = item1.gameObject.AddComponent<LayoutElement>();
            layoutElement.preferredWidth = 100;
            layoutElement.preferredHeight = 100;
            m_BagItemArr.Add(item1);
            item1.gameObject.SetActive(false);
            item1.transform.SetParent(m_ParentObj.transform);
            item1.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }

        m_EnemyTxt.text = ConfigData.GetStaticText("80052");                                                        // 敌人名称
        m_AwardTxt.text = ConfigData.GetStaticText("80194");                                                        // 奖励名称
        m_WarBtnTxt.text = ConfigData.GetStaticText("80054");                                                       // 迎战按钮文本
        m_SweepBtnTxt.text = ConfigData.GetStaticText("80195");                                                     // 扫荡按钮文本
        m_ReducePhyTxt.text = ConfigData.GetStaticText("30004");                                                    // 某某体力
        m_LefeCountTxt.text = ConfigData.GetStaticText("30037");                                                    // 某某攻击次数

        MainPanel.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/quwangjidi");
    }

    public void ShowInfo(int Type , bool bPanelState = true, int iZoneId = 0)
    {
        // A lock state of 0 shows the unlock reminder and leaves the panel untouched.
        if (Lock.CheckLockState((int)Global.Enum_Pannel_Lock.BATTLEID) == 0)
        {
            Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", ((int)Global.Enum_Pannel_Lock.BATTLEID).ToString(), "BattleID"), "0");
            return;
        }

        // type == 1:简单副本
        // type == 2:精英副本
        // type == 3:奢侈副本
        this.gameObject.SetActive(true);
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);

        for (int i = 0; i < m_ZoneCount; i++)
        {
            // Each entry is classified by the PassType of its first pass, row key (i + 1) * 1000 +
            // 1; for i = 2 that is row 3001. The comparison is by string, and entries of other
            // types are hidden.
            if (ConfigData.GetValue("CountryGame_Common", ((i + 1) * 1000 + 1).ToString()).GetValue("PassType") == Type.ToString())
            {
                CapitalWarItem iteam = m_ItemArr[i];
                iteam.gameObject.SetActive(true);
                iteam.ShowInfo(i + 1);
                iteam.ShowSelect(false);
                
            }
            else
            {
                CapitalWarItem iteam = m_ItemArr[i];
                iteam.gameObject.SetActive(false);
            }
        }

        // Turns the opened zone index from ZoneData into its first pass id; index 4 gives 5001.
        m_uCurPassID = (ZoneData.GetOpenZoneWarId(Type) + 1) * 1000 + 1;

        // Raises the resource bar depth; WarFun sets it back when leaving for battle.
        MainScenePanel.GetInst().SetResouceDepth(25, false, MainScenePanel.GetInst().GetResourceDepth());

        // 根据iZoneId 看下滚动条位置
        int sel_id = (iZoneId == 0) ? ZoneData.GetOpenZoneWarId(Type) : (iZoneId / 1000 - 1);

        // sel_id is the opened zone index when iZoneId is 0, otherwise iZoneId / 1000 - 1, so 3001
        // gives 2. The content is moved up by (sel_id % count) * 100, where count is the number of
        // rows of this type; sel_id 7 with 5 rows gives 200.
        int count = GetItemCountByType(Type);
        int diff = sel_id % count;

        //刷新Panel
        m_SelectItemObj = m_ItemArr[sel_id];
        // Indexed by zone index across all types, not by position among the visible entries.
        m_SelectItemObj.ShowSelect(true);

        m_ScrollContent.transform.localPosition = new Vector3(0, (float)(diff * 100), 0);

        m_WarBtn.enabled = true;
        m_iMapID = m_SelectItemObj.m_iMapID;
        // This cached row feeds ChangeInfo, InitEnemy and the war and sweep handlers.
        m_PassInfoCfg = ConfigData.GetValue("CountryGame_Common", m_SelectItemObj.m_iMapID.ToString());
        m_ClickItemObj = m_SelectItemObj;

        ChangeInfo();

        // Must run before InitEnemy, which reads the NPC list this fills.
        PassBattlePanel.GetInst().InitBattle(m_iMapID);

        InitEnemy(m_iMapID);
    }

    // 获取对应副本路数
    int GetItemCountByType(int Type)
    {
        int count = 0;

        ConfigTable allItem = ConfigData.GetValue("CountryGame_Common");

        Dictionary<string, ConfigRow> dic = allItem.m_Data;

        // Counts every row whose PassType parses to Type.
        foreach (KeyValuePair<string, ConfigRow> svPair in dic)
        {
            if (Type == int.Parse(svPair.Value.GetValue("PassType")))
            {
                count++;
            }
        }
        return count;
    }

    void ChangeSelect()
    {
        // Clears the highlight on every entry so OnItemClick can highlight only the new one.
        for (int i = 0; i < m_ZoneCount; i++)
        {
            CapitalWarItem iteam = m_ItemArr[i];
            iteam.ShowSelect(false);
        }

    }


    // 选中副本后、设置相关描述信息
    public void ChangeInfo()
    {
        m_NameTxt.text = m_PassInfoCfg.GetValue("PassName");
        m_DesTxt.text = m_PassInfoCfg.GetValue("PassDes");

        // 进副本的体力
        m_costStrength = int.Parse(m_PassInfoCfg.GetValue("CostStrength")) + int.Parse(m_PassInfoCfg.GetValue("EnterCost"));
        // Entry cost is CostStrength plus EnterCost, e.g. 6 + 2 = 8. WarFun checks this sum once,
        // and SweepFun multiplies it by the sweep count.
        m_CostValueTxt.text = m_costStrength.ToString();

        // 每日副本次数
        m_totalNum = int.Parse(ConfigData.GetValue("InitValues_Common", "FORCE_COUNT", "Value"));

        // The VIP limit for PowerBattleCount is the value used as the attempt limit.
        m_totalNum = VipLevel.GetVIPLevelLimit("PowerBattleCount", -1);

        // The used count comes from local zone war info; with a limit of 10 and 3 used, the label
        // reads 7/10.
        _iHaveCount = m_totalNum - ZoneData.GetZoneWarInfo(m_iMapID).iCount;

        // 当前Vip次数
        m_CountTxt.text = string.Format("{0}/{1}", _iHaveCount, m_totalNum);
    }

    //初始化
    void InitItem(CapitalWarItem ItemObj, int nIndex)
    {
        ItemObj.transform.SetParent(m_ScrollContent.transform);
    }

    //item点击
    public void OnItemClick(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect((int)(Global.Enum_SoundEffect.BUTTON_CLICK_COM), 0.0f, null, -1, 1f, 0.0f, 1f, false);
        int pass_id = obj.GetComponent<CapitalWarItem>().m_iMapID;
        // pass_id / 1000 is the zone number: 3005 gives zone 3, entry index 2, and the selection
        // moves to the first pass 3001.
        int iZoneId = pass_id / 1000;
        m_ClickItemObj = m_ItemArr[iZoneId - 1];
        // A non-clickable entry shows a notice and keeps the previous selection and m_iMapID.
        if (m_ClickItemObj.m_bClickEnabled)
        {
            m_SelectItemObj = m_ClickItemObj;
            m_iMapID = iZoneId * 1000 + 1;
            m_PassInfoCfg = ConfigData.GetValue("CountryGame_Common", m_iMapID.ToString());

            // 刷新界面
            ChangeInfo();

            m_WarBtn.enabled = true;

            ChangeSelect();

            m_SelectItemObj.ShowSelect(true);

            PassBattlePanel.GetInst().InitBattle(m_iMapID);
            InitEnemy(m_iMapID);
        }
        else
        {
            ShowNotice();
            m_WarBtn.enabled = true;
        }
    }

    // 超出打过的副本显示对话框
    void ShowNotice()
    {
        string str = ConfigData.GetStaticText("30105");
        MsgBoxPanel.GetInst().ShowInfo(str, null, 0x2, 0x64, null, string.Empty, string.Empty, true, "white", 30);
    }
    //迎战
    void OnWarFun(GameObject Obj)
    {
        AudioHelper.GetInst().PlayEffect((int)(Global.Enum_SoundEffect.BUTTON_CLICK_COM), 0.0f, null, -1, 1f, 0.0f, 1f, false);
        // The zone id is read from the pass row rather than derived from the pass id.
        int iZoneId = int.Parse(m_PassInfoCfg.GetValue("ZoneId"));
        int iPassId = m_iMapID;
        int iHaveCount = _iHaveCount;
        int iCostStrength = m_costStrength;

        // Saves the UI state before leaving so the back action can restore it.
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
        WarFun(iZoneId, iPassId, iHaveCount, iCostStrength);
    }

    void InitEnemy(int m_PassId)
    {
        int i = 0;
        HeroInfo heroinfo;
        int heroid = 0;

        Enmeys.Clear();

        for (i = 0; i < m_HeroItems.Length; i++)
        {
            // Slot i gets an enemy only when the NPC list has an i-th entry above zero. That NPC
            // id resolves to a hero id through NPC_Common.
            if (i < PassBattlePanel.GetInst().lstNpcId.Count && (PassBattlePanel.GetInst().lstNpcId[i]) > 0)
            {
                heroid = int.Parse(ConfigData.GetValue("NPC_Common", PassBattlePanel.GetInst().lstNpcId[i].ToString(), "HeroID"));

                heroinfo = HeroData.GetLocalHeroInfo(heroid, true);
                Enmeys.Add(heroinfo);
                m_HeroItems[i].gameObject.SetActive(true);
                m_HeroItems[i].ShowInfo(heroinfo, 2, m_PassId, true, true, true, false, true);

            }
            else
            {
                m_HeroItems[i].gameObject.SetActive(false);
            }
        }

        // 隐藏所有背包物品
        for (i = 0; i < m_BagItemArr.Count; i++)
        {
            // All slots are hidden first so drops from the previous selection do not remain.
            m_BagItemArr[i].gameObject.SetActive(false);
        }

        // A value of -1 means the pass has no drops.
        string fallItemStr = m_PassInfoCfg.GetValue("PassFallItem");

        // 额外奖励为多组物品
        if (fallItemStr != "-1")
        {
            if (!m_DicName.Equals("OutputGame_Common"))
            {
                string[] items = fallItemStr.Split(',');
                for (i = 0; i < items.Length; i++)
                {
                    // Stops after the five available slots.
                    if (i >= m_BagItemArr.Count)
                        break;

                    ItemInfo itemInfo = ItemData.GetLocalItemInfo(int.Parse(items[i]));

                    // An unknown item id leaves its slot hidden, so a visible drop can follow a
                    // gap.
                    if (itemInfo != null)
                    {
                        BagItem itemObj = m_BagItemArr[i];
                        itemObj.gameObject.SetActive(true);
                        itemObj.Info = itemInfo;
                        itemObj.SetInfo(itemInfo.iListID, itemInfo.sIcon, itemInfo.sIconBg, itemInfo.iQuality, null, itemInfo.iFormatIndex);
                        itemObj.background.sprite = CSLoadAtlas.f_instance.LoadSprite(itemInfo.sIconBg);
                    }
                }
            }
            else
            {
                SetItemInfo(fallItemStr);
            }
        }
    }



    public void SetItemInfo(string fallItemStr)
    {
        // Here PassFallItem is a JSON object that maps item id to amount, and the amount goes to
        // SetInfo as text. Hashtable enumeration order is not the order of the JSON text, so slot
        // order may differ.
        Hashtable itemHashtable = MiniJSON.jsonDecode(fallItemStr) as Hashtable;
        int i = 0;

        foreach (DictionaryEntry de in itemHashtable)
        {
            if (i >= m_BagItemArr.Count)
                break;

            ItemInfo itemInfo = ItemData.GetLocalItemInfo(int.Parse(de.Key.ToString()));

            if (itemInfo != null)
            {
                BagItem itemObj = m_BagItemArr[i];
                itemObj.gameObject.SetActive(true);
                itemObj.Info = itemInfo;
                itemObj.SetInfo(itemInfo.iListID, itemInfo.sIcon, itemInfo.sIconBg, itemInfo.iQuality, de.Value.ToString(), itemInfo.iFormatIndex);
                itemObj.background1.sprite = CSLoadAtlas.f_instance.LoadSprite(itemInfo.sIconBg);
            }
            // The counter advances even for unknown ids, leaving that slot hidden.
            i++;
        }
    }

    //发送战斗命令
    public void WarFun(int iZoneId, int iPassId, int iHaveCount, int iCostStrength)
    {

        // 检查次数是否充裕
        if (iHaveCount <= 0)
        {
            // The attempt check runs before the strength check. Neither check spends anything; a
            // failure only shows a message and returns.
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30114"), null, 0x2, 0x64, null, string.Empty, string.Empty, true, "white", 30);
            return;
        }


        //检查体力是否充裕
        if (RoleResData.GetCount(ResType.STRENTH) < iCostStrength)
        {
            // When strength is short, the message box gets a callback that saves the UI state and
            // then opens the strength purchase view.
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30036"),
                 () =>
                 {
                     Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
                     DiamondToRes.GetInst().ShowByType("Strenth");
                 }
                 , 0, 0x64, null, string.Empty, string.Empty, true, "white", 30);
            return;
        }

        // Battle parameters are stored in SceneInit statics before hero choice opens.
        SceneInit.m_ZoneId = iZoneId;
        SceneInit.m_PassId = iPassId;
        SceneInit.m_iBattleType = (int)Global.Enum_Battle_Type.Pass;
        SceneInit.m_PassType = (int)Global.Enum_Pass_ShowType.Pass_NewPort;          // 区分进入关卡、和扫荡两种方式进行冗余过滤
        SceneInit.m_ReWarState = false;

        // The scene object name comes from the pass row.
        SceneInit.m_sceneObjName = ConfigData.GetValue("CountryGame_Common", iPassId.ToString(), "BattleScene");
        HeroChoice.GetInst().Open(HeroChoice.EnterType.Normal, MainBattleNewPanel.type);

        // Resets the depth that ShowInfo raised to 25.
        MainScenePanel.GetInst().SetResouceDepth(0, false, 25);



    }

    public void SweepFun(int iZoneId, int iPassId, int iStar, int iHaveCount, int iCostStrength, int iSweepCount)
    {
        // Number of sweep items owned, or 0 when the player has none.
        int iCount = ItemData.GetItemInfo(BaseData.iSweepId, false) == null ? 0 : ItemData.GetItemInfo(BaseData.iSweepId, false).iHaveNum;
        //星级为0不能扫荡
        if (iStar <= 0)
        {
            // Checks run in order: stars, attempts, sweep items, then strength. The first failure
            // shows its message and stops.
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30133"), null, 0x2, 0x64, null, string.Empty, string.Empty, true, "white", 30);
            return;
        }

        // 检查次数是否充裕
        if (iHaveCount <= 0)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30114"), null, 0x2, 0x64, null, string.Empty, string.Empty, true, "white", 30);
            return;
        }

        //扫荡扣除道具-》扣除次数
        if (iCount < iSweepCount)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30035"), null, 0x2, 0x64, null, string.Empty, string.Empty, true, "white", 30);
            return;
        }

        //检查体力是否充裕
        if (RoleResData.GetCount(ResType.STRENTH) < (iSweepCount * iCostStrength))
        {
            // Required strength scales with sweep count: 3 sweeps at 8 each need 24.
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30036"),
                        () =>
                        {
                            Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
                            DiamondToRes.GetInst().ShowByType("Strenth");
                        }
                        , 0, 0x64, null, string.Empty, string.Empty, true, "white", 30);
            return;
        }

        ArrayList array = new ArrayList();
        // The request arguments go in the order role id, zone id, pass id, sweep count, battle
        // type.
        array.Add(RoleData.m_iRoleId);
        array.Add(iZoneId);
        array.Add(iPassId);
        array.Add(iSweepCount);
        // This sends the battle type of the stages on this panel.
        array.Add((int)Global.Enum_Battle_Type.Pass);

        // Local counts are not changed here; SweepSucc adds the sweeps to the used count.
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_BATTLE_SWEEP, array, true, false);

    }

    public void SweepSucc(int sweepCount)
    {
        // Reactivates the chapter panel.
        DoClosePanel();

        int type = int.Parse(m_PassInfoCfg.GetValue("PassType"));

        // Adds the sweeps to the local used count, so the ShowInfo call below recomputes a lower
        // remainder through ChangeInfo.
        ZoneData.GetZoneWarInfo(m_iMapID).iCount += sweepCount;

        // Reruns ShowInfo with the same pass type to rebuild the list and labels.
        ShowInfo(type, false, int.Parse(m_PassInfoCfg.GetValue("ZoneId")));
    }

    //扫荡
    public void OnSweepFun(GameObject obj)
    {
        ZoneWarInfo warInfor = ZoneData.GetZoneWarInfo(m_iMapID);

        int iZoneId = int.Parse(m_PassInfoCfg.GetValue("ZoneId"));
        int iPassId = m_iMapID;
        int iStar = warInfor.iStar;
        int iHaveCount = _iHaveCount;
        int iCostStrength = m_costStrength;
        // The button always sweeps once.
        int iSweepCount = 1;

        SweepFun(iZoneId, iPassId, iStar, iHaveCount, iCostStrength, iSweepCount);
    }

    //返回
    void OnBackFun(GameObject Obj)
    {
        AudioHelper.GetInst().PlayEffect((int)(Global.Enum_SoundEffect.BUTTON_CLICK_CANCLE), 0.0f, null, -1, 1f, 0.0f, 1f, false);
        _move = true;
        _move = false;
        // Returns to the last saved UI state and clears the acquire flag.
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.ToLastUIState();
        EquipAcquire.ToAcqure = false;
    }

    private void OnMainBackFun(GameObject go)
    {
        EquipAcquire.ToAcqure = false;
        // Resets the UI to the main scene's hero panel state.
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.ResetUIState(MainScenePanel.GetInst().m_heroPanelState);
    }

    void DoClosePanel()
    {
        SCR_ChapterPanel.GetInst().gameObject.SetActive(true);
    }


    public void IsSweepBtnActive()
    {
        if (m_SelectItemObj != null)
        {
            int star = m_SelectItemObj.m_ZoneWarInfo.iStar;
            if (star <= 0)
            {
                // A pass with no stars cannot be swept. When nothing is selected, the button is
                // left as it was.
                m_SweepBtn.interactable = false;
            }
            else
            {
                m_SweepBtn.interactable = true;
            }
        }
    }
}
