/*
 * Holds whether a game is running and its current result. m_isPlayingState is true only in
 * Running.
 */
using System;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>Whether the game runs, and its result.</summary>
    public class GameState : MonoBehaviour
    {
        public enum State
        {
            None,
            Running,
        }

        public State m_state { get; private set; }
        public GameResultType m_resultType { get; private set; }
        public bool m_isPlayingState { get { return m_state == State.Running; } }

        /// <summary>The last result, then the new one.</summary>
        public event Action<GameResultType, GameResultType> m_resultTypeChangedEvent;

        public void ChangeState(State state)
        {
            m_state = state;
        }

        /// <summary>
        /// Notifies handlers on every call, even when the new result equals the current one.
        /// </summary>
        public void ChangeResultType(GameResultType type)
        {
            // The old value is saved before it is overwritten.
            var last = m_resultType;
            m_resultType = type;
            if (m_resultTypeChangedEvent != null)
            {
                m_resultTypeChangedEvent(last, type);
            }
        }
    }
}
