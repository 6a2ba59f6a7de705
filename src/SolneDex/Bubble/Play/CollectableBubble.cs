/*
 * When collected, the bubble's rigidbody is made kinematic and the cached BubbleAnimationManager
 * plays the collected animation with no delay.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class CollectableBubble : MonoBehaviour, ICollectable
    {
        public void OnCollected()
        {
            var bubble = GetComponent<BubbleGraphic>().m_bubbleEntity;
            bubble.m_bubbleGraphic.m_rigidbody2D.isKinematic = true;
            var animationManager = this.FindObjectOfTypeInCache<BubbleAnimationManager>();
            animationManager.ShowCollectedAnimation(bubble, 0f);
        }
    }
}
