/*
 * Moves a character toward a target transform each time RunState is called. Current speed ramps up
 * toward the character's configured speed, and the step direction is flattened to the horizontal
 * plane. When the character is judged to have arrived, its state switches to idle. Init must run
 * first, because RunState, ResetCurMoveSpeed, CheckMovePosLimit and SetCurMoveSpeed all read the
 * StateBase's character data. RunState also reads m_FinalTarget without a null check, so
 * SetMoveFinalTarget must come before it, while GetFinalTargetDir falls back to the forward
 * vector.
 */
using UnityEngine;
using Assets.Code;
using Assets.Code.Character;
using Assets.Code.MapWidthLimit;

namespace Assets.Code.Character.Move
{
    public class SCR_CharacterMove : MonoBehaviour
    {

        public Transform m_FinalTarget;//需要移动到的目标点
        public float m_fCurSpeed;//当前移动速度
        private StateBase m_stateBase;
        bool m_bArrived = false;//是否已经到达目的地
        float m_fStopDis = 0.0f;//停止移动距离
        bool m_bEnableRotation = true;


        public void Init(StateBase stateBase, bool bEnableRotation)
        {
            m_stateBase = stateBase;
            m_bEnableRotation = bEnableRotation;
        }

        /// <summary>
        /// 设置位移的目的地
        /// </summary>
        /// <param name="trans"></param>
        public void SetMoveFinalTarget(Transform trans)
        {
            if (gameObject.name.Contains("PRE_HeavyHoplite") && trans.name.Contains("PRE_HeavyHoplite"))
                Debug.Log(gameObject.name + trans.name);
            m_FinalTarget = trans;
        }

        public void MoveToTargetState()
        {

        }

        /// <summary>
        /// Speed grows by 2 units per second until it reaches the character's speed, so going from
        /// 0 to a speed of 4 takes 2 seconds. Because it is not clamped, it can end up to one
        /// frame's increment above the cap.
        /// </summary>
        public void RunState()
        {
            //只有对象类型为坦克且已实际在前进（之前站在原地不动就是m_fCurSpeed为0）的话才能加速
            if (m_fCurSpeed < m_stateBase._charData.m_fSpeed)
                m_fCurSpeed += Time.deltaTime * 2;//规定了0.5秒的加速时间

            //朝向转动思路：就是传入一个要转到的方向，再从这个方向计算出角度偏移后转身
            Vector3 VecDir = (m_FinalTarget.position - m_stateBase.transform.position).normalized;
            // The y component is zeroed after normalizing, so a height difference shortens the
            // horizontal step. For example, (3,4,0) normalizes to (0.6,0.8,0) and becomes
            // (0.6,0,0), giving 60% of the speed.
            VecDir.y = 0;
            Vector3 vecForwardMove = VecDir * m_fCurSpeed * Time.deltaTime;
            vecForwardMove.y = 0;

            //让但前动作不时走（例如：攻击、升天的动作）
            if (m_stateBase.CheckMoveRotate( Enum_CharState.Idle, false, false ))
                return;

            // Both distances are measured from m_stateBase.transform, first before the planned
            // step and then after it.
            float fDistance = Vector3.Distance(m_stateBase.transform.position, m_FinalTarget.position);
            float fDistanceEnd = Vector3.Distance(m_stateBase.transform.position + vecForwardMove, m_FinalTarget.position);
            // The ID is parsed from config on every call, and int.Parse throws if the value is not
            // an integer.
            int iID = int.Parse(ConfigData.GetValue("InitValues_Common", "TIGER_TANK_ID", "Value"));
            if (SceneBase.m_bBattleShow && m_stateBase._charData.m_iCharID == iID)
            {
                // Only this branch uses the stop distance. With its default of 0, the distance can
                // never be below it, so the character never arrives here.
                m_bArrived = fDistance < m_fStopDis;
            }
            else
            {
                // Arrival is declared when the next step would end farther away than now, which
                // means it would overshoot. For example, at distance 0.1 a step of 0.3 ends 0.2
                // away, so the step is skipped and the character idles. A zero direction also
                // counts as arrival, which happens when the target is straight above or below.
                m_bArrived = fDistanceEnd > fDistance || VecDir == Vector3.zero;
            }

            if (m_bArrived)
            {
                m_stateBase.ToIdle();
                // The stored move position is cleared once the character arrives.
                if (m_stateBase.m_vecMovePos != Vector3.zero)
                {
                    m_stateBase.m_vecMovePos = Vector3.zero;
                }
                return;
            }
            else
            {
                // The step is applied to this component's transform.
                transform.position += vecForwardMove;

                m_stateBase.CheckArrayPos();
            }
            if (m_stateBase != null)
            {
                // Each frame the rotation moves 20% of the remaining angle toward the move
                // direction, so the turn speed depends on frame rate. The zero check avoids
                // LookRotation being given a zero vector.
                if (m_bEnableRotation//这里去掉状态转换判断的原因是有的状态就是要转向
                    && VecDir != Vector3.zero)
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(VecDir), 0.2f);
            }
           
        }

        /// <summary>
        /// 设置停止移动距离
        /// </summary>
        /// <param name="fStopDis"></param>
        public void SetStopMoveDis( float fStopDis )
        {
            m_fStopDis = fStopDis;
        }

        /// <summary>
        /// 获取跟随目点的方向向量
        /// </summary>
        /// <returns></returns>
        public Vector3 GetFinalTargetDir()
        {
            // Without a target, the character's own facing is returned.
            if (m_FinalTarget == null)
            {
                return transform.forward;
            }
            else
            {
                // The vector is not normalized, so its length is the distance to the target.
                return m_FinalTarget.position - transform.position;
            }
        }

        /// <summary>
        /// 强制重置当前移动速度为0.0
        /// </summary>
        public void ResetCurMoveSpeed()
        {
            // Only tanks are reset, so other kinds keep their current speed.
            if (m_stateBase._charData.m_enumKindType == Enum_KindType.Tank)
                m_fCurSpeed = 0.0f;
        }

        /// <summary>
        /// 检测是否超过边界
        /// </summary>
        /// <returns></returns>
        public bool CheckMovePosLimit()
        {
            bool bIsMine = m_stateBase._charData.m_enumSide == Enum_EntitySide.Mine;
            // Each side's limit sits an attack range short of the opposing spawn x, shifted by 1.
            // For example, with the enemy spawn at 50 and a range of 10, a Mine character is over
            // the limit past x 41. With the Mine spawn at 0, an enemy is over the limit below x 9.
            float fLimitX = bIsMine ?
                SCR_MapWidthLimit.ms_instance.m_fSpawnEnemyHeroPosX - m_stateBase._charData.m_fAttackRange + 1.0f
                : SCR_MapWidthLimit.ms_instance.m_fSpawnMineHeroPosX + m_stateBase._charData.m_fAttackRange - 1.0f;
            if ((bIsMine && this.transform.position.x > fLimitX)
                || (!bIsMine && this.transform.position.x < fLimitX))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 将当前移动速度设置为模型速度属性的值
        /// </summary>
        public void SetCurMoveSpeed()
        {
            // This jumps straight to full speed, skipping the ramp in RunState.
            this.m_fCurSpeed = m_stateBase._charData.m_fSpeed;
        }
    } 

}
