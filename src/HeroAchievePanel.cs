/*
 * Drives the star-up tab for the hero selected in HeroBasicPanel. SetData and RefreshMsg render
 * the star names, the stat gains to the next star, the skill, the achieve items, and an experience
 * bar measured against HeroData.StarLimitExp for the current star. A click on an item's detail
 * button does one of two things: if owned items fall short of the limit, it opens the acquire
 * view; otherwise UseExp spends experience into useCount and ExpUp sends it to the server as
 * C2S_HERO_UP_STAR. The server's answer arrives through the static UpStarRes setter, which
 * refreshes the HeroListPanel sub-panels and shows the power gain. Red points use the same
 * item-count test in ItemSet and RefreshRedPoint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Assets.Code.UI.Common;
using GameLogic.Load;
using System;
public class HeroAchievePanel : MonoBehaviour
{
    #region 成就组件
    public GameObject Normal;
    public Text TopLb;
    public Text NowStar;
    public Text NextStar;
    public Text ExpNum;
    public Slider ExpBar;
    public Text[] ValueTit;
    public Text[] Values;
    public SkillItem skillItem;
    public AchieveItem[] achieveItems;
    public Text m_Text1;
    public GameObject RedPoint;
    public GameObject StarUpEf;
    public GameObject StarUpEf2;
    #endregion

    private PanelTween panelTween;
    private HeroInfo heroInfo;
    /// <summary>
    /// Set in ItemSet to the owned count of the last slot processed, then compared with m_iLimitExp
    /// to choose between acquiring and spending.
    /// </summary>
    private int m_iHaveItemNum;
    /// <summary>
    /// Refreshed by ExpSet from the current star level's limit.
    /// </summary>
    private int m_iLimitExp;
    private const int atk = 0;
    private const int defence = 1;
    private const int hp = 2;
    private const int force = 3;
    private const int resourcefulness = 4;
    private const int polity = 5;
    private const int ruleWorld = 6; 
    private const int charm = 7;
    private const int hitRatio = 8;
    Color lbColor = new Color(61f / 255, 29f / 255, 8f / 255);
    private int initLevel;
    private int upLevel;
    private float initExp;
    private float limitExp;
    private float upSpeed;
    /// <summary>
    /// Read by AddProcess to tell a held press from a release.
    /// </summary>
    private bool isClick;
    private bool isLvMax;
    /// <summary>
    /// The item picked by OnAddExpRange; UseExp spends from it and ExpUp sends its list ID.
    /// </summary>
    private ItemInfo ClickInfo;
    private SkillBaseInfo SkillInfo;
    private SkillBaseInfo OldSkillInfo;
    private string topStr1;
    private string topStr2;
    private ConfigTable m_cfgHeroUpStarExp;
    /// <summary>
    /// Running total spent by UseExp. ExpUp sends it and then resets it to zero.
    /// </summary>
    private int useCount;
    static bool upStarRes = false;
    public static bool UpStarRes
    {
        get
        {
            return upStarRes;
        }
        // Setting the value does more than store it. False shows a failure message and re-requests
        // the hero's info from the server. True re-renders the hero panels. Both paths end with
        // ChangeRedState.
        set
        {
            upStarRes = value;
            if (!value)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40129"));
                 CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_INFO, 
                     new System.Collections.ArrayList() { RoleData.m_iRoleId, (byte)CmdID.INFO_HERO, HeroBasicPanel.ClickedOne.info.iListID }, false);
            }
            else
            {
                HeroInfo temp = HeroBasicPanel.ClickedOne.info;
                HeroInfo tempHeroInfo = HeroData.GetHeroInfo(temp.iListID, false);
                // The displayed attack value is parsed before and after the sub-panels refresh.
                // Example: 1200 before and 1350 after gives calcVal 150, and the popup only opens
                // when the result is positive.
                float oldVal = float.Parse(HeroListPanel.GetInst().characterPanel.AtkVal);
                HeroListPanel.GetInst().characterPanel.ExpSet(true);
                HeroListPanel.GetInst().achievePanel.SetData();
                HeroListPanel.GetInst().propertyPanel.SetData();
                HeroListPanel.GetInst().skillPanel.SetData();
                HeroListPanel.GetInst().skillPanel.EffectCtrl();
                HeroListPanel.GetInst().skillPanel.RefreshRedPoint();
                float calcVal = float.Parse(HeroListPanel.GetInst().characterPanel.AtkVal) - oldVal;
                if (calcVal > 0)
                {
                    PostUpStarRect.GetInst().Open(() => {
                        float tempF = 0;
                        // ShowChangeMsg returns a delay. The gain text is shown 0.4 seconds after
                        // that delay so the two effects do not overlap.
                        tempF = HeroListPanel.ShowChangeMsg(HeroBasicPanel.oldValues, new HeroValues(tempHeroInfo), Vector3.zero, HeroListPanel2nd.GetInst().gameObject);
                        SCR_TextEffect.f_instance.ShowTextEffect(string.Format(ConfigData.GetStaticText("80295"), calcVal), new Vector3(-125, -40), HeroListPanel2nd.GetInst().gameObject, ETextColor.e_orange, tempF + 0.4f);
                    });
                }
            }
            HeroData.ChangeRedState();
        }
    }

    /// <summary>
    /// Loads the star config, hides the panel until Open, and binds every detail button to
    /// OnDetailClick.
    /// </summary>
    void Awake()
    {
        panelTween = new PanelTween(gameObject);
        m_cfgHeroUpStarExp = ConfigData.GetValue("HeroUpStarExp_Common");
        gameObject.SetActive(false);
        topStr1 = ConfigData.GetStaticText("40148");
        topStr2 = ConfigData.GetStaticText("40208");
        for (int i = 0; i < achieveItems.Length; i++)
        {
            AchieveItem item = achieveItems[i];
            EventTriggerListener.Get(item.DetailBtn.gameObject).onClick = OnDetailClick;
        }
        m_Text1.text = ConfigData.GetStaticText("80080");
        ValueTit[0].text = ConfigData.GetStaticText("80081");
        ValueTit[1].text = ConfigData.GetStaticText("80081");
        ValueTit[2].text = ConfigData.GetStaticText("80081");
        ValueTit[3].text = ConfigData.GetStaticText("80081");
        ValueTit[4].text = ConfigData.GetStaticText("80081");
        ValueTit[5].text = ConfigData.GetStaticText("80081");
        ValueTit[6].text = ConfigData.GetStaticText("80081");
        ValueTit[7].text = ConfigData.GetStaticText("80081");
        ValueTit[8].text = ConfigData.GetStaticText("80081");
    }

    public void SetData()
    {
        if (HeroBasicPanel.ClickedOne == null)
        {
            return;
        }
        heroInfo = HeroBasicPanel.ClickedOne.info;
        RefreshMsg();
        HeroBasicPanel.ClickedOne.GovPostCtrl();
    }

    void OnDetailClick(GameObject go)
    {
        // The level gate comes first. The message shows the minimum hero level from the Level
        // column of the current star's row.
        if (!CheckLevel())
        {
            MsgBoxPanel.GetInst().ShowInfo(string.Format(ConfigData.GetStaticText("81111"),
                m_cfgHeroUpStarExp.GetValue((heroInfo.iStarLevel).ToString(), "Level")), null, 2);
            return;
        }
        // ItemSet stores the item ID as the button's parameter.
        int itemId = (int)(EventTriggerListener.Get(go).parameter);
        SCR_GuideUIEffect.ShowGuide(go, false);
        Lock.OnClickCheckLock(38);
        if (m_iHaveItemNum < m_iLimitExp)
        {
            // The UI state is saved before switching to the acquire view, so the skip manager can
            // return here afterwards.
            CSUISkipMgr.f_instance.BeginSaveUIState();
            OpenAcquire(itemId);
        }
        else
        {
            // Order matters: OnAddExpRange sets ClickInfo, UseExp needs ClickInfo, ExpUp sends the
            // useCount that UseExp built up, and ExpSet redraws the bar.
            OnAddExpRange(go);
            UseExp();
            ExpUp();
            ExpSet();

        }
        if (!ExpNum.gameObject.activeSelf)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80334"), null, 2);
        }
    }

    void ExpSet()
    {
        m_iLimitExp = HeroData.StarLimitExp((heroInfo.iStarLevel));
        ExpNum.text = string.Format("{0}/{1}", m_iHaveItemNum, m_iLimitExp);        
        // The bar fraction is owned over limit, e.g. 30/60 gives 0.5. The guide on the first
        // detail button shows only when the count is enough and CheckLevel passes.
        ExpBar.value = ((float)m_iHaveItemNum) / ((float)m_iLimitExp);
        if (m_iHaveItemNum >= m_iLimitExp && CheckLevel())
        {
            SCR_GuideUIEffect.ShowGuide(achieveItems[0].DetailBtn.gameObject, true, false);
        }
        else
        {
            SCR_GuideUIEffect.ShowGuide(achieveItems[0].DetailBtn.gameObject, false, false);            
        }
    }

    bool CheckLevel()
    {
        bool flag = true;
        // The Level column holds the minimum hero level for the current star, and -1 means no
        // requirement. Example: a requirement of 40 with iLevel 35 returns false.
        int maxLevel = int.Parse(m_cfgHeroUpStarExp.GetValue((heroInfo.iStarLevel).ToString(), "Level"));
        if (maxLevel!=-1&&heroInfo.iLevel<maxLevel)
        {
            flag = false;
        }
        return flag;
    }

    void ValueSet()
    {
        // Each gain is the next star's total minus the current one, e.g. attack 500 against 420
        // shows "+80". The next star's info must exist, so only RefreshMsg's non-max branch calls
        // this.
        HeroAchieveInfo curInfo = HeroData.GetAchieveInfo(heroInfo.iListID, heroInfo.iStarLevel);
        HeroAchieveInfo nextInfo = HeroData.GetAchieveInfo(heroInfo.iListID, heroInfo.iStarLevel + 1);
        Values[0].text = string.Format("+{0}", (nextInfo.iAttack - curInfo.iAttack));
        Values[1].text = string.Format("+{0}", (nextInfo.iDefence - curInfo.iDefence));
        Values[2].text = string.Format("+{0}", (nextInfo.iHp - curInfo.iHp));
        Values[3].text = string.Format("+{0}", (nextInfo.iForce - curInfo.iForce));
        Values[4].text = string.Format("+{0}", (nextInfo.iResourcefulness - curInfo.iResourcefulness));
        Values[6].text = string.Format("+{0}", (nextInfo.iRuleWorld - curInfo.iRuleWorld));
        Values[5].text = string.Format("+{0}", (nextInfo.iPolity - curInfo.iPolity));
        Values[7].text = string.Format("+{0}", (nextInfo.iCharm - curInfo.iCharm));
        Values[8].text = string.Format("+{0}", (nextInfo.iHitRatio - curInfo.iHitRatio));
        // The item slots are drawn from the next star's AchieveIds.
        ItemSet(nextInfo);
    }

    void SkillSet()
    {
        // SkillIds is indexed by star level minus one, so star 1 reads index 0.
        int skillId = heroInfo.SkillIds[heroInfo.iStarLevel - 1];
        SkillInfo = SkillDataManager.GetInst().GetSkillBaseInfoBySkillID(skillId, heroInfo);
        if (SkillInfo != null)
        {
            skillItem.Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(SkillInfo.Picture);
            skillItem.Name.text = string.Format(ConfigData.GetStaticText("80335"), SkillInfo.DisplayName);
            skillItem.Level.text = "LV." + ConfigData.GetValue("SkillMax_Common", HeroBasicPanel.ClickedOne.info.iStarLevel.ToString(), "InitLv");
            skillItem.Info.text = HeroSkillPanel.CalcExplain(SkillInfo.Explain, SkillInfo.UpExpress, SkillInfo._lstCalcSkillArg, false, HeroBasicPanel.ClickedOne.info, SkillInfo.UpExpressMax, heroInfo.iStarLevel);
            HeroPostToolPanel.GetInst().SetSkillData(SkillInfo.Picture, SkillInfo.DisplayName, skillItem.Info.text);

        }
        else
        {
            // With no skill found, the tool panel's skill item is hidden and every text on the
            // local skill item is blanked.
            HeroPostToolPanel.GetInst().SkillItem.gameObject.SetActive(false);
            skillItem.Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(string.Empty);
            skillItem.Name.text = string.Empty;
            skillItem.Level.text = string.Empty;
            skillItem.Info.text = string.Empty;
        }

        // Above star 1, the skill from the previous star index is loaded for PostUpStarRect.
        // OldSkillInfo is a field, so when this branch is skipped it keeps any earlier value.
        if (HeroBasicPanel.ClickedOne.Info.iStarLevel > 1)
        {
            int oldSkillId = heroInfo.SkillIds[heroInfo.iStarLevel - 2];
            OldSkillInfo = SkillDataManager.GetInst().GetSkillBaseInfoBySkillID(oldSkillId, heroInfo);
        }
        if (OldSkillInfo == null)
        {
            return;
        }
        string sIcon = OldSkillInfo.Picture;
        string sName = OldSkillInfo.DisplayName;
        string sInfo = HeroSkillPanel.CalcExplain(OldSkillInfo.Explain, OldSkillInfo.UpExpress, OldSkillInfo._lstCalcSkillArg, false, HeroBasicPanel.ClickedOne.info, OldSkillInfo.UpExpressMax, heroInfo.iStarLevel);
        PostUpStarRect.GetInst().SetSkillData(sIcon, sName, sInfo);
    }

    /// <summary>
    /// For each slot, this loads item i from AchieveIds and draws its icon, experience, owned count
    /// and greyed state. It also stores the item ID on both the slot and its detail button. A null
    /// info means there is no next star, so only the red point is cleared.
    /// </summary>
    public void ItemSet(HeroAchieveInfo achieveInfo)
    {
        if (achieveInfo == null)
        {
            RedPoint.gameObject.SetActive(false);
            return;
        }
        bool state = false;
        int lastItemIndex = -1;
        for (int i = 0; i < achieveItems.Length; i++)
        {
            AchieveItem item = achieveItems[i];
            int itemId = achieveInfo.AchieveIds[i];
            ItemInfo info = ItemData.GetItemInfo(itemId, true);
            int haveNum = info.iHaveNum;
            m_iHaveItemNum = info.iHaveNum;
            item.Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(info.sIcon);
            item.IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(info.sIconBg);
            // Every slot first turns its light effect on. Then, on each pass, the latest slot with
            // a positive count turns it off again.
            item.ShowLightEf(true);
            item.AddValue.text = string.Format("+{0}",info.iExp);
            item.HaveNum.text = haveNum.ToString();
            item.NumBg.gameObject.SetActive(haveNum > 0);
            // The red point turns on once any slot's owned count reaches the current star's limit
            // while the star is below the config's row count.
            if (haveNum >= HeroData.StarLimitExp((heroInfo.iStarLevel)) && !state)
            {
                if (heroInfo.iStarLevel < m_cfgHeroUpStarExp.m_Data.Count)
                {
                    state = true;
                }
            }
            bool isColor=haveNum>0;
            WTag.ColorCtrl(item.gameObject, isColor);
            if (haveNum > 0)
            {
                lastItemIndex = i;
            }
            EventTriggerListener.Get(item.gameObject).parameter = itemId;
            EventTriggerListener.Get(item.DetailBtn.gameObject).parameter = itemId;
            if (lastItemIndex != -1)
            {
                achieveItems[lastItemIndex].ShowLightEf(false);
            }
        }        
        // At the top star, or when Lock 36 reports state 0, the red point stays off.
        if (heroInfo.iStarLevel == m_cfgHeroUpStarExp.m_Data.Count)
        {
            state = false;
        }
        RedPoint.gameObject.SetActive(state);
        if (Lock.CheckLockState(36) == 0)
        {
            RedPoint.gameObject.SetActive(false);
        }
    }

    public void RefreshRedPoint()
    {
        // Runs the same test as ItemSet without redrawing. It reads ClickedOne itself, so it works
        // before SetData has run.
        heroInfo = HeroBasicPanel.ClickedOne.info;
        HeroAchieveInfo nextInfo = HeroData.GetAchieveInfo(heroInfo.iListID, heroInfo.iStarLevel + 1);
        if (nextInfo == null)
        {
            RedPoint.gameObject.SetActive(false);
            return;
        }
        bool state = false;
        for (int i = 0; i < achieveItems.Length; i++)
        {
            int itemId = nextInfo.AchieveIds[i];
            ItemInfo info = ItemData.GetItemInfo(itemId, true);
            int haveNum = info.iHaveNum;
            if (haveNum >= HeroData.StarLimitExp((heroInfo.iStarLevel)) && !state)
            {
                if (heroInfo.iStarLevel < m_cfgHeroUpStarExp.m_Data.Count)
                {
                    state = true;
                }
            }
        }
        if (heroInfo.iStarLevel == m_cfgHeroUpStarExp.m_Data.Count)
            state = false;

        RedPoint.gameObject.SetActive(state);
        if (Lock.CheckLockState(36) == 0)
        {
            RedPoint.gameObject.SetActive(false);
        }
    }

    void OnAddExpRange(GameObject go)
    {
        int itemId = (int)(EventTriggerListener.Get(go).parameter);
        // Uses the server's copy when the item is owned there, otherwise the local config copy.
        ItemInfo info = ClickInfo = ItemData.IsHaveInServer(itemId, ItemData.ItemType.All) ? ItemData.GetItemInfo(itemId, false) : ItemData.GetLocalItemInfo(itemId);
    }

    void ExpUp()
    {
        // Sends only when something was spent. The clicked hero is then set back to Normal type
        // and given the local heroInfo. useCount is reset either way.
        if (useCount > 0)
        {
            ItemInfo info = ItemData.GetItemInfo(ClickInfo.iListID, false);
            ShowLb(useCount);
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_UP_STAR, new System.Collections.ArrayList()
            { RoleData.m_iRoleId, heroInfo.iListID, info.iListID, useCount }, true);
            HeroBasicPanel.ClickedOne.heroType = HeroItem.HeroType.Normal;
            HeroBasicPanel.ClickedOne.Info = heroInfo;
        }
        useCount = 0;
    }

    void OpenAcquire(int ItemId)
    {
        // Sets the static routing state that the post-tool and equip panels read to open the
        // acquire view for this item.
        HeroMsgPanel.ItemId = ItemId;
        
        HeroPostToolPanel.fromType = HeroPostToolPanel.FromType.Achieve;

        HeroListPanel.GetInst().panelType = HeroListPanel.PanelType.PostTool;
        HeroEquipPanel.GetInst().OpenType = HeroEquipPanel.openType.Acquire;
        HeroEquipPanel.GetInst().AcquirePanel.SetData(ItemId);
        EquipAcquire.ItemId = ItemId;
    }

    float surExp = 0; 
    /// <summary>
    /// Recursively subtracts each star's limit while the experience covers it, returning
    /// "level,leftover". Example: with limits of 10 at level 1 and 20 at level 2, Exp 25 at Level 1
    /// leaves 15 at level 2, so the result is "2,15". A limit of 0 stops the recursion, and surExp
    /// is shared across the recursive calls.
    /// </summary>
    public string AddRange(float Exp, int Level)
    {
        float exp = HeroData.StarLimitExp(Level);
        if (exp != 0)
        {
            if (Exp >= exp)
            {
                Exp -= exp;
                Level += 1;
                string[] tempStr = AddRange(Exp, Level).Split(',');
                Level = int.Parse(tempStr[0]);
                surExp = int.Parse(tempStr[1]);
            }
            else
            {
                surExp = Exp;
            }
        }

        return string.Format("{0},{1}", Level, surExp);
    }

    /// <summary>
    /// Polls every 0.1 seconds. A release within 0.5 seconds counts as one tap: spend once, then
    /// send. After 0.5 seconds it keeps spending while isClick holds, or cancels once the press
    /// ends.
    /// </summary>
    IEnumerator AddProcess()
    {
        float time = 0;
        while (true)
        {
            if (time <= 0.5f && !isClick)
            {
                yield return new WaitForSeconds(0.01f);
                StopCoroutine("AddProcess");
                UseExp();
                ExpUp();
            }
            if (time > 0.5f)
            {
                if (isClick)
                {
                    UseExp();
                }
                else
                {
                    yield return new WaitForSeconds(0.01f);
                    CancelUse();
                }
            }
            yield return new WaitForSeconds(0.1f);
            time += 0.1f;
        }

    }

    void CancelUse()
    {
        StopCoroutine("AddProcess");
        ExpUp();
    }

    void UseExp()
    {
        if (ClickInfo.iHaveNum > 0)
        { 
            
            int limitExp = HeroData.StarLimitExp(heroInfo.iStarLevel);
            int count = 0;
            bool isCall = false;
            // Below star 5, this checks up to four stars ahead (i from 0 to 3) for a window where
            // current exp plus the item's exp lands between one limit and the next. The last
            // matching i becomes count, which picks the skill named in the notice.
            for (int i = 0; i <= 3; i++)
            {
                int limitExpCal = HeroData.StarLimitExp(heroInfo.iStarLevel + i);
                int limitExpCalNext = HeroData.StarLimitExp(heroInfo.iStarLevel + i + 1);
                if (heroInfo.iStarLevel + i < 5)
                {
                    if (heroInfo.iStarExp >= limitExp || (heroInfo.iStarExp + ClickInfo.iExp >= limitExpCal
                        && heroInfo.iStarExp + ClickInfo.iExp <= limitExpCalNext))
                    {
                        count = i;
                        isCall = true;
                    }
                    // At star 4 only the lower bound is checked for i 0.
                    if (heroInfo.iStarLevel == 4 && i == 0)
                    {
                        if (heroInfo.iStarExp >= limitExp || (heroInfo.iStarExp + ClickInfo.iExp >= limitExpCal))
                        {
                            count = i;
                            isCall = true;
                        }
                    }
                }
            }

            if (isCall)
            {
                int skillId = heroInfo.SkillIds[heroInfo.iStarLevel + count - 1];
                SkillBaseInfo nextSkillInfo = SkillDataManager.GetInst().GetSkillBaseInfoBySkillID(skillId, heroInfo);
                if (nextSkillInfo != null)
                {
                    MsgBoxPanel.GetInst().ShowInfo(string.Format(ConfigData.GetStaticText("40124"),
                        heroInfo.sHeroName, heroInfo.iStarLevel + 1 + count, nextSkillInfo.DisplayName), null, 2);

                }
            }
            // If the hero is already at the limit, spending stops and the send happens after 0.6
            // seconds. Otherwise one full limit is moved: with a limit of 60 and 100 owned,
            // iStarExp gains 60, useCount becomes 60, and the owned count drops to 40.
            if (heroInfo.iStarExp >= limitExp)
            {
                StopCoroutine("AddProcess");
                Invoke("ExpUp", 0.6f);
            }
            else
            {
                heroInfo.iStarExp += HeroData.StarLimitExp(heroInfo.iStarLevel);
                useCount += HeroData.StarLimitExp(heroInfo.iStarLevel);
                ClickInfo.iHaveNum -= HeroData.StarLimitExp(heroInfo.iStarLevel);
                ItemSet(HeroData.GetAchieveInfo(heroInfo.iListID, heroInfo.iStarLevel));

            }
            RefreshMsg();
        }
        else
        {            
            CancelUse();
        }
    }

    public void RefreshMsg()
    {
        // Top star means the star level equals the config's row count. In that case the first item
        // and its button are hidden, and stat and skill rendering are skipped.
        isLvMax = heroInfo.iStarLevel == m_cfgHeroUpStarExp.m_Data.Count;
        achieveItems[0].gameObject.SetActive(!isLvMax);
        Normal.gameObject.SetActive(false);
        achieveItems[0].DetailBtn.gameObject.SetActive(!isLvMax);
        TopLb.text = topStr1;
        StarSet();
        if (!isLvMax)
        {
            ValueSet();
            SkillSet();
        }
        else
        {
            ExpBar.value = 1;
            HeroListPanel.GetInst().basicPanel.ResfeshRedPoint();
            HeroData.ChangeRedState();
        }
        // ExpSet always runs. At the top star its bar value and text are then overwritten with a
        // full bar and a fixed label.
        ExpSet();
        if (isLvMax)
        {
            ExpBar.value = 1;
            ExpNum.text = ConfigData.GetStaticText("80336");
        }
    }

    void StarSet()
    {        
        int curStarIndex = heroInfo.iStarLevel;
        int nextStarIndex = heroInfo.iStarLevel + 1;
        NowStar.text = m_cfgHeroUpStarExp.GetValue(curStarIndex.ToString(), "Name");
        // Both star labels are hidden, but their texts are still set. The next name is only set
        // below the top star.
        bool isLvMax = heroInfo.iStarLevel >= m_cfgHeroUpStarExp.m_Data.Count;
        NowStar.gameObject.SetActive(false);
        NextStar.gameObject.SetActive(false);        
        if (!isLvMax)
        {
            NextStar.text = m_cfgHeroUpStarExp.GetValue(nextStarIndex.ToString(), "Name");
        }
        HeroListPanel.GetInst().characterPanel.StarCtrl();
    }

    public void ShowUpEf()
    {
        StarUpEf.gameObject.SetActive(true);
        StarUpEf2.gameObject.SetActive(true);
        // The effects stay on for 0.6 seconds before HideUpEf runs through Invoke.
        Invoke("HideUpEf", 0.6f);
    }
    void HideUpEf()
    {
        StarUpEf.gameObject.SetActive(false);
        StarUpEf2.gameObject.SetActive(false);
    }

    void ShowLb(int useCount)
    {
    }

    #region 外部调用接口
    public void Open()
    {
        gameObject.SetActive(true);
        // The panel is activated before SetData, then the model position is set by HeroListPanel.
        SetData();
        HeroListPanel.GetInst().PerfabModelPosition();
    }

    public void Close()
    {
        gameObject.SetActive(false);
        panelTween.StopTween();
    }

    public void CheckGuide()
    {
        // For the hero with list ID 1004, the guide on the first detail button goes through Lock
        // 38. For any other hero it is hidden.
        if (HeroBasicPanel.ClickedOne.info.iListID == 1004)
        {
            Lock.CheckLock(38, achieveItems[0].DetailBtn.gameObject);
        }
        else
        {
            SCR_GuideUIEffect.ShowGuide(achieveItems[0].DetailBtn.gameObject, false, true);
        }        
    }
    #endregion

}
