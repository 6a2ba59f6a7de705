// Stand-in for UnityEngine.Events: events whose listeners are added at run time (and so are not copied by Instantiate).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        /// <summary>
        /// This stub keeps only listeners added at run time. Unlike Unity, it has no persistent
        /// calls set in the Inspector, and it has no RemoveListener or RemoveAllListeners.
        /// </summary>
        private readonly List<TAction> m_listeners = new List<TAction>();

        public void AddListener(TAction call)
        {
            m_listeners.Add(call);
        }

        protected List<TAction> Listeners()
        {
            return new List<TAction>(m_listeners);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            foreach (var l in Listeners())
            {
                l();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (var l in Listeners())
            {
                l(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var l in Listeners())
            {
                l(arg0, arg1);
            }
        }
    }
}
