/*
 * Runs the hero skill close-up as a small state machine on AniState. RePlay pauses time, turns off
 * the scene camera and starts the hero's clip, moving from Move to PauseSpeed. RecoverSpeed
 * resumes time and moves to RecoverSpeed. SkillEnd restores the camera size, hides the plan
 * objects and returns to None. Each step acts only in the state the previous one left.
 * SkillBeBreak and StopCameraAni end the sequence early. SceneMove and SceneMoveEnd slide the
 * scene camera and set up the next hero wave.
 */
using UnityEngine;
using DG.Tweening;
using Assets.Code.Army;
using Assets.Code.Sound;
using Assets.Code.Sound;
using Assets.Code.Framework;
/// <summary>
/// 摄像机控制动作的回调
/// </summary>
public class CameraAniCallBack : MonoBehaviour
{
    private enum AniState
    {
        None,
        Move,
        PauseSpeed,
        RecoverSpeed
    }

    public Animator m_animator;

    public bool m_bActive;

    public Camera m_camera;

    FightBase _hero;

    AniState _State;

    bool _bFinish;

    float _cameraSize;

    /// <summary>
    /// -100 is the reset value; SkillEnd puts the field back to -100.
    /// </summary>
    private int m_iCullingMask = -100;

    public GameObject m_PlanObj1;
    public GameObject m_PlanObj2;
    public GameObject m_PlanObj3;
    public GameObject m_PlanObj4;

    void Awake()
    {
        _State = AniState.None;
        m_bActive = false;
        // The starting orthographic size is saved so SkillEnd, SkillBeBreak and StopCameraAni can
        // restore it. m_camera must be assigned before Awake runs.
        _cameraSize = m_camera.orthographicSize;
    }

    void Start()
    {
        // On any phone level other than high, the bloom effect on this object is turned off if it
        // is present and enabled.
        if (CSPhoneLevel.f_ePhoneLevel != PhoneLevel.ePL_High)
        {
            if (gameObject.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>() != null && gameObject.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled)//关闭镜头放大模糊效果
            {
                gameObject.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled = false;
            }
        }
    }

    public void RePlay(FightBase Hero,bool bIsMoveToSkillPos = false)
    {
        // Does nothing for a null hero or a hero whose HP is 0 or less.
        if (Hero == null||Hero.m_CharData.m_fCurHp <= 0)
        {
            return;
        }
        m_animator.enabled = false;
        m_bActive = true;
        //暂停游戏
        CSTimeScaleMgr.f_instance.IsPauseTime(true);
        _hero = Hero;
        _State = AniState.Move;
        //关闭主相机
        MainController.sceneCamera.enabled = false;
        MoveToHeroEnd();
    }

    void MoveToHeroEnd()
    {
        if (_State == AniState.Move)
        {
            _bFinish = false;
            //动作镜头事件
            int iCharID = _hero.m_CharData.m_iCharID;
            m_animator.enabled = true;
            //程序来控制camera的起始位置
            SceneButton.f_instance.PlayUIAni();
            if (Assets.Code.Framework.SCR_GameMain.f_eLanguage == Language.EN)
            {
                // The clip is named after the character ID, with "_En" added for English. For
                // example, ID 12 plays "12_En", and in other languages plain "12".
                m_animator.Play(iCharID + "_En", 0, 0);
            }
            else
            {
                m_animator.Play(iCharID + "", 0, 0);
            }
            // Unscaled time lets the close-up clip play while game time is paused. Only HP
            // strictly below 0 calls SkillBeBreak; at exactly 0 the state stays Move.
            if (_hero != null && _hero.m_CharData.m_fCurHp > 0)
            {
                m_animator.updateMode = AnimatorUpdateMode.UnscaledTime;

                _hero.m_EffectData.PauseInScale(false);

                _State = AniState.PauseSpeed;

            }
            else
                if (_hero.m_CharData.m_fCurHp < 0f)
                {
                    SkillBeBreak(_hero);
                }
        }
    }
    /// <summary>
    /// 场景移动
    /// </summary>
    public void SceneMove()
    {
        CSAudioMgr.PlaySceneAudio(108);
        // Moves the scene camera over one second and then calls SceneMoveEnd.
        MainController.sceneCamera.transform.DOLocalMove(new Vector3(75.5f,0f,0f),1f).OnComplete(this.SceneMoveEnd);//1秒
    }

