/*
 * Android implementation of IAD. Every member except OnVideoComplete calls one static method on
 * the Java class com.soldevo.main.lib.UnityAdvertisement and returns the Java boolean where it is
 * a query. Arguments go over as ints, floats truncated to ints, a bool or a string. The Java class
 * handle is created lazily on the first call and then reused. The video completion callback is
 * kept in a static field, so every instance shares it.
 */
using UnityEngine;
using SolneDex.Bubble;
using SolneDex.Bubble.DB;
using SoldevoPackage;

namespace SolneDex.Advertisement
{
    //android广告平台接口
    public class AndroidAdImpl : IAD
    {
        private static System.Action onVideoPlayCompleted = null;
        private static System.Action onExitGamePlay;

        /// <summary>
        /// Null until the first call; whichever CallMethod overload runs first creates it, and both
        /// reuse it afterwards.
        /// </summary>
        private AndroidJavaClass m_mainClass;

        readonly string CLASS_NAME = "com.soldevo.main.lib.UnityAdvertisement";

        private T CallMethod<T>(string methodName, params object[] args)
        {
            if (m_mainClass == null)
                m_mainClass = new AndroidJavaClass(CLASS_NAME);

            return m_mainClass.CallStatic<T>(methodName, args);
        }

        private void CallMethod(string methodName, params object[] args)
        {
            if (m_mainClass == null)
            {
                m_mainClass = new AndroidJavaClass(CLASS_NAME);
            }
            m_mainClass.CallStatic(methodName, args);
        }

        public bool CanShowIconPush()
        {
            // Icon push availability is read from the Java method getDevAdSwtich, under that exact
            // name.
            return CallMethod<bool>("getDevAdSwtich", new object[0]);
        }

        public bool CanShowMoreGame()
        {
            return CallMethod<bool>("canShowMoreGame", new object[0]);
        }

        public bool CanShowNativeWithBanner()
        {
            return CallMethod<bool>("getNativeWithBanner", new object[0]);
        }

        public bool CanShowNativeWithInterstitial()
        {
            return CallMethod<bool>("getNativeWithNgs", new object[0]);
        }

        public void HideBanner()
        {
            CallMethod("hideBanner", new object[0]);
        }

        public void HideNative()
        {
            CallMethod("nativeAdHide", new object[0]);
        }

        public bool IsGiftboxAvailable()
        {
            return CallMethod<bool>("isGiftboxAdsAvailabled", new object[0]);
        }

        public bool IsNativeLoaded(int pageName)
        {
            // Unlike AdvertisementProxy.GetNativeLoaded, this method passes the page type to Java.
            return CallMethod<bool>("getNativeLoaded", pageName);
        }

        public bool IsVideoAvailable()
        {
            return CallMethod<bool>("getVideoAdAvailable", new object[0]);
        }

        public void PlayVideo(System.Action cb)
        {
            // The callback is stored before playVideoAds is called, so it is in place whenever
            // OnVideoComplete runs.
            onVideoPlayCompleted = cb;
            CallMethod("playVideoAds", new object[0]);
        }

        public void OnVideoComplete(string msg)
        {
            // The callback is not cleared after it runs, so each further OnVideoComplete runs it
            // again until PlayVideo replaces it; msg is ignored.
            if (onVideoPlayCompleted != null)
            {
                onVideoPlayCompleted();
            }
        }

        public void SetBannerSize(bool isSmall)
        {
            CallMethod("setSmallBanner", isSmall);
        }

        public void SetResumeAdOffNextTime()
        {
            CallMethod("setResumeAdOffNextTime", new object[0]);
        }

        public void ShowBanner()
        {
            CallMethod("showBanner", new object[0]);
        }

        public void ShowExitDialog()
        {
            CallMethod("showExitDialog", new object[0]);
        }

        public void ShowIconPush(float screenX, float screenY, float pixelW, float pixelH)
        {
            // Fractions are truncated by the int casts; for example, 452.7 becomes 452.
            CallMethod("showDevAds", (int)screenX, (int)screenY, (int)pixelW, (int)pixelH);
        }

        public void HideIconPush()
        {
            CallMethod("hideDevAds");
        }

        public void ShowInterstitial(int order, int pageType)
        {
            CallMethod("showGameAd", order, pageType);
        }

        public void ShowMoreGame()
        {
            CallMethod("showMoreGameScene", new object[0]);
        }

        public void ShowNative(int pageName, int w, int h, int x, int y)
        {
            // The page type goes first, followed by size and then position.
            CallMethod("nativeAdShow", pageName, w, h, x, y);
        }

        public void ShowRate()
        {
            CallMethod("showRate", new object[0]);
        }

        public void SendAdjustEvent(string eventName)
        {
            CallMethod("sendAdjustEvent", eventName);
        }

        public bool HasOffer(int taskType)
        {
            return CallMethod<bool>("hasOffer", taskType);
        }

        public void ShowOffer(int taskType)
        {
            CallMethod("showOffer", taskType);

        }

        public void ExeActiveTaskReward()
        {
            CallMethod("exeActiveTaskReward", new object[0]);
        }

    }
}
