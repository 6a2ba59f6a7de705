using System;

namespace SolneDex.Bubble.Level
{
    /// <summary>An episode with the player's state in it.</summary>
    [Serializable]
    public class EpisodeInfo
    {
        public EpisodeDefinition m_episodeDefinition;
        public EpisodeStatus m_episodeStatus;
    }
}
