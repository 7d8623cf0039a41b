/*
 * Drives one hero card in a Unity UI list. Assigning Info classifies the hero as owned, not owned,
 * link or not active, using server data and the compose id. The heroType setter then fills icons,
 * frames, name, level, stars, rarity and unit-kind sprites through CSLoadAtlas.f_instance. Owned
 * heroes are drawn from the assigned HeroInfo, while every other type is drawn from a fresh
 * HeroInfo.New built from the same list id. For owned heroes with advance data, GovPostCtrl works
 * out a PostItem.State for each equip slot into PostStates and sets the red dot, and the click
 * methods wire Button listeners that hand this card to HeroBasicPanel.f_instance.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLogic.Load;
using System.Collections.Generic;

public class HeroItem : MonoBehaviour {

    public Text SubName;
    public Text DesName;

    public Text Lv;

    public Image RareOrder;

    public Image LvBg;

    public Image FrameTit;
    public Image FrameTitBg;

    public Image Mask;

    public GameObject RedPoint;

    public GameObject LbBg;

    public GameObject[] Rects;

    public Image citys;

    public Image objBg;

    public Image eftbg;

    public GameObject bgLight;

    public Image IconBg;

    public Image Icon;

    public Image OldIcon;
    public Image OldIconBg;

    public Image ItemBg;

    public Image ItemIcon;
    public Text fragTit;
    public Text fragCount;

    public Slider fragProgress;

    public GameObject GetBtn;

    public Button LinkBtn;

    public Image AcquireLinkParent;

    public Text AcquireLink;

    public HeroInfo info;

    public Image[] Equips;

    public GameObject[] Stars;

    public Transform _transform;

    /// <summary>
    /// 英雄栏位
    /// </summary>
    public int HeroIndex;

    /// <summary>
    /// 英雄类型
    /// </summary>
    private HeroType m_heroType;
    /// <summary>
    /// Six slots keyed 0 to 5, all starting at Detail. GovPostCtrl overwrites slot i for each
    /// Equips[i], and the indexer adds a new key if Equips holds more than six entries.
    /// </summary>
    public Dictionary<int, PostItem.State> PostStates = new Dictionary<int, PostItem.State>() {
       {0,PostItem.State.Detail },
       {1,PostItem.State.Detail },
       {2,PostItem.State.Detail },
       {3,PostItem.State.Detail },
       {4,PostItem.State.Detail },
       {5,PostItem.State.Detail }
    };

    private const int Normal = 0;

    private const int NotGet = 1;

    private const int Geted = 2;

    public enum HeroType
    {
        Normal = 0,     //已有英雄
        NotGet = 1,     //未拥有英雄
        Link = 2,        //带兵技能
        NotActive = 3  //未激活的带兵技能
    }

    public HeroType heroType
    {
        get
        {
            return m_heroType;
        }
        set
        {
            // Both branches below read info, so info must be assigned first; the Info setter
            // assigns it and then chooses this value.
            m_heroType = value;
            RightHeroItem.GetInst().RectCtrl((int)value);

            // The mask shows for NotGet, Link and NotActive, and is hidden only for owned heroes.
            Mask.gameObject.SetActive(heroType != HeroType.Normal);

            if (m_heroType == HeroType.Normal)
            {
                IconName = info.sLastPhoto;
                OldIconName = info.sIconName;
                if (IconBg != null)
                {
                    IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(info.sNewIconBgName);
                }

                if (OldIconBg != null)
                {
                    OldIconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(info.sIconBgName);
                }

                FrameTit.sprite = CSLoadAtlas.f_instance.LoadSprite(info.sFrameTit);

                if (FrameTitBg != null)
                {
                    FrameTitBg.sprite = CSLoadAtlas.f_instance.LoadSprite(info.sFrameTitBg);
                }

                DescriptionName = info.sHeroName;
                Level = info.iLevel;
                // Stars are set only in this branch, so the other types keep whatever stars the
                // card last showed.
                Star = info.iStarLevel;

                if (info.AdvanceInfo != null)
                {
                    SubPostName = info.AdvanceInfo.SubPostInfo.sSubPostName;
                    // With advance data the plain name is replaced by the star title and the name
                    // joined with '•'; for title X and name Y the text becomes "X•Y".
                    DescriptionName = string.Format("{0}•{1}", info.sStarTitle, info.sHeroName);
                    // GovPostCtrl also sets RedPoint. Without AdvanceInfo this branch leaves
                    // RedPoint as it was.
                    GovPostCtrl();
                }
            }
            else
            {
                // Display data for these types comes from a new HeroInfo built from the list id,
                // not from the assigned info.
                HeroInfo heroInfo = HeroInfo.New(info.iListID);
                IconName = heroInfo.sLastPhoto;
                OldIconName = heroInfo.sIconName;
                if (IconBg != null)
                {
                    IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(heroInfo.sNewIconBgName);
                }
                if (OldIconBg != null)
                {
                    OldIconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(heroInfo.sIconBgName);
                }
                FrameTit.sprite = CSLoadAtlas.f_instance.LoadSprite(heroInfo.sFrameTit);

                if (FrameTitBg != null)
                {
                    FrameTitBg.sprite = CSLoadAtlas.f_instance.LoadSprite(heroInfo.sFrameTitBg);
                }
                DescriptionName = heroInfo.sHeroName;
                Level = heroInfo.iLevel;

                if (m_heroType == HeroType.NotGet)
                {
                    RightHeroItem.GetInst().NotGetHeroItem(this);

                    ItemInfo itemInfo = ItemData.GetItemInfo(info.iComposeId, false);
                    ItemInfo itemInfoLocal = ItemData.GetLocalItemInfo(info.iComposeId);
                    // A missing item counts as 0 owned. With 30 owned and iComposeNum 50, ok is
                    // false and the red dot is hidden; at 50 or more it shows.
                    int myNum = itemInfo == null ? 0 : itemInfo.iHaveNum;

                    bool ok = myNum >= info.iComposeNum;

                    SetPos(RedPoint, ok);
                }
                else if (m_heroType == HeroType.Link)
                {
                    RightHeroItem.GetInst().LinkHeroItem(this);

                    SetPos(RedPoint, false);
                }
                else
                {
                    SetPos(RedPoint, false);
                }

            }

            if (citys != null)
            {
                citys.sprite = CSLoadAtlas.f_instance.LoadSprite(CityType(info.m_sKind));
            }

            // Rarity and the unit-kind sprite come from info in every branch.
            HeroRare = info.iHeroRare;

            Vector3 cp = RedPoint.transform.localPosition;

            Vector3 dp = DesName.transform.parent.localPosition;
        }
    }

    public HeroInfo Info
    {
        get
        {
            return info;
        }
        set
        {
            info = value;
            // A null value is stored, but the card is not refreshed.
            if (info == null)
            {
                return;
            }
            // Ownership is checked first, so an owned hero is Normal whatever its iComposeId.
            if (HeroData.ServerData.ContainsKey(info.iListID))
            {
                heroType = HeroType.Normal;
            }
            else if (info.iComposeId > 2)
            {
                heroType = HeroType.NotGet;
            }
            else if (info.iComposeId == 1)
            {
                heroType = HeroType.Link;
            }
            else if (info.iComposeId == 0)
            {
                heroType = HeroType.NotActive;
            }
        }
    }

    /// <summary>
    /// 替换图标
    /// </summary>
    public string IconName
    {
        set
        {
            // A null Icon is skipped, so this works for cards that have no such image.
            if (Icon == null)
            {
                return;
            }

            Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(value);
        }
    }

    public string OldIconName
    {
        set
        {
            if (OldIcon == null)
            {
                return;
            }

            OldIcon.sprite = CSLoadAtlas.f_instance.LoadSprite(value);
        }
    }

    public string SubPostName
    {
        get { return SubName.text; }
        set { SubName.text = value; }
    }

    public string DescriptionName
    {
        get { return DesName.text; }
        set { DesName.text = value; }
    }
    private int heroRare;
    /// <summary>
    /// 替换稀有度图标
    /// </summary>
    public int HeroRare
    {
        get { return heroRare; }
        set
        {
            heroRare = value;
            string path = string.Empty;
            path = GetPathByRareOrder(heroRare);
            // A rarity outside 1 to 4 gives an empty path, and the previous sprite is kept.
            if (path != string.Empty && RareOrder != null)
            {
                RareOrder.sprite = CSLoadAtlas.f_instance.LoadSprite(path);
            }
        }
    }

    /// <summary>
    /// 根据英雄稀有度给出路径
    /// </summary>
    public static string GetPathByRareOrder(int heroRare)
    {
        string path = string.Empty;
        switch (heroRare)
        {
            case 1:
                path = "Item/r";
                break;
            case 2:
                path = "Item/sr";
                break;
            case 3:
                path = "Item/ssr";
                break;
            case 4:
                path = "Item/ur";
                break;
            default:
                break;
        }
        return path;
    }

    private int level;
    public int Level
    {
        get { return level; }
        set
        {
            level = value;
            Lv.text = value.ToString();
        }
    }
    private int star;
    public int Star
    {
        get { return star; }
        set
        {
            star = value;
            for (int i = 0; i < Stars.Length; i++)
            {
                // Values above 5 use the second star sprite. For example, 7 / 5f = 1.4 selects it,
                // while 5 / 5f = 1 keeps the normal one.
                if (value / 5f > 1)
                {
                    Stars[i].gameObject.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/xingxing6-10");
                }
                else
                {
                    Stars[i].gameObject.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/guangqia_xingxingliang");
                }
                // (value - 1) % 5 is the last lit index. Star 7 gives 1, so two stars show; star 5
                // gives 4, so five show; star 0 gives -1 in C#, so none show.
                Stars[i].gameObject.SetActive(i <= ((value - 1) % 5));
            }


        }
    }

    public void GovPostCtrl()
    {
        // Declared outside the loop, so a slot whose status is neither 0 nor 1, or that lies past
        // count, stores whatever state the previous slot left.
        PostItem.State stateTmp = PostItem.State.Detail;
        if (info == null || Info.AdvanceInfo == null)
        {
            return;
        }
        // Slot i shows only when i + 1 <= count. With count 3, Equips[0..2] are visible and the
        // rest are hidden.
        int count = Info.AdvanceInfo.SubPostInfo.GovPostInfos.Count;

        for (int i = 0; i < Equips.Length; i++)
        {
            Image image = Equips[i];
            SetPos(image.gameObject, false);

            int subPostIndex = i + 1;
            if (subPostIndex <= count)
            {
                SetPos(image.gameObject, true);

                // Equips on the hero is keyed from 1, and a missing key is treated as status 0.
                int status = Info.Equips.ContainsKey(subPostIndex) ? Info.Equips[subPostIndex] : 0;

                HeroGovPostInfo governorPostInfo = Info.AdvanceInfo.SubPostInfo.GovPostInfos[i];

                bool[] calc = ItemData.ItemCalc(governorPostInfo.Consume);

                bool hmm = calc[0];
                bool aqq = calc[1];

                bool levelOk = Info.iLevel >= governorPostInfo.iHeroLevel;

                // The checks run in order and the last match wins. If hmm is true the state is
                // CanActive, or LevelLack when the level is too low. If hmm is false, aqq picks
                // ItemCanGet over ItemLack.
                if (status == 0)
                {
                    if (!hmm && !aqq)
                    {
                        stateTmp = PostItem.State.UnActive_ItemLack;
                    }
                    if (!hmm && aqq)
                    {
                        stateTmp = PostItem.State.UnActive_ItemCanGet;
                    }
                    if (hmm)
                    {
                        stateTmp = PostItem.State.UnActive_CanActive;
                    }
                    if (!levelOk && hmm)
                    {
                        stateTmp = PostItem.State.UnActive_LevelLack;
                    }
                }
                else if (status == 1)
                {
                    stateTmp = PostItem.State.Active_CanEquip;
                }
            }
            PostStates[i] = stateTmp;
        }
        // The red dot follows HeroData.isSingleCanEquip with all six flags set to true.
        SetPos(RedPoint, HeroData.isSingleCanEquip(Info, true, true, true, true, true, true));
    }

    private void RectCtrl(int index)
    {
        for (int i = 0; i < Rects.Length; i++)
        {
            // Only Rects[index] stays active. An index outside the array hides them all.
            Rects[i].gameObject.SetActive(i == index);
        }
    }

    private void SetPostion()
    {
        if (Info.iStarLevel % 2 == 1)
        {
        }
    }

    public void BgLightCtrl(bool isShow)
    {
        SetPos(bgLight, isShow);
    }

    private void SetPos(GameObject go, bool isShow)
    {
        go.SetActive(isShow);
    }

    private Vector3 pos0 = new Vector3(0f, 0f, 0f);
    private Vector3 pos1 = new Vector3(16f, 0f, 0f);
    private Vector3 pos2 = new Vector3(8f, 0f, 0f);

    public void OnNormalClick()
    {
        Button btn = gameObject.GetComponent<Button>();
        // Clearing first means repeated calls leave a single DoNormalClick handler.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(DoNormalClick);
    }

    void DoNormalClick()
    {
        HeroBasicPanel.f_instance.OnNormalClick(this, false);
    }

    void DoCanGetClick()
    {
        HeroBasicPanel.f_instance.OnIconClick(this);
    }

    void DoGetClick()
    {
        // Passes HeroBasicPanel.ClickedOne rather than this card. The recruit fields are written
        // after the panel call returns.
        HeroBasicPanel.f_instance.OnGetClick(HeroBasicPanel.ClickedOne);
        BaseData.m_RecruitType = 2;
        BaseData.m_bRecruitState = false;
    }

    public void AddMaskClick()
    {
        Button btn = Mask.GetComponent<Button>();
        // Listeners are added without clearing first, so each call adds another handler and one
        // tap fires it that many times.
        btn.onClick.AddListener(DoAddMaskClick);
    }

    /// <summary>
    /// 未拥有单个对象的图片点击
    /// </summary>
    void DoAddMaskClick()
    {
        HeroBasicPanel.f_instance.NotGetIconClick(this);
    }

    /// <summary>
    /// 带兵技能的点击事件
    /// </summary>
    public void NotGetLinkClick()
    {
        // Wired only while the shared link button is active, and cleared first so it holds a
        // single handler.
        if (RightHeroItem.GetInst().LinkBtn.gameObject.activeSelf)
        {
            Button btn = RightHeroItem.GetInst().LinkBtn.GetComponent<Button>();
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(DoNotGetLinkClick);
        }
    }
    /// <summary>
    /// 带兵技能的点击事件
    /// </summary>
    void DoNotGetLinkClick()
    {
        HeroBasicPanel.f_instance.NotGetLinkClick(this);
        MainBackBtn.f_instance.IsOpen(false);
    }

    /// <summary>
    /// 替换图片
    /// </summary>
    public string CityType(string m_sKind)
    {
        // Three kinds have their own sprite. Any other string falls back to the same sprite as
        // "战车".
        if (m_sKind == "单兵")
        {
            return "BattleUI/BS_tujibudui";
        }
        if (m_sKind == "火炮")
        {
            return "BattleUI/BS_fantankebudui";
        }
        if (m_sKind == "战车")
        {
            return "BattleUI/BS_tankebudui";
        }
        return "BattleUI/BS_tankebudui";
    }

    public void SuoMask(GameObject go)
    {
        // The HeroItem is taken from go, not from this card.
        HeroBasicPanel.f_instance.SuoMask(go.GetComponent<HeroItem>());
    }
}
