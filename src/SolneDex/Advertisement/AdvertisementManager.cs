/*
 * Game-facing singleton that forwards ad requests to one IAD platform implementation, created on
 * first use and kept afterwards. Enum arguments are cast to int before they reach the platform.
 * AdsVideoPlayCompletedCallback and AdsOfferCoinRewardCompletedCallback take string messages and
 * pass them on, to the implementation or to the reward callback stored by ShowOffer.
 * NeedShowNativeAd combines several platform queries to decide whether the banner is shown.
 * Once-only analytics events are remembered in PlayerPrefs, so they survive restarts.
 */
using UnityEngine;
using SolneDex.Bubble;
using SolneDex.Bubble.DB;

namespace SolneDex.Advertisement
{
    public class AdvertisementManager : Singleton<AdvertisementManager>
    {
        private System.Action<int> m_onOfferAdRewardCompleted;

        /// <summary>
        /// Values start at 1 (GIFT) and run to 10 (LOADING); the platform receives the number as
        /// page type, not the name.
        /// </summary>
        public enum NgsType
        {
            GIFT = 1,       //天天领礼物
            HOME,            //主界面推送
            MAIN,           //主界面下面显示更多游戏那块
            PAUSE,          //暂停界面
            EXIT,           //退出界面
            SWITCH,         //关卡切换
            APPOUT,         //审核版的通过界面
            SUCCESS,        //结算界面
            FAIL,           //结算界面
            LOADING,        //加载界面
        }

        /// <summary>
        /// ALL is 0, INSTALL 1 and FOCUS 2, passed to the platform as ints.
        /// </summary>
        public enum OfferAdTaskType
        {
            ALL,
            INSTALL,
            FOCUS,
        }

        private IAD m_adInstance; //平台广告接口

        public IAD GetAdInstance()
        {
            // The instance is created once and cached in m_adInstance, and later calls return the
            // same object.
            if (m_adInstance == null)
            {
                m_adInstance = new AndroidAdImpl();
                if (m_adInstance == null)
                {
                    m_adInstance = new DummyAdImpl();
                }
            }

            return m_adInstance;
        }

        public void HideBanner()
        {
            GetAdInstance().HideBanner();
        }

        public void ShowBanner()
        {
            GetAdInstance().ShowBanner();
        }

        /// <summary>
        /// 显示插屏接口
        /// </summary>
        /// <param name="order">开放订单.</param>
        /// <param name="pageType">页位置.</param>
        public void ShowGameAd(int order, NgsType pageType)
        {
            Debug.Log("ADS:ShowGameAd:===========>order=" + order
            + " pageType=" + pageType);
            GetAdInstance().ShowInterstitial(order, (int)pageType);
        }

        //判断本地插屏包是否可显示
        public bool GetNativeLoaded(NgsType pageType)
        {
            return GetAdInstance().IsNativeLoaded((int)pageType);
        }

        //播放本地插屏包
        public void NativeAdShow(NgsType pageType, int width, int height, int x, int y)
        {
            GetAdInstance().ShowNative((int)pageType, width, height, x, y);
        }

        //关闭本地插屏包
        public void NativeAdHide()
        {
            GetAdInstance().HideNative();
        }

        //本地插屏包是否带有banner
        public bool GetNativeWithBanner()
        {
            return GetAdInstance().CanShowNativeWithBanner();
        }

        //判断是否有ngs
        public bool GetNativeWithNgs()
        {
            return GetAdInstance().CanShowNativeWithInterstitial();
        }

        public bool IsGiftboxAvailabled()
        {
            return GetAdInstance().IsGiftboxAvailable();
        }

