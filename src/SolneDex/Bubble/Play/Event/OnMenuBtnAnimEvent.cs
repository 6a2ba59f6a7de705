namespace SolneDex.Bubble.Play.Event
{
    /// <summary>The pause menu opens or closes (isOpened), at the start or the end of its animation (isAnimStart).</summary>
    public struct OnMenuBtnAnimEvent
    {
        public bool isOpened;
        public bool isAnimStart;
    }
}
