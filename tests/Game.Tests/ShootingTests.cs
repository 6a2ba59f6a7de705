/*
 * Tests of shooting in the play scene, driven through TestWorld. Each test turns text rows into a
 * level with Board or PlayBoard, which stores the running scene in m_scene. It often sets the
 * first ammo bubble's colour, then shoots with Commands.Shoot, a tap or a direct ShootBubble call.
 * It then reads back grid cells, the queue count, the score, combo state and the shoot logic's
 * block reasons. At and Ammo read through m_scene, so a board must be played before either is
 * called.
 */
using System.Linq;
using Example;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Play.Logic;
using SolneDex.Bubble.Play.Movement;
using UnityEngine;
using Xunit;
using Color = SolneDex.Bubble.BubbleColor.Color;

namespace Game.Tests
{
    public class ShootingTests : TestWorld
    {
        /// <summary>
        /// Set by Board or by a direct PlayBoard call and dereferenced by At and Ammo.
        /// </summary>
        private GamePlayScene m_scene;

        public ShootingTests()
        {
            // The base constructor runs first, so this clearing happens after the program has
            // booted and before any board is played.
            AndroidJavaClass.Answers.Clear();
        }

        /// <summary>Plays a level of these rows (10 cells wide, the top first), with 10 bubbles to shoot.</summary>
        private void Board(params string[] rows)
        {
            // Tests below count on the queue of 10: one shot leaves 9, and a blocked tap leaves it
            // at 10.
            m_scene = PlayBoard("target Collection\nqueue 10\nstars 0 4 8", rows);
        }

        /// <summary>Rows of one colour each, green, blue, red, yellow and again.</summary>
        private static string[] Stripes(int count)
        {
            // Row 0 is ten "g", row 1 is nine "b" plus a trailing empty cell, and row 4 starts
            // again at green; odd rows hold nine bubbles, like the odd rows of EightRows.
            return Enumerable.Range(0, count).Select(y => string.Join(" ", Enumerable.Repeat("gbry"[y % 4].ToString(), 10 - (y & 1))) + (y % 2 == 1 ? " ." : "")).ToArray();
        }

        private BubbleEntity At(int x, int y)
        {
            // Converts the offset column and row to a hex point before the lookup; tests expect
            // null once that cell's bubble is gone.
            return m_scene.m_gameLevel.m_levelData.GetItem(GameUtil.OffsetPointToHexPoint(x, y)).GetBubbleEntity();
        }

        private BubbleEntity Ammo(BubbleSlotName slot = BubbleSlotName.First)
        {
            // Reads the bubble held in the named slot, the first one by default.
            return m_scene.bubbleShooter.GetBubbleAmmoSlot(slot).m_bubble;
        }

        [Fact]
        public void ATapSendsTheAmmoTowardItAndItLandsBesideTheBubbleItHits()
        {
            // Calls PlayBoard directly for a queue of 30, so the shot below leaves 29.
            m_scene = PlayBoard("target Collection\nqueue 30\nstars 0 10 20", EightRows);
            var color = Ammo().m_bubbleColor;
            Assert.Contains("ammo: " + LevelItemFullDefinition.ColorCodes[(int)color], Commands.Show());
            // The tap is aimed at cell (2,7), and the bubble is expected to land at (3,8) in the
            // row beneath.
            Commands.Shoot(2, 7);
            Assert.Equal(color, At(3, 8).m_bubbleColor);
            Assert.Equal(29, m_scene.bubbleShooter.GetBubbleQueueCount());
        }

