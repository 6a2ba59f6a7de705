// Stand-in for UnityEngine.Application: the data folders the host sets, and the platform's facts.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string s_persistentDataPath = Path.Combine(Path.GetTempPath(), "bubble-data");

        public static string persistentDataPath
        {
            get { return s_persistentDataPath; }
            set
            {
                PlayerPrefs.Save();
                PlayerPrefs.Unload();
                s_persistentDataPath = value;
            }
        }

        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Fixed here on every machine; Unity reports the actual platform and system language.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    }
}
