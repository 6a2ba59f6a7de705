namespace SolneDex.Bubble
{
    /// <summary>
    /// Holds the bubble kinds. BubbleFactory keeps one controller per value in an array of 105, so
    /// every value stays below 105; level files name a kind by the letter at its value's index in
    /// LevelItemFullDefinition.TypeCodes.
    /// </summary>
    public static class BubbleType
    {
        public enum Type
        {
            None,
            RegularBubble,
            EmptyBubble,
            Award3Bubble,
            BombBubble,
            SmallBombBubble,
            FireBubble,
            LightBubble,
            BlackHoleBubble,
            GhostBubble,
            DragonShieldBubble,
            WindMillBubble,
            Grid1AnimalBubble,
            Grid3AnimalBubble,
            Grid7AnimalBubble,
            ChameleonBubble,
            ColorRemoverBubble,
            GeneratorBubble,
            WoodBubble,
            GoldenStoneBubble,
        }

        /// <summary>The animals the player rescues, whatever cells they cover.</summary>
        public static bool IsAnimalType(this Type type)
        {
            return type == Type.Grid1AnimalBubble || type == Type.Grid3AnimalBubble || type == Type.Grid7AnimalBubble;
        }
    }
}
