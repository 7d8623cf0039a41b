/*
 * Drives the arena (PVP) screen. It asks the server for the player's rank, challenge counts,
 * defending lineup and up to three opponents, decodes the replies in the *_SCB handlers, and
 * redraws the hero slots, enemy cards and challenge-count area. The attack and defend lineups are
 * five hero ids each; they live in fields and are mirrored to local save data as comma-separated
 * strings keyed by role id. Starting a fight copies the chosen opponent and the attack lineup into
 * PVPFormationData before the fight request, and the static FightEnd later reads those same
 * statics to report per-unit figures. A coroutine counts the challenge cooldown down once per
 * second, and UpdateUsedCount picks the label set from CheckUsedCount's state code.
 */
using Assets.Code.UI.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One live instance is published through m_Inst in Awake. The static members work through
/// PVPFormationData, BaseData and the static red-point flag rather than through an instance.
/// </summary>
public class PVPPanel : MonoBehaviour
{
    public GameObject m_Panel;
    public PVPRulePanel m_RulePanel;
    public PVPRecordPanel m_RecordPanel;
    public PVPEnemyInfoPanel m_EnemyFormationInfoPanel;

    public Button m_BackBtn;

    /// <summary>
    /// DrawDefendHeros indexes m_HeroItems by slots 0 to 4, so it needs at least five entries.
    /// DrawEnemys indexes m_EnemyInfos, which has three slots, by m_EnemyItems' length, so there
    /// must be no more than three enemy items.
    /// </summary>
    public ChoiceItem[] m_HeroItems;
    public PVPEnemyItem[] m_EnemyItems;

    public Text m_DefendStaticLb;

    public Text m_DefendAttackStaticLb;
    public Text m_DefendAttackLb;

    public Text m_DefendChangeBtnLb;
    public Button m_DefendChangeBtn;

    public Text m_RankStaticLb;
    public Text m_RankLb;

    public Button m_RuleBtn;
    public Button m_RankBtn;
    public Button m_RecordBtn;
    public Button m_ShopBtn;

    public Text m_RuleBtnLb;
    public Text m_RankBtnLb;
    public Text m_RecordBtnLb;
    public Text m_ShopBtnLb;

    public GameObject m_RedPoint;

    public Button m_UsedCountBtn;
    public Text m_UsedCountBtnLb;

    public Text m_UsedCountStaticLb;
    public Text m_UsedCountLb;

    public Text m_FightAgainStaticLb;
    public Text m_TimeLb;

    public Text m_ResNumLb;

    public Image m_ResImg;

    public Image zhu1;
    public Image zhu2;
    public Image zhu3;
    public Image zhu4;
    public Image zhi;

    /// <summary>
    /// Both ranks are filled only by SetSelfInfo from server replies. The highest rank is passed to
    /// the rule panel and copied into PVPFormationData when a fight starts.
    /// </summary>
    private int m_Rank;
    private int m_HighestRank;

    private int m_UsedCount;// 挑战次数
    private int m_MaxUsedCount; // 最大挑战次数
    private int m_ResetCDCost;  // 重置冷却时间需要的花费
    /// <summary>
    /// Holds whole seconds and is decremented once per tick by PVPCountDown. Any value above zero
    /// makes CheckUsedCount report state 1, so it takes precedence over every count-based state.
    /// </summary>
    private int m_CountDownSec; // cd倒计时
    private int m_BuyCount; // 购买的次数
    private int m_WinCount; // 胜利场次

    private int m_Attack;
    /// <summary>
    /// Both arrays hold five hero ids by slot, with zero meaning an empty slot. When the defend
    /// lineup is rebuilt from the server, a hero that is not of the Attack type is always placed in
    /// slot 4.
    /// </summary>
    private int[] m_AttackHeros;
    private int[] m_DefendHeros;

    /// <summary>
    /// Index into m_EnemyInfos. OnFightBtn stores it before opening hero choice, and DoFight reads
    /// it later when the attack lineup has been chosen.
    /// </summary>
    private int m_SelectedEnemy;
    private PVPBaseInfo m_SelfInfo;
    /// <summary>
    /// After Awake this always has three slots. A slot whose m_ID is zero counts as empty and hides
    /// its card.
    /// </summary>
    private PVPBaseInfo[] m_EnemyInfos;

    /// <summary>
    /// Makes ShowPanel send the init request with argument 0 only on the first successful open.
    /// Later activations only get the request OnEnable sends with argument 1.
    /// </summary>
    private bool m_Init;

    /// <summary>
    /// Assigned in Awake, so GetInst returns null until the panel object has been awakened.
    /// </summary>
    public static PVPPanel m_Inst;

    /// <summary>
    /// A value type, so copying it copies the scalar fields but shares the arrays and the
    /// dictionary. The m_Rob* fields come from config only for robot opponents; for players they
    /// stay zero. The three arrays always have five slots once SetEnemyInfo has built the entry.
    /// </summary>
    public struct PVPBaseInfo
    {
        public int m_ID;
        public bool m_IsRobot;
        public int m_Rank;
        public int m_WinCount;

        public string m_Name;
        public int m_HeadIcon;
        public int m_TitleId;
        public int m_Lv;
        public int m_Attack;

        public int m_RobQuality;
        public int m_RobStarLevel;
        public float m_RobATKDifficulty;
        public float m_RobDEFDifficulty;
        public float m_RobHPDifficulty;
        public float m_RobPropertyFactor;

        public int[] m_DefendHeros;
        public int[] m_DefendNPCs;
        public HeroInfo[] m_DefendHeroInfos;

        public Dictionary<int, BatmanInfo> m_BatmanDic;
        public int m_BatmanLv;
        public int m_BatmanNum;
    }

    /// <summary>
    /// Static so the flag survives while the panel is hidden or not yet created. DrawPanel copies
    /// it onto m_RedPoint, and Record_SCB clears it.
    /// </summary>
    public static bool m_IsRed = false;

    /// <summary>
    /// Stores the flag, then forwards it to BaseData under fixed ids so other UI that tracks red
    /// points sees the same state.
    /// </summary>
    public static void UpdateRedPoint(bool isRed)
    {
        m_IsRed = isRed;
        BaseData.ChangeRedState(1003, 1, m_IsRed);
    }

    public static PVPPanel GetInst()
    {
        return m_Inst;
    }

