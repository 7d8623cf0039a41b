/*
 * Shows the hero selected in HeroBasicPanel.ClickedOne: its title, level, experience bar and text,
 * combat power string and a unit-type icon. Open activates the panel, registers it with
 * MainBackBtn and calls SetData. SetData caches the hero's info, refreshes the experience and
 * title fields, loads the type icon and asks HeroListPanel to place the model. After SetData, Open
 * opens the shared property panel. Awake keeps the panel hidden until Open, and Start wires the
 * PostViewBtn button to open postViewRect.
 */
using Assets.Code.Load;
using GameLogic;
using GameLogic.Load;

using UnityEngine;
using UnityEngine.UI;
using Assets.Code.UI.Common;
/// <summary>
///     英雄信息展示Panel
/// </summary>
public class HeroCharacterPanel : MonoBehaviour
{
    #region 组件

    public Text Tit;
    public Image BgTitImg;
    public Text PostName;
    public Text LevelVal;
    /// <summary>
    /// A plain string, not a UI Text; ExpSet fills it with the combat power computed by
    /// HeroChoice.CalcFightingCapacity.
    /// </summary>
    public string AtkVal;

    public Text ExpVal;
    public Image City;

    public Image CharacterIconImg;
    public HeroPropertyPanel m_Property;

    public Slider ExpBar;
    public GameObject PostViewBtn;
    public GameObject BottomObj;
    public GameObject CharacterIconObj;
    public Image Postbg;
    public Image PostTit;
    public GameObject TopLeft;
    public GameObject BottomRight;

    /// <summary>
    /// 特效位置
    /// </summary>
    public Transform Pos;

    public GameObject UpEf;
    public GameObject UpUIEffect;


    #endregion

    public PostViewRect postViewRect;
    private GameObject originalModel;
    private int isClickCharacter;
    private HeroInfo heroInfo;
    /// <summary>
    /// When true, the title is the star title followed by the hero name; otherwise it is the name
    /// alone.
    /// </summary>
    private bool isNormal;
    /// <summary>
    /// Makes the body of SetModelScreen run at most once per instance.
    /// </summary>
    private bool isSetAnchor;


    private void Awake()
    {
        // Hidden from the start so nothing shows until Open activates it.
        gameObject.SetActive(false);
        UpUIEffect.gameObject.SetActive(false);
    }

    private void Start()
    {
        isClickCharacter = 1;
        EventTriggerListener.Get(PostViewBtn).onClick = OnPostViewClick;
    }


    private void SetModelScreen()
    {
        if (!isSetAnchor)
        {
            
            isSetAnchor = true;
        }
    }

    private void OnExpAddClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        HeroListPanel.GetInst().msgPanel.Type = 3;
    }

    private void OnPostViewClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        CSUISkipMgr.f_instance.BeginSaveUIState();
        postViewRect.Open();
    }

    /// <summary>
    ///     准备主角基础数据以便调用
    /// </summary>
    public void SetData()
    {
        ResetData();
        // ClickedOne is read without a null check here, so it must be set before Open or SetData
        // is called.
        heroInfo = HeroBasicPanel.ClickedOne.info;
        ExpSet();
        SpacingCtrl();
        if (City != null)
        {
            City.gameObject.SetActive(true);
            // City and BgTitImg both get the same sprite path from CityType.
            City.sprite = CSLoadAtlas.f_instance.LoadSprite(CityType(heroInfo.m_sKind));
        }
        BgTitImg.sprite = CSLoadAtlas.f_instance.LoadSprite(CityType(heroInfo.m_sKind));
        BottomObj.gameObject.SetActive(true);
        HeroListPanel.GetInst().PerfabModelPosition();
    }

    /// <summary>
    ///  经验条、战力处理
    /// </summary>
    public void ExpSet(bool isRefresh = true)
    {
        if (HeroBasicPanel.ClickedOne == null || HeroBasicPanel.ClickedOne.info == null)
        {
            return;
        }
        // With isRefresh false, the cached heroInfo is kept unless nothing has been cached yet.
        if (isRefresh || heroInfo == null)
        {
            heroInfo = HeroBasicPanel.ClickedOne.info;
        }
        AtkVal = HeroChoice.CalcFightingCapacity(heroInfo, 1).ToString();
        LevelVal.text = heroInfo.iLevel.ToString();
        var exp = HeroData.HeroLimitExp(heroInfo.iLevel);
        ExpVal.text = string.Format("{0}/{1}", heroInfo.fExp, exp);
        // Multiplying by 1f gives a fractional bar value. For example, fExp 50 with a level limit
        // of 200 shows "50/200" and a bar at 0.25.
        ExpBar.value = heroInfo.fExp * 1f / exp;
        Tit.text = isNormal ?  string.Format("{0}{1}", HeroBasicPanel.ClickedOne.info.sStarTitle, HeroBasicPanel.ClickedOne.info.sHeroName) : HeroBasicPanel.ClickedOne.info.sHeroName;
        StarCtrl();
    }

    private void SpacingCtrl()
    {
        
    }

    public void StarCtrl()
    {
        // Only fills heroInfo when it is still empty; an existing cached value is not replaced.
        if (heroInfo == null)
        {
            heroInfo = HeroBasicPanel.ClickedOne.info;
        }
    }

    public void LoadModel()
    {
    }

    public void DestoryModel()
    {
    }

    public void Open()
    {
      
        var postbg = GetComponent<Image>();
        HeroListPanel.GetInst().msgPanel.isCanBack = true;
        gameObject.SetActive(true);
        MainBackBtn.f_instance.OpenMainBackButton(gameObject);
        // Order: the one-time SetModelScreen runs first, then the data fill, then InitShow, then
        // the property panel.
        SetModelScreen();
            SetData();
            InitShow();
            HeroListPanel.GetInst().propertyPanel.Open();

    }

    void InitShow()
    {
    }
    private void ResetData()
    {
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    ///     判断英雄属于哪个兵种
    /// </summary>
    public string CityType(string m_sKind)
    {
        // Only "单兵" maps to the BB icon; every other kind, including unknown text or null, gets
        // the TK icon.
        if (m_sKind == "单兵") return "BattleUI/BB_tubiao";
        if (m_sKind == "火炮") return "BattleUI/TK_tubiao";
        if (m_sKind == "战车") return "BattleUI/TK_tubiao";
        if (m_sKind == "支援") return "BattleUI/TK_tubiao";
        return "BattleUI/TK_tubiao";
    }

    #region 生成选中的主角的Model

    /// <summary>
    ///     生成主角模型
    /// </summary>
    private void CreateModel(Transform ParentTransform)
    {
        // Loading is asynchronous, and CreateModelLater receives the created object once it is
        // ready.
        CSPrefabMgr.f_instance.AsyncCreateGameObjectByPath(HeroBasicPanel.ClickedOne.info.sNewPerfabPaht,
            CreateModelLater);
    }

    /// <summary>
    ///     加载主角模型
    /// </summary>
    private void CreateModelLater(GameObject go)
    {
    }

    #endregion


    #region 背景设置

    public void ShowHeroTit()
    {
        // Reads ClickedOne directly rather than the cached heroInfo, so it reflects the current
        // selection even before SetData.
        BgTitImg.sprite = CSLoadAtlas.f_instance.LoadSprite(CityType(HeroBasicPanel.ClickedOne.info.m_sKind));
        Tit.text = isNormal ? string.Format("{0}{1}", HeroBasicPanel.ClickedOne.info.sStarTitle, HeroBasicPanel.ClickedOne.info.sHeroName) : HeroBasicPanel.ClickedOne.info.sHeroName;
    }


    #endregion
}
