/*
 * Non-generic IComparer that orders HeroInfo objects, mostly highest first: level, rarity,
 * experience, quality, star level, then the owned share of the compose item. Remaining ties fall
 * to ascending type and list id. Each call casts both arguments to HeroInfo and leaves them in
 * infoX and infoY.
 */
using System;
using System.Collections;

public class HeroFixSort : IComparer
{
    public HeroData.SortType sk;
    public HeroInfo infoX;
    public HeroInfo infoY;

    public int Compare(object x, object y)
    {
        int result = 0;
        this.infoX = (HeroInfo)x;
        this.infoY = (HeroInfo)y;
        // Comparing Y to X reverses the order, so a level 10 hero sorts before a level 5 one.
        result = this.infoY.iLevel.CompareTo(this.infoX.iLevel);
        if (result == 0)
        {
            result = this.infoY.iHeroRare.CompareTo(this.infoX.iHeroRare);
            if (result == 0)
            {
                result = this.infoY.fExp.CompareTo(this.infoX.fExp);
                if (result == 0)
                {
                    result = this.infoY.iQuality.CompareTo(this.infoX.iQuality);
                    if (result == 0)
                    {
                        result = this.infoY.iStarLevel.CompareTo(this.infoX.iStarLevel);
                        if (result == 0)
                        {
                            // The owned count is 0 unless the server holds the compose item.
                            int xHaveNum = ItemData.IsHaveInServer(this.infoX.iComposeId, ItemData.ItemType.All) ? ItemData.GetItemInfo(this.infoX.iComposeId, false).iHaveNum : 0;
                            int yHaveNum = ItemData.IsHaveInServer(this.infoY.iComposeId, ItemData.ItemType.All) ? ItemData.GetItemInfo(this.infoY.iComposeId, false).iHaveNum : 0;
                            float xRatio = (float)xHaveNum * 1f / (float)this.infoX.iComposeNum;
                            // Higher ratio first: 3 owned of 10 needed (0.3) sorts before 1 of 10
                            // (0.1).
                            result = ((float)yHaveNum * 1f / (float)this.infoY.iComposeNum).CompareTo(xRatio);
                            if (result == 0)
                            {
                                // The final keys compare X to Y, so lower type and list id come
                                // first.
                                result = this.infoX.iType.CompareTo(this.infoY.iType);
                                if (result == 0)
                                {
                                    result = this.infoX.iListID.CompareTo(this.infoY.iListID);
                                }
                            }
                        }
                    }
                }
            }
        }
        return result;
    }
}
