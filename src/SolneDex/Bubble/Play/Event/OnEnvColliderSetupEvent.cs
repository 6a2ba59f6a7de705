namespace SolneDex.Bubble.Play.Event
{
    /// <summary>The walls around the board are set up.</summary>
    public struct OnEnvColliderSetupEvent
    {
    }
}
