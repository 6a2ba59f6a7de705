namespace SolneDex.Bubble.Play.Event
{
    /// <summary>The level's bubbles are on the board; m_isReload on a restart.</summary>
    public struct OnLevelLoadedEvent
    {
        public bool m_isReload;
    }
}
