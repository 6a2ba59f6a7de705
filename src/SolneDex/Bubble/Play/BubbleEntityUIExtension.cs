/*
 * Lets a BubbleGraphic report the colour of the bubble entity behind it.
 */
namespace SolneDex.Bubble.Play
{
    public static class BubbleEntityUIExtension
    {
        public static BubbleColor.Color GetColor(this BubbleGraphic entityUI)
        {
            return entityUI.m_bubbleEntity.m_bubbleColor;
        }
    }
}
