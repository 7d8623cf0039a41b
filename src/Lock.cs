/*
 * Decides whether a feature is unlocked (1), can be unlocked now (2) or locked (0), using the
 * unlock list and the EnterLock_Common config. CheckBattle is the shared test: a required guide
 * must be in Guide.m_GuideList, some ids need an item count, and a required chapter needs a star.
 * CheckLock also shows the pointing hand. OnClickCheckLock records the unlock: some ids right
 * away, others buffered in m_NowLockList until an id whose IsSave is not "0" sends the whole
 * buffer. m_LockSkip starts true, so every check returns 1 until Guide.InitGuideSkip clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Lock : MonoBehaviour
{
    public static List<int> m_UnLockList = new List<int>();                     //已解锁列表
    public static bool m_LockSkip = true;                                       //是否跳过解锁

    /// <summary>
    /// 精英关的功能锁 id
    /// </summary>
    public const int ELITE = 9;

    /// <summary>
    /// 主界面按钮与引导的功能锁 id (EnterLock_Common)
    /// </summary>
    public enum Mark
    {
        Guide_ID_1 = 1,         // 出征
        Guide_ID_3 = 3,         // 研发
        ID_5 = 5,               // 任务
        ID_6 = 6,               // 仓库
        ID_7 = 7,               // 商店
        ID_8 = 8,               // 邮件
        ID_24 = 24,             // 签到
        System37001 = 37,       // 活动
        Guide_ID_39 = 39,
        System50001 = 40,       // 部队
        System50005 = 42,       // 限时礼包
        System50004 = 51,       // 研习
        ID_59 = 59,
        ID_60 = 60,             // 外交
        Skill3062 = 77,         // 研发
        ID_79 = 79,
        System50008 = 100,      // 羁绊
        ID_101 = 101,
        Skill3016 = 3016,
        Skill3021 = 3021,
        Skill3051 = 3051,
        Skill3059 = 3059,
        Skill3063 = 3063,
        Skill3064 = 3064,
        Skill3066 = 3066,
        Skill3080 = 3080,
        Skill3102 = 3102,
        Skill3105 = 3105,
        Skill3108 = 3108,
        Skill3110 = 3110,
        Skill3111 = 3111,
    }

    /// <summary>
    /// 武将界面的功能锁 id
    /// </summary>
    public enum eLockType
    {
        HeroExpItem = 48,       // 经验道具
    }

    //添加解锁ID到列表
    public static void AddUnLockList(int id)
    {
        // An id of 0 is never stored; it switches all lock checks off instead.
        if (id == 0)
        {
            m_LockSkip = true;
            return;
        }

        if (!m_UnLockList.Contains(id))
        {
            m_UnLockList.Add(id);
        }
    }

    //初始化解锁ID列表
    public static void InitUnLockList()
    {
        m_UnLockList.Clear();
        
    }

    //检查功能是否解锁
    public static int CheckLockState(int id)
    {
        // Return codes: 1 unlocked or skipped, 2 requirements met but not recorded, 0 locked.
        if (m_LockSkip || id == 0)
            return 1;

        if (m_UnLockList.Contains(id))
            return 1;

        if (CheckBattle(id))
            return 2;

        return 0;
    }
    
    public static int CheckLock(int id, GameObject obj, Vector3 pos = default(Vector3), int z = 0, GameObject parent = null, GameObject endParent = null)        //检查功能是否解锁
    {
        if (m_LockSkip || id == 0)
            return 1;

        if (m_UnLockList.Contains(id))            
            return 1;

        if (CheckBattle(id))
        {
            // The hand only appears when IsSign is "1" and a PointHand exists; either way the
            // result is 2.
            if (ConfigData.GetValue("EnterLock_Common", id.ToString(), "IsSign") == "1" && PointHand.GetInst() != null)
            {
                PointHand.GetInst().ShowAni(obj, true, (GuideType)int.Parse(ConfigData.GetValue("EnterLock_Common", id.ToString(), "GuideType")), parent, endParent);
            }
            return 2;
        }

        return 0;
    }

    //点击解锁功能
    private static List<int> m_NowLockList = new List<int>();                   //当前解锁列表

    public static int OnClickCheckLock(int id)          //玩家点击解锁功能
    {
        if (m_LockSkip || id == 0)
            return 1;

        if (m_UnLockList.Contains(id))            
            return 1;

        if (CheckBattle(id))
        {
            int newpointId = int.Parse(ConfigData.GetValue("EnterLock_Common", id.ToString(), "NewPointId"));   //载入埋点
            if (newpointId != 0)
            {
                ArrayList alNewPoint = new ArrayList { RoleData.m_iRoleId, newpointId };
                CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LOGIN_RECORDLOG, alNewPoint, false, false);
                // Added at once, so later checks for this id return 1.
                m_UnLockList.Add(id);
            }

            // Ids 23 to 26 are sent as type 3 right away and skip the buffer.
            if (id == 23 || id == 24 || id == 25 || id == 26)                               //土地神庙直接发送新手引导ID
            {
                ArrayList alRecord = new ArrayList { RoleData.m_iRoleId, 3, id };
                CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_GUIDE, alRecord, false, false);
                m_UnLockList.Add(id);
            }
            else if (!IsSaveNums(id))                                                       //不保存，暂存当前解锁步骤
            {
                if (!m_NowLockList.Contains(id))
                {
                    m_NowLockList.Add(id);
                }
            }
            else                                                                            //保存，提交所有暂存的解锁步骤
            { 
                if (!m_NowLockList.Contains(id))
                {
                    m_NowLockList.Add(id);
                }
                // Example: clicking 30 (IsSave "0") buffers it; clicking 31 (IsSave "1") then
                // sends 30 and 31, adds both, and empties the buffer.
                for (int i = 0; i < m_NowLockList.Count; i++)
                {
                    ArrayList alRecord = new ArrayList { RoleData.m_iRoleId, 3, m_NowLockList[i] };
                    CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_GUIDE, alRecord, false, false);
                    m_UnLockList.Add(m_NowLockList[i]);
                }
                m_NowLockList.Clear();
            }
            return 2;
        }
        return 0;
    }

    public static bool CheckBattle(int id)                                      //判断玩家是否可解锁功能
    { 
        if (id == 0)
            return true;
        int battleID = int.Parse(ConfigData.GetValue("EnterLock_Common", id.ToString(), "BattleID"));
        int type = int.Parse(ConfigData.GetValue("EnterLock_Common", id.ToString(), "BattleType"));
		// An empty GuideId means no guide is required; otherwise that guide must already be
		// finished.
		int guideId = 0;
        if (!ConfigData.GetValue("EnterLock_Common", id.ToString(), "GuideId").Equals(string.Empty))
            guideId = int.Parse(ConfigData.GetValue("EnterLock_Common", id.ToString(), "GuideId"));
        if (guideId != 0 && !Guide.m_GuideList.Contains(guideId))
            return false;

        // These ids also need at least 10 of item 901004.
        if (id == 43 || id == 44 || id == 45 || id == 38)           //判断玩家是否拥有10个铁皮鞭子
        {
            if (ItemData.GetItemInfo(901004, false) == null || ItemData.GetItemInfo(901004, false).iHaveNum < 10)
            {
                return false;
            }
        }

        ChaperInfo chaperInfo = null;
        if (battleID > 0)
        {
            if (type == 1)
                chaperInfo = BattleData.GetChaperInfo(battleID, 0);
            else
                chaperInfo = BattleData.GetChaperInfo(battleID, 1);
        }
        // && binds tighter than ||: no battle is required, or the chapter has a star.
        return battleID == 0 || chaperInfo != null && chaperInfo.iStar > 0;
    }

    //门提示
    public static void LockRemindMsg(string passId = "0", string zoneId = "0")
    {
        // A pass with no zone uses text 50103 with the pass name. A pass with a zone uses 50104,
        // filled with the zone name and then the pass name. With no pass, 50101 is shown.
        if (passId != "0" && zoneId == "0")         //点击关内区域
        {
            string passName = ConfigData.GetValue("City_Common", passId.ToString(), "PassName");
            passName = string.Format(ConfigData.GetStaticText("50103"), passName);
            MsgBoxPanel.GetInst().ShowInfo(passName, null, 2, 100, null, string.Empty,string.Empty,true, "white", 30);
        }
        else if(passId != "0")                       //点击开启区域
        {
            string passName = ConfigData.GetValue("City_Common", passId.ToString(), "PassName");
            string zoneName = ConfigData.GetValue("State_Common", zoneId.ToString(), "ChaperName");
            passName = string.Format(ConfigData.GetStaticText("50104"), zoneName, passName);
            MsgBoxPanel.GetInst().ShowInfo(passName, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
        }
        else                                        //点击关卡界面
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("50101"), null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
        }
    }

    //显示装备界面引导
    public static void ShowEquipGuide()
    {
        // Only heroes of quality 5 or higher get this guide.
        if (HeroBasicPanel.ClickedOne.info.iQuality < 5)
            return;
        // Shown once: ShowText1(1000) makes guide 1000 current, then 1000 is sent as type 3 and
        // added to the list.
        if (!m_UnLockList.Contains(1000))
        {
            MainUIManager.f_instance.m_UICamera.depth = 1;
            Guide.GetInst().ShowText1(1000);
            PointHand.GetInst().ShowAni(HeroListPanel.GetInst().msgPanel.Types[3], true, GuideType.eGT_Normal, HeroListPanel.GetInst().msgPanel.gameObject);
            ArrayList alRecord = new ArrayList { RoleData.m_iRoleId, 3, 1000 };
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_GUIDE, alRecord, false, false);

            m_UnLockList.Add(1000);
        }
    }

    //显示装备系统引导
    public static void ShowEquipBtnGuide()
    {
        if (HeroBasicPanel.ClickedOne.info.iQuality < 5)
            return;
        if (!m_UnLockList.Contains(1001))
        {
            PointHand.GetInst().ShowAni(SCR_TacticsPanel.GetInst().m_GuideParent, true, GuideType.eGT_Normal);
            // Vertical scrolling is turned off while the hand points inside the list. Id 1001 is
            // not added here, so the hand shows on every call.
            SCR_TacticsPanel.GetInst()._uguiList._goScrollRect.vertical = false;
        }
    }

    private static bool IsSaveNums(int id)                          //根据配置判断是否需要保存
    {
        string value = ConfigData.GetValue("EnterLock_Common", id.ToString(), "IsSave");
        // Only exactly "0" means do not save; any other value, empty included, saves.
        if (value.Equals("0"))
            return false;
        return true;
    }

}
