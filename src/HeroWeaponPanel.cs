/*
 * Drives the hero's weapon page: whether the weapon is owned or equipped, its star level, its
 * experience bar, and the stat bonus for the current and next star. SetData is the full refresh:
 * it reloads the hero record, then sets the item state, stats, stars and bar, then asks
 * HeroWeaponUpStarPanel to refresh. The static WeaponActiveRes and UpExpRes setters are entry
 * points for server replies. On success they compare the cached m_HeroInfo with fresh HeroData and
 * redraw; on failure they request the hero info again. StarUpPrompt has to run while m_HeroInfo
 * still holds the old record, because it shows the difference between the old and new values.
 */
using System.Collections;
using System.Collections.Generic;
using GameLogic;
using UnityEngine;
using System;

/// <summary>
/// Description:英雄神兵面板
/// </summary>
public class HeroWeaponPanel : MonoBehaviour
{
    #region 组件成员
    public HeroInfo m_HeroInfo;
    public UnityEngine.UI.Image m_IconImg;
    public UnityEngine.UI.Image m_QualityImg;
    public UnityEngine.UI.Text m_NameTxt;
    public UnityEngine.UI.Text m_BelongTxt;
    public GameObject m_EquipInfoCon;
    public GameObject m_OldValueObj;
    public UnityEngine.UI.Text[] m_OldTitleTxt;
    public UnityEngine.UI.Text[] m_OldValueTxt;

    public GameObject m_NewValueObj;
    public UnityEngine.UI.Text[] m_NewTitleTxt;
    public UnityEngine.UI.Text[] m_NewValueTxt;

    public UnityEngine.UI.Image[] m_StartCon;
    public UnityEngine.UI.Image m_ExpBar;
    public UnityEngine.UI.Text m_ExpValueTxt;
    public UnityEngine.UI.Image m_StateImg;

    #endregion
    /// <summary>
    /// Experience stored on the weapon, capped at SumExp by RefreshProgressVal.
    /// </summary>
    [HideInInspector]
    public float CurrentExp;

    [HideInInspector]
    public int WeaponStar = -1;
    [HideInInspector]
    public int LimitLevel;
    [HideInInspector]
    public int SumExp;
    /// <summary>
    /// 0 active, 1 not owned, 2 owned and equippable, 3 owned but hero level below CanEquipLv; set
    /// by SetItemInfo.
    /// </summary>
    [HideInInspector]
    public int PanelState;
    /// <summary>
    /// Hero level needed before the weapon can be equipped, read in Start.
    /// </summary>
    private int CanEquipLv;

    /// <summary>
    /// Maps ValueFilter index keys "0" to "4" to attribute titles, in the order attack, hp, force,
    /// resourcefulness, rule-world.
    /// </summary>
    private Dictionary<string, string> TitList;

    /// <summary>
    /// Entry n holds n+1 placeholders on separate lines; string.Format ignores any extra arguments,
    /// so one call can pass all five.
    /// </summary>
    private string[] strs = new string[7]{"{0}","{0}\n{1}","{0}\n{1}\n{2}","{0}\n{1}\n{2}\n{3}","{0}\n{1}\n{2}\n{3}\n{4}","{0}\n{1}\n{2}\n{3}\n{4}\n{5}",
        "{0}\n{1}\n{2}\n{3}\n{4}\n{5}\n{6}"};

    public static HeroWeaponPanel f_instance
    {
        get { return _inst; }
    }

    private int weaponId = -1;
    public int WeaponId
    {
        get { return weaponId; }
    }
    private static HeroWeaponPanel _inst;

    /// <summary>
    /// Static flag read by the WeaponActiveRes getter; the setters shown never assign it.
    /// </summary>
    private static bool m_weaponActive;
    private static bool m_UpExp;

    private void Awake()
    {
        _inst = this;
    }
    private void Start()
    {
        // int.Parse throws if the InitValues row holds no number.
        CanEquipLv = int.Parse(ConfigData.GetValue("InitValues_Common", "HERO_WEAPON_EQUIP_LV", "Value"));
        TitList = new Dictionary<string, string>() 
		{ { "0",HeroListPanel.StrAttack}, {"1",HeroListPanel.StrHp},	
            {  "2",HeroListPanel.StrForce}, {"3",HeroListPanel.StrResourceFulness}, {"4", HeroListPanel.StrRuleWorld } };
        // The number of WeaponMath_Common rows is the star cap; until Start runs, LimitLevel is 0.
        LimitLevel = ConfigData.GetValue("WeaponMath_Common").m_Data.Count;

        // The icon click only does something when SetItemInfo has enabled raycasts and set
        // parameter 0 or 1.
        EventTriggerListener.Get(m_IconImg.gameObject).onClick = OnClickFun;
    }

