namespace SolneDex.Bubble.Audio
{
    /// <summary>
    /// The sound effects; each member name is its Fabric event name. None (0) has no event, and
    /// Total is the count.
    /// </summary>
    public enum SfxSoundType
    {
        None,
        Sfx_BlackHole_Absorb,
        Sfx_Bubble_Hit,
        Sfx_DragonFly_Bounce_1,
        Sfx_DragonFly_Bounce_2,
        Sfx_DragonFly_Bounce_3,
        Sfx_Game_Win,
        Sfx_Generic_Button_1,
        Sfx_Generic_Button_2,
        Sfx_Magic_Bottle,
        Sfx_Show_Dialog,
        Sfx_Win_Star_Down,
        Total
    }
}
