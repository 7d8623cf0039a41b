/*
 * Loads shop goods, paid-refresh prices and scheduled refresh times from config tables into static
 * dictionaries, then answers queries from them. InitShopsCfgData must run before any getter,
 * because every query indexes these dictionaries by shop id, and a missing id throws. GetShopGoods
 * groups the listed goods by display order and marks sold-out flags on the shared good objects,
 * which SoldOut also changes. GetRefreshInfo prices the next manual refresh, and
 * GetNextRefreshTime returns the seconds until the next scheduled refresh, using server-adjusted
 * time.
 */
using System.Collections.Generic;
using System;

public class ShopData
{
    /// <summary>
    /// Maps shop id to good id to good. The ShopGoodData objects are shared, so a sold-out flag set
    /// on one is seen by every caller.
    /// </summary>
    static Dictionary<int, Dictionary<int, ShopGoodData>> ShopsGoodsCfgData = null;
    /// <summary>
    /// Maps shop id to refresh number to the row key in RefreshPay_Common.
    /// </summary>
    static Dictionary<int, Dictionary<int, string>> ShopsRefreshCfgData = null;
    /// <summary>
    /// Maps shop id to "HH:mm" refresh times, which InitRefreshTime sorts in ascending order.
    /// </summary>
    static Dictionary<int, List<string>> ShopsRefreshTimeData = null;

    static public void InitShopsCfgData()
    {
        InitShopsGoods();
        InitShopsRefresh();
        InitRefreshTime();
    }

    static public void InitShopsGoods()
    {
        ShopsGoodsCfgData = new Dictionary<int, Dictionary<int, ShopGoodData>>();
        ConfigTable table1 = ConfigData.GetValue("ShopsVariety_Common");
        // Every shop id in ShopsVariety_Common gets an empty dictionary first. A good whose ShopId
        // is missing from that table makes the indexer below throw KeyNotFoundException.
        foreach (var v in table1.m_Data)
        {
            ShopsGoodsCfgData[int.Parse(v.Key)] = new Dictionary<int, ShopGoodData>();
        }

        var table2 = ConfigData.GetValue("Goods_Common");
        foreach (var v in table2.m_Data)
        {
            var Data = InitGoodData(int.Parse(v.Key), v.Value);
            ShopsGoodsCfgData[Data.m_ShopID].Add(Data.m_GoodID , Data);
        }
    }

    static ShopGoodData InitGoodData(int GoodID, ConfigRow data)
    {
        ShopGoodData GoodData = new ShopGoodData();
        GoodData.m_GoodID = GoodID;
        GoodData.m_ItemId = int.Parse(data.GetValue("ItemId"));
        GoodData.m_GoodNum = int.Parse(data.GetValue("ItemCount"));
        GoodData.m_ShopID = int.Parse(data.GetValue("ShopId"));
        GoodData.m_Order = int.Parse(data.GetValue("Order"));
        GoodData.m_Property = int.Parse(data.GetValue("Property"));
        GoodData.m_MustAppear = int.Parse(data.GetValue("MustAppear"));
        GoodData.m_ResType = int.Parse(data.GetValue("MoneyType"));
        GoodData.m_Discount = int.Parse(data.GetValue("Discount"));
        // Integer arithmetic with Discount in tenths: MoneyCount 150 and Discount 8 give 150*8/10
        // = 120. The division truncates, so 15 with Discount 3 gives 4.
        GoodData.m_ResPrice = int.Parse(data.GetValue("MoneyCount")) * GoodData.m_Discount / 10;
        GoodData.m_IsBuyLimit = data.GetValue("BuyLimit") == "1";
        GoodData.m_IsSoldOut = false;
        GoodData.m_FamilyLevelLimit = int.Parse(data.GetValue("FamilyLevelLimit"));
        return GoodData;
    }

    /// <summary>
    /// ItemList chooses which good ids appear. The result is keyed by m_Order in ascending order,
    /// and one order value can hold several goods keyed by good id.
    /// </summary>
    static public SortedDictionary<int, Dictionary<int, ShopGoodData>> GetShopGoods(int ShopID, List<int> ItemList, List<int> SoldList)
    {
        SortedDictionary<int, Dictionary<int, ShopGoodData>> Ret = new SortedDictionary<int, Dictionary<int, ShopGoodData>>();
        foreach (var v in ShopsGoodsCfgData[ShopID])
        {
            ShopGoodData GoodData = v.Value;
            if (ItemList.Contains(GoodData.m_GoodID))
            {
                if (!Ret.ContainsKey(GoodData.m_Order))
                {
                    Ret[GoodData.m_Order] = new Dictionary<int, ShopGoodData>();
                }

                Ret[GoodData.m_Order].Add(GoodData.m_GoodID, GoodData);
            }

            // This runs for every good in the shop, listed or not, so a sold-out flag left from an
            // earlier call is cleared for any good absent from SoldList.
            v.Value.m_IsSoldOut = SoldList.Contains(GoodData.m_GoodID);
        }

        return Ret;
    }

