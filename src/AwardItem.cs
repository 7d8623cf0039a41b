/*
 * Drives one reward slot that shows either an item (frame, icon, fragment mark, count, name and
 * tooltip) or a hero (portrait, quality frame, quality badge and up to five stars). The item fills
 * go through the Quality, ListId, IconName and HaveNum setters, and SetHeroInfo fills the hero
 * parts. Both SetInfo overloads and the ResType SetItemInfo call SetMask(true) first, so the icon,
 * count and frame are visible before their contents are set. SetMask(false) blanks the slot and
 * removes its tooltip.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLogic;
using Load = GameLogic.Load;

public class AwardItem : MonoBehaviour
{
    public GameObject m_ItemCon;
    public Image m_ItemIcon;
    public Image m_QualitySp;                   //物品背景
    public Image m_PieceSp;                     //碎片标识
    public GameObject m_NumCon;                //数量背景
    public Text m_ItemNum;                      //数量

    public Text m_NameTxt;
    public GameObject m_HeroItemCon;
    public Image m_HeroIconImg;
    public Image m_QualityImg;
    public Image m_QualityNumImg;
    public GameObject[] m_StartArr;

    public int iQuality = 0;
    public int iHaveNum = 0;
    /// <summary>
    /// Text from HaveNumStr is kept apart from iHaveNum; neither setter updates the other.
    /// </summary>
    public string sHaveNum = string.Empty;
    public int iListId = 0;

    private ItemInfo m_ItemInfo;
    private HeroInfo m_HeroInfo;

    /// <summary>
    /// Only the ListId setter reads this flag, so the SetInfo overloads set it before assigning
    /// ListId.
    /// </summary>
    private bool m_bTip = true;
	// Use this for initialization
    void Awake()
    {
        // The fragment mark starts hidden; only SetPieceState for type 9 or SetItemInfo with bLink
        // true shows it.
        m_PieceSp.gameObject.SetActive(false);
    }

    public int Quality
    {
        set {
            iQuality = value;
            // Setting Quality always replaces the frame sprite and forces the frame visible.
            m_QualitySp.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(ItemData.QualityColor(iQuality));
            m_QualitySp.gameObject.SetActive(true);
        }
        get {
            return iQuality;
        }
    }

    public int ListId
    {
        get{
            return iListId;
        }
        set
        {
            iListId = value;
            
            // A negative id, such as the -1 from SetMask(false), removes the tooltip component;
            // zero neither removes nor adds one.
            if (iListId < 0)
                UnityEngine.Object.Destroy(gameObject.GetComponent<TipsItem>());

            if (m_bTip && iListId > 0)
            {
                TipsManager.GetInst().InitTipItem(gameObject, Enum_Tips.PropItems, iListId, 0, 0);
            }

            if (iListId > 0)
            {
                // If the lookup returns null, the fragment mark keeps whatever state it had.
                m_ItemInfo = ItemData.GetLocalItemInfo(iListId);
                if (m_ItemInfo != null)
                {
                    SetPieceState(m_ItemInfo.iType);
                }
            }
        }
    }

    public string IconName
    {
        set { m_ItemIcon.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(value); }
        get { return m_ItemIcon.sprite.name; }
    }

    public int HaveNum
    {
        set
        {
            iHaveNum = value;
            // A count is shown only above 1. This branch activates the background but not the text
            // object, so the text must already be active, as SetMask(true) leaves it; 0 or 1 hides
            // both.
            if (iHaveNum > 1)
            {
                m_ItemNum.text = iHaveNum.ToString();
                m_NumCon.gameObject.SetActive(true);
            }
            else
            {
                m_ItemNum.gameObject.SetActive(false);
                m_NumCon.SetActive(false);
            }
        }
        get {
            return iHaveNum;
        }
    }

    public string HaveNumStr
    {
        set {
            sHaveNum = value;
            m_ItemNum.text = sHaveNum;
            // Any string, including "1", shows the count background, unlike HaveNum.
            m_NumCon.gameObject.SetActive(true);
        }
        get {
            return sHaveNum;
        }            
    }

    public void ShowNum(bool isShow) {
        m_ItemNum.gameObject.SetActive(isShow);
        m_NumCon.SetActive(isShow);
    }

    public void ShowItemBg(int nType)
    {
        // Type 7 uses the equipment frame and type 5 the achievement frame, both from the stored
        // iQuality, so Quality must be set first; other types keep the current sprite but still
        // show the frame.
        if (nType == 7) { 
            m_QualitySp.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(ItemData.EquipColor(iQuality));
        }
        else if (nType == 5) { 
            m_QualitySp.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(ItemData.AchieveColor(iQuality));
        }
        m_QualitySp.gameObject.SetActive(true);
    }

    public void SetItemInfo(string IconName,string HaveNum)
    {
        this.IconName = IconName;
        // int.Parse throws if the text is not an integer.
        this.HaveNum = int.Parse(HaveNum);
    }

    private void SetPieceState(int iType)
    {
        if (iType == 9)
        {
            m_PieceSp.gameObject.SetActive(true);
            m_PieceSp.sprite = Load.CSLoadAtlas.f_instance.LoadSprite("Item/suipian");
        }
        else {
            m_PieceSp.gameObject.SetActive(false);
        }
    }

    public void SetInfo(int nListId, string IconName, int Quality, string HaveNum, int format,bool bLink = false, bool bTip = true, string nName = "")
    {
        SetMask(true);

        m_bTip = bTip;
        ListId = nListId;
        this.IconName = IconName;
        this.Quality = Quality;
        // In this overload the count is shown exactly as given, even "1".
        this.HaveNumStr = HaveNum;
        m_NameTxt.text = nName;
    }

    public void SetInfo(int nListId, string IconName, int Quality, int HaveNum, int format, bool bLink = false,bool bTip = true,string nName = "")
    {
        // Unlike the string overload, this one switches back to the item container, so a slot that
        // showed a hero can show an item again.
        if(m_ItemCon != null)
            m_ItemCon.SetActive(true);

        if (m_HeroItemCon != null)
            m_HeroItemCon.SetActive(false);

        SetMask(true);

        m_bTip = bTip;
        ListId = nListId;
        this.IconName = IconName;
        this.Quality = Quality;
        this.HaveNum = HaveNum;
        m_NameTxt.text = nName;
    }

    public void SetItemInfo(ResType nType, string IconName, string HaveNum, string nName = "", bool bLink = false)
    {
        if (m_ItemCon != null)
            m_ItemCon.SetActive(true);

        if (m_HeroItemCon != null)
            m_HeroItemCon.SetActive(false);

        SetMask(true);

        this.IconName = IconName;
        this.HaveNum = int.Parse(HaveNum);
        m_QualitySp.gameObject.SetActive(true);
        m_PieceSp.gameObject.SetActive(bLink);
        m_NameTxt.text = nName;
        // The tooltip is chosen by resource type rather than item id, and m_bTip is not consulted.
        TipsManager.GetInst().InitTipItem(gameObject, Enum_Tips.Special, RoleResData.GetSpecialTipsId(nType), 0, 0);
    }

    public void SetMask(bool bState = false)
    {
        if (!bState)
        {
            // Assigning -1 goes through the ListId setter, which removes the tooltip component.
            ListId = -1;
            m_QualitySp.gameObject.SetActive(false);
        }
        else
            m_QualitySp.gameObject.SetActive(true);

        m_ItemIcon.gameObject.SetActive(bState);
        m_ItemNum.gameObject.SetActive(bState);
        m_NumCon.SetActive(bState);
    }

    public void SetHeroInfo(HeroInfo info)
    {
        if (m_ItemCon != null)
            m_ItemCon.SetActive(false);

        if (m_HeroItemCon != null)
            m_HeroItemCon.SetActive(true);

        m_HeroInfo = info;
        m_HeroIconImg.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(m_HeroInfo.sIconName);
        m_QualityImg.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(HeroData.QualityColor(m_HeroInfo.iQuality));
        m_QualityNumImg.sprite = Load.CSLoadAtlas.f_instance.LoadSprite(HeroData.FrameTit(m_HeroInfo.iQuality));

        // The loop always runs five times, so m_StartArr needs at least five entries; a star level
        // of 3 lights stars 0, 1 and 2.
        for (int i = 0; i < 5; ++i)
        {
            m_StartArr[i].SetActive(i < m_HeroInfo.iStarLevel);
        }

        // The hero tooltip is attached to the portrait image rather than to the whole slot.
        TipsManager.GetInst().InitTipItem(m_HeroIconImg.gameObject, Enum_Tips.OtherHero, m_HeroInfo.iListID, 0, 0);
    }
}
