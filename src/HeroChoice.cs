/*
 * Runs a hero-lineup picker made of a filtered, scrollable list of owned heroes and five slots,
 * whose chosen hero list IDs live in the static Select dictionary (slot index to ID, 0 meaning
 * empty). Open picks a save key, fills Select from saved data, a preset or a PVP formation, then
 * rebuilds the list rows with AssignChoiceItem and recomputes markers, buttons and power through
 * Refresh. Clicking a row or a slot updates Select and tweens a clone of the item through
 * MovePanel between row and slot. The war button sends each entry type through AutoRecruitCtrl to
 * a server request or a PVP action, and setting WarRes to true later calls EnterWar, which saves
 * the lineup and loads the battle scene. Select, m_EnterType and the instance returned by GetInst
 * are static and are read by other panels.
 */
using System.Linq;
using Assets.Code.Data;
using Assets.Code.SaveData;
using Assets.Code.UI.Common;
using Assets.Code.UI.Main;
using DG.Tweening;
using GameLogic.Load;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameLogic;

public class HeroChoice : MonoBehaviour {
    /// <summary>
    /// Parameterless action type; OnWarBtn passes one per entry type to AutoRecruitCtrl, which
    /// stores it in callBack and runs it.
    /// </summary>
    public delegate void DelegateCallBack();

    /// <summary>
    /// Decides where Load gets the lineup, whether Save writes it, which action OnWarBtn starts and
    /// which scene EnterWar loads.
    /// </summary>
    public enum EnterType
    {
        Normal, // From Main
        PVP_Attack,
        PVP_Defend,
        EBFPanel,
        TagMatch,
        HierarchyPanel,
    }

    /// <summary>
    /// ReturnSelectKey casts a hero's iType to this enum and compares it with SelectType, so a hero
    /// with iType 1 can only fill a Vanguard slot and one with iType 2 only the Support slot.
    /// </summary>
    public enum HeroType
    {
        Vanguard = 1, // 出战
        Support = 2, // 支援
    }

    public GameObject SelecTitPanel;
    public GameObject RecomPanel;
    public GameObject MovePanel;
    public GameObject ContactRemindPanel;

    public UGUIList List;

    /// <summary>
    /// Anchor for each of the five slots; Awake parents slot i under Pos[i], so the array index
    /// matches the Select key.
    /// </summary>
    public Transform[] Pos = new Transform[5];

    /// <summary>
    /// Filter tabs; each tab's array index becomes its listener parameter and then TypeTag, which
    /// Check compares with HeroInfo.uFormationPos, so tab 0 means no type filter.
    /// </summary>
    public TagItem[] Type;

    /// <summary>
    /// Replaced in Awake by five fresh slot instances; entry i displays the hero held in Select[i].
    /// </summary>
    public ChoiceItem[] ChoiceItems;
    public Text RecomTit;
    public Text RecomVal;
    public GameObject WarBtn;

    public GameObject BackBtn;

    public Button OKBtn;

    public GameObject Content;
    public GameObject _HeroChoiceLimit;

    /// <summary>
    /// Template that Awake clones once for each slot.
    /// </summary>
    public ChoiceItem ChoiceItem;
    public Text m_Text1;
    public Text m_Text2;
    public Text m_Text3;
    public Text m_Text4;
    public Text m_Text5;
    public Text m_Text6;
    public Text m_Text7;
    public Text m_Text8;
    public Text m_Text9;

    /// <summary>
    /// List rows keyed from 1 in display order; AssignChoiceItem reuses a row when its key exists
    /// and appends a new one otherwise, and ClearGoList hides rows instead of destroying them.
    /// </summary>
    public Dictionary<int, GameObject> GoList = new Dictionary<int, GameObject>();
    /// <summary>
    /// City filter values; C_All (0) turns the city filter off in Check.
    /// </summary>
    private const int C_All = 0;
    private const int Wei = 1;
    private const int Shu = 2;
    private const int Wu = 3;
    private const int QunXiong = 4;
    /// <summary>
    /// Type filter values, compared with HeroInfo.uFormationPos; T_All (0) turns the type filter
    /// off.
    /// </summary>
    private const int T_All = 0;
    private const int Vanguard = 1;
    private const int Support = 2;

    /// <summary>
    /// Slot indexes matching the Select keys 0 to 4.
    /// </summary>
    public const int Lord1 = 0;
    public const int Lord2 = 1;
    public const int Lord3 = 2;
    public const int Lord4 = 3;
    public const int Support1 = 4;
    /// <summary>
    /// Read from the config table in Awake; int.Parse throws if the entry is not a number.
    /// </summary>
    public static int LimitCount = 0;

    /// <summary>
    /// Read in Awake from the row of the current batman level, so it reflects that level at the
    /// time the panel was created.
    /// </summary>
    public static int ProvisionNeed = 0;
    /// <summary>
    /// In EBFPanel mode, rows for heroes whose level is below this value get a level limit in
    /// ChoiceItemAddLimit.
    /// </summary>
    public static int EBFLimitLv;
    /// <summary>
    /// Set by PassCityCtrl from SceneInit.m_PassCitys, and only for Normal entry; while it is
    /// non-null, Check filters by these cities and ignores CityTag.
    /// </summary>
    public static string[] PassCitys;

    /// <summary>
    /// Backing fields of WarRes and RecruitRes.
    /// </summary>
    static private bool warRes = false;
    static private bool result = false;

    /// <summary>
    /// Sprite names by slot index; in TagMatch mode each filled slot shows the lord title from its
    /// own index.
    /// </summary>
    private List<string> LordNum = new List<string>
    {
        "A_BZ_009", "A_BZ_010", "A_BZ_011", "A_BZ_012", "A_BZ_013"
    };
    /// <summary>
    /// Save and Load key built by DataKeyCtrl; it has to be rebuilt before Load so the lineup
    /// matches the current role and battle.
    /// </summary>
    private string DataKey;
    private Transform _transform;

    /// <summary>
    /// Filled by AssignChoiceItem over all heroes in the allowed cities, whatever the tab filter;
    /// iType 1 counts in WuCount and any other type in WenCount.
    /// </summary>
    private int WuCount;
    private int WenCount;

    /// <summary>
    /// Allowed age-type codes as strings, compared with AgeHeroType results; null means no
    /// restriction.
    /// </summary>
    private List<string> m_AgeType;

    private bool isHaveVanguard;

    /// <summary>
    /// False between a filter change and the delayed list rebuild, and after OnWarBtn;
    /// OnAssignClick ignores rows while it is false.
    /// </summary>
    private bool isCanClick;

    /// <summary>
    /// Set once a battle request is sent, so slot and row clicks are ignored until AssignChoiceItem
    /// clears it.
    /// </summary>
    private bool isEnterWar;

    /// <summary>
    /// Maps hero list ID to its visible row; OnChoiceItemClick uses it to find where a removed
    /// hero's clone should fly back to.
    /// </summary>
    private Dictionary<int, ChoiceItem> ItemScriptPool;

    public static DelegateCallBack callBack;

    /// <summary>
    /// Setting this to true calls EnterWar on the instance from the most recent Awake, so an
    /// instance must exist at that point; setting false only stores the value.
    /// </summary>
    static public bool WarRes
    {
        get { return warRes; }

        set
        {
            warRes = value;
            if (value == true)
            {
                GetInst().EnterWar();
            }
                
        }
    }

    /// <summary>
    /// Plain static flag with no side effects in its setter.
    /// </summary>
    static public bool RecruitRes
    {
        get { return result; }

        set
        {
            result = value;
        }
    }

    public static EnterType m_EnterType;

    /// <summary>
    /// Slot index to hero list ID, where 0 is an empty slot. Being static, it keeps its contents
    /// between openings and instances; Load clears it or replaces the object, and
    /// CalcFightingCapacity reads slots 0 to 3 from it.
    /// </summary>
    public static Dictionary<int, int> Select = new Dictionary<int, int>
    {
        { 0, 0 },
        { 1, 0 },
        { 2, 0 },
        { 3, 0 },
        { 4, 0 },
    };

    static public int ms_uVanguardNum = 4;
    /// <summary>
    /// Hero type each slot accepts outside TagMatch: slots 0 to 3 Vanguard, slot 4 Support.
    /// </summary>
    static public List<HeroType> SelectType = new List<HeroType>
	{
		HeroType.Vanguard,
        HeroType.Vanguard,
        HeroType.Vanguard,
        HeroType.Vanguard,
		HeroType.Support,
    };

