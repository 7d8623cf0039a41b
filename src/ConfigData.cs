using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 配置表数据 (cfg.sqr)
/// cfg.sqr is plain UTF-8 text (a leading BOM is skipped), no encoding, no compression:
///
///   [Hero_Common]                 section marker: the table name in square brackets, alone on its line
///   Id	HeroName	Quality       header line: the column names, tab-separated; the first column is the row key
///   1001	Hero One	3           one line per row, cells tab-separated; the first cell is the key
///
/// Blank lines and lines starting with '#' are skipped. Rows keep the order of the file.
/// Every value is a string. A row with fewer cells than the header gives string.Empty for the
/// cells it lacks.
///
/// Missing data, the one rule for every lookup:
///   missing table                 GetValue(table) -> null, GetSize(table) -> 0
///   missing table or row          GetValue(table, row) -> null
///   missing table, row or column  GetValue(table, row, col) -> null (GetStaticText too)
///   empty cell                    string.Empty
/// </summary>
public class ConfigData : MonoBehaviour
{
    private static ConfigData f_instance;

    private static Dictionary<string, ConfigTable> m_Tables = new Dictionary<string, ConfigTable>();

    public static ConfigData GetInst()
    {
        return f_instance;
    }

    void Awake()
    {
        f_instance = this;
    }

    void OnDestroy()
    {
        if (f_instance == this)
        {
            f_instance = null;
        }
    }

    /// <summary>
    /// 解析配置文件: replaces every table with the ones in data. Null data leaves no tables.
    /// </summary>
    public void ParseConfig(byte[] data)
    {
        m_Tables = ReadTables(data);
    }

    /// <summary>
    /// 读出 cfg.sqr 的全部表 (the format at the top of this file)
    /// </summary>
    public static Dictionary<string, ConfigTable> ReadTables(byte[] data)
    {
        Dictionary<string, ConfigTable> tables = new Dictionary<string, ConfigTable>();
        if (data == null)
        {
            return tables;
        }

        string text = Encoding.UTF8.GetString(data);
        if (text.Length > 0 && text[0] == '\uFEFF')
        {
            text = text.Substring(1);
        }

        ConfigTable table = null;
        string[] lines = text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            if (line.Length == 0 || line[0] == '#')
            {
                continue;
            }

            if (line[0] == '[' && line[line.Length - 1] == ']')
            {
                // 新表, the next line is its header
                table = new ConfigTable(line.Substring(1, line.Length - 2));
                tables[table.m_Name] = table;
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
        return tables;
    }

    /// <summary>
    /// 取表, null when the table is missing
    /// </summary>
    public static ConfigTable GetValue(string table)
    {
        ConfigTable result;
        if (table != null && m_Tables.TryGetValue(table, out result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// 取行, null when the table or the row is missing
    /// </summary>
    public static ConfigRow GetValue(string table, string row)
    {
        ConfigTable t = GetValue(table);
        return t == null ? null : t.GetRow(row);
    }

    /// <summary>
    /// 取值, null when the table, the row or the column is missing
    /// </summary>
    public static string GetValue(string table, string row, string col)
    {
        ConfigTable t = GetValue(table);
        return t == null ? null : t.GetValue(row, col);
    }

    /// <summary>
    /// 取值, with the line marks of long texts turned into line breaks (see ConfigRow.GetProValue)
    /// </summary>
    public static string GetProValue(string table, string row, string col)
    {
        ConfigRow r = GetValue(table, row);
        return r == null ? null : r.GetProValue(col);
    }

    /// <summary>
    /// 静态文本: column Text of StaticText_Client, null when the id is missing
    /// </summary>
    public static string GetStaticText(string id)
    {
        return GetValue("StaticText_Client", id, "Text");
    }

    /// <summary>
    /// 表的行数, 0 when the table is missing
    /// </summary>
    public static int GetSize(string table)
    {
        ConfigTable t = GetValue(table);
        return t == null ? 0 : t.m_Data.Count;
    }
}

/// <summary>
/// 一张配置表: rows by key, in file order
/// </summary>
public class ConfigTable
{
    public string m_Name;
    public Dictionary<string, ConfigRow> m_Data = new Dictionary<string, ConfigRow>();
    public Dictionary<string, int> m_Columns;

    public ConfigTable(string name)
    {
        m_Name = name;
    }

    public void SetColumns(string[] names)
    {
        m_Columns = new Dictionary<string, int>();
        for (int i = 0; i < names.Length; i++)
        {
            if (!m_Columns.ContainsKey(names[i]))
            {
                m_Columns.Add(names[i], i);
            }
        }
    }

    public void AddRow(string[] cells)
    {
        // A repeated key keeps the later row.
        m_Data[cells[0]] = new ConfigRow(m_Columns, cells);
    }

    public ConfigRow GetRow(string row)
    {
        ConfigRow result;
        if (row != null && m_Data.TryGetValue(row, out result))
        {
            return result;
        }
        return null;
    }

    public bool HasRow(string row)
    {
        return row != null && m_Data.ContainsKey(row);
    }

    public string GetValue(string row, string col)
    {
        ConfigRow r = GetRow(row);
        return r == null ? null : r.GetValue(col);
    }
}

/// <summary>
/// 配置表的一行
/// </summary>
public class ConfigRow
{
    private Dictionary<string, int> m_Columns;
    private string[] m_Cells;

    /// <summary>
    /// 空行: no columns, so every GetValue gives null
    /// </summary>
    public ConfigRow()
    {
        m_Columns = new Dictionary<string, int>();
        m_Cells = new string[0];
    }

    public ConfigRow(Dictionary<string, int> columns, string[] cells)
    {
        m_Columns = columns;
        m_Cells = cells;
    }

    /// <summary>
    /// null when the table has no such column, string.Empty for an empty or absent cell
    /// </summary>
    public string GetValue(string col)
    {
        int index;
        if (col == null || !m_Columns.TryGetValue(col, out index))
        {
            return null;
        }
        return index < m_Cells.Length ? m_Cells[index] : string.Empty;
    }

    /// <summary>
    /// Long texts (notices, mails) mark their line breaks with '@', as the login notice does;
    /// this gives the value with those marks turned into line breaks.
    /// </summary>
    public string GetProValue(string col)
    {
        string value = GetValue(col);
        return value == null ? null : value.Replace('@', '\n');
    }
}
