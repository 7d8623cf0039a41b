// Stand-in for the Java side of XG SDK's message push (com.xgsdk.client.message.unity3d.MessageUnity3DWrapper),
// which the game's MessageSDK.instance reaches through the Java bridge: getInstance() answers the wrapper, whose
// calls (setCallback, startXGMsgPush, addTag) are logged. There is no push service: nothing is ever pushed.
using UnityEngine;

public static class XGMessageJava
{
    public const string WrapperClass = "com.xgsdk.client.message.unity3d.MessageUnity3DWrapper";

    [AndroidJavaStandIn(WrapperClass)]
    private static object OnWrapper(AndroidJavaObject target, AndroidJavaCallKind kind, string member, object[] args)
    {
        switch (kind)
        {
            case AndroidJavaCallKind.Construct:
                return null;
            case AndroidJavaCallKind.CallStatic:
                if (member == "getInstance")
                {
                    return new AndroidJavaObject(WrapperClass);
                }
                break;
            case AndroidJavaCallKind.Call:
                Debug.Log("XGMessage: " + member + " " + string.Join(", ", args));
                return null;
        }
        Debug.LogWarning("XGMessage: " + kind + " " + member + " is not stood in for");
        return null;
    }
}
