using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>Searches of the board through the cells' neighbours.</summary>
    public class BubbleFinder : MonoBehaviour
    {
        private int m_searchId;

        /// <summary>The rows below the top that hold as the roof does (hit mode holds its top rows).</summary>
        public int m_searchTopOffset;

        /// <summary>
        /// Every live bubble joined to the roof (the top row and m_searchTopOffset rows below it, or the wheel's pivot) through
        /// neighbours, chains and multi-cell bubbles stays; every other one hangs, and falls unless
        /// it is a ghost or an animal set free. Tells whether any hung.
        /// </summary>
        public bool UpdateHangBubble()
        {
            var level = this.FindObjectOfTypeInCache<GameLevel>();
            var levelData = level.m_levelData;
            int searchId = ++m_searchId;
            var open = new Queue<GridSpaceDef>();
            if (level.m_wheelPivot.HasValue)
            {
                Join(levelData.GetItem(level.m_wheelPivot.Value), searchId, open);
            }
            else
            {
                for (int y = 0; y >= -m_searchTopOffset; --y)
                {
                    var roof = levelData.gridList.GetRowAt(y);
                    for (int x = 0; roof != null && roof.Y == y && x < roof.BufferEnd; ++x)
                    {
                        Join(roof[x], searchId, open);
                    }
                }
            }
            while (open.Count > 0)
            {
                var space = open.Dequeue();
                foreach (var offset in HexPoint.Neighbours)
                {
                    Join(levelData.GetItem(space.m_hexPoint + offset), searchId, open);
                }
                if (space.m_groupType != BubbleGroupType.Single)
                {
                    Join(space.m_groupHead, searchId, open);
                    foreach (var body in space.m_groupHead.m_groupBody)
                    {
                        Join(body, searchId, open);
                    }
                }
            }
            var hanging = ListPool<BubbleEntity>.Get();
            foreach (var bubble in level.m_bubbleLists)
            {
                if (bubble.m_isAlive && !bubble.m_hangIsProcessed && bubble.m_gridSpace.m_lastSearchId != searchId)
                {
                    hanging.Add(bubble);
                }
            }
            bool anyHung = hanging.Count > 0;
            foreach (var bubble in hanging)
            {
                // A chain hangs all at once, so some may be gone already.
                if (bubble.m_isAttachedToGrid && !bubble.m_hangIsProcessed)
                {
                    bubble.OnBubbleHang();
                }
            }
            ListPool<BubbleEntity>.Release(hanging);
            return anyHung;
        }

        private static void Join(GridSpaceDef space, int searchId, Queue<GridSpaceDef> open)
        {
            if (space == null || space.m_lastSearchId == searchId)
            {
                return;
            }
            var bubble = space.GetBubbleEntity();
            if (bubble == null || !bubble.m_isAlive)
            {
                return;
            }
            space.m_lastSearchId = searchId;
            open.Enqueue(space);
        }

        /// <summary>
        /// The bubbles nearest to start (start itself only with includeStart) that may turn, at
        /// most maxCount, going out from start through the taken cells. Without a rule of its own,
        /// a live bubble that can be frozen and is not yet in ice may turn.
        /// </summary>
        public void FindBubbleCanbeLava(BubbleEntity start, Predicate<BubbleEntity> canBeLava, List<BubbleEntity> result, int maxCount, bool includeStart)
        {
            if (canBeLava == null)
            {
                canBeLava = b => b.m_isAlive && BubbleUtility.CanBeFreeze(b.m_bubbleType) && !b.HasAttr(BubbleAttrFlagType.Ice);
            }
            var levelData = this.FindObjectOfTypeInCache<GameLevel>().m_levelData;
            int searchId = ++m_searchId;
            var open = new Queue<GridSpaceDef>();
            start.m_gridSpace.m_neighborSearchId = searchId;
            open.Enqueue(start.m_gridSpace);
            while (open.Count > 0 && result.Count < maxCount)
            {
                var space = open.Dequeue();
                var bubble = space.GetBubbleEntity();
                if ((bubble != start || includeStart) && canBeLava(bubble) && !result.Contains(bubble))
                {
                    result.Add(bubble);
                }
                foreach (var offset in HexPoint.Neighbours)
                {
                    var next = levelData.GetItem(space.m_hexPoint + offset);
                    if (next != null && next.m_neighborSearchId != searchId)
                    {
                        next.m_neighborSearchId = searchId;
                        open.Enqueue(next);
                    }
                }
            }
        }
    }
}
