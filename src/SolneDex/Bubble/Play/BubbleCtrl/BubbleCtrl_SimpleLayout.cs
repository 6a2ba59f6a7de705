/*
 * On each layout event, the bubble's root graphic is scaled uniformly so its sprite fits a square
 * m_gridSize cells wide. The aspect ratio and the existing z scale are kept.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    // This class allows the bubble sprite to be resized and fit with the game grid.
    public class BubbleCtrl_SimpleLayout : MonoBehaviour
    {
        private BubbleController m_bubbleCtl;
        public int m_gridSize = 1;

        private void Start()
        {
            m_bubbleCtl = GetComponent<BubbleController>();
            m_bubbleCtl.m_onLayoutBubbleEvent += OnLayoutBubble;
        }

        private void OnLayoutBubble(BubbleEntity bubble)
        {
            var bubbleGraphic = bubble.m_bubbleGraphic;

            // Unity's bool check on a Sprite is false when none is assigned, so the ice or cover
            // sprite's bounds are used instead.
            var spriteBounds = bubbleGraphic.m_spriteRender.sprite ? bubbleGraphic.m_spriteRender.sprite.bounds : // Render state sprite
                                bubbleGraphic.m_iceOrCoverSpriteRender.sprite.bounds;                              // Render ice sprite

            // Gives the cell diameter times the grid size: a radius of 0.5 with m_gridSize 2 gives
            // 2 units.
            var gridRadius = m_bubbleCtl.m_gameLevel.m_bubbleCellRadius * 2 * m_gridSize;

            var xScale = gridRadius / spriteBounds.size.x;
            var yScale = gridRadius / spriteBounds.size.y;
            // Taking the smaller ratio fits the longer side. A 2x1 sprite in 2 units gives xScale
            // 1 and yScale 2, so the scale is 1 and the width fits exactly.
            var scale = Mathf.Min(xScale, yScale);

            bubbleGraphic.m_rootObjectTr.localScale = new Vector3(scale,
                                                                  scale,
                                                                  bubbleGraphic.m_rootObjectTr.localScale.z);
        }
    }
}
