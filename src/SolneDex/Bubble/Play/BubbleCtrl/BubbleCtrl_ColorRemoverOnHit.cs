/*
 * Counts down a color-remover bubble's hit points on hits from regular bubbles. When they run out,
 * it records the striking bubble's color and hands the bubble to the level's effect queue.
 */
using System;
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    /// <summary>
    /// 非彩球魔法弹，消除和该气泡相同颜色的气泡
    /// </summary>
    public class BubbleCtrl_ColorRemoverOnHit : MonoBehaviour
    {   
        private BubbleController  m_bubbleCtrl;

        void Start()
        {
            m_bubbleCtrl = GetComponent<BubbleController>();
            m_bubbleCtrl.m_onHitByPlayerBubbleEvent += OnHitByPlayerBubble;
        }
        
        void OnHitByPlayerBubble(BubbleEntity bubble, BubbleEntity targetBubble)
        {
            if(!bubble.m_isAlive)
            {
                return;
            }

            // 只有和普通气泡的碰撞才会触发消除逻辑
            if(targetBubble.m_bubbleType != BubbleType.Type.RegularBubble)
            {
                return;
            }

            // Non-regular targets have already returned, so they neither cost a hit point nor
            // trigger the effect.
            bubble.m_hitCount--;

            if(bubble.m_hitCount == 0)
            { 
                bubble.m_isMarkToDestroy = true;
                // Stores the striking bubble's color on the entity before queuing it, so whatever
                // processes the effect queue can read it from the bubble.
                bubble.m_starTargetBubbleColor = targetBubble.m_bubbleColor;

                // To be notice as regular bubble effect.
                bubble.m_effectTriggerSourceType = BubbleEffectTriggerSourceType.HitByShootingBubble;
                // The bubble is not destroyed here; it goes onto the level's shared effect queue.
                m_bubbleCtrl.m_gameLevel.m_gameContext.m_bubbleEffectQueue.Enqueue(bubble);
            } 
        }
    } 
}
