/*
 * Routes a numeric link id from quest data to a UI jump in the main scene. DoLink builds a table
 * mapping ids 1 to 28 to static handlers on its first call, then runs the handler for the id with
 * one integer argument. Each handler reads that argument differently: as a city id, a hero id, a
 * shop argument, or not at all. Handlers share three helpers. ChangeToMap sets
 * SceneInit.m_iBattleType and opens a zone, ChangeToHero opens the hero scene and selects a hero,
 * and CloseMap shuts map panels before a battle-type panel opens. Many handlers hide the quest
 * reminder panel and pass it to CSUISkipMgr.RecordClosedUI.
 */
using System.Collections.Generic;
using Assets.Code.UI.Common;
using UnityEngine;

public class QuestLink
{
    /// <summary>
    /// Link id to handler table; it stays null until the first DoLink call builds it, and then it
    /// is kept for all later calls.
    /// </summary>
    static Dictionary<int, System.Action<int>> m_ActionDic;

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so each id may be added only once; calling Init
    /// again replaces the whole table.
    /// </summary>
    private static void Init()
    {
        m_ActionDic = new Dictionary<int, System.Action<int>>();

        m_ActionDic.Add(1, NormalBattle);
        m_ActionDic.Add(2, SpacialBattle);
        m_ActionDic.Add(3, HeroList);
        m_ActionDic.Add(4, HeroGoverPost);
        m_ActionDic.Add(5, HeroSkill);
        m_ActionDic.Add(6, HeroAchieve);
        m_ActionDic.Add(7, HeroProperty);
        m_ActionDic.Add(8, SubHero);
        m_ActionDic.Add(9, CapitalWar);
        m_ActionDic.Add(10, CountryWar);
        m_ActionDic.Add(11, EightFigure);
        m_ActionDic.Add(12, Tower);
        m_ActionDic.Add(13, PVP);
        m_ActionDic.Add(14, ZhengShou);     //郑首
        m_ActionDic.Add(15, ShangYe);       //商业
        m_ActionDic.Add(16, MingShi);       //名士
        m_ActionDic.Add(17, Bag);           //背包
        m_ActionDic.Add(18, Soldier);       //士兵
        m_ActionDic.Add(19, Coin);          //金币
        m_ActionDic.Add(20, SkillPoint);    //技能点
        m_ActionDic.Add(21, GetStrenth);    //获取体力
        m_ActionDic.Add(22, BuyStrenth);    //购买体力
        m_ActionDic.Add(23, CoinRecruit);    //金币招募
        m_ActionDic.Add(24, DiamondRecruit);    // 钻石招募
        m_ActionDic.Add(25, Shop); // 商店
        m_ActionDic.Add(26, BuyDiam);// 购买钻石
        m_ActionDic.Add(27, Sign);//   签到
        m_ActionDic.Add(28, MonthCard);//   月卡
    }

    /// <summary>
    /// An id that is not in the table makes the indexer throw KeyNotFoundException, and arg is
    /// passed on unchanged. Example: DoLink(1, 0) runs NormalBattle(0), which calls ChangeToMap(1,
    /// 0, 0).
    /// </summary>
    public static void DoLink(int linkId, int arg)
    {
        if (m_ActionDic == null)
        {
            Init();
        }
        m_ActionDic[linkId](arg);
    }

    #region BattleSkip

    /// <summary>
    /// arg is treated as a city id; 0 or less makes ChangeToMap open the latest open zone for
    /// battle type 0 instead.
    /// </summary>
    static void NormalBattle(int arg)
    {
        ChangeToMap(1, 0, arg);
    }

    /// <summary>
    /// If lock check 9 returns 0, a reminder is shown and nothing opens; otherwise this works like
    /// NormalBattle with battle type 1.
    /// </summary>
    static void SpacialBattle(int arg)
    {
        if (Lock.CheckLockState(9) == 0)
        {
            Lock.LockRemindMsg("0", "0");
            return;
        }
        
        ChangeToMap(1, 1, arg);
    }

