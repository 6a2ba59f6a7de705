/*
 * TriggerEffect places the effect at m_spawnPosition and tweens it to m_destinationPosition over
 * m_duration. On arrival it calls the shooter's OnDropBubble with the Award reason m_awardCount
 * times, despawns, and then raises OnCompleteEvent.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>Award bubbles flying from m_spawnPosition to the shooter, where they join its queue.</summary>
    public class Award10BubbleVisualEffect : EntityBase
    {
        public Vector3 m_spawnPosition;
        public Vector3 m_destinationPosition;
        public int m_awardCount;
        public float m_duration = 0.6f;

        public event Action OnCompleteEvent;

        public override void OnSpawn()
        {
            // A reused instance drops the listeners from its earlier use.
            OnCompleteEvent = null;
        }

        public void TriggerEffect()
        {
            m_cachedTr.position = m_spawnPosition;
            m_cachedTr.DOMove(m_destinationPosition, m_duration).OnComplete(() =>
            {
                var shooter = this.FindObjectOfTypeInCache<BubbleShooterManager>();
                // An m_awardCount of zero or less adds nothing, but the effect still despawns and
                // completes.
                for (int i = 0; i < m_awardCount; ++i)
                {
                    shooter.OnDropBubble(ReplenishmentReason.Award);
                }
                this.Despawn();
                if (OnCompleteEvent != null)
                {
                    OnCompleteEvent();
                }
            });
        }
    }
}
