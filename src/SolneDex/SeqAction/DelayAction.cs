/*
 * Ends after m_delay seconds by counting the field itself down each frame; a value of zero or less
 * ends on the first update.
 */
using UnityEngine;

namespace SolneDex.SeqAction
{
    public class DelayAction : BaseSequenceAction
    {
        public float m_delay;
        
        protected override void OnUpdate (float dt)
        {
            m_delay -= dt;

            if (m_delay <= 0f)
            {
                m_isComplete = true;
            }
        }
    }
}
