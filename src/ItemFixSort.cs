/*
 * Orders ItemInfo objects for non-generic sorts such as ArrayList.Sort, comparing one field chosen
 * at construction. Compare casts both items, takes the branch for the sort type to compare that
 * field, then scales the result by the multiplier and negates it, so the default multiplier of 1
 * yields largest-first order.
 */
using UnityEngine;
using System.Collections;
using System;

public class ItemFixSort : IComparer{
    
    public ItemData.SortType sk ;
    public ItemInfo infoX;
    public ItemInfo infoY;
    public int m_sort;
    public ItemFixSort(ItemData.SortType send, int sort = 1)
	{
		sk = send;
        m_sort = sort;
	}

    public int Compare(object x, object y)
    {
        infoX = (ItemInfo)x;
        infoY = (ItemInfo)y;

        // A sort type with no branch keeps -2, which with m_sort 1 is returned as 2, placing x
        // after y.
        int result = -2;
        if (sk == default(ItemData.SortType)){
            result =   (infoX.iListID).CompareTo((infoY).iListID);
        }
        else if (sk == ItemData.SortType.Quality)
        {
            result = (infoX).iQuality.CompareTo((infoY).iQuality);
        }
        else if (sk == ItemData.SortType.Price)
        {
            result = (infoX).iPrice.CompareTo((infoY).iPrice);
        }
        else if (sk == ItemData.SortType.HaveNum)
        {
            result = (infoX).iHaveNum.CompareTo((infoY).iHaveNum);
        }
        else if (sk == ItemData.SortType.Exp)
        {
            result = (infoX).iExp.CompareTo((infoY).iExp);
        }
        else if (sk == ItemData.SortType.Attack)
        {
            result = (infoX).fAttack.CompareTo((infoY).fAttack);
        }
        else if (sk == ItemData.SortType.Defence)
        {
            result = (infoX).fDefence.CompareTo((infoY).fDefence);
        }
        else if (sk == ItemData.SortType.Hp)
        {
            result = (infoX).iHp.CompareTo((infoY).iHp);
        }
        else if (sk == ItemData.SortType.Force)
        {
            result = (infoX).fForce.CompareTo((infoY).fForce);
        }
        else if (sk == ItemData.SortType.Resourcefulness)
        {
            result = (infoX).fResourcefulness.CompareTo((infoY).fResourcefulness);
        }
        else if (sk == ItemData.SortType.RuleWorld)
        {
            result = (infoX).fRuleWorld.CompareTo((infoY).fRuleWorld);
        }
        else if (sk == ItemData.SortType.Polity)
        {
            result = (infoX).fPolity.CompareTo((infoY).fPolity);
        }
        else if (sk == ItemData.SortType.Charm)
        {
            result = (infoX).fCharm.CompareTo((infoY).fCharm);
        }
        else if (sk == ItemData.SortType.Consume)
        {
            // An item whose held count covers its use cost is marked -1, otherwise 1: if x holds 5
            // needing 3 and y holds 1 needing 3, the compare gives -1 and the return gives 1, so
            // with m_sort 1 usable items go last.
            int a = (infoX).iHaveNum >= (infoX).iConsumeNum ? -1 : 1;
            int b = (infoY).iHaveNum >= (infoY).iConsumeNum ? -1 : 1;
            result = a.CompareTo(b);
        }

        // For iPrice 100 against 50, CompareTo gives 1 and this returns -1 with m_sort 1, so the
        // pricier item comes first.
        return result * m_sort * -1;
    }

}
