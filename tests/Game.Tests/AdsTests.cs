/*
 * Tests the game's ad, mediation and leaderboard code by checking what reaches the Java side:
 * AndroidJavaClass records calls as class, method and arguments, and each test compares that log
 * with the calls it expects. Entries in AndroidJavaClass.Answers give the values that the Java
 * methods of that name return, so a test switches an SDK state, such as a loaded native ad, by
 * setting one entry. Deliver sends a callback message into AdvertisementManager as the Java side
 * does. Sent returns the log and empties it, so a test that wants to compare only later calls
 * first calls Sent and drops the result. The constructor clears the answers but not the call log.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using SolneDex;
using SolneDex.Advertisement;
using SolneDex.Bubble;
using SolneDex.Leaderboard;
using SolneDex.Social;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using NgsType = SolneDex.Advertisement.AdvertisementManager.NgsType;

namespace Game.Tests
{
    public class AdsTests : TestWorld
    {
        private const string SDK = "com.soldevo.main.lib.UnityAdvertisement";

        public AdsTests()
        {
            AndroidJavaClass.Answers.Clear();
        }

        private static AdvertisementManager Ads
        {
            get { return Singleton<AdvertisementManager>.Instance; }
        }

        // The calls the Java side received since the last look, as "method(arg,...)".
        private static string[] Sent()
        {
            // Arguments are joined by their string form with commas and no spaces, so showGameAd
            // called with 1 and 4 reads "showGameAd(1,4)", and a bool reads True.
            var sent = AndroidJavaClass.Calls.Select(c => c.Method + "(" + string.Join(",", c.Args) + ")").ToArray();
            AndroidJavaClass.Calls.Clear();
            return sent;
        }

        private static void Deliver(string callback, string msg)
        {
            // The three strings are the target object's name, the callback method and its one
            // message, as in Unity's Android UnitySendMessage.
            AndroidJavaClass.UnitySendMessage("AdvertisementManager", callback, msg);
        }

        [Fact]
        public void BannerAndInterstitialsReachTheSdk()
        {
            Ads.ShowBanner();
            Ads.HideBanner();
            Ads.ShowGameAd(1, NgsType.PAUSE);
            Ads.ShowGameAd(2, NgsType.SUCCESS);
            Ads.ShowGameAd(3, NgsType.FAIL);
            // Checked before Sent, which would empty the log.
            Assert.All(AndroidJavaClass.Calls, c => Assert.Equal(SDK, c.Class));
            // The ad types reach the SDK as numbers: PAUSE as 4, SUCCESS as 8 and FAIL as 9.
            Assert.Equal(new[] { "showBanner()", "hideBanner()", "showGameAd(1,4)", "showGameAd(2,8)", "showGameAd(3,9)" }, Sent());
        }

        [Fact]
        public void NativeAdFollowsTheSdkAnswersAndShowsOrHidesTheBanner()
        {
            // Nothing loaded: the banner stays up instead.
            Assert.False(Ads.NeedShowNativeAd(NgsType.SUCCESS, false));
            AndroidJavaClass.Answers["getNativeLoaded"] = true;
            // Loaded while native-with-banner has no answer: the banner is hidden and the native
            // ad is shown.
            Assert.True(Ads.NeedShowNativeAd(NgsType.SUCCESS, false));
            AndroidJavaClass.Answers["getNativeWithBanner"] = true;
            // With native-with-banner on, the banner is shown alongside the native ad instead of
            // being hidden.
            Assert.True(Ads.NeedShowNativeAd(NgsType.SUCCESS, false));
            // With the second argument true, the answer comes from getNativeWithNgs, which has no
            // answer here, so this gives false after the banner is hidden.
            Assert.False(Ads.NeedShowNativeAd(NgsType.FAIL, true));
            Assert.Equal(new[] { "getNativeLoaded(8)", "showBanner()", "getNativeLoaded(8)", "getNativeWithBanner()", "hideBanner()",
                "getNativeLoaded(8)", "getNativeWithBanner()", "showBanner()", "getNativeLoaded(9)", "hideBanner()", "getNativeWithNgs()" }, Sent());
            // The type goes first as its number, then the four values in the order given.
            Ads.NativeAdShow(NgsType.SUCCESS, 300, 200, 10, 20);
            Ads.NativeAdHide();
            Assert.Equal(new[] { "nativeAdShow(8,300,200,10,20)", "nativeAdHide()" }, Sent());
        }

        [Fact]
        public void LayoutPutsTheNativeAdAboveTheBannerStripInScreenPixels()
        {
            var cam = new GameObject("cam").AddComponent<Camera>();
            // An orthographic size of 640 makes the view 1280 units high, the same as the canvas's
            // height.
            cam.orthographicSize = 640f;
            var canvas = new GameObject("canvas", typeof(RectTransform)).AddComponent<Canvas>();
            canvas.worldCamera = cam;
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(720f, 1280f);
            var box = (RectTransform)new GameObject("ads", typeof(RectTransform)).transform;
            // Parented without keeping world values, so the box keeps its centred default anchors
            // and zero position inside the canvas.
            box.SetParent(canvas.transform, false);
            box.sizeDelta = new Vector2(600f, 800f);
            Rect rect;
            // The box spans 240 to 1040 up the 1280-high canvas; less the 100 strip, that leaves
            // 340 to 1040, so a 400-high top-aligned ad has its bottom at 640, and x is (720 -
            // 600) / 2 = 60.
            AdLayoutHelper.Layout(box, 1.5f, 90f, 10f, out rect);
            // 600 wide at 1.5 gives 400 high, top-aligned in the 700 left above the 100 strip.
            Assert.Equal(new[] { 60.0, 640.0, 600.0, 400.0 }, new[] { rect.x, rect.y, rect.width, rect.height }.Select(v => System.Math.Round(v, 2)));
        }

        [Fact]
        public void RewardedVideoPaysOnlyWhenTheSdkReportsCompletion()
        {
            // No answer is set, so no video reads as available.
            Assert.False(Ads.IsVideoAdAvailable());
            AndroidJavaClass.Answers["getVideoAdAvailable"] = true;
            Assert.True(Ads.IsVideoAdAvailable());
            int rewards = 0;
            Ads.PlayVideo(() => rewards++);
            Assert.Contains("playVideoAds()", Sent());
            Assert.Equal(0, rewards);
            // The reward runs only on the completion callback, not when the video is started.
            Deliver("AdsVideoPlayCompletedCallback", "done");
            Assert.Equal(1, rewards);
        }

        [Fact]
        public void GiftboxIconAdMoreGamesExitAndResume()
        {
            Assert.False(Ads.IsGiftboxAvailabled());
            AndroidJavaClass.Answers["isGiftboxAdsAvailabled"] = true;
            AndroidJavaClass.Answers["getDevAdSwtich"] = true;
            Assert.True(Ads.IsGiftboxAvailabled());
            Assert.True(Ads.HaveIconAd());
            // With no answer for it, more games reads as absent.
            Assert.False(Ads.HasMoreGame());
            // Drops the availability queries so only the calls below are compared.
            Sent();
            // The icon is given by its centre and sent by its corner.
            Ads.ShowDevIconAd(200f, 300f);
            Ads.HideDevIconAd();
            Ads.ShowMoreGame();
            Ads.ShowExitDialog();
            Ads.SetResumeAdOffNextTime();
            // The 96-px icon centred on (200,300) has its corner at (200 - 48, 300 - 48) =
            // (152,252).
            Assert.Equal(new[] { "showDevAds(152,252,96,96)", "hideDevAds()", "showMoreGameScene()", "showExitDialog()", "setResumeAdOffNextTime()" }, Sent());
        }

        [Fact]
        public void OfferWallPaysTheCoinsTheSdkReports()
        {
            AndroidJavaClass.Answers["hasOffer"] = true;
            // INSTALL reaches the SDK as 1 and FOCUS as 2.
            Assert.True(Ads.HasOffer(AdvertisementManager.OfferAdTaskType.INSTALL));
            var paid = new List<int>();
            Ads.ShowOffer(AdvertisementManager.OfferAdTaskType.FOCUS, paid.Add);
            Ads.ExeActiveTaskReward();
            Assert.Equal(new[] { "hasOffer(1)", "showOffer(2)", "exeActiveTaskReward()" }, Sent());
            // Of the three messages only "30" pays: "zero" is not a number and "0" brings no
            // payment.
            Deliver("AdsOfferCoinRewardCompletedCallback", "30");
            Deliver("AdsOfferCoinRewardCompletedCallback", "zero");
            Deliver("AdsOfferCoinRewardCompletedCallback", "0");
            Assert.Equal(new[] { 30 }, paid);
        }

        [Fact]
        public void AttributionEventsGoOncePerInstallAndOnlyForTheSpecialLevels()
        {
            // The empty name and the repeated first_win send nothing.
            Ads.SendAdjustEvent("");
            Ads.SendAdjustEvent("shop");
            Ads.SendOnceEvent("first_win");
            Ads.SendOnceEvent("first_win");
            // Seven levels give four events: 1 and 2 give one guide-level event between them, 10
            // and 30 give one each though 10 comes twice, and 75 and 76 give one hard-level event.
            foreach (int level in new[] { 1, 2, 10, 30, 75, 76, 10 })
            {
                Ads.SendSpecialLevelEvent(level);
            }
            Assert.Equal(new[] { "shop", "first_win", "pass_guide_level", "pass_level_10", "pass_level_30", "pass_hard_level" },
                AndroidJavaClass.Calls.Select(c => (string)c.Args[0]));
        }

        [Fact]
        public void ProxyGatesShowsByNoAdModeAndPlacesTheNativeAdClearOfTheBanner()
        {
            AdvertisementProxy.ShowBanner();
            AdvertisementProxy.ShowGameAd(3);
            // From here the player has no ads: showing the banner or the native ad sends nothing
            // and the giftbox reads as unavailable, yet hiding the banner and the quit setting
            // still go out.
            Singleton<Player>.Instance.m_isNoneAdsPlayer = true;
            AdvertisementProxy.ShowBanner();
            AdvertisementProxy.NativeAdShow(1, 1, 1, 1);
            AndroidJavaClass.Answers["isGiftboxAdsAvailabled"] = true;
            Assert.False(AdvertisementProxy.IsGiftboxAvailabled());
            AdvertisementProxy.HideBanner();
            AdvertisementProxy.AllowShowExitAdDialog(true);
            // Checked before Sent empties the log: the quit setting goes to a different Java class
            // from the ad calls.
            Assert.Equal("com.soldevo.games.push.msg.GamePushReceiver", AndroidJavaClass.Calls.Last().Class);
            Assert.Equal(new[] { "showBanner()", "showGameAd(3)", "hideBanner()", "AllowGameQuit(True)" }, Sent());
            // Set back so the native-ad checks below run for a player with ads.
            Singleton<Player>.Instance.m_isNoneAdsPlayer = false;

            // A native ad asked for while the SDK has none loaded is skipped.
            AdvertisementProxy.ShowNativeAdConvertCoord(1000f, 0.8f, 6.4f);
            Assert.Equal(0f, AdvertisementProxy.GetNativeAdWithBannerOffset(150f, 0.4f, 6.4f));
            // The proxy calls getNativeLoaded with no argument, unlike the manager, which passes
            // the ad type.
            Assert.Equal(new[] { "getNativeLoaded()", "getNativeLoaded()" }, Sent());
            AndroidJavaClass.Answers["getNativeLoaded"] = true;
            AdvertisementProxy.ShowNativeAdConvertCoord(1000f, 0.8f, 6.4f);
            AdvertisementProxy.ShowNativeAdConvertCoord(300f, 0.8f, 6.4f);
            // Filtering on 'n' keeps the nativeAdShow calls and drops the getNativeLoaded queries
            // between them.
            Assert.Equal(new[] { "nativeAdShow(576,391,-1,608)", "nativeAdShow(441,300,-1,0)" }, Sent().Where(s => s[0] == 'n'));
            // Too low for its full height, the ad shrinks to sit 20 px up, 72.5 px short of the banner's top.
            Assert.Equal(72.5f, AdvertisementProxy.GetNativeAdWithBannerOffset(150f, 0.4f, 6.4f), 3);

            int rewards = 0;
            AdvertisementProxy.FreeAd(() => rewards++);
            AdvertisementProxy.AdsVideoPlayCompletedCallback("");
            // The second completion message brings no second reward.
            AdvertisementProxy.AdsVideoPlayCompletedCallback("");
            Assert.Equal(1, rewards);
        }

        [Fact]
        public void UtilsCheckSdksNetworkCacheAndInstallAge()
        {
            Assert.True(Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.self));
            Assert.False(Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.admob));
            Assert.True(Utils.GetReadyForBanner(AdvertisersPlatform.Name.self));
            Assert.False(Utils.GetReadyForNgs(AdvertisersPlatform.Name.inmobi));
            // With no answer, the version check fails; with 21 reported, it passes for 11.
            Assert.False(Utils.IsRequestSDKVersion(11));
            AndroidJavaClass.Answers["getSDKVersion"] = 21;
            Assert.True(Utils.IsRequestSDKVersion(11));

            Assert.True(Utils.IsConnectToNetwork());
            // Set back right after so the rest of the run sees a network.
            Application.internetReachability = NetworkReachability.NotReachable;
            Assert.False(Utils.IsConnectToNetwork());
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

            Assert.Equal(Path.Combine(m_dataDir, "netImages", "a.png"), Utils.GetCacheImgFullPath("a.png"));
            // Asking for the cache path also creates the netImages folder.
            Assert.True(Directory.Exists(Path.Combine(m_dataDir, "netImages")));
            Assert.Equal(Path.Combine(m_dataDir, "Splash", "b.txt"), Utils.GetZipDirFullPath("b.txt"));

            // The install time is taken the first time it is asked for; ads wait ad_delay ms after it.
            UmengOnlineConfig.ad_delay = 60000;
            // The stamp just taken is under 60000 ms old, so ads are still held back.
            Assert.False(Utils.IsOverAdDelayTime());
            // Back-dates the install by 61 s, past the 60 s delay.
            PlayerPrefs.SetString("install_timestamp", (Utils.CurrentTimeMillis() - 61000).ToString());
            Assert.True(Utils.IsOverAdDelayTime());
            // Reset so other code sees no ad delay.
            UmengOnlineConfig.ad_delay = 0;
        }

        /// <summary>
        /// Reports every ad type as ready, and logs native shows as "WxH@x,y" and hides as "hide"
        /// plus the type, so a test can read what the adapter asked of it.
        /// </summary>
        private class FakeNetwork : Advertisement
        {
            public readonly List<string> m_calls = new List<string>();

            public override bool IsReady(AdsType type)
            {
                return true;
            }

            public override void ShowGameNativeAd(int w, int h, int x, int y)
            {
                m_calls.Add(w + "x" + h + "@" + x + "," + y);
            }

            public override void HideAd(AdsType type)
            {
                m_calls.Add("hide " + type);
            }
        }

        /// <summary>
        /// The config JSON and an install stamp of 1 go into PlayerPrefs before the adapter is
        /// built, so it starts from them.
        /// </summary>
        private static MediationAdAdapter ConfiguredAdapter(string json)
        {
            PlayerPrefs.SetString("install_timestamp", "1");
            PlayerPrefs.SetString(UmengJsonParser.PREFS_KEY, json);
            return new MediationAdAdapter();
        }

        [Fact]
        public void MediationPicksByWeightAndShowsBannerAndInterstitialThroughThePick()
        {
            var adapter = ConfiguredAdapter("{\"banner_ctrl\": {\"admob\": 6, \"self\": 4}, \"ngs_ctrl\": {\"self\": \"1\", \"exe\": \"on\"}}");
            var items = new List<AdItem> { new AdItem { name = "admob", weight = 2 }, new AdItem { name = "facebook" }, new AdItem { name = "self", weight = 6 } };
            // admob holds 2 of the 8 weight, about 100 of 400 picks, and 60 to 140 leaves room for
            // chance; facebook, with no weight, is never picked.
            var picks = Enumerable.Range(0, 400).Select(i => adapter.GetSelectedAdName(items)).ToList();
            Assert.DoesNotContain(AdvertisersPlatform.Name.facebook, picks);
            Assert.InRange(picks.Count(p => p == AdvertisersPlatform.Name.admob), 60, 140);
            // An empty list gives None.
            Assert.Equal(AdvertisersPlatform.Name.None, adapter.GetSelectedAdName(new List<AdItem>()));
            // admob, with no weight, loses to self with weight 1.
            Assert.Equal(AdvertisersPlatform.Name.self, adapter.GetSelectedAdName(new List<AdItem> { new AdItem { name = "admob" }, new AdItem { name = "self", weight = 1 } }));

            // Only the in-house network is in this build, so it is the one left to pick.
            var self = SelfAdvertisement.GetInstance();
            // Hiding both first makes the on-screen checks below start from nothing shown.
            self.HideAd(AdsType.Banner);
            self.HideAd(AdsType.Interstitial);
            Assert.Equal("self", adapter.GetBannerList().Single().name);
            adapter.InitBannerAd();
            adapter.ReSelectedBanner();
            Assert.Equal(AdvertisersPlatform.Name.self, adapter.GetCurrentBannerAdName());
            Assert.Contains(AdsType.Banner, self.m_onScreen);
            adapter.HideAllBanner();
            // After HideAllBanner, re-selecting does not bring the banner back; ShowBannerAd does.
            adapter.ReSelectedBanner();
            Assert.DoesNotContain(AdsType.Banner, self.m_onScreen);
            adapter.ShowBannerAd();
            Assert.Contains(AdsType.Banner, self.m_onScreen);

            // A video slot falls back to the interstitial, as no video network is in this build.
            UmengOnlineConfig.videoMap[UmengOnlineConfig.ngsTimes + 1] = UmengOnlineConfig.VUNGLE;
            adapter.ShowGameAd();
            Assert.Contains(AdsType.Interstitial, self.m_onScreen);
            Assert.True(self.IsReady(AdsType.Interstitial));
            Assert.False(adapter.CanPlayVideo());
        }

        [Fact]
        public void MediationShowsTheNativeAdThroughTheReadyNetworkOneAtATime()
        {
            var adapter = ConfiguredAdapter("{\"native_ctrl\": {\"exe\": \"on\", \"withBanner\": \"1\", \"withNgs\": \"0\", \"facebook\": \"5\"}}");
            AndroidJavaClass.Answers["getSDKVersion"] = 21;
            // Turned on so the failed show below is logged.
            AdCtrDebug.OpenDebug();
            adapter.NativeAdInit();
            Assert.True(adapter.GetNativeWithBanner());
            Assert.False(adapter.GetNativeWithNgs());
            adapter.NativeAdShow(300, 200, 0, 90);
            Assert.Contains("Log: GameAd_Sdk:antiveType:=> Show Failed: No ad available !!", UnityEngine.Debug.Messages);

            var facebook = new FakeNetwork();
            // Set writes the adapter's _NativeAdList field, making the fake the facebook native
            // network.
            adapter.Set("_NativeAdList", new Dictionary<AdvertisersPlatform.Name, Advertisement> { { AdvertisersPlatform.Name.facebook, facebook } });
            Assert.True(adapter.GetIsShowNativeAd());
            adapter.NativeAdShow(300, 200, 0, 90);
            // This repeat sends nothing while the first ad is up; the fake sees the hide as
            // CustomBanner, and the next show goes through with its new size.
            adapter.NativeAdShow(300, 200, 0, 90);
            adapter.NativeAdHide();
            adapter.NativeAdShow(310, 210, 0, 90);
            Assert.Equal(new[] { "300x200@0,90", "hide CustomBanner", "310x210@0,90" }, facebook.m_calls);
        }

        [Fact]
        public void AdCtrDebugLogsOnlyOnceDebugIsOn()
        {
            // _isDebug is static, so an earlier OpenDebug would leave logging on; reflection turns
            // it off.
            typeof(AdCtrDebug).GetField("_isDebug", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            int before = UnityEngine.Debug.Messages.Count;
            AdCtrDebug.Log("hidden", AdCtrDebug.AD_DEBUG);
            Advertisement.Log("hidden");
            Assert.Equal(before, UnityEngine.Debug.Messages.Count);
            AdCtrDebug.OpenDebug();
            // An empty message logs nothing, even with debug on.
            AdCtrDebug.Log("", AdCtrDebug.BANNER_DEBUG);
            AdCtrDebug.Log("shown", AdCtrDebug.BANNER_DEBUG);
            Advertisement.Log("shown");
            Assert.Equal(new[] { "Log: GameAd_Sdk:bannerType:=> shown", "Log: Advertisement:=>shown" }, UnityEngine.Debug.Messages.Skip(before));
        }

        [Fact]
        public void RankManagerSignsInOnStartPushesProgressAndShowsTheBoard()
        {
            var rank = new GameObject("rank").AddComponent<GameRankManager>();
            // Pushed before the first frame, and never reported: the only score at the end is 12.
            rank.PushTotalLevel(3);
            Assert.Empty(UnityEngine.Social.ReportedScores);
            // The first frame starts the component, and after it the local user is signed in.
            EngineHost.Frame();
            Assert.True(UnityEngine.Social.localUser.authenticated);
            // This one's sign-in and the level map's.
            Assert.Equal(new[] { "setResumeAdOffNextTime()", "setResumeAdOffNextTime()" }, Sent());
            LeaderboardsProxy.pushTotalLevel(12);
            rank.PushAchievementProcess("ach_combo", 50f);
            rank.ShowLeaderboardsRequested();
            Assert.Equal((12L, "YOUR_LEADERBOARD_ID"), UnityEngine.Social.ReportedScores.Single());
            Assert.Equal(("ach_combo", 50.0), UnityEngine.Social.ReportedProgress.Single());
            Assert.Equal(1, UnityEngine.Social.LeaderboardShows);
        }
    }
}
