namespace SolneDex.Bubble.Play.Event
{
    /// <summary>The game starts; isRestart when it starts again.</summary>
    public struct OnGameStartEvent
    {
        public bool isRestart;
    }
}
