/*
 * Shows an item's detail panel: two bag item views, two description texts, a required level and a
 * list of rows for where the item can be obtained. The public ShowInfo fills the texts, hides
 * every cached row, and then shows one row per entry of the passed list, followed by each of the
 * item's own AcquireInfos that has a non-empty sAcquire. Each row's icon, label colour and
 * isCanLink flag are worked out from the battle type, the chapter data and lock states.
 * OnYanFaAcquireClick reads that flag to jump to the pass info panel after saving the UI state,
 * which OnBackFun later restores.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using GameLogic;
using Assets.Code.UI.Common;

public class EquipDetails : MonoBehaviour
{

    public BagItem      m_BagItem1;
    public BagItem      m_BagItem2;
    public Text         m_LevelNeed;
    public Text         m_DesTxt1;
    public Text         m_DesTxt2;

    public AcquireItem      m_AcquireItem; //装备获取方式
    public Transform        m_AcquireCon;  //装备获取InstancePar
    public Button           m_BackBtn;

    /// <summary>
    /// Set false in Awake and true once OnYanFaAcquireClick has opened the pass info panel.
    /// </summary>
    public bool             m_bOnYanFa;
    /// <summary>
    /// Set true after the jump to the pass info panel; OnBackFun clears it.
    /// </summary>
    public bool             bToAcqure = false;
    /// <summary>
    /// Stored from ShowInfo's optional argument and reset to 0 by OnBackFun.
    /// </summary>
    public int              iNeedCount = 0;  //right bottom needcunt,得到精华线那採用

    private ConfigTable m_cfg;
    /// <summary>
    /// Loaded on first use in GetPassZoneId, not in Awake.
    /// </summary>
    private ConfigTable BattleCommon;
    private ConfigTable AreaCommon;
    private int ZoneId;
    private static EquipDetails _inst;
    /// <summary>
    /// Source rows are cached by row index and reused; rows left over from an earlier, longer list
    /// are hidden before each showing.
    /// </summary>
    private Dictionary<int, AcquireItem> m_DicAcquire = new Dictionary<int, AcquireItem>();//装备的获取方式容器
    public static EquipDetails f_instance { get { return _inst; } }

    //Lb color
    Color lbColorTrue = new Color(130 / 255f, 4 / 255f, 3 / 255f);
    Color efColorTrue = new Color(130 / 255f, 4 / 255f, 3 / 255f);
    Color lbColorFalse = new Color(122 / 255f, 122 / 255f, 122 / 255f);
    Color efColorFalse = new Color(122 / 255f, 122 / 255f, 122 / 255f);

    /// <summary>
    /// Registers the singleton first, then hides both this panel and the YanFa panel, so the panel
    /// starts closed until ShowInfo activates it.
    /// </summary>
    void Awake()
    {
        _inst                   = this;
        m_bOnYanFa              = false;
        gameObject.SetActive(false);
        YanFaPanel.GetInst().gameObject.SetActive(false);

        m_BackBtn.onClick.AddListener(OnBackFun);

        // The description table; ShowInfo uses the item's iFormatIndex as the row key.
        m_cfg                   = ConfigData.GetValue("Lan_GovPostItem_Common");
        AreaCommon              = ConfigData.GetValue("State_Common");
    }

    //显示装备详细信息
    public void ShowInfo(ItemInfo info, List<AcquireInfo> lstAcquireData, int needCount = 0)
    {
        // Recording the opened panel with the skip manager lets back navigation close it again.
        gameObject.SetActive(true);

        Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);

        m_BagItem1.Info         = info;
        m_BagItem2.Info         = info;
        iNeedCount              = needCount;

        // Shared with the acquire logic while the panel is open; OnBackFun sets it back to 0.
        EquipAcquire.ItemId     = info.iListID;

        m_BagItem2.Format.gameObject.SetActive(false);

        int idx                 = info.iFormatIndex;
        // Both descriptions are written back into the ItemInfo object, so the caller's instance
        // also carries them afterwards.
        info.sDescription       = m_cfg.GetValue(idx.ToString(), "Description");
        info.sDescription2      = m_cfg.GetValue(idx.ToString(), "Description2");

        m_DesTxt1.text          = info.sDescription;  //根据id定义装备的获得文字描述。存储在common.csv中
        m_DesTxt2.text          = info.sDescription2;
        // Only arguments {2} (static text 40152) and {0} (iLimitLevel) appear in the output, both
        // in the same dark brown colour tag, label first.
        m_LevelNeed.text        = string.Format("<color=#401D08>{2}</color><color=#401D08>{0}</color>", info.iLimitLevel, (string)"ff0000", ConfigData.GetStaticText("40152"));


        foreach (AcquireItem cachedItem in m_DicAcquire.Values)
        {
            cachedItem.gameObject.SetActive(false);
        }

        for (int i = 0; i < lstAcquireData.Count; i++)
        {
            ShowInfo(i, lstAcquireData[i]);
        }

        // Row indices continue after the passed list. For example, 2 passed entries and 3
        // AcquireInfos use rows 2, 3 and 4. An entry with an empty sAcquire is skipped, but its
        // index is still used up, so its row stays hidden.
        if (info.AcquireInfos != null)
        {
            for (int i = 0; i < info.AcquireInfos.Length; i++)
            {
                if (info.AcquireInfos != null && info.AcquireInfos[i].sAcquire != string.Empty)
                {
                    ShowInfo(i + lstAcquireData.Count, info.AcquireInfos[i]);
                }
            }
        }
    }

    /// <summary>
    /// Reuses the cached row for this index or creates one, then fills it.
    /// BasicAcquirePanel.SetAcquire runs first, and AcquireIconSet runs after it, which decides
    /// isCanLink before the info is attached to the row.
    /// </summary>
    private void ShowInfo(int uIndex, AcquireInfo acquireInfo)
    {
        acquireInfo.isCanLink = false;

        AcquireItem acquireItem;
        if (!m_DicAcquire.ContainsKey(uIndex))
        {
            acquireItem = InstanceAcquireItem(uIndex, acquireInfo);
            m_DicAcquire.Add(uIndex, acquireItem); //给到对应索引List
        }
        else
        {
            acquireItem = m_DicAcquire[uIndex];
        }

        acquireItem.gameObject.SetActive(true);
        BasicAcquirePanel.SetAcquire(acquireInfo, acquireItem);
        AcquireIconSet(acquireInfo, acquireItem.Icon, acquireItem.Name);
        acquireItem.AcquierInfo = acquireInfo;
        // Rows are reused across showings, so old listeners are removed first; otherwise one click
        // would fire ToYanFaClick once per showing.
        acquireItem.GetComponent<Button>().onClick.RemoveAllListeners();
        acquireItem.GetComponent<Button>().onClick.AddListener(acquireItem.ToYanFaClick);
    }

    /// <summary>
    /// Clones the template row under m_AcquireCon with x fixed at -113 and y = 70 - index*70. Index
    /// 0 sits at y 70, 1 at 0 and 2 at -70. The position is set only when the row is created, so
    /// each reused row keeps its slot.
    /// </summary>
    public AcquireItem InstanceAcquireItem(int index, AcquireInfo acquireInfo)
    {
        GameObject itemObj = (GameObject)UnityEngine.Object.Instantiate(m_AcquireItem.gameObject);
        itemObj.transform.SetParent(m_AcquireCon);
        itemObj.transform.localScale = Vector3.one;
        itemObj.transform.localPosition = new Vector3(-113f, 70 - (index * 70), 0f);
        AcquireItem acquireItem = itemObj.gameObject.GetComponent<AcquireItem>();

        return acquireItem;
    }

    /// <summary>
    /// Picks the row's icon and label colour from the battle type and sets isCanLink on the info.
    /// If sAcquire does not parse as an int, it returns before any sprite or colour is set, with
    /// isCanLink left false.
    /// </summary>
    private void AcquireIconSet(AcquireInfo acquireInfo, Image acquireIcon, Text acquireLb)
    {
        acquireInfo.isCanLink = false;

        string icon = string.Empty;

        Color lbColor = lbColorFalse;
        Color efColor = efColorFalse;

        int passId;
        if (!int.TryParse(acquireInfo.sAcquire, out passId))
        {
            return;
        }

        // The chapter lookup uses the battle type minus one: type 1 queries index 0, type 2 index
        // 1 and type 3 index 2.
        ChaperInfo tempInfo = BattleData.GetChaperInfo(passId, acquireInfo.iBattleType - 1);

        if (acquireInfo.iBattleType == 1)
        {
            if (tempInfo == null)
            {
                icon                    = "BattleUI/TB_putonghui";
                lbColor                 = lbColorFalse;
                efColor                 = efColorFalse;
            }
            else
            {
                icon                    = "BattleUI/TB_putong";
                lbColor                 = lbColorTrue;
                efColor                 = efColorTrue;
                acquireInfo.isCanLink   = true;
            }
        }
        else if (acquireInfo.iBattleType == 2)
        {
            int passSpId            = Mathf.FloorToInt((passId * 1f) / 1000f) * 1000;
            // Type 2 is linkable only when chapter info exists for this pass under both index 1
            // and index 0, the index-0 record has at least one star, and lock state 9 is positive.
            ChaperInfo jyTempInfo   = BattleData.GetChaperInfo(passId, 0);
            bool isJyCanLink        = Lock.CheckLockState(9) <= 0;
            if (tempInfo != null && jyTempInfo != null && jyTempInfo.iStar > 0 && !isJyCanLink)
            {
                icon                    = "BattleUI/TB_jingying";
                acquireInfo.isCanLink   = true;
            }
            else
            {
                icon                    = "BattleUI/TB_jingyinghui";
            }
        }
        else if (acquireInfo.iBattleType == 3)
        {
            if (tempInfo == null)
            {
                icon                    = "BattleUI/TB_choukahui";
            }
            else
            {
                if (tempInfo.iStar != 0)
                {
                    icon                    = "BattleUI/TB_chouka";
                    acquireInfo.isCanLink   = true;
                }
            }
        }

        // Types 4, 5, 6, 8, 9 and 10 become linkable when their own lock state is positive, and
        // type 11 always does. None of these branches sets an icon.
        if ((acquireInfo.iBattleType == 4 && Lock.CheckLockState(16) > 0) ||
            (acquireInfo.iBattleType == 5 && Lock.CheckLockState(20) > 0) ||
            (acquireInfo.iBattleType == 6 && Lock.CheckLockState(22) > 0) ||
            (acquireInfo.iBattleType == 8 && Lock.CheckLockState(24) > 0) ||
            (acquireInfo.iBattleType == 9 && Lock.CheckLockState(15) > 0) ||
            (acquireInfo.iBattleType == 10 && Lock.CheckLockState(17) > 0) ||
            (acquireInfo.iBattleType == 11))
        {
            acquireInfo.isCanLink               = true;
        }

        acquireIcon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(icon);
        // The final colour depends only on isCanLink and overrides whatever the branches above
        // chose; only the label's colour is applied.
        if (acquireInfo.isCanLink)
        {
            lbColor                             = lbColorTrue;
            efColor                             = efColorTrue;
        }
        else
        {
            lbColor                             = lbColorFalse;
            efColor                             = efColorFalse;
        }

        acquireLb.color = lbColor;
    }

    public delegate void DelegateCallBack();

    /// <summary>
    /// Battle type 2 is refused with message 40121 while lock state 9 is zero or less, whatever
    /// isCanLink says. Only linkable types 1 and 2 go on to open the pass info panel.
    /// </summary>
    public void OnYanFaAcquireClick(AcquireInfo acquireInfo)
    {
        AudioHelper.GetInst().PlayEffect(19);

        bool isJyCanLink = Lock.CheckLockState(9) <= 0;

        if (acquireInfo.iBattleType == 2 && isJyCanLink)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40121"));
            return;
        }

        if (acquireInfo.isCanLink)
        {
            if (acquireInfo.iBattleType == 1 ||
                acquireInfo.iBattleType == 2)
            {
                if (PassInfoPanel.GetInst().gameObject.activeInHierarchy)
                {
                    // Keeps the zone the pass info panel was already showing before it is reloaded
                    // for the new pass.
                    ZoneId                      = PassInfoPanel.GetInst().m_iZoneId;
                }

                // SceneInit uses the zero-based battle type index, the same offset used for the
                // chapter lookup.
                SceneInit.m_iBattleType         = acquireInfo.iBattleType - 1;
                int passZoneId                  = GetPassZoneId(int.Parse(acquireInfo.sAcquire));

                //from EquipDetails to PassInfo
                CSUISkipMgr.f_instance.BeginSaveUIState();
                // The UI state is saved just before this, and the YanFa and chapter panels are
                // closed after it with their closures recorded, so OnBackFun's ToLastUIState can
                // bring them back.
                PassInfoPanel.GetInst().ShowInfo(passZoneId,false,false,true);
                bToAcqure = true;
                PassInfoPanel.GetInst().ShowArrowAnimationByPassId(int.Parse(acquireInfo.sAcquire));
                YanFaPanel.GetInst().gameObject.SetActive(false);

                CSUISkipMgr.f_instance.RecordClosedUI(YanFaPanel.GetInst().gameObject);

                if (SCR_ChapterPanel.GetInst().gameObject.activeSelf)
                {
                    SCR_ChapterPanel.GetInst().gameObject.SetActive(false);

                    CSUISkipMgr.f_instance.RecordClosedUI(SCR_ChapterPanel.GetInst().gameObject);
                }

                m_bOnYanFa                      = true;
            }
        }
    }

    /// <summary>
    /// Maps a pass id to its ZoneId column in City_Common. A pass with no row gives "0" and so
    /// returns 0. For example, a row whose ZoneId is "2000" returns 2000.
    /// </summary>
    public int GetPassZoneId(int id)
    {
        if (BattleCommon == null)
        {
            BattleCommon                        = ConfigData.GetValue("City_Common");
        }

        var zonePass                            = BattleCommon.HasRow(id.ToString())
            ? BattleCommon.GetValue(id.ToString(), "ZoneId")
            : "0";

        return int.Parse(zonePass);
    }

    /// <summary>
    /// Restores the UI state saved before the jump, refreshes the YanFa panel, and clears the item
    /// id, the need count and the jump flag.
    /// </summary>
    void OnBackFun()
    {
        CSUISkipMgr.f_instance.ToLastUIState();

        PassInfoPanel.GetInst().bIsWorldMapToEquipDetails = false;//fix back from equip details to world map bug
        YanFaPanel.GetInst().UpdateInfo();
        EquipAcquire.ItemId             = 0;
        iNeedCount                      = 0;
        bToAcqure                       = false;
    }
}
