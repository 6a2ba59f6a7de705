namespace SolneDex.Bubble.Play.Event
{
    /// <summary>Before a game's level loads, once the scene is laid out.</summary>
    public struct OnGameEnterEvent
    {
    }
}
