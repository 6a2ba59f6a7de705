namespace SolneDex.Bubble.Play
{
    /// <summary>Where a bubble came from.</summary>
    public enum BubbleSpawnSourceType
    {
        Predefine,
        Punishment,
        MagicBottle,
    }
}
