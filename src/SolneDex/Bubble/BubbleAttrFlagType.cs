using System;

namespace SolneDex.Bubble
{
    /// <summary>What a bubble carries besides its type and colour; one bit each, combined freely.</summary>
    [Flags]
    public enum BubbleAttrFlagType
    {
        Ice = 1 << 0,
        Cloud = 1 << 1,
        Punishment = 1 << 2,
        Shield = 1 << 3,
        Tint = 1 << 4,
        AttachedAnimal = 1 << 5,
    }
}