    /// <summary>
    /// Acts only on a real change: it blocks row clicks and rebuilds the list 0.1 seconds later
    /// through Invoke by method name, so the string has to match the name of AssignChoiceItem.
    /// </summary>
    public int CityTag
    {
        get { return cityTag; }
        set
        {
			if (cityTag != value)
			{
				cityTag = value;
				isCanClick = false;
				Invoke("AssignChoiceItem", 0.1f);
			}
        }
    }

    /// <summary>
    /// Same delayed rebuild as CityTag; Open writes the typeTag field directly because it calls
    /// AssignChoiceItem itself right afterwards.
    /// </summary>
    public int TypeTag
    {
        get { return typeTag; }
        set
        {
           	if (typeTag != value)
			{
				typeTag = value;
				isCanClick = false;
				Invoke("AssignChoiceItem", 0.1f);
			}
        }
    }

	int cityTag;
	int typeTag;

    /// <summary>
    /// Setting the value also shows it in RecomVal, the same label that CalcAllFc writes.
    /// </summary>
    public float AtkVal
	{
		get { return atkVal;}
		set
		{
			atkVal = value;
			RecomVal.text = value.ToString();
		}
	}

	float atkVal;

    private static HeroChoice _inst;

    /// <summary>
    /// Returns the instance from the most recent Awake, or null if none has run yet.
    /// </summary>
    public static HeroChoice GetInst()
    {
        return _inst;
    }

    /// <summary>
    /// Order matters here: the singleton and config values are set first, the slots are built and
    /// wired next, and the panel hides itself last, so it stays closed until Open is called.
    /// </summary>
    void Awake()
    {
        _inst = this;
        _transform = transform;
        // int.Parse throws if the config entry is missing or not numeric, which would stop the
        // rest of Awake.
        EBFLimitLv = int.Parse(ConfigData.GetValue("InitValues_Common", "EIGHT_HERO_LV_LIMIT", "Value"));
        ItemScriptPool = new Dictionary<int, ChoiceItem>();
        //InitValues表：当前武将数量
        LimitCount = int.Parse(ConfigData.GetValue("InitValues_Common", "INIT_SOLDIER", "Value"));
        //BatmanLevel表，用将魂消耗 =  士兵消耗
        ProvisionNeed = int.Parse(ConfigData.GetValue("BatmanLevel_Common", RoleData.m_iBatmanLv.ToString(), "Consume"));

        for (int i = 0; i < Type.Length; i++)
        {
            // The tab's index is stored as the listener parameter; TypeOnClick reads it back as
            // the new TypeTag.
            EventTriggerListener.Get(Type[i].gameObject).parameter = i;
            EventTriggerListener.Get(Type[i].gameObject).onClick = TypeOnClick;
        }
        // Five slots are built no matter how many Pos entries the inspector sets.
        ChoiceItems = new ChoiceItem[5];

        for (int i = 0; i < 5; i++)
        {
            ChoiceItem item = Instantiate(ChoiceItem).GetComponent<ChoiceItem>();
            item.transform.SetParent(Pos[i]);
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            ChoiceItems[i] = item;
            // Reflects any selection still held in the static Select from an earlier opening.
            item.RectCtrl(Select[i] != 0);
            
            EventTriggerListener.Get(item.gameObject).parameter = i;
            EventTriggerListener.Get(item.gameObject).onClick = OnChoiceItemClick;
        }
        // Only the first and last slots show a title, and the last one gets its own sprite.
        ChoiceItems[0].Title.SetActive(true);
        ChoiceItems[ChoiceItems.Length- 1].Title.SetActive(true);

        ChoiceItems[ChoiceItems.Length- 1].Title.GetComponent<Image>().sprite =
            CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhi_biao");

        // Slots 0 to 3 get the vanguard icon and the last slot the support icon; Open changes
        // slots 3 and 4 again for TagMatch.
        ChoiceItems[ 0].HeroType.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhu");
        ChoiceItems[1].HeroType.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhu");
        ChoiceItems[2].HeroType.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhu");
        ChoiceItems[3].HeroType.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhu");
        ChoiceItems[ ChoiceItems.Length- 1].HeroType.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhi");

        // The war button's handler is replaced with =, while OK and Back are added with +=.
        EventTriggerListener.Get(WarBtn).onClick = OnWarClick;
        EventTriggerListener.Get(OKBtn.gameObject).onClick += OnOkClick;
        EventTriggerListener.Get(BackBtn).onClick +=DealReturnFun;

        gameObject.SetActive(false);
        
        m_Text1.text = ConfigData.GetStaticText("80064");
        m_Text2.text = ConfigData.GetStaticText("80065");
        m_Text3.text = ConfigData.GetStaticText("80066");
        m_Text4.text = ConfigData.GetStaticText("80067");
        m_Text5.text = ConfigData.GetStaticText("80068");
        m_Text6.text = ConfigData.GetStaticText("80051");
        m_Text7.text = ConfigData.GetStaticText("80069");
        m_Text8.text = ConfigData.GetStaticText("40080");
        m_Text9.text = ConfigData.GetStaticText("80070");
        RecomTit.text = ConfigData.GetStaticText("60307");
    }

    

    /// <summary>
    /// Reads the index stored as the listener parameter and uses it as the city filter, which
    /// triggers the delayed rebuild.
    /// </summary>
    private void CityOnClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(AudioHelper.EffectType.SelectOn);

        int t = (int)(EventTriggerListener.Get(go).parameter);
        
