/*
 * Static bridge to the Android ad plugin: each call becomes a static method call on the Java class
 * named by DEFAULT_PKG_NAME plus CLASS_NAME. Calls go through AN_ProxyPool when nothing is
 * returned and through AN_ExtpandProxyPool when a result is. Several show calls, and the giftbox
 * query, return early when the Player singleton reports no-ad mode. One static video callback is
 * stored by SetRewardListener or FreeAd and cleared after AdsVideoPlayCompletedCallback runs it
 * once. The two coordinate helpers turn game layout values into screen-pixel sizes and positions
 * for the native ad.
 */
using UnityEngine;
using SolneDex.Bubble;
using SolneDex.Bubble.DB;

namespace SolneDex.Advertisement
{
    //android广告平台接口
    public class AdvertisementProxy
    {
        /// <summary>
        /// Holds at most one pending completion callback; storing a new one discards the previous
        /// one.
        /// </summary>
        private static System.Action onVideoPlayCompleted = null;
        private static System.Action onExitGamePlay;

        const string DEFAULT_PKG_NAME = "com.soldevo.main.lib";
        /// <summary>
        /// Appended to DEFAULT_PKG_NAME, this gives the full Java class name
        /// com.soldevo.main.lib.UnityAdvertisement.
        /// </summary>
        const string CLASS_NAME = ".UnityAdvertisement";

        static void CallActivityFunction(string methodName, params object[] args)
        {
            AN_ProxyPool.CallStatic (AdvertisementProxy.DEFAULT_PKG_NAME + CLASS_NAME, methodName, args);
        }

        static RetType CallActivityResultFunction<RetType>(string methodName, params object[] args)
        {
            return AN_ExtpandProxyPool.CallRetStatic<RetType>(AdvertisementProxy.DEFAULT_PKG_NAME + CLASS_NAME, methodName, args);
        }
		
        //manage control

        /// <summary>
        /// 显示游戏广告
        /// </summary>
        /// <param name="id">广告位Id</param>
        public static void ShowGameAd(int id)
        {
            // In no-ad mode the request never reaches the plugin.
            if (Singleton<Player>.Instance.IsNoAdMode())
            {
                return;
            }

            CallActivityFunction("showGameAd", id);
        }

        public static void ShowMoreGameScene()
        {
            CallActivityFunction("showMoreGameScene");
        }

        public static void ShowBanner()
        {
            if (Singleton<Player>.Instance.IsNoAdMode())
            {
                return;
            }
            CallActivityFunction("showBanner");
        }

        public static void PlayVideoAds()
        {
            CallActivityFunction("playVideoAds");
        }

        public static void SetRewardListener(System.Action rewardListener)
        {
            onVideoPlayCompleted = rewardListener;
        }

        public static void FreeAd(System.Action callback)
        {
            CallActivityFunction("freeAd");
            // The callback is stored after freeAd is sent, and a null argument clears any earlier
            // callback.
            if (callback != null)
            {
                onVideoPlayCompleted = callback;
            }
            else
            {
                onVideoPlayCompleted = null;
            }
        }

        /// <summary>
        /// 避免插屏在暂停的时候出现
        /// </summary>
        public static void SetResumeAdOffNextTime()
        {
            CallActivityFunction("setResumeAdOffNextTime");
        }

        public static void HideBanner()
        {
            CallActivityFunction("hideBanner");
        }

        /// <summary> 
        /// 是否显示更多游戏 
        /// </summary>
        public static bool CanShowMoreGame()
        {
            return CallActivityResultFunction<bool>("canShowMoreGame");
        }

        public static bool GetVideoAdAvailable()
        {
            return CallActivityResultFunction<bool>("getVideoAdAvailable");
        }

        public static void ShowExitDialog()
        {
            CallActivityFunction("showExitDialog");
        }

        /// <summary>
        /// onExitGamePlay is never assigned, so this call does nothing.
        /// </summary>
        public void ExitGamePlay(string msg)
        {
            if (onExitGamePlay != null)
            {
                onExitGamePlay();
            }
        }

