/*
 * Counts down a bubble's hit points on each player-bubble hit. At zero it marks the bubble for
 * destruction and puts it on the level's effect queue, tagged as hit by a shooting bubble.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    /// <summary>
    /// 气泡碰撞触发效果
    /// </summary>
    public class BubbleCtrl_EffectOnHit : MonoBehaviour
    {
        private BubbleController m_bubbleCtrl;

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

            // Bubbles that are no longer alive have already returned, so they cost nothing.
            bubble.m_hitCount--;

            if(bubble.m_hitCount == 0)
            { 
                bubble.m_isMarkToDestroy = true;

                bubble.m_effectTriggerSourceType = BubbleEffectTriggerSourceType.HitByShootingBubble;

                m_bubbleCtrl.m_gameLevel.m_gameContext.m_bubbleEffectQueue.Enqueue(bubble);
            } 
        }
    }
}
