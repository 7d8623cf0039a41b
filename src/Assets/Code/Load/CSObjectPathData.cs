/*
 * Maps short asset keys to paths under a Resources folder for prefabs and materials. The static
 * constructor fills the table once, and GetObjectPath reads it. Callers such as CSPrefabMgr pass a
 * key, get the path back and load the asset from it. A key that is not in the table logs an error
 * and returns null, and most of CSPrefabMgr's creation methods check for that null and return null
 * themselves. The dictionary is private and static, and only the static constructor writes to it,
 * so every lookup sees the same fixed table.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Code.Load
{
    /// <summary>
    /// Static lookup holder: all of its data and behaviour sit in static members, so callers never
    /// need an instance.
    /// </summary>
    class CSObjectPathData
    {
        /// <summary>
        /// Private, so no instance can ever be made; the static constructor and GetObjectPath are
        /// the only entry points.
        /// </summary>
        private CSObjectPathData()
        {

        }

        /// <summary>
        /// Key is the name callers pass to GetObjectPath. Value is a path relative to a Resources
        /// folder, with no file extension, as Resources.Load in CSPrefabMgr's coroutine methods
        /// expects. Keys use the default string comparer, so they are case-sensitive. Not every
        /// entry is a prefab: the MAT_ keys and m_blur_cone point at material or effect assets, so
        /// they need a type argument that matches, as with CreateAsset&lt;T&gt;, rather than the
        /// GameObject-only creation methods.
        /// </summary>
        private static Dictionary<string, string> m_dicObjectPath;

        /// <summary>
        /// The runtime runs this once, before GetObjectPath first reads the table, so the table is
        /// complete before any lookup. If anything here threw, every later use of the class would
        /// throw TypeInitializationException instead.
        /// </summary>
        static CSObjectPathData()
        {
            // Every entry is written with the indexer rather than Add. A key written twice
            // therefore keeps the later path silently instead of throwing, so adding an entry
            // under an existing key replaces the earlier one.
            m_dicObjectPath = new Dictionary<string, string>();

            // The key also becomes the instance name in CSPrefabMgr.CreateAsset and
            // CreateGameObject. Renaming a key here therefore also changes the name of objects
            // those methods spawn, along with every caller string.
            m_dicObjectPath["Pause"] = "NewRes/Prefabs/UI/Battle/Pause";
            m_dicObjectPath["BattleCompletePanel"] = "NewRes/Prefabs/UI/Battle/BattleCompletePanel";
            // BattleDataPanel's file sits under InstanceScene, while its neighbours sit under
            // Battle. The key alone doesn't reveal the folder, and this table is the only place
            // that records it.
            m_dicObjectPath["BattleDataPanel"] = "NewRes/Prefabs/UI/InstanceScene/BattleDataPanel";

            m_dicObjectPath["NormalSceneUI"] = "NewRes/Prefabs/UI/Battle/NormalSceneUI";
            // Not every path starts with NewRes: this one is under UI_Prefabs, and m_blur_cone
            // further down is under Effects. Moving an asset means updating the path here, not the
            // key.
            m_dicObjectPath["FTGSceneUI"] = "UI_Prefabs/InstanceScene/FTGSceneUI";
            m_dicObjectPath["JJCSceneUI"] = "NewRes/Prefabs/UI/Battle/JJCSceneUI";
            //********主界面UI***********
            //登录界面
            m_dicObjectPath["PRE_LoginPanel"] = "NewRes/Prefabs/UI/MainSceneUI/PRE_LoginPanel";
            //主UI界面
            m_dicObjectPath["PRE_MainTools"] = "NewRes/Prefabs/UI/MainSceneUI/PRE_MainTools";

            //队伍选择界面
            m_dicObjectPath["PRE_HeroListPanel2nd"] = "NewRes/Prefabs/UI/Hero/PRE_HeroListPanel2nd";

            //队伍
            m_dicObjectPath["TroopsFirstPanel"] = "NewRes/Prefabs/UI/MainSceneUI/TroopsFirstPanel";
            //任务界面
            m_dicObjectPath["PRE_QuestPanel"] = "NewRes/Prefabs/UI/MainSceneUI/PRE_QuestPanel";
            //关卡界面
            m_dicObjectPath["PRE_ChapterPanel"] = "NewRes/Prefabs/UI/BattleUI/PRE_ChapterPanel";
            //通关详情界面
            m_dicObjectPath["PassInfoPanel"] = "NewRes/Prefabs/UI/BattleUI/PassInfoPanel";
            //金币钻石信息界面
            m_dicObjectPath["PlayerMoneyInfo"] = "NewRes/Prefabs/UI/MainSceneUI/PlayerMoneyInfo";
            //AI研发界面
            m_dicObjectPath["YanFaPanel"] = "NewRes/Prefabs/UI/BattleUI/YanFaPanel";
            //竞赛场战力界面
            m_dicObjectPath["ZhiLiPanel"] = "NewRes/Prefabs/UI/BattleUI/ZhiLiPanel";
            //关卡挂机界面
            m_dicObjectPath["ZhengShouPanel"] = "NewRes/Prefabs/UI/BattleUI/ZhengShouPanel";
            //挂机奖励界面
            m_dicObjectPath["AwardPanel"] = "NewRes/Prefabs/UI/BattleUI/AwardPanel";
            //资源回购界面
            m_dicObjectPath["DiamondToResPanel"] = "NewRes/Prefabs/UI/MainSceneUI/DiamondToResPanel";
            //战斗界面
            m_dicObjectPath["BattlePanel"] = "NewRes/Prefabs/UI/BattleUI/BattlePanel";
            //结算界面
            m_dicObjectPath["ResultPanel"] = "NewRes/Prefabs/UI/BattleUI/ResultPanel";
            //出战选择界面
            m_dicObjectPath["HeroChoicePanel"] = "NewRes/Prefabs/UI/BattleUI/HeroChoicePanel";
            //模拟者详情界面
            m_dicObjectPath["RoleInfoPanel"] = "NewRes/Prefabs/UI/MainSceneUI/RoleInfoPanel";

            //账户
            m_dicObjectPath["PRE_Account"] = "NewRes/Prefabs/UI/MainSceneUI/PRE_Account";
            //精英招募
            m_dicObjectPath["RecruitPanel"] = "NewRes/Prefabs/UI/MainSceneUI/RecruitPanel";
            //精英奖励
            m_dicObjectPath["RecruitAwardPanel"] = "NewRes/Prefabs/UI/MainSceneUI/RecruitAwardPanel";
            //百晓生界面
            m_dicObjectPath["PRE_HundredAwardPanel"] = "NewRes/Prefabs/UI/MainSceneUI/PRE_HundredAwardPanel";
            //邮件界面
            m_dicObjectPath["PRE_UMailPanel"] = "NewRes/Prefabs/UI/MainSceneUI/PRE_UMailPanel";
            //羁绊界面
            m_dicObjectPath["HeroFetterPanel"] = "NewRes/Prefabs/UI/MainSceneUI/HeroFetterPanel";
            //背包

            m_dicObjectPath["PRE_BagPanel"] = "NewRes/Prefabs/UI/MainSceneUI/PRE_BagPanel";
            //任务图标界面
            m_dicObjectPath["QuestRemindPanel"] = "NewRes/Prefabs/UI/MainSceneUI/QuestRemindPanel";
            //精英
            m_dicObjectPath["PRE_HeroListPanel"] = "NewRes/Prefabs/UI/Hero/PRE_HeroListPanel";
            //装备
            m_dicObjectPath["CharacterEquip"] = "NewRes/Prefabs/UI/Hero/CharacterEquip";
            //契合
            m_dicObjectPath["ContactRect"] = "NewRes/Prefabs/UI/Hero/ContactRect";
            //成就
            m_dicObjectPath["Achieve"] = "NewRes/Prefabs/UI/Hero/Achieve";
            //精英
            m_dicObjectPath["CharacterMain"] = "NewRes/Prefabs/UI/Hero/CharacterMain";
            //战术
            m_dicObjectPath["HeroWeaponPanel"] = "NewRes/Prefabs/UI/Hero/HeroWeaponPanel";
            //升星
            m_dicObjectPath["HeroWeaponUpStarPanel"] = "NewRes/Prefabs/UI/Hero/HeroWeaponUpStarPanel";
            //获得界面
            m_dicObjectPath["HeroWeaponAcquirePanel"] = "NewRes/Prefabs/UI/Hero/HeroWeaponAcquirePanel";

            //活动界面
            m_dicObjectPath["ActivityPanel"] = "NewRes/Prefabs/UI/MainSceneUI/ActivityPanel";
            //训练界面
            m_dicObjectPath["PRE_TrainPanel"] = "NewRes/Prefabs/UI/MainSceneUI/PRE_TrainPanel";
            //训练增加战术效果
            m_dicObjectPath["PRE_TrainAddValue"] = "NewRes/Prefabs/UI/MainSceneUI/PRE_TrainAddValue";
            //排行界面
            m_dicObjectPath["RankPanel"] = "NewRes/Prefabs/UI/MainSceneUI/RankPanel";
            //每月领奖界面
            m_dicObjectPath["PRE_GameAwardPanel"] = "NewRes/Prefabs/UI/MainSceneUI/PRE_GameAwardPanel";
            //聊天界面
            m_dicObjectPath["PRE_ChatPanel"] = "NewRes/Prefabs/UI/MainSceneUI/PRE_ChatPanel";
            m_dicObjectPath["PRE_LvUpObject"] = "NewRes/Prefabs/UI/MainSceneUI/PRE_LvUpObject";
            //图鉴界面
            m_dicObjectPath["HeroStaticPanel"] = "NewRes/Prefabs/UI/MainSceneUI/HeroStaticPanel";
            //诸神之战
            m_dicObjectPath["PRE_PvPPanel"] = "NewRes/Prefabs/UI/MainSceneUI/PRE_PvPPanel";
            //商城界面
            m_dicObjectPath["PRE_ShopPanel"] = "NewRes/Prefabs/UI/MainSceneUI/PRE_ShopPanel";
            //自动出售界面
            m_dicObjectPath["PRE_AutoSellPanel"] = "NewRes/Prefabs/UI/MainSceneUI/PRE_AutoSellPanel";

            //技能提示界面
            m_dicObjectPath["SkillMsgUI"] = "NewRes/Prefabs/UI/BattleUI/SkillMsgUI";
            //系统提示界面
            m_dicObjectPath["FightPromptPanel"] = "NewRes/Prefabs/UI/Battle/FightPromptPanel";
            //主场景上的系统提醒
            m_dicObjectPath["FightPromptMainPanel"] = "NewRes/Prefabs/UI/Battle/FightPromptMainPanel";
            // Requested by SCR_AsyncLoadUIMgr.LoadCapitalWarPanel. If this key were removed or
            // renamed, that load would log the error below and create nothing.
            m_dicObjectPath["CapitalWarPanel"] = "NewRes/Prefabs/UI/BattleUI/CapitalWarPanel";
            m_dicObjectPath["EightFigurePanel"] = "NewRes/Prefabs/UI/BattleUI/EightFigurePanel";

            m_dicObjectPath["AnnouncementCDPanel"] = "NewRes/Prefabs/UI/MainSceneUI/AnnouncementCDPanel";
            m_dicObjectPath["MessageSend"] = "NewRes/Prefabs/UI/MainSceneUI/MessageSend";
            m_dicObjectPath["PRE_LoadingPanel"] = "NewRes/Prefabs/UI/MainSceneUI/PRE_LoadingPanel";

            m_dicObjectPath["BuyDiamondPanel"] = "NewRes/Prefabs/UI/MainSceneUI/BuyDiamondPanel";

            // MainBattleNewPanel and BattleNewPanel are separate keys that point at separate files
            // in the same folder. Lookup does no prefix or partial matching, so a caller must pass
            // the exact one.
            m_dicObjectPath["MainBattleNewPanel"] = "NewRes/Prefabs/UI/MainSceneUI/MainBattleNewPanel";
            m_dicObjectPath["BattleNewPanel"] = "NewRes/Prefabs/UI/MainSceneUI/BattleNewPanel";
            //debuff数字提示
             m_dicObjectPath["PRE_SkillBuffNum"] = "NewRes/Prefabs/UI/BattleUI/PRE_SkillBuffNum";
            m_dicObjectPath["PRE_SkillBuffDaDuan"] = "NewRes/Prefabs/UI/BattleUI/PRE_SkillBuffDaDuan";
            //暴击伤害数字提示
            m_dicObjectPath["PRE_CriticalStrikeDamageNum"] = "NewRes/Prefabs/UI/BattleUI/PRE_CriticalStrikeDamageNum";
            //伤害
            m_dicObjectPath["PRE_NormalNum"] = "NewRes/Prefabs/UI/BattleUI/PRE_NormalNum";
            //教学对话
            m_dicObjectPath["PRE_GuideDialogue"] = "NewRes/Prefabs/UI/BattleUI/PRE_GuideDialogue";

            //无小队界面
            m_dicObjectPath["NoLegionPanel"] = "NewRes/Prefabs/UI/Legion/NoLegionPanel";
            //小队主界面
            m_dicObjectPath["LegionPanel"] = "NewRes/Prefabs/UI/Legion/LegionPanel";
            //小队二级显示界面-小队信息
            m_dicObjectPath["Legion_MainCon"] = "NewRes/Prefabs/UI/Legion/Legion_MainCon";
            //小队二级显示界面-小队任务
            m_dicObjectPath["Legion_TaskCon"] = "NewRes/Prefabs/UI/Legion/Legion_TaskCon";
            //小队管理界面
            m_dicObjectPath["LegionMgrPanel"] = "NewRes/Prefabs/UI/Legion/LegionMgrPanel";

            //小队二级显示界面-小队成员
            m_dicObjectPath["Legion_MemberCon"] = "NewRes/Prefabs/UI/Legion/Legion_MemberCon";
            //热血甲子园界面
            m_dicObjectPath["HolidayActivityPanel"] = "NewRes/Prefabs/UI/Holiday/HolidayActivityPanel";

            //教学光节点效果1
            m_dicObjectPath["PRE_zhiyin"] = "NewRes/Prefabs/Effect/PRE_zhiyin";
            //教学光节点效果2
            m_dicObjectPath["PRE_Zhiyin_Baoxiang"] = "NewRes/Prefabs/Effect/PRE_Zhiyin_Baoxiang";
            //教学光节点效果3
            m_dicObjectPath["PRE_Zhiyin_zhengshou"] = "NewRes/Prefabs/Effect/PRE_Zhiyin_zhengshou";
            //特效
            m_dicObjectPath["FX"] = "NewRes/Prefabs/Effect/FX";
            // FX and FX_En are two independent entries. Nothing here chooses between them; the key
            // the caller passes decides which file loads.
            m_dicObjectPath["FX_En"] = "NewRes/Prefabs/Effect/FX_En";
            //手势动画
            m_dicObjectPath["PRE_shouzhi"] = "NewRes/Prefabs/Effect/PRE_shouzhi";
            //红色准星
            m_dicObjectPath["PRE_hongsezhunxing"] = "NewRes/Prefabs/Effect/PRE_hongsezhunxing";
            //主场景特效
            m_dicObjectPath["PRE_MainSceneEffect"] = "NewRes/Prefabs/Effect/PRE_MainSceneEffect";
            //闪电链模型
            m_dicObjectPath["PRE_ChainLightning"] = "NewRes/Prefabs/Effect/PRE_ChainLightning";
            //超时空穿越特效
            m_dicObjectPath["PRE_SuperSpacetime"] = "NewRes/Prefabs/Effect/PRE_SuperSpacetime";
            //闪电链分支特效
            m_dicObjectPath["PRE_ChainLightningBranch"] = "NewRes/Prefabs/Effect/PRE_ChainLightningBranch";

            // Where an entry sits in this constructor and which comment heading it falls under
            // don't affect lookup; only the key string does.
            m_dicObjectPath["Blood_Hero"] = "NewRes/Prefabs/UI/Battle/Blood_Hero";

            //战斗场景
            m_dicObjectPath["PRE_InstanceScene"] = "NewRes/Prefabs/Scene/PRE_InstanceScene";


            //=============战术显示什么面板=====
            //战术谱
            m_dicObjectPath["PRE_TacticsPanel"] = "NewRes/Prefabs/UI/Hero/PRE_TacticsPanel";
            //战术选择界面
            m_dicObjectPath["TacticsBagPanel"] = "NewRes/Prefabs/UI/MainSceneUI/TacticsBagPanel";

            //战术介绍
            m_dicObjectPath["PostViewRect"] = "NewRes/Prefabs/UI/Hero/PostViewRect";
            //战术强化
            m_dicObjectPath["PostUpRect"] = "NewRes/Prefabs/UI/Hero/PostUpRect";
            //战术升星
            m_dicObjectPath["PostUpStarRect"] = "NewRes/Prefabs/UI/Hero/PostUpStarRect";
            //战术升星效果
            m_dicObjectPath["PRE_TacticsRisingStar"] = "NewRes/Prefabs/UI/Hero/PRE_TacticsRisingStar";
            //战术选择界面
            m_dicObjectPath["PRE_TacticsSelect"] = "NewRes/Prefabs/UI/Hero/PRE_TacticsSelect";
            //战术加号
            m_dicObjectPath["TacticsPlusPanel"] = "NewRes/Prefabs/UI/Hero/TacticsPlusPanel";

            //原力选择界面
            m_dicObjectPath["ContactChoiceItem"] = "NewRes/Prefabs/UI/Hero/ContactChoiceItem";

            //两行标签
            m_dicObjectPath["PRE_LbEffect"] = "NewRes/Prefabs/UI/Common/PRE_LbEffect";
            //模糊处理
            m_dicObjectPath["PRE_CommonVagueMask"] = "NewRes/Prefabs/UI/Common/PRE_CommonVagueMask";
            
            //工具
            m_dicObjectPath["GacLog"] = "NewRes/Prefabs/UI/Tools/PRE_GacLog";
            // These three keys drop the PRE_ prefix that their file names carry, for example
            // GacLog maps to PRE_GacLog. A key therefore can't always be derived from the file
            // name, and callers must use the key as written here.
            m_dicObjectPath["GacLogItem"] = "NewRes/Prefabs/UI/Tools/PRE_GacLogItem";
            m_dicObjectPath["GacLogWnd"] = "NewRes/Prefabs/UI/Tools/PRE_GacLogWnd";


            //第一场景模型路径
            m_dicObjectPath["PRE_HumanKC"] = "NewRes/Prefabs/Character/ShowHero/PRE_HumanKC";
            //第一场景卡牌模型
            m_dicObjectPath["CardItem"] = "NewRes/Prefabs/UI/MainSceneUI/CardItem";


            //飞机
            m_dicObjectPath["PRE_Feiji"] = "NewRes/Prefabs/UI/BattleUI/PRE_Feiji";

            //坦克
            m_dicObjectPath["PRE_PzVI"] = "NewRes/Prefabs/UI/BattleUI/PRE_PzVI";

            //小队长
            m_dicObjectPath["PRE_SceneHero"] = "NewRes/Prefabs/Scene/PRE_SceneHero";
            //透明的
            m_dicObjectPath["PRE_HumanZhihui"] = "NewRes/Prefabs/Character/ShowHero/PRE_HumanZhihui";
            //主场景的Boss
            m_dicObjectPath["PRE_Boss02"] = "NewRes/Prefabs/UI/BattleUI/PRE_Boss02";

            //模糊材质
            m_dicObjectPath["m_blur_cone"] = "Effects/m_blur_cone";

            //技能攻击范围示警材质
            m_dicObjectPath["MAT_SkillAttackShow"] = "NewRes/Materials/Effect/MAT_SkillAttackShow";
            //技能攻击范围示警材质
            m_dicObjectPath["MAT_SkillRangeShow"] = "NewRes/Materials/Effect/MAT_SkillRangeShow";
            //战斗标志M的 蓝色材质
            m_dicObjectPath["MAT_TankBiaozhiM_blue"] = "NewRes/Materials/Character/MAT_TankBiaozhiM_blue";
            //战斗标志M的 红色材质
            m_dicObjectPath["MAT_TankBiaozhiM_red"] = "NewRes/Materials/Character/MAT_TankBiaozhiM_red";
            //战斗标志D的 蓝色材质
            m_dicObjectPath["MAT_TankBiaozhiD_blue"] = "NewRes/Materials/Character/MAT_TankBiaozhiD_blue";
            //战斗标志D的 红色材质
            m_dicObjectPath["MAT_TankBiaozhiD_red"] = "NewRes/Materials/Character/MAT_TankBiaozhiD_red";
            //流光材质
            m_dicObjectPath["MAT_UIliuguang02"] = "NewRes/Materials/UIEffect/MAT_UIliuguang02";
            //红点
            m_dicObjectPath["MAT_hongdian"] = "NewRes/Materials/UIEffect/MAT_hongdian";
            //置灰材质
            m_dicObjectPath["MAT_UIGrey"] = "NewRes/Materials/UIEffect/MAT_UIGrey";

        }

        /// <summary>
        /// Returns the stored path for sNmae. For an unknown key it logs an error that names the
        /// key and returns null. A null sNmae never reaches the log, because Dictionary.ContainsKey
        /// throws ArgumentNullException for a null key.
        /// </summary>
        public static string GetObjectPath(string sNmae)
        {
            // Checking first is what keeps an unknown key from throwing KeyNotFoundException at
            // the indexer below. The cost is two hash lookups for a known key.
            if (m_dicObjectPath.ContainsKey(sNmae))
            {
                return m_dicObjectPath[sNmae];
            }
            else
            {
                // Goes to Unity's error log at the moment of lookup, so a mistyped key shows in
                // the console with its exact spelling rather than later as a failed load.
                Debug.LogError("所传的物体名称【" + sNmae + "】没有在CSObjectPathData类中增加路径，请增加后再使用");
                // Null is the "not found" value; the callers in CSPrefabMgr that go by key mostly
                // test it with string.IsNullOrEmpty before loading.
                return null;
            }
           
        }
    }
}
