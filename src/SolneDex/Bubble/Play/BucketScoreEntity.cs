/*
 * Counts m_timeLeft down each frame; at zero it despawns and then raises m_onScoreDespawnEvent.
 * With the defaults, PlayAnim keeps the label 1.3 seconds, and IsInFadeOut is true for the last
 * 0.3.
 */
using System;
using TMPro;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// A bucket's points, shown above it: each PlayAnim shows them m_showTime more, then they fade
    /// for m_fadeTime and go.
    /// </summary>
    public class BucketScoreEntity : EntityBase
    {
        public TMP_Text m_label;
        public float m_showTime = 1f;
        public float m_fadeTime = 0.3f;
        private float m_timeLeft;

        public event Action m_onScoreDespawnEvent;

        public int Score
        {
            get { return int.Parse(m_label.text); }
            set { m_label.text = value.ToString(); }
        }

        public override void OnSpawn()
        {
            // Handlers from before this spawn are dropped, so listeners must subscribe after
            // spawning.
            m_onScoreDespawnEvent = null;
        }

        /// <summary>
        /// Call this before the first Update after spawning; otherwise the countdown starts at or
        /// below zero and the entity despawns at once.
        /// </summary>
        public void PlayAnim()
        {
            m_timeLeft = m_showTime + m_fadeTime;
        }

        public bool IsInFadeOut()
        {
            return m_timeLeft <= m_fadeTime;
        }

        private void Update()
        {
            m_timeLeft -= Time.deltaTime;
            if (m_timeLeft <= 0f)
            {
                this.Despawn();
                if (m_onScoreDespawnEvent != null)
                {
                    m_onScoreDespawnEvent();
                }
            }
        }
    }
}
