using System;
using System.Collections.Generic;
using System.Linq;

namespace SolneDex.Bubble.Data
{
    /// <summary>
    /// One level, read by LevelManager.LoadLevel from Resources/Levels/Level{N}.txt. The file:
    ///   lines "key values" (a line starting with '#' is a comment), then the line "grid" and the
    ///   rows of the layout, top row first, one code per cell, words apart, every row as long.
    ///   target SaveAnimal | Collection | Hit | SaveGhost     the TargetType (required)
    ///   queue  N            the bubbles the shooter holds (required)
    ///   stars  A B C        the bubbles left in the queue at or above which the first, second and
    ///                       third star stay lit (required)
    ///   items  Type ...     the GameItem.Type items the gift box offers (may be left out)
    ///   pivot  X Y          the wheel's centre cell, x from the left and y from the top row, both
    ///                       from 0, as m_grid[y][x] (required by SaveGhost levels)
    ///   chain  X Y X Y ...  cells (x, y as for pivot) whose bubbles are chained, the first at the
    ///                       head; a chain falls as one (a line a chain, as many as wanted)
    /// A cell code is "." (no bubble) or, in this order, [type][colour][attributes][hit points]:
    ///   type: a capital from TypeCodes, whose index is the BubbleType.Type value; none is a regular bubble
    ///   colour: a small letter from ColorCodes (r y b g p o k), whose index is the BubbleColor.Color
    ///           value; none is Color.None, which a regular bubble may not have
    ///   attributes: any of AttrCodes, bit i of BubbleAttrFlagType each: * Ice, ~ Cloud,
    ///               ! Punishment, # Shield, ^ Tint, @ AttachedAnimal
    ///   hit points: digits; none (0) keeps the controller's default hit count
    /// e.g. "r" red, "b*" blue in ice, "E@" an empty bubble holding an animal, "H3" a black hole
    /// that takes 3 hits. A Grid3 or Grid7 animal stands at its head cell; the other cells of its
    /// footprint (BubbleEntityData) are ".". Anything else makes Parse throw.
    /// </summary>
    public class LevelItemFullDefinition
    {
        public const string TypeCodes = "--EABSFLHGDWMROCXNTZ";
        public const string ColorCodes = "-rybgpok";
        public const string AttrCodes = "*~!#^@";

        public struct Cell
        {
            public BubbleType.Type m_type;
            public BubbleColor.Color m_color;
            public BubbleAttrFlagType m_attr;
            public int m_hitPoints;
        }

        public int m_episodeName;
        public TargetType m_targetType;
        public int queue;
        public int[] starLevel;
        public GameItem.Type[] m_gameItems = new GameItem.Type[0];
        public Vector2Int pivotPoint;
        public List<Vector2Int[]> m_chains = new List<Vector2Int[]>();
        /// <summary>The layout as m_grid[y][x], top row first; a cell of type None holds no bubble.</summary>
        public Cell[][] m_grid;

        /// <summary>Reads a level file's text; a FormatException says what is wrong.</summary>
        public static LevelItemFullDefinition Parse(string text)
        {
            var def = new LevelItemFullDefinition();
            var keys = new HashSet<string>();
            var rows = new List<Cell[]>();
            foreach (string[] row in DataText.Rows(text))
            {
                if (keys.Contains("grid"))
                {
                    rows.Add(Array.ConvertAll(row, ParseCell));
                    continue;
                }
                if (!keys.Add(row[0]) && row[0] != "chain")
                {
                    throw new FormatException("'" + row[0] + "' is given twice");
                }
                switch (row[0])
                {
                    case "target":
                        def.m_targetType = DataText.Name<TargetType>(DataText.Args(row, 1)[0]);
                        break;
                    case "queue":
                        def.queue = DataText.Int(DataText.Args(row, 1)[0]);
                        break;
                    case "stars":
                        def.starLevel = Array.ConvertAll(DataText.Args(row, 3), DataText.Int);
                        break;
                    case "items":
                        def.m_gameItems = Array.ConvertAll(row[1..], DataText.Name<GameItem.Type>);
                        break;
                    case "pivot":
                        int[] pivot = Array.ConvertAll(DataText.Args(row, 2), DataText.Int);
                        def.pivotPoint = new Vector2Int(pivot[0], pivot[1]);
                        break;
                    case "chain":
                        int[] coords = Array.ConvertAll(row[1..], DataText.Int);
                        if (coords.Length < 4 || coords.Length % 2 != 0)
                        {
                            throw new FormatException("a chain takes two cells or more, X Y each");
                        }
                        def.m_chains.Add(Enumerable.Range(0, coords.Length / 2).Select(i => new Vector2Int(coords[2 * i], coords[2 * i + 1])).ToArray());
                        break;
                    case "grid":
                        DataText.Args(row, 0);
                        break;
                    default:
                        throw new FormatException("unknown key '" + row[0] + "'");
                }
            }
            string missing = new[] { "target", "queue", "stars", "grid" }.FirstOrDefault(k => !keys.Contains(k));
            if (missing != null)
            {
                throw new FormatException("no '" + missing + "' line");
            }
            if (rows.Count == 0 || rows.Any(r => r.Length != rows[0].Length))
            {
                throw new FormatException("the grid is empty or its rows differ in length");
            }
            bool pivotInGrid = def.pivotPoint.y < rows.Count && def.pivotPoint.x < rows[0].Length;
            if (keys.Contains("pivot") ? !pivotInGrid : def.m_targetType == TargetType.SaveGhost)
            {
                throw new FormatException("the pivot is missing or outside the grid");
            }
            if (def.m_chains.Any(chain => chain.Any(p => p.x < 0 || p.y < 0 || p.y >= rows.Count || p.x >= rows[0].Length || rows[p.y][p.x].m_type == BubbleType.Type.None)))
            {
                throw new FormatException("a chain names a cell without a bubble");
            }
            def.m_grid = rows.ToArray();
            return def;
        }

        private static Cell ParseCell(string code)
        {
            var cell = new Cell();
            if (code == ".")
            {
                return cell;
            }
            int i = 0;
            int type = char.IsUpper(code[0]) ? TypeCodes.IndexOf(code[i++]) : (int)BubbleType.Type.RegularBubble;
            int color = i < code.Length && char.IsLower(code[i]) ? ColorCodes.IndexOf(code[i++]) : 0;
            for (int a; i < code.Length && (a = AttrCodes.IndexOf(code[i])) >= 0; ++i)
            {
                cell.m_attr |= (BubbleAttrFlagType)(1 << a);
            }
            bool hitPointsRead = i == code.Length || int.TryParse(code.Substring(i), System.Globalization.NumberStyles.None, null, out cell.m_hitPoints);
            if (type < 0 || color < 0 || !hitPointsRead || (type == (int)BubbleType.Type.RegularBubble && color == 0))
            {
                throw new FormatException("bad cell code '" + code + "'");
            }
            cell.m_type = (BubbleType.Type)type;
            cell.m_color = (BubbleColor.Color)color;
            return cell;
        }
    }
}
