/*
 * Win-screen panel that shows the score and stars together with a native ad. UpdateWith fills the
 * score and star count from the level manager's saved status, and it locks Next while a rate popup
 * is due. The parent popup forwards its In-animation completion to OnInAnimationComplete, which
 * plays the stars, unlocks Next and lays out and shows the native ad. The parent forwards its
 * Out-animation start to OnOutStartAnimationComplete, which hides that ad and shows the banner.
 * The two public actions fire when the stars finish and when Next is clicked, and both are cleared
 * on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System;

using SolneDex.Bubble.GameUI.Win;

namespace SolneDex.Bubble.GameUI
{
    public class UIWinNativeAdsPanel : MonoBehaviour
    {
        int m_score=0;

        [SerializeField]
        TextMeshProUGUI m_scoreText = null;

        [SerializeField]
        Button m_buttonNext = null;

        [SerializeField]
        UIWinStarAnimation m_starAnimation = null;

        [SerializeField]
        Camera m_uiCamera;

        int m_starCount = 0;
        bool m_needShowRatePopup = false;

        public Action m_onAllAnimCompleted = null;
        public Action m_onClosedWithResultEvent = null;

        void Awake()
        {   
            // Wired once in Awake, so the listener survives the panel being hidden and shown
            // again.
            m_buttonNext.onClick.AddListener(OnButtonNextClick);
        }

        public void UpdateWith(
            int levelName,
            int coinReward)
        {
            m_starAnimation.ResetToDefault();

            var lm = Singleton<Level.LevelManager>.Instance;
            var levelStatus = lm.GetLevelStatus(levelName);

            m_scoreText.text = levelStatus.m_lastScore.ToString();
            m_starCount = levelStatus.m_lastStars;

            m_needShowRatePopup = Singleton<Player>.Instance.IsNeedShowRatePopupLevel(levelName);
            // When this level needs a rate popup, Next stays unclickable until the In animation
            // completes.
            m_buttonNext.interactable = (!m_needShowRatePopup);
        }

        public void OnInAnimationComplete(SolneDex.UI.InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            m_starAnimation.PlayAnim(m_starCount, false, ()=>{
                if (m_onAllAnimCompleted!=null)
                    m_onAllAnimCompleted.Invoke();
            });
            
            // Set regardless of the rate-popup check, so Next is always clickable once the stars
            // start.
            m_buttonNext.interactable = true;

            ShowNativeUI();
        }

        public void OnOutStartAnimationComplete(SolneDex.UI.InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            HideAdsUI();
        }

        void OnDisable()
        {
            // Cleared so that actions the parent subscribed for one showing cannot fire during a
            // later one.
            m_onClosedWithResultEvent = null;
            m_onAllAnimCompleted = null;
        }

        void HideAdsUI()
        {
            var adManager = Singleton<SolneDex.Advertisement.AdvertisementManager>.Instance;
            // If there is no ad manager, nothing is hidden and no banner is shown.
            if (adManager==null) return;
            
            adManager.NativeAdHide();
            adManager.ShowBanner();
        }

        void OnButtonNextClick()
        {
            if (this.m_onClosedWithResultEvent != null)
                this.m_onClosedWithResultEvent.Invoke();
        }

        void ShowNativeUI()
        {
            // AdLayoutHelper fills pixelRect from the container's rect and the fixed layout
            // values. Its size and minimum corner, truncated to ints, become the native ad's
            // width, height and position.
            var adContainer = GetComponentInChildren<AdContainer>();
            var rectTrans = adContainer.GetComponent<RectTransform>();

            Rect pixelRect;
            AdLayoutHelper.Layout(rectTrans, 1.47f, 
                                        150f, 
                                        5f, 
                                        out pixelRect);

            var nativeType = SolneDex.Advertisement.AdvertisementManager.NgsType.LOADING;
            Singleton<SolneDex.Advertisement.AdvertisementManager>.Instance.NativeAdShow(nativeType, (int)pixelRect.size.x, (int)pixelRect.size.y, (int)pixelRect.xMin, (int)pixelRect.yMin);
        }
    }
}
