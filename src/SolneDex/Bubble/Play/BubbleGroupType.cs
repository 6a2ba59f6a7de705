namespace SolneDex.Bubble.Play
{
    /// <summary>How a cell belongs with others: alone, chained to cells that fall with it, or one of the cells a multi-cell bubble covers.</summary>
    public enum BubbleGroupType
    {
        Single,
        Group_Chain,
        Group_Pattern,
    }
}
