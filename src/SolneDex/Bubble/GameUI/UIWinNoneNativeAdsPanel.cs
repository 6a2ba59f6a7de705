/*
 * Win-screen panel used when no native ad is shown. UpdateWith stores the level and reward, resets
 * the stars, and writes the level number, last score and highest score from the level manager.
 * When the parent popup reports that the In animation is complete, OnInAnimationComplete plays the
 * stars for the stored count. A Next click plays a button sound and then invokes the close action,
 * and both actions are dropped on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System;

using DG.Tweening;


using SolneDex.Bubble.GameUI.Win;

namespace SolneDex.Bubble.GameUI
{
    public class UIWinNoneNativeAdsPanel : MonoBehaviour
    {
        UI.UIPopup m_popup;

        [SerializeField]
        UIWinStarAnimation m_starAnimation = null;

        int m_starCount = 0;

        int m_levelName = 0;
        int m_score = 0;
        int m_coinReward = 0;

        [SerializeField]
        TextMeshProUGUI m_levelNameText = null;
        [SerializeField]
        TextMeshProUGUI m_scoreText = null;
        [SerializeField]
        TextMeshProUGUI m_bestScoreText = null;

        [SerializeField]
        Button m_buttonNext = null;

        public Action m_onAllAnimCompleted = null;
        public Action m_onClosedWithResultEvent = null;

        void Awake()
        {   
            m_buttonNext.onClick.AddListener(OnButtonNextClick);
        }

        public void UpdateWith(
            int levelName,
            int coinReward)
        {
            m_levelName = levelName;
            m_coinReward = coinReward;

            // Resets before the popup animates in, so stars from an earlier showing are hidden
            // until PlayAnim reveals them again.
            m_starAnimation.ResetToDefault();

            m_levelNameText.text = levelName.ToString();

            var lm = Singleton<Level.LevelManager>.Instance;
            var levelStatus = lm.GetLevelStatus(levelName);

            m_scoreText.text = levelStatus.m_lastScore.ToString();
            m_bestScoreText.text = levelStatus.m_highestScore.ToString();

            // Read now but used only when the In animation completes.
            m_starCount = levelStatus.m_lastStars;
        }

        public void OnInAnimationComplete(SolneDex.UI.InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            // With instant false the stars tween one after another, and the action fires after the
            // last star, or at once when the count is below 1.
            m_starAnimation.PlayAnim(m_starCount, false, ()=>{
                if (m_onAllAnimCompleted!=null)
                    m_onAllAnimCompleted.Invoke();
            });
        }

        void OnDisable()
        {
            // Dropping the actions means the parent must subscribe again before each showing.
            m_onClosedWithResultEvent = null;
            m_onAllAnimCompleted = null;
        }

        void OnButtonNextClick()
        {
            Singleton<SolneDex.Bubble.Audio.AudioManager>.Instance.PlaySound(Audio.SfxSoundType.Sfx_Generic_Button_1, null);

            if (this.m_onClosedWithResultEvent != null)
                this.m_onClosedWithResultEvent.Invoke();
        }
    }
}
