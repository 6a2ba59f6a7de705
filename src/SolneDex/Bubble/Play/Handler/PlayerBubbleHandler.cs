using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play.Handler
{
    /// <summary>
    /// Takes the player's next attached bubble: three or more joined bubbles of its colour burst
    /// (their neighbours hear of it); a special bubble sets off its own effect. Raises the match
    /// result and lets the bubble settle into its cell.
    /// </summary>
    public class PlayerBubbleHandler : GameHandler
    {
        public int m_matchCount = 3;
        public float m_burstDelayStep = 0.05f;

        public override void Handle()
        {
            if (m_gameContext.m_skipResetInNextFrame)
            {
                m_gameContext.m_skipResetInNextFrame = false;
            }
            else
            {
                m_gameContext.m_isPlayerMove = false;
                m_gameContext.m_curPlayerBubble = null;
                m_gameContext.m_curProcessingEffectBubble = null;
            }
            if (m_gameContext.m_playerBubbleQueue.Count == 0)
            {
                return;
            }
            var bubble = m_gameContext.m_playerBubbleQueue.Dequeue();
            m_gameContext.m_isPlayerMove = true;
            m_gameContext.m_isHandled = false;
            m_gameContext.m_hasMatchBubble = false;
            m_gameContext.m_curPlayerBubble = bubble;
            m_gameContext.m_curProcessingEffectBubble = bubble;
            if (bubble.m_isAttachingPlayerBubble)
            {
                bubble.OnPlayerBubbleAttachFinish();
            }
            if (!bubble.m_isAlive)
            {
                return;
            }
            bubble.m_effectTriggerSourceType = BubbleEffectTriggerSourceType.Shooting;
            var result = PlayerBubbleMatchResult.NoMatch;
            List<BubbleEntity> group = null;
            if (bubble.m_bubbleType != BubbleType.Type.RegularBubble)
            {
                bubble.m_isMarkToDestroy = true;
                m_gameContext.m_bubbleEffectQueue.Enqueue(bubble);
                result = PlayerBubbleMatchResult.TriggerEffect;
            }
            else
            {
                group = FindColorGroup(bubble);
                if (group.Count >= m_matchCount)
                {
                    result = PlayerBubbleMatchResult.Match;
                }
            }
            m_gameContext.m_levelIsDirty = true;
            // The result is raised while the bubble is still on the board: its listeners read its
            // cell, and a match that starts super mode scores every bubble of the group alike.
            GameEvent.OnPlayerBubbleMatchResult(bubble, result);
            if (result == PlayerBubbleMatchResult.Match)
            {
                Burst(bubble, group);
            }
            else if (group != null)
            {
                ListPool<BubbleEntity>.Release(group);
            }
        }

        private static bool IsMatchable(BubbleEntity bubble, BubbleColor.Color color)
        {
            return bubble != null && bubble.m_isAlive && bubble.m_bubbleColor == color
                && (bubble.m_bubbleType == BubbleType.Type.RegularBubble || bubble.m_bubbleType == BubbleType.Type.ChameleonBubble)
                && !bubble.HasAnyAttrFlag((uint)(BubbleAttrFlagType.Ice | BubbleAttrFlagType.Cloud | BubbleAttrFlagType.Tint));
        }

        /// <summary>The bubbles of start's colour joined to it, nearest first; m_matchDepth is each one's distance in cells.</summary>
        private List<BubbleEntity> FindColorGroup(BubbleEntity start)
        {
            var levelData = this.FindObjectOfTypeInCache<GameLevel>().m_levelData;
            var group = ListPool<BubbleEntity>.Get();
            start.m_matchDepth = 0;
            group.Add(start);
            for (int i = 0; i < group.Count; ++i)
            {
                foreach (var offset in HexPoint.Neighbours)
                {
                    var next = levelData.GetItem(group[i].m_gridSpace.m_hexPoint + offset).GetBubbleEntity();
                    if (IsMatchable(next, start.m_bubbleColor) && !group.Contains(next))
                    {
                        next.m_matchDepth = group[i].m_matchDepth + 1;
                        group.Add(next);
                    }
                }
            }
            return group;
        }

        private void Burst(BubbleEntity bubble, List<BubbleEntity> group)
        {
            var levelData = this.FindObjectOfTypeInCache<GameLevel>().m_levelData;
            var animation = this.FindObjectOfTypeInCache<BubbleAnimationManager>();
            m_gameContext.m_hasMatchBubble = true;
            foreach (var member in group)
            {
                member.m_isMarkToDestroy = true;
            }
            var effected = ListPool<BubbleEntity>.Get();
            effected.AddRange(group);
            foreach (var member in group)
            {
                foreach (var offset in HexPoint.Neighbours)
                {
                    var neighbour = levelData.GetItem(member.m_gridSpace.m_hexPoint + offset).GetBubbleEntity();
                    if (neighbour != null && neighbour.m_isAlive && !effected.Contains(neighbour))
                    {
                        effected.Add(neighbour);
                        neighbour.OnRemoveNeighborBubble(member);
                    }
                }
                member.m_destroyReason = BubbleDestroyReasonType.ColorMatch;
            }
            // The list is the bubble's before it bursts: one with no graphic goes at once, and takes its list back.
            bubble.m_effectedBubbleList = effected;
            foreach (var member in group)
            {
                animation.ShowMatchAnimation(member, member.m_matchDepth * m_burstDelayStep);
            }
            m_gameContext.TriggerOnMatchBubbles(bubble, group);
            ListPool<BubbleEntity>.Release(group);
        }
    }
}