    #region 成员
    public static bool WeaponActiveRes
    {
        get { return m_weaponActive; }
        set
        {
            // StarUpPrompt runs before SetData because SetData reloads m_HeroInfo, and the prompt
            // needs the old record to work out the gain.
            if (value)
            {
                //神兵激活领取属性
                HeroListPanel.GetInst().weaponPanel.StarUpPrompt();
                HeroListPanel.GetInst().weaponPanel.SetData();

                HeroData.ChangeRedState();
            }
            else
            {
                // A failed reply asks the server for this hero's info again, using the role id and
                // the clicked hero's list id.
                CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_INFO, new ArrayList()
                {RoleData.m_iRoleId,(byte)15,HeroBasicPanel.ClickedOne.info.iListID},false);
            }
        }
    }

    public static bool UpExpRes
    {
        get { return m_weaponActive; }
        set
        {
            if (value)
            {
                // Works through the shared list panel's instance, not this object, since the
                // setter is static.
                HeroWeaponPanel panel = HeroListPanel.GetInst().weaponPanel;
                // Star count from the cached record, before it is reloaded, compared with the
                // freshly stored one.
                int PreStar = panel.m_HeroInfo.iWeaponStar;
                int AftStar = HeroData.GetHeroInfo(HeroBasicPanel.ClickedOne.info.iListID).iWeaponStar;
                HeroWeaponUpStarPanel.f_instance.SetHoldProp();
                // A new star triggers the gain prompt and a full redraw; otherwise only the data
                // and the bar change, for example 40/100 becoming 70/100.
                if (AftStar > PreStar)
                {
                    //领取属性提示
                    panel.StarUpPrompt();
                    panel.SetData();
                }
                else
                {
                    // Reloads experience and star, then the bar is redrawn against the SumExp
                    // already held, since SetProgressBar is not called.
                    panel.SetInitalData();
                    panel.RefreshProgressVal();
                }
            }
            else
            {
                CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_INFO, new ArrayList()
                {RoleData.m_iRoleId,(byte)16,HeroBasicPanel.ClickedOne.info.iListID},false);
            }
        }
    }

    /// <summary>
    /// 打开神兵面板
    /// </summary>
    public void Open(bool isSetData = true)
    {
        // The upgrade container is switched on before this panel so that
        // HeroWeaponUpStarPanel.Open below works on an active hierarchy.
        if (!HeroListPanel.GetInst().m_goHeroWeaponUpStarTran.gameObject.activeSelf)
            HeroListPanel.GetInst().m_goHeroWeaponUpStarTran.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
        HeroListPanel.GetInst().m_bgObj.SetActive(false);
        // Callers pass false to show the panel without reloading its data.
        if (isSetData)
            SetData();
        //培养面板
        HeroWeaponUpStarPanel.f_instance.Open();
    }

    /// <summary>
    /// Order matters: the hero record and star must be reloaded before the item, stat, star and bar
    /// methods that read them.
    /// </summary>
    public void SetData()
    {
        // Clears experience and star to -1 before the fresh values are read.
        ResetInitData();
        SetInitalData();
        SetItemInfo();
        SetProperty();
        SetStar();
        SetProgressBar();

        HeroWeaponUpStarPanel.f_instance.LoadWeaponModel();
        HeroWeaponUpStarPanel.f_instance.SetUpBtnTxt();
        HeroWeaponUpStarPanel.f_instance.SetHoldProp();
    }

    private void ResetInitData()
    {
        CurrentExp = 0;
        WeaponStar = -1;

        HeroWeaponUpStarPanel.f_instance.ResetInitData();
    }

    public void SetInitalData()
    {
        // The freshly fetched record also replaces ClickedOne.info, so both hold the same object
        // after this.
        m_HeroInfo = HeroBasicPanel.ClickedOne.info = HeroData.GetHeroInfo(HeroBasicPanel.ClickedOne.info.iListID);
        CurrentExp = m_HeroInfo.fWeaponExp;
        WeaponStar = m_HeroInfo.iWeaponStar;
        SetUpUseCount();
    }

    public void SetUpUseCount()
    {
        SetUpCountneed();
        HeroWeaponUpStarPanel.f_instance.SetSingleExp();
    }

    /// <summary>
    /// 设置升级消耗
    /// </summary>
    private void SetUpCountneed()
    {
        // If the current star has no row, for example at -1 or past the cap, the upgrade costs
        // keep their previous values.
        if (ConfigData.GetValue("WeaponMath_Common").HasRow(WeaponStar.ToString()))
        {
            HeroWeaponUpStarPanel.f_instance.ItemUpNeed = int.Parse(ConfigData.GetValue("WeaponMath_Common", WeaponStar.ToString(), "ItemConsume"));
            HeroWeaponUpStarPanel.f_instance.GoldUpNeed = int.Parse(ConfigData.GetValue("WeaponMath_Common", WeaponStar.ToString(), "GoldConsume"));
        }
    }

    /// <summary>
    /// 设置神兵状态信息
    /// </summary>
    public void SetItemInfo()
    {
        //物品品质Icon
        int equipCount = 0;
        // Defaults used when the hero has no weapon row: this background, an empty icon and an
        // empty name.
        string sIconBg = "BattleUI/baijia";
        string sIcon = string.Empty;
        string sDisplayName = string.Empty;
        string Id = m_HeroInfo.sHeroName;
        // The weapon id is "110" followed by the hero's list id, so list id 25 gives item 11025.
        string ItemId = string.Format("110{0}", m_HeroInfo.iListID);
        //设置物件状态

        if (ItemData.WeaponItem.HasRow(ItemId))
        {
            // weaponId changes only when a row exists, so a hero without a weapon keeps the
            // previous id.
            weaponId = int.Parse(ItemId);
            ItemInfo itemInfo = ItemData.GetLocalItemInfo(weaponId);
            if (itemInfo != null)
            {
                sIconBg = itemInfo.sIconBg;
                sIcon = itemInfo.sIcon;
                sDisplayName = itemInfo.sDisplayName;
                equipCount = itemInfo.iType;
                // An active weapon (star above -1) gets state 0 and no overlay; the branch below
                // handles inactive ones.
                if (m_HeroInfo.iWeaponStar > -1)
                    PanelState = 0;
            }
            // Grey materials, the state badge and click raycasts are reset first so nothing from
            // the previous hero remains.
            m_IconImg.material = null;
            m_QualityImg.material = null;
            m_StateImg.gameObject.SetActive(false);
            m_IconImg.raycastTarget = false;
            // A star of -1 means the weapon has not been activated yet.
            if (m_HeroInfo.iWeaponStar == -1)
            {
                //已获得
                if (ItemData.IsHaveInServer(weaponId))
                {
                    //可装备
                    if (m_HeroInfo.iLevel >= CanEquipLv)
                    {
                        // Owned and level high enough: a badge shows and a click (parameter 0)
                        // sends the activate request.
                        m_StateImg.sprite = m_StateImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/kezhuangbei");
                        m_StateImg.gameObject.SetActive(true);
                        m_IconImg.raycastTarget = true;
                        EventTriggerListener.Get(m_IconImg.gameObject).parameter = 0;
                        PanelState = 2;
                    }
                    else
                    {
                        // Owned but level too low: only the icon turns grey, and a click
                        // (parameter 1) shows the level needed.
                        m_StateImg.sprite = m_StateImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/weizhuangbei");
                        m_StateImg.gameObject.SetActive(true);
                        m_IconImg.material = Assets.Code.Load.CSAssetsMgr.f_instance.LoadMaterial("MAT_UIGrey");
                        m_QualityImg.material = null;
                        EventTriggerListener.Get(m_IconImg.gameObject).parameter = 1;
                        m_IconImg.raycastTarget = true;
                        PanelState = 3;
                    }
                }
                else
                {

                    // Not owned: icon and frame turn grey and the icon cannot be clicked.
                    m_StateImg.gameObject.SetActive(true);
                    m_StateImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/wuzhuangbei");
                    m_IconImg.material = Assets.Code.Load.CSAssetsMgr.f_instance.LoadMaterial("MAT_UIGrey");
                    m_QualityImg.material = Assets.Code.Load.CSAssetsMgr.f_instance.LoadMaterial("MAT_UIGrey");
                    m_IconImg.raycastTarget = false;

                    // PanelState is only assigned when the weapon row exists, so for a hero
                    // without one it keeps its previous value.
                    PanelState = 1;
                }
            }
        }
        else
        {
            // With no weapon row the icon cannot be clicked and no badge is shown.
            m_IconImg.raycastTarget = false;
            m_StateImg.gameObject.SetActive(false);
        }
        //Icon
        m_QualityImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(sIconBg);
        m_IconImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(sIcon);
        m_NameTxt.text = sDisplayName;
        // Static text "81016" is a format string given the hero's name.
        m_BelongTxt.text = string.Format(ConfigData.GetStaticText("81016"), Id);
    }

    private void OnClickFun(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect((int)EMSound.Btn_Normal);
        // Reads the parameter SetItemInfo stored on the icon's listener.
        switch ((int)EventTriggerListener.Get(go).parameter)
        {
            // The server reply arrives through WeaponActiveRes.
            case 0:
                CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_WEAPON_ACTIVE, new ArrayList() { RoleData.m_iRoleId, m_HeroInfo.iListID },false);
                break;
            case 1:
                MsgBoxPanel.GetInst().ShowInfo(string.Format(ConfigData.GetStaticText("81025"), CanEquipLv));
                break;
        }
    }

    /// <summary>
    /// 设置神兵属性信息
    /// </summary>
    public void SetProperty()
    {
        // Stars are padded to two digits for the row id: star 3 of hero 25 gives "1102503", star
        // 12 gives "1102512".
        string starLv = WeaponStar < 10 ? string.Format("0{0}", WeaponStar) : WeaponStar.ToString();
        string preID = string.Format("{0}{1}{2}", "110", m_HeroInfo.iListID, starLv);
        SetSingleProp(preID, m_OldValueTxt);
        // The next-star row is filled only while the hero's star is below the cap.
        if (m_HeroInfo.iWeaponStar <= LimitLevel - 1)
        {
            // Uses 9 as the cut-off because it pads star+1: star 3 gives "04", star 9 gives "10".
            string AftstarLv = WeaponStar < 9 ? string.Format("0{0}", WeaponStar + 1) : (WeaponStar + 1).ToString();
            string AftID = string.Format("{0}{1}{2}", "110", m_HeroInfo.iListID, AftstarLv);
            SetSingleProp(AftID, m_NewValueTxt);
        }
    }

    private void SetSingleProp(string Id, UnityEngine.UI.Text[] PropertyVals)
    {
        // A missing row shows zeros in the first five slots and leaves the title objects as they
        // were.
        if (ConfigData.GetValue("WeaponUpStar_Common").HasRow(Id))
        {
            ConfigRow rows = ConfigData.GetValue("WeaponUpStar_Common", Id);
            string Attack = rows.GetValue("Attack");
            string Defence = rows.GetValue("Defence");
            string Hp = rows.GetValue("Hp");
            string Force = rows.GetValue("Force");
            string Resourcefulness = rows.GetValue("Resourcefulness");
            string RuleWorld = rows.GetValue("RuleWorld");
            string Polity = rows.GetValue("Polity");
            string Charm = rows.GetValue("Charm");
            // Only five columns are shown; the defence, polity and charm values read above are not
            // passed to ValueFilter.
            Dictionary<string, string> ResultVal = ValueFilter(new string[] { Attack, Hp, Force, Resourcefulness, RuleWorld });
            var valIt = ResultVal.GetEnumerator();
            //setEnbleTitle
            for (int i = 0; i < PropertyVals.Length; i++)
            {
                // Slots past the number of non-empty stats keep their old value text but hide
                // their titles.
                bool IsActive = (i < ResultVal.Count);
                if (IsActive)
                {
                    valIt.MoveNext();
                    // The first two shown slots get a percent sign because of their position,
                    // whatever attributes ended up there after filtering.
                    PropertyVals[i].text = string.Format("+{0}{1}", valIt.Current.Value, i < 2 ? "%" : string.Empty);
                    string CurTit = string.Format("{0}:", TitList[valIt.Current.Key]);
                    // Titles are written to both columns, so whichever call runs last sets the
                    // titles shared by the two columns.
                    m_NewTitleTxt[i].text = m_OldTitleTxt[i].text = CurTit;
                }
                m_OldTitleTxt[i].gameObject.SetActive(IsActive);
                m_NewTitleTxt[i].gameObject.SetActive(IsActive);
            }
        }
        else
        {
            // Fixed zero text assumes at least five value slots; the first two get percent signs,
            // as in the filled case.
            PropertyVals[0].text = "+0%";
            PropertyVals[1].text = "+0%";
            PropertyVals[2].text = "+0";
            PropertyVals[3].text = "+0";
            PropertyVals[4].text = "+0";
        }

    }

    /// <summary>
    /// 属性值空值过滤
    /// </summary>
    /// <param name="OriginalValues">原始值（string类型）</param>
    /// <returns>返回过滤后的值</returns>
    private Dictionary<string, string> ValueFilter(string[] OriginalValues)
    {
        // Keys are each value's position in the input array, so a skipped empty value leaves a
        // gap; for example, an empty Hp gives keys "0", "2", "3".
        Dictionary<string, string> ResultVal = new Dictionary<string, string>();
        for (int i = 0; i < OriginalValues.Length; i++)
        {
            string VarVal = OriginalValues[i];
            // The ContainsKey check can never fail, since each index is added once.
            if (VarVal != string.Empty && VarVal != null)
                if (!ResultVal.ContainsKey(i.ToString()))
                    ResultVal.Add(i.ToString(), VarVal);
        }
        return ResultVal;
    }

    private void SetStar()
    {
        for (int i = 0; i < m_StartCon.Length; i++)
        {
            m_StartCon[i].gameObject.SetActive(true);
            // Stars below WeaponStar are lit; with 5 images and WeaponStar 3, the first three are
            // lit and two are grey.
            m_StartCon[i].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(i < WeaponStar ? "BattleUI/xingxing" : "BattleUI/xingxing_hui");
        }
    }

    private void SetProgressBar()
    {
        // A star outside 0 to LimitLevel-1 has no SumExp row, so the bar is zeroed instead.
        if (WeaponStar > -1 && WeaponStar <= LimitLevel - 1)           
            SumExp = int.Parse(ConfigData.GetValue("WeaponMath_Common", WeaponStar.ToString(), "SumExp"));
        else
        {
            SumExp = 0;
            CurrentExp = 0;
        }
        RefreshProgressVal();
    }

    public void RefreshProgressVal()
    {
        // Experience above the threshold is shown as full: 150 against 100 shows "100/100".
        CurrentExp = CurrentExp > SumExp ? SumExp : CurrentExp;
        m_ExpValueTxt.text = string.Format("{0}/{1}", CurrentExp, SumExp);
        // A SumExp of 0 gives an empty bar and avoids dividing by zero.
        m_ExpBar.fillAmount = SumExp == 0 ? 0 : CurrentExp * 1.0f / SumExp;
    }
    #endregion
    public void StarUpPrompt()
    {
        // Fresh record from HeroData; m_HeroInfo must still hold the record from before the
        // upgrade.
        HeroInfo info = HeroData.GetHeroInfo(m_HeroInfo.iListID);
        int aftNum = -1;
        string SingleVal = string.Empty;
        // Each gain is the new base plus bonus minus the old base plus bonus, so a 120 to 150
        // attack change gives 30.
        float a = (info.iAttack + info.fAddAttack) - (m_HeroInfo.iAttack + m_HeroInfo.fAddAttack);
        float d = (info.iDefence + info.fAddDefence) - (m_HeroInfo.iDefence + m_HeroInfo.fAddDefence);
        float h = (info.iHp + info.fAddHp) - (m_HeroInfo.iHp + m_HeroInfo.fAddHp);
        float f = (info.iForce + info.fAddForce) - (m_HeroInfo.iForce + m_HeroInfo.fAddForce);
        float r = (info.iResourcefulness + info.fAddResourcefulness) - (m_HeroInfo.iResourcefulness + m_HeroInfo.fAddResourcefulness);
        float w = (info.iRuleWorld + info.fAddRuleWorld) - (m_HeroInfo.iRuleWorld + m_HeroInfo.fAddRuleWorld);
        float p = (info.iPolity + info.fAddPolity) - (m_HeroInfo.iPolity + m_HeroInfo.fAddPolity);
        float s = (info.iCharm + info.fAddCharm) - (m_HeroInfo.iCharm + m_HeroInfo.fAddCharm);
        var iter = ValueFilter(new string[] { a.ToString(), d.ToString(), h.ToString(), f.ToString(), r.ToString(),
         w.ToString(), p.ToString(), s.ToString() }).GetEnumerator();
        // aftNum ends as the number of positive gains minus one, which, kept within 0 to 4, is the index into strs;
        // five entries are always read from the iterator below.
        if (a > 0) aftNum++;
        if (d > 0) aftNum++;
        if (h > 0) aftNum++;
        if (f > 0) aftNum++;
        if (r > 0) aftNum++;
        if (w > 0) aftNum++;
        if (p > 0) aftNum++;
        if (s > 0) aftNum++;
        // Each MoveNext returns the next filtered entry in insertion order, so these read the
        // first five.
        iter.MoveNext();
        string startStr = iter.Current.Key;
        string StarV = iter.Current.Value;
        iter.MoveNext();
        string startStr1 = iter.Current.Key;
        string StarV1 = iter.Current.Value;

        iter.MoveNext();
        string twStr = iter.Current.Key;
        string TwV = iter.Current.Value;


        iter.MoveNext();
        string thStr = iter.Current.Key;
        string ThV = iter.Current.Value;

        iter.MoveNext();
        string frStr = iter.Current.Key;
        string FrV = iter.Current.Value;

        // Fighting power before the upgrade, read from the character panel's displayed text;
        // int.Parse throws if that text is not numeric.
        int PreForceVal = int.Parse(HeroListPanel.GetInst().characterPanel.AtkVal);
        // Fighting power recalculated from the new record; the difference is shown as a floating
        // text effect.
        int AftForceVal = HeroChoice.CalcFightingCapacity(info, 1);
        // The clamp limits the line count to the five stats read, so eight gains still show only
        // five lines.
        SingleVal = string.Format
            (strs[Mathf.Clamp(aftNum, 0, 4)], string.Format("{0}+{1}", TitList[startStr], StarV), string.Format("{0}+{1}"
            , TitList[startStr1], StarV1), string.Format("{0}+{1}", TitList[twStr], TwV), string.Format("{0}+{1}", TitList[thStr], ThV),
            string.Format("{0}+{1}", TitList[frStr], FrV));
        int refVal = (AftForceVal - PreForceVal);
        SCR_TextEffect.f_instance.ShowTextEffect(string.Format("{0}+{1}", ConfigData.GetStaticText("40254"), refVal), Vector3.zero,
            HeroListPanel.GetInst().gameObject, ETextColor.e_orange);
        // The stored display value is updated so that the next prompt measures its gain from this
        // new total.
        HeroListPanel.GetInst().characterPanel.AtkVal = AftForceVal.ToString();
    }

    public void RefreshRedPoint()
    {
        bool IsShowRedPoint = false;
        HeroInfo info = HeroBasicPanel.ClickedOne.info;
        string ItemId = string.Format("110{0}", info.iListID);
        if (ItemData.WeaponItem.HasRow(ItemId))
        {
            weaponId = int.Parse(ItemId);
            ItemInfo itemInfo = ItemData.GetLocalItemInfo(weaponId);
            // Same test as the equippable state in SetItemInfo: not active, owned on the server,
            // and hero level at least CanEquipLv.
            if (info.iWeaponStar == -1 && ItemData.IsHaveInServer(weaponId) && info.iLevel >= CanEquipLv)
            {
                IsShowRedPoint = true;
            }
        }
        // Every hero without a weapon row clears the dot, since the flag stays false.
        HeroWeaponUpStarPanel.f_instance.m_RedPointObj.SetActive(IsShowRedPoint);
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    public void Close()
    {
        // Reverses Open: hides this panel and the upgrade panel, then shows the list backgrounds
        // again.
        this.gameObject.SetActive(false);
        HeroListPanel.GetInst().msgPanel._goBackgroundParent.SetActive(true);
        //关闭培养面板
        HeroWeaponUpStarPanel.f_instance.Close();
        HeroListPanel.GetInst().m_bgObj.SetActive(true);

    }
}
