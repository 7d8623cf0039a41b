/*
 * Adds or removes a property-change buff on a fighter by forwarding to its m_BuffInfo; when that
 * object is null the call does nothing, so callers need no null check.
 */
using UnityEngine;
using static SkillEnum;

public static class BufferManager {
    /// <summary>
    /// 光环寄生
    /// </summary>
    public static void AddBuffer(FightBase fightHero, SkillEnum.ChangeProperty buffType) {
        if (fightHero.m_BuffInfo != null) {
            fightHero.m_BuffInfo.AddBuffer(buffType);
        }
    }

    /// <summary>
    /// 光环寄生移除
    /// </summary>
    public static void DelBuffer(FightBase fightHero, SkillEnum.ChangeProperty buffType) {
        if (fightHero.m_BuffInfo != null) {
            fightHero.m_BuffInfo.DelBuffer(buffType);
        }
    }
}
