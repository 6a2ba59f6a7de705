namespace SolneDex.Bubble.Play
{
    /// <summary>The ability a bubble's effect uses.</summary>
    public enum BubbleEffectAbilityType
    {
        None,
    }
}
