/*
 * Runs a pooled projectile from a shooter to a target or ground point and applies its impact.
 * SetTarget reads the bullet's tuning from a "Bullet_Client" config row, resets per-flight state
 * on a reused instance and picks a start or aim point for the chosen flight kind. After a short
 * wait, FixedUpdate sends each physics step to one flight method per kind. When a flight ends, the
 * bullet records the skill target, invokes OnFinished with a ref flag that can suppress the impact
 * effect, plays a sound, and returns itself to the pool. The shooter's skill aim point and list
 * are read and cleared here, and so is its chain-lightning state; OneTargetHarm and
 * RangeTargetHarm have the same (ref bool, Vector3) shape as the OnFinished calls and apply damage
 * through GetBulletHurt.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Character.Data;
using Assets.Code.Load;
using Assets.Code.Restraint;
using Assets.Code.Sound;
using Assets.Code.Tool.Collider;
using Assets.Code.UI.Common;
using PathologicalGames;
using ThinksquirrelSoftware.Utilities;
using UnityEngine;

public class CommonBullet : MonoBehaviour
{
	/// <summary>
	/// Caches the transform and sphere collider once per instance; CurveTrigger and LineTrigger
	/// need m_collider for their overlap tests.
	/// </summary>
	private void Awake()
	{
		this._transform = base.transform;
		this.m_collider = base.transform.GetComponent<MySphereCollider>();
	}

	/// <summary>
	/// Gives the travel budget for Line-style flights: attack range plus 3, so a range of 20 allows
	/// 23 units before the bullet expires. Skill bullets replace this with 60 in SetTarget.
	/// </summary>
	private float GetfDist(FightBase objActivity)
	{
		return objActivity.m_CharData.m_fAttackRange + 3f;
	}

	/// <summary>
	/// Must run before each flight, including on a reused pooled instance, because it reopens the
	/// FixedUpdate gate and restarts the frame wait. Most columns go through int.Parse or
	/// float.Parse, so an empty or non-numeric cell throws here; only the two binding columns are
	/// guarded against empty.
	/// </summary>
	public void SetTarget(FightBase objActivity, FightBase target, SpawnPool pool, FlyEndCallBack FinishCallback, CommonBullet.EnumFlyKind flykind = CommonBullet.EnumFlyKind.Line, bool bHitSuccess = true, bool bCritical = false, bool bIsSkillBullet = false, int uIndex = 0)
	{
		this.m_bCanUpdate = true;
		this.m_uWaitFrame = 0;
		this._pool = pool;
		this._bfly = true;
		this._objActivityFight = objActivity;
		this._objTargetFight = target;
		this._fdist = this.GetfDist(objActivity);
		this.m_enumFlyKind = flykind;
		this.OnFinished = FinishCallback;
		this.m_bHitSuccess = bHitSuccess;
		this.m_bCritical = bCritical;
		this.m_bIsSkillBullet = bIsSkillBullet;
		// The row for the normal bullet is looked up first, and skill bullets then replace it with
		// the row for the shooter's current skill bullet.
		ConfigRow value = ConfigData.GetValue("Bullet_Client", objActivity.m_CharData.m_sBullet);
		if (bIsSkillBullet)
		{
			value = ConfigData.GetValue("Bullet_Client", objActivity.m_CharData.m_sCurSkillBullet);
			this._fdist = 60f;
		}
		this.m_sBulletPrefab = value.GetValue("BulletPrefab");
		this.m_fBombRange = float.Parse(value.GetValue("BombRange"));
		this.m_uHeroAudio = int.Parse(value.GetValue("HeroAudio"));
		this.m_uTankAudio = int.Parse(value.GetValue("TankAudio"));
		this.m_uEarthAudio = int.Parse(value.GetValue("EarthAudio"));
		// Speed is parsed as an int and then widened, so a decimal value such as "1.5" in
		// BulletSpeed throws instead of being read.
		this.speed = (float)int.Parse(value.GetValue("BulletSpeed"));
		this.m_uCanAttackNum = int.Parse(value.GetValue("AttackNum"));
		this.m_sHeroEffect = value.GetValue("HeroEffect");
		this.m_sTankEffect = value.GetValue("TankEffect");
		this.m_sEarthEffect = value.GetValue("EarthEffect");
		this.m_TargetPosEffect = value.GetValue("TargetPosEffect");
		this.m_sBulletBombEffect = value.GetValue("BulletBombEffect");
		this.m_uPenetrating = int.Parse(value.GetValue("Penetrating"));
		this.m_uLanuchAngle = int.Parse(value.GetValue("LaunchAngle"));
		// Only the exact value 1 turns camera shake on; any other number leaves it off.
		this.m_bCameraShake = (int.Parse(value.GetValue("CameraShake")) == 1);
		this.m_sHeroBeHitEffect = value.GetValue("HeroBeHitEffect");
		this.m_sTankBeHitEffect = value.GetValue("TankBeHitEffect");
		this.m_iBulletOffset = int.Parse(value.GetValue("BulletOffset"));
		// An empty cell gives false without parsing, while any non-empty text must be an integer
		// and is true only when it is 1.
		this.m_bHeroBeHitEffectBinding = (!value.GetValue("HeroBeHitEffectBinding").Equals(string.Empty) && int.Parse(value.GetValue("HeroBeHitEffectBinding")) == 1);
		this.m_bTankBeHitEffectBinding = (!value.GetValue("TankBeHitEffectBinding").Equals(string.Empty) && int.Parse(value.GetValue("TankBeHitEffectBinding")) == 1);
		// The shared skill point is copied only when it is set, for skill bullets; otherwise
		// the point of a reused instance is cleared.
		this.m_vecPosSkillBulletPos = Vector3.zero;
		if (this._objActivityFight.m_vecSkillBulletPos != Vector3.zero && bIsSkillBullet)
		{
			this.m_vecPosSkillBulletPos = this._objActivityFight.m_vecSkillBulletPos;
		}
		// ObliqueLine runs both setups: when uIndex is 0 the first call clears the shooter's skill
		// point, but SetCurvePos still works from the copy made above.
		if (flykind == CommonBullet.EnumFlyKind.Curve)
		{
			this.SetCurvePos(uIndex);
		}
		else if (flykind == CommonBullet.EnumFlyKind.AirLine)
		{
			this.SetAirLineBulletPos();
		}
		else if (flykind == CommonBullet.EnumFlyKind.ObliqueLine)
		{
			this.SetObliqueLineBulletPos(uIndex);
			this.SetCurvePos(uIndex);
		}
		// Resetting to 0 also re-enables LineFly's third steering branch, which skips only when
		// currentDist is -1.
		this.currentDist = 0f;
	}

	/// <summary>
	/// Points the bullet straight down and places it above its landing point at height
	/// m_iBulletOffset, so ObliqueLineFly ends once it has fallen below y = 0. The landing point is
	/// picked the same way as in SetCurvePos.
	/// </summary>
	private void SetObliqueLineBulletPos(int uIndex)
	{
		base.transform.rotation = Quaternion.LookRotation(Vector3.down);
		if (this.m_vecPosSkillBulletPos != Vector3.zero && this.m_bIsSkillBullet)
		{
			base.transform.position = new Vector3(this.m_vecPosSkillBulletPos.x, (float)this.m_iBulletOffset, this.m_vecPosSkillBulletPos.z);
		}
		else
		{
			base.transform.position = new Vector3(base.transform.position.x, (float)this.m_iBulletOffset, base.transform.position.z);
		}
		// A skill volley reads the shooter's list one-based: with three points, uIndex 1 to 3 use
		// elements 0 to 2, and uIndex 3 clears the shared point so later bullets fall back to the
		// target.
		if (this.m_vecPosSkillBulletPos != Vector3.zero && this.m_bIsSkillBullet)
		{
			if (uIndex == 0)
			{
				base.transform.position = this.m_vecPosSkillBulletPos;
				this._objActivityFight.m_vecSkillBulletPos = Vector3.zero;
			}
			else
			{
				Vector3 vector = this._objActivityFight.m_lstSkillBulletPos[uIndex - 1];
				vector.y = (float)this.m_iBulletOffset;
				base.transform.position = vector;
				if (uIndex == this._objActivityFight.m_lstSkillBulletPos.Count)
				{
					this._objActivityFight.m_vecSkillBulletPos = Vector3.zero;
				}
			}
		}
		else if (this._objTargetFight)
		{
			if (this.m_bHitSuccess)
			{
				base.transform.position = this._objTargetFight.m_Transform.position;
			}
			else
			{
				// A miss lands on a random horizontal direction at bomb range plus 0.5 from the
				// target; with a bomb range of 2 that is 2.5 units away, just outside the splash.
				Vector3 normalized = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f)).normalized;
				base.transform.position = this._objTargetFight.m_Transform.position + normalized * (this.m_fBombRange + 0.5f);
			}
		}
		else
		{
			// With no target, the bullet lands attack-range units straight ahead of where the
			// shooter faces.
			base.transform.position = this._objActivityFight.m_Transform.position + this._objActivityFight.m_Transform.rotation * Vector3.forward * this._objActivityFight.m_CharData.m_fAttackRange;
		}
	}

	/// <summary>
	/// Only lifts the bullet to the configured height and keeps its current facing. AirLineFly then
	/// follows that forward vector until the bullet passes below ground.
	/// </summary>
	private void SetAirLineBulletPos()
	{
		if (this.m_vecPosSkillBulletPos != Vector3.zero && this.m_bIsSkillBullet)
		{
			base.transform.position = new Vector3(this.m_vecPosSkillBulletPos.x, (float)this.m_iBulletOffset, this.m_vecPosSkillBulletPos.z);
		}
		else
		{
			base.transform.position = new Vector3(base.transform.position.x, (float)this.m_iBulletOffset, base.transform.position.z);
		}
	}

	/// <summary>
	/// Chooses the fixed point that CurveFly and CurveTrigger arc toward on every step. The order
	/// is: skill point or list entry, then the target (offset on a miss), then a point ahead of the
	/// shooter.
	/// </summary>
	private void SetCurvePos(int uIndex = 0)
	{
		if (this.m_vecPosSkillBulletPos != Vector3.zero && this.m_bIsSkillBullet)
		{
			if (uIndex == 0)
			{
				this.m_vecCurvePos = this.m_vecPosSkillBulletPos;
				this._objActivityFight.m_vecSkillBulletPos = Vector3.zero;
			}
			else
			{
				this.m_vecCurvePos = this._objActivityFight.m_lstSkillBulletPos[uIndex - 1];
				if (uIndex == this._objActivityFight.m_lstSkillBulletPos.Count)
				{
					this._objActivityFight.m_vecSkillBulletPos = Vector3.zero;
				}
			}
		}
		else if (this._objTargetFight)
		{
			if (this.m_bHitSuccess)
			{
				this.m_vecCurvePos = this._objTargetFight.m_Transform.position;
			}
			else
			{
				Vector3 normalized = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f)).normalized;
				this.m_vecCurvePos = this._objTargetFight.m_Transform.position + normalized * (this.m_fBombRange + 0.5f);
			}
		}
		else
		{
			this.m_vecCurvePos = this._objActivityFight.m_Transform.position + this._objActivityFight.m_Transform.rotation * Vector3.forward * this._objActivityFight.m_CharData.m_fAttackRange;
		}
	}

	/// <summary>
	/// Nothing moves until SetTarget sets m_bCanUpdate. Because of the counter, motion starts on
	/// the third step after SetTarget. Inside FixedUpdate, Unity's Time.deltaTime gives the fixed
	/// step, so movement per step is speed times that step.
	/// </summary>
	private void FixedUpdate()
	{
		if (!this.m_bCanUpdate)
		{
			return;
		}
		this.m_uWaitFrame++;
		if (this._bfly && this.m_uWaitFrame > 2)
		{
			// A scene-wide flag ends every bullet still in flight without any callback, effect or
			// sound.
			if (SceneBase.m_bIsDestroyBullet && base.gameObject != null)
			{
				this.DesBullet();
				return;
			}
			switch (this.m_enumFlyKind)
			{
			case CommonBullet.EnumFlyKind.Line:
				this.LineFly();
				break;
			case CommonBullet.EnumFlyKind.Curve:
				this.CurveFly();
				break;
			case CommonBullet.EnumFlyKind.Trace:
				this.TraceFly();
				break;
			case CommonBullet.EnumFlyKind.LineTrigger:
				this.LineTrigger();
				break;
			case CommonBullet.EnumFlyKind.CurveTrigger:
				this.CurveTrigger();
				break;
			case CommonBullet.EnumFlyKind.AirLine:
				this.AirLineFly();
				break;
			case CommonBullet.EnumFlyKind.ObliqueLine:
				this.ObliqueLineFly();
				break;
			case CommonBullet.EnumFlyKind.ChainLightning:
				this.ChainLightningFly();
				break;
			case CommonBullet.EnumFlyKind.SuperSpacetime:
				this.SuperSpacetimeFly();
				break;
			}
		}
	}

	/// <summary>
	/// A ground landing counts as a hit for the effect and leaves the callback free to cancel it
	/// through the ref flag. The earth sound plays after despawn because PlaySound only uses the
	/// audio ids stored in fields.
	/// </summary>
	private void AirLineFly()
	{
		this._transform.position += this._transform.forward * this.speed * Time.deltaTime;
		if (this._transform.position.y < 0f)
		{
			bool obj = true;
			// Runs before OnFinished so the callback can read the shooter's skill target for this
			// bullet.
			this.SetSkillTarget();
			this.OnFinished(ref obj, base.transform.position);
			if (obj)
			{
				this.CreateBulletEffect(true, this._transform.position);
			}
			this.DesBullet();
			this.PlaySound(false);
		}
	}

	/// <summary>
	/// Chain lightning flies like a Line bullet; its beam is built in DesBullet when the flight
	/// ends.
	/// </summary>
	private void ChainLightningFly()
	{
		this.LineFly();
	}

	private void SuperSpacetimeFly()
	{
		this.LineFly();
	}

	/// <summary>
	/// Same ending as AirLineFly; only the starting setup in SetTarget differs.
	/// </summary>
	private void ObliqueLineFly()
	{
		this._transform.position += this._transform.forward * this.speed * Time.deltaTime;
		if (this._transform.position.y < 0f)
		{
			bool obj = true;
			this.SetSkillTarget();
			this.OnFinished(ref obj, base.transform.position);
			if (obj)
			{
				this.CreateBulletEffect(true, this._transform.position);
			}
			this.DesBullet();
			this.PlaySound(false);
		}
	}

	/// <summary>
	/// Steers every step toward the skill point, else toward the live target plus 1 up, else toward
	/// the last aim point it remembered. A missed shot never steers and flies straight until its
	/// travel budget runs out.
	/// </summary>
	private void LineFly()
	{
		// This check does not need m_bIsSkillBullet, because SetTarget fills
		// m_vecPosSkillBulletPos only for skill bullets.
		if (this.m_vecPosSkillBulletPos != Vector3.zero && this.m_bHitSuccess)
		{
			this._transform.LookAt(this.m_vecPosSkillBulletPos);
			this.m_TargetCurvePos = this.m_vecPosSkillBulletPos;
		}
		else if (this._objTargetFight != null && this._objTargetFight.m_Transform != null && this.m_bHitSuccess)
		{
			this._transform.LookAt(this._objTargetFight.m_Transform.position + Vector3.up);
			this.m_TargetCurvePos = this._objTargetFight.m_Transform.position + Vector3.up;
		}
		else if (this.currentDist != -1f && this.m_bHitSuccess)
		{
			this._transform.LookAt(this.m_TargetCurvePos);
		}
		// The budget drops by one step of travel each step; at speed 60 and a 0.02 s step that is
		// 1.2 units, so 23 units last about 20 steps.
		this._fdist -= this.speed * Time.deltaTime;
		this._transform.position += this._transform.forward * this.speed * Time.deltaTime;
		if (this.m_vecPosSkillBulletPos != Vector3.zero)
		{
			// Distance is measured on the XZ plane only, so the 1-unit lift on the aim point and
			// the bullet's own height do not delay the hit.
			this.currentDist = Vector2.Distance(new Vector2(this._transform.position.x, this._transform.position.z), new Vector2(this.m_vecPosSkillBulletPos.x, this.m_vecPosSkillBulletPos.z));
		}
		else if (this._objTargetFight != null && this._objTargetFight.m_Transform != null)
		{
			this.currentDist = Vector2.Distance(new Vector2(this._transform.position.x, this._transform.position.z), new Vector2(this._objTargetFight.m_Transform.position.x, this._objTargetFight.m_Transform.position.z));
		}
		else if (this.m_TargetCurvePos != Vector3.zero)
		{
			this.currentDist = Vector2.Distance(new Vector2(this._transform.position.x, this._transform.position.z), new Vector2(this.m_TargetCurvePos.x, this.m_TargetCurvePos.z));
		}
		// The hit radius is the target's collider radius, or 1 when the target is gone.
		float num = (this._objTargetFight == null) ? 1f : this._objTargetFight.m_collider.m_fRadius;
		// A hit needs a successful roll and either a skill bullet or a live target, so misses
		// always end through the travel-budget branch.
		if (this.currentDist < num && this.m_bHitSuccess && (this.m_bIsSkillBullet || this._objTargetFight != null))
		{
			// The ricochet roll only adds its effect and text; the callback, impact effect and hit
			// sound still follow.
			if (this._objActivityFight.m_CharData.m_enumBulletType == Enum_BulletType.Common && !this.m_bIsSkillBullet && this.CheckRicochet())
			{
				this.CreateRicochetEffect(this._transform.position);
			}
			bool obj = true;
			this.SetSkillTarget();
			this.OnFinished(ref obj, base.transform.position);
			if (obj)
			{
				this.CreateBulletEffect(true, this._transform.position);
			}
			this.PlaySound(true);
			this.DesBullet();
		}
		else if (this._fdist < 0f)
		{
			this.CreateBulletEffect(false, this._transform.position);
			this.PlaySound(false);
			this.DesBullet();
		}
	}

	/// <summary>
	/// Spawns a ground effect with a random yaw of 0 to 360 degrees, then a UI marker. The marker's
	/// position goes from world to screen through the main camera, back to world through the UI
	/// camera at the canvas plane distance, then into canvas-local space. Both objects return to
	/// the pool after 2 seconds.
	/// </summary>
	private void CreateRicochetEffect(Vector3 vecEffectPos)
	{
		vecEffectPos.y = 0f;
		Transform transform = this._pool.Spawn("PRE_tiaodan");
		transform.eulerAngles = new Vector3(0f, (float)UnityEngine.Random.Range(0, 361), 0f);
		transform.position = vecEffectPos;
		this._pool.Despawn(transform, 2f);
		transform = this._pool.Spawn("PRE_TiaodanBuff");
		transform.SetParent(BattleUIManger.GetInst().transform.parent);
		Vector3 position = Camera.main.WorldToScreenPoint(vecEffectPos);
		Vector3 position2 = BattleUIManger.GetInst()._Camera.ScreenToWorldPoint(new Vector3(position.x, position.y, BattleUIManger.GetInst()._Canves.planeDistance));
		Vector3 anchoredPosition = BattleUIManger.GetInst()._Canves.transform.worldToLocalMatrix.MultiplyPoint(position2);
		transform.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
		transform.transform.localScale = Vector3.one;
		this._pool.Despawn(transform, 2f);
		if (SceneBase.m_bBattleShow)
		{
			// The floating text needs the target's transform and shows only while the battle
			// display flag is on.
			CSUINum.f_instance.ShowUIDamageNum(DamageNumType.eDNT_Normal, Color.yellow, ConfigData.GetStaticText("81064"), this._objTargetFight.transform);
		}
	}

	/// <summary>
	/// Targets on the shooter's own side never ricochet. Otherwise a roll from 1 to 100 succeeds
	/// when it is at most block ratio minus penetration; for example, block 30 and penetration 10
	/// give a 20% chance.
	/// </summary>
	private bool CheckRicochet()
	{
		if (this._objTargetFight != null && this._objActivityFight.m_CharData.m_enumSide == this._objTargetFight.m_CharData.m_enumSide)
		{
			return false;
		}
		int num = UnityEngine.Random.Range(1, 101);
		return num <= this._objTargetFight.m_CharData.m_fNewBlockRatio - this.m_uPenetrating;
	}

	/// <summary>
	/// On a hit, a Hero target gets the hero sound, and any other target, or none, gets the tank
	/// sound. A ground ending always plays the earth sound.
	/// </summary>
	private void PlaySound(bool bHitTarget)
	{
		if (bHitTarget)
		{
			if (this._objTargetFight != null && this._objTargetFight.m_CharData.m_enumKindType == Enum_KindType.Hero)
			{
				CSAudioMgr.PlayBattleAudio(this.m_uHeroAudio, 1f);
			}
			else
			{
				CSAudioMgr.PlayBattleAudio(this.m_uTankAudio, 1f);
			}
		}
		else
		{
			CSAudioMgr.PlayBattleAudio(this.m_uEarthAudio, 1f);
		}
	}

	/// <summary>
	/// Arcs toward m_vecCurvePos: it looks at the point, then pitches up by the launch angle scaled
	/// by remaining distance over attack range, with that ratio capped at 1. With angle 40, range
	/// 20 and 10 units left the pitch is 20 degrees, and it is always limited to plus or minus 58.
	/// </summary>
	private void CurveTrigger()
	{
		base.transform.LookAt(this.m_vecCurvePos);
		float num = Mathf.Min(1f, Vector3.Distance(base.transform.position, this.m_vecCurvePos) / this._objActivityFight.m_CharData.m_fAttackRange) * (float)this.m_uLanuchAngle;
		this._transform.rotation = this._transform.rotation * Quaternion.Euler(Mathf.Clamp(-num, -58f, 58f), 0f, 0f);
		this.currentDist = Vector3.Distance(this._transform.position, this.m_vecCurvePos);
		// The step is capped at the remaining distance, so the bullet cannot pass the aim point.
		base.transform.Translate(Vector3.forward * Mathf.Min(this.speed * Time.deltaTime, this.currentDist));
		// An overlap with the target's collider ends the flight with the hit sound. Reaching
		// within 0.1 of the point ends it with the ground sound, yet both endings request the hit
		// effect.
		if (this.m_bHitSuccess && this._objTargetFight != null && this._objActivityFight != null && this.m_collider.IsTrigger(this._objTargetFight.m_collider))
		{
			bool obj = true;
			this.SetSkillTarget();
			this.OnFinished(ref obj, base.transform.position);
			if (obj)
			{
				this.CreateBulletEffect(true, this._transform.position);
			}
			this.DesBullet();
			this.PlaySound(true);
		}
		else if (this.currentDist < 0.1f)
		{
			bool obj2 = true;
			this.SetSkillTarget();
			this.OnFinished(ref obj2, base.transform.position);
			if (obj2)
			{
				this.CreateBulletEffect(true, this._transform.position);
			}
			this.DesBullet();
			this.PlaySound(false);
		}
	}

	/// <summary>
	/// Used when no target was given: the bullet flies straight, and the collider check against the
	/// shooter's side supplies whichever FightBase it touches.
	/// </summary>
	private void LineTrigger()
	{
		this._fdist -= this.speed * Time.deltaTime;
		this._transform.position += this._transform.forward * this.speed * Time.deltaTime;
		FightBase fightBase = null;
		if (this.m_bHitSuccess && this._objTargetFight == null && this._objActivityFight != null && this.m_collider.IsTrigger(this._objActivityFight.m_CharData.m_enumSide, ref fightBase))
		{
			FightBase component = fightBase.transform.GetComponent<FightBase>();
			if (component != null)
			{
				// The found fighter becomes the target, so the callback, effect choice and hit
				// sound all apply to it.
				this._objTargetFight = component;
				bool obj = true;
				this.SetSkillTarget();
				this.OnFinished(ref obj, base.transform.position);
				if (obj)
				{
					this.CreateBulletEffect(true, this._transform.position);
				}
				this.DesBullet();
				this.PlaySound(true);
				return;
			}
		}
		// Without a contact, the flight ends as a ground miss once the travel budget is used up.
		if (this._fdist < 0f)
		{
			this.CreateBulletEffect(false, this._transform.position);
			this.DesBullet();
			this.PlaySound(false);
		}
	}

	/// <summary>
	/// Ends the flight. For the two beam kinds it may first build a lightning object between the
	/// shooter and the target. It then stops updates and hands the bullet back through SCR_Bullet
	/// when that component is present, or straight to the pool.
	/// </summary>
	private void DesBullet()
	{
		// Unity's overloaded == reports a destroyed object as null, so a bullet that was already
		// destroyed is left alone.
		if (base.gameObject == null)
		{
			return;
		}
		if (this.m_enumFlyKind == CommonBullet.EnumFlyKind.ChainLightning)
		{
			// Only one main beam exists per shooter at a time; a new one is built only while the
			// shooter's m_goChainLightning slot is empty.
			if (this._objActivityFight.m_goChainLightning == null && this._objTargetFight != null)
			{
				// The beam starts at the shooter's bullet line bone, or at its current attack
				// point when that bone is missing.
				Transform transform = (this._objActivityFight.m_BoneInfo.BulletLinePoint == null) ? this._objActivityFight.m_BoneInfo.AttackPoint[this._objActivityFight.m_uCurAttackPointIndex] : this._objActivityFight.m_BoneInfo.BulletLinePoint;
				if (transform != null)
				{
					bool flag = true;
					if (this.m_bIsSkillBullet)
					{
						// Skill bullets use the bullet name the shooter picks for this target; if
						// that has no config row, no beam is built.
						ConfigRow value = ConfigData.GetValue("Bullet_Client", this._objActivityFight.GetBulletName(this._objTargetFight));
						if (value != null)
						{
							this.m_sBulletPrefab = value.GetValue("BulletPrefab");
						}
						else
						{
							flag = false;
						}
					}
					if (flag)
					{
						// The prefab cell is a comma list, and the main beam uses its first entry.
						string[] array = this.m_sBulletPrefab.Split(new char[]
						{
							','
						});
						GameObject gameObject = CSPrefabMgr.f_instance.CreateGameObjectByPath(array[0]);
						gameObject.transform.SetParent(this._objActivityFight.gameObject.transform);
						gameObject.transform.localScale = Vector3.one;
						gameObject.transform.localPosition = Vector3.one;
						this._objActivityFight.m_goChainLightning = gameObject;
						UVChainLightning component = gameObject.GetComponent<UVChainLightning>();
						component.start = transform;
						// The target's anchor object is created once and then reused by every
						// later beam aimed at that fighter.
						if (this._objTargetFight.m_goLightingPoint == null)
						{
							GameObject gameObject2 = new GameObject();
							gameObject2.name = "TargetPoint";
							this._objTargetFight.m_goLightingPoint = gameObject2;
						}
						// The anchor is only moved onto a target that is still alive; for a dead
						// target or a corpse it stays where it was.
						if (this._objTargetFight.m_CharData.m_enumState != Enum_CharState.Dead && this._objTargetFight.m_CharData.m_enumState != Enum_CharState.Corpse)
						{
							if (this._objTargetFight.m_BoneInfo != null && this._objTargetFight.m_BoneInfo._LinkPoint != null)
							{
								this._objTargetFight.m_goLightingPoint.transform.SetParent(this._objTargetFight.m_BoneInfo._LinkPoint);
							}
							else
							{
								this._objTargetFight.m_goLightingPoint.transform.SetParent(this._objTargetFight.transform);
							}
							this._objTargetFight.m_goLightingPoint.transform.localPosition = Vector3.zero;
							this._objTargetFight.m_goLightingPoint.transform.localScale = Vector3.one;
							this._objTargetFight.m_goLightingPoint.transform.localEulerAngles = Vector3.zero;
						}
						component.target = this._objTargetFight.m_goLightingPoint.transform;
						gameObject.SetActive(true);
					}
				}
			}
		}
		else if (this.m_enumFlyKind == CommonBullet.EnumFlyKind.SuperSpacetime && this._objActivityFight.m_goChainLightning == null && this._objTargetFight != null)
		{
			// SuperSpacetime builds a beam from the first prefab entry and a second object from
			// the second entry, placed at the target's link bone or its root.
			Transform transform2 = (this._objActivityFight.m_BoneInfo.BulletLinePoint == null) ? this._objActivityFight.m_BoneInfo.AttackPoint[this._objActivityFight.m_uCurAttackPointIndex] : this._objActivityFight.m_BoneInfo.BulletLinePoint;
			if (transform2 != null)
			{
				if (this.m_bIsSkillBullet)
				{
					ConfigRow value2 = ConfigData.GetValue("Bullet_Client", this._objActivityFight.GetBulletName(this._objTargetFight));
					this.m_sBulletPrefab = value2.GetValue("BulletPrefab");
				}
				string[] array2 = this.m_sBulletPrefab.Split(new char[]
				{
					','
				});
				GameObject gameObject3 = CSPrefabMgr.f_instance.CreateGameObjectByPath(array2[0]);
				GameObject gameObject4 = CSPrefabMgr.f_instance.CreateGameObjectByPath(array2[1]);
				gameObject3.transform.SetParent(this._objActivityFight.gameObject.transform);
				gameObject3.transform.localScale = Vector3.one;
				gameObject3.transform.localPosition = Vector3.one;
				this._objActivityFight.m_goChainLightning = gameObject3;
				UVChainLightning component2 = gameObject3.GetComponent<UVChainLightning>();
				component2.start = transform2;
				if (this._objTargetFight.m_BoneInfo != null && this._objTargetFight.m_BoneInfo._LinkPoint != null)
				{
					gameObject4.transform.position = this._objTargetFight.m_BoneInfo._LinkPoint.position;
				}
				else
				{
					gameObject4.transform.position = this._objTargetFight.transform.position;
				}
				component2.target = gameObject4.transform;
				// The end object is added to the shooter's branch list rather than parented to the
				// target.
				this._objActivityFight.m_lstChainLightningBranch.Add(gameObject4);
				gameObject3.SetActive(true);
			}
		}
		// Clearing the counter and the fly flag, and finally m_bCanUpdate, keeps FixedUpdate idle
		// until the next SetTarget.
		this.m_uWaitFrame = 0;
		this._bfly = false;
		SCR_Bullet scr_Bullet = this._transform.GetComponent<SCR_Bullet>();
		if (scr_Bullet == null)
		{
			this._pool.Despawn(this._transform);
		}
		else
		{
			scr_Bullet.DestroyBullet(this._pool);
		}
		this.m_bCanUpdate = false;
	}

	/// <summary>
	/// Only skill bullets write the shooter's skill target, and they write it even when it is null.
	/// </summary>
	private void SetSkillTarget()
	{
		if (this.m_bIsSkillBullet)
		{
			this._objActivityFight.m_SkillBulletTarget = this._objTargetFight;
		}
	}

	/// <summary>
	/// Chooses and spawns the impact effect, and also sets the be-hit effect name and binding that
	/// OneTargetHarm passes on. If the shooter cannot show effects, it returns before setting
	/// either.
	/// </summary>
	private void CreateBulletEffect(bool bHitTarget, Vector3 position)
	{
		if (!this._objActivityFight.m_bCanShowEffect)
		{
			return;
		}
		string text = string.Empty;
		string text2 = string.Empty;
		float num = position.y;
		float num2 = 6f;
		if (bHitTarget)
		{
			// A hit with no target data uses the tank effect. A non-Iron target uses the hero
			// effect and an Iron target the tank effect, and both of these also add the
			// target-position effect.
			if (this._objTargetFight == null || this._objTargetFight.m_CharData == null)
			{
				text = this.m_sTankEffect;
				this.m_sBeHitEffect = this.m_sTankBeHitEffect;
				this.m_bBeHitEffectBinding = this.m_bTankBeHitEffectBinding;
			}
			else if (this._objTargetFight.m_CharData.m_enumSufferEffectType != Enum_SufferEffectType.Iron)
			{
				text = this.m_sHeroEffect;
				this.m_sBeHitEffect = this.m_sHeroBeHitEffect;
				this.m_bBeHitEffectBinding = this.m_bHeroBeHitEffectBinding;
				text2 = this.m_TargetPosEffect;
			}
			else
			{
				text = this.m_sTankEffect;
				this.m_sBeHitEffect = this.m_sTankBeHitEffect;
				this.m_bBeHitEffectBinding = this.m_bTankBeHitEffectBinding;
				text2 = this.m_TargetPosEffect;
			}
		}
		else
		{
			text = this.m_sEarthEffect;
			this.m_sBeHitEffect = string.Empty;
			this.m_bBeHitEffectBinding = false;
		}
		if (text == string.Empty)
		{
			return;
		}
		// A ground effect is always placed at height 0.
		if (!bHitTarget)
		{
			num = 0f;
		}
		Transform transform = this._pool.Spawn(text);
		transform.transform.position = new Vector3(position.x, num, position.z);
		SCR_EffectTime scr_EffectTime = transform.transform.GetComponent<SCR_EffectTime>();
		// An effect lives 6 seconds unless its SCR_EffectTime gives a non-zero time. The second
		// effect starts from the first one's lifetime, so a 3-second first effect makes a second
		// effect without its own time last 3 seconds too.
		if (scr_EffectTime != null && scr_EffectTime.m_fEffectTime != 0f)
		{
			num2 = scr_EffectTime.m_fEffectTime;
		}
		this._pool.Despawn(transform, num2);
		if (text2 != string.Empty)
		{
			Transform transform2 = this._pool.Spawn(text2);
			transform2.transform.position = this._objTargetFight.transform.position;
			SCR_EffectTime scr_EffectTime2 = transform2.transform.GetComponent<SCR_EffectTime>();
			if (scr_EffectTime2 != null && scr_EffectTime2.m_fEffectTime != 0f)
			{
				num2 = scr_EffectTime2.m_fEffectTime;
			}
			this._pool.Despawn(transform2, num2);
		}
		// Shake only starts when none is running, so impacts that overlap do not restart it.
		if (this.m_bCameraShake && !CameraShake.isShaking)
		{
			CameraShake.Shake();
		}
	}

	/// <summary>
	/// Uses the same arc as CurveTrigger but ends only by distance, within 0.3, and always with the
	/// ground sound while still requesting the hit effect.
	/// </summary>
	private void CurveFly()
	{
		base.transform.LookAt(this.m_vecCurvePos);
		float num = Mathf.Min(1f, Vector3.Distance(base.transform.position, this.m_vecCurvePos) / this._objActivityFight.m_CharData.m_fAttackRange) * (float)this.m_uLanuchAngle;
		this._transform.rotation = this._transform.rotation * Quaternion.Euler(Mathf.Clamp(-num, -58f, 58f), 0f, 0f);
		this.currentDist = Vector3.Distance(this._transform.position, this.m_vecCurvePos);
		base.transform.Translate(Vector3.forward * Mathf.Min(this.speed * Time.deltaTime, this.currentDist));
		if (this.currentDist < 0.3f)
		{
			bool obj = true;
			this.SetSkillTarget();
			this.OnFinished(ref obj, base.transform.position);
			if (obj)
			{
				this.CreateBulletEffect(true, this._transform.position);
			}
			this.DesBullet();
			this.PlaySound(false);
		}
	}

	/// <summary>
	/// Homes on the live target and ends without a callback if the target is gone. Because num and
	/// the distance on the next line are the same measurement, their ratio is 1 and the climb is
	/// always 45 degrees above the line of sight.
	/// </summary>
	private void TraceFly()
	{
		float num = 0f;
		Vector3 position = Vector3.zero;
		if (this._objTargetFight != null)
		{
			position = this._objTargetFight.m_Transform.position;
			num = (this._transform.position - position).magnitude;
		}
		else
		{
			this.DesBullet();
			return;
		}
		this._transform.LookAt(position);
		float num2 = Mathf.Min(1f, Vector3.Distance(this._transform.position, position) / num) * 45f;
		this._transform.rotation = this._transform.rotation * Quaternion.Euler(Mathf.Clamp(-num2, -80f, 80f), 0f, 0f);
		this.currentDist = Vector3.Distance(this._transform.position, position);
		// The flight ends within 0.1 of the target or at a height of 0.5 or less, and this path
		// plays no effect or sound.
		if (this.currentDist < 0.1f || this._transform.position.y <= 0.5f)
		{
			bool obj = true;
			this.SetSkillTarget();
			this.OnFinished(ref obj, base.transform.position);
			this.DesBullet();
		}
		else
		{
			this._transform.Translate(Vector3.forward * Mathf.Min(this.speed * Time.deltaTime, this.currentDist));
		}
	}

	/// <summary>
	/// Camp targets take the damage directly with no be-hit effect. Other targets must be alive,
	/// and the damage goes to the center member of their army while the struck member gets the
	/// be-hit effect.
	/// </summary>
	public void OneTargetHarm(ref bool bBomb, Vector3 vecBombPos)
	{
		if (this._objTargetFight != null)
		{
			if (this._objTargetFight.m_BaseData.m_enumType == Enum_EntityType.Camp)
			{
				this._objTargetFight.CreateBeHitEffect(this._objActivityFight);
				this._objTargetFight.BeHit(this.GetBulletHurt(), this._objActivityFight, Enum_BeHitType.beNormalHit, false, false, default(Vector3), false, string.Empty, false);
				this.SetBulletBombEffect();
			}
			else
			{
				CharData charData = this._objTargetFight.m_CharData;
				if (charData.m_enumState != Enum_CharState.Dead && charData.m_enumState != Enum_CharState.Corpse)
				{
					// This flag is true only for a Hero shooter whose state handler reports
					// IsControl.
					bool flag = this._objActivityFight.m_CharData.m_enumType == Enum_EntityType.Hero && this._objActivityFight.m_StateHandler.IsControl;
					this._objTargetFight.CreateBeHitEffect(this._objActivityFight);
					FightBase fightBase = this._objTargetFight;
					if (fightBase != fightBase.m_army.m_center)
					{
						fightBase = fightBase.m_army.m_center;
					}
					fightBase.BeHit(this.GetBulletHurt(), this._objActivityFight, Enum_BeHitType.beNormalHit, flag, false, default(Vector3), false, this.m_sBeHitEffect, this.m_bBeHitEffectBinding);
					this.SetBulletBombEffect();
				}
			}
		}
	}

	/// <summary>
	/// Collects up to m_uCanAttackNum characters, picked by the shooter's side, within a full
	/// 360-degree circle of bomb-range radius around the bullet. Each one is hit as a smite from
	/// the bullet's position.
	/// </summary>
	public void RangeTargetHarm(ref bool bBomb, Vector3 vecBombPos)
	{
		List<FightBase> inSector = new List<FightBase>();
		CharacterInMap.GetCharacterInSector(this._objActivityFight.m_CharData.m_enumSide, this._objActivityFight, this._transform, 360f, this.m_fBombRange, ref inSector, this.m_uCanAttackNum);
		for (int i = 0; i < inSector.Count; i++)
		{
			bool flag = this._objActivityFight.m_CharData.m_enumType == Enum_EntityType.Hero && this._objActivityFight.m_StateHandler.IsControl;
			inSector[i].CreateBeHitEffect(this._objActivityFight);
			// The be-hit effect is chosen per victim: Hero uses the hero set, Tank and Artillery
			// use the tank set, and any other kind gets none.
			if (inSector[i].m_CharData.m_enumKindType == Enum_KindType.Hero)
			{
				this.m_sBeHitEffect = this.m_sHeroBeHitEffect;
				this.m_bBeHitEffectBinding = this.m_bHeroBeHitEffectBinding;
			}
			else if (inSector[i].m_CharData.m_enumKindType == Enum_KindType.Tank || inSector[i].m_CharData.m_enumKindType == Enum_KindType.Artillery)
			{
				this.m_sBeHitEffect = this.m_sTankBeHitEffect;
				this.m_bBeHitEffectBinding = this.m_bTankBeHitEffectBinding;
			}
			else
			{
				this.m_sBeHitEffect = string.Empty;
				this.m_bBeHitEffectBinding = false;
			}
			// Chain lightning adds a branch from the second prefab entry, running from the primary
			// target's anchor to each victim's anchor. The primary anchor is created at vecBombPos
			// when it is missing.
			if (this.m_enumFlyKind == CommonBullet.EnumFlyKind.ChainLightning && this._objTargetFight != null)
			{
				Transform transform = (this._objActivityFight.m_BoneInfo.BulletLinePoint == null) ? this._objActivityFight.m_BoneInfo.AttackPoint[this._objActivityFight.m_uCurAttackPointIndex] : this._objActivityFight.m_BoneInfo.BulletLinePoint;
				if (transform != null)
				{
					bool flag2 = true;
					if (this.m_bIsSkillBullet)
					{
						ConfigRow value = ConfigData.GetValue("Bullet_Client", this._objActivityFight.GetBulletName(this._objTargetFight));
						if (value != null)
						{
							this.m_sBulletPrefab = value.GetValue("BulletPrefab");
						}
						else
						{
							flag2 = false;
						}
					}
					if (flag2)
					{
						string[] array = this.m_sBulletPrefab.Split(new char[]
						{
							','
						});
						GameObject gameObject = CSPrefabMgr.f_instance.CreateGameObjectByPath(array[1]);
						gameObject.transform.SetParent(this._objActivityFight.gameObject.transform);
						gameObject.transform.localScale = Vector3.one;
						gameObject.transform.localPosition = Vector3.one;
						this._objActivityFight.m_lstChainLightningBranch.Add(gameObject);
						UVChainLightning component = gameObject.GetComponent<UVChainLightning>();
						if (this._objTargetFight.m_goLightingPoint == null)
						{
							GameObject gameObject2 = new GameObject();
							gameObject2.name = "TargetPoint";
							gameObject2.transform.position = vecBombPos;
							this._objTargetFight.m_goLightingPoint = gameObject2;
						}
						component.start = this._objTargetFight.m_goLightingPoint.transform;
						if (inSector[i].m_goLightingPoint == null)
						{
							GameObject gameObject3 = new GameObject();
							gameObject3.name = "TargetPoint";
							inSector[i].m_goLightingPoint = gameObject3;
						}
						if (inSector[i].m_BoneInfo != null && inSector[i].m_BoneInfo._LinkPoint != null)
						{
							inSector[i].m_goLightingPoint.transform.SetParent(inSector[i].m_BoneInfo._LinkPoint);
						}
						else
						{
							inSector[i].m_goLightingPoint.transform.SetParent(inSector[i].transform);
						}
						inSector[i].m_goLightingPoint.transform.localPosition = Vector3.zero;
						inSector[i].m_goLightingPoint.transform.localScale = Vector3.one;
						inSector[i].m_goLightingPoint.transform.localEulerAngles = Vector3.zero;
						component.target = inSector[i].m_goLightingPoint.transform;
						gameObject.SetActive(true);
					}
				}
			}
			// GetBulletHurt measures against _objTargetFight, so every victim gets the amount
			// computed for the primary target, or 0 when there is none.
			inSector[i].BeHit(this.GetBulletHurt(), this._objActivityFight, Enum_BeHitType.beSmiteHit, flag, false, this._transform.position, false, this.m_sBeHitEffect, this.m_bBeHitEffectBinding);
		}
		inSector.Clear();
		inSector = null;
	}

	/// <summary>
	/// Starts from the scene's NormalHit value. Normal and Dot attacks are scaled by the restraint
	/// multiplier, and other attack types are negated. Then come the kind scale, doubling on a
	/// critical, the final ratio and the flat bonus, the last two only when positive. For example,
	/// 100 × 1.5 × 1.2 × 2 = 360, × 1.1 = 396, + 10 = 406.
	/// </summary>
	private float GetBulletHurt()
	{
		if (this._objActivityFight == null || this._objActivityFight.m_CharData == null)
		{
			return 0f;
		}
		if (this._objTargetFight == null || this._objTargetFight.m_CharData == null)
		{
			return 0f;
		}
		float num = FightScene.GetInst().NormalHit(this._objActivityFight, this._objTargetFight);
		if (this._objActivityFight.m_CharData.m_enumAttackType == Enum_AttackType.Normal || this._objActivityFight.m_CharData.m_enumAttackType == Enum_AttackType.Dot)
		{
			num *= CSRestraintMgr.ReturnDamageScale(this._objActivityFight, this._objTargetFight);
		}
		else
		{
			num = -num;
		}
		// The shooter's kind-scale map is indexed by the target's kind, so it needs an entry for
		// every kind it can hit.
		num *= this._objActivityFight.m_CharData.m_dicKindDamageScale[this._objTargetFight.m_CharData.m_enumKindType];
		if (this.m_bCritical)
		{
			num *= 2f;
		}
		if (this._objActivityFight.m_CharData.m_fFinalDamageRatio > 0f)
		{
			num *= this._objActivityFight.m_CharData.m_fFinalDamageRatio;
		}
		if (this._objActivityFight.m_CharData.m_fFinalDamageValue > 0f)
		{
			num += this._objActivityFight.m_CharData.m_fFinalDamageValue;
		}
		// A Resume attacker whose result is still positive is forced to -1.
		if (this._objActivityFight.m_CharData.m_enumAttackType == Enum_AttackType.Resume && num > 0f)
		{
			num = -1f;
		}
		return num;
	}

	/// <summary>
	/// Creates a separate object instead of a pooled one, at the target's die-effect bone or its
	/// root, and destroys it after 1 second. Nothing is created when the config cell is empty.
	/// </summary>
	private void SetBulletBombEffect()
	{
		if (this.m_sBulletBombEffect != string.Empty)
		{
			GameObject gameObject = CSPrefabMgr.f_instance.CreateGameObjectByPath(this.m_sBulletBombEffect);
			if (this._objTargetFight.m_BoneInfo._DieEffect != null)
			{
				gameObject.transform.position = this._objTargetFight.m_BoneInfo._DieEffect.position;
			}
			else
			{
				gameObject.transform.position = this._objTargetFight.transform.position;
			}
			gameObject.gameObject.SetActive(true);
			UnityEngine.Object.Destroy(gameObject, 1f);
		}
	}

	/// <summary>
	/// Remaining travel for Line-style flights; reaching below zero ends the flight as a miss.
	/// </summary>
	public float _fdist;

	/// <summary>
	/// Units per second; SetTarget overwrites the default of 60 from config.
	/// </summary>
	public float speed = 60f;

	public Transform _transform;

	public FightBase _objActivityFight;

	public FightBase _objTargetFight;

	public CommonBullet.EnumFlyKind m_enumFlyKind;

	/// <summary>
	/// Cleared by DesBullet, which stops flight dispatch together with m_bCanUpdate.
	/// </summary>
	public bool _bfly = true;

	/// <summary>
	/// Called with a ref flag that starts true; setting it false skips the impact effect for that
	/// ending.
	/// </summary>
	public FlyEndCallBack OnFinished;

	/// <summary>
	/// False means a miss: no steering, a random landing point offset from the target, and no hit
	/// test in LineFly or the trigger kinds.
	/// </summary>
	public bool m_bHitSuccess = true;

	public bool m_bCritical;

	private SpawnPool _pool;

	private MySphereCollider m_collider;

	/// <summary>
	/// Maximum number of characters RangeTargetHarm collects.
	/// </summary>
	private int m_uCanAttackNum;

	/// <summary>
	/// Subtracted from the target's block ratio in CheckRicochet.
	/// </summary>
	private int m_uPenetrating;

	/// <summary>
	/// Peak pitch in degrees for the curve flights before the 58-degree clamp.
	/// </summary>
	private int m_uLanuchAngle;

	/// <summary>
	/// Stays -1 until SetTarget loads the configured audio ids.
	/// </summary>
	private int m_uHeroAudio = -1;

	private int m_uTankAudio = -1;

	private int m_uEarthAudio = -1;

	private string m_sBulletPrefab;

	/// <summary>
	/// Radius of area damage, and also the base of the miss offset (bomb range plus 0.5).
	/// </summary>
	private float m_fBombRange = 1f;

	private bool m_bRicochet;

	private bool m_bIsSkillBullet;

	private bool m_bCameraShake;

	private bool m_bHeroBeHitEffectBinding;

	private bool m_bTankBeHitEffectBinding;

	/// <summary>
	/// Set per hit by CreateBulletEffect and RangeTargetHarm, then passed to BeHit.
	/// </summary>
	private bool m_bBeHitEffectBinding;

	private string m_sBeHitEffect = string.Empty;

	private string m_sHeroBeHitEffect;

	private string m_sTankBeHitEffect;

	private string m_sHeroEffect;

	private string m_sTankEffect;

	private string m_sEarthEffect;

	private string m_TargetPosEffect;

	private string m_sBulletBombEffect;

	/// <summary>
	/// Starting height for AirLine and ObliqueLine bullets.
	/// </summary>
	private int m_iBulletOffset;

	/// <summary>
	/// Fixed aim point for the curve flights, set once in SetCurvePos.
	/// </summary>
	private Vector3 m_vecCurvePos;

	/// <summary>
	/// Last point LineFly steered toward; it is kept so the bullet holds its course after the
	/// target disappears.
	/// </summary>
	private Vector3 m_TargetCurvePos = Vector3.zero;

	/// <summary>
	/// This bullet's own copy of the shooter's skill point; a value of zero means there is none.
	/// </summary>
	private Vector3 m_vecPosSkillBulletPos = Vector3.zero;

	/// <summary>
	/// LineFly measures this on the XZ plane, while the curve and trace flights measure it in 3D.
	/// </summary>
	private float currentDist;

	/// <summary>
	/// Counts FixedUpdate steps since SetTarget; flight starts once it passes 2.
	/// </summary>
	private int m_uWaitFrame;

	/// <summary>
	/// Only SetTarget sets it and only DesBullet clears it.
	/// </summary>
	private bool m_bCanUpdate;

	/// <summary>
	/// Selects the setup in SetTarget, the flight method in FixedUpdate and the beam handling in
	/// DesBullet.
	/// </summary>
	public enum EnumFlyKind
	{
		Line,
		Curve,
		Trace,
		LineTrigger,
		CurveTrigger,
		AirLine,
		ObliqueLine,
		ChainLightning,
		SuperSpacetime
	}
}
