// Stand-in for the Xiaomi push SDK's Unity wrapper (MiPush). There is no push service: the calls are
// recorded (and logged) and nothing is ever pushed.

public static class MiPush
{
    private static string ms_sAppId;
    private static string ms_sAlias;

    /// The app id of the last registerPush, or null before it.
    public static string registeredAppId { get { return ms_sAppId; } }

    /// The last alias set, or null.
    public static string alias { get { return ms_sAlias; } }

    public static void registerPush(string appID, string appKey)
    {
        ms_sAppId = appID;
        UnityEngine.Debug.Log("MiPush: registerPush " + appID);
    }

    public static void setAlias(string alias)
    {
        ms_sAlias = alias;
        UnityEngine.Debug.Log("MiPush: setAlias " + alias);
    }
}
