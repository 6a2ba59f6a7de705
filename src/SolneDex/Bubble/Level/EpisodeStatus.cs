using System;

namespace SolneDex.Bubble.Level
{
    /// <summary>The player's state in an episode.</summary>
    [Serializable]
    public class EpisodeStatus
    {
        public bool m_isUnlock;
    }
}