        /// <summary>
        /// 控制是否显示banner或本地插屏包
        /// </summary>
        /// <returns></returns>
        public bool NeedShowNativeAd(NgsType type, bool requestNgs)
        {
            // With requestNgs true, the banner is hidden and the result is true only if a native
            // ad is loaded and the platform allows native with interstitial. With requestNgs
            // false, a loaded native ad returns true and shows or hides the banner according to
            // GetNativeWithBanner. An unloaded one returns false and shows the banner.
            bool ret = GetNativeLoaded(type);
            //检查本地插屏是否显示
            if (requestNgs)
            {
                HideBanner();
                // GetNativeWithNgs is called before ret is checked, so the platform is queried
                // even when nothing is loaded.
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
        /// 回调播放视频完成
        /// </summary>
        /// <param name="msg">Message.</param>
        public void AdsVideoPlayCompletedCallback(string msg)
        {
            Debug.Log("AdsVideoPlayCompletedCallback:================>called msg =" + msg);

            GetAdInstance().OnVideoComplete(msg);
        }

        public void PlayVideo(System.Action cb)
        {
            GetAdInstance().PlayVideo(cb);
        }

        public bool IsVideoAdAvailable()
        {
            return GetAdInstance().IsVideoAvailable();
        }

        public void ShowDevIconAd(float screenX, float screenY, float pixelW = 96, float pixelH = 96)
        {
            // Moves the point from the icon's centre to its corner: a centre of (500, 300) with
            // the default 96 by 96 size becomes (452, 252).
            screenX -= pixelW * 0.5f;
            screenY -= pixelH * 0.5f;
            GetAdInstance().ShowIconPush(screenX, screenY, pixelW, pixelH);
        }

        public bool HaveIconAd()
        {
            return GetAdInstance().CanShowIconPush();
        }

        public void HideDevIconAd()
        {
            GetAdInstance().HideIconPush();
        }

        /// <summary>
        /// 发送adjust事件
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        public void SendAdjustEvent(string eventId)
        {
            // Null or empty ids only log a warning and never reach the platform.
            if (string.IsNullOrEmpty(eventId))
            {
                Debug.LogWarning("set event id is empty!");
                return;
            }
            GetAdInstance().SendAdjustEvent(eventId);
        }

        //不开励视频，避免影响暂停界面
        public void SetResumeAdOffNextTime()
        {
            GetAdInstance().SetResumeAdOffNextTime();
        }

        //显示退出对话框
        public void ShowExitDialog()
        {
            GetAdInstance().ShowExitDialog();
        }

        //判断有没有更多游戏
        public bool HasMoreGame()
        {
            return GetAdInstance().CanShowMoreGame();
        }

        //播放更多游戏
        public void ShowMoreGame()
        {
            GetAdInstance().ShowMoreGame();
        }

        public bool HasOffer(OfferAdTaskType taskType)
        {
            return GetAdInstance().HasOffer((int)taskType);
        }

        public void ShowOffer(OfferAdTaskType taskType, System.Action<int> rewardCallback)
        {
            // The callback is kept until the next ShowOffer replaces it, so it can fire for any
            // later coin message, not just one for this offer.
            m_onOfferAdRewardCompleted = rewardCallback;

            GetAdInstance().ShowOffer((int)taskType);
        }

        public void ExeActiveTaskReward()
        {
            GetAdInstance().ExeActiveTaskReward();
        }

        #region Call Back func

        public void AdsOfferCoinRewardCompletedCallback(string msg)
        {
            Debug.Log("AdsOfferCoinRewardCompletedCallback:================>called coins =" + msg);

            int coin = 0;
            // A message that is not an integer parses to 0, and zero or negative amounts never
            // reach the callback. For example, "50" calls it with 50 and "abc" calls nothing.
            int.TryParse(msg, out coin);

            if (m_onOfferAdRewardCompleted != null && coin > 0)
            {
                m_onOfferAdRewardCompleted(coin);
            }

        }

        #endregion
        
        public void SendOnceEvent(string eventName)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                Debug.LogWarning("set event name is empty!");
                return;
            }
            // The event name itself is the PlayerPrefs key, and a stored 1 marks it as sent. It is
            // written only after SendAdjustEvent, so each name is sent at most once per stored
            // preferences.
            bool isHaveEvent = PlayerPrefs.GetInt(eventName, 0) == 1;
            if (!isHaveEvent)
            {
                SendAdjustEvent(eventName);
                PlayerPrefs.SetInt(eventName, 1);
            }
        }

        public void SendSpecialLevelEvent(int level)
        {
            string eventToken = string.Empty;
            // Only levels 1, 10, 30 and 75 map to an event token; any other level leaves the token
            // empty and sends nothing.
            switch (level)
            {
                case 1:
                    eventToken = AdjustEventInfo.Instance.m_android_Event_Pass_Guid_Level;
                    break;
                case 10:
                    eventToken = AdjustEventInfo.Instance.m_android_Event_Pass_10_Level_Guid;
                    break;
                case 30:
                    eventToken = AdjustEventInfo.Instance.m_android_Event_Pass_30_Level_Guid;
                    break;
                case 75:
                    eventToken = AdjustEventInfo.Instance.m_android_Event_Passed_Hard_Level;
                    break;
                default:
                    break;
            }
            if (!string.IsNullOrEmpty(eventToken))
            {
                // Going through SendOnceEvent means each milestone token is sent at most once,
                // even if the level is passed again.
                SendOnceEvent(eventToken);
            }
        }
    }

}
