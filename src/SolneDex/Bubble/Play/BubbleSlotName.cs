namespace SolneDex.Bubble.Play
{
    /// <summary>The shooter's ammo slots.</summary>
    public enum BubbleSlotName
    {
        First,
        Second,
    }
}
