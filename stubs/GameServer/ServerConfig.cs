// Stand-in for the game server's copy of the config tables: the same cfg.sqr that the CDN
// serves to the client, read in the client's format (ConfigData.ParseConfig: "[Table]" line,
// header line, tab-separated rows, first cell the key) into the client's ConfigTable rows.
// The server keeps its own tables, so a client in the same process keeps its ConfigData alone.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer
{
    public class ServerConfig
    {
        private Dictionary<string, ConfigTable> m_Tables = new Dictionary<string, ConfigTable>();

        public ServerConfig(string cfgPath)
        {
            if (!File.Exists(cfgPath))
            {
                return;
            }
            string text = Encoding.UTF8.GetString(File.ReadAllBytes(cfgPath));
            if (text.Length > 0 && text[0] == '\uFEFF')
            {
                text = text.Substring(1);
            }

            ConfigTable table = null;
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    table = new ConfigTable(line.Substring(1, line.Length - 2));
                    m_Tables[table.m_Name] = table;
                    continue;
                }
                if (table == null)
                {
                    continue;
                }
                string[] cells = line.Split('\t');
                if (table.m_Columns == null)
                {
                    table.SetColumns(cells);
                }
                else
                {
                    table.AddRow(cells);
                }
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
