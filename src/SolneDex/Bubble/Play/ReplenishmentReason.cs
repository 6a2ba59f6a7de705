namespace SolneDex.Bubble.Play
{
    /// <summary>Why bubbles are added to the shooter's queue.</summary>
    public enum ReplenishmentReason
    {
        Replenishment,
        Award,
    }
}
