/*
 * Shows a hero's government-post or item details panel, or, in the achieve case, a star-upgrade
 * preview. Callers set the static fromType and the shared HeroMsgPanel and HeroBasicPanel state,
 * then call Open. Open runs SetData, which calls MsgSet to pick the layout by fromType. The
 * achieve layout goes through OpenAchieve, SetDataAchieve, ItemCtrl and PropertyCtrl, and
 * PropertyCtrl calls ShowNewValue to get the stat gains from config rows. Clicking the mask closes
 * the panel through the UI skip manager.
 */
using UnityEngine;
using Assets.Code.UI.Common;
using GameLogic.Load;
using UnityEngine.UI;

public class HeroPostToolPanel : MonoBehaviour
{
    public enum FromType{Normal,Another,LevelLack,Achieve}

    public BagItem bagItem;
    public Text LevelNeed;
    public Text Des;
    public Text Des2;

    public GameObject _goMaskParent;

    public GameObject m_NormalObj;
    public GameObject m_AchieveObj;

    public GameObject m_goMask;

    public bool m_PostToolState = false;


    /// <summary>
    /// Set in Awake, so GetInst returns null until the panel has woken, and a later instance
    /// replaces an earlier one.
    /// </summary>
    static HeroPostToolPanel _inst = null;
    private HeroGovPostInfo postInfo;
    private ItemInfo itemInfo;

    public ChoiceItem OldItem;
    public ChoiceItem NewItem;

    public GameObject[] Value;
    public Text [] ValueTit;
    public Text[] OldValue;
    public Text[] NewValue;

    private HeroInfo NewheroInfo;

    private const int Atk = 0;
    private const int Hp = 1;
    /// <summary>
    /// Raw stat gains set by ShowNewValue; PropertyCtrl divides them by 100 before showing them.
    /// </summary>
    private float AttackCha=0;
    private float HpCha=0;

    private string [] ValueStr;

    private HeroValues heroOldValues;
    private HeroValues heroNewValues;

    public GameObject SkillItem;
    public Image SkillIcon;
    public Text SkillName;
    public Text SkillDes;
    /// <summary>
    /// Same red as the #820403 used in the rich-text tags (130, 4, 3 is 0x82, 0x04, 0x03).
    /// </summary>
    private Color originColor = new Color32(130, 4, 3, 255);


    public Text m_TitleTxt1;
    public Text m_TitleTxt2;

    /// <summary>
    /// Static so callers can choose the layout before Open runs; it stays set for later openings
    /// until changed.
    /// </summary>
    public static FromType fromType = FromType.Normal;
    
    public static HeroPostToolPanel GetInst()
    {
        return _inst;
    }
    private void Awake()
    {
        _inst = this;
        // The panel hides itself at once and only shows through Open.
        gameObject.SetActive(false);
        m_TitleTxt1.text = ConfigData.GetStaticText("80114");
        m_TitleTxt2.text = ConfigData.GetStaticText("80098");
    }

    private void Start()
    {
        EventTriggerListener.Get(m_goMask).onClick= DoClose;
        // ValueTit must have no more than two entries, because ValueStr holds only these two.
        ValueStr = new string[]{HeroListPanel.StrAttack ,HeroListPanel.StrHp  };

        for (int i = 0; i < ValueTit.Length; i++)
        {
            ValueTit[i].text  = ValueStr[i];
        }
    }

    private void DoClose(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9, 0f, null, -1, 1f, 0f, 1f, false);