    /// <summary>
    /// Runs once on load. It wires the button callbacks, allocates the lineup and enemy arrays,
    /// reads limits from the PVPGame_Common config and fills the static labels. Last, it hides the
    /// panel and its sub-panels until ShowPanel opens them.
    /// </summary>
    private void Awake()
    {
        m_Inst = this;
        EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnBackBtn;
        EventTriggerListener.Get(m_DefendChangeBtn.gameObject).onClick = OnDefendChangeBtn;
        EventTriggerListener.Get(m_UsedCountBtn.gameObject).onClick = OnUsedCountBtn;
        EventTriggerListener.Get(m_RuleBtn.gameObject).onClick = OnRuleBtn;
        EventTriggerListener.Get(m_RankBtn.gameObject).onClick = OnRankBtn;
        EventTriggerListener.Get(m_RecordBtn.gameObject).onClick = OnRecordBtn;
        EventTriggerListener.Get(m_ShopBtn.gameObject).onClick = OnShopBtn;
        
        // These arrays must exist before Start calls LoadFormation and before any server reply
        // writes into them.
        m_AttackHeros = new int[5];
        m_DefendHeros = new int[5];
        m_SelfInfo.m_DefendHeros = new int[5];
        m_EnemyInfos = new PVPPanel.PVPBaseInfo[3];
        // The diamond icon sits next to m_ResNumLb, which shows either the cooldown reset cost or
        // the next purchase price.
        m_ResImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(RoleResData.GetIcon(ResType.DIAMOND));
        // int.Parse throws if the config cell is not a plain integer, which would abort the rest
        // of Awake.
        m_MaxUsedCount = int.Parse(ConfigData.GetValue("PVPGame_Common", "1", "CountLimit"));
        m_ResetCDCost = int.Parse(ConfigData.GetValue("PVPGame_Common", "1", "ResetCost"));
        m_CountDownSec = 0;

        // The hero slots here are display only, so their name labels are hidden and clicks are
        // turned off. Items without a Name are skipped.
        for (int i = 0; i < m_HeroItems.Length; i++)
        {
            if (m_HeroItems[i].Name != null)
            {
                m_HeroItems[i].Name.gameObject.SetActive(false);
                m_HeroItems[i].IsClick = false;
            }
        }
        // Deactivating here means the later SetActive(true) in ShowPanel fires OnEnable. Start,
        // and so LoadFormation, is also deferred until that first activation.
        gameObject.SetActive(false);
        m_RulePanel.gameObject.SetActive(false);
        m_RecordPanel.gameObject.SetActive(false);
        m_EnemyFormationInfoPanel.gameObject.SetActive(false);

        m_DefendStaticLb.text = ConfigData.GetStaticText("60300");
        m_DefendAttackStaticLb.text = ConfigData.GetStaticText("80246");
        m_DefendChangeBtnLb.text = ConfigData.GetStaticText("60301");
        m_RankStaticLb.text = ConfigData.GetStaticText("60302");

        m_RuleBtnLb.text = ConfigData.GetStaticText("60308");
        m_RankBtnLb.text = ConfigData.GetStaticText("60309");
        m_RecordBtnLb.text = ConfigData.GetStaticText("60310");
        m_ShopBtnLb.text = ConfigData.GetStaticText("80247");

        m_UsedCountStaticLb.text = ConfigData.GetStaticText("60315");
        m_FightAgainStaticLb.text = ConfigData.GetStaticText("60316");
        m_UsedCountStaticLb.text = ConfigData.GetStaticText("60312");

        zhu1.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhu");
        zhu2.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhu");
        zhu3.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhu");
        zhu4.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhu");
        zhi.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhi");
    }

    /// <summary>
    /// Awake deactivates the object, so this runs on the first frame after the panel is first shown
    /// and loads the lineups saved for the current role id.
    /// </summary>
    void Start()
    {
        LoadFormation();
    }

    /// <summary>
    /// Only stops the cooldown coroutine. Stopping by name works because UpdateUsedCount starts it
    /// with the string overload.
    /// </summary>
    public void ClosePanel()
    {
        StopCoroutine("PVPCountDown");
    }

