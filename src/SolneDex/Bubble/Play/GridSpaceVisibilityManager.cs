using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Hands out and takes back the board cells' containers, and keeps track of the cells in view:
    /// a cell whose centre is inside m_visibleRect (world) gets its bubble's graphic, and loses it
    /// when it leaves. A bubble that is still attaching stays in view until it settles.
    /// </summary>
    public class GridSpaceVisibilityManager : CachedMonoBehavior<GridSpaceVisibilityManager>
    {
        public Rect m_visibleRect;
        public LinkedList<GridSpaceContainer> m_visibleGridSpaceUIList { get; private set; }
        private readonly Stack<GridSpaceContainer> m_freeContainers = new Stack<GridSpaceContainer>();
        private GameLevel m_gameLevel;

        private void Awake()
        {
            m_visibleGridSpaceUIList = new LinkedList<GridSpaceContainer>();
            m_gameLevel = this.FindObjectOfTypeInCache<GameLevel>();
        }

        public GridSpaceContainer GetContainer()
        {
            var container = m_freeContainers.Count > 0
                ? m_freeContainers.Pop()
                : new GameObject("GridSpace", typeof(BubbleAnchor), typeof(GridSpaceContainer)).GetComponent<GridSpaceContainer>();
            container.m_cachedTr.SetParent(this.FindObjectOfTypeInCache<GameEnv>().bubblesObjectTr, false);
            container.gameObject.SetActive(true);
            container.m_bubbleAnchor.enabled = true;
            return container;
        }

        public void Recycle(GridSpaceContainer container)
        {
            if (container.m_isVisible)
            {
                m_visibleGridSpaceUIList.Remove(container);
                container.m_isVisible = false;
            }
            container.m_gridSpace = null;
            container.m_bubbleEntity = null;
            container.gameObject.SetActive(false);
            m_freeContainers.Push(container);
        }

        public bool IsPointVisible(HexPoint point)
        {
            var board = this.FindObjectOfTypeInCache<GameEnv>().bubblesObjectTr;
            return m_visibleRect.Contains(board.TransformPoint(m_gameLevel.HexPointToLocal(point)));
        }

        public void UpdateVisibility()
        {
            foreach (var bubble in m_gameLevel.m_bubbleLists)
            {
                UpdateGridSpaceUIVisibility(bubble.m_gridSpaceUI);
            }
        }

        public void UpdateGridSpaceUIVisibility(GridSpaceContainer container)
        {
            var bubble = container.m_bubbleEntity;
            bool visible = bubble.m_isAttachingPlayerBubble || IsPointVisible(container.m_gridSpace.m_hexPoint);
            // A bubble marked to destroy keeps its graphic (or its lack of one) until it is gone.
            if (visible == container.m_isVisible || bubble.m_isMarkToDestroy)
            {
                return;
            }
            container.m_isVisible = visible;
            if (visible)
            {
                m_visibleGridSpaceUIList.AddLast(container);
                bubble.CreateBubbleUI();
                bubble.OnAttachedAndVisiblityBecameVisible();
            }
            else
            {
                m_visibleGridSpaceUIList.Remove(container);
                bubble.OnAttachedAndVisibilityBecameInvisible();
                bubble.RemoveBubbleUI();
            }
        }
    }
}
