/*
 * Runs the bond panel for the selected hero. It shows a main hero portrait, a row of ContactItem
 * slots, and a right-hand part with the chosen bond's name, level, description, cost and stat
 * bonuses. Open calls SetData, which flows through SetMainHero into MatchHeroInfo,
 * SetDefaultFetter and RefreshRightPart. A tap on a slot selects that bond, and holding a slot's
 * portrait for a second makes that partner the main hero. The upgrade button sends a request to
 * the server. The static clickedFetter is shared by all members, including the static ContactUpRes
 * setter, which recomputes the hero and shows stat and fighting-capacity gains.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GameLogic;
using System.Collections.Generic;

public class ContactRect : MonoBehaviour 
{
    public GameObject ContactPanel;
    public GameObject RightPart;

    public GameObject RedPoint;

    public ChoiceItem mainItem;
    public ContactItem[] ContactItems;

    public GameObject desBtn;
    public GameObject UpBtn;
    public GameObject CloseBtn;

    public Text beContent;
    public Text RightTit;
    public Text RightLv;
    public Text upNeedNum;
    public Text haveNum;
    public Text UpBtnLb;

    public Image desTips;
    public Text tipsLb;
    public GameObject m_TipsBtn;
    public Text ActiveState;
    /// <summary>
    /// Filled by index from loadVals in MatchLabel, so this array must not hold more than the five
    /// entries of loadVals.
    /// </summary>
    public Text[] loadLbs;
    private string[] loadVals;

    /// <summary>
    /// Parsed in Start from the InitialValues config. OnUpClick refuses upgrades once a bond's
    /// level reaches this value.
    /// </summary>
    private int FetterLimit;
    /// <summary>
    /// Cost of the next level for the selected bond. It is recomputed by CalcFetterUpNeed each time
    /// MessageCtrl runs, and OnUpClick compares it with RoleData.FetterCoin.
    /// </summary>
    private int FetterUpNeed;

    /// <summary>
    /// True when the hero being shown differs from the one shown before. MatchHeroInfo then selects
    /// the first slot.
    /// </summary>
    private bool m_bChangeOnePos;

    public HeroItem tempHeroItem;

    public Text m_Text1;
    public Text m_Text2;
    public Text m_Text3;
    public Text m_Text4;

    /// <summary>
    /// Static, so it survives between panel instances. Awake clears it and ChangeFetter resets it
    /// before a new main hero is set.
    /// </summary>
    public static ContactItem clickedFetter;
//---
    private Color effectOn = new Color(0.23529412f, 0.32941177f, 0.14509805f);
    private Color effectOff = new Color(0.3372549f, 0.039215688f, 0.003921569f);
    private Color colorOn = new Color(0.5254902f, 1f, 0.5372549f);
    private Color colorOff = new Color(1f, 0.45882353f, 0.43137255f);

    private bool isFetterActive;
    /// <summary>
    /// Setting true reads clickedFetter.ContactInfo, so it must only be set true while a bond is
    /// selected, as MessageCtrl does. A level-0 bond gets a different active text than an upgraded
    /// one.
    /// </summary>
    public bool IsFetterActive
    {
        get { return isFetterActive; }
        set 
        {
            isFetterActive = value;
            if (value)
            {
                ActiveState.color = colorOn;
                if (clickedFetter.ContactInfo.iContactLv == 0)
                {
                    ActiveState.text = ConfigData.GetStaticText("81043");
                }
                else
                {
                    ActiveState.text = ConfigData.GetStaticText("81044");
                }
            }
            else
            {
                ActiveState.color = colorOff;
                ActiveState.text = ConfigData.GetStaticText("81045");
            }
        }
    }
//---
    private bool m_bIsTipsBeginShow = false;

//---
    private static bool b_contactUp;
    /// <summary>
    /// Setting true runs the post-upgrade refresh, and setting false shows a failure message. The
    /// first-activation sound checks iContactLv before SetData re-reads levels, so the check sees
    /// the level from before the upgrade.
    /// </summary>
    public static bool ContactUpRes
    {
        get { return b_contactUp; }
        set
        {
            b_contactUp = value;
            if (b_contactUp)
            {
                if (clickedFetter.ContactInfo.iContactLv == 0)
                {//音效 档位等级为0  表示第一次激活
                    AudioHelper.GetInst().PlayEffect(16);
                }

                // Property values and fighting capacity are captured before the contact data is
                // rechecked and again after. The difference drives the floating texts.
                HeroInfo heroInfo = HeroListPanel.GetInst().contactRect.mainItem.Info;
                //--------------------
                float[] fightingListPriorBefore = HeroData.GetHeroPropertyValues(heroInfo);
                float FightBefore = HeroChoice.CalcFightingCapacity(heroInfo, 1f);//战前战力
                //--------------------
                HeroData.CheckSingleContact(HeroListPanel.GetInst().contactRect.mainItem.Info);
                HeroListPanel.GetInst().contactRect.SetData();
                HeroData.ChangeContactRedState();
                //--------------------
                HeroInfo heroInfoAfter = HeroData.GetHeroInfo(heroInfo.iListID);
                float[] fightingListPriorAfter = HeroData.GetHeroPropertyValues(heroInfoAfter);
                float FightAfter = HeroChoice.CalcFightingCapacity(heroInfoAfter, 1f);//战后战力
                
               
                GameObject parent = HeroListPanel.GetInst().contactRect.gameObject;
                //------激活数值变化------
                float time = HeroListPanel.ShowChangeMsg(fightingListPriorBefore, fightingListPriorAfter, new Vector3(-340f, 150f, 0f), parent);
                //------战力变化------
                float FightingChange = FightAfter - FightBefore;
                // Only a gain is shown. For example, capacity 1000 before and 1050 after shows 50,
                // while no change or a drop shows nothing.
                if (FightingChange > 0f)
                {
                    SCR_TextEffect.f_instance.ShowTextEffect(string.Format(ConfigData.GetStaticText("80295"), FightingChange), new Vector3(-340f, 150f, 0f), parent, ETextColor.e_Brown, time, null, null);
                }

                // Replaces the portrait's info with a fresh copy from HeroData so later reads see
                // the upgraded stats.
                HeroListPanel.GetInst().contactRect.mainItem.Info = HeroData.GetHeroInfo(heroInfo.iListID);
            }
            else
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40089"));
            }
        }
    }

//---
    void Awake()
    {
        // Cleared so a selection left over from an earlier panel is not reused. SetDefaultFetter
        // then chooses anew.
        clickedFetter = null;
        //-------
        panelTween = new PanelTween(ContactPanel);
        // The five texts are matched by position to loadLbs in MatchLabel.
        loadVals = new string[]{ConfigData.GetStaticText("81042"), ConfigData.GetStaticText("80094"), ConfigData.GetStaticText("80095"), ConfigData.GetStaticText("80096"), ConfigData.GetStaticText("70040")};

        m_Text1.text = ConfigData.GetStaticText("80094");
        m_Text2.text = ConfigData.GetStaticText("80095");
        m_Text3.text = ConfigData.GetStaticText("80096");
        m_Text4.text = ConfigData.GetStaticText("40010");
    }

    void Start() 
    {
        EventTriggerListener.Get(UpBtn).onClick = OnUpClick;

        EventTriggerListener.Get(desBtn).onPress = OnTipClick;

        // int.Parse throws if the config value is not an integer, which would stop the rest of
        // Start from running.
        FetterLimit = int.Parse(ConfigData.GetValue("InitValues_Common", "HERO_FETTER_LV_LIMIT", "Value"));

        for(int i = 0; i < ContactItems.Length; i++) 
        {
            EventTriggerListener.Get(ContactItems[i].gameObject).onClick = OnFetterClick;
            // The portrait press handler needs each ContactItem's choiceItem, which that item
            // creates in its Awake.
            EventTriggerListener.Get(ContactItems[i].choiceItem.gameObject).onPress = OnContactItemClick;//为英雄头像添加检测，为了几种查看英雄

        }

        TipsManager.GetInst().InitTipItem(m_TipsBtn, Enum_Tips.Special, 1009, 0, 0);
        ResetPoint();
    }

    /// <summary>
    /// Always rebuilds from HeroBasicPanel.ClickedOne, so that selection must be set before Open or
    /// an upgrade refresh.
    /// </summary>
    void SetData()
    {
        SetMainHero(HeroBasicPanel.ClickedOne.Info);

        HeroBasicPanel.ClickedOne.GovPostCtrl();
    }

    /// <summary>
    /// Makes info the main hero and shows its bonds.
    /// </summary>
    void SetMainHero(HeroInfo info)
    {
        // For example, if hero list id 3 is shown and id 7 arrives, this becomes true. The same
        // id, or nothing shown yet, gives false.
        m_bChangeOnePos = mainItem.Info == null ? false : mainItem.Info.iListID == info.iListID ? false : true;

        mainItem.Info = info;
        MatchHeroInfo();
        SetDefaultFetter();
        RefreshRightPart();
    }
    
    /// <summary>
    /// Keeps an existing selection. Otherwise it takes the first slot whose partner is held as a
    /// hero or item, then falls back to slot 0 if the hero has any bonds, and finally turns on that
    /// slot's arrow.
    /// </summary>
    void SetDefaultFetter()
    {
        if (clickedFetter == null)
        {
            for(int i = 0; i < ContactItems.Length; i++)
            {
                if (HeroData.IsHaveInServer(ContactItems[i].HeroId) || ItemData.IsHaveInServer(ContactItems[i].HeroId, ItemData.ItemType.All))
                {
                    clickedFetter = ContactItems[i];
                    break;
                }
            }
        }

        if (clickedFetter == null)
        {
            clickedFetter = mainItem.Info.ContactInfos.Count > 0 ? ContactItems[0] : null;
        }

        if (clickedFetter != null)
        {
            clickedFetter.SetArrowState(true);
        }
    }

    /// <summary>
    /// Slot i gets bond i. Slots past the bond count are blanked and lose their click parameter, so
    /// OnFetterClick ignores them.
    /// </summary>
    void MatchHeroInfo()
    {
        for (int i = 0; i < ContactItems.Length; i++)
        {
            ContactItem contactItem = ContactItems[i];
            if (i < mainItem.Info.ContactInfos.Count)
            {
                HeroContactInfo contactInfo = mainItem.Info.ContactInfos[i];                 

                contactItem.InitialSet(mainItem.Info, contactInfo);

                EventTriggerListener.Get(contactItem.gameObject).parameter = contactItem;
                EventTriggerListener.Get(contactItem.choiceItem.gameObject).parameter = contactItem;

            }
            else
            {
                EventTriggerListener.Get(contactItem.gameObject).parameter = null;
                contactItem.InitialSet(null, null);
            }
        }
        // Runs after all slots are filled, so slot 0 already carries its parameter when it is
        // selected for a newly shown hero.
        if (m_bChangeOnePos)
        {
            OnFetterClick(ContactItems[0].gameObject);
        }
    }

    void MatchLabel()
    {
        for (int i = 0; i < loadLbs.Length; i++)
        {
            loadLbs[i].text = loadVals[i];
        }
    }

    #region mono_des
    bool clickState;
    float time = 0f;
    /// <summary>
    /// A press starts CheckManager. A release only updates clickState, which the running coroutine
    /// reads to tell a tap from a hold.
    /// </summary>
    void OnContactItemClick(GameObject go, bool state)
    {
        clickState = state;
        if (clickState)
        {
            StartCoroutine("CheckManager",go); 
        }
    }

    /// <summary>
    /// The first star being inactive is used as the sign that the portrait shows no hero.
    /// </summary>
    void ChangeFetter(GameObject go)
    {
        ChoiceItem choiceItem = go.GetComponent<ChoiceItem>();
        if (!choiceItem.Stars[0].gameObject.activeInHierarchy)
        {//相当与如果没有英雄信息，就不执行
            return;
        }
        // Cleared before SetMainHero so SetDefaultFetter picks a default for the new hero. This
        // happens even when the level check below fails.
        clickedFetter = null;
        if (choiceItem.Info.iLevel > 0)//放入等级大于0的英雄
        {
            TipSwitch(false);
            SetMainHero(choiceItem.Info);
        }
    }

    /// <summary>
    /// Polls every 0.1 s. A hold that lasts until time reaches 1 s swaps the main hero. A release
    /// before that counts as a tap and selects the bond.
    /// </summary>
    IEnumerator CheckManager(GameObject go)
    {
        time = 0f;
        while (true)
        {
            if (clickState && time >= 1f)
            {                
                ChangeFetter(go);
                StopCoroutine("CheckManager");
            }
            if (!clickState&&time<1f)
            {
                OnFetterClick(go);
                StopCoroutine("CheckManager");
            }
            yield return new WaitForSeconds(0.1f);
            time += 0.1f;
        }
    }

    void OnFetterClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);

        // The parameter is set in MatchHeroInfo, so blanked slots return here after only the
        // sound.
        ContactItem curFetter = EventTriggerListener.Get(go).parameter as ContactItem;
        if (curFetter == null)
        {
            return;
        }
        clickedFetter = curFetter;
        FetterLinkCtrl();
        RefreshRightPart();
    }

    /// <summary>
    /// Hides this rect, then re-shows and refreshes the contact list.
    /// </summary>
    void OnCloseClick(GameObject go)
    {
        Close();
        HeroContactPanel.GetInst().ListRect.gameObject.SetActive(true);
        HeroContactPanel.GetInst().SetData();
    }

    /// <summary>
    /// Press shows the tip and release hides it. The sound plays only when the tip was not already
    /// showing.
    /// </summary>
    void OnTipClick(GameObject go,bool isClick)
    {
        if (!m_bIsTipsBeginShow)
        {//音效添加 说明框点击音效
            AudioHelper.GetInst().PlayEffect(19);
        }
        m_bIsTipsBeginShow = isClick;
        TipSwitch(isClick);    
       
    }

    void OnUpClick(GameObject go)
    {
        tempHeroItem = HeroBasicPanel.ClickedOne;//设置当前选中的英雄

        //----------音效播放 按钮----------
        AudioHelper.GetInst().PlayEffect(19);
        //----------------------------------

        if (clickedFetter != null)
        {
            // Resolves the partner the same way ContactItem.InitialSet does, so the ownership
            // check matches what the slot shows.
            int realHero = ContactItem.CompareHero(mainItem.Info.iListID, clickedFetter.ContactInfo.iHeroId);

            //----------  检查该羁绊英雄是否已经拥有或碎片拥有量大于等于合成数量(装备碎片合成满足条件) ---------
            if (HeroData.IsHaveInServer(realHero) || ItemData.IsHaveInServer(realHero, ItemData.ItemType.All) )
            {
                // If the main hero's level is 0 or below, nothing happens and no message is shown.
                if (mainItem.Info.iLevel > 0)
                {
                    if (clickedFetter.ContactInfo.iContactLv < FetterLimit)
                    {
                        if (RoleData.FetterCoin >= FetterUpNeed)
                        {
                            SCR_GuideUIEffect.ShowGuide(UpBtn.gameObject);
                            Lock.OnClickCheckLock(58);
                            // Sends the role id and bond id. Nothing here updates the panel;
                            // ContactUpRes's setter does the refresh once set.
                            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_FETTER_UP, new System.Collections.ArrayList() { RoleData.m_iRoleId, clickedFetter.ContactInfo.iID});
                        }
                        else
                        {
                            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40198"));
                        }
                    }
                    else
                    {
                        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40199"));
                    }
                }
            }
        }
    }
#endregion

    /// <summary>
    /// Lights the arrow only on the selected slot. With nothing selected, the arrows are left as
    /// they are.
    /// </summary>
    void FetterLinkCtrl()
    {
        if (clickedFetter != null)
        {
            for (int i = 0; i < ContactItems.Length; i++)
            {
                ContactItems[i].SetArrowState(ContactItems[i] == clickedFetter);
            }
        }
    }

    void RefreshRightPart()
    {
        MessageCtrl();
        SkillEffectCrl();

    }

    void MessageCtrl()
    {
        if (clickedFetter != null)
        {
            // Must run before upNeedNum is filled, because it sets FetterUpNeed for this bond's
            // current level.
            CalcFetterUpNeed();
            RightTit.text = clickedFetter.ContactInfo.sName;
            RightLv.text = string.Format("Lv.{0}", clickedFetter.ContactInfo.iContactLv);
            //---
            tipsLb.text = clickedFetter.ContactInfo.sDesc;
            upNeedNum.text = FetterUpNeed.ToString();
            //---
            IsFetterActive = mainItem.Info.iLevel > 0 && (HeroData.IsHaveInServer(clickedFetter.HeroId) || ItemData.IsHaveInServer(clickedFetter.HeroId, ItemData.ItemType.All));

            if (clickedFetter.ContactInfo.iContactLv == 0)
            {
                UpBtnLb.text = ConfigData.GetStaticText("81060");//激活
            }
            else
            {
                UpBtnLb.text = ConfigData.GetStaticText("40040");//升级
            }
        }
        else
        {
            RightTit.text = string.Empty;
            RightLv.text = string.Empty;
            tipsLb.text = string.Empty;
            upNeedNum.text = "0";
            IsFetterActive = false;
        }

        // Deferred to end of frame so the new description text has been laid out before the tip
        // box is sized from it.
        StartCoroutine(TipsSizeFit());

        haveNum.text = RoleData.FetterCoin.ToString();
        UpBtn.GetComponent<Button>().interactable = clickedFetter == null ? false : (HeroData.IsHaveInServer(clickedFetter.HeroId) || ItemData.IsHaveInServer(clickedFetter.HeroId, ItemData.ItemType.All)) ? true : false;
         
    }

    IEnumerator TipsSizeFit() 
    {
        yield return new WaitForEndOfFrame();
        //--适应说明框--
        Vector2 tipSize = tipsLb.GetComponent<RectTransform>().sizeDelta;
        Vector2 oldSize = desTips.GetComponent<RectTransform>().sizeDelta;//当前固定大小

        // Width is kept, and height is the text height plus the text's vertical offset on both
        // sides. For example, a text height of 80 with anchored y -15 gives 110.
        Vector2 newSize = new Vector2(oldSize.x, tipSize.y + Mathf.Abs(tipsLb.GetComponent<RectTransform>().anchoredPosition.y) * 2f);
        desTips.GetComponent<RectTransform>().sizeDelta = newSize;
    }

    void SkillEffectCrl()
    {
        beContent.text = string.Empty;
        //---
        if (clickedFetter != null)
        {//加成属性计算
            string effectDesc = HeroData.GetContactEffectDesc(clickedFetter.ContactInfo.iPropertyId);
            // Entries are comma separated, and each splits on '-' into a label and a formula.
            // Every 'A' in the formula is replaced by the bond level before ArithmeticValue runs.
            // For example, "X-A*2" at level 3 is evaluated as "3*2". An entry without '-' throws
            // an index error.
            if (effectDesc != string.Empty)
            {
                string[] effByTate = effectDesc.Split(new char[] { ',' });
                for (int i = 0; i < effByTate.Length; i++)
                {
                    string[] valByName = effByTate[i].Split(new char[] { '-' });
                    string effectVal = SkillEffectCalc.GetInst().ArithmeticValue(valByName[1].Replace("A", clickedFetter.ContactInfo.iContactLv.ToString())).ToString();
                    string member_0 = string.Format("{0}+{1}", valByName[0], effectVal);
                    string member_1 = string.Empty;
                    //----
                    if (effByTate.Length > 1 && i < (effByTate.Length - 1))
                    {
                        member_1 = ",";
                    }

                    beContent.text += member_0 + member_1;

                    // When the property id contains either substring, a "%" is appended after each
                    // entry's text.
                    if (clickedFetter.ContactInfo.iPropertyId.Contains("xueliang") || clickedFetter.ContactInfo.iPropertyId.Contains("gongji"))
                    {                        
                        beContent.text += "%";//加上一个百分比
                    }
                }
            }
        }
    }

    void CalcFetterUpNeed()
    {
        // Uses math formula 22 from HeroMathSet_Common with the bond's current level, rounded to
        // an int.
        FetterUpNeed = MathematicalTool.RoundToInt(SkillEffectCalc.GetInst().FetterUpNeed(ConfigData.GetValue("HeroMathSet_Common", "22", "Math"), clickedFetter.ContactInfo.iContactLv, false));
        object[] datas = { ConfigData.GetValue("HeroMathSet_Common", "22", "Math"), clickedFetter.ContactInfo.iContactLv };
       
    }

    Vector3 DisplayPoint = new Vector3(228f, 220f, 0f);
    Vector3 HidePoint = new Vector3(228f, 1000f, 0f);

    /// <summary>
    /// The tip is moved off-screen rather than deactivated, so its layout stays live for
    /// TipsSizeFit.
    /// </summary>
    void TipSwitch(bool consle) 
    {
        if (consle)
        {
            desTips.transform.localPosition = DisplayPoint;
        }
        else
        {
            desTips.transform.localPosition = HidePoint;
        }
    }

    /// <summary>
    /// On screens wider than the reference, the display point is shifted right by the difference.
    /// For example, 1480 against 1280 moves x from 228 to 428. It is called once from Start.
    /// </summary>
    void ResetPoint() 
    {
        Vector2 curResolution = SCR_ScreenFit.GetInst().ScreenSize;
        Vector2 priorResolution = SCR_ScreenFit.GetInst().ReferenceScreenSize;
        if (curResolution.x > priorResolution.x)
        {
            DisplayPoint = new Vector3(DisplayPoint.x + curResolution.x - priorResolution.x, DisplayPoint.y, 0f);
        }    
    }

    #region Pblic Method

    #region animation
    PanelTween panelTween;

    #endregion

    public void Open()
    {
        gameObject.SetActive(true);
        // Compared against the hero about to be shown. SetMainHero recomputes this same flag
        // during SetData.
        m_bChangeOnePos = mainItem.Info == null ? false : mainItem.Info.iListID == HeroBasicPanel.ClickedOne.Info.iListID ? false : true;

        MatchLabel();
        SetData();
        HeroListPanel.GetInst().PerfabModelPosition();

        CheckLock();

    }

    public void Close()
    {
        // The tip is hidden first so it does not reappear at its display point when the panel is
        // opened again.
        TipSwitch(false);
        //--
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Every path leaves the red point hidden. The loop still calls Lock.OnClickCheckLock(49) once
    /// for each of the hero's bonds listed in HeroData.CanActiveContact.
    /// </summary>
    public void RedPointJudgeFunc(HeroInfo heroInfo) 
    {
        for (int i = 0; i < heroInfo.ContactInfos.Count; i++)
        {
            if (HeroData.CanActiveContact.Contains(heroInfo.ContactInfos[i].iID) )
            {
                if (Lock.OnClickCheckLock(49) > 0)
                {
                    this.RedPoint.SetActive(false);
                }
                else
                {
                    this.RedPoint.SetActive(false);
                }
            }
        }
        this.RedPoint.SetActive(false);
    }

    public void CheckLock()
    {
        Lock.CheckLock(58, UpBtn.gameObject, new Vector3(20f, 60f, 0f));
    }
    #endregion
}
