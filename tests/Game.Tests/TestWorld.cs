using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test starts the program afresh, with its own data folder.</summary>
    public abstract class TestWorld : IDisposable
    {
        protected readonly string m_dataDir = Path.Combine(Path.GetTempPath(), "bubble-tests", Guid.NewGuid().ToString("N"));

        protected TestWorld()
        {
            Example.Boot.Start(m_dataDir);
        }

        public void Dispose()
        {
            EngineHost.Clear();
            if (Directory.Exists(m_dataDir))
            {
                Directory.Delete(m_dataDir, true);
            }
        }
    }
}