        [Fact]
        public void AShotBouncesOffASideWall()
        {
            Board("y y y y y y y y y y");
            // The tapped point is left of and below the board's area, so the shot leaves moving
            // left; three frames let it start.
            Input.Tap(m_scene.mainCamera.WorldToScreenPoint(new Vector3(-3f, -2f, 0f)));
            EngineHost.RunFrames(3);
            var shot = Object.FindObjectOfType<BubbleAmmoMovement>();
            Assert.True(shot.m_velocity.x < 0f);
            // The x velocity turning positive within two seconds is the bounce off the left wall.
            Assert.True(EngineHost.RunUntil(() => shot.m_velocity.x > 0f, 2f));
            Assert.Contains(Fabric.EventManager.Instance.PostedEvents, e => e.Name == "Sfx_Bubble_Hit");
            Assert.True(EngineHost.RunUntil(() => !shot.enabled, 5f));
            // Eleven is the ten roof bubbles plus the landed shot.
            Assert.Equal(11, m_scene.m_gameLevel.m_bubbleLists.Count);
        }

        [Fact]
        public void ThreeOfAColourBurstAndScoreTwoDoNotAndTheBubblesLeftHangingFall()
        {
            string[] rows = { "y y y y y y y y y y", "y y y y . r . y y .", ". . . . . . b . . ." };
            Board(rows);
            Shoot(Color.Red, 4, 1);
            Assert.Equal(Color.Red, At(4, 1).m_bubbleColor);
            // Only two reds touch, the one at (5,1) and the shot, so no combo is counted.
            Assert.Equal(0, m_scene.comboTracker.m_comboCount);

            rows[0] = "y y y y r y y y y y";
            Board(rows);
            var blue = At(6, 2);
            // With (4,0) now red, the shot makes three reds touching, and they burst.
            Shoot(Color.Red, 4, 1);
            Assert.Null(At(4, 0));
            Assert.Null(At(5, 1));
            // The blue at (6,2) is held up only by the red at (5,1), so it starts dropping when
            // that red bursts.
            Assert.True(blue.m_isDropping, Commands.Board());
            var score = Object.FindObjectOfType<BubbleScoreManager>();
            // Three burst bubbles at 10 each give 30; the fallen blue adds more once it is
            // destroyed.
            Assert.Equal(30, score.m_score);
            Assert.True(EngineHost.RunUntil(() => m_scene.m_gameEnv.m_hangRootTr.childCount == 0, 5f));
            Assert.True(blue.m_isDestroyed);
            Assert.True(score.m_score > 30);
        }

        [Fact]
        public void SpecialBubblesSetOffTheirEffects()
        {
            string roof = "y y y y y y y y y y";
            Board(roof, ". . . . B . . . . .");
            Shoot(Color.Red, 4, 1);
            // After the shot, only roof columns 0–2 and 7–9 are left.
            Assert.Equal(new[] { 0, 1, 2, 7, 8, 9 }, m_scene.m_gameLevel.m_bubbleLists.Select(b => b.m_gridSpace.m_offsetPoint.x));

            Board(roof, ". . . . S . . . . .");
            Shoot(Color.Red, 4, 1);
            // Roof, special bubble and shot make 12, so the shot removes four.
            Assert.Equal(8, m_scene.m_gameLevel.m_bubbleLists.Count);

            Board(roof, "y y y y L y y y y .");
            Shoot(Color.Red, 4, 1);
            // The whole of row 1 is cleared, both ends included.
            Assert.Null(At(0, 1));
            Assert.Null(At(8, 1));

            Board(roof, "y y y y F y y y y .");
            Shoot(Color.Red, 4, 1);
            Assert.Equal(13, m_scene.m_gameLevel.m_bubbleLists.Count(b => b.m_isAlive));

            Board(roof, ". . . . A . . . . .");
            Shoot(Color.Red, 4, 1);
            // The shot leaves 9 in the queue, so reaching 12 means three bubbles were added.
            Assert.Equal(12, m_scene.bubbleShooter.GetBubbleQueueCount());

            Board(roof, ". . . . H3 . . . . .");
            Shoot(Color.Red, 4, 1);
            Assert.Equal(2, At(4, 1).m_hitCount);
            Assert.Equal(11, m_scene.m_gameLevel.m_bubbleLists.Count);

            Board("r y r y r y r y r y", ". . . . Xb . . . . .");
            Shoot(Color.Red, 4, 1);
            // Every red goes, the roof's five included, not just those touching the shot.
            Assert.DoesNotContain(m_scene.m_gameLevel.m_bubbleLists, b => b.m_bubbleColor == Color.Red);

            // A windmill's move (WindMillHandler raises it after each shot) turns the bubbles round it.
            Board("y y y y r b y y y y", "y y y g W p y y y .", ". . . . o k . . . .");
            var centre = At(4, 1).m_gridSpace.m_hexPoint;
            var levelData = m_scene.m_gameLevel.m_levelData;
            // Colours are read in HexPoint.Neighbours order before and after the move.
            var before = HexPoint.Neighbours.Select(o => levelData.GetItem(centre + o).GetBubbleEntity().m_bubbleColor).ToArray();
            m_scene.m_gameLevel.m_gameContext.TriggerOnWindmillMoveEvent(At(4, 1));
            var after = HexPoint.Neighbours.Select(o => levelData.GetItem(centre + o).GetBubbleEntity().m_bubbleColor).ToArray();
            // Equal when after[i+1] == before[i] and after[0] == before[5], so each colour moves
            // to the next neighbour in that order.
            Assert.Equal(before, after.Skip(1).Concat(after.Take(1)));
        }

