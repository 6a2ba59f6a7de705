using System.Linq;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BoardTests : TestWorld
    {
        private GameLevel m_level;

        /// <summary>Loads the play scene and the level into it, as the game mode and the layout do.</summary>
        private GameLevel Load(int levelName)
        {
            EngineHost.LoadScene("GamePlay");
            EngineHost.Frame();
            var settings = new GamPlaySettings { m_levelName = levelName, m_levelDefinition = LevelManager.Instance.LoadLevel(levelName) };
            PlaySceneSettings.Instance.UpdateFromSceneSettings(settings);
            m_level = GamePlayScene.Instance.m_gameLevel;
            var area = new Rect(-2.8125f, -3.4f, 5.625f, 8f);
            m_level.UpdatePlayArea(ref area);
            GridSpaceVisibilityManager.Instance.m_visibleRect = area;
            m_level.LoadLevel();
            Assert.False(m_level.m_isLevelLoaded);
            EngineHost.Frame();
            Assert.True(m_level.m_isLevelLoaded, string.Join("\n", Debug.Messages));
            return m_level;
        }

        private BubbleEntity At(int x, int y)
        {
            return m_level.m_levelData.GetItem(GameUtil.OffsetPointToHexPoint(x, y)).GetBubbleEntity();
        }

        [Fact]
        public void ALevelsGridLoadsIntoBubblesOnTheHexGrid()
        {
            var level = Load(3);
            var definition = PlaySceneSettings.Instance.levelDefinition;
            for (int y = 0; y < definition.m_grid.Length; ++y)
            {
                for (int x = 0; x < definition.m_grid[y].Length; ++x)
                {
                    var cell = definition.m_grid[y][x];
                    var bubble = At(x, y);
                    Assert.Equal(cell.m_type, bubble == null ? BubbleType.Type.None : bubble.m_bubbleType);
                    if (bubble != null)
                    {
                        Assert.Equal((cell.m_color, (uint)cell.m_attr), (bubble.m_bubbleColor, bubble.m_attr));
                        Assert.NotNull(bubble.m_bubbleGraphic);
                    }
                }
            }
            System.Console.WriteLine(Example.Commands.Show());
        }
    }
}
