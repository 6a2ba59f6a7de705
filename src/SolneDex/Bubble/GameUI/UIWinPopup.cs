/*
 * Win popup that picks one of two panels and routes its own animation events to that panel. Awake
 * hooks the UIPopup's In-completion and Out-start events. UpdateWith subscribes the popup's two
 * event delegates onto the chosen panel's actions, fills that panel and activates only it. Later
 * animation callbacks are dispatched on m_isNativeAdsMode, and the Out-start event goes only to
 * the native-ad panel, which hides the ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

namespace SolneDex.Bubble.GameUI
{
    public class UIWinPopup : MonoBehaviour
    {
        [SerializeField]
        UIWinNativeAdsPanel m_winNativeAdsPanel = null;

        [SerializeField]
        UIWinNoneNativeAdsPanel m_winNoneNativeAdsPanel = null;

        public bool m_isNativeAdsMode;

        public event Action m_onAllAnimCompleted = null;
        public event Action m_onClosedWithResultEvent = null;

        void Awake()
        {
            var uiPopup = GetComponent<UI.UIPopup>();

            uiPopup.m_mainAnimation.GetAnimationSet(SolneDex.UI.InOut.UIAnimationType.In).m_onAnimtionCompleteEvent.AddListener(OnInAnimationComplete);
            uiPopup.m_mainAnimation.GetAnimationSet(SolneDex.UI.InOut.UIAnimationType.Out).m_onAnimtionStartEvent.AddListener(OnOutStartAnimationComplete);

            // Stays in non-native mode until UpdateWith chooses otherwise.
            m_isNativeAdsMode = false;
        }

        public void UpdateWith(
            bool isNativeAds,
            int levelName,
            int coinReward)
        {
            if (isNativeAds)
            {
                // Delegates are immutable, so += copies the popup's current subscriber list into
                // the panel. Handlers added to the popup after UpdateWith never reach the panel.
                m_winNativeAdsPanel.m_onAllAnimCompleted += m_onAllAnimCompleted;
                m_winNativeAdsPanel.m_onClosedWithResultEvent += m_onClosedWithResultEvent;
                m_winNativeAdsPanel.UpdateWith(levelName, coinReward);
            }
            else
            {
                m_winNoneNativeAdsPanel.m_onAllAnimCompleted += m_onAllAnimCompleted;
                m_winNoneNativeAdsPanel.m_onClosedWithResultEvent += m_onClosedWithResultEvent;
                m_winNoneNativeAdsPanel.UpdateWith(levelName, coinReward);
            }

            // Deactivating the unused panel runs its OnDisable, which clears any actions left on
            // it.
            m_winNativeAdsPanel.gameObject.SetActive(isNativeAds);
            m_winNoneNativeAdsPanel.gameObject.SetActive(!isNativeAds);

            m_isNativeAdsMode = isNativeAds;

            Singleton<Audio.AudioManager>.Instance.PlaySound(Audio.SfxSoundType.Sfx_Game_Win, null);
        }

        void OnOutStartAnimationComplete(SolneDex.UI.InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            if (m_isNativeAdsMode)
            {
                m_winNativeAdsPanel.OnOutStartAnimationComplete(animSet, instant);
            }
        }

        void OnInAnimationComplete(SolneDex.UI.InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            if (m_isNativeAdsMode)
            {
                m_winNativeAdsPanel.OnInAnimationComplete(animSet, instant);
            }
            else
            {
                m_winNoneNativeAdsPanel.OnInAnimationComplete(animSet, instant);
            }
        }

        void OnDisable()
        {
            // Subscribers must be attached again before the next UpdateWith.
            m_onClosedWithResultEvent = null;
            m_onAllAnimCompleted = null;
        }
    }
}
