/*
 * Base for steps that a SequenceActionManager runs one after another. The manager calls Init when
 * the action is added, which resets the flags and timers. RunWraper then runs as a coroutine: it
 * calls OnStart, then OnUpdate every frame until a subclass sets m_isComplete, a skip is requested
 * or the timeout passes, and finally OnComplete.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace SolneDex.SeqAction
{
    /// <summary>
    /// Abstract action base class.
    /// All sequence action must inherit from BaseSequenceAction.
    /// </summary>
    public abstract class BaseSequenceAction
    {
        protected bool _isSkipRequest;
        
        public bool m_isComplete {get; protected set;}
        public bool m_isInit {get; protected set;}
        public bool m_isSkipable {get; set;}

        /// <summary>
        /// Writes are ignored while m_isSkipable is false, so an unskippable action cannot be
        /// skipped; Init sets it to true.
        /// </summary>
        public bool IsSkipRequest
        {
            get
            {
                return _isSkipRequest;
            }
            set
            {
                if (m_isSkipable)
                {
                    _isSkipRequest = value;
                }
            }
        }

        public float m_timeOutDuration {get; set;}
        public float m_elapsedTime {get; protected set;}

        public SequenceActionManager m_actionManager {get; protected set;}

        public event Action m_eventOnStart;
        public event Action m_eventOnComplete;
        
        /// <summary>
        /// Init the specified am.
        /// </summary>
        /// <param name="am">Am.</param>
        public virtual void Init(SequenceActionManager am)
        {
            m_actionManager = am;

            m_isInit = true;

            _isSkipRequest = false;

            m_timeOutDuration = 0f;
            m_elapsedTime = 0f;

            m_isSkipable = true;
        }

        protected virtual void OnStart()
        {
            if (m_eventOnStart != null)
            {
                m_eventOnStart();
            }
        }

        protected virtual void OnUpdate(float dt)
        {
            //dummy
        }

        protected virtual void OnComplete()
        {
            if (m_eventOnComplete != null)
            {
                m_eventOnComplete();
            }
        }

        public IEnumerator RunWraper()
        {
            OnStart();

            // The condition is checked before the first update, so an action that is already
            // complete or skipped gets no OnUpdate.
            while (!m_isComplete && !IsSkipRequest)
            {
                OnUpdate(Time.deltaTime);
                
                m_elapsedTime += Time.deltaTime;

                // A timeout of 0 means none; any other value, negative included, ends the loop
                // once the elapsed time exceeds it.
                if (m_timeOutDuration != 0f && m_elapsedTime > m_timeOutDuration)
                {
                    m_isComplete = true;
                    break;
                }

                yield return null;
            }

            // A positive timeout is also a minimum length. With a 2-second timeout, an action that
            // completes after 0.5 seconds waits 1.5 seconds more before OnComplete; a skip
            // bypasses this wait.
            if (!IsSkipRequest && m_timeOutDuration > 0f && m_elapsedTime < m_timeOutDuration)
            {
                yield return new WaitForSeconds(m_timeOutDuration - m_elapsedTime);
            }

            OnComplete();

            yield break;
        }
    }
}
