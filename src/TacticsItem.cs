/*
 * One cell in the tactics lists: assigning Info loads its icon, background and name and redraws
 * its star row from the tactic's quality and star level. AddClickListener decides where a click
 * goes: the bag panel's OnClick, the rising star panel's CancelSelect or the selection panel's
 * DoSelected.
 */
using Assets.Code.UI.Common;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

public class TacticsItem : MonoBehaviour
{
    public Image Icon;              // 头像
    public Image IconBg;            // 头像背景
    public Text Name;               // 名称
    public GameObject m_Stars;      //武将星级背景
    public Image[] _goStar;          //武将星级
    public GameObject _goSelected;   // 选中按钮
    public GameObject m_InsImg;     //已穿上选中的战术的图片

    // 初始化上阵武将的属性值
    public const int Force = 0;         // 武力
    public const int Resoucefulness = 1; // 谋略
    public const int RuleWolrd = 2;      // 统率
    public const int Polity = 3;        // 政治
    public const int Charm = 4;         // 魅力

    private string[] Tits;

    private ItemInfo info;
    public ItemInfo Info
    {
        get { return info; }
        set
        {
            info = value;
            Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(info.sIcon);
            IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(info.sIconBg);
            Name.text = info.sDisplayName;

            //设置战术的品质星星
            SetSuborItemData();
        }
    }

    /// <summary>
    /// m_InsImg is optional; when present its sprite is set once here, while Assign decides whether
    /// it is visible.
    /// </summary>
    void Awake()
    {
        if (m_InsImg != null)
        {
            m_InsImg.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("common/yizhuangbei");       
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// Stars 0 to Staridx are visible, where Staridx is the Count column for the quality minus one,
    /// or quality minus one when that column is missing; e.g. Count 5 shows stars 0 to 4. Up to
    /// level 5 the first iTacticsStar stars use one sprite and the rest a second; above 5 the count
    /// wraps, e.g. level 7 gives stars 0 and 1 a third sprite and the rest the first one. Quality
    /// below 1 hides every star.
    /// </summary>
    public void SetSuborItemData()
    {
        ConfigTable _PopularityLvData = ConfigData.GetValue("PopularityLevel_Common");

        int Staridx = _PopularityLvData.GetValue(Info.iQuality.ToString(), "Count") == null ? Info.iQuality - 1 : int.Parse(_PopularityLvData.GetValue(Info.iQuality.ToString(), "Count")) - 1;

        for (int i = 0; i < _goStar.Length; i++)
        {
            if (Info.iQuality >= 1)
            {
                if (Info.iTacticsStar <= 5)
                {
                    _goStar[i].sprite = (i <= (Info.iTacticsStar - 1)) ? CSLoadAtlas.f_instance.LoadSprite("BattleUI/xiaoxingxing_lan") : CSLoadAtlas.f_instance.LoadSprite("BattleUI/xiaoxingxing_hui");
                }
                else
                {
                    int v = Info.iTacticsStar - 5;
                    _goStar[i].sprite = (i <= (v - 1)) ? CSLoadAtlas.f_instance.LoadSprite("BattleUI/xiaoxingxing") : CSLoadAtlas.f_instance.LoadSprite("BattleUI/xiaoxingxing_lan");
                }
                _goStar[i].gameObject.SetActive((i<=Staridx));
            }
            else
            {
                _goStar[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each case removes its handler before adding it, so calling this again on the same cell keeps
    /// one registration; handlers of the other cases stay in place.
    /// </summary>
    public void AddClickListener(EClickType type)
    {
        Button btn = gameObject.GetComponent<Button>();
        switch (type)
        {
            case EClickType.eEquipEquiped:
                btn.onClick.RemoveListener(OnTacticsBagSelect);
                btn.onClick.AddListener(OnTacticsBagSelect);
                break;
            case EClickType.eCancelSelect:
                btn.onClick.RemoveListener(CancelSelect);
                btn.onClick.AddListener(CancelSelect);
                break;
            case EClickType.eSelected:
                btn.onClick.RemoveListener(DoSelected);
                btn.onClick.AddListener(DoSelected);
                break;
        }
    }

    /// <summary>
    /// Public so Assign and ChangeRisingItemInfo can select a cell from code the same way a click
    /// does.
    /// </summary>
    public void OnTacticsBagSelect()
    {
        TacticsBagPanel.GetInst().OnClick(this);
    }

    private void CancelSelect()
    {
        HeroListPanel2nd.GetInst().m_tacticsRisingStarPanel.CancelSelect(this);
    }

    private void DoSelected()
    {
        HeroListPanel2nd.GetInst().m_tacticsSelect.DoSelected(this);
    }

}
