/*
 * Relays per-character timed events to a FightBase: hits, shots, skill phases, hurt and death,
 * plus the sounds and camera shakes that go with them. SetFightHandler must run first, because
 * most methods use _fight without a null check. Skill shots pass ShootCalcSkillEffect or
 * BulletCalcSkillEffect to NorThrow or OnCurveShoot as the fly-end callback, so the skill effect
 * is applied when the projectile arrives. Only ShootCalcSkillEffect then also ends the skill.
 * Sound methods pass the game object's hash code, offset by a different amount for each sound
 * kind, as a key to AudioHelper.
 */
using Assets.Code.Army;
using Assets.Code.Attack;
using Assets.Code.Data;
using Assets.Code.Sound;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ThinksquirrelSoftware.Utilities;
using UnityEngine;

public class AnimationCallback : MonoBehaviour
{
    /// <summary>
    /// The fighter that every relay acts on; it is assigned only by SetFightHandler.
    /// </summary>
    private FightBase _fight;

    /// <summary>
    /// Applies the skill effect at once rather than through a projectile: the third argument is
    /// false and no bomb position is given. bBomb starts true and is passed by reference, so
    /// OnCalcSkillEffect may change it, but the result is not read here.
    /// </summary>
    public void CalcSkillEffect()
    {
        bool bBomb = true;
        if (this._fight != null)
        {
            this._fight.OnCalcSkillEffect(ref bBomb, false, false, Vector3.zero);
        }
    }

    /// <summary>
    /// Fly-end callback for skill projectiles. It passes true as the third argument, along with the
    /// position where the projectile ended, and does not end the skill.
    /// </summary>
    private void BulletCalcSkillEffect(ref bool bBomb, Vector3 vecBombPos)
    {
        if (!(this._fight == null))
        {
            this._fight.OnCalcSkillEffect(ref bBomb, false, true, vecBombPos);
        }
    }

