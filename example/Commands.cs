// The typed commands of the start: each line is one command, and what it shows comes back as text.
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using SolneDex.UI;
using TMPro;
using SolneDex.Bubble;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.LevelSceneNS;
using SolneDex.Bubble.LevelSceneNS.Map;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble.Play;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Commands
    {
        public const string Help = "commands: shoot X Y | swap | wait SECONDS | click NAME | key Escape | show | quit";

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
                case "shoot":
                    float x, y;
                    if (words.Length < 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                        || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                    {
                        return "shoot needs X Y (a cell of the board as show prints it: column X, row Y from the top)";
                    }
                    return GamePlayScene.Instance == null ? "no game to shoot in" : Shoot(x, y);
                case "swap":
                    if (GamePlayScene.Instance == null)
                    {
                        return "no game to swap in";
                    }
                    Tap(GamePlayScene.Instance.bubbleShooter.GetBubbleAmmoSlot(BubbleSlotName.Second).transform.position);
                    EngineHost.RunFor(0.3f);
                    return Show();
                case "click":
                    return words.Length < 2 ? "click needs NAME" : Click(string.Join(" ", words.Skip(1)));
                case "key":
                    KeyCode key;
                    if (words.Length < 2 || !Enum.TryParse(words[1], out key))
                    {
                        return "key needs KEY (Escape)";
                    }
                    // Down in the next frame, up in the one after.
                    Input.TapKey(key);
                    EngineHost.RunFrames(2);
                    return Show();
                default:
                    return "unknown command: " + words[0] + "\n" + Help;
            }
        }

        /// <summary>
        /// Taps at the centre of the board's cell in column x of row y (row 0 the top, as show prints
        /// the board; fractions lie between cells, columns beyond the board aim at a wall), lets the
        /// shot fly and the board settle, and shows the scene.
        /// </summary>
        public static string Shoot(float x, float y)
        {
            Tap(Cell(x, y));
            EngineHost.RunFrames(3);
            EngineHost.RunUntil(() => UnityEngine.Object.FindObjectsOfType<SolneDex.Bubble.Play.Movement.BubbleAmmoMovement>().Length == 0, 5f);
            EngineHost.RunFor(1f);
            return Show();
        }

        /// <summary>The centre of the board's cell in column x of row y (row 0 the top), in the world.</summary>
        public static Vector3 Cell(float x, float y)
        {
            float r = GamePlayScene.Instance.m_gameLevel.m_bubbleCellRadius;
            var local = new Vector3(r * (2f * x + 1f + (Mathf.RoundToInt(y) & 1)), -r * (1.7320508f * y + 1f), 0f);
            return GamePlayScene.Instance.m_gameEnv.bubblesObjectTr.TransformPoint(local);
        }

        /// <summary>Taps the game's camera's view at the point (the shooter reads it on the next frames).</summary>
        public static void Tap(Vector3 world)
        {
            Input.Tap(GamePlayScene.Instance.mainCamera.WorldToScreenPoint(world));
        }

        /// <summary>The scene, its open panels with their labels and buttons, the map or the board, as text.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scene: " + (EngineHost.ActiveScene ?? "(none)") + "  time: " + Time.time.ToString("F2", CultureInfo.InvariantCulture));
            foreach (var panel in Panels())
            {
                sb.AppendLine("  [" + panel.name + "]");
                foreach (var c in panel.GetComponentsInChildren<Component>().Where(c => TextOf(c) != null && c.GetComponentInParent<Button>() == null))
                {
                    sb.AppendLine("    " + c.name + ": " + TextOf(c));
                }
                if (Clickables(panel).Any())
                {
                    sb.AppendLine("    buttons: " + string.Join(", ", Clickables(panel).Select(Describe)));
                }
            }
            var others = Clickables(null).Where(c => c.GetComponentInParent<UIPopup>() == null && c.GetComponentInParent<UITopBar>() == null && c.GetComponentInParent<UIInGameTopBar>() == null
                && c.GetComponentInParent<LevelItemViewCtrl>() == null && c.GetComponentInParent<MapLevelItem>() == null).ToList();
            if (others.Count > 0)
            {
                sb.AppendLine("  buttons: " + string.Join(", ", others.Select(Describe)));
            }
            // What OnGUI drew in the last frame: its labels and buttons, over everything else.
            if (GUILayout.Labels.Count + GUILayout.Buttons.Count > 0)
            {
                sb.AppendLine("  [OnGUI]");
                GUILayout.Labels.ForEach(l => sb.AppendLine("    " + l));
                sb.AppendLine("    buttons: " + string.Join(", ", GUILayout.Buttons));
            }
            if (GamePlayScene.Instance != null)
            {
                sb.Append(Board());
            }
            sb.Append(Map());
            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// Clicks the button (or flips the toggle) named NAME or labelled so; an OnGUI button comes first, as OnGUI draws
        /// over everything, then the top popup's. An open popup's full-screen blocker keeps the click from what lies beneath.
        /// </summary>
        public static string Click(string name)
        {
            if (GUILayout.Buttons.Contains(name))
            {
                // GUILayout.Button returns true in the next OnGUI pass; the pass after draws what the press did, as Unity's repaint does.
                GUILayout.ClickNext(name);
                EngineHost.RunFrames(2);
                return Show();
            }
            var panels = Panels().ToList();
            int blocker = panels.FindIndex(p => p.transform.Find("Blocker") != null);
            var reachable = blocker < 0 ? panels.SelectMany(Clickables).Concat(Clickables(null)) : panels.Take(blocker + 1).SelectMany(Clickables);
            var target = reachable.FirstOrDefault(c => c.name == name || c.GetComponentsInChildren<Component>().Any(l => TextOf(l) == name));
            if (target == null)
            {
                return "no button " + name + " to click" + (blocker < 0 ? "" : " on the popup " + panels[blocker].name) + "\n" + Show();
            }
            if (target is Toggle toggle)
            {
                toggle.isOn = !toggle.isOn;
            }
            else if (!((Button)target).interactable)
            {
                return name + " is disabled";
            }
            else
            {
                try
                {
                    ((Button)target).onClick.Invoke();
                }
                catch (Exception e)
                {
                    // Unity's event system logs an exception thrown by a click handler, and the game goes on.
                    EngineHost.ReportException(e);
                }
            }
            EngineHost.Frame();
            return Show();
        }

        // The open popups, top first, then the open level list, then the top bar while it shows, and the play scene's.
        private static IEnumerable<GameObject> Panels()
        {
            return UnityEngine.Object.FindObjectsOfType<UIPopup>().OrderByDescending(p => p.transform.GetSiblingIndex()).Select(p => p.gameObject)
                .Concat(UnityEngine.Object.FindObjectsOfType<LevelItemViewCtrl>().Where(l => l.m_panelState == PanelState.Openned).Select(l => l.gameObject))
                .Concat(UnityEngine.Object.FindObjectsOfType<UITopBar>().Where(b => b.GetComponentsInChildren<TMP_Text>().Length > 0).Select(b => b.gameObject))
                .Concat(UnityEngine.Object.FindObjectsOfType<UIInGameTopBar>().Select(b => b.gameObject));
        }

        private static IEnumerable<Behaviour> Clickables(GameObject panel)
        {
            return panel == null ? UnityEngine.Object.FindObjectsOfType<Behaviour>().Where(b => b is Button || b is Toggle)
                : panel.GetComponentsInChildren<Behaviour>().Where(b => b is Button || b is Toggle);
        }

        private static string Describe(Behaviour c)
        {
            if (c is Toggle toggle)
            {
                return c.name + (toggle.isOn ? " [x]" : " [ ]");
            }
            return c.name + (((Button)c).interactable ? "" : " (disabled)");
        }

        private static string TextOf(Component c)
        {
            return c is TMP_Text tmp ? tmp.text : c is Text text ? text.text : null;
        }

        /// <summary>The map's levels, a line each: open or locked, and the best stars of an open one; and the level the character stands on.</summary>
        public static string Map()
        {
            var items = UnityEngine.Object.FindObjectsOfType<MapLevelItem>().Where(i => i.m_levelItemInfo != null).OrderBy(i => i.m_levelName).ToList();
            var character = UnityEngine.Object.FindObjectOfType<UIMapCharacter>();
            var at = items.FirstOrDefault(i => character != null && Vector2.Distance(i.transform.localPosition, character.transform.localPosition) < 0.01f);
            var sb = new StringBuilder(items.Count == 0 ? "" : "  map" + (at != null ? " (the character is at " + at.name + ")" : "") + ":\n");
            foreach (var item in items)
            {
                var status = item.m_levelItemInfo.m_status;
                sb.AppendLine("    " + item.name + ": " + (status.m_isUnlocked ? "open, " + status.m_highestStars + " stars" : "locked"));
            }
            return sb.ToString();
        }

        /// <summary>The board, a line a row from the roof down, a cell as the level file writes it ('.' empty).</summary>
        public static string Board()
        {
            var level = GamePlayScene.Instance.m_gameLevel;
            var grid = level.m_levelData.gridList;
            var sb = new StringBuilder(Ammo() + "\nboard:\n");
            for (int y = 0; grid.RowCount > 0 && y >= grid.LastRowHeight; --y)
            {
                var row = grid.GetRowAt(y);
                int width = PlaySceneSettings.Instance.levelDefinition.m_grid[0].Length;
                sb.AppendLine(string.Join(" ", Enumerable.Range(0, width).Select(x => CellCode(row != null && row.Y == y ? row[x] : null))));
            }
            return sb.ToString();
        }

        /// <summary>The score, the target, the wheel's turn, the shooter's bubble and the next one, and the bubbles left.</summary>
        private static string Ammo()
        {
            var scene = GamePlayScene.Instance;
            var shooter = scene.bubbleShooter;
            var target = scene.m_gameMode == null ? null : scene.m_gameMode.m_gamePlayTarget;
            return "score: " + UnityEngine.Object.FindObjectOfType<BubbleScoreManager>().m_score
                + (target == null ? "" : "  target: " + target.m_curCollectionCount + "/" + target.m_maxCollectionCount)
                + (scene.m_gameMode != null && scene.m_gameMode.m_modeType == GameModeType.WHEEL ? "  wheel: " + Mathf.RoundToInt(scene.m_gameEnv.m_rotationRigidBody.rotation) + " degrees" : "")
                + "  ammo: " + AmmoCode(shooter.GetBubbleAmmoSlot(BubbleSlotName.First).m_bubble) + "  next: " + AmmoCode(shooter.GetBubbleAmmoSlot(BubbleSlotName.Second).m_bubble)
                + "  bubbles left: " + shooter.GetBubbleQueueCount() + "  boosters: "
                + string.Join(", ", UnityEngine.Object.FindObjectOfType<BoosterBarManager>().m_boosterButtons.Select(b => b.name + " " + b.GetComponentInChildren<TMP_Text>(true).text));
        }

        private static string AmmoCode(BubbleEntity bubble)
        {
            return bubble == null ? "-" : CellCode(bubble);
        }

        private static string CellCode(GridSpaceDef space)
        {
            var bubble = space.GetBubbleEntity();
            if (bubble == null || !space.IsGroupHead && space.m_groupType == BubbleGroupType.Group_Pattern)
            {
                return ".";
            }
            return CellCode(bubble);
        }

        private static string CellCode(BubbleEntity bubble)
        {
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
