namespace SolneDex.Bubble.Play
{
    /// <summary>A bubble that a shot's effect reached.</summary>
    public struct BubbleHitResult
    {
        public BubbleEntity bubble;
    }
}
