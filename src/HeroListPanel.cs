/*
 * Drives a hero detail screen built from many sub-panels. Awake stores the instance in a static
 * singleton, caches localized stat labels into static strings and widens the slide-in and
 * slide-out positions on wide screens. Start instantiates the sub-panel prefabs under their parent
 * transforms and wires their red-point objects to children of msgPanel.Types. Assigning panelType
 * calls AssignItem, which routes to one Load method that opens one set of sub-panels and closes
 * the rest; the static typePanelStr remembers the last secondary tab so LoadMessage can return to
 * it. The static ShowChangeMsg overloads turn stat differences into floating text, ClickUIAnimator
 * slides the side panels in and out with DOTween, and PerfabModelPosition loads the selected
 * hero's 3D model asynchronously, keyed by its prefab path.
 */
using System.Text;
using Assets.Code.Load;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The instance whose Awake ran most recently is kept in inst and returned by GetInst, which this
/// class also uses on itself.
/// </summary>
public class HeroListPanel : MonoBehaviour
{
    /// <summary>
    /// Each value picks the set of sub-panels that AssignItem opens; Character and Subor have no
    /// case there, so assigning them only activates the Character object.
    /// </summary>
    public enum PanelType
    {
        Basic,
        Message,
        Character,
        GoverPost,
        Skill,
        Achieve,
        Weapon,
        Equip,
        PostTool,
        Subor,
        Collection,
        Tactics,
        ContactRect
    }

    /// <summary>
    /// Holds the ToString() of the last GoverPost, Skill, Achieve, Weapon, Tactics or ContactRect
    /// tab chosen through panelType; Basic, Message, Equip, PostTool and Collection leave it
    /// unchanged, and nothing in this class clears it. It is static, so its value outlives this
    /// instance.
    /// </summary>
    public static string typePanelStr = string.Empty;
    public GameObject Character;
    public HeroBasicPanel basicPanel;
    public HeroMsgPanel msgPanel;
    public GameObject LeftMsgPanel;
    public HeroCharacterPanel characterPanel;
    public HeroPostPanel postPanel;
    public HeroPropertyPanel propertyPanel;
    public HeroSkillPanel skillPanel;
    public HeroAchievePanel achievePanel;
    public HeroWeaponPanel weaponPanel;
    public GameObject m_PostViewBtn;
    public ContactRect contactRect;
    public GameObject RightContatRect;
    public RightHeroItem RightHeroItem;
    public Transform _TacticsParent;
    public Transform m_TacticsPanel;
    public Transform m_ContactRectTran;
    public Transform m_RightContactRecTran;
    public Transform m_goAchieveTran; //成就对象父物体
    public Transform m_goCharacterMainTran; //武将个人信息父物体
    public Transform m_goCharacterEquipTran; //武将装备父物体
    public Transform m_goHeroWeaponPanelTran; //武将兵器界面父物体
    public Transform m_goHeroWeaponUpStarTran; //武将升星界面父物体
    public GameObject m_bgObj;
    public Text m_bgTit;
    public Image m_bgImage;

    /// <summary>
    /// Local positions that msgPanel (right side) and LeftMsgPanel (left side) tween to when shown
    /// or hidden; ResetPoint moves all four outward on screens wider than the reference size.
    /// </summary>
    private Vector3 RightDisplay = new Vector3(-67f, 33f, 0f);

    private Vector3 RightHide = new Vector3(360f, 33f, 0f);

    private Vector3 LeftDisplay = new Vector3(0f, -7f, 0f);

    private Vector3 LeftHide = new Vector3(-480f, -7f, 0f);
    public GameObject UIAnimator;
    /// <summary>
    /// Cached in Awake and handed back to the UI pool when the scene changes out.
    /// </summary>
    [HideInInspector] public Transform m_Transform;
    /// <summary>
    /// Set to true by LoadMessage; no code in this class reads it.
    /// </summary>
    public bool m_isTwoPanel;
    public PanelType pType;

    /// <summary>
    /// The tactics panel component created in CreateTactics; m_TacticsPanel is a separate container
    /// transform that the Load methods toggle alongside it.
    /// </summary>
    [HideInInspector] public SCR_TacticsPanel m_tacticsPanel;

    public Text m_Text1;
    public Text m_Text2;
    public Text m_Text3;
    public Text m_Text4;
    public Text m_Text5;
    public Text m_Text6;
    public Text m_Text7;
    public Text m_Text8;
    public Text m_Text9;
    /// <summary>
    /// Filled in Awake and static so the static ShowChangeMsg overloads can use them; they stay
    /// unset until some instance has run Awake.
    /// </summary>
    public static string StrAttack;
    public static string StrDefence;
    public static string StrHp;
    public static string StrForce;
    public static string StrResourceFulness;
    public static string StrRuleWorld;
    public static string StrPolity;
    public static string StrCharm;
    public static string StrCritical;
    public static string StrBlock;
    public static string StrAttackTime;
    public static string StrAllSoldierNum;
    public static string StrHitRatio;

    /// <summary>
    /// Click counter whose parity decides whether a click on UIAnimator hides (even) or shows (odd)
    /// the side panels; Start sets it to 1, so the first click hides.
    /// </summary>
    private int ClickUINum;

    private GameObject Model;

    /// <summary>
    /// One model slot per hero kind; PerfabModelPosition fills the slot that matches the selected
    /// hero's kind.
    /// </summary>
    private GameObject DanbingModel;

    private GameObject ZhiyuanModel;

    private GameObject TankModel;
    /// <summary>
    /// Prefab path of the last model requested; a different path on the next call destroys all
    /// loaded models before the new load starts.
    /// </summary>
    private string pathPrefadStr = string.Empty;
    private static HeroListPanel inst;

    public static HeroListPanel GetInst()
    {
        return inst;
    }


