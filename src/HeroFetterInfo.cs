/*
 * Plain record grouping hero ids, the subset currently active, active effect ids and a map from
 * integer key to effect record; all its collections start empty.
 */
using System.Collections.Generic;

public class HeroFetterInfo
{
    public int iID;
    public int iCurLv;
    public int iType;
    public int iEffectType;
    public int iCurSkillID;
    public string sName;
    public string sDes;
    public List<int> iHeroId = new List<int>();
    public List<int> iActiveHeroIds = new List<int>();
    public List<int> iActiveEffect = new List<int>();
    public Dictionary<int, HeroFetterEffect> dicFetterInfo = new Dictionary<int, HeroFetterEffect>();
}