        public static void SetSmallBanner(bool isSmall)
        {
            CallActivityFunction("setSmallBanner", isSmall);
        }

        //回调播放广告完成
        public static void AdsVideoPlayCompletedCallback(string msg)
        {
            //再次退入游戏唤起激励视频
            if (onVideoPlayCompleted != null)
            {
                // The field is cleared after the call, so a repeated completion message runs
                // nothing. A listener registered from inside the callback is wiped by this line as
                // well.
                onVideoPlayCompleted();
                onVideoPlayCompleted = null;
            }
        }

        //游戏内调用评星功能
        public static void ShowRate()
        {
            CallActivityFunction("showRate");
        }

        /// <summary>
        /// 是否有可显示的广告资源
        /// </summary>
        /// <returns><c>true</c>, if ad was gotted, <c>false</c> otherwise.</returns>
        public static bool GetNativeLoaded()
        {
            return CallActivityResultFunction<bool>("getNativeLoaded");
        }

        public static void NativeAdShow(int w, int h, int x, int y)
        {
            if (Singleton<Player>.Instance.IsNoAdMode())
            {
                return;
            }

            CallActivityFunction("nativeAdShow", w, h, x, y);
        }

        public static void NativeAdHide()
        {
            CallActivityFunction("nativeAdHide");
        }

        public static bool GetNativeWithBanner()
        {
            return CallActivityResultFunction<bool>("getNativeWithBanner");
        }

        public static bool GetNativeWithNgs()
        {
            return CallActivityResultFunction<bool>("getNativeWithNgs");
        }

        public static bool GetDevAdSwtich()
        {
            return CallActivityResultFunction<bool>("getDevAdSwtich");
        }

        public static void DevAdClick()
        {
            CallActivityFunction("devAdClick");
        }

        public static bool IsGiftboxAvailabled()
        {
            if (Singleton<Player>.Instance.IsNoAdMode())
            {
                return false;
            }

            return CallActivityResultFunction<bool>("isGiftboxAdsAvailabled");
        }

        /// <summary>
        /// 控制是否显示banner或本地插屏包
        /// </summary>
        /// <returns></returns>
        public static bool NeedShowNativeAd(bool haveNgs)
        {
            // Same decision as AdvertisementManager.NeedShowNativeAd but without a page type, and
            // ShowBanner here is itself skipped in no-ad mode.
            bool ret = GetNativeLoaded();
            //检查本地插屏是否显示
            if (haveNgs)
            {
                HideBanner();
                ret = GetNativeWithNgs() && ret;
            }
            else if (ret)
            {
                //本地插屏用不了就显示banner
                if (GetNativeWithBanner())
                {
                    ShowBanner();
                }
                else
                {
                    HideBanner();
                }
            }
            else
            {
                //控制banner的显示
                ShowBanner();
            }
            return ret;
        }

