// Stand-in for the DataEye analytics SDK: its Unity wrapper (DCAgent, DCAccount, DCEvent) and the Java side the
// wrapper and the game's DCTracking reach through the Java bridge (com.dataeye.tracking.DCTracking, and the
// java.util.HashMap that DCEvent.dicToMap hands it). No data goes anywhere: the calls are logged.
using System.Collections.Generic;
using UnityEngine;

public class DCAgent
{
    private static DCAgent ms_Instance;

    public static DCAgent getInstance()
    {
        if (ms_Instance == null)
        {
            ms_Instance = new DCAgent();
        }
        return ms_Instance;
    }

    public void initWithAppIdAndChannelId(string appId, string channelId)
    {
        Debug.Log("DCAgent: init " + appId + " / " + channelId);
    }
}

public static class DCAccount
{
    public static void login(string accountId)
    {
        Debug.Log("DCAccount: login " + accountId);
    }

    public static void logout()
    {
        Debug.Log("DCAccount: logout");
    }
}

public static class DCEvent
{
    /// Turns the dictionary into a Java java.util.HashMap, as the SDK does: the map is made and each pair put
    /// through the Java bridge.
    public static AndroidJavaObject dicToMap(Dictionary<string, string> dictionary)
    {
        AndroidJavaObject map = new AndroidJavaObject("java.util.HashMap");
        if (dictionary != null)
        {
            foreach (KeyValuePair<string, string> pair in dictionary)
            {
                map.Call<string>("put", pair.Key, pair.Value);
            }
        }
        return map;
    }
}

/// The Java classes the DataEye calls reach.
public static class DataEyeJava
{
    // java.util.HashMap: its entries are kept in the object's handle; put answers the value it replaces.
    [AndroidJavaStandIn("java.util.HashMap")]
    private static object OnHashMap(AndroidJavaObject target, AndroidJavaCallKind kind, string member, object[] args)
    {
        if (kind == AndroidJavaCallKind.Construct)
        {
            target.handle = new Dictionary<object, object>();
            return null;
        }
        Dictionary<object, object> entries = (Dictionary<object, object>)target.handle;
        if (member == "put" && args.Length == 2)
        {
            object old;
            entries.TryGetValue(args[0], out old);
            entries[args[0]] = args[1];
            return old;
        }
        Debug.LogWarning("DataEye: HashMap." + member + " is not stood in for");
        return null;
    }

    // com.dataeye.tracking.DCTracking: the tracking calls are logged.
    [AndroidJavaStandIn("com.dataeye.tracking.DCTracking")]
    private static object OnTracking(AndroidJavaObject target, AndroidJavaCallKind kind, string member, object[] args)
    {
        Debug.Log("DCTracking: " + member + " " + string.Join(", ", args));
        return null;
    }
}
