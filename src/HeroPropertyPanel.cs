/*
 * Shows the selected hero's stats, power, description and experience-item slots, and turns presses
 * on those slots into batched experience requests to the server. SetData and ItemSet read the hero
 * from HeroBasicPanel.ClickedOne, fill the labels and the Values strings, and recompute the
 * item-slot visuals and the usable and red-point flags. A press on a slot runs OnAddRangeExp,
 * which starts the AddProcess coroutine. The coroutine calls UseExp, which applies item experience
 * locally through AddRange and the shared surExp field and counts each item in useCount; ExpUp
 * later sends that count in one request. The server's answer arrives through the static UpExpRes
 * or UpLevelRes setters, which refresh the hero panels and show the stat gains.
 */
using GameLogic.Load;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.UI.Common;
using DG.Tweening;
using Debug = UnityEngine.Debug;

public class HeroPropertyPanel : MonoBehaviour
{
    #region 成员
    /// <summary>
    /// Indices into Values; GetValues parses only the first eight, Atk through Charm, as integers.
    /// </summary>
    const int Atk = 0;                  //攻击
    const int Defence = 1;              //防御
    const int Hp = 2;                   //生命
    const int Force = 3;                //武力
    const int ResouceFulness = 4;       //智谋
    const int RuleWolrd = 5;            //统治
    const int Polity = 6;               //政治
    const int Charm = 7;                //魅力
    const int Critical = 8;             //暴击
    const int Block = 9;                //格挡
    const int AttackTime = 10;          //攻速
    const int AllSoldierNum = 11;       //统兵
    const int HitRatio = 12;            //命中
    /// <summary>
    /// Display strings for each stat, indexed by the constants above and written by ValueSet, so
    /// the array needs at least 13 entries.
    /// </summary>
    public string[] Values;
    public Text m_HeroPosText;          //兵种位置
    public Text m_HeroArmType;          //兵种类型
    public Text m_HeroAttackText;       //战斗力
    
    /// <summary>
    /// Slot i is bound to the i-th item id in the HERO_UP_EXP config list, so that list must have
    /// at least as many entries as there are slots.
    /// </summary>
    public BagItem[] ExpItems;
    public ScrollRect Sv;
    public Text Des;
    public GameObject Bottom;

    public GameObject HeroStaticBtn;    //武将统计

    public GameObject RedPoint;

    /// <summary>
    /// Items used locally since the last ExpUp; ExpUp sends this count to the server and then
    /// resets it to zero.
    /// </summary>
    public int useCount;

    public Text m_Text1;
    public Text m_Text2;
    public Text m_Text3;
    public Text m_Text4;
    public Text m_Text5;

    /// <summary>
    /// Borrowed from the character panel; an ExpBar value of 1 means the bar is full, which at the
    /// level cap blocks any further item use.
    /// </summary>
    Slider ExpBar;
    Text ExpVal;
    Text LvVal;

    /// <summary>
    /// Hero level cap for the current role level, reloaded from config by ItemSet and IsCanLvUp; it
    /// is static, so those reloads are shared by every reader here.
    /// </summary>
    private static int LvLimit;

    /// <summary>
    /// True while a slot is held down; AddProcess polls it to tell a tap from a hold.
    /// </summary>
    bool IsClick = false;

    Transform _transform;              //自身Transform
    Vector3 _OpenPos;                           //打开时位置
    Vector3 _ClosePos;                          //关闭时位置
    /// <summary>
    /// Set by ItemSet when any slot item is owned and the hero is in HeroData.ServerData; OnClick
    /// sends a level-up request only while it is true.
    /// </summary>
    bool isCanOneKeyUp = false;

    Color lbColor = new Color(32f / 255, 234f / 255, 12f / 255);
    Color lbEffectColor = new Color(11f / 255, 41f / 255, 1f / 255);

    //经验池银币是否足够
    public bool isCanUse = true;

    static PanelTween panelTween1;

