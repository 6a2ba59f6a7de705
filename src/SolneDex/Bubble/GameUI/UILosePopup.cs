using System;
using SolneDex.UI;
using UnityEngine;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>
    /// Chooses the lose panel with the native ad or the plain one, and passes the popup's
    /// animation events to the native one. Retry on either raises m_onButtonRetryClickEvent.
    /// </summary>
    public class UILosePopup : MonoBehaviour
    {
        [SerializeField]
        private UILoseNativeAdsPanel m_nativeAdsPanel;
        [SerializeField]
        private UILoseNativeAdsPanel m_noneNativeAdsPanel;

        private bool m_isNativeAdsMode;

        public Action m_onButtonRetryClickEvent;

        private void Awake()
        {
            UIPopup popup = GetComponent<UIPopup>();
            popup.m_mainAnimation.GetAnimationSet(InOut.UIAnimationType.In).m_onAnimtionCompleteEvent.AddListener(OnInAnimationComplete);
            popup.m_mainAnimation.GetAnimationSet(InOut.UIAnimationType.Out).m_onAnimtionStartEvent.AddListener(OnOutAnimationStart);
        }

        public void UpdateWith(bool isNativeAds, int levelName, int coinReward)
        {
            m_isNativeAdsMode = isNativeAds;
            m_nativeAdsPanel.gameObject.SetActive(isNativeAds);
            m_noneNativeAdsPanel.gameObject.SetActive(!isNativeAds);
            UILoseNativeAdsPanel panel = isNativeAds ? m_nativeAdsPanel : m_noneNativeAdsPanel;
            panel.UpdateWith(levelName, coinReward);
            // The panel's own handler is set afresh each time, so one click raises the popup's once.
            panel.m_onButtonRetryClickEvent = () =>
            {
                if (m_onButtonRetryClickEvent != null)
                {
                    m_onButtonRetryClickEvent();
                }
            };
        }

        private void OnInAnimationComplete(InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            if (m_isNativeAdsMode)
            {
                m_nativeAdsPanel.OnInAnimationComplete(animSet, instant);
            }
        }

        private void OnOutAnimationStart(InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            if (m_isNativeAdsMode)
            {
                m_nativeAdsPanel.OnOutStartAnimationComplete(animSet, instant);
            }
        }

        private void OnDisable()
        {
            m_onButtonRetryClickEvent = null;
        }
    }
}
