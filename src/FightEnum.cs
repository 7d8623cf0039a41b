/// <summary>
/// 战斗常量
/// </summary>
public class FightEnum
{
    /// <summary>
    /// FightBase.GetSkillStatus(): 0 no skill, 1 the hero skill shown with the camera close-up
    /// (Skill01), 2 Skill02/03.
    /// </summary>
    public static class ESkillPlayStatus
    {
        public const int ESkillPlayStatus_Show = 1;
    }
}
