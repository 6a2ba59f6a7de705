// Stand-in for DrawingPad.Scripts.FiniteStateMachine: states call the owner's <State>_OnEnter / _OnUpdate / _OnExit by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DrawingPad.Scripts
{
    public class FiniteStateMachine
    {
        private readonly string m_name;
        private readonly object m_owner;
        private readonly Dictionary<string, MethodInfo[]> m_states = new Dictionary<string, MethodInfo[]>();
        private MethodInfo[] m_current;

        // Without an owner the machine's own (derived) class holds the state methods.
        public FiniteStateMachine(string name, object owner)
        {
            m_name = name;
            m_owner = owner ?? this;
        }

        public void AddState(string state)
        {
            m_states[state] = new[] { Find(state + "_OnEnter"), Find(state + "_OnUpdate"), Find(state + "_OnExit") };
        }

        public void TriggerState(string state)
        {
            if (!m_states.TryGetValue(state, out var next))
            {
                throw new ArgumentException(m_name + ": unknown state " + state);
            }
            Call(m_current, 2);
            m_current = next;
            Call(m_current, 0);
        }

        public void Update()
        {
            Call(m_current, 1);
        }

        private MethodInfo Find(string method)
        {
            for (var t = m_owner.GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        private void Call(MethodInfo[] state, int phase)
        {
            state?[phase]?.Invoke(m_owner, null);
        }
    }
}
