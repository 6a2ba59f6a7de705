/*
 * Plays small boards through PlayBoard, Shoot and Commands and checks gameplay around the board.
 * It covers the MagicBottle booster, buckets and their scores, dragonflies as obstacles and
 * gadgets, and bubbles pushed by a landing shot. It also covers punishment bubbles, windmills, the
 * squirrel character and black holes. Boards are a header of level-file lines plus rows of cell
 * codes. At, Ammo and Drop read the running GamePlayScene, so they only work once a board is
 * playing. Drop lets a queued bubble fall from a chosen point, which tests buckets and collisions
 * without aiming.
 */
using System.Linq;
using Example;
using SolneDex.Bubble;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Play.Logic;
using UnityEngine;
using Xunit;
using Color = SolneDex.Bubble.BubbleColor.Color;

namespace Game.Tests
{
    public class PlayHelpersTests : TestWorld
    {
        /// <summary>
        /// A Collection level with ten queued bubbles and star thresholds 0, 5 and 8, shared by
        /// most boards.
        /// </summary>
        private const string Keys = "target Collection\nqueue 10\nstars 0 5 8";
        /// <summary>
        /// Ten codes fill every cell of the top row.
        /// </summary>
        private const string Roof = "y y y y y y y y y y";

        public PlayHelpersTests()
        {
            AndroidJavaClass.Answers.Clear();
        }

        private static BubbleScoreManager Score
        {
            get { return Object.FindObjectOfType<BubbleScoreManager>(); }
        }

        private static BubbleEntity At(int x, int y)
        {
            // Converts the offset column and row to the grid's hex point before looking up the
            // bubble.
            return GamePlayScene.Instance.m_gameLevel.m_levelData.GetItem(GameUtil.OffsetPointToHexPoint(x, y)).GetBubbleEntity();
        }

        private static BubbleEntity Ammo(BubbleSlotName slot = BubbleSlotName.First)
        {
            return GamePlayScene.Instance.bubbleShooter.GetBubbleAmmoSlot(slot).m_bubble;
        }

        /// <summary>A bubble from the queue let fall from the point, as the win's fountain lets them.</summary>
        private static BubbleEntity Drop(Vector3 at)
        {
            var bubble = GamePlayScene.Instance.bubbleShooter.InstanceTopAmmoInQueue();
            bubble.m_bubbleGraphic.m_cachedTr.position = at;
            // The position is set before OnBubbleHang, so the bubble starts falling from that
            // point.
            bubble.OnBubbleHang();
            return bubble;
        }

        [Fact]
        public void AMagicBottleTurnsPlainBubblesIntoBonusOnesThreeTimesAsTheBoardRisesThenEnds()
        {
            Player.Instance.m_inventory.AddItem(GameItem.Type.MagicBottle, 2);
            // Nineteen rows under the roof each hold one bubble in column 4, picked by row index:
            // odd rows take 'b' and even rows 'r'.
            var column = Enumerable.Range(1, 19).Select(y => ". . . . " + "rb"[y % 2] + " . . . . .").ToArray();
            PlayBoard(Keys, new[] { Roof }.Concat(column).ToArray());
            Assert.Contains("boosters: MagicBottle 2", Commands.Show());
            Commands.Run("click MagicBottle");
            // The second click, made while the first bottle is working, does not spend another
            // bottle, as the count of 1 shows.
            Commands.Run("click MagicBottle");
            EngineHost.RunFor(1.1f);
            // Counts the "Replace bubble" log lines, one for each replacement.
            System.Func<int> replaced = () => Debug.Messages.Count(m => m.Contains("Replace bubble"));
            Assert.Equal(1, replaced());
            Assert.Contains("boosters: MagicBottle 1", Commands.Show());
            foreach (var y in new[] { 13, 6 })
            {
                // Row 13 and then row 6 of the column are removed, each time marking the level
                // dirty. Each pass adds one more replacement, three in all, after which the daemon
                // is gone.
                At(4, y).DestroyBubble();
                GamePlayScene.Instance.m_gameLevel.m_gameContext.m_levelIsDirty = true;
                EngineHost.RunFor(3f);
            }
            Assert.Equal(3, replaced());
            Assert.Null(Object.FindObjectOfType<MagicBottleDaemon>());
            // A click with one bottle left starts a new daemon and uses up the last bottle.
            Commands.Run("click MagicBottle");
            Assert.NotNull(Object.FindObjectOfType<MagicBottleDaemon>());
            Assert.Contains("boosters: MagicBottle 0", Commands.Show());
            Player.Instance.m_inventory.AddItem(GameItem.Type.Coin, 150);
            // With none left, the click offers a purchase. The 150 coins pay for it, and the count
            // goes back to 1.
            Commands.Run("click MagicBottle");
            EngineHost.RunFor(0.5f);
            Commands.Run("click Buy");
            Assert.Contains("boosters: MagicBottle 1", Commands.Show());
        }

