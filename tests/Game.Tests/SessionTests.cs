using System;
using System.IO;
using Example;
using Xunit;

namespace Game.Tests
{
    public class SessionTests : TestWorld
    {
        /// <summary>The README's session, from the start: a win, the map with the next level open, a loss, a retry, a quit from the pause popup.</summary>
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
            string shown = null;
            foreach (var line in lines)
            {
                shown = Commands.Run(line) ?? shown;
            }
            Assert.Contains("scene: Level", shown);
            Assert.Contains("Level 1: open, 3 stars\n    Level 2: open, 0 stars\n    Level 3: locked", shown);
            Assert.Contains("Lives: 4", shown);
            Assert.Equal(1, SolneDex.Bubble.Level.LevelManager.Instance.GetlevelInfo(1).m_status.m_winCount);
            Assert.Empty(UnityEngine.EngineHost.Exceptions);
        }
    }
}