    #endregion

    #region HeroSkip

    /// <summary>
    /// Opens the hero scene with 1, where ChangeToHero uses 2; only a positive arg reaches
    /// HeroAcquired.
    /// </summary>
    static void HeroList(int arg)
    {
        MainHeroListScene.f_instance.Open(1);
        if (QuestRemindPanel.GetInst().gameObject.activeSelf)
        {
            QuestRemindPanel.GetInst().gameObject.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(QuestRemindPanel.GetInst().gameObject);
        }
        if (arg > 0)
        {
            HeroListPanel.GetInst().basicPanel.HeroAcquired(arg);
        }
    }

    /// <summary>
    /// 跳转到武将任职
    /// </summary>
    /// <param name="arg"></param>
    static void HeroGoverPost(int arg)
    {
        // A nonzero hero id from the YanFa table opens the world map and that panel; 0 falls back
        // to the hero panel with type 0.
        int heroId = YanFaPanel.GetInst().GetHeroIdInYanFaTable(arg);
        if (heroId != 0)
        {
            MainScenePanel.GetInst().OpenWorldMapPanel(null);
            YanFaPanel.GetInst().ShowPanel(heroId);
        }
        else
        {
            ChangeToHero(arg, 0);
        }
    }

    /// <summary>
    /// Lock check 35 gates the jump; SkillPoint (id 20) reuses this handler.
    /// </summary>
    static void HeroSkill(int arg)
    {
        if (Lock.CheckLockState(35) == 0)
        {
            Lock.LockRemindMsg("0", "0");
            return;
        }
        
        ChangeToHero(arg, 2);
    }

    static void HeroAchieve(int arg)
    {
        // The second ChangeToHero argument ends up in msgPanel.Type: 0 for posts, 1 for
        // achievements, 2 for skills, 3 for properties.
        ChangeToHero(arg, 1);
    }

    static void HeroProperty(int arg)
    {
        ChangeToHero(arg, 3);
    }

    static void SubHero(int arg)
    {
        // arg is ignored; the first hero is selected without calling OnNormalClick or setting the
        // msgPanel fields.
        MainHeroListScene.f_instance.Open(1);
        HeroMsgPanel.fromType = HeroMsgPanel.FromType.Normal;
        HeroListPanel.GetInst().basicPanel.AssignNormal();
        // An empty list returns before the reminder panel is hidden, so it stays shown.
        if (HeroBasicPanel.HeroItems.Count == 0)
        {
            return;
        }
        // The assignment inside the index both resets ClickIndex to 0 and picks item 0.
        HeroBasicPanel.ClickedOne = HeroBasicPanel.HeroItems[HeroBasicPanel.ClickIndex = 0];
        HeroListPanel.GetInst().panelType = HeroListPanel.PanelType.Message;
        HeroData.isRefresh = true;
        if (QuestRemindPanel.GetInst().gameObject.activeSelf)
        {
            QuestRemindPanel.GetInst().gameObject.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(QuestRemindPanel.GetInst().gameObject);
        }
    }

    #endregion

    #region BattleTypeSkip

    static void CapitalWar(int arg)
    {
        // CloseMap runs first so the zone and chapter panels close before the new panel appears.
        CloseMap();

        // Battle type 2 here; CountryWar sets 3, and ChangeToMap sets the bt value it is given.
        SceneInit.m_iBattleType = 2;
        CapitalWarPanel.GetInst().ShowInfo(true, 0);

        LegionPanel.f_instance.gameObject.SetActive(false);
    }

    static void CountryWar(int arg)
    {
        CloseMap();
        // 破阵地图
        SceneInit.m_iBattleType = 3;
        // The chapter panel gets 4 before the battle panel opens; the back button is then closed.
        SCR_ChapterPanel.GetInst().ShowInfo(4, false);

        MainBattleNewPanel.GetInst().ShowPanel();
        MainBackBtn.f_instance.IsOpen(false);
        LegionPanel.f_instance.gameObject.SetActive(false);
    }

