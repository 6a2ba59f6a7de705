// The typed commands of the start: each line is one command, and what it shows comes back as text.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using SolneDex.Bubble;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.Play;
using UnityEngine;

namespace Example
{
    public static class Commands
    {
        public const string Help = "commands: wait SECONDS | show | quit";

        /// <summary>Runs one command; returns what it prints, or null for quit.</summary>
        public static string Run(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return string.Empty;
            }
            switch (words[0])
            {
                case "quit":
                    return null;
                case "wait":
                    float seconds;
                    if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        return "wait needs SECONDS";
                    }
                    EngineHost.RunFor(seconds);
                    return Show();
                case "show":
                    return Show();
                default:
                    return "unknown command: " + words[0] + "\n" + Help;
            }
        }

        /// <summary>The scene and its active objects, as text.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scene: " + (EngineHost.ActiveScene ?? "(none)") + "  time: " + Time.time.ToString("F2", CultureInfo.InvariantCulture));
            foreach (var go in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject))
            {
                sb.AppendLine("  " + go.name);
            }
            if (GamePlayScene.Instance != null)
            {
                sb.Append(Board());
            }
            return sb.ToString().TrimEnd();
        }

        /// <summary>The board, a line a row from the roof down, a cell as the level file writes it ('.' empty).</summary>
        public static string Board()
        {
            var level = GamePlayScene.Instance.m_gameLevel;
            var grid = level.m_levelData.gridList;
            var sb = new StringBuilder("board:\n");
            for (int y = 0; grid.RowCount > 0 && y >= grid.LastRowHeight; --y)
            {
                var row = grid.GetRowAt(y);
                int width = PlaySceneSettings.Instance.levelDefinition.m_grid[0].Length;
                sb.AppendLine(string.Join(" ", Enumerable.Range(0, width).Select(x => CellCode(row != null && row.Y == y ? row[x] : null))));
            }
            return sb.ToString();
        }

        private static string CellCode(GridSpaceDef space)
        {
            var bubble = space.GetBubbleEntity();
            if (bubble == null || !space.IsGroupHead && space.m_groupType == BubbleGroupType.Group_Pattern)
            {
                return ".";
            }
            var code = new StringBuilder();
            if (bubble.m_bubbleType != BubbleType.Type.RegularBubble)
            {
                code.Append(LevelItemFullDefinition.TypeCodes[(int)bubble.m_bubbleType]);
            }
            if (bubble.m_bubbleColor != BubbleColor.Color.None)
            {
                code.Append(LevelItemFullDefinition.ColorCodes[(int)bubble.m_bubbleColor]);
            }
            for (int i = 0; i < LevelItemFullDefinition.AttrCodes.Length; ++i)
            {
                if (bubble.HasAttrFlag(1u << i))
                {
                    code.Append(LevelItemFullDefinition.AttrCodes[i]);
                }
            }
            if (bubble.m_hitCount != bubble.m_bubbleCtrl.m_defaultHitCount)
            {
                code.Append(bubble.m_hitCount);
            }
            return code.ToString();
        }
    }
}
