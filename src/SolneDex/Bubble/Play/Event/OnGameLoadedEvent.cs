namespace SolneDex.Bubble.Play.Event
{
    /// <summary>The play scene has loaded.</summary>
    public struct OnGameLoadedEvent
    {
    }
}
