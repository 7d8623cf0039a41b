/*
 * Starts one-time coroutine loads of UI panels and scene prefabs through CSPrefabMgr. Each load
 * has its own bool, so calls after the first do nothing. The hero-list load chains four loads,
 * each started from the previous one's callback, and only the last one invokes the callback stored
 * by LoadHeroList. The world-map load likewise triggers the award panel, and the recruit-award
 * load triggers the card item. Awake registers the instance, so f_instance stays null until a
 * component has awoken, and every coroutine here runs on that component's object.
 */
using UnityEngine;

namespace Assets.Code.Load
{
    class SCR_AsyncLoadUIMgr : MonoBehaviour
    {
        public SCR_AsyncLoadUIMgr()
        {
        }

        /// <summary>
        /// Returns the component that ran Awake most recently; a second component's Awake would
        /// replace the first.
        /// </summary>
        public static SCR_AsyncLoadUIMgr f_instance
        {
            get
            {
                return m_pAsyncLoadUIMgr;
            }
        }

        private void Awake()
        {
            m_pAsyncLoadUIMgr = this;
        }

        /// <summary>
        /// The flag is set before the chain starts, so a second call made while the chain is still
        /// loading is ignored and its callback is dropped, not queued.
        /// </summary>
        public void LoadHeroList(asyncCallback callback = null)
        {
            if (!m_bIsLoadHeroList)
            {
                m_bIsLoadHeroList = true;
                m_InitCallback = callback;
                StartCoroutine(Assets.Code.Load.CSPrefabMgr.f_instance.AsyncCreateUIGameObject(
                    "PRE_HeroListPanel", new Vector3(0f, 0f, 0f) , ShowHeroSceneLoader.f_instance.UILayer, loadHeroListPanelLater
                        , false));
            }
        }

        /// <summary>
        /// Runs a frame after PRE_HeroListPanel is created. It calls InitHeroList through
        /// HeroListPanel.GetInst() and then starts PRE_HeroListPanel2nd, stretched to fill the
        /// layer.
        /// </summary>
        private void loadHeroListPanelLater(GameObject go)
        {
            HeroListPanel.GetInst().basicPanel.InitHeroList();
            StartCoroutine(Assets.Code.Load.CSPrefabMgr.f_instance.AsyncCreateUIGameObject("PRE_HeroListPanel2nd", new Vector3(0f, 0f, 0f), ShowHeroSceneLoader.f_instance.UILayer, new asyncCallback(loadHeroListPanel2ndLater), true));
        }

        private void loadHeroListPanel2ndLater(GameObject go)
        {
            StartCoroutine(Assets.Code.Load.CSPrefabMgr.f_instance.AsyncCreateUIGameObject("HeroStaticPanel", new Vector3(0f, 0f, 0f), ShowHeroSceneLoader.f_instance.UILayer, new asyncCallback(loadHeroStaticPanelLater), false));
        }

        private void loadHeroStaticPanelLater(GameObject go)
        {
            StartCoroutine(Assets.Code.Load.CSPrefabMgr.f_instance.AsyncCreateUIGameObject("PostUpStarRect", new Vector3(0f, 0f, 0f), ShowHeroSceneLoader.f_instance.UILayer, new asyncCallback(loadPostUpStarRectLater), true));
        }

        /// <summary>
        /// End of the chain: m_InitCallback receives the PostUpStarRect instance, not the hero-list
        /// panel.
        /// </summary>
        private void loadPostUpStarRectLater(GameObject go)
        {
            if (m_InitCallback != null)
                m_InitCallback(go);
        }

        public void LoadCardItem()
        {
            if (!m_bIsLoadCardItem)
            {
                m_bIsLoadCardItem = true;
                // RecruitShowPanel.GetInst() is evaluated when this call is made, not when the
                // card finishes loading, so the delegate is bound to whichever instance existed at
                // that moment.
                StartCoroutine(Assets.Code.Load.CSPrefabMgr.f_instance.AsyncCreateGameObject("CardItem",
                    RecruitShowPanel.GetInst().CreateCardItemLater));
            }
        }

        public void LoadSceneHero()
        {
            if (!m_bIsLoadSceneHero)
            {
                m_bIsLoadSceneHero = true;
                StartCoroutine(Assets.Code.Load.CSPrefabMgr.f_instance.AsyncCreateGameObject("PRE_SceneHero",
                    Assets.Code.UI.Main.SCR_SceneHeroMgr.CallBack));
            }
        }

        public void LoadCapitalWarPanel()
        {
            if (!m_bIsLoadCapitalWarPanel)
            {
                m_bIsLoadCapitalWarPanel = true;
                StartCoroutine(Assets.Code.Load.CSPrefabMgr.f_instance.AsyncCreateUIGameObject(
                    "CapitalWarPanel", new Vector3(0f, 0f, -3000f), MainSceneLoader.f_instance._uiLayerB));
            }
        }