    /// <summary>
    /// Tears down the current skill on the fighter and decides whether OnSkillEnded runs. Skill
    /// data, bullet target and bullet position are cleared first, and the skill status and state
    /// are read before DelSkillRange is called.
    /// </summary>
    public void SkillEnded()
    {
        if (!(this._fight == null))
        {
            this._fight.f_pSkillData = null;
            this._fight.m_SkillBulletTarget = null;
            this._fight.m_vecSkillBulletPos = Vector3.zero;
            this._fight.ClearSkillEffect();
            int skillStatus = this._fight.GetSkillStatus();
            int stateInt = this._fight.m_StateInt;
            this._fight.DelSkillRange();
            // OnSkillEnded runs only when the animator's layer-0 state matches the recorded phase:
            // status 2 and state 2 in Skill02 or Skill03, status 1 and state 1 in Skill01, or any
            // status while in Cast. For example, status 1 and state 1 while Skill02 plays matches
            // none of these, and OnSkillEnded is skipped.
            if (skillStatus == 2 && stateInt == 2 && (this._fight.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Skill02") || this._fight.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Skill03")))
            {
                this._fight.OnSkillEnded();
            }
            else if (skillStatus == 1 && stateInt == 1 && this._fight.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Skill01"))
            {
                this._fight.OnSkillEnded();
            }
            else if (this._fight.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Cast"))
            {
                this._fight.OnSkillEnded();
            }
            // These two calls run whichever branch above was taken, so chain lightning is removed
            // and the fighter returns to idle even when OnSkillEnded was skipped.
            this._fight.DestroyChainLightning();
            this._fight.SkillEndToIdle();
        }
    }

    /// <summary>
    /// Fly-end callback for shots that finish the skill: it first applies the effect at the
    /// projectile's end position, then runs the full SkillEnded teardown.
    /// </summary>
    private void ShootCalcSkillEffect(ref bool bBomb, Vector3 vecBombPos)
    {
        this.BulletCalcSkillEffect(ref bBomb, vecBombPos);
        this.SkillEnded();
    }

    /// <summary>
    /// Plays the action voice for the hero shown by RecruitShowPanel; a hero id of 0 means no hero
    /// is shown, and nothing plays.
    /// </summary>
    public void ActionSound()
    {
        if ((RecruitShowPanel.GetInst() != null) && (RecruitShowPanel.GetInst().m_ShowHeroId != 0))
        {
            AudioHelper.GetInst().PlayHeroEffect(RecruitShowPanel.GetInst().m_ShowHeroId, null, base.gameObject.GetHashCode() + 4, AudioManagerLogic.HeroAudioType.ACTION, 1f, 0f, 1f);
        }
    }

    public void AirShoot()
    {
        this._fight.AirNorThrow();
    }

    /// <summary>
    /// Plays a hero attack sound chosen by num: 0 attack, 1 smite attack, 2 second attack, 3 second
    /// smite attack. Other values, and any entity that is not a hero, play nothing. The
    /// player-controlled fighter plays at 0.5 volume and all others at 0.1.
    /// </summary>
    public void AttackSound(int num)
    {
        Enum_EntityType entityType = this._fight.m_CharData.m_enumType;
        int hashCode = base.gameObject.GetHashCode();
        if (entityType == Enum_EntityType.Hero)
        {
            float volume = 0.5f;
            if (!this._fight.m_StateHandler.IsControl)
            {
                volume = 0.1f;
            }
            AudioManagerLogic.HeroAudioType audioType = AudioManagerLogic.HeroAudioType.NULL;
            if (num == 0)
            {
                audioType = AudioManagerLogic.HeroAudioType.ATTACK;
            }
            // num 0 is handled by the separate if above, and this chain leaves ATTACK in place
            // because none of its cases match 0.
            if (num == 1)
            {
                audioType = AudioManagerLogic.HeroAudioType.SMITEATTACK;
            }
            else if (num == 2)
            {
                audioType = AudioManagerLogic.HeroAudioType.ATTACK2;
            }
            else if (num == 3)
            {
                audioType = AudioManagerLogic.HeroAudioType.SMITEATTACK2;
            }
            if (audioType != AudioManagerLogic.HeroAudioType.NULL)
            {
                AudioHelper.GetInst().PlayHeroEffect(this._fight.m_CharData.m_iCharID, null, hashCode, audioType, volume, 0f, 1f);
            }
        }
    }

    /// <summary>
    /// Passes on only while the character is still in the BeAttack state, so the end of a hurt clip
    /// is ignored once the character has left that state.
    /// </summary>
    public void BeHitEnded()
    {
        if ((this._fight != null) && (this._fight.m_CharData.m_enumState == Enum_CharState.BeAttack))
        {
            this._fight.OnBeHitEnded();
        }
    }

    public void ChainLightningShoot()
    {
        this._fight.ChainLightningThrow();
    }

    /// <summary>
    /// Skipped while the character is readying or casting a skill, so OnChangeAttackStateEnd is
    /// never called during a skill.
    /// </summary>
    public void ChangeAttackStateEnd()
    {
        if ((this._fight.m_CharData.m_enumState != Enum_CharState.DoSkill) && (this._fight.m_CharData.m_enumState != Enum_CharState.ReadyToSkill))
        {
            this._fight.OnChangeAttackStateEnd();
        }
    }

    public void CurveShoot()
    {
        this._fight.OnCurveShoot(null);
    }

    /// <summary>
    /// The death sound always plays for armies other than Assault. For Assault units it plays only
    /// when CSDieAudioMgr allows one for the unit's side. OnDeadBegin runs in every case.
    /// </summary>
    public void DeadBegin()
    {
        if ((this._fight.m_CharData.m_enumArmyType != Enum_ArmyType.Assault) || CSDieAudioMgr.f_instance.IsCanPlayDieAudio(this._fight.m_CharData.m_enumSide))
        {
            AudioHelper.GetInst().PlayHeroEffect(this._fight.m_CharData.m_iCharID, null, base.gameObject.GetHashCode() + 6, AudioManagerLogic.HeroAudioType.DIE, 1f, 0f, 1f);
        }
        this._fight.OnDeadBegin(false);
    }

    public void DeadEnded()
    {
        this._fight.OnDeadEnded();
    }

    public void DoSkillActionEffect()
    {
        if (this._fight != null)
        {
            this._fight.OnDoSkillActionEffect(false);
        }
    }

    /// <summary>
    /// Like ChangeAttackStateEnd, this does nothing while a skill is being readied or cast.
    /// </summary>
    public void MagazineEnd()
    {
        if ((this._fight.m_CharData.m_enumState != Enum_CharState.ReadyToSkill) && (this._fight.m_CharData.m_enumState != Enum_CharState.DoSkill))
        {
            this._fight.OnMagazineEnd();
        }
    }

    public void NormalHit()
    {
        this._fight.OnNormalHit();
    }

    public void NormalHitBegin()
    {
        this._fight.OnNormalHitBegin();
    }

    public void NormalHitEnd()
    {
        // Passes on only while the character is queued or attacking.
        if ((this._fight.m_CharData.m_enumState == Enum_CharState.Queue) || (this._fight.m_CharData.m_enumState == Enum_CharState.Attack))
        {
            this._fight.OnNormalHitEnd();
        }
    }

    public void NormalOneHit()
    {
        this._fight.OnNormalOneHit();
    }

    public void RandomShoot()
    {
        this._fight.OnRandomShoot();
    }

    public void RangeShoot()
    {
        if (this._fight != null)
        {
            this._fight.SpeThrow();
        }
    }

    public void RecruitSound()
    {
        if ((RecruitShowPanel.GetInst() != null) && (RecruitShowPanel.GetInst().m_ShowHeroId != 0))
        {
            AudioHelper.GetInst().PlayHeroEffect(RecruitShowPanel.GetInst().m_ShowHeroId, null, base.gameObject.GetHashCode() + 3, AudioManagerLogic.HeroAudioType.RECRUIT, 1f, 0f, 1f);
        }
    }

    public void RefreshHeroEnd()
    {
        this._fight.OnRefreshHeroEnd();
    }

    public void Shoot()
    {
        this._fight.NorThrow(null, 0);
    }

    /// <summary>
    /// Shakes only for the player-controlled fighter, and only when it has a current target that is
    /// not a Camp. i selects clip A, B or C for 0, 1 or 2; any other value does nothing.
    /// </summary>
    public void ShakeCamera(int i)
    {
        if (this._fight.m_StateHandler.IsControl && (this._fight.m_AttackTarget != null) && (this._fight.m_AttackTarget.m_BaseData.m_enumType != Enum_EntityType.Camp))
        {
            switch (i)
            {
                case 0:
                    MainController.ShakeCameraAni.Play("A");
                    break;

                case 1:
                    MainController.ShakeCameraAni.Play("B");
                    break;

                case 2:
                    MainController.ShakeCameraAni.Play("C");
                    break;
            }
        }
    }

    public void SingBegin()
    {
        // Singing goes through MainController.skillFunction rather than the fighter, and the
        // matching SingEnd passes true as its second argument.
        MainController.skillFunction.OnSkillSingBegin(this._fight);
    }

    public void SingEnd()
    {
        MainController.skillFunction.OnSkillSingEnd(this._fight, true);
    }

    /// <summary>
    /// Starts a skill's visuals only in the DoSkill state. Old effects are cleared and the effect
    /// point counter is reset to 0 before the first effect is created, so a repeated cast starts
    /// counting from zero.
    /// </summary>
    public void SkillBegin()
    {
        if ((this._fight != null) && (this._fight.m_CharData.m_enumState == Enum_CharState.DoSkill))
        {
            this._fight.ClearSkillEffectList();
            this._fight.m_iEffectPointNum = 0;
            this._fight.DestroyChainLightning();
            this._fight.CreateFirstSkillEffect();
        }
    }

    public void SkillBulletCount(int uCount)
    {
        this._fight.OnSkillBulletCount(uCount);
    }

    public void SkillCurveShoot()
    {
        this._fight.OnCurveShoot(new FlyEndCallBack(this.ShootCalcSkillEffect));
    }

    public void SkillMove()
    {
        MainController.skillFunction.SkillMoveTo(this._fight);
    }

    /// <summary>
    /// A shake already in progress is left alone rather than restarted.
    /// </summary>
    public void SkillShakeCamera()
    {
        if (!CameraShake.isShaking)
        {
            CameraShake.Shake();
        }
    }

    /// <summary>
    /// uIndex is forwarded to NorThrow; when the projectile lands it both applies the effect and
    /// ends the skill.
    /// </summary>
    public void SkillShoot(int uIndex)
    {
        this._fight.NorThrow(new FlyEndCallBack(this.ShootCalcSkillEffect), uIndex);
    }

    /// <summary>
    /// Same as SkillShoot, except that the landing applies the effect without ending the skill.
    /// </summary>
    public void SkillShootNoEnd(int uIndex)
    {
        this._fight.NorThrow(new FlyEndCallBack(this.BulletCalcSkillEffect), uIndex);
    }

    public void SkillSound(int num)
    {
        AudioManagerLogic.HeroAudioType audioType = AudioManagerLogic.HeroAudioType.NULL;
        // The player's own side plays at full volume and other sides at 0.8. A num other than 0, 1
        // or 2 plays nothing.
        float volume = (this._fight.m_CharData.m_enumSide == Enum_EntitySide.Mine) ? 1f : 0.8f;
        if (num == 0)
        {
            audioType = AudioManagerLogic.HeroAudioType.SKILLATTACK;
        }
        else if (num == 1)
        {
            audioType = AudioManagerLogic.HeroAudioType.SKILLATTACK1;
        }
        else if (num == 2)
        {
            audioType = AudioManagerLogic.HeroAudioType.SKILLATTACK2;
        }
        if (audioType != AudioManagerLogic.HeroAudioType.NULL)
        {
            AudioHelper.GetInst().PlayHeroEffect(this._fight.m_CharData.m_iCharID, null, base.gameObject.GetHashCode() + 2, audioType, volume, 0f, 1f);
        }
    }

    public void SmiteHit()
    {
        this._fight.OnSmiteHit();
    }

    public void SuperSpacetimeShoot()
    {
        this._fight.SuperSpacetimeShoot();
    }

    public void WalkSound(int num)
    {
        if (this._fight != null)
        {
            int soundId;
            // num 1 selects one footstep sound id, and any other value selects the other.
            if (num == 1)
            {
                soundId = 0x33;
            }
            else
            {
                soundId = 0x34;
            }
            float volume = 0.5f;
            // Full volume applies only to the player's own hero while it is under control; every
            // other walker plays at 0.5.
            if (((this._fight.m_CharData.m_enumSide == Enum_EntitySide.Mine) && (this._fight.m_CharData.m_enumType == Enum_EntityType.Hero)) && this._fight.m_StateHandler.IsControl)
            {
                volume = 1f;
            }
            AudioHelper.GetInst().PlayEffect(soundId, 0f, null, base.gameObject.GetHashCode() + 5, volume, 0f, 1f, false);
        }
    }

    public void xxxxxxxxxxxxAttackxxxxxxxxxxxx()
    {
    }

    public void xxxxxxxxxxxxBeHitxxxxxxxxxxxx()
    {
    }

    public void xxxxxxxxxxxxBulletxxxxxxxxxxxx()
    {
    }

    public void xxxxxxxxxxxxChangeAttackStatexxxxxxxxxxxx()
    {
    }

    public void xxxxxxxxxxxxDiexxxxxxxxxxxx()
    {
    }

    public void xxxxxxxxxxxxRefreshHeroxxxxxxxxxxxx()
    {
    }

    public void xxxxxxxxxxxxSkillxxxxxxxxxxxx()
    {
    }

    /// <summary>
    /// Must be called before the other relays, since most of them dereference _fight directly.
    /// </summary>
    public void SetFightHandler(FightBase fight)
    {
        this._fight = fight;
    }
}
