/*
 * The scene-level hub for a battle. Awake stores the scene camera, its parent's Animator and its
 * CameraAniCallBack in static fields, and resets the pause, game-over and auto-fight flags. It
 * also adds the skill, trigger and pool components to its own object. Other code reads these
 * statics without needing a reference to this object. ClearSceneData and ExitScene reset per-scene
 * data and load the next scene.
 */
using UnityEngine;
using Assets.Code.Sound;
using Assets.Code.Scene;
using Assets.Code.Framework;

public class MainController : MonoBehaviour
{
    //战斗技能处理
    static public SkillFunction skillFunction;
    //屏幕的相机，用于动画的时候控制远近
    static public SceneCamera sceneCamera;
    //主相机动画
    static public Animator ShakeCameraAni;

    /// <summary>
    /// Taken from the main camera in Awake, so that camera must carry a CameraAniCallBack.
    /// </summary>
    static public CameraAniCallBack m_CameraAniCallBack;
    //技能发生前动作的动画
    static public GameObject SkillEffect;
    //AI技能动作播放
    static public GameObject AIPlayer;
    //动态的Camera
    static public Camera Main_Camera;
    public Camera UI_Camera;
    public Camera UI_CanvasCamera;
    public GameObject HeadUIParent;

    public static bool bShowAllHeadUIText;
    //是否开启自动战斗
    public static bool bIsAutoFighting;
    public static bool bPauseGame;

    public static bool bShowDamageNum = true;
    //主角是否死亡
    public static bool bGameOver;


    //scene枚举,表示当前场景是pvp还是pve
    public static EnumSceneKind m_EnumSceneKind;

    private static MainController _inst;
    
    public static MainController f_instance
    {
        get { return _inst; }
    }

    void OnDestroy()
    {
        // Clears the listed scene references when this object is destroyed.
        HeadUIParent = null;
        SkillEffect = null;
        AIPlayer = null;
        UI_Camera = null;
        Main_Camera = null;
    }

    void Awake()
    {
        _inst = this;
        //scene
        Main_Camera = SceneCamera.ms_instance.m_camera;
        // The main camera must have a parent with an Animator, or this lookup returns null.
        ShakeCameraAni = Main_Camera.transform.parent.GetComponent<Animator>();
        sceneCamera = SceneCamera.ms_instance;
        m_CameraAniCallBack = Main_Camera.GetComponent<CameraAniCallBack>();
        bPauseGame = false;
        bGameOver = false;
        bIsAutoFighting = false;
        // SkillFunction is kept in a static field, while the other added components are only
        // attached to this object.
        skillFunction = gameObject.AddComponent<SkillFunction>();
        gameObject.AddComponent<SkillSort>();
        gameObject.AddComponent<SpecialSkillManage>();
        gameObject.AddComponent<TriggerManager>();
        gameObject.AddComponent<PoolHandler>();
    }

    public static void ClearSceneData()
    {
        CharacterInMap.ClearData();
        // The show flags are derived from the scene kind before it is reset to PVE, so this order
        // matters. For example, leaving a PVP scene sets IsShowPVP to true, and the next scene
        // then starts as PVE.
        MainSceneLoader.IsShowMap = m_EnumSceneKind == EnumSceneKind.PVE;
        MainSceneLoader.IsShowRecruit = false;
        MainSceneLoader.IsShowPVP = m_EnumSceneKind == EnumSceneKind.PVP;
        MainSceneLoader.IsShowEBI = m_EnumSceneKind == EnumSceneKind.EBF;//EBI
        MainSceneLoader.IsShowTower = m_EnumSceneKind == EnumSceneKind.FTG;//FTG
        MainSceneLoader.IsLinkFrom = EquipAcquire.ToAcqure;
        m_EnumSceneKind = EnumSceneKind.PVE;
    }

    public static void ExitScene()
    {
        ClearSceneData();
        // Goes to LoginScene while m_bBattleShowEnd is false, and to MainInterface otherwise.
        if (!SceneBase.m_bBattleShowEnd)
        {
            LoadingScene.LoadScene("LoginScene");
        }
        else
        {
            LoadingScene.LoadScene("MainInterface");
        }
    }


}
