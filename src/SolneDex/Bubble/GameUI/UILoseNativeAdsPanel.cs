/*
 * Fills the level-lost panel and drives a native ad around its animations. UpdateWith writes the
 * level number, the level's last score from LevelManager and the coin reward, and skips any text
 * field left unassigned. OnInAnimationComplete places a native ad over the AdContainer child.
 * OnOutStartAnimationComplete hides that ad and brings back the banner. Both are public animation
 * callbacks that this class does not register itself.
 */
using SolneDex.Advertisement;
using SolneDex.Bubble.Level;
using SolneDex.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    public class UILoseNativeAdsPanel : MonoBehaviour
    {
        [SerializeField]
        private Button m_buttonRetry;
        [SerializeField]
        private Button m_buttonMenu;
        [SerializeField]
        private TextMeshProUGUI m_levelNameText;
        [SerializeField]
        private TextMeshProUGUI m_scoreText;
        [SerializeField]
        private TextMeshProUGUI m_coinRewardText;
        [SerializeField]
        private Camera m_uiCamera;

        private void Awake()
        {
           
        }

        private void Start()
        {
            m_buttonRetry.onClick.AddListener(OnButtonRetryClick);
        }

        public void UpdateWith(int levelName, int coinReward)
        {
            if (m_levelNameText != null)
            {
                m_levelNameText.text = levelName.ToString();
            }

            var levelManager = Singleton<LevelManager>.Instance;

            // The score comes from the stored level status, not from a parameter.
            LevelItemStatus levelInfo = levelManager.GetLevelStatus(levelName);
            if (m_scoreText != null)
            {
                m_scoreText.text = levelInfo.m_lastScore.ToString();
            }

            if (m_coinRewardText != null)
            {
                m_coinRewardText.text = coinReward.ToString();
            }
        }

        /// <summary>
        /// Cleared in OnDisable, so the owner must subscribe again after every enable.
        /// </summary>
        public Action m_onButtonRetryClickEvent;

        private void OnButtonRetryClick()
        {
            if(m_onButtonRetryClickEvent!= null)
            {
                m_onButtonRetryClickEvent();
            }
        }

        public void OnDisable()
        {
            m_onButtonRetryClickEvent = null;
        }

        public void OnInAnimationComplete(InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            ShowNativeUI();
        }

        // hide lose ui right now
        public void OnOutStartAnimationComplete(InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            HideAdsUI();
        }
        
        private void HideAdsUI()
        {
            var adManager = Singleton<AdvertisementManager>.Instance;
            // Without a manager instance there is no ad to hide, so the method returns.
            if (adManager == null)
                return;

            adManager.NativeAdHide();
            adManager.ShowBanner();
        }

        private void ShowNativeUI()
        {
            // GetComponentInChildren searches this object and its children, so the panel needs an
            // AdContainer there.
            var adContainer = GetComponentInChildren<AdContainer>().GetComponent<RectTransform>();

            Rect rect;
            AdLayoutHelper.Layout(adContainer, 1.47f, 150, 5, out rect);

            AdvertisementManager.NgsType nativeType = AdvertisementManager.NgsType.LOADING;
            // The computed rect is passed as ints, so fractional sizes and positions are
            // truncated; for example, a width of 300.8 becomes 300.
            Singleton<AdvertisementManager>.Instance.NativeAdShow(nativeType, (int)rect.size.x, (int)rect.size.y, (int)rect.xMin, (int)rect.yMin);
        }
    }
}
