using System;
using System.IO;
using Example;
using Xunit;

namespace Game.Tests
{
    public class SessionTests : TestWorld
    {
        /// <summary>
        /// The README's session, run by the start from a file: a win, the map with the next level open, a loss, a retry, a quit
        /// from the pause popup; the game's log in the data folder's Player.log holds the win and the losses.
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
            Program.Main(new[] { "--data", m_dataDir, session });
            Console.SetOut(console);
            UnityEngine.Debug.Output.Dispose();
            UnityEngine.Debug.Output = null;
            string shown = output.ToString().Substring(output.ToString().LastIndexOf("> show"));
            Assert.Contains("scene: Level", shown);
            Assert.Contains("Level 1: open, 3 stars\n    Level 2: open, 0 stars\n    Level 3: locked", shown);
            Assert.Contains("Lives: 4", shown);
            string[] log = File.ReadAllLines(Path.Combine(m_dataDir, "Player.log"));
            Assert.Contains("Log: Analytics: pass level 1", log);
            Assert.Contains("Log: Analytics: player max level 2", log);
            Assert.Contains("Log: Analytics: fail level 2", log);
            Assert.DoesNotContain(log, line => line.StartsWith("Error:"));
        }
    }
}
