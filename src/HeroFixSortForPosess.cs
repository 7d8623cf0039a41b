/*
 * IComparer that orders HeroInfo objects by fighting capacity computed with factor 1, highest
 * first, breaking ties by ascending list id; it recomputes both capacities on every comparison.
 */
using System;
using System.Collections;

public class HeroFixSortForPosess : IComparer
{
    public HeroData.SortType sk;
    public HeroInfo infoX;
    public HeroInfo infoY;

    public int Compare(object x, object y)
    {
        int result = 0;
        this.infoX = (HeroInfo)x;
        this.infoY = (HeroInfo)y;
        int xCapacity = HeroChoice.CalcFightingCapacity(this.infoX, 1f);
        result = HeroChoice.CalcFightingCapacity(this.infoY, 1f).CompareTo(xCapacity);
        if (result == 0)
        {
            result = this.infoX.iListID.CompareTo(this.infoY.iListID);
        }
        return result;
    }
}
