namespace SolneDex.Bubble
{
    /// <summary>What a collider proxy stands for, and which wall a wall is.</summary>
    public static class EntityType
    {
        public enum Type
        {
            Wall,
        }

        public enum WallType
        {
            Left,
            Right,
            Top,
        }
    }
}