        [Fact]
        public void ATapOnTheSecondBubbleSwapsTheTwo()
        {
            Board("y y y y y y y y y y", "r r r r r r r r r .");
            // Setting the second bubble to blue makes the swap visible whatever colours were
            // drawn.
            Ammo(BubbleSlotName.Second).ChangeColor(Color.Blue, false);
            var first = Ammo();
            Commands.Run("swap");
            Assert.Equal(Color.Blue, Ammo().m_bubbleColor);
            // The same entity moves to the second slot, not a copy.
            Assert.Same(first, Ammo(BubbleSlotName.Second));
        }

        [Fact]
        public void MatchesInARowLeadToSuperModeAndTheScoreShownFollows()
        {
            bool super = false;
            // The flag is set only when the event reports super mode turning on from off with a
            // count of 3.
            GameEvent.m_onSuperModeEvent += (on, last, count) => super |= on && !last && count == 3;
            Board(Stripes(12));
            var top = m_scene.m_gameEnv.bubblesObjectTr.position.y;
            // Each shot matches the bottom stripe: row 11 is yellow, row 10 red, row 9 blue.
            Shoot(Color.Yellow, 4, 11);
            Shoot(Color.Red, 4, 10);
            Assert.False(m_scene.comboTracker.m_isSuperMode);
            Shoot(Color.Blue, 4, 9);
            Assert.True(super && m_scene.comboTracker.m_isSuperMode);
            var score = Object.FindObjectOfType<BubbleScoreManager>().m_score;
            // The shot that starts super mode scores each bubble of its match at the doubled rate, its own too.
            Assert.Equal(10 * ((9 + 1) + (10 + 1)) + 20 * (9 + 1), score);
            Assert.Contains("Score: " + score, Commands.Show());
            // The board scrolled down as its bottom rows went.
            Assert.True(m_scene.m_gameEnv.bubblesObjectTr.position.y < top - 1f);
            // Row 8 is green, so a yellow shot makes no match and super mode ends.
            Shoot(Color.Yellow, 4, 8);
            Assert.False(m_scene.comboTracker.m_isSuperMode);
        }

