namespace SolneDex.Bubble.Play
{
    /// <summary>What the player's attached bubble did: matched three or more, matched nothing, or set off its own effect.</summary>
    public enum PlayerBubbleMatchResult
    {
        NoMatch,
        Match,
        TriggerEffect,
    }
}