    /// <summary>
    /// Sets the singleton before anything else so later steps and other components can reach this
    /// instance. ResetPoint must run here, before any tween reads the four position fields.
    /// </summary>
    private void Awake()
    {
        inst = this;
        m_Transform = transform;


        // Each label is fetched from static text configuration by key.
        StrHp = ConfigData.GetStaticText("40057");
        StrAttack = ConfigData.GetStaticText("40058");
        StrDefence = ConfigData.GetStaticText("40059");
        StrForce = ConfigData.GetStaticText("40060");
        StrResourceFulness = ConfigData.GetStaticText("40061");
        StrRuleWorld = ConfigData.GetStaticText("40062");
        StrPolity = ConfigData.GetStaticText("40063");
        StrCharm = ConfigData.GetStaticText("40064");
        StrCritical = ConfigData.GetStaticText("40204");
        StrBlock = ConfigData.GetStaticText("40205");
        StrAttackTime = ConfigData.GetStaticText("70009");
        StrAllSoldierNum = ConfigData.GetStaticText("70010");
        StrHitRatio = ConfigData.GetStaticText("70010");

        m_Text1.text = ConfigData.GetStaticText("40065");
        m_Text2.text = ConfigData.GetStaticText("80103");
        m_Text3.text = ConfigData.GetStaticText("80104");
        m_Text4.text = ConfigData.GetStaticText("80105");
        m_Text5.text = ConfigData.GetStaticText("40039");
        m_Text6.text = ConfigData.GetStaticText("80106");
        m_Text7.text = ConfigData.GetStaticText("80107");
        m_Text8.text = ConfigData.GetStaticText("80108");
        m_Text9.text = ConfigData.GetStaticText("80108");
        ResetPoint();
    }