        [Fact]
        public void AMatchAboveTheScrolledViewBurstsAndTheNextShotStillMatches()
        {
            // A channel up the two left columns leads to a red pair in the top row, above the view.
            var rows = new[] { "r r y y y y y y y y" }.Concat(Enumerable.Range(1, 12).Select(y => ". . y y y y y y y " + (y % 2 == 0 ? "y" : "."))).ToArray();
            Board(rows);
            // The cell at (0,1) starts outside the visible area.
            Assert.False(Object.FindObjectOfType<GridSpaceVisibilityManager>().IsPointVisible(GameUtil.OffsetPointToHexPoint(0, 1)));
            var shooter = m_scene.bubbleShooter;
            BubbleEntity landed = null;
            System.Action<BubbleEntity> onLanded = b => landed = b;
            GameEvent.m_onPlayerBubbleAttachedEvent += onLanded;
            Ammo().ChangeColor(Color.Red, false);
            // Consumes the first slot's bubble and sends it straight up the empty left channel
            // from below the board.
            shooter.ShootBubble(shooter.GetBubbleAmmoSlot(BubbleSlotName.First).ConsumeAmmo(), Vector2.up, shooter.m_shootSpeed, new Vector3(-2.3f, -2f, 0f), true);
            // Waits until the top-left red has burst.
            Assert.True(EngineHost.RunUntil(() => At(0, 0) == null, 5f));
            GameEvent.m_onPlayerBubbleAttachedEvent -= onLanded;
            // The landed bubble went at once, with no graphic to burst, and gave back the list of the bubbles its match reached.
            Assert.True(landed.m_isDestroyed && landed.m_effectedBubbleList == null);
            Assert.True(EngineHost.RunUntil(CanShoot, 5f));
            // A yellow at the bottom of the yellow block still bursts after the burst above the
            // view.
            Shoot(Color.Yellow, 4, 12);
            Assert.Null(At(4, 12));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void EachShotTakesABubbleFromTheQueueDroppedOnesAddAndTheLastLeadsToTheOutOfAmmoCheck()
        {
            Board(Stripes(6));
            var shooter = m_scene.bubbleShooter;
            // Row 6 lies below the six rows, so the shot lands there and the queue drops to 9.
            Commands.Shoot(4, 6);
            Assert.Equal(9, shooter.GetBubbleQueueCount());
            shooter.OnDropBubble(ReplenishmentReason.Award);
            Assert.Equal(10, shooter.GetBubbleQueueCount());
            // Shoots at (-1,0) until one bubble is left, waiting each time until shooting is
            // allowed again.
            while (shooter.GetBubbleQueueCount() > 1)
            {
                EngineHost.RunUntil(CanShoot, 2f);
                Commands.Shoot(-1, 0);
            }
            var logic = m_scene.m_gameMode.m_logicManager;
            EngineHost.RunUntil(CanShoot, 2f);
            Commands.Tap(Commands.Cell(-1, 0));
            // Firing the last bubble sets the CheckingLose block reason within a second.
            Assert.True(EngineHost.RunUntil(() => (logic.m_shootLogic.m_blockReason & ShootLogic.BlockReasonType.CheckingLose) != 0, 1f));
            // A bubble given during the check ends it: that bubble is shot, and the check comes again.
            shooter.OnDropBubble(ReplenishmentReason.Award);
            Assert.True(EngineHost.RunUntil(CanShoot, 3f));
            Commands.Shoot(-1, 0);
            // With no bubbles left after the given one is fired, the lose logic starts.
            Assert.True(EngineHost.RunUntil(() => logic.GetLogic<GameLogicLose>().IsRunning, 3f));
        }

        [Fact]
        public void ATapWhileShootingIsBlockedDoesNothing()
        {
            Board("y y y y y y y y y y");
            // With shooting blocked for any reason, the tap consumes no ammo.
            m_scene.m_gameMode.m_logicManager.m_shootLogic.Block(ShootLogic.BlockReasonType.Any);
            Commands.Shoot(4, 1);
            Assert.Equal(10, m_scene.bubbleShooter.GetBubbleQueueCount());
            // Both counts match the start: 10 in the queue and the 10 roof bubbles on the board.
            Assert.Equal(10, m_scene.m_gameLevel.m_bubbleLists.Count);
        }
    }
}
