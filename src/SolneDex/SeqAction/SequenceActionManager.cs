/*
 * Runs its queued actions in insertion order, each as a nested coroutine that must finish before
 * the next starts, then raises m_eventOnComplete. RunningActionIndex is -1 while idle and the
 * index of the current action while running.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace SolneDex.SeqAction
{
    /// <summary>
    /// Sequence action manager.
    /// Store all actions in waiting list, and execute them one by one.
    /// </summary>
    public class SequenceActionManager : MonoBehaviour
    {
        List<BaseSequenceAction> _actionList = new List<BaseSequenceAction>();

        public int RunningActionIndex {get; protected set;}
        public BaseSequenceAction RunningAction
        {
            get
            {
                if (RunningActionIndex != -1)
                {
                    return _actionList[RunningActionIndex];
                }
                else
                {
                    return null;
                }
            }
        }

        public event Action m_eventOnComplete;

        #region use by unity
        void Awake()
        {
            // Reset here also drops any m_eventOnComplete subscribers added before Awake ran.
            Reset();
        }
        #endregion

        public void Reset()
        {
            RunningActionIndex = -1;
            m_eventOnComplete = null;
            _actionList.Clear();
        }

        #region public Api
        /// <summary>
        /// Adds the action.
        /// Note registed action cannot run duplicate. and it must in waiting state
        /// </summary>
        /// <param name="action">Action.</param>
        public void AddAction(BaseSequenceAction action)
        {
            // An action is accepted only once and only if it was never initialised, so an instance
            // cannot be added twice or to a second manager. A rejected action only logs an error.
            if (_actionList.Contains(action) || action.m_isInit)
            {
                Debug.LogError("error");
                return;
            }

            action.Init(this);
            _actionList.Add(action);
        }

        /// <summary>
        /// A call made while a run is in progress is ignored. The list is not cleared after a run,
        /// so calling again replays every action from the first.
        /// </summary>
        public void RunActions()
        {
            //start run actions from waiting state
            if (RunningActionIndex == -1)
            {
                StartCoroutine(_runAction());
            }
        }
        #endregion

        IEnumerator _runAction()
        {
            // Count is read on every pass, so actions added during a run are also executed.
            for (int i = 0; i < _actionList.Count; ++i)
            {
                RunningActionIndex = i;
                var action = _actionList[i];

                yield return StartCoroutine(action.RunWraper());
            }
            
            if (m_eventOnComplete != null)
            {
                m_eventOnComplete();
            }

            // The index is reset only after the completion event, so handlers still see the last
            // action as running.
            RunningActionIndex = -1;

            yield break;
        }
    }
}
