// Stand-in for UnityEngine.Screen: the size of the (unseen) screen.
// The player has no window; the size is a setting: SetResolution, or the env var GAME_SCREEN_SIZE ("1280x720"),
// default 1280x720, a landscape phone screen.
using System;

namespace UnityEngine
{
    public sealed class Screen
    {
        private static int ms_iWidth = 1280;
        private static int ms_iHeight = 720;
        private static bool ms_bFullScreen = true;
        private static int ms_iSleepTimeout = SleepTimeout.SystemSetting;

        static Screen()
        {
            string size = Environment.GetEnvironmentVariable("GAME_SCREEN_SIZE");
            if (!string.IsNullOrEmpty(size))
            {
                string[] parts = size.Split('x', 'X');
                int w;
                int h;
                if (parts.Length == 2 && int.TryParse(parts[0], out w) && int.TryParse(parts[1], out h) && w > 0 && h > 0)
                {
                    ms_iWidth = w;
                    ms_iHeight = h;
                }
            }
        }

        public static int width { get { return ms_iWidth; } }
        public static int height { get { return ms_iHeight; } }

        public static bool fullScreen
        {
            get { return ms_bFullScreen; }
            set { ms_bFullScreen = value; }
        }

        public static int sleepTimeout
        {
            get { return ms_iSleepTimeout; }
            set { ms_iSleepTimeout = value; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            ms_iWidth = width;
            ms_iHeight = height;
            ms_bFullScreen = fullscreen;
        }
    }
}
