// Stand-in for the Java side of the game's Android build: Unity's com.unity3d.player.UnityPlayer (its
// currentActivity) and the channel SDK the activity wraps (guest / Facebook / Google login, binding, payment,
// and the Xiaomi login and payment). It is found by the engine stand-in's Java bridge (AndroidJavaRegistry,
// [AndroidJavaStandIn]). Like the SDK, it answers by UnitySendMessage: on the next frame it calls the
// callback method on the object whose script made the call (SCR_SDKToAndroid for the channel SDK,
// CommunicateWithJava for Xiaomi).
// - Guest login answers OnLoginSuccess("uid|session|false|false"). The guest uid is the setting
//   GAME_ACCOUNT (env var) when given, else "guest" + the first 16 digits of the device id; "new guest"
//   makes a fresh uid for the rest of the run. Each login gets a new session token.
// - Facebook and Google are not reachable here: their logins and (un)binds answer the fail callbacks.
// - Payment answers unpaid (OnBuyProductFail / OnFinishPayMiFail) unless a test sets PaymentSucceeds.
using System;
using UnityEngine;

public static class ChannelSdk
{
    public const string UnityPlayerClass = "com.unity3d.player.UnityPlayer";
    public const string ActivityClass = "com.unity3d.player.UnityPlayerActivity";

    private const string SdkReceiver = "SCR_SDKToAndroid";
    private const string MiReceiver = "CommunicateWithJava";

    private static string ms_sGuestUid;

    /// Set only by a test: payments then succeed. Left false, every payment answers unpaid.
    public static bool PaymentSucceeds;

    /// The language the game last told the SDK.
    public static string Language;

    [AndroidJavaStandIn(UnityPlayerClass)]
    private static object OnUnityPlayer(AndroidJavaObject target, AndroidJavaCallKind kind, string member, object[] args)
    {
        if (kind == AndroidJavaCallKind.GetStatic && member == "currentActivity")
        {
            return new AndroidJavaObject(ActivityClass);
        }
        Debug.LogWarning("ChannelSdk: UnityPlayer." + member + " is not stood in for");
        return null;
    }

    [AndroidJavaStandIn(ActivityClass)]
    private static object OnActivity(AndroidJavaObject target, AndroidJavaCallKind kind, string member, object[] args)
    {
        if (kind == AndroidJavaCallKind.Construct)
        {
            return null;
        }
        switch (member)
        {
            case "onSetLanguage":
                Language = Arg(args, 0);
                return null;
            case "onGuestlogin":
                Reply(SdkReceiver, "OnLoginSuccess", GuestUid() + "|" + NewSession() + "|false|false");
                return null;
            case "onNewGuestLogin":
                ms_sGuestUid = "guest" + Guid.NewGuid().ToString("N").Substring(0, 16);
                Reply(SdkReceiver, "OnLoginSuccess", ms_sGuestUid + "|" + NewSession() + "|false|false");
                return null;
            case "onFaceBookLogin":
            case "onGoogleLogin":
                Reply(SdkReceiver, "OnLoginFail", "unavailable");
                return null;
            case "onBindFaceBook":
                Reply(SdkReceiver, "OnFaceBookBindFail", "unavailable");
                return null;
            case "onUnBindFaceBook":
                Reply(SdkReceiver, "OnUnFaceBookBindFail", "unavailable");
                return null;
            case "onBindGoogle":
                Reply(SdkReceiver, "OnGoogleBindFail", "unavailable");
                return null;
            case "onUnBindGoogle":
                Reply(SdkReceiver, "OnUnGoogleBindFail", "unavailable");
                return null;
            case "onPay":
                // args: product id, CP order id, extra.
                if (PaymentSucceeds)
                {
                    Reply(SdkReceiver, "OnBuyProductDidFinish", Arg(args, 1));
                }
                else
                {
                    Reply(SdkReceiver, "OnBuyProductFail", Arg(args, 1));
                }
                return null;
            case "onLogin":
                Reply(MiReceiver, "OnFinishLoginMi", GuestUid() + "@" + NewSession());
                return null;
            case "onBuyDiamond":
                // args: role id, item code, CP order id.
                if (PaymentSucceeds)
                {
                    Reply(MiReceiver, "OnFinishPayMi", Arg(args, 2));
                }
                else
                {
                    Reply(MiReceiver, "OnFinishPayMiFail", Arg(args, 2));
                }
                return null;
            default:
                Debug.LogWarning("ChannelSdk: activity." + member + " is not stood in for");
                return null;
        }
    }

    private static string GuestUid()
    {
        if (ms_sGuestUid == null)
        {
            string account = Environment.GetEnvironmentVariable("GAME_ACCOUNT");
            string device = SystemInfo.deviceUniqueIdentifier;
            ms_sGuestUid = string.IsNullOrEmpty(account) ? "guest" + device.Substring(0, Math.Min(16, device.Length)) : account;
        }
        return ms_sGuestUid;
    }

    private static string NewSession()
    {
        return Guid.NewGuid().ToString("N");
    }

    private static string Arg(object[] args, int index)
    {
        return args != null && index < args.Length && args[index] != null ? args[index].ToString() : "";
    }

    // UnitySendMessage: delivered on the main thread at the start of the next frame.
    private static void Reply(string receiverType, string method, string message)
    {
        EngineLoop.RunOnMainThread(() =>
        {
            Type type = EngineLoop.FindType(receiverType);
            Component receiver = type == null ? null : UnityEngine.Object.FindObjectOfType(type) as Component;
            if (receiver == null)
            {
                Debug.LogWarning("ChannelSdk: no " + receiverType + " to receive " + method);
                return;
            }
            receiver.gameObject.SendMessage(method, message);
        });
    }
}
