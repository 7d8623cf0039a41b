/*
 * Does a sphere overlap test by hand. Each component stores a radius and an offset from its
 * transform, and two spheres touch when their centres are no farther apart than the sum of their
 * radii. Side-based checks are forwarded to CharacterInMap, and the sphere is drawn in the editor
 * when selected.
 */
using UnityEngine;

namespace Assets.Code.Tool.Collider
{
    public class MySphereCollider : MonoBehaviour
    {
        public float m_fRadius;//碰撞器半径 
        public Vector3 m_vecOffsetPos;

        void Reset()
        {
            m_fRadius = 1f;
            m_vecOffsetPos = Vector3.zero;
        }

        public bool IsTrigger(MySphereCollider target)
        {
            Vector3 v1 = transform.position + m_vecOffsetPos;
            Vector3 v2 = target.transform.position + target.m_vecOffsetPos;
            // Touching counts as a hit: radii 1 and 2 with centres exactly 3 apart return true.
            return (Vector3.Distance(v1, v2) <= m_fRadius + target.m_fRadius);
        }

        /// <summary>
        /// 敌方与我方碰撞检测
        /// </summary>
        /// <param name="enumEntitySide"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool IsTrigger(Enum_EntitySide enumEntitySide, ref FightBase target)
        {
            return CharacterInMap.CheckColliderTrigger(this, enumEntitySide, ref target);
        }

        //绘制碰撞体 
        void OnDrawGizmosSelected()
        {
            Gizmos.color = new Color(0, 0, 1, 0.5f);
            Gizmos.DrawSphere(transform.position + m_vecOffsetPos, m_fRadius);
        }
    }
}
