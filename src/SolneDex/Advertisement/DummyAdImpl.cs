/*
 * No-op IAD: every query answers false and every command does nothing, so code written against IAD
 * runs unchanged where no ad platform exists.
 */
namespace SolneDex.Advertisement
{
    //空实现广告接口，用于未实现的平台自动绕行
    public class DummyAdImpl : IAD
    {
        public bool CanShowIconPush()
        {
            return false;
        }

        public bool CanShowMoreGame()
        {
            return false;
        }

        public bool CanShowNativeWithBanner()
        {
            return false;
        }

        public bool CanShowNativeWithInterstitial()
        {
            return false;
        }

        public void HideBanner()
        {

        }

        public void HideNative()
        {

        }

        public bool IsGiftboxAvailable()
        {
            return false;
        }

        /// <summary>
        /// With this false, AdvertisementManager.NeedShowNativeAd returns false, after showing the
        /// banner or, when an interstitial is requested, hiding it.
        /// </summary>
        public bool IsNativeLoaded(int pageName)
        {
            return false;
        }

        /// <summary>
        /// A false answer here lets callers skip PlayVideo, whose callback would never fire in this
        /// class.
        /// </summary>
        public bool IsVideoAvailable()
        {
            return false;
        }

        /// <summary>
        /// The callback is dropped and never invoked, so any reward waiting on it is never granted.
        /// </summary>
        public void PlayVideo(System.Action cb)
        {

        }

        public void OnVideoComplete(string msg)
        {

        }

        public void SetBannerSize(bool isSmall)
        {

        }

        public void SetResumeAdOffNextTime()
        {

        }

        public void ShowBanner()
        {

        }

        public void ShowExitDialog()
        {

        }

        public void ShowIconPush(float screenX, float screenY, float pixelW, float pixelH)
        {

        }

        public void HideIconPush()
        {

        }

        public void ShowInterstitial(int order, int pageType)
        {

        }

        public void ShowMoreGame()
        {

        }

        public void ShowNative(int pageName, int w, int h, int x, int y)
        {

        }

        public void ShowRate()
        {

        }

        public void SendAdjustEvent(string eventName)
        {

        }

        public bool HasOffer(int taskType)
        {
            return false;
        }

        public void ShowOffer(int taskType)
        {

        }

        public void ExeActiveTaskReward()
        {
        }
    }
}
