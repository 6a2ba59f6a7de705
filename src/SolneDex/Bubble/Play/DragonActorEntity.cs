namespace SolneDex.Bubble.Play
{
    /// <summary>The dragon that sits behind a dragon-shield bubble, with the controller that spawned it.</summary>
    public class DragonActorEntity : EntityBase
    {
        public DragonController m_dragonController;
    }
}
