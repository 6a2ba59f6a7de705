using System;

namespace SolneDex.Bubble.Level
{
    /// <summary>The player's record on one level. The highest score and stars count won games only.</summary>
    [Serializable]
    public class LevelItemStatus
    {
        public bool m_isUnlocked;
        public int m_winCount;
        public int m_lastScore;
        public int m_lastStars;
        public int m_highestScore;
        public int m_highestStars;
    }
}
