namespace SolneDex.Advertisement
{
    public interface IAD
    {
        /// <summary>
        /// 是否有icon push
        /// </summary>
        /// <returns><c>true</c>, if show I cons push was caned, <c>false</c> otherwise.</returns>
        bool CanShowIconPush();

        bool CanShowMoreGame();

        bool CanShowNativeWithBanner();

        bool CanShowNativeWithInterstitial();

        void HideBanner();

        void HideNative();

        bool IsGiftboxAvailable();

        /// <summary>
        /// pageName carries an NgsType value as an int.
        /// </summary>
        bool IsNativeLoaded(int pageName);

        bool IsVideoAvailable();

        /// <summary>
        /// cb 播放视频后的回调
        /// </summary>
        /// <param name="cb">Cb.</param>
        void PlayVideo(System.Action cb);

        /// <summary>
        /// Called from the native side when a video finishes; msg is passed through from there.
        /// </summary>
        void OnVideoComplete(string msg);

        void SetBannerSize(bool isSmall);

        void SetResumeAdOffNextTime();

        void ShowBanner();

        void ShowExitDialog();

        /// <summary>
        /// 显示镶嵌icon广告
        /// </summary>
        /// <param name="screenX">Screen x.</param>
        /// <param name="screenY">Screen y.</param>
        /// <param name="pixelW">Pixel w.</param>
        /// <param name="pixelH">Pixel h.</param>
        void ShowIconPush(float screenX, float screenY, float pixelW, float pixelH);

        /// <summary>
        /// 隐藏镶嵌icon广告
        /// </summary>
        void HideIconPush();

        /// <summary>
        /// 显示插屏
        /// </summary>
        void ShowInterstitial(int order, int pageType);

        void ShowMoreGame();

        void ShowNative(int pageName, int w, int h, int x, int y);

        void ShowRate();

        void SendAdjustEvent(string eventName);

        /// <summary>
        /// 是否有限额任务奖励
        /// </summary>
        bool HasOffer(int taskType);

        /// <summary>
        /// 显示deeplink任务
        /// </summary>
        /// <param name="taskType">Task type.</param>
        void ShowOffer(int taskType);

        /// <summary>
        ///执行万分任务回调
        /// </summary>
        void ExeActiveTaskReward();
    }
}
