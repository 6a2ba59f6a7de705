namespace SolneDex.Bubble
{
    /// <summary>
    /// Holds the bubble colours: None (0) is a bubble without colour, the colours count on from 1
    /// without gaps (GamePlayResource picks colour c's sprite at c - 1).
    /// </summary>
    public static class BubbleColor
    {
        public enum Color
        {
            None = 0,
            Red,
            Yellow,
            Blue,
            Green,
            Purple,
            Orange,
            Pink,
        }
    }
}
