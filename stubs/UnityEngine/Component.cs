// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: Unity's messages found by reflection, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            gameObject.SendMessage(methodName, value);
        }
    }

    public partial class Behaviour : Component
    {
        private bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.m_awoken)
                {
                    if (value)
                    {
                        mb.Enable();
                    }
                    else
                    {
                        mb.Deactivate();
                    }
                }
            }
        }

        internal void SetEnabledSilently(bool value)
        {
            m_enabled = value;
        }

        public bool isActiveAndEnabled { get { return m_enabled && gameObject.activeInHierarchy; } }
    }

    public partial class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        internal bool m_awoken;
        internal bool m_started;
        internal bool m_onEnableCalled;

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!s_methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Any method of the name with at most one parameter matches; Unity rejects
                        // a parameter on messages such as Awake, Start or Update with a script
                        // error.
                        if (mi.Name == name && mi.GetParameters().Length <= 1)
                        {
                            m = mi;
                            break;
                        }
                    }
                }
                s_methods[(type, name)] = m;
            }
            return m;
        }

        internal bool HasMessage(string name)
        {
            return FindMethod(GetType(), name) != null;
        }

        internal object Invoke(string name, object arg = null)
        {
            var m = FindMethod(GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(this, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                EngineHost.ReportException(e.InnerException);
                return null;
            }
        }

        internal void Awaken()
        {
            if (!m_awoken && !m_destroyed)
            {
                m_awoken = true;
                Invoke("Awake");
            }
            if (enabled && gameObject.activeInHierarchy)
            {
                Enable();
            }
        }

        internal void Enable()
        {
            if (!m_onEnableCalled && !m_destroyed)
            {
                m_onEnableCalled = true;
                Invoke("OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (m_onEnableCalled)
            {
                m_onEnableCalled = false;
                Invoke("OnDisable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Invoke(methodName));
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutine.Stop(this, routine, null);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutine.Stop(this, null, routine);
        }

        public void StopAllCoroutines()
        {
            Coroutine.Stop(this, null, null);
        }
    }
}
