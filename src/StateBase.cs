/*
 * Runs each character's behaviour as a per-frame state machine keyed on `_charData.m_enumState`.
 * The same calls also drive the Animator through its "State" and "SubState" integers. Update
 * dispatches on that state every frame once `m_bJoinGame` is set. Public entry points such as
 * ToIdle, ToAttack, ToDizzy, ToBeAttack, HeroAvoid, OnDead and ToWin switch the state and the
 * animation directly. A posture change or body turn does not finish at once: it parks the wanted
 * state in `m_enumNextState` and enters ChangeAttackState or Rotate. RotateBody or
 * StateChangeAttackStateEnd later commits the parked state, and move flags saved in
 * `m_bNeedArrive` and `m_bAvoid` let Move resume. Awake must run first, because it caches
 * FightBase, CharData, the Animator and the mover that every other method uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using Assets.Code.Character.Move;
using Assets.Code.Character.Data;
using Assets.Code.Army;
using Assets.Code.Array;
using Assets.Code.Load;
using Assets.Code.RefreshSoldier;
using Assets.Code.MapWidthLimit;

/// <summary>
/// RequireComponent makes Unity add an AnimationCallback alongside this script, so the GetComponent
/// in Awake finds one.
/// </summary>
[RequireComponent(typeof(AnimationCallback))]
public class StateBase : MonoBehaviour {
    /// <summary>
    /// Cached in Awake and used for every position and rotation read, so nothing else may run
    /// before Awake.
    /// </summary>
    protected Transform _transform;
    public Animator _animator;
    public AnimationCallback _animationCb;

    //private攻击状态.提供给播放动作使用
    public eAttackState m_eAttackState;
    /// <summary>
    /// Holds the posture GetNextAttackState picked at random, so repeated ToAttack calls during a
    /// posture change keep asking for the same posture. ToAttack clears it once the attack really
    /// starts, and Move clears it when the unit starts moving.
    /// </summary>
    protected eAttackState m_tTempAttackState;

    /// <summary>
    /// Movement helper that owns the actual steering and speed; this class only chooses its final
    /// target, stop distance and when to advance it.
    /// </summary>
    public SCR_CharacterMove _scrCharacterMove;
    public FightBase m_Fight;
    public Transform _transUp;
    public CharData _charData;
    /// <summary>
    /// When not Vector3.zero, IdleState and RunState steer toward this point through the `_Avoid`
    /// helper instead of looking for targets; zero is the "no forced point" value.
    /// </summary>
    public Vector3 m_vecMovePos = Vector3.zero;
    public LineRenderer m_SkillLine;

    /// <summary>
    /// Shots left in the current burst. UpdateAttackNum reloads it from `m_uAttackNum` when it
    /// reaches 0; Move and MoveToPoint reset it to 0. While it is non-zero, GetNextAttackState
    /// keeps the current posture and CheckBodyRotation does not snap the body.
    /// </summary>
    public int m_uCurAttackNum;
    /// <summary>
    /// While above 0, GetNextAttackState forces the grovel posture; each grovel attack in ToAttack
    /// takes one off, and a value at or below 0 has no effect.
    /// </summary>
    public int m_uGrovelAttackNum;

    /// <summary>
    /// Delay counted down by RotateState before the body starts turning; CheckMoveRotate sets it to
    /// 0.2 s.
    /// </summary>
    public float m_fCurWaitWeaponRotate = 0f;

    //是否需要留到召唤技能位置上.
    public bool m_bNeedArray;
    //英雄加入游戏
    public bool m_bJoinGame = false;
    /// <summary>
    /// True while a dodge or regroup move started by HeroAvoid, CheckNeedAvoid or
    /// CheckNeedMoveToCaptain is under way; it blocks further dodge and regroup checks until ToIdle
    /// clears it.
    /// </summary>
    public bool m_bAvoiding = false;

    /// <summary>
    /// true 取英雄队长的距离.
    /// false取自身到英雄队长的距离
    /// </summary>
    public bool m_bUseCenterPos = true;
    //是否能移动
    public bool m_bCanNotMove = false;

    //是否播放过死亡动画
    public bool m_bIsPlayAlreadyDieAni = false;

    /// <summary>
    /// Target direction for RotateState, written by CheckAttackRotate and CheckMoveRotate just
    /// before they switch to the Rotate state.
    /// </summary>
    private Vector3 m_vecPreMoveDir = Vector3.zero;
    private float m_fTime = 2;
    /// <summary>
    /// Helper transform created in AwakeInit and moved to each destination, so the mover can follow
    /// a Transform for MoveToPoint and for `m_vecMovePos`.
    /// </summary>
    public Transform _Avoid;
    /// <summary>
    /// Marker transform placed at the clicked ground point and handed to the mover as its target in
    /// MoveToHitPoint.
    /// </summary>
    private Transform _targetObjTrans;
    private ParticleSystem _targetObjPar;
    /// <summary>
    /// When true, the next ToAttack of a non-center unit is turned into a random 0–1 s wait in Idle
    /// before the first shot. Entering Dizzy and RunState reaching attack range set it back to
    /// true.
    /// </summary>
    private bool m_bNeedWait = true;
    private float _fTimeCopy;

    /// <summary>
    /// Dodge cooldown set by HeroAvoid from the bullet or shell value read in AwakeInit;
    /// UpdataAvoidCD counts it down each frame and HeroAvoid refuses while it is above 0.
    /// </summary>
    private float m_fAvoidCD;
    private float m_fBulletAllCD;
    private float m_fShellAllCD;
    /// <summary>
    /// Attack cooldown in seconds; UpdateAttackCD counts it down, and ToAttack falls back to Idle
    /// while it is above 0.
    /// </summary>
    public float m_fCurWaitCD;
    /// <summary>
    /// Camp spawn countdown. Awake starts it at the full spawn time, so the first spawn comes one
    /// full interval later.
    /// </summary>
    private float m_fCurSpawnHeroCD;


    /// <summary>
    /// Makes the chest drop and the death record in OnDead happen once per life; Born and
    /// ResetDeadState clear it.
    /// </summary>
    private bool _bDead;
    /// <summary>
    /// Enables mouse-click movement in LateUpdate; AwakeInit sets it when the scene reports
    /// AI-player control.
    /// </summary>
    private bool _bClickPlane;
    private bool _bControl;
    /// <summary>
    /// Move flags saved by ChangeAttackState or CheckMoveRotate while a posture change or turn
    /// plays. The OnlyMove case in Update passes them back into Move so the interrupted move
    /// resumes as it was.
    /// </summary>
    private bool m_bNeedArrive;
    private bool m_bAvoid;

    /// <summary>
    /// Time.time at the start of a multi-shot burst, or 0 for single shots; CalcCurWaitCD measures
    /// the remaining cooldown from it.
    /// </summary>
    private float m_fAttackStartTime;

    //技能判断攻击目标技能使用
    public FightBase m_SkillBulletTarget;
    //记录角色状态和状态持续时间，状态时间过长，自动切换至idle
    private float m_fCurStateTime;
    /// <summary>
    /// Last frame's state. Update refreshes it only after CheckSoldierState and CheckSkillData have
    /// compared against it.
    /// </summary>
    private Enum_CharState m_eCharState;

    public bool aaaaa = false;
    void Awake() {
        m_eAttackState = eAttackState.Stand;
        m_tTempAttackState = eAttackState.None;
        _transform = transform;
        // Needs a BoneInfo on the same object; its upper-body transform is what RotateWeapon and
        // CheckWeaponRotation turn.
        _transUp = transform.GetComponent<BoneInfo>().transUp;
        _animationCb = GetComponent<AnimationCallback>();
        m_Fight = GetComponent<FightBase>();
        // The Animator and CharData come from FightBase, so FightBase must be fetched first and
        // must already hold both.
        _animator = m_Fight.m_Animator;
        _charData = m_Fight.m_CharData;
        m_fCurSpawnHeroCD = _charData.m_fSpawnHeroTime;
        // Reuses an existing SCR_CharacterMove on the object or adds one, so there is exactly one
        // mover per character.
        _scrCharacterMove = gameObject.GetComponent<SCR_CharacterMove>() == null ?
            gameObject.AddComponent<SCR_CharacterMove>() : gameObject.GetComponent<SCR_CharacterMove>();
        // The flag passed is the inverse of `m_bRotateBody`, so units that cannot turn their body
        // get the mover's alternative handling.
        _scrCharacterMove.Init(this, !_charData.m_bRotateBody);
        AwakeInit();
        //设置的是动画callback函数要调用的类
        _animationCb.SetFightHandler(m_Fight);
    }

    /// <summary>
    /// Base setup for subclasses. It marks the unit as needing formation, disables the component
    /// for the Official subtype, turns on click handling when the scene asks for it, creates the
    /// two helper transforms and reads both dodge cooldowns from config.
    /// </summary>
    protected virtual void AwakeInit() {
        m_bNeedArray = true;
        if (_charData.m_enumSubType == Enum_EntitySubType.Official) {
            // A disabled MonoBehaviour gets no Update or LateUpdate calls, so Official units never
            // run the state machine. Public calls such as OnDead or ToDizzy still work on them.
            enabled = false;
        }
        if (SceneInit.GetInst().BControlAiPlayer()) {
            _bClickPlane = true;
        }

        // Both helpers are new unparented scene objects; only their positions are used, as
        // movement targets.
        _Avoid = new GameObject("Avoid").transform;
        _targetObjTrans = new GameObject("ClickTarget").transform;

        // float.Parse throws if the configured value is missing or not a number, which would abort
        // AwakeInit before the click and formation setup above is used.
        m_fBulletAllCD = float.Parse(ConfigData.GetValue("InitValues_Common", "BULLET_AVOID_CD", "Value"));
        m_fShellAllCD = float.Parse(ConfigData.GetValue("InitValues_Common", "SHELL_AVOID_CD", "Value"));

    }

    /// <summary>
    /// Empty hook that Update calls every frame while the state is Dead.
    /// </summary>
    protected virtual void DeadState() {

    }

    /// <summary>
    /// 英雄执行技能播放技能动作
    /// </summary>
    /// <param name="num">技能类型</param>
    public virtual void DoSkill(int num) {
        // A unit with zero or negative HP discards the pending skill data and plays nothing.
        if (_charData.m_fCurHp <= 0) {
            m_Fight.f_pSkillData = null;
            return;
        }

        if (m_Fight.m_CharData.m_iCharID == 1201)
            print("序幕突击队释放技能播放动作");
        //技能冲锋状态.在技能冲锋状态不缩放人物
        _charData.m_enumState = Enum_CharState.DoSkill;
        // Entering DoSkill also keeps Update drawing the skill line and blocks ToAttack,
        // ToBeAttack and mouse movement until the state changes.
        _animator.SetInteger("State", (int)Entity_State.HeroSkill);
        _animator.SetInteger("SubState", num);
    }


    /// <summary>
    /// 技能持续时间制造指示线
    /// </summary>
    public void ShowSkillLine() {
        // Spawns a pooled line at the unit facing forward. Update keeps it aimed through
        // UpdateSkillLine during DoSkill and ReadyToSkill, and despawns it in any other state.
        SpawnPool tSpawnPool = PoolHandler.GetInst().spawnPool;
        Transform trTemp = tSpawnPool.Spawn("PRE_Line", transform.position,
       Quaternion.LookRotation(transform.forward));
        m_SkillLine = trTemp.GetComponent<LineRenderer>();
    }

    //出生
    public virtual void Born() {
        // Puts the unit back on the ground plane and clears skill parameters, property caches and
        // skill effects. Camps then go straight to SpawnHero; every other kind goes to Idle.
        // ToIdle calls OnDead when HP is 0 or less, so HP must already be restored before Born.
        if (_transform.localPosition.y != 0)
            _transform.localPosition = new Vector3(_transform.localPosition.x, 0, _transform.localPosition.z);
        _charData.m_SkillParam.InitParam();
        m_Fight.m_ChangeProperty.ClearCache();
        m_Fight.m_SkillEffect.HideAndClear();
        _bDead = false;
        if (_charData.m_enumKindType == Enum_KindType.Camp) {
            _charData.m_enumState = Enum_CharState.SpawnHero;
        } else {
            m_Fight.CancelInvokeCorpse();
            ToIdle();
        }
    }


    public void ResetDeadState() {
        _bDead = false;
    }

    /// <summary>
    /// Turns the upper body toward the attack target when the target is inside `m_fAttackRad` on
    /// the ground plane; with no target it eases back to the body's facing. Each frame moves
    /// `deltaTime*2` of the remaining angle, about 3% at 60 fps, so the turret approaches its goal
    /// gradually.
    /// </summary>
    void RotateWeapon() {
        if (_charData.m_enumState == Enum_CharState.Dead || _charData.m_enumState == Enum_CharState.Corpse) {
            return;
        }
        if (!m_Fight.m_CharData.m_bRotateWeapon) {
            return;
        }
        if (m_Fight.m_AttackTarget != null) {
            Vector3 dir = m_Fight.m_AttackTarget.m_Transform.position - _transform.position;
            dir.y = 0;
            // A target beyond the attack radius leaves the turret where it is rather than
            // returning it to the body's facing.
            if (m_Fight != null && m_Fight.m_HeroFightData.m_fAttackRad > dir.magnitude && dir != Vector3.zero) {
                _transUp.rotation = Quaternion.Lerp(_transUp.rotation, Quaternion.LookRotation(dir.normalized), Time.deltaTime * 2f);
            }
        } else {
            _transUp.rotation = Quaternion.Lerp(_transUp.rotation, _transform.rotation, Time.deltaTime * 2f);
        }
    }

    /// <summary>
    /// A dot below 0.999 means the facing is more than about 2.6 degrees off a unit-length
    /// direction. A zero direction never asks for a turn.
    /// </summary>
    bool NeedRotateBody(Vector3 dir) {
        if (dir == Vector3.zero) {
            return false;
        }
        if (Vector3.Dot(_transform.forward, dir) < 0.999f) {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Once the facing is within about 2.6 degrees of `dir`, the body snaps exactly onto it and
    /// commits the state parked in `m_enumNextState`; until then it eases toward it each frame.
    /// </summary>
    void RotateBody(Vector3 dir) {
        if (dir == Vector3.zero) {
            return;
        }
        if (Vector3.Dot(_transform.forward, dir) >= 0.999f) {
            _transform.rotation = Quaternion.LookRotation(dir);
            _charData.m_enumState = _charData.m_enumNextState;
            if (_charData.m_enumState == Enum_CharState.OnlyMove) {
                // A move resumed after the turn restarts the mover's speed, as Move does when it
                // enters Run.
                _scrCharacterMove.ResetCurMoveSpeed();
            }
        } else if (Vector3.Dot(_transform.forward, dir) < 0.999f) {
            _transform.rotation = Quaternion.Lerp(_transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime * 2);
        }
    }

    /// <summary>
    /// The cooldown can end slightly below 0; every check uses "&gt; 0", so that still counts as
    /// ready.
    /// </summary>
    void UpdateAttackCD() {
        if (m_fCurWaitCD > 0) {
            m_fCurWaitCD -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Decides whether IdleState and RunState measure target distance from the army center or from
    /// this unit. With no army or no center, the unit's own position is used. The center itself
    /// uses the center position. Otherwise the result depends on the army radius: with a radius of
    /// 3, a soldier 2.5 from the center uses the center, while one 3.5 away uses itself.
    /// </summary>
    void CheckUseCenterPos() {
        //如果士兵的基类竟然没有军队...那么只能使用自身位置
        if (m_Fight.m_army == null) {
            m_bUseCenterPos = false;
            return;
        }

        //如果士兵没有军队中心,那么只能使用自身位置
        if (m_Fight.m_army.m_center == null) {
            m_bUseCenterPos = false;
            return;
        }
        //如果自身就是士兵中心..那么永远使用中心位置）
        if (m_Fight.m_army.m_center == m_Fight) {
            m_bUseCenterPos = true;
            return;
        }

        float fCenterRadius = _charData.m_fArmyRadius;
        float fCurToCenterDis = Vector3.Distance(_transform.position, m_Fight.m_army.m_center.m_Transform.position);
        m_bUseCenterPos = (fCurToCenterDis < fCenterRadius);
    }

    //检测角色当前状态，如果状态持续10秒，自动进入idle状态
    void CheckSoldierState() {
        // Watchdog: any state other than Dead, Corpse or Victory that lasts 10 s forces ToIdle.
        // Idle counts too, so an idle unit has ToIdle re-applied every 10 s, and any state change
        // resets the timer.
        if (m_eCharState == _charData.m_enumState &&
            m_eCharState != Enum_CharState.Dead &&
            m_eCharState != Enum_CharState.Corpse &&
            m_eCharState != Enum_CharState.Victory) {
            m_fCurStateTime += Time.deltaTime;
            if (m_fCurStateTime >= 10f) {
                ToIdle();
                m_fCurStateTime = 0f;
            }
        } else {
            m_fCurStateTime = 0f;
        }
    }

    /// <summary>
    /// Drops the pending skill data when last frame's state was not part of casting and the unit is
    /// not flagged ready to cast.
    /// </summary>
    void CheckSkillData() {
        if (m_eCharState != Enum_CharState.DoSkill && m_eCharState != Enum_CharState.RotateToSkillTarget &&
      m_eCharState != Enum_CharState.ReadyToSkill && !_charData.m_bReadyToSkill) {
            m_Fight.f_pSkillData = null;
        }
    }

    void Update() {
        // Runs even before the unit joins the game: when the army center is dead or a corpse, this
        // member is killed too. `m_Fight.m_army` must not be null here.
        if (m_Fight.m_army.m_center != null && (m_Fight.m_army.m_center.m_CharData.m_enumState == Enum_CharState.Dead ||
          m_Fight.m_army.m_center.m_CharData.m_enumState == Enum_CharState.Corpse)) {
            if (_charData.m_enumState != Enum_CharState.Dead && _charData.m_enumState != Enum_CharState.Corpse) {
                m_Fight.m_CharData.m_fCurHp = 0;
                OnDead(null);
            }
        }

        // Units that have not joined, or that left after becoming a corpse, skip the whole state
        // machine.
        if (m_bJoinGame == false) {
            return;
        }
        CheckSoldierState();
        CheckSkillData();
        // Snapshot taken after the watchdog and skill check, so both compare against the previous
        // frame.
        m_eCharState = _charData.m_enumState;
        CheckUseCenterPos();
        // Units that only turn their weapon in battle rely on RotatingWeapon instead; all others
        // track the target with the turret every frame here.
        if (!_charData.m_bRotateWeaponInBattle)
            RotateWeapon();

        UpdateAttackCD();
        UpdataAvoidCD();
        // A camp is forced back into SpawnHero every frame unless it is dead, so any other state
        // set on it lasts at most one frame.
        if (_charData.m_enumKindType == Enum_KindType.Camp && _charData.m_enumState != Enum_CharState.Dead && _charData.m_enumState != Enum_CharState.Corpse) {
            _charData.m_enumState = Enum_CharState.SpawnHero;
        }

        bool bAvoid = false;
        bool bNeedMove = false;

        // Chain lightning only persists while attacking or casting.
        if (_charData.m_enumState != Enum_CharState.Attack && _charData.m_enumState != Enum_CharState.DoSkill) {
            m_Fight.DestroyChainLightning();
        }

        // For the army center, this runs every frame outside the two casting states.
        if (m_Fight.m_bCenter &&
            _charData.m_enumState != Enum_CharState.DoSkill && _charData.m_enumState != Enum_CharState.ReadyToSkill) {
            m_Fight.ShowSkillBeBreakEffect();
        }

        // In Idle, Run and Attack, a dodge is tried first, then regrouping; either one starts a
        // MoveToPoint that changes the state, so the rest of the case is skipped for this frame.
        switch (_charData.m_enumState) {
            case Enum_CharState.Queue:
                break;
            case Enum_CharState.Idle:
                bAvoid = CheckNeedAvoid();
                if (bAvoid) {
                    break;
                }
                bNeedMove = CheckNeedMoveToCaptain();
                if (bNeedMove) {
                    break;
                }
                IdleState();
                m_Fight.m_EffectData.RemoveAttackEffect();
                m_Fight.SetMoveSmokeEnable(false);
                break;
            case Enum_CharState.Run:
                bAvoid = CheckNeedAvoid();
                if (bAvoid) {
                    break;
                }
                bNeedMove = CheckNeedMoveToCaptain();
                if (bNeedMove) {
                    break;
                }
                RunState();
                m_Fight.m_EffectData.RemoveAttackEffect();
                m_Fight.SetMoveSmokeEnable(true);
                break;
            case Enum_CharState.MoveToTarget:
                MoveToTargetState();
                m_Fight.m_EffectData.RemoveAttackEffect();
                m_Fight.SetMoveSmokeEnable(true);
                break;
            case Enum_CharState.Born:
                BornState();
                break;
            case Enum_CharState.Attack:
                bAvoid = CheckNeedAvoid();
                if (bAvoid) {
                    break;
                }
                bNeedMove = CheckNeedMoveToCaptain();
                if (bNeedMove) {
                    break;
                }
                m_Fight.SetMoveSmokeEnable(false);
                break;
            case Enum_CharState.Dead:
                DeadState();
                m_Fight.m_EffectData.RemoveAttackEffect();
                m_Fight.SetMoveSmokeEnable(false);
                break;
            // The corpse is removed from the pool only when no surplus heroes remain for the
            // captain's card on this side. Clearing `m_bJoinGame` then stops all further Update
            // work. `m_army.m_captain` must be set.
            case Enum_CharState.Corpse:
                m_Fight.DestroyObj();
                m_Fight.m_EffectData.RemoveAttackEffect();
                m_Fight.SetMoveSmokeEnable(false);
                //因为地图上没剩这个卡牌的英雄了.所以删除队长
                if (CSArmyMgr.GetSurplusHeroNum(m_Fight.m_army.m_captain.m_CharData.m_iCharID, _charData.m_enumSide) <= 0) {
                    if (_charData.m_enumSide == Enum_EntitySide.Mine) {
                        PoolHandler.GetInst().herosMinePool.Despawn(transform);
                    } else {
                        PoolHandler.GetInst().herosEnemyPool.Despawn(transform);
                    }
                    m_bJoinGame = false;
                }
                break;
            // ToDizzy runs every frame while dizzy, re-setting the Dizzy animation and
            // interrupting any cast that starts. Setting `m_bNeedWait` makes the first attack
            // after recovery wait again.
            case Enum_CharState.Dizzy:
                m_bNeedWait = true;
                ToDizzy(true, false);
                m_Fight.m_EffectData.RemoveAttackEffect();
                m_Fight.SetMoveSmokeEnable(false);
                break;
            case Enum_CharState.Victory:
                //播放胜利动作
                m_Fight.m_EffectData.RemoveAttackEffect();
                m_Fight.SetMoveSmokeEnable(false);
                break;
            case Enum_CharState.Rotate:
                RotateState();
                m_Fight.m_EffectData.RemoveAttackEffect();
                m_Fight.SetMoveSmokeEnable(false);
                break;
            case Enum_CharState.Avoiding:
                AvoidingState();
                m_Fight.m_EffectData.RemoveAttackEffect();
                m_Fight.SetMoveSmokeEnable(true);
                break;
            case Enum_CharState.RotateToSkillTarget:
                RotateToSkillTargetState();
                m_Fight.m_EffectData.RemoveAttackEffect();
                m_Fight.SetMoveSmokeEnable(false);
                break;
            case Enum_CharState.OnlyMove:
                // The arguments are read before Move clears the two saved flags, so the resumed
                // move keeps the arrive and avoid choices saved when it was interrupted.
                Move(0.4f, m_bNeedArrive, m_bAvoid);
                m_Fight.SetMoveSmokeEnable(true);
                break;
            case Enum_CharState.SpawnHero:
                SpawnHeroState();
                m_Fight.SetMoveSmokeEnable(false);
                break;
            // Nothing runs here each frame; if nothing else changes the state, the watchdog
            // returns the unit to Idle after 10 s.
            case Enum_CharState.BeAttack:
                break;
            case Enum_CharState.DoSkill:
            // During casting, only the skill indicator line is updated; every other behaviour
            // waits.
            case Enum_CharState.ReadyToSkill:
                UpdateSkillLine();
                break;
            default:
                m_Fight.m_EffectData.RemoveAttackEffect();
                m_Fight.SetMoveSmokeEnable(false);
                break;
        }
        // The line is despawned after 0.1 s and the cast timer object hidden as soon as casting
        // ends, whatever the new state is.
        if (_charData.m_enumState != Enum_CharState.DoSkill && _charData.m_enumState != Enum_CharState.ReadyToSkill &&
             m_SkillLine != null) {
            PoolHandler.GetInst().spawnPool.Despawn(m_SkillLine.transform, 0.1f);
            m_SkillLine = null;
            m_Fight.invokeSkillTime.gameObject.SetActive(false);
        }

    }


    /// <summary>
    /// 改变技能指示线数据
    /// </summary>
    void UpdateSkillLine() {

        // With a target, the line runs from the first attack point to the target. Without one,
        // both ends are parked at (999, 999, 999), so the line has zero length and sits away from
        // play.
        if (m_SkillLine != null && m_Fight.m_AttackTarget != null) {
            m_SkillLine.SetPosition(0, m_Fight.m_BoneInfo.AttackPoint[0].position);
            m_SkillLine.SetPosition(1, m_Fight.m_AttackTarget.transform.position);
        } else if (m_SkillLine != null) {
            m_SkillLine.SetPosition(0, Vector3.one * 999);
            m_SkillLine.SetPosition(1, Vector3.one * 999);
        }

    }

    /// <summary>
    /// 营地刷英雄
    /// </summary>
    protected virtual void SpawnHeroState() {
        // Countdown for camps. With a spawn time of 5 s, the value drops by deltaTime each frame;
        // the first frame it goes below 0 spawns one wave and reloads 5, discarding the overshoot.
        // No spawns happen after game over or once the camp is dead.
        if (MainController.bGameOver) {
            return;
        }
        if (_charData.m_enumState == Enum_CharState.Dead || _charData.m_enumState == Enum_CharState.Corpse) {
            return;
        }
        m_fCurSpawnHeroCD -= Time.deltaTime;
        if (m_fCurSpawnHeroCD < 0) {
            CampSpawnHero();
            m_fCurSpawnHeroCD = _charData.m_fSpawnHeroTime;
        }
    }
    void CampSpawnHero() {
        for (int i = 0; i < _charData.m_uSpawnHeroNum; i++) {
            // Spawn x is the camp's x minus its collider radius (forward is unit length) minus 2.
            // For example, a camp at x = 10 with radius 3 spawns at x = 5, on the ground plane.
            Vector3 vecPos = new Vector3(_transform.position.x - (_transform.forward * m_Fight.m_collider.m_fRadius).magnitude - 2, 0
             , _transform.position.z);
            float fDownZValue;
            float fTopZValue = 0f; ;
            if (_charData.m_enumSide == Enum_EntitySide.Mine) {
                fDownZValue = SCR_MapWidthLimit.ms_instance._fDownLinePosZ;
                fTopZValue = SCR_MapWidthLimit.ms_instance._fUpLinePosZ;

            } else {
                fDownZValue = vecPos.z - m_Fight.m_collider.m_fRadius;
                fTopZValue = vecPos.z + m_Fight.m_collider.m_fRadius;
            }
            // Own-side spawns pick a random z between the map's lower and upper lines; the other
            // side stays within one collider radius of the camp's z. Float Random.Range includes
            // both ends.
            vecPos.z = Random.Range(fDownZValue, fTopZValue);
            FightBase fight = CSCityStartSpawnHeroMgr.CreateOneHero(_charData.m_uSpawnHeroID
               , _charData.m_uSpawnHeroID,
               _charData.m_enumSide, true, vecPos, false, true, 0);
            CSArmyMgr.AddAllHp(fight);
            // Every spawned hero gets an army from CSArmyMgr. The first one without a captain
            // becomes it, and each hero is added as a member, joined to the game and sent to Idle
            // immediately.
            CSArmy army = CSArmyMgr.InitArmy(_charData.m_uSpawnHeroID, _charData.m_enumSide, fight);

            fight.m_army = army;
            if (army.m_captain == null) {
                CSArmyMgr.SetCaptain(fight, army);
            }
            CSArmyMgr.AddArmyMember(fight, army);

            fight.m_StateHandler.m_bJoinGame = true;
            fight.m_StateHandler.ToIdle();
            fight.m_bAddHp = false;
            fight.m_bSingleSoldier = true;
            fight.m_bNoSkillSoldier = true;
            army.m_bIsBeAttacked = true;
        }
    }

    /// <summary>
    /// Gate for a skill cast. Each check may start a turret turn, a body Rotate or a posture change
    /// and end this frame; the cast fires only on a frame when none is needed. RotateToSkillTarget
    /// is passed as the next state, so the check repeats after each turn.
    /// </summary>
    protected virtual void RotateToSkillTargetState() {
        if (RotatingWeapon()) {
            return;
        }
        if (CheckAttackRotate(Enum_CharState.RotateToSkillTarget)) {
            return;
        }
        if (CheckBodyRotation(Enum_CharState.RotateToSkillTarget)) {
            return;
        }
        CheckWeaponRotation();//成功来到这里，施放技能
        m_Fight.PlaySkill();
    }
    /// <summary>
    /// 坦克任性..忘记躲避了
    /// </summary>
    protected virtual void AvoidingState() {
        // -10 is the HP OnDead writes, so a unit killed in the middle of a dodge goes straight to
        // Corpse instead of continuing the dodge.
        if (_charData.m_fCurHp == -10f) {
            _charData.m_enumState = Enum_CharState.Corpse;
            return;
        }
        _scrCharacterMove.RunState();
    }

    protected virtual void RotateState() {
        // Waits out `m_fCurWaitWeaponRotate` before turning. RotateBody then commits the parked
        // next state once the body is aligned.
        if (m_fCurWaitWeaponRotate > 0) {
            m_fCurWaitWeaponRotate -= Time.deltaTime;
        } else {
            RotateBody(m_vecPreMoveDir);
        }
    }

    protected virtual void IdleState() {
        // Priority order: a forced move point first, then a live target, then any target the
        // second SetTarget call returns, then the nearest formation slot while `m_bNeedArray` is
        // set. The current attack target is replaced only when it is missing, dead or a corpse.
        FightBase target = m_Fight.SetTarget(false, false);
        if (m_vecMovePos != Vector3.zero) {
            _Avoid.transform.position = m_vecMovePos;
            _scrCharacterMove.SetMoveFinalTarget(_Avoid);
            Move(0.4f, false, false);
        } else if (target != null) {
            if (m_Fight.m_AttackTarget == null || (m_Fight.m_AttackTarget != null && (m_Fight.m_AttackTarget.m_CharData.m_enumState == Enum_CharState.Dead || m_Fight.m_AttackTarget.m_CharData.m_enumState == Enum_CharState.Corpse))) {
                m_Fight.m_AttackTarget = target;
            }
            // When `m_bUseCenterPos` is true, CheckUseCenterPos has already confirmed the army
            // center exists.
            float _fDisCenterWithTarget = Vector3.Distance(m_bUseCenterPos ? m_Fight.m_army.m_center.m_Transform.position : this.transform.position, target.transform.position);
            // With an attack range of 10 and the army center 12 away from the target, the unit
            // moves even if it is itself only 9 away; within range, the unit attacks instead.
            if (_fDisCenterWithTarget > _charData.m_fAttackRange) {
                if (!m_bCanNotMove) {
                    Move(0.4f, false, false);
                }
            } else {
                ToAttack();
            }
        } else if (null != m_Fight.SetTarget(true, true) && !m_bCanNotMove) {
            Move(0.4f, false, false);
        } else if (m_bNeedArray && !m_bCanNotMove) {
            _scrCharacterMove.SetMoveFinalTarget(SCR_ArrayTargetMgr.ms_instance.GetNearestArrayTarget(_transform));
            Move(0.4f, false, false);
        }
    }

    /// <summary>
    /// Same decisions as IdleState, but the mover is advanced with RunState each frame, and with no
    /// target at all the unit keeps running. With a forced point, the attack target is overwritten
    /// by whatever SetTarget returned, including null. Reaching range sets `m_bNeedWait` so the
    /// first shot is staggered.
    /// </summary>
    protected virtual void RunState() {
        FightBase target = m_Fight.SetTarget(false, false);
        if (m_vecMovePos != Vector3.zero) {
            m_Fight.m_AttackTarget = target;
            _Avoid.transform.position = m_vecMovePos;
            _scrCharacterMove.SetMoveFinalTarget(_Avoid);
            Move(0.4f, false, false);
            _scrCharacterMove.RunState();
        } else if (target != null) {
            if (m_Fight.m_AttackTarget == null || (m_Fight.m_AttackTarget != null && (m_Fight.m_AttackTarget.m_CharData.m_enumState == Enum_CharState.Dead || m_Fight.m_AttackTarget.m_CharData.m_enumState == Enum_CharState.Corpse))) {
                m_Fight.m_AttackTarget = target;
            }
            float _fDisCenterWithTarget = Vector3.Distance(m_bUseCenterPos ? m_Fight.m_army.m_center.m_Transform.position : this.transform.position, target.transform.position);
            if (_fDisCenterWithTarget > _charData.m_fAttackRange) {
                if (!m_bCanNotMove) {
                    Move(0.4f, false, false);
                    _scrCharacterMove.RunState();
                }
            } else {
                m_bNeedWait = true;
                ToAttack();
            }
        } else if (null != m_Fight.SetTarget(true, true) && !m_bCanNotMove) {
            Move(0.4f, false, false);
            _scrCharacterMove.RunState();
        } else {
            _scrCharacterMove.RunState();
        }

    }

    /// <summary>
    /// Ends formation movement once the unit passes a fixed x line chosen by side and formation
    /// slot, shifted by one map move distance per `ms_uEnemyHeroIndex`. For example, an own-side
    /// Middle unit with a move distance of 50 and index 2 has a line at -27.04 + 100 = 72.96, so at
    /// x = 80 it stops needing formation. Own units pass by going above the line, the other side by
    /// going below it. With no matching slot, the ±999 default is used, which is hard to pass.
    /// </summary>
    public void CheckArrayPos() {
        if (!m_bNeedArray) {
            return;
        }
        bool bIsMine = m_Fight.m_CharData.m_enumSide == Enum_EntitySide.Mine;

        //是否已经超过specialPos
        float vecTargetPos = bIsMine ? 999 : -999;

        float fPerMoveDis = SCR_MapWidthLimit.ms_instance.ms_fMoveDis;//移动话一个地图的距离

        float fMoveDis = fPerMoveDis * SceneBase.ms_uEnemyHeroIndex;

        switch (m_Fight.m_CharData.m_enumFormationPos) {
            case Enum_FormationPos.Before:
                vecTargetPos = bIsMine ? -19.76f : -4.21f;
                break;
            case Enum_FormationPos.Middle:
                vecTargetPos = bIsMine ? -27.04f : 3.22f;
                break;
            case Enum_FormationPos.After:
                vecTargetPos = bIsMine ? -34.06f : 9.83f;
                break;

        }

        vecTargetPos += fMoveDis;

        if (bIsMine) {
            if (_transform.position.x > vecTargetPos) {
                m_bNeedArray = false;
            }
        } else {
            if (_transform.position.x < vecTargetPos) {
                m_bNeedArray = false;
            }
        }


        //已经出场了且越过英雄指定位置不需要排队
        if (_charData.m_enumAttackType == Enum_AttackType.Resume) {
            // Resume-type units that pass the line also drop their target and return to Idle.
            if ((bIsMine && _transform.position.x > vecTargetPos) || (!bIsMine && _transform.position.x < vecTargetPos)) {
                m_bNeedArray = false;
                m_Fight.m_AttackTarget = null;
                ToIdle();
            }
        }

    }
    protected virtual void MoveToTargetState() {
        _scrCharacterMove.MoveToTargetState();
    }

    protected virtual void BornState() {

    }

    /// <summary>
    /// Picks one entry at random from a comma-separated list. For example, "a,b,c" gives each entry
    /// a one-in-three chance, because int Random.Range excludes its upper bound. An empty input
    /// comes back unchanged. The audit edition returns null, which sends CheckDeadState to the
    /// generic hurt-death animation.
    /// </summary>
    string GetStateName(string sDieState) {
        //内容要求，随机显示，所以判断是否拥函数，需各自随机，//如果是审核版都只播放否定的死亡动画模式
        if (ApplicationEntry.ms_bAuditEdition) {
            return null;
        }

        //如果string是空，则返回空
        if (string.IsNullOrEmpty(sDieState)) return sDieState;
        //list分割
        string[] strs = sDieState.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        //随机出一个string
        int i = Random.Range(0, strs.Length);
        //返回随机出的string
        return strs[i];

    }

    /// <summary>
    /// Plays the death animation once per life; the flag makes any second call return immediately.
    /// With a killer, the die-state list comes from the killer's bullet config or from the skill,
    /// and one entry is picked. It is resolved through Hero_DieState_Client to an animation name,
    /// effect and flags, then through Hero_Animation_Client to Animator State/SubState integers.
    /// Without a killer or a usable entry, a random hurt-death is played.
    /// </summary>
    void CheckDeadState(FightBase fight, SkillInfo skillInfo = null) {
        if (m_bIsPlayAlreadyDieAni) {
            return;
        }
        m_bIsPlayAlreadyDieAni = true;


        if (fight != null && fight.m_CharData) {

            //取得死亡Client ，buller或者skill的
            string sStateName = string.Empty;
            if (skillInfo == null) {
                string sBulletState = fight.m_CharData.m_sBullet;
                ConfigRow row = ConfigData.GetValue("Bullet_Client", sBulletState);
                sStateName = row.GetValue("BulletDieState");
            } else {
                sStateName = skillInfo.m_sSkillDieState;
            }

            string sDieState = GetStateName(sStateName);//因为是一个数组，所以随机出一个值

            //有数据
            if (!string.IsNullOrEmpty(sDieState)) {
                //取得死亡数据
                ConfigRow rowDie = ConfigData.GetValue("Hero_DieState_Client", sDieState);

                //取得死亡动作
                string sDieAction = rowDie.GetValue("DieAnimation");
                //取得死亡特效
                string sDieEffect = string.Empty;

                //读出配表的数组是否有敌对性死亡
                if (rowDie.GetValue("DieEffect").Length > 0 && rowDie.GetValue("DieEffect").Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries).Length > 1) {
                    string[] strs = rowDie.GetValue("DieEffect").Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

                    if (_charData.m_enumKindType == Enum_KindType.Hero) {
                        if (strs[0].Length > 0) {
                            sDieEffect = strs[0];
                        } else {
                            sDieEffect = string.Empty;
                        }
                    } else if (_charData.m_enumKindType == Enum_KindType.Camp) {
                        if (strs[2].Length > 0) {
                            sDieEffect = strs[2];
                        } else {
                            sDieEffect = string.Empty;
                        }
                    } else {
                        if (strs[1].Length > 0) {
                            sDieEffect = strs[1];
                        } else {
                            sDieEffect = string.Empty;
                        }
                    }
                } else {
                    sDieEffect = rowDie.GetValue("DieEffect");
                }

                //是否需要重新旋转
                bool bIsInitRotate = int.Parse(rowDie.GetValue("IsInitRotate")) == 1 ? true : false;
                //特效是否绑定在身上
                bool bIsBing = int.Parse(rowDie.GetValue("Binding")) == 1 ? true : false;



                //取得死亡动作播放数据
                ConfigRow rowAnim = ConfigData.GetValue("Hero_Animation_Client", sDieAction);
                //播放动作
                int iState = int.Parse(rowAnim.GetValue("State"));
                //播放动作种类
                int iSubState = int.Parse(rowAnim.GetValue("SubState"));

                //在加上，方便在战术时，纠正兼容性的同时又不太会影响之后的动作
                if (_charData.m_enumSide == Enum_EntitySide.Mine && iSubState == 10) {

                    // For our side, each entry of sStateName is tried once, from a random start,
                    // until a death animation other than SubState 10 comes up. If every entry maps
                    // to SubState 10, the last one tried is kept.
                    string[] arrDie = sStateName.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
                    // The start index is random and the index wraps with modulo. For example, with
                    // three entries and a start of 2, the order tried is 2, 0, 1, so each entry is
                    // tried at most once.
                    int iDieStart = Random.Range(0, arrDie.Length);
                    int iDieTry = 0;
                    while (iSubState == 10 && iDieTry < arrDie.Length) {
                        //我方一直随机出不带炸死动作的数据
                        sDieState = arrDie[(iDieStart + iDieTry++) % arrDie.Length];
                        //有数据
                        if (!string.IsNullOrEmpty(sDieState)) {
                            //取得配置表数据
                            rowDie = ConfigData.GetValue("Hero_DieState_Client", sDieState);

                            //取得动作
                            sDieAction = rowDie.GetValue("DieAnimation");
                            
                            if (rowDie.GetValue("DieEffect").Length > 0 && rowDie.GetValue("DieEffect").Split(new [] { ',' }).Length > 1) {
                                string[] strs = rowDie.GetValue("DieEffect").Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

                                if (_charData.m_enumKindType == Enum_KindType.Hero) {
                                    if (strs[0].Length > 0) {
                                        sDieEffect = strs[0];
                                    } else {
                                        sDieEffect = string.Empty;
                                    }
                                } else if (_charData.m_enumKindType == Enum_KindType.Camp) {
                                    if (strs[2].Length > 0) {
                                        sDieEffect = strs[2];
                                    } else {
                                        sDieEffect = string.Empty;
                                    }
                                } else {
                                    if (strs[1].Length > 0) {
                                        sDieEffect = strs[1];
                                    } else {
                                        sDieEffect = string.Empty;
                                    }
                                }
                            } else {
                                sDieEffect = rowDie.GetValue("DieEffect");
                            }

                            //重新读取数据给变量赋值
                            bIsInitRotate = int.Parse(rowDie.GetValue("IsInitRotate")) == 1 ? true : false;
                            bIsBing = int.Parse(rowDie.GetValue("Binding")) == 1 ? true : false;
                            rowAnim = ConfigData.GetValue("Hero_Animation_Client", sDieAction);
                            iState = int.Parse(rowAnim.GetValue("State"));
                            iSubState = int.Parse(rowAnim.GetValue("SubState"));

                        }
                    }
                }
                    
                _animator.SetInteger("State", iState);
                _animator.SetInteger("SubState", iSubState);

                //生成死亡特效
                GameObject goDieEffect = CSPrefabMgr.f_instance.CreateGameObjectByPath(sDieEffect);
                if (goDieEffect != null) {
                    SCR_EffectTime pEffectTime = goDieEffect.transform.GetComponent<SCR_EffectTime>();
                    if (pEffectTime != null) {
                        Destroy(goDieEffect, pEffectTime.m_fEffectTime);
                    } else {
                        Debug.LogError("死亡特效【" + goDieEffect.name + "】需要美术挂SCR_EffectTime脚本来控制时间");
                    }
                    // Falls back to the unit's own transform when the bone has no die-effect
                    // point. A bound effect is parented there with a reset local transform; an
                    // unbound one is only placed at that point's world position.
                    Transform trBone = m_Fight.m_BoneInfo._DieEffect;
                    if (trBone == null) trBone = gameObject.transform;
                    if (bIsBing) {
                        goDieEffect.transform.SetParent(trBone);
                        goDieEffect.transform.localPosition = Vector3.zero;
                        goDieEffect.transform.localEulerAngles = Vector3.zero;
                        goDieEffect.transform.localScale = Vector3.one;
                    } else {
                        goDieEffect.transform.position = trBone.position;
                    }
                }

                //设置角度旋转
                if (bIsInitRotate) {
                    // Resets the facing to +90 degrees on y for own units and -90 degrees for the
                    // other side.
                    gameObject.transform.localEulerAngles = m_Fight.m_CharData.m_enumSide ==
                      Enum_EntitySide.Mine ? new Vector3(0, 90, 0) : new Vector3(0, -90, 0);
                }

            } else {
                _animator.SetInteger("State", (int)Entity_State.HeroDieHurt);
                // Int Random.Range excludes 4, so SubState is 1, 2 or 3.
                _animator.SetInteger("SubState", Random.Range(1, 4));
            }
        } else {
            _animator.SetInteger("State", (int)Entity_State.HeroDieHurt);
            _animator.SetInteger("SubState", Random.Range(1, 4));
        }

    }

    /// <summary>
    /// Removes this unit from the skill-spawn bookkeeping. Camps, artillery and tanks use the
    /// cannot-move list, heroes the can-move list, and other kinds are left untouched.
    /// </summary>
    void CheckSkillSpawnSoldier() {
        if (_charData.m_enumKindType == Enum_KindType.Camp || _charData.m_enumKindType == Enum_KindType.Artillery
          || _charData.m_enumKindType == Enum_KindType.Tank) {
            if (CSArmyMgr.SkillSpawnCannotMoveContainsSoldier(m_Fight)) {
                CSArmyMgr.SkillSpawnCannotMoveRemoveSoldier(m_Fight);
            }
        } else {
            if (_charData.m_enumKindType == Enum_KindType.Hero) {
                if (CSArmyMgr.SkillSpawnCanMoveContainsSoldier(m_Fight)) {
                    CSArmyMgr.SkillSpawnCanMoveRemoveSoldier(m_Fight);
                }
            }
        }
    }

    /// <summary>
    /// 英雄死了.
    /// </summary>
    /// <param name="fight">杀死自己的角色</param>
    public virtual void OnDead(FightBase fight = null, SkillInfo skillInfo = null, bool bReduceHeroNum = true) {
        m_Fight.ClearAttackDot();
        m_Fight.ClearBulletEffectLimit();
        if (m_Fight.m_bCenter) {
            m_Fight.ShowSkillBeBreakEffect();
        }
        if (m_Fight.m_goLightingPoint != null) {
            m_Fight.m_goLightingPoint.transform.parent = null;
        }

        TriggerManager.GetInst().HeroFriendDieTrigger(fight, m_Fight);//这行必须放在前面，否则英雄死亡逻辑会清楚技能锁定目标
        //判断Buff，如果有技能要求死了之后仍然持有技能特效。则保持2秒在删除。
        CharacterInMap.CheckRemoveSkillEffect(m_Fight);
        //队长死了删掉战术按钮
        if (CSArmyMgr.IsCenter(m_Fight) && CSArmyMgr.GetSurplusHeroNum(_charData.m_iCharID, _charData.m_enumSide) <= 0) {
            // The card-level pre-death trigger fires only when the dying unit is the center and no
            // surplus heroes of its card remain on this side.
            TriggerManager.GetInst().HandleCardPreDie(m_Fight.m_CharData.m_iCharID, m_Fight.m_CharData.m_enumSide);
        }
        CSArmyMgr.RemoveMember(m_Fight);
        m_Fight.m_pSkillBtttonGuideMgr.HeroDieChangeState(m_Fight);

        //下面的强制施法状态，技能自动取消操作不是拘谨的技能拉回无敌时间或者杀死英雄技能自动取消.
        //此处用于处理技能施法阶段点了死亡按钮，所以技能需要取消技能施法状态。
        if (_charData.m_enumState == Enum_CharState.DoSkill || _charData.m_enumState == Enum_CharState.ReadyToSkill) {
            // A unit killed during casting has its skill broken the same way as at game over.
            MainController.skillFunction.SkillByGameOverBeBreak(m_Fight);
        }

        m_Fight.m_ChangeProperty.ClearCache();
        m_Fight.m_SkillEffect.HideAndClear();
        _charData.m_enumState = Enum_CharState.Dead;
        // -10 is the marker AvoidingState checks to turn a dodging dead unit into a corpse.
        _charData.m_fCurHp = -10f;
        CheckDeadState(fight, skillInfo);
        AddPowerManger.HeroDeadAddPower(_charData.m_enumSide);
        if (m_Fight.m_bCenter) {
            m_Fight.m_BloodProgress.HideBlood();
        }
        m_Fight.m_EffectData.RemoveSkillEffect();
        if (_charData.m_enumSubType == Enum_EntitySubType.Official) {    //官兵类型，就不走一下生成逻辑了，直接该死就死了
            return;
        }

        // The refund and the loop below use integer division. For example, 10 refresh heroes over
        // 3 per army gives 3, and `m_uArmyNum` must not be 0 or the division throws.
        if (CSArmyMgr.IsCenter(m_Fight) && CSArmyMgr.GetSurplusHeroNum(_charData.m_iCharID, _charData.m_enumSide) > 0) {
            //加英雄数
            SceneInit.GetInst()._sceneBase.AddHeroNum(_charData.m_enumSide, _charData.m_uRefreshHeroNum
                / _charData.m_uArmyNum);
        }
        CharacterInMap.RemoveCharacter(m_Fight);
        // `_bDead` limits the chest and the death record to the first OnDead of a life.
        if (!_bDead) {
            //生成战利品.
            if (CreateChests.GetInst() != null) {
                CreateChests.GetInst().CreateBox(_charData.m_enumSide, _transform.position);
            }
            // Passing false still drops the chest but leaves the scene's death count unchanged.
            if (bReduceHeroNum) {
                SceneInit.GetInst().HeroDeadRecord(_charData.m_enumSide);
            }
            _bDead = true;
        }
        // Player-controlled units hand control over through CharacterInMap when they die.
        if (_bControl) {
            CharacterInMap.ChangeAIPlayer(this);
        }
        if (CSArmyMgr.IsCenter(m_Fight) && CSArmyMgr.GetSurplusHeroNum(_charData.m_iCharID, _charData.m_enumSide) > 0) {
            //队长死了需要让剩余英雄全部死掉
            for (int i = 0, I = _charData.m_uRefreshHeroNum / _charData.m_uArmyNum; i < I; i++) {
                CSArmyMgr.ReduceSurplusHero(_charData.m_iCharID, _charData.m_enumSide);
            }
            m_Fight.m_CharData.m_enumState = Enum_CharState.ResumeHero;
            _animator.SetInteger("State", 103);
            //播放复活动作...
            if (_charData.m_enumKindType == Enum_KindType.Hero) {
                Transform tr = PoolHandler.GetInst().spawnPool.Spawn("PRE_Human_JLS", transform.position,
                    Quaternion.LookRotation(transform.forward));
                PoolHandler.GetInst().spawnPool.Despawn(tr, 4.0f);
            }
        } else {
            // Die prefabs and effects play only when there is no killer or the killer's data has
            // `m_bPlayDieAni` off. A die prefab hides all of this unit's children so it replaces
            // the model. Both come from the side's pool and are despawned after 6 s.
            if (fight == null || fight.m_CharData == null || !fight.m_CharData.m_bPlayDieAni) {
                if (!_charData.m_sDiePrefab.Equals(string.Empty)) {
                    SpawnPool sp = _charData.m_enumSide == Enum_EntitySide.Mine ? PoolHandler.GetInst().
                        herosMinePool :
                        PoolHandler.GetInst().herosEnemyPool;
                    Transform tr = sp.Spawn(_charData.m_sDiePrefab, transform.position,
                        Quaternion.LookRotation(transform.forward));
                    sp.Despawn(tr, 6.0f);
                    m_Fight.m_EffectData.RemoveAttackEffect();
                    for (int i = 0; i < transform.childCount; i++) {
                        transform.GetChild(i).gameObject.SetActive(false);
                    }
                }
                if (!_charData.m_sDieEffect.Equals(string.Empty)) {
                    SpawnPool sp = _charData.m_enumSide == Enum_EntitySide.Mine ? PoolHandler.GetInst().herosMinePool :
                        PoolHandler.GetInst().herosEnemyPool;
                    Transform tr = sp.Spawn(_charData.m_sDieEffect, transform.position,
                        Quaternion.LookRotation(transform.forward));
                    sp.Despawn(tr, 6.0f);
                }
            }
            _charData.Init();
        }
    }

    /// <summary>
    /// Parks the requested state in `m_enumNextState` and switches to Queue, which Update leaves
    /// alone. Dizzy units and units with movement forbidden ignore the call.
    /// </summary>
    public void ToQueue(Enum_CharState state) {
        if (_charData.m_enumState == Enum_CharState.Dizzy || _charData.m_SkillParam.m_iMoveForbid == 1) {
            return;
        }
        _charData.m_enumState = Enum_CharState.Queue;
        _charData.m_enumNextState = state;
    }

    /// <summary>
    /// Maps the posture to the Animator's SubState; any posture other than the three listed, such
    /// as None, falls back to the standing value.
    /// </summary>
    int GetSubStateIndex() {
        switch (m_eAttackState) {
            case eAttackState.Stand:
                return (int)eAttackState.Stand + 1;
            case eAttackState.Squat:
                return (int)eAttackState.Squat + 1;
            case eAttackState.Grovel:
                return (int)eAttackState.Grovel + 1;
            default:
                return (int)eAttackState.Stand + 1;
        }
    }

    public void ToIdle() {
        // Going idle at zero or negative HP is turned into a death, so ToIdle can end in OnDead.
        if (_charData.m_fCurHp <= 0) {
            OnDead(null);
            return;
        }
        // With movement forbidden, the current state and animation are kept.
        if (_charData.m_SkillParam.m_iMoveForbid == 1) {
            return;
        }
		//站立射击，站立待机，蹲姿射击，蹲姿待机，匍匐射击，匍匐待机

        _charData.m_enumState = Enum_CharState.Idle;
        _animator.SetInteger("State", (int)Entity_State.Idle);
        int index = GetSubStateIndex();

        _animator.SetInteger("SubState", index);
        // Clearing this ends any dodge or regroup, so CheckNeedAvoid and CheckNeedMoveToCaptain
        // may run again.
        m_bAvoiding = false;
    }

    public void CalcCurWaitCD() {
        // Remaining cooldown counted from the start of the burst. For example, a 3 s cooldown and
        // a burst begun 1.2 s ago leaves 1.8 s. With a start time of 0 the result is negative, so
        // there is no wait.
        m_fCurWaitCD = _charData.m_fAttackCD - (Time.time - m_fAttackStartTime);
    }

    public void ToMagazine() {
        // The cooldown must be computed before the start time is zeroed below.
        CalcCurWaitCD();
        m_fAttackStartTime = 0;
        _charData.m_enumState = Enum_CharState.Magazine;
        _animator.SetInteger("State", (int)Entity_State.Magazine);
        switch (m_eAttackState) {
            case eAttackState.Stand:
                _animator.SetInteger("SubState", (int)eAttackState.Stand + 1);
                break;
            case eAttackState.Squat:
                _animator.SetInteger("SubState", (int)eAttackState.Squat + 1);
                break;
            case eAttackState.Grovel:
                _animator.SetInteger("SubState", (int)eAttackState.Grovel + 1);
                break;
        }
    }

    /// <summary>
    /// 眩晕状态.
    /// </summary>
    /// <param name="bStop">当前是否正在执行动作.</param>
    /// <param name="bShow">是否显示效果.</param>
    public virtual void ToDizzy(bool bStop = true, bool bShow = false) {
        FightBase tFight = m_Fight;
        //眩晕状态需要中断技能施法
        if (_charData.m_enumState == Enum_CharState.DoSkill || _charData.m_enumState == Enum_CharState.ReadyToSkill ||
          tFight.GetSkillStatus() == (int)eHeroSkillStatus.CallingSkillEffect) {
            //如果是大招或者大招施放了，则不需要完全播放完技能表演，
            if (!tFight.m_HeroFightData.m_bCalcSkillEffectEnd) {
                //如果是我的角色释放技能
                if (_charData.m_enumSide == Enum_EntitySide.Mine) {
                    bool bIsShowNote = false;
                    BattleUIManger.GetInst().ShowNote((int)eEbattleNoteAddPowerType.beBreakSkill, m_Fight, ref bIsShowNote);
                }
                //如果释放的是引导型技能则直接结束该技能
                if (tFight.m_bSingState) {
                    MainController.skillFunction.OnSkillSingEnd(tFight);
                    return;
                }
            }
            MainController.skillFunction.SkillBeBreak(tFight);
        }

        if (m_Fight.m_CharData.m_enumSubType == Enum_EntitySubType.Official) { //官兵类型，不播放眩晕动画与状态
            return;
        }
        if (_charData.m_enumState == Enum_CharState.Dead || _charData.m_enumState == Enum_CharState.Corpse) {
            return;
        }
        // Prevents restarting the posture change while the switch that leads into Dizzy is already
        // playing.
        if (_charData.m_enumState == Enum_CharState.ChangeAttackState && _charData.m_enumNextState ==
          Enum_CharState.Dizzy) {
            return;
        }

        eAttackState eNextAttackState = GetNextAttackState();
        if (_charData.m_enumKindType != Enum_KindType.Hero || (eNextAttackState != eAttackState.None &&
          CheckAttackState(eAttackState.Grovel, Enum_CharState.Dizzy))) {
            return;
        }

        _charData.m_enumState = Enum_CharState.Dizzy;

        _animator.SetInteger("State", (int)Entity_State.Dizzy);
    }

    /// <summary>
    /// Chooses the posture for the next shot. Mid-burst the current posture is kept; with no
    /// allowed postures the result is None; pending grovel shots force Grovel; a cached pick is
    /// reused. Otherwise a new pick is made: 50/50 between Stand and Squat when both are allowed,
    /// else the first allowed of Stand, Squat, Grovel. The pick is cached in `m_tTempAttackState`.
    /// </summary>
    private eAttackState GetNextAttackState() {
        if (m_uCurAttackNum != 0) {
            return m_eAttackState;
        }
        if (!_charData.m_bStandAttack && !_charData.m_bSquatAttack && !_charData.m_bGrovelAttack) {
            return eAttackState.None;
        }

        if (m_uGrovelAttackNum > 0) {
            return eAttackState.Grovel;
        }
        //如果当前随机出一个姿态没有攻击完，则连续使用当前姿态.
        if (m_tTempAttackState != eAttackState.None) {
            return m_tTempAttackState;
        }

        //随机出一个姿态
        eAttackState eChangeState = eAttackState.None;
        if (_charData.m_bStandAttack && _charData.m_bSquatAttack) {
            int iRan = Random.Range(0, 2);
            if (iRan == 0) {
                eChangeState = eAttackState.Stand;
            } else if (iRan == 1) {
                eChangeState = eAttackState.Squat;
            }
        }
        else if (_charData.m_bStandAttack) {
            eChangeState = eAttackState.Stand;
        }
        else if (_charData.m_bSquatAttack) {
            eChangeState = eAttackState.Squat;
        }
        else if (_charData.m_bGrovelAttack) {
            eChangeState = eAttackState.Grovel;
        }
        m_tTempAttackState = eChangeState;
        return eChangeState;
    }

    /// <summary>
    /// True means the turret is still turning toward the target and the caller should wait.
    /// Standing units that turn their weapon only in battle get false, so they do not wait. Other
    /// in-battle units turn one step here. Units without the in-battle flag already turn each frame
    /// in Update.
    /// </summary>
    private bool RotatingWeapon() {
        //操作武器旋转：Queue状态不操作   
        if (IsRotateWeapon()) {
            //如果有目标 且在战斗时旋转武器 则是站立状态
            if (_charData.m_bRotateWeaponInBattle && m_eAttackState == eAttackState.Stand) {
                return false;
            }
            if (_charData.m_bRotateWeaponInBattle)
                RotateWeapon();

            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks run in order: casting ignores the call; a running cooldown drops back to Idle; death,
    /// dizziness or forbidden movement ignore it. Any needed turret, body or stand-up turn
    /// reschedules ToAttack. A first-shot stagger may idle once. A needed posture change plays
    /// first, then returns through Idle, and IdleState calls ToAttack again. Only after all of
    /// these is the shot committed.
    /// </summary>
    public virtual void ToAttack() {
        if (_charData.m_enumState == Enum_CharState.DoSkill || _charData.m_enumState == Enum_CharState.ReadyToSkill) {
            return;
        }
        if (m_fCurWaitCD > 0) {
            ToIdle();
            return;
        }
        if (_charData.m_fCurHp <= 0 || _charData.m_enumState == Enum_CharState.Dizzy ||
          _charData.m_SkillParam.m_iMoveForbid == 1) {
            return;
        }
        if ((m_Fight.m_AttackTarget != m_Fight)) { //若目标不会他自己时，旋转武器和身体，并等待旋转完成
            if (RotatingWeapon() || CheckAttackRotate(Enum_CharState.Idle)
                        || CheckBodyRotation(Enum_CharState.Idle)) {
                // The cooldown is zeroed so the rescheduled ToAttack is not turned away by the
                // cooldown check.
                m_fCurWaitCD = 0f;
                // Retries after about two frames' time; OnDestroy cancels the retry if the object
                // goes away first.
                Invoke("ToAttack", Time.deltaTime * 2);
                return;
            }
        }

        if (!m_Fight.m_bCenter && m_bNeedWait) {
            // A random 0–1 s cooldown spreads the first shots of non-center soldiers.
            m_fCurWaitCD = Random.Range(0f, 1f);
            ToIdle();
            m_bNeedWait = false;
            return;
        }
        
        eAttackState eNextAttackState = GetNextAttackState();
        if (eNextAttackState != eAttackState.None && CheckAttackState(eNextAttackState, Enum_CharState.Idle)) {
            return;
        }

        m_tTempAttackState = eAttackState.None;

        // Once the unit attacks, it no longer needs to move into formation.
        if (m_bNeedArray) {
            m_bNeedArray = false;
        }

        if (m_Fight.m_AttackTarget != m_Fight) {
            CheckWeaponRotation(); //如果目标不是自己在操作武器
        }

        UpdateAttackNum();
		// 设置攻击CD
		m_fCurWaitCD = _charData.m_uAttackNum > 1 ? 0 : _charData.m_fAttackCD;
		//设置攻击动作
		_charData.m_enumState = Enum_CharState.Attack;
		_animator.SetInteger("State", (int)Entity_State.Attack);
		//站立射击01，蹲姿射击02，匍匐射击03
		//射击动作参数按枚举eAttackState的值，按顺序增加
		int iSubState = GetSubStateIndex();
		//告诉动画机播放哪种状态的动作
		_animator.SetInteger("SubState", iSubState);
		// Restarts the clip at time 0 on layer 0, so each shot replays even when the state is
		// already Attack. For example, a squatting unit plays "Attack02".
		_animator.Play("Attack0" + iSubState, 0, 0);
        
        //英雄触发器
		TriggerManager.GetInst().HeroAttackTrigger(m_Fight);
		if (m_eAttackState == eAttackState.Grovel) {
			m_uGrovelAttackNum--;
		}
        // The first attack also unlocks the unit's skill button.
        if (!m_Fight.m_pSkillBtttonGuideMgr.m_bIsCanReleaseSkill) {
            m_Fight.m_pSkillBtttonGuideMgr.SetCanReleaseSkill(m_Fight, true);
        }
        //战术展示需要在敌方第一次攻击时显示npc移动
        if (SceneBase.m_bBattleShow && !SceneBase.m_bBattleShowAddEnemy &&
          _charData.m_enumSide == Enum_EntitySide.Enemy && SceneBase.m_bNeedSetHeroMove) {
            SceneInit.GetInst()._sceneBase.MineHeroCannotMove(false);
            SceneBase.m_bNeedSetHeroMove = false;
        }
    }

    /// <summary>
    /// With an attack count of 3, the first call loads 3, records the burst start and leaves 2; the
    /// next two calls leave 1 and then 0, and the call after that reloads. A single-shot unit loads
    /// 1, drops to 0 every time and records no start time.
    /// </summary>
    void UpdateAttackNum() {
        if (m_uCurAttackNum == 0) {
            m_uCurAttackNum = m_Fight.m_CharData.m_uAttackNum;

            if (m_uCurAttackNum > 1) {
                m_fAttackStartTime = Time.time;
            } else {
                m_fAttackStartTime = 0;
            }
        }

        m_uCurAttackNum--;
    }

    /// <summary>
    /// Linear estimate of the angle from a dot product, truncated to an int. A dot of 1 gives 0, 0
    /// gives 90 and -1 gives 180. In between it differs from the true angle: a dot of 0.5 gives 45
    /// where the real angle is 60.
    /// </summary>
    int GetNeedRotateAngle(float fDot) {
        fDot = 1 - fDot; //获取弧度值

        return (int)(fDot * 90); //根据弧度值获取角度值
    }

    /// <summary>
    /// True when the unit has a rotatable weapon, the target lies within half its turret arc, and
    /// the turret is not yet facing it. For example, an arc of 90 allows about 45 degrees either
    /// side.
    /// </summary>
    bool IsRotateWeapon() {
        if (m_Fight.m_AttackTarget == null) {
            return false;
        }
        Vector3 vecDir = (m_Fight.m_AttackTarget.m_Transform.position - _transform.position).normalized;
        float fDot = Vector3.Dot(_transform.forward, vecDir); //1-0之间
        float fAngle = GetNeedRotateAngle(fDot);

        if (_charData.m_bRotateWeapon && fAngle < _charData.m_uRotateWeaponAngle / 2 && Vector3.Dot(_transUp.forward,
          vecDir) < 0.999f) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// For body-turning units whose turret cannot cover the angle, starts a Rotate toward the
    /// target and parks the given state to resume once aligned.
    /// </summary>
    bool CheckAttackRotate(Enum_CharState eEnum_CharState) {
        if (m_Fight.m_AttackTarget == null) {
            return false;
        }

        Vector3 vecDir = (m_Fight.m_AttackTarget.m_Transform.position - _transform.position);
        vecDir = vecDir.normalized;
        vecDir.y = 0;
        float fDot = Vector3.Dot(_transform.forward, vecDir); //1-0之间
        float fAngle = GetNeedRotateAngle(fDot);

        if (_charData.m_bRotateBody) { //人会旋转
            //如果武器不会转||（武器会转且武器转不了了）
            if (!_charData.m_bRotateWeapon || (_charData.m_bRotateWeapon && fAngle > _charData.m_uRotateWeaponAngle / 2)) {
                //如果人转不过去目标         
                if (NeedRotateBody(vecDir)) {
                    _charData.m_enumState = Enum_CharState.Rotate;
                    _charData.m_enumNextState = eEnum_CharState; //待机->旋转->待机
                    m_vecPreMoveDir = vecDir;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 如果是步兵就站立起来转身.
    /// </summary>
    bool CheckBodyRotation(Enum_CharState eNextCharState) {
        if (m_Fight.m_AttackTarget == null) {
            return false;
        }
        Vector3 vecDir = (m_Fight.m_AttackTarget.m_Transform.position - _transform.position);
        vecDir = vecDir.normalized;
        vecDir.y = 0;
        if (_charData.m_enumKindType == Enum_KindType.Hero) {
            if (_charData.m_sMoveType.Equals(string.Empty) && m_eAttackState != eAttackState.Stand && Vector3.Dot(
              vecDir, _transform.forward) < 0.9f) {
                ChangeAttackState(eAttackState.Stand, eNextCharState, false, false);
                return true;
            }
            if (m_uCurAttackNum == 0) {
                //必须站起来瞬间朝向目标.所以把这个逻辑放在最后.兼容状态改变后的效果
                _transform.rotation = Quaternion.LookRotation(vecDir);
            }
        }
        return false;
    }

    /// <summary>
    /// Aims instantly rather than easing; units without an upper-body bone turn their whole
    /// transform.
    /// </summary>
    void CheckWeaponRotation() {
        if (m_Fight.m_AttackTarget == null) {
            return;
        }
        Vector3 vecDir = (m_Fight.m_AttackTarget.m_Transform.position - _transform.position).normalized;

        vecDir.y = 0;

        //没有旋转武器的角色转枪口
        Transform tTrTemp = _transUp == null ? _transform : _transUp;
        tTrTemp.rotation = Quaternion.LookRotation(vecDir);
    }

    /// <summary>
    /// 被击中.
    /// </summary>
    /// <param name="num"></param>
    public virtual void ToBeAttack(int num, FightBase fight = null) {
        if (_charData.m_enumState == Enum_CharState.Dizzy || _charData.m_SkillParam.m_iMoveForbid == 1 ||
          _charData.m_enumState == Enum_CharState.BeAttack || _charData.m_fCurHp < 0 ||
          _charData.m_enumState == Enum_CharState.DoSkill || _charData.m_enumState == Enum_CharState.ReadyToSkill) {
            return;
        }

        if (fight == null) {
            return;
        }

        Enum_BulletType eBulletType = fight.m_CharData.m_enumBulletType;
        if (eBulletType == Enum_BulletType.Bullet) {
            if (!_charData.m_bBeHitBullet) {
                return;
            }
            _animator.SetInteger("State", (int)Entity_State.HeroHurt);
            switch (m_eAttackState) {
                case eAttackState.Stand:
                    _animator.SetInteger("SubState", (int)eAttackState.Stand + 1);
                    _animator.SetInteger("SubStateTwo", 1);
                    _animator.SetInteger("SubStateThree", Random.Range(1, 3));
                    _charData.m_enumState = Enum_CharState.BeAttack;
                    break;
                case eAttackState.Squat:
                    _animator.SetInteger("SubState", (int)eAttackState.Squat + 1);
                    _animator.SetInteger("SubStateTwo", 1);
                    _charData.m_enumState = Enum_CharState.BeAttack;
                    break;
                case eAttackState.Grovel:
                    break;
            }
        } else if (eBulletType == Enum_BulletType.Shell) {
            if (!_charData.m_bBeHitShell) {
                return;
            }
            _animator.SetInteger("State", (int)Entity_State.HeroHurt);
            switch (m_eAttackState) {
                case eAttackState.Stand:
                    _animator.SetInteger("SubState", (int)eAttackState.Stand + 1);
                    _animator.SetInteger("SubStateTwo", 2);
                    _charData.m_enumState = Enum_CharState.BeAttack;
                    break;
                case eAttackState.Squat:
                    _animator.SetInteger("SubState", (int)eAttackState.Squat + 1);
                    _animator.SetInteger("SubStateTwo", 2);
                    _charData.m_enumState = Enum_CharState.BeAttack;
                    break;
                case eAttackState.Grovel:
                    _animator.SetInteger("SubState", (int)eAttackState.Grovel + 1);
                    _animator.SetInteger("SubStateTwo", 2);
                    _charData.m_enumState = Enum_CharState.BeAttack;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Click handling runs after every Update, so it sees this frame's final state.
    /// </summary>
    void LateUpdate() {
        if (_bClickPlane) {
            ClickEvent();
        }
    }

    void ClickEvent() {
        // Only units the player controls on the player's own side react to clicks, and not while
        // dead, casting, dizzy, celebrating or after game over.
        if (IsControl && _charData.m_enumSide == Enum_EntitySide.Mine) {
            if (_charData.m_enumState == Enum_CharState.Dead || _charData.m_enumState == Enum_CharState.Corpse ||
              _charData.m_enumState == Enum_CharState.DoSkill || _charData.m_enumState == Enum_CharState.Victory ||
              _charData.m_enumState == Enum_CharState.Dizzy || _charData.m_enumState == Enum_CharState.ReadyToSkill ||
              MainController.bGameOver) {
                return;
            }
            if (Input.GetMouseButtonDown(0)) {
                MoveToHitPoint();
            }
        }
    }

    /// <summary>
    /// A click that first hits a UI-tagged collider through the UI camera is ignored. Otherwise the
    /// main camera ray must hit a Ground-tagged collider within 1000 units, and the marker is moved
    /// there as the move target.
    /// </summary>
    void MoveToHitPoint() {
        if (_charData.m_enumSide == Enum_EntitySide.Mine) {
            Ray ray = MainController.f_instance.UI_Camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit rayHit;
            if (Physics.Raycast(ray, out rayHit) && rayHit.collider.gameObject.CompareTag("UI")) {
                return;
            }
        }
        Ray cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit info;
        if (Physics.Raycast(cameraRay, out info, 1000) && info.collider.gameObject.CompareTag("Ground")) {
            _fTimeCopy = m_fTime;
            _targetObjTrans.transform.position = info.point;
            if (_targetObjPar != null) {
                _targetObjPar.Play();
            }
            _scrCharacterMove.SetMoveFinalTarget(_targetObjTrans);
            Move(0.4f, false, false);
        }
    }

    /// <summary>
    /// Ends any burst and moves to `vecPos` through the `_Avoid` helper with the avoid flag set, so
    /// the unit normally enters Avoiding. If a posture change or turn intervenes, the flag is saved
    /// and restored when OnlyMove resumes the move.
    /// </summary>
    public void MoveToPoint(Vector3 vecPos) {
        m_uCurAttackNum = 0;
        _fTimeCopy = m_fTime;
        _Avoid.position = vecPos;
        _scrCharacterMove.SetMoveFinalTarget(_Avoid);
        Move(0.4f, false, true);
    }

    /// <summary>
    /// Breaks any cast and clears skill effects now. The victory pose starts after a random 0–1 s
    /// delay.
    /// </summary>
    public virtual void ToWin() {
        //召唤技能的已经释放出来的子弹技能效果粒子不停
        //对于召唤的子弹技能效果直接删除
        if (_charData.m_enumState == Enum_CharState.DoSkill || _charData.m_enumState == Enum_CharState.ReadyToSkill) {
            MainController.skillFunction.SkillByGameOverBeBreak(m_Fight);
        }
        m_Fight.m_SkillEffect.HideAndClear();
        Invoke("PlayToWin", Random.Range(0f, 1f));
    }

    void PlayToWin() {
        _charData.m_enumState = Enum_CharState.Victory;
        _animator.SetInteger("State", 112);
        _animator.Play("Victory");
    }

    /// <summary>
    /// Uses the mover's direction to its final target on the ground plane. A body-turning unit more
    /// than about 2.6 degrees off enters Rotate with a 0.2 s wait, saving the move flags so the
    /// move resumes as OnlyMove once aligned.
    /// </summary>
    public bool CheckMoveRotate(Enum_CharState eEnum_CharState, bool bNeedArrive, bool bAvoid) {
        Vector3 vecFinalTargetDir = _scrCharacterMove.GetFinalTargetDir();
        vecFinalTargetDir.y = 0;
        if (_charData.m_bRotateBody && Vector3.Dot(_transform.forward, vecFinalTargetDir.normalized) < 0.999f) {
            m_vecPreMoveDir = vecFinalTargetDir.normalized;
            if (aaaaa)
                vecFinalTargetDir = _scrCharacterMove.GetFinalTargetDir();
            _charData.m_enumState = Enum_CharState.Rotate;
            _charData.m_enumNextState = eEnum_CharState;
            m_bNeedArrive = bNeedArrive;
            m_bAvoid = bAvoid;
            m_fCurWaitWeaponRotate = 0.2f;
            if (!SceneBase.m_bBattleShow)
                m_bNeedArray = false;//只要不是跑位了，就不需要排队了，因为排队就变成跑位了
            return true;
        }
        return false;
    }

    /// <summary>
    /// Move request. It stops for dizziness, forbidden movement or running, or a duel skill;
    /// otherwise it ends the burst. It then stands up first if needed and turns first if needed,
    /// each time returning with the flags saved. Only then does it pick MoveToTarget, Avoiding or
    /// Run, set the stop distance and play the move animation. The mover speed is reset only when
    /// Avoiding starts or Run is newly entered, not while already running.
    /// </summary>
    void Move(float fStopDis, bool bNeedArrive, bool bAvoid) {
        // The saved flags are cleared first; the OnlyMove caller has already passed their values
        // in as arguments.
        m_bNeedArrive = false;
        m_bAvoid = false;
        if (_charData.m_enumState == Enum_CharState.Dizzy || _charData.m_SkillParam.m_iMoveForbid == 1 ||
          _charData.m_SkillParam.m_iRunForbid == 1) {
            return;
        }
        //加的是在释放技能时，不让移动出现相应动作//加的时候，在战术阶段下operation会莫名出现动作.
        if (m_Fight.m_SpecialSkill != null && m_Fight.m_SpecialSkill.m_bJueDou) {
            return;
        }
        m_uCurAttackNum = 0;
        //士兵不能连蹲带跑
        if (CheckAttackState(eAttackState.Stand, Enum_CharState.OnlyMove, bNeedArrive, bAvoid)) {
            return;
        }
        if (CheckMoveRotate(Enum_CharState.OnlyMove, bNeedArrive, bAvoid)) {
            return;
        }
        if (bNeedArrive) {
            _charData.m_enumState = Enum_CharState.MoveToTarget;
        }
        else if (bAvoid) {
            _charData.m_enumState = Enum_CharState.Avoiding;
            _scrCharacterMove.ResetCurMoveSpeed();
        }
        else if (_charData.m_enumState != Enum_CharState.Run) {
            _charData.m_enumState = Enum_CharState.Run;
            _scrCharacterMove.ResetCurMoveSpeed();
        }
        m_tTempAttackState = eAttackState.None;
        _scrCharacterMove.SetStopMoveDis(fStopDis);
        _animator.SetInteger("State", (int)Entity_State.Move);
        _animator.SetInteger("SubState", 0);
    }

    /// <summary>
    /// Returns false when the posture already matches; otherwise it starts the change and returns
    /// true so the caller stops for this frame.
    /// </summary>
    bool CheckAttackState(eAttackState eAttackState, Enum_CharState eNextCharState, bool bNeedArrive = false, bool
      bAvoid = false) {
        if (m_eAttackState == eAttackState) {
            return false;
        }
        ChangeAttackState(eAttackState, eNextCharState, bNeedArrive, bAvoid);
        return true;
    }

    /// <summary>
    /// Picks the transition animation from the current posture to the requested one, or SubState 0
    /// when none applies. The posture field changes at once, before the animation ends.
    /// StateChangeAttackStateEnd later applies the parked next state.
    /// </summary>
    void ChangeAttackState(eAttackState eAttackState, Enum_CharState eNextCharState, bool bNeedArrive, bool bAvoid) {
        _charData.m_enumState = Enum_CharState.ChangeAttackState;
        _animator.SetInteger("State", (int)Entity_State.ChangeAttack);

        int iSubState = 0;
        if (m_eAttackState == eAttackState.Stand) {
            if (eAttackState == eAttackState.Squat) {
                iSubState = (int)ESubChange.StToSq;
            } else if (eAttackState == eAttackState.Grovel) {
                iSubState = (int)ESubChange.StToGlv;
            }
        } else if (m_eAttackState == eAttackState.Squat) {
            if (eAttackState == eAttackState.Stand) {
                iSubState = (int)ESubChange.SqToSt;
            } else if (eAttackState == eAttackState.Grovel) {
                iSubState = (int)ESubChange.SqToGlv;
            }
        } else if (m_eAttackState == eAttackState.Grovel) {
            if (eAttackState == eAttackState.Stand) {
                iSubState = (int)ESubChange.GlvToSt;
            } else if (eAttackState == eAttackState.Squat) {
                iSubState = (int)ESubChange.GlvToSq;
            }
        }
        _animator.SetInteger("SubState", iSubState);
        _charData.m_enumNextState = eNextCharState;
        m_eAttackState = eAttackState;
        m_bNeedArrive = bNeedArrive;
        m_bAvoid = bAvoid;
    }

    /// <summary>
    /// Plays the shell-style hit reaction for the current posture (SubState 1, 2 or 3) and enters
    /// BeAttack. Dead units and corpses are left alone.
    /// </summary>
    public void AvoidShell(Vector3 dir) {
        if (_charData.m_enumState == Enum_CharState.Dead || _charData.m_enumState == Enum_CharState.Corpse) {
            return;
        }
        _animator.SetInteger("State", (int)Entity_State.HeroHurt);
        switch (m_eAttackState) {
            case eAttackState.Stand:
                _animator.SetInteger("SubState", 1);
                break;
            case eAttackState.Squat:
                _animator.SetInteger("SubState", 2);
                break;
            case eAttackState.Grovel:
                _animator.SetInteger("SubState", 3);
                break;
            default:
                break;
        }
        _animator.SetInteger("SubStateTwo", 2);
        _charData.m_enumState = Enum_CharState.BeAttack;
    }

    /// <summary>
    /// Dodge reaction to incoming fire. It is refused while already dodging, without a shooter,
    /// when dead, during cooldown or when the army may not dodge. It then succeeds with
    /// `m_uAvoidProbability` percent chance: Random.Range(1, 101) gives 1–100, so 30 means a 30%
    /// chance.
    /// </summary>
    public virtual void HeroAvoid(FightBase fight, Vector3 vecBombPos) {
        if (m_bAvoiding) { //自己正在执行躲避行为,不再执行其他行为.
            return;
        }
        if (fight == null){
            return;
        }
        if (_charData.m_enumState == Enum_CharState.Dead || _charData.m_enumState == Enum_CharState.Corpse) {
            return;
        }
        if (m_fAvoidCD > 0) {
            return;
        }
        if (!CSArmyMgr.CanAvoid(m_Fight)) {
            return;
        }
        int iRan = Random.Range(1, 101);
        if (iRan > _charData.m_uAvoidProbability) {
            return;
        }
        Vector3 vecAvoidPath = Vector3.zero;
        if (fight.m_CharData.m_enumBulletType == Enum_BulletType.Shell) {
            Vector3 vecCross = vecBombPos - transform.position;
            vecCross.y = 0;
            vecCross = vecCross.normalized;
            // Crossing the flat direction with up gives a sideways direction. For example, a bomb
            // straight along +x gives Cross((1,0,0),(0,1,0)) = (0,0,1), and the random flip
            // chooses left or right.
            vecCross = Vector3.Cross(vecCross, Vector3.up);
            vecCross = Random.Range(0, 2) == 0 ? vecCross : -vecCross;
            // For shells, this unit only turns sideways and passes the direction to its army; it
            // starts no move of its own.
            _transform.rotation = Quaternion.LookRotation(vecCross);
            m_fAvoidCD = m_fShellAllCD;
            CSArmyMgr.ArmyMemberAvoidShell(m_Fight, vecCross);
        } else if (fight.m_CharData.m_enumBulletType == Enum_BulletType.Bullet) {
            Vector3 vecCross = fight.transform.position - transform.position;
            vecCross.y = 0;
            vecCross = vecCross.normalized;
            vecCross = Vector3.Cross(vecCross, Vector3.up);
            vecCross = Random.Range(0, 2) == 0 ? vecCross : -vecCross;
            // For bullets, the unit steps one unit sideways from the shooter's line and its army
            // is sent to the same point.
            vecAvoidPath = transform.position + vecCross;
            m_fAvoidCD = m_fBulletAllCD;
            m_bAvoiding = true;
            MoveToPoint(vecAvoidPath);
            CSArmyMgr.ArmyMemberMoveTo(m_Fight, vecAvoidPath);
        }
    }

    protected virtual void UpdataAvoidCD() {
        if (m_fAvoidCD > 0) {
            m_fAvoidCD -= Time.deltaTime;
        }
    }

    /// <summary>
    /// 战术展示不允许士兵躲避,兼容2.0更新之后战术展示阶段显示移动方向问题.
    /// </summary>
    protected virtual bool CheckNeedAvoid() {
        if (SceneBase.m_bBattleShow) {
            return false;
        }
        if (m_bCanNotMove) {
            return false;
        }
        if (m_bAvoiding) { //执行完其他移动操作,没必要再判断了,太浪费时间.
            return false;
        }
        if (m_Fight != m_Fight.m_army.m_center) { //不存在一个队伍有两个队长.
            return false;
        }
        if (m_Fight.m_CharData.m_enumAttackType == Enum_AttackType.Resume) { //从天而降的士兵.不需要躲避.
            return false;
        }
        if (!CSArmyMgr.CanAvoid(m_Fight)) {
            return false;
        }
        if (_charData.m_enumKindType == Enum_KindType.Hero) {
            float disMin = 0;
            FightBase fightAvoid = CharacterInMap.CheckNeedAvoid(m_Fight, m_Fight.m_CharData.m_fArmyRadius + 5, ref
              disMin, false, default(Vector3));

            if (fightAvoid == null) { //没有检测到
                return false;
            }
            Vector3 vecAvoidPos = CharacterInMap.GetAvoidPos(m_Fight, fightAvoid, ref disMin, false);

            //避免跑出游戏区域
            if (vecAvoidPos.z > SCR_MapWidthLimit.ms_instance._fUpLinePosZ || vecAvoidPos.z <
              SCR_MapWidthLimit.ms_instance._fDownLinePosZ) {
                return false;
            }

            m_bAvoiding = true;
            MoveToPoint(vecAvoidPos);
            CSArmyMgr.ArmyMemberMoveTo(m_Fight, vecAvoidPos);

        } else if (_charData.m_enumKindType == Enum_KindType.Tank) {
            if (_charData.m_enumState != Enum_CharState.Run) {
                return false;
            }
            float disMin = 0;
            FightBase fightAvoid = CharacterInMap.CheckNeedAvoid(m_Fight, m_Fight.m_collider.m_fRadius * 2,
              ref disMin, true, default(Vector3));

            if (fightAvoid == null) { //没有检测到
                return false;
            }
            Vector3 vecAvoidPos = CharacterInMap.GetAvoidPos(m_Fight, fightAvoid, ref disMin, true);

            //避免跑出游戏区域
            if (vecAvoidPos.z > SCR_MapWidthLimit.ms_instance._fUpLinePosZ || vecAvoidPos.z <
              SCR_MapWidthLimit.ms_instance._fDownLinePosZ) {
                return false;
            }

            m_bAvoiding = true;
            MoveToPoint(vecAvoidPos);

        }
        // This returns true once a dodge has started, so the caller stops for this frame and the
        // Avoiding state is kept.
        return m_bAvoiding;
    }

    /// <summary>
    /// 移动到队长身边
    /// </summary>
    bool CheckNeedMoveToCaptain() {
        if (m_bCanNotMove) {
            return false;
        }
        FightBase captainFight = m_Fight.m_army.m_center;//队长fight。
        if (m_Fight.m_bCenter || m_bAvoiding || captainFight.m_StateHandler.m_bAvoiding || captainFight.m_CharData.m_enumState == Enum_CharState.Run) {
            return false;
        }
        float fRadius = _charData.m_fArmyRadius;//队伍半径
        float fDis = Vector3.Distance(_transform.position, captainFight.m_Transform.position);//我跟队长的距离
        if (fDis < fRadius) {//我距队长的距离小于队伍半径
            if (!m_Fight.m_bInArmy) {
                m_Fight.m_bInArmy = true;
                CSArmyMgr.UpdataArmyCenterHp(m_Fight);
            }
            return false;
        }

        float curRadius = captainFight.m_CharData.m_fArmyRadius;
        Vector3 vecTargetPos = captainFight.m_Transform.position;
        Vector3 vecPos = Vector3.zero;
        // Rejection sampling: points come from a square inset 0.3 from the captain's radius and
        // are retried until within the radius. For example, with a radius of 2, an offset of (1.5,
        // 1.5) is 2.12 away and is redrawn.
        do {
            vecPos = new Vector3(Random.Range(vecTargetPos.x - curRadius + 0.3f, vecTargetPos.x + curRadius - 0.3f)
                , vecTargetPos.y, Random.Range(vecTargetPos.z - curRadius + 0.3f, vecTargetPos.z + curRadius - 0.3f));
            fDis = Vector3.Distance(vecTargetPos, vecPos);
        } while (fDis > curRadius);

        m_bAvoiding = true;
        MoveToPoint(vecPos);
        return true;
    }

    /// <summary>
    /// true 玩家控制.
    /// false 电脑控制.
    /// </summary>
    public bool IsControl {
        set { _bControl = value; }
        get { return _bControl; }
    }

    public void SetMoveFinalTarget(Transform trans) {
        _scrCharacterMove.SetMoveFinalTarget(trans);
    }

    /// <summary>
    /// Called when a posture change finishes. A parked Idle goes through ToIdle, which can still
    /// turn into OnDead, and a parked Dizzy re-enters ToDizzy. Any other state is applied directly,
    /// with OnlyMove also resetting the mover speed so Update resumes the saved move.
    /// </summary>
    public void StateChangeAttackStateEnd() {
        switch (_charData.m_enumNextState) {
            case Enum_CharState.Idle:
                ToIdle();
                break;
            case Enum_CharState.Dizzy:
                ToDizzy();
                break;
            default:
                _charData.m_enumState = _charData.m_enumNextState;
                if (_charData.m_enumState == Enum_CharState.OnlyMove) {
                    _scrCharacterMove.ResetCurMoveSpeed();
                }
                break;
        }
    }

    public void SetCurMoveSpeed() {
        _scrCharacterMove.SetCurMoveSpeed();
    }

    //进入石碑游戏解决delay无法销毁问题
    void OnDestroy() {
        // Cancels pending Invoke calls, the ToAttack retries and PlayToWin, so none runs on a
        // destroyed object.
        CancelInvoke();
    }

}
