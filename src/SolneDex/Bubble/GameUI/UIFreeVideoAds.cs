/*
 * Controls a free-video button that pays 100 coins after a rewarded ad. The button shows only
 * while fewer than two plays are recorded for the day, at least FREE_BUTTON_INTERVAL seconds have
 * passed since the last play, and an ad is available. The day's count is kept in GameDataManager,
 * and the last play time is kept as a date string in PlayerPrefs. While the button is hidden,
 * Update polls UpdateFreeButton about every two seconds until the conditions hold. A click hides
 * the button, restarts polling, raises the count, plays the video and stores the current time.
 */
using SolneDex.Advertisement;
using SolneDex.Bubble.Audio;
using SolneDex.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    public class UIFreeVideoAds : MonoBehaviour
    {
        [SerializeField]
        private Button m_freeVideoButton;
        [SerializeField]
        private SpinAnim m_spinAnim;

        private int m_lastPlayTimesOneDay;
        private float m_timeSpace;
        private bool m_isChecking;

        private readonly string ONE_DAY_PLAY_COUNT = "lastPlayVideoCountInOneDay";
        private readonly string LAST_PLAY_DATE_TIME = "lastPlayVideoDate";
        /// <summary>
        /// Compared against elapsed seconds, so 300 means five minutes between plays.
        /// </summary>
        private readonly int FREE_BUTTON_INTERVAL = 300;

        private void Start()
        {
            InitUI();
            m_freeVideoButton.onClick.AddListener(OnFreeVideoButtonClicked);
        }
        private void Update()
        {
            if (!m_isChecking)
                return;
            // Unscaled time keeps the poll running when Time.timeScale is zero.
            m_timeSpace += Time.unscaledDeltaTime;
            if (m_timeSpace > 2)
            {
                m_timeSpace = 0;
                UpdateFreeButton();
            }
        }

        #region -------------------------------------------
        private void InitUI()
        {
            int lastDayPlayCount = Singleton<GameDataManager>.Instance.GetInt(ONE_DAY_PLAY_COUNT, 0);
            // The day's count goes on from the saved one, so a reloaded scene cannot start it again.
            m_lastPlayTimesOneDay = lastDayPlayCount;
            string lastPlayDate = PlayerPrefs.GetString(LAST_PLAY_DATE_TIME, string.Empty);
            DateTime curDateTime = DateTime.Now;
            DateTime lastPlayDateTime = curDateTime;
            // If the stored date is missing or cannot be parsed, TryParse sets lastPlayDateTime to
            // DateTime.MinValue. The elapsed time is then huge, so the interval check passes.
            DateTime.TryParse(lastPlayDate, out lastPlayDateTime);
            // A new day starts the count again, so the stored count is reset.
            if (lastPlayDateTime.Date != curDateTime.Date)
            {
                lastDayPlayCount = 0;
                Singleton<GameDataManager>.Instance.SetInt(ONE_DAY_PLAY_COUNT, 0);
            }
            int lastPlayVideoTime = (int)curDateTime.Subtract(lastPlayDateTime).TotalSeconds;
            bool videoAvailable = Singleton<AdvertisementManager>.Instance.IsVideoAdAvailable();
            // Example: one play today, the last play 400 seconds ago and an ad ready give 1 < 2
            // and 400 ≥ 300, so the button shows. A second play on the same day hides it.
            bool isShowFreeVideo = ((lastDayPlayCount < 2) && (lastPlayVideoTime >= FREE_BUTTON_INTERVAL) && videoAvailable);

            ShowFreeVideoBtn(isShowFreeVideo);
            if (!isShowFreeVideo)
                CheckFreeVideoVisibility();
        }

        private void CheckFreeVideoVisibility()
        {
            if (m_isChecking)
                return;
            m_isChecking = true;
        }

        private void ShowFreeVideoBtn(bool isShow)
        {
            m_freeVideoButton.gameObject.SetActive(isShow);
            if (m_spinAnim != null)
            {
                m_spinAnim.gameObject.SetActive(isShow);
            }
        }

        private void IncreasePlayCount()
        {
            string lastPlayDate = PlayerPrefs.GetString(LAST_PLAY_DATE_TIME, string.Empty);
            // Both dates are cut to midnight so that only the calendar day is compared.
            DateTime curDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            DateTime lastPlayDateTime = curDateTime;
            DateTime.TryParse(lastPlayDate, out lastPlayDateTime);
            lastPlayDateTime = new DateTime(lastPlayDateTime.Year, lastPlayDateTime.Month, lastPlayDateTime.Day, 0, 0, 0);
            // This runs before the click stores the new time, so it compares against the day of
            // the previous play.
            if (DateTime.Compare(curDateTime, lastPlayDateTime) == 0)
            {
                m_lastPlayTimesOneDay++;
            }
            else
            {
                m_lastPlayTimesOneDay = 0;
            }
            // The saved count is what InitUI and UpdateFreeButton read on their next check.
            Singleton<GameDataManager>.Instance.SetInt(ONE_DAY_PLAY_COUNT, m_lastPlayTimesOneDay);
        }

        private void UpdateFreeButton()
        {
            // With no ad ready, the poll just returns and keeps running.
            if (!Singleton<AdvertisementManager>.Instance.IsVideoAdAvailable())
                return;
            string lastPlayDate = PlayerPrefs.GetString(LAST_PLAY_DATE_TIME, string.Empty);
            DateTime lastPlayDateTime = DateTime.Now;
            DateTime.TryParse(lastPlayDate, out lastPlayDateTime);
            int lastPlayVideoTime = (int)DateTime.Now.Subtract(lastPlayDateTime).TotalSeconds;
            int lastDayPlayCount = Singleton<GameDataManager>.Instance.GetInt(ONE_DAY_PLAY_COUNT, 0);
            if (lastPlayVideoTime >= FREE_BUTTON_INTERVAL && lastDayPlayCount < 2)
            {
                ShowFreeVideoBtn(true);
                // Polling ends once the button is visible, and the next click starts it again.
                m_isChecking = false;
            }
        }

        private void OnFreeVideoButtonClicked()
        {
            // The button is hidden before the video plays, so it cannot be pressed a second time
            // while the ad is running.
            ShowFreeVideoBtn(false);
            CheckFreeVideoVisibility();
            IncreasePlayCount();
            Singleton<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            Singleton<AdvertisementManager>.Instance.PlayVideo(AdsVideoCompletedCb);
            // DateTime.ToString uses the current culture, and the TryParse calls read the string
            // back with the same culture.
            PlayerPrefs.SetString(LAST_PLAY_DATE_TIME, DateTime.Now.ToString());
        }

        private void AdsVideoCompletedCb()
        {
            // The 100 coins added here match the amount passed to the reward popup below.
            Singleton<Player>.Instance.m_inventory.AddItem(GameItem.Type.Coin, 100);
            ShowAwardCoinDialog();
        }
         
        private void ShowAwardCoinDialog()
        {
            UIManager.Instance.ShowPopup(UIPopupNameType.HintAwardCoin).GetComponent<HintRewardCoinPopup>().UpdateUI(100);
        }
        #endregion
    }
}
