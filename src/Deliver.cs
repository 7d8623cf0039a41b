/*
 * Moves a pooled object toward a queue of targets, one at a time, and applies a skill to each on
 * contact. SetTarget must run first: it stores the caster, skill and pool, and cuts the target
 * list down to the skill's scope. Update then steers toward the front target, skipping dead ones,
 * until it is within 0.5 units. On each hit it applies the skill with a damage scale that changes
 * after every hit, and may spawn an effect and shake the camera. When the queue empties it reports
 * the skill ended to the caster and returns itself to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using ThinksquirrelSoftware.Utilities;

public class Deliver : MonoBehaviour
{
    private Transform _transform;
    private SkillInfo _mainSkillInfo;   //主技能
    private bool _bMain;
    private float _fLastDistance;
    private List<float> _listVal = new List<float>();
    /// <summary>
    /// Same list object the caller passed to SetTarget, so removals here also change the caller's
    /// list; index 0 is the current target.
    /// </summary>
    private List<FightBase> _listTarget;

    private FightBase _objActivity;
    private EntityDataBase _baseTarget;

    private float _speed = 5.0f;
    /// <summary>
    /// Multiplied by the skill's Param after each hit, so with Param "0.8" the hits use scales 1.0,
    /// 0.8 and 0.64.
    /// </summary>
    private float m_fDamageScale = 1.0f;

    PathologicalGames.SpawnPool m_spawnPool;

    string m_sEffectName;

    bool m_bShakeCamera;


    void Awake()
    {
        _transform = transform;
    }

    void Update()
    {
        if (_listTarget != null && _listTarget.Count > 0)
        {
            //if death ,next _listTarget.
            FightBase target = _listTarget[0];
            // At most one dead or corpse target is dropped per frame, and there is no movement on
            // that frame.
            if (target.m_CharData.m_enumState == Enum_CharState.Dead || target.m_CharData.m_enumState == Enum_CharState.Corpse)
            {
                _listTarget.Remove(target);
                if (_listTarget.Count == 0)
                {
                    _objActivity.m_StateHandler._animationCb.SkillEnded();
                }
                return;
            }

            var targetPos = _listTarget[0].transform.position;
            _transform.LookAt(targetPos);
            // Speed is in units per second, so at speed 5 and 60 frames per second it moves about
            // 0.083 units per frame.
            _transform.position += _transform.forward * _speed * Time.deltaTime;

            float dis = Vector3.Distance(_transform.position, targetPos);
            // A zero value marks the first frame after SetTarget, so it is seeded with the current
            // distance.
            if (_fLastDistance == 0.0f) { _fLastDistance = dis; }

            //object is nearly.
            if (dis < 0.5f)
            {
                //hit
                CharData _baseTarget = _listTarget[0].m_CharData;

                if (_baseTarget.m_enumState == Enum_CharState.Dead || _baseTarget.m_enumState == Enum_CharState.Corpse)
                {
                    _fLastDistance = dis;
                    return;
                }

                if (_baseTarget == null || _baseTarget.m_enumState == Enum_CharState.Dead || _baseTarget.m_enumState == Enum_CharState.Corpse || _baseTarget.m_enumState == Enum_CharState.ResumeHero
                    || (_mainSkillInfo.GoodOrNot == (int)Enum_SkillGoodOrBad.Neg && (_baseTarget.m_SkillParam.m_iDebuffEffectForbid == 1 || _baseTarget.m_SkillParam.m_iHurtForbid == 1)))
                {
                    //object has desoryed;
                    _listTarget.Remove(_listTarget[0]);
                    if (_listTarget.Count == 0)
                    {
                        _objActivity.m_StateHandler._animationCb.SkillEnded();
                    }
                    return;
                }

                // The current scale is used for this hit before it is updated for the next one.
                SkillEffectCalc.GetInst().CalcByParam(true, _mainSkillInfo, _listTarget[0], _objActivity, true, m_fDamageScale);
                m_fDamageScale *= float.Parse(_mainSkillInfo.Param);
                if (m_sEffectName != string.Empty)
                {
                    Transform effectObj = m_spawnPool.Spawn(m_sEffectName);
                    // The effect is placed under the object, at ground height y = 0.
                    effectObj.transform.position = new Vector3(this.transform.position.x, 0, this.transform.position.z); 
                    Assets.Code.Character.Data.SCR_EffectTime tm = effectObj.transform.GetComponent<Assets.Code.Character.Data.SCR_EffectTime>();
                    // Uses 6 seconds unless the effect has a timing component with a nonzero time.
                    float effectTime = 6.0f;
                    if(tm != null && tm.m_fEffectTime != 0.0f)
                    {
                                effectTime = tm.m_fEffectTime;
                    }        
                    m_spawnPool.Despawn(effectObj, effectTime);

                }
                // This does not start a new shake while one is already running.
                if (m_bShakeCamera && !CameraShake.isShaking)
                {
                    CameraShake.Shake();
                }
                //remove object
                _listTarget.Remove(_listTarget[0]);
                if (_listTarget.Count == 0)
                {
                    _objActivity.m_StateHandler._animationCb.SkillEnded();

                    //SelfRemove
                    m_spawnPool.Despawn(_transform);
                }
            }
            else
            {
                _fLastDistance = dis;
            }
        }
        else
        {
            // With no targets left, the object returns itself to the pool if it is still spawned,
            // for example after a dead target was removed or after an empty list was set.
            if(m_spawnPool!=null && m_spawnPool.IsSpawned(_transform))
            {
                m_spawnPool.Despawn(_transform);

            }
        }
    }


    public void SetTarget(bool bMain, FightBase objActivity, List<FightBase> targets, SkillInfo mainSkillInfo, float fSpeed, PathologicalGames.SpawnPool spawnPool, string sEffectName, bool bShakeCamera)
    {
        if (targets != null)
        {
            // A speed of zero keeps the previous speed, which starts at 5.
            if (fSpeed != 0.0f)
            {
                this._speed = fSpeed;
            }
            _fLastDistance = 0;
            _listVal.Clear();
            _objActivity = objActivity;
            _bMain = bMain;
            _listTarget = targets;
            int num = _listTarget.Count;
            // Keeps only the last EffectScop targets. For example, 5 targets with scope "3"
            // removes 2 from the front. If the scope is at least the count, num is zero or
            // negative and nothing is removed.
            num -= int.Parse(mainSkillInfo.EffectScop);
            for (int i = 0; i < num; i++)
            {
                _listTarget.RemoveAt(0);
            }
            _mainSkillInfo = mainSkillInfo;
            m_spawnPool = spawnPool;
            m_sEffectName = sEffectName;
            m_bShakeCamera = bShakeCamera;
            // Each cast starts at full scale.
            m_fDamageScale = 1.0f;
        }
        
    }

}
