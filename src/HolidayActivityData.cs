/*
 * Static shared state for a holiday activity, rebuilt from a byte buffer by InitHolidayData and
 * then patched by ChangeShopData and ChangeAddGiftData. Init reads the holiday id, then a count of
 * typed entries sorted into the buy count, gift map or shop map. It then reads a count of award id
 * and count pairs kept in two parallel lists. GetShopLimit and CanGetAward read the maps,
 * returning 0 or true for ids never recorded.
 */
using System.Collections.Generic;

public static class HolidayActivityData
{
    public static int HolidayId = 0;
    public static int BuyCount = 0;
    public static Dictionary<int, int> dicShopData = new Dictionary<int, int>();
    public static Dictionary<int, int> dicAddGiftData = new Dictionary<int, int>();
    public static List<int> dicAwardItemId = new List<int>();
    public static List<int> dicAwardItemCount = new List<int>();

    public static void InitHolidayData(ByteBuffer data)
    {
        // Fields must be read in this exact order; each entry is four ints, and entryId is read
        // only to advance the buffer.
        HolidayActivityData.HolidayId = data.readInt();
        int entryId = 0;
        int type = 0;
        int key = 0;
        int value = 0;
        HolidayActivityData.dicAddGiftData.Clear();
        HolidayActivityData.dicShopData.Clear();
        HolidayActivityData.BuyCount = 0;
        int count = data.readInt();
        for (int i = 0; i < count; i++)
        {
            entryId = data.readInt();
            type = data.readInt();
            key = data.readInt();
            value = data.readInt();
            // Unknown types are skipped after their four ints are consumed; for type 1 the last
            // entry's value wins.
            switch (type)
            {
                case 1:
                {
                    HolidayActivityData.BuyCount = value;
                    break;
                }
                case 2:
                {
                    // Add throws on a duplicate key within one buffer, since the maps are cleared
                    // before the loop.
                    HolidayActivityData.dicAddGiftData.Add(key, value);
                    break;
                }
                case 3:
                {
                    HolidayActivityData.dicShopData.Add(key, value);
                    break;
                }
            }
        }
        count = data.readInt();
        // Item ids and counts stay index-aligned: entry i of each list describes the same award.
        HolidayActivityData.dicAwardItemId.Clear();
        HolidayActivityData.dicAwardItemCount.Clear();
        int itemId = 0;
        int itemCount = 0;
        for (int j = 0; j < count; j++)
        {
            itemId = data.readInt();
            itemCount = data.readInt();
            HolidayActivityData.dicAwardItemId.Add(itemId);
            HolidayActivityData.dicAwardItemCount.Add(itemCount);
        }
    }

    public static void ChangeShopData(int iId, int count)
    {
        if (HolidayActivityData.dicShopData.ContainsKey(iId))
        {
            HolidayActivityData.dicShopData[iId] = count;
        }
        else
        {
            HolidayActivityData.dicShopData.Add(iId, count);
        }
    }

    public static int GetShopLimit(int iId)
    {
        int result;
        if (HolidayActivityData.dicShopData.ContainsKey(iId))
        {
            result = HolidayActivityData.dicShopData[iId];
        }
        else
        {
            result = 0;
        }
        return result;
    }

    public static bool CanGetAward(int iId)
    {
        // This stays true while the id has no gift record; ChangeAddGiftData then creates the
        // record with 1, blocking later claims.
        return !HolidayActivityData.dicAddGiftData.ContainsKey(iId);
    }

    public static void ChangeAddGiftData(int iId)
    {
        if (HolidayActivityData.dicAddGiftData.ContainsKey(iId))
        {
            HolidayActivityData.dicAddGiftData[iId] = HolidayActivityData.dicAddGiftData[iId] + 1;
        }
        else
        {
            HolidayActivityData.dicAddGiftData.Add(iId, 1);
        }
    }
}
