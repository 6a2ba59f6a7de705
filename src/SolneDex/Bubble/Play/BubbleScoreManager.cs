/*
 * Keeps a running total that OnGameStartEvent sets back to zero. AddScore adds to it and hands the
 * new total to m_onScoreChangedEvent listeners. AddScoredBubble chooses the amount from the combo
 * tracker's super mode, then asks the animation manager to show it.
 */
using System;
using SolneDex.Bubble.Play.Event;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>The game's score: each matched bubble scores m_bubbleScore, twice that in super mode.</summary>
    public class BubbleScoreManager : MonoBehaviour
    {
        public int m_bubbleScore = 10;

        public int m_score { get; private set; }

        public event Action<int> m_onScoreChangedEvent;

        private void Start()
        {
            CurrentEventManager.Subscribe<OnGameStartEvent>(OnGameStart);
        }

        private void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<OnGameStartEvent>(OnGameStart);
        }

        private void OnGameStart(OnGameStartEvent e)
        {
            // The reset raises no m_onScoreChangedEvent, so listeners keep the old total until the
            // next AddScore.
            m_score = 0;
        }

        public void AddScore(int score)
        {
            m_score += score;
            if (m_onScoreChangedEvent != null)
            {
                m_onScoreChangedEvent(m_score);
            }
        }

        /// <summary>Scores a matched bubble and shows its points where it was.</summary>
        public void AddScoredBubble(BubbleEntity bubble)
        {
            // With the default m_bubbleScore of 10, a bubble scores 20 in super mode and 10
            // otherwise.
            int score = this.FindObjectOfTypeInCache<ComboTracker>().m_isSuperMode ? m_bubbleScore * 2 : m_bubbleScore;
            AddScore(score);
            this.FindObjectOfTypeInCache<BubbleAnimationManager>().ShowScoreForMatchedBubble(bubble, score);
        }
    }
}
