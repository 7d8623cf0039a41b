// Stand-in for the Xiaomi push SDK's Unity wrapper (MiPush). There is no push service: the calls are logged
// and nothing is ever pushed.

public static class MiPush
{
    public static void registerPush(string appID, string appKey)
    {
        UnityEngine.Debug.Log("MiPush: registerPush " + appID);
    }

    public static void setAlias(string alias)
    {
        UnityEngine.Debug.Log("MiPush: setAlias " + alias);
    }
}
