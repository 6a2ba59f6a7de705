namespace SolneDex.Bubble.Play.Event
{
    /// <summary>The play scene's layout is done.</summary>
    public struct OnSceneLayoutFinishEvent
    {
    }
}
