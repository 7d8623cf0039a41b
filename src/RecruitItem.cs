/*
 * Shows one recruit reward slot as an item (type 1), a hero (type 2), or reputation converted from
 * a tactic item (type 3). ShowInfo first resets the shared visuals and the stored item and hero.
 * It then fills the branch for nType and finally sets the count badge. PlayAni plays the bounce
 * and the second effect after a short delay.
 */
using UnityEngine;
using UnityEngine.UI;
public class RecruitItem : MonoBehaviour 
{
    public Animation m_Ani;
    public Image m_ItemIcon;
    public Image m_PieceSp;
    public Image m_ItemBg;
    public Text m_ItemName;
    public Text m_AdvanceName;
    public GameObject m_NumBg;
    public Text m_ItemCount;
    public GameObject m_StarCon;
    public Image[] m_StarPool;
    public Image m_QualitySp;
    public Text m_FormatTxt;
    public GameObject greenPoint;
    public GameObject m_Effect;
    public GameObject m_Effect2;
    private int m_nNum = 0;
    public int m_ItemType = 0;
    /// <summary>
    /// Set by ShowInfo for type 1 and reset to null for the other types.
    /// </summary>
    public ItemInfo m_ItemInfo = null;
    public HeroInfo m_HeroInfo = null;
    /// <summary>
    /// Set only by type 3 and not reset by the other types.
    /// </summary>
    public ItemInfo m_TransItemInfo = null;

    private Vector3 pos0 = new Vector3(0,0,0);
    private Vector3 pos1 = new Vector3(16, 0, 0);
    private Vector3 pos2 = new Vector3(8, 0, 0);
    /// <summary>
    /// Icon offset used for hero and reputation slots; item slots keep the icon at the origin.
    /// </summary>
    private Vector3 m_Pos = new Vector3(-2, 1.9f, 0);
    public void ShowInfo(int nType, int nNum, ItemInfo nItemInfo = null, HeroInfo nHeroInfo = null, int nItemId = 0, bool bClick = true)
    {
        greenPoint.SetActive(false);
        m_Effect2.SetActive(false);
        m_ItemType = nType;
        m_ItemInfo = null;
        m_HeroInfo = null;
        m_PieceSp.gameObject.SetActive(false); 
        m_ItemBg.gameObject.SetActive(true);
        m_AdvanceName.gameObject.SetActive(false);
        m_QualitySp.gameObject.SetActive(false);
        if (m_ItemType == 1)
        {
            m_ItemInfo = nItemInfo;
            m_ItemIcon.transform.localPosition = Vector3.zero;


            m_ItemIcon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(m_ItemInfo.sIcon);
            m_ItemBg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(m_ItemInfo.sIconBg); 
            m_ItemName.text = m_ItemInfo.sDisplayName;
            // Item type 9 shows the piece overlay.
            if (nItemInfo.iType == 9)
            {
                m_PieceSp.gameObject.SetActive(true);
            }
            m_StarCon.SetActive(false);
            TipsManager.GetInst().InitTipItem(gameObject, Enum_Tips.PropItems, m_ItemInfo.iListID);
            if (greenPoint != null)
            {
                // The green point marks items listed in NeedItemList with a positive count.
                bool b = (ItemData.NeedItemList.ContainsKey(m_ItemInfo.iListID) && ItemData.NeedItemList[m_ItemInfo.iListID] > 0);
                greenPoint.SetActive(b);
            }
        }
        else if (m_ItemType == 2)
        {
            m_HeroInfo = nHeroInfo;
            m_ItemIcon.transform.localPosition = m_Pos;
            m_ItemIcon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(m_HeroInfo.sIconName);
            m_ItemBg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(m_HeroInfo.sIconBgName);
            m_StarCon.SetActive(true);
            m_QualitySp.gameObject.SetActive(true);
            
            m_QualitySp.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(m_HeroInfo.sFrameTit);
            m_ItemName.text = m_HeroInfo.sHeroName;
            // Shows the first iStarLevel stars; for example, 3 lights stars 0 to 2.
            SetPostion(m_HeroInfo.iStarLevel);
            TipsManager.GetInst().InitTipItem(gameObject, Enum_Tips.OtherHero, m_HeroInfo.iListID);
        }
        else if (m_ItemType == 3)
        {
            m_ItemIcon.transform.localPosition = m_Pos;
            m_ItemIcon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(RoleResData.GetBigIcon(ResType.REPUTATION));
            m_ItemBg.gameObject.SetActive(false);
            m_StarCon.SetActive(false);
            // Shown reputation is the tactic item's Reputation value times nNum; 5 per item with
            // nNum 3 gives 15.
            m_nNum = int.Parse(ConfigData.GetValue("TacticItem_Common", nItemId.ToString(), "Reputation"));
            m_ItemName.text = ConfigData.GetStaticText("30116") + m_nNum * nNum;
            m_AdvanceName.gameObject.SetActive(true);

            // Looks up the tactic item by id so the conversion text can name it.
            m_TransItemInfo = ItemData.GetLocalItemInfo(nItemId);

            m_AdvanceName.text = string.Format(ConfigData.GetStaticText("30117"), m_TransItemInfo.sDisplayName);
            TipsManager.GetInst().InitTipItem(gameObject, Enum_Tips.Special, (int)Special_Tips.Special_Reputation);
        }

        // The format text is left as it is only for type 1 items with a format index above 0;
        // otherwise it is cleared.
        if (nItemInfo != null && nItemInfo.iFormatIndex > 0 && nItemInfo.iType == 1)
        {

        }
        else
        {
            m_FormatTxt.text = string.Empty;
        }

        // The count and its background appear only for more than one, so a single reward shows no
        // number.
        bool isTrue = nNum > 1;
        if (isTrue)
        {
            m_ItemCount.text = nNum.ToString();
        }
        m_ItemCount.gameObject.SetActive(isTrue);
        m_NumBg.SetActive(isTrue);
    }

    private void SetPostion(int nStarLv)
    {
        for (int i = 0; i < m_StarPool.Length; i++)
        {
            m_StarPool[i].gameObject.SetActive(i < nStarLv);
        }
    }

    public void PlayAni()
    {
        // Waits 0.2 seconds; ShowAni then plays Bounce and turns on m_Effect2, which ShowInfo
        // turned off.
        Invoke("ShowAni", 0.2f);
    }

    private void ShowAni()
    {
        m_Ani.Play("Bounce");
        m_Effect2.SetActive(true);
    }
}