    /// <summary>
    /// Local info of the item being pressed; UseExp decrements its iHaveNum and ExpUp sends its
    /// iListID.
    /// </summary>
    ItemInfo clickInfo;
    HeroInfo heroInfo;
    #endregion

    #region 控件
    void Awake()
    {
        panelTween1 = new PanelTween(gameObject);

        m_Text1.text = ConfigData.GetStaticText("40055");
        m_Text2.text = ConfigData.GetStaticText("80091");
        m_Text3.text = ConfigData.GetStaticText("80092");
        m_Text4.text = ConfigData.GetStaticText("80093");
        m_Text5.text = ConfigData.GetStaticText("40052");
    }
    // Use this for initialization
    void Start()
    {
        EventTriggerListener.Get(HeroStaticBtn).onClick = OnClickHeroStatic;

        _transform = transform;
        // CalcPos returns the open position first and the close position second; the panel starts
        // at the open position.
        Vector3[] pos = HeroListPanel.CalcPos(_transform);
        _OpenPos = pos[0];
        _ClosePos = pos[1];
        _transform.localPosition = _OpenPos;

        string up4 = ConfigData.GetValue("InitValues_Common", "HERO_UP_EXP", "Value");
        // Brackets become spaces and the result is trimmed before splitting, so a value such as
        // "[1,2,3]" yields the three id strings "1", "2" and "3".
        string[] up5 = up4.Replace('[', ' ').Replace(']', ' ').Trim().Split(',');
        
        for (int a= 0; a < ExpItems.Length; a++)
        {
            int upNum = int.Parse(up5[a]);
            // The item id is stored as the listener parameter so that OnAddRangeExp can recover it
            // from the pressed GameObject.
            EventTriggerListener.Get(ExpItems[a].gameObject).parameter = upNum;
            EventTriggerListener.Get(ExpItems[a].gameObject).onPress = OnAddRangeExp;
        }
    }

    void OnPropBtn(GameObject go)
    {
        PropInfoPanel.GetInst().Show();
    }

