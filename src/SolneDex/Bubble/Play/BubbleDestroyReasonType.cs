namespace SolneDex.Bubble.Play
{
    /// <summary>Why a bubble left the board; None while it plays.</summary>
    public enum BubbleDestroyReasonType
    {
        None,
        ColorMatch,
        Effect,
    }
}
