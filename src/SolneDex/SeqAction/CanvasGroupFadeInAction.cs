/*
 * Fades a CanvasGroup from 0 to 1 over m_duration with DOTween, and the tween's completion marks
 * the action complete. OnComplete forces full opacity and kills the tween, so a skip or timeout
 * still ends fully visible.
 */
using UnityEngine;
using DG.Tweening;

namespace SolneDex.SeqAction
{
    public class CanvasGroupFadeInAction : BaseSequenceAction
    {
        public CanvasGroup m_canvasGroup;

        public float m_duration;
        
        protected override void OnUpdate (float dt)
        {
            base.OnUpdate (dt);
        }

        private void AnimComplete()
        {
            m_isComplete = true;
        }

        protected override void OnStart()
        {
            m_canvasGroup.alpha = 0f;
            
            m_canvasGroup.DOFade(1, m_duration).OnComplete(AnimComplete);

            base.OnStart();
        }

        protected override void OnComplete()
        {
            m_canvasGroup.alpha = 1;

            m_canvasGroup.DOKill(false);

            base.OnComplete();
        }
    }
}
