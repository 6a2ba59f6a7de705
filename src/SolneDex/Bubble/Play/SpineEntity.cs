namespace SolneDex.Bubble.Play
{
    /// <summary>A pooled Spine animal (its skeleton is on the same object).</summary>
    public class SpineEntity : EntityBase
    {
    }
}
