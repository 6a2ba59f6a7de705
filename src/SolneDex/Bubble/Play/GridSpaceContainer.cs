using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The object of a taken board cell: it stands at the cell (m_visualPosition on the board) and
    /// holds the bubble's graphic at m_offsetPosition; m_isVisible while the cell is in view.
    /// </summary>
    public class GridSpaceContainer : RecyclableGameObject
    {
        public GridSpaceDef m_gridSpace;
        public BubbleEntity m_bubbleEntity;
        public Vector3 m_visualPosition;
        public Vector3 m_offsetPosition;
        public bool m_isVisible;
        public BubbleAnchor m_bubbleAnchor { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            m_bubbleAnchor = GetComponent<BubbleAnchor>();
        }
    }
}
