/*
 * Starts and stops a bubble's idle animation by enabling or disabling the Animator on its graphic
 * when the controller raises its play and stop events.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    public class BubbleCtrl_Animation_Animator : MonoBehaviour
    {
        private BubbleController m_bubbleCtrl;
        /// <summary>
        /// Playback speed applied each time the idle animation starts; 1 means normal speed.
        /// </summary>
        public float m_speed = 1f;

        void Start()
        {
            m_bubbleCtrl = GetComponent<BubbleController>();
            m_bubbleCtrl.m_ctlPlayIdleAnimationEvent += PlayIdleAnimation;
            m_bubbleCtrl.m_ctlStopIdleAnimationEvent += StopIdleAnimation;
        }

        void PlayIdleAnimation(BubbleEntity bubble)
        {   
            var animator = bubble.m_bubbleGraphic.m_animator;
            animator.speed = m_speed;
            animator.enabled = true;
        }

        void StopIdleAnimation(BubbleEntity bubble)
        {
            var animator = bubble.m_bubbleGraphic.m_animator;
            // A disabled Animator stops updating, so the graphic keeps its current pose.
            animator.enabled = false;
        }
    }
}
