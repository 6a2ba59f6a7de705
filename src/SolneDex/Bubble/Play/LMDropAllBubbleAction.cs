/*
 * Makes every living bubble in the level's bubble list hang at once, then asks for a level scroll
 * after half a second.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class LMDropAllBubbleAction : LevelModifyAction
    {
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
            var bubbleList = bubbleGame.m_gameLevel.m_bubbleLists;
            var currNode = bubbleList.First;
            while (currNode != null)
            {
                var node = currNode;
                // The next node is read before OnBubbleHang runs, so the walk can go on even if
                // handling a bubble removes its node from the list.
                currNode = currNode.Next;
                var bubble = node.Value;
                if (bubble.m_isAlive)
                {
                    bubble.OnBubbleHang();
                }
            }
            levelModifyManager.RequestUpdateLevelScroll(0.5f);
        }

        public static LMDropAllBubbleAction Create()
        {
            return new LMDropAllBubbleAction();
        }
        #endregion
    }
}
