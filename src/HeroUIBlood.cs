/*
 * Drives the row of hero buttons in the battle HUD for the player's side and the enemy side.
 * SkillBar is a singleton set in Awake. It fills each button's portrait, quality frame and stars
 * from the slot's hero id, and strips the visuals from empty slots. Later it wires each button's
 * callbacks and sets the starting hp and power. Each SkillButton hands blood, shield and power
 * callbacks to its hero's FightBase units, so fight code pushes changes into the button's fill
 * bars. A full power bar lights the button, and in a guided battle it pauses time for a tutorial
 * step. A click checks power and the skill flags before starting the skill.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Load;
using Assets.Code.Skill.Data;
using Assets.Code.Army;
using Assets.Code.Load;

  //技能槽
public class SkillBar : MonoBehaviour
{

    public Image BgImage1;   //底座
    public Image BgImage2;   //底座
    public SkillButton[] MineSkillButton;//自己技能按钮数组
    public SkillButton[] EnemySkillButton;//敌营技能按钮数组
    private GameObject FetterSpr;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetInst returns null before the bar wakes or after
    /// it is destroyed.
    /// </summary>
    static SkillBar _inst = null;
    public static SkillBar GetInst()
    {
        return _inst;
    }

    void OnDestroy()
    {
        _inst = null;
    }

    void Awake()
    {
        _inst = this;

        // Loaded once here and only instantiated by CreatFetterSpr.
        FetterSpr = Resources.Load("NewRes/Prefabs/UI/Battle/FetterUIEffect") as GameObject;

        // This has to run before InitSkillUIButtonCallBack, because it writes the m_iHeroID values
        // that the callback setup and the click handler look up.
        SetSkillButtonInfo(MineSkillButton, true);
        SetSkillButtonInfo(EnemySkillButton, false);

        CheckGuide();

        BgImage1.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/ZDJM_dadi");
        if (BgImage2 != null)
        {
            BgImage2.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/ZDJM_dadi");

        }
    }

    /// <summary>
    /// 设置行为按钮的信息  包括 ID  icon  name  等级  头像框  星星星  
    /// </summary>
    /// <param name="skillButtons"></param>
    void SetSkillButtonInfo(SkillButton[] skillButtons, bool bMine)
    {
        ConfigTable HeroCommon = ConfigData.GetValue("Hero_Common");
        // The list is indexed by slot, and an id of 0 marks an empty slot. The loop below indexes
        // it by button index, so it needs at least as many entries as there are buttons.
        List<int> heroIds = bMine ? SceneInit.GetInst().GetMineHerosIds(SceneBase.ms_uMineHeroIndex) : SceneInit.GetInst().GetEnemyHerosIds(SceneBase.ms_uEnemyHeroIndex);

        //记录每个ID,对应的竞技场信息
        HeroInfo[] pvpInfos = new HeroInfo[heroIds.Count];

        // For the enemy side, each nonzero id is matched against the PVP formation by iListID, and
        // the last match wins. A slot with no match stays null, yet the quality and star reads
        // below use it for any nonzero enemy id.
        for (int i = 0; i < heroIds.Count; i++)
        {
            if (!bMine)
            {
                if (heroIds[i] != 0)
                {
                    for (int j = 0; j < PVPFormationData.m_EnemyFormation.Length; j++)
                    {
                        if (PVPFormationData.m_EnemyFormation[j] != null)
                        {
                            if (heroIds[i] == PVPFormationData.m_EnemyFormation[j].iListID)
                            {
                                pvpInfos[i] = PVPFormationData.m_EnemyFormation[j];
                            }
                        }
                    }
                }
            }

        }

        for (int i = 0; i < skillButtons.Length; i++)
        {
            if (heroIds[i] != 0)
            {
                skillButtons[i].m_iHeroID = heroIds[i];
                //判断竞技场默认皮肤，用于显示总体头像框
                int quality = bMine ? HeroData.GetHeroInfo(heroIds[i], SceneBase.m_bBattleShow || SceneBase.ms_bChangeHero).iQuality : pvpInfos[i].iQuality;
                // Quality is capped at 15 before it picks the frame sprites.
                quality = Mathf.Min(quality, 15);

                skillButtons[i].ButtonSpr.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroCommon.GetValue(heroIds[i].ToString(), "Icon"));
                skillButtons[i].QualityColor.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.QualityColor(quality));
                skillButtons[i].QualityColor.color = Color.white;
                skillButtons[i].QualityInt.sprite = CSLoadAtlas.f_instance.LoadSprite(HeroData.FrameTit(quality));
                int lv = bMine ? HeroData.GetHeroInfo(heroIds[i], SceneBase.m_bBattleShow || SceneBase.ms_bChangeHero).iStarLevel : pvpInfos[i].iStarLevel;
                // The five star images show (lv-1)%5+1 stars, and levels above 5 switch to the
                // second sprite. Example: lv 7 gives 7/5f = 1.4 > 1, so the second sprite is used,
                // and (7-1)%5 = 1 shows stars 0 and 1. Lv 5 gives 1.0, so the first sprite is
                // used, and 4 shows all five. Lv 0 gives (-1)%5 = -1 in C#, so no star shows.
                for (int j = 0; j < 5; j++)
                {
                    if (lv / 5f > 1)
                    {
                        skillButtons[i].StarSpr[j].sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/xingxing6-10");
                    }
                    else
                    {
                        skillButtons[i].StarSpr[j].sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/xiaoxingxing");
                    }
                    skillButtons[i].StarSpr[j].gameObject.SetActive(j <= (lv - 1) % 5 ? true : false);
                }

            }
            else
            {
                //不需要去显示这些UI
                skillButtons[i].m_iHeroID = 0;
                // Empty slot: the portrait, power bar, frames and stars are destroyed and the
                // placeholder is shown instead. The zero m_iHeroID set above is what
                // ShowChangeInfo, ChangeMineSkillButtonColor and the callback code test to skip
                // this slot. BloodSpr is optional, so it is checked first.
                Destroy(skillButtons[i].ButtonSpr);
                Destroy(skillButtons[i].PowerSpr.gameObject);
                Destroy(skillButtons[i].QualityInt);
                Destroy(skillButtons[i].QualityColor);
                for (int j = 0; j < 5; j++)
                {
                    Destroy(skillButtons[i].StarSpr[j]);
                }
                skillButtons[i].FloorSprObj.SetActive(true);
                if (skillButtons[i].BloodSpr)
                {
                    Destroy(skillButtons[i].BloodSpr.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// 显示羁绊改变的信息
    /// </summary>
    /// <param name="dic"></param>
    public void ShowChangeInfo(Dictionary<int, int[]> dic)
    {
        // For each hero id in dic, the matching player button shows Value[0] in green at once and
        // Value[1] in yellow 0.3 s later, so every array needs at least two entries. Ids with no
        // button are ignored.
        foreach (KeyValuePair<int, int[]> keyV in dic)
        {
            for (int i = 0; i < MineSkillButton.Length; i++)
            {
                if ((MineSkillButton[i].m_iHeroID != 0) && MineSkillButton[i].m_iHeroID == keyV.Key)
                {
                    StartCoroutine(ShowHUDText("+" + keyV.Value[0].ToString(), MineSkillButton[i].m_HUDPos, ETextColor.e_green, 0f));
                    StartCoroutine(ShowHUDText("+" + keyV.Value[1].ToString(), MineSkillButton[i].m_HUDPos, ETextColor.e_Yellow, 0.3f));
                }
            }
        }
    }

    /// <summary>
    /// Runs as a coroutine so that the second text of a pair can be staggered by the delay.
    /// </summary>
    public IEnumerator ShowHUDText(string str, Transform trans, ETextColor color, float time)
    {
        yield return new WaitForSeconds(time);

        SCR_TextEffect.f_instance.ShowTextEffect(str
                                                     , Vector3.zero
                                                     , trans.gameObject, color);
    }


    /// <summary>
    /// Places a copy of the loaded prefab at the parent's origin with identity rotation and unit
    /// scale.
    /// </summary>
    void CreatFetterSpr(Transform parent)
    {
        GameObject obj = (GameObject)Instantiate(FetterSpr);
        Transform trans = obj.transform;
        trans.SetParent(parent);
        trans.localPosition = new Vector3(0, 0, 0);
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;
    }

    /// <summary>
    /// num == -1 initialises every button on the side. Otherwise only slot num is initialised, and
    /// only when num &lt;= 4.
    /// </summary>
    public void InitSkillUIButtonCallBack(Enum_EntitySide side, int num = -1)
    {
        if (num == -1)
        {
            if (side == Enum_EntitySide.Mine)
            {
                for (int i = 0, imax = MineSkillButton.Length; i < imax; ++i)
                {
                    // Player slots at index ms_uVanguardNum or above are flagged as outside help
                    // before InitCallBack runs, because InitCallBack reads bOfficel to drop their
                    // blood and shield callbacks. Example: with 3 vanguards, slots 3 and 4 are
                    // flagged.
                    if (i > HeroChoice.ms_uVanguardNum - 1)
                    {
                        MineSkillButton[i].bOfficel = true;
                    }
                    MineSkillButton[i].InitCallBack();
                }
            }
            else
            {
                for (int i = 0, imax = EnemySkillButton.Length; i < imax; ++i)
                {
                    EnemySkillButton[i].InitCallBack();
                }
            }
        }
        else
        {
            if (num <= 4)
            {
                if (side == Enum_EntitySide.Mine)
                {
                    MineSkillButton[num].InitCallBack();
                }
                else
                {
                    EnemySkillButton[num].InitCallBack();
                }
            }
        }
    }

    /// <summary>
    ///摆放完阵型后初始化怒气和血量
    /// </summary>
    public void InitMineUIButtonBloodAndPower()
    {
        List<int> ids = SceneInit.GetInst().GetMineHerosIds(SceneBase.ms_uMineHeroIndex);
        // Once the formation is placed, each occupied slot gets its hp fraction and raw power.
        // Example: current hp 300 with iHp 500 and fAddHp 100 gives 300/600 = 0.5.
        for (int i = 0, imax = ids.Count; i < imax; ++i)
        {
            if (ids[i] != 0)
            {
                HeroInfo heroInfo = HeroData.GetHeroInfo(ids[i], false);
                float heroHp = SceneInit.GetInst().GetHeroHpByHeroInfo(heroInfo);
                float heroMaxHP = (heroInfo.iHp + heroInfo.fAddHp);
                float curpower = SceneInit.GetInst().GetHeroPowerByHeroInfo(heroInfo);
                MineSkillButton[i].InitPowerAndBlood(curpower, heroHp / heroMaxHP, ids[i]);
            }
        }
    }

    public void ChangeMineSkillButtonColor()
    {
        for (int i = 0, imax = MineSkillButton.Length; i < imax; ++i)
        {
            if (MineSkillButton[i].m_iHeroID != 0)
            {
                // Greys every occupied player button with a mid-grey tint; empty slots are
                // skipped.
                MineSkillButton[i].ChangeButtonColor(new Color(0.5019608f, 0.5019608f, 0.5019608f, 1f));
            }
        }
    }

    void CheckGuide()
    {
        // Guide step 31 is anchored on the first player button, and only when a Guide instance
        // exists.
        if (MineSkillButton[0] != null && Guide.GetInst() != null)
        {
            Guide.GetInst().CheckGuideByID(31, MineSkillButton[0].gameObject, Vector3.zero, false);
        }
    }
}

 //单个英雄的技能按钮
public class SkillButton : MonoBehaviour
{

    /// <summary>
    /// Shared by all buttons. CreatEffect adds it when a tutorial pause starts, and DesEffect
    /// destroys it.
    /// </summary>
    private static ReminderLabel reminderlabel;
    public Enum_EntitySide m_enumSide;
    public int m_iHeroID;
    public Image QualityColor;//黄框
    public Image QualityInt;//灰框
    public Image ButtonSpr;   //按钮图标
    public Image _SkillEvent; //触发技能
    public Image BloodSpr;  //血条
    public Image ShieldImg; //护盾
    public Image PowerSpr;  //怒气条
    public Image Dead;
    public GameObject UIBlood;   //血条、怒气条物体
    public GameObject FloorSprObj;//占位
    public GameObject DeadSprObj; //阵亡
    public GameObject ReminderEffect; //血量小于20%   提示
    public GameObject ButtonEffect;  //图标高亮
    public GameObject ButtonParticle;

    public Animator BornAni;
    /// <summary>
    /// Outside-help heroes get no blood or shield callbacks, so only their power bar updates.
    /// </summary>
    public bool bOfficel = false;  //是否是外援
    public bool BHeroDead
    {
        get
        {
            return this.bHeroDead;
        }
    }

    /// <summary>
    /// Set by HeroDead and cleared by ReviveHero. DesEffect ignores power updates while it is set.
    /// </summary>
    private bool bHeroDead = false;
    public Transform m_HUDPos;

    /// <summary>
    /// Units whose blood progress reports into this button, gathered by InitCallBack and
    /// AddHeroFight.
    /// </summary>
    private List<FightBase> heroFight;

    private float fHeroMaxPower;  //英雄的最大怒气
    /// <summary>
    /// Used as the divisor for negative power. InitPowerAndBlood sets it from the skill cost, and
    /// DesEffect stores the negative value itself.
    /// </summary>
    private float CurPower;   //当前怒气
    //当前血量
    private float fHeroCurHp;
    //最大血量
    private float fHeroMaxHp;
    //值为true时，引导暂停
    private bool isStopAni;
    //血量
    private UIButtonBloodChangeCallBack BloodChange;
    //怒气
    private UIButtonPowerChangeCallBack PowerChange;
    //护盾
    private UIButtonShieldChangeCallBack ShieldChange;


    //新手引导 触发技能
    private static GameObject NewHandEffect;
    /// <summary>
    /// 当所有英雄触发完自己的第一个技能后该值为
    /// </summary>
    public static int ShowEffectNum = 0;

    /// <summary>
    /// 星星
    /// </summary>
    public List<Image> StarSpr = new List<Image>();

    //记录已经显示技能按钮引导的英雄
    public List<int> HeroIDs = new List<int>();
    /// <summary>
    /// Reset to 72 by every button's Awake and raised by one on each guided click.
    /// </summary>
    private static int m_PointId = 72;
    /// <summary>
    /// Each Awake overwrites this, so it refers to the button that woke last.
    /// </summary>
    public static SkillButton m_Inst;
    public static SkillButton GetInst()
    {
        return m_Inst;
    }
    void Awake()
    {
        m_Inst = this;

        bHeroDead = false;
        heroFight = new List<FightBase>();
        HeroIDs.Clear();
        m_PointId = 72;
        ButtonEffect.transform.localPosition = new Vector3(0, 0, 0);
        // Shrinks the idle particle to the screen aspect once, since SetScale multiplies the
        // current scale.
        SetScale(ButtonParticle);
        if (Dead != null)
        {
            Dead.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhenwang");
        }
    }

    /// <summary>
    /// Registers a unit that arrives after InitCallBack with the same callbacks. If the bar is
    /// already full, the highlight is raised at once.
    /// </summary>
    public void AddHeroFight(FightBase fightHero)
    {
        if (fightHero)
        {
            heroFight.Add(fightHero);
            fightHero.m_BloodProgress.InitUIBooldAndPower(BloodChange, ShieldChange, PowerChange);
            fightHero.uiEffectParent = this.transform;
            fightHero.firstSkillCallback = DesEffect;
            fightHero.reviveHeroCallback = ReviveHero;

            if (PowerSpr.fillAmount >= 1)
            {
                CreatEffect();
            }
        }
    }

    /// <summary>
    /// Registers this button with CSArmyMgr when none is stored for the hero. It then builds the
    /// callbacks, which are null for blood and shield on outside help.
    /// </summary>
    public void InitCallBack()
    {
        if (CSArmyMgr.SkillButtonIsNull(m_iHeroID))
        {
            CSArmyMgr.InitSkillButton(m_iHeroID, this);
        }
        BloodChange = bOfficel ? null : ChangeBlood;
        PowerChange = ChangePower;
        ShieldChange = bOfficel ? null : ChangeShield;

        //把主英雄对应的分身添加到 它的集合里面
        List<FightBase> skillFight = CharacterInMap.GetHeroFight(m_iHeroID, m_enumSide);
        // With no units the method returns before the click listener is attached, so the button
        // stays unclickable.
        if (skillFight == null)
        {
            return;
        }
        // Only the units flagged m_bCenter are added from the map.
        for (int i = 0; i < skillFight.Count; ++i)
        {
            if (skillFight[i].m_bCenter == true)
            {
                heroFight.Add(skillFight[i]);
            }
        }

        for (int i = 0; i < heroFight.Count; ++i)
        {
            heroFight[i].m_BloodProgress.InitUIBooldAndPower(BloodChange, ShieldChange, PowerChange);
            // Power and hp limits are rewritten for each unit, so the last unit's values stand.
            fHeroMaxPower = heroFight[i].m_HeroFightData.m_fMaxPower;

            ConfigRow HeroCommon = ConfigData.GetValue("Hero_Common", m_iHeroID.ToString());
            int allSoldierNum = int.Parse(HeroCommon.GetValue("AllSoldierNum"));
            // Max hp is the per-soldier max times AllSoldierNum from Hero_Common. Example: 200 × 5
            // = 1000.
            fHeroMaxHp = heroFight[i].m_CharData.m_fMaxHp * allSoldierNum;
            fHeroCurHp = fHeroMaxHp;
            heroFight[i].uiEffectParent = this.transform;
            heroFight[i].firstSkillCallback = DesEffect;
            heroFight[i].reviveHeroCallback = ReviveHero;
            ChangeButtonColor(Color.white);

            // A negative current power leaves the bar as it is.
            if (heroFight[i].m_HeroFightData.m_fCurPower >= 0)
            {
                //当该技能英雄有怒气时直接显示怒气条
                PowerSpr.fillAmount = heroFight[i].m_HeroFightData.m_fCurPower / fHeroMaxPower;
                if (PowerSpr.fillAmount >= 1)
                {
                    CreatEffect();
                }
            }
        }

        EventTriggerListener.Get(_SkillEvent.gameObject).onClick = ButtonFunction;
    }

    /// <summary>
    /// heroCurHpValue is a 0..1 fraction. Outside help skips the blood bar.
    /// </summary>
    public void InitPowerAndBlood(float curPower, float heroCurHpValue, int HeroID)
    {
        if (!bOfficel)
        {
            ChangeBlood(heroCurHpValue);
        }

        float heroMaxPower = float.Parse(ConfigData.GetValue("Hero_Common", HeroID.ToString(), "MaxPower"));
        if (curPower >= 0)
        {
            PowerSpr.fillAmount = curPower / heroMaxPower;
        }
        else
        {
            PowerSpr.sprite = CSLoadAtlas.f_instance.LoadSprite("Zdjm_032");
            int skillID = int.Parse(ConfigData.GetValue("HeroSkill_Common", HeroID.ToString(), "MainSkillID"));
            SkillBaseInfo skillBaseInfoNow = SkillDataManager.GetInst().GetSkillBaseInfoBySkillID(skillID);
            CurPower = heroMaxPower - skillBaseInfoNow.ConsumeMorale;
            PowerSpr.fillAmount = curPower / CurPower;
        }
    }

    /// <summary>
    /// Battle type 5 ignores clicks. A missing unit, or a skill that cannot be released or is
    /// forbidden, also stops here.
    /// </summary>
    void ButtonFunction(GameObject go)
    {
        if (SceneInit.m_iBattleType == 5)
        {
            return;
        }
        FightBase fight = CSSkillData.GetFromArmy(m_iHeroID, m_enumSide);

        if (fight == null)
        {
            return;

        }
        if (!fight.m_pSkillBtttonGuideMgr.m_bIsCanReleaseSkill || fight.m_pSkillBtttonGuideMgr.m_bIsBeForbidSkill)
        {
            return;
        }
        // Time resumes when the skill is ready, or whenever the MySkill pref is 1. Otherwise note
        // 15 is shown when not paused and power is below max, and the click ends.
        if ((fight.m_pSkillBtttonGuideMgr.m_bIsCanReleaseSkill && !fight.m_pSkillBtttonGuideMgr.m_bIsForbidSkill && fight.m_HeroFightData.m_fCurPower >= fight.m_HeroFightData.m_fMaxPower) || PlayerPrefs.GetInt("MySkill") == 1)
        {
            CSTimeScaleMgr.f_instance.IsPauseTime(false);
        }
        else
        {
            if (!CSTimeScaleMgr.f_instance.IsPauseState() && fight.m_HeroFightData.m_fCurPower < fight.m_HeroFightData.m_fMaxPower)
            {
                bool noteShown = false;
                BattleUIManger.GetInst().ShowNote(15, fight, ref noteShown);
            }
            return;
        }
        // In battle type 0 with the battle guide active and a tutorial pause raised by
        // CreatEffect, the guide is hidden, time resumes and the guide step advances.
        if (SceneInit.m_iBattleType == 0 && Guide.CheckBattleGuide(0) && SceneBase.m_bBattleShow && isStopAni)
        {
            SCR_GuideUIEffect.ShowGuide(this.gameObject, false, true);
            CSTimeScaleMgr.f_instance.IsPauseTime(false);
            isStopAni = false;
            ++m_PointId;
        }

        if (SceneBase.m_bIsChangeBattle == true)
        {
            return;
        }



        FightBase mFightBase = fight;
        // The flag is set just before it is tested, so the branch at 487 always shows note 14.
        mFightBase.m_HeroFightData.m_bShowSkillNote = true;
        // Game over, or power below max without the MySkill override, ends the click, with note 15
        // for the power case.
        if (mFightBase == null || MainController.bGameOver || (PlayerPrefs.GetInt("MySkill") != 1 && mFightBase.m_HeroFightData.m_fCurPower < mFightBase.m_HeroFightData.m_fMaxPower))
        {
            if (PlayerPrefs.GetInt("MySkill") != 1 && mFightBase.m_HeroFightData.m_fCurPower < mFightBase.m_HeroFightData.m_fMaxPower)
            {
                bool noteShown = false;
                BattleUIManger.GetInst().ShowNote(15, mFightBase, ref noteShown);
            }
            return;
        }
        // Skill data that is already set means a skill is pending, so the click only shows note 14
        // and clears the note flag.
        if (mFightBase.f_pSkillData != null)
        {
            bool noteShown = false;
            if (mFightBase.m_HeroFightData.m_bShowSkillNote)
            {
                BattleUIManger.GetInst().ShowNote(14, mFightBase, ref noteShown);
            }
            mFightBase.m_HeroFightData.m_bShowSkillNote = false;
            return;
        }
        mFightBase.InitSkillData();
        SetSkillBtnEffect(fight, "Skill_Common", "SkillID", "SkillBtnEffect", fight.uiEffectParent);
    }

    /// <summary>
    /// Scans every row of the table for one whose row column equals the unit's current skill id.
    /// The first match with a non-empty rank column spawns that prefab under tran.
    /// </summary>
    public void SetSkillBtnEffect(FightBase fightBase, string tableName, string row, string rank, Transform tran)
    {
        string str = string.Empty;
        ConfigTable table = ConfigData.GetValue(tableName);
        Dictionary<string, ConfigRow> valueDic = table.m_Data;
        foreach (KeyValuePair<string, ConfigRow> item in valueDic)
        {
            if (fightBase.m_iCurSkillID.ToString() == item.Value.GetValue(row))
            {
                str = ConfigData.GetValue(tableName, item.Key, rank);

                if (str != string.Empty)
                {
                    GameObject go = CSPrefabMgr.f_instance.CreateGameObjectByPath(str);
                    go.transform.SetParent(tran.transform);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    // Layer 5 is Unity's built-in UI layer. Only direct children are moved to it
                    // and rescaled.
                    go.layer = 5;
                    for (int i = 0; i < go.transform.childCount; i++)
                    {
                        go.transform.GetChild(i).gameObject.layer = 5;
                        SetScale(go.transform.GetChild(i).gameObject);
                    }
                    go.gameObject.SetActive(true);
                    // The effect destroys itself after 2 s, and the scan stops after the first
                    // spawn.
                    GameObject.Destroy(go, 2.0f);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Scales only when the screen is narrower than the reference. Example: reference 1920x1080
    /// (1.78) on a 1024x768 screen (1.33) gives 1.33/1.78 ≈ 0.75.
    /// </summary>
    void SetScale(GameObject go)
    {
        //设置特效的大小和数值的大小
        Vector2 size = SCR_ScreenFit.GetInst().ReferenceScreenSize;
        float referenceWidth = size.x;
        float referenceHight = size.y;
        float referenceRatio = referenceWidth / referenceHight;

        float screenRatio = (float)Screen.width / (float)Screen.height;
        //前提是参考宽高比比实际的手机宽高比大
        if (screenRatio < referenceRatio)
        {
            float scale = screenRatio / referenceRatio;
            go.transform.localScale *= scale;
        }
    }

    /// <summary>
    /// Runs as each unit's firstSkillCallback. Values at or above max, or any value while dead, are
    /// ignored.
    /// </summary>
    void DesEffect(float value)
    {
        if (value >= fHeroMaxPower || bHeroDead == true)
        {
            return;
        }
        NewHand.bPause = false;
        ButtonEffect.SetActive(false);
        // Negative power shows the full grey bar and keeps the value in CurPower for ChangePower's
        // negative branch.
        if (value < 0)
        {
            //当怒气为负值的时候图片设置为全满
            PowerSpr.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhandoujiemian_nengliantiaohui");
            PowerSpr.fillAmount = 1;
            CurPower = value;
        }
        else
        {
            PowerSpr.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhandoujiemian_nengliantiao");
            PowerSpr.fillAmount = value / fHeroMaxPower;
        }

        // If a tutorial effect exists, it is torn down: time resumes, the reminder label is
        // removed, and effect and hero sounds are switched back on.
        if (NewHandEffect != null)
        {
            Destroy(NewHandEffect);
            CSTimeScaleMgr.f_instance.IsPauseTime(false);
            print(false);
            Destroy(reminderlabel);
            AudioManagerLogic.GetInst().SoundSwitch(AudioManagerLogic.SoundType.NORMAL_EFFECT, true);
            AudioManagerLogic.GetInst().SoundSwitch(AudioManagerLogic.SoundType.HERO, true);
        }
    }

    /// <summary>
    /// temp is the hp fraction. Below 0.2 the low-hp warning shows, for example at 0.15, and at 0
    /// or below the hero is marked dead.
    /// </summary>
    void ChangeBlood(float temp)
    {
        BloodSpr.fillAmount = temp;
        if (temp < 0.2)
        {
            ReminderEffect.SetActive(true);
        }
        else
        {
            ReminderEffect.SetActive(false);
        }

        if (temp <= 0)
        {
            HeroDead();
        }
    }

    void ChangeShield(float temp)
    {
        if (temp > 0)
        {
            ShieldImg.gameObject.SetActive(true);
            // The shield sits at the blood fill × 100 on local x. Example: blood 0.6 puts it at x
            // = 60.
            float pos = BloodSpr.fillAmount * 100;
            ShieldImg.transform.localPosition = new Vector3(pos, 0, 0);
            ShieldImg.fillAmount = temp;
        }
        else
        {
            ShieldImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Greys the button, hides every effect and the shield, and empties both bars. ReviveHero
    /// undoes the flag, the tint and the dead marker.
    /// </summary>
    void HeroDead()
    {
        bHeroDead = true;
        ChangeButtonColor(new Color(0.5019608f, 0.5019608f, 0.5019608f, 1f));
        ButtonEffect.SetActive(false);
        ReminderEffect.SetActive(false);
        DeadSprObj.SetActive(true);
        ChangeShield(0);
        BloodSpr.fillAmount = 0f;
        PowerSpr.fillAmount = 0f;
    }

    /// <summary>
    /// temp is the new power and value the change passed by the fight code. For temp ≥ 0, the
    /// normal sprite returns when temp - value was negative or when power was spent (value &lt; 0),
    /// and a full bar raises the highlight.
    /// </summary>
    void ChangePower(float temp, float value)
    {
        if (temp >= 0)
        {
            PowerSpr.fillAmount = temp / fHeroMaxPower;
            //当在满时恢复 怒气条
            if (temp - value < 0)
            {
                PowerSpr.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhandoujiemian_nengliantiao");
            }

            if (value < 0)
            {
                PowerSpr.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhandoujiemian_nengliantiao");
                ButtonEffect.SetActive(false);
            }

            if (PowerSpr.fillAmount >= 1)
            {
                CreatEffect();
            }
        }
        else
        {
            // For negative temp, temp - value > 0 shows the grey full bar. Example: temp -10 and
            // value -30. Otherwise the bar fills temp / CurPower, so temp -10 with CurPower -50
            // gives 0.2.
            if (temp - value > 0)
            {
                PowerSpr.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhandoujiemian_nengliantiaohui");
                PowerSpr.fillAmount = 1;
                ButtonEffect.SetActive(false);
            }
            else
            {
                PowerSpr.fillAmount = temp / CurPower;
            }
        }
    }

    /// <summary>
    /// Non-negative power sets the fill and turns the highlight on when full and off otherwise.
    /// Negative power only switches to the grey sprite.
    /// </summary>
    public void UpdatePowerUIState(float fCurValue)
    {
        if (fCurValue >= 0)
        {
            PowerSpr.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhandoujiemian_nengliantiao");
            PowerSpr.fillAmount = fCurValue / fHeroMaxPower;
            //当在满时恢复 怒气条
            if (PowerSpr.fillAmount >= 1)
            {
                CreatEffect();
            }
            else
            {
                HideEffect();
            }
        }
        else
        {
            PowerSpr.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhandoujiemian_nengliantiaohui");
            PowerSpr.fillAmount = fCurValue / fHeroMaxPower;
        }
    }

    //出现特效
    public void CreatEffect()
    {
        // No highlight appears without a unit, or while the skill is forbidden or cannot be
        // released.
        FightBase fight = CSSkillData.GetFromArmy(m_iHeroID, m_enumSide);

        if (fight == null)
        {
            return;

        }

        if (fight.m_pSkillBtttonGuideMgr.m_bIsForbidSkill || !fight.m_pSkillBtttonGuideMgr.m_bIsCanReleaseSkill || fight.m_pSkillBtttonGuideMgr.m_bIsBeForbidSkill)
        {
            return;
        }
        //当在满时恢复 怒气条
        PowerSpr.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhandoujiemian_nengliantiao");
        // An already active highlight ends here, so the tutorial below starts at most once per
        // activation.
        if (ButtonEffect.activeSelf)
        {
            return;
        }
        ButtonEffect.SetActive(true);
        // The skill tutorial needs the new-hand object, battle type 0, the battle-show flag and a
        // hero not yet in HeroIDs. It pauses time and blocks NewHand until DesEffect or a guided
        // click clears it.
        if (BattleUIManger.GetInst().NewHandObj != null && SceneInit.m_iBattleType == 0 && SceneBase.m_bBattleShow && isShowHeroEffect())
        {
            //技能引导
            ShowGuide();
            isStopAni = true;
            HeroIDs.Add(m_iHeroID);
            SkillButton.ShowEffectNum++;
            NewHand.bPause = true;
            reminderlabel = this.gameObject.AddComponent<ReminderLabel>();
        }
    }

    private void ShowGuide()
    {
        // Time is paused before the guide arrow shows, so the battle waits for the click.
        CSTimeScaleMgr.f_instance.IsPauseTime(true);
        SCR_GuideUIEffect.ShowGuide(this.gameObject, true, true);

    }

    public void HideEffect()
    {
        ButtonEffect.SetActive(false);
    }

    void ReviveHero()
    {
        bHeroDead = false;
        ChangeButtonColor(Color.white);
        DeadSprObj.SetActive(false);
        // Rebinds the callbacks on every unit of the revived hero.
        for (int i = 0; i < heroFight.Count; ++i)
        {
            heroFight[i].m_BloodProgress.InitUIBooldAndPower(BloodChange, ShieldChange, PowerChange);
        }

        PowerSpr.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhandoujiemian_nengliantiao");
    }

    /// <summary>
    /// Tints the portrait, both frames and every star.
    /// </summary>
    public void ChangeButtonColor(Color col)
    {
        ButtonSpr.color = col;
        QualityColor.color = col;
        QualityInt.color = col;
        for (int i = 0, imax = StarSpr.Count; i < imax; ++i)
        {
            StarSpr[i].color = col;
        }
    }


    /// <summary>
    /// 判断是否首次显示
    /// </summary>
    /// <returns></returns>
    public bool isShowHeroEffect()
    {
        for (int i = 0; i < HeroIDs.Count; i++)
        {
            if (HeroIDs[i] == m_iHeroID)
            {
                return false;
            }
        }
        return true;
    }
}
