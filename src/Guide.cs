/*
 * Runs the dialog-based guide: it chooses the next configured guide step, shows its two text
 * boxes, and on dismissal reports the step and hands off to the panel or lock that points at the
 * next button. Static state is shared with Lock: m_GuideList holds finished guide ids, m_GuideSkip
 * turns the flow off, and m_LastID holds the just-dismissed step that CheckGuideByID waits for.
 * CheckGuide calls GetNextGuide, which picks the lowest-order unfinished guide whose battle
 * requirement is met, then opens the dialog when its entry lock is open or openable. Guides stay
 * off until InitGuideSkip clears m_GuideSkip. First-login battle steps are tracked separately in
 * RoleData.m_FirstLoginStep.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Assets.Code.UI.Common;
using System;

public class Guide : MonoBehaviour
{
    /// <summary>
    /// C2S_PLAYER_GUIDE 的记录类型: 1 first-login step, 2 guide, 3 unlock
    /// </summary>
    public enum EType
    {
        SetTactics = 3,     // 任命战法的解锁
    }

    public Text m_Text1;
    public Text m_Text2;
    public Image m_TextBg1;
    public Image m_TextBg2;
    public Image _BgMask;

    public static Guide m_Inst;
    public static List<int> m_GuideList = new List<int>();                      //引导记录列表
    public static SortedDictionary<int, int> m_GuideCfgDic = new SortedDictionary<int, int>();          //硬引导数据缓存字典
    /// <summary>
    /// Starts true, so nothing is shown until InitGuideSkip clears it.
    /// </summary>
    public static bool m_GuideSkip = true;                                      //是否跳过引导

    public GameObject m_Mod;
    /// <summary>
    /// Guide currently on screen, chosen by GetNextGuide or ShowText1(1000); 0 means none, and
    /// OnClickFun resets it after dismissal.
    /// </summary>
    private static int m_ID = 1;                                                //引导ID
    /// <summary>
    /// Dismissed guide still waiting for its follow-up click; 0 means nothing is pending.
    /// </summary>
    public static int m_LastID = 0;

    public static Guide GetInst()
    {
        return m_Inst;
    }

    void Awake()
    {
        m_Inst = this;
        // Hidden at once; ShowText1 activates it. GetInst only works after this Awake has run.
        gameObject.SetActive(false);
    }

    void Start()
    {
        EventTriggerListener.Get(gameObject).onClick = OnClickFun;
    }

    //添加引导ID到列表
    public static void AddGuideList(int id)
    {
        // An id of 0 is never stored; it switches guides off instead.
        if (id == 0)
        {
            m_GuideSkip = true;
            return;
        }

        if (!m_GuideList.Contains(id))
        {
            m_GuideList.Add(id);
        }
    }

    //初始化引导ID列表
    public static void InitGuideList()
    {
        m_GuideList.Clear();
    }

    //对比当前引导列表，判断下一个引导执行那个引导
    private static void GetNextGuide()
    {
        // The cache is built once, keyed by Order with the guide id as value, and rows with Order
        // 0 or less are left out. A repeated Order makes SortedDictionary.Add throw.
        if (m_GuideCfgDic.Count == 0)
        {
            foreach (KeyValuePair<string, ConfigRow> data1 in ConfigData.GetValue("Guide_Common").m_Data)
            {
                int order = int.Parse(data1.Value.GetValue("Order"));
                if (order > 0)
                {
                    m_GuideCfgDic.Add(order, int.Parse(data1.Key));
                }
            }
        }

        m_ID = 0;

        // Keys iterate in ascending order, so the first eligible entry holds the lowest order.
        // Example: {1→5, 2→3}, guide 5 finished and 3 eligible → tempOrder 2, m_ID 3.
        int tempOrder = 0;
        foreach (KeyValuePair<int, int> data2 in m_GuideCfgDic)
        {
            if (!m_GuideList.Contains(data2.Value) && CheckBattle(data2.Value))
            {
                if (tempOrder == 0 || tempOrder > data2.Key)
                {
                    tempOrder = data2.Key;
                    m_ID = data2.Value;
                }
            }
        }
    }

    //给已经完成特殊引导的玩家记录引导步骤
    public void JumpGuideId()
    {
        // Records, as type 2, every guide whose required chapter already has a star. Guides with
        // BattleID 0 are not recorded here.
        foreach (KeyValuePair<string, ConfigRow> data1 in ConfigData.GetValue("Guide_Common").m_Data)
        {
            int id = int.Parse(data1.Key);
            if (id > 0)
            {
                int battleID = int.Parse(ConfigData.GetValue("Guide_Common", id.ToString(), "BattleID"));
                int type = int.Parse(ConfigData.GetValue("Guide_Common", id.ToString(), "BattleType"));
                ChaperInfo chaperInfo = null;
                if (battleID > 0)
                {
                    // BattleType 1 looks up the chapter with 0; any other type uses 1.
                    if (type == 1)
                        chaperInfo = BattleData.GetChaperInfo(battleID, 0);
                    else
                        chaperInfo = BattleData.GetChaperInfo(battleID, 1);
                }
                if (battleID > 0 && chaperInfo != null && chaperInfo.iStar > 0 && !m_GuideList.Contains(id))
                {
                    ArrayList alRecord = new ArrayList() { RoleData.m_iRoleId, 2, id };
                    CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_GUIDE, alRecord, false, false);
                    AddGuideList(id);
                }
            }
        }
    }

    //点击发生之前判断是否开启新的引导
    public bool CheckGuideByID(int id, GameObject obj, Vector3 pos = default(Vector3), bool isSave = false, int z = 0)
    {
        if (m_GuideSkip || m_LastID == 0)
            return false;

        if (id == m_LastID)
        {
            // With isSave the pending id is cleared, so the hand shows once; otherwise later
            // matching calls show it again.
            if (isSave)
                m_LastID = 0;

            // The GuideType column is read from EnterLock_Common using the guide id as the key.
            PointHand.GetInst().ShowAni(obj, true, (GuideType)int.Parse(ConfigData.GetValue("EnterLock_Common", id.ToString(), "GuideType")));
            return true;
        }
        return false;
    }

    //引导检验(重点)
    public void CheckGuide()
    {
        if (m_GuideSkip)
            return;

        GetNextGuide();

        // When m_ID is set, an EnterLockId of 0 gives CheckLockState 1, so such a guide is never
        // blocked by a lock.
        int enter = 0;
        if (m_ID != 0)
            enter = int.Parse(ConfigData.GetValue("Guide_Common", m_ID.ToString(), "EnterLockId"));

        if (m_ID > 0)
        {
            // State 1 (unlocked) and state 2 (requirements met) both allow the dialog; state 0
            // blocks it until a later CheckGuide.
            if (Lock.CheckLockState(enter) == 1 || Lock.CheckLockState(enter) == 2)
            {                
                if (m_ID == 10)         //铁皮鞭子
                {
                    // Guide 10 also needs at least 10 of item 901055; otherwise it stays unshown
                    // and is retried on the next CheckGuide.
                    if (ItemData.GetItemInfo(901055, false) != null && ItemData.GetItemInfo(901055, false).iHaveNum >= 10)
                    {
                        // Camera depth stays at 1 while the dialog is open; OnClickFun sets it
                        // back to 0.
                        if (MainUIManager.f_instance)
                            MainUIManager.f_instance.m_UICamera.depth = 1;
                        ShowText1();
                        if (PassBattlePanel.GetInst() != null)
                            PassBattlePanel.GetInst().DoClosePanel();
                    }
                }
                else
                {
                    if (MainUIManager.f_instance)
                        MainUIManager.f_instance.m_UICamera.depth = 1;
                    ShowText1();
                    if(PassBattlePanel.GetInst() != null)
                        PassBattlePanel.GetInst().DoClosePanel();
                }
            }
        }
    }

    /// <summary>
    /// 点击特殊按钮后的引导
    /// </summary>
    /// <param name="id"></param>
    public void OnClickCheckGuide(int id)
    {
        if (m_GuideSkip)
            return;
    }

    private static bool CheckBattle(int id)
    {
        // Id 0 always passes.
        if (id == 0)
            return true;
        int battleID = int.Parse(ConfigData.GetValue("Guide_Common", id.ToString(), "BattleID"));
        int type = int.Parse(ConfigData.GetValue("Guide_Common", id.ToString(), "BattleType"));
        ChaperInfo chaperInfo = null;
        if (battleID > 0)
        {
            if (type == 1)
                chaperInfo = BattleData.GetChaperInfo(battleID, 0);
            else
                chaperInfo = BattleData.GetChaperInfo(battleID, 1);
        }
        // && binds tighter than ||: true when no battle is required, or when the chapter exists
        // with at least one star.
        return battleID == 0 || chaperInfo != null && chaperInfo.iStar > 0;
    }

    private void SetMod()
    {
        m_Mod.SetActive(true);
    }

    /// <summary>
    /// 第一次显示文字
    /// </summary>
    /// <param name="text1"></param>
    /// <param name="text2"></param>
    public void ShowText1(int _id = 0,string text1 = "", string text2 = "")
    {
        // An empty text1 loads both texts from the m_ID row, and a nonzero _id then overrides
        // them. ShowText1(1000) loads row 1000 and sets m_ID to 1000, so dismissing it records
        // 1000.
        if (text1 == string.Empty)
        {
            text1 = ConfigData.GetValue("Guide_Common", m_ID.ToString(), "Text1");
            text2 = ConfigData.GetValue("Guide_Common", m_ID.ToString(), "Text2");
        }

        if (_id != 0)
        {
            text1 = ConfigData.GetValue("Guide_Common", _id.ToString(), "Text1");
            text2 = ConfigData.GetValue("Guide_Common", _id.ToString(), "Text2");
        }

        if (_id == 1000)
        {
            m_ID = _id;
        }
        // "#r" in config text becomes a newline. string.Format then puts the role name in {0}, so
        // any other braces in the text make it throw.
        text1 = text1.Replace("#r", "\n");
        m_Text1.text = string.Format(text1, RoleData.m_sRoleName);
        m_Text2.text = text2;

        // Only the first box appears; the second waits for the first click.
        m_TextBg1.gameObject.SetActive(true);
        m_TextBg2.gameObject.SetActive(false);

        SetMod();
        gameObject.SetActive(true);
        _BgMask.gameObject.SetActive(true);
    }

    //显示第二个对话框
    private void ShowText2()
    {
        m_TextBg2.gameObject.SetActive(true);
    }

    private void OnClickFun(GameObject go)
    {
        // The first click reveals the second box, and the second click closes and records the
        // step.
        if (!m_TextBg2.gameObject.activeSelf)
        {
            ShowText2();
        }
        else
        {
            Guide.GetInst().gameObject.SetActive(false);
            // The background mask stays 0.6 s longer than the dialog.
            Invoke("HideBgMask", 0.6f);
            MainUIManager.f_instance.m_UICamera.depth = 0;

            // A nonzero NewPointId sends a login record log with the role id.
            int newpointId = int.Parse(ConfigData.GetValue("Guide_Common", m_ID.ToString(), "NewPointId"));   //载入埋点
            if (newpointId != 0)
            {
                ArrayList alNewPoint = new ArrayList { RoleData.m_iRoleId, newpointId };
                CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LOGIN_RECORDLOG, alNewPoint, false, false);
            }

            // Record type 2 reports the finished guide to the server.
            ArrayList alRecord = new ArrayList { RoleData.m_iRoleId, 2, m_ID };
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_GUIDE, alRecord, false, false);

            // Set before the switch so CheckGuideByID can match the follow-up click.
            m_LastID = m_ID;
            AddGuideList(m_ID);

            //新引导框引导逻辑
            if (ConfigData.GetValue("Guide_Common", m_ID.ToString(), "BackToMain") == "1")
            {
                BackToMain();
            }

            // The listed ids hand off to MainScenePanel. Ids 4, 6, 9, 11 and 24 point at a
            // specific button through Lock.CheckLock. Any other id clears m_LastID, so no
            // follow-up click is expected.
            switch (m_LastID)
            {
                case 1:
                case 2:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 21:
                case 22:
                case 23:
                case 25:
                case 26:
                case 27:
                    MainScenePanel.GetInst().CheckGuide(m_LastID);
                    break;
                case 24:
                    Lock.CheckLock(95, QuestPanel.GetInst().m_TopQuestItem.m_OKBtn.gameObject, Vector3.zero, 0, QuestPanel.GetInst().m_QuestPanel);
                    break;
                case 4:
                    Lock.CheckLock(11, PassInfoPanel.GetInst().m_StarCon.gameObject, Vector3.zero, 270);
                    break;
                case 6:
                    Lock.CheckLock(12, PassInfoPanel.GetInst().m_ZhengShouBtn.gameObject, Vector3.zero);
                    break;
                case 11:
                    Lock.CheckLock(10, PassInfoPanel.GetInst().m_YanFaBtn.gameObject, Vector3.zero);
                    break;
                case 9:
                    // The button is activated first so the hand has a visible target.
                    PassInfoPanel.GetInst().m_SelectBtn[1].gameObject.SetActive(true);
                    Lock.CheckLock(9, PassInfoPanel.GetInst().m_SelectBtn[1].gameObject, Vector3.zero, 180);
                    break;
                default:
                    m_LastID = 0;
                    break;
            }
            // Cleared so the next CheckGuide chooses again.
            m_ID = 0;
        }
    }

    /// <summary>
    /// 保存引导类型并退回布阵页面
    /// </summary>
    public static void BackToMain()
    {
        EquipAcquire.ToAcqure = false;
        EquipAcquire.PassInfoCtrl = false;

        if (HeroListPanel.GetInst() != null)
            HeroListPanel.GetInst().basicPanel.OnClose(null, false);

        // The recruit end animation plays only while the recruit panel is visible; the panel is
        // closed either way.
        if (RecruitPanel.GetInst() != null && RecruitPanel.GetInst().gameObject.activeSelf)
        {
            MainHeroListScene.f_instance.ShowAnimator("ANI_Showchouka@end");
            MainUIManager.f_instance.m_MainBGAni.Play();
        }

        RecruitPanel.GetInst().ClosePanel();
        CSUISkipMgr.f_instance.ResetUIState(MainScenePanel.GetInst().m_heroPanelState);
    }

    /// <summary>
    /// 第一次登录强制引导
    /// </summary>
	public bool ShowForceGuide(int type = 0)
	{
        // Only moves step 5 on to 6, and returns false in every case.
        if (RoleData.m_FirstLoginStep == 5)
        {
            RoleData.m_FirstLoginStep = 6;            
        }

        return false;
	}

    //战斗引导
    public static bool CheckBattleGuide(int type)
    {
        // Type 0 battle guidance runs while the step is below 5; other types run while it is below
        // 8.
        if (type == 0)
            return RoleData.m_FirstLoginStep < 5;
        else
            return RoleData.m_FirstLoginStep < 8;
    }

    public static void BattleUpdateGuideStep(int type)
    {
        if (!CheckBattleGuide(type))
        {
            return;
        }
        // The step does not advance until SkillButton.ShowEffectNum exceeds 4.
        if (SkillButton.ShowEffectNum <= 4)
        {
            return;
        }
        // Example: type 0 sets step 5 and sends record type 1 with that step.
        RoleData.m_FirstLoginStep = type == 0 ? 5 : 8;                                  //判断下一步引导步骤
        ArrayList alFirstLoginStep = new ArrayList { RoleData.m_iRoleId, 1, RoleData.m_FirstLoginStep };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_GUIDE, alFirstLoginStep, false, false);
    }
    
    //跳过指定引导
    public static void Skip(int gmID)
    {
        // gmID 0 skips all three: first login, guides and locks. Setting the step to 100 makes
        // CheckBattleGuide false for every type.
        if (gmID == 0 || gmID == 1)
        {
            RoleData.m_FirstLoginStep = 100;
        }
        if (gmID == 0 || gmID == 2)
        {
            m_GuideSkip = true;
        }
        if (gmID == 0 || gmID == 3)
        {
            Lock.m_LockSkip = true;
        }
    }

    //初始化引导跳过状态
    public static void InitGuideSkip()
    {
        // Reverses Skip(0); this is what turns guides and locks on.
        RoleData.m_FirstLoginStep = 0;
        m_GuideSkip = false;
        Lock.m_LockSkip = false;
    }

    public void HideBgMask()
    {
        // Runs 0.6 s after the dialog closes, through Invoke by name.
        _BgMask.gameObject.SetActive(false);
    }
}
