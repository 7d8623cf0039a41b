// Stand-in for Unity's Application: the paths the player sets (EngineLoop.Configure), platform Android,
// Quit ending the frame loop, OpenURL only logged, logMessageReceived raised by every Debug message of the
// main thread (logMessageReceivedThreaded by those of every thread).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static string s_dataPath = "";
        internal static string s_streamingAssetsPath = "";
        internal static string s_persistentDataPath = "";
        private static List<string> s_openedUrls = new List<string>();
        [ThreadStatic]
        private static bool s_inLogCallback;

        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        internal static void Reset()
        {
            s_openedUrls.Clear();
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
            targetFrameRate = -1;
            runInBackground = false;
            systemLanguage = SystemLanguage.ChineseSimplified;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (s_inLogCallback)
            {
                return;
            }
            s_inLogCallback = true;
            try
            {
                // as in Unity, logMessageReceived hears the main thread's messages only
                LogCallback main = EngineLoop.IsMainThread ? logMessageReceived : null;
                if (main != null)
                {
                    main(condition, stackTrace, type);
                }
                LogCallback threaded = logMessageReceivedThreaded;
                if (threaded != null)
                {
                    threaded(condition, stackTrace, type);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[logMessageReceived] " + e);
            }
            finally
            {
                s_inLogCallback = false;
            }
        }

        public static string dataPath
        {
            get { return s_dataPath; }
        }

        public static string streamingAssetsPath
        {
            get { return s_streamingAssetsPath; }
        }

        public static string persistentDataPath
        {
            get { return s_persistentDataPath; }
        }

        public static string temporaryCachePath
        {
            get { return System.IO.Path.Combine(s_persistentDataPath, "Cache"); }
        }

        public static RuntimePlatform platform
        {
            // These members give fixed values in place of the project and device settings that
            // Unity reports.
            get { return RuntimePlatform.Android; }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isFocused
        {
            get { return true; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static string unityVersion
        {
            get { return "5.6.0f3"; }
        }

        public static string productName
        {
            get { return "Game"; }
        }

        public static string identifier
        {
            get { return "com.game.stand-in"; }
        }

        public static string bundleIdentifier
        {
            get { return identifier; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        // the language of the phone; the player may set another
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.ChineseSimplified;

        /// <summary>
        /// A fixed value unless the player sets it, unlike Unity's read-only property, which
        /// reports the device's real network state.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        // the URLs the game asked to open (nothing is opened)
        public static IList<string> OpenedUrls
        {
            get { return s_openedUrls; }
        }

        public static void OpenURL(string url)
        {
            s_openedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            EngineLoop.IsQuitting = true;
        }

        /// <summary>
        /// exitCode is ignored in this stub, while Unity returns it from the process on desktop
        /// players.
        /// </summary>
        public static void Quit(int exitCode)
        {
            Quit();
        }
    }
}
