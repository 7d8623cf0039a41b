/// <summary>
/// Plain record of integer id, type and stat values for one effect entry.
/// </summary>
public class HeroFetterEffect
{
    public int iID;
    public int iType;
    public int iEffectType;
    public int iStar;
    public int iAttack;
    public int iHp;
    public int iForce;
    public int iResourcefulness;
    public int iRuleWolrd;
}
