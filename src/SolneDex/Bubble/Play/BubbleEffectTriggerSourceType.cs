namespace SolneDex.Bubble.Play
{
    /// <summary>What set off a bubble's effect.</summary>
    public enum BubbleEffectTriggerSourceType
    {
        None,
        Shooting,
        HitByShootingBubble,
    }
}
