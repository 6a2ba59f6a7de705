/*
 * Drives the game-play scene end to end through the engine host and the text command layer. Each
 * test lays out a level from a header and board rows, fires shots, and advances engine time. It
 * then checks the scene objects, the player's saved data and the text that Commands.Show reports.
 * The constructor clears the canned AndroidJavaClass answers and registers an empty Level scene,
 * so tests that end on the map have a scene to switch to. Shows and Won poll with a timeout, so a
 * missed condition fails its assert instead of stalling the run.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.Play;
using SolneDex.UI;
using UnityEngine;
using Xunit;
using Color = SolneDex.Bubble.BubbleColor.Color;

namespace Game.Tests
{
    public class PlaySceneTests : TestWorld
    {
        /// <summary>
        /// Shared level header for tests where the mode doesn't matter: a Collection target, queue
        /// 10 and stars 0 5 8, the same values the debug panel reports as stockcount = 10.
        /// </summary>
        private const string Keys = "target Collection\nqueue 10\nstars 0 5 8";

        public PlaySceneTests()
        {
            // Cleared so that an answer set by an earlier test, such as ad availability, doesn't
            // carry into this one; each test sets only the keys it needs.
            AndroidJavaClass.Answers.Clear();
            // The win, quit-to-menu and retry-without-lives paths switch to Level; an empty
            // builder lets that switch complete so tests can compare EngineHost.ActiveScene with
            // "Level".
            EngineHost.RegisterScene("Level", () => { });
        }

        /// <summary>Whether the text shows within the time; then lets its popup's in-animation play.</summary>
        private static bool Shows(string text, float seconds = 10f)
        {
            bool shown = EngineHost.RunUntil(() => Commands.Show().Contains(text), seconds);
            // Runs whether or not the text appeared, so a failed wait still advances half a second
            // before returning false.
            EngineHost.RunFor(0.5f);
            return shown;
        }

        private static bool Won()
        {
            // Waits up to five seconds of engine time for the scene's GameState result to become
            // Win, returning false on timeout.
            return EngineHost.RunUntil(() => Object.FindObjectOfType<GameState>().m_resultType == GameResultType.Win, 5f);
        }

        private static int Coins
        {
            // Read fresh on each access, so tests copy it into a local before an action and
            // compare afterwards.
            get { return Player.Instance.m_inventory.GetItemCount(GameItem.Type.Coin); }
        }

        [Fact]
        public void StartingALevelLaysItOutOffersTheGiftAndAppliesItsBoosters()
        {
            // With the gift-box ad reported available, starting the level opens the gift popup
            // before play can begin.
            AndroidJavaClass.Answers["isGiftboxAdsAvailabled"] = true;
            SceneManager.Instance.LoadScene(SceneInfo.Type.GamePlay, new GamPlaySettings { m_levelName = 2, m_levelDefinition = LevelManager.Instance.LoadLevel(2) }, 0);
            Assert.True(Shows("A gift for this level"));
            Assert.Contains("board:\nr M y y b M b g M g\n", Commands.Show());
            Assert.True(GamePlayScene.Instance.m_gameLevel.m_playArea.width > 5f);
            Assert.True(Object.FindObjectOfType<GamePlayBackground>().IsBackgroundLoaded());
            // Shooting stays blocked while the start popups are up; CanShoot turns true only after
            // OK on the target hint.
            Assert.False(CanShoot());
            Commands.Run("click Gift");
            EngineHost.RunFor(2f);
            Commands.Run("click Start");
            Assert.True(Shows("Reach the level's target to win"));
            Commands.Run("click OK");
            Assert.True(EngineHost.RunUntil(CanShoot, 5f));
            // After the gift and Start, the shooter holds 15 bubbles.
            Assert.Equal(15, GamePlayScene.Instance.bubbleShooter.GetBubbleQueueCount());
            // A set m_longerIndicator shows that a booster taken in the start flow took effect.
            Assert.True(Object.FindObjectOfType<ShooterIndicator>().m_longerIndicator);
        }

        [Fact]
        public void EachGameModeReachesItsWin()
        {
            // A red shot at column 4, row 1 joins the reds at (4,0) and (5,1), and the win follows
            // without another shot.
            PlayBoard("target SaveAnimal\nqueue 10\nstars 0 5 8", "y y y y r y y y y y", "y y y y . r . y y .", ". . . . . . M . . .");
            Shoot(Color.Red, 4, 1);
            Assert.True(Won());

            // The board holds only two reds, so a third at (2,0) completes the match and leaves no
            // coloured bubble.
            PlayBoard(Keys, "r r . . . . . . . .");
            Shoot(Color.Red, 2, 0);
            Assert.True(Won());

            var scene = PlayBoard("target Hit\nqueue 10\nstars 0 5 8", "y y y y y y y y y y", ". . . . Dr . . . . .");
            // The Hit target picks HitGameMode; the red shot goes to (4,1), where the Dr token
            // sits.
            Assert.IsType<HitGameMode>(scene.m_gameMode);
            Shoot(Color.Red, 4, 1);
            Assert.True(Won());

            scene = PlayBoard("target SaveGhost\nqueue 10\nstars 0 5 8\npivot 4 1", ". . . . r r y . . .", ". . . r G . . . . .");
            // Taken before the shot: the yellow at (6,0), whose only neighbours in the top row are
            // the reds the match clears.
            var cutOff = scene.m_gameLevel.m_levelData.GetItem(GameUtil.OffsetPointToHexPoint(6, 0)).GetBubbleEntity();
            Shoot(Color.Red, 3, 1);
            Assert.True(Won());
            // The match turns the wheel about the pivot, and the status text gives that rotation
            // rounded to whole degrees.
            Assert.NotEqual(0f, scene.m_gameEnv.m_rotationRigidBody.rotation);
            Assert.Contains("  wheel: " + Mathf.RoundToInt(scene.m_gameEnv.m_rotationRigidBody.rotation) + " degrees  ", Commands.Show());
            // The yellow bubble the match cut off from the ghost falls before the win, to the floor.
            Assert.False(cutOff.m_isAttachedToGrid);
            // By the time the win popup shows, the fallen bubble has been destroyed.
            Assert.True(Shows("You win!", 20f));
            Assert.True(cutOff.m_isDestroyed);
        }

        [Fact]
        public void AShotAtAShieldOfAnotherColourWithNoPlainBubbleLeftTurnsTheShieldToAColourTheShooterGives()
        {
            var scene = PlayBoard("target Hit\nqueue 10\nstars 0 5 8", ". . . . Db . . . . .");
            Shoot(Color.Yellow, 4, 1);
            // The board's only bubble is the Db token; after a yellow shot the bubble there is
            // red.
            Assert.Equal(Color.Red, scene.m_gameLevel.m_levelData.GetItem(GameUtil.OffsetPointToHexPoint(4, 0)).GetBubbleEntity().m_bubbleColor);
        }

        [Fact]
        public void AHitModeWinDropsTheRowsAboveTheScrolledViewOutOfTheBoard()
        {
            // Twelve rows from EightRows and its first four, then the Dr token on the thirteenth
            // row, so the board is taller than the view.
            var rows = new List<string>(EightRows);
            rows.AddRange(EightRows.Take(4));
            rows.Add(". . . . Dr . . . . .");
            PlayBoard("target Hit\nqueue 10\nstars 0 5 8", rows.ToArray());
            // Row 0 is already out of view at the start, so the win has to deal with rows above
            // the scrolled view.
            Assert.False(Object.FindObjectOfType<GridSpaceVisibilityManager>().IsPointVisible(HexPoint.Zero));
            Shoot(Color.Red, 4, 12);
            Assert.True(Shows("You win!", 20f));
        }

        [Fact]
        public void AWinFiresTheLeftoverAmmoForPointsPaysSavesTheLevelAndGoesBackToTheMap()
        {
            PlayBoard(Keys, "r r . . . . . . . .");
            int coins = Coins;
            Shoot(Color.Red, 2, 0);
            var score = Object.FindObjectOfType<BubbleScoreManager>();
            // Clearing the three reds gives 30 points, before any leftover ammo is fired.
            Assert.Equal(30, score.m_score);
            Assert.True(Shows("You win!", 20f));
            // After the win the leftover queue is fired for more points, so the final score is
            // above 30.
            Assert.True(score.m_score > 30);
            var status = LevelManager.Instance.GetLevelStatus(90);
            // The saved status of level 90 takes the final score, three stars and a first win.
            Assert.Equal((score.m_score, 3, 1), (status.m_lastScore, status.m_lastStars, status.m_winCount));
            // The win pays 30 coins.
            Assert.Equal(coins + 30, Coins);
            Assert.True(Shows("Having fun? Rate the game"));
            Commands.Run("click Later");
            EngineHost.RunFor(0.5f);
            Commands.Run("click Next");
            Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "Level", 3f));
            var settings = (LevelSceneSettings)SceneManager.Instance.m_sceneSettings;
            // The map is told it comes from game play, with a win on level 90.
            Assert.Equal((true, GameResultType.Win, 90), (settings.m_isFromGamePlay, settings.m_resultType, settings.m_levelName));
        }

        [Fact]
        public void OutOfBubblesTheContinueOfferGivesMoreOnceThenTheLosePopupRetriesForALife()
        {
            AndroidJavaClass.Answers["getVideoAdAvailable"] = true;
            Player.Instance.m_combatHistory.AddCombatInfo(90, CombatHistory.ResultType.Lose, 1000);
            // Two shots that match nothing empty a queue of 2.
            var shooter = PlayBoard("target Collection\nqueue 2\nstars 0 1 2", "y y y y y y y y y y").bubbleShooter;
            Shoot(Color.Red, 1, 1);
            Shoot(Color.Blue, 7, 1);
            Assert.True(Shows("Watch a video for more bubbles"));
            Commands.Run("click Free");
            Assert.True(EngineHost.RunUntil(CanShoot, 3f));
            // The free video refills the queue to 10.
            Assert.Equal(10, shooter.GetBubbleQueueCount());
            Object.FindObjectOfType<BubbleScoreManager>().AddScore(3080);
            int coins = Coins;
            for (int i = 0; i < 10; ++i)
            {
                EngineHost.RunUntil(CanShoot, 3f);
                // Alternating red and blue over columns 0 to 9 of row 1 never puts three of one
                // colour together, so the ten shots use the queue up without a match; each shot
                // first waits for CanShoot.
                Shoot(i % 2 == 0 ? Color.Red : Color.Blue, i, 1);
            }
            Assert.True(Shows("Out of bubbles"));
            // The continue offer comes only once, so the second run-out goes straight to the lose
            // popup.
            Assert.DoesNotContain("Watch a video", Commands.Show());
            // The coins the lose popup shows (a thousandth of the score) are given.
            Assert.Contains("Coins: " + (Coins - coins), Commands.Show());
            Assert.True(Coins > coins);
            int lives = Player.Instance.GetHealthCount();
            Commands.Run("click Retry");
            Assert.True(Shows("Play the level with boosters"));
            Commands.Run("click Play");
            Assert.True(EngineHost.RunUntil(CanShoot, 10f));
            // Retry restarts with the level's queue of 2 and costs exactly one life.
            Assert.Equal((2, lives - 1), (shooter.GetBubbleQueueCount(), Player.Instance.GetHealthCount()));
        }

        [Fact]
        public void PauseOffersRetryWhichRestartsAndQuitWhichLosesTheLevel()
        {
            PlayBoard(Keys, "y y y y y y y y y y");
            int lives = Player.Instance.GetHealthCount();
            Commands.Run("click Pause");
            Assert.True(Shows("Paused"));
            Commands.Run("click Retry");
            Assert.True(Shows("Play the level with boosters"));
            Commands.Run("click Play");
            Assert.True(EngineHost.RunUntil(CanShoot, 10f));
            // Retry from pause costs a life, as retry after a loss does.
            Assert.Equal(lives - 1, Player.Instance.GetHealthCount());
            Shoot(Color.Red, 4, 1);
            // Escape opens the pause popup just as the Pause button does.
            Commands.Run("key Escape");
            Assert.True(Shows("Paused"));
            Commands.Run("click Quit");
            // Quitting from pause counts as a loss and brings up the lose popup.
            Assert.True(Shows("Out of bubbles"));
            Commands.Run("click Menu");
            Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "Level", 5f));
            var settings = (LevelSceneSettings)SceneManager.Instance.m_sceneSettings;
            // The map is told of the loss and that it came through the menu.
            Assert.Equal((GameResultType.Lost, true), (settings.m_resultType, settings.m_isQuitFromMenu));
        }

        [Fact]
        public void TheProgressBarsStarsGoOutAsTheQueuePassesTheirLevels()
        {
            var bar = PlayBoard("target Collection\nqueue 10\nstars 0 8 9", "y y y y y y y y y y").m_guiManager.m_uiProgressBar;
            // With queue 10 and star levels 0 8 9, all three stars start lit.
            Assert.Equal(3, bar.GetNumStarReached());
            Shoot(Color.Red, 4, 1);
            Assert.True(bar.starsList[2].m_starImage.enabled);
            Shoot(Color.Blue, 4, 1);
            // Each shot takes one bubble from the queue: at 9 the third star (level 9) still
            // shows, and at 8 it goes out while the second (level 8) stays lit.
            Assert.Equal(2, bar.GetNumStarReached());
            Assert.False(bar.starsList[2].m_starImage.enabled);
            Assert.True(bar.starsList[1].m_starImage.enabled);
        }

        [Fact]
        public void TheDebugPanelsButtonsSetTheQualityAndUnlockEveryItem()
        {
            PlayBoard(Keys, "y y y y y y y y y y");
            Assert.Contains("[OnGUI]\n    isStarted = True\n    stockcount = 10\n", Commands.Show());
            // Commands.Run returns the log text the Low button writes.
            Assert.Contains("QualityLevel is 1", Commands.Run("click Low"));
            Commands.Run("click Unlock All GameItem");
            Assert.True(Player.Instance.IsItemUnlocked(GameItem.Type.FireBubble));
            // Sets the quality level back to 5 so the change made by Low doesn't carry into other
            // tests.
            QualitySettings.SetQualityLevel(5);
        }

        [Fact]
        public void RetryWithNoLivesLeftGoesBackToTheMap()
        {
            PlayBoard("target Collection\nqueue 1\nstars 0 1 2", "y y y y y y y y y y");
            // Lives are used up after the board is laid out, so the Retry below finds none.
            while (Player.Instance.GetHealthCount() > 0)
            {
                Player.Instance.ConsumeHealth();
            }
            Shoot(Color.Red, 4, 1);
            Assert.True(Shows("Out of bubbles"));
            Commands.Run("click Retry");
            Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "Level", 5f));
            // With no lives, Retry goes to the map without spending or restoring a life.
            Assert.Equal(0, Player.Instance.GetHealthCount());
        }
    }
}