    public void SceneMoveEnd()
    {
        // Resets the battle flags, then spawns and positions the next heroes and re-initialises
        // the triggers. The current scene time is stored as the end time of the previous battle.
        SceneBase.m_bIsDestroyBullet = false;
        SceneInit.GetInst()._sceneBase.SetHeroEnemy();
        SceneInit.GetInst()._sceneBase.UpdateHeroPos(false, Enum_EntitySide.Mine);
        SceneInit.GetInst()._sceneBase.BornNextHero();
        TriggerManager.GetInst().init();
        SceneInit.GetInst()._sceneBase.m_uPreBattleEndTime = (SceneTime.GetInst()).uCurTime;          //记录战斗结束时间
        SceneBase.m_bIsChangeBattle = false;
        SceneButton.f_instance.ChangeBattleProgressTxt();
    }
    /// <summary>
    /// 暂停速度
    /// </summary>
    public void PauseSpeed()
    {
    }

    /// <summary>
    /// 恢复速度，
    /// 需要回归的步骤：
    /// </summary>
    public void RecoverSpeed()
    {
        // Acts only once per sequence: after it sets RecoverSpeed, further calls do nothing.
        if (_State == AniState.PauseSpeed)
        {
            //恢复英雄动画速度
            _hero.m_Animator.updateMode = AnimatorUpdateMode.Normal;
            //恢复预制速度
            m_animator.updateMode = AnimatorUpdateMode.Normal;
            //恢复游戏速度
            CSTimeScaleMgr.f_instance.IsPauseTime(false);

            m_bActive = false;
            _hero.m_EffectData.PauseInScale(true);
            _State = AniState.RecoverSpeed;

            //休息时间刷新
            SkillSort.GetInst().SkillRemove(_hero);
        }
    }
    /// <summary>
    /// 改变时间速度
    /// </summary>
    /// <param name="time"></param>
    public void ChangeTime(float time)
    {

        CSTimeScaleMgr.f_instance.SetTimeScale(time);


    }

    public void ShowBlood()
    {
    }

    public void SkillEnd()
    {
        // Returns early unless RecoverSpeed has been reached and the game is not over.
        if (_State != AniState.RecoverSpeed || MainController.bGameOver)
        {
            return;
        }

        if (m_iCullingMask != -100)
        {
            m_iCullingMask = -100;
        }
        //隐藏预制
        m_animator.enabled = false;
        //恢复摄像机size
        m_camera.orthographicSize = _cameraSize;
        _hero.m_Animator.updateMode = AnimatorUpdateMode.Normal;

        _State = AniState.None;
        if (m_PlanObj1 != null)
        {
            m_PlanObj1.SetActive(false);
        }

        if (m_PlanObj2 != null)
        {
            m_PlanObj2.SetActive(false);
        }

        if (m_PlanObj3 != null)
        {
            m_PlanObj3.SetActive(false);
        }

        if (m_PlanObj4 != null)
        {
            m_PlanObj4.SetActive(false);
        }
    }
    /// <summary>
    /// Sets the state straight to None, so any later RecoverSpeed or SkillEnd call for this
    /// sequence does nothing.
    /// </summary>
    public void SkillBeBreak(FightBase fight)
    {
        m_bActive = false;
        fight.m_Animator.updateMode = AnimatorUpdateMode.Normal;
        SkillSort.GetInst().SkillBeBreak(fight);
        _State = AniState.None;
        m_animator.enabled = false;
        //恢复游戏速度
        CSTimeScaleMgr.f_instance.IsPauseTime(false);
        m_camera.orthographicSize = _cameraSize;


        if (m_PlanObj1 != null)
        {
            m_PlanObj1.SetActive(false);
        }

        if (m_PlanObj2 != null)
        {
            m_PlanObj2.SetActive(false);
        }

        if (m_PlanObj3 != null)
        {
            m_PlanObj3.SetActive(false);
        }

        if (m_PlanObj4 != null)
        {
            m_PlanObj4.SetActive(false);
        }
    }

    public void StopCameraAni()
    {
        // Unlike SkillBeBreak, this leaves _State, m_bActive and the hero's animator mode
        // unchanged.
        StopAllCoroutines();
        _stopCameraAni();
    }

    private void _stopCameraAni()
    {
            //隐藏预制
            m_animator.enabled = false;
            //恢复游戏速度
            CSTimeScaleMgr.f_instance.IsPauseTime(false);
            //恢复摄像机size
            m_camera.orthographicSize = _cameraSize;


            if (m_PlanObj1 != null)
            {
                m_PlanObj1.SetActive(false);
            }

            if (m_PlanObj2 != null)
            {
                m_PlanObj2.SetActive(false);
            }

            if (m_PlanObj3 != null)
            {
                m_PlanObj3.SetActive(false);
            }

            if (m_PlanObj4 != null)
            {
                m_PlanObj4.SetActive(false);
            }
    }
}
