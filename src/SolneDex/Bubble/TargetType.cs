namespace SolneDex.Bubble
{
    /// <summary>
    /// What a level asks of the player, named in its file: save the animals or collect bubbles
    /// (classic mode), hit the dragon (hit mode), or save the ghost on the wheel (wheel mode).
    /// </summary>
    public enum TargetType
    {
        SaveAnimal,
        Collection,
        Hit,
        SaveGhost,
    }
}
