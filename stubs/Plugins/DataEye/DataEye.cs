// Stand-in for the DataEye analytics SDK's Unity wrapper (DCAgent, DCAccount, DCEvent). No data goes anywhere:
// the calls keep the state they set (app id, channel, the logged-in account) and log.
using System.Collections.Generic;
using UnityEngine;

public class DCAgent
{
    private static DCAgent ms_Instance;

    private string m_sAppId;
    private string m_sChannelId;

    public static DCAgent getInstance()
    {
        if (ms_Instance == null)
        {
            ms_Instance = new DCAgent();
        }
        return ms_Instance;
    }

    public string appId { get { return m_sAppId; } }
    public string channelId { get { return m_sChannelId; } }

    public void initWithAppIdAndChannelId(string appId, string channelId)
    {
        m_sAppId = appId;
        m_sChannelId = channelId;
        Debug.Log("DCAgent: init " + appId + " / " + channelId);
    }
}

public static class DCAccount
{
    private static string ms_sAccountId;

    /// The account logged in, or null.
    public static string accountId { get { return ms_sAccountId; } }

    public static void login(string accountId)
    {
        ms_sAccountId = accountId;
        Debug.Log("DCAccount: login " + accountId);
    }

    public static void logout()
    {
        Debug.Log("DCAccount: logout " + ms_sAccountId);
        ms_sAccountId = null;
    }
}

public static class DCEvent
{
    /// Turns the dictionary into a Java java.util.HashMap, as the SDK does: the map is made and each pair put
    /// through the Java bridge (see AndroidJavaRegistry); the entries are also kept in the object's handle.
    public static AndroidJavaObject dicToMap(Dictionary<string, string> dictionary)
    {
        AndroidJavaObject map = new AndroidJavaObject("java.util.HashMap");
        Dictionary<string, string> copy = new Dictionary<string, string>();
        if (dictionary != null)
        {
            foreach (KeyValuePair<string, string> pair in dictionary)
            {
                copy[pair.Key] = pair.Value;
                map.Call<string>("put", pair.Key, pair.Value);
            }
        }
        map.handle = copy;
        return map;
    }
}
