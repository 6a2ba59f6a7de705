using System;
using UnityEngine;

namespace SolneDex.Bubble
{
    /// <summary>A spell of unlimited lives; its end (real time) is kept in PlayerPrefs.</summary>
    [Serializable]
    public class PlayerUnlimitedLife
    {
        public const string EndKey = "Player.UnlimitedLifeEnd";

        public bool IsUnlimitedHealthMode
        {
            get { return DateTime.UtcNow.Ticks < long.Parse(PlayerPrefs.GetString(EndKey, "0")); }
        }
    }
}
