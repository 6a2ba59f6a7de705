namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// A target counted in bubbles: SetupTarget takes as its maximum the bubbles on the board that
    /// Counts picks, and the target is reached once as many have been collected.
    /// </summary>
    public abstract class BubbleCountGameTarget : BaseGameTarget
    {
        private bool m_isSetup;

        protected abstract bool Counts(BubbleEntity bubble);

        public override void SetupTarget()
        {
            m_isTargetAcquired = false;
            int count = 0;
            foreach (var bubble in m_playScene.m_gameLevel.m_bubbleLists)
            {
                count += Counts(bubble) ? 1 : 0;
            }
            SetMaxCollectionCount(count);
            SetCurCollectionCount(0);
            m_isSetup = true;
            base.SetupTarget();
        }

        public override void OnCollectTarget()
        {
            SetCurCollectionCount(m_curCollectionCount + 1);
            if (m_curCollectionCount >= m_maxCollectionCount)
            {
                OnTargetAcquired();
            }
        }

        /// <summary>Whether the board may be looked at for the count: set up, not reached, and the game handled (not starting again).</summary>
        protected bool IsCounting
        {
            get { return m_isSetup && !m_isTargetAcquired && m_playScene.m_gameMode.m_blockHandlerReasonType == 0; }
        }
    }
}
