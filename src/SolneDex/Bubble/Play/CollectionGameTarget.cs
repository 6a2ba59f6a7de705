using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>Every bubble on the board is to be collected (the player's own too): the target is reached when the board is empty.</summary>
    public class CollectionGameTarget : BubbleCountGameTarget
    {
        public override TargetType m_type { get { return TargetType.Collection; } }

        public int m_collectionCount { get { return m_curCollectionCount; } }

        protected override bool Counts(BubbleEntity bubble)
        {
            return true;
        }

        private void Update()
        {
            if (!IsCounting)
            {
                return;
            }
            int left = m_playScene.m_gameLevel.m_bubbleLists.Count;
            int collected = Mathf.Max(0, m_maxCollectionCount - left);
            if (collected != m_curCollectionCount)
            {
                SetCurCollectionCount(collected);
            }
            if (left == 0)
            {
                OnTargetAcquired();
            }
        }
    }
}
