namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The board's taken cells by row: gridList holds a cell's GridSpaceDef at (x, hex Y), x as in
    /// the level file, so its first row is the top one and its last the bottom one.
    /// </summary>
    public class LevelData
    {
        public GridList<GridSpaceDef> gridList { get; private set; }

        public LevelData()
        {
            gridList = new GridList<GridSpaceDef>();
        }

        public int m_bottomRowHeight { get { return gridList.LastRowHeight; } }

        public GridSpaceDef GetItem(HexPoint point)
        {
            int x, y;
            GameUtil.HexPointToOffsetPoint(point.X, point.Y, out x, out y);
            return gridList.GetCell(x, point.Y);
        }
    }
}
