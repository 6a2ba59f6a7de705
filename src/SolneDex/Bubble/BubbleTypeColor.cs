namespace SolneDex.Bubble
{
    /// <summary>A bubble's type and colour together, as a shot is recorded.</summary>
    public struct BubbleTypeColor
    {
        public readonly BubbleType.Type m_bubbleType;
        public readonly BubbleColor.Color m_bubbleColor;

        public BubbleTypeColor(BubbleType.Type type, BubbleColor.Color color)
        {
            m_bubbleType = type;
            m_bubbleColor = color;
        }
    }
}
