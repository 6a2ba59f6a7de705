using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Puts bubbles on the board and takes them off: a bubble on the board has a cell (a
    /// GridSpaceDef in the level's grid, one per cell it covers) and a container for it, is counted
    /// by the tracker and listed in GameLevel.m_bubbleLists.
    /// </summary>
    public class BubbleManager : MonoBehaviour
    {
        private readonly ObjectPool<GridSpaceDef> m_spacePool = new ObjectPool<GridSpaceDef>();
        private GameLevel m_gameLevel;
        private BubbleTracker m_bubbleTracker;
        private BubbleFactory m_bubbleFactory;
        private GridSpaceVisibilityManager m_visibilityManager;

        private void Awake()
        {
            m_gameLevel = this.FindObjectOfTypeInCache<GameLevel>();
            m_bubbleTracker = this.FindObjectOfTypeInCache<BubbleTracker>();
            m_bubbleFactory = this.FindObjectOfTypeInCache<BubbleFactory>();
            m_visibilityManager = this.FindObjectOfTypeInCache<GridSpaceVisibilityManager>();
        }

        /// <summary>
        /// Puts the bubble at point; a multi-cell bubble also takes the cells of its footprint
        /// (offsets from point, Zero among them), and its graphic stands at their middle.
        /// </summary>
        public void AttachBubble(BubbleEntity bubble, HexPoint point, HexPoint[] footprint = null)
        {
            var space = NewSpace(point);
            var container = m_visibilityManager.GetContainer();
            container.m_offsetPosition = Vector3.zero;
            if (footprint != null && footprint.Length > 1)
            {
                space.m_groupType = BubbleGroupType.Group_Pattern;
                space.m_groupPatternType = bubble.m_bubbleCtrl.m_groupPatternType;
                foreach (var offset in footprint)
                {
                    container.m_offsetPosition += (m_gameLevel.HexPointToLocal(offset) - m_gameLevel.HexPointToLocal(HexPoint.Zero)) * (1f / footprint.Length);
                    if (offset != HexPoint.Zero)
                    {
                        var body = NewSpace(point + offset);
                        body.m_groupType = BubbleGroupType.Group_Pattern;
                        body.m_groupPatternType = space.m_groupPatternType;
                        space.AddGroupBody(body);
                    }
                }
            }
            container.m_gridSpace = space;
            container.m_bubbleEntity = bubble;
            container.m_visualPosition = m_gameLevel.HexPointToLocal(point);
            container.m_cachedTr.localPosition = container.m_visualPosition;
            space.m_gridSpaceUI = container;
            bubble.OnAttachedToBoard(container);
            m_bubbleTracker.AddBubble(bubble);
            m_gameLevel.m_bubbleLists.AddLast(bubble.m_listNode);
            m_visibilityManager.UpdateGridSpaceUIVisibility(container);
        }

        public BubbleEntity SpawnVisibleBubbleAtGrid(HexPoint point, BubbleType.Type type)
        {
            var bubble = m_bubbleFactory.CreateBubbleEntity(type, BubbleColor.Color.None, 0);
            AttachBubble(bubble, point);
            return bubble;
        }

        /// <summary>
        /// The shot bubble joins the board at point as a new bubble of its type and colour (null
        /// when the cell is taken): it starts where the shot is and settles into its cell when
        /// the attach finishes; its neighbours hear of it, then GameEvent.m_onPlayerBubbleAttachedEvent.
        /// </summary>
        public BubbleEntity AttachBubbleAmmoToBoard(BubbleEntity bubbleAmmo, HexPoint point)
        {
            if (m_gameLevel.m_levelData.GetItem(point) != null)
            {
                return null;
            }
            var bubble = m_bubbleFactory.CreateBubbleEntity(bubbleAmmo.m_bubbleType, bubbleAmmo.m_bubbleColor, 0);
            AttachBubble(bubble, point);
            bubble.OnSpawnFromAmmoBubble(bubbleAmmo);
            bubble.OnAttachPlayerBubbleStart(bubbleAmmo);
            m_visibilityManager.UpdateGridSpaceUIVisibility(bubble.m_gridSpaceUI);
            var neighbours = ListPool<BubbleEntity>.Get();
            foreach (var offset in HexPoint.Neighbours)
            {
                var neighbour = m_gameLevel.m_levelData.GetItem(point + offset).GetBubbleEntity();
                if (neighbour != null && !neighbours.Contains(neighbour))
                {
                    neighbours.Add(neighbour);
                    neighbour.OnPlayerBubbleAttached(bubble);
                }
            }
            ListPool<BubbleEntity>.Release(neighbours);
            GameEvent.OnPlayerBubbleAttached(bubble);
            return bubble;
        }

        public void DetachBubbleFromBoard(BubbleEntity bubble)
        {
            var space = bubble.m_gridSpace;
            var container = bubble.m_gridSpaceUI;
            m_bubbleTracker.RemoveBubble(bubble);
            m_gameLevel.m_bubbleLists.Remove(bubble.m_listNode);
            if (space.m_groupType == BubbleGroupType.Group_Chain)
            {
                LeaveChain(space);
            }
            // The graphic outlives the container, which another cell may take at once.
            if (bubble.m_bubbleGraphic != null)
            {
                bubble.m_bubbleGraphic.m_cachedTr.SetParent(container.m_cachedTr.parent, true);
            }
            bubble.OnDetachFromBoard();
            if (space.m_groupType == BubbleGroupType.Group_Pattern)
            {
                foreach (var body in space.m_groupBody)
                {
                    ReleaseSpace(body);
                }
            }
            ReleaseSpace(space);
            m_visibilityManager.Recycle(container);
        }

        /// <summary>Chains the bubbles at the points, the first at the head; a chain falls as one.</summary>
        public void ChainBubbles(IList<HexPoint> points)
        {
            var head = m_gameLevel.m_levelData.GetItem(points[0]);
            head.m_groupType = BubbleGroupType.Group_Chain;
            for (int i = 1; i < points.Count; ++i)
            {
                var body = m_gameLevel.m_levelData.GetItem(points[i]);
                body.m_groupType = BubbleGroupType.Group_Chain;
                head.AddGroupBody(body);
            }
        }

        /// <summary>The bubble's whole chain is undone and each of its bubbles hangs, so they fall together.</summary>
        public void HangChainedBubble(BubbleEntity bubble)
        {
            var head = bubble.m_gridSpace.m_groupHead;
            var members = ListPool<BubbleEntity>.Get();
            members.Add(head.GetBubbleEntity());
            foreach (var body in head.m_groupBody)
            {
                members.Add(body.GetBubbleEntity());
                body.m_groupHead = null;
                body.m_groupType = BubbleGroupType.Single;
            }
            head.m_groupBody.Clear();
            head.m_groupType = BubbleGroupType.Single;
            bubble.m_hangIsProcessed = false;
            foreach (var member in members)
            {
                if (member.m_isAttachedToGrid && !member.m_hangIsProcessed)
                {
                    member.OnBubbleHang();
                }
            }
            ListPool<BubbleEntity>.Release(members);
        }

        public void TickBubbleFixedUpdate(float dt)
        {
            foreach (var container in m_visibilityManager.m_visibleGridSpaceUIList)
            {
                container.m_bubbleEntity.Tick(dt);
            }
        }

        private GridSpaceDef NewSpace(HexPoint point)
        {
            var space = m_spacePool.Get();
            space.Init();
            space.m_hexPoint = point;
            if (!m_gameLevel.m_levelData.gridList.SetCell(space.m_offsetPoint.x, point.Y, space))
            {
                Debug.LogError("Cell " + point + " is taken or off the board");
            }
            return space;
        }

        private void ReleaseSpace(GridSpaceDef space)
        {
            if (m_gameLevel.m_levelData.GetItem(space.m_hexPoint) == space)
            {
                m_gameLevel.m_levelData.gridList.RemoveCell(space.m_offsetPoint.x, space.m_hexPoint.Y);
            }
            m_spacePool.Release(space);
        }

        /// <summary>A chained cell leaves its chain; when the head leaves, its first body heads the rest.</summary>
        private static void LeaveChain(GridSpaceDef space)
        {
            var head = space.m_groupHead;
            if (head != space)
            {
                head.RemoveGroupBody(space);
                return;
            }
            var bodies = new List<GridSpaceDef>(space.m_groupBody);
            space.m_groupBody.Clear();
            foreach (var body in bodies)
            {
                body.m_groupHead = null;
            }
            for (int i = 1; i < bodies.Count; ++i)
            {
                bodies[0].AddGroupBody(bodies[i]);
            }
        }
    }
}
