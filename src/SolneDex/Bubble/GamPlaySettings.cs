using System.Collections.Generic;
using SolneDex.Bubble.Data;
using SolneDex.UI;

namespace SolneDex.Bubble
{
    /// <summary>The game the player chose: the level, its definition and the pre-game boosters (never null).</summary>
    public class GamPlaySettings : SceneSettings
    {
        public int m_levelName;
        public LevelItemFullDefinition m_levelDefinition;
        public readonly List<SaleItemInfo.Item> m_preGameBooster = new List<SaleItemInfo.Item>();
    }
}
