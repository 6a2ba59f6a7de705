using System;
using SolneDex.Bubble.Data;

namespace SolneDex.Bubble.Level
{
    /// <summary>A level with its definition and the player's record on it.</summary>
    [Serializable]
    public class LevelItemInfo
    {
        public int m_levelName;
        public LevelItemFullDefinition m_definition;
        public LevelItemStatus m_status;
    }
}
