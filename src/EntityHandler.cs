/// <summary>
/// 单位状态常量 written into SkillParam and the animator.
/// </summary>
public static class EntityHandler
{
    /// <summary>
    /// SkillParam.m_iRunForbid: -1 free to run, 1 held in place by a skill.
    /// </summary>
    public static class RunSubType
    {
        public const int None = -1;
        public const int Forbid = 1;
    }

    /// <summary>
    /// 动画机 SubState while in the skill state: 1 casts the skill once the sing ends.
    /// </summary>
    public static class StateSubType
    {
        public const int Skill = 1;
    }
}
