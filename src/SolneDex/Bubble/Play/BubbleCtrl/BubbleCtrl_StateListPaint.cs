/*
 * On each paint event, shows the sprite from m_states that matches the bubble's hit count.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    public class BubbleCtrl_StateListPaint : MonoBehaviour
    {
        private BubbleController m_bubbleCtl;
        public Sprite[] m_states;

        private void Start()
        {
            m_bubbleCtl = GetComponent<BubbleController>();
            m_bubbleCtl.m_onPaintBubbleEvent += OnPaintBubble;
        }

        private void OnPaintBubble(BubbleEntity bubble)
        {
            var bubbleGraphic = bubble.m_bubbleGraphic;

            bubbleGraphic.m_spriteRender.enabled = true;
            // The hit count is clamped to 1..Length: 0 shows the first sprite, and 5 with three
            // states shows m_states[2].
            var indx = Mathf.Clamp(bubble.m_hitCount, 1, m_states.Length);
            bubbleGraphic.m_spriteRender.sprite = m_states[indx - 1];
        }
    }
}
