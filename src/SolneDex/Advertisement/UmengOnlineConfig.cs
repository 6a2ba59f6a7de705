using System.Collections.Generic;

namespace SolneDex.Advertisement
{
    /// <summary>
    /// The online ad parameters: the network names, which network SDKs are in the build, their ids and
    /// weight overrides, and the state of the banner, interstitial, native and video choice. The
    /// banner and interstitial weights come from the stored config ("banner_ctrl", "ngs_ctrl").
    /// </summary>
    public static class UmengOnlineConfig
    {
        public const string ADMOB = "admob";
        public const string FACEBOOK = "facebook";
        public const string INMOBI = "inmobi";
        public const string UNITY = "unity";
        public const string VUNGLE = "vungle";

        // Per network: 0 not checked yet, 1 present, -1 absent.
        public static int hasAdmob, hasMQ, hasCB, hasInMobi, hasFacebook, hasFacebookClient, hasVungle, hasMobileCore, hasUnity;

        public static string ID_ADMOB = "", ID_ADMOB_FULLSCREEN = "", ID_ADMOB_NATIVE = "";
        public static string ID_FB = "", ID_FB_FULLSCREEN = "", ID_FB_NATIVE = "";
        public static string ID_MQ = "", ID_MQ_FULLSCREEN = "";
        public static string[] ID_INMOBIS = new string[0], ID_CHARTBOST = new string[0];
        public static string[] ID_Banner_AM = new string[0], ID_Banner_FB = new string[0], ID_Ngs_AM = new string[0], ID_Ngs_FB = new string[0];

        // An index other than -1 overrides that network's configured weight with WG_...[index].
        public static int INDEX_Banner_AM = -1, INDEX_Banner_FB = -1, INDEX_Ngs_AM = -1, INDEX_Ngs_FB = -1;
        public static string[] WG_Banner_AM = new string[0], WG_Banner_FB = new string[0], WG_Ngs_AM = new string[0], WG_Ngs_FB = new string[0];

        // Milliseconds after install before any ad is shown.
        public static long ad_delay = 0;

        public static bool isBannerIgnore;
        public static string[] IGNORE_Banners = new string[0];
        public static bool isSelfBannerOpen = true;

        public static int isNativeWithBanner, isNativeWithNgs;
        public static bool isNativeAdAdmob;

        public static int ngsTimes;
        public static List<AdItem> staticGameAdList;
        // Interstitial show count -> the video network that plays instead.
        public static Dictionary<int, string> videoMap = new Dictionary<int, string>();

        public static Dictionary<string, string> GetBannerParams()
        {
            return UmengJsonParser.getMainParamsByKey("banner_ctrl");
        }

        public static List<AdItem> GetBannerItems(Dictionary<string, string> map)
        {
            // Every "network": weight entry is an item; entries that are no whole number are skipped.
            var items = new List<AdItem>();
            foreach (var pair in map)
            {
                int weight;
                if (int.TryParse(pair.Value, out weight))
                {
                    items.Add(new AdItem { name = pair.Key, weight = weight, orgWeight = weight });
                }
            }
            return items;
        }

        public static Dictionary<string, string> GetGameAdParams()
        {
            return UmengJsonParser.getMainParamsByKey("ngs_ctrl");
        }

        public static List<AdItem> GetGameAdItems(Dictionary<string, string> map)
        {
            return GetBannerItems(map);
        }
    }
}
