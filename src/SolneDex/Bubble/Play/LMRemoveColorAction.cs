/*
 * Gathers every living regular bubble of m_targetColor among the currently visible grid spaces,
 * lets OnPreMatchEvent subscribers act on that list, and when it is not empty asks for a hang
 * check and a level scroll one second later. Bubbles outside the visible list are never
 * considered. The pooled list stays valid until OnComplete returns it, so success, failure and
 * pre-match handlers can all read it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    using Audio;
    class LMRemoveColorAction : LevelModifyAction
    {
        public List<BubbleEntity> matchList;
        public BubbleColor.Color m_targetColor;

        /// <summary>
        /// The constructor is private so instances are made through Create, which sets the target
        /// colour.
        /// </summary>
        private LMRemoveColorAction()
        {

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
            GridSpaceVisibilityManager spaceVisibility = CachedMonoBehavior<GridSpaceVisibilityManager>.Instance;
            matchList = ListPool<BubbleEntity>.Get();
            // The next node is saved before the current one is handled, so the walk does not
            // depend on the current node staying in the list.
            LinkedListNode<GridSpaceContainer> currNode = spaceVisibility.m_visibleGridSpaceUIList.First;
            while (currNode != null)
            {
                var node = currNode;
                currNode = currNode.Next;
                var bubbleEntity = node.Value.m_bubbleEntity;
                // Only regular bubbles count; every other bubble type is skipped before colour and
                // life are checked.
                switch (bubbleEntity.m_bubbleType)
                {
                    case BubbleType.Type.RegularBubble:
                        break;
                    default:
                        continue;
                }
                if (bubbleEntity.m_bubbleColor != m_targetColor)
                {
                    continue;
                }
                if(!bubbleEntity.m_isAlive)
                {
                    continue;
                }
                matchList.Add(bubbleEntity);
            }
            if(OnPreMatchEvent != null)
            {
                // Runs before the requests below, so handlers see the full match list and may add
                // to it or clear it.
                OnPreMatchEvent();
            }
            if (matchList.Count > 0)
            {
                float delay = 0.1f;
                for (int j = 0; j < matchList.Count; ++j)
                {
                    var currBubble = matchList[j];
                    delay += 0.06f;
                }
                levelModifyManager.RequestUpdateHangBubble(1f);
                levelModifyManager.RequestUpdateLevelScroll(1f);
            }
        }

        public override void OnComplete()
        {
            base.OnComplete();
            // Releases the pooled list at most once; matchList is set to null so a second
            // OnComplete does nothing.
            if (matchList != null)
            {
                matchList.Clear();
                ListPool<BubbleEntity>.Release(matchList);
                matchList = null;
            }
        }

        public static LMRemoveColorAction Create(BubbleColor.Color color)
        {
            var action = new LMRemoveColorAction();
            action.m_targetColor = color;
            return action;
        }

        #endregion
    }
}
