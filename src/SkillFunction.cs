/*
 * Carries out the phases of a skill on FightBase units. OnSkillSingBegin starts a channel and
 * attaches the target marker to the attack target. OnSkillSingEnd must follow it because it reads
 * m_SingBeginTime; it then records the interval and switches to the cast animation and effect.
 * SkillBeBreak and SkillByGameOverBeBreak undo a skill when it is interrupted or the battle ends,
 * using the ShaderFicker coroutine for a red and white flash and MoveToScreen to park Official
 * units off screen. The remaining methods place Official units near the scene camera, test for
 * ground by raycast and find a dead General to revive.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// 技能真正生效方法
/// </summary>
public class SkillFunction : MonoBehaviour {
    //技能吟唱开始
    public void OnSkillSingBegin(FightBase fight)
    {
        fight.m_SingBeginTime = System.DateTime.Now;
        fight.m_bSingState = true;
        // The marker is parented to the target with zero local offset and identity rotation, so it
        // sits on the target and follows it.
        Transform tf = fight.m_EffectData.GetTargetExpole();
        tf.SetParent(fight.m_AttackTarget.m_Transform);
        tf.rotation = Quaternion.identity;

        tf.localPosition = Vector3.zero;
        tf.GetComponent<ParticleEffect>().UnPauseInScale();
    }

    //技能吟唱完成
    public void OnSkillSingEnd(FightBase fight, bool bFinish = false)
    {
        fight.m_bSingState = false;
        if (bFinish)
        {
            // A finished channel always counts as 5 seconds. An interrupted one uses wall-clock
            // time since OnSkillSingBegin, unaffected by Time.timeScale: begin at 10.0 s and end
            // at 12.5 s gives 2.5.
            fight.m_fIntervaltime = 5f;
        }
        else
        {
            System.DateTime v_SingEndTime = System.DateTime.Now;
            System.TimeSpan ts = v_SingEndTime - fight.m_SingBeginTime;
            fight.m_fIntervaltime = (float)ts.TotalSeconds;
        }

        // Plays Cast, then swaps effects in order: the sing effect is removed, the cast effect is
        // created, the target marker is removed, and the SubState parameter is set to Skill.
        fight.m_Animator.Play("Cast");
        fight.m_EffectData.RemoveSkillEffect();
        fight.m_EffectData.GetSkillCast();
        fight.m_EffectData.RemoveTargetExpole();

        fight.m_Animator.SetInteger("SubState", (int)EntityHandler.StateSubType.Skill);
    }

    //技能被打断状态
    public void SkillBeBreak(FightBase Fight)
    {
        // Releases the run lock that SkillMoveTo places on the target.
        if (Fight.m_AttackTarget != null)
            Fight.m_AttackTarget.m_CharData.m_SkillParam.m_iRunForbid = EntityHandler.RunSubType.None;

        Fight.m_StateInt = 0;
        // Hero sounds for this unit are identified by its GameObject's hash code.
        AudioManagerLogic.GetInst().StopSound(AudioManagerLogic.SoundType.HERO, false, true, Fight.gameObject.GetHashCode());
        
        //清空（新）技能效果
        Fight.m_EffectData.RemoveSkillEffect();

        Fight.m_HeroFightData.bBetray = false;

        // The camera break callback runs only for the player's own side, while the skill is in
        // Show status and camera animation is enabled.
        if (Fight.m_CharData.m_enumSide == Enum_EntitySide.Mine
            && Fight.GetSkillStatus() == FightEnum.ESkillPlayStatus.ESkillPlayStatus_Show
            && SceneInit.GetInst().BPlayCameraAni())
        {
            MainController.m_CameraAniCallBack.SkillBeBreak(Fight);
        }

        //当前技能被清空
        Fight.f_pSkillData = null;

        if(Fight.m_SkinMeshMat != null)
        {
            // The flash needs the skinned material, so units without one skip it.
            StartCoroutine(ShaderFicker(Fight));
        }

        //技能效果被打断
        Fight.ClearSkillEffect();
        //技能释放被打断（暂时用于目标树高亮）
        if (Fight.m_bCenter)
        {
            Fight.ShowSkillBeBreakEffect();
        }
    }

    //游戏结束被打断(触发一次)
    public void SkillByGameOverBeBreak(FightBase Fight, bool bNext = false)
    {
        if (Fight != null)
        {
            AudioManagerLogic.GetInst().StopSound(AudioManagerLogic.SoundType.HERO, false, true, Fight.gameObject.GetHashCode());
            
            // At game over, a unit with hp at or below 0 that is not yet Dead or Corpse is forced
            // into death; every other unit only has its skill state cleared.
            if (Fight.m_CharData.m_fCurHp <= 0 && Fight.m_CharData.m_enumState != Enum_CharState.Dead && Fight.m_CharData.m_enumState != Enum_CharState.Corpse)
            {
                Fight.m_CharData.m_enumState = Enum_CharState.Dead;
                Fight.m_StateHandler.OnDead(null, null, true);
            }
            else
            {
                //清空（新）技能效果
                Fight.m_EffectData.RemoveSkillEffect();

                Fight.m_HeroFightData.bBetray = false;

                //主将
                if (Fight.m_CharData.m_enumSubType == Enum_EntitySubType.Official)
                {
                    MoveToScreen(Fight);
                }

                // Tips and the camera callback are handled only while the game is not flagged over
                // and only for the player's own side in Show status.
                if (!MainController.bGameOver && Fight.m_CharData.m_enumSide == Enum_EntitySide.Mine
                    && Fight.GetSkillStatus() == FightEnum.ESkillPlayStatus.ESkillPlayStatus_Show
                    && SkillUITips.GetInst() != null)
                {
                    SkillUITips.GetInst().HideTips();
                    if (SceneInit.GetInst().BPlayCameraAni())
                    {
                        MainController.m_CameraAniCallBack.SkillBeBreak(Fight);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs on unscaled time, so it flashes even when time is paused. n goes from 1 to 8, toggling
    /// once the elapsed time exceeds 0.25, 0.5 … 2.0 s: odd steps are red and even steps white, so
    /// it ends white after about 2 seconds. At most one toggle happens per frame. Official units
    /// are held in the Dead animator state during the flash and then idled and moved off screen.
    /// Other units are idled first if they were doing or readying a skill.
    /// </summary>
    IEnumerator ShaderFicker(FightBase fight)
    {
        float deltatime = 0;
        int n = 1;
        if (fight.m_CharData.m_enumSubType == Enum_EntitySubType.Official)
        {
            fight.m_Animator.SetInteger("State", (int)Enum_CharState.Dead);
            while (n <= 8)
            {
                deltatime += Time.unscaledDeltaTime;

                if (deltatime > n * 0.25f)
                {
                    fight.m_SkinMeshMat.SetColor("_Diffusecolor", n % 2 != 0 ? Color.red : Color.white);
                    n++;
                }
                yield return null;
            }

            fight.m_StateHandler.ToIdle();
            MoveToScreen(fight);
        }
        else
        {
            if (fight.m_CharData.m_enumState == Enum_CharState.DoSkill || fight.m_CharData.m_enumState == Enum_CharState.ReadyToSkill)
            {
                fight.m_StateHandler.ToIdle();
            }

            while(n <= 8)
            {
                deltatime += Time.unscaledDeltaTime;
                if (deltatime > n * 0.25f)
                {
                    fight.m_SkinMeshMat.color = n % 2 != 0 ? Color.red : Color.white;
                    n++;
                }
                yield return null;
            }
        }
    }

    public void MoveToScreen(FightBase fight)
    {
        // Own-side units go to x = -50 and all others to x = +50, then return to idle.
        fight.m_Transform.position = fight.m_CharData.m_enumSide == Enum_EntitySide.Mine ? new Vector3(-50, 0, 0) : new Vector3(50, 0, 0);
        fight.m_StateHandler.ToIdle();
    }

    //技能释放 范围内目标停止移动
    public void SkillMoveTo(FightBase Fight)
    {
        // Dizzy targets are left as they are; any other target gets the run lock, and a running
        // one is stopped.
        if(Fight.m_AttackTarget.m_CharData.m_enumState != Enum_CharState.Dizzy)
        {
            Fight.m_AttackTarget.m_CharData.m_SkillParam.m_iRunForbid = EntityHandler.RunSubType.Forbid;

            if (Fight.m_AttackTarget.m_CharData.m_enumState == Enum_CharState.Run)
            {
                Fight.m_AttackTarget.m_StateHandler.ToIdle();
            }
        }


        float offest = Fight.m_HeroFightData.m_fskillMoveOffest;
        Vector3 newPoint = Fight.m_AttackTarget.m_Transform.position + offest * (Fight.m_Transform.position - Fight.m_AttackTarget.m_Transform.position).normalized;

        // Freezes the attacker's animation and parents the skill effect to the attacker so it
        // moves with it.
        Fight.m_Animator.speed = 0;

        Fight.m_EffectData.m_SkillEffect.transform.SetParent(Fight.m_Transform);
    }

    public void OfficialDoSkill(FightBase fight) 
    {
        // Generals are skipped; other subtypes are placed at GetOfficialPoint and activated.
        if (fight.m_CharData.m_enumSubType == Enum_EntitySubType.General)
        {
            return;
        }

        Vector3 newPoint = GetOfficialPoint(fight);

        fight.m_Transform.position = newPoint;
        fight.gameObject.SetActive(true);
    }

    public Vector3 GetOfficialPoint(FightBase fight)
    {
        Vector3 outputPoint;
        Vector3 staticOffest;



        // Own-side units sit 15 units to the negative x of the scene camera position; the other
        // side sits at the camera position itself.
        if (fight.m_CharData.m_enumSide == Enum_EntitySide.Mine)
        {
            staticOffest = new Vector3(-15, 0, 0);
        }
        else
        {
            staticOffest = new Vector3(0, 0, 0);
        }

        if (MainController.AIPlayer != null)
        {
            outputPoint = MainController.sceneCamera.transform.position + staticOffest;
        }
        else
        {
            outputPoint = MainController.sceneCamera.transform.position + staticOffest;
        }
        return outputPoint;
    }

    //检查射线
    private Vector3 CheckOfficialPoint(Vector3 point, int i)
    {
        // A point already on ground is returned as is. Otherwise i from 1 to 4 picks a search
        // direction, and the point is stepped up to 11 times until ground is hit. If no ground is
        // found, the last point is still returned; any other i logs an error and gives
        // Vector3.zero.
        if (IsGroundHit(point))
        {
            return point;
        }

        Vector3 offest;

        switch (i)
        {
            case 1:
                // Example for case 2: ComputerOffest(1.5, 0) probes x + 3 and the point itself,
                // which already failed. Either way the step is (0.3, 0, 0), so the search moves at
                // most 3.3 units along x.
                offest = ComputerOffest(1.5f, -1.5f, point);
                break;
            case 2:
                offest = ComputerOffest(1.5f, 0, point);
                break;
            case 3:
                offest = ComputerOffest(-2, -1, point);
                break;
            case 4:
                offest = ComputerOffest(-2, 0, point);
                break;
            default:
                Debug.LogError("Offical error");
                return Vector3.zero;
        }

        for (int j = 0; j <= 10; j++)
        {
            point += offest;
            if (IsGroundHit(point))
            {
                break;
            }
        }
        return point;
    }

    //偏移量检测
    private Vector3 ComputerOffest(float i, float j, Vector3 point)
    {
        Vector3 offest;
        bool XRange = IsGroundHit(point + new Vector3(2 * i, 0, 0));
        bool ZRange = IsGroundHit(point + new Vector3(0, 0, 2 * j));
        // Probes 2·i along x and 2·j along z. If both or neither hit ground, it steps diagonally
        // by 0.2·(i, j); otherwise it steps only along the axis whose probe hit. For i = 1.5 and j
        // = -1.5, with only the x probe hitting, the step is (0.3, 0, 0).
        if (XRange == ZRange)
        {
            offest = new Vector3(0.2f * i, 0, 0.2f * j);
        }
        else
        {
            offest = XRange ? new Vector3(0.2f * i, 0, 0) : new Vector3(0, 0, 0.2f * j);
        }
        return offest;
    }

    private bool IsGroundHit(Vector3 point)
    {
        // The ray starts 1 unit above the point and travels 2 units down, so it covers from one
        // unit above to one below. Only the nearest collider counts, and it must be tagged Ground.
        Ray ray = new Ray(point + new Vector3(0, 1, 0), Vector3.down);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 2.0f))
        {
            if (hit.transform.CompareTag("Ground"))
            {
                return true;
            }
        }
        return false;
    }


    public FightBase ReviveHero(Enum_EntitySide side)
    {
        Transform heroPool = PoolHandler.GetInst().m_heroPool;
        // Scans pool children in order and returns the first General on the given side with hp at
        // or below 0, without changing its hp; it returns null if none matches.
        for (int i = 0; i < heroPool.childCount; i++)
        {
            FightBase fight = heroPool.GetChild(i).GetComponent<FightBase>();
            if (fight.m_CharData.m_fCurHp <= 0
                && fight.m_CharData.m_enumSide == side
                && fight.m_CharData.m_enumSubType == Enum_EntitySubType.General
                )
            {
                return fight;
            }
        }
        return null;
    }

    public void AddSoldierNum(Enum_EntitySide side, int num)
    {
    }

    public int GetSoldierNum(Enum_EntitySide side)
    {
        return 0;
    }

    public int GetSoldierPower(Enum_EntitySide side)
    {
        return 0;
    }
}
