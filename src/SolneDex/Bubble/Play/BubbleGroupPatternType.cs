namespace SolneDex.Bubble.Play
{
    /// <summary>The footprint of a multi-cell bubble.</summary>
    public enum BubbleGroupPatternType
    {
        None,
        Grid3,
        Grid7,
    }
}
