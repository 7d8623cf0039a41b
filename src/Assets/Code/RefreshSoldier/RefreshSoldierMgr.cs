/*
 * Groups the rows of RefreshSoldier_Client by their RefreshID column, and builds comma-joined
 * lists of refresh soldier ids for a pass row. The static constructor loads the table once, on
 * first use of the class. GetSoldierID picks a RefreshID from the pass row's hero column and joins
 * the RefreshSoldierID of every row in that group.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Assets.Code.RefreshSoldier
{

    /// <summary>
    /// RefreshSoldierMgr
    /// 
    /// 当前区域刷新兵种管理器  RefreshSoldier_Client.txt
    ///     
    /// </summary>
    internal class RefreshSoldierMgr
    {
        #region 成员变量
        /// <summary>
        /// Keyed by RefreshID. Each list keeps the table's row order, and every list the loader
        /// creates has at least one row.
        /// </summary>
        public static Dictionary<int, List<ConfigRow>> ms_dicRefreshSoldier = new Dictionary<int, List<ConfigRow>>();
        #endregion
        #region 系统函数

        static RefreshSoldierMgr()
        {
            LoadRefreshSoldierCfg();
        }

        #endregion

        #region 自定义函数

        /// <summary>
        /// 加载刷新兵种配置表
        /// </summary>
        private static void LoadRefreshSoldierCfg()
        {
            ConfigTable refreshSoldierCfgTable = ConfigData.GetValue("RefreshSoldier_Client");
            // Rows whose key is empty or whitespace are skipped. Any other row must have a numeric
            // RefreshID, or int.Parse throws inside the static constructor.
            foreach (KeyValuePair<string, ConfigRow> kvp in refreshSoldierCfgTable.m_Data)
            {
                if (kvp.Key.Trim().Length == 0)
                {
                    continue;
                }

                ConfigRow refreshSoldierCfg = kvp.Value;
                int uRefreshID = int.Parse(refreshSoldierCfg.GetValue("RefreshID"));

                if (!ms_dicRefreshSoldier.ContainsKey(uRefreshID))
                {
                    ms_dicRefreshSoldier[uRefreshID] = new List<ConfigRow>();
                }

                ms_dicRefreshSoldier[uRefreshID].Add(refreshSoldierCfg);
            }
        }

        /// <summary>
        /// 根据不同的出兵时机返回对应可出的兵ID组的字符串
        /// </summary>
        /// <param name="passInfoCfg"></param>
        /// <param name="uIndex">1:第一个英雄出现就精简刷新兵   2: 第二个英雄出现就开始精简刷新兵</param>
        /// <returns></returns>
        public static string GetSoldierID(ConfigRow passInfoCfg, int uIndex)
        {
            // For any uIndex other than 1 or 2, sID stays empty and int.Parse below throws. A
            // RefreshID that is missing from the map throws KeyNotFoundException.
            string sID = string.Empty;
            if (uIndex == 1)
            {
                sID = passInfoCfg.GetValue("PassHero");
            }
            else if (uIndex == 2)
            {
                sID = passInfoCfg.GetValue("PassHeroTwo");
            }

            List<ConfigRow> cfgRow = ms_dicRefreshSoldier[int.Parse(sID)];
            StringBuilder sb = new StringBuilder(string.Empty);
            int iLen = cfgRow.Count;
            // Joins the ids in row order, for example rows "101" and "102" give "101,102,". The
            // trailing comma is removed after the loop.
            for (int i = 0; i < iLen; i++)
            {
                sb.Append(cfgRow[i].GetValue("RefreshSoldierID")).Append(",");
            }
            // Safe only because loader-built lists are never empty. An empty list would make
            // Remove fail on length 0.
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        #endregion
    }
}
