/*
 * Each player-bubble hit removes one hit point and repaints, so the graphic can reflect the new
 * count. The final hit marks the bubble and destroys it a frame later.
 */
using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    /// <summary>
    /// 被碰撞后，耐久减少。绘制方式改变。
    /// </summary>
    public class BubbleCtrl_ReduceHitPointOnHit : MonoBehaviour
    {

        private BubbleController m_bubbleCtl;
        
        void Start()
        {
            m_bubbleCtl = GetComponent<BubbleController>();
            m_bubbleCtl.m_onHitByPlayerBubbleEvent += OnHitByPlayerBubble;
        }

        void  OnHitByPlayerBubble(BubbleEntity bubble, BubbleEntity targetBubble)
        {
            if(!bubble.m_isAlive)
            {
                return;
            }

            bubble.m_hitCount--;
            // The repaint happens before the zero check, so the last hit also paints once before
            // destruction.
            bubble.PaintBubble();
            if(bubble.m_hitCount == 0)
            { 
                bubble.m_isMarkToDestroy = true;
                StartCoroutine(DestroyBubble(bubble));
            }
        }

        IEnumerator DestroyBubble(BubbleEntity bubble)
        {
            yield return null;
            bubble.DestroyBubble();
        }
    }
}
