/*
 * Removes one hit point whenever a neighboring bubble is removed, then repaints. On the last point
 * it marks the bubble and destroys it on the next frame.
 */
using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    /// <summary>
    /// 被邻居消除后，耐久减少，绘制方式改变。
    /// </summary>
    public class BubbleCtrl_ReduceHitPointOnRemoveNeighbour : MonoBehaviour
    {
        private BubbleController m_bubbleCtl;

        void Start()
        {
            m_bubbleCtl = GetComponent<BubbleController>();
            m_bubbleCtl.m_onNeighborBubbleRemovedEvent += OnRemoveNeighborBubble;
        }

        void OnRemoveNeighborBubble(BubbleEntity bubble, BubbleEntity nbBubble)
        {
            // 两个气泡相邻，彼此都不消除，仅作移除绘制的更新，
            // 该点有可能导致重复触发OnNeingbourBubbleRemove事件，需要防止双重扣减hitCount.
            if(bubble.m_lastRemoveNeighbourFrameCount == Time.frameCount)
            {
                // The guard compares the bubble's stored frame number with Time.frameCount, so a
                // second notice in the same frame returns before hitCount changes. This handler
                // never writes that field itself.
                return ;
            }
  
            if(!bubble.m_isAlive)
            {
                return;
            }
 
            bubble.m_hitCount--;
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
