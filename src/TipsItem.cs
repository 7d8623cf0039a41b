/*
 * Shows a tooltip while a UI element is held. Pointer events set a flag, Update times the press
 * and on the first frame with elapsed time asks TipsManager to show the tip, and release hides it
 * and re-arms. GetTipsData builds the tip content lazily, according to the kind and ids set by
 * InitData, from config tables or hero and item data. That content stays cached until InitData
 * runs again. PerItem and ResItem hold the UI widgets that hero and resource tip panels fill in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Extra fields for resource and item tips; InitProp copies them from item info, while Special tips
/// leave them at 0.
/// </summary>
public class ResTipsData : TipsData
{
    public int iType = 0;
    public int iPrice = 0;
    public int iHaveNum = 0;
    public int iNeedLevel = 0;
    public int iFormatIndex = 0;
}
public class TipsItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Chooses which branch of GetTipsData builds the content; kinds not handled there yield null
    /// tip data.
    /// </summary>
    public Enum_Tips m_TipsType;
    [SerializeField]
    private int m_Id = 0;
    /// <summary>
    /// Read only by InitPassHero, where 0 to 4 pick the config table holding the pass row; any
    /// other value uses an empty row.
    /// </summary>
    [SerializeField]
    private int m_Type = 0;
    /// <summary>
    /// Key of the pass row looked up in the table chosen by m_Type.
    /// </summary>
    [SerializeField]
    private int m_PassId = 0;

    /// <summary>
    /// Cached content for the hero kinds; null means it has not been built yet.
    /// </summary>
    private PerTipsData _perItem = null;
    /// <summary>
    /// Cached content for PropItems and Special tips; null means it has not been built yet.
    /// </summary>
    private ResTipsData _resItem = null;
    /// <summary>
    /// Makes ShowTips fire once per press; Update clears it after showing and OnPointerUp sets it
    /// again.
    /// </summary>
    bool bShowTips = true;
    bool bPointerDown = false;
    float fPointerDownTime = 0;
    private void Awake()
    {

    }

    /// <summary>
    /// Clears both caches so the next GetTipsData rebuilds content for the new ids; call it before
    /// InitByHeroData, since it would discard what that method fills in.
    /// </summary>
    public void InitData(Enum_Tips TipsType, int Id, int battleType = 0, int passId = 0)
    {
        m_TipsType = TipsType;
        m_Id = Id;
        m_Type = battleType;
        m_PassId = passId;
        _resItem = null;
        _perItem = null;
    }

    /// <summary>
    /// Fills the hero cache from given values instead of a lookup, so a later GetTipsData for a
    /// hero kind returns these and skips its Init method; only name, icon and description come from
    /// Hero_Common.
    /// </summary>
    public void InitByHeroData(int iId, int iLv, int iQuality, int iStarLv)
    {
        _perItem = new PerTipsData();
        _perItem.iQuality = iQuality;
        _perItem.iStarLevel = iStarLv;
        _perItem.iLevel = iLv;
        _perItem.sIconBg = HeroData.QualityColor(_perItem.iQuality);
        _perItem.sText = ConfigData.GetValue("Hero_Common", iId.ToString(), "Notation");
        _perItem.sIconName = ConfigData.GetValue("Hero_Common", iId.ToString(), "Icon");
        _perItem.sName = ConfigData.GetValue("Hero_Common", iId.ToString(), "HeroName");
    }

    /// <summary>
    /// Each kind builds its object on the first request and returns the same cached object
    /// afterwards until InitData resets it.
    /// </summary>
    public TipsData GetTipsData()
    {
        switch (m_TipsType)
        {
            case Enum_Tips.PassHero:
                if (_perItem == null)
                {
                    InitPassHero();
                }
                return _perItem;
            case Enum_Tips.OtherHero:
                if (_perItem == null)
                {
                    InitOtherHero();
                }
                return _perItem;
            case Enum_Tips.FetterHero:
                if (_perItem == null)
                {
                    InitFetterHero();
                }
                return _perItem;
            case Enum_Tips.PropItems:
                if (_resItem == null)
                {
                    InitProp();
                }
                return _resItem;
            // Reads all four strings from SpecialTipsDes_Client keyed by m_Id; the numeric fields
            // stay 0.
            case Enum_Tips.Special:
                if (_resItem == null)
                {
                    _resItem = new ResTipsData();
                    _resItem.sText = ConfigData.GetValue("SpecialTipsDes_Client", m_Id.ToString(), "Description");
                    _resItem.sName = ConfigData.GetValue("SpecialTipsDes_Client", m_Id.ToString(), "Text");
                    _resItem.sIconBg = ConfigData.GetValue("SpecialTipsDes_Client", m_Id.ToString(), "IconBg");
                    _resItem.sIconName = ConfigData.GetValue("SpecialTipsDes_Client", m_Id.ToString(), "Icon");
                }
                return _resItem;
            default:
                break;
        }
        return null;
    }

    /// <summary>
    /// Quality, star and level come from the pass row, while name, icon and description still come
    /// from Hero_Common keyed by the hero id m_Id.
    /// </summary>
    void InitPassHero()
    {
        _perItem = new PerTipsData();
        ConfigRow row = null;
        switch (m_Type)
        {
            case 0: row = ConfigData.GetValue("City_Common", m_PassId.ToString()); break;
            case 1: row = ConfigData.GetValue("EliteBattle_Common", m_PassId.ToString()); break;
            case 2: row = ConfigData.GetValue("OutputGame_Common", m_PassId.ToString()); break;
            case 3: row = ConfigData.GetValue("CountryGame_Common", m_PassId.ToString()); break;
            // Wheelwar rows name their columns HeroQuality, HeroStar and HeroLv, so this case
            // fills every field itself and returns before the shared code below.
            case 4:
                row = ConfigData.GetValue("Wheelwar_Common", m_PassId.ToString());
                _perItem.iQuality = int.Parse(row.GetValue("HeroQuality"));
                _perItem.iStarLevel = int.Parse(row.GetValue("HeroStar"));
                _perItem.iLevel = int.Parse(row.GetValue("HeroLv"));
                _perItem.sIconBg = HeroData.QualityColor(_perItem.iQuality);
                _perItem.sText = ConfigData.GetValue("Hero_Common", m_Id.ToString(), "Notation");
                _perItem.sIconName = ConfigData.GetValue("Hero_Common", m_Id.ToString(), "Icon");
                _perItem.sName = ConfigData.GetValue("Hero_Common", m_Id.ToString(), "HeroName");
                return;
            default: row = new ConfigRow(); break;
        }

        _perItem.iQuality = int.Parse(row.GetValue("Quality"));
        _perItem.iStarLevel = int.Parse(row.GetValue("StarLevel"));
        _perItem.iLevel = int.Parse(row.GetValue("Level"));
        _perItem.sIconBg = HeroData.QualityColor(_perItem.iQuality);
        _perItem.sText = ConfigData.GetValue("Hero_Common", m_Id.ToString(), "Notation");
        _perItem.sIconName = ConfigData.GetValue("Hero_Common", m_Id.ToString(), "Icon");
        _perItem.sName = ConfigData.GetValue("Hero_Common", m_Id.ToString(), "HeroName");
    }

    /// <summary>
    /// Quality and star come from local hero info and the level is fixed at 1; InitFetterHero below
    /// differs only in using GetHeroInfo.
    /// </summary>
    void InitOtherHero()
    {
        _perItem = new PerTipsData();
        HeroInfo info = HeroData.GetLocalHeroInfo(m_Id, true);
        _perItem.iQuality = info.iQuality;
        _perItem.iStarLevel = info.iStarLevel;
        _perItem.iLevel = 1;
        _perItem.sIconBg = HeroData.QualityColor(_perItem.iQuality);
        _perItem.sText = ConfigData.GetValue("Hero_Common", m_Id.ToString(), "Notation");
        _perItem.sIconName = ConfigData.GetValue("Hero_Common", m_Id.ToString(), "Icon");
        _perItem.sName = ConfigData.GetValue("Hero_Common", m_Id.ToString(), "HeroName");
    }

    void InitFetterHero()
    {
        _perItem = new PerTipsData();
        HeroInfo info = HeroData.GetHeroInfo(m_Id, true);
        _perItem.iQuality = info.iQuality;
        _perItem.iStarLevel = info.iStarLevel;
        _perItem.iLevel = 1;
        _perItem.sIconBg = HeroData.QualityColor(_perItem.iQuality);
        _perItem.sText = ConfigData.GetValue("Hero_Common", m_Id.ToString(), "Notation");
        _perItem.sIconName = ConfigData.GetValue("Hero_Common", m_Id.ToString(), "Icon");
        _perItem.sName = ConfigData.GetValue("Hero_Common", m_Id.ToString(), "HeroName");
    }

    /// <summary>
    /// Copies item info field by field; iLimitLevel becomes iNeedLevel and sDescription becomes the
    /// tip text.
    /// </summary>
    void InitProp()
    {
        ItemInfo info = ItemData.GetLocalItemInfo(m_Id);
        _resItem = new ResTipsData();
        _resItem.iHaveNum = info.iHaveNum;
        _resItem.iType = info.iType;
        _resItem.iPrice = info.iPrice;
        _resItem.iNeedLevel = info.iLimitLevel;
        _resItem.sIconBg = info.sIconBg;
        _resItem.sIconName = info.sIcon;
        _resItem.sText = info.sDescription;
        _resItem.sName = info.sDisplayName;
        _resItem.iFormatIndex = info.iFormatIndex;
    }

    /// <summary>
    /// Local position with z zeroed, passed to ShowTips as where to place the tip.
    /// </summary>
    private Vector3 GetColliderPos()
    {
        Vector3 point = transform.localPosition;
        Vector3 old = new Vector3(point.x, point.y, 0f);

        return old;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        bPointerDown = true;
    }

    /// <summary>
    /// Re-arms showing for the next press and hides whatever tip is up.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        bPointerDown = false;
        bShowTips = true;
        TipsManager.GetInst().HideTips();
    }
    /// <summary>
    /// The tip shows on the first frame after a press in which the timer has risen above zero.
    /// While Time.deltaTime is 0, such as at time scale 0, the timer stays at 0 and nothing shows.
    /// Releasing resets the timer.
    /// </summary>
    void Update()
    {
        if (bPointerDown)
            fPointerDownTime += Time.deltaTime;
        else
            fPointerDownTime = 0;
        if (fPointerDownTime > 0 && bShowTips)
        {
            TipsData td = GetTipsData();
            if (this != null)
            {
                TipsManager.GetInst().ShowTips(gameObject, m_TipsType, td, GetColliderPos());
            }
            bShowTips = false;
        }
    }
}
[System.Serializable]
public class PerItem
{
	public Image				Icon;					//英雄图片.
	public Image 				IconBg;                 //表示栏位的图片
    public Image[]              StarSpr;                //TIPS上的StarSpr，不再区分大类型
    public Image                QualityLevel;           //品质等级
    public Text                 NameLabel;              //名字
    public Text					LevelLabel;
    public Text                 TextLabel;              //表示英雄描述
    public Image                TextSpr;                //表示默认可进阶英雄
	/// <summary>
	/// Num above 5 switches every star to the xingxing6-10 sprite. For example, Num 7 gives 7/5.0 =
	/// 1.4 &gt; 1, and Num 5 gives 1.0, which keeps the small star.
	/// </summary>
	public void SetStar(int Num)
	{
		for (int i = 0; i < StarSpr.Length; i++)
		{
            if (Num / 5.0f > 1)
            {
                StarSpr[i].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/xingxing6-10");
            } else
            {
                StarSpr[i].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/xiaoxingxing"); 
            }
			// Shows stars 0 through (Num-1)%5. Num 7 shows 2, Num 5 and Num 10 show 5, and Num 0
			// gives -1 in C#, so none show.
			StarSpr[i].gameObject.SetActive(i <= ( Num - 1) % 5);
		}
	}
}
[System.Serializable]
public class ResItem
{
    public Image                Icon;                   //icon
    public Image                IconBg;                 //icon背景
    public Image                Piece;                  //碎片
    public Text                 HaveNumLabel;           //拥有数量
    public Text                 NameLabel;              //名称
    public Text                 PriceLabel;             //价格
    public Text                 TextLabel;              //描述
    public Text                 NeedLevelLabel;         //等级限制
    public Image                TextSpr;
    public Text                 Format;
}