        [Fact]
        public void AMagicBottleWorksOnABoardOfOneRow()
        {
            // The bottle still finds a bubble to replace when the board is only its roof.
            Player.Instance.m_inventory.AddItem(GameItem.Type.MagicBottle, 1);
            PlayBoard(Keys, Roof);
            Commands.Run("click MagicBottle");
            EngineHost.RunFor(1.1f);
            Assert.Contains(Debug.Messages, m => m.Contains("Replace bubble"));
        }

        [Fact]
        public void BubblesFallingIntoABucketScoreItsValueTwiceInSuperModeAndItsPopupAddsUp()
        {
            PlayBoard(Keys, "r r y y y y y y y y");
            // Picks the bucket with base score 50 and drops two bubbles over it, one above the
            // other.
            var bucket = Object.FindObjectsOfType<BubbleCollector>().First(c => c.m_baseScore == 50);
            var drops = new[] { Drop(bucket.transform.position + Vector3.up), Drop(bucket.transform.position + Vector3.up * 1.5f) };
            EngineHost.RunFor(1.5f);
            // Two drops of 50 put 100 into both the player's score and the bucket's own score
            // entity.
            Assert.Equal((100, 100), (Score.m_score, bucket.m_scoreEntity.Score));
            Assert.All(drops, d => Assert.True(d.m_isDestroyed));
            // The matching red shot made with m_superModeCombo at 1 puts play into super mode,
            // after which the bucket's indicator reads 100, twice its base.
            Object.FindObjectOfType<ComboTracker>().m_superModeCombo = 1;
            Shoot(Color.Red, 1, 1);
            int score = Score.m_score;
            Assert.Equal("100", bucket.IndicatorScore.text);
            // The dragonflies the match brought are sent off, so that only the buckets score.
            foreach (var fly in Object.FindObjectsOfType<DragonFlyEntity>())
            {
                fly.gameObject.SetActive(false);
            }
            // One drop now adds 100, twice the bucket's 50.
            Drop(bucket.transform.position + Vector3.up);
            EngineHost.RunFor(1f);
            Assert.Equal(score + 100, Score.m_score);
            // A bubble let fall on the rim between two buckets lands in one of them.
            Drop(bucket.transform.position + new Vector3(0.5625f, 1f, 0f)).m_bubbleGraphic.m_rigidbody2D.velocity = new Vector2(0.1f, 0f);
            EngineHost.RunFor(1.5f);
            Assert.Contains(Score.m_score - score, new[] { 160, 200 });
            // Its bounce on the rim and its plop are sounds with a name.
            Assert.DoesNotContain(Fabric.EventManager.Instance.PostedEvents, e => e.Name == null);
        }

        [Fact]
        public void AFreedAnimalFallsThroughTheGapADragonflyLeavesAtTheWallIntoABucket()
        {
            // The animal sits on the first cell, and the red shot at (1, 1) is expected to free
            // it.
            PlayBoard("target SaveAnimal\nqueue 10\nstars 0 5 8", "r@ r . y y y y y y y");
            // A dragonfly where the gadgets may keep one, 0.9 from the wall, under the animal's column.
            var fly = new GameObject("DragonFly", typeof(Rigidbody2D), typeof(CircleCollider2D));
            // A kinematic body keeps the object fixed while its 0.3 collider blocks falling
            // bubbles.
            fly.GetComponent<Rigidbody2D>().isKinematic = true;
            fly.GetComponent<CircleCollider2D>().radius = 0.3f;
            fly.transform.position = new Vector3(EnvColliderManager.Instance.leftWall.transform.position.x + 0.9f, -1.4f, 0f);
            Shoot(Color.Red, 1, 1);
            var hang = GamePlayScene.Instance.m_gameEnv.m_hangRootTr;
            // Every hanging bubble must leave the hang root within ten seconds, and the animal
            // counts once toward the target.
            Assert.True(EngineHost.RunUntil(() => hang.childCount == 0, 10f));
            Assert.Equal(1, Object.FindObjectOfType<BaseGameTarget>().m_curCollectionCount);
        }

