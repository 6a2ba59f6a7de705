/*
 * Level action with no behaviour of its own beyond reporting its class name.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class BubbleLavaAction : LevelModifyAction
    {
        public override string ActionName
        {
            get
            {
                return GetType().Name;
            }
        }
    }
}
