using System.Collections.Generic;
using Assets.Code.SaveData;
using UnityEngine;

/// <summary>
/// 服务器列表 (ip.txt)
/// ip.txt: one server record per line, fields separated by ',':
///   [0] id, [1] status 0..3 (0 new, 1 busy, 2 full: no new players, 3 maintenance: no login),
///   [2] new flag "1", [3] host, [4] game port, [5] display name, [6] zone id sent in the login
/// The last server used and the servers logged in before are kept in CSSaveData.
/// </summary>
public class IpData : MonoBehaviour
{
    private const string LAST_SERVER_KEY = "LastServerId";
    private const string LOGINED_SERVERS_KEY = "LoginedServerIds";
    private const string SAVE_TYPE = "全局数据";

    private static IpData f_instance;

    private List<string[]> m_ServerList = new List<string[]>();
    private string[] m_CurServerData;

    public static IpData GetInst()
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
    /// 解析服务器列表; the current server becomes the last one used, or the first in the list
    /// </summary>
    public void LoadIp(string text)
    {
        m_ServerList = new List<string[]>();
        if (text != null)
        {
            string[] lines = text.TrimStart('\uFEFF').Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                m_ServerList.Add(line.Split(','));
            }
        }

        m_CurServerData = GetLastServerData();
        if (m_CurServerData == null && m_ServerList.Count > 0)
        {
            m_CurServerData = m_ServerList[0];
        }
    }

    public List<string[]> GetServerList()
    {
        return m_ServerList;
    }

    public string[] GetCurServerData()
    {
        return m_CurServerData;
    }

    public void SetCurServerData(string[] data)
    {
        m_CurServerData = data;
    }

    /// <summary>
    /// 上次登录的服务器, null when none was saved or it is no longer in the list
    /// </summary>
    public string[] GetLastServerData()
    {
        return FindServer(CSSaveData.GetData(LAST_SERVER_KEY));
    }

    /// <summary>
    /// 是否在这个服务器登录过
    /// </summary>
    public bool CheckLogined(string serverId)
    {
        string ids = CSSaveData.GetData(LOGINED_SERVERS_KEY);
        if (string.IsNullOrEmpty(ids))
        {
            return false;
        }
        return System.Array.IndexOf(ids.Split('|'), serverId) >= 0;
    }

    /// <summary>
    /// 登录成功: remember the current server as the last one and as logged in
    /// </summary>
    public void WriteLastServerIndex()
    {
        if (m_CurServerData == null || m_CurServerData.Length == 0)
        {
            return;
        }
        string id = m_CurServerData[0];
        CSSaveData.saveData(LAST_SERVER_KEY, id, SAVE_TYPE);
        if (!CheckLogined(id))
        {
            string ids = CSSaveData.GetData(LOGINED_SERVERS_KEY);
            CSSaveData.saveData(LOGINED_SERVERS_KEY, string.IsNullOrEmpty(ids) ? id : ids + "|" + id, SAVE_TYPE);
        }
    }

    private string[] FindServer(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }
        for (int i = 0; i < m_ServerList.Count; i++)
        {
            if (m_ServerList[i][0] == id)
            {
                return m_ServerList[i];
            }
        }
        return null;
    }
}
