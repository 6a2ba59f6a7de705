using System;
using System.IO;
using Example;
using Xunit;

namespace Game.Tests
{
    public class SessionTests : TestWorld
    {
        /// <summary>
        /// The README's session, run by the start from a file: a gift box, a win, the map with the next level open, a loss, a retry,
        /// a quit from the pause popup; the game's log in the data folder's Player.log holds the win and the losses.
        /// </summary>
        [Fact]
        public void TheReadmeSessionWinsLosesRetriesAndQuits()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "README.md")))
            {
                dir = dir.Parent;
            }
            string readme = File.ReadAllText(Path.Combine(dir.FullName, "README.md"));
            Directory.CreateDirectory(m_dataDir);
            string session = Path.Combine(m_dataDir, "session.txt");
            File.WriteAllText(session, readme.Substring(readme.IndexOf("```session") + 10).Split("```")[0]);
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            bool nativeAd = false;
            Action lookForNativeAd = () => nativeAd |= UnityEngine.AndroidJavaClass.Calls.Exists(c => c.Method == "nativeAdShow");
            UnityEngine.EngineHost.Updating += lookForNativeAd;
            Program.Main(new[] { "--data", m_dataDir, session });
            UnityEngine.EngineHost.Updating -= lookForNativeAd;
            Console.SetOut(console);
            UnityEngine.Debug.Output.Dispose();
            UnityEngine.Debug.Output = null;
            string shown = output.ToString().Substring(output.ToString().LastIndexOf("> show"));
            // The phone's loaded ads: level 1's gift box gave its props, and the win popup showed its native ad.
            Assert.Contains("Prop2: Award10", output.ToString());
            Assert.True(nativeAd);
            Assert.Contains("scene: Level", shown);
            Assert.Contains("Level 1: open, 3 stars\n    Level 2: open, 0 stars\n    Level 3: locked", shown);
            Assert.Contains("Lives: 4", shown);
            string[] log = File.ReadAllLines(Path.Combine(m_dataDir, "Player.log"));
            Assert.Contains("Log: Analytics: pass level 1", log);
            Assert.Contains("Log: Analytics: player max level 2", log);
            Assert.Contains("Log: Analytics: fail level 2", log);
            Assert.DoesNotContain(log, line => line.StartsWith("Error:"));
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
