/*
 * Reveals m_content one character at a time in a UI Text, carrying the fractional count of typed
 * characters over between frames. OnComplete writes the full content, so a skip or timeout still
 * shows all of it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.SeqAction
{
    public class TextTypeWriteEffectAction : BaseSequenceAction
    {
        public Text m_text;
        public float m_speed;
        
        public string m_content;

        private int _curIndex;
        private float _typedCount;

        protected override void OnStart ()
        {
            m_text.enabled = true;
            m_text.text = string.Empty;

            _curIndex = 0;
            _typedCount = 0f;

            base.OnStart ();
        }
        
        protected override void OnUpdate (float dt)
        {
            if (_curIndex < m_content.Length)
            {
                // m_speed characters are typed a second, whatever the frame rate.
                _typedCount += dt * m_speed;
                // Example: with m_speed 20, a 0.1-second frame raises the count by 2 and appends
                // two characters, while a 0.03-second frame adds only 0.6.
                while (_curIndex < m_content.Length && _curIndex < (int)_typedCount)
                {
                    m_text.text += m_content[_curIndex++];
                }
            }
            else
            {
                // Completion is set on the frame after the last character is typed.
                m_isComplete = true;
            }
        }

        protected override void OnComplete ()
        {
            m_text.text = m_content;

            base.OnComplete ();
        }
    }
}