    /// <summary>
    /// The checks run in a fixed order: the feature lock, the UI layer, an early return if already
    /// open, then the role level against LvLimit from config. Only after all of them does it set
    /// the battle scene state and show the panel.
    /// </summary>
    public void ShowPanel(bool bAddInvoke = false)
    {
        if (Lock.CheckLockState(20) == 0)
        {
            Lock.LockRemindMsg("0", "0");
            return;
        }
        SCR_UILayerMgr.ms_instance.SetUILayer("UILayerB");
        // Returning here keeps a second call from recording the UI again in CSUISkipMgr and from
        // sending another init request.
        if (gameObject.activeSelf)
        {
            return;
        }

        if (RoleData.RoleLv < int.Parse(ConfigData.GetValue("PVPGame_Common", "1", "LvLimit")))
        {
            MsgBoxPanel.GetInst().ShowInfo(string.Format(ConfigData.GetStaticText("60328"), 20),
                null,
                (int)Enum_MsgType.ConfirmOnly,
                100,
                null, string.Empty, string.Empty, true);
            return;
        }
        // DoFight sets the same battle type value again before the fight request.
        SceneInit.m_iBattleType = 5;
        SceneInit.m_PassCitys = null;

        // Activation fires OnEnable synchronously, so on the very first open the init request with
        // argument 1 is sent before the one with argument 0 below.
        gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);
        MainBackBtn.f_instance.OpenMainBackButton(this.gameObject);
        if (!m_Init)
        {
            ArrayList alist = new ArrayList();
            alist.Add(RoleData.m_iRoleId);
            alist.Add(0);
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PVP_INIT, alist, true, false);
            m_Init = true;
        }
    }

    /// <summary>
    /// Each activation re-requests the PVP state with argument 1. The reply lands in ShowPanel_SCB,
    /// where state 1 refreshes only the self info.
    /// </summary>
    void OnEnable()
    {
        if (gameObject.activeSelf)
        {
            ArrayList alist = new ArrayList();
            alist.Add(RoleData.m_iRoleId);
            alist.Add(1);
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PVP_INIT, alist, true, false);
        }
    }

    /// <summary>
    /// Called after every successful init reply. It redraws the defend slots, the enemy cards,
    /// rank, red point and challenge counts, then sets the main scene's resource bar with fixed
    /// arguments.
    /// </summary>
    private void DrawPanel()
    {
        DrawDefendHeros();
        DrawEnemys();
        m_RankLb.text = m_Rank.ToString();

        m_RedPoint.SetActive(m_IsRed);

        UpdateUsedCount();
        MainScenePanel.GetInst().SetResouceDepth(21, true, 0);
    }

    /// <summary>
    /// Recomputes the lineup's total power from scratch each time by adding
    /// HeroChoice.CalcFightingCapacity for every filled slot. For example, with ids only in slots 0
    /// and 4, just those two items show and the label shows the sum of their two capacities.
    /// </summary>
    private void DrawDefendHeros()
    {
        m_SelfInfo.m_Attack = 0;
        for (int i = 0; i < 5; i++)
        {
            if (m_DefendHeros[i] > 0)
            {
                m_HeroItems[i].gameObject.SetActive(true);
                HeroInfo info = HeroData.GetHeroInfo(m_DefendHeros[i], false);
                m_HeroItems[i].Info = info;
                m_SelfInfo.m_Attack += HeroChoice.CalcFightingCapacity(info, 1.0f);
            }
            else
            {
                m_HeroItems[i].gameObject.SetActive(false);
            }
        }
        m_DefendAttackLb.text = m_SelfInfo.m_Attack.ToString();
    }

    /// <summary>
    /// Cards with a zero id are hidden. The slot index i is passed to SetInfo along with the
    /// displayed fields.
    /// </summary>
    private void DrawEnemys()
    {
        for (int i = 0; i < m_EnemyItems.Length; i++)
        {
            if (m_EnemyInfos[i].m_ID != 0)
            {
                m_EnemyItems[i].gameObject.SetActive(true);
                m_EnemyItems[i].SetInfo(i, m_EnemyInfos[i].m_Name, m_EnemyInfos[i].m_TitleId, m_EnemyInfos[i].m_Lv, m_EnemyInfos[i].m_Rank, m_EnemyInfos[i].m_Attack);
            }
            else
            {
                m_EnemyItems[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills the info panel from the held slot, then places it 200 units left of and 240 units
    /// above that card's local position.
    /// </summary>
    public void OnHoldEnemy(int i)
    {
        m_EnemyFormationInfoPanel.ShowPanel(m_EnemyInfos[i].m_Name, m_EnemyInfos[i].m_TitleId, m_EnemyInfos[i].m_Lv, m_EnemyInfos[i].m_Rank, m_EnemyInfos[i].m_Attack, m_EnemyInfos[i].m_WinCount, m_EnemyInfos[i].m_DefendHeroInfos);
        Vector3 pos = m_EnemyItems[i].transform.localPosition;
        pos.x -= 200;
        pos.y += 240;
        m_EnemyFormationInfoPanel.transform.localPosition = pos;
    }

    /// <summary>
    /// Ticks once per second. While seconds remain, it formats them as minutes and seconds, so 125
    /// gives 2 and 5. At zero it stops itself and redraws the counts, and the decrement after that
    /// leaves the value at -1, which CheckUsedCount treats like zero.
    /// </summary>
    IEnumerator PVPCountDown()
    {
        float time = 1.0f;
        while (true)
        {
            if (m_CountDownSec > 0)
            {
                m_TimeLb.text = string.Format(ConfigData.GetStaticText("81074"), m_CountDownSec / 60, m_CountDownSec % 60);
             
            }
            else
            {
                StopCoroutine("PVPCountDown");
                UpdateUsedCount();
            }
            m_CountDownSec--;
            yield return new WaitForSeconds(time);
        }
    }

    /// <summary>
    /// 更新挑战次数相关信息
    /// </summary>
    private void UpdateUsedCount()
    {
        // Shows remaining over maximum, so a maximum of 5 with 2 used shows "3/5".
        m_UsedCountLb.text = string.Format("{0}/{1}", (m_MaxUsedCount - m_UsedCount), m_MaxUsedCount);
        // Stopping first guarantees that at most one countdown runs, because the cooldown branch
        // below may start it again.
        StopCoroutine("PVPCountDown");
        int usedState = CheckUsedCount();
        // In the cooldown state the button resets the cooldown for m_ResetCDCost. The coroutine
        // starts only while the object is active, because Unity cannot start coroutines on an
        // inactive object.
        if (usedState == 1)
        {
            m_FightAgainStaticLb.gameObject.SetActive(true);
            m_ResNumLb.text = m_ResetCDCost.ToString();
            m_ResNumLb.gameObject.SetActive(true);
            m_UsedCountBtnLb.text = ConfigData.GetStaticText("60329");
            if (gameObject.activeSelf)
            {
                StartCoroutine("PVPCountDown");
            }
        }
        else if (usedState == 2)
        {
            m_FightAgainStaticLb.gameObject.SetActive(false);
            m_ResNumLb.text = ConfigData.GetValue("Rebuy_Common", (m_BuyCount + 1).ToString(), "PVPCount");
            m_ResNumLb.gameObject.SetActive(true);
            m_UsedCountBtnLb.text = ConfigData.GetStaticText("60330");
        }
        else
        {
            m_FightAgainStaticLb.gameObject.SetActive(false);
            m_ResNumLb.gameObject.SetActive(false);
            m_UsedCountBtnLb.text = ConfigData.GetStaticText("60331");
        }
    }

    /// <summary>
    /// Zeroing m_CountDownSec before the redraw takes CheckUsedCount out of state 1, and
    /// UpdateUsedCount stops any countdown still running.
    /// </summary>
    public void ResetUsedCount()
    {
        m_UsedCount = 0;
        m_BuyCount = 0;
        m_CountDownSec = 0;
        UpdateUsedCount();
    }

    /// <summary>
    /// 检查挑战次数并返回挑战次数状态
    /// </summary>
    /// <returns></returns>
    public int CheckUsedCount()
    {
        if (m_CountDownSec > 0)
        {
            return 1;   // cd中
        }
        if (m_UsedCount == m_MaxUsedCount)
        {
            return 2;   // 次数用光
        }
        if (m_UsedCount == 0)
        {
            return 3;   // 还未开始挑战
        }
        return 4;       // 次数激活中
    }

    /// <summary>
    /// Reads keys 0 to Count-1, so the dictionary must have exactly those keys (a gap throws
    /// KeyNotFoundException) and no more than five of them. The attack lineup is only saved
    /// locally; the server first sees it in the fight request.
    /// </summary>
    public void SetAttackFormation(Dictionary<int, int> form)
    {
        for (int i = 0; i < form.Count; i++)
        {
            m_AttackHeros[i] = form[i];
        }
        SaveFormation(1);
    }

    /// <summary>
    /// Unlike the attack lineup, this one is sent to the server and saved locally. The display
    /// redraws only when ChangeFormation_SCB reports success.
    /// </summary>
    public void SetDefendFormation(Dictionary<int, int> form)
    {
        for (int i = 0; i < form.Count; i++)
        {
            m_DefendHeros[i] = form[i];
        }
        DoChangeFormation();
        SaveFormation(2);
    }

    /// <summary>
    /// Type 1 returns the attack lineup and any other value the defend lineup, always as keys 0 to
    /// 4. Ids that HeroData.GetHeroInfo does not resolve come back as 0.
    /// </summary>
    public Dictionary<int, int> GetFormation(int type)
    {
        Dictionary<int, int> form = new Dictionary<int, int>();
        if (type == 1)
        {
            for (int i = 0; i < m_AttackHeros.Length; i++)
            {
                if (HeroData.GetHeroInfo(m_AttackHeros[i], false) != null)
                {
                    form[i] = m_AttackHeros[i];
                }
                else
                {
                    form[i] = 0;
                }
            }
        }
        else
        {
            for (int i = 0; i < m_DefendHeros.Length; i++)
            {
                if (HeroData.GetHeroInfo(m_DefendHeros[i], false) != null)
                {
                    form[i] = m_DefendHeros[i];
                }
                else
                {
                    form[i] = 0;
                }
            }
        }
        
        return form;
    }

    /// <summary>
    /// 加载阵型数据
    /// </summary>
    private void LoadFormation()
    {
        string sFormation = LocalSaveData.GetKeyDate("PVP_AttackForm_" + RoleData.m_iRoleId);
        if (sFormation != "None")
        {
            string[] sIDs = sFormation.Split(',');
            for (int i = 0; i < m_AttackHeros.Length; i++)
            {
                m_AttackHeros[i] = int.Parse(sIDs[i]);
            }
        }
        else
        {
            for (int i = 0; i < m_AttackHeros.Length; i++)
            {
                m_AttackHeros[i] = 0;
            }
        }

        sFormation = LocalSaveData.GetKeyDate("PVP_DefendForm_" + RoleData.m_iRoleId);
        if (sFormation != "None")
        {
            string[] sIDs = sFormation.Split(',');
            for (int i = 0; i < m_DefendHeros.Length; i++)
            {
                m_DefendHeros[i] = int.Parse(sIDs[i]);
            }
        }
    }

    /// <summary>
    /// Writes each slot followed by a comma, so the lineup [11,0,0,0,7] becomes "11,0,0,0,7,". Type
    /// 1 writes the attack key and anything else the defend key, both suffixed with the role id so
    /// each character has its own entries.
    /// </summary>
    private void SaveFormation(int type)
    {
        string sFormation = string.Empty;
        if (type == 1)
        {
            for (int i = 0; i < m_AttackHeros.Length; i++)
            {
                sFormation += m_AttackHeros[i] + ",";
            }
            LocalSaveData.SaveKeyData("PVP_AttackForm_" + RoleData.m_iRoleId, sFormation);
        }
        else
        {
            for (int i = 0; i < m_DefendHeros.Length; i++)
            {
                sFormation += m_DefendHeros[i] + ",";
            }
            LocalSaveData.SaveKeyData("PVP_DefendForm_" + RoleData.m_iRoleId, sFormation);
        }
    }

    /// <summary>
    /// 删除阵型信息
    /// </summary>
    public static void DeleteFormation()
    {
        LocalSaveData.DeleteKeyDate("PVP_AttackForm_" + RoleData.m_iRoleId);
        LocalSaveData.DeleteKeyDate("PVP_DefendForm_" + RoleData.m_iRoleId);
    }

    /// <summary>
    /// Fills the PVPFormationData statics that the battle scene and FightEnd read, then sends role
    /// id, enemy id and enemy rank. The scene loads only when Fight_SCB returns state 0.
    /// </summary>
    public void DoFight()
    {
        AudioHelper.GetInst().PlayEffect((int)Enum_Sound.Com_TeamFight, 1f);

        SceneInit.m_iBattleType = 5;
        PVPFormationData.m_HighestRank = m_HighestRank;
        PVPFormationData.m_EnemyID = m_EnemyInfos[m_SelectedEnemy].m_ID;
        for (int i = 0; i < 5; i++)
        {

            int heroInfount = m_AttackHeros[i];
            // A slot whose id HeroData does not resolve becomes a null entry, which FightEnd
            // reports as id 0 with power 0.
            PVPFormationData.m_Formation[i] = HeroData.GetHeroInfo(heroInfount, false);
            // Each opponent's arrays are always allocated with five slots in SetEnemyInfo, so
            // indexing 0 to 4 here stays in range.
            PVPFormationData.m_EnemyFormation[i] = m_EnemyInfos[m_SelectedEnemy].m_DefendHeroInfos[i];
            PVPFormationData.m_EnemyRobotNpcs[i] = m_EnemyInfos[m_SelectedEnemy].m_DefendNPCs[i];
            PVPFormationData.m_IsRobot = m_EnemyInfos[m_SelectedEnemy].m_IsRobot;
            PVPFormationData.m_RobQuality = m_EnemyInfos[m_SelectedEnemy].m_RobQuality;
            PVPFormationData.m_RobStarLevel = m_EnemyInfos[m_SelectedEnemy].m_RobStarLevel;
            PVPFormationData.m_RobATKDifficulty = m_EnemyInfos[m_SelectedEnemy].m_RobATKDifficulty;
            PVPFormationData.m_RobDEFDifficulty = m_EnemyInfos[m_SelectedEnemy].m_RobDEFDifficulty;
            PVPFormationData.m_RobHPDifficulty = m_EnemyInfos[m_SelectedEnemy].m_RobHPDifficulty;
            PVPFormationData.m_RobPropertyFactor = m_EnemyInfos[m_SelectedEnemy].m_RobPropertyFactor;
            PVPFormationData.m_EnemyLv = m_EnemyInfos[m_SelectedEnemy].m_Lv;
            PVPFormationData.m_BatmanDic = m_EnemyInfos[m_SelectedEnemy].m_BatmanDic;
            PVPFormationData.m_BatmanLv = m_EnemyInfos[m_SelectedEnemy].m_BatmanLv;
            PVPFormationData.m_BatmanNum = m_EnemyInfos[m_SelectedEnemy].m_BatmanNum;
        }
        ArrayList model = new ArrayList();
        model.Add(RoleData.m_iRoleId);
        model.Add(m_EnemyInfos[m_SelectedEnemy].m_ID);
        model.Add(m_EnemyInfos[m_SelectedEnemy].m_Rank);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PVP_FIGHT, model, false, false);
    }

    /// <summary>
    /// Static because it runs from the battle after the panel was hidden, so it relies only on
    /// PVPFormationData from DoFight. Each side is written as "id":power pairs. For example, a slot
    /// with list id 301 and figure 1234.7 followed by an empty slot gives "301":1234,"0":0, and the
    /// braces are added around the whole string with the trailing comma left in.
    /// </summary>
    public static void FightEnd(bool isWin)
    {
        // 整理各单位战斗力数据
        Dictionary<Enum_EntitySide, Dictionary<int, float>> summary = CharacterInMap.GetSummary();
        Dictionary<int, float> selfFData;
        if (summary.ContainsKey(Enum_EntitySide.Mine))
        {
            selfFData = summary[Enum_EntitySide.Mine];
        }
        else
        {
            selfFData = null;
        }
        Dictionary<int, float> enemyFData;
        if (summary.ContainsKey(Enum_EntitySide.Enemy))
        {
            enemyFData = summary[Enum_EntitySide.Enemy];
        }
        else
        {
            enemyFData = null;
        }
        string sResult = string.Empty;
        string sEnemyResult = string.Empty;
        for (int i = 0; i < PVPFormationData.m_Formation.Length; i++)
        {
            int power = 0;
            int npcID = 0;
            if (PVPFormationData.m_Formation[i] != null)
            {
                npcID = PVPFormationData.m_Formation[i].iListID;
                if (selfFData != null && selfFData.ContainsKey(PVPFormationData.m_Formation[i].iListID))
                {
                    power = (int)selfFData[npcID];
                }
            }
            sResult += string.Format("\"{0}\":{1},", npcID, power);
        }
        for (int i = 0; i < PVPFormationData.m_EnemyFormation.Length; i++)
        {
            int power = 0;
            int npcID = 0;
            if (PVPFormationData.m_EnemyFormation[i] != null)
            {
                npcID = PVPFormationData.m_EnemyFormation[i].iListID;
                if (enemyFData != null && enemyFData.ContainsKey(PVPFormationData.m_EnemyFormation[i].iListID))
                {
                    power = (int)enemyFData[npcID];
                }
            }
            sEnemyResult += string.Format("\"{0}\":{1},", npcID, power);
        }

        // FightEnd_SCB reads this flag to choose between the win and loss result screens.
        PVPFormationData.m_IsWin = isWin;
        ArrayList model = new ArrayList();
        model.Add(RoleData.m_iRoleId);
        model.Add(PVPFormationData.m_EnemyID);
        model.Add(isWin);
        model.Add("{" + sResult + "}");
        model.Add("{" + sEnemyResult + "}");
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PVP_FIGHT_END, model, false, false);
    }

    /// <summary>
    /// Sends the role id followed by exactly the five defend slots in slot order, so the server
    /// receives empty slots as zeros.
    /// </summary>
    public void DoChangeFormation()
    {
        ArrayList model = new ArrayList();
        model.Add(RoleData.m_iRoleId);
        model.Add(m_DefendHeros[0]);
        model.Add(m_DefendHeros[1]);
        model.Add(m_DefendHeros[2]);
        model.Add(m_DefendHeros[3]);
        model.Add(m_DefendHeros[4]);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PVP_CHANGE_FORMATION, model, false, false);
    }

    /// <summary>
    /// Re-requests the full PVP state with argument 0, as on the first open. FightEnd_SCB calls it
    /// after a win.
    /// </summary>
    public void ChangePVPInfo()
    {
        ArrayList model = new ArrayList();
        model.Add(RoleData.m_iRoleId);
        model.Add(0);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PVP_INIT, model, true, false);
    }

    /// <summary>
    /// In cooldown the player is offered TryUsingProp, and with no challenges left they only get a
    /// message. States 3 and 4 save the enemy index, hide this panel through CSUISkipMgr and open
    /// hero choice for the attack lineup.
    /// </summary>
    public void OnFightBtn(int enemyIndex)
    {
        int state = CheckUsedCount();
        if (state == 1)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60332"),
                TryUsingProp,
                (int)Enum_MsgType.ConfirmAndCancle,
                100,
                null, string.Empty, string.Empty, true);
            return;
        }
        else if (state == 2)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60333"),
                    null,
                    (int)Enum_MsgType.ConfirmOnly,
                    100,
                    null, string.Empty, string.Empty, true);
            return;
        }
        m_SelectedEnemy = enemyIndex;
        CSUISkipMgr.f_instance.BeginSaveUIState();
        gameObject.SetActive(false);
        CSUISkipMgr.f_instance.RecordClosedUI(this.gameObject);

        HeroChoice.GetInst().Open(HeroChoice.EnterType.PVP_Attack, 0);
    }

    /// <summary>
    /// With enough diamonds this reuses OnUsedCountBtn, which in the cooldown state sends the reset
    /// request. Otherwise a diamond purchase is offered only when ApplicationEntry.bPay is set, and
    /// nothing happens when it is not.
    /// </summary>
    private void TryUsingProp()
    {
        if (m_ResetCDCost <= RoleResData.GetCount(ResType.DIAMOND))
        {
            OnUsedCountBtn(gameObject);
        }
        else
        {
            if (ApplicationEntry.bPay)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60021"),
                    () =>
                    {
                        CSUISkipMgr.f_instance.BeginSaveUIState();
                        BuyDiamond.GetInst().ShowPanel(null, 0);
                    },
                    (int)Enum_MsgType.ConfirmAndCancle,
                    100,
                    null, string.Empty, string.Empty, true);
            }
        }
    }

    /// <summary>
    /// Stops the countdown before handing control back to the previously saved UI state.
    /// </summary>
    public void OnBackBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect((int)Enum_Sound.Com_Button1, 0f);
        ClosePanel();
        CSUISkipMgr.f_instance.ToLastUIState();
    }

    private void OnDefendChangeBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect((int)Enum_Sound.Com_Button2, 0f);
        CSUISkipMgr.f_instance.BeginSaveUIState();
        HeroChoice.GetInst().Open(HeroChoice.EnterType.PVP_Defend, 0);
    }

    /// <summary>
    /// Branches on CheckUsedCount. State 1 sends the refresh request with 1 to clear the cooldown,
    /// and state 2 sends it with 2 to buy challenges unless m_BuyCount has reached the VIP limit.
    /// States 3 and 4 request a new enemy list, whose reply arrives in RefreshEnemy_SCB.
    /// </summary>
    private void OnUsedCountBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect((int)Enum_Sound.Com_MekeBuy, 0f);

        int state = CheckUsedCount();
        if (state == 1)
        {
            ArrayList alist = new ArrayList();
            alist.Add(RoleData.m_iRoleId);
            alist.Add(1);
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PVP_REFRESH_USED_COUNT, alist, false, false);
        }
        else if (state == 2)
        {
            if (m_BuyCount >= VipLevel.GetVIPLevelLimit("PVPBuyCount", -1))
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60334"),
                    null,
                    (int)Enum_MsgType.ConfirmOnly,
                    100,
                    null, string.Empty, string.Empty, true);
                return;
            }
            ArrayList alist = new ArrayList();
            alist.Add(RoleData.m_iRoleId);
            alist.Add(2);
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PVP_REFRESH_USED_COUNT, alist, false, false);
        }
        else
        {
            ArrayList alist = new ArrayList();
            alist.Add(RoleData.m_iRoleId);
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PVP_REFRESH_ENEMY, alist, false, false);
        }
    }

    /// <summary>
    /// Passes the current and highest rank so the rule panel can show them.
    /// </summary>
    private void OnRuleBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect((int)Enum_Sound.Com_Button2, 0f);
        CSUISkipMgr.f_instance.BeginSaveUIState();
        m_RulePanel.ShowPanel(m_Rank, m_HighestRank);
    }

    private void OnRankBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect((int)Enum_Sound.Com_Button2, 0f);
        CSUISkipMgr.f_instance.BeginSaveUIState();
        RankPanel.GetInst().ShowPanel(3);
    }

    /// <summary>
    /// Only sends the request. The record panel opens when Record_SCB receives the list.
    /// </summary>
    private void OnRecordBtn(GameObject go)
    {
        CSUISkipMgr.f_instance.BeginSaveUIState();
        AudioHelper.GetInst().PlayEffect((int)Enum_Sound.Com_Button2, 0f);
        ArrayList alist = new ArrayList();
        alist.Add(RoleData.m_iRoleId);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PVP_RECORD, alist, false, false);
    }

    private void OnShopBtn(GameObject go)
    {
        CSUISkipMgr.f_instance.BeginSaveUIState();
        AudioHelper.GetInst().PlayEffect((int)Enum_Sound.Com_Button2, 0f);
        ShopPanel.GetInst().ShowPanel((int)OpenShopType.Arena);
    }

    /// <summary>
    /// Reads must follow the server's field order exactly, because one misread shifts every later
    /// field. Each entry starts with id, rank, win count and a robot flag equal to 1. A robot then
    /// supplies only its name, and the rest comes from the PVPRobot_Common row for its id. A player
    /// supplies profile ints, hero entries and the BatmanInfo records.
    /// </summary>
    private void SetEnemyInfo(ByteBuffer data)
    {
        // Keyed by rank, so the cards come out in ascending rank order. Two opponents with the
        // same rank make Add throw ArgumentException.
        SortedDictionary<int, PVPBaseInfo> infos = new SortedDictionary<int, PVPBaseInfo>();

        int length = data.readInt();
        int i = 0;
        for (; i < length; i++)
        {
            PVPBaseInfo enemy = new PVPBaseInfo();
            enemy.m_ID = data.readInt();
            enemy.m_Rank = data.readInt();
            enemy.m_WinCount = data.readInt();
            enemy.m_IsRobot = (data.readInt() == 1);
            enemy.m_DefendHeros = new int[5];
            enemy.m_DefendNPCs = new int[5];
            enemy.m_DefendHeroInfos = new HeroInfo[5];
            enemy.m_BatmanDic = new Dictionary<int, BatmanInfo>();
            if (enemy.m_IsRobot)
            {
                enemy.m_Name = data.readUTF();

                // 机器人出场NPC
                ConfigRow cfg = ConfigData.GetValue("PVPRobot_Common", enemy.m_ID.ToString());
                enemy.m_HeadIcon = int.Parse(cfg.GetValue("RobotIcon"));
                enemy.m_TitleId = int.Parse(cfg.GetValue("TitleId"));
                enemy.m_Lv = int.Parse(cfg.GetValue("RobotLevel"));
                enemy.m_Attack = int.Parse(cfg.GetValue("RobotPower"));
                enemy.m_RobQuality = int.Parse(cfg.GetValue("Quality"));
                enemy.m_RobStarLevel = int.Parse(cfg.GetValue("StarLevel"));
                enemy.m_RobATKDifficulty = float.Parse(cfg.GetValue("ATKDifficulty"));
                enemy.m_RobDEFDifficulty = float.Parse(cfg.GetValue("DEFDifficulty"));
                enemy.m_RobHPDifficulty = float.Parse(cfg.GetValue("HPDifficulty"));
                enemy.m_RobPropertyFactor = float.Parse(cfg.GetValue("PropertyFactor"));
                for (int j = 0; j < 5; j++)
                {
                    // The RobotHero1 to RobotHero5 columns hold NPC ids, and an id of 0 leaves the
                    // slot empty. A nonzero id is mapped to a hero id through NPC_Common.
                    int npcID = int.Parse(cfg.GetValue("RobotHero" + (j + 1)));
                    int heroId = 0;
                    if (npcID != 0)
                    {
                        heroId = int.Parse(ConfigData.GetValue("NPC_Common", npcID.ToString(), "HeroID"));
                    }
                    enemy.m_DefendNPCs[j] = npcID;
                    enemy.m_DefendHeros[j] = heroId;
                    if (enemy.m_DefendNPCs[j] == 0)
                    {
                        enemy.m_DefendHeroInfos[j] = null;
                    }
                    else
                    {
                        // The robot hero starts from the local template, then its level, quality
                        // and star level are overwritten with the robot's configured values.
                        enemy.m_DefendHeroInfos[j] = HeroData.GetLocalHeroInfo(heroId, true);
                        enemy.m_DefendHeroInfos[j].iLevel = enemy.m_Lv;
                        enemy.m_DefendHeroInfos[j].iQuality = enemy.m_RobQuality;
                        enemy.m_DefendHeroInfos[j].iStarLevel = enemy.m_RobStarLevel;
                        enemy.m_DefendHeroInfos[j].sIconBgName = HeroData.QualityColor(enemy.m_RobQuality);
                        enemy.m_DefendHeroInfos[j].sFrameTit = HeroData.FrameTit(enemy.m_RobQuality);
                    }
                }

            }
            else
            {
                enemy.m_Name = data.readUTF();
                enemy.m_HeadIcon = data.readInt();
                enemy.m_TitleId = data.readInt();
                enemy.m_Lv = data.readInt();
                enemy.m_Attack = data.readInt();
                enemy.m_RobQuality = 0;
                enemy.m_RobStarLevel = 0;
                enemy.m_RobATKDifficulty = 0;
                enemy.m_RobDEFDifficulty = 0;
                enemy.m_RobHPDifficulty = 0;
                for (int j = 0; j < 5; j++)
                {
                    enemy.m_DefendHeroInfos[j] = null;
                    enemy.m_DefendHeros[j] = 0;
                }
                int fromationCount = data.readInt();
                for (int j = 0; j < fromationCount; j++)
                {
                    int heroID = data.readInt();
                    // Hero data follows an id only when the id is positive, so a zero id takes up
                    // just one int in the buffer.
                    if (heroID > 0)
                    {
                        HeroInfo info = HeroService.CreateHeroInfo(heroID, data, false, false);
                        int position = j;
                        // Heroes of the Attack type keep their wire position j, and any other type
                        // goes to slot 4. If two non-Attack heroes arrive, the later one
                        // overwrites the first.
                        if (info.iType != (int)Enum_HeroType.Attack)
                        {
                            position = 4;
                        }
                        enemy.m_DefendHeroInfos[position] = info;
                        enemy.m_DefendHeros[position] = heroID;
                    }
                }
                enemy.m_BatmanLv = data.readInt();
                enemy.m_BatmanNum = data.readInt();
                fromationCount = data.readInt();
                for (int j = 0; j < fromationCount; j++)
                {
                    BatmanInfo batmanInfo = RoleService.AddBatmanInfo(data, false, true);
                    enemy.m_BatmanDic.Add(batmanInfo.iListID, batmanInfo);
                }
            }

            infos.Add(enemy.m_Rank, enemy);
        }
        // Copies the sorted entries into the three slots, so the server must send no more than
        // three.
        int index = 0;
        foreach (KeyValuePair<int, PVPBaseInfo> item in infos)
        {
            m_EnemyInfos[index++] = item.Value;
        }
        // Here i equals the number of opponents received, so the remaining slots are reset. For
        // example, with two opponents slot 2 gets id 0 and its card hides.
        for (; i < 3; i++)
        {
            m_EnemyInfos[i] = new PVPBaseInfo();
            m_EnemyInfos[i].m_ID = 0;
        }
        DrawEnemys();
    }

    /// <summary>
    /// Reads six ints in a fixed order. Both ShowPanel_SCB and RefreshUsedCount_SCB call it at the
    /// point where these fields sit in their replies.
    /// </summary>
    private void SetSelfInfo(ByteBuffer data)
    {
        m_Rank = data.readInt();
        m_HighestRank = data.readInt();
        m_UsedCount = data.readInt();
        m_CountDownSec = data.readInt();
        m_BuyCount = data.readInt();
        m_WinCount = data.readInt();
    }

    /// <summary>
    /// State 0 carries self info, the defend lineup and the opponents, while state 1 carries only
    /// self info. Any other state still redraws with the current fields. A failed reply changes
    /// nothing.
    /// </summary>
    public void ShowPanel_SCB(ByteBuffer data)
    {
        bool isSuccess = data.readBoolean();
        if (isSuccess)
        {
            int state = data.readInt();
            if (state == 0)
            {
                SetSelfInfo(data);
                // Clears all five slots first, so slots the reply does not mention stay empty
                // instead of keeping stale ids.
                for (int i = 0; i < 5; i++)
                {
                    m_DefendHeros[i] = 0;
                }
                int length = data.readInt();
                for (int i = 0; i < length; i++)
                {
                    int heroID = data.readInt();
                    HeroInfo hero = HeroData.GetLocalHeroInfo(heroID, true);
                    // Uses the same slot rule as opponents: heroes of the Attack type stay at
                    // their index and every other type lands in slot 4.
                    if (hero.iType == (int)Enum_HeroType.Attack)
                    {
                        m_DefendHeros[i] = heroID;
                    }
                    else
                    {
                        m_DefendHeros[4] = heroID;
                    }
                }
                SetEnemyInfo(data);
            }
            else if (state == 1)
            {
                SetSelfInfo(data);
            }
            
            DrawPanel();
        }
    }

    /// <summary>
    /// SetDefendFormation has already stored the new lineup, so a successful reply only needs a
    /// redraw that recomputes the shown power.
    /// </summary>
    public void ChangeFormation_SCB(ByteBuffer data)
    {
        bool isSuccess = data.readBoolean();
        if (isSuccess)
        {
            DrawDefendHeros();
        }
    }

    /// <summary>
    /// On success the opponent list is replaced and DrawEnemys runs at the end of SetEnemyInfo. A
    /// failed reply leaves the current cards.
    /// </summary>
    public void RefreshEnemy_SCB(ByteBuffer data)
    {
        bool isSuccess = data.readBoolean();
        if (isSuccess)
        {
            SetEnemyInfo(data);
        }
    }

    #region 战斗
    /// <summary>
    /// State 0 reads the m_JiBan pairs and then loads the PVP scene, while states 2 and 3 show
    /// messages. Any other state is ignored, and the panel stays hidden from OnFightBtn.
    /// </summary>
    public void Fight_SCB(ByteBuffer data)
    {
        int state = data.readInt();
        if (state == 0)
        {
            PVPFormationData.m_JiBan = new Dictionary<int, int>();
            int length = data.readInt();
            for (int i = 0; i < length; i++)
            {
                // C# evaluates arguments left to right, so the first int read is the key and the
                // second the value. A repeated key throws ArgumentException.
                PVPFormationData.m_JiBan.Add(data.readInt(), data.readInt());
            }
            LoadingScene.LoadInstanceScene(EnumSceneKind.PVP);
        }
        else if (state == 2)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60335"),
                    null,
                    (int)Enum_MsgType.ConfirmOnly,
                    100,
                    null, string.Empty, string.Empty, true);
        }
        else if (state == 3)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60336"),
                    null,
                    (int)Enum_MsgType.ConfirmOnly,
                    100,
                    null, string.Empty, string.Empty, true);
        }
    }

    /// <summary>
    /// State 1 reads every reward field in the order the server writes them, then the mail and PVP
    /// red points and the quest data. A win also shows the highest-rank panel and re-requests the
    /// PVP state.
    /// </summary>
    public void FightEnd_SCB(ByteBuffer data)
    {
        int state = data.readInt();
        if (state == 1)
        {
            int diamond = data.readInt();
            RoleResData.SetCount(ResType.DIAMOND, diamond);
            int experience = data.readInt();
            int laveHightest = data.readInt();
            int laveRank = data.readInt();
            int heroExp = data.readInt();
            int roleExp = data.readInt();
            int addCoin = data.readInt();
            int addCoinVipAdditive = data.readInt();
            UMailPanel.UpdateRedPoint(data.readBoolean());
            PVPPanel.UpdateRedPoint(data.readBoolean());
            QuestPanel.UpdateAllQuests(data);
            if (PVPFormationData.m_IsWin)
            {
                PassCompletePanel.GetInst().ShowResult(true);
                PVPHighestRankPanel.GetInst().ShowPanel(laveHightest, experience);
                ChangePVPInfo();
            }
            else
            {
                PassCompletePanel.GetInst().ShowResult(false);
            }
        }
        else if (state == 2)
        {
            // State 2 shows a message and then the loss screen.
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60337"), null, (int)Enum_MsgType.MT_Info, 100, null, string.Empty, string.Empty, true);
            PassCompletePanel.GetInst().ShowResult(false);
        }
    }
    #endregion

    /// <summary>
    /// On success the server's diamond total replaces the local count. The self info and activity
    /// data are read in that order, and UpdateUsedCount redraws the counts and any cooldown. On
    /// failure the buy-diamond prompt is shown, but only when ApplicationEntry.bPay is set.
    /// </summary>
    public void RefreshUsedCount_SCB(ByteBuffer data)
    {
        bool isSuccess = data.readBoolean();
        if (isSuccess)
        {
            int addDiamond = data.readInt();
            int diamond = data.readInt();

            RoleResData.SetCount(ResType.DIAMOND, diamond);

            SetSelfInfo(data);
            ActivityData.SetActivityState(data);
            ActivityData.SetActiMainActionCount(data);
            UpdateUsedCount();
        }
        else
        {
            if (ApplicationEntry.bPay)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60021"),
                    () =>
                    {
                        CSUISkipMgr.f_instance.BeginSaveUIState();
                        BuyDiamond.GetInst().ShowPanel(null, 0);
                    },
                    (int)Enum_MsgType.ConfirmAndCancle,
                    100,
                    null, string.Empty, string.Empty, true);
            }
        }
    }

    /// <summary>
    /// The detailed record comes back in RecordInfo_SCB.
    /// </summary>
    public void OnRecordInfo(string recordId)
    {
        ArrayList alist = new ArrayList();
        alist.Add(RoleData.m_iRoleId);
        alist.Add(recordId);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PVP_RECORD_INFO, alist, false, false);
    }

    /// <summary>
    /// Clears the red point both in the static flag and on the visible marker before the record
    /// panel reads the data.
    /// </summary>
    public void Record_SCB(ByteBuffer data)
    {
        UpdateRedPoint(false);
        m_RedPoint.SetActive(false);
        m_RecordPanel.ShowPanel(data);
    }

    /// <summary>
    /// Reads two groups, self first and then enemy, each of five-int rows. Each group is
    /// bubble-sorted ascending by its first int and keyed 0 to n-1, so rows starting 7, 3, 5 end up
    /// as keys 0, 1, 2 holding 3, 5, 7.
    /// </summary>
    public void RecordInfo_SCB(ByteBuffer data)
    {
        bool isSuccess = data.readBoolean();
        if (isSuccess)
        {
            Dictionary<int, ArrayList> selfData = new Dictionary<int, ArrayList>();
            int heroCount = data.readInt();
            List<ArrayList> heroLists = new List<ArrayList>();
            for (int i = 0; i < heroCount; i++)
            {
                ArrayList heroInfos = new ArrayList();
                heroInfos.Add(data.readInt());
                heroInfos.Add(data.readInt());
                heroInfos.Add(data.readInt());
                heroInfos.Add(data.readInt());
                heroInfos.Add(data.readInt());
                heroLists.Add(heroInfos);
            }
            for (int i = 0; i < heroLists.Count - 1; i++)
            {
                for (int j = 0; j < heroLists.Count - 1 - i; j++)
                {
                    if ((int)heroLists[j][0] > (int)heroLists[j + 1][0])
                    {
                        ArrayList list = heroLists[j];
                        heroLists[j] = heroLists[j + 1];
                        heroLists[j + 1] = list;
                    }
                }
            }
            for (int i = 0; i < heroCount; i++)
            {
                selfData.Add(i, heroLists[i]);
            }

            Dictionary<int, ArrayList> enemyData = new Dictionary<int, ArrayList>();
            heroCount = data.readInt();
            // Clearing is only needed before the list is refilled. selfData holds the row objects
            // themselves, not the list, so its entries are unaffected.
            heroLists.Clear();
            for (int i = 0; i < heroCount; i++)
            {
                ArrayList heroInfos = new ArrayList();
                heroInfos.Add(data.readInt());
                heroInfos.Add(data.readInt());
                heroInfos.Add(data.readInt());
                heroInfos.Add(data.readInt());
                heroInfos.Add(data.readInt());
                heroLists.Add(heroInfos);
            }
            for (int i = 0; i < heroLists.Count - 1; i++)
            {
                for (int j = 0; j < heroLists.Count - 1 - i; j++)
                {
                    if ((int)heroLists[j][0] > (int)heroLists[j + 1][0])
                    {
                        ArrayList list = heroLists[j];
                        heroLists[j] = heroLists[j + 1];
                        heroLists[j + 1] = list;
                    }
                }
            }
            for (int i = 0; i < heroCount; i++)
            {
                enemyData.Add(i, heroLists[i]);
            }

            BattleDataPanel.f_instance.ShowInfoByPVP(selfData, enemyData);
        }
    }
}