        // Returns to the UI state the skip manager stored, which Open recorded before this.
        CSUISkipMgr.f_instance.ToLastUIState();
        m_PostToolState = false;
    }

    public void SetData()
    {
        itemInfo = ItemData.GetLocalItemInfo(HeroMsgPanel.ItemId);

        // Only the Normal source shows the required-level label.
        bool showLevelLabel = fromType == FromType.Normal;

        postInfo = HeroMsgPanel.PostInfo;

        if (showLevelLabel)
        {
            // Only placeholders {0} and {2} appear in the format, so the level and the static text
            // are the parts shown.
            LevelNeed.text = string.Format("<color=#820403>{2}</color><color=#820403>{0}</color>",
                HeroMsgPanel.PostInfo.iHeroLevel,
                (HeroBasicPanel.ClickedOne.info.iLevel < HeroMsgPanel.PostInfo.iHeroLevel ? "820403" : "820403"),
                ConfigData.GetStaticText("40152")
                );
        }
        MsgSet();
        // Runs after MsgSet, so it applies whatever branch MsgSet took.
        LevelNeed.gameObject.SetActive(showLevelLabel);
    }

    public void SetSkillData(string m_IconName, string m_Name, string m_Des)
    {
        //大于5星隐藏技能介绍

        if (HeroBasicPanel.ClickedOne.Info.iStarLevel > 5)
        {
            SkillItem.SetActive(false);
        }
        else
        {
            SkillItem.SetActive(true);
            SkillIcon.sprite = CSLoadAtlas.f_instance.LoadSprite(m_IconName);
            SkillName.text = m_Name;
            SkillDes.text = m_Des;
        }
    }

    private void ItemCtrl()
    {
        OldItem.Info = NewheroInfo;
        // Both items show the same hero; the new one shows one star more, to preview the upgrade.
        OldItem.StarCtrl(NewheroInfo.iStarLevel);

        NewItem.Info = NewheroInfo;
        NewItem.StarCtrl(NewheroInfo.iStarLevel + 1);

        PropertyCtrl();
    }

    public void PropertyCtrl()
    {
        // The old column takes its values from heroNewValues, built from the hero's current info
        // in SetDataAchieve.
        OldValue[0].text = heroNewValues.fAttack.ToString ();
        OldValue[1].text = heroNewValues.iHp.ToString();

        // This must run before the next lines, because it sets AttackCha and HpCha; otherwise the
        // previous or zero gains are used.
        ShowNewValue();
        
        // Example: an AttackCha of 1000 adds (int)(1000/100f) = 10, and the int cast drops any
        // fraction.
        NewValue[0].text = ( heroNewValues.fAttack + (int)(AttackCha/100f)).ToString();
        NewValue[1].text = (heroNewValues.iHp + (int)(HpCha / 100f)).ToString();
    }

    public static void ValueSet(Text[] values, HeroValues heroValues)
    {
        values[0].text = heroValues.fAttack.ToString();
        values[1].text = heroValues.iHp.ToString();

    }

    public void OpenAchieve()
    {
        SetDataAchieve();
    }

    private void SetDataAchieve()
    {
        heroOldValues = HeroBasicPanel.oldValues;
        NewheroInfo = HeroBasicPanel.ClickedOne.info;
        heroNewValues = new HeroValues(NewheroInfo);
        ItemCtrl();
        


    }

    private void MsgSet()
    {
        // The size stays 78 for Achieve, and for Another when no item info was found.
        int iconSize = 78;

        if (fromType == FromType.Normal || fromType == FromType.LevelLack)
        {
            m_NormalObj.gameObject.SetActive(true);
            m_AchieveObj.gameObject.SetActive(false);

            Des.color = Color.white;

            Des.text = string.Format("<color=#820403>" + ConfigData.GetStaticText("80081") + "</color><color=#820403>+{0}%</color>\n<color=#820403>" + ConfigData.GetStaticText("80083") + "</color><color=#820403>+{1}%</color>",
                postInfo.fAttack, postInfo.fHp);
            
            Des2.text = postInfo.sDescription;

            bagItem.icon.sprite = CSLoadAtlas.f_instance.LoadSprite (postInfo.Icon );
            bagItem.background1.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.GovColor(postInfo.iQuality));

			iconSize = 92;
			bagItem.Name = postInfo.sGovPostName;
			bagItem.f_textNameLb.color = originColor;
        }
        else if (fromType == FromType.Another)
        {
            // With no item info, this branch changes nothing, and the objects keep their earlier
            // state.
            if (itemInfo != null)
            {
                m_NormalObj.gameObject.SetActive(true);
                m_AchieveObj.gameObject.SetActive(false);

                Des.text = string.Format("<color=#820403>{0}</color>",itemInfo.sDescription);

                Des2.text = itemInfo.sDescription2;


                bagItem.icon.sprite = CSLoadAtlas.f_instance.LoadSprite(itemInfo.sIcon);
                bagItem.background1.sprite = CSLoadAtlas.f_instance.LoadSprite(itemInfo.sIconBg);

                bagItem.Name = itemInfo.sDisplayName;
                bagItem.f_textNameLb.color = ItemData.LabelColor(itemInfo.iQuality);

				iconSize = 92;
                
            }
        }
        else if(fromType==FromType.Achieve)
        {
            m_NormalObj.gameObject.SetActive(false);
            m_AchieveObj.gameObject.SetActive(true);
            // The achieve layout fills the stat comparison instead of the description texts.
            OpenAchieve();
        }

        RectTransform rect = bagItem.icon.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(iconSize, iconSize);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        // Recording the panel lets DoClose's ToLastUIState go back from it.
        CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);

        if (m_goMask != null)
        {
            m_goMask.SetActive(true);
        }

        SetData();
    }
    public void Close()
    {
        // Unlike DoClose, this hides the panel directly, without the skip manager, and leaves
        // m_PostToolState as it was.
        gameObject.SetActive(false);
        if (m_goMask != null)
        {          
            m_goMask.SetActive(false);
        } 
    }

    private void ShowNewValue()
    {
        HeroInfo oldInfo = HeroBasicPanel.ClickedOne.info;

        ConfigRow beishu = ConfigData.GetValue("Hero_Common", oldInfo.iListID.ToString());
        // The key joins the list ID and the star level, so list ID 1001 at 3 stars reads row
        // "10013", and the next star reads "10014".
        ConfigRow oldConfig = ConfigData.GetValue("HeroUpStar_Common", string.Format("{0}{1}", oldInfo.iListID, oldInfo.iStarLevel));
        ConfigRow newConfig = ConfigData.GetValue("HeroUpStar_Common", string.Format("{0}{1}", oldInfo.iListID, oldInfo.iStarLevel + 1));
        // Gain is the config difference times the hero's multiplier: Attack 120 − 100 with a
        // multiplier of 50 gives 1000. float.Parse throws if a value isn't numeric.
        AttackCha = (float.Parse(newConfig.GetValue("Attack")) - float.Parse(oldConfig.GetValue("Attack"))) * float.Parse(beishu.GetValue("Attack"));
        HpCha = (float.Parse(newConfig.GetValue("Hp")) - float.Parse(oldConfig.GetValue("Hp"))) * float.Parse(beishu.GetValue("Hp"));
    }

}
