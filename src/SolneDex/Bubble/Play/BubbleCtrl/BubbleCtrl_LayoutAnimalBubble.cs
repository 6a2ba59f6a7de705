/*
 * Scales an animal bubble's graphic so its sprite fits inside one cell. The smaller of the two
 * axis ratios against the cell diameter is applied to X and Y, which keeps the aspect ratio and
 * leaves Z alone.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    /// <summary>
    /// 布局动物泡泡
    /// 找到该类型所建议的Sprite的最小边，动态缩放绘制出来的部分至 格子大 能放下的尺寸
    /// </summary>
    public class BubbleCtrl_LayoutAnimalBubble : MonoBehaviour
    {
        private BubbleController m_bubbleCtl;
        
        public int m_gridSize;

        void Start()
        {
            m_bubbleCtl = GetComponent<BubbleController>();
            m_bubbleCtl.m_onLayoutBubbleEvent += OnLayoutBubble;
        }

        void OnLayoutBubble(BubbleEntity bubble)
        {
            var graphic = bubble.m_bubbleGraphic;

            var bound = graphic.m_spriteRender.sprite.bounds;
            var rectSize = m_bubbleCtl.m_gameLevel.m_bubbleCellRadius * 2f;
            var xScale = rectSize / bound.size.x;
            var yScale = rectSize / bound.size.y;
            // Example: a cell radius of 0.5 gives a diameter of 1. A 2 by 4 sprite then gives
            // ratios of 0.5 and 0.25, so 0.25 is used and the sprite becomes 0.5 by 1.
            var finalScale = Mathf.Min(xScale, yScale);
            graphic.m_rootObjectTr.localScale = new Vector3(finalScale, finalScale, graphic.m_rootObjectTr.localScale.z);
        }
    }
}
