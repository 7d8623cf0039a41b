/*
 * Equipment panel that switches among a normal, an acquire and a rune subpanel by open type. Awake
 * registers the singleton and hides it. Open records the UI with CSUISkipMgr, activates it and
 * sets OpenType. The OpenType setter calls Assign to load the matching subpanel, then stores the
 * list id of the hero selected in HeroBasicPanel. Each activation refreshes post, red point and
 * achievement data in HeroListPanel. Start loads the popularity config table that the tag handlers
 * use.
 */
using UnityEngine;
using Assets.Code.UI.Common;
using DG.Tweening;

public class HeroEquipPanel : MonoBehaviour
{
    /// <summary>
    /// Only Normal, Acquire and Fumo have a loader; any other value makes Assign close the panel.
    /// </summary>
    public enum openType
    {
        Normal,//普通
        Acquire,//获得
        Nominate,//士兵和名仕的提名面板
        Equiped,//已装备
        Fumo,//符文
        Null,
    }

    /// <summary>普通界面 </summary>
    public EquipNormal NormalPanel;
    /// <summary>获得界面 </summary>
    public EquipAcquire AcquirePanel;
    public SCR_TacticsRisingStar FumoPanel;

    /// <summary>装备Tag </summary>
    private const int EquipTag = 0;
    /// <summary>声望Tag </summary>
    private const int AchieveTag = 1;
    public ConfigTable PopularityLevel_Common;
    /// <summary>
    /// Static, so it is shared with every instance; it is written only after Assign has run.
    /// </summary>
    private static int ClickedOneID = 0;
    private openType m_openType;
    public openType OpenType
    {
        get
        {
            return m_openType;
        }
        set
        {
            m_openType = value;
            // The setter reads HeroBasicPanel.ClickedOne after Assign, so a hero must already be
            // selected or the setter throws after the subpanels have changed.
            RefreshResource();

            Assign();
            ClickedOneID = HeroBasicPanel.ClickedOne.info.iListID;

        }
    }

    private static HeroEquipPanel _inst;


    public static HeroEquipPanel GetInst()
    {
        return _inst;
    }

    void Awake()
    {
        _inst = this;
        gameObject.SetActive(false);
    }

    void OnEnable()
    {

        // OnEnable runs on every activation, including the one in Open before OpenType is set, so
        // HeroListPanel must already be registered.
        HeroListPanel.GetInst().postPanel.SetData();
        HeroListPanel.GetInst().basicPanel.ChangeHeroListRedPoint();

        HeroListPanel.GetInst().achievePanel.RefreshMsg();
        RefreshResource();
    }

    void Start()
    {
        PopularityLevel_Common = ConfigData.GetValue("PopularityLevel_Common");
        
    }


    private static EventTriggerListener.VoidDelegate lk;

    private void Click(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(10, 0, null, -1, 1f, 0, 1, false);
        CSUISkipMgr.f_instance.BeginSaveUIState();
        // Saves the current UI state before opening the coin exchange, so the skip manager can
        // return to it.
        DiamondToRes.GetInst().ShowByType("Coin");
    }

    public void Open(openType type = openType.Normal)
    {
        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
        gameObject.SetActive(true);
        OpenType = type;
    }

    public void Close()
    {
        gameObject.SetActive(false);
        // FumoPanel is not closed here, only the normal and acquire subpanels.
        NormalPanel.Close();
        AcquirePanel.Close();
    }

    public void RefreshResource()
    {
    }

    void Assign()
    {
        // Re-activates the panel even when set directly through OpenType; the guide check runs
        // after every branch, including the Close branch.
        gameObject.SetActive(true);
        if (OpenType == openType.Normal)
        {
            LoadNormal();
        }
        else if (OpenType == openType.Acquire)
        {
            LoadAcquire();
        }
        else if (OpenType == openType.Fumo)
        {
            LoadFumo();
        }
        else
        {
            Close();
        }
        CheckGuide();
    }

    #region 加载普通
    private void LoadNormal()
    {
        NormalPanel.Open();
        AcquirePanel.Close();
    }
    #endregion

    #region 加载获得
    private void LoadAcquire()
    {
        AcquirePanel.Open();
        NormalPanel.Close();
    }
    #endregion
    #region 加载符文
    private void LoadFumo()

    {
        FumoPanel.Open();
        AcquirePanel.Close();
        NormalPanel.Close();
    }
    #endregion

    #region 标签切换
    void TagCtrl(int index)
    {
    }
    #endregion


    /// <summary>
    /// Tag添加点击事件
    /// </summary>
    /// <param name="isEquip">是否是读取的已穿装备 false穿装备 true 已穿装备</param>
    private void TagEventCtrl(bool isEquip)
    {
        // The tab starts on the equip tag. The first handler reads the tag index from the listener
        // parameter. The equip tag switches only in Equiped mode; otherwise it shows text 40178.
        // The other tag needs a config row for the posted item's quality and a fumo Count above
        // iTacticsStar. For example, Count 3 with star 2 switches and loads the rune view, while
        // star 3 shows 40179; a missing row shows 40180.
        TagCtrl(EquipTag);
        EventTriggerListener.VoidDelegate tagEquipClick = (GameObject go) =>
        {
            AudioHelper.GetInst().PlayEffect(19, 0, null, -1, 1f, 0, 1, false);
            int index = (int)EventTriggerListener.Get(go).parameter;
            if (index == EquipTag)
            {
                if (OpenType == openType.Equiped)
                {
                    TagCtrl(index);
                }
                else
                {
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40178"), null, 1, 100, null);
                }
            }
            else
            {
                ItemInfo info = ItemData.GetItemInfo(HeroPostPanel.postItem.ItemId);
                if (PopularityLevel_Common.HasRow(info.iQuality.ToString()))
                {
                    FumoInfo fumoInfo = EquipFumo.GetFumoInfo(info.iQuality);
                    if (fumoInfo.Count > info.iTacticsStar)
                    {
                        TagCtrl(index);
                        LoadFumo();
                    }
                    else
                    {
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40179"), null, 1, 100, null);
                    }
                }
                else
                {
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40180"), null, 1, 100, null);
                }
            }
        };

        // The display-only variant never switches tags; it only plays the click sound and shows
        // text 40181.
        EventTriggerListener.VoidDelegate tagEquipClickShow = (GameObject go) =>
        {
            AudioHelper.GetInst().PlayEffect(19, 0, null, -1, 1f, 0, 1, false);
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40181"), null, 1, 100, null);
        };

    }

    #region 引导链接
    public void CheckGuide()
    {
    }

    public void CheckGuideAcq()
    {
    }

    public void CheckLockNor()
    {
        // Points the guide at the first needed item of the first normal rect, so both lists must
        // be non-empty.
        SCR_GuideUIEffect.ShowGuide(NormalPanel.Rects[0].NeedItems[0].gameObject, false, true, GuideType.eGT_Normal);
    }

    public void CheckLockAcq()
    {
        // Points the guide at the first child of the acquire content, which must have at least one
        // child.
        SCR_GuideUIEffect.ShowGuide(AcquirePanel._goContent.transform.GetChild(0).gameObject, false, true, GuideType.eGT_Normal);
    }
    #endregion
}
