/*
 * Holds the shared mutable state of a play session: bubble queues, shooting bubbles, dirty flags,
 * hang and scroll block delays, shot history and replenishment count. Init must run before the
 * queues, the list or the shot history are used, since it creates them. Each Trigger method raises
 * its event, and does nothing when no handler is subscribed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public sealed class GameContext
    {
        /// <summary>
        /// Bits combine, so both kinds of dirtiness can be pending at once.
        /// </summary>
        [Flags]
        public enum DirtyFlag
        {
            Hang = 1 << 0,
            Scroll = 1 << 1
        }

        public bool m_isHandled;
        public bool m_skipResetInNextFrame;
        public Queue<BubbleEntity> m_playerBubbleQueue { get; private set; }
        public Queue<BubbleEntity> m_bubbleEffectQueue { get; private set; }
        internal List<BubbleEntity> m_shootingBubbleList { get; private set; }
        public BubbleEntity m_curPlayerBubble;
        public BubbleEntity m_curProcessingEffectBubble;
        public bool m_hasMatchBubble;
        public DirtyFlag m_dirtyFlag;
        public float m_blockHangDelayTime;
        public float m_blockScrollDelayTime;
        /// <summary>
        /// Reads true if any bit is set, for example Scroll alone. Setting true marks both bits,
        /// and setting false clears both.
        /// </summary>
        public bool m_levelIsDirty
        {
            get => m_dirtyFlag != 0;
            set
            {
                if (value)
                {
                    m_dirtyFlag = DirtyFlag.Hang | DirtyFlag.Scroll;
                }
                else
                {
                    m_dirtyFlag = 0;
                }
            }
        }

        public bool m_isPlayerMove;
        public bool m_isProcessing;
        public int m_windmillMovingCount;
        public event Action<BubbleEntity> m_onWindmillMoveEvent;
        public void TriggerOnWindmillMoveEvent(BubbleEntity windmill)
        {
            m_onWindmillMoveEvent?.Invoke(windmill);
        }

        public event Action<BubbleEntity> m_onTriggerAwardBubbleEvent;
        public void TriggerAwardBubbleEvent(BubbleEntity bubble)
        {
            m_onTriggerAwardBubbleEvent?.Invoke(bubble);
        }

        public event Action<BubbleEntity, List<BubbleEntity>> m_onTriggerLavaBubbleEvent;
        public void TriggerLavaBubbleEvent(BubbleEntity bubble, List<BubbleEntity> effectedBubbleList)
        {
            m_onTriggerLavaBubbleEvent?.Invoke(bubble, effectedBubbleList);
        }

        public event Action<BubbleEntity, List<BubbleEntity>> m_onExplosionBubblesEvent;
        public void TriggerOnExplosionBubbles(BubbleEntity bombBubble, List<BubbleEntity> effectedBubbleList)
        {
            m_onExplosionBubblesEvent?.Invoke(bombBubble, effectedBubbleList);
        }

        public event Action<BubbleEntity, List<BubbleEntity>> m_onMatchBubbleEvent;
        public void TriggerOnMatchBubbles(BubbleEntity startBubble, List<BubbleEntity> effectedBubbleList)
        {
            m_onMatchBubbleEvent?.Invoke(startBubble, effectedBubbleList);
        }

        public event Action<BubbleEntity, List<BubbleEntity>> m_onLightBubblesEvent;
        public void TriggerOnLightBubbles(BubbleEntity lightBubble, List<BubbleEntity> effectedBubbleList)
        {
            m_onLightBubblesEvent?.Invoke(lightBubble, effectedBubbleList);
        }

        public event Action<int> m_onBubblePunishmentEvent;
        public void TriggerOnBubblePunishment(int count)
        {
            m_onBubblePunishmentEvent?.Invoke(count);
        }

        public int m_userReplenishmentCount;
        /// <summary>
        /// Replaces the collections with empty ones and resets flags and counts. The block delays,
        /// current bubbles and event subscribers are left as they were.
        /// </summary>
        public void Init()
        {
            m_playerBubbleQueue = new Queue<BubbleEntity>();
            m_bubbleEffectQueue = new Queue<BubbleEntity>();
            m_shootingBubbleList = new List<BubbleEntity>();
            m_dirtyFlag = 0;
            m_userReplenishmentCount = 0;
            m_shootHistory = new List<BubbleTypeColor>();
        }

        /// <summary>
        /// Keeps the longer delay and never lowers it: with 0.5 stored, BlockHang(0.3) returns 0.5
        /// and BlockHang(1.2) returns 1.2.
        /// </summary>
        public float BlockHang(float delay)
        {
            m_blockHangDelayTime = Mathf.Max(m_blockHangDelayTime, delay);
            return m_blockHangDelayTime;
        }

        /// <summary>
        /// Same max rule as BlockHang, applied to the scroll delay.
        /// </summary>
        public float BlockScroll(float delay)
        {
            m_blockScrollDelayTime = Mathf.Max(m_blockScrollDelayTime, delay);
            return m_blockScrollDelayTime;
        }

        /// <summary>
        /// Null until Init creates it.
        /// </summary>
        public List<BubbleTypeColor> m_shootHistory;
    }
}
