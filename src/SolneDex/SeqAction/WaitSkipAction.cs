/*
 * Never completes by itself; it ends only when a skip is requested or a timeout is set.
 */
using UnityEngine;

namespace SolneDex.SeqAction
{
    public class WaitSkipAction : BaseSequenceAction
    {
        public override void Init(SequenceActionManager am)
        {
            base.Init(am);

            m_isSkipable = true;
        }
    }
}
