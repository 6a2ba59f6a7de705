/*
 * Asks for a hang check and a level scroll after one second, but only if the magic bubble's entity
 * is still attached and visible.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    using Audio;
    public class LMKillAction : LevelModifyAction
    {
        private BubbleGraphic magicBubble;
        private bool doFindHang = false;

        public override string ActionName
        {
            get
            {
                return GetType().Name;
            }
        }
        #region Operations

        public override void DoAction()
        {
            // A bubble that is no longer attached or visible ends the action with no requests;
            // IsSuccess stays true from OnStart.
            if (!magicBubble.m_bubbleEntity.IsAttachedAndVisible)
            {
                return;
            }
            levelModifyManager.RequestUpdateHangBubble(1f);
            levelModifyManager.RequestUpdateLevelScroll(1f);
        }

        public static LMKillAction Create(BubbleGraphic magicBubble)
        {
            var action = new LMKillAction();
            action.magicBubble = magicBubble;
            return action;
        }
        #endregion
    }
}
