namespace SolneDex.Bubble.Play
{
    /// <summary>Every dragon's shield is to be broken (DragonController counts each).</summary>
    public class HitGameTarget : BubbleCountGameTarget
    {
        public override TargetType m_type { get { return TargetType.Hit; } }

        protected override bool Counts(BubbleEntity bubble)
        {
            return bubble.m_bubbleType == BubbleType.Type.DragonShieldBubble;
        }
    }
}