    static void EightFigure(int arg)
    {
        CloseMap();
        EightFigurePanel.GetInst().ShowInfo(false, false);
        // IsOpen(false) is called only when the back button object is active.
        if (MainBackBtn.f_instance.gameObject.activeSelf)
        {
            MainBackBtn.f_instance.IsOpen(false);
        } 
        LegionPanel.f_instance.gameObject.SetActive(false);
    }

    static void Tower(int arg)
    {
        // Unlike its neighbours, this leaves LegionPanel as it is.
        CloseMap();
        BattleTowerPanel.GetInst().ShowInfo(true, false);
    }

    static void PVP(int arg)
    {
        CloseMap();
        PVPPanel.GetInst().ShowPanel(false);
        LegionPanel.f_instance.gameObject.SetActive(false);
    }

    #endregion

    #region BattleQuest

    /// <summary>
    /// 郑首
    /// </summary>
    /// <param name="arg"></param>
    static void ZhengShou(int arg)
    {
        // A result of 0 falls back to the map with battle type 0 and no city, which means the
        // latest open zone; arg is not used.
        if (ZhengShouPanel.GetInst().QuestLink() == 0)
        {
            ChangeToMap(1, 0);
        }
    }

    static void ShangYe(int arg)
    {
        ZhiLiPanel.GetInst().QuestLink();
    }

    static void MingShi(int arg)
    {
        // Only this BattleQuest handler forwards arg to its panel.
        YanFaPanel.GetInst().QuestLink(arg);
    }

    #endregion

    #region OtherJump

    static void Bag(int arg)
    {
        BagPanel.GetInst().bagRect.Open();
    }

    static void Soldier(int arg)
    {
        BatmanPanel.GetInst().Open();
    }

    static void Coin(int arg)
    {
        // Switches to UILayerA and hides the legion panel and back button, then shows the exchange
        // view keyed by "Coin".
        SCR_UILayerMgr.ms_instance.SetUILayer("UILayerA");
        LegionPanel.f_instance.gameObject.SetActive(false);
        MainBackBtn.f_instance.gameObject.SetActive(false);
        DiamondToRes.GetInst().ShowByType("Coin");
        MainBackBtn.f_instance.gameObject.SetActive(false);
    }

    static void SkillPoint(int arg)
    {
        HeroSkill(arg);
    }

    static void GetStrenth(int arg)
    {
        QuestPanel.GetInst().ShowPanel(1, true);
    }

    static void BuyStrenth(int arg)
    {
        // Same layer switch as Coin, but the back button is closed through IsOpen only when it is
        // active.
        SCR_UILayerMgr.ms_instance.SetUILayer("UILayerA");
        if (MainBackBtn.f_instance.gameObject.activeSelf)
        {
            MainBackBtn.f_instance.IsOpen(false);
        }
        DiamondToRes.GetInst().ShowByType("Strenth");
    }

    static void CoinRecruit(int arg)
    {
        // First argument 1 here, 2 in DiamondRecruit; every object hidden afterwards is passed to
        // RecordClosedUI.
        RecruitPanel.GetInst().ShowInfo(1, 1000, false);

        if (QuestRemindPanel.GetInst().gameObject.activeSelf)
        {
            QuestRemindPanel.GetInst().gameObject.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(QuestRemindPanel.GetInst().gameObject);
        }

        if (MainBackBtn.f_instance.gameObject.activeSelf)
        { 
            MainBackBtn.f_instance.IsOpen(false);
        }
        // The UILayerA root is hidden only after the recruit panel has been shown.
        if (MainSceneLoader.f_instance._uiLayerA.gameObject.activeSelf)
        {
            MainSceneLoader.f_instance._uiLayerA.gameObject.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(MainSceneLoader.f_instance._uiLayerA.gameObject);
        }
    }

