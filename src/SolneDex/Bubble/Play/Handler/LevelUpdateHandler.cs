namespace SolneDex.Bubble.Play.Handler
{
    /// <summary>
    /// After the board changed, asks LevelModifyManager to look for hanging bubbles and to scroll
    /// the level, and ticks its timers, except while a delay the bubbles asked for still runs.
    /// </summary>
    public class LevelUpdateHandler : GameHandler
    {
        public float m_hangDelay = 0.1f;
        public float m_scrollDelay = 0.5f;

        public override void Handle()
        {
            var modify = this.FindObjectOfTypeInCache<LevelModifyManager>();
            float dt = UnityEngine.Time.deltaTime;
            m_gameContext.m_blockHangDelayTime -= dt;
            m_gameContext.m_blockScrollDelayTime -= dt;
            if ((m_gameContext.m_dirtyFlag & GameContext.DirtyFlag.Hang) != 0)
            {
                modify.RequestUpdateHangBubble(m_hangDelay);
            }
            if ((m_gameContext.m_dirtyFlag & GameContext.DirtyFlag.Scroll) != 0)
            {
                modify.RequestUpdateLevelScroll(m_scrollDelay);
            }
            m_gameContext.m_levelIsDirty = false;
            if (m_gameContext.m_blockHangDelayTime <= 0f)
            {
                modify.UpdateHang();
            }
            if (m_gameContext.m_blockScrollDelayTime <= 0f)
            {
                modify.UpdateLevelScroll();
            }
        }
    }
}
