/*
 * Checks, after a player's shot resolves, whether the popped bubbles included any flagged as
 * punishment, and if so asks the game context to fire the penalty. Handle() gates on the context:
 * the player must have moved, the effect queue must be empty, and the bubble being processed must
 * be the current player bubble, of regular type, with a non-empty effected list; only then does
 * Handle(bubble) run. A shield on the player bubble is used up instead of punishing. The penalty
 * is three per punishment bubble, passed to TriggerOnBubblePunishment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObviLia;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Play;
using UnityEngine;

namespace SolneDex.Bubble.Play.Handler
{
    /// <summary>
    /// 惩罚泡泡。当玩家发射的泡泡爆炸后，如果有爆炸到惩罚泡泡，就会触发惩罚，
    /// 会有3个泡泡以20m/s的速度从发射点射出。
    /// </summary>
    public class PunishmentHandler : GameHandler
    {
        private readonly int PUNISHMENT_RATIO = 3;

        public PunishmentHandler()
        {
        }

        public override void Handle()
        {
            // Waits until the effect queue is empty, so the punishment is judged on the finished
            // effected list.
            if (!m_gameContext.m_isPlayerMove || m_gameContext.m_bubbleEffectQueue.Count != 0) {
                return;
            }
            // 触发动作必须是玩家类型
            if (m_gameContext.m_curProcessingEffectBubble != m_gameContext.m_curPlayerBubble) {
                return;
            }
            var playerBubble = m_gameContext.m_curProcessingEffectBubble;
            if (playerBubble != null)
            {
                if (playerBubble.m_bubbleType != BubbleType.Type.RegularBubble) {
                    return;
                }
                if (playerBubble.m_effectedBubbleList == null || playerBubble.m_effectedBubbleList.Count == 0) {
                    return;
                }
                Handle(playerBubble);
            }
            // The context is marked handled even when the processing bubble is null, but not when
            // any earlier guard returned.
            m_gameContext.m_isHandled = true;
        }

        public void Handle(BubbleEntity playerBubble)
        {
            // 如果爆炸泡泡自身带有护罩，则直接消耗护罩，不触发惩罚。
            bool isShieldBubble = playerBubble.HasAttr(BubbleAttrFlagType.Shield);
            if (isShieldBubble)
            {
                playerBubble.RemoveShield(true);
                return;
            }
            List<BubbleEntity> punishmentBubbles = new List<BubbleEntity>();
            var list = playerBubble.m_effectedBubbleList;
            foreach (var item in list)
            {
                if (item.HasAttr(BubbleAttrFlagType.Punishment))
                {
                    punishmentBubbles.Add(item);
                }
            }
            // E.g. two punishment bubbles give 2 × 3 = 6 bubbles; with none the count is 0 and
            // nothing is triggered.
            var replaceCount = punishmentBubbles.Count * PUNISHMENT_RATIO;
            if (replaceCount != 0)
            {
                m_gameContext.TriggerOnBubblePunishment(replaceCount);
            }
        }

        /// <summary>
        /// Fires up to punishmentCount bubbles from the ammo queue straight up at speed 20, one per
        /// iteration.
        /// </summary>
        private IEnumerator StartPunishmentBubble(int punishmentCount)
        {
            var direction = Vector2.up;
            BubbleShooterManager mgr = this.FindObjectOfTypeInCache<BubbleShooterManager>();
            while (punishmentCount-- > 0)
            {
                // 1. 采用之前的弹药库来惩罚玩家
                BubbleEntity bubble = mgr.InstanceTopAmmoInQueue();
                if (bubble != null)
                {
                    // 射出去
                    bubble.Shoot(direction, 20);
                    mgr.UpdateQueueCountLabel();
                    continue;
                }
                // Stops early once the ammo queue is empty, so fewer than punishmentCount bubbles may be
                // fired.
                yield break;
            }
        }
    }
}
