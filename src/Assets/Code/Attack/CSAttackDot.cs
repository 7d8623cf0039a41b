/*
 * Deals repeated damage from one fighter to another on a registered tick, with an optional pooled
 * hit effect. Each tick calls BeHit with the same hurt amount. When the count runs out, the tick
 * is unregistered, the effect is despawned and the dot removes itself from the sufferer through
 * RemoveAttackDot. ClearAttackDot stops the tick and effect early.
 */
namespace Assets.Code.Attack
{
    using Assets.Code.Tool.Tick;
    using System;
    using UnityEngine;

    public class CSAttackDot
    {
        private FightBase m_AttackFight;
        private GameObject m_Effect;
        private CSTick m_Tick;
        private FightBase m_Sufferer;
        private float m_fHurt;
        private int m_uDotNum;
        private PathologicalGames.SpawnPool m_pool;
        private bool m_bSkill;

        /// <summary>
        /// The tick is registered before the effect name is checked, so an empty effect name still
        /// produces damage, just with no visual and no pool.
        /// </summary>
        public CSAttackDot(FightBase attack, FightBase sufferer, float fHurt, float fDotTime, int uDotNum, bool bSkill, string sBeHitEffect, bool bBeHitEffectBinding)
        {
            this.m_AttackFight = attack;
            this.m_Sufferer = sufferer;
            this.m_fHurt = fHurt;
            this.m_Tick = CSTickMgr.RegisterTick(new CSTick.TickCallBack(this.TickCallBack), fDotTime);
            // The count is stored one lower than requested, so the number of hits is uDotNum - 1
            // but never less than one. For example, uDotNum 3 stores 2: the first tick leaves 1,
            // and the second leaves 0 and stops, giving two hits in all.
            this.m_uDotNum = uDotNum - 1;
            this.m_bSkill = bSkill;
            if (sBeHitEffect.Equals(string.Empty))
            {
                return;
            }
            // Effects for a sufferer on the player's side come from the mine pool; all other
            // sufferers use the enemy pool.
            this.m_pool = (sufferer.m_CharData.m_enumSide != Enum_EntitySide.Mine) ? PoolHandler.GetInst().herosEnemyPool : PoolHandler.GetInst().herosMinePool;
            this.m_Effect = this.m_pool.Spawn(sBeHitEffect).gameObject;
            // A bound effect follows the sufferer's root node and is kept with a long delayed
            // despawn, so the dot can remove it itself later. An unbound effect stays at the spine
            // position, despawns after 2 seconds and is no longer tracked here.
            if (bBeHitEffectBinding)
            {
                this.m_Effect.transform.parent = sufferer.m_BoneInfo.RootNode;
                this.m_Effect.transform.localPosition = Vector3.zero;
                this.m_pool.Despawn(this.m_Effect.transform, 999f);
            }
            else
            {
                this.m_Effect.transform.position = sufferer.m_BoneInfo.BipSpine1.transform.position;
                this.m_pool.Despawn(this.m_Effect.transform, 2f);
                this.m_Effect = null;
            }
        }

        public void ClearAttackDot()
        {
            CSTickMgr.UnRegisterTick(this.m_Tick);
            if (this.m_Effect != null)
            {
                this.m_pool.Despawn(this.m_Effect.transform, 0.1f);
            }
        }

        private void TickCallBack()
        {
            this.m_Sufferer.BeHit(this.m_fHurt, this.m_AttackFight, Enum_BeHitType.beSmiteHit, false, false, Vector3.zero, this.m_bSkill, string.Empty, false);
            this.m_uDotNum--;
            if (this.m_uDotNum <= 0)
            {
                CSTickMgr.UnRegisterTick(this.m_Tick);
                if (this.m_Effect != null)
                {
                    this.m_pool.Despawn(this.m_Effect.transform, 0.1f);
                }
                this.m_Sufferer.RemoveAttackDot(this);
            }
        }

        public FightBase f_AttackFight
        {
            get
            {
                return this.m_AttackFight;
            }
        }
    }
}
