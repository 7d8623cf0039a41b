// Stand-in for the game's scene files (not in the tree): the one short table of what each scene named in the
// code has at its root. Each root object is written in the prefab format of the engine stand-in
// (stubs/UnityEngine/Core/PrefabLoader.cs); the serialized fields not written here are filled the plain way.
// A scene file's reference to another root object is written "OBJECT Comp.field -> /ROOT" (set once all roots are built).
// A name not in the table is a battle scene (Scene_Common's SceneName column names them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static class SceneTable
    {
        // the build's scenes, in build index order
        public static readonly string[] BuildScenes =
        {
            "LoginScene", "LoginExScene", "MainInterface", "ShowHeroScene"
        };

        private static readonly string[] s_gameMain = { "GameMain", ". : SCR_GameMain" };

        private static readonly Dictionary<string, string[][]> s_scenes = new Dictionary<string, string[][]>
        {
            {
                "LoginScene", new[]
                {
                    // the login camera and GameMain sit under ApplicationEntry (DontDestroyOnLoad): the TipsManager
                    // and MsgBoxPanel that the loader makes on the first entry only, and the helper components that
                    // SCR_GameMain adds in LoginScene only (SCR_UIPool, SCR_TextEffect, ...), stay for every later scene
                    new[] { "ApplicationEntry", ". : ApplicationEntry", "UICamera : Camera, LoginSceneLoader", "GameMain : SCR_GameMain" },
                }
            },
            {
                "LoginExScene", new[]
                {
                    s_gameMain,
                    new[] { "UICamera", ". : Camera, LoginSceneLoader" },
                }
            },
            {
                "MainInterface", new[]
                {
                    new[]
                    {
                        "UICamera", ". : Camera, MainSceneLoader",
                        ". MainSceneLoader.Cam1 : Camera",
                        ". MainSceneLoader.Cam2 : Camera",
                        // layer B is up on the main screen: it holds the goal reminder (QuestRemindPanel), the events
                        // button opens its panel there without showing the layer, and its panels that hide themselves
                        // in Start (QuestPanel) must have started before their first ShowPanel
                        ". MainSceneLoader._uiLayerB : RectTransform",
                        // layer A is found by name (QuestRemindPanel: GameObject.Find("UILayerA"))
                        "UILayerA : RectTransform",
                        // the main screen's own layer is the object of MainScenePanel (HeroBasicPanel and QuestLink
                        // read its MainScenePanel; the screens that cover it hide it), a root of its own below
                        ". MainSceneLoader._uiLayerA -> /MainScenePanel",
                    },
                    new[] { "SCR_AsyncLoadUIMgr", ". : SCR_AsyncLoadUIMgr" },
                    // the tutorial's text bubbles over the main screen (Guide hides itself until a guide shows;
                    // it wakes before MainScenePanel, whose Awake may ask it for the next guide)
                    new[]
                    {
                        "Guide", ". : RectTransform, Guide",
                        "m_TextBg1 : Image",
                        "m_TextBg1/m_Text1 : Text",
                        "m_TextBg2 : Image",
                        "m_TextBg2/m_Text2 : Text",
                        ". Guide.m_TextBg1 -> m_TextBg1",
                        ". Guide.m_TextBg2 -> m_TextBg2",
                        ". Guide.m_Text1 -> m_TextBg1/m_Text1",
                        ". Guide.m_Text2 -> m_TextBg2/m_Text2",
                    },
                    new[]
                    {
                        "MainScenePanel", ". : RectTransform, MainScenePanel",
                        ". MainScenePanel.m_HeroBtns[6] : Image, Button",
                        ". MainScenePanel.m_RedPoint[8] : Image",
                        ". MainScenePanel._goHeroListBtn : Image",
                        ". MainScenePanel._goShopBtn : Image",
                        ". MainScenePanel._goCangKuBtn : Image",
                        ". MainScenePanel._goMailBtn : Image",
                        ". MainScenePanel._goHeroFetter : Image",
                        ". MainScenePanel._Recharge : Image",
                        // the war button plays its Born animation when the tutorial (Guide) reveals it
                        ". MainScenePanel._WarBtn : Image, Animator",
                    },
                    new[]
                    {
                        "SelectLogoBtn", ". : RectTransform, SelectLogoBtn",
                        ". SelectLogoBtn.BtnCons[3] : Image, Button",
                        // three buttons; m_BtnName[0] is the officer's title (SelectFunction_Client.Text entry 0);
                        // each label and red marker sits on its button, hidden with it
                        "m_BtnName_0 : Text",
                        "BtnCons_0/m_BtnName_1 : Text",
                        "BtnCons_1/m_BtnName_2 : Text",
                        "BtnCons_2/m_BtnName_3 : Text",
                        ". SelectLogoBtn.m_BtnName -> m_BtnName_0|BtnCons_0/m_BtnName_1|BtnCons_1/m_BtnName_2|BtnCons_2/m_BtnName_3",
                        "BtnCons_0/m_RedSign : Image",
                        "BtnCons_1/m_RedSign : Image",
                        "BtnCons_2/m_RedSign : Image",
                        ". SelectLogoBtn.m_RedSignCon -> BtnCons_0/m_RedSign|BtnCons_1/m_RedSign|BtnCons_2/m_RedSign",
                        ". SelectLogoBtn.TroopBg[3] : Image",
                        ". SelectLogoBtn.DiplomacyBg[3] : Image",
                    },
                    new[]
                    {
                        "MainHeroListScene", ". : MainHeroListScene",
                        // the hero scene's loader, with the hero list content that HeroBasicPanel fills
                        "heroScene : ShowHeroSceneLoader",
                        "heroScene/m_goHeroList : SCR_HeroList",
                        "heroScene/m_goHeroList SCR_HeroList._scrollBar : Scrollbar",
                    },
                    // (PlayerMoneyInfo is not in the scene: MainSceneLoader._LoadUI makes it from its prefab)
                    new[] { "MainUIManager", ". : RectTransform, MainUIManager" },
                    new[] { "MainBackBtn", ". : RectTransform, MainBackBtn" },
                    // the language switch that RoleInfoPanel opens: a scene object, so that it has
                    // started (and hidden itself) before the first ShowPanel
                    new[]
                    {
                        "SwitchLanPanel", ". : RectTransform, SwitchLanPanel",
                        ". SwitchLanPanel.Toggles[2] : Text",
                        "Toggles_0 Text.text = 中文",
                        "Toggles_1 Text.text = English",
                        ". SwitchLanPanel.TogGroup : ToggleGroup",
                        "Toggles_0 Toggle.group -> TogGroup",
                        "Toggles_1 Toggle.group -> TogGroup",
                    },
                    // the trial tower that the officer menu opens (SelectLogoBtn 1006/1): a scene object, awake
                    // (and hidden) before the first ShowInfo. Five floors a page and the page buttons (TowerItem),
                    // the floor's enemies (ChoiceItem) and its chest's items (SweepItem), and its five buttons
                    new[]
                    {
                        "BattleTowerPanel", ". : RectTransform, BattleTowerPanel",
                        ". BattleTowerPanel.m_TowerItem = none",
                        ". BattleTowerPanel.m_TowerItemCon[5] : Button",
                        ". BattleTowerPanel.m_TowerItemPageCon[2] : Button",
                        ". BattleTowerPanel.m_HeroItemCon[5] : BoxCollider",
                        "m_HeroItemCon_0 ChoiceItem.Stars[5] : Image", "m_HeroItemCon_0 ChoiceItem.Title : Image",
                        "m_HeroItemCon_0 ChoiceItem.Hp : Image", "m_HeroItemCon_0 ChoiceItem.Mp : Image",
                        "m_HeroItemCon_1 ChoiceItem.Stars[5] : Image", "m_HeroItemCon_1 ChoiceItem.Title : Image",
                        "m_HeroItemCon_1 ChoiceItem.Hp : Image", "m_HeroItemCon_1 ChoiceItem.Mp : Image",
                        "m_HeroItemCon_2 ChoiceItem.Stars[5] : Image", "m_HeroItemCon_2 ChoiceItem.Title : Image",
                        "m_HeroItemCon_2 ChoiceItem.Hp : Image", "m_HeroItemCon_2 ChoiceItem.Mp : Image",
                        "m_HeroItemCon_3 ChoiceItem.Stars[5] : Image", "m_HeroItemCon_3 ChoiceItem.Title : Image",
                        "m_HeroItemCon_3 ChoiceItem.Hp : Image", "m_HeroItemCon_3 ChoiceItem.Mp : Image",
                        "m_HeroItemCon_4 ChoiceItem.Stars[5] : Image", "m_HeroItemCon_4 ChoiceItem.Title : Image",
                        "m_HeroItemCon_4 ChoiceItem.Hp : Image", "m_HeroItemCon_4 ChoiceItem.Mp : Image",
                        ". BattleTowerPanel.m_BagItemCon[3] :",
                        "m_TowerItemCon_0 Button.onClick -> . BattleTowerPanel.OnItemClick m_TowerItemCon_0",
                        "m_TowerItemCon_1 Button.onClick -> . BattleTowerPanel.OnItemClick m_TowerItemCon_1",
                        "m_TowerItemCon_2 Button.onClick -> . BattleTowerPanel.OnItemClick m_TowerItemCon_2",
                        "m_TowerItemCon_3 Button.onClick -> . BattleTowerPanel.OnItemClick m_TowerItemCon_3",
                        "m_TowerItemCon_4 Button.onClick -> . BattleTowerPanel.OnItemClick m_TowerItemCon_4",
                        "m_PanelCon/m_WarBtn : Image, Button",
                        "m_PanelCon/m_WarBtn Button.onClick -> . BattleTowerPanel.OnWarFun m_PanelCon/m_WarBtn",
                        "m_PanelCon/m_AwardBtn : Image, Button",
                        "m_PanelCon/m_AwardBtn Button.onClick -> . BattleTowerPanel.OnAwardFun m_PanelCon/m_AwardBtn",
                        "m_PanelCon/m_SweepBtn : Image, Button",
                        "m_PanelCon/m_SweepBtn Button.onClick -> . BattleTowerPanel.OnSweepFun m_PanelCon/m_SweepBtn",
                        "m_PanelCon/m_ResetBtn : Image, Button",
                        "m_PanelCon/m_ResetBtn Button.onClick -> . BattleTowerPanel.OnResetFun m_PanelCon/m_ResetBtn",
                        "m_PanelCon/m_BackBtn : Image, Button",
                        // the back button pops the panel stack, then closes the panel and gives the resource bar its depth back
                        "m_PanelCon/m_BackBtn Button.onClick -> . BattleTowerPanel.OnBackFun m_PanelCon/m_BackBtn",
                        "m_PanelCon/m_BackBtn Button.onClick -> . BattleTowerPanel.DoClosePanel",
                    },
                }
            },
            {
                "ShowHeroScene", new[]
                {
                    new[] { "UICamera", ". : Camera, ShowHeroSceneLoader" },
                }
            },
        };

        // a battle scene: the camera rig first (MainController reads SceneCamera in its Awake); SceneInit is not
        // in the scene: MainController's PoolHandler adds it once the pools are made
        private static readonly string[][] s_battle =
        {
            new[]
            {
                "SceneCamera", ". : SceneCamera, Animator",
                // the main camera plays a hero's skill close-up on its own Animator (CameraAniCallBack.RePlay: a clip
                // named after the hero, "_En" added in English), whose clip ends with the events that give the game
                // its time back (RecoverSpeed) and hide the close-up (SkillEnd)
                ". SceneCamera.m_camera : Camera, Animator, CameraAniCallBack",
                "m_camera Animator.m_Events = 1001:RecoverSpeed,SkillEnd|1001_En:RecoverSpeed,SkillEnd"
                    + "|1002:RecoverSpeed,SkillEnd|1002_En:RecoverSpeed,SkillEnd|1003:RecoverSpeed,SkillEnd"
                    + "|1003_En:RecoverSpeed,SkillEnd|1004:RecoverSpeed,SkillEnd|1004_En:RecoverSpeed,SkillEnd"
                    + "|1005:RecoverSpeed,SkillEnd|1005_En:RecoverSpeed,SkillEnd",
                ". SceneCamera.m_sceneCamera : Camera",
            },
            new[]
            {
                "MainController", ". : MainController",
                ". MainController.UI_Camera : Camera, InstanceSceneLoader",
                ". MainController.UI_CanvasCamera : Camera",
            },
            new[]
            {
                // the lane the units keep to (the lines are an editor aid, hidden once the scene runs)
                "SCR_MapWidthLimit", ". : SCR_MapWidthLimit",
                ". SCR_MapWidthLimit._fUpLinePosZ = 6", ". SCR_MapWidthLimit._fDownLinePosZ = -6",
                ". SCR_MapWidthLimit._LineUp : LineRenderer", ". SCR_MapWidthLimit._LineDown : LineRenderer",
            },
            new[]
            {
                // the formation points a side's units close up to when they see no enemy, one set for each enemy wave
                "SCR_ArrayTargetMgr", ". : SCR_ArrayTargetMgr",
                ". SCR_ArrayTargetMgr.m_scrArrayTargetOne : SCR_ArrayTarget",
                "m_scrArrayTargetOne SCR_ArrayTarget._lstArrayTarget[3] :",
                "m_scrArrayTargetOne/_lstArrayTarget_0 Transform.localPosition = -5,0,3",
                "m_scrArrayTargetOne/_lstArrayTarget_1 Transform.localPosition = -5,0,0",
                "m_scrArrayTargetOne/_lstArrayTarget_2 Transform.localPosition = -5,0,-3",
                // the next waves' sets lie one map move (SCR_MapWidthLimit.ms_fMoveDis, 75.5) further along x each
                ". SCR_ArrayTargetMgr.m_scrArrayTargetTwo : SCR_ArrayTarget",
                "m_scrArrayTargetTwo SCR_ArrayTarget._lstArrayTarget[3] :",
                "m_scrArrayTargetTwo/_lstArrayTarget_0 Transform.localPosition = 70.5,0,3",
                "m_scrArrayTargetTwo/_lstArrayTarget_1 Transform.localPosition = 70.5,0,0",
                "m_scrArrayTargetTwo/_lstArrayTarget_2 Transform.localPosition = 70.5,0,-3",
                ". SCR_ArrayTargetMgr.m_scrArrayTargetThree : SCR_ArrayTarget",
                "m_scrArrayTargetThree SCR_ArrayTarget._lstArrayTarget[3] :",
                "m_scrArrayTargetThree/_lstArrayTarget_0 Transform.localPosition = 146,0,3",
                "m_scrArrayTargetThree/_lstArrayTarget_1 Transform.localPosition = 146,0,0",
                "m_scrArrayTargetThree/_lstArrayTarget_2 Transform.localPosition = 146,0,-3",
            },
            new[]
            {
                // the battlefield: five spawn points a side (SceneDeploy sorts them by side, in this order) and
                // the enemy's camp groups (the first one holds the camp the enemy defends)
                "SCR_InstanceScene", ". : SCR_InstanceScene, SceneDeploy",
                "Mine0 : SpawnHero", "Mine0 SpawnHero.m_eSide = Mine", "Mine0 Transform.localPosition = -8,0,4",
                "Mine1 : SpawnHero", "Mine1 SpawnHero.m_eSide = Mine", "Mine1 Transform.localPosition = -8,0,2",
                "Mine2 : SpawnHero", "Mine2 SpawnHero.m_eSide = Mine", "Mine2 Transform.localPosition = -8,0,0",
                "Mine3 : SpawnHero", "Mine3 SpawnHero.m_eSide = Mine", "Mine3 Transform.localPosition = -8,0,-2",
                "Mine4 : SpawnHero", "Mine4 SpawnHero.m_eSide = Mine", "Mine4 Transform.localPosition = -8,0,-4",
                "Enemy0 : SpawnHero", "Enemy0 SpawnHero.m_eSide = Enemy", "Enemy0 Transform.localPosition = 8,0,4",
                "Enemy1 : SpawnHero", "Enemy1 SpawnHero.m_eSide = Enemy", "Enemy1 Transform.localPosition = 8,0,2",
                "Enemy2 : SpawnHero", "Enemy2 SpawnHero.m_eSide = Enemy", "Enemy2 Transform.localPosition = 8,0,0",
                "Enemy3 : SpawnHero", "Enemy3 SpawnHero.m_eSide = Enemy", "Enemy3 Transform.localPosition = 8,0,-2",
                "Enemy4 : SpawnHero", "Enemy4 SpawnHero.m_eSide = Enemy", "Enemy4 Transform.localPosition = 8,0,-4",
                "Camp/Props08_Stand : Animator", "Camp : Camp", "Camp Transform.localPosition = 14,0,0",
                "EnemyCamps_0/Camp/Props08_Stand : Animator", "EnemyCamps_0/Camp : Camp",
                "EnemyCamps_0/Camp Transform.localPosition = 20,0,0",
                "EnemyCamps_1/Camp/Props08_Stand : Animator", "EnemyCamps_1/Camp : Camp",
                "EnemyCamps_1/Camp Transform.localPosition = 26,0,0",
                ". SceneDeploy.EnemyCamps[2] :",
            },
        };

        public static bool IsKnown(string sceneName)
        {
            return s_scenes.ContainsKey(sceneName);
        }

        // SceneManager.SceneBuilder: builds the root objects of the scene named
        public static IEnumerable<GameObject> Build(string sceneName, string settingsPath)
        {
            string[][] roots;
            if (!s_scenes.TryGetValue(sceneName, out roots))
            {
                roots = s_battle;
            }
            List<GameObject> result = new List<GameObject>();
            List<KeyValuePair<GameObject, string>> links = new List<KeyValuePair<GameObject, string>>();
            foreach (string[] root in roots)
            {
                // "OBJECT Comp.field -> /ROOT" points at another root of the scene: left empty while the root is
                // built, set once every root is there
                List<string> lines = new List<string>();
                List<string> rootLinks = new List<string>();
                for (int i = 1; i < root.Length; i++)
                {
                    int arrow = root[i].IndexOf(" -> /", StringComparison.Ordinal);
                    if (arrow > 0)
                    {
                        rootLinks.Add(root[i]);
                        lines.Add(root[i].Substring(0, arrow) + " = none");
                    }
                    else
                    {
                        lines.Add(root[i]);
                    }
                }
                GameObject go = EngineLoop.BuildObject(root[0], lines.ToArray());
                if (go.name == "ApplicationEntry")
                {
                    GiveSettings(go, settingsPath);
                }
                result.Add(go);
                foreach (string link in rootLinks)
                {
                    links.Add(new KeyValuePair<GameObject, string>(go, link));
                }
            }
            foreach (KeyValuePair<GameObject, string> link in links)
            {
                Link(link.Key, link.Value, result);
            }
            return result;
        }

        // "OBJECT Comp.field -> /ROOT": the field of the component on OBJECT ("." the root itself) gets the root
        // object named ROOT (its GameObject, Transform or component of the field's type)
        private static void Link(GameObject root, string line, List<GameObject> roots)
        {
            int arrow = line.IndexOf(" -> /", StringComparison.Ordinal);
            string[] left = line.Substring(0, arrow).Split(' ');
            string targetName = line.Substring(arrow + 5).Trim();
            int dot = left[1].IndexOf('.');
            GameObject owner = left[0] == "." ? root : root.transform.Find(left[0]).gameObject;
            Component comp = owner.GetComponent(left[1].Substring(0, dot));
            FieldInfo field = comp.GetType().GetField(left[1].Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            GameObject target = roots.Find(go => go.name == targetName);
            if (field == null || target == null)
            {
                Debug.LogWarning("Player: no link " + line);
                return;
            }
            object value;
            if (field.FieldType == typeof(GameObject))
            {
                value = target;
            }
            else if (typeof(Transform).IsAssignableFrom(field.FieldType) && target.GetComponent(field.FieldType) == null)
            {
                value = target.transform;
            }
            else
            {
                value = target.GetComponent(field.FieldType);
            }
            field.SetValue(comp, value);
        }

        // the TextAssets the scene gives ApplicationEntry, read from src/Assets/Settings/<field>.txt
        private static void GiveSettings(GameObject go, string settingsPath)
        {
            Component entry = go.GetComponent("ApplicationEntry");
            if (entry == null)
            {
                return;
            }
            foreach (string field in new[] { "Version", "StaticIp", "LogSetting" })
            {
                FieldInfo f = entry.GetType().GetField(field);
                string file = Path.Combine(settingsPath, field + ".txt");
                if (f == null || !File.Exists(file))
                {
                    Debug.LogWarning("Player: no setting " + file);
                    continue;
                }
                TextAsset asset = new TextAsset(File.ReadAllText(file));
                asset.name = field;
                f.SetValue(entry, asset);
            }
        }
    }
}
