namespace SolneDex.Bubble
{
    /// <summary>Which bubble types take which attributes: shield, ice and cloud go on regular bubbles only.</summary>
    public static class BubbleUtility
    {
        public static bool IsAnimalType(BubbleType.Type type)
        {
            return type.IsAnimalType();
        }

        public static bool CanAddShield(BubbleType.Type type)
        {
            return type == BubbleType.Type.RegularBubble;
        }

        public static bool CanBeFreeze(BubbleType.Type type)
        {
            return type == BubbleType.Type.RegularBubble;
        }

        public static bool CanBeCover(BubbleType.Type type)
        {
            return type == BubbleType.Type.RegularBubble;
        }
    }
}
