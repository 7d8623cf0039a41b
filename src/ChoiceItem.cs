/*
 * A hero card widget used in selection lists. Setting Info copies quality, name, icon, level and
 * stars into the child widgets and attaches a single click listener. Setting EnterType then
 * decides the level colour, the dead mark and the HP/morale bars for the current scene. IsClick
 * and IsDead share the Mark image through MarkCtrl, so a deployed hero's mark is never replaced by
 * the dead mark. Info must be set to a hero before EnterType, IsShowBlood(true) or AddTips,
 * because they read its fields directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChoiceItem : MonoBehaviour
{
    /// <summary>
    /// 点击按钮
    /// </summary>
    public Button ChoiceBtn;

    /// <summary>
    /// 头像框
    /// </summary>
    public Image IconBg;

    /// <summary>
    /// 头像
    /// </summary>
    public Image Icon;

    /// <summary>
    /// 阵亡遮罩
    /// </summary>
    public Image Mark;

    /// <summary>
    /// 远征遮罩
    /// </summary>
    public Image ConMark;

    /// <summary>
    /// 城池遮罩
    /// </summary>
    public Image City;

    /// <summary>
    /// 军团
    /// </summary>
    public Image HeroType;

    /// <summary>
    /// 等级高低标识
    /// </summary>
    public Image FrameTit;

    /// <summary>
    /// 等级数值
    /// </summary>
    public Text Level;

    /// <summary>
    /// 显示武将星级
    /// </summary>
    public Image LevelBg;

    /// <summary>
    /// 血条
    /// </summary>
    public Slider Hp;

    /// <summary>
    /// 士气条
    /// </summary>
    public Slider Mp;//士气条

    public Image LordTit;

    /// <summary>
    /// 星级
    /// </summary>
    public GameObject[] Stars;

    /// <summary>
    /// 名字
    /// </summary>
    public Text Name;

    public Image TypeImg;

    /// <summary>
    /// 主队标识
    /// </summary>
    public GameObject Title;

    /// <summary>
    /// 金色版武将框
    /// </summary>
    public GameObject RectActive;

    /// <summary>
    /// 灰色版武将框
    /// </summary>
    public GameObject RectNotActive;
    
    /// <summary>
    /// 主界面血条和士气
    /// </summary>
    public GameObject Blood;

    /// <summary>
    /// 羁绊标识
    /// </summary>
    public GameObject FetterSign;

    /// <summary>
    /// 时空战限制等级
    /// </summary>
    public GameObject ClickLimit;

    /// <summary>
    /// 时空战等级限制
    /// </summary>
    public GameObject ChoiceLimitLv;

    /// <summary>
    /// 时空战兵种限制
    /// </summary>
    public GameObject ChoiceLimitType;

    HeroInfo info;

    public bool bIsMove;

    /// <summary>
    /// Keeps the listener from being added again when Info is reassigned.
    /// </summary>
    bool bIsOnClick = false;

    /// <summary>
    /// Light blue level colour, used as the default and for "level at or above the main hero".
    /// </summary>
    Color BlueColor = new Color(0.59607846f, 0.92941177f, 1,1);

    Vector3 pos0 = new Vector3(0, 0, 0);
    Vector3 pos1 = new Vector3(16, 0, 0);
    Vector3 pos2 = new Vector3(8, 0, 0);

    int quality=0;

    /// <summary>
    /// 是否为出战武将
    /// </summary>
    bool isClick;
    /// <summary>
    /// 是否为阵亡武将
    /// </summary>
    bool isDead;

    /// <summary>
    /// Mirrors the last value passed to RectCtrl.
    /// </summary>
    public bool bRectActive = true;

    /// <summary>
    /// Selects which HP and morale fields IsShowBlood reads, and which dead check EnterType
    /// applies.
    /// </summary>
    HeroChoice.EnterType enterType;

    void Awake()
    {
        if (Title != null)
            Title.GetComponent<Image>().sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhu_biao");
        // Reloads the Mark sprite that was assigned in the editor through the atlas loader, under
        // its own name. One specific name is taken from the MainLineUI folder and every other name
        // from BattleUI.
        if (Mark != null && Mark.sprite != null && Mark.sprite.name != null)
        {
            if (Mark.sprite.name == "mengbang")
            {
                Mark.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("MainLineUI/" + Mark.sprite.name);
            }
            else
            {
                Mark.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/" + Mark.sprite.name);
            }
               
        }
    }

    /// <summary>
    /// 对武将信息赋值/获取武将信息
    /// </summary>
    public HeroInfo Info
    {
        get
        {
            return info;
        }
        set
        {
            info = value;
            // Null stores the field but leaves every widget unchanged and adds no listener.
            if (info == null)
            {
                return;
            }

            Quality = info.iQuality;
            HeroName = info.sHeroName;
            IconName = info.sIconName;
            Lv = info.iLevel;
            if (City != null)//不在主界面的不需要改变星级
                StarCtrl(info.iStarLevel);

            // The click listener is added at most once, to ChoiceBtn if it exists, else to the
            // card's own Button.
            if (bIsOnClick == false)
            {
                if (ChoiceBtn != null)
                {
                    ChoiceBtn.onClick.AddListener(ChoiceClick);
                    bIsOnClick = true;
                }
                else
                {
                    if (transform.GetComponent<Button>() != null)
                    {
                        transform.GetComponent<Button>().onClick.AddListener(OnSelectHero);
                        bIsOnClick = true;
                    }
                }           
            }
        }
    }

    /// <summary>
    /// 武将品质颜色: 0白 1绿 2蓝 3紫 4金 5彩
    /// </summary>
    public int Quality
    {
        get
        {
            return quality;
        }
        set
        {//品质
            // Both frame sprites are looked up from the new value before it is cached. No range
            // check is made here.
            IconBg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(HeroData.QualityColor(value));
            FrameTit.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(HeroData.FrameTit(value));
            quality = value;
        }

    }

    /// <summary>
    /// 等级设置，获取
    /// </summary>
    public int Lv
    {
        get
        {
            // Parses the label text, so a label that is not an integer throws FormatException.
            return int.Parse(Level.text);
        }
        set
        {
            Level.text = value.ToString();
        }
    }

    /// <summary>
    /// 武将图标名字设置
    /// </summary>
    public string IconName
    {
        set
        {
            Icon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(value);
        }
    }

    /// <summary>
    /// 武将名字设置，获取
    /// </summary>
    public string HeroName
    {
        // The getter reads Name unconditionally, while the setter skips silently when Name is
        // null.
        get { return Name.text; }
        set
        {
            if (Name != null)
            {
                Name.text = value;
            }
        }
    }

    /// <summary>
    /// 出战选中，并有对应的标识符
    /// </summary>
    public bool IsClick
    {
        get { return isClick; }
        set
        {
            // Setting false hides Mark and restores white tints even if the hero is dead.
            MarkCtrl(value, "BattleUI/yuanzheng_chuzhan");
            isClick = value;
        }
    }

    /// <summary>
    /// 阵亡，并有对应的标记符
    /// </summary>
    public bool IsDead
    {
        get { return isDead; }
        set
        {
            // While the hero is deployed, the Mark stays on the deploy sprite; the dead flag is
            // still stored.
            if (!IsClick)
            {
                MarkCtrl(value, "BattleUI/zhenwang");
            }

            isDead = value;
        }
    }

    /// <summary>
    /// 血条&士气条的启动与关闭
    /// </summary>
    public bool IsShowBlood
    {
        get { return Blood.gameObject.activeInHierarchy; }
        set 
        {
            Blood.gameObject.SetActive(value);
            if (value)
            {
                // The HP bar is shown only when iType is 1. The morale bar is not toggled here.
                bool bActive = info.iType == 1;
                Hp.gameObject.SetActive(bActive);

                // EBFPanel reads the regular HP and power fields; any other scene reads the tower
                // fields.
                bool bFlag = enterType == HeroChoice.EnterType.EBFPanel;

                float fMp = bFlag ? info.fPower : info.fTowerPower;
                float fHp = bFlag ? info.fResHp : info.fTowerResHp;
                // Fraction of current HP over full HP including the bonus, e.g. 300 / (500 + 100)
                // = 0.5.
                Hp.value = (fHp) * 1.0f / (info.iHp + info.fAddHp);
                if (fMp >= 0)
                {
                    // Non-negative morale is divided by iMaxPower, e.g. 50 / 100 = 0.5.
                    Mp.value = (fMp) * 1.0f / info.iMaxPower;
                }
                else
                {
                    // Negative morale is divided by the maximum minus the hero skill's
                    // ConsumeMorale, e.g. -20 / (100 - 40) ≈ -0.33.
                    int iConsumeMorale = SkillDataManager.GetInst().GetSkillBaseInfoByHero(info).ConsumeMorale;

                    Mp.value = (fMp) * 1.0f / (info.iMaxPower-iConsumeMorale);
                 


                }



            }
        }
    }

    /// <summary>
    /// 羁绊标识启动与关闭
    /// </summary>
    public bool IsShowFetterSign
    {
        get { return FetterSign == null ? false : FetterSign.gameObject.activeInHierarchy; }
        set 
        {
            if (FetterSign != null)
            {
                FetterSign.gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// 单个武将界面士气条
    /// </summary>
    public bool IsShowMp
    {
        get { return Mp.gameObject.activeInHierarchy; }
        set { Mp.gameObject.SetActive(value); }
    }


    /// <summary>
    /// 场景类型
    /// </summary>
    public HeroChoice.EnterType EnterType
    {
        get
        {
            return enterType;
        }

        set
        {

            //并且等级与角色等级对比，高则变成蓝色，低则变成红色，一样则不变色。
            enterType = value;
            // The backing field is reset directly, so the mark is untouched until a branch below
            // assigns IsDead through the property.
            isDead = false;
            Level.color = BlueColor;

            if (enterType == HeroChoice.EnterType.HierarchyPanel)
            {
                LvColorCtrl();
            }
            else if (enterType == HeroChoice.EnterType.EBFPanel)
            {
                // Zero remaining HP counts as dead.
                IsDead = info.fResHp <= 0;
            }
            else if (enterType == HeroChoice.EnterType.TagMatch)
            {
                IsDead = info.fTowerResHp <= 0;
            }
            // Bars are shown only in EBFPanel and TagMatch; every other scene just hides Blood.
            IsShowBlood = (enterType == HeroChoice.EnterType.EBFPanel || enterType == HeroChoice.EnterType.TagMatch);
        }
    }

    /// <summary>
    /// //星级控制,显示  starLevel点亮小星星颗数
    /// </summary>
    /// <param name="starLevel"></param>
    public void StarCtrl(int starLevel)
    {       
        SetPostion();       
        for (int i = 0; i < Stars.Length; i++)
        {
            // Any star level above 5 switches every star to the second sprite.
            if (starLevel/5f > 1)
            {
                Stars[i].gameObject.GetComponent<Image>().sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/xingxing6-10");
            }
            else
            {
                Stars[i].gameObject.GetComponent<Image>().sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/xiaoxingxing");
            }
            // Lit stars = (starLevel - 1) % 5 + 1. For starLevel 7: 6 % 5 = 1, so stars 0 and 1
            // light, using the high sprite. For starLevel 5, all five light with the normal
            // sprite. For starLevel 0, C# gives -1 % 5 = -1, so none light.
            Stars[i].SetActive(i <= (starLevel - 1) % 5);
        }
    }

    /// <summary>
    /// 返回生死判定,并标记符
    /// </summary>
    /// <param name="isActive">true代表阵亡</param>
    public void MarkCtrl(bool isActive, string spriteName = null)
    {
        if (Mark != null)
        {
            Mark.gameObject.SetActive(isActive);
        }
        // Active tints the icon frame and both bar images grey; inactive restores white.
        if (isActive)
        {
            IconBg.color = Color.gray;
            if (Hp != null)
            {
                Hp.gameObject.GetComponent<Image>().color = Color.gray;
            }
            if (Mp != null)
            {
                Mp.gameObject.GetComponent<Image>().color = Color.gray;
            }
        }
        else
        {
            IconBg.color = Color.white;
            if (Hp != null)
            {
                Hp.gameObject.GetComponent<Image>().color = Color.white;
            }
            if (Mp != null)
            {
                Mp.gameObject.GetComponent<Image>().color = Color.white;
            }
        }
        // The sprite is swapped only when a name is given, even when the mark is being hidden.
        if (spriteName != null && Mark != null)
        {
            Mark.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(spriteName);
        }
    }


    /// <summary>
    /// 武将底板控制,一般情况下色调都是金色,不上阵低下都是灰色
    /// </summary>
    public void RectCtrl(bool isActive)
    {
        bRectActive = isActive;

        RectActive.gameObject.SetActive(isActive);//代表上阵
        RectNotActive.gameObject.SetActive(!isActive);//代表不上阵
    }


    /// <summary>
    /// 等级颜色显示
    /// </summary>
    public void LvColorCtrl()
    {
        //如果是时空战武将列表时,将获得时空战主将等级用作参考
        int iMainHeroLv = 0;
        // Battle type 3 takes the reference level from BattleNewPanel's first hero item; every
        // other type uses PassBattlePanel's. Both parse label text.
        if (SceneInit.m_iBattleType == 3)
        {
            iMainHeroLv = int.Parse(BattleNewPanel.GetInst().m_HeroItems[0].Level.text);
        }
        else
        {
            iMainHeroLv = int.Parse(PassBattlePanel.GetInst().m_HeroItems[0].Level.text);
        }
        if (info!=null)
            Level.color = HeroData.GetHeroInfo(info.iListID).iLevel >= iMainHeroLv ? BlueColor : Color.red;
    }

    /// <summary>
    /// 星级位置控制
    /// </summary>
    private void SetPostion()
    {
        if (info == null)
        {
            return;
        }

    }

    /// <summary>
    /// 添加通关武将tips
    /// </summary>
    public void AddTips(int PassId)
    {
        // Requires Info to be set, because its list ID is passed to the tip.
        TipsManager.GetInst().InitTipItem(gameObject, Enum_Tips.PassHero, Info.iListID, 4, PassId);
    }




    /// <summary>
    /// 出战武将
    /// </summary>
    public void ChoiceClick()
    {
        ZhiLiPanel.m_Inst.OnChoiceHero(gameObject);
    }

    /// <summary>
    /// 选择武将
    /// </summary>
    private void OnSelectHero()
    {
        // Forwards only when a ClickLimit exists and is hidden, so a card without ClickLimit never
        // forwards the click.
        if (ClickLimit != null && ClickLimit.activeSelf == false)
        {
            HeroChoice.GetInst().OnAssignClick(gameObject);
        }
    }
    
    /// <summary>
    /// 时空战等级限制显示
    /// </summary>
    /// <param name="limitType"></param>
    public void AddLimit(LimitType limitType)
    {
        // Lv and Type show the ClickLimit overlay, which blocks OnSelectHero; None hides all three
        // objects.
        switch (limitType)
        {
            case LimitType.Lv:
                ClickLimit.SetActive(true);
                ChoiceLimitLv.SetActive(true);
                ChoiceLimitLv.GetComponent<Text>().text = ConfigData.GetStaticText("80058");
                ChoiceLimitType.SetActive(false);
                break;
            case LimitType.Type:
                ClickLimit.SetActive(true);
                ChoiceLimitLv.SetActive(false);
                ChoiceLimitType.SetActive(true);
                ChoiceLimitType.GetComponent<Text>().text = ConfigData.GetStaticText("80059");
                break;
            case LimitType.None:
                ClickLimit.SetActive(false);
                ChoiceLimitLv.SetActive(false);
                ChoiceLimitType.SetActive(false);
                break;
            default:
                break;
        } 
    }

    public enum LimitType
    {
        Lv,
        Type,
        None,
    }
}