        [Fact]
        public void ABubbleDroppedOntoAnotherRestingOnTwoDragonfliesDoesNotShoveItThroughTheNarrowGapBetweenThem()
        {
            PlayBoard(Keys, "r r y y y y y y y y");
            // Two fixed circles of radius 0.3 centred 0.8 apart leave a gap of 0.8 - 0.6 = 0.2,
            // which the first bubble is expected to rest across.
            foreach (var x in new[] { -0.4f, 0.4f })
            {
                var fly = new GameObject("DragonFly", typeof(Rigidbody2D), typeof(CircleCollider2D));
                fly.GetComponent<Rigidbody2D>().isKinematic = true;
                fly.GetComponent<CircleCollider2D>().radius = 0.3f;
                fly.transform.position = new Vector3(x, -1f, 0f);
            }
            var resting = Drop(new Vector3(0f, -0.5f, 0f)).m_bubbleGraphic.m_cachedTr;
            EngineHost.RunFor(1f);
            // A second bubble dropped 0.05 above the resting one lands on it. The resting bubble
            // must stay above the circles' centre height of -1.
            Drop(resting.position + new Vector3(0f, 0.05f, 0f));
            EngineHost.RunFor(0.5f);
            Assert.True(resting.position.y > -1f, resting.position.ToString());
        }

        [Fact]
        public void OnTheWheelTheFloorScoresAFlatThreeHundredABubbleAndAMagicBottleTurnsThreeBubblesAtOnce()
        {
            // With the pivot at (4, 1), a bubble dropped at (0, -3.5) must score a flat 300 within
            // two seconds, and the bucket's score entity shows the same 300.
            PlayBoard("target SaveGhost\nqueue 10\nstars 0 5 8\npivot 4 1", ". . . . r r . . . .", ". . . r G . . . . .");
            Drop(new Vector3(0f, -3.5f, 0f));
            Assert.True(EngineHost.RunUntil(() => Score.m_score == 300, 2f));
            Assert.Equal(300, Object.FindObjectOfType<BucketScoreEntity>().Score);

            Player.Instance.m_inventory.AddItem(GameItem.Type.MagicBottle, 1);
            // Here the bottle's work ends within 1.1 seconds and leaves three bubbles of the two
            // bonus types together.
            Commands.Run("click MagicBottle");
            EngineHost.RunFor(1.1f);
            Assert.Null(Object.FindObjectOfType<MagicBottleDaemon>());
            Assert.Equal(3, GamePlayScene.Instance.m_gameLevel.m_bubbleLists.Count(b => b.m_bubbleType == BubbleType.Type.SmallBombBubble || b.m_bubbleType == BubbleType.Type.Award3Bubble));
        }

