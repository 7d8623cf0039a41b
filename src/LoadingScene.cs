/*
 * Switches scenes behind a loading panel with a progress bar, a random background and a random
 * notice text. LoadScene and LoadInstanceScene record the target in static fields and create the
 * PRE_LoadingPanel UI object. This component's Start, for a real load, or its Update, once
 * progress reaches 1 otherwise, runs LoadTargetScene. LoadTargetScene loads the target additively,
 * or as a single scene after login, makes it active and unloads the earlier scenes kept in a
 * static name list. Update moves the bar toward m_fProgressTar and, once a real load reaches 1,
 * destroys the panel and runs the finishing step. The state is static, so it carries from one
 * panel instance to the next.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class LoadingScene : MonoBehaviour
{
    public static bool m_bContinueLoading = false;
    /// <summary>
    /// 当前需要加载的场景.
    /// </summary>
    public static string _sceneName = string.Empty;
    /// <summary>
    /// Set by LoadScene and cleared at the end of LoadTargetScene; when true, MainInterface is
    /// loaded in Single mode, which replaces every open scene.
    /// </summary>
    private static bool ms_bIsLogin = false;
    /// <summary>
    /// lastcherected scene for unload memory
    /// </summary>
    private static string ms_sLastsceneName = string.Empty;
    /// <summary>
    /// Also set by LoadScene but cleared only in OnDestroy, so it still holds for OnLoadingFinish,
    /// which Update calls in the same frame as Destroy.
    /// </summary>
    private static bool m_bIsRealLogin = false;
    /// <summary>
    /// Names of additively loaded scenes not yet unloaded; entries stay unique because
    /// AddSceneToListSceneName checks Contains and ClearSceneNameList leaves a single name.
    /// </summary>
    private static System.Collections.Generic.List<string> ms_lstSceneName = new System.Collections.Generic.List<string>();
    public GameObject LoadingPanel;
    public static float m_fProgress;                                        //当前进度.
    public static float m_fProgressTar;                                     //目标进度.
    public Image _sprite;
    public Image m_NoticeBg;                  //提示文字的背景
    public Text m_NoticeTxt;                  //提示文字
    public Image m_PanelBg;                   //背景图片
    public Text m_RemindText;                 //底部切页提示文字
    public GameObject[] m_Loading;

    private bool _bStartLoad;
    private static bool _bRealLoad;                  //是否是真正的加载(是否是在手机的Loading界面加载 IsDontDestroy used)
    private int _iFullWidth;
    /// <summary>
    /// The running async load, or null when there is none; Update reads its progress to drive the
    /// bar.
    /// </summary>
    private AsyncOperation _async;

    List<string> m_KeyID;

    void Awake()
    {
        StartCoroutine(ShowPanel());
        DontDestroyOnLoad(this);
        _async = null;
        _bStartLoad = false;
        m_fProgress = 0;
        m_fProgressTar = 0.01f;
        // The bar's design width is taken as 100%, then the bar starts empty at a fixed height of
        // 8; a 600-wide bar at progress 0.5 is drawn 300 wide.
        _iFullWidth = (int)(_sprite.rectTransform.sizeDelta.x);
        _sprite.rectTransform.sizeDelta = new Vector2(0, 8);
        SetRandomBG();
    }

    void Start()
    {
        m_KeyID = new List<string>(ConfigData.GetValue("GameNotice_Client").m_Data.Keys);
        // Random.Range with int bounds excludes the upper bound, so the index runs from 1 to Count
        // - 1 and the first key is never picked.
        string sKey = m_KeyID[Random.Range(1, m_KeyID.Count)];
        m_NoticeTxt.text = ConfigData.GetValue("GameNotice_Client", sKey, "NoticeTxt");

        // A real load starts at once; otherwise Update starts it after progress reaches 1.
        if (_bRealLoad)
            StartCoroutine(LoadTargetScene());
    }

    private void SetRandomBG()//进度条的背景根据是否在主界面显示不同的图片
    {
        if (!SceneBase.m_bBattleShow && _sceneName != "MainInterface" && !m_bIsRealLogin)
        {
            // Gives an int from 1 to 4, so the sprite names run from Loading/Card001 to
            // Loading/Card004.
            int iRandomNum = Random.Range(1, 5);             //取几种图
            string sName = string.Format("Loading/Card00" + iRandomNum);

            m_PanelBg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(sName);
        }
    }
    #region 切场景
    /// <summary>
    /// 添加到场景集合
    /// </summary>
    /// <param name="sSceneName"></param>
    public static void AddSceneToListSceneName(string sSceneName)
    {
        if (!ms_lstSceneName.Contains(sSceneName)) ms_lstSceneName.Add(sSceneName);
    }
    /// <summary>
    /// 集合中清除当前场景以外的场景信息
    /// </summary>
    /// <param name="sSceneName"></param>
    private static void ClearSceneNameList(string sSceneName)
    {
        ms_lstSceneName.Clear();
        ms_lstSceneName.Add(sSceneName);
    }
    /// <summary>
    /// Load一个新的scene.
    /// </summary>
    /// <param name="sSceneName"></param>
    public static void LoadScene(string sSceneName, bool bRealLoad = false, bool bIsLogin = false)
    {
        // Asking again for the current target does nothing; LoadInstanceScene and ToLoginScene
        // also set _sceneName, so their targets are blocked here too.
        if (_sceneName == sSceneName) return;
        _sceneName = sSceneName;
        _bRealLoad = bRealLoad;
        ms_bIsLogin = bIsLogin;
        m_bIsRealLogin = bIsLogin;
        if (_sceneName == "MainInterface") { CSTimeScaleMgr.f_instance.SetTimeScale(1.0f); }
        // Going to MainInterface or LoginScene outside login only raises the shade and creates no
        // loading panel here.
        if (!ms_bIsLogin && (_sceneName == "MainInterface" || _sceneName == "LoginScene"))
        {
            SCR_MainInterfaceShade.f_instance.IsShowShade(true, 0.5f);
            return;
        }
        if (ms_bIsLogin)
        {
            loadingScene();
        }
        else
        {
            loadingScene();
        }
    }
    public static void loadingScene()
    {
        // Creates the panel object at the zero position; the music is changed only for a login
        // load.
        Assets.Code.Load.CSPrefabMgr.f_instance.CreateUIGameObject("PRE_LoadingPanel", Vector2.zero);

        if (ms_bIsLogin) AudioHelper.GetInst().ChangeMusic(0, 0, null);
    }
    /// <summary>
    /// mainint ui sceneobj -> loadscene name
    /// </summary>
    /// <param name="scenekind"></param>
    public static void LoadInstanceScene(EnumSceneKind scenekind)
    {
        // Any other kind keeps whatever SceneInit.m_sceneObjName already holds as the Scene_Common
        // row key.
        if (scenekind == EnumSceneKind.PVP)
        {
            SceneInit.m_sceneObjName = "1001";
        }
        if (scenekind == EnumSceneKind.EBF)
        {
            SceneInit.m_sceneObjName = "1001";
        }
        ConfigRow row = ConfigData.GetValue("Scene_Common", SceneInit.m_sceneObjName);
        string sSceneName = row.GetValue("SceneName");
        _sceneName = sSceneName;
        // As a real load, Start runs LoadTargetScene at once; ms_bIsLogin is left as it was and
        // the same-name check of LoadScene is not applied.
        _bRealLoad = true;
        MainController.m_EnumSceneKind = scenekind;

        loadingScene();
    }

    public static void ToLoginScene()
    {
        string sSceneName = "LoginExScene";
        if (_sceneName == sSceneName) return;
        _sceneName = sSceneName;
        // LoadScene here uses Single mode, which replaces every open scene, so the list is first
        // reset to this one name.
        ClearSceneNameList(_sceneName);
        UnityEngine.SceneManagement.SceneManager.LoadScene(_sceneName);
        if (Assets.Code.Framework.SCR_GameMain.m_bIsOpenAccount)
        {
            if (SCR_AccountPanel.f_instance != null)
            {
                SCR_AccountPanel.f_instance.SetAccountPanel(true);
            }
        }
    }

    /// <summary>
    /// To load target scene by async.
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadTargetScene()
    {
        // Raised for the load; Update sets it back to 30 when a real load finishes.
        Application.targetFrameRate = 100000;

        bool bIsMainInterface = false;

        if ("MainInterface" == _sceneName)
        {
            // Turn off area effect scene audio
            Assets.Code.Sound.CSAudioMgr.RemoveSceneAudio();

            bIsMainInterface = true;
            if (ms_bIsLogin)
            {
                ClearSceneNameList(_sceneName);
                // The Single load closes every other scene, which is why the list was reset to
                // this one name just before.
                _async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(_sceneName, UnityEngine.SceneManagement.LoadSceneMode.Single);
            }
            else
            {
                if (!string.IsNullOrEmpty(ms_sLastsceneName))
                {
                    // MainInterface is not loaded again, only made active, because the unload
                    // loops keep it open.
                    UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName(_sceneName));
                    // Walks backward so removing the current entry does not shift entries still to
                    // be visited; MainInterface and ShowHeroScene stay, every other listed scene
                    // is unloaded.
                    for (int i = ms_lstSceneName.Count - 1; i >= 0; i--)
                    {
                        if (ms_lstSceneName[i] != "MainInterface" && ms_lstSceneName[i] != "ShowHeroScene")
                        {
                            UnityEngine.SceneManagement.SceneManager.UnloadScene(ms_lstSceneName[i]);
                            ms_lstSceneName.Remove(ms_lstSceneName[i]);
                        }

                    }
                }
                _async = null;
                // Any value of 1 or more makes Update finish the real load on its next frame.
                m_fProgress = 1.1f;
            }
        }
        else if (!SceneBase.m_bBattleShowEnd && _sceneName == "LoginScene")
        {
            // m_bBattleShowEndRun later makes Update call FristLoginHeroRun instead of
            // OnLoadingFinish for MainInterface, and keeps the activity notice closed.
            SceneBase.m_bBattleShowEnd = true;
            SceneBase.m_bBattleShowEndRun = true;
            if (!string.IsNullOrEmpty(ms_sLastsceneName))
            {
                UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName(_sceneName));
                for (int i = ms_lstSceneName.Count - 1; i >= 0; i--)
                {
                    if (ms_lstSceneName[i] != "LoginScene")
                    {
                        UnityEngine.SceneManagement.SceneManager.UnloadScene(ms_lstSceneName[i]);
                        ms_lstSceneName.Remove(ms_lstSceneName[i]);
                    }

                }
            }
            _async = null;
            m_fProgress = 1.1f;
            // the login panel hidden for the prologue comes back with its music, and the SDK sign-in
            // that its start left out while the prologue was to play
            LoginPanel.GetInst().gameObject.SetActive(true);
            AudioHelper.GetInst().ChangeMusic(7, 0f, null, 1f, 0f, 1f);
            if (ApplicationEntry.eplatform != EPlatform.Xiaomi)
            {
                SCR_SDKToAndroid.GetInst().OnLogin();
            }
            SCR_MainInterfaceShade.f_instance.IsShowShade(false, 1f);
        }
        else if (SceneBase.m_bBattleShow)
        {
            // The battle show scene is loaded on top of the open scenes, and none is unloaded in
            // this branch.
            AddSceneToListSceneName(_sceneName);
            ms_sLastsceneName = _sceneName;
            SceneBase.m_bBattleShowEnd = false;
            _async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(_sceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
            LoginPanel.GetInst().gameObject.SetActive(false);

            // This waits for the additive load to finish before the new scene is made active.
            yield return _async;
            UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName(_sceneName));
        }
        else
        {
            AddSceneToListSceneName(_sceneName);
            ms_sLastsceneName = _sceneName;
            _async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(_sceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);

            yield return _async;
            UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName(_sceneName));
            // Once the new scene is active, every other listed scene except MainInterface and
            // ShowHeroScene is unloaded, walking backward for the same index reason.
            for (int i = ms_lstSceneName.Count - 1; i >= 0; i--)
            {
                if (ms_lstSceneName[i] != "MainInterface" && ms_lstSceneName[i] != "ShowHeroScene" && _sceneName != ms_lstSceneName[i])
                {
                    UnityEngine.SceneManagement.SceneManager.UnloadScene(ms_lstSceneName[i]);
                    ms_lstSceneName.Remove(ms_lstSceneName[i]);
                }

            }
        }
        // Both scene parents are shown only when the target is MainInterface and hidden for any
        // other target.
        CSSceneMgr.f_instance.ShowSceneParent(SceneParentType.eSPT_MainInterface, bIsMainInterface);
        CSSceneMgr.f_instance.ShowSceneParent(SceneParentType.eSPT_ShowHeroScene, bIsMainInterface);
        if (bIsMainInterface && !ms_bIsLogin)
        {
            MainSceneLoader.f_instance.ShowPanel();
            // The activity notice opens only outside login and outside the run after the prologue,
            // and only with a positive Activity lock state.
            if (Lock.CheckLockState((int)LockData.Activity) > 0 && !m_bIsRealLogin && _sceneName == "MainInterface" && !SceneBase.m_bBattleShowEndRun)
            {
                if (AnnouncementCDPanel.GetInst() != null) AnnouncementCDPanel.GetInst().ShowPanel();
            }
            MainScenePanel.GetInst()._ActivityBtn.gameObject.SetActive(Lock.CheckLockState((int)LockData.Event) > 0);
            SCR_MainInterfaceShade.f_instance.IsShowShade(false, 0.5f);
        }
        // ms_bIsLogin is only cleared here, and LoadInstanceScene never sets it, so without this
        // the flag would carry into that path.
        ms_bIsLogin = false;
        // After the login branch this waits for the Single load; in the other branches _async is
        // null or already done.
        yield return _async;
        if (Assets.Code.Framework.CSPhoneLevel.f_ePhoneLevel == Assets.Code.Framework.PhoneLevel.ePL_High && Assets.Code.Load.SCR_AsyncLoadUIMgr.f_instance != null) Assets.Code.Load.SCR_AsyncLoadUIMgr.f_instance.LoadSceneHero();
        // A real load leaves the panel alive so Update can finish the bar and destroy it.
        if (!_bRealLoad)
        {
            Destroy(gameObject);
        }

    }

    /// <summary>
    /// 销毁当前加载loading场景.
    /// </summary>
    void DestroyLoading()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// 更新.
    /// </summary>
    void Update()
    {
        // Async progress is scaled by 0.1, so a load at 0.5 sets the target to 0.05, shown as 5%.
        if (_async != null && _async.progress < 1.0f) m_fProgressTar = _async.progress * 0.1f;

        float fTmpProgress = m_fProgress;
        float fTmpTarProgress = m_fProgressTar;
        float fMax = 1;
        // A real load uses the bar to wait for completion; otherwise the bar fills first and
        // LoadTargetScene starts only when progress reaches 1.
        if (_bRealLoad)
        {
            if (fTmpProgress < fTmpTarProgress)
            {
                m_fProgress = m_fProgressTar;
                fTmpProgress = m_fProgress;
                _sprite.rectTransform.sizeDelta = new Vector2(fTmpProgress * _iFullWidth, 8f);
                // At exactly 1, adding 0.02 puts progress above the target, so the next frame
                // takes the finishing branch.
                if (fTmpProgress == fMax) m_fProgress += 0.02f;
            }
            else if (fTmpProgress >= fMax)
            {
                // Destroy takes effect at the end of the frame, so the rest of this branch still
                // runs with the static flags unchanged.
                Destroy(gameObject);
                Application.targetFrameRate = 30;
                if (SceneBase.m_bBattleShowEndRun && "MainInterface" == _sceneName)
                {
                    SceneBase.m_bBattleShowEndRun = false;
                    SCR_MainInterfaceShade.f_instance.FristLoginHeroRun();
                }
                else
                {
                    OnLoadingFinish();
                }
            }
            // The percentage is truncated, so 0.057 shows as 5%.
            m_RemindText.text = string.Format(ConfigData.GetStaticText("81028") + (int)(fTmpProgress * 100) + "%");
        }
        else
        {
            if (fTmpProgress < fMax)
            {
                m_fProgress = m_fProgressTar;
                fTmpProgress = m_fProgress;
                _sprite.rectTransform.sizeDelta = new Vector2(fTmpProgress * _iFullWidth, 8f);
            }
            else if (fTmpProgress >= fMax && !_bStartLoad)
            {
                _bStartLoad = true;
                StartCoroutine(LoadTargetScene());
            }
        }
    }

    void OnLoadingFinish()
    {
        if (!SceneBase.m_bBattleShowEndRun && "MainInterface" == _sceneName && m_bIsRealLogin)       // 在这里我们是把战斗界面和主界面同时显示的了，所以按顺序显示
        {
            // The limited offer opens only when the YewWu lock state is positive and
            // ApplicationEntry.bPay is true.
            if (Lock.CheckLockState((int)LockData.YewWu) > 0 && ApplicationEntry.bPay)
                MainScenePanel.GetInst().OnLimitedFun(null);
        }
    }

    /// <summary>
    /// 显示面板
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowPanel()
    {
        Vector3 initPosition = LoadingPanel.transform.localPosition;
        // The panel sits at y = 2000 for the first frame and moves to the origin after that frame
        // is drawn.
        LoadingPanel.transform.localPosition = new Vector3(initPosition.x, 2000, initPosition.z);
        yield return new WaitForEndOfFrame();
        LoadingPanel.transform.localPosition = Vector3.zero;
    }

    void OnDestroy()
    {
        // Clears the real-login flag so the next panel's SetRandomBG and OnLoadingFinish see it
        // only if LoadScene sets it again.
        m_bIsRealLogin = false;
    }
    #endregion
}