    static public void SoldOut(int ShopID, int GoodID)
    {
        // Throws if either the shop id or the good id is unknown.
        ShopsGoodsCfgData[ShopID][GoodID].m_IsSoldOut = true;
    }

    static public void InitShopsRefresh()
    {
        ShopsRefreshCfgData = new Dictionary<int, Dictionary<int, string>>();
        ConfigTable table = ConfigData.GetValue("RefreshPay_Common");
        foreach (var v in table.m_Data)
        {
            int ShopId = int.Parse(v.Value.GetValue("ShopId"));
            if (!ShopsRefreshCfgData.ContainsKey(ShopId))
            {
                ShopsRefreshCfgData[ShopId] = new Dictionary<int,string>();
            }

            // Add throws ArgumentException if one shop has two rows with the same RefreshTime.
            ShopsRefreshCfgData[ShopId].Add(int.Parse(v.Value.GetValue("RefreshTime")), v.Key);
        }
    }

    /// <summary>
    /// RefreshNum is the count of refreshes already used, and the row is read at RefreshNum + 1.
    /// For example, with 3 rows, RefreshNum 0 reads refresh 1, and RefreshNum 3 or more gives type
    /// 0 and price 0 with MaxRefreshNum 3. Refresh numbers must run consecutively from 1, or the
    /// lookup throws.
    /// </summary>
    static public void GetRefreshInfo(int ShopID, int RefreshNum, out int MaxRefreshNum, out int ResType, out int ResPrice)
    {
        if (RefreshNum < ShopsRefreshCfgData[ShopID].Count)
        {
            ConfigTable table = ConfigData.GetValue("RefreshPay_Common");
            var key = ShopsRefreshCfgData[ShopID][RefreshNum + 1];
            ResType = int.Parse(table.GetValue(key, "MoneyType"));
            ResPrice = int.Parse(table.GetValue(key, "MoneyCount"));
            MaxRefreshNum = ShopsRefreshCfgData[ShopID].Count;
        }
        else
        {
            ResType = 0;
            ResPrice = 0;
            MaxRefreshNum = ShopsRefreshCfgData[ShopID].Count;
        }
    }

    static public void InitRefreshTime()
    {
        ShopsRefreshTimeData = new Dictionary<int, List<string>>();

        var data = ConfigData.GetValue("RefreshTime_Common");
        foreach (var v in data.m_Data)
        {
            string dataRefreshTime = v.Value.GetValue("RefreshTime");
            // Param is a comma-separated list of shop ids that all share this refresh time.
            string[] Params = v.Value.GetValue("Param").Split(',');
            for (int i = 0; i < Params.Length; ++i)
            {
                int ShopId = int.Parse(Params[i]);
                if (!ShopsRefreshTimeData.ContainsKey(ShopId))
                {
                    ShopsRefreshTimeData[ShopId] = new List<string>();
                }

                ShopsRefreshTimeData[ShopId].Add(dataRefreshTime);
            }
        }

        //排序
        foreach (var listTime in ShopsRefreshTimeData)
        {
            // A string sort matches time order only because the times are zero-padded "HH:mm".
            ShopsRefreshTimeData[listTime.Key].Sort();
        }
    }

    static public float GetNextRefreshTime(int shopID, out string str)
    {
        System.DateTime curDate = DateTime.Now + TimeManager.GetInst().SCDiffTime;
        string curtime = curDate.ToString("HH:mm");
        string nextTime = string.Empty;
        for (int i = 0; i < ShopsRefreshTimeData[shopID].Count; ++i)
        {
            // Picks the first time strictly later than now. With now at "13:20" and times
            // ["09:00","21:00"] it picks "21:00"; at exactly "21:00" that time is skipped.
            if (string.Compare(curtime, ShopsRefreshTimeData[shopID][i]) < 0)
            {
                nextTime = ShopsRefreshTimeData[shopID][i];
                break;
            }
        } 

        DateTime nextDate = curDate;
        if (nextTime == string.Empty)  //使用第二天的数据
        {
            nextDate = nextDate.AddDays(1);
            nextTime = ShopsRefreshTimeData[shopID][0];
        }


        string[] ts = nextTime.Split(':');
        // The seconds are fixed at 5. With now at 13:20:00 and a next time of 21:00, the result is
        // 27605 seconds.
        nextDate = new DateTime(nextDate.Year, nextDate.Month, nextDate.Day, int.Parse(ts[0]), int.Parse(ts[1]), 5);
        str = nextTime;
        return (float)(nextDate - curDate).TotalSeconds;
    }
}
