/*
 * Plain record of a post's display text, required hero level, float stat values and a map of
 * integer pairs that starts empty.
 */
using System.Collections.Generic;

public class HeroGovPostInfo
{
    public int iGovPostId;
    public int iQuality;
    public string Icon;
    public string sGovPostName;
    public string sDescription;
    public int iHeroLevel;
    public float fAttack;
    public float fDefence;
    public float fHp;
    public Dictionary<int, int> Consume = new Dictionary<int, int>();
}
