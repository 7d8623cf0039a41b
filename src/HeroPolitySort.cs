/*
 * IComparer ordering HeroInfo objects by base polity plus added polity as floats, highest first,
 * with no further tie-breaker.
 */
using System;
using System.Collections;

public class HeroPolitySort : IComparer
{
    public HeroInfo infoX;
    public HeroInfo infoY;

    public int Compare(object x, object y)
    {
        this.infoX = (HeroInfo)x;
        this.infoY = (HeroInfo)y;
        return ((float)this.infoY.iPolity + this.infoY.fAddPolity).CompareTo((float)this.infoX.iPolity + this.infoX.fAddPolity);
    }
}
