/*
 * Checks the level data kept by the LevelManager singleton, in four areas. It covers how a level's
 * status records results and how unlocking spreads across levels and paid episodes. It also checks
 * how a text level file becomes a definition, and that a bad file is refused with a logged reason.
 * Finally, it checks that the shipped files load and between them use every target, bubble type
 * and attribute. Every test goes through the same Instance, so a change made by one call is what
 * the next assertion reads.
 */
using System.Linq;
using SolneDex.Bubble;
using SolneDex.Bubble.Level;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LevelDataTests : TestWorld
    {
        [Fact]
        public void ALevelStatusKeepsTheLastGameAndTheBestWin()
        {
            var levels = LevelManager.Instance;
            // Three results for level 1 in order: a win of 3000 with 2 stars, a win of 2000 with 3
            // stars, then a loss of 9000 with 3 stars.
            levels.UpdateLevelStatus(1, GameResultType.Win, 3000, 2);
            levels.UpdateLevelStatus(1, GameResultType.Win, 2000, 3);
            levels.UpdateLevelStatus(1, GameResultType.Lost, 9000, 3);
            var status = levels.GetLevelStatus(1);
            // The last-game fields take the final call, even though it was a loss.
            Assert.Equal((9000, 3), (status.m_lastScore, status.m_lastStars));
            // The best fields are kept apart over wins only. The 3000 comes from the first win and
            // the 3 stars from the second, and the lost 9000 never counts.
            Assert.Equal((3000, 3), (status.m_highestScore, status.m_highestStars));
            // Only the two wins are counted; the loss adds nothing.
            Assert.Equal(2, status.m_winCount);
        }

        [Fact]
        public void UnlockingALevelOpensItAndThoseBeforeAndAnEpisodeOpensAtItsPrice()
        {
            var levels = LevelManager.Instance;
            // Level 22 is the last one; it and episode 2, which holds it, start locked.
            Assert.Equal(22, levels.GetLastLevelName());
            Assert.False(levels.GetlevelInfo(22).m_status.m_isUnlocked);
            Assert.False(levels.GetEpisodeInfo(2).m_episodeStatus.m_isUnlock);
            // Setting the price here fixes the boundary: 49 coins falls one short and is refused,
            // while exactly 50 is accepted.
            levels.GetEpisodeInfo(2).m_episodeDefinition.m_coinToUnlock = 50;
            Assert.False(levels.UnLockEpisode(2, 0f, 49));
            Assert.True(levels.UnLockEpisode(2, 0f, 50));
            // Unlocking level 22 also opens every level before it, as level 3 shows, but not the
            // one after.
            levels.UnLockLevel(22, 0);
            Assert.True(levels.GetEpisodeInfo(2).m_episodeStatus.m_isUnlock);
            Assert.True(levels.GetlevelInfo(22).m_status.m_isUnlocked);
            Assert.True(levels.GetLevelStatus(3).m_isUnlocked);
            // Level 23 does not exist, yet GetLevelStatus still returns a locked status while
            // GetlevelInfo returns null.
            Assert.False(levels.GetLevelStatus(23).m_isUnlocked);
            Assert.Null(levels.GetlevelInfo(23));
        }

        [Fact]
        public void ALevelFileLoadsIntoItsDefinition()
        {
            // The file gives the target, a queue of 12, star thresholds 1 2 3, one item, the pivot
            // and a comment line, then the grid rows of space-separated cell codes. The double
            // space in the first row still makes the cell after it the third one checked.
            EngineHost.RegisterResource("Levels/Level3", new TextAsset("target SaveGhost\nqueue 12\nstars 1 2 3\nitems Award8\npivot 1 0\n# the layout\ngrid\nr G  b*@\nT2 . Xk"));
            var level = LevelManager.Instance.LoadLevel(3);
            // The episode number is not in the file; level 3 is expected to belong to episode 1.
            Assert.Equal((TargetType.SaveGhost, 12, 1), (level.m_targetType, level.queue, level.m_episodeName));
            Assert.Equal(new[] { 1, 2, 3 }, level.starLevel);
            Assert.Equal(GameItem.Type.Award8, level.m_gameItems.Single());
            // The pivot is read as x then y, so "pivot 1 0" addresses m_grid[0][1], which must
            // hold the ghost bubble.
            Assert.Equal(BubbleType.Type.GhostBubble, level.m_grid[level.pivotPoint.y][level.pivotPoint.x].m_type);
            // The third cell of the first row combines a colour with two attribute flags.
            var iced = level.m_grid[0][2];
            Assert.Equal((BubbleType.Type.RegularBubble, BubbleColor.Color.Blue), (iced.m_type, iced.m_color));
            Assert.Equal(BubbleAttrFlagType.Ice | BubbleAttrFlagType.AttachedAnimal, iced.m_attr);
            // A wood bubble carries its hit points in its code, here 2, and a dot leaves the cell
            // empty.
            Assert.Equal((BubbleType.Type.WoodBubble, 2), (level.m_grid[1][0].m_type, level.m_grid[1][0].m_hitPoints));
            Assert.Equal(BubbleType.Type.None, level.m_grid[1][1].m_type);
            Assert.Equal((BubbleType.Type.ColorRemoverBubble, BubbleColor.Color.Pink), (level.m_grid[1][2].m_type, level.m_grid[1][2].m_color));
        }

        [Theory]
        [InlineData("target Collection\nqueue 5\nstars 1 2 3\ngrid\nr Qb", "bad cell code 'Qb'")]
        [InlineData("target Collection\nqueue 5\nstars 1 2 3\ngrid\nr y\nr", "rows differ")]
        [InlineData("target Collection\nstars 1 2 3\ngrid\nr y", "no 'queue' line")]
        [InlineData("target Win\nqueue 5\nstars 1 2 3\ngrid\nr", "'Win' is not a TargetType")]
        [InlineData("target SaveGhost\nqueue 5\nstars 1 2\ngrid\nr", "'stars' takes 3 value(s)")]
        [InlineData("target SaveGhost\nqueue 5\nstars 1 2 3\ngrid\nr", "the pivot is missing")]
        [InlineData("target Collection\nqueue 5\nstars 1 2 3\nchain 0 0\ngrid\nr", "a chain takes two cells or more")]
        [InlineData("target Collection\nqueue 5\nstars 1 2 3\nchain 0 0 1 0\ngrid\nr .", "a chain names a cell without a bubble")]
        public void AMalformedLevelFileIsRefusedAndReported(string text, string reason)
        {
            // Each malformed text is registered as level 90. The load must return null, and the
            // last log line must start with the prefix and contain the case's reason.
            EngineHost.RegisterResource("Levels/Level90", new TextAsset(text));
            Assert.Null(LevelManager.Instance.LoadLevel(90));
            Assert.StartsWith("Error: Level 90 is malformed: ", Debug.Messages.Last());
            Assert.Contains(reason, Debug.Messages.Last());
            // Level 91 has no registered resource, so the load fails with a missing-file message
            // instead of a malformed one.
            Assert.Null(LevelManager.Instance.LoadLevel(91));
            Assert.Equal("Error: Level 91: missing Resources/Levels/Level91.txt", Debug.Messages.Last());
        }

        [Fact]
        public void TheShippedLevelsLoadAndHoldEveryTargetAndTheSpecialBubbles()
        {
            // Loads levels 1 through the last level name, 22, so every shipped file is parsed.
            var levels = Enumerable.Range(1, LevelManager.Instance.GetLastLevelName()).Select(LevelManager.Instance.LoadLevel).ToList();
            Assert.All(levels, Assert.NotNull);
            // The first 21 levels belong to episode 1 and level 22 to episode 2.
            Assert.Equal(Enumerable.Repeat(1, 21).Append(2), levels.Select(l => l.m_episodeName));
            // Every TargetType value is the target of at least one level.
            Assert.Equal(System.Enum.GetValues<TargetType>(), levels.Select(l => l.m_targetType).Distinct().OrderBy(t => t));
            var types = levels.SelectMany(l => l.m_grid.SelectMany(r => r)).Select(c => c.m_type).ToHashSet();
            // Every bubble type after the enum's first value appears in some grid; empty cells are
            // dropped before the comparison.
            Assert.Equal(System.Enum.GetValues<BubbleType.Type>().Skip(1), types.Where(t => t != BubbleType.Type.None).OrderBy(t => t));
            // Each attribute flag is set on at least one cell of some level.
            Assert.All(System.Enum.GetValues<BubbleAttrFlagType>(), a => Assert.Contains(levels, l => l.m_grid.Any(r => r.Any(c => c.m_attr.HasFlag(a)))));
            // A row of odd index is offset by half a cell and holds nine: its tenth cell would sit on the right wall.
            Assert.All(levels, l => Assert.All(l.m_grid.Where((r, y) => y % 2 == 1), r => Assert.Equal(BubbleType.Type.None, r.Last().m_type)));
        }
    }
}
