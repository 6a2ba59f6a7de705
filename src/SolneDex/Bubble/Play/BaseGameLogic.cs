/*
 * Base for game logic components that run their work as a coroutine through a
 * TaskManager.TaskState. Start must run before StartLogic: it builds the task state, hooks OnStart
 * and OnFinish to it, and looks up the GameLevel. StartLogic stores the arguments, makes
 * LogicCoroutine the task's coroutine and starts it. When the task ends, OnFinish raises
 * m_onCutSceneFinishEvent with this instance.
 */
namespace SolneDex.Bubble.Play
{
    using System.Collections;
    using UnityEngine;

    public abstract class BaseGameLogic : MonoBehaviour
    {
        protected GameLevel m_gameLevel;
        protected Hashtable m_args;
        protected TaskManager.TaskState m_taskState;

        protected BaseGameLogic()
        {
        }

        protected virtual void Start()
        {
            m_taskState = new TaskManager.TaskState(null);
            m_taskState.OnStartEvent += OnStart;
            m_taskState.OnFinishedEvent += OnFinish;

            m_gameLevel = this.FindObjectOfTypeInCache<GameLevel>();
        }

        public bool IsRunning
        {
            get
            {
                return m_taskState.Running;
            }
        }

        public virtual void StartLogic(Hashtable args = null)
        {
            m_args = args;
            m_taskState.SetCoroutine(LogicCoroutine());
            m_taskState.Start();
        }

        protected virtual IEnumerator LogicCoroutine()
        {
            yield break;
        }

        protected virtual void OnStart()
        {
        }

        /// <summary>
        /// Subclasses that override this must call the base, or m_onCutSceneFinishEvent listeners
        /// are never told that the logic ended.
        /// </summary>
        protected virtual void OnFinish(bool manual)
        {
            if (m_onCutSceneFinishEvent != null)
            {
                m_onCutSceneFinishEvent(this);
            }
        }

        public event System.Action<BaseGameLogic> m_onCutSceneFinishEvent;
    }
}