    /// <summary>
    /// Each Create method below relies on the inspector references being assigned. Four of them
    /// read msgPanel.Types at indexes 1, 3, 4 and 6 and take child 1 of that entry, so Types needs
    /// at least seven entries, each with a second child.
    /// </summary>
    private void Start()
    {
        CreateTactics();
        CreateContactRect();
        CreateAchieve();
        CreateCharacterMain();
        CreateCharacterEquip();
        CreateHeroWeaponPanel();
        // Clicks on UIAnimator go to ClickUIAnimator; the counter reset and the hidden state that
        // follow set the starting point for its parity logic.
        EventTriggerListener.Get(UIAnimator.gameObject).onClick = ClickUIAnimator;
        ClickUINum = 1;
        UIAnimator.SetActive(false);
        GetInst().UIAnimator.transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// 创建战法界面
    /// </summary>
    void CreateTactics()
    {
        // The tactics prefab is parented under _TacticsParent with its rotation zeroed. The bag
        // panel is created under the scene loader's UI layer, deactivated and kept in no field
        // here.
        GameObject tacticsPfb = CSPrefabMgr.f_instance.CreateUIGameObject("PRE_TacticsPanel", Vector3.zero, _TacticsParent);
        tacticsPfb.transform.localEulerAngles = Vector3.zero;
        m_tacticsPanel = tacticsPfb.GetComponent<SCR_TacticsPanel>();

        GameObject TacticsBagPanel = CSPrefabMgr.f_instance.CreateUIGameObjectBeAdapt("TacticsBagPanel", Vector3.zero,
            ShowHeroSceneLoader.f_instance.UILayer);
        TacticsBagPanel.transform.localEulerAngles = Vector3.zero;
        TacticsBagPanel.SetActive(false);
    }

    /// <summary>
    /// 创建联系界面
    /// </summary>
    void CreateContactRect()
    {
        GameObject ContactRectPfb = CSPrefabMgr.f_instance.CreateUIGameObject("ContactRect", Vector3.zero,
            m_ContactRectTran);
        ContactRectPfb.transform.localEulerAngles = Vector3.zero;
        contactRect = ContactRectPfb.GetComponent<ContactRect>();

        // Moves the contact rect's RightPart out of its prefab into m_RightContactRecTran and
        // resets its local scale, position and rotation so it sits at the new parent's origin.
        Transform trans = contactRect.RightPart.transform;
        trans.SetParent(m_RightContactRecTran);
        trans.localScale = Vector3.one;
        trans.localPosition = Vector3.zero;
        trans.localEulerAngles = Vector3.zero;
        // Child 1 of tab entry 4 becomes the contact panel's red point; the other Create methods
        // wire entries 1, 3 and 6 the same way.
        contactRect.RedPoint = msgPanel.Types[4].transform.GetChild(1).gameObject;
    }

    void CreateAchieve()
    {
        GameObject AchievePfb = CSPrefabMgr.f_instance.CreateUIGameObject("Achieve", Vector3.zero,
            m_goAchieveTran);
        Transform trans = AchievePfb.transform;
        trans.localEulerAngles = Vector3.zero;
        achievePanel = AchievePfb.GetComponent<HeroAchievePanel>();
        achievePanel.RedPoint = msgPanel.Types[1].transform.GetChild(1).gameObject;
    }

    void CreateCharacterMain()
    {
        GameObject CharacterMainPfb = CSPrefabMgr.f_instance.CreateUIGameObject("CharacterMain", Vector3.zero,
            m_goCharacterMainTran);
        CharacterMainPfb.transform.localEulerAngles = Vector3.zero;
        characterPanel = CharacterMainPfb.GetComponent<HeroCharacterPanel>();
        // The character panel gets the shared title text, title image and post view button, and
        // basicPanel gets the character panel's object, so this must run before either uses those
        // fields.
        characterPanel.Tit = m_bgTit;
        characterPanel.BgTitImg = m_bgImage;
        characterPanel.PostViewBtn = m_PostViewBtn;
        propertyPanel = characterPanel.m_Property;
        // The property panel is taken from the character panel, so it exists only after the
        // CharacterMain prefab has been created.
        propertyPanel.RedPoint = msgPanel.Types[3].transform.GetChild(1).gameObject;
        basicPanel.m_goCharacter = characterPanel.gameObject;
    }

    void CreateCharacterEquip()
    {
        GameObject equipPanelPfb = CSPrefabMgr.f_instance.CreateUIGameObject("CharacterEquip", Vector3.zero,
            m_goCharacterEquipTran);
        equipPanelPfb.transform.localEulerAngles = Vector3.zero;
    }

    void CreateHeroWeaponPanel()
    {
        //兵器界面
        GameObject heroWeaponPanel = CSPrefabMgr.f_instance.CreateUIGameObject("HeroWeaponPanel",
            new Vector3(-398.5f, 53.1f, 0), m_goHeroWeaponPanelTran);
        // The weapon panel is placed at a fixed local offset under its parent; the up-star panel
        // below is created at its own offset.
        weaponPanel = heroWeaponPanel.GetComponent<HeroWeaponPanel>();
        //升星界面
        CSPrefabMgr.f_instance.CreateUIGameObject("HeroWeaponUpStarPanel", new Vector3(379, 20.5f, 0),
            m_goHeroWeaponUpStarTran);
        // Reads the up-star panel's static instance right after creating its prefab, so that
        // instance must be set by the time CreateUIGameObject returns.
        HeroWeaponUpStarPanel.f_instance.m_RedPointObj = msgPanel.Types[6].transform.GetChild(1).gameObject;
        //获得兵器界面
        CSPrefabMgr.f_instance.CreateUIGameObject("HeroWeaponAcquirePanel", Vector3.zero, gameObject.transform);
    }

    /// <summary>
    /// Registers the basic panel's close button and then the message panel's close button with the
    /// back-button handler.
    /// </summary>
    public void SceneChangedIn()
    {
        BaseData.GetInst().SetBackBtnFun(basicPanel.CloseBtn);
        BaseData.GetInst().SetBackBtnFun(msgPanel.CloseBtn);
    }

    /// <summary>
    /// Returns this panel's root transform to the UI pool.
    /// </summary>
    public void PreSceneChangeOut()
    {
        SCR_UIPool.GetInst().ReturnPanel(m_Transform);
    }

    /// <summary>
    /// Does the same as PreSceneChangeOut.
    /// </summary>
    public void PreSceneChangeOutEx()
    {
        SCR_UIPool.GetInst().ReturnPanel(m_Transform);
    }

    /// <summary>
    /// Every assignment, even of the current value, runs AssignItem; writing pType directly changes
    /// the type without switching panels.
    /// </summary>
    public PanelType panelType
    {
        get { return pType; }
        set
        {
            pType = value;
            AssignItem();
        }
    }

    /// <summary>
    /// Activates the Character object, then dispatches on the new type; only the tab cases that set
    /// typePanelStr are remembered for LoadMessage.
    /// </summary>
    private void AssignItem()
    {
        Character.gameObject.SetActive(true);
        switch (panelType)
        {
            case PanelType.Basic:
                LoadBasic();
                break;
            case PanelType.Message:
                LoadMessage();
                break;
            case PanelType.GoverPost:
                typePanelStr = PanelType.GoverPost.ToString();
                LoadPost();
                break;
            case PanelType.Skill:
                typePanelStr = PanelType.Skill.ToString();
                LoadSkill();
                break;
            case PanelType.Achieve:
                typePanelStr = PanelType.Achieve.ToString();
                LoadAchieve();
                break;
            case PanelType.Weapon:
                typePanelStr = PanelType.Weapon.ToString();
                LoadWeapon();
                break;
            case PanelType.Equip:
                LoadEquip();
                break;
            case PanelType.PostTool:
                LoadPostTool();
                break;
            case PanelType.Tactics:
                typePanelStr = PanelType.Tactics.ToString();
                LoadTactics();
                break;
            case PanelType.Collection:
                LoadCollection();
                break;
            case PanelType.ContactRect:
                typePanelStr = PanelType.ContactRect.ToString();
                LoadContactRect();
                break;
        }
    }

    /// <summary>
    /// Closes every sub-panel and re-enables the loader's mask. With CloseAch set to false the
    /// achievement panel is opened instead of closed, so it stays visible over the otherwise empty
    /// screen.
    /// </summary>
    public void Close(bool CloseAch = true)
    {
        basicPanel.Close();
        characterPanel.Close();
        msgPanel.Close();
        postPanel.Close();
        skillPanel.Close();
        contactRect.Close();
        RightContatRect.SetActive(false);
        m_tacticsPanel.Close();
        m_TacticsPanel.gameObject.SetActive(false);
        weaponPanel.Close();
        HeroPostToolPanel.GetInst().Close();
        HeroEquipPanel.GetInst().Close();
        if (CloseAch)
        {
            achievePanel.Close();
        }
        else
        {
            achievePanel.Open();
        }
        RightHeroItem.Close();
        ShowHeroSceneLoader.f_instance.m_Mask.SetActive(true);
    }


    /// <summary>
    /// Shows the basic list with false passed to Open and hides every detail panel, including the
    /// message panel's back button and background.
    /// </summary>
    private void LoadBasic()
    {
        basicPanel.Open(false);
        characterPanel.Close();
        msgPanel.Close();
        msgPanel.BackBtnAndBg.SetActive(false);
        postPanel.Close();
        skillPanel.Close();
        contactRect.Close();
        RightContatRect.SetActive(false);
        m_tacticsPanel.Close();
        m_TacticsPanel.gameObject.SetActive(false);
        HeroEquipPanel.GetInst().Close();
        achievePanel.Close();
        weaponPanel.Close();
    }

    /// <summary>
    /// Opens the message and character panels and then reopens whichever secondary tab typePanelStr
    /// remembers. With no remembered tab, the result depends on HeroMsgPanel.fromType; values other
    /// than Basic and NotGet leave the post and achievement panels as they were.
    /// </summary>
    private void LoadMessage()
    {
        msgPanel.Open();
        characterPanel.Open();
        weaponPanel.Close();
        m_isTwoPanel = true;
        MainHeroListScene.f_instance.ScrollViewMask.gameObject.SetActive(false);
        if (typePanelStr == PanelType.Skill.ToString())
        {
            LoadSkill();
        }
        else if (typePanelStr == PanelType.Achieve.ToString())
        {
            LoadAchieve();
        }
        else if (typePanelStr == PanelType.Tactics.ToString())
        {
            LoadTactics();
        }
        else if (typePanelStr == PanelType.ContactRect.ToString())
        {
            LoadContactRect();
        }
        else if (typePanelStr == PanelType.Weapon.ToString())
        {
            LoadWeapon();
        }
        else
        {
            skillPanel.Close();
            contactRect.Close();
            RightContatRect.SetActive(false);
            m_tacticsPanel.Close();
            m_TacticsPanel.gameObject.SetActive(false);
            if (HeroMsgPanel.fromType == HeroMsgPanel.FromType.Basic)
            {
                postPanel.Open();
                // The left panel's x shows whether it is slid out: LeftHide starts at -480 and
                // LeftDisplay at 0, so after a hide tween x is below -300 and the achievement
                // panel stays closed.
                if (LeftMsgPanel.GetComponent<RectTransform>().localPosition.x < -300f)
                {
                    achievePanel.Close();
                }
                else
                {
                    achievePanel.Open();
                }
                RightHeroItem.Close();
            }
            else if (HeroMsgPanel.fromType == HeroMsgPanel.FromType.NotGet)
            {
                postPanel.Close();
                achievePanel.Close();
            }
        }
    }

    /// <summary>
    /// postPanel.Open runs twice on the Basic path, so the end state is post and achievement panels
    /// open for Basic and both closed for every other fromType.
    /// </summary>
    private void LoadPost()
    {
        weaponPanel.Close();
        postPanel.Open();
        characterPanel.Open();
        skillPanel.Close();
        contactRect.Close();
        RightContatRect.SetActive(false);
        m_tacticsPanel.Close();
        HeroEquipPanel.GetInst().Close();
        m_TacticsPanel.gameObject.SetActive(false);
        if (HeroMsgPanel.fromType == HeroMsgPanel.FromType.Basic)
        {
            postPanel.Open();
            achievePanel.Open();
        }
        else
        {
            postPanel.Close();
            achievePanel.Close();
        }
    }

    /// <summary>
    /// For heroes from the Basic source the post and achievement panels show and RightHeroItem
    /// hides; for any other source this is reversed. TypeCtrl on msgPanel runs after that choice.
    /// </summary>
    public void LoadSkill()
    {
        weaponPanel.Close();
        characterPanel.Close();
        skillPanel.Open();
        contactRect.Close();
        RightContatRect.SetActive(false);
        HeroEquipPanel.GetInst().Close();
        if (HeroMsgPanel.fromType == HeroMsgPanel.FromType.Basic)
        {
            postPanel.Open();
            achievePanel.Open();
            RightHeroItem.Close();
        }
        else
        {
            postPanel.Close();
            achievePanel.Close();
            RightHeroItem.Open();
        }
        msgPanel.TypeCtrl();
        m_tacticsPanel.Close();
        m_TacticsPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows both halves of the contact rect, the part inside the prefab and the RightPart moved
    /// out in CreateContactRect, and keeps the achievement panel open.
    /// </summary>
    public void LoadContactRect()
    {
        characterPanel.Close();
        skillPanel.Close();
        RightContatRect.SetActive(true);
        contactRect.Open();
        postPanel.Close();
        HeroEquipPanel.GetInst().Close();
        achievePanel.Open();
        m_tacticsPanel.Close();
        m_TacticsPanel.gameObject.SetActive(false);
        RightHeroItem.Close();
        weaponPanel.Close();
    }

    /// <summary>
    /// Opens the post and achievement panels together and closes every other tab panel.
    /// </summary>
    void LoadAchieve()
    {
        characterPanel.Close();
        postPanel.Open();
        skillPanel.Close();
        achievePanel.Open();
        contactRect.Close();
        RightContatRect.SetActive(false);
        HeroEquipPanel.GetInst().Close();
        m_tacticsPanel.Close();
        m_TacticsPanel.gameObject.SetActive(false);
        RightHeroItem.Close();
        weaponPanel.Close();
    }

    /// <summary>
    /// Opens only the equip panel in Normal mode and closes nothing.
    /// </summary>
    void LoadEquip()
    {
        HeroEquipPanel.GetInst().Open(HeroEquipPanel.openType.Normal);
    }

    /// <summary>
    /// Besides closing the other tabs, hides the post panel's equip part and the message panel's
    /// background parent before opening the weapon panel with true.
    /// </summary>
    void LoadWeapon()
    {
        skillPanel.Close();
        contactRect.Close();
        characterPanel.Close();
        postPanel.Close();
        postPanel.m_csHeroEquip.Close();
        achievePanel.Close();
        msgPanel._goBackgroundParent.SetActive(false);
        weaponPanel.Open(true);
        m_tacticsPanel.Close();
        contactRect.Close();
        RightContatRect.SetActive(false);
        m_TacticsPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Places the post tool panel at y -29. Example: fromType LevelLack closes the equip panel and
    /// keeps x at 0; otherwise the equip panel opens in Normal mode and, if its OpenType is then
    /// neither Nominate nor Equiped, x becomes -218.
    /// </summary>
    void LoadPostTool()
    {
        HeroPostToolPanel.GetInst().Open();
        float PosX = 0f;
        if (HeroPostToolPanel.fromType == HeroPostToolPanel.FromType.LevelLack)
        {
            HeroEquipPanel.GetInst().Close();
        }
        else
        {
            HeroEquipPanel.GetInst().Open(HeroEquipPanel.openType.Normal);
            if (HeroEquipPanel.GetInst().OpenType != HeroEquipPanel.openType.Nominate &&
                HeroEquipPanel.GetInst().OpenType != HeroEquipPanel.openType.Equiped)
            {
                PosX = -218f;
            }
            else
            {
                PosX = 0f;
            }
        }
        HeroPostToolPanel.GetInst().transform.localPosition = new Vector3(PosX, -29f, 0f);
    }

    /// <summary>
    /// Besides showing the tactics container and panel, loads the selected hero's model through
    /// PerfabModelPosition and refreshes the tactics info values.
    /// </summary>
    private void LoadTactics()
    {
        m_TacticsPanel.gameObject.SetActive(true);
        m_tacticsPanel.Open();
        postPanel.Close();
        skillPanel.Close();
        contactRect.Close();
        RightContatRect.SetActive(false);
        characterPanel.Close();
        HeroEquipPanel.GetInst().Close();
        achievePanel.Open();
        RightHeroItem.Close();
        weaponPanel.Close();
        PerfabModelPosition();
        TacticsInfoPanel.f_instance.ChangeValues();
    }

    /// <summary>
    /// Like the other tabs, but also closes the tactics bag panel and leaves the achievement panel
    /// open.
    /// </summary>
    private void LoadCollection()
    {
        characterPanel.Close();
        achievePanel.Open();
        postPanel.Close();
        skillPanel.Close();
        contactRect.Close();
        RightContatRect.SetActive(false);
        m_tacticsPanel.Close();
        m_TacticsPanel.gameObject.SetActive(false);
        HeroEquipPanel.GetInst().Close();
        TacticsBagPanel.GetInst().Close();
        RightHeroItem.Close();
    }

    /// <summary>
    /// Rebuilds the screen for the hero and item held in EquipAcquire. For any fromType other than
    /// NotGet, it reopens the basic, message and character panels and picks a message tab from the
    /// item's type; NotGet shows the basic list and the acquire panel instead.
    /// </summary>
    public void ResetState()
    {
        if (HeroMsgPanel.fromType != HeroMsgPanel.FromType.NotGet)
        {
            basicPanel.Open(true);
            basicPanel.ChangeToHero(EquipAcquire.HeroId, false, 1);
            msgPanel.Open();
            characterPanel.Open();
            int itemType = ItemData.GetItemType(EquipAcquire.ItemId);
            // An item type of 5 switches to the Achieve tab, puts the equip panel in Acquire mode
            // with the item id and closes the character panel; any other type uses the Main tab
            // and Normal mode.
            if (itemType == 5)
            {
                msgPanel.type = HeroMsgPanel.MsgType.Achieve;
                achievePanel.Open();
                postPanel.Open();
                HeroEquipPanel.GetInst().OpenType = HeroEquipPanel.openType.Acquire;
                HeroEquipPanel.GetInst().AcquirePanel.SetData(EquipAcquire.ItemId);
                characterPanel.Close();
            }
            else
            {
                msgPanel.type = HeroMsgPanel.MsgType.Main;
                postPanel.Open();
                achievePanel.Open();
                HeroEquipPanel.GetInst().OpenType = HeroEquipPanel.openType.Normal;
            }
            // PostViewCtrl is a one-shot flag: the post view is linked to the character panel,
            // shown and filled, and the flag is cleared so a later reset does not show it again.
            if (EquipAcquire.PostViewCtrl)
            {
                GetInst().characterPanel.postViewRect = PostViewRect.GetInst();
                PostViewRect.GetInst().gameObject.SetActive(true);
                PostViewRect.GetInst().SetData();
                EquipAcquire.PostViewCtrl = false;
            }
            if (EquipAcquire.PrePostUpCtrl)
            {
                EquipAcquire.PrePostUpCtrl = false;
            }
            msgPanel.TypeCtrl();
            HeroPostToolPanel.GetInst().Open();
            basicPanel.ResfeshRedPoint();
        }
        else
        {
            basicPanel.Open(false);
            basicPanel.ChangeToHero(EquipAcquire.HeroId, false, 1);
            BasicAcquirePanel.GetInst().Open(true);
        }
    }

    /// <summary>
    /// Shows the differences between two sets of eight stats as floating text. Rises go to a blue
    /// block with an explicit plus sign; drops go to a red block, where the number carries its own
    /// minus; a zero difference is left out. Example: attack 100 to 120 and HP 500 to 480 give a
    /// blue line with the attack label and +20 and a red line with the HP label and -20.
    /// </summary>
    public static float ShowChangeMsg(HeroValues OldValues, HeroValues newValues, Vector3 Pos = default(Vector3),
        GameObject parent = null)
    {
        StringBuilder stringBuilder = new StringBuilder();
        StringBuilder stringBuilder2 = new StringBuilder();
        float result = 0f;
        float num = newValues.fAttack - OldValues.fAttack;
        float num2 = newValues.fDefence - OldValues.fDefence;
        // HP is stored as iHp and is converted to float for the difference like the other stats.
        float num3 = newValues.iHp - OldValues.iHp;
        float num4 = newValues.fForce - OldValues.fForce;
        float num5 = newValues.fResourcefulness - OldValues.fResourcefulness;
        float num6 = newValues.fRuleWorld - OldValues.fRuleWorld;
        float num7 = newValues.fPolity - OldValues.fPolity;
        float num8 = newValues.fCharm - OldValues.fCharm;
        if (num > 0f)
        {
            stringBuilder.AppendLine(string.Format("{1}+{0}", num, StrAttack));
        }
        else if (num < 0f)
        {
            stringBuilder2.AppendLine(string.Format("{1}{0}", num, StrAttack));
        }
        if (num2 > 0f)
        {
            stringBuilder.AppendLine(string.Format("{1}+{0}", num2, StrDefence));
        }
        else if (num2 < 0f)
        {
            stringBuilder2.AppendLine(string.Format("{1}{0}", num2, StrDefence));
        }
        if (num3 > 0f)
        {
            stringBuilder.AppendLine(string.Format("{1}+{0}", num3, StrHp));
        }
        else if (num3 < 0f)
        {
            stringBuilder2.AppendLine(string.Format("{1}{0}", num3, StrHp));
        }
        if (num4 > 0f)
        {
            stringBuilder.AppendLine(string.Format("{1}+{0}", num4, StrForce));
        }
        else if (num4 < 0f)
        {
            stringBuilder2.AppendLine(string.Format("{1}{0}", num4, StrForce));
        }
        if (num5 > 0f)
        {
            stringBuilder.AppendLine(string.Format("{1}+{0}", num5, StrResourceFulness));
        }
        else if (num5 < 0f)
        {
            stringBuilder2.AppendLine(string.Format("{1}{0}", num5, StrResourceFulness));
        }
        if (num6 > 0f)
        {
            stringBuilder.AppendLine(string.Format("{1}+{0}", num6, StrRuleWorld));
        }
        else if (num6 < 0f)
        {
            stringBuilder2.AppendLine(string.Format("{1}{0}", num6, StrRuleWorld));
        }
        if (num7 > 0f)
        {
            stringBuilder.AppendLine(string.Format("{1}+{0}", num7, StrPolity));
        }
        else if (num7 < 0f)
        {
            stringBuilder2.AppendLine(string.Format("{1}{0}", num7, StrPolity));
        }
        if (num8 > 0f)
        {
            stringBuilder.AppendLine(string.Format("{1}+{0}", num8, StrCharm));
        }
        else if (num8 < 0f)
        {
            stringBuilder2.AppendLine(string.Format("{1}{0}", num8, StrCharm));
        }
        // The blue effect is shown even when no stat rose. The method returns 0.5 when nothing
        // dropped and 0.2 when the red block is shown.
        result = 0.5f;
        // A Pos of Vector3.zero, whether passed or defaulted, means the fixed offset (-125, -40,
        // 0), and a null parent means the HeroListPanel2nd object.
        SCR_TextEffect.f_instance.ShowTextEffect(stringBuilder.ToString(),
            (!(Pos == Vector3.zero)) ? Pos : new Vector3(-125, -40, 0),
            (!(parent == null)) ? parent : HeroListPanel2nd.GetInst().gameObject, ETextColor.e_Blue);
        if (stringBuilder2.Length > 0)
        {
            result = 0.2f;
            SCR_TextEffect.f_instance.ShowTextEffect(stringBuilder2.ToString(),
                (!(Pos == Vector3.zero)) ? Pos : new Vector3(-125, -40, 0),
                (!(parent == null)) ? parent : HeroListPanel2nd.GetInst().gameObject, ETextColor.e_Red);
        }
        return result;
    }

    /// <summary>
    /// Reads indexes 0 to 7 in the same stat order as the other overload, so both arrays need at
    /// least eight elements. Only rises are listed, in green, and the method always returns 1.
    /// </summary>
    public static float ShowChangeMsg(float[] oldValues, float[] newValues, Vector3 pos, GameObject parent = null)
    {
        string msg = string.Empty;
        float result = 1f;
        float num = newValues[0] - oldValues[0];
        float num2 = newValues[1] - oldValues[1];
        float num3 = newValues[2] - oldValues[2];
        float num4 = newValues[3] - oldValues[3];
        float num5 = newValues[4] - oldValues[4];
        float num6 = newValues[5] - oldValues[5];
        float num7 = newValues[6] - oldValues[6];
        float num8 = newValues[7] - oldValues[7];
        StringBuilder stringBuilder = new StringBuilder();
        if (num > 0f)
        {
            stringBuilder.AppendLine(string.Format("{1}+{0}", num, StrAttack));
        }
        if (num2 > 0f)
        {
            stringBuilder.AppendLine(string.Format("{1}+{0}", num2, StrDefence));
        }
        if (num3 > 0f)
        {
            stringBuilder.AppendLine(string.Format("{1}+{0}", num3, StrHp));
        }
        if (num4 > 0f)
        {
            stringBuilder.AppendLine(string.Format("{1}+{0}", num4, StrForce));
        }
        if (num5 > 0f)
        {
            stringBuilder.AppendLine(string.Format("{1}+{0}", num5, StrResourceFulness));
        }
        if (num6 > 0f)
        {
            stringBuilder.AppendLine(string.Format("{1}+{0}", num6, StrRuleWorld));
        }
        if (num7 > 0f)
        {
            stringBuilder.AppendLine(string.Format("{1}+{0}", num7, StrPolity));
        }
        if (num8 > 0f)
        {
            stringBuilder.AppendLine(string.Format("{1}+{0}", num8, StrCharm));
        }
        // This effect always uses HeroListPanel2nd as parent, whatever parent was passed; only the
        // second call uses the parent argument.
        SCR_TextEffect.f_instance.ShowTextEffect(stringBuilder.ToString(), pos,
            HeroListPanel2nd.GetInst().gameObject, ETextColor.e_green);
        SCR_TextEffect.f_instance.ShowTextEffect(msg, pos,
            (!(parent == null)) ? parent : HeroListPanel2nd.GetInst().gameObject, ETextColor.e_green, 1f);
        return result;
    }

    /// <summary>
    /// Returns two identical copies of the transform's local x and y with z set to 0.
    /// </summary>
    public static Vector3[] CalcPos(Transform transform)
    {
        Vector3[] array = new Vector3[2];
        Vector3 localPosition = transform.localPosition;
        array[0] = new Vector3(localPosition.x, localPosition.y, 0f);
        array[1] = new Vector3(localPosition.x, localPosition.y, 0f);
        return array;
    }

    /// <summary>
    /// Applies only when the screen is wider than the reference: half the extra width pushes the
    /// right positions further right and the left positions further left. Example: widths 1500 and
    /// 1280 give 110, so RightDisplay x goes from -67 to 43, RightHide from 360 to 470, LeftDisplay
    /// from 0 to -110 and LeftHide from -480 to -590.
    /// </summary>
    private void ResetPoint()
    {
        Vector2 screenSize = SCR_ScreenFit.GetInst().ScreenSize;
        Vector2 referenceScreenSize = SCR_ScreenFit.GetInst().ReferenceScreenSize;
        if (screenSize.x > referenceScreenSize.x)
        {
            RightDisplay = new Vector3(RightDisplay.x + (screenSize.x - referenceScreenSize.x)/ 2f, RightDisplay.y, 0f);
            RightHide = new Vector3(RightHide.x + (screenSize.x - referenceScreenSize.x) / 2f, RightHide.y, 0f);
            LeftDisplay = new Vector3(LeftDisplay.x - (screenSize.x - referenceScreenSize.x) / 2f, LeftDisplay.y, 0f);
            LeftHide = new Vector3(LeftHide.x - (screenSize.x - referenceScreenSize.x) / 2f, LeftHide.y, 0f);
        }
    }

    /// <summary>
    /// Slides both side panels into view over 0.5 seconds. On the weapon tab the up-star panel is
    /// shown again, and any pending CloseWeaponPanel is cancelled so an earlier hide cannot switch
    /// it off after the slide-in.
    /// </summary>
    public void NormalHeroUIAnimator()
    {
        msgPanel.GetComponent<RectTransform>().DOLocalMove(RightDisplay, 0.5f);
        LeftMsgPanel.GetComponent<RectTransform>().DOLocalMove(LeftDisplay, 0.5f);
        if (panelType != PanelType.Weapon && typePanelStr != PanelType.Weapon.ToString())
        {
            GetInst().achievePanel.Open();
        }
        if (typePanelStr == PanelType.Weapon.ToString())
        {
            m_goHeroWeaponUpStarTran.gameObject.SetActive(true);
        }
        CancelInvoke("CloseWeaponPanel");
    }

    /// <summary>
    /// Hides the achievement panel at once and slides both side panels out; ClickUINum is not
    /// changed.
    /// </summary>
    public void NotHeroUIAnimator()
    {
        GetInst().achievePanel.gameObject.SetActive(false);
        msgPanel.GetComponent<RectTransform>().DOLocalMove(RightHide, 0.5f);
        LeftMsgPanel.GetComponent<RectTransform>().DOLocalMove(LeftHide, 0.5f);
    }

    /// <summary>
    /// Called only by name through Invoke and CancelInvoke, so renaming it breaks those string
    /// lookups.
    /// </summary>
    private void CloseWeaponPanel()
    {
        m_goHeroWeaponUpStarTran.gameObject.SetActive(false);
    }

    /// <summary>
    /// Slides both side panels in without touching the achievement or weapon panels.
    /// </summary>
    public void CanGetHeroUIAnimator()
    {
        msgPanel.GetComponent<RectTransform>().DOLocalMove(RightDisplay, 0.5f);
        LeftMsgPanel.GetComponent<RectTransform>().DOLocalMove(LeftDisplay, 0.5f);
    }

    /// <summary>
    /// Each click increments the counter. Example: from Start's 1, the first click gives 2 and
    /// hides, the second gives 3 and shows. On a show, a Normal hero gets the achievement panel
    /// back unless the weapon tab is active, and any other hero type keeps it hidden.
    /// </summary>
    private void ClickUIAnimator(GameObject go)
    {
        ClickUINum++;
        if (ClickUINum%2 == 0)
        {
            GetInst().achievePanel.gameObject.SetActive(false);
            msgPanel.GetComponent<RectTransform>().DOLocalMove(RightHide, 0.5f);
            LeftMsgPanel.GetComponent<RectTransform>().DOLocalMove(LeftHide, 0.5f);
            if (typePanelStr == PanelType.Weapon.ToString())
            {
                // Hides the up-star panel after 0.45 seconds, just before the 0.5-second slide-out
                // finishes; a show click within that time cancels it.
                Invoke("CloseWeaponPanel", 0.45f);
            }
        }
        else if (HeroBasicPanel.ClickedOne.heroType == HeroItem.HeroType.Normal)
        {
            if (panelType != PanelType.Weapon && typePanelStr != PanelType.Weapon.ToString())
            {
                GetInst().achievePanel.gameObject.SetActive(true);
            }
            msgPanel.GetComponent<RectTransform>().DOLocalMove(RightDisplay, 0.5f);
            LeftMsgPanel.GetComponent<RectTransform>().DOLocalMove(LeftDisplay, 0.5f);
            if (typePanelStr == PanelType.Weapon.ToString())
            {
                m_goHeroWeaponUpStarTran.gameObject.SetActive(true);
            }
            CancelInvoke("CloseWeaponPanel");
        }
        else
        {
            GetInst().achievePanel.gameObject.SetActive(false);
            msgPanel.GetComponent<RectTransform>().DOLocalMove(RightDisplay, 0.5f);
            LeftMsgPanel.GetComponent<RectTransform>().DOLocalMove(LeftDisplay, 0.5f);
            if (typePanelStr == PanelType.Weapon.ToString())
            {
                m_goHeroWeaponUpStarTran.gameObject.SetActive(true);
            }
            CancelInvoke("CloseWeaponPanel");
        }
    }

    /// <summary>
    /// Loads the selected hero's model into the slot for its kind string: 单兵, 火炮 or 战车, and 支援 each
    /// have their own slot and parent. A slot is reloaded when it is empty or the path has changed.
    /// Passing true to DesAllModel keeps the loader's masks as they are, and a kind outside these
    /// strings loads nothing.
    /// </summary>
    public void PerfabModelPosition()
    {
        if (pathPrefadStr != HeroBasicPanel.ClickedOne.info.sNewPerfabPaht)
        {
            DesAllModel(true);
        }
        GetInst().characterPanel.ShowHeroTit();
        if (HeroBasicPanel.ClickedOne.info.m_sKind == "单兵")
        {
            if (DanbingModel == null || pathPrefadStr != HeroBasicPanel.ClickedOne.info.sNewPerfabPaht)
            {
                // The path is recorded when the load starts, not when it finishes.
                pathPrefadStr = HeroBasicPanel.ClickedOne.info.sNewPerfabPaht;
                StartCoroutine(
                    CSPrefabMgr.f_instance.AsyncCreateGameObjectByPath(HeroBasicPanel.ClickedOne.info.sNewPerfabPaht,
                        delegate(GameObject go)
                        {
                            // Destroys whatever model this slot already holds before taking the
                            // new one, so only the latest loaded object stays in the slot.
                            if (DanbingModel != null)
                            {
                                Destroy(DanbingModel);
                            }
                            // The scale is read before SetParent, which by default keeps world
                            // scale and would change localScale; writing it back keeps the
                            // prefab's own scale under the new parent.
                            Vector3 localScale = go.transform.localScale;
                            DanbingModel = go;
                            if (DanbingModel != null)
                            {
                                Transform showDanBing = MainHeroListScene.f_instance.ShowHuman;
                                DanbingModel.transform.SetParent(showDanBing);
                                DanbingModel.transform.localPosition = Vector3.zero;
                                DanbingModel.transform.localScale = new Vector3(localScale.x, localScale.y,
                                    localScale.z);
                                DanbingModel.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
                            }
                        }));
            }
        }
        else if (HeroBasicPanel.ClickedOne.info.m_sKind == "火炮" || HeroBasicPanel.ClickedOne.info.m_sKind == "战车")
        {
            // 火炮 and 战车 share the tank slot and the ShowTank parent, and follow the same load
            // steps as the 单兵 branch.
            if (TankModel == null || pathPrefadStr != HeroBasicPanel.ClickedOne.info.sNewPerfabPaht)
            {
                pathPrefadStr = HeroBasicPanel.ClickedOne.info.sNewPerfabPaht;
                StartCoroutine(
                    CSPrefabMgr.f_instance.AsyncCreateGameObjectByPath(HeroBasicPanel.ClickedOne.info.sNewPerfabPaht,
                        delegate(GameObject go)
                        {
                            if (TankModel != null)
                            {
                                Destroy(TankModel);
                            }
                            TankModel = go;
                            if (TankModel != null)
                            {
                                Vector3 localScale = go.transform.localScale;
                                Transform showtank = MainHeroListScene.f_instance.ShowTank;
                                TankModel.transform.SetParent(showtank);
                                TankModel.transform.localPosition = Vector3.zero;
                                TankModel.transform.localScale = new Vector3(localScale.x, localScale.y, localScale.z);
                                TankModel.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
                            }
                        }));
            }
        }
        else if (HeroBasicPanel.ClickedOne.info.m_sKind == "支援")
        {
            // 支援 uses its own slot and the ShowZhiyuan parent, with the same load steps.
            if (ZhiyuanModel == null || pathPrefadStr != HeroBasicPanel.ClickedOne.info.sNewPerfabPaht)
            {
                pathPrefadStr = HeroBasicPanel.ClickedOne.info.sNewPerfabPaht;
                StartCoroutine(
                    CSPrefabMgr.f_instance.AsyncCreateGameObjectByPath(HeroBasicPanel.ClickedOne.info.sNewPerfabPaht,
                        delegate(GameObject go)
                        {
                            if (ZhiyuanModel != null)
                            {
                                Destroy(ZhiyuanModel);
                            }
                            ZhiyuanModel = go;
                            if (ZhiyuanModel != null)
                            {
                                Vector3 localScale = go.transform.localScale;
                                Transform showzhiyuan = MainHeroListScene.f_instance.ShowZhiyuan;
                                ZhiyuanModel.transform.SetParent(showzhiyuan);
                                ZhiyuanModel.transform.localPosition = Vector3.zero;
                                ZhiyuanModel.transform.localScale = new Vector3(localScale.x, localScale.y,
                                    localScale.z);
                                ZhiyuanModel.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
                            }
                        }));
            }
        }
    }

    /// <summary>
    /// Destroys each loaded model; the fields are not cleared, but Unity's null check reports a
    /// destroyed object as null. With isHideMask set to true the method returns before touching the
    /// three loader masks, and with the default false it turns them off.
    /// </summary>
    public void DesAllModel(bool isHideMask = false)
    {
        if (DanbingModel != null)
        {
            Destroy(DanbingModel);
        }
        if (TankModel != null)
        {
            Destroy(TankModel);
        }
        if (ZhiyuanModel != null)
        {
            Destroy(ZhiyuanModel);
        }
        if (isHideMask) return;
        ShowHeroSceneLoader.f_instance.ZhanCheMask.SetActive(false);
        ShowHeroSceneLoader.f_instance.ZhiyuanMask.SetActive(false);
        ShowHeroSceneLoader.f_instance.DanBingMask.SetActive(false);
    }
}
