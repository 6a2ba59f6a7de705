namespace SolneDex.Bubble.Play.Event
{
    /// <summary>An inventory item was used.</summary>
    public struct OnComsumeInventoryItemEvent
    {
        public GameItem.Type itemType;
    }
}
