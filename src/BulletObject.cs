/*
 * Moves a pooled projectile toward a target's spine bone each frame and applies the skill effect
 * when it arrives. InitBullet stores the skill, attacker, target and speed, then starts the
 * BulletFly coroutine, which steers the bullet and calls the shared effect calculator once. If the
 * skill has a TriggerTimeID above zero, the bullet keeps flying straight on for 0.2 seconds before
 * returning to the pool; otherwise it returns at once. DesBullet ends the loop through bFly and
 * despawns the transform only while the pool still lists it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 子弹类，由于技能投射物对象
/// </summary>
public class BulletObject : MonoBehaviour
{
    public BulletObject()
    {
    }

    private SkillEffectCalc skillEffectCalc = SkillEffectCalc.GetInst();
    FightBase _target;
    FightBase objActivity;
    Transform _transform;
    SkillInfo skillInfo;
    bool bFly;
    bool _bMain;
    /// <summary>
    /// Set to the starting gap when flight begins and not updated inside the loop, so the arrival
    /// test compares each frame against that first distance.
    /// </summary>
    float _fLastDistance;
    float _fSpeed;
    void Awake()
    {
        _transform = transform;
    }

    /// <summary>
    /// 显示子弹效果
    /// </summary>
    /// <param name="bMain">是否为主技能</param>
    /// <param name="info">技能数据</param>
    /// <param name="objActivity">攻击者对象</param>
    /// <param name="objAim">目标对象</param>
    /// <param name="fSpeed">子弹速度</param>
    public void InitBullet(bool bMain, SkillInfo info, FightBase objActivity, FightBase objAim, float fSpeed)
    {
        skillInfo = info;
        _bMain = bMain;
        this.objActivity = objActivity;
        _target = objAim;
        // A reused pooled bullet must start with bFly true, or the coroutine loop would exit
        // immediately.
        bFly = true;
        _fLastDistance = 0;
        _fSpeed = fSpeed;

        StartCoroutine(BulletFly(objAim));
    }

    void DesBullet()
    {
        bFly = false;
        // The pool check keeps a second DesBullet call from despawning a transform already
        // returned.
        if (PoolHandler.GetInst().spawnPool.IsSpawned(_transform))
        {
            PoolHandler.GetInst().spawnPool.Despawn(_transform);
        }
    }

    IEnumerator BulletFly(FightBase objAim)
    {
        // Without a target or its spine bone there is nothing to aim at, so the bullet is returned
        // before any movement.
        if (objAim == null || objAim.m_BoneInfo.BipSpine1 == null)
        {
            DesBullet();
            yield break;
        }

        DateTime startTime = DateTime.Now;
        bool bCalc = false;
        _fLastDistance = Vector3.Distance(_transform.position, objAim.m_BoneInfo.BipSpine1.position);
        Vector3 firstPosition = _transform.position;
        while (bFly)
        {
            if (objAim == null || objAim.m_CharData.m_fCurHp <= 0 || objAim.m_CharData.m_enumState == Enum_CharState.Dead || objAim.m_CharData.m_enumState == Enum_CharState.Corpse)
            {
                DesBullet();
                bFly = false;
                break;
            }
            if (objAim.m_BoneInfo.BipSpine1 == null)
            {
                Debug.Log(objAim.name);
                DesBullet();
                break;
            }
            Vector3 targetPos = objAim.m_BoneInfo.BipSpine1.position;
            // Steering happens only before the hit; afterwards the bullet keeps the outward
            // heading set below.
            if (!bCalc)
            {
                _transform.LookAt(targetPos);
            }
            float currentDist = Vector3.Distance(_transform.position, targetPos);
            // Counts as a hit when within 0.1 units or farther than the starting gap. For example,
            // start 5, target walks away to 5.3: hit.
            if (currentDist < 0.1f || _fLastDistance < currentDist)
            {
                if (!bCalc)
                {
                    // bCalc stays false only without lingering damage, and that branch leaves the
                    // loop, so the effect is applied once per flight.
                    skillEffectCalc.CalcByParam(_bMain, skillInfo, _target, objActivity, true, 1f);
                    if (skillInfo.TriggerTimeID > 0)
                    {//如果这个子弹有持续伤害
                        bCalc = true;
                        startTime = DateTime.Now;
                        // Aims at a point 100 units past the bullet along the launch-to-here
                        // direction, so it continues straight through the target.
                        Vector3 skyPosition = (_transform.position - firstPosition).normalized * 100 + _transform.position;
                        _transform.LookAt(skyPosition);
                    }
                    else
                    {
                        DesBullet();
                        bFly = false;
                        break;
                    }

                }
            }
            if (bCalc)
            {//计算这个技能有持续伤害
                DateTime currTime = DateTime.Now;
                if ((currTime - startTime).TotalSeconds >= 0.2f)//如果飞出0.2秒之后还在飞，销毁
                {
                    DesBullet();
                    bFly = false;
                    break;
                }
                _transform.Translate(Vector3.forward * _fSpeed * Time.deltaTime);
            }
            else
            {
                // The step is clamped to the remaining gap: speed 20 and deltaTime 0.05 give 1
                // unit, but with 0.4 left it moves only 0.4.
                _transform.Translate(Vector3.forward * Mathf.Min(_fSpeed * Time.deltaTime, currentDist));
            }
            yield return null;
        }
    }	
}
