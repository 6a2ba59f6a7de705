/*
 * Runs the same countdown as the hit handler, but on a player bubble attaching next to this
 * bubble. The attach that empties its hit points queues the bubble for its effect.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    public class BubbleCtrl_EffectOnPlayerBubbleAttached : MonoBehaviour
    {
        private BubbleController m_bubbleCtrl;

        void Start()
        {
            m_bubbleCtrl = GetComponent<BubbleController>();
            m_bubbleCtrl.m_onPlayerBubbleAttachedEvent += OnAttachedByPlayerBubble;
        }

        void OnAttachedByPlayerBubble(BubbleEntity bubble, BubbleEntity targetBubble)
        {
            if(!bubble.m_isAlive)
            {
                return;
            }

            bubble.m_hitCount--;

            // For example, with m_hitCount at 2, the first attach leaves 1 and the second queues
            // the bubble.
            if(bubble.m_hitCount == 0)
            { 
                bubble.m_isMarkToDestroy = true;

                bubble.m_effectTriggerSourceType = BubbleEffectTriggerSourceType.HitByShootingBubble;

                m_bubbleCtrl.m_gameLevel.m_gameContext.m_bubbleEffectQueue.Enqueue(bubble);
            } 
        }
    }
}
