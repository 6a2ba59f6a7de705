namespace SolneDex.Bubble
{
    /// <summary>How a game ended; None while it is still played.</summary>
    public enum GameResultType
    {
        None,
        Win,
        Lost,
    }
}
