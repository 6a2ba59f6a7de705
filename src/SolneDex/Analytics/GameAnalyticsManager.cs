using UnityEngine;

namespace SolneDex.Analytics
{
    /// <summary>The game's analytics events. The analytics service is not rebuilt: each event is written to the log.</summary>
    public class GameAnalyticsManager : Singleton<GameAnalyticsManager>
    {
        /// <summary>
        /// Events are logged by name, so renaming a member changes the logged text.
        /// </summary>
        public enum EventName
        {
            event_start_game_open_giftbox,
        }

        /// <summary>
        /// The level number is logged as passed, unchecked.
        /// </summary>
        public void PassLevel(int levelName)
        {
            Write("pass level " + levelName);
        }

        public void FailLevel(int levelName)
        {
            Write("fail level " + levelName);
        }

        public void SetPlayerMaxLevel(int levelName)
        {
            Write("player max level " + levelName);
        }

        public void ExtraBonus(string item, int count, int category, int reason)
        {
            Write("extra bonus " + item + " x" + count + " (" + category + ", " + reason + ")");
        }

        public void OnEvent(EventName name)
        {
            Write(name.ToString());
        }

        /// <summary>
        /// Every event goes only to the Unity log, prefixed so analytics lines can be filtered.
        /// </summary>
        private static void Write(string text)
        {
            Debug.Log("Analytics: " + text);
        }
    }
}
