namespace SolneDex.Bubble.Audio
{
    /// <summary>
    /// The scene tracks; the Fabric music switch names its children "Music_" + the member name.
    /// </summary>
    public enum MusicType
    {
        Level,
        GamePlay
    }
}
