// Stand-in for UnityEngine.SystemInfo: facts about the device the player runs on.
// deviceUniqueIdentifier is the setting GAME_DEVICE_ID (env var) when given, else a 40-hex-digit hash of the
// machine and user names: stable on one machine. The engine stand-in plays an Android phone (Application.platform),
// so the device type is Handheld; the names and sizes are this machine's.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public sealed class SystemInfo
    {
        private static string ms_sDeviceId;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (ms_sDeviceId == null)
                {
                    string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
                    if (string.IsNullOrEmpty(id))
                    {
                        byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                        id = Convert.ToHexString(hash).ToLowerInvariant();
                    }
                    ms_sDeviceId = id;
                }
                return ms_sDeviceId;
            }
        }

        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string operatingSystem { get { return Environment.OSVersion.VersionString; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }

        /// Megabytes of memory this process may use.
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        // No graphics device: the screen is printed text.
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return "None"; } }
        public static int graphicsMemorySize { get { return 0; } }
    }
}
