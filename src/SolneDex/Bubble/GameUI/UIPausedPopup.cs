/*
 * Wires the pause popup's two buttons to its events, and hooks the popup's in and out animations
 * to show and hide the native ad. UpdateWith sets the mode that both animation handlers read, so
 * it has to run before the popup animates in. The ad is laid over m_adContainer once the in
 * animation completes, and it is hidden as soon as the out animation starts.
 */
using System;
using SolneDex.Advertisement;
using SolneDex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>
    /// The pause popup: Quit and Retry raise their events (Close resumes). In native-ad mode the
    /// ad shows in its area once the popup is in, and goes with it.
    /// </summary>
    public class UIPausedPopup : MonoBehaviour
    {
        [SerializeField]
        private Button m_buttonQuit;
        [SerializeField]
        private Button m_buttonRetry;
        [SerializeField]
        private RectTransform m_adContainer;

        private bool m_isNativeAds;

        public event Action m_onQuitClickEvent;
        public event Action m_onButtonRetryClickEvent;

        private void Awake()
        {
            // Each lambda reads the event field when the click happens, so handlers added after
            // Awake are still raised.
            m_buttonQuit.onClick.AddListener(() => Raise(m_onQuitClickEvent));
            m_buttonRetry.onClick.AddListener(() => Raise(m_onButtonRetryClickEvent));
            UIPopup popup = GetComponent<UIPopup>();
            popup.m_mainAnimation.GetAnimationSet(InOut.UIAnimationType.In).m_onAnimtionCompleteEvent.AddListener(OnInAnimationComplete);
            popup.m_mainAnimation.GetAnimationSet(InOut.UIAnimationType.Out).m_onAnimtionStartEvent.AddListener(OnOutAnimationStart);
        }

        public void UpdateWith(bool isNativeAds)
        {
            m_isNativeAds = isNativeAds;
            m_adContainer.gameObject.SetActive(isNativeAds);
        }

        private static void Raise(Action handler)
        {
            if (handler != null)
            {
                handler();
            }
        }

        private void OnInAnimationComplete(InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            if (m_isNativeAds)
            {
                Rect rect;
                // AdLayoutHelper.Layout fills rect from the container. Its size and lower corner
                // are truncated to whole numbers for NativeAdShow.
                AdLayoutHelper.Layout(m_adContainer, 1.47f, 150, 5, out rect);
                Singleton<AdvertisementManager>.Instance.NativeAdShow(AdvertisementManager.NgsType.PAUSE, (int)rect.width, (int)rect.height, (int)rect.xMin, (int)rect.yMin);
            }
        }

        private void OnOutAnimationStart(InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            if (m_isNativeAds)
            {
                // Hiding at the start of the out animation, rather than at its end, keeps the ad
                // from staying on screen while the popup leaves.
                Singleton<AdvertisementManager>.Instance.NativeAdHide();
            }
        }

        private void OnDisable()
        {
            // Both events are emptied on disable, so every opening has to subscribe again, and
            // handlers from an earlier opening never fire.
            m_onQuitClickEvent = null;
            m_onButtonRetryClickEvent = null;
        }
    }
}