        CityTag = t;
    }

    /// <summary>
    /// True only when no slot holds 0; it is recomputed after every change to Select.
    /// </summary>
    private bool SelectComplete;

    /// <summary>
    /// Highlights the clicked tab before setting TypeTag, which starts the delayed list rebuild.
    /// </summary>
    private void TypeOnClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(AudioHelper.EffectType.SelectOn);

        int t = (int)(EventTriggerListener.Get(go).parameter);
        OnButtonCtrl(go, Type);
        TypeTag = t;
    }

    /// <summary>
    /// Clicking a filled slot empties it. If that hero's row is in the current filtered list, a
    /// clone flies from the slot back to the row and Select is cleared in the tween callback;
    /// otherwise the slot is cleared at once. Empty slots (bRectActive false) and clicks after a
    /// battle request do nothing.
    /// </summary>
    private void OnChoiceItemClick(GameObject go)
    {
        if (isEnterWar) return;
        int key = (int)(EventTriggerListener.Get(go).parameter);
        ChoiceItem ItemScript = go.GetComponent<ChoiceItem>();

        Vector3 localPosition = ItemScript.transform.localPosition;

        // An empty slot holds 0, which is not a pool key, so it takes the else branch and stops at
        // the bRectActive check.
        if (ItemScriptPool.ContainsKey(Select[key]))
        {
            ChoiceItem originItem = ItemScriptPool[Select[key]];

            Vector3 origin = originItem.transform.localPosition;

            if (ItemScript.bRectActive == false)
            {
                return;
            }
            ItemScript.RectCtrl(false);

            AudioHelper.GetInst().PlayEffect(AudioHelper.EffectType.Dressup);

            // bIsMove stops a second animation for the same row while one is running.
            if (originItem.bIsMove == false)
            {
                Vector3 Pos = origin;
                // Rows within this vertical band animate back; any position outside it also meets
                // the next test, so those rows are cleared at once with no animation.
                if (Pos.y <= 220 && Pos.y >= -50)
                {
                    originItem.bIsMove = true;
                    originItem.IsClick = false;
                    // The clone is moved under MovePanel and placed at the slot's local position,
                    // so it draws above the list during the tween.
                    GameObject MoveGo = Instantiate(originItem.gameObject);
                    MoveGo.GetComponent<ChoiceItem>().IsClick = false;
                    MoveGo.transform.SetParent(null);
                    MoveGo.transform.SetParent(MovePanel.transform);
                    MoveGo.transform.localScale = Vector3.one;
                    MoveGo.transform.localPosition = localPosition;
                    MoveItem(MoveGo, MoveGo.transform.localPosition, origin, () =>
                    {
                        // Select changes only when the tween ends, so until then the slot is
                        // hidden but the hero is still counted as chosen.
                        Select[key] = 0;
                        SelectComplete = !Select.ContainsValue(0);
                        Destroy(MoveGo);
                        originItem.bIsMove = false;
                        Refresh();
                        RefreshDetailRect();
                    });
                }
                else if (Pos.y > 217 || Pos.y < -42)
                {
                    originItem.IsClick = false;
                    Select[key] = 0;
                    SelectComplete = !Select.ContainsValue(0);
                    originItem.bIsMove = false;
                    Refresh();
                }
            }
        }
        else
        {
            if (ItemScript.bRectActive == false)
            {
                return;
            }
            // The hero is not in the filtered list, for example because the tab filter hides it,
            // so the slot is cleared without animation.
            ItemScript.RectCtrl(false);
            Select[key] = 0;
            SelectComplete = !Select.ContainsValue(0);
            Refresh();
        }
    }

    


    /// <summary>
    /// Campaign runs whose stage already has three stars, or whose lock 63 state is 1 or 2, are
    /// flagged to open automatically (the lock is asked once: the check that unlocks answers 2,
    /// and any later one 1).
    /// </summary>
    public void OnWarClick(GameObject go = null)
    {
        // The lock call is on the left of the OR, so it runs on every click; the chapter lookup
        // runs a second time only after the null check succeeds.
        SceneInit.m_bAutoOpen =
            Lock.OnClickCheckLock(63) != 0 ||
           (BattleData.GetChaperInfo(SceneInit.m_PassId, SceneInit.m_iBattleType) != null &&
            BattleData.GetChaperInfo(SceneInit.m_PassId, SceneInit.m_iBattleType).iStar == 3);
        // For battle type 2, if the capital course check fails, a message box offers only the way
        // back and no battle starts.
        if (SceneInit.m_iBattleType == 2 &&
            !ZoneData.GetCapitalCourceInfo(SceneInit.m_SourceType))
        {
            string text = ConfigData.GetStaticText("40137");
            MsgBoxPanel.GetInst().ShowInfo(text, OnBackBtn, 1);

            return;
        }

        // The war button's colour follows whether any of slots 0 to 3 is filled, and is refreshed
        // on each click.
        WTag.ColorCtrl(WarBtn, IsHaveVanguard());

        // With a vanguard: complete and enough heroes starts at once. For battle types other than
        // 3: incomplete with enough heroes asks for confirmation (40075), and incomplete without
        // enough, or complete without enough, starts at once. For type 3: incomplete asks with
        // 40075 or 40125 depending on hero count, and complete without enough does nothing.
        if (IsHaveVanguard())
        {
            if (SelectComplete && isHaveEnougth)
            {
                OnWarBtn();
            }
            else
            {
                if (SceneInit.m_iBattleType != 3)
                {
                    if (!SelectComplete)
                    {
                        if (isHaveEnougth)
                        {
                            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40075"),
                                                           OnWarBtn);
                        }
                        else
                        {
                            OnWarBtn();
                        }
                    }
                    else if (!isHaveEnougth)
                    {
                        OnWarBtn();
                    }
                }
                else
                {
                    if (!SelectComplete)
                    {
                        if (isHaveEnougth)
                        {
                            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40075")
                            , OnWarBtn);
                        }
                        else
                        {
                            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40125")
                            , OnWarBtn);
                        }
                    }
                }
            }
        }
        else
        {
            // No hero in slots 0 to 3: only a message box is shown.
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80026"), iType: 2);
        }
    }

    /// <summary>
    /// Starts the action when the lineup is incomplete or there are enough heroes; a complete
    /// lineup without enough heroes only plays the sound.
    /// </summary>
    private void OnOkClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(AudioHelper.EffectType.BattleStart, 1f);

        if (SelectComplete == false || isHaveEnougth)
        {
            OnWarBtn();
        }
    }


    /// <summary>
    /// Set by AssignChoiceItem: at least four heroes of type 1 and one of another type in the
    /// allowed cities.
    /// </summary>
    bool isHaveEnougth;
    /// <summary>
    /// Set by MainHeroSet when one of slots 0 to 2 holds a hero outside TagMatch.
    /// </summary>
    bool isMainHero;
    /// <summary>
    /// Clicking a list row moves that hero into the matching empty slot or back out of its slot.
    /// Rows are ignored while clicks are blocked, after a battle request, or when the row shows a
    /// visible "zhenwang" mark.
    /// </summary>
    public void OnAssignClick(GameObject go)//点击了武将
    {
        ChoiceItem itemScript = go.GetComponent<ChoiceItem>();

        if (isCanClick == false || isEnterWar == true || ((itemScript.Mark.sprite.name == "zhenwang") && itemScript.Mark.gameObject.activeSelf))
        {
            return;
        }

        HeroInfo Info = itemScript.Info;

        bool isSet = Select.ContainsValue(Info.iListID);

        // Returns the slot that already holds this hero if it is selected, otherwise the first
        // empty slot of the hero's type; -1 means no slot fits.
        int key = ReturnSelectKey(Info.iListID, Info.iType);

        if (key == -1)
        {
            return;
        }

        ChoiceItem SelectItem = ChoiceItems[key];

        // Both ends are converted into MovePanel space, so the clone travels between the row and
        // the slot on screen even though they have different parents.
        Vector3 From = MovePanel.transform.InverseTransformPoint(itemScript.transform.position);
        Vector3 To = MovePanel.transform.InverseTransformPoint(SelectItem.transform.position);

        // Guide locks are notified for the scripted heroes before any selection change.
        OnClickCheckLock(go);

        SCR_GuideUIEffect.ShowGuide(go);
        CheckGuide();

        // While slots remain free, a click either adds or removes the hero. Select changes right
        // away, before the tween, so counts and later clicks see the new state while the clone is
        // still moving.
        if (SelectComplete == false)
        {
            if (key != -1 && itemScript.bIsMove == false)
            {
                if (itemScript.IsClick == false)
                {
                    AudioHelper.GetInst().PlayHeroEffect(
                        Info.iListID,
                        null,
                        go.GetHashCode(),
                        AudioManagerLogic.HeroAudioType.START);
                }

                itemScript.bIsMove = true;

                // Checked again after the guide calls, right before Select is written.
                isSet = Select.ContainsValue(Info.iListID);

                Select[key] = isSet ? 0 : Info.iListID;

                // When removing, the clone starts at the slot and flies to the row; when adding,
                // it goes the other way.
                GameObject MoveGo = InstantiateGo(itemScript.gameObject, isSet ? To : From);

                MoveGo.GetComponent<ChoiceItem>().IsClick = false;

                // The target slot stays hidden during the flight; the callback shows it again only
                // if a hero was added.
                ChoiceItems[key].RectCtrl(false);

                // IsClick marks the row as selected, and it flips on each accepted click.
                itemScript.IsClick = !(itemScript.IsClick);

                MoveItem(MoveGo, MoveGo.transform.localPosition, isSet ? From : To, () =>
                {
                    AudioHelper.GetInst().PlayEffect(AudioHelper.EffectType.Dressup);

                    SelectItem.RectCtrl(!isSet);
                    SelectItem.Info = Info;
                    SelectItem.EnterType = m_EnterType;
                    Destroy(MoveGo);
                    SelectComplete = !Select.ContainsValue(0);
                    itemScript.bIsMove = false;
                    // The row's new selected state is passed to Refresh as its isEquip argument.
                    Refresh(itemScript.IsClick);
                });
            }
        }
        else if (Select.ContainsValue(Info.iListID) && key != -1)
        {
            // isSet is true here, so the slot is cleared and the callback hides it.
            Select[key] = isSet ? 0 : Info.iListID;
            itemScript.IsClick = false;
            GameObject MoveGo = InstantiateGo(itemScript.gameObject, To);
            MoveItem(MoveGo, MoveGo.transform.localPosition, From, () =>
            {
                AudioHelper.GetInst().PlayEffect(AudioHelper.EffectType.Dressup);

                SelectItem.RectCtrl(!isSet);
                SelectItem.Info = Info;
                SelectItem.EnterType = m_EnterType;
                Destroy(MoveGo);
                SelectComplete = !Select.ContainsValue(0);
                Refresh();
            });
        }

    }

    /// <summary>
    /// Adapter so the back button's listener can call OnBackBtn.
    /// </summary>
    private void DealReturnFun(GameObject go)
    {
        OnBackBtn();
    }

    /// <summary>
    /// Returns to the previous UI state, saves the lineup through Close and blocks row clicks.
    /// </summary>
    private void OnBackBtn()
    {
        CSUISkipMgr.f_instance.ToLastUIState();

        AudioHelper.GetInst().PlayEffect(AudioHelper.EffectType.PopupDown);
        Close();
        isCanClick = false;
    }

    private void RefreshDetailRect()
    {
    }

    /// <summary>
    /// Notifies three guide locks, then starts the action for the current entry type through
    /// AutoRecruitCtrl. HierarchyPanel has no branch here, so for it only the button effect runs
    /// and row clicks are blocked.
    /// </summary>
    public void OnWarBtn()
    {
        Lock.OnClickCheckLock(83);
        Lock.OnClickCheckLock(88);
        Lock.OnClickCheckLock(93);
        SCR_GuideUIEffect.ShowGuide(WarBtn.gameObject);
        if (m_EnterType == EnterType.Normal)
        {
            AutoRecruitCtrl(EnterCtrl);
        }
        else
        {
            if (m_EnterType == EnterType.EBFPanel)
            {
                AutoRecruitCtrl(EnterEBICtrl);
            }
            else
            {
                if (m_EnterType == EnterType.PVP_Attack)
                {
                    AutoRecruitCtrl(() =>
                        {
                            // The formation is set from the live Select dictionary right before
                            // the fight starts.
                            PVPPanel.GetInst().SetAttackFormation(Select);
                            PVPPanel.GetInst().DoFight();
                        });
                }
                else
                {
                    if (m_EnterType == EnterType.PVP_Defend)
                    {
                        AutoRecruitCtrl(() =>
                            {
                                PVPPanel.GetInst().SetDefendFormation(Select);
                                OnBackBtn();
                            });
                    }
                    else
                    {
                        if (m_EnterType == EnterType.TagMatch)
                        {
                            AutoRecruitCtrl(EnterTowerCtrl);
                        }
                    }
                }
            }
        }
        BtnEffect();

        isCanClick = false;
    }

    /// <summary>
    /// For Normal entry in battle type 0, a preset lineup whose first entry is non-zero overwrites
    /// Select slot by slot and sets SceneBase.ms_bChangeHero. The action is then stored in callBack
    /// and run right away.
    /// </summary>
    private void AutoRecruitCtrl(DelegateCallBack CallBack)
    {
        if (m_EnterType == EnterType.Normal)
        {
            if (SceneInit.m_iBattleType == 0)
            {
                List<int> SelectHero = SceneBase.GetSelectHero(SceneInit.m_PassId, false);
                if (SelectHero[0] != 0)
                {
                    for (int i = 0; i < SelectHero.Count; i++)
                    {
                        Select[i] = SelectHero[i];
                    }
                    SceneBase.ms_bChangeHero = true;
                }
            }
        }
        callBack = CallBack;

        float FightingCap = 0f;
        int TotalLv = 0;

        for (int i = 0; i < Select.Count; i++)
        {
            HeroInfo Info = HeroData.GetHeroInfo(Select[i], false);

            if (Info != null)
            {
                FightingCap+=Info.iCharm;
                TotalLv += Info.iLevel;
            }
        }

        bool isAutoRecruit = true;

        if (CSSaveData.GetData(string.Format("AutoRecruit{0}", RoleData.m_iRoleId)) != string.Empty)
        {
            // bool.Parse throws if the saved value is anything other than a boolean string.
            isAutoRecruit = bool.Parse(CSSaveData.GetData(string.Format("AutoRecruit{0}", RoleData.m_iRoleId)));
        }
            if(CallBack!=null)
              CallBack();
    }

    /// <summary>
    /// Sends the battle-begin request with role, zone, pass and battle type. The scene itself loads
    /// only after WarRes is set to true, and isEnterWar freezes the lineup until then.
    /// </summary>
    void EnterCtrl()
    {
		AudioHelper.GetInst().PlayEffect(AudioHelper.EffectType.BattleStart, 1f);
        ArrayList Parameters = new ArrayList { RoleData.m_iRoleId,
            SceneInit.m_ZoneId,
            SceneInit.m_PassId,
            SceneInit.m_iBattleType};
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_BATTLE_BEGIN, Parameters, true, false);
        isEnterWar = true;
    }

    /// <summary>
    /// Same pattern as EnterCtrl, with the reset request for EBFPanel mode, which sends only role
    /// and pass.
    /// </summary>
    void EnterEBICtrl()
    {
		AudioHelper.GetInst().PlayEffect(AudioHelper.EffectType.BattleStart, 1f);
        ArrayList Parameters = new ArrayList { RoleData.m_iRoleId,
            SceneInit.m_PassId };

        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_RESET_FIGURE_WAR, Parameters, true, false);
        isEnterWar = true;
    }

    /// <summary>
    /// Same pattern for TagMatch with the tower-begin request.
    /// </summary>
    void EnterTowerCtrl()
    {
		AudioHelper.GetInst().PlayEffect(AudioHelper.EffectType.BattleStart, 1f);

        ArrayList Parameters =
                       new ArrayList { RoleData.m_iRoleId,
						SceneInit.m_PassId
					   };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_TOWER_BEGIN, Parameters, true, false);
        isEnterWar = true;
    }

    /// <summary>
    /// Clears three panels' acquire flags, marks item, hero and role data for refresh, and saves
    /// the lineup before the scene loads. PVP and HierarchyPanel types load no scene here.
    /// </summary>
    public void EnterWar()
    {
        SCR_ChapterPanel.b_ToAcquire = false;
        PassInfoPanel.b_ToAcquire = false;
        PassBattlePanel.b_ToAcquire = false;

        ItemData.isRefresh = true;
        HeroData.isRefresh = true;
        RoleData.m_Refresh = true;

        Save();
        if (m_EnterType == EnterType.Normal)
        {
            LoadingScene.LoadInstanceScene(EnumSceneKind.PVE);
        }
        else
        {
            if (m_EnterType == EnterType.EBFPanel)
            {
                LoadingScene.LoadInstanceScene(EnumSceneKind.EBF);
            }
            else
            {
                if (m_EnterType == EnterType.TagMatch)
                {
                    LoadingScene.LoadInstanceScene(EnumSceneKind.FTG);
                }
            }
        }
    }

    /// <summary>
    /// Detaches the click handlers of all slots and of the rows currently in the pool.
    /// </summary>
    void EnterWarCtrl()
    {
        for (int i = 0; i < ChoiceItems.Length; i++)
        {
            EventTriggerListener.Get(ChoiceItems[i].gameObject).onClick = null;
        }

        List<ChoiceItem> itemScripts = new List<ChoiceItem>(ItemScriptPool.Values);

        for (int i = 0; i < itemScripts.Count; i++)
        {
            EventTriggerListener.Get(itemScripts[i].gameObject).onClick = null;
        }
    }

    /// <summary>
    /// Order matters: DataKeyCtrl must run before Load so the right saved lineup is read, Select
    /// must be filled before AssignChoiceItem marks rows as chosen, and Refresh runs with isInit
    /// set so TagMatch compaction is skipped on opening.
    /// </summary>
    public void Open(EnterType type = EnterType.Normal, int AgeType = 0)
    {
        _HeroChoiceLimit.gameObject.SetActive(false);
        gameObject.SetActive(true);
        PlayerMoneyInfo.f_instance.gameObject.SetActive(false);

        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
        CSUISkipMgr.f_instance.RecordClosedUI(PlayerMoneyInfo.f_instance.gameObject);

        m_EnterType = type;
        gameObject.SetActive(true);
        DataKeyCtrl();

        // For Normal entry in battle type 0, a preset lineup with a non-zero first entry is shown
        // under the limit overlay instead of the saved one.
        if (type == EnterType.Normal)
        {
            if (SceneInit.m_iBattleType == 0)
            {
                List<int> SelectHero = SceneBase.GetSelectHero(SceneInit.m_PassId, true);
                if (SelectHero[0] != 0)
                {
                    _HeroChoiceLimit.gameObject.SetActive(true);
                    LoadHeroShow(SelectHero);
                }
                else
                {
                    Load();
                }
            }
            else
            {
                Load();
            }
        }
        else
        {
            Load();
        }


        // Outside TagMatch the tabs are shown with "all" selected and slot 4 gets the support icon
        // back, since an earlier TagMatch opening may have changed it. TagMatch fixes the filter
        // to Vanguard and shows the vanguard icon on slots 3 and 4.
        if (m_EnterType != EnterType.TagMatch)
        {
            typeTag = T_All;

            RecomPanel.gameObject.SetActive(true);
            SelecTitPanel.gameObject.SetActive(true);
            OnButtonCtrl(Type[0].gameObject, Type);

            SetButtonActive(Type, true);
            ChoiceItems[4].HeroType.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhi");
        }
        else
        {
            typeTag = Vanguard;

            RecomPanel.gameObject.SetActive(false);
            SelecTitPanel.gameObject.SetActive(false);
            SetButtonActive(Type, false);
            ChoiceItems[3].HeroType.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhu");
            ChoiceItems[4].HeroType.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhu");
        }

        // Written to the field so no delayed rebuild starts; PassCityCtrl then decides whether
        // city lists apply.
        cityTag = 0;
        PassCityCtrl();
        TypeCtrl();

        // A non-zero AgeType loads the comma-separated allowed list for the pass held by
        // BattleNewPanel; rows outside the list get a type limit.
        if (AgeType != 0)
        {
            m_AgeType = new List<string>();
            string[] ageArr = ConfigData.GetValue("CountryGame_Common", BattleNewPanel.GetInst().m_uCurPassID.ToString(), "LimitHero").Split(',');
            for (int i = 0; i < ageArr.Length; i++)
                m_AgeType.Add(ageArr[i]);
        }
        else
        {
            m_AgeType = null;
        }
        AssignChoiceItem();
        Refresh(false, true);
        // Defence setup confirms with OK instead of starting a battle.
        if (m_EnterType == EnterType.PVP_Defend)
        {
            WarBtn.SetActive(false);
            OKBtn.gameObject.SetActive(true);
        }
        else
        {
            WarBtn.SetActive(true);
            OKBtn.gameObject.SetActive(false);
        }
        CheckGuide();
    }

    /// <summary>
    /// Only Normal entry uses the scene's pass cities; every other type leaves PassCitys null, so
    /// the tab and city filters apply.
    /// </summary>
    private void PassCityCtrl()
    {
        PassCitys = null;

        if (m_EnterType == EnterType.Normal)
        {
            PassCitys = SceneInit.m_PassCitys;
        }

        if (PassCitys == null)
        {
            cityTag = 0;
        }
    }

    /// <summary>
    /// Pushes this panel's transform onto the panel stack.
    /// </summary>
    private void OpenEnd()
    {
        PanelStackManager.PushPanel(_transform, null, null);
    }

    /// <summary>
    /// Saves the lineup and empties the row map; the panel object itself is not deactivated here.
    /// </summary>
    public void Close()
    {
        Save();
        ItemScriptPool.Clear();
    }

    /// <summary>
    /// Battle types 0 and 1 share ID 0 with key "-1", type 2 keeps its ID with "-1", and type 3
    /// appends each pass city. Example: role 100, type 3, cities 5 and 7, panel type T gives
    /// "HeroChoice_100_3__5_7_T"; role 100, type 1 gives "HeroChoice_100_0_-1_T".
    /// </summary>
    public void DataKeyCtrl()
    {
        string Key = string.Empty;
        int TempID = SceneInit.m_iBattleType;
        if (SceneInit.m_iBattleType == 0 ||
            SceneInit.m_iBattleType == 1 ||
            SceneInit.m_iBattleType == 2)
        {
            Key = "-1";
            if (SceneInit.m_iBattleType != 2) TempID = 0;
        }
        if (SceneInit.m_iBattleType == 3 && SceneInit.m_PassCitys != null)
        {
            for (int i = 0; i < SceneInit.m_PassCitys.Length; i++)
            {
                Key += string.Format("_{0}", SceneInit.m_PassCitys[i]);
            }
        }
        DataKey = string.Format("HeroChoice_{0}_{1}_{2}_{3}", RoleData.m_iRoleId,
                                TempID, Key, MainBattleNewPanel.type);
    }

    /// <summary>
    /// Does nothing when the player has more than 10 heroes. Otherwise it finds the first empty
    /// slot, then the first unselected, alive row whose formation position matches that slot,
    /// Vanguard for slots 0 to 2 or in TagMatch, Support otherwise.
    /// </summary>
    public void ArrowCtrl()
    {
        if (HeroData.ServerData.Values.Count > 10)
        {
            return;
        }

        int key = -1;
        for (int i = 0; i < Select.Count; i++)
        {
            int ListRight = i + 1;

            // Slots 0 to 2 are skipped while WuCount is below the slot number: with WuCount 1,
            // slot 0 is checked, slots 1 and 2 are skipped, and slots 3 and 4 are always checked.
            if (ListRight <= 3 ?
                 WuCount < ListRight : false)
            {
                continue;
            }

            if (Select[i] == 0)
            {
                key = i;
                break;
            }
        }

        if (key != -1)
        {
            Vector3 Pos = Vector3.zero;
            int list = m_EnterType == EnterType.TagMatch ? Vanguard : (key <= 2 ? Vanguard : Support);

            List<ChoiceItem> itemScripts = new List<ChoiceItem>(ItemScriptPool.Values);

            for (int i = 0; i < itemScripts.Count; i++)
            {
                ChoiceItem itemScript = itemScripts[i];

                if (itemScript.IsClick == false && itemScript.IsDead == false && itemScript.Info.uFormationPos == list)
                {
                    Pos = itemScript.gameObject.transform.localPosition;
                    break;
                }
            }
        }
    }

    private bool isBtnClick;

    /// <summary>
    /// Decides whether a hero gets a row. Without pass cities it applies the city tab and the type
    /// tab, where 0 means all; with pass cities, the hero needs one city in that list and CityTag
    /// is ignored.
    /// </summary>
    bool Check(HeroInfo Info)
    {
        bool flag = false;

        if (PassCitys == null)
        {
            if (CityTag == C_All)
            {
                if (TypeTag == T_All)
                {
                    flag = true;
                }
                else
                {
                    if (Info.uFormationPos == TypeTag)
                    {
                        flag = true;
                    }
                }
            }
            else
            {
                if (TypeTag == T_All)
                {
                    if (CheckCity(Info.iCity, CityTag))
                    {
                        flag = true;
                    }
                }
                else
                {
                    if (Info.uFormationPos == TypeTag && CheckCity(Info.iCity, CityTag))
                    {
                        flag = true;
                    }
                }
            }
        }
        else
        {
            bool isInCitys = false;
            // The break leaves only the inner loop; the outer loop keeps running, but isInCitys
            // stays true. int.Parse throws on a non-numeric city entry.
            for (int i = 0; i < PassCitys.Length; i++)
            {
                for (int k = 0; k < Info.iCity.Length; k++)
                {
                    if (int.Parse(PassCitys[i]) == Info.iCity[k])
                    {
                        isInCitys = true;
                        break;
                    }
                }
            }

            if (isInCitys)
            {
                if (TypeTag == T_All)
                {
                    flag = true;
                }
                else
                {
                    if (Info.uFormationPos == TypeTag)
                    {
                        flag = true;
                    }
                }
            }
        }
        return flag;
    }

    /// <summary>
    /// True when the tag appears anywhere in the array; an empty array gives false.
    /// </summary>
    bool CheckCity(int[] Citys, int tag)
    {
        bool flag = false;
        for (int i = 0; i < Citys.Length; i++)
        {
            if (Citys[i] == tag)
            {
                flag = true;
            }
        }
        return flag;
    }

    /// <summary>
    /// In defence mode the OK button's interactable state carries the vanguard check; otherwise the
    /// war button's colour does.
    /// </summary>
    private void BtnCtrl()
    {
        bool HaveVanguard = IsHaveVanguard();
        if (m_EnterType != EnterType.PVP_Defend)
        {
            WTag.ColorCtrl(WarBtn, HaveVanguard);
        }
        else
        {
            OKBtn.interactable = HaveVanguard;
        }
    }

    /// <summary>
    /// Debounce: the flag is cleared 0.5 seconds later through Invoke by method name, and repeated
    /// calls in that time schedule nothing new.
    /// </summary>
    private void BtnEffect()
    {
        if (isBtnClick == false)
        {
            isBtnClick = true;
            Invoke("BtnEffectCallBack", 0.5f);
        }
    }

    private void BtnEffectCallBack()
    {
        isBtnClick = false;
    }

    /// <summary>
    /// Only slots 0 to 3 count. The result is also cached in isHaveVanguard, which CalcSoldierHurt
    /// reads without calling this again.
    /// </summary>
    private bool IsHaveVanguard()
    {
        bool flag = false;

        for (int r = 0; r <= 3; r++)
        {
            if (Select[r] != 0)
            {
                flag = true;
            }
        }
        isHaveVanguard = flag;
        return flag;
    }

    /// <summary>
    /// Tab 0 gets the "all" text and tab i gets type entry i-1 for i below the entry count; with
    /// three entries, tabs 1 and 2 get entries 0 and 1. The city list is split but not applied to
    /// any label.
    /// </summary>
    private void LabelCtrl()
    {
        string all = ConfigData.GetStaticText("40000");
        string[] cities = ConfigData.GetStaticText("40001").Split(',');
        string[] types = ConfigData.GetStaticText("40002").Split(',');

        Type[0].f_textName.text = all;
        for (int i = 1; i < types.Length; i++)
        {
            Type[i].f_textName.text = types[i - 1];
        }
    }

    /// <summary>
    /// Only tabs active in the hierarchy get a new sprite; the clicked one gets the selected sprite
    /// and the rest the normal one.
    /// </summary>
    private void OnButtonCtrl(GameObject go, TagItem[] gos)
    {
        for (int i = 0; i < gos.Length; i++)
        {
            if (gos[i].gameObject.activeInHierarchy)
            {
                bool isClick = go == gos[i].gameObject;
                gos[i].f_imageIcon.sprite = isClick ?
                                                   CSLoadAtlas.f_instance.LoadSprite("common/biaoqianye_xuanzhong") :
                                                   CSLoadAtlas.f_instance.LoadSprite("common/biaoqianye_zhengchang");
            }
        }
    }

    void SetButtonActive(TagItem[] gos, bool isShow)
    {
        for (int i = 0; i < gos.Length; i++)
        {
            gos[i].gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// Rebuilds the rows from HeroBasicPanel's hero items. Every hero in the allowed cities is
    /// counted for isHaveEnougth, but only those passing Check get a row, numbered k from 1 to
    /// reuse GoList entries. It also re-enables clicks, clears isEnterWar and scrolls back to the
    /// top.
    /// </summary>
    private void AssignChoiceItem()
    {
        ItemScriptPool.Clear();
        ClearGoList();
        // A count difference from the server hero data makes HeroBasicPanel rebuild its items
        // first, so new heroes show up.
        bool IsRefresh = (HeroData.ServerData.Count != HeroBasicPanel.HeroItems.Count);
        if (IsRefresh)
        {
            HeroBasicPanel.f_instance.AssignNormal();
            HeroBasicPanel.f_instance.UpdateHeroList(IsRefresh);
        }

        List<HeroItem> heroItems = HeroBasicPanel.HeroItems;

        if (heroItems != null)
        {
            WuCount = 0;
            WenCount = 0;
            int k = 0;
            for (int i = 0; i < heroItems.Count; i++)
            {
                HeroInfo Info = heroItems[i].Info;
                if (IsInCitys(Info.iCity))
                {
                    if (Info.iType == 1)
                    {
                        WuCount++;
                    }
                    else
                    {
                        WenCount++;
                    }
                }
                if (Check(Info))
                {
                    k++;
                    GameObject go = null;
                    if (!GoList.ContainsKey(k))
                    {
                        go = List.Append();
                        GoList.Add(k, go);
                    }
                    else
                    {
                        go = GoList[k];
                        go.gameObject.SetActive(true);
                    }
                    ChoiceItem itemScript = go.GetComponent<ChoiceItem>();
                    itemScript.Info = Info;
                    // Rows reflect the current Select, so a loaded or preset lineup shows as
                    // already chosen.
                    itemScript.IsClick = Select.ContainsValue(Info.iListID);
                    itemScript.EnterType = m_EnterType;
                    ChoiceItemAddLimit(itemScript);

                    // Dictionary.Add throws if two hero items share a list ID.
                    ItemScriptPool.Add(Info.iListID, itemScript);
                }
            }
            // Example: four type-1 heroes and one other gives true; five type-1 heroes and none of
            // another type gives false.
            isHaveEnougth = WuCount >= 4 && WenCount >= 1;

            List.ShowOrHide(true);
        }
        isCanClick = true;
        isEnterWar = false;

        GetInst().Content.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// The level limit takes priority over the age-type limit; otherwise None is set, which matters
    /// because rows are reused from an earlier rebuild.
    /// </summary>
    void ChoiceItemAddLimit(ChoiceItem ItemScript)
    {
        if (m_EnterType == EnterType.EBFPanel &&
            ItemScript.Info.iLevel < EBFLimitLv)
        {
            ItemScript.AddLimit(ChoiceItem.LimitType.Lv);
        }
        else if(m_AgeType != null && !m_AgeType.Contains(AgeHeroType(ItemScript.Info) + ""))
        {
            ItemScript.AddLimit(ChoiceItem.LimitType.Type);
        }
        else
        {
            ItemScript.AddLimit(ChoiceItem.LimitType.None);
        }
    }

    /// <summary>
    /// Compares city IDs as strings against the scene's pass cities, whereas Check parses them as
    /// ints; a null list lets every hero count.
    /// </summary>
    bool IsInCitys(int[] iCity)
    {
        bool inCitys = false;
        if (SceneInit.m_PassCitys == null)
        {
            inCitys = true;
        }
        else
        {
            for (int i = 0; i < SceneInit.m_PassCitys.Length; i++)
            {
                for (int j = 0; j < iCity.Length; j++)
                {
                    if (SceneInit.m_PassCitys[i] == iCity[j].ToString())
                    {
                        inCitys = true;
                        break;
                    }
                }
            }
        }
        return inCitys;
    }

    void ClearGoList()
    {
        // Relies on the GoList keys being exactly 1 to Count, which is how AssignChoiceItem adds
        // them.
        for (int i = 1; i <= GoList.Count; i++)
        {
            GoList[i].gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Recomputes the lord titles, the war button state, soldier speed and total power from Select;
    /// in TagMatch, except on opening, it compacts the slots first.
    /// </summary>
    void Refresh(bool isEquip = false, bool isInit = false)
    {
        if (m_EnterType == EnterType.TagMatch && !isInit)
        {
            TagMatchCtrl();
        }
        MainHeroSet();
        BtnCtrl();
        CalcSoldierSpeed();
        CalcAllFc();
    }

    /// <summary>
    /// Moves filled slots to the front, keeping their order. Example: [A,0,B,0,C] becomes
    /// [A,B,0,C,0] while handling slot 1, then [A,B,C,0,0] while handling slot 2. SetIcon then
    /// redraws every slot.
    /// </summary>
    void TagMatchCtrl()
    {
        if (Select.ContainsValue(0))
        {
            for (int i = 0; i < Select.Count; i++)
            {
                if (i != Select.Count - 1 && Select[i] == 0)
                {
                    for (int n = i; n < Select.Count; n++)
                    {
                        if (n != Select.Count - 1)
                        {
                            int Temp = Select[n + 1];
                            Select[n] = Temp;
                            Select[n + 1] = 0;
                        }
                    }
                }
            }
        }
        SetIcon();
    }

    /// <summary>
    /// Places the flying clone under MovePanel at the given point.
    /// </summary>
    GameObject InstantiateGo(GameObject go, Vector3 Pos)
    {
        GameObject tempGo = Instantiate(go);
        tempGo.transform.SetParent(MovePanel.transform);
        tempGo.transform.localScale = Vector3.one;
        tempGo.transform.localPosition = Pos;
        return tempGo;
    }

    void TypeCtrl()
    {
    }

    /// <summary>
    /// Outside TagMatch, only the first filled slot among 0 to 2 shows the lord title. In TagMatch,
    /// every filled slot shows it with the sprite for its index.
    /// </summary>
    void MainHeroSet()
    {
        if (m_EnterType != EnterType.TagMatch)
        {
            isMainHero = false;
            for (int i = 0; i < 3; i++)
            {
                ChoiceItems[i].LordTit.gameObject.SetActive(false);
                if (Select[i] != 0 && isMainHero == false)
                {
                    isMainHero = true;
                    ChoiceItems[i].LordTit.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            for (int i = 0; i < Select.Count; i++)
            {
                ChoiceItems[i].LordTit.gameObject.SetActive(Select[i] != 0);
                // activeInHierarchy is also false when a parent is inactive, and then the sprite
                // is not updated.
                if (ChoiceItems[i].LordTit.gameObject.activeInHierarchy)
                {
                    ChoiceItems[i].LordTit.sprite = CSLoadAtlas.f_instance.LoadSprite(LordNum[i]);
                }
            }
        }
    }

    /// <summary>
    /// Example outside TagMatch with Select [12,0,0,0,0]: hero 30 of type 2 gets 4, the only empty
    /// Support slot; hero 12 of type 1 gets 0, its own slot. A hero whose type matches no slot gets
    /// -1. In TagMatch the type is ignored.
    /// </summary>
    int ReturnSelectKey(int ID, int Type)
    {
        int key = -1;
        int isSetKey = -1;
        for (int i = 0; i < Select.Count; i++)
        {
            if (m_EnterType != EnterType.TagMatch)
            {
                if (Select[i] == 0 && SelectType[i] == (HeroType)Type && key == -1)
                {
                    key = i;
                }
                if (Select[i] == ID && SelectType[i] == (HeroType)Type && isSetKey == -1)
                {
                    isSetKey = i;
                }
            }
            else
            {
                if (Select[i] == 0 && key == -1)
                {
                    key = i;
                }
                if (Select[i] == ID && isSetKey == -1)
                {
                    isSetKey = i;
                }
            }
        }
        return (Select.ContainsValue(ID)) ? isSetKey : key;
    }

    private DG.Tweening.Tweener Tween;

    /// <summary>
    /// Both ends are raised by 80 units, the item jumps to the start and tweens over 0.2 seconds,
    /// and the callback runs on completion. Tween only holds the latest tween.
    /// </summary>
    private void MoveItem(GameObject go, Vector3 From, Vector3 To, TweenCallback CallBack)
    {

        From += Vector3.up * 80;
        To += Vector3.up * 80;


        go.transform.localPosition = From;
        
        Tween = go.transform.DOLocalMove(To, 0.2f);
        Tween.OnComplete(CallBack);
	}

    /// <summary>
    /// Hides the bond reminder panel.
    /// </summary>
    private void FetterReminderCtrl()
    {
        
        ContactRemindPanel.gameObject.SetActive(false);

    }


    #region 战力计算

    /// <summary>
    /// Sums CalcFightingCapacity over the filled slots and shows the total in RecomVal.
    /// </summary>
    public void CalcAllFc()
    {
        int fc = 0;
        int selectNum = 0;
        for (int i = 0; i < Select.Count; i++)
        {
            if (Select[i] != 0)
            {
                fc += CalcFightingCapacity(HeroData.GetHeroInfo(Select[i], false));
                selectNum++;
            }
        }

        if (selectNum > 0)//将魂加成
        {
            fc += RoleData.m_iBatmanLv * 0;
        }
        RecomVal.text = (fc).ToString();
    }

    #endregion

    #region 前端计算

    /// <summary>
    /// Uses the cached isHaveVanguard from the last IsHaveVanguard call. It sums rule-world stats
    /// over the filled slots, evaluates formula 11 with the batman level, and rounds to two
    /// decimals by formatting and parsing back, so 1.236 becomes 1.24.
    /// </summary>
    public float CalcSoldierHurt()
    {
        float Proportion = 0f;

        if (isHaveVanguard)
        {
            string Value = ConfigData.GetValue("HeroMathSet_Common", "11", "Math");

            float RuleWorld = 0;
            float Lv = RoleData.m_iBatmanLv;

            for (int i = 0; i < Select.Count; i++)
            {
                if (Select[i] != 0)
                {
                    HeroInfo Info = HeroData.GetHeroInfo(Select[i], false);
                    RuleWorld += Info.iRuleWorld + Info.fAddRuleWorld;
                }
            }
            object[] Objs = { Value, RuleWorld, Lv };

            Proportion = float.Parse(SkillEffectCalc.GetInst().HeroChoiceExpress(Value, RuleWorld, Lv, false).ToString("f2"));
        }
        return Proportion;
    }

    /// <summary>
    /// Formula 1 gets A as the summed polity, B as the summed levels and X as the level parameters
    /// of slots 0 to 3. Example: formula "A*0.1+B" with polity 50 and 30 and levels 10 and 20
    /// becomes "80*0.1+30", which gives 38.
    /// </summary>
    public float CalcSoldierSpeed()
    {
        bool IsHaveVanguard = this.IsHaveVanguard();

        float Proportion = 0f;

        if (IsHaveVanguard)
        {
            string Value = ConfigData.GetValue("HeroMathSet_Common", "1", "Math");
            float Speed = 0f;//当前武将速度
            float Lv = 0f;//当前武将等级
            float Vanguard = 0;//主将等级总和

            for (int i = 0; i < Select.Count; i++)
            {
                if (Select[i] != 0)
                {
                    HeroInfo Info = HeroData.GetHeroInfo(Select[i], false);
                    if (Info != null)
                    {
                        Speed += Info.iPolity + Info.fAddPolity;
                        Lv += (Info.iLevel);
                        if (Value.Contains("X") && i <= 3)  Vanguard += FightScene.GetInst().GetParamByLevel(Info.iLevel);
                    }
                }
            }

            Value = Value.Replace("A", Speed + "").Replace("B", Lv + "").Replace("X", Vanguard + "");

            Proportion = MathematicalTool.RoundToInt(SkillEffectCalc.GetInst().ArithmeticValue(Value));
        }

        return Proportion;
    }
    #endregion

    /// <summary>
    /// Without skills, adds the config InitLv of each star level from 1 to iStarLevel; a three-star
    /// hero sums rows 1, 2 and 3. Otherwise it adds the Skills entries at keys 1 to Count.
    /// </summary>
    private static int GetAllSkillLv(HeroInfo info)
    {
        int lv = 0;
        if (info.Skills.Count == 0)
        {
            for (int i = 1; i <= info.iStarLevel; i++)
                lv += int.Parse(ConfigData.GetValue("SkillMax_Common", i.ToString(), "InitLv"));
        }
        else
        {
            for (int i = 1; i <= info.Skills.Count; i++)
            {
                lv += info.Skills[i];
            }
        }

        return lv;
    }

    /// <summary>
    /// Counts the slots holding a non-zero hero ID.
    /// </summary>
    private static int GetSelectCount()
    {
        int count = 0;
        for (int i = 0; i < Select.Count; i++)
        {
            if (Select[i] != 0)
                count++;
        }
        return count;
    }

    #region 玩家指引

    /// <summary>
    /// GuideNum counts CheckGuide calls, so the first guide step is tried only on the first call;
    /// LockNum keeps the last guide lock set up.
    /// </summary>
    private int GuideNum = 0;
    private int LockNum = 0;

    /// <summary>
    /// Sets up guide locks on the scripted heroes' rows in sequence, depending on how many rows
    /// Content has, then on the war button depending on earlier lock states.
    /// </summary>
    public void CheckGuide()
    {
        GuideNum++;
        if (Content.transform == null)
        {
            return;
        }

        Transform contentTrans = Content.transform;

        if (contentTrans.childCount >= 1 && GuideNum == 1)
        {

            Lock.CheckLock(23, FindChoiceHero(1004), Vector3.zero);
            LockNum = 23;
        }

        // The second hero step is offered only once lock 23 reports state 1.
        if (contentTrans.childCount >= 2 && Lock.CheckLockState(23) == 1)
        {
            Lock.CheckLock(24, FindChoiceHero(1005), Vector3.zero);
            LockNum = 24;
        }

        if (contentTrans.childCount >= 3)
        {
            Lock.CheckLock(25, FindChoiceHero(1012), Vector3.zero);
            LockNum = 25;
        }

        if (contentTrans.childCount >= 4)
        {
            Lock.CheckLock(26, FindChoiceHero(1022), Vector3.zero);
            LockNum = 26;
        }

        // The war button lock is checked on every call, whatever the row count.
        Lock.CheckLock(88, WarBtn.gameObject, Vector3.zero);

        if (Lock.CheckLockState(24) == 1)
        {
            Lock.CheckLock(83, WarBtn.gameObject, Vector3.zero);
        }

        if (Lock.CheckLockState(25) == 1)
        {
            Lock.CheckLock(93, WarBtn.gameObject, Vector3.zero);
        }
    }

    /// <summary>
    /// Matches the clicked row against the scripted heroes' rows and notifies the matching lock;
    /// each test scans Content again.
    /// </summary>
    void OnClickCheckLock(GameObject go)
    {
        if (go == FindChoiceHero(1004))
        {
            Lock.OnClickCheckLock(23);
        }
        else if (go == FindChoiceHero(1005))
        {
            Lock.OnClickCheckLock(24);
            Lock.CheckLock(83, WarBtn.gameObject, Vector3.zero);//再出战按钮
        }
        else if (go == FindChoiceHero(1012))
        {
            Lock.OnClickCheckLock(25);
            Lock.CheckLock(93, WarBtn.gameObject, Vector3.zero);//再出战按钮
        }
        else if (go == FindChoiceHero(1022))
        {
            Lock.OnClickCheckLock(26);
        }
    }

    /// <summary>
    /// Scans every child of Content, hidden reused rows included, and returns the last match or
    /// null.
    /// </summary>
    public GameObject FindChoiceHero(int heroId)
    {
        GameObject go = null;
        for (int i = 0; i < Content.transform.childCount; i++)
        {
            ChoiceItem item = Content.transform.GetChild(i).GetComponent<ChoiceItem>();
            if (heroId == item.Info.iListID)
            {
                go = item.gameObject;
            }
        }
        return go;
    }
    #endregion

    /// <summary>
    /// Only Normal and EBFPanel lineups are stored. Example: [12,0,7,0,3] is saved as
    /// "&amp;0:12&amp;1:0&amp;2:7&amp;3:0&amp;4:3" under DataKey.
    /// </summary>
    private void Save()
    {
        if (m_EnterType == EnterType.Normal || m_EnterType == EnterType.EBFPanel)
        {
            string[] saveString = new string[Select.Count];
            string str = string.Empty;
            for (int i = 0; i < saveString.Length; i++)
            {
                saveString[i] = i + ":" + Select[i];

                str += "&" + saveString[i];
                
            }
            CSSaveData.saveData(DataKey, str, "逻辑数据");
        }
    }

    /// <summary>
    /// Copies the preset into Select by index and marks the lineup complete whether or not it holds
    /// zeros.
    /// </summary>
    private void LoadHeroShow(List<int> lstHero)
    {
        for (int i = 0; i < lstHero.Count; i++)
        {
            Select[i] = lstHero[i];
            CalcAllFc();
        }
        SelectComplete = true;
        SetIcon();
    }

    /// <summary>
    /// Clears Select, then fills it by entry type. Saved data is read only once lock 23 has a
    /// positive state and the map allows it. Heroes no longer owned are dropped, and in EBFPanel
    /// mode so are heroes with negative fResHp. PVP modes reassign Select to the dictionary
    /// PVPPanel returns.
    /// </summary>
    private void Load()
    {
        for (int i = 0; i < Select.Count; i++)
        {
            Select[i] = 0;
        }
        if (m_EnterType == EnterType.Normal || m_EnterType == EnterType.EBFPanel)
        {
            if (Lock.CheckLockState(23) > 0 && isLoadHeroChoice())
            {
                var strKeys = CSSaveData.GetData(DataKey);
                if (strKeys != string.Empty && strKeys != "None")
                {
                    // Empty parts are skipped, so "&0:12&1:0" yields "0:12" and "1:0", and slot 0
                    // gets 12 if that hero still exists.
                    foreach (var str in strKeys.Split(new string[] { "&" }, System.StringSplitOptions.RemoveEmptyEntries))
                    {
                        var stringAry = str.Split(':');
                        int index = int.Parse(stringAry[0]);
                        int id = int.Parse(stringAry[1]);
                        HeroInfo info = HeroData.GetHeroInfo(id, false);

                        if (m_EnterType == EnterType.Normal)
                        {
                            Select[index] = info == null ? 0 : id;
                        }
                        else if (m_EnterType == EnterType.EBFPanel)
                        {
                            Select[index] = info == null || (m_EnterType == EnterType.EBFPanel &&
                                info != null &&
                                info.fResHp < 0) ? 0 : id;
                        }
                    }
                    CalcAllFc();
                }
            }
        }
        else if (m_EnterType == EnterType.PVP_Attack)
        {
            Select = PVPPanel.GetInst().GetFormation(1);
        }
        else if (m_EnterType == EnterType.PVP_Defend)
        {
            Select = PVPPanel.GetInst().GetFormation(2);
        }
        else if (m_EnterType == EnterType.TagMatch)
        {
            for (int i = 0; i < Select.Count; i++)
            {
                Select[i] = 0;
            }
        }
        // SelectComplete is recomputed for every entry type before the slots are redrawn.
        SelectComplete = !Select.ContainsValue(0);
        SetIcon();
    }

    /// <summary>
    /// Battle type 3 on three specific map IDs never loads a saved lineup.
    /// </summary>
    bool isLoadHeroChoice()
    {
        if (SceneInit.m_iBattleType == 3)
        {
            if (BattleNewPanel.GetInst().m_iMapID == 1000 ||
                BattleNewPanel.GetInst().m_iMapID == 10000 ||
                BattleNewPanel.GetInst().m_iMapID == 19000)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Hides every slot, then shows each filled slot whose hero is still owned. In EBFPanel mode,
    /// slots whose hero has negative fResHp stay hidden with Info null, while Select keeps the ID.
    /// </summary>
    private void SetIcon()
    {
        for (int i = 0; i < ChoiceItems.Length; i++)
        {
            ChoiceItems[i].RectCtrl(false);
        }

        for (int i = 0; i < Select.Count; i++)
        {
            int key = i;
            int HeroListID = Select[i];

            if (HeroListID == 0)
            {
                continue;
            }

            if (!HeroData.ContainsHero(HeroListID))
            {
                continue;
            }

            ChoiceItem itemScript = ChoiceItems[key];

            if (m_EnterType != EnterType.EBFPanel ||
                m_EnterType == EnterType.EBFPanel &&
                HeroData.GetHeroInfo(HeroListID, false).fResHp >= 0)
            {
                itemScript.RectCtrl(true);
                itemScript.Info = HeroData.GetHeroInfo(HeroListID, false);
            }
            else if (m_EnterType == EnterType.EBFPanel &&
                     HeroData.GetHeroInfo(HeroListID, false).fResHp < 0)
            {
                itemScript.RectCtrl(false);
                itemScript.Info = null;
            }
            itemScript.EnterType = m_EnterType;
        }
    }

    /// <summary>
    /// Evaluates formula 9 after replacing letters A to Q with the hero's stats and X with the
    /// summed level parameters of Select slots 0 to 3. X therefore depends on the current lineup,
    /// and fDiff scales only A, B and C. Example: "A+B" with attack 100+10 and defence 50 gives
    /// "110+50", which is floored to 160.
    /// </summary>
    public static int CalcFightingCapacity(HeroInfo heroInfo, float fDiff = 1)
    {
        if (null == heroInfo) return 0;

        string Value = ConfigData.GetValue("HeroMathSet_Common", "9", "Math");

        int skillLv = GetAllSkillLv(heroInfo);

        float param = 0f;

        if (Value.Contains("X"))
        {
            for (int k = 0; k < 4; k++)
            {
                HeroInfo tempInfo = HeroData.GetHeroInfo(Select[k], false);
                if (tempInfo != null)
                    param += FightScene.GetInst().GetParamByLevel(tempInfo.iLevel);
            }
        }

        Value = Value.Replace("A", ((heroInfo.iAttack + heroInfo.fAddAttack) * fDiff) + "").
            Replace("B", ((heroInfo.iDefence + heroInfo.fAddDefence) * fDiff) + "").
            Replace("C", ((heroInfo.iHp + heroInfo.fAddHp) * fDiff) + "").
            Replace("D", (heroInfo.iForce + heroInfo.fAddForce) + "").
            Replace("E", (heroInfo.iResourcefulness + heroInfo.fAddResourcefulness) + "").
            Replace("F", (heroInfo.iRuleWorld + heroInfo.fAddRuleWorld) + "").
            Replace("G", (heroInfo.iPolity + heroInfo.fAddPolity) + "").
            Replace("H", (heroInfo.iCharm + heroInfo.fAddCharm) + "").
            Replace("I", skillLv + "").
            Replace("J", (heroInfo.iHitRatio + heroInfo.fAddHitRatio) + "").
            Replace("K", (heroInfo.fResumeHp + heroInfo.fAddResumeHp) + "").
            Replace("L", (heroInfo.fAttackCD) + "").
            Replace("M", (heroInfo.iSoldierNum) + "").
            Replace("N", (heroInfo.iArmyNum) + "").
            Replace("O", (heroInfo.iAllSoldierNum) + "").
            Replace("X", (param) + "").
            Replace("P", (heroInfo.fFightPowerScale) + "").
            Replace("Q", (heroInfo.iAttackNum) + "");

        return Mathf.FloorToInt(SkillEffectCalc.GetInst().ArithmeticValue(Value));
    }
    
    /// <summary>
    /// Maps the three named army types to 1, 2 and 3, and any other type to 4; ChoiceItemAddLimit
    /// compares the result as a string.
    /// </summary>
    public int AgeHeroType(HeroInfo heroInfo)
    {
        if (heroInfo.m_sArmyType.Equals("突击部队"))
        {
            return 1;
        }
        else if (heroInfo.m_sArmyType.Equals("主战坦克部队"))
        {
            return 2;
        }
        else if (heroInfo.m_sArmyType.Equals("反坦克部队"))
        {
            return 3;
        }
        return 4;
    }
}
