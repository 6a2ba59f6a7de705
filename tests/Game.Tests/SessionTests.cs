using System;
using System.IO;
using Example;
using Xunit;

namespace Game.Tests
{
    public class SessionTests : TestWorld
    {
        /// <summary>The README's session, from the start: a gift box, a win, the map with the next level open, a loss, a retry, a quit from the pause popup.</summary>
        [Fact]
        public void TheReadmeSessionWinsLosesRetriesAndQuits()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "README.md")))
            {
                dir = dir.Parent;
            }
            string readme = File.ReadAllText(Path.Combine(dir.FullName, "README.md"));
            var lines = readme.Substring(readme.IndexOf("```session") + 10).Split("```")[0].Split('\n', StringSplitOptions.RemoveEmptyEntries);
            UnityEngine.EngineHost.RunFor(1f);
            string shown = null, all = "";
            foreach (var line in lines)
            {
                shown = Commands.Run(line) ?? shown;
                all += shown;
            }
            // The phone's loaded ads: level 1's gift box gave its props, and the win popup showed its native ad.
            Assert.Contains("Prop2: Award10", all);
            Assert.Contains(UnityEngine.AndroidJavaClass.Calls, c => c.Method == "nativeAdShow");
            Assert.Contains("scene: Level", shown);
            Assert.Contains("Level 1: open, 3 stars\n    Level 2: open, 0 stars\n    Level 3: locked", shown);
            Assert.Contains("Lives: 4", shown);
            Assert.Equal(1, SolneDex.Bubble.Level.LevelManager.Instance.GetlevelInfo(1).m_status.m_winCount);
            Assert.Empty(UnityEngine.EngineHost.Exceptions);
        }

        /// <summary>The main menu's free video button, from the start: the video ends a frame later and pays 100 coins; a second click at once is refused.</summary>
        [Fact]
        public void TheMenusFreeVideoButtonPaysAHundredCoinsOnce()
        {
            UnityEngine.EngineHost.RunFor(1f);
            Commands.Run("key Escape");
            Assert.Contains("buttons: Play, FreeVideo", Commands.Run("wait 1"));
            Assert.Contains("[HintAwardCoin]\n    Title: You got coins\n    Coins: 100", Commands.Run("click FreeVideo"));
            Assert.Contains("Coins: 100\n    Lives", Commands.Run("wait 3"));
            Assert.StartsWith("no button FreeVideo", Commands.Run("click FreeVideo"));
            Assert.Equal(100, SolneDex.Bubble.Player.Instance.m_inventory.GetItemCount(SolneDex.Bubble.GameItem.Type.Coin));
        }
    }
}
