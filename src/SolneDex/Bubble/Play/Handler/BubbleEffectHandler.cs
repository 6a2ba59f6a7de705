/*
 * Handle empties m_bubbleEffectQueue. For each bubble, Run collects the bubbles its type reaches
 * and raises the matching GameContext trigger, and Pop then bursts, frees or re-queues each
 * reached bubble. The collected list is then kept on the source bubble before its own match
 * animation plays. Bubbles re-queued by Pop join the same queue, so a whole chain finishes inside
 * one Handle call. The windmill handler is separate: it is attached to the context in Start and
 * removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play.Handler
{
    /// <summary>
    /// Runs the effects of the bubbles in the effect queue, each with its GameContext event: a bomb
    /// bursts the bubbles within two cells (a small bomb one), light its row, fire the nearest
    /// bubbles that can burn, an award adds three bubbles to the shooter, a colour remover every
    /// bubble in view of the colour that hit it. An effect bubble reached by another's effect goes
    /// off in turn; a ghost stays and an animal is set free. A windmill's move turns the single
    /// bubbles around it one cell on.
    /// </summary>
    public class BubbleEffectHandler : GameHandler
    {
        /// <summary>
        /// Passed to LMIceAction.Create as the count for a fire bubble's action.
        /// </summary>
        public int m_fireCount = 6;
        /// <summary>
        /// Handed to the award visual effect as the number of bubbles it gives.
        /// </summary>
        public int m_awardCount = 3;

        protected override void Start()
        {
            base.Start();
            m_gameContext.m_onWindmillMoveEvent += OnWindmillMove;
        }

        private void OnDestroy()
        {
            if (m_gameContext != null)
            {
                m_gameContext.m_onWindmillMoveEvent -= OnWindmillMove;
            }
        }

        /// <summary>Each live single bubble around the windmill moves to the next free cell round it (anticlockwise).</summary>
        private void OnWindmillMove(BubbleEntity windmill)
        {
            var levelData = this.FindObjectOfTypeInCache<GameLevel>().m_levelData;
            var manager = this.FindObjectOfTypeInCache<BubbleManager>();
            // Indexed like HexPoint.Neighbours, so slot i holds the bubble found in direction i.
            var ring = new BubbleEntity[HexPoint.Neighbours.Length];
            for (int i = 0; i < ring.Length; ++i)
            {
                var space = levelData.GetItem(windmill.m_gridSpace.m_hexPoint + HexPoint.Neighbours[i]);
                var bubble = space.GetBubbleEntity();
                if (bubble != null && bubble.m_isAlive && space.m_groupType == BubbleGroupType.Single)
                {
                    ring[i] = bubble;
                    // All ring bubbles are detached before any is placed, so their old cells count
                    // as free in the second pass.
                    bubble.RemoveBubbleUI();
                    manager.DetachBubbleFromBoard(bubble);
                }
            }
            for (int i = 0; i < ring.Length; ++i)
            {
                // Tries the following directions in turn, wrapping modulo the ring size, and skips
                // any cell that is still taken. For example, with six directions a bubble in slot
                // 5 first tries slot 0. The last step returns to the bubble's own old cell.
                for (int step = 1; ring[i] != null && step <= ring.Length; ++step)
                {
                    var point = windmill.m_gridSpace.m_hexPoint + HexPoint.Neighbours[(i + step) % ring.Length];
                    if (levelData.GetItem(point) == null)
                    {
                        // Clearing the slot ends this bubble's search.
                        manager.AttachBubble(ring[i], point);
                        ring[i] = null;
                    }
                }
            }
            ++windmill.m_windmillMoveCount;
            m_gameContext.m_levelIsDirty = true;
        }

        public override void Handle()
        {
            // Pop enqueues chained effect bubbles onto this same queue, so they run in arrival
            // order within this loop.
            while (m_gameContext.m_bubbleEffectQueue.Count > 0)
            {
                var bubble = m_gameContext.m_bubbleEffectQueue.Dequeue();
                // After the loop ends, this still points at the last bubble processed.
                m_gameContext.m_curProcessingEffectBubble = bubble;
                // The pooled list becomes the bubble's own. Any list it held before is released
                // first, so each bubble keeps at most one.
                var effected = ListPool<BubbleEntity>.Get();
                Run(bubble, effected);
                foreach (var other in effected)
                {
                    Pop(bubble, other);
                }
                if (bubble.m_effectedBubbleList != null)
                {
                    ListPool<BubbleEntity>.Release(bubble.m_effectedBubbleList);
                }
                bubble.m_effectedBubbleList = effected;
                bubble.m_destroyReason = BubbleDestroyReasonType.Effect;
                this.FindObjectOfTypeInCache<BubbleAnimationManager>().ShowMatchAnimation(bubble, 0f);
                m_gameContext.m_levelIsDirty = true;
            }
        }

        /// <summary>
        /// ColorRemoverBubble is not listed here, so a colour remover reached by another effect
        /// takes the plain pop path in Pop instead of being queued.
        /// </summary>
        private static bool HasEffect(BubbleType.Type type)
        {
            switch (type)
            {
                case BubbleType.Type.BombBubble:
                case BubbleType.Type.SmallBombBubble:
                case BubbleType.Type.LightBubble:
                case BubbleType.Type.FireBubble:
                case BubbleType.Type.Award3Bubble:
                    return true;
            }
            return false;
        }

        private void Run(BubbleEntity bubble, List<BubbleEntity> effected)
        {
            var level = this.FindObjectOfTypeInCache<GameLevel>();
            // A bubble with no grid space is measured from HexPoint.Zero.
            var point = bubble.m_gridSpace != null ? bubble.m_gridSpace.m_hexPoint : HexPoint.Zero;
            switch (bubble.m_bubbleType)
            {
                case BubbleType.Type.BombBubble:
                case BubbleType.Type.SmallBombBubble:
                    int reach = bubble.m_bubbleType == BubbleType.Type.BombBubble ? 2 : 1;
                    // Scans every bubble on the board, not only those in view.
                    foreach (var other in level.m_bubbleLists)
                    {
                        // Hex distance is the largest of |dx|, |dy| and |dx-dy|. For example, from
                        // (3,2) to (5,3) the distance is max(2,1,1) = 2: a bomb reaches it, but a
                        // small bomb does not.
                        int dx = other.m_gridSpace.m_hexPoint.X - point.X, dy = other.m_gridSpace.m_hexPoint.Y - point.Y;
                        if (other != bubble && Mathf.Max(Mathf.Max(Mathf.Abs(dx), Mathf.Abs(dy)), Mathf.Abs(dx - dy)) <= reach)
                        {
                            effected.Add(other);
                        }
                    }
                    m_gameContext.TriggerOnExplosionBubbles(bubble, effected);
                    break;
                case BubbleType.Type.LightBubble:
                    foreach (var other in level.m_bubbleLists)
                    {
                        // Takes the whole hex row Y across the board.
                        if (other != bubble && other.m_gridSpace.m_hexPoint.Y == point.Y)
                        {
                            effected.Add(other);
                        }
                    }
                    m_gameContext.TriggerOnLightBubbles(bubble, effected);
                    break;
                case BubbleType.Type.FireBubble:
                    var lava = LMIceAction.Create(bubble, m_fireCount);
                    // Fire and colour-remover bubbles fill the list through the action's
                    // OnPreMatchEvent rather than directly.
                    lava.OnPreMatchEvent += () => effected.AddRange(lava.matchList);
                    this.FindObjectOfTypeInCache<LevelModifyManager>().PerformAction(lava);
                    m_gameContext.TriggerLavaBubbleEvent(bubble, effected);
                    break;
                case BubbleType.Type.Award3Bubble:
                    m_gameContext.TriggerAwardBubbleEvent(bubble);
                    var award = m_bubbleFactory.CreateEntity<Award10BubbleVisualEffect>(PrefabName.VisualEffect_Award);
                    award.transform.SetParent(this.FindObjectOfTypeInCache<GameEnv>().m_effectRootTr, false);
                    // The effect travels from the bubble's position to the shooter's first slot.
                    award.m_spawnPosition = bubble.GetRootTransform().position;
                    award.m_destinationPosition = this.FindObjectOfTypeInCache<BubbleShooterManager>().GetFirstSlotPosition();
                    award.m_awardCount = m_awardCount;
                    award.TriggerEffect();
                    break;
                case BubbleType.Type.ColorRemoverBubble:
                    var action = LMRemoveColorAction.Create(bubble.m_starTargetBubbleColor);
                    action.OnPreMatchEvent += () => effected.AddRange(action.matchList);
                    this.FindObjectOfTypeInCache<LevelModifyManager>().PerformAction(action);
                    break;
            }
        }

        private void Pop(BubbleEntity source, BubbleEntity bubble)
        {
            // Checked for each reached bubble, so one that is no longer m_isAlive is left alone
            // even if several effects list it.
            if (!bubble.m_isAlive || bubble.m_bubbleType == BubbleType.Type.GhostBubble)
            {
                return;
            }
            if (HasEffect(bubble.m_bubbleType))
            {
                // Marking the bubble keeps GridSpaceVisibilityManager from changing its graphic
                // while it waits in the queue.
                bubble.m_isMarkToDestroy = true;
                bubble.m_effectTriggerSourceType = BubbleEffectTriggerSourceType.HitByShootingBubble;
                m_gameContext.m_bubbleEffectQueue.Enqueue(bubble);
            }
            else if (bubble.m_bubbleType.IsAnimalType())
            {
                // The animal is told which bubble type freed it.
                bubble.TriggerRemovedByOther(source.m_bubbleType);
            }
            else
            {
                // Other bubbles burst at once, with no animation delay.
                bubble.m_destroyReason = BubbleDestroyReasonType.Effect;
                this.FindObjectOfTypeInCache<BubbleAnimationManager>().ShowMatchAnimation(bubble, 0f);
            }
        }
    }
}
