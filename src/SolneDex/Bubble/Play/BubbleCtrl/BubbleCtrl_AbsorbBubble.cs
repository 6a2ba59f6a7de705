/*
 * Spends one hit point of this bubble each time a player bubble hits it. The last hit marks the
 * bubble and destroys it on the next frame. Earlier hits pass both bubbles to the cached animation
 * manager to play the absorb animation.
 */
using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    public class BubbleCtrl_AbsorbBubble : MonoBehaviour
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

            bubble.m_hitCount--;

            if(bubble.m_hitCount == 0)
            { 
                bubble.m_isMarkToDestroy = true;
                StartCoroutine(DestroyBubble(bubble));
            }else
            { 
                this.FindObjectOfTypeInCache<BubbleAnimationManager>().ShowAbsorbBubbleAnimation(bubble , targetBubble);
            }
        }

        IEnumerator DestroyBubble(BubbleEntity bubble)
        {
            // Yielding null waits one frame, so DestroyBubble runs on the frame after the hit.
            yield return null;
            bubble.DestroyBubble();
        }
    } 
}
