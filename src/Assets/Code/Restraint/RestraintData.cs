/*
 * Holds one army type's place in the counter cycle: the type itself, the type it counters and the
 * type that counters it. CSRestraintMgr creates one for each configured type.
 */
using UnityEngine;
using Assets.Code.Tool;

namespace Assets.Code.Restraint
{
    /// <summary>
    /// 对象数据
    /// </summary>
    class RestraintData
    {

        public Enum_ArmyType m_sRestraintName;      // 克制的兵种
        public Enum_ArmyType m_sRestraintNext;      // 克制的兵种   的兵种
        public Enum_ArmyType m_sRestraintPre;       // 克制的兵种   被的兵种

        public RestraintData(Enum_ArmyType sRestraintName, Enum_ArmyType sRestraintNext, Enum_ArmyType sRestraintPre)
        {
            m_sRestraintName = sRestraintName;
            m_sRestraintNext = sRestraintNext;
            m_sRestraintPre = sRestraintPre;
        }
    }
}
