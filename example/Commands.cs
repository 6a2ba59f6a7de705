// The typed commands of the start: each line is one command, and what it shows comes back as text.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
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
            return sb.ToString().TrimEnd();
        }
    }
}
