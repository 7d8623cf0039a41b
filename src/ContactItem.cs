/*
 * Draws one bond slot in the hero bond screen. The slot shows the bond's partner, which is either
 * a hero or an item, or an empty state. Awake spawns a ContactChoiceItem prefab under
 * m_ChoiceItemTran and keeps its ChoiceItem. InitialSet must run after that. It picks the partner
 * id with CompareHero, then sets the portrait, the owned or unowned look and the level label. It
 * reads the bond level from HeroData.ContactLvs and writes that level back into the
 * HeroContactInfo, so the panel can read it afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLogic;
using System.Linq;

public class ContactItem : MonoBehaviour 
{
    /// <summary>
    /// Replaced in Awake by the component of the spawned prefab, so any value set in the editor is
    /// overwritten before first use.
    /// </summary>
    public ChoiceItem choiceItem;
    public Transform m_ChoiceItemTran;

    public Image noneState;
    public Image fetterLink;
    public Text levelLb;

    /// <summary>
    /// Only assigned when the slot resolves to a positive partner id. An empty slot keeps whatever
    /// bond it held before.
    /// </summary>
    public HeroContactInfo ContactInfo;   

    private int _heroId;
    public int HeroId
    {
        get { return _heroId;}
        set { _heroId = value; }
    }

    private string arrowOn = "A_Jb_002";
    private string arrowOff = "Bzt_011";


    void Awake() 
    {
        CreateChoiceItem();
    }
    /// <summary>
    /// With a null contactInfo, HeroId becomes -1 and mainHeroInfo is never read. That is why
    /// InitialSet(null, null) is a valid way to blank a slot.
    /// </summary>
    public void InitialSet(HeroInfo mainHeroInfo, HeroContactInfo contactInfo = null)
    {
        HeroId = contactInfo != null ? CompareHero(mainHeroInfo.iListID, contactInfo.iHeroId) : -1;

        HeroInfo realHero = null;
        ItemInfo realItem = null;

        // The bond level comes from HeroData.ContactLvs, keyed by the bond id. A bond with no
        // entry, or no bond at all, gives 0.
        int bufLv = contactInfo != null ? (HeroData.ContactLvs.ContainsKey(contactInfo.iID) ? HeroData.ContactLvs[contactInfo.iID] : 0) : 0;
        SetArrowState(false);
        // Covers a null contactInfo (-1) and any partner id CompareHero returns that is zero or
        // negative.
        if (HeroId <= 0)
        {

            choiceItem.gameObject.SetActive(false);
            noneState.gameObject.SetActive(true);
            fetterLink.enabled = false;
            levelLb.text = string.Empty;

        }
        else
        {
            ContactInfo = contactInfo;
            choiceItem.gameObject.SetActive(true);
            noneState.gameObject.SetActive(false);


            // Ids below 700000 are looked up as heroes. All others are looked up as items in the
            // else branch.
            if (HeroId < 700000)
            {
                realHero = HeroData.GetHeroInfo(HeroId);
                HeroInfo localHeroInfo = HeroData.GetLocalHeroInfo(HeroId, true);
                // An owned hero shows its live info with level badges. Otherwise the local
                // template is shown and the level badges are hidden.
                choiceItem.Info = realHero == null ? localHeroInfo : realHero;

                choiceItem.Level.gameObject.SetActive(realHero == null ? false : true);
                choiceItem.LevelBg.gameObject.SetActive(realHero == null ? false : true);
                choiceItem.FrameTit.gameObject.SetActive(true);

                // The owned look needs both an owned partner and a main hero above level 0.
                // Otherwise the slot gets the unowned mark, the default border sprite and level 0.
                if (realHero != null && mainHeroInfo.iLevel > 0)
                {
                    choiceItem.ConMark.gameObject.SetActive(false);
                    choiceItem.FrameTit.gameObject.SetActive(true);
                    contactInfo.iContactLv = bufLv;
                }
                else
                {
                    choiceItem.ConMark.gameObject.SetActive(true);
                    choiceItem.FrameTit.gameObject.SetActive(false);
                    choiceItem.IconBg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/touxiangbiankuang01_wudi");
                    bufLv = 0;
                }
            }
            else
            {
                ItemInfo localItem = ItemData.GetLocalItemInfo(HeroId);
                // Item partners get no stars or level badge. The mark shows whether the server
                // reports the item as held.
                choiceItem.StarCtrl(-1);
                if (localItem != null)
                {
                    choiceItem.IconBg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(localItem.sIconBg);
                    choiceItem.Icon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(localItem.sIcon);
                    choiceItem.HeroName = localItem.sDisplayName;
                }
                
                
                choiceItem.ConMark.gameObject.SetActive(!ItemData.IsHaveInServer(HeroId, ItemData.ItemType.All));
                choiceItem.Level.gameObject.SetActive(false);
                choiceItem.LevelBg.gameObject.SetActive(false);
                choiceItem.FrameTit.gameObject.SetActive(false);
            }
            // realItem stays null in this method, so this block runs exactly when realHero was
            // found. It re-reads the level from ContactLvs.
            if ((realHero != null || (realItem != null && mainHeroInfo.iLevel > 0)))
            {
                choiceItem.ConMark.gameObject.SetActive(false);
                choiceItem.FrameTit.gameObject.SetActive(true);
                bufLv = HeroData.ContactLvs.ContainsKey(contactInfo.iID) ? HeroData.ContactLvs[contactInfo.iID] : 0;
                contactInfo.iContactLv = bufLv;
            }
            // Because realItem stays null, this test is true on every call. The unowned look and
            // level 0 are therefore applied whenever the main hero's level is 0 or below, even for
            // an owned partner.
            if (realHero == null|| realItem == null)
            {
                if (mainHeroInfo.iLevel <= 0)
                {
                    choiceItem.ConMark.gameObject.SetActive(true);
                    choiceItem.FrameTit.gameObject.SetActive(false);
                    choiceItem.IconBg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/touxiangbiankuang01_wudi");
                    bufLv = 0;
                }
            }

            levelLb.text = string.Format("Lv.{0}", bufLv);
              
        }
        // Stores the displayed level in the bond info. ContactRect reads iContactLv from there for
        // its labels and checks, so this level is the one the panel shows.
        if (contactInfo != null)
        {
            contactInfo.iContactLv = bufLv;
        }
    }

    public void SetArrowState(bool isOn)
    {
        fetterLink.enabled = isOn;
    }

    /// <summary>
    /// Returns the first id in heros that differs from mainHero, or mainHero if every entry matches
    /// or the array is empty. For example, mainHero 5 with {5, 12} gives 12, and with {5} gives 5.
    /// </summary>
    public static int CompareHero(int mainHero, int[] heros)
    {
        int curHero = mainHero;
        for (int i = 0; i < heros.Length; i++)
        {        
            if (curHero != heros[i])
            {
                curHero = heros[i];
                break;
            }
        }
        return curHero;
    }

    /// <summary>
    /// Spawns the portrait at zero local position and unit scale under m_ChoiceItemTran.
    /// ContactRect.Start and InitialSet both use choiceItem, so this must have run first.
    /// </summary>
    private void CreateChoiceItem()
    {
        GameObject go = Assets.Code.Load.CSPrefabMgr.f_instance.CreateUIGameObject("ContactChoiceItem", Vector3.zero, null);
        Transform tran = go.transform;
        tran.SetParent(m_ChoiceItemTran);
        tran.localScale = Vector3.one;
        tran.localPosition = Vector3.zero;

        choiceItem = go.GetComponent<ChoiceItem>();
    }
}
