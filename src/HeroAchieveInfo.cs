/*
 * Plain mutable record of integer stat values for one hero entry, with an id list created empty so
 * it is never null at construction.
 */
using System.Collections.Generic;

public class HeroAchieveInfo
{
    public int iListId;
    public int iHeroId;
    public int iStar;
    public int iForce;
    public int iResourcefulness;
    public int iRuleWorld;
    public int iPolity;
    public int iCharm;
    public int iAttack;
    public int iDefence;
    public int iHp;
    public int iHitRatio;
    public List<int> AchieveIds = new List<int>();
}
