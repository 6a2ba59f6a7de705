/*
 * Shows a coin reward amount in a popup and toggles the menu's dev icon ad around it. UpdateUI
 * hides that ad while a MenuScene exists, and once the popup's Out animation completes the ad is
 * made visible again.
 */
using SolneDex.Advertisement;
using SolneDex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace SolneDex.Bubble.GameUI
{
    public class HintRewardCoinPopup : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_rewardCoinsTxt;

        private void Start()
        {
            UIPopup popup = GetComponent<UIPopup>();
            // The listener is on the Out animation's complete event, not its start, so the ad
            // stays hidden until the popup has fully left.
            popup.m_mainAnimation.GetAnimationSet(InOut.UIAnimationType.Out).m_onAnimtionCompleteEvent.AddListener(OnOutAnimationComplete);
        }

        public void UpdateUI(int coins)
        {
            if (MenuScene.Instance != null)
            {
                Singleton<AdvertisementManager>.Instance.HideDevIconAd();
            }
            m_rewardCoinsTxt.SetText(coins.ToString());
        }
       
        void OnOutAnimationComplete(InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            if (MenuScene.Instance != null)
            {
                MenuScene.Instance.UpdateDevIconAdsVisible(true);
            }
        }
    }
}
