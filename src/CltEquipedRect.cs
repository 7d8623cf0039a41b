/*
 * Unity popup showing the item held in CollectionPanel.CltInfo. Open activates the object, builds
 * the stat labels once, then SetData sets the icon and background, recenters the popup and shows
 * the exclusive section only when the item's iExcHero is nonzero. The value, event and description
 * steps run in that order but have empty bodies, and Close only deactivates the object.
 */
using UnityEngine;
using System;

public class CltEquipedRect : MonoBehaviour
{
    public enum Type
    {
        HaveEquip,
        NoHero,
    }

    public static Type openType = Type.HaveEquip;

    public BagItem bagItem;

    public GameObject Bottom;
    private ItemInfo itemInfo;

    private GameObject Mask;

    private PanelTween panelTween;

    public GameObject ExcRect;

    /// <summary>
    /// Stat labels indexed by the constants below (0 to 5), filled by SetValueTit.
    /// </summary>
    private string[] ValueStr = new string[6];

    private const int Force = 0;
    private const int Resourcefulness = 1;
    private const int RuleWorld = 2;
    private const int Polity = 3;
    private const int Charm = 4;
    private const int AddSpeed = 5;

    public GameObject CloseBtn;

    void SetData()
    {
        itemInfo = CollectionPanel.CltInfo;

        bagItem.IconName = itemInfo.sIcon;
        bagItem.background1.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(itemInfo.sIconBg); ;

        gameObject.transform.localPosition=Vector3.zero;

        HeroInfo hero = itemInfo.iExcHero != 0 ? HeroData.GetHeroInfo(itemInfo.iExcHero, true) : null;

        // With iExcHero at 0, both hero and skill stay null.
        SkillBaseInfo skill = itemInfo.iExcHero != 0 ? SkillDataManager.GetInst().GetSkillBaseInfoBySkillID(itemInfo.iExcEffect, hero) : null;

        ExcRect.gameObject.SetActive(itemInfo.iExcHero != 0);

        ValueCtrl();

        EventCtrl();

        DesCtrl(itemInfo.iExcHero != 0);
    }

    void DesCtrl(bool isExcShow)
    {
    }

    /// <summary>
    /// Loads the language table on first use, then returns the Description for the id, or an empty
    /// string if none is found.
    /// </summary>
    public static string GetDes(int Id)
    {
        if (ItemData.Lan_TacticItem == null)
        {
            ItemData.Lan_TacticItem = ConfigData.GetValue("Lan_TacticItem_Comon");
        }
        string value = ItemData.Lan_TacticItem.GetValue(Id.ToString(), "Description");
        return value == null ? string.Empty : value;
    }

    void Awake()
    {
        panelTween = new PanelTween(gameObject);
    }

    // Use this for initialization
    void Start()
    {
    }

    void SetValueTit()
    {
        // Entry 0 being set means all six were, so later opens skip the rebuild.
        if (ValueStr[Force] != null) return;

        ValueStr[Force] = String.Format("{0}:", HeroListPanel.StrForce);
        ValueStr[Resourcefulness] = String.Format("{0}:", HeroListPanel.StrResourceFulness);
        ValueStr[RuleWorld] = String.Format("{0}:", HeroListPanel.StrRuleWorld);
        ValueStr[Polity] = String.Format("{0}:", HeroListPanel.StrPolity);
        ValueStr[Charm] = String.Format("{0}:", HeroListPanel.StrCharm);
        // Unlike the others, this label has no colon appended.
        ValueStr[AddSpeed] = ConfigData.GetStaticText("40159");
    }

    void ValueCtrl()
    {
    }

    void EventCtrl()
    {
    }

    void OnCloseClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect((int)UIConfig.SpecificEffects.ePopUIClose);
        Close();
    }

    public void Open()
    {
        gameObject.SetActive(true);
        // Labels are prepared before the item data is applied.
        SetValueTit();
        SetData();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

}
