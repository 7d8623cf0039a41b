/*
 * Plain record of per-hero stat and cost values with a nested sub-post record; its equipment id
 * list starts empty.
 */
using System.Collections.Generic;

public class HeroAdvanceInfo
{
    public int iListId;
    public int iHeroId;
    public int iQuaility;
    public int iMoney;
    public int iSeat;
    public int iEquipQuality;
    public float fProportion;
    public int iAttack;
    public int iDefence;
    public int iHp;
    public HeroSubPostInfo SubPostInfo;
    public List<int> EquipIds = new List<int>();
}