    static void DiamondRecruit(int arg)
    {
        // Same steps as CoinRecruit, except the back button is left alone.
        RecruitPanel.GetInst().ShowInfo(2, 1000, false);

        if (QuestRemindPanel.GetInst().gameObject.activeSelf)
        {
            QuestRemindPanel.GetInst().gameObject.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(QuestRemindPanel.GetInst().gameObject);
        }

        if (MainSceneLoader.f_instance._uiLayerA.gameObject.activeSelf)
        {
            MainSceneLoader.f_instance._uiLayerA.gameObject.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(MainSceneLoader.f_instance._uiLayerA.gameObject);
        }
    }

    static void Shop(int arg)
    {
        // arg is forwarded as the shop panel argument.
        ShopPanel.GetInst().ShowPanel(arg);
        LegionPanel.f_instance.gameObject.SetActive(false);
    }

    static void BuyDiam(int arg)
    {
        BuyDiamond.GetInst().ShowPanel(null, 0);
    }

    static void Sign(int arg)
    {
        MainScenePanel.GetInst().OnSignClick();
    }

    static void MonthCard(int arg)
    {
        MonthCardPanel.GetInst().ShowPanel();
    }

    #endregion

    #region Tools

    static void ChangeToHero(int arg, int type)
    {
        // Scene mode 2 is opened first, then the legion and reminder panels are hidden, before a
        // hero is chosen.
        MainHeroListScene.f_instance.Open(2);
        
        LegionPanel.f_instance.gameObject.SetActive(false);
        
        if (QuestRemindPanel.GetInst().gameObject.activeSelf)
        {
            QuestRemindPanel.GetInst().gameObject.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(QuestRemindPanel.GetInst().gameObject);
        }
        if (arg > 0)
        {
            // Owned hero: selects it with mode 1 and triggers OnNormalClick with false.
            if (HeroData.IsHaveInServer(arg))//玩家拥有此将
            {
                HeroMsgPanel.fromType = HeroMsgPanel.FromType.Normal;
                HeroListPanel.GetInst().basicPanel.AssignNormal();
                HeroListPanel.GetInst().basicPanel.ChangeToHero(arg, false, 1);
                // msgPanel.type is set to -2, while the separate Type property receives the
                // caller's type.
                HeroListPanel.GetInst().msgPanel.type = -2;
                HeroListPanel.GetInst().panelType = HeroListPanel.PanelType.Message;
                HeroListPanel.GetInst().msgPanel.Type = type;
                HeroData.isRefresh = true;
                HeroBasicPanel.f_instance.OnNormalClick(HeroBasicPanel.ClickedOne,false);
            }
            else
            {
                // Hero not owned: opens the hero list through the MainScenePanel on UILayerA,
                // selects it with mode 2 and applies SuoMask to the selected item.
                var script = MainSceneLoader.f_instance._uiLayerA.GetComponent<MainScenePanel>();
                script.OnOpenHeroList(null);
                HeroListPanel.GetInst().basicPanel.ChangeToHero(arg,false,2);
                HeroBasicPanel.ClickedOne.SuoMask(HeroBasicPanel.ClickedOne.gameObject);
            }
        }
        else
        {
            ChangeHero();

            // Clears the old selection's highlight before selection is reset to item 0.
            if (HeroBasicPanel.ClickedOne != null)
            {
                HeroBasicPanel.ClickedOne.bgLight.SetActive(false);
            }
            HeroMsgPanel.fromType = HeroMsgPanel.FromType.Normal;
            HeroListPanel.GetInst().basicPanel.AssignNormal();
            // An empty list stops here, after the reminder panel has already been hidden.
            if (HeroBasicPanel.HeroItems.Count == 0) return;
            HeroBasicPanel.ClickedOne = HeroBasicPanel.HeroItems[HeroBasicPanel.ClickIndex = 0];
            HeroListPanel.GetInst().msgPanel.type = -2;
            HeroListPanel.GetInst().panelType = HeroListPanel.PanelType.Message;
            HeroListPanel.GetInst().msgPanel.Type = type;
            HeroData.isRefresh = true;
            // This path passes true to OnNormalClick, while the owned-hero path passes false.
            HeroBasicPanel.f_instance.OnNormalClick(HeroBasicPanel.ClickedOne,true);
        }
    }

