namespace SolneDex.Bubble.Play
{
    /// <summary>The physics layer of the bubbles on the board.</summary>
    public static class BubbleLayer
    {
        public const int Attached = 10;

        public static int GetAttachedLayerMask()
        {
            return 1 << Attached;
        }

        public static bool IsAttachedLayer(int layer)
        {
            return layer == Attached;
        }
    }
}