        [Fact]
        public void ARestartClearsTheDragonfliesAMatchBringsOneBesideTheTurretAFallingBubbleBouncesOffItAndAMissSendsTwoAway()
        {
            var scene = PlayBoard(Keys, "r r y y y y y y y y");
            var gadgets = Object.FindObjectOfType<BubbleGadgetManager>();
            // Pause, Retry, then Play restarts the level. Each button is waited for up to five
            // seconds and given half a second before the click.
            foreach (var button in new[] { "Pause", "Retry", "Play" })
            {
                EngineHost.RunUntil(() => Commands.Show().Contains(button), 5f);
                EngineHost.RunFor(0.5f);
                Commands.Run("click " + button);
            }
            Assert.True(EngineHost.RunUntil(CanShoot, 10f));
            // After the restart the gadget count is 2.
            Assert.Equal(2, gadgets.m_gadgetCount);
            Shoot(Color.Red, 1, 1);
            var flies = Object.FindObjectsOfType<DragonFlyEntity>();
            // The match brings dragonflies, which are checked once all their bodies simulate.
            Assert.True(EngineHost.RunUntil(() => flies.All(f => f.GetComponent<Rigidbody2D>().simulated), 5f));
            var turret = scene.bubbleShooter.m_bubbleTurret.GetWorldBounds();
            Assert.Equal(3, flies.Select(f => f.transform.position).Distinct().Count());
            // There must be three distinct positions, each outside the turret's half-width
            // horizontally and within 1.5 of its centre vertically, so they sit beside it.
            Assert.All(flies, f => Assert.True(Mathf.Abs(f.transform.position.x - turret.center.x) > turret.size.x / 2f && Mathf.Abs(f.transform.position.y - turret.center.y) < 1.5f));

            int score = Score.m_score;
            // A bubble dropped onto a dragonfly with zero velocity scores 100 and must later move
            // upward, having bounced off it.
            var body = Drop(flies[0].transform.position + Vector3.up).m_bubbleGraphic.m_rigidbody2D;
            body.velocity = Vector2.zero;
            Assert.True(EngineHost.RunUntil(() => Score.m_score > score, 2f));
            Assert.Equal(score + 100, Score.m_score);
            Assert.True(EngineHost.RunUntil(() => body.velocity.y > 0f, 1f));
            // A green shot at (5, 1) matches nothing on this board and lowers the gadget count to
            // 1.
            Shoot(Color.Green, 5, 1);
            Assert.Equal(1, gadgets.m_gadgetCount);
        }

        [Fact]
        public void ALandingShotPushesTheBubblesAheadOfItWhichSpringBack()
        {
            // The second row leaves its last cell empty, as a row of odd index must.
            PlayBoard(Keys, Roof, "y y y y y y y y y .");
            var anchor = At(4, 1).m_gridSpaceUI.m_bubbleAnchor;
            // Gives the squared distance between the anchor target's current and rest positions,
            // so any value above zero means the bubble is pushed.
            System.Func<float> offset = () => (anchor.m_targetTr.localPosition - anchor.m_targetPosition).sqrMagnitude;
            Ammo().ChangeColor(Color.Red, false);
            Commands.Tap(Commands.Cell(4, 2));
            // The red shot into (4, 2) must push the bubble above it past 1e-4, then let it settle
            // back under 1e-6.
            Assert.True(EngineHost.RunUntil(() => offset() > 1e-4f, 3f));
            Assert.True(EngineHost.RunUntil(() => offset() < 1e-6f, 3f));
        }

        [Fact]
        public void BurstingAPunishmentBubbleFiresThreeBubblesUpFromTheBottomWhileShootingWaits()
        {
            // The second cell is a punishment bubble, and the red shot at (1, 1) bursts it
            // together with the red beside it.
            var scene = PlayBoard(Keys, "r r! y y y y y y y y");
            var logic = scene.m_gameMode.m_logicManager.m_shootLogic;
            Ammo().ChangeColor(Color.Red, false);
            Commands.Tap(Commands.Cell(1, 1));
            // While the punishment bubbles fly, the shoot logic's block reason includes
            // BubblePunishment; afterwards shooting is allowed again.
            Assert.True(EngineHost.RunUntil(() => (logic.m_blockReason & ShootLogic.BlockReasonType.BubblePunishment) != 0, 3f));
            Assert.True(EngineHost.RunUntil(CanShoot, 5f));
            EngineHost.RunFor(1f);
            // The queue of 10 loses the shot and the three fired bubbles, leaving 6. The row keeps
            // 8 cells after the three-bubble match and gains the 3 fired ones, giving 11 alive.
            Assert.Equal(10 - 1 - 3, scene.bubbleShooter.GetBubbleQueueCount());
            Assert.Equal(8 + 3, scene.m_gameLevel.m_bubbleLists.Count(b => b.m_isAlive));
        }

        [Fact]
        public void EachTurnMovesTheVisibleWindmills()
        {
            // The windmill is at (4, 1), and the two shots elsewhere on row 2 must move it once
            // each.
            PlayBoard(Keys, Roof, "y y y g W p y y y .", ". . . . o k . . . .");
            Shoot(Color.Red, 8, 2);
            Shoot(Color.Red, 0, 2);
            Assert.Equal(2, At(4, 1).m_windmillMoveCount);
        }

