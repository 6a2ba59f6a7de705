/*
 * Finds bubbles through the bubble finder's FindBubbleCanbeLava search, starting from one attached
 * bubble, and when any match, asks the manager for a hang check and a level scroll one second
 * later. The pooled match list lives from DoAction until OnComplete. That keeps it readable by
 * OnPreMatchEvent handlers and by success or failure callbacks, which the manager runs in between.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    class LMIceAction : LevelModifyAction
    {
        public int MatchRequiredNum;
        public List<BubbleEntity> matchList;
        BubbleEntity m_bubbleLogic;
        /// <summary>
        /// The private constructor means instances come from Create; the default of 3 required
        /// matches is then replaced by Create's count.
        /// </summary>
        private LMIceAction()
        {
            MatchRequiredNum = 3;
        }

        public override string ActionName
        {
            get
            {
                return GetType().Name;
            }
        }
        #region Operations
        public event System.Action OnPreMatchEvent;

        public override void DoAction()
        {
            // The list is taken from ListPool and released in OnComplete, so it must not be held
            // after the action completes.
            matchList = ListPool<BubbleEntity>.Get();
            bubbleGame.m_bubbleFinder.FindBubbleCanbeLava(m_bubbleLogic, null, matchList, MatchRequiredNum, true);
            if(OnPreMatchEvent != null)
            {
                // Subscribers run after the search and before the requests, so they can inspect or
                // change matchList first.
                OnPreMatchEvent();
            }
            if (matchList.Count > 0)
            {
                float delay = 0.1f;
                foreach(var tmpBubble in matchList)
                {
                    delay += 0.1f;
                }
                levelModifyManager.RequestUpdateHangBubble(1f);
                levelModifyManager.RequestUpdateLevelScroll(1f);
            }
        }

        public override void OnComplete()
        {
            base.OnComplete();
           if(matchList != null)
            {
                matchList.Clear();
                ListPool<BubbleEntity>.Release(matchList);
                matchList = null;
            }
        }

        public static LMIceAction Create(BubbleEntity bubbleAttached, int maxBubbleCount)
        {
            var action = new LMIceAction();
            action.m_bubbleLogic = bubbleAttached;
            action.MatchRequiredNum = maxBubbleCount;
            return action;
        }

        #endregion
    }
}
