namespace SolneDex.UI
{
    /// <summary>Where a panel is in its show and hide.</summary>
    public enum PanelState
    {
        Closed,
        Openning,
        Openned,
        Closing
    }
}
