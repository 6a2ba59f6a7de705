namespace SolneDex.UI
{
    /// <summary>The base of what one scene hands the next when it loads it.</summary>
    public class SceneSettings
    {
    }
}
