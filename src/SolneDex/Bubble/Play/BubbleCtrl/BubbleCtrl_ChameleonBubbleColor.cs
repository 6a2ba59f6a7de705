/*
 * Keeps a chameleon bubble's sprite matched to its color. On a color change or a repaint it looks
 * up that color's sprite in the cached GamePlayResource and sets it on the graphic's sprite
 * renderer.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    public class BubbleCtrl_ChameleonBubbleColor : MonoBehaviour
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
            // Uses the newColor argument rather than the stored color, and ignores withAnim, so
            // the sprite swaps at once.
            Sprite sprite = this.FindObjectOfTypeInCache<GamePlayResource>().GetColorSprite(newColor);


            graphic.m_spriteRender.sprite = sprite; 
        }

        void OnPaintBubble(BubbleEntity bubble)
        {
            var graphic = bubble.m_bubbleGraphic;
            
            Sprite sprite = this.FindObjectOfTypeInCache<GamePlayResource>().GetColorSprite(bubble.m_bubbleColor);

            graphic.m_spriteRender.sprite = sprite;
            // Painting also makes the renderer visible.
            graphic.m_spriteRender.enabled = true;
        }
    }
}
