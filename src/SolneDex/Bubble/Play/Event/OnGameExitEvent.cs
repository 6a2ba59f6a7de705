namespace SolneDex.Bubble.Play.Event
{
    /// <summary>The game is left for another scene.</summary>
    public struct OnGameExitEvent
    {
    }
}
