/*
 * Switches a bubble to its ice look. For a regular bubble it hides the main sprite and shows the
 * factory resource's ice sprite on the cover renderer; other bubble types are left unchanged.
 */
using UnityEngine;
using SolneDex.Bubble.Play;

namespace SolneDex.Bubble.Play.UI
{
    public static class BubblePainter
    {
        public static void PaintIce(BubbleEntity bubble)
        {
            var bubbleFactory = CachedMonoBehavior<BubbleFactory>.Instance;
            var graphic = bubble.m_bubbleGraphic;

            var bubbleType = bubble.m_bubbleType;
            switch (bubbleType)
            {
                case BubbleType.Type.RegularBubble:
                    graphic.m_spriteRender.enabled = false;
                    graphic.m_iceOrCoverSpriteRender.sprite = bubbleFactory.m_resource.m_iceBubbleSprite;
                    graphic.m_iceOrCoverSpriteRender.enabled = true;
                    break;
            }
        }
    }
}
