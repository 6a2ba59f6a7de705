/*
 * Play picks the settings set by direction, kills any tween still running, raises the start event,
 * then either snaps the scale and completes at once or tweens it with DOTween and completes when
 * the tween ends.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace SolneDex.UI
{
    public static partial class InOut
    {
        /// <summary>
        /// A popup's in and out animation: it scales up from nothing or down to nothing over the
        /// set's duration, and raises the set's start and complete events.
        /// </summary>
        public class UIInOutAnimation : MonoBehaviour
        {
            [Serializable]
            public class InOutAnimationSetInfo
            {
                public UIAnimationType m_type;
                public float m_duration = 0.3f;
                public UnityEvent<InOutAnimationSetInfo, bool> m_onAnimtionStartEvent = new UnityEvent<InOutAnimationSetInfo, bool>();
                public UnityEvent<InOutAnimationSetInfo, bool> m_onAnimtionCompleteEvent = new UnityEvent<InOutAnimationSetInfo, bool>();
            }

            public InOutAnimationSetInfo m_in = new InOutAnimationSetInfo { m_type = UIAnimationType.In };
            public InOutAnimationSetInfo m_out = new InOutAnimationSetInfo { m_type = UIAnimationType.Out };

            public InOutAnimationSetInfo GetAnimationSet(UIAnimationType type)
            {
                return type == UIAnimationType.In ? m_in : m_out;
            }

            /// <summary>A new play stops the one still running, whose completion then never comes.</summary>
            public void Play(UIAnimationType type, bool instant, Action onComplete)
            {
                InOutAnimationSetInfo set = GetAnimationSet(type);
                float end = type == UIAnimationType.In ? 1f : 0f;
                // This must come before the scale is set, or the old tween would overwrite that
                // scale on its next update.
                transform.DOKill();
                set.m_onAnimtionStartEvent.Invoke(set, instant);
                TweenCallback complete = () =>
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    // The caller's callback runs before the set's complete event, so the popup
                    // that UIManager hides is already disabled when listeners hear of it.
                    set.m_onAnimtionCompleteEvent.Invoke(set, instant);
                };
                // A zero or negative duration counts as instant, and then the start and complete
                // events both fire within this call.
                if (instant || set.m_duration <= 0f)
                {
                    transform.localScale = Vector3.one * end;
                    complete();
                    return;
                }
                // The tween starts from the opposite end, so an In always grows from 0, even from
                // a popup that was half shrunk.
                transform.localScale = Vector3.one * (1f - end);
                transform.DOScale(end, set.m_duration).OnComplete(complete);
            }
        }
    }
}
