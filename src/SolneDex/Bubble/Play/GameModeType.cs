/*
 * Lists three game modes: classic, hit and wheel.
 */
namespace SolneDex.Bubble.Play
{
    public enum GameModeType
    {
        CLASSIC,
        HIT,
        WHEEL,
    }
}