    static void ChangeToMap(int index, int bt, int cityID = 0)
    {
        // The battle type is set first in all three paths: a positive city id, bt below 2, or no
        // zone opened at all.
        SceneInit.m_iBattleType = bt;
        if (cityID > 0)
        {
            // Reads City_Common ZoneId, then State_Common LvLimit; int.Parse throws
            // FormatException on non-numeric config text.
            int zoneId = int.Parse(ConfigData.GetValue("City_Common", cityID.ToString(), "ZoneId"));
            int lv = int.Parse(ConfigData.GetValue("State_Common", zoneId.ToString(), "LvLimit"));
            // A level that is too low shows static text 30029 with the required level, restores
            // the last UI state and returns. That skips the panel closing below. Example: LvLimit
            // 20 with RoleLv 15 takes this branch.
            if (lv > RoleData.RoleLv)
            {
                string str = string.Format(ConfigData.GetStaticText("30029"), lv);
                MsgBoxPanel.GetInst().ShowInfo(str, null, 2, 100, null, "", "", true, "white", 30);
                CSUISkipMgr.f_instance.ToLastUIState();
                return;
            }
            PassInfoPanel.GetInst().ShowInfo(zoneId, false, false, true);
            PassInfoPanel.GetInst().m_FunBtnCon.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(PassInfoPanel.GetInst().m_FunBtnCon);
            // The arrow animation points at the city inside the shown zone.
            PassInfoPanel.GetInst().ShowArrowAnimationByPassId(cityID);
        }
        else if (bt < 2)
        {
            int zoneId = BattleData.GetOpenZoneId(bt);
            //判断下章节开放表里面的lv是否符合要求
            int lv = int.Parse(ConfigData.GetValue("State_Common", zoneId.ToString(), "LvLimit"));
            // Steps the zone id down by 1000 until its level limit fits. Example: zone 3001 needs
            // 30 and RoleLv is 25; zone 2001 needs 20, so 2001 opens.
            while (lv > RoleData.RoleLv)
            {
                zoneId -= 1000;
                lv = int.Parse(ConfigData.GetValue("State_Common", zoneId.ToString(), "LvLimit"));
            }
            PassInfoPanel.GetInst().ShowInfo(zoneId, false, false,true);
            PassInfoPanel.GetInst().m_FunBtnCon.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(PassInfoPanel.GetInst().m_FunBtnCon);
        }

        // Null checks come before activeSelf, and only an active battle or shop panel is closed.
        if (PassBattlePanel.GetInst() != null && PassBattlePanel.GetInst().gameObject.activeSelf)
        {
            
            PassBattlePanel.GetInst().DoClosePanel();
        }
        if (ShopPanel.GetInst() != null && ShopPanel.GetInst().gameObject.activeSelf)
        {
            
            ShopPanel.GetInst().ClosePanel();
        }
    }

    static void CloseMap()
    {
        // Only active and enabled panels are closed: PassInfoPanel through its back handler, the
        // chapter panel through ForceClose.
        if (PassInfoPanel.GetInst().isActiveAndEnabled)
        {
            PassInfoPanel.GetInst().OnBackFun();
        }

        if (SCR_ChapterPanel.GetInst().isActiveAndEnabled)
        {
            SCR_ChapterPanel.GetInst().ForceClose();
        }
    }

    static void ChangeHero()
    {
    }

    #endregion
}
