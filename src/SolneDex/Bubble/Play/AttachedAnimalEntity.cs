namespace SolneDex.Bubble.Play
{
    /// <summary>The animal that rides on a bubble, shown as it is set free.</summary>
    public class AttachedAnimalEntity : EntityBase
    {
    }
}
