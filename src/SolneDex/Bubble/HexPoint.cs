using System;

namespace SolneDex.Bubble
{
    /// <summary>
    /// A cell of the hex grid in axial coordinates: Y counts rows upward (row r of a level file,
    /// top row 0, is Y = -r) and X runs along a row, shifted so that the six neighbours are
    /// fixed offsets. Odd rows of a level file sit half a cell to the right.
    /// </summary>
    public struct HexPoint : IEquatable<HexPoint>
    {
        public static readonly HexPoint Zero = new HexPoint(0, 0);
        public static readonly HexPoint East = new HexPoint(1, 0);
        public static readonly HexPoint West = new HexPoint(-1, 0);
        public static readonly HexPoint NorthEast = new HexPoint(1, 1);
        public static readonly HexPoint NorthWest = new HexPoint(0, 1);
        public static readonly HexPoint SouthEast = new HexPoint(0, -1);
        public static readonly HexPoint SouthWest = new HexPoint(-1, -1);
        public static readonly HexPoint[] Neighbours = { East, NorthEast, NorthWest, West, SouthWest, SouthEast };

        public readonly int X;
        public readonly int Y;

        public HexPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static HexPoint operator +(HexPoint a, HexPoint b)
        {
            return new HexPoint(a.X + b.X, a.Y + b.Y);
        }

        public static bool operator ==(HexPoint a, HexPoint b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(HexPoint a, HexPoint b)
        {
            return !(a == b);
        }

        public bool Equals(HexPoint other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is HexPoint && this == (HexPoint)obj;
        }

        public override int GetHashCode()
        {
            return X * 7919 + Y;
        }

        public override string ToString()
        {
            return "(" + X + ", " + Y + ")";
        }
    }
}
