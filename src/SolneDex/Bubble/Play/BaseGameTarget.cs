/*
 * Base for a level goal component: subclasses report their TargetType and track progress through
 * the max and current collection counters, and each setter stores the value before raising its
 * change event so listeners such as a progress display can update. SetupTarget announces the
 * target through GameEvent. OnTargetAcquired raises the completion event at most once, because it
 * sets the acquired flag before firing and returns early on any later call.
 */
using System;
using DG.Tweening;
using SolneDex.Bubble.Play;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public abstract class BaseGameTarget : MonoBehaviour
    {
        protected GamePlayScene m_playScene;

        protected GameMode m_gameMode;

        public abstract TargetType m_type { get; }

        public event Action m_onTargetCompleteEvent;

        public virtual bool m_isTargetAcquired { get; protected set; }

        public event Action<int> m_onMaxCollectionCountChangeEvent;

        public event Action<int> m_onCurCollectionCountChangeEvent;


        public int m_maxCollectionCount { get; protected set; }

        public void SetMaxCollectionCount(int count)
        {
            // The value is stored before the event fires, so a handler that reads
            // m_maxCollectionCount sees the new number.
            m_maxCollectionCount = count;
            if (m_onMaxCollectionCountChangeEvent != null)
            {
                m_onMaxCollectionCountChangeEvent(count);
            }
        }


        public int m_curCollectionCount { get; protected set; }

        public void SetCurCollectionCount(int count)
        {
            m_curCollectionCount = count;
            if (m_onCurCollectionCountChangeEvent != null)
            {
                m_onCurCollectionCountChangeEvent(count);
            }
        }

        #region Callback

        protected virtual void Start()
        {
            // The scene reference is set in Start, so it is null until this component has started;
            // subclasses that override Start must call the base.
            m_playScene = GamePlayScene.Instance;
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void SetupTarget()
        {
            GameEvent.OnGameTargetSetup(this);
        }

        protected void OnTargetAcquired()
        {
            if (m_isTargetAcquired)
            {
                return;
            }
            m_isTargetAcquired = true;
            if (m_onTargetCompleteEvent != null)
            {
                m_onTargetCompleteEvent.Invoke();
            }
        }

        public virtual void OnCollectTarget()
        {
        }

        #endregion Callback
    }
}
