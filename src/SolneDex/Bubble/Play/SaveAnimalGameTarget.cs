namespace SolneDex.Bubble.Play
{
    /// <summary>Every animal on the board, in an animal bubble or riding one, is to be rescued.</summary>
    public class SaveAnimalGameTarget : BubbleCountGameTarget
    {
        public override TargetType m_type { get { return TargetType.SaveAnimal; } }

        protected override bool Counts(BubbleEntity bubble)
        {
            return bubble.m_bubbleType.IsAnimalType() || bubble.HasAttr(BubbleAttrFlagType.AttachedAnimal);
        }
    }
}
