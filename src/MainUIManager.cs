
/*
 * Holds two scene singletons. MainUIManager keeps references to the main scene's root, canvas, UI
 * camera and related objects, and RecruitInit hides the main canvas while recruiting is open.
 * PlayerMoneyInfo is the currency bar: it shows the ticket, coin and stamina values and wires
 * three add buttons. Each add button is blocked while SelectLogoBtn's click state is false;
 * otherwise it saves the UI state, opens a purchase panel, raises the UI camera's depth to 1 and
 * closes the add buttons. ChangePlayerMoney redraws the texts and also pushes the stamina value
 * into the pass info, legion quest and weapon star panels when they need it.
 */
using UnityEngine;

using DG.Tweening;
using Assets.Code.UI.Main;

class MainUIManager : MonoBehaviour
{
    public GameObject m_SceneRoot;
    public GameObject m_MainCanvas;
    public Camera m_UICamera;


    public GameObject m_HeroListMask;//有里那painel的背景mask
    public Transform m_TrunkParent;//树干主UI的ParsentUI
    public Animation m_MainBGAni;//主界面背景动画组件

    //动画控制器
    public Animator m_GuidMan;

    public bool m_bMainScene = true;

    private static MainUIManager _inst;
    public static MainUIManager f_instance
    {
        get { return _inst; }
    }

    /// <summary>
    /// Registers the singleton and starts with the hero list mask hidden.
    /// </summary>
    void Awake()
    {
        _inst = this;
        m_HeroListMask.gameObject.SetActive(false);
    }

    /// <summary>
    /// Passing true hides the main canvas; passing false shows it again.
    /// </summary>
    public void RecruitInit(bool isOpen)
    {
        m_MainCanvas.SetActive(!isOpen);
    }
}

class PlayerMoneyInfo : MonoBehaviour
{
    public UnityEngine.UI.Text m_TicketTxt;
    public UnityEngine.UI.Button m_AddTicketBtn;

    public UnityEngine.UI.Text m_GoldTxt;
    public UnityEngine.UI.Button m_AddCoinBtn;

    public UnityEngine.UI.Text m_PhysicalTxt;
    public UnityEngine.UI.Button m_AddPhyaicalBtn;

    public GameObject m_MoneyMask; //点击其他位置取消加号按钮
    public GameObject[] m_AddBtnArr;


    private static PlayerMoneyInfo inst;
    public static PlayerMoneyInfo f_instance
    {
        get { return inst; }
    }

    /// <summary>
    /// Sets the singleton before ChangePlayerMoney fills the texts. Each onClick handler below is
    /// assigned with =, replacing any handler set before.
    /// </summary>
    void Awake()
    {
        inst = this;

        m_MoneyMask.gameObject.SetActive(false);

        ChangePlayerMoney();

        // Coin button: opens the conversion panel with the "Coin" type.
        EventTriggerListener.Get(m_AddCoinBtn.gameObject).onClick = delegate
        {
            if (SelectLogoBtn.GetInst().m_bBtnClickState == false)
            {
                return;
            }

            AudioHelper.GetInst().PlayEffect(92);
            
            Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
            DiamondToRes.GetInst().ShowByType("Coin");

            MainUIManager.f_instance.m_UICamera.depth = 1;
            CloseAddBtn();
        };

        EventTriggerListener.Get(m_AddTicketBtn.gameObject).onClick = delegate
        {
            if (SelectLogoBtn.GetInst().m_bBtnClickState == false)
            {
                return;
            }

            // The ticket button also does nothing while ApplicationEntry.bPay is false.
            if (!ApplicationEntry.bPay)
                return;

            Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
            AudioHelper.GetInst().PlayEffect(92);

            BuyDiamond.GetInst().ShowPanel();

            MainUIManager.f_instance.m_UICamera.depth = 1;
            // The flag is set after ShowPanel has already run.
            BuyDiamond.GetInst().isBuyDiamondPanel = true;
            CloseAddBtn();
        };


        EventTriggerListener.Get(m_AddPhyaicalBtn.gameObject).onClick = delegate
        {
            if (SelectLogoBtn.GetInst().m_bBtnClickState == false)
            {
                return;
            }

            AudioHelper.GetInst().PlayEffect(92);

            Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
            // Stamina uses the same conversion panel with the "Strenth" type key.
            DiamondToRes.GetInst().ShowByType("Strenth");

            MainUIManager.f_instance.m_UICamera.depth = 1;
            CloseAddBtn();
        };
    }

    /// <summary>
    /// The ticket text shows RoleData.GoldNum and the gold text shows RoleData.CoinNum, both
    /// formatted by SetNumStrFun.
    /// </summary>
    public void ChangePlayerMoney()
    {
        m_TicketTxt.text = BaseData.GetInst().SetNumStrFun(RoleData.GoldNum);
        m_GoldTxt.text = BaseData.GetInst().SetNumStrFun(RoleData.CoinNum);

        string currSth = RoleResData.GetCount(ResType.STRENTH).ToString();
        // The maximum comes from the VitaLimit column of the current role level's row, giving text
        // such as "35/120".
        string maxSth = ConfigData.GetValue("PlayerLevel_Common", RoleData.RoleLv.ToString(), "VitaLimit");
        m_PhysicalTxt.text = string.Format("{0}/{1}",currSth,maxSth);
        // The pass info panel receives the stamina text whenever it exists, but SetStrength runs
        // only while the panel is active.
        if (PassInfoPanel.GetInst() != null)
        {
            PassInfoPanel.GetInst().UpdatePassInfoPanelStrength(m_PhysicalTxt.text);
        }
        if (PassInfoPanel.GetInst() && PassInfoPanel.GetInst().gameObject.activeSelf)
        {
            PassInfoPanel.GetInst().SetStrength();
        }

        // Legion quests are fetched again only when both the quest panel and its legion task
        // sub-panel are active, with the change flag set first.
        if (QuestPanel.GetInst() != null && QuestPanel.GetInst().m_LegionTaskPanel != null)
        {
            if (QuestPanel.GetInst().gameObject.activeSelf && QuestPanel.GetInst().m_LegionTaskPanel.activeSelf)
            {
                QuestPanel.GetInst().m_bIsChangeLegionQuest = true;
                LegionPanel.f_instance.GetLegionQuest();
            }
        }


        if (HeroWeaponUpStarPanel.f_instance.gameObject.activeSelf)
        {
            HeroWeaponUpStarPanel.f_instance.SetHoldProp();
        }
    }

    /// <summary>
    /// Showing or hiding is recorded with the skip manager so that back navigation knows the bar's
    /// state.
    /// </summary>
    public void IsShow(bool isShow)
    {
        this.gameObject.SetActive(isShow);

        if (isShow)
        {
            Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);
        }
        else
        {
            Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordClosedUI(this.gameObject);
        }
    }

    /// <summary>
    /// Walks a fixed count of 3, so m_AddBtnArr needs at least three elements. Each closure is
    /// recorded with the skip manager.
    /// </summary>
    public void CloseAddBtn()
    {
        for (int i = 0; i < 3; i++)
        {
            m_AddBtnArr[i].SetActive(false);
            Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordClosedUI(m_AddBtnArr[i]);
        }
    }

    /// <summary>
    /// Puts the bar back at its parent's origin each time it is enabled.
    /// </summary>
    void OnEnable()
    {
        if (this.gameObject.activeSelf)
        {
            this.transform.localPosition = Vector3.zero;
        }
    }
}
