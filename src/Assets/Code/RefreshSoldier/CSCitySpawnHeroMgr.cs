/*
 * Groups the rows of the CitySpawnHero_Client config table by SpawnID in a static constructor.
 * GetInvokeSpawnHero turns two SpawnIDs into two parallel lists of SpawnHeroID values. -1 stands
 * for "none" and leaves its list empty. Any other SpawnID missing from the table throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.RefreshSoldier
{
    class CSCitySpawnHeroMgr
    {
        //随机刷新的兵
        public static Dictionary<int, List<ConfigRow>> ms_dicInvokeRefreshSoldier = new Dictionary<int, List<ConfigRow>>();

        static CSCitySpawnHeroMgr()
        {
            LoadRefreshSoldierCfg();
        }

        private static void LoadRefreshSoldierCfg()
        {
            ConfigTable table = ConfigData.GetValue("CitySpawnHero_Client");
            foreach (KeyValuePair<string, ConfigRow> item in table.m_Data)
            {
                if (item.Key.Trim().Length == 0)
                    continue;

                ConfigRow pRow = item.Value;
                int iSpawnID = int.Parse(pRow.GetValue("SpawnID"));

                // Rows sharing a SpawnID append to one list in table enumeration order.
                if (!ms_dicInvokeRefreshSoldier.ContainsKey(iSpawnID))
                {
                    ms_dicInvokeRefreshSoldier[iSpawnID] = new List<ConfigRow>();
                }

                ms_dicInvokeRefreshSoldier[iSpawnID].Add(pRow);
            }
        }

        /// <summary>
        /// 获取刷出来的英雄
        /// </summary>
        /// <returns></returns>
        public static List<List<int>> GetInvokeSpawnHero(int uID, int uIDTwo)
        {
            // The outer list always has exactly two inner lists: index 0 for uID and index 1 for
            // uIDTwo. Example: uID 3 with heroes 11 and 12 and uIDTwo -1 gives [[11, 12], []].
            List<List<int>> Lst = new List<List<int>>();
            Lst.Add(new List<int>());
            Lst.Add(new List<int>());
            if (uID != -1)
            {
                List<ConfigRow> lst = ms_dicInvokeRefreshSoldier[uID];

                int iCount = lst.Count;

                for (int i = 0; i < iCount; i++)
                {
                    int iAfterWaveHeroID = int.Parse(lst[i].GetValue("SpawnHeroID"));
                    Lst[0].Add(iAfterWaveHeroID);
                }
            }
            if (uIDTwo != -1)
            {
                List<ConfigRow> lst = ms_dicInvokeRefreshSoldier[uIDTwo];

                int iCount = lst.Count;

                for (int i = 0; i < iCount; i++)
                {
                    int iAfterWaveHeroID = int.Parse(lst[i].GetValue("SpawnHeroID"));
                    Lst[1].Add(iAfterWaveHeroID);
                }
            }
            return Lst;
        }
    }
}