        /// <summary>
        /// 显示本地插屏，推动坐标位置保证不遮挡banner
        /// </summary>
        /// <returns>The native ad with banner offset.</returns>
        /// <param name="y">Y .</param>
        /// <param name="orthographicSize">摄像机size.</param>
        public static float GetNativeAdWithBannerOffset(float y, float paddingSide,
            float orthographicSize, bool isScreenPos = true)
        {
            float offset = 0f;
            // Returns 0 without calling anything else when no native ad is loaded.
            if (!GetNativeLoaded())
            {
                return offset;
            }

            // y holds the full camera height, that is twice orthographicSize.
            Vector2 cameraSize = new Vector2(0, orthographicSize * 2);
            // posRate maps a world y between -orthographicSize and +orthographicSize onto 0 to 1
            // from the bottom; for example, y = 0 gives 0.5.
            float posRate = (orthographicSize + y) / cameraSize.y;

            Vector2 screenSize = new Vector2(Screen.width,
                Screen.height);

            //填图底部距播放按钮Size
            float ngsY = y;

            if (!isScreenPos)
            {
                // Only a world-space y is converted; with isScreenPos true, y is used as a pixel
                // value as given.
                ngsY = posRate * screenSize.y;
            }

            // The ad width is paddingSide times the screen width, and its height is that width
            // divided by 1.47. yOff is then the gap left beneath the ad.
            float ngsLeft = screenSize.x * paddingSide;

            float ngsHeight = ngsLeft / 1.47f;

            //ngs距banner的距离
            float yOff = ngsY - ngsHeight;

            //banner的实际高度
            float bannerHeight = 92.5f / (cameraSize.y * 100)
                                 * screenSize.y;

            // Example: a 1080 by 1920 screen, y = 600 in pixels and paddingSide 0.8 give a width
            // of 864, a height of about 587.8 and a gap of about 12.2. With orthographicSize 6.4
            // the banner is 92.5 / 1280 times 1920, about 138.8 pixels, so the result is about
            // 126.5. When the gap is zero or less, the height is cut to ngsY - 20 and the gap
            // becomes 20.
            if (yOff <= 0)
            {
                ngsHeight = ngsY - 20;
                ngsLeft = ngsHeight * 1.47f;
                yOff = 20;
            }

            if (yOff < bannerHeight)
            {
                offset = bannerHeight - yOff;
            }

            return offset;
        }

        /// <summary>
        /// 广告上边距top参数使用像素坐标系
        /// banner的原点在左下角，距离左下角92.5个像素，实际转换应该是这个值*(参考分辨率为720*1280)
        /// </summary>
        /// <param name="top">广告上边距，使用左下角为原点的屏幕坐标系像素单位</param>
        /// <param name="widthScale">广告宽度占比游戏屏幕宽度比.</param>
        /// <param name="orthographicSize">摄像机orthographicSize.</param>
        public static void ShowNativeAdConvertCoord(float top,
            float widthScale, float orthographicSize,
            float limitBot = 0f, bool isMidPivot = false, bool isScreenPos = true)
        {
            // Nothing is shown when no native ad is loaded.
            if (!GetNativeLoaded())
            {
                return;
            }

            //全局屏幕像素分辨率
            Vector2 screenSize = new Vector2(Screen.width,
                Screen.height);

            // Example: a 1080-pixel-wide screen with widthScale 0.9 gives 972 by about 661.2. A
            // top of 1000 then leaves a bottom edge of about 338.8, sent as 338 because the int
            // casts truncate.
            float width = screenSize.x * widthScale;
            float height = width / 1.47f;

            float ngsY = top - height;
            // If the ad would run below the screen bottom, its height is cut to top, its width is
            // reduced to keep the 1.47 ratio, and it sits on the bottom edge.
            if (ngsY < 0)
            {
                height = top;
                width = height * 1.47f;
                ngsY = 0;
            }

            if (isMidPivot)
            {
                // With a middle pivot, the y sent is the ad's vertical centre instead of its
                // bottom edge.
                ngsY += height / 2;
            }

            // A positive limitBot can only raise ngsY, and it is applied after the pivot shift;
            // zero or negative turns the limit off.
            if (limitBot > 0 && ngsY < limitBot)
            {
                ngsY = limitBot;
            }

            //转换成java屏幕像素坐标系
            NativeAdShow((int)width, (int)height, -1, (int)ngsY);
        }

        /// <summary>
        /// 记录是否无广告用户
        /// </summary>
        /// <param name="noAd"></param>
        public static void RecordIsNoAd(bool noAd)
        {
            CallActivityFunction("recordIsNoAd", noAd);
        }

        /// <summary>
        /// 是否允许显示退出广告对话框
        /// </summary>
        /// <param name="noAd"></param>
        public static void AllowShowExitAdDialog(bool noAd)
        {
            // A new AndroidJavaClass for the push receiver class is created on each call, and noAd
            // is passed straight through as the AllowGameQuit argument.
            AndroidJavaClass context = new AndroidJavaClass("com.soldevo.games.push.msg.GamePushReceiver");
            context.CallStatic("AllowGameQuit", noAd);
        }
    }
}
