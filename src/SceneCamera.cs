/*
 * Drives the battle camera. Once SetCamereFollow supplies a target, Update moves the camera each
 * frame to the target position plus m_vecOffset. That position is clamped to the rectangle given
 * to InitDate, unless the camera is following a skill. The class also plays the battle-start
 * animator clips and exposes itself through the static ms_instance set in Awake.
 */
using UnityEngine;
public class SceneCamera : MonoBehaviour
{
    public static SceneCamera ms_instance = null;
    public Transform m_tTarget = null;
    public Animator _animator=null;
    public Vector3 m_vecOffset = new Vector3(0f, 26.5f, -30.5f);
    public Camera m_camera;
    public Camera m_sceneCamera;
    private Vector3 _vector = Vector3.zero;
    private bool m_bSkillFollow;
    private Transform _transform;
    private float _fXleft, _fXright, _fYup, _fYdown;
    private bool _bFinish;
    void Awake()
    {
        ms_instance = this;
    }
    void Start()
    {
        _transform = gameObject.transform;
        // The object is hidden at start and shown again about 0.01 seconds later by Active through
        // Invoke.
        gameObject.SetActive(false);
        Invoke("Active", 0.01f);
    }
    //播放战斗开始动画
    public void PlayBattleStart(bool bShowBoss)
    {
        _animator.enabled = true;
       if (!bShowBoss)
       {
           // Layer -1 with normalized time 0 restarts the state from its beginning, even if it is
           // already playing.
           _animator.Play("BattleStart", -1, 0);
       }
       else
       {
           // In the boss intro the damage number pool is hidden before the clip starts.
           SCR_GameObjectPool.f_pUIDamageNumPool.gameObject.SetActive(false);
           _animator.Play("BossBattleStart", -1, 0);
       }
    }
    private void Active()
    {
        gameObject.SetActive(true);
    }
    void Update()
    {
        // Following only runs once _bFinish is set by SetCamereFollow.
        if (_bFinish)
        {
            MoveCamera();
        }
    }
    void MoveCamera()
    {
        // Without a target, the AI player's transform is taken as the target, and the camera first
        // moves on the next frame.
        if (null != m_tTarget)
            _transform.position = m_bSkillFollow ? m_tTarget.transform.position + m_vecOffset :
                CheckEdge(m_tTarget.transform.position + m_vecOffset);
        else
            if (MainController.AIPlayer)
                m_tTarget = MainController.AIPlayer.transform;
    }

    public void SetCamereFollow(Transform Player, bool bSkillFollow)
    {
        m_tTarget = Player;
        m_bSkillFollow = bSkillFollow;
        _bFinish = true;
       enabled = true;

    }
    public void GameOverSetCameraPos()
    {
    }
    /// <summary>
    /// Clamps x to _fXleft.._fXright and z to _fYdown.._fYup, keeping y unchanged. Example: with
    /// bounds -10/10 in x and -5/20 in z, the point (15, 26.5, 30) matches the right-and-above case
    /// and returns (10, 26.5, 20).
    /// </summary>
    public Vector3 CheckEdge(Vector3 Point)
    {
        if(Point.x >= _fXleft && Point.x <= _fXright && Point.z > _fYdown && Point.z < _fYup)
        {
            return new Vector3(Point.x, Point.y, Point.z);
        }
        if(Point.x <= _fXleft && Point.z > _fYdown && Point.z < _fYup)
        {
            return new Vector3(_fXleft, Point.y, Point.z);
        }
        if (Point.x <= _fXleft && Point.z <= _fYdown)
        {
            return new Vector3(_fXleft, Point.y, _fYdown);
        }
        if (_fXleft < Point.x && Point.x <  _fXright && Point.z < _fYdown)
        {
            return new Vector3(Point.x, Point.y, _fYdown);
        }
        if (Point.x > _fXright && Point.z < _fYdown)
        {
            return new Vector3(_fXright, Point.y, _fYdown);
        }
        if (Point.x > _fXright && Point.z > _fYdown && Point.z < _fYup)
        {
            return new Vector3(_fXright,Point.y, Point.z);
        }
        if (Point.x > _fXright && Point.z > _fYup)
        {
            return new Vector3(_fXright,Point.y, _fYup);
        }
        if (Point.x < _fXright && Point.x >  _fXleft && Point.z > _fYup)
        {
            return new Vector3(Point.x, Point.y,_fYup);
        }
        if (Point.x < _fXleft && Point.z > _fYup)
        {
            return new Vector3(_fXleft,Point.y, _fYup);
        }
        return m_vecOffset;

    }

    /// <summary>
    /// The up and down values bound the z axis in CheckEdge, not y.
    /// </summary>
    public void InitDate(float x_L,float x_R,float y_U ,float y_D )
    {
        _fXleft = x_L;
        _fXright = x_R;
        _fYup = y_U;
        _fYdown = y_D;
    }


}
