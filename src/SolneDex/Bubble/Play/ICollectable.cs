namespace SolneDex.Bubble.Play
{
    /// <summary>What a bucket can catch; told when it is caught.</summary>
    public interface ICollectable
    {
        void OnCollected();
    }
}
