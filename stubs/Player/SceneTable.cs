// Stand-in for the game's scene files (not in the tree): the one short table of what each scene named in the
// code has at its root. Each root object is written in the prefab format of the engine stand-in
// (stubs/UnityEngine/Core/PrefabLoader.cs); the serialized fields not written here are filled the plain way.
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
                    // the login camera sits under ApplicationEntry (DontDestroyOnLoad), so the TipsManager and
                    // MsgBoxPanel that its loader makes on the first entry only stay for every later scene
                    new[] { "ApplicationEntry", ". : ApplicationEntry", "UICamera : Camera, LoginSceneLoader" },
                    s_gameMain,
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
                        // layer B starts hidden: the main screen's buttons show it when they open one of its panels
                        ". MainSceneLoader._uiLayerB : RectTransform",
                        "_uiLayerB GameObject.active = false",
                    },
                    new[] { "SCR_AsyncLoadUIMgr", ". : SCR_AsyncLoadUIMgr" },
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
                    },
                    new[]
                    {
                        "SelectLogoBtn", ". : RectTransform, SelectLogoBtn",
                        ". SelectLogoBtn.BtnCons[4] : Image, Button",
                        ". SelectLogoBtn.m_BtnName[4] : Text",
                        ". SelectLogoBtn.m_RedSignCon[4] : Image",
                        ". SelectLogoBtn.TroopBg[4] : Image",
                        ". SelectLogoBtn.DiplomacyBg[4] : Image",
                    },
                    new[]
                    {
                        "MainHeroListScene", ". : MainHeroListScene",
                        // the hero scene's loader, with the hero list content that HeroBasicPanel fills
                        "heroScene : ShowHeroSceneLoader",
                        "heroScene/m_goHeroList : SCR_HeroList",
                    },
                    // (PlayerMoneyInfo is not in the scene: MainSceneLoader._LoadUI makes it from its prefab)
                    new[] { "MainUIManager", ". : RectTransform, MainUIManager" },
                    new[] { "MainBackBtn", ". : RectTransform, MainBackBtn" },
                }
            },
            {
                "ShowHeroScene", new[]
                {
                    new[] { "UICamera", ". : Camera, ShowHeroSceneLoader" },
                }
            },
        };

        // a battle scene: the camera rig first (MainController reads SceneCamera in its Awake)
        private static readonly string[][] s_battle =
        {
            new[]
            {
                "SceneCamera", ". : SceneCamera, Animator",
                ". SceneCamera.m_camera : Camera, CameraAniCallBack",
                ". SceneCamera.m_sceneCamera : Camera",
            },
            new[]
            {
                "MainController", ". : MainController",
                ". MainController.UI_Camera : Camera, InstanceSceneLoader",
                ". MainController.UI_CanvasCamera : Camera",
            },
            new[] { "SceneInit", ". : SceneInit" },
            new[] { "SCR_InstanceScene", ". : SCR_InstanceScene" },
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
            foreach (string[] root in roots)
            {
                string[] lines = new string[root.Length - 1];
                Array.Copy(root, 1, lines, 0, lines.Length);
                GameObject go = EngineLoop.BuildObject(root[0], lines);
                if (go.name == "ApplicationEntry")
                {
                    GiveSettings(go, settingsPath);
                }
                result.Add(go);
            }
            return result;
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
