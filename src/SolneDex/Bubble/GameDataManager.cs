/*
 * Reads and writes integer counters in PlayerPrefs under the key prefix "GameData.", so callers
 * pass a bare name such as Keys.LastShowAdPlayCount.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
    /// <summary>Small counters the game keeps between sessions, in PlayerPrefs.</summary>
    public class GameDataManager : Singleton<GameDataManager>
    {
        public static class Keys
        {
            public const string LastShowAdPlayCount = "LastShowAdPlayCount";
        }

        public int GetInt(string key, int defaultValue)
        {
            // An unset key gives back defaultValue, and nothing is stored until SetInt writes it.
            return PlayerPrefs.GetInt("GameData." + key, defaultValue);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt("GameData." + key, value);
        }
    }
}
