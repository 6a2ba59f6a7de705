namespace SolneDex.Bubble.Play.Movement
{
    /// <summary>The flight of a bubble from the shooter.</summary>
    public class StandardBubbleAmmoMovement : BubbleAmmoMovement
    {
    }
}