        [Fact]
        public void TheSquirrelHoldsTheNextColourThrowsEachShotAndCheersOrMournsTheEndAndTheSwapHintGoesOnceUsed()
        {
            PlayBoard(Keys, "r r . . . . . . . .");
            var squirrel = Object.FindObjectOfType<SquirrelCharacter>().m_animation;
            var hint = Object.FindObjectOfType<SwapHintAnim>().gameObject;
            // Once the first-slot bubble is made blue and swapped, the squirrel shows the blue
            // skin and the swap hint hides.
            Ammo().ChangeColor(Color.Blue, false);
            Commands.Run("swap");
            Assert.Equal("blue", squirrel.Skeleton.SkinName);
            Assert.False(hint.activeSelf);
            Ammo().ChangeColor(Color.Red, false);
            // A red shot at (2, 0) is expected to win: the shoot animation starts within three
            // frames and the win animation follows.
            Commands.Tap(Commands.Cell(2, 0));
            EngineHost.RunFrames(3);
            Assert.Equal("shoot", squirrel.state.GetCurrent(0).animation.name);
            Assert.True(EngineHost.RunUntil(() => squirrel.state.GetCurrent(0).animation.name == "win", 5f));

            // A new game with a queue of two; the hint used in the previous game is not shown
            // again.
            PlayBoard("target Collection\nqueue 2\nstars 0 1 1", Roof);
            squirrel = Object.FindObjectOfType<SquirrelCharacter>().m_animation;
            Assert.NotEqual("default", squirrel.Skeleton.SkinName);
            Assert.Null(Object.FindObjectOfType<SwapHintAnim>());
            Shoot(Color.Red, 4, 1);
            // After the first of two shots the skin goes back to default, and the second shot ends
            // the game with the lost animation.
            Assert.Equal("default", squirrel.Skeleton.SkinName);
            Shoot(Color.Red, 5, 1);
            Assert.True(EngineHost.RunUntil(() => squirrel.state.GetCurrent(0).animation.name == "lost", 5f));
        }

        [Fact]
        public void BubblesBurstWithTheirPointsAreCollectedInABucketAndSpiralIntoABlackHole()
        {
            // Two red cells sit in row 1, with a black-hole cell coded H3 in column 5.
            PlayBoard(Keys, Roof, "r r . . . H3 . . . .");
            var particles = GamePlayScene.Instance.m_gameEnv.m_particleRootTr;
            Ammo().ChangeColor(Color.Red, false);
            Commands.Tap(Commands.Cell(2, 1));
            // The red shot at (2, 1) bursts three bubbles, each showing a 10-point score entity
            // and leaving a particle.
            Assert.True(EngineHost.RunUntil(() => Object.FindObjectsOfType<BubbleScoreEntity>().Length == 3, 3f));
            Assert.All(Object.FindObjectsOfType<BubbleScoreEntity>(), s => Assert.Equal(10, s.Score));
            Assert.True(EngineHost.RunUntil(() => particles.childCount == 3, 1f));

            var dropped = Drop(Object.FindObjectOfType<BubbleCollector>().transform.position + Vector3.up);
            // A bubble dropped over the bucket is marked, made kinematic and then destroyed,
            // leaving an active burst particle under the hang root.
            Assert.True(EngineHost.RunUntil(() => dropped.m_isMarkToDestroy, 2f));
            Assert.True(dropped.m_bubbleGraphic.m_rigidbody2D.isKinematic);
            Assert.True(EngineHost.RunUntil(() => dropped.m_isDestroyed, 1f));
            Assert.Contains(GamePlayScene.Instance.m_gameEnv.m_hangRootTr.Cast<Transform>(), t => t.name.StartsWith("Particle_Bubble_Burst") && t.gameObject.activeSelf);

            Assert.True(EngineHost.RunUntil(CanShoot, 3f));
            var shot = Ammo();
            var tr = shot.m_bubbleGraphic.m_cachedTr;
            Commands.Tap(Commands.Cell(5, 1));
            // A shot into the black hole shrinks below half scale before it is destroyed, and the
            // hole's hit count becomes 2.
            Assert.True(EngineHost.RunUntil(() => tr.localScale.x < 0.5f, 3f));
            Assert.True(EngineHost.RunUntil(() => shot.m_isDestroyed, 2f));
            Assert.Equal(2, At(5, 1).m_hitCount);
        }
    }
}
