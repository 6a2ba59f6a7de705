/*
 * Static helpers for the ad layer. The central check decides whether an ad platform's SDK is
 * present and caches each answer in UmengOnlineConfig. The banner and full-screen readiness checks
 * build on that check and also require configured IDs or indexes. Other helpers read the system
 * language, screen size, network state and time since install. They also build paths under
 * Application.persistentDataPath for cached images and splash content. The presence flags in
 * UmengOnlineConfig are shared state: 0 means not yet checked, 1 present, -1 absent, and each is
 * filled on the first query for its platform.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace SolneDex.Advertisement
{
    public class Utils
    {
        public static readonly string ADLIB_PKG_NAME = "com.ralnovik.adlib11";
        /// <summary>
        /// Unix epoch in UTC; CurrentTimeMillis subtracts it from DateTime.UtcNow, and because both
        /// are UTC no local time offset enters the result.
        /// </summary>
        static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Logs the detected language, then returns true only for SystemLanguage.ChineseSimplified,
        /// so ChineseTraditional and plain Chinese give false.
        /// </summary>
        public static bool IsChinaRange()
        {
            SystemLanguage sl = Application.systemLanguage;
            AdCtrDebug.Log("Get local platform language is " + sl.ToString(), AdCtrDebug.AD_DEBUG);
            return (sl == SystemLanguage.ChineseSimplified);
        }

        /// <summary>
        /// Only reports whether value parses as a 32-bit int, discarding the number; null, empty or
        /// out-of-range text such as "3000000000" gives false.
        /// </summary>
        public static bool IsInteger(string value)
        {
            int v = 0;
            return int.TryParse(value, out v);
        }

        /// <summary>
        /// A platform counts as implemented when Advertisement.Instance returns a non-null object
        /// for its name.
        /// </summary>
        public static bool IsImplmentedSdk(AdvertisersPlatform.Name name)
        {
            return Advertisement.Instance(name) != null;
        }

        internal static GameObject MakeClone(GameObject sourcePrefab, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject clonedObj = GameObject.Instantiate(sourcePrefab, position, rotation);

            // Passing false keeps the local values, so the position and rotation given to
            // Instantiate, which were world values while the clone had no parent, end up relative
            // to parent.
            clonedObj.transform.SetParent(parent, false);
            return clonedObj;
        }

        /// <summary>
        /// A cached platform is checked through IsImplmentedSdk only while its flag is 0. After
        /// that the stored 1 or -1 answers directly, so a platform that appears later is not
        /// noticed unless the flag goes back to 0.
        /// </summary>
        public static bool IsPlatformSdkIn(AdvertisersPlatform.Name platformName)
        {
            switch (platformName)
            {
                case AdvertisersPlatform.Name.admob:
                    if (UmengOnlineConfig.hasAdmob == 0)
                    {
                        UmengOnlineConfig.hasAdmob = IsImplmentedSdk(AdvertisersPlatform.Name.admob) ? 1 : -1;
                    }
                    return UmengOnlineConfig.hasAdmob == 1;
                case AdvertisersPlatform.Name.start:
                    if (UmengOnlineConfig.hasMQ == 0)
                    {
                        UmengOnlineConfig.hasMQ = IsImplmentedSdk(AdvertisersPlatform.Name.start) ? 1 : -1;
                    }
                    return UmengOnlineConfig.hasMQ == 1;
                case AdvertisersPlatform.Name.chartboost:
                    if (UmengOnlineConfig.hasCB == 0)
                    {
                        UmengOnlineConfig.hasCB = IsImplmentedSdk(AdvertisersPlatform.Name.chartboost) ? 1 : -1;
                    }
                    return UmengOnlineConfig.hasCB == 1;
                case AdvertisersPlatform.Name.inmobi:
                    if (UmengOnlineConfig.hasInMobi == 0)
                    {
                        UmengOnlineConfig.hasInMobi = IsImplmentedSdk(AdvertisersPlatform.Name.inmobi) ? 1 : -1;
                    }
                    return UmengOnlineConfig.hasInMobi == 1;
                case AdvertisersPlatform.Name.facebook:
                    if (UmengOnlineConfig.hasFacebook == 0)
                    {
                        UmengOnlineConfig.hasFacebook = IsImplmentedSdk(AdvertisersPlatform.Name.facebook) ? 1 : -1;
                    }
                    // This platform also depends on hasFacebookClient: the product of the two
                    // flags must be 1, so a cached 1 with hasFacebookClient at 0 returns false.
                    return UmengOnlineConfig.hasFacebook * UmengOnlineConfig.hasFacebookClient == 1;
                case AdvertisersPlatform.Name.vungle:
                    if (UmengOnlineConfig.hasVungle == 0)
                    {
                        UmengOnlineConfig.hasVungle = IsImplmentedSdk(AdvertisersPlatform.Name.vungle) ? 1 : -1;
                    }
                    return UmengOnlineConfig.hasVungle == 1;
                case AdvertisersPlatform.Name.mobilecore:
                    if (UmengOnlineConfig.hasMobileCore == 0)
                    {
                        UmengOnlineConfig.hasMobileCore = IsImplmentedSdk(AdvertisersPlatform.Name.mobilecore) ? 1 : -1;
                    }
                    return UmengOnlineConfig.hasMobileCore == 1;
                case AdvertisersPlatform.Name.unity:
                    if (UmengOnlineConfig.hasUnity == 0)
                    {
                        UmengOnlineConfig.hasUnity = IsImplmentedSdk(AdvertisersPlatform.Name.unity) ? 1 : -1;
                    }
                    return UmengOnlineConfig.hasUnity == 1;
                case AdvertisersPlatform.Name.self:
                    // The self platform is not cached and is looked up through
                    // Advertisement.Instance on every call.
                    return IsImplmentedSdk(AdvertisersPlatform.Name.self);
                default:
                    return false;
            }
        }
            /*
             * 检测最低SDK要求
             */

        public static bool IsRequestSDKVersion(int minV = 9)
        {
           // Compares the device SDK level from LocalConfiguration with minV; with the default of
           // 9, a level of 8 fails and 9 passes.
           return LocalConfiguration.GetClientDeviceSDKVersion() >= minV;
        }

        /// <summary>
        /// Banner readiness first requires the SDK to be present, then platform-specific
        /// configuration; platforms without a case here, such as chartboost, fall through to false.
        /// </summary>
        public static bool GetReadyForBanner(AdvertisersPlatform.Name name)
        {
            if (!IsPlatformSdkIn(name))
                return false;
            switch (name)
            {
                case AdvertisersPlatform.Name.admob:
                    // admob also needs the SDK level check, plus either a non-empty ID_ADMOB or an
                    // INDEX_Banner_AM other than -1.
                    return IsRequestSDKVersion() && (!string.IsNullOrEmpty(UmengOnlineConfig.ID_ADMOB)
                        || ((UmengOnlineConfig.INDEX_Banner_AM != -1)
                    && UmengOnlineConfig.ID_Banner_AM.Length >= 0));
                case AdvertisersPlatform.Name.facebook:
                    return (!string.IsNullOrEmpty(UmengOnlineConfig.ID_FB))
                         || ((UmengOnlineConfig.INDEX_Banner_FB != -1) 
                            && UmengOnlineConfig.ID_Banner_FB.Length >= 0);
                case AdvertisersPlatform.Name.start:
                    if (!string.IsNullOrEmpty(UmengOnlineConfig.ID_MQ))
                        return true;
                    break;
                case AdvertisersPlatform.Name.inmobi:
                    // inmobi needs at least two configured IDs for a banner, while GetReadyForNgs
                    // asks for at least three.
                    if (UmengOnlineConfig.ID_INMOBIS.Length >= 2)
                        return true;
                    break;
                case AdvertisersPlatform.Name.self:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Follows the same pattern as GetReadyForBanner for full-screen ads, reading the
        /// _FULLSCREEN IDs and the Ngs indexes; chartboost is accepted here when ID_CHARTBOST has
        /// at least two entries.
        /// </summary>
        public static bool GetReadyForNgs(AdvertisersPlatform.Name name)
        {
            if (!IsPlatformSdkIn(name))
                return false;
            switch (name)
            {
                case AdvertisersPlatform.Name.admob:
                    return IsRequestSDKVersion() && 
                        (!string.IsNullOrEmpty(UmengOnlineConfig.ID_ADMOB_FULLSCREEN) 
                        || ((UmengOnlineConfig.INDEX_Ngs_AM != -1) 
                        && UmengOnlineConfig.ID_Ngs_AM.Length >= 0));
                case AdvertisersPlatform.Name.facebook:
                    return (!string.IsNullOrEmpty(UmengOnlineConfig.ID_FB_FULLSCREEN) )
                         || ((UmengOnlineConfig.INDEX_Ngs_FB != -1) 
                         && UmengOnlineConfig.ID_Ngs_FB.Length >= 0);
                case AdvertisersPlatform.Name.start:
                    if (!string.IsNullOrEmpty(UmengOnlineConfig.ID_MQ_FULLSCREEN))
                        return true;
                    break;
                case AdvertisersPlatform.Name.inmobi:
                    if (UmengOnlineConfig.ID_INMOBIS.Length >= 3)
                        return true;
                    break;
                case AdvertisersPlatform.Name.chartboost:
                    if (UmengOnlineConfig.ID_CHARTBOST.Length >= 2)
                        return true;
                    break;
                case AdvertisersPlatform.Name.self:
                    return true;
            }

            return false;
        }

        public static bool IsNativeScreenWithBanner()
        {
            // True for at least 480 by 800 in either orientation: 480x800 and 800x480 pass, while
            // 720x720 fails because neither side reaches 800.
            if (Screen.width >= 480 && Screen.height >= 800 || Screen.width >= 800 && Screen.height >= 480)
                return true;
            return false;
        }

        /// <summary>
        /// Returns default(V) when the map is null, empty or lacks the key, so a caller cannot tell
        /// a missing key from a stored default value.
        /// </summary>
        internal static V TryGetValue<T, V>(Dictionary<T, V> map, T key)
        {
            V ret = default(V);
            if(map == null || map.Count == 0){
                return ret;
            }
            map.TryGetValue(key, out ret);
            return ret;
        }

        /// <summary>
        /// Returns the system language enum name, for example "English", which IsBelongCountries
        /// then searches for.
        /// </summary>
        public static string GetCountryName()
        {
            return Application.systemLanguage.ToString();
        }

        public static string GetCacheImgDirPath()
        {
            // The netImages folder is created on first use, so callers get an existing directory;
            // the Splash folder from GetZipDirPath is not created this way.
            string path = Path.Combine(Application.persistentDataPath, "netImages");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        public static string GetCacheImgFullPath(string fileName)
        {
            return Path.Combine(GetCacheImgDirPath(), fileName);
        }

        /// <summary>
        /// Reads the whole file from the Splash folder; File.ReadAllText throws if the file is
        /// missing.
        /// </summary>
        public static string GetContentFile(string fileName)
        {
            var targetFile = GetZipDirFullPath(fileName);
            return File.ReadAllText(targetFile);
        }

        public static string GetZipDirPath()
        {
            return Path.Combine(Application.persistentDataPath, "Splash");
        }

        public static string GetZipDirFullPath(string fileName)
        {
            return Path.Combine(GetZipDirPath(), fileName);
        }

        /// <summary>
        /// A null or empty list returns emptyReturn, letting the caller decide what no list means.
        /// Otherwise this is a plain substring test with no separator rules, so "English,French"
        /// matches English.
        /// </summary>
        public static  bool IsBelongCountries(string countries, bool emptyReturn)
        {
            if (string.IsNullOrEmpty(countries))
                return emptyReturn;
            if (countries.Contains(GetCountryName()))
                return true;
            return false;
        }

        /// <summary>
        /// Counts every matching pair after trimming and lower-casing, so duplicates count each
        /// time: {"a","A"} against {"a"} gives 2.
        /// </summary>
        public static int HitTarget(string[] arr, string[] comp)
        {
            int hitCount = 0;
            string str1, str2;
            for (int i = 0; i < arr.Length; i++)
            {
                str1 = arr[i].Trim();
                for (int j = 0; j < comp.Length; j++)
                {
                    str2 = comp[j].Trim();
                    if (str1.ToLower() == str2.ToLower())
                        hitCount++;
                }
            }

            return hitCount;
        }

        public static bool IsInstalledLocal(string pkg)
        {
            // Returns false for every package name.
            return false;
        }

        public static long CurrentTimeMillis()
        {
            return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
        }

        /// <summary>
        /// False while no install timestamp above 0 is stored. Afterwards it is true once elapsed
        /// time exceeds ad_delay: install 1000, now 6000 and ad_delay 3000 give 5000 &gt; 3000, so
        /// true.
        /// </summary>
        public static bool IsOverAdDelayTime()
        {
            long installTime = LocalConfiguration.GetInstallTimestamp();
            long currentTime = CurrentTimeMillis();
            return (installTime > 0 && currentTime - installTime > UmengOnlineConfig.ad_delay);
        }

        public static bool IsConnectToNetwork()
        {
            // Reflects only Unity's NetworkReachability state; no request to any server is made
            // here.
            return !(Application.internetReachability == NetworkReachability.NotReachable);
        }
    }
}
