using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Counts the player's shots that match in a row; from m_superModeCombo of them on, the game
    /// is in super mode until a shot matches nothing. Each change raises GameEvent.m_onSuperModeEvent.
    /// </summary>
    public class ComboTracker : MonoBehaviour
    {
        public int m_superModeCombo = 3;

        public int m_comboCount { get; private set; }
        public bool m_isSuperMode { get; private set; }

        private void Start()
        {
            GameEvent.m_onPlayerBubbleMatchWithResultEvent += OnMatchResult;
        }

        private void OnDestroy()
        {
            GameEvent.m_onPlayerBubbleMatchWithResultEvent -= OnMatchResult;
        }

        public void Init()
        {
            SetCombo(0);
        }

        // A bubble that set off its own effect neither counts nor breaks the combo.
        private void OnMatchResult(BubbleEntity bubble, PlayerBubbleMatchResult result)
        {
            if (result != PlayerBubbleMatchResult.TriggerEffect)
            {
                SetCombo(result == PlayerBubbleMatchResult.Match ? m_comboCount + 1 : 0);
            }
        }

        private void SetCombo(int count)
        {
            bool last = m_isSuperMode;
            bool changed = count != m_comboCount;
            m_comboCount = count;
            m_isSuperMode = count >= m_superModeCombo;
            if (changed || last != m_isSuperMode)
            {
                GameEvent.OnSuperMode(m_isSuperMode, last, count);
            }
        }
    }
}