    /// <summary>
    /// Level-up button handler: below the cap it sends a level-up request, and at the cap it shows
    /// a notice unless a message box is already open.
    /// </summary>
    void OnClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        if (isCanOneKeyUp)
        {
            if (heroInfo.iLevel < LvLimit)
            {
                CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_UP_LEVEL, new ArrayList() { RoleData.m_iRoleId, heroInfo.iListID }, true);
            }
            else if (!MsgBoxPanel.GetInst().gameObject.activeSelf)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40183"), null, MsgBoxPanel.MODE.MODE_OK, 100);
            }
        }
    }

    //武将统计
    void OnClickHeroStatic(GameObject go)
    {
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
        HeroItemStaticPanel.f_instance.ShowPanel();
    }

    public void SetData()
    {
        // 记录武将战斗力
        var oldPower = HeroChoice.CalcFightingCapacity(HeroBasicPanel.ClickedOne.info);
        // togglePower is true only when the same hero is shown again and the displayed power text
        // differs from the newly computed power; it is passed on to UpdateHeroList.
        var togglePower = false;
        if (heroInfo != null && heroInfo.iListID == HeroBasicPanel.ClickedOne.info.iListID && m_HeroAttackText.text != oldPower.ToString())
        {
            togglePower = true;
        }
        // For owned or not-yet-obtained heroes the experience bar and the item slots are
        // refreshed; for other sources the count labels are hidden and the piece overlay is shown
        // on every slot.
        if (HeroMsgPanel.fromType == HeroMsgPanel.FromType.InHero || HeroMsgPanel.fromType == HeroMsgPanel.FromType.NotGet)
        {
            heroInfo = HeroBasicPanel.ClickedOne.info;
            Bottom.gameObject.SetActive(true);

            ExpBar = HeroListPanel.GetInst().characterPanel.ExpBar;
            ExpVal = HeroListPanel.GetInst().characterPanel.ExpVal;
            LvVal = HeroListPanel.GetInst().characterPanel.LevelVal;

            // Seeds the running leftover experience with the hero's current experience, so the
            // first item's experience is added on top of it.
            surExp = heroInfo.fExp;
            ItemSet();
        }
        else
        {
            heroInfo = HeroBasicPanel.ClickedOne.info;
            Bottom.gameObject.SetActive(true);
            for (int a=0; a<ExpItems.Length; a++)
            {
                ExpItems[a].num1.gameObject.SetActive(false);
                ExpItems[a].num1.text = " ";

                ExpItems[a].piece.gameObject.SetActive(true);
            }
        }
        Des.text = heroInfo.sDescription;

        m_HeroPosText.text = heroInfo.sDisFormationPos;
        m_HeroArmType.text = heroInfo.m_sDisArmyType;
        m_HeroAttackText.text = HeroChoice.CalcFightingCapacity(heroInfo).ToString();
        ValueSet();
        HeroBasicPanel.f_instance.UpdateHeroList(false, togglePower);
    }

    void ValueSet()
    {
        Values[Atk] = (heroInfo.iAttack + heroInfo.fAddAttack).ToString();
        Values[Defence] = (heroInfo.iDefence + heroInfo.fAddDefence).ToString();
        Values[Hp] = (heroInfo.iHp + heroInfo.fAddHp).ToString();
        Values[Force] = (heroInfo.iForce + heroInfo.fAddForce).ToString();
        Values[ResouceFulness] = (heroInfo.iResourcefulness + heroInfo.fAddResourcefulness).ToString();
        Values[RuleWolrd] = (heroInfo.iRuleWorld + heroInfo.fAddRuleWorld).ToString();
        Values[Polity] = (heroInfo.iPolity + heroInfo.fAddPolity).ToString();
        Values[Charm] = (heroInfo.iCharm + heroInfo.fAddCharm).ToString();

        Values[Critical] = string.Format("{0}%", heroInfo.fCriticalRatio);
        Values[Block] = string.Format("{0}%", heroInfo.fBlockRatio);

        // Attack interval is the cooldown divided by the attack count, kept to two decimals with
        // one trailing zero dropped: 1.50 becomes "1.5", 2.00 becomes "2.0", and 1.25 stays
        // "1.25".
        string attacktime = (heroInfo.fAttackCD / heroInfo.iAttackNum).ToString("f2");
        if (attacktime[attacktime.Length - 1] == '0')
        {
            Values[AttackTime] = attacktime.Remove(attacktime.Length - 1);
        }
        else
        {
            Values[AttackTime] = attacktime;
        }

        Values[AllSoldierNum] = heroInfo.iAllSoldierNum.ToString();
        Values[HitRatio] = heroInfo.iHitRatio.ToString();
    }

    /// <summary>
    /// Returns the eight base stats as numbers, which the response setters compare before and after
    /// a refresh.
    /// </summary>
    public float[] GetValues()
    {
        float[] result = new float[8];
        result[0] = int.Parse(Values[0]);
        result[1] = int.Parse(Values[1]);
        result[2] = int.Parse(Values[2]);
        result[3] = int.Parse(Values[3]);
        result[4] = int.Parse(Values[4]);
        result[5] = int.Parse(Values[5]);
        result[6] = int.Parse(Values[6]);
        result[7] = int.Parse(Values[7]);

        return result;
    }

    public void ItemSet()
    {
        // All three flags are reset first and then rebuilt from the current inventory, so the
        // result never depends on an earlier call.
        isCanOneKeyUp = false;
        isCanUse = false;
        heroInfo = HeroBasicPanel.ClickedOne.info;
        if (ExpBar == null)
        {
            ExpBar = HeroListPanel.GetInst().characterPanel.ExpBar;
        }

        bool isCanUp = false;
        
        LvLimit = int.Parse(ConfigData.GetValue("PlayerLevel_Common", RoleData.RoleLv.ToString(), "HeroLvLimit"));

        string up4 = ConfigData.GetValue("InitValues_Common", "HERO_UP_EXP", "Value");
        string[] up5 = up4.Replace('[', ' ').Replace(']', ' ').Trim().Split(',');
        
        for (int a = 0; a < ExpItems.Length; a++)
        {
            int upNum = int.Parse(up5[a]);
            ItemInfo b = ItemData.GetItemInfo(upNum);
            ItemInfo c = ItemData.GetLocalItemInfo(upNum);
            BagItem d = ExpItems[a];
            d.icon.sprite = CSLoadAtlas.f_instance.LoadSprite(c.sIcon);
            d.background1.sprite = CSLoadAtlas.f_instance.LoadSprite(c.sIconBg);

            // An item with no inventory entry counts as zero owned.
            int num = b == null ? 0 : b.iHaveNum;
            bool ownHero = HeroData.ServerData.ContainsKey(heroInfo.iListID);
            if (num > 0 && heroInfo.iLevel < LvLimit && !isCanUp && ownHero)
            {
                isCanUp = true;
            }
            if (num > 0 && ownHero)
            {
                isCanOneKeyUp = true;
            }
            if (num > 0)
            {
                // A slot is usable when the item is owned, the hero is owned, and the hero is not
                // at the cap with a full bar.
                if (heroInfo.iLevel != LvLimit || (heroInfo.iLevel == LvLimit && ExpBar.value < 1))
                {
                    if (ownHero)
                    {
                        this.isCanUse = true;
                    }
                }
            }

            // The count label is shown only when more than one item is owned.
            if (num > 1)
            {
                ExpItems[a].num1.gameObject.SetActive(true);
                ExpItems[a].HaveNum = num;
            }
            else
            {
                ExpItems[a].num1.gameObject.SetActive(false);
                ExpItems[a].num1.text = " ";
            }

            // The name turns green and the piece overlay is hidden only when the item is owned and
            // the hero is owned; every other case shows a white name with the overlay.
            bool ToolFlag = num > 0;
            if (ToolFlag && ownHero)
            {
                ExpItems[a].f_textNameLb.color = lbColor;
                ExpItems[a].piece.gameObject.SetActive(false);
            }
            else if (!ToolFlag)
            {
                ExpItems[a].f_textNameLb.color = Color.white;
                ExpItems[a].piece.gameObject.SetActive(true);
            }
            else
            {
                ExpItems[a].f_textNameLb.color = Color.white;
                ExpItems[a].piece.gameObject.SetActive(true);
            }
        }

        // The red point ends up showing tactic availability from ICanEquit, and heroes below
        // quality 5 never get it.
        if (heroInfo.iQuality < 5)
        {
            isCanUp = false;
        }
        else
        {
            isCanUp = ICanEquit(heroInfo);
        }

        RedPoint.gameObject.SetActive(isCanUp);
    }

    /// <summary>
    /// Called with state true on press and state false on release; a release only clears IsClick,
    /// which AddProcess is polling.
    /// </summary>
    void OnAddRangeExp(GameObject go, bool state)
    {
        //not Get Hero Go here
        if (HeroMsgPanel.fromType == HeroMsgPanel.FromType.NotGet)
        {
            return;
        }
        
        IsClick = state;
        int ItemID = (int)EventTriggerListener.Get(go).parameter;
        // This specific item id also drives the guide effect and the lock check for the
        // experience-item feature.
        if (ItemID == 300005)
        {
            SCR_GuideUIEffect.ShowGuide(go, false, true);
            Lock.OnClickCheckLock((int)Lock.eLockType.HeroExpItem);
        }

        ItemInfo ItemInfo_ = ItemData.GetItemInfo(ItemID);
        int num = ItemInfo_ == null ? 0 : ItemInfo_.iHaveNum;

        if (state)
        {

            // When the hero can still take experience, an owned item starts the use loop;
            // otherwise the acquire view opens, guarded by m_PostToolState so that it opens once.
            if (heroInfo.iLevel < LvLimit || (heroInfo.iLevel == LvLimit && ExpBar.value < 1))
            {
                if (num > 0)
                {
                    clickInfo = ItemData.GetLocalItemInfo(ItemID);
                    // The coroutine is started by name so that AddProcess can stop itself with
                    // StopCoroutine("AddProcess").
                    StartCoroutine("AddProcess");
                }
                else if (!HeroPostToolPanel.GetInst().m_PostToolState)
                {
                    Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
                    OpenAcquire(ItemID);
                    HeroPostToolPanel.GetInst().m_PostToolState = true;
                }
            }
            if (heroInfo.iLevel == LvLimit && ExpBar.value >= 1)
            {
                if (!MsgBoxPanel.GetInst().gameObject.activeSelf)
                {
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40122"), null, MsgBoxPanel.MODE.MODE_OK, 100);
                }

                HeroData.ChangeRedState();
            }
        }        
    }

    /// <summary>
    /// A lighter refresh than ItemSet: it recomputes only the red point through ICanEquit and
    /// leaves isCanUse false.
    /// </summary>
    public void RefreshRedPoint()
    {
        isCanUse = false;
        heroInfo = HeroBasicPanel.ClickedOne.info;
        if (ExpBar == null)
        {
            ExpBar = HeroListPanel.GetInst().characterPanel.ExpBar;
        }

        bool isCanUp = ICanEquit(heroInfo);

        RedPoint.gameObject.SetActive(isCanUp);
    }

    /// <summary>
    /// Static check that uses only the first four configured items: it returns true when any of
    /// them is owned and the hero is below the cap. It also overwrites the shared LvLimit.
    /// </summary>
    public static bool IsCanLvUp(HeroInfo heroInfo)
    {
        bool isCanUp = false;
        
        LvLimit = int.Parse(ConfigData.GetValue("PlayerLevel_Common", RoleData.RoleLv.ToString(), "HeroLvLimit"));
        
        string up4 = ConfigData.GetValue("InitValues_Common", "HERO_UP_EXP", "Value");
        string[] up5 = up4.Replace('[', ' ').Replace(']', ' ').Trim().Split(',');

        for (int a = 0; a < 4; a++)
        {
            int upNum = int.Parse(up5[a]);
            ItemInfo b = ItemData.GetItemInfo(upNum, true);
            int num = b.iHaveNum;

            if (num > 0 && heroInfo.iLevel < LvLimit && !isCanUp)
            {
                isCanUp = true;
            }
        }

        if (heroInfo.iLevel == LvLimit)
        {
            isCanUp = false;
        }

        return isCanUp;
    }

    /// <summary>
    /// Tactic-slot check: the hero needs quality 5 or higher and at least one Tactics item, and
    /// then the installed count must fit its quality band. The limits are 0 installed for quality
    /// up to 6, 1 for 7–8, 2 for 9–10, 4 for 11–12 and 5 for 13–15; above 15 the check is false.
    /// For example, quality 9 gives true with 2 installed and false with 3.
    /// </summary>
    public static bool ICanEquit(HeroInfo heroInfo)
    {
        bool isCanUp;
        if (heroInfo.iQuality < 5)
        {
            isCanUp = false;
        }
        else
        {
            ArrayList TacticsList = new ArrayList(ItemData.GetAll(ItemData.ItemType.Tactics));
            ArrayList InstallList = new ArrayList(ItemData.GetAll(ItemData.ItemType.InstallTactics));

            if (TacticsList.Count <= 0)
            {
                isCanUp = false;
            }
            else if (heroInfo.iQuality <= 6 && InstallList.Count == 0)
            {
                isCanUp = true;
            }
            else if (heroInfo.iQuality > 6 && heroInfo.iQuality <= 8 && InstallList.Count <= 1)
            {
                isCanUp = true;
            }
            else if (heroInfo.iQuality > 8 && heroInfo.iQuality <= 10 && InstallList.Count <= 2)
            {
                isCanUp = true;
            }
            else if (heroInfo.iQuality > 10 && heroInfo.iQuality <= 12 && InstallList.Count <= 4)
            {
                isCanUp = true;
            }
            else if (heroInfo.iQuality > 12 && heroInfo.iQuality <= 15 && InstallList.Count <= 5)
            {
                isCanUp = true;
            }
            else
            {
                isCanUp = false;
            }
        }

        return isCanUp;
    }

    //use exp
    void ExpUp()
    {
        if (useCount > 0)
        {
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_UP_EXP, new ArrayList() { RoleData.m_iRoleId, heroInfo.iListID, clickInfo.iListID, useCount }, true);

            HeroBasicPanel.ClickedOne.heroType = HeroItem.HeroType.Normal;
            HeroBasicPanel.ClickedOne.Info = heroInfo;

            HeroListPanel.GetInst().panelType = HeroListPanel.PanelType.Message;
        }
        useCount = 0;
    }

    /// <summary>
    /// Routes the hero list to the acquire view of the equipment panel for the given item.
    /// </summary>
    void OpenAcquire(int ItemId)
    {
        HeroMsgPanel.ItemId = ItemId;
        HeroPostToolPanel.fromType = HeroPostToolPanel.FromType.Another;
        HeroListPanel.GetInst().panelType = HeroListPanel.PanelType.PostTool;

        HeroEquipPanel.GetInst().OpenType = HeroEquipPanel.openType.Acquire;
        HeroEquipPanel.GetInst().AcquirePanel.SetData(ItemId);
    }

    /// <summary>
    /// Timing loop in steps of about 0.1 s. A release within the first 0.5 s uses one item and
    /// sends it at once. While the slot is held past 0.5 s, one item is used each step with no
    /// send, and the release then sends the whole batch. In Unity, StopCoroutine called from inside
    /// the coroutine lets the lines after it run until the next yield.
    /// </summary>
    IEnumerator AddProcess()
    {
        float time = 0;
        while (true)
        {
            if (time <= 0.5f && !IsClick)
            {
                yield return new WaitForSeconds(0.01f);
                StopCoroutine("AddProcess");
                if (heroInfo.iLevel != LvLimit || !(ExpBar.value >= 1))
                {
                    AudioHelper.GetInst().PlayEffect(18);
                    UseExp();
                    ExpUp();
                }
            }

            if (time > 0.5f)
            {
                if (IsClick)
                {
                    if (heroInfo.iLevel != LvLimit || !(ExpBar.value >= 1))
                    {
                        AudioHelper.GetInst().PlayEffect(18);
                        UseExp();
                    }
                }
                else
                {
                    yield return new WaitForSeconds(0.01f);
                    StopCoroutine("AddProcess");
                    ExpUp();
                }
            }
            yield return new WaitForSeconds(0.1f);
            time += 0.1f;
        }
    }

    /// <summary>
    /// Adds the item's experience to surExp through AddRange, clamps the result to the cap with a
    /// full bar, and updates the bar and labels locally. It also changes heroInfo.iLevel and the
    /// item count before the server confirms. Reaching the cap with a full bar, or running out of
    /// items, ends the loop through CancelUse.
    /// </summary>
    void UseExp()
    {
        if (clickInfo.iHaveNum > 0)
        {
            string vaule = AddRange(clickInfo.iExp + surExp, heroInfo.iLevel);

            int getLv = int.Parse(vaule.Split(',')[0]);
            int getExp = int.Parse(vaule.Split(',')[1]);
            int LvLimitExp = HeroData.HeroLimitExp(getLv);
            // A zero threshold is replaced by 1 so that the bar value never divides by zero.
            LvLimitExp = LvLimitExp == 0?1:LvLimitExp;
            // Above the cap the level is clamped and getExp is set equal to LvLimitExp, so the bar
            // is exactly full.
            if (getLv > LvLimit)
            {
                getLv = LvLimit;
                getExp = LvLimitExp;
            }

            if (getLv > heroInfo.iLevel)
            {
                ShowUpEf();
            }

            if (heroInfo.iLevel <= LvLimit)
            {
                heroInfo.iLevel = getLv;
                ExpBar.value = getExp * 1.0f / LvLimitExp;
                ExpVal.text = string.Format("{0}/{1}", getExp, LvLimitExp);
                LvVal.text = getLv.ToString();

                clickInfo.iHaveNum--;

                // ItemSet runs again so that slot counts and flags reflect the decremented item
                // count during a hold.
                ItemSet();

                useCount++;
            }

            if (heroInfo.iLevel == LvLimit && ExpBar.value >= 1)
            {
                CancelUse();

                if (!MsgBoxPanel.GetInst().gameObject.activeSelf)
                {
                    MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40122"), null, MsgBoxPanel.MODE.MODE_OK, 100);
                }
            }
        }
        else
        {
            CancelUse();
            HeroListPanel.GetInst().basicPanel.ResfeshRedPoint();
        }
    }

    void CancelUse()
    {
        // StopAllCoroutines ends AddProcess along with any other coroutine on this component, and
        // then the batch is sent.
        StopAllCoroutines();

        ExpUp();
    }

    /// <summary>
    /// Leftover experience within the current level. AddRange writes it as a side effect and UseExp
    /// feeds it back in, so consecutive items accumulate; SetData reseeds it from the hero.
    /// </summary>
    float surExp;
    /// <summary>
    /// Recursive: while the experience reaches the current level's threshold, it subtracts the
    /// threshold and moves up one level, and it returns "level,leftover". For example, with
    /// thresholds of 100 and 150 and a next threshold of 200, 320 experience at level 5 returns
    /// "7,70". A zero threshold stops the recursion and leaves surExp unchanged.
    /// </summary>
    public string AddRange(float Exp, int Level)
    {
        float maxExp = HeroData.HeroLimitExp(Level);

        if (maxExp != 0)
        {
            if (Exp >= maxExp)
            {
                Exp -= maxExp;
                Level++;
                string[] vaule = AddRange(Exp, Level).Split(',');

                Level = int.Parse(vaule[0]);
                surExp = int.Parse(vaule[1]);
            }
            else
                surExp = Exp;
        }

        return string.Format("{0},{1}", Level, surExp);
    }

    public void ShowUpEf()
    {
        HeroListPanel.GetInst().characterPanel.UpUIEffect.SetActive(true);
        // Hides the level-up effect by name after one second.
        Invoke("HideUpEf", 1f);
    }

    void HideUpEf()
    {
        HeroListPanel.GetInst().characterPanel.UpUIEffect.SetActive(false);
    }

    /// <summary>
    /// Server response for experience use. On failure it shows a notice and requests the hero info
    /// again to replace the locally changed values. On success, Values and the attack value are
    /// captured before propertyPanel.SetData rewrites them; then the panels are refreshed, and any
    /// attack gain plays a sound and shows floating text, followed by the before/after stat
    /// changes.
    /// </summary>
    public static bool UpExpRes
    {
        get { return upExpRes; }
        set
        {
            upExpRes = value;
            if (!upExpRes)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40182"), null, MsgBoxPanel.MODE.MODE_OK, 100);
                CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_INFO, new ArrayList() { RoleData.m_iRoleId, (byte)4, HeroBasicPanel.ClickedOne.info.iListID }, false);
                return;
            }
            float[] beforeVal = HeroListPanel.GetInst().propertyPanel.GetValues();
            float attackValBefore = float.Parse(HeroListPanel.GetInst().characterPanel.AtkVal);

            HeroListPanel.GetInst().postPanel.RefreshRedPoint();

            HeroListPanel.GetInst().characterPanel.ExpSet(true);
            HeroListPanel.GetInst().propertyPanel.SetData();

            HeroListPanel.GetInst().skillPanel.RefreshRedPoint();
            HeroListPanel.GetInst().achievePanel.RefreshRedPoint();

            HeroListPanel.GetInst().weaponPanel.RefreshRedPoint();

            float attackNum = float.Parse(HeroListPanel.GetInst().characterPanel.AtkVal) - attackValBefore;

            if (attackNum > 0)
            {
                AudioHelper.GetInst().PlayEffect(102);
                SCR_TextEffect.f_instance.ShowTextEffect(string.Format(ConfigData.GetStaticText("80295"), attackNum), new Vector3(-125, -40), HeroListPanel2nd.GetInst().gameObject, ETextColor.e_orange, 1.5f);
                HeroListPanel.GetInst().propertyPanel.ShowUpEf();
            }
            HeroData.ChangeRedState();
            
            float[] afterVal = HeroListPanel.GetInst().propertyPanel.GetValues();
            HeroListPanel.ShowChangeMsg(beforeVal, afterVal, new Vector3(-125, -40), null);
        }
    }

    /// <summary>
    /// Server response for the one-key level-up, following the same pattern as UpExpRes but with no
    /// sound, a shorter text duration, and ChangeRedState called before the gain is computed.
    /// </summary>
    public static bool UpLevelRes
    {
        get { return upLevelRes; }
        set
        {
            upLevelRes = value;
            if (!upLevelRes)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40183"), null, MsgBoxPanel.MODE.MODE_OK, 100);
                CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_INFO, new ArrayList() { RoleData.m_iRoleId, (byte)4, HeroBasicPanel.ClickedOne.info.iListID }, false);
                return;
            }

            float[] beforeVal = HeroListPanel.GetInst().propertyPanel.GetValues();
            float attackValBefore = float.Parse(HeroListPanel.GetInst().characterPanel.AtkVal);

            HeroListPanel.GetInst().postPanel.RefreshRedPoint();

            HeroListPanel.GetInst().characterPanel.ExpSet(true);
            HeroListPanel.GetInst().propertyPanel.SetData();

            HeroListPanel.GetInst().skillPanel.RefreshRedPoint();
            HeroListPanel.GetInst().achievePanel.RefreshRedPoint();

            HeroListPanel.GetInst().weaponPanel.RefreshRedPoint();
            HeroData.ChangeRedState();

            float attackNum = float.Parse(HeroListPanel.GetInst().characterPanel.AtkVal) - attackValBefore;

            if (attackNum > 0)
            {
                SCR_TextEffect.f_instance.ShowTextEffect(string.Format(ConfigData.GetStaticText("80295"), attackNum), new Vector3(-125, -40), HeroListPanel2nd.GetInst().gameObject, ETextColor.e_orange, 1f);
                HeroListPanel.GetInst().propertyPanel.ShowUpEf();
            }

            float[] afterVal = HeroListPanel.GetInst().propertyPanel.GetValues();
            HeroListPanel.ShowChangeMsg(beforeVal, afterVal, new Vector3(-125, -40), null);
        }
    }

    static bool upExpRes = false;
    static bool upLevelRes = false;

    #endregion

    /// <summary>
    /// Fills the panel and then shows the guide: the hero with list id 1012 goes through the lock
    /// check, and every other hero gets the guide effect on the first slot.
    /// </summary>
    public void Open()
    {
        SetData();
        if (HeroBasicPanel.ClickedOne.info.iListID == 1012)
        {
            CheckGuide();
        }
        else
        {
            SCR_GuideUIEffect.ShowGuide(ExpItems[0].gameObject, false, true);
        }
    }

    public void Close()
    {
    }

    void CheckGuide()
    {
        Lock.CheckLock((int)Lock.eLockType.HeroExpItem, ExpItems[0].gameObject);
    }

    /// <summary>
    /// Highlights each slot according to the last computed isCanUse value.
    /// </summary>
    void ShowExpUIEffect()
    {
        for (int a = 0; a < ExpItems.Length; a++)
        {
            SCR_GuideUIEffect.ShowGuide(ExpItems[a].gameObject, isCanUse);
        }
    }
}
