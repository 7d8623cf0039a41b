// Stand-in for the game server's copy of the config tables: the same cfg.sqr that the CDN
// serves to the client, read by the client's own parser (ConfigData.ReadTables) into ConfigTable rows.
// The server keeps its own tables, so a client in the same process keeps its ConfigData alone.
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    public class ServerConfig
    {
        private Dictionary<string, ConfigTable> m_Tables = new Dictionary<string, ConfigTable>();

        public ServerConfig(string cfgPath)
        {
            if (File.Exists(cfgPath))
            {
                m_Tables = ConfigData.ReadTables(File.ReadAllBytes(cfgPath));
            }
        }

        public ConfigTable GetTable(string table)
        {
            ConfigTable result;
            return m_Tables.TryGetValue(table, out result) ? result : null;
        }

        public bool HasRow(string table, string row)
        {
            ConfigTable t = GetTable(table);
            return t != null && t.HasRow(row);
        }

        /// <summary>
        /// null when the table, the row or the column is missing
        /// </summary>
        public string GetValue(string table, string row, string col)
        {
            ConfigTable t = GetTable(table);
            return t == null ? null : t.GetValue(row, col);
        }

        /// <summary>
        /// The cell as a number; def when it is missing or not a number.
        /// </summary>
        public int GetInt(string table, string row, string col, int def = 0)
        {
            int value;
            return int.TryParse(GetValue(table, row, col), out value) ? value : def;
        }
    }
}
