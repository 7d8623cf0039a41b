/*
 * Builds a lookup from a dropped item ID to the stages that drop it. The static constructor scans
 * two stage tables, tagging entries from City_Common with battle type 1 and from
 * EliteBattle_Common with 2. GetAcquireDataByID then reads that one shared dictionary.
 */
using System;
using System.Collections.Generic;

namespace Assets.Code.Data
{
    class EquipAcquireData
    {
        /// <summary>
        /// Maps an item ID to one AcquireInfo per stage that lists it, in table iteration order, so
        /// an item dropped in several stages gets several entries.
        /// </summary>
        private static Dictionary<int, System.Collections.Generic.List<AcquireInfo>> ms_dicEquipAcquireData;

        static EquipAcquireData()
        {
            ms_dicEquipAcquireData = new Dictionary<int, System.Collections.Generic.List<AcquireInfo>>();
            LoadEquipAcquire("City_Common", 1);
            LoadEquipAcquire("EliteBattle_Common", 2);
        }

        private static void LoadEquipAcquire(string sMapName, int uBattleType)
        {
            ConfigTable coinMapTable = ConfigData.GetValue(sMapName);
            foreach (KeyValuePair<string, ConfigRow> pair in coinMapTable.m_Data)
            {
                ConfigRow passRow = pair.Value;

                int uType = int.Parse(passRow.GetValue("PassType"));
                // Stages whose PassType is 1 are skipped, so their drops never appear in the
                // lookup.
                if (uType == 1) continue;

                string szDropItem = passRow.GetValue("PassFallItem");
                // PassFallItem is a comma-separated ID list: "101,205" adds this stage key under
                // item 101 and under item 205.
                string[] items = szDropItem.Split(',');
                string szPassAppend = pair.Key;
                for (int n = 0; n < items.Length; n++)
                {
                    int uItemID = int.Parse(items[n]); //掉落道具id
                    if (!ms_dicEquipAcquireData.ContainsKey(uItemID))
                    {
                        ms_dicEquipAcquireData[uItemID] = new System.Collections.Generic.List<AcquireInfo>();
                    }

                    ms_dicEquipAcquireData[uItemID].Add(new AcquireInfo() { iBattleType = uBattleType, sAcquire = szPassAppend });
                }
            }
        }

        public static System.Collections.Generic.List<AcquireInfo> GetAcquireDataByID(int uID)
        {
            // Unknown IDs get a new empty list rather than null, so callers can iterate the result
            // without a check.
            if (ms_dicEquipAcquireData.ContainsKey(uID))
                return ms_dicEquipAcquireData[uID];
            else
                return new System.Collections.Generic.List<AcquireInfo>();
        }
    }
}
