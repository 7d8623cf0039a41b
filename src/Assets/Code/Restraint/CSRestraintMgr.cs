/*
 * Works out damage scales from a three-way counter cycle between army types. The static
 * constructor reads three army type names from InitValues_Common and builds a RestraintData for
 * each, where ONE counters TWO, TWO counters THREE and THREE counters ONE. It also loads three
 * formula rows from HeroMathSet_Common: neutral, countering and countered. ReturnDamageScale picks
 * a row by the attacker's and target's types. It fills the formula with the attacker's command
 * value and a level parameter, then evaluates it.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Skill;
using Assets.Code.Tool;
using Assets.Code.Framework;

namespace Assets.Code.Restraint
{
    /// <summary>
    /// 兵种克制属性管理器
    /// </summary>
    class CSRestraintMgr
    {
        #region 成员变量
        /// <summary>
        /// Holds one entry per distinct configured type. If two names map to the same type, the
        /// later assignment replaces the earlier one.
        /// </summary>
        static Dictionary<Enum_ArmyType, RestraintData> m_dicRestraintData = new Dictionary<Enum_ArmyType, RestraintData>();

        /// <summary>
        /// Both percentages are overwritten in the static constructor by the config values times
        /// 0.01, so a config value of "20" gives 0.2.
        /// </summary>
        static float m_fRestraintAdd = 0.2f;                                                       // 克制加成的百分比
        static float m_fRestraintMinus = 0.2f;                                                     // 被克制减少的百分比

        static ConfigRow m_restraintCfg = null;
        static ConfigRow m_restraintAddCfg = null;
        static ConfigRow m_restraintReduceCfg = null;
        #endregion

        #region 系统函数
        /// <summary>
        /// 静态模块的加载
        /// </summary>
        static CSRestraintMgr()
        {
            m_restraintCfg = ConfigData.GetValue("HeroMathSet_Common", "26");
            m_restraintAddCfg = ConfigData.GetValue("HeroMathSet_Common", "24");
            m_restraintReduceCfg = ConfigData.GetValue("HeroMathSet_Common", "25");

            m_fRestraintAdd = float.Parse(ConfigData.GetValue("InitValues_Common", "ARMY_DAMAGE_ADD", "Value")) * 0.01f;
            m_fRestraintMinus = float.Parse(ConfigData.GetValue("InitValues_Common", "ARMY_DAMAGE_MINUS", "Value")) * 0.01f;

            Enum_ArmyType sArmyOne = GetArmyType(ConfigData.GetValue("InitValues_Common", "ARMY_ONE", "Value"));
            Enum_ArmyType sArmyTwo = GetArmyType(ConfigData.GetValue("InitValues_Common", "ARMY_TWO", "Value"));
            Enum_ArmyType sArmyThree = GetArmyType(ConfigData.GetValue("InitValues_Common", "ARMY_THREE", "Value"));
            // Each entry is built as (type, type it counters, type that counters it). Rotating the
            // three arguments keeps the cycle consistent for all three types.
            m_dicRestraintData[sArmyOne] = new RestraintData(sArmyOne, sArmyTwo, sArmyThree);
            m_dicRestraintData[sArmyTwo] = new RestraintData(sArmyTwo, sArmyThree, sArmyOne);
            m_dicRestraintData[sArmyThree] = new RestraintData(sArmyThree, sArmyOne, sArmyTwo);

        }
        #endregion

        #region 自定义函数

        /// <summary>
        /// Any name other than the three listed, including an empty one, maps to Assault.
        /// </summary>
        private static Enum_ArmyType GetArmyType(string sArmyType)
        {
            switch (sArmyType)
            {
                case "主战坦克部队":
                    return Enum_ArmyType.Tank;

                case "反坦克部队":
                    return Enum_ArmyType.Antitank;

                case "突击部队":
                    return Enum_ArmyType.Assault;

                default:
                    return Enum_ArmyType.Assault;
            }
        }

        /// <summary>
        /// 获取兵种克制下一兵种的方法
        /// </summary>
        /// <param name="sRestraintName"></param>
        /// <returns></returns>
        public static Enum_ArmyType GetRestraintNext(Enum_ArmyType sRestraintName)
        {
            return m_dicRestraintData[sRestraintName].m_sRestraintNext;
        }

        /// <summary>
        /// 返回兵种克制被下一兵种克制的兵种的方法
        /// </summary>
        /// <param name="sRestraintName"></param>
        /// <returns></returns>
        public static Enum_ArmyType GetRestraintPre(Enum_ArmyType sRestraintName)
        {
            return m_dicRestraintData[sRestraintName].m_sRestraintPre;
        }

        /// <summary>
        /// Returns 1, meaning no change, when either side or its char data is null. Otherwise it
        /// picks the "24" row if the attacker counters the target, the "25" row if the target
        /// counters the attacker, and the "26" row otherwise. The attacker's army type must be a
        /// key in the cycle map, or the lookup throws.
        /// </summary>
        public static float ReturnDamageScale(FightBase attacker, FightBase suffer)
        {
            if (attacker == null || attacker.m_CharData == null)
            {
                return 1;
            }

            if (suffer == null || suffer.m_CharData == null)
            {
                return 1;
            }

            if (m_dicRestraintData[attacker.m_CharData.m_enumArmyType].m_sRestraintNext == suffer.m_CharData.m_enumArmyType)
            {
                return GetDamageChangeScale(m_restraintAddCfg, attacker);
            }
            else if (m_dicRestraintData[attacker.m_CharData.m_enumArmyType].m_sRestraintPre == suffer.m_CharData.m_enumArmyType)
            {
                return GetDamageChangeScale(m_restraintReduceCfg, attacker);
            }

            return GetDamageChangeScale(m_restraintCfg, attacker);
        }

        /// <summary>
        /// Only the attacker's stats go into the formula. The target only decides which formula row
        /// is used.
        /// </summary>
        public static float GetDamageChangeScale(ConfigRow restraintCfg, FightBase attacker)
        {
            return CalCharHitRadio(
                     restraintCfg.GetValue("Math"),
                     attacker.m_CharData.m_fControl,
                     FightScene.GetInst().GetParamByLevel(attacker.m_CharData.m_iLevel));
        }

        /// <summary>
        /// 公式计算
        /// </summary>
        /// <param name="sExpress">公式</param>
        /// <param name="fControl">指挥</param>
        /// <returns></returns>
        private static float CalCharHitRadio(string sExpress, float fControl, float fLevel)
        {
            // Negative command values are clamped to 0 before substitution.
            if (fControl < 0)
                fControl = 0;
            // Every 'B' in the formula becomes the command value and every 'X' becomes the level
            // parameter. For example "1+B/100" with command 50 becomes "1+50/100", which
            // Arithmetic.CAl then evaluates.
            sExpress = sExpress.Replace("B", fControl.ToString());
            sExpress = sExpress.Replace("X", fLevel.ToString());
            return Arithmetic.CAl(sExpress);
        }
        #endregion
    }
}
