// Stand-in for the Java side of the game's Android build: Unity's com.unity3d.player.UnityPlayer (its
// currentActivity) and the channel SDK the activity wraps (guest / Facebook / Google login, binding, payment,
// and the Xiaomi login and payment). It is found by the engine stand-in's Java bridge (AndroidJavaRegistry,
// [AndroidJavaStandIn]). Like the SDK, it answers by UnitySendMessage: on the next frame it calls the
// callback method on the game object it names, "ApplicationEntry", the first scene's root, where the game
// puts SCR_SDKToAndroid (ApplicationEntry.PlatformSet).
// - Guest login answers OnLoginSuccess("uid|session|false|false"). The guest uid is the setting
//   GAME_ACCOUNT (env var) when given, else the device's guest: "guest" + the first 16 digits of the device
//   id, until a "new guest" makes a fresh uid, which the device keeps (a file in persistentDataPath) for the
//   later starts. Each login gets a new session token.
// - Facebook and Google are not reachable here: their logins and (un)binds answer the fail callbacks.
// - Payment answers unpaid (OnBuyProductFail / OnFinishPayMiFail). Only a test's own code may set
//   PaymentSucceeds; no setting reads it.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class ChannelSdk
{
    public const string UnityPlayerClass = "com.unity3d.player.UnityPlayer";
    public const string ActivityClass = "com.unity3d.player.UnityPlayerActivity";

    // The game object the SDK's UnitySendMessage calls name.
    private const string Receiver = "ApplicationEntry";

    private static string ms_sGuestUid;

    // the file in which the device keeps the guest that a "new guest" made
    private const string GuestFile = "ChannelSdkGuest.txt";

    // Facebook and Google are not reachable here: each of their calls answers its fail callback.
    private static readonly Dictionary<string, string> ms_Unavailable = new Dictionary<string, string>
    {
        { "onFaceBookLogin", "OnLoginFail" },
        { "onGoogleLogin", "OnLoginFail" },
        { "onBindFaceBook", "OnFaceBookBindFail" },
        { "onUnBindFaceBook", "OnUnFaceBookBindFail" },
        { "onBindGoogle", "OnGoogleBindFail" },
        { "onUnBindGoogle", "OnUnGoogleBindFail" },
    };

    /// Set only by a test: payments then succeed. Left false, every payment answers unpaid.
    public static bool PaymentSucceeds;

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
                // The SDK's own screens are not shown here: nothing to translate.
                return null;
            case "onGuestlogin":
                Reply("OnLoginSuccess", GuestUid() + "|" + NewSession() + "|false|false");
                return null;
            case "onNewGuestLogin":
                ms_sGuestUid = "guest" + Guid.NewGuid().ToString("N").Substring(0, 16);
                File.WriteAllText(Path.Combine(Application.persistentDataPath, GuestFile), ms_sGuestUid);
                Reply("OnLoginSuccess", ms_sGuestUid + "|" + NewSession() + "|false|false");
                return null;
            case "onPay":
                // args: product id, CP order id, extra.
                Reply(PaymentSucceeds ? "OnBuyProductDidFinish" : "OnBuyProductFail", Arg(args, 1));
                return null;
            case "onLogin":
                Reply("OnFinishLoginMi", GuestUid() + "@" + NewSession());
                return null;
            case "onBuyDiamond":
                // args: role id, item code, CP order id.
                Reply(PaymentSucceeds ? "OnFinishPayMi" : "OnFinishPayMiFail", Arg(args, 2));
                return null;
            default:
                string fail;
                if (ms_Unavailable.TryGetValue(member, out fail))
                {
                    Reply(fail, "unavailable");
                    return null;
                }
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
            string kept = Path.Combine(Application.persistentDataPath, GuestFile);
            ms_sGuestUid = !string.IsNullOrEmpty(account) ? account
                : File.Exists(kept) ? File.ReadAllText(kept).Trim() : "guest" + device.Substring(0, Math.Min(16, device.Length));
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

    // UnitySendMessage(Receiver, method, message): delivered on the main thread at the start of the next frame.
    private static void Reply(string method, string message)
    {
        EngineLoop.RunOnMainThread(() =>
        {
            GameObject receiver = GameObject.Find(Receiver);
            if (receiver == null)
            {
                Debug.LogWarning("ChannelSdk: no game object " + Receiver + " to receive " + method);
                return;
            }
            receiver.SendMessage(method, message);
        });
    }
}
