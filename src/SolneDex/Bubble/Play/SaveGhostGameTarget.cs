namespace SolneDex.Bubble.Play
{
    /// <summary>The wheel's ghost is to be freed: no bubble left in the cells around it.</summary>
    public class SaveGhostGameTarget : BubbleCountGameTarget
    {
        public override TargetType m_type { get { return TargetType.SaveGhost; } }

        protected override bool Counts(BubbleEntity bubble)
        {
            return bubble.m_bubbleType == BubbleType.Type.GhostBubble;
        }

        private void Update()
        {
            // The bubbles that the freeing match cuts off fall first: the ghost waits for the hang check to come.
            if (!IsCounting || m_playScene.m_gameLevel.m_gameContext.m_levelIsDirty || this.FindObjectOfTypeInCache<LevelModifyManager>().IsHangPending)
            {
                return;
            }
            var levelData = m_playScene.m_gameLevel.m_levelData;
            int freed = 0;
            foreach (var bubble in m_playScene.m_gameLevel.m_bubbleLists)
            {
                if (Counts(bubble) && System.Array.TrueForAll(HexPoint.Neighbours, offset =>
                {
                    var neighbour = levelData.GetItem(bubble.m_gridSpace.m_hexPoint + offset).GetBubbleEntity();
                    return neighbour == null || !neighbour.m_isAlive;
                }))
                {
                    ++freed;
                }
            }
            while (m_curCollectionCount < freed)
            {
                OnCollectTarget();
            }
        }
    }
}
