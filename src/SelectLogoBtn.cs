/*
 * Runs a singleton popup offering up to three function buttons for a group picked by m_iBtnIndex
 * (1001–1006). SetHeroIndex opens it. ShowBtn reads the ';'-separated labels from config row
 * "SelectFunction_Client" for that group and sets each button's visibility and red mark from its
 * lock state. OnClickFun dispatches on which button was hit and the current group. GetLockID maps
 * each (button, group) pair to the lock that gates it. Panels opened from here record UI state
 * through CSUISkipMgr, and the back button asks CSUISkipMgr to return to the last recorded state.
 */
using Assets.Code.UI.Common;
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class SelectLogoBtn : MonoBehaviour
{
    public Button[] BtnCons;
    public Text[] m_BtnName;
    public GameObject[] m_RedSignCon;
    public Image[] TroopBg;
    public Image[] DiplomacyBg;
    public Button m_BackBtn;

    /// <summary>
    /// 是还是外
    /// </summary>
    private bool m_isTroop = false;

    /// <summary>
    /// 点击状态
    /// </summary>
    public bool m_bClickState = true;
    /// <summary>
    /// Set false by ClosePanel and back to true by MaskBtnPanel 0.05 s later. SetHeroIndex and
    /// ChangeBtnState also reset it.
    /// </summary>
    public bool m_bBtnClickState = true;

    /// <summary>
    /// The group code from SetHeroIndex. It is 0 until then, and 0 matches no branch in OnClickFun
    /// or GetLockID.
    /// </summary>
    private int m_iBtnIndex;

    private static SelectLogoBtn _inst;
    public static SelectLogoBtn GetInst()
    {
        return SelectLogoBtn._inst;
    }

    void OnDestroy()
    {
        // Clearing the static here makes GetInst return null once this popup is destroyed.
        SelectLogoBtn._inst = null;
    }

    void Awake()
    {
        //auto set
        SelectLogoBtn._inst = this;

        m_iBtnIndex = 0;

        // Every button routes to OnClickFun. m_RedSignCon must be at least as long as BtnCons.
        for (int i = 0; i < BtnCons.Length; i++)
        {
            EventTriggerListener.Get(BtnCons[i].gameObject).onClick = OnClickFun;
            this.m_RedSignCon[i].SetActive(false);
        }

        EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnClickBack;

        // Deactivates only after the instance and handlers are registered, so GetInst works while
        // the popup starts hidden.
        this.gameObject.SetActive(false);
    }

    public void SetHeroIndex(int iIndex)
    {
        // ShowBtn runs before the popup is recorded as opened, and it already activates the object
        // itself.
        MainBackBtn.f_instance.OpenMainBackButton(this.gameObject);
        m_bBtnClickState = true;
        m_iBtnIndex = iIndex;
        ShowBtn();

        this.gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);

        //兵营
        if (m_iBtnIndex == 1002)
        {
            // m_isTroop is set inside the loop, so an empty TroopBg leaves it unchanged.
            // DiplomacyBg must be at least as long as TroopBg. Groups other than 1002 and 1003
            // keep the previous mode and backgrounds.
            for (int i = 0; i < TroopBg.Length; i++)
            {
                m_isTroop = true;
                TroopBg[i].gameObject.SetActive(true);
                DiplomacyBg[i].gameObject.SetActive(false);
            }
        }

        //外交官
        if (m_iBtnIndex == 1003)
        {
            for (int i = 0; i < TroopBg.Length; i++)
            {
                m_isTroop = false;
                DiplomacyBg[i].gameObject.SetActive(true);
                TroopBg[i].gameObject.SetActive(false);
            }
        }

        // Runs after the mode is chosen, because CheckGuide branches on m_isTroop.
        CheckGuide();
    }

    //mask all ce panel
    public void ClosePanel()
    {
        // The lock check on the main panel runs at once, while hiding waits 0.05 s for
        // MaskBtnPanel. Button clicks are flagged off until then.
        QuestPanel.GetInst().UpdateRemindQuest();
        m_bBtnClickState = false;
        Invoke("MaskBtnPanel", 0.05f);

        MainScenePanel.GetInst().CheckLock(false);
    }

    void MaskBtnPanel()
    {
        m_bBtnClickState = true;

        this.gameObject.SetActive(false);

        CancelInvoke("MaskBtnPanel");
    }

    void ShowBtn()
    {
        this.gameObject.SetActive(true);

        // Entry 0 is written to label 0 and hidden. Entry i (i ≥ 1) labels m_BtnName[i] and drives
        // BtnCons[i-1]. Example: "A;B;C;D" with four labels hides "A" and gives buttons 0–2 "B",
        // "C" and "D". The row must have at least as many entries as m_BtnName, or sArr[i] throws.
        string sBtn = ConfigData.GetValue("SelectFunction_Client", m_iBtnIndex.ToString(), "Text");
        string[] sArr = sBtn.Split(new char[] { ';' });
        for (int i = 0; i < m_BtnName.Length; i++)
        {
            string sValue = sArr[i];
            m_BtnName[i].text = sValue;

            if (i == 0)
            {
                m_BtnName[i].gameObject.SetActive(false);
            }

            if (i > 0)
            {
                // An entry equal to static text "30145" hides that button, leaving its red mark
                // and label color as they were.
                if (sValue == ConfigData.GetStaticText("30145"))
                {
                    BtnCons[i - 1].gameObject.SetActive(false);
                }
                else
                {
                    BtnCons[i - 1].gameObject.SetActive(true);

                    int lockState = Lock.CheckLock(GetLockID(i - 1), BtnCons[i - 1].gameObject);
                    // Lock state 0 turns the red mark off. Any other state shows the mark as
                    // BaseData reports it for this group and entry i.
                    if (lockState == 0)
                    {
                        m_RedSignCon[i - 1].SetActive(false);
                        SetLableColor(i, true);
                    }
                    else
                    {
                        m_RedSignCon[i - 1].SetActive(BaseData.GetRedState(m_iBtnIndex, i));
                        SetLableColor(i, false);
                    }
                }
            }
        }
    }

    void ChangeState()
    {
        m_bClickState = true;
        CancelInvoke("ChangeState");
    }

    void OnClickFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(5);

        // m_bClickState stays false for 2 s after any click. ChangeState restores it, and it is
        // invoked by name.
        m_bClickState = false;
        Invoke("ChangeState", 2.0f);

        if (obj == BtnCons[0].gameObject)
        {
            // Each button branch first checks that the Button component is enabled, then passes
            // its lock through OnClickCheckLock. A result of 0 shows the generic lock message and
            // stops.
            if (!BtnCons[0].enabled) return;

            if (Lock.OnClickCheckLock(GetLockID(0)) == 0)
            {
                Lock.LockRemindMsg("0", "0");
                return;
            }

            if (m_iBtnIndex == 1001) //招募
            {
                RecruitPanel.GetInst().ShowInfo(2, 1000);
            }
            else if (m_iBtnIndex == 1002)//部队
            {
                // When label 1 holds this literal text, the guide effect shows on button 0 and
                // locks 13, 41, 44 and 47 are clicked through. CheckGuide checks these same locks
                // in troop mode.
                if (m_BtnName[1].text == "部队培养")
                {
                    SCR_GuideUIEffect.ShowGuide(this.BtnCons[0].gameObject);
                    Lock.OnClickCheckLock(13);
                    Lock.OnClickCheckLock(41);
                    Lock.OnClickCheckLock(44);
                    Lock.OnClickCheckLock(47);
                }
                OpenHeroList();
                // The hero list is opened first, then set to Basic, and its second-level panels
                // are closed before that panel is shown.
                HeroListPanel.GetInst().gameObject.SetActive(true);
                HeroListPanel.GetInst().panelType = HeroListPanel.PanelType.Basic;
                HeroListPanel2nd.GetInst().CloseAll();
                GameObject go = HeroListPanel2nd.GetInst().gameObject;
                go.SetActive(true);
                MainScenePanel.GetInst().SetResouceDepth(0, true, 0);
            }
            else if (m_iBtnIndex == 1003)//外交官
            {
                if (m_BtnName[1].text == "竞技场")
                {
                    SCR_GuideUIEffect.ShowGuide(this.BtnCons[0].gameObject);
                    Lock.OnClickCheckLock(20);
                }

                // Runs after the guide step. If lock 20 is still closed, the message uses the
                // BattleID from row 20 of "EnterLock_Common" and nothing opens.
                if (Lock.CheckLockState(20) == 0)
                {
                    Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "20", "BattleID"), "0");
                    return;//未解锁
                }

                // Starts a saved UI state, then hides this popup and records it as closed under
                // that state before the PVP panel opens.
                CSUISkipMgr.f_instance.BeginSaveUIState();
                this.gameObject.SetActive(false);
                CSUISkipMgr.f_instance.RecordClosedUI(this.gameObject);
                PVPPanel.GetInst().ShowPanel(false);
            }
            else if (m_iBtnIndex == 1004)//背包
            {
                BagPanel.GetInst().bagRect.Open();                
            }
            else if (m_iBtnIndex == 1005)//签到
            {
                MainScenePanel.GetInst().OnSignClick();
            }
            else if (m_iBtnIndex == 1006)//皇城战
            {
                // The battle type is set before the panel opens: 2 here, and 3 for the gold-stage
                // button.
                SceneInit.m_iBattleType = 2;
                CapitalWarPanel.GetInst().ShowInfo(true, 0);
            }
        }
        else if (obj == BtnCons[1].gameObject)
        {
            if (!BtnCons[1].enabled) return;

            if (Lock.OnClickCheckLock(GetLockID(1)) == 0)
            {
                Lock.LockRemindMsg("0", "0");
                return;
            }

            if (m_iBtnIndex == 1001)
            {
                AudioHelper.GetInst().PlayEffect(6);
                RecruitPanel.GetInst().ShowInfo(1, 1000);
            }
            else if (m_iBtnIndex == 1002)//战斗列表
            {
                print("暂未开放");
            }
            else if (m_iBtnIndex == 1003)
            {
                CSUISkipMgr.f_instance.BeginSaveUIState();
                RankPanel.GetInst().ShowPanel(0);
            }
            else if (m_iBtnIndex == 1004)//充值
            {
                ShopPanel.GetInst().ShowPanel(1);
            }
            else if (m_iBtnIndex == 1005)//月卡
            {
                // The month cards lead the quest screen's list: it opens on its quest tab, and its back
                // button returns here.
                CSUISkipMgr.f_instance.BeginSaveUIState();
                QuestPanel.GetInst().ShowPanel(1, true);
                MonthCardPanel.GetInst().ShowPanel();
            }
            else if (m_iBtnIndex == 1006)//试练塔
            {
                BattleTowerPanel.GetInst().ShowInfo(true, false);
            }
            else
            {
            }

            // The same lock is passed to OnClickCheckLock again after the group's action. Groups
            // without a mapping pass 0.
            Lock.OnClickCheckLock(GetLockID(1));
        }
        else if (obj == BtnCons[2].gameObject)
        {
            if (!BtnCons[2].enabled) return;

            if (Lock.OnClickCheckLock(GetLockID(2)) == 0)
            {
                Lock.LockRemindMsg("0", "0");
                return;
            }

            if (m_iBtnIndex == 1001)
            {
                OpenHeroList();
                HeroListPanel.GetInst().panelType = HeroListPanel.PanelType.Collection;
            }
            else if (m_iBtnIndex == 1002) //羁绊
            {
                HeroFetterPanel.GetInst().Open();
            }
            else if (m_iBtnIndex == 1003)//军团
            {
                // Lock 99 gates the legion entry. When it is closed, static text "30107" is
                // formatted with "3-9" and shown in a message box.
                if (Lock.CheckLockState(99) == 0)
                {
                    MsgBoxPanel.GetInst().ShowInfo(string.Format(ConfigData.GetStaticText("30107"), "3-9"), null, 2, 100);
                    return;
                }

                // The flag is set before the request carrying this role's ID is sent.
                LegionData.m_bByPlayerIdResult = true;
                ArrayList arr = new ArrayList() { RoleData.m_iRoleId };
                CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_GETLEIONBYPLAYERID, arr, true, false);

                SCR_GuideUIEffect.ShowGuide(obj);
                Lock.OnClickCheckLock(99);
            }
            else if (m_iBtnIndex == 1004)//邮件
            {
                UMailPanel.GetInst().ShowPanel();
            }
            else if (m_iBtnIndex == 1006)//金币关卡
            {
                SceneInit.m_iBattleType = 3;
                BattleNewPanel.GetInst().ShowInfo(MainBattleNewPanel.type,true, 0);
            }
            else
            {
            }

            Lock.OnClickCheckLock(GetLockID(2));
        }
    }

    /// <summary>
    /// there is a little speration
    /// </summary>
    public void OpenArmyPanel()
    {
        // Invoke looks up OpenHeroList by name after 0.02 s, so renaming that method breaks this
        // silently.
        Invoke("OpenHeroList", 0.02f);
    }

    /// <summary>
    /// there is a little speration
    /// </summary>
    public void OpenFettersPanel()
    {
        // Opens the fetter panel directly, with none of the lock checks OnClickFun applies.
        HeroFetterPanel.GetInst().Open();
    }

    //麻痹英雄列表
    private void ChangeBtnState()
    {
        // Restores m_bBtnClickState and cancels further pending calls of itself.
        m_bBtnClickState = true;
        CancelInvoke("ChangeBtnState");
    }

    void OnClickBack(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);

        // Steps back to the last UI state recorded through CSUISkipMgr, after playing effect 9.
        CSUISkipMgr.f_instance.ToLastUIState();
    }

    void SetLableColor(int nIndex, bool isLock)
    {
    }

    int GetLockID(int btnID)
    {
        // Example: GetLockID(2) in group 1004 returns 8. Any pair not listed returns 0, such as
        // button 0 in groups 1002 and 1004, or button 1 in groups 1002–1005.
        if (btnID == 0)
        {
            if (m_iBtnIndex == 1001)//招募官
            {
                return 18;
            }
            else if (m_iBtnIndex == 1003)//外交官
            {
                return 20;
            }
            else if (m_iBtnIndex == 1005)//签到
            {
                return 24;
            }
            else if (m_iBtnIndex == 1006)//皇城战
            {
                return 18;
            }
        }
        else if (btnID == 1)
        {
            if (m_iBtnIndex == 1001)//招募官
            {
                return 16;
            }
            else if (m_iBtnIndex == 1006)//皇城战
            {
                return 30;
            }
        }
        else if (btnID == 2)
        {
            if (m_iBtnIndex == 1001)//招募官
            {
                return 11;
            }
            else if (m_iBtnIndex == 1004)//背包官
            {
                return 8;
            }
            else if (m_iBtnIndex == 1006)//皇城战
            {
                return 26;
            }
        }
        return 0;
    }

    public void CheckGuide()
    {
        // m_isTroop is set only by SetHeroIndex for group 1002, so every other case checks lock 20
        // on button 0.
        if (m_isTroop)
        {
            Lock.CheckLock(13, this.BtnCons[0].gameObject);
            Lock.CheckLock(41, this.BtnCons[0].gameObject);
            Lock.CheckLock(44, this.BtnCons[0].gameObject);
            Lock.CheckLock(47, this.BtnCons[0].gameObject);
        }
        else
        {
            Lock.CheckLock(20, this.BtnCons[0].gameObject);
        }
    }

    public void OpenHeroList()
    {
        // Notifies the main back button, then has the main scene panel open the hero list with
        // this popup as the caller.
        MainBackBtn.f_instance.OnClickMainBackButton(this.gameObject);
        MainScenePanel.GetInst().OnOpenHeroList(this.gameObject);
    }
}
