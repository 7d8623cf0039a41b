/*
 * Holds a model's attachment transforms and smoke emitters, and computes a hand point from a local
 * offset.
 */
using PigeonCoopToolkit.Effects.Trails;
using System.Collections.Generic;
using UnityEngine;

public class BoneInfo : MonoBehaviour
{
    public Transform invokeSkillTime;
    public Transform transUp;
    public Transform BulletLinePoint;
    public Transform SkillBulletPoint;
    public List<Transform> AttackPoint;
    public List<Transform> SufferPoint;
    public List<SmokePlume> _MoveSmoke;
    public SmokePlume _HurtSmoke;
    public MeshRenderer _Sign;
    public Transform _LinkPoint;
    public Transform BipSpine1;
    public Transform RootNode;
    public Transform SpawnHero;
    public Transform _DieEffect;
    public Vector3 ToHandPoint;

    /// <summary>
    /// Rotates ToHandPoint by the object's local rotation and adds its world position, so the
    /// offset turns with the model. OnDrawGizmosSelected draws the same point as a red sphere.
    /// </summary>
    public Vector3 GetToHandPoint()
    {
        return ((Vector3) (base.transform.localRotation * this.ToHandPoint)) + base.transform.position;
    }

    private void OnDrawGizmosSelected()
    {
        if (base.enabled)
        {
            Vector3 a = ((Vector3) (base.transform.localRotation * this.ToHandPoint)) + base.transform.position;
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(a, 0.05f);
        }
    }

    /// <summary>
    /// Emit is written only when it differs, so a running emitter is left untouched; a missing hurt
    /// smoke is ignored.
    /// </summary>
    public void SetHurtSmokeEnable(bool bEnable)
    {
        if (this._HurtSmoke != null)
        {
            if (this._HurtSmoke.Emit != bEnable)
            {
                this._HurtSmoke.Emit = bEnable;
            }
        }
    }

    /// <summary>
    /// _MoveSmoke must be assigned; an empty list does nothing.
    /// </summary>
    public void SetMoveSmokeEnable(bool bEnable)
    {
        int count = this._MoveSmoke.Count;
        if (count != 0)
        {
            for (int i = 0; i < count; i++)
            {
                if (this._MoveSmoke[i].Emit != bEnable)
                {
                    this._MoveSmoke[i].Emit = bEnable;
                }
            }
        }
    }
}
