using SolneDex.Bubble.Data;

namespace SolneDex.Bubble.Play.Event
{
    /// <summary>Right before the level's bubbles load.</summary>
    public struct OnBeforeLoadLevelDataEvent
    {
        public LevelItemFullDefinition levelDefinition;
    }
}
