using UnityEngine;

namespace SolneDex.Advertisement
{
    /// <summary>
    /// What the device and this install know: the Android API level and installed packages come
    /// from the Java side, the install time from the first time it is asked for.
    /// </summary>
    public static class LocalConfiguration
    {
        const string CLASS_NAME = "com.soldevo.main.lib.UnityAdvertisement";
        const string INSTALL_KEY = "install_timestamp";

        public static int GetClientDeviceSDKVersion()
        {
            return AN_ExtpandProxyPool.CallRetStatic<int>(CLASS_NAME, "getSDKVersion");
        }

        public static long GetInstallTimestamp()
        {
            long time;
            if (!long.TryParse(PlayerPrefs.GetString(INSTALL_KEY), out time))
            {
                time = Utils.CurrentTimeMillis();
                PlayerPrefs.SetString(INSTALL_KEY, time.ToString());
            }
            return time;
        }

        public static bool IsInstalledPkg(string pkg)
        {
            return AN_ExtpandProxyPool.CallRetStatic<bool>(CLASS_NAME, "isInstalledPkg", pkg);
        }
    }
}
