/*
 * Draws a regular bubble with its color's sprite from GamePlayResource and repaints on every color
 * change. Bubbles carrying the Tint attribute are hidden by clearing and disabling their renderer.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    public class BubbleCtrl_RegularBubble : MonoBehaviour
    {
        private BubbleController m_bubbleCtl;

        void Start()
        {
            m_bubbleCtl = GetComponent<BubbleController>();
            m_bubbleCtl.m_onBubbleColorChangedEvent += OnChangeColor;
            m_bubbleCtl.m_onPaintBubbleEvent += OnPaintBubble;
        }

        void OnChangeColor(BubbleEntity bubble, BubbleColor.Color newColor, bool withAnim)
        {
            var graphic = bubble.m_bubbleGraphic;
            if(graphic == null)
            {
                return;
            }

            // Repaints from bubble.m_bubbleColor rather than newColor, so the sprite shows
            // whatever color the entity holds when the event is raised. withAnim is ignored.
            OnPaintBubble(bubble);
        }

        void OnPaintBubble(BubbleEntity bubble)
        {
            var graphic = bubble.m_bubbleGraphic;

            // 如果是等待开始的气泡，应隐藏
            if (bubble.HasAttr(BubbleAttrFlagType.Tint)) {
                graphic.m_spriteRender.sprite = null;
                graphic.m_spriteRender.enabled = false;
                return;
            }
            Sprite sprite = this.FindObjectOfTypeInCache<GamePlayResource>().GetColorSprite(bubble.m_bubbleColor);

            graphic.m_spriteRender.sprite = sprite;
            graphic.m_spriteRender.enabled = true;
        }
    }
}
