using System;
using System.Collections;
using UnityEngine;

namespace SolneDex
{
    /// <summary>Runs coroutines as tasks that say when they start and finish, on one object of the scene.</summary>
    public class TaskManager : MonoBehaviour
    {
        private static TaskManager s_instance;

        private static TaskManager Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new GameObject("TaskManager").AddComponent<TaskManager>();
                }
                return s_instance;
            }
        }

        /// <summary>A coroutine run as a task; Running while it goes, OnFinishedEvent(false) when it ends by itself.</summary>
        public class TaskState
        {
            private IEnumerator m_coroutine;

            public bool Running { get; private set; }

            public event Action OnStartEvent;
            public event Action<bool> OnFinishedEvent;

            public TaskState(IEnumerator coroutine)
            {
                m_coroutine = coroutine;
            }

            public void SetCoroutine(IEnumerator coroutine)
            {
                m_coroutine = coroutine;
            }

            public void Start()
            {
                Running = true;
                if (OnStartEvent != null)
                {
                    OnStartEvent();
                }
                Instance.StartCoroutine(Wrapper(m_coroutine));
            }

            // A new Start replaces the coroutine, so only the current one's end finishes the task.
            private IEnumerator Wrapper(IEnumerator coroutine)
            {
                yield return coroutine;
                if (coroutine == m_coroutine)
                {
                    Running = false;
                    if (OnFinishedEvent != null)
                    {
                        OnFinishedEvent(false);
                    }
                }
            }
        }
    }
}
