using System;
using System.IO;
using Object = UnityEngine.Object;
using SolneDex.Bubble;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Play.Logic;
using SolneDex.UI;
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

        /// <summary>Opens the play scene at the level, as the map does, and plays on until the player may shoot (the start's one-time hint closed).</summary>
        protected static GamePlayScene Play(int levelName, Action<SolneDex.Bubble.Data.LevelItemFullDefinition> edit = null)
        {
            var settings = new GamPlaySettings { m_levelName = levelName, m_levelDefinition = LevelManager.Instance.LoadLevel(levelName) };
            edit?.Invoke(settings.m_levelDefinition);
            SceneManager.Instance.LoadScene(SceneInfo.Type.GamePlay, settings, 0);
            EngineHost.RunFrames(2);
            EngineHost.RunUntil(() => CanShoot() || Object.FindObjectOfType<UIPopup>() != null, 20f);
            if (!CanShoot())
            {
                Example.Commands.Run("click OK");
            }
            Assert.True(EngineHost.RunUntil(CanShoot, 5f));
            return GamePlayScene.Instance;
        }

        /// <summary>Plays a level of these keys (target, queue, stars...) and rows (10 cells wide, the top first).</summary>
        protected static GamePlayScene PlayBoard(string keys, params string[] rows)
        {
            RegisterBoard(keys, rows);
            return Play(90);
        }

        /// <summary>Makes those keys and rows level 90.</summary>
        protected static void RegisterBoard(string keys, params string[] rows)
        {
            EngineHost.RegisterResource("Levels/Level90", new TextAsset(keys + "\ngrid\n" + string.Join("\n", rows)));
        }

        /// <summary>Eight rows of plain bubbles in four colours, in pairs.</summary>
        protected static readonly string[] EightRows =
        {
            "r r y y b b g g r r", "r y y b b g g r r .", "b b r r y y b b g g", "b r r y y b b g g .",
            "g g b b r r y y b b", "g b b r r y y b b .", "y y g g b b r r y y", "y g g b b r r y y .",
        };

        /// <summary>Shoots a bubble of that colour at the cell, as `shoot X Y` does.</summary>
        protected static void Shoot(BubbleColor.Color color, float x, float y)
        {
            GamePlayScene.Instance.bubbleShooter.GetBubbleAmmoSlot(BubbleSlotName.First).m_bubble.ChangeColor(color, false);
            Example.Commands.Shoot(x, y);
        }

        protected static bool CanShoot()
        {
            var scene = GamePlayScene.Instance;
            return scene != null && scene.m_gameMode.m_logicManager != null && scene.m_gameMode.m_logicManager.m_shootLogic.m_blockReason == ShootLogic.BlockReasonType.None
                && scene.bubbleShooter.GetBubbleAmmoSlot(BubbleSlotName.First).m_bubble != null && !scene.bubbleShooter.GetBubbleAmmoSlot(BubbleSlotName.First).IsBusy;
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
