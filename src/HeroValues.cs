/*
 * Holds eight effective hero stats as floats, each the base value from HeroInfo plus its matching
 * bonus. The constructor and ResetValue do the same sums, so a stored copy can be refreshed after
 * bonuses change. Because this is a struct, ResetValue has to be called on the stored variable;
 * calling it on a copy leaves the stored values stale.
 */
using UnityEngine;

//-------------------------------------英雄数值结构体

/// <summary>
/// 如果总数值有改变 重算  (用于当武将遗产的数值发生变化的时候)
/// </summary>

public struct HeroValues
{
    public float fAttack;
    public float fDefence;
    public float iHp;
    public float fForce;
    public float fResourcefulness;
    public float fRuleWorld;
    public float fPolity;
    public float fCharm;
    public HeroValues(HeroInfo heroInfo)
    {
        // Example: iAttack 120 with fAddAttack 30.5 gives 150.5.
        fAttack = heroInfo.iAttack + heroInfo.fAddAttack;
        fDefence = heroInfo.iDefence + heroInfo.fAddDefence;
        iHp = heroInfo.iHp + heroInfo.fAddHp;
        fForce = heroInfo.iForce + heroInfo.fAddForce;
        fResourcefulness = heroInfo.iResourcefulness + heroInfo.fAddResourcefulness;
        fRuleWorld = heroInfo.iRuleWorld + heroInfo.fAddRuleWorld;
        fPolity = heroInfo.iPolity + heroInfo.fAddPolity;
        fCharm = heroInfo.iCharm + heroInfo.fAddCharm;
    }

    public void ResetValue(HeroInfo heroInfo)
    {
        fAttack = heroInfo.iAttack + heroInfo.fAddAttack;
        fDefence = heroInfo.iDefence + heroInfo.fAddDefence;
        iHp = heroInfo.iHp + heroInfo.fAddHp;
        fForce = heroInfo.iForce + heroInfo.fAddForce;
        fResourcefulness = heroInfo.iResourcefulness + heroInfo.fAddResourcefulness;
        fRuleWorld = heroInfo.iRuleWorld + heroInfo.fAddRuleWorld;
        fPolity = heroInfo.iPolity + heroInfo.fAddPolity;
        fCharm = heroInfo.iCharm + heroInfo.fAddCharm;
    }
}
