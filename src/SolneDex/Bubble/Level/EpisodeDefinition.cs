using System;

namespace SolneDex.Bubble.Level
{
    /// <summary>
    /// An episode's levels, from m_levelNameStart up to but not including m_levelNameEnd, and what
    /// opening it takes: coins paid and seconds waited.
    /// </summary>
    [Serializable]
    public class EpisodeDefinition
    {
        public int m_levelNameStart;
        public int m_levelNameEnd;
        public int m_coinToUnlock;
        public float m_timeToUnlock;
    }
}