        public void LoadWorldMap()
        {
            if (!m_bIsLoadWorldMap)
            {
                m_bIsLoadWorldMap = true;
                StartCoroutine(Assets.Code.Load.CSPrefabMgr.f_instance.AsyncCreateUIGameObject(
                    "PRE_ChapterPanel", new Vector3(0f, 0f, -2100f), MainSceneLoader.f_instance._uiLayerB, LoadWorldMaplatter));
            }
        }

        /// <summary>
        /// LoadAwardPanel has its own flag, so reloading the world map can add at most one award
        /// panel overall.
        /// </summary>
        private void LoadWorldMaplatter(GameObject obj)
        {
            LoadAwardPanel();
        }

        public void LoadNoLegionPanel()
        {
            if (!m_bIsNoLegionPanel)
            {
                m_bIsNoLegionPanel = true;
                StartCoroutine(Assets.Code.Load.CSPrefabMgr.f_instance.AsyncCreateUIGameObject(
                    "NoLegionPanel", new Vector3(0f, 0f, -2100f), MainSceneLoader.f_instance._uiLayerB));
            }
        }

        public void LoadLegionPanel()
        {
            if (!m_bIsLoadLegionPanel)
            {
                m_bIsLoadLegionPanel = true;
                StartCoroutine(Assets.Code.Load.CSPrefabMgr.f_instance.AsyncCreateUIGameObject(
                    "LegionPanel", new Vector3(0f, 0f, -2100f), MainSceneLoader.f_instance._uiLayerB));
            }
        }

        public void LoadRecruitAwardPanel()
        {
            if (!m_bIsRecruitAwardPanel)
            {
                m_bIsRecruitAwardPanel = true;
                StartCoroutine(Assets.Code.Load.CSPrefabMgr.f_instance.AsyncCreateUIGameObject(
                    "RecruitAwardPanel", new Vector3(0f, 0f, -0f), MainSceneLoader.f_instance._uiLayerB, LoadRecruitAwardPanelLatter));
            }
        }

        /// <summary>
        /// Loaded with isAdapt false, so the offsets are zeroed here to stretch the panel while
        /// keeping the (0,0) position from the load; then the one-time CardItem load starts.
        /// </summary>
        private void LoadRecruitAwardPanelLatter(GameObject go)
        {
            go.transform.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            go.transform.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            f_instance.LoadCardItem();
        }

        public void LoadMainSceneEffect()
        {
            if (!m_bIsLoadMainSceneEffect)
            {
                m_bIsLoadMainSceneEffect = true;
                StartCoroutine(Assets.Code.Load.CSPrefabMgr.f_instance.AsyncCreateGameObject("PRE_MainSceneEffect",
                    LoadMainSceneEffectLatter));
            }
        }

        /// <summary>
        /// Parents the effect under MainHeroListScene's _goSceneHero and resets scale, position and
        /// rotation, so the effect follows that object.
        /// </summary>
        private void LoadMainSceneEffectLatter(GameObject go)
        {
            go.transform.SetParent(MainHeroListScene.f_instance._goSceneHero.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
        }

        private void LoadAwardPanel()
        {
            if (!m_bIsLoadAwardPanel)
            {
                m_bIsLoadAwardPanel = true;
                StartCoroutine(Assets.Code.Load.CSPrefabMgr.f_instance.AsyncCreateUIGameObject(
                    "AwardPanel", new Vector3(0f, 0f, -3000f), MainSceneLoader.f_instance._uiLayerB));
            }
        }

        /// <summary>
        /// Kept from LoadHeroList until the last link of its chain. The guard flag stops any later
        /// call from overwriting it.
        /// </summary>
        private asyncCallback m_InitCallback;
        private static SCR_AsyncLoadUIMgr m_pAsyncLoadUIMgr;

        /// <summary>
        /// One flag per load. Each is set before its coroutine starts and no member here clears it,
        /// so each asset is requested at most once per component lifetime.
        /// </summary>
        private bool m_bIsLoadHeroList;
        private bool m_bIsLoadCardItem;
        private bool m_bIsLoadCapitalWarPanel;
        private bool m_bIsLoadWorldMap;
        private bool m_bIsNoLegionPanel;
        private bool m_bIsLoadLegionPanel;
        private bool m_bIsRecruitAwardPanel;
        private bool m_bIsLoadSceneHero;
        private bool m_bIsLoadMainSceneEffect;
        private bool m_bIsLoadAwardPanel;

        private static asyncCallback jo;
    }
}
